/*
 * Gives the money amount of the highest stair the order quantity reaches, found by
 * StairCoupon.GetDiscount, whatever the price.
 */
using System;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( FixedAmountStairCoupon ), typeof( AmountStairCouponCtrl ), 61367, "Quantities discount amount" )]
    public class FixedAmountStairCoupon : StairCoupon
    {
        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            Single result = (Single) Math.Round( GetDiscount( (UInt16) quantity ), DECIMALS );
            return result;
        }

        #endregion
    }
}
