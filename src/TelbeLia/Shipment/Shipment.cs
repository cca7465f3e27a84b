/*
 * The shipment methods of sdata.dat: an abstract shipment (guid, name, description and the
 * product keys it serves) and its two kinds, a fixed amount and a price by quantity range.
 * ShipmentGroup.Items holds them; the XmlInclude list lets XmlSerializer store the kinds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelbeLia.Shipment
{
	[
		XmlInclude(typeof(FixedAmountShipment)),
		XmlInclude(typeof(QuantitiesDiscountAmountShipment))
	]
	public abstract class Shipment
	{
		protected int DECIMALS = 2;

		private System.Guid m_guid = System.Guid.Empty;
		[XmlElement]
		public System.Guid Guid
		{
			get
			{
				return (m_guid);
			}
			set
			{
				m_guid = value;
			}
		} // Guid

		private string m_name = string.Empty;
		[XmlElement]
		public string Name
		{
			get
			{
				return (m_name);
			}
			set
			{
				m_name = value;
			}
		} // Name

		private string m_description = string.Empty;
		[XmlElement(IsNullable = true)]
		public string Description
		{
			get
			{
				return (m_description);
			}
			set
			{
				m_description = value;
			}
		} // Description

		private List<string> m_products = new List<string>();
		/// <summary>
		/// Product keys (Utilities.GetProcuctKey) of the album types this shipment serves.
		/// </summary>
		[XmlArray]
		public List<string> Products
		{
			get
			{
				return (m_products);
			}
		} // Products

		/// <summary>
		/// Price of shipping the given number of items with this shipment.
		/// </summary>
		public abstract float CalculateShipmentPrice(ushort quantity);

		/// <summary>
		/// One line telling the price, for lists and tool tips.
		/// </summary>
		public abstract string GetPriceDescription(string currencySymbol);

		protected static string PriceToString(float price, string currencySymbol)
		{
			string text = ShipmentEx.PriceToString(price);
			if (!string.IsNullOrEmpty(currencySymbol))
			{
				text = text + " " + currencySymbol;
			}
			return (text);
		} // PriceToString

		protected Shipment()
			: base()
		{
		}
	} // class Shipment

	[ShipmentFactoryAttribute(typeof(FixedAmountShipment), typeof(FixedAmountShipmentCtrl), -1, "Fixed amount")]
	public class FixedAmountShipment : Shipment
	{
		private float m_price = 0;
		[XmlElement]
		public float Price
		{
			get
			{
				return (m_price);
			}
			set
			{
				m_price = value;
			}
		} // Price

		public override float CalculateShipmentPrice(ushort quantity)
		{
			return ((float)Math.Round(m_price, DECIMALS));
		} // CalculateShipmentPrice

		public override string GetPriceDescription(string currencySymbol)
		{
			return (PriceToString(m_price, currencySymbol));
		} // GetPriceDescription

		public FixedAmountShipment()
			: base()
		{
		}
	} // class FixedAmountShipment

	/// <summary>
	/// One quantity range of a QuantitiesDiscountAmountShipment: the range ends at Quantity
	/// (inclusive) and starts after the previous item's Quantity; the last item ends at 65535.
	/// </summary>
	public class PriceItem
	{
		private ushort m_quantity = 0;
		[XmlElement]
		public ushort Quantity
		{
			get
			{
				return (m_quantity);
			}
			set
			{
				m_quantity = value;
			}
		} // Quantity

		private float m_price = 0;
		[XmlElement]
		public float Price
		{
			get
			{
				return (m_price);
			}
			set
			{
				m_price = value;
			}
		} // Price

		public PriceItem()
			: base()
		{
		}
	} // class PriceItem

	/// <summary>
	/// The price is the amount of the quantity range the ordered quantity falls in.
	/// </summary>
	[ShipmentFactoryAttribute(typeof(QuantitiesDiscountAmountShipment), typeof(QuantitiesDiscountAmountShipmentCtrl), -1, "Quantities discount amount")]
	public class QuantitiesDiscountAmountShipment : Shipment
	{
		private List<PriceItem> m_prices = new List<PriceItem>();
		[XmlArray]
		public List<PriceItem> Prices
		{
			get
			{
				return (m_prices);
			}
		} // Prices

		public override float CalculateShipmentPrice(ushort quantity)
		{
			float price = 0;
			for (int i = 0; i < m_prices.Count; i++)
			{
				price = m_prices[i].Price;
				if (quantity <= m_prices[i].Quantity)
				{
					break;
				} // if
			} // for
			return ((float)Math.Round(price, DECIMALS));
		} // CalculateShipmentPrice

		public override string GetPriceDescription(string currencySymbol)
		{
			string text = string.Empty;
			int from = 1;
			for (int i = 0; i < m_prices.Count; i++)
			{
				string range;
				if (i == m_prices.Count - 1)
				{
					range = from.ToString() + "+";
				}
				else if (from == m_prices[i].Quantity)
				{
					range = from.ToString();
				}
				else
				{
					range = from.ToString() + "-" + m_prices[i].Quantity.ToString();
				} // if
				if (text.Length > 0)
				{
					text += "; ";
				} // if
				text += range + ": " + PriceToString(m_prices[i].Price, currencySymbol);
				from = m_prices[i].Quantity + 1;
			} // for
			return (text);
		} // GetPriceDescription

		public QuantitiesDiscountAmountShipment()
			: base()
		{
		}
	} // class QuantitiesDiscountAmountShipment
} // namespace TelbeLia.Shipment
