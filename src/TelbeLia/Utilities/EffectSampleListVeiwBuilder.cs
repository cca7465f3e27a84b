/*
 * Plugs the effect sample column, item and image builders into the thumbnail list view builder,
 * and gathers the sample files it will show. CreateEffectSamplesList returns the folder's .jpg
 * files. If the folder is missing or cannot be read, it returns an empty list and writes the error
 * to debug output.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace TelbeLia.Utilities
{
	public class EffectSampleListVeiwBuilder: ThumbnailListViewBuilder
	{
		public static ArrayList CreateEffectSamplesList(string effectsFolder)
		{
			ArrayList effect_samples = new ArrayList();

			if(Directory.Exists(effectsFolder))
			{
				try
				{
					DirectoryInfo dir = new DirectoryInfo(effectsFolder);
					effect_samples.AddRange(dir.GetFiles("*.jpg"));
				}
				catch(Exception ex)
				{
					Debug.WriteLine(ex.Message);
				}
			}
		
			return effect_samples;
		}
	
		protected override IColumnBuilder CreateColumnBuilder()
		{
			return new EffectSampleColumnBuilder();
		}

		protected override IListViewItemBuilder CreateListViewItemBuilder()
		{
			return new EffectSampleListViewItemBuilder();
		}

		protected override IImageBuilder CreateImageBuilde()
		{
			return new EffectSampleImageBuilder();
		}

		public static string ExtractEffectName(ListViewItem item)
		{
			return EffectSampleListViewItemBuilder.ExtractEffectName(item);
		}
	}
}
