/*
 * Backs the configuration control's language list and its tax list editing. Each tax row keeps its
 * Tax object in Tag, so the edit handler works on those objects and rebuilds only the row it
 * replaces. The move handlers reorder rows by removing an item and inserting it again. Two buttons
 * reload the update-manager fields, either from the stored configuration or from defaults, and the
 * FTP server text is echoed into two folder labels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using TelbeLia.Files;
using CrossPlatform;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Control to display and set configuration parameters
	/// </summary>
	public partial class ConfigurationConfigCtrl : UserControl
	{
		/// <summary>
		/// list item used to fill a combobox containing all languages
		/// </summary>
		internal class LangCmbItem
		{
			public string Lang
			{
				get
				{
					return m_lang;
				}
			}
			public CultureInfo CultureInfo
			{
				get
				{
					return m_cultureInfo;
				}
			}
			private string m_lang = string.Empty;
			private CultureInfo m_cultureInfo = null;
			public LangCmbItem(string lang)
			{
				m_lang = lang;
			}
			public LangCmbItem(CultureInfo cultureInfo)
			{
				m_cultureInfo = cultureInfo;
			}
			/// <summary>
			/// Built from a string, the item shows that string; built from a culture, it shows the
			/// native and English names, e.g. "Deutsch (German)".
			/// </summary>
			public override string ToString()
			{
				return m_cultureInfo == null ? m_lang : (m_cultureInfo.NativeName + " (" + m_cultureInfo.EnglishName + ")");
			}
		}
		private void btnEditTax_Click(object sender, EventArgs e)
		{
			// edit tax, if one item is selected
			if (lstvTaxes.SelectedItems.Count == 1)
			{
				AlbumMaker.LocalCommonData.Tax taxReference = (AlbumMaker.LocalCommonData.Tax)lstvTaxes.SelectedItems[0].Tag;
				// The index is taken before the dialog opens so the edited result can be put back
				// at the same row.
				int taxIndex = lstvTaxes.SelectedIndices[0];

				// create list with all taxes, which are not the selected tax
				List<AlbumMaker.LocalCommonData.Tax> uniqeFilter = new List<AlbumMaker.LocalCommonData.Tax>();
				// Tag is compared by reference, so this collects every tax except the selected
				// one, and the dialog receives it as UniqeFilter.
				for (int index = 0; index < lstvTaxes.Items.Count; index++)
				{
					if (lstvTaxes.Items[index].Tag != taxReference)
					{
						uniqeFilter.Add((AlbumMaker.LocalCommonData.Tax)lstvTaxes.Items[index].Tag);
					}
				}

				TaxDlg taxDlg = new TaxDlg();
				taxDlg.UniqeFilter = uniqeFilter;
				taxDlg.TaxResult = taxReference;
				if (taxDlg.ShowDialog() == DialogResult.OK)
				{
					// A null result leaves the list untouched; otherwise the row is removed and
					// rebuilt at the same index, and stays selected.
					if (taxDlg.TaxResult != null)
					{
						lstvTaxes.Items.RemoveAt(taxIndex);
						lstvTaxes.Items.Insert(taxIndex, CreateListViewItem(taxDlg.TaxResult)).Selected = true;
					}
				}
				taxDlg.Dispose();
			}
		}

		private void btnDeleteTax_Click(object sender, EventArgs e)
		{
			// delete all slected taxes
			foreach (ListViewItem itemSelected in lstvTaxes.SelectedItems)
			{
				lstvTaxes.Items.Remove(itemSelected);
			}
		}

		private void btnMoveUpTax_Click(object sender, EventArgs e)
		{
			// move selected tax ony list line up
			if (lstvTaxes.SelectedItems.Count == 1)
            {
                ListViewItem item = lstvTaxes.SelectedItems[0];
				int pos = lstvTaxes.Items.IndexOf(item);
				// At index 0, pos becomes -1 and nothing moves; at index 3, the item is reinserted
				// at 2.
				if (--pos >= 0)
				{
					lstvTaxes.Items.Remove(item);
					lstvTaxes.Items.Insert(pos, item);
				}
			}
		}

		private void btnMoveDownTax_Click(object sender, EventArgs e)
		{
			// move selected tax one list line down
			if (lstvTaxes.SelectedItems.Count == 1)
			{
                ListViewItem item = lstvTaxes.SelectedItems[0];
				int pos = lstvTaxes.Items.IndexOf(item);
				// On the last row pos equals Count and nothing moves; at index 1 of 4, removal
				// leaves three rows and reinserting at 2 puts the item one line lower.
				if (++pos < lstvTaxes.Items.Count)
				{
					lstvTaxes.Items.Remove(item);
					lstvTaxes.Items.Insert(pos, item);
				}
			}
		}

		private void chkUseTaxConfig_Click(object sender, EventArgs e)
		{
			// enable / disable tax gui, selected by use tax
			SetTaxCtlr(chkUseTaxConfig.Checked);
		}
   
		private void chkFTPDownAutoCheck_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void button3_Click(object sender, EventArgs e)
		{
			// restore original values from last database read
			LoadUpdateManagerParams(m_updateManagerConfig, m_localCommonData);
		}

		private void button4_Click(object sender, EventArgs e)
		{
			// load default values
			LoadDefaultUpdateManagerParams(m_commonData, m_localCommonData);
		}

		private void txtFTPDownServer_TextChanged(object sender, EventArgs e)
		{
			// Both labels show "???" when no server is entered.
			lblPaymentFtpFolder.Text = string.Format("{0} ({1} \"{2}\")", ApplicationTexts.Global.Text(53612), ApplicationTexts.Global.Text(53614), (string.IsNullOrEmpty(txtFTPDownServer.Text)) ? "???" : txtFTPDownServer.Text);
			lblPaymentResultFolder.Text = string.Format("{0} ({1} \"{2}\")", ApplicationTexts.Global.Text(53613), ApplicationTexts.Global.Text(53614), (string.IsNullOrEmpty(txtFTPDownServer.Text)) ? "???" : txtFTPDownServer.Text);
		}
	}
}
