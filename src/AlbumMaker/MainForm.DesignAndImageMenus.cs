/*
 * Handles the main window's menu commands and the add-page button for the album editor, mostly by
 * forwarding to shared helpers: m_mouseUtils for selection work, m_actionsManager and GeneralUtils
 * for page changes, and m_commonData for the open album, its page templates and configuration.
 * Most page edits call PageData1.AddUndo before changing the current page, then call
 * UpdateDisplayedSample or UpdatePageSample afterwards so the view is redrawn. Picture corrections
 * and 90-degree rotations rewrite the picture files in the order's folders, reload the thumbnail
 * list and redraw every page listed in the picture's Used collection. The background menu is
 * rebuilt each time the Design menu opens. Its popups store the targeted background parts in
 * m_bgItems and m_bgLayout, which the background click handlers then act on.
 */
namespace AlbumMaker
{
	#region namespaces

	using System;
	using System.IO;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Globalization;
	using System.Drawing.Design;
	using System.Resources;
	using System.Data.SqlClient;
	using TelbeLia;
	using TelbeLia.Files;
	using TelbeLia.Objects;
	using TelbeLia.Utilities;
	using static TelbeLia.Utilities.ApplicationTexts;
	using AlbumMaker.Dialogs;
	using AlbumMaker.Utils;

	#endregion

	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
    #region Menu Events

        #region Format Events
        /// <summary>
        /// Vertical-middle alignment of the selected elements is delegated to m_mouseUtils.
        /// </summary>
        private void miFormatAlignMiddle_Click(object sender, System.EventArgs e)
		{
			m_mouseUtils.AlignMiddles();
        }

