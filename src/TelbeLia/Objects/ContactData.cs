/*
 * Holds one contact's identity, name, address, phone, mail and web/FTP details. Most descriptive
 * setters, and Copy, raise the Update event so a listener sees each change. Subclasses fix the
 * contact kind in their constructors: CustomerData sets Customer, AlbumMakerEndCustomerData adds a
 * title and birth date, and PhotoLabData sets PhotoLab. PhotoLabData also acts as its own
 * ICustomTypeDescriptor, wrapping every property descriptor so a property grid shows friendlier
 * labels while reads and writes still reach the real properties. ScriptIgnore keeps marked
 * properties out of JavaScriptSerializer output, and Browsable(false) hides properties from
 * property grids.
 */
using System;
using System.Web.Script.Serialization;
using System.ComponentModel;
namespace TelbeLia.Objects
{
	/// <summary>
	/// Data của một contact
	/// </summary>
	public class ContactData
	{
		/// <summary>
		/// Type of the contact person
		/// </summary>
		public enum ContactTypes:int
		{
			/// <summary>
			/// The constructor sets None, and the Customer and PhotoLab values are set by the
			/// subclass constructors below.
			/// </summary>
			None=0,Customer=1,PhotoLab=2,Dynamic=3,Shipped=4
		}

		/// <summary>
		/// Raised with this contact after the setters of Type and of every descriptive property
		/// from Company to HasFTP, and once after Copy. ID, PersonID, GroupId and Number never
		/// raise it.
		/// </summary>
		public event UpdateHandler Update;

		//  --------------- fields --------------

		protected long              m_id;
		protected string            m_number;
		protected long              m_groupId;
		protected string            m_personId;
		/// <summary>
		/// Only written through the Type property or Copy; the subclasses rely on it to tell
		/// contact kinds apart.
		/// </summary>
		protected ContactTypes      m_type;
		protected string            m_company;
		protected string            m_description;
		protected string            m_firstName;
		protected string            m_middleName;
		protected string            m_lastName;
		protected string            m_country;
		protected string            m_state;
		protected string            m_city;
		protected string            m_street;
		protected string            m_streetNumber;
		protected string            m_zipCode;
		protected string            m_phone;
		protected string            m_cellular;
		protected string            m_fax;
		protected string            m_email;
		protected bool              m_hasFTP;
		protected string            m_FTPServer;
		protected string            m_web;

		//  ---------------------------------------
		/// <summary>
		/// The Id of the contact
		/// </summary>
		[ScriptIgnore]
		public long ID {get{return m_id;} set{m_id = value;}}

		/// <summary>
		/// PersonID and GroupId carry ScriptIgnore, so JavaScriptSerializer neither writes nor
		/// reads them, and a deserialized object keeps the constructor defaults.
		/// </summary>
		[ScriptIgnore]
		public string PersonID {get{return m_personId;} set{m_personId = value;}}

		[ScriptIgnore]
		public long GroupId { get { return m_groupId; } set { m_groupId = value; } }

		/// <summary>
		/// The buyer's identification number
		/// </summary>
		[System.ComponentModel.Category("Number")]
		[System.ComponentModel.Description("Unique Identification Number")]
		[Browsable(false)]
		public string Number {get{return m_number;} set{m_number = value;}}
		
		/// <summary>
		/// Hidden from both the property grid and the serializer, so a deserialized object keeps
		/// the Type its own constructor assigned.
		/// </summary>
		[Browsable(false)]
		[ScriptIgnore]
		public ContactTypes Type {get{return m_type;} set{m_type = value;
			// The null check skips the call when nothing is subscribed; every notifying setter
			// below repeats this pattern.
			if(Update!=null)
				Update(this);}}
		
