/*
 * Edits the parts of a multi part cover: the width and height of one cover side, the folding width
 * on each outer edge, the four cover margins, and the spine, either of a fixed width or dynamic
 * (growing with the page thickness from a minimum width), with the choice of an automatic text on
 * the spine. A preview shows the folding-cover-spine-cover-folding layout, mirrored for right to
 * left albums. The caller sets the properties (lengths in centimetres) before ShowDialog and reads
 * them after OK; the dialog shows lengths in centimetres or inches as Metric says.
 */
using System;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class MultiPartCoverDlg : Form
	{
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Label label8;
		private Label label9;
		private Label label10;
		private Label label11;
		private TextBox coverWidthCtl;
		private TextBox coverHeightCtl;
		private TextBox foldingWidthCtl;
		private TextBox marginLeftCtl;
		private TextBox marginRightCtl;
		private TextBox marginTopCtl;
		private TextBox marginBottomCtl;
		private AlbumMaker.Controls.MirroredGroupBox groupSpine;
		private RadioButton fixedSpineCtl;
		private RadioButton dynamicSpineCtl;
		private TextBox spineWidthCtl;
		private TextBox pageThicknessCtl;
		private TextBox minSpineWidthCtl;
		private ComboBox spineTextCtl;
		private PictureBox previewCtl;
		private Button btnOK;

		private bool m_metric = true;
		private bool m_rtl = false;
		private bool m_dynamicSpine = false;
		private double m_albumCoverPaperWidth = 0;
		private double m_albumCoverPaperHeight = 0;
		private int m_albumMinPageNumber = 0;
		private int m_albumMaxPageNumber = 0;
		private double m_coverPhisicalWidth = 0;
		private double m_coverPhisicalHeight = 0;
		private double m_coverFoldingWidth = 0;
		private double m_coverMarginLeft = 0, m_coverMarginRight = 0, m_coverMarginTop = 0, m_coverMarginBottom = 0;
		private double m_dynamicSpinePageThickness = 0;
		private double m_dynamicSpineMinWidth = 0;
		private double m_spineWidth = 0;
		private AlbumTypeData.SpineAutoTextType m_createAutotextOnSpine = AlbumTypeData.SpineAutoTextType.None;

		public MultiPartCoverDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			this.groupSpine.InheritAll();
		}

		public MultiPartCoverDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#region properties
		/// <summary>
		/// True shows the lengths in centimetres, false in inches; the properties are in centimetres.
		/// </summary>
		public bool Metric { get { return m_metric; } set { m_metric = value; } }
		/// <summary>
		/// Mirrors the preview for right to left albums.
		/// </summary>
		public bool Rtl { get { return m_rtl; } set { m_rtl = value; } }
		/// <summary>
		/// The cover paper of the album type, as chosen on the print page of the wizard.
		/// </summary>
		public double AlbumCoverPaperWidth { get { return m_albumCoverPaperWidth; } set { m_albumCoverPaperWidth = value; } }
		public double AlbumCoverPaperHeight { get { return m_albumCoverPaperHeight; } set { m_albumCoverPaperHeight = value; } }
		public int AlbumMinPageNumber { get { return m_albumMinPageNumber; } set { m_albumMinPageNumber = value; } }
		public int AlbumMaxPageNumber { get { return m_albumMaxPageNumber; } set { m_albumMaxPageNumber = value; } }
		public double CoverPhisicalWidth { get { return m_coverPhisicalWidth; } set { m_coverPhisicalWidth = value; } }
		public double CoverPhisicalHeight { get { return m_coverPhisicalHeight; } set { m_coverPhisicalHeight = value; } }
		public double CoverFoldingWidth { get { return m_coverFoldingWidth; } set { m_coverFoldingWidth = value; } }
		public double CoverMarginLeft { get { return m_coverMarginLeft; } set { m_coverMarginLeft = value; } }
		public double CoverMarginRight { get { return m_coverMarginRight; } set { m_coverMarginRight = value; } }
		public double CoverMarginTop { get { return m_coverMarginTop; } set { m_coverMarginTop = value; } }
		public double CoverMarginBottom { get { return m_coverMarginBottom; } set { m_coverMarginBottom = value; } }
		public bool DynamicSpine { get { return m_dynamicSpine; } set { m_dynamicSpine = value; } }
		public double DynamicSpinePageThickness { get { return m_dynamicSpinePageThickness; } set { m_dynamicSpinePageThickness = value; } }
		public double DynamicSpineMinWidth { get { return m_dynamicSpineMinWidth; } set { m_dynamicSpineMinWidth = value; } }
		public double SpineWidth { get { return m_spineWidth; } set { m_spineWidth = value; } }
		public AlbumTypeData.SpineAutoTextType CreateAutotextOnSpine { get { return m_createAutotextOnSpine; } set { m_createAutotextOnSpine = value; } }
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "MultiPartCoverDlg", "Multi Part Cover", 520, 352);
			this.label1 = Place(new Label(), this, "label1", "Cover width:", 8, 12, 130, 16);
			this.coverWidthCtl = Place(new TextBox(), this, "coverWidthCtl", "", 140, 8, 70, 20);
			this.label2 = Place(new Label(), this, "label2", "Cover height:", 8, 38, 130, 16);
			this.coverHeightCtl = Place(new TextBox(), this, "coverHeightCtl", "", 140, 34, 70, 20);
			this.label3 = Place(new Label(), this, "label3", "Folding width:", 8, 64, 130, 16);
			this.foldingWidthCtl = Place(new TextBox(), this, "foldingWidthCtl", "", 140, 60, 70, 20);
			this.label4 = Place(new Label(), this, "label4", "Left margin:", 8, 90, 130, 16);
			this.marginLeftCtl = Place(new TextBox(), this, "marginLeftCtl", "", 140, 86, 70, 20);
			this.label5 = Place(new Label(), this, "label5", "Right margin:", 8, 116, 130, 16);
			this.marginRightCtl = Place(new TextBox(), this, "marginRightCtl", "", 140, 112, 70, 20);
			this.label6 = Place(new Label(), this, "label6", "Top margin:", 8, 142, 130, 16);
			this.marginTopCtl = Place(new TextBox(), this, "marginTopCtl", "", 140, 138, 70, 20);
			this.label7 = Place(new Label(), this, "label7", "Bottom margin:", 8, 168, 130, 16);
			this.marginBottomCtl = Place(new TextBox(), this, "marginBottomCtl", "", 140, 164, 70, 20);

			this.groupSpine = Place(new AlbumMaker.Controls.MirroredGroupBox(), this, "groupSpine", "Spine", 220, 4, 292, 186);
			this.fixedSpineCtl = Place(new RadioButton(), groupSpine, "fixedSpineCtl", "Fixed spine", 8, 18, 130, 20);
			this.fixedSpineCtl.Checked = true;
			this.fixedSpineCtl.CheckedChanged += new EventHandler(this.spineType_CheckedChanged);
			this.label8 = Place(new Label(), groupSpine, "label8", "Spine width:", 24, 44, 180, 16);
			this.spineWidthCtl = Place(new TextBox(), groupSpine, "spineWidthCtl", "", 210, 40, 70, 20);
			this.dynamicSpineCtl = Place(new RadioButton(), groupSpine, "dynamicSpineCtl", "Dynamic spine", 8, 68, 130, 20);
			this.dynamicSpineCtl.CheckedChanged += new EventHandler(this.spineType_CheckedChanged);
			this.label9 = Place(new Label(), groupSpine, "label9", "Page thickness:", 24, 94, 180, 16);
			this.pageThicknessCtl = Place(new TextBox(), groupSpine, "pageThicknessCtl", "", 210, 90, 70, 20);
			this.label10 = Place(new Label(), groupSpine, "label10", "Minimum spine width:", 24, 120, 180, 16);
			this.minSpineWidthCtl = Place(new TextBox(), groupSpine, "minSpineWidthCtl", "", 210, 116, 70, 20);
			this.label11 = Place(new Label(), groupSpine, "label11", "Spine text:", 8, 150, 100, 16);
			this.spineTextCtl = Place(new ComboBox(), groupSpine, "spineTextCtl", "", 110, 146, 170, 21);
			this.spineTextCtl.DropDownStyle = ComboBoxStyle.DropDownList;
			this.spineTextCtl.Items.AddRange(new object[] { "None", "From top to bottom", "From bottom to top" });

			this.previewCtl = Place(new PictureBox(), this, "previewCtl", "", 8, 198, 504, 114);
			this.previewCtl.Paint += new PaintEventHandler(this.previewCtl_Paint);
			this.btnOK = OkCancel(this, 356, 320);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.Load += new EventHandler(this.MultiPartCoverDlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void MultiPartCoverDlg_Load(object sender, EventArgs e)
		{
			coverWidthCtl.Text = ToText(m_coverPhisicalWidth, m_metric);
			coverHeightCtl.Text = ToText(m_coverPhisicalHeight, m_metric);
			foldingWidthCtl.Text = ToText(m_coverFoldingWidth, m_metric);
			marginLeftCtl.Text = ToText(m_coverMarginLeft, m_metric);
			marginRightCtl.Text = ToText(m_coverMarginRight, m_metric);
			marginTopCtl.Text = ToText(m_coverMarginTop, m_metric);
			marginBottomCtl.Text = ToText(m_coverMarginBottom, m_metric);
			spineWidthCtl.Text = ToText(m_spineWidth, m_metric);
			pageThicknessCtl.Text = ToText(m_dynamicSpinePageThickness, m_metric);
			minSpineWidthCtl.Text = ToText(m_dynamicSpineMinWidth, m_metric);
			spineTextCtl.SelectedIndex = (int)m_createAutotextOnSpine;
			dynamicSpineCtl.Checked = m_dynamicSpine;
			fixedSpineCtl.Checked = !m_dynamicSpine;
			spineType_CheckedChanged(null, null);
		}

		private void spineType_CheckedChanged(object sender, EventArgs e)
		{
			spineWidthCtl.Enabled = fixedSpineCtl.Checked;
			pageThicknessCtl.Enabled = dynamicSpineCtl.Checked;
			minSpineWidthCtl.Enabled = dynamicSpineCtl.Checked;
		}

		private void previewCtl_Paint(object sender, PaintEventArgs e)
		{
			MultiPratBgPreviewPainter.PreviewPaint(previewCtl, e, MultiPratBgLayout.FoldingCoverSpineCoverFolding, true, m_rtl);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			double coverWidth, coverHeight, foldingWidth, left, right, top, bottom, spineWidth, pageThickness, minSpineWidth;
			if (!ReadLength(coverWidthCtl, m_metric, out coverWidth) ||
				!ReadLength(coverHeightCtl, m_metric, out coverHeight) ||
				!ReadLength(foldingWidthCtl, m_metric, out foldingWidth) ||
				!ReadLength(marginLeftCtl, m_metric, out left) ||
				!ReadLength(marginRightCtl, m_metric, out right) ||
				!ReadLength(marginTopCtl, m_metric, out top) ||
				!ReadLength(marginBottomCtl, m_metric, out bottom) ||
				!ReadLength(spineWidthCtl, m_metric, out spineWidth) ||
				!ReadLength(pageThicknessCtl, m_metric, out pageThickness) ||
				!ReadLength(minSpineWidthCtl, m_metric, out minSpineWidth))
				return;

			m_coverPhisicalWidth = coverWidth;
			m_coverPhisicalHeight = coverHeight;
			m_coverFoldingWidth = foldingWidth;
			m_coverMarginLeft = left;
			m_coverMarginRight = right;
			m_coverMarginTop = top;
			m_coverMarginBottom = bottom;
			m_dynamicSpine = dynamicSpineCtl.Checked;
			m_spineWidth = spineWidth;
			m_dynamicSpinePageThickness = pageThickness;
			m_dynamicSpineMinWidth = minSpineWidth;
			m_createAutotextOnSpine = (AlbumTypeData.SpineAutoTextType)spineTextCtl.SelectedIndex;
			DialogResult = DialogResult.OK;
		}
	}
}
