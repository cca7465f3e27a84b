/*
 * Edits the owner details of a customer version whose ownership is "custom": company,
 * description, address, phones, fax, e-mail and web site. The dialog edits a copy of OwnerData
 * and hands it back there on OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class OwnerDlg : Form
	{
		/// <summary>The fields of OwnerData shown, with their captions.</summary>
		private static readonly string[,] s_fields = {
			{ "Company", "Company" }, { "Description", "Description" }, { "Street1", "Street" }, { "Street2", "Street (2)" },
			{ "City", "City" }, { "State", "State" }, { "Country", "Country" }, { "Zip", "Zip code" },
			{ "Phone1", "Phone" }, { "Phone2", "Phone (2)" }, { "Fax", "Fax" }, { "Email", "E-mail" }, { "Web", "Web site" } };

		private OwnerData m_ownerData = new OwnerData();
		private Dictionary<string, TextBox> m_boxes = new Dictionary<string, TextBox>();
		private Button btnOk;
		private Button btnCancel;

		public OwnerDlg()
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
			{
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
		}

		public OwnerData OwnerData
		{
			get { return m_ownerData; }
			set
			{
				m_ownerData = value ?? new OwnerData();
				foreach (KeyValuePair<string, TextBox> box in m_boxes)
					box.Value.Text = (string)typeof(OwnerData).GetField(box.Key).GetValue(m_ownerData) ?? string.Empty;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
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
			}
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(236, top + 8);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 100;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(317, top + 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 101;
			this.btnCancel.Text = "Cancel";
			// 
			// OwnerDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(400, top + 40);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OwnerDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Owner";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void btnOk_Click(object sender, EventArgs e)
		{
			OwnerData data = new OwnerData();
			OwnerData.Copy(m_ownerData, data);
			foreach (KeyValuePair<string, TextBox> box in m_boxes)
				typeof(OwnerData).GetField(box.Key).SetValue(data, box.Value.Text.Trim());
			m_ownerData = data;
		}
	}
}
