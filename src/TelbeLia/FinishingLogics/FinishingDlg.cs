using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.FinishingLogics
{
	/// <summary>
	/// The lab's finishing configuration (FinishingEngine.ShowDialog, fdata.dat). The upper list
	/// holds the predefined finishings: new ones come from the FinishingWizard, edits go through
	/// FinishingEditDlg, a deleted one also leaves every album type. The lower lists give each
	/// album type its finishings, in order, taken from the predefined ones
	/// (FinishingUtility.AddExistingFinishings). Finishings are keyed by
	/// FinishingEngine.GetDictionaryKey; AlbumTypeReferences maps a product key to those keys.
	/// </summary>
	public class FinishingDlg : Form
	{
		private const int CS_DROPSHADOW = 0x00020000;
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;

		#region Controls
		protected Panel pnlCaption;
		protected Label lblCaption;
		private Label lblFinishings;
		private ListView lvFinishings;
		private Button btnNew;
		private Button btnEdit;
		private Button btnDelete;
		private Label lblAlbumTypes;
		private ListView lvAlbumTypes;
		private Label lblAlbumTypeFinishings;
		private ListView lvAlbumTypeFinishings;
		private Button btnAdd;
		private Button btnRemove;
		private Button btnUp;
		private Button btnDown;
		private Button btnOK;
		private Button btnCancel;
		private ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Data
		private Dictionary<string, Finishing> m_finishings = new Dictionary<string, Finishing>();
		private Dictionary<string, List<string>> m_albumTypeReferences = new Dictionary<string, List<string>>();
		private List<AlbumTypeTagData> m_albumTypes = null;
		private UnitTypes m_displayUnit;
		private string m_currentProductKey = null;
		#endregion

		public FinishingDlg()
		{
			InitializeComponent();
			if (!DesignMode)
			{
				FinishingUtility.InitializeFinishingListView(lvFinishings);
				FinishingUtility.InitializeFinishingListView(lvAlbumTypeFinishings);
				FinishingUtility.InitializeListViewToolTip(toolTip1, lvFinishings, lvAlbumTypeFinishings);
				lvAlbumTypes.Columns.Add(ApplicationTexts.Global.Text(61241));
				lvAlbumTypes.Columns.Add(ApplicationTexts.Global.Text(61242));
				btnDelete.Text = ApplicationTexts.Global.Text(61425);
				btnUp.Text = ApplicationTexts.Global.Text(61426);
				btnDown.Text = ApplicationTexts.Global.Text(61427);
				btnOK.Text = ApplicationTexts.Global.Text(61481);
				btnCancel.Text = ApplicationTexts.Global.Text(61482);
			}
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		#region Properties
		/// <summary>
		/// All predefined finishings by key.
		/// </summary>
		public Dictionary<string, Finishing> Finishings
		{
			get { return m_finishings; }
			set { m_finishings = (value != null) ? value : new Dictionary<string, Finishing>(); }
		}

		/// <summary>
		/// Product key of an album type to the keys of its finishings, in display order.
		/// </summary>
		public Dictionary<string, List<string>> AlbumTypeReferences
		{
			get { return m_albumTypeReferences; }
			set { m_albumTypeReferences = (value != null) ? value : new Dictionary<string, List<string>>(); }
		}

		public List<AlbumTypeTagData> AlbumTypes
		{
			get { return m_albumTypes; }
			set { m_albumTypes = value; }
		}

		/// <summary>
		/// Measuring unit of the configuration (kept for the dialog's owner; the lists show no sizes).
		/// </summary>
		public UnitTypes DisplayUnit
		{
			get { return m_displayUnit; }
			set { m_displayUnit = value; }
		}
		#endregion

		#region Methods
		private List<Finishing> GetPredefinedFinishings()
		{
			return FinishingUtility.GetFinishings(lvFinishings, new List<Finishing>());
		}

		private void FillFinishings()
		{
			lvFinishings.BeginUpdate();
			lvFinishings.Items.Clear();
			FinishingUtility.SetFinishings(lvFinishings, new List<Finishing>(m_finishings.Values));
			AutoResizeColumns(lvFinishings);
			lvFinishings.EndUpdate();
		}

		private void FillAlbumTypes()
		{
			lvAlbumTypes.BeginUpdate();
			lvAlbumTypes.Items.Clear();
			if (m_albumTypes != null)
			{
				foreach (AlbumTypeTagData albumType in m_albumTypes)
				{
					AlbumTypeData albumTypeData = albumType.TemplateFileAlbumType.AlbumTypeData;
					ListViewItem item = new ListViewItem(albumTypeData.Name);
					item.SubItems.Add(AlbumProductNameConvertor.ToString(albumTypeData.AlbumProductType));
					item.Tag = albumType;
					lvAlbumTypes.Items.Add(item);
				}
			}
			AutoResizeColumns(lvAlbumTypes);
			lvAlbumTypes.EndUpdate();
		}

		private static void AutoResizeColumns(ListView listView)
		{
			ColumnHeaderAutoResizeStyle style = listView.Items.Count > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize;
			foreach (ColumnHeader column in listView.Columns)
			{
				column.AutoResize(style);
			}
		}

		/// <summary>
		/// Keeps the finishings listed for the current album type as its references.
		/// </summary>
		private void StoreAlbumTypeFinishings()
		{
			if (m_currentProductKey != null)
			{
				List<string> keys = new List<string>();
				foreach (Finishing finishing in FinishingUtility.GetFinishings(lvAlbumTypeFinishings, new List<Finishing>()))
				{
					keys.Add(FinishingEngine.GetDictionaryKey(finishing));
				}
				if (keys.Count > 0)
				{
					m_albumTypeReferences[m_currentProductKey] = keys;
				}
				else
				{
					m_albumTypeReferences.Remove(m_currentProductKey);
				}
			}
		}

		private void ShowAlbumTypeFinishings()
		{
			m_currentProductKey = null;
			lvAlbumTypeFinishings.BeginUpdate();
			lvAlbumTypeFinishings.Items.Clear();
			if (lvAlbumTypes.SelectedItems.Count == 1)
			{
				AlbumTypeTagData albumType = lvAlbumTypes.SelectedItems[0].Tag as AlbumTypeTagData;
				if (albumType != null)
				{
					m_currentProductKey = albumType.Key;
					List<string> keys;
					if (m_albumTypeReferences.TryGetValue(m_currentProductKey, out keys))
					{
						foreach (string key in keys)
						{
							Finishing finishing;
							if (m_finishings.TryGetValue(key, out finishing))
							{
								FinishingUtility.AddFinishing(lvAlbumTypeFinishings, finishing);
							}
						}
					}
				}
			}
			AutoResizeColumns(lvAlbumTypeFinishings);
			lvAlbumTypeFinishings.EndUpdate();
		}

		private void RefreshFinishingItems(ListView listView, Finishing finishing)
		{
			foreach (ListViewItem item in listView.Items)
			{
				if (FinishingUtility.GetFinishing(item) == finishing)
				{
					FinishingUtility.SetListViewItem(item, finishing);
				}
			}
		}

		private void EnableControls()
		{
			bool finishingSelected = lvFinishings.SelectedItems.Count == 1;
			btnEdit.Enabled = finishingSelected;
			btnDelete.Enabled = finishingSelected;
			bool albumTypeSelected = m_currentProductKey != null;
			btnAdd.Enabled = albumTypeSelected;
			btnRemove.Enabled = albumTypeSelected && lvAlbumTypeFinishings.SelectedItems.Count > 0;
			btnUp.Enabled = albumTypeSelected && FinishingUtility.SelectedItemCanMove(lvAlbumTypeFinishings, true);
			btnDown.Enabled = albumTypeSelected && FinishingUtility.SelectedItemCanMove(lvAlbumTypeFinishings, false);
		}
		#endregion

		#region Event handlers
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FillFinishings();
			FillAlbumTypes();
			ShowAlbumTypeFinishings();
			EnableControls();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				StoreAlbumTypeFinishings();
			}
			base.OnFormClosing(e);
		}

		private void btnNew_Click(object sender, EventArgs e)
		{
			FinishingWizard wizard = new FinishingWizard();
			wizard.ExistingItems = GetPredefinedFinishings();
			if (wizard.ShowDialog(this) == DialogResult.OK)
			{
				Finishing finishing = wizard.GetFinishing();
				if (finishing != null)
				{
					m_finishings[FinishingEngine.GetDictionaryKey(finishing)] = finishing;
					ListViewItem item = FinishingUtility.AddFinishing(lvFinishings, finishing);
					lvFinishings.SelectedItems.Clear();
					item.Selected = true;
					item.EnsureVisible();
					AutoResizeColumns(lvFinishings);
				}
			}
			wizard.Dispose();
			EnableControls();
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (lvFinishings.SelectedItems.Count == 1)
			{
				Finishing finishing = FinishingUtility.GetFinishing(lvFinishings.SelectedItems[0]);
				if (FinishingUtility.SelectedItemEdit(lvFinishings, GetPredefinedFinishings()))
				{
					RefreshFinishingItems(lvAlbumTypeFinishings, finishing);
				}
			}
			EnableControls();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (lvFinishings.SelectedItems.Count == 1)
			{
				ListViewItem item = lvFinishings.SelectedItems[0];
				Finishing finishing = FinishingUtility.GetFinishing(item);
				if (finishing != null)
				{
					string question = string.Format("Delete the finishing \"{0}\" from every album type?", finishing.Name);
					if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					{
						StoreAlbumTypeFinishings();
						string key = FinishingEngine.GetDictionaryKey(finishing);
						m_finishings.Remove(key);
						foreach (string productKey in new List<string>(m_albumTypeReferences.Keys))
						{
							List<string> keys = m_albumTypeReferences[productKey];
							keys.RemoveAll(delegate(string k) { return k == key; });
							if (keys.Count == 0)
							{
								m_albumTypeReferences.Remove(productKey);
							}
						}
						lvFinishings.Items.Remove(item);
						ShowAlbumTypeFinishings();
					}
				}
			}
			EnableControls();
		}

		private void lvAlbumTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			StoreAlbumTypeFinishings();
			ShowAlbumTypeFinishings();
			EnableControls();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (m_currentProductKey != null)
			{
				if (FinishingUtility.AddExistingFinishings(lvAlbumTypeFinishings, GetPredefinedFinishings()))
				{
					AutoResizeColumns(lvAlbumTypeFinishings);
					StoreAlbumTypeFinishings();
				}
			}
			EnableControls();
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (m_currentProductKey != null)
			{
				foreach (ListViewItem item in lvAlbumTypeFinishings.SelectedItems)
				{
					lvAlbumTypeFinishings.Items.Remove(item);
				}
				StoreAlbumTypeFinishings();
			}
			EnableControls();
		}

		private void btnUp_Click(object sender, EventArgs e)
		{
			if (FinishingUtility.SelectedItemMoveUp(lvAlbumTypeFinishings))
			{
				StoreAlbumTypeFinishings();
			}
			EnableControls();
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			if (FinishingUtility.SelectedItemMoveDown(lvAlbumTypeFinishings))
			{
				StoreAlbumTypeFinishings();
			}
			EnableControls();
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		private void lvFinishings_DoubleClick(object sender, EventArgs e)
		{
			btnEdit_Click(sender, e);
		}

		private void pnlCaption_Paint(object sender, PaintEventArgs e)
		{
			if (sender is Panel)
			{
				Panel panel = sender as Panel;
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
				e.Graphics.DrawLine(SystemPens.ControlLight, 0, panel.ClientRectangle.Height - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);
			}
		}
		#endregion

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				if (!DesignMode)
				{
					createParams.ClassStyle |= CS_DROPSHADOW;
					if (ApplicationTexts.Global != null)
					{
						if (ApplicationTexts.Global.RightToLeft)
						{
							createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
							RightToLeft = RightToLeft.Yes;
						}
					}
				}
				return createParams;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private static Button CreateButton(string name, string text, int x, int y, EventHandler click)
		{
			Button button = new Button();
			button.Location = new Point(x, y);
			button.Name = name;
			button.Size = new Size(136, 26);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			if (click != null)
			{
				button.Click += click;
			}
			return button;
		}

		private static ListView CreateListView(string name, int x, int y, int width, int height)
		{
			ListView listView = new ListView();
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			listView.FullRowSelect = true;
			listView.HideSelection = false;
			listView.Location = new Point(x, y);
			listView.Name = name;
			listView.Size = new Size(width, height);
			listView.View = View.Details;
			return listView;
		}

		private static Label CreateLabel(string name, string text, int x, int y, int width)
		{
			Label label = new Label();
			label.Font = new Font("Arial", 9F, FontStyle.Bold);
			label.Location = new Point(x, y);
			label.Name = name;
			label.Size = new Size(width, 20);
			label.Text = text;
			label.TextAlign = ContentAlignment.MiddleLeft;
			return label;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			toolTip1 = new ToolTip(components);
			pnlCaption = new Panel();
			lblCaption = new Label();
			SuspendLayout();
			//
			// pnlCaption
			//
			pnlCaption.BackColor = Color.White;
			pnlCaption.Controls.Add(lblCaption);
			pnlCaption.Dock = DockStyle.Top;
			pnlCaption.Name = "pnlCaption";
			pnlCaption.Size = new Size(820, 60);
			pnlCaption.Paint += new PaintEventHandler(pnlCaption_Paint);
			//
			// lblCaption
			//
			lblCaption.Font = new Font("Arial", 14.25F, FontStyle.Bold);
			lblCaption.Location = new Point(13, 12);
			lblCaption.Name = "lblCaption";
			lblCaption.Size = new Size(790, 36);
			lblCaption.Text = "Finishings";
			lblCaption.TextAlign = ContentAlignment.MiddleLeft;
			//
			// predefined finishings
			//
			lblFinishings = CreateLabel("lblFinishings", "Predefined finishings", 8, 68, 660);
			lvFinishings = CreateListView("lvFinishings", 8, 90, 660, 170);
			lvFinishings.MultiSelect = false;
			lvFinishings.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
			lvFinishings.DoubleClick += new EventHandler(lvFinishings_DoubleClick);
			btnNew = CreateButton("btnNew", "New...", 676, 90, new EventHandler(btnNew_Click));
			btnEdit = CreateButton("btnEdit", "Edit...", 676, 122, new EventHandler(btnEdit_Click));
			btnDelete = CreateButton("btnDelete", "Delete", 676, 154, new EventHandler(btnDelete_Click));
			//
			// album types and their finishings
			//
			lblAlbumTypes = CreateLabel("lblAlbumTypes", "Album types", 8, 270, 260);
			lvAlbumTypes = CreateListView("lvAlbumTypes", 8, 292, 260, 240);
			lvAlbumTypes.MultiSelect = false;
			lvAlbumTypes.SelectedIndexChanged += new EventHandler(lvAlbumTypes_SelectedIndexChanged);
			lblAlbumTypeFinishings = CreateLabel("lblAlbumTypeFinishings", "Finishings of the album type", 276, 270, 392);
			lvAlbumTypeFinishings = CreateListView("lvAlbumTypeFinishings", 276, 292, 392, 240);
			lvAlbumTypeFinishings.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
			btnAdd = CreateButton("btnAdd", "Add...", 676, 292, new EventHandler(btnAdd_Click));
			btnRemove = CreateButton("btnRemove", "Remove", 676, 324, new EventHandler(btnRemove_Click));
			btnUp = CreateButton("btnUp", "Move Up", 676, 356, new EventHandler(btnUp_Click));
			btnDown = CreateButton("btnDown", "Move Down", 676, 388, new EventHandler(btnDown_Click));
			//
			// OK and Cancel
			//
			btnOK = new Button();
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(628, 548);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(87, 26);
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnCancel = new Button();
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(721, 548);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(87, 26);
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			//
			// FinishingDlg
			//
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(820, 584);
			Controls.Add(lblFinishings);
			Controls.Add(lvFinishings);
			Controls.Add(btnNew);
			Controls.Add(btnEdit);
			Controls.Add(btnDelete);
			Controls.Add(lblAlbumTypes);
			Controls.Add(lvAlbumTypes);
			Controls.Add(lblAlbumTypeFinishings);
			Controls.Add(lvAlbumTypeFinishings);
			Controls.Add(btnAdd);
			Controls.Add(btnRemove);
			Controls.Add(btnUp);
			Controls.Add(btnDown);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			Controls.Add(pnlCaption);
			Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FinishingDlg";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Finishings";
			ResumeLayout(false);
		}
		#endregion
	}
}
