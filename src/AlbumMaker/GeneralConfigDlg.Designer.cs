namespace AlbumMaker
{
    partial class GeneralConfigDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_ConfigTabs = new AlbumMaker.Controls.MirroredTabControl(this.components);
            this.m_GeneralConfigTab = new AlbumMaker.Controls.MirroredTabPage(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkProfColorCorrection = new System.Windows.Forms.CheckBox();
            this.chkAutoColorCorrection = new System.Windows.Forms.CheckBox();
            this.loaderLoadedFolderBrowseBtn = new System.Windows.Forms.Button();
            this.loaderBadFolderBtn = new System.Windows.Forms.Button();
            this.loaderFolderBrowseBtn = new System.Windows.Forms.Button();
            this.chkNoColorCorrection = new System.Windows.Forms.CheckBox();
            this.loaderMoveOrdersCtl = new System.Windows.Forms.CheckBox();
            this.loaderLoadedFolderCtl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.loaderBadFolderCtl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.loaderFolderCtl = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ftpLocalFolderBrowseBtn = new System.Windows.Forms.Button();
            this.ftpPortCtl = new System.Windows.Forms.NumericUpDown();
            this.ftpConModeCtl = new System.Windows.Forms.ComboBox();
            this.ftpLocalFolderCtl = new System.Windows.Forms.TextBox();
            this.ftpFolderCtl = new System.Windows.Forms.TextBox();
            this.ftpPwdCtl = new System.Windows.Forms.TextBox();
            this.ftpUserCtl = new System.Windows.Forms.TextBox();
            this.lblFTPDownConnectionMode = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.ftpServerCtl = new System.Windows.Forms.TextBox();
            this.lblFTPDownPort = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.m_EmailConfigTab = new AlbumMaker.Controls.MirroredTabPage(this.components);
            this.m_EmailContentsGBox = new System.Windows.Forms.GroupBox();
            this.m_ContentTestButton = new System.Windows.Forms.Button();
            this.m_ContentEnabledButton = new System.Windows.Forms.Button();
            this.m_ContentEditButton = new System.Windows.Forms.Button();
            this.m_ContentsList = new System.Windows.Forms.ListView();
            this.TypeColumn = new System.Windows.Forms.ColumnHeader();
            this.EnabledColumn = new System.Windows.Forms.ColumnHeader();
            this.m_SMTPConfigGBox = new System.Windows.Forms.GroupBox();
            this.m_PortNum = new System.Windows.Forms.NumericUpDown();
            this.m_PasswordLabel = new System.Windows.Forms.Label();
            this.m_UserNameLabel = new System.Windows.Forms.Label();
            this.m_TimeoutNum = new System.Windows.Forms.NumericUpDown();
            this.m_FromEmailLabel = new System.Windows.Forms.Label();
            this.m_TimeoutLabel = new System.Windows.Forms.Label();
            this.m_FromLabel = new System.Windows.Forms.Label();
            this.m_AuthenticationCheck = new System.Windows.Forms.CheckBox();
            this.m_SSLCheck = new System.Windows.Forms.CheckBox();
            this.m_FromEmailText = new System.Windows.Forms.TextBox();
            this.m_FromText = new System.Windows.Forms.TextBox();
            this.m_PasswordText = new System.Windows.Forms.TextBox();
            this.m_UserNameText = new System.Windows.Forms.TextBox();
            this.m_AddressText = new System.Windows.Forms.TextBox();
            this.m_PortLabel = new System.Windows.Forms.Label();
            this.m_AddressLabel = new System.Windows.Forms.Label();
            this.m_SPACheck = new System.Windows.Forms.CheckBox();
            this.m_ConfigTabs.SuspendLayout();
            this.m_GeneralConfigTab.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ftpPortCtl)).BeginInit();
            this.m_EmailConfigTab.SuspendLayout();
            this.m_EmailContentsGBox.SuspendLayout();
            this.m_SMTPConfigGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PortNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TimeoutNum)).BeginInit();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.Location = new System.Drawing.Point(438, 513);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.Location = new System.Drawing.Point(357, 513);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // m_ConfigTabs
            // 
            this.m_ConfigTabs.Controls.Add(this.m_GeneralConfigTab);
            this.m_ConfigTabs.Controls.Add(this.m_EmailConfigTab);
            this.m_ConfigTabs.Location = new System.Drawing.Point(12, 12);
            this.m_ConfigTabs.Name = "m_ConfigTabs";
            this.m_ConfigTabs.SelectedIndex = 0;
            this.m_ConfigTabs.Size = new System.Drawing.Size(502, 495);
            this.m_ConfigTabs.TabIndex = 0;
            // 
            // m_GeneralConfigTab
            // 
            this.m_GeneralConfigTab.Controls.Add(this.groupBox2);
            this.m_GeneralConfigTab.Controls.Add(this.groupBox1);
            this.m_GeneralConfigTab.Location = new System.Drawing.Point(4, 22);
            this.m_GeneralConfigTab.Name = "m_GeneralConfigTab";
            this.m_GeneralConfigTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_GeneralConfigTab.Size = new System.Drawing.Size(494, 469);
            this.m_GeneralConfigTab.TabIndex = 0;
            this.m_GeneralConfigTab.Text = "Automatic workflow";
            this.m_GeneralConfigTab.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkProfColorCorrection);
            this.groupBox2.Controls.Add(this.chkAutoColorCorrection);
            this.groupBox2.Controls.Add(this.loaderLoadedFolderBrowseBtn);
            this.groupBox2.Controls.Add(this.loaderBadFolderBtn);
            this.groupBox2.Controls.Add(this.loaderFolderBrowseBtn);
            this.groupBox2.Controls.Add(this.chkNoColorCorrection);
            this.groupBox2.Controls.Add(this.loaderMoveOrdersCtl);
            this.groupBox2.Controls.Add(this.loaderLoadedFolderCtl);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.loaderBadFolderCtl);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.loaderFolderCtl);
            this.groupBox2.Location = new System.Drawing.Point(6, 236);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(475, 227);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Order loading";
            // 
            // chkProfColorCorrection
            // 
            this.chkProfColorCorrection.Location = new System.Drawing.Point(13, 198);
            this.chkProfColorCorrection.Name = "chkProfColorCorrection";
            this.chkProfColorCorrection.Size = new System.Drawing.Size(365, 17);
            this.chkProfColorCorrection.TabIndex = 14;
            this.chkProfColorCorrection.Text = "Automatic process orders with profecional color correct.";
            this.chkProfColorCorrection.UseVisualStyleBackColor = true;
            // 
            // chkAutoColorCorrection
            // 
            this.chkAutoColorCorrection.Location = new System.Drawing.Point(13, 177);
            this.chkAutoColorCorrection.Name = "chkAutoColorCorrection";
            this.chkAutoColorCorrection.Size = new System.Drawing.Size(365, 17);
            this.chkAutoColorCorrection.TabIndex = 13;
            this.chkAutoColorCorrection.Text = "Automatic process orders with auto color correct.";
            this.chkAutoColorCorrection.UseVisualStyleBackColor = true;
            // 
            // loaderLoadedFolderBrowseBtn
            // 
            this.loaderLoadedFolderBrowseBtn.Location = new System.Drawing.Point(384, 126);
            this.loaderLoadedFolderBrowseBtn.Name = "loaderLoadedFolderBrowseBtn";
            this.loaderLoadedFolderBrowseBtn.Size = new System.Drawing.Size(27, 20);
            this.loaderLoadedFolderBrowseBtn.TabIndex = 5;
            this.loaderLoadedFolderBrowseBtn.Text = "...";
            this.loaderLoadedFolderBrowseBtn.UseVisualStyleBackColor = true;
            this.loaderLoadedFolderBrowseBtn.Click += new System.EventHandler(this.loaderLoadedFolderBrowseBtn_Click);
            // 
            // loaderBadFolderBtn
            // 
            this.loaderBadFolderBtn.Location = new System.Drawing.Point(384, 77);
            this.loaderBadFolderBtn.Name = "loaderBadFolderBtn";
            this.loaderBadFolderBtn.Size = new System.Drawing.Size(27, 20);
            this.loaderBadFolderBtn.TabIndex = 3;
            this.loaderBadFolderBtn.Text = "...";
            this.loaderBadFolderBtn.UseVisualStyleBackColor = true;
            this.loaderBadFolderBtn.Click += new System.EventHandler(this.loaderBadFolderBtn_Click);
            // 
            // loaderFolderBrowseBtn
            // 
            this.loaderFolderBrowseBtn.Location = new System.Drawing.Point(384, 33);
            this.loaderFolderBrowseBtn.Name = "loaderFolderBrowseBtn";
            this.loaderFolderBrowseBtn.Size = new System.Drawing.Size(27, 20);
            this.loaderFolderBrowseBtn.TabIndex = 1;
            this.loaderFolderBrowseBtn.Text = "...";
            this.loaderFolderBrowseBtn.UseVisualStyleBackColor = true;
            this.loaderFolderBrowseBtn.Click += new System.EventHandler(this.loaderFolderBrowseBtn_Click);
            // 
            // chkNoColorCorrection
            // 
            this.chkNoColorCorrection.Location = new System.Drawing.Point(13, 154);
            this.chkNoColorCorrection.Name = "chkNoColorCorrection";
            this.chkNoColorCorrection.Size = new System.Drawing.Size(365, 17);
            this.chkNoColorCorrection.TabIndex = 6;
            this.chkNoColorCorrection.Text = "Automatic process orders without manual color correct.";
            this.chkNoColorCorrection.UseVisualStyleBackColor = true;
            // 
            // loaderMoveOrdersCtl
            // 
            this.loaderMoveOrdersCtl.Location = new System.Drawing.Point(13, 107);
            this.loaderMoveOrdersCtl.Name = "loaderMoveOrdersCtl";
            this.loaderMoveOrdersCtl.Size = new System.Drawing.Size(365, 15);
            this.loaderMoveOrdersCtl.TabIndex = 2;
            this.loaderMoveOrdersCtl.Text = "Move loaded orders to (uncheck to delete them):";
            this.loaderMoveOrdersCtl.UseVisualStyleBackColor = true;
            // 
            // loaderLoadedFolderCtl
            // 
            this.loaderLoadedFolderCtl.Location = new System.Drawing.Point(13, 126);
            this.loaderLoadedFolderCtl.Name = "loaderLoadedFolderCtl";
            this.loaderLoadedFolderCtl.Size = new System.Drawing.Size(365, 20);
            this.loaderLoadedFolderCtl.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(13, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(365, 15);
            this.label3.TabIndex = 12;
            this.label3.Text = "Move problematic orders to:";
            // 
            // loaderBadFolderCtl
            // 
            this.loaderBadFolderCtl.Location = new System.Drawing.Point(13, 77);
            this.loaderBadFolderCtl.Name = "loaderBadFolderCtl";
            this.loaderBadFolderCtl.Size = new System.Drawing.Size(365, 20);
            this.loaderBadFolderCtl.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(338, 15);
            this.label2.TabIndex = 12;
            this.label2.Text = "From folder:";
            // 
            // loaderFolderCtl
            // 
            this.loaderFolderCtl.Location = new System.Drawing.Point(13, 33);
            this.loaderFolderCtl.Name = "loaderFolderCtl";
            this.loaderFolderCtl.Size = new System.Drawing.Size(365, 20);
            this.loaderFolderCtl.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ftpLocalFolderBrowseBtn);
            this.groupBox1.Controls.Add(this.ftpPortCtl);
            this.groupBox1.Controls.Add(this.ftpConModeCtl);
            this.groupBox1.Controls.Add(this.ftpLocalFolderCtl);
            this.groupBox1.Controls.Add(this.ftpFolderCtl);
            this.groupBox1.Controls.Add(this.ftpPwdCtl);
            this.groupBox1.Controls.Add(this.ftpUserCtl);
            this.groupBox1.Controls.Add(this.lblFTPDownConnectionMode);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.ftpServerCtl);
            this.groupBox1.Controls.Add(this.lblFTPDownPort);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Location = new System.Drawing.Point(6, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(475, 221);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "FTP Downloader";
            // 
            // ftpLocalFolderBrowseBtn
            // 
            this.ftpLocalFolderBrowseBtn.Location = new System.Drawing.Point(384, 188);
            this.ftpLocalFolderBrowseBtn.Name = "ftpLocalFolderBrowseBtn";
            this.ftpLocalFolderBrowseBtn.Size = new System.Drawing.Size(27, 20);
            this.ftpLocalFolderBrowseBtn.TabIndex = 7;
            this.ftpLocalFolderBrowseBtn.Text = "...";
            this.ftpLocalFolderBrowseBtn.UseVisualStyleBackColor = true;
            this.ftpLocalFolderBrowseBtn.Click += new System.EventHandler(this.ftpLocalFolderBrowseCtl_Click);
            // 
            // ftpPortCtl
            // 
            this.ftpPortCtl.Location = new System.Drawing.Point(359, 46);
            this.ftpPortCtl.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.ftpPortCtl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ftpPortCtl.Name = "ftpPortCtl";
            this.ftpPortCtl.Size = new System.Drawing.Size(52, 20);
            this.ftpPortCtl.TabIndex = 2;
            this.ftpPortCtl.Value = new decimal(new int[] {
            21,
            0,
            0,
            0});
            // 
            // ftpConModeCtl
            // 
            this.ftpConModeCtl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ftpConModeCtl.FormattingEnabled = true;
            this.ftpConModeCtl.Location = new System.Drawing.Point(215, 45);
            this.ftpConModeCtl.Name = "ftpConModeCtl";
            this.ftpConModeCtl.Size = new System.Drawing.Size(136, 21);
            this.ftpConModeCtl.TabIndex = 1;
            // 
            // ftpLocalFolderCtl
            // 
            this.ftpLocalFolderCtl.Location = new System.Drawing.Point(13, 187);
            this.ftpLocalFolderCtl.Name = "ftpLocalFolderCtl";
            this.ftpLocalFolderCtl.Size = new System.Drawing.Size(365, 20);
            this.ftpLocalFolderCtl.TabIndex = 6;
            // 
            // ftpFolderCtl
            // 
            this.ftpFolderCtl.Location = new System.Drawing.Point(13, 140);
            this.ftpFolderCtl.Name = "ftpFolderCtl";
            this.ftpFolderCtl.Size = new System.Drawing.Size(398, 20);
            this.ftpFolderCtl.TabIndex = 5;
            // 
            // ftpPwdCtl
            // 
            this.ftpPwdCtl.Location = new System.Drawing.Point(215, 93);
            this.ftpPwdCtl.Name = "ftpPwdCtl";
            this.ftpPwdCtl.Size = new System.Drawing.Size(196, 20);
            this.ftpPwdCtl.TabIndex = 4;
            // 
            // ftpUserCtl
            // 
            this.ftpUserCtl.Location = new System.Drawing.Point(13, 93);
            this.ftpUserCtl.Name = "ftpUserCtl";
            this.ftpUserCtl.Size = new System.Drawing.Size(196, 20);
            this.ftpUserCtl.TabIndex = 3;
            // 
            // lblFTPDownConnectionMode
            // 
            this.lblFTPDownConnectionMode.Location = new System.Drawing.Point(215, 27);
            this.lblFTPDownConnectionMode.Name = "lblFTPDownConnectionMode";
            this.lblFTPDownConnectionMode.Size = new System.Drawing.Size(135, 17);
            this.lblFTPDownConnectionMode.TabIndex = 15;
            this.lblFTPDownConnectionMode.Text = "Connection mode:";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(215, 76);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(196, 15);
            this.label21.TabIndex = 10;
            this.label21.Text = "Password:";
            // 
            // ftpServerCtl
            // 
            this.ftpServerCtl.Location = new System.Drawing.Point(13, 46);
            this.ftpServerCtl.Name = "ftpServerCtl";
            this.ftpServerCtl.Size = new System.Drawing.Size(196, 20);
            this.ftpServerCtl.TabIndex = 0;
            // 
            // lblFTPDownPort
            // 
            this.lblFTPDownPort.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.lblFTPDownPort.Location = new System.Drawing.Point(356, 29);
            this.lblFTPDownPort.Name = "lblFTPDownPort";
            this.lblFTPDownPort.Size = new System.Drawing.Size(43, 15);
            this.lblFTPDownPort.TabIndex = 11;
            this.lblFTPDownPort.Text = "Port:";
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(13, 76);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(196, 15);
            this.label20.TabIndex = 13;
            this.label20.Text = "User:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 170);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(398, 15);
            this.label1.TabIndex = 12;
            this.label1.Text = "Download orders to local folder:";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(13, 123);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(338, 15);
            this.label17.TabIndex = 12;
            this.label17.Text = "Album folder on FTP server (relative to user):";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(13, 29);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(196, 15);
            this.label16.TabIndex = 14;
            this.label16.Text = "Server:";
            // 
            // m_EmailConfigTab
            // 
            this.m_EmailConfigTab.Controls.Add(this.m_EmailContentsGBox);
            this.m_EmailConfigTab.Controls.Add(this.m_SMTPConfigGBox);
            this.m_EmailConfigTab.Controls.Add(this.m_SPACheck);
            this.m_EmailConfigTab.Location = new System.Drawing.Point(4, 22);
            this.m_EmailConfigTab.Name = "m_EmailConfigTab";
            this.m_EmailConfigTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_EmailConfigTab.Size = new System.Drawing.Size(494, 469);
            this.m_EmailConfigTab.TabIndex = 1;
            this.m_EmailConfigTab.Text = "Email configuration";
            this.m_EmailConfigTab.UseVisualStyleBackColor = true;
            // 
            // m_EmailContentsGBox
            // 
            this.m_EmailContentsGBox.Controls.Add(this.m_ContentTestButton);
            this.m_EmailContentsGBox.Controls.Add(this.m_ContentEnabledButton);
            this.m_EmailContentsGBox.Controls.Add(this.m_ContentEditButton);
            this.m_EmailContentsGBox.Controls.Add(this.m_ContentsList);
            this.m_EmailContentsGBox.Location = new System.Drawing.Point(6, 262);
            this.m_EmailContentsGBox.Name = "m_EmailContentsGBox";
            this.m_EmailContentsGBox.Size = new System.Drawing.Size(475, 152);
            this.m_EmailContentsGBox.TabIndex = 1;
            this.m_EmailContentsGBox.TabStop = false;
            this.m_EmailContentsGBox.Text = "Email Contents";
            // 
            // m_ContentTestButton
            // 
            this.m_ContentTestButton.Location = new System.Drawing.Point(221, 116);
            this.m_ContentTestButton.Name = "m_ContentTestButton";
            this.m_ContentTestButton.Size = new System.Drawing.Size(98, 23);
            this.m_ContentTestButton.TabIndex = 3;
            this.m_ContentTestButton.Text = "Test";
            this.m_ContentTestButton.UseVisualStyleBackColor = true;
            this.m_ContentTestButton.Click += new System.EventHandler(this.OnTestButtonClick);
            // 
            // m_ContentEnabledButton
            // 
            this.m_ContentEnabledButton.Location = new System.Drawing.Point(117, 116);
            this.m_ContentEnabledButton.Name = "m_ContentEnabledButton";
            this.m_ContentEnabledButton.Size = new System.Drawing.Size(98, 23);
            this.m_ContentEnabledButton.TabIndex = 2;
            this.m_ContentEnabledButton.Text = "Enabled";
            this.m_ContentEnabledButton.UseVisualStyleBackColor = true;
            this.m_ContentEnabledButton.Click += new System.EventHandler(this.OnEnableContentClick);
            // 
            // m_ContentEditButton
            // 
            this.m_ContentEditButton.Location = new System.Drawing.Point(13, 116);
            this.m_ContentEditButton.Name = "m_ContentEditButton";
            this.m_ContentEditButton.Size = new System.Drawing.Size(98, 23);
            this.m_ContentEditButton.TabIndex = 1;
            this.m_ContentEditButton.Text = "Edit...";
            this.m_ContentEditButton.UseVisualStyleBackColor = true;
            this.m_ContentEditButton.Click += new System.EventHandler(this.OnEditContentClick);
            // 
            // m_ContentsList
            // 
            this.m_ContentsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TypeColumn,
            this.EnabledColumn});
            this.m_ContentsList.FullRowSelect = true;
            this.m_ContentsList.HideSelection = false;
            this.m_ContentsList.Location = new System.Drawing.Point(13, 35);
            this.m_ContentsList.MultiSelect = false;
            this.m_ContentsList.Name = "m_ContentsList";
            this.m_ContentsList.Size = new System.Drawing.Size(436, 75);
            this.m_ContentsList.TabIndex = 0;
            this.m_ContentsList.UseCompatibleStateImageBehavior = false;
            this.m_ContentsList.View = System.Windows.Forms.View.Details;
            this.m_ContentsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnContentListDoubleClick);
            this.m_ContentsList.SelectedIndexChanged += new System.EventHandler(this.OnContentItemSelectionChanged);
            // 
            // TypeColumn
            // 
            this.TypeColumn.Text = "Type";
            this.TypeColumn.Width = 202;
            // 
            // EnabledColumn
            // 
            this.EnabledColumn.Text = "Enabled";
            this.EnabledColumn.Width = 129;
            // 
            // m_SMTPConfigGBox
            // 
            this.m_SMTPConfigGBox.Controls.Add(this.m_PortNum);
            this.m_SMTPConfigGBox.Controls.Add(this.m_PasswordLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_UserNameLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_TimeoutNum);
            this.m_SMTPConfigGBox.Controls.Add(this.m_FromEmailLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_TimeoutLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_FromLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_AuthenticationCheck);
            this.m_SMTPConfigGBox.Controls.Add(this.m_SSLCheck);
            this.m_SMTPConfigGBox.Controls.Add(this.m_FromEmailText);
            this.m_SMTPConfigGBox.Controls.Add(this.m_FromText);
            this.m_SMTPConfigGBox.Controls.Add(this.m_PasswordText);
            this.m_SMTPConfigGBox.Controls.Add(this.m_UserNameText);
            this.m_SMTPConfigGBox.Controls.Add(this.m_AddressText);
            this.m_SMTPConfigGBox.Controls.Add(this.m_PortLabel);
            this.m_SMTPConfigGBox.Controls.Add(this.m_AddressLabel);
            this.m_SMTPConfigGBox.Location = new System.Drawing.Point(6, 6);
            this.m_SMTPConfigGBox.Name = "m_SMTPConfigGBox";
            this.m_SMTPConfigGBox.Size = new System.Drawing.Size(475, 224);
            this.m_SMTPConfigGBox.TabIndex = 0;
            this.m_SMTPConfigGBox.TabStop = false;
            this.m_SMTPConfigGBox.Text = "General Settings";
            // 
            // m_PortNum
            // 
            this.m_PortNum.Location = new System.Drawing.Point(243, 45);
            this.m_PortNum.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_PortNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_PortNum.Name = "m_PortNum";
            this.m_PortNum.Size = new System.Drawing.Size(74, 20);
            this.m_PortNum.TabIndex = 1;
            this.m_PortNum.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.m_PortNum.ValueChanged += new System.EventHandler(this.OnDataPortChanged);
            // 
            // m_PasswordLabel
            // 
            this.m_PasswordLabel.Location = new System.Drawing.Point(240, 125);
            this.m_PasswordLabel.Name = "m_PasswordLabel";
            this.m_PasswordLabel.Size = new System.Drawing.Size(209, 14);
            this.m_PasswordLabel.TabIndex = 16;
            this.m_PasswordLabel.Text = "Password:";
            // 
            // m_UserNameLabel
            // 
            this.m_UserNameLabel.Location = new System.Drawing.Point(13, 125);
            this.m_UserNameLabel.Name = "m_UserNameLabel";
            this.m_UserNameLabel.Size = new System.Drawing.Size(209, 14);
            this.m_UserNameLabel.TabIndex = 15;
            this.m_UserNameLabel.Text = "User name:";
            // 
            // m_TimeoutNum
            // 
            this.m_TimeoutNum.Location = new System.Drawing.Point(339, 45);
            this.m_TimeoutNum.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.m_TimeoutNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_TimeoutNum.Name = "m_TimeoutNum";
            this.m_TimeoutNum.Size = new System.Drawing.Size(74, 20);
            this.m_TimeoutNum.TabIndex = 2;
            this.m_TimeoutNum.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_TimeoutNum.ValueChanged += new System.EventHandler(this.OnTimeoutNumChanged);
            // 
            // m_FromEmailLabel
            // 
            this.m_FromEmailLabel.Location = new System.Drawing.Point(240, 174);
            this.m_FromEmailLabel.Name = "m_FromEmailLabel";
            this.m_FromEmailLabel.Size = new System.Drawing.Size(209, 14);
            this.m_FromEmailLabel.TabIndex = 12;
            this.m_FromEmailLabel.Text = "E-Mail address:";
            // 
            // m_TimeoutLabel
            // 
            this.m_TimeoutLabel.Location = new System.Drawing.Point(339, 28);
            this.m_TimeoutLabel.Name = "m_TimeoutLabel";
            this.m_TimeoutLabel.Size = new System.Drawing.Size(74, 13);
            this.m_TimeoutLabel.TabIndex = 13;
            this.m_TimeoutLabel.Text = "Timeout (s):";
            // 
            // m_FromLabel
            // 
            this.m_FromLabel.Location = new System.Drawing.Point(13, 174);
            this.m_FromLabel.Name = "m_FromLabel";
            this.m_FromLabel.Size = new System.Drawing.Size(209, 14);
            this.m_FromLabel.TabIndex = 11;
            this.m_FromLabel.Text = "Display name:";
            // 
            // m_AuthenticationCheck
            // 
            this.m_AuthenticationCheck.Checked = true;
            this.m_AuthenticationCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_AuthenticationCheck.Location = new System.Drawing.Point(13, 98);
            this.m_AuthenticationCheck.Name = "m_AuthenticationCheck";
            this.m_AuthenticationCheck.Size = new System.Drawing.Size(350, 19);
            this.m_AuthenticationCheck.TabIndex = 4;
            this.m_AuthenticationCheck.Text = "Requires authentication";
            this.m_AuthenticationCheck.UseVisualStyleBackColor = true;
            this.m_AuthenticationCheck.CheckedChanged += new System.EventHandler(this.OnDataAuthenticationCheckChanged);
            // 
            // m_SSLCheck
            // 
            this.m_SSLCheck.Location = new System.Drawing.Point(13, 73);
            this.m_SSLCheck.Name = "m_SSLCheck";
            this.m_SSLCheck.Size = new System.Drawing.Size(351, 17);
            this.m_SSLCheck.TabIndex = 3;
            this.m_SSLCheck.Text = "Encrypted connection (SSL)";
            this.m_SSLCheck.UseVisualStyleBackColor = true;
            this.m_SSLCheck.CheckedChanged += new System.EventHandler(this.OnDataSSLChanged);
            // 
            // m_FromEmailText
            // 
            this.m_FromEmailText.Location = new System.Drawing.Point(240, 191);
            this.m_FromEmailText.Name = "m_FromEmailText";
            this.m_FromEmailText.Size = new System.Drawing.Size(209, 20);
            this.m_FromEmailText.TabIndex = 8;
            this.m_FromEmailText.TextChanged += new System.EventHandler(this.OnDataFromEmailChanged);
            // 
            // m_FromText
            // 
            this.m_FromText.Location = new System.Drawing.Point(13, 191);
            this.m_FromText.Name = "m_FromText";
            this.m_FromText.Size = new System.Drawing.Size(209, 20);
            this.m_FromText.TabIndex = 7;
            this.m_FromText.TextChanged += new System.EventHandler(this.OnDataFromNameChanged);
            // 
            // m_PasswordText
            // 
            this.m_PasswordText.Location = new System.Drawing.Point(240, 142);
            this.m_PasswordText.Name = "m_PasswordText";
            this.m_PasswordText.Size = new System.Drawing.Size(209, 20);
            this.m_PasswordText.TabIndex = 6;
            this.m_PasswordText.UseSystemPasswordChar = true;
            this.m_PasswordText.TextChanged += new System.EventHandler(this.OnDataPasswordChanged);
            // 
            // m_UserNameText
            // 
            this.m_UserNameText.Location = new System.Drawing.Point(13, 142);
            this.m_UserNameText.Name = "m_UserNameText";
            this.m_UserNameText.Size = new System.Drawing.Size(209, 20);
            this.m_UserNameText.TabIndex = 5;
            this.m_UserNameText.TextChanged += new System.EventHandler(this.OnDataUserNameChanged);
            // 
            // m_AddressText
            // 
            this.m_AddressText.Location = new System.Drawing.Point(13, 45);
            this.m_AddressText.Name = "m_AddressText";
            this.m_AddressText.Size = new System.Drawing.Size(209, 20);
            this.m_AddressText.TabIndex = 0;
            this.m_AddressText.TextChanged += new System.EventHandler(this.OnDataAddressChanged);
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.Location = new System.Drawing.Point(243, 28);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(74, 15);
            this.m_PortLabel.TabIndex = 1;
            this.m_PortLabel.Text = "Port:";
            // 
            // m_AddressLabel
            // 
            this.m_AddressLabel.Location = new System.Drawing.Point(13, 28);
            this.m_AddressLabel.Name = "m_AddressLabel";
            this.m_AddressLabel.Size = new System.Drawing.Size(209, 17);
            this.m_AddressLabel.TabIndex = 0;
            this.m_AddressLabel.Text = "Outgoing mail server (SMTP) :";
            // 
            // m_SPACheck
            // 
            this.m_SPACheck.Location = new System.Drawing.Point(19, 446);
            this.m_SPACheck.Name = "m_SPACheck";
            this.m_SPACheck.Size = new System.Drawing.Size(350, 17);
            this.m_SPACheck.TabIndex = 0;
            this.m_SPACheck.Text = "Secured password authentication (SPA)";
            this.m_SPACheck.UseVisualStyleBackColor = true;
            this.m_SPACheck.Visible = false;
            // 
            // GeneralConfigDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(522, 543);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_ConfigTabs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeneralConfigDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lab Workflow";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.m_ConfigTabs.ResumeLayout(false);
            this.m_GeneralConfigTab.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ftpPortCtl)).EndInit();
            this.m_EmailConfigTab.ResumeLayout(false);
            this.m_EmailContentsGBox.ResumeLayout(false);
            this.m_SMTPConfigGBox.ResumeLayout(false);
            this.m_SMTPConfigGBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PortNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TimeoutNum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AlbumMaker.Controls.MirroredTabControl m_ConfigTabs;
        private AlbumMaker.Controls.MirroredTabPage m_GeneralConfigTab;
        private AlbumMaker.Controls.MirroredTabPage m_EmailConfigTab;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.GroupBox m_EmailContentsGBox;
        private System.Windows.Forms.Button m_ContentTestButton;
        private System.Windows.Forms.Button m_ContentEnabledButton;
        private System.Windows.Forms.Button m_ContentEditButton;
        private System.Windows.Forms.ListView m_ContentsList;
        private System.Windows.Forms.ColumnHeader TypeColumn;
        private System.Windows.Forms.ColumnHeader EnabledColumn;
        private System.Windows.Forms.GroupBox m_SMTPConfigGBox;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.Label m_UserNameLabel;
        private System.Windows.Forms.NumericUpDown m_TimeoutNum;
        private System.Windows.Forms.Label m_TimeoutLabel;
        private System.Windows.Forms.Label m_FromEmailLabel;
        private System.Windows.Forms.Label m_FromLabel;
        private System.Windows.Forms.CheckBox m_SPACheck;
        private System.Windows.Forms.CheckBox m_AuthenticationCheck;
        private System.Windows.Forms.CheckBox m_SSLCheck;
        private System.Windows.Forms.TextBox m_FromEmailText;
        private System.Windows.Forms.TextBox m_FromText;
        private System.Windows.Forms.TextBox m_PasswordText;
        private System.Windows.Forms.TextBox m_UserNameText;
        private System.Windows.Forms.TextBox m_AddressText;
        private System.Windows.Forms.Label m_PortLabel;
        private System.Windows.Forms.Label m_AddressLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown ftpPortCtl;
        private System.Windows.Forms.ComboBox ftpConModeCtl;
        private System.Windows.Forms.TextBox ftpFolderCtl;
        private System.Windows.Forms.TextBox ftpPwdCtl;
        private System.Windows.Forms.TextBox ftpUserCtl;
        private System.Windows.Forms.Label lblFTPDownConnectionMode;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox ftpServerCtl;
        private System.Windows.Forms.Label lblFTPDownPort;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox ftpLocalFolderCtl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox loaderLoadedFolderCtl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox loaderBadFolderCtl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox loaderFolderCtl;
        private System.Windows.Forms.CheckBox loaderMoveOrdersCtl;
        private System.Windows.Forms.CheckBox chkNoColorCorrection;
        private System.Windows.Forms.Button loaderLoadedFolderBrowseBtn;
        private System.Windows.Forms.Button loaderBadFolderBtn;
        private System.Windows.Forms.Button loaderFolderBrowseBtn;
        private System.Windows.Forms.Button ftpLocalFolderBrowseBtn;
        private System.Windows.Forms.NumericUpDown m_PortNum;
        private System.Windows.Forms.CheckBox chkProfColorCorrection;
        private System.Windows.Forms.CheckBox chkAutoColorCorrection;
    }
}
