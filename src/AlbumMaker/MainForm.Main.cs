/*
 * Holds the startup checks and the page, image and order handling of the album editor's main
 * window. At startup the licence dongle is checked, a named mutex keeps a single instance running,
 * the shared configuration is loaded, and the form runs with an optional splash screen. OpenAlbum
 * locks an order, reads its pages and template set, validates them and shows the album;
 * CloseDisplayedItem releases that lock and clears the shared data. Editing paths such as
 * undo/redo, image removal and page moves all end by recounting which pages use each image, so the
 * image list can mark used pictures. Most state lives in m_commonData, which every routine here
 * reads and changes.
 */
using System;
using System.Collections;
using system = System;
using TB = TelbeLia.Utilities.TemplateBulder;
using wf=System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TelbeLia.Utilities;
using TelbeLia.Objects;
using co=TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.Controls;
using System.Drawing.Printing;
using AlbumMaker.Utils;


namespace AlbumMaker
{
    public partial class MainForm : wf.Form
    {
        #region Static Functions
        /// <summary>
        /// Builds one message from the executable's file name and the exception's message, source
        /// and stack trace, then shows it with ServiceNotification so it can appear even when no
        /// form is shown.
        /// </summary>
        private static void HandleExeption(Exception ex)
        {
            string s = Path.GetFileName(CrossPlatform.OsUtils.ApplicationStartup) + " encountered an error.";

            s += "\n\nError message is:\n" + ex.Message;
            s += "\n\nThe source of the error is:\n" + ex.Source;
            s += "\n\nThe stack trace of the error is:\n" + ex.StackTrace;
            s += "\n\nTo fix this issue, please call the vendor of this application.";

            wf.MessageBox.Show(s, "Error", wf.MessageBoxButtons.OK, wf.MessageBoxIcon.Hand, wf.MessageBoxDefaultButton.Button1, wf.MessageBoxOptions.ServiceNotification);
        }
        /// <summary>
        /// Runs two checks in order: the primary display's DPI must be 96 on both axes, then the
        /// primary screen must be at least 1024x768. Each failed check shows its own message box.
        /// Any exception goes to HandleExeption.
        /// </summary>
        private static bool CheckScreeSizeAndResolution()
        {
            bool ret = true;
            
            try
            {
                // A Graphics made from a null window handle measures the screen itself, so the DPI
                // read here is the desktop's.
                Graphics g = Graphics.FromHwnd(IntPtr.Zero);
                bool f = ((int)(g.DpiX) == 96 && (int)(g.DpiY) == 96);
                ret = f;
                if (!f)
                    wf.MessageBox.Show("For optimal diplay please change your display DPI seetings to 96  restart the application",
                                        Path.GetFileName(wf.Application.ExecutablePath),
                                        wf.MessageBoxButtons.OK,
                                        wf.MessageBoxIcon.Hand);
                g.Dispose();

                // Only the primary screen is measured; a larger secondary monitor does not count.
                f = wf.Screen.PrimaryScreen.Bounds.Width >= 1024 && wf.Screen.PrimaryScreen.Bounds.Height >= 768;
                ret = f;
                if (!f)
                    wf.MessageBox.Show("For optimal display please change the screen resolution to 1024x768 or 1280x1024 and restart the application",
                                        Path.GetFileName(wf.Application.ExecutablePath),
                                        wf.MessageBoxButtons.OK,
                                        wf.MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                HandleExeption(ex);
                ret = false;
            }

            return true;
        }
        /// <summary>
        /// Returns whether startup may go on, and sets isLabUser to whether a dongle was found and
        /// accepted. If no dongle initializes, f stays true and isLabUser is false, so the program
        /// still starts in customer mode. If a dongle is present but fails Check or lacks the album
        /// module, the matching message is shown and false is returned.
        /// </summary>
        private static bool CheckHasp(out bool isLabUser)
        {
            bool f = true;
            TelbeLia.HaspUtil.HaspCntl hasp = new TelbeLia.HaspUtil.HaspCntl();
            try
            {
                // The assignment is intended: the result of Initialize becomes isLabUser and also
                // picks the branch.
                if (isLabUser = hasp.Initialize())
                {
                    string msgInvalidHasp = string.Empty;
                    // Check must pass before the module test runs; when it fails, only the
                    // expiration message is kept.
                    if (f = hasp.Check())
                    {
                        if (!(f = hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.AlbumMakerModule)))
                        {
                            msgInvalidHasp = "Your Hasp is not valid.\r\nYour license does not support Album Maker.";
                        }
                    }
                    else
                    {
                        msgInvalidHasp = "Your Hasp is not valid.\r\nCheck your Hasp expiration date.";
                    }
                    if (f) isLabUser = true;
                    if (!f)
                    {
                        if (!string.IsNullOrEmpty(msgInvalidHasp))
                            wf.MessageBox.Show(msgInvalidHasp,
                                                Path.GetFileName(wf.Application.ExecutablePath),
                                                wf.MessageBoxButtons.OK,
                                                wf.MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    isLabUser = false;
                }
            }
            catch (Exception ex)
            {
                // An exception from the dongle library blocks startup and clears lab mode.
                HandleExeption(ex);
                f = false;
                isLabUser = false;
            }
            return f;
        }
        
        /// <summary>
        /// Startup sequence: dongle, single-instance mutex, configuration, optional SDK init,
        /// splash screen, texts, main form, text control setup, then the message loop. The process
        /// is killed at the end on every path, including a rejected dongle.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            bool isLabUser = false;
            // The editor shows its messages; they stay hidden for the API (ObdeVan), the default.
            CultureSupport.HideMessageBox = false;
            
            if (CheckHasp(out isLabUser))
            {
                bool tryAgain;
                System.Threading.Mutex sing = null;
                try
                {
                    // tryAgain is true only when this call created the named mutex and so owns it.
                    // If false, another instance holds it.
                    sing = new System.Threading.Mutex(true, "AlbumMaker", out tryAgain);
                    if (!tryAgain)
                    {
                        // Gives an instance that is still closing up to three more tries, 2
                        // seconds apart, before reporting that the app is already running.
                        for (int j = 0; j < 3; j++)
                        {
                            sing.Close();
                            System.Threading.Thread.Sleep(2000);
                            sing = new System.Threading.Mutex(true, "AlbumMaker", out tryAgain);
                            if (tryAgain) break;
                        }
                    }
                    if (tryAgain)
                    {
                        bool f = true;

                        // f carries the result of each setup step. A failed step skips the later
                        // f-guarded steps, but the splash screen and the form are still created.
                        CommonData cd = new CommonData();

                        // Initialize the configuration data
                        if (f)
                        {
                            f = cd.InitializeCommonCofig(isLabUser);
                        }

                        if (f)
                        {
                            if (cd.LocalConfig.SdkWorkflow)
                            {
                                // The SDK counts as ready only when Init returns exactly 1; any
                                // other value shows the error and sets f to false.
                                if (!(f = (cd.SDKWrapper.Init() == 1)))
                                {
                                    wf.MessageBox.Show("\n\nExternal SDK component initialization error\n\n",
                                                        Path.GetFileName(wf.Application.ExecutablePath),
                                                        wf.MessageBoxButtons.OK,
                                                        wf.MessageBoxIcon.Hand);
                                }
                            }
                        }

                        #region Splash screen
                        Bitmap _splashScreenImage = null;
                        // The first SplashScreen.* file in the resources folder that loads is
                        // used. A file that throws is skipped, and if none loads no splash is
                        // shown.
                        string[] splashScreenFiles = Directory.GetFiles(cd.ResourcesFolder, "SplashScreen.*");
                        if (splashScreenFiles.Length > 0)
                        {
                            for (int i = 0; i < splashScreenFiles.Length; i++)
                            {
                                try
                                {
                                    _splashScreenImage = AlbumOrderLoader.LoadImage(splashScreenFiles[i]);
                                }
                                catch 
                                {
                                    _splashScreenImage = null;
                                }
                                if (_splashScreenImage != null) break;
                            }
                        }
                        bool showSplashScreen = false;
                        if (showSplashScreen = _splashScreenImage != null)
                        {
                            SplashScreenCtrl.ShowSplashScreenCtrl(_splashScreenImage);
                        }
                        #endregion

                        // Texts must be loaded before the form is built, because the form's
                        // constructor and handlers read ApplicationTexts.
                        MPRAppTexts.Init(cd.ConfigData.LangFolder, cd.Lang);
                        wf.Application.AddMessageFilter(new TestMessageFilter());
                        MainForm mainForm = new MainForm(cd);
                        // Client-server mode is on when a lab user has the client module, or when
                        // any user has the server module. The && binds tighter than ||, so the
                        // server module alone is enough.
                        mainForm.CommonData.ClientServer = ((mainForm.CommonData.IsLabUser && mainForm.CommonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ClientModule)) || mainForm.CommonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule));
                        if (showSplashScreen)
                        {
                            // The splash is hidden once the form is first shown. Errors while
                            // hiding it are ignored so they cannot stop startup.
                            mainForm.Shown += delegate(object sender, EventArgs e)
                            {
                                try
                                {
                                    SplashScreenCtrl.HideSplashScreenCtrl();
                                }
                                catch { }
                            };
                        }
                        // The text control DLL is set up before the message loop and torn down
                        // only after Run returns, so it outlives the form.
                        TB.DllTextCtrlInitialize();
                        wf.Application.EnableVisualStyles();
                        wf.Application.Run(mainForm);
                        TB.DllTextCtrlDestroy();
                    }
                    else
                    {
                        wf.MessageBox.Show("\n\nThe application is already running.\n\n",
                                            Path.GetFileName(wf.Application.ExecutablePath),
                                            wf.MessageBoxButtons.OK,
                                            wf.MessageBoxIcon.Hand);
                    }
                }
                catch (Exception ex)
                {
                    HandleExeption(ex);
                }
                finally
                {
                    // Closing releases this instance's hold on the mutex so a later start can
                    // create it.
                    if (sing != null)
                    {
                        sing.Close();
                    }
                }
            }
            try
            {
                // Ends the process outright after the form closes or after any failed step, so
                // nothing left running keeps it alive.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
               string s = ex.Message;
               GeneralUtils.OnException(ex);
            }
        }
        #endregion

