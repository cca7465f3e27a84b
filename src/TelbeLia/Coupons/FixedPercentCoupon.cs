/*
 * Takes a whole-number percentage off the full order price.
 */
using System;
using System.Xml.Serialization;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( FixedPercentCoupon ), typeof( FixedPercentCouponCtrl ), 61368, "Fixed percentage discount" )]
    [XmlInclude( typeof( FixedPercentQuantitiesCoupon ) )]
    public class FixedPercentCoupon : Coupon
    {
        #region Serialized properties

        [XmlElement]
        public UInt16 PercentDiscount
        {
            get { return m_percentDiscount; }
            set
            {
                // Values above 100 throw, which keeps the discount from exceeding the order price.
                if ( value < 0 || value > 100 )
                    throw new ArgumentOutOfRangeException( "PercentDiscount", "Percent discount must be >0 and <=100" );

                m_percentDiscount = value;
            }
        }

        #endregion

        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            // Example: an order of 80.00 with PercentDiscount 15 gives 80 * 15 / 100 = 12.00.
            return (Single) Math.Round( orderPriceWithoutDiscount * m_percentDiscount / 100f, DECIMALS );
        }

        #endregion

        /// <summary>
        /// Defaults to 0, so a new coupon gives no discount until a value is set.
        /// </summary>
        protected UInt16 m_percentDiscount = 0;
    }
}
