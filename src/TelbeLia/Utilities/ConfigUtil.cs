/*
 * Gathers static helpers for the configuration UI: error message boxes, image loading from .ico or
 * other image files, culture lookup by name, mapping a local path to a shared folder's UNC form
 * through WMI, and picking a localized name from a BaseConfig. The three nested combo-box item
 * classes each wrap a config and choose display text in the same order as GetLangName(BaseConfig,
 * string): the display language entry, then "English", then DefaultName. The image loaders return
 * null on any failure instead of throwing.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.IO;
using TelbeLia.Utilities;
using System.Globalization;
using TelbeLia.Database;
using System.Runtime.InteropServices;
using System.Management;

namespace TelbeLia.Utilities {
  public class ConfigUtil {

    /// <summary>
    /// Non-zero when pszPath is a UNC path (\\server\share..., or \\?\UNC\...), as the
    /// Windows shell function of that name tells it.
    /// </summary>
    public static int PathIsUNC(string pszPath)
    {
      // "\\?\C:\dir" starts with two backslashes but is a long local path, so it gives 0;
      // "\\srv\share" gives 1.
      if (string.IsNullOrEmpty(pszPath) || !pszPath.StartsWith(@"\\"))
        return 0;
      if (pszPath.StartsWith(@"\\?\"))
        return pszPath.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
      return 1;
    }

    public static void OnException(System.Exception e, string caption) 
    {
      // Message, source and stack trace go into a single dialog.
      MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" + e.Source + "\n\nStackTrace:\n" + e.StackTrace, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
    }

    public static void OnException(System.Exception e) 
    {
      ConfigUtil.OnException(e, "Excepion");
    }

    public static Bitmap LoadBitmap(string imagePath) 
    {
      Bitmap ret = null;

      if (!string.IsNullOrEmpty(imagePath)) 
      {
        if (File.Exists(imagePath)) 
        {
          FileStream stream = null;
          try 
          {
            stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read);

            // A Bitmap built straight from a stream needs that stream open for its lifetime;
            // copying into a new Bitmap detaches the result so the stream can be closed in
            // finally. False turns off embedded color management.
            using (Bitmap loaded = new Bitmap(stream, false))
              ret = new Bitmap(loaded);
          }
          catch (System.Exception e) 
          {
            // Any load failure yields null.
            string s = e.Message;
            ret = null;
          }
          finally 
          {
            if (stream != null)
              stream.Close();
          }
        }
      }

      return ret;
    }

    public static Bitmap LoadIcon(string imagePath) 
    {
      Bitmap ret = null;

      if (!string.IsNullOrEmpty(imagePath)) 
      {
        if (File.Exists(imagePath)) 
        {
          Icon icon = null;
          try 
          {
            icon = new Icon(imagePath);

            // ToBitmap produces a separate Bitmap, so the Icon can be disposed afterwards.
            ret = icon.ToBitmap();
          }
          catch (System.Exception e) 
          {
            string s = e.Message;
            ret = null;
          }
          finally 
          {
            if (icon != null)
              icon.Dispose();
          }
        }
      }

      return ret;
    }

    public static Bitmap LoadImage(string imagePath) 
    {
      Bitmap ret = null;

      try
      {
        // The extension test ignores case, so ".ICO" also goes to LoadIcon; any other extension,
        // or none, goes to LoadBitmap. An exception from Path.GetExtension also ends in null.
        ret = (string.Compare(Path.GetExtension(imagePath), ".ico", true, CultureInfo.InvariantCulture) == 0) ? ConfigUtil.LoadIcon(imagePath) : ConfigUtil.LoadBitmap(imagePath);
      }
      catch (System.Exception e)
      {
        string s = e.Message;
        ret = null;
      }
      
      return ret;
    }

    /// <summary>
    /// Built once for the type and used only by GetCuluteInfo; the ByEnglishName and ByNativeName
    /// lookups fetch a fresh list on each call.
    /// </summary>
    protected static CultureInfo[] m_cutlureInfos = CultureInfo.GetCultures(CultureTypes.AllCultures); 

    internal class SkinCmbBoxItem 
    {
      public string DisplayLang 
      {
        get { return m_displayLang; }
      }
      public SkinConfig SkinConfig 
      {
        get { return m_skinConfig; }
      }

      private string m_displayLang = string.Empty;
      private SkinConfig m_skinConfig = null;

      public SkinCmbBoxItem(SkinConfig skinConfig, string displayLang) 
      {
        m_skinConfig = skinConfig;
        m_displayLang = displayLang;
      }

      /// <summary>
      /// Null config shows as empty text; otherwise display language, then "English", then
      /// DefaultName.
      /// </summary>
      public override string ToString()
      {
        if (m_skinConfig == null) 
        {
          return string.Empty;
        }
        else if(m_skinConfig.LangNames.ContainsKey(m_displayLang)) 
        {
          return m_skinConfig.LangNames[m_displayLang];
        }
        else if(m_skinConfig.LangNames.ContainsKey("English")) 
        {
          return m_skinConfig.LangNames["English"];
        }
        else 
        {
          return m_skinConfig.DefaultName;
        }
      }
    }

    internal class ConfigCmbBoxItem 
    {
      public string DisplayLang 
      {
        get { return m_displayLang; }
      }
      public ConfigurationConfig Config 
      {
        get { return m_config; }
      }
      private string m_displayLang = string.Empty;
      private ConfigurationConfig m_config = null;

      public ConfigCmbBoxItem(ConfigurationConfig config, string displayLang) 
      {
        m_config = config;
        m_displayLang = displayLang;
      }

      public override string ToString() 
      {
        if (m_config == null) 
        {
          return string.Empty;
        }
        else if (m_config.LangNames.ContainsKey(m_displayLang)) 
        {
          return m_config.LangNames[m_displayLang];
        }
        else if (m_config.LangNames.ContainsKey("English"))
        {
          return m_config.LangNames["English"];
        }
        else 
        {
          return m_config.DefaultName;
        }
      }


    }

    internal class CustomerVersionCmbBoxItem 
    {

      public string DisplayLang 
      {
        get { return m_displayLang; }
      }

      public CustomerVersionConfig Version 
      {
        get { return m_version; }
      }

      private string m_displayLang = string.Empty;
      private CustomerVersionConfig m_version = null;

      public CustomerVersionCmbBoxItem(CustomerVersionConfig version, string displayLang) 
      {
        m_version = version;
        m_displayLang = displayLang;
      }

      public override string ToString() 
      {
        if (m_version == null) 
        {
          return string.Empty;
        }
        else if (m_version.LangNames.ContainsKey(m_displayLang)) 
        {
          return m_version.LangNames[m_displayLang];
        }
        else if (m_version.LangNames.ContainsKey("English")) 
        {
          return m_version.LangNames["English"];
        }
        else 
        {
          return m_version.DefaultName;
        }
      }

    }

    public static CultureInfo GetCuluteInfoByEnglishName(string englishName) 
    {
      CultureInfo culture = null;
      CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

      // The loop does not break, so when several cultures share the name the last one in list
      // order wins; null when none matches.
      for (int i = 0; i < cultures.Length; i++)
      {
        if (string.Compare(cultures[i].EnglishName, englishName, true, CultureInfo.InvariantCulture) == 0) 
        {
          culture = cultures[i];
        }
      }

      return culture;
    }

    public static CultureInfo GetCuluteInfoByNativeName(string nativeName) 
    {
      CultureInfo culture = null;
      CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

      for (int i = 0; i < cultures.Length; i++)
      {
        if (string.Compare(cultures[i].NativeName, nativeName, true, CultureInfo.InvariantCulture) == 0)
        {
          culture = cultures[i];
        }
      }

      return culture;
    }

    public static CultureInfo GetCuluteInfo(string cultureName) 
    {
      CultureInfo culture = null;

      // For each culture in list order, compares English name, native name and culture name such
      // as "fr-FR", all ignoring case; the first culture matching any of the three is returned, or
      // null.
      for (int i = 0; i < m_cutlureInfos.Length; i++)
      {
        if (string.Compare(m_cutlureInfos[i].EnglishName, cultureName, true, CultureInfo.InvariantCulture) == 0)
        {
          culture = m_cutlureInfos[i];
          break;
        }

        if (string.Compare(m_cutlureInfos[i].NativeName, cultureName, true, CultureInfo.InvariantCulture) == 0) 
        {
          culture = m_cutlureInfos[i];
          break;
        }

        if (string.Compare(m_cutlureInfos[i].TextInfo.CultureName, cultureName, true, CultureInfo.InvariantCulture) == 0)
        {
          culture = m_cutlureInfos[i];
          break;
        }
      }

      return culture;
    }

    public static string GetCuluteString(string cultureName, CultureInfo cultureInfo) 
    {
      string ret = cultureName;

      if (cultureInfo != null)
      {
        // "fr-FR" becomes "fr-FR (NativeName/EnglishName)" with that culture's names; a name with
        // no culture comes back unchanged.
        ret = string.Format("{0} ({1}/{2})", cultureName, cultureInfo.NativeName, cultureInfo.EnglishName);
      }

      return ret;
    }

    public static string GetCuluteString(string cultureName) 
    {
      return ConfigUtil.GetCuluteString(cultureName, ConfigUtil.GetCuluteInfo(cultureName));
    }

    /// <summary>
    /// Returns true and sets unc when path lies under a shared folder's local path; otherwise unc
    /// is left as passed in.
    /// </summary>
    public static bool GetUNC(string path, ref string unc) 
    {
      bool bRet = false;

      if (!string.IsNullOrEmpty(path)) 
      {
        using (ManagementClass mc = new ManagementClass("Win32_Share"))
        using (ManagementObjectCollection mo = mc.GetInstances())
        {
        string physicalPath = string.Empty;
        foreach (ManagementObject share in mo) 
        {
          using (share)
          {
          // Only shares whose Type is 0 are considered.
          if ((UInt32)share["Type"] == 0) 
          {
            if (!string.IsNullOrEmpty(physicalPath = (string)share["Path"]))
            {
              // A case-insensitive prefix match that must end on a folder boundary: "C:\Data\Sub"
              // matches share path "C:\Data", "C:\DataX" does not.
              if (bRet = (string.Compare(path, 0, physicalPath, 0, physicalPath.Length, true, CultureInfo.InvariantCulture) == 0
                && (path.Length == physicalPath.Length || path[physicalPath.Length] == Path.DirectorySeparatorChar || physicalPath[physicalPath.Length - 1] == Path.DirectorySeparatorChar))) 
              {
                // Share "Data" at "C:\Data" on machine PC turns "C:\Data\Sub" into
                // "\\PC\Data\Sub"; the first matching share in WMI order is used.
                unc = string.Format("{0}{0}{1}{0}{2}{3}", Path.DirectorySeparatorChar, Environment.MachineName, (string)share["Name"], path.Remove(0, physicalPath.Length));
                break;
              }
            }
          }
          }
        }
        }

        return bRet;
      }
      else
        return bRet;
    }

    /// <summary>
    /// Empty when neither the display language nor "English" has an entry.
    /// </summary>
    public static string GetLangName(BaseConfig.LangNamesCollection langNames, string displayLang) 
    {
      string langName = string.Empty;

      if (langNames.ContainsKey(displayLang))
        langName = langNames[displayLang];
      else if (langNames.ContainsKey("English"))
        langName = langNames["English"];

      return langName;
    }

    public static string GetLangName(BaseConfig config, string displayLang) 
    {
      string langName = string.Empty;

      if (config != null) 
      {
        // Falls back to DefaultName when no language entry applies; a null config gives the empty
        // string.
        if (string.IsNullOrEmpty(langName = GetLangName(config.LangNames, displayLang)))
          langName = config.DefaultName;
      }

      return langName;
    }
  }

}
