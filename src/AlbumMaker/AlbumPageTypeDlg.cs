/*
 * Asks which kind of page to add to a template set, and for a cover its size. The kind starts at
 * the one given (the kind at the insert position) and the size at the template set's page size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class AlbumPageTypeDlg : Form
	{
		private Label lblPageType;
		private ComboBox cmbPageType;
		private Label lblCoverSize;
		private NumericUpDown numCoverSizeX;
		private NumericUpDown numCoverSizeY;
		private Button btnOK;
		private Button btnCancel;

		private static readonly AlbumPageType[] m_pageTypes = new AlbumPageType[] {
			AlbumPageType.Middle, AlbumPageType.SingleFirst, AlbumPageType.FirstPageBack, AlbumPageType.LastPageBack,
			AlbumPageType.SpreadFirst, AlbumPageType.SpreadLast, AlbumPageType.SpreadCover, AlbumPageType.SpiralCover };

		public AlbumPageTypeDlg(CommonData commonData, AlbumPageType pageType)
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);

			int index = Array.IndexOf(m_pageTypes, pageType);
			cmbPageType.SelectedIndex = index < 0 ? 0 : index;
			if (commonData != null && commonData.PagesData != null && commonData.PagesData.Count > 0)
			{
				TelbeLia.Files.TemplateFileSingle template = ((PageData)commonData.PagesData[0]).TemplateFileSingle;
				if (template != null)
				{
					CoverSizeX = template.SizeX;
					CoverSizeY = template.SizeY;
				}
			}
		}

		public AlbumPageTypeDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblPageType = new Label();
			cmbPageType = new ComboBox();
			lblCoverSize = new Label();
			numCoverSizeX = new NumericUpDown();
			numCoverSizeY = new NumericUpDown();
			btnOK = new Button();
			btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)numCoverSizeX).BeginInit();
			((System.ComponentModel.ISupportInitialize)numCoverSizeY).BeginInit();
			SuspendLayout();

			lblPageType.Name = "lblPageType";
			lblPageType.Text = "Page type:";
			lblPageType.Location = new Point(8, 12);
			lblPageType.Size = new Size(90, 18);

			cmbPageType.Name = "cmbPageType";
			cmbPageType.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbPageType.Location = new Point(100, 9);
			cmbPageType.Size = new Size(180, 21);
			foreach (AlbumPageType pageType in m_pageTypes)
				cmbPageType.Items.Add(pageType);
			cmbPageType.SelectedIndexChanged += (sender, e) =>
				numCoverSizeX.Enabled = numCoverSizeY.Enabled = GeneralUtils.IsAlbumCover(SelectedType);

			lblCoverSize.Name = "lblCoverSize";
			lblCoverSize.Text = "Cover size:";
			lblCoverSize.Location = new Point(8, 42);
			lblCoverSize.Size = new Size(90, 18);

			foreach (NumericUpDown number in new NumericUpDown[] { numCoverSizeX, numCoverSizeY })
			{
				number.DecimalPlaces = 2;
				number.Minimum = 0;
				number.Maximum = 1000;
				number.Size = new Size(85, 20);
			}
			numCoverSizeX.Name = "numCoverSizeX";
			numCoverSizeX.Location = new Point(100, 40);
			numCoverSizeY.Name = "numCoverSizeY";
			numCoverSizeY.Location = new Point(195, 40);

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(124, 76);
			btnOK.Size = new Size(75, 25);
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(205, 76);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "AlbumPageTypeDlg";
			Text = "Page type";
			ClientSize = new Size(288, 109);
			Controls.AddRange(new Control[] { lblPageType, cmbPageType, lblCoverSize, numCoverSizeX, numCoverSizeY, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)numCoverSizeX).EndInit();
			((System.ComponentModel.ISupportInitialize)numCoverSizeY).EndInit();
			ResumeLayout(false);
		}

		public AlbumPageType SelectedType
		{
			get { return cmbPageType.SelectedItem is AlbumPageType ? (AlbumPageType)cmbPageType.SelectedItem : AlbumPageType.Middle; }
		}

		/// <summary>
		/// Width of the cover, in the template set's units.
		/// </summary>
		public double CoverSizeX
		{
			get { return (double)numCoverSizeX.Value; }
			set { numCoverSizeX.Value = (decimal)Math.Min(Math.Max(value, 0), 1000); }
		}

		public double CoverSizeY
		{
			get { return (double)numCoverSizeY.Value; }
			set { numCoverSizeY.Value = (decimal)Math.Min(Math.Max(value, 0), 1000); }
		}
	}
}
