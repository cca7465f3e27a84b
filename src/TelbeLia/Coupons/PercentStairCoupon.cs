/*
 * Discounts each item by the stair its position in the order reaches, so earlier items can get
 * lower rates than later ones.
 */
using System;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( PercentStairCoupon ), typeof( PercentStairCouponCtrl ), 61371, "Discount per quantities percent" )]
    public class PercentStairCoupon : StairCoupon
    {
        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            Single result = 0;

            Single pricePerItem = orderPriceWithoutDiscount / quantity;

            // Example: stairs (2, 10) and (4, 20) with 4 items for 40.00 give discounts of 0, 1, 1
            // and 2, a total of 4.00; each item's share is rounded before the shares are added.
            for ( Int32 i = 1; i <= quantity; i++ )
            {
                Single discount = GetDiscount((UInt16) i );
                result += (Single) Math.Round( pricePerItem * discount / 100f, DECIMALS );
            }

            result = (Single) Math.Round( result, DECIMALS );

            return result;
        }

        #endregion
    }
}
