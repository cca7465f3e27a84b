/*
 * A user control that acts as an image button: it picks its picture from an image list in which
 * each logical state owns a block of four consecutive images, with offset 0 shown at rest or after
 * release, 1 when pressed, 2 while the pointer hovers and 3 when disabled. Mouse events on the
 * label are routed to handlers that swap the image and the label and panel colors, and a release
 * raises MyClick. With MultipleState set, each release flips the state between 0 and 1. Load and
 * EnabledChanged both restart from Index, so Index must be set before the control loads.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlbumMaker
{
    public partial class PictureBoxButton :UserControl
    {
        /// <summary>
        /// Starting state copied into m_currState on load and on every enabled change; the default
        /// of -1 gives image index -4, which fails the range check, so no image is shown.
        /// </summary>
        protected int m_index = - 1;
        /// <summary>
        /// Set on release so the hover image does not immediately replace the released one; cleared
        /// only by MouseLeave.
        /// </summary>
        protected bool m_afterMouseUp = false;
        protected bool m_multipleState = false;
        protected int m_currState = 0;
        protected ToolTip m_toolTip = new ToolTip();
        protected Color m_textColor = Color.DimGray;
        protected Color m_textOverColor = Color.White;
        protected Color m_backColor = Color.DimGray;
        protected Color m_backOverColor = Color.White;
        /// <summary>
        /// Subscribers to MyClick receive null for e when it is raised by a mouse release.
        /// </summary>
        public delegate void ClickEventHandler(object server, ClickEventArgs e);
        private ClickEventHandler m_ebClicked = null;
        public event ClickEventHandler MyClick
        {
            add { m_ebClicked += value; }
            remove { m_ebClicked -= value; }
        }

        protected virtual void OnClick(ClickEventArgs e)
        {
            if (m_ebClicked != null)
            {
                m_ebClicked(this, e);
            }
        }

        public PictureBoxButton()
        {
            InitializeComponent();
            // The tooltip is not a designer component, so it is released here rather than through
            // components.
            this.Disposed += (s, e) => m_toolTip.Dispose();
        }
        public bool MultipleState {
            get { return m_multipleState; }
            set { m_multipleState = value; }
         }
        public int CurrentState
        {
            set
            {
                m_currState = value;
                // Block start for the state, for example state 2 gives index 8, or 11 when
                // disabled.
                int index = m_currState * 4;
                if (!this.Enabled) index += 3;
                // An index outside the list leaves the current picture unchanged instead of
                // throwing.
                if (index < 0 || index > imageList1.Images.Count - 1) return;
                pictureBox1.Image = imageList1.Images[index];
            }
        }
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        public Font TextFont {
            get { return label1.Font; }
            set { label1.Font = value; }
        }

        public Color ButtonBackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }
        public Color ButtonBackOverColor
        {
            get { return m_backOverColor; }
            set { m_backOverColor = value; }
        }
        public Color TextColor
        {
            get { return m_textColor; }
            set { m_textColor = value; }
        }
        public Color TextOverColor
        {
            get { return m_textOverColor; }
            set { m_textOverColor = value; }
        }
        public string ButtonText {
            get { return label1.Text; }
            set { label1.Text = value; }
        }
        public ImageList ImageList {
            get { return imageList1; }
            set { imageList1 = value; }
        }
        public string ToolTipText
        {
            set {
                // Clears any earlier tip so only the new text is attached to the picture box.
                m_toolTip.RemoveAll();
                m_toolTip.SetToolTip(pictureBox1, value);
            }
        }
        public void UpdateState(int state)
        {
            // Ignored for single-state buttons; unlike the CurrentState setter, it never adds the
            // disabled offset.
            if (!MultipleState) return;
            m_currState = state;
            int index = m_currState * 4;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
        }
        public void Init()
        {
            int index = m_currState * 4 + 1;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            MouseDown();
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            int index = m_currState * 4;
            m_afterMouseUp = true;
            if (MultipleState && this.Enabled) {
                // Alternates between state 0 and state 1, so a state of 1 turns to 0 and its index
                // becomes 0.
                m_currState = (m_currState + 1) % 2;
                index = m_currState * 4;
            }
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
            // Raised only when the image index passed the range check above.
            if (m_ebClicked != null) m_ebClicked(this, null);
        }

        private void PictureBoxButton_Load(object sender, EventArgs e)
        {
            m_currState = m_index;
            int index = m_currState * 4;
            if (!this.Enabled) index += 3;
            // An out-of-range index returns here, which also skips the sizing, label layout and
            // colors below.
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
            // With 40 by 40 images, the control becomes 38 by 38 and the steps below make the
            // label 12 high, 29 wide, at left 5 and top 13, centered on the control.
            this.Height = imageList1.ImageSize.Height - 2;
            this.Width = imageList1.ImageSize.Width - 2;
            label1.BringToFront();
            // An empty label is hidden so it does not cover the picture.
            if (label1.Text == "") label1.Visible = false;
            else label1.Visible = true;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            label1.Height = this.Height / 3;
            label1.Width = this.Width / 2 + 10;
            label1.Left = this.Width/ 2 - label1.Width / 2;
            label1.Top = this.Height / 2 - label1.Height / 2;
            label1.ForeColor = m_textColor;
            panel1.BackColor = m_backColor;
        }

        public void MouseLeave()
        {
            int index = m_currState * 4;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
            m_afterMouseUp = false;
            label1.ForeColor = m_textColor;
            panel1.BackColor = m_backColor;
        }

        public void MouseMove()
        {
            // After a release, hovering keeps the released image until the pointer leaves.
            if (m_afterMouseUp) return;
            int index = m_currState * 4 + 2;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            // The reference check avoids reassigning the same image on every move event.
            if (!ReferenceEquals(pictureBox1.Image, imageList1.Images[index])) pictureBox1.Image = imageList1.Images[index];
            label1.ForeColor = m_textOverColor;
            panel1.BackColor = m_backOverColor;
        }

        public void MouseDown()
        {
            int index = m_currState * 4 + 1;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
            label1.ForeColor = m_textColor;
            panel1.BackColor = m_backColor;
        }
        /// <summary>
        /// Uses the pressed image (offset 1) but the hover colors.
        /// </summary>
        public void MouseUp()
        {
            int index = m_currState * 4 + 1;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
            label1.ForeColor = m_textOverColor;
            panel1.BackColor = m_backOverColor;
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMove();
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            MouseLeave();
        }

        private void PictureBoxButton_EnabledChanged(object sender, EventArgs e)
        {
            // Resets any toggled state back to Index, so a multi-state button loses its current
            // state when enabled or disabled.
            m_currState = m_index;
            int index = m_currState * 4;
            if (!this.Enabled) index += 3;
            if (index < 0 || index > imageList1.Images.Count - 1) return;
            pictureBox1.Image = imageList1.Images[index];
        }
    }
    public class ClickEventArgs : EventArgs
    {
         public ClickEventArgs()
        {
        }
    }
}
