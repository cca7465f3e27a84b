/*
 * Finds the shipment kinds by their ShipmentFactoryAttribute (as CouponFactory does for
 * coupons): each gives the shipment type, its editor control and its display text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TelbeLia.Shipment
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ShipmentFactoryAttribute : Attribute
	{
		public Type Shipment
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
		public ShipmentFactoryAttribute(Type shipment, Type editor, int resourceStringId, string description)
			: base()
		{
			if (!shipment.IsSubclassOf(typeof(TelbeLia.Shipment.Shipment)))
			{
				throw new ArgumentException("Wrong type of shipment\r\n" + shipment.ToString());
			}
			Shipment = shipment;
			if (!editor.IsSubclassOf(typeof(ShipmentCtrl)))
			{
				throw new ArgumentException("Wrong type of shipment editor\r\n" + editor.ToString());
			}
			Editor = editor;
			ResourceStringId = resourceStringId;
			Description = description;
		}
	} // class ShipmentFactoryAttribute

	public class ShipmentFactoryItem
	{
		public Type Shipment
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
		public TelbeLia.Shipment.Shipment CreateShipment()
		{
			return ((TelbeLia.Shipment.Shipment)Activator.CreateInstance(Shipment));
		}
		public ShipmentCtrl CreateShipmentCtrl()
		{
			return ((ShipmentCtrl)Activator.CreateInstance(Editor));
		}
		public ShipmentFactoryItem(Type shipment, Type editor, string text)
			: base()
		{
			Shipment = shipment;
			Editor = editor;
			Text = text;
		}
	} // class ShipmentFactoryItem

	public class ShipmentFactory
	{
		static Dictionary<string, ShipmentFactoryItem> m_factory;
		static ShipmentFactory()
		{
			m_factory = new Dictionary<string, ShipmentFactoryItem>();
			Assembly a = Assembly.GetAssembly(typeof(TelbeLia.Shipment.Shipment));
			foreach (Type type in System.Linq.Enumerable.Where(a.GetTypes(), type => type.GetCustomAttributes(typeof(ShipmentFactoryAttribute), false).Length > 0))
			{
				object[] attributes = type.GetCustomAttributes(typeof(ShipmentFactoryAttribute), false);
				if (attributes.Length > 0)
				{
					ShipmentFactoryAttribute shipmentAttribute = (ShipmentFactoryAttribute)attributes[0];
					int id = shipmentAttribute.ResourceStringId;
					string text = string.Empty;
					if (id != -1)
					{
						text = TelbeLia.Utilities.ApplicationTexts.Global.Text(id);
						if (string.IsNullOrEmpty(text))
						{
							text = shipmentAttribute.Description;
						}
					}
					else
					{
						text = shipmentAttribute.Description;
					}
					m_factory.Add(type.ToString(), new ShipmentFactoryItem(shipmentAttribute.Shipment, shipmentAttribute.Editor, text));
				}
			}
		}

		public static ShipmentFactoryItem[] Items
		{
			get
			{
				return System.Linq.Enumerable.ToArray(m_factory.Values);
			}
		}

		private static ShipmentFactoryItem GetItem(string typeName)
		{
			ShipmentFactoryItem item = null;
			if (m_factory.ContainsKey(typeName))
			{
				item = m_factory[typeName];
			}
			return item;
		}

		public static ShipmentFactoryItem GetItem(TelbeLia.Shipment.Shipment shipment)
		{
			return GetItem(shipment.GetType().ToString());
		}
	} // class ShipmentFactory
} // namespace TelbeLia.Shipment
