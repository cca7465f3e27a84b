/*
 * Lets the user upload one local file to an FTP server whose details start from the version's
 * UpdateManager.ini. The main constructor loads that ini, and OnLoad copies its host, port, user,
 * password and folder into the boxes. The Upload button checks the boxes and copies the edited
 * values into a new FTPSettings. It can first delete older remote files that match a pattern, then
 * sends the file. The dialog closes when the upload succeeds, and on failure it stays open with an
 * error message so the user can correct the fields and try again.
 */
namespace AlbumMaker.Dialogs
{
    using TelbeLia;
    using TelbeLia.Files;
    using TelbeLia.Utilities;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class UploadToFtpDlg : Form
    {
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private TelbeLia.Utilities.CustomerVersionConfig m_customerVersionConfig;
        private TelbeLia.Utilities.ConfigurationConfig m_configurationConfig;
        private TextBox txtUploadFilename;
        private TextBox txtFtpAddress;
        private Label lblFtpAddress;
        private Label lblFtpPort;
        private NumericUpDown numFtpPort;
        private TextBox txtFtpUser;
        private Label lblFtpUser;
        private TextBox txtFtpPassword;
        private Label lblFtpPassword;
        private TextBox txtFtpUploadFolder;
        private Label lblFtpCustomParam;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button button1;
        private Button btnOpen;
        private Button button2;
        private Container components = null;
        private AlbumMaker.Utils.CommonData m_commonData = null;
        /// <summary>
        /// Settings read from UpdateManager.ini. OnLoad uses them to fill the boxes, and
        /// bntUpload_Click copies them as the base before it replaces the fields the user can edit.
        /// </summary>
        private FTPDownloaderLocalConfig m_ftpEndCustomerDownloaderLocalConfig = null;
        private string m_uploadFilename = string.Empty;
        /// <summary>
        /// Matching remote files are deleted before each upload only when m_removeOldFiles is true
        /// and m_findPattern is not empty after trimming.
        /// </summary>
        private bool m_removeOldFiles = false;
        private string m_findPattern = string.Empty;

        public UploadToFtpDlg(bool forTexts)
        {
            this.InitializeComponent();
        }

        public UploadToFtpDlg(AlbumMaker.Utils.CommonData commonData, TelbeLia.Utilities.CustomerVersionConfig customerVersionConfig, string uploadFilename, bool removeOldFiles, string findPattern)
        {
            this.InitializeComponent();
            this.m_commonData = commonData;
            this.m_customerVersionConfig = customerVersionConfig;
            this.m_configurationConfig = TelbeLia.Utilities.ConfigurationConfig.LoadConfiguration(this.m_customerVersionConfig.Config, this.m_commonData.ConfigData);
            this.m_ftpEndCustomerDownloaderLocalConfig = new FTPDownloaderLocalConfig(System.IO.Path.Combine(this.m_configurationConfig.ConfigurationFolder, "UpdateManager.ini"));
            this.m_ftpEndCustomerDownloaderLocalConfig.ReadLocalConfig(null);
            // Both strings are trimmed here, so spaces around the file name or pattern never reach
            // the box, the delete call or the transfer.
            this.m_uploadFilename = uploadFilename.Trim();
            this.m_removeOldFiles = removeOldFiles;
            this.m_findPattern = findPattern.Trim();
            TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
            AlbumMaker.Utils.GeneralUtils.SetRightToLeft(this);
            // These boxes hold paths, host, user and password, so they are set back to
            // left-to-right after SetRightToLeft has run on the dialog. This step has to stay
            // after that call.
            this.txtUploadFilename.RightToLeft = RightToLeft.No;
            this.txtFtpAddress.RightToLeft = RightToLeft.No;
            this.txtFtpUser.RightToLeft = RightToLeft.No;
            this.txtFtpPassword.RightToLeft = RightToLeft.No;
            this.txtFtpUploadFolder.RightToLeft = RightToLeft.No;
        }

        private void bntUpload_Click(object sender, EventArgs e)
        {
            if (this.CheckUploadParams())
            {
                // The server is the one shown: it starts from the version's UpdateManager.ini.
                FTPSettings settings = new FTPSettings(this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings);
                settings.FTPHost = this.txtFtpAddress.Text;
                settings.FTPPort = (int)this.numFtpPort.Value;
                settings.FTPUserName = this.txtFtpUser.Text;
                settings.FTPPassword = this.txtFtpPassword.Text;
                // Only the folder is trimmed here, because CheckUploadParams has already trimmed
                // the host, user and password boxes.
                settings.FTPWorkDir = this.txtFtpUploadFolder.Text.Trim();
                FTPAgent agent = FTPAgent.CreateAlbumMakerFTPAgent(settings);
                base.Cursor = Cursors.WaitCursor;
                // The older files of the same name pattern go first, so only the new one stays.
                if (this.m_removeOldFiles && !string.IsNullOrEmpty(this.m_findPattern))
                {
                    FTPAgent.DeleteMatchingFilesEx(agent, this.m_findPattern);
                }
                // Sends the path from the read-only box. The returned bool decides whether the
                // dialog closes or reports an error.
                bool uploaded = FTPAgent.TransferFileEx(agent, this.txtUploadFilename.Text, string.Empty, true, false);
                base.Cursor = Cursors.Default;
                if (uploaded)
                {
                    CultureSupport.ShowMessageBox(EnumEx.ToLangString(FTPAgent.LocalLanguage.STATUS_COMPLETED), ApplicationTexts.Global.Text(7));
                    base.Close();
                }
                else
                {
                    // Shows the agent's error type name with underscores turned into spaces, and
                    // leaves the dialog open for another try.
                    CultureSupport.ShowMessageBox(EnumEx.ToLangString(FTPAgent.LocalLanguage.ERROR) + ": " + agent.ErrorType.ToString().Replace("_", " "), ApplicationTexts.Global.Text(2));
                }
            }
        }

        /// <summary>
        /// Returns true only when the file box names an existing file and the address, user and
        /// password boxes are still non-empty after trimming. Otherwise it shows one message,
        /// focuses the first bad box and returns false. The port needs no check because its
        /// NumericUpDown keeps it within 1 to 65535, and the folder may be left empty.
        /// </summary>
        private bool CheckUploadParams()
        {
            bool paramsValid = false;
            this.txtUploadFilename.Text = this.txtUploadFilename.Text.Trim();
            if (!string.IsNullOrEmpty(this.txtUploadFilename.Text) && System.IO.File.Exists(this.txtUploadFilename.Text))
            {
                Control[] controlArray = new Control[] { this.txtFtpAddress, this.txtFtpUser, this.txtFtpPassword };
                paramsValid = true;
                for (int i = 0; i < controlArray.Length; i++)
                {
                    controlArray[i].Text = controlArray[i].Text.Trim();
                    // Assigns and tests in one step, and the loop stops at the first empty box.
                    // For example, when the user box is empty, the password box is neither trimmed
                    // nor checked.
                    if (!(paramsValid = !string.IsNullOrEmpty(controlArray[i].Text)))
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(4011), ApplicationTexts.Global.Text(2));
                        controlArray[i].Focus();
                        break;
                    }
                }
            }
            else
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(0x3b7), ApplicationTexts.Global.Text(2));
                this.txtUploadFilename.Focus();
            }
            return paramsValid;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens Explorer with the upload file selected. Any failure of the call is
                // ignored, so the button then simply does nothing.
                TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", "/select," + this.txtUploadFilename.Text, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The file box is read-only, so its path comes only from the constructor.
        /// The port box is limited to 1 to 65535, and the Upload, Cancel and Open buttons are wired
        /// to their click handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtUploadFilename = new TextBox();
            this.txtFtpAddress = new TextBox();
            this.lblFtpAddress = new Label();
            this.lblFtpPort = new Label();
            this.numFtpPort = new NumericUpDown();
            this.txtFtpUser = new TextBox();
            this.lblFtpUser = new Label();
            this.txtFtpPassword = new TextBox();
            this.lblFtpPassword = new Label();
            this.txtFtpUploadFolder = new TextBox();
            this.lblFtpCustomParam = new Label();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.btnOpen = new Button();
            this.numFtpPort.BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            base.SuspendLayout();
            this.txtUploadFilename.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.txtUploadFilename.Location = new Point(15, 0x16);
            this.txtUploadFilename.Name = "txtUploadFilename";
            this.txtUploadFilename.ReadOnly = true;
            this.txtUploadFilename.Size = new Size(0x174, 0x15);
            this.txtUploadFilename.TabIndex = 0x15;
            this.txtFtpAddress.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.txtFtpAddress.Location = new Point(0xad, 0x16);
            this.txtFtpAddress.Name = "txtFtpAddress";
            this.txtFtpAddress.Size = new Size(0x112, 0x15);
            this.txtFtpAddress.TabIndex = 0xd8;
            this.lblFtpAddress.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.lblFtpAddress.Location = new Point(13, 0x16);
            this.lblFtpAddress.Name = "lblFtpAddress";
            this.lblFtpAddress.Size = new Size(0x9a, 0x15);
            this.lblFtpAddress.TabIndex = 220;
            this.lblFtpAddress.Text = "Ftp Address";
            this.lblFtpAddress.TextAlign = ContentAlignment.MiddleLeft;
            this.lblFtpPort.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.lblFtpPort.Location = new Point(13, 0x31);
            this.lblFtpPort.Name = "lblFtpPort";
            this.lblFtpPort.Size = new Size(0x9a, 0x15);
            this.lblFtpPort.TabIndex = 0xdd;
            this.lblFtpPort.Text = "Ftp Port";
            this.lblFtpPort.TextAlign = ContentAlignment.MiddleLeft;
            this.numFtpPort.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.numFtpPort.Location = new Point(0xad, 0x31);
            this.numFtpPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numFtpPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numFtpPort.Name = "numFtpPort";
            this.numFtpPort.Size = new Size(100, 0x15);
            this.numFtpPort.TabIndex = 0xd9;
            this.numFtpPort.Value = new decimal(new int[] { 0x15, 0, 0, 0 });
            this.txtFtpUser.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.txtFtpUser.Location = new Point(0xad, 0x4c);
            this.txtFtpUser.Name = "txtFtpUser";
            this.txtFtpUser.Size = new Size(0x112, 0x15);
            this.txtFtpUser.TabIndex = 0xda;
            this.lblFtpUser.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.lblFtpUser.Location = new Point(13, 0x4c);
            this.lblFtpUser.Name = "lblFtpUser";
            this.lblFtpUser.Size = new Size(0x9a, 0x15);
            this.lblFtpUser.TabIndex = 0xde;
            this.lblFtpUser.Text = "Ftp User";
            this.lblFtpUser.TextAlign = ContentAlignment.MiddleLeft;
            this.txtFtpPassword.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.txtFtpPassword.Location = new Point(0xad, 0x68);
            this.txtFtpPassword.Name = "txtFtpPassword";
            this.txtFtpPassword.Size = new Size(0x112, 0x15);
            this.txtFtpPassword.TabIndex = 0xdb;
            this.lblFtpPassword.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.lblFtpPassword.Location = new Point(13, 0x68);
            this.lblFtpPassword.Name = "lblFtpPassword";
            this.lblFtpPassword.Size = new Size(0x9a, 0x15);
            this.lblFtpPassword.TabIndex = 0xdf;
            this.lblFtpPassword.Text = "Ftp Password";
            this.lblFtpPassword.TextAlign = ContentAlignment.MiddleLeft;
            this.txtFtpUploadFolder.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.txtFtpUploadFolder.Location = new Point(0xad, 0x88);
            this.txtFtpUploadFolder.Name = "txtFtpUploadFolder";
            this.txtFtpUploadFolder.Size = new Size(0x112, 0x15);
            this.txtFtpUploadFolder.TabIndex = 0xe0;
            this.lblFtpCustomParam.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.lblFtpCustomParam.Location = new Point(13, 0x88);
            this.lblFtpCustomParam.Name = "lblFtpCustomParam";
            this.lblFtpCustomParam.Size = new Size(0x9a, 0x15);
            this.lblFtpCustomParam.TabIndex = 0xe1;
            this.lblFtpCustomParam.Text = "Ftp upload folder name";
            this.lblFtpCustomParam.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBox1.Controls.Add(this.btnOpen);
            this.groupBox1.Controls.Add(this.txtUploadFilename);
            this.groupBox1.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x1cd, 0x40);
            this.groupBox1.TabIndex = 0x2a;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Upload file";
            this.groupBox2.Controls.Add(this.lblFtpCustomParam);
            this.groupBox2.Controls.Add(this.lblFtpAddress);
            this.groupBox2.Controls.Add(this.txtFtpUploadFolder);
            this.groupBox2.Controls.Add(this.txtFtpAddress);
            this.groupBox2.Controls.Add(this.lblFtpPassword);
            this.groupBox2.Controls.Add(this.lblFtpPort);
            this.groupBox2.Controls.Add(this.txtFtpPassword);
            this.groupBox2.Controls.Add(this.numFtpPort);
            this.groupBox2.Controls.Add(this.lblFtpUser);
            this.groupBox2.Controls.Add(this.txtFtpUser);
            this.groupBox2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.groupBox2.Location = new Point(12, 0x52);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0x1cd, 0xb3);
            this.groupBox2.TabIndex = 0x2b;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ftp server";
            this.button1.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.button1.Location = new Point(0x93, 0x111);
            this.button1.Name = "button1";
            this.button1.Size = new Size(0x5d, 0x20);
            this.button1.TabIndex = 0x2e;
            this.button1.Text = "Upload";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.bntUpload_Click);
            this.button2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0xb1);
            this.button2.Location = new Point(0xf6, 0x111);
            this.button2.Name = "button2";
            this.button2.Size = new Size(0x5d, 0x20);
            this.button2.TabIndex = 0x2f;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.btnCancel_Click);
            this.btnOpen.Location = new Point(0x189, 0x15);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(0x3e, 0x17);
            this.btnOpen.TabIndex = 0x16;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            base.AccessibleRole = AccessibleRole.None;
            base.AutoScaleBaseSize = new Size(5, 13);
            base.ClientSize = new Size(0x1e7, 0x144);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "UploadToFtpDlg";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Upload file";
            this.numFtpPort.EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the boxes after the base load, using the path given to the constructor and the ini
        /// settings. The stored password is passed through HandleProtectedPwd before it is shown,
        /// while the upload uses the box text as it stands.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.txtUploadFilename.Text = this.m_uploadFilename;
            this.txtFtpAddress.Text = this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings.FTPHost;
            this.numFtpPort.Text = this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings.FTPPort.ToString();
            this.txtFtpUser.Text = this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings.FTPUserName;
            this.txtFtpPassword.Text = ConfigurationBuilder.HandleProtectedPwd(this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings.FTPPassword, false);
            this.txtFtpUploadFolder.Text = this.m_ftpEndCustomerDownloaderLocalConfig.m_FTPSettings.FTPWorkDir;
        }
    }
}
