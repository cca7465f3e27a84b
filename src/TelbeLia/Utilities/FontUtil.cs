/*
 * Converts fonts to and from a separator-delimited text of family, size, style bits and an
 * optional GDI charset. It also adjusts fonts so that text containing Hebrew-block characters
 * (U+0590–U+05FF) gets the Hebrew GDI charset 177. Both CheckFont overloads share that Hebrew
 * logic; the longer one first checks the font family against an allowed list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class FontUtil
	{
		public FontUtil()
		{
		}

		public static Font GetFontFromStr(string font)
		{
			return GetFontFromStr(font , ",");
		}

		/// <summary>
		/// At least three fields are required; a fourth sets the charset, which otherwise defaults
		/// to 177. Style bits are 1 bold, 2 italic, 4 underline. Example: "Arial,12.5,3" gives
		/// Arial 12.5pt Bold|Italic with charset 177.
		/// </summary>
		public static Font GetFontFromStr(string font , string sepStr)
		{
			Font retFont;
			char[] strSep = sepStr.ToCharArray();
			string[] fontParams = font.Split(strSep);
			byte charSet = 177;
			if (fontParams.Length == 4)
				charSet = Convert.ToByte(fontParams[3]);
			int style = Convert.ToInt32(fontParams[2]);
			FontStyle fs = FontStyle.Regular;
			if ((style & 1) > 0) 
				fs |= FontStyle.Bold;
			if ((style & 2) > 0) 
				fs |= FontStyle.Italic;
			if ((style & 4) > 0) 
				fs |= FontStyle.Underline;
			double size;
			// Size is parsed in the current culture first and falls back to the invariant culture.
			// This way text written by GetFontStr, which always uses invariant format, still
			// parses.
			if (!double.TryParse(fontParams[1], NumberStyles.Float, CultureInfo.CurrentCulture, out size))
				size = Convert.ToDouble(fontParams[1], CultureInfo.InvariantCulture);
			retFont = new Font(fontParams[0] , Convert.ToSingle(size), fs , GraphicsUnit.Point , charSet , false);
			return retFont;
		}

		public static string GetFontStr(Font font)
		{
			return GetFontStr(font, ",");
		}

		/// <summary>
		/// Inverse of GetFontFromStr. Style bits are built the same way and the size uses the
		/// invariant culture, so the output always carries four fields and parses back.
		/// </summary>
		public static string GetFontStr(Font font, string sepStr)
		{
			string retStr;
			int fontStyle = 0;
			if (font.Bold)
				fontStyle |= 1;
			if (font.Italic)
				fontStyle |= 2;
			if (font.Underline)
				fontStyle |= 4;
			retStr = font.FontFamily.Name + sepStr + font.SizeInPoints.ToString(CultureInfo.InvariantCulture) + sepStr + fontStyle + sepStr + font.GdiCharSet;
			return retStr;
		}

		/// <summary>
		/// Fonts for text with no Hebrew character, or already on charset 177, pass unchanged.
		/// Otherwise the font is rebuilt through a LOGFONT with charset 177. If GDI substituted a
		/// different family and showMessage is set, a warning is shown and false is returned; the
		/// ref font has been replaced in either case.
		/// </summary>
		public static bool CheckFont(string text, ref Font font, bool showMessage)
		{
			bool isHebrew = false;
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= 0x590 && chars[i] <= 0x5ff)
				{
					isHebrew = true;
					break;
				}
			}
			if (isHebrew)
			{
				string fontName = font.FontFamily.Name;
				LOGFONT lf = new LOGFONT();
				font.ToLogFont(lf);
				if (lf.lfCharSet == 177)
					return true;
				lf.lfCharSet = 177;
				font = lf.ToFont();
				if (font.FontFamily.Name != fontName && showMessage)
				{
					MessageBox.Show(ApplicationTexts.Global.Text(5012), ApplicationTexts.Global.Text(2));
					return false;
				}
				return true;
			}
			else
				return true;
		}

		/// <summary>
		/// When a font and a non-empty list are given, the family name must match an entry exactly.
		/// Otherwise the user is asked whether to go on, answering No returns false, and without
		/// showMessage it returns false silently. The Hebrew charset step then runs as in the
		/// shorter overload.
		/// </summary>
		public static bool CheckFont(string text, ref Font font, ArrayList fonts, bool showMessage)
		{
			bool supported = true;
			if (font != null && fonts != null && fonts.Count > 0)
			{
				supported = false;
				for (int i = 0; i < fonts.Count; i++)
				{
					string fontName = (string)fonts[i];
					if (fontName == font.FontFamily.Name)
					{
						supported = true;
						break;
					}
				}				
			}
			if (!supported)
			{
                if (showMessage)
                {
                    if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13044), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
                        return false;
                }
                else
                    return false;
			}
			bool isHebrew = false;
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= 0x590 && chars[i] <= 0x5ff)
				{
					isHebrew = true;
					break;
				}
			}
			if (isHebrew)
			{
				string fontName = font.FontFamily.Name;
				LOGFONT lf = new LOGFONT();
				font.ToLogFont(lf);
				if (lf.lfCharSet == 177)
					return true;
				lf.lfCharSet = 177;
				font = lf.ToFont();
				if (font.FontFamily.Name != fontName && showMessage)
				{
					MessageBox.Show(ApplicationTexts.Global.Text(5012), ApplicationTexts.Global.Text(2));
					return false;
				}
				return true;
			}
			else
				return true;
		}
	}
}
