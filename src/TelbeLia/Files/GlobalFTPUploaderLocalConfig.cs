/*
 * Keeps the FTP uploader's local settings in memory and moves them to and from an INI-style file
 * through a CfgFileParser. General settings are plain fields stored as keys of the
 * GENERAL_SETTINGS section. The FTP connection values live in an FTPSettings object, which the
 * properties read and write directly and which loads and stores its own keys through the same
 * parser. Callers read or write the file and then call ValidateConfig, and any failing step leaves
 * a message for GetLastError. A static, lazily created instance gives the program one shared
 * configuration.
 */
using System;
using System.IO;


namespace TelbeLia.Files
{
    public class GlobalFTPUploaderLocalConfig
    {
        /// <summary>
        /// Pairs public fields for the general settings with properties that forward each FTP value
        /// to the private FTPSettings instance, so a write through a property changes what
        /// WriteLocalConfig saves and what GetFTPSettings copies.
        /// </summary>
        public class FTPUploaderLocalConfig
        {
            public int NumOfThreads
            {
                get
                {
                    return m_FTPSettings.NumOfThreads;
                }
                set
                {
                    m_FTPSettings.NumOfThreads = value;
                }
            }

            public int UploadTimeout
            {
                get
                {
                    return m_FTPSettings.TransferTimeout;
                }
                set
                {
                    m_FTPSettings.TransferTimeout = value;
                }
            }

            public int UploadTimeoutNotify
            {
                get
                {
                    return m_FTPSettings.NotifyInterval;
                }
                set
                {
                    m_FTPSettings.NotifyInterval = value;
                }
            }

            public string FTPHostName
            {
                get
                {
                    return m_FTPSettings.FTPHost;
                }
                set
                {
                    m_FTPSettings.FTPHost = value;
                }
            }

            public string FTPUserName
            {
                get
                {
                    return m_FTPSettings.FTPUserName;
                }
                set
                {
                    m_FTPSettings.FTPUserName = value;
                }
            }

            public string FTPPassword
            {
                get
                {
                    return m_FTPSettings.FTPPassword;
                }
                set
                {
                    m_FTPSettings.FTPPassword = value;
                }
            }

            public string FTPWorkingDir
            {
                get
                {
                    // Leading and trailing slashes are stripped only on read, and the setter
                    // stores the raw value; a stored "/upload/albums/" comes back as
                    // "upload/albums".
                    return m_FTPSettings.FTPWorkDir.Trim('/');
                }
                set
                {
                    m_FTPSettings.FTPWorkDir = value;
                }
            }

            public bool FTPUseRelativePath
            {
                get
                {
                    return m_FTPSettings.FTPUseRelativePath;
                }
                set
                {
                    m_FTPSettings.FTPUseRelativePath = value;
                }
            }

            public TelbeLia.Utilities.FTPSettings.ConnectionMode FTPConnectMode
            {
                get
                {
                    // Any stored mode other than Active is reported as Passive, and the setter
                    // maps the same way, so only these two values pass through this property.
                    if (m_FTPSettings.FTPConnectionMode == TelbeLia.Utilities.FTPSettings.ConnectionMode.Active)
                        return TelbeLia.Utilities.FTPSettings.ConnectionMode.Active;
                    else
                        return TelbeLia.Utilities.FTPSettings.ConnectionMode.Passive;
                }
                set
                {
                    if (value == TelbeLia.Utilities.FTPSettings.ConnectionMode.Active)
                        m_FTPSettings.FTPConnectionMode = TelbeLia.Utilities.FTPSettings.ConnectionMode.Active;
                    else
                        m_FTPSettings.FTPConnectionMode = TelbeLia.Utilities.FTPSettings.ConnectionMode.Passive;
                }
            }

            public int FTPPort
            {
                get
                {
                    return m_FTPSettings.FTPPort;
                }
                set
                {
                    m_FTPSettings.FTPPort = value;
                }
            }

            public bool FTPUseOSPorts
            {
                get
                {
                    return m_FTPSettings.FTPUseOSPorts;
                }
                set
                {
                    m_FTPSettings.FTPUseOSPorts = value;
                }
            }

