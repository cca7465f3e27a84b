/*
 * Converts ResolutionTypes values to display text from ApplicationTexts entries 220 to 225 and
 * back, with entry 101 as the Unknown text. ToString has cases for DontCare, ScaleDown, Scale,
 * ForceTo and KeepSize, and any other value displays as Unknown. Parse checks the same five texts
 * and returns DontCare for any other string.
 */
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class ResolutionTypesNameConvertor
	{
		public static string DontCare
		{
			get
			{
				return ApplicationTexts.Global.Text(220);
			}
		}
		public static string ScaleDown
		{
			get
			{
				return ApplicationTexts.Global.Text(221);
			}
		}
		public static string Scale
		{
			get
			{
				return ApplicationTexts.Global.Text(222);
			}
		}
		public static string ForceTo
		{
			get
			{
				return ApplicationTexts.Global.Text(223);
			}
		}
		public static string ForceToPixels
		{
			get
			{
				return ApplicationTexts.Global.Text(224);
			}
		}
		public static string KeepSize
		{
			get
			{
				return ApplicationTexts.Global.Text(225);
			}
		}
		public static string Unknown
		{
			get
			{
				return ApplicationTexts.Global.Text(101);
			}
		}

		public static string ToString(ResolutionTypes type)
		{
			switch (type)
			{
				case ResolutionTypes.DontCare:
					return DontCare;
				case ResolutionTypes.ScaleDown:
					return ScaleDown;
				case ResolutionTypes.Scale:
					return Scale;
				case ResolutionTypes.ForceTo:
					return ForceTo;
				case ResolutionTypes.KeepSize:
					return KeepSize;
				default:
					return Unknown;
			}
		}
		/// <summary>
		/// Uses exact string equality against the current texts, checked in order, so text from
		/// another text table falls through to DontCare.
		/// </summary>
		public static ResolutionTypes Parse(string type)
		{
			if (type == DontCare)
				return ResolutionTypes.DontCare;
			else if (type == ScaleDown)
				return ResolutionTypes.ScaleDown;
			else if (type == Scale)
				return ResolutionTypes.Scale;
			else if (type == ForceTo)
				return ResolutionTypes.ForceTo;
			else if (type == KeepSize)
				return ResolutionTypes.KeepSize;
			else
				return ResolutionTypes.DontCare;
		}
	}
}
