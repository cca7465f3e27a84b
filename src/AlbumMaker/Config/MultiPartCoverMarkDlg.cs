/*
 * Edits the marks printed around a multi part cover: full bleed with its size, or cut marks at any
 * of the four corners with their length and offset per side, and the folding marks with their
 * length. The caller sets the properties (lengths in centimetres) before ShowDialog and reads them
 * after OK; the dialog shows them in centimetres or inches as Metric says. With full bleed the
 * offsets are not used and their boxes are disabled.
 */
using System;
using System.Windows.Forms;

using TelbeLia.Utilities;

using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class MultiPartCoverMarkDlg : Form
	{
		protected CheckBox fullBleedCtl;
		protected TextBox fullBleedSizeCtl;
		protected AlbumMaker.Controls.MirroredGroupBox groupCutMarks;
		protected CheckBox cutMarkTopLeftCtl;
		protected CheckBox cutMarkTopRightCtl;
		protected CheckBox cutMarkBottomLeftCtl;
		protected CheckBox cutMarkBottomRightCtl;
		protected Label labelSize;
		protected Label labelOffset;
		protected Label labelLeft;
		protected Label labelRight;
		protected Label labelTop;
		protected Label labelBottom;
		protected TextBox sizeLeftCtl;
		protected TextBox sizeRightCtl;
		protected TextBox sizeTopCtl;
		protected TextBox sizeBottomCtl;
		protected TextBox offsetLeftCtl;
		protected TextBox offsetRightCtl;
		protected TextBox offsetTopCtl;
		protected TextBox offsetBottomCtl;
		protected CheckBox foldingMarkCtl;
		protected TextBox foldingMarkSizeCtl;
		protected Button btnOK;

		private bool m_metric = true;
		private double m_fullBleedSize = 0;
		private double m_sizeLeft = 0, m_sizeRight = 0, m_sizeTop = 0, m_sizeBottom = 0;
		private double m_offsetLeft = 0, m_offsetRight = 0, m_offsetTop = 0, m_offsetBottom = 0;
		private double m_foldingMarkSize = 0;

		public MultiPartCoverMarkDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			this.groupCutMarks.InheritAll();
		}

		public MultiPartCoverMarkDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#region properties
		/// <summary>
		/// True shows the lengths in centimetres, false in inches; the properties are always in
		/// centimetres.
		/// </summary>
		public bool Metric { get { return m_metric; } set { m_metric = value; } }
		public bool FullBleed { get { return fullBleedCtl.Checked; } set { fullBleedCtl.Checked = value; } }
		public double FullBleedSize { get { return m_fullBleedSize; } set { m_fullBleedSize = value; } }
		public bool CutMarkTopLeft { get { return cutMarkTopLeftCtl.Checked; } set { cutMarkTopLeftCtl.Checked = value; } }
		public bool CutMarkTopRight { get { return cutMarkTopRightCtl.Checked; } set { cutMarkTopRightCtl.Checked = value; } }
		public bool CutMarkBottomLeft { get { return cutMarkBottomLeftCtl.Checked; } set { cutMarkBottomLeftCtl.Checked = value; } }
		public bool CutMarkBottomRight { get { return cutMarkBottomRightCtl.Checked; } set { cutMarkBottomRightCtl.Checked = value; } }
		public double CutMarkSizeLeft { get { return m_sizeLeft; } set { m_sizeLeft = value; } }
		public double CutMarkSizeRight { get { return m_sizeRight; } set { m_sizeRight = value; } }
		public double CutMarkSizeTop { get { return m_sizeTop; } set { m_sizeTop = value; } }
		public double CutMarkSizeBottom { get { return m_sizeBottom; } set { m_sizeBottom = value; } }
		public double CutMarkOffsetLeft { get { return m_offsetLeft; } set { m_offsetLeft = value; } }
		public double CutMarkOffsetRight { get { return m_offsetRight; } set { m_offsetRight = value; } }
		public double CutMarkOffsetTop { get { return m_offsetTop; } set { m_offsetTop = value; } }
		public double CutMarkOffsetBottom { get { return m_offsetBottom; } set { m_offsetBottom = value; } }
		public bool FoldingMark { get { return foldingMarkCtl.Checked; } set { foldingMarkCtl.Checked = value; } }
		public double FoldingMarkSize { get { return m_foldingMarkSize; } set { m_foldingMarkSize = value; } }
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "MultiPartCoverMarkDlg", "Cover Marks", 336, 292);
			this.fullBleedCtl = Place(new CheckBox(), this, "fullBleedCtl", "Full bleed:", 8, 10, 160, 20);
			this.fullBleedCtl.CheckedChanged += new EventHandler(this.fullBleedCtl_CheckedChanged);
			this.fullBleedSizeCtl = Place(new TextBox(), this, "fullBleedSizeCtl", "", 176, 10, 64, 20);

			this.groupCutMarks = Place(new AlbumMaker.Controls.MirroredGroupBox(), this, "groupCutMarks", "Cut marks", 8, 36, 320, 184);
			this.cutMarkTopLeftCtl = Place(new CheckBox(), groupCutMarks, "cutMarkTopLeftCtl", "Top left", 8, 18, 150, 20);
			this.cutMarkTopRightCtl = Place(new CheckBox(), groupCutMarks, "cutMarkTopRightCtl", "Top right", 162, 18, 150, 20);
			this.cutMarkBottomLeftCtl = Place(new CheckBox(), groupCutMarks, "cutMarkBottomLeftCtl", "Bottom left", 8, 40, 150, 20);
			this.cutMarkBottomRightCtl = Place(new CheckBox(), groupCutMarks, "cutMarkBottomRightCtl", "Bottom right", 162, 40, 150, 20);
			this.labelSize = Place(new Label(), groupCutMarks, "labelSize", "Length", 112, 68, 80, 16);
			this.labelOffset = Place(new Label(), groupCutMarks, "labelOffset", "Offset", 208, 68, 80, 16);
			this.labelLeft = Place(new Label(), groupCutMarks, "labelLeft", "Left:", 8, 90, 100, 16);
			this.sizeLeftCtl = Place(new TextBox(), groupCutMarks, "sizeLeftCtl", "", 112, 86, 80, 20);
			this.offsetLeftCtl = Place(new TextBox(), groupCutMarks, "offsetLeftCtl", "", 208, 86, 80, 20);
			this.labelRight = Place(new Label(), groupCutMarks, "labelRight", "Right:", 8, 114, 100, 16);
			this.sizeRightCtl = Place(new TextBox(), groupCutMarks, "sizeRightCtl", "", 112, 110, 80, 20);
			this.offsetRightCtl = Place(new TextBox(), groupCutMarks, "offsetRightCtl", "", 208, 110, 80, 20);
			this.labelTop = Place(new Label(), groupCutMarks, "labelTop", "Top:", 8, 138, 100, 16);
			this.sizeTopCtl = Place(new TextBox(), groupCutMarks, "sizeTopCtl", "", 112, 134, 80, 20);
			this.offsetTopCtl = Place(new TextBox(), groupCutMarks, "offsetTopCtl", "", 208, 134, 80, 20);
			this.labelBottom = Place(new Label(), groupCutMarks, "labelBottom", "Bottom:", 8, 162, 100, 16);
			this.sizeBottomCtl = Place(new TextBox(), groupCutMarks, "sizeBottomCtl", "", 112, 158, 80, 20);
			this.offsetBottomCtl = Place(new TextBox(), groupCutMarks, "offsetBottomCtl", "", 208, 158, 80, 20);

			this.foldingMarkCtl = Place(new CheckBox(), this, "foldingMarkCtl", "Folding marks:", 8, 230, 160, 20);
			this.foldingMarkSizeCtl = Place(new TextBox(), this, "foldingMarkSizeCtl", "", 176, 230, 64, 20);
			this.btnOK = OkCancel(this, 172, 260);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.Load += new EventHandler(this.MultiPartCoverMarkDlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void MultiPartCoverMarkDlg_Load(object sender, EventArgs e)
		{
			fullBleedSizeCtl.Text = ToText(m_fullBleedSize, m_metric);
			sizeLeftCtl.Text = ToText(m_sizeLeft, m_metric);
			sizeRightCtl.Text = ToText(m_sizeRight, m_metric);
			sizeTopCtl.Text = ToText(m_sizeTop, m_metric);
			sizeBottomCtl.Text = ToText(m_sizeBottom, m_metric);
			offsetLeftCtl.Text = ToText(m_offsetLeft, m_metric);
			offsetRightCtl.Text = ToText(m_offsetRight, m_metric);
			offsetTopCtl.Text = ToText(m_offsetTop, m_metric);
			offsetBottomCtl.Text = ToText(m_offsetBottom, m_metric);
			foldingMarkSizeCtl.Text = ToText(m_foldingMarkSize, m_metric);
			fullBleedCtl_CheckedChanged(null, null);
		}

		private void fullBleedCtl_CheckedChanged(object sender, EventArgs e)
		{
			fullBleedSizeCtl.Enabled = fullBleedCtl.Checked;
			offsetLeftCtl.Enabled = offsetRightCtl.Enabled = offsetTopCtl.Enabled = offsetBottomCtl.Enabled = !fullBleedCtl.Checked;
		}

		/// <summary>
		/// Reads every box; stops at the first one that holds no valid length.
		/// </summary>
		private bool ReadData()
		{
			return ReadLength(fullBleedSizeCtl, m_metric, out m_fullBleedSize) &&
				ReadLength(sizeLeftCtl, m_metric, out m_sizeLeft) &&
				ReadLength(sizeRightCtl, m_metric, out m_sizeRight) &&
				ReadLength(sizeTopCtl, m_metric, out m_sizeTop) &&
				ReadLength(sizeBottomCtl, m_metric, out m_sizeBottom) &&
				ReadLength(offsetLeftCtl, m_metric, out m_offsetLeft) &&
				ReadLength(offsetRightCtl, m_metric, out m_offsetRight) &&
				ReadLength(offsetTopCtl, m_metric, out m_offsetTop) &&
				ReadLength(offsetBottomCtl, m_metric, out m_offsetBottom) &&
				ReadLength(foldingMarkSizeCtl, m_metric, out m_foldingMarkSize);
		}

		/// <summary>
		/// Called after all boxes were read; a dialog built on this one stores its data here and
		/// returns false to stay open.
		/// </summary>
		protected virtual bool AcceptData()
		{
			return true;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!ReadData() || !AcceptData())
				return;
			DialogResult = DialogResult.OK;
		}
	}
}