		//Thông tin attributes
		[System.ComponentModel.Description("Company Name")]
		[System.ComponentModel.Category("Company")]
		public string Company {get{return m_company;} set{m_company = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Company")]
		[System.ComponentModel.Description("Company Description")]
		public string Description {get{return m_description;} set{m_description = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Contact Person")]
		[System.ComponentModel.Description("First Name")]
		public string FirstName {get{return m_firstName;} set{m_firstName = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Contact Person")]
		[System.ComponentModel.Description("Mddle Name")]
		public string MiddleName {get{return m_middleName;} set{m_middleName = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Contact Person")]
		[System.ComponentModel.Description("Last Name")]
		public string LastName {get{return m_lastName;} set{m_lastName = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Description("Street Name")]
		[System.ComponentModel.Category("Address")]
		public string Street {get{return m_street;} set{m_street = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Address")]
		[System.ComponentModel.Description("Street Number")]
		public string StreetNumber {get{return m_streetNumber;} set{m_streetNumber = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Address")]
		[System.ComponentModel.Description("City")]
		public string City {get{return m_city;} set{m_city = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Description("State Name")]
		[System.ComponentModel.Category("Address")]
		public string State {get{return m_state;} set{m_state = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Address")]
		[System.ComponentModel.Description("Country Name")]
		public string Country {get{return m_country;} set{m_country = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Address")]
		[System.ComponentModel.Description("Zip Code")]
		public string ZipCode {get{return m_zipCode;} set{m_zipCode = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Description("Phone number")]
		[System.ComponentModel.Category("Contact")]
		public string Phone {get{return m_phone;} set{m_phone = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Contact")]
		[System.ComponentModel.Description("Cellular number")]
		public string Cellular {get{return m_cellular;} set{m_cellular = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Description("Fax number")]
		[System.ComponentModel.Category("Contact")]
		public string Fax {get{return m_fax;} set{m_fax = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Contact")]
		[System.ComponentModel.Description("Email address")]
		public string Email {get{return m_email;} set{m_email = value;
			if(Update!=null)
				Update(this);}}

		/// <summary>
		/// Web, FTPServer and HasFTP are left out of serialization but stay visible in the property
		/// grid under the Web/Ftp category.
		/// </summary>
		[System.ComponentModel.Description("Web server address")]
		[ScriptIgnore]
		[System.ComponentModel.Category("Web/Ftp")]
		public string Web {get{return m_web;}set {m_web = value;
			if(Update!=null)
				Update(this);}}

		[System.ComponentModel.Category("Web/Ftp")]
		[System.ComponentModel.Description("FTP server address")]
		[ScriptIgnore]
		public string FTPServer { get { return m_FTPServer; } set { m_FTPServer = value;
			if(Update!=null)
				Update(this);} }

		[ScriptIgnore]
		[System.ComponentModel.Description("Has FTP")]
		[System.ComponentModel.Category("Web/Ftp")]
		public bool HasFTP { get { return m_hasFTP; } set { m_hasFTP = value;
			if(Update!=null)
				Update(this);} }
		//---------------------------------------

			
		public ContactData()
		{
			// Assigning through the properties leaves every string as "" instead of null, which
			// NameDisplay relies on when it compares name parts with "". No Update handler can be
			// attached yet, so these assignments raise nothing.
			ID = 0;
			Number = "";
			PersonID = "";
			GroupId = 0;
			Type = ContactTypes.None;
			Company = "";
			Description = "";
			FirstName = "";
			MiddleName = "";
			LastName = "";
			Country = "";
			State = "";
			City = "";
			Street = "";
			StreetNumber = "";
			ZipCode = "";
			Phone = "";
			Cellular = "";
			Fax = "";
			Email = "";
			HasFTP = false;
			FTPServer = "";
			Web = "";
		}

		//------------- Class Methods ---------------
		public void Copy(ContactData contact)
		{
			// Fields are assigned directly so the setters stay silent, and Update fires once at
			// the end instead of once per field. Event subscribers belong to this instance and are
			// not copied from the source. A null contact throws NullReferenceException here.
			m_id             = contact.m_id;
			m_number         = contact.m_number;
			m_personId       = contact.m_personId;
			m_groupId        = contact.m_groupId;
			m_type           = contact.m_type;
			m_company        = contact.m_company;
			m_description    = contact.m_description;
			m_firstName      = contact.m_firstName;
			m_middleName     = contact.m_middleName;
			m_lastName       = contact.m_lastName;
			m_country        = contact.m_country;
			m_state          = contact.m_state;
			m_city           = contact.m_city;
			m_street         = contact.m_street;
			m_streetNumber   = contact.m_streetNumber;
			m_zipCode        = contact.m_zipCode;
			m_phone          = contact.m_phone;
			m_cellular       = contact.m_cellular;
			m_fax            = contact.m_fax;
			m_email          = contact.m_email;
			m_hasFTP         = contact.m_hasFTP;
			m_FTPServer      = contact.m_FTPServer;
			m_web            = contact.m_web;

			if(Update!=null)
				Update(this);
		}

		/// <summary>
		/// Compares every ContactData field, ID included, and returns false at the first
		/// difference. Strings are compared by value through string ==. Subclass fields such as
		/// Titel and BirthDate are not compared.
		/// </summary>
		public bool IsEqual(ContactData contact)
		{
			if (m_id != contact.m_id) return false;
			if (m_number != contact.m_number) return false;
			if (m_personId != contact.m_personId) return false;
			if(m_groupId!=contact.m_groupId) return false;

			if (m_type != contact.m_type) return false;
			if (m_company != contact.m_company) return false;
			if (m_description != contact.m_description) return false;
			if (m_firstName != contact.m_firstName) return false;
			if (m_middleName != contact.m_middleName) return false;
			if (m_lastName != contact.m_lastName) return false;
			if (m_country != contact.m_country) return false;
			if (m_state != contact.m_state) return false;
			if (m_city != contact.m_city) return false;
			if (m_street != contact.m_street) return false;
			if (m_streetNumber != contact.m_streetNumber) return false;
			if (m_zipCode != contact.m_zipCode) return false;
			if (m_phone != contact.m_phone) return false;
			if (m_cellular != contact.m_cellular) return false;
			if (m_fax != contact.m_fax) return false;
			if (m_email != contact.m_email) return false;
			if (m_hasFTP != contact.m_hasFTP) return false;
			if (m_FTPServer != contact.m_FTPServer) return false;
			if (m_web != contact.m_web) return false;

			return true;
		}

		/// <summary>
		/// Joins the non-empty name parts with single spaces.
		/// </summary>
		public string NameDisplay()
		{
			string res = "";
			// Each part is prefixed with a space. With FirstName "An", MiddleName "" and LastName
			// "Le", res becomes " An Le".
			if (FirstName != "") res += " " + FirstName;
			if (MiddleName != "") res += " " + MiddleName;
			if (LastName != "") res += " " + LastName;
			// Drops the leading space, turning " An Le" into "An Le". When every part is empty,
			// res stays "" and the Substring call is skipped.
			if (res != "") res = res.Substring(1, res.Length - 1);
			return res;
		}

	}


	/// <summary>
	/// Runs after the ContactData constructor has set None, so only the type changes. No handler is
	/// attached yet, so no Update is raised.
	/// </summary>
	public class CustomerData : ContactData
	{
		public CustomerData()
		{   Type = ContactTypes.Customer;	
		}
	}


	/// <summary>
	/// Adds a title and birth date to a customer. Neither field raises Update, and IsEqual does not
	/// compare them.
	/// </summary>
	public class AlbumMakerEndCustomerData : CustomerData
	{
		string m_titel = string.Empty;
		DateTime m_birthDate;

		/// <summary>
		/// Title and Titel share m_titel. Titel is ScriptIgnore, so serialized output carries the
		/// value only under Title.
		/// </summary>
		public string Title { get{ return Titel; } set { Titel = value; } }


		[ScriptIgnore]
		public string Titel { get{ return m_titel; } set { m_titel = value; } }

		public DateTime BirthDate
		{
			get { return m_birthDate; }
			set { m_birthDate = value; }
		}
		
		/// <summary>
		/// DateTime.MinValue is the birth date held whenever none is supplied.
		/// </summary>
		public AlbumMakerEndCustomerData()
		{
			m_titel = string.Empty;
			m_birthDate = DateTime.MinValue;
		}


		/// <summary>
		/// Copy overwrites every ContactData field, Type and ID included, with the source's values.
		/// Title and birth date keep their empty defaults because CustomerData has none to give.
		/// </summary>
		public AlbumMakerEndCustomerData(CustomerData customerData)
		{
			m_titel = string.Empty;
			m_birthDate = DateTime.MinValue;
			Copy(customerData);
		}

		
		/// <summary>
		/// Title and birth date are copied here because Copy covers only the ContactData fields.
		/// </summary>
		public AlbumMakerEndCustomerData(AlbumMakerEndCustomerData albumMakerEndCustomerData)
		{
			m_titel = albumMakerEndCustomerData.Titel;
			m_birthDate = albumMakerEndCustomerData.BirthDate;
			Copy(albumMakerEndCustomerData);
		}


	}


	#region PhotoLab
	/// <summary>
	/// Acts as its own ICustomTypeDescriptor, so components that query its properties through
	/// TypeDescriptor receive wrapped descriptors whose DisplayName comes from
	/// GetPropertyDisplayName.
	/// </summary>
	public class PhotoLabData : ContactData, ICustomTypeDescriptor
	{
		/// <summary>
		/// Cache filled on the first call to the parameterless GetProperties and reused afterwards.
		/// </summary>
		private PropertyDescriptorCollection descriptor;

		#region Static Members
		/// <summary>
		/// Maps a descriptor's Name to a label. For example, "ZipCode" yields "Zip code". Any
		/// unlisted name, such as "Number" or "ID", yields string.Empty, which DisplayName treats
		/// as "keep the base display name".
		/// </summary>
		public static string GetPropertyDisplayName(PropertyDescriptor PropertyDescritptor)
		{
			if (PropertyDescritptor.Name == "Company")
				return "Company name";
			else if (PropertyDescritptor.Name == "Description")
				return "Company description";
			else if (PropertyDescritptor.Name == "FirstName")
				return "First name";
			else if (PropertyDescritptor.Name == "MiddleName")
				return "Middle name";
			else if (PropertyDescritptor.Name == "LastName")
				return "Last name";
			else if (PropertyDescritptor.Name == "Street")
				return "Street";
			else if (PropertyDescritptor.Name == "StreetNumber")
				return "Street number";
			else if (PropertyDescritptor.Name == "City")
				return "City";
			else if (PropertyDescritptor.Name == "State")
				return "State";
			else if (PropertyDescritptor.Name == "Country")
				return "Country";
			else if (PropertyDescritptor.Name == "ZipCode")
				return "Zip code";
			else if (PropertyDescritptor.Name == "Phone")
				return "Phone number";
			else if (PropertyDescritptor.Name == "Cellular")
				return "Cellular number";
			else if (PropertyDescritptor.Name == "Fax")
				return "Fax number";
			else if (PropertyDescritptor.Name == "Email")
				return "E-mail";
			else if (PropertyDescritptor.Name == "Web")
				return "Web server";
			else if (PropertyDescritptor.Name == "FTPServer")
				return "FTP server";
			else if(PropertyDescritptor.Name=="HasFTP")
				return "Has FTP";
			else
				return string.Empty;
		}
		#endregion

		#region Constructors

		public PhotoLabData()
			: base()
		{
			// base() has already set None; this replaces it with PhotoLab.
			Type = ContactTypes.PhotoLab;
			// Starts empty so the first GetProperties() call fills it.
			descriptor = new PropertyDescriptorCollection(null);
		}
		#endregion

		#region ICustomTypeDescriptor Implementation
        
		/// <summary>
		/// Passing true as noCustomTypeDesc makes TypeDescriptor read the class metadata directly
		/// instead of calling back into this ICustomTypeDescriptor implementation. That avoids
		/// endless recursion, and the same applies to each method below.
		/// </summary>
		public System.ComponentModel.TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		/// <summary>
		/// Every wrapped descriptor acts on this same instance.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes((object)this, true);
		}

		/// <summary>
		/// Builds a fresh collection on every call because the attribute filter can differ between
		/// calls. With a Browsable filter, Number and Type drop out before wrapping.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection filtered = new PropertyDescriptorCollection(null);
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

			foreach (PropertyDescriptor p in pdc)
			{
				filtered.Add(new PhotoLabDataPropertyDescriptor(p));
			}

			return filtered;
		}

		/// <summary>
		/// The unfiltered set never changes, so it is built once and cached. If the type yielded no
		/// properties, the Count check would rebuild it on each call.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			if (descriptor.Count == 0)
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, true);

				foreach (PropertyDescriptor p in pdc)
				{
					descriptor.Add(new PhotoLabDataPropertyDescriptor(p));
				}
			}

			return descriptor;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}
		#endregion

		#region Inner Classes
		/// <summary>
		/// Forwards every member to the wrapped descriptor except DisplayName, which is looked up
		/// through GetPropertyDisplayName first.
		/// </summary>
		internal class PhotoLabDataPropertyDescriptor : PropertyDescriptor
		{

			private PropertyDescriptor _baseDescriptor;

			#region Implementations
			/// <summary>
			/// base(baseDescriptor) copies the wrapped descriptor's name and attributes, so Name
			/// matches the property name that GetPropertyDisplayName tests.
			/// </summary>
			internal PhotoLabDataPropertyDescriptor(PropertyDescriptor baseDescriptor)
				: base(baseDescriptor)
			{
				_baseDescriptor = baseDescriptor;
			}

			public override void AddValueChanged(object component, EventHandler handler)
			{
				_baseDescriptor.AddValueChanged(component, handler);
			}

			public override bool CanResetValue(object component)
			{
				return _baseDescriptor.CanResetValue(component);
			}

			public override Type ComponentType
			{
				get { return _baseDescriptor.ComponentType; }
			}

			public override System.ComponentModel.TypeConverter Converter
			{
				get
				{
					return _baseDescriptor.Converter;
				}
			}

			/// <summary>
			/// Equality and hashing follow the wrapped descriptor, so a wrapper compares as its
			/// wrapped descriptor would.
			/// </summary>
			public override bool Equals(object obj)
			{
				return _baseDescriptor.Equals(obj);
			}

			public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
			{
				return _baseDescriptor.GetChildProperties(instance, filter);
			}

			public override int GetHashCode()
			{
				return _baseDescriptor.GetHashCode();
			}

			/// <summary>
			/// Reads go to the real property getter on the component.
			/// </summary>
			public override object GetValue(object component)
			{
				return _baseDescriptor.GetValue(component);
			}

			public override bool IsLocalizable
			{
				get { return _baseDescriptor.IsLocalizable; }
			}

			public override bool IsReadOnly
			{
				get { return _baseDescriptor.IsReadOnly; }
			}

			public override void RemoveValueChanged(object component, EventHandler handler)
			{
				_baseDescriptor.RemoveValueChanged(component, handler);
			}

			public override void ResetValue(object component)
			{
				_baseDescriptor.ResetValue(component);
			}

			/// <summary>
			/// Writes go through the real property setter, so an edit in the grid raises Update
			/// like any other assignment.
			/// </summary>
			public override void SetValue(object component, object value)
			{
				_baseDescriptor.SetValue(component, value);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return _baseDescriptor.ShouldSerializeValue(component);
			}


			public override Type PropertyType
			{
				get { return _baseDescriptor.PropertyType; }
			}

			public override string DisplayName
			{
				get
				{
					// Uses this wrapper's Name, which was taken from the wrapped descriptor. For
					// "Email", the label is "E-mail"; for "Number", the empty string falls back to
					// the base DisplayName.
					string name = GetPropertyDisplayName(this);
					return name != string.Empty ? name : _baseDescriptor.DisplayName;
				}
			}
			#endregion
		}
		#endregion

	}
	#endregion
}
