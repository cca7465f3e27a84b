/*
 * Asks for one line of text (a name, a title). The caller sets Text (the title), DataCaption (the
 * label above the box), Value (the starting text) and, optionally, a Validator; OK stays disabled
 * while the Validator rejects the text. The result is read from Value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class EnterDataDlg : Form
	{
		private Label lblCaption;
		private TextBox txtValue;
		private Button btnOk;
		private Button btnCancel;
		private Predicate<string> m_validator = null;

		public EnterDataDlg()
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

		#region Properties
		public string Value
		{
			get { return txtValue.Text; }
			set { txtValue.Text = value ?? string.Empty; }
		}

		public string DataCaption
		{
			get { return lblCaption.Text; }
			set { lblCaption.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Tells whether a text may be accepted; null accepts every text.
		/// </summary>
		public Predicate<string> Validator
		{
			get { return m_validator; }
			set
			{
				m_validator = value;
				UpdateOk();
			}
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblCaption = new Label();
			this.txtValue = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblCaption
			// 
			this.lblCaption.Location = new Point(8, 8);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new Size(320, 16);
			this.lblCaption.TabIndex = 0;
			// 
			// txtValue
			// 
			this.txtValue.Location = new Point(8, 28);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new Size(320, 20);
			this.txtValue.TabIndex = 1;
			this.txtValue.TextChanged += new EventHandler(this.txtValue_TextChanged);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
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
			// EnterDataDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(336, 92);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterDataDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void UpdateOk()
		{
			btnOk.Enabled = m_validator == null || m_validator(txtValue.Text);
		}

		private void txtValue_TextChanged(object sender, EventArgs e)
		{
			UpdateOk();
		}
	}
}
