/*
 * Handles copying and pasting of page elements and of background items, vertical stacking of
 * selected elements, and adding new picture, text and clipart elements to the current page.
 * CopySelected fills m_copiedElements with element duplicates and m_copiedElementsData with file
 * bytes keyed by file name; PasteSelected later places those elements with a computed shift.
 * Background copy stores one MultipleBgItem together with its layout and slot type; the
 * PasteBackround overloads replay it after SetBgLayout has aligned the destination page's layout.
 * Editing methods record an undo step on the page data before changing the template, then refresh
 * the displayed sample or invalidate the page picture box. Positions are kept both in real units
 * and in pixels, converted with AlbumIO's ToPixel and ToReal methods against the template's SizeX,
 * SizeY and a cover flag.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Web.UI;

using TelbeLia.Utilities;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Controls;

using MultipleBgItem = TelbeLia.Files.BgFileElement.MultipleBgItem;
using MultipleBgLayout = TelbeLia.Files.BgFileElement.MultipleBgLayout;
using MultipleBgItemType = TelbeLia.Files.BgFileElement.MultipleBgItemType;

namespace AlbumMaker.Utils
{
    /// <summary>
    /// Is responsible for the mouse creation/selection/drag drop/resize elements 
    /// from all main forms both for the screen and printing templates.
    /// </summary>
    public partial class MouseEventsUtils
    {
        #region Copy,Paste Methods

        /// <summary>
        /// Makes remove V spacing.
        /// </summary>
        public void MakeRemoveVSpacing()
        {
            // Stacking needs at least two selected elements; with zero or one, nothing moves and
            // no undo step is recorded.
            if (m_selectedElements.Count < 2) return;
            // The undo step is recorded before any element is moved, so a single undo restores
            // every moved element.
            m_commonData.PageData1.AddUndo();
            TemplateFileSingle TmplSingle = m_commonData.PageTemplate1;
            AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData, m_commonData.Page1);
            bool IsCover = GeneralUtils.IsAlbumCover(pageType);
            TmplFileElement el = (TmplFileElement)m_selectedElements[0];
            // Gap added below each previous element; at 0 the elements end up touching edge to
            // edge.
            double dY = 0;

            #region sort selected elements vertically
            // Insertion sort by pixel Top: each element goes before the first already-sorted
            // element whose Top is strictly greater, so equal Tops keep selection order. For
            // example, selected Tops 50, 10, 50 sort as 10, the first 50, then the second 50.
            ArrayList sortedList = new ArrayList();
            for (int i = 0; i < m_selectedElements.Count; i++)
            {
                TmplFileElement el2 = (TmplFileElement)m_selectedElements[i];
                bool added = false;
                for (int j = 0; j < sortedList.Count; j++)
                {
                    TmplFileElement el3 = (TmplFileElement)sortedList[j];
                    if (el3.Top > el2.Top)
                    {
                        sortedList.Insert(j, el2);
                        added = true;
                        break;
                    }
                }
                if (!added) sortedList.Add(el2);
            }
            #endregion

            // The topmost element stays where it is. Each following element is moved so that its
            // TopReal equals the previous element's TopReal plus HeightReal plus dY, using the
            // already-moved previous element, so the moves cascade. Example: first at TopReal 2
            // with HeightReal 3 puts the second at 5; if the second has HeightReal 1, the third
            // goes to 6.
            for (int i = 1; i < sortedList.Count; i++)
            {
                TmplFileElement elPrev, elCur;
                elPrev = (TmplFileElement)sortedList[i - 1];
                double prevBottom = elPrev.TopReal + elPrev.HeightReal;
                elCur = (TmplFileElement)sortedList[i];
                elCur.TopReal = prevBottom + dY;
                // The pixel Top is recomputed from the new real value so drawing matches the moved
                // position; horizontal position is left unchanged.
                elCur.Top = m_commonData.MainForm.AlbumIO.ToPixelH(elCur.TopReal, TmplSingle.SizeY, IsCover);
            }

            m_commonData.MainForm.UpdateDisplayedSample();
        }

        /// <summary>
        /// Collects the element files.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="element">The element.</param>
        /// <param name="templateFolder">The template folder.</param>
        /// <returns></returns>
        private StringCollection CollectElementFiles(StringCollection files, TmplFileElement element, string templateFolder)
        {
            string elmPath = string.Empty;

            // The mask file is resolved relative to templateFolder; the Contains check keeps each
            // path once, so two elements sharing one mask add a single entry.
            if (element.Mask != string.Empty)
            {
                elmPath = Path.Combine(templateFolder, element.Mask);
                if (!files.Contains(elmPath))
                {
                    files.Add(elmPath);
                }
            }
            // Bitmap and stamp elements also contribute their image Path, resolved against the
            // same folder and deduplicated the same way.
            if (element is BmpInstance || element is StampInstance)
            {
                elmPath = Path.Combine(templateFolder, (element as BmpInstance).Path);
                if (!files.Contains(elmPath))
                {
                    files.Add(elmPath);
                }
            }
            // Returns the same collection that was passed in, filled in place, so callers may
            // ignore the return value.
            return files;
        }

        /// <summary>
        /// Copies selected items to clipboard
        /// </summary>
        public void CopySelected()
        {
            // Resetting the paste shift makes the first paste after a new copy start from the base
            // offset in PasteSelected.
            m_pasteShiftX = 0;
            m_pasteShiftY = 0;
            // A new copy replaces the whole previous clipboard, both elements and file bytes.
            m_copiedElements.Clear();
            m_copiedElementsData.Clear();

            StringCollection imageFiles = new StringCollection();
            // The source page index is remembered; PasteSelected and CopiedElementIsSelected
            // compare it with the current page.
            m_copyPageIndex = m_commonData.Page1;
            string pageFolder = GeneralUtils.GetPageFolder(m_commonData, m_copyPageIndex);

            for (int i = 0; i < m_selectedElements.Count; i++)
            {
                // Elements are stored through DuplicateElement; a null result is skipped, so it is
                // neither stored nor has its files collected.
                TmplFileElement el = DuplicateElement((TmplFileElement)m_selectedElements[i]);
                if (el != null)
                {
                    CollectElementFiles(imageFiles, el, pageFolder);
                    m_copiedElements.Add(el);
                }
            }

            #region collect files
            // File bytes are keyed by file name without folder, so when two collected paths share
            // a file name only the first one read is kept.
            string fileName = string.Empty;
            for (int i = 0; i < imageFiles.Count; i++)
            {
                fileName = Path.GetFileName(imageFiles[i]);
                if (!m_copiedElementsData.ContainsKey(fileName))
                {
                    // A failed read is written to debug output and skipped; the copied elements
                    // remain, just without that file's bytes.
                    try
                    {
                        m_copiedElementsData.Add(fileName, File.ReadAllBytes(imageFiles[i]));
                    }
                    catch (Exception crap)
                    {
                        Debug.WriteLine(crap.Message);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Removes from copied items.
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        public void RemoveFromCopiedItems(string imagePath)
        {
            // Nothing to search when the clipboard holds no elements.
            if (m_copiedElements.Count == 0) return;
            bool found = false;
            // Only picture elements are checked, comparing their FileName with the file-name part
            // of imagePath, so the folder of imagePath does not matter.
            for (int i = 0; i < m_copiedElements.Count; i++)
            {
                TmplFileElement el2 = (TmplFileElement)m_copiedElements[i];
                if (el2.Type != TmplFileElement.ElTypes.Pic) continue;
                PicInstance im = (PicInstance)el2;
                if (im.FileName == Path.GetFileName(imagePath))
                {
                    found = true;
                    break;
                }
            }
            // A single match clears the whole clipboard, elements and file data, not only the
            // matching element.
            if (found)
            {
                m_copiedElements.Clear();
                m_copiedElementsData.Clear();
            }

        }

        /// <summary>
        /// Copied elements are selected
        /// </summary>
        /// <returns></returns>
        public bool CopiedElementIsSelected()
        {
            // Returns true only when the copy came from the current page, exactly one element was
            // copied, and some selected element has the same Number. For example, a copied element
            // numbered 7 with a selection holding 3 and 7 gives true.
            if (m_copyPageIndex != m_commonData.Page1) return false;
            if (m_copiedElements.Count != 1) return false;
            if (m_selectedElements.Count == 0) return false;
            TmplFileElement celement = (TmplFileElement)m_copiedElements[0];
            for (int i = 0; i < m_selectedElements.Count; i++)
            {
                TmplFileElement element = (TmplFileElement)m_selectedElements[i];
                if (celement.Number == element.Number) return true;
            }
            return false;
        }

        /// <summary>
        /// Pastes the selected.
        /// </summary>
        public void PasteSelected()
        {
            // With nothing copied, the method returns before recording an undo step.
            if (m_copiedElements.Count == 0) return;
            // The undo step is recorded before choosing among the three paste branches, so each of
            // them is undoable.
            m_commonData.PageData1.AddUndo();
            // When only images are selected and a copied picture exists, the paste goes to
            // m_editUtil.PasteDesign instead of adding new elements.
            if (OnlyImagesSelected && CopiedPic != null)
            {
                // Paste photo design
                m_commonData.MainForm.m_editUtil.PasteDesign(false, false, m_commonData.MainForm);

            }
            else if (OneTxtSelected && m_selectedElements.Count > 0 && m_commonData.MainForm.m_editUtil.SelectedIsText())
            {
                // Paste text design
                m_commonData.MainForm.m_editUtil.PasteTextDesign(false, false);
            }
            else
            {
                int dX = 0, dY = 0;
                
                #region Calculate shift 
                // When m_pastePoint lies inside the page box, the shift puts the center of the
                // first copied element on that point. Example: point (300,200), element Left 100,
                // Top 50, size 80x40 gives dX = 300-100-40 = 160 and dY = 200-50-20 = 130. Every
                // element gets the same shift, so their relative layout is kept.
                if (m_commonData.MainForm.picDisplayedPage1.ClientRectangle.Contains(m_pastePoint))
                {
                    // depending on the pasting location
                    Point loc = m_pastePoint;
                    TmplFileElement firstElement = (TmplFileElement)m_copiedElements[0];
                    dX = loc.X - firstElement.Left - firstElement.Width / 2;
                    dY = loc.Y - firstElement.Top - firstElement.Height / 2;
                }
                else
                {
                    // Otherwise the offset cascades. Starting from a fresh copy on the same page,
                    // the shift grows by 20 before use and by 20 after, so repeated pastes land
                    // 40, 80, 120 pixels away. From another page they land 20, 40, 60 pixels away.
                    if (m_copyPageIndex == m_commonData.Page1)
                    {
                        m_pasteShiftX += 20;
                        m_pasteShiftY += 20;
                    }
                    dX = 20 + m_pasteShiftX;
                    dY = 20 + m_pasteShiftY;
                    m_pasteShiftX += 20;
                    m_pasteShiftY += 20;
                }
                #endregion 

                // The selection is cleared before pasting and again afterwards, so no element is
                // left selected once the paste ends.
                ClearSelected();
                TmplFileElement el;
                for (int i = 0; i < m_copiedElements.Count; i++)
                {
                    el = (TmplFileElement)m_copiedElements[i];                    
                    // Target positions are in pixels: each copied element's own Left and Top plus
                    // the common shift.
                    PasteElement(el, el.Left + dX, el.Top + dY);
                }
                ClearSelected();
                m_commonData.MainForm.picDisplayedPage1.Invalidate();
            }
        }

        /// <summary>
        /// Gets the multiple bg item.
        /// </summary>
        /// <param name="templateFileSingle">The templateFileSingle.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns></returns>
        private MultipleBgItem GetMultipleBgItem(TemplateFileSingle templateFileSingle, MultipleBgItemType itemType)
        {
            // Returns null when the template is null, when its background is not of the Multiple
            // type, or when itemType matches none of the five slots.
            MultipleBgItem item = null;
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    switch (itemType)
                    {
                        case MultipleBgItemType.LeftLeft:
                            item = templateFileSingle.BgElement.LeftLeft;
                            break;
                        case MultipleBgItemType.Left:
                            item = templateFileSingle.BgElement.Left;
                            break;
                        case MultipleBgItemType.Center:
                            item = templateFileSingle.BgElement.Center;
                            break;
                        case MultipleBgItemType.Right:
                            item = templateFileSingle.BgElement.Right;
                            break;
                        case MultipleBgItemType.RightRight:
                            item = templateFileSingle.BgElement.RightRight;
                            break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Copies the BG.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <returns></returns>
        public bool CopyBG(int pageIndex, MultipleBgItemType itemType)
        {
            // Fails when the page has no template or its background is not of the Multiple type;
            // no exception is raised for either case.
            bool bSucceeded = false;
            TemplateFileSingle templateFileSingle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
            bSucceeded = (templateFileSingle != null);
            if (bSucceeded)
            {
                bSucceeded = (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple);
                if (bSucceeded)
                {
                    try
                    {
                        // Layout and slot type are stored with the item so a later paste can
                        // rebuild the same layout and choose the same slot.
                        m_copiedBgLayout = templateFileSingle.BgElement.Layout;
                        m_copiedBgPageIndex = pageIndex;

                        m_copiedBgItemType = itemType;
                        // A new item is filled through Copy from the page's slot, and the
                        // clipboard holds that new object rather than the page's own item.
                        m_copiedBgItem = new MultipleBgItem();
                        m_copiedBgItem.Copy(GetMultipleBgItem(templateFileSingle, m_copiedBgItemType));
                    }
                    catch (Exception exc)
                    {
                        // An exception is reported through OnException and treated as a failed
                        // copy.
                        GeneralUtils.OnException(exc);
                        bSucceeded = false;
                    }
                }
            }
            // On any failure the clipboard item is set to null and the page index to -1. PasteBG
            // then does nothing because it checks m_copiedBgItem. The stored layout and slot type
            // are left as they were.
            if (bSucceeded == false)
            {
                m_copiedBgItem = null;
                m_copiedBgPageIndex = -1;
            }
            return bSucceeded;
        }

        /// <summary>
        /// Copies the background slot lying under m_downPoint on the current page, after
        /// VerifyPageBackgrond has succeeded for that page.
        /// </summary>
        public bool CopyBG()
        {
            bool bSucceeded = false;
            // Ensures that the BG exists and is of type "multiple"
            bSucceeded = m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1);
            if (bSucceeded)
            {     
                bSucceeded = CopyBG(m_commonData.Page1, GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, m_downPoint));
            }            
            return bSucceeded;
        }

        public bool PasteBackround(int pageIndex, MultipleBgItemType bgItemType, MultipleBgItem bgItem)
        {
            TemplateFileSingle templateFileSingle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
            // Only pages whose template EditType is Write accept a pasted background.
            if (templateFileSingle.EditType != EditTypes.Write) return false;

            bool bSucceeded = false;
            bSucceeded = (templateFileSingle != null);
            if (bSucceeded)
            {
                bSucceeded = (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple);
                if (bSucceeded)
                {
                    bSucceeded = (bgItem != null);
                    if (bSucceeded)
                    {
                        try
                        {
                            // Verify BG item editing tipe
                            MultipleBgItem destBgItem = GetMultipleBgItem(templateFileSingle, bgItemType);
                            // A destination slot holding a ReadOnly or FixedSize picture refuses
                            // the paste and leaves the slot untouched.
                            if ((destBgItem.Template != null) && (destBgItem.Template is PicInstance))
                            {
                                PicInstance pic = destBgItem.Template as PicInstance;
                                bSucceeded = (pic.EditType != EditTypes.ReadOnly) && (pic.EditType != EditTypes.FixedSize);
                            }
                            if (bSucceeded)
                            {
                                // Remove use prev destBgItem
                                if (destBgItem.Template != null)
                                {
                                    // The old picture's usage count on this page is decreased
                                    // before it is overwritten, and the new picture's count is
                                    // increased after the copy, so the counts stay balanced.
                                    if (destBgItem.Template is PicInstance)
                                        m_commonData.MainForm.RemoveImageUsage((destBgItem.Template as PicInstance).FileName, 1, pageIndex);
                                }
                                // Save bg real width
                                double realWidth = destBgItem.RelativeWidth;
                                // Copy bg item to dest
                                destBgItem.Copy(bgItem);
                                // Restore bg real width
                                destBgItem.RelativeWidth = realWidth;
                                // Update source data
                                if (destBgItem.Template != null)
                                {
                                    if (destBgItem.Template is PicInstance)
                                    {
                                        PicInstance pic = destBgItem.Template as PicInstance;
                                        m_commonData.MainForm.AddImageUsage(pic.FileName, 1, pageIndex);
                                        // ReCalcCropAction
                                        if (bgItemType != m_copiedBgItemType)
                                        {
                                            if (templateFileSingle.BgElement.Layout != MultipleBgLayout.LeftRight)
                                            {
                                                // Remove crop action
                                                double L = 0, T = 0, R = 0, B = 0;
                                                // Only the first action that GetCropParams
                                                // recognizes as a crop is removed; the break stops
                                                // the loop right after RemoveAt, so no index is
                                                // skipped.
                                                for (int i = 0; i < pic.Actions.Count; ++i)
                                                {
                                                    if (ImageAction.GetCropParams(pic.Actions[i], ref L, ref T, ref R, ref B))
                                                    {
                                                        pic.Actions.RemoveAt(i);
                                                        break;
                                                    }
                                                }
                                                // Add default action
                                                m_commonData.MainForm.m_actionsManager.AddDefaultCropAction(destBgItem, pageIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            GeneralUtils.OnException(exc);
                            bSucceeded = false;
                        }
                    }
                }
            }
            return bSucceeded;
        }

        /// <summary>
        /// Switching to a different layout is refused when any background slot holds a ReadOnly or
        /// FixedSize picture; asking for the current layout skips that check.
        /// </summary>
        private bool SetBgLayout(int pageIndex, MultipleBgLayout bgLayout)
        {
            TemplateFileSingle templateFileSingle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
            if (bgLayout != templateFileSingle.BgElement.Layout)
            {
                // Verify dest page placeholders
                MultipleBgItem[] bglist = templateFileSingle.BgElement.GetBgItems();
                for (int n = 0; n < bglist.Length; ++n)
                {
                    if ((bglist[n].Template != null) && (bglist[n].Template is PicInstance))
                    {
                        PicInstance pic = bglist[n].Template as PicInstance;
                        if ((pic.EditType == EditTypes.ReadOnly) || (pic.EditType == EditTypes.FixedSize))
                        {
                            return false;
                        }
                    }
                }
            }

            bool bSucceeded = false;
            // From LeftRight, a request for Center converts the page. From Center, a request for
            // LeftRight converts only Middle, SpreadFirst and SpreadLast pages, yet returns true
            // for every page type. LeftCenterRight, LeftLeftCenterRightRight and any other current
            // layout return false, even when the request matches the current layout.
            switch (templateFileSingle.BgElement.Layout)
            {
                case MultipleBgLayout.LeftRight:
                    bSucceeded = true;
                    if (bgLayout == MultipleBgLayout.Center)
                        m_commonData.MainForm.m_actionsManager.ChangeOnePage_SetCenterLayout(pageIndex);
                    break;
                case MultipleBgLayout.Center:
                    if (bgLayout == MultipleBgLayout.LeftRight)
                    {
                        AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData, pageIndex);
                        // For other page types the layout stays Center while the method still
                        // reports success, so the paste continues into the Center slot.
                        if ((pageType == AlbumPageType.Middle) || (pageType == AlbumPageType.SpreadFirst) || (pageType == AlbumPageType.SpreadLast))
                            m_commonData.MainForm.m_actionsManager.ChangeOnePageBG_SetLeftRightLayout(pageIndex);
                    }
                    bSucceeded = true;
                    break;
                case MultipleBgLayout.LeftCenterRight:
                    bSucceeded = false;
                    break;
                case MultipleBgLayout.LeftLeftCenterRightRight:
                    bSucceeded = false;
                    break;
            }
            return bSucceeded;
        }

        /// <summary>
        /// Pastes the BG.
        /// </summary>
        public bool PasteBackround(int pageIndex)
        {
            TemplateFileSingle tmplFileSimgle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
            // Pages not editable in Write mode are left unchanged and report failure.
            if (tmplFileSimgle.EditType != EditTypes.Write) return false;

            bool bSucceeded = false;
            // VerifyPageBackgrond must succeed before the layout is adjusted to the copied one.
            bSucceeded = m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(pageIndex);
            if (bSucceeded)
            {     
                bSucceeded = SetBgLayout(pageIndex, m_copiedBgLayout);
                if (bSucceeded)
                {
                    // The template is read again after SetBgLayout. The Center slot is used when
                    // the layout is still Center, for example a Center page that could not take
                    // LeftRight; otherwise the slot type copied from is reused.
                    MultipleBgItemType itemType = MultipleBgItemType.Center;
                    TemplateFileSingle templateFileSingle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
                    
                    if (templateFileSingle.BgElement.Layout == MultipleBgLayout.Center)
                    {
                        itemType = MultipleBgItemType.Center;
                    }
                    else
                    {
                        itemType = m_copiedBgItemType;
                    }
                    
                    bSucceeded = PasteBackround(pageIndex, itemType, m_copiedBgItem);
                }
            }
            return bSucceeded;
        }

        /// <summary>
        /// Same flow as the single-page overload, except that the destination slot is the one under
        /// mousePosition rather than the copied slot type.
        /// </summary>
        public bool PasteBackround(int pageIndex, Point mousePosition)
        {
            TemplateFileSingle tmplFileSimgle = m_commonData.MainForm.CommonData.PageTemplate(pageIndex);
            if (tmplFileSimgle.EditType != EditTypes.Write) return false;

            bool bSucceeded = false;
            bSucceeded = m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(pageIndex);
            if (bSucceeded)
            {
                bSucceeded = SetBgLayout(pageIndex, m_copiedBgLayout);
                if (bSucceeded)
                {
                    bSucceeded = PasteBackround(pageIndex, GetMultipleBgItemTypeByMousePosition(pageIndex, mousePosition), m_copiedBgItem);
                }
            }
            return bSucceeded;
        }

        public void PasteBG(bool allPages)   
        {
            if (!allPages)
            {
                // Single page: one undo step, a paste into the slot under m_downPoint, and a
                // sample refresh only when the paste succeeded.
                if (m_copiedBgItem != null)
                {
                    m_commonData.PageData1.AddUndo();
                    if (PasteBackround(m_commonData.Page1, m_downPoint))
                    {
                        m_commonData.MainForm.UpdateDisplayedSample();                        
                    }
                }
            }
            else
            {
                if (m_copiedBgItem != null)
                {
                    // Change album data BG
                    if ((m_copiedBgItem.Template != null) && (m_copiedBgItem.Template is PicInstance))
                    {
                        PicInstance pic = m_copiedBgItem.Template as PicInstance;
                        m_commonData.AlbumOrderData.BGImage = pic.FileName;
                        m_commonData.AlbumOrderData.BGOpacity = pic.Opacity;
                        m_commonData.AlbumOrderData.BGOpacityColor = pic.BackColor;
                    }
                    else
                    {
                        m_commonData.AlbumOrderData.BGImage = string.Empty;
                        m_commonData.AlbumOrderData.BGOpacity = 100;
                        m_commonData.AlbumOrderData.BGOpacityColor = Color.White;
                    }
                    // The background color is always taken from the copied item, whether or not it
                    // holds a picture.
                    m_commonData.AlbumOrderData.BGColor = m_copiedBgItem.BackColor;
                    // Proceed all pages 
                    ProgressManager progUtil = new ProgressManager();
                    // The progress display has one step per page and is updated at the start of
                    // each page.
                    progUtil.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                    // Each page records its own undo step. SpreadCover and SpiralCover pages are
                    // skipped after that undo step is recorded. The result of PasteBackround is
                    // not checked, so pages that refuse the paste keep their background while the
                    // loop goes on.
                    for (int pageIndex = 0; pageIndex < m_commonData.PagesData.Count; ++pageIndex)
                    {
                        progUtil.UpdateProgress();
                        // Skip for cover pages 
                        ((PageData)m_commonData.PagesData[pageIndex]).AddUndo();
                        AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData, pageIndex);
                        if ((pageType != AlbumPageType.SpreadCover) && (pageType != AlbumPageType.SpiralCover))
                        {
                            PasteBackround(pageIndex);
                            // The current page is refreshed through the displayed sample, any
                            // other page through its page sample.
                            if (pageIndex == m_commonData.Page1)
                                m_commonData.MainForm.UpdateDisplayedSample();
                            else
                                m_commonData.MainForm.UpdatePageSample(pageIndex);
                        }
                    }
                    progUtil.CleanProgressDisplay();
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates the text cursor.
        /// </summary>
        /// <param name="text">The text.</param>
        private void CreateTextCursor(string text)
        {
            // The cursor is built from the text on top of the default cursor, and
            // UpdateControlCursors applies it to the controls.
            m_commonData.MainForm.Cursor = CreateDragCursor(text, Cursors.Default);
            UpdateControlCursors();
        }

        public void AddTextMouseDown()
        {
            // Only writable templates enter the AddElement drag mode with the text cursor.
            if (m_commonData.MainForm.CommonData.PageTemplate1.EditType != EditTypes.Write) return;
            m_dragType = DragType.AddElement;
            CreateTextCursor(ApplicationTexts.Global.Text(10440));
        }

        public void ExitTextDragMode()                
        {
            if (m_commonData.MainForm.CommonData.PageTemplate1.EditType != EditTypes.Write) return;           
            // A text element is added only when still in AddElement drag mode and the mouse,
            // converted to page-box coordinates, lies inside the page's display rectangle.
            if ((this.m_dragType == DragType.AddElement) &&
                (m_commonData.MainForm.picDisplayedPage1.DisplayRectangle.Contains(m_commonData.MainForm.picDisplayedPage1.PointToClient(System.Windows.Forms.Control.MousePosition))))
            {
                AddTextElementEx(true);
            }
        }

        /// <summary>
        /// Adds the template element.
        /// </summary>
        /// <param name="fileName">The image file name.</param>
        /// <param name="onClickPoint">if set to <c>true</c> [on click point].</param>
        public void AddTemplateElement(string fileName, bool onClickPoint)
        {
            m_commonData.PageData1.AddUndo();
            PicInstance picNew = new PicInstance();
            // Check if this is a cover page
            AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData, m_commonData.Page1);
            TemplateFileSingle TmplSingle = m_commonData.PageTemplate1;
            bool IsCover = GeneralUtils.IsAlbumCover(pageType);
            // The aspect ratio comes from the image selected in the list; with no selection it is
            // 1.33, and a selected image with RealHeight 0 gives 1.
            int selected = m_commonData.MainForm.listViewImages.GetSelectedItemIndex();
            double ratio = 1.33;
            if (selected >= 0)
            {
                AlbumPicFileData pic = (AlbumPicFileData)m_commonData.Files[selected];
                if (pic.RealHeight == 0) ratio = 1;
                else ratio = (double)pic.RealWidth / (double)pic.RealHeight;
            }
            // The longer side is set to a quarter of SizeX, cast to int before the division, so
            // the division is integer. Example: SizeX 30 and ratio 1.5 give WidthReal 7 and
            // HeightReal about 4.67. A portrait image sizes its height from SizeX as well.
            if (ratio > 1)
            {
                picNew.WidthReal = (int)TmplSingle.SizeX / 4;
                picNew.HeightReal = picNew.WidthReal / ratio;
            }
            else
            {
                picNew.HeightReal = (int)TmplSingle.SizeX / 4;
                picNew.WidthReal = picNew.HeightReal * ratio;
            }
            picNew.Width = m_commonData.MainForm.AlbumIO.ToPixelW(picNew.WidthReal, TmplSingle.SizeX, IsCover);
            picNew.Height = m_commonData.MainForm.AlbumIO.ToPixelH(picNew.HeightReal, TmplSingle.SizeY, IsCover);
            Point mousePoint = m_commonData.MainForm.picDisplayedPage1.PointToClient(System.Windows.Forms.Control.MousePosition);
            // Without onClickPoint, the current mouse position is replaced by a point that centers
            // the new picture in the page box.
            if (!onClickPoint) mousePoint = new Point(m_commonData.MainForm.picDisplayedPage1.Width / 2 - picNew.Width / 2, m_commonData.MainForm.picDisplayedPage1.Height / 2 - picNew.Height / 2);
            int fX = mousePoint.X;
            int fY = mousePoint.Y;
            // The position goes to real units and back to pixels, so the pixel values match the
            // stored real values.
            picNew.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(fX, TmplSingle.SizeX, IsCover);
            picNew.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(fY, TmplSingle.SizeY, IsCover);
            picNew.Left = m_commonData.MainForm.AlbumIO.ToPixelW(picNew.LeftReal, TmplSingle.SizeX, IsCover);
            picNew.Top = m_commonData.MainForm.AlbumIO.ToPixelH(picNew.TopReal, TmplSingle.SizeY, IsCover);
            picNew.FileName = fileName;
            m_controlMode = ControlMode.Select;
            // Add to page
            picNew.Order = TmplSingle.Elements.Count;
            TmplSingle.Elements.Add(picNew);
            // Ensure this element appears before all readonly objects
            GeneralUtils.BringToFrontReadonlyElemets(TmplSingle);
            m_commonData.MainForm.UpdateDisplayedSample();
            m_dragType = DragType.None;
            m_controlMode = ControlMode.Select;
            ClearSelected();
            // The new picture becomes the only selected element and the first selected one.
            m_selectedElements.Add(picNew);
            m_firstSelectedElement = picNew;
            picNew.Selected = true;
            m_commonData.PaintUtils.CheckIfShouldWarnForPrint(m_commonData.PageTemplate1, m_commonData, picNew);
            // The usage count of the file on the current page is increased by one.
            m_commonData.MainForm.AddImageUsage(fileName, 1, m_commonData.Page1);
            m_commonData.MainForm.Cursor = Cursors.Default;
            m_commonData.MainForm.picDisplayedPage1.Invalidate();
            UpdateControlCursors();
        }

        /// <summary>
        /// Adds an instance of clipart (.jpg) on page
        /// </summary>
        public void AddClipArt()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = ApplicationTexts.Global.Text(55035) + " (*.JPG;*.JPEG;*.BMP)|*.JPG;*.JPEG;*.BMP";
            dlg.Multiselect = false;
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            bool copyFile = true;
            // If the chosen file's folder equals the current page folder, compared
            // case-insensitively, the user is asked. No cancels the OK so the dialog stays open;
            // Yes clears copyFile so the file is used in place. copyFile is captured by this
            // handler and read after ShowDialog returns.
            dlg.FileOk += delegate(object sender, CancelEventArgs e)
            {
                // Prevents the selection of the same file from an album directory
                string sourceDir = Path.GetDirectoryName(dlg.FileName);
                string destDir = Path.GetFullPath(GeneralUtils.GetPageFolder(m_commonData, m_commonData.Page1));
                if (Directory.Exists(sourceDir) && Directory.Exists(destDir))
                {
                    if (String.Compare(sourceDir, destDir, true) == 0)
                    {
                        string warningStr1 = "This file is found in the current album folder which means it is already in use in the album.";
                        string warningStr2 = "Do you wish to use this image anyway?";
                        if (DialogResult.No == MessageBox.Show(GlobalHelper.ApplyWordwrap(warningStr1 + Environment.NewLine + warningStr2, Convert.ToInt32(60 / 2)),
                            ApplicationTexts.Global.Text(30200), MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            copyFile = false;
                        }                        
                    }
                }
            };

            // Position (0,0) centers the stamp on the page box's corner;
            // AddClipartByScreenPosition then clamps it inside the page, so it lands at the
            // top-left.
            if (dlg.ShowDialog() == DialogResult.OK) AddClipArt(dlg.FileName, 0, 0, copyFile);              
        }

        /// <summary>
        /// Verifies whether the two files have the same content
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool IsSameFile(string x, string y)
        {
            // Files are equal only when their lengths match and every byte matches; any exception,
            // such as a missing file, gives false.
            bool res = false;
            try
            {
                System.IO.FileInfo xInfo = new System.IO.FileInfo(x);
                System.IO.FileInfo yInfo = new System.IO.FileInfo(y);
                res = (xInfo.Length == yInfo.Length);
                if (res)
                {
                    System.IO.FileStream xStream = xInfo.OpenRead();
                    System.IO.FileStream yStream = yInfo.OpenRead();
                    res = xStream.Length == yStream.Length;
                    if (res)
                    {
                        // The loop stops at the first differing byte, leaving res false.
                        while (xStream.Length != xStream.Position)
                        {
                            if (!(res = (xStream.ReadByte() == yStream.ReadByte()))) break;
                        }
                    }
                    xStream.Close();
                    yStream.Close();
                }
            }
            catch // some error in any case this file is not the same
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Copies the file if fileName has not the same content, another file with unque
        /// name (fileName1, fileName2, etc.) is created in the specified folder 
        /// </summary>
        /// <param name="srcClipatrName"></param>
        /// <param name="albumPagePath"></param>
        /// <param name="dstClipatrName"></param>
        /// <returns></returns>
        private bool CopyClipatr(string srcClipatrName, string albumPagePath, ref string dstClipatrName)
        {
            // sameFile true means a copy is still needed. A file of the same name with identical
            // content is reused without copying. A different file of that name moves the search to
            // "name (1).ext", "name (2).ext" and so on. Example: photo.jpg exists with other bytes
            // and "photo (1).jpg" is identical, so dstClipatrName becomes "photo (1).jpg" and
            // nothing is copied.
            bool succ = true;
            bool sameFile = true;
            int i = 0;
                        
            dstClipatrName = Path.Combine(albumPagePath, Path.GetFileName(srcClipatrName));
            while (File.Exists(dstClipatrName))
            {
                if (IsSameFile(srcClipatrName, dstClipatrName))
                {
                    sameFile = false;
                    break;
                }                
                dstClipatrName = Path.Combine(albumPagePath, String.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(srcClipatrName), ++i, Path.GetExtension(srcClipatrName)));
            }
            if (sameFile)
            {
                try
                {
                    // The loop ends on a name that does not exist yet or on an identical file, so
                    // overwriting here hits only a file created since the check. A failed copy is
                    // reported and returns false.
                    File.Copy(srcClipatrName, dstClipatrName, true);
                }
                catch (Exception ex)
                {
                    GeneralUtils.OnException(ex);
                    succ = false;
                }
            }
            return succ;            
        }

        /// <summary>
        /// reads the image pixel size from clipartName in fileName width and height
        /// </summary>
        /// <param name="clipatrName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private bool ReadImagePixelSize(string clipatrName, ref int width, ref int height)
        {
            // On failure the method returns false and leaves width and height as they were passed
            // in.
            bool succ = true;
            System.IO.FileStream stream = null;
            try
            {
                // The file is opened for reading with FileShare.Read, and the finally block closes
                // the stream whether or not the image could be decoded.
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream = new System.IO.FileStream(clipatrName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)))
                {
                    width = img.Width;
                    height = img.Height;
                }
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;
                succ = false;
            }
            finally
            {
                if (stream != null) stream.Close();
            }
            return succ;
        }

        /// <summary>
        /// Adds the clipart as a stamp centered on the given screen position.
        /// </summary>
        /// <param name="clipatrName"></param>
        /// <param name="templateFileSingle"></param>
        /// <param name="pageType"></param>
        /// <param name="cX"></param>
        /// <param name="cY"></param>
        /// <returns></returns>
        private bool AddClipartByScreenPosition(string clipatrName, TemplateFileSingle templateFileSingle, AlbumPageType pageType, int cX, int cY)
        {
            bool succ = true;
            int picWidth = 0;
            int picHeight = 0;
            // When the image cannot be read, no element is added and false is returned.
            if (succ = ReadImagePixelSize(clipatrName, ref picWidth, ref picHeight))
            {
                bool isCover = GeneralUtils.IsAlbumCover(pageType);
                // WidthReal is a quarter of SizeX and HeightReal follows from the aspect ratio. If
                // that height exceeds a quarter of SizeY, the height is capped there and the width
                // recomputed, rounded to 4 decimals. Example: SizeX 40, SizeY 30, a 1000x2000
                // image gives width 10, height 20, capped to height 7.5 and width 3.75.
                const double depreciate = 0.25;
                StampInstance stmp = new StampInstance();
                // Only the file name is stored; this class resolves element paths against the page
                // folder, as CollectElementFiles does on copy.
                stmp.Path = Path.GetFileName(clipatrName);
                double elmnHeightReal, elmnWidthReal;
                double ratio = (double)picWidth / (double)picHeight;
                elmnHeightReal = stmp.WidthReal = Math.Round(((double)templateFileSingle.SizeX * depreciate), 4);                
                stmp.HeightReal = elmnHeightReal = Math.Round(elmnHeightReal / ratio, 4);
                if (elmnHeightReal > (double)templateFileSingle.SizeY * depreciate)
                {
                    stmp.HeightReal = elmnHeightReal = Math.Round(((double)templateFileSingle.SizeY * depreciate), 4);
                    stmp.WidthReal = Math.Round(elmnHeightReal * ratio, 4);
                }
                stmp.Width = m_commonData.MainForm.AlbumIO.ToPixelW(stmp.WidthReal, templateFileSingle.SizeX, isCover);
                stmp.Height = m_commonData.MainForm.AlbumIO.ToPixelH(stmp.HeightReal, templateFileSingle.SizeY, isCover);

                // Middle of the mouse cursor instead of upper left
                stmp.LeftReal = Math.Min(Math.Max(m_commonData.MainForm.AlbumIO.ToRealW(cX - stmp.Width / 2, templateFileSingle.SizeX, isCover), 0), templateFileSingle.SizeX - stmp.WidthReal);
                stmp.TopReal = Math.Min(Math.Max(m_commonData.MainForm.AlbumIO.ToRealH(cY - stmp.Height / 2, templateFileSingle.SizeY, isCover), 0), templateFileSingle.SizeY - stmp.HeightReal);
                stmp.Left = m_commonData.MainForm.AlbumIO.ToPixelW(stmp.LeftReal, templateFileSingle.SizeX, isCover);
                stmp.Top = m_commonData.MainForm.AlbumIO.ToPixelH(stmp.TopReal, templateFileSingle.SizeY, isCover);

                m_controlMode = ControlMode.Select;
                // The undo step is recorded only after the image size was read, so a failed read
                // leaves no undo entry.
                m_commonData.PageData1.AddUndo();
                stmp.Order = templateFileSingle.Elements.Count;
                templateFileSingle.Elements.Add(stmp);
                GeneralUtils.BringToFrontReadonlyElemets(templateFileSingle);
                m_dragType = DragType.None;
                m_controlMode = ControlMode.Select;
                ClearSelected();
                m_selectedElements.Add(stmp);
                m_firstSelectedElement = stmp;
                stmp.Selected = true;
                m_commonData.MainForm.picDisplayedPage1.Invalidate();
                m_commonData.MainForm.UpdateDisplayedSample();
                UpdateControlCursors();
            }
            return succ;
        }
        /// <summary>
        /// Adds the clip art.
        /// </summary>
        /// <param name="cX">The c X.</param>
        /// <param name="cY">The c Y.</param>
        /// <param name="copyFile">if set to <c>true</c> [copy file].</param>
        public bool AddClipArt(string fileName, int cX, int cY, bool copyFile)
        {
            bool succ = false;
            // A missing source file returns false without copying or adding anything.
            if(succ = File.Exists(fileName))
            {
                if(copyFile)
                {
                    string newClipatrName = string.Empty;
                    // The file is placed in the current page folder, and the resulting name is
                    // used from then on; it may be an existing identical file.
                    if(succ = CopyClipatr(fileName, GeneralUtils.GetPageFolder(m_commonData, m_commonData.Page1), ref newClipatrName))
                    {
                        fileName = newClipatrName;
                    }
                }

                if(succ)
                {
                    // The stamp is added to the current page's template with the current page
                    // type, centered on (cX,cY).
                    succ = AddClipartByScreenPosition(fileName, m_commonData.PageData1.TemplateFileSingle, GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData, m_commonData.Page1), cX, cY);
                }
            }
            return succ;
        }

        /// <summary>
        /// Inches the size of some screen pixel to cm.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        private static float InchToCm(float x)
        {
            // Divides by 0.39370078 inches per centimetre and rounds to 4 decimals; 1 inch gives
            // 2.54.
            return (float)Math.Round(x / 0.39370078f, 4);
        }

        /// <summary>
        /// Conerts the screen pixel x to inch.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        private static float ScreenPixelXToInch(int x)
        {
            // Pixels are divided by the horizontal DPI and rounded to 4 decimals; at a DpiX of 96,
            // 96 pixels give 1 inch.
            return (float)Math.Round(x / PaintUtils.DpiX, 4);
        }

        /// <summary>
        /// Screens the pixel Y to inch.
        /// </summary>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        private static float ScreenPixelYToInch(int y)
        {
            // Same conversion using the vertical DPI.
            return (float)Math.Round(y / PaintUtils.DpiY, 4);
        }

        /// <summary>
        /// Screens the pixel to cm.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        private static SizeF ScreenPixelToCm(Size size)
        {
            // Width and height are converted separately, each with its own axis DPI. At 96 DPI on
            // both axes, 192x96 pixels give 5.08 x 2.54 cm.
            return new SizeF(InchToCm(ScreenPixelXToInch(size.Width)), InchToCm(ScreenPixelYToInch(size.Height)));
        }
    }
}
