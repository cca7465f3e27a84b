/*
 * XML-serialized unit of the shipment file: a named group with a description and its list of
 * Shipment items. A group with the reserved name from ShipmentEngine is the common group.
 */
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TelbeLia.Shipment
{
	public class ShipmentGroup
	{
		private string m_groupName;
		[System.Xml.Serialization.XmlElement]
		public string GroupName
		{
			get
			{
				return (m_groupName);
			}
			set
			{
				m_groupName = value;
			}
		} // GroupName
		private string m_groupDescription;
		[System.Xml.Serialization.XmlElement]
		public string GroupDescription
		{
			get
			{
				return (m_groupDescription);
			}
			set
			{
				m_groupDescription = value;
			}
		} // GroupDescription
		/// <summary>
		/// Getter-only, which XmlSerializer accepts for lists: it fills the existing instance while
		/// deserializing.
		/// </summary>
		private List<Shipment> m_items = new List<Shipment>();
		[System.Xml.Serialization.XmlArray]
		public System.Collections.Generic.List<Shipment> Items
		{
			get
			{
				return (m_items);
			}
		} // Items
	} // class ShipmentGroup
} // namespace TelbeLia.Shipment