        #region Private Routines

        /// <summary>
        /// Rebuilds the usage records of one page. Every entry for pageIndex is removed from each
        /// image's Used list, then added back once per use found in the page's template. Example:
        /// an image placed twice on page 3 ends with two 3s in Used. The image list then shows an
        /// image as used if any page uses it.
        /// </summary>
        public void SetAlbumPagesImageUsage(int pageIndex)
        {
            int times;
            Dictionary<string, int> imagesUsage = new Dictionary<string, int>();
            CollecteTemplateImages(((PageData)m_commonData.PagesData[pageIndex]).TemplateFileSingle, imagesUsage);
            foreach (AlbumPicFileData picData in m_commonData.AlbumData.Files)
            {
                while (picData.Used.Contains(pageIndex)) picData.Used.Remove(pageIndex);
                if (imagesUsage.TryGetValue(picData.Name, out times))
                {
                    for (int j = 0; j < times; j++) picData.Used.Add(pageIndex);
                }
                listViewImages.SetUsed(m_commonData.AlbumData.Files.IndexOf(picData), picData.Used.Count > 0);
            }
            listViewImages.Refresh();
        }

        /// <summary>
        /// Checks that the files a page refers to still exist, and repairs the page when they do
        /// not. A missing background is replaced by white, and a missing picture has its file name
        /// cleared. Image usage is then recounted so the list matches the repaired page.
        /// </summary>
        public void ValidateAlbumPage(int pageIndex)
        {
            string fullPath = string.Empty;
            TemplateFileSingle template = ((PageData)m_commonData.PagesData[pageIndex]).TemplateFileSingle;
            // Order pictures are looked up in <BaseFolder>/<order number>/Pictures.
            string orderFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number);
            string picturesFolder = Path.Combine(orderFolder, "Pictures");

