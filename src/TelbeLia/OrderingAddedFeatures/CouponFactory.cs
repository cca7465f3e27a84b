/*
 * Builds, once per process in a static constructor, a registry of coupon kinds by scanning the
 * assembly that defines Coupon for classes carrying CouponFactoryAttribute. Each attribute pairs a
 * Coupon subclass with the CouponCtrl subclass that edits it and a display text. Each pairing
 * becomes a CouponFactoryItem keyed by the coupon type's full name. Callers list all Items or look
 * one up from a coupon instance, then call CreateCoupon and CreateCouponCtrl, which need public
 * parameterless constructors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TelbeLia.OrderingAddedFeatures
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CouponFactoryAttribute : Attribute
	{
		public Type Coupon
		{
			get;
			set;
		}
		public Type Editor
		{
			get;
			set;
		}
		public int ResourceStringId
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}
		public CouponFactoryAttribute(Type coupon, Type editor, int resourceStringId, string description) : base()
		{
			// This check runs when the attribute is instantiated, which happens inside the
			// factory's static constructor; a bad registration makes the whole CouponFactory type
			// fail to initialize.
			if (!coupon.IsSubclassOf(typeof(Coupon)))
			{
				throw new ArgumentException("Wrong type of coupon\r\n" + coupon.ToString());
			}
			Coupon = coupon;
			if (!editor.IsSubclassOf(typeof(TelbeLia.Coupons.CouponCtrl)))
			{
				throw new ArgumentException("Wrong type of coupon ediotr\r\n" + editor.ToString());
			}
			Editor = editor;
			ResourceStringId = resourceStringId;
			Description = description;
		}
	}

	public class CouponFactoryItem
	{
		public Type Coupon
		{
			get;
			set;
		}
		public Type Editor
		{
			get;
			set;
		}
		public string Text
		{
			get;
			set;
		}
		public Coupon CreateCoupon()
		{
			return (Coupon)Activator.CreateInstance(Coupon);
		}
		public TelbeLia.Coupons.CouponCtrl CreateCouponCtrl()
		{
			return (TelbeLia.Coupons.CouponCtrl)Activator.CreateInstance(Editor);
		}
		public CouponFactoryItem(Type coupon, Type editor, string text)
			: base()
		{
			Coupon = coupon;
			Editor = editor;
			Text = text;
		}
	}

	public class CouponFactory
	{
		static Dictionary<string, CouponFactoryItem> m_factory;
		static CouponFactory()
		{
			m_factory = new Dictionary<string, CouponFactoryItem>();
			Assembly a = Assembly.GetAssembly(typeof(Coupon));
			// inherit is false, so a subclass is registered only through its own attribute and not
			// through its base class's.
			foreach (Type type in System.Linq.Enumerable.Where(a.GetTypes(), type => type.GetCustomAttributes(typeof(CouponFactoryAttribute), false).Length > 0))
			{
				object[] attributes = type.GetCustomAttributes(typeof(CouponFactoryAttribute), false);
				foreach (CouponFactoryAttribute couponAttribute in attributes)
				{
					Type coupon = couponAttribute.Coupon;
					Type editor = couponAttribute.Editor;
					int id = couponAttribute.ResourceStringId;
					string text = string.Empty;
					// An id of -1 means there is no resource text; an id whose text is missing or
					// empty also falls back to Description.
					if (id != -1)
					{
						text = TelbeLia.Utilities.ApplicationTexts.Global.Text(id);
						if (string.IsNullOrEmpty(text))
						{
							text = couponAttribute.Description;
						}
					}
					else
					{
						text = couponAttribute.Description;
					}
					// Entries are keyed by full type name, so a later attribute for the same
					// coupon type replaces an earlier one.
					m_factory[coupon.ToString()] = new CouponFactoryItem(coupon, editor, text);
				}
			}
		}

		public static CouponFactoryItem[] Items
		{
			get
			{
				return System.Linq.Enumerable.ToArray(m_factory.Values);
			}
		}

		/// <summary>
		/// Returns null for a type with no registration, such as AmountStairCoupon, which carries
		/// no attribute.
		/// </summary>
		private static CouponFactoryItem GetItem(string typeName)
		{
			CouponFactoryItem item = null;
			if (m_factory.ContainsKey(typeName))
			{
				item = m_factory[typeName];
			}
			return item;
		}

		public static CouponFactoryItem GetItem(Coupon coupon)
		{
			return GetItem(coupon.GetType().ToString());
		}
	}
}
