/*
 * A modeless progress window for work that runs on the window's own thread (order backup and
 * restore, copying folders, building sample images). InitProgressDisplay shows it over its owner
 * with the bar's range and step and a title; UpdateProgress advances the bar one step and shows
 * the percentage in the title; CleanProgressDisplay closes it. Callers may also drive progressBar
 * directly. InitProgressDisplay and UpdateProgress repaint at once, since the caller keeps the
 * thread busy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class ProgressDlg : Form
    {
        public ProgressBar progressBar;
        private string m_title = string.Empty;

        public ProgressDlg()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(360, 23);
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.TabIndex = 0;
            // 
            // ProgressDlg
            // 
            this.ClientSize = new Size(384, 47);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "ProgressDlg";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the window centred over owner (over the screen when owner is null).
        /// </summary>
        public void InitProgressDisplay(Form owner, int min, int max, int step, string title)
        {
            progressBar.Minimum = min;
            progressBar.Maximum = Math.Max(min, max);
            progressBar.Step = step;
            progressBar.Value = min;
            this.Text = m_title = title;

            if (owner != null)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = new Point(
                    owner.Left + (owner.Width - this.Width) / 2,
                    owner.Top + (owner.Height - this.Height) / 2);
                this.Show(owner);
            }
            else
            {
                this.Show();
            }
            this.Refresh();
        }

        public void UpdateProgress()
        {
            progressBar.PerformStep();
            int range = progressBar.Maximum - progressBar.Minimum;
            if (range > 0)
                this.Text = String.Format("{0} ({1}%)", m_title, (int)(100.0 * (progressBar.Value - progressBar.Minimum) / range + 0.5));
            this.Refresh();
        }

        public void CleanProgressDisplay()
        {
            this.Close();
        }
    }
}
