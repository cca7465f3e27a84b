/*
 * A panel that plays an animated background image over whatever lies beneath it. Setting
 * BackgroundImage builds an AnimSpec from the bitmap and starts it. A timer, every 300 ms by
 * default, then invalidates the parent's area under the panel. The parent repaints what is behind,
 * and OnPaint draws the AnimSpec's current image on top, with the panel's own background erase
 * turned off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace TelbeLia.Controls
{
    /// <summary>
    /// Animation Panel
    /// </summary>
    public class AnimationPanel : Panel
    {
        /// <summary>
        /// Timer to draw the animated image
        /// </summary>
        Timer m_DrawTimer = new Timer();

        /// <summary>
        /// Pointer to Animation Image
        /// </summary>
        AnimSpec m_AnimSpec = null;

        /// <summary>
        /// Random number generator
        /// </summary>
        Random r = new Random();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public AnimationPanel()
        {
            m_DrawTimer.Interval = 300;
            m_DrawTimer.Tick += new EventHandler(DrawTimerElapsed);
            // The timer runs from construction and keeps invalidating even when no image is set;
            // OnPaint then draws nothing.
            m_DrawTimer.Enabled = true;
        }

        /// <summary>
        /// Animation Refresh Time (ms)
        /// </summary>
        public int AnimationRefreshTime
        {
            get { return m_DrawTimer.Interval; }
            set { m_DrawTimer.Interval = value; }
        }

        /// <summary>
        /// Background Image
        /// </summary>
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set 
            {
                if (value != null)
                {
                    // The cast needs a Bitmap, so any other Image type throws InvalidCastException
                    // here.
                    m_AnimSpec = AnimSpec.Create((Bitmap)value, Point.Empty, 100);

                    // The panel size is passed on only once it is known; the Size setter keeps it
                    // in step afterwards.
                    if (Size != Size.Empty)
                        m_AnimSpec.CustomPanelSize = Size;

                    m_AnimSpec.StartAnimation();
                }
                else
                {
                    m_AnimSpec = null;            
                }

                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Size of the Animation Panel
        /// </summary>
        public new Size Size
        {
            get { return base.Size; }
            set 
            {
                // Size is hidden with new, not overridden. A set through a Control reference, or a
                // layout or Dock change, skips this setter and is handled by OnSizeChanged.
                if (m_AnimSpec != null)
                    if (value != Size.Empty)
                        if (value.Width > 0 && value.Height > 0)
                            m_AnimSpec.CustomPanelSize = value;

                base.Size = value; 
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (m_AnimSpec != null && base.Size.Width > 0 && base.Size.Height > 0)
                m_AnimSpec.CustomPanelSize = base.Size;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Action on DrawTimer elapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DrawTimerElapsed(object sender, EventArgs e)
        {
            InvalidateEx();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds a flag to the extended window style used when the window is created.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }


        /// <summary>
        /// This seems to be correct solution to repaint background in transparent mode, 
        /// which normally cannot be possible with Graphic.DrawImage method. 
        /// So i shut down this kind of mechanism at all... and do everything manually
        /// </summary>
        protected void InvalidateEx()
        {
            if (Parent == null)
                return;

            Rectangle rc = new Rectangle(this.Location, this.Size);
            // Invalidating the parent over this panel's rectangle, children included, makes the
            // parent repaint the area behind the panel first and this panel paint over it after.
            Parent.Invalidate(rc, true);
        }

        /// <summary>
        /// Left empty so the panel neither fills with BackColor nor draws the static
        /// BackgroundImage over what the parent painted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_AnimSpec == null)
                return;

            // Draws from the panel's top-left; anything beyond the panel's edges is clipped.
            e.Graphics.DrawImage(m_AnimSpec.AnimationImage, Point.Empty);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_DrawTimer.Stop();
                m_DrawTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // 
            // AnimationPanel
            // 
            components = new System.ComponentModel.Container();
        }
    }
}
