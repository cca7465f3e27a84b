/*
 * Fills list view items for sample image files, taking the effect name as the file name without
 * its extension. In Details view the name goes in the name column and the thumbnail column stays
 * blank; in other views it becomes the item text. ExtractEffectName reads the name back from the
 * same place.
 */
using System.Windows.Forms;
using System.IO;

namespace TelbeLia.Utilities
{
	public class EffectSampleListViewItemBuilder: IListViewItemBuilder
	{
		public static string GetEffectName(FileInfo sample)
		{
			// Example: "Sepia.jpg" has length 9 and extension ".jpg" of length 4, so four
			// characters are removed from index 5, leaving "Sepia".
			return sample.Name.Remove(sample.Name.Length-sample.Extension.Length, sample.Extension.Length);	
		}

		/// <summary>
		/// Extracts effect name from list view item
		/// </summary>
		/// <param name="item">
		/// ListViewItem
		/// </param>
		/// <returns>
		/// Effect name
		/// </returns>
		public static string ExtractEffectName(ListViewItem item)
		{
			// An item that is not in any list view yields this empty string.
			string effect_name = string.Empty;

			if(item.ListView != null)
			{
				if(item.ListView.View == View.Details)
				{
					if(item.SubItems.Count > EffectSampleColumnBuilder.IndexOfEffectNameColumn)
						effect_name = item.SubItems[EffectSampleColumnBuilder.IndexOfEffectNameColumn].Text;
				}
				else
				{
					effect_name = item.Text;
				}
			}

			return effect_name;
		}

		public override ListViewItem BuildListViewItemText(ListView list_view, object obj, ListViewItem item)
		{
			if(obj is FileInfo)
			{
				FileInfo sample = (FileInfo)obj;

				if(item.SubItems.Count > EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn)
					item.SubItems[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Text = (list_view.View == View.Details) ? string.Empty : GetEffectName(sample);
				
				if(item.SubItems.Count > EffectSampleColumnBuilder.IndexOfEffectNameColumn)
					item.SubItems[EffectSampleColumnBuilder.IndexOfEffectNameColumn].Text = GetEffectName(sample);
			}

			return item;
		}
	}
}
