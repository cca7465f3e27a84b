/*
 * Defines the XML-serialized base for all discount coupons: identity, validity dates, code
 * settings and product list, plus the pricing rule shared by every subclass. A subclass supplies
 * only CalculateOrderDiscount. CalculateOrderPrice multiplies price by quantity, asks for the
 * discount, subtracts it, and rounds each step to DECIMALS places. The XmlInclude attributes let
 * XmlSerializer read and write the derived coupon types through a Coupon reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelbeLia.Coupons
{
    [XmlInclude(typeof(FixedPercentCoupon))]
    [XmlInclude(typeof(FixedAmountCoupon))]
    [XmlInclude(typeof(StairCoupon))]
    public abstract class Coupon
    {
        #region Serialized properties

        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        
        [XmlElement]
        public Guid Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }
        
        [XmlElement]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        
        [XmlElement(IsNullable = true)]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// The setter drops the time of day, so IsAvailable always compares whole days.
        /// </summary>
        [XmlElement]
        public DateTime FromDate
        {
            get { return m_fromDate.Date; }
            set { m_fromDate = value.Date; }
        }

        [XmlElement]
        public DateTime ToDate
        {
            get { return m_toDate.Date; }
            set { m_toDate = value.Date; }
        }

        [XmlElement]
        public bool AllowCouponCodes
        {
            get { return m_allowCouponCodes; }
            set { m_allowCouponCodes = value; }
        }

        [XmlElement]
        public bool SingleUseCode
        {
            get { return m_singleUseCode; }
            set { m_singleUseCode = value; }
        }

        /// <summary>
        /// These lists have no setter but are still filled on deserialization, because
        /// XmlSerializer adds items to the list the getter returns.
        /// </summary>
        [XmlArray(IsNullable = true)]
        public List<string> Codes
        {
            get { return m_codes; }
        }

        [XmlArray]
        public List<string> Products
        {
            get { return m_products; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both ends are inclusive and use local dates: a coupon that starts and ends on the same
        /// day is valid for all of that day.
        /// </summary>
        public bool IsAvailable
        {
            get { return DateTime.Now.Date >= FromDate.Date && DateTime.Now.Date <= ToDate.Date; }
        }

        #endregion

        #region Methods

        public abstract float CalculateOrderDiscount( float orderPriceWithoutDiscount, int quantity );

        public virtual float CalculateOrderPrice( float albumPrice, int quantity, out float orderPrice, out float orderDiscount, out float orderPriceWithoutDiscount )
        {
            // Example: album price 12.5 and quantity 3 give 37.5; a fixed discount of 50 then
            // clamps the order price to 0 instead of letting it go negative.
            orderPriceWithoutDiscount = (float) Math.Round( albumPrice * quantity, DECIMALS );
            orderDiscount = (float) Math.Round( CalculateOrderDiscount( orderPriceWithoutDiscount, quantity ), DECIMALS );
            orderPrice = (float) Math.Round( Math.Max( orderPriceWithoutDiscount - orderDiscount, 0f ), DECIMALS );

            return orderPrice;
        }

        #endregion

        protected int DECIMALS = 2;

        private string _Code = string.Empty;
        private Guid m_guid = Guid.Empty;
        private string m_name = string.Empty;
        private string m_description = string.Empty;
        private DateTime m_fromDate = DateTime.Now.Date;
        private DateTime m_toDate = DateTime.Now.Date;
        private bool m_allowCouponCodes = false;
        private bool m_singleUseCode = false;
        private List<string> m_codes = new List<string>();
        private List<string> m_products = new List<string>();
    }
}