            if (template.BgElement.Type == BgFileElement.BgType.Picture)
            {
                // Lab users search the hi-res background folder and customers the configured
                // background folder; the order's Pictures folder is tried second.
                string backgroundFolder = m_commonData.IsLabUser ? m_commonData.BackgroundHiresFolder : m_commonData.ConfigData.BackgroundFolder;
                bool found = GeneralUtils.FindFirstBackgoundFile(backgroundFolder, template.BgElement.BgPicture, ref fullPath)
                             || GeneralUtils.FindFirstFile(picturesFolder, template.BgElement.BgPicture, ref fullPath);
                if (!found)
                {
                    // Both calls go through the actions manager, so the repair is applied like an
                    // ordinary page edit.
                    m_actionsManager.VerifyPageBackgrond(pageIndex);
                    m_actionsManager.ChangeOnePageBGBackColor(template.BgElement.GetBgItems(), pageIndex, Color.White, false);
                }
            }
            else if (template.BgElement.Type == BgFileElement.BgType.Multiple)
            {
                // For a multi-part background, each picture item is checked by itself, and only
                // the missing ones turn white.
                BgFileElement.MultipleBgItem[] items = template.BgElement.GetBgItems();
                foreach (BgFileElement.MultipleBgItem item in items)
                {
                    PicInstance bgPic = item.Template as PicInstance;
                    if (bgPic == null) continue;

                    string bgFile = bgPic.FileName;
                    if (string.IsNullOrEmpty(bgFile)) continue;

                    string backgroundFolder = m_commonData.IsLabUser ? m_commonData.BackgroundHiresFolder : m_commonData.ConfigData.BackgroundFolder;
                    if (GeneralUtils.FindFirstBackgoundFile(backgroundFolder, bgFile, ref fullPath)) continue;
                    if (GeneralUtils.FindFirstFile(picturesFolder, bgFile, ref fullPath)) continue;

                    m_actionsManager.ChangeOnePageBGBackColor(new BgFileElement.MultipleBgItem[] { item }, pageIndex, Color.White, false);
                }
            }

