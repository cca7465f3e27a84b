/*
 * Adds together the discount amounts of every stair that the order quantity reaches.
 */
using System;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    public class AmountStairCoupon : StairCoupon
    {
        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            Single result = 0f;

            // Stairs add up here instead of replacing each other: with stairs (2, 5) and (5, 10),
            // quantity 6 gives 15 and quantity 3 gives 5.
            for ( Int32 i = 0; i < m_stairs.Count; i++ )
            {
                if ( m_stairs[ i ].Quantity <= quantity )
                {
                    result += m_stairs[ i ].Discount;
                }
            }


            result = (Single) Math.Round( result, DECIMALS );

            return result;
        }

        #endregion
    }

}
