/*
 * Holds the installer settings for an album package: names, folders, a download link, language
 * choices and a set of interface colors. It loads and saves them in a UTF-16 text file of KEY =
 * value lines. The constructor only records the path, so every property returns its default until
 * ReadLocalConfig runs. Reading overwrites only the fields whose keys appear in the file. Writing
 * emits every key, so its output can be read back by the same keys. Colors pass through
 * TemplateFile's color string helpers in both directions, and both methods log a failure to the
 * debug output and return false instead of throwing.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Drawing;

using TelbeLia.Objects;

namespace TelbeLia.Files
{
	#region AlbumInstallerLocalConfig

	public class AlbumInstallerLocalConfig
	{
		/// <summary>
		/// Path shared by ReadLocalConfig and WriteLocalConfig; it is set only by the constructor.
		/// </summary>
		protected string m_fileName       = "";
		protected string m_companyName    = "MyCompany";
		protected string m_shortcutName   = "MyShortcutName";
		protected string m_targetFolder   = @"C:\Program Files\M-Photo\MyCompany";
		protected string m_albumFolder    = @"C:\MyCompany_Albums";
    protected string m_contentVersion = "";
    protected string m_urlDotNet      = "http://www.vendor.example/dotnet2.0.exe";

		protected string	m_lang						= "English";
		/// <summary>
		/// Filled from NON_UNICODE_LANG_ID by Convert.ToInt32, so a non-integer value in the file
		/// makes ReadLocalConfig fail.
		/// </summary>
		protected int			m_nonUnicodeLang	= 0;
		protected string	m_nonUnicodeLangStr	= "English";

		protected Color m_backColorTop    = Color.FromArgb(50,97,119);
		protected Color m_backColorMid    = Color.FromArgb(255,255,255);
		protected Color m_backColorBottom = Color.FromArgb(50,97,119);

		protected Color m_txtColorTop     = Color.FromArgb(255,255,255);
		protected Color m_txtColorMid     = Color.FromArgb(99,100,102);

		protected Color m_btnTextColor    = Color.FromArgb(0,0,0);
		protected Color m_btnBackColor    = Color.FromArgb(255,255,255);

		/// <summary>
		/// No file access happens here; a later ReadLocalConfig or WriteLocalConfig uses this path.
		/// </summary>
		public AlbumInstallerLocalConfig(string fileName)
		{
			m_fileName = fileName;
		}

		public string CompanyName
		{
			get { return m_companyName; }
			set { m_companyName = value; }
		}

		public string ShortcutName
		{
			get { return m_shortcutName; }
			set { m_shortcutName = value; }
		}


		public string TargetFolder
		{
			get { return m_targetFolder; }
			set { m_targetFolder = value; }
		}

		public string AlbumFolder
		{
			get { return m_albumFolder; }
			set { m_albumFolder = value; }
		}

    public string ContentVersion
    {
      get { return m_contentVersion; }
      set { m_contentVersion = value; }
    }

    public string UrlDotNet
    {
      get { return m_urlDotNet; }
      set { m_urlDotNet = value; }
    }

		public string Lang
		{
			get { return m_lang; }
			set { m_lang = value; }
		}

		public int NonUnicodeLang
		{
			get { return m_nonUnicodeLang; }
			set { m_nonUnicodeLang = value; }
		}

		public string NonUnicodeLangStr
		{
			get { return m_nonUnicodeLangStr; }
			set { m_nonUnicodeLangStr = value; }
		}

		public Color BackColorTop
		{
			get { return m_backColorTop; }
			set { m_backColorTop = value; }
		}

		public Color BackColorMid
		{
			get { return m_backColorMid; }
			set { m_backColorMid = value; }
		}

		public Color BackColorBottom
		{
			get { return m_backColorBottom; }
			set { m_backColorBottom = value; }
		}

		public Color TxtColorTop
		{
			get { return m_txtColorTop; }
			set { m_txtColorTop = value; }
		}

		public Color TxtColorMid
		{
			get { return m_txtColorMid; }
			set { m_txtColorMid = value; }
		}

		public Color BtnTextColor
		{
			get { return m_btnTextColor; }
			set { m_btnTextColor = value; }
		}

		public Color BtnBackColor
		{
			get { return m_btnBackColor; }
			set { m_btnBackColor = value; }
		}

		/// <summary>
		/// Reads the file line by line, skipping blank lines and lines without '='. A line is split
		/// at its first '=', so a value may itself contain '='. Unknown keys are ignored, and a
		/// repeated key keeps its last value. A failure part way through leaves the fields set by
		/// earlier lines changed and returns false.
		/// </summary>
		public bool ReadLocalConfig()
		{
			try
			{
				//full unicode enc for all languages
        using (StreamReader myReader = new StreamReader(m_fileName, System.Text.Encoding.Unicode))
        {
				string LineText;

				while ((LineText = myReader.ReadLine()) != null)
				{
					// skip blank lines
					if (LineText == "")
						continue;

					int pPos = LineText.IndexOf("=");
          if (pPos == -1) 
            continue;

					string key   = LineText.Substring(0, pPos);
					// Example: "TARGET_FOLDER = C:\a=b" gives pPos 14, key "TARGET_FOLDER " and
					// value " C:\a=b", and the trims below turn these into TARGET_FOLDER and
					// C:\a=b.
					string value = LineText.Substring(pPos+1, LineText.Length-pPos-1);

					value = value.Trim();
					key   = key.Trim();

          // Keys match case-sensitively after trimming. The only key skipped when its value is
          // empty is CONTENT_VERSION, which keeps its prior value; every other key accepts empty
          // text.
          if (string.Compare(key, "COMPANY_NAME", false) == 0)
						m_companyName = value; 
					else if (string.Compare(key, "SHORTCUT_NAME", false) == 0)
						m_shortcutName = value; 
          else if (string.Compare(key, "TARGET_FOLDER", false) == 0)
						m_targetFolder = value; 
					else if (string.Compare(key, "ALBUM_FOLDER", false) == 0)
						m_albumFolder = value; 
          else if (string.Compare(key, "CONTENT_VERSION", false) == 0 && value != "")
            m_contentVersion = value; 
          else if (string.Compare(key, "URL_DOT_NET", false) == 0)
            m_urlDotNet = value; 
          else if (string.Compare(key, "LANG", false) == 0)
						m_lang = value; 
					else if (string.Compare(key, "NON_UNICODE_LANG_ID", false) == 0)
						m_nonUnicodeLang = Convert.ToInt32(value); 
					else if (string.Compare(key, "NON_UNICODE_LANG_STR", false) == 0)
						m_nonUnicodeLangStr = value; 
          else if (string.Compare(key, "BACK_COLOR_TOP", false) == 0)
						m_backColorTop = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "BACK_COLOR_MID", false) == 0)
						m_backColorMid = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "BACK_COLOR_BOTTOM", false) == 0)
						m_backColorBottom = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "TEXT_COLOR_TOP", false) == 0)
						m_txtColorTop = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "TEXT_COLOR_MID", false) == 0)
						m_txtColorMid = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "BTN_TEXT_COLOR", false) == 0)
						m_btnTextColor = TemplateFile.GetColorFromStr(value);
          else if (string.Compare(key, "BTN_BACK_COLOR", false) == 0)
						m_btnBackColor = TemplateFile.GetColorFromStr(value);
				}
        
				myReader.Close();
        }
			}
			catch(Exception err)
			{
				// Reached when the file is missing or unreadable, or when NON_UNICODE_LANG_ID or a
				// color value fails to convert.
				Debug.WriteLine(err.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Recreates the file (append is false) in UTF-16 and writes one "KEY = value" line per
		/// setting. The spaces around '=' are removed again by the trims in ReadLocalConfig.
		/// </summary>
		public bool WriteLocalConfig()
		{
			try
			{
        StreamWriter myWriter = new StreamWriter(m_fileName, false, System.Text.Encoding.Unicode);


				// write values
        myWriter.WriteLine(string.Format("{0} = {1}", "COMPANY_NAME",       m_companyName));
        myWriter.WriteLine(string.Format("{0} = {1}", "SHORTCUT_NAME",      m_shortcutName));
        myWriter.WriteLine(string.Format("{0} = {1}", "TARGET_FOLDER",      m_targetFolder));
        myWriter.WriteLine(string.Format("{0} = {1}", "ALBUM_FOLDER",       m_albumFolder));
        // Written even when empty; ReadLocalConfig ignores an empty CONTENT_VERSION, so reading it
        // back keeps whatever version is already held.
        myWriter.WriteLine(string.Format("{0} = {1}", "CONTENT_VERSION",    m_contentVersion));
        
        myWriter.WriteLine(string.Format("{0} = {1}", "URL_DOT_NET",        m_urlDotNet));
        myWriter.WriteLine(string.Format("{0} = {1}", "LANG",               m_lang));
        
				myWriter.WriteLine(string.Format("{0} = {1}", "NON_UNICODE_LANG_ID",  m_nonUnicodeLang));
        myWriter.WriteLine(string.Format("{0} = {1}", "NON_UNICODE_LANG_STR", m_nonUnicodeLangStr));
											 
        // Colors are stored in the text form produced by TemplateFile.GetColorStr; ReadLocalConfig
        // parses them with TemplateFile.GetColorFromStr.
        myWriter.WriteLine(string.Format("{0} = {1}", "BACK_COLOR_TOP",       TemplateFile.GetColorStr(m_backColorTop)));
        myWriter.WriteLine(string.Format("{0} = {1}", "BACK_COLOR_MID",       TemplateFile.GetColorStr(m_backColorMid)));
        myWriter.WriteLine(string.Format("{0} = {1}", "BACK_COLOR_BOTTOM",    TemplateFile.GetColorStr(m_backColorBottom)));
											 
        myWriter.WriteLine(string.Format("{0} = {1}", "TEXT_COLOR_TOP",       TemplateFile.GetColorStr(m_txtColorTop)));
        myWriter.WriteLine(string.Format("{0} = {1}", "TEXT_COLOR_MID",       TemplateFile.GetColorStr(m_txtColorMid)));
											 
        myWriter.WriteLine(string.Format("{0} = {1}", "BTN_TEXT_COLOR",       TemplateFile.GetColorStr(m_btnTextColor)));
        myWriter.WriteLine(string.Format("{0} = {1}", "BTN_BACK_COLOR",       TemplateFile.GetColorStr(m_btnBackColor)));

				myWriter.Close();
			}
			catch(Exception err)
			{
				// Any failure here returns false, and the file may then hold only the lines
				// written before the error.
				Debug.WriteLine(err.Message);
				return false;
			}

			return true;
		}
	}

	#endregion
}
