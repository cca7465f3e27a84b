/*
 * Binds the configuration editor's controls to several settings objects and moves values between
 * them in both directions. LoadConfigData reads the ini files into the fields shared by this
 * partial class, then runs the Load* helpers to fill the controls. SaveConfigData runs the
 * matching Get* helpers to copy the controls back into the same objects, and only after that
 * writes every file. The event handlers keep related controls enabled, visible or in sync while
 * the user edits. They also manage the title list and the tax list, and open configured URLs in
 * the shell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeLia.Files;
using System.IO;
using TelbeLia.Objects;
using System.Xml.Serialization;
using AlbumMaker;

namespace TelbeLia.Utilities
{
    public partial class ConfigurationConfigCtrl : UserControl
    {
        /// <summary>
        /// Fills the download FTP controls from the shared CommonConfigData. The AutoCheckFtp flag
        /// sets the checkbox and enables both port panels in one chained assignment. The boolean
        /// FtpActiveMode picks which of the two mode texts the combo shows.
        /// </summary>
        private void LoadDefaultUpdateManagerParams(CommonConfigData commonData, LocalCommonData localCommonData)
        {
            tableLayoutPanel16.Enabled = tableLayoutPanel1.Enabled = chkFTPDownAutoCheck.Checked = localCommonData.AutoCheckFtp;

            txtFTPDownServer.Text = commonData.FtpAddress;
            numFTPDownPort.Value = commonData.FtpPort;
            txtFTPDownUser.Text = commonData.FtpUser;
            txtFTPDownPassword.Text = commonData.FtpPwd;
            txtFTPDownUpdatesFolder.Text = commonData.FtpConfigDir;
            numFTPDownPort.Value = commonData.FtpPort;
            numFTPDownLowPort.Value = commonData.FtpActiveLowPort;
            numFTPDownHiPort.Value = commonData.FtpActiveHighPort;
            cmbFTPDownConnectionMode.SelectedItem = commonData.FtpActiveMode ? m_ACTIVE : m_PASSIVE;
            this.chkFTPDownUseAutoPorts.Checked = commonData.FtpActiveAutoPort;
            this.SetFTPUpdateAndPricesPorts();
        }

        /// <summary>
        /// Fills the same download FTP controls from the update manager's FTPSettings. The enum
        /// connection mode is turned into combo text by ConnectionMode2Text, and the port panels
        /// are refreshed at the end so their enabled state matches the loaded mode.
        /// </summary>
        private void LoadUpdateManagerParams(UpdateManagerConfig updateManagerConfig, LocalCommonData localCommonData)
        {
            chkFTPDownAutoCheck.Checked = localCommonData.AutoCheckFtp;
            FTPSettings ftpSettings = updateManagerConfig.GetFTPSettings();

            txtFTPDownServer.Text = ftpSettings.FTPHost;
            numFTPDownPort.Value = ftpSettings.FTPPort;
            txtFTPDownUser.Text = ftpSettings.FTPUserName;
            txtFTPDownPassword.Text = ftpSettings.FTPPassword;
            txtFTPDownUpdatesFolder.Text = ftpSettings.FTPWorkDir;

            numFTPDownLowPort.Value = ftpSettings.FTPActiveConnectionLowPort;
            numFTPDownHiPort.Value = ftpSettings.FTPActiveConnectionHighPort;
            cmbFTPDownConnectionMode.SelectedItem = ConnectionMode2Text(ftpSettings.FTPConnectionMode);
            chkFTPDownUseAutoPorts.Checked = ftpSettings.FTPUseOSPorts;
            this.SetFTPUpdateAndPricesPorts();
        }

        /// <summary>
        /// Copies the download FTP controls back into the update manager settings and hands them
        /// back through SetFTPSettings. NumericUpDown values are decimal, so each (ushort) cast
        /// truncates any fraction and throws OverflowException outside 0..65535.
        /// </summary>
        private void GetUpdateManagerParams(UpdateManagerConfig updateManagerConfig, LocalCommonData localCommonData)
        {
            localCommonData.AutoCheckFtp = chkFTPDownAutoCheck.Checked;
            FTPSettings ftpSettings = updateManagerConfig.GetFTPSettings();
            ftpSettings.FTPHost = txtFTPDownServer.Text;
            ftpSettings.FTPPort = (ushort)numFTPDownPort.Value;
            ftpSettings.FTPUserName = txtFTPDownUser.Text;
            ftpSettings.FTPPassword = txtFTPDownPassword.Text;
            ftpSettings.FTPWorkDir = txtFTPDownUpdatesFolder.Text;

            // The mode is stored and tested in one expression. In active mode the OS-ports flag is
            // stored, and the low and high ports are written only when that flag is off, so with
            // auto ports on, the previously stored range is kept. In passive mode FTPUseOSPorts
            // and the range are left as they were.
            if ((ftpSettings.FTPConnectionMode = Text2ConnectionMode((string)cmbFTPDownConnectionMode.SelectedItem)) == FTPSettings.ConnectionMode.Active)
            {
                if (!(ftpSettings.FTPUseOSPorts = chkFTPDownUseAutoPorts.Checked))
                {
                    ftpSettings.FTPActiveConnectionLowPort = (ushort)numFTPDownLowPort.Value;
                    ftpSettings.FTPActiveConnectionHighPort = (ushort)numFTPDownHiPort.Value;
                }
            }
            else
            {
                //Passive Mode
                ftpSettings.FTPPort = (ushort)numFTPDownPort.Value;
            }

            updateManagerConfig.SetFTPSettings(ftpSettings);
        }

        /// <summary>
        /// Sets which upload port controls are enabled for the chosen upload mode. Worked through:
        /// in Active with auto ports checked, the auto-ports box is enabled while the single port,
        /// the range and the label are all off. In Active with auto ports unchecked, the range and
        /// the label turn on. In Passive, only the single port and the label end up enabled.
        /// </summary>
        private void SetUploadPorts()
        {
            //此处针对上传的主动模式和被动模式  对AutoPort作了一个改变
            //因为被动模式时 只使用的上传的具体端口号：numFTPUpPort

            if (Text2ConnectionMode(cmbFTPUpConnectionMode.Text) == FTPSettings.ConnectionMode.Active)
            {
                // Because of the chained assignment, the auto-ports checkbox is enabled and the
                // single port field is disabled. The label value set here is overwritten on the
                // next line.
                lblFTPUpPorts.Enabled = numFTPUpPort.Enabled = !(chkFTPUpUseAutoPorts.Enabled = true);
                lblFTPUpPorts.Enabled = numFTPUpHiPort.Enabled = numFTPUpLowPort.Enabled = !chkFTPUpUseAutoPorts.Checked;
            }
            else
            {
                // The inner chain disables the auto-ports box, the label and both range fields.
                // The outer negation of false then re-enables the single port field and the label.
                lblFTPUpPorts.Enabled = numFTPUpPort.Enabled = !(chkFTPUpUseAutoPorts.Enabled = lblFTPUpPorts.Enabled = numFTPUpHiPort.Enabled = numFTPUpLowPort.Enabled = false);
            }
        }

        /// <summary>
        /// Fills the upload FTP controls from the uploader config. SetUploadPorts is called
        /// explicitly because the mode combo reacts only to SelectionChangeCommitted, which a
        /// programmatic SelectedItem change does not raise.
        /// </summary>
        private void LoadFTPUploaderParams(GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig ftpUploaderLocalConfig)
        {
            txtFTPUpServer.Text = ftpUploaderLocalConfig.FTPHostName;
            txtFTPUpUser.Text = ftpUploaderLocalConfig.FTPUserName;
            txtFTPUpPasswort.Text = ftpUploaderLocalConfig.FTPPassword;
            txtFTPUpWorkingFolder.Text = ftpUploaderLocalConfig.FTPWorkingDir;
            numFTPUpPort.Value = ftpUploaderLocalConfig.FTPPort;
            numFTPUpLowPort.Value =  ftpUploaderLocalConfig.FTPLowPort;
            numFTPUpHiPort.Value = ftpUploaderLocalConfig.FTPHighPort;
            cmbFTPUpConnectionMode.SelectedItem = ConnectionMode2Text(ftpUploaderLocalConfig.FTPConnectMode);
            chkFTPUpUseAutoPorts.Checked = ftpUploaderLocalConfig.FTPUseOSPorts;
            this.SetUploadPorts();
        }

        /// <summary>
        /// Copies the upload controls into the uploader config. The language is written,
        /// lowercased, only when the default-language combo holds a LangCmbItem; otherwise the
        /// stored language is kept.
        /// </summary>
        private void GetFTPUploaderParams(GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig ftpUploaderLocalConfig)
        {
            if (this.cmbDefaultLang.SelectedItem != null)
            {
                if (this.cmbDefaultLang.SelectedItem is LangCmbItem)
                {
                    LangCmbItem item = this.cmbDefaultLang.SelectedItem as LangCmbItem;
                    ftpUploaderLocalConfig.Language = item.Lang.ToLower();
                }
            }
	
            ftpUploaderLocalConfig.FTPHostName = txtFTPUpServer.Text;
            ftpUploaderLocalConfig.FTPUserName = txtFTPUpUser.Text;
            ftpUploaderLocalConfig.FTPPassword = txtFTPUpPasswort.Text;
            ftpUploaderLocalConfig.FTPWorkingDir =  txtFTPUpWorkingFolder.Text;

            // Same mode rules as the download settings. The difference is that FTPPort is written
            // only in passive mode, so in active mode the port loaded from the file stays
            // unchanged.
            if ((ftpUploaderLocalConfig.FTPConnectMode = Text2ConnectionMode((string)cmbFTPUpConnectionMode.SelectedItem)) == FTPSettings.ConnectionMode.Active)
            {
                if (!(ftpUploaderLocalConfig.FTPUseOSPorts = chkFTPUpUseAutoPorts.Checked))
                {
                    ftpUploaderLocalConfig.FTPLowPort = (ushort)numFTPUpLowPort.Value;
                    ftpUploaderLocalConfig.FTPHighPort = (ushort)numFTPUpHiPort.Value;
                }
            }
            else
            {
                //Passive Mode
                ftpUploaderLocalConfig.FTPPort = (ushort)numFTPUpPort.Value;
            }
        }


        /// <summary>
        /// Fills the payment controls. A supplier that is not in the combo's items makes IndexOf
        /// return -1, which leaves the combo with no selection, the same as an empty supplier.
        /// </summary>
        private void LoadPaymentParams(CommonConfigData commonData, LocalCommonData localCommonData)
        {
            if (!String.IsNullOrEmpty(localCommonData.PaymentSupplier))
            {
                cmbPaymentDirectSupplier.SelectedIndex = cmbPaymentDirectSupplier.Items.IndexOf(localCommonData.PaymentSupplier);
            }
            else
            {
                cmbPaymentDirectSupplier.SelectedIndex = -1;
            }
            txtPaymentDirectSupplierCode.Text = localCommonData.PaymentSupplierCode;
            txtPaymentDirectSupportPhone.Text = localCommonData.PaymentSupportPhone;
            txtPaymentWebUrl.Text = localCommonData.FtpPayUrl;
            txtPaymentWebFolder.Text = localCommonData.FtpPayDir;
            txtPaymentWebResFolder.Text = localCommonData.FtpPayResultDir;
            // The radio button is chosen by precedence: web when FtpPay is set, else SDK when
            // OrderSDK is set, else web again when there is no supplier, otherwise direct
            // supplier.
            if(localCommonData.FtpPay)
                this.radPaymentWeb.Checked = true;
            else if (localCommonData.OrderSDK)
                this.radPaymentSdk.Checked = true;
            else if (String.IsNullOrEmpty(localCommonData.PaymentSupplier))
                this.radPaymentWeb.Checked = true;
            else
                this.radPaymentDirect.Checked = true;

            tableLayoutPanel8.Enabled = chkPaymentCreditCard.Checked = localCommonData.AllowCreditCardPayment;
            chkPaymentPhone.AutoCheck = localCommonData.AllowCreditCardPayment;
            // When card payment is off, phone payment is forced on in the data object as well as
            // the checkbox. With AutoCheck false the user cannot clear it, so at least one payment
            // way stays allowed.
            chkPaymentPhone.Checked = (!localCommonData.AllowCreditCardPayment) ? (localCommonData.AllowPhonePayment = true) : localCommonData.AllowPhonePayment;
            this.chkAllowUploadOnPhonePayment.Checked = localCommonData.AllowUploadOnPhonePayment;
        }

        /// <summary>
        /// Writes the payment choice back. When card payment is unchecked, only the three flags are
        /// updated, and the method, supplier and web fields keep their previous values.
        /// </summary>
        private void GetPaymentParams(LocalCommonData localCommonData)
        {
            localCommonData.AllowPhonePayment = chkPaymentPhone.Checked;
            localCommonData.AllowUploadOnPhonePayment = chkAllowUploadOnPhonePayment.Checked;
            if (localCommonData.AllowCreditCardPayment = chkPaymentCreditCard.Checked)
            {
                string strEmpty;
                if (radPaymentSdk.Checked)
                {
                    localCommonData.OrderSDK = true;
                    localCommonData.FtpPay = false;
                    // SDK mode clears the supplier, code and phone, but leaves the web URL and
                    // folders as they were.
                    localCommonData.PaymentSupplier = localCommonData.PaymentSupplierCode = localCommonData.PaymentSupportPhone = strEmpty = string.Empty;
                }
                else
                    if (radPaymentWeb.Checked)
                    {
                        localCommonData.OrderSDK = false;
                        localCommonData.FtpPay = true;
                        localCommonData.FtpPayUrl = txtPaymentWebUrl.Text;
                        localCommonData.FtpPayDir = txtPaymentWebFolder.Text;
                        localCommonData.FtpPayResultDir = txtPaymentWebResFolder.Text;
                        localCommonData.PaymentSupplier = localCommonData.PaymentSupplierCode = localCommonData.PaymentSupportPhone = strEmpty = string.Empty;
                    }
                    else
                        if (radPaymentDirect.Checked)
                        {
                            localCommonData.OrderSDK = false;
                            localCommonData.FtpPay = false;
                            // SelectedItem is null when no supplier is selected, so
                            // PaymentSupplier can be stored as null.
                            localCommonData.PaymentSupplier = (string)cmbPaymentDirectSupplier.SelectedItem;
                            localCommonData.PaymentSupplierCode = txtPaymentDirectSupplierCode.Text;
                            localCommonData.PaymentSupportPhone = txtPaymentDirectSupportPhone.Text;
                        }
            }
        }

        /// <summary>
        /// The hide-shipping-price and multiple-shipment options only mean something when shipment
        /// orders are allowed, so they are enabled just then.
        /// </summary>
        private void SetShipmentControls()
        {
            chkdisableShipPrice.Enabled = chkAllowMultipleShipment.Enabled = chkAllowOrderShipment.Checked;
        }

        private void GetPricesParams(LocalCommonData localConfig)
        {
            localConfig.PricesURL = txtPricesURL.Text;
            localConfig.ShipmentPricesURL = txtShipPrice.Text;
            localConfig.HidePrice = chkDisablePrices.Checked;
            localConfig.HideShipmentPrice = chkdisableShipPrice.Checked;
            localConfig.AllowMultipleShipment = chkAllowMultipleShipment.Checked;
            localConfig.DisplayColorCorrection = chdAllowOrderColorCorrect.Checked;
            localConfig.DisplayCDOutput = chkAllowOrderCDOutput.Checked;
            localConfig.AskForUserNumber = chkAskForCustomerNumber.Checked;
            localConfig.AllowOrderShipment = chkAllowOrderShipment.Checked;
        }

        /// <summary>
        /// Loads the price and order options. SetShipmentControls is called at the end because
        /// CheckedChanged does not fire when the loaded value equals the current one.
        /// </summary>
        private void LoadPricesParams(LocalCommonData localConfig)
        {
            txtPricesURL.Text = localConfig.PricesURL;
            txtShipPrice.Text = localConfig.ShipmentPricesURL;
            chkDisablePrices.Checked = localConfig.HidePrice;
            chkdisableShipPrice.Checked = localConfig.HideShipmentPrice;
            chkAllowMultipleShipment.Checked = localConfig.AllowMultipleShipment;
            chdAllowOrderColorCorrect.Checked = localConfig.DisplayColorCorrection;
            chkAllowOrderCDOutput.Checked = localConfig.DisplayCDOutput;
            chkAskForCustomerNumber.Checked = localConfig.AskForUserNumber;
            chkAllowOrderShipment.Checked = localConfig.AllowOrderShipment;
            this.SetShipmentControls();
        }
        
        private void GetWebParams(LocalCommonData localConfig)
        {
            localConfig.WelcomeURL =  txtWelcomeURL.Text;
            localConfig.DemoURL = txtDemoURL.Text;
            localConfig.ContentURL = txtAddContentURL.Text;
        }

        private void LoadWebParams(LocalCommonData localConfig)
        {
            txtWelcomeURL.Text = localConfig.WelcomeURL;
            txtDemoURL.Text =  localConfig.DemoURL;
            txtAddContentURL.Text = localConfig.ContentURL;
        }

        private void GetClientVersionParams(LocalCommonData localConfig)
        {
            localConfig.DisplayCreateExplanationScreen = chkDisplayCreateExplanationScreen.Checked;
            localConfig.DisplayOrderExplanationScreen = chkDisplayOrderExplanationScreen.Checked;
            localConfig.AllowFlashPreview = chkAllowFlashPreview.Checked;
            localConfig.EnableAdvancedMode = chkAllowAdvancedMode.Checked;
            localConfig.AllowRedEyeCorrection = chkAllowRedEyeCorrection.Checked;
            localConfig.AllowColorCorrection = chkAllowColorCorrection.Checked;
        }

        private void LoadClientVersionParams(LocalCommonData localConfig)
        {
            chkDisplayCreateExplanationScreen.Checked = localConfig.DisplayCreateExplanationScreen;
            chkDisplayOrderExplanationScreen.Checked = localConfig.DisplayOrderExplanationScreen;
            chkAllowFlashPreview.Checked =  localConfig.AllowFlashPreview;
            chkAllowAdvancedMode.Checked = localConfig.EnableAdvancedMode;
            chkAllowRedEyeCorrection.Checked = localConfig.AllowRedEyeCorrection;
            chkAllowColorCorrection.Checked = localConfig.AllowColorCorrection;
        }

        private void GetClientFields(LocalCommonData localConfig)
        {
            localConfig.MandatoryZipCode = chkZipCode.Checked;
            localConfig.MandatoryState = chkState.Checked;
            localConfig.MandatoryCountry = chkCountry.Checked;
            localConfig.MandatoryBirthDate = chkBirthDate.Checked;
        }

        private void LoadClientFields(LocalCommonData localConfig)
        {
            chkZipCode.Checked = localConfig.MandatoryZipCode;
            chkState.Checked = localConfig.MandatoryState;
            chkCountry.Checked = localConfig.MandatoryCountry;
            chkBirthDate.Checked = localConfig.MandatoryBirthDate;
        }

        /// <summary>
        /// Enables or disables the title list and all of its edit buttons together.
        /// </summary>
        private void SetClientTitelsCtlr(bool enabled)
        {
            lstvTitels.Enabled = btnAddTitel.Enabled = btnEditTitel.Enabled = btnDeleteTitel.Enabled = btnMoveUpTitle.Enabled = btnMoveDownTitle.Enabled = enabled;
        }

        /// <summary>
        /// Rebuilds the title list from the list view in display order. Entries are trimmed, and
        /// blank ones are dropped.
        /// </summary>
        private void GetClientTitels(LocalCommonData localConfig)
        {
            localConfig.Titles.Clear();
            localConfig.UseTitleNames = chkUseTitleConfig.Checked;
            for (int i = 0; i < lstvTitels.Items.Count; i++)
            {
                if (!string.IsNullOrEmpty(lstvTitels.Items[i].Text.Trim()))
                {
                    localConfig.Titles.Add(lstvTitels.Items[i].Text.Trim());
                }
            }
        }

        /// <summary>
        /// Fills the title list with trimmed, non-blank titles, so a load and save round trip
        /// removes any blank entries. The controls are then enabled explicitly, because the
        /// checkbox is wired to Click, which setting Checked in code does not raise.
        /// </summary>
        private void LoadClientTitels(LocalCommonData localConfig)
        {
            lstvTitels.Items.Clear();
            chkUseTitleConfig.Checked = localConfig.UseTitleNames;
            for (int i = 0; i < localConfig.Titles.Count; i++)
            {
                if (!string.IsNullOrEmpty(localConfig.Titles[i].Trim()))
                {
                    lstvTitels.Items.Add(localConfig.Titles[i].Trim());
                }
            }
            this.SetClientTitelsCtlr(chkUseTitleConfig.Checked);
        }

        /// <summary>
        /// Enables or disables the tax list and all of its edit buttons together.
        /// </summary>
        private void SetTaxCtlr(bool enabled)
        {
            lstvTaxes.Enabled = btnAddTax.Enabled = btnEditTax.Enabled = btnDeleteTax.Enabled = btnMoveUpTax.Enabled = btnMoveDownTax.Enabled = enabled;
        }

        /// <summary>
        /// Builds a three-column row (name, value, method name). The Tax object goes into Tag,
        /// which is what GetTaxes and btnAddTax read back, so every row needs its Tax in Tag.
        /// </summary>
        private ListViewItem CreateListViewItem(LocalCommonData.Tax tax)
        {
            ListViewItem item = new ListViewItem();
            item.SubItems[0].Text = tax.Name;
            item.SubItems.Add(tax.Value.ToString());
            item.SubItems.Add(tax.Method.TaxMethodName);
            item.Tag = tax;   //Für eindeutige identifizierung
            return item;
        }

        /// <summary>
        /// Replaces the saved tax list with the Tax objects held in each row's Tag, in the order
        /// shown in the list.
        /// </summary>
        private void GetTaxes(LocalCommonData localConfig)
        {
            localConfig.Taxes.Clear();
            localConfig.CalcutateTaxes = chkUseTaxConfig.Checked;
            for (int i = 0; i < lstvTaxes.Items.Count; i++)
            {                
                localConfig.Taxes.Add((LocalCommonData.Tax) lstvTaxes.Items[i].Tag);
            }
        }

        /// <summary>
        /// Refills the tax rows from the config and enables the tax controls to match the use-taxes
        /// checkbox.
        /// </summary>
        private void LoadTaxes(LocalCommonData localConfig)
        {
            lstvTaxes.Items.Clear();
            chkUseTaxConfig.Checked = localConfig.CalcutateTaxes;
            for (int i = 0; i < localConfig.Taxes.Count; i++)
            {
                lstvTaxes.Items.Add(CreateListViewItem(localConfig.Taxes[i]));
            }
            this.SetTaxCtlr(chkUseTaxConfig.Checked);
        }

        /// <summary>
        /// On failure it switches to the tab that holds the names control and shows a localized
        /// message before returning false.
        /// </summary>
        private bool ValidateNames()
        {
            bool result = false;
            if (!(result = namesConfigCtrl1.ValidateNames(false))) 
            {
	            tabControl1.SelectedTab = GetTabPage(namesConfigCtrl1);
	            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(4173));
            }    

            return result;
        }

        public bool ValidateConfigData() {
            // The && short-circuits, so the names are checked only after the installer data
            // passes.
            return InstallerDataIsValide() && ValidateNames();
        }

        /// <summary>
        /// Lädt Daten
        /// </summary>
        public void LoadConfigData()
        {
            // Nothing is loaded unless the config, configuration and install folders all exist.
            // Otherwise the controls and the shared fields are left as they were.
            if (Directory.Exists(m_configConfig.ConfigFolder))
            {
                if (Directory.Exists(m_configConfig.ConfigurationFolder) && Directory.Exists(m_configConfig.InstallFolder))
                {                    
                    m_localCommonData = new LocalCommonData();
                    m_localCommonData.ReadFromFile(Path.Combine(m_configConfig.ConfigurationFolder, "AlbumMaker.ini"));
                    m_installConfig = new AlbumMakerInstallConfig(Path.Combine(m_configConfig.InstallFolder, "AlbumMakerInstall.ini"));
                    m_ftpUploaderLocalConfig = new GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig(Path.Combine(m_configConfig.ConfigurationFolder, "FTPConfig.ini")); 
            
                    m_ftpUploaderLocalConfig.ReadLocalConfig();
                    m_updateManagerConfig = new UpdateManagerConfig(Path.Combine(m_configConfig.ConfigurationFolder, "UpdateManager.ini"));  
                    m_updateManagerConfig.ReadLocalConfig();
                    // The installer data is loaded first, then each settings group.
                    this.LoadIstallerConfigData(m_commonData, m_localCommonData, m_installConfig);

                    //Daten für UpdateManager settings laden
                    LoadUpdateManagerParams(m_updateManagerConfig, m_localCommonData);
                    LoadFTPUploaderParams(m_ftpUploaderLocalConfig);
                    LoadPaymentParams(m_commonData, m_localCommonData);
                    LoadPricesParams(m_localCommonData);
                    LoadWebParams(m_localCommonData);
                    LoadClientVersionParams(m_localCommonData);
                    LoadClientFields(m_localCommonData);
                    LoadClientTitels(m_localCommonData);
                    LoadTaxes(m_localCommonData);
                    //Namen in Skeleton-Sprachordner auflisten
                    string skeletonLangFolder = Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "Lang");
                    // Each subfolder of the skeleton Lang folder is one language. Only the folder
                    // names, such as "en" from ".../Lang/en", are passed to the names control.
                    if (Directory.Exists(skeletonLangFolder))
                    {
                        string[] languages = Directory.GetDirectories(skeletonLangFolder);
                        for (int i = 0; i < languages.Length; i++) languages[i] = Path.GetFileName(languages[i]);
                        namesConfigCtrl1.LoadNames(m_configConfig.LangNames, languages);
                    }
                }
            }
        }

        /// <summary>
        /// Speichert Daten
        /// </summary>
        public void SaveConfigData()
        {
            // Uses the objects that LoadConfigData created. Every Get* helper fills them first,
            // and the files are written only afterwards, so a failure while collecting values
            // happens before any file is written.
            this.GetIstallerConfigData(m_localCommonData, m_installConfig);

            //Daten für UpdateManager settings speichern
            GetUpdateManagerParams(m_updateManagerConfig, m_localCommonData);
            GetFTPUploaderParams(m_ftpUploaderLocalConfig);
            GetPaymentParams(m_localCommonData);
            GetPricesParams(m_localCommonData);
            GetWebParams(m_localCommonData);
            GetClientVersionParams(m_localCommonData);
            GetClientFields(m_localCommonData);
            GetClientTitels(m_localCommonData);
            GetTaxes(m_localCommonData);

            namesConfigCtrl1.GetNames(m_configConfig.LangNames);

            // The names collected into LangNames just above are saved here with the rest of the
            // config.
            m_configConfig.Save(m_configConfig.ConfigPath);

            m_ftpUploaderLocalConfig.WriteLocalConfig();
            m_updateManagerConfig.WriteLocalConfig();
            m_localCommonData.WriteToFile(Path.Combine(m_configConfig.ConfigurationFolder, "AlbumMaker.ini"));
            m_installConfig.WriteConfigFile();
        }


        /// <summary>
        /// Applies the same rule as LoadPaymentParams while the user edits: turning card payment
        /// off disables the card panel and forces phone payment on and locked.
        /// </summary>
        private void chkPaymentCreditCard_CheckedChanged(object sender, EventArgs e)
        { 
            tableLayoutPanel8.Enabled = chkPaymentCreditCard.Checked; 
            if(!(chkPaymentPhone.AutoCheck = chkPaymentCreditCard.Checked))
                chkPaymentPhone.Checked = true; 
        }

        /// <summary>
        /// Shared by the payment radio buttons. A switch raises CheckedChanged on both the old and
        /// the new button, so only the button that became checked refreshes the layout.
        /// </summary>
        private void radPayment_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                if ((sender as RadioButton).Checked)
                {
                    OnRadPaymentOptionsCheck();
                }
            }
        }

        /// <summary>
        /// Puts the web panel (tableLayoutPanel9) or the direct-supplier panel (tableLayoutPanel10)
        /// into cell column 0, row 3 of the card panel, so at most one of them is there. SDK mode
        /// shows neither.
        /// </summary>
        private void OnRadPaymentOptionsCheck()
        {
            if (this.radPaymentWeb.Checked)
            {
                tableLayoutPanel9.Visible = true;
                tableLayoutPanel10.Visible = false;

                // Includen der entsprechenden Controls
                //Einbinden des WebControls
                if (this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel10))
                    this.tableLayoutPanel8.Controls.Remove(this.tableLayoutPanel10);
                // Contains is checked first so that repeated calls do not add the panel twice.
                if (!this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel9))
                    this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel9, 0, 3);
            }
            else if (this.radPaymentSdk.Checked)
            {
                tableLayoutPanel9.Visible = false;
                tableLayoutPanel10.Visible = false;

                // Includen der SDK-Controls wird nicht erfordert
                if (this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel9))
                    this.tableLayoutPanel8.Controls.Remove(this.tableLayoutPanel9);
                if (this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel10))
                    this.tableLayoutPanel8.Controls.Remove(this.tableLayoutPanel10);
            }
            else if (this.radPaymentDirect.Checked)
            {
                tableLayoutPanel9.Visible = false;
                tableLayoutPanel10.Visible = true;

                // Includen der entsprechenden Controls
                if (this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel9))
                    this.tableLayoutPanel8.Controls.Remove(this.tableLayoutPanel9);
                if (!this.tableLayoutPanel8.Controls.Contains(this.tableLayoutPanel10))
                    this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel10, 0, 3);

            }
        }

        private void chkAllowOrderShipment_CheckedChanged(object sender, EventArgs e)
        {
            this.SetShipmentControls();
        }

        private void chkdisableShipPrice_CheckedChanged(object sender, EventArgs e)
        {
            this.SetShipmentControls();
        }

        /// <summary>
        /// Opens the URL with the shell's default handler for it. An empty string is skipped.
        /// </summary>
        private void OpenURL(string url)
        {
            if (!string.IsNullOrEmpty(url)) 
            {
                // Win32 ShellExecute with the "open" verb and a normal window. No parent window
                // handle is passed.
                Win32Api.Shell.ShellExecute(new IntPtr(0), "open", url, null, null, (int) Win32Api.ShowWindow.SW_SHOWNORMAL);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.OpenURL(txtPricesURL.Text.Trim());
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.OpenURL(txtShipPrice.Text.Trim());
        }

        private void txtPricesURL_TextChanged(object sender, EventArgs e)
        {
            // The open button is enabled only when the URL box holds something other than
            // whitespace.
            button1.Enabled = !string.IsNullOrEmpty(txtPricesURL.Text.Trim());
        }

        private void txtShipPrice_TextChanged(object sender, EventArgs e)
        {
            button2.Enabled = !string.IsNullOrEmpty(txtShipPrice.Text.Trim());
        }

        private void cmbFTPDownConnectionMode_SelectedValueChanged(object sender, EventArgs e)
        {
            SetDownPorts();
        }

        private void chkFTPDownUseAutoPorts_CheckedChanged(object sender, EventArgs e)
        {
            SetDownPorts();
        }

        /// <summary>
        /// SelectionChangeCommitted fires only on user changes, so loading the combo in code does
        /// not run this handler.
        /// </summary>
        private void cmbFTPUpConnectionMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.SetUploadPorts();
        }

        private void chkFTPUpUseAutoPorts_CheckedChanged(object sender, EventArgs e)
        {
            this.SetUploadPorts();
        }

        private void btnShowWelcomSreen_Click(object sender, EventArgs e)
        {
            this.OpenURL(txtWelcomeURL.Text.Trim());
        }

        private void btnShowDemo_Click(object sender, EventArgs e)
        {
            this.OpenURL(txtDemoURL.Text.Trim());
        }

        private void txtWelcomeURL_TextChanged(object sender, EventArgs e)
        {
            this.btnShowWelcomSreen.Enabled = !String.IsNullOrEmpty(this.txtWelcomeURL.Text.Trim());
        }

        private void txtDemoURL_TextChanged(object sender, EventArgs e)
        {
            this.btnShowDemo.Enabled = !String.IsNullOrEmpty(this.txtDemoURL.Text.Trim());
        }

        private void chkUseTitleConfig_Click(object sender, EventArgs e)
        {
            SetClientTitelsCtlr(chkUseTitleConfig.Checked);
        }

        /// <summary>
        /// Adds a trimmed title typed in a dialog. An identical title (case-sensitive) is not added
        /// again; the existing entry is selected instead. Empty input is ignored.
        /// </summary>
        private void btnAddTitel_Click(object sender, EventArgs e)
        {
            EnterDataDlg dlg = new EnterDataDlg();
            dlg.Text = ApplicationTexts.Global.Text(56073);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string titel = dlg.Value.Trim();
                if (!string.IsNullOrEmpty(titel))
                {
                    bool doAdd = true;
                    lstvTitels.SelectedItems.Clear();
                    foreach (ListViewItem item in lstvTitels.Items)
                    {
                        if (item.Text == titel)
                        {
                            doAdd = false;
                            item.Selected = true;
                            break;
                        }
                    }
                    if (doAdd)
                    {
                        lstvTitels.Items.Add(titel).Selected = true;
                    }
                }
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Renames the single selected title. If another entry already has the new text, the rename
        /// is skipped and that entry is selected. The item's own row is excluded from the
        /// comparison, so re-entering the same text still counts as an edit.
        /// </summary>
        private void btnEditTitel_Click(object sender, EventArgs e)
        {
            if (lstvTitels.SelectedItems.Count == 1)
            {
                ListViewItem item = lstvTitels.SelectedItems[0];
                EnterDataDlg dlg = new EnterDataDlg();
                dlg.Text = ApplicationTexts.Global.Text(56074);
                dlg.Value = item.Text;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string titel = dlg.Value.Trim();
                    if (!string.IsNullOrEmpty(titel))
                    {
                        bool doEdit = true;
                        foreach (ListViewItem target in lstvTitels.Items)
                        {
                            if (!object.Equals(target, item))
                            {
                                if (target.Text == titel)
                                {
                                    doEdit = false;
                                    lstvTitels.SelectedItems.Clear();
                                    target.Selected = true;
                                    break;
                                }
                            }
                        }
                        if (doEdit)
                        {
                            item.Text = titel;
                        }
                    }
                }
            }
        }

        private void btnDeleteTitel_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lstvTitels.SelectedItems) 
            {
                lstvTitels.Items.Remove(item);
            }
        }

        /// <summary>
        /// Worked example: a selected item at index 2 is removed and reinserted at index 1. At
        /// index 0 the decremented index is -1, so nothing moves.
        /// </summary>
        private void btnMoveUpTitle_Click(object sender, EventArgs e)
        {
            if (lstvTitels.SelectedItems.Count == 1)
            {
                ListViewItem item = lstvTitels.SelectedItems[0];
                int ndx = lstvTitels.Items.IndexOf(item);
                if (!((ndx = (ndx - 1)) < 0))
                {
                    lstvTitels.Items.Remove(item);
                    lstvTitels.Items.Insert(ndx, item);
                }
            }
        }

        /// <summary>
        /// Worked example with three titles: the item at index 1 is removed and inserted at index
        /// 2, the last place after removal. The item at index 2 would give 3, which is not less
        /// than the count, so it stays.
        /// </summary>
        private void btnMoveDownTitle_Click(object sender, EventArgs e)
        {
            if (lstvTitels.SelectedItems.Count == 1)
            {
                ListViewItem item = lstvTitels.SelectedItems[0];
                int ndx = lstvTitels.Items.IndexOf(item);
                if ((ndx = (ndx + 1)) < lstvTitels.Items.Count)
                {
                    lstvTitels.Items.Remove(item);
                    lstvTitels.Items.Insert(ndx, item);
                }
            }
        }

        /// <summary>
        /// Passes the Tax objects already in the list to the dialog as UniqeFilter. A row is added
        /// only when the dialog returns OK with a non-null result.
        /// </summary>
        private void btnAddTax_Click(object sender, EventArgs e)
        {               
            List<LocalCommonData.Tax> filter = new List<LocalCommonData.Tax>();

            for (int i = 0; i < lstvTaxes.Items.Count; i++)
            {
                filter.Add((LocalCommonData.Tax)lstvTaxes.Items[i].Tag);
            }

            TaxDlg dlg = new TaxDlg();
            dlg.UniqeFilter = filter;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.TaxResult != null)
                {
                    lstvTaxes.Items.Add(CreateListViewItem(dlg.TaxResult));
                }
            }
            dlg.Dispose();
        }
    }
}
