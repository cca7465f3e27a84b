/*
 * Asks for a zoom percentage for the page display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class ZoomDlg : Form
	{
		public const int MIN_ZOOM = 10;
		public const int MAX_ZOOM = 500;

		private Label lblZoom;
		private NumericUpDown numZoom;
		private Label lblPercent;
		private Button btnOK;
		private Button btnCancel;

		public ZoomDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		public ZoomDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblZoom = new Label();
			numZoom = new NumericUpDown();
			lblPercent = new Label();
			btnOK = new Button();
			btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)numZoom).BeginInit();
			SuspendLayout();

			lblZoom.Name = "lblZoom";
			lblZoom.Text = "Zoom:";
			lblZoom.Location = new Point(8, 12);
			lblZoom.Size = new Size(70, 18);

			numZoom.Name = "numZoom";
			numZoom.Location = new Point(80, 10);
			numZoom.Size = new Size(70, 20);
			numZoom.Minimum = MIN_ZOOM;
			numZoom.Maximum = MAX_ZOOM;
			numZoom.Value = 100;

			lblPercent.Name = "lblPercent";
			lblPercent.Text = "%";
			lblPercent.Location = new Point(154, 12);
			lblPercent.Size = new Size(20, 18);

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(26, 44);
			btnOK.Size = new Size(75, 25);
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(107, 44);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "ZoomDlg";
			Text = "Zoom";
			ClientSize = new Size(190, 77);
			Controls.AddRange(new Control[] { lblZoom, numZoom, lblPercent, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)numZoom).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// The zoom in percent (kept within MIN_ZOOM .. MAX_ZOOM).
		/// </summary>
		public int Zoom
		{
			get { return (int)numZoom.Value; }
			set { numZoom.Value = Math.Min(Math.Max(value, MIN_ZOOM), MAX_ZOOM); }
		}
	}
}
