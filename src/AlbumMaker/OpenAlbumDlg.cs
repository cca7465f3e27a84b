/*
 * Lists the albums (orders) read from disk for opening or deleting. In Open mode OK gives the
 * index of the chosen album in the list handed in (SelectedOrderIndex), and Delete removes the
 * selected albums. In Delete mode OK deletes the selected albums and closes. The numbers of the
 * deleted albums are kept in DeletedAlbums, and they are taken out of the list handed in, so the
 * index stays valid for the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class OpenAlbumDlg : Form
	{
		private ListView listAlbums;
		private Button btnOK;
		private Button btnDelete;
		private Button btnCancel;

		private ArrayList m_orders = new ArrayList();
		private CommonData m_commonData = null;
		private AlbumMakerIO m_albumIo = null;
		private OpenAlbumDlgType m_type = OpenAlbumDlgType.Open;
		private int m_selectedOrderIndex = -1;
		private List<string> m_deletedAlbums = new List<string>();

		public OpenAlbumDlg(ArrayList orders, CommonData commonData, AlbumMakerIO albumIo, OpenAlbumDlgType type)
		{
			m_orders = orders ?? new ArrayList();
			m_commonData = commonData;
			m_albumIo = albumIo;
			m_type = type;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
			if (m_type == OpenAlbumDlgType.Delete)
			{
				btnDelete.Visible = false;
				btnOK.Text = btnDelete.Text;
				listAlbums.MultiSelect = true;
			}
		}

		public OpenAlbumDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			listAlbums = new ListView();
			btnOK = new Button();
			btnDelete = new Button();
			btnCancel = new Button();
			SuspendLayout();

			listAlbums.Name = "listAlbums";
			listAlbums.Location = new Point(8, 8);
			listAlbums.Size = new Size(544, 300);
			listAlbums.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listAlbums.View = View.Details;
			listAlbums.FullRowSelect = true;
			listAlbums.HideSelection = false;
			listAlbums.MultiSelect = false;
			listAlbums.Columns.Add("Album", 200);
			listAlbums.Columns.Add("Album type", 170);
			listAlbums.Columns.Add("Created", 150);
			listAlbums.DoubleClick += (sender, e) => btnOK.PerformClick();

			btnOK.Name = "btnOK";
			btnOK.Text = "Open";
			btnOK.Location = new Point(315, 316);
			btnOK.Size = new Size(75, 25);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += new EventHandler(btnOK_Click);

			btnDelete.Name = "btnDelete";
			btnDelete.Text = "Delete";
			btnDelete.Location = new Point(396, 316);
			btnDelete.Size = new Size(75, 25);
			btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnDelete.Click += (sender, e) => DeleteSelected();

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(477, 316);
			btnCancel.Size = new Size(75, 25);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "OpenAlbumDlg";
			Text = "Albums";
			ClientSize = new Size(560, 349);
			Controls.AddRange(new Control[] { listAlbums, btnOK, btnDelete, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		/// <summary>
		/// Index, in the list handed in, of the album chosen with OK.
		/// </summary>
		public int SelectedOrderIndex
		{
			get { return m_selectedOrderIndex; }
		}

		/// <summary>
		/// Order numbers of the albums deleted in this dialog.
		/// </summary>
		public List<string> DeletedAlbums
		{
			get { return m_deletedAlbums; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FillList();
		}

		private void FillList()
		{
			listAlbums.Items.Clear();
			for (int i = 0; i < m_orders.Count; i++)
			{
				AlbumOrderData order = (AlbumOrderData)m_orders[i];
				string name = string.IsNullOrEmpty(order.OrderData.Description) ? order.OrderData.Number : order.OrderData.Description;
				ListViewItem item = new ListViewItem(new string[] { name, order.PhysicalAlbumName, order.OrderData.CreatedTime.ToString("g") });
				item.Tag = order;
				listAlbums.Items.Add(item);
			}
			if (listAlbums.Items.Count > 0)
				listAlbums.Items[0].Selected = true;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (listAlbums.SelectedItems.Count == 0)
				return;
			if (m_type == OpenAlbumDlgType.Delete)
			{
				if (!DeleteSelected())
					return;
			}
			else
			{
				m_selectedOrderIndex = m_orders.IndexOf(listAlbums.SelectedItems[0].Tag);
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Deletes the selected albums after asking; returns true when they were deleted.
		/// </summary>
		private bool DeleteSelected()
		{
			if (listAlbums.SelectedItems.Count == 0)
				return false;
			string names = string.Empty;
			foreach (ListViewItem item in listAlbums.SelectedItems)
				names += Environment.NewLine + item.Text;
			if (CultureSupport.ShowMessageBox(btnDelete.Text + ":" + names, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) != DialogResult.Yes)
				return false;

			Cursor = Cursors.WaitCursor;
			foreach (ListViewItem item in listAlbums.SelectedItems)
			{
				AlbumOrderData order = (AlbumOrderData)item.Tag;
				if (m_albumIo.RemoveOrder(order.OrderData.Number))
				{
					m_deletedAlbums.Add(order.OrderData.Number);
					m_orders.Remove(order);
				}
			}
			Cursor = Cursors.Default;
			FillList();
			return true;
		}
	}
}
