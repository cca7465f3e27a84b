namespace AlbumMaker
{
    partial class MailAttachmentsDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_EditAttachmentsGbox = new System.Windows.Forms.GroupBox();
            this.m_BrowseButton = new System.Windows.Forms.Button();
            this.m_FilePathText = new System.Windows.Forms.TextBox();
            this.m_AttachmentsList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_RemoveButton = new System.Windows.Forms.Button();
            this.m_AddButton = new System.Windows.Forms.Button();
            this.m_AddAttachmentsGbox = new System.Windows.Forms.GroupBox();
            this.m_EditAttachmentsGbox.SuspendLayout();
            this.m_AddAttachmentsGbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(312, 279);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(85, 23);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(405, 279);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(85, 23);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
            // 
            // m_EditAttachmentsGbox
            // 
            this.m_EditAttachmentsGbox.Controls.Add(this.m_AttachmentsList);
            this.m_EditAttachmentsGbox.Controls.Add(this.m_RemoveButton);
            this.m_EditAttachmentsGbox.Location = new System.Drawing.Point(12, 76);
            this.m_EditAttachmentsGbox.Name = "m_EditAttachmentsGbox";
            this.m_EditAttachmentsGbox.Size = new System.Drawing.Size(484, 193);
            this.m_EditAttachmentsGbox.TabIndex = 2;
            this.m_EditAttachmentsGbox.TabStop = false;
            this.m_EditAttachmentsGbox.Text = "Edit Attachments";
            // 
            // m_BrowseButton
            // 
            this.m_BrowseButton.Location = new System.Drawing.Point(360, 18);
            this.m_BrowseButton.Name = "m_BrowseButton";
            this.m_BrowseButton.Size = new System.Drawing.Size(25, 23);
            this.m_BrowseButton.TabIndex = 4;
            this.m_BrowseButton.Text = "...";
            this.m_BrowseButton.UseVisualStyleBackColor = true;
            this.m_BrowseButton.Click += new System.EventHandler(this.m_BrowseButton_Click);
            // 
            // m_FilePathText
            // 
            this.m_FilePathText.Location = new System.Drawing.Point(6, 20);
            this.m_FilePathText.Name = "m_FilePathText";
            this.m_FilePathText.Size = new System.Drawing.Size(348, 20);
            this.m_FilePathText.TabIndex = 3;
            // 
            // m_AttachmentsList
            // 
            this.m_AttachmentsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_AttachmentsList.FullRowSelect = true;
            this.m_AttachmentsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_AttachmentsList.HideSelection = false;
            this.m_AttachmentsList.Location = new System.Drawing.Point(6, 19);
            this.m_AttachmentsList.Name = "m_AttachmentsList";
            this.m_AttachmentsList.Size = new System.Drawing.Size(472, 135);
            this.m_AttachmentsList.TabIndex = 2;
            this.m_AttachmentsList.UseCompatibleStateImageBehavior = false;
            this.m_AttachmentsList.View = System.Windows.Forms.View.Details;
            // 
            // m_RemoveButton
            // 
            this.m_RemoveButton.Location = new System.Drawing.Point(393, 164);
            this.m_RemoveButton.Name = "m_RemoveButton";
            this.m_RemoveButton.Size = new System.Drawing.Size(85, 23);
            this.m_RemoveButton.TabIndex = 1;
            this.m_RemoveButton.Text = "Remove";
            this.m_RemoveButton.UseVisualStyleBackColor = true;
            this.m_RemoveButton.Click += new System.EventHandler(this.m_RemoveButton_Click);
            // 
            // m_AddButton
            // 
            this.m_AddButton.Location = new System.Drawing.Point(391, 18);
            this.m_AddButton.Name = "m_AddButton";
            this.m_AddButton.Size = new System.Drawing.Size(85, 23);
            this.m_AddButton.TabIndex = 0;
            this.m_AddButton.Text = "Add";
            this.m_AddButton.UseVisualStyleBackColor = true;
            this.m_AddButton.Click += new System.EventHandler(this.m_AddButton_Click);
            // 
            // m_AddAttachmentsGbox
            // 
            this.m_AddAttachmentsGbox.Controls.Add(this.m_BrowseButton);
            this.m_AddAttachmentsGbox.Controls.Add(this.m_FilePathText);
            this.m_AddAttachmentsGbox.Controls.Add(this.m_AddButton);
            this.m_AddAttachmentsGbox.Location = new System.Drawing.Point(12, 12);
            this.m_AddAttachmentsGbox.Name = "m_AddAttachmentsGbox";
            this.m_AddAttachmentsGbox.Size = new System.Drawing.Size(484, 58);
            this.m_AddAttachmentsGbox.TabIndex = 3;
            this.m_AddAttachmentsGbox.TabStop = false;
            this.m_AddAttachmentsGbox.Text = "Add attachment";
            // 
            // MailAttachmentsDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(508, 310);
            this.Controls.Add(this.m_AddAttachmentsGbox);
            this.Controls.Add(this.m_EditAttachmentsGbox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MailAttachmentsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mail Attachments";
            this.m_EditAttachmentsGbox.ResumeLayout(false);
            this.m_AddAttachmentsGbox.ResumeLayout(false);
            this.m_AddAttachmentsGbox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.GroupBox m_EditAttachmentsGbox;
        private System.Windows.Forms.ListView m_AttachmentsList;
        private System.Windows.Forms.Button m_RemoveButton;
        private System.Windows.Forms.Button m_AddButton;
        private System.Windows.Forms.Button m_BrowseButton;
        private System.Windows.Forms.TextBox m_FilePathText;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.GroupBox m_AddAttachmentsGbox;
    }
}
