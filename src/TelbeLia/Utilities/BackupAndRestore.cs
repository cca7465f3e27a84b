/*
 * Backs up an album order as a password-protected zip of its folder and restores an order from
 * such a zip. Both directions take the password from ObfPassword, which is the configured company
 * name plus a suffix on macOS, so packing and unpacking on the same platform use the same
 * password. RestoreOrder extracts into a temp folder and keeps any existing folder of the same
 * order aside until the restored album has opened. It puts that folder back if opening fails.
 * Problems are reported with message boxes and Tracer logs instead of exceptions.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ObdeVan;
using CrossPlatform;
using static TelbeLia.Utilities.ApplicationTexts;



namespace TelbeLia.Utilities
{
    public class BackupAndRestore
    {
        private static string ObfPassword
        {
            get
            {
                string pwd = ObdeVan.ObdeVan.Config.CommonData.PhotoLab.Company;
                if (OsUtils.IsMac)
                    pwd += "_MAC";
                return pwd;
            }
        }

        /// <summary>
        /// Needs an open order, and the album is saved first so the zip holds its latest state. The
        /// folder BaseFolder/&lt;order number&gt; is packed to destination. Returns false, after a
        /// message box, when no order is open or its folder is missing, or when packing or any
        /// other step fails.
        /// </summary>
        public bool BackupOrder(string destination)
        {
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData == null)
            {
                CultureSupport.ShowMessageBox(Global.Text(1053));  // Please save order...
                return false;
            }
            ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(true);

            try
            {
                string sourceFolderPath = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder;
                sourceFolderPath = Path.Combine(sourceFolderPath, ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.Number);
                if (!Directory.Exists(sourceFolderPath))
                {
                    CultureSupport.ShowMessageBox(Global.Text(907));
                    return false;
                }

                string obfPassword = ObfPassword;
                if (!XCode.PackZip(sourceFolderPath, destination, obfPassword))
                {
                    // A generic error is set only when PackZip left none, so a more specific
                    // message from it is kept.
                    if (string.IsNullOrEmpty(Tracer.GetLastError()))
                    {
                        Tracer.SetLastError("Backup: error packing order");
                    }
                    return false;
                }
            }
            catch (Exception exp)
            {
                CultureSupport.ShowMessageBox(exp.Message, Global.Text(2));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the restored order's number, or an empty string on any failure. The album that
        /// was open before is closed at the start and is not reopened by this method.
        /// </summary>
        public string RestoreOrder(string backupFile)
        {
            ProgressDlg progressDisplay = null;

            bool isValid = false;
            string errorMessage = string.Empty;
            try
            {
                if (!File.Exists(backupFile))
                {
                    Tracer.SetLastError("RestoreOrder: file " + backupFile + " doesn't exists");
                    return string.Empty;
                }
                // Flush album UI whenever the displayed type isn't None.
                if (ObdeVan.ObdeVan.Config.CommonData.DisplayType != AlbumMaker.Utils.DisplayTypes.None)
                {
                    // Work is saved only when the album has files. The shared order, album and
                    // file references are cleared before CloseAlbum is called.
                    if (ObdeVan.ObdeVan.Config.CommonData.Files.Count > 0)
                    {
                        ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(true);
                    }
                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData = null;
                    ObdeVan.ObdeVan.Config.CommonData.AlbumData = null;
                    ObdeVan.ObdeVan.Config.CommonData.Files = null;
                    ObdeVan.ObdeVan.Config.CloseAlbum();
                }

                progressDisplay = new ProgressDlg();
                // The path through either branch of step 7 makes eight UpdateProgress calls in
                // total, the same as the 8 passed here.
                progressDisplay.InitProgressDisplay(null, 0, 8, 1, Global.Text(410));

                // step 1
                string tempFolder = OsUtils.GetTempPath();
                string destinationFolderPath = string.Empty;
                // A fixed temp folder is emptied and recreated so that leftovers from an earlier
                // restore cannot end up in this order. If this fails, the restore stops before the
                // current order is touched.
                destinationFolderPath = Path.Combine(tempFolder, "RestoreTmpFolder");
                try
                {
                    if(Directory.Exists(destinationFolderPath))
                        Directory.Delete(destinationFolderPath, true);
                    Directory.CreateDirectory(destinationFolderPath);
                }
                catch (Exception)
                {
                    Tracer.SetErrorLog("Error in delete check for folder " + destinationFolderPath, 0);
                    CultureSupport.ShowMessageBox(Global.Text(2) + ":\n" + Global.Text(10148), Global.Text(2));  // "Error restoring order"
                    progressDisplay.CleanProgressDisplay();
                    return string.Empty;
                }

                progressDisplay.UpdateProgress();

                // step 2 
                string obfPassword = ObfPassword;
                isValid = XCode.UnpackZip(backupFile, destinationFolderPath, obfPassword);
                if (!isValid)
                {
                    Tracer.SetErrorLog("RestoreOrder: Error unpacking zip " + backupFile, 2);
                }

                string orderNumber = string.Empty;

                // step 3
                string orderFilePath = string.Empty; 
                progressDisplay.UpdateProgress();
                if (isValid)
                {
                    orderNumber = string.Empty;
                    // The order number comes from the name of the first .aorder file in the
                    // archive root; for example 12345.aorder gives 12345. An archive without one
                    // is rejected before any order folder is moved.
                    string[] files = Directory.GetFiles(destinationFolderPath, "*.aorder");
                    if (files.Length > 0)
                    {
                        orderFilePath = files[0];
                        orderNumber = Path.GetFileNameWithoutExtension(files[0]);
                    }
                    isValid = !string.IsNullOrEmpty(orderNumber);
                }
                if (!isValid)
                {
                    Tracer.SetErrorLog("RestoreOrder: After opening zip, no AORDER file found", 2);
                }

                if (!isValid)
                {
                    CultureSupport.ShowMessageBox(Global.Text(2) + ":\n" + Global.Text(10148), Global.Text(2));  // "Error restoring order"
                    progressDisplay.CleanProgressDisplay();
                    return string.Empty;
                }

                // step 4
                progressDisplay.UpdateProgress();
                string destFolderPath = Path.Combine(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder, orderNumber);
                string origFolderPath = string.Empty;
                // An existing folder of the same order is renamed to <number>_BEFORE_RESTORE
                // rather than deleted, so it can be moved back if the restore does not succeed.
                if (Directory.Exists(destFolderPath))
                {
                    origFolderPath = Path.Combine(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder, orderNumber + "_BEFORE_RESTORE");
                    try
                    {
                        Directory.Move(destFolderPath, origFolderPath);
                    }
                    catch (Exception exp)
                    {
                        Tracer.SetErrorLog("RestoreOrder: Error moving folder '" + destFolderPath + "' to '" + origFolderPath + "' (before restore)", 0);
                        errorMessage = exp.Message;
                        CultureSupport.ShowMessageBox(errorMessage, Global.Text(2));
                        progressDisplay.CleanProgressDisplay();
                        return string.Empty;
                    }
                }
                progressDisplay.UpdateProgress();
                
                // step 5
                try
                {
                    // The extracted temp folder itself becomes the order folder. If this move
                    // fails, the set-aside original is moved back under its old name, and a
                    // failure of that move is only logged.
                    Directory.Move(destinationFolderPath, destFolderPath);
                }
                catch (Exception exp1)
                {
                    CultureSupport.ShowMessageBox("When moving order " + destinationFolderPath + " to " + destFolderPath + ": \n" + exp1.ToString());
                    if (!string.IsNullOrEmpty(origFolderPath))
                    {
                        try
                        {
                            Directory.Move(origFolderPath, destFolderPath);
                        }
                        catch (Exception)
                        {
                            Tracer.SetErrorLog("RestoreOrder: Error moving folder '" + origFolderPath + "' back to '" + destFolderPath + "'", 0);
                        }
                    }
                    progressDisplay.CleanProgressDisplay();
                    return string.Empty;
                }

                // step 6
                progressDisplay.UpdateProgress();
                ObdeVan.ObdeVan.Config.RefreshAlbumOrderList();
                isValid = ObdeVan.ObdeVan.Config.OpenAlbum(orderNumber);
                if (!isValid)
                {
                    Tracer.SetErrorLog("RestoreOrder: could not open album " + orderNumber, 2);
                }

                progressDisplay.UpdateProgress();

                // step 7
                if (ObdeVan.ObdeVan.Config.CommonData.DisplayType == AlbumMaker.Utils.DisplayTypes.None || ObdeVan.ObdeVan.Config.CommonData.Files.Count == 0)
                {
                    // Error opening order: revert to current one
                    progressDisplay.UpdateProgress();
                    // This branch runs when no album is displayed or the album has no files, which
                    // counts as a failed restore whatever OpenAlbum returned. The restored folder
                    // is deleted and the original is moved back. The last error from these steps
                    // is appended to the message, and the returned number is cleared.
                    try
                    {
                        Directory.Delete(destFolderPath, true);
                    }
                    catch (Exception exp)
                    {
                        errorMessage = exp.Message;
                    }

                    // move old order folder to be the current again
                    if (!string.IsNullOrEmpty(origFolderPath))
                    {
                        try
                        {
                            Directory.Move(origFolderPath, destFolderPath);
                        }
                        catch (Exception exp)
                        {
                            errorMessage = exp.Message;
                        }
                    }

                    progressDisplay.UpdateProgress();
                    CultureSupport.ShowMessageBox(Global.Text(2) + ":\n" + Global.Text(10148) + (string.IsNullOrEmpty(errorMessage) ? string.Empty : "\n" + errorMessage), Global.Text(2));
                    orderNumber = string.Empty;
                }
                else
                {
                    // Everything is ok
                    // remove old folder
                    progressDisplay.UpdateProgress();
                    // On success the set-aside copy of the previous order is deleted; if that
                    // fails, the copy stays on disk and the error is not shown.
                    if (!string.IsNullOrEmpty(origFolderPath))
                    {
                        try
                        {
                            Directory.Delete(origFolderPath, true);
                        }
                        catch (Exception exp)
                        {
                            errorMessage = exp.Message;
                        }
                    }

                    progressDisplay.UpdateProgress();
                }
                progressDisplay.CleanProgressDisplay();
                return orderNumber;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                CultureSupport.ShowMessageBox(errorMessage, Global.Text(2));
                // The dialog does not exist yet if the exception came before it was created, hence
                // the null check.
                if (progressDisplay != null)
                    if (progressDisplay.Visible)
                        progressDisplay.CleanProgressDisplay();
                return string.Empty;
            }
        }
    }
}
