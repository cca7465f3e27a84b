/*
 * Builds the effect categories: GENERAL lists effect images found in one folder, headed by a
 * "without effect" entry, and SPECIAL lists built-in effect names. BuildEffectHashtable(string,
 * bool) fills both under m_lock. As a side effect it replaces the static m_specialEffects map from
 * those names to preview images in ResourcesFodler. A change to ResourcesFodler therefore reaches
 * SpecialEffectsImages only at the next build, and SpecialEffectsImages is null before the first
 * build. BuildEffectComboBox turns the table's keys into combo items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;

using System.Windows.Forms;

using TelbeLia.Utilities;

namespace AlbumMaker.Utils
{
    /// <summary>
	/// Summary description for EffectUtils.
	/// </summary>
	internal class EffectUtils
	{
        #region securing the code
        protected static object m_lock = new object();
        #endregion

        #region effects
        /// <summary>
        /// Sorted in place at build time to {".jpeg", ".jpg"}, which the binary search needs.
        /// </summary>
        protected static string[] m_effectsFileExtentions = { ".jpg", ".jpeg" };

		protected static CaseInsensitiveComparer m_caseInsensitiveComparer = 
			new CaseInsensitiveComparer(CultureInfo.InvariantCulture);

        public static string GENERAL_WITHOUT_EFFECT
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(10900); }
        }
        public static string SPECIAL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(10901); }
        }
        public static string GENERAL
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(10902); }
        }
        public const string SPECIAL_OPACITY_IMG = "OpacityEffect.jpg";
        public const string SPECIAL_RED_EYE_IMG = "RedEyeEffect.jpg";
        public const string SPECIAL_DROP_SHADOW_IMG = "DropShadowEffect.jpg";
        public static string SPECIAL_OPACITY
        {
            get { return TelbeLia.Utilities.ApplicationTexts.Global.Text(10903); }
        }
        public static string SPECIAL_RED_EYE
        {
            // Unlike the other labels, this name is a fixed string rather than an ApplicationTexts
            // lookup.
            get { return "Red eye"; }
        }

		/// <summary>
		/// Passes only names that clear GeneralUtils.CheckImageFileName and carry a listed
		/// extension; any exception gives false.
		/// </summary>
		protected static bool CheckEffectFileName(string fileName)
		{
			bool ret = false;

			try
			{
				if (ret = GeneralUtils.CheckImageFileName(fileName))
				{
					ret = (Array.BinarySearch(m_effectsFileExtentions, 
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
		/// Scans only the top folder, not its sub-folders. GENERAL is added only when a file
		/// matches. The GENERAL_WITHOUT_EFFECT label is then inserted at index 0, so the list mixes
		/// one display label with full paths, e.g. {label, fx\Blur.jpg, fx\Glow.jpg}.
		/// </summary>
		protected static void BuildEffectHashtable(Hashtable effectsTable, string effectsFolder)
		{
            if (Directory.Exists(effectsFolder))
            {
                List<string> fileNamesList = new List<string>();
                string[] fileNames = null;
                //than go over the folder itself
                fileNames = Directory.GetFiles(effectsFolder);
                Array.Sort(fileNames, 0, fileNames.Length, m_caseInsensitiveComparer);
                for (int j = 0; j < fileNames.Length; j++)
                {
                    if (CheckEffectFileName(fileNames[j]))
                    {
                        fileNamesList.Add(fileNames[j]);
                    }
                }
                if (fileNamesList.Count > 0)
                {
                    fileNamesList.Insert(0, GENERAL_WITHOUT_EFFECT);
                    effectsTable.Add(GENERAL, fileNamesList);
                }
            }
        }

        /// <summary>
        /// Maps display name to preview image path for built-in effects; StringDictionary keys are
        /// case-insensitive. It is rebuilt on every table build.
        /// </summary>
        protected static StringDictionary m_specialEffects = null;
        /// <summary>
        /// Keeps m_specialEffects and the SPECIAL list in step: red eye appears in both or neither,
        /// depending on allowRedEyeCorrection. Paths are fixed from m_resourcesFodler at the moment
        /// of this call.
        /// </summary>
        protected static void BuildSpecialEffectHashtable(Hashtable effectsTable, bool allowRedEyeCorrection)
        {
            m_specialEffects = new StringDictionary();
            m_specialEffects.Add(SPECIAL_OPACITY, Path.Combine(m_resourcesFodler, SPECIAL_OPACITY_IMG));
            if (allowRedEyeCorrection) m_specialEffects.Add(SPECIAL_RED_EYE, Path.Combine(m_resourcesFodler, SPECIAL_RED_EYE_IMG));

            List<string> fileNamesList = new List<string>();
            fileNamesList.Add(SPECIAL_OPACITY);
            if (allowRedEyeCorrection) fileNamesList.Add(SPECIAL_RED_EYE);
            effectsTable.Add(SPECIAL, fileNamesList);
        }
        /// <summary>
        /// Defaults to the application startup folder.
        /// </summary>
        protected static string m_resourcesFodler = CrossPlatform.OsUtils.ApplicationStartup;
        #region properties
        public static string ResourcesFodler
        {
            get { return m_resourcesFodler; }
            set { m_resourcesFodler = value; }
        }
        public static StringDictionary SpecialEffectsImages
        {
            get
            {
                return m_specialEffects;
            }
        }
        #endregion

		public static Hashtable BuildEffectHashtable(string effectsFolder, bool allowRedEyeCorrection)
		{
			Hashtable effectsTable = new Hashtable();
            lock (m_lock)
            {
                Array.Sort(m_effectsFileExtentions, 0, m_effectsFileExtentions.Length, m_caseInsensitiveComparer);
                BuildEffectHashtable(effectsTable, effectsFolder);// technical part
                BuildSpecialEffectHashtable(effectsTable, allowRedEyeCorrection);// fake part
            }
			return effectsTable;
		}
		/// <summary>
		/// GENERAL comes first; the other keys follow in Hashtable order, unsorted. With the keys
		/// built here, that gives GENERAL, then SPECIAL.
		/// </summary>
		public static void BuildEffectComboBox(Hashtable effects, ComboBox cbmBox)
		{
			cbmBox.Items.Clear();
			if (effects.ContainsKey(GENERAL))
			{
				cbmBox.Items.Add(GENERAL);
			}
			foreach (string key in effects.Keys)
			{
				if (string.Compare(key, GENERAL, true, CultureInfo.InvariantCulture) != 0)
				{
					cbmBox.Items.Add(key);
				}
			}
		}
		#endregion
    }
}
