/*
 * Takes the percentage off one item's average price for each complete group of Quantity plus one
 * items.
 */
using System;
using System.Xml.Serialization;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [CouponFactoryAttribute( typeof( FixedPercentQuantitiesCoupon ), typeof( FixedPercentQuantitiesCouponCtrl ), 61369, "Fixed percentage discount for quantities (like 3+1)" )]
    public class FixedPercentQuantitiesCoupon : FixedPercentCoupon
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
            // Example: Quantity 3 and 8 items for 80.00 at 50 percent give coeff 8 / 4 = 2 and a
            // price per item of 10, so the discount is 2 * 10 * 50 / 100 = 10.00.
            Int32 coeff = quantity / ( m_quantity + 1 );
            Single pricePerItem = orderPriceWithoutDiscount / quantity;
            return (Single) Math.Round( coeff * pricePerItem * m_percentDiscount / 100f, DECIMALS );
        }

        #endregion

        protected UInt16 m_quantity = 3;
    }
}
