/*
 * Runs one modal, nearly invisible, always-on-top form that sits centered under the mouse and
 * decides how a color pick ends. StartFolowing hooks the global InputInterceptor for mouse moves
 * and key releases, shows the form with ShowDialog and unhooks everything once it closes. A
 * left-button release on the form returns OK; a right-button press or Escape closes it without a
 * result, which ShowDialog reports as Cancel.
 */
using System.Windows.Forms;
using TelbeLia.Utilities;
using System.Drawing;

namespace TelbeLia.Controls
{
    class MousePickerFolower : Form
    {
        private PaintPanel m_Picker = new PaintPanel();
        private InputInterceptor m_InputMonitor = null;

        public Cursor ColorPickingCursor
        {
            set
            {
                this.Cursor = value;
            }
            get
            {
                return this.Cursor;
            }
        }

        internal MousePickerFolower()
        {
            this.RightToLeft = RightToLeft.No;

            // At 2% opacity the form is hard to see but still receives the clicks that land on it.
            this.Opacity = 0.02;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.MinimumSize = new Size(40, 40);
            this.Size = new Size(40, 40);

            this.TopMost = true;
        }

        public DialogResult StartFolowing()
        {
            // The interceptor is started before its global instance is read, and ended only after
            // these handlers are removed again.
            InputInterceptor.StartInputInterceptor();
            m_InputMonitor = InputInterceptor.GlobalInputInterceptor;
            m_InputMonitor.KeyUp += this.OnKeyboardKeyUp;
            m_InputMonitor.OnMouseActivity += this.OnMouseActivity;

            this.MouseDown += this.MousePickerFolower_MouseDown;
            this.MouseUp += new MouseEventHandler(MousePickerFolower_MouseUp);

            // Blocks until OnSelectedColor or OnAbortedSelection closes the form.
            DialogResult resutl = this.ShowDialog();

            m_InputMonitor.KeyUp -= this.OnKeyboardKeyUp;
            m_InputMonitor.OnMouseActivity -= this.OnMouseActivity;
            m_InputMonitor = null;

            InputInterceptor.EndInputInterceptor();

            this.MouseDown -= this.MousePickerFolower_MouseDown;
            this.MouseUp -= this.MousePickerFolower_MouseUp;

            return resutl;
        }

        void MousePickerFolower_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                this.OnSelectedColor();
        }

        void MousePickerFolower_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                this.OnAbortedSelection();
        }

        private void OnMouseActivity(object sender, MouseEventArgs e)
        {
            // Centers the form on the reported point: with the 40x40 form and the mouse at (500,
            // 300) the location becomes (480, 280), so the next click lands on the form.
            this.Location = new Point(e.X - this.Width / 2, e.Y - this.Height / 2);

            // Reapplied on every mouse event so the pick cursor stays in place while the mouse
            // moves.
            if ( Cursor.Current != this.Cursor )
                Cursor.Current = this.Cursor;
        }

        private void OnKeyboardKeyUp(object sender, KeyEventArgs e)
        {
            // Only a bare Escape matches; with Shift or Ctrl held, KeyData includes the modifier
            // and the pick stays open.
            if (e.KeyData == Keys.Escape)
                this.OnAbortedSelection();
        }

        private void OnSelectedColor()
        {
            // DialogResult is set before Close so that ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnAbortedSelection()
        {
            // Closing a modal form without setting DialogResult makes ShowDialog return Cancel.
            this.Close();
        }
    }
}
