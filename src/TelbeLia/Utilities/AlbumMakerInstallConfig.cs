using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace TelbeLia.Utilities
{
	public class AlbumMakerInstallConfig
	{
		#region Mapping of key words in the configurating file
		private const string COMPANY_NAME = "COMPANY_NAME";
		private const string SHORTCUT_NAME = "SHORTCUT_NAME";
		private const string TARGET_FOLDER = "TARGET_FOLDER";
		private const string ALBUM_FOLDER = "ALBUM_FOLDER";
		private const string CONTENT_VERSION = "CONTENT_VERSION";

		private const string URL_DOT_NET = "URL_DOT_NET";
		private const string URL_DOT_NET_SP = "URL_DOT_NET_SP";

		private const string LANG = "LANG";
		private const string NON_UNICODE_LANG_ID = "NON_UNICODE_LANG_ID";

		private const string BACK_COLOR_TOP = "BACK_COLOR_TOP";
		private const string BACK_COLOR_MID = "BACK_COLOR_MID";
		private const string BACK_COLOR_BOTTOM = "BACK_COLOR_BOTTOM";
		private const string TEXT_COLOR_TOP = "TEXT_COLOR_TOP";
		private const string TEXT_COLOR_MID = "TEXT_COLOR_MID";

		private const string BTN_TEXT_COLOR = "BTN_TEXT_COLOR";
		private const string BTN_BACK_COLOR = "BTN_BACK_COLOR";
		#endregion

		#region Properties
		/// <summary>
		/// gets / sets CompanyName
		/// </summary>
		public string CompanyName
		{
			get
			{
				return m_companyName;
			}
			set
			{
				m_companyName = value;
			}
		}
		/// <summary>
		/// gets / sets ShortcutName
		/// </summary>
		public string ShortcutName
		{
			get
			{
				return m_shortcutName;
			}
			set
			{
				m_shortcutName = value;
			}
		}
		/// <summary>
		/// gets / sets TargetFolder which contain the full path
		/// </summary>
		public string TargetFolder
		{
			get
			{
				return m_targetFolder;
			}
			set
			{
				m_targetFolder = value;
			}
		}
		/// <summary>
		/// gets / sets AlbumFolder which contain the relative path
		/// against TargetFolder
		/// </summary>
		public string AlbumFolder
		{
			get
			{
				return m_albumFolder;
			}
			set
			{
				m_albumFolder = value;
			}
		}
		/// <summary>
		/// gets / sets ContentVersion to control a suitable
		/// TelbeLiaBinary version
		/// </summary>
		public string ContentVersion
		{
			get
			{
				return m_contentVersion;
			}
			set
			{
				m_contentVersion = value;
			}
		}
		/// <summary>
		/// gets / sets DotNetAddress, which is the address
		/// of web page to update DotNet runtime
		/// </summary>
		public string DotNetAddress
		{
			get
			{
				return m_dotNetAddress;
			}
			set
			{
				m_dotNetAddress = value;
			}
		}
		/// <summary>
		/// gets / sets DotNetSpAddress, which is the address
		/// of web page to update DotNet runtime SP-1
		/// </summary>
		public string DotNetSpAddress
		{
			get
			{
				return m_dotNetSpAddress;
			}
			set
			{
				m_dotNetSpAddress = value;
			}
		}

		/// <summary>
		/// gets / sets Lang
		/// </summary>
		public string Lang
		{
			get
			{
				return m_lang;
			}
			set
			{
				m_lang = value;
			}
		}
		/// <summary>
		/// gets / sets NonUnicodeLangId
		/// </summary>
		public int NonUnicodeLangId
		{
			get
			{
				return m_nonUnicodeLangId;
			}
			set
			{
				m_nonUnicodeLangId = value;
			}
		}
		/// <summary>
		/// gets / sets BackColorTop
		/// </summary>
		public Color BackColorTop
		{
			get
			{
				return m_backColorTop;
			}
			set
			{
				m_backColorTop = value;
			}
		}
		/// <summary>
		/// gets / sets BackColorMid
		/// </summary>
		public Color BackColorMid
		{
			get
			{
				return m_backColorMid;
			}
			set
			{
				m_backColorMid = value;
			}
		}
		/// <summary>
		/// gets / sets BackColorBottom
		/// </summary>
		public Color BackColorBottom
		{
			get
			{
				return m_backColorBottom;
			}
			set
			{
				m_backColorBottom = value;
			}
		}
		/// <summary>
		/// gets / sets TextColorTop
		/// </summary>
		public Color TextColorTop
		{
			get
			{
				return m_textColorTop;
			}
			set
			{
				m_textColorTop = value;
			}
		}
		/// <summary>
		/// gets / sets TextColorMid
		/// </summary>
		public Color TextColorMid
		{
			get
			{
				return m_textColorMid;
			}
			set
			{
				m_textColorMid = value;
			}
		}

		/// <summary>
		/// gets / sets BtnTextColor
		/// </summary>
		public Color BtnTextColor
		{
			get
			{
				return m_btnTextColor;
			}
			set
			{
				m_btnTextColor = value;
			}
		}
		/// <summary>
		/// gets / sets BtnBackColor
		/// </summary>
		public Color BtnBackColor
		{
			get
			{
				return m_btnBackColor;
			}
			set
			{
				m_btnBackColor = value;
			}
		}
		#endregion

		#region Variables
		private string m_configFile = string.Empty;

		private char m_sepator = '=';
		private char m_rgbSeparator = ',';
		private string m_format = "{0} {1} {2}";

		// folders
		private string m_companyName = string.Empty;
		private string m_shortcutName = string.Empty;
		private string m_targetFolder = string.Empty;
		private string m_albumFolder = string.Empty;
		private string m_contentVersion = string.Empty;

		// web address
		private string m_dotNetAddress = string.Empty;
		private string m_dotNetSpAddress = string.Empty;

		// language
		private string m_lang = string.Empty;
		private int m_nonUnicodeLangId = 0;

		// background colors
		private Color m_backColorTop = Color.White;
		private Color m_backColorMid = Color.White;
		private Color m_backColorBottom = Color.White;

		// text colors
		private Color m_textColorTop = Color.White;
		private Color m_textColorMid = Color.White;

		// button colors
		private Color m_btnTextColor = Color.White;
		private Color m_btnBackColor = Color.White;
		#endregion

		#region Constructor
		/// <summary>
		/// constructor, reads the given configuration file
		/// </summary>
		public AlbumMakerInstallConfig(string configFile)
		{
			// read from configuration file, 
			// if at least file exist
			if (File.Exists(m_configFile = configFile))
			{
				ReadConfigFile(m_configFile);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// public Read config file method, reads from the last handled file
		/// </summary>
		public bool ReadConfigFile()
		{
			// read from last file
			return ReadConfigFile(m_configFile);
		}
		/// <summary>
		/// public Write config file method, writs to the last handled file
		/// </summary>
		public bool WriteConfigFile()
		{
			// write to last file
			return WriteConfigFile(m_configFile);
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// format data to save to the configuration file
		/// </summary>
		private string Format(string valueName, string valueAsText)
		{
			return string.Format(m_format, valueName, m_sepator, valueAsText);
		}
		/// <summary>
		/// Parse text from configuration file
		/// </summary>
		private bool Parse(string text, ref string valueName, ref string valueAsText)
		{
			bool result = false;

			string[] items = text.Split(new char[] { m_sepator }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (items.Length == 2)
			{
				result = true;
				valueName = items[0].Trim();
				valueAsText = items[1].Trim();
			}
			else if (items.Length == 1)
			{
				// comment lines also handled in this case, but result is false
				if (result = text.Trim().IndexOf(m_sepator) != 0)
				{
					valueName = items[0].Trim();
					valueAsText = string.Empty;
				}
			}
			else
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// Parses color text of format r,g,b from config file
		/// </summary>
		private bool Text2Color(string text, ref Color color)
		{
			bool result = false;
			try
			{
				string[] rgb = text.Split(new char[] { m_rgbSeparator }, StringSplitOptions.RemoveEmptyEntries);
				if (result = rgb.Length == 3)
				{
					color = Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// converts a Color to a string representation
		/// </summary>
		private string Color2Text(Color color)
		{
			return string.Format("{0}{1}{2}{3}{4}", color.R, m_rgbSeparator, color.G, m_rgbSeparator, color.B);
		}

		/// <summary>
		/// set properties depend on key words from configurating file
		/// </summary>
		private bool SetValuesAsText(string valueName, string valueAsText)
		{
			bool result = false;
			if (result = string.Compare(COMPANY_NAME, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_companyName = valueAsText;
			}
			else if (result = string.Compare(SHORTCUT_NAME, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_shortcutName = valueAsText;
			}
			else if (result = string.Compare(TARGET_FOLDER, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_targetFolder = valueAsText;
			}
			else if (result = string.Compare(ALBUM_FOLDER, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_albumFolder = valueAsText;
			}
			else if (result = string.Compare(CONTENT_VERSION, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_contentVersion = valueAsText;
			}
			else if (result = string.Compare(URL_DOT_NET, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_dotNetAddress = valueAsText;
			}
			else if (result = string.Compare(URL_DOT_NET_SP, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_dotNetSpAddress = valueAsText;
			}
			else if (result = string.Compare(LANG, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				m_lang = valueAsText;
			}
			else if (result = string.Compare(NON_UNICODE_LANG_ID, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				try
				{
					m_nonUnicodeLangId = int.Parse(valueAsText);
				}
				catch
				{
					result = false;
				}
			}
			else if (result = string.Compare(BACK_COLOR_TOP, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_backColorTop);
			}
			else if (result = string.Compare(BACK_COLOR_MID, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_backColorMid);
			}
			else if (result = string.Compare(BACK_COLOR_BOTTOM, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_backColorBottom);
			}
			else if (result = string.Compare(TEXT_COLOR_TOP, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_textColorTop);
			}
			else if (result = string.Compare(TEXT_COLOR_MID, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_textColorMid);
			}

			else if (result = string.Compare(BTN_TEXT_COLOR, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_btnTextColor);
			}
			else if (result = string.Compare(BTN_BACK_COLOR, valueName, true, CultureInfo.InvariantCulture) == 0)
			{
				result = Text2Color(valueAsText, ref m_btnBackColor);
			}

			return result;
		}
		/// <summary>
		/// Read config file
		/// </summary>
		private bool ReadConfigFile(StreamReader configStream)
		{
			bool result = true;
			try
			{
				string line = string.Empty;
				while ((line = configStream.ReadLine()) != null)
				{
					string valuesAsText = string.Empty;
					string valueName = string.Empty;

					if (Parse(line, ref valueName, ref valuesAsText))
					{
						SetValuesAsText(valueName, valuesAsText);
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				Debug.WriteLine(ex.Message);
			}

			return result;
		}
		/// <summary>
		/// Read config file
		/// </summary>
		private bool ReadConfigFile(string confingFile)
		{
			StreamReader stream = null;
			bool result = false;
			try
			{
				result = ReadConfigFile(stream = new StreamReader(new FileStream(confingFile, FileMode.Open, FileAccess.Read, FileShare.Read), true));
			}
			catch (Exception ex)
			{
				string errorMsg = ex.Message;
				result = false;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Write config file
		/// </summary>
		private bool WriteConfigFile(StreamWriter configStream)
		{
			bool result = true;
			try
			{
				configStream.WriteLine(m_format, COMPANY_NAME, m_sepator, m_companyName);
				configStream.WriteLine(m_format, SHORTCUT_NAME, m_sepator, m_shortcutName);
				configStream.WriteLine(m_format, TARGET_FOLDER, m_sepator, m_targetFolder);
				configStream.WriteLine(m_format, ALBUM_FOLDER, m_sepator, m_albumFolder);
				configStream.WriteLine(m_format, CONTENT_VERSION, m_sepator, m_contentVersion);

				configStream.WriteLine(m_format, URL_DOT_NET, m_sepator, m_dotNetAddress);
				configStream.WriteLine(m_format, URL_DOT_NET_SP, m_sepator, m_dotNetSpAddress);

				configStream.WriteLine(m_format, LANG, m_sepator, m_lang);
				configStream.WriteLine(m_format, NON_UNICODE_LANG_ID, m_sepator, m_nonUnicodeLangId);

				configStream.WriteLine(m_format, BACK_COLOR_TOP, m_sepator, Color2Text(m_backColorTop));
				configStream.WriteLine(m_format, BACK_COLOR_MID, m_sepator, Color2Text(m_backColorMid));
				configStream.WriteLine(m_format, BACK_COLOR_BOTTOM, m_sepator, Color2Text(m_backColorBottom));
				configStream.WriteLine(m_format, TEXT_COLOR_TOP, m_sepator, Color2Text(m_textColorTop));
				configStream.WriteLine(m_format, TEXT_COLOR_MID, m_sepator, Color2Text(m_textColorMid));

				configStream.WriteLine(m_format, BTN_TEXT_COLOR, m_sepator, Color2Text(m_btnTextColor));
				configStream.WriteLine(m_format, BTN_BACK_COLOR, m_sepator, Color2Text(m_btnBackColor));
			}
			catch (Exception ex)
			{
				result = false;
				Debug.WriteLine(ex.Message);
			}
			return result;
		}
		/// <summary>
		/// Write config file
		/// </summary>
		private bool WriteConfigFile(string confingFile)
		{
			StreamWriter stream = null;
			bool result = false;
			try
			{
				result = WriteConfigFile(stream = new StreamWriter(new FileStream(confingFile, FileMode.Create, FileAccess.Write, FileShare.None), new UnicodeEncoding()));
			}
			catch (Exception ex)
			{
				string errorMsg = ex.Message;
				result = false;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			return result;
		}
		#endregion
	}
}
