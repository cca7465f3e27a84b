/*
 * Shows a progress dialog on its own background thread so a caller's long-running work can report
 * progress while the dialog keeps pumping messages. InitProgressDisplay starts that thread and
 * blocks until the dialog's window handle exists. SetProgress and UpdateProgress then marshal onto
 * the dialog thread through Invoke to clamp the bar value and append a percentage to the title,
 * and CleanProgressDisplay closes the dialog the same way. The public entry points share
 * m_progressDlg and m_progressThread under m_lock, and updates and closing are skipped unless the
 * dialog exists and its thread is alive. Caught exceptions are shown in a message box instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class MacUIProgressManager
    {
        /// <summary>
        /// Serializes the public entry points, so creation, updates and closing never interleave.
        /// </summary>
        protected object m_lock = new object();
        protected string m_title = string.Empty;
        protected Thread m_progressThread = null;
        protected ProgressSimpleDlg m_progressDlg = null;

        /// <summary>
        /// Every catch block in this class routes here, showing the message and stack trace instead
        /// of rethrowing.
        /// </summary>
        private void OnException(Exception e)
        {
            MessageBox.Show("Message:\n" + e.Message + "\n\nStackTrace:\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        public MacUIProgressManager() { }

        public void InitProgressDisplay(Form form, int min, int max, int step, string title, bool leftToRight)
        {
            lock (m_lock)
            {
                try
                {
                    // An earlier dialog thread that is still running is aborted first, so one
                    // manager drives at most one dialog thread.
                    if (m_progressThread != null)
                    {
                        if (m_progressThread.IsAlive)
                        {
                            try { m_progressThread.Abort(); } catch (Exception e) { OnException(e); }
                            finally { m_progressThread = null; }
                        }
                    }

                    // Signalled from the dialog's HandleCreated, so WaitOne returns only once
                    // m_progressDlg is assigned and has a handle that later Invoke calls can
                    // marshal through.
                    AutoResetEvent autoResetEvent = new AutoResetEvent(false);
                    // ProgressThreadFunc reads these back by position (0 min, 1 max, 2 step, 3
                    // title, 4 leftToRight, 5 event), so the two must change together.
                    List<object> param = new List<object>(new object[] { min, max, step, title, leftToRight, autoResetEvent });
                    m_progressThread = new Thread(new ParameterizedThreadStart(ProgressThreadFunc));
                    // Background, so an open dialog does not keep the process alive.
                    m_progressThread.IsBackground = true;
                    m_progressThread.Start(param);
                    // Blocks while still holding m_lock, so other public calls wait until the
                    // dialog is ready.
                    autoResetEvent.WaitOne();
                }
                catch (Exception e) { OnException(e); }
            }
        }

        /// <summary>
        /// ShowDialog runs the dialog's message loop on this thread until it is closed, which is
        /// why every update from other threads goes through Invoke.
        /// </summary>
        private void ProgressThreadFunc(object param)
        {
            List<object> lst = (List<object>)param;
            AutoResetEvent autoResetEvent = (AutoResetEvent)lst[5];
            m_progressDlg = new ProgressSimpleDlg((bool)lst[4]);
            m_progressDlg.TopMost = true;
            m_progressDlg.WindowState = FormWindowState.Normal;
            m_progressDlg.StartPosition = FormStartPosition.CenterScreen;
            m_progressDlg.progressBar.Minimum = (int)lst[0];
            m_progressDlg.progressBar.Maximum = (int)lst[1];
            m_progressDlg.progressBar.Step = (int)lst[2];
            // The base title is also kept in m_title so the percentage suffix can be rebuilt
            // without accumulating.
            m_progressDlg.Text = m_title = (string)lst[3];
            m_progressDlg.HandleCreated += delegate(object sender, EventArgs e) { autoResetEvent.Set(); };
            // CloseProgressDlg nulls m_progressDlg while ShowDialog is still returning, so Dispose
            // works on this local reference.
            ProgressSimpleDlg dlg = m_progressDlg;
            dlg.ShowDialog();
            dlg.BringToFront();
            dlg.Dispose();
        }

        /// <summary>
        /// The overloads default form to null and leftToRight to true.
        /// </summary>
        public void InitProgressDisplay(Form form, int min, int max, int step, string title)
        {
            InitProgressDisplay(form, min, max, step, title, true);
        }

        public void InitProgressDisplay(int min, int max, int step, string title, bool leftToRight)
        {
            InitProgressDisplay(null, min, max, step, title, leftToRight);
        }

        public void InitProgressDisplay(int min, int max, int step, string title)
        {
            InitProgressDisplay(null, min, max, step, title, true);
        }

        /// <summary>
        /// Must run on the dialog thread; closing ends ShowDialog, letting the thread dispose the
        /// dialog and exit. The field is nulled even if Close throws.
        /// </summary>
        private void CloseProgressDlg()
        {
            if (m_progressDlg != null)
            {
                try { m_progressDlg.Close(); }
                catch (Exception e) { OnException(e); }
                finally { m_progressDlg = null; }
            }
        }

        public void CleanProgressDisplay()
        {
            lock (m_lock)
            {
                if (m_progressDlg != null)
                {
                    if (m_progressThread != null ? m_progressThread.IsAlive : false)
                    {
                        if (m_progressDlg.InvokeRequired)
                        {
                            // Invoke is synchronous, so the caller resumes only after the dialog
                            // thread has run the close.
                            m_progressDlg.Invoke(new InvokeHandler(delegate
                            {
                                CloseProgressDlg();
                            }));
                        }
                        else
                        {
                            CloseProgressDlg();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds step and clamps to the bar's range, e.g. Minimum 0, Maximum 200, Value 195, step 10
        /// gives Min(200, 205) = 200.
        /// </summary>
        private void UpdateProgressValue(int step)
        {
            try
            {
                if (m_progressDlg != null)
                {
                    if (m_progressThread != null ? m_progressThread.IsAlive : false)
                    {
                        m_progressDlg.progressBar.Value = Math.Max(m_progressDlg.progressBar.Minimum, Math.Min(m_progressDlg.progressBar.Maximum, m_progressDlg.progressBar.Value + step));
                        // Skipped when the range is zero to avoid dividing by zero; e.g. range
                        // 0..3 with Value 1 gives 100*1/3 + 0.5 = 33.83, truncated to 33%.
                        if (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum > 0) m_progressDlg.Text = string.Format("{0} ({1}%)", m_title, (int)(100.0 * (m_progressDlg.progressBar.Value - m_progressDlg.progressBar.Minimum) / (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum) + 0.5));
                        m_progressDlg.Refresh();
                    }
                }
            }
            catch (Exception e) { OnException(e); }
        }

        /// <summary>
        /// Advances by the bar's own Step value; locking and thread marshalling happen in the
        /// private overload.
        /// </summary>
        public void UpdateProgress()
        {
            if (m_progressDlg != null)
            {
                if (m_progressThread != null ? m_progressThread.IsAlive : false)
                {
                    UpdateProgress(m_progressDlg.progressBar.Step);
                }
            }
        }

        private void UpdateProgress(int step)
        {
            lock (m_lock)
            {
                try
                {
                    if (m_progressDlg != null)
                    {
                        if (m_progressThread != null ? m_progressThread.IsAlive : false)
                        {
                            if (m_progressDlg.InvokeRequired)
                            {
                                m_progressDlg.Invoke(new InvokeHandler(delegate
                                {
                                    UpdateProgressValue(step);
                                }));
                            }
                            else
                            {
                                UpdateProgressValue(step);
                            }
                        }
                    }
                }
                catch (Exception e) { OnException(e); }
            }
        }

        private void SetProgressValue(int value)
        {
            try
            {
                if (m_progressDlg != null)
                {
                    if (m_progressThread != null ? m_progressThread.IsAlive : false)
                    {
                        // Clamped to the bar's range, e.g. with 0..100 a value of 150 becomes 100
                        // and -5 becomes 0.
                        m_progressDlg.progressBar.Value = Math.Max(m_progressDlg.progressBar.Minimum, Math.Min(m_progressDlg.progressBar.Maximum, value));
                        if (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum > 0) m_progressDlg.Text = string.Format("{0} ({1}%)", m_title, (int)(100.0 * (m_progressDlg.progressBar.Value - m_progressDlg.progressBar.Minimum) / (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum) + 0.5));
                        m_progressDlg.Refresh();
                    }
                }
            }
            catch (Exception e) { OnException(e); }
        }

        /// <summary>
        /// Sets an absolute value rather than an increment, marshalling to the dialog thread when
        /// called from elsewhere.
        /// </summary>
        public void SetProgress(int value)
        {
            lock (m_lock)
            {
                try
                {
                    if (m_progressDlg != null)
                    {
                        if (m_progressThread != null ? m_progressThread.IsAlive : false)
                        {
                            if (m_progressDlg.InvokeRequired)
                            {
                                m_progressDlg.Invoke(new InvokeHandler(delegate
                                {
                                    SetProgressValue(value);
                                }));
                            }
                            else
                            {
                                SetProgressValue(value);
                            }
                        }
                    }
                }
                catch (Exception e) { OnException(e); }
            }
        }

        /// <summary>
        /// Parameterless delegate used to wrap the anonymous methods passed to Invoke.
        /// </summary>
        protected delegate void InvokeHandler();
    }
}
