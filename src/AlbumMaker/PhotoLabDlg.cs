/*
 * The lab's own properties: its contact details (PhotoLab) and the lab-wide settings (ComnonData),
 * each shown in a property grid on its own tab. The grids edit the objects given; after OK the
 * caller stores them and copies them into its own objects with GetPhotoLabData and GetCommonData.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class PhotoLabDlg : Form
	{
		private TabControl tabControl1;
		private TabPage tabPhotoLab;
		private TabPage tabCommon;
		private PropertyGrid gridPhotoLab;
		private PropertyGrid gridCommon;
		private Button btnOK;
		private Button btnCancel;

		private PhotoLabData m_photoLab = null;
		private CommonConfigData m_commonData = null;

		public PhotoLabDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		private void InitializeComponent()
		{
			tabControl1 = new TabControl();
			tabPhotoLab = new TabPage();
			tabCommon = new TabPage();
			gridPhotoLab = new PropertyGrid();
			gridCommon = new PropertyGrid();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			gridPhotoLab.Name = "gridPhotoLab";
			gridPhotoLab.Dock = DockStyle.Fill;
			gridCommon.Name = "gridCommon";
			gridCommon.Dock = DockStyle.Fill;

			tabPhotoLab.Name = "tabPhotoLab";
			tabPhotoLab.Text = "Photo lab";
			tabPhotoLab.Controls.Add(gridPhotoLab);
			tabCommon.Name = "tabCommon";
			tabCommon.Text = "Settings";
			tabCommon.Controls.Add(gridCommon);

			tabControl1.Name = "tabControl1";
			tabControl1.Location = new Point(8, 8);
			tabControl1.Size = new Size(464, 400);
			tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tabControl1.TabPages.Add(tabPhotoLab);
			tabControl1.TabPages.Add(tabCommon);

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(316, 416);
			btnOK.Size = new Size(75, 25);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(397, 416);
			btnCancel.Size = new Size(75, 25);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "PhotoLabDlg";
			Text = "Photo lab properties";
			ClientSize = new Size(480, 449);
			Controls.AddRange(new Control[] { tabControl1, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		public PhotoLabData PhotoLab
		{
			get { return m_photoLab; }
			set { gridPhotoLab.SelectedObject = m_photoLab = value; }
		}

		public CommonConfigData ComnonData
		{
			get { return m_commonData; }
			set { gridCommon.SelectedObject = m_commonData = value; }
		}

		/// <summary>
		/// Copies the edited lab details into photoLab.
		/// </summary>
		public void GetPhotoLabData(PhotoLabData photoLab)
		{
			CopyProperties(m_photoLab, photoLab);
		}

		/// <summary>
		/// Copies the edited settings into commonData.
		/// </summary>
		public void GetCommonData(CommonConfigData commonData)
		{
			CopyProperties(m_commonData, commonData);
		}

		/// <summary>
		/// Copies every public read-write property of source to target.
		/// </summary>
		private static void CopyProperties(object source, object target)
		{
			if (source == null || target == null || ReferenceEquals(source, target))
				return;
			foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetGetMethod() == null || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
					continue;
				if (!property.DeclaringType.IsAssignableFrom(target.GetType()))
					continue;
				property.SetValue(target, property.GetValue(source, null), null);
			}
		}
	}
}
