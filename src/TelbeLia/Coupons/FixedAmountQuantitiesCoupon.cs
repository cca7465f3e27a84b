/*
 * Grants the fixed amount once for each complete group of Quantity plus one items, as in buy
 * three, get one.
 */
using System;
using System.Xml.Serialization;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( FixedAmountQuantitiesCoupon ), typeof( FixedAmountQuantitiesCouponCtrl ), 61366, "Fixed amount discount for quantities (like 3+1)" )]
    public class FixedAmountQuantitiesCoupon : FixedAmountCoupon
    {
        #region Serialized properties

        [XmlElement]
        public UInt16 Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }

        #endregion

        #region Methods

        public override Single CalculateOrderDiscount( Single orderPriceWithoutDiscount, Int32 quantity )
        {
            // Integer division: with Quantity 3, orders of 0 to 3 items get nothing, 4 to 7 items
            // get one amount, and 8 to 11 items get two.
            Int32 coef = quantity / ( m_quantity + 1 );
            Single result = (Single) Math.Round( coef * m_discount, DECIMALS );
            return result;
            
        }

        #endregion

        protected UInt16 m_quantity = 3;
    }
}
