/*
 * Installs an add-content archive on a background thread. UpdateContent stores the archive path in
 * the shared ObdeVan.ObdeVan.ThreadProc state and starts UpdateContentProc, which reads the path
 * back from ExtraParameter1. The worker extracts the archive into a fresh Add_Content temp folder,
 * hands each top-level folder to ProcessDirectory to be copied under the application folder, then
 * reruns FirstTimeInit_Step5. A Prices folder goes to ProcessPrice, which loads the price file
 * only when the date in its name is newer than the one in the stored LastPricesName. Failures in
 * the worker are reported through ThreadProc.SetResult rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CrossPlatform;
using ObdeVan;
using System.Threading;

namespace TelbeLia.Utilities
{
    public class AddContentControl
    {
        /// <summary>
        /// Always returns false and reads no state.
        /// </summary>
        public bool CheckAddContent()
        {
            return false;
        }
        /// <summary>
        /// Returns true once the worker has started, not once the content is installed; the outcome
        /// arrives later through ThreadProc. Returns false, with the exception text as Tracer's
        /// last error, only if setup or Start throws.
        /// </summary>
        public bool UpdateContent(string path)
        {
            try
            {
                Thread t = new Thread(new ThreadStart(UpdateContentProc));

                // ThreadProc is filled in before Start so that the worker finds the path in
                // ExtraParameter1 and the finished-event flag already set; setting them after
                // Start would race the worker.
                ObdeVan.ObdeVan.ThreadProc.Init("UpdateContent");
                ObdeVan.ObdeVan.ThreadProc.SendThreadProcFinishedEvent = true;
                ObdeVan.ObdeVan.ThreadProc.CurrentState = 1;
                ObdeVan.ObdeVan.ThreadProc.ExtraParameter1 = path;

                t.IsBackground = true;
                t.Priority = ThreadPriority.Normal;
                t.Start();
                return true;
            }
            catch (Exception exp)
            {
                Tracer.SetLastError("UpdateContent: " + exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs on the worker thread and takes its only input from ThreadProc.ExtraParameter1, so
        /// it must be started through UpdateContent. Any exception is caught and reported with
        /// SetResult(false, ...) instead of ending the thread.
        /// </summary>
        public void UpdateContentProc()
        {
            string path = string.Empty;
            string errorDetailes;
            try
            {
                path = (string)ObdeVan.ObdeVan.ThreadProc.ExtraParameter1;

                // The extraction folder is emptied first so that files from an earlier run are not
                // copied again along with this archive's content.
                string destFolder = Path.Combine(OsUtils.GetTempPath(), "Add_Content");
                if (Directory.Exists(destFolder))
                    Directory.Delete(destFolder, true);
                Directory.CreateDirectory(destFolder);

                // 1. extract zip
                if (!XCode.P7zUnpackZipShellCommand(path, destFolder, string.Empty))
                {
                    Tracer.SetErrorLog("UpdateContentProc: error extracting zip file " + path, 2);

                    // Error extracting zip file x
                    errorDetailes = "UpdateContentProc: error extracting zip file " + path;
                    // The extractor's own last error text is preferred over the generic message
                    // when one was recorded.
                    if (!string.IsNullOrEmpty(Tracer.GetLastError()))
                        errorDetailes = Tracer.GetLastError();

                    ObdeVan.ObdeVan.ThreadProc.SetResult(false, errorDetailes, 2, 10);
                    return;
                }

                // 2. copy files and folders to program links
                string[] folders = Directory.GetDirectories(destFolder, "*.*", SearchOption.TopDirectoryOnly);
                // Only the archive's top-level folders are walked, so files lying directly at its
                // root are not copied; the progress bar advances one step per folder.
                XCode.PrgoressBarInit(0, folders.Length, 1);
                for (int folderIndex = 0; folderIndex < folders.Length; folderIndex++)
                {
                    ProcessDirectory(folders[folderIndex]);
                    XCode.ProgressBarNext();
                }

                // 3. Update main page
                if (!ObdeVan.ObdeVan.FirstTime.FirstTimeInit_Step5(false))
                {
                    ObdeVan.ObdeVan.ThreadProc.SetResult(false, "UpdateContentProc: error running FirstTimeInit_Step5", 2, 10);
                }
            }
            catch (Exception exp)
            {
                ObdeVan.ObdeVan.ThreadProc.SetResult(false, "UpdateContentProc: " + exp.ToString(), 2, 10);
            }
        }

        /// <summary>
        /// Chooses the target by the folder's own name. Prices goes to ProcessPrice, and the
        /// contents of MPR500 Pro 5 are merged into the application folder itself. Any other
        /// folder, for example Add_Content/Fonts, is copied to ApplicationStartup/Fonts.
        /// </summary>
        private void ProcessDirectory(string directory)
        {
            string dir = Path.GetFileName(directory);
            if (dir == "Prices")
            {
                ProcessPrice(directory);
            }
            else if (dir == "MPR500 Pro 5")
            {
                // copy directly to the application folder
                OsUtils.CopyDirectory(directory, OsUtils.ApplicationStartup);
            }
            else
            {
                OsUtils.CopyDirectory(directory, Path.Combine(OsUtils.ApplicationStartup, dir));
            }
        }

        /// <summary>
        /// Loads the first *.dat file in the Prices folder when the date encoded in its name is
        /// newer than the date in LastPricesName, then saves that name as the current one. Errors
        /// are only logged, so a bad price file does not stop the other folders from being
        /// installed.
        /// </summary>
        private void ProcessPrice(string priceFolder)
        {
            string priceFile = string.Empty;

            try
            {
                string[] filesPrice = Directory.GetFiles(priceFolder, "*.dat", SearchOption.TopDirectoryOnly);
                if (filesPrice.Length > 0)
                {
                    priceFile = filesPrice[0];
                    string fileName = Path.GetFileName(priceFile);

                    // decode dates
                    List<string> fileNameEntries = new List<string>();
                    // The name is split on FTP_SEPARATOR_B, and the first piece is split again on
                    // FTP_SEPARATOR_A and put in its place. Entry 1 is therefore the second
                    // A-separated part of the first B-separated part, and more than two entries
                    // are required before it is read as a date.
                    fileNameEntries.AddRange(fileName.Split(UpdateManagerAgent.FTP_SEPARATOR_B));
                    fileNameEntries.InsertRange(1, fileNameEntries[0].Split(UpdateManagerAgent.FTP_SEPARATOR_A));
                    fileNameEntries.RemoveAt(0);
                    if (fileNameEntries.Count > 2)
                    {
                        string dateNewStr = fileNameEntries[1];
                        // The date has the form DDMMYYhhmmss, with the two-digit year read as
                        // 20YY; for example 150324103000 gives 15 March 2024, 10:30:00.
                        if (dateNewStr.Length == 12)
                        {
                            // This value is used when the stored name has too few parts; it parses
                            // to 1 January 2001, 01:01:01.
                            string dateOldStr = "010101010101";

                            // file name of the current loaded price 
                            fileNameEntries.Clear();
                            fileNameEntries.AddRange(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastPricesName.Split(UpdateManagerAgent.FTP_SEPARATOR_B));
                            fileNameEntries.InsertRange(1, fileNameEntries[0].Split(UpdateManagerAgent.FTP_SEPARATOR_A));
                            fileNameEntries.RemoveAt(0);
                            if (fileNameEntries.Count > 2)
                            {
                                dateOldStr = fileNameEntries[1];
                            }

                            DateTime dateOld = DateTime.MinValue, dateNew = DateTime.Now;
                            try
                            {
                                dateOld = new DateTime(2000 + int.Parse(dateOldStr.Substring(4, 2)),  // YY
                                                    int.Parse(dateOldStr.Substring(2, 2)),           // MM
                                                    int.Parse(dateOldStr.Substring(0, 2)),           // DD
                                                    int.Parse(dateOldStr.Substring(6, 2)),           // hh
                                                    int.Parse(dateOldStr.Substring(8, 2)),           // mm
                                                    int.Parse(dateOldStr.Substring(10, 2)));         // ss
                            }
                            catch (Exception)
                            {
                                // keep the minimum date when the current name holds no valid date
                            }
                            // Unlike the stored date, a new date that does not parse throws, and
                            // the outer catch logs it, so the file is not loaded.
                            dateNew = new DateTime(2000 + int.Parse(dateNewStr.Substring(4, 2)),        // YY
                                                int.Parse(dateNewStr.Substring(2, 2)),                  // MM
                                                int.Parse(dateNewStr.Substring(0, 2)),                  // DD
                                                int.Parse(dateNewStr.Substring(6, 2)),                  // hh
                                                int.Parse(dateNewStr.Substring(8, 2)),                  // mm
                                                int.Parse(dateNewStr.Substring(10, 2)));                // ss

                            // An equal date does not reload the file. LastPricesName is updated
                            // and saved only after a successful load, so a failed load is tried
                            // again on a later install.
                            if (dateNew > dateOld)
                            {
                                // load file
                                if (ObdeVan.ObdeVan.Config.CommonData.LoadPriceUpdate(priceFile))
                                {
                                    // save file name as recent price
                                    ObdeVan.ObdeVan.Config.CommonData.LocalConfig.LastPricesName = fileName;

                                    ObdeVan.ObdeVan.Config.CommonData.SaveLocalConfig();
                                }
                                else
                                {
                                    Tracer.SetErrorLog("AddContentControl.ProcessPrice: Failed to load price file " + priceFile, 0);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception exp)
            {
                Tracer.SetErrorLog("ProcessPrice (" + priceFolder + ", " + priceFile + "): " + exp.ToString(), 0);
            }
        }
    }
}
