/*
 * Orders list view items by their subitem texts, compared column by column with string.CompareTo
 * until one differs.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class EffectSampleListViewSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			System.Windows.Forms.ListViewItem itemX = (ListViewItem)x;
			System.Windows.Forms.ListViewItem itemY = (ListViewItem)y;
	
			int c = 0;
            // Only the columns both items share count, so an item with extra subitems ties with
            // one that matches its first columns.
            int items_to_compare = Math.Min(itemX.SubItems.Count, itemY.SubItems.Count);

			for(int i=0; i<items_to_compare; i++)
			{
				if((c=itemX.SubItems[i].Text.CompareTo(itemY.SubItems[i].Text)) != 0)
				{
					break;
				}
			}

			return c;
		}
	}
}
