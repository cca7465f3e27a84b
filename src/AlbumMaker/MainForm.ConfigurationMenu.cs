/*
 * Builds and handles the lab-side configuration menus of the main form, plus the order backup and
 * restore commands. Each time the Configuration menu opens, miConfiguration_Popup rescans the
 * skin, configuration and customer version folders and rebuilds the submenus from every Config.dat
 * that loads. For server or client module installs it instead builds the affiliate management
 * dialog from the same lists and passes this form's customer version methods to it as delegates.
 * That dialog is kept in m_affiliateManagementDlg and shown later by miConfigCustomers_Click.
 * Backup zips the open order's folder into an .obf archive. Restore unzips one into a temp folder,
 * copies it over the order folder and rolls back if the order can't be opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using CrossPlatform;
using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs when the Configuration menu opens and rebuilds its dynamic parts every time, so
        /// folders added or deleted since the last opening show up without a restart. Nothing is
        /// rebuilt while the menu is disabled or hidden.
        /// </summary>
        private void miConfiguration_Popup(object sender, EventArgs e)
        {
            if (miConfiguration.Enabled && miConfiguration.Visible)
            {
                // The explanation screen check marks are synced from the INI profile only for
                // non-lab users whose local config enables the screen. A missing key falls back to
                // 1, which shows as checked.
                if (!m_commonData.IsLabUser && m_commonData.LocalConfig.DisplayCreateExplanationScreen)
                {
                    if (miDisplayCreateExplanationScreen.Visible)
                        miDisplayCreateExplanationScreen.Checked = Win32Api.GetPrivateProfileInt("DISPLAY", "EXPLANATION_SCREEN_CREATE", 1, Profile) == 1;
                    if (miDisplayOrderExplanationScreen.Visible)
                        miDisplayOrderExplanationScreen.Checked = Win32Api.GetPrivateProfileInt("DISPLAY", "EXPLANATION_SCREEN_ORDER", 1, Profile) == 1;
                }

                //Skins
                List<SkinConfig> skins = null;
                // Cleared on every popup so items from the previous opening aren't duplicated; for
                // non-lab users the submenu stays empty.
                miConfigSkins.MenuItems.Clear();
                if (m_commonData.IsLabUser)
                {
                    skins = new List<SkinConfig>();
                    // Each subfolder of the skins folder counts as a skin only if it holds a
                    // Config.dat that Load accepts. Folders without one, or whose file fails to
                    // load, are skipped silently: three folders with one broken Config.dat give
                    // two menu items.
                    string[] folders = Directory.GetDirectories(m_commonData.ConfigData.SkinsFolder);
                    for (int i = 0; i < folders.Length; i++)
                    {
                        string path = Path.Combine(folders[i], "Config.dat");
                        if (File.Exists(path))
                        {
                            SkinConfig skin = new SkinConfig();
                            if (skin.Load(path))
                            {
                                skins.Add(skin);
                                MenuItem menuItem = new MenuItem();
                                menuItem.Text = ConfigUtil.GetLangName(skin, m_commonData.Lang);
                                // The handler below reads the skin back from the sender's Tag
                                // rather than from the loop, so each item opens its own skin.
                                menuItem.Tag = skin;
                                menuItem.Click += new EventHandler((Object sender2, EventArgs e2) =>
                                {
                                    if (sender2 is MenuItem)
                                    {
                                        MenuItem menuItem2 = sender2 as MenuItem;
                                        if (menuItem2.Tag != null && menuItem2.Tag is SkinConfig)
                                        {
                                            // The customization flag given to the dialog is
                                            // whether the Hasp key has the Customization module.
                                            SkinConfigDlg dlg = new SkinConfigDlg(m_commonData.ConfigData, menuItem2.Tag as SkinConfig, m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.Customization));
                                            dlg.ShowDialog();
                                        }
                                    }
                                });
                                miConfigSkins.MenuItems.Add(menuItem);
                            }
                        }
                    }
                    // Clone and delete need at least one existing skin, so they and their
                    // separator are added only when a skin loaded.
                    if (skins.Count > 0)
                    {
                        miConfigSkins.MenuItems.Add("-");
                        MenuItem cloneSkin = new MenuItem(ApplicationTexts.Global.Text(56039));    //Clone a new SKIN from existing one
                        // The whole loaded list goes in Tag, and the select dialog picks the
                        // source skin from it.
                        cloneSkin.Tag = skins;
                        cloneSkin.Click += new EventHandler((Object sender2, EventArgs e2) =>
                        {
                            if (sender2 is MenuItem)
                            {
                                MenuItem menuItem2 = sender2 as MenuItem;
                                if (menuItem2.Tag != null && menuItem2.Tag is List<SkinConfig>)
                                {
                                    SkinSelectDlg dlgSelect = new SkinSelectDlg(menuItem2.Tag as List<SkinConfig>, m_commonData.ConfigData);
                                    if (dlgSelect.ShowDialog() == DialogResult.OK)
                                    {
                                        SkinConfig config = null;
                                        // CloneSkin returning null shows the error box. On success
                                        // the user may open the new skin in the editor straight
                                        // away.
                                        if ((config = SkinConfig.CloneSkin(dlgSelect.SelectedSkin, dlgSelect.Skins, m_commonData.ConfigData)) != null)
                                        {
                                            if (MessageBox.Show(ApplicationTexts.Global.Text(56040), ApplicationTexts.Global.Text(56041), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                            {
                                                SkinConfigDlg dlgNew = new SkinConfigDlg(m_commonData.ConfigData, config, m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.Customization));
                                                dlgNew.ShowDialog();
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(ApplicationTexts.Global.Text(56042), ApplicationTexts.Global.Text(56041), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                    }
                                }
                            }
                        });
                        miConfigSkins.MenuItems.Add(cloneSkin);
                        MenuItem deleteSkin = new MenuItem(ApplicationTexts.Global.Text(56043));//Delete SKIN
                        deleteSkin.Tag = skins;
                        deleteSkin.Click += new EventHandler((Object sender2, EventArgs e2) =>
                        {
                            if (sender2 is MenuItem)
                            {
                                MenuItem menuItem2 = sender2 as MenuItem;
                                if (menuItem2.Tag != null && menuItem2.Tag is List<SkinConfig>)
                                {
                                    SkinDeleteDlg dlgDelete = new SkinDeleteDlg(menuItem2.Tag as List<SkinConfig>, m_commonData.ConfigData);
                                    if (dlgDelete.ShowDialog() == DialogResult.OK)
                                    {
                                        // Each selected skin's folder is deleted recursively. A
                                        // folder that can't be deleted is skipped and the loop
                                        // goes on with the rest. The submenu reflects the change
                                        // the next time it opens, because it is rebuilt then.
                                        for (int j = 0; j < dlgDelete.SelectedSkins.Count; j++)
                                        {
                                            try
                                            {
                                                Directory.Delete(dlgDelete.SelectedSkins[j].ConfigFolder, true);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                        });
                        miConfigSkins.MenuItems.Add(deleteSkin);
                    }
                }

                //Configurations
                List<ConfigurationConfig> configs = null;
                // Built the same way as the skins submenu, but from the configurations folder,
                // with ConfigurationConfig items and the configuration dialogs.
                miConfigConfigs.MenuItems.Clear();
                if (m_commonData.IsLabUser)
                {
                    configs = new List<ConfigurationConfig>();
                    string[] folders = Directory.GetDirectories(m_commonData.ConfigData.ConfigsFolder);
                    for (int i = 0; i < folders.Length; i++)
                    {
                        string path = Path.Combine(folders[i], "Config.dat");
                        if (File.Exists(path))
                        {
                            ConfigurationConfig config = new ConfigurationConfig();
                            if (config.Load(path))
                            {
                                configs.Add(config);
                                MenuItem menuItem = new MenuItem();
                                menuItem.Text = ConfigUtil.GetLangName(config, m_commonData.Lang);
                                menuItem.Tag = config;
                                menuItem.Click += new EventHandler((Object sender2, EventArgs e2) =>
                                {
                                    if (sender2 is MenuItem)
                                    {
                                        MenuItem menuItem2 = sender2 as MenuItem;
                                        if (menuItem2.Tag != null && menuItem2.Tag is ConfigurationConfig)
                                        {
                                            ConfigurationConfigDlg dlg = new ConfigurationConfigDlg(m_commonData.ConfigData, menuItem2.Tag as ConfigurationConfig);
                                            dlg.ShowDialog();
                                        }
                                    }
                                });
                                miConfigConfigs.MenuItems.Add(menuItem);
                            }
                        }
                    }
                    // As with skins, clone and delete appear only when at least one configuration
                    // loaded.
                    if (configs.Count > 0)
                    {
                        miConfigConfigs.MenuItems.Add("-");
                        MenuItem cloneConfig = new MenuItem(ApplicationTexts.Global.Text(60473)); //Clone a new Configuration
                        cloneConfig.Tag = configs;
                        cloneConfig.Click += new EventHandler((Object sender2, EventArgs e2) =>
                        {
                            if (sender2 is MenuItem)
                            {
                                MenuItem menuItem2 = sender2 as MenuItem;
                                if (menuItem2.Tag != null && menuItem2.Tag is List<ConfigurationConfig>)
                                {
                                    ConfigurationSelectDlg dlgSelect = new ConfigurationSelectDlg(menuItem2.Tag as List<ConfigurationConfig>, m_commonData.ConfigData);
                                    if (dlgSelect.ShowDialog() == DialogResult.OK)
                                    {
                                        ConfigurationConfig config = null;
                                        // A null result from CloneConfiguration means the clone
                                        // failed, and only the error box is shown.
                                        if ((config = ConfigurationConfig.CloneConfiguration(dlgSelect.SelectedConfig, dlgSelect.Configs, m_commonData.ConfigData)) != null)
                                        {
                                            if (MessageBox.Show(ApplicationTexts.Global.Text(56044), ApplicationTexts.Global.Text(56045), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                            {
                                                ConfigurationConfigDlg dlgNew = new ConfigurationConfigDlg(m_commonData.ConfigData, config);
                                                dlgNew.ShowDialog();
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(ApplicationTexts.Global.Text(56046), ApplicationTexts.Global.Text(56045), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                    }
                                }
                            }
                        });
                        miConfigConfigs.MenuItems.Add(cloneConfig);
                        MenuItem deleteConfig = new MenuItem(ApplicationTexts.Global.Text(56047)); //Delete Configuration
                        deleteConfig.Tag = configs;
                        deleteConfig.Click += new EventHandler((Object sender2, EventArgs e2) =>
                        {
                            if (sender2 is MenuItem)
                            {
                                MenuItem menuItem2 = sender2 as MenuItem;
                                if (menuItem2.Tag != null && menuItem2.Tag is List<ConfigurationConfig>)
                                {
                                    ConfigurationDeleteDlg dlgDelete = new ConfigurationDeleteDlg(menuItem2.Tag as List<ConfigurationConfig>, m_commonData.ConfigData);
                                    if (dlgDelete.ShowDialog() == DialogResult.OK)
                                    {
                                        // Selected configuration folders are deleted recursively,
                                        // and any that fail are skipped.
                                        for (int j = 0; j < dlgDelete.SelectedConfigs.Count; j++)
                                        {
                                            try
                                            {
                                                Directory.Delete(dlgDelete.SelectedConfigs[j].ConfigFolder, true);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                        });
                        miConfigConfigs.MenuItems.Add(deleteConfig);
                    }
                }

                //CustomerVersions
                List<CustomerVersionConfig> versions = null;
                // Versions are loaded for every lab user, not only when their submenu is built,
                // because the affiliate management dialog below takes the same list.
                if (m_commonData.IsLabUser)
                {
                    versions = new List<CustomerVersionConfig>();
                    string[] folders = Directory.GetDirectories(m_commonData.ConfigData.VersionsFolder);
                    for (int i = 0; i < folders.Length; i++)
                    {
                        string path = Path.Combine(folders[i], "Config.dat");
                        if (File.Exists(path))
                        {
                            CustomerVersionConfig customerConfig = new CustomerVersionConfig();
                            if (customerConfig.Load(path))
                            {
                                versions.Add(customerConfig);
                            }
                        }
                    }
                }
                miConfigCustomerVersions.MenuItems.Clear();
                // The customer versions submenu and the affiliate management dialog exclude each
                // other. The submenu is built only when neither the server nor the client module
                // is present, and the dialog only when one of them is. versions is never null here
                // because this condition also requires IsLabUser.
                if (m_commonData.IsLabUser && !m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule) && !m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ClientModule))
                {
                    for (int i = 0; i < versions.Count; i++)
                    {
                        // CreateCustomerVersionMenuItem builds each version's item, and
                        // AddCustomerVersionConfigMenuItems then fills it with subitems.
                        miConfigCustomerVersions.MenuItems.Add(AddCustomerVersionConfigMenuItems(CreateCustomerVersionMenuItem(versions[i]), versions[i]));
                    }
                    // Unlike skins and configurations, Add New Version and Delete Version appear
                    // even when no version loaded, so the first version can be created from here.
                    miConfigCustomerVersions.MenuItems.Add("-");
                    MenuItem newVersion = new MenuItem(ApplicationTexts.Global.Text(56048));  //Add New Version
                    newVersion.Tag = versions;
                    newVersion.Click += new EventHandler((Object sender2, EventArgs e2) =>
                    {
                        if (sender2 is MenuItem)
                        {
                            MenuItem menuItem2 = sender2 as MenuItem;
                            if (menuItem2.Tag != null && menuItem2.Tag is List<CustomerVersionConfig>)
                            {
                                AddNewCustomerVersion(menuItem2.Tag as List<CustomerVersionConfig>);
                            }
                        }
                    });
                    miConfigCustomerVersions.MenuItems.Add(newVersion);
                    MenuItem deleteVersion = new MenuItem(ApplicationTexts.Global.Text(60329)); //Delete Version
                    deleteVersion.Tag = versions;
                    deleteVersion.Click += new EventHandler((Object sender2, EventArgs e2) =>
                    {
                        if (sender2 is MenuItem)
                        {
                            MenuItem menuItem2 = sender2 as MenuItem;
                            if (menuItem2.Tag != null && menuItem2.Tag is List<CustomerVersionConfig>)
                            {
                                CustomerVersionDeleteDlg dlg = new CustomerVersionDeleteDlg(menuItem2.Tag as List<CustomerVersionConfig>, m_commonData.ConfigData);
                                if (dlg.ShowDialog() == DialogResult.OK)
                                {
                                    // DeleteCustomerVersions is called only with a non-empty
                                    // selection.
                                    if (dlg.SelectedVersionConfigs != null && dlg.SelectedVersionConfigs.Count > 0)
                                    {
                                        DeleteCustomerVersions(dlg.SelectedVersionConfigs);
                                    }
                                }
                            }
                        }
                    });
                    miConfigCustomerVersions.MenuItems.Add(deleteVersion);
                }

                Dictionary<long, string> photoLabUserGroups = null;
                List<CustomerData> customers = null;

                if (m_commonData.IsLabUser && (m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule) || m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ClientModule)))
                {
                    // A new dialog replaces any earlier one on each popup, so it always carries
                    // the lists just scanned. miConfigCustomers_Click can show it only after this
                    // branch has run at least once.
                    m_affiliateManagementDlg = new AffiliateManagementDlg();
                    m_affiliateManagementDlg.DisplayLang = m_commonData.Lang;
                    m_affiliateManagementDlg.Customes = customers;
                    m_affiliateManagementDlg.Groups = photoLabUserGroups;
                    m_affiliateManagementDlg.Skins = skins;
                    m_affiliateManagementDlg.Configs = configs;
                    m_affiliateManagementDlg.Versions = versions;
                    m_affiliateManagementDlg.Connection = m_commonData.DataBase.Handle;
                    m_affiliateManagementDlg.ConfigData = m_commonData.ConfigData;
                    // These delegates let the dialog run customer version actions implemented on
                    // this form, such as PublishPriceUpdate.
                    m_affiliateManagementDlg.AddNewCustomerVersion = new AffiliateManagementDlg.AddNewCustomerVersionDelegate(AddNewCustomerVersion);
                    m_affiliateManagementDlg.DeleteCustomerVersion = new AffiliateManagementDlg.DeleteCustomerVersionDelegate(DeleteCustomerVersion);
                    m_affiliateManagementDlg.CustomerVersionConfig = new AffiliateManagementDlg.CustomizeCustomerVersionDelegate(CustomizeCustomerVersion);
                    m_affiliateManagementDlg.SaveHistory = true;
                    // Always true here, since the enclosing condition already requires one of the
                    // two modules.
                    m_affiliateManagementDlg.CheckFolderSharing = m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule) || m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ClientModule);
                    m_affiliateManagementDlg.CreateCustomerVersionSetup = new AffiliateManagementDlg.CreateCustomerVersionSetupDelegate(CreateCustomerVersionSetup);
                    m_affiliateManagementDlg.CreateCustomerVersionSoftwareUpdate = new AffiliateManagementDlg.CreateCustomerVersionSoftwareUpdateDelegate(CreateCustomerVersionSoftwareUpdate);
                    m_affiliateManagementDlg.PublishCustomerVersionFullUpdate = new AffiliateManagementDlg.PublishCustomerVersionFullUpdateDelegate(PublishCustomerVersionFullUpdate);
                    m_affiliateManagementDlg.PublishCustomerVersionNewContent = new AffiliateManagementDlg.PublishCustomerVersionNewContentDelegate(PublishCustomerVersionNewContent);
                    m_affiliateManagementDlg.PublishPriceUpdate = new AffiliateManagementDlg.PublishPriceUpdateDelegate(PublishPriceUpdate);
                }
            }
        }

        /// <summary>
        /// Asks for a target folder, then saves the album and builds its preview there under a wait
        /// cursor (AlbumFlashPreview, from the album's page samples). Refresh runs before
        /// the folder dialog and again after the cursor change, so the form repaints before the
        /// blocking work.
        /// </summary>
        private void miCreateFlashPreview_Click(object sender, EventArgs e)
        {
            Refresh();
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = ApplicationTexts.Global.Text(55028);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Application.UseWaitCursor = true;
                Refresh();
                //Save the project before the creation
                SaveAlbum(true, true, true);
                String orderXMLPath = string.Empty;

                //Open the Preview EXE to get the Destination Full(original) path
                String destFilePath = Path.Combine(dlg.SelectedPath, Path.ChangeExtension(m_commonData.AlbumOrderData.OrderData.Number, ".exe"));

                //copy the PreviewPlayer EXE from the 'AlbumMakerCommon' folder
                String sourFolder = Path.Combine(m_commonData.ConfigData.CommonFolder, "Flash_Preview");

                //with the album's pages written beside it, into a folder named after the album
                String html = string.Empty, resultMsg = string.Empty;
                String albumFolder = Path.Combine(m_commonData.ConfigData.AlbumBaseFolder, m_commonData.AlbumOrderData.OrderData.Number);
                bool created = AlbumFlashPreview.RunAlbumFlashPreview(albumFolder, sourFolder, m_commonData.ConfigData.AlbumFolder,
                                                                      Path.ChangeExtension(destFilePath, null), ref html, ref resultMsg);
                Application.UseWaitCursor = false;
                if (created)
                    TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", "/select," + html, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
                else
                    CultureSupport.ShowMessageBox(resultMsg, ApplicationTexts.Global.Text(2));
            }
        }

        #region Undo-Redo methods

        private void btnUndo_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void btnRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        #endregion

        /// <summary>
        /// Rebuilds the lab's price file from the database and, on success, passes a numbered copy
        /// to the upload dialog for the given customer version. The wait cursor covers only
        /// CreatePricesFile; messages and uploading run with the default cursor.
        /// </summary>
        private void PublishPriceUpdate(CustomerVersionConfig customerVersionConfig)
        {
            Cursor = Cursors.WaitCursor;
            // Prices.dat in the common data folder is the working file, and the shipment methods
            // file edited by OnShipment is passed to CreatePricesFile alongside it.
            String filepath = Path.Combine(m_commonData.ConfigData.CommonDataFolder, "Prices.dat");
            String shipmentFilePath = Path.Combine(m_commonData.ConfigData.CommonConfigFolder, "ShipmentMethodFile.ini");
            bool isSuccessful = new ConfigurationBuilder(m_commonData.DataBase).CreatePricesFile(filepath, shipmentFilePath);
            Cursor = Cursors.Default;

            if (isSuccessful)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(4341), ApplicationTexts.Global.Text(7));

                // The numbered file name is worked out from the folder, base name and extension of
                // Prices.dat, before the sweep below runs.
                String configFileName = ConfigurationBuilder.GetLastConfigFileName(filepath, Path.GetFileNameWithoutExtension(filepath), Path.GetExtension(filepath));
                // The filter is the base name, a star, then the extension, here Prices*.dat. It
                // matches Prices.dat itself and any numbered copies beside it.
                String filterPrices = Path.GetFileNameWithoutExtension(filepath) + "*" + Path.GetExtension(filepath);
                String[] filesToDelete = Directory.GetFiles(Path.GetDirectoryName(filepath), filterPrices);
                for (int i = 0; i < filesToDelete.Length; i++)
                {
                    // Every match except Prices.dat is deleted, comparing names
                    // case-insensitively, so only the fresh working file remains. Files that can't
                    // be deleted are skipped.
                    if (string.Compare(Path.GetFileName(filesToDelete[i]), "Prices.dat", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    {
                        try
                        {
                            File.Delete(filesToDelete[i]);
                        }
                        catch { }
                    }
                }

                // The copy is made after the sweep, so the sweep never removes the new numbered
                // file. Overwrite is allowed in case that name already exists.
                File.Copy(filepath, configFileName, true);

                // The upload dialog gets the numbered file and the same filter, along with the
                // customer version being published for.
                new UploadToFtpDlg(m_commonData, customerVersionConfig, configFileName, true, filterPrices).ShowDialog();

            }
            else
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(4340), ApplicationTexts.Global.Text(2));
            }
        }

        private void miConfigShipment_Click(object sender, System.EventArgs e)
        {
            OnShipment();
        }

        /// <summary>
        /// Edits the shipment methods list kept in ShipmentMethodFile.ini in the common config
        /// folder. Sorting is off so the list keeps its file order. The file is written only when
        /// the dialog closes with OK, and the dialog is disposed either way.
        /// </summary>
        private void OnShipment()
        {
            String filepath = Path.Combine(m_commonData.ConfigData.CommonConfigFolder, "ShipmentMethodFile.ini");
            ListEditSimpleDlg dlg = new ListEditSimpleDlg();
            dlg.Sorting = SortOrder.None;
            dlg.Text = ApplicationTexts.Global.Text(4631);
            dlg.List = TelbeLia.Files.ShipmentMethodFile.ReadShipmentMethods(filepath);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                TelbeLia.Files.ShipmentMethodFile.SaveShipmentMethods(filepath, dlg.List);
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Runs the prices application, then rereads the prices into m_commonData once it returns,
        /// so the running program uses the edited values.
        /// </summary>
        private void miConfigPrices_Click(object sender, System.EventArgs e)
        {
            Refresh();
            Cursor = Cursors.WaitCursor;
            new ConfigUtils(m_commonData).ShowPricesApplication();
            m_commonData.ReadPrices();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Edits lab contact data and common config in one dialog, reading both from the database
        /// first. Cancel writes nothing. On OK the writes go in this order: the database, then
        /// FtpDownloader.ini in the application startup folder, then m_commonData's in-memory
        /// objects.
        /// </summary>
        private void miConfigLabProperties_Click(object sender, EventArgs e)
        {
            DBContact dbContact = new DBContact(m_commonData.DataBase.Handle);
            DBCommonConfig dbCommonConfig = new DBCommonConfig(m_commonData.DataBase.Handle);
            TelbeLia.Utilities.PhotoLabDlg dlg = new TelbeLia.Utilities.PhotoLabDlg();
            dlg.PhotoLab = new PhotoLabData();
            dbContact.ReadPhotoLab(dlg.PhotoLab);
            dbCommonConfig.ReadConfig(dlg.ComnonData = new CommonConfigData());
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                dbContact.UpdatePhotoLab(dlg.PhotoLab);
                dbCommonConfig.SaveConfig(dlg.ComnonData);

                String filePath = Path.Combine(OsUtils.ApplicationStartup, "FtpDownloader.ini");
                FTPDownloaderLocalConfig ftpDownloaderLocalConfig = new FTPDownloaderLocalConfig(filePath);
                // The INI is first read into a fresh CommonConfigData that is then dropped, and
                // the dialog's values are written after that.
                ftpDownloaderLocalConfig.ReadLocalConfig(new CommonConfigData());
                ftpDownloaderLocalConfig.WriteLocalConfig(dlg.ComnonData);

                // The dialog's results are passed to m_commonData's lab and config objects only
                // after both stores have been written.
                dlg.GetPhotoLabData(m_commonData.PhotoLab);
                dlg.GetCommonData(m_commonData.ConfigData);
            }
        }

        /// <summary>
        /// Shows the dialog built by miConfiguration_Popup. Nothing happens if the Configuration
        /// menu has not yet opened for a lab user with the server or client module.
        /// </summary>
        private void miConfigCustomers_Click(object sender, System.EventArgs e)
        {
            if (m_affiliateManagementDlg != null)
            {
                m_affiliateManagementDlg.ShowDialog();
            }
        }

        private void miStartFTPUploader_Click(object sender, System.EventArgs e)
        {
            FTPUploadOrderUtil.StartFTPUploader();
        }

        /// <summary>
        /// Archives the open order's folder into an .obf file. The file name is asked for before
        /// saving, so cancelling leaves the album unsaved. The folder is the base folder joined
        /// with the order number: C:\Orders plus 1001 gives C:\Orders\1001. A missing folder shows
        /// a message instead of writing an archive.
        /// </summary>
        private void miBackupOrder_Click(object sender, EventArgs e)
        {
            if (m_commonData.AlbumOrderData == null)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(1053));
            }
            else
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Order backup files (OBF) |*.obf";
                if (dlg.ShowDialog() != DialogResult.OK) return;
                SaveAlbum(true, true);

                try
                {
                    String folderToZip = m_commonData.LocalConfig.BaseFolder;
                    folderToZip = Path.Combine(folderToZip, m_commonData.AlbumOrderData.OrderData.Number);
                    if (!Directory.Exists(folderToZip))
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(907));
                        return;
                    }
                    ZipCreator zipper = new ZipCreator();
                    String companyName = m_commonData.PhotoLab.Company;
                    // Restore passes the same company name to UnZip, so a backup is read back with
                    // the value it was written with.
                    zipper.CreateZip(dlg.FileName, folderToZip, companyName, true, ApplicationTexts.Global.Text(10152), ApplicationTexts.Global.RightToLeft);
                }
                catch (Exception ex)
                {
                    // Any failure while zipping is reported with the exception's own message.
                    CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                }
            }
        }

        /// <summary>
        /// Restores an order from an .obf archive in these steps. It saves and closes whatever is
        /// displayed, unzips into a fresh temp folder and takes the order number from the .aorder
        /// file. It then moves any existing order folder aside, copies the unzipped files into
        /// place, deletes the temp folder, and reads and opens the order. If nothing ends up
        /// displayed, the restored folder is deleted and the old one moved back; otherwise the
        /// moved-aside folder is deleted.
        /// </summary>
        private void miRestoreOrder_Click(object sender, EventArgs e)
        {
            ProgressDlg dlgProgress = null;
            try
            {
                //Get the file name to import
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Order backup files (OBF) |*.obf";
                dlg.Multiselect = false;
                if (dlg.ShowDialog() != DialogResult.OK) return;
                if (!File.Exists(dlg.FileName)) return;
                // Albums and template sets are saved by type before the display is replaced, but
                // only when they have files. The item is closed either way.
                if (m_commonData.DisplayType != DisplayTypes.None)
                {
                    if (m_commonData.Files.Count > 0)
                    {
                        if (m_commonData.DisplayType == DisplayTypes.Album)
                        {
                            SaveAlbum(true, false);
                        }
                        else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
                        {
                            SaveTemplateSet();
                        }
                    }
                    CloseDisplayedItem();
                    Undisplay();
                }

                //Create the progress dialog
                dlgProgress = new ProgressDlg();
                // The 8 matches the UpdateProgress calls on a full run: six before the final
                // branch and two within whichever branch runs.
                dlgProgress.InitProgressDisplay(this, 0, 8, 1, ApplicationTexts.Global.Text(410));
                // The dialog is moved up by twice its own height, so one 100 pixels tall moves up
                // 200.
                dlgProgress.Location = Point.Subtract(dlgProgress.Location, new Size(0, dlgProgress.Size.Height * 2));

                //Create the Unzip destination folder
                String directoryRoot = OsUtils.GetTempPath();
                String directoryToUnZip = string.Empty;
                // Random names under the temp path are tried until one is not taken by an existing
                // file, and the chosen folder is then created.
                while (true)
                {
                    String directoryPath = Path.Combine(directoryRoot, Path.GetRandomFileName());
                    if (!File.Exists(directoryPath))
                    {
                        directoryToUnZip = directoryPath;
                        Directory.CreateDirectory(directoryToUnZip);
                        break;
                    }
                }
                dlgProgress.UpdateProgress();

                //Unzip the file to the target folder
                ZipCreator zipper = new ZipCreator();
                String companyName = m_commonData.PhotoLab.Company;
                // A false result from UnZip skips the .aorder search and goes straight to the
                // error message below.
                bool isSuccessful = zipper.UnZip(dlg.FileName, companyName, directoryToUnZip, true, true, ApplicationTexts.Global.Text(10128), ApplicationTexts.Global.RightToLeft);

                //Check the unzipped order number and try to find the needed files
                String orderFoldertoCreate = string.Empty;
                String aorderFileName = string.Empty;
                dlgProgress.UpdateProgress();
                if (isSuccessful)
                {
                    orderFoldertoCreate = string.Empty;
                    // The order number comes from the first .aorder file at the top of the
                    // unzipped folder, so 1001.aorder gives the folder name 1001. Without an
                    // .aorder file the name stays empty and the restore fails.
                    String[] aorderFiles = Directory.GetFiles(directoryToUnZip, "*.aorder");
                    if (aorderFiles.Length > 0)
                    {
                        aorderFileName = aorderFiles[0];
                        orderFoldertoCreate = Path.GetFileNameWithoutExtension(aorderFiles[0]);
                    }
                    isSuccessful = !string.IsNullOrEmpty(orderFoldertoCreate);
                }
                if (!isSuccessful)
                {
                    // Early exit: nothing in the base folder has been touched yet.
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(2) + ":\n" + ApplicationTexts.Global.Text(10148), ApplicationTexts.Global.Text(2));
                    dlgProgress.CleanProgressDisplay();
                    try { Directory.Delete(directoryToUnZip, true); } catch { }
                    return;
                }
                dlgProgress.UpdateProgress();
                //Move the existing order folder to a different name / delete

                String directoryToCopyAorderToAfterSuccessfulCopy = Path.Combine(m_commonData.LocalConfig.BaseFolder, orderFoldertoCreate);
                String preBackupFolderName = string.Empty;
                // An existing order with the same number is renamed to its name plus
                // _BEFORE_RESTORE, for example 1001_BEFORE_RESTORE, so it can be put back if the
                // restored order won't open. If the move throws, the temp folder is deleted and
                // the restore stops with the error.
                if (Directory.Exists(directoryToCopyAorderToAfterSuccessfulCopy))
                {
                    preBackupFolderName = Path.Combine(m_commonData.LocalConfig.BaseFolder, orderFoldertoCreate + "_BEFORE_RESTORE");
                    try
                    {
                        Directory.Move(directoryToCopyAorderToAfterSuccessfulCopy, preBackupFolderName);
                    }
                    catch (Exception ex1)
                    {
                        String msg1 = ex1.Message;
                        try { Directory.Delete(directoryToUnZip, true); } catch { }
                        throw;
                    }

                }
                dlgProgress.UpdateProgress();
                //Create a new folder and copy all the unziped files to the new folder
                ProgressDlg dlgProgress2 = new ProgressDlg();
                dlgProgress2.Text = ApplicationTexts.Global.Text(10131);                    //Restoring Files
                dlgProgress2.TopMost = true;
                dlgProgress2.Show();
                // The unzipped tree is copied into the base folder under the order number, with
                // its own top-most progress dialog for the file copy.
                FileSupport.CopyDirectory(directoryToUnZip, directoryToCopyAorderToAfterSuccessfulCopy, true, true, dlgProgress2);
                dlgProgress2.CleanProgressDisplay();
                //Delete the temp folder
                try
                {
                    // The temp folder is no longer needed once copied, and a failed delete doesn't
                    // stop the restore.
                    Directory.Delete(directoryToUnZip, true);
                }
                catch (Exception ex1)
                {
                    String msg1 = ex1.Message;
                }
                dlgProgress.UpdateProgress();
                //Try to Open the aorder file
                FileAlbumOrder fileAlbumOrder = new FileAlbumOrder();
                if (isSuccessful)
                {
                    // ReadAlbumOrder loads the order from its folder under the base folder. A
                    // false result skips OpenAlbum.
                    isSuccessful = fileAlbumOrder.ReadAlbumOrder(m_commonData.LocalConfig.BaseFolder, orderFoldertoCreate, m_commonData.ConfigData.AlbumFolder);
                }
                dlgProgress.UpdateProgress();
                if (isSuccessful)
                    OpenAlbum(fileAlbumOrder.AlbumOrder);
                // Success is judged by what is displayed after OpenAlbum, not by isSuccessful. No
                // display or no files means the restore is undone.
                if (m_commonData.DisplayType == DisplayTypes.None || m_commonData.Files.Count == 0)
                {
                    //Delete the restored folder
                    dlgProgress.UpdateProgress();
                    try
                    {
                        // The restored copy is removed first so its name is free when the earlier
                        // folder is moved back.
                        Directory.Delete(directoryToCopyAorderToAfterSuccessfulCopy, true);
                    }
                    catch (Exception ex1)
                    {
                        String msg1 = ex1.Message;
                    }

                    //Rename the previous folder back to the original name
                    if (!string.IsNullOrEmpty(preBackupFolderName))
                    {
                        try
                        {
                            Directory.Move(preBackupFolderName, directoryToCopyAorderToAfterSuccessfulCopy);
                        }
                        catch (Exception ex1)
                        {
                            String msg1 = ex1.Message;
                        }

                    }

                    try
                    {
                        // Whatever partial state is left is closed, and any error here is ignored.
                        CloseDisplayedItem();
                        Undisplay();
                    }
                    catch (Exception ex1)
                    {
                        String msg1 = ex1.Message;
                    }
                    dlgProgress.UpdateProgress();
                }
                else
                {
                    //Remove the previous folder if exists
                    dlgProgress.UpdateProgress();
                    // The restored order opened, so the moved-aside original is no longer needed
                    // and is deleted.
                    if (!string.IsNullOrEmpty(preBackupFolderName))
                    {
                        try
                        {
                            Directory.Delete(preBackupFolderName, true);
                        }
                        catch (Exception ex1)
                        {
                            String msg1 = ex1.Message;
                        }
                    }
                    dlgProgress.UpdateProgress();
                }
                dlgProgress.CleanProgressDisplay();
            }
            catch (Exception ex)
            {
                // Any exception is shown with its message. The progress display is cleaned up only
                // if it was created and is still visible.
                CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                if (dlgProgress != null)
                    if (dlgProgress.Visible)
                        dlgProgress.CleanProgressDisplay();
            }
        }
    }
}
