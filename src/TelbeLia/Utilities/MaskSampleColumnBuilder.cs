/*
 * Sets up a WinForms ListView to show mask samples. BuildColumns replaces the view's columns with
 * a thumbnail column and a name column. The name column gets whatever width the thumbnail column
 * leaves free, and a Layout handler keeps that split. It also installs a sorter that orders items
 * by their subitem texts.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Compares subitem texts column by column with string.CompareTo, and the first unequal pair
	/// decides. If every subitem both items have is equal, the result is 0, even when one item has
	/// more subitems.
	/// </summary>
	public class MaskSampleListViewSorter : IComparer 
	{
		public int Compare(Object x, Object y) 
		{
			ListViewItem item1 = (ListViewItem)x;
			ListViewItem item2 = (ListViewItem)y;
			int retval = 0;
			for( int i=0, j=System.Math.Min(item1.SubItems.Count, item2.SubItems.Count); i<j; i++ )
				if( (retval = item1.SubItems[i].Text.CompareTo(item2.SubItems[i].Text)) != 0 )
					break;
			return retval;
		}
	}

	public class MaskSampleColumnBuilder:IColumnBuilder
	{
		public static string columnFileNameText = ApplicationTexts.Global.Text(4539);

		protected const int def_column_width = 80;

		public static int IndexOfMaskSampleThumbnailColumn
		{
			get
			{
				return 0;
			}
		}

		public static int IndexOfMaskNameColumn
		{
			get
			{
				return 1;
			}
		}

		public static int ColoumnCount
		{
			get
			{
				return 2;
			}
		}



		/// <summary>
		/// Any existing columns are discarded. The thumbnail column starts at 80 pixels before the
		/// layout is computed.
		/// </summary>
		public void BuildColumns(ListView list_view)
		{
			list_view.Columns.Clear();
			for( int index=0; index<ColoumnCount; index++ )
				list_view.Columns.Add(new ColumnHeader());

			list_view.Columns[IndexOfMaskSampleThumbnailColumn].Text = ApplicationTexts.Global.Text(4500);
			list_view.Columns[IndexOfMaskNameColumn].Text            = columnFileNameText;

			list_view.Columns[IndexOfMaskSampleThumbnailColumn].Width = def_column_width;
			CalculateLayout(list_view);


			// Removing before adding stops repeated BuildColumns calls on the same builder
			// instance from attaching the handler twice.
			list_view.Layout -= new LayoutEventHandler(this.list_view_Layout);
			list_view.Layout += new LayoutEventHandler(this.list_view_Layout);

			list_view.ListViewItemSorter = new MaskSampleListViewSorter();
			list_view.Sorting = SortOrder.Ascending;
		}

		private void CalculateLayout(ListView list_view)
		{
			if( list_view.Columns.Count >= ColoumnCount )
			{
				// A thumbnail column as wide as the view would leave the name column no room, so
				// it drops back to 80.
				if( list_view.Columns[IndexOfMaskSampleThumbnailColumn].Width >= list_view.DisplayRectangle.Width )
					list_view.Columns[IndexOfMaskSampleThumbnailColumn].Width = def_column_width;

				// With a display width of 300 and a thumbnail column of 80, the name column
				// becomes 220.
				list_view.Columns[IndexOfMaskNameColumn].Width = 
					list_view.DisplayRectangle.Width - list_view.Columns[IndexOfMaskSampleThumbnailColumn].Width;
			}
		}


		private void list_view_Layout(object sender, LayoutEventArgs e)
		{
			if( sender is ListView )
				CalculateLayout((ListView) sender);
		}
	
	}
}
