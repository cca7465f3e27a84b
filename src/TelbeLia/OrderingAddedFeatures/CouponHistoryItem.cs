/*
 * Serializable record of one coupon use: which coupon and code were used, the coupon's validity
 * window at that time, and the order with its date. The parameterless constructor serves
 * XmlSerializer. The other constructor sets everything through the properties, so both coupon
 * dates lose their time part while OrderDate keeps it.
 */
using System;
using System.Xml.Serialization;

namespace TelbeLia.OrderingAddedFeatures
{
	public class CouponHistoryItem
	{
		[XmlElement]
		public Guid CouponGuid
		{
			get
			{
				return m_guid;
			}
			set
			{
				m_guid = value;
			}
		}
		[XmlElement]
		public string CouponCode
		{
			get
			{
				return m_code;
			}
			set
			{
				m_code = value;
			}
		}

		[XmlElement]
		public DateTime CouponFromDate
		{
			get
			{
				return m_fromDate.Date;
			}
			set
			{
				m_fromDate = value.Date;
			}
		}
		[XmlElement]
		public DateTime CouponToDate
		{
			get
			{
				return m_toDate.Date;
			}
			set
			{
				m_toDate = value.Date;
			}
		}
		[XmlElement]
		public string OrderIdentifier
		{
			get
			{
				return m_identifier;
			}
			set
			{
				m_identifier = value;
			}
		}
		[XmlElement]
		public DateTime OrderDate
		{
			get
			{
				return m_orderDate;
			}
			set
			{
				m_orderDate = value;
			}
		}

		private Guid m_guid = Guid.Empty;
		private string m_code = string.Empty;
		private DateTime m_fromDate = DateTime.Now.Date;
		private DateTime m_toDate = DateTime.Now.Date;
		private string m_identifier = string.Empty;
		/// <summary>
		/// Defaults to today's date, though a value set later keeps its time of day.
		/// </summary>
		private DateTime m_orderDate = DateTime.Now.Date;

		public CouponHistoryItem()
			: base()
		{ }

		public CouponHistoryItem(Guid couponGuid, string couponCode, DateTime couponFromDate, DateTime couponToDate, string orderIdentifier, DateTime orderDate)
			: base()
		{
			CouponGuid = couponGuid;
			CouponCode = couponCode;
			CouponFromDate = couponFromDate;
			CouponToDate = couponToDate;
			OrderIdentifier = orderIdentifier;
			OrderDate = orderDate;
		}

	}
}
