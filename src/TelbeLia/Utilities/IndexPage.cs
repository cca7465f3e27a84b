/*
 * Supplies the list-view pieces for showing index pages: a two-column layout of thumbnail and
 * name, a per-item text writer, and a path to each page's sample image. BuildColumns creates both
 * headers, sizes the columns, installs a sorter on the name column and hooks Layout so the name
 * column keeps filling the width on every resize. The item builder and the image builder both
 * locate the name column through the static column indices of the column builder. The image
 * builder resolves sample paths against its static IndexPageFolder, so that field must be set
 * before any sample name is built.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	#region class IndexPageColumnBuilder
	public class IndexPageColumnBuilder : IColumnBuilder
	{
		protected const int def_column_width = 80;
        
		public static int IndexOfColumnThumbnail { get { return 0 ; } }
		public static int IndexOfColumnIndexPage { get { return IndexOfColumnThumbnail + 1;} }

		public static int ColumnCount { get { return 2; } }
		
		public static string ColumnThumbnailText = ApplicationTexts.Global.Text(4500); 
		public static string ColumnIndexPageText = ApplicationTexts.Global.Text(4534); 
		
		public IndexPageColumnBuilder()
		{
		}

		/// <summary>
		/// Any existing columns are discarded, so calling this again on the same list view resets
		/// it to exactly these two columns.
		/// </summary>
		public void BuildColumns(ListView list_view)
		{
			list_view.Columns.Clear();
			for (int i = 0; i < ColumnCount; i++)
				list_view.Columns.Add(new ColumnHeader());
			list_view.Columns[IndexOfColumnThumbnail].Text = ColumnThumbnailText;
			list_view.Columns[IndexOfColumnIndexPage].Text = ColumnIndexPageText;
			list_view.Columns[IndexOfColumnThumbnail].Width = def_column_width;
			CalculateLayout(list_view);

			list_view.ListViewItemSorter = new ListViewItemSorter();
			list_view.Sorting = SortOrder.Ascending;

			// Removing the handler before adding it keeps repeated BuildColumns calls from this
			// builder instance from attaching the same handler twice to one list view.
			list_view.Layout -= new System.Windows.Forms.LayoutEventHandler(this.list_view_Layout);
			list_view.Layout += new System.Windows.Forms.LayoutEventHandler(this.list_view_Layout);
		}

		private void list_view_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			if (sender is ListView) CalculateLayout((ListView)sender);
		}

		/// <summary>
		/// The count guard skips lists whose columns were not built here. If the thumbnail column
		/// is as wide as the visible area or wider, it falls back to 80 pixels. The name column
		/// gets the rest: a 500-pixel display area with an 80-pixel thumbnail column leaves 420 for
		/// the name column.
		/// </summary>
		private void CalculateLayout(ListView list_view)
		{
			if (list_view.Columns.Count >= ColumnCount)
			{
				if (list_view.Columns[IndexOfColumnThumbnail].Width >= list_view.DisplayRectangle.Width)
					list_view.Columns[IndexOfColumnThumbnail].Width = def_column_width;
				list_view.Columns[IndexOfColumnIndexPage].Width = list_view.DisplayRectangle.Width - list_view.Columns[IndexOfColumnThumbnail].Width;
			}
		}
		#region class ListViewItemSorter
		/// <summary>
		/// Orders items by the text of their name sub-item. Items without that sub-item compare as
		/// an empty string and therefore sort first.
		/// </summary>
		protected class ListViewItemSorter : IComparer
		{
			private string GetComparableString(object x)
			{
				string val = string.Empty;

				if (x is ListViewItem)
				{
					ListViewItem li = (ListViewItem)x;

					if (li.SubItems.Count > IndexPageColumnBuilder.IndexOfColumnIndexPage)
						val = li.SubItems[IndexPageColumnBuilder.IndexOfColumnIndexPage].Text;
				}
				return val;
			}
			#region IComparer Members

			public int Compare(object x, object y)
			{
				// string.CompareTo is culture-sensitive and case-sensitive, so the sort follows
				// the current culture's rules.
				return GetComparableString(x).CompareTo(GetComparableString(y));
			}
			#endregion
		}
		#endregion
	}
	#endregion

	#region IndexPageListViewItemBuilder
	public class IndexPageListViewItemBuilder : IListViewItemBuilder
	{
		public static string IndexPageFolder = string.Empty;

		public IndexPageListViewItemBuilder()
		{
		}

		#region implemented abstract members of TelbeLia.IListViewItemBuilder
		/// <summary>
		/// Objects that are not IndexPageData leave the item untouched. The item is returned so
		/// calls can be chained.
		/// </summary>
		public override ListViewItem BuildListViewItemText(ListView list_view, object obj, ListViewItem item)
		{
			if (obj is IndexPageData)
			{
				IndexPageData index_page = (IndexPageData)obj;

				if (item.SubItems.Count > IndexPageColumnBuilder.IndexOfColumnIndexPage)
					item.SubItems[IndexPageColumnBuilder.IndexOfColumnIndexPage].Text = index_page.Name;
				// In Details view the first column is the thumbnail column, so the label stays
				// blank and the name appears only in its own column. Other views show just the
				// label, so the name goes there.
				item.Text = list_view.View == View.Details ? string.Empty : index_page.Name;
			}
			return item;
		}

		#endregion
	}
	#endregion

	#region class IndexPageImageBuilder
	public class IndexPageImageBuilder : IImageBuilder
	{
		public static string IndexPageFolder = string.Empty;
		
		/// <summary>
		/// Builds IndexPageFolder, then the page name, then a fixed file name: a folder "pages" and
		/// a page "Spring" give "pages\Spring\SampleImage.jpg".
		/// </summary>
		public static string GetSampleName(IndexPageData index_page)
		{
			return System.IO.Path.Combine(IndexPageFolder, System.IO.Path.Combine(index_page.Name, "SampleImage.jpg"));
		}

		public override string GetSampleName(object obj)
		{
			// Objects that are not IndexPageData get an empty path instead of an exception.
			return obj is IndexPageData ? GetSampleName((IndexPageData)obj) : string.Empty;
		}
		public IndexPageImageBuilder()
		{
        }

    }
	#endregion
}
