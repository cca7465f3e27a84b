/*
 * Edits a plain list of strings (the shipment methods of the lab): type a text and Add it, select
 * an entry to Replace it with the typed text or to Delete it. The list goes in and comes out
 * through List; Sorting orders the shown entries.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class ListEditSimpleDlg : Form
	{
		private ListBox listBox1;
		private TextBox txtItem;
		private Button btnAdd;
		private Button btnReplace;
		private Button btnDelete;
		private Button btnOK;
		private Button btnCancel;

		private SortOrder m_sorting = SortOrder.Ascending;

		public ListEditSimpleDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		private void InitializeComponent()
		{
			listBox1 = new ListBox();
			txtItem = new TextBox();
			btnAdd = new Button();
			btnReplace = new Button();
			btnDelete = new Button();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			txtItem.Name = "txtItem";
			txtItem.Location = new Point(8, 8);
			txtItem.Size = new Size(240, 20);

			listBox1.Name = "listBox1";
			listBox1.Location = new Point(8, 36);
			listBox1.Size = new Size(240, 212);
			listBox1.IntegralHeight = false;
			listBox1.SelectedIndexChanged += (sender, e) =>
			{
				if (listBox1.SelectedItem != null)
					txtItem.Text = (string)listBox1.SelectedItem;
			};

			btnAdd.Name = "btnAdd";
			btnAdd.Text = "Add";
			btnAdd.Location = new Point(256, 8);
			btnAdd.Size = new Size(75, 25);
			btnAdd.Click += (sender, e) =>
			{
				string text = txtItem.Text.Trim();
				if (text.Length > 0 && !listBox1.Items.Contains(text))
					listBox1.SelectedIndex = listBox1.Items.Add(text);
			};

			btnReplace.Name = "btnReplace";
			btnReplace.Text = "Replace";
			btnReplace.Location = new Point(256, 38);
			btnReplace.Size = new Size(75, 25);
			btnReplace.Click += (sender, e) =>
			{
				string text = txtItem.Text.Trim();
				int index = listBox1.SelectedIndex;
				if (index >= 0 && text.Length > 0 && !listBox1.Items.Contains(text))
				{
					listBox1.Items.RemoveAt(index);
					listBox1.SelectedIndex = listBox1.Items.Add(text);
				}
			};

			btnDelete.Name = "btnDelete";
			btnDelete.Text = "Delete";
			btnDelete.Location = new Point(256, 68);
			btnDelete.Size = new Size(75, 25);
			btnDelete.Click += (sender, e) =>
			{
				if (listBox1.SelectedIndex >= 0)
					listBox1.Items.RemoveAt(listBox1.SelectedIndex);
			};

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(256, 193);
			btnOK.Size = new Size(75, 25);
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(256, 223);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "ListEditSimpleDlg";
			ClientSize = new Size(339, 256);
			Controls.AddRange(new Control[] { txtItem, listBox1, btnAdd, btnReplace, btnDelete, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		/// <summary>
		/// None keeps the list in its own order; Ascending (or Descending) sorts what is shown.
		/// </summary>
		public SortOrder Sorting
		{
			get { return m_sorting; }
			set { m_sorting = value; listBox1.Sorted = value != SortOrder.None; }
		}

		/// <summary>
		/// The entries, in the order shown (reversed for Descending).
		/// </summary>
		public StringCollection List
		{
			get
			{
				StringCollection list = new StringCollection();
				foreach (string item in listBox1.Items)
				{
					if (m_sorting == SortOrder.Descending)
						list.Insert(0, item);
					else
						list.Add(item);
				}
				return list;
			}
			set
			{
				listBox1.Items.Clear();
				if (value != null)
				{
					foreach (string item in value)
						listBox1.Items.Add(item);
				}
			}
		}
	}
}
