/*
 * Converts ResolutionMethods values to display text from ApplicationTexts entries 230 to 233 and
 * back, with entry 101 as the Unknown text. Other enum values display as Unknown. Parse maps the
 * Unknown text, and every other unmatched string, to BiLinear.
 */
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class ResolutionMethodsNameConvertor
	{
		public static string BiLinear
		{
			get
			{
				return ApplicationTexts.Global.Text(230);
			}
		}
		public static string BiCubic
		{
			get
			{
				return ApplicationTexts.Global.Text(231);
			}
		}
		public static string Gaussian
		{
			get
			{
				return ApplicationTexts.Global.Text(232);
			}
		}
		public static string BSpline
		{
			get
			{
				return ApplicationTexts.Global.Text(233);
			}
		}
		public static string Unknown
		{
			get
			{
				return ApplicationTexts.Global.Text(101);
			}
		}

		public static string ToString(ResolutionMethods type)
		{
			switch (type)
			{
				case ResolutionMethods.BiLinear:
					return BiLinear;
				case ResolutionMethods.BiCubic:
					return BiCubic;
				case ResolutionMethods.Gaussian:
					return Gaussian;
				case ResolutionMethods.BSpline:
					return BSpline;
				default:
					return Unknown;
			}
		}
		/// <summary>
		/// Each branch re-reads the text table, so a call can make up to four lookups before
		/// falling back.
		/// </summary>
		public static ResolutionMethods Parse(string type)
		{
			if (type == BiLinear)
				return ResolutionMethods.BiLinear;
			else if (type == BiCubic)
				return ResolutionMethods.BiCubic;
			else if (type == Gaussian)
				return ResolutionMethods.Gaussian;
			else if (type == BSpline)
				return ResolutionMethods.BSpline;
			else
				return ResolutionMethods.BiLinear;
		}
	}
}
