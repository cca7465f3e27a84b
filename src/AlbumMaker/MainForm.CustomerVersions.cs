/*
 * Builds the vendor's per-reseller menu and runs the work behind each entry. Each customer version
 * gets a submenu whose items carry the CustomerVersionConfig in Tag. The click handlers read the
 * config back and call the create or publish methods, which go through AlbumMakerSetupCreator,
 * report the outcome in a message box and select the output file in Explorer. The remaining
 * handlers flip sample-album and lock-pages flags on the shared m_commonData and redraw the edit
 * controls, or save the explanation-screen checkboxes to the profile file. Adding and deleting
 * customer versions creates or removes their config folders on disk.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Windows.Forms;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using TelbeLia.Utilities;
using TelbeLia;
using ProgramModule = TelbeLia.HaspUtil.ProgramModule;

namespace AlbumMaker {
	#region Main Form

	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Main form.
	/// It holds the tree on the left hand side, the pages display in the middle
	/// and the edit controls on the right hand side
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form {


		#region Show Custom Version Setups


		//////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Create customer version setup.
		/// </summary>
		/// <returns>true if the operation succeeded.</returns>
		private bool CreateCustomerVersionSetup(CustomerVersionConfig versionConfig, 
											bool checkFolderSharing,
											bool saveHistory) {

			// Stays false unless the creator returns Success. If ValidateFolders fails, or the
			// creator returns any result other than Success or Fail, no message is shown and false
			// is returned.
			bool operationSucceeded = false;
            if (ValidateFolders())
            {
                string setupFile = string.Empty;

                // The creator fills setupFile through ref, and the Explorer call below uses that
                // path.
                operationSucceeded = ReportSetupResult(AlbumMakerSetupCreator.CreateSetup(versionConfig, checkFolderSharing, saveHistory, ref setupFile), setupFile);
            }
			return operationSucceeded;
		}			

		/// <summary>Tells the result of creating a setup or a software update; true on success.</summary>
		private bool ReportSetupResult(AlbumMakerSetupCreator.Result result, string setupFile)
		{
			bool operationSucceeded = false;
            switch (result)
            {
                case AlbumMakerSetupCreator.Result.Success:
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10270),
                                                  ApplicationTexts.Global.Text(7));
                    // The "/select," argument opens Explorer with the produced file
                    // highlighted, and the final 1 asks for a normal window.
                    TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", "/select," + setupFile, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
                    operationSucceeded = true;
                    break;

                case AlbumMakerSetupCreator.Result.Fail:
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10269),
                                                  ApplicationTexts.Global.Text(2));
                    break;
            }
			return operationSucceeded;
		}

		private bool CreateCustomerVersionSoftwareUpdate(CustomerVersionConfig versionConfig, 
														 bool checkFolderSharing, 
														 bool saveHistory) {

			// Same flow as creating a setup; the software update keeps no history, so saveHistory
			// is not passed on.
			bool operationSucceeded = false;
            if (ValidateFolders())
            {
                string setupFile = string.Empty;

                operationSucceeded = ReportSetupResult(AlbumMakerSetupCreator.CreateSoftwareUpdate(versionConfig, checkFolderSharing, ref setupFile), setupFile);
            }
			return operationSucceeded;
		}

		//////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Publish Full Update.
		/// </summary>
		/// <returns>true if the operation succeeded.</returns>
		private bool PublishCustomerVersionFullUpdate (CustomerVersionConfig versionConfig, 
													  bool checkFolderSharing,
													  bool saveHistory) {

			// Same flow as creating a setup, but the full-update output is also renamed and
			// offered for upload before Explorer opens.
			bool operationSucceeded = false;
            if (ValidateFolders())
            {
                string setupFile = string.Empty;

                switch (AlbumMakerSetupCreator.CreateFullContentUpdate(versionConfig, checkFolderSharing, saveHistory, ref setupFile))
                {
                    case AlbumMakerSetupCreator.Result.Success:
                        // Display Success Message
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56027),
                                                      ApplicationTexts.Global.Text(7));
                        // Rename file to meet the convention
                        string extension = Path.GetExtension(setupFile);
                        // The base name and extension are taken before the rename, so the upload
                        // pattern is built from the original name. For example,
                        // "C:\out\Update.zip" gives "Update" and ".zip", and the pattern becomes
                        // "Update*.zip".
                        string fileName  = Path.GetFileNameWithoutExtension(setupFile);
                        // setupFile is replaced with the returned path, so both the upload dialog
                        // and Explorer work on the renamed file.
                        setupFile = ConfigurationBuilder.RenameLastConfigFile(setupFile, fileName, extension);
                        // The final argument is a wildcard pattern of base name, '*' and
                        // extension, so the dialog can match files whose names carry extra text
                        // between the two.
                        UploadToFtpDlg dlg = new UploadToFtpDlg(m_commonData, versionConfig, setupFile, true, string.Format("{0}*{1}", fileName, extension));
                        // Modal, so Explorer opens only after the upload dialog closes. The dialog
                        // result is not checked, so the method reports success whatever happened
                        // in the dialog.
                        dlg.ShowDialog();
                        dlg.Dispose();
                        TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", "/select," + setupFile, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
                        operationSucceeded = true;
                        break;

                    case AlbumMakerSetupCreator.Result.Fail:
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56028),   // Failed to publish full update
                                                        ApplicationTexts.Global.Text(2));
                        break;
                }
            }
			return operationSucceeded;
		}

		//////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Create new content.
		/// </summary>
		/// <returns>true if the operation succeeded.</returns>
		private bool PublishCustomerVersionNewContent (CustomerVersionConfig versionConfig, 
													  bool checkFolderSharing,
													  bool saveHistory) {

			bool operationSucceeded = false;
            if (ValidateFolders()) {
                string setupFile = string.Empty;

                // Unlike the full update, the content-update output is neither renamed nor offered
                // for upload.
                switch (AlbumMakerSetupCreator.CreateContentUpdate(versionConfig, checkFolderSharing, saveHistory, ref setupFile)) {
                    case AlbumMakerSetupCreator.Result.Success:
                        // Display Success Message and open the output folder
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56029),                                                     ApplicationTexts.Global.Text(7));
                        TelbeLia.Utilities.Win32Api.Shell.ShellExecute (IntPtr.Zero, "open", "explorer.exe", "/select," + setupFile, null, 1);
                        operationSucceeded = true;
                        break;

                    case AlbumMakerSetupCreator.Result.Fail:
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56030), ApplicationTexts.Global.Text(2));
                        break;
                }
            }
			return operationSucceeded;
		}
		#endregion

		#region Menu Handlers

		/// <summary>
		/// Command Sample album
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The EventArgs instance containing the event data.</param>
		private void miConfigSampleAlbum_Click(object sender, System.EventArgs e) {

			// Set the new sample album status
			m_commonData.AlbumOrderData.SampleAlbum = !m_commonData.AlbumOrderData.SampleAlbum;
			// Only when sample mode has just been switched off does every page with a single
			// template get its EditType set to Write. Switching sample mode on changes no page
			// here.
			if (!m_commonData.AlbumOrderData.SampleAlbum) {
				for (int i = 0; i < m_commonData.AlbumData.PagesData.Count; i++) {
					// Pages without a single template file are skipped, which avoids dereferencing
					// null.
					if (((PageData)m_commonData.AlbumData.PagesData[i]).TemplateFileSingle != null) {
						((PageData)m_commonData.AlbumData.PagesData[i]).TemplateFileSingle.EditType = TelbeLia.Files.EditTypes.Write;
					}
				}
			}

			// Update the views according to the new sample album status
			DisplayEditCtrls ((PageData)m_commonData.PagesData[m_commonData.Page1], m_commonData.AlbumOrderData);

			// Save the Album data
			SaveAlbum(false, false);
		}

		/// <summary>
		/// Toggles page locking for the whole album and redraws the controls. Unlike the
		/// sample-album toggle, it does not call SaveAlbum.
		/// </summary>
		private void miSampleLockAlbum_Click(object sender, System.EventArgs e) {

			// Set the new lock album status
			m_commonData.AlbumOrderData.LockAlbumPages = !m_commonData.AlbumOrderData.LockAlbumPages;

			// Update the views according to the new lock album status
			DisplayEditCtrls ((PageData)m_commonData.PagesData[m_commonData.Page1], m_commonData.AlbumOrderData);
		}
		private void miSampleLockPages_Click(object sender, System.EventArgs e) {

			// Show pages layout dialog
			LockAlbumPagesDlg dlg = new LockAlbumPagesDlg(m_commonData);
            // The edit controls are redrawn only when the dialog closes with OK.
            if (dlg.ShowDialog() == DialogResult.OK)
                DisplayEditCtrls((PageData)m_commonData.PagesData[m_commonData.Page1], m_commonData.AlbumOrderData);
            dlg.Dispose();
		}

		private void miDisplayCreateExplanationScreen_Click(object sender, System.EventArgs e) {
			// The menu check state is the stored value. It is written to the DISPLAY section as
			// "1" or "0" on every click, so the setting persists immediately.
			miDisplayCreateExplanationScreen.Checked = ! miDisplayCreateExplanationScreen.Checked;
			Win32Api.WritePrivateProfileString ("DISPLAY", "EXPLANATION_SCREEN_CREATE", 
				(miDisplayCreateExplanationScreen.Checked ? 1 : 0).ToString(), Profile);
		}

		private void miDisplayOrderExplanationScreen_Click(object sender, System.EventArgs e) {
			// Same scheme as the create screen, under the key EXPLANATION_SCREEN_ORDER.
			miDisplayOrderExplanationScreen.Checked = ! miDisplayOrderExplanationScreen.Checked;
			Win32Api.WritePrivateProfileString ("DISPLAY", "EXPLANATION_SCREEN_ORDER", 
				(miDisplayOrderExplanationScreen.Checked ? 1 : 0).ToString(), Profile);
		}
		#endregion

		#region Custom Version

        /// <summary>
        /// Create the menu item of a customer version
        /// </summary>
        /// <param name="vesionConfig"></param>
        /// <returns></returns>
        private MenuItem CreateCustomerVersionMenuItem(CustomerVersionConfig vesionConfig)
        {
            // The caption is the version's name in the current language. The item gets no Tag and
            // no click handler.
            return new MenuItem(ConfigUtil.GetLangName(vesionConfig, m_commonData.Lang));
        }

		/// <summary>
		/// Appends the action items for one version under rootItem in this order: Customize, a
		/// separator, Create Setup, Create Software Update, Publish Full Update, Publish New
		/// Content, a separator, Publish Price update. It returns the same rootItem.
		/// </summary>
		private MenuItem AddCustomerVersionConfigMenuItems(MenuItem rootItem, CustomerVersionConfig vesionConfig) {
			MenuItem subMenu;

			subMenu = new MenuItem(ApplicationTexts.Global.Text(56031));   // Customize ...
			// Every item stores the config in Tag, and each handler reads the config from the
			// clicked sender rather than from a captured variable.
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {
							
									// The guard ignores the click unless the sender is a MenuItem
									// with non-null Text and a CustomerVersionConfig in Tag.
									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {

										MenuItem menuItem = (sender as MenuItem);
										CustomizeCustomerVersion(menuItem.Tag as CustomerVersionConfig);
									}
					 };

			rootItem.MenuItems.Add(subMenu);
			rootItem.MenuItems.Add ("-");

			subMenu = new MenuItem(ApplicationTexts.Global.Text(56032));	// Create Setup
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {

									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {
										MenuItem menuItem = (sender as MenuItem);
										// checkFolderSharing is true when the Hasp key has either
										// ServerModule or ClientModule. These menu paths always
										// pass saveHistory as false.
										CreateCustomerVersionSetup((menuItem.Tag as CustomerVersionConfig), 
																	m_commonData.Hasp.HasModule (ProgramModule.ServerModule) || m_commonData.Hasp.HasModule (ProgramModule.ClientModule),
																	false);
									}
					 };

			rootItem.MenuItems.Add(subMenu);

			subMenu = new MenuItem(ApplicationTexts.Global.Text(56033));	// Create Software Update
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {

									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {

										MenuItem menuItem = (sender as MenuItem);
										// The result is discarded here, as it is in every handler
										// in this menu.
										CreateCustomerVersionSoftwareUpdate((menuItem.Tag as CustomerVersionConfig), 
																			m_commonData.Hasp.HasModule (ProgramModule.ServerModule) || m_commonData.Hasp.HasModule (ProgramModule.ClientModule), false);
									}
					 };
			rootItem.MenuItems.Add (subMenu);

			subMenu = new MenuItem(ApplicationTexts.Global.Text(56034));      // Publish Full Update
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {
									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {
										MenuItem menuItem = (sender as MenuItem);
										PublishCustomerVersionFullUpdate((menuItem.Tag as CustomerVersionConfig), 
																					m_commonData.Hasp.HasModule (ProgramModule.ServerModule) || m_commonData.Hasp.HasModule (ProgramModule.ClientModule), false);
									}
					 };
			rootItem.MenuItems.Add (subMenu);

			subMenu = new MenuItem(ApplicationTexts.Global.Text(56035));		// Publish New Content
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {
									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {
										MenuItem menuItem = (sender as MenuItem);
										PublishCustomerVersionNewContent((menuItem.Tag as CustomerVersionConfig), 
																					m_commonData.Hasp.HasModule (ProgramModule.ServerModule) || m_commonData.Hasp.HasModule (ProgramModule.ClientModule), false);
									}
					 };
			rootItem.MenuItems.Add(subMenu);
			rootItem.MenuItems.Add ("-");
			subMenu = new MenuItem(ApplicationTexts.Global.Text(56036)); // Publish Price update
			subMenu.Tag = vesionConfig;
			subMenu.Click += (sender, e) => {
									if ((sender is MenuItem) && ((sender as MenuItem).Text != null) 
											&& ((sender as MenuItem).Tag is CustomerVersionConfig)) {
										MenuItem menuItem = (sender as MenuItem);
										// Price updates take only the config, without the
										// folder-sharing or history flags.
										PublishPriceUpdate(menuItem.Tag as CustomerVersionConfig);
									}
					 };
			rootItem.MenuItems.Add(subMenu);
			return (rootItem);
		}

		/// <summary>
		/// Returns the new version, or null if creation failed or the user cancelled the
		/// configuration dialog.
		/// </summary>
		private CustomerVersionConfig AddNewCustomerVersion(List <CustomerVersionConfig> versions) {
			CustomerVersionConfig newVersion = null;

			// A null result means no version could be created, which leads to the error box below.
			if ((newVersion = CustomerVersionConfig.CreateCustomerVersion (versions, m_commonData.ConfigData)) != null) {
				// The global currency is copied in before the dialog opens, so the dialog starts
				// from it.
				newVersion.Currency = m_commonData.ConfigData.Currency;
				// The Customization module flag is passed to the dialog. Any result other than OK
				// undoes the creation.
				CustomerVersionConfigDlg configDlg = new CustomerVersionConfigDlg (m_commonData.DataBase, 
												  m_commonData.ConfigData, 
												  newVersion,
												  m_commonData.Hasp.HasModule (ProgramModule.Customization));
				DialogResult configResult = configDlg.ShowDialog ();
				configDlg.Dispose ();
				if (configResult != DialogResult.OK) {
					try {
						// Recursive delete of the folder that CreateCustomerVersion made, so a
						// cancelled version leaves nothing on disk.
						Directory.Delete (newVersion.ConfigFolder, true);
					}
					catch (Exception ex) {
						// A failed delete is only reported. The method still returns null below.
						AlbumMaker.Utils.GeneralUtils.OnException(ex);
					}
					newVersion = null;
				}
			}
			else {
				MessageBox.Show(ApplicationTexts.Global.Text(56037),
								ApplicationTexts.Global.Text(56038), 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error);
			}
			return newVersion;
		}

		private bool DeleteCustomerVersion (CustomerVersionConfig version) {
			try {
				// Recursive delete of the version's config folder. Any exception is swallowed, and
				// true is returned in every case.
				Directory.Delete (version.ConfigFolder, true);
			}
			catch {
			}
			return (true);
		}

		private void DeleteCustomerVersions (List <CustomerVersionConfig> versions) {
			// Deletes each version in list order. Because failures are swallowed, the loop always
			// reaches the end, and an empty list does nothing.
			for (int i = 0; i < versions.Count; i++) {
				DeleteCustomerVersion (versions[i]);
			}

		}
		#endregion
	}
	#endregion	// public class MainForm : Form
}	// namespace AlbumMaker
