/*
 * Shows the question dialog modally and returns the chosen answer, counting a dialog closed
 * without a button click as No for all. The second overload also sets the window title.
 */
using System.Windows.Forms;

#region TelbeLia

namespace TelbeLia.Utilities
{
	public class AskBox
	{
		public static AskResult Show(string question)
		{
			using (AskDlg dlg = new AskDlg(question))
			{
				return dlg.ShowDialog() == DialogResult.Cancel
					? AskResult.NoForAll
					: dlg.Result;
			}
		}	

		public static AskResult Show(string question, string text)
		{
			using (AskDlg dlg = new AskDlg(question))
			{
				dlg.Text = text;
				return dlg.ShowDialog() == DialogResult.Cancel
					? AskResult.NoForAll
					: dlg.Result;
			}
		}		
	}
}
#endregion
