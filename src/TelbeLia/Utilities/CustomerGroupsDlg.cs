/*
 * Lists contact groups from the database and lets the user add, rename and delete them, writing
 * each change at once through DBContact. m_groups and the list view items are kept parallel, so
 * index i in one is the same group in the other, and every handler updates both together. When the
 * dialog closes, the ID of the first selected group is kept for SelectedGroupID.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Database;

namespace TelbeLia.Utilities
{
	public class CustomerGroupsDlg : System.Windows.Forms.Form
	{
		#region Controls
		private System.Windows.Forms.ListView groupsCtl;
		private System.Windows.Forms.Button newBtn;
		private System.Windows.Forms.Button editBtn;
		private System.Windows.Forms.Button deleteBtn;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button closeBtn;
		#endregion
		/// <summary>
		/// The database is either supplied through Database before the form loads or created by the
		/// Load handler. m_ownsDatabase records which, so Dispose closes only a database this
		/// dialog opened itself.
		/// </summary>
		protected DBDatabase               m_database = null;
		protected NameIDList				m_groups = new NameIDList();
		protected long						m_selectedGroupID = 0;
		private bool						m_ownsDatabase = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CustomerGroupsDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Database
		/// </summary>
		public DBDatabase Database
		{
			set{
				m_database = value;
			}
		}
		public NameIDList Groups
		{
			get{
				return m_groups;
			}
		}
		
		public long SelectedGroupID
		{
			get{
				return m_selectedGroupID;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ){
					if (components != null)
				{
					components.Dispose();
				}
				if (m_ownsDatabase && m_database != null)
				{
					m_database.Close();
					m_database = null;
					m_ownsDatabase = false;
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupsCtl = new System.Windows.Forms.ListView();
			this.newBtn = new System.Windows.Forms.Button();
			this.editBtn = new System.Windows.Forms.Button();
			this.deleteBtn = new System.Windows.Forms.Button();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.closeBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// groupsCtl
			// 
			this.groupsCtl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right;
			this.groupsCtl.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						columnHeader2});
			this.groupsCtl.FullRowSelect = true;
			this.groupsCtl.GridLines = true;
			this.groupsCtl.HideSelection = false;
			this.groupsCtl.Location = new System.Drawing.Point(8, 8);
			this.groupsCtl.Name = "groupsCtl";
			this.groupsCtl.Size = new System.Drawing.Size(256, 288);
			this.groupsCtl.TabIndex = 4;
			this.groupsCtl.View = System.Windows.Forms.View.Details;
			this.groupsCtl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.groupsCtl_KeyDown);
			this.groupsCtl.DoubleClick += new System.EventHandler(this.groupsCtl_DoubleClick);
			// 
			// newBtn
			// 
			this.newBtn.Anchor = AnchorStyles.Bottom;
			this.newBtn.Location = new System.Drawing.Point(10, 304);
			this.newBtn.Name = "newBtn";
			this.newBtn.Size = new System.Drawing.Size(60, 23);
			this.newBtn.TabIndex = 5;
			this.newBtn.Text = "New";
			this.newBtn.Click += new System.EventHandler(this.newBtn_Click);
			// 
			// editBtn
			// 
			this.editBtn.Anchor = AnchorStyles.Bottom;
			this.editBtn.Location = new System.Drawing.Point(74, 304);
			this.editBtn.Name = "editBtn";
			this.editBtn.Size = new System.Drawing.Size(60, 23);
			this.editBtn.TabIndex = 5;
			this.editBtn.Text = "Edit";
			this.editBtn.Click += new System.EventHandler(this.editBtn_Click);
			// 
			// deleteBtn
			// 
			this.deleteBtn.Anchor = AnchorStyles.Bottom;
			this.deleteBtn.Location = new System.Drawing.Point(138, 304);
			this.deleteBtn.Name = "deleteBtn";
			this.deleteBtn.Size = new System.Drawing.Size(60, 23);
			this.deleteBtn.TabIndex = 5;
			this.deleteBtn.Text = "Delete";
			this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Group name";
			this.columnHeader2.Width = 248;
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = AnchorStyles.Bottom;
			this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.closeBtn.Location = new System.Drawing.Point(202, 304);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.Size = new System.Drawing.Size(60, 23);
			this.closeBtn.TabIndex = 5;
			this.closeBtn.Text = "Close";
			// 
			// CustomerGroupsDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 338);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.newBtn,
																		  this.groupsCtl,
																		  this.editBtn,
																		  this.deleteBtn,
																		  this.closeBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomerGroupsDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Customer Groups";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CustomerGroupsDlg_Closing);
			this.Load += new System.EventHandler(this.CustomerGroupsDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void CustomerGroupsDlg_Load(object sender, EventArgs e)
		{
			if (m_database == null)
				{
				m_database = new DBDatabase();
				m_ownsDatabase = true;
				// Open the database
				m_database.Open();
				}

			DBContact customer = new DBContact(m_database.Handle);
			customer.ReadContactGroups(m_groups);
			// Items are added in list order, which sets up the index pairing with m_groups.
			for (int i = 0; i < m_groups.Count; i++)
				{
				groupsCtl.Items.Add( m_groups.Name(i) );
				}
		}


		private void newBtn_Click(object sender, EventArgs e)
		{
			InputStringDlg question = new InputStringDlg("New group", "Group name:", "", false, "Please set the group name");
			if (question.ShowDialog() == DialogResult.Cancel)
				return;
			
			// A duplicate name shows a message and reopens the prompt by calling this handler
			// again. This repeats until the user enters a free name or cancels.
			if (this.CheckNameExists(question.Answer, -1) == false)
				{
				newBtn_Click(null, null);
				return;
				}
			DBContact customer = new DBContact(m_database.Handle);
			long id = customer.InsertContactGroup(question.Answer);
			m_groups.AddItem(id, question.Answer );

			// Clears the old selection so that only the new group is selected afterwards.
			for (int i = 0; i < groupsCtl.Items.Count; i++)
				groupsCtl.Items[i].Selected = false;

			int index = groupsCtl.Items.Add(question.Answer).Index;
			groupsCtl.Items[index].Selected = true;
		}

		private void editBtn_Click(object sender, EventArgs e)
		{
			if (groupsCtl.SelectedIndices.Count == 0)
				return;
			int	selectedIndex = groupsCtl.SelectedIndices[0];
			InputStringDlg question = new InputStringDlg("Edit group", "Group name:", m_groups.Name(selectedIndex), false, "Please set the group name");
			if (question.ShowDialog() == DialogResult.Cancel)
				return;
			if (this.CheckNameExists(question.Answer, selectedIndex) == false)
				{
				// The reopened prompt starts again from the stored name, not from the rejected
				// text.
				editBtn_Click(null, null);
				return;
				}

			DBContact customer = new DBContact(m_database.Handle);
			customer.UpdateContactGroup(m_groups.ID(selectedIndex), question.Answer);
			m_groups.Name(selectedIndex, question.Answer);
			groupsCtl.Items[selectedIndex].Text = question.Answer;
			}

		/// <summary>
		/// Returns true when the name is free. When another item already has it, the method shows a
		/// message and returns false. The comparison ignores case. ignoreIndex skips the item being
		/// renamed, so a group may keep its own name, and -1 skips none.
		/// </summary>
		protected bool CheckNameExists(string name, int ignoreIndex)
			{
			for (int i = 0; i < groupsCtl.Items.Count; i++)
				{
				if (i == ignoreIndex)
					continue;
				
				if (String.Compare(groupsCtl.Items[i].Text, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
					System.Windows.Forms.MessageBox.Show( ApplicationTexts.Global.Text(1112), ApplicationTexts.Global.Text(2));
					return false;
					}
				}
			return true;
			}
		private void deleteBtn_Click(object sender, EventArgs e)
		{
			if (System.Windows.Forms.MessageBox.Show( ApplicationTexts.Global.Text(3017), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
				return;
			// Delete in descending order
			for (int i = groupsCtl.SelectedIndices.Count-1; i >= 0; i--)
				{
				// Working from the last selected index down means each RemoveAt only shifts items
				// after it, so the indices still to be removed stay valid. With nothing selected,
				// the loop does nothing after the confirmation.
				int		selectedIndex = groupsCtl.SelectedIndices[i];
				DBContact customer = new DBContact(m_database.Handle);
				customer.RemoveContactGroup(m_groups.ID(selectedIndex));
				m_groups.RemoveItem(selectedIndex);
				groupsCtl.Items.RemoveAt(selectedIndex);
				}
		}

		private void groupsCtl_DoubleClick(object sender, EventArgs e)
		{
			editBtn_Click(null, null);
		}

		private void groupsCtl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Delete)
				deleteBtn_Click(null, null);
		}

		private void CustomerGroupsDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// m_selectedGroupID stays 0 when nothing is selected.
			if (groupsCtl.SelectedIndices.Count > 0)
				m_selectedGroupID = m_groups.ID(groupsCtl.SelectedIndices[ 0 ]);
		}
	}
}
