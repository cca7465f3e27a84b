/*
 * Scans a clipart folder into a Hashtable mapping category names to sorted lists of image paths,
 * and fills a ComboBox with those categories. BuildClipartHashtable(string) sorts the extension
 * array under m_lock, as the binary search in CheckClipartFileName needs, then builds the table.
 * BuildClipartComboBox orders the finished keys. Unlike the background scan, it accepts .bmp,
 * reads every sub-folder and adds no solid colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using TelbeLia.Utilities;

namespace AlbumMaker.Utils
{
	/// <summary>
	/// Summary description for ClipartUtils.
	/// </summary>
	internal class ClipartUtils
	{
        #region securing the code
        protected static object m_lock = new object();
        #endregion
		#region building the cliparts storage
		/// <summary>
		/// Sorted at build time to {".bmp", ".jpeg", ".jpg"}, since 'e' sorts before 'g'.
		/// </summary>
		protected static string[] m_clipartsFileExtentions = { ".bmp", ".jpg", ".jpeg" };
		protected static CaseInsensitiveComparer m_caseInsensitiveComparer = 
			new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
        public static string GENERAL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(542); }
        }
        public static string ALL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(102); }
        }

		/// <summary>
		/// Requires both the general image check and a listed extension; an exception is logged and
		/// counts as a rejection.
		/// </summary>
		protected static bool CheckClipartFileName(string fileName)
		{
			bool ret = false;

			try
			{
				if (ret = GeneralUtils.CheckImageFileName(fileName))
				{
					ret = (Array.BinarySearch(m_clipartsFileExtentions, 
						Path.GetExtension(fileName), m_caseInsensitiveComparer) >= 0);
				}
			}
			catch (Exception excep)
			{
				System.Diagnostics.Debug.WriteLine(excep.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Adds one key per sub-folder with matching files, then puts root files under GENERAL. If
		/// a sub-folder is itself named like GENERAL, root files are appended to its list instead
		/// of adding a duplicate key. ALL is set through the indexer, so a sub-folder named like
		/// ALL is replaced by the combined list once two or more keys exist.
		/// </summary>
		protected static void BuildClipartHashtable(Hashtable clipartsTable, string clipartsFolder)
		{
			bool isFolderExists = false;
			if (isFolderExists = Directory.Exists(clipartsFolder))
			{
				List<string> list = new List<string>();
				List<string> fileNamesList = new List<string>();
				string[] fileNames = null;
				//first go over the folders
				string[] subFolders = Directory.GetDirectories(clipartsFolder);
				for (int i = 0; i < subFolders.Length; i++)
				{
					List<string> subFolderFileNamesList = new List<string>();
					fileNames = Directory.GetFiles(subFolders[i]);
					Array.Sort(fileNames, 0, fileNames.Length, m_caseInsensitiveComparer);
					for (int j = 0; j < fileNames.Length; j++)
					{
						if (CheckClipartFileName(fileNames[j]))
						{
							subFolderFileNamesList.Add(fileNames[j]);
						}
					}
					if (subFolderFileNamesList.Count > 0)
					{
						list.AddRange(subFolderFileNamesList);
						clipartsTable.Add(Path.GetFileName(subFolders[i]), subFolderFileNamesList);
					}
				}
				//than go over the folder itself
				fileNames = Directory.GetFiles(clipartsFolder);
				Array.Sort(fileNames, 0, fileNames.Length, m_caseInsensitiveComparer);
				for (int j = 0; j < fileNames.Length; j++)
				{
					if (CheckClipartFileName(fileNames[j]))
					{
						fileNamesList.Add(fileNames[j]);
					}
				}
				if (fileNamesList.Count > 0)
				{
					list.AddRange(fileNamesList);
					if (clipartsTable.ContainsKey(GENERAL))
						((List<string>)clipartsTable[GENERAL]).AddRange(fileNamesList);
					else
						clipartsTable.Add(GENERAL, fileNamesList);
				}
				//if we have at least one category have "All" category
				if (clipartsTable.Count > 1)
				{
					list.Sort(
						delegate(string a, string b)
						{
							return string.Compare(a, b, true, CultureInfo.InvariantCulture);
						}
						);
					clipartsTable[ALL] = list;
				}
			}
		}

		/// <summary>
		/// Returns a new table on each call; a missing folder yields an empty table.
		/// </summary>
		public static Hashtable BuildClipartHashtable(string clipartsFolder)
		{
			Hashtable clipartsTable = new Hashtable();
            lock (m_lock)
            {
                Array.Sort(m_clipartsFileExtentions, 0, m_clipartsFileExtentions.Length, m_caseInsensitiveComparer);
                BuildClipartHashtable(clipartsTable, clipartsFolder);
            }
			return clipartsTable;
		}
		/// <summary>
		/// Items run GENERAL, the other keys sorted case-insensitively, then ALL. For example, keys
		/// {ALL, birds, GENERAL, Animals} give GENERAL, Animals, birds, ALL.
		/// </summary>
		public static void BuildClipartComboBox(Hashtable cliparts, System.Windows.Forms.ComboBox cbmBox)
		{
			cbmBox.Items.Clear();
			if (cliparts.ContainsKey(GENERAL))
			{
				cbmBox.Items.Add(GENERAL);
			}
			string[] keys = new string[cliparts.Keys.Count];
			cliparts.Keys.CopyTo(keys, 0);
			Array.Sort<string>(keys, 0, keys.Length, StringComparer.InvariantCultureIgnoreCase);
			for (int i = 0; i < keys.Length; i++)
			{
				if (string.Compare(keys[i], GENERAL, true, CultureInfo.InvariantCulture) != 0
					&& string.Compare(keys[i], ALL, true, CultureInfo.InvariantCulture) != 0)
				{
					cbmBox.Items.Add(keys[i]);
				}
			}
			if (cliparts.ContainsKey(ALL))
			{
				cbmBox.Items.Add(ALL);
			}
		}
		#endregion
	}
}
