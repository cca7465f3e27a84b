/*
 * Edits a placeholder token inside text or a TextBox and, when a URL is launched, swaps that token
 * for a customer ID chosen from the database. The OpenURL overloads chain downward: the
 * single-argument one opens its own DBDatabase, the connection one shows CustomersSelectDlg to
 * pick an ID, and the two-string one substitutes through ApplyAffiliateId and hands the result to
 * ShellExecute. An empty ID strips the token instead of leaving it in the launched URL.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeLia.Database;

namespace TelbeLia.Utilities 
{
  public class AffiliateIdUtil 
  {

    public const string AFFILIATE_ID_SCRIPT = "%CUSTOMER_ID%";

    /// <summary>
    /// Replaces the selected range with the token; with selectionLength 0 it is a plain insert,
    /// e.g. "ab", 1, 0 gives "a%CUSTOMER_ID%b".
    /// </summary>
    public static string InsertAffIdScript(string text, int selectionStart, int selectionLength) 
    {
      if (selectionLength > 0)
        text = text.Remove(selectionStart, selectionLength);

      text = text.Insert(selectionStart, AFFILIATE_ID_SCRIPT);

      return text;
    }

    public static string RemoveAffIdScript(string text) 
    {
      int affIdScriptPos = -1;
      // Each pass removes the first remaining occurrence, so every copy of the token is stripped.
      while ((affIdScriptPos = text.IndexOf(AFFILIATE_ID_SCRIPT)) != -1)
        text = text.Remove(affIdScriptPos, AFFILIATE_ID_SCRIPT.Length);

      return text;
    }

    public static string ApplyAffIdScript(string text, string newValue) 
    {
      // Replace Script to corresponding Affiliate ID
      return text.Replace(AFFILIATE_ID_SCRIPT, newValue);
    }

    public static bool HasAffIdScript(string text) 
    {
      bool bRet = false;

      if (text.IndexOf(AFFILIATE_ID_SCRIPT) != -1) 
      {
        bRet = true;
      }

      return bRet;
    }

    public static void InsertAffIdScript(TextBox textBox) 
    {
      int iStart = 0;
      int iLength = 0;

      // A caret at 0 with nothing selected counts as no position, so the token is appended: "abc"
      // becomes "abc%CUSTOMER_ID%".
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

      textBox.Text = AffiliateIdUtil.InsertAffIdScript(textBox.Text, iStart, iLength);
    }

    public static void RemoveAffIdScript(TextBox textBox)
    {
      textBox.Text = AffiliateIdUtil.RemoveAffIdScript(textBox.Text);
    }

    public static string ApplyAffiliateId(string url, string affId) 
    {
      if (!string.IsNullOrEmpty(url)) 
      {
        if (AffiliateIdUtil.HasAffIdScript(url)) 
        {
          // With no ID the token is removed, e.g. "x?id=%CUSTOMER_ID%" becomes "x?id=".
          if (!string.IsNullOrEmpty(affId))
          {
            url = AffiliateIdUtil.ApplyAffIdScript(url, affId);
          }
          else
          {
            url = AffiliateIdUtil.RemoveAffIdScript(url);
          }
        }
      }

      return url;
    }

    public static void OpenURL(string url, string affId) 
    {
      if (!string.IsNullOrEmpty(url))
      {
        url = ApplyAffiliateId(url, affId);

        Win32Api.Shell.ShellExecute(new IntPtr(0), "open", url, null, null, 1);
      }
    }

    public static string GetAffiliteID(DBDatabase connection) 
    {
      string affId = string.Empty;

      CustomersSelectDlg dlg = new CustomersSelectDlg();

      dlg.Connection = connection;
      dlg.MultiSelect = false;

      // On OK the first selected customer is the ID; any other result returns the empty string.
      if(dlg.ShowDialog() == DialogResult.OK) 
      {
        affId = dlg.SelectedCustomers[0];
      }

      dlg.Dispose();

      return affId;
    }

    public static void OpenURL(string url, DBDatabase connection) 
    {
      string affId = string.Empty;

      if (!string.IsNullOrEmpty(url)) 
      {
        if (AffiliateIdUtil.HasAffIdScript(url)) 
        {
          // If the URL needs an ID and none is chosen, nothing is opened, unlike OpenURL(string),
          // which still opens the URL with the token stripped.
          if (string.IsNullOrEmpty(affId = AffiliateIdUtil.GetAffiliteID(connection))) 
          {
            return;
          }
        }
      }

      AffiliateIdUtil.OpenURL(url, affId);
    }
    public static void OpenURL(string url) 
    {
      if (!string.IsNullOrEmpty(url))
      {
        string affId = string.Empty;

        if (AffiliateIdUtil.HasAffIdScript(url))
        {
          DBDatabase connection = new DBDatabase();

          // When the database cannot be opened, affId stays empty and the URL is launched without
          // the token.
          if (connection.Open())
          {
            affId = AffiliateIdUtil.GetAffiliteID(connection);
            connection.Close();
          }
        }

        AffiliateIdUtil.OpenURL(url, affId);
      }
    }

  }

}