            foreach (TmplFileElement element in template.Elements)
            {
                PicInstance pic = element as PicInstance;
                if (pic == null || string.IsNullOrEmpty(pic.FileName)) continue;
                // NonPrintableArea.jpg is skipped here and is never looked up in the Pictures
                // folder (case-insensitive match).
                if (string.Compare(pic.FileName, "NonPrintableArea.jpg", true, System.Globalization.CultureInfo.InvariantCulture) == 0) continue;

                if (!GeneralUtils.FindFirstFile(picturesFolder, pic.FileName, ref fullPath))
                {
                    // Clearing the name leaves the frame in place but empty, and the usage recount
                    // below then no longer counts that image for this page.
                    pic.FileName = string.Empty;
                }
            }

            SetAlbumPagesImageUsage(pageIndex);
        }

        // callUndo - when TRUE will perform Undo, otherwise Redo
        private void UndoRedoRoutine(bool callUndo)
        {
            // On an album cover with an external cover, both buttons are disabled and nothing is
            // undone.
            if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1)
                && GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
            {
                btnUndo.Enabled = false;
                btnRedo.Enabled = false;
                return;
            }

            PageData pageData = (PageData)m_commonData.PagesData[m_commonData.Page1];
            // Undo and redo act on the page history of the displayed page (Page1) only.
            if (callUndo ? pageData.CanUndo() : pageData.CanRedo())
            {
                if (callUndo) pageData.Undo(); else pageData.Redo();
                // A restored state may point to files removed since, so the page is validated
                // again before it is drawn, which also recounts image usage.
                ValidateAlbumPage(m_commonData.Page1);
                UpdatePageSample(m_commonData.Page1);
                // Selections referred to elements of the earlier state, so they are dropped before
                // repainting.
                m_mouseUtils.ClearSelected();
                picDisplayedPage1.Invalidate();
                btnUndo.Enabled = pageData.CanUndo();
                btnRedo.Enabled = pageData.CanRedo();
            }
        }

        private void Undo()
        {
            UndoRedoRoutine(true);
        }
        private void Redo()
        {
            UndoRedoRoutine(false);
        }
        protected bool InitGUIResolution()
        {
            // The page display area is the image panel minus the page margin on each axis. The
            // page drawing is sized to fit within it.
            m_commonData.DisplayMaxW = this.panelDisplayedImage.Width - PaintUtils.PANEL_PAGE_MARGIN;
            m_commonData.DisplayMaxH = this.panelDisplayedImage.Height - PaintUtils.PANEL_PAGE_MARGIN;

            return true;
        }
        private void ShowBGWhileWait()
        {
            // Shows PanelBG.jpg from the startup folder, scaled to the panel, while slower work
            // runs.
            string path = CrossPlatform.OsUtils.ApplicationStartup + CrossPlatform.OsUtils.DirSepStr + "PanelBG.jpg";
            m_commonData.PaintUtils.SetPropImagePathInPictureBox(path, picDisplayedPage1, true, panelDisplayedImage.Width, panelDisplayedImage.Height);
            this.picDisplayedPage1.Refresh();
            this.picDisplayedPage1.Visible = true;
            // Centers the picture box in the panel. Example: panel width 800 and box width 600
            // give Left = 100.
            this.picDisplayedPage1.Left = (panelDisplayedImage.Width - picDisplayedPage1.Width) / 2;
            this.picDisplayedPage1.Top = (panelDisplayedImage.Height - picDisplayedPage1.Height) / 2;
            this.panelDisplayedImage.Refresh();
            this.Refresh();
        }
        /// <summary>
        /// Only matters in client-server mode, where the base folder is turned into a UNC path that
        /// other machines can reach. The converted path is written back even when conversion fails,
        /// and failure shows a message and returns false.
        /// </summary>
        private bool CheckForSharedFolder()
        {
            if (!m_commonData.ClientServer) return true;

            string path = m_commonData.LocalConfig.BaseFolder;
            bool converted = GeneralUtils.PathToUnc(ref path);
            m_commonData.LocalConfig.BaseFolder = path;

            if (!converted)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10178), ApplicationTexts.Global.Text(2));
                
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns whether an action can run on selected elements of the displayed page. If nothing
        /// is selected and the page has exactly one picture, that picture is selected and added to
        /// ClickedElements. With zero or several pictures, a message is shown and false is
        /// returned.
        /// </summary>
        private bool CheckElementSelection()
        {
            // Page1 is -1 when no page is displayed.
            if (m_commonData.Page1 == -1) return false;
            
            if (!GeneralUtils.HasSelectedElements(m_commonData.PageTemplate1))
            {
                int numPics = 0;
                TemplateFileSingle fs = m_commonData.PageTemplate1;
                PicInstance picInstanse = null;

                for (int i = 0; i < m_commonData.PageTemplate1.Elements.Count; i++)
                {
                    TmplFileElement element = (TmplFileElement)fs.Elements[i];
                    if (element.Type == TmplFileElement.ElTypes.Pic)
                    {
                        numPics++;
                        picInstanse = (PicInstance)element;
                    }
                }

                if (numPics == 1)
                {
                    picInstanse.Selected = true;
                    ClickedElements.Add(picInstanse);
                }
                else
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10172));
                    return false;
                }
            }
            return true;
        }
        #region Add/remove images
        /// <summary>
        /// Removes one image from the album. The actions manager takes it out of the pages and adds
        /// the changed page indexes to pageIndexes. The file goes through m_albumIo, copied items
        /// that refer to it are dropped, and its entry leaves Files and the image list. The entry
        /// is matched by file name, ignoring case. An empty or null name does nothing.
        /// </summary>
        public void RemoveImageFromAlbum(string image, ArrayList pageIndexes)
        {
            if (!string.IsNullOrEmpty(image))
            {
                m_actionsManager.RemoveImageFromAlbum(image, pageIndexes);
                m_albumIo.RemoveFile(image, true);
                m_mouseUtils.RemoveFromCopiedItems(image);
                int index = -1;
                image = Path.GetFileName(image);
                foreach (AlbumPicFileData picData in m_commonData.Files)
                {
                    if (string.Compare(image, picData.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        index = m_commonData.Files.IndexOf(picData);
                        break;
                    }
                }

                // index stays -1 when no entry matches, and then the list is left as it was.
                if (index >= 0 && index < m_commonData.Files.Count)
                {
                    m_commonData.Files.RemoveAt(index);
                    listViewImages.RemoveImage(index);
                    listViewImages.Refresh();
                }
            }
        }
        /// <summary>
        /// All removals share one list of changed pages, so each changed page is redrawn once all
        /// images are gone. The list is sorted so pages are redrawn in order behind a progress
        /// display. The displayed page is redrawn through UpdateDisplayedSample and the others
        /// through UpdateSample.
        /// </summary>
        public void RemoveImagesFromAlbum(List<string> images)
        {
            ArrayList pagesModified = new ArrayList();
            for (int i = 0; i < images.Count; i++) RemoveImageFromAlbum(images[i], pagesModified);
            if (pagesModified.Count > 0)
            {
                pagesModified.Sort();
                ProgressManager pm = new ProgressManager();
                pm.InitProgressDisplay(this, 0, pagesModified.Count, 1, ApplicationTexts.Global.Text(10293), !ApplicationTexts.Global.RightToLeft);
                for (int i = 0; i < pagesModified.Count; i++)
                {
                    pm.UpdateProgress();
                    TemplateFileSingle t = m_commonData.PageTemplate((int)pagesModified[i]);
                    if (object.ReferenceEquals(m_commonData.PageTemplate1, t)) UpdateDisplayedSample();
                    else UpdateSample((int)pagesModified[i], t);
                }
                pm.CleanProgressDisplay();
                Refresh();
            }
        }
        /// <summary>
        /// imagesToRemove holds positions in the image list. If any of them is marked used, the
        /// user must confirm, and No cancels everything. Paths are read before any removal, since
        /// removing shifts the positions, and are then removed in descending string order.
        /// </summary>
        private void RemoveImages(ArrayList imagesToRemove)
        {
            bool used = false;
            for (int i = 0; i < imagesToRemove.Count; i++)
            {
                if (used = listViewImages.GetUsedAt((int)imagesToRemove[i]))
                {
                    break;
                }
            }
            if (used)
            {
                if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10023), ApplicationTexts.Global.Text(3), wf.MessageBoxButtons.YesNo) == wf.DialogResult.No)
                {
                    return;
                }
            }
            List<string> images = new List<string>();
            for (int i = 0; i < imagesToRemove.Count; i++) images.Add(listViewImages.GetImagePath((int)imagesToRemove[i]));
            images.Sort(delegate(string a, string b) { return b.CompareTo(a); });
            RemoveImagesFromAlbum(images);
        }
        #endregion
        #region Page ordering
        /// <summary>
        /// Swaps the displayed page with the one before it. Example: Page1 = 4 swaps pages 4 and 3,
        /// and page 3 becomes displayed and selected. Nothing happens on page 0, when the two page
        /// types differ (a message is shown), or when the swap in m_albumIo fails.
        /// </summary>
        private void MoveBackwards()
        {
            int left = m_commonData.Page1;
            int right = m_commonData.Page1 - 1;
            if (right < 0) return;

            AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(m_commonData, left);
            AlbumPageType nextAlbumPageType = GeneralUtils.GetAlbumPageType(m_commonData, right);

            if (albumPageType != nextAlbumPageType)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10153), ApplicationTexts.Global.Text(2));
                return;
            }

            if (!m_albumIo.SwitchAlbumPages(left, right))
            {
                return;
            }

            // Usage records point to page indexes, so they must be swapped along with the pages.
            SwitchImageUsage(left, right);

            // Both thumbnails are fetched again because each slot now holds the other page.
            Image pageImageLeft = GetPageImage(left, false);
            Image pageImageRigth = GetPageImage(right, false);

            listViewAlbumPages.ReloadImage(left, pageImageLeft);
            listViewAlbumPages.ReloadImage(right, pageImageRigth);

            listViewAlbumPages.SetImageSelected(left, false);

            listViewAlbumPages.Refresh();

            // Page1 moves with the page, so the page the user was editing stays selected and in
            // view.
            m_commonData.Page1 = right;

            listViewAlbumPages.SelectAll(false);
            listViewAlbumPages.SetImageSelected(m_commonData.Page1, true);
            listViewAlbumPages.ScrollItemToView(m_commonData.Page1);
            lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1);
        }
        /// <summary>
        /// Mirror of MoveBackwards: swaps the displayed page with the next one. Nothing happens on
        /// the last page, when the page types differ, or when the swap fails.
        /// </summary>
        private void MoveForward()
        {
            int left = m_commonData.Page1;
            int right = m_commonData.Page1 + 1;
            if (!(right < m_commonData.PagesData.Count)) return;
    
            AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(m_commonData, left);
            AlbumPageType nextAlbumPageType = GeneralUtils.GetAlbumPageType(m_commonData, right);
                
            if (albumPageType != nextAlbumPageType)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10153), ApplicationTexts.Global.Text(2));
                return;
            }

            if (!m_albumIo.SwitchAlbumPages(left, right))
            {
                return;
            }

            SwitchImageUsage(left, right);

            Image pageImageLeft = GetPageImage(left, false);
            Image pageImageRigth = GetPageImage(right, false);
                


            listViewAlbumPages.ReloadImage(left, pageImageLeft);
            listViewAlbumPages.ReloadImage(right, pageImageRigth);
                
            listViewAlbumPages.SetImageSelected(left, false);
                
            listViewAlbumPages.Refresh();

            m_commonData.Page1 = right;
     
            listViewAlbumPages.SelectAll(false);
            listViewAlbumPages.SetImageSelected(m_commonData.Page1, true);
            listViewAlbumPages.ScrollItemToView(m_commonData.Page1);
            lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1);
        }
