/*
 * Maps each ColorIntents value to its display text, taken from ApplicationTexts entries 240 to
 * 243, and parses such text back. The texts are fetched on every access, so both directions follow
 * the current text table. ToString falls back to the Perceptual text for other values, and Parse
 * falls back to ColorIntents.Perceptual for any unmatched string.
 */
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class ColorIntentsNameConvertor
	{
		public static string Perceptual
		{
			get
			{
				return ApplicationTexts.Global.Text(240);
			}
		}
		public static string RelativeColorimetric
		{
			get
			{
				return ApplicationTexts.Global.Text(241);
			}
		}
		public static string Saturation
		{
			get
			{
				return ApplicationTexts.Global.Text(242);
			}
		}
		public static string AbsoluteColorimetric
		{
			get
			{
				return ApplicationTexts.Global.Text(243);
			}
		}

		public static string ToString(ColorIntents intents)
		{
			switch (intents)
			{
				case ColorIntents.Perceptual:
					return Perceptual;
				case ColorIntents.RelativeColorimetric:
					return RelativeColorimetric;
				case ColorIntents.Saturation:
					return Saturation;
				case ColorIntents.AbsoluteColorimetric:
					return AbsoluteColorimetric;
				default:
					return Perceptual;
			}
		}
		/// <summary>
		/// Uses exact, case-sensitive string equality, so text produced under a different text
		/// table does not match.
		/// </summary>
		public static ColorIntents Parse(string intenst)
		{
			if (intenst == Perceptual)
				return ColorIntents.Perceptual;
			else if (intenst == RelativeColorimetric)
				return ColorIntents.RelativeColorimetric;
			else if (intenst == Saturation)
				return ColorIntents.Saturation;
			else if (intenst == AbsoluteColorimetric)
				return ColorIntents.AbsoluteColorimetric;
			else
				return ColorIntents.Perceptual;
		}
	}
}
