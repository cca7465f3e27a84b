/*
 * Immutable payload for ColorSetPanel.SelectionChanged: the selected index, its color and whether
 * that slot is blank. An index of -1 means the selection was cleared.
 */
using System.Drawing;

namespace TelbeLia.Controls
{
    public class SelectionChangedEventArgs
    {
        #region Members
        private int m_ItemIndex = -1;
        private Color m_SelectedColor = ColorSet.DefaultColor;
        private bool m_IsColorBlank = true;
        #endregion // Members

        /// <summary>
        /// Internal, so only code in this assembly can create these.
        /// </summary>
        internal SelectionChangedEventArgs(int index, Color color, bool isBlank)
        {
            m_ItemIndex = index;
            m_SelectedColor = color;
            m_IsColorBlank = isBlank;
        }

        #region Public Properties

        public int ItemIndex
        {
            get { return m_ItemIndex; }
        }

        public Color SelectedColor
        {
            get { return m_SelectedColor; }
        }

        public bool IsColorBlank
        {
            get { return m_IsColorBlank; }
        }
        #endregion // Public Properties
    }

}
