/*
 * Hands a shopping basket to the FTP uploader on the Mac. As on the PC, every order folder of the
 * basket gets an order file in the FTP_Input queue beside the program; the Mac has no named event
 * to wake the uploader with, so the uploader application is started (or left running) once the
 * order files are written, and it takes the queued orders from there.
 */
using System;
using System.IO;

using CrossPlatform;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class FileTransferUploadEngine_Mac : UploadEngine
    {
        private string m_lastError = string.Empty;

        public override string GetLastError()
        {
            return m_lastError;
        }

        public override bool UploadShoppingBasket(string folderPath)
        {
            m_lastError = string.Empty;
            if (!File.Exists(FTPUploadOrderUtil.UploaderApplicationFullPath) && !Directory.Exists(FTPUploadOrderUtil.UploaderApplicationFullPath))
            {
                m_lastError = ApplicationTexts.Global.Text(EnumApplicationTexts.NO_UPLOAD_ENGINE_ERROR) +
                    " \"" + FTPUploadOrderUtil.UploaderApplicationFullPath + "\"";
                return false;
            }

            try
            {
                string destPath = Path.Combine(OsUtils.ApplicationStartup, "FTP_Input");
                Directory.CreateDirectory(destPath);

                foreach (string dir in Directory.GetDirectories(folderPath))
                {
                    if (!FTPUploadOrderUtil.SubmitOrder(Path.GetFileName(dir), dir, destPath, FTPUploadOrderUtil.UploaderApplicationFullPath, false))
                    {
                        m_lastError = FTPUploadOrderUtil.LastMessage;
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                m_lastError = e.ToString();
                return false;
            }

            if (!FTPUploadOrderUtil.StartFTPUploader())
            {
                m_lastError = "Cannot start Uploader";
                return false;
            }
            return true;
        }
    }
}
