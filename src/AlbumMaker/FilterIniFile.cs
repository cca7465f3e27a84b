/*
 * Keeps a list of selected effect names, read from and written back to a UTF-16 text file with one
 * name per line. When the file exists but cannot be read, the constructor sets m_loadFailed, which
 * makes WriteToFile refuse to overwrite it.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using TelbeLia.Controls;
using Microsoft.Win32;

namespace AlbumMaker
{
	/// <summary>
	/// Summary description for FilterIniFile.
	/// </summary>
	public class FilterIniFile
	{
		public FilterIniFile(string iniFilePath)
		{
			m_iniPath = iniFilePath;
			// ReadFromFile also fails for a missing file, so File.Exists separates "no file yet",
			// which still allows writing, from an unreadable file.
			m_loadFailed = !ReadFromFile() && File.Exists(m_iniPath);
		}
        public ArrayList Selected
        {
            get { return m_selected; }
        }
		protected string m_iniPath = "";
        protected ArrayList m_selected = new ArrayList();
        protected bool m_loadFailed = false;

        public bool ReadFromFile()
        {
            string err = "";
            try
            {
                StreamReader sr = new StreamReader(m_iniPath, Encoding.Unicode);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Empty lines are skipped, but lines holding only spaces are kept as entries.
                    if (line == "")
                        continue;
                    // Entries are appended without clearing the list, so calling ReadFromFile
                    // again duplicates them.
                    m_selected.Add(line);
                }
                sr.Close();
            }
            catch (Exception e)
            {
                err = e.Message;
                return false;
            }
            return true;
        }

        public bool WriteToFile()
        {
            StreamWriter sw = null;
            if (m_loadFailed)
                return false;
            try
            {
                // Resets attributes such as read-only so that the overwrite can open the file.
                if (File.Exists(m_iniPath))
                    File.SetAttributes(m_iniPath, FileAttributes.Normal);
                sw = new StreamWriter(m_iniPath, false, Encoding.Unicode);
                for (int i = 0; i < m_selected.Count; i++)
                {
                    sw.WriteLine((string)m_selected[i]);
                }
                sw.Close();
            }
            catch
            {
                if (sw != null)
                    sw.Close();
                return false;
            }
            return true;

        }
		/// <summary>
		/// Compares each stored line with an exact, case-sensitive match.
		/// </summary>
		public bool IsSelected(string effect)
		{
			for(int i=0; i<m_selected.Count; i++)
			{
				if((string)m_selected[i] == effect)
					return true;
			}
			return false;
		}
	}
}
