/*
 * Applies the percentage of the highest stair the quantity reaches to the whole order price.
 */
using System;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( FixedPercentStairCoupon ), typeof( PercentStairCouponCtrl ), 61370, "Quantities discount percent" )]
    public class FixedPercentStairCoupon : StairCoupon
    {
        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            // Here the stair Discount is read as a percent: stair (5, 10) on 5 items for 60.00
            // gives 6.00.
            Single discount = GetDiscount( (UInt16) quantity );
            return (Single) Math.Round( orderPriceWithoutDiscount * discount / 100f, DECIMALS );
        }

        #endregion
    }
}
