/*
 * Runs one of the programs that come with the album editor (prices application, template maker,
 * effects editor) and waits until the user closes it, so the caller can reread what it changed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace AlbumMaker
{
    public class ExtenalComponentUtility
    {
        private string m_programPath;

        public ExtenalComponentUtility(string programPath)
        {
            m_programPath = programPath;
        }

        /// <summary>
        /// Starts the program with the arguments in its own folder and waits for it to end.
        /// Returns false when the program is missing or cannot be started.
        /// </summary>
        public bool Start(string arguments)
        {
            if (string.IsNullOrEmpty(m_programPath) || !File.Exists(m_programPath))
                return false;

            ProcessStartInfo startInfo = new ProcessStartInfo(m_programPath, arguments ?? string.Empty);
            startInfo.WorkingDirectory = Path.GetDirectoryName(m_programPath);
            startInfo.UseShellExecute = false;
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    if (process == null)
                        return false;
                    process.WaitForExit();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return false;
            }
            return true;
        }
    }
}
