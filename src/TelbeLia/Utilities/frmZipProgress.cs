/*
 * A small topmost tool window with a single progress bar. Its caption shows ProgressTitle, or
 * "Zip" when that is blank, followed by the percentage set through SetProgress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	internal class frmZipProgress : Form
	{
		#region variables
		public string ProgressTitle = String.Empty;
		#endregion

		/// <summary>
		/// is _format
		/// </summary>
		private string _format = String.Empty;

		/// <summary>
		/// is frm Zip Progress Form
		/// </summary>
		internal frmZipProgress()
		{
			InitializeComponent();
		}

		/// <summary>
		/// is Dispose 
		/// </summary>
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

		private System.Windows.Forms.ProgressBar progressBar;
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 8);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(504, 23);
			this.progressBar.TabIndex = 0;
			// 
			// frmZipProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 38);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmZipProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.frmZipProgress_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region public methods
		public void SetProgress(int percent)
		{
			progressBar.Value = percent;
			// The percentage is scaled to the bar's range: with the default range 0 to 100 and a
			// value of 40, the caption reads "Zip (40%)".
			this.Text = String.Format(_format, (progressBar.Value * 100) /
						(progressBar.Maximum - progressBar.Minimum));
		}
		#endregion

		private void frmZipProgress_Load(object sender, EventArgs e)
		{
			// The caption format is built on Load, so ProgressTitle must be set before the form is
			// shown.
			_format = ((ProgressTitle = ProgressTitle.Trim())== String.Empty ? "Zip" : ProgressTitle) + " ({0}%)";
		}
	}
}
