using System;
using System.Windows.Forms;
using System.ComponentModel;
using TelbeLia.OrderingAddedFeatures;

namespace TelbeLia.Coupons
{
  /// <summary>
  /// Editor of FixedPercentCoupon: the discount as a percentage of the order price.
  /// </summary>
  public class FixedPercentCouponCtrl : CouponCtrl
  {
    protected Label lblDiscountTag;
    protected NumericUpDown nudDiscount;
    protected Label lblPercentSymbol;

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    #endregion


    #region Constructors

    public FixedPercentCouponCtrl()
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
      if(coupon is FixedPercentCoupon)
      {
        base.GetCouponPropertis(coupon);
        (coupon as FixedPercentCoupon).PercentDiscount = (UInt16)nudDiscount.Value;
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
      if(coupon is FixedPercentCoupon)
      {
        base.SetCouponPropertis(coupon);
        nudDiscount.Value = (decimal)(coupon as FixedPercentCoupon).PercentDiscount;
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
      if(result = base.Validate(ref errorMessage))
      {
        int discountPercent = (int)nudDiscount.Value;
        if (discountPercent <= 0 || discountPercent > 100)
        {
          result = false;
          errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(61346);    //Wrong coupon value
        }
      }

      return result;
    }

    #endregion
 
    #region Override methods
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
      this.lblPercentSymbol = new System.Windows.Forms.Label();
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
      this.nudDiscount.Location = new System.Drawing.Point(112, 48);
      this.nudDiscount.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.nudDiscount.Name = "nudDiscount";
      this.nudDiscount.Size = new System.Drawing.Size(120, 20);
      this.nudDiscount.TabIndex = 5;
      // 
      // lblPercentSymbol
      // 
      this.lblPercentSymbol.Location = new System.Drawing.Point(232, 48);
      this.lblPercentSymbol.Name = "lblPercentSymbol";
      this.lblPercentSymbol.Size = new System.Drawing.Size(32, 20);
      this.lblPercentSymbol.TabIndex = 6;
      this.lblPercentSymbol.Text = "(%)";
      this.lblPercentSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FixedPercentCouponCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblPercentSymbol);
      this.Controls.Add(this.lblDiscountTag);
      this.Controls.Add(this.nudDiscount);
      this.Name = "FixedPercentCouponCtrl";
      this.Size = new System.Drawing.Size(315, 71);
      ((System.ComponentModel.ISupportInitialize)(this.nudDiscount)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
