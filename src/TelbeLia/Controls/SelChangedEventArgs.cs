/*
 * Event data for a selection change, carrying an item index and whether that item is now selected.
 */
using System;

namespace TelbeLia.Controls
{
    public class SelChangedEventArgs : EventArgs
    {
        #region Properties

        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        public bool Selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// These defaults are always overwritten, because the only constructor sets both
        /// properties.
        /// </summary>
        protected int m_index = 0;
        protected bool m_selected = true;

        #endregion Fields

        #region Interface

        public SelChangedEventArgs(int index, bool selected)
        {
            Index = index;
            Selected = selected;
        }

        #endregion Interface
    }
}
