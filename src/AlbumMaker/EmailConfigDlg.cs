/*
 * Edits the subject, body, body type and attachments of a mail content item, which is loaded by id
 * through MailContentUtil. A list offers "[%name]" tokens that can be inserted into whichever text
 * box last took focus. On Load the content is opened, then the token list and body-type combo are
 * filled, and then LoadContent copies values into the controls. The m_IsUpdating flag keeps
 * TextChanged handlers from writing back during that copy. After loading, each edit goes straight
 * into the in-memory content, and only OK calls SaveContent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AlbumMaker.Controls;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker

{
    public class EmailConfigDlg : Form
    {
        /// <summary>
        /// Win32 extended style that mirrors the window's layout so it runs right to left.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x0400000;//0x00400000
        /// <summary>
        /// Win32 extended style that stops child windows from inheriting that mirroring.
        /// </summary>
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.GroupBox m_DynDataGBox;
        private System.Windows.Forms.ListView m_DynDataList;
        private System.Windows.Forms.Label m_DynDataLabel;
        private System.Windows.Forms.GroupBox m_EmailContentGBox;
        private System.Windows.Forms.Label m_BodyLabel;
        private System.Windows.Forms.TextBox m_MailSubjectText;
        private System.Windows.Forms.Label m_MailSubjectLabel;
        private System.Windows.Forms.RichTextBox m_MailBodyText;
        private System.Windows.Forms.Button m_MailAttachmentsButton;
        private System.Windows.Forms.ComboBox m_BodyTypeCombo;
        private System.Windows.Forms.ColumnHeader DataColumn;
        private System.Windows.Forms.ColumnHeader VariableColumn;

        /// <summary>
        /// Read when the window handle is created, so the right-to-left flag must already be set at
        /// that point. In right-to-left mode both styles are added, mirroring the form itself
        /// without letting the styles pass down to child windows.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!DesignMode && ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft) cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return cp;
            }
        }

        System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set by the constructor and not used until Load opens the content.
        /// </summary>
        string m_ContentId = string.Empty;
        /// <summary>
        /// Stays null until Load succeeds, and every TextChanged, combo and attachments handler
        /// dereferences it.
        /// </summary>
        MailContentUtil m_Content = null;
        /// <summary>
        /// The box that receives inserted tokens. It is set by the Enter event of the subject or
        /// body box, and defaults to the body after loading.
        /// </summary>
        TextBoxBase m_CurrentSelectedBox = null;
        /// <summary>
        /// Keeps the last non-empty list selection, because clearing the selection does not reset
        /// it.
        /// </summary>
        int m_LastDynDataListSelectedItem = -1;
        /// <summary>
        /// While true, the subject and body TextChanged handlers skip writing back to m_Content.
        /// </summary>
        bool m_IsUpdating = false;

        /// <summary>
        /// Builds only the designer layout, with no texts applied, no mirroring and no Load
        /// handler, so no content is opened.
        /// </summary>
        public EmailConfigDlg(bool forText)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The content is opened in Load rather than here, so an opening failure can show a message
        /// and close the form.
        /// </summary>
        public EmailConfigDlg(string ContentId)
        {
            InitializeComponent();
            ApplicationTexts.Global.SetDialogTexts(this);
            SetRightToLeft();
            m_ContentId = ContentId;
            Load += new EventHandler(EmailConfigDlg_Load);
        }

        /// <summary>
        /// Applies only to the form's direct children, and it never sets RightToLeft back to No.
        /// </summary>
        private void SetRightToLeft()
        {
            for (int i = 0; i < Controls.Count; ++i)
            {
                Control Ctrl = Controls[i];
                if(ApplicationTexts.Global.RightToLeft) Ctrl.RightToLeft = RightToLeft.Yes;
            }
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
            this.m_DynDataGBox = new System.Windows.Forms.GroupBox();
            this.m_DynDataList = new System.Windows.Forms.ListView();
            this.DataColumn = new System.Windows.Forms.ColumnHeader();
            this.VariableColumn = new System.Windows.Forms.ColumnHeader();
            this.m_DynDataLabel = new System.Windows.Forms.Label();
            this.m_EmailContentGBox = new System.Windows.Forms.GroupBox();
            this.m_MailBodyText = new System.Windows.Forms.RichTextBox();
            this.m_MailAttachmentsButton = new System.Windows.Forms.Button();
            this.m_BodyTypeCombo = new System.Windows.Forms.ComboBox();
            this.m_BodyLabel = new System.Windows.Forms.Label();
            this.m_MailSubjectText = new System.Windows.Forms.TextBox();
            this.m_MailSubjectLabel = new System.Windows.Forms.Label();
            this.m_DynDataGBox.SuspendLayout();
            this.m_EmailContentGBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(491, 443);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(580, 443);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // m_DynDataGBox
            // 
            this.m_DynDataGBox.Controls.Add(this.m_DynDataList);
            this.m_DynDataGBox.Controls.Add(this.m_DynDataLabel);
            this.m_DynDataGBox.Location = new System.Drawing.Point(362, 12);
            this.m_DynDataGBox.Name = "m_DynDataGBox";
            this.m_DynDataGBox.Size = new System.Drawing.Size(295, 425);
            this.m_DynDataGBox.TabIndex = 2;
            this.m_DynDataGBox.TabStop = false;
            this.m_DynDataGBox.Text = "Dynamic data";
            // 
            // m_DynDataList
            // 
            this.m_DynDataList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DataColumn,
            this.VariableColumn});
            this.m_DynDataList.FullRowSelect = true;
            this.m_DynDataList.HideSelection = false;
            this.m_DynDataList.Location = new System.Drawing.Point(6, 74);
            this.m_DynDataList.MultiSelect = false;
            this.m_DynDataList.Name = "m_DynDataList";
            this.m_DynDataList.Size = new System.Drawing.Size(283, 340);
            this.m_DynDataList.TabIndex = 1;
            this.m_DynDataList.UseCompatibleStateImageBehavior = false;
            this.m_DynDataList.View = System.Windows.Forms.View.Details;
            this.m_DynDataList.ItemActivate += new System.EventHandler(this.DynDataList_ItemActivated);
            this.m_DynDataList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnDynTextMouseClick);
            this.m_DynDataList.SelectedIndexChanged += new System.EventHandler(this.DynDataList_SelectedIndexChanged);
            // 
            // DataColumn
            // 
            this.DataColumn.Text = "Data";
            this.DataColumn.Width = 136;
            // 
            // VariableColumn
            // 
            this.VariableColumn.Text = "Variable";
            this.VariableColumn.Width = 142;
            // 
            // m_DynDataLabel
            // 
            this.m_DynDataLabel.Location = new System.Drawing.Point(6, 28);
            this.m_DynDataLabel.Name = "m_DynDataLabel";
            this.m_DynDataLabel.Size = new System.Drawing.Size(283, 43);
            this.m_DynDataLabel.TabIndex = 0;
            this.m_DynDataLabel.Text = "To pass a dynamic data to the body or subject , select the location to pass the d" +
                "ata to , then double click the desired data on this list:";
            // 
            // m_EmailContentGBox
            // 
            this.m_EmailContentGBox.Controls.Add(this.m_MailBodyText);
            this.m_EmailContentGBox.Controls.Add(this.m_MailAttachmentsButton);
            this.m_EmailContentGBox.Controls.Add(this.m_BodyTypeCombo);
            this.m_EmailContentGBox.Controls.Add(this.m_BodyLabel);
            this.m_EmailContentGBox.Controls.Add(this.m_MailSubjectText);
            this.m_EmailContentGBox.Controls.Add(this.m_MailSubjectLabel);
            this.m_EmailContentGBox.Location = new System.Drawing.Point(12, 12);
            this.m_EmailContentGBox.Name = "m_EmailContentGBox";
            this.m_EmailContentGBox.Size = new System.Drawing.Size(344, 425);
            this.m_EmailContentGBox.TabIndex = 3;
            this.m_EmailContentGBox.TabStop = false;
            this.m_EmailContentGBox.Text = "Email contents";
            // 
            // m_MailBodyText
            // 
            this.m_MailBodyText.AcceptsTab = true;
            this.m_MailBodyText.HideSelection = false;
            this.m_MailBodyText.Location = new System.Drawing.Point(6, 101);
            this.m_MailBodyText.Name = "m_MailBodyText";
            this.m_MailBodyText.Size = new System.Drawing.Size(332, 313);
            this.m_MailBodyText.TabIndex = 5;
            this.m_MailBodyText.Text = "";
            this.m_MailBodyText.WordWrap = false;
            this.m_MailBodyText.Enter += new System.EventHandler(this.OnSelectedTextBox);
            this.m_MailBodyText.TextChanged += new System.EventHandler(this.m_MailBodyText_TextChanged);
            // 
            // m_MailAttachmentsButton
            // 
            this.m_MailAttachmentsButton.Location = new System.Drawing.Point(214, 74);
            this.m_MailAttachmentsButton.Name = "m_MailAttachmentsButton";
            this.m_MailAttachmentsButton.Size = new System.Drawing.Size(125, 23);
            this.m_MailAttachmentsButton.TabIndex = 4;
            this.m_MailAttachmentsButton.Text = "Attachments ...";
            this.m_MailAttachmentsButton.UseVisualStyleBackColor = true;
            this.m_MailAttachmentsButton.Click += new System.EventHandler(this.OnAttachmentsClick);
            // 
            // m_BodyTypeCombo
            // 
            this.m_BodyTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_BodyTypeCombo.FormattingEnabled = true;
            this.m_BodyTypeCombo.Location = new System.Drawing.Point(9, 74);
            this.m_BodyTypeCombo.Name = "m_BodyTypeCombo";
            this.m_BodyTypeCombo.Size = new System.Drawing.Size(189, 21);
            this.m_BodyTypeCombo.TabIndex = 3;
            this.m_BodyTypeCombo.SelectedIndexChanged += new System.EventHandler(this.m_BodyTypeCombo_SelectedIndexChanged);
            // 
            // m_BodyLabel
            // 
            this.m_BodyLabel.Location = new System.Drawing.Point(6, 57);
            this.m_BodyLabel.Name = "m_BodyLabel";
            this.m_BodyLabel.Size = new System.Drawing.Size(332, 14);
            this.m_BodyLabel.TabIndex = 2;
            this.m_BodyLabel.Text = "Body:";
            // 
            // m_MailSubjectText
            // 
            this.m_MailSubjectText.AcceptsTab = true;
            this.m_MailSubjectText.HideSelection = false;
            this.m_MailSubjectText.Location = new System.Drawing.Point(6, 34);
            this.m_MailSubjectText.Name = "m_MailSubjectText";
            this.m_MailSubjectText.Size = new System.Drawing.Size(332, 20);
            this.m_MailSubjectText.TabIndex = 1;
            this.m_MailSubjectText.TextChanged += new System.EventHandler(this.m_MailSubjectText_TextChanged);
            this.m_MailSubjectText.Enter += new System.EventHandler(this.OnSelectedTextBox);
            // 
            // m_MailSubjectLabel
            // 
            this.m_MailSubjectLabel.Location = new System.Drawing.Point(6, 18);
            this.m_MailSubjectLabel.Name = "m_MailSubjectLabel";
            this.m_MailSubjectLabel.Size = new System.Drawing.Size(332, 13);
            this.m_MailSubjectLabel.TabIndex = 0;
            this.m_MailSubjectLabel.Text = "Subject:";
            // 
            // EmailConfigDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(663, 471);
            this.Controls.Add(this.m_EmailContentGBox);
            this.Controls.Add(this.m_DynDataGBox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailConfigDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Email Content";
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.m_DynDataGBox.ResumeLayout(false);
            this.m_EmailContentGBox.ResumeLayout(false);
            this.m_EmailContentGBox.PerformLayout();
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components can be null because InitializeComponent never creates it.
            if (disposing && (components != null))
            {


                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region events
        private void OnFormShown(object sender, EventArgs e)
        {
            // Reassigning the body text with the flag set means any TextChanged it raises neither
            // writes to m_Content nor moves focus.
            m_IsUpdating = true;
            m_MailBodyText.Text = m_MailBodyText.Text;
            m_IsUpdating = false;
        }
        private void EmailConfigDlg_Load(object sender, EventArgs e)
        {
            // A null result means opening failed, and MailContentUtil.LastError holds the reason
            // shown below.
            m_Content = MailContentUtil.OpenMailContent(m_ContentId, true);
            if (m_Content == null)
            {
                MessageBox.Show("Error opening mail content.\n" + MailContentUtil.LastError,
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Closing during Load skips all the setup that follows.
                Close();
            }
            else
            {
                // The list and combo items must exist before LoadContent selects the combo index
                // that matches the body type.
                SetupDynData();
                SetupBodyType();
                LoadContent();
                m_CurrentSelectedBox = m_MailBodyText;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // If SaveContent returns false (the user chose Abort), the dialog stays open.
            if (!SaveContent()) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // Closes without calling SaveContent.
            Close();
        }

        private void OnAttachmentsClick(object sender, EventArgs e)
        {
            using (MailAttachmentsDlg m = new MailAttachmentsDlg())
            {
                // The content's attachments are replaced only when the attachments dialog returns
                // OK.
                m.Attachments = m_Content.AttachMents;
                DialogResult ret = m.ShowDialog();
                if (ret != DialogResult.OK) return;
                m_Content.AttachMents = m.Attachments;
            }
        }

        private void m_MailBodyText_TextChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            // Each body edit is copied into m_Content immediately, and focus is kept on the body
            // box.
            m_Content.Body = m_MailBodyText.Text;
            m_MailBodyText.Focus();
        }

        private void m_MailSubjectText_TextChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            m_Content.Subject = m_MailSubjectText.Text;
        }

        private void DynDataList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selection leaves m_LastDynDataListSelectedItem unchanged.
            if (m_DynDataList.SelectedItems.Count == 0)
            {
            }
            else
            {
                m_LastDynDataListSelectedItem = m_DynDataList.SelectedItems[0].Index;
            }
            FocusSelectedGBox();
        }
        /// <summary>
        /// Puts the Variable column of the remembered row in place of the target box's selection,
        /// then selects the inserted token. Example: with subject "Hi " and the caret at 3,
        /// activating the order row gives "Hi [%order]" with 8 characters selected from position 3.
        /// </summary>
        private void DynDataList_ItemActivated(object sender, EventArgs e)
        {
            // Guards against a stale index after the list items change.
            if (m_LastDynDataListSelectedItem < 0 || m_LastDynDataListSelectedItem >= m_DynDataList.Items.Count) return;
            if (m_CurrentSelectedBox == null) return;
            int CurrentStart = m_CurrentSelectedBox.SelectionStart;
            string DynTxt = m_DynDataList.Items[m_LastDynDataListSelectedItem].SubItems[1].Text;
            m_CurrentSelectedBox.SelectedText = DynTxt;
            m_CurrentSelectedBox.SelectionStart = CurrentStart;
            m_CurrentSelectedBox.SelectionLength = DynTxt.Length;
            FocusSelectedGBox();
        }

        private void OnDynTextMouseClick(object sender, MouseEventArgs e)
        {
            FocusSelectedGBox();
        }
        /// <summary>
        /// Focuses the form, then returns focus to the current target box, but only if that box is
        /// a direct child of the email contents group box.
        /// </summary>
        private void FocusSelectedGBox()
        {
            Focus();
            int GIndex = Controls.IndexOf(m_EmailContentGBox);
            if (GIndex != -1)
            {
                int CBIndex = Controls[GIndex].Controls.IndexOf(m_CurrentSelectedBox);
                if (CBIndex != -1) Controls[GIndex].Controls[CBIndex].Focus();
            }
        }

        private void OnSelectedTextBox(object sender, EventArgs e)
        {
            // Both the subject and body Enter events are wired here, so the cast covers TextBox
            // and RichTextBox.
            m_CurrentSelectedBox = (TextBoxBase)sender;
        }
        private void m_BodyTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 comes from SetupBodyType clearing the selection and is ignored.
            if (m_BodyTypeCombo.SelectedIndex == -1) return;
            // Indices 0, 1 and 2 map to Text, Html and TextHtml, in the order SetupBodyType adds
            // the items.
            if (m_BodyTypeCombo.SelectedIndex == 0)
            {
                m_Content.BodyType = MailBodyType.Text;
            }
            else if (m_BodyTypeCombo.SelectedIndex == 1)
            {
                m_Content.BodyType = MailBodyType.Html;
            }
            else if (m_BodyTypeCombo.SelectedIndex == 2)
            {
                m_Content.BodyType = MailBodyType.TextHtml;
            }
        }
        #endregion

        #region Methods
        private string WrapDynText(string dynText)
        {
            // For example, "order" becomes "[%order]".
            return "[%" + dynText + "]";
        }
        /// <summary>
        /// Setup dynamic data descriptions
        /// </summary>
        private void SetupDynData()
        {
            //setup data
            string[,] DynDesc = new string[17,2];
            // In each row, column 0 holds a description text looked up by numeric id, and column 1
            // holds the token to insert.
            DynDesc[0, 0] = ApplicationTexts.Global.Text(10506);
            DynDesc[0,1] = WrapDynText("order");
            DynDesc[1, 0] = ApplicationTexts.Global.Text(10508);
            DynDesc[1,1] = WrapDynText("phr_name");
            DynDesc[2, 0] = ApplicationTexts.Global.Text(10510);
            DynDesc[2,1] = WrapDynText("phr_address");
            DynDesc[3, 0] = ApplicationTexts.Global.Text(10511);
            DynDesc[3,1] = WrapDynText("phr_phone");
            DynDesc[4, 0] = ApplicationTexts.Global.Text(10912);
            DynDesc[4, 1] = WrapDynText("phr_number");
            DynDesc[5, 0] = ApplicationTexts.Global.Text(10913);
            DynDesc[5, 1] = WrapDynText("affiliate_company_name");
            DynDesc[6, 0] = ApplicationTexts.Global.Text(10914);
            DynDesc[6, 1] = WrapDynText("affiliate_group_name");
            DynDesc[7, 0] = ApplicationTexts.Global.Text(10531);
            // Written out in full, this has the same form WrapDynText("album_type") would give.
            DynDesc[7,1] = "[%album_type]";
            DynDesc[8, 0] = ApplicationTexts.Global.Text(10447);
            DynDesc[8, 1] = WrapDynText("album_page_count");
            DynDesc[9, 0] = ApplicationTexts.Global.Text(10537);
            DynDesc[9, 1] = WrapDynText("color_correction_type");
            DynDesc[10, 0] = ApplicationTexts.Global.Text(10516);
            DynDesc[10, 1] = WrapDynText("finishing");
            DynDesc[11, 0] = ApplicationTexts.Global.Text(10539);
            DynDesc[11, 1] = WrapDynText("copies");
            DynDesc[12, 0] = ApplicationTexts.Global.Text(396);
            DynDesc[12, 1] = WrapDynText("price");
            DynDesc[13, 0] = ApplicationTexts.Global.Text(371);
            DynDesc[13, 1] = WrapDynText("lab_name");
            DynDesc[14, 0] = ApplicationTexts.Global.Text(382);
            DynDesc[14, 1] = WrapDynText("lab_phone");
            DynDesc[15, 0] = ApplicationTexts.Global.Text(385);
            DynDesc[15, 1] = WrapDynText("lab_email");
            DynDesc[16, 0] = ApplicationTexts.Global.Text(52152);
            DynDesc[16, 1] = WrapDynText("date");

            //Populate list

            for (int i = 0; i < DynDesc.GetLength(0); ++i)
            {
                // The token is used as the item key and the description as the visible Data text,
                // with -1 meaning no image.
                m_DynDataList.Items.Add(DynDesc[i, 1], DynDesc[i, 0], -1);
                // Adds the token as the Variable column, which DynDataList_ItemActivated reads
                // back as SubItems[1].
                m_DynDataList.Items[m_DynDataList.Items.Count - 1].SubItems.Add(DynDesc[i, 1]);
            }
            
        }
        private void SetupBodyType()
        {
            MailBodyType[] Types = (MailBodyType[])Enum.GetValues(typeof(MailBodyType));

            // The order of these items must match the index mapping in
            // m_BodyTypeCombo_SelectedIndexChanged and the cast in LoadContent.
            m_BodyTypeCombo.Items.Add("Plain text");
            m_BodyTypeCombo.Items.Add("HTML (recommended)");
            m_BodyTypeCombo.Items.Add("HTML source code");

            // No body type is shown until LoadContent selects one.
            m_BodyTypeCombo.SelectedIndex = -1;
        }

        private void LoadContent()
        {
            // The flag covers every assignment below, because each one raises a change handler.
            m_IsUpdating = true;
            //Set body alignment
            m_MailBodyText.SelectionAlignment = m_Content.BodyAlignment;
            m_MailBodyText.RightToLeft = (m_Content.BodyAlignment == HorizontalAlignment.Right ? RightToLeft.Yes : RightToLeft.No);
            m_MailBodyText.Text = m_Content.Body;
            m_MailBodyText.Bounds = m_MailBodyText.Bounds;
            m_MailSubjectText.Text = m_Content.Subject;
            // This cast assumes the numeric values of MailBodyType line up with the combo order:
            // Text, Html, TextHtml.
            m_BodyTypeCombo.SelectedIndex = (int)m_Content.BodyType;
            m_IsUpdating = false;
        }

        /// <summary>
        /// Save Mail content
        /// </summary>
        /// <returns>true if was successfull</returns>
        private bool SaveContent()
        {
            // Alignment is not tracked during editing, so it is read back from the body box here.
            m_Content.BodyAlignment = m_MailBodyText.SelectionAlignment;
            // Retry runs the save again. Abort returns false so the dialog stays open, and Ignore
            // returns true so OK closes even though saving failed.
            while (!m_Content.SaveContent())
            {
                string errTxt = "Error saving mail contents\n";
                errTxt += MailContentUtil.LastError + "\n";
                errTxt += "Press 'Abort' to abort exit , 'Retry' to try again or 'Ignore' to continue";
                DialogResult ret = MessageBox.Show(errTxt, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                if (ret == DialogResult.Retry)
                    continue;
                else if (ret == DialogResult.Abort)
                    return false;
                else
                    return true;
            }
            return true;
        }

        #endregion
    }
}