            public int FTPLowPort
            {
                get
                {
                    return m_FTPSettings.FTPActiveConnectionLowPort;
                }
                set
                {
                    m_FTPSettings.FTPActiveConnectionLowPort = value;
                }
            }

            public int FTPHighPort
            {
                get
                {
                    return m_FTPSettings.FTPActiveConnectionHighPort;
                }
                set
                {
                    m_FTPSettings.FTPActiveConnectionHighPort = value;
                }
            }

            /// <summary>
            /// File path used by every read and write on this object, set by the constructor.
            /// </summary>
            protected string m_fileName = string.Empty;
            /// <summary>
            /// One parser instance serves both ReadLocalConfig and WriteLocalConfig; each opens the
            /// file on it, works, and closes it.
            /// </summary>
            protected CfgFileParser localCfgParser = new CfgFileParser();
            /// <summary>
            /// Holds the text of the latest failure and is not cleared on success, so GetLastError
            /// can return a message from an earlier call.
            /// </summary>
            protected string m_lastMessage = string.Empty;
            /// <summary>
            /// These defaults hold until ReadLocalConfig replaces them with values from the file.
            /// </summary>
            public int DebugLevel = 1;
            public string Language = "English";

            public string OrderQuePath = "FTP_Process";
            public string InputQuePath = "FTP_Input";

            /// <summary>
            /// The two notify flags are stored as separate keys and are not checked against each
            /// other, so both can be true at once.
            /// </summary>
            public bool AllwaysShowNotifyWindow = true;
            public bool NeverShowNotifyWindow = false;

            public string DefaultOrderPath = @"C:\MPR500_Orders\MPR500_Albums";

            private TelbeLia.Utilities.FTPSettings m_FTPSettings = new TelbeLia.Utilities.FTPSettings();

            public FTPUploaderLocalConfig(string fileName)
            {
                m_fileName = fileName;
            }

            /// <summary>
            /// Opens with OpenOrCreate, so a missing file is created. The parser's data is cleared
            /// first so that keys not written here are not carried over. The general keys are then
            /// set, FTPSettings adds its own through SetToFile, and the file is closed only after
            /// every step has succeeded.
            /// </summary>
            public bool WriteLocalConfig()
            {
                if (!localCfgParser.OpenFile(m_fileName, FileMode.OpenOrCreate))
                {
                    m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                    return false;
                }
                localCfgParser.ClearData();//clear all data
                localCfgParser.SetData("GENERAL_SETTINGS", "DEBUG_LEVEL", DebugLevel.ToString());
                localCfgParser.SetData("GENERAL_SETTINGS", "LANG", Language);
                localCfgParser.SetData("GENERAL_SETTINGS", "FTP_PROCESS_PATH", OrderQuePath);
                localCfgParser.SetData("GENERAL_SETTINGS", "FTP_INPUT_PATH", InputQuePath); 
                localCfgParser.SetData("GENERAL_SETTINGS", "DEFAULT_ORDER_PATH", DefaultOrderPath);
                // Both flags are written as "1" or "0", the forms ReadLocalConfig tests for.
                localCfgParser.SetData("GENERAL_SETTINGS", "NEVER_SHOW_NOTIFY", NeverShowNotifyWindow ? "1" : "0");
                if (AllwaysShowNotifyWindow)
                    localCfgParser.SetData("GENERAL_SETTINGS", "ALLWAYS_SHOW_NOTIFY", "1");
                else
                    localCfgParser.SetData("GENERAL_SETTINGS", "ALLWAYS_SHOW_NOTIFY", "0");

                if (!m_FTPSettings.SetToFile(localCfgParser, true))
                {
                    m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                    return false;
                }

                localCfgParser.CloseFile();

                return true;
            }

