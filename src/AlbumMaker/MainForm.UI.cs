/*
 * Keeps each photo's usage record, the page thumbnails, the main page view and the enabled state
 * of the window's controls in step with one another. Each source photo holds a Used list with one
 * page index per placement. Adding, deleting or re-templating a page shifts, drops or adds entries
 * in that list, then marks the photo as used or unused in the image list. Page previews come from
 * CreateAlbumPage and are cached on each page's data; they are rebuilt when a template changes or
 * the display size drifts. DisplayPage shows the cover of an album with an external cover as a
 * cached cover preview, and renders every other page from its template, first reshaping a
 * wrap-around cover for the current page count. Which controls are enabled depends on the display
 * mode, whether the page's template is writable, whether pages are locked and whether the current
 * page is an external cover.
 */
using System;
using System.Windows.Forms;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using AlbumMaker;
using AlbumMaker.Controls;
using AlbumMaker.Utils;
using CrossPlatform;

namespace AlbumMaker
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Keeps page numbers in every photo's Used list valid after page pageIndex is removed:
        /// entries for that page are dropped and later pages move down by one. Example: Used = [2,
        /// 5, 3] and page 3 deleted; walking from the end, 3 is removed, 5 becomes 4 and 2 is kept,
        /// giving [2, 4].
        /// </summary>
        protected void UpdateImageUsageAfterDeletePage(int pageIndex)
        {
            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                AlbumPicFileData fileData = (AlbumPicFileData)m_commonData.Files[i];
                // Walks backwards so that RemoveAt only shifts entries that were already visited.
                for (int k = fileData.Used.Count - 1; k >= 0; k--)
                {
                    int usedPage = (int)fileData.Used[k];
                    if (usedPage < pageIndex)
                        continue;
                    if (usedPage == pageIndex)
                        fileData.Used.RemoveAt(k);
                    else
                    {
                        // Remove and reinsert at the same position keeps the list order while
                        // replacing the boxed value.
                        fileData.Used.RemoveAt(k);
                        fileData.Used.Insert(k, usedPage - 1);
                    }
                }
                // A photo counts as used while it has at least one placement left on any page.
                listViewImages.SetUsed(i, fileData.Used.Count > 0);
                listViewImages.Refresh();
            }
        }

        /// <summary>
        /// Both the page a layout came from and the page it went to are passed to
        /// SetAlbumPagesImageUsage, origPage first.
        /// </summary>
        protected void SwitchImageUsage(int origPage, int newPage)
        {
            SetAlbumPagesImageUsage(origPage);
            SetAlbumPagesImageUsage(newPage);
        }

        /// <summary>
        /// Brings photo usage for the displayed page (Page1) in line after its template is swapped
        /// from origTmpl to newTmpl. Pictures are compared by how many times each file name
        /// appears; empty names are skipped. Example: orig holds A, A, B and new holds A; A goes 2
        /// to 1, so one usage of A is removed, and B goes 1 to 0, so one usage of B is removed.
        /// </summary>
        protected void CompareAndUpdateImageAppearance(TelbeLia.Files.TemplateFileSingle origTmpl,
            TelbeLia.Files.TemplateFileSingle newTmpl)
        {
            StringList origFiles = new StringList();
            StringList newFiles  = new StringList();
            // Fill original content
            for (int i = 0; i < origTmpl.Elements.Count; i++)
            {
                TelbeLia.Files.TmplFileElement element = (TelbeLia.Files.TmplFileElement)origTmpl.Elements[i];
                if (element.Type == TelbeLia.Files.TmplFileElement.ElTypes.Pic)
                {
                    TelbeLia.Files.PicInstance pic = (TelbeLia.Files.PicInstance)element;
                    if (pic.FileName != "")
                        origFiles.Add(pic.FileName);
                }
            }
            // Fill new content
            for (int i = 0; i < newTmpl.Elements.Count; i++)
            {
                TelbeLia.Files.TmplFileElement element = (TelbeLia.Files.TmplFileElement)newTmpl.Elements[i];
                if (element.Type == TelbeLia.Files.TmplFileElement.ElTypes.Pic)
                {
                    TelbeLia.Files.PicInstance pic = (TelbeLia.Files.PicInstance)element;
                    if (pic.FileName != "")
                        newFiles.Add(pic.FileName);
                }
            }
            // Records files already settled so that a name repeated in origFiles is only counted
            // once; files whose counts match are never added here and are simply compared again,
            // with the same result.
            StringList done = new StringList();
            // Compare content by content
            for (int i = 0; i < origFiles.Count; i++)
            {
                string file = (string)origFiles[i];
                if (done.CountStr(file) > 0)
                    continue;
                int count1 = origFiles.CountStr(file);
                int count2 = newFiles.CountStr(file);
                if (count1 > count2)
                {
                    // The difference, not the full count, is removed, so placements kept by the
                    // new template stay recorded.
                    RemoveImageUsage(file, count1 - count2, m_commonData.Page1);
                    done.Add(file);
                }
                else if (count2 > count1)
                {
                    AddImageUsage(file, count2 - count1, m_commonData.Page1);
                    done.Add(file);
                }
            }
            for (int i = 0; i < newFiles.Count; i++)
            {
                string file = (string)newFiles[i];
                if (done.CountStr(file) > 0 || origFiles.CountStr(file) > 0)
                    continue;
                AddImageUsage(file, newFiles.CountStr(file), m_commonData.Page1);
                done.Add(file);
            }
            // Compare background image
            if (origTmpl.BgElement.Type == TelbeLia.Files.BgFileElement.BgType.Picture &&
                string.Compare(origTmpl.BgElement.BgPicture, newTmpl.BgElement.BgPicture, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                RemoveImageUsage(origTmpl.BgElement.BgPicture, 1, m_commonData.Page1);
            }
            if (newTmpl.BgElement.Type == TelbeLia.Files.BgFileElement.BgType.Picture &&
                string.Compare(origTmpl.BgElement.BgPicture, newTmpl.BgElement.BgPicture, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                AddImageUsage(newTmpl.BgElement.BgPicture, 1, m_commonData.Page1);
            }
        }

        /// <summary>
        /// Shifts recorded placements up by one for every page at or after pageIndex, making room
        /// for a page inserted there. Example: inserting at 3 turns Used = [2, 3, 5] into [2, 4,
        /// 6].
        /// </summary>
        protected void UpdateImageUsageAfterAddPage(int pageIndex)
        {
            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                AlbumPicFileData fileData = (AlbumPicFileData)m_commonData.Files[i];
                for (int k = fileData.Used.Count - 1; k >= 0; k--)
                {
                    int usedPage = (int)fileData.Used[k];
                    if (usedPage < pageIndex)
                        continue;
                    fileData.Used.RemoveAt(k);
                    fileData.Used.Insert(k, usedPage + 1);
                }
                listViewImages.SetUsed(i, fileData.Used.Count > 0);
                listViewImages.Refresh();
            }
        }

        /// <summary>
        /// Records times placements of the photo whose Name equals imageFileName, an exact
        /// case-sensitive match, all on pageIndex. Only the first matching photo is updated; if
        /// none matches, nothing changes.
        /// </summary>
        public void AddImageUsage(string imageFileName, int times, int pageIndex)
        {
            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                AlbumPicFileData fileData = (AlbumPicFileData)m_commonData.Files[i];
                if (fileData.Name == imageFileName)
                {
                    for (int t = 0; t < times; t++)
                        fileData.Used.Add(pageIndex);
                    listViewImages.SetUsed(i, fileData.Used.Count > 0);
                    listViewImages.Refresh();
                    return;
                }
            }
        }

		public bool IsImageSelected() {return m_mouseUtils.IsImageSelected();}
		public bool IsTextSelected() {return m_mouseUtils.IsTextSelected();}

        /// <summary>
        /// Rebuilds the thumbnail of pageIndex from its template, and when that page is the one
        /// shown in the main view, redraws the view as well, using the routine that fits the
        /// current display mode.
        /// </summary>
        public void UpdatePageSample(int pageIndex)
        {
            // album page or template set page (in case I change the template set pages and I am in template set edit mode)
            UpdateSample(pageIndex, m_commonData.PageTemplate(pageIndex));
            if (pageIndex == m_commonData.Page1)
            {
                if (m_commonData.DisplayType == DisplayTypes.Album)
                    DisplayPage(pageIndex);
                else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
                    DisplayTemplateSetPage();
            }
        }

        public void UpdateDisplayedSample() { UpdatePageSample(m_commonData.Page1);}

        private System.Drawing.Bitmap CreateExternalCoverPreview(AlbumCoverData coverData)
        {
            return GeneralUtils.CreateExternalCoverPreview(
                m_commonData, coverData);
        }

        /// <summary>
        /// Regenerates the thumbnail for page index. In album mode the cover of an album with an
        /// external cover is never rendered from tmpl; its stored image is only reloaded into the
        /// page list. In template set mode isExternalCoverPage stays false, so every page is
        /// rendered.
        /// </summary>
        public void UpdateSample(int index, TelbeLia.Files.TemplateFileSingle tmpl)
		{
            bool isExternalCoverPage = false;
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                // The assignment inside the condition first holds whether the page is a cover,
                // then, only for covers, whether the album uses an external cover.
                if (isExternalCoverPage = GeneralUtils.IsAlbumCover(((AlbumOrderData.AlbumPage)
                    m_commonData.AlbumOrderData.Pages[index]).PageType))
                {
                    isExternalCoverPage = GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData);
                }
            }
            if (isExternalCoverPage)
            {
                listViewAlbumPages.ReloadImage(index, ((PageData)m_commonData.PagesData[index]).m_image);
                listViewAlbumPages.Refresh();
                return;
            }
            PageData pageData = (PageData)m_commonData.PagesData[index];
			// Both flags are set before rendering, so the page is treated as modified even when
			// rendering fails.
			pageData.m_changed = true;
			pageData.m_sampleFileChanged = true;

            System.Windows.Forms.Application.UseWaitCursor = true;
            // A null result leaves m_image null; the user sees a message and the list view
            // receives the null image.
            if ((pageData.m_image = CreateAlbumPage(index)) == null)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137),
                    ApplicationTexts.Global.Text(2));
            }
            System.Windows.Forms.Application.UseWaitCursor = false;

            listViewAlbumPages.ReloadImage(index, pageData.m_image);
            listViewAlbumPages.Refresh();
		}

		/// <summary>
		/// Returns true when there is no image, or when its width or height differs from the
		/// display box by more than 5% of the image's own size. Example: a 1000 px wide image shown
		/// in a 940 px box differs by 60/1000 = 0.06, so it is rebuilt.
		/// </summary>
		private bool NeedsImageUpdate(System.Drawing.Image image)
		{
            bool res = true;
            if (image != null)
            {
                res = (Math.Abs(image.Width - picDisplayedPage1.Width) / (double)image.Width > 0.05 ||
                                 Math.Abs(image.Height - picDisplayedPage1.Height) / (double)image.Height > 0.05);
            }
            return res;
        }

        /// <summary>
        /// Sets the editing, layout, undo and page buttons for pageData. Editing requires a
        /// template whose EditType is Write. Pages of an external cover keep only the page layouts
        /// toolbox panel, and page add, remove and move follow the order's LockAlbumPages flag.
        /// </summary>
        private void DisplayEditCtrls(PageData pageData, AlbumOrderData albumOrderData)
        {
            // The page's index is found by its position in PagesData, so pageData must be an entry
            // of that list.
            bool isExternalCoverAlbumPage = GeneralUtils.IsAlbumCover(m_commonData,
                m_commonData.PagesData.IndexOf(pageData)) ? 
                GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData) : false;
            bool tmplEdit = pageData.TemplateFileSingle != null ?
                pageData.TemplateFileSingle.EditType == TelbeLia.Files.EditTypes.Write : false;
            miEdit.Enabled = miDesign.Enabled = btnAddTextElement.Enabled = 
                btnElemLeftRotate.Enabled = btnElemRightRotate.Enabled = tmplEdit;
            pnlEditCtrls.Enabled = miImages.Enabled = miZoom.Enabled = 
                pnlImageCtrls.Enabled = !isExternalCoverAlbumPage;
            miDesign.Enabled = miEdit.Enabled = tmplEdit && !isExternalCoverAlbumPage;
            if (isExternalCoverAlbumPage)
            {
                toolboxSimpleCtrl1.Enabled = true;
                // On an external cover page only the page layouts panel stays usable; every other
                // toolbox panel is disabled.
                foreach (ToolboxPanel panel in toolboxSimpleCtrl1.Panels)
                    panel.Enabled = panel.Equals(toolboxPageLayouts);
            }
            else
            {
                toolboxSimpleCtrl1.Enabled = tmplEdit;
                foreach (ToolboxPanel panel in toolboxSimpleCtrl1.Panels)
                    panel.Enabled = true;
            }
            // The advanced button only appears for lab users or when advanced mode is turned on in
            // the local config; its enabled state is only set while it is visible.
            btnAdvanced.Visible = m_commonData.IsLabUser || m_commonData.LocalConfig.EnableAdvancedMode;
            if (btnAdvanced.Visible)
            {
                btnAdvanced.Enabled = isExternalCoverAlbumPage ? false : tmplEdit;
            }
			btnPageAdd.Enabled = btnPageRemove.Enabled = btnPageDup.Enabled = 
                btnPageBackward.Enabled = btnPageForward.Enabled = !albumOrderData.LockAlbumPages;
			// Undo and redo use the page's own history and are always off on an external cover
			// page.
			btnUndo.Enabled = !isExternalCoverAlbumPage && pageData.CanUndo();
            btnRedo.Enabled = !isExternalCoverAlbumPage && pageData.CanRedo();
        }

        /// <summary>
        /// Shows the external cover in the main view. The preview is built once, from the first
        /// cover type whose color and material match the order case-insensitively, and is then
        /// reused until Undisplay clears it.
        /// </summary>
        protected void DisplayExternalCoverImage()
        {
            if (_externalConverPreview == null)
            {
                foreach (AlbumCoverData cover in m_commonData.AlbumData.AlbumTypeData.AlbumCovers)
                {
                    if (string.Compare(m_commonData.AlbumData.AlbumOrderData.CoverColor, cover.Color, true, System.Globalization.CultureInfo.InvariantCulture) == 0 && 
                        string.Compare(m_commonData.AlbumData.AlbumOrderData.CoverMaterial, cover.Material, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        _externalConverPreview = CreateExternalCoverPreview(cover);
                        break;
                    }
                }
            }
            // With no matching cover, the box is sized to the printed cover dimensions and no
            // image is shown.
            if (_externalConverPreview != null)
            {
                m_commonData.PaintUtils.ResizePictureBox(
                    _externalConverPreview.Width, _externalConverPreview.Height, picDisplayedPage1);
            }
            else
            {
                m_commonData.PaintUtils.ResizePictureBox(
                    m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX,
                    m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY,
                    picDisplayedPage1, m_commonData);
            }
            picDisplayedPage1.Image = _externalConverPreview;
        }

		/// <summary>
		/// Shows page index in the main view. Before drawing, it may rebuild a dynamic wrap or
		/// multi-part cover for the current page count, sizes the display box to the template,
		/// converts each element's real-unit position and size to pixels, and finally renders the
		/// page image again if the cached one no longer fits the box.
		/// </summary>
		protected void DisplayAlbumPageImage(int index)
		{
			PageData pageData = (PageData)m_commonData.PagesData[index];
			if (pageData.TemplateFileSingle != null)
			{
                bool isWrapEditCover = false;
                if (isWrapEditCover = GeneralUtils.IsAlbumCover(m_commonData, index))
                {
                    if (m_commonData.AlbumData.AlbumTypeData.EditableCoverType == 
                        EditableCoverTypes.DynamicWrapCover || m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                    {
                        // The cover is only reshaped when the page count has changed since the
                        // last reshape; a negative value means no reshape has happened yet.
                        if (m_lastDynamicCoverPagesNumber < 0 || 
                            m_lastDynamicCoverPagesNumber != m_commonData.PagesData.Count)
                        {
                            double coverSizeX = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX;
                            double coverSizeY = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY;
                            // Thickness values at or below 0.001 for both page thickness and
                            // minimum spine width leave the cover geometry untouched, and the
                            // stored page count is not updated.
                            if (m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness > 0.001 || m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth > 0.001)
                            {
                                m_lastDynamicCoverPagesNumber = m_commonData.PagesData.Count;
                                // The spine text defaults to a text resource; an existing spine
                                // element's RTF is turned into plain text through a RichTextBox,
                                // and the element is then set to FixedSize.
                                string spineText = ApplicationTexts.Global.Text(963);
                                System.Drawing.Font spineFont = new System.Drawing.Font("Arial", 25);
                                System.Drawing.Color textColor = System.Drawing.Color.Gray;
                                TelbeLia.Files.RTFTextInstance spineTxtEl =
                                    pageData.TemplateFileSingle.SpineTextElement();
                                if (spineTxtEl != null)
                                {
                                    using (RichTextBox rtfBox = new RichTextBox { Rtf = spineTxtEl.Text })
                                        spineText = rtfBox.Text;
                                    spineTxtEl.EditType = TelbeLia.Files.EditTypes.FixedSize;
                                }
                                pageData.TemplateFileSingle.MakeDynamicAlbumCover(coverSizeX, coverSizeY,
                                    m_commonData.PagesData.Count,
                                    m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness,
                                    m_commonData.AlbumData.AlbumTypeData.PrintData.CoverThickness,
                                    m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth,
                                    (m_commonData.AlbumData.AlbumTypeData.SpineAutoText != AlbumTypeData.SpineAutoTextType.None),
                                    spineText, spineFont, textColor, m_commonData.AlbumData.AlbumTypeData.DynamicSpineRotate,
                                    m_commonData.AlbumData.AlbumTypeData.CoverFoldingTop, m_commonData.AlbumData.AlbumTypeData.CoverFoldingBottom);
                                spineFont.Dispose();
                                // Marking the page changed makes the reshaped cover count as an
                                // edit and forces its sample to be rebuilt.
                                pageData.m_changed = true;
                                pageData.m_sampleFileChanged = true;
                            }
                        }
                    }
                }
                // The box must be sized before the pixel sizes are stored and the elements
                // converted, since the conversions depend on the current display size.
                m_commonData.PaintUtils.ResizePictureBox(pageData.TemplateFileSingle.SizeX,
					pageData.TemplateFileSingle.SizeY, picDisplayedPage1, m_commonData);
				// Store AlbumPageWidth and AlbumPageHeight in pixels
                // Size follows new template file size
                if (isWrapEditCover)
                    m_albumIo.UpdateDynamicCoverPixelSize(pageData.TemplateFileSingle.SizeX,
                        pageData.TemplateFileSingle.SizeY);
                else m_albumIo.UpdateAlbumPagePixelSize(pageData.TemplateFileSingle.SizeX,
                        pageData.TemplateFileSingle.SizeY);

				foreach (TelbeLia.Files.TmplFileElement element in pageData.TemplateFileSingle.Elements)
				{
					// Covers use their own pixel scale, so isWrapEditCover selects which stored
					// size ToPixelW and ToPixelH use.
					element.Left = m_albumIo.ToPixelW(element.LeftReal, pageData.TemplateFileSingle.SizeX, isWrapEditCover);
					element.Top  = m_albumIo.ToPixelH(element.TopReal,  pageData.TemplateFileSingle.SizeY, isWrapEditCover);
					element.Width  = m_albumIo.ToPixelW(element.WidthReal,  pageData.TemplateFileSingle.SizeX, isWrapEditCover);
					element.Height = m_albumIo.ToPixelH(element.HeightReal, pageData.TemplateFileSingle.SizeY, isWrapEditCover);
				}
			}
			
			// Auto create image from template
			if (NeedsImageUpdate(pageData.m_image))
			{
				if ((pageData.m_image = CreateAlbumPage(index)) == null)
				{
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137),
                        ApplicationTexts.Global.Text(2));
				}
            }
            picDisplayedPage1.Image = pageData.m_image;
        }

		/// <summary>
		/// Counts the picture elements in the page's template, including those with no file
		/// assigned; a page without a template gives 0.
		/// </summary>
		private int GetPagePicNumber(int index)
		{
			int picNum = 0;
			PageData pageData = (PageData)m_commonData.PagesData[index];
			if(pageData.TemplateFileSingle != null)
			{
				foreach(TelbeLia.Files.TmplFileElement element in pageData.TemplateFileSingle.Elements)
				{
					if(
                        element is TelbeLia.Files.PicInstance
                    )
					{
						picNum++;
					}
				}
			}
				
			return picNum;
		}

        /// <summary>
        /// Draws page index in album mode: external covers go to the cached cover preview and all
        /// other pages go to template rendering, then the page label, edit controls and layout
        /// toolbox are updated for that page. In template set mode, or with nothing loaded, it does
        /// nothing.
        /// </summary>
        public void DisplayPage(int index)
		{
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                picDisplayedPage1.Visible = true;
                bool isExternalCoverAlbumPage = GeneralUtils.IsAlbumCover(m_commonData, index) ?
                    GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData) : false;
                if (isExternalCoverAlbumPage)
                {
                    DisplayExternalCoverImage();
                }
                else
                {
                    DisplayAlbumPageImage(index);
                }
                lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, index);
                DisplayEditCtrls((PageData)m_commonData.PagesData[index], 
                    m_commonData.AlbumOrderData);

                // Display page layout and number of pictures
                // For set/use the layout
                m_toolBoxUtil.ChangePageType(GeneralUtils.GetAlbumPageType(m_commonData, index),
                    GetPagePicNumber(index), false);
            }
            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                return;
            }
        }

        /// <summary>
        /// Relabels every album page in the list view; the list must already hold one item per page
        /// in AlbumOrderData.Pages.
        /// </summary>
        protected void UpdateAlbumPagesListViewLabels()
        {
            for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++)
            {
                string info = GeneralUtils.GetAlbumPageName(m_commonData, i);
                listViewAlbumPages.SetLabelAt(i, info);
            }
            listViewAlbumPages.Refresh();
        }

        /// <summary>
        /// Relabels the page list from the template set's own pages, whose positions must match the
        /// list view items.
        /// </summary>
        protected void UpdateTemplateSetPagesListViewLabels()
        {
            for (int i = 0; i < m_commonData.FileTemplateSet.TemplateSet.Pages.Count; i++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page)
                    m_commonData.FileTemplateSet.TemplateSet.Pages[i];
                string info = GeneralUtils.GetTemplateSetTypeDisplayName(page, i);
                listViewAlbumPages.SetLabelAt(i, info);
            }
            listViewAlbumPages.Refresh();
        }

		/// <summary>
		/// Rebuilds the page list view from scratch: grid size and reading direction are computed
		/// first, then every page is added with its thumbnail, rendering any page that has no
		/// cached image. Afterwards the first page becomes current.
		/// </summary>
		public void DisplayPagesListView()
		{
            int rows=0, cols=0;
            RightToLeft rtl = RightToLeft.No;
            CaluclateAbumPagesListView(ref rows, ref cols, ref rtl);
            listViewAlbumPages.RightToLeft = rtl;
            listViewAlbumPages.Rows = rows;
            listViewAlbumPages.Cols = cols;
            listViewAlbumPages.Clear();
            listViewAlbumPages.Init();

            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                // Album mode with no pages leaves the freshly initialised list empty and Page1
                // unchanged.
                if (m_commonData.PagesData != null && m_commonData.PagesData.Count > 0)
                {
                    TelbeLia.Controls.ProgressManager progMan = new TelbeLia.Controls.ProgressManager();
                    progMan.InitProgressDisplay(this, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10256),
                        !ApplicationTexts.Global.RightToLeft);
                    for (int i = 0; i < m_commonData.PagesData.Count; i++)
                    {
                        progMan.UpdateProgress();
                        PageData pageData = (PageData)m_commonData.PagesData[i];
                        if (pageData.m_image == null)
                        {
                            // Failed renders still add an item, with a null image, so list
                            // positions stay aligned with page indexes.
                            System.Drawing.Image image  = pageData.m_image = CreateAlbumPage(i);
                            if (image == null)
                            {
                                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137),
                                    ApplicationTexts.Global.Text(2));
                            }
                        }
                        listViewAlbumPages.AddImage(pageData.m_image,
                            GeneralUtils.GetAlbumPageName(m_commonData, i));
                    }
                    progMan.CleanProgressDisplay();

                    // Only the first page is left selected, scrolled into view and shown.
                    m_commonData.Page1 = 0;
                    listViewAlbumPages.SelectAll(false);
                    listViewAlbumPages.SetImageSelected(m_commonData.Page1, true);
                    listViewAlbumPages.ScrollItemToView(m_commonData.Page1);
                    DisplayPage(m_commonData.Page1);
                    this.Refresh();
                }
            }
            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                // Template set mode expects PagesData to be set and the template set to have at
                // least as many pages as PagesData, since both are indexed by i.
                TelbeLia.Controls.ProgressManager progMan = new TelbeLia.Controls.ProgressManager();
                progMan.InitProgressDisplay(this, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10257),
                    !ApplicationTexts.Global.RightToLeft);
                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progMan.UpdateProgress();
                    PageData pageData = (PageData)m_commonData.PagesData[i];
                    if (pageData.m_image == null)
                    {
                        System.Drawing.Image image  = pageData.m_image = CreateAlbumPage(i);
                        if (image == null)
                        {
                            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137),
                                ApplicationTexts.Global.Text(2));
                        }
                    }
                    listViewAlbumPages.AddImage(pageData.m_image,
                        GeneralUtils.GetTemplateSetTypeDisplayName((TemplateSetData.Page)
                        m_commonData.FileTemplateSet.TemplateSet.Pages[i], i));
                }
                progMan.CleanProgressDisplay();
                m_commonData.Page1 = 0;
                DisplayTemplateSetPage();
                this.Refresh();
            }
            
        }

		/// <summary>
		/// Adds images for photos beyond those already listed, so with clearList false only newly
		/// appended files are loaded. Each item's path is built from the photo's folder and name,
		/// and its used mark follows the Used list. selected is highlighted and scrolled to only
		/// when it lies inside the list and is above zero.
		/// </summary>
		public void DisplayImagesListView(int selected, bool clearList)
		{
            if (clearList)
                listViewImages.Clear();

            int iitems = listViewImages.Count;

            for (int i = iitems; i < m_commonData.Files.Count; i++)
			{
				AlbumPicFileData fileData = (AlbumPicFileData)m_commonData.Files[i];
                listViewImages.AddImage(fileData.Folder + OsUtils.DirSepStr + fileData.Name, fileData.Name);
                listViewImages.SetUsed(i, fileData.Used.Count > 0);
            }
            // The strip's rows follow its width once it holds pictures.
            OnListViewSizeChanged(listViewImages);

            if (selected > 0 && selected < listViewImages.Count)
            {
                listViewImages.SetImageSelected(selected, true);
                listViewImages.ScrollItemToView(selected);
            }
		}

		/// <summary>
		/// Returns the window to its empty state: both lists and the main view are cleared, the
		/// cached external cover preview is dropped so the next album builds its own, and menus and
		/// buttons are reset for the current display mode.
		/// </summary>
		protected void Undisplay()
		{
            listViewAlbumPages.Clear();
			listViewAlbumPages.Refresh();
			listViewImages.Clear();
			listViewImages.Refresh();
            picDisplayedPage1.Image = null;
            DisplayApplicationText();
            picDisplayedPage1.Visible = false;
            lblPages.Text = "";
            panelDisplayedImage.Refresh();
            _externalConverPreview = null;
            HidePageLayoutPanel();
            EnableMenus();
            EnableButtons();
        }

        /// <summary>
        /// Enables controls for the display mode. The side panels are active only in album mode,
        /// and the toolbars, page list and main view only while something is displayed. Template
        /// set mode turns off zoom, element, ordering, undo and page move buttons but keeps page
        /// add, remove, duplicate and advanced.
        /// </summary>
        protected void EnableButtons()
        {
            pnlLeft.Enabled = pnlRight.Enabled = (m_commonData.DisplayType == DisplayTypes.Album);
            pnlAlbumToolbar.Enabled = toolboxSimpleCtrl1.Enabled = 
                listViewAlbumPages.Enabled = picDisplayedPage1.Visible = 
                (m_commonData.DisplayType != DisplayTypes.None);
            if (m_commonData.DisplayType != DisplayTypes.None)
            {
                if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
                {
					btnZoomIn.Enabled = btnZoomOut.Enabled = lblOrder.Enabled = btnOrder.Enabled =
                        pnlImageCtrls.Enabled = btnAddTextElement.Enabled = btnImgFit.Enabled =
    					btnImgFill.Enabled = btnElemLeftRotate.Enabled = btnElemRightRotate.Enabled =
						btnPageBackward.Enabled = btnPageForward.Enabled = btnUndo.Enabled = btnRedo.Enabled = false;
                    btnAdvanced.Enabled =
						btnPageAdd.Enabled = btnPageRemove.Enabled = btnPageDup.Enabled = true;
                }
                else if(m_commonData.DisplayType == DisplayTypes.Album)
                {
					btnZoomIn.Enabled = btnZoomOut.Enabled = lblOrder.Enabled = btnOrder.Enabled = 
                        btnImgFit.Enabled = pnlImageCtrls.Enabled = btnImgFill.Enabled = true;
                    // Album mode hands the rest to DisplayEditCtrls for the current page, so
                    // PagesData must contain Page1.
                    DisplayEditCtrls((PageData)m_commonData.PagesData[m_commonData.Page1], 
                        m_commonData.AlbumOrderData);
                }
			}
		}

	}
}
