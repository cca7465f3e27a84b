/*
 * Edits installer, FTP, payment and user-interface settings through a tabbed configuration
 * control, sets every caption from numbered application texts, and checks a hardware key before
 * any of this is set up. LoadIstallerConfigData fills the language lists from the neutral cultures
 * and from the subfolders of the skeleton "Lang" folder, then copies the installer settings into
 * text boxes and colour labels. The colour labels hold the chosen colours until
 * GetIstallerConfigData reads them back. m_albumMakerInstallBgImage is shared by the image picker,
 * the loader and the saver: the saver writes a new background JPEG only when the stored path is no
 * longer the install folder's own image. InstallerDataIsValide stops at the first empty required
 * field, switches to its tab and focuses it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TelbeLia.Files;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using System.Web;

namespace TelbeLia.Utilities
{
    public partial class ConfigurationConfigCtrl : UserControl
    {
        #region Members

        /// <summary>
        /// Scans Path.GetInvalidPathChars one element at a time and returns true on the first
        /// match. The array is fetched again on every call, so checking a long pasted string
        /// fetches it once per character.
        /// </summary>
        protected bool IsInvalidPathChars(char c)
        {
            bool ret = false;
            char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
            for (int i = 0; i < invalidPathChars.Length; i++)
            {
                if (c == invalidPathChars[i])
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        protected bool IsInvalidFileNameChars(char c)
        {
            bool ret = false;
            char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidFileNameChars.Length; i++)
            {
                if (c == invalidFileNameChars[i])
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Accepts only the ASCII ranges a–z and A–Z. Accented or non-Latin letters such as 'é'
        /// return false even though char.IsLetter accepts them.
        /// </summary>
        protected bool IsLatinLatter(char c)
        {
            return ((('a' <= c) && (c <= 'z')) || (('A' <= c) && (c <= 'Z')));
        }

        /// <summary>
        /// A digit is accepted at once without the path check. For example, '7' returns true
        /// straight away, while any other character is accepted only when it is not in
        /// Path.GetInvalidPathChars.
        /// </summary>
        protected bool IsValideDirectoryNameChar(char c)
        {
            bool ret = false;
            if (!(ret = char.IsDigit(c)))
                ret = !IsInvalidPathChars(c);

            return ret;
        }

        /// <summary>
        /// The result comes from the first test that matches, in this order. A character in the
        /// invalid file-name set gives true, a digit gives false, and a non-ASCII letter gives
        /// true. An ASCII letter or any other character gives false.
        /// </summary>
        protected bool IsValideFileNameChar(char c)
        {
            bool ret = false;

            if (IsInvalidFileNameChars(c))
                ret = true;
            else if (char.IsDigit(c))
                ret = false;
            else if (char.IsLetter(c))
                ret = !IsLatinLatter(c);
            else
                ret = false;

            return ret;
        }

        #endregion Members

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One dialog instance is reused for every colour pick. SelectColor locks on it so that
        /// only one pick uses it at a time.
        /// </summary>
        protected TelbeLia.Controls.ColorSelectionDlg m_colorSelectionDlg = new TelbeLia.Controls.ColorSelectionDlg();

        protected ConfigurationConfig m_configConfig = null;

        protected TelbeLia.Objects.CommonConfigData m_commonData = null;

        /// <summary>
        /// Full path of the background image now shown in picBoxInstalMidPicture.
        /// LoadIstallerConfigData sets it to the install folder's BgImage.jpg, and a successful
        /// pick changes it. GetIstallerConfigData compares it with that path to decide whether to
        /// write the image.
        /// </summary>
        protected string m_albumMakerInstallBgImage = string.Empty;

        protected string m_installDefLang = string.Empty;
        
        protected AlbumMaker.LocalCommonData m_localCommonData = null;
        protected AlbumMakerInstallConfig m_installConfig = null;

        protected GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig m_ftpUploaderLocalConfig = null;

        protected UpdateManagerConfig m_updateManagerConfig = null;

        #region Constructors

        /// <summary>
        /// If the hardware key fails to initialise, the thread's message loop is told to exit and
        /// the constructor returns early. In that case the connection-mode lists are never filled
        /// and the captions are never set. The SDK payment option is enabled only when the key
        /// reports the OrderSKD module.
        /// </summary>
        public ConfigurationConfigCtrl()
        {
            InitializeComponent();

            HaspUtil.HaspCntl hasp = new HaspUtil.HaspCntl();
            if (hasp.Initialize())
                radPaymentSdk.Enabled = hasp.HasModule(HaspUtil.ProgramModule.OrderSKD);
            else
            {
                Application.ExitThread();
                return;
            }

            // DropDownList stops free typing, so the combo text is always one of the two mode
            // strings that Text2ConnectionMode compares against.
            cmbFTPDownConnectionMode.Items.AddRange(new object[] { m_ACTIVE, m_PASSIVE });
            cmbFTPDownConnectionMode.DropDownStyle = ComboBoxStyle.DropDownList;

            cmbFTPUpConnectionMode.Items.AddRange(new object[] { m_ACTIVE, m_PASSIVE});
            cmbFTPUpConnectionMode.DropDownStyle = ComboBoxStyle.DropDownList;

            cmbPaymentDirectSupplier.Items.AddRange(new object[] { "pelecard" });

            SetTexts();
        }

        /// <summary>
        /// Looks up every caption by numeric id in ApplicationTexts.Global. Changing a control's
        /// caption means changing its id here, not in the designer.
        /// </summary>
        private void SetTexts()
        {
            tabPage1.Text = ApplicationTexts.Global.Text(60000);
            groupBox5.Text = ApplicationTexts.Global.Text(60001);
            lblInstalMidForeColor.Text = ApplicationTexts.Global.Text(60002);
            lblInstallBtnForeColor.Text = ApplicationTexts.Global.Text(60004);
            lblInstallTopForeColor.Text = ApplicationTexts.Global.Text(60005);
            groupBox4.Text = ApplicationTexts.Global.Text(60009);
            groupBox3.Text = ApplicationTexts.Global.Text(60014);
            label14.Text = ApplicationTexts.Global.Text(60015);
            label13.Text = ApplicationTexts.Global.Text(60016);
            label11.Text = ApplicationTexts.Global.Text(60017);
            label10.Text = ApplicationTexts.Global.Text(60018);
            label7.Text = ApplicationTexts.Global.Text(60019);
            label8.Text = ApplicationTexts.Global.Text(60020);
            label9.Text = ApplicationTexts.Global.Text(60021);
            label12.Text = ApplicationTexts.Global.Text(60022);

            tabPage2.Text = ApplicationTexts.Global.Text(60023);
            groupBox1.Text = ApplicationTexts.Global.Text(60024);
            button3.Text = ApplicationTexts.Global.Text(60025);
            button4.Text = ApplicationTexts.Global.Text(60026);
            lblFTPDownPorts.Text = ApplicationTexts.Global.Text(60027);
            chkFTPDownUseAutoPorts.Text = ApplicationTexts.Global.Text(60028);
            label16.Text = ApplicationTexts.Global.Text(60029);
            lblFTPDownPort.Text = ApplicationTexts.Global.Text(60030);
            label20.Text = ApplicationTexts.Global.Text(60031);
            lblFTPDownConnectionMode.Text = ApplicationTexts.Global.Text(60032);
            label21.Text = ApplicationTexts.Global.Text(60033);
            label17.Text = ApplicationTexts.Global.Text(60034);
            chkFTPDownAutoCheck.Text = ApplicationTexts.Global.Text(60035);

            tabPage3.Text = ApplicationTexts.Global.Text(60036);
            groupBox2.Text = ApplicationTexts.Global.Text(60037);
            lblFTPUpPorts.Text = ApplicationTexts.Global.Text(60038);
            label24.Text = ApplicationTexts.Global.Text(60039);
            chkFTPUpUseAutoPorts.Text = ApplicationTexts.Global.Text(60040);
            label2.Text = ApplicationTexts.Global.Text(60041);
            label3.Text = ApplicationTexts.Global.Text(60042);
            label4.Text = ApplicationTexts.Global.Text(60043);
            label5.Text = ApplicationTexts.Global.Text(60044);
            label6.Text = ApplicationTexts.Global.Text(60045);

            tabPage4.Text = ApplicationTexts.Global.Text(60046);
            groupBox7.Text = ApplicationTexts.Global.Text(60047);
            label30.Text = ApplicationTexts.Global.Text(60048);
            radPaymentWeb.Text = ApplicationTexts.Global.Text(60051);
            radPaymentSdk.Text = ApplicationTexts.Global.Text(60052);
            radPaymentDirect.Text = ApplicationTexts.Global.Text(60053);
            chkPaymentCreditCard.Text = ApplicationTexts.Global.Text(60054);
            groupBox6.Text = ApplicationTexts.Global.Text(60055);
            chkPaymentPhone.Text = ApplicationTexts.Global.Text(60056);
            chkAllowUploadOnPhonePayment.Text = ApplicationTexts.Global.Text(60057);
            label28.Text = ApplicationTexts.Global.Text(60058);
            label32.Text = ApplicationTexts.Global.Text(60059);
            label29.Text = ApplicationTexts.Global.Text(60060);

            tabPage5.Text = ApplicationTexts.Global.Text(60061);
            groupBox8.Text = ApplicationTexts.Global.Text(60062);
            label1.Text = ApplicationTexts.Global.Text(60063);
            chkdisableShipPrice.Text = ApplicationTexts.Global.Text(60064);
            chkAskForCustomerNumber.Text = ApplicationTexts.Global.Text(60065);
            lblShipmentPriceURL.Text = ApplicationTexts.Global.Text(60066);
            chdAllowOrderColorCorrect.Text = ApplicationTexts.Global.Text(60067);
            lblPriceListUrl.Text = ApplicationTexts.Global.Text(60068);
            chkAllowOrderCDOutput.Text = ApplicationTexts.Global.Text(60069);
            chkAllowMultipleShipment.Text = ApplicationTexts.Global.Text(60070);
            chkDisablePrices.Text = ApplicationTexts.Global.Text(60071);
            chkAllowOrderShipment.Text = ApplicationTexts.Global.Text(60072);
            button1.Text = ApplicationTexts.Global.Text(60073);
            button2.Text = ApplicationTexts.Global.Text(60074);

            tabPage6.Text = ApplicationTexts.Global.Text(60075);
            groupBox10.Text = ApplicationTexts.Global.Text(60076);
            chkAllowRedEyeCorrection.Text = ApplicationTexts.Global.Text(60077);
            chkAllowColorCorrection.Text = ApplicationTexts.Global.Text(60078);
            chkAllowFlashPreview.Text = ApplicationTexts.Global.Text(60079);
            chkDisplayCreateExplanationScreen.Text = ApplicationTexts.Global.Text(60080);
            chkDisplayOrderExplanationScreen.Text = ApplicationTexts.Global.Text(60081);
            chkAllowAdvancedMode.Text = ApplicationTexts.Global.Text(60082);
            groupBox9.Text = ApplicationTexts.Global.Text(60083);
            label33.Text = ApplicationTexts.Global.Text(60084);
            btnShowWelcomSreen.Text = ApplicationTexts.Global.Text(60085);
            label35.Text = ApplicationTexts.Global.Text(60086);
            label39.Text = ApplicationTexts.Global.Text(60087);
            btnShowDemo.Text = ApplicationTexts.Global.Text(60088);
            label38.Text = ApplicationTexts.Global.Text(60089);

            tabPage7.Text = ApplicationTexts.Global.Text(60090);

            grpTitleConfiguration.Text = ApplicationTexts.Global.Text(60091);
            chkUseTitleConfig.Text = ApplicationTexts.Global.Text(60092);

            btnMoveDownTitle.Text = ApplicationTexts.Global.Text(60093);
            btnEditTitel.Text = ApplicationTexts.Global.Text(60094);
            btnMoveUpTitle.Text = ApplicationTexts.Global.Text(60095);
            btnAddTitel.Text = ApplicationTexts.Global.Text(60096);
            btnDeleteTitel.Text = ApplicationTexts.Global.Text(60097);

            grpUserMandatoryFields.Text = ApplicationTexts.Global.Text(60098);
            chkCountry.Text = ApplicationTexts.Global.Text(60099);
            chkBirthDate.Text = ApplicationTexts.Global.Text(60100);
            chkFirstName.Text = ApplicationTexts.Global.Text(60101);
            chkZipCode.Text = ApplicationTexts.Global.Text(60102);
            chkPhone1.Text = ApplicationTexts.Global.Text(60103);
            chkCity.Text = ApplicationTexts.Global.Text(60104);
            chkLastName.Text = ApplicationTexts.Global.Text(60105);
            chkEMail.Text = ApplicationTexts.Global.Text(60106);
            chkPhone2.Text = ApplicationTexts.Global.Text(60107);
            chkState.Text = ApplicationTexts.Global.Text(60108);

                tabPage8.Text = ApplicationTexts.Global.Text(60109);

            groupBox11.Text = ApplicationTexts.Global.Text(60110);

            chkUseTaxConfig.Text = ApplicationTexts.Global.Text(60111);

            btnMoveDownTax.Text = ApplicationTexts.Global.Text(60112);
            btnEditTax.Text = ApplicationTexts.Global.Text(60113);
            btnMoveUpTax.Text = ApplicationTexts.Global.Text(60114);
            btnAddTax.Text = ApplicationTexts.Global.Text(60115);
            btnDeleteTax.Text = ApplicationTexts.Global.Text(60116);

            tabPage9.Text = ApplicationTexts.Global.Text(60117);
            groupBox12.Text = ApplicationTexts.Global.Text(60118);
            // The column indexes assume lstvTitels has at least one column and lstvTaxes at least
            // two. Fewer columns would throw here.
            lstvTitels.Columns[0].Text = ApplicationTexts.Global.Text(60119);
            lstvTaxes.Columns[0].Text = ApplicationTexts.Global.Text(60120);
            lstvTaxes.Columns[1].Text = ApplicationTexts.Global.Text(60121);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Must be set before LoadIstallerConfigData or GetIstallerConfigData runs. Both read its
        /// InstallFolder, and a null value throws a NullReferenceException there.
        /// </summary>
        public ConfigurationConfig ConfigConfig
        {
            get { return m_configConfig; }
            set { m_configConfig = value; }
        }

        public TelbeLia.Objects.CommonConfigData CommonData
        {
            get { return m_commonData; }
            set { m_commonData = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Control.Contains looks through all nested children, so a text box inside a group box
        /// still resolves to its tab. The method returns the first page that holds the control, or
        /// null when no page does.
        /// </summary>
        protected TabPage GetTabPage(Control childCotrol)
        {
            TabPage ret = null;

            for (int i = 0; i < tabControl1.TabPages.Count; i++)
                if (tabControl1.TabPages[i].Contains(childCotrol))
                {
                    ret = tabControl1.TabPages[i];
                    break;
                }

            return ret;
        }

        /// <summary>
        /// Text made only of whitespace counts as empty. For example, "   " trims to length 0, so
        /// the method selects the box's tab, shows message 4173, focuses the box and returns false.
        /// </summary>
        protected bool ValidateTextBox(TextBox textBox)
        {
            bool ret = false;

            if (!(ret = (textBox.Text.Trim().Length > 0)))
            {
                tabControl1.SelectedTab = GetTabPage(textBox);
				CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 4173 ));

                textBox.Focus();
            }

            return ret;
        }

        /// <summary>
        /// The ref colour is changed only when the dialog returns OK. On cancel the caller keeps
        /// its original value, which is why every click handler tests the result before assigning.
        /// </summary>
        public bool SelectColor(ref Color color)
        {
            bool ret = false;

            lock (m_colorSelectionDlg)
            {
                m_colorSelectionDlg.StartPosition = FormStartPosition.CenterScreen;
                m_colorSelectionDlg.ShowAdvancedMode = false;

                ret = (m_colorSelectionDlg.ShowDialog() == DialogResult.OK);
                if (ret)
                {
                    color = m_colorSelectionDlg.SelectedColor;
                }
            }

            return ret;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// A background pick is also copied to the BackColor of the matching fore-colour label, so
        /// the text-colour preview is always drawn on the chosen background. The button and middle
        /// handlers follow the same pattern.
        /// </summary>
        private void lblInstalTopBackColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstalTopBackColor.BackColor;
            if (SelectColor(ref color))
            {
                lblInstallTopForeColor.BackColor = lblInstalTopBackColor.BackColor = color;
            }
        }

        private void lblInstallTopForeColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstallTopForeColor.ForeColor;
            if (SelectColor(ref color))
            {
                lblInstallTopForeColor.ForeColor = color;
            }
        }

        private void lblInstallBottomBackColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstallBottomBackColor.BackColor;
            if (SelectColor(ref color))
            {
                lblInstallBottomBackColor.BackColor = color;
            }
        }

        private void lblInstallBtnBackColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstallBtnBackColor.BackColor;
            if (SelectColor(ref color))
            {
                lblInstallBtnForeColor.BackColor= lblInstallBtnBackColor.BackColor = color;
            }
        }

        private void lblInstallBtnForeColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstallBtnForeColor.ForeColor;
            if (SelectColor(ref color))
            {
                lblInstallBtnForeColor.ForeColor = color;
            }
        }

        private void lblInstallMidBackColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstallMidBackColor.BackColor;
            if (SelectColor(ref color))
            {
                lblInstalMidForeColor.BackColor = lblInstallMidBackColor.BackColor = color;
            }
        }

        private void lblInstalMidForeColor_Click(object sender, EventArgs e)
        {
            Color color = lblInstalMidForeColor.ForeColor;
            if (SelectColor(ref color))
            {
                lblInstalMidForeColor.ForeColor = color;
            }
        }

        /// <summary>
        /// Only JPG, JPEG and BMP files are offered. The dialog opens in the user's Pictures folder
        /// and returns to the previous working directory afterwards.
        /// </summary>
        private void picBoxInstalMidPicture_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.RestoreDirectory = true;

            openFileDialog.Filter = ApplicationTexts.Global.Text(55035) + " (*.JPG;*.JPEG;*.BMP)" + "|*.JPG;*.JPEG;*.BMP";
            openFileDialog.Multiselect = false;

            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            openFileDialog.FileOk += delegate
            {
                if (openFileDialog.FileName == null)
                    return;
                if (openFileDialog.FileName.Length == 0)
                    return;
            };

            // The path is recorded only when the image loads. On a failed load the picture box is
            // cleared, but m_albumMakerInstallBgImage keeps its previous value.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (LoadInstallBgImage(openFileDialog.FileName))
                {
                    m_albumMakerInstallBgImage = openFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Typed characters are rejected when they are invalid in a path. Other control keys pass
        /// through, except character 22, whose handler reads the clipboard as a paste.
        /// </summary>
        private void txtFolder_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar))
            {
                if (e.KeyChar == 22)
                {
                    string text = Clipboard.GetText();
                    // The assignment inside the condition stops at the first invalid clipboard
                    // character and leaves Handled true, which rejects the whole paste. If no
                    // character is invalid, Handled ends as false and the paste goes ahead.
                    for(int i = 0; i < text.Length; i++)
                        if (e.Handled = IsInvalidPathChars(text[i]))
                            break;
                }
            }
            else
                e.Handled = IsInvalidPathChars(e.KeyChar);
        }

        /// <summary>
        /// Whatever ConfigUtil.LoadBitmap returns is shown, null included. The result is true only
        /// for a non-null image. An exception is reported through ConfigUtil.OnException, and the
        /// picture is cleared.
        /// </summary>
        private bool LoadInstallBgImage(string imagePath)
        {
            bool ret = false;
            try
            {
                Image image = picBoxInstalMidPicture.Image = ConfigUtil.LoadBitmap(imagePath);
                ret = (image != null);
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
                picBoxInstalMidPicture.Image = null;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Makes paths under Program Files relative, using a case-insensitive prefix compare and
        /// then trimming separators from both ends. For example, "C:\Program Files\Acme\Album" with
        /// that Program Files root becomes "Acme\Album". Paths outside it, and null, come back
        /// unchanged.
        /// </summary>
        protected string TrimProgramFilesFolder(string folder)
        {
            string programFilesFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            if (string.Compare(folder, 0, programFilesFolder, 0, programFilesFolder.Length, true) == 0)
                return folder.Substring(programFilesFolder.Length).Trim(new char[] { Path.DirectorySeparatorChar });
            else
                return folder;
        }

        protected void LoadIstallerConfigData(
            TelbeLia.Objects.CommonConfigData commonData,
            AlbumMaker.LocalCommonData localCommonData, 
            AlbumMakerInstallConfig installConfig)
        {
            // Both language lists are cleared before refilling, so repeated loads do not duplicate
            // entries.
            cmbDefaultLang.Items.Clear();
            cmbLanguageForNonUnicodePrograms.Items.Clear();
            CultureInfo[] cultureInfos = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            // Sorting by English name happens before the placeholder is inserted, so the
            // placeholder stays at index 0 and serves as the fallback selection.
            Array.Sort(cultureInfos, delegate(CultureInfo a, CultureInfo b) { return a.EnglishName.CompareTo(b.EnglishName); } );
            for (int i = 0; i < cultureInfos.Length; i++)
            {
                if (cultureInfos[i].LCID != 0x7f)
                    cmbLanguageForNonUnicodePrograms.Items.Add(new LangCmbItem(cultureInfos[i]));
            }
            // The placeholder is a plain string, not a LangCmbItem. Later code tells it apart with
            // "is LangCmbItem" checks. It uses the same text id, 60026, as button4.
            cmbLanguageForNonUnicodePrograms.Items.Insert(0, ( "(" + ApplicationTexts.Global.Text(60026) + ")"));

            if (!string.IsNullOrEmpty(commonData.AlbumMakerSkeletonFolder) && Directory.Exists(commonData.AlbumMakerSkeletonFolder))
            {
                string langFolder = Path.Combine(commonData.AlbumMakerSkeletonFolder, "Lang");
                if (Directory.Exists(langFolder))
                {
                    string[] folders = Directory.GetDirectories(langFolder);
                    // Rows are cleared only when the Lang folder exists. If the folder is missing,
                    // rows from an earlier load stay in the panel.
                    tableLayoutPanel5.Controls.Clear();
                    tableLayoutPanel5.RowCount = folders.Length;
                    for (int i = 0; i < folders.Length; i++)
                    {
                        // Each subfolder name becomes a language entry and a table row. The row
                        // holds a label and a button that shows that folder's Log.txt in
                        // textBoxLog.
                        LangCmbItem langItem = new LangCmbItem(Path.GetFileName(folders[i]));
                        cmbDefaultLang.Items.Add(langItem);

                        Label label = new Label();
                        label.Text = langItem.ToString();
                        label.AutoSize = true;
                        label.Dock = DockStyle.Fill;
                        label.TextAlign = ContentAlignment.MiddleLeft;
                        tableLayoutPanel5.Controls.Add(label, 0, i);

                        Button button = new Button();
                        button.AutoSize = true;
                        button.Text = ApplicationTexts.Global.Text(56072);
                        button.Tag = folders[i];
                        // The button variable is declared inside the loop body, so each handler
                        // captures its own button and its Tag. A read failure, such as a missing
                        // Log.txt, is reported through ConfigUtil.OnException instead of being
                        // thrown.
                        button.Click += delegate(object sender, EventArgs e)
                        {
                            try
                            {
                                textBoxLog.Text = File.ReadAllText(Path.Combine((string)button.Tag, "Log.txt"));
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                            }
                        };
                        tableLayoutPanel5.Controls.Add(button, 1, i);
                    }
                }
            }

            txtInstallDefSubmitFolder.Text = localCommonData.BaseSubmitFolder;

            // The stored language is matched case-insensitively against the folder names. With no
            // match, nothing is selected and InstallerDataIsValide will report the list as empty.
            if (!string.IsNullOrEmpty(installConfig.Lang))
                for (int i = 0; i < cmbDefaultLang.Items.Count; i++)
                    if(cmbDefaultLang.Items[i] is LangCmbItem)
                        if (string.Compare((cmbDefaultLang.Items[i] as LangCmbItem).Lang, installConfig.Lang, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            cmbDefaultLang.SelectedIndex = i;
                            break;
                        }

            for (int i = 0; i < cmbLanguageForNonUnicodePrograms.Items.Count; i++)
                if (cmbLanguageForNonUnicodePrograms.Items[i] is LangCmbItem)
                    if ((cmbLanguageForNonUnicodePrograms.Items[i] as LangCmbItem).CultureInfo.TextInfo.LCID == installConfig.NonUnicodeLangId)
                    {
                        cmbLanguageForNonUnicodePrograms.SelectedIndex = i;
                        break;
                    }
            // When no culture's TextInfo.LCID equals NonUnicodeLangId, the selection stays at -1.
            // It then falls back to the placeholder at index 0.
            if (cmbLanguageForNonUnicodePrograms.SelectedIndex < 0 || cmbLanguageForNonUnicodePrograms.SelectedIndex >= cmbLanguageForNonUnicodePrograms.Items.Count)
                cmbLanguageForNonUnicodePrograms.SelectedIndex = 0;
            
            txtInstallCompanyName.Text = installConfig.CompanyName;
            txtInstallAppName.Text = installConfig.ShortcutName;
            // The target folder is shown relative to Program Files when it lies under it.
            // GetIstallerConfigData applies the same trim before storing.
            txtInstallDefInstallFolder.Text = TrimProgramFilesFolder(installConfig.TargetFolder);
            txtInstallDefAlbumsFolder.Text = installConfig.AlbumFolder;
            txtInstallFTPDownloadNetUrl.Text = installConfig.DotNetAddress;

            lblInstallTopForeColor.ForeColor = installConfig.TextColorTop;
            // Background colours are also copied onto the fore-colour labels, the same way the
            // click handlers do it, so each preview shows text on its own background.
            lblInstalTopBackColor.BackColor = lblInstallTopForeColor.BackColor = installConfig.BackColorTop;

            lblInstalMidForeColor.ForeColor = installConfig.TextColorMid;
            lblInstallMidBackColor.BackColor = lblInstalMidForeColor.BackColor = installConfig.BackColorMid;

            lblInstallBtnBackColor.BackColor = lblInstallBtnForeColor.BackColor = installConfig.BtnBackColor;
            lblInstallBottomBackColor.BackColor = installConfig.BackColorBottom;
            lblInstallBtnForeColor.ForeColor = installConfig.BtnTextColor;

            // Pointing the shared path at the install folder's own BgImage.jpg marks the image as
            // unchanged. GetIstallerConfigData then writes nothing unless the user picks another
            // file.
            m_albumMakerInstallBgImage = Path.Combine(m_configConfig.InstallFolder, "BgImage.jpg");
            LoadInstallBgImage(m_albumMakerInstallBgImage);
        }

        /// <summary>
        /// Draws the source image, scaled to width by height, into a new 24-bit RGB bitmap, which
        /// drops any alpha channel. It returns null after reporting any exception. The caller owns
        /// the result and must dispose it.
        /// </summary>
        private static Bitmap Create24bppRgbBitmap(Image image, int width, int height)
        {
            Bitmap ret = null;

            try
            {
                ret = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                Graphics graphics = Graphics.FromImage(ret);
                graphics.DrawImage(image, new RectangleF(0, 0, ret.Width, ret.Height), new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
            }
            catch (Exception ex)
            {
                ret = null;
                ConfigUtil.OnException(ex);
            }

            return ret;
        }

        /// <summary>
        /// The copy keeps the source's size and is always written in JPEG format, whatever the file
        /// extension. The temporary bitmap is disposed in finally on every path, and a failure
        /// returns false after being reported.
        /// </summary>
        private static bool SaveAs24bppRgbBitmap(Image image, string imagePath)
        {
            bool ret = false;

            Bitmap bitmap = null;
            try
            {
                if (ret = (bitmap = Create24bppRgbBitmap(image, image.Width, image.Height)) != null)
                {
                    bitmap.Save(imagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
                ret = false;
            }
            finally
            {
                if (bitmap != null)
                    bitmap.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Only the language settings are conditional. The default language is overwritten only
        /// when a real language item is selected, so otherwise the previous value stays. Choosing
        /// the placeholder for the non-Unicode language stores 0.
        /// </summary>
        protected void GetIstallerConfigData(AlbumMaker.LocalCommonData localCommonData, AlbumMakerInstallConfig installConfig)
        {
            localCommonData.BaseSubmitFolder = txtInstallDefSubmitFolder.Text.Trim();

            if (cmbDefaultLang.SelectedItem != null && cmbDefaultLang.SelectedItem is LangCmbItem)
            {
                LangCmbItem langCmbItem = cmbDefaultLang.SelectedItem as LangCmbItem;
                installConfig.Lang = langCmbItem.Lang;
            }

            if(cmbLanguageForNonUnicodePrograms.SelectedItem != null && cmbLanguageForNonUnicodePrograms.SelectedItem is LangCmbItem)
                installConfig.NonUnicodeLangId = (cmbLanguageForNonUnicodePrograms.SelectedItem as LangCmbItem).CultureInfo.TextInfo.LCID;
            else
                installConfig.NonUnicodeLangId = 0;

            installConfig.CompanyName = txtInstallCompanyName.Text.Trim();
            installConfig.ShortcutName = txtInstallAppName.Text.Trim();
            installConfig.TargetFolder = TrimProgramFilesFolder(txtInstallDefInstallFolder.Text.Trim());
            installConfig.AlbumFolder = txtInstallDefAlbumsFolder.Text.Trim();
            installConfig.DotNetAddress = txtInstallFTPDownloadNetUrl.Text.Trim();
            
            installConfig.TextColorTop = lblInstallTopForeColor.ForeColor;
            installConfig.BackColorTop = lblInstalTopBackColor.BackColor;

            installConfig.TextColorMid = lblInstalMidForeColor.ForeColor;
            installConfig.BackColorMid = lblInstallMidBackColor.BackColor;

            installConfig.BtnBackColor = lblInstallBtnBackColor.BackColor;
            installConfig.BackColorBottom = lblInstallBottomBackColor.BackColor;
            installConfig.BtnTextColor = lblInstallBtnForeColor.ForeColor;

            // Stamped with the current local time, formatted by the current culture, so every call
            // changes ContentVersion.
            installConfig.ContentVersion = DateTime.Now.ToString();

            // A write happens only when the shown image came from another file, compared
            // case-insensitively. The picture is then re-encoded as 24-bit JPEG into the install
            // folder as BgImage.jpg. The boolean result of SaveAs24bppRgbBitmap is not checked
            // here.
            string installSrtupBgImagePath = Path.Combine(m_configConfig.InstallFolder, "BgImage.jpg");
            if (string.Compare(installSrtupBgImagePath, m_albumMakerInstallBgImage, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                try
                {
                    if (picBoxInstalMidPicture.Image != null)
                    {
                        SaveAs24bppRgbBitmap(picBoxInstalMidPicture.Image, installSrtupBgImagePath);
                    }
                }
                catch (Exception ex)
                {
                    ConfigUtil.OnException(ex);
                }
            }
        }

        /// <summary>
        /// In Active mode the auto-ports box is enabled and the single port is disabled. The port
        /// range is enabled only while auto ports is unchecked. For example, Active with auto ports
        /// checked leaves the range disabled. In Passive mode only the single port and its label
        /// are enabled.
        /// </summary>
        private void SetFTPUpdateAndPricesPorts()
        {
            bool enableFlag;

            if (Text2ConnectionMode(cmbFTPDownConnectionMode.Text) == FTPSettings.ConnectionMode.Active)
            {
                chkFTPDownUseAutoPorts.Enabled = enableFlag = true;
                lblFTPDownPort.Enabled = numFTPDownPort.Enabled = enableFlag = !enableFlag;
                lblFTPDownPorts.Enabled = enableFlag = !chkFTPDownUseAutoPorts.Checked;
                numFTPDownLowPort.Enabled = numFTPDownHiPort.Enabled = enableFlag;
            }
            else
            {
                lblFTPDownPorts.Enabled = numFTPDownLowPort.Enabled = numFTPDownHiPort.Enabled = chkFTPDownUseAutoPorts.Enabled = enableFlag = false;
                numFTPDownPort.Enabled = enableFlag = !enableFlag;
                lblFTPDownPort.Enabled = enableFlag;
            }
        }

        /// <summary>
        /// Any text that is not m_ACTIVE, compared case-insensitively, maps to Passive. This
        /// includes empty text when nothing is selected.
        /// </summary>
        private FTPSettings.ConnectionMode Text2ConnectionMode(string text)
        {
            return (string.Compare(text, m_ACTIVE, true, System.Globalization.CultureInfo.InvariantCulture)) == 0 ? FTPSettings.ConnectionMode.Active : FTPSettings.ConnectionMode.Passive;
        }

        /// <summary>
        /// Enum values other than Active and Passive map to an empty string.
        /// </summary>
        private string ConnectionMode2Text(FTPSettings.ConnectionMode connectionMode)
        {
            return connectionMode == FTPSettings.ConnectionMode.Active ? m_ACTIVE : connectionMode == FTPSettings.ConnectionMode.Passive ? m_PASSIVE : string.Empty;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one message appears
        /// per call. The default-language check comes last and uses the same message 4173 as the
        /// empty text boxes.
        /// </summary>
        protected bool InstallerDataIsValide()
        {
            if(!ValidateTextBox(txtInstallCompanyName))
                return false;
            else if(!ValidateTextBox(txtInstallAppName))
                return false;
            else if(!ValidateTextBox(txtInstallDefInstallFolder))
                return false;
            else if(!ValidateTextBox(txtInstallDefAlbumsFolder))
                return false;
            else if(!ValidateTextBox(txtInstallFTPDownloadNetUrl))
                return false;
            else if (cmbDefaultLang.SelectedItem == null)
            {
                tabControl1.SelectedTab = GetTabPage(cmbDefaultLang);
				CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 4173 ));

                cmbDefaultLang.Focus();
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Applies the same enabling rules to the download FTP controls as
        /// SetFTPUpdateAndPricesPorts, driven by the download connection mode and its auto-ports
        /// check box.
        /// </summary>
        private void SetDownPorts()
        {
            bool enableFlag;

            if (Text2ConnectionMode(cmbFTPDownConnectionMode.Text) == FTPSettings.ConnectionMode.Active)
            {
                chkFTPDownUseAutoPorts.Enabled = enableFlag = true;
                lblFTPDownPort.Enabled = numFTPDownPort.Enabled = enableFlag = !enableFlag;
                lblFTPDownPorts.Enabled = enableFlag = !chkFTPDownUseAutoPorts.Checked;
                numFTPDownLowPort.Enabled = numFTPDownHiPort.Enabled = enableFlag;
            }
            else
            {
                lblFTPDownPorts.Enabled = numFTPDownLowPort.Enabled = numFTPDownHiPort.Enabled = chkFTPDownUseAutoPorts.Enabled = enableFlag = false;
                numFTPDownPort.Enabled = enableFlag = !enableFlag;
                lblFTPDownPort.Enabled = enableFlag;
            }
        }

        #endregion Private Methods
    }
}
