/*
 * Lets the lab pick customers of its database (one, or several when MultiSelect): the customers
 * are listed by number, company and name; SelectedCustomers holds the numbers of the chosen ones
 * (set before ShowDialog to preselect them).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class CustomersSelectDlg : Form
	{
		private ListView lstCustomers;
		private ColumnHeader colNumber;
		private ColumnHeader colCompany;
		private ColumnHeader colName;
		private Button btnOk;
		private Button btnCancel;

		private DBDatabase m_connection = null;
		private bool m_multiSelect = true;
		private string[] m_selectedCustomers = new string[0];

		public CustomersSelectDlg()
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
			{
				colNumber.Text = ApplicationTexts.Global.Text(4506);
				colCompany.Text = ApplicationTexts.Global.Text(4507);
				colName.Text = ApplicationTexts.Global.Text(4508);
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
		}

		#region Properties
		public DBDatabase Connection
		{
			get { return m_connection; }
			set { m_connection = value; }
		}

		public bool MultiSelect
		{
			get { return m_multiSelect; }
			set { m_multiSelect = value; }
		}

		/// <summary>The numbers of the chosen customers.</summary>
		public string[] SelectedCustomers
		{
			get { return m_selectedCustomers; }
			set { m_selectedCustomers = value ?? new string[0]; }
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstCustomers = new ListView();
			this.colNumber = new ColumnHeader();
			this.colCompany = new ColumnHeader();
			this.colName = new ColumnHeader();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lstCustomers
			// 
			this.lstCustomers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstCustomers.Columns.AddRange(new ColumnHeader[] { this.colNumber, this.colCompany, this.colName });
			this.lstCustomers.FullRowSelect = true;
			this.lstCustomers.HideSelection = false;
			this.lstCustomers.Location = new Point(8, 8);
			this.lstCustomers.Name = "lstCustomers";
			this.lstCustomers.Size = new Size(464, 296);
			this.lstCustomers.TabIndex = 0;
			this.lstCustomers.View = View.Details;
			this.lstCustomers.ItemChecked += new ItemCheckedEventHandler(this.lstCustomers_ItemChecked);
			this.lstCustomers.SelectedIndexChanged += new EventHandler(this.lstCustomers_SelectedIndexChanged);
			this.lstCustomers.DoubleClick += new EventHandler(this.lstCustomers_DoubleClick);
			// 
			// colNumber
			// 
			this.colNumber.Text = "ID";
			this.colNumber.Width = 100;
			// 
			// colCompany
			// 
			this.colCompany.Text = "Company";
			this.colCompany.Width = 170;
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 170;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new Point(316, 312);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(397, 312);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// CustomersSelectDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(480, 343);
			this.Controls.Add(this.lstCustomers);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.MinimizeBox = false;
			this.Name = "CustomersSelectDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Customers";
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lstCustomers.CheckBoxes = m_multiSelect;
			lstCustomers.MultiSelect = false;
			if (m_connection == null)
				return;
			ArrayList customers = new ArrayList();
			try
			{
				new DBContact(m_connection.Handle).ReadCustomers(customers);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
			List<string> selected = new List<string>(m_selectedCustomers);
			lstCustomers.BeginUpdate();
			foreach (CustomerData customer in customers)
			{
				ListViewItem item = new ListViewItem(new string[] { customer.Number, customer.Company, customer.NameDisplay() });
				item.Tag = customer.Number;
				lstCustomers.Items.Add(item);
				if (selected.Contains(customer.Number))
				{
					if (m_multiSelect)
						item.Checked = true;
					else
						item.Selected = true;
				}
			}
			lstCustomers.EndUpdate();
			UpdateOk();
		}

		private List<string> ChosenNumbers()
		{
			List<string> numbers = new List<string>();
			if (m_multiSelect)
			{
				foreach (ListViewItem item in lstCustomers.CheckedItems)
					numbers.Add((string)item.Tag);
			}
			else if (lstCustomers.SelectedItems.Count == 1)
				numbers.Add((string)lstCustomers.SelectedItems[0].Tag);
			return numbers;
		}

		private void UpdateOk()
		{
			btnOk.Enabled = ChosenNumbers().Count > 0;
		}

		private void lstCustomers_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			UpdateOk();
		}

		private void lstCustomers_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateOk();
		}

		private void lstCustomers_DoubleClick(object sender, EventArgs e)
		{
			if (!m_multiSelect && btnOk.Enabled)
				btnOk_Click(sender, e);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			List<string> numbers = ChosenNumbers();
			if (numbers.Count == 0)
				return;
			m_selectedCustomers = numbers.ToArray();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
