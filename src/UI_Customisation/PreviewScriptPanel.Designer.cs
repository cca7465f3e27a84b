namespace UI_Customisation
{
    partial class PreviewScriptPanel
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_AlbumSizeWValue = new System.Windows.Forms.NumericUpDown();
            this.m_AlbumSizeHValue = new System.Windows.Forms.NumericUpDown();
            this.m_PlatformSizeHValue = new System.Windows.Forms.NumericUpDown();
            this.m_PlatformSizeWValue = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_AlbumLocationYValue = new System.Windows.Forms.NumericUpDown();
            this.m_AlbumLocationXValue = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.m_SciptNameValue = new System.Windows.Forms.TextBox();
            this.m_NotifyLabel = new System.Windows.Forms.Label();
            this.m_BackgroundImgGBox = new System.Windows.Forms.GroupBox();
            this.m_BackgroundPanel = new TelbeLia.Controls.ImageSelectPanel();
            this.m_PlatformImgGBox = new System.Windows.Forms.GroupBox();
            this.m_PlatformPanel = new TelbeLia.Controls.ImageSelectPanel();
            this.m_BackgroundColorGBox = new System.Windows.Forms.GroupBox();
            this.m_BackgroundColorPanel = new System.Windows.Forms.PictureBox();
            this.m_PlatformColorGBox = new System.Windows.Forms.GroupBox();
            this.m_PlatformColorPanel = new System.Windows.Forms.PictureBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_PlatformType = new System.Windows.Forms.ComboBox();
            this.m_BackgroundType = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_EnabledChk = new System.Windows.Forms.CheckBox();
            this.m_SettingsPanel = new System.Windows.Forms.Panel();
            this.m_PlatformTypePanel = new System.Windows.Forms.Panel();
            this.m_BackgroundTypePanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumSizeWValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumSizeHValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformSizeHValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformSizeWValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumLocationYValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumLocationXValue)).BeginInit();
            this.m_BackgroundImgGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BackgroundPanel)).BeginInit();
            this.m_PlatformImgGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformPanel)).BeginInit();
            this.m_BackgroundColorGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BackgroundColorPanel)).BeginInit();
            this.m_PlatformColorGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformColorPanel)).BeginInit();
            this.m_SettingsPanel.SuspendLayout();
            this.m_PlatformTypePanel.SuspendLayout();
            this.m_BackgroundTypePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 8;
            this.label1.Tag = "Switch";
            this.label1.Text = "Script Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(0, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 9;
            this.label2.Tag = "Switch";
            this.label2.Text = "Album size";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(0, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 10;
            this.label3.Tag = "Switch";
            this.label3.Text = "Platform size";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(0, 111);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 13);
            this.label4.TabIndex = 11;
            this.label4.Tag = "Switch";
            this.label4.Text = "Album Location";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(86, 62);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 12;
            this.label5.Tag = "Switch";
            this.label5.Text = "Width";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(175, 62);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(38, 13);
            this.label6.TabIndex = 13;
            this.label6.Tag = "Switch";
            this.label6.Text = "Height";
            // 
            // m_AlbumSizeWValue
            // 
            this.m_AlbumSizeWValue.Location = new System.Drawing.Point(131, 60);
            this.m_AlbumSizeWValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_AlbumSizeWValue.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.m_AlbumSizeWValue.Name = "m_AlbumSizeWValue";
            this.m_AlbumSizeWValue.Size = new System.Drawing.Size(45, 20);
            this.m_AlbumSizeWValue.TabIndex = 14;
            this.m_AlbumSizeWValue.Tag = "Switch";
            this.m_AlbumSizeWValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_AlbumSizeWValue.ValueChanged += new System.EventHandler(this.m_AlbumSizeWValue_ValueChanged);
            // 
            // m_AlbumSizeHValue
            // 
            this.m_AlbumSizeHValue.Location = new System.Drawing.Point(231, 60);
            this.m_AlbumSizeHValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_AlbumSizeHValue.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.m_AlbumSizeHValue.Name = "m_AlbumSizeHValue";
            this.m_AlbumSizeHValue.Size = new System.Drawing.Size(45, 20);
            this.m_AlbumSizeHValue.TabIndex = 15;
            this.m_AlbumSizeHValue.Tag = "Switch";
            this.m_AlbumSizeHValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_AlbumSizeHValue.ValueChanged += new System.EventHandler(this.m_AlbumSizeHValue_ValueChanged);
            // 
            // m_PlatformSizeHValue
            // 
            this.m_PlatformSizeHValue.Location = new System.Drawing.Point(231, 85);
            this.m_PlatformSizeHValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_PlatformSizeHValue.Name = "m_PlatformSizeHValue";
            this.m_PlatformSizeHValue.Size = new System.Drawing.Size(45, 20);
            this.m_PlatformSizeHValue.TabIndex = 19;
            this.m_PlatformSizeHValue.Tag = "Switch";
            this.m_PlatformSizeHValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_PlatformSizeHValue.ValueChanged += new System.EventHandler(this.m_PlatformSizeHValue_ValueChanged);
            // 
            // m_PlatformSizeWValue
            // 
            this.m_PlatformSizeWValue.Location = new System.Drawing.Point(131, 85);
            this.m_PlatformSizeWValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_PlatformSizeWValue.Name = "m_PlatformSizeWValue";
            this.m_PlatformSizeWValue.Size = new System.Drawing.Size(45, 20);
            this.m_PlatformSizeWValue.TabIndex = 18;
            this.m_PlatformSizeWValue.Tag = "Switch";
            this.m_PlatformSizeWValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_PlatformSizeWValue.ValueChanged += new System.EventHandler(this.m_PlatformSizeWValue_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(175, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 17;
            this.label7.Tag = "Switch";
            this.label7.Text = "Height";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(86, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(35, 13);
            this.label8.TabIndex = 16;
            this.label8.Tag = "Switch";
            this.label8.Text = "Width";
            // 
            // m_AlbumLocationYValue
            // 
            this.m_AlbumLocationYValue.Location = new System.Drawing.Point(231, 109);
            this.m_AlbumLocationYValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_AlbumLocationYValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_AlbumLocationYValue.Name = "m_AlbumLocationYValue";
            this.m_AlbumLocationYValue.Size = new System.Drawing.Size(45, 20);
            this.m_AlbumLocationYValue.TabIndex = 23;
            this.m_AlbumLocationYValue.Tag = "Switch";
            this.m_AlbumLocationYValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_AlbumLocationYValue.ValueChanged += new System.EventHandler(this.m_AlbumLocationYValue_ValueChanged);
            // 
            // m_AlbumLocationXValue
            // 
            this.m_AlbumLocationXValue.Location = new System.Drawing.Point(131, 109);
            this.m_AlbumLocationXValue.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_AlbumLocationXValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_AlbumLocationXValue.Name = "m_AlbumLocationXValue";
            this.m_AlbumLocationXValue.Size = new System.Drawing.Size(45, 20);
            this.m_AlbumLocationXValue.TabIndex = 22;
            this.m_AlbumLocationXValue.Tag = "Switch";
            this.m_AlbumLocationXValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_AlbumLocationXValue.ValueChanged += new System.EventHandler(this.m_AlbumLocationXValue_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(175, 111);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(31, 13);
            this.label9.TabIndex = 21;
            this.label9.Tag = "Switch";
            this.label9.Text = "Y (%)";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Location = new System.Drawing.Point(86, 111);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(31, 13);
            this.label10.TabIndex = 20;
            this.label10.Tag = "Switch";
            this.label10.Text = "X (%)";
            // 
            // m_SciptNameValue
            // 
            this.m_SciptNameValue.Location = new System.Drawing.Point(89, 0);
            this.m_SciptNameValue.Name = "m_SciptNameValue";
            this.m_SciptNameValue.Size = new System.Drawing.Size(187, 20);
            this.m_SciptNameValue.TabIndex = 24;
            this.m_SciptNameValue.Tag = "Switch";
            this.m_SciptNameValue.TextChanged += new System.EventHandler(this.m_SciptNameValue_TextChanged);
            // 
            // m_NotifyLabel
            // 
            this.m_NotifyLabel.AutoSize = true;
            this.m_NotifyLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.m_NotifyLabel.Location = new System.Drawing.Point(0, 40);
            this.m_NotifyLabel.Name = "m_NotifyLabel";
            this.m_NotifyLabel.Size = new System.Drawing.Size(162, 13);
            this.m_NotifyLabel.TabIndex = 27;
            this.m_NotifyLabel.Tag = "Switch";
            this.m_NotifyLabel.Text = "Sizes are relative to resolution of ";
            // 
            // m_BackgroundImgGBox
            // 
            this.m_BackgroundImgGBox.Controls.Add(this.m_BackgroundPanel);
            this.m_BackgroundImgGBox.Location = new System.Drawing.Point(5, 0);
            this.m_BackgroundImgGBox.Name = "m_BackgroundImgGBox";
            this.m_BackgroundImgGBox.Size = new System.Drawing.Size(212, 150);
            this.m_BackgroundImgGBox.TabIndex = 28;
            this.m_BackgroundImgGBox.TabStop = false;
            this.m_BackgroundImgGBox.Tag = "Locked";
            this.m_BackgroundImgGBox.Text = "Background Image";
            // 
            // m_BackgroundPanel
            // 
            this.m_BackgroundPanel.AllowDrop = true;
            this.m_BackgroundPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BackgroundPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_BackgroundPanel.CheckImageSize = true;
            this.m_BackgroundPanel.Image = null;
            this.m_BackgroundPanel.ImageHeight = 0;
            this.m_BackgroundPanel.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_BackgroundPanel.ImageWidth = 0;
            this.m_BackgroundPanel.Location = new System.Drawing.Point(6, 18);
            this.m_BackgroundPanel.Name = "m_BackgroundPanel";
            this.m_BackgroundPanel.Size = new System.Drawing.Size(196, 126);
            this.m_BackgroundPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_BackgroundPanel.TabIndex = 15;
            this.m_BackgroundPanel.TabStop = false;
            this.m_BackgroundPanel.BackgroundImageChanged += new System.EventHandler(this.OnBackgroundImageChanged);
            // 
            // m_PlatformImgGBox
            // 
            this.m_PlatformImgGBox.Controls.Add(this.m_PlatformPanel);
            this.m_PlatformImgGBox.Location = new System.Drawing.Point(223, 0);
            this.m_PlatformImgGBox.Name = "m_PlatformImgGBox";
            this.m_PlatformImgGBox.Size = new System.Drawing.Size(212, 150);
            this.m_PlatformImgGBox.TabIndex = 29;
            this.m_PlatformImgGBox.TabStop = false;
            this.m_PlatformImgGBox.Tag = "Locked";
            this.m_PlatformImgGBox.Text = "Platform Image";
            // 
            // m_PlatformPanel
            // 
            this.m_PlatformPanel.AllowDrop = true;
            this.m_PlatformPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PlatformPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_PlatformPanel.CheckImageSize = true;
            this.m_PlatformPanel.Image = null;
            this.m_PlatformPanel.ImageHeight = 0;
            this.m_PlatformPanel.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_PlatformPanel.ImageWidth = 0;
            this.m_PlatformPanel.Location = new System.Drawing.Point(6, 18);
            this.m_PlatformPanel.Name = "m_PlatformPanel";
            this.m_PlatformPanel.Size = new System.Drawing.Size(196, 127);
            this.m_PlatformPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_PlatformPanel.TabIndex = 15;
            this.m_PlatformPanel.TabStop = false;
            this.m_PlatformPanel.BackgroundImageChanged += new System.EventHandler(this.OnBackgroundImageChanged);
            // 
            // m_BackgroundColorGBox
            // 
            this.m_BackgroundColorGBox.Controls.Add(this.m_BackgroundColorPanel);
            this.m_BackgroundColorGBox.Location = new System.Drawing.Point(5, 187);
            this.m_BackgroundColorGBox.Name = "m_BackgroundColorGBox";
            this.m_BackgroundColorGBox.Size = new System.Drawing.Size(168, 139);
            this.m_BackgroundColorGBox.TabIndex = 30;
            this.m_BackgroundColorGBox.TabStop = false;
            this.m_BackgroundColorGBox.Text = "Background Color";
            // 
            // m_BackgroundColorPanel
            // 
            this.m_BackgroundColorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BackgroundColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BackgroundColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_BackgroundColorPanel.Location = new System.Drawing.Point(6, 19);
            this.m_BackgroundColorPanel.Name = "m_BackgroundColorPanel";
            this.m_BackgroundColorPanel.Size = new System.Drawing.Size(156, 114);
            this.m_BackgroundColorPanel.TabIndex = 2;
            this.m_BackgroundColorPanel.TabStop = false;
            this.m_BackgroundColorPanel.Click += new System.EventHandler(this.m_ColorPanel_Click);
            // 
            // m_PlatformColorGBox
            // 
            this.m_PlatformColorGBox.Controls.Add(this.m_PlatformColorPanel);
            this.m_PlatformColorGBox.Location = new System.Drawing.Point(181, 187);
            this.m_PlatformColorGBox.Name = "m_PlatformColorGBox";
            this.m_PlatformColorGBox.Size = new System.Drawing.Size(168, 139);
            this.m_PlatformColorGBox.TabIndex = 5;
            this.m_PlatformColorGBox.TabStop = false;
            this.m_PlatformColorGBox.Text = "Platform Color";
            // 
            // m_PlatformColorPanel
            // 
            this.m_PlatformColorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PlatformColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PlatformColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_PlatformColorPanel.Location = new System.Drawing.Point(6, 19);
            this.m_PlatformColorPanel.Name = "m_PlatformColorPanel";
            this.m_PlatformColorPanel.Size = new System.Drawing.Size(156, 114);
            this.m_PlatformColorPanel.TabIndex = 2;
            this.m_PlatformColorPanel.TabStop = false;
            this.m_PlatformColorPanel.Click += new System.EventHandler(this.m_ColorPanel_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(9, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(31, 13);
            this.label11.TabIndex = 31;
            this.label11.Tag = "Switch";
            this.label11.Text = "Type";
            // 
            // m_PlatformType
            // 
            this.m_PlatformType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_PlatformType.FormattingEnabled = true;
            this.m_PlatformType.Location = new System.Drawing.Point(73, 3);
            this.m_PlatformType.Name = "m_PlatformType";
            this.m_PlatformType.Size = new System.Drawing.Size(135, 21);
            this.m_PlatformType.TabIndex = 32;
            this.m_PlatformType.Tag = "Switch";
            this.m_PlatformType.SelectedIndexChanged += new System.EventHandler(this.m_PlatformType_SelectedIndexChanged);
            // 
            // m_BackgroundType
            // 
            this.m_BackgroundType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_BackgroundType.FormattingEnabled = true;
            this.m_BackgroundType.Location = new System.Drawing.Point(73, 3);
            this.m_BackgroundType.Name = "m_BackgroundType";
            this.m_BackgroundType.Size = new System.Drawing.Size(135, 21);
            this.m_BackgroundType.TabIndex = 34;
            this.m_BackgroundType.Tag = "Switch";
            this.m_BackgroundType.SelectedIndexChanged += new System.EventHandler(this.m_BackgroundType_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 6);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(31, 13);
            this.label12.TabIndex = 33;
            this.label12.Tag = "Switch";
            this.label12.Text = "Type";
            // 
            // m_EnabledChk
            // 
            this.m_EnabledChk.AutoSize = true;
            this.m_EnabledChk.ForeColor = System.Drawing.Color.DarkRed;
            this.m_EnabledChk.Location = new System.Drawing.Point(0, 20);
            this.m_EnabledChk.Name = "m_EnabledChk";
            this.m_EnabledChk.Size = new System.Drawing.Size(65, 17);
            this.m_EnabledChk.TabIndex = 35;
            this.m_EnabledChk.Tag = "Switch";
            this.m_EnabledChk.Text = "Enabled";
            this.m_EnabledChk.UseVisualStyleBackColor = true;
            this.m_EnabledChk.CheckedChanged += new System.EventHandler(this.m_EnabledChk_CheckedChanged);
            // 
            // m_SettingsPanel
            // 
            this.m_SettingsPanel.Controls.Add(this.m_EnabledChk);
            this.m_SettingsPanel.Controls.Add(this.label2);
            this.m_SettingsPanel.Controls.Add(this.m_AlbumLocationXValue);
            this.m_SettingsPanel.Controls.Add(this.label3);
            this.m_SettingsPanel.Controls.Add(this.label1);
            this.m_SettingsPanel.Controls.Add(this.label4);
            this.m_SettingsPanel.Controls.Add(this.label9);
            this.m_SettingsPanel.Controls.Add(this.m_SciptNameValue);
            this.m_SettingsPanel.Controls.Add(this.label5);
            this.m_SettingsPanel.Controls.Add(this.m_AlbumLocationYValue);
            this.m_SettingsPanel.Controls.Add(this.m_NotifyLabel);
            this.m_SettingsPanel.Controls.Add(this.label6);
            this.m_SettingsPanel.Controls.Add(this.label10);
            this.m_SettingsPanel.Controls.Add(this.m_PlatformSizeHValue);
            this.m_SettingsPanel.Controls.Add(this.m_AlbumSizeWValue);
            this.m_SettingsPanel.Controls.Add(this.m_PlatformSizeWValue);
            this.m_SettingsPanel.Controls.Add(this.label7);
            this.m_SettingsPanel.Controls.Add(this.m_AlbumSizeHValue);
            this.m_SettingsPanel.Controls.Add(this.label8);
            this.m_SettingsPanel.Location = new System.Drawing.Point(446, 3);
            this.m_SettingsPanel.Name = "m_SettingsPanel";
            this.m_SettingsPanel.Size = new System.Drawing.Size(278, 132);
            this.m_SettingsPanel.TabIndex = 36;
            this.m_SettingsPanel.Tag = "Locked";
            // 
            // m_PlatformTypePanel
            // 
            this.m_PlatformTypePanel.Controls.Add(this.m_PlatformType);
            this.m_PlatformTypePanel.Controls.Add(this.label11);
            this.m_PlatformTypePanel.Location = new System.Drawing.Point(223, 156);
            this.m_PlatformTypePanel.Name = "m_PlatformTypePanel";
            this.m_PlatformTypePanel.Size = new System.Drawing.Size(212, 26);
            this.m_PlatformTypePanel.TabIndex = 37;
            // 
            // m_BackgroundTypePanel
            // 
            this.m_BackgroundTypePanel.Controls.Add(this.label12);
            this.m_BackgroundTypePanel.Controls.Add(this.m_BackgroundType);
            this.m_BackgroundTypePanel.Location = new System.Drawing.Point(5, 156);
            this.m_BackgroundTypePanel.Name = "m_BackgroundTypePanel";
            this.m_BackgroundTypePanel.Size = new System.Drawing.Size(212, 26);
            this.m_BackgroundTypePanel.TabIndex = 38;
            // 
            // PreviewScriptPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_BackgroundTypePanel);
            this.Controls.Add(this.m_PlatformTypePanel);
            this.Controls.Add(this.m_SettingsPanel);
            this.Controls.Add(this.m_PlatformColorGBox);
            this.Controls.Add(this.m_BackgroundColorGBox);
            this.Controls.Add(this.m_PlatformImgGBox);
            this.Controls.Add(this.m_BackgroundImgGBox);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.Name = "PreviewScriptPanel";
            this.Size = new System.Drawing.Size(725, 373);
            this.Controls.SetChildIndex(this.m_BackgroundImgGBox, 0);
            this.Controls.SetChildIndex(this.m_PlatformImgGBox, 0);
            this.Controls.SetChildIndex(this.m_BackgroundColorGBox, 0);
            this.Controls.SetChildIndex(this.m_PlatformColorGBox, 0);
            this.Controls.SetChildIndex(this.m_SettingsPanel, 0);
            this.Controls.SetChildIndex(this.m_PlatformTypePanel, 0);
            this.Controls.SetChildIndex(this.m_BackgroundTypePanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumSizeWValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumSizeHValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformSizeHValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformSizeWValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumLocationYValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AlbumLocationXValue)).EndInit();
            this.m_BackgroundImgGBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_BackgroundPanel)).EndInit();
            this.m_PlatformImgGBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformPanel)).EndInit();
            this.m_BackgroundColorGBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_BackgroundColorPanel)).EndInit();
            this.m_PlatformColorGBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_PlatformColorPanel)).EndInit();
            this.m_SettingsPanel.ResumeLayout(false);
            this.m_SettingsPanel.PerformLayout();
            this.m_PlatformTypePanel.ResumeLayout(false);
            this.m_PlatformTypePanel.PerformLayout();
            this.m_BackgroundTypePanel.ResumeLayout(false);
            this.m_BackgroundTypePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
