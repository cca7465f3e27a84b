/*
 * Watches the mouse and keyboard while a colour pick or the colour menu is open, wherever the
 * pointer is. There is no system-wide hook here, so the pointer position and buttons are polled
 * on the window thread: a move raises OnMouseActivity with no button, a press or a release raises
 * it with the button that changed, always in screen coordinates. Key releases reach KeyUp through
 * a message filter on this program's windows. StartInputInterceptor and EndInputInterceptor are
 * counted: watching stops when the last user ends it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class InputInterceptor : IMessageFilter
    {
        #region Fields
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYUP = 0x0105;
        private const int POLL_INTERVAL = 15;

        private static InputInterceptor s_global = null;
        private static int s_users = 0;

        private Timer m_timer = null;
        private Point m_lastPosition;
        private MouseButtons m_lastButtons = MouseButtons.None;
        #endregion

        #region Events
        public event MouseEventHandler OnMouseActivity;
        public event KeyEventHandler KeyUp;
        #endregion

        #region Static interface
        /// <summary>
        /// The shared interceptor; it exists from the first StartInputInterceptor on.
        /// </summary>
        public static InputInterceptor GlobalInputInterceptor
        {
            get { return s_global; }
        }

        public static void StartInputInterceptor()
        {
            if (s_global == null)
                s_global = new InputInterceptor();
            if (s_users++ == 0)
                s_global.Start();
        }

        public static void EndInputInterceptor()
        {
            if (s_users == 0)
                return;
            if (--s_users == 0)
                s_global.Stop();
        }
        #endregion

        #region Watching
        private InputInterceptor()
        {
            m_timer = new Timer();
            m_timer.Interval = POLL_INTERVAL;
            m_timer.Tick += new EventHandler(OnTimerTick);
        }

        private void Start()
        {
            m_lastPosition = Control.MousePosition;
            m_lastButtons = Control.MouseButtons;
            Application.AddMessageFilter(this);
            m_timer.Start();
        }

        private void Stop()
        {
            m_timer.Stop();
            Application.RemoveMessageFilter(this);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            Point position = Control.MousePosition;
            MouseButtons buttons = Control.MouseButtons;

            MouseButtons pressed = buttons & ~m_lastButtons;
            MouseButtons released = m_lastButtons & ~buttons;
            bool moved = position != m_lastPosition;

            m_lastPosition = position;
            m_lastButtons = buttons;

            if (OnMouseActivity == null)
                return;

            if (moved)
                OnMouseActivity(this, new MouseEventArgs(MouseButtons.None, 0, position.X, position.Y, 0));
            if (pressed != MouseButtons.None)
                OnMouseActivity(this, new MouseEventArgs(pressed, 1, position.X, position.Y, 0));
            if (released != MouseButtons.None)
                OnMouseActivity(this, new MouseEventArgs(released, 0, position.X, position.Y, 0));
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) && KeyUp != null)
            {
                Keys key = (Keys)((int)(long)m.WParam & (int)Keys.KeyCode);
                KeyUp(this, new KeyEventArgs(key | Control.ModifierKeys));
            }
            // The message goes on to its window as well.
            return false;
        }
        #endregion
    }
}
