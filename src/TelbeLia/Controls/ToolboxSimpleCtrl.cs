/*
 * The main window's toolbox: a stack of captioned panels (page layouts, cliparts, frames, masks,
 * effects, backgrounds) of which one is open at a time. Every panel has a header button at the
 * top of the control, in the order of Panels, and the open panel fills the space under the
 * headers. Clicking a header, or ActivatePanel, opens its panel. A header is drawn with the image
 * and text colour of its state: inactive while the toolbox or its panel is disabled, pushed while
 * pressed and for the open panel, active under the mouse, normal otherwise. SizeMode places the
 * header images.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    /// <summary>
    /// One page of a ToolboxSimpleCtrl; its Text is the header caption.
    /// </summary>
    [ToolboxItem(false)]
    [Designer(typeof(TelbeLia.Controls.ToolboxPanelDesinger))]
    public class ToolboxPanel : Panel
    {
    }

    /// <summary>
    /// The panels of a ToolboxSimpleCtrl, in header order. Adding a panel makes it a child of the
    /// toolbox when it is not one yet.
    /// </summary>
    public class ToolboxPanelCollection : CollectionBase
    {
        private ToolboxSimpleCtrl m_owner;

        public ToolboxPanelCollection(ToolboxSimpleCtrl owner)
        {
            m_owner = owner;
        }

        public ToolboxPanel this[int index]
        {
            get { return (ToolboxPanel)List[index]; }
        }

        public int Add(ToolboxPanel panel)
        {
            return List.Add(panel);
        }

        public int IndexOf(ToolboxPanel panel)
        {
            return List.IndexOf(panel);
        }

        protected override void OnValidate(object value)
        {
            if (!(value is ToolboxPanel))
                throw new ArgumentException("value must be of type ToolboxPanel.", "value");
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            m_owner.OnPanelAdded((ToolboxPanel)value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            m_owner.OnPanelRemoved((ToolboxPanel)value);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            m_owner.OnPanelRemoved(null);
        }
    }

    public class ToolboxSimpleCtrl : Control
    {
        #region Fields
        private const int MIN_HEADER_HEIGHT = 24;

        private ToolboxPanelCollection m_panels = null;
        private int m_activeIndex = -1;
        private int m_hotIndex = -1;
        private int m_pushedIndex = -1;

        private Image m_imageNormal = null;
        private Image m_imageActive = null;
        private Image m_imageInactive = null;
        private Image m_imagePushed = null;
        private Color m_colorNormal = SystemColors.WindowText;
        private Color m_colorActive = SystemColors.HighlightText;
        private Color m_colorInactive = SystemColors.GrayText;
        private Color m_colorPushed = SystemColors.ControlText;
        private PictureBoxSizeMode m_sizeMode = PictureBoxSizeMode.StretchImage;
        #endregion

        #region Constructors
        public ToolboxSimpleCtrl()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            m_panels = new ToolboxPanelCollection(this);
        }
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ToolboxPanelCollection Panels
        {
            get { return m_panels; }
        }

        public Image ImageNormal { get { return m_imageNormal; } set { m_imageNormal = value; Invalidate(); } }
        public Image ImageActive { get { return m_imageActive; } set { m_imageActive = value; Invalidate(); } }
        public Image ImageInactive { get { return m_imageInactive; } set { m_imageInactive = value; Invalidate(); } }
        public Image ImagePushed { get { return m_imagePushed; } set { m_imagePushed = value; Invalidate(); } }

        public Color ColorNormal { get { return m_colorNormal; } set { m_colorNormal = value; Invalidate(); } }
        public Color ColorActive { get { return m_colorActive; } set { m_colorActive = value; Invalidate(); } }
        public Color ColorInactive { get { return m_colorInactive; } set { m_colorInactive = value; Invalidate(); } }
        public Color ColorPushed { get { return m_colorPushed; } set { m_colorPushed = value; Invalidate(); } }

        /// <summary>
        /// How the header images are placed in a header.
        /// </summary>
        public PictureBoxSizeMode SizeMode { get { return m_sizeMode; } set { m_sizeMode = value; Invalidate(); } }

        private int HeaderHeight
        {
            get { return Math.Max(MIN_HEADER_HEIGHT, this.Font.Height + 8); }
        }
        #endregion

        #region Panels
        /// <summary>
        /// Opens the panel at index and hides the others. An index outside Panels is ignored.
        /// </summary>
        public void ActivatePanel(int index)
        {
            if (index < 0 || index >= m_panels.Count)
                return;

            m_activeIndex = index;
            LayoutPanels();
            Invalidate();
        }

        internal void OnPanelAdded(ToolboxPanel panel)
        {
            if (!this.Controls.Contains(panel))
                this.Controls.Add(panel);
            panel.TextChanged += new EventHandler(OnPanelChanged);
            panel.EnabledChanged += new EventHandler(OnPanelChanged);

            if (m_activeIndex < 0)
                m_activeIndex = 0;
            LayoutPanels();
            Invalidate();
        }

        internal void OnPanelRemoved(ToolboxPanel panel)
        {
            if (panel != null)
            {
                panel.TextChanged -= new EventHandler(OnPanelChanged);
                panel.EnabledChanged -= new EventHandler(OnPanelChanged);
            }
            if (m_activeIndex >= m_panels.Count)
                m_activeIndex = m_panels.Count - 1;
            LayoutPanels();
            Invalidate();
        }

        private void OnPanelChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void LayoutPanels()
        {
            int top = m_panels.Count * HeaderHeight;
            Rectangle area = new Rectangle(0, top, this.ClientSize.Width, Math.Max(0, this.ClientSize.Height - top));

            for (int i = 0; i < m_panels.Count; i++)
            {
                ToolboxPanel panel = m_panels[i];
                if (i == m_activeIndex)
                {
                    panel.Bounds = area;
                    panel.Visible = true;
                }
                else
                {
                    panel.Visible = false;
                }
            }
        }

        private Rectangle GetHeaderRect(int index)
        {
            return new Rectangle(0, index * HeaderHeight, this.ClientSize.Width, HeaderHeight);
        }

        private int GetHeaderAt(Point point)
        {
            for (int i = 0; i < m_panels.Count; i++)
                if (GetHeaderRect(i).Contains(point))
                    return i;
            return -1;
        }
        #endregion

        #region Overrides
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            LayoutPanels();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutPanels();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int hot = GetHeaderAt(e.Location);
            if (hot != m_hotIndex)
            {
                m_hotIndex = hot;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_hotIndex = -1;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            int index = GetHeaderAt(e.Location);
            if (index >= 0 && m_panels[index].Enabled)
            {
                m_pushedIndex = index;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int pushed = m_pushedIndex;
            m_pushedIndex = -1;
            // The panel opens when the button is released over the header it was pressed on.
            if (pushed >= 0 && pushed == GetHeaderAt(e.Location))
                ActivatePanel(pushed);
            else
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            for (int i = 0; i < m_panels.Count; i++)
            {
                Rectangle rect = GetHeaderRect(i);
                if (!rect.IntersectsWith(e.ClipRectangle))
                    continue;

                Image image;
                Color color;
                bool pushed = false;
                if (!this.Enabled || !m_panels[i].Enabled)
                {
                    image = m_imageInactive;
                    color = m_colorInactive;
                }
                else if (pushed = (i == m_pushedIndex || (m_pushedIndex < 0 && i == m_activeIndex)))
                {
                    image = m_imagePushed;
                    color = m_colorPushed;
                }
                else if (i == m_hotIndex)
                {
                    image = m_imageActive;
                    color = m_colorActive;
                }
                else
                {
                    image = m_imageNormal;
                    color = m_colorNormal;
                }

                if (image != null)
                    DrawHeaderImage(e.Graphics, image, rect);
                else
                    ControlPaint.DrawButton(e.Graphics, rect, pushed ? ButtonState.Pushed : ButtonState.Normal);

                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter |
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
                if (this.RightToLeft == RightToLeft.Yes)
                    flags |= TextFormatFlags.RightToLeft;
                TextRenderer.DrawText(e.Graphics, m_panels[i].Text, this.Font, rect, color, flags);
            }
        }

        private void DrawHeaderImage(Graphics g, Image image, Rectangle rect)
        {
            switch (m_sizeMode)
            {
                case PictureBoxSizeMode.StretchImage:
                    g.DrawImage(image, rect);
                    break;
                case PictureBoxSizeMode.CenterImage:
                    g.DrawImage(image, rect.X + (rect.Width - image.Width) / 2, rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height);
                    break;
                case PictureBoxSizeMode.Zoom:
                    float scale = Math.Min((float)rect.Width / image.Width, (float)rect.Height / image.Height);
                    int w = (int)(image.Width * scale);
                    int h = (int)(image.Height * scale);
                    g.DrawImage(image, rect.X + (rect.Width - w) / 2, rect.Y + (rect.Height - h) / 2, w, h);
                    break;
                default:
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.IntersectClip(rect);
                    g.DrawImage(image, rect.X, rect.Y, image.Width, image.Height);
                    g.Restore(state);
                    break;
            }
        }
        #endregion
    }
}
