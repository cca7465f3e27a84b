/*
 * Quantity-tiered coupons built from Stair entries, each holding a minimum quantity and a discount
 * value. GetDiscount picks one tier, and the subclasses apply tiers differently.
 * FixedAmountStairCoupon takes the chosen tier's amount, while AmountStairCoupon adds the amounts
 * of every tier reached. FixedPercentStairCoupon takes the chosen tier's percent of the whole
 * order. PercentStairCoupon gives each unit the percent of the tier its position reaches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelbeLia.OrderingAddedFeatures
{
	public class Stair
	{
		private ushort m_quantity;
		private float m_discount;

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
		public float Discount
		{
			get
			{
				return m_discount;
			}
			set
			{
				m_discount = value;
			}
		}
		public Stair()
			: base()
		{ }
	
	}

	[
	  XmlInclude(typeof(FixedAmountStairCoupon)),
	  XmlInclude(typeof(AmountStairCoupon)),
	  XmlInclude(typeof(FixedPercentStairCoupon)),
	  XmlInclude(typeof(PercentStairCoupon))]
	public abstract class StairCoupon : Coupon
	{
		protected bool m_auto = false;
		protected List<Stair> m_stairs = new List<Stair>();
		[XmlArray] 
		public List<Stair> Stairs
		{
			get
			{
				return m_stairs;
			}
		}

		/// <summary>
		/// Scans from the last stair backwards and takes the first one whose Quantity is at most
		/// quantity. With stairs sorted by ascending Quantity, this is the highest tier reached.
		/// Example: stairs (2, 5) and (5, 10) give 5 for quantity 4 and 0 for quantity 1.
		/// </summary>
		protected float GetDiscount(ushort quantity)
		{
			float discount = 0;
			for (int i = m_stairs.Count - 1; i >= 0; i--)
			{
				if (quantity >= m_stairs[i].Quantity)
				{
					discount = m_stairs[i].Discount;
					break;
				}
			}
			return discount;
		}

		protected StairCoupon()
			: base()
		{ }
	
	}
	[
	  CouponFactoryAttribute(typeof(FixedAmountStairCoupon), typeof(TelbeLia.Coupons.AmountStairCouponCtrl), 61367, "Quantities discount amount")]
	public class FixedAmountStairCoupon : StairCoupon
	{
		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			float discount = (float)Math.Round(GetDiscount((ushort)quantity), DECIMALS);
			return discount;
		}
		public FixedAmountStairCoupon()
			: base()
		{ }
	}

	public class AmountStairCoupon : StairCoupon
	{
		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			float discount = 0;
			// Every reached tier counts, so with the stairs above quantity 6 gives 5 + 10 = 15,
			// whatever the list order.
			for (int i = 0; i < m_stairs.Count; i++)
			{
				if (m_stairs[i].Quantity <= quantity)
				{
					discount += m_stairs[i].Discount;
				}
			}
			discount = (float)Math.Round(discount, DECIMALS);
			return discount;
		}

		public AmountStairCoupon()
			: base()
		{ }
	}


	[
	   CouponFactoryAttribute(typeof(FixedPercentStairCoupon), typeof(TelbeLia.Coupons.PercentStairCouponCtrl), 61370, "Quantities discount percent")]
	public class FixedPercentStairCoupon : StairCoupon
	{
		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			float percent = GetDiscount((ushort)quantity);
			float discount = (float)Math.Round(orderPriceWithoutDiscount * percent / 100, DECIMALS);
			return discount;
		}

		public FixedPercentStairCoupon()
			: base()
		{ }
	}
	[
	   CouponFactoryAttribute(typeof(PercentStairCoupon), typeof(TelbeLia.Coupons.PercentStairCouponCtrl), 61371, "Discount per quantities percent")]
	public class PercentStairCoupon : StairCoupon
	{
		public override float CalculateOrderDiscount(float orderPriceWithoutDiscount, int quantity)
		{
			float discount = 0;
			float unitPrice = orderPriceWithoutDiscount / quantity;
			// Example: unit price 10 and quantity 6 with the stairs above. Unit 1 gets 0, units 2
			// to 4 get 0.5 each and units 5 and 6 get 1 each, totalling 3.5. Each unit's share is
			// rounded before summing.
			for (int i = 1; i <= quantity; i++)
			{
				float percent = GetDiscount((ushort)i);
				discount += (float)Math.Round(unitPrice * percent / 100, DECIMALS);
			}
			discount = (float)Math.Round(discount, DECIMALS);
			return discount;
		}

		public PercentStairCoupon()
			: base()
		{ }
	}
}
