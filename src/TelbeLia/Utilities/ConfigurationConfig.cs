/*
 * Represents a configuration package: a folder holding Config.dat, with helpers to find one by
 * name and to clone one into a new numbered folder. The instance properties derive the Install and
 * Config folder paths beside the loaded file, and the class stores no XML members of its own.
 * LoadConfiguration scans each subfolder of CommonConfigData.ConfigsFolder, loads its Config.dat
 * and compares DefaultName. CloneConfiguration picks a free folder and a free default name, copies
 * the pattern folder, then saves and reloads a new Config.dat, deleting the folder if any step
 * fails.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class ConfigurationConfig : BaseConfig
    {
        /// <summary>
        /// Prefix for generated default names; GetNewConfigurationDefaultName appends a space and a
        /// counter, giving 'Configuration 1', 'Configuration 2' and so on.
        /// </summary>
        public const string CONFIG_NAME = "Configuration";
        /// <summary>
        /// Prefix for new folder names under ConfigsFolder, numbered the same way by
        /// GetNewConfigurationFolder.
        /// </summary>
        public const string CONFIG_FOLDER = "Configuration";

        public const string InstallFolderName = "Install";
        public const string ConfingFolderName = "Config";

        public override void Initialize()
        {
            // Assigns the three inherited BaseConfig name fields values specific to this subclass;
            // SkinConfig and CustomerVersionConfig assign their own.
            CONFIG_ROOT = "ConfigurationConfig";
            NAMES_ROOT = "ConfigurationNames";
            NAME = "ConfigurationName";
        }

        /// <summary>
        /// Path of the Install folder beside the loaded Config.dat, e.g. 'Configs\Configuration
        /// 1\Config.dat' gives 'Configs\Configuration 1\Install'. It is empty until a config path
        /// is known, or if that path cannot be parsed.
        /// </summary>
        public string InstallFolder
        {
            get
            {
                string retVal = string.Empty;
                if(string.IsNullOrEmpty(m_configPath) == false)
                {
                    try
                    {
                        retVal = Path.Combine(Path.GetDirectoryName(m_configPath), InstallFolderName);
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
        /// Derived the same way as InstallFolder, but for the folder named by ConfingFolderName.
        /// </summary>
        public string ConfigurationFolder
        {
            get 
            {
                string retVal = string.Empty;
                if (string.IsNullOrEmpty(m_configPath) == false)
                {
                    try
                    {
                        retVal = Path.Combine(Path.GetDirectoryName(m_configPath), ConfingFolderName);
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
        /// Nothing type-specific is written or read for this kind of config.
        /// </summary>
        public override void WriteMembers(XmlDocument xmlDocument, XmlElement configRoot)
        {
        }
        public override void ReadMembers(XmlElement configRoot)
        {
        }

        public ConfigurationConfig()
            : base()
        {
        }

        public ConfigurationConfig(string defaultName)
            : base(defaultName)
        {
        }
        #region Static
        /// <summary>
        /// Loads the Config.dat in each subfolder of ConfigsFolder and keeps the one whose
        /// DefaultName equals configDefaultName, ignoring case; files that fail to load are
        /// skipped. The loop does not stop at a match, so with duplicate names the last one
        /// enumerated wins, and null means no match. A missing ConfigsFolder makes GetDirectories
        /// throw to the caller.
        /// </summary>
        public static ConfigurationConfig LoadConfiguration(string configDefaultName, CommonConfigData configData)
        {
            ConfigurationConfig configConfig = null;
            string configPath = string.Empty;
            string[] configs = Directory.GetDirectories(configData.ConfigsFolder);
            for (int i = 0; i < configs.Length; i++)
            {
                configPath = Path.Combine(configs[i], "Config.dat");
                if (File.Exists(configPath))
                {
                    ConfigurationConfig configTryConfig = new ConfigurationConfig();
                    if (configTryConfig.Load(configPath))
                    {
                        if (string.Compare(configTryConfig.DefaultName,
                                    configDefaultName, true,
                                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            configConfig = configTryConfig;
                        }
                    }
                }
            }
            return configConfig;
        }
        /// <summary>
        /// Returns the first '&lt;ConfigsFolder&gt;\Configuration N' path, counting N from 1, that
        /// does not exist yet; with 'Configuration 1' present it returns '...\Configuration 2'. Any
        /// exception yields an empty string, which callers treat as failure.
        /// </summary>
        protected static string GetNewConfigurationFolder(CommonConfigData configData)
        {
            string retVal = string.Empty;
            string skinPath = Path.Combine(configData.ConfigsFolder, CONFIG_FOLDER);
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
        /// Case-insensitive, invariant-culture search of the list's DefaultName values; a null list
        /// counts as no match.
        /// </summary>
        protected static bool HasDefaultName(List<ConfigurationConfig> configurations, string defaultName)
        {
            bool retVal = false;
            if (configurations != null)
            {
                for (int i = 0; i < configurations.Count; i++)
                {
                    // The assignment keeps the comparison result so the loop can exit with true on
                    // the first match.
                    if (retVal = (string.Compare(configurations[i].DefaultName, defaultName, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Counts up until HasDefaultName finds no clash. With 'Configuration 1' and 'configuration
        /// 2' taken, the result is 'Configuration 3', and a null list gives 'Configuration 1'.
        /// </summary>
        protected static string GetNewConfigurationDefaultName(List<ConfigurationConfig> configurations)
        {
            string retVal = string.Empty;
            int i = 1;
            try
            {
                do
                {
                    retVal = string.Format("{0} {1}", CONFIG_NAME, i);
                    i++;
                }
                while (HasDefaultName(configurations, retVal));
            }
            catch
            {
                retVal = string.Empty;
            }
            return retVal;
        }
        /// <summary>
        /// Returns null if no folder or name could be chosen, if the copy fails, or if the new
        /// Config.dat cannot be saved and read back.
        /// </summary>
        public static ConfigurationConfig CloneConfiguration(ConfigurationConfig paternSkin, List<ConfigurationConfig> configurations, CommonConfigData configData)
        {
            ConfigurationConfig configConfig = null;
            string configPath = string.Empty;
            string configFolder = string.Empty;
            string newConfigDefaultName = string.Empty;

            configFolder = GetNewConfigurationFolder(configData);

            if ( !string.IsNullOrEmpty(configFolder) )
            {
                if (!string.IsNullOrEmpty(newConfigDefaultName = GetNewConfigurationDefaultName(configurations)))
                {
                    try
                    {
                        // The whole pattern folder is copied first. Config.dat in the copy is then
                        // written from a new object that carries only the new name and an English
                        // entry equal to it.
                        if(TelbeLia.Utilities.FileUtils.CopyDirectory(paternSkin.ConfigFolder, configFolder, true, true) )
                        {
                            configPath = Path.Combine(configFolder, "Config.dat");
                            configConfig = new ConfigurationConfig();
                            configConfig.DefaultName = newConfigDefaultName;
                            configConfig.LangNames.Add("English", configConfig.DefaultName);
                            if (configConfig.Save(configPath))
                            {
                                // A failed reload of the just-saved file counts as failure, just
                                // as a failed save does.
                                if (configConfig.Load(configPath) == false)
                                    configConfig = null;
                            }
                            else
                                configConfig = null;
                        }
                    }
                    catch(System.Exception exception)
                    {
                        ConfigUtil.OnException(exception);
                        configConfig = null;
                    }
                }
            }
            // On failure the new folder is removed so that a partial copy is not picked up by
            // later folder scans, and deletion errors are ignored. If no folder name was chosen,
            // configFolder is empty and nothing is deleted.
            if (configConfig == null)
            {
                try
                {
                    if (Directory.Exists(configFolder)) Directory.Delete(configFolder, true);
                }
                catch 
                {
                }
            }
            return configConfig;
        }
        #endregion Static
    }
}