            /// <summary>
            /// Uses FileMode.Open, so a missing file fails instead of being created. General keys
            /// are read first, then FTPSettings reads its own through GetFromFile, and the file is
            /// closed only when both succeed.
            /// </summary>
            public bool ReadLocalConfig()
            {
                if (!localCfgParser.OpenFile(m_fileName, FileMode.Open))
                {
                    m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                    return false;
                }
                string m_debClevel = localCfgParser.GetData("GENERAL_SETTINGS", "DEBUG_LEVEL");
                int m_debugLevel = 1;
                // A missing or non-numeric DEBUG_LEVEL falls back to 1: "3" gives 3, "high" gives
                // 1.
                if (int.TryParse(m_debClevel, out m_debugLevel))
                {
                    DebugLevel = m_debugLevel;
                }
                else
                {
                    DebugLevel = 1;
                }

                Language = localCfgParser.GetData("GENERAL_SETTINGS", "LANG");
                OrderQuePath = localCfgParser.GetData("GENERAL_SETTINGS", "FTP_PROCESS_PATH");
                InputQuePath = localCfgParser.GetData("GENERAL_SETTINGS", "FTP_INPUT_PATH");
                DefaultOrderPath = localCfgParser.GetData("GENERAL_SETTINGS", "DEFAULT_ORDER_PATH");

                string m_showNotifyWind = localCfgParser.GetData("GENERAL_SETTINGS", "ALLWAYS_SHOW_NOTIFY");
                // Only an exact "0" turns the flag off; an absent key or any other text leaves it
                // on.
                if (m_showNotifyWind == "0")
                    AllwaysShowNotifyWindow = false;
                else
                    AllwaysShowNotifyWindow = true;
                string m_neverShowNotifyWind = localCfgParser.GetData("GENERAL_SETTINGS", "NEVER_SHOW_NOTIFY");
                // An absent or empty NEVER_SHOW_NOTIFY is derived as the opposite of
                // ALLWAYS_SHOW_NOTIFY; an always flag of true yields "0", so never-show becomes
                // false.
                if (string.IsNullOrEmpty(m_neverShowNotifyWind))
                {
                    m_neverShowNotifyWind = AllwaysShowNotifyWindow ? "0" : "1";
                }
                if (m_neverShowNotifyWind == "1")
                {
                    NeverShowNotifyWindow = true;
                }
                else
                {
                    NeverShowNotifyWindow = false;
                }

                if (!m_FTPSettings.GetFromFile(localCfgParser, true))
                {
                    m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                    return false;
                }

                localCfgParser.CloseFile();

                return true;
            }

            /// <summary>
            /// Checks the values in memory: both queue paths must be non-empty, and then
            /// FTPSettings.ValidateConfig must pass. The first failing check sets the message and
            /// returns false.
            /// </summary>
            public bool ValidateConfig()
            {
                if (OrderQuePath == string.Empty)
                {
                    m_lastMessage = "Error : " + m_fileName + " - can't find FTP_PROCESS_PATH";
                    return false;
                }
                if (InputQuePath == string.Empty)
                {
                    m_lastMessage = "Error : " + m_fileName + " - can't find FTP_INPUT_PATH";
                    return false;
                }

                if (!m_FTPSettings.ValidateConfig())
                {
                    m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                    return false;
                }
                return true;
            }

            public string GetLastError()
            {
                return m_lastMessage;
            }

            /// <summary>
            /// Returns a new FTPSettings built from the held one, so the caller gets a separate
            /// object from the one the properties update.
            /// </summary>
            public TelbeLia.Utilities.FTPSettings GetFTPSettings()
            {
                return new TelbeLia.Utilities.FTPSettings(m_FTPSettings);
            }


        }
        
        /// <summary>
        /// Set this before the first use of Config, because the shared instance takes the name
        /// once, when it is created.
        /// </summary>
        private static string m_FTPConfigFile = "FtpConfig.ini";
        private static FTPUploaderLocalConfig m_Config = null;

        public static string FTPConfigFile
        {
            get { return GlobalFTPUploaderLocalConfig.m_FTPConfigFile; }
            set { GlobalFTPUploaderLocalConfig.m_FTPConfigFile = value; }
        }

        /// <summary>
        /// Creates the shared instance on first access with the current FTPConfigFile and returns
        /// that same object afterwards. Creating it does not read the file, so callers still call
        /// ReadLocalConfig.
        /// </summary>
        public static FTPUploaderLocalConfig Config
        {
            get
            {
                if (m_Config == null)
                {
                    m_Config = new FTPUploaderLocalConfig(GlobalFTPUploaderLocalConfig.m_FTPConfigFile);
                }
                return m_Config;
            }
        }
    }
}
