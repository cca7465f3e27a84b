/*
 * Coupon editor for fixed-percent coupons: copies the percent discount between its own field and a
 * FixedPercentCoupon, on top of the base CouponCtrl fields, and adds a range check to validation.
 */
using System;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.OrderingAddedFeatures
{
    public class FixedPercentCouponCtrl : CouponCtrl
    {
        public FixedPercentCouponCtrl()
        {
        }

        /// <summary>
        /// Writes the control's values into the coupon, base fields first; a coupon of any other
        /// type throws ArgumentException before anything is written.
        /// </summary>
        public override void GetCouponPropertis(Coupon coupon)
        {
            if (coupon is FixedPercentCoupon)
            {
                base.GetCouponPropertis(coupon);
                (coupon as FixedPercentCoupon).PercentDiscount = (UInt16)m_DiscountPercent;
            }
            else
            {
                throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
            }
        }
        /// <summary>
        /// Reverse direction: loads the coupon's values into the control, with the same type check.
        /// </summary>
        public override void SetCouponPropertis(Coupon coupon)
        {
            if (coupon is FixedPercentCoupon)
            {
                base.SetCouponPropertis(coupon);
                m_DiscountPercent = (coupon as FixedPercentCoupon).PercentDiscount;
            }
            else
            {
                throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
            }
        }

        /// <summary>
        /// Base validation runs first, and its message stands if it fails. Otherwise the discount,
        /// converted to int, must lie between 1 and 100, so 0 or 150 is rejected.
        /// </summary>
        public override bool Validate(ref string errorMessage)
        {
            bool success = true;

            if (success = base.Validate(ref errorMessage))
            {
                int discountPercent = (int)m_Discount;

                if (discountPercent <= 0 || discountPercent > 100)
                {
                    success = false;
                    errorMessage = ApplicationTexts.Global.Text(61346);    //Wrong coupon value
                }
            }


            return success;
        }

    }
}
