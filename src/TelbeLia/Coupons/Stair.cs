/*
 * Holds one threshold of a stair coupon: from Quantity items on, Discount applies, read as an
 * amount or a percent depending on the coupon type.
 */
using System;
using System.Xml.Serialization;

namespace TelbeLia.Coupons
{
    public class Stair
    {
        #region Public properties

        public UInt16 Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }

        public Single Discount
        {
            get { return m_discount; }
            set { m_discount = value; }
        }
        #endregion

        private UInt16 m_quantity;
        private Single m_discount;
    }
}
