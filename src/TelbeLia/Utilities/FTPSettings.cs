/*
 * Holds FTP connection and transfer settings and saves them to, or loads them from, the
 * "FTP_SETTINGS" section of a CfgFileParser. Most numeric, enum and boolean settings have a string
 * twin property, and the file methods go through these twins. On reading, each string setter
 * parses its text and falls back to a static default when parsing fails. The file methods and
 * ValidateConfig report failure by returning false and storing a message in m_lastMessage, which
 * GetLastError returns.
 */
using System;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class FTPSettings
    {
        private string m_lastMessage = string.Empty;
        private bool m_FTPUseRelativePath = false;

        public FTPSettings() { }

        /// <summary>
        /// Copies every setting through the public setters, so the copy is normalised again. A work
        /// dir that was never set copies as "/" rather than empty, because the FTPWorkDir setter
        /// appends a slash. m_lastMessage is not copied.
        /// </summary>
        public FTPSettings(FTPSettings OriginalFTPSettings)
        {
            this.FTPHost = OriginalFTPSettings.FTPHost;
            this.FTPUserName = OriginalFTPSettings.FTPUserName;
            this.FTPPassword = OriginalFTPSettings.FTPPassword;
            this.FTPWorkDir = OriginalFTPSettings.FTPWorkDir;
            this.FTPPort = OriginalFTPSettings.FTPPort;
            this.FTPConnectionMode = OriginalFTPSettings.FTPConnectionMode;
            this.FTPUseOSPorts = OriginalFTPSettings.FTPUseOSPorts;
            this.FTPActiveConnectionLowPort = OriginalFTPSettings.FTPActiveConnectionLowPort;
            this.FTPActiveConnectionHighPort = OriginalFTPSettings.FTPActiveConnectionHighPort;

            this.TransferTimeout = OriginalFTPSettings.TransferTimeout;
            this.RestartInterval = OriginalFTPSettings.RestartInterval;
            this.NotifyInterval = OriginalFTPSettings.NotifyInterval;
            this.NumOfThreads = OriginalFTPSettings.NumOfThreads;

            this.FTPUseRelativePath = OriginalFTPSettings.FTPUseRelativePath;
        }

        /// <summary>
        /// Returns false with a message, and writes nothing, when the parser has no loaded file.
        /// Integers are written as decimal text and booleans as "1" or "0".
        /// </summary>
        public bool SetToFile(CfgFileParser FileToWrite, bool UsePwdEncryption)
        {
            if (!FileToWrite.IsFileLoaded)
            {
                m_lastMessage = "Error Opening File";
                return false;
            }
            FileToWrite.SetData("FTP_SETTINGS", "THREADNUM", this.NumOfThreadsStr);
            FileToWrite.SetData("FTP_SETTINGS", "TRANSFER_RESTART_INTERVAL", this.RestartIntervalStr);
            FileToWrite.SetData("FTP_SETTINGS", "TRANSFER_TIMEOUT", this.TransferTimeoutStr);
            FileToWrite.SetData("FTP_SETTINGS", "TRANSFER_TIMEOUT_NOTIFY", this.NotifyIntervalStr);
            FileToWrite.SetData("FTP_SETTINGS", "HOST", FTPHost);
            FileToWrite.SetData("FTP_SETTINGS", "USER", FTPUserName);
            // The password must later be read with the same UsePwdEncryption flag. Otherwise
            // FTPPasswordStr and FTPPassword disagree about whether the stored text went through
            // HandleProtectedPwd.
            if (UsePwdEncryption)
                FileToWrite.SetData("FTP_SETTINGS", "PASS", this.FTPPasswordStr);
            else
                FileToWrite.SetData("FTP_SETTINGS", "PASS", FTPPassword);
            FileToWrite.SetData("FTP_SETTINGS", "WORKINGDIR", FTPWorkDir);
            FileToWrite.SetData("FTP_SETTINGS", "PORT", FTPPortStr);
            FileToWrite.SetData("FTP_SETTINGS", "CONNECTION_MODE", FTPConnectionModeStr);
            FileToWrite.SetData("FTP_SETTINGS", "USE_OS_PORTS", FTPUseOSPortsStr);
            FileToWrite.SetData("FTP_SETTINGS", "LOW_PORT", this.FTPActiveConnectionLowPortStr);
            FileToWrite.SetData("FTP_SETTINGS", "HIGH_PORT", this.FTPActiveConnectionHighPortStr);
            FileToWrite.SetData("FTP_SETTINGS", "USE_RELATIVE_PATH", this.FTPUseRelativePath ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Applies stored values over the current ones. THREADNUM and TRANSFER_TIMEOUT are applied
        /// only when non-empty, so a missing key keeps the current value. Every other key is
        /// assigned unconditionally, so a missing numeric key takes its default through the string
        /// setter's parse fallback.
        /// </summary>
        public bool GetFromFile(CfgFileParser FileToRead, bool UsePwdEncryption)
        {
            if (!FileToRead.IsFileLoaded)
            {
                m_lastMessage = "Error Opening File";
                return false;
            }
            string FieldVal;
            FieldVal = FileToRead.GetData("FTP_SETTINGS", "THREADNUM");
            if (!string.IsNullOrEmpty(FieldVal))
                this.NumOfThreadsStr = FieldVal;

            FieldVal = FileToRead.GetData("FTP_SETTINGS", "TRANSFER_TIMEOUT");
            if (!string.IsNullOrEmpty(FieldVal))
                this.TransferTimeoutStr = FieldVal;

            NotifyIntervalStr = FileToRead.GetData("FTP_SETTINGS", "TRANSFER_TIMEOUT_NOTIFY");
            RestartIntervalStr = FileToRead.GetData("FTP_SETTINGS", "TRANSFER_RESTART_INTERVAL");
            FTPHost = FileToRead.GetData("FTP_SETTINGS", "HOST");
            FTPUserName = FileToRead.GetData("FTP_SETTINGS", "USER");
            if (UsePwdEncryption)
                FTPPasswordStr = FileToRead.GetData("FTP_SETTINGS", "PASS");
            else
                FTPPassword = FileToRead.GetData("FTP_SETTINGS", "PASS");
            FTPWorkDir = FileToRead.GetData("FTP_SETTINGS", "WORKINGDIR");
            FTPConnectionModeStr = FileToRead.GetData("FTP_SETTINGS", "CONNECTION_MODE");
            FTPPortStr = FileToRead.GetData("FTP_SETTINGS", "PORT");
            // Any text other than "0" turns the flag on, so a missing USE_OS_PORTS key yields
            // true.
            FTPUseOSPortsStr = FileToRead.GetData("FTP_SETTINGS", "USE_OS_PORTS");
            FTPActiveConnectionLowPortStr = FileToRead.GetData("FTP_SETTINGS", "LOW_PORT");
            FTPActiveConnectionHighPortStr = FileToRead.GetData("FTP_SETTINGS", "HIGH_PORT");
            // Only the exact text "1" enables relative paths. A missing or other value disables
            // them.
            this.FTPUseRelativePath = FileToRead.GetData("FTP_SETTINGS", "USE_RELATIVE_PATH") == "1" ? true : false;

            return true;
        }
        /// <summary>
        /// Checks only that FTPHost is not equal to the empty string. No other setting is checked.
        /// </summary>
        public bool ValidateConfig()
        {
            if (this.FTPHost == string.Empty)
            {
                m_lastMessage = "can't find HOST";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the message from the most recent failure. Success never clears it, so it can be
        /// left over from an earlier call.
        /// </summary>
        public string GetLastError() { return m_lastMessage; }

        public bool FTPUseRelativePath { get { return this.m_FTPUseRelativePath; } set { this.m_FTPUseRelativePath = value; } }

        public string FTPHost { get { return _FTPHost; } set { _FTPHost = value; } }
        public string FTPUserName { get { return _FTPUserName; } set { _FTPUserName = value; } }
        public string FTPPassword { get { return _FTPPassword; } set { _FTPPassword = value; } }
        /// <summary>
        /// Shares the backing field with FTPPassword. The getter passes the stored value to
        /// HandleProtectedPwd with true, and the setter stores the result of calling it with false.
        /// </summary>
        public string FTPPasswordStr { get { return ConfigurationBuilder.HandleProtectedPwd(_FTPPassword, true); } set { _FTPPassword = ConfigurationBuilder.HandleProtectedPwd(value, false); } }
        /// <summary>
        /// Trims every leading and trailing '/' and then appends one. For example, "/pub/data/"
        /// becomes "pub/data/", and "" or "/" becomes "/".
        /// </summary>
        public string FTPWorkDir { get { return _FTPWorkDir; } set { _FTPWorkDir = value.Trim(new char[] { '/' }) + "/"; } }
        public int FTPPort { get { return _FTPPort; } set { _FTPPort = value; } }
        /// <summary>
        /// Falls back to port 21 when the text does not parse. No range check is made.
        /// </summary>
        public string FTPPortStr { get { return _FTPPort.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _FTPPort)) _FTPPort = _DefaultFTPPort; } }
        public enum ConnectionMode { Active, Passive }
        public ConnectionMode FTPConnectionMode { get { return _FTPConnectionMode; } set { _FTPConnectionMode = value; } }
        /// <summary>
        /// Any exception raised while converting the text back to the enum leaves the mode as
        /// Passive.
        /// </summary>
        public string FTPConnectionModeStr { get { return EnumEx.ToFileString(_FTPConnectionMode); } set { try { _FTPConnectionMode = (ConnectionMode)EnumEx.FromFileString(typeof(ConnectionMode), value); } catch { _FTPConnectionMode = ConnectionMode.Passive; } } }
        public bool FTPUseOSPorts { get { return _FTPUseOSPorts; } set { _FTPUseOSPorts = value; } }
        /// <summary>
        /// The getter yields "1" or "0" via Convert.ToInt16. The setter treats everything except
        /// exactly "0" as true.
        /// </summary>
        public string FTPUseOSPortsStr { get { return Convert.ToInt16(_FTPUseOSPorts).ToString(); } set { if (value == "0") _FTPUseOSPorts = false; else _FTPUseOSPorts = true; } }
        public int FTPActiveConnectionLowPort { get { return _FTPActiveConnectionLowPort; } set { _FTPActiveConnectionLowPort = value; } }
        /// <summary>
        /// Falls back to 5000 for the low port and 6000 for the high port. The code does not check
        /// that the low port is at or below the high port.
        /// </summary>
        public string FTPActiveConnectionLowPortStr { get { return _FTPActiveConnectionLowPort.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _FTPActiveConnectionLowPort)) _FTPActiveConnectionLowPort = _DefaultFTPActiveConnectionLowPort; } }
        public int FTPActiveConnectionHighPort { get { return _FTPActiveConnectionHighPort; } set { _FTPActiveConnectionHighPort = value; } }
        public string FTPActiveConnectionHighPortStr { get { return _FTPActiveConnectionHighPort.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _FTPActiveConnectionHighPort)) _FTPActiveConnectionHighPort = _DefaultFTPActiveConnectionHighPort; } }

        public int RestartInterval { get { return _RestartInterval; } set { _RestartInterval = value; } }
        /// <summary>
        /// Unparsable text gives the default of 15, and TransferTimeoutStr and NotifyIntervalStr
        /// below fall back to 45 and 180 in the same way.
        /// </summary>
        public string RestartIntervalStr { get { return _RestartInterval.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _RestartInterval)) _RestartInterval = _DefaultRestartInterval; } }
        public int TransferTimeout { get { return _TransferTimeout; } set { _TransferTimeout = value; } }
        public string TransferTimeoutStr { get { return _TransferTimeout.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _TransferTimeout)) _TransferTimeout = _DefaultTransferTimeout; } }
        public int NotifyInterval { get { return _NotifyInterval; } set { _NotifyInterval = value; } }
        public string NotifyIntervalStr { get { return _NotifyInterval.ToString(); } set { if (!CrossPlatform.OsUtils.TryParse(value, out _NotifyInterval)) _NotifyInterval = _DefaultNotifyInterval; } }
        /// <summary>
        /// Clamps the thread count to the range 1 to 5, so 8 is stored as 5 and 0 or a negative
        /// number as 1.
        /// </summary>
        public int NumOfThreads
        {
            get { return _NumOfThreads; }
            set
            {
                _NumOfThreads = value;
                if (_NumOfThreads > 5)
                    _NumOfThreads = 5;
                if (_NumOfThreads < 1)
                    _NumOfThreads = 1;
            }
        }
        public string NumOfThreadsStr
        {
            get { return _NumOfThreads.ToString(); }
            set
            {
                // Text that fails to parse becomes the default of 2. The value is then passed
                // through NumOfThreads, so it is clamped: "9" ends up as 5.
                int numOfThreads = _DefaultNumOfThreads;
                if (!CrossPlatform.OsUtils.TryParse(value, out numOfThreads))
                    numOfThreads = _DefaultNumOfThreads;
                this.NumOfThreads = numOfThreads;
            }
        }

        private string _FTPHost = string.Empty;
        private string _FTPUserName = string.Empty;
        private string _FTPPassword = string.Empty;
        private string _FTPWorkDir = string.Empty;
        /// <summary>
        /// The static defaults seed the instance fields below and serve as the fallbacks in the
        /// string setters.
        /// </summary>
        private static int _DefaultFTPPort = 21;
        private int _FTPPort = _DefaultFTPPort;
        private ConnectionMode _FTPConnectionMode = ConnectionMode.Passive;
        private bool _FTPUseOSPorts = true;
        /// <summary>
        /// The ushort default widens implicitly into the int port field.
        /// </summary>
        private static ushort _DefaultFTPActiveConnectionLowPort = 5000;
        private int _FTPActiveConnectionLowPort = _DefaultFTPActiveConnectionLowPort;
        private static int _DefaultFTPActiveConnectionHighPort = 6000;
        private int _FTPActiveConnectionHighPort = _DefaultFTPActiveConnectionHighPort;

        private static int _DefaultRestartInterval = 15;
        private int _RestartInterval = _DefaultRestartInterval;
        private static int _DefaultTransferTimeout = 45;
        private int _TransferTimeout = _DefaultTransferTimeout;
        private static int _DefaultNotifyInterval = _DefaultTransferTimeout * 4;
        private int _NotifyInterval = _DefaultNotifyInterval;
        private static int _DefaultNumOfThreads = 2;
        private int _NumOfThreads = _DefaultNumOfThreads;
    }
}
