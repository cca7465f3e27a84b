/*
 * Lays four three-character text boxes side by side, one per dotted part, and accepts only digits
 * and control keys in them. Left and Right move focus into the neighbouring box when the caret
 * reaches a box edge. Address spreads a dotted string across the boxes and joins them back from
 * parsed numbers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
	/// <summary>
	/// An IP address control that lets the user enter a valid IP Address
	/// by limiting the user input.
	/// </summary>
	[ToolboxBitmap(typeof(IPAddressControl))]
	[ToolboxItem(true)]
	public class IPAddressControl : System.Windows.Forms.UserControl
	{
		public const String LOCAL_HOST="127.0.0.1";
		private System.Windows.Forms.TextBox textBoxAddr4;
		private System.Windows.Forms.TextBox textBoxAddr3;
		private System.Windows.Forms.TextBox textBoxAddr2;
		private System.Windows.Forms.TextBox textBoxAddr1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public IPAddressControl()
		{
			InitializeComponent();
			// The boxes start filled so that reading Address right after construction does not hit
			// an empty box.
			Address=LOCAL_HOST;
		}

		#region Component Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxAddr4 = new System.Windows.Forms.TextBox();
			this.textBoxAddr3 = new System.Windows.Forms.TextBox();
			this.textBoxAddr2 = new System.Windows.Forms.TextBox();
			this.textBoxAddr1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBoxAddr4
			// 
			this.textBoxAddr4.Location = new System.Drawing.Point(144, 0);
			this.textBoxAddr4.MaxLength = 3;
			this.textBoxAddr4.Name = "textBoxAddr4";
			this.textBoxAddr4.Size = new System.Drawing.Size(48, 20);
			this.textBoxAddr4.TabIndex = 3;
			this.textBoxAddr4.Text = "";
			this.textBoxAddr4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxAddr4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAddr_KeyPress);
			this.textBoxAddr4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxAddr_KeyUp);
			// 
			// textBoxAddr3
			// 
			this.textBoxAddr3.Location = new System.Drawing.Point(96, 0);
			this.textBoxAddr3.MaxLength = 3;
			this.textBoxAddr3.Name = "textBoxAddr3";
			this.textBoxAddr3.Size = new System.Drawing.Size(48, 20);
			this.textBoxAddr3.TabIndex = 2;
			this.textBoxAddr3.Text = "";
			this.textBoxAddr3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxAddr3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAddr_KeyPress);
			this.textBoxAddr3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxAddr_KeyUp);
			// 
			// textBoxAddr2
			// 
			this.textBoxAddr2.Location = new System.Drawing.Point(48, 0);
			this.textBoxAddr2.MaxLength = 3;
			this.textBoxAddr2.Name = "textBoxAddr2";
			this.textBoxAddr2.Size = new System.Drawing.Size(48, 20);
			this.textBoxAddr2.TabIndex = 1;
			this.textBoxAddr2.Text = "";
			this.textBoxAddr2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxAddr2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAddr_KeyPress);
			this.textBoxAddr2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxAddr_KeyUp);
			// 
			// textBoxAddr1
			// 
			this.textBoxAddr1.AllowDrop = true;
			this.textBoxAddr1.AutoSize = false;
			this.textBoxAddr1.Location = new System.Drawing.Point(0, 0);
			this.textBoxAddr1.MaxLength = 3;
			this.textBoxAddr1.Name = "textBoxAddr1";
			this.textBoxAddr1.Size = new System.Drawing.Size(48, 20);
			this.textBoxAddr1.TabIndex = 0;
			this.textBoxAddr1.Text = "";
			this.textBoxAddr1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxAddr1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAddr_KeyPress);
			this.textBoxAddr1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxAddr_KeyUp);
			// 
			// IPAddressControl
			// 
			this.Controls.Add(this.textBoxAddr4);
			this.Controls.Add(this.textBoxAddr3);
			this.Controls.Add(this.textBoxAddr2);
			this.Controls.Add(this.textBoxAddr1);
			this.Name = "IPAddressControl";
			this.Size = new System.Drawing.Size(192, 20);
			this.ResumeLayout(false);

		}
		#endregion			
		private void textBoxAddr_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Control characters such as Backspace pass through; any other non-digit is swallowed.
			e.Handled = !Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar);
		}
		private void textBoxAddr_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			TextBox tbx = (TextBox)sender;
			Control next	= null;
			if (e.KeyCode == Keys.Left)
			{
				// Left at position 0 moves to the previous box in tab order. Tab indices 0 to 3
				// run from the leftmost box to the rightmost, and on the first box no earlier
				// control is found, so nothing moves.
				if (tbx.SelectionStart == 0)
					next = GetNextControl(tbx,false);
			}
			else if (e.KeyCode == Keys.Right)
			{
				// Right with the caret after the last character moves to the next box in the same
				// way.
				if (tbx.SelectionStart == tbx.Text.Length) 
					next = GetNextControl(tbx,true);
			}
			if (next != null)
				next.Focus();
		}
		/// <summary>
		/// Returns the IP address entered by user
		/// </summary>
		/// <remarks>
		/// Setting the IP address forces the user control to populate the fields. Use
		/// a valid IP address format (N.N.N.N) where N is 0..255.
		/// </remarks>
		public string Address
		{
			set
			{
				// Parts beyond the fourth are ignored, and fewer than four parts throws
				// IndexOutOfRangeException on the missing index.
				String[] addr = value.Split('.');
				textBoxAddr1.Text=addr[0];
				textBoxAddr2.Text=addr[1];
				textBoxAddr3.Text=addr[2];
				textBoxAddr4.Text=addr[3];
			}
			get
			{
				// Each box goes through Int32.Parse, so leading zeros disappear: "010" reads back
				// as "10". An empty box reads as 0.
				String address =  Int32.Parse("0" + textBoxAddr1.Text) + "." +
					Int32.Parse("0" + textBoxAddr2.Text) + "." +
					Int32.Parse("0" + textBoxAddr3.Text)+ "." +
					Int32.Parse("0" + textBoxAddr4.Text);
				return address;
			} 
		}
	}
}
