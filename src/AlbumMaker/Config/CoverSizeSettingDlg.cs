/*
 * Edits how the printed cover sheet is divided: the margin the printer cannot print on beside the
 * cover, and for a dynamic spine cover the minimum spine width, the page thickness and the cover
 * thickness the spine grows with. OK recomputes the printed cover area from the cover paper size
 * the way choosing the cover print size does (paper width less the spine and one margin for a
 * dynamic spine cover, less two margins otherwise). When orders already use the album type, the
 * printed cover area may not change.
 */
using System;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class CoverSizeSettingDlg : Form
	{
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private TextBox coverMarginCtl;
		private TextBox minSpineWidthCtl;
		private TextBox pageThicknessCtl;
		private TextBox coverThicknessCtl;
		private Button btnOK;

		private CommonData m_commonData = null;
		private DefineAlbumTypeDLG m_albumtype = null;
		private AlbumTypeData m_albumData = null;
		private bool m_albumIsUsed = false;

		public CoverSizeSettingDlg(CommonData commonData, DefineAlbumTypeDLG dlg, AlbumTypeData albumData, bool albumIsUsed)
		{
			m_commonData = commonData;
			m_albumtype = dlg;
			m_albumData = albumData;
			m_albumIsUsed = albumIsUsed;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			this.Load += new EventHandler(this.CoverSizeSettingDlg_Load);
		}

		public CoverSizeSettingDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "CoverSizeSettingDlg", "Cover Size Setting", 264, 144);
			this.label1 = Place(new Label(), this, "label1", "Cover margin:", 8, 12, 170, 16);
			this.coverMarginCtl = Place(new TextBox(), this, "coverMarginCtl", "", 184, 8, 72, 20);
			this.label2 = Place(new Label(), this, "label2", "Minimum spine width:", 8, 38, 170, 16);
			this.minSpineWidthCtl = Place(new TextBox(), this, "minSpineWidthCtl", "", 184, 34, 72, 20);
			this.label3 = Place(new Label(), this, "label3", "Page thickness:", 8, 64, 170, 16);
			this.pageThicknessCtl = Place(new TextBox(), this, "pageThicknessCtl", "", 184, 60, 72, 20);
			this.label4 = Place(new Label(), this, "label4", "Cover thickness:", 8, 90, 170, 16);
			this.coverThicknessCtl = Place(new TextBox(), this, "coverThicknessCtl", "", 184, 86, 72, 20);
			this.btnOK = OkCancel(this, 100, 114);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.ResumeLayout(false);
		}
		#endregion

		private bool Metric
		{
			get { return m_commonData.ConfigData.Unit == UnitTypes.Cm; }
		}

		private bool DynamicSpine
		{
			get { return m_albumtype.GetSelectedPrintableCover() == EditableCoverTypes.DynamicWrapCover; }
		}

		private void CoverSizeSettingDlg_Load(object sender, EventArgs e)
		{
			coverMarginCtl.Text = ToText(m_albumData.PrintData.CoverLeftMargin, Metric);
			minSpineWidthCtl.Text = ToText(m_albumData.PrintData.MinSplineWidth, Metric);
			pageThicknessCtl.Text = ToText(m_albumData.PrintData.PageThickness, Metric);
			coverThicknessCtl.Text = ToText(m_albumData.PrintData.CoverThickness, Metric);

			minSpineWidthCtl.Enabled = DynamicSpine;
			pageThicknessCtl.Enabled = DynamicSpine;
			coverThicknessCtl.Enabled = DynamicSpine;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			double margin, minSpineWidth, pageThickness, coverThickness;
			if (!ReadLength(coverMarginCtl, Metric, out margin) ||
				!ReadLength(minSpineWidthCtl, Metric, out minSpineWidth) ||
				!ReadLength(pageThicknessCtl, Metric, out pageThickness) ||
				!ReadLength(coverThicknessCtl, Metric, out coverThickness))
				return;

			if (!DynamicSpine)
			{
				minSpineWidth = m_albumData.PrintData.MinSplineWidth;
				pageThickness = m_albumData.PrintData.PageThickness;
				coverThickness = m_albumData.PrintData.CoverThickness;
			}

			double printedWidth = m_albumData.PrintedCoverSizeX;
			double printedHeight = m_albumData.PrintedCoverSizeY;
			if (m_albumData.PrintData.CoverWidth != 0)
			{
				printedWidth = DynamicSpine ? m_albumData.PrintData.CoverWidth - minSpineWidth - margin
					: m_albumData.PrintData.CoverWidth - 2 * margin;
				printedHeight = m_albumData.PrintData.CoverHeight;
				if (printedWidth <= 0)
				{
					coverMarginCtl.BackColor = System.Drawing.Color.Red;
					coverMarginCtl.Focus();
					return;
				}
			}

			if (m_albumIsUsed && (Math.Abs(printedWidth - m_albumData.PrintedCoverSizeX) >= 0.01 ||
				Math.Abs(printedHeight - m_albumData.PrintedCoverSizeY) >= 0.01))
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10319), ApplicationTexts.Global.Text(2));
				return;
			}

			m_albumData.PrintData.CoverLeftMargin = margin;
			m_albumData.PrintData.MinSplineWidth = minSpineWidth;
			m_albumData.PrintData.PageThickness = pageThickness;
			m_albumData.PrintData.CoverThickness = coverThickness;
			m_albumData.PrintedCoverSizeX = printedWidth;
			m_albumData.PrintedCoverSizeY = printedHeight;
			DialogResult = DialogResult.OK;
		}
	}
}
