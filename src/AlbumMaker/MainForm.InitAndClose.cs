/*
 * Runs start-up, shutdown and localization for the album designer's main window. Init builds the
 * helper objects around the shared m_commonData. On first run it registers the end user and
 * creates sample images, then reads album types and template sets, and any failure makes it return
 * false. Registration checks a customer code either against an owners list loaded from a file in
 * the start-up folder or, without one, against the customer groups in the prices data.
 * SetApplicationTexts can first dump English texts from every form, then always loads the language
 * files and applies them to menus and labels. OnClosing stops running transfers only with the
 * user's consent and offers to save the open album.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlbumMaker;
using AlbumMaker.Utils;
using AlbumMaker.Dialogs;
using AlbumMaker.Config;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using TelbeLia.Objects;
using TelbeLia;
using CrossPlatform;
using TelbeLia.Files;


namespace AlbumMaker
{
        public partial class MainForm : System.Windows.Forms.Form
	{
                //This method sets the application texts from the language text files. When the program is
                //started with the WRITETEXTS argument it first reads the texts from the application and dialogs
                //and writes them to English text files to be used in creating the files for other languages

                public void SetApplicationTexts()
                {
                        // Element 0 holds the program path, so the switch is read from args[1] and
                        // only an exact, case-sensitive match turns on text dumping.
                        string[] args = Environment.GetCommandLineArgs();
                        if (args.Length > 1 && args[1] == "WRITETEXTS")
                        {
                                // Each dialog is built with the true argument except
                                // WelcomeScreenDlg; a form left out of this array has its texts
                                // missing from the written English file.
                                System.Windows.Forms.Form[] forms = new System.Windows.Forms.Form[] 
                                {
                                        //Add all new form objects to this array.

                                        this, new WhiteBorderDlg(true), new ReorderAlbumDlg(true), new AddOutputSetDlg(true), new AlbumCoverDlg(true), new AlbumTypeListDlg(true), 
                                        new CoverSafeAreaDlg(true), new CoverSizeSettingDlg(true), new CrossPositionDlg(true), new DefineAlbumTypeDLG(true), new MarginsSettingsDlg(true),
                                        new MarginTextDlg(true), new OutputSetDlg(true), new AboutDlg(true), new AlbumPageTypeDlg(true), new SelectTemplateDlg(true),
                                        new OpenAlbumDlg(true), new LoadOrderDlg(true), new UploadToFtpDlg(true), new WelcomeScreenDlg(),
                                        new GeneralConfigDlg(true), new EmailConfigDlg(true), new MailAttachmentsDlg(true), new ZoomDlg(true), new NewAlbumDlg(true), new SubmitDlg(true),
                                        new AlbumViewDlg(true), new SelectPicturesDlg(true), new CoverMakrDlg(true), new LockAlbumPagesDlg(true)
                                };

                                // Each form's texts are stored under its full type name, such as
                                // AlbumMaker.AboutDlg, and that name is the key under which the
                                // texts are written out.
                                for (int k = 0; k < forms.Length; k++)
                                {
                                        GUITexts gt = new GUITexts();
                                        gt.GetDialogTexts(forms[k]);
                                        ApplicationTexts.Global.AddDialogText(forms[k].GetType().ToString(), gt);
                                }

                                //Now write it back!
                                ApplicationTexts.Global.WriteDialogTexts(ApplicationTexts.GetEnglishLangFilePath("AlbumMakerDialogs.txt"));

                                /*Modify this when adding new menu objects.  Only write out texts for main menu here. Menus that show pop-up
                                 menus are in separate forms that are added above these forms.*/
                                GUITexts gtm = new GUITexts();
                                // Only the main menu is read here; pop-up menus belong to the
                                // dialogs already collected above.
                                gtm.GetMenuTexts(mainMenu);
                                ApplicationTexts.Global.AddMenuText("MainMenu", gtm);

                                ApplicationTexts.Global.WriteMenuTexts(ApplicationTexts.GetEnglishLangFilePath("AlbumMakerMenus.txt"));
                        }

                        //Always read these!
                        ApplicationTexts.Global.ReadDialogTexts(ApplicationTexts.GetLangFilePath("AlbumMakerDialogs.txt"));
                        // Shared and template maker texts are read after the program's own files,
                        // so all six files must exist in the selected language folder for every
                        // text to resolve.
                        ApplicationTexts.Global.ReadDialogTexts(ApplicationTexts.GetLangFilePath("TelbeLiaSharedDialogs.txt"));
                        ApplicationTexts.Global.ReadMenuTexts(ApplicationTexts.GetLangFilePath("AlbumMakerMenus.txt"));
                        ApplicationTexts.Global.ReadMenuTexts(ApplicationTexts.GetLangFilePath("TelbeLiaSharedMenus.txt"));
						ApplicationTexts.Global.ReadDialogTexts(ApplicationTexts.GetLangFilePath("TemplateMakerDialogs.txt"));
						ApplicationTexts.Global.ReadMenuTexts(ApplicationTexts.GetLangFilePath("TemplateMakerMenus.txt"));
                        
                        // The key matches the one used when the menu texts were written, so a
                        // renamed key would leave the menu in its designer texts.
                        ApplicationTexts.Global.SetMenuTexts(mainMenu, "MainMenu");

                        // Tooltips are set only after the text files are read, so they can take
                        // their texts from the loaded language.
                        InitTooltips();

                        // The image and element lists stay left-to-right even when the language is
                        // right-to-left, which keeps their thumbnail order unmirrored.
                        listViewImages.RightToLeft = RightToLeft.No;

                        listViewFrames.RightToLeft = RightToLeft.No;
                        listViewMasks.RightToLeft = RightToLeft.No;
                        listViewEffects.RightToLeft = RightToLeft.No;
                        listViewClipart.RightToLeft = RightToLeft.No;
                        listViewBG.RightToLeft = RightToLeft.No;

                        lblNew.Text = ApplicationTexts.Global.Text(10624);
                        lblOpen.Text = ApplicationTexts.Global.Text(10625);
                        lblLoad.Text = ApplicationTexts.Global.Text(10626);

                        // Lab users get a different caption on the order label than end users.
                        if (m_commonData.IsLabUser)
                                lblOrder.Text = ApplicationTexts.Global.Text(10632);
                        else
                                lblOrder.Text = ApplicationTexts.Global.Text(10627);

                        lblConfig.Text = ApplicationTexts.Global.Text(10628);
                        lblPrice.Text = ApplicationTexts.Global.Text(10629);
                        lblSite.Text = ApplicationTexts.Global.Text(10630);
                        lblHelp.Text = ApplicationTexts.Global.Text(10631);                        

                        // The page label is only switched to right-to-left here and never set
                        // back, so a later change to a left-to-right language leaves it as it is.
                        if (ApplicationTexts.Global.RightToLeft)
                        {
                                lblPages.RightToLeft = RightToLeft.Yes;
                        }               

                        toolboxPageLayouts.Text = ApplicationTexts.Global.Text(11051);
                        toolboxCliparts.Text = ApplicationTexts.Global.Text(11050);
                        toolboxFrames.Text = ApplicationTexts.Global.Text(11052);
                        toolboxMasks.Text = ApplicationTexts.Global.Text(11053);
                        toolboxEffects.Text = ApplicationTexts.Global.Text(11054);
                        toolboxBackgrounds.Text = ApplicationTexts.Global.Text(11073);

                        radEditableCovers.Text = ApplicationTexts.Global.Text(40016);
                        radExternalCovers.Text = ApplicationTexts.Global.Text(10555);
                }

                /// <summary>
                /// Windows Forms reads CreateParams when it creates the window handle, so the
                /// language must be loaded before the handle exists for mirroring to take effect.
                /// </summary>
                protected override CreateParams CreateParams
                {
                        get
                        {
                                // Get the CreateParams from the ancestor...
                                CreateParams cp = base.CreateParams;
                                // If we're in "DesignMode" or without texts - Do Nothing else...
                                if (!DesignMode && ApplicationTexts.Global != null)
                                {
                                        // With a right-to-left language the whole window layout is
                                        // mirrored, and the no-inherit flag stops child windows
                                        // from taking that mirroring over. The null check keeps
                                        // the form usable in the designer or before any texts are
                                        // loaded.
                                        if (ApplicationTexts.Global.RightToLeft)
                                                cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                                }
                                return cp;
                        }
                }

                /// <summary>
                /// Finds the owner matching a customer code, copies its data into the photo lab
                /// settings and saves the lab profile. It returns false when no owner is found or
                /// the user cancels.
                /// </summary>
                protected bool InnerRegisterateEndUser(List<ContactData> ownersList, ref string code)
                {
                        ContactData owner = null;

                        // With a single owner no code is asked for: the owner is looked up by its
                        // own number, so the dialog never shows.
                        if (ownersList.Count == 1)
                        {
                                owner = AlbumMakerSetupCreator.GetOwnerData(ownersList, ownersList[0].Number);
                        }
                        else
                        {
                                EnterCustomerCodeDlg dlg = new EnterCustomerCodeDlg();
                                // The validator sets the captured owner on every attempt, so after
                                // OK it holds the owner of the accepted code.
                                dlg.ValidateCode = delegate(string customerCode)
                                {
                                        owner = AlbumMakerSetupCreator.GetOwnerData(ownersList, customerCode);

                                        return (owner != null);
                                };

                                // An earlier validation may already have set owner, so a cancelled
                                // dialog must clear it, or the cancel would still register that
                                // owner.
                                if (dlg.ShowDialog() != DialogResult.OK)
                                {
                                        owner = null;
                                }
                                dlg.Dispose();
                        }

                        if (owner != null)
                        {
                                // The code passed back is the owner's stored number and not the
                                // text typed in, so both always match for the caller.
                                code = owner.Number;
                                m_commonData.PhotoLab.Copy(owner);
                                m_commonData.SaveLabConfigProfile();
                        }

                        return (owner != null);
                }

                /// <summary>
                /// Registration for when there is no owners list. A code is valid only if it names
                /// a customer group in the prices data, and nothing is written to the lab profile
                /// here.
                /// </summary>
                protected bool InnerRegisterateEndUser(ref string code)
                {
					// UpdatePrices runs before the dialog opens because the validator reads
					// m_commonData.Prices. With no prices or no groups, every code is rejected and
					// the user can only cancel.
					UpdatePrices(false);

                        EnterCustomerCodeDlg dlg = new EnterCustomerCodeDlg();

                        dlg.ValidateCode = delegate(string customerCode)
                                {
                                        bool valid = false;

                                        // Empty codes are rejected before any lookup, and each
                                        // null level of the prices data leaves valid false rather
                                        // than throwing.
                                        if (!String.IsNullOrEmpty(customerCode))
                                                if (m_commonData.Prices != null)
                                                        if (m_commonData.Prices.Groups != null)
                                                                valid = (PricesFile.GetCustomerGroup(customerCode, m_commonData.Prices.Groups) != null);

                                        return valid;
                                };

                        bool valid;

                        // The assignment inside the condition records whether the dialog ended
                        // with OK. The code is only copied out then, so on cancel the caller's
                        // code keeps its old value.
                        if (valid = (dlg.ShowDialog() == DialogResult.OK))
                        {
                                code = dlg.CustomerCode;
                        }
                        dlg.Dispose();

                        return valid;
                }

                /// <summary>
                /// Picks the registration path. The owners list is used when the file exists and
                /// holds at least one entry; otherwise the prices-based check runs.
                /// </summary>
                protected bool RegisterateEndUser(ref string code)
                {
                        bool valid = false;
                        List<ContactData> ownersList = null;
                        string ownersFile = Path.Combine(OsUtils.ApplicationStartup, "fck8503.dat");

                        // Thanks to short-circuit evaluation, the owners file is only loaded when
                        // it exists. An empty list falls back to the prices-based path just like a
                        // missing file.
                        if (File.Exists(ownersFile) && (ownersList = OwnersUtil.LoadOwners(ownersFile)).Count > 0)
                        {
                                valid = InnerRegisterateEndUser(ownersList, ref code);
                        }
                        else
                        {
                                valid = InnerRegisterateEndUser(ref code);
                        }

                        return valid;
                }

                /// <summary>
                /// Prepares the main window after construction and returns false if start-up must
                /// stop. The caller is expected to act on that result, since most failure paths
                /// show a message and return without closing the form.
                /// </summary>
                public bool Init()
                {
                        try
                        {
                                // This comes first because the managers created below receive
                                // m_commonData and may reach the form through it.
                                m_commonData.MainForm = this;
                                // The shared code reaches the open album through the API's
                                // configuration (ObdeVan.Config.CommonData).
                                ObdeVan.ObdeVan.Config.CommonData = m_commonData;

                                m_actionsManager = new AlbumMaker.Utils.AlbumActionsManager(m_commonData);

                                ImageManipulation.Init(this);

                                //Here we check if the InstallInitialized flag is false. If it is then this is the
                                //first time the program runs.
                                if (!m_commonData.LocalConfig.InstallInitialized)
                                {

                                        // Registration is only asked for on first run, when the
                                        // local config requires a user number and none is stored
                                        // yet.
                                        if (m_commonData.LocalConfig.AskForUserNumber)
                                        {
                                            if (String.IsNullOrEmpty(m_commonData.CustomerData.Number))
                                            {
                                                try
                                                {
                                                    // The splash screen would hide the registration
                                                    // dialog. Any error while hiding it is ignored so
                                                    // registration can still go ahead.
                                                    SplashScreenCtrl.HideSplashScreenCtrl();
                                                }
                                                catch
                                                {
                                                }

                                                string code = string.Empty;

                                                if (RegisterateEndUser(ref code))
                                                {
                                                    m_commonData.CustomerData.Number = code;

                                                    // The accepted code is saved with the customer data
                                                    // in the user ini file in the start-up folder, so
                                                    // the stored number is no longer empty on later
                                                    // runs.
                                                    ContactDetailsFile.WriteContactData(Path.Combine(OsUtils.ApplicationStartup, CommonData.USER_INI_FILE_NAME), m_commonData.CustomerData, true);
                                                }
                                                else
                                                {
                                                    // If registration is refused the form closes and the
                                                    // application exits, so the program cannot be used
                                                    // without a valid code.
                                                    Close();
                                                    Application.Exit();
                                                    return false;
                                                }
                                            }
                                        }

                                        // Create the sample images.
                                        if (!new ConfigurationBuilder().CreateAlbumSampleImages(Path.Combine(OsUtils.ApplicationStartup, "SampleImage.jpg"),
																								Path.Combine(OsUtils.ApplicationStartup, "AlbumSample.jpg"),
                                                                                                m_commonData.ConfigData.FrameFolder,
                                                                                                m_commonData.ConfigData.EffectFolder,
                                                                                                m_commonData.ConfigData.TemplateSetFolder,
                                                                                                m_commonData.ConfigData.BackgroundFolder,
                                                                                                m_commonData.ConfigData.MaskFolder,
                                                                                                m_commonData.ConfigData.ClipartFolder,
                                                                                                true))
                                        {
                                                // Each start-up failure adds its own digit to the
                                                // same message text, 2 here and 3 and 4 below, so
                                                // the failing step can be told apart.
                                                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13033) + "2", ApplicationTexts.Global.Text(2));
                                                Close();
                                                return false;
                                        }

                                        //- light up the Installinitialized flag, this will not let the message box show next
                                        //time we run this.
                                        m_commonData.LocalConfig.InstallInitialized = true;
                                        //- we now need to write out to disk our current local config file
                                        m_commonData.LocalConfig.WriteToFile();
                                }

                                // Album types must load before template sets, and a failure in
                                // either stops start-up before any dialogs or editing helpers are
                                // created.
                                AlbumTypeUtils utils = new AlbumTypeUtils(m_commonData);

                                if (!utils.ReadPhysicalAlbumsData())
                                {
                                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13033) + "3", ApplicationTexts.Global.Text(2));

                                        return false;
                                }

                                string message = "";

                                // ReadTemplateSets fills message by reference, and its text is
                                // added to the error shown to the user.
                                if (!utils.ReadTemplateSets(ref message))
                                {
                                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13033) + "4 (" + message + ")", ApplicationTexts.Global.Text(2));

                                        return false;
                                }

                                // CheckForSharedFolder returns false without a message here, so
                                // any message it needs comes from its own code.
                                if (!CheckForSharedFolder())
                                {
                                        return false;
                                }



                                // Two opaque modeless dialogs are made, one for page elements and
                                // one for the background. Both share the opacity and closing
                                // handlers, so those handlers must work for either dialog.
                                m_opaqueElementDlg = new OpaqueModlessDlg();
                                m_opaqueBGDlg = new OpaqueModlessDlg();

                                System.Drawing.Color color = Color.Empty;

                                // The assignment inside the condition reads the configured button
                                // color once. When no color is configured, Color.Empty comes back
                                // and both dialogs keep their default color.
                                if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.GeneralButtons.BgColor")) != Color.Empty)
                                {
                                        m_opaqueElementDlg.BackColor = m_opaqueBGDlg.BackColor = color;
                                }

                                m_opaqueElementDlg.BgOpacityChanged += new OpaqueModlessDlg.OnBgOpacityChanged(opaqueDlgOpacityChanged);
                                m_opaqueElementDlg.Closing += new System.ComponentModel.CancelEventHandler(opaqueDlgClose);
                                // Only the element dialog may take a transparent background color;
                                // the background dialog keeps the default setting.
                                m_opaqueElementDlg.AllowTransparentBackColor = true;
                                m_opaqueBGDlg.BgOpacityChanged += new OpaqueModlessDlg.OnBgOpacityChanged(opaqueDlgOpacityChanged);
                                m_opaqueBGDlg.Closing += new System.ComponentModel.CancelEventHandler(opaqueDlgClose);

                                // Order ids are only set up for end users, so lab users never run
                                // OrderIdManager.Init.
                                if (!m_commonData.IsLabUser)
                                {
                                        OrderIdManager.Init();
                                }

                                FontEx.InitFontEnumerations();
                                // Singleton editing is switched on before the shared text format
                                // dialog is created, so that dialog is made in singleton mode.
                                TextFormatDlgEx.UseSingletonEditing = true;
                                TextFormatDlgEx.CreateDialog();

                                // The album reader and writer is tied to the first page display
                                // control, so albums are loaded into that picture control.
                                m_albumIo = new AlbumMakerIO(m_commonData, picDisplayedPage1);

                                // The load dialog opens in the configured base folder and gets its
                                // directory back after each use.
                                m_loadBrowseDialog.RestoreDirectory = true;
                                m_loadBrowseDialog.InitialDirectory = m_commonData.LocalConfig.BaseFolder;

                                m_toolBoxUtil = new AlbumMaker.Utils.MainToolBoxUtils(m_commonData);
                                m_editUtil = new AlbumMaker.Utils.EditToolsUtil(m_commonData);
                                m_mouseUtils = new AlbumMaker.Utils.MouseEventsUtils(m_commonData);

                                // Menus, buttons and texts are set only after all helpers exist,
                                // because their enabled state depends on the loaded data.
                                EnableMenus();

                                EnableButtons();
                                DisplayApplicationText();

                        }
                        catch (Exception ex)
                        {
                                // Any exception during start-up is reported through the shared
                                // handler and turns into a false result instead of reaching the
                                // caller.
                                AlbumMaker.Utils.GeneralUtils.OnException(ex);
                                return false;
                        }

                        return true;
                }

                /// <summary>
                /// Runs before the form closes. Refusing to stop an FTP transfer cancels the close
                /// and skips the save prompt entirely.
                /// </summary>
                protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
                {
                        if (m_commonData.FtpManager.Working())
                        {
                                // The question starts with an uploading or a downloading text,
                                // depending on which kind of transfer is running.
                                string opMode = m_commonData.FtpManager.Uploading() ? ApplicationTexts.Global.Text(10234) : ApplicationTexts.Global.Text(10235);

                                if (CultureSupport.ShowMessageBox(opMode + ApplicationTexts.Global.Text(10236), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                        e.Cancel = true;
                                        return;
                                }

                                // Once the user agrees, the running transfer is cancelled before
                                // the album is saved and closed.
                                m_commonData.FtpManager.CancelOperation();
                        }



                        // The save prompt only appears when an item is open; with
                        // DisplayTypes.None closing goes straight on.
                        if (m_commonData.DisplayType != DisplayTypes.None)
                        {
                                // PromptToSave cannot cancel the close here, because e.Cancel is
                                // only set in the transfer check above.
                                PromptToSave();
                                CloseDisplayedItem();
                        }

                        // The base call raises the Closing event last, so subscribers see the form
                        // after the transfer and album have been dealt with.
                        base.OnClosing(e);
                }

                /// <summary>
                /// Standard designer disposal: only managed components are released, and only when
                /// disposing is true.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                        if (disposing)
                        {
                                if (components != null)
                                {
                                        components.Dispose();
                                }
                        }
                        base.Dispose(disposing);
                }
        }
}
