/*
 * Describes a customer version: a folder whose Config.dat names a skin and a configuration by
 * their default names, plus an optional currency and an ownership mode. WriteMembers and
 * ReadMembers map these fields to and from a VersionConfig element under the root element. The
 * Ownership element's Type attribute decides whether an Owners list, an OwnerData block or nothing
 * follows. GetSkin and GetConfiguration resolve the stored names by scanning the skin and
 * configuration folders. The static part creates versions in a fresh numbered folder under
 * VersionsFolder, either with given names or with the first loadable skin and configuration found,
 * and removes the folder when saving or reloading fails.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class CustomerVersionConfig : BaseConfig
    {
        /// <summary>
        /// Prefixes that GetNewVersionDefaultName and GetNewVersionFolder number into 'Version 1',
        /// 'Version 2' and so on.
        /// </summary>
        public const string VERSION_NAME = "Version";
        public const string VERSION_FOLDER = "Version";

        /// <summary>
        /// Selects which owner data is stored. The values are distinct bits, but WriteMembers and
        /// ReadMembers switch on exact values, so a combined value writes and reads back only the
        /// Type attribute.
        /// </summary>
        public enum VersionOwnership : int
        {
            Default = 0x1,
            Owner = 0x2,
            Custom = 0x4,
        }
        /// <summary>
        /// Default name of the skin this version uses; it is required, and WriteMembers and
        /// ReadMembers throw if it is empty.
        /// </summary>
        protected string m_skin = string.Empty;
        /// <summary>
        /// Default name of the configuration this version uses, required in the same way as m_skin.
        /// </summary>
        protected string m_config = string.Empty;
        protected VersionOwnership m_ownership = VersionOwnership.Default;
        /// <summary>
        /// Owner names, written only when m_ownership is Owner; ReadMembers leaves them sorted
        /// case-insensitively.
        /// </summary>
        protected string[] m_owners = null;
        /// <summary>
        /// Owner details, written only when m_ownership is Custom.
        /// </summary>
        protected OwnerData m_owner = null;
        /// <summary>
        /// Optional currency; an empty value leaves the Currency element out.
        /// </summary>
        protected string m_currency = string.Empty;

        public string Skin
        {
            get
            {
                return m_skin;
            }
            set
            {
                m_skin = value;
            }
        }
        public string Config
        {
            get
            {
                return m_config;
            }
            set
            {
                m_config = value;
            }
        }
        public string Currency
        {
            get
            {
                return m_currency;
            }
            set
            {
                m_currency = value;
            }
        }
        public VersionOwnership Ownership
        {
            get
            {
                return m_ownership;
            }
            set
            {
                m_ownership = value;
            }
        }
        public string[] Owners
        {
            get
            {
                return m_owners;
            }
            set
            {
                m_owners = value;
            }
        }
        public OwnerData Owner
        {
            get
            {
                return m_owner;
            }
            set
            {
                m_owner = value;
            }
        }

        public override void Initialize()
        {
            CONFIG_ROOT = "CustomerVersionConfig";
            NAMES_ROOT = "VersionNames";
            NAME = "VersionName";
        }
        /// <summary>
        /// The VersionConfig element is attached to configRoot before the required-value checks, so
        /// a throw leaves a partly built element in xmlDocument.
        /// </summary>
        public override void WriteMembers(XmlDocument xmlDocument, XmlElement configRoot)
        {
            XmlElement versionConfig = xmlDocument.CreateElement("VersionConfig");
            configRoot.AppendChild(versionConfig);

            // An empty Skin or Config throws ArgumentNullException instead of producing a file
            // that ReadMembers would reject.
            if (string.IsNullOrEmpty(m_skin)) throw new ArgumentNullException("Skin");
            versionConfig.AppendChild(xmlDocument.CreateElement("Skin")).InnerText = m_skin;
            if (string.IsNullOrEmpty(m_config)) throw new ArgumentNullException("Config");
            versionConfig.AppendChild(xmlDocument.CreateElement("Config")).InnerText = m_config;
            if (!string.IsNullOrEmpty(m_currency))
            {
                XmlElement currency = xmlDocument.CreateElement("Currency");
                currency.InnerText = m_currency;
                versionConfig.AppendChild(currency);
            }
            XmlElement ownership = xmlDocument.CreateElement("Ownership");
            // Type holds the enum name, e.g. 'Owner', which ReadMembers parses back ignoring case.
            ownership.SetAttribute("Type", m_ownership.ToString());
            versionConfig.AppendChild(ownership);

            switch (m_ownership)
            {
                case VersionOwnership.Default:
                    break;
                case VersionOwnership.Owner:
                    // Owners is written only for a non-empty array, and null or empty entries are
                    // skipped. If every entry is empty, an empty Owners element is written, and it
                    // reads back as null.
                    if (m_owners != null ? m_owners.Length > 0 : false)
                    {
                        XmlElement owners = xmlDocument.CreateElement("Owners");
                        for (int i = 0; i < m_owners.Length; i++)
                        {
                            if (string.IsNullOrEmpty(m_owners[i]) == false)
                            {
                                owners.AppendChild(xmlDocument.CreateElement("Owner")).InnerText = m_owners[i].ToString();
                            }
                        }
                        ownership.AppendChild(owners);
                    }
                    break;
                case VersionOwnership.Custom:
                    // Each OwnerData field becomes one child element named after it, which
                    // ReadMembers looks up by that name.
                    if (m_owner != null)
                    {
                        XmlElement ownerData = xmlDocument.CreateElement("OwnerData");
                        ownerData.AppendChild(xmlDocument.CreateElement("Company")).InnerText = m_owner.Company;
                        ownerData.AppendChild(xmlDocument.CreateElement("Description")).InnerText = m_owner.Description;
                        ownerData.AppendChild(xmlDocument.CreateElement("Street1")).InnerText = m_owner.Street1;
                        ownerData.AppendChild(xmlDocument.CreateElement("Street2")).InnerText = m_owner.Street2;
                        ownerData.AppendChild(xmlDocument.CreateElement("City")).InnerText = m_owner.City;
                        ownerData.AppendChild(xmlDocument.CreateElement("State")).InnerText = m_owner.State;
                        ownerData.AppendChild(xmlDocument.CreateElement("Country")).InnerText = m_owner.Country;
                        ownerData.AppendChild(xmlDocument.CreateElement("Zip")).InnerText = m_owner.Zip;
                        ownerData.AppendChild(xmlDocument.CreateElement("Phone1")).InnerText = m_owner.Phone1;
                        ownerData.AppendChild(xmlDocument.CreateElement("Phone2")).InnerText = m_owner.Phone2;
                        ownerData.AppendChild(xmlDocument.CreateElement("Fax")).InnerText = m_owner.Fax;
                        ownerData.AppendChild(xmlDocument.CreateElement("Email")).InnerText = m_owner.Email;
                        ownerData.AppendChild(xmlDocument.CreateElement("Web")).InnerText = m_owner.Web;

                        ownership.AppendChild(ownerData);
                    }
                    break;
            }
        }
        /// <summary>
        /// GetElementsByTagName matches descendants at any depth, so each count check covers the
        /// whole subtree. Exactly one VersionConfig, Skin and Config element is required, and a
        /// missing, repeated or empty required value throws.
        /// </summary>
        public override void ReadMembers(XmlElement configRoot)
        {
            XmlNodeList vCList = configRoot.GetElementsByTagName("VersionConfig");
            // Zero or several VersionConfig elements throw ArgumentOutOfRangeException carrying
            // the count found.
            if (vCList.Count != 1) throw new ArgumentOutOfRangeException("VersionConfig", vCList.Count, string.Empty);
            XmlNodeList sList = ((XmlElement)(vCList[0])).GetElementsByTagName("Skin");
            if (sList.Count != 1) throw new ArgumentOutOfRangeException("Skin", sList.Count, string.Empty);
            m_skin = ((XmlElement)sList[0]).InnerText;
            if (string.IsNullOrEmpty(m_skin)) throw new ArgumentNullException("Skin");
            XmlNodeList cList = ((XmlElement)(vCList[0])).GetElementsByTagName("Config");
            if (cList.Count != 1) throw new ArgumentOutOfRangeException("Config", cList.Count, string.Empty);
            m_config = ((XmlElement)cList[0]).InnerText;
            if (string.IsNullOrEmpty(m_config)) throw new ArgumentNullException("Config");
            XmlNodeList currList = ((XmlElement)(vCList[0])).GetElementsByTagName("Currency");
            // Currency is optional; if it is absent or repeated, the field resets to empty.
            if (currList.Count == 1)
                m_currency = ((XmlElement)currList[0]).InnerText;
            else
                m_currency = string.Empty;
            XmlNodeList oList = ((XmlElement)(vCList[0])).GetElementsByTagName("Ownership");
            // A missing Ownership element, or a Type that does not parse, gives Default. In the
            // Default case m_owners and m_owner are not touched, so values from an earlier read
            // stay in the object.
            if (oList.Count == 1)
            {
                try
                {
                    // Parsing ignores case, and Enum.Parse also accepts a numeric string such as
                    // '2'.
                    m_ownership = (VersionOwnership)Enum.Parse(typeof(VersionOwnership), ((XmlElement)oList[0]).GetAttribute("Type"), true);
                }
                catch
                {
                    m_ownership = VersionOwnership.Default;
                }
                switch (m_ownership)
                {
                    case VersionOwnership.Default:
                        break;
                    case VersionOwnership.Owner:
                        XmlNodeList owList = ((XmlElement)oList[0]).GetElementsByTagName("Owners");
                        if (owList.Count == 1)
                        {
                            XmlNodeList oList2 = ((XmlElement)owList[0]).GetElementsByTagName("Owner");
                            if (oList2.Count > 0)
                            {
                                m_owners = new string[oList2.Count];
                                for (int i = 0; i < oList2.Count; i++)
                                {
                                    m_owners[i] = oList2[i].InnerText;
                                }
                                // Because of the sort, the order read back can differ from the
                                // order written: 'b', 'A' comes back as 'A', 'b'.
                                Array.Sort<string>(m_owners, StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true));
                            }
                            else
                            {
                                m_owners = null;
                            }
                        }
                        else
                        {
                            m_owners = null;
                        }
                        break;
                    case VersionOwnership.Custom:
                        // A new OwnerData is created even when the OwnerData element is missing,
                        // so the Custom case always leaves a non-null owner. Its fields are set
                        // only from child elements found exactly once.
                        m_owner = new OwnerData();
                        XmlNodeList cList2;
                        if ((cList2 = ((XmlElement)oList[0]).GetElementsByTagName("OwnerData")).Count == 1)
                        {
                            XmlElement ownerData = (XmlElement)cList2[0];
                            if ((cList2 = ownerData.GetElementsByTagName("Company")).Count == 1) m_owner.Company = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Description")).Count == 1) m_owner.Description = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Street1")).Count == 1) m_owner.Street1 = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Street2")).Count == 1) m_owner.Street2 = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("City")).Count == 1) m_owner.City = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("State")).Count == 1) m_owner.State = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Country")).Count == 1) m_owner.Country = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Zip")).Count == 1) m_owner.Zip = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Phone1")).Count == 1) m_owner.Phone1 = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Phone2")).Count == 1) m_owner.Phone2 = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Fax")).Count == 1) m_owner.Fax = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Email")).Count == 1) m_owner.Email = cList2[0].InnerText;
                            if ((cList2 = ownerData.GetElementsByTagName("Web")).Count == 1) m_owner.Web = cList2[0].InnerText;
                        }
                        break;
                }
            }
            else
            {
                m_ownership = VersionOwnership.Default;
            }
        }
        public CustomerVersionConfig()
            : base()
        {
        }

        public CustomerVersionConfig(string defaultName)
            : base(defaultName)
        {
        }
        #region Skin And Configuration
        /// <summary>
        /// Scans the skin folders on each call; returns null when no skin has a matching
        /// DefaultName.
        /// </summary>
        public SkinConfig GetSkin(CommonConfigData configData)
        {
            return SkinConfig.LoadSkin(m_skin, configData);
        }
        /// <summary>
        /// Same lookup for the configuration name, done through
        /// ConfigurationConfig.LoadConfiguration.
        /// </summary>
        public ConfigurationConfig GetConfiguration(CommonConfigData configData)
        {
            return ConfigurationConfig.LoadConfiguration(m_config, configData);
        }
        #endregion Skin And Configuration
        #region Static
        /// <summary>
        /// Returns the first '&lt;VersionsFolder&gt;\Version N' path, counting N from 1, that does
        /// not exist yet; any exception gives an empty string.
        /// </summary>
        protected static string GetNewVersionFolder(CommonConfigData configData)
        {
            string retVal = string.Empty;
            string versionPath = Path.Combine(configData.VersionsFolder, VERSION_FOLDER);
            int i = 1;
            try
            {
                do
                {
                    retVal = string.Format("{0} {1}", versionPath, i);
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
        /// Case-insensitive, invariant-culture check of defaultName against the list; a null list
        /// gives false.
        /// </summary>
        protected static bool HasDefaultName(List<CustomerVersionConfig> versions, string defaultName)
        {
            bool retVal = false;
            if (versions != null)
            {
                for (int i = 0; i < versions.Count; i++)
                {
                    if (retVal = (string.Compare(versions[i].DefaultName, defaultName, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// The counter stops at the first free number: with 'Version 1' and 'Version 3' in use,
        /// 'Version 2' is returned.
        /// </summary>
        public static string GetNewVersionDefaultName(List<CustomerVersionConfig> versions)
        {
            string retVal = string.Empty;
            int i = 1;
            try
            {
                do
                {
                    retVal = string.Format("{0} {1}", VERSION_NAME, i);
                    i++;
                }
                while (HasDefaultName(versions, retVal));
            }
            catch
            {
                retVal = string.Empty;
            }
            return retVal;
        }
        /// <summary>
        /// Creates the folder, writes Config.dat with the next free default name, an English name
        /// entry and the given skin and config names, then reads it back. On a failed save or
        /// reload, or on an exception, the folder is deleted and null is returned.
        /// </summary>
        public static CustomerVersionConfig CreateCustomerVersion(List<CustomerVersionConfig> versionConfigs, CommonConfigData configData, string skin, string config)
        {
            bool result = false;
            string versionFolder = string.Empty;
            CustomerVersionConfig versionConfig = null;
            try
            {
                versionFolder = GetNewVersionFolder(configData);
                // CreateDirectory throws on an empty path, so an empty result from
                // GetNewVersionFolder ends in the catch block with nothing to delete.
                if (Directory.CreateDirectory(versionFolder).Exists)
                {
                    versionConfig = new CustomerVersionConfig();
                    versionConfig.DefaultName = GetNewVersionDefaultName(versionConfigs);
                    versionConfig.LangNames.Add("English", versionConfig.DefaultName);
                    versionConfig.Skin = skin;
                    versionConfig.Config = config;
                    if (result = versionConfig.Save(Path.Combine(versionFolder, "Config.dat")))
                    {
                        // Reloading confirms that the saved file reads back, including the
                        // required Skin and Config values.
                        result = versionConfig.Load(Path.Combine(versionFolder, "Config.dat"));
                    }
                    if (!result)
                    {
                        if (Directory.Exists(versionFolder))
                        {
                            Directory.Delete(versionFolder, true);
                        }
                        versionConfig = null;
                    }
                }
            }
            catch (Exception exception)
            {
                ConfigUtil.OnException(exception);
                // The folder may not exist if the exception came before or from CreateDirectory,
                // hence both checks before deleting.
                if ((string.IsNullOrEmpty(versionFolder) == false) && Directory.Exists(versionFolder))
                {
                    Directory.Delete(versionFolder, true);
                }
                versionConfig = null;
            }
            return versionConfig;
        }
        /// <summary>
        /// Chooses the skin and configuration automatically: the first subfolder of SkinsFolder,
        /// and the first of ConfigsFolder, whose Config.dat loads, in the order GetDirectories
        /// returns them. A missing SkinsFolder or ConfigsFolder makes GetDirectories throw to the
        /// caller.
        /// </summary>
        public static CustomerVersionConfig CreateCustomerVersion(List<CustomerVersionConfig> versionConfigs, CommonConfigData configData)
        {
            CustomerVersionConfig versionConfig = null;
            string skinDefaultName = string.Empty;
            string configDefaultName = string.Empty;
            string configPath;

            string[] skinFolders = Directory.GetDirectories(configData.SkinsFolder);
            for (int i = 0; i < skinFolders.Length; i++)
            {
                configPath = Path.Combine(skinFolders[i], "Config.dat");
                if (File.Exists(configPath))
                {
                    SkinConfig skinTryConfig = new SkinConfig();
                    if (skinTryConfig.Load(configPath))
                    {
                        skinDefaultName = skinTryConfig.DefaultName;
                        break;
                    }
                }
            }

            string[] configFolders = Directory.GetDirectories(configData.ConfigsFolder);
            for (int i = 0; i < configFolders.Length; i++)
            {
                configPath = Path.Combine(configFolders[i], "Config.dat");
                if (File.Exists(configPath))
                {
                    ConfigurationConfig configTryConfig = new ConfigurationConfig();
                    if (configTryConfig.Load(configPath))
                    {
                        configDefaultName = configTryConfig.DefaultName;
                        break;
                    }
                }
            }
            // Both names must be found; otherwise null is returned and no version folder is
            // created.
            if ((string.IsNullOrEmpty(skinDefaultName) == false) &&
                (string.IsNullOrEmpty(configDefaultName) == false))
            {
                versionConfig = CreateCustomerVersion(versionConfigs, configData, skinDefaultName, configDefaultName);
            }

            return versionConfig;
        }
        #endregion Static
    }
}