        private void miFormatAlignBottom_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AlignBottoms();
        }

        /// <summary>
        /// Does nothing when no element was clicked. An undo point is recorded before the order
        /// changes, so the reorder can be undone. After the clicked element moves to the top,
        /// BringToFrontReadonlyElemets is applied to the whole template, which keeps read-only
        /// elements above the element just moved, and the page sample is then redrawn.
        /// </summary>
        private void miFormatOrderToFront_Click(object sender, System.EventArgs e)
        {
            if (ClickedElement == null) return;
            m_commonData.PageData1.AddUndo();
            GeneralUtils.BringToFront(m_commonData.PageTemplate1, ClickedElement);
            GeneralUtils.BringToFrontReadonlyElemets(m_commonData.PageTemplate1);
            UpdateDisplayedSample();
        }

        /// <summary>
        /// Same sequence as bring-to-front (undo point, reorder, re-raise read-only elements,
        /// redraw), but the clicked element goes to the bottom of the stacking order.
        /// </summary>
        private void miFormatOrderToBack_Click(object sender, System.EventArgs e)
        {
            if (ClickedElement == null) return;
            m_commonData.PageData1.AddUndo();
            GeneralUtils.SendToBack(m_commonData.PageTemplate1, ClickedElement);
            GeneralUtils.BringToFrontReadonlyElemets(m_commonData.PageTemplate1);
            UpdateDisplayedSample();
        }

        /// <summary>
        /// Moves the clicked element one step up, using the same undo, re-raise and redraw sequence
        /// as the other ordering commands.
        /// </summary>
        private void miFormatOrderForward_Click(object sender, System.EventArgs e)
        {
            if (ClickedElement == null) return;
            m_commonData.PageData1.AddUndo();
            GeneralUtils.MoveForward(m_commonData.PageTemplate1, ClickedElement);
            GeneralUtils.BringToFrontReadonlyElemets(m_commonData.PageTemplate1);
            UpdateDisplayedSample();
        }
        /// <summary>
        /// Moves the clicked element one step down, using the same undo, re-raise and redraw
        /// sequence as the other ordering commands.
        /// </summary>
        private void miFormatOrderBack_Click(object sender, System.EventArgs e)
        {
            if (ClickedElement == null) return;
            m_commonData.PageData1.AddUndo();
            GeneralUtils.MoveBackward(m_commonData.PageTemplate1, ClickedElement);
            GeneralUtils.BringToFrontReadonlyElemets(m_commonData.PageTemplate1);
            UpdateDisplayedSample();
        }
        #region Rotate events
        /// <summary>
        /// Rotation by 90 degrees is handled by Rotate; false selects the left direction and true
        /// the right.
        /// </summary>
        public void miFormatRotateLeft_Click(object sender, System.EventArgs e)
        {
            Rotate(false);
        }

        public void miFormatRotateRight_Click(object sender, System.EventArgs e)
        {
            Rotate(true);
        }

        /// <summary>
        /// The small-step commands pass a fixed step of 5 to ChangeRotate, and the sign of the step
        /// gives the direction; the 90-degree commands above use Rotate instead.
        /// </summary>
        private void miFormatRotateRightSmall_Click(object sender, System.EventArgs e)
        {
            m_actionsManager.ChangeRotate(false, 5);
        }

        private void miFormatRotateLeftSmall_Click(object sender, System.EventArgs e)
        {
            m_actionsManager.ChangeRotate(false, -5);
        }
        #endregion
        #region RotatePicture() and RotatePictures() calls
        /// <summary>
        /// Selected thumbnails hold integer indexes into AlbumData.Files. Returns true as soon as
        /// any selected picture has more than one entry in its Used list, which
        /// RotateSelectedImages90 uses to warn that rotating the file affects every placement; an
        /// empty selection returns false.
        /// </summary>
        private bool SelectedImagesAppearMoreThanOnce()
        {
            for (int i = 0; i < listViewImages.SelectedItems.Count; i++)
            {
                int index = (int)listViewImages.SelectedItems[i];
                AlbumPicFileData af = (AlbumPicFileData)m_commonData.AlbumData.Files[index];
                if (af.Used.Count > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive, culture-invariant search of the album files by name. It returns the
        /// first match, so with entries 'A.jpg' then 'a.jpg' the earlier one wins, and it returns
        /// null when nothing matches.
        /// </summary>
        private AlbumPicFileData FindAlbumPicFileDataByName(string pictureName)
        {
            AlbumPicFileData foundAlbumPicFileData = null;
            foreach (AlbumPicFileData ad in m_commonData.AlbumData.Files)
            {
                if (String.Compare(pictureName, ad.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    foundAlbumPicFileData = ad;
                    break;
                }
            }

            return foundAlbumPicFileData;
        }
        /// <summary>
        /// Shared driver for colour correction and red-eye removal. The full-size picture is loaded
        /// from the order's pictures folder and passed to the correction delegate. A null result
        /// means no new bitmap and no file is written. Otherwise the corrected bitmap overwrites
        /// the picture and a new thumbnail is written to the thumbs folder, both limited to
        /// MaxImgSize and saved with the configured JPEG compression; then the thumbnail list and
        /// every page using the picture are refreshed.
        /// </summary>
        private void RunImageCorrection(string pictureName, ImageCorrectionRotine imageCorrectionRotine)
        {
            try
            {
                // A name not found in AlbumData.Files leaves everything untouched.
                AlbumPicFileData foundAlbumPicFileData = null;
                if ((foundAlbumPicFileData = FindAlbumPicFileDataByName(pictureName)) != null)
                {
                    // Get the picture as an image
                    string pictureFileNameForThumb = Path.Combine(FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), pictureName);
                    string pictureFileNameForPicture = Path.Combine(FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), pictureName);
                    Bitmap newImage = null;
                    using (Bitmap imageToCorrect = AlbumOrderLoader.LoadImage(pictureFileNameForPicture))
                    if ((newImage = imageCorrectionRotine(imageToCorrect)) != null)
                    {
                        // The source bitmap is released before the corrected one is written to the
                        // same path.
                        imageToCorrect.Dispose();
                        AlbumMakerIO.SaveAlbumPicture(newImage, pictureFileNameForPicture, pictureFileNameForPicture, pictureFileNameForThumb, m_commonData.LocalConfig.MaxImgSize, m_commonData.LocalConfig.MaxImgSize, (int)m_commonData.ConfigData.SentPicJpgCompression);
                        // The file entry's position in AlbumData.Files is used as its thumbnail
                        // index, the same mapping the selection code in this class relies on.
                        listViewImages.ReloadImage(m_commonData.AlbumData.Files.IndexOf(foundAlbumPicFileData), newImage);
                        listViewImages.Refresh();
                        // Update all the pages where this image is used
                        for (int i = 0; i < foundAlbumPicFileData.Used.Count; i++)
                        {                                
                            // Each Used entry is a page number, so a picture placed on pages 1 and
                            // 4 triggers two page redraws.
                            UpdatePageSample((int)foundAlbumPicFileData.Used[i]);
                        }

                        // The corrected bitmap is disposed only after the file was saved, the
                        // thumbnail reloaded and the pages redrawn.
                        newImage.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading, correcting or saving is passed to
                // GeneralUtils.OnException instead of propagating to the menu handler.
                GeneralUtils.OnException(ex);
            }
        }

        /// <summary>
        /// Colour correction by name goes through RunImageCorrection with
        /// GeneralUtils.RunImageColorCorrection as the correction step.
        /// </summary>
        public void CorrectImageColors(string pictureName)
        {
            RunImageCorrection(pictureName, GeneralUtils.RunImageColorCorrection);
        }
        public void FixRedEye(string pictureName)
        {
            RunImageCorrection(pictureName, GeneralUtils.RunFixRedEye);
        }

        /// <summary>
        /// Works on the picture selected on the page, and only when IsImageSelected reports one,
        /// writing its name into pictureName. Refresh repaints the window before the wait cursor is
        /// shown and the correction runs on the UI thread.
        /// </summary>
        public void FixRedEye()
        {
            string pictureName = String.Empty;
            if (m_mouseUtils.IsImageSelected(ref pictureName))
            {
                Refresh();
                Application.UseWaitCursor = true;
                FixRedEye(pictureName);
                Application.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Works on the thumbnail list instead of the page and acts only when exactly one thumbnail
        /// is selected. The selected item is an index into AlbumData.Files, and that entry's Name
        /// is corrected.
        /// </summary>
        public void FixRedEyeOnAlbumPicture()
        {
            if (listViewImages.SelectedItems.Count == 1)
            {
                AlbumPicFileData foundAlbumPicFileData = (AlbumPicFileData)m_commonData.AlbumData.Files[(int)listViewImages.SelectedItems[0]];
                Refresh();
                Application.UseWaitCursor = true;
                FixRedEye(foundAlbumPicFileData.Name);
                Application.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Colour-correction counterpart of FixRedEye(), with the same selection rule and cursor
        /// handling.
        /// </summary>
        public void CorrectImageColors()
        {
            string pictureName = String.Empty;
            if (m_mouseUtils.IsImageSelected(ref pictureName))
            {
                Refresh();
                Application.UseWaitCursor = true;
                CorrectImageColors(pictureName);
                Application.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Colour-correction counterpart of FixRedEyeOnAlbumPicture; it does nothing when zero or
        /// several thumbnails are selected.
        /// </summary>
        public void CorrectImageColorsOnAlbumPicture()
        {
            if (listViewImages.SelectedItems.Count == 1)
            {
                AlbumPicFileData foundAlbumPicFileData = (AlbumPicFileData)m_commonData.AlbumData.Files[(int)listViewImages.SelectedItems[0]];
                Refresh();
                Application.UseWaitCursor = true;
                CorrectImageColors(foundAlbumPicFileData.Name);
                Application.UseWaitCursor = false;
            }
        }
        /// <summary>
        /// Rotates every selected album picture by 90 degrees in the direction given by rotate.
        /// When any of them is placed more than once, the user is asked first and answering No
        /// cancels the whole operation. Each picture file is rotated on disk and the in-memory file
        /// data is rotated. Zoom and pan are cleared on every page using the picture, and affected
        /// page numbers are collected without duplicates. At the end each affected page is checked
        /// and redrawn once, even when several rotated pictures share it.
        /// </summary>
        public void RotateSelectedImages90(int rotate)
        {
            if (SelectedImagesAppearMoreThanOnce())
            {
                string message = TelbeLia.Utilities.ApplicationTexts.Global.Text(10294); // Other instances of this image will also be rotated 90 degrees
                if (CultureSupport.ShowMessageBox(message, TelbeLia.Utilities.ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }
            Application.UseWaitCursor = true;
            // The order number and base folder locate the picture files on disk for every rotation
            // in the loop.
            string orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
            string baseFolder = m_commonData.LocalConfig.BaseFolder;

            // Create the updated pages list
            ArrayList updatedPages = new ArrayList();

            // Rotate each picture in turn
            for (int i = 0; i < listViewImages.SelectedItems.Count; i++)
            {
                // Get the index for the album picture
                int pictureIndex = (int)listViewImages.SelectedItems[i];
                AlbumPicFileData pictureToRotate = (AlbumPicFileData)m_commonData.AlbumData.Files[pictureIndex];

                // Rotate the picture              
                System.Drawing.Image previewOnlyImage = GeneralUtils.RotateAlbumImage(baseFolder, orderNumber, pictureToRotate.Name, rotate, (int)m_commonData.ConfigData.SentPicJpgCompression);

                // Show the updated image
                pictureToRotate.Rotate90(rotate);

                // Clear the Zoom/pan because it is not right anymore
                for (int j = 0; j < pictureToRotate.Used.Count; j++)
                {
                    int pageNumber = (int)pictureToRotate.Used[j];
                    // Zoom and pan are reset only for this picture's placement on the page, found
                    // by its name.
                    GeneralUtils.ClearImageRotationFromPage(m_commonData, pictureToRotate.Name, pageNumber);

                    // Save the page number so we only run thru it once
                    bool found = false;
                    // Example: picture A used on pages 2 and 5 and picture B used on page 5 leave
                    // updatedPages as 2, 5, so page 5 is redrawn once.
                    for (int x = 0; x < updatedPages.Count; x++)
                    {
                        if ((int)updatedPages[x] == pageNumber) {found = true; break;}
                    }
                    if (!found) updatedPages.Add(pageNumber);
                }
                
                // The preview returned by RotateAlbumImage replaces the thumbnail; the list itself
                // is refreshed once after the loop.
                listViewImages.ReloadImage(pictureIndex, previewOnlyImage);
            }
            // IMPORTANT FOR THIS TO WORK WITH MULTIPLE ROTATIONS AND REFRESH
            listViewImages.Refresh();
            
            // Update the album pages
            for (int i = 0; i < updatedPages.Count; i++)
            {
                // When PageTemplate returns null for a page number, the print-resolution check is
                // skipped but the sample update still runs.
                TemplateFileSingle page = m_commonData.PageTemplate((int)updatedPages[i]);
                if (page != null)
                {
                    // Check if we need pictures to be high resolution for printing and warn
                    foreach (TmplFileElement obj in page.Elements)
                    {
                        // Every picture element on an affected page is re-checked through
                        // PaintUtils.CheckIfShouldWarnForPrint, not only the rotated one.
                        if (obj is PicInstance) m_commonData.PaintUtils.CheckIfShouldWarnForPrint(page, m_commonData, obj);
                    }
                }
                UpdatePageSample((int)updatedPages[i]);
            }
            Application.UseWaitCursor = false;
        }
        #endregion
        #endregion
        #region Design Events
        /// <summary>
        /// The background submenu depends on the current page, so it is rebuilt every time the
        /// Design menu opens, but only while that menu is enabled and visible.
        /// </summary>
        private void menuDesign_Popup(object sender, System.EventArgs e)
        {
            if (miDesign.Enabled && miDesign.Visible)
                BuildDesingBackgroundMenu();
        }

        #region Frame Events
        private void miDesignFramesSet_Click(object sender, System.EventArgs e)
        {
            // The Set commands for frames, masks and effects reuse the list view double-click
            // handlers with null arguments, so the menu and a double-click apply the selected item
            // the same way.
            listViewFrames_DoubleClick(null, null);
        }

        private void miDesignFramesRemove_Click(object sender, System.EventArgs e)
        {
            // The Remove commands do nothing unless CheckElementSelection passes; the removal
            // itself is done by ActionsManager on the selection.
            if (!CheckElementSelection()) return;
            ActionsManager.RemoveFrame();
        }
        #endregion
        #region Mask Events
        private void miDesignMasksSet_Click(object sender, System.EventArgs e)
        {
            listViewMasks_DoubleClick(null, null);
        }

        private void miDesignMasksRemove_Click(object sender, System.EventArgs e)
        {
            if (!CheckElementSelection()) return;
            ActionsManager.RemoveMask();
        }
        #endregion
        #region Effect Events
        private void miDesignEffectsSet_Click(object sender, System.EventArgs e)
        {
            listViewEffects_DoubleClick(null, null);
        }

        private void miDesignEffectsRemove_Click(object sender, System.EventArgs e)
        {
            if (!CheckElementSelection()) return;
            ActionsManager.RemoveEffect();
        }

        private void miDesignEffectsSetOpacity_Click(object sender, System.EventArgs e)
        {
            if (!CheckElementSelection())
                return;
            // Opacity is applied as the special effect EffectUtils.SPECIAL_OPACITY through the
            // toolbox helper, not through the effects list.
            m_toolBoxUtil.AddEffect(EffectUtils.SPECIAL_OPACITY);
        }

        private void miDesignEffectsRemoveOpacity_Click(object sender, System.EventArgs e)
        {
            // Reuses the remove-opacity button handler.
            btnRemoveElemOpacity_Click(null, null);
        }
        #endregion
        #region Background operations
        /// <summary>
        /// Records an undo point, then acts only when VerifyPageBackgrond accepts the current page.
        /// m_bgLayout and m_bgItems were captured when the background menu was built or opened. If
        /// the page's layout differs from the captured one, the captured layout (centre or
        /// left-right) is applied again and m_bgItems is refetched, so the colour goes to items
        /// that belong to the page's current background.
        /// </summary>
        public void SetBGColor(Color color, bool clearTemplate)
        {
            m_commonData.PageData1.AddUndo();
            if (m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
            {
                if (m_bgLayout != m_commonData.PageTemplate1.BgElement.Layout)
                {
                    if (m_bgLayout == BgFileElement.MultipleBgLayout.Center)
                        m_actionsManager.ChangeOnePage_SetCenterLayout(m_commonData.Page1);
                    else if (m_bgLayout == BgFileElement.MultipleBgLayout.LeftRight)
                        m_actionsManager.ChangeOnePageBG_SetLeftRightLayout(m_commonData.Page1);

                    m_bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
                }

                m_actionsManager.ChangeOnePageBGBackColor(m_bgItems, m_commonData.Page1, color, clearTemplate);
            }
        }

        private void SetBGColor(bool clearTemplate)
        {
            // The colour picker starts at white, not at the current colour; cancelling the picker
            // leaves the page unchanged and adds no undo point.
            Color oldColor = Color.White;
            if (GeneralUtils.SelectColor(ref oldColor))
            {
                SetBGColor(oldColor, clearTemplate);
            }
        }
        /// <summary>
        /// Rebuilds miDesignBG from the template menu m_miDesignBackground. A multi-part background
        /// with several parts gets one cloned submenu per part, tagged with its MultipleBgItem.
        /// Opening such a submenu narrows m_bgItems to that one part, so the background click
        /// handlers act only on it. A single part gets the template items directly, with m_bgItems
        /// set to all parts. A page that fails VerifyPageBackgrond also gets the template items
        /// directly, with m_bgItems set to the centre part. A separator and a save-layout item are
        /// appended when multi-part layouts are allowed.
        /// </summary>
        private void BuildDesingBackgroundMenu()
        {
            miDesignBG.MenuItems.Clear();
            if (m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
            {
                if (m_commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    #region build advanced background design menu
                    BgFileElement.MultipleBgItem[] bgItemsAll = m_commonData.PageTemplate1.BgElement.GetBgItems();
                    if (bgItemsAll.Length > 1)
                    {
                        for (int i = 0; i < bgItemsAll.Length; i++)
                        {
                            // CloneMenu gives each part its own copy of the background commands,
                            // so the Popup handler and Tag belong to that submenu only.
                            MenuItem miBg = m_miDesignBackground.CloneMenu();
                            miBg.Text = MouseEventsUtils.GetBgItemText(m_commonData.PageTemplate1, bgItemsAll[i].ItemType, m_commonData.AlbumData.AlbumTypeData);
                            miBg.Tag = bgItemsAll[i];
                            miBg.Popup += delegate (object sender, System.EventArgs e)
                            {
                                if (sender is MenuItem)
                                {
                                    MenuItem mi = sender as MenuItem;
                                    if (mi.Tag != null && mi.Tag is BgFileElement.MultipleBgItem)
                                    {
                                        BgFileElement.MultipleBgItem bgItem = mi.Tag as BgFileElement.MultipleBgItem;
                                        // The layout is captured here too, so SetBGColor can tell
                                        // later whether the page layout changed after the submenu
                                        // was opened.
                                        m_bgLayout = m_commonData.PageTemplate1.BgElement.Layout;
                                        m_bgItems = new BgFileElement.MultipleBgItem[] { bgItem };
                                        EnableBackgoundDesingMenuItems(mi.MenuItems, m_bgItems);
                                    }
                                }
                            };
                            miDesignBG.MenuItems.Add(miBg);
                        }
                        // Without multi-part layouts an extra whole-page entry is offered; when it
                        // pops up (not on a click) it targets the whole page (CenterLayoutHandler).
                        if (!GeneralUtils.AllowMultiPartLayout(m_commonData))
                        {
                            var miWhole = m_miDesignBackground.CloneMenu();
                            miWhole.Text = ApplicationTexts.Global.Text(10755);
                            miWhole.Popup += (object sender, System.EventArgs e) =>
                            {
                                new CenterLayoutHandler { miWhole = miWhole, form = this }.OnCenterLayoutClick(sender, e);
                            };
                            miDesignBG.MenuItems.Add("-");
                            miDesignBG.MenuItems.Add(miWhole);
                        }
                    }
                    else
                    {
                        // CopyTo moves the cloned children into an array so they can be added to
                        // miDesignBG; m_bgItems then holds every part, so the commands apply to
                        // the whole background.
                        MenuItem[] miBgs = new MenuItem[m_miDesignBackground.MenuItems.Count];
                        m_miDesignBackground.CloneMenu().MenuItems.CopyTo(miBgs, 0);
                        miDesignBG.MenuItems.AddRange(miBgs);

                        m_bgLayout = m_commonData.PageTemplate1.BgElement.Layout;
                        m_bgItems = bgItemsAll;
                        EnableBackgoundDesingMenuItems(miDesignBG.MenuItems, m_bgItems);
                    }
                    if (GeneralUtils.AllowMultiPartLayout(m_commonData))
                    {
                        var miLayoutConfiguration = new MenuItem();
                        miLayoutConfiguration.Text = ApplicationTexts.Global.Text(56021); //Save this layout for next time
                        miLayoutConfiguration.Click += (object sender, System.EventArgs e) =>
                        {
                            SetMultiPartLayoutOnCurrentAlbumPage();
                        };
                        miDesignBG.MenuItems.Add("-");
                        miDesignBG.MenuItems.Add(miLayoutConfiguration);
                    }
                    #endregion
                }
            }
            else
            {
                #region build single background design menu
                MenuItem[] miBgs = new MenuItem[m_miDesignBackground.MenuItems.Count];
                m_miDesignBackground.CloneMenu().MenuItems.CopyTo(miBgs, 0);

                miDesignBG.MenuItems.AddRange(miBgs);

                m_bgLayout = m_commonData.PageTemplate1.BgElement.Layout;
                // Only the centre part is targeted for a page whose background did not pass
                // VerifyPageBackgrond.
                m_bgItems = new BgFileElement.MultipleBgItem[] { m_commonData.PageTemplate1.BgElement.Center };
                EnableBackgoundDesingMenuItems(miDesignBG.MenuItems, m_bgItems);
                #endregion
            }
        }
        /// <summary>
        /// Enables every item when backgroundItems has at least one entry, and disables all of them
        /// when it is null or empty. The opacity item, matched by text against
        /// miDesignBGSetOpacity, is stricter: it is enabled as soon as one part has a picture
        /// template with a non-empty file name, and otherwise ends disabled. Example: parts [colour
        /// template, picture 'bg.jpg'] give false then true and the loop stops, so opacity is
        /// enabled; parts [colour template] leave it disabled.
        /// </summary>
        public void EnableBackgoundDesingMenuItems(MenuItem.MenuItemCollection menuItems, BgFileElement.MultipleBgItem[] backgroundItems)
        {
            bool ena = true;
            for (int i = 0; i < menuItems.Count; i++)
            {
                if ((ena = backgroundItems != null && backgroundItems.Length > 0) == true)
                {
                    if (String.Compare(menuItems[i].Text, miDesignBGSetOpacity.Text, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        for (int j = 0; j < backgroundItems.Length; j++)
                        {
                            //enable opacity menu only if the background template is not color, and is not empty
                            if ((ena = (backgroundItems[j].Template != null && backgroundItems[j].Template is PicInstance)) == true)
                                if ((ena = (((PicInstance)backgroundItems[j].Template).FileName != String.Empty)) == true)
                                    break;
                        }
                    }
                }
                menuItems[i].Enabled = ena;
            }
        }

        private void miDesignBGSet_Click(object sender, System.EventArgs e)
        {
            // Applies the last used background to the parts chosen by the most recent background
            // menu popup.
            m_actionsManager.SetLastBackground(m_bgItems, m_commonData.Page1);
        }

        private void miDesignBGSetAs_Click(object sender, System.EventArgs e)
        {
            // Background changes are allowed only when the page template's EditType is Write;
            // otherwise text 55023 is shown and nothing changes.
            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                m_mouseUtils.SetAsPageBG();
            else
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
        }

        private void miDesignBGSelect_Click(object sender, System.EventArgs e)
        {
        }

        private void miDesignBGSetColor_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                SetBGColor(true);
            else
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
        }

        private void miDesignBGReset_Click(object sender, System.EventArgs e)
        {
            // Reset is a white colour fill with clearTemplate true, going through the same undo
            // and layout handling as a chosen colour.
            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                SetBGColor(Color.White, true);
            else
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
        }

        private void miDesignBGSetOpacity_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                ShowBackgroundOpacityDialog(false);
            else
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
        }

        private void miDesignBGRemoveOpacity_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
            {
                if (m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                {
                    if (m_bgItems != null)
                    {
                        // Resets opacity to 100 and back colour to white on every targeted part
                        // that has a template. Parts without a template, or already at 100 and
                        // white, are skipped. The page is redrawn only when at least one part
                        // changed; for example, a part at opacity 60 becomes 100 and triggers one
                        // redraw.
                        bool updated = false;
                        for (int i = 0; i < m_bgItems.Length; i++)
                        {
                            if (m_bgItems[i] != null)
                            {
                                if (m_bgItems[i].Template != null)
                                {
                                    if (m_bgItems[i].Template.Opacity != 100 || m_bgItems[i].BackColor != Color.White)
                                    {
                                        m_bgItems[i].Template.Opacity = 100;
                                        m_bgItems[i].BackColor = Color.White;
                                        updated = true;
                                    }
                                }
                            }
                        }
                        if (updated)
                        {
                            UpdateDisplayedSample();
                        }
                    }
                }
            }
            else
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
            }
        }
        #endregion
        #region Text events
        private void miDesignTextAdd_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AddTextMouseDown();
        }

        private void miDesignTextSetOptions_Click(object sender, System.EventArgs e)
        {
            // Options are shown only when exactly one element is selected. RTFTextInstance is
            // tested before TxtInstance, so an element passing the RTF test always goes to the RTF
            // editor; other element types do nothing.
            if (ClickedElements.Count == 1)
            {
                if (ClickedElements[0] is RTFTextInstance)
                {
                    m_editUtil.EditClickedRTFText();
                }
                else if (ClickedElements[0] is TxtInstance)
                {
                    m_editUtil.EditClickedText();
                }
            }
        }
        #endregion
        #region Clip art events
        private void miDesignAddClipArt_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AddClipArt();
        }
        #endregion
        #region Advanced options
        private void miDesignAdvanced_Click(object sender, System.EventArgs e)
        {
            btnEditAdvance_Click(null, null);
        }
        #endregion
        #endregion
        #region Pages events
        private void miPages_Popup(object sender, System.EventArgs e)
        {
            // Page commands depend on the display type: outside an album they are all disabled,
            // and in an album they are disabled while LockAlbumPages is set. Duplicate also needs
            // the current page to be a middle page. For example, on a cover page with unlocked
            // pages, every page command except duplicate stays enabled.
            if (miPages.Enabled && miPages.Visible)
            {
                miPagesDuplicate.Enabled = m_commonData.DisplayType == DisplayTypes.Album ?
                    (!m_commonData.AlbumOrderData.LockAlbumPages && GeneralUtils.GetAlbumPageType(m_commonData) == AlbumPageType.Middle) : false;

                miPageBackwards.Enabled = miPagesMoveForward.Enabled = miPagesSetLayout.Enabled = miPagesRemove.Enabled = miPagesAdd.Enabled = m_commonData.DisplayType == DisplayTypes.Album ?
                    !m_commonData.AlbumOrderData.LockAlbumPages : false;
            }
        }

        private void miPagesFirst_Click(object sender, System.EventArgs e)
        {
            // The selection is cleared before changing page, so no element of the old page stays
            // selected; the other navigation commands do the same.
            m_mouseUtils.ClearSelected();
            listViewAlbumPages.GoFirst();
        }

        private void miPagesLast_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.ClearSelected();
            listViewAlbumPages.GoLast();
        }

        private void miPagesPrev_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.ClearSelected();
            listViewAlbumPages.GoUp();
        }

        private void miPagesNext_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.ClearSelected();
            listViewAlbumPages.GoDown();
        }
        /// <summary>
        /// These items move the current page exactly like the Pages menu move commands.
        /// </summary>
        private void miEditUndoMovePageForward_Click(object sender, System.EventArgs e)
        {
            MoveForward();
        }

        private void miEditUndoMovePageBackwards_Click(object sender, System.EventArgs e)
        {
            MoveBackwards();
        }
        private void miPagesDispCover_Click(object sender, System.EventArgs e)
        {
            // Showing the cover reuses the first-page button handler.
            btnFirst_Click(null, null);
        }

        private void miPagesAdd_Click(object sender, System.EventArgs e)
        {
            btnAddPage_Click(null, null);
        }

        private void miPagesDuplicate_Click(object sender, System.EventArgs e)
        {
            // In an album, duplication is refused while pages are locked. The album is first saved
            // quietly while staying on the current page, then AddAlbumPage(true) runs; passing
            // true is the only difference from the add-page button. Template sets are saved and
            // then AddTemplateSetPage(true) runs. With nothing displayed, nothing happens.
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (m_commonData.AlbumOrderData.LockAlbumPages)
                    return;

                SaveAlbum(true/* quite mode */, true /* stay here */);
                AddAlbumPage(true);
            }

            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                SaveTemplateSet();
                AddTemplateSetPage(true);
            }
        }

        private void miPagesMoveForward_Click(object sender, System.EventArgs e)
        {
            MoveForward();
        }

        private void miPageBackwards_Click(object sender, System.EventArgs e)
        {
            MoveBackwards();
        }
        #endregion
        #region Images Events
        private void miImages_Popup(object sender, System.EventArgs e)
        {
            try
            {
                if (miImages.Enabled && miImages.Visible)
                {
                    m_editUtil.DisplayImagesMenu();
                }
            }
            catch
            {
            }
        }

        private void miImageAddPlaceHolder_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AddTemplateElement("", false);
        }

        /// <summary>
        /// Adding and removing images each have two menu entries that call the same button handler.
        /// </summary>
        private void miImagesAlbumImagesAdd_Click(object sender, System.EventArgs e)
        {
            btnAddImages_Click(null, null);
        }

        private void miImagesAlbumImagesRemoveSelected_Click(object sender, System.EventArgs e)
        {
            btnRemoveImages_Click(null, null);
        }

        private void miImagesLargeThumb_Click(object sender, System.EventArgs e)
        {
            // Large and small thumbnails map to the zoom-in and zoom-out buttons.
            btnZoomIn_Click(null, null);
        }

        private void miImagesSmallThumb_Click(object sender, System.EventArgs e)
        {
            btnZoomOut_Click(null, null);
        }

        private void miImagesAdd_Click(object sender, System.EventArgs e)
        {
            btnAddImages_Click(null, null);
        }

        private void miImageRemoveSelected_Click(object sender, System.EventArgs e)
        {
            btnRemoveImages_Click(null, null);
        }

        private void imImagesRemoveAll_Click(object sender, System.EventArgs e)
        {
            // Album only, and answering No changes nothing. After confirmation every picture
            // element on every page keeps its place but loses its file name, and each page sample
            // is redrawn. The album file list and the thumbnail list are then cleared, and the
            // album is saved quietly while staying on the current page.
            if (m_commonData.DisplayType != DisplayTypes.Album) return;

            // Ask confirmation
            string message = ApplicationTexts.Global.Text(10180); // Are you sure you want to remove all images from the album ?
            if (CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No) return;

            // Remove all PicInstances from the Album
            TemplateFileSingle page = null;
            // Pages are walked by index up to PagesData.Count, so each page's template is fetched
            // and redrawn with UpdateSample in page order.
            for (int i = 0; i < m_commonData.PagesData.Count; i++)
            {
                page = m_commonData.PageTemplate(i);
                foreach (TmplFileElement t in page.Elements)
                {
                    if (t is PicInstance) (t as PicInstance).FileName = String.Empty;
                }
                UpdateSample(i, page);
            }

            // Clear the Files list
            m_commonData.Files.Clear();
            listViewImages.Clear();

            // Save
            SaveAlbum(true, true);
        }
        #endregion
        #region Config Events
        private void miConfigSystemConfig_Click(object sender, System.EventArgs e)
        {
            // Template sets are saved and closed before the album type dialog opens. If the dialog
            // is cancelled while an album is shown, the album's AlbumTypeData is taken again from
            // the physical album whose name matches PhysicalAlbumName; the loop does not stop, so
            // the last match wins. With nothing shown, the dialog is disposed. On OK the displayed
            // item is saved and closed, then either the chosen template set or the chosen album is
            // opened and the menus are re-enabled.
            if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                miFileSave_Click(null, null);
                CloseDisplayedItem();
            }
            AlbumTypeListDlg ctl = new AlbumTypeListDlg(m_commonData, m_albumIo);
            ctl.MainFormDialog = this;
            DialogResult dr = ctl.ShowDialog();
            if (dr != DialogResult.OK)
            {
                if (m_commonData.DisplayType == DisplayTypes.None)
                {
                    ctl.Dispose();
                }
                else if (m_commonData.DisplayType == DisplayTypes.Album)
                {
                    string phys = m_commonData.AlbumOrderData.PhysicalAlbumName;
                    for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
                    {
                        TemplateFileAlbumType at = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                        if (phys == at.AlbumTypeData.Name)
                        {
                            m_commonData.AlbumData.AlbumTypeData = at.AlbumTypeData;
                        }
                    }
                }
                ctl.Dispose();
            }
            else
            {
                Refresh();
                Cursor = Cursors.WaitCursor;
                if (m_commonData.DisplayType != DisplayTypes.None)
                {
                    miFileSave_Click(null, null);
                    CloseDisplayedItem();
                }
                if (ctl.SelectedTemplateSet != null)
                {
                    m_commonData.FileTemplateSet = ctl.SelectedTemplateSet;
                    m_commonData.TemplateSetData.RightToLeft = ctl.SelectedTemplateSetRTL;
                    m_albumIo.TemplateSetData = m_commonData.TemplateSetData;
                    // If the template set pages cannot be read, the set is resolved by name and
                    // the user is warned. FileTemplateSet is then cleared and the display emptied
                    // before returning.
                    if (!m_albumIo.ReadTemplateSetPages())
                    {
                        m_albumIo.ResolveTemplateSet(m_commonData.TemplateSetData.FileTemplateSet.TemplateSet.Name);
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10195));
                        m_commonData.FileTemplateSet = null;
                        Undisplay();
                        Cursor = Cursors.Default;
                        ctl.Dispose();
                        return;
                    }
                    m_commonData.AlbumData = null;
                    DisplayTemplateSet();
                }
                else
                {
                    AlbumOrderData data = ctl.SelectedAlbum;
                    // Read the album order files from the local storage
                    FileAlbumOrder fao = new FileAlbumOrder();
                    fao.ReadAlbumOrder(m_commonData.LocalConfig.BaseFolder, data.OrderData.Number, m_commonData.ConfigData.AlbumFolder);
                    // The album is opened from what ReadAlbumOrder loaded from disk; only the
                    // order number of the dialog's selection is used.
                    data = fao.AlbumOrder;
                    OpenAlbum(data);
                }

                EnableMenus();
                Cursor = Cursors.Default;
                ctl.Dispose();
            }
        }

        private void miConfigManuallyUpdate_Click(object sender, System.EventArgs e)
        {
            ReplaceConfigurationManualy();
        }
        #endregion
        #region Order events

        private void miOrderOrderAlbum_Click(object sender, System.EventArgs e)
        {
            // Lab users are asked to confirm and then print the album through its jobs; other
            // users order it, but only when order data is loaded.
            if (m_commonData.IsLabUser)
            {
                if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13010), ApplicationTexts.Global.Text(7), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    PrintAlbumRoutine();
                }
            }
            else
            {
                if (m_commonData.AlbumOrderData != null)
                {
                    OrderAlbumRoutine();
                }
            }
        }

        private void miOrderAnotherCopy_Click(object sender, System.EventArgs e)
        {
            // Ordering another copy is handled by the Save As command.
            miFileSaveAs_Click(null, null);
        }
        /// <summary>
        /// Album only; the album is saved before the parent job ids are read. The later checks keep
        /// a job from running twice when ids coincide. With jobN 7, jobT 7 and jobP 0, only job 7
        /// runs; with jobN 7, jobT 8 and jobP 8, jobs 7 and 8 each run once. The job window opens
        /// after the jobs have been started.
        /// </summary>
        private void PrintAlbumRoutine()
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return;
            miFileSave_Click(null, null);
            // updating job number for job tracking
            long jobN = 0, jobT = 0, jobP = 0;
            //Edge version doesn't allow parallel jobs. In such case the jobN will be saved in jobT
            //= JobNumber, jobT = TemplatesJobNumber, jobP = PrintAlbumJobNumber
            m_albumIo.GetParentJobIds(ref jobN, ref jobT, ref jobP);

            // if already run, do not run it agains
            if (jobN == 0)
                return;

            //first execute the prints job
            JobsList.RunJob(jobN, true);
            //if parallel execute templates job
            if (jobT != 0 && jobN != jobT)
                JobsList.RunJob(jobT, true);
            //if cancelationPrint, execute the cancelationPrint job
            if (jobP != 0 && jobN != jobP && jobT != jobP)
                JobsList.RunJob(jobP, true);

            JobsList.ShowJobWindow(true); //Autotracking = true
        }
        private void miPrintAlbum_Click(object sender, System.EventArgs e)
        {
            PrintAlbumRoutine();
        }
        #endregion
        #region Help Events
        private void miHelp_Popup(object sender, System.EventArgs e)
        {
            // The About item is hidden when no about image exists, matching the check in
            // miHelpAbout_Click.
            miHelpAbout.Visible = m_aboutImage != null;
        }

        private void miHelpShowHelp_Click(object sender, System.EventArgs e)
        {
            m_commonData.ShowHelp("AlbumMakerHelp.htm");
        }

        private void miHelpAbout_Click(object sender, System.EventArgs e)
        {
            if (m_aboutImage != null)
            {
                AboutDlg dlg = new AboutDlg(m_aboutImage);
                // The dialog title is the photo lab's company name from m_commonData.PhotoLab.
                dlg.Text = m_commonData.PhotoLab.Company;
                dlg.ShowDialog();
                dlg.Dispose();
            }
        }
        #endregion
    #endregion /* menu events */

    #region Button Events
        #region Pages
        /// <summary>
        /// Nothing happens when no item is displayed. In an album, locked pages block the add, and
        /// the sample is redrawn only when AddAlbumPage(false) reports success. In a template set
        /// the window is repainted and the wait cursor is shown while AddTemplateSetPage(true)
        /// runs. The default cursor is restored on both the failure and the success path.
        /// </summary>
        private void btnAddPage_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.DisplayType == DisplayTypes.None) return;
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (m_commonData.AlbumOrderData.LockAlbumPages) return;
                if (AddAlbumPage(false))
                    UpdateDisplayedSample();
            }
            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                Refresh();
                Cursor = Cursors.WaitCursor;
                if (!AddTemplateSetPage(true))
                {
                    Cursor = Cursors.Default;
                    return;
                }
                UpdateDisplayedSample();
                Cursor = Cursors.Default;
            }
        }
        #endregion
    #endregion /* button svents */
	}
}
