/*
 * Picks the album type a copy of the open album is made for ("save as" another album type): the
 * album types this installation offers, the open album's own type selected first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker.Dialogs
{
	public class ReorderAlbumDlg : Form
	{
		private Label lblAlbumTypes;
		private ListBox listAlbumTypes;
		private Button btnOK;
		private Button btnCancel;

		private CommonData m_commonData = null;

		public ReorderAlbumDlg(CommonData commonData)
		{
			m_commonData = commonData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		public ReorderAlbumDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblAlbumTypes = new Label();
			listAlbumTypes = new ListBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			lblAlbumTypes.Name = "lblAlbumTypes";
			lblAlbumTypes.Text = "Album type:";
			lblAlbumTypes.Location = new Point(8, 8);
			lblAlbumTypes.Size = new Size(264, 18);

			listAlbumTypes.Name = "listAlbumTypes";
			listAlbumTypes.Location = new Point(8, 28);
			listAlbumTypes.Size = new Size(264, 240);
			listAlbumTypes.IntegralHeight = false;
			listAlbumTypes.DisplayMember = "Name";
			listAlbumTypes.DoubleClick += (sender, e) => btnOK.PerformClick();

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(116, 276);
			btnOK.Size = new Size(75, 25);
			btnOK.Click += (sender, e) => { if (AlbumTypeData != null) DialogResult = DialogResult.OK; };

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(197, 276);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "ReorderAlbumDlg";
			Text = "Album type";
			ClientSize = new Size(280, 309);
			Controls.AddRange(new Control[] { lblAlbumTypes, listAlbumTypes, btnOK, btnCancel });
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
		/// The album type chosen.
		/// </summary>
		public AlbumTypeData AlbumTypeData
		{
			get { return listAlbumTypes.SelectedItem as AlbumTypeData; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_commonData == null)
				return;
			foreach (TemplateFileAlbumType albumType in m_commonData.PhysAlbums)
			{
				if (GeneralUtils.ValidatePhysicalAlbum(albumType.AlbumTypeData, m_commonData))
				{
					int index = listAlbumTypes.Items.Add(albumType.AlbumTypeData);
					if (m_commonData.AlbumData != null && albumType.AlbumTypeData.Name == m_commonData.AlbumData.AlbumTypeData.Name)
						listAlbumTypes.SelectedIndex = index;
				}
			}
			if (listAlbumTypes.SelectedIndex < 0 && listAlbumTypes.Items.Count > 0)
				listAlbumTypes.SelectedIndex = 0;
		}
	}
}
