/*
 * Extends the base coupon editor with a fixed discount amount. Outside the designer, the
 * constructor loads the caption from the application texts. GetCouponPropertis and
 * SetCouponPropertis accept only FixedAmountCoupon. Each runs the base copy first and then moves
 * Discount between the coupon and nudDiscount. Validate adds a positive-amount rule after the base
 * checks, and OnLoad shows the base CurrencySymbol beside the amount.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
#region TelbeLia libraries linkage
using TelbeLia.OrderingAddedFeatures;
#endregion

namespace TelbeLia.Coupons
{
  public class FixedAmountCouponCtrl : CouponCtrl
  {
    protected Label lblDiscountTag;
    protected NumericUpDown nudDiscount;
    protected Label lblCurrencySymbol;

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    #endregion


    #region Constructors

    public FixedAmountCouponCtrl()
    {
      InitializeComponent();

      if (!Designtime)
      {
        try
        {
          lblDiscountTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(61341);
        }
        catch(Exception){}
      }
    }

    #endregion
    
    #region Overridable methods implementation
    ///<summary>
    /// Gets coupon properties
    ///</summary>
    ///<param name="coupon">Coupon for properties</param>
    public override void GetCouponPropertis(Coupon coupon)
    {
      if(coupon is FixedAmountCoupon)
      {
        base.GetCouponPropertis(coupon);
        (coupon as FixedAmountCoupon).Discount = (float)nudDiscount.Value;
      }
      else
      {
        throw new System.ArgumentException("Wrong type of coupon\r\n"+coupon.GetType().ToString(), "Type of coupon");
      }
    }
    
    ///<summary>
    /// Sets coupon properties
    ///</summary>
    ///<param name="coupon">Coupon for properties</param>
    public override void SetCouponPropertis(Coupon coupon)
    {
      if(coupon is FixedAmountCoupon)
      {
        base.SetCouponPropertis(coupon);
        // The NumericUpDown setter throws ArgumentOutOfRangeException for amounts outside 0 to
        // 1000000, the range set in InitializeComponent.
        nudDiscount.Value = (decimal)(coupon as FixedAmountCoupon).Discount;
      }
      else
      {
        throw new System.ArgumentException("Wrong type of coupon\r\n"+coupon.GetType().ToString(), "Type of coupon");
      }
    }

    ///<summary>
    /// Validates the control values
    ///</summary>
    ///<param name="errorMessage">Returns error message if the check fails</param>
    public override bool Validate(ref string errorMessage)
    {
      bool result = true;
      // The assignment sits inside the condition, so if the base checks fail, result is false and
      // the base message is returned unchanged.
      if(result = base.Validate(ref errorMessage))
      {
        int Rounding = 2;
        // The amount is rounded to cents with banker's rounding and scaled to whole cents, so 0.01
        // gives 1 and passes, while 0, 0.004 and 0.005 all give 0 and fail.
        if (!((int)(Math.Round(nudDiscount.Value, Rounding)*(decimal)Math.Pow(10,Rounding))>0))
        {
          result = false;
          errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(61342);
        }
      }

      return result;
    }

    #endregion
 
    #region Override methods
    protected override void OnLoad(EventArgs e)
    {
 	    base.OnLoad (e);

      // This runs after construction and replaces the designer text "($)", so a symbol € becomes
      // "(€)", and an empty symbol leaves the label blank.
      if (!string.IsNullOrEmpty(CurrencySymbol)) lblCurrencySymbol.Text = string.Format("({0})",CurrencySymbol);
      else lblCurrencySymbol.Text = string.Empty;
    }
    ///<summary> 
    /// Clean up any resources being used.
    ///</summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Designer generated code

		private void InitializeComponent()
		{
      this.lblDiscountTag = new System.Windows.Forms.Label();
      this.nudDiscount = new System.Windows.Forms.NumericUpDown();
      this.lblCurrencySymbol = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.nudDiscount)).BeginInit();
      this.SuspendLayout();
      // 
      // lblDiscountTag
      // 
      this.lblDiscountTag.Location = new System.Drawing.Point(0, 48);
      this.lblDiscountTag.Name = "lblDiscountTag";
      this.lblDiscountTag.Size = new System.Drawing.Size(100, 20);
      this.lblDiscountTag.TabIndex = 4;
      this.lblDiscountTag.Text = "Discount";
      this.lblDiscountTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // nudDiscount
      // 
      this.nudDiscount.DecimalPlaces = 2;
      this.nudDiscount.Location = new System.Drawing.Point(112, 48);
      this.nudDiscount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.nudDiscount.Name = "nudDiscount";
      this.nudDiscount.Size = new System.Drawing.Size(120, 20);
      this.nudDiscount.TabIndex = 5;
      // 
      // lblCurrencySymbol
      // 
      this.lblCurrencySymbol.Location = new System.Drawing.Point(232, 48);
      this.lblCurrencySymbol.Name = "lblCurrencySymbol";
      this.lblCurrencySymbol.Size = new System.Drawing.Size(32, 20);
      this.lblCurrencySymbol.TabIndex = 6;
      this.lblCurrencySymbol.Text = "($)";
      this.lblCurrencySymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FixedAmountCouponCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblCurrencySymbol);
      this.Controls.Add(this.lblDiscountTag);
      this.Controls.Add(this.nudDiscount);
      this.Name = "FixedAmountCouponCtrl";
      this.Size = new System.Drawing.Size(315, 71);
      this.Controls.SetChildIndex(this.nudDiscount, 0);
      this.Controls.SetChildIndex(this.lblDiscountTag, 0);
      this.Controls.SetChildIndex(this.lblToTag, 0);
      this.Controls.SetChildIndex(this.dtmFrom, 0);
      this.Controls.SetChildIndex(this.dtmTo, 0);
      this.Controls.SetChildIndex(this.lblFromTag, 0);
      this.Controls.SetChildIndex(this.lblCurrencySymbol, 0);
      ((System.ComponentModel.ISupportInitialize)(this.nudDiscount)).EndInit();
      this.ResumeLayout(false);
		}

		#endregion
  }
}
