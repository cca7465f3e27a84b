/*
 * Holds the FTP downloader's settings and loads and saves them in a sectioned config file through
 * CfgFileParser, leaving the FTP connection values to FTPSettings. ReadLocalConfig first lets
 * FTPSettings read its part. If those values fail validation, the file is taken to be in the older
 * format, whose keys sit outside any section, and ReadOldFormatConfig reads it instead. Both read
 * paths end by copying the FTP values and the language into a CommonConfigData. WriteLocalConfig
 * goes the other way and always writes the sectioned format. Errors are kept as text for
 * GetLastError. The check interval is held in milliseconds but stored in the file as seconds.
 */
using System;
using System.IO;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities ;
using CrossPlatform;

namespace TelbeLia.Files
{
	public class FTPDownloaderLocalConfig
	{
		public const  string TELBELIA_DOWNLOADER = "TELBELIA";

		public string IniFileName { get {return m_fileName;} }

		protected string m_fileName = string.Empty;
		protected string m_lastMessage = string.Empty;

		/// <summary>
		/// Set to true by ReadLocalConfig when the old-format path is taken; this class never sets
		/// it back to false.
		/// </summary>
		public bool IsOldFormatConfigFile = false;

		// Configuration parameters
		public string			m_localFolderPath	= @"C:\MPR500_Unloaded_Orders";
		/// <summary>
		/// Milliseconds; the file holds seconds, so 5 in the file becomes 5000 here.
		/// </summary>
		public int				m_checkTimer		= 5000;
		/// <summary>
		/// Written to the file as "1" or "0"; the old format always leaves it false.
		/// </summary>
		public bool				m_DebugMode			= false;
		public string			m_downloader		= TELBELIA_DOWNLOADER;
		public string			m_Lang              = "English";

		/// <summary>
		/// Does the reading and writing of host, port, user, password, work folder and
		/// relative-path flag for both read paths and for the write.
		/// </summary>
		public FTPSettings      m_FTPSettings = new FTPSettings();

		public FTPDownloaderLocalConfig( string fileName )
		{
			m_fileName = fileName;
		}

		public string LocalFolderPath
		{
			get { return m_localFolderPath;		}
			set { m_localFolderPath = value;	}
		}

		public string Downloader
		{
			get { return m_downloader;		}
			set { m_downloader = value;	}
		}

		public int CheckTimer
		{
			get { return m_checkTimer; }
			set { m_checkTimer = value; }
		}
		/// <summary>
		/// Reads every key with an empty section name. It returns true on every path, so a file
		/// that is not loaded only leaves a message in m_lastMessage.
		/// </summary>
		private bool ReadOldFormatConfig(CfgFileParser localCfgParser)
		{
            if (!localCfgParser.IsFileLoaded) 
				m_lastMessage = "Can't Open File";

			m_FTPSettings.FTPHost           = localCfgParser.GetData(string.Empty, "FTP_SERVER");
			m_FTPSettings.FTPPortStr        = localCfgParser.GetData(string.Empty, "FTP_PORT");
			m_FTPSettings.FTPUserName       = localCfgParser.GetData(string.Empty, "FTP_USER");
			m_FTPSettings.FTPPassword       = localCfgParser.GetData(string.Empty, "FTP_PWD");
			m_FTPSettings.FTPWorkDir        = localCfgParser.GetData(string.Empty, "FTP_FOLDER");

			m_DebugMode                     = false;
			m_downloader                    = localCfgParser.GetData(string.Empty, "DOWNLOADER");
			m_localFolderPath               = localCfgParser.GetData(string.Empty, "LOCAL_FOLDER");
			// An empty LOCAL_FOLDER falls back to the default folder.
			if (m_localFolderPath == string.Empty) 
                m_localFolderPath           = @"C:\MPR500_Unloaded_Orders";

		    // Seconds to milliseconds, e.g. "10" gives 10000. When OsUtils.TryParse reports
		    // failure, for a missing or non-numeric value, 5000 is used.
		    if (!OsUtils.TryParse(localCfgParser.GetData(string.Empty, "CHECK_EACH_X_SEC"), out this.m_checkTimer))
		        this.m_checkTimer = 5000;
		    else
		        this.m_checkTimer = this.m_checkTimer * 1000;

			// The old format carries no language, so it is always English.
			m_Lang = "English";
            if (m_Lang == string.Empty) 
                m_Lang = "English";
            return true;
		}
	
