/*
 * Plain data holders that carry album-ordering state between server code and client script:
 * prices, the user's ordering choices, shipments, the available ordering options, order details,
 * table data, validation results and user contact data. Every string and list field has a non-null
 * default, and the coupon object starts as a new instance, so a fresh object can be read without
 * null checks. Most members are simple property and field pairs. The methods copy data in one
 * direction or the other. JSShipmentData converts between three parallel lists and a list of its
 * own objects, calling JSUserData.CopyFrom or CopyTo for each entry. JSOrderingInfo and
 * JSOrderData copy fields out of an AlbumOrderData, and JSDataSetTableData turns a DataSet into
 * string tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Utilities.JavaScript.DataObjects
{
    /// <summary>
    /// Holds one order's price breakdown as float fields, plus a tax list and coupon data. Nothing
    /// in the class computes totals, so AlbumPrice, OrderPriceBeforeShipment and TotalPrice hold
    /// whatever the caller assigns and are not kept in step with the component prices.
    /// </summary>
    public class JSPricesData
    {
        #region Properties
        /// <summary>
        /// The information about the coupon that is used for this order.
        /// </summary>
        public JsCouponData CouponData
        {
            get { return m_CouponData; }
            set { m_CouponData = value; }
        }

        /// <summary>
        /// The currency that the prices are expressed in.
        /// </summary>
        public String Currency
        {
            get { return m_Currency; }
            set { m_Currency = value; }
        }

        /// <summary>
        /// The price of the album alone (meaning no additional pages, covers, numbering, etc...); Not including discounts.
        /// </summary>
        public float BaseAlbumPrice
        {
            get { return m_BaseAlbumPrice; }
            set { m_BaseAlbumPrice = value; }
        }

        /// <summary>
        /// The price of the cover that may be used for this order type; Not including discounts.
        /// </summary>
        public float CoverPrice
        {
            get { return m_CoverPrice; }
            set { m_CoverPrice = value; }
        }

        /// <summary>
        /// The price of the additional finishing that may be used for this order; Not including discounts.
        /// </summary>
        public float FinishingPrice
        {
            get { return m_FinishingPrice; }
            set { m_FinishingPrice = value; }
        }

        /// <summary>
        /// The price of the color correction that may be used for this order; Not including discounts.
        /// </summary>
        public float ColorCorrectionPrice
        {
            get { return m_ColorCorrectionPrice; }
            set { m_ColorCorrectionPrice = value; }
        }

        /// <summary>
        /// The total album price: Sum of base album, covers, finishing, color-correction and CD prices; including discounts.
        /// </summary>
        public float AlbumPrice
        {
            get { return m_AlbumPrice; }
            set { m_AlbumPrice = value; }
        }

        /// <summary>
        /// The price of the CD if it was selected; Not including discounts.
        /// </summary>
        public float OrderCDPrice
        {
            get { return m_OrderCDPrice; }
            set { m_OrderCDPrice = value; }
        }

        /// <summary>
        /// The total price of the order before the shipments have been added.
        /// </summary>
        public float OrderPriceBeforeShipment
        {
            get { return m_OrderPriceBeforeShipment; }
            set { m_OrderPriceBeforeShipment = value; }
        }

        /// <summary>
        /// The price of the shipments; Not including taxes.
        /// </summary>
        public float ShipmentPrice
        {
            get { return m_ShipmentPrice; }
            set { m_ShipmentPrice = value; }
        }

        /// <summary>
        /// The total price for this entire order; including everything.
        /// </summary>
        public float TotalPrice
        {
            get { return m_TotalPrice; }
            set { m_TotalPrice = value; }
        }

        /// <summary>
        /// The taxes list.
        /// </summary>
        public List<OrderPriceData.TaxPrice> TaxesList
        {
            get { return m_TaxesList; }
            set { m_TaxesList = value; }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Starts as an empty coupon object rather than null, so CouponData can be read and its
        /// members reached before anything is assigned.
        /// </summary>
        private JsCouponData m_CouponData = new JsCouponData();
        /// <summary>
        /// Empty until set; the default implies no particular currency.
        /// </summary>
        private String m_Currency = String.Empty;
        /// <summary>
        /// All prices start at 0 and are single-precision floats, so sums built from them carry
        /// float rounding; for example, 0.1f + 0.2f is not exactly 0.3f.
        /// </summary>
        private float m_BaseAlbumPrice = 0;
        private float m_CoverPrice = 0;
        private float m_FinishingPrice = 0;
        private float m_ColorCorrectionPrice = 0;
        private float m_AlbumPrice = 0;
        private float m_OrderCDPrice = 0;
        private float m_OrderPriceBeforeShipment = 0;
        private float m_ShipmentPrice = 0;
        private float m_TotalPrice = 0;
        /// <summary>
        /// Empty by default so TaxesList can be enumerated without a null check; the setter can
        /// still replace it with any list, including null.
        /// </summary>
        private List<OrderPriceData.TaxPrice> m_TaxesList = new List<OrderPriceData.TaxPrice>();
        #endregion
    }

    /// <summary>
    /// Holds the choices a user makes while ordering: copies, CD, ordering method, pickup point,
    /// color correction, cover, finishing and shipments. The Info_ properties carry descriptive
    /// strings, shipment counts and validation flags alongside those choices. There is no logic
    /// here; each property reads and writes only its own backing field.
    /// </summary>
    public class JSOrderingSettings
    {
        #region Properties

            // General
            public Int32 AlbumCopies { get { return m_AlbumCopies; } set { m_AlbumCopies = value; } }
            public Boolean UserSelectedToOrderCD { get { return m_UserSelectedToOrderCD; } set { m_UserSelectedToOrderCD = value; } }
            public Int32 CDCopies { get { return m_CDCopies; } set { m_CDCopies = value; } }
            /// <summary>
            /// Backed by m_OrderingCommends; the property and field names differ, so search for
            /// both when tracing this value.
            /// </summary>
            public String OrderingComments { get { return m_OrderingCommends; } set { m_OrderingCommends = value; } }
            public String Info_AlbumImagePath { get { return m_Info_AlbumImagePath; } set { m_Info_AlbumImagePath = value; } }
            public String Info_CoverImagePath { get { return m_Info_CoverImagePath; } set { m_Info_CoverImagePath = value; } }

            // Ordering method
            public Boolean SelectedOrderUpload { get { return m_SelectedOrderUpload; } set { m_SelectedOrderUpload = value; } }
            /// <summary>
            /// The three ordering-method flags are independent booleans, and nothing in this class
            /// keeps them mutually exclusive.
            /// </summary>
            public Boolean SelectedShipment { get { return m_SelectedShipment; } set { m_SelectedShipment = value; } }
            public Boolean SelectedPhonePayment { get { return m_SelectedPhonePayment; } set { m_SelectedPhonePayment = value; } }
            /// <summary>
            /// Both pickup indexes start at -1, and nothing in this class checks them against any
            /// list.
            /// </summary>
            public Int32 SelectedPickupPointTableIndex { get { return m_SelectedPickupPointTableIndex; } set { m_SelectedPickupPointTableIndex = value; } }
            public Int32 SelectedPickupPointIndex { get { return m_SelectedPickupPointIndex; } set { m_SelectedPickupPointIndex = value; } }

            // Color correction
            public Int32 SelectedColorCorrectionIndex { get { return m_SelectedColorCorrectionIndex; } set { m_SelectedColorCorrectionIndex = value; } }
            public String Info_SelectedColorCorrectionString { get { return m_Info_SelectedColorCorrectionString; } set { m_Info_SelectedColorCorrectionString = value; } }

            // Cover
            public Int32 SelectedCoverIndex { get { return m_SelectedCoverIndex; } set { m_SelectedCoverIndex = value; } }
            public String Info_SelectedCoverName { get { return m_Info_SelectedCoverName; } set { m_Info_SelectedCoverName = value; } }
            public String Info_SelectedCoverColor { get { return m_Info_SelectedCoverColor; } set { m_Info_SelectedCoverColor = value; } }
            public String Info_SelectedCoverMaterial { get { return m_Info_SelectedCoverMaterial; } set { m_Info_SelectedCoverMaterial = value; } }

            // Finishing
            public Int32 SelectedFinishingIndex { get { return m_SelectedFinishingIndex; } set { m_SelectedFinishingIndex = value; } }
            /// <summary>
            /// Advanced finishing choices are a list of strings, unlike the single
            /// SelectedFinishingIndex; the list starts empty.
            /// </summary>
            public List<string> SelectedAdvFinishingList { get { return m_SelectedAdvFinishingList; } set { m_SelectedAdvFinishingList = value; } }
            public String Info_SelectedFinishingName { get { return m_Info_SelectedFinishingName; } set { m_Info_SelectedFinishingName = value; } }

            // Shipping
            public List<JSShipmentData> ShipmentsList { get { return m_ShipmentsList; } set { m_ShipmentsList = value; } }
            /// <summary>
            /// Both shipment counters start at -1 rather than 0, so a reader can tell a count that
            /// was set to 0 apart from one that was never set.
            /// </summary>
            public Int32 Info_ShipmentRemainingQuantity { get { return m_Info_ShipmentRemainingQuantity; } set { m_Info_ShipmentRemainingQuantity = value; } }
            public Int32 Info_ShipmentSelectedQuantities { get { return m_Info_ShipmentSelectedQuantities; } set { m_Info_ShipmentSelectedQuantities = value; } }
            
            // Validation
            public Boolean Info_UserIsValid { get { return m_Info_UserIsValid; } set { m_Info_UserIsValid = value; } }
            public Boolean Info_OrderingIsValid { get { return m_Info_OrderingIsValid; } set { m_Info_OrderingIsValid = value; } }
            public String Info_ValidationErrorDescription { get { return m_Info_ValidationErrorDescription; } set { m_Info_ValidationErrorDescription = value; } }
            
        #endregion

        #region Private Members

            // General
            private Int32 m_AlbumCopies = 0;
            private Boolean m_UserSelectedToOrderCD = false;
            private Int32 m_CDCopies = 0;
            private String m_OrderingCommends = String.Empty;
            private String m_Info_AlbumImagePath = String.Empty;
            private String m_Info_CoverImagePath = String.Empty;

            // Ordering method
            private Boolean m_SelectedOrderUpload = false;
            private Boolean m_SelectedShipment = false;
            private Boolean m_SelectedPhonePayment = false;
            /// <summary>
            /// -1 lies outside every list's index range, so a selection index left at its starting
            /// value matches no entry.
            /// </summary>
            private Int32 m_SelectedPickupPointTableIndex = -1;
            private Int32 m_SelectedPickupPointIndex = -1;

            // Color correction
            private Int32 m_SelectedColorCorrectionIndex = -1;
            private String m_Info_SelectedColorCorrectionString = String.Empty;

            // Cover
            private Int32 m_SelectedCoverIndex = -1;
            private String m_Info_SelectedCoverName = String.Empty;
            private String m_Info_SelectedCoverColor = String.Empty;
            private String m_Info_SelectedCoverMaterial = String.Empty;
      
            // Finishing
            private Int32 m_SelectedFinishingIndex = -1;
            private List<String> m_SelectedAdvFinishingList = new List<String>();
            private String m_Info_SelectedFinishingName = String.Empty;
                        
            // Shipping
            private List<JSShipmentData> m_ShipmentsList = new List<JSShipmentData>();
            private Int32 m_Info_ShipmentRemainingQuantity = -1;
            private Int32 m_Info_ShipmentSelectedQuantities = -1;

            // Validation
            private Boolean m_Info_UserIsValid = false;
            private Boolean m_Info_OrderingIsValid = false;
            private String m_Info_ValidationErrorDescription = String.Empty;

        #endregion
    }

    /// <summary>
    /// One shipment entry in client-side form: the chosen method, either as an index or as an id, a
    /// quantity, and the recipient's contact data. The static methods convert between a list of
    /// these entries and three parallel server-side lists, where position i in each list belongs to
    /// the same shipment. Each overload pair uses either the index or the id, never both.
    /// </summary>
    public class JSShipmentData
    {
        #region Properties

            /// <summary>
            /// Starts at -1, which fails the range check in the index-based CopyFromListTo, so an
            /// entry whose index is never set stops that conversion.
            /// </summary>
            public Int32 ShipmentMethodIndex { get { return m_ShipmentMethodIndex; } set { m_ShipmentMethodIndex = value; } }
            /// <summary>
            /// Starts empty, which the id-based CopyFromListTo treats as a missing id and stops on.
            /// </summary>
            public String AdvShipmentMethodId { get { return m_AdvShipmentMethodId; } set { m_AdvShipmentMethodId = value; } }            
            public Int32 Quantity { get { return m_Quantity; } set { m_Quantity = value; } }
            /// <summary>
            /// Created with each instance, so UserData.CopyFrom can be called on a new
            /// JSShipmentData without assigning UserData first.
            /// </summary>
            public JSUserData UserData { get { return m_UserData; } set { m_UserData = value; } }

        #endregion

        #region Public Methods

            /// <summary>
            /// This will fully populate the provided list with the data from the provided source(s).
            /// The list will first be cleared.
            /// </summary>
            /// <param name="shipmentObjects">A list of all possible shipment methods that the standard logic is going to display</param>
            /// <param name="shipmentMethods">A list of all chosen shipping methods; That is the shipping methods that the user has selected for each shipping entry</param>
            /// <param name="shipmentQuantity">A list of the corresponding amounts for each shipping method</param>
            /// <param name="shipmentUserData">A list of usert data objects for the shipping</param>
            /// <param name="list">The list of JSShipmentData to populate the values to for the client side</param>
            public static void CopyToListFrom(List<ShipmentPriceData> shipmentObjects, List<int> shipmentMethods, List<int> shipmentQuantity,
                                                List<AlbumMakerEndCustomerData> shipmentUserData, List<JSShipmentData> list)
            {
                // Clearing first means the result holds only the converted entries; anything
                // already in list is discarded, not merged.
                list.Clear();

                // shipmentMethods sets the loop count. shipmentQuantity and shipmentUserData must
                // have at least as many entries, or the indexer throws
                // ArgumentOutOfRangeException; extra entries in them are ignored. For example,
                // methods [2, 0] with quantities [3, 1] give two entries: index 2 with quantity 3,
                // then index 0 with quantity 1.
                for (int shipmentIx = 0; shipmentIx < shipmentMethods.Count; shipmentIx++)
                {
                    JSShipmentData Shipment = new JSShipmentData();

                    // Only the index is filled; AdvShipmentMethodId keeps its empty default in
                    // this overload.
                    Shipment.ShipmentMethodIndex = shipmentMethods[shipmentIx];
                    Shipment.Quantity = shipmentQuantity[shipmentIx];
                    // Copies field by field into the JSUserData created with the shipment, so
                    // later assignments to the source customer object do not reach this entry.
                    Shipment.UserData.CopyFrom(shipmentUserData[shipmentIx]);

                    list.Add(Shipment);
                }
            }

            /// <summary>
            /// This will fully populate the provided list with the data from the provided source(s).
            /// All previous data, within all the provided source(s), will first be cleared.
            /// </summary>
            /// <param name="shipmentObjects">A list of all possible shipment methods that the standard logic is going to display</param>
            /// <param name="shipmentMethods">A list of all chosen shipping methods; That is the shipping methods that the user has selected for each shipping entry</param>
            /// <param name="shipmentQuantity">A list of the corresponding amounts for each shipping method</param>
            /// <param name="shipmentUserData">A list of usert data objects for the shipping</param>
            /// <param name="list">The list of JSShipmentData to populate the values from on the client side</param>
            public static void CopyFromListTo(List<ShipmentPriceData> shipmentObjects, List<Int32> shipmentMethods, List<Int32> shipmentQuantity,
                                                List<AlbumMakerEndCustomerData> shipmentUserData, List<JSShipmentData> list)
            {
                // All three output lists are cleared before any entry is checked, so if the first
                // entry fails they come back empty rather than keeping old data.
                shipmentMethods.Clear();
                shipmentQuantity.Clear();
                shipmentUserData.Clear();

                // Within each pass the method is checked and added first, then the quantity, then
                // the user data. A failure returns before the quantity and user data are added, so
                // the three output lists always have equal length on return.
                for (int listIndex = 0; listIndex < list.Count; listIndex++)
                {
                    // The valid range is 0 to shipmentObjects.Count - 1, and this overload uses
                    // shipmentObjects only for that bound. For example, with 4 shipment objects,
                    // index 3 passes, while index 4 or the default -1 fails.
                    if (list[listIndex].ShipmentMethodIndex >= 0 && list[listIndex].ShipmentMethodIndex < shipmentObjects.Count)
                        shipmentMethods.Add(list[listIndex].ShipmentMethodIndex);
                    else
                    {
                        // Records a warning with the zero-based entry position and the bad index,
                        // then returns without throwing. For example, entries with indexes 1 and 5
                        // checked against 4 objects add entry 0 to each list, log "shipment no.
                        // 1", and return with one item per list; any later entries are not
                        // processed.
                        CrossPlatform.Tracer.SetLastError("On JSShipmentData.CopyFromListTo(), for shipment no. " + listIndex + ": index '" + list[listIndex].ShipmentMethodIndex + "' is out of range.", CrossPlatform.Tracer.ExceptionLevel.Warning);
                        return;
                    }

                    shipmentQuantity.Add(list[listIndex].Quantity);

                    // A new AlbumMakerEndCustomerData is the target, so JSUserData.CopyTo also
                    // writes BirthDate and Title, which it sets only on that type; CopyTo does not
                    // write ClientId back.
                    AlbumMakerEndCustomerData UserData = new AlbumMakerEndCustomerData();
                    list[listIndex].UserData.CopyTo(UserData);
                    shipmentUserData.Add(UserData);
                }
            }

            /// <summary>
            /// This will fully populate the provided list with the data from the provided source(s).
            /// The list will first be cleared.
            /// </summary>
            /// <param name="shipmentObjects">A list of all possible shipment methods that the standard logic is going to display</param>
            /// <param name="shipmentMethodIds">A list of all chosen shipping method Ids; That is the shipping methods that the user has selected for each shipping entry</param>
            /// <param name="shipmentQuantity">A list of the corresponding amounts for each shipping method</param>
            /// <param name="shipmentUserData">A list of usert data objects for the shipping</param>
            /// <param name="list">The list of JSShipmentData to populate the values to for the client side</param>
            public static void CopyToListFrom(List<ShipmentPriceData> shipmentObjects, List<string> shipmentMethodIds, List<int> shipmentQuantity,
                                                List<AlbumMakerEndCustomerData> shipmentUserData, List<JSShipmentData> list)
            {
                // Same contract as the index-based overload, but keyed on method ids:
                // shipmentMethodIds sets the count, and the other two lists must be at least as
                // long.
                list.Clear();

                for (int shipmentIx = 0; shipmentIx < shipmentMethodIds.Count; shipmentIx++)
                {
                    JSShipmentData Shipment = new JSShipmentData();

                    // Only the id is filled; ShipmentMethodIndex stays at -1 in this overload.
                    Shipment.AdvShipmentMethodId = shipmentMethodIds[shipmentIx];
                    Shipment.Quantity = shipmentQuantity[shipmentIx];
                    Shipment.UserData.CopyFrom(shipmentUserData[shipmentIx]);

                    list.Add(Shipment);
                }
            }

            /// <summary>
            /// This will fully populate the provided list with the data from the provided source(s).
            /// All previous data, within all the provided source(s), will first be cleared.
            /// </summary>
            /// <param name="shipmentObjects">A list of all possible shipment methods that the standard logic is going to display</param>
            /// <param name="shipmentMethodIds">A list of all chosen shipping method ids; That is the shipping methods that the user has selected for each shipping entry</param>
            /// <param name="shipmentQuantity">A list of the corresponding amounts for each shipping method</param>
            /// <param name="shipmentUserData">A list of usert data objects for the shipping</param>
            /// <param name="list">The list of JSShipmentData to populate the values from on the client side</param>
            public static void CopyFromListTo(List<ShipmentPriceData> shipmentObjects, List<string> shipmentMethodIds, List<int> shipmentQuantity,
                                                List<AlbumMakerEndCustomerData> shipmentUserData, List<JSShipmentData> list)
            {
                // Cleared up front as in the index-based overload, so a failure leaves only the
                // entries before the failing one.
                shipmentMethodIds.Clear();
                shipmentQuantity.Clear();
                shipmentUserData.Clear();

                for (int listIndex = 0; listIndex < list.Count; listIndex++)
                {
                    // An id is accepted whenever it is non-null and non-empty, so an id made only
                    // of whitespace passes this check.
                    if (!String.IsNullOrEmpty(list[listIndex].AdvShipmentMethodId))
                        shipmentMethodIds.Add(list[listIndex].AdvShipmentMethodId);
                    else
                    {
                        // Logs a warning with the entry position and returns. Earlier entries stay
                        // in all three lists, which remain equal in length because the id is
                        // checked before the quantity and user data are added.
                        CrossPlatform.Tracer.SetLastError("On JSShipmentData.CopyFromListTo(), for shipment no. " + listIndex + ": shipment method id is missing.", CrossPlatform.Tracer.ExceptionLevel.Warning);
                        return;
                    }

                    shipmentQuantity.Add(list[listIndex].Quantity);

                    // As in the index-based overload, an AlbumMakerEndCustomerData target lets
                    // BirthDate and Title be carried across.
                    AlbumMakerEndCustomerData UserData = new AlbumMakerEndCustomerData();
                    list[listIndex].UserData.CopyTo(UserData);
                    shipmentUserData.Add(UserData);
                }
            }
        #endregion

        #region Private Members

            private Int32 m_ShipmentMethodIndex = -1;
            private String m_AdvShipmentMethodId = String.Empty;
            private Int32 m_Quantity = 0;
            private JSUserData m_UserData = new JSUserData();

        #endregion
    }

    /// <summary>
    /// Groups the options and album facts that ordering needs, by prefix: General_ switches and
    /// limits, User_ mandatory-field flags, Album_ details, and the available shipments, covers,
    /// finishing, color corrections, titles and pickup points, each with an enabled flag. Only the
    /// Album_ group is filled by a method in this class; everything else is set through the
    /// properties.
    /// </summary>
    public class JSOrderingInfo
    {
        #region Properties

        /// <summary>
        /// All General_ switches start false, so a fresh object allows no payment or upload option
        /// until they are set.
        /// </summary>
        public Boolean General_AllowPhonePayment { get { return m_General_AllowPhonePayment; } set { m_General_AllowPhonePayment = value; } }
        public Boolean General_AllowCreditPayment { get { return m_General_AllowCreditPayment; } set { m_General_AllowCreditPayment = value; } }
        public Boolean General_AllowUploadOnPhonePayment { get { return m_General_AllowUploadOnPhonePayment; } set { m_General_AllowUploadOnPhonePayment = value; } }
        public Boolean General_AllowOrderOnCreditFailure { get { return m_General_AllowOrderOnCreditFailure; } set { m_General_AllowOrderOnCreditFailure = value; } }
        public Boolean General_AllowOrderUpload { get { return m_General_AllowOrderUpload; } set { m_General_AllowOrderUpload = value; } }
        /// <summary>
        /// An integer code whose values this class does not interpret.
        /// </summary>
        public Int32 General_DiscountType { get { return m_General_DiscountType; } set { m_General_DiscountType = value; } }
        public Boolean General_HasAdvFinishing { get { return m_General_HasAdvFinishing; } set { m_General_HasAdvFinishing = value; } }
        public Boolean General_HasAdvShipment { get { return m_General_HasAdvShipment; } set { m_General_HasAdvShipment = value; } }
        public Boolean General_ShowPrices { get { return m_General_ShowPrices; } set { m_General_ShowPrices = value; } }
        public Boolean General_ShowTaxes { get { return m_General_ShowTaxes; } set { m_General_ShowTaxes = value; } }
        public Boolean General_OrderCDEnabled { get { return m_General_OrderCDEnabled; } set { m_General_OrderCDEnabled = value; } }
        /// <summary>
        /// The copy limits start at 0, and nothing in this class checks AlbumCopies in
        /// JSOrderingSettings against them.
        /// </summary>
        public Int32 General_CopiesMin { get { return m_General_CopiesMin; } set { m_General_CopiesMin = value; } }
        public Int32 General_ImageCount { get { return m_General_ImageCount; } set { m_General_ImageCount = value; } }
        public Int32 General_CopiesIncrement { get { return m_General_CopiesIncrement; } set { m_General_CopiesIncrement = value; } }

        /// <summary>
        /// The mandatory-field flags for the user form all start false.
        /// </summary>
        public Boolean User_MandatoryBirthDate { get { return m_User_MandatoryBirthDate; } set { m_User_MandatoryBirthDate = value; } }
        public Boolean User_MandatoryCountry { get { return m_User_MandatoryCountry; } set { m_User_MandatoryCountry = value; } }
        public Boolean User_MandatoryState { get { return m_User_MandatoryState; } set { m_User_MandatoryState = value; } }
        public Boolean User_MandatoryZipCode { get { return m_User_MandatoryZipCode; } set { m_User_MandatoryZipCode = value; } }
        public Boolean User_MandatoryPhone2 { get { return m_User_MandatoryPhone2; } set { m_User_MandatoryPhone2 = value; } }

        public String Album_AlbumType { get { return m_Album_AlbumType; } set { m_Album_AlbumType = value; } }
        public Boolean Album_AlreadySentOrPaid { get { return m_Album_AlreadySentOrPaid; } set { m_Album_AlreadySentOrPaid = value; } }
        public String Album_AlreadySentOrPaidStr { get { return m_Album_AlreadySentOrPaidStr; } set { m_Album_AlreadySentOrPaidStr = value; } }
        public Int32 Album_MiddlePageCount { get { return m_Album_MiddlePageCount; } set { m_Album_MiddlePageCount = value; } }
        /// <summary>
        /// Album_RawPageCount is the count of the order's Pages list, while Album_MiddlePageCount
        /// is taken as the order reports it; the two are copied separately and can differ.
        /// </summary>
        public Int32 Album_RawPageCount { get { return m_Album_RawPageCount; } set { m_Album_RawPageCount = value; } }
        public String Album_PhotoLabName { get { return m_Album_PhotoLabName; } set { m_Album_PhotoLabName = value; } }
        /// <summary>
        /// Starts at DateTime.MinValue until CopyAlbumDataFrom or the setter assigns it.
        /// </summary>
        public DateTime Album_CreatedTime { get { return m_Album_CreatedTime; } set { m_Album_CreatedTime = value; } }
        public String Album_Description { get { return m_Album_Description; } set { m_Album_Description = value; } }
        public String Album_ID { get { return m_Album_ID; } set { m_Album_ID = value; } }

        public Boolean Shipments_Enabled { get { return m_Shipments_Enabled; } set { m_Shipments_Enabled = value; } }
        public Boolean Shipments_MultipleShipmentsEnabled { get { return m_Shipments_MultipleShipmentsEnabled; } set { m_Shipments_MultipleShipmentsEnabled = value; } }
        public Boolean Shipments_PriceEnabled { get { return m_Shipments_PriceEnabled; } set { m_Shipments_PriceEnabled = value; } }
        /// <summary>
        /// Standard shipment options are kept as ShipmentPriceData objects, and advanced ones as
        /// JSAdvShipmentGroup. The index-based conversion in JSShipmentData bounds its indexes by
        /// the count of a ShipmentPriceData list.
        /// </summary>
        public List<ShipmentPriceData> Shipments_List { get { return m_Shipments_List; } set { m_Shipments_List = value; } }
        public List<JSAdvShipmentGroup> Shipments_AdvList { get { return m_Shipments_AdvList; } set { m_Shipments_AdvList = value; } }

        public Boolean Covers_Enabled { get { return m_Covers_Enabled; } set { m_Covers_Enabled = value; } }
        public List<String> Covers_List { get { return m_Covers_List; } set { m_Covers_List = value; } }

        public Boolean Finishing_Enabled { get { return m_Finishing_Enabled; } set { m_Finishing_Enabled = value; } }
        public List<String> Finishing_List { get { return m_Finishing_List; } set { m_Finishing_List = value; } }
        public List<JSAdvFinishingGroup> Finishing_AdvList { get { return m_Finishing_AdvList; } set { m_Finishing_AdvList = value; } }

        public Boolean ColorCorrection_Enabled { get { return m_ColorCorrection_Enabled; } set { m_ColorCorrection_Enabled = value; } }
        public List<String> ColorCorrection_List { get { return m_ColorCorrection_List; } set { m_ColorCorrection_List = value; } }

        public Boolean Titels_Enabled { get { return m_Titels_Enabled; } set { m_Titels_Enabled = value; } }
        public List<String> Titels_List { get { return m_Titels_List; } set { m_Titels_List = value; } }

        public Boolean PickupPoints_Enabled { get { return m_PickupPoints_Enabled; } set { m_PickupPoints_Enabled = value; } }
        public Boolean PickupPoints_MultiPickupsEnabled { get { return m_PickupPoints_MultiPickupsEnabled; } set { m_PickupPoints_MultiPickupsEnabled = value; } }
        /// <summary>
        /// JSDataSetTableData.ConvertDataSetToPickupData produces lists of this element type from a
        /// DataSet, one element per table.
        /// </summary>
        public List<JSDataSetTableData> PickupPoints_List { get { return m_PickupPoints_List; } set { m_PickupPoints_List = value; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies all the data that ties to the album for this ordering method
        /// </summary>
        /// <param name="order">The album order whose data is to be copied</param>
        public void CopyAlbumDataFrom(AlbumOrderData order)
        {
                // Overwrites only the Album_ fields; General_, User_, shipment and option settings
                // keep their current values. order, order.OrderData and order.Pages must be
                // non-null. A null OrderData throws NullReferenceException after the first six
                // fields have already been assigned.
                this.Album_AlreadySentOrPaid = order.AlreadySendOrPayed;
                this.Album_AlreadySentOrPaidStr = order.AlreadySendOrPayedStatuString;
                this.Album_MiddlePageCount = order.MiddlePageCount;
                this.Album_RawPageCount = order.Pages.Count;
                this.Album_PhotoLabName = order.PhotoLabName;
                this.Album_AlbumType = order.PhysicalAlbumName;
                // CreatedTime, Description and the ID come from the nested OrderData; the ID is
                // its Number.
                this.Album_CreatedTime = order.OrderData.CreatedTime;
                this.Album_Description = order.OrderData.Description;
                this.Album_ID = order.OrderData.Number;
        }

        #endregion

        #region Private Members

            // General
            private Boolean m_General_AllowPhonePayment = false;
            private Boolean m_General_AllowCreditPayment = false;
            private Boolean m_General_AllowUploadOnPhonePayment = false;
            private Boolean m_General_AllowOrderOnCreditFailure = false;
            private Boolean m_General_AllowOrderUpload = false;
            private Int32 m_General_DiscountType = 0;
            private Boolean m_General_HasAdvFinishing = false;
            private Boolean m_General_HasAdvShipment = false;
            private Boolean m_General_ShowPrices = false;
            private Boolean m_General_ShowTaxes = false;
            private Boolean m_General_OrderCDEnabled = false;
            private Int32 m_General_CopiesMin = 0;
            private Int32 m_General_ImageCount = 0;
            private Int32 m_General_CopiesIncrement = 0;
        
            // User Information
            private Boolean m_User_MandatoryBirthDate = false;
            private Boolean m_User_MandatoryCountry = false;
            private Boolean m_User_MandatoryState = false;
            private Boolean m_User_MandatoryZipCode = false;
            private Boolean m_User_MandatoryPhone2 = false;

            // Album Information
            private String m_Album_AlbumType = String.Empty;
            private Boolean m_Album_AlreadySentOrPaid = false;
            private String m_Album_AlreadySentOrPaidStr = String.Empty;
            private Int32 m_Album_MiddlePageCount = 0;
            private Int32 m_Album_RawPageCount = 0;
            private String m_Album_PhotoLabName = String.Empty;
            private DateTime m_Album_CreatedTime = DateTime.MinValue;
            private String m_Album_Description = String.Empty;
            private String m_Album_ID = String.Empty;

            // Shipments
            private Boolean m_Shipments_Enabled = false;
            private Boolean m_Shipments_MultipleShipmentsEnabled = false;
            private Boolean m_Shipments_PriceEnabled = false;
            private List<ShipmentPriceData> m_Shipments_List = new List<ShipmentPriceData>();
            private List<JSAdvShipmentGroup> m_Shipments_AdvList = new List<JSAdvShipmentGroup>();

            // Covers
            private Boolean m_Covers_Enabled = false;
            private List<String> m_Covers_List = new List<String>();

            // Finishing
            private Boolean m_Finishing_Enabled = false;
            private List<String> m_Finishing_List = new List<String>();
            private List<JSAdvFinishingGroup> m_Finishing_AdvList = new List<JSAdvFinishingGroup>();

            // Color correction
            private Boolean m_ColorCorrection_Enabled = false;
            private List<String> m_ColorCorrection_List = new List<String>();

            // Titles
            private Boolean m_Titels_Enabled = false;
            private List<String> m_Titels_List = new List<String>();

            // Pickup points
            private Boolean m_PickupPoints_Enabled = false;
            private Boolean m_PickupPoints_MultiPickupsEnabled = false;
            private List<JSDataSetTableData> m_PickupPoints_List = new List<JSDataSetTableData>();

        #endregion
    }

    /// <summary>
    /// The formatted data of the current album order.
    /// </summary>
    public class JSOrderData
    {
        #region Properties

            public String OrderID { get { return m_OrderID; } set { m_OrderID = value; } }
            public String Description { get { return m_Description; } set { m_Description = value; } }
            public DateTime CreatedTime { get { return m_CreatedTime; } set { m_CreatedTime = value; } }
            public String AlbumType { get { return m_AlbumType; } set { m_AlbumType = value; } }
            public String PhotoLabName { get { return m_PhotoLabName; } set { m_PhotoLabName = value; } }
            /// <summary>
            /// Copies is a 64-bit integer while the page counts are 32-bit; TotalPrice is a float
            /// and PaidAmount a double, so comparing the two amounts needs a conversion and a
            /// tolerance.
            /// </summary>
            public Int64 Copies { get { return m_Copies; } set { m_Copies = value; } }
            public Int32 PageCount { get { return m_PageCount; } set { m_PageCount = value; } }
            public Int32 MiddlePageCount { get { return m_MiddlePageCount; } set { m_MiddlePageCount = value; } }
            public float TotalPrice { get { return m_TotalPrice; } set { m_TotalPrice = value; } }
            public double PaidAmount { get { return m_PaidAmount; } set { m_PaidAmount = value; } }
            public PaymentStatusTypes WasPaid { get { return m_WasPaid; } set { m_WasPaid = value; } }
            public PaymentTypes PaymentType { get { return m_PaymentType; } set { m_PaymentType = value; } }
            public String PayConfirmNumber { get { return m_PayConfirmNumber; } set { m_PayConfirmNumber = value; } }
            public Boolean AlreadySentOrPaid { get { return m_AlreadySentOrPaid; } set { m_AlreadySentOrPaid = value; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the data of the provided album order.
        /// </summary>
        /// <param name="order">The album order whose data is to be copied</param>
        public void CopyFrom(AlbumOrderData order)
        {
            // Copies every property from the order in one pass, so order, order.OrderData,
            // order.Pages and order.PriceData must all be non-null. OrderID takes
            // OrderData.Number, and PageCount takes the count of order.Pages, not MiddlePageCount.
            this.OrderID = order.OrderData.Number;
            this.Description = order.OrderData.Description;
            this.CreatedTime = order.OrderData.CreatedTime;
            this.AlbumType = order.PhysicalAlbumName;
            this.PhotoLabName = order.PhotoLabName;
            this.Copies = order.OrderData.Copies;
            this.PageCount = order.Pages.Count;
            this.MiddlePageCount = order.MiddlePageCount;
            // The price comes from the order's PriceData, while the paid amount, payment status,
            // payment type and confirmation number come from the order itself.
            this.TotalPrice = order.PriceData.TotalPrice;
            this.PaidAmount = order.PayedAmmount;
            this.WasPaid = order.WasPaid;
            this.PaymentType = order.PaymentType;
            this.PayConfirmNumber = order.PayConfirmNumber;
            this.AlreadySentOrPaid = order.AlreadySendOrPayed;
        }

        #endregion

        #region Private Members

            private String m_OrderID = String.Empty;
            private String m_Description = String.Empty;
            private DateTime m_CreatedTime = DateTime.MinValue;
            private String m_AlbumType = String.Empty;
            private String m_PhotoLabName = String.Empty;
            private Int64 m_Copies = 0;
            private Int32 m_PageCount = 0;
            private Int32 m_MiddlePageCount = 0;
            private float m_TotalPrice = 0;
            private double m_PaidAmount = 0.00;
            /// <summary>
            /// A fresh instance reports NotPayed and PaymentTypes.None until CopyFrom or a setter
            /// changes them.
            /// </summary>
            private PaymentStatusTypes m_WasPaid = PaymentStatusTypes.NotPayed;
            private PaymentTypes m_PaymentType = PaymentTypes.None;
            private String m_PayConfirmNumber = String.Empty;
            private Boolean m_AlreadySentOrPaid = false;

        #endregion
    }

    /// <summary>
    /// One DataSet table in string form: its name, its column names in order, and its rows as lists
    /// of cell text, with no System.Data types left in the result.
    /// </summary>
    public class JSDataSetTableData
    {
        #region Properties

            public String Name { get { return m_Name; } set { m_Name = value; } }
            public List<String> ColumnNamesList { get { return m_ColumNamesList; } set { m_ColumNamesList = value; } }
            /// <summary>
            /// Each inner list is one row's cell text, in column order.
            /// </summary>
            public List<List<String>> RawItemsList { get { return m_RawItemsList; } set { m_RawItemsList = value; } }

        #endregion

        #region Public Methods

            /// <summary>
            /// Builds one JSDataSetTableData per table in sourceDataSet, in table order, after
            /// clearing resultList. A DataSet with no tables leaves resultList empty.
            /// </summary>
            public static void ConvertDataSetToPickupData(System.Data.DataSet sourceDataSet, List<JSDataSetTableData> resultList)
            {
                resultList.Clear();

                for (int tableIx = 0; tableIx < sourceDataSet.Tables.Count; tableIx++)
                {
                    System.Data.DataTable DataTable = sourceDataSet.Tables[tableIx];
                    JSDataSetTableData Table=new JSDataSetTableData();
                    Table.Name = DataTable.TableName;

                    // Column names are gathered in column order, so position i in ColumnNamesList
                    // labels position i in every row list.
                    for (int columnIx = 0; columnIx < DataTable.Columns.Count; columnIx++)
                        Table.ColumnNamesList.Add(DataTable.Columns[columnIx].ColumnName);

                    for (int rowIx = 0; rowIx < DataTable.Rows.Count; rowIx++)
                    {
                        // IgnoreRow starts false and becomes true as soon as any cell has
                        // non-empty text. Only rows where it is true are added, so rows whose
                        // cells are all empty or DBNull are dropped.
                        Boolean IgnoreRow = false;
                        List<String> RowItems = new List<string>();
                        object[] Items = DataTable.Rows[rowIx].ItemArray;

                        for (int itemsIx = 0; itemsIx < Items.Length; itemsIx++)
                        {
                            // DBNull.Value converts to an empty string, so a null cell counts as
                            // empty; other values use their own ToString, for example a DateTime
                            // in the current culture's format.
                            String Value = Items[itemsIx].ToString();
                            RowItems.Add(Value);
                            if (!String.IsNullOrEmpty(Value)) IgnoreRow = true;
                        }

                        // Worked example: columns A and B with rows ("x", DBNull) and (DBNull, "")
                        // give one stored row, ["x", ""], and the second row is left out. Kept
                        // rows hold every cell, empty ones included, so they stay aligned with
                        // ColumnNamesList.
                        if (IgnoreRow)
                            Table.RawItemsList.Add(RowItems);
                    }

                    // A table is added even when all of its rows were dropped, so the result still
                    // carries its name and column names.
                    resultList.Add(Table);
                }
            }

        #endregion

        #region Private Members

            private String m_Name = String.Empty;
            private List<String> m_ColumNamesList = new List<string>();
            private List<List<String>> m_RawItemsList = new List<List<string>>();

        #endregion
    }

    /// <summary>
    /// A validation result held as a Yes or No string plus an error message; IsValid maps a bool
    /// onto that string and back.
    /// </summary>
    public class JSValidationData
    {
        #region Constants

            /// <summary>
            /// These are static fields, not constants, so assigning them elsewhere changes both
            /// what IsValid writes and what it accepts as valid.
            /// </summary>
            public static string VALID_YES = "Yes";
            public static string VALID_NO = "No";

        #endregion

        #region Properties

            /// <summary>
            /// Holds the result as text; any string other than VALID_YES, including null, reads as
            /// not valid through IsValid.
            /// </summary>
            public string Valid { get { return m_Valid; } set { m_Valid = value; } }

            /// <summary>
            /// ScriptIgnore keeps JavaScriptSerializer from writing this bool, so serialized output
            /// carries the result only as the Valid string.
            /// </summary>
            [System.Web.Script.Serialization.ScriptIgnore]
            public bool IsValid 
            { 
                get 
                { 
                    // Uses ordinal string equality, which is case-sensitive, so "yes" reads as
                    // false.
                    return Valid == VALID_YES; 
                } 
                set 
                {
                    // Setting true writes VALID_YES and setting false writes VALID_NO, so after
                    // any set, Valid holds one of the two.
                    if (value) 
                        m_Valid = JSValidationData.VALID_YES;
                    else
                        m_Valid = JSValidationData.VALID_NO;
                } 
            }

            public String Error { get { return m_Error; } set { m_Error = value; } }

        #endregion

        #region Constructors

            /// <summary>
            /// Keeps the defaults: Valid is VALID_NO and Error holds the "Could not run validation
            /// method" text, so an object that nobody fills reads as a failed validation.
            /// </summary>
            public JSValidationData() { }

            public JSValidationData(bool isValid, string error)
            {
                // Goes through the IsValid setter, so the bool becomes VALID_YES or VALID_NO. The
                // error text is stored as given, even when isValid is true.
                IsValid = isValid;
                m_Error = error;
            }

        #endregion

        #region Private Memmbers

            private string m_Valid = JSValidationData.VALID_NO;
            private String m_Error = "Could not run validation method";

        #endregion
    }

    /// <summary>
    /// Contact and identity data for one user in client-side form, copied to and from CustomerData.
    /// Fields that only AlbumMakerEndCustomerData has are copied only when the object is of that
    /// type.
    /// </summary>
    public class JSUserData
    {
        #region Properties

            public DateTime BirthDate { get { return m_BirthDate; } set { m_BirthDate = value; } }
            public string Cellular { get { return m_Cellular; } set { m_Cellular = value; } }
            public string City { get { return m_City; } set { m_City = value; } }
            public string Company { get { return m_Company; } set { m_Company = value; } }
            public string Country { get { return m_Country; } set { m_Country = value; } }
            public string Description { get { return m_Description; } set { m_Description = value; } }
            public string Email { get { return m_Email; } set { m_Email = value; } }
            public string Fax { get { return m_Fax; } set { m_Fax = value; } }
            public string FirstName { get { return m_FirstName; } set { m_FirstName = value; } }
            public string LastName { get { return m_LastName; } set { m_LastName = value; } }
            public string MiddleName { get { return m_MiddleName; } set { m_MiddleName = value; } }
            public string Phone { get { return m_Phone; } set { m_Phone = value; } }
            public string State { get { return m_State; } set { m_State = value; } }
            public string Street { get { return m_Street; } set { m_Street = value; } }
            public string StreetNumber { get { return m_StreetNumber; } set { m_StreetNumber = value; } }
            public string Title { get { return m_Title; } set { m_Title = value; } }
            public string ZipCode { get { return m_ZipCode; } set { m_ZipCode = value; } }
            /// <summary>
            /// CopyFrom fills ClientId from CustomerData.Number, and CopyTo does not write it back.
            /// </summary>
            public string ClientId { get { return m_ClientId; } set { m_ClientId = value; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the shared contact fields onto userData, overwriting what it held; userData must
        /// be non-null. BirthDate and Title are copied only when userData is an
        /// AlbumMakerEndCustomerData; for a plain CustomerData they are not copied.
        /// </summary>
        public void CopyTo(CustomerData userData)
        {
            userData.Cellular = this.Cellular;
            userData.City = this.City;
            userData.Company = this.Company;
            userData.Country = this.Country;
            userData.Description = this.Description;
            userData.Email = this.Email;
            userData.Fax = this.Fax;
            userData.FirstName = this.FirstName;
            userData.LastName = this.LastName;
            userData.MiddleName = this.MiddleName;
            userData.Phone = this.Phone;
            userData.State = this.State;
            userData.Street = this.Street;
            userData.StreetNumber = this.StreetNumber;
            userData.ZipCode = this.ZipCode;
            
            // These only exist when the correct control type is used:
            if (userData is AlbumMakerEndCustomerData)
            {
                // The cast cannot fail because the is-check above passed; Title maps to that
                // type's Titel property.
                AlbumMakerEndCustomerData AMUser = (AlbumMakerEndCustomerData) userData;
                AMUser.BirthDate = this.BirthDate;
                AMUser.Titel = this.Title;
            }

        }

        /// <summary>
        /// Reads the shared fields from userData and replaces the values here. When userData is not
        /// an AlbumMakerEndCustomerData, BirthDate and Title keep their earlier values rather than
        /// being reset.
        /// </summary>
        public void CopyFrom(CustomerData userData)
        {
            this.Cellular = userData.Cellular; 
            this.City = userData.City;
            this.Company = userData.Company;
            this.Country = userData.Country;
            this.Description = userData.Description;
            this.Email = userData.Email;
            this.Fax = userData.Fax;
            this.FirstName = userData.FirstName;
            this.LastName = userData.LastName;
            this.MiddleName = userData.MiddleName;
            this.Phone = userData.Phone ;
            this.State = userData.State; 
            this.Street = userData.Street;
            this.StreetNumber = userData.StreetNumber;
            this.ZipCode = userData.ZipCode;

            // Number is only read here, so passing data back through CopyTo leaves the target's
            // Number unchanged.
            this.ClientId = userData.Number;

            // These only exist when the correct control type is used:
            if (userData is AlbumMakerEndCustomerData)
            {
                AlbumMakerEndCustomerData AMUser = (AlbumMakerEndCustomerData) userData;
                this.BirthDate = AMUser.BirthDate;
                this.Title = AMUser.Titel;
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Starts at DateTime.MinValue and stays there in a new instance filled from a plain
        /// CustomerData.
        /// </summary>
        private DateTime m_BirthDate = DateTime.MinValue;
        private string m_Cellular = string.Empty;
        private string m_City = string.Empty;
        private string m_Company = string.Empty;
        private string m_Country = string.Empty;
        private string m_Description = string.Empty;
        private string m_Email = string.Empty;
        private string m_Fax = string.Empty;
        private string m_FirstName = string.Empty;
        private string m_LastName = string.Empty;
        private string m_MiddleName = string.Empty;
        private string m_Phone = string.Empty;
        private string m_State = string.Empty;
        private string m_Street = string.Empty;
        private string m_StreetNumber = string.Empty;
        private string m_Title = string.Empty;
        private string m_ZipCode = string.Empty;
        private string m_ClientId = string.Empty;

        #endregion
    }
}
