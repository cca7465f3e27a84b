/*
 * Holds one discount's name, code, description, kind and order prices, and writes or reads it as
 * "KEY = VALUE" text lines framed by DISCOUNT_BLOCK = BEGIN and END. All price text goes through
 * one static NumberFormatInfo with '.' as the decimal separator and no group separator. Setting
 * NumberFormatSeparator changes that instance in place for every later read and write. ReadCoupon
 * pulls lines through ReadLine and ParseLine until the END marker, a bad line or the end of the
 * stream, so consecutive blocks can be read one after another.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Web;
using System.Globalization;

namespace TelbeLia.OrderingAddedFeatures
{
  public class CouponEx
  {
    /// <summary>
    /// Shared by PriceToString, PriceFromString and ReadCoupon, so the price text does not depend
    /// on the machine's culture.
    /// </summary>
    private static NumberFormatInfo m_numberFormatInfo = SetNumberFormatInfo(".");

    public static NumberFormatInfo NumberFormatInfo
    {
      get { return m_numberFormatInfo; }
    }

    public static string NumberFormatSeparator
    {
      get { return m_numberFormatInfo.NumberDecimalSeparator; }
      set { SetNumberFormatSeparator(m_numberFormatInfo, value); }
    }

    /// <summary>
    /// Changes and returns the instance passed in. The decimal separator is set first, so an empty
    /// or null separator throws before anything changes. Such an exception, like one from a
    /// read-only instance, is shown in a message box instead of propagating.
    /// </summary>
    public static NumberFormatInfo SetNumberFormatSeparator(NumberFormatInfo numberFormatInfo, string separator)
    {
      try
      {
        numberFormatInfo.NumberDecimalSeparator = separator;
        numberFormatInfo.NumberGroupSeparator = string.Empty;
        numberFormatInfo.CurrencyDecimalSeparator = separator;
        numberFormatInfo.CurrencyGroupSeparator = string.Empty;
      }
      catch (Exception ex)
      {
        MessageBox.Show("Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace,
          "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
      }

      return numberFormatInfo;
    }

    public static NumberFormatInfo SetNumberFormatInfo(string separator)
    {
      return SetNumberFormatSeparator(new NumberFormatInfo(), separator);
    }

    public CouponEx()
    {
    }

    /// <summary>
    /// Tag is copied as a reference, so both coupons share the same tag object.
    /// </summary>
    public CouponEx(CouponEx coupon)
    {
      m_Name = coupon.m_Name;
      m_Code = coupon.m_Code;
      m_Description = coupon.m_Description;
      m_Kind = coupon.m_Kind;
      m_OrderPrice = coupon.m_OrderPrice;
      m_OrderDiscount = coupon.m_OrderDiscount;
      m_OrderPriceWithoutDiscount = coupon.m_OrderPriceWithoutDiscount;
      m_Tag = coupon.m_Tag;
    }

    #region Properties

    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    public string Code
    {
      get { return m_Code; }
      set { m_Code = value; }
    }

    public string Description
    {
      get { return m_Description; }
      set { m_Description = value; }
    }

    public string Kind
    {
      get { return m_Kind; }
      set { m_Kind = value; }
    }

    public float OrderPrice
    {
      get { return m_OrderPrice; }
      set { m_OrderPrice = value; }
    }

    public float OrderDiscount
    {
      get { return m_OrderDiscount; }
      set { m_OrderDiscount = value; }
    }

    public float OrderPriceWithoutDiscount
    {
      get { return m_OrderPriceWithoutDiscount; }
      set { m_OrderPriceWithoutDiscount = value; }
    }

    public object Tag
    {
      get { return m_Tag; }
      set { m_Tag = value; }
    }

    #endregion

    private string m_Name = string.Empty;
    private string m_Code = string.Empty;
    private string m_Description = string.Empty;
    private string m_Kind = string.Empty;
    private float m_OrderPrice = 0;
    private float m_OrderDiscount = 0;
    private float m_OrderPriceWithoutDiscount = 0;
    private object m_Tag = null;

    internal static string PriceToString(float fPice)
    {
      // Two to four decimals: 12.5 gives "12.50" and 3.14159 gives "3.1416".
      return fPice.ToString("0.00##", m_numberFormatInfo);
    }

    internal static float PriceFromString(string sPrice)
    {
      // Any text that does not parse, null included, yields 0, the same as a real zero.
      float fPrice = 0;
      try
      {
        fPrice = float.Parse(sPrice, m_numberFormatInfo);
      }
      catch
      {
        fPrice = 0;
      }
      return fPrice;
    }

    internal static string ReadLine(StreamReader streamReader)
    {
      string line = string.Empty;

      // Skips empty lines and returns the first non-empty one; at end of stream it returns an
      // empty string, which ReadCoupon treats as the end of input.
      while (!streamReader.EndOfStream)
      {
        line = streamReader.ReadLine();
        if (!string.IsNullOrEmpty(line))
          break;
      }

      return line;
    }

    internal static bool ParseLine(string line, string separator, ref string key, ref string value)
    {
      bool ret = false;

      if (ret = !string.IsNullOrEmpty(line))
      {
        int pos = -1;
        // Splits at the first separator only and trims both parts, so "DISCOUNT_NAME = A = B"
        // gives key "DISCOUNT_NAME" and value "A = B". When there is no separator, key and value
        // are left untouched and false is returned.
        if (ret = ((pos = line.IndexOf(separator)) != -1))
          try
          {
            key = line.Substring(0, pos).Trim();
            value = line.Substring(pos + separator.Length).Trim();
          }
          catch
          {
            ret = false;
          }
      }

      return ret;
    }

    /// <summary>
    /// Writes the layout ReadCoupon expects; Tag is not written.
    /// </summary>
    public static void WriteCoupon(StreamWriter streamWriter, CouponEx coupon)
    {
      streamWriter.WriteLine("DISCOUNT_BLOCK = BEGIN");
      streamWriter.WriteLine("DISCOUNT_NAME = " + coupon.Name);
      streamWriter.WriteLine("DISCOUNT_CODE = " + coupon.Code);
      streamWriter.WriteLine("DISCOUNT_DESCRIPTION = " + coupon.Description);
      streamWriter.WriteLine("DISCOUNT_KIND = " + coupon.Kind);
      streamWriter.WriteLine("DISCOUNT_ORDER_PRICE = " + PriceToString(coupon.OrderPrice));
      streamWriter.WriteLine("DISCOUNT_ORDER_DISCOUNT = " + PriceToString(coupon.OrderDiscount));
      streamWriter.WriteLine("DISCOUNT_ORDER_PRICE_WITHOUT_DISCOUNT = " + PriceToString(coupon.OrderPriceWithoutDiscount));
      streamWriter.WriteLine("DISCOUNT_BLOCK = END");
    }

    public static bool ReadCoupon(StreamReader streamReader, CouponEx coupon)
    {
      // For the lines "DISCOUNT_BLOCK = BEGIN", "DISCOUNT_CODE = X1" and "DISCOUNT_BLOCK = END",
      // Code becomes "X1" and the result is true.
      bool ret = false;

      string line = string.Empty;
      // When the stream runs out, ret keeps the last line's outcome, which is false if no line was
      // read at all.
      while (!string.IsNullOrEmpty(line = ReadLine(streamReader)))
      {
        string key = string.Empty;
        string value = string.Empty;
        float price;
        if (ret = ParseLine(line, "=", ref key, ref value))
        {
          // Whole-string, case-insensitive invariant comparisons, so DISCOUNT_ORDER_PRICE never
          // matches DISCOUNT_ORDER_PRICE_WITHOUT_DISCOUNT.
          if (string.Compare(key, "DISCOUNT_BLOCK", true, CultureInfo.InvariantCulture) == 0)
          {
            if (string.Compare(value, "BEGIN", true, CultureInfo.InvariantCulture) == 0)
            {
              continue;
            }
            else if (string.Compare(value, "END", true, CultureInfo.InvariantCulture) == 0)
            {
              // Stopping here leaves the following lines in the stream for the next call.
              break;
            }
          }
          else if (string.Compare(key, "DISCOUNT_NAME", true, CultureInfo.InvariantCulture) == 0)
          {
            coupon.Name = value;
          }
          else if (string.Compare(key, "DISCOUNT_CODE", true, CultureInfo.InvariantCulture) == 0)
          {
            coupon.Code = value;
          }
          else if (string.Compare(key, "DISCOUNT_DESCRIPTION", true, CultureInfo.InvariantCulture) == 0)
          {
            coupon.Description = value;
          }
          else if (string.Compare(key, "DISCOUNT_KIND", true, CultureInfo.InvariantCulture) == 0)
          {
            coupon.Kind = value;
          }
          else if (string.Compare(key, "DISCOUNT_ORDER_PRICE", true, CultureInfo.InvariantCulture) == 0)
          {
            // An unparsable price sets ret to false and ends reading; fields filled from earlier
            // lines stay set.
            if (ret = float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, m_numberFormatInfo, out price))
              coupon.OrderPrice = price;
          }
          else if (string.Compare(key, "DISCOUNT_ORDER_DISCOUNT", true, CultureInfo.InvariantCulture) == 0)
          {
            if (ret = float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, m_numberFormatInfo, out price))
              coupon.OrderDiscount = price;
          }
          else if (string.Compare(key, "DISCOUNT_ORDER_PRICE_WITHOUT_DISCOUNT", true, CultureInfo.InvariantCulture) == 0)
          {
            if (ret = float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, m_numberFormatInfo, out price))
              coupon.OrderPriceWithoutDiscount = price;
          }
        }

        // A line without "=" also ends reading with false, while unknown keys keep ret true and
        // are skipped.
        if (!ret)
          break;
      }

      return ret;
    }
  }
}
