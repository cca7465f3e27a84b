/*
 * Edits an order-ID token in text or a TextBox the same way AffiliateIdUtil edits its token, here
 * the composite-format placeholder "{0}". The three-argument ApplyOrderIdFormat resolves the
 * customer token first, then fills or strips the order ID, and OpenURL launches the result through
 * the shell, the two-argument overload first looking up a customer ID when the URL has that token.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeLia.Database;

namespace TelbeLia.Utilities 
{
  public class OrderIdFormatUtil 
  {

    public const string ORDER_ID_FORMAT = "{0}";

    public static string InsertOrderIdFormat(string url, int selectionStart, int selectionLength) 
    {
      if (selectionLength > 0)
        url = url.Remove(selectionStart, selectionLength);

      url = url.Insert(selectionStart, ORDER_ID_FORMAT);

      return url;
    }

    public static string RemoveOrderIdFormat(string url) 
    {
      int orderIdFormatPos = -1;
      // One first occurrence per pass, so every "{0}" goes.
      while ((orderIdFormatPos = url.IndexOf(ORDER_ID_FORMAT)) != -1)
        url = url.Remove(orderIdFormatPos, ORDER_ID_FORMAT.Length);

      return url;
    }

    /// <summary>
    /// Only the exact "{0}" is found; a placeholder such as "{0:D5}" is not detected.
    /// </summary>
    public static bool HasOrderIdFormat(string url) 
    {
      bool bRet = false;

      if (url.IndexOf(ORDER_ID_FORMAT) != -1) 
      {
        bRet = true;
      }

      return bRet;
    }
    public static string ApplyOrderIdFormat(string url, string orderId) 
    {
      // url is read as a format string: "a?o={0}" with "42" gives "a?o=42"; literal braces must be
      // doubled and no index above 0 may appear, or string.Format throws FormatException.
      return string.Format(url, orderId);
    }

    public static string ApplyOrderIdFormat(string url, string affId, string orderId) 
    {
      if (!string.IsNullOrEmpty(url)) 
      {
        if (AffiliateIdUtil.HasAffIdScript(url)) 
        {
          if (!string.IsNullOrEmpty(affId))
          {
            url = AffiliateIdUtil.ApplyAffIdScript(url, affId);
          }
          else
          {
            url = AffiliateIdUtil.RemoveAffIdScript(url);
          }
        }

        // Runs after the customer step, so the order token is handled on a URL that already holds
        // the customer ID.
        if (OrderIdFormatUtil.HasOrderIdFormat(url)) 
        {
          if (!string.IsNullOrEmpty(orderId))
          {
            url = ApplyOrderIdFormat(url, orderId);
          }
          else
          {
            url = OrderIdFormatUtil.RemoveOrderIdFormat(url);
          }
        }
      }

      return url;
    }


    public static void InsertOrderIdFormat(TextBox textBox) 
    {
      int iStart = 0;
      int iLength = 0;

      // A caret at 0 with no selection appends the token at the end.
      if (textBox.SelectionStart == 0 && textBox.SelectionLength == 0) 
      {
        iStart = textBox.Text.Length;
        iLength = 0;
      }
      else 
      {
        iStart = textBox.SelectionStart;
        iLength = textBox.SelectionLength;
      }

      textBox.Text = OrderIdFormatUtil.InsertOrderIdFormat(textBox.Text, iStart, iLength);
    }

    public static void RemoveOrderIdFormat(TextBox textBox)
    {
      textBox.Text = OrderIdFormatUtil.RemoveOrderIdFormat(textBox.Text);
    }

    public static void OpenURL(string url, string affId, string orderId) 
    {
      if (!string.IsNullOrEmpty(url))
      {
        url = ApplyOrderIdFormat(url, affId, orderId);

        Win32Api.Shell.ShellExecute(new IntPtr(0), "open", url, null, null, 1);
      }
    }

    public static void OpenURL(string url, string orderId) 
    {
      string affId = string.Empty;

      // Unlike AffiliateIdUtil.OpenURL(string, DBDatabase), the URL is still launched when no
      // customer is chosen, with the customer token stripped.
      if (AffiliateIdUtil.HasAffIdScript(url)) 
      {
        DBDatabase connection = new DBDatabase();

        if (connection.Open()) 
        {
          affId = AffiliateIdUtil.GetAffiliteID(connection);
          connection.Close();
        }
      }

      OpenURL(url, affId, orderId);
    }

  }

}
