/*
 * Paints a schematic layout preview into a control from its PaintEventArgs. PreviewPaint clears
 * the client area to white and optionally reserves and labels a margin. It then asks GetDrawItems
 * for the labelled panels of the chosen MultiPratBgLayout and draws each one through
 * DrawRectangel. GetDrawItems cuts the preview area into five side-by-side columns of fixed
 * relative width and joins neighbouring columns into panels according to the layout. The pens,
 * brushes and ratios are static and shared by every call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// There are 5 items that can be painted.
    /// </summary>
    public class MultiPratBgPreviewPainter
    {
        #region Private static data

        /// <summary>
        /// Base colour: panels are filled with a very light tint of it and outlined in a darker
        /// shade, and captions use that same darker colour.
        /// </summary>
        private static Color m_color = Color.FromArgb(179, 203, 229);
        private static Pen m_pen = new Pen(m_color, 1f);
        private static Pen m_penDark = new Pen(ControlPaint.Dark(m_color), 1f);
        private static Brush m_brush = new SolidBrush(ControlPaint.LightLight(m_color));
        private static Brush m_brushDark = new SolidBrush(m_penDark.Color);
        /// <summary>
        /// Relative widths of the five columns from left to right. They sum to 1.0, so the columns
        /// span the preview width apart from truncation losses.
        /// </summary>
        private static double m_leftLeftRelativeWidth = 0.1;
        private static double m_leftRelativeWidth = 0.35;
        private static double m_centerRelativeWidth = 0.1;
        private static double m_rightRelativeWidth = 0.35;
        private static double m_rightRightRelativeWidth = 0.1;

        #endregion

        #region Draw related functions

        /// <summary>
        /// Draw a rectangle.
        /// </summary>
        /// <param name="graphics">graphics object.</param>
        /// <param name="rectangle">Rectangle coordinate.</param>
        /// <param name="text">Rectangle caption text.</param>
        /// <param name="font">Rectangle caption text font.</param>
        /// <param name="vertical">Draw text by vertical.</param>
        private static void DrawRectangel(Graphics graphics, Rectangle rectangle, string text, Font font, bool vertical)
        {
            // Skips empty or non-positive rectangles, which GetDrawItems produces when a column is
            // no wider than twice the spacing.
            if (!rectangle.IsEmpty && rectangle.Width > 0 && rectangle.Height > 0)
            {
                graphics.FillRectangle(m_brush, rectangle);
                // The outline is shortened by the pen width because DrawRectangle covers Width + 1
                // pixels. A 50 by 20 panel with a 1-pixel pen is outlined as 49 by 19, so its
                // right and bottom edges stay inside the filled area.
                graphics.DrawRectangle(m_penDark, rectangle.X, rectangle.Y, Math.Max(rectangle.Width - m_penDark.Width, 0), Math.Max(rectangle.Height - m_penDark.Width, 0));

                // Captions are centred both ways in the panel. The vertical flag turns the text
                // for the narrow folding and spine panels.
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                if (vertical)
                {
                    format.FormatFlags |= StringFormatFlags.DirectionVertical;
                }

                graphics.DrawString(text, font, m_brushDark, rectangle, format);
                format.Dispose();
            }
        }

        /// <summary>
        /// Get the draw items from MultiPrintBgFile's layout, depend on which item will be drawn.
        /// </summary>
        /// <param name="previewRectangel">The whole rectangle the drawing can covered.</param>
        /// <param name="layout">Which item will be drawn.</param>
        /// <param name="spaceX">Horizontal separate space.</param>
        /// <param name="spaceY">Vertical separate space.</param>
        /// <param name="rtl">Right to left layout.</param>
        /// <returns>Draw info.</returns>
        private static DrawItem[] GetDrawItems(Rectangle previewRectangel, MultiPratBgLayout layout,int spaceX ,int spaceY, bool rtl)
        {
            DrawItem[] items = null;

            // Columns are laid end to end, each starting at the previous one's Right, with widths
            // truncated to whole pixels. A width of 400 gives 40, 140, 40, 140 and 40. A width of
            // 397 gives 39, 138, 39, 138 and 39, leaving 4 pixels unused at the right.
            Rectangle leftLeftRectangle = new Rectangle(previewRectangel.X, previewRectangel.Y, (int)(previewRectangel.Width * m_leftLeftRelativeWidth), previewRectangel.Height);
            Rectangle leftRectangle = new Rectangle(leftLeftRectangle.Right, previewRectangel.Y, (int)(previewRectangel.Width * m_leftRelativeWidth), previewRectangel.Height);
            Rectangle centerRectangle = new Rectangle(leftRectangle.Right, previewRectangel.Y, (int)(previewRectangel.Width * m_centerRelativeWidth), previewRectangel.Height);
            Rectangle rightRectangle = new Rectangle(centerRectangle.Right, previewRectangel.Y, (int)(previewRectangel.Width * m_rightRelativeWidth), previewRectangel.Height);
            Rectangle rightRightRectangle = new Rectangle(rightRectangle.Right, previewRectangel.Y, (int)(previewRectangel.Width * m_rightRightRelativeWidth), previewRectangel.Height);

            // Every panel is inset by spaceX on the left and right and by spaceY at the top and
            // bottom, so neighbouring panels end up 2 × space apart. A layout value with no case
            // leaves items null.
            switch (layout)
            {
                case MultiPratBgLayout.Whole:
                {
                    DrawItem whole = new DrawItem();
                    whole.ItemRectangle = new Rectangle(previewRectangel.Left + spaceX, previewRectangel.Top + spaceY, previewRectangel.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    whole.ItemCaption = ApplicationTexts.Global.Text(56063); // Whole
                    whole.ItemCaptionDirectionVertical = false;
                    items = new DrawItem[]
                    {
                        whole
                    };
                }
                break;

                case MultiPratBgLayout.FoldingCoverFolding:
                {
                    DrawItem foldingLeft = new DrawItem();
                    foldingLeft.ItemRectangle = new Rectangle(leftLeftRectangle.Left + spaceX, previewRectangel.Top + spaceY, leftLeftRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    // In right-to-left mode only the caption texts of the outer panels swap; the
                    // rectangles keep their places.
                    foldingLeft.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56050 : 56051); // Left Folding
                    foldingLeft.ItemCaptionDirectionVertical = true;

                    DrawItem foldingRight = new DrawItem();
                    foldingRight.ItemRectangle = new Rectangle(rightRightRectangle.Left + spaceX, previewRectangel.Top + spaceY, rightRightRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    foldingRight.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56051 : 56050); // Right Folding
                    foldingRight.ItemCaptionDirectionVertical = true;

                    DrawItem cover = new DrawItem();
                    // The cover spans the three middle columns, 80% of the width, between the two
                    // 10% folding columns.
                    cover.ItemRectangle = new Rectangle(leftRectangle.Left + spaceX, previewRectangel.Top + spaceY, leftRectangle.Width + centerRectangle.Width + rightRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    cover.ItemCaption = ApplicationTexts.Global.Text(56052); // Cover
                    cover.ItemCaptionDirectionVertical = false;

                    items = new DrawItem[]
                    {
                        foldingLeft, cover, foldingRight
                    };
                }
                break;

                case MultiPratBgLayout.CoverSpineCover:
                {
                    DrawItem coverLeft = new DrawItem();
                    // Each cover joins an outer column with its neighbour, 45% of the width each,
                    // around the 10% spine in the middle.
                    coverLeft.ItemRectangle = new Rectangle(leftLeftRectangle.Left + spaceX, previewRectangel.Top + spaceY, leftLeftRectangle.Width + leftRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    coverLeft.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56053 : 56054); // Left Cover
                    coverLeft.ItemCaptionDirectionVertical = false;

                    DrawItem coverRight = new DrawItem();
                    coverRight.ItemRectangle = new Rectangle(rightRectangle.Left + spaceX, previewRectangel.Top + spaceY, rightRectangle.Width + rightRightRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    coverRight.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56054 : 56053); // Right Cover
                    coverRight.ItemCaptionDirectionVertical = false;

                    DrawItem spline = new DrawItem();
                    spline.ItemRectangle = new Rectangle(centerRectangle.Left + spaceX, previewRectangel.Top + spaceY, centerRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    spline.ItemCaption = ApplicationTexts.Global.Text(56055); // Spine
                    // Only the narrow spine gets vertical text; the wide covers stay horizontal.
                    spline.ItemCaptionDirectionVertical = true;

                    items = new DrawItem[]
                    {
                        coverLeft, spline, coverRight
                    };
                }
                break;

                case MultiPratBgLayout.FoldingCoverSpineCoverFolding:
                {
                    // Here each column becomes its own panel, in left-to-right order: folding,
                    // cover, spine, cover, folding.
                    DrawItem foldingLeft = new DrawItem();
                    foldingLeft.ItemRectangle = new Rectangle(leftLeftRectangle.Left + spaceX, previewRectangel.Top + spaceY, leftLeftRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    foldingLeft.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56050 : 56051); // Left Folding
                    foldingLeft.ItemCaptionDirectionVertical = true;

                    DrawItem foldigRight = new DrawItem();
                    foldigRight.ItemRectangle = new Rectangle(rightRightRectangle.Left + spaceX, previewRectangel.Top + spaceY, rightRightRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    foldigRight.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56051 : 56050); // Right Folding
                    foldigRight.ItemCaptionDirectionVertical = true;

                    DrawItem coverLeft = new DrawItem();
                    coverLeft.ItemRectangle = new Rectangle(leftRectangle.Left + spaceX, previewRectangel.Top + spaceY, leftRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    coverLeft.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56053 : 56054); // Left Cover
                    coverLeft.ItemCaptionDirectionVertical = false;

                    DrawItem coverRight = new DrawItem();
                    coverRight.ItemRectangle = new Rectangle(rightRectangle.Left + spaceX, previewRectangel.Top + spaceY, rightRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    coverRight.ItemCaption = ApplicationTexts.Global.Text(!rtl ? 56054 : 56053); // Right Cover
                    coverRight.ItemCaptionDirectionVertical = false;

                    DrawItem spline = new DrawItem();
                    spline.ItemRectangle = new Rectangle(centerRectangle.Left + spaceX, previewRectangel.Top + spaceY, centerRectangle.Width - 2 * spaceX, previewRectangel.Height - 2 * spaceY);
                    spline.ItemCaption = ApplicationTexts.Global.Text(56055); // Spine
                    spline.ItemCaptionDirectionVertical = true;

                    items = new DrawItem[]
                    {
                        foldingLeft, coverLeft, spline, coverRight, foldigRight
                    };
                }
                break;
            }

            return items;
        }
        #endregion

        #region Draw

        public static void PreviewPaint(Control control, PaintEventArgs e, MultiPratBgLayout layout, bool displayMargin, bool rtl)
        {
            // The whole client area is painted white first, so nothing from an earlier paint shows
            // through.
            e.Graphics.FillRectangle(Brushes.White, control.ClientRectangle);

            // The margin is 5% of the client width and is applied on all four sides, top and
            // bottom included. A 200-pixel-wide control gets a 10-pixel margin and a preview
            // rectangle 180 wide and its height minus 20 tall.
            int margin = displayMargin ? (int)(control.ClientRectangle.Width * 0.05) : 0;
            Rectangle previewRectangle = new Rectangle(margin, margin, control.ClientRectangle.Width - margin * 2, control.ClientRectangle.Height - margin * 2);

            if (displayMargin)
            {
                // Margin labels are laid out over the full client area, not the preview rectangle.
                // They are centred at the top and bottom first. After the vertical flag is added
                // to the same format, the next two labels run along the side edges.
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Near;
                e.Graphics.DrawString(ApplicationTexts.Global.Text(56064), control.Font, m_brushDark, control.ClientRectangle, format); // Above margin
                format.LineAlignment = StringAlignment.Far;
                e.Graphics.DrawString(ApplicationTexts.Global.Text(56065), control.Font, m_brushDark, control.ClientRectangle, format); // Bottom margin

                format.FormatFlags |= StringFormatFlags.DirectionVertical;
                format.LineAlignment = StringAlignment.Near;
                e.Graphics.DrawString(ApplicationTexts.Global.Text(56066), control.Font, m_brushDark, control.ClientRectangle, format); // Left margin
                format.LineAlignment = StringAlignment.Far;
                e.Graphics.DrawString(ApplicationTexts.Global.Text(56067), control.Font, m_brushDark, control.ClientRectangle, format); // Right margin
                format.Dispose();
            }

            // Insets each panel by 1 pixel on every side, which leaves 2-pixel gaps between
            // neighbours.
            DrawItem[] drawItems = GetDrawItems(previewRectangle, layout, 1, 1, rtl);

            // For a layout with no case in GetDrawItems, only the background and any margin labels
            // are painted.
            if (drawItems != null)
            {
                for (int i = 0; i < drawItems.Length; i++)
                {
                    DrawRectangel(e.Graphics, drawItems[i].ItemRectangle, drawItems[i].ItemCaption, control.Font, drawItems[i].ItemCaptionDirectionVertical);
                }
            }
        }
        #endregion

        #region Private structure

        /// <summary>
        /// A class for preview draw area.
        /// </summary>
        private class DrawItem
        {
            /// <summary>
            /// Rectangle, caption and caption direction of one panel. The constructor starts them
            /// empty and horizontal, and GetDrawItems overwrites them for every item it builds.
            /// </summary>
            public Rectangle ItemRectangle;
            public string ItemCaption;
            public bool ItemCaptionDirectionVertical;

            public DrawItem()
            {
                ItemRectangle = Rectangle.Empty;
                ItemCaption = string.Empty;
                ItemCaptionDirectionVertical = false;
            }
        }
        #endregion
    }
}
