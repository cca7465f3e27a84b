namespace UI_Customisation
{
    partial class MultiBannerTabPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_SecondsToShowNum = new System.Windows.Forms.NumericUpDown();
            this.m_SecondsToShowLabel = new System.Windows.Forms.Label();
            this.m_BannerUrlLabel = new System.Windows.Forms.Label();
            this.m_BannerUrlTxt = new System.Windows.Forms.TextBox();
            this.m_BannerLinkUrlLabel = new System.Windows.Forms.Label();
            this.m_BannerLinkUrlTxt = new System.Windows.Forms.TextBox();
            this.m_PictureGroupBox = new System.Windows.Forms.GroupBox();
            this.m_PictureBox = new TelbeLia.Controls.ImageSelectPanel();
            this.m_InformLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_SecondsToShowNum)).BeginInit();
            this.m_PictureGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SecondsToShowNum
            // 
            this.m_SecondsToShowNum.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_SecondsToShowNum.Location = new System.Drawing.Point(340, 16);
            this.m_SecondsToShowNum.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.m_SecondsToShowNum.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.m_SecondsToShowNum.Name = "m_SecondsToShowNum";
            this.m_SecondsToShowNum.Size = new System.Drawing.Size(69, 20);
            this.m_SecondsToShowNum.TabIndex = 45;
            this.m_SecondsToShowNum.Tag = "";
            this.m_SecondsToShowNum.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // m_SecondsToShowLabel
            // 
            this.m_SecondsToShowLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_SecondsToShowLabel.AutoSize = true;
            this.m_SecondsToShowLabel.Location = new System.Drawing.Point(257, 18);
            this.m_SecondsToShowLabel.Name = "m_SecondsToShowLabel";
            this.m_SecondsToShowLabel.Size = new System.Drawing.Size(47, 13);
            this.m_SecondsToShowLabel.TabIndex = 44;
            this.m_SecondsToShowLabel.Tag = "";
            this.m_SecondsToShowLabel.Text = "Duration";
            // 
            // m_BannerUrlLabel
            // 
            this.m_BannerUrlLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_BannerUrlLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_BannerUrlLabel.Location = new System.Drawing.Point(11, 126);
            this.m_BannerUrlLabel.Name = "m_BannerUrlLabel";
            this.m_BannerUrlLabel.Size = new System.Drawing.Size(120, 13);
            this.m_BannerUrlLabel.TabIndex = 43;
            this.m_BannerUrlLabel.Tag = "Switch";
            this.m_BannerUrlLabel.Text = "Banner URL:";
            // 
            // m_BannerUrlTxt
            // 
            this.m_BannerUrlTxt.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_BannerUrlTxt.Location = new System.Drawing.Point(137, 121);
            this.m_BannerUrlTxt.Name = "m_BannerUrlTxt";
            this.m_BannerUrlTxt.Size = new System.Drawing.Size(286, 20);
            this.m_BannerUrlTxt.TabIndex = 40;
            this.m_BannerUrlTxt.Tag = "Switch";
            // 
            // m_BannerLinkUrlLabel
            // 
            this.m_BannerLinkUrlLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_BannerLinkUrlLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_BannerLinkUrlLabel.Location = new System.Drawing.Point(11, 150);
            this.m_BannerLinkUrlLabel.Name = "m_BannerLinkUrlLabel";
            this.m_BannerLinkUrlLabel.Size = new System.Drawing.Size(120, 13);
            this.m_BannerLinkUrlLabel.TabIndex = 42;
            this.m_BannerLinkUrlLabel.Tag = "Switch";
            this.m_BannerLinkUrlLabel.Text = "Banner Link URL:";
            // 
            // m_BannerLinkUrlTxt
            // 
            this.m_BannerLinkUrlTxt.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_BannerLinkUrlTxt.Location = new System.Drawing.Point(137, 146);
            this.m_BannerLinkUrlTxt.Name = "m_BannerLinkUrlTxt";
            this.m_BannerLinkUrlTxt.Size = new System.Drawing.Size(286, 20);
            this.m_BannerLinkUrlTxt.TabIndex = 41;
            this.m_BannerLinkUrlTxt.Tag = "Switch";
            // 
            // m_PictureGroupBox
            // 
            this.m_PictureGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_PictureGroupBox.Controls.Add(this.m_SecondsToShowNum);
            this.m_PictureGroupBox.Controls.Add(this.m_PictureBox);
            this.m_PictureGroupBox.Controls.Add(this.m_SecondsToShowLabel);
            this.m_PictureGroupBox.Controls.Add(this.m_InformLabel);
            this.m_PictureGroupBox.Location = new System.Drawing.Point(5, 2);
            this.m_PictureGroupBox.Name = "m_PictureGroupBox";
            this.m_PictureGroupBox.Size = new System.Drawing.Size(418, 113);
            this.m_PictureGroupBox.TabIndex = 39;
            this.m_PictureGroupBox.TabStop = false;
            this.m_PictureGroupBox.Tag = "Switch";
            this.m_PictureGroupBox.Text = "Banner Settings";
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.AllowDrop = true;
            this.m_PictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.m_PictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_PictureBox.CheckImageSize = true;
            this.m_PictureBox.Image = null;
            this.m_PictureBox.ImageHeight = 0;
            this.m_PictureBox.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_PictureBox.ImageWidth = 0;
            this.m_PictureBox.Location = new System.Drawing.Point(6, 18);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(203, 89);
            this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_PictureBox.TabIndex = 15;
            this.m_PictureBox.TabStop = false;
            // 
            // m_InformLabel
            // 
            this.m_InformLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_InformLabel.AutoSize = true;
            this.m_InformLabel.Location = new System.Drawing.Point(245, 94);
            this.m_InformLabel.Name = "m_InformLabel";
            this.m_InformLabel.Size = new System.Drawing.Size(182, 13);
            this.m_InformLabel.TabIndex = 6;
            this.m_InformLabel.Text = "Click the frame to change it\'s settings";
            // 
            // MultiBannerTabPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_BannerUrlLabel);
            this.Controls.Add(this.m_BannerUrlTxt);
            this.Controls.Add(this.m_BannerLinkUrlLabel);
            this.Controls.Add(this.m_BannerLinkUrlTxt);
            this.Controls.Add(this.m_PictureGroupBox);
            this.Name = "MultiBannerTabPage";
            this.Size = new System.Drawing.Size(429, 169);
            ((System.ComponentModel.ISupportInitialize)(this.m_SecondsToShowNum)).EndInit();
            this.m_PictureGroupBox.ResumeLayout(false);
            this.m_PictureGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown m_SecondsToShowNum;
        private System.Windows.Forms.Label m_SecondsToShowLabel;
        private System.Windows.Forms.Label m_BannerUrlLabel;
        private System.Windows.Forms.TextBox m_BannerUrlTxt;
        private System.Windows.Forms.Label m_BannerLinkUrlLabel;
        private System.Windows.Forms.TextBox m_BannerLinkUrlTxt;
        private System.Windows.Forms.GroupBox m_PictureGroupBox;
        private TelbeLia.Controls.ImageSelectPanel m_PictureBox;
        private System.Windows.Forms.Label m_InformLabel;
    }
}
