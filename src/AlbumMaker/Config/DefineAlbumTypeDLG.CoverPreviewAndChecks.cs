/*
 * Draws the page and cover previews of the album-type dialog, and handles several of its option
 * controls and the editing of its finishing-method list. PaintPreview scales a page into a preview
 * control and mirrors margins, cut marks and the text anchor for a right-hand page. It then paints
 * the trim or bleed area, the corner cut marks and the margin text, calling DrawMarginTextPreview
 * once for each strip of text. CoverPreviewPaint lays out a cover the same way; three Paint
 * handlers call it with either the full album data or a copy whose cover widths are halved. The
 * painters read margins, cut-mark settings and text options from form fields such as m_leftMargin,
 * m_fullBleed and m_textOutput, and CutToHalfChanged resets those fields. Finishing methods go
 * from m_albumData into a list-edit dialog and come back through Remove, then Edit, then Add.
 */
namespace AlbumMaker.Config
{
    /// <summary>
    /// Defines the <see cref="DefineAlbumTypeDLG" />
    /// </summary>
    public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form
    {
        /// <summary>
        /// The PaintPreview
        /// </summary>
        /// <param name="previewCtlWidth">The previewCtlWidth<see cref="int"/></param>
        /// <param name="previewCtlHeight">The previewCtlHeight<see cref="int"/></param>
        /// <param name="pageWidth">The pageWidth<see cref="double"/></param>
        /// <param name="pageHeight">The pageHeight<see cref="double"/></param>
        /// <param name="e">The e<see cref="System.Windows.Forms.PaintEventArgs"/></param>
        /// <param name="right">The right<see cref="bool"/></param>
        private void PaintPreview(
            int previewCtlWidth,
            int previewCtlHeight,
            double pageWidth,
            double pageHeight,
            System.Windows.Forms.PaintEventArgs e,
            bool right)
        {
            //Current pixel in control
            double pixelCtlWidth = 0;
            // Every layout value below is in control pixels: pixelCtlWidth and pixelCtlHeight are
            // the scaled page size, and the other values are offsets and lengths measured against
            // it.
            double pixelCtlHeight = 0;
            double pixelCtlLeft = 0;
            double pixelCtlTop = 0;
            double pixelLeftMargin = 0;
            double pixelRightMargin = 0;
            double pixelTopMargin = 0;
            double pixelBottomMargin = 0;
            double pixelLeftPos = 0;
            double pixelRightPos = 0;
            double pixelTopPos = 0;
            double pixelBottomPos = 0;
            double pixelLeftDim = 0;
            double pixelRightDim = 0;
            double pixelTopDim = 0;
            double pixelBottomDim = 0;
            bool ShowTopLeft = false;
            bool ShowTopRight = false;
            bool ShowBottomLeft = false;
            bool ShowBottomRight = false;
            double pixelBleedSize = 0;
            double pixelLoc = 0;
            // A zero page width or height would make the aspect ratio and every scale factor below
            // divide by zero, so nothing is painted until both are set.
            if (pageWidth == 0 || pageHeight == 0) return;
            // Calculate current pixel position
            double previewCtlAspect = (double)previewCtlHeight / (double)previewCtlWidth;
            // Both aspects are height over width, and comparing them decides whether the control's
            // width or its height limits the page.
            double pageAspect = pageHeight / pageWidth;
            // Calculate the width and height of the display in pixels based on the aspect ratio of the display control
            if (previewCtlAspect > pageAspect)
            {
                // The control is relatively taller than the page, so the page takes the full
                // control width and its height follows from the page aspect.
                pixelCtlWidth = previewCtlWidth;
                pixelCtlHeight = pageAspect * pixelCtlWidth;
            }
            else
            {
                // Otherwise the page takes the full height; for example, a 200 x 100 control
                // (aspect 0.5) with an 8 x 10 page (aspect 1.25) comes here and gets 100 px high
                // and 100 / 1.25 = 80 px wide.
                pixelCtlHeight = previewCtlHeight;
                pixelCtlWidth = (1 / pageAspect) * pixelCtlHeight;
            }
            // Calculate the top left coordinates of the display
            pixelCtlLeft = ((double)previewCtlHeight - pixelCtlHeight) / 2;
            // pixelCtlLeft holds the vertical offset and pixelCtlTop the horizontal offset, and
            // every drawing call below uses them that way; in the 200 x 100 example the page sits
            // at x = (200 - 80) / 2 = 60 and y = 0.
            pixelCtlTop = ((double)previewCtlWidth - pixelCtlWidth) / 2;
            // Calculate the width and height of margins in pixels
            pixelLeftMargin = ((double)m_leftMargin / pageWidth) * pixelCtlWidth;
            // Each margin is converted by its share of the page size; with the 8-unit-wide page
            // drawn 80 px wide, a 0.5 left margin becomes 0.5 / 8 * 80 = 5 px.
            pixelRightMargin = ((double)m_rightMargin / pageWidth) * pixelCtlWidth;
            pixelTopMargin = ((double)m_topMargin / pageHeight) * pixelCtlHeight;
            pixelBottomMargin = ((double)m_bottomMargin / pageHeight) * pixelCtlHeight;
            double temp;
            // For a right-hand page the left and right margins trade places, so the preview shows
            // the facing page mirrored about the spine.
            if (right)
            {
                temp = pixelLeftMargin;
                pixelLeftMargin = pixelRightMargin;
                pixelRightMargin = temp;
            }
            // Calculate the locations of the cut marks in pixels
            pixelLeftPos = ((double)m_leftPos / pageWidth) * pixelCtlWidth;
            // Cut-mark offsets from the trim edge use the same page-to-pixel scale as the margins.
            pixelRightPos = ((double)m_rightPos / pageWidth) * pixelCtlWidth;
            pixelTopPos = ((double)m_topPos / pageHeight) * pixelCtlHeight;
            pixelBottomPos = ((double)m_bottomPos / pageHeight) * pixelCtlHeight;
            // Calculate the dimensions of the cut marks in pixels
            pixelLeftDim = ((double)m_leftDim / pageWidth) * pixelCtlWidth;
            // Cut-mark arm lengths; each corner cross below uses all four of them.
            pixelRightDim = ((double)m_rightDim / pageWidth) * pixelCtlWidth;
            pixelTopDim = ((double)m_topDim / pageHeight) * pixelCtlHeight;
            pixelBottomDim = ((double)m_bottomDim / pageHeight) * pixelCtlHeight;
            // Are the cut marks shown
            ShowTopLeft = m_showTopLeft;
            // The flags are copied into locals so the right-page mirroring can swap them without
            // changing the form's fields.
            ShowTopRight = m_showTopRight;
            ShowBottomLeft = m_showBottomLeft;
            ShowBottomRight = m_showBottomRight;
            // Calculate the bleed size in pixels
            double pixelFullBleedWidthSize = (double)m_fullBleedSize / pageWidth * pixelCtlWidth;
            // The bleed is one page-unit value scaled separately along each axis, so it stays in
            // proportion when the page is not square.
            double pixelFullBleedHeightSize = (double)m_fullBleedSize / pageHeight * pixelCtlHeight;
            // For a right-hand page the horizontal cut-mark offsets and the corner flags are
            // swapped, so a mark set for the top-left of the left page appears at the top-right
            // here.
            if (right)
            {
                temp = pixelLeftPos;
                pixelLeftPos = pixelRightPos;
                pixelRightPos = temp;
                bool temp2 = ShowTopLeft;
                ShowTopLeft = ShowTopRight;
                ShowTopRight = temp2;
                temp2 = ShowBottomLeft;
                ShowBottomLeft = ShowBottomRight;
                ShowBottomRight = temp2;
            }
            // Convert Location to pixels
            pixelLoc = (double)m_loc / pageWidth * pixelCtlWidth;
            // Mirror the text location for the right page
            TelbeLia.Objects.AnchorTypes locType;
            // Top and Bottom anchors are kept as they are; only Left and Right are exchanged for a
            // right-hand page.
            locType = m_locType;
            if (right)
            {
                if (m_locType == TelbeLia.Objects.AnchorTypes.Right) locType = TelbeLia.Objects.AnchorTypes.Left;
                else if (m_locType == TelbeLia.Objects.AnchorTypes.Left) locType = TelbeLia.Objects.AnchorTypes.Right;
            }
            // Paint the white box and the gray border around the preview
            if (pixelLeftMargin != 0 || pixelRightMargin != 0 || pixelTopMargin != 0 || pixelBottomMargin != 0)
            {
                // The whole page is drawn white with a border only when some margin is non-zero,
                // because with all margins zero the blue trim area drawn next covers it
                // completely.
                e.Graphics.FillRectangle(
                    (System.Drawing.Brush)m_whiteBrush,
                    (int)pixelCtlTop,
                    (int)pixelCtlLeft,
                    (int)pixelCtlWidth,
                    (int)pixelCtlHeight);
                // The bottom and right border lines are pulled in by 1 px so they fall inside the
                // filled box rather than just past it.
                e.Graphics.DrawLine(
                    m_drawLineHorizontal,
                    new System.Drawing.Point((int)pixelCtlTop, (int)pixelCtlLeft),
                    new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth), (int)pixelCtlLeft));
                e.Graphics.DrawLine(
                    m_drawLineHorizontal,
                    new System.Drawing.Point((int)pixelCtlTop, (int)(pixelCtlLeft + pixelCtlHeight - 1)),
                    new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth), (int)(pixelCtlLeft + pixelCtlHeight - 1)));
                e.Graphics.DrawLine(
                    m_drawLineVertical,
                    new System.Drawing.Point((int)pixelCtlTop, (int)pixelCtlLeft),
                    new System.Drawing.Point((int)pixelCtlTop, (int)(pixelCtlLeft + pixelCtlHeight)));
                e.Graphics.DrawLine(
                    m_drawLineVertical,
                    new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - 1), (int)pixelCtlLeft - 1),
                    new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - 1), (int)(pixelCtlLeft + pixelCtlHeight - 1)));
            }
            // Without full bleed, the blue area is the page minus its four margins, outlined in
            // gray.
            if (m_fullBleed == false)
            {
                // Use the full area for paper
                e.Graphics.FillRectangle(
                    (System.Drawing.Brush)m_blueBrush,
                    (int)(pixelCtlTop + pixelLeftMargin),
                    (int)(pixelCtlLeft + pixelTopMargin),
                    (int)(pixelCtlWidth - pixelLeftMargin - pixelRightMargin),
                    (int)(pixelCtlHeight - pixelTopMargin - pixelBottomMargin));
                e.Graphics.DrawRectangle(
                    m_grayPen,
                    (int)(pixelCtlTop + pixelLeftMargin),
                    (int)(pixelCtlLeft + pixelTopMargin),
                    (int)(pixelCtlWidth - pixelLeftMargin - pixelRightMargin),
                    (int)(pixelCtlHeight - pixelTopMargin - pixelBottomMargin));
                // Draw cut mark
                if (SelectedProductType == TelbeLia.Objects.AlbumProductTypes.PhotoBook ||
                    SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
                {
                    // For PhotoBook and SaddleStitch products a dashed vertical line marks the
                    // fold at the centre of the trim area, inset 2 px from its top and bottom.
                    e.Graphics.DrawLine(
                        m_dashedLineVerticalBlue,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelLeftMargin + ((pixelCtlWidth - pixelLeftMargin - pixelRightMargin) / 2)),
                            (int)(pixelCtlLeft + pixelTopMargin + 2)),
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelLeftMargin + ((pixelCtlWidth - pixelLeftMargin - pixelRightMargin) / 2)),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin - 2)));
                }
            }
            else
            {
                // Use the area for bleed
                e.Graphics.FillRectangle(
                    (System.Drawing.Brush)m_blueBrush,
                    (int)(pixelCtlTop + pixelLeftMargin - pixelFullBleedWidthSize),
                    (int)(pixelCtlLeft + pixelTopMargin - pixelFullBleedHeightSize),
                    (int)(pixelCtlWidth - pixelLeftMargin - pixelRightMargin + 2 * pixelFullBleedWidthSize),
                    (int)(pixelCtlHeight - pixelTopMargin - pixelBottomMargin + 2 * pixelFullBleedHeightSize));
                // With full bleed the blue area grows by the bleed size on every side of the trim
                // area, so it reaches into the margins.
                e.Graphics.DrawRectangle(
                    m_grayPen,
                    (int)(pixelCtlTop + pixelLeftMargin - pixelFullBleedWidthSize),
                    (int)(pixelCtlLeft + pixelTopMargin - pixelFullBleedHeightSize),
                    (int)(pixelCtlWidth - pixelLeftMargin - pixelRightMargin + 2 * pixelFullBleedWidthSize),
                    (int)(pixelCtlHeight - pixelTopMargin - pixelBottomMargin + 2 * pixelFullBleedHeightSize));
                // Draw cut mark
                if (SelectedProductType == TelbeLia.Objects.AlbumProductTypes.PhotoBook ||
                    SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
                {
                    // The fold line stays centred on the trim area but now runs into the top and
                    // bottom bleed.
                    e.Graphics.DrawLine(
                        m_dashedLineVerticalBlue,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelLeftMargin + ((pixelCtlWidth - pixelLeftMargin - pixelRightMargin) / 2)),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelFullBleedHeightSize + 2)),
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelLeftMargin + ((pixelCtlWidth - pixelLeftMargin - pixelRightMargin) / 2)),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + (int)pixelFullBleedHeightSize - 2)));
                }
            }
            // ptAdd1 to ptAdd4 are the trim-area corners (top-left, bottom-left, top-right,
            // bottom-right) used for full-bleed marks; pt1 to pt4 are those corners pushed outward
            // by the cut-mark offsets for the other case.
            System.Drawing.Point ptAdd1, ptAdd2, ptAdd3, ptAdd4, pt1, pt2, pt3, pt4;
            ptAdd1 = new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                (int)(pixelCtlLeft + pixelTopMargin));
            ptAdd2 = new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin));
            ptAdd3 = new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                (int)(pixelCtlLeft + pixelTopMargin));
            ptAdd4 = new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin));
            pt1 = new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos));
            pt2 = new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos));
            pt3 = new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos));
            pt4 = new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos));
            // Each enabled corner draws four arms from one anchor point, two vertical and two
            // horizontal, forming a cross whose arm lengths come from the four dimension values.
            if (m_fullBleed)
            {
                // With full bleed the crosses sit exactly on the trim corners and the position
                // offsets are not used.
                if (ShowTopLeft)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical,
                        ptAdd1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal,
                        ptAdd1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftDim),
                            (int)(pixelCtlLeft + pixelTopMargin)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                            (int)(pixelCtlLeft + pixelTopMargin + pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin + pixelRightDim),
                            (int)(pixelCtlLeft + pixelTopMargin)));
                }
                if (ShowBottomLeft)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin - pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin + pixelRightDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin)));
                }
                if (ShowTopRight)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelLeftDim),
                            (int)(pixelCtlLeft + pixelTopMargin)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                            (int)(pixelCtlLeft + pixelTopMargin + pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin - pixelRightDim),
                            (int)(pixelCtlLeft + pixelTopMargin)));
                }
                if (ShowBottomRight)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelLeftDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, ptAdd4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin - pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, ptAdd4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin - pixelRightDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin)));
                }
            }
            else
            {
                // Without full bleed the crosses sit at pt1 to pt4, outside the trim area by the
                // position offsets.
                if (ShowTopLeft)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos - pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos - pixelLeftDim),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos + pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt1,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos + pixelRightDim),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos)));
                }
                if (ShowBottomLeft)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos + pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos - pixelLeftDim),
                            (int)(pixelCtlLeft + pixelCtlHeight- pixelBottomMargin + pixelBottomPos)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos - pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt2,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelLeftMargin - pixelLeftPos + pixelRightDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos)));
                }
                if (ShowTopRight)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos - pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt3,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos + pixelLeftDim),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt3,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos + pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt3,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos - pixelRightDim),
                            (int)(pixelCtlLeft + pixelTopMargin - pixelTopPos)));
                }
                if (ShowBottomRight)
                {
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos + pixelTopDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt4,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos + pixelLeftDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos)));
                    e.Graphics.DrawLine(m_drawCutMarksVertical, pt4,
                        new System.Drawing.Point((int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos - pixelBottomDim)));
                    e.Graphics.DrawLine(m_drawCutMarksHorizontal, pt4,
                        new System.Drawing.Point(
                            (int)(pixelCtlTop + pixelCtlWidth - pixelRightMargin + pixelRightPos - pixelRightDim),
                            (int)(pixelCtlLeft + pixelCtlHeight - pixelBottomMargin + pixelBottomPos)));
                }
            }
            // These are only start values: DrawMarginTextPreview sets both from the alignment and
            // leaves them at zero only for an alignment it does not handle.
            double pixelHorizontalDir = 0; double pixelVerticalDir = 0;
            // Draw margin text if required
            if (m_marginPrint && m_textOutput != "")
            {
                // Reached only when margin printing is on and the margin text is not empty.
                string _textOut = m_textOutput;
                // A fixed 6-point Arial font is used for every strip and disposed once all strips
                // are drawn.
                var _font = new System.Drawing.Font("Arial", (float)6);
                // A saddle-stitch sheet holds two pages side by side, so the text is drawn once
                // per page.
                if (SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
                {
                    if (locType == TelbeLia.Objects.AnchorTypes.Left || locType == TelbeLia.Objects.AnchorTypes.Right)
                    {
                        // A side anchor puts the text on both outer edges of the sheet, Left and
                        // Right, whichever side was chosen.
                        DrawMarginTextPreview(e.Graphics, TelbeLia.Objects.AnchorTypes.Left, m_alignType, _font, _textOut, pixelCtlLeft, pixelCtlTop, pixelCtlWidth, pixelCtlHeight, pixelHorizontalDir, pixelVerticalDir);
                        DrawMarginTextPreview(e.Graphics, TelbeLia.Objects.AnchorTypes.Right, m_alignType, _font, _textOut, pixelCtlLeft, pixelCtlTop, pixelCtlWidth, pixelCtlHeight, pixelHorizontalDir, pixelVerticalDir);
                    }
                    else if (locType == TelbeLia.Objects.AnchorTypes.Top || locType == TelbeLia.Objects.AnchorTypes.Bottom)
                    {
                        // A top or bottom anchor splits the width in half and draws the same text
                        // in each half; the second call moves the horizontal start on by half the
                        // width.
                        DrawMarginTextPreview(e.Graphics, locType, m_alignType, _font, _textOut, pixelCtlLeft, pixelCtlTop, pixelCtlWidth / 2, pixelCtlHeight, pixelHorizontalDir, pixelVerticalDir);
                        DrawMarginTextPreview(e.Graphics, locType, m_alignType, _font, _textOut, pixelCtlLeft, pixelCtlTop + pixelCtlWidth / 2, pixelCtlWidth / 2, pixelCtlHeight, pixelHorizontalDir, pixelVerticalDir);
                    }
                }
                else
                {
                    // Every other product gets a single strip at the mirrored anchor.
                    DrawMarginTextPreview(e.Graphics, locType, m_alignType, _font, _textOut, pixelCtlLeft, pixelCtlTop, pixelCtlWidth, pixelCtlHeight, pixelHorizontalDir, pixelVerticalDir);
                }
                _font.Dispose();
            }
        }

        /// <summary>
        /// The DrawMarginTextPreview
        /// </summary>
        /// <param name="graphics">The graphics<see cref="System.Drawing.Graphics"/></param>
        /// <param name="locType">The locType<see cref="TelbeLia.Objects.AnchorTypes"/></param>
        /// <param name="alignType">The alignType<see cref="TelbeLia.Objects.TextAlignTypes"/></param>
        /// <param name="font">The font<see cref="System.Drawing.Font"/></param>
        /// <param name="textOutput">The textOutput<see cref="string"/></param>
        /// <param name="pixelTop">The pixelTop<see cref="double"/></param>
        /// <param name="pixelLeft">The pixelLeft<see cref="double"/></param>
        /// <param name="pixelWidth">The pixelWidth<see cref="double"/></param>
        /// <param name="pixelHeight">The pixelHeight<see cref="double"/></param>
        /// <param name="pixelHorizontalDir">The pixelHorizontalDir<see cref="double"/></param>
        /// <param name="pixelVerticalDir">The pixelVerticalDir<see cref="double"/></param>
        private void DrawMarginTextPreview(
            System.Drawing.Graphics graphics,
            TelbeLia.Objects.AnchorTypes locType,
            TelbeLia.Objects.TextAlignTypes alignType,
            System.Drawing.Font font,
            string textOutput,
            double pixelTop,
            double pixelLeft,
            double pixelWidth,
            double pixelHeight,
            double pixelHorizontalDir,
            double pixelVerticalDir)
        {
            // Get the size of the text
            System.Drawing.SizeF sizeText = graphics.MeasureString(textOutput, font);
            // Draws one strip of margin text inside the box given by pixelTop (vertical offset),
            // pixelLeft (horizontal offset), pixelWidth and pixelHeight. Side anchors draw the
            // text turned 270 degrees so it reads upward along the edge, which is why the room
            // available for them is the box height rather than its width.
            double spaceX = locType == TelbeLia.Objects.AnchorTypes.Top || locType == TelbeLia.Objects.AnchorTypes.Bottom ? pixelWidth : pixelHeight;
            // Drops one trailing character per pass and measures again until the text fits the
            // available length.
            while (sizeText.Width > spaceX)
            {
                textOutput = textOutput.Substring(0, textOutput.Length - 1);
                sizeText = graphics.MeasureString(textOutput, font);
            }
            // Calculate the horizontal and vertical direction
            if (alignType == TelbeLia.Objects.TextAlignTypes.Left)
            {
                // For rotated side text the vertical value is where the text starts; left
                // alignment starts it at the bottom of the box, because 270-degree text runs
                // upward from there.
                pixelHorizontalDir = (int)pixelLeft;
                pixelVerticalDir = (int)(pixelTop + pixelHeight);
            }
            if (alignType == TelbeLia.Objects.TextAlignTypes.Center)
            {
                // Centring leaves equal room on both sides; for rotated text, with a box 100 high
                // and text 40 long the start is pixelTop + 30 + 40 = pixelTop + 70, so the text
                // runs up to pixelTop + 30.
                pixelHorizontalDir = (int)(pixelLeft + (pixelWidth - sizeText.Width) / 2);
                pixelVerticalDir = (int)(pixelTop + (pixelHeight - sizeText.Width) / 2 + sizeText.Width);
            }
            if (alignType == TelbeLia.Objects.TextAlignTypes.Right)
            {
                // Right alignment ends horizontal text at the right edge and starts rotated text
                // one text length below the top, so it ends at the top.
                pixelHorizontalDir = (int)(pixelLeft + pixelWidth - sizeText.Width);
                pixelVerticalDir = (int)(pixelTop + sizeText.Width);
            }
            // Display one type of text
            if (locType == TelbeLia.Objects.AnchorTypes.Top)
                graphics.DrawString(textOutput, font, (System.Drawing.Brush)m_textBrush, new System.Drawing.Point((int)pixelHorizontalDir, (int)pixelTop));
            else if (locType == TelbeLia.Objects.AnchorTypes.Bottom)
                graphics.DrawString(textOutput, font, (System.Drawing.Brush)m_textBrush, new System.Drawing.Point((int)pixelHorizontalDir, (int)(pixelTop + pixelHeight - sizeText.Height)));
            else
                if (locType == TelbeLia.Objects.AnchorTypes.Left)
            {
                // The rotation is centred on the draw point itself, so the text pivots about its
                // own start and runs upward from it; the previous transform is saved and put back
                // so later drawing is not rotated.
                System.Drawing.Drawing2D.Matrix temp, tempSwitch;
                temp = graphics.Transform;
                tempSwitch = new System.Drawing.Drawing2D.Matrix();
                tempSwitch.RotateAt(270, new System.Drawing.PointF((int)pixelLeft, (int)pixelVerticalDir), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                graphics.Transform = tempSwitch;
                graphics.DrawString(textOutput, font, (System.Drawing.Brush)m_textBrush, new System.Drawing.Point((int)pixelLeft, (int)pixelVerticalDir));
                graphics.Transform = temp;
                tempSwitch.Dispose();
                temp.Dispose();
            }
            else if (locType == TelbeLia.Objects.AnchorTypes.Right)
            {
                System.Drawing.Drawing2D.Matrix temp, tempSwitch;
                temp = graphics.Transform;
                tempSwitch = new System.Drawing.Drawing2D.Matrix();
                // On the right edge the draw point moves in by the text height, because after the
                // 270-degree turn the text's height extends to the right of that point.
                tempSwitch.RotateAt(270, new System.Drawing.PointF((int)(pixelLeft + pixelWidth - sizeText.Height), (int)pixelVerticalDir), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                graphics.Transform = tempSwitch;
                graphics.DrawString(textOutput, font, (System.Drawing.Brush)m_textBrush, new System.Drawing.Point((int)(pixelLeft + pixelWidth - sizeText.Height), (int)pixelVerticalDir));
                graphics.Transform = temp;
                tempSwitch.Dispose();
                temp.Dispose();
            }
        }
        /// <summary>
        /// The CutToHalfYN_CheckedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
        private void CutToHalfYN_CheckedChanged(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// The CutToHalfChanged
        /// </summary>
        private void CutToHalfChanged()
        {
            // Change the Width and Height to 0
            m_albumData.Width = 0;
            // Sets the album's size, page size and margins to zero, turns page and cover margin
            // printing off, and replaces margin text and cut marks with new objects.
            m_albumData.Height = 0;
            // Change the pages page width and height to 0
            m_albumData.PrintData.PageHeight = 0;
            m_albumData.PrintData.PageWidth = 0;
            // Change the pages margins to 0
            m_albumData.PrintData.LeftMargin = 0;
            m_albumData.PrintData.RightMargin = 0;
            m_albumData.PrintData.TopMargin = 0;
            m_albumData.PrintData.BottomMargin = 0;
            // Change the pages margins to no print for text or cover
            m_albumData.PrintData.MarginPrint = false;
            m_albumData.PrintData.CoverMarginPrint = false;
            // Clear the album margin text and cut marks to nothing
            m_albumData.AlbumMarginText = new TelbeLia.Objects.AlbumMarginText();
            m_albumData.CutMarks = new TelbeLia.Objects.AlbumCutMarks();
            // The form keeps its own copies of these values for PaintPreview, so they are zeroed
            // as well; otherwise the previews would still show the old layout.
            m_leftMargin = 0;
            m_rightMargin = 0;
            m_topMargin = 0;
            m_bottomMargin = 0;
            m_fullBleed = false;
            m_showTopLeft = false;
            m_showTopRight = false;
            m_showBottomLeft = false;
            m_showBottomRight = false;
            m_leftDim = 0;
            m_rightDim = 0;
            m_topDim = 0;
            m_bottomDim = 0;
            m_leftPos = 0;
            m_rightPos = 0;
            m_topPos = 0;
            m_bottomPos = 0;
            m_fullBleedSize = 0;
            // Update the page size fields
            printPageSize.Text = 0.0.ToString("0.000");
            // "0.000" is formatted with the current culture's decimal separator.
            editPageSizeH.Text = 0.0.ToString("0.000");
            editPageSizeW.Text = 0.0.ToString("0.000");
            // Refresh the preview display
            previewLeftCtl.Refresh();
            // Refresh repaints the previews at once, so each Paint handler runs against the
            // cleared values.
            previewRightCtl.Refresh();
            previewCtl.Refresh();
        }

        /// <summary>
        /// The CheckNumeric
        /// </summary>
        /// <param name="field">The field<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool CheckNumeric(string field)
        {
            double val = 0;
            try
            {
                val = System.Convert.ToDouble(field);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The CheckNumericInt
        /// </summary>
        /// <param name="field">The field<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool CheckNumericInt(string field)
        {
            // The same test for Int32: "1.5" and values outside the Int32 range both throw and
            // return false, and a null string again converts to 0 and passes.
            int val = 0;
            try
            {
                val = System.Convert.ToInt32(field);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The strechYNCtl_CheckedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void strechYNCtl_CheckedChanged(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // The sample image appears only while creating from a template is checked; otherwise
            // the picture is cleared and nothing else happens.
            if (!createTemplateFromYNCtl.Checked)
            {
                previewStretchPic.Image = null;
                return;
            }
            // A null sender means a direct call from EnableTSOptions, which skips the radio-button
            // test below.
            if (sender != null)
            {
                System.Windows.Forms.RadioButton rb = (System.Windows.Forms.RadioButton)sender;
                // A radio button raises CheckedChanged both when it is cleared and when it is set,
                // so only the newly checked button goes on, and the image loads once per change.
                if (!rb.Checked) return;
            }
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string pictureName = "";
           
            // Each of the three stretch modes maps to its own embedded image; when none is checked
            // the name stays empty and the picture is cleared.
            if (strechYNCtl.Checked == true) pictureName = "new_ts_stretch.jpg";
            else if (placePictureInTheMiddleYNCtl.Checked == true) pictureName = "new_ts_middle.jpg";
            else if (keepProportionsSameYNCtl.Checked == true) pictureName = "new_ts_proportion.jpg";
            if (pictureName == "")
            {
                previewStretchPic.Image = null;
                return;
            }
            // Manifest resource names join the assembly's default namespace, the folder and the
            // file name with dots.
            string imagePath = "AlbumMaker.Resources." + pictureName;
            System.IO.Stream myStream = myAssembly.GetManifestResourceStream(imagePath);
            try
            {
                // The old image is disposed only after the new one is assigned, so the control
                // never holds a disposed bitmap; if the resource is missing or unreadable the
                // exception is swallowed and the previous image stays.
                System.Drawing.Image oldImage = previewStretchPic.Image;
                previewStretchPic.Image = new System.Drawing.Bitmap(myStream);
                if (oldImage != null) oldImage.Dispose();
            }
            catch
            {

            }


        }

        /// <summary>
        /// The newTemplateYNCtl_CheckedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void newTemplateYNCtl_CheckedChanged(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Each template-source radio button refreshes the same dependent controls.
            EnableTSOptions();
        }
        /// <summary>
        /// The linkToExistingTemplateYN_CheckedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void linkToExistingTemplateYN_CheckedChanged(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            EnableTSOptions();
        }

        /// <summary>
        /// The createTemplateFromYN_CheckedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void createTemplateFromYN_CheckedChanged(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            EnableTSOptions();
        }
        /// <summary>
        /// The EnableTSOptions
        /// </summary>
        private void EnableTSOptions()
        {
            // The template-selection controls are usable only while creating from a template; the
            // last call passes null so the stretch preview is rebuilt without the radio-button
            // test.
            OnlyProportionalTemplatesYN.Enabled = createTemplateFromYNCtl.Checked;
            selectTemplateFrom.Enabled = createTemplateFromYNCtl.Checked;
            templateStretchGrp.Enabled = createTemplateFromYNCtl.Checked;
            strechYNCtl_CheckedChanged(null, null);
        }

        /// <summary>
        /// The groupBox5_Enter
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void groupBox5_Enter(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {

        }
        /// <summary>
        /// The coverSafeAreaBtn_Click
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void coverSafeAreaBtn_Click(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Opens the safe-area dialog modally with the last argument true, where
            // innerSafeAreaBtn_Click passes false; a form shown with ShowDialog is not disposed
            // when it closes, so it is disposed here.
            CoverSafeAreaDlg safeAreaDlg = new CoverSafeAreaDlg(this, m_commonData, m_albumData, true);
            safeAreaDlg.ShowDialog(this);
            safeAreaDlg.Dispose();
        }

        /// <summary>
        /// The leftCoverPreviewCtl_Paint
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.Windows.Forms.PaintEventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void leftCoverPreviewCtl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Copies m_albumData into a new AlbumTypeData and halves the copy's printed cover
            // width and cover width, so the preview shows one half of the cover; left=true puts
            // the margin strip on the left edge.
            TelbeLia.Objects.AlbumTypeData leftData = new TelbeLia.Objects.AlbumTypeData();
            leftData.Copy(m_albumData);
            leftData.PrintedCoverSizeX /= 2;
            leftData.PrintData.CoverWidth /= 2;
            CoverPreviewPaint(leftCoverPreviewCtl, e.Graphics, leftData, true);
        }

        /// <summary>
        /// The rightCoverPreviewCtl_Paint
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.Windows.Forms.PaintEventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void rightCoverPreviewCtl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Uses the same halving as the left preview, but passes left=false so the margin strip
            // and margin text move to the right edge.
            TelbeLia.Objects.AlbumTypeData leftData = new TelbeLia.Objects.AlbumTypeData();
            leftData.Copy(m_albumData);
            leftData.PrintedCoverSizeX /= 2;
            leftData.PrintData.CoverWidth /= 2;
            CoverPreviewPaint(rightCoverPreviewCtl, e.Graphics, leftData, false);
        }

        /// <summary>
        /// The doubleCoverPreviewCtl_Paint
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.Windows.Forms.PaintEventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void doubleCoverPreviewCtl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // The double preview passes the full-width data with the margin strip on the left.
            CoverPreviewPaint(doubleCoverPreviewCtl, e.Graphics, m_albumData, true);
        }

        /// <summary>
        /// The CoverPreviewPaint
        /// </summary>
        /// <param name="control">The control<see cref="System.Windows.Forms.PictureBox"/></param>
        /// <param name="g">The g<see cref="System.Drawing.Graphics"/></param>
        /// <param name="albumType">The albumType<see cref="TelbeLia.Objects.AlbumTypeData"/></param>
        /// <param name="left">The left<see cref="bool"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void CoverPreviewPaint(System.Windows.Forms.PictureBox control, System.Drawing.Graphics g, TelbeLia.Objects.AlbumTypeData albumType, bool left)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // A zero cover height or width would divide by zero in the scaling below, so nothing
            // is painted.
            if (albumType.PrintData.CoverHeight == 0 || albumType.PrintData.CoverWidth == 0) return;
            double height = albumType.PrintData.CoverHeight;
            double width = albumType.PrintData.CoverWidth;
            double printWidth = albumType.PrintedCoverSizeX;
            int Width = control.Width;
            // The cover is scaled to the control's width first, rounding with + .5, and refitted
            // to the height if that is too tall; a 20 x 10 cover in a 200 x 100 control gives 0.5
            // * 200 + .5 = 100.5, truncated to 100, which fits.
            int Height = (int)(((height / width) * Width) + .5);
            if (Height > control.Height)
            {
                Height = control.Height;
                Width = (int)(((width / height) * Height) + .5);
            }
            // Centres the scaled cover inside the control.
            int TopPos = (control.Height - Height) / 2;
            int LeftPos = (control.Width - Width) / 2;

            // Initialize Dot Matrix Penalty To Cover Left Margin
            int DotMatrixPenaltyTop = TopPos;
            int DotMatrixPenaltyLeft = LeftPos;
            // The strip width is the cover left margin's share of the cover width; in the example
            // a margin of 1 gives 1 / 20 * 200 + .5 = 10 px.
            int DotMatrixPenaltyWidth = (int)(albumType.PrintData.CoverLeftMargin / width * Width + .5);
            int DotMatrixPenaltyHeight = Height;

            // The spine only takes space on a dynamic wrap cover
            double splineWidth = albumType.PrintData.MinSplineWidth;
            // The spine width counts only for a dynamic wrap cover and is zero for every other
            // cover type.
            if (GetSelectedPrintableCover() != TelbeLia.Objects.EditableCoverTypes.DynamicWrapCover)
                splineWidth = 0;

            // Initialize cover area
            int CoverAreaTop = TopPos;
            int CoverAreaLeft = DotMatrixPenaltyLeft + DotMatrixPenaltyWidth;
            // The cover area spans the printed width plus any spine; with a printed width of 18
            // and no spine that is 18 / 20 * 200 + .5 = 180 px, running from x = 10 to 190 after
            // the 10 px strip.
            int CoverAreaWidth = (int)((printWidth + splineWidth) / width * Width + .5);
            int CoverAreaHeight = Height;
            // For the right half the order flips: the cover area starts at the left edge and the
            // margin strip follows it.
            if (left == false)
            {
                CoverAreaLeft = LeftPos;
                DotMatrixPenaltyLeft = LeftPos + CoverAreaWidth;
            }
            int DynamicWrapTop = TopPos;
            // The spine rectangle is centred in the cover area; its width is rounded once, and
            // half of it is taken from the area's midpoint.
            int DynamicWrapLeft = CoverAreaLeft + (CoverAreaWidth / 2) - ((int)(splineWidth / width * Width + .5) / 2);
            int DynamicWrapWidth = (int)(splineWidth / width * Width + .5);
            int DynamicWrapHeight = Height;

            // Paint order matters: the gray background, then the white margin strip when the
            // margin is positive, then the blue cover area with its gray outline, each layer
            // covering the one before; the -1 sizes keep the fills inside the border drawn last.
            g.FillRectangle(m_grayBrush, LeftPos, TopPos, Width - 1, Height - 1);
            if (albumType.PrintData.CoverLeftMargin > 0)
                g.FillRectangle(m_whiteBrush, DotMatrixPenaltyLeft, DotMatrixPenaltyTop, DotMatrixPenaltyWidth - 1, DotMatrixPenaltyHeight - 1);
#pragma warning disable S3358 // Ternary operators should not be nested
            g.FillRectangle(m_blueBrush, CoverAreaLeft, CoverAreaTop, CoverAreaWidth - 1, CoverAreaHeight - 1);
#pragma warning restore S3358 // Ternary operators should not be nested
            g.DrawRectangle(m_grayPen, CoverAreaLeft, CoverAreaTop, CoverAreaWidth - 1, CoverAreaHeight - 1);

            // The spine is outlined only for a dynamic wrap cover, matching the width reserved for
            // it above.
            if (GetSelectedPrintableCover() == TelbeLia.Objects.EditableCoverTypes.DynamicWrapCover)
                g.DrawRectangle(m_grayPen, DynamicWrapLeft, DynamicWrapTop, DynamicWrapWidth - 1, DynamicWrapHeight - 1);

            // Cover margin text is switched by m_coverMarginPrint but uses the same text as the
            // pages, in a fixed 6-point font.
            if (m_coverMarginPrint)
            {
                string string1 = m_textOutput;
                System.Drawing.Font printFont = new System.Drawing.Font("Arial", (float)6);
                System.Drawing.SizeF printTextSize = g.MeasureString(string1, printFont);
                // The text starts at the margin strip; on the right half it sits one text height
                // in from the right edge, because the rotated text's height extends to the right
                // of its start point.
                int First = DotMatrixPenaltyLeft;
                // Change to the right side if on the right page
                if (left == false)
                    First = LeftPos + Width - 1 - (int)printTextSize.Height;
                // A start that would fall left of the control, when the text height exceeds the
                // right-edge position, is clamped to 0.
                if (First < 0) First = 0;
                System.Drawing.Drawing2D.Matrix temp, tempSwitch;
                temp = g.Transform;
                tempSwitch = new System.Drawing.Drawing2D.Matrix();
                // Turning 270 degrees about the draw point makes the text read upward; the y value
                // places its start so the text is centred vertically on the cover, as centre
                // alignment does in DrawMarginTextPreview.
                tempSwitch.RotateAt(270, new System.Drawing.PointF(First, (int)(DotMatrixPenaltyTop + ((DotMatrixPenaltyHeight - printTextSize.Width) / 2) + printTextSize.Width)), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                g.Transform = tempSwitch;
                g.DrawString(string1, printFont, m_textBrush, new System.Drawing.Point(First, (int)(DotMatrixPenaltyTop + ((DotMatrixPenaltyHeight - printTextSize.Width) / 2) + printTextSize.Width)));
                // The saved transform is restored before the matrices and font are disposed, so
                // the border lines below are drawn unrotated.
                g.Transform = temp;
                tempSwitch.Dispose();
                temp.Dispose();
                printFont.Dispose();
            }
            // The border is drawn last so it stays visible above all fills and text.
            g.DrawLine(m_drawLineHorizontal, new System.Drawing.Point(LeftPos, TopPos), new System.Drawing.Point(LeftPos + Width - 1, TopPos));
            g.DrawLine(m_drawLineHorizontal, new System.Drawing.Point(LeftPos, TopPos + Height - 1), new System.Drawing.Point(LeftPos + Width - 1, TopPos + Height - 1));
            g.DrawLine(m_drawLineVertical, new System.Drawing.Point(LeftPos, TopPos), new System.Drawing.Point(LeftPos, TopPos + Height - 1));
            g.DrawLine(m_drawLineVertical, new System.Drawing.Point(LeftPos + Width - 1, TopPos), new System.Drawing.Point(LeftPos + Width - 1, TopPos + Height - 1));

        }

        /// <summary>
        /// The innerSafeAreaBtn_Click
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void innerSafeAreaBtn_Click(object sender, System.EventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Same as the cover safe-area button, but passes false as the last argument.
            CoverSafeAreaDlg safeAreaDlg = new CoverSafeAreaDlg(this, m_commonData, m_albumData, false);
            safeAreaDlg.ShowDialog(this);
            safeAreaDlg.Dispose();
        }

        /// <summary>
        /// The albumNameCtl_KeyPress
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.Windows.Forms.KeyPressEventArgs"/></param>
#pragma warning disable S1172 // Unused method parameters should be removed
        private void albumNameCtl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // The assignment inside the condition sets Handled for every key: control keys such as
            // Backspace get false and always pass, and any other character is blocked only when
            // IsInvalidChar returns true; Handled set to true keeps the character out of the text
            // box.
            if ((e.Handled = !char.IsControl(e.KeyChar)))
                e.Handled = AlbumMaker.Utils.GeneralUtils.IsInvalidChar(e.KeyChar);
        }

        /// <summary>
        /// The BuildDictionary
        /// </summary>
        /// <returns>The <see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></returns>
        private TelbeLia.Utilities.ListEditDlg.StringDictionary BuildDictionary()
        {
            // Key and value both start as the method's name; later the key identifies the original
            // entry and the value carries any edit made in the dialog.
            TelbeLia.Utilities.ListEditDlg.StringDictionary dictionary = new TelbeLia.Utilities.ListEditDlg.StringDictionary();
            foreach (TelbeLia.Objects.AlbumFinishingData data in m_albumData.FinishingMethods)
            {
                dictionary.Add(data.Name, data.Name);
            }
            return dictionary;
        }

        /// <summary>
        /// The SyncToDictionary_Remove
        /// </summary>
        /// <param name="dictonary">The dictonary<see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></param>
        /// <returns>The <see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></returns>
        protected TelbeLia.Utilities.ListEditDlg.StringDictionary SyncToDictionary_Remove(
            TelbeLia.Utilities.ListEditDlg.StringDictionary dictonary)
        {
            // Deletes from m_albumData.FinishingMethods every method whose name matches, ignoring
            // case, a key that the dictionary marks as deleted, and returns a new dictionary
            // holding only the other entries, so the later steps never see deleted keys.
            TelbeLia.Utilities.ListEditDlg.StringDictionary ret = new TelbeLia.Utilities.ListEditDlg.StringDictionary();
            System.Collections.DictionaryEntry entry;
            System.Collections.IEnumerator enu = dictonary.GetEnumerator();
            // Matches are collected first and removed after the loop, so FinishingMethods is not
            // changed while foreach is enumerating it.
            System.Collections.Generic.List<TelbeLia.Objects.AlbumFinishingData> toRemove
                = new System.Collections.Generic.List<TelbeLia.Objects.AlbumFinishingData>();

            while (enu.MoveNext())
            {
                if (enu.Current != null)
                {
                    entry = (System.Collections.DictionaryEntry)enu.Current;
                    if (dictonary.KeyMarkedAsDeleted((string)entry.Key))
                    {
                        #region Remove

                        try
                        {
                            // remove the entry from the album data
                            // where the key is the same it was received
                            string key = (string)entry.Key;
                            foreach (TelbeLia.Objects.AlbumFinishingData data in m_albumData.FinishingMethods)
                            {
                                // The comparison ignores case under the invariant culture, so
                                // "Gloss" and "gloss" match, and every matching method is
                                // collected, not just the first.
                                if (string.Compare(data.Name, key, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                                {
                                    toRemove.Add(data);
                                }
                            }
                        }
                        catch (System.Exception exc)
                        {
                            System.Diagnostics.Debug.WriteLine(exc.ToString());
                        }
                        #endregion // Remove
                    }
                    else
                    {
                        // Entries not marked as deleted are passed on unchanged to the next step.
                        ret.Add((string)entry.Key, (string)entry.Value);
                    }
                }
            }
            // do the actual remove in the album data methods
            foreach (var remove in toRemove)
            {
                // The Contains test skips an item that is already gone; one item can be collected
                // twice when two deleted keys both match it ignoring case.
                if (m_albumData.FinishingMethods.Contains(remove))
                {
                    m_albumData.FinishingMethods.Remove(remove);
                }
            }
            return ret;
        }

        /// <summary>
        /// The SyncToDictionary_Add
        /// </summary>
        /// <param name="dictonary">The dictonary<see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></param>
        /// <returns>The <see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></returns>
        protected TelbeLia.Utilities.ListEditDlg.StringDictionary SyncToDictionary_Add(
            TelbeLia.Utilities.ListEditDlg.StringDictionary dictonary)
        {
            // Appends a new AlbumFinishingData for each entry the dictionary marks as new and
            // leaves existing methods untouched; the dictionary it returns stays empty.
            TelbeLia.Utilities.ListEditDlg.StringDictionary ret = new TelbeLia.Utilities.ListEditDlg.StringDictionary();
            System.Collections.DictionaryEntry entry;
            System.Collections.IEnumerator enu = dictonary.GetEnumerator();
            TelbeLia.Objects.AlbumFinishingData albumBoundingData = null;
            while (enu.MoveNext())
            {
                if (enu.Current != null)
                {
                    entry = (System.Collections.DictionaryEntry)enu.Current;

                    if (dictonary.KeyMarkedAsNew((string)entry.Key))
                    {
                        albumBoundingData = new TelbeLia.Objects.AlbumFinishingData();
                        // The value, not the key, becomes the name, so the text as entered in the
                        // dialog is kept.
                        albumBoundingData.Name = (string)entry.Value;
                        m_albumData.FinishingMethods.Add(albumBoundingData);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The SyncToDictionary_Edit
        /// </summary>
        /// <param name="dictonary">The dictonary<see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></param>
        /// <returns>The <see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></returns>
        protected TelbeLia.Utilities.ListEditDlg.StringDictionary SyncToDictionary_Edit(
            TelbeLia.Utilities.ListEditDlg.StringDictionary dictonary)
        {
            // For each entry that is neither new nor deleted, renames every finishing method whose
            // name matches the key, ignoring case, to the entry's value; entries marked new or
            // deleted are copied into the returned dictionary instead.
            TelbeLia.Utilities.ListEditDlg.StringDictionary ret = new TelbeLia.Utilities.ListEditDlg.StringDictionary();
            System.Collections.DictionaryEntry entry;
            System.Collections.IEnumerator enu = dictonary.GetEnumerator();
            while (enu.MoveNext())
            {
                if (enu.Current != null)
                {
                    entry = (System.Collections.DictionaryEntry)enu.Current;
                    if ((!dictonary.KeyMarkedAsNew((string)entry.Key)) &&
                        (!dictonary.KeyMarkedAsDeleted((string)entry.Key)))
                    {
                        #region EDIT
                        try
                        {
                            if (!dictonary.KeyMarkedAsDeleted((string)entry.Key))
                            {
                                try
                                {
                                    // rename the entry in the album data
                                    // where the key is the same is was received, 
                                    // and the value is taken from the dictionary
                                    string key = (string)entry.Key;
                                    // Renaming changes items in place, so the collection itself is
                                    // not modified while it is being enumerated.
                                    foreach (TelbeLia.Objects.AlbumFinishingData data in m_albumData.FinishingMethods)
                                    {
                                        if (string.Compare(data.Name, key, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                                        {
                                            data.Name = (string)entry.Value;
                                        }
                                    }
                                }
                                catch (System.Exception exc)
                                {
                                    // A failure is only written to the debug output, and the sync
                                    // carries on with the next entry.
                                    System.Diagnostics.Debug.WriteLine(exc.ToString());
                                }
                            }
                            else
                            {
                                ret.Add((string)entry.Key, (string)entry.Value);
                            }
                        }
                        catch (System.Exception exc)
                        {
                            System.Diagnostics.Debug.WriteLine(exc.ToString());
                        }
                        #endregion // EDIT
                    }
                    else
                    {
                        ret.Add((string)entry.Key, (string)entry.Value);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The SyncToDictionary
        /// </summary>
        /// <param name="dictonary">The dictonary<see cref="TelbeLia.Utilities.ListEditDlg.StringDictionary"/></param>
        public void SyncToDictionary(
            TelbeLia.Utilities.ListEditDlg.StringDictionary dictonary)
        {
            // Runs Remove, then Edit, then Add, each taking the previous step's output; removing
            // first stops a deleted name from being matched by a rename, and adding last keeps new
            // methods out of the rename pass. The final dictionary is discarded, since the changes
            // are made directly in m_albumData.
            SyncToDictionary_Add(
                SyncToDictionary_Edit(
                    SyncToDictionary_Remove(dictonary)));
        }

        /// <summary>
        /// The btnEditFinishing_Click
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
        private void btnEditFinishing_Click(object sender, System.EventArgs e)
        {
            // Opens the list editor filled with the current finishing names and the form's icon;
            // only OK writes the changes back to m_albumData, any other result leaves them as they
            // were, and the dialog is disposed once it closes.
            TelbeLia.Utilities.ListEditDlg dialog = new TelbeLia.Utilities.ListEditDlg();
            dialog.Text = this.btnEditFinishing.Text;
            dialog.Icon = this.Icon;
            dialog.Dictionary = BuildDictionary();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SyncToDictionary(dialog.Dictionary);
            }
            dialog.Dispose();
        }
    }
}
