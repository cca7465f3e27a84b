/*
 * Edits the cover marks of an album type whose printable cover is not a multi part cover: the same
 * full bleed and cut mark settings as MultiPartCoverMarkDlg, the cover mark with its width and
 * height, and the spine marks with their length in place of the folding marks. The values are read
 * from the album type's cover marks when the dialog is built and written back on OK.
 */
using System;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class CoverMakrDlg : MultiPartCoverMarkDlg
	{
		private CheckBox coverMarkCtl;
		private Label labelCoverMarkSize;
		private TextBox coverMarkWidthCtl;
		private TextBox coverMarkHeightCtl;

		private AlbumTypeData m_albumData = null;

		public CoverMakrDlg(CommonData commonData, AlbumTypeData albumData) : base(true)
		{
			m_albumData = albumData;
			InitializeCoverMark();
			ApplicationTexts.Global.SetDialogTexts(this);
			this.groupCutMarks.InheritAll();

			AlbumCoverMarks marks = m_albumData.CoverMarks;
			Metric = commonData.ConfigData.Unit == UnitTypes.Cm;
			FullBleed = marks.FullBleed;
			FullBleedSize = marks.FullBleedSize;
			CutMarkTopLeft = (marks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkTopLeft) != 0;
			CutMarkTopRight = (marks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkTopRight) != 0;
			CutMarkBottomLeft = (marks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkBottomLeft) != 0;
			CutMarkBottomRight = (marks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkBottomRight) != 0;
			CutMarkSizeLeft = marks.CutMarkSizeLeft;
			CutMarkSizeRight = marks.CutMarkSizeRight;
			CutMarkSizeTop = marks.CutMarkSizeTop;
			CutMarkSizeBottom = marks.CutMarkSizeBottom;
			CutMarkOffsetLeft = marks.CutMarkOffsetLeft;
			CutMarkOffsetRight = marks.CutMarkOffsetRight;
			CutMarkOffsetTop = marks.CutMarkOffsetTop;
			CutMarkOffsetBottom = marks.CutMarkOffsetBottom;
			FoldingMark = marks.ShowSpineMarks;
			FoldingMarkSize = marks.SpineMarkHeight;
			coverMarkCtl.Checked = (marks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CoverMark) != 0;
			coverMarkWidthCtl.Text = ToText(marks.CoverMarkWidth, Metric);
			coverMarkHeightCtl.Text = ToText(marks.CoverMarkHeight, Metric);
		}

		public CoverMakrDlg(bool forTexts) : base(true)
		{
			InitializeCoverMark();
		}

		private void InitializeCoverMark()
		{
			this.SuspendLayout();
			this.Name = "CoverMakrDlg";
			this.ClientSize = new System.Drawing.Size(336, 318);
			this.foldingMarkCtl.Text = "Spine marks:";
			this.coverMarkCtl = Place(new CheckBox(), this, "coverMarkCtl", "Cover mark:", 8, 256, 160, 20);
			this.labelCoverMarkSize = Place(new Label(), this, "labelCoverMarkSize", "X", 244, 260, 14, 16);
			this.coverMarkWidthCtl = Place(new TextBox(), this, "coverMarkWidthCtl", "", 176, 256, 64, 20);
			this.coverMarkHeightCtl = Place(new TextBox(), this, "coverMarkHeightCtl", "", 260, 256, 64, 20);
			this.btnOK.Top = 286;
			((Button)this.CancelButton).Top = 286;
			this.ResumeLayout(false);
		}

		protected override bool AcceptData()
		{
			double coverMarkWidth, coverMarkHeight;
			if (!ReadLength(coverMarkWidthCtl, Metric, out coverMarkWidth) || !ReadLength(coverMarkHeightCtl, Metric, out coverMarkHeight))
				return false;

			AlbumCoverMarks marks = m_albumData.CoverMarks;
			marks.FullBleed = FullBleed;
			marks.FullBleedSize = FullBleedSize;
			marks.CutMarkSizeLeft = CutMarkSizeLeft;
			marks.CutMarkSizeRight = CutMarkSizeRight;
			marks.CutMarkSizeTop = CutMarkSizeTop;
			marks.CutMarkSizeBottom = CutMarkSizeBottom;
			marks.CutMarkOffsetLeft = CutMarkOffsetLeft;
			marks.CutMarkOffsetRight = CutMarkOffsetRight;
			marks.CutMarkOffsetTop = CutMarkOffsetTop;
			marks.CutMarkOffsetBottom = CutMarkOffsetBottom;
			marks.ShowSpineMarks = FoldingMark;
			marks.SpineMarkHeight = FoldingMarkSize;
			marks.CoverMarkWidth = coverMarkWidth;
			marks.CoverMarkHeight = coverMarkHeight;

			marks.ShowCoverMarks = AlbumCoverMarks.CoverMarks.None;
			if (coverMarkCtl.Checked) marks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CoverMark;
			if (CutMarkTopLeft) marks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkTopLeft;
			if (CutMarkTopRight) marks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkTopRight;
			if (CutMarkBottomLeft) marks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkBottomLeft;
			if (CutMarkBottomRight) marks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkBottomRight;
			return true;
		}
	}
}
