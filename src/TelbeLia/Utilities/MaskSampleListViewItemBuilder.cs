/*
 * Turns objects into ListViewItems whose Tag holds the object. A mask-sample FileInfo is shown by
 * its file name, and helpers read that name or full path back from an item.
 */
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public abstract class IListViewItemBuilder
	{
		public abstract ListViewItem BuildListViewItemText(ListView ListView, object obj, ListViewItem item);

		/// <summary>
		/// Creates one empty subitem per current column, with no image (index -1) and the view's
		/// colours and font. The subclass then fills in the texts.
		/// </summary>
		public virtual ListViewItem BuildListViewItem(ListView ListView, object obj)
		{
			ListViewItem item = new ListViewItem
				(
				new string[ListView.Columns.Count], -1, 
				ListView.ForeColor, 
				ListView.BackColor,
				ListView.Font
				);
			
			item.Tag = obj;
			return BuildListViewItemText(ListView, obj, item);
		}
	}


	public class MaskSampleListViewItemBuilder : IListViewItemBuilder
	{
		public static string GetMaskName(FileInfo sample)
		{
			return sample.Name;
		}
		
		/// <summary>
		/// In Details view the name comes from the name column. In other views it comes from the
		/// item text. It returns empty when the item is not in a list view or has too few subitems.
		/// </summary>
		public static string ExtractMaskName(ListViewItem item)
		{
			string retval = string.Empty;
			if( item.ListView != null )
			{
				if( item.ListView.View == View.Details )
				{
					if( item.SubItems.Count > MaskSampleColumnBuilder.IndexOfMaskNameColumn )
						retval = item.SubItems[MaskSampleColumnBuilder.IndexOfMaskNameColumn].Text;
				}
				else
				{
					retval = item.Text;
				}
			}
			return retval;
		}

		public static string ExtractMaskPath(ListViewItem item)
		{
			string retval = string.Empty;
			if( item.Tag is FileInfo )
				retval = ((FileInfo) item.Tag).FullName;
			return retval;
		}

		/// <summary>
		/// In Details view the thumbnail column stays blank so the name shows only in its own
		/// column. Other views show only the item text, so the name goes there. Objects that are
		/// not a FileInfo leave the item unchanged.
		/// </summary>
		public override ListViewItem BuildListViewItemText(ListView list_view, object obj, ListViewItem item)
		{
			if( obj is FileInfo )
			{
				FileInfo sample = (FileInfo) obj;

				// if the type is speciefed build its name
				if( item.SubItems.Count > MaskSampleColumnBuilder.IndexOfMaskSampleThumbnailColumn )
					item.SubItems[MaskSampleColumnBuilder.IndexOfMaskSampleThumbnailColumn].Text =
						list_view.View == View.Details ? string.Empty : GetMaskName(sample);

				if( item.SubItems.Count > MaskSampleColumnBuilder.IndexOfMaskNameColumn )
					item.SubItems[MaskSampleColumnBuilder.IndexOfMaskNameColumn].Text = GetMaskName(sample);
			}
			return item;
		}

	}
}
