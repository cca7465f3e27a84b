/*
 * Defines the finishing data items: a base item with a guid, a name and an untyped tag, and a
 * method item that adds selection, price, a free-of-charge flag and an owner link. Every notifying
 * setter raises PropertyChanging before storing the value and PropertyChanged after it, so
 * listeners can observe both the old and the new state. Guid, name, selection, price and the free
 * flag are serialized as XML elements; the owner, tag and price display text are not. Constructors
 * that receive a free flag force the price to zero, but the setters store whatever they are given.
 */
using System;
using System.Data.OleDb;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel ;

namespace TelbeLia.FinishingLogics
{
	#region Normal types
	/// <summary>
	/// Extends FinishingItem with possibility of selection.
	/// </summary>
	public class FinishingMethod : FinishingItem
	{
		[XmlElement]
		public bool Selected
		{
			get { return m_selected; }
			set
			{
				NotifyPropertyChanging("Selected");
				m_selected = value;
				NotifyPropertyChanged("Selected");
			}
		}
		#region price
		[XmlElement]
		public double Price
		{
			get { return m_price; }
			set
			{
				NotifyPropertyChanging("Price");
				m_price = value;
				NotifyPropertyChanged("Price");
			}
		}
		[XmlElement]
		public bool FreeOfCharge
		{
			get { return m_freeOfCharge; }
			set
			{
				NotifyPropertyChanging("FreeOfCharge");
				m_freeOfCharge = value;
				NotifyPropertyChanged("FreeOfCharge");
			}
		}
		/// <summary>
		/// Link to the containing Finishing. XmlIgnore keeps it out of serialization, so after
		/// deserialization it stays null until it is assigned.
		/// </summary>
		Finishing m_owner=null;

		[XmlIgnore]
		public Finishing Owner
		{
			get { return m_owner;}
			set 
			{
				NotifyPropertyChanging("Owner");
				m_owner = value; 
				NotifyPropertyChanged("Owner");
			}
		}
		
		#endregion

		protected bool m_selected = false;
		protected double m_price = 0;
		protected bool m_freeOfCharge = false;
		protected string m_PriceDisplay = string.Empty;
		/// <summary>
		/// Display text only. Unlike the other properties, its setter raises no change
		/// notifications.
		/// </summary>
		[XmlIgnore]
		public string PriceDisplay
		{
			get { return m_PriceDisplay; }
			set { m_PriceDisplay = value; }
		}

		/// <summary>
		/// Parameterless constructor that XmlSerializer needs. The base constructor leaves the guid
		/// empty and the name empty.
		/// </summary>
		public FinishingMethod()
		{
			m_selected = false;
		}

		/// <summary>
		/// Copies the guid, name, selection and free flag. The price is copied only when the item
		/// is not free, so a free pattern priced 12.5 gives a copy priced 0. Owner, tag and
		/// PriceDisplay are not copied.
		/// </summary>
		public FinishingMethod(FinishingMethod pattern)
			: base(pattern.m_guid, pattern.m_name)
		{
			m_selected = pattern.m_selected;
			m_freeOfCharge = pattern.m_freeOfCharge;
			if (!m_freeOfCharge)
			{
				m_price = pattern.m_price;
			}
			else
			{
				m_price = 0;
			}
		}

		/// <summary>
		/// Same rule as the copy constructor: freeOfCharge true discards the given price and stores
		/// 0.
		/// </summary>
		public FinishingMethod(Guid guid, string name, bool freeOfCharge, double price, bool selected)
			: base(guid, name)
		{
			m_selected = selected;
			m_freeOfCharge = freeOfCharge;
			if (!m_freeOfCharge)
			{
				m_price = price;
			}
			else
			{
				m_price = 0;
			}
		}

	}

	#endregion
	/// <summary>
	/// Base item of the finishing types, identified by guid and name; notifies property changes.
	/// </summary>
	[XmlInclude(typeof(Finishing))]
	[XmlInclude(typeof(FinishingMethod))]
	public class FinishingItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		public event PropertyChangingEventHandler PropertyChanging;
		/// <summary>
		/// Fires only when there are subscribers. There is no equality check, so assigning an
		/// unchanged value still raises both events.
		/// </summary>
		protected void NotifyPropertyChanging(string propertyName)
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected Guid m_guid;

		[XmlElement]
		public Guid Guid
		{
			get { return m_guid; }
			set 
			{
				NotifyPropertyChanging("Guid");
				m_guid = value;
				NotifyPropertyChanged("Guid");
			}
		}

		protected string m_name;
		[XmlElement]
		public string Name
		{
			get { return m_name; }
			set 
			{
				NotifyPropertyChanging("Name");
				m_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		protected object m_tag ;
		/// <summary>
		/// For container class, sometimes more fln specific than MfcFinishing
		/// </summary>
		[XmlIgnore]
		public object Tag
		{
			get { return m_tag; }
			set 
			{
				NotifyPropertyChanging("Tag");
				m_tag = value;
				NotifyPropertyChanged("Tag");
			}
		}
		public FinishingItem()
		{
			m_guid = Guid.Empty;
			m_name = string.Empty;
		}
		public FinishingItem(Guid guid)
		{
			m_guid = guid;
			m_name = string.Empty;
		}
		public FinishingItem(Guid guid, string name)
		{
			m_guid = guid;
			m_name = name;
		}
		/// <summary>
		/// Returns the name, which is empty for items built with the guid-only or parameterless
		/// constructors.
		/// </summary>
		public override string ToString()
		{
			return m_name;
		}

	}
}
