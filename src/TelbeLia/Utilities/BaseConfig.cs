/*
 * Holds skin folder pairs and an abstract base for configurations saved as XML with a required
 * default name and a per-language name list. Each subclass sets CONFIG_ROOT, NAMES_ROOT and NAME
 * in Initialize and adds its own content through WriteMembers and ReadMembers. Writing builds the
 * root, then the names block, then the members; Load reads the same shape back, clearing LangNames
 * first and keeping the path only after a successful read, so Save() and Load() can reuse it.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace TelbeLia.Utilities {
  public class SkinData 
  {
    private string m_name = string.Empty;
    public string Name 
    {
      get { return m_name; }
      set { m_name = value; }
    }
    private string m_folder = string.Empty;
    public string Folder 
    {
      get { return m_folder; }
      set { m_folder = value; }
    }
    private string m_outputFolder = string.Empty;
    public string OutputFolder 
    {
      get { return m_outputFolder; }
      set { m_outputFolder = value; }
    }

    public SkinData() 
    {
    }

    /// <summary>
    /// A null argument leaves the matching field as the empty string.
    /// </summary>
    public SkinData(string name, string folder, string output_folder) 
    {
      if (name != null)
        m_name = name;
      if (folder != null)
        m_folder = folder;
      if (output_folder != null)
        m_outputFolder = output_folder;
    }

    /// <summary>
    /// Name is not checked; a skin counts as empty when either folder is missing.
    /// </summary>
    public bool IsEmpty 
    {
      get 
      {
        if (string.IsNullOrEmpty(m_folder) || string.IsNullOrEmpty(m_outputFolder)) return true;
        return false;
      }
    }
  }

  public abstract class BaseConfig 
  {
    public class LangNamesCollection : SortedList<string, string> 
    {
      /// <summary>
      /// Language keys compare case-insensitively, so "english" and "English" are one entry, and
      /// entries enumerate in that sorted order.
      /// </summary>
      public LangNamesCollection() : base(StringComparer.InvariantCultureIgnoreCase) 
      {
      }
    }

    public abstract void Initialize();
    public string ConfigRoot 
    {
      get { return CONFIG_ROOT; }
    }

    protected string CONFIG_ROOT = string.Empty;
    protected string NAMES_ROOT = string.Empty;
    protected string NAME = string.Empty;

    protected object m_tag = null;
    public object Tag 
    {
      get { return m_tag; }
      set { m_tag = value; }
    }

    protected string m_configPath = string.Empty;
    public string ConfigPath 
    {
      get { return m_configPath; }
      set { m_configPath = value; }
    }
    public string ConfigFolder 
    {
      // Any exception from Path.GetDirectoryName, such as invalid path characters, yields the
      // empty string; "C:\cfg\a.xml" gives "C:\cfg".
      get { 
        string folder = string.Empty;
        try {
          if (!string.IsNullOrEmpty(m_configPath)) {
            folder = Path.GetDirectoryName(m_configPath);
          }
        } catch {
          folder = string.Empty;
        }
        return folder;
      }
    }

    protected string m_defaultName = string.Empty;
    public string DefaultName 
    {
      get { return m_defaultName; }
      set { m_defaultName = value; }
    }

    protected LangNamesCollection m_langNames = new LangNamesCollection();
    public LangNamesCollection LangNames 
    {
      get { return m_langNames; }
    }

    public BaseConfig() 
    {
      // Initialize runs from the base constructor before any derived constructor body, so it can
      // rely only on the derived class's field initializers.
      Initialize();
    }
    public BaseConfig(string defaultName) 
    {
      // Set before Initialize so that Initialize can see the default name.
      m_defaultName = defaultName;

      Initialize();
    }

    public abstract void WriteMembers(XmlDocument xmlDocument, XmlElement configRoot);
    public void WriteXml(XmlDocument xmlDocument) 
    {
      XmlElement configRoot = xmlDocument.CreateElement(CONFIG_ROOT);

      xmlDocument.AppendChild(configRoot);

      this.WriteXml(xmlDocument, configRoot);
    }

    public void WriteXml(XmlDocument xmlDocument, XmlElement configRoot) 
    {
      XmlElement names = xmlDocument.CreateElement(NAMES_ROOT);

      // The names element is attached before the checks below, so a throw leaves a partly built
      // document.
      configRoot.AppendChild(names);

      if (string.IsNullOrEmpty(m_defaultName))
        throw new ArgumentNullException("DefaultName");

      XmlElement defaultName = xmlDocument.CreateElement("DefaultName");
      defaultName.SetAttribute("Default", m_defaultName);
      names.AppendChild(defaultName);

      if (m_langNames.Count > 0) 
      {
        XmlElement langNames = xmlDocument.CreateElement("LangNames");

        names.AppendChild(langNames);

        // Shape written: NAMES_ROOT holds DefaultName with a Default attribute, then LangNames
        // with one NAME element per language containing Language and Name.
        IEnumerator<KeyValuePair<string, string>> enumerator = m_langNames.GetEnumerator();
        while (enumerator.MoveNext()) 
        {
          XmlNode lang = xmlDocument.CreateElement(NAME);

          langNames.AppendChild(lang);

          XmlElement language = xmlDocument.CreateElement("Language");
          language.InnerText = enumerator.Current.Key;
          lang.AppendChild(language);

          if (string.IsNullOrEmpty(enumerator.Current.Value))
            throw new ArgumentNullException("Name");

          XmlNode name = xmlDocument.CreateElement("Name");
          name.InnerText = enumerator.Current.Value;
          lang.AppendChild(name);
        }
      }

      this.WriteMembers(xmlDocument, configRoot);
    }

    public XmlDocument WriteXml() 
    {
      XmlDocument xmlDocument = new XmlDocument();
      // Declares version 1.0 with encoding "utf-8"; the empty standalone argument leaves that
      // attribute out.
      XmlDeclaration xmlsen = xmlDocument.CreateXmlDeclaration("1.0", Encoding.UTF8.BodyName, string.Empty);
      xmlDocument.AppendChild(xmlsen);

      this.WriteXml(xmlDocument);

      return xmlDocument;
    }

    public abstract void ReadMembers(XmlElement configRoot);

    public void ReadXmlConfigNames(XmlElement configRoot) 
    {
      // GetElementsByTagName searches all descendants, not only children, so a DefaultName nested
      // anywhere below counts toward the single required match.
      XmlNodeList deflt = configRoot.GetElementsByTagName("DefaultName");
      if (deflt.Count != 1)
        throw new ArgumentOutOfRangeException("DefaultName", deflt.Count, string.Empty);      

      m_defaultName = (deflt[0] as XmlElement).GetAttribute("Default");
      if (string.IsNullOrEmpty(m_defaultName))
        throw new ArgumentNullException("DefaultName");

      XmlNodeList langs = configRoot.GetElementsByTagName("LangNames");

      // LangNames is optional: zero means no translated names, more than one is rejected.
      if (langs.Count > 1)
        throw new ArgumentOutOfRangeException("LangNames", langs.Count, string.Empty);

      if (langs.Count == 0)
        return;

      // Each NAME element needs exactly one non-empty Language and Name; a language already
      // present, ignoring case, makes Add throw.
      XmlNodeList names = ((langs[0] as XmlElement)).GetElementsByTagName(NAME);

      for (int i = 0; i < names.Count; i++) 
      {
        string lang = string.Empty;
        string name = string.Empty;

        XmlNodeList language = (names[i] as XmlElement).GetElementsByTagName("Language");
        if (language.Count != 1)
          throw new ArgumentOutOfRangeException("Language", language.Count, string.Empty);
        lang = language[0].InnerText;

        XmlNodeList _name = (names[i] as XmlElement).GetElementsByTagName("Name");
        if (_name.Count != 1)
          throw new ArgumentOutOfRangeException("Name", _name.Count, string.Empty);
        name = _name[0].InnerText;

        if (string.IsNullOrEmpty(lang))
          throw new ArgumentNullException("Language");
        if (string.IsNullOrEmpty(name))
          throw new ArgumentNullException("Name");

        m_langNames.Add(lang, name);
      }
    }

    public void ReadXmlConfig(XmlElement configRoot) 
    {
      XmlNodeList names = configRoot.GetElementsByTagName(NAMES_ROOT);
      if (names.Count != 1)
        throw new ArgumentOutOfRangeException(NAMES_ROOT, names.Count, string.Empty);

      this.ReadXmlConfigNames(names[0] as XmlElement);

      this.ReadMembers(configRoot);
    }

    public void ReadXml(XmlDocument xmlDocument) 
    {
      // A document whose root is not CONFIG_ROOT is refused before anything is read.
      if (xmlDocument.DocumentElement.Name != CONFIG_ROOT)
        throw new ArgumentNullException(CONFIG_ROOT);

      this.ReadXmlConfig(xmlDocument.DocumentElement);
    }

    public bool Save(string fileName) 
    {
      // Always returns true; failures surface as exceptions from XmlDocument.Save.
      this.WriteXml().Save(fileName);

      return true;
    }

    public bool Load(string fileName) 
    {
      bool bRet = false;

      // A missing file returns false and leaves the current state, ConfigPath included, untouched.
      if (bRet = File.Exists(fileName)) 
      {
        // Cleared first so reloading does not hit duplicate keys in ReadXmlConfigNames.
        this.LangNames.Clear();

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities named in the file are not fetched.
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(fileName);

        this.ReadXml(xmlDocument);

        m_configPath = fileName;
      }

      return bRet;
    }

    public bool Save() 
    {
      // Uses the path set through ConfigPath or by the last successful Load.
      return this.Save(m_configPath);
    }

    public bool Load() 
    {
      return this.Load(m_configPath);
    }
  }
}
