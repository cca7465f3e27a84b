/*
 * The lab's customer list (CustomersCtrl: new, edit, delete, groups, program permits) in a dialog
 * of its own, on the given database connection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Database;

namespace TelbeLia.Utilities
{
	public class CustomersDlg : Form
	{
		private CustomersCtrl customersCtrl;
		private Button btnClose;

		public CustomersDlg(DBDatabase connection)
		{
			InitializeComponent();
			customersCtrl.Connection = connection;
			if (ApplicationTexts.Global != null)
			{
				Text = ApplicationTexts.Global.Text(55039);
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.customersCtrl = new CustomersCtrl();
			this.btnClose = new Button();
			this.SuspendLayout();
			// 
			// customersCtrl
			// 
			this.customersCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.customersCtrl.Location = new Point(0, 0);
			this.customersCtrl.Name = "customersCtrl";
			this.customersCtrl.Size = new Size(706, 360);
			this.customersCtrl.TabIndex = 0;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.OK;
			this.btnClose.Location = new Point(623, 366);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			// 
			// CustomersDlg
			// 
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(706, 397);
			this.Controls.Add(this.customersCtrl);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.Name = "CustomersDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
