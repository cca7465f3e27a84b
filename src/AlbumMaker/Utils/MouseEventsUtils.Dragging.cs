/*
 * Completes drags that start in the side list views and end on the displayed page, and holds the
 * hit-test, print-warning and resize helpers of the same mouse handling. OnLVMouseUp decides
 * whether a real drop happened, then calls FindClickedElements and HandleDragImage, which branches
 * on m_dragType to place an image, template, frame, effect, mask, background, external cover or
 * clipart. Drag state is shared through the class fields and m_commonData, and DraggingDone clears
 * it at the end of HandleDragImage. HandleWarningClick turns a click on a print-warning icon into
 * a positioned modal message, and CalculateXYResizeDiff maps a mouse delta to new bounds of a
 * rotated element.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using System.Drawing.Imaging;
using AlbumMaker.Properties;
using AlbumMaker.Controls;
using BitmapCursor = AlbumMaker.Controls.BitmapCursor;
using System.ComponentModel.Design;
using AlbumMaker.Dialogs;

namespace AlbumMaker.Utils
{
	public partial class MouseEventsUtils
	{
        /// <summary>
        /// Ends a drag when the mouse button is released. A release without movement since the
        /// press is treated as a click and only resets the drag. A release after movement counts as
        /// a drop only if the pointer is inside picDisplayedPage1.
        /// </summary>
        public void OnLVMouseUp(object sender, MouseEventArgs e)
        {
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                // On an album with an external cover, while the cover page is shown, only an
                // external-cover drag may continue.
                if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData) && GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                {
                    // Any other drag type returns here without calling DraggingDone, so the drag
                    // fields keep their values.
                    if (m_dragType != DragType.ExternalCover)
                        return;

                }
            }
            // m_mouseMove stays false when the pointer did not move after the press, so there is
            // nothing to drop.
            if (!m_mouseMove)
            {
                DraggingDone();
            }
            else
            {
                // Control.MousePosition is in screen coordinates, so it is converted to the
                // picture box's client space before the containment test.
                if (m_commonData.MainForm.picDisplayedPage1.DisplayRectangle.Contains(
                    m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition)))
                {
                    // Runs before HandleDragImage, whose branches read m_firstSelectedElement,
                    // m_selectedElements and MainForm.ClickedElement.
                    FindClickedElements(Control.MousePosition, false);
                    HandleDragImage();
                }
                else
                    DraggingDone();
            }
        }

        /// <summary>
        /// Builds a cursor from an image and/or text, drawn with the text cursor font and colours,
        /// with the hotspot at the top-left corner. Any earlier m_dragGraphicCursor is disposed
        /// first, so the class holds one drag cursor at a time. The returned Cursor belongs to the
        /// field's wrapper and lasts only until the next CreateDragCursor call replaces it.
        /// </summary>
        protected Cursor CreateDragCursor(Image image, 
            string text, Cursor cursor)
        {
            if (m_dragGraphicCursor != null)
                m_dragGraphicCursor.Dispose();

            Bitmap b = null;
            // A null image stays a null bitmap, so the cursor is built from the text alone.
            // Otherwise the image is copied, and the caller keeps ownership of its own image.
            if (image != null)
                b = new Bitmap(image);

            m_dragGraphicCursor = BitmapCursor.CreateBitmapCursor(b,
                new Point(0, 0), text,
                m_textCursorfont, m_textCursorBorderColor, m_textCursorBGColor, m_textCursorBorderColor, cursor);

            return m_dragGraphicCursor.Cursor;
        }

        /// <summary>
        /// Text-only cursor; the cast picks the image overload instead of the alpha one.
        /// </summary>
        protected Cursor CreateDragCursor(string text, Cursor cursor)
        {
            return CreateDragCursor((Image)null, text, cursor);
    }

        /// <summary>
        /// Image-only cursor with empty text.
        /// </summary>
        protected Cursor CreateDragCursor(Image image, Cursor cursor)
        {
            return CreateDragCursor(image, string.Empty, cursor);
        }

        /// <summary>
        /// Builds a cursor from a copy of the image with a chosen hotspot, transparent colour and
        /// alpha, and replaces (and disposes) the previous drag cursor just as the text overload
        /// does. The image must not be null, because it is copied unconditionally.
        /// </summary>
        protected Cursor CreateDragCursor(Image image, Point hotspot, Color transparentColor, 
            byte alpha)
        {
            if (m_dragGraphicCursor != null)
                m_dragGraphicCursor.Dispose();

            m_dragGraphicCursor = BitmapCursor.CreateBitmapCursor(new Bitmap(image), hotspot, transparentColor, alpha);

            return m_dragGraphicCursor.Cursor;
        }

        /// <summary>
        /// Returns the cursor of the most recent CreateDragCursor call. m_dragGraphicCursor must
        /// already be set, or this call throws.
        /// </summary>
        protected Cursor OverrideDragCursorBmp(Cursor cursor)
        {
            return m_dragGraphicCursor.Cursor;
        }

        /// <summary>
        /// Restores the idle state after every drop, cancel or click. Cursors go back to default
        /// and the drag source flags are cleared. The indexes go back to -1, which stands for no
        /// item.
        /// </summary>
        public void DraggingDone()
        {
            SetCustorForAll(Cursors.Default);
            m_dragType = DragType.None;
            m_dragFromLV = false;
            m_dragFromPic = false;
            m_draggedImageName = "";
            m_mouseMove = false;
            m_mouseOverIndex = -1;
            m_draggedIndex = -1;
            m_mouseInPicboxBorders = false;
            // Repaints the page so no drag feedback drawn during the move remains on screen.
            m_commonData.MainForm.picDisplayedPage1.Invalidate();
        }

        protected void HandleDragTemplate()
        {
        }

        /// <summary>
        /// Decides what a dropped image file does. Over the editable picture-box border it becomes
        /// the background. Over no selected element, or over a non-picture element, it is added as
        /// a new template element. Over a selected picture element it replaces that picture's
        /// image. The first two cases require the template to be writable; otherwise a localized
        /// message is shown.
        /// </summary>
        protected void HandleDragImageFile()
        {
            if (MouseInEditablePicboxBorders(
                m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition),
                m_commonData.PageTemplate1))
            {
                if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                {
                    DragToBG();
                }
                else
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
                }
            }
            else if (m_firstSelectedElement == null ||
                m_commonData.MainForm.ClickedElement.Type != TmplFileElement.ElTypes.Pic)
            {
                if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                {
                    AddTemplateElement(m_draggedImageName, true);
                }
                else
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
                }
            }
            else
            {
                // A page-level write check is skipped here: replacing the image of an existing
                // picture element is allowed on a non-writable template.
                SetPicInstanceImage(m_firstSelectedElement as PicInstance, m_draggedImageName);
            }
        }

        /// <summary>
        /// Puts draggedImageName into an existing picture element. The undo entry is pushed before
        /// FileName changes, so the change can be undone. For drops from the image list, the usage
        /// counts on Page1 move from the old file to the new one.
        /// </summary>
        private void SetPicInstanceImage(PicInstance pic, string draggedImageName)
        {
            string strountDownload = pic.FileName;
            // Dropping the picture's own image makes no change. When an image is selected, only
            // the drag-source fields are cleared here, and the rest is left to DraggingDone.
            if (strountDownload == draggedImageName)
            {
                if (IsImageSelected())
                {
                    m_dragType = DragType.None;
                    m_dragFromLV = false;
                    m_dragFromPic = false;
                    m_draggedImageName = "";
                }
            }
            else
            {
                m_commonData.PageData1.AddUndo();
                pic.FileName = m_draggedImageName;
                m_commonData.PaintUtils.CheckIfShouldWarnForPrint(m_commonData.PageTemplate1, m_commonData, pic);

                if (m_dragType == DragType.ImageList)
                {
                    // The file name is already changed at this point, so with no list selection
                    // the usage counts and actions are left as they are.
                    if (m_commonData.MainForm.listViewImages.SelectedItems.Count == 0)
                        return;

                    // The selected item of the images list view is cast to an int and used as an
                    // index into m_commonData.Files.
                    int index = (int)m_commonData.MainForm.listViewImages.SelectedItems[0];

                    AlbumPicFileData file = (AlbumPicFileData)m_commonData.Files[index];

                    // One usage is moved from the old file to the new one on the current page,
                    // keeping the counts shown in the image list in step.
                    m_commonData.MainForm.RemoveImageUsage(strountDownload, 1, m_commonData.Page1);
                    m_commonData.MainForm.AddImageUsage(file.Name, 1, m_commonData.Page1);

                    pic.Actions.Clear();
                    m_commonData.MainForm.listViewImages.Refresh();
                    m_commonData.MainForm.UpdateDisplayedSample();
                }
            }
        }

        /// <summary>
        /// Puts one cursor on the main form and all eight library list views, so the drag feedback
        /// looks the same wherever the pointer is.
        /// </summary>
        protected void SetCustorForAll(Cursor cursor)
        {
            TelbeLiaListView imagesLV = m_commonData.MainForm.listViewImages;
            TelbeLiaListView templatesLV = m_commonData.MainForm.listViewTemplates;
            TelbeLiaListView masksLV = m_commonData.MainForm.listViewMasks;
            TelbeLiaListView effectsLV = m_commonData.MainForm.listViewEffects;
            TelbeLiaListView framesLV = m_commonData.MainForm.listViewFrames;
            TelbeLiaListView bgLV = m_commonData.MainForm.listViewBG;
            TelbeLiaListView pageLV = m_commonData.MainForm.listViewAlbumPages;
            TelbeLiaListView clipartLV = m_commonData.MainForm.listViewClipart;

            m_commonData.MainForm.Cursor = cursor;
            clipartLV.Cursor = cursor;
            pageLV.Cursor = cursor;
            bgLV.Cursor = cursor;
            framesLV.Cursor = cursor;
            effectsLV.Cursor = cursor;
            masksLV.Cursor = cursor;
            templatesLV.Cursor = cursor;
            imagesLV.Cursor = cursor;
        }

        /// <summary>
        /// Applies a drop on the displayed page according to m_dragType. Drops outside the client
        /// rectangle do nothing. Image-list drops do their own write checks; every other type needs
        /// a writable page template, and a message is shown otherwise. Every path ends in
        /// DraggingDone.
        /// </summary>
        protected void HandleDragImage()
        {
            // The drag cursor is cleared before any dialog or message box can appear.
            SetCustorForAll(Cursors.Default);
            Point dragImageLocation = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
            if (m_commonData.MainForm.picDisplayedPage1.ClientRectangle.Contains(dragImageLocation))
            {
                if (m_dragType == DragType.ImageList)
                {
                    HandleDragImageFile();
                }
                else
                {
                    if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                    {
                        if (m_dragType == DragType.Template)
                        {
                            // Reuses the list view's double-click handler to apply the selected
                            // template. The null sender and arguments are passed on as they are.
                            m_commonData.MainForm.listViewTemplates_DoubleClick(null, null);
                            m_commonData.MainForm.listViewTemplates.Refresh();
                        }
                        else
                            if (m_dragType == DragType.Frames)
                            {
                                // A frame goes onto the first selected, non-read-only picture
                                // element within 4 pixels of the drop point. If no such element is
                                // found, it goes onto the background item under the point.
                                bool elementUnderPoint = false;
                                foreach (TmplFileElement elem in m_selectedElements)
                                {
                                    if (elem is PicInstance)
                                        if (TemplateVisualEditor.ElementUnderPoint(elem, dragImageLocation.X, dragImageLocation.Y, 4))
                                            if (elem.EditType != EditTypes.ReadOnly)
                                            {
                                                m_commonData.MainForm.listViewFrames_DoubleClick(null, null);
                                                m_commonData.MainForm.listViewFrames.Refresh();
                                                elementUnderPoint = true;

                                                break;
                                            }
                                }

                                if (!elementUnderPoint)
                                {
                                    // The background is changed only when VerifyPageBackgrond
                                    // allows it, and the undo entry is pushed first.
                                    if (m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                                    {
                                        ((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
                                        // GetBackgroundItem can return null, when the background
                                        // is not multiple or no editable item contains the point,
                                        // so this one-item array may hold null.
                                        m_commonData.MainForm.m_bgItems = new BgFileElement.MultipleBgItem[] { GetBackgroundItem(dragImageLocation) };
                                        m_commonData.MainForm.m_actionsManager.SetFrameOnBackground(
                                            m_commonData.MainForm.m_bgItems,
                                            m_commonData.Page1, m_commonData.MainForm.GetSelectedFrame());

                                    }
                                }
                            }
                            else
                                if (m_dragType == DragType.Effects)
                                {
                                    // An empty string from GetSelectedEffect means no effect is
                                    // selected, and the drop is ignored.
                                    string effectType = string.Empty;

                                    if ((effectType = m_commonData.MainForm.GetSelectedEffect()) != string.Empty)
                                    {
                                        // The special opacity effect is matched case-insensitively
                                        // with the invariant culture. Unlike other effects, it
                                        // also applies to text and RTF text elements.
                                        if (string.Compare(effectType, EffectUtils.SPECIAL_OPACITY, true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            bool elementUnderPoint = false;
                                            foreach (TmplFileElement elem in m_selectedElements)
                                            {
                                                if (elem is PicInstance || elem is BmpInstance || elem is StampInstance ||
                                                    elem is TxtInstance || elem is RTFTextInstance)
                                                    if (TemplateVisualEditor.ElementUnderPoint(elem, dragImageLocation.X,
                                                        dragImageLocation.Y, 4))
                                                        if (elem.EditType != EditTypes.ReadOnly)
                                                        {
                                                            elementUnderPoint = true;
                                                            break;
                                                        }
                                            }

                                            if (elementUnderPoint)
                                            {
                                                m_commonData.MainForm.listViewEffects_DoubleClick(null, null);
                                                m_commonData.MainForm.listViewEffects.Refresh();
                                            }
                                            else
                                            {
                                                // On the background, opacity opens a dialog for the
                                                // chosen item instead of applying the change
                                                // directly.
                                                if (m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                                                {
                                                    m_commonData.MainForm.m_bgItems = new BgFileElement.MultipleBgItem[] { GetBackgroundItem(dragImageLocation) };
                                                    m_commonData.MainForm.ShowBackgroundOpacityDialog(false);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Other effects apply only to picture, bitmap and
                                            // stamp elements. If none is under the point, they
                                            // fall back to the background item, as frames do.
                                            bool elementUnderPoint = false;
                                            foreach (TmplFileElement elem in m_selectedElements)
                                            {
                                                if (elem is PicInstance || elem is BmpInstance || elem is StampInstance)
                                                    if (TemplateVisualEditor.ElementUnderPoint(elem, dragImageLocation.X,
                                                        dragImageLocation.Y, 4))
                                                        if (elem.EditType != EditTypes.ReadOnly)
                                                        {
                                                            m_commonData.MainForm.listViewEffects_DoubleClick(null, null);
                                                            m_commonData.MainForm.listViewEffects.Refresh();

                                                            elementUnderPoint = true;
                                                            break;
                                                        }
                                            }

                                            if (!elementUnderPoint)
                                            {
                                                if (m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                                                {
                                                    ((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
                                                    m_commonData.MainForm.m_bgItems = new BgFileElement.MultipleBgItem[] { GetBackgroundItem(dragImageLocation) };
                                                    m_commonData.MainForm.m_actionsManager.SetEffectOnBackground(
                                                        m_commonData.MainForm.m_bgItems,
                                                        m_commonData.Page1, effectType);

                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                    if (m_dragType == DragType.Masks)
                                    {
                                        // Masks follow the same rule as effects: a selected
                                        // editable picture, bitmap or stamp under the point, or
                                        // else the background item.
                                        bool elementUnderPoint = false;
                                        foreach (TmplFileElement elem in m_selectedElements)
                                        {
                                            if (elem is PicInstance || elem is BmpInstance || elem is StampInstance)
                                                if (TemplateVisualEditor.ElementUnderPoint(elem, dragImageLocation.X,
                                                    dragImageLocation.Y, 4))
                                                    if (elem.EditType != EditTypes.ReadOnly)
                                                    {
                                                        m_commonData.MainForm.listViewMasks_DoubleClick(null, null);
                                                        m_commonData.MainForm.listViewMasks.Refresh();
                                                        elementUnderPoint = true;
                                                        break;
                                                    }
                                        }

                                        if (!elementUnderPoint)
                                        {
                                            if (m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                                            {
                                                ((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
                                                m_commonData.MainForm.m_bgItems = new BgFileElement.MultipleBgItem[] { GetBackgroundItem(dragImageLocation) };
                                                m_commonData.MainForm.m_actionsManager.SetMaskOnBackground(
                                                    m_commonData.MainForm.m_bgItems,
                                                    m_commonData.Page1, m_commonData.MainForm.GetSelectedMask());
                                            }
                                        }
                                    }
                                    else
                                        if (m_dragType == DragType.BG)
                                        {
                                            // A background swatch is applied as an image when the
                                            // list has a path for it. Otherwise it is treated as a
                                            // solid colour.
                                            int selItemIndex = -1;
                                            if ((selItemIndex = m_commonData.MainForm.listViewBG.GetSelectedItemIndex()) >= 0)
                                            {
                                                string imgPath = string.Empty;
                                                if ((imgPath = m_commonData.MainForm.listViewBG.GetImagePath(selItemIndex)) != string.Empty)
                                                {
                                                    // Layout and item type default to Center.
                                                    // GetMultipleBgItemTypeByMousePosition fills them
                                                    // from the pointer, and a false result cancels the
                                                    // drop.
                                                    BgFileElement.MultipleBgLayout layout = BgFileElement.MultipleBgLayout.Center;
                                                    BgFileElement.MultipleBgItemType itemType = BgFileElement.MultipleBgItemType.Center;
                                                    if (GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, m_dragType, ref layout, ref itemType))
                                                    {
                                                        ((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
                                                        m_commonData.MainForm.m_actionsManager.SetPageBackgroundImage(imgPath, true,
                                                            m_commonData.Page1, layout, itemType);
                                                    }
                                                }
                                                else
                                                {
                                                    // GetSolidColor is compared with Color.Empty, which
                                                    // stands for an item without a solid colour; such an
                                                    // item is ignored.
                                                    Color solidColor = Color.Empty;
                                                    if ((solidColor = BackgroundUtils.GetSolidColor(
                                                        m_commonData.MainForm.listViewBG.GetImage(selItemIndex))) != Color.Empty)
                                                    {
                                                        BgFileElement.MultipleBgLayout layout =
                                                            BgFileElement.MultipleBgLayout.Center;
                                                        BgFileElement.MultipleBgItemType itemType =
                                                            BgFileElement.MultipleBgItemType.Center;
                                                        if (GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, m_dragType, ref layout, ref itemType))
                                                        {
                                                            ((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
                                                            m_commonData.MainForm.m_actionsManager.SetPageBackgroundColor(solidColor,
                                                                m_commonData.Page1,
                                                                layout, itemType);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                            if (m_dragType == DragType.ExternalCover)
                                            {
                                                // External cover drops reuse the cover list's
                                                // double-click handler.
                                                m_commonData.MainForm.lstViewExternalCovers_DoubleClick(null, null);
                                                m_commonData.MainForm.lstViewExternalCovers.Refresh();
                                            }
                                            else
                                                if (m_dragType == DragType.Clipart)
                                                {
                                                    // Adding clipart is wrapped in a wait cursor, which
                                                    // is reset to default right after.
                                                    SetCustorForAll(Cursors.WaitCursor);
                                                    HandleClipartFile();

                                                    SetCustorForAll(Cursors.Default);
                                                }
                    }
                    else
                    {
                        // Localized message for non-writable templates.
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
                    }
                }
            }
            // Reached on every path, including drops outside the page, so the drag state is always
            // cleared.
            DraggingDone();
        }

        /// <summary>
        /// Returns the first multiple-background item, in array order, whose rectangle contains
        /// mousePoint. Items whose template is ReadOnly or FixedSize are skipped, while items with
        /// no template are still tested. The result is null when there is no template, the
        /// background is not multiple, or nothing is hit.
        /// </summary>
        public BgFileElement.MultipleBgItem GetBackgroundItem(Point mousePoint)
        {
            BgFileElement.MultipleBgItem multipleBgItem = null;

            TemplateFileSingle template = m_commonData.PageTemplate(m_commonData.Page1);
            if (template != null)
            {
                if (template.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    BgFileElement.MultipleBgItem[] bgItems = template.BgElement.GetBgItems();
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i].Template != null)
                        {
                            if (bgItems[i].Template.EditType == EditTypes.ReadOnly ||
                                bgItems[i].Template.EditType == EditTypes.FixedSize)
                                continue;
                        }
                        Rectangle itemRectangle = GetBgItemRectangle(bgItems, i, false);

                        if (itemRectangle.Contains(mousePoint))
                        {
                            multipleBgItem = bgItems[i];
                            break;
                        }
                    }
                }
            }

            return multipleBgItem;
        }

        protected void HandleClipartFile()
        {
            Point curPoint = Point.Empty;
            Rectangle center = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
            if (center.Contains(curPoint = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition)))
            {
                AddClipArt(m_commonData.MainForm.m_toolBoxUtil.GetSelectedClipart(),
                    curPoint.X, curPoint.Y, false);
            }
        }

        /// <summary>
        /// Finds the print-warning icon under point among the page template's non-read-only
        /// elements. Only picture and RTF text elements carry a WarnForPrint value. When icons
        /// overlap, the element with the higher Order wins. For example, with hits at Order 2 and
        /// then 5, element 5 is returned. On equal Order, the first one found stays. All ref
        /// outputs are reset first, so a miss returns false with null, None and an empty rectangle.
        /// </summary>
        protected bool FindImageWarningUnderPoint(Point point, ref TmplFileElement warningElement, ref PrintWarningTypes warningForPrint,
            ref Rectangle warningRectangle)
        {
            bool isPrintWarningUnderPoint = false;
            warningElement = null;
            warningForPrint = PrintWarningTypes.None;
            warningRectangle = Rectangle.Empty;
            foreach (TmplFileElement element in m_commonData.PageTemplate1.Elements)
            {
                Rectangle rect = Rectangle.Empty;
                PrintWarningTypes warnPrint = PrintWarningTypes.None;
                if (element.EditType != EditTypes.ReadOnly)
                {
                    if (element is PicInstance)
                        warnPrint = (element as PicInstance).WarnForPrint;
                    else 
                        if (element is RTFTextInstance)
                            warnPrint = (element as RTFTextInstance).WarnForPrint;
                        else
                            warnPrint = PrintWarningTypes.None;
                }
                if (warnPrint != PrintWarningTypes.None)
                {
                    // The icon rectangle depends on the warning image for that warning type, so
                    // each type can give a different hit area.
                    Rectangle warningR = rect = m_commonData.PaintUtils.GetWarningRectangle(
                        m_picBoxGraphics, element,
                        m_commonData.PaintUtils.GetWarningImage(warnPrint),
                        m_commonData, m_commonData.MainForm);
                    if (warningR.Contains(point))
                    {
                        if (warningElement == null || warningElement.Order < element.Order)
                        {
                            isPrintWarningUnderPoint = true;
                            warningElement = element;
                            warningForPrint = warnPrint;
                            warningRectangle = rect;
                        }
                    }
                }
            }

            return isPrintWarningUnderPoint;
        }

        /// <summary>
        /// Handles a click on a print-warning icon and returns whether one was hit. Background
        /// warnings are checked first: a picture background, or the picture templates of a multiple
        /// background, where the first hit wins. Page elements are checked only if no background
        /// warning was hit. A hit shows m_warningForm modally, near the icon, with a message chosen
        /// by warning type.
        /// </summary>
        public bool HandleWarningClick(object sender, MouseEventArgs e)
        {
            Point clickedPoint = new Point(e.X, e.Y);

            bool isPrintWarning = false;
            Point warningPoint = Point.Empty;
            PrintWarningTypes warningForPrint = PrintWarningTypes.None;

            if (m_commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Picture)
            {
                if (m_commonData.PageTemplate1.BgElement.WarnForPrint != PrintWarningTypes.None)
                {
                    Rectangle warningR = m_commonData.PaintUtils.GetBgWarningRectangle(
                        m_picBoxGraphics, m_commonData.PageTemplate1,
                        m_commonData.PaintUtils.GetWarningImage(m_commonData.PageTemplate1.BgElement.WarnForPrint),
                        m_commonData, m_commonData.MainForm);
                    // The assignment records the hit; warningPoint is the icon's top-left corner
                    // in screen coordinates.
                    if (isPrintWarning = warningR.Contains(clickedPoint))
                    {
                        warningPoint = m_commonData.MainForm.picDisplayedPage1.PointToScreen(warningR.Location);
                        warningForPrint = m_commonData.PageTemplate1.BgElement.WarnForPrint;
                    }
                }
            }
            else
                if (m_commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    BgFileElement.MultipleBgItem[] items =
                        m_commonData.PageTemplate1.BgElement.GetBgItems();
                    if (items != null)
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i].Template != null)
                            {
                                if (items[i].Template is PicInstance)
                                {
                                    PicInstance pic = items[i].Template as PicInstance;
                                    if (pic.WarnForPrint != PrintWarningTypes.None)
                                    {
                                        Rectangle warningR = m_commonData.PaintUtils.GetWarningRectangle(
                                        m_picBoxGraphics, pic,
                                        m_commonData.PaintUtils.GetWarningImage(pic.WarnForPrint),
                                        m_commonData, m_commonData.MainForm);
                                        // isPrintWarning is overwritten on every item, so the
                                        // break keeps the value true once an item is hit.
                                        if (isPrintWarning = warningR.Contains(clickedPoint))
                                        {
                                            warningPoint = m_commonData.MainForm.picDisplayedPage1.PointToScreen(warningR.Location);
                                            warningForPrint = pic.WarnForPrint;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            if (!isPrintWarning)
            {
                TmplFileElement warningElement = null;
                Rectangle warningRectangle = Rectangle.Empty;
                if (isPrintWarning = FindImageWarningUnderPoint(clickedPoint, ref warningElement,
                    ref warningForPrint, ref warningRectangle))
                {
                    warningPoint = m_commonData.MainForm.picDisplayedPage1.PointToScreen(warningRectangle.Location);
                }
            }

            if (isPrintWarning)
            {
                m_warningForm.StartPosition = FormStartPosition.Manual;
                if (warningForPrint == PrintWarningTypes.ImagePrintMediumQuality)
                    m_warningForm.WarningMessage = ApplicationTexts.Global.Text(10318);
                else
                    if (warningForPrint == PrintWarningTypes.ImagePrintLowQuality)
                        m_warningForm.WarningMessage = ApplicationTexts.Global.Text(10260);
                    else
                        if (warningForPrint == PrintWarningTypes.TextPrintCut)
                            m_warningForm.WarningMessage = ApplicationTexts.Global.Text(13070);
                        else
                            m_warningForm.WarningMessage = "Something is wrong...";
                // The form's right and bottom edges are kept within the main form's width and
                // height. For example, with MainForm.Width 1000, a warning form 300 wide and
                // warningPoint.X 800, 800+300 exceeds 1000, so X becomes 700.
                int warningFormX = m_commonData.MainForm.Width < (warningPoint.X + m_warningForm.Width) ?
                    m_commonData.MainForm.Width - m_warningForm.Width : warningPoint.X;
                int warningFormY = m_commonData.MainForm.Height < warningPoint.Y + m_warningForm.Height ?
                    m_commonData.MainForm.Height - m_warningForm.Height : warningPoint.Y;
                m_warningForm.Location = new Point(warningFormX, warningFormY);
                // Exceptions from the modal dialog go to GeneralUtils.OnException instead of
                // leaving the mouse handler.
                try
                {
                    m_warningForm.ShowDialog();
                }
                catch (Exception exc)
                {
                    string st = exc.Message;
                    GeneralUtils.OnException(exc);
                }
            }

            return isPrintWarning;
        }

        /// <summary>
        /// Returns the topmost non-read-only element under a point given in sender's client
        /// coordinates, or null when there is no current page, no hit, or the topmost hit is a text
        /// element. The ref bounds are only set to zero.
        /// </summary>
        protected TmplFileElement CheckIfImageIsClicked(
            ref int left, ref int width,
            ref int top, ref int height,
            Point e,
            object sender)
        {
            if (m_commonData.Page1 < 0)
                return null;

            Point location = new Point(e.X, e.Y);
            Control control = (Control)sender;
            // The point goes through screen coordinates, so sender can be any control, not only
            // the picture box.
            location = control.PointToScreen(location);
            location = m_commonData.MainForm.picDisplayedPage1.PointToClient(location);

            int i = 0;
            left = 0;
            width = 0;
            top = 0;
            height = 0;
            TemplateFileSingle temp = m_commonData.PageTemplate1;

            ArrayList PicsUnderPoint = new ArrayList();
            for (i = 0; i < temp.Elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement)temp.Elements[i];

                // A 4-pixel tolerance lets clicks just outside an element's edge still count.
                if (TemplateVisualEditor.ElementUnderPoint(el, location.X, location.Y, 4))
                    if (el.EditType != EditTypes.ReadOnly)
                    {
                        PicsUnderPoint.Add(el);
                    }
            }

            if (PicsUnderPoint.Count == 0)
                return null;

            TmplFileElement SelectedTmpl = (TmplFileElement)PicsUnderPoint[0];
            int highestOrder = 0;
            // Uses >=, so on equal Order the later element wins: Orders 3, 5, 5 pick the second 5.
            // highestOrder starts at 0, so when every Order is negative the first hit is kept.
            for (int k = 0; k < PicsUnderPoint.Count; k++)
            {
                TmplFileElement tmpl = (TmplFileElement)PicsUnderPoint[k];
                if (tmpl.Order >= highestOrder)
                {
                    highestOrder = tmpl.Order;
                    SelectedTmpl = tmpl;
                }
            }
            if (SelectedTmpl.Type == TmplFileElement.ElTypes.Txt)
                return null;
            else
                return SelectedTmpl;

        }

        /// <summary>
        /// Same hit test as CheckIfImageIsClicked, but returns every non-read-only element under
        /// the point, in template order. The result is null when there is no current page, and an
        /// empty list when nothing is hit.
        /// </summary>
        protected ArrayList GetElementsUnderPoint(
            ref int left, ref int width,
            ref int top, ref int height,
            Point e,
            object sender)
        {
            if (m_commonData.Page1 < 0)
                return null;

            Point location = new Point(e.X, e.Y);
            Control control = (Control)sender;
            location = control.PointToScreen(location);
            location = m_commonData.MainForm.picDisplayedPage1.PointToClient(location);

            int i = 0;
            left = 0;
            width = 0;
            top = 0;
            height = 0;
            TemplateFileSingle temp = m_commonData.PageTemplate1;

            ArrayList PicsUnderPoint = new ArrayList();
            for (i = 0; i < temp.Elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement)temp.Elements[i];

                if (TemplateVisualEditor.ElementUnderPoint(el, location.X, location.Y, 4))
                    if (el.EditType != EditTypes.ReadOnly)
                    {
                        PicsUnderPoint.Add(el);
                    }
            }

            return PicsUnderPoint;
        }

        /// <summary>
        /// Draws an element's resize preview in the element's rotated frame. The graphics is
        /// rotated by Rotate degrees about the element's centre, and the saved state is restored
        /// afterwards, so later drawing is not rotated. Assigning Transform replaces any transform
        /// the graphics already had.
        /// </summary>
        private void DrawResizePreview(Graphics graphics, TmplFileElement element,
            int incCx, int incCy, ResizeHandle resizeHandle, bool firstElement)
        {
            System.Drawing.Drawing2D.GraphicsState gs = graphics.Save();
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            // The centre uses integer division before the float cast. For example, Left 10 and
            // Width 5 give 12, not 12.5.
            m.RotateAt((float)element.Rotate, new PointF(
                (float)(element.Left + element.Width / 2), (float)(element.Top + element.Height / 2)),
                System.Drawing.Drawing2D.MatrixOrder.Prepend);
            graphics.Transform = m;
            m.Dispose();

            DrawElementResizePreview(graphics, element, incCx, incCy, resizeHandle, firstElement);

            graphics.Restore(gs);
        }

        private Rectangle RectFromElem(TmplFileElement elem)
        {
            return new Rectangle(elem.Left, elem.Top, elem.Width, elem.Height);
        }

        /// <summary>
        /// Move-preview counterpart of DrawResizePreview, with the same rotation about the
        /// element's centre and the same state restore.
        /// </summary>
        private void DrawMovePreview(Graphics graphics, TmplFileElement element,
            int incCx, int incCy, bool firstElement)
        {
            System.Drawing.Drawing2D.GraphicsState gs = graphics.Save();
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            m.RotateAt((float)element.Rotate, new PointF((float)(element.Left + element.Width / 2),
                (float)(element.Top + element.Height / 2)),
                System.Drawing.Drawing2D.MatrixOrder.Prepend);
            graphics.Transform = m;
            m.Dispose();

            DrawElementMovePreview(graphics, element, incCx, incCy, firstElement);

            graphics.Restore(gs);
        }

        /// <summary>
        /// Converts a screen-space drag delta on a resize handle into the element's new left, top,
        /// width and height. The delta is first rotated into the element's own axes. With
        /// m_keepProp, one axis is then derived from the other to keep the aspect ratio; without
        /// it, edge handles lock the unused axis. Outputs start at zero, so a handle not listed in
        /// the switch returns all zeros.
        /// </summary>
        protected void CalculateXYResizeDiff(ResizeHandle resizeHandle, TmplFileElement element,
            int incCx, int incCy,
            ref int left, ref int top,
            ref int width, ref int height)
        {
            double deg = element.Rotate * Math.PI / 180;
            // Rotation into element axes, rounded by adding 0.5 and truncating. At Rotate 0 with
            // incCx 7 and incCy -3, incX is 7, but incY is (int)(-2.5), which is -2, because
            // negative values truncate toward zero.
            int incX = (int)(incCx * Math.Cos(deg) + incCy * Math.Sin(deg) + 0.5);
            int incY = (int)(-incCx * Math.Sin(deg) + incCy * Math.Cos(deg) + 0.5);

            left = 0;
            top = 0;
            width = 0;
            height = 0;

            if (m_keepProp)
            {
                // Height drives width. For example, a 200x100 element with incY 10 gives newH 110
                // and newW 220, so incX is 20, and BottomRight yields 220x110.
                if ((resizeHandle == ResizeHandle.TopLeft) || (resizeHandle == ResizeHandle.BottomRight))
                {
                    int newH = element.Height + incY;
                    int newW = (int)((double)newH * (double)(element.Width) / element.Height);
                    incX = newW - element.Width;
                }
                else
                    if (resizeHandle == ResizeHandle.BottomLeft)
                    {
                        int newW = element.Width + incX;
                        int newH = (int)((double)newW * (double)(element.Height) / element.Width);
                        incY = element.Height - newH;
                    }
                    else
                        if ((resizeHandle == ResizeHandle.TopRight) ||
                            (resizeHandle == ResizeHandle.Top) ||
                            (resizeHandle == ResizeHandle.Bottom) )
                        {
                            int newH = element.Height + incY;
                            int newW = (int)((double)newH * (double)(element.Width) / element.Height);
                            incX = element.Width - newW;
                        }
                        else
                            if ((resizeHandle == ResizeHandle.Left) || (resizeHandle == ResizeHandle.Right))
                        {
                            int newW = element.Width + incX;
                            int newH = (int)((double)newW * (double)(element.Height) / element.Width);
                            incY = newH - element.Height;
                        }
            }
            else
            {
                // Without kept proportions, top and bottom handles change only the height, and
                // left and right handles only the width.
                if ((resizeHandle == ResizeHandle.Top) || (resizeHandle == ResizeHandle.Bottom))
                {
                    incX = 0;
                }
                else
                    if ((resizeHandle == ResizeHandle.Left) || (resizeHandle == ResizeHandle.Right))
                    {
                        incY = 0;
                    }
            }

            // Each case sets which edges move. For example, TopLeft adds incX to left and
            // subtracts it from width, so the right edge stays fixed, and the top edge works the
            // same way.
            switch (resizeHandle)
            {
                case ResizeHandle.TopLeft:
                    left = element.Left + incX;
                    top = element.Top + incY;
                    width = element.Width - incX;
                    height = element.Height - incY;
                    break;

                // Top and TopRight move the top edge by incY and keep left fixed, while the width
                // grows by incX.
                case ResizeHandle.Top:
                    left = element.Left;
                    top = element.Top + incY;
                    width = element.Width + incX;
                    height = element.Height - incY;
                    break;

                case ResizeHandle.TopRight:
                    left = element.Left;
                    top = element.Top + incY;
                    width = element.Width + incX;
                    height = element.Height - incY;
                    break;

                // Right and BottomRight keep the top-left corner fixed and add both deltas to the
                // size.
                case ResizeHandle.Right:
                    left = element.Left;
                    top = element.Top;
                    width = element.Width + incX;
                    height = element.Height + incY;
                    break;

                case ResizeHandle.BottomRight:
                    left = element.Left;
                    top = element.Top;
                    width = element.Width + incX;
                    height = element.Height + incY;
                    break;

                // Bottom and BottomLeft move the left edge by incX and the bottom edge by incY.
                case ResizeHandle.Bottom:
                    left = element.Left + incX;
                    top = element.Top;
                    width = element.Width - incX;
                    height = element.Height + incY;
                    break;

                case ResizeHandle.BottomLeft:
                    left = element.Left + incX;
                    top = element.Top;
                    width = element.Width - incX;
                    height = element.Height + incY;
                    break;

                // Left moves both the left and top edges, shrinking the size by the same amounts.
                case ResizeHandle.Left:
                    left = element.Left + incX;
                    top = element.Top + incY;
                    width = element.Width - incX;
                    height = element.Height - incY;
                    break;
            }
        }
    }
}
