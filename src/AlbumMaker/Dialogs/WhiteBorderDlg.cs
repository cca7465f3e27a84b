/*
 * A fixed dialog edits a border width and colour. The width is held in a numeric box clamped to
 * 0–10 with three decimals, and the colour is shown as the back colour of a picture box. On load,
 * a unit label is read from the shared configuration. The colour button opens a shared selection
 * dialog and copies the chosen colour into the picture box. When the global texts ask for
 * right-to-left, the constructor flips each control and CreateParams mirrors the window layout.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlbumMaker.Dialogs
{
	public class WhiteBorderDlg : System.Windows.Forms.Form
	{

		/// <summary>
		/// These are the Win32 extended styles for a mirrored window layout that child windows do
		/// not inherit.
		/// </summary>
		const int WS_EX_LAYOUTRTL = 0x00400000;
		const int WS_EX_NOINHERITLAYOUT= 0x00100000;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnSelectColor;
		private System.Windows.Forms.PictureBox picBackColor;
		private System.Windows.Forms.NumericUpDown numericBorderWidth;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblUnit;
		public double BorderWidth
		{
			get
			{
				return (double)numericBorderWidth.Value;
			}
			set
			{
				// Clamps to the box's range before assigning, since an out-of-range Value throws.
				// For example, with the designer's maximum of 10 and the default minimum of 0,
				// setting 12.5 stores 10 and setting -1 stores 0.
				numericBorderWidth.Value = (decimal) Math.Min(Math.Max((decimal)value,numericBorderWidth.Minimum),numericBorderWidth.Maximum);
			}
		}
		public Color BorderColor
		{
			get
			{
				return picBackColor.BackColor;
			}
			set
			{
				picBackColor.BackColor = value;
			}
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		protected AlbumMaker.Utils.CommonData m_commonData;
		private TelbeLia.Controls.ColorSelectionDlg m_selectColorDlg = new TelbeLia.Controls.ColorSelectionDlg();
		public WhiteBorderDlg(AlbumMaker.Utils.CommonData commonData)
		{
			InitializeComponent();
			TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
			m_commonData = commonData;
			// Only top-level controls are visited, and only after SetDialogTexts has run.
			for(int i=0;i<this.Controls.Count;i++)
			{
				Control c = this.Controls[i];
				if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
					c.RightToLeft = RightToLeft.Yes;
			}
		}
		/// <summary>
		/// Only builds the controls. It applies no texts, no right-to-left settings and no common
		/// data.
		/// </summary>
		public WhiteBorderDlg(bool forTexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
				if(m_selectColorDlg != null)
				{
					m_selectColorDlg.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WhiteBorderDlg));
			this.numericBorderWidth = new System.Windows.Forms.NumericUpDown();
			this.lblUnit = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.picBackColor = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnSelectColor = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericBorderWidth)).BeginInit();
			this.SuspendLayout();
			// 
			// numericBorderWidth
			// 
			this.numericBorderWidth.DecimalPlaces = 3;
			this.numericBorderWidth.Increment = new decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  65536});
			this.numericBorderWidth.Location = new System.Drawing.Point(128, 8);
			this.numericBorderWidth.Maximum = new decimal(new int[] {
																		10,
																		0,
																		0,
																		0});
			this.numericBorderWidth.Name = "numericBorderWidth";
			this.numericBorderWidth.TabIndex = 0;
			this.numericBorderWidth.Value = new decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			// 
			// lblUnit
			// 
			this.lblUnit.Location = new System.Drawing.Point(256, 8);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(32, 20);
			this.lblUnit.TabIndex = 1;
			this.lblUnit.Text = "Cm";
			this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(116, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Border width:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(288, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "White border attributes:";
			this.label2.Visible = false;
			// 
			// picBackColor
			// 
			this.picBackColor.BackColor = System.Drawing.Color.White;
			this.picBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picBackColor.Location = new System.Drawing.Point(128, 40);
			this.picBackColor.Name = "picBackColor";
			this.picBackColor.Size = new System.Drawing.Size(120, 32);
			this.picBackColor.TabIndex = 4;
			this.picBackColor.TabStop = false;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(116, 23);
			this.label3.TabIndex = 5;
			this.label3.Text = "Border color:";
			// 
			// btnSelectColor
			// 
			this.btnSelectColor.BackColor = System.Drawing.Color.White;
			this.btnSelectColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSelectColor.Location = new System.Drawing.Point(132, 44);
			this.btnSelectColor.Name = "btnSelectColor";
			this.btnSelectColor.Size = new System.Drawing.Size(112, 24);
			this.btnSelectColor.TabIndex = 6;
			this.btnSelectColor.Text = "Set color...";
			this.btnSelectColor.Click += new System.EventHandler(this.btnSelectColor_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(336, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(336, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.button2_Click);
			// 
			// WhiteBorderDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(418, 80);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSelectColor);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblUnit);
			this.Controls.Add(this.numericBorderWidth);
			this.Controls.Add(this.picBackColor);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WhiteBorderDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "White Border";
			this.Load += new System.EventHandler(this.WhiteBorderDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericBorderWidth)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		protected override CreateParams CreateParams
		{
			get
			{		
				CreateParams cp = base.CreateParams;        
				// Without the null check, reading CreateParams before the global texts exist would
				// throw while the window handle is being created.
				if (!DesignMode && (TelbeLia.Utilities.ApplicationTexts.Global != null))
				{
					if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
						cp.ExStyle |=  WS_EX_LAYOUTRTL|WS_EX_NOINHERITLAYOUT;
				}
				return cp;
			}
		}

		private void WhiteBorderDlg_Load(object sender, System.EventArgs e)
		{
			// Text entry 80 is shown when the configured unit is Cm, and entry 81 otherwise.
			lblUnit.Text = (m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm)?TelbeLia.Utilities.ApplicationTexts.Global.Text(80):TelbeLia.Utilities.ApplicationTexts.Global.Text(81);
		}
		/// <summary>
		/// The shared dialog instance is reused on every call. color is overwritten only when the
		/// user confirms with OK, so Cancel leaves it unchanged.
		/// </summary>
		bool SelectBackgroundColor(ref Color color)
		{
			bool res = false;
			lock (m_selectColorDlg)
			{
				m_selectColorDlg.SelectedColor = color;
				m_selectColorDlg.StartPosition = FormStartPosition.CenterScreen;
				m_selectColorDlg.ShowAdvancedMode = false;
				res = m_selectColorDlg.ShowDialog() == DialogResult.OK;
				if (res)
				{
					color = m_selectColorDlg.SelectedColor;
				}
			}
			return res;
		}
		/// <summary>
		/// Starts from the colour currently shown, so cancelling keeps it.
		/// </summary>
		private void btnSelectColor_Click(object sender, System.EventArgs e)
		{
			Color clr = picBackColor.BackColor;
			if (SelectBackgroundColor(ref clr))
			{
				picBackColor.BackColor = clr;
			}
		}
		private void button2_Click(object sender, System.EventArgs e)
		{

		}

	}
}
