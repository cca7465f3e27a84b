/*
 * Asks for a key number typed in hexadecimal or decimal and returns it as a long. The radio
 * buttons set _show_as_hex, which drives the key filter, the parsing in HaspNumber and the rewrite
 * of the text when the base changes. If the caller sets ControlHaspNumber first, OK closes the
 * dialog only when the typed number equals it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using TelbeLia.Utilities;

namespace TelbeLia.HaspUtil
{
	public class EnterHaspIdDlg : System.Windows.Forms.Form
	{
		#region Controls
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBoxInsert;
		private System.Windows.Forms.TextBox txtHaspKeyId;
		private System.Windows.Forms.RadioButton radHex;
		private System.Windows.Forms.RadioButton radDec;
		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private bool _show_as_hex = true;
		private string _hex_letters = "ABCDEF"; 

		/// <summary>
		/// Builds the controls without applying ApplicationTexts, unlike the parameterless
		/// constructor.
		/// </summary>
		public EnterHaspIdDlg( bool forTexts )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public EnterHaspIdDlg()
		{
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
				if (components != null) 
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
			this.txtHaspKeyId = new System.Windows.Forms.TextBox();
			this.radHex = new System.Windows.Forms.RadioButton();
			this.radDec = new System.Windows.Forms.RadioButton();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelButtons.BackColor = System.Drawing.SystemColors.Window;
			this.panelButtons.Controls.Add(this.btnOk);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Location = new System.Drawing.Point(0, 116);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(404, 64);
			this.panelButtons.TabIndex = 0;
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
            this.label1.Location = new System.Drawing.Point(136, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(248, 32);
			this.label1.TabIndex = 6;
            this.label1.Text = "Please enter HASP key number  and click on OK button.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxInsert
			// 
			this.pictureBoxInsert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxInsert.Image")));
			this.pictureBoxInsert.Location = new System.Drawing.Point(8, 8);
			this.pictureBoxInsert.Name = "pictureBoxInsert";
			this.pictureBoxInsert.Size = new System.Drawing.Size(120, 102);
			this.pictureBoxInsert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxInsert.TabIndex = 5;
			this.pictureBoxInsert.TabStop = false;
			// 
			// txtHaspKeyId
			// 
            this.txtHaspKeyId.Location = new System.Drawing.Point(136, 49);
			this.txtHaspKeyId.Name = "txtHaspKeyId";
			this.txtHaspKeyId.Size = new System.Drawing.Size(248, 20);
			this.txtHaspKeyId.TabIndex = 1;
			this.txtHaspKeyId.Text = "";
			this.txtHaspKeyId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtHaspKeyId_KeyPress);
			// 
			// radHex
			// 
			this.radHex.Location = new System.Drawing.Point(240, 80);
			this.radHex.Name = "radHex";
			this.radHex.Size = new System.Drawing.Size(64, 16);
			this.radHex.TabIndex = 4;
			this.radHex.Text = "Hex";
			this.radHex.CheckedChanged += new System.EventHandler(this.rad_CheckedChanged);
			// 
			// radDec
			// 
			this.radDec.Location = new System.Drawing.Point(320, 80);
			this.radDec.Name = "radDec";
			this.radDec.Size = new System.Drawing.Size(64, 16);
			this.radDec.TabIndex = 3;
			this.radDec.Text = "Dec";
			// 
			// EnterHaspIdDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(394, 175);
			this.Controls.Add(this.txtHaspKeyId);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBoxInsert);
			this.Controls.Add(this.radDec);
			this.Controls.Add(this.radHex);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterHaspNumberDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hasp tester";
			this.Load += new System.EventHandler(this.EnterHaspIdDlg_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.EnterHaspNuber_Paint);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void	EnterHaspNuber_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Color	backDark  = ControlPaint.Dark( this.BackColor );
			Color	backLight = ControlPaint.Light( this.BackColor );
			int		borderSize = SystemInformation.BorderSize.Height;
			// Draws a dark line two border widths above the button panel and a light line along
			// the panel's bottom edge.
			using( Pen penDark = new Pen(backDark, borderSize) )
				e.Graphics.DrawLine( penDark, this.panelButtons.Left, this.panelButtons.Top - 2*borderSize, this.panelButtons.Right, this.panelButtons.Top - 2*borderSize );
			using( Pen penLight = new Pen(backLight, borderSize) )
				e.Graphics.DrawLine( penLight, this.panelButtons.Left, this.panelButtons.Bottom - borderSize, this.panelButtons.Right, this.panelButtons.Bottom - borderSize );
		}

		private void rad_CheckedChanged(object sender, System.EventArgs e)
		{
            _show_as_hex = radHex.Checked;
			// Empty text needs no conversion. Example: with "255" typed, picking Hex parses it as
			// decimal and shows "FF", and picking Dec parses "FF" as hex and shows "255". Text
			// that fails to parse or overflows is left unchanged.
			if( txtHaspKeyId.Text != String.Empty )
			{
				long iorg;
				try
				{
					if( _show_as_hex )
					{
						iorg = Convert.ToInt64( txtHaspKeyId.Text );
						txtHaspKeyId.Text = iorg.ToString("X");
					}
					else
					{
						iorg = Convert.ToInt64( txtHaspKeyId.Text, 16 );
						txtHaspKeyId.Text = iorg.ToString();
					}
				}
				catch( FormatException ) {}
				catch( OverflowException ) {}
			}
		}

		private void EnterHaspIdDlg_Load(object sender, System.EventArgs e)
		{
			// Setting radHex fires rad_CheckedChanged, which writes the same value back into
			// _show_as_hex. The text is still empty at this point, so nothing is converted.
			radDec.Checked = !( radHex.Checked = _show_as_hex );
		}

		private void txtHaspKeyId_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Setting Handled to true rejects the key. Control keys such as Backspace pass, digits
			// pass, and the letters A to F in either case pass only in hex mode.
			if( e.Handled = !Char.IsControl(e.KeyChar) )
			{
				if( e.Handled = !Char.IsDigit( e.KeyChar ) )
				{
					if( _show_as_hex )
					{
						e.Handled = _hex_letters.IndexOf(Char.ToUpper( e.KeyChar )) == -1;
					}
				}
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// A value of -1 means no expected number was set. A different number leaves the dialog
			// open.
			if( ControlHaspNumber == -1 || ControlHaspNumber == HaspNumber )
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		
		public long HaspNumber
		{
			get{
				// Empty text reads as 0. Otherwise the text is parsed in the selected base, so
				// "FF" in hex mode gives 255.
				return ( txtHaspKeyId.Text == String.Empty ) ? 0: Convert.ToInt64( txtHaspKeyId.Text, _show_as_hex ? 16 : 10 );
			}
		}
		public long ControlHaspNumber = -1;
	}
}
