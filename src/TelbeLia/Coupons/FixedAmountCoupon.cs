/*
 * Gives a flat money discount that ignores the order price and the quantity.
 */
using System;
using System.Xml.Serialization;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [XmlInclude( typeof( FixedAmountQuantitiesCoupon ) )]
    [CouponFactoryAttribute( typeof( FixedAmountCoupon ), typeof( FixedAmountCouponCtrl ), 61365, "Fixed amount discount" )]
    public class FixedAmountCoupon : Coupon
    {
        #region Serialized properties

        [XmlElement]
        public Single Discount
        {
            get { return m_discount; }
            // Zero is accepted and a negative value throws, so a negative discount in the XML
            // fails while it is being read.
            set
            {
                if ( value < 0 )
                    throw new ArgumentOutOfRangeException( "Discount", "Discount must be positive number" );

                m_discount = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the stored amount rounded; Coupon.CalculateOrderPrice stops the final price from
        /// going below zero when the amount is larger than the order.
        /// </summary>
        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            Single result = (Single)Math.Round(m_discount, DECIMALS);
            return result;
        }

        #endregion

        protected Single m_discount = 0f;
    }
}
