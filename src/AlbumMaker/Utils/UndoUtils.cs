/*
 * Keeps one snapshot of a page taken before an edit and, on undo, returns a copy of it while
 * bringing picture usage counts in line. AddOperation stores the snapshot; UndoOperation copies
 * the current page, then HandleChange compares snapshot and copy in element, fill, clipart and
 * background passes. Each pass calls the main form's AddImageUsage or RemoveImageUsage with one
 * count on CommonData.Page1. Pictures found only in the snapshot regain usage and pictures found
 * only in the current page lose it. After one undo the snapshot is cleared, so another undo needs
 * a new AddOperation.
 */
using System;
using System.IO;

namespace AlbumMaker.Utils
{
    public class UndoUtils
    {
        /// <summary>
        /// Owner window that supplies the usage counters, CommonData and the toolbox that the
        /// handlers use.
        /// </summary>
        protected MainForm m_mainForm = null;
        /// <summary>
        /// Copy of the page as it was before the last recorded edit; null means there is nothing to
        /// undo.
        /// </summary>
        protected TelbeLia.Files.TemplateFileSingle m_lastPage = null;
        /// <summary>
        /// Copy of the current page made at undo time; every handler compares it against
        /// m_lastPage.
        /// </summary>
        protected TelbeLia.Files.TemplateFileSingle m_newPage = null;
        protected int m_changedElementIndex = -1;

        //undo methods
        public UndoUtils(MainForm mainForm)
        {
            m_mainForm = mainForm;
        }

        /// <summary>
        /// Always replaces any earlier snapshot, so only the latest edit can be undone. A null page
        /// still stores an empty page, which makes CanUndo return true.
        /// </summary>
        public void AddOperation(TelbeLia.Files.TemplateFileSingle page)
        {
            m_lastPage = new TelbeLia.Files.TemplateFileSingle();
            if (page != null)
                m_lastPage.CopyWithElements(page);
        }

        public void ClearUndo()
        {
            m_lastPage = null;
        }

