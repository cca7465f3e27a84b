/*
 * The step bar in a wizard's header: the step numbers from Minimum to Maximum (counting by
 * Increment) in a row, separated by the Delimter image, with the Marker image behind the number of
 * the current step (Value). The row keeps to the control's trailing edge, the right one, or the
 * left one when RightToLeft is on, where the numbers also run from right to left. Without images a
 * circle marks the current step and a short dash separates the numbers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class ProgressCtrl : Control
    {
        #region Fields
        private int m_minimum = 1;
        private int m_maximum = 3;
        private int m_value = 1;
        private int m_increment = 1;
        private Image m_marker = null;
        private Image m_delimiter = null;
        #endregion

        #region Constructors
        public ProgressCtrl()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }
        #endregion

        #region Properties
        public int Minimum
        {
            get { return m_minimum; }
            set
            {
                m_minimum = value;
                if (m_maximum < m_minimum) m_maximum = m_minimum;
                m_value = Math.Max(m_minimum, Math.Min(m_maximum, m_value));
                Invalidate();
            }
        }

        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                m_maximum = value;
                if (m_minimum > m_maximum) m_minimum = m_maximum;
                m_value = Math.Max(m_minimum, Math.Min(m_maximum, m_value));
                Invalidate();
            }
        }

        /// <summary>
        /// The current step; kept between Minimum and Maximum.
        /// </summary>
        public int Value
        {
            get { return m_value; }
            set
            {
                m_value = Math.Max(m_minimum, Math.Min(m_maximum, value));
                Invalidate();
            }
        }

        /// <summary>
        /// The distance between two shown step numbers; at least 1.
        /// </summary>
        public int Increment
        {
            get { return m_increment; }
            set
            {
                m_increment = Math.Max(1, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn behind the number of the current step.
        /// </summary>
        public Image Marker
        {
            get { return m_marker; }
            set
            {
                m_marker = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn between two step numbers.
        /// </summary>
        public Image Delimter
        {
            get { return m_delimiter; }
            set
            {
                m_delimiter = value;
                Invalidate();
            }
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int count = (m_maximum - m_minimum) / m_increment + 1;
            if (count <= 0)
                return;

            Graphics g = e.Graphics;
            Size textSize = TextRenderer.MeasureText(g, m_maximum.ToString(), this.Font);
            int cellWidth = textSize.Width;
            int cellHeight = textSize.Height;
            if (m_marker != null)
            {
                cellWidth = Math.Max(cellWidth, m_marker.Width);
                cellHeight = Math.Max(cellHeight, m_marker.Height);
            }
            int gapWidth = (m_delimiter != null) ? m_delimiter.Width : cellWidth / 2;

            int totalWidth = count * cellWidth + (count - 1) * gapWidth;
            bool rtl = (this.RightToLeft == RightToLeft.Yes);
            int top = (this.ClientSize.Height - cellHeight) / 2;
            // The row keeps to the trailing edge of the control.
            int x = rtl ? 0 : this.ClientSize.Width - totalWidth;

            for (int i = 0; i < count; i++)
            {
                // With RightToLeft the first step is the rightmost one.
                int index = rtl ? count - 1 - i : i;
                int step = m_minimum + index * m_increment;
                Rectangle cell = new Rectangle(x, top, cellWidth, cellHeight);

                if (step == m_value)
                {
                    if (m_marker != null)
                    {
                        g.DrawImage(m_marker, cell.X + (cellWidth - m_marker.Width) / 2,
                            cell.Y + (cellHeight - m_marker.Height) / 2, m_marker.Width, m_marker.Height);
                    }
                    else
                    {
                        using (Pen pen = new Pen(this.ForeColor, 2))
                        {
                            int d = Math.Min(cellWidth, cellHeight) - 2;
                            g.DrawEllipse(pen, cell.X + (cellWidth - d) / 2, cell.Y + (cellHeight - d) / 2, d, d);
                        }
                    }
                }

                TextRenderer.DrawText(g, step.ToString(), this.Font, cell, this.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

                x += cellWidth;
                if (i < count - 1)
                {
                    if (m_delimiter != null)
                    {
                        g.DrawImage(m_delimiter, x, (this.ClientSize.Height - m_delimiter.Height) / 2,
                            m_delimiter.Width, m_delimiter.Height);
                    }
                    else
                    {
                        using (Pen pen = new Pen(this.ForeColor))
                        {
                            int y = this.ClientSize.Height / 2;
                            g.DrawLine(pen, x + gapWidth / 4, y, x + gapWidth - gapWidth / 4, y);
                        }
                    }
                    x += gapWidth;
                }
            }
        }
        #endregion
    }
}
