/*
 * Lets the user edit a photo album or template set: it checks that text stays inside the printable
 * safe areas, adds and removes pages, saves, and edits opacity. Page operations keep three things
 * in step by index: m_commonData's page lists (PagesData and AlbumOrderData.Pages), the page
 * folders managed by m_albumIo, and the thumbnails in listViewAlbumPages. m_commonData.Page1 is
 * the current page, and it is moved to the page just added or to the neighbour of a removed one.
 * Most edits finish with a non-forced SaveAlbum, which recalculates the price of an unpaid order
 * before writing. The mouse, drag and double-click handlers pass the work to m_mouseUtils and
 * m_toolBoxUtil.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TelbeLia;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Files;
using TelbeLia.Controls;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using AlbumMaker.Controls;
using System.Collections.Generic;
using System.Linq;
using TelbeLia.Coupons;
using TelbeLia.FinishingLogics;

namespace AlbumMaker
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        //****************************************
        #region Albummaker & TemplaeMaker FUNCTIONS

        private PointF[] GetElementPoints(TmplFileElement element)
        {
            // The centre of the element is its top-left corner plus half its size; for example,
            // LeftReal 10 and WidthReal 20 give x = 20. Every value is rounded to m_decimals so
            // the safe-area tests work on stable numbers.
            double x = Math.Round(element.LeftReal + (element.WidthReal / 2), m_decimals);
            double y = Math.Round(element.TopReal + (element.HeightReal / 2), m_decimals);
            // Rotate is held in degrees and converted to radians for Math.Cos and Math.Sin.
            double angleRad = Math.Round(element.Rotate * Math.PI / 180, m_decimals);
            // Each point is the centre offset by signed half-width and half-height terms combined
            // with the cosine and sine of the angle. The safe-area checks compare these four
            // points against the page rectangles.
            PointF[] points = new PointF[]{
				new PointF((float)Math.Round((x + (-element.WidthReal / 2) * Math.Cos(angleRad) + (element.HeightReal / 2) * Math.Sin(angleRad)), m_decimals), (float)Math.Round((y + (element.WidthReal / 2) * Math.Sin(angleRad) + (element.HeightReal / 2) * Math.Cos(angleRad)), m_decimals)),
				new PointF((float)Math.Round((x + (element.WidthReal / 2) * Math.Cos(angleRad) + (element.HeightReal / 2) * Math.Sin(angleRad)), m_decimals), (float)Math.Round((y + ( - element.WidthReal / 2) * Math.Sin(angleRad) + (element.HeightReal / 2) * Math.Cos(angleRad)), m_decimals)),
				new PointF((float)Math.Round((x + (element.WidthReal / 2) * Math.Cos(angleRad) + (-element.HeightReal / 2) * Math.Sin(angleRad)), m_decimals), (float)Math.Round((y + ( - element.WidthReal / 2) * Math.Sin(angleRad) + (-element.HeightReal / 2) * Math.Cos(angleRad)), m_decimals)),
				new PointF((float)Math.Round((x + (-element.WidthReal / 2) * Math.Cos(angleRad) + (-element.HeightReal / 2) * Math.Sin(angleRad)), m_decimals), (float)Math.Round((y + (element.WidthReal / 2) * Math.Sin(angleRad) + (-element.HeightReal / 2) * Math.Cos(angleRad)), m_decimals))
            };
            return points;
        }

        /// <summary>
        /// Returns true only when every point lies inside the rectangle, and stops at the first
        /// point outside. An empty point array returns false, because ret keeps its initial value.
        /// </summary>
        protected bool Contains(RectangleF rectangle, PointF[] points)
        {
            bool ret = false;
            for (int n = 0; n < points.Length; n++)
            {
                ret = rectangle.Contains(points[n]);
                if (false == ret)
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Returns true when no single safe area holds all four element points. An element that
        /// fits inside any one area counts as not over. With an empty area array the loop never
        /// runs and the result is false.
        /// </summary>
        protected bool SafeAreaOver(RectangleF[] albumPageSafeAreas, TmplFileElement element)
        {
            bool ret = true;
            PointF[] points = GetElementPoints(element);
            for (int n = 0; n < albumPageSafeAreas.Length; n++)
            {
                ret = Contains(albumPageSafeAreas[n], points);
                if (true == ret)
                    break;
            }
            return !ret;
        }

        /// <summary>
        /// Returns false for a null template or when the page has no safe areas. Otherwise it
        /// returns true as soon as one text element falls outside every safe area.
        /// </summary>
        protected bool SafeAreaOver(TemplateFileSingle templateFileSingle, int pageIndex, AlbumPageType albumPageType, AlbumTypeData albumTypeData)
        {
            bool ret = false;
            if (null != templateFileSingle)
            {
                RectangleF[] albumPageSafeAreas = GetAlbumPageSafeAreas(templateFileSingle, pageIndex, albumPageType, albumTypeData);
                if (null != albumPageSafeAreas && albumPageSafeAreas.Length > 0)
                {
                    foreach (TmplFileElement element in templateFileSingle.Elements)
                    {
                        // Only plain text elements that are not barcodes, and RTF text elements
                        // that are not fold text, are checked. Pictures and other elements may
                        // extend past the safe area.
                        if ((element is TxtInstance && !(element as TxtInstance).Barcode) || (element is RTFTextInstance && !(element as RTFTextInstance).IsFoldTextElement))
                        {
                            ret = SafeAreaOver(albumPageSafeAreas, element);
                            if (ret)
                                break;
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Walks PagesData and AlbumOrderData.Pages by the same index, so both lists must be in the
        /// same page order. Every offending page is appended to the caller's list, which is not
        /// cleared first.
        /// </summary>
        private void CollectSaveArreaOverPages(List<AlbumOrderData.AlbumPage> pages)
        {
            for (int n = 0; n < m_commonData.PagesData.Count; n++)
            {
                if (SafeAreaOver(((PageData)m_commonData.PagesData[n]).TemplateFileSingle, n, ((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[n]).PageType, m_commonData.AlbumData.AlbumTypeData))
                    pages.Add((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[n]);
            }
        }
        protected bool AddAlbumPage(bool duplicate)
        {
            if (m_commonData.AlbumOrderData == null)
                return false;

            // New middle pages can only be added while the current page is a Middle or SingleFirst
            // page. Any other page type gets a message and false.
            AlbumPageType apt = GeneralUtils.GetAlbumPageType(m_commonData);

            if (apt != AlbumPageType.Middle && apt != AlbumPageType.SingleFirst)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13061), ApplicationTexts.Global.Text(2));
                return false;
            }

            int n = GeneralUtils.AlbumMiddlePagesNumber(m_commonData);
            // The limit is the album type's MaxPageCount, counted over middle pages only. The
            // message shows both the minimum and the maximum.
            if (n >= m_commonData.AlbumData.AlbumTypeData.MaxPageCount)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10157) + " " + m_commonData.AlbumData.AlbumTypeData.MinPageCount + " " + ApplicationTexts.Global.Text(10158) + " " + m_commonData.AlbumData.AlbumTypeData.MaxPageCount + " " + ApplicationTexts.Global.Text(10159), ApplicationTexts.Global.Text(2));
                return false;
            }

            #region Middle template selection Dlg

            string pckPath = "";
            int coverIndex = -1;
            bool doRelTemplateAdj = false;
            // Relative template adjustment is enabled only when the album has neither a background
            // image nor a background colour. The inverted value is what AddMiddlePage receives.
            if (m_commonData.AlbumData.AlbumOrderData.BGImage == "" && m_commonData.AlbumData.AlbumOrderData.BGColor == Color.Transparent)
                doRelTemplateAdj = true;
            if (!duplicate)
            {
                DialogResult dr = GeneralUtils.SelectTemplate(m_commonData, m_commonData.AlbumData.TemplateSetData, -1, AlbumPageType.Middle, true, true, ref doRelTemplateAdj, ref pckPath, ref coverIndex, m_toolBoxUtil, listViewTemplates);
                if (dr == DialogResult.Cancel)
                    return false;
            }
            else
            {
                // Duplicating skips the template dialog and reuses the package of the current
                // page. Relative adjustment is always enabled in this case.
                pckPath = GeneralUtils.GetPckPath(m_commonData.AlbumData, m_commonData, m_commonData.Page1);
                doRelTemplateAdj = true;
            }
            this.Refresh();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            if (pckPath == "")
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10035), ApplicationTexts.Global.Text(2));
                return false;
            }

            #endregion Middle template selection Dlg

            // Add the page in the relevant file structure:
            int afterListViewPage = -1;
            int nLvIndex = listViewAlbumPages.SelectedItems.Count - 1;
            // The new page goes after the last item in the selection. With no selection, -1 is
            // passed.
            if (listViewAlbumPages.SelectedItems.Count > 0) afterListViewPage = (int)listViewAlbumPages.SelectedItems[nLvIndex];
            int rv = 0;
            int addedAfterPage = -1;
            if (!m_albumIo.AddMiddlePage(pckPath, null, 0, afterListViewPage, !doRelTemplateAdj, ref addedAfterPage, ref rv, true))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10035), ApplicationTexts.Global.Text(2));
                return false;
            }

            // Update album page list control
            m_commonData.Page1 = addedAfterPage;
            if (m_commonData.Page1 >= 0)
            {
                PageData upd = (PageData)m_commonData.AlbumData.PagesData[m_commonData.Page1];
                // The thumbnail is built only if the page data does not already carry one. If
                // building fails, a message is shown but the list entry is still inserted with a
                // null image.
                if (null == upd.m_image)
                    if (null == (upd.m_image = CreateAlbumPage(m_commonData.Page1)))
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137), ApplicationTexts.Global.Text(2));

                listViewAlbumPages.InsertImage(m_commonData.Page1, upd.m_image, GeneralUtils.GetAlbumPageName(m_commonData, m_commonData.Page1));
                if (afterListViewPage >= 0)
                    listViewAlbumPages.SetImageSelected(afterListViewPage, false);
                listViewAlbumPages.SetImageSelected(m_commonData.Page1, true);
                listViewAlbumPages.ScrollItemToView(m_commonData.Page1);

                lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1);
            }
            // Saves the page structure before the image-usage counts are updated, so the new page
            // exists on disk.
            SaveAlbum(false, false); // saves changes to the album order so far (force=false  implies  save only if dirty)
            UpdateAlbumPagesListViewLabels();

            UpdateImageUsageAfterAddPage(m_commonData.Page1);

            // For a duplicate, each picture element with a file name adds one usage of that file
            // on the new page. Pictures with an empty FileName are skipped.
            if (duplicate)
            {
                TemplateFileSingle cloneTemplate = m_commonData.PageTemplate1;
                for (int n1 = 0; n1 < cloneTemplate.Elements.Count; n1++)
                {
                    TmplFileElement element = (TmplFileElement)cloneTemplate.Elements[n1];
                    if (element.Type == TmplFileElement.ElTypes.Pic)
                    {
                        PicInstance pic = (PicInstance)element;
                        if (pic.FileName != "")
                        {
                            AddImageUsage(pic.FileName, 1, m_commonData.Page1);
                        }
                    }
                }
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;

            return true;
        }

        protected bool AddTemplateSetPage(bool showDlg)
        {
            // A template set must be loaded and have a name. Both failures show the same message.
            if (m_commonData.FileTemplateSet == null || m_commonData.FileTemplateSet.TemplateSet == null)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10146), ApplicationTexts.Global.Text(2));
                return false;
            }
            if (m_commonData.FileTemplateSet.TemplateSet.Name == "")
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10146), ApplicationTexts.Global.Text(2));
                return false;
            }

            int insertAfterIndex = -1;
            int nLvIndex = listViewAlbumPages.SelectedItems.Count - 1;
            if (nLvIndex >= 0) insertAfterIndex = (int)listViewAlbumPages.SelectedItems[nLvIndex]; // we start from the end since we want just one index - the latest selected...
            // With nothing selected, the new page goes after page 0.
            if (insertAfterIndex < 0) insertAfterIndex = 0; // at least we should insert after the first page

            // The default page type comes from the template set position where the page will be
            // inserted. The dialog below can replace it.
            AlbumPageType pageType = GeneralUtils.GetTemplateSetPageType(m_commonData.TemplateSetData.FileTemplateSet.TemplateSet, insertAfterIndex);
            AlbumPageType selectedPageType = pageType;

            // The default size is taken from the first page's template. When the dialog is shown,
            // its cover size replaces this.
            PageData pageData = (PageData)m_commonData.PagesData[0];
            double Width = pageData.TemplateFileSingle.SizeX;
            double Height = pageData.TemplateFileSingle.SizeY;

            if (showDlg)
            {
                // select between left and right (or single page) template
                AlbumPageTypeDlg albumPageTypeDlg = new AlbumPageTypeDlg(m_commonData, pageType);
                if (albumPageTypeDlg.ShowDialog() != DialogResult.OK)
                    return false;

                selectedPageType = albumPageTypeDlg.SelectedType;
                Width = albumPageTypeDlg.CoverSizeX;
                Height = albumPageTypeDlg.CoverSizeY;
            }

            this.Refresh();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            string pckPath = "";
            string pckImagePath = "";
            string useLocalImage = "";
            int page1 = -1;
            // If the first attempt fails, the template set is resolved again by name and the add
            // is retried once. A second failure shows a message, restores the cursor and returns
            // false.
            if (!m_albumIo.AddTemplateSetPage(ref pckPath, ref pckImagePath, ref useLocalImage, insertAfterIndex, selectedPageType, ref page1, m_commonData.TemplateSetData))
            {
                m_albumIo.ResolveTemplateSet(m_commonData.TemplateSetData.FileTemplateSet.TemplateSet.Name);
                if (!m_albumIo.AddTemplateSetPage(ref pckPath, ref pckImagePath, ref useLocalImage, insertAfterIndex, selectedPageType, ref page1, m_commonData.TemplateSetData))
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10146), ApplicationTexts.Global.Text(2));
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    return false;
                }
            }

            bool isSpread = m_commonData.TemplateSetData.FileTemplateSet.TemplateSet.BindingMethod == BindingMethodTypes.Spread;
            pckPath = GeneralUtils.GetPckPath(m_commonData, page1);
            m_commonData.Page1 = page1;
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate1;
            // Page1 is switched to the new page first, so PageTemplate1 is the template that gets
            // loaded from the new package.
            templateFileSingle.ReadTemplate(pckPath);

            SampleImageData sampleImage = new SampleImageData();
            sampleImage.m_commonData = m_commonData.ConfigData;
            sampleImage.m_pck = pckPath;
            sampleImage.m_tmpl = templateFileSingle;
            sampleImage.m_redirectThumbs = false;
            sampleImage.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
            if (m_commonData.DataBase != null)
                sampleImage.m_dataBase = m_commonData.DataBase.Handle;
            sampleImage.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);

            bool isOK = false;
            // isOK stays true only if both the sample image is created and the template set file
            // is written. If either fails, the list view is left unchanged and the message below
            // is shown.
            if (isOK = TemplateMakerUtils.CreateAlbumPage(sampleImage))
            {
                if (isOK = m_commonData.FileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, m_commonData.FileTemplateSet.TemplateSet.Name))
                {
                    PageData upd = (PageData)m_commonData.PagesData[page1];
                    upd.m_image = sampleImage.m_image;
                    upd.m_changed = true;
                    // Both flags are set so a later save writes the page and its sample file.
                    upd.m_sampleFileChanged = true;
                    long landscapeCount = 0;
                    long portraitCount = 0;
                    TemplateSetData.Page page = m_commonData.TemplateSetPage1;
                    // The portrait and landscape counts of the new page are stored on the template
                    // set page entry. Its display name is built from that entry.
                    GeneralUtils.CountPortraitLandscape(templateFileSingle, ref landscapeCount, ref portraitCount);
                    page.LandscapeCount = landscapeCount;
                    page.PortraitCount = portraitCount;
                    string name = GeneralUtils.GetTemplateSetTypeDisplayName(page, insertAfterIndex);
                    listViewAlbumPages.InsertImage(m_commonData.Page1, upd.m_image, name);
                    if (insertAfterIndex >= 0)
                        listViewAlbumPages.SetImageSelected(insertAfterIndex, false);
                    listViewAlbumPages.SetImageSelected(m_commonData.Page1, true);
                    listViewAlbumPages.ScrollItemToView(m_commonData.Page1);

                    if (m_commonData.Page1 >= 0)
                    {
                        lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1);
                    }
                    UpdateTemplateSetPagesListViewLabels();
                }
            }
            if (!isOK)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10146), ApplicationTexts.Global.Text(2));
            }

            return isOK;
        }


        protected void DeleteAlbumPages(ArrayList selectedPages)
        {
            if (m_commonData.AlbumOrderData == null)
                return;

            // Deleting is refused outright when the album has only one middle page.
            if (GeneralUtils.IsThereASingleMiddlePageInAlbum(m_commonData))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10296), ApplicationTexts.Global.Text(2));
                return;
            }

            ProgressManager progressManager = new ProgressManager();
            progressManager.InitProgressDisplay(0, selectedPages.Count, 1, ApplicationTexts.Global.Text(10308), !ApplicationTexts.Global.RightToLeft);
            // The loop runs from the end of the list. When the list is in ascending page order,
            // later pages are removed first, so the indexes still to be processed do not shift.
            for (int i = selectedPages.Count - 1; i >= 0; i--)
            {
                progressManager.UpdateProgress();
                int middlesCount = GeneralUtils.AlbumMiddlePagesNumber(m_commonData);
                // The minimum page count is checked before each deletion. Reaching it saves what
                // has been deleted so far and stops, leaving the remaining selections undeleted.
                if (middlesCount <= m_commonData.AlbumData.AlbumTypeData.MinPageCount)
                {
                    progressManager.CleanProgressDisplay();
                    this.Refresh();
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10157) + " " + m_commonData.AlbumData.AlbumTypeData.MinPageCount + " " + ApplicationTexts.Global.Text(10158) + " " + m_commonData.AlbumData.AlbumTypeData.MaxPageCount + " " + ApplicationTexts.Global.Text(10159), ApplicationTexts.Global.Text(2));
                    SaveAlbum(false, false);
                    return; // return directly and do not process any more deletes
                }

                int page = (int)selectedPages[i];
                // Non-middle pages such as covers get a stop message and are skipped. The loop
                // then goes on to the next selected page.
                if (GeneralUtils.GetAlbumPageType(m_commonData, page) != AlbumPageType.Middle)
                    MessageBox.Show(ApplicationTexts.Global.Text(10154), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (ApplicationTexts.Global.RightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0) | MessageBoxOptions.DefaultDesktopOnly);
                else
                {
                    // If deleting the folder fails, a message is shown but the page is still
                    // removed from the data and the list.
                    if (!m_albumIo.DeletePageFolder(page))
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10265), ApplicationTexts.Global.Text(2));
                    }
                    // move the subsequent folders page back
                    // Find last middle page:
                    int lastAlbumPage = GeneralUtils.FindAlbumLastMiddlePage(m_commonData);
                    string middleFolder = GeneralUtils.PageFolderName(AlbumPageType.Middle);
                    // Move all next pages forward one index:
                    for (int lap = page + 1; lap <= lastAlbumPage; lap++)
                    {
                        // The following folders are renumbered by -1 to close the gap. For
                        // example, deleting middle page 2 of pages 1 to 5 moves folders 3, 4 and 5
                        // to 2, 3 and 4.
                        GeneralUtils.MoveAlbumPageFolder(lap, -1, middleFolder, m_commonData);
                    }

                    // Remove page data for this page index:
                    m_commonData.AlbumOrderData.Pages.RemoveAt(page);
                    // The order pages and the page data are removed at the same index to keep the
                    // two parallel lists aligned.
                    m_commonData.PagesData.RemoveAt(page);
                    // Remove item from album panel
                    RemoveListViewPage(page);

                    UpdateImageUsageAfterDeletePage(page);
                }
            }
            progressManager.CleanProgressDisplay();
            SaveAlbum(false, false);
        }
        /// <summary>
        /// After removal the same index is selected if it is still valid, otherwise the one before
        /// it, otherwise none. For example, removing index 4 from 5 items leaves 4 items, so index
        /// 3 is selected.
        /// </summary>
        protected void RemoveListViewPage(int index)
        {
            listViewAlbumPages.RemoveImage(index);
            if (index < listViewAlbumPages.Count && index >= 0)
                m_commonData.Page1 = index;
            else if (index - 1 < listViewAlbumPages.Count && index - 1 >= 0)
                m_commonData.Page1 = index - 1;
            else
                m_commonData.Page1 = -1;

            if (m_commonData.Page1 > -1)
                listViewAlbumPages.SetImageSelected(m_commonData.Page1, true, true);
            else
                listViewAlbumPages.Refresh();
        }
        /// <returns>True if successful.</returns>
        protected bool SaveAlbum(bool savePages, bool createSamples)
        {
            // Passes force = false through to the sample-image creation.
            return SaveAlbum(savePages, createSamples, false);
        }

        protected bool SaveAlbum(bool savePages, bool createSamples, bool force)
        {
            string errorMsg = string.Empty;
            bool retVal = false;

            // The price is recalculated only when prices are shown and the order is still unpaid.
            // The new total is copied into the order summary.
            if (!m_commonData.LocalConfig.HidePrice)
            {
                if (m_commonData.AlbumOrderData.WasPaid == PaymentStatusTypes.NotPayed)
                {
                    m_commonData.AlbumOrderData.PriceData = OrderPriceData.CalculatePrice(m_commonData.LocalConfig, m_commonData.AlbumOrderData, m_commonData.AlbumOrderData.ShippedCustomers, GeneralUtils.GetAlbumImages(m_commonData).Count, m_commonData.AlbumData.AlbumTypeData, m_commonData.Prices, null, null);
                    // update order summary
                    m_commonData.AlbumOrderData.OrderData.TotalPrice = m_commonData.AlbumOrderData.PriceData.TotalPrice;
                }
            }

            if (savePages)
            {
                // Saving pages clears every page's undo history first, so saved states cannot be
                // undone.
                for (int n = 0; n < m_commonData.PagesData.Count; n++)
                {
                    ((PageData)m_commonData.PagesData[n]).ClearUndo();
                }
            }

            if (retVal = m_albumIo.SaveAlbum(savePages))
            {
                // Sample images are made only when pages are saved as well. force is passed on to
                // CreateAlbumSampleImages.
                if (savePages && createSamples)
                {
                    if (!(retVal = m_albumIo.CreateAlbumSampleImages(this, force, 10279)))
                    {
                        errorMsg = ApplicationTexts.Global.Text(10155);
                    }
                }
            }
            else
            {
                errorMsg = ApplicationTexts.Global.Text(10036);
            }

            // A message is shown only on failure. A save failure and a sample-image failure each
            // have their own text.
            if (!retVal)
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    CultureSupport.ShowMessageBox(errorMsg, ApplicationTexts.Global.Text(2));
                }
            }

            return retVal;
        }
        protected void SaveTemplateSetPage(int index)
        {
            // Writes the template of the page at index back to that page's package path. The
            // clipart folder is passed along with it.
            string file = GeneralUtils.GetPckPath(m_commonData, index);
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(index);
            templateFileSingle.SaveTemplate(file, m_commonData.ConfigData.ClipartFolder);
        }
        /// <summary>
        /// Writes the template set file first, then every page template, then regenerates the
        /// sample images. Only a sample-image failure is reported.
        /// </summary>
        protected void SaveTemplateSet()
        {
            m_commonData.FileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, m_commonData.FileTemplateSet.TemplateSet.Name);
            for (int n = 0; n < m_commonData.FileTemplateSet.TemplateSet.Pages.Count; n++)
            {
                SaveTemplateSetPage(n);
            }
            // save sample files
            if (!m_albumIo.CreateSampleImages(false /*recreateCroppedImages*/))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10204), ApplicationTexts.Global.Text(2));
            }
        }

        /// <summary>
        /// A null item array does nothing. The fields set here record that a background opacity
        /// dialog is open, whether the value applies to all items, and which items are being
        /// edited. m_bgItems is cleared again once the modal dialog closes.
        /// </summary>
        private void ShowBGOpacityDialog(TelbeLia.Files.BgFileElement.MultipleBgItem[] itmes, bool applyOpacityOnAll)
        {
            if (itmes != null)
            {
                m_showOpaqueBGDlg = true;
                m_applyOpacityOnAll = applyOpacityOnAll;
                m_bgItems = itmes;
                m_opaqueBGDlg.Text = ApplicationTexts.Global.Text(10529);// "Background darkness";
                // The dialog starts with the opacity and back colour of the first item that has a
                // template.
                for (int n = 0; n < m_bgItems.Length; n++)
                {
                    if (m_bgItems[n].Template != null)
                    {
                        m_opaqueBGDlg.BgOpacity = m_bgItems[n].Template.Opacity;
                        m_opaqueBGDlg.BgBackColor = m_bgItems[n].BackColor;
                        break;
                    }
                }
                m_opaqueBGDlg.AllowTransparentBackColor = false;

                // m_bgOpacity = true marks background mode. The element dialog sets it to false.
                m_bgOpacity = true;
                m_opaqueDialogOpen = true;
                m_opaqueBGDlg.ShowDialog();
                m_opaqueDialogOpen = false;
                m_bgItems = null;
            }
        }

        public void ShowElementOpacityDialog()
        {
            // Does nothing unless a page template exists and at least one of its elements is
            // selected.
            if (m_commonData.PageTemplate1 != null)
            {
                if (GeneralUtils.HasSelectedElements(m_commonData.PageTemplate1))
                {
                    panelDisplayedImage.Refresh();
                    m_showOpaqueElemDlg = true;
                    TmplFileElement element = ClickedElement;
                    if (element != null)
                    {
                        m_opaqueElementDlg.BgOpacity = element.Opacity;
                        // A back colour is shown only for an element that is not fully opaque
                        // (opacity 100). A fully opaque element shows Transparent.
                        if (element.Opacity != 100)
                            m_opaqueElementDlg.BgBackColor = element.BackColor;
                        else
                            m_opaqueElementDlg.BgBackColor = Color.Transparent;
                    }
                    else
                    {
                        m_opaqueElementDlg.BgBackColor = Color.Transparent;
                        m_opaqueElementDlg.Opacity = 100;
                    }

                    m_opaqueElementDlg.Text = ApplicationTexts.Global.Text(10529); // "Background darkness";
                    // An undo step is recorded before the dialog opens, so the opacity change can
                    // be undone as one step.
                    m_commonData.PageData1.AddUndo();
                    m_bgOpacity = false;
                    m_opaqueDialogOpen = true;
                    m_opaqueElementDlg.ShowDialog();
                    m_opaqueDialogOpen = false;
                    // The values left in the dialog are applied after it closes, whatever button
                    // closed it.
                    opaqueDlgOpacityChanged(m_opaqueElementDlg.BgOpacity, m_opaqueElementDlg.BgBackColor);
                }
            }
        }
        #endregion Albummaker & TemplaeMaker FUNCTIONS

        #region Albummaker & TemplateMaker EVENT HANDLERS

        public void onImagesContextClick(object sender, System.EventArgs e)
        {
            m_mouseUtils.OnImagesContextClick(sender, e);
        }
        public void listViewTemplates_DoubleClick(object sender, System.EventArgs e)
        {
            // Template changes on the page apply only in album display. In other modes the
            // double-click only refreshes the displayed sample and the page list.
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
                {
                    AlbumPageType type = ((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[m_commonData.Page1]).PageType;
                    // For an external-cover album whose current page is a spread or spiral cover,
                    // the cover colour and material are stored in _coverColor and _coverMaterial
                    // and then cleared on the order before the template changes.
                    if (AlbumPageType.SpreadCover == type || AlbumPageType.SpiralCover == type)
                    {
                        _coverColor = m_commonData.AlbumData.AlbumOrderData.CoverColor;
                        _coverMaterial = m_commonData.AlbumData.AlbumOrderData.CoverMaterial;
                        m_commonData.AlbumData.AlbumOrderData.CoverColor = string.Empty;
                        m_commonData.AlbumData.AlbumOrderData.CoverMaterial = string.Empty;
                    }
                }
                m_mouseUtils.ClearSelected();
                // If the template change is not applied, the method returns without refreshing the
                // sample or the page list.
                if (!m_toolBoxUtil.ChangePageTemplate())
                {
                    return;
                }
            }

            UpdateDisplayedSample();
            listViewAlbumPages.Refresh();
        }
        public void listViewFrames_DoubleClick(object sender, System.EventArgs e)
        {
            m_toolBoxUtil.ChangeFrame();
        }
        public void listViewEffects_DoubleClick(object sender, System.EventArgs e)
        {
            m_toolBoxUtil.AddEffect();
        }
        public void listViewMasks_DoubleClick(object sender, System.EventArgs e)
        {
            m_toolBoxUtil.ChangeMask();
        }
        public void listViewBG_DoubleClick(object sender, System.EventArgs e)
        {
            m_toolBoxUtil.ChangeBG();
        }
        /// <summary>
        /// The list-view and page mouse handlers below pass the event straight to m_mouseUtils,
        /// which tracks clicks, drags and selection.
        /// </summary>
        private void listViews_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnLVMouseDown(sender, e);
        }

        private void listViews_MouseMove(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnLVMouseMove(sender, e);
        }

        private void listViews_MouseUp(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnLVMouseUp(sender, e);
        }
        private void listViewImages_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnLVImagesMouseDown(sender, e);
        }

        private void picDisplayedPage_MouseMove(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnMouseMove(e);
        }

        private void picDisplayedPage_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnMouseDown(sender, e);
        }
        private void listViewImages_MouseMove(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnLVImagesMouseMove(sender, e);
        }
        private void picDisplayedPage_MouseEnter(object sender, EventArgs e)
        {
            m_mouseUtils.OnMouseEnter(sender, e);
        }
        private void picDisplayedPage1_MouseLeave(object sender, EventArgs e)
        {
            m_mouseUtils.OnMouseLeave(e);
        }
        private void MainForm_MouseUp(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnMainMouseUp();
        }
        private void MainForm_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnMainMouseDown();
        }
        private void my_MouseUp(object sender, MouseEventArgs e)
        {
            m_mouseUtils.OnMouseUp(sender, e);
        }
        /// <summary>
        /// Creates a new album.
        /// </summary>
        private void miFileNew_Click(object sender, System.EventArgs e)
        {
            // An open album or template set is offered for saving and closed before the new-album
            // dialog opens. The wait cursor covers that work.
            if (m_commonData.DisplayType != DisplayTypes.None)
            {
                Application.UseWaitCursor = true;
                PromptToSave();
                CloseDisplayedItem();
                Application.UseWaitCursor = false;
            }

            NewAlbumDlg newAlbumDlg = new NewAlbumDlg(m_commonData, m_albumIo);
            // The wait cursor is turned off once the dialog is on screen.
            newAlbumDlg.Shown += (s, a) => Application.UseWaitCursor = false;

            if (newAlbumDlg.ShowDialog(this) == DialogResult.OK)
            {
                this.Refresh();
                if (newAlbumDlg.AlbumData != null)
                {
                    // Only an OK result with non-null album data opens the new album.
                    OpenAlbum(newAlbumDlg.AlbumData.AlbumOrderData);
                }
            }
            this.Refresh();
            newAlbumDlg.Dispose();
        }
        /// <summary>
        /// Opens or deletes an album.
        /// </summary>
        private void miFileOpen_Click(object sender, System.EventArgs e)
        {
            OpenAlbumDlgType albumDlgType = OpenAlbumDlgType.Open;
            // The same handler serves Open and Delete, and the sender decides which. The delete
            // menu item switches the dialog to delete mode.
            if (sender == miFileDelete)
                albumDlgType = OpenAlbumDlgType.Delete;

            ArrayList ordersList = new ArrayList();
            // The dialog lists the orders read from disk, and SelectedOrderIndex indexes into this
            // same list.
            m_albumIo.ReadOrdersFromDisk(ordersList, false, true, false);

            OpenAlbumDlg openAlbumDlg = new OpenAlbumDlg(ordersList, m_commonData, m_albumIo, albumDlgType);
            DialogResult result = openAlbumDlg.ShowDialog();
            // An album deleted in the dialog while it is open here is closed too.
            if (m_commonData.DisplayType == DisplayTypes.Album &&
                openAlbumDlg.DeletedAlbums.Contains(m_commonData.AlbumOrderData.OrderData.Number))
            {
                CloseDisplayedItem();
            }
            if (result != DialogResult.OK)
            {
                this.Refresh();
                return;
            }
            // In delete mode the dialog carries out the deletion itself, so only a refresh is
            // needed here.
            if (albumDlgType == OpenAlbumDlgType.Delete)
            {
                this.Refresh();
            }
            else
            {
                AlbumOrderData selectedOrder = (AlbumOrderData)ordersList[openAlbumDlg.SelectedOrderIndex];

                // check if the order is in swap folder:
                if (m_commonData.IsLabUser)
                {
                    FileAlbumOrder albumOrder = new FileAlbumOrder();
                    albumOrder.ReadAlbumOrder(m_commonData.LocalConfig.BaseFolder, selectedOrder.OrderData.Number, m_commonData.ConfigData.AlbumFolder);
                    albumOrder.AlbumOrder.OrderData = selectedOrder.OrderData;
                    selectedOrder = albumOrder.AlbumOrder;
                }
                this.Refresh();
                OpenAlbum(selectedOrder);
            }
        }
        #endregion Albummaker & TemplateMaker EVENT HANDLERS
    }
}
