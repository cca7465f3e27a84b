/*
 * Plain data holders describe an order for photo products and the people and places tied to it,
 * and an abstract base class sets the operations a vendor integration must supply.
 * OrderRoutine_AddressData carries the postal and contact fields. Shipment, pickup-point and
 * end-user records inherit those fields and add names, copy counts and other details.
 * OrderRoutine_OrderData gathers product, payment and delivery values and owns lists of shipment
 * and pickup records that callers fill in place. OrderRoutineSDK's abstract methods take these
 * holders as arguments for login, order type selection, payment and upload; no holder validates or
 * derives any value, and every property simply stores what it is given.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Objects;

namespace OrderRoutineSDK
{
    /// <summary>
    /// Shared address and contact fields inherited by the shipment, pickup-point and end-user
    /// records. Each field starts as an empty string, but the full constructor assigns its
    /// arguments as given, so a null argument leaves that property null rather than empty.
    /// </summary>
    public class OrderRoutine_AddressData
    {
        // Members
        private string m_street = string.Empty;
        private string m_neighborhood = string.Empty;
        private string m_city = string.Empty;
        private string m_state = string.Empty;
        private string m_country = string.Empty;
        private string m_zipCode = string.Empty;
        private string m_phone1 = string.Empty;
        private string m_phone2 = string.Empty;
        private string m_fax = string.Empty;
        private string m_email = string.Empty;

        // Properties
        /// <summary>
        /// get/set street
        /// </summary>
        public String Street
        {
            get { return m_street; }
            set { m_street = value; }
        }

        /// <summary>
        /// get/set neighborhood
        /// </summary>
        public String Neighborhood
        {
            get { return m_neighborhood; }
            set { m_neighborhood = value; }
        }

        /// <summary>
        /// get/set city
        /// </summary>
        public String City
        {
            get { return m_city; }
            set { m_city = value; }
        }

        /// <summary>
        /// get/set state
        /// </summary>
        public String State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        /// <summary>
        /// get/set country
        /// </summary>
        public String Country
        {
            get { return m_country; }
            set { m_country = value; }
        }

        /// <summary>
        /// get/set zipCode
        /// </summary>
        public String ZipCode
        {
            get { return m_zipCode; }
            set { m_zipCode = value; }
        }

        /// <summary>
        /// get/set phone1
        /// </summary>
        public String Phone1
        {
            get { return m_phone1; }
            set { m_phone1 = value; }
        }

        /// <summary>
        /// get/set phone2
        /// </summary>
        public String Phone2
        {
            get { return m_phone2; }
            set { m_phone2 = value; }
        }

        /// <summary>
        /// get/set fax
        /// </summary>
        public String Fax
        {
            get { return m_fax; }
            set { m_fax = value; }
        }


        /// <summary>
        /// get/set email
        /// </summary>
        public String Email
        {
            get { return m_email; }
            set { m_email = value; }
        }

        // Methods
        public OrderRoutine_AddressData() { }

        /// <summary>
        /// Sets every address field by position. All ten arguments are strings, so swapping two of
        /// them, such as phone1 and fax, compiles without warning and silently stores values in the
        /// wrong properties.
        /// </summary>
        public OrderRoutine_AddressData(
            String street,
            String neighborhood,
            String city,
            String state,
            String country,
            String zipCode,
            String phone1,
            String phone2,
            String fax,
            String email)
        {
            m_street = street;
            m_neighborhood = neighborhood;
            m_city = city;
            m_state = state;
            m_country = country;
            m_zipCode = zipCode;
            m_phone1 = phone1;
            m_phone2 = phone2;
            m_fax = fax;
            m_email = email;
        }
    }

    /// <summary>
    /// One shipping destination: recipient name, copy count and shipping method on top of the
    /// inherited address. Several of these can sit in an order's ShipmentData list, each with its
    /// own CopiesCount.
    /// </summary>
    public class OrderRoutine_ShipmentData : OrderRoutine_AddressData
    {
        // Members
        private string m_firstName = string.Empty;
        private string m_middleName = string.Empty;
        private string m_lastName = string.Empty;
        private long m_copiesCount = 0;
        /// <summary>
        /// Not set by the full constructor, so it stays empty until assigned through
        /// ShipmentMethod.
        /// </summary>
        private string m_shipmentMethod = string.Empty;

        // Properties
        /// <summary>
        /// get/set user first name
        /// </summary>
        public string FirstName
        {
            get { return m_firstName; }
            set { m_firstName = value; }
        }
        /// <summary>
        /// get/set user second name
        /// </summary>
        public string MiddleName
        {
            get { return m_middleName; }
            set { m_middleName = value; }
        }
        /// <summary>
        /// get/set user last name
        /// </summary>
        public string LastName
        {
            get { return m_lastName; }
            set { m_lastName = value; }
        }
        /// <summary>
        /// get/set Copies count
        /// </summary>
        public long CopiesCount
        {
            get { return m_copiesCount; }
            set { m_copiesCount = value; }
        }
        /// <summary>
        /// get/set shimpmentMethod 
        /// identify how to ship the products
        /// </summary>
        public string ShipmentMethod
        {
            get { return m_shipmentMethod; }
            set { m_shipmentMethod = value; }
        }

        // Methods
        public OrderRoutine_ShipmentData() { }

        /// <summary>
        /// Fills the inherited fields through the base properties, since the base fields are
        /// private. The int copiesCount widens into the long CopiesCount, so counts above
        /// int.MaxValue can only be stored through the property afterwards.
        /// </summary>
        public OrderRoutine_ShipmentData(
            String firstName,
            String middleName,
            String lastName,
            String street,
            String neighborhood,
            String city,
            String state,
            String country,
            String zipCode,
            String phone1,
            String phone2,
            String fax,
            String email,
            int copiesCount)
        {
            m_firstName = firstName;
            m_middleName = middleName;
            m_lastName = lastName;
            Street = street;
            Neighborhood = neighborhood;
            City = city;
            State = state;
            Country = country;
            ZipCode = zipCode;
            Phone1 = phone1;
            Phone2 = phone2;
            Fax = fax;
            Email = email;
            CopiesCount = copiesCount;
        }
    }

    /// <summary>
    /// Pickup location record that adds a name, a copy count and a free-text comment to the
    /// inherited address. Instances are collected in an order's PickupData list.
    /// </summary>
    public class OrderRoutine_PickupPointData : OrderRoutine_AddressData
    {
        // Members
        private string m_pickupPointName = string.Empty;
        /// <summary>
        /// Kept separately per pickup record, just as each shipment record keeps its own count;
        /// nothing here sums these counts across destinations.
        /// </summary>
        private long m_copiesCount = 0;
        private string m_comment = string.Empty;
       
        // Properties
        /// <summary>
        /// get/set pickup point name 
        /// </summary>
        public string PickupPointName
        {
            get { return m_pickupPointName; }
            set { m_pickupPointName = value; }
        }
        /// <summary>
        /// get/set Copies count
        /// </summary>
        public long CopiesCount
        {
            get { return m_copiesCount; }
            set { m_copiesCount = value; }
        }
        /// <summary>
        /// get/set comment/instructions
        /// Comment/instructions
        /// </summary>
        public string Comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }

        // Methods
        public OrderRoutine_PickupPointData() { }

        /// <summary>
        /// Argument order puts pickupPointName first and copiesCount and comment last, around the
        /// inherited address fields. Those address fields are again set through the base
        /// properties.
        /// </summary>
        public OrderRoutine_PickupPointData(
            String pickupPointName,
            String street,
            String neighborhood,
            String city,
            String state,
            String country,
            String zipCode,
            String phone1,
            String phone2,
            String fax,
            String email,
            int copiesCount,
            String comment)
        {
            m_pickupPointName = pickupPointName;
            Street = street;
            Neighborhood = neighborhood;
            City = city;
            State = state;
            Country = country;
            ZipCode = zipCode;
            Phone1 = phone1;
            Phone2 = phone2;
            Fax = fax;
            Email = email;
            CopiesCount = copiesCount;
            m_comment = comment;
        }
    }

    /// <summary>
    /// Customer record passed to the abstract login and payment methods. It adds identity fields
    /// and a birth date to the inherited address and contact fields.
    /// </summary>
    public class OrderRoutine_EndUserData : OrderRoutine_AddressData
    {
        // Members
        private string m_userId = string.Empty;
        private string m_title = string.Empty;
        private string m_firstName = string.Empty;
        private string m_middleName = string.Empty;
        private string m_lastName = string.Empty;
        /// <summary>
        /// DateTime.MinValue stays in place until a birth date is assigned, so users built with the
        /// parameterless constructor report that value from BirthDate.
        /// </summary>
        private DateTime m_birthDate = DateTime.MinValue;

        // Properties
        /// <summary>
        /// get/set user id 
        /// </summary>
        public string UserId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }
        /// <summary>
        /// get/set user title : Mr, Miss, Mrs, Ms, Dr
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }
        /// <summary>
        /// get/set user first name
        /// </summary>
        public string FirstName
        {
            get { return m_firstName; }
            set { m_firstName = value; }
        }
        /// <summary>
        /// get/set user second name
        /// </summary>
        public string MiddleName
        {
            get { return m_middleName; }
            set { m_middleName = value; }
        }
        /// <summary>
        /// get/set user last name
        /// </summary>
        public string LastName
        {
            get { return m_lastName; }
            set { m_lastName = value; }
        }
        /// <summary>
        /// get/set user birthdate
        /// </summary>
        public DateTime BirthDate
        {
            get { return m_birthDate; }
            set { m_birthDate = value; }
        }

        // Methods
        public OrderRoutine_EndUserData() { }

        /// <summary>
        /// The parameter order differs from the base constructor: contact fields come before the
        /// address, and zipCode comes before state. Callers copying argument lists from the other
        /// constructors must reorder them, because every one of these is a string and a mix-up
        /// still compiles.
        /// </summary>
        public OrderRoutine_EndUserData(
            String userId,
            String title,
            String firstName,
            String middleName,
            String lastName,
            DateTime birthDate,
            String phone1,
            String phone2,
            String fax,
            String eMail,
            String street,
            String neighborhood,
            String city,
            String zipCode,
            String state,
            String country)
        {
            m_userId = userId;
            m_title = title;
            m_firstName = firstName;
            m_middleName = middleName;
            m_lastName = lastName;
            m_birthDate = birthDate;
            Phone1 = phone1;
            Phone2 = phone2;
            Fax = fax;
            Email = eMail;
            Street = street;
            Neighborhood = neighborhood;
            City = city;
            ZipCode = zipCode;
            State = state;
            Country = country;
        }
    }

    /// <summary>
    /// Whole order: product description, counts, payment figures, delivery choice and lists of
    /// shipment and pickup destinations. No member computes or checks anything. For example,
    /// PaymentPaidAmount is not derived from PaymentTotalPrice and PaymentDiscount, so callers must
    /// keep those three values consistent themselves.
    /// </summary>
    public class OrderRoutine_OrderData
    {
        // Members
        private string m_orderId = string.Empty;
        private DateTime m_orderCreationDateTime = DateTime.MinValue;
        private string m_orderType = string.Empty;
        private string m_orderCoverColor = string.Empty;
        private string m_orderCoverMaterial = string.Empty;
        /// <summary>
        /// ColorCorrectTypes comes from TelbeLia.Objects; an order holds None until a value is set.
        /// </summary>
        private ColorCorrectTypes m_orderColorCorrection = ColorCorrectTypes.None;
        private string m_orderFinishing = string.Empty;
        private int m_orderPageCount = 0;
        private int m_orderImageCount = 0;
        /// <summary>
        /// Order-wide copies count as an int, independent of the per-destination long CopiesCount
        /// values in the shipment and pickup records; nothing sums or compares them.
        /// </summary>
        private int m_orderCopiesCount = 0;
        private int m_orderAdditonalOutputCount = 0;  
        // Payment data
        private string m_paymentCurrency = string.Empty;
        /// <summary>
        /// Payment amounts are float, so currency values carry binary rounding; for example 0.1 is
        /// stored only approximately, which matters when totals are compared or added up.
        /// </summary>
        private float m_paymentTotalPrice = 0;
        /// <summary>
        /// Orders start as NotPayed; only an assignment to PaymentStatus or the full constructor
        /// changes this value.
        /// </summary>
        private TelbeLia.Objects.PaymentStatusTypes m_paymentStatus = TelbeLia.Objects.PaymentStatusTypes.NotPayed;
        private float m_paymentDiscount = 0;
        private float m_paymentPaidAmount = 0;
        // Delivery info
        private OrderRoutine_OrderDelivery m_orderDelivery = OrderRoutine_OrderDelivery.BringByMyself;
        //Shipping method specific data
        private bool m_shimpent = false;
        /// <summary>
        /// Both destination lists are created here and exposed without setters, so they are never
        /// null and callers add entries to them directly. The Shipment and Pickup flags are
        /// separate booleans that nothing in this class ties to whether these lists hold entries.
        /// </summary>
        private List<OrderRoutine_ShipmentData> m_shipmentData = new List<OrderRoutine_ShipmentData>();
        private bool m_pickup = false;
        private List<OrderRoutine_PickupPointData> m_pickupData = new List<OrderRoutine_PickupPointData>();

        // Properties
        /// <summary>
        /// get/set order id
        /// </summary>
        public string OrderId
        {
            get { return m_orderId; }
            set { m_orderId = value; }
        }
        /// <summary>
        /// get/set order creation date and time
        /// </summary>
        public DateTime OrderCreationDateTime
        {
            get { return m_orderCreationDateTime; }
            set { m_orderCreationDateTime = value; }
        }
        /// <summary>
        /// get/set order type: 
        /// Album, 
        /// PhotoProducts, 
        /// PrintOnly, 
        /// DigitalDelivery
        /// </summary>
        public string OrderType
        {
            // OrderType is a free string here, while the abstract type-selection and upload
            // methods use OrderRoutine_OrderType; nothing in this class converts between the two.
            get { return m_orderType; }
            set { m_orderType = value; }
        }
        /// <summary>
        /// get/set album cover color
        /// </summary>
        public string OrderCoverColor
        {
            get { return m_orderCoverColor; }
            set { m_orderCoverColor = value; }
        }
        /// <summary>
        /// get/set album cover material
        /// </summary>
        public string OrderCoverMaterial
        {
            get { return m_orderCoverMaterial; }
            set { m_orderCoverMaterial = value; }
        }
        /// <summary>
        /// get/set color correction
        /// </summary>
        public ColorCorrectTypes OrderColorCorrection
        {
            get { return m_orderColorCorrection; }
            set { m_orderColorCorrection = value; }
        }
        /// <summary>
        /// get/set finishing
        /// </summary>
        public string OrderFinishing
        {
            get { return m_orderFinishing; }
            set { m_orderFinishing = value; }
        }
        /// <summary>
        /// get/set total pages count
        /// </summary>
        public int OrderPageCount
        {
            get { return m_orderPageCount; }
            set { m_orderPageCount = value; }
        }
        /// <summary>
        /// get/set total images count
        /// </summary>
        public int OrderImageCount
        {
            get { return m_orderImageCount; }
            set { m_orderImageCount = value; }
        }
        /// <summary>
        /// CopiesCount
        /// </summary>
        public int OrderCopiesCount
        {
            get { return m_orderCopiesCount; }
            set { m_orderCopiesCount = value; }
        }
        /// <summary>
        /// get/set additional output (Cd, Dvd, download albums) count
        /// </summary>
        public int OrderAdditonalOutputCount
        {
            get { return m_orderAdditonalOutputCount; }
            set { m_orderAdditonalOutputCount = value; }
        }
        /// <summary>
        /// get/set payment currency 
        /// </summary>
        public string PaymentCurrency
        {
            get { return m_paymentCurrency; }
            set { m_paymentCurrency = value; }
        }
        /// <summary>
        /// get/set total price
        /// </summary>
        public float PaymentTotalPrice
        {
            get { return m_paymentTotalPrice; }
            set { m_paymentTotalPrice = value; }
        }
        /// <summary>
        /// get/set payment status
        /// </summary>
        public TelbeLia.Objects.PaymentStatusTypes PaymentStatus
        {
            get { return m_paymentStatus; }
            set { m_paymentStatus = value; }
        }
        /// <summary>
        /// get/set discount amount
        /// </summary>
        public float PaymentDiscount
        {
            get { return m_paymentDiscount; }
            set { m_paymentDiscount = value; }
        }
        /// <summary>
        /// get/set paid amount
        /// </summary>
        public float PaymentPaidAmount
        {
            get { return m_paymentPaidAmount; }
            set { m_paymentPaidAmount = value; }
        }        
        /// <summary>
        /// get/set delivery type
        /// </summary>
        public OrderRoutine_OrderDelivery OrderDelivery
        {
            get { return m_orderDelivery; }
            set { m_orderDelivery = value; }
        }
        /// <summary>
        /// get/set shipment flag
        /// </summary>
        public bool Shipment
        {
            get { return m_shimpent; }
            set { m_shimpent = value; }
        }
        /// <summary>
        /// get shimpent related info
        /// </summary>
        public List<OrderRoutine_ShipmentData> ShipmentData { get { return m_shipmentData; } }

        /// <summary>
        /// get/set pickup flag
        /// </summary>
        public bool Pickup
        {
            get { return m_pickup; }
            set { m_pickup = value; }
        }
        /// <summary>
        /// get pickup related info
        /// </summary>
        public List<OrderRoutine_PickupPointData> PickupData { get { return m_pickupData; } }

        // Methods
        public OrderRoutine_OrderData() { }
        /// <summary>
        /// Sets product and payment fields only. OrderDelivery stays BringByMyself, both flags stay
        /// false and both lists stay empty until they are set afterwards.
        /// </summary>
        public OrderRoutine_OrderData(
            string orderId,
            DateTime orderCreationDateTime, 
            string orderType,
            string orderCoverColor,
            string orderCoverMaterial,
            ColorCorrectTypes orderColorCorrection,
            string orderFinishing,
            int orderPageCount,
            int orderImageCount,
            int orderCopiesCount,
            int orderAdditonalOutputCount,  
            string paymentCurrency,
            float paymentTotalPrice,
            TelbeLia.Objects.PaymentStatusTypes paymentStatus,
            float paymentDiscount,
            float paymentPaidAmount)
        {
            m_orderId = orderId;
            m_orderCreationDateTime = orderCreationDateTime;
            m_orderType = orderType;
            m_orderCoverColor = orderCoverColor;
            m_orderCoverMaterial = orderCoverMaterial;
            m_orderColorCorrection = orderColorCorrection;
            m_orderFinishing = orderFinishing;
            m_orderPageCount = orderPageCount;
            m_orderImageCount = orderImageCount;
            m_orderCopiesCount = orderCopiesCount;
            m_orderAdditonalOutputCount = orderAdditonalOutputCount; 
            m_paymentCurrency = paymentCurrency;
            m_paymentTotalPrice = paymentTotalPrice;
            m_paymentStatus = paymentStatus;
            m_paymentDiscount = paymentDiscount;
            m_paymentPaidAmount = paymentPaidAmount;            
        }
    }

    /// <summary>
    /// Contract that each vendor integration implements, with every abstract method reporting
    /// success as a bool. OrderRoutine_GetOrderType returns its selection by writing to the ref
    /// argument, so callers must pass an initialized variable and read the chosen type from it
    /// after the call.
    /// </summary>
    public abstract class OrderRoutineSDK
    {
        #region Methods
        /// <summary>
        /// Login component with endUserData
        /// </summary>
        /// <param name="endUserData"></param>
        /// <returns></returns>
        public abstract bool OrderRoutine_LogIn(OrderRoutine_EndUserData endUserData);

        /// <summary>
        /// GetOrderType
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public abstract bool OrderRoutine_GetOrderType(ref OrderRoutine_OrderType orderType);

        /// <summary>
        /// Pay order
        /// </summary>
        /// <param name="orderData"></param>
        /// <param name="endUserData"></param>
        /// <returns></returns>
        public abstract bool OrderRoutine_PayOrder(OrderRoutine_OrderData orderData, OrderRoutine_EndUserData endUserData);

        /// <summary>
        /// Upload the order
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="orderPath"></param>
        /// <returns></returns>
        public abstract bool OrderRoutine_UploadOrder(OrderRoutine_OrderType orderType, string orderPath);

        /// <summary>
        /// Upload the order
        /// </summary>
        /// <param name="orderPath"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected bool AlbumMaker_UploadOrder(string orderPath, ref string message)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                // On an exception the ref message receives the exception text prefixed with
                // "Error: " and false is returned.
                message = "Error: " + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
