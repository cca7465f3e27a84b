/*
 * Holds a page's template together with a linear undo/redo history of template snapshots, plus the
 * page image and change flags. The history is a list of TemplateFileSingle objects with a cursor.
 * The TemplateFileSingle property reads whichever entry the cursor points at, so
 * NumOfImageElements and callers see the state that Undo or Redo last selected. For an edit to be
 * undoable, AddUndo has to run before it, since the copy it stores reflects the template at that
 * moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using TelbeLia.Files;

namespace AlbumMaker.Utils
{
    /// <summary>
    /// Summary description for PageData.
    /// </summary>
    public class PageData
    {
        private List<TemplateFileSingle> m_storage = new List<TemplateFileSingle>();
        /// <summary>
        /// Cursor into m_storage, -1 until a non-null template is set; the getter treats any
        /// out-of-range value as no template.
        /// </summary>
        private int m_current = -1;
        public Image m_image = null;
        public bool m_changed = true;
        public bool m_sampleFileChanged = false;
        public PageData(TemplateFileSingle templateFileSingle, Image img)
        {
            SetTemplateFileSingle(templateFileSingle);
            m_image = img;
        }
        public TemplateFileSingle TemplateFileSingle
        {
            get { return GetTemplateFileSingle(); }
            set { SetTemplateFileSingle(value); }
        }
        /// <summary>
        /// Counts Pic elements of the template at the cursor, skipping null entries; gives 0 with
        /// no template or no element list.
        /// </summary>
        public int NumOfImageElements
        {
            get
            {
                int numOfImageElements = 0;
                if (TemplateFileSingle != null)
                {
                    ArrayList list = TemplateFileSingle.Elements;
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == null) { continue; }
                            TmplFileElement tmplFileElement = (TmplFileElement)list[i];
                            if (tmplFileElement.Type == TmplFileElement.ElTypes.Pic) numOfImageElements++;
                        }
                    }
                }
                return numOfImageElements;
            }
        }
        /// <summary>
        /// Discards all history. A null argument leaves m_current as it was, but the emptied list
        /// makes the getter return null.
        /// </summary>
        private void SetTemplateFileSingle(TemplateFileSingle templateFileSingle)
        {
            m_storage.Clear();
            if (templateFileSingle != null)
            {
                m_storage.Add(templateFileSingle);
                m_current = m_storage.IndexOf(templateFileSingle);
            }
        }
        private TemplateFileSingle GetTemplateFileSingle()
        {
            return (m_current < 0 || m_current >= m_storage.Count) ? null : m_storage[m_current];
        }
        /// <summary>
        /// Drops every snapshot and redo entry, keeping only the state now at the cursor; always
        /// returns true.
        /// </summary>
        public bool ClearUndo()
        {
            bool bRet = true;
            SetTemplateFileSingle(GetTemplateFileSingle());
            return bRet;
        }
        /// <summary>
        /// Cuts redo entries past the cursor, inserts a copy before the current entry and advances
        /// the cursor so it still points at the live object. Example: [A] at 0 becomes [A', A] at
        /// 1, and Undo then shows A'. Always returns true.
        /// </summary>
        public bool AddUndo()
        {
            bool bRet = true;
            if (m_current >= 0 && m_current < m_storage.Count)
            {
                for (int i = m_storage.Count - 1; i > m_current; i--) m_storage.RemoveAt(i);
                TemplateFileSingle templateFileSingle = new TemplateFileSingle();
                templateFileSingle.CopyWithElements(m_storage[m_current]);
                m_storage.Insert(m_current, templateFileSingle);
                m_current++;
            }
            return bRet;
        }
        public bool CanUndo()
        {
            return (m_current > 0);
        }
        public bool Undo()
        {
            bool bRet = true;
            m_current = Math.Max(m_current - 1, 0);
            return bRet;
        }
        public bool CanRedo()
        {
            return (m_current < (m_storage.Count - 1));
        }
        public bool Redo()
        {
            bool bRet = true;
            m_current = Math.Min(m_current + 1, m_storage.Count - 1);
            return bRet;
        }
    }
}
