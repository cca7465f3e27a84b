/*
 * A thin drag bar for resizing neighbouring panes. It tracks a left-button drag and, while the
 * mouse moves, draws an inverted guide line on the screen. On release it reports, through the
 * Split event, how far the pointer travelled along its split axis. Mouse down arms the drag, each
 * move erases the previous guide before drawing the next, and mouse up erases the last guide
 * before raising the event, so the three handlers share the recorded points and rely on that
 * order.
 */
namespace TelbeLia.Controls
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TelbeLia.Utilities;

    [ToolboxItem(false)]
    public class SpliterCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The delta is in pixels along the split axis: X for VSplit, Y for HSplit, and positive
        /// when the pointer ends right of or below where it was pressed.
        /// </summary>
        public delegate void SplitEventHandler(object sender, int delta);
        public event SplitEventHandler Split;

        public enum SplitetrType
        {
            HSplit,
            VSplit
        }

        public SplitetrType SplitType
        {
            get { return m_split; }
        }

        private SplitetrType m_split = SplitetrType.VSplit;

        /// <summary>
        /// Pointer position at the left-button press, in this control's client coordinates; it is
        /// the baseline for the delta reported on release.
        /// </summary>
        private Point m_downPoint = Point.Empty;
        /// <summary>
        /// Screen-coordinate ends of the guide currently drawn; when both are Empty no guide is on
        /// screen, so nothing needs erasing.
        /// </summary>
        private Point m_startPoint = Point.Empty;
        private Point m_endPoint = Point.Empty;

        /// <summary>
        /// True only between a left-button press and its release; it gates guide drawing and the
        /// Split event.
        /// </summary>
        private bool m_draw = false;
        /// <summary>
        /// Thickness of the guide in pixels; it is halved with integer division to centre the guide
        /// on the pointer.
        /// </summary>
        private int m_penWidth = 3;

        private System.ComponentModel.IContainer components = null;

        public SpliterCtrl(SplitetrType split)
        {
            // 该调用是 Windows 窗体设计器所必需的。
            InitializeComponent();

            m_split = split;
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            // Derived from the split direction on every read, so VSplit shows the vertical-split
            // cursor and HSplit the horizontal one.
            get { return m_split == SplitetrType.HSplit ? Cursors.HSplit : Cursors.VSplit; }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The transparent extended style, the empty background painting and the parent
                // invalidation in OnPaint together let the parent's drawing show through the bar
                // instead of the teal back colour.
                cp.ExStyle |= Win32Api.WS_EX_TRANSPARENT;
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Instead of drawing itself, asks the parent to repaint the area under this control.
            this.Parent.Invalidate(this.Bounds);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                m_downPoint = e.Location;

                m_draw = true;
            }
        }

        /// <summary>
        /// Builds the guide from two screen points, pen-thick across the split axis and centred on
        /// it; for example, VSplit from (100,50) to (100,250) with width 3 gives x 99, y 50, width
        /// 3, height 200.
        /// </summary>
        protected System.Drawing.Rectangle GetReversibleRectangle(System.Drawing.Point startPoint, System.Drawing.Point endPoint)
        {
            if (m_split == SplitetrType.VSplit)
                return new System.Drawing.Rectangle(Math.Min(startPoint.X, endPoint.X) - m_penWidth / 2, Math.Min(startPoint.Y, endPoint.Y), m_penWidth, Math.Abs(startPoint.Y - endPoint.Y));
            else
                return new System.Drawing.Rectangle(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y) - m_penWidth / 2, Math.Abs(startPoint.X - endPoint.X), m_penWidth);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                if (m_draw)
                {
                    // Reversible fills invert the screen, so painting the same rectangle again
                    // erases the last guide.
                    if (m_startPoint != System.Drawing.Point.Empty && m_endPoint != System.Drawing.Point.Empty)
                    {
                        ControlPaint.FillReversibleRectangle(
                                   GetReversibleRectangle(m_startPoint, m_endPoint),
                                   System.Drawing.Color.Black);
                    }
                    m_startPoint = System.Drawing.Point.Empty;
                    m_endPoint = System.Drawing.Point.Empty;

                    if (Split != null)
                    {
                        // For example, VSplit pressed at X 10 and released at X 50 gives a delta
                        // of 40; the event is raised even when no guide was drawn, such as after
                        // the pointer left the parent.
                        Split(this, m_split == SplitetrType.VSplit ? e.Location.X - m_downPoint.X : e.Location.Y - m_downPoint.Y);
                    }
                }
                m_draw = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_draw)
            {
                // Erase the previous guide first, otherwise inverted stripes would be left behind.
                if (m_startPoint != System.Drawing.Point.Empty && m_endPoint != System.Drawing.Point.Empty)
                {
                    ControlPaint.FillReversibleRectangle(
                               GetReversibleRectangle(m_startPoint, m_endPoint),
                               System.Drawing.Color.Black);
                }

                // Draws only while the pointer is inside the parent's client area; outside it the
                // points are cleared, so the next move or the release has nothing to erase.
                if (Parent.ClientRectangle.Contains(Parent.PointToClient(PointToScreen(e.Location))))
                {
                    if (m_split == SplitetrType.VSplit)
                    {
                        // The guide spans the control's full height (full width for HSplit) at the
                        // pointer, converted to screen coordinates because reversible fills draw
                        // on the screen.
                        m_startPoint = PointToScreen(new Point(e.X, 0));
                        m_endPoint = PointToScreen(new Point(e.X, Height));
                    }
                    else
                    {
                        m_startPoint = PointToScreen(new Point(0, e.Y));
                        m_endPoint = PointToScreen(new Point(Width, e.Y));
                    }

                    ControlPaint.FillReversibleRectangle(
                               GetReversibleRectangle(m_startPoint, m_endPoint),
                               System.Drawing.Color.Black);
                }
                else
                {
                    m_startPoint = System.Drawing.Point.Empty;
                    m_endPoint = System.Drawing.Point.Empty;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    #region Component Designer generated code
    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // SpliterCtrl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.Teal;
      this.Name = "SpliterCtrl";
      this.ResumeLayout(false);

    }
    #endregion
    }
}
