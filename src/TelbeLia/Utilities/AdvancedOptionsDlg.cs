/*
 * Lets the user pick a font-size mode (current or automatic) and the cut-to-fit and multi-line
 * flags for text. The three bool fields hold the result: the default constructor loads them into
 * the controls, and only OK copies the controls back into them before closing, so after Cancel the
 * properties keep their earlier values. Callers read AutoFontSize, CutToFit and MultiLine after
 * ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class AdvancedOptionsDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton m_UseCurrentFontSizeRadio;
		private System.Windows.Forms.RadioButton m_AutomaticFontSizeRadio;
		private System.Windows.Forms.CheckBox m_CutToFitChkBox;
		private System.Windows.Forms.CheckBox m_MultiLineChkBox;
		private System.Windows.Forms.Button m_OkButton;

		public bool AutoFontSize
		{
			get {return m_AutoFontSize;}
			set {m_AutoFontSize = value;}
		}

		public bool CutToFit
		{
			get {return m_CutToFit;}
			set {m_CutToFit = value;}
		}

		public bool MultiLine
		{
			get {return m_MultiLine;}
			set {m_MultiLine = value;}
		}

		private bool m_AutoFontSize = false;

		private bool m_CutToFit = false;

		private bool m_MultiLine = true;

		private System.Windows.Forms.Button m_CancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		public AdvancedOptionsDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the controls it is handed already exist.
			ApplicationTexts.Global.SetDialogTexts(this);
			m_MultiLineChkBox.Checked = m_MultiLine;
			m_CutToFitChkBox.Checked = m_CutToFit;
			// Setting this true would fire the radio's CheckedChanged handler, which unchecks the
			// current-size radio; with the default false the designer's checked current-size radio
			// stays.
			m_AutomaticFontSizeRadio.Checked = m_AutoFontSize;
		}

		/// <summary>
		/// Controls keep their designer defaults (current font size, multi-line checked, cut to fit
		/// clear), which match the field defaults, but no localized texts are applied.
		/// </summary>
		public AdvancedOptionsDlg(bool forText)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void m_OkButton_Click(object sender, System.EventArgs e)
		{
			m_MultiLine = m_MultiLineChkBox.Checked;
			m_CutToFit = m_CutToFitChkBox.Checked;
			m_AutoFontSize = m_AutomaticFontSizeRadio.Checked;
			DialogResult = DialogResult.OK;
			this.Close();		
		}

		private void m_CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();		
		}

		private void m_UseCurrentFontSizeRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_UseCurrentFontSizeRadio.Checked)
				m_AutomaticFontSizeRadio.Checked = false;
		}

		private void m_AutomaticFontSizeRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_AutomaticFontSizeRadio.Checked)
				m_UseCurrentFontSizeRadio.Checked = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
			{
				components.Dispose();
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
			this.m_UseCurrentFontSizeRadio = new System.Windows.Forms.RadioButton();
			this.m_AutomaticFontSizeRadio = new System.Windows.Forms.RadioButton();
			this.m_CutToFitChkBox = new System.Windows.Forms.CheckBox();
			this.m_MultiLineChkBox = new System.Windows.Forms.CheckBox();
			this.m_OkButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_UseCurrentFontSizeRadio
			// 
			this.m_UseCurrentFontSizeRadio.AutoSize = true;
			this.m_UseCurrentFontSizeRadio.Checked = true;
			this.m_UseCurrentFontSizeRadio.Location = new System.Drawing.Point(12, 21);
			this.m_UseCurrentFontSizeRadio.Name = "m_UseCurrentFontSizeRadio";
			this.m_UseCurrentFontSizeRadio.Size = new System.Drawing.Size(122, 17);
			this.m_UseCurrentFontSizeRadio.TabIndex = 0;
			this.m_UseCurrentFontSizeRadio.TabStop = true;
			this.m_UseCurrentFontSizeRadio.Text = "Use current font size";
			this.m_UseCurrentFontSizeRadio.UseVisualStyleBackColor = true;
			this.m_UseCurrentFontSizeRadio.CheckedChanged += new System.EventHandler(this.m_UseCurrentFontSizeRadio_CheckedChanged);
			// 
			// m_AutomaticFontSizeRadio
			// 
			this.m_AutomaticFontSizeRadio.AutoSize = true;
			this.m_AutomaticFontSizeRadio.Location = new System.Drawing.Point(12, 44);
			this.m_AutomaticFontSizeRadio.Name = "m_AutomaticFontSizeRadio";
			this.m_AutomaticFontSizeRadio.Size = new System.Drawing.Size(114, 17);
			this.m_AutomaticFontSizeRadio.TabIndex = 1;
			this.m_AutomaticFontSizeRadio.Text = "Automatic font size";
			this.m_AutomaticFontSizeRadio.UseVisualStyleBackColor = true;
			this.m_AutomaticFontSizeRadio.CheckedChanged += new System.EventHandler(this.m_AutomaticFontSizeRadio_CheckedChanged);
			// 
			// m_CutToFitChkBox
			// 
			this.m_CutToFitChkBox.AutoSize = true;
			this.m_CutToFitChkBox.Location = new System.Drawing.Point(254, 22);
			this.m_CutToFitChkBox.Name = "m_CutToFitChkBox";
			this.m_CutToFitChkBox.Size = new System.Drawing.Size(65, 17);
			this.m_CutToFitChkBox.TabIndex = 2;
			this.m_CutToFitChkBox.Text = "Cut to fit";
			this.m_CutToFitChkBox.UseVisualStyleBackColor = true;
			// 
			// m_MultiLineChkBox
			// 
			this.m_MultiLineChkBox.AutoSize = true;
			this.m_MultiLineChkBox.Checked = true;
			this.m_MultiLineChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_MultiLineChkBox.Location = new System.Drawing.Point(254, 45);
			this.m_MultiLineChkBox.Name = "m_MultiLineChkBox";
			this.m_MultiLineChkBox.Size = new System.Drawing.Size(67, 17);
			this.m_MultiLineChkBox.TabIndex = 3;
			this.m_MultiLineChkBox.Text = "Multi-line";
			this.m_MultiLineChkBox.UseVisualStyleBackColor = true;
			// 
			// m_OkButton
			// 
			this.m_OkButton.Location = new System.Drawing.Point(147, 82);
			this.m_OkButton.Name = "m_OkButton";
			this.m_OkButton.Size = new System.Drawing.Size(92, 23);
			this.m_OkButton.TabIndex = 4;
			this.m_OkButton.Text = "OK";
			this.m_OkButton.UseVisualStyleBackColor = true;
			this.m_OkButton.Click += new System.EventHandler(this.m_OkButton_Click);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Location = new System.Drawing.Point(245, 82);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(96, 23);
			this.m_CancelButton.TabIndex = 5;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
			// 
			// AdvancedOptionsDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(357, 117);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_OkButton);
			this.Controls.Add(this.m_MultiLineChkBox);
			this.Controls.Add(this.m_CutToFitChkBox);
			this.Controls.Add(this.m_AutomaticFontSizeRadio);
			this.Controls.Add(this.m_UseCurrentFontSizeRadio);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "AdvancedOptionsDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Advanced Options";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
