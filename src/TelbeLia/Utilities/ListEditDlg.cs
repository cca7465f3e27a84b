/*
 * Edits a list of named entries (customer groups, finishing methods): New, Edit and Delete, then
 * OK or Cancel. The entries come in and go out as a StringDictionary (key = id, value = shown
 * name). After OK the dictionary still holds the deleted entries, marked so that
 * KeyMarkedAsDeleted tells them; new entries get keys that KeyMarkedAsNew tells (the mark is part
 * of the key, so it stays when the entries are copied into another StringDictionary). Each action
 * may be guarded by an IAccessor; a denied action shows the accessor's message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class ListEditDlg : Form
	{
		#region Nested types
		/// <summary>
		/// Guards an action of the dialog: AllowAccess() for New, AllowAccess(key) for Edit and
		/// Delete; AccessDenideMessage() is shown when access is denied.
		/// </summary>
		public interface IAccessor
		{
			bool AllowAccess();
			bool AllowAccess(string id);
			string AccessDenideMessage();
		}

		/// <summary>
		/// Key/value strings in insertion order; enumerates DictionaryEntry items.
		/// </summary>
		public class StringDictionary : OrderedDictionary
		{
			public const string NEW_KEY_PREFIX = "\u0001new:";
			private List<string> m_deletedKeys = new List<string>();
			private int m_newCounter = 0;

			public void Add(string key, string value)
			{
				base.Add(key, value);
			}

			public void Remove(string key)
			{
				base.Remove(key);
				m_deletedKeys.Remove(key);
			}

			/// <summary>
			/// Adds value under a new key marked as new, and returns the key.
			/// </summary>
			public string AddNew(string value)
			{
				string key;
				do
				{
					key = NEW_KEY_PREFIX + (++m_newCounter).ToString();
				}
				while (Contains(key));
				base.Add(key, value);
				return key;
			}

			/// <summary>
			/// Marks the entry of key as deleted (an entry that is new is removed instead).
			/// </summary>
			public void MarkAsDeleted(string key)
			{
				if (KeyMarkedAsNew(key))
					Remove(key);
				else if (Contains(key) && !m_deletedKeys.Contains(key))
					m_deletedKeys.Add(key);
			}

			public bool KeyMarkedAsDeleted(string key)
			{
				return key != null && m_deletedKeys.Contains(key);
			}

			public bool KeyMarkedAsNew(string key)
			{
				return key != null && key.StartsWith(NEW_KEY_PREFIX, StringComparison.Ordinal);
			}

			public StringDictionary Copy()
			{
				StringDictionary copy = new StringDictionary();
				foreach (DictionaryEntry entry in this)
					copy.Add((string)entry.Key, (string)entry.Value);
				copy.m_deletedKeys.AddRange(m_deletedKeys);
				copy.m_newCounter = m_newCounter;
				return copy;
			}
		}
		#endregion

		private ListView lstItems;
		private ColumnHeader colName;
		private Button btnNew;
		private Button btnEdit;
		private Button btnDelete;
		private Button btnOk;
		private Button btnCancel;

		private StringDictionary m_dictionary = new StringDictionary();
		private IAccessor m_newAccessor = null;
		private IAccessor m_editAccessor = null;
		private IAccessor m_deleteAccessor = null;

		public ListEditDlg()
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

		#region Properties
		/// <summary>
		/// The entries; the dialog edits a copy and hands it back here on OK.
		/// </summary>
		public StringDictionary Dictionary
		{
			get { return m_dictionary; }
			set
			{
				m_dictionary = value ?? new StringDictionary();
				FillList();
			}
		}

		public IAccessor NewAccessor
		{
			get { return m_newAccessor; }
			set { m_newAccessor = value; }
		}

		public IAccessor EditAccessor
		{
			get { return m_editAccessor; }
			set { m_editAccessor = value; }
		}

		public IAccessor DeleteAccessor
		{
			get { return m_deleteAccessor; }
			set { m_deleteAccessor = value; }
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstItems = new ListView();
			this.colName = new ColumnHeader();
			this.btnNew = new Button();
			this.btnEdit = new Button();
			this.btnDelete = new Button();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lstItems
			// 
			this.lstItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstItems.Columns.AddRange(new ColumnHeader[] { this.colName });
			this.lstItems.FullRowSelect = true;
			this.lstItems.HeaderStyle = ColumnHeaderStyle.None;
			this.lstItems.HideSelection = false;
			this.lstItems.Location = new Point(8, 8);
			this.lstItems.MultiSelect = false;
			this.lstItems.Name = "lstItems";
			this.lstItems.Size = new Size(256, 240);
			this.lstItems.Sorting = SortOrder.Ascending;
			this.lstItems.TabIndex = 0;
			this.lstItems.View = View.Details;
			this.lstItems.DoubleClick += new EventHandler(this.btnEdit_Click);
			this.lstItems.SelectedIndexChanged += new EventHandler(this.lstItems_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Width = 230;
			// 
			// btnNew
			// 
			this.btnNew.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnNew.Location = new Point(272, 8);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new Size(80, 23);
			this.btnNew.TabIndex = 1;
			this.btnNew.Text = "New";
			this.btnNew.Click += new EventHandler(this.btnNew_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnEdit.Location = new Point(272, 38);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new Size(80, 23);
			this.btnEdit.TabIndex = 2;
			this.btnEdit.Text = "Edit";
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnDelete.Location = new Point(272, 68);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new Size(80, 23);
			this.btnDelete.TabIndex = 3;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.Location = new Point(272, 196);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(80, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(272, 225);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(80, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// ListEditDlg
			// 
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(360, 256);
			this.Controls.Add(this.lstItems);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(300, 200);
			this.Name = "ListEditDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Working copy and list
		private StringDictionary m_workCopy = new StringDictionary();

		private void FillList()
		{
			m_workCopy = m_dictionary.Copy();
			lstItems.BeginUpdate();
			lstItems.Items.Clear();
			foreach (DictionaryEntry entry in m_workCopy)
			{
				string key = (string)entry.Key;
				if (!m_workCopy.KeyMarkedAsDeleted(key))
					lstItems.Items.Add(new ListViewItem((string)entry.Value) { Tag = key });
			}
			lstItems.EndUpdate();
			UpdateButtons();
		}

		private ListViewItem SelectedItem
		{
			get { return lstItems.SelectedItems.Count == 1 ? lstItems.SelectedItems[0] : null; }
		}

		private void UpdateButtons()
		{
			btnEdit.Enabled = btnDelete.Enabled = SelectedItem != null;
		}

		private bool CheckAccess(IAccessor accessor, string key)
		{
			if (accessor == null)
				return true;
			bool allowed = key == null ? accessor.AllowAccess() : accessor.AllowAccess(key);
			if (!allowed)
			{
				string message = accessor.AccessDenideMessage();
				if (!string.IsNullOrEmpty(message))
					MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			return allowed;
		}

		/// <summary>
		/// Whether name is taken by another shown entry (names compare without case).
		/// </summary>
		private bool IsNameFree(string name, ListViewItem except)
		{
			foreach (ListViewItem item in lstItems.Items)
			{
				if (item != except && string.Compare(item.Text, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return false;
			}
			return true;
		}

		private string AskName(string value, ListViewItem except)
		{
			using (EnterDataDlg dlg = new EnterDataDlg())
			{
				dlg.Text = Text;
				dlg.Value = value;
				dlg.Validator = delegate(string name)
				{
					return name.Trim().Length > 0 && IsNameFree(name.Trim(), except);
				};
				return dlg.ShowDialog(this) == DialogResult.OK ? dlg.Value.Trim() : null;
			}
		}
		#endregion

		#region Event handlers
		private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void btnNew_Click(object sender, EventArgs e)
		{
			if (!CheckAccess(m_newAccessor, null))
				return;
			string name = AskName(string.Empty, null);
			if (name != null)
			{
				string key = m_workCopy.AddNew(name);
				ListViewItem item = lstItems.Items.Add(new ListViewItem(name) { Tag = key });
				item.Selected = true;
				item.EnsureVisible();
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			ListViewItem item = SelectedItem;
			if (item == null || !CheckAccess(m_editAccessor, (string)item.Tag))
				return;
			string name = AskName(item.Text, item);
			if (name != null)
			{
				m_workCopy[(string)item.Tag] = name;
				item.Text = name;
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			ListViewItem item = SelectedItem;
			if (item == null || !CheckAccess(m_deleteAccessor, (string)item.Tag))
				return;
			m_workCopy.MarkAsDeleted((string)item.Tag);
			item.Remove();
			UpdateButtons();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			m_dictionary = m_workCopy;
			DialogResult = DialogResult.OK;
			Close();
		}
		#endregion
	}
}
