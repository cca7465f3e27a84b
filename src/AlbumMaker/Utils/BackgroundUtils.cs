/*
 * Scans a backgrounds folder into a Hashtable that maps category names to lists of image paths,
 * adds a category of generated solid-color bitmaps, and lists the categories in a ComboBox.
 * BuildBackgroundsHashtable(string) is the entry point. Under m_lock it sorts the extension array,
 * which the binary search in CheckBackgroundFileName needs, collects sub-folder and root files,
 * then adds the solid colors. BuildBackgroundsComboBox orders the finished table's keys as combo
 * items. GetSolidColor recovers the color from one of the generated bitmaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace AlbumMaker.Utils
{
	/// <summary>
	/// Summary description for BackgroundUtils.
	/// </summary>
	internal class BackgroundUtils
	{

        #region securing the code
        /// <summary>
        /// Serializes table builds, which sort the shared static extension array in place.
        /// </summary>
        protected static object m_lock = new object();
        #endregion

        #region colors
        /// <summary>
        /// Palette for the solid-color category; each bitmap's index in that list matches its index
        /// here.
        /// </summary>
        protected static Color[] m_colors = new Color[]
		{
			 Color.Black, Color.Silver, Color.White
			,Color.FromArgb(38,49,102), Color.FromArgb(29,67,126), Color.FromArgb(56,89,155)
			,Color.FromArgb(136,167,53),Color.FromArgb(165,167,54),Color.FromArgb(197,197,47)
			,Color.FromArgb(77, 44, 30),Color.FromArgb(108,73,58),Color.FromArgb(137,103,87)
			,Color.FromArgb(251,182,20),Color.FromArgb(249,201,17),Color.FromArgb(255,219,98)
			,Color.FromArgb(209,0,19),Color.FromArgb(239,11,49),Color.FromArgb(255,63,101)
			,Color.FromArgb(0,142,204),Color.FromArgb(11,177,239),Color.FromArgb(46,212,255)
			,Color.FromArgb(8,97,0),Color.FromArgb(43,132,4),Color.FromArgb(78,167,39)		
		};
        /// <summary>
        /// Returns the same array instance, so changing entries through it changes the bitmaps
        /// built later.
        /// </summary>
        public static Color[] Colors
        {
            get { return m_colors; }
        }
		/// <summary>
		/// Size of each generated solid-color bitmap; GetSolidColor samples its center, (32,32) at
		/// 64x64.
		/// </summary>
		protected static Size m_solidColorsBitmapSize = new Size(64,64);
        /// <summary>
        /// Fixed marker text that is not localized, unlike the category names below, which come
        /// from ApplicationTexts.
        /// </summary>
        public static string SOLID_COLOR_STR
        {
            get { return "_SOLID_COLOR_"; }
        }
        public static string CUSTOM_COLOR
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(541); }
        }
        public static string SOLID_COLOR
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(540); }
        }
        public static string GENERAL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(542); }
        }
        public static string ALL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(102); }
        }
        public static Size SolidColorsBitmapSize
        {
            get { return m_solidColorsBitmapSize; }
        }
        #endregion

		#region building the backgrounds storage
        protected static string[] m_backgroundsFileExtentions = { ".jpg", ".jpeg" };
		protected static CaseInsensitiveComparer m_caseInsensitiveComparer = 
			new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
		/// <summary>
		/// Accepts a name only if GeneralUtils.CheckImageFileName passes and its extension is
		/// listed, compared case-insensitively. The binary search needs the array sorted first: on
		/// the unsorted {".jpg", ".jpeg"} it compares ".jpeg" with ".jpg", goes left and misses.
		/// Any exception is logged and yields false.
		/// </summary>
		protected static bool CheckBackgroundFileName(string fileName)
		{
			bool ret = false;

			try
			{
				if (ret = GeneralUtils.CheckImageFileName(fileName))
				{
					ret = (Array.BinarySearch(m_backgroundsFileExtentions, 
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
		/// Adds one key per sub-folder holding matching files, skipping the low-res folder by
		/// case-insensitive name. Matching files directly in the folder go under GENERAL. An ALL
		/// key holding every collected path is added once at least two categories exist. A missing
		/// folder adds nothing.
		/// </summary>
		protected static void BuildBackgroundsHashtable(Hashtable backgroundsTable, string backgroundsFolder)
		{
			bool isFolderExists = false;
			if (isFolderExists = Directory.Exists(backgroundsFolder))
			{
				List<string> list = new List<string>();
				List<string> fileNamesList = new List<string>();
				string[] fileNames = null;
				//first go over the folders
				string[] subFolders = Directory.GetDirectories(backgroundsFolder);
				for (int i = 0; i < subFolders.Length; i++)
				{
                    if (string.Compare(Path.GetFileName(subFolders[i]), CommonConfigData.BG_LOWRES_FOLDER, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }
				    List<string> subFolderFileNamesList = new List<string>();
					fileNames = Directory.GetFiles(subFolders[i]);
					Array.Sort(fileNames, 0, fileNames.Length, m_caseInsensitiveComparer);
					for (int j = 0; j < fileNames.Length; j++)
					{
						if (CheckBackgroundFileName(fileNames[j]))
						{
							subFolderFileNamesList.Add(fileNames[j]);
						}
					}
					if (subFolderFileNamesList.Count > 0)
					{
						list.AddRange(subFolderFileNamesList);
						backgroundsTable.Add(Path.GetFileName(subFolders[i]), subFolderFileNamesList);
					}
				}
				//than go over the folder itself
				fileNames = Directory.GetFiles(backgroundsFolder);
				Array.Sort(fileNames, 0, fileNames.Length, m_caseInsensitiveComparer);
				for (int j = 0; j < fileNames.Length; j++)
				{
					if (CheckBackgroundFileName(fileNames[j]))
					{
						fileNamesList.Add(fileNames[j]);
					}
				}
				if (fileNamesList.Count > 0)
				{
					list.AddRange(fileNamesList);
					backgroundsTable.Add(GENERAL, fileNamesList);
				}
				//if we have at least one category have "All" category
				if (backgroundsTable.Count > 1)
				{
					// Sorts by full path, so bg\Beach\a.jpg comes before bg\z.jpg: the comparison
					// reaches 'B' against 'z' first.
					list.Sort(
						delegate(string a, string b)
						{
							return string.Compare(a, b, true, CultureInfo.InvariantCulture);
						}
						);
					backgroundsTable.Add(ALL, list);
				}
			}
		}
		/// <summary>
		/// Returns a new bitmap filled with one color, and ownership passes to the caller; only the
		/// Graphics is disposed here.
		/// </summary>
		public static Bitmap CreateColoredBitmap(Color color, Size size)
		{
			Bitmap bmp = new Bitmap(size.Width, size.Height);
			Graphics gmp = Graphics.FromImage(bmp);
			gmp.Clear(color);
			gmp.Flush();
			gmp.Dispose();
			return bmp;
		}
		/// <summary>
		/// Adds SOLID_COLOR only when the palette is non-empty. It runs after the folder scan, so
		/// it does not count toward the two categories needed for ALL.
		/// </summary>
		protected static void BuildSolidColorsHashtable(Hashtable backgroundsTable, Size size)
		{
			if (m_colors.Length > 0)
			{
				List<Bitmap> list = new List<Bitmap>();
				for (int i = 0; i < m_colors.Length; i++)
				{
					list.Add(CreateColoredBitmap(m_colors[i], size));
				}
				backgroundsTable.Add(SOLID_COLOR, list);
			}
		}
		/// <summary>
		/// Returns a fresh table on each call; the lock covers the extension sort and both build
		/// steps.
		/// </summary>
		public static Hashtable BuildBackgroundsHashtable(string backgroundsFolder)
		{
			Hashtable backgroundsTable = new Hashtable();
            lock (m_lock)
            {
                Array.Sort(m_backgroundsFileExtentions, 0, m_backgroundsFileExtentions.Length, m_caseInsensitiveComparer);
                BuildBackgroundsHashtable(backgroundsTable, backgroundsFolder);
                BuildSolidColorsHashtable(backgroundsTable, m_solidColorsBitmapSize);
            }
			return backgroundsTable;
		}
		/// <summary>
		/// Orders items as custom color, solid color, general, the remaining keys sorted
		/// case-insensitively, then ALL. For example, keys {ALL, flowers, Beach, GENERAL,
		/// SOLID_COLOR} give CUSTOM_COLOR, SOLID_COLOR, GENERAL, Beach, flowers, ALL. CUSTOM_COLOR
		/// is added even though it is never a table key.
		/// </summary>
		public static void BuildBackgroundsComboBox(Hashtable backgrounds, System.Windows.Forms.ComboBox cbmBox)
		{
			cbmBox.Items.Clear();
            cbmBox.Items.Add(CUSTOM_COLOR);
			if (backgrounds.ContainsKey(SOLID_COLOR))
			{
				cbmBox.Items.Add(SOLID_COLOR);
			}
			if (backgrounds.ContainsKey(GENERAL))
			{
				cbmBox.Items.Add(GENERAL);
			}
			string[] keys = new string[backgrounds.Keys.Count];
			backgrounds.Keys.CopyTo(keys, 0);
			Array.Sort<string>(keys, 0, keys.Length, StringComparer.InvariantCultureIgnoreCase);
			for (int i = 0; i < keys.Length; i++)
			{
				if (string.Compare(keys[i], SOLID_COLOR, true, CultureInfo.InvariantCulture) != 0
					&& string.Compare(keys[i], GENERAL, true, CultureInfo.InvariantCulture) != 0
					&& string.Compare(keys[i], ALL, true, CultureInfo.InvariantCulture) != 0)
				{
					cbmBox.Items.Add(keys[i]);
				}
			}
			if (backgrounds.ContainsKey(ALL))
			{
				cbmBox.Items.Add(ALL);
			}
		}
		#endregion

		/// <summary>
		/// Reads the center pixel of a solid-color bitmap; returns Color.Empty for null or for a
		/// non-Bitmap image such as a Metafile.
		/// </summary>
		public static Color GetSolidColor(Image solidColorImage)
		{
			Color color = Color.Empty;;
			if (solidColorImage != null)
			{
				if (solidColorImage is Bitmap)
				{
					color = (solidColorImage as Bitmap).GetPixel(solidColorImage.Width / 2, solidColorImage.Height / 2);
				}
			}
			return color;
		}
	}
}
