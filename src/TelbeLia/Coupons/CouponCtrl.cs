using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.OrderingAddedFeatures;

namespace TelbeLia.Coupons
{
  /// <summary>
  /// Base of the coupon editors (FixedAmountCouponCtrl, FixedPercentCouponCtrl, StairCouponCtrl
  /// and their kinds): it edits the period in which the coupon is valid. The wizard
  /// (CouponWizardDlg) and the editor (EditCouponCtrl) host the editor that CouponFactory names
  /// for the coupon's kind.
  /// </summary>
  public class CouponCtrl : UserControl
  {
    #region Controls

    protected DateTimePicker dtmFrom;
    protected DateTimePicker dtmTo;
    protected Label lblFromTag;
    protected Label lblToTag;

    private System.ComponentModel.IContainer components = null;

    #endregion

    #region Static properties

    /// <summary>
    /// True while the forms designer hosts the control: texts and grids are then not built.
    /// </summary>
    public static bool Designtime
    {
      get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
    }

    private static string m_currencySymbol = string.Empty;
    /// <summary>
    /// Currency symbol shown beside amounts (set by the shopping engine from the configuration).
    /// </summary>
    public static string CurrencySymbol
    {
      get { return m_currencySymbol; }
      set { m_currencySymbol = value; }
    }

    #endregion

    #region Constructors

    public CouponCtrl()
    {
      InitializeComponent();
    }

    #endregion

    #region Overridable methods

    ///<summary>
    /// Gets coupon properties
    ///</summary>
    ///<param name="coupon">Coupon for properties</param>
    public virtual void GetCouponPropertis(Coupon coupon)
    {
      coupon.FromDate = dtmFrom.Value;
      coupon.ToDate = dtmTo.Value;
    }

    ///<summary>
    /// Sets coupon properties
    ///</summary>
    ///<param name="coupon">Coupon for properties</param>
    public virtual void SetCouponPropertis(Coupon coupon)
    {
      dtmFrom.Value = coupon.FromDate;
      dtmTo.Value = coupon.ToDate;
    }

    ///<summary>
    /// Validates the control values
    ///</summary>
    ///<param name="errorMessage">Returns error message if the check fails</param>
    public virtual bool Validate(ref string errorMessage)
    {
      bool result = true;

      if (!(result = (dtmFrom.Value.Date <= dtmTo.Value.Date)))
        errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(61334);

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
      this.lblFromTag = new System.Windows.Forms.Label();
      this.dtmFrom = new System.Windows.Forms.DateTimePicker();
      this.lblToTag = new System.Windows.Forms.Label();
      this.dtmTo = new System.Windows.Forms.DateTimePicker();
      this.SuspendLayout();
      // 
      // lblFromTag
      // 
      this.lblFromTag.Location = new System.Drawing.Point(0, 0);
      this.lblFromTag.Name = "lblFromTag";
      this.lblFromTag.Size = new System.Drawing.Size(100, 20);
      this.lblFromTag.TabIndex = 0;
      this.lblFromTag.Text = "From date";
      this.lblFromTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dtmFrom
      // 
      this.dtmFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtmFrom.Location = new System.Drawing.Point(112, 0);
      this.dtmFrom.Name = "dtmFrom";
      this.dtmFrom.Size = new System.Drawing.Size(120, 20);
      this.dtmFrom.TabIndex = 1;
      // 
      // lblToTag
      // 
      this.lblToTag.Location = new System.Drawing.Point(0, 24);
      this.lblToTag.Name = "lblToTag";
      this.lblToTag.Size = new System.Drawing.Size(100, 20);
      this.lblToTag.TabIndex = 2;
      this.lblToTag.Text = "To date";
      this.lblToTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dtmTo
      // 
      this.dtmTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtmTo.Location = new System.Drawing.Point(112, 24);
      this.dtmTo.Name = "dtmTo";
      this.dtmTo.Size = new System.Drawing.Size(120, 20);
      this.dtmTo.TabIndex = 3;
      // 
      // CouponCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblFromTag);
      this.Controls.Add(this.dtmFrom);
      this.Controls.Add(this.lblToTag);
      this.Controls.Add(this.dtmTo);
      this.Name = "CouponCtrl";
      this.Size = new System.Drawing.Size(315, 47);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
