/*
 * Asks for a coupon code while ordering. OK asks the ValidateCouponCode handlers about the typed
 * code; when one of them rejects it, the box is marked red and the dialog stays open, otherwise
 * the dialog closes with OK and CouponCode holds the code. Cancel orders without a coupon code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

namespace AlbumMaker
{
	public class EnterCouponCodeDlgEx : Form
	{
		/// <summary>
		/// Returns true when the code names a coupon that applies to the order.
		/// </summary>
		public delegate bool ValidateCouponCodeHandler(string code);

		public event ValidateCouponCodeHandler ValidateCouponCode;

		private Label lblCouponCode;
		private TextBox txtCouponCode;
		private Button btnOK;
		private Button btnCancel;

		public EnterCouponCodeDlgEx()
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
				lblCouponCode.Text = ApplicationTexts.Global.Text(63058);
		}

		public string CouponCode
		{
			get { return txtCouponCode.Text.Trim(); }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblCouponCode = new Label();
			this.txtCouponCode = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblCouponCode
			// 
			this.lblCouponCode.Location = new Point(12, 16);
			this.lblCouponCode.Name = "lblCouponCode";
			this.lblCouponCode.Size = new Size(110, 16);
			this.lblCouponCode.TabIndex = 0;
			this.lblCouponCode.Text = "Coupon code:";
			// 
			// txtCouponCode
			// 
			this.txtCouponCode.Location = new Point(124, 12);
			this.txtCouponCode.Name = "txtCouponCode";
			this.txtCouponCode.Size = new Size(164, 20);
			this.txtCouponCode.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new Point(132, 46);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 25);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(213, 46);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 25);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// EnterCouponCodeDlgEx
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(300, 82);
			this.Controls.Add(this.lblCouponCode);
			this.Controls.Add(this.txtCouponCode);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(177)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterCouponCodeDlgEx";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Coupon";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, EventArgs e)
		{
			txtCouponCode.BackColor = SystemColors.Window;
			bool valid = CouponCode != string.Empty;
			if (valid && ValidateCouponCode != null)
			{
				foreach (ValidateCouponCodeHandler handler in ValidateCouponCode.GetInvocationList())
				{
					if (!handler(CouponCode))
					{
						valid = false;
						break;
					}
				}
			}
			if (!valid)
			{
				txtCouponCode.BackColor = Color.Red;
				txtCouponCode.SelectAll();
				txtCouponCode.Focus();
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
