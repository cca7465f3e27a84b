/*
 * Stores coupon lists and coupon history as XmlSerializer output inside Rijndael-encrypted files
 * that use the class's static key and IV. Each kind of data has three layers: Inner methods
 * serialize a stream, stream wrappers call them, and path overloads open the encrypted file and
 * call the wrappers. Every layer catches exceptions, shows them in a message box and returns null
 * or false instead of throwing. The public LoadCoupons overloads also filter the list, keeping, in
 * file order, the available coupons listed for one product key.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Web;
using System.Linq;

namespace TelbeLia.OrderingAddedFeatures
{
  public partial class CouponsEngine
  {
    #region Public properties
    public static string CouponFileName
    {
      get
      {
        return "cdata.dat";
      }
    }
    #endregion

    #region Private fields
    /// <summary>
    /// The one-argument stream factories use this key and IV, so each coupon and history file must
    /// be read with the same pair it was written with. At 32 and 16 bytes, they give a 256-bit key
    /// and a 128-bit IV.
    /// </summary>
    private static byte[] m_key = new byte[32] 
    { 
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
      0x00, 0x00 
    };

    private static byte[] m_IV = new byte[16] 
    { 
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00 
    };

    private static int MAX_HISTORY_COUNT = 224;

    private static List<CouponHistoryItem> m_history = null;
    #endregion

    #region Method Create Stream Writer and Create Stream Reader
    public static StreamWriter CreateStreamWriter(string path, byte[] key, byte[] IV)
    {
      FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate);
      // OpenOrCreate does not shorten an existing file; without SetLength(0), a shorter new body
      // would leave old bytes after it and the file would no longer decrypt.
      fileStream.SetLength(0);

      // With Rijndael's default CBC mode and PKCS7 padding, the last block is written only when
      // the CryptoStream closes, so the caller must dispose the returned writer.
      Rijndael rijndael = Rijndael.Create();
      ICryptoTransform cryptoTransform = rijndael.CreateEncryptor(key, IV);
      CryptoStream cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);
      StreamWriter streamWriter = new StreamWriter(cryptoStream);

      return streamWriter;
    }

    private static StreamReader CreateStreamReader(string path, byte[] key, byte[] IV)
    {
      // OpenOrCreate would create a missing file empty; the path overloads check File.Exists
      // first.
      FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate);

      Rijndael rijndael = Rijndael.Create();
      ICryptoTransform cryptoTransform = rijndael.CreateDecryptor(key, IV);
      CryptoStream cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Read);
      StreamReader streamReader = new StreamReader(cryptoStream);

      return streamReader;
    }

    private static StreamReader CreateStreamReader(string path)
    {
      return CreateStreamReader(path, m_key, m_IV);
    }

    private static StreamWriter CreateStreamWriter(string path)
    {
      return CreateStreamWriter(path, m_key, m_IV);
    }
    #endregion

    #region Method Load Coupons and Save Coupons
    internal static List<Coupon> InnerLoadCoupons(StreamReader reader)
    {
      List<Coupon> coupons = null;

      try
      {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Coupon>));
        // A DTD makes loading fail, and no resolver is set. Decryption errors, such as a wrong
        // key, also surface while this reader consumes the stream and end in the catch.
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
          coupons = (List<Coupon>)xmlSerializer.Deserialize(xmlReader);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        coupons = null;
      }
      return coupons;
    }

    internal static bool InnerSaveCoupons(StreamWriter writer, List<Coupon> coupons)
    {
      bool result = true;

      try
      {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Coupon>));
        // The XML reaches the file only when the caller disposes the writer.
        xmlSerializer.Serialize(writer, coupons);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }

    internal static List<Coupon> LoadCoupons(StreamReader reader)
    {
      List<Coupon> coupons = null;

      try
      {
        // InnerLoadCoupons catches its own exceptions, so a failure there arrives here as null.
        coupons = InnerLoadCoupons(reader);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        coupons = null;
      }
      return coupons;
    }

    internal static bool SaveCoupons(StreamWriter writer, List<Coupon> coupons)
    {
      bool result = true;

      try
      {
        result = InnerSaveCoupons(writer, coupons);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }
    #endregion

    #region Pariants with file path
    internal static List<Coupon> LoadCoupons(string path)
    {
      List<Coupon> coupons = null;

      try
      {
        // Null comes back without a message when the path is empty or the file is missing, as well
        // as after a failed read.
        if (!string.IsNullOrEmpty(path))
          if (File.Exists(path))
            using (StreamReader streamReader = CreateStreamReader(path))
            {
              coupons = LoadCoupons(streamReader);
            }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        coupons = null;
      }
      return coupons;
    }

    internal static bool SaveCoupons(string path, List<Coupon> coupons)
    {
      bool result = true;

      try
      {
        // An empty path gives false with no file touched, and a null list throws at Count and
        // gives false. Otherwise the file is emptied and rewritten, and disposal in the using
        // block flushes the encrypted data before result is returned.
        if (result = !string.IsNullOrEmpty(path))
          if (!(coupons.Count < 0))
            using (StreamWriter streamWriter = CreateStreamWriter(path))
            {
              result = SaveCoupons(streamWriter, coupons);
            }
          else
            if (File.Exists(path))
              File.Delete(path);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }

    public static List<Coupon> LoadCoupons(string path, string product)
    {
      CrossPlatform.Tracer.Trace("Loading coupons for '" + product + "' (" + path + ")");
      // Starts empty, so a missing or unreadable file gives an empty list, never null.
      List<Coupon> result = new List<Coupon>();
      List<Coupon> coupons = LoadCoupons(path);
      CrossPlatform.Tracer.Trace("Coupons loaded");
      if (coupons != null)
        if (coupons.Count > 0)
          for (int i = 0; i < coupons.Count; i++)
          {
            Coupon coupon = coupons[i];
            // Of three stored coupons, one unavailable and one listed only for another product,
            // only the third is returned.
            if (coupon.IsAvailable)
              if (coupon.Products.Contains(product))
              {
                CrossPlatform.Tracer.Trace("Added coupon: " + coupon.Description);
                result.Add(coupon);
              }
          }

      return result;
    }

    public static List<Coupon> LoadCoupons(string path, TelbeLia.Objects.AlbumTypeData albumTypeData)
    {
      // Turns the album type into a product key with GetProcuctKey and filters by it.
      return LoadCoupons(path, TelbeLia.Utilities.Utilities.GetProcuctKey(albumTypeData));
    }

    public static List<Coupon> LoadCoupons(string path, TelbeLia.Files.TemplateFileAlbumType templateFileAlbumType)
    {
      return LoadCoupons(path, TelbeLia.Utilities.Utilities.GetProcuctKey(templateFileAlbumType));
    }
    #endregion

    #region Methods Load Coupons History and Save Coupons History
    /// <summary>
    /// Same pattern and reader settings as InnerLoadCoupons, applied to the history item list.
    /// </summary>
    internal static List<CouponHistoryItem> InnerLoadCouponsHistory(StreamReader reader)
    {
      List<CouponHistoryItem> history = null;

      try
      {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<CouponHistoryItem>));
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
          history = (List<CouponHistoryItem>)xmlSerializer.Deserialize(xmlReader);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        history = null;
      }
      return history;
    }

    internal static bool InnerSaveCouponsHisotry(StreamWriter writer, List<CouponHistoryItem> history)
    {
      bool result = true;

      try
      {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<CouponHistoryItem>));
        xmlSerializer.Serialize(writer, history);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }

    internal static List<CouponHistoryItem> LoadCouponsHistory(StreamReader reader)
    {
      List<CouponHistoryItem> history = null;

      try
      {
        history = InnerLoadCouponsHistory(reader);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        history = null;
      }
      return history;
    }

    internal static bool SaveCouponsHistory(StreamWriter writer, List<CouponHistoryItem> history)
    {
      bool result = true;

      try
      {
        result = InnerSaveCouponsHisotry(writer, history);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }
    #endregion

    #region Pariants with file path
    /// <summary>
    /// History files use the same key and IV as coupon files, with the same null cases.
    /// </summary>
    internal static List<CouponHistoryItem> LoadCouponsHistory(string path)
    {
      List<CouponHistoryItem> history = null;

      try
      {
        if (!string.IsNullOrEmpty(path))
          if (File.Exists(path))
            using (StreamReader streamReader = CreateStreamReader(path))
            {
              history = LoadCouponsHistory(streamReader);
            }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        history = null;
      }
      return history;
    }

    /// <summary>
    /// Same rules as SaveCoupons(path): false for an empty path or a null list; otherwise the file
    /// is truncated and rewritten.
    /// </summary>
    internal static bool SaveCouponsHistory(string path, List<CouponHistoryItem> history)
    {
      bool result = true;

      try
      {
        if (result = !string.IsNullOrEmpty(path))
          if (!(history.Count < 0))
            using (StreamWriter streamWriter = CreateStreamWriter(path))
            {
              result = SaveCouponsHistory(streamWriter, history);
            }
          else
            if (File.Exists(path))
              File.Delete(path);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }
    #endregion
  }
}
