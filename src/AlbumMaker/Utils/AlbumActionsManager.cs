/*
 * Edits the pages of an open album held in a shared CommonData. It can remove one image from every
 * page, flip or rotate picture elements by rewriting their text action lists, and reshape page
 * backgrounds into Multiple layouts (Center or LeftRight) whose items carry pictures, colours,
 * effects, masks, frames and crops. Page-level operations fetch the page template from CommonData,
 * change its elements in place, and keep the main form's image usage counts in step through
 * AddImageUsage and RemoveImageUsage. Most of them end by refreshing either the displayed sample,
 * when the page is Page1, or that page's own sample. Background pictures are stored by file name
 * only and are found on disk when needed, and default crops are derived from the image and slot
 * aspect ratios and kept as a ManualCrop action at the front of the picture's actions. The
 * all-pages variants of the mask, frame, opacity, effect, auto-trim and rotate edits record an
 * undo per page and drive a ProgressManager around the page loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Specialized;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using MultipleBgItem = TelbeLia.Files.BgFileElement.MultipleBgItem;

namespace AlbumMaker.Utils
{
    /// <summary>
    /// Holds no page data of its own: every operation reads and writes through m_commonData, so an
    /// instance must be built with the CommonData of the open album. Only two pieces of state
    /// persist between calls: the last background applied (an image path or a colour) and the
    /// white-border width and colour last confirmed in the border dialog.
    /// </summary>
    public class AlbumActionsManager
    {
        /// <summary>
        /// Shared album state: page data and templates, configuration, order data and the main form
        /// used for usage counts and refreshes. Set once by the constructor and not replaced
        /// afterwards.
        /// </summary>
        protected CommonData m_commonData = null;

        public AlbumActionsManager(CommonData commonData)
        {
            m_commonData = commonData;
        }

        /// <summary>
        /// Detaches an image from every page. Background items whose picture matches lose their
        /// whole template, while page pictures keep their PicInstance but lose the file name and
        /// actions. Matching uses the file name only, compared ignoring case with the invariant
        /// culture, so imagePath may be a full path. Indices of pages where something was detached
        /// are appended to the caller's pageIndexes without duplicates, and pages whose image
        /// buffer dropped the file are notified through PageChanged once the scan is over.
        /// </summary>
        public void RemoveImageFromAlbum(string imagePath, ArrayList pageIndexes)
        {
            // Pages whose buffer reported a removal; PageChanged is called for them after the scan
            // rather than inside it.
            List<int> pagesToChange = new List<int>();
            string fileName = Path.GetFileName(imagePath);
            TemplateFileSingle xtf = null;
            bool found = false;
            // A page whose template is null is passed over, with found still false, so it never
            // enters pageIndexes.
            for (int i = 0; i < m_commonData.PagesData.Count; i++)
            {
                found = false;
                // VerifyPageBackgrond returns true for every index, so no page is skipped by this
                // test.
                if (VerifyPageBackgrond(i))
                {
                    xtf = m_commonData.PageTemplate(i);
                    //check background
                    if (xtf != null)
                    {
                        // Background items are checked before page elements; a matching item keeps
                        // only its colour, because its template is set to null rather than
                        // emptied.
                        MultipleBgItem[] bgItems = xtf.BgElement.GetBgItems();
                        if (bgItems != null)
                        {
                            for (int j = 0; j < bgItems.Length; j++)
                            {
                                if (bgItems[j].Template != null)
                                {
                                    if (bgItems[j].Template is PicInstance)
                                    {
                                        // Case-insensitive invariant comparison: a stored name and
                                        // the requested name that differ only in letter case count
                                        // as the same file.
                                        if (String.Compare((bgItems[j].Template as PicInstance).FileName, fileName, true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            bgItems[j].Template = null;
                                            found = true;
                                        }
                                    }
                                }
                            }
                        }
                        //search in page objects
                        foreach (TmplFileElement element in xtf.Elements)
                        {
                            // Element lists can contain null entries, which are skipped here and
                            // in every other element loop of this class.
                            if (element == null) continue;
                            if (element is PicInstance)
                            {
                                PicInstance pic = element as PicInstance;
                                if (String.Compare(pic.FileName, fileName, true, CultureInfo.InvariantCulture) == 0)
                                {
                                    // The PicInstance stays as an empty placeholder; its crop,
                                    // flip and rotate actions belonged to the removed image and
                                    // are dropped with it.
                                    pic.FileName = String.Empty;
                                    pic.Actions.Clear();
                                    found = true;
                                }
                            }
                        }
                        //Clear the page image buffer
                        if (ObdeVan.XCode.RemoveImage(xtf.GL_PageMem, fileName))
                        {
                            // Queued only when the buffer actually held the file, which does not
                            // depend on whether any element or background item matched.
                            pagesToChange.Add(i);
                        }
                    }
                    // found covers both background items and page pictures, and it controls only
                    // the caller's list, not the PageChanged calls.
                    if (found)
                    {
                        // pageIndexes holds boxed ints and Contains compares them by value, so
                        // each index appears at most once even when the same list is reused across
                        // calls.
                        if (!pageIndexes.Contains(i)) pageIndexes.Add(i);
                    }
                }
            }
            for (int i = 0; i < pagesToChange.Count; i++)
            {
                ObdeVan.XCode.PageChanged(pagesToChange[i]);
            }
        }

        #region rotate&&flip element
        /// <summary>
        /// Actions are space-separated strings. A flip is stored as "Flip h v" with 0/1 flags, so a
        /// horizontal-only flip reads "Flip 1 0".
        /// </summary>
        private const string FLIP = "Flip";
        private const string FLIP_FORMAT = "{0} {1} {2}";
        /// <summary>
        /// A rotation is stored as "Rotate n" where n is a RotationType value, for example "Rotate
        /// 3".
        /// </summary>
        private const string ROTATE = "Rotate";
        private const string ROTATE_FORMAT = "{0} {1}";
        /// <summary>
        /// The numeric values are what a Rotate action stores. A clockwise step moves 0→1→2→3→0 and
        /// a counter-clockwise step runs the other way.
        /// </summary>
        private enum RotationType
        {
            NoRotate = 0,
            RotateLeft = 1,
            RotateTop = 2,
            RotateRight = 3
        }

        /// <summary>
        /// Toggles one flip axis on any element exposing an Actions property. The property is found
        /// by reflection and its value cast to StringCollection. Returns false only for a null
        /// element or a type without that property; otherwise it returns true after the first flip
        /// action has been added, updated or removed. Example: with no flip, a horizontal request
        /// adds "Flip 1 0"; a second horizontal request turns it into 0 0, and the action is
        /// removed.
        /// </summary>
        public bool FlipTemplateElement(TmplFileElement element, bool horizontalFlip)
        {
            if (element == null) return false;
            System.Reflection.PropertyInfo pi = null;
            if ((pi = element.GetType().GetProperty("Actions")) == null) return false;
            StringCollection actions = (StringCollection)pi.GetValue(element, null);
            int horFlip = 0;
            int verFlip = 0;
            // -1 means no flip action exists yet.
            int flipIndex = -1;
            for (int i = 0; i < actions.Count; i++)
            {
                // A case-insensitive substring test, so the first action whose text contains
                // "flip" anywhere is taken as the flip entry.
                if (actions[i].IndexOf(FLIP, StringComparison.InvariantCultureIgnoreCase) < 0) continue;
                flipIndex = i;
                break;
            }
            if (flipIndex < 0)
            {
                // No existing flip: only the requested axis is set.
                horFlip = horizontalFlip ? 1 : 0;
                verFlip = horizontalFlip ? 0 : 1;
                actions.Add(String.Format(FLIP_FORMAT, FLIP, horFlip, verFlip));
            }
            else
            {
                bool ok = false;
                // The entry must split into exactly three tokens on single spaces; any other shape
                // is treated as unreadable.
                string[] parts = actions[flipIndex].Split(' ');
                if (ok = parts.Length == 3)
                {
                    try
                    {
                        if (horizontalFlip)
                        {
                            // Any positive value counts as set, so the toggle maps a positive
                            // value to 0 and anything else to 1, while the vertical flag is
                            // copied. "Flip 1 0" with a horizontal request gives 0 0.
                            horFlip = int.Parse(parts[1]) > 0 ? 0 : 1;
                            verFlip = int.Parse(parts[2]);
                        }
                        else
                        {
                            horFlip = int.Parse(parts[1]);
                            // Vertical toggle with the horizontal flag copied: "Flip 1 0" with a
                            // vertical request gives "Flip 1 1".
                            verFlip = int.Parse(parts[2]) > 0 ? 0 : 1;
                        }
                    }
                    catch
                    {
                        // A non-numeric token lands here; the entry is then rebuilt as if no flip
                        // existed, so the other axis is reset to 0.
                        ok = false;
                    }
                }
                if (!ok)
                {
                    horFlip = horizontalFlip ? 1 : 0;
                    verFlip = horizontalFlip ? 0 : 1;
                }
                // Both axes off means no flip, so the entry is removed instead of being kept as
                // "Flip 0 0".
                if (horFlip != 0 || verFlip != 0)
                {
                    actions[flipIndex] = String.Format(FLIP_FORMAT, FLIP, horFlip, verFlip);
                }
                else
                {
                    actions.RemoveAt(flipIndex);
                }
            }
            return true;
        }

        /// <summary>
        /// Steps the rotation of a PicInstance by one quarter in the given direction; null or any
        /// other element type returns false with nothing changed. Every ManualCrop action is
        /// removed along the way. The first Rotate action is updated in place, a new one is
        /// appended when none exists, and the entry is removed when the step brings it back to
        /// NoRotate.
        /// </summary>
        public bool RotateTemplateElement(TmplFileElement element, bool clockWise)
        {
            bool ret = false;
            if (ret = element != null)
            {
                if (ret = element is PicInstance)
                {
                    PicInstance picInstance = element as PicInstance;
                    int rotateIndex = -1;
                    // The walk runs backwards so RemoveAt does not shift entries still to be
                    // visited. rotateIndex ends at the lowest Rotate index and is decremented when
                    // a crop below it is removed. Example: ["ManualCrop …", "Rotate 1"] gives
                    // rotateIndex 1 at i=1, then at i=0 the crop is removed and rotateIndex
                    // becomes 0.
                    for (int i = picInstance.Actions.Count - 1; i >= 0; i--)
                    {
                        if (ImageAction.GetActionType(picInstance.Actions[i]) == ROTATE) rotateIndex = i;
                        if (ImageAction.GetActionType(picInstance.Actions[i]) == "ManualCrop") { picInstance.Actions.RemoveAt(i); if (rotateIndex > i) rotateIndex--; }
                    }
                    if (rotateIndex < 0)
                    {
                        // Fresh rotation: clockwise stores 1 (RotateLeft) and counter-clockwise
                        // stores 3 (RotateRight).
                        picInstance.Actions.Add(string.Format(ROTATE_FORMAT, ROTATE, clockWise ? 1 : 3));
                    }
                    else
                    {
                        bool ok = false;
                        RotationType rotType = RotationType.NoRotate;
                        string[] parts = picInstance.Actions[rotateIndex].Split(' ');
                        // Exactly two tokens are required. The cast from int accepts numbers
                        // outside 0 to 3, and the final else of each chain below turns those into
                        // NoRotate.
                        if (ok = parts.Length == 2)
                        {
                            try
                            {
                                rotType = (RotationType)int.Parse(parts[1]);
                            }
                            catch
                            {
                                ok = false;
                            }
                        }
                        if (!ok)
                        {
                            // Unreadable entry: restart from NoRotate with one step in the
                            // requested direction.
                            rotType = clockWise ? RotationType.RotateLeft : RotationType.RotateRight;
                        }
                        else
                        {
                            if (clockWise)
                            {
                                // Clockwise cycle. Example: a stored "Rotate 3" becomes NoRotate,
                                // so the entry is removed below.
                                if (rotType == RotationType.NoRotate) rotType = RotationType.RotateLeft;
                                else if (rotType == RotationType.RotateLeft) rotType = RotationType.RotateTop;
                                else if (rotType == RotationType.RotateTop) rotType = RotationType.RotateRight;
                                else if (rotType == RotationType.RotateRight) rotType = RotationType.NoRotate;
                                else rotType = RotationType.NoRotate;
                            }
                            else
                            {
                                // Counter-clockwise cycle. Example: "Rotate 1" becomes NoRotate
                                // and is removed, while "Rotate 0" becomes 3.
                                if (rotType == RotationType.NoRotate) rotType = RotationType.RotateRight;
                                else if (rotType == RotationType.RotateRight) rotType = RotationType.RotateTop;
                                else if (rotType == RotationType.RotateTop) rotType = RotationType.RotateLeft;
                                else if (rotType == RotationType.RotateLeft) rotType = RotationType.NoRotate;
                                else rotType = RotationType.NoRotate;
                            }
                        }
                        // NoRotate is never written; the action is dropped instead.
                        if (rotType != RotationType.NoRotate)
                        {
                            picInstance.Actions[rotateIndex] = string.Format(ROTATE_FORMAT, ROTATE, (int)rotType);
                        }
                        else
                        {
                            picInstance.Actions.RemoveAt(rotateIndex);
                        }
                    }
                }
            }
            return ret;
        }
        #endregion

        #region Background functionality

        /// <summary>
        /// Lowers the main form's usage count for a background item's picture by one on this page.
        /// Null items, empty slots, non-picture templates and placeholders with an empty FileName
        /// are ignored, so callers can pass any item of a layout without checking it first.
        /// </summary>
        protected void RemoveImageUsage(MultipleBgItem multipleBgItem, int pageIndex)
        {
            if (multipleBgItem != null)
            {
                if (multipleBgItem.Template != null)
                {
                    if (multipleBgItem.Template is PicInstance)
                    {
                        if ((multipleBgItem.Template as PicInstance).FileName != String.Empty)
                        {
                            m_commonData.MainForm.RemoveImageUsage((multipleBgItem.Template as PicInstance).FileName, 1, pageIndex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counterpart of RemoveImageUsage with the same filters; raises the count by one.
        /// </summary>
        protected void AddImageUsage(MultipleBgItem multipleBgItem, int pageIndex)
        {
            if (multipleBgItem != null)
            {
                if (multipleBgItem.Template != null)
                {
                    if (multipleBgItem.Template is PicInstance)
                    {
                        if ((multipleBgItem.Template as PicInstance).FileName != String.Empty)
                        {
                            m_commonData.MainForm.AddImageUsage((multipleBgItem.Template as PicInstance).FileName, 1, pageIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a page background into a single Center item. For a Multiple background it returns
        /// false when any item's template is ReadOnly or FixedSize, and returns true at once when
        /// the layout is already Center. Otherwise it keeps or fills the centre item and releases
        /// the usage of images in side items that are dropped. Picture and Color backgrounds are
        /// rebuilt into the centre item, and a page with no template returns true unchanged.
        /// </summary>
        public bool ChangeOnePage_SetCenterLayout(int pageIndex)
        {
            TemplateFileSingle xtf = m_commonData.PageTemplate(pageIndex);
            if (xtf != null)
            {
                if (xtf.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    // Every item is checked before anything is modified, so a locked item stops
                    // the conversion with the page untouched.
                    MultipleBgItem[] bgItems = xtf.BgElement.GetBgItems();
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i].Template != null)
                        {
                            if (bgItems[i].Template.EditType == EditTypes.ReadOnly ||
                                bgItems[i].Template.EditType == EditTypes.FixedSize)
                            {
                                return false;
                            }
                        }
                    }
                    if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
                    {
                        return true;
                    }
                    else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight)
                    {
                        // LeftRight to Center: the centre takes the left half's colour and a clone
                        // of its picture. The left image stays counted through the centre, and the
                        // right one's usage is released.
                        xtf.BgElement.Center.BackColor = xtf.BgElement.Left.BackColor;
                        if (xtf.BgElement.Left.Template != null)
                        {
                            xtf.BgElement.Center.Template = xtf.BgElement.Left.Template.Clone();
                        }
                        RemoveImageUsage(xtf.BgElement.Right, pageIndex);
                    }
                    else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftCenterRight)
                    {
                        // The centre already exists in this layout, so only the two sides lose
                        // their usage.
                        RemoveImageUsage(xtf.BgElement.Left, pageIndex);
                        RemoveImageUsage(xtf.BgElement.Right, pageIndex);
                    }
                    else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight)
                    {
                        // Five-part layout: the four outer items are released and the centre is
                        // kept as it is.
                        RemoveImageUsage(xtf.BgElement.LeftLeft, pageIndex);
                        RemoveImageUsage(xtf.BgElement.Left, pageIndex);
                        RemoveImageUsage(xtf.BgElement.Right, pageIndex);
                        RemoveImageUsage(xtf.BgElement.RightRight, pageIndex);
                    }
                }
                else
                {
                    // A Picture background becomes a centre PicInstance holding BgPicture and its
                    // opacity.
                    if (xtf.BgElement.Type == BgFileElement.BgType.Picture)
                    {
                        xtf.BgElement.Center.Template = new PicInstance();
                        (xtf.BgElement.Center.Template as PicInstance).FileName = xtf.BgElement.BgPicture;
                        (xtf.BgElement.Center.Template as PicInstance).Opacity = xtf.BgElement.Opacity;
                        // At opacity 100 the slot colour comes from BgColor, at any other opacity
                        // from BackColor; opacity 60, for example, takes BackColor.
                        xtf.BgElement.Center.BackColor = xtf.BgElement.Opacity == 100 ? xtf.BgElement.BgColor : xtf.BgElement.BackColor;
                    }
                    else
                    {
                        // A Color type, or any other non-picture type, leaves the slot without a
                        // template and coloured with BgColor.
                        xtf.BgElement.Center.Template = null;
                        xtf.BgElement.Center.BackColor = xtf.BgElement.BgColor;
                    }
                    // Color.Empty falls back to white, so the slot always gets a concrete colour.
                    if (xtf.BgElement.Center.BackColor.IsEmpty) xtf.BgElement.Center.BackColor = Color.White;
                }
                // Type must be Multiple before SetDefaultCropAction runs, because that method
                // returns false for any other type without touching the crop.
                xtf.BgElement.Type = BgFileElement.BgType.Multiple;
                xtf.BgElement.Layout = BgFileElement.MultipleBgLayout.Center;

                // One full-width slot, so the default crop is computed against the whole page
                // width.
                xtf.BgElement.Center.RelativeWidth = 1;
                SetDefaultCropAction(xtf.BgElement.Center, pageIndex);
            }
            return true;
        }

        /// <summary>
        /// Turns a page background into two half-width items, Left and Right. Only albums whose
        /// binding method is Spread are converted; any other binding leaves the page as it is and
        /// returns true. Locked items block the change with false, and an existing LeftRight
        /// returns true at once. A Center layout is split by cloning its picture into both halves,
        /// while Picture and Color backgrounds are rebuilt into two halves.
        /// </summary>
        public bool ChangeOnePageBG_SetLeftRightLayout(int pageIndex)
        {
            if (m_commonData.AlbumData.TemplateSetData.BindingMethod == BindingMethodTypes.Spread)
            {
                TemplateFileSingle xtf = m_commonData.PageTemplate(pageIndex);
                if (xtf != null)
                {
                    if (xtf.BgElement.Type == BgFileElement.BgType.Multiple)
                    {
                        MultipleBgItem[] bgItems = xtf.BgElement.GetBgItems();
                        for (int i = 0; i < bgItems.Length; i++)
                        {
                            if (bgItems[i].Template != null)
                            {
                                if (bgItems[i].Template.EditType == EditTypes.ReadOnly ||
                                    bgItems[i].Template.EditType == EditTypes.FixedSize)
                                {
                                    return false;
                                }
                            }
                        }
                        if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
                        {
                            // Both halves copy the centre colour.
                            xtf.BgElement.Left.BackColor = xtf.BgElement.Right.BackColor = xtf.BgElement.Center.BackColor;
                            if (xtf.BgElement.Center.Template != null)
                            {
                                // Right is cloned from the new Left clone rather than directly
                                // from the centre template.
                                xtf.BgElement.Left.Template = xtf.BgElement.Center.Template.Clone() as TmplFileElement;
                                xtf.BgElement.Right.Template = xtf.BgElement.Left.Template.Clone() as TmplFileElement;
                                // The centre picture now shows in both halves, so its usage is
                                // raised by one for the second half.
                                AddImageUsage(xtf.BgElement.Center, pageIndex);
                            }
                            else
                            {
                                xtf.BgElement.Right.Template = xtf.BgElement.Left.Template = null;
                            }
                        }
                        else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight)
                        {
                            return true;
                        }
                        else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftCenterRight)
                        {
                            // LeftCenterRight keeps its sides, so only the centre's usage is
                            // released.
                            RemoveImageUsage(xtf.BgElement.Center, pageIndex);
                        }
                        else if (xtf.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight)
                        {
                            // Five-part layout keeps Left and Right; the outer pair and the centre
                            // are released.
                            RemoveImageUsage(xtf.BgElement.LeftLeft, pageIndex);
                            RemoveImageUsage(xtf.BgElement.Center, pageIndex);
                            RemoveImageUsage(xtf.BgElement.RightRight, pageIndex);
                        }
                    }
                    else
                    {
                        // Picture and Color types give both halves the same image or colour.
                        Color backColor = Color.Empty;
                        if (xtf.BgElement.Type == BgFileElement.BgType.Picture)
                        {
                            xtf.BgElement.Right.Template = new PicInstance();
                            xtf.BgElement.Left.Template = new PicInstance();
                            (xtf.BgElement.Right.Template as PicInstance).FileName = (xtf.BgElement.Left.Template as PicInstance).FileName = xtf.BgElement.BgPicture;
                            (xtf.BgElement.Right.Template as PicInstance).Opacity = (xtf.BgElement.Left.Template as PicInstance).Opacity = xtf.BgElement.Opacity;
                            // Same opacity rule as in the centre layout: at 100 BgColor is used,
                            // otherwise BackColor.
                            backColor = xtf.BgElement.Opacity == 100 ? xtf.BgElement.BgColor : xtf.BgElement.BackColor;
                        }
                        else
                        {
                            xtf.BgElement.Right.Template = xtf.BgElement.Left.Template = null;
                            backColor = xtf.BgElement.BgColor;
                        }
                        // Color.Empty falls back to white, as in the centre layout.
                        if (backColor.IsEmpty) backColor = Color.White;
                        xtf.BgElement.Left.BackColor = xtf.BgElement.Right.BackColor = backColor;
                    }
                    // Each half gets 0.5 of the page width, and the crops below are computed
                    // against that narrower slot. Example: a 2000×1000 page gives each half a
                    // 1000×1000 slot.
                    xtf.BgElement.Right.RelativeWidth = xtf.BgElement.Left.RelativeWidth = 0.5;
                    xtf.BgElement.Type = BgFileElement.BgType.Multiple;
                    xtf.BgElement.Layout = BgFileElement.MultipleBgLayout.LeftRight;
                    // Crops are reset only after Type is Multiple, which SetDefaultCropAction
                    // requires.
                    SetDefaultCropAction(xtf.BgElement.Right, pageIndex);
                    SetDefaultCropAction(xtf.BgElement.Left, pageIndex);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true for every page index.
        /// </summary>
        public bool VerifyPageBackgrond(int pageIndex)
        {
            return true;
        }
        /// <summary>
        /// Rewrites a template whose background is a Picture or Color type into a fresh Multiple
        /// Center layout with the same image or colour; Multiple backgrounds and any other type are
        /// left untouched. For pictures, the element's BackColor becomes the slot colour.
        /// </summary>
        public static void VerifyTemplateBackgrond(TemplateFileSingle templateFileSingle, CommonData commonData)
        {
            if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture)
            {
                SetBacgroundImage(templateFileSingle, templateFileSingle.BgElement.BgPicture, templateFileSingle.BgElement.Opacity, templateFileSingle.BgElement.BackColor, commonData);
            }
            else if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Color)
            {
                SetBacgroundColor(templateFileSingle, templateFileSingle.BgElement.BgColor);
            }
        }
        /// <summary>
        /// Extends an existing crop, given as fractions 0 to 1 of the image on each side, so that
        /// the remaining image matches the aspect ratio of the item's slot (page SizeX ×
        /// RelativeWidth by SizeY). Excess is trimmed on the right and bottom for LeftLeft and
        /// Left, on the left and bottom for Right and RightRight, and split evenly on all four
        /// sides for Center. An item that is none of these leaves the crop unchanged. Results are
        /// rounded to four decimals, and the method returns true in every case.
        /// </summary>
        public static bool CalculateBackgroundCropParam(TemplateFileSingle templateFileSingle, MultipleBgItem item, Image image, ref double left, ref double top, ref double right, ref double bottom)
        {
            SizeF sizeControl = new SizeF((float)(templateFileSingle.SizeX * item.RelativeWidth), (float)templateFileSingle.SizeY);
            // Slot width divided by height.
            float controlRatio = sizeControl.Width / sizeControl.Height;
            // Pixel size of the image left after the current crop; adding 0.5 before the int cast
            // rounds to the nearest pixel instead of truncating.
            int widthtAfterRation = (int)(image.Width * (float)(1 - left - right) + 0.5f);
            int heightAfterRation = (int)(image.Height * (float)(1 - top - bottom) + 0.5f);
            int dstWidth = 0;
            int dstHeight = 0;
            // Starts from the full remaining width and derives the height the slot ratio needs; if
            // that is taller than what remains, the height is fitted and the width derived from
            // it. Example: slot 1000×1000 (ratio 1) and image 3000×2000 with no crop give a needed
            // height of 3000, which exceeds 2000, so the target becomes 2000×2000 and 1000 pixels
            // of width are excess.
            dstWidth = widthtAfterRation;
            if ((dstHeight = (int)((double)dstWidth / controlRatio + 0.5)) > heightAfterRation)
            {
                dstWidth = (int)((double)(dstHeight = heightAfterRation) * controlRatio + 0.5);
            }
            // Items are matched by reference against the background element's own fields, so a
            // copied item, or one from another template, matches none of them.
            if (object.ReferenceEquals(item, templateFileSingle.BgElement.LeftLeft))
            {
                // Left-side items keep their left edge: all excess width is cut from the right.
                // With the example above, right becomes 1000/3000 = 0.3333.
                right = Math.Round(right + (double)(widthtAfterRation - dstWidth) / (double)image.Width, 4);
                bottom = Math.Round(bottom += (double)(heightAfterRation - dstHeight) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Left))
            {
                right = Math.Round(right + (double)(widthtAfterRation - dstWidth) / (double)image.Width, 4);
                bottom = Math.Round(bottom += (double)(heightAfterRation - dstHeight) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Center))
            {
                // Centre: half of each excess goes to each side. With the example above, left and
                // right each gain 1000/3000/2 = 0.1667, and top and bottom gain 0.
                left = Math.Round(left + (double)(widthtAfterRation - dstWidth) / (double)image.Width / 2, 4);
                top = Math.Round(top + (double)(heightAfterRation - dstHeight) / (double)image.Height / 2, 4);
                right = Math.Round(right + (double)(widthtAfterRation - dstWidth) / (double)image.Width / 2, 4);
                bottom = Math.Round(bottom + (double)(heightAfterRation - dstHeight) / (double)image.Height / 2, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Right))
            {
                // Right-side items keep their right edge: excess width is cut from the left and
                // excess height from the bottom.
                left = Math.Round(left + (double)(widthtAfterRation - dstWidth) / (double)image.Width, 4);
                bottom = Math.Round(bottom += (double)(heightAfterRation - dstHeight) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.RightRight))
            {
                left = Math.Round(left + (double)(widthtAfterRation - dstWidth) / (double)image.Width, 4);
                bottom = Math.Round(bottom += (double)(heightAfterRation - dstHeight) / (double)image.Height, 4);
            }
            return true;
        }
        /// <summary>
        /// Computes the aspect-fitting crop from zero. When any side exceeds 0.01 of the image (one
        /// percent), it inserts a ManualCrop action at the front of the picture's actions, with
        /// each side in percent rounded to two decimals; a side of 0.1667 is stored as 16.67. The
        /// item's Template must be a PicInstance, since the cast result is used directly.
        /// </summary>
        public static bool AddDefaultCropAction(TemplateFileSingle templateFileSingle, MultipleBgItem item, Image image)
        {
            double left = 0;
            double top = 0;
            double right = 0;
            double bottom = 0;
            if (CalculateBackgroundCropParam(templateFileSingle, item, image, ref left, ref top, ref right, ref bottom))
            {
                // Crops of one percent or less on every side are not stored at all.
                if (Math.Abs(left) > 0.01 || Math.Abs(top) > 0.01 || Math.Abs(right) > 0.01 || Math.Abs(bottom) > 0.01)
                {
                    (item.Template as PicInstance).Actions.Insert(0, ImageAction.GetManualCropStr(Math.Round(100 * left, 2), Math.Round(100 * top, 2), Math.Round(100 * right, 2), Math.Round(100 * bottom, 2)));
                }
            }
            return true;
        }
        /// <summary>
        /// Depth-first search of folder and its subfolders for a file whose name equals fileName
        /// ignoring case, visiting entries in the order GetFileSystemInfos returns them. The first
        /// hit sets fullName and ends the whole search. An exception while listing a folder is
        /// handed to GeneralUtils.OnException and that folder counts as not found, while the
        /// calling level goes on with its remaining entries.
        /// </summary>
        private static bool FindFirstFile(string folder, string fileName, ref string fullName)
        {
            bool ret = false;
            try
            {
                FileSystemInfo[] infos = new DirectoryInfo(folder).GetFileSystemInfos();
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i] is FileInfo)
                    {
                        if (ret = (String.Compare(fileName, infos[i].Name, true, CultureInfo.InvariantCulture) == 0))
                        {
                            fullName = infos[i].FullName;
                            break;
                        }
                    }
                    else if (infos[i] is DirectoryInfo)
                    {
                        if (ret = FindFirstFile(infos[i].FullName, fileName, ref fullName)) break;
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralUtils.OnException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Static variant that needs a Multiple background and a PicInstance item. It finds the
        /// picture by name anywhere under backgroundFolder, loads a private copy, adds the default
        /// crop from it, and disposes the loaded bitmap once the crop is computed.
        /// </summary>
        public static bool AddDefaultCropAction(TemplateFileSingle templateFileSingle, MultipleBgItem item, string backgroundFolder)
        {
            bool ret = false;
            if (ret = (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple))
            {
                if (ret = (item.Template != null && (item.Template is PicInstance)))
                {
                    string pictureFileName = String.Empty;
                    if (ret = FindFirstFile(backgroundFolder, (item.Template as PicInstance).FileName, ref pictureFileName))
                    {
                        Image backgroundImage = null;
                        if (ret = ((backgroundImage = AlbumActionsManager.LoadImage(pictureFileName)) != null))
                        {
                            ret = AddDefaultCropAction(templateFileSingle, item, backgroundImage);
                            backgroundImage.Dispose();
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Replaces the template's background element with a new one holding a single full-width
        /// Center picture; anything the previous background held is discarded. Only the file name
        /// of image is stored, and the default crop is computed from the file found under the
        /// configured background folder. An empty imageBackColor becomes white.
        /// </summary>
        public static void SetBacgroundImage(TemplateFileSingle templateFileSingle, string image, int imageOpacity, Color imageBackColor, CommonData commonData)
        {
            templateFileSingle.BgElement = new BgFileElement();
            templateFileSingle.BgElement.Type = BgFileElement.BgType.Multiple;
            templateFileSingle.BgElement.Layout = BgFileElement.MultipleBgLayout.Center;
            templateFileSingle.BgElement.Center.Template = new PicInstance();
            templateFileSingle.BgElement.Center.RelativeWidth = 1;
            (templateFileSingle.BgElement.Center.Template as PicInstance).FileName = Path.GetFileName(image);
            templateFileSingle.BgElement.Center.Template.Opacity = imageOpacity;
            templateFileSingle.BgElement.Center.BackColor = imageBackColor.IsEmpty ? Color.White : imageBackColor;

            AddDefaultCropAction(templateFileSingle, templateFileSingle.BgElement.Center, commonData.ConfigData.BackgroundFolder);
        }

        /// <summary>
        /// Same replacement as SetBacgroundImage but with no picture: one full-width Center slot
        /// filled with color, or with white when color is Color.Empty.
        /// </summary>
        public static void SetBacgroundColor(TemplateFileSingle templateFileSingle, Color color)
        {
            templateFileSingle.BgElement = new BgFileElement();
            templateFileSingle.BgElement.Type = BgFileElement.BgType.Multiple;
            templateFileSingle.BgElement.Layout = BgFileElement.MultipleBgLayout.Center;
            templateFileSingle.BgElement.Center.Template = null;
            templateFileSingle.BgElement.Center.RelativeWidth = 1;
            templateFileSingle.BgElement.Center.BackColor = color.IsEmpty ? Color.White : color;
        }

        /// <summary>
        /// Instance variant for a page of the open album. It finds the item's picture through
        /// GetBackgroundImageToManipulations and adds the default crop from a loaded copy. Returns
        /// false when the page template, a Multiple background, the item, a picture template, the
        /// file or the image load is missing. It does not remove a crop already present;
        /// SetDefaultCropAction removes it before calling this.
        /// </summary>
        public bool AddDefaultCropAction(MultipleBgItem item, int pageIndex)
        {
            bool ret = false;
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (ret = templateFileSingle != null)
            {
                if (ret = (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple))
                {
                    if (ret = item != null)
                    {
                        if (ret = (item.Template != null && (item.Template is PicInstance)))
                        {
                            string pictureFileName = String.Empty;
                            if (ret = GetBackgroundImageToManipulations(item, pageIndex, ref pictureFileName))
                            {
                                Image backgroundImage = null;
                                if (ret = ((backgroundImage = AlbumActionsManager.LoadImage(pictureFileName)) != null))
                                {
                                    AddDefaultCropAction(templateFileSingle, item, backgroundImage);
                                    backgroundImage.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Resets a background picture's crop. It removes the first action that
        /// ImageAction.GetCropParams accepts, then calls AddDefaultCropAction, which inserts a
        /// newly computed crop at index 0 when one is needed. The values parsed from the old crop
        /// are not used. Returns the result of AddDefaultCropAction, or false when the page, type,
        /// item or picture checks fail.
        /// </summary>
        public bool SetDefaultCropAction(MultipleBgItem item, int pageIndex)
        {
            bool ret = false;
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (ret = templateFileSingle != null)
            {
                if (ret = (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple))
                {
                    if (ret = item != null)
                    {
                        if (ret = (item.Template != null && (item.Template is PicInstance)))
                        {
                            string pictureFileName = String.Empty;
                            PicInstance template = item.Template as PicInstance;
                            double left = 0;
                            double top = 0;
                            double right = 0;
                            double bottom = 0;
                            // Only the first crop action found is removed; break stops the loop
                            // right after it.
                            for (int i = 0; i < template.Actions.Count; i++)
                            {
                                if (ImageAction.GetCropParams(template.Actions[i], ref left, ref top, ref right, ref bottom))
                                {
                                    template.Actions.RemoveAt(i);
                                    break;
                                }
                            }
                            ret = AddDefaultCropAction(item, pageIndex);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Puts one image into each given background item of a Multiple page. A locked picture
        /// (ReadOnly or FixedSize) shows a message box and is skipped. An existing picture has its
        /// usage released before its file name is replaced, and an empty slot gets a new
        /// PicInstance. The full path is remembered for SetLastBackground, usage is added unless
        /// isStandartBackground is set, and each item's crop is reset to the default for the new
        /// image.
        /// </summary>
        public void ChangeOnePageBGImage(MultipleBgItem[] items, int pageIndex, string imagePath, bool isStandartBackground)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        PicInstance pic = null;
                        bool changed = false;
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i].Template != null && items[i].Template is PicInstance)
                            {
                                pic = (PicInstance)items[i].Template;
                                if (pic.EditType == EditTypes.ReadOnly || pic.EditType == EditTypes.FixedSize)
                                {
                                    // The message is shown once for each locked item, so several
                                    // locked items give several boxes.
                                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55024), ApplicationTexts.Global.Text(2));
                                    continue;
                                }
                                if (pic.FileName != String.Empty)
                                {
                                    // Released before the file name is overwritten, so the old
                                    // file's count drops even though the same PicInstance is
                                    // reused.
                                    m_commonData.MainForm.RemoveImageUsage(pic.FileName, 1, pageIndex);
                                }
                            }
                            else
                            {
                                pic = new PicInstance();
                                items[i].Template = pic;
                            }
                            changed = true;
                            // Only the file name is stored; the file is later found through the
                            // page, thumbnail or background folders.
                            pic.FileName = Path.GetFileName(imagePath);
                            m_lastBackground = imagePath;
                            // Images from the standard background set are not counted in the main
                            // form's usage.
                            if (!isStandartBackground)
                            {
                                m_commonData.MainForm.AddImageUsage(pic.FileName, 1, pageIndex);
                            }
                            // Reset after the file name changes, since the default crop depends on
                            // the size of the new image.
                            SetDefaultCropAction(items[i], pageIndex);
                        }
                        // changed stays false when every item was locked, and then no print check
                        // or refresh happens.
                        if (changed)
                        {
                            // Runs once per call, after all items have been updated.
                            m_commonData.MainForm.AlbumIO.CheckIfShouldWarnForPrint(templateFileSingle, pageIndex);
                            // The page at Page1 is refreshed through UpdateDisplayedSample and any
                            // other page through UpdateSample with its template; every background
                            // edit below uses the same split.
                            if (pageIndex == m_commonData.Page1)
                            {
                                m_commonData.MainForm.UpdateDisplayedSample();
                            }
                            else
                            {
                                m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Either the full path of the last background image (a string) or the last applied Color
        /// (boxed); null until one is set. SetLastBackground chooses what to do by its runtime
        /// type.
        /// </summary>
        private object m_lastBackground = null;
        public object LastBackground
        {
            get
            {
                return m_lastBackground;
            }
        }

        /// <summary>
        /// Sets the colour of each given background item on a Multiple page. With clearTemplate,
        /// each item's picture is removed first and its usage released when it named a file; a
        /// locked picture shows a message and its item is skipped entirely, colour included. The
        /// colour becomes the last background only when some item's colour actually changed.
        /// </summary>
        public void ChangeOnePageBGBackColor(MultipleBgItem[] items, int pageIndex, Color color, bool clearTemplate)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        bool changed = false;
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (clearTemplate)
                            {
                                if (items[i].Template != null && items[i].Template is PicInstance)
                                {
                                    if (items[i].Template.EditType == EditTypes.ReadOnly || items[i].Template.EditType == EditTypes.FixedSize)
                                    {
                                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55024), ApplicationTexts.Global.Text(2));
                                        continue;
                                    }
                                    if ((items[i].Template as PicInstance).FileName != String.Empty)
                                    {
                                        changed = true;
                                        m_commonData.MainForm.RemoveImageUsage((items[i].Template as PicInstance).FileName, 1, pageIndex);
                                    }
                                }
                                // Non-picture templates are cleared as well, with no usage
                                // bookkeeping.
                                items[i].Template = null;
                            }
                            if (items[i].BackColor != color)
                            {
                                // Stores the colour boxed in m_lastBackground and unboxes it for
                                // the item in one expression.
                                items[i].BackColor = (Color)(m_lastBackground = color);
                                changed = true;
                            }
                        }
                        // Clearing a placeholder with an empty file name does not count as a
                        // change by itself.
                        if (changed)
                        {
                            if (pageIndex == m_commonData.Page1)
                            {
                                m_commonData.MainForm.UpdateDisplayedSample();
                            }
                            else
                            {
                                m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides which background item and layout an edit targets. On spread-bound albums,
        /// Middle, SpreadFirst and SpreadLast pages ask the user through SelectMultipleBgItemDlg:
        /// Center maps to the Center layout and any other item to LeftRight. Cancelling returns
        /// false and leaves both ref values untouched. Every other case sets Center for both and
        /// returns true.
        /// </summary>
        public bool GetMultipleBgItemType(int pageIndex, ref BgFileElement.MultipleBgLayout layout, ref BgFileElement.MultipleBgItemType itemType)
        {
            bool ret = true;
            if (m_commonData.AlbumData.TemplateSetData.BindingMethod == BindingMethodTypes.Spread)
            {
                AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData, pageIndex);
                if (pageType == AlbumPageType.Middle || pageType == AlbumPageType.SpreadFirst || pageType == AlbumPageType.SpreadLast)
                {
                    // The dialog is given the page's current background element.
                    TelbeLia.Utilities.SelectMultipleBgItemDlg dlg = new TelbeLia.Utilities.SelectMultipleBgItemDlg((m_commonData.PagesData[pageIndex] as PageData).TemplateFileSingle.BgElement);
                    if (ret = dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        itemType = dlg.ItemType;
                        if (itemType == BgFileElement.MultipleBgItemType.Center)
                        {
                            layout = BgFileElement.MultipleBgLayout.Center;
                        }
                        else
                        {
                            layout = BgFileElement.MultipleBgLayout.LeftRight;
                        }
                    }
                }
                else if (pageType == AlbumPageType.SpreadCover)
                {
                    // A spread cover always uses the single Center item.
                    itemType = BgFileElement.MultipleBgItemType.Center;
                    layout = BgFileElement.MultipleBgLayout.Center;
                }
                else
                {
                    itemType = BgFileElement.MultipleBgItemType.Center;
                    layout = BgFileElement.MultipleBgLayout.Center;
                }
            }
            //Single book
            else
            {
                itemType = BgFileElement.MultipleBgItemType.Center;
                layout = BgFileElement.MultipleBgLayout.Center;
            }
            return ret;
        }
        /// <summary>
        /// Applies a colour to the item chosen through GetMultipleBgItemType, converting the page
        /// layout first when it differs. The targeted items are stored in the main form's m_bgItems
        /// before ChangeOnePageBGBackColor runs, always with clearTemplate, so a picture in that
        /// item is removed. A non-Multiple background is first turned into Center. The page
        /// template must exist, since its BgElement is read without a null check.
        /// </summary>
        public void SetPageBackgroundColor(Color backColor, int pageIndex, BgFileElement.MultipleBgLayout layout, BgFileElement.MultipleBgItemType itemType)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
            {
                // The layout is converted first, so the item taken from BgElement belongs to the
                // requested layout.
                if (layout != templateFileSingle.BgElement.Layout)
                {
                    if (layout == BgFileElement.MultipleBgLayout.Center)
                    {
                        ChangeOnePage_SetCenterLayout(pageIndex);
                        // Center is read after the conversion, which may have filled it from the
                        // left half.
                        m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Center };
                        ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, pageIndex, backColor, true);
                    }
                    else if (layout == BgFileElement.MultipleBgLayout.LeftRight)
                    {
                        ChangeOnePageBG_SetLeftRightLayout(pageIndex);
                        // After a LeftRight conversion, the colour goes to Right or Left as
                        // itemType selects.
                        if (itemType == BgFileElement.MultipleBgItemType.Right)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Right };
                            ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, pageIndex, backColor, true);
                        }
                        else if (itemType == BgFileElement.MultipleBgItemType.Left)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Left };
                            ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, pageIndex, backColor, true);
                        }
                    }
                }
                else
                {
                    // Same layout: the first item whose ItemType matches receives the colour, and
                    // no match means no change.
                    MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i].ItemType == itemType)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { bgItems[i]};
                            ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, pageIndex, backColor, true);
                            break;
                        }
                    }
                }
            } 
            else
            {
                // A Picture or Color background is first rebuilt as a Center layout, and the
                // colour goes to its centre item.
                ChangeOnePage_SetCenterLayout(pageIndex);
                m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Center };
                ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, pageIndex, backColor, true);
            }
        }

        /// <summary>
        /// Image counterpart of SetPageBackgroundColor, with the same layout conversion and item
        /// choice. isSystemBackground is passed on as the standard-background flag, so such images
        /// add no usage count.
        /// </summary>
        public void SetPageBackgroundImage(string backImage, bool isSystemBackground, int pageIndex, BgFileElement.MultipleBgLayout layout, BgFileElement.MultipleBgItemType itemType)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
            {
                if (layout != templateFileSingle.BgElement.Layout)
                {
                    if (layout == BgFileElement.MultipleBgLayout.Center)
                    {
                        ChangeOnePage_SetCenterLayout(pageIndex);
                        m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Center };
                        ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems, pageIndex, backImage, isSystemBackground);
                    }
                    else if (layout == BgFileElement.MultipleBgLayout.LeftRight)
                    {
                        ChangeOnePageBG_SetLeftRightLayout(pageIndex);
                        if (itemType == BgFileElement.MultipleBgItemType.Right)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Right };
                            ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems, pageIndex, backImage, isSystemBackground);
                        }
                        else if (itemType == BgFileElement.MultipleBgItemType.Left)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Left };
                            ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems, pageIndex, backImage, isSystemBackground);
                        }
                    }
                }
                else
                {
                    // Matches on ItemType as the colour path does; the first matching item takes
                    // the image.
                    MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i].ItemType == itemType)
                        {
                            m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { bgItems[i] };
                            ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems, pageIndex, backImage, isSystemBackground);
                            break;
                        }
                    }
                }
            }
            else
            {
                ChangeOnePage_SetCenterLayout(pageIndex);
                m_commonData.MainForm.m_bgItems = new MultipleBgItem[] { templateFileSingle.BgElement.Center};
                ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems, pageIndex, backImage, isSystemBackground);
            }
        }

        #region set effect game

        /// <summary>
        /// Sets an effect name on each given background item's template. The special opacity name
        /// sets no effect; it opens the main form's background opacity dialog instead. The "without
        /// effect" name is stored as an empty string. Empty slots and locked templates are skipped
        /// without a message.
        /// </summary>
        public void SetEffectOnBackground(MultipleBgItem[] items, int pageIndex, string effect)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {

                        // Effect names are compared ignoring case with the invariant culture.
                        if (String.Compare(effect, EffectUtils.SPECIAL_OPACITY, true, CultureInfo.InvariantCulture) == 0)
                        {
                            m_commonData.MainForm.ShowBackgroundOpacityDialog(false);
                        }
                        else
                        {
                            if (String.Compare(effect, EffectUtils.GENERAL_WITHOUT_EFFECT, true, CultureInfo.InvariantCulture) == 0)
                            {
                                effect = string.Empty;
                            }
                            bool changed = false;
                            for (int i = 0; i < items.Length; i++)
                            {
                                if (items[i].Template != null)
                                {
                                    if (items[i].Template.EditType == EditTypes.ReadOnly || items[i].Template.EditType == EditTypes.FixedSize)
                                    {
                                        continue;
                                    }
                                    // A case-only difference counts as equal, so nothing is
                                    // written and no refresh follows.
                                    if (String.Compare(items[i].Template.Effect, effect, true, CultureInfo.InvariantCulture) != 0)
                                    {
                                        items[i].Template.Effect = effect;
                                        changed = true;
                                    }
                                }
                            }
                            if (changed)
                            {
                                if (pageIndex == m_commonData.Page1)
                                {
                                    m_commonData.MainForm.UpdateDisplayedSample();
                                }
                                else
                                {
                                    m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region set mask game

        /// <summary>
        /// Sets the mask of each given background item's template, with the same skipping and
        /// change rules as SetEffectOnBackground. A non-empty mask is cut down to its file name;
        /// null or empty is stored unchanged.
        /// </summary>
        public void SetMaskOnBackground(MultipleBgItem[] items, int pageIndex, string mask)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        if (!string.IsNullOrEmpty(mask)) mask = Path.GetFileName(mask);
                        bool changed = false;
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i].Template != null)
                            {
                                if (items[i].Template.EditType == EditTypes.ReadOnly || items[i].Template.EditType == EditTypes.FixedSize)
                                {
                                    continue;
                                }
                                if (String.Compare(items[i].Template.Mask, mask, true, CultureInfo.InvariantCulture) != 0)
                                {
                                    items[i].Template.Mask = mask;
                                    changed = true;
                                }
                            }
                        }
                        if (changed)
                        {
                            if (pageIndex == m_commonData.Page1)
                            {
                                m_commonData.MainForm.UpdateDisplayedSample();
                            }
                            else
                            {
                                m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region set frame game

        /// <summary>
        /// Last width and colour confirmed in the white-border dialog, used to fill it next time.
        /// They start at 0.5 and white and last for the life of this instance.
        /// </summary>
        private double m_whiteBorderWidth = 0.5;
        private Color m_whiteBorderColor = Color.White;

        /// <summary>
        /// Sets a frame on the picture templates of the given background items. Choosing the border
        /// frame first shows WhiteBorderDlg filled with the remembered width and colour: cancelling
        /// leaves everything unchanged, and OK stores the values for next time and applies them.
        /// Each unlocked picture also gets its frame auto-trim from its own Trim, or from the page
        /// AutoTrim when Trim is Default; Cut selects CutCenterRectangle and any other value
        /// SplitWithPadding.
        /// </summary>
        public void SetFrameOnBackground(MultipleBgItem[] items, int pageIndex, string frame)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        // hasPictures starts true and becomes false only when the border dialog is
                        // cancelled.
                        bool hasPictures = true;
                        bool whiteFrame = false;
                        Color borderColor = Color.Transparent;
                        double borderWidth = 0.0;
                        if (hasPictures)
                        {
                            if (whiteFrame = (String.Compare(frame, TelbeLia.Objects.FrameData.BORDER_FRAME_NAME, true, CultureInfo.InvariantCulture) == 0))
                            {
                                AlbumMaker.Dialogs.WhiteBorderDlg whiteBorderDlg = new AlbumMaker.Dialogs.WhiteBorderDlg(m_commonData);
                                whiteBorderDlg.BorderWidth = m_whiteBorderWidth;
                                whiteBorderDlg.BorderColor = m_whiteBorderColor;
                                if (hasPictures = (whiteBorderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK))
                                {
                                    borderWidth = m_whiteBorderWidth = whiteBorderDlg.BorderWidth;
                                    borderColor = m_whiteBorderColor = whiteBorderDlg.BorderColor;
                                }
                            }
                        }
                        if (hasPictures)
                        {
                            // A border frame always counts as changed, since its width or colour
                            // may differ even when the name is the same.
                            bool changed = whiteFrame;
                            for (int i = 0; i < items.Length; i++)
                            {
                                if (items[i].Template != null)
                                {
                                    if (items[i].Template.EditType == EditTypes.ReadOnly || items[i].Template.EditType == EditTypes.FixedSize)
                                    {
                                        continue;
                                    }
                                    if (items[i].Template is PicInstance)
                                    {
                                        PicInstance pic = (PicInstance)items[i].Template;
                                        if (String.Compare(pic.FrameName, frame, true, CultureInfo.InvariantCulture) != 0)
                                        {
                                            pic.FrameName = frame;
                                            changed = true;
                                        }
                                        // Other frames keep whatever border width and colour the
                                        // picture already had.
                                        if (whiteFrame)
                                        {
                                            pic.FrameBorder = borderWidth;
                                            pic.FrameBorderColor = borderColor;
                                        }
                                        // Trim and frame method are set for every unlocked
                                        // picture, even when the frame name did not change.
                                        AutoTrimTypes autoTrim = (pic.Trim == AutoTrimTypes.Default ? templateFileSingle.AutoTrim : pic.Trim);
                                        pic.FrameBorderAutoTrim = autoTrim;
                                        pic.FrameMethod = autoTrim == AutoTrimTypes.Cut ? FrameMethod.CutCenterRectangle : FrameMethod.SplitWithPadding;
                                    }
                                }
                            }
                            if (changed)
                            {
                                if (pageIndex == m_commonData.Page1)
                                {
                                    m_commonData.MainForm.UpdateDisplayedSample();
                                }
                                else
                                {
                                    m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region crop&&flip&&rotate background image game

        /// <summary>
        /// Builds the folder of one album page as BaseFolder, then order number, then page name.
        /// Returns an empty string when common data, order data or its page list is null, or when
        /// pageIndex is outside 0 to Count-1.
        /// </summary>
        public string GetAlbumPageFolder(int pageIndex)
        {
            string ret = string.Empty;
            if (m_commonData != null)
            {
                if (m_commonData.AlbumOrderData != null)
                {
                    if (m_commonData.AlbumOrderData.Pages != null)
                    {
                        if (pageIndex >= 0 && pageIndex < m_commonData.AlbumOrderData.Pages.Count)
                        {
                            string pageName = (m_commonData.AlbumOrderData.Pages[pageIndex] as AlbumOrderData.AlbumPage).Name;
                            ret = Path.Combine(Path.Combine(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), pageName);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds the file behind a background picture. It tries, in order, the page folder, the
        /// order's thumbnails folder, the configured background folder, then each direct subfolder
        /// of the background folder (one level only). The first existing path is returned through
        /// pictureFileName with true. A failed check (no template, not Multiple, no item, not a
        /// picture, empty name) or no file found gives false and an empty pictureFileName.
        /// </summary>
        public bool GetBackgroundImageToManipulations(MultipleBgItem item, int pageIndex, ref string pictureFileName)
        {
            bool ret = false;
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (ret = templateFileSingle != null)
            {
                if (ret = templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (ret = item != null)
                    {
                        if (ret = (item.Template != null && item.Template is PicInstance))
                        {
                            PicInstance pic = (PicInstance)item.Template;
                            if (ret = !string.IsNullOrEmpty(pic.FileName))
                            {
                                // pictureFileName is assigned inside each test, so on success it
                                // holds the path that passed File.Exists.
                                if (!(ret = File.Exists(pictureFileName = Path.Combine(GetAlbumPageFolder(pageIndex), pic.FileName))))
                                {
                                    if (!(ret = File.Exists(pictureFileName = Path.Combine(FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), pic.FileName))))
                                    {
                                        if (!(ret = File.Exists(pictureFileName = Path.Combine(m_commonData.ConfigData.BackgroundFolder, pic.FileName))))
                                        {
                                            string[] dirs = Directory.GetDirectories(m_commonData.ConfigData.BackgroundFolder);
                                            for (int i = 0; i < dirs.Length; i++)
                                            {
                                                if (ret = File.Exists(pictureFileName = Path.Combine(dirs[i], pic.FileName))) break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // Cleared on failure, so callers never receive the last path that was tried.
            if (!ret)
            {
                pictureFileName = string.Empty;
            }
            return ret;
        }
        /// <summary>
        /// Resolves the picture only when exactly one item is given, so crop, flip and rotate act
        /// on one background slot at a time; two or more items give false.
        /// </summary>
        public bool GetBackgroundImageToManipulations(MultipleBgItem[] items, int pageIndex, ref string pictureFileName)
        {
            bool ret = false;
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (ret = templateFileSingle != null)
            {
                if (ret = templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (ret = items != null)
                    {
                        if (ret = items.Length == 1)
                        {
                            ret = GetBackgroundImageToManipulations(items[0], pageIndex, ref pictureFileName);
                        }
                    }
                }
            }
            if (!ret)
            {
                pictureFileName = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Returns an independent Bitmap copy of the file, or null for an empty path, a missing
        /// file or any load failure. Image.FromStream needs its stream for the image's lifetime, so
        /// the pixels are copied into a new Bitmap and the stream is closed, which leaves the file
        /// unlocked. The caller owns the result and disposes it.
        /// </summary>
        private static Image LoadImage(string imagePath)
        {
            Image image = null;
            if (!string.IsNullOrEmpty(imagePath))
            {
                if (File.Exists(imagePath))
                {
                    FileStream fs = null;
                    try
                    {
                        using (Image streamImage = Image.FromStream(fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        {
                            image = new Bitmap(streamImage);
                        }
                    }
                    catch
                    {
                        image = null;
                    }
                    finally
                    {
                        if (fs != null)
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Lets the user crop a single background picture in ManualCropDlg. The stored crop
        /// (percent, turned into fractions) and the flip flags are read from the actions, the crop
        /// is moved to the front, and the dialog is opened with it widened to the slot's aspect. On
        /// OK, a change of more than 0.01 on any side records an undo, replaces the crop action at
        /// index 0 and refreshes the page; otherwise nothing is stored.
        /// </summary>
        public void SetCropOnBackground(MultipleBgItem[] items, int pageIndex)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        if (items.Length == 1)
                        {
                            // A null item ends the call before its template is read.
                            if(items[0] == null) return;
                            if (items[0].Template != null && items[0].Template is PicInstance)
                            {
                                // Locked background pictures are left alone here without a
                                // message.
                                if (items[0].Template.EditType == EditTypes.ReadOnly || items[0].Template.EditType == EditTypes.FixedSize)
                                {
                                    return;
                                }
                                PicInstance pic = (PicInstance)items[0].Template;
                                if (pic.FileName != String.Empty)
                                {
                                    string pictureFileName = String.Empty;
                                    if (GetBackgroundImageToManipulations(items, pageIndex, ref pictureFileName))
                                    {
                                        SizeF sizeControl = SizeF.Empty;
                                        Image backgroundImage = AlbumActionsManager.LoadImage(pictureFileName);
                                        if (backgroundImage == null) return;
                                        sizeControl = new SizeF((float)(templateFileSingle.SizeX * items[0].RelativeWidth), (float)templateFileSingle.SizeY);
                                        int actionIndex = -1;
                                        double cropLeft = 0;
                                        double cropTop = 0;
                                        double cropRight = 0;
                                        double cropBottom = 0;
                                        bool flipHor = false;
                                        bool flipVer = false;
                                        // The loop does not stop at a match, so the last action
                                        // GetCropParams accepts is the one kept; flip flags are
                                        // read from every action.
                                        for (int i = 0; i < pic.Actions.Count; i++)
                                        {
                                            if (ImageAction.GetCropParams(pic.Actions[i], ref cropLeft, ref cropTop, ref cropRight, ref cropBottom))
                                            {
                                                actionIndex = i;
                                                // Actions store percentages, while the dialog and
                                                // CalculateBackgroundCropParam work in fractions:
                                                // 16.67 becomes 0.1667.
                                                cropLeft /= 100;
                                                cropTop /= 100;
                                                cropRight /= 100;
                                                cropBottom /= 100;
                                            }

                                            ImageAction.GetFlipParam(pic.Actions[i], ref flipHor, ref flipVer);
                                        }
                                        // A crop found past index 0 is moved to the front. One
                                        // already at index 0 stays there, and -1 means there is
                                        // none.
                                        if (actionIndex > 0)
                                        {
                                            pic.Actions.RemoveAt(actionIndex);
                                            pic.Actions.Insert(actionIndex = 0, ImageAction.GetManualCropStr(Math.Round(100 * cropLeft, 2), Math.Round(100 * cropTop, 2), Math.Round(100 * cropRight, 2), Math.Round(100 * cropBottom, 2)));
                                        }
                                        //calculate automatic crop params
                                        CalculateBackgroundCropParam(templateFileSingle, items[0], backgroundImage, ref cropLeft, ref cropTop, ref cropRight, ref cropBottom);
                                        // The dialog opens on the stored crop widened to the slot
                                        // aspect, so its result is compared against these seeded
                                        // values, not against the stored ones.
                                        ManualCropDlg manualCropDlg = new ManualCropDlg(backgroundImage, (float)cropLeft, (float)cropTop, (float)cropRight, (float)cropBottom, flipHor, flipVer);
                                        // Slot size in page units: page SizeX × the item's
                                        // RelativeWidth by SizeY.
                                        manualCropDlg.PicturePlaceHolderSize = sizeControl;
                                        manualCropDlg.PictureAutoTrim = AutoTrimTypes.Cut;
                                        // Resizing is allowed only when the picture also exists in
                                        // the order's Pictures folder under the base folder.
                                        string fileToCheck = m_commonData.LocalConfig.BaseFolder + CrossPlatform.OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + CrossPlatform.OsUtils.DirSepStr + "Pictures" + CrossPlatform.OsUtils.DirSepStr + pic.FileName;
                                        manualCropDlg.AllowResize = System.IO.File.Exists(fileToCheck);
                                        if (manualCropDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                        {
                                            // Tolerance of 0.01 per side: smaller moves of the
                                            // crop are ignored and nothing is stored.
                                            if (Math.Abs(manualCropDlg.CropLeft - cropLeft) > 0.01 ||
                                                Math.Abs(manualCropDlg.CropTop - cropTop) > 0.01 ||
                                                Math.Abs(manualCropDlg.CropRight - cropRight) > 0.01 ||
                                                Math.Abs(manualCropDlg.CropBottom - cropBottom) > 0.01)
                                            {
                                                (m_commonData.PagesData[pageIndex] as PageData).AddUndo();
                                                // actionIndex is now 0 or -1, so this drops the old
                                                // front crop before the new one takes its place,
                                                // stored in percent rounded to two decimals.
                                                if (actionIndex != -1) pic.Actions.RemoveAt(actionIndex);
                                                pic.Actions.Insert(0, ImageAction.GetManualCropStr(Math.Round((double)(100f * manualCropDlg.CropLeft), 2), Math.Round((double)(100f * manualCropDlg.CropTop), 2), Math.Round((double)(100f * manualCropDlg.CropRight), 2), Math.Round((double)(100f * manualCropDlg.CropBottom), 2)));
                                                m_commonData.MainForm.AlbumIO.CheckIfShouldWarnForPrint(templateFileSingle, pageIndex);
                                                if (pageIndex == m_commonData.Page1)
                                                    m_commonData.MainForm.UpdateDisplayedSample();
                                                else
                                                    m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                                            }
                                        }
                                        // Reached on both the OK and cancel paths, so the loaded
                                        // copy is released either way.
                                        backgroundImage.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Flips a single background picture horizontally or vertically through
        /// FlipTemplateElement, once its file has been found on disk. An undo is recorded before
        /// the flip, and the page is refreshed only when the flip reports success.
        /// </summary>
        public void SetFlipOnBackground(MultipleBgItem[] items, int pageIndex, bool horizontalFlip)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        if (items.Length == 1)
                        {
                            if (items[0].Template != null && items[0].Template is PicInstance)
                            {
                                PicInstance pic = (PicInstance)items[0].Template;
                                if (pic.FileName != String.Empty)
                                {
                                    string pictureFileName = String.Empty;
                                    if (GetBackgroundImageToManipulations(items, pageIndex, ref pictureFileName))
                                    {
                                        (m_commonData.PagesData[pageIndex] as PageData).AddUndo();
                                        if (FlipTemplateElement(pic, horizontalFlip))
                                        {
                                            if (pageIndex == m_commonData.Page1)
                                            {
                                                m_commonData.MainForm.UpdateDisplayedSample();
                                            }
                                            else
                                            {
                                                m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rotates a single background picture by a quarter turn through RotateTemplateElement once
        /// its file has been found on disk; that step also removes any ManualCrop action from the
        /// picture. The page is refreshed when the rotation succeeds.
        /// </summary>
        public void SetRotateOnBackground(MultipleBgItem[] items, int pageIndex, bool clockWise)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (items != null)
                    {
                        if (items.Length == 1)
                        {
                            if (items[0].Template != null && items[0].Template is PicInstance)
                            {
                                PicInstance pic = (PicInstance)items[0].Template;
                                if (pic.FileName != String.Empty)
                                {
                                    string pictureFileName = String.Empty;
                                    if (GetBackgroundImageToManipulations(items, pageIndex, ref pictureFileName))
                                    {
                                        if (RotateTemplateElement(pic, clockWise))
                                        {
                                            if (pageIndex == m_commonData.Page1)
                                            {
                                                m_commonData.MainForm.UpdateDisplayedSample();
                                            }
                                            else
                                            {
                                                m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Reapplies the last background image or colour to the given items of a Multiple page. A
        /// string is an image path and counts as a standard background when it starts with the
        /// configured background folder, compared ignoring case. A Color is applied with
        /// clearTemplate, so pictures in those items are removed. Null does nothing.
        /// </summary>
        public void SetLastBackground(MultipleBgItem[] items, int pageIndex)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (m_lastBackground != null)
                    {
                        if (m_lastBackground is string)
                        {
                            string systemBackgroundFolder = m_commonData.ConfigData.BackgroundFolder;
                            // Compares only the first BackgroundFolder.Length characters of both
                            // strings, which makes it a prefix test.
                            bool isSystemBackground = String.Compare(m_commonData.ConfigData.BackgroundFolder, 0, m_lastBackground as string, 0, m_commonData.ConfigData.BackgroundFolder.Length, true, CultureInfo.InvariantCulture) == 0;
                            ChangeOnePageBGImage(items, pageIndex, m_lastBackground as string, isSystemBackground);
                        }
                        else if (m_lastBackground is Color)
                        {
                            ChangeOnePageBGBackColor(items, pageIndex, (Color)m_lastBackground, true);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces the layout of the page at Page1 with the template in pagePck. An undo is
        /// recorded first, and every image that ReplaceTemplate reports in rplcImages has its usage
        /// released. For a spread cover, cover colour, material and texture are cleared on
        /// external-cover albums, and each element's pixel position and size are recomputed from
        /// its real coordinates. The cover step returns early when page thickness and minimum spine
        /// width are both zero.
        /// </summary>
        public void ChangePageTemplate(string pagePck)
        {
            // With no display there is no page to change.
            if (m_commonData.DisplayType == DisplayTypes.None) return;

            // Save the old label texts
            string lab = ApplicationTexts.Global.Text(963); // New label
            Font lbfont = new Font("Arial", 25.0f);
            Color lbcolor = Color.Gray;

            int page = m_commonData.Page1;

            TemplateFileSingle xtfPage = m_commonData.PageTemplate(page);

            // Recorded before ReplaceTemplate, so the template as it was before the replacement is
            // what the undo holds.
            m_commonData.PageData1.AddUndo();

            // Spine text, when present, is read as plain text by loading its RTF into a
            // RichTextBox.
            RTFTextInstance spine = xtfPage == null ? null : xtfPage.SpineTextElement();

            if (spine != null)
            {
                RichTextBox rtOld = new RichTextBox();
                rtOld.Rtf = spine.Text;
                lab = rtOld.Text;
            }
            ArrayList rplcImages = new ArrayList();
            // When the replacement fails, the method returns at once and no usage is released.
            if (!m_commonData.MainForm.m_albumIo.ReplaceTemplate(page, pagePck, rplcImages, true))
                return;
            for (int i = 0; i < rplcImages.Count; i++)
            {
                m_commonData.MainForm.RemoveImageUsage((string)rplcImages[i], 1, page); // 1 = Open
            }

            AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData, page);

            double dx = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX;
            double dy = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY;

            if (pageType == AlbumPageType.SpreadCover)
            {
                // Both values zero: the method returns before touching the cover.
                if (m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness == 0 &&
                    m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth == 0)
                    return;

                if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
                {
                    m_commonData.AlbumData.AlbumOrderData.CoverColor = String.Empty;
                    m_commonData.AlbumData.AlbumOrderData.CoverMaterial = String.Empty;
                    m_commonData.AlbumData.AlbumOrderData.CoverTexture = String.Empty;
                }

                // Fetched again after ReplaceTemplate, so the new template is the one adjusted.
                xtfPage = m_commonData.PageTemplate(page);

                if (xtfPage != null)
                {
                    // The cover pixel size is updated first, so the ToPixelW and ToPixelH
                    // conversions below use the new dimensions.
                    m_commonData.MainForm.AlbumIO.UpdateDynamicCoverPixelSize(xtfPage.SizeX, xtfPage.SizeY);

                    // Update the existing elements coordinates
                    foreach (TmplFileElement el in xtfPage.Elements)
                    {
                        if (el == null) continue;

                        // Real coordinates are the source; pixel Left, Top, Width and Height are
                        // derived from them against the template's size.
                        el.Left = m_commonData.MainForm.AlbumIO.ToPixelW(el.LeftReal, xtfPage.SizeX, true);
                        el.Top = m_commonData.MainForm.AlbumIO.ToPixelH(el.TopReal, xtfPage.SizeY, true);

                        el.Width = m_commonData.MainForm.AlbumIO.ToPixelW(el.WidthReal, xtfPage.SizeX, true);
                        el.Height = m_commonData.MainForm.AlbumIO.ToPixelH(el.HeightReal, xtfPage.SizeY, true);
                    }
                }
            }
        }

        /// <summary>
        /// Switches a page to an external cover. The current template is saved to the page's
        /// package path first. The album's cover colour and material are then taken from
        /// externalCover, and the page image is loaded from the cover picture inside the album
        /// type's folder. A failed load leaves m_image null.
        /// </summary>
        public void SetExternalCover(AlbumCoverData externalCover, int pageIndex)
        {
            AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_commonData.AlbumData.AlbumOrderData.Pages[pageIndex];
            PageData pageData = (PageData)m_commonData.PagesData[pageIndex];
            //SaveXtf
            if (pageData.TemplateFileSingle != null)
            {
                pageData.TemplateFileSingle.SaveTemplate(GeneralUtils.GetPckPath(m_commonData, pageIndex), m_commonData.ConfigData.ClipartFolder);
            }
            m_commonData.AlbumData.AlbumOrderData.CoverColor = externalCover.Color;
            m_commonData.AlbumData.AlbumOrderData.CoverMaterial = externalCover.Material;

            try
            {
                string filePath = Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder, m_commonData.AlbumData.AlbumTypeData.Name), externalCover.PictureFileName);
                // new Bitmap(path) keeps the file open, so a copy is kept and the loaded bitmap
                // disposed right away.
                Bitmap bitmap = new Bitmap(filePath);
                pageData.m_image = new Bitmap(bitmap);
                bitmap.Dispose();
            }
            catch 
            {
                pageData.m_image = null;
            }
        }

        /// <summary>
        /// Copies the look of txt onto the text elements of one page: font, colours, shadow,
        /// barcode border, effect, multi-line, auto font size and alignment, plus the text itself
        /// unless onlyDesign is set. Pages whose EditType is not Write return at once. onlySelected
        /// limits the change to selected elements, and a writable page's sample is refreshed even
        /// when no text element matched.
        /// </summary>
        public void ChangeOnePageTextStyle(int pageIndex, TxtInstance txt, bool onlySelected, bool onlyDesign)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            if (templateFileSingle.EditType != EditTypes.Write) return;
            for (int i = 0; i < templateFileSingle.Elements.Count; i++)
            {
                if (templateFileSingle.Elements[i] == null) continue;

                TmplFileElement element = (TmplFileElement)templateFileSingle.Elements[i];

                // Skips the element when onlySelected is set and the element is not selected.
                if (!(!onlySelected || element.Selected)) continue;

                if (element.Type == TmplFileElement.ElTypes.Txt)
                {
                    TxtInstance eT = (TxtInstance)element;
                    if (!onlyDesign)
                        eT.Text = txt.Text;

                    eT.Font = txt.Font;
                    eT.ForeColor = txt.ForeColor;
                    eT.Shadow = txt.Shadow;
                    eT.ShadowColor = txt.ShadowColor;
                    eT.ShadowOffsetX = txt.ShadowOffsetX;
                    eT.ShadowOffsetY = txt.ShadowOffsetY;
                    eT.DrawBarcodeBorder = txt.DrawBarcodeBorder;
                    eT.Effect = txt.Effect;
                    eT.MultiLine = txt.MultiLine;
                    eT.AutoFontSize = txt.AutoFontSize;
                    eT.Alignment = txt.Alignment;
                }
            }
            m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
        }
        /// <summary>
        /// Applies a text design either to the selected text on Page1 or to all text on every page.
        /// Nothing happens with no display; a single-page call also does nothing when Page1 is -1
        /// or a template set is shown. The progress display advances once per page, including pages
        /// that are skipped.
        /// </summary>
        public void CopyTextDesign(TxtInstance txt, bool allPages, bool onlyDesign)
        {
            if (m_commonData.DisplayType == DisplayTypes.None) return;

            if (!allPages && m_commonData.Page1 == -1) return;

            if (!allPages && m_commonData.DisplayType == DisplayTypes.TemplateSet) return;

            ProgressManager progressMngr = new ProgressManager();
            progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

            for (int a = 0; a < m_commonData.PagesData.Count; a++)
            {
                progressMngr.UpdateProgress();
                if (!allPages && a != m_commonData.Page1) continue;
                // With allPages every text element is changed; otherwise only the selected ones on
                // Page1.
                ChangeOnePageTextStyle(a, txt, !allPages, onlyDesign);
            }
            progressMngr.CleanProgressDisplay();
        }

        /// <summary>
        /// Sets font and colour on every text element of a page, whatever the selection or the
        /// page's EditType, then refreshes its sample.
        /// </summary>
        public void ChangePageFont(int pageIndex, Font font, Color color)
        {
            TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
            for (int i = 0; i < templateFileSingle.Elements.Count; i++)
            {
                if (templateFileSingle.Elements[i] == null) continue;

                TmplFileElement element = (TmplFileElement)templateFileSingle.Elements[i];

                if (element.Type == TmplFileElement.ElTypes.Txt)
                {
                    TxtInstance eT = (TxtInstance)element;
                    eT.Font = font;
                    eT.ForeColor = color;
                }
            }
            m_commonData.MainForm.UpdateSample(pageIndex, templateFileSingle);
        }
        /// <summary>
        /// Clears the mask on the selected elements of the page at Page1.
        /// </summary>
        public void RemoveMask()
        {
            this.SetMask(string.Empty, false);
        }

        /// <summary>
        /// Works only in Album display. For one page, an undo is recorded and only selected
        /// elements of PageTemplate1 change. For all pages, every page gets an undo, all its
        /// elements are eligible, and each page that changed is refreshed.
        /// </summary>
        public void SetMask(string mask, bool allPages)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return;
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.SetMaskOnPage(m_commonData.PageTemplate1, mask, true)) m_commonData.MainForm.UpdateDisplayedSample();
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();
                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.SetMaskOnPage(e.TemplateFileSingle, mask, false))
                    {
                        // A reference comparison finds the page currently displayed, whatever its
                        // index, and sends it through UpdateDisplayedSample.
                        if (object.ReferenceEquals(m_commonData.PageTemplate1, e.TemplateFileSingle))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// Sets mask, cut down to its file name, on the eligible elements of a writable page: every
        /// picture, and stamps or bitmaps that are neither ReadOnly nor FixedSize. Returns true
        /// when at least one element was set, even if its mask was already the same.
        /// </summary>
        public bool SetMaskOnPage(TemplateFileSingle page, string mask, bool selectedElementOnly)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            if (page.EditType != EditTypes.Write) return false;
            bool ret = false;
            if(!string.IsNullOrEmpty(mask)) mask = Path.GetFileName(mask);
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (element is PicInstance ||
                        ((element is StampInstance ||
                         element is BmpInstance) &&
                         (element.EditType != EditTypes.ReadOnly &&
                          element.EditType != EditTypes.FixedSize)))
                    {
                        element.Mask = mask;
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears the frame on the selected pictures of the page at Page1, passing white and a
        /// border of 1.0.
        /// </summary>
        public void RemoveFrame()
        {
            this.SetFrame(string.Empty, Color.White, 1.0, false);
        }
        /// <summary>
        /// Same single-page and all-pages pattern as SetMask: undo, apply, refresh the pages that
        /// changed. The Album display check is left to SetFrameOnPage.
        /// </summary>
        public void SetFrame(string frameName, Color frameColor, double frameBorder, bool allPages)
        {
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.SetFrameOnPage(m_commonData.PageTemplate1, true, frameName, frameColor, frameBorder))
                {
                    m_commonData.MainForm.UpdateDisplayedSample();
                }
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();
                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.SetFrameOnPage(e.TemplateFileSingle, false, frameName, frameColor, frameBorder))
                    {
                        if (object.ReferenceEquals(e.TemplateFileSingle, m_commonData.PageTemplate1))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                 progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// Sets frame name, border and colour on the pictures of a writable page in Album display,
        /// with no lock check on the pictures. Frame auto-trim follows the picture's Trim, or the
        /// page AutoTrim when Trim is Default; Cut gives CutCenterRectangle and any other value
        /// SplitWithPadding.
        /// </summary>
        public bool SetFrameOnPage(TemplateFileSingle page, bool selectedElementOnly, string frameName, Color frameColor, double frameBorder)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            if (page.EditType != EditTypes.Write) return false;
            bool ret = false;
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (element is PicInstance)
                    {
                        PicInstance PicIns = (PicInstance)element;
                        PicIns.FrameBorder = frameBorder;
                        PicIns.FrameName = frameName;
                        PicIns.FrameBorderColor = frameColor;

                        AutoTrimTypes autoTrim = (PicIns.Trim == AutoTrimTypes.Default ? page.AutoTrim : PicIns.Trim);
                        PicIns.FrameBorderAutoTrim = autoTrim;
                        PicIns.FrameMethod = autoTrim == AutoTrimTypes.Cut ? FrameMethod.CutCenterRectangle : FrameMethod.SplitWithPadding;
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same single-page and all-pages pattern, applying an opacity and a back colour.
        /// </summary>
        public void ChangeOpacity(int opacity, Color backColor, bool allPages)
        {
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.ChangeOpacityOnPage(m_commonData.PageTemplate1, true, opacity, backColor))
                    m_commonData.MainForm.UpdateDisplayedSample();
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();

                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.ChangeOpacityOnPage(e.TemplateFileSingle, false, opacity, backColor))
                    {
                        if (object.ReferenceEquals(e.TemplateFileSingle, m_commonData.PageTemplate1))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// Sets opacity and back colour on the eligible elements of a writable page in Album
        /// display. Bitmaps named NonPrintableArea.jpg are skipped, as are locked bitmaps and
        /// stamps; every other element type is changed whatever its EditType.
        /// </summary>
        public bool ChangeOpacityOnPage(TemplateFileSingle page, bool selectedElementOnly, int opacity, Color backColor)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            if (page.EditType != EditTypes.Write) return false;
            bool ret = false;
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (element is BmpInstance)
                    {
                        if (String.Compare(Path.GetFileName(((BmpInstance)element).Path), "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
                        {
                            // The nonprintable background will have its specific color
                            // and the opacity will be fixed, therefore this algorithm must exclude it
                            continue;
                        }
                        else
                        {
                            if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
                            {
                                continue;
                            }
                        }
                    }
                    else if (element is StampInstance)
                    {
                        if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
                        {
                            continue;
                        }
                    }
                    element.Opacity = opacity;
                    element.BackColor = backColor;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same single-page and all-pages pattern for an effect name; RemoveEffect passes an empty
        /// name.
        /// </summary>
        public void SetEffect(string effectName, bool allPages)
        {
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.SetEffectOnPage(m_commonData.PageTemplate1, true, effectName))
                    m_commonData.MainForm.UpdateDisplayedSample();
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();

                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.SetEffectOnPage(e.TemplateFileSingle, false, effectName))
                    {
                        if (object.ReferenceEquals(e.TemplateFileSingle, m_commonData.PageTemplate1))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// An empty or null name is written to every eligible element, locked stamps and bitmaps
        /// included, so removing an effect reaches all of them. A real effect name skips stamps and
        /// bitmaps that are ReadOnly or FixedSize.
        /// </summary>
        public bool SetEffectOnPage(TemplateFileSingle page, bool selectedElementOnly, string effectName)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            if (page.EditType != EditTypes.Write) return false;
            bool ret = false;
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (string.IsNullOrEmpty(effectName))
                    {
                        element.Effect = effectName;
                        ret = true;
                    }
                    else
                    {
                        if (!(element is StampInstance || element is BmpInstance) ||
                             (element.EditType != EditTypes.ReadOnly && element.EditType != EditTypes.FixedSize))
                        {
                            element.Effect = effectName;
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears the effect on the selected elements of the page at Page1.
        /// </summary>
        public void RemoveEffect()
        {
            this.SetEffect(string.Empty, false);
        }

        /// <summary>
        /// Same single-page and all-pages pattern, applying one auto-trim mode.
        /// </summary>
        public void ChangeAutoTrim(AutoTrimTypes autoTrim, bool allPages)
        {
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.ChangeAutoTrimOnPage(m_commonData.PageTemplate1, true, autoTrim))
                {
                    m_commonData.MainForm.UpdateDisplayedSample();
                }
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();

                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.ChangeAutoTrimOnPage(e.TemplateFileSingle, false, autoTrim))
                    {
                        if (object.ReferenceEquals(e.TemplateFileSingle, m_commonData.PageTemplate1))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// Sets auto-trim on pictures that hold a file; empty placeholders are skipped. Trim and
        /// FrameBorderAutoTrim receive the same value, the frame method follows it, and the
        /// print-warning check runs for each changed picture. The page's EditType is not consulted
        /// here.
        /// </summary>
        public bool ChangeAutoTrimOnPage(TemplateFileSingle page, bool selectedElementOnly, AutoTrimTypes autoTrim)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            bool ret = false;
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (element is PicInstance)
                    {
                        PicInstance pic = (PicInstance)element;
                        if(string.IsNullOrEmpty(pic.FileName))
                        {
                            continue;
                        }
                        pic.Trim = pic.FrameBorderAutoTrim = autoTrim;
                        pic.FrameMethod = autoTrim == AutoTrimTypes.Cut ? FrameMethod.CutCenterRectangle : FrameMethod.SplitWithPadding;
                        m_commonData.PaintUtils.CheckIfShouldWarnForPrint(page, m_commonData, pic);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same single-page and all-pages pattern, adding a rotation angle.
        /// </summary>
        public void ChangeRotate(bool allPages, int rotate)
        {
            if (!allPages)
            {
                m_commonData.PageData1.AddUndo();
                if (this.ChangeRotateOnPage(m_commonData.PageTemplate1, true, rotate))
                    m_commonData.MainForm.UpdateDisplayedSample();
            }
            else
            {
                ProgressManager progressMngr = new ProgressManager();
                progressMngr.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10251), !ApplicationTexts.Global.RightToLeft);

                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    progressMngr.UpdateProgress();

                    PageData e = (PageData)m_commonData.PagesData[i];
                    e.AddUndo();
                    if (this.ChangeRotateOnPage(e.TemplateFileSingle, false, rotate))
                    {
                        if (object.ReferenceEquals(e.TemplateFileSingle, m_commonData.PageTemplate1))
                            m_commonData.MainForm.UpdateDisplayedSample();
                        else m_commonData.MainForm.UpdateSample(i, e.TemplateFileSingle);
                    }
                }
                progressMngr.CleanProgressDisplay();
            }
        }

        /// <summary>
        /// Adds rotate to the angle of each unlocked element, selected ones only when asked, except
        /// the NonPrintableArea.jpg bitmap. The lock test runs before the selection test, and
        /// either one skips the element. The value is added as is, so 270 plus 90 stores 360.
        /// </summary>
        public bool ChangeRotateOnPage(TemplateFileSingle page, bool selectedElementOnly, int rotate)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return false;
            bool ret = false;
            foreach (TmplFileElement element in page.Elements)
            {
                if (element == null) continue;

                if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
                {
                    continue;
                }

                if (selectedElementOnly ? element.Selected : true)
                {
                    if (element is BmpInstance && string.Compare(Path.GetFileName((element as BmpInstance).Path), "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }
                    element.Rotate += rotate;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// For all pages, reloads every page thumbnail from GetPageImage, redisplays Page1 and
        /// repaints the page list; otherwise refreshes only the displayed sample.
        /// </summary>
        public void UpdateDisplay(bool allPages)
        {
            if (allPages)
            {
                // Update thumbnails
                for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++)
                {
                    Image img = m_commonData.MainForm.GetPageImage(i, false);
                    m_commonData.MainForm.listViewAlbumPages.ReloadImage(i, img);
                }

                m_commonData.MainForm.DisplayPage(m_commonData.Page1);
                m_commonData.MainForm.listViewAlbumPages.Refresh();
            }
            else
            {
                m_commonData.MainForm.UpdateDisplayedSample();
            }
        }

        /// <summary>
        /// Template-set counterpart: either a full redisplay of the template set or just the
        /// displayed sample.
        /// </summary>
        public void UpdateTSDisplay(bool allPages)
        {
            if (allPages)
                m_commonData.MainForm.DisplayTemplateSet();
            else
                m_commonData.MainForm.UpdateDisplayedSample();
        }

        /// <summary>
        /// Rotates the given elements by rotate degrees. A picture rotates its source file through
        /// GeneralUtils.RotateAlbumImage, at most once per album file even when several elements
        /// share it. It then updates the file's rotation state, clears that image's rotation on
        /// every page that uses it, and reloads its thumbnail in the image list. Other elements
        /// only have their Rotate angle changed modulo 360. The affected pages, starting with
        /// Page1, then get a print-warning check for their pictures and a sample refresh.
        /// </summary>
        public void RotateSelected(ArrayList elements, int rotate)
        {
            string orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
            string phPath = m_commonData.LocalConfig.BaseFolder;

            ArrayList pagesToUpdate = new ArrayList();
            // Add the current page
            pagesToUpdate.Add(m_commonData.Page1);

            ArrayList rotatedImages = new ArrayList();

            for (int i = 0; i < elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement)elements[i];

                if (el.Type == TmplFileElement.ElTypes.Pic)
                {
                    PicInstance pic = (PicInstance)el;

                    if (pic.FileName == "") continue; // Placeholders don't count

                    for (int j = 0; j < m_commonData.Files.Count; j++)
                    {
                        AlbumPicFileData file = (AlbumPicFileData)m_commonData.AlbumData.Files[j];

                        // Files are matched by exact, case-sensitive name.
                        if (file.Name != pic.FileName) continue;

                        // Check if rotated already
                        bool rotated = false;

                        // rotatedImages holds the indices of files already rotated in this call; a
                        // repeat leaves the file search through break.
                        for (int k = 0; k < rotatedImages.Count; k++)
                        {
                            if ((int)rotatedImages[k] == j) rotated = true;
                        }

                        if (rotated)
                        {
                            break;
                        }

                        // Otherwise rotate now
                        Image img = GeneralUtils.RotateAlbumImage(phPath, orderNumber, file.Name, rotate, (int)m_commonData.ConfigData.SentPicJpgCompression);

                        // Chage the rotation indicator to LOW already here
                        file.Rotate90(rotate);

                        rotatedImages.Add(j);

                        for (int k = 0; k < file.Used.Count; k++)
                        {
                            // file.Used lists the page numbers that use this image. Each one loses
                            // any per-page rotation of the image and is queued once; Page1 is
                            // already in the list.
                            int currentPageNr = (int)file.Used[k];
                            GeneralUtils.ClearImageRotationFromPage(m_commonData, file.Name, currentPageNr);
                            bool present = false;

                            for (int m = 0; m < pagesToUpdate.Count; m++)
                            {
                                if ((int)pagesToUpdate[m] == currentPageNr)
                                {
                                    present = true;
                                    break;
                                }
                            }
                            if (!present) if (currentPageNr != m_commonData.Page1) pagesToUpdate.Add(currentPageNr);
                        }

                        // The image returned by RotateAlbumImage replaces the thumbnail at index
                        // j.
                        m_commonData.MainForm.listViewImages.ReloadImage(j, img);
                    }
                }
                else
                {
                    // Logo or Barcode Rotation
                    el.Rotate = (el.Rotate + rotate) % 360;
                }
                // Update the list view
                m_commonData.MainForm.listViewImages.Refresh();

                // Rotate the pages that have the images
                for (int j = 0; j < pagesToUpdate.Count; j++)
                {
                    // This page loop sits inside the element loop, so it runs once per element
                    // over all pages queued so far, and each pass re-checks and refreshes every
                    // one of them.
                    TemplateFileSingle xtf = m_commonData.PageTemplate((int)pagesToUpdate[j]);

                    foreach (TmplFileElement pageElement in xtf.Elements)
                    {
                        if (pageElement == null) continue;

                        if (pageElement is PicInstance)
                            m_commonData.PaintUtils.CheckIfShouldWarnForPrint(xtf, m_commonData, pageElement);
                    }
                    m_commonData.MainForm.UpdatePageSample((int)pagesToUpdate[j]);
                }
            }
        }
    }
}
