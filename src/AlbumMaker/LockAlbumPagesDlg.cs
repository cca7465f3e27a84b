/*
 * Locks or unlocks single pages of the album (used for sample albums): each page is listed with a
 * tick when it is locked. OK makes the ticked pages read-only and the others editable again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Files;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class LockAlbumPagesDlg : Form
	{
		private CheckedListBox listPages;
		private Button btnOK;
		private Button btnCancel;

		private CommonData m_commonData = null;

		public LockAlbumPagesDlg(CommonData commonData)
		{
			m_commonData = commonData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		public LockAlbumPagesDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			listPages = new CheckedListBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			listPages.Name = "listPages";
			listPages.Location = new Point(8, 8);
			listPages.Size = new Size(264, 280);
			listPages.IntegralHeight = false;
			listPages.CheckOnClick = true;

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(116, 296);
			btnOK.Size = new Size(75, 25);
			btnOK.Click += new EventHandler(btnOK_Click);

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(197, 296);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "LockAlbumPagesDlg";
			Text = "Lock pages";
			ClientSize = new Size(280, 329);
			Controls.AddRange(new Control[] { listPages, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_commonData == null || m_commonData.DisplayType != DisplayTypes.Album)
				return;
			for (int i = 0; i < m_commonData.PagesData.Count; i++)
			{
				TemplateFileSingle template = ((PageData)m_commonData.PagesData[i]).TemplateFileSingle;
				bool locked = template != null && template.EditType != EditTypes.Write;
				listPages.Items.Add(GeneralUtils.GetAlbumPageName(m_commonData, i), locked);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (m_commonData != null && m_commonData.DisplayType == DisplayTypes.Album)
			{
				for (int i = 0; i < listPages.Items.Count && i < m_commonData.PagesData.Count; i++)
				{
					PageData pageData = (PageData)m_commonData.PagesData[i];
					if (pageData.TemplateFileSingle == null)
						continue;
					EditTypes editType = listPages.GetItemChecked(i) ? EditTypes.ReadOnly : EditTypes.Write;
					if (pageData.TemplateFileSingle.EditType != editType)
					{
						pageData.TemplateFileSingle.EditType = editType;
						pageData.m_changed = true;
					}
				}
			}
			DialogResult = DialogResult.OK;
		}
	}
}
