/*
 * Produces file names that are unique within a batch. Illegal characters become underscores, and a
 * numbered suffix is added until the name differs from every name handed out since the last reset.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TelbeLia.Utilities
{
    public class FileNameCollisionResolver
    {
        public string GetPCFormatName(string fileName)
        {
            string illegalCharacters = "‘\\/:*?\"<>|";
            for (int i = 0; i < illegalCharacters.Length; i++)
            {
                fileName = fileName.Replace(illegalCharacters[i], '_');
            }
            return fileName;
        }

        public void ResetFileNames()
        {
            m_uniqeFileNames.Clear();
        }

        public string CalculateFileName(string fileName)
        {
            // File name should not contain special characters.
            string retFileName = GetPCFormatName(fileName);
            int suffix = 1;
            string extensionName = Path.GetExtension(retFileName);
            string fileNameOnly = Path.GetFileNameWithoutExtension(retFileName);
            // For example, a third "a.jpg" collides and tries "a(1).jpg", which is taken, then
            // gets "a(2).jpg".
            while (m_uniqeFileNames.ContainsKey(retFileName))
            {
                retFileName = fileNameOnly + "(" + suffix + ")" + extensionName;
                suffix++;
            }
            m_uniqeFileNames.Add(retFileName, retFileName);
            return retFileName;
        }

        /// <summary>
        /// Keys are compared ordinally ignoring case, so "A.jpg" and "a.jpg" collide.
        /// </summary>
        SortedList<string, string> m_uniqeFileNames = new SortedList<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
