/*
 * Lets the user edit outgoing-mail settings and turn individual mail contents on or off. When
 * m_CommonConfig.Hasp reports the server module, it also sets up the FTP order downloader and the
 * order hot folder. On load, mail values are read from the database and pushed through the SMTP_*
 * properties, which keep the controls and the m_TestMail object in step. Each control's change
 * handler calls the same property again, so m_TestMail always holds the current edit and is also
 * what test sends use. Mail content states live only as "Yes"/"No" text in the list until OK,
 * which saves the database record, the content states and both ini files; Cancel just closes.
 */
using System;
using System.Windows.Forms;
using AlbumMaker.Controls;
using TelbeLia.Utilities;
using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Files;
using AlbumMaker.Utils;

namespace AlbumMaker
{
    public partial class GeneralConfigDlg : Form
    {
        /// <summary>
        /// Win32 extended window style that mirrors the window layout right to left; CreateParams
        /// adds it.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x400000;
        /// <summary>
        /// Win32 extended style that keeps the mirroring from passing down to child windows, so the
        /// child controls follow their own RightToLeft setting instead.
        /// </summary>
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;
        #region Fields

        /// <summary>
        /// Shared application data: database handle, module check, main configuration and local
        /// base folder. Set by the main constructor and read from OnFormLoad onward.
        /// </summary>
        private AlbumMaker.Utils.CommonData m_CommonConfig = null;
        //managin emails
        private string[] m_ContentIdList = new string[0];
        /// <summary>
        /// Live copy of the SMTP settings being edited. The SMTP_* getters read from it, SaveData
        /// copies those values into the database record, and the Test button sends with it.
        /// </summary>
        private MailUtil m_TestMail = new MailUtil();
        //FTP downloaded
        private FTPDownloaderLocalConfig m_ftpConfig = new FTPDownloaderLocalConfig("AlbumFtpDownloader.ini");
        /// <summary>
        /// Hot-folder loader settings kept in their own ini file. Like the FTP settings above, they
        /// are read in OnFormLoad and written by SaveData only when the server module is present.
        /// </summary>
        private HotFolderLocalConfigFile m_loaderConfig = new HotFolderLocalConfigFile("AlbumOrdersHotFolder.ini");
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// InitializeComponent must run first because the text and mirroring steps change the
        /// controls it creates; the common data is only needed later, from OnFormLoad on.
        /// </summary>
        public GeneralConfigDlg(AlbumMaker.Utils.CommonData commonData)
        {
            InitializeComponent();

            ApplicationTexts.Global.SetDialogTexts(this);
            SetRightToLeft();
            m_CommonConfig = commonData;
        }

        /// <summary>
        /// Builds the controls only: no texts, no mirroring, and m_CommonConfig stays null. The
        /// argument is not read.
        /// </summary>
        public GeneralConfigDlg(bool forText)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mirrors only the form's direct children (the tab control and the two buttons); nested
        /// controls left at RightToLeft.Inherit take the setting from them. The fields listed
        /// afterwards hold server names, ports, paths and SMTP options, so they are forced left to
        /// right whether or not the application texts are right to left.
        /// </summary>
        private void SetRightToLeft()
        {
            //Set controls RTL 
            for (int cc = 0; cc < Controls.Count; cc++)
            {
                Control ctrl = Controls[cc];
                if (ApplicationTexts.Global.RightToLeft)
                    ctrl.RightToLeft = RightToLeft.Yes;
            }

            ftpServerCtl.RightToLeft = RightToLeft.No;
            ftpUserCtl.RightToLeft = RightToLeft.No;
            ftpPwdCtl.RightToLeft = RightToLeft.No;
            ftpConModeCtl.RightToLeft = RightToLeft.No;
            ftpPortCtl.RightToLeft = RightToLeft.No;
            ftpFolderCtl.RightToLeft = RightToLeft.No;
            ftpLocalFolderCtl.RightToLeft = RightToLeft.No;

            loaderFolderCtl.RightToLeft = RightToLeft.No;
            loaderBadFolderCtl.RightToLeft = RightToLeft.No;
            loaderLoadedFolderCtl.RightToLeft = RightToLeft.No;

            m_AddressText.RightToLeft = RightToLeft.No;
            m_PortNum.RightToLeft = RightToLeft.No;
            m_TimeoutNum.RightToLeft = RightToLeft.No;
            m_SSLCheck.RightToLeft = RightToLeft.No;
            m_AuthenticationCheck.RightToLeft = RightToLeft.No;
            m_AddressLabel.RightToLeft = RightToLeft.No;
            m_PortLabel.RightToLeft = RightToLeft.No;
            m_TimeoutLabel.RightToLeft = RightToLeft.No;
        }

