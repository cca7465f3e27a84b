/*
 * Uploads a shopping basket by passing each order subfolder to an external uploader program
 * through FTPUploadOrderUtil, and checks beforehand whether the FTP settings are usable.
 * UploadShoppingBasket runs three stages in order: it locates the uploader executable, creates an
 * FTP_Input folder under the application startup folder, then submits the orders. Each stage runs
 * only while the result is still true. A false return is paired with a text kept for GetLastError.
 */
using System;
using System.IO;

using CrossPlatform;
using TelbeLia;
using TelbeLia.Files;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    /// <summary>
    /// Callers read GetLastError after UploadShoppingBasket returns false to learn why.
    /// </summary>
    public abstract class UploadEngine
    {
        public abstract string GetLastError();
        public abstract bool UploadShoppingBasket(string folderPath);
    }
    
    public class FileTransferUploadEngine : UploadEngine
    {
        /// <summary>
        /// Written only when a stage fails or throws, and never cleared, so after a successful call
        /// it still holds the text of any earlier failure.
        /// </summary>
        private string m_lastError = string.Empty;

        public override string GetLastError()
        {
            return m_lastError;
        }

        public override bool UploadShoppingBasket(string folderPath)
        {
            bool ret = true;

            // get uploader path
            string path = string.Empty;
            if (ret)
            {
                try
                {
                    // The uploader path is accepted only if the file exists on disk; otherwise the
                    // localized error is followed by the quoted path that was looked for.
                    if (File.Exists(FTPUploadOrderUtil.UploaderApplicationFullPath))
                    {
                        path = FTPUploadOrderUtil.UploaderApplicationFullPath;
                    }
                    else
                    {
                        ret = false;
                        m_lastError = ApplicationTexts.Global.Text(EnumApplicationTexts.NO_UPLOAD_ENGINE_ERROR) + 
                            " \"" + FTPUploadOrderUtil.UploaderApplicationFullPath + "\"";
                    }
                }
                catch (Exception e)
                {
                    m_lastError = e.ToString();
                }
            }

            // get destination path
            string destPath = string.Empty;
            if (ret)
            {
                try
                {
                    destPath = System.IO.Path.Combine(OsUtils.ApplicationStartup, "FTP_Input");
                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // uploads reuse the same FTP_Input folder.
                    Directory.CreateDirectory(destPath);
                }
                catch (Exception e)
                {
                    ret = false;
                    m_lastError = e.ToString();
                }
            }
            if (ret)
            {
                try
                {
                    // Only immediate subdirectories count as orders, and each one's folder name is
                    // passed as the order name. For example, folderPath\Order1 is submitted as
                    // Order1 together with its full path, the FTP_Input folder and the uploader
                    // path. Files lying directly in folderPath are not submitted.
                    string[] dirs = Directory.GetDirectories(folderPath);
                    string orderFolder;
                    foreach (string dir in dirs)
                    {
                        orderFolder = Path.GetFileName(dir);
                        // The first failed submission stops the loop, so later orders are not
                        // attempted and earlier ones stay submitted.
                        ret = FTPUploadOrderUtil.SubmitOrder(orderFolder, dir, destPath, path);
                        if (!ret)
                        {
                            m_lastError = FTPUploadOrderUtil.LastMessage;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    ret = false;
                    m_lastError = e.ToString();
                }
            }

            return ret;
        }

        /// <summary>
        /// Read connection information to the FTP Host
        /// </summary>
        /// <returns></returns>
        public static bool CanUploadShoppingBasket()
        {
            bool ret = false;
            // The shared config object is pointed at FTPConfig.ini beside the application even
            // when that file is missing, in which case false is returned without reading anything.
            GlobalFTPUploaderLocalConfig.FTPConfigFile = Path.Combine(OsUtils.ApplicationStartup, "FTPConfig.ini");
            Tracer.Trace("Upload Engine: reading config...");
            if (File.Exists(GlobalFTPUploaderLocalConfig.FTPConfigFile))
            {
                // ret takes the result of ReadLocalConfig. The host name, user name and password
                // are then checked in that order, and only the first empty one is traced.
                if (ret = GlobalFTPUploaderLocalConfig.Config.ReadLocalConfig())
                {
                    ret = true;
                    if (GlobalFTPUploaderLocalConfig.Config.FTPHostName == string.Empty)
                    {
                        Tracer.Trace("Upload Engine: FTPHostName is empty. cannot upload");
                        ret = false;
                    }
                    else if (GlobalFTPUploaderLocalConfig.Config.FTPUserName == string.Empty)
                    {
                        Tracer.Trace("Upload Engine: FTPUserName is empty. cannot upload");
                        ret = false;
                    }
                    else if (GlobalFTPUploaderLocalConfig.Config.FTPPassword == string.Empty)
                    {
                        Tracer.Trace("Upload Engine: FTPPassword is empty. cannot upload");
                        ret = false;
                    }
                }
            }
            Tracer.Trace("Upload Engine: can upload is " + ret.ToString());
            return ret;
        }
    }
}
