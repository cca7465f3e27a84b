/*
 * Shows a form over a separate layered window painted from a 32-bit ARGB background bitmap, giving
 * it per-pixel transparent edges and an overall opacity. The form loses its border and is clipped
 * to its child controls, and each control is painted with the matching part of the bitmap so it
 * blends in. The layered window owns the form, shows it on load and moves both windows together
 * during a left-button drag. It closes or hides itself when the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    public class AlphaBlendCtrl : Form
    {

        protected int m_opacity = 100; 
        protected Form m_mainForm;

        private Bitmap m_dragImage;

        /// <summary>
        /// Only a non-null 32bpp ARGB background gets the layered wrapper; otherwise the form
        /// itself is returned with plain form opacity, so 80 becomes 0.8 and 150 is capped at 1.0.
        /// </summary>
        public static Form GetAlhpaBlendForm(Form form, Bitmap background, int opacity)
        {
            Form ret = null;

            // The layered wrapper needs layered windows, which Mono has not (UpdateLayeredWindow
            // fails there and a form the wrapper owns gets no input while it is modal): there the
            // form is shown by itself.
            if(background != null && background.PixelFormat == PixelFormat.Format32bppArgb && Type.GetType("Mono.Runtime") == null)
            {
                ret = new AlphaBlendCtrl(form, background, opacity);
            }
            else
            {
                ret = form;
                ret.Opacity = Math.Min((double)opacity / 100, 1d);
            }
            return ret;
        }

        public static DialogResult ShowDialog(Form form, Bitmap background, int opacity)
        {
            return GetAlhpaBlendForm(form, background, opacity).ShowDialog();
        }

        public static DialogResult ShowDialog(Form form, int opacity)
        {
            return GetAlhpaBlendForm(form, (Bitmap)form.BackgroundImage, opacity).ShowDialog();
        }

        public static DialogResult ShowDialog(Form form)
        {
            return GetAlhpaBlendForm(form, (Bitmap)form.BackgroundImage, 100).ShowDialog();
        }

        public static void Show(Form form, Bitmap background, int opacity)
        {
            GetAlhpaBlendForm(form, background, opacity).Show();
        }

        public static void Show(Form form, int opacity)
        {
            GetAlhpaBlendForm(form, (Bitmap)form.BackgroundImage, opacity).Show();
        }

        public static void Show(Form form)
        {
            GetAlhpaBlendForm(form, (Bitmap)form.BackgroundImage, 100).Show();
        }

        protected AlphaBlendCtrl(Form mainForm, Bitmap backgroundImage, int opacity)
        {
            // The percentage is capped at 100; it later scales the whole window's alpha.
            m_opacity = Math.Min(opacity,100);

            this.BackgroundImage = backgroundImage;

            // This copy of the background has the controls drawn onto it below, and it is shown
            // while dragging.
            this.m_dragImage = new Bitmap(this.BackgroundImage);

            this.Size = this.BackgroundImage.Size;

            this.m_mainForm = mainForm;
            this.Location = m_mainForm.Location;
            this.Text = m_mainForm.Text;
            this.Icon = m_mainForm.Icon;
            this.ShowInTaskbar = mainForm.ShowInTaskbar;
            this.Owner = mainForm.Owner;

            this.FormBorderStyle = FormBorderStyle.None;
            this.m_mainForm.Closed += this.OnMainFormClosed;
            this.m_mainForm.FormBorderStyle = FormBorderStyle.None;
            this.m_mainForm.ShowInTaskbar = false;

            GraphicsPath gpTotal = new GraphicsPath();

            foreach (Control c in m_mainForm.Controls)
            {
                // Each control gets the piece of the background under its bounds, so it appears to
                // sit on the layered image rather than on a solid form colour.
                c.BackgroundImage = new Bitmap(c.Width, c.Height);
                Graphics g = Graphics.FromImage(c.BackgroundImage as Bitmap);
                g.DrawImage(
                     BackgroundImage,
                     c.ClientRectangle,
                     c.Bounds,
                     GraphicsUnit.Pixel);
                g.Dispose();

                gpTotal.AddRectangle(c.Bounds);

                c.DrawToBitmap(m_dragImage,c.Bounds);
            }

            // Clips the wrapped form to its controls, so everything between them shows the layered
            // window behind.
            m_mainForm.Region = new Region(gpTotal);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                // The layered extended style must be present when the window is created for
                // UpdateLayeredWindow to work on this handle.
                ret.ExStyle |= Win32Api.WS_EX_LAYERED;
                return ret;
            }
        }

        protected void UpdateLayeredWindow()
        {
            UpdateLayeredWindow(m_drag);
        }

        protected void UpdateLayeredWindow(bool drag)
        {
            if (drag)
                UpdateLayeredWindow(m_dragImage);
            else
                UpdateLayeredWindow(this.BackgroundImage);
        }

        /// <summary>
        /// Does nothing unless the image is a 32bpp ARGB Bitmap, since per-pixel alpha needs that
        /// format.
        /// </summary>
        protected void UpdateLayeredWindow(Image backgroundImage)
        {
            if (backgroundImage != null && backgroundImage is Bitmap &&
                        backgroundImage.PixelFormat == PixelFormat.Format32bppArgb)
            {
                IntPtr dst = (backgroundImage as Bitmap).GetHbitmap(Color.FromArgb(0));
                IntPtr screenDC = Win32Api.CreateCompatibleDC(IntPtr.Zero);
                Win32Api.SelectObject(screenDC, dst);
                try
                {
                    Win32Api.Point SourceLoc = new Win32Api.Point(0, 0);
                    Win32Api.Size SizeOfImage = new Win32Api.Size(backgroundImage.Width, backgroundImage.Height);
                    Win32Api.Point parentPos = new Win32Api.Point(Location.X, Location.Y);
                    Win32Api.BLENDFUNCTION bf = new Win32Api.BLENDFUNCTION();
                    bf.BlendOp = Win32Api.AC_SRC_OVER;
                    bf.BlendFlags = 0;
                    // Converts the percentage to a 0–255 alpha with rounding: 100 gives 255, and
                    // 80 gives 80*255/100+0.5 = 204.5, which the cast truncates to 204.
                    bf.SourceConstantAlpha = (byte)Math.Min((double)m_opacity * 255 / 100 + 0.5, (double)255);
                    bf.AlphaFormat = Win32Api.AC_SRC_ALPHA;
                    // updates the shape and alpha channel of the dialog
                    Win32Api.UpdateLayeredWindow(
                        Handle,                            // own handle
                        IntPtr.Zero,                        // no refreshing of other windows
                        ref parentPos,                        // old and new position of our window
                        ref SizeOfImage,                    // size of our window
                        screenDC,                         // device context holding the bitmap
                        ref SourceLoc,                        // uppler left corner for refresh
                        0,                        // no colors
                        ref bf,                            // alpha and layers info
                        Win32Api.ULW_ALPHA                // use alpha channel
                    );
                }
                catch (Exception ex)
                {
                    // Failures are only written to debug output; the finally block still releases
                    // the bitmap and the DC.
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
                finally
                {
                    // clean up no longer used device context objects
                    Win32Api.DeleteObject(dst);
                    Win32Api.DeleteDC(screenDC);
                }

            }
        }

        private bool m_drag = false;
        Point m_dragStartPoint = Point.Empty;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Assigns and tests at once, so only the left button starts a drag; the start point is
            // in this window's client coordinates.
            if (m_drag = (e.Button == MouseButtons.Left))
            {
                m_dragStartPoint = e.Location;
                UpdateLayeredWindow(m_drag);
                // The real form turns fully transparent, so only the snapshot, which already shows
                // the controls, is visible while moving.
                m_mainForm.Opacity = 0d;
            }
            base.OnMouseDown(e);
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_drag)
            {
                m_drag = false;
                m_dragStartPoint = Point.Empty;
                // Restores the form's opacity, then repaints with the plain background, which has
                // no controls drawn on it.
                m_mainForm.Opacity = Math.Min((double)m_opacity / 100, 1d);
                UpdateLayeredWindow(m_drag);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Adds the cursor's offset from the grab point to the window position, so the grabbed
            // pixel stays under the cursor: at (100,100) grabbed at (10,10) with the mouse now at
            // (15,12), both windows move to (105,102).
            if (m_drag)
                m_mainForm.Location = 
                    this.Location = new Point(
                                        Location.X - m_dragStartPoint.X + e.Location.X,
                                        Location.Y - m_dragStartPoint.Y + e.Location.Y
                                        );

            base.OnMouseMove(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Shows the form transparent and owned by this window, paints the layered background
            // at the same place, and only then gives the form its opacity, so it never appears
            // without its background.
            m_mainForm.Opacity = 0d;
            m_mainForm.Show(this);
            this.Location = m_mainForm.Location;
            UpdateLayeredWindow();
            m_mainForm.Opacity = Math.Min((double)m_opacity / 100, 1d);
            base.OnLoad(e);
        }

        private void OnMainFormClosed(object sender, EventArgs e)
        {
            // Passes the wrapped form's result through, so ShowDialog on the wrapper returns what
            // the form set.
            this.DialogResult = m_mainForm.DialogResult;
            if (this.Modal)
                this.Close();
            else
            {
                this.Close();
                m_dragImage.Dispose();
            }
        }
    }
}
