/*
 * Holds the FTP uploader's local settings: debug level, language and queue paths as public fields,
 * and connection values kept in a private FTPSettings behind pass-through properties.
 * ReadLocalConfig and WriteLocalConfig move the public fields to and from a GENERAL_SETTINGS
 * section through one CfgFileParser, then hand the same open parser to FTPSettings for its own
 * part. ValidateConfig is meant for after a read; any failing step leaves a message for
 * GetLastError.
 */
using System;
using TelbeLia.Utilities;

namespace TelbeLia.Files
{
    public class FTPUploaderLocalConfig
    {
        protected string m_fileName = string.Empty;

        /// <summary>
        /// Reused by every read and write; each call opens the file on it and closes it on every
        /// path after a successful open.
        /// </summary>
        protected CfgFileParser localCfgParser = new CfgFileParser();

        /// <summary>
        /// Never cleared on success, so GetLastError can still return the message of an earlier
        /// failed call.
        /// </summary>
        protected string m_lastMessage = string.Empty;
        /// <summary>
        /// From here through FTPHighPort no value is stored in this class; each property reads and
        /// writes m_FTPSettings.
        /// </summary>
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
        /// <summary>
        /// Maps to TransferTimeout and UploadTimeoutNotify maps to NotifyInterval; the property
        /// names differ from the stored ones.
        /// </summary>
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
            // Slashes are trimmed from both ends on read only, e.g. setting "/albums/" stores it
            // as given and the getter returns "albums".
            get { return m_FTPSettings.FTPWorkDir.Trim(new char[] { '/' }); }
            set { m_FTPSettings.FTPWorkDir = value; }
        }
        /// <summary>
        /// Both directions treat every mode other than Active as Passive.
        /// </summary>
        public FTPSettings.ConnectionMode FTPConnectMode
        {
            get
            {
                if (m_FTPSettings.FTPConnectionMode == FTPSettings.ConnectionMode.Active)
                    return FTPSettings.ConnectionMode.Active;
                else
                    return FTPSettings.ConnectionMode.Passive;
            }
            set
            {
                if (value == FTPSettings.ConnectionMode.Active)
                    m_FTPSettings.FTPConnectionMode = FTPSettings.ConnectionMode.Active;
                else
                    m_FTPSettings.FTPConnectionMode = FTPSettings.ConnectionMode.Passive;
            }
        }
        
        public int FTPPort
        {
            get { return m_FTPSettings.FTPPort; }
            set { m_FTPSettings.FTPPort = value; }
        }
        public bool FTPUseOSPorts
        {
            get { return m_FTPSettings.FTPUseOSPorts; }
            set { m_FTPSettings.FTPUseOSPorts = value; }
        }
        /// <summary>
        /// FTPLowPort and FTPHighPort map to the active-connection port range in FTPSettings.
        /// </summary>
        public int FTPLowPort
        {
            get { return m_FTPSettings.FTPActiveConnectionLowPort; }
            set { m_FTPSettings.FTPActiveConnectionLowPort = value; }
        }
        public int FTPHighPort
        {
            get { return m_FTPSettings.FTPActiveConnectionHighPort; }
            set { m_FTPSettings.FTPActiveConnectionHighPort = value; }
        }
        
        /// <summary>
        /// These defaults hold until ReadLocalConfig replaces them; DebugLevel falls back to 1 when
        /// the file's value does not parse.
        /// </summary>
        public int DebugLevel = 1;
        public string Language = "English";

        public string OrderQuePath = "FTP_Process";
        public string InputQuePath = "FTP_Input";
        public string DefaultOrderPath = "C:\\MPR500_Orders\\MPR500_Albums";

        /// <summary>
        /// Field initializers run before the constructor body, so the pass-through properties work
        /// as soon as the object exists.
        /// </summary>
        private FTPSettings m_FTPSettings = new FTPSettings();

        public FTPUploaderLocalConfig(string fileName)
        {
            m_fileName = fileName;
        }

        /// <summary>
        /// OpenOrCreate makes the file if absent; ClearData runs before any SetData, so only the
        /// values set below are left in the parser.
        /// </summary>
        public bool WriteLocalConfig()
        {
            if (localCfgParser.OpenFile(m_fileName, System.IO.FileMode.OpenOrCreate) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                return false;
            }

            localCfgParser.ClearData();
            // Stored as a decimal string, e.g. 1 becomes "1", which ReadLocalConfig parses back.
            localCfgParser.SetData("GENERAL_SETTINGS", "DEBUG_LEVEL", DebugLevel.ToString());
            localCfgParser.SetData("GENERAL_SETTINGS", "LANG", Language);
            localCfgParser.SetData("GENERAL_SETTINGS", "FTP_PROCESS_PATH", OrderQuePath);
            localCfgParser.SetData("GENERAL_SETTINGS", "FTP_INPUT_PATH", InputQuePath);
            localCfgParser.SetData("GENERAL_SETTINGS", "DEFAULT_ORDER_PATH", DefaultOrderPath);

            // On this failure the file is closed in the parser before the method returns.
            if (m_FTPSettings.SetToFile(localCfgParser, true) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                localCfgParser.CloseFile();
                return false;
            }

            localCfgParser.CloseFile();

            return true;
        }

        public bool ReadLocalConfig()
        {
            // Plain Open, so unlike writing, a missing file is not created and the method returns
            // false.
            if (localCfgParser.OpenFile(m_fileName, System.IO.FileMode.Open) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                return false;
            }

            string strCfgValue = localCfgParser.GetData("GENERAL_SETTINGS", "DEBUG_LEVEL");
            int nTempCfgValue = 1;

            // E.g. "3" sets DebugLevel to 3; "abc" or an absent key leaves DebugLevel at 1.
            if (CrossPlatform.OsUtils.TryParse(strCfgValue, out nTempCfgValue))
            {
                DebugLevel = nTempCfgValue;
            }
            else
            {
                DebugLevel = 1;
            }

            // Off Windows, Language keeps its current value, "English" unless changed in code.
            if (CrossPlatform.OsUtils.IsWin)
                Language = localCfgParser.GetData("GENERAL_SETTINGS", "LANG");
            // These three take the parser's value directly with no fallback to the field defaults,
            // unlike DebugLevel.
            OrderQuePath = localCfgParser.GetData("GENERAL_SETTINGS", "FTP_PROCESS_PATH");
            InputQuePath = localCfgParser.GetData("GENERAL_SETTINGS", "FTP_INPUT_PATH");
            DefaultOrderPath = localCfgParser.GetData("GENERAL_SETTINGS", "DEFAULT_ORDER_PATH");

            // On this failure the file is closed in the parser before the method returns.
            if (m_FTPSettings.GetFromFile(localCfgParser, true) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                localCfgParser.CloseFile();
                return false;
            }

            localCfgParser.CloseFile();

            return true;
        }

        /// <summary>
        /// Checks run in order and the first failure sets the message and returns;
        /// DefaultOrderPath, Language and DebugLevel are not checked.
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

            if (m_FTPSettings.ValidateConfig() == false)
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
        /// Returns a new FTPSettings built from the held one rather than the private field itself.
        /// </summary>
        public FTPSettings GetFTPSettings()
        {
            return new FTPSettings(m_FTPSettings);
        }
    }
}
