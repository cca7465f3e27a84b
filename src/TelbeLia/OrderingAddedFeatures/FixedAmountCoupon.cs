/*
 * Two fixed-amount coupon kinds: one takes a flat amount off the whole order, the other takes the
 * same amount once for each complete group of Quantity + 1 items.
 */
using System;
using System.Xml.Serialization;

namespace TelbeLia.OrderingAddedFeatures
{
	[
		CouponFactoryAttribute(typeof(FixedAmountCoupon), typeof(TelbeLia.Coupons.FixedAmountCouponCtrl), 61365, "Fixed amount discount"),
		XmlInclude(typeof(FixedAmountQuantitiesCoupon))]
	public class FixedAmountCoupon : Coupon
	{
		[XmlElement]
		public float Discount
		{
			get
			{
				return m_discount;
			}
			set
			{
				// Zero is accepted; only negative values are rejected.
				if (value < 0)
					throw new ArgumentOutOfRangeException("Discount", "Discount must be positive number");
				m_discount = value;
			}
		}

		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			// The amount does not depend on price or quantity; if it exceeds the order total, the
			// base class clamps the price at zero.
			float discount = (float)Math.Round(m_discount, DECIMALS);
			return discount;
		}

		protected float m_discount = 0;
		public FixedAmountCoupon()
			: base()
		{

		}
	}

	[
	   CouponFactoryAttribute(typeof(FixedAmountQuantitiesCoupon), typeof(TelbeLia.Coupons.FixedAmountQuantitiesCouponCtrl), 61366, "Fixed amount discount for quantities (like 3+1)")]
	public class FixedAmountQuantitiesCoupon : FixedAmountCoupon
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
			// Example: Quantity 3 and 9 items give 9 / 4 = 2 discounted items, so the amount is
			// taken twice. Quantity 0 discounts every item.
			int discountedItems = quantity / (m_quantity + 1);
			float discount = (float)Math.Round(discountedItems * m_discount, DECIMALS);
			return discount;
		}

		protected ushort m_quantity = 3;
		public FixedAmountQuantitiesCoupon()
			: base()
		{

		}
	}
}
