/*
 * Adds a quantity to the fixed-percent coupon editor; each method runs the parent's version first
 * and then handles Quantity.
 */
using System;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.OrderingAddedFeatures
{
    public class FixedPercentQuantitiesCouponCtrl : FixedPercentCouponCtrl
    {

        public FixedPercentQuantitiesCouponCtrl()
        {
        }
        /// <summary>
        /// The base call repeats its own FixedPercentCoupon type test, so writing succeeds only for
        /// coupons that pass both tests; the quantity is written as UInt16.
        /// </summary>
        public override void GetCouponPropertis(Coupon coupon)
        {
            if (coupon is FixedPercentQuantitiesCoupon)
            {
                base.GetCouponPropertis(coupon);
                (coupon as FixedPercentQuantitiesCoupon).Quantity = (UInt16)m_Quantity;
            }
            else
            {
                throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
            }
        }
        public override void SetCouponPropertis(Coupon coupon)
        {
            if (coupon is FixedPercentQuantitiesCoupon)
            {
                base.SetCouponPropertis(coupon);
                m_Quantity = (coupon as FixedPercentQuantitiesCoupon).Quantity;
            }
            else
            {
                throw new ArgumentException("Wrong type of coupon\r\n" + coupon.GetType().ToString(), "Type of coupon");
            }
        }
        /// <summary>
        /// Validation chains: the CouponCtrl checks, then the percent range, then the quantity,
        /// which after conversion to UInt16 must be above zero. The first check that fails sets
        /// errorMessage.
        /// </summary>
        public override bool Validate(ref string errorMessage)
        {
            bool success = true;

            if (success = base.Validate(ref errorMessage))
            {
                if (!((UInt16)m_Quantity > 0))
                {
                    success = false;
                    errorMessage = ApplicationTexts.Global.Text(61348);
                }
            }


            return success;
        }

    }
}
