/*
 * Pairs a numeric id with a display name for list controls: ToString returns the name, so a
 * ComboBox shows it, and SelectComboByID selects an item by its id.
 */
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class NameIDData
    {
        public long m_id;
        public string m_name;
        public NameIDData(long id, string name)
        {
            this.m_id = id;
            this.m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Every item must be a NameIDData or the cast throws. Returns the first matching index
        /// after selecting it, or -1 with the selection left unchanged.
        /// </summary>
        public static int SelectComboByID(ComboBox combo, long id)
        {
            for (int i = 0; i < combo.Items.Count; i++)
            {
                NameIDData item = (NameIDData)combo.Items[i];
                if (item.m_id == id)
                {
                    combo.SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }
    }
}
