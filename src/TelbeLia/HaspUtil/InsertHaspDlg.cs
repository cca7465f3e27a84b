/*
 * Modal Windows Forms dialog that shows a picture and asks the user to insert a Hasp into a USB
 * port, returning OK or Cancel. OK is set in btnOk_Click. Cancel comes from the button's
 * DialogResult and the form's CancelButton, so Escape also cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.HaspUtil
{
	/// <summary>
	/// Summary description for InsertHaspDlg.
	/// </summary>
    public class InsertHaspDlg : System.Windows.Forms.Form
	{
        private Button btnOk;
        private Button btnCancel;
		private System.Windows.Forms.PictureBox pictureBoxInsert;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
        private Panel panelButtons;

		/// <summary>
		/// Builds the dialog without calling SetDialogTexts, so the texts set in
		/// InitializeComponent stay as they are.
		/// </summary>
		public InsertHaspDlg(Boolean forTexts)
		{
			InitializeComponent();
		}

		public InsertHaspDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Texts are replaced through SetDialogTexts only when Global exists; otherwise the
            // texts set in InitializeComponent remain.
            if (TelbeLia.Utilities.ApplicationTexts.Global != null)
            {
                TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
            }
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InsertHaspDlg));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBoxInsert = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.BackColor = System.Drawing.SystemColors.Control;
            this.btnOk.Location = new System.Drawing.Point(43, 21);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(147, 21);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // pictureBoxInsert
            // 
            this.pictureBoxInsert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxInsert.Image")));
            this.pictureBoxInsert.Location = new System.Drawing.Point(9, 8);
            this.pictureBoxInsert.Name = "pictureBoxInsert";
            this.pictureBoxInsert.Size = new System.Drawing.Size(247, 120);
            this.pictureBoxInsert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxInsert.TabIndex = 2;
            this.pictureBoxInsert.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(8, 136);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(248, 56);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please insert your Hasp  into an USB port and then click  Ok.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.Window;
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Location = new System.Drawing.Point(0, 198);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(272, 64);
            this.panelButtons.TabIndex = 0;
            // 
            // InsertHaspDlg
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(264, 261);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBoxInsert);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertHaspDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Insert hasp ";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.InsertHaspDlg_Paint);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Draws two lines across the button panel's width: one above its top edge in a darker
        /// shade of the form color, and one along its bottom edge in a lighter shade. Line
        /// thickness follows the system border height.
        /// </summary>
        private void InsertHaspDlg_Paint(object sender, PaintEventArgs e)
        {
            Color light = ControlPaint.Dark(this.BackColor);
            Color dark = ControlPaint.Light(this.BackColor);
            int borderHeight = SystemInformation.BorderSize.Height;
            using (Pen lightPen = new Pen(light, borderHeight))
            using (Pen darkPen = new Pen(dark, borderHeight))
            {
                e.Graphics.DrawLine(lightPen, this.panelButtons.Left, this.panelButtons.Top - 2 * borderHeight, this.panelButtons.Right, this.panelButtons.Top - 2 * borderHeight);
                e.Graphics.DrawLine(darkPen, this.panelButtons.Left, this.panelButtons.Bottom - borderHeight, this.panelButtons.Right, this.panelButtons.Bottom - borderHeight);
            }
        }

        /// <summary>
        /// Sets OK before closing so the caller sees OK; Enter runs the same handler through
        /// AcceptButton.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
	}
}