        /// <summary>
        /// True exactly when a snapshot is held, that is after AddOperation and before ClearUndo or
        /// a completed undo.
        /// </summary>
        public bool CanUndo(TelbeLia.Files.TemplateFileSingle newPage)
        {
            if (m_lastPage == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns a copy of the current page when there is nothing to undo, otherwise a copy of
        /// the snapshot.
        /// </summary>
        public TelbeLia.Files.TemplateFileSingle UndoOperation(TelbeLia.Files.TemplateFileSingle newPage)
        {
            m_newPage = new TelbeLia.Files.TemplateFileSingle();
            m_newPage.CopyWithElements(newPage);

            if (m_lastPage == null)
                return m_newPage;
            else
            {
                // Must run before ClearUndo, because every handler reads m_lastPage.
                HandleChange();
                TelbeLia.Files.TemplateFileSingle a = new TelbeLia.Files.TemplateFileSingle();
                a.CopyWithElements(m_lastPage);
                // Dropping the snapshot makes undo single-step; CanUndo returns false until the
                // next AddOperation.
                ClearUndo();
                return a;
            }
        }

        /// <summary>
        /// Only one of the first three passes does any work per undo: the added pass when the
        /// current page has more elements, the removed pass when it has fewer, the fill pass when
        /// the counts are equal.
        /// </summary>
        protected void HandleChange()
        {
            HandleItemAdded();
            HandleItemRemoved();
            HandleItemFillChanged();
            HandleRemovedCliparts();
            HandleBgChanged();
        }

        /// <summary>
        /// Compares the background pictures slot by slot, ignoring case. Example: snapshot
        /// background a.jpg and current b.jpg give AddImageUsage(a.jpg) and
        /// RemoveImageUsage(b.jpg), while A.JPG against a.jpg changes nothing. An empty slot is
        /// skipped only on its own side, so a picture present on one side alone is still counted.
        /// </summary>
        protected void HandleBgChanged()
        {
            // Empty means no picture; GetPicturesInBg writes a slot only when it finds one, so
            // these start values are needed.
            string last1 = "";
            string last2 = "";
            string new1 = "";
            string new2 = "";

            //get all pictures used in background elements
            GetPicturesInBg(m_lastPage, ref last1, ref last2);
            GetPicturesInBg(m_newPage, ref new1, ref new2);

            //join with elements
            if (last1 != "") //at least one picture used in last
            {
                if (String.Compare(last1, new1, true, System.Globalization.CultureInfo.InvariantCulture) != 0) //last one is not used in new
                    m_mainForm.AddImageUsage(last1, 1, m_mainForm.CommonData.Page1);
            }
            if (last2 != "") //other picture element used
            {
                if (String.Compare(last2, new2, true, System.Globalization.CultureInfo.InvariantCulture) != 0) //last one is not used in new
                    m_mainForm.AddImageUsage(last2, 1, m_mainForm.CommonData.Page1);
            }
            if (new1 != "") //at least one picture used in new
            {
                if (String.Compare(last1, new1, true, System.Globalization.CultureInfo.InvariantCulture) != 0) //new one is not used in last
                    m_mainForm.RemoveImageUsage(new1, 1, m_mainForm.CommonData.Page1);
            }
            if (new2 != "") //at least one picture used in new
            {
                if (String.Compare(last2, new2, true, System.Globalization.CultureInfo.InvariantCulture) != 0) //new one is not used in last
                    m_mainForm.RemoveImageUsage(new2, 1, m_mainForm.CommonData.Page1);
            }
        }

        /// <summary>
        /// Fills picture1 and picture2 only with files inside the pictures folder and leaves them
        /// untouched otherwise. A Picture background uses slot 1. For a Multiple background item 0
        /// goes to slot 1 and every later picture item overwrites slot 2, so with items p0, p1 and
        /// p2 the result is p0 and p2.
        /// </summary>
        protected void GetPicturesInBg(TelbeLia.Files.TemplateFileSingle page, ref string picture1, ref string picture2)
        {
            if (page.BgElement.Type == TelbeLia.Files.BgFileElement.BgType.Picture)
            {
                if (m_mainForm.CommonData.IsFileInPicturesFolder(page.BgElement.BgPicture))
                    picture1 = page.BgElement.BgPicture;
            }
            else if (page.BgElement.Type == TelbeLia.Files.BgFileElement.BgType.Multiple)
            {
                TelbeLia.Files.BgFileElement.MultipleBgItem[] bgItems = page.BgElement.GetBgItems();
                if (bgItems == null)
                    return;
                for (int i = 0; i < bgItems.Length; i++)
                {
                    if (bgItems[i].Template != null && bgItems[i].Template is TelbeLia.Files.PicInstance)
                    {
                        string picture = ((TelbeLia.Files.PicInstance)bgItems[i].Template).FileName;
                        if (m_mainForm.CommonData.IsFileInPicturesFolder(picture))
                        {
                            if (i == 0)
                                picture1 = picture;
                            else
                                picture2 = picture;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoing an addition: each picture on the current page whose file name matches no picture
        /// in the snapshot loses one usage. Example: snapshot a.jpg and current a.jpg plus b.jpg
        /// give one RemoveImageUsage for b.jpg. A file placed twice and missing from the snapshot
        /// is removed twice.
        /// </summary>
        protected void HandleItemAdded()
        {
            if (m_lastPage.Elements.Count >= m_newPage.Elements.Count) //new page has no more items
                return;

            for (int i = 0; i < m_newPage.Elements.Count; i++) //iterate in new pages
            {
                TelbeLia.Files.TmplFileElement el = (TelbeLia.Files.TmplFileElement)m_newPage.Elements[i];
                if (el == null)
                    continue;
                if (el.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                    continue;
                // Elements with an empty file name carry no picture and are not counted.
                if (((TelbeLia.Files.PicInstance)el).FileName == "") //no picture filename
                    continue;
                bool isUsed = false;
                for (int j = 0; j < m_lastPage.Elements.Count; j++) //iterate in elements found in last page
                {
                    TelbeLia.Files.TmplFileElement el1 = (TelbeLia.Files.TmplFileElement)m_lastPage.Elements[j];
                    if (el1.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                        continue;
                    // Matched by exact file name anywhere on the page, not by position.
                    if (((TelbeLia.Files.PicInstance)el).FileName == ((TelbeLia.Files.PicInstance)el1).FileName) //new picture is used in last page
                    {
                        isUsed = true;
                        break;
                    }
                }
                if (!isUsed)
                {
                    m_mainForm.RemoveImageUsage(((TelbeLia.Files.PicInstance)el).FileName, 1, m_mainForm.CommonData.Page1);
                }
            }
        }

        /// <summary>
        /// Undoing a removal: the mirror of HandleItemAdded, adding one usage back for each
        /// snapshot picture that is absent from the current page.
        /// </summary>
        protected void HandleItemRemoved()
        {
            if (m_lastPage.Elements.Count <= m_newPage.Elements.Count) //last page has no more items
                return;

            for (int i = 0; i < m_lastPage.Elements.Count; i++) //iterate in last pages
            {
                TelbeLia.Files.TmplFileElement el = (TelbeLia.Files.TmplFileElement)m_lastPage.Elements[i];
                if (el.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                    continue;
                if (((TelbeLia.Files.PicInstance)el).FileName == "") //no picture filename
                    continue;
                bool isUsed = false;
                for (int j = 0; j < m_newPage.Elements.Count; j++) //iterate in elements found in new page
                {
                    TelbeLia.Files.TmplFileElement el1 = (TelbeLia.Files.TmplFileElement)m_newPage.Elements[j];
                    if (el1.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                        continue;
                    if (((TelbeLia.Files.PicInstance)el).FileName == ((TelbeLia.Files.PicInstance)el1).FileName) //last picture is used in new page
                    {
                        isUsed = true;
                        break;
                    }
                }
                if (!isUsed)
                {
                    m_mainForm.AddImageUsage(((TelbeLia.Files.PicInstance)el).FileName, 1, m_mainForm.CommonData.Page1);
                }
            }
        }

        /// <summary>
        /// With equal counts a picture may have been swapped, so both directions are checked.
        /// Example: an element changed from a.jpg to b.jpg gives RemoveImageUsage(b.jpg) and then
        /// AddImageUsage(a.jpg), while a reordered page with the same files changes nothing.
        /// </summary>
        protected void HandleItemFillChanged()
        {
            if (m_lastPage.Elements.Count != m_newPage.Elements.Count) //must have the same number of items
                return;

            for (int i = 0; i < m_newPage.Elements.Count; i++) //iterate in new pages
            {
                TelbeLia.Files.TmplFileElement el = (TelbeLia.Files.TmplFileElement)m_newPage.Elements[i];
                if (el.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                    continue;
                if (((TelbeLia.Files.PicInstance)el).FileName == "") //no picture filename
                    continue;
                bool isUsed = false;
                for (int j = 0; j < m_lastPage.Elements.Count; j++) //iterate in elements found in last page
                {
                    TelbeLia.Files.TmplFileElement el1 = (TelbeLia.Files.TmplFileElement)m_lastPage.Elements[j];
                    if (el1.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                        continue;
                    if (((TelbeLia.Files.PicInstance)el).FileName == ((TelbeLia.Files.PicInstance)el1).FileName) //new picture is used in last page
                    {
                        isUsed = true;
                        break;
                    }
                }
                if (!isUsed)
                    m_mainForm.RemoveImageUsage(((TelbeLia.Files.PicInstance)el).FileName, 1, m_mainForm.CommonData.Page1);
            }

            // Second direction: snapshot pictures missing from the current page regain their
            // usage.
            for (int i = 0; i < m_lastPage.Elements.Count; i++) //iterate in last pages
            {
                TelbeLia.Files.TmplFileElement el = (TelbeLia.Files.TmplFileElement)m_lastPage.Elements[i];
                if (el.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                    continue;
                if (((TelbeLia.Files.PicInstance)el).FileName == "") //no picture filename
                    continue;
                bool isUsed = false;
                for (int j = 0; j < m_newPage.Elements.Count; j++) //iterate in elements found in new page
                {
                    TelbeLia.Files.TmplFileElement el1 = (TelbeLia.Files.TmplFileElement)m_newPage.Elements[j];
                    if (el1.Type != TelbeLia.Files.TmplFileElement.ElTypes.Pic) //get only pictures
                        continue;
                    if (((TelbeLia.Files.PicInstance)el).FileName == ((TelbeLia.Files.PicInstance)el1).FileName) //last picture is used in new page
                    {
                        isUsed = true;
                        break;
                    }
                }
                if (!isUsed)
                    m_mainForm.AddImageUsage(((TelbeLia.Files.PicInstance)el).FileName, 1, m_mainForm.CommonData.Page1);
            }
        }

        /// <summary>
        /// Copies the file of every clipart stamp in the snapshot from the temp folder into the
        /// page folder, whether or not the stamp was removed. Stamps the toolbox already holds are
        /// skipped, and the copy overwrites an existing file.
        /// </summary>
        protected void HandleRemovedCliparts()
        {
            for (int i = 0; i < m_lastPage.Elements.Count; i++) //iterate in last pages
            {
                TelbeLia.Files.TmplFileElement el = (TelbeLia.Files.TmplFileElement)m_lastPage.Elements[i];
                if (el is TelbeLia.Files.StampInstance)
                {
                    TelbeLia.Files.StampInstance stamp = (TelbeLia.Files.StampInstance)el;
                    string pageDest = m_mainForm.CommonData.GetPageFolder(m_mainForm.CommonData.Page1);
                    // Both paths append stamp.Path to a folder, so the file keeps the same
                    // relative name in the page folder.
                    string src = m_mainForm.CommonData.ConfigData.TempFolder + CrossPlatform.OsUtils.DirSepStr + stamp.Path;
                    // Any error from the check or the copy is ignored, so one failing stamp stops
                    // neither the undo nor the remaining stamps.
                    try
                    {
                        if (!m_mainForm.m_toolBoxUtil.ContainsClipart(stamp.Path))
                        {
                            if (File.Exists(src))
                                File.Copy(src, pageDest + CrossPlatform.OsUtils.DirSepStr + stamp.Path, true);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
