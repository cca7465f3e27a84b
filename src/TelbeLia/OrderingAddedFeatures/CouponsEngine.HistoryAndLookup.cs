/*
 * Records and checks single-use coupon codes against a history list held in the shared static
 * m_history and saved to a hidden file under the common application data folder. SaveCouponHistory
 * loads that file on first use, appends an entry, drops the oldest entries above
 * MAX_HISTORY_COUNT, then rewrites and hides the file. The GetCoupon overloads return the first
 * coupon whose codes include the given code, skipping single-use coupons already recorded for that
 * code. ShowDialog returns true and does nothing else.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace TelbeLia.OrderingAddedFeatures
{
  public partial class CouponsEngine
  {
    #region Coupon history file
    private static string GetCouponHistoryFilePath()
    {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine("M-Photo Ltd", "sh894.dat"));
    }

    public static void SaveCouponHistory(Coupon coupon, string code, string orderIdentifier, DateTime orderDate)
    {
      if (coupon.SingleUseCode)
      {
        string couponHistoryFilePath = GetCouponHistoryFilePath();
        // The file is read only while m_history is still null; after that the in-memory list is
        // used and the file is only written.
        if (m_history == null)
          if (File.Exists(couponHistoryFilePath))
            m_history = LoadCouponsHistory(couponHistoryFilePath);

        if (m_history == null)
          m_history = new List<CouponHistoryItem>();

        m_history.Add(new CouponHistoryItem(coupon.Guid, code, coupon.FromDate, coupon.ToDate, orderIdentifier, orderDate));
        // Entries are removed from the front, so the oldest records go first.
        while (m_history.Count > MAX_HISTORY_COUNT)
          m_history.RemoveAt(0);

        string directory = Path.GetDirectoryName(couponHistoryFilePath);
        if (!Directory.Exists(directory))
          Directory.CreateDirectory(directory);

        SaveCouponsHistory(couponHistoryFilePath, m_history);
        if (File.Exists(couponHistoryFilePath))
          File.SetAttributes(couponHistoryFilePath, FileAttributes.Hidden);
      }
    }
    #endregion

    #region Protected routines
    protected static Coupon GetCoupon(List<Coupon> coupons, string code, List<CouponHistoryItem> history)
    {
      Coupon coupon = null;
      for (int i = 0; i < coupons.Count; i++)
      {
        Coupon item = coupons[i];
        if (TelbeLia.Utilities.Utilities.HasCode(item.Codes, code))
        {
          // A single-use coupon already used with this code is skipped rather than returned, and
          // the loop goes on, so a later coupon with the same code can still match.
          if(item.SingleUseCode)
            if (history != null)
              if (history.Count > 0)
                if (GetCouponHistory(history, item, code) != null)
                  continue;
          coupon = item;
          break;
        }
      }

      return coupon;
    }

    public static Coupon GetCoupon(List<Coupon> coupons, string code)
    {
      // A null history turns off the used-code check.
      return GetCoupon(coupons, code, null);
    }
    public static Coupon GetCoupon(List<Coupon> coupons, string code, bool checkHistory)
    {
      Coupon coupon = null;

      if(checkHistory)
        if (m_history == null)
        {
          string couponHistoryFilePath = GetCouponHistoryFilePath();
          if (File.Exists(couponHistoryFilePath))
          {
            m_history = LoadCouponsHistory(couponHistoryFilePath);
          }
        }

      coupon = GetCoupon(coupons, code, m_history);

      return coupon;
    }

    public static List<CouponHistoryItem> GetCouponHistory(List<CouponHistoryItem> history, Coupon coupon, string code)
    {
      List<CouponHistoryItem> result = null;

      var query = history.Where(
        delegate(CouponHistoryItem item)
        {
          // A record matches on the coupon Guid plus a case-insensitive, culture-invariant code
          // comparison, so "ABC" and "abc" count as the same use.
          return item.CouponGuid == coupon.Guid && string.Compare(item.CouponCode, code, true, CultureInfo.InvariantCulture) == 0;
        }
        );

      // With no match the result is null, not an empty list.
      if (query.Count() > 0)
        result = new List<CouponHistoryItem>(query);

      return result;
    }
    #endregion

    public static bool ShowDialog(string filePath, TelbeLia.Database.DBDatabase connection, TelbeLia.Objects.CommonConfigData commonData)
    {
      return (true);
    }
  }
}