		// read from the config file
		public bool ReadLocalConfig( CommonConfigData commonConfig )
		{
			// Opens the existing file; a missing or locked file returns false with a message and
			// changes nothing.
			CfgFileParser localCfgParser = new CfgFileParser( );
			if ( !localCfgParser.OpenFile( m_fileName, FileMode.Open ) )
			{
				m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
				return false;
			}

			// Reading stops here if FTPSettings cannot read its part, and its own error text is
			// passed on.
			if (!m_FTPSettings.GetFromFile(localCfgParser, false))
			{ 
				m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
				return false; 
			}

			// Failed validation is the sign of an old-format file; that path returns before any
			// GENERAL_SETTINGS key is read.
			if (!m_FTPSettings.ValidateConfig())
			{
				if (!ReadOldFormatConfig(localCfgParser))
				{
					m_lastMessage = "Error : " + m_fileName + " - " + m_lastMessage;
					return false;
				}
				IsOldFormatConfigFile = true;
				CopyToCommonConfig(commonConfig);
				return true;
			}

            // Unlike the old format, an empty LOCAL_FOLDER is kept empty here, with no default.
            m_localFolderPath = localCfgParser.GetData("GENERAL_SETTINGS", "LOCAL_FOLDER");

			string tmp = localCfgParser.GetData("GENERAL_SETTINGS","DEBUG_MODE");
			// Only the exact text "1" turns debug mode on.
			if (tmp == "1")	m_DebugMode = true; else m_DebugMode = false;

		    if (!OsUtils.TryParse(localCfgParser.GetData("GENERAL_SETTINGS", "CHECK_EACH_X_SEC"), out this.m_checkTimer))
		        this.m_checkTimer = 5000;
		    else
		        this.m_checkTimer = this.m_checkTimer * 1000;

			m_Lang = localCfgParser.GetData("GENERAL_SETTINGS","LANG");
			if (m_Lang == string.Empty)
				m_Lang = "English";

			// DOWNLOADER is taken as is and may end up empty.
			m_downloader = localCfgParser.GetData("GENERAL_SETTINGS","DOWNLOADER");

			CopyToCommonConfig(commonConfig);

			return true;
		}

		/// <summary>
		/// A null commonConfig skips the copy, so callers may pass null to only load this object.
		/// </summary>
		private void CopyToCommonConfig( CommonConfigData commonConfig )
		{
			if (commonConfig != null)
			{
				commonConfig.FtpAddress		= m_FTPSettings.FTPHost;
				commonConfig.FtpPort		= m_FTPSettings.FTPPort;
				commonConfig.FtpUser		= m_FTPSettings.FTPUserName;
				commonConfig.FtpPwd			= m_FTPSettings.FTPPassword;
				commonConfig.FtpOrdersDir	= m_FTPSettings.FTPWorkDir;
				commonConfig.FtpUseRelativePath = m_FTPSettings.FTPUseRelativePath;
				commonConfig.Lang			= m_Lang;
			}
		}

		/// <summary>
		/// Members are first overwritten from commonConfig when it is given, so those values are
		/// the ones written. The file is created if it is missing.
		/// </summary>
		public bool WriteLocalConfig( CommonConfigData commonConfig )
		{
			CfgFileParser localCfgParser = new CfgFileParser( );
			if ( !localCfgParser.OpenFile(m_fileName, FileMode.OpenOrCreate) )
			{
				m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
				return false;
			}

			if (commonConfig != null)
			{
				m_FTPSettings.FTPHost			= commonConfig.FtpAddress;
				// In the default unchecked context, a port above 65535 wraps, e.g. 70000 becomes
				// 4464.
				m_FTPSettings.FTPPort			= (UInt16) commonConfig.FtpPort;
				m_FTPSettings.FTPUserName		= commonConfig.FtpUser;
				m_FTPSettings.FTPPassword		= commonConfig.FtpPwd;
				m_FTPSettings.FTPWorkDir		= commonConfig.FtpOrdersDir;
				m_FTPSettings.FTPUseRelativePath = commonConfig.FtpUseRelativePath;
				m_Lang							= commonConfig.Lang;
			}

			// ClearData comes before every SetData call and before SetToFile, so it cannot remove
			// the values written below.
			localCfgParser.ClearData();

			if (!m_DebugMode)	localCfgParser.SetData("GENERAL_SETTINGS","DEBUG_MODE","0");
			else				localCfgParser.SetData("GENERAL_SETTINGS","DEBUG_MODE","1");

			localCfgParser.SetData("GENERAL_SETTINGS","LOCAL_FOLDER", m_localFolderPath);
			// Integer division back to seconds, e.g. 5500 ms is written as "5".
			localCfgParser.SetData("GENERAL_SETTINGS","CHECK_EACH_X_SEC", (m_checkTimer/1000).ToString());
			localCfgParser.SetData("GENERAL_SETTINGS","LANG", m_Lang);
			localCfgParser.SetData("GENERAL_SETTINGS","DOWNLOADER", m_downloader);

			// On failure SaveData is never reached, so nothing is saved.
			if (!m_FTPSettings.SetToFile(localCfgParser, false))
			{
				m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
				return false;
			}

			localCfgParser.SaveData();
			return true;
		}

		/// <summary>
		/// Holds the last error text; it is not cleared after a success.
		/// </summary>
		public string GetLastError( )
		{
			return m_lastMessage;
		}
	}

}
