/*
 * Percentage coupon kinds: one takes PercentDiscount percent of the whole order, the other takes
 * it on only one item per complete group of Quantity + 1 items.
 */
using System;
using System.Xml.Serialization;

namespace TelbeLia.OrderingAddedFeatures
{
	[XmlInclude(typeof(FixedPercentQuantitiesCoupon)),
	CouponFactoryAttribute(typeof(FixedPercentCoupon), typeof(TelbeLia.Coupons.FixedPercentCouponCtrl), 61368, "Fixed percentage discount")]
	public class FixedPercentCoupon : Coupon
	{
		[XmlElement]
		public ushort PercentDiscount
		{
			get
			{
				return m_percentDiscount;
			}
			set
			{
				// A ushort cannot be negative, so in effect the values 0 through 100 are accepted.
				if (value < 0 || value > 100)
					throw new ArgumentOutOfRangeException("PercentDiscount", "Percent discount must be >0 and <=100");
				m_percentDiscount = value;
			}
		}

		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			// Example: a 37.5 total at 20 percent gives a discount of 7.5.
			float discount = (float)Math.Round(orderPriceWithoutDiscount * m_percentDiscount / 100, DECIMALS);
			return discount;
		}

		protected ushort m_percentDiscount = 0;
		public FixedPercentCoupon()
			: base()
		{

		}
	}
	[CouponFactoryAttribute(typeof(FixedPercentQuantitiesCoupon), typeof(TelbeLia.Coupons.FixedPercentQuantitiesCouponCtrl), 61369, "Fixed percentage discount for quantities (like 3+1)")]
	public class FixedPercentQuantitiesCoupon : FixedPercentCoupon
	{
		[XmlElement]
		public ushort Quantity
		{
			get
			{
				return m_quantity;
			}
			set
			{
				m_quantity = value;
			}
		}

		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			// Example: Quantity 3 with 8 items totalling 80 at 25 percent gives 8 / 4 = 2 items at
			// a unit price of 10, so the discount is 2 × 10 × 25 / 100 = 5.
			int discountedItems = quantity / (m_quantity + 1);
			float unitPrice = orderPriceWithoutDiscount / quantity;
			float discount = (float)Math.Round(discountedItems * unitPrice * m_percentDiscount / 100, DECIMALS);
			return discount;
		}

		protected ushort m_quantity = 3;
		public FixedPercentQuantitiesCoupon()
			: base()
		{

		}
	}
}