        /// <summary>
        /// Read when the window handle is created, after the constructor has run. The DesignMode
        /// and null checks let the designer build the form without application texts.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams result = base.CreateParams;
                if (!DesignMode && ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft)
                        result.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Fills the content list and the mail settings first. The FTP and loader groups are filled
        /// only when the server module is present; otherwise both groups are disabled with their
        /// controls left empty, and SaveData then skips writing their files.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            SetupContentList();
            LoadData();

            bool hasServerModule = m_CommonConfig.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule);
            if (hasServerModule)
            {
                InitAutoFTPParams();
                InitAutoLoaderParams();
            }
            else
            {
                groupBox1.Enabled = groupBox2.Enabled = false;
            }
        }

        #region Utilities

        /// <summary>
        /// Renders a content state as the text stored in the list's Enabled column; StringToBool
        /// reverses it.
        /// </summary>
        private string BoolToString(bool value)
        {
            return value ? "Yes" : "No";
        }

        /// <summary>
        /// Only the exact text "Yes" counts as true; any other text, including "No" or an empty
        /// cell, reads as false.
        /// </summary>
        private bool StringToBool(string value)
        {
            return value == "Yes" ? true : false;
        }

        /// <summary>
        /// Builds a three-column row (name, value, method name) for a tax entry and keeps the entry
        /// in Tag; a null entry gives a null row.
        /// </summary>
        private ListViewItem ItemFromTax(LocalCommonData.Tax taxItem)
        {
            if (taxItem == null)
                return null;

            ListViewItem item = new ListViewItem();
            item.SubItems[0].Text = taxItem.Name;
            item.SubItems.Add(taxItem.Value.ToString());
            item.SubItems.Add(taxItem.Method.TaxMethodName);
            item.Tag = taxItem;
            return item;
        }

        /// <summary>
        /// Enables or disables every direct child of the container except the one passed as
        /// unchanged. Grandchildren are not set one by one, but a disabled parent makes them
        /// unusable as well.
        /// </summary>
        private void SetEnabledConfig(Control tab, Control unchanged, bool value)
        {
            for (int i = 0; i < tab.Controls.Count; i++)
            {
                if (tab.Controls[i] != unchanged)
                    tab.Controls[i].Enabled = value;
            }
        }
        #endregion

        #region Data Access and Manipulation

        /// <summary>
        /// Adds one row per mail content. The row index is also the index into m_ContentIdList and
        /// the state list, and SaveData and the edit and test handlers depend on that, so rows must
        /// not be sorted or reordered. Underscores become spaces only in the shown text; the raw id
        /// stays in m_ContentIdList.
        /// </summary>
        private void SetupContentList()
        {
            m_ContentIdList = MailContentListUtil.ContentIdList;
            bool[] contentsStates = MailContentListUtil.ContentStateList;
            for (int i = 0; i < m_ContentIdList.Length; i++)
            {
                m_ContentsList.Items.Add(m_ContentIdList[i].Replace('_',' '));
                m_ContentsList.Items[i].SubItems.Add(BoolToString(contentsStates[i]));
            }
            // Selecting the first row raises SelectedIndexChanged, which enables the Edit, Enabled
            // and Test buttons.
            if (m_ContentsList.Items.Count > 0)
                m_ContentsList.Items[0].Selected = true;
        }

        /// <summary>
        /// Last port text accepted through SMTP_PortString; nothing else writes it.
        /// </summary>
        private string m_PortText = "";

        public bool SMTP_RequiresAuthentication
        {
            get
            {
                return m_AuthenticationCheck.Checked;
            }
            // CheckBox raises CheckedChanged only when the value really changes, so the handler's
            // call back into this setter ends after one round. User name, password and SPA fields
            // are usable only while authentication is on.
            set
            {
                m_AuthenticationCheck.Checked = value;
                m_UserNameText.Enabled = m_AuthenticationCheck.Checked;
                m_PasswordText.Enabled = m_AuthenticationCheck.Checked;
                m_SPACheck.Enabled = m_AuthenticationCheck.Checked;
                m_TestMail.UseAuthentication = m_AuthenticationCheck.Checked;
            }
        }

        public bool SMTP_SSL
        {
            get
            {
                return m_SSLCheck.Checked;
            }
            // Mirrors the checkbox into m_TestMail; the change handler's call back here stops
            // after one round, as with authentication.
            set
            {
                m_SSLCheck.Checked = value;
                m_TestMail.UseSSLEncryption = m_SSLCheck.Checked;
            }
        }

        /// <summary>
        /// The getter reads m_TestMail, not the checkbox. m_SPACheck is hidden and has no change
        /// handler, so the value changes only through this setter, and SaveData writes back
        /// whatever LoadData put in.
        /// </summary>
        public bool SMTP_SPA
        {
            get
            {
                return m_TestMail.UseSecurePassowrd;
            }
            set
            {
                m_SPACheck.Checked = value;
                m_TestMail.UseSecurePassowrd = m_SPACheck.Checked;
            }
        }

        public string SMTP_UserName
        {
            get
            {
                return m_TestMail.UserName;
            }
            set
            {
                m_UserNameText.Text = value;
                m_TestMail.UserName = value;
            }
        }

        public string SMTP_Password
        {
            get
            {
                return m_TestMail.Password;
            }
            // Assigns the text box first and then copies the box's text, so m_TestMail stores what
            // the control holds after the assignment.
            set
            {
                m_PasswordText.Text = value;
                m_TestMail.Password = m_PasswordText.Text;
            }
        }

        public string SMTP_Address
        {
            get
            {
                return m_TestMail.ServerAddress;
            }
            set
            {
                m_AddressText.Text = value;
                m_TestMail.ServerAddress = value;
            }
        }

        public string SMTP_PortString
        {
            get
            {
                return m_PortText;
            }
            // Empty text is ignored. The old port is kept, the text is handed to m_TestMail, and
            // if m_TestMail does not read back exactly the same string, the old port is restored
            // and an error naming the maximum port is shown; any difference counts, not only a
            // failed parse. m_PortText ends as m_TestMail's string either way.
            set
            {
                if (value == string.Empty)
                    return;
                int lastPort = m_TestMail.ServerPort;
                m_TestMail.ServerPortString = value;
                if (m_TestMail.ServerPortString != value)
                {
                    m_TestMail.ServerPort = lastPort;
                    MessageBox.Show(ApplicationTexts.Global.Text(56017) + MailUtil.ServerPortMaxValue,
                        ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    m_PortText = m_TestMail.ServerPortString;
                }
                m_PortText = m_TestMail.ServerPortString;
            }
        }

        public int SMTP_Port
        {
            get
            {
                return m_TestMail.ServerPort;
            }
            // m_TestMail reports -1 when it rejects a port, and the previous port is then
            // restored. Example: 25 is stored and a rejected value is given, ServerPort reads -1,
            // so it is set back to 25 and the error is shown. The result goes to m_PortNum (range
            // 1 to 65535), which raises ValueChanged only on a real change, so OnDataPortChanged
            // does not loop.
            set
            {
                int lastPort = m_TestMail.ServerPort;

                m_TestMail.ServerPort = value;
                if (m_TestMail.ServerPort == -1)
                {
                    m_TestMail.ServerPort = lastPort;
                    MessageBox.Show(ApplicationTexts.Global.Text(56017) +
                        MailUtil.ServerPortMaxValue, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                m_PortNum.Value = m_TestMail.ServerPort;
            }
        }
        public string SMTP_FromName
        {
            get
            {
                return m_TestMail.From;
            }
            set
            {
                m_TestMail.From = value;
                m_FromText.Text = value;
            }
        }

        public string SMTP_FromEmail
        {
            get
            {
                return m_TestMail.FromMail;
            }
            // The sender address is also set as the recipient, so test mails go to the sender's
            // own mailbox.
            set
            {
                m_TestMail.FromMail = value;
                m_TestMail.ToEmail = value;
                m_FromEmailText.Text = value;
            }
        }

        public int SMTP_Timeout
        {
            get
            {
                return m_TestMail.Timeout;
            }
            // Routes the value through m_TimeoutNum (range 1 to 250). Example: the control holds
            // 10 and 300 is given; setting Value throws ArgumentOutOfRangeException, the catch
            // leaves 10, so m_TestMail.Timeout becomes 10. The last line then shows whatever
            // m_TestMail kept.
            set
            {
                try
                {
                    m_TimeoutNum.Value = value;
                }
                catch (Exception ex)
                {
                    string tmp = ex.Message;
                }

                m_TestMail.Timeout = (int)m_TimeoutNum.Value;
                m_TimeoutNum.Value = m_TestMail.Timeout;
            }
        }
        /// <summary>
        /// Reads the stored record and passes every mail value through the SMTP_* setters so that
        /// the controls and m_TestMail agree; the subject and body of test mails are fixed here.
        /// </summary>
        private void LoadData()
        {
            CommonConfigData localData = LoadDataBase();

            SMTP_Address = localData.MailServerAddress;
            SMTP_Port = localData.MailServerPort;
            SMTP_SPA = localData.MailUseSPA;
            SMTP_SSL = localData.MailUseSSLEncryption;
            SMTP_RequiresAuthentication = localData.MailUseAuthentication;
            SMTP_UserName = localData.MailUserName;
            SMTP_Password = localData.MailPassword;
            SMTP_FromName = localData.MailFromName;
            SMTP_FromEmail = localData.MailFromEMail;
            SMTP_Timeout = localData.MailTimeout;

            m_TestMail.Subject = "Lab Admin test mail";
            m_TestMail.Body = "This email was sent as a test from Lab Admin";

            // Sets the timeout control straight from the stored value once more, after
            // SMTP_Timeout.
            m_TimeoutNum.Value = localData.MailTimeout;
        }

        /// <summary>
        /// Starts from a fresh read of the stored record, so fields this dialog does not edit keep
        /// their stored values, then overwrites only the mail fields.
        /// </summary>
        private void SaveData()
        {
            CommonConfigData localData = LoadDataBase();

            localData.MailServerAddress = SMTP_Address;

            localData.MailServerPort = SMTP_Port;
            localData.MailTimeout = SMTP_Timeout;
            localData.MailUseSSLEncryption = SMTP_SSL;
            localData.MailUseSPA = SMTP_SPA;
            localData.MailUseAuthentication = SMTP_RequiresAuthentication;
            localData.MailUserName = SMTP_UserName;
            localData.MailPassword = SMTP_Password;
            localData.MailFromName = SMTP_FromName;
            localData.MailFromEMail = SMTP_FromEmail;


            // Row i is content i, as set up by SetupContentList. The "Yes"/"No" text is turned
            // back into a flag and set per content, then all contents are saved together.
            for (int i = 0; i < m_ContentsList.Items.Count; i++)
            {
                MailContentListUtil.SetContentState(i, StringToBool(m_ContentsList.Items[i].SubItems[1].Text));
            }
            MailContentListUtil.SaveContents();

            SaveDataBase(localData);

            //save auto ftp params
            bool hasServerModule = m_CommonConfig.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule);
            // The same server-module check as in OnFormLoad decides whether the FTP and loader ini
            // files are written, so their controls are saved only when they were filled.
            if (hasServerModule)
            {
                SaveAutoFTPParams();
                SaveAutoLoaderParams();
            }
        }

        /// <summary>
        /// Each call opens a new DBCommonConfig on the shared database handle and reads into a
        /// fresh object, so callers see the values as currently stored, including anything saved
        /// just before.
        /// </summary>
        private CommonConfigData LoadDataBase()
        {
            CommonConfigData localData = new CommonConfigData();
            DBCommonConfig config = new DBCommonConfig(m_CommonConfig.DataBase.Handle);
            config.ReadConfig(localData);
            return localData;
        }

        /// <summary>
        /// Writes the whole record back, not only the changed fields.
        /// </summary>
        private void SaveDataBase( CommonConfigData Data)
        {
            DBCommonConfig config = new DBCommonConfig(m_CommonConfig.DataBase.Handle);
            config.SaveConfig(Data);
        }


        #endregion

        #region UI Control Response

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // If m_TestMail reports it cannot send and at least one content is marked "Yes", the
            // user must confirm. Any answer but Yes returns with nothing saved and the dialog
            // still open; with every content off, saving goes ahead without asking.
            if (!m_TestMail.CanSendMail)
            {
                bool atLeastOne = false;
                for (int i = 0; i < m_ContentsList.Items.Count; i++)
                {
                    string strEnabled = m_ContentsList.Items[i].SubItems[1].Text;
                    if (StringToBool(strEnabled))
                        atLeastOne = true;
                }
                if (atLeastOne)
                {
                    DialogResult result = MessageBox.Show(ApplicationTexts.Global.Text(13062),
                    ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result != DialogResult.Yes)
                        return;
                }

            }
            Focus();
            System.Threading.Thread.Sleep(500);
            SaveData();

            // Tells the caller of ShowDialog that the settings were saved.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes without saving; a modal form closed this way returns DialogResult.Cancel from
        /// ShowDialog, and any toggled content states are dropped.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// With nothing selected, focus goes back to the list. Otherwise the raw id of the selected
        /// row opens in EmailConfigDlg; the list allows at most one selection, so
        /// SelectedIndices[0] is that row.
        /// </summary>
        private void OnEditContentClick(object sender, EventArgs e)
        {
            if (m_ContentsList.SelectedItems.Count == 0)
            {
                m_ContentsList.Focus();
                return;
            }

            if (m_ContentsList.Items.Count > 0)
            {
                if (m_ContentsList.SelectedIndices.Count == 1)
                {
                    using (EmailConfigDlg editor = new EmailConfigDlg(m_ContentIdList[m_ContentsList.SelectedIndices[0]]))
                        editor.ShowDialog();
                }//end of edit mail content
            }//end of have items to edit
        }

        /// <summary>
        /// Flips only the row's "Yes"/"No" text; the change reaches MailContentListUtil when OK
        /// runs SaveData.
        /// </summary>
        private void OnEnableContentClick(object sender, EventArgs e)
        {
            if (m_ContentsList.Items.Count > 0)
            {
                if (m_ContentsList.SelectedIndices.Count == 1)
                {
                    bool enabled = StringToBool(m_ContentsList.Items[m_ContentsList.SelectedIndices[0]].SubItems[1].Text);
                    enabled = !enabled;
                    m_ContentsList.Items[m_ContentsList.SelectedIndices[0]].SubItems[1].Text = BoolToString(enabled);
                }
            }
        }

        /// <summary>
        /// Loads the selected content into m_TestMail, which already holds the SMTP values now in
        /// the dialog, saved or not, so a test uses the unsaved settings. If the content cannot be
        /// opened, the error text with MailContentUtil.LastError is shown and nothing is sent.
        /// </summary>
        private void OnTestButtonClick(object sender, EventArgs e)
        {
            if (m_ContentsList.SelectedItems.Count == 0)
            {
                m_ContentsList.Focus();
                return;
            }

            if (m_ContentsList.Items.Count > 0)
            {
                if (m_ContentsList.SelectedIndices.Count == 1)
                {

                    MailContentUtil selectedContent = MailContentUtil.OpenMailContent(m_ContentIdList[m_ContentsList.SelectedIndices[0]]);
                    if (selectedContent == null)
                    {
                        MessageBox.Show(ApplicationTexts.Global.Text(13063) + MailContentUtil.LastError,
                            ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    m_TestMail.SetContents(selectedContent);
                    using (TestMailDlg tester = new TestMailDlg(m_TestMail))
                        tester.ShowDialog();
                }

            }
        }

        /// <summary>
        /// Each OnData handler pushes its control's new value into the matching SMTP_* property,
        /// keeping m_TestMail in step with every edit.
        /// </summary>
        private void OnDataAuthenticationCheckChanged(object sender, EventArgs e)
        {
            SMTP_RequiresAuthentication = m_AuthenticationCheck.Checked;
        }

        private void OnDataPortStrChanged(object sender, EventArgs e)
        {
        }

        private void OnDataPortChanged(object sender, EventArgs e)
        {
            SMTP_Port = (int)m_PortNum.Value;
        }

        private void OnDataAddressChanged(object sender, EventArgs e)
        {
            SMTP_Address = m_AddressText.Text;
        }

        private void OnDataSSLChanged(object sender, EventArgs e)
        {
            SMTP_SSL = m_SSLCheck.Checked;
        }

        private void OnDataUserNameChanged(object sender, EventArgs e)
        {
            SMTP_UserName = m_UserNameText.Text;
        }

        private void OnDataPasswordChanged(object sender, EventArgs e)
        {
            SMTP_Password = m_PasswordText.Text;
        }

        private void OnDataFromNameChanged(object sender, EventArgs e)
        {
            SMTP_FromName = m_FromText.Text;
        }

        private void OnDataFromEmailChanged(object sender, EventArgs e)
        {
            SMTP_FromEmail = m_FromEmailText.Text;
        }

        private void OnTimeoutNumChanged(object sender, EventArgs e)
        {
            SMTP_Timeout = (int)m_TimeoutNum.Value;
        }

        /// <summary>
        /// Edit, Enabled and Test are usable exactly while a row is selected.
        /// </summary>
        private void OnContentItemSelectionChanged(object sender, EventArgs e)
        {
            if (m_ContentsList.SelectedItems.Count != 0)
            {
                m_ContentEditButton.Enabled = true;
                m_ContentEnabledButton.Enabled = true;
                m_ContentTestButton.Enabled = true;
            }
            else
            {
                m_ContentEditButton.Enabled = false;
                m_ContentEnabledButton.Enabled = false;
                m_ContentTestButton.Enabled = false;
            }
        }

        /// <summary>
        /// Only a left double-click with a row selected opens the editor, through the same path as
        /// the Edit button.
        /// </summary>
        private void OnContentListDoubleClick(object sender, MouseEventArgs e)
        {
            if (m_ContentsList.SelectedItems.Count == 0)
                return;

            if (e.Button != MouseButtons.Left)
                return;

            OnEditContentClick(m_ContentEditButton, e);
        }
        #endregion

        #region auto ftp downloader params

        private void ftpLocalFolderBrowseCtl_Click(object sender, EventArgs e)
        {
            browseForFolder(ftpLocalFolderCtl);
        }

        private void loaderFolderBrowseBtn_Click(object sender, EventArgs e)
        {
            browseForFolder(loaderFolderCtl);
        }

        private void loaderBadFolderBtn_Click(object sender, EventArgs e)
        {
            browseForFolder(loaderBadFolderCtl);
        }

        private void loaderLoadedFolderBrowseBtn_Click(object sender, EventArgs e)
        {
            browseForFolder(loaderLoadedFolderCtl);
        }

        /// <summary>
        /// Starts the folder browser at the current text; Cancel leaves the text as it was.
        /// </summary>
        private void browseForFolder( TextBox textBox )
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = textBox.Text;
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == DialogResult.Cancel)
                return;
            textBox.Text = fbd.SelectedPath;
        }

        /// <summary>
        /// Modes are added in the order Active, Passive, and the enum is cast straight to and from
        /// SelectedIndex here and in SaveAutoFTPParams, so the item order must match the enum's
        /// numeric values.
        /// </summary>
        private void InitAutoFTPParams()
        {
            //add connection modes
            ftpConModeCtl.Items.Add(FTPSettings.ConnectionMode.Active.ToString(""));
            ftpConModeCtl.Items.Add(FTPSettings.ConnectionMode.Passive.ToString(""));

            //load local config
            m_ftpConfig.ReadLocalConfig(null);

            //copy missing values from main config
            if (m_ftpConfig.m_FTPSettings.FTPHost == "")
                m_ftpConfig.m_FTPSettings.FTPHost = m_CommonConfig.ConfigData.FtpAddress;
            if (m_ftpConfig.m_FTPSettings.FTPUserName == "")
                m_ftpConfig.m_FTPSettings.FTPUserName = m_CommonConfig.ConfigData.FtpUser;
            if (m_ftpConfig.m_FTPSettings.FTPPassword == "")
                m_ftpConfig.m_FTPSettings.FTPPassword = m_CommonConfig.ConfigData.FtpPwd;

            // The language always comes from the main configuration, replacing the value read from
            // the ini file.
            m_ftpConfig.m_Lang = m_CommonConfig.ConfigData.Lang;

            //set values in UI            
            ftpServerCtl.Text = m_ftpConfig.m_FTPSettings.FTPHost;
            ftpUserCtl.Text = m_ftpConfig.m_FTPSettings.FTPUserName;
            ftpPwdCtl.Text = m_ftpConfig.m_FTPSettings.FTPPassword;
            ftpConModeCtl.SelectedIndex = (int)m_ftpConfig.m_FTPSettings.FTPConnectionMode;
            ftpPortCtl.Value = m_ftpConfig.m_FTPSettings.FTPPort;
            ftpFolderCtl.Text = m_ftpConfig.m_FTPSettings.FTPWorkDir;
            ftpLocalFolderCtl.Text = m_ftpConfig.m_localFolderPath;
        }

        private void SaveAutoFTPParams()
        {
            //save values from UI
            m_ftpConfig.m_FTPSettings.FTPHost = ftpServerCtl.Text;
            m_ftpConfig.m_FTPSettings.FTPUserName = ftpUserCtl.Text;
            m_ftpConfig.m_FTPSettings.FTPPassword = ftpPwdCtl.Text;
            m_ftpConfig.m_FTPSettings.FTPConnectionMode = (FTPSettings.ConnectionMode)ftpConModeCtl.SelectedIndex;
            // The control's range of 1 to 65535 fits a ushort, so the cast keeps the value.
            m_ftpConfig.m_FTPSettings.FTPPort = (ushort)ftpPortCtl.Value;
            m_ftpConfig.m_FTPSettings.FTPWorkDir = ftpFolderCtl.Text;
            m_ftpConfig.m_localFolderPath = ftpLocalFolderCtl.Text;

            if (m_ftpConfig.m_FTPSettings.FTPHost.StartsWith("ftp://", true, System.Globalization.CultureInfo.InvariantCulture))
                    m_ftpConfig.m_FTPSettings.FTPHost = m_ftpConfig.m_FTPSettings.FTPHost.Substring(6);
            
            m_ftpConfig.WriteLocalConfig(null);
        }

        #endregion

        #region auto loaders params

        private void InitAutoLoaderParams()
        {
            //load local config
            m_loaderConfig.ReadLocalConfig();

            //set values in UI            
            loaderFolderCtl.Text = m_loaderConfig.HotFolderPath;
            loaderBadFolderCtl.Text = m_loaderConfig.MoveBadZipToFolder;
            loaderLoadedFolderCtl.Text = m_loaderConfig.MoveZipToFolder;
            chkNoColorCorrection.Checked = m_loaderConfig.RunOrderIfNoColorCorrect;
            chkAutoColorCorrection.Checked = m_loaderConfig.RunOrderIfAutoColorCorrect;
            chkProfColorCorrection.Checked = m_loaderConfig.RunOrderIfProColorCorrect;

            // The checkbox means move and the setting means delete, so the value is inverted here
            // and again when saving.
            loaderMoveOrdersCtl.Checked = !m_loaderConfig.DeleteZipAfterLoad;
        }

        private void SaveAutoLoaderParams()
        {
            m_loaderConfig.AlbumOrders = true;
            m_loaderConfig.OrdersBaseFolder = m_CommonConfig.LocalConfig.BaseFolder;
            m_loaderConfig.HotFolderPath = loaderFolderCtl.Text;
            m_loaderConfig.MoveBadZipToFolder = loaderBadFolderCtl.Text;
            m_loaderConfig.MoveZipToFolder = loaderLoadedFolderCtl.Text;
            m_loaderConfig.RunOrderIfNoColorCorrect = chkNoColorCorrection.Checked;
            m_loaderConfig.RunOrderIfAutoColorCorrect = chkAutoColorCorrection.Checked;
            m_loaderConfig.RunOrderIfProColorCorrect = chkProfColorCorrection.Checked;
            m_loaderConfig.DeleteZipAfterLoad = !loaderMoveOrdersCtl.Checked;

            // OrdersBaseFolder was first set to the local base folder and is now replaced by its
            // UNC form, so the ini file ends up with the UNC path.
            string orders = ShareCollection.PathToUncEx(m_CommonConfig.LocalConfig.BaseFolder, true);
            m_loaderConfig.OrdersBaseFolder = orders;  //store UNC path

            // Reads the record again after SaveData has already saved it, so the copy holds the
            // new mail values and only ConfirmMachine is changed. Once cleared, the flag stays
            // false, so the message appears only on the first save that finds it set.
            CommonConfigData localData = LoadDataBase();
            if (localData.ConfirmMachine)
            {
                localData.ConfirmMachine = false;
                SaveDataBase(localData);

                MessageBox.Show(ApplicationTexts.Global.Text(13064), ApplicationTexts.Global.Text(7));
            }

            // The ini file is written last, after any change to the database flag.
            m_loaderConfig.WriteLocalConfig();
        }

        #endregion
    }
}
