/*
 * Represents a skin: a folder holding Config.dat, with a Skin resources folder and a Data folder
 * beside it, plus static helpers to find, clone and list skins. Listing skins for display runs as
 * a chain. GetCommonFolderPath reads a folder setting from a database table over ODBC and, if the
 * setting is relative, resolves it against an install path from the registry. BuildSkinConfigList
 * loads each Config.dat under that folder's Skins subfolder, and BuildSkinDataList turns the
 * results into SkinData entries named in a language read from the same table and sorted by name.
 * The database, registry and listing helpers show errors in a message box and return empty, false
 * or null.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using TelbeLia.Objects;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using System.Data.Odbc;
using Microsoft.Win32;
using CrossPlatform;

namespace TelbeLia.Utilities
{
    public class SkinConfig : BaseConfig
    {
        public const string SKIN_NAME = "Skin";
        public const string SKIN_FOLDER = "Skin";

        public const string ResourcesFolderName = "Skin";
        public const string DataFolderName = "Data";
        /// <summary>
        /// Param_Name keys that GetCommonConfigParam looks up in Common_Config.
        /// </summary>
        private const string PARAM_NAME_LANG = "LANG";
        private const string PARAM_NAME_COMMON_FOLDER = "COMMON_FOLDER";
        /// <summary>
        /// The '?' is an ODBC positional placeholder; it binds to the single parameter added in
        /// GetCommonConfigParam by position, not by the name given there.
        /// </summary>
        private const string SELECT_COMMAND = "SELECT Param_Value FROM Common_Config " +
                                            " WHERE (Param_Name = ?)";

        public override void Initialize()
        {
            CONFIG_ROOT = "SkinConfig";
            NAMES_ROOT = "SkinNames";
            NAME = "SkinName";
        }

        /// <summary>
        /// Registry subkey under HKEY_LOCAL_MACHINE, and its value holding the install path used to
        /// resolve a relative common folder.
        /// </summary>
        private static string MPR500_REG_KEY = @"Software\M-Photo\MPR500 Pro 5";
        private static string MPR500_REG_LOC_VAL = "ImagePath";

		/// <summary>
		/// Path of the Skin folder beside the loaded Config.dat, e.g. 'Skins\Skin 1\Config.dat'
		/// gives 'Skins\Skin 1\Skin'; BuildSkinDataList uses it as OutputFolder. It is empty until
		/// a config path is known, or if that path cannot be parsed.
		/// </summary>
		public string ResourcesFolder
		{
			get
			{
				string retVal = string.Empty;
                if (string.IsNullOrEmpty(m_configPath) == false)
				{
					try
					{
                        retVal = Path.Combine(Path.GetDirectoryName(m_configPath), ResourcesFolderName);
					}
					catch
					{
						retVal = string.Empty;
					}
				}
		        return retVal;
			}
		}

        /// <summary>
        /// The Data folder beside Config.dat, derived the same way; BuildSkinDataList uses it as
        /// SkinData.Folder.
        /// </summary>
        public string DataFolder
        {
            get
            {
                string retVal = string.Empty;
                if (string.IsNullOrEmpty(m_configPath) == false)
                {
                    try
                    {
                        retVal = Path.Combine(Path.GetDirectoryName(m_configPath), DataFolderName);
                    }
                    catch
                    {
                        retVal = string.Empty;
                    }
                }
                return retVal;
            }
        }


        /// <summary>
        /// No skin-specific members are stored.
        /// </summary>
        public override void WriteMembers(XmlDocument xmlDocument, XmlElement configRoot)
        {
        }
        public override void ReadMembers(XmlElement configRoot)
        {
        }

        public SkinConfig()
            : base()
        {
        }

        public SkinConfig(string defaultName)
            : base(defaultName)
        {
        }
        #region Static
        /// <summary>
        /// Loads the Config.dat in each subfolder of SkinsFolder and keeps the one whose
        /// DefaultName equals skinDefaultName, ignoring case. Every folder is checked, so with
        /// duplicate names the last match enumerated wins, and null means no match.
        /// </summary>
        public static SkinConfig LoadSkin(string skinDefaultName, CommonConfigData configData)
        {
            SkinConfig skinConfig = null;
            string configPath = string.Empty;
            string[] skins = Directory.GetDirectories(configData.SkinsFolder);
            for (int i = 0; i < skins.Length; i++)
            {
                configPath = Path.Combine(skins[i], "Config.dat");
                if (File.Exists(configPath))
                {
                    SkinConfig skinTryConfig = new SkinConfig();
                    if (skinTryConfig.Load(configPath))
                    {
                        if (string.Compare(skinTryConfig.DefaultName,
                                    skinDefaultName, true,
                                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            skinConfig = skinTryConfig;
                        }
                    }
                }
            }
            return skinConfig;
        }
        /// <summary>
        /// Returns the first '&lt;SkinsFolder&gt;\Skin N' path, counting N from 1, that does not
        /// exist yet; any exception gives an empty string.
        /// </summary>
        protected static string GetNewSkinFolder(CommonConfigData configData)
        {
            string retVal = string.Empty;
            string skinPath = Path.Combine(configData.SkinsFolder, SKIN_FOLDER);
            int i = 1;
            try
            {
                do
                {
                    retVal = string.Format("{0} {1}", skinPath, i);
                    i++;
                }
                while (Directory.Exists(retVal));
            }
            catch
            {
                retVal = string.Empty;
            }
            return retVal;

        }
        /// <summary>
        /// Case-insensitive, invariant-culture name check; assigning retVal inside the condition
        /// lets the loop stop with true on the first match.
        /// </summary>
        protected static bool HasDefaultName(List<SkinConfig> skins, string defaultName)
        {
            bool retVal = false;
            if (skins != null)
            {
                for (int i = 0; i < skins.Count; i++)
                {
                    if (retVal = (string.Compare(skins[i].DefaultName, defaultName, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Counts up from 'Skin 1' to the first name not already in skins; a null list gives 'Skin
        /// 1'.
        /// </summary>
        protected static string GetNewSkinDefaultName(List<SkinConfig> skins)
        {
            string retVal = string.Empty;
            int i = 1;
            try
            {
                do
                {
                    retVal = string.Format("{0} {1}", SKIN_NAME, i);
                    i++;
                }
                while (HasDefaultName(skins, retVal));
            }
            catch
            {
                retVal = string.Empty;
            }
            return retVal;
        }
        /// <summary>
        /// Copies paternSkin's folder to a new numbered folder, then writes and reloads a
        /// Config.dat carrying a new unique name and an English entry equal to it. Any failure
        /// returns null and removes the new folder, and exceptions are reported through
        /// ConfigUtil.OnException. Errors while deleting are ignored.
        /// </summary>
        public static SkinConfig CloneSkin(SkinConfig paternSkin, List<SkinConfig> skins, CommonConfigData configData)
        {
            SkinConfig skinConfig = null;
            string configPath = string.Empty;
            string skinFolder = string.Empty;
            string newSkinDefaultName = string.Empty;

            skinFolder = GetNewSkinFolder(configData);

            if (!string.IsNullOrEmpty(skinFolder))
            {
                if (!string.IsNullOrEmpty(newSkinDefaultName = GetNewSkinDefaultName(skins)))
                {
                    try
                    {
                        if(FileUtils.CopyDirectory(paternSkin.ConfigFolder, skinFolder, true, true))
                        {
                            configPath = Path.Combine(skinFolder, "Config.dat");
                            skinConfig = new SkinConfig();
                            skinConfig.DefaultName = newSkinDefaultName;
                            skinConfig.LangNames.Add("English", skinConfig.DefaultName);
                            if (skinConfig.Save(configPath))
                            {
                                if (skinConfig.Load(configPath) == false)
                                    skinConfig = null;
                            }
                            else
                                skinConfig = null;
                        }
                    }
                    catch(System.Exception exception)
                    {
                        ConfigUtil.OnException(exception);
                        skinConfig = null;
                    }
                }
            }
            if (skinConfig == null)
            {
                try
                {
                    if (Directory.Exists(skinFolder)) Directory.Delete(skinFolder, true);
                }
                catch { 
                }
            }
            return skinConfig;
        }
        /// <summary>
        /// Method for obtaining the MPR500 Path from the Registry
        /// </summary>
        /// <param name="path">Path where the application is installed</param>
        private static bool GetMPRPath(ref string path)
        {
            bool retVal = false;
            try
            {
                using (RegistryKey mprReg = Registry.LocalMachine.OpenSubKey(MPR500_REG_KEY))
                {
                    // True only means the key exists. If the value is absent, the cast yields null
                    // and path is set to null.
                    if (retVal = (mprReg != null))
                    {
                        path = (string)mprReg.GetValue(MPR500_REG_LOC_VAL);
                    }
                }
            }
            catch (Exception e)
            {
                retVal = false;
                // Errors are shown to the user and return false, leaving path as it was.
                System.Windows.Forms.MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" +
                    e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.ServiceNotification);
            }
            return retVal;
        }
        /// <summary>
        /// Returns Param_Value for one Param_Name from Common_Config, or an empty string when no
        /// row matches or anything fails; a failure is also shown in a message box. The using
        /// blocks dispose the connection and command on every path.
        /// </summary>
        private static string GetCommonConfigParam(string paramName)
        {
            string retVal = string.Empty;
            try
            {
                using (OdbcConnection connection = new OdbcConnection(TelbeLia.Database.DBDatabase.ConnectionStringWithCredentials))
                {
                    connection.Open();
                    if (connection.State == ConnectionState.Open)
                    {
                        using (OdbcCommand command = new OdbcCommand())
                        {
                            command.Connection = connection;
                            command.CommandText = SELECT_COMMAND;
                            command.Parameters.AddWithValue("Param_Name", paramName);

                            object value = null;
                            // ExecuteScalar returns null when no row matches, which keeps the
                            // empty default. A database NULL value is not null here, so the string
                            // cast throws and the catch block returns empty.
                            if ((value = command.ExecuteScalar()) != null)
                            {
                                retVal = (string)value;
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                retVal = string.Empty;
                System.Windows.Forms.MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" +
                    e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.ServiceNotification);
            }
            return retVal;
        }
        /// <summary>
        /// Method for obtaining the MPR500 System language the
        /// Common_Config Parameters table using and ODBC connection
        /// </summary>
        public static string GetMpr500SystemLang()
        {
            return GetCommonConfigParam(PARAM_NAME_LANG);
        }

        /// <summary>
        /// A rooted COMMON_FOLDER value is returned as it is, and a relative one is made absolute
        /// against the registry install path. If the registry lookup fails or resolving throws, the
        /// relative value is returned unchanged; an empty or failed read returns empty.
        /// </summary>
        public static string GetCommonFolderPath()
        {
            string folderPath = string.Empty;
            if (!string.IsNullOrEmpty(folderPath = GetCommonConfigParam(PARAM_NAME_COMMON_FOLDER)))
            {
                if (Path.IsPathRooted(folderPath) == false)
                {
                    string mprPath = string.Empty;
                    if (GetMPRPath(ref mprPath))
                    {
                        string oldCurDir = string.Empty;
                        try
                        {
                            // Path.GetFullPath resolves relative paths against the current
                            // directory, so this relies on OsUtils.CurrentDirectory setting that
                            // directory; for example, '..\Common' with install path 'C:\App\Bin'
                            // gives 'C:\App\Common'. The previous value is restored in finally,
                            // but only when it was read as non-empty.
                            oldCurDir = OsUtils.CurrentDirectory;
                            OsUtils.CurrentDirectory = mprPath;
                            folderPath = Path.GetFullPath(folderPath);
                        }
                        catch
                        { }
                        finally
                        {
                            if (string.IsNullOrEmpty(oldCurDir) == false)
                            {
                                OsUtils.CurrentDirectory = oldCurDir;
                            }
                        }
                    }
                }
            }
            return folderPath;
        }
        /// <summary>
        /// Loads each Config.dat found one level under '&lt;commonFolder&gt;\Skins' and skips
        /// folders where none loads. Returns null when commonFolder or Skins is missing, when Skins
        /// has no subfolders, or on an exception. Returns an empty list when subfolders exist but
        /// none of them loads.
        /// </summary>
        public static List<SkinConfig> BuildSkinConfigList(string commonFolder)
        {
            List<SkinConfig> skins = null;
            try
            {
                if (string.IsNullOrEmpty(commonFolder) == false && Directory.Exists(commonFolder))
                {
                    string skinsFolder = Path.Combine(commonFolder, "Skins");
                    if (Directory.Exists(skinsFolder))
                    {
                        string[] skinFolders = Directory.GetDirectories(skinsFolder);
                        if (skinFolders.Length > 0)
                        {
                            skins = new List<SkinConfig>();
                            for (int i = 0; i < skinFolders.Length; i++)
                            {
                                string configPath = Path.Combine(skinFolders[i], "Config.dat");
                                if (File.Exists(configPath))
                                {
                                    SkinConfig skinConfig = new SkinConfig();
                                    if (skinConfig.Load(configPath))
                                    {
                                        skins.Add(skinConfig);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                skins = null;
                System.Windows.Forms.MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" +
                    e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.ServiceNotification);
            }
            return skins;
        }
        /// <summary>
        /// Uses the folder from GetCommonFolderPath; an empty path gives null.
        /// </summary>
        public static List<SkinConfig> BuildSkinConfigList()
        {
            return BuildSkinConfigList(GetCommonFolderPath());
        }
        /// <summary>
        /// Maps each SkinConfig to a SkinData holding its Skin and Data folders and a display name,
        /// then sorts the list by that name. The name comes from the system-language entry if
        /// present, else the 'English' entry, else DefaultName. Null or empty input gives null.
        /// </summary>
        public static List<SkinData> BuildSkinDataList(List<SkinConfig> skinConfigs)
        {
            List<SkinData> datas = null;
            try
            {
                if (skinConfigs != null ? skinConfigs.Count > 0 : false)
                {
                    datas = new List<SkinData>();

                    // Read once before the loop, so the database is queried once per call; an
                    // empty result falls through to the English entry.
                    string systemLang = GetMpr500SystemLang();
                    for (int i = 0; i < skinConfigs.Count; i++)
                    {
                        SkinData newSkinData = new SkinData();
                        newSkinData.OutputFolder = skinConfigs[i].ResourcesFolder;
                        newSkinData.Folder = skinConfigs[i].DataFolder;

                        if (string.IsNullOrEmpty(systemLang) == false && skinConfigs[i].LangNames.ContainsKey(systemLang))
                            newSkinData.Name = skinConfigs[i].LangNames[systemLang];
                        else if (skinConfigs[i].LangNames.ContainsKey("English"))
                            newSkinData.Name = skinConfigs[i].LangNames["English"];
                        else
                            newSkinData.Name = skinConfigs[i].DefaultName;
                        datas.Add(newSkinData);
                    }
                    if (datas.Count > 0)
                    {
                        // string.Compare without options is case-sensitive and uses the current
                        // culture.
                        datas.Sort(delegate(SkinData a, SkinData b)
                        {
                            return string.Compare(a.Name, b.Name);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                datas = null;
                System.Windows.Forms.MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" +
                    e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.ServiceNotification);
            }
            return datas;
        }
        public static List<SkinData> BuildSkinDataList(string commonFolder)
        {
            return BuildSkinDataList(BuildSkinConfigList(commonFolder));
        }
        /// <summary>
        /// Runs the full chain from the database setting to the sorted display list; a null at any
        /// step gives null.
        /// </summary>
        public static List<SkinData> BuildSkinDataList()
        {
            return BuildSkinDataList(BuildSkinConfigList());
        }
        #endregion Static
    }
}
