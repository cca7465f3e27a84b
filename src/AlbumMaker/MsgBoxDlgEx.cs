/*
 * The message box of the shopping basket wizard: the text above one OK button, under the given
 * caption. Built with autoClose, the box also closes by itself after the given number of seconds,
 * counting them down on the OK button; the order confirmations and the coupon notice use it so.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

namespace AlbumMaker
{
	public class MsgBoxDlgEx : Form
	{
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;

		private Label lblText;
		private Button btnOK;
		private Timer timerClose;

		private string m_okText = "OK";
		private int m_secondsLeft = 0;

		public MsgBoxDlgEx(string text, string caption) : this(text, caption, false, 0)
		{
		}

		public MsgBoxDlgEx(string text, string caption, bool autoClose, int seconds)
		{
			InitializeComponent();
			this.Text = caption;
			lblText.Text = text;
			FitText();

			if (autoClose && seconds > 0)
			{
				m_secondsLeft = seconds;
				btnOK.Text = m_okText + " (" + m_secondsLeft + ")";
				timerClose.Start();
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (!this.DesignMode && ApplicationTexts.Global != null && ApplicationTexts.Global.RightToLeft)
					cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);
				return cp;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblText = new Label();
			this.btnOK = new Button();
			this.timerClose = new Timer();
			this.SuspendLayout();
			// 
			// lblText
			// 
			this.lblText.Location = new Point(16, 16);
			this.lblText.Name = "lblText";
			this.lblText.Size = new Size(368, 40);
			this.lblText.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(160, 68);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(80, 25);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// timerClose
			// 
			this.timerClose.Interval = 1000;
			this.timerClose.Tick += new EventHandler(this.timerClose_Tick);
			// 
			// MsgBoxDlgEx
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(400, 104);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.btnOK);
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(177)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MsgBoxDlgEx";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Grows the box downwards so every line of the text shows at the label's width.
		/// </summary>
		private void FitText()
		{
			Size textSize = TextRenderer.MeasureText(lblText.Text, lblText.Font, new Size(lblText.Width, int.MaxValue), TextFormatFlags.WordBreak);
			int grow = Math.Max(0, textSize.Height - lblText.Height);
			lblText.Height += grow;
			btnOK.Top += grow;
			this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + grow);
		}

		private void timerClose_Tick(object sender, EventArgs e)
		{
			m_secondsLeft--;
			if (m_secondsLeft > 0)
			{
				btnOK.Text = m_okText + " (" + m_secondsLeft + ")";
				return;
			}
			timerClose.Stop();
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timerClose.Dispose();
			base.Dispose(disposing);
		}
	}
}
