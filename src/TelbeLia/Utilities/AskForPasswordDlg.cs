/*
 * Asks for the password of a protected zip archive; the caller reads it from Password after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class AskForPasswordDlg : Form
	{
		private Label lblQuestion;
		private TextBox txtPassword;
		private Button btnOk;
		private Button btnCancel;

		public AskForPasswordDlg()
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
			{
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
		}

		public string Password
		{
			get { return txtPassword.Text; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblQuestion = new Label();
			this.txtPassword = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new Point(8, 8);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new Size(320, 16);
			this.lblQuestion.TabIndex = 0;
			this.lblQuestion.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new Point(8, 28);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(320, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.TextChanged += new EventHandler(this.txtPassword_TextChanged);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new Point(172, 60);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(253, 60);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// AskForPasswordDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(336, 92);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskForPasswordDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Password";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void txtPassword_TextChanged(object sender, EventArgs e)
		{
			btnOk.Enabled = txtPassword.Text.Length > 0;
		}
	}
}
