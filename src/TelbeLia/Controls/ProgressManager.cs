/*
 * Progress reporting for the application, done in two ways. The public methods pass setup,
 * advancing, stepping and teardown straight to static calls on XCode. The private methods drive a
 * ProgressSimpleDlg instead: ProgressThreadFunc builds it from a packed argument list and runs it
 * modally on the calling thread, SetProgressValue moves its bar and puts the percentage in its
 * caption, and CloseProgressDlg closes it. The dialog path shares m_progressDlg, m_title and
 * m_progressThread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

using ObdeVan;

namespace TelbeLia.Controls
{
    public class ProgressManager
    {
        #region Members
        protected delegate void InvokeHandler();
        protected object m_lock = new object();
        /// <summary>
        /// Base caption kept apart from the dialog text, so SetProgressValue rebuilds "title (NN%)"
        /// each time instead of adding percentages onto an earlier one.
        /// </summary>
        protected string m_title = String.Empty;
        protected Thread m_progressThread = null;
        protected ProgressSimpleDlg m_progressDlg = null;
        #endregion

        #region Constructors

        public ProgressManager()
        {
        }

        #endregion

        #region General
        /// <summary>
        /// ServiceNotification lets the box appear without an owner window.
        /// </summary>
        private void OnException(Exception e)
        {
            MessageBox.Show("Message:\n" + e.Message + "\n\nStackTrace:\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        #endregion

        #region Init

        /// <summary>
        /// The param list is positional: [0] minimum, [1] maximum, [2] step, [3] title, [4] flag
        /// passed to the dialog constructor, [5] AutoResetEvent to signal.
        /// </summary>
        private void ProgressThreadFunc(object   param )
        {
            List<object> arr = (List<object>)param;
            AutoResetEvent waitHandle = (AutoResetEvent)arr[5];

            m_progressDlg = new ProgressSimpleDlg((bool)arr[4]);
            m_progressDlg.progressBar.Minimum = (int)arr[0];
            m_progressDlg.progressBar.Maximum = (int)arr[1];
            m_progressDlg.progressBar.Step = (int)arr[2];
            m_progressDlg.Text =  m_title =  (string)arr[3];
            // The event is set once the window handle exists, so a thread waiting on it resumes
            // only after the dialog window is real.
            m_progressDlg.HandleCreated += delegate(object   sender, System.EventArgs e) { waitHandle.Set(); };

            // Modal loop runs on this thread and returns only when the dialog closes.
            m_progressDlg.ShowDialog();
        }

        /// <summary>
        /// Passes min, max and step to XCode.PrgoressBarInit. The other overloads all land here,
        /// with form defaulting to null and leftToRight to true.
        /// </summary>
        public void InitProgressDisplay(Form form, int min, int max, int step, string title, bool leftToRight)
        {
            XCode.PrgoressBarInit(min, max, step);
        }

        public void InitProgressDisplay( Form form, int min, int max, int step, string title)
        {
            InitProgressDisplay( form, min, max, step, title, true );
        }
        public void InitProgressDisplay( int min, int max, int step, string title, bool leftToRight)
        {
            InitProgressDisplay( null, min, max, step, title, leftToRight);
        }

        public void InitProgressDisplay( int min, int max, int step, string title)
        {
            InitProgressDisplay( null, min, max, step, title, true);
        }

        /// <summary>
        /// The field is cleared in finally, so even a failed Close leaves m_progressDlg null and a
        /// second call does nothing.
        /// </summary>
        private void CloseProgressDlg()
		{
			if (m_progressDlg != null)
			{
				try
				{
				    m_progressDlg.Close();
				}
				catch (Exception e)
				{
					OnException(e);
				}
				finally
				{
					m_progressDlg = null;
				}
			}
		}

        /// <summary>
        /// Counterpart to InitProgressDisplay; ends the display through XCode.EndProgressBar.
        /// </summary>
        public void CleanProgressDisplay()
        {
            XCode.EndProgressBar();
        }
        #endregion

        #region Update Progress

        private void UpdateProgressValue( int step)
        {
            XCode.ProgressBarStep(step);
        }

        public void UpdateProgress()
        {
            XCode.ProgressBarNext();
        }

        private void UpdateProgress(int step)
        {
            XCode.ProgressBarNext();
        }

        #endregion

        #region Other methods
        /// <summary>
        /// Clamps the value into the bar's range, then rounds the percentage. With min 0, max 200
        /// and value 73: 100*73/200 = 36.5, plus 0.5 truncates to 37, giving "title (37%)". A value
        /// of 250 is clamped to 200. When max equals min the caption is left unchanged, which
        /// avoids dividing by zero. Errors are shown through OnException and are not rethrown.
        /// </summary>
        private void SetProgressValue( int value )
        {
            try
            {
                if ( m_progressDlg != null && (m_progressThread != null ? m_progressThread.IsAlive : false))
                {
                    m_progressDlg.progressBar.Value = Math.Max( m_progressDlg.progressBar.Minimum, Math.Min( m_progressDlg.progressBar.Maximum, value ));
                    if (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum > 0)
                        m_progressDlg.Text = String.Format("{0} ({1}%)",  m_title, (int) (100.0 * (m_progressDlg.progressBar.Value - m_progressDlg.progressBar.Minimum) / (m_progressDlg.progressBar.Maximum - m_progressDlg.progressBar.Minimum) + 0.5));
                    m_progressDlg.Refresh();
                }
            }
            catch (Exception e)
            {
                OnException(e);
            }
        }

        /// <summary>
        /// Makes the same XCode.ProgressBarStep call as UpdateProgressValue.
        /// </summary>
        public void SetProgress(int  value)
        {
            XCode.ProgressBarStep(value);
        }

        #endregion
    }
}
