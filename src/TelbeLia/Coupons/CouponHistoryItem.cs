/*
 * Records one use of a coupon in an order as an XML-serializable value. It holds the coupon's
 * guid, code and validity dates as they were at that moment, plus the order's identifier and date.
 */
using System;
using System.Xml.Serialization;

namespace TelbeLia.Coupons
{
    public class CouponHistoryItem
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public CouponHistoryItem()
        {
        }

        /// <summary>
        /// All values are copied as given, except that the two coupon dates lose their time part
        /// through the property setters.
        /// </summary>
        public CouponHistoryItem(Guid couponGuid, string couponCode, DateTime couponFromDate, DateTime couponToDate, string orderIdentifier, DateTime orderDate)
        {
            this.CouponGuid = couponGuid;
            this.CouponCode = couponCode;
            this.CouponFromDate = couponFromDate;
            this.CouponToDate = couponToDate;
            this.OrderIdentifier = orderIdentifier;
            this.OrderDate = orderDate;
        }

        #endregion

        #region Serialized properties

        [XmlElement]
        public Guid CouponGuid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }
        
        [XmlElement]
        public string CouponCode
        {
            get { return m_code; }
            set { m_code = value; }
        }
        /// <summary>
        /// Validity dates are cut to whole days in both getter and setter, the same way as
        /// Coupon.FromDate and Coupon.ToDate.
        /// </summary>
        [XmlElement]
        public DateTime CouponFromDate
        {
            get { return m_fromDate.Date; }
            set { m_fromDate = value.Date; }
        }

        [XmlElement]
        public DateTime CouponToDate
        {
            get { return m_toDate.Date; }
            set { m_toDate = value.Date; }
        }
        
        [XmlElement]
        public string OrderIdentifier
        {
            get { return m_identifier; }
            set { m_identifier = value; }
        }

        /// <summary>
        /// Unlike the coupon dates, OrderDate keeps any time of day it is given; only its default
        /// value is a bare date.
        /// </summary>
        [XmlElement]
        public DateTime OrderDate
        {
            get { return m_orderDate; }
            set { m_orderDate = value; }
        }
        #endregion

        private Guid m_guid = Guid.Empty;
        private string m_code = string.Empty;
        private DateTime m_fromDate = DateTime.Now.Date;
        private DateTime m_toDate = DateTime.Now.Date;
        private string m_identifier = string.Empty;
        private DateTime m_orderDate = DateTime.Now.Date;
    }
}
