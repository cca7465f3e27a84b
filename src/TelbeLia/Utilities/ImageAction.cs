/*
 * Builds and parses the space-separated text commands that describe image edits, each starting
 * with one of the keywords below. The Get...Str methods write a keyword followed by numeric
 * fields, with doubles passed through CultureSupport. The Parse... and Get...Param methods split
 * the same text back into values and return false when the field count or keyword does not match.
 * GetActionType classifies a command by its prefix so a caller can choose the matching parser.
 * Writers and readers must agree on field order, so a change on one side needs the same change on
 * the other.
 */
using System;
using System.Drawing;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for ImageAction.
	/// </summary>
	public class ImageAction
	{
		public ImageAction()
		{
		}

		/// <summary>
		/// Keywords that open each command string. GetActionType matches them as prefixes, so a new
		/// keyword that begins with an existing one would be reported as whichever is tested first.
		/// </summary>
		public const string ACTION_BWCURVE_STR = "BWCurves";
		public const string ACTION_HSL_STR = "HSL";
		public const string ACTION_UNSHARP_STR = "Unsharp";
		public const string ACTION_REPLACE_COLOR_STR = "ReplaceColor";
		public const string ACTION_ROTATE_STR = "Rotate";
		public const string ACTION_FLIP_STR = "Flip";
		public const string ACTION_TRIM_STR = "Trim";
		public const string ACTION_MANUAL_CROP_STR = "ManualCrop";
		public const string ACTION_COLOR_BALANCE_STR = "ColorBalance";
		public const string ACTION_AUTO_CONTRAST_STR = "AutoContrast";
		public const string ACTION_AUTO_LEVELS_STR = "AutoLevels";
		public const string ACTION_AUTO_TRIM_STR = "AutoTrim";
		public const string ACTION_P_AUTO_TRIM_STR = "PersonalAutoTrim";
		public const string ACTION_FRAME_STR = "Frame";
		public const string ACTION_LEVELS_STR = "Levels";
		public const string ACTION_GREEN_SCREEN_STR = "GreenScreen";

		public static string GetRotateStr(TelbeLia.Objects.RotateTypes rotate)
		{
			// Writes the enum's integer value; for example, a value of 2 yields "Rotate 2", which
			// GetRotateParam reads back.
			return string.Format("{0} {1}", ACTION_ROTATE_STR, (int)rotate);
		}

		public static string GetManualCropStr(double left, double top, double right, double bottom)
		{
			// Fields are left, top, right and bottom, followed by a constant 1. GetCropParams
			// reads only the four numbers and ignores the trailing field.
			return string.Format("{0} {1} {2} {3} {4} 1", ACTION_MANUAL_CROP_STR, CultureSupport.FromDouble(left), CultureSupport.FromDouble(top), CultureSupport.FromDouble(right), CultureSupport.FromDouble(bottom));
		}
		public static string GetFrameStr(double border, string name, Color color, TelbeLia.Objects.FrameMethod method)
		{
			return string.Format("{0} {1}", ACTION_FRAME_STR, GetFrameParamStr(border, name, color, method));
		}
		public static string GetFrameParamStr(double border, string name, Color color, TelbeLia.Objects.FrameMethod method)
		{
			// The layout is the border, a space, then name, colour and method separated by ", ".
			// The name must not contain a comma, or ParseFrameParamStr will split it into extra
			// fields and read the colour from the wrong one.
			return string.Format("{0} {1}, {2}, {3}", CultureSupport.FromDouble(border), name, (int)TelbeLia.Utilities.UIUtil.COLORREFFromColor(color), (int)method);
		}
		public static string GetAutoTrimParamStr(TelbeLia.Objects.AutoTrimTypes type, TelbeLia.Objects.AutoTrimParam param)
		{
			return string.Format("{0} {1}", (int)type, (int)param);
		}
		public static bool ParseFrameParamStr(string param, ref double border, ref string name, ref Color color, ref TelbeLia.Objects.FrameMethod method)
		{
			// Only the first space separates the border, so the name may itself contain spaces.
			// Text with no space at all is rejected.
			int partPos = param.IndexOf(" ");
			if(partPos == -1)
				return false;
			border = CultureSupport.ToDouble(param.Substring(0, partPos));
			string tmp = param.Substring(partPos + 1);
			// Splitting on ',' keeps the space that GetFrameParamStr writes after each comma on
			// the colour and method fields, and Convert.ToInt32 accepts that surrounding
			// whitespace. Non-numeric fields throw, because nothing in this method catches the
			// exception.
			string[] arrayParams = tmp.Split(new Char[] {','});
			if(arrayParams.Length < 3)
			{ // for some older orders
				// With fewer than three fields, the whole remainder, commas included, becomes the
				// name. Colour and method then take fixed values.
				name = tmp;
				color = Color.White;
				method = TelbeLia.Objects.FrameMethod.Default;
			}
			else
			{
				name = arrayParams[0];
				color = TelbeLia.Utilities.UIUtil.ColorFromCOLORREF(Convert.ToInt32(arrayParams[1]));
				method = (TelbeLia.Objects.FrameMethod)Convert.ToInt32(arrayParams[2]);
			}
			return true;
		}
		public static bool ParseAutoTrimParamStr(string param, ref TelbeLia.Objects.AutoTrimTypes autoTrimType, ref TelbeLia.Objects.AutoTrimParam autoTrimParam)
		{
			// Expects the "type param" pair written by GetAutoTrimParamStr; for example, "2 1"
			// gives type 2 and param 1. Extra fields are ignored, and non-numeric fields throw.
			string[] arrayParams = param.Split(new Char[] {' '});
			if(arrayParams.Length < 2)
				return false;
			autoTrimType = (TelbeLia.Objects.AutoTrimTypes)Convert.ToInt32(arrayParams[0]);
			autoTrimParam = (TelbeLia.Objects.AutoTrimParam)Convert.ToInt32(arrayParams[1]);
			return true;
		}

		public static string GetActionType(string action)
		{
			// Returns the first keyword the command starts with, or an empty string when none
			// matches. The test is a plain prefix check, so both "Rotate 2" and "RotateX" give
			// Rotate.
			if(action.StartsWith(ACTION_BWCURVE_STR))
				return ACTION_BWCURVE_STR;
			if(action.StartsWith(ACTION_HSL_STR))
				return ACTION_HSL_STR;
			if(action.StartsWith(ACTION_UNSHARP_STR))
				return ACTION_UNSHARP_STR;
			if(action.StartsWith(ACTION_REPLACE_COLOR_STR))
				return ACTION_REPLACE_COLOR_STR;
			if(action.StartsWith(ACTION_ROTATE_STR))
				return ACTION_ROTATE_STR;
			if(action.StartsWith(ACTION_HSL_STR))
				return ACTION_HSL_STR;
			if(action.StartsWith(ACTION_FLIP_STR))
				return ACTION_FLIP_STR;
			if(action.StartsWith(ACTION_TRIM_STR))
				return ACTION_TRIM_STR;
			if(action.StartsWith(ACTION_MANUAL_CROP_STR))
				return ACTION_MANUAL_CROP_STR;
			if(action.StartsWith(ACTION_COLOR_BALANCE_STR))
				return ACTION_COLOR_BALANCE_STR;
			if(action.StartsWith(ACTION_AUTO_CONTRAST_STR))
				return ACTION_AUTO_CONTRAST_STR;
			if(action.StartsWith(ACTION_AUTO_LEVELS_STR))
				return ACTION_AUTO_LEVELS_STR;
			if(action.StartsWith(ACTION_AUTO_TRIM_STR))
				return ACTION_AUTO_TRIM_STR;
			if(action.StartsWith(ACTION_P_AUTO_TRIM_STR))
				return ACTION_P_AUTO_TRIM_STR;
			if(action.StartsWith(ACTION_FRAME_STR))
				return ACTION_FRAME_STR;
			if(action.StartsWith(ACTION_LEVELS_STR))
				return ACTION_LEVELS_STR;
			if(action.StartsWith(ACTION_GREEN_SCREEN_STR))
				return ACTION_GREEN_SCREEN_STR;
			return "";
		}

		public static bool GetRotateParam(string action, ref TelbeLia.Objects.RotateTypes type)
		{
			// Splitting on single spaces means a doubled space yields an empty field. Its parse
			// then throws, the exception is caught, and false is returned with type unchanged.
			string[] arrayAllParams = action.Split(new Char[] {' '});
			if(arrayAllParams.Length < 2)
				return false;
			string name = arrayAllParams[0].Trim();
			if(name != ACTION_ROTATE_STR)
				return false;
			try
			{
				type = (TelbeLia.Objects.RotateTypes)Convert.ToInt32(arrayAllParams[1]);
			}
			catch
			{
				return false;
			}
			return true;
		}
		public static bool GetCropParams(string action, ref double left, ref double top, ref double right, ref double bottom)
		{
			string[] arrayAllParams = action.Split(new Char[] {' '});
			// At least five fields are needed, the keyword plus four edges; the trailing 1 from
			// GetManualCropStr is not required. The order here is left, top, right, bottom, which
			// differs from ImageManipulation.ApplyCrop's left, right, top, bottom.
			if(arrayAllParams.Length < 5)
				return false;
			string name = arrayAllParams[0].Trim();
			if(name != ACTION_MANUAL_CROP_STR)
				return false;

			left = CultureSupport.ToDouble(arrayAllParams[1]);
			top = CultureSupport.ToDouble(arrayAllParams[2]);
			right = CultureSupport.ToDouble(arrayAllParams[3]);
			bottom = CultureSupport.ToDouble(arrayAllParams[4]);
			return true;
		}
		public static bool GetFlipParam(string action, ref bool horizontal, ref bool vertical)
		{
			string[] arrayAllParams = action.Split(new Char[] {' '});
			if(arrayAllParams.Length < 3)
				return false;
			string name = arrayAllParams[0].Trim();
			if(name != ACTION_FLIP_STR)
				return false;
			try
			{
				// A field equal to 1 means true and any other integer means false. If the second
				// number fails to parse, horizontal has already been set by the time false is
				// returned.
				horizontal = (Convert.ToInt32(arrayAllParams[1]) == 1);
				vertical = (Convert.ToInt32(arrayAllParams[2]) == 1);
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
