/*
 * Editing classes that copy a coupon's FromDate/ToDate range between two date pickers and a
 * Coupon, and check that the start day is not after the end day. Subclasses add fields for
 * particular coupon kinds. Each override of GetCouponPropertis or SetCouponPropertis tests the
 * coupon's runtime type, calls the base version for the dates and then copies its own values; a
 * coupon of the wrong type raises ArgumentException. Validate(ref string) is the check that
 * subclasses extend, while IsValid uses the parameterless date-only Validate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelbeLia.Utilities;

namespace TelbeLia.OrderingAddedFeatures
{
  public class CouponCtrl
  {
    #region Protected data

    #region Controls

    /// <summary>
    /// Pickers holding the coupon's FromDate and ToDate; every get, set and validate method reads
    /// them, so both must be assigned before any of those methods runs.
    /// </summary>
    protected DateTimePicker dtmFrom = null;
    protected DateTimePicker dtmTo = null;

    protected Label lblFromTag = null;
    protected Label lblToTag = null;

    #endregion

    #region Data

    /// <summary>
    /// Written into FixedAmountQuantitiesCoupon.Quantity as a ushort by
    /// FixedAmountQuantitiesCouponCtrl.
    /// </summary>
    protected int m_Quantity = 0;
    protected string m_QuantityText = string.Empty;
    /// <summary>
    /// Fixed amount exchanged with FixedAmountCoupon.Discount and checked by
    /// FixedAmountCouponCtrl.Validate(ref).
    /// </summary>
    protected float m_Discount = 0;
    protected string m_DiscountText = string.Empty;
    protected int m_DiscountPercent = 0;

    #endregion

    #endregion

    #region Public properties

    #region Data

    public int Quantity
    {
      get
      {
        return m_Quantity;
      }
      set
      {
        m_Quantity = value;
      }
    }

    public string QuantityText
    {
      get
      {
        return m_QuantityText;
      }
    }

    public float Discount
    {
      get
      {
        return m_Discount;
      }
    }

    public string DiscountText
    {
      get
      {
        return m_DiscountText;
      }
    }

    public int DiscountPercent
    {
      get
      {
        return m_DiscountPercent;
      }
    }

    #region Static text properties

    /// <summary>
    /// Static, so one symbol is shared by every control instance.
    /// </summary>
    private static string m_currencySymbol = string.Empty;
    public static string CurrencySymbol
    {
      get { return m_currencySymbol; }
      set { m_currencySymbol = value; }
    }

    #endregion

    #endregion

    #endregion

    public CouponCtrl()
    {
    }

    #region Methods

    #region Protected

    private void FlipFlapControl(Control control)
    {
      control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;
      if ((control.Anchor & AnchorStyles.Left) != 0 && (control.Anchor & AnchorStyles.Right) == 0)
      {
        control.Anchor &= ~AnchorStyles.Left;
        control.Anchor |= AnchorStyles.Right;
      }
      else if ((control.Anchor & AnchorStyles.Right) != 0 && (control.Anchor & AnchorStyles.Left) == 0)
      {
        control.Anchor &= ~AnchorStyles.Right;
        control.Anchor |= AnchorStyles.Left;
      }
    }

    #endregion

    /// <summary>
    /// Copies the full picker values, time of day included; overrides call this first and then add
    /// their own fields.
    /// </summary>
    public virtual void GetCouponPropertis(Coupon coupon)
    {
      coupon.FromDate = dtmFrom.Value;
      coupon.ToDate = dtmTo.Value;
    }

    public virtual void SetCouponPropertis(Coupon coupon)
    {
      // Assigning a DateTimePicker.Value outside its MinDate..MaxDate range throws
      // ArgumentOutOfRangeException.
      dtmFrom.Value = coupon.FromDate;
      dtmTo.Value = coupon.ToDate;
    }

    public virtual bool Validate(ref string errorMessage)
    {
      bool result = true;

      // Only the date parts are compared, so a start of 18:00 and an end of 09:00 on the same day
      // passes. errorMessage is written only on failure, with a text looked up by numeric id, so
      // on success the caller's value stays unchanged.
      if (!(result = (dtmFrom.Value.Date <= dtmTo.Value.Date)))
        errorMessage = ApplicationTexts.Global.Text(61334);

      return result;
    }

    public virtual bool Validate()
    {
      bool result = true;

      result = (dtmFrom.Value.Date <= dtmTo.Value.Date);

      return result;
    }

    /// <summary>
    /// Uses the parameterless Validate, so for the classes in this file it reflects only the date
    /// comparison, not the discount check in FixedAmountCouponCtrl.Validate(ref).
    /// </summary>
    public bool IsValid
    {
      get
      {
        return Validate();
      }
    }

    #endregion
  }

  public class FixedAmountCouponCtrl : CouponCtrl
  {
    public FixedAmountCouponCtrl()
    {
    }

    public override void GetCouponPropertis(Coupon coupon)
    {
      // The type test comes before the base call, so a wrong coupon is rejected with none of its
      // values changed.
      if (coupon is FixedAmountCoupon)
      {
        base.GetCouponPropertis(coupon);
        (coupon as FixedAmountCoupon).Discount = m_Discount;
      }
      else
      {
        throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
      }
    }

    public override void SetCouponPropertis(Coupon coupon)
    {
      if (coupon is FixedAmountCoupon)
      {
        base.SetCouponPropertis(coupon);
        // The coupon's Discount is converted to float to fit m_Discount.
        m_Discount = (float)(coupon as FixedAmountCoupon).Discount;
      }
      else
      {
        throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
      }
    }

    public override bool Validate(ref string errorMessage)
    {
      bool result = true;

      // The discount is checked only when the dates pass, so a date failure keeps its own message.
      if (result = base.Validate(ref errorMessage))
      {
        int digitsAfterUnits = 2;
        // The amount is rounded to two decimals and scaled to whole hundredths, which must be
        // positive: 0.01 gives 1 and passes, 0.004 gives 0 and fails, and any negative amount
        // fails.
        if (!(result = ((int)(Math.Round(m_Discount, digitsAfterUnits) * Math.Pow(10, digitsAfterUnits)) > 0)))
          errorMessage = ApplicationTexts.Global.Text(61342);
      }

      return result;
    }
  }

  public class FixedAmountQuantitiesCouponCtrl : FixedAmountCouponCtrl
  {
    public override void GetCouponPropertis(Coupon coupon)
    {
      if (coupon is FixedAmountQuantitiesCoupon)
      {
        // The base call sets the dates and the discount. The ushort cast wraps in an unchecked
        // context: 70000 becomes 4464 and -1 becomes 65535. SetCouponPropertis is inherited, so
        // loading a coupon leaves Quantity as it was.
        base.GetCouponPropertis(coupon);
        (coupon as FixedAmountQuantitiesCoupon).Quantity = (ushort)m_Quantity;
      }
      else
      {
        throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
      }
    }

    public FixedAmountQuantitiesCouponCtrl()
    {
    }
  }

  public class StairCouponCtrl : CouponCtrl
  {
    #region Data
    private List<string> m_QuantityList = new List<string>();
    public List<string> QuantityList
    {
      get
      {
        return m_QuantityList;
      }
    }

    private List<string> m_DiscountList = new List<string>();
    public List<string> DiscountList
    {
      get
      {
        return m_DiscountList;
      }
    }

    /// <summary>
    /// After SetCouponPropertis this is the coupon's own list object, not a copy.
    /// </summary>
    private List<Stair> m_Stairs = new List<Stair>();
    public List<Stair> Stairs
    {
      get
      {
        return m_Stairs;
      }
    }
    #endregion

    protected int INDEX_QUANTITY = 0;
    protected int INDEX_DISCOUNT = 1;

    public StairCouponCtrl()
    {
      DataGridViewTextBoxColumn column1 = new DataGridViewTextBoxColumn();
      column1.HeaderText = "Quantity";
      column1.DisplayIndex = INDEX_QUANTITY;
      column1.SortMode = DataGridViewColumnSortMode.NotSortable;
      column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

      DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
      column2.HeaderText = "Discount";
      column2.DisplayIndex = INDEX_DISCOUNT;
      column2.SortMode = DataGridViewColumnSortMode.NotSortable;
      column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    }

    protected List<Stair> GetStairs()
    {
      return m_Stairs;
    }

    protected void SetStairs(List<Stair> stairs)
    {
      m_Stairs = stairs;
    }

    public override void GetCouponPropertis(Coupon coupon)
    {
      if (coupon is StairCoupon)
      {
        base.GetCouponPropertis(coupon);
        // The copy is taken before Clear because m_Stairs may be the very list being cleared once
        // SetCouponPropertis has shared it; clearing first would leave the coupon with no stairs.
        List<Stair> stairs = new List<Stair>(GetStairs());
        (coupon as StairCoupon).Stairs.Clear();
        (coupon as StairCoupon).Stairs.AddRange(stairs);
      }
      else
      {
        throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
      }
    }

    public override void SetCouponPropertis(Coupon coupon)
    {
      if (coupon is StairCoupon)
      {
        base.SetCouponPropertis(coupon);
        // Keeps a reference to the coupon's list, so edits made through Stairs appear in the
        // coupon at once.
        SetStairs((coupon as StairCoupon).Stairs);
      }
      else
      {
        throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
      }
    }

    public override bool Validate(ref string errorMessage)
    {
      return true;
    }
  }

  public class AmountStairCouponCtrl : StairCouponCtrl
  {
    public AmountStairCouponCtrl()
    {
    }
  }
}
