/*
 * Shows a modal question with Yes, Yes for all, No and No for all buttons and reports the choice
 * through Result. Each button handler stores its answer, sets DialogResult to OK and closes the
 * form. Escape clicks No for all through CancelButton, while the close box leaves DialogResult as
 * Cancel and Result unchanged. On load the form takes the main window's icon.
 */
#region Using

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

#endregion

#region TelbeLia

namespace TelbeLia.Utilities
{
	public class AskDlg : System.Windows.Forms.Form
	{
		#region properties
		public string Question
		{
		    get { return lblQuestion.Text; }
		    set { lblQuestion.Text = value; }
		}

		/// <summary>
		/// Defaults to No, which is the answer kept when the form closes without a button click.
		/// </summary>
		private AskResult _result = AskResult.No;
		public AskResult Result
		{
			get { return _result; }
			set { _result = value; }
		}
		#endregion

		#region constructor

		public AskDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
		}

		public AskDlg(string Question)
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			this.Question = Question;
		}

		/// <summary>
		/// Skips SetDialogTexts, so the button texts set in InitializeComponent stay as they are.
		/// </summary>
		public AskDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#endregion

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region component designer
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelButton;
		private System.Windows.Forms.Button btnNoForAll;
		private System.Windows.Forms.Button btnNo;
		private System.Windows.Forms.Panel panelControl;
		private System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.Button btnYesForAll;
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelButton = new System.Windows.Forms.Panel();
			this.btnYesForAll = new System.Windows.Forms.Button();
			this.btnYes = new System.Windows.Forms.Button();
			this.btnNoForAll = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.panelControl = new System.Windows.Forms.Panel();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.panelMain.SuspendLayout();
			this.panelButton.SuspendLayout();
			this.panelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.panelButton);
			this.panelMain.Controls.Add(this.panelControl);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(494, 141);
			this.panelMain.TabIndex = 76;
			//
			// panelButton
			// 
			this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.panelButton.BackColor = System.Drawing.SystemColors.Control;
			this.panelButton.Controls.Add(this.btnYesForAll);
			this.panelButton.Controls.Add(this.btnYes);
			this.panelButton.Controls.Add(this.btnNoForAll);
			this.panelButton.Controls.Add(this.btnNo);
			this.panelButton.Location = new System.Drawing.Point(0, 98);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(494, 42);
			this.panelButton.TabIndex = 0;
			this.panelButton.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButton_Paint);
			// 
			// btnYesForAll
			// 
			this.btnYesForAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnYesForAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnYesForAll.Location = new System.Drawing.Point(248, 10);
			this.btnYesForAll.Name = "btnYesForAll";
			this.btnYesForAll.TabIndex = 1;
			this.btnYesForAll.Text = "Yes for all";
			this.btnYesForAll.Click += new System.EventHandler(this.btnYesForAll_Click);
			// 
			// btnYes
			// 
			this.btnYes.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnYes.Location = new System.Drawing.Point(168, 10);
			this.btnYes.Name = "btnYes";
			this.btnYes.TabIndex = 0;
			this.btnYes.Text = "Yes";
			this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
			// 
			// btnNoForAll
			// 
			this.btnNoForAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnNoForAll.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnNoForAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNoForAll.Location = new System.Drawing.Point(406, 10);
			this.btnNoForAll.Name = "btnNoForAll";
			this.btnNoForAll.TabIndex = 3;
			this.btnNoForAll.Text = "No for all";
			this.btnNoForAll.Click += new System.EventHandler(this.btnNoForAll_Click);
			// 
			// btnNo
			// 
			this.btnNo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNo.Location = new System.Drawing.Point(326, 10);
			this.btnNo.Name = "btnNo";
			this.btnNo.TabIndex = 2;
			this.btnNo.Text = "No";
			this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
			// 
			// panelControl
			// 
			this.panelControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.panelControl.Controls.Add(this.lblQuestion);
			this.panelControl.Controls.Add(this.pictureBox);
			this.panelControl.Location = new System.Drawing.Point(0, 0);
			this.panelControl.Name = "panelControl";
			this.panelControl.Size = new System.Drawing.Size(494, 98);
			this.panelControl.TabIndex = 1;
			// 
			// lblQuestion
			// 
			this.lblQuestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.lblQuestion.Location = new System.Drawing.Point(96, 25);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(368, 48);
			this.lblQuestion.TabIndex = 1;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(25, 25);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(48, 48);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 2;
			this.pictureBox.TabStop = false;
			// 
			// AskDlg
			// 
			this.AcceptButton = this.btnYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnNoForAll;
			this.ClientSize = new System.Drawing.Size(494, 141);
			this.Controls.Add(this.panelMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AskDlg_Load);
			this.panelMain.ResumeLayout(false);
			this.panelButton.ResumeLayout(false);
			this.panelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		private void panelButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Color controlLightLight = ControlPaint.Light(SystemColors.Control);
			Color controlDarkDark = ControlPaint.DarkDark(SystemColors.Control);

			// Draws a dark line with a light one below it across the top of the button panel, each
			// one border width thick, as an etched separator.
			int size = SystemInformation.BorderSize.Width;

			using (Pen darkPen = new Pen(controlDarkDark, size))
				e.Graphics.DrawLine(darkPen, 0, size, panelButton.Width, size);
			using (Pen lightPen = new Pen(controlLightLight, size))
				e.Graphics.DrawLine(lightPen, 0, 2*size, panelButton.Width, 2*size);
		}

		private void btnYes_Click(object sender, System.EventArgs e)
		{
			Result = AskResult.Yes;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnYesForAll_Click(object sender, System.EventArgs e)
		{
			Result = AskResult.YesForAll;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Every answer sets DialogResult to OK, including No, so callers must read the answer from
		/// Result.
		/// </summary>
		private void btnNo_Click(object sender, System.EventArgs e)
		{
			Result = AskResult.No;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnNoForAll_Click(object sender, System.EventArgs e)
		{
			Result = AskResult.NoForAll;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

        private void AskDlg_Load(object sender, System.EventArgs e)
        {
            OnLoad();
        }	


		private bool SetMainFormIcon()
		{
			bool bRet = false;
			try
			{
				// Uses the icon of this process's main window when that window is a form. Any
				// failure, such as a missing main window, keeps the default icon and returns
				// false.
				Icon = ((Form)Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle)).Icon;
				bRet = true;
			}
			catch
			{
				bRet = false;
			}
			return bRet;
		}

		private void OnLoad()
		{
			SetMainFormIcon();
		}
      
	    #endregion
	} //end of class AskDlg
} //end of namespace TelbeLia.Utilities
#endregion
