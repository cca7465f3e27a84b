/*
 * The magnifier of the colour picker. While UpdateTimer runs, every tick copies the screen square
 * around the pointer, PixelRange pixels to each side, and paints it enlarged, each screen pixel as
 * a PixelSize square, so the panel is (2 * PixelRange + 1) * PixelSize wide and high. PixelColor is
 * the colour under the pointer; when it changes it becomes LastSelectedColor and ColorSelecting
 * is raised. ShowPixel frames the pointer's pixel, and ShowPosition writes the pointer's screen
 * position, formatted by PosFormat (#x and #y stand for the coordinates), at PosAlign.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class PaintPanel : Panel
    {
        #region Fields
        private Timer m_updateTimer = new Timer();
        private Bitmap m_capture = null;
        private Point m_position = Point.Empty;
        private Color m_pixelColor = Color.Empty;
        private Color m_lastSelectedColor = Color.Empty;
        private bool m_showPixel = true;
        private bool m_showPosition = false;
        private ContentAlignment m_posAlign = ContentAlignment.BottomLeft;
        private string m_posFormat = "#x ; #y";
        private int m_pixelSize = 5;
        private int m_pixelRange = 5;
        #endregion

        #region Events
        public event ColorMousePicker.ColorSelectHandler ColorSelecting;
        #endregion

        #region Constructors
        public PaintPanel()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            m_updateTimer.Interval = 50;
            m_updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
            SyncSize();
        }
        #endregion

        #region Properties
        public Timer UpdateTimer
        {
            get { return m_updateTimer; }
        }

        public bool ShowPixel
        {
            get { return m_showPixel; }
            set { m_showPixel = value; Invalidate(); }
        }

        public bool ShowPosition
        {
            get { return m_showPosition; }
            set { m_showPosition = value; Invalidate(); }
        }

        public ContentAlignment PosAlign
        {
            get { return m_posAlign; }
            set { m_posAlign = value; Invalidate(); }
        }

        public string PosFormat
        {
            get { return m_posFormat; }
            set { m_posFormat = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>
        /// Side of the square one screen pixel is painted as; at least 3.
        /// </summary>
        public int PixelSize
        {
            get { return m_pixelSize; }
            set { m_pixelSize = Math.Max(3, value); SyncSize(); }
        }

        /// <summary>
        /// Screen pixels shown on each side of the pointer; at least 1.
        /// </summary>
        public int PixelRange
        {
            get { return m_pixelRange; }
            set { m_pixelRange = Math.Max(1, value); SyncSize(); }
        }

        /// <summary>
        /// The colour under the pointer at the last tick.
        /// </summary>
        public Color PixelColor
        {
            get { return m_pixelColor; }
        }

        /// <summary>
        /// The colour last reported through ColorSelecting.
        /// </summary>
        public Color LastSelectedColor
        {
            get { return m_lastSelectedColor; }
        }
        #endregion

        #region Sampling
        private int Span
        {
            get { return 2 * m_pixelRange + 1; }
        }

        private void SyncSize()
        {
            this.Size = new Size(Span * m_pixelSize, Span * m_pixelSize);
            Invalidate();
        }

        private void OnUpdateTimerTick(object sender, EventArgs e)
        {
            m_position = Control.MousePosition;
            Bitmap capture = new Bitmap(Span, Span);
            try
            {
                using (Graphics g = Graphics.FromImage(capture))
                {
                    g.CopyFromScreen(m_position.X - m_pixelRange, m_position.Y - m_pixelRange, 0, 0, capture.Size);
                }
            }
            catch (Exception)
            {
                // The screen could not be read this time: the last picture stays.
                capture.Dispose();
                return;
            }

            if (m_capture != null)
                m_capture.Dispose();
            m_capture = capture;

            Color color = m_capture.GetPixel(m_pixelRange, m_pixelRange);
            m_pixelColor = color;
            Invalidate();

            if (color.ToArgb() != m_lastSelectedColor.ToArgb() || m_lastSelectedColor.IsEmpty)
            {
                m_lastSelectedColor = color;
                if (ColorSelecting != null)
                    ColorSelecting(this, color);
            }
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_capture == null)
                return;

            Graphics g = e.Graphics;
            for (int y = 0; y < Span; y++)
            {
                for (int x = 0; x < Span; x++)
                {
                    using (SolidBrush brush = new SolidBrush(m_capture.GetPixel(x, y)))
                        g.FillRectangle(brush, x * m_pixelSize, y * m_pixelSize, m_pixelSize, m_pixelSize);
                }
            }

            if (m_showPixel)
            {
                // Framed in the inverse of its colour, so the frame shows on any background.
                Color inverse = Color.FromArgb(255 - m_pixelColor.R, 255 - m_pixelColor.G, 255 - m_pixelColor.B);
                using (Pen pen = new Pen(inverse))
                    g.DrawRectangle(pen, m_pixelRange * m_pixelSize, m_pixelRange * m_pixelSize, m_pixelSize - 1, m_pixelSize - 1);
            }

            if (m_showPosition)
            {
                string text = m_posFormat.Replace("#x", m_position.X.ToString()).Replace("#y", m_position.Y.ToString());
                TextRenderer.DrawText(g, text, this.Font, this.ClientRectangle, Color.Black, Color.White, GetTextFlags(m_posAlign));
            }
        }

        private static TextFormatFlags GetTextFlags(ContentAlignment align)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
            switch (align)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                // The middle would cover the pointer's pixel, so it falls back to the bottom left.
                default: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_updateTimer.Dispose();
                if (m_capture != null)
                    m_capture.Dispose();
                m_capture = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
