/*
 * Orders ListView rows by the text of one sub-item column, compared as strings, and reverses the
 * order when Sorting is Descending. Rows lacking that column, and objects that are not
 * ListViewItems, compare as equal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace TelbeLia.Utilities
{
	public class ListViewItemSimpleSorter : IComparer
	{
		public int SubItemIndex
		{
			get { return m_subItemIndex; }
			set { m_subItemIndex = value; }
		}
		public SortOrder Sorting
		{
			get { return m_sorting; }
			set { m_sorting = value; }
		}

		private int Compare(ListViewItem x, ListViewItem y
			, int index, SortOrder sorting)
		{
			int result = 0;

			result = x.SubItems[index].Text.CompareTo(y.SubItems[index].Text);
			if (sorting == SortOrder.Descending)
			{
				// Negating flips the order for Descending; SortOrder.None sorts like Ascending.
				result *= -1;
			}

			return result;
		}
		private int Compare(ListViewItem x, ListViewItem y)
		{
			int result = 0;

			// Both rows must have the column, otherwise the pair counts as equal (0).
			if (m_subItemIndex < x.SubItems.Count
				&& m_subItemIndex < y.SubItems.Count)
			{
				result = Compare(x, y, m_subItemIndex, m_sorting);
			}

			return result;
		}

		int IComparer.Compare(object x, object y)
		{
			int result = 0;

			if (x is ListViewItem && y is ListViewItem)
			{
				result = Compare(x as ListViewItem, y as ListViewItem);
			}

			return result;
		}

		private int m_subItemIndex = 0;
		private SortOrder m_sorting = SortOrder.Ascending;
	}
}
