/*
 * Shows a borderless pop-up with a drop shadow, drawn in the system info colours, with a warning
 * message beside a flat close glyph. The caller sets WarningMessage before the form loads. OnLoad
 * then works out the glyph and text rectangles once from the client size and the global
 * right-to-left setting, and OnPaint draws from those rectangles. WndProc closes the form on
 * either of two window messages, so closing does not depend on any hit test of the glyph.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace AlbumMaker.Dialogs
{
    public class WarningForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Adds the drop-shadow class style to the window class the base form would register, so
        /// the shadow appears without any extra drawing.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        private string m_warningText = string.Empty;

        public string WarningMessage
        {
            get { return m_warningText; }
            // The setter does not invalidate the form, so a new text appears only on the next
            // paint.
            set { m_warningText = value; }
        }

        private const int CS_DROPSHADOW = 0x00020000;
        /// <summary>
        /// Margin in pixels between the client edge, the close glyph and the text area;
        /// m_buttonSide is the side of the square glyph.
        /// </summary>
        private int       m_offset = 3;
        private int       m_buttonSide = 16;
        private Rectangle m_rect = Rectangle.Empty;
        private Rectangle m_rectText = Rectangle.Empty;

        public WarningForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WarningForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ClientSize = new System.Drawing.Size(172, 63);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WarningForm";
            this.ShowInTaskbar = false;
            this.Text = "WarningForm";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The rectangles are computed only once, here, so a later resize leaves the glyph and text
        /// where they were.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (ApplicationTexts.Global.RightToLeft)
            {
                // With the default 172x63 client, right-to-left puts the glyph at (3,3,16,16) and
                // the text at x = 2*3+16 = 22, with width 172-9-16 = 147 and height 63-6 = 57.
                m_rect = new Rectangle(m_offset, m_offset, m_buttonSide, m_buttonSide);
                m_rectText = new Rectangle(2 * m_offset + m_buttonSide
                                         , m_offset
                                         , this.ClientRectangle.Width - m_offset * 3 - m_buttonSide
                                         , this.ClientRectangle.Height - m_offset * 2);
            }
            else
            {
                // Left-to-right mirrors that layout: the glyph sits at x = 172-3-16 = 153 and the
                // text starts at x = 3 with the same 147x57 size.
                m_rect = new Rectangle(this.ClientRectangle.Width - m_offset - m_buttonSide, m_offset, m_buttonSide, m_buttonSide);
                m_rectText = new Rectangle(m_offset, m_offset
                                         , this.ClientRectangle.Width - m_offset * 3 - m_buttonSide
                                         , this.ClientRectangle.Height - m_offset * 2);
            }
            base.OnLoad (e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ButtonState state = ButtonState.Normal;
            // The glyph is only drawn; nothing in this form hit-tests m_rect.
            ControlPaint.DrawCaptionButton(e.Graphics
                                          , m_rect
                                          , CaptionButton.Close
                                          , state | ButtonState.Flat);
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.ForeColor, ButtonBorderStyle.Solid);
            using (StringFormat stringFormat = StringFormat.GenericTypographic)
            {
                if (ApplicationTexts.Global.RightToLeft)
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                // Text wraps inside m_rectText, which already leaves out the glyph column and the
                // border margin.
                e.Graphics.DrawString(m_warningText, this.Font, SystemBrushes.InfoText, m_rectText, stringFormat);
            }
            base.OnPaint(e);
        }
        protected override void WndProc(ref Message m)
        {
            bool processd = false;
            // Each test both assigns processd and branches on it. Either of the two message codes
            // closes the form and is kept from the base handler, and every other message falls
            // through to base.WndProc.
            if (processd = (m.Msg == 0x100))
            {
                this.Close();
            }
            else if (processd = (m.Msg == 0x201))
            {
                this.Close();
            }
            if (!processd)
            {
                base.WndProc(ref m);
            }
        }
    }
}
