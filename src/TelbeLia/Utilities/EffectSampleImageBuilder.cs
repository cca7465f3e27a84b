/*
 * Gives the thumbnail builder the full path of a sample file, or an empty string for any object
 * that is not a FileInfo.
 */
using System.IO;

namespace TelbeLia.Utilities
{
	public class EffectSampleImageBuilder: IImageBuilder
	{
		public static string GetSampleName(FileInfo sample)
		{
			return sample.FullName;
		}

		public override string GetSampleName(object o)
		{
			string sample_name = string.Empty;

			if(o is FileInfo)
				sample_name = GetSampleName((FileInfo)o);

			return sample_name;
		}
	}
}
