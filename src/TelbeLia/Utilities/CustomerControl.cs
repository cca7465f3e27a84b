/*
 * Edits one customer of the lab: number (fixed once the customer exists), group, company, name,
 * address and contact details, and - where the dongle allows those programs - whether the
 * customer may use the album editor and the order program. The fields are written into Customer
 * on OK. The groups are read from the lab database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class CustomerControl : Form
	{
		public enum ControlMode
		{
			New,
			Edit
		}

		/// <summary>The text properties of CustomerData shown, with their captions.</summary>
		private static readonly string[,] s_fields = {
			{ "Number", "ID" }, { "Company", "Company" }, { "FirstName", "First name" }, { "MiddleName", "Middle name" },
			{ "LastName", "Last name" }, { "Street", "Street" }, { "StreetNumber", "Number" }, { "City", "City" },
			{ "State", "State" }, { "Country", "Country" }, { "ZipCode", "Zip code" }, { "Phone", "Phone" },
			{ "Cellular", "Cellular" }, { "Fax", "Fax" }, { "Email", "E-mail" }, { "Web", "Web site" } };

		private CustomerData m_customer = new CustomerData();
		private ControlMode m_mode = ControlMode.New;
		private NameIDList m_groups = new NameIDList();
		private Dictionary<string, TextBox> m_boxes = new Dictionary<string, TextBox>();
		private Label lblGroup;
		private ComboBox cmbGroup;
		private CheckBox chkAlbumMaker;
		private CheckBox chkOrderMaker;
		private Button btnOk;
		private Button btnCancel;

		public CustomerControl()
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
			{
				chkAlbumMaker.Text = ApplicationTexts.Global.Text(5143);
				chkOrderMaker.Text = ApplicationTexts.Global.Text(5142);
				lblGroup.Text = ApplicationTexts.Global.Text(4555);
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
		}

		#region Properties
		public CustomerData Customer
		{
			get { return m_customer; }
			set
			{
				m_customer = value ?? new CustomerData();
				foreach (KeyValuePair<string, TextBox> box in m_boxes)
					box.Value.Text = (string)typeof(CustomerData).GetProperty(box.Key).GetValue(m_customer, null) ?? string.Empty;
			}
		}

		public ControlMode Mode
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				m_boxes["Number"].ReadOnly = m_mode == ControlMode.Edit;
			}
		}

		public bool AllowAlbumMakerCntl
		{
			get { return chkAlbumMaker.Visible; }
			set { chkAlbumMaker.Visible = value; }
		}

		public bool AllowOrderMakerCntl
		{
			get { return chkOrderMaker.Visible; }
			set { chkOrderMaker.Visible = value; }
		}

		public bool IsAlbumMakerCustomer
		{
			get { return chkAlbumMaker.Visible && chkAlbumMaker.Checked; }
			set { chkAlbumMaker.Checked = value; }
		}

		public bool IsOrderMakerCustomer
		{
			get { return chkOrderMaker.Visible && chkOrderMaker.Checked; }
			set { chkOrderMaker.Checked = value; }
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblGroup = new Label();
			this.cmbGroup = new ComboBox();
			this.chkAlbumMaker = new CheckBox();
			this.chkOrderMaker = new CheckBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			int top = 8;
			for (int i = 0; i < s_fields.GetLength(0); i++)
			{
				Label label = new Label();
				label.Location = new Point(8, top + 3);
				label.Name = "lbl" + s_fields[i, 0];
				label.Size = new Size(100, 20);
				label.Text = s_fields[i, 1];
				TextBox box = new TextBox();
				box.Location = new Point(112, top);
				box.Name = "txt" + s_fields[i, 0];
				box.Size = new Size(280, 20);
				box.TabIndex = i;
				this.Controls.Add(label);
				this.Controls.Add(box);
				m_boxes.Add(s_fields[i, 0], box);
				top += 26;
				if (i == 0)
				{
					// 
					// lblGroup, cmbGroup
					// 
					this.lblGroup.Location = new Point(8, top + 3);
					this.lblGroup.Name = "lblGroup";
					this.lblGroup.Size = new Size(100, 20);
					this.lblGroup.Text = "Group";
					this.cmbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
					this.cmbGroup.Location = new Point(112, top);
					this.cmbGroup.Name = "cmbGroup";
					this.cmbGroup.Size = new Size(280, 21);
					this.cmbGroup.TabIndex = 50;
					this.Controls.Add(this.lblGroup);
					this.Controls.Add(this.cmbGroup);
					top += 26;
				}
			}
			// 
			// chkAlbumMaker
			// 
			this.chkAlbumMaker.Location = new Point(112, top);
			this.chkAlbumMaker.Name = "chkAlbumMaker";
			this.chkAlbumMaker.Size = new Size(280, 22);
			this.chkAlbumMaker.TabIndex = 60;
			this.chkAlbumMaker.Text = "Album editor";
			// 
			// chkOrderMaker
			// 
			this.chkOrderMaker.Location = new Point(112, top + 24);
			this.chkOrderMaker.Name = "chkOrderMaker";
			this.chkOrderMaker.Size = new Size(280, 22);
			this.chkOrderMaker.TabIndex = 61;
			this.chkOrderMaker.Text = "Order program";
			top += 56;
			// 
			// btnOk
			// 
			this.btnOk.Location = new Point(236, top);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 100;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(317, top);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 101;
			this.btnCancel.Text = "Cancel";
			// 
			// CustomerControl
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(400, top + 32);
			this.Controls.Add(this.chkAlbumMaker);
			this.Controls.Add(this.chkOrderMaker);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomerControl";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Customer";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_groups.Clear();
			DBDatabase database = new DBDatabase();
			try
			{
				if (database.Open())
					new DBContact(database.Handle).ReadContactGroups(m_groups);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
			finally
			{
				database.Close();
			}
			cmbGroup.Items.Clear();
			cmbGroup.Items.Add(ApplicationTexts.Global != null ? ApplicationTexts.Global.Text(103) : string.Empty);
			cmbGroup.SelectedIndex = 0;
			for (int i = 0; i < m_groups.Count; i++)
			{
				cmbGroup.Items.Add(m_groups.Name(i));
				if (m_groups.ID(i) == m_customer.GroupId)
					cmbGroup.SelectedIndex = i + 1;
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (m_boxes["Number"].Text.Trim().Length == 0)
			{
				m_boxes["Number"].Focus();
				return;
			}
			foreach (KeyValuePair<string, TextBox> box in m_boxes)
				typeof(CustomerData).GetProperty(box.Key).SetValue(m_customer, box.Value.Text.Trim(), null);
			if (cmbGroup.SelectedIndex > 0)
				m_customer.GroupId = m_groups.ID(cmbGroup.SelectedIndex - 1);
			else if (cmbGroup.SelectedIndex == 0)
				m_customer.GroupId = 0;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
