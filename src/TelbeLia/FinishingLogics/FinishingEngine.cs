/*
 * Keeps a process-wide catalogue of finishings keyed by Guid string, plus a map from product keys
 * to the Guid strings of the finishings offered for each product. Both are persisted through
 * CrpSerializer with one class-wide key and IV. Saving flattens the two dictionaries into an
 * EngineStorage snapshot. Loading reads a snapshot, traces its contents and, only when the read
 * succeeded, clears and refills the target dictionaries. Product lookups turn a product key into
 * its Guid list and then into Finishing objects, while ShowDialog edits a separate copy read from
 * a file and writes it back through a temporary file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Database;

namespace TelbeLia.FinishingLogics
{
  /// <summary>
  /// All state and members are static, so every caller in the process shares the same catalogue and
  /// reference map.
  /// </summary>
  public class FinishingEngine
  {
    // Placeholder key material; the real values are supplied separately.
    static byte[] m_key = new byte[32];
    static byte[] m_IV = new byte[16];

    #region Internal types
    /// <summary>
    /// Snapshot of the engine state in which the two dictionaries are held as lists, the form
    /// marked with XmlArray for serialization.
    /// </summary>
    public class EngineStorage
    {
      List<Finishing> finishings;
      [XmlArray]
      public List<Finishing> Finishings
      {
        get
        {
          return finishings;
        }
        set
        {
          finishings = value;
        }
      }

      List<Pair<string, List<string>>> albumTypesReferences;
      [XmlArray]
      public List<Pair<string, List<string>>> AlbumTypesReferences
      {
        get
        {
          return albumTypesReferences;
        }
        set
        {
          albumTypesReferences = value;
        }
      }

      /// <summary>
      /// Both lists start empty, so CreateStorage can add to them without null checks.
      /// </summary>
      public EngineStorage()
      {
        Finishings = new List<Finishing>();
        AlbumTypesReferences = new List<Pair<string, List<string>>>();
      }
    }
    #endregion


    /// <summary>
    /// Fixed name of the data file; Load, Save and ShowDialog take a full path and do not use this
    /// name themselves.
    /// </summary>
    public static string FinishingFileName
    {
      get
      {
        return "fdata.dat";
      }
    }
    /// <summary>
    /// ShowDialog sets this from commonData.Currency before opening the dialog.
    /// </summary>
    static string m_currencySymbol;
    public static string CurrencySymbol { set { m_currencySymbol = value; } get { return m_currencySymbol; } }


    /// <summary>
    /// Catalogue of all finishings, keyed by GetDictionaryKey, which is the Guid string.
    /// </summary>
    static Dictionary<string, Finishing> m_finishings = new Dictionary<string, Finishing>();
    /// <summary>
    /// Maps a product key to an ordered list of Guid strings pointing into m_finishings; lookups
    /// skip a listed Guid that has no catalogue entry.
    /// </summary>
    static Dictionary<string, List<string>> m_albumTypeReferences = new Dictionary<string, List<string>>();

    /// <summary>
    /// These return the live dictionaries, so changes made by callers go straight into the state
    /// that Save writes.
    /// </summary>
    public static Dictionary<string, Finishing> Finishings
    {
      get { return m_finishings; }
    }
    public static Dictionary<string, List<string>> AlbumTypeReferences
    {
      get { return m_albumTypeReferences; }
    }


    /// <summary>
    /// Flattens the dictionaries into a snapshot and leaves out product keys whose list is empty,
    /// e.g. {A:[g1], B:[]} stores only A.
    /// </summary>
    static EngineStorage CreateStorage(Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences)
    {
      EngineStorage storage = new EngineStorage();
      foreach (var item in general)
        storage.Finishings.Add(item.Value);
      foreach (var pair in albumTypeReferences)
      {
        if (pair.Value.Count > 0)
          storage.AlbumTypesReferences.Add(new Pair<string, List<string>>(pair.Key, pair.Value));
      }

      return storage;
    }

    /// <summary>
    /// The Guid string is the shared key between the catalogue and the reference lists, so two
    /// finishings with equal Guids cannot both be kept in one dictionary.
    /// </summary>
    internal static string GetDictionaryKey(Finishing finishing)
    {
      return finishing.Guid.ToString();
    }


    /// <summary>
    /// Adds the snapshot contents to the given dictionaries without clearing them first, and
    /// Dictionary.Add throws if a Guid or product key is already present. A null storage adds
    /// nothing, and empty reference lists are skipped, matching CreateStorage.
    /// </summary>
    static void LoadStorage(EngineStorage storage,
      Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypesReferences)
    {
      if (storage != null)
      {
        foreach (Finishing finishing in storage.Finishings)
          general.Add(GetDictionaryKey(finishing), finishing);
        foreach (var pair in storage.AlbumTypesReferences)
        {
          if (pair.Value.Count > 0)
            albumTypesReferences.Add(pair.Key, pair.Value);
        }
      }
    }


    static EngineStorage CreateStorage()
    {
      return CreateStorage(m_finishings, m_albumTypeReferences);
    }
    /// <summary>
    /// The static collections are cleared first, so the snapshot replaces their contents instead of
    /// merging with them and keys left from before cannot make Add throw.
    /// </summary>
    static void LoadStorage(EngineStorage storage)
    {
      m_finishings.Clear();
      m_albumTypeReferences.Clear();
      LoadStorage(storage, m_finishings, m_albumTypeReferences);
    }

    /// <summary>
    /// Hands path, key, IV and snapshot to CrpSerializer; any exception becomes a false result,
    /// with a message box shown except on Mac.
    /// </summary>
    static bool InnerSave(string path, byte[] key, byte[] IV, EngineStorage storage)
    {
      bool res = true;
      try
      {
        res = CrpSerializer<EngineStorage>.Save<EngineStorage>(path, key, IV, storage);
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }
    /// <summary>
    /// Fills storage through CrpSerializer, then builds a text report of each finishing's
    /// Description and Guid and of each product key with its Guid strings, and sends the report to
    /// the tracer.
    /// </summary>
    static bool InnerLoad(string path, byte[] key, byte[] IV, ref EngineStorage storage)
    {
      bool res = true;
      try
      {
        res = CrpSerializer<EngineStorage>.Load<EngineStorage>(path, key, IV, ref storage);
        string report = "Finishing report:\r\n===================\r\n";
        report += "Finishings:\r\n";
        for (int i = 0; i < storage.Finishings.Count; i++)
          report += storage.Finishings[i].Description + " [" + storage.Finishings[i].Guid + "]\r\n";
        report += "\r\nAlbum Refferences:\r\n";
        for (int i = 0; i < storage.AlbumTypesReferences.Count; i++)
        {
          report += "[" + storage.AlbumTypesReferences[i].Key + "]:\r\n";
          for (int j = 0; j < storage.AlbumTypesReferences[i].Value.Count; j++)
            report += storage.AlbumTypesReferences[i].Value[j] + "\r\n";
          report += "\r\n";
        }
        CrossPlatform.Tracer.Trace(report);
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }
    static bool InnerSave(string path, byte[] key, byte[] IV, Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences)
    {
      bool res = true;
      try
      {
        EngineStorage storage = CreateStorage(general, albumTypeReferences);
        res = InnerSave(path, key, IV, storage);
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }
    /// <summary>
    /// The target dictionaries are cleared and refilled only when the read succeeded and produced a
    /// snapshot, so a failed read leaves them as they were.
    /// </summary>
    static bool InnerLoad(string path, byte[] key, byte[] IV, Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences)
    {
      bool res = true;
      try
      {
        EngineStorage storage = null;
        if ((res = InnerLoad(path, key, IV, ref storage)))
        {
          if (storage != null)
          {
            general.Clear();
            albumTypeReferences.Clear();
            LoadStorage(storage, general, albumTypeReferences);
          }
        }
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }

    /// <summary>
    /// Both these overloads use the class-wide m_key and m_IV, shared by every file this engine
    /// reads or writes.
    /// </summary>
    static bool InnerLoad(string path, Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences)
    {
      return InnerLoad(path, m_key, m_IV, general, albumTypeReferences);
    }
    static bool InnerSave(string path, Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences)
    {
      return InnerSave(path, m_key, m_IV, general, albumTypeReferences);
    }

    /// <summary>
    /// Returns false without touching the static collections when path is null, empty or names no
    /// existing file.
    /// </summary>
    static bool InnerLoad(string path)
    {
      bool res = false;

      try
      {
        if (!string.IsNullOrEmpty(path))
        {
          if (File.Exists(path))
          {
            if ((res = InnerLoad(path, m_finishings, m_albumTypeReferences)))
            {
            }
          }
        }
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
         MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }
    static bool InnerSave(string path)
    {
      bool res = true;

      try
      {
        res = InnerSave(path, m_key, m_IV, m_finishings, m_albumTypeReferences);
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
         MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }

    /// <summary>
    /// A false result covers a missing file as well as a read error, because InnerLoad reports both
    /// the same way.
    /// </summary>
    public static bool Load(string path)
    {
      bool res = true;
      try
      {
        if ((res = InnerLoad(path)))
        {
        }
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
         MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }
    public static bool Save(string path)
    {
      bool res = true;

      try
      {
        res = InnerSave(path);
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        res = false;
      }

      return res;
    }

    /// <summary>
    /// Builds the list in the order of the product's Guid list, dropping Guids that have no
    /// catalogue entry; an unknown product gives an empty list, not null. Example: A→[g1,g9] with
    /// only g1 in the catalogue returns [f1].
    /// </summary>
    static List<Finishing> InnerGetFinishings(Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences, string productKey)
    {
      List<Finishing> res = new List<Finishing>();
      if (albumTypeReferences.ContainsKey(productKey))
      {
        foreach (string dkey in albumTypeReferences[productKey])
        {
          if (general.ContainsKey(dkey))
          {
            res.Add(general[dkey]);
          }
        }
      }
      return res;
    }
    static List<Finishing> InnerGetFinishings(string productKey)
    {
      return InnerGetFinishings(m_finishings, m_albumTypeReferences, productKey);
    }
    public static List<Finishing> GetFinishings(string productKey)
    {
      return InnerGetFinishings(productKey);
    }
    /// <summary>
    /// Both overloads derive the key with GetProcuctKey, so an album type and a template album type
    /// that produce the same key share one finishing list.
    /// </summary>
    public static List<Finishing> GetFinishings(AlbumTypeData albumTypeData)
    {
      return GetFinishings(TelbeLia.Utilities.Utilities.GetProcuctKey(albumTypeData));
    }
    public static List<Finishing> GetFinishings(TemplateFileAlbumType templateFileAlbumType)
    {
      return GetFinishings(TelbeLia.Utilities.Utilities.GetProcuctKey(templateFileAlbumType));
    }

    /// <summary>
    /// Unlike the product lookup, this returns null rather than an empty list when the catalogue is
    /// null or empty. Otherwise it returns a new list of all catalogue values in dictionary
    /// enumeration order.
    /// </summary>
    public static List<Finishing> InnerGetFinishings(Dictionary<string, Finishing> general)
    {
      List<Finishing> res = null;
      if (general != null)
      {
        if (general.Values.Count > 0)
        {
          res = new List<Finishing>();
          res.AddRange(general.Values);
        }
      }
      return res;
    }
    public static List<Finishing> InnerGetFinishings()
    {
      return InnerGetFinishings(m_finishings);
    }
    public static List<Finishing> GetFinishings()
    {
      return InnerGetFinishings();
    }

    /// <summary>
    /// Makes a deep copy by an XML round trip through a memory stream, so only what XmlSerializer
    /// writes for Finishing survives; returns null for a null or empty list.
    /// </summary>
    public static List<Finishing> CloneFinishinigs(List<Finishing> finishings)
    {
      List<Finishing> res = null;
      if (finishings != null ? finishings.Count > 0 : false)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          XmlSerializer xs = new XmlSerializer(typeof(List<Finishing>));
          xs.Serialize(ms, finishings);
          // Rewinds so Deserialize reads from the start of what was just written.
          ms.Seek(0, SeekOrigin.Begin);
          res = (List<Finishing>)xs.Deserialize(ms);
        }
      }
      return res;
    }
    /// <summary>
    /// A null or empty productKey does nothing. A non-empty list replaces the product's Guid list
    /// and upserts each finishing into the catalogue by Guid. A null or empty list only removes the
    /// product's entry and leaves its finishings in the catalogue, where CreateStorage still saves
    /// them. Example: with A→[g1,g2], setting A to [f2,f3] gives A→[g2,g3] and a catalogue holding
    /// g1, the new g2 and g3.
    /// </summary>
    static void InnerSetFinishings(Dictionary<string, Finishing> general, Dictionary<string, List<string>> albumTypeReferences, string productKey, List<Finishing> finishings)
    {
      if (!string.IsNullOrEmpty(productKey))
      {
        if (finishings != null ? finishings.Count > 0 : false)
        {
          if (albumTypeReferences.ContainsKey(productKey))
          {
            // The list is cleared in place, so a reference obtained earlier through
            // AlbumTypeReferences sees the new contents.
            albumTypeReferences[productKey].Clear();
          }
          else
          {
            albumTypeReferences.Add(productKey, new List<string>());
          }
          string key;
          foreach (Finishing finishing in finishings)
          {
            key = GetDictionaryKey(finishing);
            if (general.ContainsKey(key))
              general[key] = finishing;
            else
              general.Add(key, finishing);
            // A finishing listed twice adds its Guid twice, and the catalogue keeps the last
            // instance with that Guid.
            albumTypeReferences[productKey].Add(key);
          }
        }
        else
        {
          if (albumTypeReferences.ContainsKey(productKey))
            albumTypeReferences.Remove(productKey);
        }
      }
    }
    static void InnerSetFinishings(string productKey, List<Finishing> finishings)
    {
      InnerSetFinishings(m_finishings, m_albumTypeReferences, productKey, finishings);
    }

    public static void SetFinishings(string productKey, List<Finishing> finishings)
    {
      InnerSetFinishings(productKey, finishings);
    }
    public static void SetFinishings(AlbumTypeData albumTypeData, List<Finishing> finishings)
    {
      InnerSetFinishings(TelbeLia.Utilities.Utilities.GetProcuctKey(albumTypeData), finishings);
    }
    public static void SetFinishings(TemplateFileAlbumType templateFileAlbumType, List<Finishing> finishings)
    {
      InnerSetFinishings(TelbeLia.Utilities.Utilities.GetProcuctKey(templateFileAlbumType), finishings);
    }

    /// <summary>
    /// Edits a private copy of the data in filePath, so the static collections are not changed;
    /// CurrencySymbol is the only shared state set here. Returns true only if the dialog was
    /// confirmed and the copy was written back.
    /// </summary>
    public static bool ShowDialog(string filePath, DBDatabase connection, CommonConfigData commonData)
    {
      bool res = false;
      CurrencySymbol = commonData.Currency;

      Dictionary<string, Finishing> p_finishings = new Dictionary<string, Finishing>();
      Dictionary<string, List<string>> p_albumTypesReferences = new Dictionary<string, List<string>>();
      try
      {
        // A missing file leaves both dictionaries empty, so the dialog starts with no finishings.
        if (File.Exists(filePath))
        {
          InnerLoad(filePath, p_finishings, p_albumTypesReferences);
        }
      }
      catch (Exception ex)
      {
        if (!CrossPlatform.OsUtils.IsMac)
        MessageBox.Show(ex.ToString(), "Exception",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      // The delegate returns the first preview picture that exists under AlbumFolder and the album
      // type name. It returns an empty string when PreviewPictures is null or no listed file
      // exists.
      List<AlbumTypeTagData> albumTypes = TelbeLia.Utilities.Utilities.CollectAlbumTypes(commonData.AlbumFolder, commonData.TemplateSetFolder,
        new TelbeLia.Utilities.Utilities.GetSampleImagePath(delegate(TemplateFileAlbumType templateFileAlbumType)
          {
            string previewFullName = string.Empty;
            if (templateFileAlbumType.AlbumTypeData.PreviewPictures != null)
            {
              string basePath = commonData.AlbumFolder + Path.DirectorySeparatorChar + templateFileAlbumType.AlbumTypeData.Name;
              foreach (PreviewPictureData picture in templateFileAlbumType.AlbumTypeData.PreviewPictures)
              {
                string fileName = basePath + System.IO.Path.DirectorySeparatorChar + picture.PictureFileName;
                if (System.IO.File.Exists(fileName))
                {
                  previewFullName = fileName;
                  break;
                }
              }
            }
            return previewFullName;
          })
      );
      FinishingDlg fdlg = new FinishingDlg();
      fdlg.Finishings = p_finishings;
      fdlg.AlbumTypeReferences = p_albumTypesReferences;
      fdlg.AlbumTypes = albumTypes;
      fdlg.DisplayUnit = commonData.Unit;
      if ((res = fdlg.ShowDialog() == DialogResult.OK))
      {
        // Takes back the dialog's dictionaries, which may be different instances from the ones
        // handed in.
        p_finishings = fdlg.Finishings;
        p_albumTypesReferences = fdlg.AlbumTypeReferences;
        // Writing to a temporary file first and then copying with overwrite means a failed
        // serialization leaves the existing filePath as it was.
        string tempPath = Path.GetTempFileName();
        try
        {
          if ((res = InnerSave(tempPath, p_finishings, p_albumTypesReferences)))
          {
            File.Copy(tempPath, filePath, true);
          }
        }
        catch (Exception ex)
        {
          if (!CrossPlatform.OsUtils.IsMac)
          MessageBox.Show(ex.ToString(), "Exception",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          res = false;
        }
        finally
        {
          // The temporary file is removed in every case, and a failure to delete it is ignored so
          // it cannot change the save result.
          try
          {
            File.Delete(tempPath);
          }
          catch { }
        }
        // A save or copy failure also shows a localized message taken from the application text
        // table, in addition to any exception box.
        if (!res)
        {
          string msg = TelbeLia.Utilities.ApplicationTexts.Global.Text(61530);
          string title = TelbeLia.Utilities.ApplicationTexts.Global.Text(61531);
          MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      // The dialog is disposed only after its dictionaries have been read back.
      fdlg.Dispose();
      return res;
    }
  }
}
