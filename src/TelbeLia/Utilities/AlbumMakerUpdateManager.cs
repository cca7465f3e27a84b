/*
 * Checks an FTP update server for three kinds of update and applies them: data files and prices,
 * downloaded lab configuration content, and full software packages. The public entry points share
 * static state: the update file name, message and type code, the FTP file list captured by
 * CheckAndUpdateLatestVersion, and the software-update paths. Calls must therefore follow their
 * sequence: a check fills UpdateFileName and UpdateType, a download step fetches that file, and a
 * later step applies it. Content updates run as DownloadAndUpdateContentStep1, then
 * DownloadAndUpdateContentStep2, then UpdateContentAfterConfirm when existing orders block the
 * replacement. Software updates run on background threads in two halves: UpdateSoftware downloads,
 * unpacks, backs up and stages a new bridge, and UpdateSoftware_Step2 copies content and prices
 * into place and reports any binary folder. Outcomes are reported through ObdeVan.ThreadProc
 * results and CrossPlatform.Tracer last-error text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using AlbumMaker.Utils;
using CrossPlatform;
using ObdeVan;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Wraps one UpdateManagerAgent per instance for server lookups. Nearly all state and workflow
	/// live in static members, and the static methods create short-lived instances only to reach an
	/// agent.
	/// </summary>
	public class AlbumMakerUpdateManager
	{
        #region Static Members

        /// <summary>
        /// Passed to UpdateManagerAgent as its identifier and written as the first segment of names
        /// built by GetUpdateFormatName. It matches the AlbumSetup key that RunContentUpdate_Step5
        /// writes into UpdateManager.ini.
        /// </summary>
        public static string STR_UPDATE_ID
        {
            get { return "AlbumSetup"; }
        }

        /// <summary>
        /// Name handed to the agent by StartUpdating.
        /// </summary>
        protected static string STR_ALBUMMAKER_SINGLETON
        {
            get { return "AlbumMaker"; }
        }

        /// <summary>
        /// Version string produced by UpdateIniFile and consumed by RenameUpdateFile. It stays
        /// empty until UpdateIniFile has run, and a rename done before then carries an empty
        /// version segment.
        /// </summary>
        protected static string m_CurrentVersionNumber = string.Empty;
        /// <summary>
        /// File listing captured from the agent by CheckAndUpdateLatestVersion and handed to the
        /// agents created by InternalCheckAndUpdateLatestPrices and CheckAndUpdateLatestContent. It
        /// stays null until that check has run.
        /// </summary>
        private static FTPFile[] m_fileList = null;
        /// <summary>
        /// Name of the file the current update works on: a server file name after a check, or a
        /// local path after SetFullContent. Later steps download or read it, so it must be set
        /// before any download or apply step.
        /// </summary>
        private static string m_UpdateFileName = string.Empty;
        public static string UpdateFileName
        {
            get { return m_UpdateFileName; }
            set { m_UpdateFileName = value; }
        }
        /// <summary>
        /// Text for the user describing the last check or apply step. Steps that fail fill it from
        /// the tracer's last error when they have nothing more specific.
        /// </summary>
        private static string m_UpdateMessage = string.Empty;
        public static string UpdateMessage
        {
            get { return m_UpdateMessage; }
        }
        /// <summary>
        /// Code written only in this class: -1 after a reset, 0 after CheckAndUpdateLatestVersion
        /// finds an update, and 10 after CheckAndUpdateLatestContent or SetFullContent. It is 15
        /// while a configuration replacement waits for UpdateContentAfterConfirm, and 20 when a
        /// prices file has been downloaded.
        /// </summary>
        private static int m_UpdateType = -1;
        public static int UpdateType
        {
            get { return m_UpdateType; }
        }
        /// <summary>
        /// Set true at the start of CheckAndUpdateLatestVersion and recomputed from the agent's
        /// error type only when no update is found.
        /// </summary>
        private static bool m_ConnectedToInternet = false;
        public static bool ConnectedToInternet
        {
            get { return m_ConnectedToInternet; }
        }
        /// <summary>
        /// Cleared by CheckAndUpdateLatestVersion when the agent reports a settings error or no
        /// connection. It is written nowhere else in this class.
        /// </summary>
        private static bool m_CanCheckForUpdates = true;
        public static bool CanCheckForUpdates
        {
            get { return m_CanCheckForUpdates; }
        }
        /// <summary>
        /// True when UpdateFileName is a local file given to SetFullContent.
        /// DownloadAndUpdateContentStep2 then skips the FTP transfer checks and reads the file
        /// directly.
        /// </summary>
        private static bool m_IsLocalFile = false;

        /// <summary>
        /// Resets the shared check results so a later step cannot act on a previous update's file
        /// name, type or local flag.
        /// </summary>
        public static void ClearLastUpdateCheck()
        {
            m_UpdateMessage = string.Empty;
            m_UpdateType = -1;
            m_UpdateFileName = string.Empty;
            m_IsLocalFile = false;
        }
        /// <summary>
        /// Feeds a local configuration file into the content path without FTP. Type 10 matches what
        /// CheckAndUpdateLatestContent leaves, and the local flag makes
        /// DownloadAndUpdateContentStep2 use the path as given, so DownloadAndUpdateContentStep1 is
        /// not needed.
        /// </summary>
        public static void SetFullContent(string file)
        {
            m_UpdateFileName = file;
            m_UpdateType = 10;
            m_UpdateMessage = String.Empty;
            m_IsLocalFile = true;
        }
        #endregion

		/// <summary>
		/// Agent that performs the server lookups; each instance owns its own.
		/// </summary>
		private UpdateManagerAgent m_UpdateAgent = null;

		/// <summary>
		/// Creates the agent under STR_UPDATE_ID and sets its three flags before any lookup can run
		/// through it.
		/// </summary>
		public AlbumMakerUpdateManager()
		{
			m_UpdateAgent = new UpdateManagerAgent( STR_UPDATE_ID);

			m_UpdateAgent.m_CopyManager = true;
			m_UpdateAgent.m_MainAppAutoClose = true;
			m_UpdateAgent.m_MainAppAutoStart = false;
		}

		/// <summary>
		/// Delegates to the agent. CheckAndUpdateLatestVersion reads the agent's FileList,
		/// UpdateName, UpdateFileName and ErrorType after this call.
		/// </summary>
		public bool CheckForUpdates()
		{
            return m_UpdateAgent.CheckForUpdates();
		}
		/// <summary>
		/// Starts the agent's own update run under STR_ALBUMMAKER_SINGLETON.
		/// </summary>
		public bool StartUpdating()
		{
			return m_UpdateAgent.StartUpdating( STR_ALBUMMAKER_SINGLETON);
        }
        /// <summary>
        /// Backup folder created by BackupBeforeSoftUpdate_Step3. UpdateSoftwareProc stores it so
        /// that UpdateSoftwareProc_MainStep2, which runs later on another thread, can remove it.
        /// </summary>
        private static string m_SoftwareUpdateResultBackupPath = String.Empty;
        public static string SoftwareUpdateResultBackupPath
        {
            get { return m_SoftwareUpdateResultBackupPath; }
            set { m_SoftwareUpdateResultBackupPath = value; }
        }
        /// <summary>
        /// Folder the downloaded package was unpacked into. UpdateSoftwareProc_MainStep2 copies
        /// content and prices from it, and takes its name when UpdateFileName is empty.
        /// </summary>
        private static string m_SoftwareUpdateResultExtractPath = String.Empty;
        public static string SoftwareUpdateResultExtractPath
        {
            get { return m_SoftwareUpdateResultExtractPath; }
            set { m_SoftwareUpdateResultExtractPath = value; }
        }
        /// <summary>
        /// Local path of the downloaded package, deleted by CleanUpdate_Step6 during the second
        /// half.
        /// </summary>
        private static string m_SoftwareUpdateResultUpdatePath = String.Empty;
        public static string SoftwareUpdateResultUpdatePath
        {
            get { return m_SoftwareUpdateResultUpdatePath; }
            set { m_SoftwareUpdateResultUpdatePath = value; }
        }
        /// <summary>
        /// Path to ElmeFen.exe inside the staged NewBridge folder, set only when the first half
        /// finishes successfully.
        /// </summary>
        private static string m_SoftwareUpdateResultNewBridgePath = String.Empty;
        public static string SoftwareUpdateResultNewBridgePath
        {
            get { return m_SoftwareUpdateResultNewBridgePath; }
            set { m_SoftwareUpdateResultNewBridgePath = value; }
        }
        /// <summary>
        /// Progress marker of UpdateSoftwareProc: reset to 0 at its start, 1 when the package has
        /// no AlbumMaker.zip, and 2 once binary staging begins.
        /// </summary>
        private static int m_SoftwareUpdateResultUpdateResult = 0;
        public static int SoftwareUpdateResultUpdateResult
        {
            get { return m_SoftwareUpdateResultUpdateResult; }
        }

        /// <summary>
        /// Runs the data-file pass, then applies a downloaded prices file. The file is applied only
        /// when InternalCheckAndUpdateLatestPrices returns true and leaves UpdateFileName naming an
        /// existing file. It is deleted afterwards whether loading succeeded, failed or threw.
        /// Returns true only when LoadPriceUpdate accepted the file.
        /// </summary>
        public static bool CheckAndUpdateLatestPrices()
        {
            TelbeLia.Files.LogWriter.WriteLog("Tracer", "1", 1);
            bool bRet = InternalCheckAndUpdateLatestPrices();
            if (bRet == false) return false;

            TelbeLia.Files.LogWriter.WriteLog("Tracer", "2", 1);
            FileSupport.ResolveWorkingDir();
            TelbeLia.Files.LogWriter.WriteLog("Tracer", "3", 1);
            bRet = false;

            // The data-file branch clears UpdateFileName after each applied file, so a name still
            // set here comes from the Prices id.
            if (!string.IsNullOrEmpty(m_UpdateFileName) && File.Exists(m_UpdateFileName))
            {
                try
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.LoadPriceUpdate(m_UpdateFileName))
                    {
                        TelbeLia.Files.LogWriter.WriteLog("Tracer", "4", 1);
                        // Recording the name gives the next pass its old version for the Prices
                        // id, since LastPricesName is what InternalCheckAndUpdateLatestPrices
                        // compares against.
                        ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastPricesName = Path.GetFileName(m_UpdateFileName);
                        ObdeVan.ObdeVan.Config.CommonData.SaveLocalConfig();
                        TelbeLia.Files.LogWriter.WriteLog("Tracer", "5", 1);
                        m_UpdateMessage = ApplicationTexts.Global.Text(958);
                        bRet = true;
                    }
                    else
                    {
                        m_UpdateMessage = ApplicationTexts.Global.Text(56022);
                    }
                }
                catch (Exception ex)
                {
                    m_UpdateMessage = ApplicationTexts.Global.Text(56022);
                }
                finally
                {
                    // Deleting in finally removes the downloaded file even when loading threw. A
                    // failed delete is swallowed so it cannot replace the result.
                    try
                    {
                        File.Delete(m_UpdateFileName);
                    }
                    catch (Exception e)
                    {
                        var err = e.Message;
                    }
                }
            }

            return bRet;
        }
        /// <summary>
        /// Checks the server for four data ids in order (cdata, fdata, sdata, Prices), comparing
        /// each against the file name last recorded for it in LocalConfig. A found file is
        /// downloaded into the current directory. The first three are copied over &lt;id&gt;.dat
        /// and their names recorded, while a Prices download is only flagged with type 20 and left
        /// for CheckAndUpdateLatestPrices. Returns the agent's answer for the last id, Prices,
        /// because the flag is reset at each pass.
        /// </summary>
        public static bool InternalCheckAndUpdateLatestPrices()
        {
            bool bFirstFile = true;
            bool anyFileUpdated = false;
            bool bSoftwareUpdate = false;
            // Hands the agent the listing captured by CheckAndUpdateLatestVersion.
            AlbumMakerUpdateManager objAlbumMakerUpdateManager = new AlbumMakerUpdateManager();
            objAlbumMakerUpdateManager.m_UpdateAgent.FileList = m_fileList;

            // The two arrays are parallel: upd_id[i] is checked against return_files_list[i]. For
            // example, index 2 pairs sdata with LastShipmentFile.
            string[] upd_id = { "cdata", "fdata", "sdata", "Prices" };
            string[] return_files_list =
			{
                ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastCouponFile,
                ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastFinishingFile,
                ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastShipmentFile,
                ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastPricesName
			};

            // One FTP agent, built from the configured server settings, serves every download in
            // the loop.
            var ftpSettings = new FTPSettings()
            {
                FTPHost = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpAddress,
                FTPPort = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpPort,
                FTPUserName = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpUser,
                FTPPassword = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpPwd,
                FTPWorkDir = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpConfigDir,
                FTPUseRelativePath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.FtpUseRelativePath
            };
            var ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(ftpSettings);

            for (int i = 0; i < upd_id.Length; i++)
            {
                // Reset for each id so a name or message left by the previous id cannot be
                // mistaken for a result of this one.
                m_UpdateFileName = String.Empty;
                m_UpdateMessage = String.Empty;
                m_UpdateType = -1;
                bSoftwareUpdate = false;
                // The agent fills m_UpdateMessage and m_UpdateFileName through the ref parameters.
                // An empty name afterwards means there is nothing to download for this id.
                bSoftwareUpdate = bSoftwareUpdate || objAlbumMakerUpdateManager.m_UpdateAgent.CheckContentUpdate(ObdeVan.ObdeVan.Config.CommonData.ConfigData, return_files_list[i], false,
                    upd_id[i], ".dat", false, string.Empty, ref m_UpdateMessage, ref m_UpdateFileName);
                if (m_UpdateFileName != string.Empty)
                {
                    FileSupport.ResolveWorkingDir();
                    // The download target is the file name under the current directory, so the
                    // local file keeps the server's name.
                    string strFileResolved = Path.Combine(OsUtils.CurrentDirectory, UpdateFileName);
                    var ok = FTPAgent.TransferFileExSync(ftpAgent, UpdateFileName, strFileResolved, false, true);
                    CrossPlatform.Tracer.Trace("Update Engine: Downloading file '" + strFileResolved + "' ...\r\nSuccess == " + ok + "\r\nError Type: " + ftpAgent.ErrorType);
                    // Only a failure on the first file downloaded aborts the pass, with a message
                    // chosen from the agent's error type. After one download has succeeded, a
                    // later failure just leaves no file, and the copy step below is skipped for
                    // that id.
                    if (bFirstFile)
                    {
                        if (!ok)
                        {
                            if (ftpAgent.ErrorType == FTPAgent.TransferErrors.Folder_Error)
                                m_UpdateMessage = ApplicationTexts.Global.Text(957);
                            else if (ftpAgent.ErrorType == FTPAgent.TransferErrors.Transfer_Error)
                                m_UpdateMessage = ApplicationTexts.Global.Text(967);
                            else
                                m_UpdateMessage = ApplicationTexts.Global.Text(956);
                            return false;
                        }
                        else bFirstFile = false;
                    }

                    // Indices 0 to 2 are the coupon, finishing and shipment data. Index 3 (Prices)
                    // goes to the else branch.
                    if (i < 3)
                    {
                        // The target name is fixed per id, for example cdata.dat, so each new
                        // download replaces the same local file.
                        string strFileName = upd_id[i] + ".dat";
                        try
                        {
                            if (File.Exists(strFileResolved))
                            {
                                // The existing target is deleted and the download copied in with
                                // overwrite. The downloaded file is then removed, and a failed
                                // delete is ignored.
                                if (File.Exists(strFileName)) File.Delete(strFileName);
                                File.Copy(UpdateFileName, strFileName, true);
                                try
                                {
                                    File.Delete(UpdateFileName);   
                                }
                                catch {}
                                string msg = "Sucessfully updated ";
                                if (i == 0)
                                {
                                    // Storing the downloaded name makes it the old version the
                                    // next pass sends for this id.
                                    ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastCouponFile = UpdateFileName;
                                    msg += "Coupons";
                                }
                                else if (i == 1)
                                {
                                    ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastFinishingFile = UpdateFileName;
                                    msg += "Finishings";
                                }
                                else if (i == 2)
                                {
                                    ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastShipmentFile = UpdateFileName;
                                    msg += "Shipments";
                                }

                                CrossPlatform.Tracer.Trace("Update Engine: " + msg);
                                anyFileUpdated = true;
                                // Cleared so CheckAndUpdateLatestPrices does not try to load an
                                // already-applied data file as prices.
                                m_UpdateFileName = String.Empty;
                                m_UpdateMessage = ApplicationTexts.Global.Text(958);
                            }
                        }
                        catch (Exception exp)
                        {
                            // A failed copy is logged and the loop moves on to the next id. The
                            // pass still returns the agent's answer for Prices.
                            LogWriter.WriteLog("Error", "Error updating '" + strFileName + "':\r\n" + exp.ToString(), 1);
                        }
                    }
                    else
                    {
                        if (File.Exists(strFileResolved))
                        {
                            // The prices file stays on disk under UpdateFileName;
                            // CheckAndUpdateLatestPrices loads it and then deletes it.
                            m_UpdateType = 20;
                        }
                    }
                }
            }

            // LocalConfig is saved once, and only when at least one of the three data files was
            // replaced.
            if (anyFileUpdated)
            {
                CrossPlatform.Tracer.Trace("Update Engine: Updated data files. Saving...");
                ObdeVan.ObdeVan.Config.CommonData.SaveLocalConfig();
            }

            return bSoftwareUpdate;
        }
        /// <summary>
        /// Asks the agent for a newer .ocu configuration package than oldVersion; the agent writes
        /// its message into resultMsg and the chosen file into UpdateFileName. On a hit it leaves
        /// UpdateFileName set, type 10 and a localized message, which DownloadAndUpdateContentStep1
        /// then needs. Otherwise it returns false with UpdateType still -1.
        /// </summary>
        public static bool CheckAndUpdateLatestContent(CommonConfigData commonConfig, string oldVersion, ref string resultMsg, ref string resultFile)
        {
            AlbumMakerUpdateManager objAlbumMakerUpdateManager = new AlbumMakerUpdateManager();
            objAlbumMakerUpdateManager.m_UpdateAgent.FileList = m_fileList;
            m_UpdateFileName = String.Empty;
            m_UpdateMessage = String.Empty;
            m_UpdateType = -1;
            bool bSoftwareUpdate = objAlbumMakerUpdateManager.m_UpdateAgent.CheckContentUpdate(commonConfig, oldVersion, false, string.Empty, ".ocu",
                true, ApplicationTexts.Global.Text(959), ref resultMsg, ref m_UpdateFileName);
            // Both a true answer and a non-empty file name are required. A true answer with no
            // name counts as no update.
            if (bSoftwareUpdate)
            {
                if (!string.IsNullOrEmpty(UpdateFileName))
                {
                    m_UpdateMessage = ApplicationTexts.Global.Text(959);
                    m_UpdateType = 10;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Starts the download of UpdateFileName through TransferFileExAsync and returns what that
        /// call returns. The file is checked and applied separately by
        /// DownloadAndUpdateContentStep2.
        /// </summary>
        public static bool DownloadAndUpdateContentStep1()
        {
            try
            {
                m_UpdateMessage = string.Empty;
                // Without a file from CheckAndUpdateLatestContent there is nothing to download, so
                // the error goes to the tracer and false is returned.
                if (UpdateFileName == String.Empty)
                {
                    CrossPlatform.Tracer.SetLastError("DownloadAndUpdateContentStep1: UpdateFileName is empty");
                    return false;
                }

                var objCommonConfigData = ObdeVan.ObdeVan.Config.CommonData.ConfigData;
                var ftpSettings = new FTPSettings()
                {
                    FTPHost = objCommonConfigData.FtpAddress,
                    FTPPort = objCommonConfigData.FtpPort,
                    FTPUserName = objCommonConfigData.FtpUser,
                    FTPPassword = objCommonConfigData.FtpPwd,
                    FTPWorkDir = objCommonConfigData.FtpConfigDir,
                    FTPUseRelativePath = objCommonConfigData.FtpUseRelativePath
                };
                var ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(ftpSettings);

                FileSupport.ResolveWorkingDir();
                // The target lies in the application startup folder, the same place
                // UpdateContentAfterConfirm later looks for the file.
                string strFileToDownload = Path.Combine(OsUtils.ApplicationStartup, UpdateFileName);

                return FTPAgent.TransferFileExAsync(ftpAgent, UpdateFileName, strFileToDownload, true, true, true);
            }
            catch (Exception exp)
            {
                var msg = "DownloadAndUpdateContentStep1: " + exp.ToString();
                CrossPlatform.Tracer.SetLastError(msg);
                // The failure is also posted as a ThreadProc result with code 2, but only while
                // ThreadProc's CurrentState is below 10.
                if (ObdeVan.ObdeVan.ThreadProc.CurrentState < 10)
                {
                    ObdeVan.ObdeVan.ThreadProc.SetResult(null, msg, 2);
                }

                return false;
            }
        }
        /// <summary>
        /// Returns the path of the file to apply, or empty after recording why not. For a local
        /// file it returns UpdateFileName as given. Otherwise it reads the transfer outcome from
        /// ThreadProc: ExtraParameter1 must be the FTPAgent, ExtraParameter2 the local path, and
        /// GetResult a bool. A false result maps Folder_Error and Transfer_Error to their own texts
        /// and any other error to a general one.
        /// </summary>
        private static string DownloadAndUpdateContentStep2_Validation()
        {
            string strFile = String.Empty;
            if (!m_IsLocalFile)
            {
                if (!(ObdeVan.ObdeVan.ThreadProc.ExtraParameter1 is FTPAgent))
                {
                    CrossPlatform.Tracer.SetLastError("DownloadAndUpdateContentStep2: Error in running DownloadAndUpdateContentStep1 or no file is for download");
                    ObdeVan.ObdeVan.ThreadProc.SetResult(false, "DownloadAndUpdateContentStep2: Error in running DownloadAndUpdateContentStep1 or no file is for download");
                    return String.Empty;
                }
                FTPAgent ftpAgent = (FTPAgent)(ObdeVan.ObdeVan.ThreadProc.ExtraParameter1);
                strFile = (string)(ObdeVan.ObdeVan.ThreadProc.ExtraParameter2); 

                string error = string.Empty;
                if (string.IsNullOrEmpty(strFile))
                {
                    CrossPlatform.Tracer.SetLastError("DownloadAndUpdateContentStep2: update download path is empty");
                    ObdeVan.ObdeVan.ThreadProc.SetResult(false, "DownloadAndUpdateContentStep2: update download path is empty");
                    return String.Empty;
                }

                // The cast requires the transfer result to be a boxed bool; any other value throws
                // here instead of being reported.
                if (!((bool)(ObdeVan.ObdeVan.ThreadProc.GetResult())))
                {
                    if (ftpAgent.ErrorType == FTPAgent.TransferErrors.Folder_Error)
                        error = ApplicationTexts.Global.Text(957);
                    else if (ftpAgent.ErrorType == FTPAgent.TransferErrors.Transfer_Error)
                        error = ApplicationTexts.Global.Text(967);
                    else
                        error = ApplicationTexts.Global.Text(956);

                    m_UpdateMessage = error;
                    ObdeVan.ObdeVan.ThreadProc.SetResult(false, CrossPlatform.Tracer.GetLastError());
                    return String.Empty;
                }
            }
            else
            {
                strFile = m_UpdateFileName;
            }

            return strFile;
        }
        /// <summary>
        /// Applies the downloaded configuration with a check against existing orders. On success it
        /// reloads prices, records the file as DownloadedConfigName and deletes it. A refusal with
        /// tracer code 0 sets type 15, moves the tracer text into UpdateMessage and keeps the file
        /// for UpdateContentAfterConfirm, while any other refusal returns false at once. A missing
        /// file returns true without applying anything.
        /// </summary>
        public static bool DownloadAndUpdateContentStep2()
        {
            string strFile = DownloadAndUpdateContentStep2_Validation();
            if (string.IsNullOrEmpty(strFile)) return false;

            // Init runs only after validation, so a failed validation keeps the ThreadProc result
            // it set itself.
            ObdeVan.ObdeVan.ThreadProc.Init("DownloadAndUpdateContentStep2");
            bool bDone = true;
            if (!string.IsNullOrEmpty(strFile) && File.Exists(strFile))
            {
                try
                {
                    bDone = false;
                    // Replaces the shared static config. UpdateContentAfterConfirm later calls
                    // this same instance to finish a refused replacement.
                    config = new AlbumMaker.Utils.ConfigUtils(ObdeVan.ObdeVan.Config.CommonData);
                    bDone = config.ReplaceLabConfigWithCheckExistingOrders(strFile);

                    if (!bDone)
                    {
                        // Code 0 with a failed replacement is treated as the existing-orders
                        // refusal. The message is kept for the user, the tracer error is cleared,
                        // and the file is left on disk.
                        if (CrossPlatform.Tracer.GetLastCode() == 0)
                        {
                            m_UpdateType = 15;
                            m_UpdateMessage = CrossPlatform.Tracer.GetLastError();
                            CrossPlatform.Tracer.SetLastError(null);
                            ObdeVan.ObdeVan.ThreadProc.SetResult(false, CrossPlatform.Tracer.GetLastError());
                            return false;
                        }

                        // Other failures return without deleting the file or posting a ThreadProc
                        // result.
                        return false;
                    }

                    AlbumMaker.Utils.CommonData commonData = ObdeVan.ObdeVan.Config.CommonData;

                    commonData.ReadPrices();
                    commonData.LocalConfig.DownloadedConfigName = UpdateFileName;
                    commonData.SaveLocalConfig();
                    
                    m_UpdateMessage = ApplicationTexts.Global.Text(56027);
                }
                catch (Exception exp)
                {
                    CrossPlatform.Tracer.SetLastError("DownloadAndUpdateContent (ReplaceConfiguration): " + exp.ToString());
                }
            }

            // Type 15 keeps the file for the confirm step. In every other case that reaches this
            // line the file is removed, and a failed delete is ignored.
            if (m_UpdateType != 15)
            {
                try
                {
                    File.Delete(strFile);
                }
                catch (Exception e)
                {
                    var err = e.Message;
                }
            }

            // After an exception bDone stays false, and the tracer text becomes the message unless
            // one was already set.
            if (bDone == false)
            {
                if (m_UpdateMessage == String.Empty)
                {
                    m_UpdateMessage = CrossPlatform.Tracer.GetLastError();
                }
            }
            // ThreadProc gets true with the tracer text in every case that reaches this line.
            // Callers read success from the return value.
            ObdeVan.ObdeVan.ThreadProc.SetResult(true, CrossPlatform.Tracer.GetLastError(), 0);
            return bDone;
        }
        /// <summary>
        /// Second half of a replacement that DownloadAndUpdateContentStep2 stopped at type 15. It
        /// replaces the configuration without the orders check, using the config instance Step2
        /// created, and requires UpdateFileName and type 15. On success it reloads prices and
        /// records the file as DownloadedConfigName. The file is deleted whenever it was found, and
        /// the outcome is posted to ThreadProc with code 0.
        /// </summary>
        public static bool UpdateContentAfterConfirm()
        {
            ObdeVan.ObdeVan.ThreadProc.Init("UpdateContentAfterConfirm");
            m_UpdateMessage = string.Empty;
            if (UpdateFileName == String.Empty)
            {
                CrossPlatform.Tracer.SetLastError("UpdateContentAfterConfirm: UpdateFileNAme is empty");
                m_UpdateMessage = CrossPlatform.Tracer.GetLastError();
                ObdeVan.ObdeVan.ThreadProc.SetResult(false, CrossPlatform.Tracer.GetLastError(), 2);
                return false;
            }
            if (m_UpdateType != 15)
            {
                CrossPlatform.Tracer.SetLastError("UpdateContentAfterConfirm: No content update ufter existing orders type found");
                m_UpdateMessage = CrossPlatform.Tracer.GetLastError();
                ObdeVan.ObdeVan.ThreadProc.SetResult(false, CrossPlatform.Tracer.GetLastError(), 2);
                return false;
            }
            string strFile = string.Empty;
            // For a server file this is the download target used by DownloadAndUpdateContentStep1.
            // For an absolute local path from SetFullContent, Path.Combine returns that path
            // unchanged.
            string strFileFullPath = Path.Combine(OsUtils.ApplicationStartup, UpdateFileName);
            bool bDone = false;
            if (!string.IsNullOrEmpty(strFileFullPath) && File.Exists(strFileFullPath))
            {
                try
                {
                    bDone = config.ReplaceLabConfigWithoutCheckExistingOrders(strFileFullPath);
                    if (bDone)
                    {
                        AlbumMaker.Utils.CommonData commonData = ObdeVan.ObdeVan.Config.CommonData;

                        commonData.ReadPrices();
                        commonData.LocalConfig.DownloadedConfigName = UpdateFileName;
                        commonData.SaveLocalConfig();
                        m_UpdateMessage = ApplicationTexts.Global.Text(56027);
                    }
                }
                catch (Exception exp)
                {
                    CrossPlatform.Tracer.SetLastError("UpdateContentAfterConfirm (ReplaceConfiguration): " + exp.ToString());
                }
                finally
                {
                    try
                    {
                        File.Delete(strFileFullPath);
                    }
                    catch (Exception e)
                    {
                        var err = e.Message;
                    }
                }
            }
            else
            {
                // If the file disappeared between the two steps nothing is applied, and the tracer
                // text becomes the message below.
                CrossPlatform.Tracer.SetLastError("File " + strFileFullPath + " was deleted before updating");
            }
            if (bDone == false)
            {
                if (m_UpdateMessage == string.Empty) m_UpdateMessage = CrossPlatform.Tracer.GetLastError();
            }
            ObdeVan.ObdeVan.ThreadProc.SetResult(bDone, CrossPlatform.Tracer.GetLastError(), 0);
            return bDone;
        }
        /// <summary>
        /// Starts the first half of a software update, UpdateSoftwareProc, on a new thread and
        /// returns at once. ThreadProc is initialised, told to send its finished event and set to
        /// state 1 before the thread starts, so the worker's SetResult lands on this run. Returns
        /// false only if creating or starting the thread threw.
        /// </summary>
        public static bool UpdateSoftware()
        {
            try
            {
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateSoftwareProc));
                ObdeVan.ObdeVan.ThreadProc.Init("UpdateSoftware");
                ObdeVan.ObdeVan.ThreadProc.SendThreadProcFinishedEvent = true;
                ObdeVan.ObdeVan.ThreadProc.CurrentState = 1;

                // A background thread does not keep the process alive if the application exits
                // during the update.
                t.IsBackground = true;
                t.Priority = System.Threading.ThreadPriority.Normal;
                t.Start();
                return true;
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("UpdateSoftware: " + exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// Starts the second half, UpdateSoftwareProc_MainStep2, the same way. It works from the
        /// static result paths left by a successful UpdateSoftwareProc, so it must follow that run.
        /// </summary>
        public static bool UpdateSoftware_Step2()
        {
            try
            {
                CrossPlatform.Tracer.Trace("Starting to run Software update - step 2. Bridge Version is : " + CrossPlatform.OsUtils.AssemblyName.Version.ToString());
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateSoftwareProc_MainStep2));
                ObdeVan.ObdeVan.ThreadProc.Init("UpdateSoftwareProc_MainStep2");
                ObdeVan.ObdeVan.ThreadProc.SendThreadProcFinishedEvent = true;
                ObdeVan.ObdeVan.ThreadProc.CurrentState = 1;

                t.IsBackground = true;
                t.Priority = System.Threading.ThreadPriority.Normal;
                t.Start();
                return true;
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("UpdateSoftware: " + exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// First half of a software update: download the package, unpack it and back up the current
        /// files. It then unpacks AlbumMaker.zip into TmpApp and stages the top-level files of its
        /// AlbumMaker.app/Contents/Frameworks folder, plus the current ElmeFen.exe.config, in a
        /// NewBridge folder under the temp path. Success posts an empty ThreadProc result with code
        /// 0 and leaves the paths in the static fields for the second half. A package without
        /// AlbumMaker.zip goes straight into the second half on this thread, and any failure posts
        /// code 2 with the tracer text.
        /// </summary>
        private static void UpdateSoftwareProc()
        {
            string filePath = string.Empty;
            string extractPath = string.Empty;
            string backupPath = string.Empty;
            string resultAlert = String.Empty;
            // The backup step fills these with parallel lists of original and backup paths. They
            // are declared here so the catch below can restore whatever was backed up.
            List<string> filesList = new List<string>();
            List<string> backupFilesList = new List<string>();
            m_SoftwareUpdateResultUpdateResult = 0;

            //Download
            try
            {
                filePath = DownloadSoftwareUpdate_Step1();
                CrossPlatform.Tracer.Trace("Software Update (Step 1): Update path is " + filePath);
                if (!String.IsNullOrEmpty(filePath))
                {
                    extractPath = ExtractSoftwareUpdate_Step2(filePath);
                    CrossPlatform.Tracer.Trace("Software Update (Step 1): Extract path is " + extractPath);
                    if (!String.IsNullOrEmpty(extractPath))
                    {
                        backupPath = BackupBeforeSoftUpdate_Step3(filesList, backupFilesList);
                        CrossPlatform.Tracer.Trace("Software Update (Step 1): Backup path is " + backupPath);
                        if (!String.IsNullOrEmpty(backupPath))
                        {
                            // Stored only after all three steps succeeded, because the second half
                            // runs later and reads them from these fields.
                            m_SoftwareUpdateResultBackupPath = backupPath;
                            m_SoftwareUpdateResultExtractPath = extractPath;
                            m_SoftwareUpdateResultUpdatePath = filePath;

                            //Extract AlbumMaker.zip and update the Bridge - when bridge updated it will call the second step to finish the update.
                            //so we create a temp directory where we extract the app

                            string binPath = Path.Combine(m_SoftwareUpdateResultExtractPath, "AlbumMaker.zip");
                            // Without AlbumMaker.zip no new bridge is staged. Marker 1 is set and
                            // the second half runs on this thread, posting its own result.
                            if (!File.Exists(binPath))
                            {
                                CrossPlatform.Tracer.Trace("Software Update (Step 1): File " + binPath + " does not exists");
                                m_SoftwareUpdateResultUpdateResult = 1;
                                UpdateSoftwareProc_MainStep2();
                                return;
                            }

                            CrossPlatform.Tracer.Trace("Software Update (Step 1): File " + binPath + " exist");

                            try
                            {
                                m_SoftwareUpdateResultUpdateResult = 2;
                                string tmpBinPath = Path.Combine(m_SoftwareUpdateResultExtractPath, "TmpApp");
                                CrossPlatform.Tracer.Trace("Software Update (Step 1): temp app will be " + tmpBinPath);

                                // Unpacks into TmpApp inside the extract folder. A failure only
                                // sets the alert, and the method falls through to the common error
                                // exit at the end.
                                if (!XCode.P7zUnpackZipShellCommand(binPath, tmpBinPath, string.Empty))
                                {
                                    resultAlert = "Cannot extract file '" + binPath + "'";
                                    CrossPlatform.Tracer.Trace("Software Update (Step 1):" + resultAlert);
                                }
                                else
                                {
                                    string tmpBinBridgePath = Path.Combine(tmpBinPath, "AlbumMaker.app");
                                    tmpBinBridgePath = Path.Combine(tmpBinBridgePath, "Contents");
                                    tmpBinBridgePath = Path.Combine(tmpBinBridgePath, "Frameworks");
                                    CrossPlatform.Tracer.Trace("Software Update (Step 1): bridge directory is " + tmpBinBridgePath);

                                    // Each failure in this chain sets its own alert and falls
                                    // through to the common error exit.
                                    if (!Directory.Exists(tmpBinBridgePath))
                                    {
                                        resultAlert = "Could not find ObdeVan.exe in '" + tmpBinBridgePath + "'";
                                    }
                                    else
                                    {
                                        string[] binFiles = Directory.GetFiles(tmpBinBridgePath, "*.*", SearchOption.TopDirectoryOnly);
                                        CrossPlatform.Tracer.Trace("Software Update (Step 1): Found " + binFiles.Length + " files in temp app directory");

                                        if (binFiles.Length == 0)
                                        {
                                            resultAlert = "Could not find any file in '" + tmpBinBridgePath + "'";
                                        }
                                        else
                                        {
                                            // Any NewBridge folder from an earlier run is removed
                                            // first, ignoring errors. Copies below overwrite any
                                            // files that remain.
                                            string bridgePath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), "NewBridge");
                                            if (Directory.Exists(bridgePath))
                                            {
                                                try
                                                {
                                                    Directory.Delete(bridgePath, true);
                                                }
                                                catch { }
                                            }

                                            CrossPlatform.Tracer.Trace("Software Update (Step 1): Creating directory " + bridgePath);
                                            Directory.CreateDirectory(bridgePath);
                                            for (int i = 0; i < binFiles.Length; i++)
                                            {
                                                string src = binFiles[i];
                                                string dsn = Path.Combine(bridgePath, Path.GetFileName(src));

                                                File.Copy(src, dsn, true);
                                            }
                                            // The running bundle's ElmeFen.exe.config is copied
                                            // last with overwrite, so it replaces any config among
                                            // the staged package files.
                                            string configPath = Path.Combine(CrossPlatform.OsUtils.BundleDirectory, "Contents");
                                            configPath = Path.Combine(configPath, "Frameworks");
                                            configPath = Path.Combine(configPath, "ElmeFen.exe.config");
                                            string configDest = Path.Combine(bridgePath, Path.GetFileName(configPath));
                                            CrossPlatform.Tracer.Trace("Software Update (Step 1): Copying config file from " + configPath + " to " + configDest);
                                            File.Copy(configPath, configDest, true);

                                            // Path of the staged executable. The ThreadProc result
                                            // posted next is empty with code 0, so callers learn
                                            // of success from the code.
                                            m_SoftwareUpdateResultNewBridgePath = Path.Combine(bridgePath, "ElmeFen.exe");
                                            ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, string.Empty, 0);

                                            CrossPlatform.Tracer.Trace("Software Update (Step 1): Finished successfully");
                                            return;
                                        }
                                    }
                                }
                            }
                            catch (Exception updex)
                            {
                                resultAlert = "Error during binary update:\r\n" + updex.ToString();
                            }
                        }
                        else
                        {
                            resultAlert = "Cannot backup before update";
                        }
                    }
                    else
                    {
                        resultAlert = "Downloaded update is corrupt";
                    }
                }
                else
                {
                    resultAlert = "Cannot download update";
                }
            }
            catch (Exception exp)
            {
                // An unexpected exception rolls back: backup files are copied over the originals,
                // the download and backup are removed, and the progress bar is closed.
                RestoreUpdate(backupFilesList, filesList);
                CleanUpdate_Step6(filePath, extractPath, backupPath);
                XCode.EndProgressBar();
                ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, "Error updating: " + exp.ToString(), 2);
                return;
            }

            // An error already recorded by a step is kept in preference to the local alert.
            if (String.IsNullOrEmpty(CrossPlatform.Tracer.GetLastError())) CrossPlatform.Tracer.SetLastError(resultAlert);

            XCode.EndProgressBar();
            ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, "Error updating: " + CrossPlatform.Tracer.GetLastError(), 2);
        }
        /// <summary>
        /// Second half: applies the extracted package's content and prices, removes the download
        /// and backup, and reports through ThreadProc whether a binary folder needs installing. It
        /// reads only the static result paths, so it can run after the first half on another
        /// thread.
        /// </summary>
        private static void UpdateSoftwareProc_MainStep2()
        {
            string resultAlert = string.Empty;

            // When the name is empty it takes the extract folder's name.
            // ExtractSoftwareUpdate_Step2 names that folder after the download without its
            // extension, so it still carries the version segment RunContentUpdate_Step5 parses.
            if (String.IsNullOrEmpty(m_UpdateFileName))
            {
                try
                {
                    m_UpdateFileName = Path.GetFileName(m_SoftwareUpdateResultExtractPath);
                }
                catch { }
            }
            CrossPlatform.Tracer.Trace("Software Update (Step 2): UpdateFileName is " + UpdateFileName);
            //Update content and price
            try
            {
                if (RunContentUpdate_Step5(m_SoftwareUpdateResultExtractPath))
                {
                    CrossPlatform.Tracer.Trace("Software Update (Step 2): RunContentUpdate_Step5 was successfull");

                    // Prices are applied only after the content update succeeded.
                    // RunPriceUpdate_Step5_1 returns true on all its paths, exceptions included.
                    if (RunPriceUpdate_Step5_1(m_SoftwareUpdateResultExtractPath))
                    {
                        CrossPlatform.Tracer.Trace("Software Update (Step 2): RunContentUpdate_Step5_1 was successfull");

                        CleanUpdate_Step6(m_SoftwareUpdateResultUpdatePath, m_SoftwareUpdateResultExtractPath, m_SoftwareUpdateResultBackupPath);

                        // Looks for files under AlbumMaker.App in the extract folder;
                        // CleanUpdate_Step6 above leaves that folder in place.
                        string strNewPath = Path.Combine(m_SoftwareUpdateResultExtractPath, "AlbumMaker.App");
                        CrossPlatform.Tracer.Trace("Software Update (Step 2): Bin update path is " + strNewPath);

                        bool needsToBinUpdate = false;

                        try
                        {
                            // A missing folder makes GetFiles throw, which is swallowed and leaves
                            // needsToBinUpdate false.
                            if (Directory.GetFiles(strNewPath, "*.*", SearchOption.AllDirectories).Length > 0)
                                needsToBinUpdate = true;
                        }
                        catch (Exception exBin)
                        {
                        }
                        CrossPlatform.Tracer.Trace("Software Update (Step 2):needsToBinUpdate is " + needsToBinUpdate);
                        if (needsToBinUpdate)
                        {
                            // A non-empty result string hands the binary folder to the caller, and
                            // the same path goes to UpdateNameToPlist.
                            ObdeVan.ObdeVan.ThreadProc.SetResult(strNewPath, string.Empty, 0);
                            ObdeVan.ObdeVan.UpdateNameToPlist(strNewPath);
                        }
                        else
                        {
                            ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, string.Empty, 0);
                        }

                        XCode.EndProgressBar();

                        CrossPlatform.Tracer.Trace("Software Update (Step 2):succeeded");
                        return;

                    }
                    resultAlert = "Cannot update prices";
                }
                else
                {
                    resultAlert = "Cannot update contents";
                }
            }
            catch (Exception exp)
            {
                XCode.EndProgressBar();
                ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, "Error updating: " + exp.ToString(), 2);
                return;
            }

            if (String.IsNullOrEmpty(CrossPlatform.Tracer.GetLastError())) CrossPlatform.Tracer.SetLastError(resultAlert);

            XCode.EndProgressBar();
            ObdeVan.ObdeVan.ThreadProc.SetResult(string.Empty, "Error updating: " + CrossPlatform.Tracer.GetLastError(), 2);

        }
        /// <summary>
        /// Downloads UpdateFileName synchronously into the application startup folder with the
        /// configured FTP settings. Returns the local path, or empty if the name is empty, the
        /// transfer failed, or the file is absent afterwards.
        /// </summary>
        private static string DownloadSoftwareUpdate_Step1()
        {
            m_UpdateMessage = string.Empty;
            if (UpdateFileName == String.Empty)
            {
                CrossPlatform.Tracer.SetLastError("DownloadAndUpdateContentStep1: UpdateFileName is empty");
                return string.Empty;
            }

            var commonData = ObdeVan.ObdeVan.Config.CommonData.ConfigData;
            var ftpSettings = new FTPSettings()
            {
                FTPHost = commonData.FtpAddress,
                FTPPort = commonData.FtpPort,
                FTPUserName = commonData.FtpUser,
                FTPPassword = commonData.FtpPwd,
                FTPWorkDir = commonData.FtpConfigDir,
                FTPUseRelativePath = commonData.FtpUseRelativePath
            };

            var ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(ftpSettings);
            FileSupport.ResolveWorkingDir();
            string strFileToDownload = Path.Combine(OsUtils.ApplicationStartup, UpdateFileName);
            var ok = FTPAgent.TransferFileExSync(ftpAgent, UpdateFileName, strFileToDownload, true, true);

            if (!ok) return string.Empty;

            if (!File.Exists(strFileToDownload))
            {
                CrossPlatform.Tracer.SetLastError("DownloadSoftwareUpdate_Step1: file " + strFileToDownload + " doesn't exists");
                return string.Empty;
            }
            return strFileToDownload;
        }
        /// <summary>
        /// Unpacks the download into a temp folder named after the file without its extension, so
        /// Setup.zip goes to &lt;temp&gt;/Setup. A leftover folder of that name is deleted first,
        /// and a failed delete aborts, so old and new files are not merged. Returns the folder, or
        /// empty on any failure.
        /// </summary>
        private static string ExtractSoftwareUpdate_Step2(string downloadedFilePath)
        {
            if (!File.Exists(downloadedFilePath))
            {
                CrossPlatform.Tracer.SetLastError("DownloadSoftwareUpdate_Step1: file " + downloadedFilePath + " doesn't exists");
                return string.Empty;
            }
            
            string extractPath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), Path.GetFileNameWithoutExtension(downloadedFilePath));
            if (Directory.Exists(extractPath))
            {
                try
                {
                    Directory.Delete(extractPath, true);
                }
                catch (Exception exp)
                {
                    CrossPlatform.Tracer.SetLastError("When deleting extract path (" + extractPath + "): " + exp.ToString());
                    return string.Empty;
                }
            }
            
            bool bRet = XCode.UnpackZip(downloadedFilePath, extractPath);
            if (bRet == false) return string.Empty;
            
            if (!Directory.Exists(extractPath)) 
            {
                CrossPlatform.Tracer.SetLastError("error extracting to " + extractPath);
                return string.Empty;
            }

            string filePath = extractPath;
            return filePath;
        }
        /// <summary>
        /// Copies the current installation into &lt;temp&gt;/SoftwareUpdateBackup and returns that
        /// folder, or empty on the first failure. Sources and targets are appended to the caller's
        /// lists in parallel. Top-level files of the startup folder map to Contents/&lt;name&gt;,
        /// and every file under LangFolder keeps its relative path under Lang, so
        /// &lt;LangFolder&gt;/en/a.txt maps to SoftwareUpdateBackup/Lang/en/a.txt. Because the
        /// lists belong to the caller, entries already added remain after a failure here.
        /// </summary>
        private static string BackupBeforeSoftUpdate_Step3(List<string> filesToBackup, List<string> backupFiles)
        {
            try
            {
                string bundlePath = CrossPlatform.OsUtils.BundleDirectory;
                string binFilePath = CrossPlatform.OsUtils.ApplicationStartup;
                string localPath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.LangFolder;
                string backupPath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), "SoftwareUpdateBackup");

                int i = 0;

                // first marks where this batch starts, so only the newly added sources get a
                // backup path and the two lists stay index-aligned.
                int first = filesToBackup.Count;
                filesToBackup.AddRange(Directory.GetFiles(binFilePath, "*.*", SearchOption.TopDirectoryOnly));

                for (i = first; i < filesToBackup.Count; i++)
                {
                    // Removing the root folder and leading separators leaves the relative path,
                    // which is then placed under the Contents folder of the backup.
                    string backupSrc = filesToBackup[i].Replace(binFilePath, String.Empty);
                    backupSrc = backupSrc.Trim(new char[] { '/', '\\' });
                    backupSrc = Path.Combine("Contents", backupSrc);
                    backupSrc = Path.Combine(backupPath, backupSrc);
                    backupFiles.Add(backupSrc);
                }

                first = filesToBackup.Count;
                filesToBackup.AddRange(Directory.GetFiles(localPath, "*.*", SearchOption.AllDirectories));

                for (i = first; i < filesToBackup.Count; i++)
                {
                    string backupSrc = filesToBackup[i].Replace(localPath, String.Empty);
                    backupSrc = backupSrc.Trim(new char[] { '/', '\\' });
                    backupSrc = Path.Combine("Lang", backupSrc);
                    backupSrc = Path.Combine(backupPath, backupSrc);
                    backupFiles.Add(backupSrc);
                }

                //BACKUP!
                XCode.PrgoressBarInit(0, filesToBackup.Count, 1);
                // Folders are created on demand. A failure to create one or to copy a file stops
                // the backup and returns empty, which UpdateSoftwareProc reports as a backup
                // failure.
                for (i = 0; i < filesToBackup.Count; i++)
                {
                    string src = filesToBackup[i];
                    string dsn = backupFiles[i];

                    string folder = Path.GetDirectoryName(dsn);
                    if (!Directory.Exists(folder))
                    {
                        try
                        {
                            Directory.CreateDirectory(folder);
                        }
                        catch (Exception exp)
                        {
                            string err = "Error creating directory " + folder + ":\n" + exp.ToString();
                            CrossPlatform.Tracer.SetLastError(err);
                            return string.Empty;
                        }
                    }

                    try
                    {
                        File.Copy(src, dsn, true);
                    }
                    catch (Exception exp)
                    {
                        string err = "Error in copying " + src + " to " + dsn + ":\n" + exp.ToString();
                        CrossPlatform.Tracer.SetErrorLog(err, 1);
                        return string.Empty;
                    }

                    XCode.ProgressBarStep(i);
                }

                return backupPath;
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("BackupBeforeSoftUpdate_Step3: " + exp.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// Copies every file under &lt;updatePath&gt;/AlbumMaker.App into the bundle directory,
        /// keeping relative paths and creating folders as needed. Returns false on the first
        /// exception after recording it as the last error; files copied before it stay in place.
        /// </summary>
        private static bool RunBinUpdate_Step4(string updatePath)
        {
            string binFilePath = CrossPlatform.OsUtils.BundleDirectory;
            string path = Path.Combine(updatePath, "AlbumMaker.App");
            List<string> filesList = new List<string>();

            try
            {
                filesList.AddRange(Directory.GetFiles(path, "*.*", SearchOption.AllDirectories));

                XCode.PrgoressBarInit(0, filesList.Count, 1);
                for (int i = 0; i < filesList.Count; i++)
                {
                    string src = filesList[i];
                    string dsn = src.Replace(path, String.Empty);
                    dsn = dsn.Trim(new char[] { '/', '\\' });
                    dsn = Path.Combine(binFilePath, dsn);
                    string folder = Path.GetDirectoryName(dsn);
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

                    File.Copy(src, dsn, true);
                    XCode.ProgressBarStep(i);
                }
                return true;
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("RunBinUpdate_Step4:\n" + exp.ToString());
            }
            return false;
        }

        /// <summary>
        /// Installs the first .dat file from &lt;updatePath&gt;/MPR500 Pro 5/Prices as Prices.dat
        /// in the startup folder when the agent reports it against LastPricesName, then writes its
        /// name to LAST_PRICES_NAME in AlbumMaker.ini. Returns true on every path, including a
        /// missing folder, no files, no newer file, an ini that cannot be opened, and an exception,
        /// which is only logged.
        /// </summary>
        private static bool RunPriceUpdate_Step5_1(string updatePath)
        {
            try
            {
                CrossPlatform.Tracer.Trace("PriceFile: Start");

                var priceFolder = Path.Combine(updatePath, "MPR500 Pro 5");
                priceFolder = Path.Combine(priceFolder, "Prices");

                CrossPlatform.Tracer.Trace("PriceFile: PriceFolder - " + priceFolder);

                if (!Directory.Exists(priceFolder))
                {
                    CrossPlatform.Tracer.Trace("PriceFile: PriceFolder does not exists");
                    return true;
                }

                var priceFileList = Directory.GetFiles(priceFolder, "*.dat", SearchOption.TopDirectoryOnly);

                if (priceFileList.Length == 0)
                {
                    CrossPlatform.Tracer.Trace("PriceFile: prices list is 0");
                    return true;
                }

                // Only the first file in the array from GetFiles is considered; nothing here sorts
                // that array.
                var newPricesPath = priceFileList[0];
                var newPriceFileName = Path.GetFileName(newPricesPath);

                CrossPlatform.Tracer.Trace("newPriceFileName: " + newPriceFileName);


                var updM = new AlbumMakerUpdateManager();
                var lastModified = DateTime.Now;
                // A one-entry listing is built from the local file, with its size taken by reading
                // the whole file. It is handed to the agent as its FileList before
                // CheckContentUpdate is asked about the Prices id.
                var ftpPriceFile = new FTPFile(1, 
                    "", 
                    newPriceFileName,
                    File.ReadAllBytes(newPricesPath).Length,
                    false,
                    ref lastModified);

                CrossPlatform.Tracer.Trace("FtpPriceFile : " + ftpPriceFile.Name + ", size: " + ftpPriceFile.Size);
                updM.m_UpdateAgent.FileList = new FTPFile[] { ftpPriceFile };

                string strUpdateMessage = string.Empty;
                string strUpdateFileName = string.Empty;
                var currentPriceFile = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastPricesName;
                CrossPlatform.Tracer.Trace("Current Price version : " + currentPriceFile);

                bool bIsPriceFileOutDated = updM.m_UpdateAgent.CheckContentUpdate(ObdeVan.ObdeVan.Config.CommonData.ConfigData, currentPriceFile,
                    false, "Prices", ".dat", false, string.Empty, ref strUpdateMessage, ref strUpdateFileName);

                // An empty name from the agent means no newer prices file, which counts as
                // success.
                if (string.IsNullOrEmpty(strUpdateFileName))
                {
                    CrossPlatform.Tracer.Trace("Did not find price file to be current");
                    return true;
                }

                var newPriceRealPath = Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "Prices.dat");

                CrossPlatform.Tracer.Trace("Destination: " + newPriceRealPath);

                File.Copy(newPricesPath, newPriceRealPath, true);

                var iniPath = Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "AlbumMaker.ini");

                CrossPlatform.Tracer.Trace("AlbumMaker.ini: " + iniPath);
                var parser = new CfgFileParser();
                // If AlbumMaker.ini cannot be opened, the new Prices.dat stays installed but the
                // recorded name is not updated.
                if (!parser.OpenFile(iniPath, FileMode.Open)) return true;

                parser.SetData("", "LAST_PRICES_NAME", newPriceFileName);
                parser.SaveData();
                parser.CloseFile();

            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("RunPriceUpdate_Step5_1: error:\r\n" + exp.ToString());
                CrossPlatform.Tracer.Trace("Error: " + exp.ToString());
            }


            return true;
        }

        /// <summary>
        /// Applies the extracted package to the installation in stages, each guarded separately. It
        /// unpacks AlbumMaker.zip into the package folder, rewrites ElmeFen.exe.config inside the
        /// unpacked app, merges ExtraContent.zip into the MPR500 Pro 5 tree and copies
        /// BundleContent into the unpacked app. It then copies the MPR500 Pro 5 tree over the
        /// startup folder, keeping eleven AlbumMaker.ini settings, and records the new version in
        /// UpdateManager.ini. Returns true only when those last stages complete; a failed unpack of
        /// either zip returns false at once, while errors in the config, ExtraContent and
        /// BundleContent stages are only logged.
        /// </summary>
        private static bool RunContentUpdate_Step5(string updatePath)
        {
            string appPath = Path.Combine(updatePath, "AlbumMaker.app");
            string zipPath = Path.Combine(updatePath, "AlbumMaker.zip");
            string extraPath = Path.Combine(updatePath, "ExtraContent.zip");
            string bundlePath = Path.Combine(updatePath, "MPR500 Pro 5");
            string udpIniPath = Path.Combine(bundlePath, "AlbumMaker.ini");
            List<string> filesList = new List<string>();
            string mainPath = CrossPlatform.OsUtils.ApplicationStartup;
            string currentIniPath = Path.Combine(mainPath, "AlbumMaker.ini");
            bool hasIni = false;
            List<string> listIniRead = new List<string>();
            // These eleven keys are read from the installed AlbumMaker.ini before the copy and
            // written back after it, so the package's ini cannot reset local values such as LANG
            // or LAST_ORDER_ID.
            List<string> iniFormat = new List<string>(new string[] { "BASE_FOLDER",
                "DOWNLOADED_CONFIG_NAME",
                "INSTALL_INITIALIZED",
                "LANG",
                "LAST_CONFIG_FOLDER",
                "LAST_CONFIG_NAME",
                "LAST_ORDER_ID",
                "LAST_PICTURE_FOLDER",
                "LAST_PRICE_FOLDER",
                "LAST_PRICES_NAME",
                "LAST_SETUP_FILE" });
            // An absent AlbumMaker.zip is not an error; the later stages run on whatever the
            // package already contains.
            if (File.Exists(zipPath))
            {

                if (!XCode.P7zUnpackZipShellCommand(zipPath, updatePath, string.Empty))
                {
                    CrossPlatform.Tracer.SetErrorLog("Unpack bundle: " + zipPath + " : could not unpack bundle", 2);
                    return false;
                }
            }
            try
            {
                if (Directory.Exists(appPath))
                {
                    string fwPath = Path.Combine(appPath, "Contents");
                    fwPath = Path.Combine(fwPath, "Frameworks");
                    fwPath = Path.Combine(fwPath, "ElmeFen.exe.config");

                    if (File.Exists(fwPath))
                    {
                        string bridgefw = Path.Combine(CrossPlatform.OsUtils.BundleDirectory, "Contents");
                        bridgefw = Path.Combine(bridgefw, "Frameworks");

                        string qtGLPath = Path.Combine(bridgefw, "MPQTGraphicLib.framework");
                        qtGLPath = Path.Combine(qtGLPath, "Versions");
                        qtGLPath = Path.Combine(qtGLPath, "A");
                        qtGLPath = Path.Combine(qtGLPath, "MPQTGraphicLib");

                        string zipUtilPath = Path.Combine(bridgefw, "MPZipUtils.framework");
                        zipUtilPath = Path.Combine(zipUtilPath, "Versions");
                        zipUtilPath = Path.Combine(zipUtilPath, "A");
                        zipUtilPath = Path.Combine(zipUtilPath, "MPZipUtils");

                        // The generated file holds Mono dllmap entries that point MPQTGraphicLib
                        // and MPZipUtils at the framework binaries inside the running bundle, for
                        // example
                        // <bundle>/Contents/Frameworks/MPZipUtils.framework/Versions/A/MPZipUtils.
                        string strConfigFile = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
                        strConfigFile += "<configuration>\r\n";
                        strConfigFile += "<dllmap dll=\"MPQTGraphicLib\" target=\"" + qtGLPath + "\"/>\r\n";
                        strConfigFile += "<dllmap dll=\"MPZipUtils\" target=\"" + zipUtilPath + "\"/>\r\n";
                        strConfigFile += "</configuration>\r\n";

                        File.WriteAllText(fwPath, strConfigFile, Encoding.UTF8);
                    }
                }
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("On .Config file Internal Update: " + exp.ToString(), 2);
            }

            string extraContentFolder = Path.Combine(updatePath, "ExtraContent");
            try
            {
                if (File.Exists(extraPath))
                {
                    try
                    {
                        // Errors creating the folder are ignored here.
                        Directory.CreateDirectory(extraContentFolder);
                    }
                    catch (Exception exD)
                    {
                        string qDummy = exD.Message;
                    }
                    if (!XCode.P7zUnpackZipShellCommand(extraPath, extraContentFolder, string.Empty))
                    {
                        CrossPlatform.Tracer.SetErrorLog("Unpack ExtraContent: " + extraPath + " : could not unpack ExtraContent", 2);
                        return false;
                    }
                    // Each extracted file is copied to the same relative path under the MPR500 Pro
                    // 5 tree, so the main copy below installs it with the rest.
                    string[] extraFiles = Directory.GetFiles(extraContentFolder, "*.*", SearchOption.AllDirectories);
                    for (int i = 0; i < extraFiles.Length; i++)
                    {
                        string src = extraFiles[i];
                        string dsn = src.Replace(extraContentFolder, String.Empty);
                        dsn = dsn.Trim(new char[] { '/', '\\' });
                        dsn = Path.Combine(bundlePath, dsn);

                        string folder = Path.GetDirectoryName(dsn);
                        if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                        File.Copy(src, dsn, true);
                    }
                }
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("On ExtraContent Internal Update: " + exp.ToString(), 2);
            }

            try
            {
                //copy bundle content
                string bundleContentPath = Path.Combine(updatePath, "BundleContent");
                //copy app Content
                if (Directory.Exists(appPath) && Directory.Exists(bundleContentPath))
                {
                    // BundleContent files are copied into the unpacked AlbumMaker.app, and only
                    // when both folders exist.
                    filesList.AddRange(Directory.GetFiles(bundleContentPath, "*.*", SearchOption.AllDirectories));
                    XCode.PrgoressBarInit(0, filesList.Count, 1);
                    for (int i = 0; i < filesList.Count; i++)
                    {
                        string src = filesList[i];
                        string dsn = src.Replace(bundleContentPath, String.Empty);
                        dsn = dsn.Trim(new char[] { '/', '\\' });
                        dsn = Path.Combine(appPath, dsn);
                        string folder = Path.GetDirectoryName(dsn);
                        if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                        // On Windows a failed copy is logged and skipped, so one locked file does
                        // not stop the update. Elsewhere the exception ends this stage.
                        if (CrossPlatform.OsUtils.IsWin)
                        {
                            try
                            {
                                File.Copy(src, dsn, true);
                            }
                            catch (Exception err1)
                            {
                                CrossPlatform.Tracer.SetErrorLog("Content update, when copied under windows file " + src + " to " + dsn + ": " + err1.ToString(), 2);
                            }

                        }
                        else
                        {
                            File.Copy(src, dsn, true);
                        }
                        XCode.ProgressBarStep(i);
                    }
                }
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("On Bundle Internal Update: " + exp.ToString(), 2);
            }

            filesList.Clear();
            try
            {
                // Settings are kept only when the package ships its own AlbumMaker.ini. The values
                // are read from the installed file, and failing to open it aborts the stage.
                if (File.Exists(udpIniPath)) hasIni = true;
                if (hasIni)
                {
                    CfgFileParser parser = new CfgFileParser();
                    if (!parser.OpenFile(currentIniPath, FileMode.Open)) throw new Exception("Corrupted AlbumMaker.ini on update side");
                    for (int i = 0; i < iniFormat.Count; i++)
                    {
                        listIniRead.Add(parser.GetData("", iniFormat[i]));
                    }
                    parser.CloseFile();
                }

                // The MPR500 Pro 5 tree is mirrored onto the startup folder: <tree>/Prices/x.dat
                // goes to <startup>/Prices/x.dat.
                filesList.AddRange(Directory.GetFiles(bundlePath, "*.*", SearchOption.AllDirectories));
                XCode.PrgoressBarInit(0, filesList.Count, 1);
                for (int i = 0; i < filesList.Count; i++)
                {
                    string src = filesList[i];
                    string dsn = src.Replace(bundlePath, String.Empty);
                    dsn = dsn.Trim(new char[] { '/', '\\' });
                    dsn = Path.Combine(mainPath, dsn);
                    string folder = Path.GetDirectoryName(dsn);
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    if (CrossPlatform.OsUtils.IsWin)
                    {
                        try
                        {
                            File.Copy(src, dsn, true);
                        }
                        catch (Exception err)
                        {
                            CrossPlatform.Tracer.SetErrorLog("Content update, when copied under windows file " + src + " to " + dsn + ": " + err.ToString(), 2);
                        }

                    }
                    else
                    {
                        File.Copy(src, dsn, true);
                    }
                    XCode.ProgressBarStep(i);
                }

                // The saved values are written back by position, since listIniRead[i] was read for
                // iniFormat[i].
                if (hasIni)
                {
                    CfgFileParser parser = new CfgFileParser();
                    parser.OpenFile(currentIniPath, FileMode.Open);
                    for (int i = 0; i < iniFormat.Count; i++)
                    {
                        parser.SetData("", iniFormat[i], listIniRead[i]);
                    }
                    parser.SaveData();
                    parser.CloseFile();
                }

                try
                {
                    string iniPath = Path.Combine(mainPath, "UpdateManager.ini");
                    // The version is the text before the first FTP_SEPARATOR_B, then the last
                    // FTP_SEPARATOR_A segment of that. For a name built by GetUpdateFormatName as
                    // AlbumSetup+A+Setup+A+V+B+1234.zip, where A and B are the separators, this
                    // yields V. A name without separator B makes Substring throw, and this stage
                    // returns false.
                    string newVersion = m_UpdateFileName.Substring(0, m_UpdateFileName.IndexOf(UpdateManagerAgent.FTP_SEPARATOR_B));
                    newVersion = newVersion.Split(UpdateManagerAgent.FTP_SEPARATOR_A)[newVersion.Split(UpdateManagerAgent.FTP_SEPARATOR_A).Length - 1];
                    CfgFileParser parser = new CfgFileParser();
                    parser.OpenFile(iniPath, FileMode.Open);
                    parser.SetData("CURRENT_VERSION", "AlbumSetup", newVersion);
                    parser.DeleteData("CURRENT_VERSION", "NEEDS_FORCED_PATCH");
                    parser.SaveData();
                    parser.CloseFile();
                }
                catch (Exception exp)
                {
                    CrossPlatform.Tracer.SetLastError("Update UpdateManager.ini: " + exp.ToString());
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("RunContentUpdate_Step5:\n" + exp.ToString());
            }
            return false;
        }
        /// <summary>
        /// Deletes the downloaded package and the backup folder, logging each failure separately.
        /// The extracted folder stays in place, and the method always returns true.
        /// </summary>
        private static bool CleanUpdate_Step6(string updatePath, string extractPath, string backupPath)
        {
            try
            {
                File.Delete(updatePath);
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("CleanUpdate_Step6: " + updatePath + ":\n" + exp.ToString());
            }
            try
            {
                Directory.Delete(backupPath, true);
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetErrorLog("CleanUpdate_Step6: " + backupPath + ":\n" + exp.ToString());
            }
            return true;
        }
        /// <summary>
        /// Copies each backup file back to the original at the same index, creating folders as
        /// needed. On Windows a failed copy is recorded and skipped. Elsewhere, or on any other
        /// exception, it stops and returns false with the file pair in the error text.
        /// </summary>
        private static bool RestoreUpdate(List<string> backupFiles, List<string> originalFiles)
        {
            string strB1 = string.Empty;
            string strB2 = string.Empty;
            try
            {
                XCode.PrgoressBarInit(backupFiles.Count, 0, 1);
                for (int i = 0; i < backupFiles.Count; i++)
                {
                    strB1 = backupFiles[i];
                    strB2 = originalFiles[i];

                    string folder = Path.GetDirectoryName(strB2);
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    if (CrossPlatform.OsUtils.IsWin)
                    {
                        try
                        {
                            File.Copy(strB1, strB2, true);
                        }
                        catch (Exception err1)
                        {
                            CrossPlatform.Tracer.SetLastError("On Restore file " + strB1 + " to " + strB2 + ": " + err1.ToString(), 2);
                        }
                    }
                    else
                    {
                        File.Copy(strB1, strB2, true);
                    }
                    XCode.ProgressBarNext();
                }
            }
            catch (Exception exp)
            {
                CrossPlatform.Tracer.SetLastError("RestoreUpdate: (file = " + strB1 + ", destination = " + strB2 +"):\n"+ exp.ToString());
                return false;
            }
            return true;
        }

        // Software Updater
        public static bool CheckAndUpdateLatestVersion()
		{
            // Resets the shared results, asks a fresh agent for a software update and keeps its
            // file listing for the later data and content checks. On a hit it stores the agent's
            // file name, a localized message with the update's name and date, and type 0.
            // Otherwise it sets ConnectedToInternet from a No_Error result and clears
            // CanCheckForUpdates on a settings error or a lost connection.
            m_UpdateFileName = string.Empty;
            m_UpdateMessage = string.Empty;
            m_UpdateType = -1;

			m_fileList = null;
            m_ConnectedToInternet = true;
			AlbumMakerUpdateManager objAlbumMakerUpdateManager = new AlbumMakerUpdateManager();
			bool bSoftwareUpdate = objAlbumMakerUpdateManager.CheckForUpdates();

			// The listing is saved whether or not an update was found.
			m_fileList = objAlbumMakerUpdateManager.m_UpdateAgent.FileList;
			
			if( bSoftwareUpdate )
			{
				string strUpdateMessage = ApplicationTexts.Global.Text(52150);
				strUpdateMessage += "\n";
				strUpdateMessage += "\n" + ApplicationTexts.Global.Text(52151) + " : " + objAlbumMakerUpdateManager.m_UpdateAgent.UpdateName;
				strUpdateMessage += "\n" + ApplicationTexts.Global.Text(52152) + " : " + objAlbumMakerUpdateManager.m_UpdateAgent.UpdateVersionDate.ToLongDateString();
				strUpdateMessage += "\n";
				strUpdateMessage += "\n" + ApplicationTexts.Global.Text(52153);
				m_UpdateFileName = objAlbumMakerUpdateManager.m_UpdateAgent.UpdateFileName;
				m_UpdateMessage = strUpdateMessage;
				m_UpdateType = 0;

				return true;
			}
			else
			{
                // No_Error with no update still counts as connected. Settings_Error leaves the
                // connection flag false and also blocks further checks.
                m_ConnectedToInternet = (objAlbumMakerUpdateManager.m_UpdateAgent.ErrorType == FTPAgent.TransferErrors.No_Error);
                m_CanCheckForUpdates = (objAlbumMakerUpdateManager.m_UpdateAgent.ErrorType != FTPAgent.TransferErrors.Settings_Error);
                m_CanCheckForUpdates = m_CanCheckForUpdates && m_ConnectedToInternet;
			}
            return false;
		}

        /// <summary>
        /// Shared configuration helper, built from the common data before first use and replaced by
        /// DownloadAndUpdateContentStep2. UpdateContentAfterConfirm works on that replacement.
        /// </summary>
        static AlbumMaker.Utils.ConfigUtils config = new AlbumMaker.Utils.ConfigUtils(ObdeVan.ObdeVan.Config.CommonData);

		/// <summary>
		/// Writes an update entry for STR_UPDATE_ID with a version made from the current time. That
		/// version is kept for RenameUpdateFile, which must therefore run afterwards.
		/// </summary>
		public static bool UpdateIniFile( string IniFilePath, CommonConfigData CommonConfig)
		{
			string strUpdateCommand = STR_UPDATE_ID;
			string strUpdateVersion = UpdateManagerAgent.FromVersionDate(DateTime.Now);
			m_CurrentVersionNumber = strUpdateVersion;
			return UpdateManagerConfig.UpdateIniFile( IniFilePath, strUpdateCommand, strUpdateVersion, CommonConfig);
		}

		/// <summary>
		/// Renames a file to the update naming format in its own folder by copying and then
		/// deleting, and returns the new full path. Returns empty if the file does not exist, and
		/// the unchanged name after showing the exception in a message box if anything fails.
		/// </summary>
		public static string RenameUpdateFile( string FileName)
		{
			FileInfo ffInfo = null;
			string strTempFileName = string.Empty;

			try
			{
				ffInfo = new FileInfo(FileName);
				if( ffInfo.Exists)
				{
					strTempFileName = GetUpdateFormatName( STR_UPDATE_ID, FileName, m_CurrentVersionNumber, ffInfo.Length);
					strTempFileName = Path.Combine( ffInfo.DirectoryName, strTempFileName);

					ffInfo.CopyTo( strTempFileName, true);
					ffInfo.Delete();
				}
			}
			catch( Exception ex)
			{
                string message = ex.Message;
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                return FileName;
			}
			
			return strTempFileName;
		}

		/// <summary>
		/// Builds an update file name: STR_UPDATE_ID, the bare name and the version joined by
		/// FTP_SEPARATOR_A, then FTP_SEPARATOR_B, then the size in bytes followed by the extension.
		/// For Setup.zip, version V and 1234 bytes, with separators A and B, the result is
		/// AlbumSetup+A+Setup+A+V+B+1234.zip with nothing between the parts. RunContentUpdate_Step5
		/// reads V back from this layout.
		/// </summary>
		public static string GetUpdateFormatName( string updateName, string fileName, string versionNumber, long length)
		{
			string strSeparatorA = string.Empty + UpdateManagerAgent.FTP_SEPARATOR_A;
			string strSeparatorB = string.Empty + UpdateManagerAgent.FTP_SEPARATOR_B;
			string strJustName = Path.GetFileNameWithoutExtension( fileName);
			string strLength = length.ToString();
			string strExtension = Path.GetExtension( fileName);
			
			string strFormat = "{0}" + strSeparatorA + "{1}" + strSeparatorA + "{2}" + strSeparatorB + "{3}";

			return String.Format( strFormat, STR_UPDATE_ID, strJustName, versionNumber, strLength + strExtension);
		}
	}
}