#endregion
#region Album pages list utilities
        /// <summary>
        /// Returns the page's cached image, creating it with CreateAlbumPage on first use. The
        /// changed flags are set only when a new image is built, not when the cache is hit. If
        /// creation fails, a message is shown, null is returned and the cache stays empty, so the
        /// next call tries again.
        /// </summary>
        public Image GetPageImage(int index, bool changed)
        {
            PageData pageData = (PageData)m_commonData.PagesData[index];
            if (pageData.m_image == null)
            {
                if (changed)
                {
                    pageData.m_changed = true;
                    pageData.m_sampleFileChanged = true;
                }
                if ((pageData.m_image = CreateAlbumPage(index)) == null)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137), ApplicationTexts.Global.Text(2));
                    return null;
                }
            }
            return pageData.m_image;
        }

        #endregion

        #region Close, Save and Open all display
        /// <summary>
        /// Closes whatever is displayed. For an album it clears mouse state and releases the order
        /// lock taken in OpenAlbum, then drops the order and album data. For a template set it
        /// drops the set. In both cases no page is displayed and the page list and tooltip are
        /// cleared.
        /// </summary>
        public void CloseDisplayedItem()
        {
            GC.Collect();
            if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                m_commonData.FileTemplateSet = null;
            }
            else if(m_commonData.DisplayType == DisplayTypes.Album)
            {
                m_mouseUtils.ClearAll();
                // The order number is read from AlbumData, so the release must come before
                // AlbumData is set to null.
                m_albumIo.ReleaseOrder(m_commonData.AlbumData.AlbumOrderData.OrderData.Number);
                m_commonData.AlbumOrderData = null;
                m_commonData.AlbumData = null;
            }
            m_commonData.Page1 = -1;
            if (m_commonData.PagesData != null) m_commonData.PagesData.Clear();
            Undisplay();
            toolTip.SetToolTip(lblPages, string.Empty);
        }

        /// <summary>
        /// Saves according to the display type: albums through SaveAlbum, template sets through
        /// SaveTemplateSet. With nothing displayed it does nothing.
        /// </summary>
        private void PromptToSave()
        {
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                SaveAlbum(true, true);
            }
            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                SaveTemplateSet();
            }
        }
        /// <summary>
        /// Opens an order in steps. Any open item is saved and closed first. A lab user's order
        /// must have an order ID, and the order must lock. Then pages are read, the template set is
        /// read, and the album is validated. If any step fails, the order and album data are
        /// cleared and the error text is shown. On success the album is shown and the tooltip, text
        /// direction and backup menu are set.
        /// </summary>
        public void OpenAlbum(AlbumOrderData orderData)
        {
            miBackupOrder.Enabled = false;
            if (!(m_commonData.DisplayType == DisplayTypes.None))
            {
                PromptToSave();
                CloseDisplayedItem();
            }

            pnlLeft.Enabled = pnlRight.Enabled = true;

            string orderNumber = orderData.OrderData.Number;

            // For lab users, ReadOrderID returning 0 means the order cannot be opened.
            if (m_commonData.IsLabUser && m_albumIo.ReadOrderID(orderNumber) == 0)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10169), ApplicationTexts.Global.Text(2));
                return;
            }

            // Locking makes the order exclusive; CloseDisplayedItem releases it.
            if (!m_albumIo.LockOrder(orderNumber))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(906), ApplicationTexts.Global.Text(2));
                return;
            }

            m_commonData.AlbumData = new AlbumCommonData();
            m_commonData.AlbumOrderData = orderData;
            this.Refresh();

            string message = string.Empty;
            this.Cursor = wf.Cursors.WaitCursor;

            // m_albumIo reads into this new AlbumCommonData, so it must be assigned before the
            // reads below.
            m_albumIo.AlbumData = m_commonData.AlbumData;

            if (!m_albumIo.ReadOrderPages(true, this, true))
            {
                m_commonData.AlbumOrderData = null;
                m_commonData.AlbumData = null;
                message = m_albumIo.LastError;
                if (!string.IsNullOrEmpty(message)) message += "\n\n";
                message += ApplicationTexts.Global.Text(10002);
                
                CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(2));
                m_albumIo.ReleaseOrder(orderNumber);
            }
            else if (!m_albumIo.ReadAlbumTemplateSet())
            {
                // The set name is copied before AlbumData is set to null, so the error text can
                // still show it.
                string templateSetName = m_commonData.AlbumData.AlbumTypeData.TemplateSetName;
                m_commonData.AlbumOrderData = null;
                m_commonData.AlbumData = null;
                message = m_albumIo.LastError;
                if (!string.IsNullOrEmpty(message)) message += "\n\n";
                message += ApplicationTexts.Global.Text(10162) + ": " + templateSetName;
                
                CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(2));
                m_albumIo.ReleaseOrder(orderNumber);
            }
            else if (!GeneralUtils.ValidateAlbum(m_commonData, ref message))
            {
                m_commonData.AlbumOrderData = null;
                m_commonData.AlbumData = null;
                if (!string.IsNullOrEmpty(message)) message += "\n\n";
                message += ApplicationTexts.Global.Text(10219);

                CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(2));
                m_albumIo.ReleaseOrder(orderNumber);
            }
            else
            {
                m_commonData.FileTemplateSet = null;
                if (!m_commonData.IsLabUser)
                {
                    // A customer's orders take the customer's own number. A lab user takes the
                    // number from the order's User.ini, or an empty number if that file is missing
                    // or cannot be read.
                    m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number;
                }
                else
                {
                    string path = m_commonData.LocalConfig.BaseFolder + CrossPlatform.OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + CrossPlatform.OsUtils.DirSepStr + "User.ini";
                    if (File.Exists(path) && ContactDetailsFile.ReadContactData(path, m_commonData.CustomerData, true))
                    {
                        m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number;
                    }
                    else
                    {
                        m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number = string.Empty;
                    }
                }


                // always full size
                m_commonData.Zoom = -1;
                // With Zoom at -1 the page is fit to the panel, so scroll bars are turned off.
                panelDisplayedImage.AutoScroll = m_commonData.Zoom > 0;

                #region Cover details
                _coverColor = m_commonData.AlbumData.AlbumOrderData.CoverColor;
                _coverMaterial = m_commonData.AlbumData.AlbumOrderData.CoverMaterial;
                #endregion


                DisplayAlbum();
                SetAlbumPagesTooltip();
                // The argument is true when the UI's text direction differs from the album type's
                // direction.
                InitRightToLeftTooltips(!(ApplicationTexts.Global.RightToLeft == m_commonData.AlbumData.AlbumTypeData.RightToLeft));
                this.Cursor = wf.Cursors.Default;
                // Backup is offered only when the order has at least one image file.
                miBackupOrder.Enabled = !(m_commonData.Files == null);
                if (miBackupOrder.Enabled) miBackupOrder.Enabled = m_commonData.Files.Count > 0;
            }
            this.Cursor = wf.Cursors.Default;
        }
        #endregion
        #region Mapping utilities
        /// <summary>
        /// Builds the page-count tooltip: minimum and maximum page counts from the album type, then
        /// the basic and added price lines. The price lines are added only when a price is found
        /// for this album and customer and prices are not hidden.
        /// </summary>
        public void SetAlbumPagesTooltip()
        {
            AlbumPriceData aPrice = OrderPriceData.GetAlbumPriceData(m_commonData.Prices, m_commonData.AlbumOrderData.PhysicalAlbumName, m_commonData.CustomerData.Number);
            string toolTip = "";

            toolTip = ApplicationTexts.Global.Text(10442) + ":" + m_commonData.AlbumData.AlbumTypeData.MinPageCount.ToString() + "\r\n";
            toolTip += ApplicationTexts.Global.Text(10443) + ":" + m_commonData.AlbumData.AlbumTypeData.MaxPageCount.ToString() + "\r\n";
            if (aPrice != null && !m_commonData.LocalConfig.HidePrice)
            {
                toolTip += ApplicationTexts.Global.Text(10444) + ":" + m_commonData.GetPriceWithCurrency(aPrice.BasicPrice) + " " +
                            ApplicationTexts.Global.Text(10446) + " " + aPrice.BasicPageCount.ToString() + " " + ApplicationTexts.Global.Text(10447) + "\r\n";

                toolTip += ApplicationTexts.Global.Text(10445) + ":" + m_commonData.GetPriceWithCurrency(aPrice.AddPrice) + " " +
                            ApplicationTexts.Global.Text(10446) + " " + aPrice.AddPageCount.ToString() + " " + ApplicationTexts.Global.Text(10448);
            }

            this.toolTip.SetToolTip(this.lblPages, toolTip); 
        }

        /// <summary>
        /// Counts how often each file name appears in a template, adding to imagesUsage. A single
        /// background picture counts only if it is not in the background folder, so stock
        /// backgrounds are not listed as order images. Picture items of a multi-part background and
        /// picture elements always count. Example: one picture element plus the same file as a
        /// background item gives that name a count of 2.
        /// </summary>
        public bool CollecteTemplateImages(TemplateFileSingle templateFileSingle, Dictionary<string, int> imagesUsage)
        {
            string path = string.Empty;
            int times = 0;

            if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture)
            {
                if (!string.IsNullOrEmpty(templateFileSingle.BgElement.BgPicture))
                {
                    string fullPath = string.Empty;
                    if (!GeneralUtils.FindFirstBackgoundFile(m_commonData.IsLabUser ? m_commonData.BackgroundHiresFolder: m_commonData.ConfigData.BackgroundFolder, 
                                                                  path = templateFileSingle.BgElement.BgPicture, 
                                                                  ref fullPath))
                    {
                        // Missing names start at 1, and names already present are raised by one.
                        if (imagesUsage.TryGetValue(path, out times))
                            imagesUsage[path] = ++times;
                        else
                            imagesUsage.Add(path, 1);
                    }
                }
            }
            else if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
            {
                BgFileElement.MultipleBgItem[] items = templateFileSingle.BgElement.GetBgItems();
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].Template != null && items[i].Template is PicInstance)
                    {
                        if (!string.IsNullOrEmpty(path = (items[i].Template as PicInstance).FileName))
                        {
                            if (imagesUsage.TryGetValue(path, out times))
                                imagesUsage[path] = ++times;
                            else
                                imagesUsage.Add(path, 1);
                        }
                    }
                }
            }
            
            // Elements with an empty file name are empty frames and are not counted.
            foreach (TmplFileElement pe in templateFileSingle.Elements)
            {
                if (pe is PicInstance && !string.IsNullOrEmpty(path = (pe as PicInstance).FileName))
                {
                    if (imagesUsage.TryGetValue(path, out times))
                        imagesUsage[path] = ++times;
                    else
                        imagesUsage.Add(path, 1);
                }
            }

            return true;
        }
        /// <summary>
        /// Takes up to times entries for pageIndex out of one image's usage list and updates its
        /// used mark. Unlike RemoveImageFromAlbum, the name must match exactly, including case. An
        /// empty name, or a name not in Files, changes nothing.
        /// </summary>
        public void RemoveImageUsage(string imageFileName, int times, int pageIndex)
        {
            if (imageFileName == "") return;
            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                AlbumPicFileData albumPicFileData = (AlbumPicFileData)m_commonData.Files[i];
                if (albumPicFileData.Name == imageFileName)
                {
                    // Each Remove takes out one entry, so removing fewer times than the image
                    // appears on the page leaves it marked used on that page.
                    for (int j = 0; j < times; j++) albumPicFileData.Used.Remove(pageIndex);
                    listViewImages.SetUsed(i, albumPicFileData.Used.Count > 0);
                    listViewImages.Refresh();
                    return;
                }
            }
        }
        #endregion
        #endregion
    }
}
