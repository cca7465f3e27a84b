/*
 * Holds the process-wide state for this library behind static members of ObdeVan: the
 * configuration object, the barcode helper, the first-run installer state and the main banner. It
 * also handles the interface language, the report mail and some file utilities. InitData has to
 * run first, because most members read Config.CommonData, which it fills. Languages scans the
 * language folders once and caches display names that line up with the folder names, and
 * SetLanguage writes a chosen folder name into two INI files. FirstTimeInit is a step machine:
 * Init, then Step1 to record a user number, then Step5 to build template thumbnails on a
 * background thread that reports through the shared ThreadProc, then Finish, which needs step 10.
 * BarcodeUtility keeps every CODE128 image it encodes until they are cleared, and can save the
 * newest one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Objects;

using CrossPlatform;
using AlbumMaker;
using ObdeVan;

// the API's console driver (src/ObdeVanDriver) calls ObdeVan.ObdeVan and its friends directly
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ObdeVanDriver")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AlbumMaker.Tests")]

namespace ObdeVan
{
    //-----------------------------------------------------------------------------
    internal class ObdeVan
    {
        /// <summary>
        /// Stays -1 until the Languages scan finds a folder whose name matches the configured
        /// language, ignoring case. It also stays -1 when there is no such folder.
        /// </summary>
        private static int m_currentLanguageIndex = -1;
        /// <summary>
        /// Folder names kept in step with m_languages, so index i in one list matches index i in
        /// the other. SetLanguage relies on this to turn a display name back into a folder name.
        /// </summary>
        private static List<string> m_languageFolders = null;
        /// <summary>
        /// Null until the first successful scan. The scan's catch block sets it back to null, so
        /// the next access runs the scan again.
        /// </summary>
        private static List<string> m_languages = null;
        /// <summary>
        /// Created when the type is initialised. Its data is only filled in when InitData calls
        /// Init on it.
        /// </summary>
        private static AlbumMakerCfg m_cfg = new AlbumMakerCfg();
        private static BarcodeUtility m_barcodeUtil = new BarcodeUtility();
        private static FirstTimeInit m_firtTime = new FirstTimeInit();
        /// <summary>
        /// Null until InitData loads the banner element, and it stays null if that lookup throws.
        /// </summary>
        private static CustomUIElementMultiBanner m_mainMultiBanner = null;

        public static int CurrentLanguageIndex
        {
            get
            {
                // Reading Languages runs the scan, which sets the index as a side effect; the
                // count itself is thrown away. Once the scan has succeeded, an index still at -1
                // is never computed again, because the cached list stops the scan from running.
                if (m_currentLanguageIndex == -1)
                {
                    int count = Languages.Count;
                }

                return m_currentLanguageIndex;
            }
        }

        public static List<string> Languages
        {
            get
            {
                // The scan runs only while the cache is null, so later calls return the same list
                // instance.
                if (m_languages == null)
                {
                    try
                    {
                        // Both lists are recreated on every scan attempt, so a retry after a
                        // failure starts from empty lists.
                        m_languageFolders = new List<string>();
                        m_languages = new List<string>();

                        string fullPath = Config.CommonData.ConfigData.LangFolder;
                        // Only the immediate subdirectories of the configured language folder
                        // count as languages.
                        m_languageFolders.AddRange(Directory.GetDirectories(fullPath));

                        // The full culture list is fetched once, before the loop, and then
                        // searched for every folder.
                        System.Globalization.CultureInfo[] allCIs = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures);

                        string currentLanguage = Config.CommonData.Lang;
                        for (int i = 0; i < m_languageFolders.Count; i++)
                        {
                            // The full directory path is reduced to its last segment. A dot in a
                            // folder name is treated as an extension, so a folder named "pt.BR"
                            // becomes "pt".
                            m_languageFolders[i] = Path.GetFileNameWithoutExtension(m_languageFolders[i]);

                            //convert: store current languages index
                            if (currentLanguage.ToLower() == m_languageFolders[i].ToLower())
                                m_currentLanguageIndex = i;

                            // Convert hebrew > עברית (he_IL)
                            string langName = m_languageFolders[i];
                            // The match is an exact comparison with a culture's English name,
                            // ignoring case, and the first culture that matches wins. A folder
                            // that matches no culture keeps its plain name.
                            try
                            {
                                for (int j = 0; j < allCIs.Length; j++)
                                {
                                    if (allCIs[j].EnglishName.ToLower() == langName.ToLower())
                                    {
                                        langName = langName + " (" + allCIs[j].NativeName + ")";
                                        break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Any error while looking up the culture is swallowed, and the
                                // plain folder name is used instead.
                                string err = e.Message;
                            }

                            // The entry is added at the same index i as its folder, which keeps
                            // the two lists aligned.
                            m_languages.Add(langName);
                        }
                    }
                    catch (Exception e)
                    {
                        // On any scan failure the error is recorded and the state is reset. The
                        // empty list returned here is not cached, so the next read tries again.
                        Tracer.SetLastError("Languages: " + e.ToString());
                        m_languageFolders = new List<string>();
                        m_languages = null;
                        m_currentLanguageIndex = -1;
                        return new List<string>();
                    }
                }

                return m_languages;
            }
        }

        public static AlbumMakerCfg Config
        {
            get
            {
                return m_cfg;
            }
        }

        public static BarcodeUtility BarcodeUtil
        {
            get
            {
                return m_barcodeUtil;
            }
        }

        public static FirstTimeInit FirstTime
        {
            get
            {
                return m_firtTime;
            }
        }

        public static ThreadProcData ThreadProc
        {
            get
            {
                // Forwards to the thread-state object held in ObdeVanShared. FirstTimeInit_Step5
                // uses it to hand its background result to callers.
                return ObdeVanShared.ThreadProc;
            }
        }

        public static CustomUIElementMultiBanner MainMultiBanner
        {
            get
            {
                return m_mainMultiBanner;
            }
        }


        #region basic handling
        //-------------------------------------------------------------------------
        public static string InitData(string rootPath, string bundlePath, string macAddress)
        {
            // The bool only decides what severity the message is logged with. The caller gets
            // Tracer's last error text as the return value.
            bool result = false;

            try
            {
                string errMsg = string.Empty;
                // Init reports through errMsg even when it succeeds; that message is then stored
                // with severity 0 instead of Error.
                result = m_cfg.Init(rootPath, bundlePath, macAddress, ref errMsg);
                if(result)
                    Tracer.SetLastError(errMsg, 0);
                else
                    Tracer.SetLastError(errMsg, Tracer.ErrorSeverity.Error);

                // The banner is loaded in its own try block so that a failure appends to the init
                // message instead of replacing it.
                try
                {
                    m_mainMultiBanner = (CustomUIElementMultiBanner)AlbumMakerRuntimeEnvironment.GetCustomUIElement("MainScreen.Promotion.MultiBanner");
                }
                catch (Exception e)
                {
                    Tracer.InsertToLastError("Main Banner failed to load: " + e.ToString(), true);
                }
            }
            catch (Exception e)
            {
                Tracer.SetLastError("Error: " + e.ToString(), Tracer.ErrorSeverity.Error);
            }

            // Returns whatever message Init or the banner step left, so the caller has to read
            // this string to judge how the start-up went.
            return Tracer.GetLastError();
        }

        public static void SendReport(string comment)
        {
            // Zips the Logs folder under the application start-up path and mails it with the
            // user's comment. Every failure is logged and nothing is thrown to the caller.
            try
            {
                MailUtil mailUtil = new MailUtil();

                //prepare attachment
                string logFile = Path.Combine(OsUtils.ApplicationStartup, "Logs");
                string attachmentFile = Path.Combine(OsUtils.ApplicationStartup, "Logs.zip");

                // An old archive is deleted first, so the packer writes a fresh zip and not onto
                // an existing one.
                if (File.Exists(attachmentFile))
                    File.Delete(attachmentFile);

                XCode.PackZipShellCommand(logFile, attachmentFile);

                string fromMail = "reports@mailhost.example";
                // The mail password comes from the app settings of this assembly's own config
                // file. If the key is missing this line throws, and the error is logged like any
                // other failure.
                string sendPass = System.Configuration.ConfigurationManager.OpenExeConfiguration(typeof(ObdeVan).Assembly.Location).AppSettings.Settings["ReportMailPassword"].Value;
                string mailServer = "mail.mailhost.example";
                int mailPort = 25;

                mailUtil.FromMail = fromMail;
                mailUtil.From = "M-Photo";
                // The report goes to the same address it is sent from.
                mailUtil.ToEmail = fromMail;

                mailUtil.Password = sendPass;
                mailUtil.ServerAddress = mailServer;
                mailUtil.ServerPort = mailPort;

                mailUtil.Subject = "Auto Mail by user report";
                // The body records the local send time followed by the user's comment text.
                mailUtil.Body = "This is an automatic message sent on " + DateTime.Now.ToString()
                                + " by user. the comments are:\r\n\r\n" + comment;
                mailUtil.Attachments = new string[] { attachmentFile };

                // A false return is turned into an exception so that the catch block logs it
                // together with the mailer's LastMessage.
                if (!mailUtil.SendMail())
                    throw new Exception("Send mail returned false : " + mailUtil.LastMessage);

            }
            catch (Exception e)
           {
                Tracer.SetErrorLog("On Send Report: " + e.ToString(), Tracer.ErrorSeverity.Error);
            }
        }

        /// <summary>
        /// Accepts either a display name or a folder name, and display names are searched first.
        /// For example, "Hebrew (עברית)" at index 3 gives m_languageFolders[3], which is "Hebrew".
        /// Reading Languages here also makes sure the scan has run and m_languageFolders is not
        /// null.
        /// </summary>
        public static bool SetLanguage(string language)
        {
            int languageIndex = -1;
            languageIndex = Languages.IndexOf(language);
            if (languageIndex == -1)
                languageIndex = m_languageFolders.IndexOf(language);

            if (languageIndex == -1)
            {
                Tracer.SetLastError("SetLanguage: did not find language " + language);
                return false;
            }
            else
            {
                // The folder name, not the display name, is what gets written to the INI files and
                // to Config.
                string langName = m_languageFolders[languageIndex];

                // Runs before the INI files below are opened by relative name.
                FileSupport.ResolveWorkingDir();

                CfgFileParser cfgParser = new CfgFileParser();
                try
                {
                    // The LANG key in AlbumMaker.ini is written first. If this fails, the method
                    // returns false before FTPConfig.ini is touched.
                    if (!cfgParser.OpenFile("AlbumMaker.ini", System.IO.FileMode.Open))
                        throw new Exception("could not open 'AlbumMaker.ini'");

                    try
                    {
                        // An empty section name writes LANG as a top-level key.
                        cfgParser.SetData("", "LANG", langName);
                        cfgParser.SaveData();
                    }
                    finally
                    {
                        // The file is closed even when SetData or SaveData throws; the outer catch
                        // still turns that into a false return.
                        cfgParser.CloseFile();
                    }
                }
                catch (Exception e)
                {
                    Tracer.SetLastError("SetLanguage: " + e.ToString());
                    return false;
                }

                cfgParser = new CfgFileParser();
                try
                {
                    // FTPConfig.ini keeps its LANG key under the GENERAL_SETTINGS section. If this
                    // second write fails, AlbumMaker.ini already holds the new value while Config
                    // still has the old one.
                    if (!cfgParser.OpenFile("FTPConfig.ini", System.IO.FileMode.Open))
                        throw new Exception("could not open 'FTPConfig.ini'");

                    try
                    {
                        cfgParser.SetData("GENERAL_SETTINGS", "LANG", langName);
                        cfgParser.SaveData();
                    }
                    finally
                    {
                        cfgParser.CloseFile();
                    }
                }
                catch (Exception e)
                {
                    Tracer.SetLastError("SetLanguage: " + e.ToString());
                    return false;
                }

                // The in-memory language changes only after both files have been saved.
                Config.CommonData.Lang = langName;
            }

            return true;
        }

        #endregion //basic handling

        //-------------------------------------------------------------------------
        public static string GetLangText(int langId)
        {
            // Checks, in order, that configuration and language texts are ready. Each missing
            // piece gives an empty string with a matching last error, not an exception.
            if (m_cfg == null)
            {
                Tracer.SetLastError("InitData was not successfull");
                return string.Empty;
            }
            else if (m_cfg.CommonData == null)
            {
                Tracer.SetLastError("InitData was not successfull");
                return string.Empty;
            }
            else if (ApplicationTexts.Global == null)
            {
                Tracer.SetLastError("MPRAppText (Language core) was not init successfull");
                return string.Empty;
            }
            else
                return ApplicationTexts.Global.Text(langId);
        }

        public static int GetUINumOfTextElements(string dialogId)
        {
            // Forwards straight to ApplicationTexts.Global, as do the next two wrappers.
            return ApplicationTexts.Global.GetMacNumOfTextElements(dialogId);
        }

        public static string GetUIText(string dialogId, int index)
        {
            return ApplicationTexts.Global.GetMacTextElement(dialogId, index);
        }

        public static string GetUITextEx(string dialogId, int index, string defaultText)
        {
            return ApplicationTexts.Global.GetMacTextElementEx(dialogId, index, defaultText);
        }

        //-------------------------------------------------------------------------
        public static byte[] GetCustomUIImageByMacName(string elementName)
        {
            // Starts as an empty array, so the method returns an empty buffer when the element is
            // missing or the read throws.
            byte[] result = new byte[0];

            try
            {
                // Turns a flat element name into a resource path: the extension is dropped and
                // underscores become backslashes. For example, "MainScreen_Logo.png" becomes
                // "MainScreen\Logo".
                string fileName = Path.GetFileNameWithoutExtension(elementName).Replace("_", "\\");

                MemoryStream ms = AlbumMakerRuntimeEnvironment.GetElementRawData(fileName);
                if (ms == null)
                {
                    Tracer.SetLastError("Error retrieving element '" + fileName + "'");
                    return result;
                }

                result = StreamUtil.GetStreamBuffer(ms);

                return result;
            }
            catch (Exception)
            {
                // Only the element name is recorded here; the exception's text is not added to the
                // message.
                Tracer.SetLastError("Error retrieving '" + elementName + "':\r\n");
            }

            return result;
        }

        public static void UpdateNameToPlist(string appLocation)
        {
            // Sets the CFBundleName value in the bundle's Contents/info.plist to the last segment
            // of the application start-up path. The rest of the file is kept as it was.
            try
            {
                string appFileName = Path.GetFileName(OsUtils.ApplicationStartup);
                string plistFile = appLocation + CrossPlatform.OsUtils.DirSepStr + "Contents" +
                    CrossPlatform.OsUtils.DirSepStr + "info.plist";

                string currentData = System.IO.File.ReadAllText(plistFile, System.Text.Encoding.UTF8);

                // Splitting on "<key>" leaves any text before the first key at index 0. The
                // rebuild below puts each removed "<key>" back, so only the edited value changes.
                string[] keyLines = currentData.Split(new string[] { "<key>" }, StringSplitOptions.None);
                for (int i = 0; i < keyLines.Length; i++)
                {
                    if (keyLines[i].IndexOf("CFBundleName") != -1)
                    {
                        string brStart = "<string>";
                        string brEnd = "</string>";

                        int startIndex, endIndex;
                        startIndex = keyLines[i].IndexOf(brStart);
                        endIndex = keyLines[i].IndexOf(brEnd);

                        // A fragment that names CFBundleName but lacks either string tag is
                        // skipped, and the search moves on to later fragments.
                        if ((startIndex == -1) || (endIndex == -1))
                            continue;

                        // Keeps the text before "<string>" and after "</string>" and replaces only
                        // what lies between. For example, "CFBundleName</key><string>Old</string>"
                        // becomes "CFBundleName</key><string>NewName</string>".
                        keyLines[i] = keyLines[i].Substring(0, startIndex) + brStart + appFileName + brEnd +
                            keyLines[i].Substring(endIndex + brEnd.Length);

                        // Only the first fragment that can be edited is changed.
                        break;
                    }
                }

                currentData = keyLines[0];
                for (int i = 1; i < keyLines.Length; i++)
                    currentData += "<key>" + keyLines[i];

                // Writes the rebuilt text back as UTF-8 over the original file. Any read or write
                // error is logged instead of thrown.
                System.IO.File.WriteAllText(plistFile, currentData, System.Text.Encoding.UTF8);
            }
            catch (Exception e)
            {
                Tracer.SetErrorLog("UpdateNameToPlist(" + appLocation + "): " + e.ToString(), Tracer.ErrorSeverity.Error);
            }
        }

        public static void CopyTest()
        {
            // A diagnostic routine that copies every file of the application folder into a sibling
            // folder and then copies them back with overwrite. It shows a message box at each
            // stage and logs the same text.
            string msg = "Starting Test";
            Tracer.SetErrorLog(msg, 1);
            System.Windows.Forms.MessageBox.Show(msg);

            string path1 = OsUtils.ApplicationStartup.TrimEnd(new char[] { '\\', '/' });
            // Trailing separators are trimmed so the suffix is added to the folder name itself.
            // For example, "C:\App\" becomes "C:\App" and then "C:\App_Tmp".
            string path2 = path1.TrimEnd(new char[] { '\\', '/' }) + "_Tmp";

            msg = "Calculating copy of\n" + path1 + "\nand\n" + path2;
            Tracer.SetErrorLog(msg, 1);
            System.Windows.Forms.MessageBox.Show(msg);


            try
            {
                // If the sibling folder already exists, the test ends here after showing the
                // message.
                if (System.IO.Directory.Exists(path2))
                {
                    msg = "Deleting existing directoy " + path2;
                    Tracer.SetErrorLog(msg, 1);
                    System.Windows.Forms.MessageBox.Show(msg);
                    return;
                }
            }
            catch (Exception e)
            {
                msg = "Error:\n" + e.ToString();
                Tracer.SetErrorLog(msg, 1);
                System.Windows.Forms.MessageBox.Show(msg);
                return;
            }

            System.Windows.Forms.MessageBox.Show("Retrieving and calculating file names");

            List<string> files1 = new List<string>();
            List<string> files2 = new List<string>();
            try
            {
                // Collects files from all subdirectories recursively, so nested folders are copied
                // too.
                files1.AddRange(Directory.GetFiles(path1, "*.*", SearchOption.AllDirectories));
                foreach (string tmpF in files1)
                {
                    string fileB = tmpF;
                    // Removes the source root and any leading separator to rebuild the path under
                    // the sibling folder. For example, "C:\App\Data\a.txt" becomes "Data\a.txt"
                    // and then "C:\App_Tmp\Data\a.txt". files2 stays index-aligned with files1.
                    string tmpFile = fileB.Replace(path1, "");
                    tmpFile = path2 + OsUtils.DirSepStr + tmpFile.Trim(new char[] { '/', '\\' });
                    files2.Add(tmpFile);
                }
            }
            catch (Exception e)
            {
                msg = "Error:\n" + e.ToString();
                Tracer.SetErrorLog(msg, 1);
                System.Windows.Forms.MessageBox.Show(msg);
                return;
            }

            msg = "Copying main to tmp";
            Tracer.SetErrorLog(msg, 1);
            System.Windows.Forms.MessageBox.Show(msg);

            for (int i = 0; i < files1.Count; i++)
            {
                string fileA = files1[i];
                string fileDir = Path.GetDirectoryName(files2[i]);

                // Target directories are created as they are needed. A failure here ends the whole
                // test.
                if (!Directory.Exists(fileDir))
                {
                    try
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                    catch(Exception e)
                    {
                        msg = "Error creating directory " + fileDir + ":\n" + e.ToString();
                        Tracer.SetErrorLog(msg, 1);
                        System.Windows.Forms.MessageBox.Show(msg);
                        return;
                    }
                }

                try
                {
                    // The first pass does not overwrite. A failure for one file is shown, and the
                    // loop goes on with the next file.
                    File.Copy(files1[i], files2[i]);
                }
                catch (Exception e)
                {
                    msg = "Error in file " + fileA + ":\n" + e.ToString();
                    Tracer.SetErrorLog(msg, 1);
                    System.Windows.Forms.MessageBox.Show(msg);
                }
            }

            System.Windows.Forms.MessageBox.Show("Copying tmp to main");

            for (int i = 0; i < files2.Count; i++)
            {
                string fileA = files2[i];
                try
                {
                    // The second pass overwrites the originals, using the same index pairing in
                    // reverse.
                    File.Copy(files2[i], files1[i], true);
                }
                catch (Exception e)
                {
                    msg = "Error in file " + fileA + ":\n" + e.ToString();
                    Tracer.SetErrorLog(msg, 1);
                    System.Windows.Forms.MessageBox.Show(msg);
                }
            }

            System.Windows.Forms.MessageBox.Show("Test completed");
        }


    }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    public class FirstTimeInit
    {
        /// <summary>
        /// Set when the install flag was already stored or when the Step5 worker finishes.
        /// </summary>
        private bool m_wasInit = false;
        public bool WasInit
        {
            get
            {
                return m_wasInit;
            }
        }

        /// <summary>
        /// Starts at 0. FirstTimeInit_Init may set it to 1 while it waits for a user number, and
        /// AdvanceStep moves it to 10, the value FirstTimeInit_Finish requires.
        /// </summary>
        private int m_currentStep = 0;
        public int CurrentStep
        {
            get
            {
                return m_currentStep;
            }
        }
        private bool m_askUserNumber = false;
        public bool AskUserNumber
        {
            get
            {
                return m_askUserNumber;
            }
        }

        #region Step 0
        //-------------------------------------------------------------------------
        public bool FirstTimeInit_Init()
        {
            // Init does its work only from step 0; once the step has moved on, calling it again
            // just returns true.
            if (m_currentStep > 0)
                return true;

            #region check uploader version (force upgrade..)
            // Reads the uploader assembly's version. If it is exactly 7.1.0 with revision 4 or 0,
            // the AlbumSetup id in UpdateManager.ini is lowered by one and NEEDS_FORCED_PATCH is
            // set to "1".
            try
            {
                string uploderPath = Path.Combine(OsUtils.ApplicationStartup, "AlbumFTPUploader.exe");
                Tracer.Trace("On Check Patch: " + "Uploader path - " + uploderPath);
                Assembly a = System.Reflection.Assembly.LoadFrom(uploderPath);
                AssemblyName an = a.GetName();
                Tracer.Trace("On Check Patch: " + "uploader Assembly Name - " + an.ToString());
                System.Version assemblyVersion = an.Version;
                Tracer.Trace("On Check Patch: " + "uploader Assembly Version - " + an.ToString());
                if ((assemblyVersion.Major == 7) && (assemblyVersion.Minor == 1) &&
                    (assemblyVersion.Build == 0) && ((assemblyVersion.Revision == 4) ||
                    (assemblyVersion.Revision == 0)))
                {
                    CfgFileParser cfgDataParser = new CfgFileParser();
                    string iniFilePath = System.IO.Path.Combine(OsUtils.ApplicationStartup, "UpdateManager.ini");
                    Tracer.Trace("On Check Patch: " + "Start change update ini. Openning '" + iniFilePath + "'");
                    if (cfgDataParser.OpenFile(iniFilePath, System.IO.FileMode.Open))
                    {
                        string needsForcedPatch = cfgDataParser.GetData("CURRENT_VERSION", "NEEDS_FORCED_PATCH");

                        Tracer.Trace("On Check Patch: " + "NEEDS_FORCED_PATCH is '" + 
                            needsForcedPatch + "'");
                        // The flag written below keeps the decrement from happening again on later
                        // runs.
                        if (needsForcedPatch != "1")
                        {
                            string oldVerId = cfgDataParser.GetData("CURRENT_VERSION", "AlbumSetup");
                            long tmpId = 0;
                            bool success = long.TryParse(oldVerId, out tmpId);
                            Tracer.Trace("On Check Patch: " + "Parsed Id '" + oldVerId + "' to " + tmpId + ". Success = " + success);
                            if (success)
                            {
                                // For example, a stored id of "120" is rewritten as "119". An id
                                // that cannot be parsed is left unchanged.
                                tmpId--;
                                cfgDataParser.SetData("CURRENT_VERSION", "AlbumSetup", tmpId.ToString());
                                Tracer.Trace("On Check Patch: " + "Changed " + oldVerId + " to " + tmpId);
                                cfgDataParser.SetData("CURRENT_VERSION", "NEEDS_FORCED_PATCH", "1");
                            }

                            cfgDataParser.SaveData();
                        }
                        cfgDataParser.CloseFile();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in the version check is logged and traced, and initialisation
                // continues.
                Tracer.SetErrorLog("On Check Patch: " + "Check uploader version:\r\n" + e.ToString(), 0);
                Tracer.Trace("On Check Patch: " + "Check uploader version:\r\n" + e.ToString());
            }
            #endregion check uploader version (force upgrade..)

            // When the install is already initialised, the method returns without moving the step,
            // so m_currentStep stays 0.
            if (ObdeVan.Config.CommonData.LocalConfig.InstallInitialized)
            {
                m_wasInit = true;
                return true;
            }

            // A user number is only requested when the local config asks for one and none is
            // stored yet.
            if (ObdeVan.Config.CommonData.LocalConfig.AskForUserNumber)
            {
                if (string.IsNullOrEmpty(ObdeVan.Config.CommonData.CustomerData.Number))
                {
                    // The step is set to 1 before the owners file is read, so that Step1's step
                    // check passes when it is called automatically below.
                    m_currentStep = 1;

                    List<ContactData> owners = null;
                    string ownersFile = Path.Combine(OsUtils.ApplicationStartup, "fck8503.dat");
                    try
                    {
                        if (File.Exists(ownersFile))
                        {
                            owners = OwnersUtil.LoadOwners(ownersFile);

                            // With no owners, Step1 gets an empty id and returns false. With
                            // exactly one owner, that owner's number is applied automatically.
                            // With several, true is returned and the step stays at 1 so the caller
                            // can supply a number.
                            if (owners.Count == 0)
                                return FirstTimeInit_Step1(string.Empty);
                            else if (owners.Count == 1)
                                return FirstTimeInit_Step1(owners[0].Number);
                            else
                                return true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A load error is swallowed. Control falls through with the step at 1, so
                        // no advance happens and Step1 still has to be called.
                        string errMsg = e.Message;
                    }
                }
            }

            // Reached at step 0 when no user number is needed, and AdvanceStep(1) moves the step
            // straight to 10.
            if (m_currentStep < 1)
                AdvanceStep(1);

            return true;
        }

        /// <summary>
        /// Maps a finished step to the next one: below 1 gives 1, 1 gives 10 and 5 gives 10. Any
        /// other value leaves the step unchanged.
        /// </summary>
        private void AdvanceStep(int step)
        {
            if (step < 1)
            {
                m_currentStep = 1;
            }

            if (step == 1)
            {
                m_currentStep = 10;
            }

            if (step == 5)
            {
                m_currentStep = 10;
            }
        }

        /// <summary>
        /// Each step method runs only at its exact step. A mismatch records both numbers in the
        /// last error and returns false.
        /// </summary>
        private bool ValidateStep(int step, string method)
        {
            if (m_currentStep != step)
            {
                Tracer.SetLastError(method + ": Current step is " + m_currentStep + " and not " + step);
                return false;
            }

            return true;
        }
        #endregion Step 0

        public int ERROR_STEP
        {
            get
            {
                // Fixed value 999. Nothing in this class assigns it to m_currentStep.
                return 999;
            }
        }

        #region step 1
        //-------------------------------------------------------------------------
        public bool FirstTimeInit_Step1(string userId)
        {
            // When the owners file exists and lists owners, the id must match one of them. Without
            // such a list, the id is checked against the customer price groups instead.
            int step = 1;
            if (!ValidateStep(step, "FirstTimeInit_Step1"))
                return false;

            if (string.IsNullOrEmpty(userId))
            {
                Tracer.SetLastError("FirstTimeInit_Step1: user Id was not filled");
                return false;
            }

            List<ContactData> owners = null;
            string ownersFile = Path.Combine(OsUtils.ApplicationStartup, "fck8503.dat");
            // The owners list is loaded here in the condition and then loaded again in the try
            // block below.
            if ((File.Exists(ownersFile)) && (owners = OwnersUtil.LoadOwners(ownersFile)).Count > 0)
            {
                //if user numbers exists then search for given number:
                ContactData foundContact = null;

                try
                {
                    owners = OwnersUtil.LoadOwners(ownersFile);
                }
                catch (Exception e)
                {
                    Tracer.SetErrorLog("LoadOwners: " + e.ToString());
                    owners = new List<ContactData>();
                    string errMsg = e.Message;
                }
                if (owners.Count > 0)
                {
                    // A matching owner's data is copied into PhotoLab and saved, and its number
                    // becomes the customer number. No match returns false without setting an
                    // error, and the price-group check is not tried.
                    foundContact = AlbumMakerSetupCreator.GetOwnerData(owners, userId);

                    if (foundContact != null)
                    {
                        ObdeVan.Config.CommonData.PhotoLab.Copy(foundContact);
                        ObdeVan.Config.CommonData.SaveLabConfigProfile();
                        ObdeVan.Config.CommonData.CustomerData.Number = foundContact.Number;
                        string contactFileName = Path.Combine(OsUtils.ApplicationStartup, AlbumMaker.Utils.CommonData.USER_INI_FILE_NAME);
                        // The customer data is written to the user INI file in the start-up folder
                        // before the step advances to 10.
                        ContactDetailsFile.WriteContactData(contactFileName,
                                                (ContactData)ObdeVan.Config.CommonData.CustomerData, true);

                        AdvanceStep(step);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // The id is accepted only if PricesFile finds a customer group for it. Missing prices
            // or groups count as a failure.
            bool customerGroupOk = false;

            if (ObdeVan.Config.CommonData.Prices != null)
            {
                if (ObdeVan.Config.CommonData.Prices.Groups != null)
                {
                    customerGroupOk = PricesFile.GetCustomerGroup(userId,
                                                ObdeVan.Config.CommonData.Prices.Groups) != null;
                }
            }

            if (customerGroupOk)
            {
                ObdeVan.Config.CommonData.CustomerData.Number = userId;
                string contactFileName = Path.Combine(OsUtils.ApplicationStartup, AlbumMaker.Utils.CommonData.USER_INI_FILE_NAME);
                ContactDetailsFile.WriteContactData(contactFileName,
                                        (ContactData)ObdeVan.Config.CommonData.CustomerData, true);
                AdvanceStep(step);
            }
            else
            {
                // An earlier, more specific error is kept; the generic message is only set when no
                // last error exists.
                if (Tracer.GetLastError() == string.Empty)
                    Tracer.SetLastError("Error loading customer groups and reading prices.");
            }

            return customerGroupOk;
        }
        #endregion step 1

        #region step 5
        //-------------------------------------------------------------------------
        public bool FirstTimeInit_Step5()
        {
            // Runs with the step check turned on.
            return FirstTimeInit_Step5(true);
        }

        public bool FirstTimeInit_Step5(bool validate)
        {
            int step = 5;

            if (validate)
            {
                if (!ValidateStep(step, "FirstTimeInit_Step5"))
                    return false;
            }

            try
            {
                // Starts the thumbnail build on a background thread, which does not keep the
                // process alive. Returning true here only means the thread was started; the real
                // result arrives later through ThreadProc.SetResult.
                System.Threading.Thread thr = new Thread(new ThreadStart(FirstTimeInit_Step5_Proc));
                thr.IsBackground = true;
                thr.Priority = System.Threading.ThreadPriority.Normal;
                // The shared state is reset and marked STARTED before Start runs, so it never
                // shows a stale state. The validate flag goes through ExtraParameter1 because a
                // ThreadStart delegate takes no arguments.
                ObdeVan.ThreadProc.Init("FirstTimeInit_Step5");
                ObdeVan.ThreadProc.CurrentState = ObdeVan.ThreadProc.Status.STARTED;
                ObdeVan.ThreadProc.ExtraParameter1 = validate;
                thr.Start();

                return true;
            }
            catch (Exception e)
            {
                Tracer.SetLastError("FirstTimeInit_Step5: " + e.ToString());
                return false;
            }

        }

        private void FirstTimeInit_Step5_Proc()
        {
            ObdeVan.ThreadProc.CurrentState = ObdeVan.ThreadProc.Status.RUNNING;
            int step = 5;

            bool validate = true;
            // If the parameter is not a bool, the worker falls back to checking the step.
            if (ObdeVan.ThreadProc.ExtraParameter1 is bool)
                validate = (bool)ObdeVan.ThreadProc.ExtraParameter1;

            if (validate)
            {
                if (!ValidateStep(step, "FirstTimeInit_Step5_Proc"))
                {
                    ObdeVan.ThreadProc.SetResult(false, Tracer.GetLastError(), Tracer.GetLastCode(), ObdeVan.ThreadProc.Status.FINISHED);
                    return;
                }
            }

            List<string> templatesFiles = new List<string>();
            List<List<string>> packedFilesList = new List<List<string>>();
            int progressMaxTicks = 0;
            string templatesPath = ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder;
            // An empty temporary folder is loaded as the album before each template set's pages
            // are processed.
            string emptyFolder = OsUtils.GetTempPath();
            emptyFolder = Path.Combine(emptyFolder, "TempEmptyDirectory");

            try
            {
                // An error creating the folder is ignored; if the folder is missing, later XCode
                // calls face that.
                Directory.CreateDirectory(emptyFolder);
            }
            catch
            {
            }

            try
            {
                // Each subdirectory of the template folder is treated as one template set, and its
                // .pck files are found recursively below.
                templatesFiles.AddRange(System.IO.Directory.GetDirectories(templatesPath));
            }
            catch (Exception e)
            {
                ObdeVan.ThreadProc.SetResult(false,
                        "FirstTimeInit_DoInitInstall: get templates - " + e.ToString(), Tracer.ErrorSeverity.Error, ObdeVan.ThreadProc.Status.FINISHED);
                return;
            }

            try
            {
                for (int i = 0; i < templatesFiles.Count; i++)
                {
                    List<string> files = new List<string>(Directory.GetFiles(templatesFiles[i],
                                            "*.pck", SearchOption.AllDirectories));
                    progressMaxTicks += files.Count;
                    packedFilesList.Add(files);
                }
            }
            catch (Exception e)
            {
                // A failure here keeps the sets already collected, and the worker continues with
                // them.
                Tracer.SetLastError("FirstTimeInit_DoInitInstall: get templates files - " + e.ToString());
            }

            // Two ticks per page file: one after LoadPage and one after the thumbnail. For
            // example, 3 sets of 4 files give 12 files and a maximum of 24 ticks.
            progressMaxTicks *= 2;


            XCode.PrgoressBarInit(0, progressMaxTicks, 1);
            for (int i = 0; i < packedFilesList.Count; i++)
            {
                XCode.LoadAlbum(emptyFolder);

                for (int j = 0; j < packedFilesList[i].Count; j++)
                {
                    string currentFile = string.Empty;

                    try
                    {
                        currentFile = packedFilesList[i][j];
                        // The thumbnail is written as SampleImage.jpg in the same folder as the
                        // page file.
                        string thumbName = Path.GetDirectoryName(currentFile);
                        thumbName = Path.Combine(thumbName, "SampleImage.jpg");

                        IntPtr pageHandle = XCode.LoadPage(currentFile);
                        XCode.ProgressBarNext();
                        // A zero handle with no last error set throws and is logged below. If an
                        // error is already set, the file is skipped. In both cases the page gets
                        // only one tick.
                        if (pageHandle == IntPtr.Zero)
                        {
                            if (Tracer.GetLastError() == string.Empty)
                                throw new Exception("XCode.LoadPage(file) returned error");

                            continue;
                        }

                        try
                        {
                            XCode.CreateThumbnailImage(pageHandle, thumbName);
                            XCode.ProgressBarNext();
                        }
                        finally
                        {
                            // The page handle is closed even if thumbnail creation throws.
                            XCode.ClosePage(pageHandle);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are recorded per file with severity 0 and the loop goes on, so
                        // one bad page does not stop the rest.
                        Tracer.SetLastError("FirstTimeInit_DoInitInstall([" + i + "," + j + "] File: " + currentFile + ": " + e.ToString(), 0);
                    }
                }

                XCode.UnloadAlbum();
            }

            XCode.EndProgressBar();

            // The worker always reports success and moves the step to 10. Per-file errors travel
            // only in the message passed to SetResult.
            m_wasInit = true;
            AdvanceStep(step);

            ObdeVan.ThreadProc.SetResult(true, Tracer.GetLastError(), Tracer.GetLastCode(), ObdeVan.ThreadProc.Status.FINISHED);
        }
        #endregion step 5

        //-------------------------------------------------------------------------
        public bool FirstTimeInit_Finish()
        {

            // Only step 10 counts as complete. Earlier steps leave the stored flag untouched.
            if (m_currentStep < 10)
            {
                Tracer.SetLastError("FirstTimeInit_Finish: Init was not completed. cannot run finish, please run step " + m_currentStep);
                return false;
            }

            // Storing the flag makes the next FirstTimeInit_Init return early as already
            // initialised.
            ObdeVan.Config.CommonData.LocalConfig.InstallInitialized = true;
            ObdeVan.Config.CommonData.LocalConfig.WriteToFile();

            return true;
        }
    }
    //-----------------------------------------------------------------------------

    //-----------------------------------------------------------------------------
    public class BarcodeUtility
    {
        /// <summary>
        /// One encoder, set up once in the constructor, is shared by every CreateBarcode call.
        /// </summary>
        private BarcodeLib.Barcode m_baseBarcode = new BarcodeLib.Barcode();
        public BarcodeLib.Barcode BaseBarcode
        {
            get
            {
                return m_baseBarcode;
            }
        }

        /// <summary>
        /// Owns every image encoded so far. The images stay until ClearAllPreviousBarcodesHande
        /// disposes them.
        /// </summary>
        private List<System.Drawing.Image> m_images = new List<System.Drawing.Image>();
        public List<System.Drawing.Image> Images
        {
            get
            {
                return m_images;
            }
        }

        public BarcodeUtility()
        {
            //init barcode class:
            m_baseBarcode.Alignment = BarcodeLib.AlignmentPositions.CENTER;
            m_baseBarcode.BackColor = System.Drawing.Color.White;
            m_baseBarcode.ForeColor = System.Drawing.Color.Black;
            m_baseBarcode.IncludeLabel = true;
            m_baseBarcode.LabelPosition = BarcodeLib.LabelPositions.BOTTOMCENTER;
            // Every barcode is drawn at 200 by 80 with its text label centred at the bottom.
            m_baseBarcode.Width = 200;
            m_baseBarcode.Height = 80;
        }
        //-------------------------------------------------------------------------
        public void ClearAllPreviousBarcodesHande()
        {
            string errMsg = string.Empty;
            for (int i = 0; i < m_images.Count; i++)
            {
                try
                {
                    m_images[i].Dispose();
                }
                catch (Exception e)
                {
                    errMsg += i + ": " + e.ToString() + "\r\n\r\n";
                }
            }

            if (errMsg != string.Empty)
                Tracer.SetErrorLog(errMsg);

            m_images.Clear();
        }
        //-------------------------------------------------------------------------
        //-------------------------------------------------------------------------
        public bool CreateBarcode(string text)
        {
            try
            {
                // Encodes as CODE128 with the shared settings. If encoding throws, nothing is
                // added to the list.
                m_images.Add(m_baseBarcode.Encode(BarcodeLib.TYPE.CODE128, text));
            }
            catch (Exception e)
            {
                Tracer.SetLastError("CreateBarcode(" + text + "): " + e.ToString());
                return false;
            }

            return true;
        }

        public bool SaveBarcode(string fileName)
        {
            // Saves only the most recently created image, always as JPEG whatever the file
            // extension. With no images it fails with a last error.
            try
            {
                if (m_images.Count < 1)
                {
                    Tracer.SetLastError("SaveBarcode(" + fileName + "): no barcode was created to save");
                    return false;
                }

                m_images[m_images.Count - 1].Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                return true;
            }
            catch (Exception e)
            {
                Tracer.SetLastError("SaveBarcode(" + fileName + "):" + e.ToString());
                return false;
            }
        }
    }
    //-----------------------------------------------------------------------------
}
