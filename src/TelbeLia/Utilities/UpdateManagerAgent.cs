/*
 * Finds and launches updates from an FTP listing. The listing is fetched once and cached in
 * m_fileList, and both CheckForUpdates and CheckContentUpdate scan it. File names are split on the
 * two separator characters into name, version and size tokens, and the size token must match the
 * listed size. CheckForUpdates compares the best version it finds with the installed version read
 * from the local UpdateManagerConfig, and stores the winner's file name. StartUpdating then needs
 * that stored name: it copies the update manager (optionally), closes registered helper apps,
 * builds a bracketed argument string and starts the manager process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using EnterpriseDT.Net.Ftp;

namespace TelbeLia.Utilities
{
    public class UpdateManagerAgent
    {
        /// <summary>
        /// Bare file name of the updater executable; PrepareUpdateFiles returns it unchanged when
        /// the manager is not copied, so it then resolves against the working directory.
        /// </summary>
        internal string STR_UPDATE_MANAGER_FILE_NAME
        {
            get
            {
                return "Update Manager.exe";
            }
        }
        /// <summary>
        /// Argument token naming the update file for the updater; StartUpdating fills {0} with
        /// UpdateFileName.
        /// </summary>
        internal static string STR_FILE_TO_DOWNLOAD_FORMAT
        {
            get
            {
                return "[f%:{0}]";
            }
        }
        internal static string STR_LANGUAGE_NAME_FORMAT
        {
            get
            {
                return "[l%:{0}]";
            }
        }
        /// <summary>
        /// Argument token for an application to restart or signal: {0} is a path and {1} a
        /// singleton object name, either of which may be empty.
        /// </summary>
        public static string STR_APP_REFERENCE_FORMAT
        {
            get
            {
                return "[a%:{0}|{1}]";
            }
        }
        /// <summary>
        /// Falls back to C:\Temp until GetCurrentVersionInfo has loaded m_localSettings, so call
        /// order decides which directory PrepareUpdateFiles clears and fills.
        /// </summary>
        internal string UpdateManagerPath
        {
            get
            {
                return m_localSettings == null ? "C:\\Temp" : m_localSettings.UpdateTmpDir;
            }
        }
        /// <summary>
        /// Source paths are relative to the current directory; PrepareUpdateFiles copies each one
        /// into UpdateManagerPath and gives up on the first failure.
        /// </summary>
        protected string[] FilesToCopy
        {
            get
            {
                return new string[] { STR_UPDATE_MANAGER_FILE_NAME, "edtFTPnet.dll", "TALRONORPhotoLib.dll", "UpdateManager.ini" };
            }
        }
        public string UpdateId
        {
            get
            {
                return m_UpdateId;
            }
        }
        
        /// <summary>
        /// Both separators are static and settable, so changing them affects every instance's
        /// file-name parsing in GetFileSeparatedStrings.
        /// </summary>
        public static char FTP_SEPARATOR_A { get { return m_ftp_separator_a; } set{ m_ftp_separator_a = value; } }
        public static char FTP_SEPARATOR_B { get { return m_ftp_separator_b; } set { m_ftp_separator_b = value; } }

        private static char m_ftp_separator_a = '_';
        private static char m_ftp_separator_b = '#';

        /// <summary>
        /// These four lists are parallel and index-aligned; SetProgramsToClose appends to all of
        /// them together, and PrepareAditionalApps reads the same index from each.
        /// </summary>
        private List<string> m_AdditionalApps = new List<string>();
        private List<string> m_AdditionalAppsSingleton = new List<string>();
        private List<bool> m_AdditionalAppsAutoStart = new List<bool>();
        private List<bool> m_AdditionalAppsAutoClose = new List<bool>();

        /// <summary>
        /// Created and read lazily by GetCurrentVersionInfo, then kept for the rest of the agent's
        /// life.
        /// </summary>
        private TelbeLia.Files.UpdateManagerConfig m_localSettings = null;
        internal bool m_MainAppAutoClose = false;
        internal bool m_MainAppAutoStart = false;

        /// <summary>
        /// When false, the updater runs in place under its bare name; when true, PrepareUpdateFiles
        /// first copies it and its dependencies to UpdateManagerPath.
        /// </summary>
        internal bool m_CopyManager = false;
        private string m_UpdateId = String.Empty;

        /// <summary>
        /// Parses m_currentVersion and gives -1 for any non-numeric text; the initial "0" gives 0,
        /// so any positive listed version counts as newer.
        /// </summary>
        private long CurrentVersion
        {
            get
            {
                long val = -1;
                try
                {
                    val = Int64.Parse(m_currentVersion);
                }
                catch (Exception ex)
                {
                    string x = ex.Message;
                    return -1;
                }

                return val;
            }
        }
        public string CurrentVersionStr
        {
            get
            {
                return m_currentVersion;
            }
        }
        public DateTime CurrentVersionDate
        {
            get
            {
                return ToVersionDate(m_currentVersion);
            }
        }
        /// <summary>
        /// Produces a 12-digit DDMMYYHHmmss string, e.g. 15 Mar 2024 10:30:00 gives "150324103000";
        /// GetPriceId reads this layout back.
        /// </summary>
        public static string FromOldVersionDate(DateTime VersionDate)
        {
            string Version = "0000";
            try
            {
                // ToString("00").Substring(2) keeps the last two digits of a four-digit year, e.g.
                // "2024" becomes "24".
                Version = VersionDate.Day.ToString("00") + VersionDate.Month.ToString("00") + VersionDate.Year.ToString("00").Substring(2) + VersionDate.Hour.ToString("00") + VersionDate.Minute.ToString("00") + VersionDate.Second.ToString("00");
            }
            catch (Exception ex)
            {
                string x = ex.Message;
            }
            return Version;
        }
        /// <summary>
        /// Produces a 10-digit YYMMDDHHmm string, e.g. 15 Mar 2024 10:30 gives "2403151030", which
        /// is the layout ToVersionDate reads.
        /// </summary>
        public static string FromVersionDate(DateTime VersionDate)
        {
            string Version = "0000";
            try
            {
                Version = VersionDate.Year.ToString("00").Substring(2) + VersionDate.Month.ToString("00") + VersionDate.Day.ToString("00") + VersionDate.Hour.ToString("00") + VersionDate.Minute.ToString("00");
            }
            catch (Exception ex)
            {
                string x = ex.Message;
            }
            return Version;
        }
        /// <summary>
        /// Reads the string as YYMMDDHHmm whatever the local names say: the first pair becomes the
        /// year, the second the month and the third the day. Any parse or range failure returns
        /// DateTime(0) instead of throwing.
        /// </summary>
        public static DateTime ToVersionDate(string Version)
        {
            DateTime res = new DateTime(0);
            try
            {
                // Left-padding to ten digits restores leading zeros lost when a version went
                // through a long, as in UpdateVersionDate.
                Version = Version.PadLeft(10, '0');
                string month = Version.Substring(0, 2);
                string Day = Version.Substring(2, 2);
                string Year = Version.Substring(4, 2);
                string Hour = Version.Substring(6, 2);
                string Minute = Version.Substring(8, 2);

                // The century comes from the first two digits of the current year, e.g. "24"
                // becomes 2024 while the clock is in the 2000s.
                int cYear = Int32.Parse(DateTime.Now.Year.ToString("00").Substring(0, 2) + month);
                int cDay = Int32.Parse(Day);
                int cMonth = Int32.Parse(Year);
                int cHour = Int32.Parse(Hour);
                int cMinute = Int32.Parse(Minute);

                // Worked example: "2403151030" gives year 2024, month 03, day 15, 10:30:00.
                res = new DateTime(cYear, cDay, cMonth, cHour, cMinute, 0);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Set only by GetCurrentVersionInfo on success; on failure it keeps its previous value.
        /// </summary>
        private string m_currentVersion = "0";

        private string m_updateName = String.Empty;
        private string m_updateFileName = String.Empty;
        private long m_updateVersion = 0;
        private FTPFile m_updateFileInfo = null;
        private FTPAgent.TransferErrors m_errorType = FTPAgent.TransferErrors.No_Error;
        public string UpdateName
        {
            get
            {
                return m_updateName;
            }
        }
        public string UpdateFileName
        {
            get
            {
                return m_updateFileName;
            }
        }
        public long UpdateVersionNum
        {
            get
            {
                return m_updateVersion;
            }
        }
        public DateTime UpdateVersionDate
        {
            get
            {
                return ToVersionDate(m_updateVersion.ToString());
            }
        }
        public FTPFile UpdateFileInfo
        {
            get
            {
                return m_updateFileInfo;
            }
        }
        public FTPAgent.TransferErrors ErrorType
        {
            get
            {
                return m_errorType;
            }
        }
        /// <summary>
        /// True once any FTP listing has been fetched or assigned through FileList; a failed fetch
        /// leaves it false.
        /// </summary>
        public bool HasInternetConnection
        {
            get
            {
                return m_fileList != null;
            }
        }
        private FTPFile[] m_fileList = null;
        /// <summary>
        /// Assigning a list here skips the FTP fetch, because GetFilesInfoEx only connects while
        /// m_fileList is null.
        /// </summary>
        public FTPFile[] FileList
        {
            get
            {
                return this.m_fileList;
            }
            set
            {
                this.m_fileList = value;
            }
        }
        internal UpdateManagerAgent(string UpdateId)
        {
            m_UpdateId = UpdateId;
        }
        /// <summary>
        /// Returns true only when a matching file is strictly newer than the installed version, and
        /// fills the Update* fields only in that case. A settings failure sets Settings_Error, and
        /// a listing failure keeps the error set by GetFilesInfoEx. "No update" returns false with
        /// No_Error.
        /// </summary>
        public bool CheckForUpdates()
        {
            m_errorType = FTPAgent.TransferErrors.No_Error;
            if (!GetCurrentVersionInfo())
            {
                m_errorType = FTPAgent.TransferErrors.Settings_Error;
                return false;
            }
            string msg = string.Empty;
            if (!GetFilesInfoEx(ref msg))
                return false;

            int foundIndex = -1;

            string foundName = string.Empty;
            string foundType = string.Empty;
            long foundVersion = 0;

            string file_extension = ".exe";
            file_extension = ".osu";

            // Expected name shape is <UpdateId>[_<name parts>]_<version>_<size>.osu, e.g.
            // "App_Pro_2403151030_52344.osu" with UpdateId "App". It yields tokens App, Pro,
            // 2403151030 and 52344.osu, so the version is 2403151030 and the update name is "Pro".
            for (int i = 0; i < m_fileList.Length; i++)
            {
                if (m_fileList[i].Dir) continue;

                string fileName = m_fileList[i].Name;

                string name = string.Empty;
                string size = string.Empty;
                string version = string.Empty;
                long iversion = 0;

                List<string> removeSize = GetFileSeparatedStrings(fileName);

                // At least an id part, a version and a size are required.
                if (removeSize.Count < 3) continue;
                size = removeSize[removeSize.Count - 1].Replace(file_extension, string.Empty);
                // The size embedded in the name must equal the listed size, e.g. 52344 against
                // Size 52344.
                if (size != m_fileList[i].Size.ToString()) continue;

                removeSize.RemoveAt(removeSize.Count - 1);
                version = removeSize[removeSize.Count - 1];
                try
                {
                    iversion = Int64.Parse(version);
                }
                catch 
                {
                    continue;
                }

                // foundVersion starts at 0, so only positive versions are considered, and the
                // highest one wins across the listing.
                if (iversion <= foundVersion) continue;

                removeSize.RemoveAt(removeSize.Count - 1);
                for (int j = 0; j < removeSize.Count; j++)
                {
                    name += removeSize[j] + "_";
                }
                name = name.Trim("_".ToCharArray());

                // The rejoined name must start with UpdateId, which is a prefix test, so an id
                // "App" also matches "AppX_..." names.
                if (name.IndexOf(UpdateId) != 0) continue;

                name = name.Substring(UpdateId.Length);
                name = name.Trim("_".ToCharArray());

                foundName = fileName;
                foundVersion = iversion;
                foundType = name;
                foundIndex = i;
            }

            if (foundIndex == -1) return false;

            // The comparison is between numbers in the same YYMMDDHHmm layout that FromVersionDate
            // produces.
            if (CurrentVersion < foundVersion)
            {
                m_updateFileInfo = m_fileList[foundIndex];
                m_updateVersion = foundVersion;
                m_updateFileName = foundName;
                m_updateName = foundType;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits on FTP_SEPARATOR_B first and then each piece on FTP_SEPARATOR_A, dropping empty
        /// pieces. With the defaults, "A#B_C" gives A, B, C.
        /// </summary>
        private List<string> GetFileSeparatedStrings(string fileName)
        {
            string x = fileName;
            string[] splitted = x.Split(FTP_SEPARATOR_B.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            List<string> res = new List<string>();
            for (int i = 0; i < splitted.Length; i++)
                res.AddRange(splitted[i].Split(FTP_SEPARATOR_A.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries)); 
            return res;
        }
        private long GetPriceId(string PriceFileName)
        {
            return GetPriceId(GetFileSeparatedStrings(PriceFileName));
        }
        /// <summary>
        /// Takes the second-to-last token as a DDMMYYHHmmss stamp and reorders it to YYMMDDHHmmss
        /// so that newer dates give larger numbers. Any other length or non-numeric text gives 0.
        /// </summary>
        private long GetPriceId(List<string> PriceFileNameSplitted)
        {
            long res = 0;
            if (PriceFileNameSplitted.Count < 2)
                return 0;

            string x = PriceFileNameSplitted[PriceFileNameSplitted.Count - 2];
            if (x.Length != 12)
                return res;

            string newVer = string.Empty;
            string oldVer = x.Substring(0, 6);

            // j runs 4, 2, 0, reversing the date pairs: "150324" becomes "240315", so
            // "150324103000" ends up as 240315103000.
            for (int j = 4; j >= 0; j -= 2)
            {
                newVer += oldVer.Substring(j, 2);
            }
            x = newVer + x.Substring(6, 6);

            if (!Int64.TryParse(x, out res))
                res = 0;

            return res;
        }
        /// <summary>
        /// Only the first successful call contacts the server; later calls reuse the cached list
        /// and always return true.
        /// </summary>
        private bool GetFilesInfoEx(ref string resultMsg)
        {
            if (m_fileList == null)
            {
                FTPSettings g_ftpAgent = new FTPSettings();
                g_ftpAgent.FTPHost = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpAddress;
                g_ftpAgent.FTPPort = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpPort;
                g_ftpAgent.FTPUserName = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpUser;
                g_ftpAgent.FTPPassword = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpPwd;
                g_ftpAgent.FTPWorkDir = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpConfigDir;
                g_ftpAgent.FTPUseRelativePath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpUseRelativePath;

                CrossPlatform.Tracer.Trace("Update Engine: Starting GetFileInfoEx. Host: " + g_ftpAgent.FTPHost + ", Dir: " + g_ftpAgent.FTPWorkDir);

                FTPAgent g_ftp = FTPAgent.CreateAlbumMakerFTPAgent(g_ftpAgent);

                // Runs with RunInfinite false, so a connection that keeps timing out ends in null
                // rather than retrying for ever.
                m_fileList = GetFilesInfoEx(g_ftp, "", FTPAgent.DefaultTimeout, FTPAgent.DefaultNoConnectionTimeout, false);
                if (m_fileList == null)
                {
                    m_errorType = g_ftp.ErrorType;
                    // The folder error gets its own user text; every other failure shares one
                    // text.
                    if (g_ftp.ErrorType == FTPAgent.TransferErrors.Folder_Error)
                        resultMsg = ApplicationTexts.Global.Text(957);
                    else
                        resultMsg = ApplicationTexts.Global.Text(956);
                    return false;
                }

                string traceMsg = "Update Engine: Found " + m_fileList.Length + " files:\r\n";
                for (int i = 0; i < m_fileList.Length; i++)
                    traceMsg += (m_fileList[i].Dir ? "[DIR]>" : "[FILE]") + m_fileList[i].Name + "\r\n";

                CrossPlatform.Tracer.Trace(traceMsg);
            }
            return true;
        }
        /// <summary>
        /// Returns false only when the listing can't be fetched. Otherwise it returns true, and
        /// sets resultUpdate to a file name only if one is newer than oldVersion; otherwise it
        /// leaves resultUpdate unchanged.
        /// </summary>
        public bool CheckContentUpdate(TelbeLia.Objects.CommonConfigData commonConfig, string oldVersion, bool compareToSetupVersion, string baseName, string extension, bool askUser, string askMsg, ref string resultMsg, ref string resultUpdate)
        {
            CrossPlatform.Tracer.Trace("Update Engine: Checking " + baseName + " for something newer than '" + oldVersion + "'");
            m_errorType = FTPAgent.TransferErrors.No_Error;

            if (!GetFilesInfoEx(ref resultMsg))
                return false;
            // oldVersion is parsed as a file name of the same shape, so it must carry a 12-digit
            // DDMMYYHHmmss token second from the end.
            long oldVersLong = GetPriceId(oldVersion);
            long oldVersLongSetup = 0;

            if (compareToSetupVersion)
            {
                // Multiplying the 10-digit installed version by 100 adds "00" seconds to reach the
                // 12-digit layout, e.g. 2403151030 becomes 240315103000. The larger of the two
                // baselines is used.
                GetCurrentVersionInfo();
                oldVersLongSetup = 0;
                if (CurrentVersion > 0)
                    oldVersLongSetup = CurrentVersion * 100;
                if (oldVersLong < oldVersLongSetup)
                    oldVersLong = oldVersLongSetup;
            }
            int foundIndex = -1;
            string foundName = string.Empty;
            string foundCaption = string.Empty;
            long foundVersion = oldVersLong;

            for (int i = 0; i < m_fileList.Length; i++)
            {
                if (m_fileList[i].Dir) continue;

                string fileName = m_fileList[i].Name;

                string caption = string.Empty;
                string size = string.Empty;
                long iversion = 0;

                try
                {
                    // The listed extension is lower-cased before comparing, so extension must be
                    // passed in lower case with its dot, e.g. ".prc".
                    if (Path.GetExtension(fileName).ToLower() != extension) continue;
                    if (fileName.IndexOf(baseName) != 0) continue;
                }
                catch (Exception ex)
                {
                    string x = ex.Message;
                    continue;
                }

                CrossPlatform.Tracer.Trace("Update Engine: Processing file " + fileName);

                List<string> splitted = GetFileSeparatedStrings(fileName);
                if (splitted.Count < 3) continue;
                // Extra leading tokens are merged into the caption with spaces. For example, My,
                // Price, List, 150324103000 and 2048.prc become "My Price List", 150324103000 and
                // 2048.prc.
                while (splitted.Count > 3)
                {
                    splitted[0] = splitted[0] + " " + splitted[1];
                    splitted.RemoveAt(1);
                }

                caption = splitted[0];
                size = splitted[2].Replace(extension, string.Empty);
                if (size != m_fileList[i].Size.ToString()) continue;

                iversion = GetPriceId(splitted);

                // foundVersion starts at the baseline, so only strictly newer files count, and the
                // newest one wins.
                if (iversion <= foundVersion) continue;
                CrossPlatform.Tracer.Trace("Update Engine: File " + fileName + " is newer");

                foundName = fileName;
                foundVersion = iversion;
                foundCaption = caption;
                foundIndex = i;
            }

            if (foundIndex == -1)
                return true;

            resultUpdate = foundName;

            CrossPlatform.Tracer.Trace("Update Engine: File " + foundName + " needs updating...");

            return true;
        }
        /// <summary>
        /// Registers one helper application; calls accumulate, and duplicates are kept.
        /// </summary>
        public void SetProgramsToClose(string AppName, string SingletonObjectName, bool AutoClose, bool AutoStart)
        {
            m_AdditionalApps.Add(AppName);
            m_AdditionalAppsSingleton.Add(SingletonObjectName);
            m_AdditionalAppsAutoClose.Add(AutoClose);
            m_AdditionalAppsAutoStart.Add(AutoStart);
        }
        public bool StartUpdating()
        {
            return StartUpdating(string.Empty);
            
        }
        /// <summary>
        /// Needs a prior successful CheckForUpdates, because UpdateFileName stays empty until then.
        /// </summary>
        public bool StartUpdating(string SingletonObjectName)
        {
            if (UpdateFileName == string.Empty)
                return false;

            string UpdateFile = PrepareUpdateFiles();

            if (UpdateFile == string.Empty)
                return false;

            // The arguments are concatenated tokens with no spaces: the file token, the main app
            // token, any helper app tokens, then the language token.
            string Params = string.Format(STR_FILE_TO_DOWNLOAD_FORMAT, UpdateFileName);
            // Passes the main executable's full path; GetAppFormat's Path.Combine leaves a rooted
            // path unchanged.
            Params += GetAppFormat(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, SingletonObjectName, m_MainAppAutoStart);
            Params += PrepareAditionalApps();
            Params += string.Format(STR_LANGUAGE_NAME_FORMAT, ApplicationTexts.Global.Lang);

            System.Diagnostics.Process.Start(UpdateFile, Params);

            // ExitThread ends the message loop of the calling thread only after the updater
            // process has been started.
            if (m_MainAppAutoClose)
            {
                System.Windows.Forms.Application.ExitThread();
            }

            return true;
        }

        /// <summary>
        /// Returns empty when both values are empty. It also returns empty when auto-start is off
        /// and there is no singleton name. A singleton name with auto-start off still yields a
        /// token, so the updater can signal that instance.
        /// </summary>
        private string GetAppFormat(string AppName, string AppSingletonName, bool AutoStart)
        {
            if (AppName == string.Empty & AppSingletonName == string.Empty)
            {
                return string.Empty;
            }

            if (AppName != string.Empty)
            {
                // Relative names resolve against the current directory; rooted names pass through
                // unchanged.
                AppName = Path.Combine(CrossPlatform.OsUtils.CurrentDirectory, AppName);
            }

            if (AppName != string.Empty & AutoStart)
            {
                return string.Format(STR_APP_REFERENCE_FORMAT, AppName, AppSingletonName);
            }
            if (AppSingletonName == string.Empty)
                return string.Empty;
            return string.Format(STR_APP_REFERENCE_FORMAT, AppName, AppSingletonName);
        }
        private string PrepareUpdateFiles()
        {
            // In-place mode: no copying, and the updater starts from the working directory.
            if (!m_CopyManager)
                return STR_UPDATE_MANAGER_FILE_NAME;

            string[] Files = this.FilesToCopy;
            // Trailing backslashes are trimmed and one is added, so "C:\Temp\" and "C:\Temp" both
            // become "C:\Temp\".
            string dir = UpdateManagerPath.Trim("\\".ToCharArray()) + '\\';

            try
            {
                // Clears the whole directory and its contents first; if deletion fails, the later
                // copies overwrite in place.
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
            }

            try
            {
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return string.Empty;
            }

            for (int i = 0; i < Files.Length; i++)
            {
                try
                {
                    // Only the file name is kept, so every file lands flat in the target
                    // directory.
                    string fileName = dir + Path.GetFileName(Files[i]);
                    File.Copy(Files[i], fileName, true);
                }
                catch (Exception ex)
                {
                    string x = ex.Message;
                    return string.Empty;
                }
            }

            // The working directory is resolved before the language file path is computed, because
            // that path is made relative to CurrentDirectory.
            FileSupport.ResolveWorkingDir();

            string LangFile = ApplicationTexts.GetLangFilePath("MPR.txt");
            // Removing the current-directory prefix keeps the language file's subfolder layout
            // under the target directory.
            string LangFileRel = LangFile.Replace(CrossPlatform.OsUtils.CurrentDirectory, string.Empty);
            LangFileRel = LangFileRel.Trim("\\".ToCharArray());

            LangFileRel = Path.Combine(dir, LangFileRel);

            try
            {
                string dirName = Path.GetDirectoryName(LangFileRel);
                if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);

                File.Copy(LangFile, LangFileRel, true);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return string.Empty;
            }

            // This full path to the copied updater becomes the executable that StartUpdating
            // launches.
            return UpdateManagerPath.Trim("\\".ToCharArray()) + CrossPlatform.OsUtils.DirSepStr + STR_UPDATE_MANAGER_FILE_NAME;
        }
        /// <summary>
        /// Helpers marked auto-close are stopped before the updater starts. If none of an
        /// auto-start helper's processes were running, its name is blanked so it is not started
        /// afterwards. Its singleton token may still be emitted.
        /// </summary>
        private string PrepareAditionalApps()
        {
            string res = string.Empty;

            FileSupport.ResolveWorkingDir();

            for (int i = 0; i < m_AdditionalApps.Count; i++)
            {
                if (m_AdditionalApps[i] != string.Empty)
                {
                    if (m_AdditionalAppsAutoClose[i])
                    {
                        // StopProcess reports whether any process was found, not whether killing
                        // succeeded.
                        bool canStart = StopProcess(m_AdditionalApps[i]);
                        if (!canStart)
                            if (m_AdditionalAppsAutoStart[i])
                                m_AdditionalApps[i] = string.Empty;
                    }
                }
                res += GetAppFormat(m_AdditionalApps[i], m_AdditionalAppsSingleton[i], m_AdditionalAppsAutoStart[i]);
            }
            return res;
        }
        /// <summary>
        /// Reduces a path to a process name, e.g. "C:\Apps\Helper.exe" becomes "Helper", and kills
        /// every running process with that name.
        /// </summary>
        private bool StopProcess(string ProcessName)
        {
            string[] cands = ProcessName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            ProcessName = cands[cands.Length - 1];
            ProcessName = ProcessName.Replace(".exe", string.Empty);
            ProcessName = ProcessName.Replace(".EXE", string.Empty);

            System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName(ProcessName);
            if (ps.Length > 0)
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    try
                    {
                        // Processes that can't be killed are skipped so the rest are still
                        // attempted.
                        ps[i].Kill();
                    }
                    catch (Exception x)
                    {
                        string msg = x.Message;
                        continue;
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Invokes the agent's "GetFilesInfo" under a timeout given in seconds. A call that returns
        /// within the timeout is accepted, even with a null result. A slow call is retried until
        /// ConnectionLostMessageTimeInterval seconds have passed in total. After that the failure
        /// is logged, and it returns null unless RunInfinite restarts the interval.
        /// </summary>
        private FTPFile[] GetFilesInfoEx(FTPAgent agent, string Path, int timeout, int ConnectionLostMessageTimeInterval, bool RunInfinite)
        {
            DateTime startLost = DateTime.Now;

            object res = null;
            bool _IsOk = false;
            while (!_IsOk)
            {
                DateTime startDir = DateTime.Now;
                try
                {
                    // The inner call gets one second more than the outer timeout, so the outer
                    // limit expires first.
                    res = GeneralUtilities.InvokeCommand(agent, "GetFilesInfo", new object[] { Path, timeout + 1 }, (uint)timeout);
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetErrorLog("GetFilesInfoEx=>GeneralUtilities.InvokeCommand: " + ex.ToString(), 0);
                }

                // Success is judged by elapsed time, not by the result. Exceptions are only
                // logged, and a fast failure still exits the loop with res null.
                if (DateTime.Compare(DateTime.Now, startDir.AddSeconds(timeout)) > 0)
                {
                    if (DateTime.Compare(DateTime.Now, startLost.AddSeconds(ConnectionLostMessageTimeInterval)) > 0)
                    {
                        TelbeLia.Files.LogWriter.WriteLog("Error", "Connection is timed out for too long while trying to perform Dir", 1);

                        if (RunInfinite == false)
                            return null;

                        startLost = DateTime.Now;
                    }
                }
                else
                {
                    _IsOk = true;
                }
            }

            if (res == null)
                return null;

            // Only an exact FTPFile[] is accepted; any other result type is treated as failure.
            if (typeof(FTPFile[]) != res.GetType())
                return null;

            return (FTPFile[])res;
        }

        /// <summary>
        /// Loads and reads the local config once, then validates it on every call. The installed
        /// version is looked up by m_UpdateId. An empty version is treated as failure, and
        /// m_currentVersion is left as it was.
        /// </summary>
        private bool GetCurrentVersionInfo()
        {
            bool IsOk = m_localSettings != null;
            if (m_localSettings == null)
            {
                m_localSettings = new TelbeLia.Files.UpdateManagerConfig();
                IsOk = m_localSettings.ReadLocalConfig();
            }

            if (IsOk)
                IsOk = m_localSettings.ValidateConfig();

            if (!IsOk)
                return false;

            string version = m_localSettings.GetVersion(m_UpdateId);
            if (version == string.Empty)
                return false;

            m_currentVersion = version;

            return true;
        }
        internal bool UpdateVersion()
        {
            return true;
        }
    }
}
