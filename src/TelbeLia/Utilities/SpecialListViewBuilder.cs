/*
 * Sorts ListView items column by column in the order the columns are currently displayed. Cells
 * are compared as numbers when both look numeric, and as text otherwise.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;

using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for SpecialListViewBuilder.
	/// </summary>
	public class SpecialListViewBuilder
	{
		/// <summary>
		/// Summary description for SpecialComparer.
		/// </summary>
		public class Comparer : IComparer
		{
			/// <summary>
			/// Gets the display order through LVM_GETCOLUMNORDERARRAY into an unmanaged int buffer;
			/// returns null when the message returns 0. The buffer is freed in both cases.
			/// </summary>
			protected int[] GetColumnOrder(ListView list_view)
			{
				int[] diplayIndices = null;
				IntPtr order = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * list_view.Columns.Count);
				if (Win32Api.SendMessage(list_view.Handle, Win32Api.WindowMessages.LVM_GETCOLUMNORDERARRAY, 
					(uint)list_view.Columns.Count, (uint)order.ToInt64()) != 0)
				{
					diplayIndices = new int[list_view.Columns.Count];
					Marshal.Copy(order, diplayIndices, 0, list_view.Columns.Count);
				}
				Marshal.FreeHGlobal(order);
				return diplayIndices;
			}
		
			/// <summary>
			/// Matches any character other than a digit or the current decimal separator, so "-5"
			/// is compared as text.
			/// </summary>
			protected static string _pattern = string.Format(@"[^\d\{0}]", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			
			private bool IsDigitString(string txt)
			{
				return (txt != string.Empty) && !Regex.IsMatch(txt, _pattern);
			}

			private bool Convert2Double(string txt, ref double d)
			{
				bool result = false;
				try 
				{
					if (result = IsDigitString(txt))
						d = Double.Parse(txt);
				}
				catch
				{
					result = false;
				}
				return result;
			}

			/// <summary>
			/// The first displayed column that differs decides the order. "10" against "9" gives 1
			/// as numbers, whereas text order would put "10" first. Without a column order, all
			/// items compare equal.
			/// </summary>
			protected int Compare(ListViewItem x, ListViewItem y)
			{
				int result = 0;

				int[] column_order = GetColumnOrder(x.ListView);
				if (column_order != null)
				{
					for (int col = column_order.GetLowerBound(0), max_col = column_order.GetUpperBound(0); 
						col <= max_col; 
						col++)
					{
						double d1 = 0;
						double d2 = 0;

						if (Convert2Double(x.SubItems[column_order[col]].Text, ref d1) &&
							Convert2Double(y.SubItems[column_order[col]].Text, ref d2))
							result = d1.CompareTo(d2);
						else
							result = string.Compare(x.SubItems[column_order[col]].Text, y.SubItems[column_order[col]].Text);

						if (result != 0)
							break;
					}
				}
				return result;
			}

			public int Compare(object x, object y)
			{
				return Compare((ListViewItem)x, (ListViewItem)y);
			}
		}
	}
}
