/*
 * Converts unit enums to and from their display strings, and converts centimetres to inches and
 * back.
 */
using System;
using TelbeLia.Utilities;

namespace TelbeLia.Objects
{
	public class MeasureUnit
	{
		public MeasureUnit()
		{
		}

		/// <summary>
		/// The strings compared here come from ApplicationTexts. Any other text gives None.
		/// </summary>
		public static UnitResTypes UnitResStrToType(string type)
		{
			if (type == UNIT_LPC_STR)
				return UnitResTypes.Lpc;
			else if (type == UNIT_DPI_STR)
				return UnitResTypes.Dpi;
			else
				return UnitResTypes.None;
		}

		public static UnitTypes UnitStrToType(string type)
		{
			if (type == UNIT_CM_STR)
				return UnitTypes.Cm;
			else if (type == UNIT_INCH_STR)
				return UnitTypes.Inch;
			return UnitTypes.None;
		}

		/// <summary>
		/// Values with no case, such as None, give an empty string.
		/// </summary>
		public static string UnitResTypeToStr(UnitResTypes type)
		{
			switch (type)
			{
				case UnitResTypes.Lpc:
					return MeasureUnit.UNIT_LPC_STR;
					
				case UnitResTypes.Dpi:
					return MeasureUnit.UNIT_DPI_STR;
			}
			return "";
		}

		public static string UnitTypeToStr(UnitTypes type)
		{
			switch (type)
			{
				case UnitTypes.Cm:
					return MeasureUnit.UNIT_CM_STR;
					
				case UnitTypes.Inch:
					return MeasureUnit.UNIT_INCH_STR;
			}
			return "";
		}
		
		/// <summary>
		/// The text is looked up on every access rather than cached.
		/// </summary>
		public static string UNIT_CM_STR
		{
			get{
				return ApplicationTexts.Global.Text(80);
			}
		}
		
		public static string UNIT_INCH_STR
		{
			get{
				return ApplicationTexts.Global.Text(81);
			}
		}

		public static string UNIT_LPC_STR
		{
			get{
				return ApplicationTexts.Global.Text(84);
			}
		}
		public static string UNIT_DPI_STR
		{
			get{
				return ApplicationTexts.Global.Text(85);
			}
		}
		
		public static double CmToInch(double x)
		{
			// The factor 0.3937… is 1/2.54, and results are rounded to 4 decimals. So 2.54 cm
			// gives 1.0 inch, and InchToCm(1) gives 2.54.
			return Math.Round(x*0.39370078740157477, 4);
		}
		public static double InchToCm(double x)
		{
			return Math.Round(x/0.39370078740157477, 4);
		}
	}
}
