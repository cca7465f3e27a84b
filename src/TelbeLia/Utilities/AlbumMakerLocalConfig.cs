using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using CrossPlatform;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// The configuration for album maker desktop application
    /// </summary>
    public class AlbumMakerLocalConfig
    {
        public const string DEF_CONFIG_FILE_NAME = "AlbumMakerLocalConfig.dat";

        private static string m_skin = string.Empty;
        private static string m_lang = string.Empty;

        /// <summary>
        /// the skin that the app should use
        /// </summary>
        public static string Skin
        {
            get { return m_skin; }
            set { m_skin = value; }

        }

        /// <summary>
        /// the user selected language
        /// </summary>
        public static string Lang
        {
            get { return m_lang; }
            set { m_lang = value; }

        }

        
        /// <summary>
        /// Convert the object members to xml.
        /// </summary>
        /// <param name="xmlDocument">target xml document</param>        
        private static void WriteXml(XmlDocument xmlDocument)
        {
            XmlElement root = xmlDocument.CreateElement("AlbumMakerLocalConfig");
            xmlDocument.AppendChild(root);

            if (string.IsNullOrEmpty(m_skin)) throw new ArgumentNullException("Skin");
            XmlElement skin = xmlDocument.CreateElement("Skin");
            skin.InnerText = m_skin;
            root.AppendChild(skin);

            if (string.IsNullOrEmpty(m_lang)) throw new ArgumentNullException("Lang");
            XmlElement lang = xmlDocument.CreateElement("Lang");
            lang.InnerText = m_lang;
            root.AppendChild(lang);

        }

        /// <summary>
        /// Convert to a UTF-8 XML document.
        /// </summary>
        /// <returns>XML document</returns>
        private static XmlDocument WriteXml()
        {
            XmlDocument xmlDocument = new XmlDocument();

            XmlDeclaration newChild = xmlDocument.CreateXmlDeclaration("1.0", Encoding.UTF8.BodyName, string.Empty);
            xmlDocument.AppendChild(newChild);

            WriteXml(xmlDocument);
            return xmlDocument;
        }

        /// <summary>
        /// save the config to a file
        /// </summary>
        public static bool SaveConfig(string configFile)
        {
            bool bRes = false;

            try
            {
                XmlDocument xmlConfig = WriteXml();
                xmlConfig.Save(configFile);
                bRes = true;
            }
            catch { bRes = false; }

            return bRes;
        }

        /// <summary>
        /// Save a configure file under the application startup directory.
        /// </summary>
        public static bool SaveDefConfig()
        {
            return SaveConfig(Path.Combine(OsUtils.ApplicationStartup, DEF_CONFIG_FILE_NAME));
        }

        /// <summary>
        /// Read configures from Xml element.
        /// </summary>
        /// <param name="root">Root of the Xml structure.</param>
        private static void ReadXmlConfig(XmlElement root)
        {
            XmlNodeList nodes = null;
            nodes = root.GetElementsByTagName("Skin");            
            if (nodes.Count != 1) throw new ArgumentOutOfRangeException("Skin", nodes.Count, string.Empty);
            XmlElement skinNode = (nodes[0] as XmlElement);
            string skin = skinNode.InnerText;
            if (string.IsNullOrEmpty(skin)) throw new ArgumentNullException("Skin");
            nodes = root.GetElementsByTagName("Lang");            
            if (nodes.Count != 1) throw new ArgumentOutOfRangeException("Lang", nodes.Count, string.Empty);
            XmlElement langNode = (nodes[0] as XmlElement);
            string lang = langNode.InnerText;
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("Lang");
            m_skin = skin;
            m_lang = lang;

        }

        /// <summary>
        /// Read configures from Xml document.
        /// </summary>
        /// <param name="xmlDocument">The xml document.</param>        
        private static void ReadXml(XmlDocument xmlDocument)
        {
            if (xmlDocument.DocumentElement.Name != "AlbumMakerLocalConfig") throw new ArgumentNullException("AlbumMakerLocalConfig");
            ReadXmlConfig(xmlDocument.DocumentElement);
        }

        /// <summary>
        /// load config file
        /// </summary>
        public static bool LoadConfig(string configFile)
        {
            bool bRes = false;

            try
            {
                if (bRes = File.Exists(configFile))
                {
                    XmlDocument xmlConfig = new XmlDocument();
                    xmlConfig.XmlResolver = null;
                    xmlConfig.Load(configFile);

                    ReadXml(xmlConfig);                    
                }
            }
            catch { bRes = false; }

            return bRes;
        }


        /// <summary>
        /// Load a default configure file.
        /// </summary>
        /// <returns></returns>
        public static bool LoadDefConfig()
        {
            return LoadConfig(Path.Combine(OsUtils.ApplicationStartup, DEF_CONFIG_FILE_NAME));
        }



    }
}
