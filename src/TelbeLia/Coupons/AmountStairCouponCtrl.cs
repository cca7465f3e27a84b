/*
 * Adapts the stair coupon control to amount-based tiers. After the base load, and only outside
 * design time, it relabels the discount column of the tiers grid with a localized caption followed
 * by the currency symbol in parentheses. Any failure while setting that header is swallowed, and
 * the base header stays.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace TelbeLia.Coupons
{
	public class AmountStairCouponCtrl : StairCouponCtrl
	{
		private System.ComponentModel.IContainer components = null;
		public AmountStairCouponCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			if (!CouponCtrl.Designtime)
			{
				try
				{
					// Produces a header of the form "caption (symbol)". dgvStairs and
					// INDEX_DISCOUNT come from the base control.
					this.dgvStairs.Columns[INDEX_DISCOUNT].HeaderText = string.Format("{0} ({1})", 
						ApplicationTexts.Global.Text(61321), 
						CouponCtrl.CurrencySymbol );
				}
				catch(Exception) {}
			}
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AmountStairCouponCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoSize = true;
			this.Name = "AmountStairCouponCtrl";
			this.ResumeLayout(false);

		}
		#endregion
	}


}
