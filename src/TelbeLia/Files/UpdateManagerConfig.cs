/*
 * UpdateManagerConfig loads and saves an INI-style settings file through CfgFileParser. The file
 * holds a general group with a local temp directory, FTP settings read and written by FTPSettings,
 * and a CURRENT_VERSION group that maps application ids to versions. ReadLocalConfig fills the
 * in-memory state, AddAppId edits it and WriteLocalConfig saves it; the static UpdateIniFile runs
 * that sequence for a single id. Failures return false and leave a message for GetLastError
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Files
{
    public class UpdateManagerConfig
    {
        public static string STR_UPDATE_SETTINGS_FILE_NAME { get { return "UpdateManager.ini"; } }
        public static string STR_CURRENT_VERSION_GROUP { get { return "CURRENT_VERSION"; } }
        public static string STR_GENERAL_SETTINGS_GROUP { get { return "GENERAL_SETTINGS"; } }
        public static string STR_LOCAL_TMP_DIR { get { return "LOCALTMPDIR"; } }
        public static string STR_DEFAULT_LOCAL_TMP_DIR { get { return "C:\\temp"; } }        

        protected string m_fileName = string.Empty;
        /// <summary>
        /// Parallel lists: the version at index i belongs to the id at index i. AddAppId and
        /// ReadLocalConfig add to both together.
        /// </summary>
        protected List<string> m_AppIdList = new List<string>();
        protected List<string> m_AppVersionList = new List<string>();

        /// <summary>
        /// A single parser instance is reused; each read or write opens the file and closes it
        /// again.
        /// </summary>
        protected CfgFileParser localCfgParser = new CfgFileParser();

        protected string m_lastMessage = string.Empty;

        private string m_UpdateTmpDir = STR_DEFAULT_LOCAL_TMP_DIR;

        private FTPSettings m_FTPSettings = new FTPSettings();

        public string IniFileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        public string UpdateTmpDir { get { return m_UpdateTmpDir; } }

        /// <summary>
        /// Hands out a copy, so a caller's changes take effect only through SetFTPSettings, which
        /// also stores a copy.
        /// </summary>
        public FTPSettings GetFTPSettings()
        {
            return new FTPSettings(m_FTPSettings);
        }
        public void SetFTPSettings(FTPSettings settings)
        {
            m_FTPSettings = new FTPSettings(settings);
        }

        public UpdateManagerConfig()
        {
            m_fileName = STR_UPDATE_SETTINGS_FILE_NAME;
        }
        public UpdateManagerConfig(string fileName)
        {
            m_fileName = fileName;
        }
        
        /// <summary>
        /// An empty id or version returns false before the file is touched. The path is the
        /// directory with any trailing separator trimmed, then combined with the file name:
        /// "C:\App\" gives "C:\App\UpdateManager.ini". The read result is not checked, so a missing
        /// file still gets written with defaults plus whatever was loaded. Ports are cast to
        /// ushort, so 65536 wraps to 0.
        /// </summary>
        public static bool UpdateIniFile(string IniFilePath, string UpdateId, string UpdateVersion, CommonConfigData commonData)
        {
            if (UpdateId == string.Empty || UpdateVersion == string.Empty) { return false; }
            UpdateManagerConfig UMSettings = new UpdateManagerConfig();
            UMSettings.IniFileName = Path.Combine(IniFilePath.TrimEnd(new char[] { Path.DirectorySeparatorChar }), UpdateManagerConfig.STR_UPDATE_SETTINGS_FILE_NAME);
            UMSettings.ReadLocalConfig();
            // The thread count is forced to 1 whatever the file held.
            UMSettings.m_FTPSettings.NumOfThreads = 1;
            if (commonData != null)
            {
                UMSettings.m_FTPSettings.FTPWorkDir = commonData.FtpConfigDir;
                UMSettings.m_FTPSettings.FTPUserName = commonData.FtpUser;
                UMSettings.m_FTPSettings.FTPUseOSPorts = commonData.FtpActiveAutoPort;
                UMSettings.m_FTPSettings.FTPPort = (ushort)(commonData.FtpPort);
                UMSettings.m_FTPSettings.FTPPassword = commonData.FtpPwd;
                UMSettings.m_FTPSettings.FTPHost = commonData.FtpAddress;
                UMSettings.m_FTPSettings.FTPConnectionMode = commonData.FtpActiveMode ? FTPSettings.ConnectionMode.Active : FTPSettings.ConnectionMode.Passive;
                UMSettings.m_FTPSettings.FTPActiveConnectionLowPort = (ushort)(commonData.FtpActiveLowPort);
                UMSettings.m_FTPSettings.FTPActiveConnectionHighPort = (ushort)(commonData.FtpActiveHighPort);
                UMSettings.m_FTPSettings.FTPUseRelativePath = commonData.FtpUseRelativePath;
            }
            UMSettings.AddAppId(UpdateId, UpdateVersion);
            return UMSettings.WriteLocalConfig();
        }
        public bool WriteLocalConfig()
        {
            // OpenOrCreate creates the file when it is absent.
            if (localCfgParser.OpenFile(m_fileName, FileMode.OpenOrCreate) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                return false;
            }

            localCfgParser.SetData(STR_GENERAL_SETTINGS_GROUP, STR_LOCAL_TMP_DIR, m_UpdateTmpDir);

            m_FTPSettings.SetToFile(localCfgParser, true);

            for (int i = 0; i < m_AppIdList.Count; i++)
            {
                // Pairs with an empty id, or a null or empty version, are skipped and not written.
                if (m_AppIdList[i] != string.Empty && m_AppVersionList[i] != null && m_AppVersionList[i] != string.Empty)
                    localCfgParser.SetData(STR_CURRENT_VERSION_GROUP, m_AppIdList[i], m_AppVersionList[i]);
            }
                      
            // The data is saved before the file is closed.
            localCfgParser.SaveData();
            localCfgParser.CloseFile();

            return true;
        }
        public bool ReadLocalConfig()
        {
            // Open mode, unlike the write, fails when the file does not exist.
            if (localCfgParser.OpenFile(m_fileName, FileMode.Open) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - the file is either missing or in use";
                return false;
            }
            
            m_UpdateTmpDir = localCfgParser.GetData(STR_GENERAL_SETTINGS_GROUP, STR_LOCAL_TMP_DIR);
            if (UpdateTmpDir == string.Empty) m_UpdateTmpDir = STR_DEFAULT_LOCAL_TMP_DIR;
            
            // On this failure the id and version lists still hold their earlier contents, because
            // they are cleared only after the FTP settings load.
            if (m_FTPSettings.GetFromFile(localCfgParser, true) == false)
            {
                m_lastMessage = "Error : " + m_fileName + " - " + m_FTPSettings.GetLastError();
                localCfgParser.CloseFile();
                return false;
            }

            List<CfgFileData> VersionList = localCfgParser.GetData(STR_CURRENT_VERSION_GROUP);
            m_AppIdList.Clear();
            m_AppVersionList.Clear();
            if (VersionList != null)
            {
                for (int i = 0; i < VersionList.Count; i++)
                {
                    if (VersionList[i] != null)
                    {
                        m_AppIdList.Add(VersionList[i].Name);
                        m_AppVersionList.Add(VersionList[i].Data);
                    }
                }
            }

            localCfgParser.CloseFile();

            return true;
        }
        public void AddAppId(string AppId, string AppVersion)
        {
            // The lookup is an exact, case-sensitive match. A known id gets its version replaced,
            // and a new id is appended to both lists.
            int index = m_AppIdList.IndexOf(AppId);
            if (index == -1)
            {
                m_AppIdList.Add(AppId);
                m_AppVersionList.Add(AppVersion);
            }
            else
            {
                m_AppVersionList[index] = AppVersion;
            }
        }
        /// <summary>
        /// Unknown ids give an empty string.
        /// </summary>
        public string GetVersion(string AppId)
        {
            int index = m_AppIdList.IndexOf(AppId);
            if (index != -1)
                if (index < m_AppVersionList.Count) return m_AppVersionList[index];
            return string.Empty;
        }
        public bool ValidateConfig()
        {
            // Fails when there are no ids or when the two lists differ in length.
            if (m_AppIdList.Count == 0 | (m_AppIdList.Count != m_AppVersionList.Count))
            {
                m_lastMessage = "Error : No valid Application Update version found";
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
    }
}
