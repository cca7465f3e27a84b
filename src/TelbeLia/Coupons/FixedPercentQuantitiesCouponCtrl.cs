using System;
using System.Windows.Forms;
using System.ComponentModel;
using TelbeLia.OrderingAddedFeatures;

namespace TelbeLia.Coupons
{
  /// <summary>
  /// Editor of FixedPercentQuantitiesCoupon: the percentage and the quantity after which one
  /// more item gets it (like 3+1).
  /// </summary>
  public class FixedPercentQuantitiesCouponCtrl : FixedPercentCouponCtrl
  {
    protected Label lblQuantityTag;
    protected NumericUpDown nudQuantity;

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
  
    #endregion

    #region Constructors

    public FixedPercentQuantitiesCouponCtrl()
    {
      InitializeComponent();

      if (!Designtime)
      {
        try
        {
          lblQuantityTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(61343);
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
      if(coupon is FixedPercentQuantitiesCoupon)
      {
        base.GetCouponPropertis(coupon);
        (coupon as FixedPercentQuantitiesCoupon).Quantity = (UInt16)nudQuantity.Value;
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
      if(coupon is FixedPercentQuantitiesCoupon)
      {
        base.SetCouponPropertis(coupon);
        nudQuantity.Value = (decimal)(coupon as FixedPercentQuantitiesCoupon).Quantity;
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
        if (!((UInt16)nudQuantity.Value > 0))
        {
          result = false;
          errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(61348);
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
      this.lblQuantityTag = new System.Windows.Forms.Label();
      this.nudQuantity = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).BeginInit();
      this.SuspendLayout();
      // 
      // lblQuantityTag
      // 
      this.lblQuantityTag.Location = new System.Drawing.Point(0, 72);
      this.lblQuantityTag.Name = "lblQuantityTag";
      this.lblQuantityTag.Size = new System.Drawing.Size(100, 20);
      this.lblQuantityTag.TabIndex = 7;
      this.lblQuantityTag.Text = "Quantity";
      this.lblQuantityTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // nudQuantity
      // 
      this.nudQuantity.Location = new System.Drawing.Point(112, 72);
      this.nudQuantity.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this.nudQuantity.Name = "nudQuantity";
      this.nudQuantity.Size = new System.Drawing.Size(120, 20);
      this.nudQuantity.TabIndex = 8;
      // 
      // FixedPercentQuantitiesCouponCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.nudQuantity);
      this.Controls.Add(this.lblQuantityTag);
      this.Name = "FixedPercentQuantitiesCouponCtrl";
      this.Size = new System.Drawing.Size(315, 95);
      ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
