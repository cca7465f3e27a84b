/*
 * Placeholder dialog: both constructors discard their arguments, and ShowDialog returns
 * DialogResult.Yes without showing anything, so callers always continue as if the user agreed.
 */
#region Using directives

using System;
using System.Windows.Forms;

#endregion

namespace TelbeLia.Utilities
{
    // Only for make an AskUserDlg C# class type
    public class AskUserDlg
    {
        public AskUserDlg(String text, String title, bool ckb_on, String ckb_str,
            bool show_on, String show_key, bool checked_show_value)
        {
        }

        public AskUserDlg(String text, String title, String yes, String no)
        {
        }

        public DialogResult ShowDialog()
        {
            return DialogResult.Yes;
        }
    }
}
