/*
 * Asks for a hardware key number and accepts only digits typed into one text box. The key filter
 * and the OK handler decide whether the dialog can close with OK, and the caller reads or presets
 * the number through HaspNumber.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using TelbeLia.Utilities;

namespace TelbeLia.HaspUtil
{
	public class EnterHaspNumberDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the digit count of int.MaxValue (10), which caps typed input; the text box's own
		/// MaxLength of 8 also limits the length.
		/// </summary>
		int max_len = int.MaxValue.ToString().Length;

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBoxInsert;
		private System.Windows.Forms.TextBox txtHaspKeyNumber;
		private System.Windows.Forms.Panel panelConrols;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Unlike the parameterless constructor, this one skips
		/// ApplicationTexts.Global.SetDialogTexts, so the designer's texts stay; the argument is
		/// not read.
		/// </summary>
		public EnterHaspNumberDlg(bool forTexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public EnterHaspNumberDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EnterHaspNumberDlg));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBoxInsert = new System.Windows.Forms.PictureBox();
			this.txtHaspKeyNumber = new System.Windows.Forms.TextBox();
			this.panelConrols = new System.Windows.Forms.Panel();
			this.panelButtons.SuspendLayout();
			this.panelConrols.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.SystemColors.Window;
			this.panelButtons.Controls.Add(this.btnOk);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 111);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(394, 64);
			this.panelButtons.TabIndex = 1;
			this.panelButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtons_Paint);
			// 
			// btnOk
			// 
			this.btnOk.BackColor = System.Drawing.SystemColors.Control;
			this.btnOk.Location = new System.Drawing.Point(117, 21);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(221, 21);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label1.Location = new System.Drawing.Point(136, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(248, 32);
			this.label1.TabIndex = 6;
			this.label1.Text = "Please enter your Hasp number and then click OK.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxInsert
			// 
			this.pictureBoxInsert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxInsert.Image")));
			this.pictureBoxInsert.Location = new System.Drawing.Point(8, 4);
			this.pictureBoxInsert.Name = "pictureBoxInsert";
			this.pictureBoxInsert.Size = new System.Drawing.Size(120, 102);
			this.pictureBoxInsert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxInsert.TabIndex = 5;
			this.pictureBoxInsert.TabStop = false;
			// 
			// txtHaspKeyNumber
			// 
			this.txtHaspKeyNumber.Location = new System.Drawing.Point(136, 45);
			this.txtHaspKeyNumber.MaxLength = 8;
			this.txtHaspKeyNumber.Name = "txtHaspKeyNumber";
			this.txtHaspKeyNumber.Size = new System.Drawing.Size(248, 20);
			this.txtHaspKeyNumber.TabIndex = 0;
			this.txtHaspKeyNumber.Text = "";
			this.txtHaspKeyNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtHaspKeyNumber_KeyPress);
			// 
			// panelConrols
			// 
			this.panelConrols.Controls.Add(this.pictureBoxInsert);
			this.panelConrols.Controls.Add(this.txtHaspKeyNumber);
			this.panelConrols.Controls.Add(this.label1);
			this.panelConrols.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelConrols.Location = new System.Drawing.Point(0, 0);
			this.panelConrols.Name = "panelConrols";
			this.panelConrols.Size = new System.Drawing.Size(394, 111);
			this.panelConrols.TabIndex = 0;
			// 
			// EnterHaspNumberDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(394, 175);
			this.Controls.Add(this.panelConrols);
			this.Controls.Add(this.panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterHaspNumberDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Hasp number";
			this.Load += new System.EventHandler(this.EnterHaspNumberDlg_Load);
			this.panelButtons.ResumeLayout(false);
			this.panelConrols.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Control keys such as Backspace always pass. Any other key is rejected once the text
		/// reaches max_len, and otherwise rejected unless it is a digit.
		/// </summary>
		private void txtHaspKeyNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if( (e.Handled = !Char.IsControl(e.KeyChar)) )
			{
				if( !(e.Handled = (txtHaspKeyNumber.Text.Length >= max_len)) ) e.Handled = !Char.IsDigit( e.KeyChar );
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Empty or whitespace-only input leaves the dialog open, because DialogResult is not
			// set and Close is not called.
			if(txtHaspKeyNumber.Text.Trim() != String.Empty)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void panelButtons_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws a dark line, then a light line one border width below it, across the top of
			// the button panel as an etched separator.
			System.Drawing.Color dark = ControlPaint.Dark(SystemColors.Control);
			System.Drawing.Color light = ControlPaint.Light(SystemColors.Control);
			int border_size = SystemInformation.BorderSize.Height;
			using( Pen darkPen = new Pen(dark, border_size) ) e.Graphics.DrawLine(darkPen, 0, border_size, panelButtons.Width, border_size);
			using( Pen lightPen = new Pen(light, border_size) ) e.Graphics.DrawLine(lightPen, 0, 2*border_size, panelButtons.Width, 2*border_size);
		}

		public int HaspNumber
		{
			get
			{
				// Empty text reads as 0; otherwise the text is parsed as base-10.
				if( txtHaspKeyNumber.Text == String.Empty ) return 0;
				else return Convert.ToInt32(txtHaspKeyNumber.Text, 10);
			}
			set
			{
				txtHaspKeyNumber.Text = value.ToString();
			}
		}

		private void EnterHaspNumberDlg_Load(object sender, System.EventArgs e)
		{
			// Puts the caret in the number box so the user can type at once.
			txtHaspKeyNumber.Focus();
		}
	}
}
