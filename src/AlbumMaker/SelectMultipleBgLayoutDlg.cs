/*
 * Picks the layout of a multi-part cover's background: one picture over the whole cover, folding
 * strips around the cover, back cover - spine - front cover, or all five parts. Rtl shows the
 * parts in right-to-left order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class SelectMultipleBgLayoutDlg : Form
	{
		private RadioButton radWhole;
		private RadioButton radFoldingCoverFolding;
		private RadioButton radCoverSpineCover;
		private RadioButton radFoldingCoverSpineCoverFolding;
		private Button btnOK;
		private Button btnCancel;

		private bool m_rtl = false;

		public SelectMultipleBgLayoutDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		private void InitializeComponent()
		{
			radWhole = new RadioButton();
			radFoldingCoverFolding = new RadioButton();
			radCoverSpineCover = new RadioButton();
			radFoldingCoverSpineCoverFolding = new RadioButton();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			int y = 10;
			foreach (RadioButton radio in new RadioButton[] { radWhole, radFoldingCoverFolding, radCoverSpineCover, radFoldingCoverSpineCoverFolding })
			{
				radio.Location = new Point(12, y);
				radio.Size = new Size(300, 22);
				y += 28;
			}
			radWhole.Name = "radWhole";
			radFoldingCoverFolding.Name = "radFoldingCoverFolding";
			radCoverSpineCover.Name = "radCoverSpineCover";
			radFoldingCoverSpineCoverFolding.Name = "radFoldingCoverSpineCoverFolding";
			radWhole.Checked = true;
			SetTexts();

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(156, y + 6);
			btnOK.Size = new Size(75, 25);
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(237, y + 6);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "SelectMultipleBgLayoutDlg";
			Text = "Cover background layout";
			ClientSize = new Size(320, y + 39);
			Controls.AddRange(new Control[] { radWhole, radFoldingCoverFolding, radCoverSpineCover, radFoldingCoverSpineCoverFolding, btnOK, btnCancel });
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
		/// Names the parts in reading order of the album (right to left when Rtl).
		/// </summary>
		private void SetTexts()
		{
			radWhole.Text = "Whole cover";
			radFoldingCoverFolding.Text = "Folding | Cover | Folding";
			radCoverSpineCover.Text = m_rtl ? "Front cover | Spine | Back cover" : "Back cover | Spine | Front cover";
			radFoldingCoverSpineCoverFolding.Text = m_rtl ? "Folding | Front cover | Spine | Back cover | Folding" : "Folding | Back cover | Spine | Front cover | Folding";
		}

		public bool Rtl
		{
			get { return m_rtl; }
			set { m_rtl = value; SetTexts(); }
		}

		public MultiPratBgLayout MultiPratLayout
		{
			get
			{
				if (radFoldingCoverFolding.Checked) return MultiPratBgLayout.FoldingCoverFolding;
				if (radCoverSpineCover.Checked) return MultiPratBgLayout.CoverSpineCover;
				if (radFoldingCoverSpineCoverFolding.Checked) return MultiPratBgLayout.FoldingCoverSpineCoverFolding;
				return MultiPratBgLayout.Whole;
			}
			set
			{
				radWhole.Checked = value == MultiPratBgLayout.Whole;
				radFoldingCoverFolding.Checked = value == MultiPratBgLayout.FoldingCoverFolding;
				radCoverSpineCover.Checked = value == MultiPratBgLayout.CoverSpineCover;
				radFoldingCoverSpineCoverFolding.Checked = value == MultiPratBgLayout.FoldingCoverSpineCoverFolding;
			}
		}
	}
}
