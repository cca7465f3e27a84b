using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// A font with what the font dialogs show of it: the styles its family has, and the scripts
	/// (character sets) with a sample text for each. CreateFont falls back to a style the family
	/// has when the one asked for is missing, and gives null when no font can be made.
	/// </summary>
	public class FontEx
	{
		private static readonly FontStyle[] s_baseStyles = new FontStyle[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };
		private static readonly FontSpec.FontCharSet[] s_charSets = new FontSpec.FontCharSet[] {
			FontSpec.FontCharSet.ANSI_CHARSET, FontSpec.FontCharSet.HEBREW_CHARSET, FontSpec.FontCharSet.ARABIC_CHARSET,
			FontSpec.FontCharSet.GREEK_CHARSET, FontSpec.FontCharSet.TURKISH_CHARSET, FontSpec.FontCharSet.BALTIC_CHARSET,
			FontSpec.FontCharSet.EASTEUROPE_CHARSET, FontSpec.FontCharSet.RUSSIAN_CHARSET, FontSpec.FontCharSet.VIETNAMESE_CHARSET };
		private static readonly string[] s_scriptNames = new string[] {
			"Western", "Hebrew", "Arabic", "Greek", "Turkish", "Baltic", "Central European", "Cyrillic", "Vietnamese" };
		private static readonly string[] s_scriptStrings = new string[] {
			"AaBbYyZz", "\u05D0\u05D1\u05D2 AaBbYyZz", "\u0627\u0628\u062A AaBbYyZz", "AaBb\u0391\u03B1\u0392\u03B2",
			"AaBb\u011E\u011F\u015E\u015F", "AaBb\u0100\u0101\u0160\u0161", "AaBb\u00C1\u00E1\u00D4\u00F4",
			"AaBb\u0411\u0431\u0424\u0444", "AaBb\u01A0\u01A1\u01AF\u01B0" };

		private static Dictionary<string, FontStyle[]> s_familyStyles = new Dictionary<string, FontStyle[]>();
		private static Dictionary<string, bool> s_openTypeFamilies = null;
		private static readonly object s_locker = new object();

		private Font m_font;
		private FontStyle[] m_availableStyles;

		private FontEx(Font font, FontStyle[] availableStyles)
		{
			m_font = font;
			m_availableStyles = availableStyles;
		}

		#region Properties
		public Font Font
		{
			get { return m_font; }
		}

		/// <summary>
		/// The styles (regular, bold, italic, bold italic) the font's family has.
		/// </summary>
		public FontStyle[] AvailableStyles
		{
			get { return (FontStyle[])m_availableStyles.Clone(); }
		}

		public string[] ScriptNames
		{
			get { return (string[])s_scriptNames.Clone(); }
		}

		/// <summary>
		/// A sample text for each script of ScriptNames.
		/// </summary>
		public string[] ScriptStrings
		{
			get { return (string[])s_scriptStrings.Clone(); }
		}

		/// <summary>
		/// The character set of each script of ScriptNames.
		/// </summary>
		public FontSpec.FontCharSet[] CharSetList
		{
			get { return (FontSpec.FontCharSet[])s_charSets.Clone(); }
		}
		#endregion

		#region Creation
		public static FontEx CreateFont(Font font)
		{
			if (font == null)
				return null;
			return CreateFont(font.FontFamily, font.Size, font.Style & (FontStyle.Bold | FontStyle.Italic), font.Style & (FontStyle.Underline | FontStyle.Strikeout));
		}

		public static FontEx CreateFont(FontFamily family, float size, FontStyle style)
		{
			return CreateFont(family, size, style & (FontStyle.Bold | FontStyle.Italic), style & (FontStyle.Underline | FontStyle.Strikeout));
		}

		/// <summary>
		/// The font of family in size points with style (bold, italic) and effects (underline,
		/// strikeout); the first style the family has when it lacks style; null when the family
		/// is null or has no usable style.
		/// </summary>
		public static FontEx CreateFont(FontFamily family, float size, FontStyle style, FontStyle effects)
		{
			if (family == null || size <= 0)
				return null;
			try
			{
				FontStyle[] styles = GetAvailableStyles(family);
				if (styles.Length == 0)
					return null;
				FontStyle baseStyle = style & (FontStyle.Bold | FontStyle.Italic);
				if (Array.IndexOf(styles, baseStyle) == -1)
					baseStyle = styles[0];
				Font font = new Font(family, size, baseStyle | (effects & (FontStyle.Underline | FontStyle.Strikeout)));
				return new FontEx(font, styles);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}
		#endregion

		#region Static helpers
		/// <summary>
		/// Reads, once, the styles of every installed font family and which of them are
		/// OpenType fonts, so the font dialogs open quickly.
		/// </summary>
		public static void InitFontEnumerations()
		{
			foreach (FontFamily family in FontFamily.Families)
				GetAvailableStyles(family);
			IsFamilyOpenType(null);
		}

		public static string GetStyleName(FontStyle style)
		{
			switch (style & (FontStyle.Bold | FontStyle.Italic))
			{
				case FontStyle.Bold:
					return "Bold";
				case FontStyle.Italic:
					return "Italic";
				case FontStyle.Bold | FontStyle.Italic:
					return "Bold Italic";
				default:
					return "Regular";
			}
		}

		/// <summary>
		/// Whether the family is installed as an OpenType font (the system's font list names it
		/// so); false where the system keeps no such list.
		/// </summary>
		public static bool IsFamilyOpenType(FontFamily family)
		{
			lock (s_locker)
			{
				if (s_openTypeFamilies == null)
				{
					s_openTypeFamilies = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
					try
					{
						using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts"))
						{
							if (key != null)
							{
								foreach (string name in key.GetValueNames())
								{
									int mark = name.IndexOf("(OpenType)", StringComparison.OrdinalIgnoreCase);
									if (mark > 0)
										s_openTypeFamilies[name.Substring(0, mark).Trim()] = true;
								}
							}
						}
					}
					catch (Exception ex)
					{
						System.Diagnostics.Debug.WriteLine(ex.Message);
					}
				}
				return family != null && s_openTypeFamilies.ContainsKey(family.Name);
			}
		}

		private static FontStyle[] GetAvailableStyles(FontFamily family)
		{
			lock (s_locker)
			{
				FontStyle[] styles;
				if (!s_familyStyles.TryGetValue(family.Name, out styles))
				{
					List<FontStyle> list = new List<FontStyle>();
					foreach (FontStyle style in s_baseStyles)
					{
						if (family.IsStyleAvailable(style))
							list.Add(style);
					}
					styles = list.ToArray();
					s_familyStyles[family.Name] = styles;
				}
				return styles;
			}
		}
		#endregion
	}
}
