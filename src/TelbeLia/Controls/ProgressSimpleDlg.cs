/*
 * A small window holding one progress bar, shown by the progress managers while long work runs.
 * The managers set the bar's range, step and value and the window's title themselves; the
 * constructor only picks the reading direction.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class ProgressSimpleDlg : Form
    {
        public ProgressBar progressBar;

        public ProgressSimpleDlg(bool leftToRight)
        {
            InitializeComponent();

            this.RightToLeft = leftToRight ? RightToLeft.No : RightToLeft.Yes;
            this.RightToLeftLayout = !leftToRight;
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
            // ProgressSimpleDlg
            // 
            this.ClientSize = new Size(384, 47);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "ProgressSimpleDlg";
            this.ResumeLayout(false);
        }
    }
}
