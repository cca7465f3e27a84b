/*
 * Drives album ordering: it loads prices, covers, finishings, taxes, shipments and pickup points,
 * keeps the user's choices in the string-keyed UIProperties table and in parallel lists, prices
 * the order and submits it. PrepareForOrdering must run first. It calls Init, which loads data and
 * creates every UIProperties key, then InitProperties, InitJS and Refresh. UI code or the
 * JavaScript hook handlers then change selections and call Refresh, which rebuilds m_albumOrder
 * and its price strings. CreateOrder copies that order into the shared album data, saves it and
 * builds a zipped or uploaded order. Failures are reported through CrossPlatform.Tracer's
 * last-error state.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Implements the OrderAlbumControl Control
    /// </summary>
    public class OrderAlbumControl
    {
        #region Members

        /// <summary>
        /// Set to true only at the very end of a successful Init, and PrepareForOrdering returns
        /// it, so an exception caught inside Init leaves it false; this class never sets it back to
        /// false.
        /// </summary>
        private bool m_hasInit = false;

        /// <summary>
        /// Returns whatever the common configuration holds as CustomerData. ReadContact,
        /// JS_SetUserData and SetUserBirthDate all write through this property, and Init puts a new
        /// empty record there when it is null.
        /// </summary>
        public TelbeLia.Objects.AlbumMakerEndCustomerData UserData
        {
            get
            {
                return ObdeVan.ObdeVan.Config.CommonData.CustomerData;
            }
        }
 
        /// <summary>
        /// Price data for the album type name and customer number, replaced in Init by
        /// GetAlbumPriceData. When that lookup returns null an empty AlbumPriceData is stored
        /// instead, so this field is non-null from construction on. InitProperties appends cover
        /// entries to its Covers list.
        /// </summary>
        private TelbeLia.Objects.AlbumPriceData m_albumPrice = new TelbeLia.Objects.AlbumPriceData();

        public TelbeLia.Objects.AlbumPriceData AlbumPrice
        {
            get
            {
                return m_albumPrice;
            }
        }

        /// <summary>
        /// Coupon state: InitCoupons runs in Init, JS_SetCouponCode reads ActiveCoupon right after
        /// a successful ValidateCoupon, and Refresh passes ActiveCoupon to the price calculation.
        /// </summary>
        private CouponMacLogicsWrapper m_CouponLogics = new CouponMacLogicsWrapper();

        public bool CouponEnabled
        {
            get
            {
                return m_CouponLogics.HasCoupons;
            }
        }

        public bool CouponNeedsCode
        {
            get
            {
                return m_CouponLogics.NeedsCouponCode;
            }
        }

        public TelbeLia.OrderingAddedFeatures.Coupon ActiveCoupon
        {
            get
            {
                return m_CouponLogics.ActiveCoupon;
            }
        }

        public bool CouponExists
        {
            get
            {
                return ActiveCoupon != null;
            }
        }

        /// <summary>
        /// True only when a coupon is active and that coupon accepts coupon codes; a null active
        /// coupon and one with AllowCouponCodes false both give false.
        /// </summary>
        public bool NeedsToDisplayCoupon
        {
            get
            {
                if (m_CouponLogics.ActiveCoupon != null)
                {
                    if (m_CouponLogics.ActiveCoupon.AllowCouponCodes)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Adds the discount back onto the order price, so OrderPrice 90 with Discount 10 formats
        /// as 100. It reads m_albumOrder.PriceData, which only Refresh and the payment code assign,
        /// so a Refresh must have run first.
        /// </summary>
        public string OrderPriceBeforeDiscount
        {
            get
            {
                return ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(m_albumOrder.PriceData.Discount + m_albumOrder.PriceData.OrderPrice);
            }
        }

        public string OrderDiscount
        {
            get
            {
                return ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(m_albumOrder.PriceData.Discount);
            }
        }

        /// <summary>
        /// Delegates to the coupon wrapper; JS_SetCouponCode calls it and reprices with Refresh
        /// when it succeeds.
        /// </summary>
        public bool ValidateCoupon(string code)
        {
            return m_CouponLogics.ValidateCoupon(code);
        }

        /// <summary>
        /// Null until InitJS creates it; InitJS creates it only once.
        /// </summary>
        private TelbeLia.Utilities.JavaScript.JavaScriptHook m_javaScriptHook = null;
        public TelbeLia.Utilities.JavaScript.JavaScriptHook JSHook { get { return m_javaScriptHook; } }

        /// <summary>
        /// Pickup points addressed by table index and row index, which are stored in
        /// 5_PickupSelectedTable and 5_PickupSelectedIndex. Init loads it from PickupPoints.dat and
        /// falls back to an empty DataSet, so code after Init reads Tables.Count without a null
        /// check.
        /// </summary>
        private System.Data.DataSet m_pickupPoints = new System.Data.DataSet();

        /// <summary>
        /// The working order. InitProperties and every Refresh replace it with a new AlbumOrderData
        /// built from the shared album order data, so a value set only on this object outside
        /// Refresh is gone after the next Refresh unless the shared data carries it too.
        /// </summary>
        private TelbeLia.Objects.AlbumOrderData m_albumOrder = new TelbeLia.Objects.AlbumOrderData();

        /// <summary>
        /// Selected positions in m_finishingObjects, m_colorCorrectionObjects and m_coverObjects. A
        /// value of -1 means nothing is chosen, and Refresh applies a choice to the order only when
        /// the index is above -1.
        /// </summary>
        private int m_CurrentSelectedFinishing = -1;
        private int m_CurrentSelectedColorCorrection = -1;
        /// <summary>
        /// When false, InitProperties leaves cover entries that have no material out of the cover
        /// list.
        /// </summary>
        private bool m_IsCoverValid = true;
        private int m_CurrentSelectedCover = -1;

        /// <summary>
        /// Phone payment choice. SelectedCreditPayment is defined as its negation, so exactly one
        /// of the two payment modes is selected at any time.
        /// </summary>
        private bool m_SelectedPhonePayment = false;

        /// <summary>
        /// Payment permissions are copied from LocalConfig in Init. Credit payment counts as
        /// allowed only when credit cards are enabled and either FTP or JavaScript payment is on.
        /// </summary>
        private bool m_AllowPhonePayment = false;
        private bool m_AllowUploadOnPhonePayment = false;
        private bool m_AllowCreditPayment = false;
        private bool m_AllowOrderOnCreditFailure = false;

        /// <summary>
        /// These four lists are parallel: index i in m_ShipmentQuantity, m_ShipmentUserData,
        /// m_ShipmentMethods and m_ShipmentMethodsGroups describes one shipment. InitNewShipment
        /// and DeleteCurrentShipment add and remove at the same index in all four, and
        /// JS_SetOrderingSettings pads the group list with zeros in plain mode so the lengths still
        /// match.
        /// </summary>
        private List<int> m_ShipmentQuantity = new List<int>();
        public List<TelbeLia.Objects.AlbumMakerEndCustomerData> m_ShipmentUserData = new List<TelbeLia.Objects.AlbumMakerEndCustomerData>();
        /// <summary>
        /// In plain mode each entry indexes m_ShipmentObjects. With advanced shipments it indexes
        /// Items inside the group named at the same position in m_ShipmentMethodsGroups.
        /// </summary>
        public List<int> m_ShipmentMethods = new List<int>();
        public List<int> m_ShipmentMethodsGroups = new List<int>();
        /// <summary>
        /// Index of the shipment being edited, or -1 when none is. CurrentShipmentUserData and the
        /// other Current* shipment properties index the parallel lists with it.
        /// </summary>
        private int m_currentSelectedShipment = -1;

        /// <summary>
        /// Cached path of the sample image for a cover without material. Refresh builds it once,
        /// and InitProperties clears it so that it is rebuilt for the order number current at that
        /// time.
        /// </summary>
        private string m_printableCoverPath = string.Empty;

        /// <summary>
        /// Each of these lists matches a display list entry for entry: m_taxObjects matches
        /// 3_TaxesNamesList, m_coverObjects matches 3_CoverStrList, m_finishingObjects matches
        /// 3_FinishingStrList and m_colorCorrectionObjects matches 3_ColorCorrectionStrList. An
        /// index chosen in a display list therefore selects the same position here.
        /// m_ShipmentObjects follows the order of 5_ShipmentStrList.
        /// </summary>
        private List<AlbumMaker.LocalCommonData.Tax> m_taxObjects = new List<AlbumMaker.LocalCommonData.Tax>();
        private List<TelbeLia.Objects.AlbumCoverPriceData> m_coverObjects = new List<TelbeLia.Objects.AlbumCoverPriceData>();
        private List<TelbeLia.Objects.AlbumFinishingPriceData> m_finishingObjects = new List<TelbeLia.Objects.AlbumFinishingPriceData>();
        private List<TelbeLia.Objects.ColorCorrectTypes> m_colorCorrectionObjects = new List<TelbeLia.Objects.ColorCorrectTypes>();
        private List<TelbeLia.Objects.ShipmentPriceData> m_ShipmentObjects = new List<TelbeLia.Objects.ShipmentPriceData>();

        public List<TelbeLia.Shipment.ShipmentGroup> AdvShipments
        {
            get
            {
                return m_AdvShipments;
            }
        }

        /// <summary>
        /// Init stores null rather than an empty list when no advanced shipment group loads, so a
        /// null test is enough to tell whether any exist.
        /// </summary>
        public bool HasAdvShipments
        {
            get
            {
                return m_AdvShipments != null;
            }
        }
        private List<TelbeLia.Shipment.ShipmentGroup> m_AdvShipments = null;

        /// <summary>
        /// Advanced finishings for the album type, set by BuildAlbumFinisingView. It is null rather
        /// than empty when none apply, and many methods use that null test to choose between
        /// advanced finishings and the plain m_finishingObjects list.
        /// </summary>
        private List<TelbeLia.FinishingLogics.Finishing> m_finishings = null;
        public List<TelbeLia.FinishingLogics.Finishing> Finishings
        {
            get
            {
                return m_finishings;
            }
            set
            {
                m_finishings = value;
            }
        }

        #endregion Members

        #region Advanced Finishing Members

        private AdvancedFinishingMacLogicsWrapper m_AdvFinishingLogics = new AdvancedFinishingMacLogicsWrapper();

        /// <summary>
        /// BuildAlbumFinisingView sets this together with m_finishings: it is true exactly when
        /// that list is non-null after the build.
        /// </summary>
        private bool m_HasAdvFinishing = false;
        public bool HasAdvFinishing
        {
            get
            {
                return m_HasAdvFinishing;
            }
        }

        #endregion Advanced Finishing Members

        #region UI Static Properties

        // UI static Properties
        private SortedList<string, object> m_UIProperties = new SortedList<string, object>();
        /// <summary>
        /// Init creates every key, and the type of a key's first value fixes what the typed setters
        /// accept for it. Keys checked by CanAdvanceToStep_5 carry the 4_ prefix and those checked
        /// by CanAdvanceToStep_6 the 5_ prefix. GetListProp returns list values by reference, so
        /// filling a returned list changes the stored property.
        /// </summary>
        public SortedList<string, object> UIProperties
        {
            get
            {
                return m_UIProperties;
            }
        }

        #endregion UI Static Properties

        #region Input Data

        /// <summary>
        /// Coupon and finishing data read back from the payment file by CheckFTPResponce. When set,
        /// CreateOrder writes them into the order in place of the locally computed ones.
        /// </summary>
        private TelbeLia.OrderingAddedFeatures.CouponEx m_OverrideCoupon = null;

        private List<TelbeLia.FinishingLogics.FinishingEx> m_OverrideFinishing = null;

        #endregion Input Data

        private string m_currencyChar = "$";

        /// <summary>
        /// Path of the order payment file. StartFTPPayment sets it and keeps it after upload,
        /// CheckFTPResponce refuses to run while it is empty, and CreateOrder writes a new file
        /// only when it is still empty.
        /// </summary>
        private string m_paymentFile = string.Empty;

        /// <summary>
        /// Pattern used by IsEmail. It takes a local part of letters, digits, underscore, hyphen
        /// and dot, then an @, then either a bracketed dotted numeric prefix or one or more labels
        /// each followed by a dot. It ends with two to four letters or one to three digits and an
        /// optional closing bracket. A domain without a dot fails, because at least one dotted
        /// label is required.
        /// </summary>
        private static string m_matchEmailPattern =
            @"^([a-zA-Z0-9_\-\.]+)@" +
            @"((\[[0-9]{1,3}" +
            @"\.[0-9]{1,3}" +
            @"\.[0-9]{1,3}" +
            @"\.)|(([a-zA-Z0-9\-]+\" +
            @".)+))" +
            @"([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

        #region Methods


        #region General Functions

        /// <summary>
        /// Construction does no work; PrepareForOrdering must run before any member that reads the
        /// album data or UIProperties.
        /// </summary>
        public OrderAlbumControl()
        {

        }

        /// <summary>
        /// Preps for ordering
        /// </summary>
        public bool PrepareForOrdering()
        {
            // Without an open album nothing can be priced, so it returns with an error before
            // touching any state.
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData == null)
            {
                CrossPlatform.Tracer.SetLastError("No album is opened");
                return false;
            }

            // Clears the last error so that the GetLastCode check after Init reacts only to errors
            // raised during Init. Init records its recoverable problems with code 0 so that they
            // do not stop ordering.
            CrossPlatform.Tracer.SetLastError(null);

            Init();

            if (CrossPlatform.Tracer.GetLastCode() > 0)
            {
                return false;
            }

            // Order matters here. InitProperties writes UIProperties keys that Init created and
            // replaces m_albumOrder, and Refresh then indexes the display lists and selections
            // that InitProperties built. The result is m_hasInit, that is, whether Init reached
            // its end.
            InitProperties();

            InitJS();

            Refresh();

            return m_hasInit;
        }

        /// <summary>
        /// Reads the necessary data for the orderaclbum form 
        /// </summary>
        private void Init()
        {
            // Everything ordering depends on is loaded inside one try. Any exception records an
            // error and returns before m_hasInit is set, so PrepareForOrdering reports failure.
            try
            {
                // ===== Coupons Init ===== //
                m_CouponLogics.InitCoupons();
                CrossPlatform.Tracer.Trace("Finished Coupons Init");
                // =========================== //

                // ===== Finishing Init ===== //
                BuildAlbumFinisingView();

                CrossPlatform.Tracer.Trace("Finished Finishing init");
                // =========================== //

                // ===== Init Advanced Finishings ===== //
                m_AdvFinishingLogics.Init();

                // ===== Shipment Init ===== //
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderShipment)
                {
                    // Advanced shipments come from the shipment file in the current directory,
                    // filtered for this album type. An empty result is stored as null so that
                    // HasAdvShipments stays a plain null test.
                    List<TelbeLia.Shipment.ShipmentGroup> tmps = TelbeLia.Shipment.ShipmentEngine.LoadShipments(System.IO.Path.Combine(CrossPlatform.OsUtils.CurrentDirectory, TelbeLia.Shipment.ShipmentEngine.ShipmentFileName), ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
                    if (tmps != null ? tmps.Count > 0 : false)
                    {
                        m_AdvShipments = tmps;
                    }
                    else
                    {
                        m_AdvShipments = null;
                    }

                    // With advanced shipments the order is marked for shipment outright; otherwise
                    // it is marked only when plain shipment prices exist. When LocalConfig
                    // disallows shipment, the order is never marked.
                    if (m_AdvShipments != null)
                    {
                        m_albumOrder.Shipment = true;
                    }
                    else
                    {
                        m_albumOrder.Shipment = ObdeVan.ObdeVan.Config.CommonData.Prices != null && ObdeVan.ObdeVan.Config.CommonData.Prices.ShipmentPrices.Count > 0;
                    }
                }
                else
                {
                    m_albumOrder.Shipment = false;
                }

                CrossPlatform.Tracer.Trace("Finished Shipment Init");
                // ========================== //

                m_UIProperties.Clear();

                // The UIProperties.Clear just above is needed because Init runs on every
                // PrepareForOrdering and SortedList.Add throws on an existing key; without it a
                // second call would fail at the first Add and end in the catch. Null prices or
                // null customer data are replaced with empty objects and only noted with code 0,
                // so ordering continues with empty data.
                if (ObdeVan.ObdeVan.Config.CommonData.Prices == null)
                {
                    CrossPlatform.Tracer.SetLastError("Prices are empty", 0);
                    ObdeVan.ObdeVan.Config.CommonData.Prices = new TelbeLia.Files.PricesFile();
                }

                if (ObdeVan.ObdeVan.Config.CommonData.CustomerData == null)
                {
                    CrossPlatform.Tracer.SetLastError("CustomerData is empty", 0);
                    ObdeVan.ObdeVan.Config.CommonData.CustomerData = new TelbeLia.Objects.AlbumMakerEndCustomerData();
                }

                ReadContact();

                // A failed contact read has recorded a nonzero-code error by now; writing the same
                // message again with code 0 keeps a missing or unreadable contact file from
                // failing PrepareForOrdering.
                if (CrossPlatform.Tracer.GetLastCode() > 0)
                {
                    CrossPlatform.Tracer.SetLastError(CrossPlatform.Tracer.GetLastError(), 0);
                }
                
                // Looks up prices by album type name and customer number. The result feeds the
                // cover and finishing lists that InitProperties builds and the base price shown
                // there.
                m_albumPrice = TelbeLia.Objects.OrderPriceData.GetAlbumPriceData(ObdeVan.ObdeVan.Config.CommonData.Prices, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name, ObdeVan.ObdeVan.Config.CommonData.CustomerData.Number);
                if (m_albumPrice == null)
                {
                    m_albumPrice = new TelbeLia.Objects.AlbumPriceData();
                    CrossPlatform.Tracer.SetLastError("Could not read prices for this type of album", 0);
                }


                // read currency
                m_currencyChar = ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency;

                // init shipment file
                List<string> tmpshipments = new List<string>();

                // ===== Payment Init ===== //
                m_AllowPhonePayment = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowPhonePayment;
                m_AllowCreditPayment = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowCreditCardPayment &&
                    (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPay || ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay);

                m_AllowUploadOnPhonePayment = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowUploadOnPhonePayment;
                m_AllowOrderOnCreditFailure = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.ContinueOnPaymentFailure;
                // ======================== //

                System.Collections.ArrayList shipments = ObdeVan.ObdeVan.Config.CommonData.Prices.ShipmentPrices;
                // Each plain shipment price is kept twice at the same index: its method name for
                // the 5_ShipmentStrList display list and the object itself for pricing.
                m_ShipmentObjects.Clear();
                for (int i = 0; i < shipments.Count; i++)
                {
                    TelbeLia.Objects.ShipmentPriceData ship =
                        (TelbeLia.Objects.ShipmentPriceData)shipments[i];
                    tmpshipments.Add(ship.Method);
                    m_ShipmentObjects.Add(ship);
                }


                //init UI parameters
                UIProperties.Add("3_PricesEnabled", !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.HidePrice);
                // The first value of each key fixes its type for the typed setters. SetIntProp on
                // 3_Copies works because the key starts as int 1, and a string key must start as
                // string.Empty rather than null, since null fails the is-string test in
                // SetStringProp.
                UIProperties.Add("3_ProductName", string.Empty);
                UIProperties.Add("3_BaseAlbumPrice", string.Empty);
                // List-valued keys get fresh lists that InitProperties clears and refills through
                // GetListProp, so the list objects created here remain the ones the UI reads.
                UIProperties.Add("3_CoverStrList", new List<string>());
                UIProperties.Add("3_CoverPrice", string.Empty);
                UIProperties.Add("3_CoverEnabled", false);
                UIProperties.Add("3_FinishingStrList", new List<string>());
                UIProperties.Add("3_FinishingPrice", string.Empty);
                UIProperties.Add("3_FinishingEnabled", true);
                UIProperties.Add("3_ColorCorrectionStrList", new List<string>());
                UIProperties.Add("3_ColorCorrectionPrice", string.Empty);
                UIProperties.Add("3_ColorCorrectionEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.DisplayColorCorrection);
                UIProperties.Add("3_AlbumPrice", string.Empty);
                UIProperties.Add("3_Copies", 1);

                UIProperties.Add("3_OrderCd", false);
                UIProperties.Add("3_OrderCdCopies", 0);
                UIProperties.Add("3_OrderCdEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.DisplayCDOutput);
                UIProperties.Add("3_OrderCdPrice", string.Empty);
                UIProperties.Add("3_OrderPriceBeforeDiscount", string.Empty); 
                UIProperties.Add("3_OrderDiscountPrice", string.Empty);
                UIProperties.Add("3_OrderPriceBeforeTax", string.Empty);

                UIProperties.Add("3_TaxesNamesList", new List<string>());
                UIProperties.Add("3_TaxesPriceList", new List<string>());
                UIProperties.Add("3_TaxesEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.CalcutateTaxes);
                UIProperties.Add("3_OrderPriceBeforeShipment", string.Empty);

                UIProperties.Add("3_Comments", string.Empty);

                // Copy limits come from the album type; InitProperties raises a minimum below 1 to
                // 1 and writes both limits again.
                UIProperties.Add("3_Copies_Min", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityMin);
                UIProperties.Add("3_Copies_Increment", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityIncrement);

                string albumImagePath = @"DefaultAlbum.jpg";
                try
                {
                    // The first preview picture, if there is one, replaces the default image. A
                    // failure, such as an entry that is not a PreviewPictureData, is only noted
                    // with code 0.
                    if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.PreviewPictures.Count > 0)
                    {
                        albumImagePath = ((TelbeLia.Objects.PreviewPictureData)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.PreviewPictures[0]).PictureFullPath;
                    }
                }
                catch (Exception e)
                {
                    CrossPlatform.Tracer.SetLastError("Init- Album Image Path: " + e.ToString(), 0);
                }

                UIProperties.Add("3_AlbumImagePath", albumImagePath);
                UIProperties.Add("3_CoverImagePath", string.Empty);

                UIProperties.Add("4_TitlesEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.UseTitleNames);
                // Copying into a new list keeps edits to the 4_TitlesList property from touching
                // LocalConfig.Titles.
                List<string> titles = new List<string>(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.Titles);
                UIProperties.Add("4_TitlesList", titles);

                UIProperties.Add("4_MandatoryBirthDate", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.MandatoryBirthDate);
                UIProperties.Add("4_MandatoryCountry", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.MandatoryCountry);
                UIProperties.Add("4_MandatoryState", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.MandatoryState);
                UIProperties.Add("4_MandatoryZipCode", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.MandatoryZipCode);
                UIProperties.Add("4_MandatoryPhone2", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.MandatoryPhone2);


                // 4_AllowOrderUpload keeps the raw permission, while 4_RealAllowOrderUpload is
                // later rewritten by the payment setters through ShouldShowStep4Upload. Upload
                // starts out selected when either of them allows it.
                UIProperties.Add("4_AllowOrderUpload", AlbumMaker.Utils.GeneralUtils.AllowOrderUpload());
                UIProperties.Add("4_RealAllowOrderUpload", AlbumMaker.Utils.GeneralUtils.AllowOrderUpload());
                UIProperties.Add("4_SelectedOrderUpload", GetBoolProp("4_AllowOrderUpload") || GetBoolProp("4_RealAllowOrderUpload"));

                // Shipment is offered only when LocalConfig allows it and plain shipment prices
                // exist, and multiple shipments additionally need shipment itself. The user's
                // shipment choice starts out equal to whether shipment is offered.
                UIProperties.Add("5_ShipmentEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderShipment && m_ShipmentObjects.Count > 0);
                UIProperties.Add("5_MultiShipmentEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowMultipleShipment && GetBoolProp("5_ShipmentEnabled"));
                UIProperties.Add("5_ShipmentPriceEnabled", !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.HideShipmentPrice);
                UIProperties.Add("5_ShipmentStrList", tmpshipments);
                UIProperties.Add("5_UserSelectedShipment", GetBoolProp("5_ShipmentEnabled"));
                UIProperties.Add("5_ShipmentPrice", string.Empty);
                UIProperties.Add("5_TotalPrice", string.Empty);
                UIProperties.Add("5_PickupPointEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderSelfPickup);
                UIProperties.Add("5_PickupMultiPointEnabled", ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderSelfPickupPoints);

                // A null result from LoadPickupPoints is replaced by an empty DataSet. The
                // selection starts at table 0, row 0.
                if ((m_pickupPoints = PickupPointsUtil.LoadPickupPoints(@"PickupPoints.dat")) == null)
                {
                    m_pickupPoints = new DataSet();
                }
                UIProperties.Add("5_PickupSelectedTable", 0);
                UIProperties.Add("5_PickupSelectedIndex", 0);
                UIProperties.Add("6_PaymentSiteUrl", string.Empty);
            }
            catch (Exception e)
            {
                // Records the exception and returns before m_hasInit is set, so PrepareForOrdering
                // ends with false.
                CrossPlatform.Tracer.SetLastError("OrderingCtrl.Init(): " + e.ToString());
                return;
            }

            m_hasInit = true;
        }

        /// <summary>
        /// Creates the hook only once; later calls return at once, so no handler is ever attached
        /// twice. The application-info handler is always attached. The handlers that read or change
        /// user data, order settings, prices, payment status and coupons are attached only when
        /// JavaScript payment is on.
        /// </summary>
        public void InitJS()
        {
            if (m_javaScriptHook != null)
                return;

            m_javaScriptHook = new TelbeLia.Utilities.JavaScript.JavaScriptHook();
            m_javaScriptHook.GetApplicationInfoEvent += JS_GetApplicationInfo;

            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay)
            {
                m_javaScriptHook.GetEndUserDataEvent += JS_GetUserData;
                m_javaScriptHook.SetEndUserDataEvent += JS_SetUserData;
                m_javaScriptHook.GetEndUserDataValidityEvent += JS_CheckUserData;
                m_javaScriptHook.GetOrderDataEvent += JS_GetOrderData;
                m_javaScriptHook.GetOrderingInfoEvent += JS_GetOrderingInfo;
                m_javaScriptHook.GetOrderingSettingsEvent += JS_GetOrderingSettings;
                m_javaScriptHook.SetOrderingSettingsEvent += JS_SetOrderingSettings;
                m_javaScriptHook.GetPricesInfoEvent += JS_GetPricesInfo;
                m_javaScriptHook.SetPaymentStatusEvent += JS_SetPaymentStatus;
                m_javaScriptHook.GetPaymentStatusEvent += JS_GetPaymentStatus;
                m_javaScriptHook.SetCouponCodeEvent += JS_SetCouponCode;
            }
        }

        /// <summary>
        /// Validates the code and, on success, copies the active coupon's code, description and
        /// name with ResultType 1, then reprices so that the next price query shows the discount.
        /// An invalid code returns the new object untouched, leaving ResultType at whatever
        /// JsCouponData starts with.
        /// </summary>
        JavaScript.DataObjects.JsCouponData JS_SetCouponCode(string code)
        {
            bool valid = ValidateCoupon(code);
            TelbeLia.Utilities.JavaScript.DataObjects.JsCouponData data = new TelbeLia.Utilities.JavaScript.DataObjects.JsCouponData();

            if (valid)
            {
                data.CouponCode = ActiveCoupon.Code;
                data.CouponDescription = ActiveCoupon.Description;
                data.CouponName = ActiveCoupon.Name;
                data.ResultType = 1;
                Refresh();
            }

            return data;
        }

        /// <summary>
        /// Reports FULL with JavaScript payment and FREE with only FTP payment, and leaves
        /// LicenseType untouched when neither is on; JavaScript payment wins when both are on.
        /// </summary>
        void JS_GetApplicationInfo(JavaScript.DataObjects.JSApplicationInfo appInfo)
        {
            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay)
            {
                appInfo.LicenseType = "FULL";
            }
            else if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPay)
            {
                appInfo.LicenseType = "FREE";
            }
        }

        /// <summary>
        /// Copies the payment state of the working order into the caller's object.
        /// </summary>
        void JS_GetPaymentStatus(JavaScript.DataObjects.JSPaymentStatus paymentStatus)
        {
            paymentStatus.PaidAmount = AlbumOrder.PayedAmmount;
            paymentStatus.Discount = AlbumOrder.PriceData.Discount;
            paymentStatus.WasPaid = AlbumOrder.WasPaid;
            paymentStatus.PaymentType = AlbumOrder.PaymentType;
        }

        /// <summary>
        /// Accepts zero or more for the paid amount and the discount. Each negative value is
        /// rejected with its own INPUT_ERROR while the other fields are still applied. Paid amount,
        /// payment state and payment type go to both the working order and the shared album order
        /// data. The discount goes only into m_albumOrder.PriceData, which the next Refresh
        /// replaces with freshly calculated prices.
        /// </summary>
        private List<TelbeLia.Utilities.JavaScript.DataObjects.JSErrorData> JS_SetPaymentStatus(JavaScript.DataObjects.JSPaymentStatus paymentStatus)
        {
            List<TelbeLia.Utilities.JavaScript.DataObjects.JSErrorData> retVal = new List<JavaScript.DataObjects.JSErrorData>();

            if (paymentStatus.PaidAmount >= 0.0)
            {
                AlbumOrder.PayedAmmount = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PayedAmmount = paymentStatus.PaidAmount;
            }
            else
            {
                retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.PARAMETER_ERROR, "PayedAmmount", " PayedAmmount is " + paymentStatus.PaidAmount + ". Needs to be a positive number."));
            }

            if (paymentStatus.Discount >= 0.0)
            {
                AlbumOrder.PriceData.Discount = paymentStatus.Discount;
            }
            else
            {
                retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.PARAMETER_ERROR, "Discount", "Discount is " + paymentStatus.Discount + ". Needs to be a positive number."));
            }

            AlbumOrder.WasPaid = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.WasPaid = paymentStatus.WasPaid;
            AlbumOrder.PaymentType = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PaymentType = paymentStatus.PaymentType;

            return retVal;
        }

        /// <summary>
        /// Fills the caller's price object from the PriceData of the last Refresh, so a Refresh
        /// must have run. Coupon fields are filled only while a coupon is active; the test reads
        /// the control held in ObdeVan.ObdeVan.Config.OrderAlbumCtrl, and the values come from this
        /// instance's ActiveCoupon.
        /// </summary>
        void JS_GetPricesInfo(TelbeLia.Utilities.JavaScript.DataObjects.JSPricesData pricesData)
        {
            // Coupon
            if (ObdeVan.ObdeVan.Config.OrderAlbumCtrl.ActiveCoupon != null)
            {
                pricesData.CouponData.CouponCode = ActiveCoupon.Code;
                pricesData.CouponData.CouponDescription = ActiveCoupon.Description;
                pricesData.CouponData.CouponName = ActiveCoupon.Name;
                pricesData.CouponData.ResultType = 1;
            }

            pricesData.Currency = ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency;
            pricesData.BaseAlbumPrice = AlbumOrder.PriceData.AlbumBlockPrice;
            pricesData.CoverPrice = AlbumOrder.PriceData.CoverPrice;
            pricesData.FinishingPrice = AlbumOrder.PriceData.FinishingPrice;
            pricesData.ColorCorrectionPrice = AlbumOrder.PriceData.ColorCorrectionPrice;
            pricesData.AlbumPrice = AlbumOrder.PriceData.AlbumPrice;
            pricesData.OrderCDPrice = AlbumOrder.PriceData.CdPrice;
            pricesData.OrderPriceBeforeShipment = AlbumOrder.PriceData.OrderPriceIncludingTaxes;
            pricesData.ShipmentPrice = AlbumOrder.PriceData.ShipmentPrice;
            pricesData.TotalPrice = AlbumOrder.PriceData.TotalPrice;

            // The tax list is rebuilt from scratch with one new TaxPrice per calculated tax, so
            // repeated calls do not pile up entries.
            pricesData.TaxesList.Clear();

            for (int i=0; i < AlbumOrder.PriceData.Taxes.Count; i++)
            {
                pricesData.TaxesList.Add(new TelbeLia.Objects.OrderPriceData.TaxPrice(AlbumOrder.PriceData.Taxes[i].Tax, AlbumOrder.PriceData.Taxes[i].Price));
            }
        }

        /// <summary>
        /// Applies a complete settings object sent from script and collects one JSErrorData per
        /// rejected or suspect field instead of stopping at the first. Accepted fields are applied
        /// even when others fail, an out-of-range index keeps the previous selection, and the order
        /// is repriced with Refresh at the end.
        /// </summary>
        private List<JavaScript.DataObjects.JSErrorData> JS_SetOrderingSettings(JavaScript.DataObjects.JSOrderingSettings orderingSettings)
        {
            List<JavaScript.DataObjects.JSErrorData> retVal = new List<JavaScript.DataObjects.JSErrorData>();

        // Parameters

            // Input
            if (orderingSettings.AlbumCopies > 0)
            {
                // Copies must be at least 1; zero or a negative count is reported and 3_Copies
                // keeps its old value.
                SetIntProp("3_Copies", orderingSettings.AlbumCopies);
            }
            else
            {
                retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.PARAMETER_ERROR, "JSOrderingSettings.AlbumCopies", "AlbumCopies is " + orderingSettings.AlbumCopies));
            }

            SetBoolProp("3_OrderCd", orderingSettings.UserSelectedToOrderCD);

            // A negative CD count is an error only when a CD was requested; otherwise it is
            // ignored without a report.
            if (orderingSettings.CDCopies >= 0)
            {
                SetIntProp("3_OrderCdCopies", orderingSettings.CDCopies);
            }
            else
            {
                if (orderingSettings.UserSelectedToOrderCD)
                {
                    retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.PARAMETER_ERROR, "JSOrderingSettings.CDCopies", "CDCopies is " + orderingSettings.CDCopies));
                }
            }

            SetStringProp("3_Comments", orderingSettings.OrderingComments);

            SetBoolProp("4_SelectedOrderUpload", orderingSettings.SelectedOrderUpload);

            SetBoolProp("5_UserSelectedShipment", orderingSettings.SelectedShipment);

            // Setting phone payment recomputes 4_RealAllowOrderUpload through
            // ShouldShowStep4Upload, which can switch off the 4_SelectedOrderUpload value set just
            // above, so these two steps must stay in this order.
            SelectedPhonePayment = orderingSettings.SelectedPhonePayment;

            // Covers are set before finishings because the cover setter rebuilds m_finishings
            // through BuildAlbumFinisingView, and marks set on finishing methods before that could
            // end up on a list that is then replaced. An empty cover list accepts any index
            // without a report, since there is nothing to choose.
            if (orderingSettings.SelectedCoverIndex > -1 && orderingSettings.SelectedCoverIndex < m_coverObjects.Count)
            {
                CurrentSelectedCover = orderingSettings.SelectedCoverIndex;
            }
            else
            {
                if (m_coverObjects.Count > 0)
                {
                    retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSOrderingSettings.SelectedCoverIndex", "SelectedCoverIndex is " + orderingSettings.SelectedCoverIndex + ", cover list contains " + m_coverObjects.Count + " items."));
                }
            }

            // With advanced finishings, each method of every finishing that can be priced for this
            // order is marked selected exactly when its GUID string appears in
            // SelectedAdvFinishingList, and the order's finishing collection is rebuilt from those
            // marks. Otherwise the plain finishing index is checked the same way as the cover
            // index.
            if (HasAdvFinishing)
            {
                if (m_finishings != null)
                {
                    foreach (var finishing in m_finishings)
                    {
                        if(finishing.CanCalculatePrice(m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData))
                        {
                            foreach (var method in finishing.Methods)
                            {
                                method.Selected = orderingSettings.SelectedAdvFinishingList.Contains(method.Guid.ToString());
                            }
                        }
                    }

                    m_albumOrder.Finishings = TelbeLia.FinishingLogics.FinishingEx.GetFinishingCollection(m_finishings, m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
                }
            }
            else
            {
                if (orderingSettings.SelectedFinishingIndex > -1 && orderingSettings.SelectedFinishingIndex < m_finishingObjects.Count)
                {
                    CurrentSelectedFinishing = orderingSettings.SelectedFinishingIndex;
                }
                else
                {
                    if (m_finishingObjects.Count > 0)
                    {
                        retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.PARAMETER_ERROR, "JSOrderingSettings.SelectedFinishingIndex", "SelectedFinishingIndex is " + orderingSettings.SelectedFinishingIndex + ", cover list contains " + m_finishingObjects.Count + " items."));
                    }
                }
            }

            if (orderingSettings.SelectedColorCorrectionIndex > -1 && orderingSettings.SelectedColorCorrectionIndex < m_colorCorrectionObjects.Count)
            {
                CurrentSelectedColorCorrection = orderingSettings.SelectedColorCorrectionIndex;
            }
            else
            {
                if (m_colorCorrectionObjects.Count > 0)
                {
                    retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSOrderingSettings.SelectedColorCorrectionIndex", "SelectedColorCorrectionIndex is " + orderingSettings.SelectedColorCorrectionIndex + ", color correction list contains " + m_colorCorrectionObjects.Count + " items."));
                }
            }

            // Pickup table and row are checked separately, so a bad row still stores a valid
            // table. Bad values count as errors only when shipment was not chosen and multiple
            // pickup points are allowed, because only then does the pickup choice matter.
            if (orderingSettings.SelectedPickupPointTableIndex >= 0 && 
                orderingSettings.SelectedPickupPointTableIndex < m_pickupPoints.Tables.Count)
            {
                SetIntProp("5_PickupSelectedTable", orderingSettings.SelectedPickupPointTableIndex);

                if (orderingSettings.SelectedPickupPointIndex >= 0 &&
                    orderingSettings.SelectedPickupPointIndex < m_pickupPoints.Tables[orderingSettings.SelectedPickupPointTableIndex].Rows.Count)
                {
                    SetIntProp("5_PickupSelectedIndex", orderingSettings.SelectedPickupPointIndex);
                }
                else
                {
                    if (!orderingSettings.SelectedShipment) // No need for custom pickup if shipment is selected
                    {
                        if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderSelfPickupPoints)
                        {
                            retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSOrderingSettings.SelectedPickupPointIndex", "SelectedPickupPointIndex is " + orderingSettings.SelectedPickupPointIndex + ". There are " + m_pickupPoints.Tables[orderingSettings.SelectedPickupPointTableIndex].Rows.Count + " rows for table " + orderingSettings.SelectedPickupPointTableIndex + "."));
                        }
                    }
                }
            }
            else
            {
                if (!orderingSettings.SelectedShipment) // No need for custom pickup if shipment is selected
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderSelfPickupPoints)
                    {
                        retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSOrderingSettings.SelectedPickupPointTableIndex", "SelectedPickupPointTableIndex is " + orderingSettings.SelectedPickupPointTableIndex + ". There are " + m_pickupPoints.Tables.Count + " tables."));
                    }
                }
            }


            JavaScript.DataObjects.JSShipmentData.CopyFromListTo(m_ShipmentObjects,
                                                                m_ShipmentMethods,
                                                                m_ShipmentQuantity,
                                                                m_ShipmentUserData,
                                                                orderingSettings.ShipmentsList);

            // set m_ShipmentMethod
            m_ShipmentMethodsGroups.Clear();

            // After the copy call, the group list is rebuilt so that the parallel lists stay
            // aligned. In advanced mode both the method list and the group list are rebuilt from
            // the GUIDs in ShipmentsList. In plain mode the group list gets one zero for each
            // entry in m_ShipmentMethods.
            if (HasAdvShipments)
            {
                m_ShipmentMethods.Clear();

                // Each requested GUID is searched group by group, and the found flag ends the
                // outer loop after the inner break; a GUID that is the third item of group 1
                // yields group 1 and method 2. An unknown GUID falls back to group 0, method 0 and
                // is reported, so both lists get exactly one entry per ShipmentsList item.
                for (int i = 0; i < orderingSettings.ShipmentsList.Count; i++)
                {
                    bool found = false;

                    for (int group = 0; group < m_AdvShipments.Count; group++)
                    {
                        if (found)
                            break;

                        for (int arrayIndex = 0; arrayIndex < m_AdvShipments[group].Items.Count; arrayIndex++)
                        {
                            if (m_AdvShipments[group].Items[arrayIndex].Guid.ToString() == orderingSettings.ShipmentsList[i].AdvShipmentMethodId)
                            {
                                found = true;
                                m_ShipmentMethods.Add(arrayIndex);
                                m_ShipmentMethodsGroups.Add(group);
                                break;
                            }
                        }
                    }

                    if (!found)
                    {
                        m_ShipmentMethods.Add(0);
                        m_ShipmentMethodsGroups.Add(0);

                        retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSOrderingSettings.ShipmentsList", "ShipmentsList[" + i + "].AdvShipmentMethodId: '" + (orderingSettings.ShipmentsList[i].AdvShipmentMethodId) + "' does not exist"));
                    }
                }
            }
            else
            {
                m_ShipmentMethodsGroups.AddRange(new int[m_ShipmentMethods.Count]);
            }

            // CheckUserData writes its findings into the global last error, so the current text is
            // saved here and restored after the shipment checks. Each check starts from an empty
            // error, so the message added to retVal belongs to that shipment alone.
            string tmp = CrossPlatform.Tracer.GetLastError();

            if (orderingSettings.SelectedShipment)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderShipment)
                {
                    // Shipment addresses are checked only in plain shipment mode, and only for the
                    // fixed mandatory fields because checkGlobalFlags is false.
                    if (!HasAdvShipments)
                    {
                        for (int i = 0; i < m_ShipmentUserData.Count; i++)
                        {
                            CrossPlatform.Tracer.SetLastError(string.Empty, 0);
                            if (!CheckUserData(m_ShipmentUserData[i], false))
                            {
                                retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.VALIDATION_ERROR, "JSOrderingSettings.ShipmentsList", "ShipmentsList[" + i + "].UserData: " + CrossPlatform.Tracer.GetLastError()));
                            }
                        }
                    }
                }
            }

            CrossPlatform.Tracer.SetLastError(tmp);

            // Compares the ordered copies with the copies spread over shipments. With 4 copies and
            // shipment quantities 1 and 2, actualCount ends at 1, and the warning says there are
            // shipments for 3 while 4 copies were ordered. A mismatch is reported only when
            // shipment was chosen and is allowed, and it does not block the other settings.
            int actualCount = orderingSettings.AlbumCopies;

            for (int i = 0; i < m_ShipmentQuantity.Count; i++)
            {
                actualCount -= m_ShipmentQuantity[i];
            }

            if (actualCount != 0)
            {
                if (orderingSettings.SelectedShipment)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderShipment)
                    {
                        retVal.Add(new TelbeLia.Utilities.JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.VALIDATION_ERROR, "JSOrderingSettings.ShipmentsList", "ShipmentsList: Warning, there are shipments for " + (orderingSettings.AlbumCopies - actualCount) + ", while user ordered " + orderingSettings.AlbumCopies + " copies."));
                    }
                }
            }

            // Reprices after every change, so prices read by script reflect this call even when
            // some fields were rejected.
            Refresh();

            return retVal;
        }
        
        /// <summary>
        /// Fills a settings object from the current UI properties, indices and working order,
        /// mirroring JS_SetOrderingSettings so that script can read the object, change it and send
        /// it back.
        /// </summary>
        private void JS_GetOrderingSettings(JavaScript.DataObjects.JSOrderingSettings orderSettings)
        {
            // Input
            orderSettings.AlbumCopies = GetIntProp("3_Copies");
            orderSettings.UserSelectedToOrderCD = GetBoolProp("3_OrderCd");
            orderSettings.CDCopies = GetIntProp("3_OrderCdCopies");
            orderSettings.OrderingComments = GetStringProp("3_Comments");
            orderSettings.Info_AlbumImagePath = GetStringProp("3_AlbumImagePath");
            orderSettings.Info_CoverImagePath = GetStringProp("3_CoverImagePath");
            orderSettings.SelectedOrderUpload = GetBoolProp("4_SelectedOrderUpload");
            orderSettings.SelectedShipment = GetBoolProp("5_UserSelectedShipment");
            orderSettings.SelectedPhonePayment = m_SelectedPhonePayment;
            orderSettings.SelectedPickupPointTableIndex = GetIntProp("5_PickupSelectedTable");
            orderSettings.SelectedPickupPointIndex = GetIntProp("5_PickupSelectedIndex");
            orderSettings.SelectedColorCorrectionIndex = CurrentSelectedColorCorrection;
            orderSettings.Info_SelectedColorCorrectionString = CurrentSelectedColorCorrectionType.ToString();
            orderSettings.SelectedCoverIndex = CurrentSelectedCover;
            orderSettings.Info_SelectedCoverName = m_albumOrder.CoverName;
            orderSettings.Info_SelectedCoverColor = m_albumOrder.CoverColor;
            orderSettings.Info_SelectedCoverMaterial = m_albumOrder.CoverMaterial;

            // Advanced finishings are reported as the GUID strings of the selected methods, after
            // the list is cleared. Without advanced finishings, the plain finishing index and name
            // are reported instead.
            if (m_finishings != null)
            {
                orderSettings.SelectedAdvFinishingList.Clear();
                foreach (var finishing in m_finishings)
                {
                    foreach (var method in finishing.Methods)
                    {
                        if (method.Selected)
                        {
                            orderSettings.SelectedAdvFinishingList.Add(method.Guid.ToString());
                        }
                    }
                }
            }
            else
            {
                orderSettings.SelectedFinishingIndex = CurrentSelectedFinishing;
                orderSettings.Info_SelectedFinishingName = CurrentSelectedFinishingString;
            }

            TelbeLia.Utilities.JavaScript.DataObjects.JSShipmentData.CopyToListFrom(m_ShipmentObjects,
                                                                m_ShipmentMethods,
                                                                m_ShipmentQuantity,
                                                                m_ShipmentUserData,
                                                                orderSettings.ShipmentsList);


            // With advanced shipments, each entry's group and method indices are turned back into
            // the item GUID, the reverse of the lookup in JS_SetOrderingSettings. This needs
            // m_ShipmentMethodsGroups and m_ShipmentMethods to have an entry for every position in
            // ShipmentsList.
            if (HasAdvShipments)
            {
                for (int i = 0; i < orderSettings.ShipmentsList.Count; i++)
                {
                    orderSettings.ShipmentsList[i].AdvShipmentMethodId = m_AdvShipments[m_ShipmentMethodsGroups[i]].Items[m_ShipmentMethods[i]].Guid.ToString();
                }
            }


            // Info
            orderSettings.Info_ShipmentRemainingQuantity = ShipmentRemainingQuantity;
            orderSettings.Info_ShipmentSelectedQuantities = ShipmentSelectedQuantities;

            // The validity checks write their reasons into the global last error. Clearing it
            // before and after means ValidationErrorDescription holds only the reason from these
            // two checks and nothing is left behind for later callers. CanAdvanceToStep_6 runs
            // CanAdvanceToStep_5 again internally.
            CrossPlatform.Tracer.SetLastError(string.Empty, 0);
            orderSettings.Info_UserIsValid = CanAdvanceToStep_5;
            orderSettings.Info_OrderingIsValid = CanAdvanceToStep_6;
            orderSettings.Info_ValidationErrorDescription = CrossPlatform.Tracer.GetLastError();
            CrossPlatform.Tracer.SetLastError(string.Empty, 0);
        }

        /// <summary>
        /// Builds the fixed choices that script needs to draw the ordering form: payment
        /// permissions, copy limits, shipment and finishing options with prices, covers, color
        /// correction, titles, pickup points and the discount type. It reads the lists that
        /// InitProperties built, so it is meaningful only after PrepareForOrdering.
        /// </summary>
        void JS_GetOrderingInfo(JavaScript.DataObjects.JSOrderingInfo orderingInfo)
        {
            // General
            orderingInfo.General_AllowPhonePayment = m_AllowPhonePayment;
            orderingInfo.General_AllowCreditPayment = m_AllowCreditPayment;
            orderingInfo.General_AllowUploadOnPhonePayment = m_AllowUploadOnPhonePayment;
            orderingInfo.General_AllowOrderOnCreditFailure = m_AllowOrderOnCreditFailure;

            orderingInfo.General_AllowOrderUpload = GetBoolProp("4_RealAllowOrderUpload");
            orderingInfo.General_ShowPrices = GetBoolProp("3_PricesEnabled");
            orderingInfo.General_ShowTaxes = GetBoolProp("3_TaxesEnabled");
            orderingInfo.General_OrderCDEnabled = GetBoolProp("3_OrderCdEnabled");
            orderingInfo.General_CopiesMin = GetIntProp("3_Copies_Min");
            orderingInfo.General_CopiesIncrement = GetIntProp("3_Copies_Increment");
            orderingInfo.General_HasAdvShipment = m_AdvShipments != null;
            orderingInfo.General_ImageCount = ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImagesList.Count;

            // User Data
            orderingInfo.User_MandatoryBirthDate = GetBoolProp("4_MandatoryBirthDate");
            orderingInfo.User_MandatoryCountry = GetBoolProp("4_MandatoryCountry");
            orderingInfo.User_MandatoryState = GetBoolProp("4_MandatoryState");
            orderingInfo.User_MandatoryZipCode = GetBoolProp("4_MandatoryZipCode");
            orderingInfo.User_MandatoryPhone2 = GetBoolProp("4_MandatoryPhone2");

            // Album Data
            orderingInfo.CopyAlbumDataFrom(m_albumOrder);

            // Shipments
            orderingInfo.Shipments_List.Clear();
            orderingInfo.Shipments_AdvList.Clear();
            // Advanced shipment groups are sent as items with name, id, description and price
            // description. A group the shipment engine treats as common gets an empty name, and a
            // group with no items is left out. The plain shipment list and its flags are filled
            // only in the other branch.
            if (orderingInfo.General_HasAdvShipment)
            {
                foreach (var group in m_AdvShipments)
                {
                    TelbeLia.Utilities.JavaScript.DataObjects.JSAdvShipmentGroup jsGroup = new JavaScript.DataObjects.JSAdvShipmentGroup();
                    jsGroup.Name = TelbeLia.Shipment.ShipmentEngine.IsCommonShipmentGroup(group) ? string.Empty : group.GroupName;
                    
                    foreach (var item in group.Items)
                    {
                        TelbeLia.Utilities.JavaScript.DataObjects.JSAdvShipmentItem jsItem = new JavaScript.DataObjects.JSAdvShipmentItem();
                        jsItem.Name = item.Name;
                        jsItem.Id = item.Guid.ToString();
                        jsItem.Description = item.Description;
                        jsItem.PriceDescription = item.GetPriceDescription(ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency);

                        jsGroup.ItemsList.Add(jsItem);
                    }

                    if (jsGroup.ItemsList.Count > 0)
                    {
                        orderingInfo.Shipments_AdvList.Add(jsGroup);
                    }
                }
            }
            else
            {
                orderingInfo.Shipments_List.Clear();
                orderingInfo.Shipments_List.AddRange(m_ShipmentObjects);
                orderingInfo.Shipments_Enabled = GetBoolProp("5_ShipmentEnabled");
                orderingInfo.Shipments_MultipleShipmentsEnabled = GetBoolProp("5_MultiShipmentEnabled");
                orderingInfo.Shipments_PriceEnabled = GetBoolProp("5_ShipmentPriceEnabled");
            }

            // Covers
            orderingInfo.Covers_List.Clear();
            orderingInfo.Covers_List.AddRange(GetListProp("3_CoverStrList"));
            orderingInfo.Covers_Enabled = GetBoolProp("3_CoverEnabled");

            // Finishings
            orderingInfo.Finishing_List.Clear();
            orderingInfo.Finishing_List.AddRange(GetListProp("3_FinishingStrList"));
            orderingInfo.Finishing_Enabled = GetBoolProp("3_FinishingEnabled");

            // Advanced Finishings
            bool hasAdvFinishings = false;
            hasAdvFinishings = m_finishings != null;
            orderingInfo.General_HasAdvFinishing = hasAdvFinishings;
            orderingInfo.Finishing_AdvList.Clear();

            // Only finishings that can price themselves for this order and album type are offered.
            // Each method carries its price for the current working order and the finishing's
            // selection mode as its Type.
            if (orderingInfo.General_HasAdvFinishing)
            {
                foreach (var finishing in m_finishings)
                {
                    if (finishing.CanCalculatePrice(m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData))
                    {
                        TelbeLia.Utilities.JavaScript.DataObjects.JSAdvFinishingGroup jsGroup = new JavaScript.DataObjects.JSAdvFinishingGroup();
                        jsGroup.Name = finishing.Name;
                        jsGroup.Description = TelbeLia.FinishingLogics.FinishingFactory.GetItem(finishing).Description;
                        jsGroup.Type = (int)finishing.Selection;
                        jsGroup.Id = finishing.Guid.ToString();

                        foreach (var method in finishing.Methods)
                        {
                            TelbeLia.Utilities.JavaScript.DataObjects.JSAdvFinishingItem jsItem = new JavaScript.DataObjects.JSAdvFinishingItem();
                            jsItem.Name = method.Name;
                            jsItem.Id = method.Guid.ToString();
                            jsItem.Type = (int)finishing.Selection;
                            jsItem.Price = ToPrice(finishing.CalculateMethodPrice(m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData, method));
                            jsGroup.ItemsList.Add(jsItem);
                        }

                        if (jsGroup.ItemsList.Count > 0)
                        {
                            orderingInfo.Finishing_AdvList.Add(jsGroup);
                        }
                    }
                }
            }

            // Color Correction
            orderingInfo.ColorCorrection_List.Clear();
            orderingInfo.ColorCorrection_List.AddRange(GetListProp("3_ColorCorrectionStrList"));
            orderingInfo.ColorCorrection_Enabled = GetBoolProp("3_ColorCorrectionEnabled");

            // Titles
            orderingInfo.Titels_List.Clear();
            orderingInfo.Titels_List.AddRange(GetListProp("4_TitlesList"));
            orderingInfo.Titels_Enabled = GetBoolProp("4_TitlesEnabled");

            // Pickups
            orderingInfo.PickupPoints_Enabled = GetBoolProp("5_PickupPointEnabled");
            orderingInfo.PickupPoints_MultiPickupsEnabled = GetBoolProp("5_PickupMultiPointEnabled");
            TelbeLia.Utilities.JavaScript.DataObjects.JSDataSetTableData.ConvertDataSetToPickupData(PickupPoints, orderingInfo.PickupPoints_List);

            // Coupon
            int dicountType = int.MinValue;
            if (CouponEnabled)
            {
                if (!CouponExists)
                {
                    dicountType = 2;
                }
                else
                {
                    if (!string.IsNullOrEmpty(ActiveCoupon.Code))
                    {
                        dicountType = 3;
                    }
                    else
                    {
                        dicountType = 1;
                    }
                }
            }
            else
            {
                dicountType = 0;
            }

            orderingInfo.General_DiscountType = dicountType;
        }

        private void JS_GetOrderData(JavaScript.DataObjects.JSOrderData order)
        {
            // Copies the working order as priced by the last Refresh.
            order.CopyFrom(AlbumOrder);
        }

        /// <summary>
        /// Runs the full check, including the fields LocalConfig makes mandatory. On failure it
        /// moves the error text into the result and clears the global error; an empty text becomes
        /// unknown error.
        /// </summary>
        private void JS_CheckUserData(JavaScript.DataObjects.JSValidationData validationData)
        {
            bool valid = CheckUserData(UserData, true);

            if (!valid)
            {
                string errorString = CrossPlatform.Tracer.GetLastError();
                CrossPlatform.Tracer.SetLastError(string.Empty);
                if (string.IsNullOrEmpty(errorString))
                    errorString = "unknown error";

                validationData.IsValid = false;
                validationData.Error = errorString;
                return;
            }

            validationData.IsValid = true;
            validationData.Error = string.Empty;
        }

        /// <summary>
        /// Copies the script's user data into the shared customer record before validating, so data
        /// is stored even when it fails the check. The result holds at most one MISMATCH_ERROR,
        /// carrying the first failed field's message. The global error is cleared before and after,
        /// so only this check's message comes back.
        /// </summary>
        private List<JavaScript.DataObjects.JSErrorData> JS_SetUserData(JavaScript.DataObjects.JSUserData userData)
        {
            userData.CopyTo(UserData);

            CrossPlatform.Tracer.SetLastError(string.Empty, 0);
            CheckUserData(UserData, true);
            string errorString = CrossPlatform.Tracer.GetLastError();
            CrossPlatform.Tracer.SetLastError(string.Empty, 0);

            List<JavaScript.DataObjects.JSErrorData> retVal = new List<JavaScript.DataObjects.JSErrorData>();

            if (!string.IsNullOrEmpty(errorString))
            {
                retVal.Add(new JavaScript.DataObjects.JSErrorData(JavaScript.DataObjects.JSErrorData.ErrorType.INPUT_ERROR, JavaScript.DataObjects.JSErrorData.SubErrorType.MISMATCH_ERROR, "JSUserData", errorString));
            }

            return retVal;
        }

        private void JS_GetUserData(JavaScript.DataObjects.JSUserData userData)
        {
            userData.CopyFrom(UserData);
        }

        public DataSet PickupPoints
        {
            get
            {
                return m_pickupPoints;
            }
        }
        public int PickupPointsTablsCount
        {
            get
            {
                return m_pickupPoints.Tables.Count;
            }
        }

        /// <summary>
        /// Returns the text of one pickup cell, or an empty string with a last error when the
        /// table, row or column index is too large. A DataRow gives DBNull rather than null for an
        /// empty cell, and DBNull converts to an empty string, so missing values also come back
        /// empty.
        /// </summary>
        public string GetPickupPointValue(int table, int row, int collumn)
        {
            if (PickupPoints == null)
            {
                CrossPlatform.Tracer.SetLastError("GetRow: PicupPoints is null");
                return string.Empty;
            }

            if (PickupPoints.Tables.Count <= table)
            {
                CrossPlatform.Tracer.SetLastError("GetRow: Table " + table + " is outside of PickupPoints range");
                return string.Empty;
            }

            if (PickupPoints.Tables[table].Rows.Count <= row)
            {
                CrossPlatform.Tracer.SetLastError("GetRow: Row " + row + " is outside of PickupPoints range");
                return string.Empty;
            }

            if (PickupPoints.Tables[table].Columns.Count <= collumn)
            {
                CrossPlatform.Tracer.SetLastError("GetRow: Collumn " + collumn + " is outside of PickupPoints range");
                return string.Empty;
            }

            if (PickupPoints.Tables[table].Rows[row][collumn] == null)
                return string.Empty;

            return PickupPoints.Tables[table].Rows[row][collumn].ToString();
        }

        public TelbeLia.Objects.AlbumOrderData AlbumOrder
        {
            get
            {
                return m_albumOrder;
            }
        }

        /// <summary>
        /// Resets every user choice and rebuilds the cover, finishing, color correction and tax
        /// display lists from the album type and price data. It writes through the typed setters,
        /// so it must run after Init has created the keys. It must also run before Refresh, which
        /// indexes the object lists with the selections set here.
        /// </summary>
        public void InitProperties()
        {
            // A minimum below 1 is raised to 1 on the shared album type data itself, so every
            // later reader sees the corrected value.
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityMin < 1)
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityMin = 1;

            // 3_Copies is first set to the minimum and, further down, set to 1, so the copy count
            // starts at 1 whatever the minimum is.
            SetIntProp("3_Copies", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityMin);
            SetIntProp("3_Copies_Min", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityMin);
            SetIntProp("3_Copies_Increment", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.OrderQuantityIncrement);
            // The middle page count is recalculated from the shared album data and written to both
            // the working order and the shared order, so the two agree.
            m_albumOrder = new TelbeLia.Objects.AlbumOrderData(ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData);
            CrossPlatform.Tracer.Trace("OrderAlbumControl.InitProperties: Album has " + m_albumOrder.MiddlePageCount + " pages");
            CrossPlatform.Tracer.Trace("OrderAlbumControl.InitProperties: CommonData.Album has " + ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.MiddlePageCount + " pages");
            //Recalc middle page number as there may be inconsistencies when used Shade++ tools, etc.
            m_albumOrder.MiddlePageCount = ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.MiddlePageCount =
            TelbeLia.Objects.AlbumOrderData.CalcMiddlePagesNumber(ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData,
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
            CrossPlatform.Tracer.Trace("OrderAlbumControl.InitProperties: After recalc - Album has " + m_albumOrder.MiddlePageCount + " pages");


            SetStringProp("3_ProductName", ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name);
            SetIntProp("3_Copies", 1);
            SetIntProp("3_OrderCdCopies", 0);
            SetStringProp("3_Comments", string.Empty);

            m_printableCoverPath = string.Empty;

            // Localized caption placed in front of each named cover in the display list.
            string captionAlbum = ApplicationTexts.Global.Text(530);

            // set cover type enabled
            List<string> coverTypesList = GetListProp("3_CoverStrList");
            coverTypesList.Clear();

            m_coverObjects.Clear();
            // Cover price entries are filled from the album type's covers when the price data has
            // fewer entries than the type has covers. An editable cover first adds an entry
            // without material, which the list below shows as a custom cover. Each non-null type
            // cover then adds an entry with its color and material.
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count > AlbumPrice.Covers.Count)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCover)
                {
                    AlbumPrice.Covers.Add(new TelbeLia.Objects.AlbumCoverPriceData());
                }

                System.Collections.ArrayList covers = ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers;
                for (int i = 0; i < covers.Count; i++)
                {
                    TelbeLia.Objects.AlbumCoverData cover = (TelbeLia.Objects.AlbumCoverData)covers[i];

                    if (cover != null)
                    {
                        TelbeLia.Objects.AlbumCoverPriceData tmp = new TelbeLia.Objects.AlbumCoverPriceData();
                        tmp.Color = cover.Color;
                        tmp.Material = cover.Material;

                        AlbumPrice.Covers.Add(tmp);
                    }
                }
            }

            // Without cover entries, covers are disabled and the selection is cleared; otherwise
            // the display list is built next.
            if (AlbumPrice.Covers.Count == 0)
            {
                SetBoolProp("3_CoverEnabled", false);
                m_CurrentSelectedCover = -1;
            }
            else
            {
                SetBoolProp("3_CoverEnabled", true);

                if (m_CurrentSelectedCover >= 0 && m_CurrentSelectedCover < m_coverObjects.Count)
                    m_albumOrder.CoverMaterial = m_coverObjects[m_CurrentSelectedCover].Material;

                CrossPlatform.Tracer.Trace("Cover Logics: have " + AlbumPrice.Covers.Count + " covers");
                for (int i = 0; i < AlbumPrice.Covers.Count; i++)
                {
                    TelbeLia.Objects.AlbumCoverPriceData cover = (TelbeLia.Objects.AlbumCoverPriceData)AlbumPrice.Covers[i];

                    string display = string.Empty;

                    bool coverFileInExists = false;

                    if (cover != null)
                    {
                        CrossPlatform.Tracer.Trace("Cover Logics:" + i + " is " + cover.Material);

                        // An entry with a material is shown as caption, material and color. The
                        // entry matching the material and color already on the shared order
                        // becomes selected: m_CurrentSelectedCover is set to m_coverObjects.Count
                        // before the Add below, which is that entry's index once it is added.
                        if (!string.IsNullOrEmpty(cover.Material))
                        {
                            display = captionAlbum + ": " + cover.Material + ", " + cover.Color;
                            coverFileInExists = true;

                            if (cover.Material == ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.CoverMaterial &&
                                cover.Color == ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.CoverColor)
                            {
                                m_CurrentSelectedCover = m_coverObjects.Count;
                            }
                        }
                    }

                    // An entry without material is offered as a custom cover under text 40016 only
                    // while IsCoverValid is true; otherwise it is skipped, so the cover lists can
                    // be shorter than AlbumPrice.Covers. With entries empty, leather-black and
                    // linen-red, IsCoverValid false and a linen-red order, the list has two
                    // entries and index 1 is selected.
                    if (!coverFileInExists)
                    {
                        CrossPlatform.Tracer.Trace("Cover Logics:" + i + " is external cover = " + coverFileInExists + ", IsCoverValid = " + IsCoverValid);

                        if (IsCoverValid)
                        {
                            display = ApplicationTexts.Global.Text(40016);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    m_coverObjects.Add(cover);
                    coverTypesList.Add(display);

                }

                // When no cover matched, the first entry is selected; when every entry was
                // skipped, covers are disabled.
                if (m_coverObjects.Count > 0 && m_CurrentSelectedCover < 0)
                    m_CurrentSelectedCover = 0;

                if (m_CurrentSelectedCover < 0)
                {
                    SetBoolProp("3_CoverEnabled", false);
                }
            }

            // With covers disabled, the cover fields are blanked on both the shared and the
            // working order, so the order carries no cover.
            if (!GetBoolProp("3_CoverEnabled"))
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverName = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverColor = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverMaterial = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverTexture = string.Empty;

                m_albumOrder.CoverName = string.Empty;
                m_albumOrder.CoverMaterial = string.Empty;
                m_albumOrder.CoverColor = string.Empty;
                m_albumOrder.CoverTexture = string.Empty;
            }

            // Index 0 of the finishing lists is always a placeholder, an empty
            // AlbumFinishingPriceData labeled with text 493, followed by the price data's
            // finishing methods in order. The selection resets to that placeholder, and finishing
            // is disabled when only the placeholder is present.
            List<string> finishingTypesList = GetListProp("3_FinishingStrList");
            finishingTypesList.Clear();

            m_finishingObjects.Clear();
            finishingTypesList.Add(ApplicationTexts.Global.Text(493));
            m_finishingObjects.Add(new TelbeLia.Objects.AlbumFinishingPriceData());
            for (int i = 0; i < AlbumPrice.FinishingMethods.Count; i++)
            {
                TelbeLia.Objects.AlbumFinishingPriceData f = AlbumPrice.FinishingMethods[i];
                finishingTypesList.Add(f.Name);
                m_finishingObjects.Add(f);
            }
            m_CurrentSelectedFinishing = 0;
            if (m_finishingObjects.Count < 2)
            {
                SetBoolProp("3_FinishingEnabled", false);
            }

            // Credit payment is preselected when allowed. Through SelectedPhonePayment this also
            // sets phone payment to the opposite value and recomputes 4_RealAllowOrderUpload,
            // before the upload choice is reset from the permissions.
            SelectedCreditPayment = m_AllowCreditPayment;
            SetBoolProp("4_SelectedOrderUpload", GetBoolProp("4_AllowOrderUpload") || GetBoolProp("4_RealAllowOrderUpload"));
            
            m_paymentFile = string.Empty;

            SetBoolProp("5_UserSelectedShipment", GetBoolProp("5_ShipmentEnabled"));

            SetIntProp("5_PickupSelectedIndex", 0);

            System.Collections.ArrayList extras = ObdeVan.ObdeVan.Config.CommonData.Prices.NonPrintablePrices;

            // cshipment info init
            m_currentSelectedShipment = -1;
            // Together with the reset of the current shipment to -1 just above, this empties all
            // four parallel shipment lists at once, so they stay aligned and the user adds
            // shipments again with InitNewShipment.
            m_ShipmentQuantity.Clear();
            m_ShipmentUserData.Clear();
            m_ShipmentMethods.Clear();
            m_ShipmentMethodsGroups.Clear();

            // FtpPayUrl is a format string whose {0} is replaced by the order number, giving the
            // payment page for this order.
            string paymentSiteUrl = string.Format(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPayUrl, ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.Number);
            SetStringProp("6_PaymentSiteUrl", paymentSiteUrl);

            List<string> colorCorrectionTypesList = GetListProp("3_ColorCorrectionStrList");
            colorCorrectionTypesList.Clear();

            // Color correction list: index 0 is None, labeled with text 490. When color correction
            // is shown, each Auto or Pro non-printable price adds its type and label in the order
            // found, and a list with only None hides the option. The selection resets to None.
            m_colorCorrectionObjects.Clear();
            colorCorrectionTypesList.Add(ApplicationTexts.Global.Text(490));
            m_colorCorrectionObjects.Add(TelbeLia.Objects.ColorCorrectTypes.None);
            if (GetBoolProp("3_ColorCorrectionEnabled"))
            {
                for (int i = 0; i < extras.Count; i++)
                {
                    TelbeLia.Objects.NonPrintablePriceData p = (TelbeLia.Objects.NonPrintablePriceData)extras[i];
                    if (p.ItemType == TelbeLia.Objects.NonPrintablePriceData.NonPrintableTypes.AutoColorCorrect ||
                        p.ItemType == TelbeLia.Objects.NonPrintablePriceData.NonPrintableTypes.ProColorCorrect)
                    {
                        if (p.ItemType == TelbeLia.Objects.NonPrintablePriceData.NonPrintableTypes.AutoColorCorrect)
                        {
                            m_colorCorrectionObjects.Add(TelbeLia.Objects.ColorCorrectTypes.Auto);
                            colorCorrectionTypesList.Add(ApplicationTexts.Global.Text(491));
                        }
                        else
                        {
                            m_colorCorrectionObjects.Add(TelbeLia.Objects.ColorCorrectTypes.Pro);
                            colorCorrectionTypesList.Add(ApplicationTexts.Global.Text(492));
                        }
                    }
                }
                if (m_colorCorrectionObjects.Count < 2)
                {
                    SetBoolProp("3_ColorCorrectionEnabled", false);
                }
            }
            m_CurrentSelectedColorCorrection = 0;


            // album image path
            string albumImagePath = System.IO.Path.GetFullPath(@"DefaultAlbum.jpg");
            System.Collections.ArrayList pics = ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.PreviewPictures;
            if (pics.Count > 0)
            {
                for (int i = 0; i < pics.Count; i++)
                {
                    TelbeLia.Objects.PreviewPictureData p = (TelbeLia.Objects.PreviewPictureData)pics[i];
                    if (p.Type == TelbeLia.Objects.PreviewPictureData.PreviewPictureType.Album)
                    {
                        string album = p.PictureFullPath;
                        try
                        {
                            if (System.IO.File.Exists(album)) { albumImagePath = album; }
                        }
                        catch (Exception e)
                        {
                            string message = e.Message;
                        }
                    }
                }
            }

            // One tax name and one empty price slot are added per configured tax, and only when
            // taxes are calculated; Refresh later fills the price slots by position.
            List<string> taxNamesList = GetListProp("3_TaxesNamesList");
            List<string> taxPricesList = GetListProp("3_TaxesPriceList");

            taxNamesList.Clear();
            taxPricesList.Clear();
            m_taxObjects.Clear();
            if (GetBoolProp("3_TaxesEnabled"))
            {
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.Taxes != null)
                {
                    for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.LocalConfig.Taxes.Count; i++)
                    {
                        AlbumMaker.LocalCommonData.Tax tax = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.Taxes[i];
                        taxNamesList.Add(tax.Name);
                        taxPricesList.Add(string.Empty);

                        m_taxObjects.Add(tax);
                    }
                }
            }

            // All price strings are blanked until Refresh computes them, except the base price,
            // which is shown from the price data when prices are visible.
            SetStringProp("3_BaseAlbumPrice", string.Empty);
            SetStringProp("3_CoverPrice", string.Empty);
            SetStringProp("3_FinishingPrice", string.Empty);
            SetStringProp("3_ColorCorrectionPrice", string.Empty);
            SetStringProp("3_AlbumPrice", string.Empty);
            SetStringProp("3_OrderCdPrice", string.Empty);
            SetStringProp("3_OrderPriceBeforeDiscount", string.Empty);
            SetStringProp("3_OrderDiscountPrice", string.Empty);
            SetStringProp("3_OrderPriceBeforeTax", string.Empty);
            SetStringProp("3_OrderPriceBeforeShipment", string.Empty);
            SetStringProp("5_ShipmentPrice", string.Empty);
            SetStringProp("5_TotalPrice", string.Empty);

            if (GetBoolProp("3_PricesEnabled"))
            {
                SetStringProp("3_BaseAlbumPrice", ToPrice(AlbumPrice.BasicPrice));
            }
        }

        /// <summary>
        /// Every price string in the UI properties is formatted through the shared configuration's
        /// ToPrice.
        /// </summary>
        public string ToPrice(double value)
        {
            return ObdeVan.ObdeVan.Config.ToPrice(value);
        }

        /// <summary>
        /// Loads advanced finishings from the finishing file in the current directory and keeps
        /// those that apply to the album type. A missing file, a failed load or an empty result
        /// leaves m_finishings null and m_HasAdvFinishing false; the long trace text only logs what
        /// was loaded. Each chargeable method gets a formatted price in PriceDisplay, computed
        /// against the shared album order data, and free methods get no price here.
        /// </summary>
        private void BuildAlbumFinisingView()
        {
            CrossPlatform.Tracer.Trace("Starting PrepareForOrdering->Finishing init");
            if (m_albumPrice != null)
            {
                List<TelbeLia.FinishingLogics.Finishing> All_Finishing = null;

                string FilePath = System.IO.Path.Combine(CrossPlatform.OsUtils.CurrentDirectory, TelbeLia.FinishingLogics.FinishingEngine.FinishingFileName);
                CrossPlatform.Tracer.Trace("Finishing: File path is '" + FilePath);

                if (System.IO.File.Exists(FilePath))
                {
                    CrossPlatform.Tracer.Trace("Finishing: Loading finishings");
                    bool success = TelbeLia.FinishingLogics.FinishingEngine.Load(FilePath);
                    CrossPlatform.Tracer.Trace("Finishing: Success is " + success);

                    string tmpLog = "Finishing: Finishing list:" + "\r\n" + "=====================\r\n";
                    foreach (var finishing in TelbeLia.FinishingLogics.FinishingEngine.Finishings)
                    {
                        tmpLog += "[" + finishing.Value.Name + "]: " + finishing.Value.Guid + "\r\n";
                    }

                    tmpLog += ("=================\r\n" + "\r\n" + "Albums List" + "\r\n" + "==================");
                    foreach (var albumType in TelbeLia.FinishingLogics.FinishingEngine.AlbumTypeReferences)
                    {
                        tmpLog += ("\r\n" + "=======" + "\r\n" + "[" + albumType.Key + "]");
                        
                        foreach (var albumName in albumType.Value)
                            tmpLog += "\r\n" + albumName;
                    }
                        CrossPlatform.Tracer.Trace(tmpLog);


                    if (success)
                    {
                        All_Finishing = TelbeLia.FinishingLogics.FinishingEngine.GetFinishings(ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
                    }
                }

                if (All_Finishing != null ? All_Finishing.Count > 0 : false)
                {
                    CrossPlatform.Tracer.Trace("Finishing: Recieved " + All_Finishing.Count + " finishings for album '" + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name + "'");
                    m_finishings = All_Finishing;
                }
                else
                {
                    CrossPlatform.Tracer.Trace("Finishing: Recieved no finishings for album '" + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name + "'");
                    m_finishings = null;
                }

                if (m_finishings != null)
                {
                    m_HasAdvFinishing = true;
                    
                    string tmp = "Finishing list:\r\n";
                    for (int i = 0; i < m_finishings.Count; i++)
                    {
                        tmp += ">> " + m_finishings[i].Name + " <<\r\n";
                        for (int j = 0; j < m_finishings[i].Methods.Count; j++)
                        {
                            if (!m_finishings[i].Methods[j].FreeOfCharge)
                            {
                                m_finishings[i].Methods[j].PriceDisplay = ToPrice(m_finishings[i].CalculateMethodPrice(ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData, m_finishings[i].Methods[j]));
                            }
                            tmp += m_finishings[i].Methods[j].Name + ": " + m_finishings[i].Methods[j].PriceDisplay + "\r\n";
                        }
                    }

                    CrossPlatform.Tracer.Trace(tmp);
                }
                else
                {
                    m_HasAdvFinishing = false;
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Rebuilds the order's finishing collection from the current advanced finishing marks, or
        /// clears it when there are none; in both cases the plain finishing name is blanked.
        /// </summary>
        private void OnFinishingChanged()
        {
            if (m_finishings != null)
            {
                //Adjust values
                m_albumOrder.Finishings = TelbeLia.FinishingLogics.FinishingEx.GetFinishingCollection(m_finishings, m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
            }
            else
            {
                // clear old values
                m_albumOrder.Finishings = null;
            }

            m_albumOrder.Finishing = string.Empty;
        }

        /// <summary>
        /// Recomputes the working order and every price string from the current selections. It
        /// first picks the cover image, then rebuilds m_albumOrder from the shared order and
        /// applies cover, finishing, copies, color correction, CD, comments, shipments and pickup.
        /// Finally it runs CalculatePrice and stores the result in m_albumOrder.PriceData, which
        /// the price properties, the script handlers and CreateOrder read.
        /// </summary>
        public void Refresh()
        {
            CrossPlatform.Tracer.Trace("Cover Logics: Current cover: " + m_CurrentSelectedCover);
            if (m_CurrentSelectedCover > -1)
            {
                CrossPlatform.Tracer.Trace("Cover Logics: number of covers: " + m_coverObjects.Count);
                if (m_CurrentSelectedCover < m_coverObjects.Count)
                {

                    TelbeLia.Objects.AlbumCoverPriceData p = m_coverObjects[m_CurrentSelectedCover];
                    TelbeLia.Objects.AlbumCoverData cover = null;

                    // The selected cover price entry is matched back to the album type's cover by
                    // material and color; an entry without material, the custom cover, never
                    // matches.
                    if (p != null)
                    {
                        CrossPlatform.Tracer.Trace("Cover Logics: CoverPrice: " + p.Material);
                        if (!string.IsNullOrEmpty(p.Material))
                        {
                            for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count; i++)
                            {
                                TelbeLia.Objects.AlbumCoverData c = (TelbeLia.Objects.AlbumCoverData)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers[i];
                                if (p.Material == c.Material && p.Color == c.Color)
                                {
                                    cover = c;
                                    break;
                                }
                            }

                            CrossPlatform.Tracer.Trace("Cover Logics: Found cover = " + (cover != null));
                        }


                    }
                    if (cover != null)
                    {
                        //show cover image on form
                        string albumImagePath = string.Empty;
                        // A matched cover shows its own picture from the album folder, under the
                        // album type's name, when that file exists; a missing file or an invalid
                        // path falls back to the full path of DefaultAlbum.jpg.
                        if (!string.IsNullOrEmpty(cover.PictureFileName))
                        {
                            albumImagePath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.AlbumFolder;
                            albumImagePath = System.IO.Path.Combine(albumImagePath, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name);
                            albumImagePath = System.IO.Path.Combine(albumImagePath, cover.PictureFileName);
                            try
                            {
                                if (!System.IO.File.Exists(albumImagePath))
                                    albumImagePath = string.Empty;
                            }
                            catch (Exception) // Path is not valid
                            {
                                albumImagePath = string.Empty;
                            }
                        }
                        if (albumImagePath == string.Empty)
                        {
                            albumImagePath = @"DefaultAlbum.jpg";
                            try
                            {
                                albumImagePath = System.IO.Path.GetFullPath(albumImagePath);
                            }
                            catch
                            {
                            }
                        }
                        SetStringProp("3_CoverImagePath", albumImagePath);
                    }
                    else
                    {
                        //show cover camera image on form
                        if (string.IsNullOrEmpty(m_printableCoverPath))
                        {
                            // Without a matching cover, the sample image is used: AlbumBaseFolder,
                            // then the order number, then covers and SampleImage.jpg. The path is
                            // built once and cached. When the file is missing, the default image
                            // name is used without a full path.
                            m_printableCoverPath = System.IO.Path.Combine(ObdeVan.ObdeVan.Config.CommonData.ConfigData.AlbumBaseFolder, ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.Number);
                            m_printableCoverPath =
                                System.IO.Path.Combine(m_printableCoverPath, "covers");
                            m_printableCoverPath = System.IO.Path.Combine(
                                m_printableCoverPath, "SampleImage.jpg");
                        }

                        if (System.IO.File.Exists(m_printableCoverPath))
                        {
                            SetStringProp("3_CoverImagePath", m_printableCoverPath);
                        }
                        else
                        {
                            SetStringProp("3_CoverImagePath", @"DefaultAlbum.jpg");
                        }                        
                    }
                }
            }
            
            // Starting from a fresh copy of the shared order on each Refresh means a choice that
            // was undone does not linger from the previous working order.
            m_albumOrder = new TelbeLia.Objects.AlbumOrderData(ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData);

            /*
             * Apply the selected values to the order settings 
             */
            if (m_CurrentSelectedCover > -1)
            {
                m_albumOrder.CoverColor = m_coverObjects[m_CurrentSelectedCover].Color;
                m_albumOrder.CoverMaterial = m_coverObjects[m_CurrentSelectedCover].Material;
            }
            if (m_CurrentSelectedFinishing > -1)
            {
                m_albumOrder.Finishing = m_finishingObjects[m_CurrentSelectedFinishing].Name;
            }
            // Copies come from 3_Copies. CD copies count only when the CD option is both shown and
            // chosen; otherwise CDOutput stays 0.
            m_albumOrder.OrderData.Copies = GetIntProp("3_Copies");

            if (m_CurrentSelectedColorCorrection > -1)
            {
                m_albumOrder.OrderData.RequestColorCorrect = m_colorCorrectionObjects[m_CurrentSelectedColorCorrection];
            }

            m_albumOrder.OrderData.CDOutput = 0;
            if (GetBoolProp("3_OrderCdEnabled"))
            {
                if(GetBoolProp("3_OrderCd"))
                {
                    m_albumOrder.OrderData.CDOutput = GetIntProp("3_OrderCdCopies");
                }
            }

            m_albumOrder.OrderData.Comment = GetStringProp("3_Comments");

            List<TelbeLia.Objects.AlbumShippedCustomer> tmpShipments = new List<TelbeLia.Objects.AlbumShippedCustomer>();

            // With shipment chosen, one shipped-customer entry is built per shipment, with either
            // an advanced shipment made from group, item and quantity or the plain method name,
            // plus that shipment's address and copy count. These entries only feed the price
            // calculation; CreateOrder builds the stored ones.
            if (GetBoolProp("5_UserSelectedShipment"))
            {
                m_albumOrder.Shipment = true;

                for (int i = 0; i < m_ShipmentMethods.Count; i++)
                {              
                    TelbeLia.Objects.AlbumShippedCustomer ship = new TelbeLia.Objects.AlbumShippedCustomer();

                    // Zero-quantity shipments are skipped here, so they add nothing to the
                    // shipment price.
                    if (m_ShipmentQuantity[i] == 0)
                    {
                        continue;
                    }

                    if (HasAdvShipments)
                    {
                        ship.Shipment = TelbeLia.Shipment.ShipmentEx.CreateShipment(m_AdvShipments[m_ShipmentMethodsGroups[i]], 
                                                                                  m_AdvShipments[m_ShipmentMethodsGroups[i]].Items[m_ShipmentMethods[i]], 
                                                                                  (ushort)m_ShipmentQuantity[i]);
                    }
                    else
                    {
                        ship.ShipMethod = m_ShipmentObjects[m_ShipmentMethods[i]].Method;
                    }
                    
                    ship.Copy(m_ShipmentUserData[i]);
                    ship.Copies = m_ShipmentQuantity[i];
                    tmpShipments.Add(ship);
                }
            }

            // Pickup points are rebuilt on every call. A pickup point is attached, and Pickup set,
            // only when shipment is not chosen, multiple pickup points are enabled and both table
            // and row are in range. Its items are the table's column names with that row's values,
            // and it covers the full copy count.
            m_albumOrder.PickupPoints.Clear();
            if (!GetBoolProp("5_UserSelectedShipment"))
            {
                m_albumOrder.Pickup = false;
                int selectedTable = GetIntProp("5_PickupSelectedTable");
                if (selectedTable >= 0 && 
                    selectedTable < m_pickupPoints.Tables.Count)
                {
                    if (GetBoolProp("5_PickupMultiPointEnabled"))
                    {
                        int selectedRow = GetIntProp("5_PickupSelectedIndex");
                        if (selectedRow >= 0 &&
                            selectedRow < m_pickupPoints.Tables[selectedTable].Rows.Count)
                        {
                            m_albumOrder.Pickup = true;
                            TelbeLia.Objects.SelfPickupPointData pickupPoint = new TelbeLia.Objects.SelfPickupPointData();
                            pickupPoint.Copies = GetIntProp("3_Copies");
                            for (int i = 0; i < m_pickupPoints.Tables[selectedTable].Columns.Count; i++)
                            {
                                pickupPoint.Items.Add(new TelbeLia.Objects.SelfPickupPointData.SelfPickupPointDataItem(m_pickupPoints.Tables[selectedTable].Columns[i].ColumnName, m_pickupPoints.Tables[selectedTable].Rows[selectedRow][i].ToString()));
                            }
                            m_albumOrder.PickupPoints.Add(pickupPoint);
                        }
                    }
                }
            }

            CrossPlatform.Tracer.Trace("CalculatePrice: Starting");

            // Prices the whole order from LocalConfig, the working order, the shipments above, the
            // number of images in use, the album type, the price file, the active coupon and the
            // advanced finishings.
            TelbeLia.Objects.OrderPriceData orderData = TelbeLia.Objects.OrderPriceData.CalculatePrice(ObdeVan.ObdeVan.Config.CommonData.LocalConfig,
                                                                                    m_albumOrder,
                                                                                    tmpShipments,
                                                                                    ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImagesList.Count,
                                                                                    ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData,
                                                                                    ObdeVan.ObdeVan.Config.CommonData.Prices,
                                                                                    ActiveCoupon,
                                                                                    m_finishings);

            SetStringProp("3_BaseAlbumPrice", ToPrice(orderData.AlbumBlockPrice));
            SetStringProp("3_CoverPrice", ToPrice(orderData.CoverPrice));
            SetStringProp("3_FinishingPrice", ToPrice(orderData.FinishingPrice));
            SetStringProp("3_ColorCorrectionPrice", ToPrice(orderData.ColorCorrectionPrice));
            SetStringProp("3_AlbumPrice", ToPrice(orderData.AlbumPrice));
            SetStringProp("3_OrderCdPrice", ToPrice(orderData.CdPrice));
            SetStringProp("3_OrderPriceBeforeDiscount", ToPrice(orderData.OrderPriceBeforeDiscount));
            SetStringProp("3_OrderDiscountPrice", ToPrice(orderData.Discount));
            
            // Tax amounts are written by position into the list shown next to the tax names, and
            // slots beyond the calculated taxes keep their previous text. The before-tax string is
            // set only when taxes are shown.
            if (GetBoolProp("3_TaxesEnabled"))
            {
                SetStringProp("3_OrderPriceBeforeTax", ToPrice(orderData.OrderPrice));
                List<string> taxesPrices = GetListProp("3_TaxesPriceList");
                for (int i = 0; i < taxesPrices.Count; i++)
                {
                    if (i < orderData.Taxes.Count)
                    {
                        taxesPrices[i] = ToPrice(orderData.Taxes[i].Price);
                    }
                }
            }
            
            SetStringProp("3_OrderPriceBeforeShipment", ToPrice(orderData.OrderPriceIncludingTaxes));
            SetStringProp("5_ShipmentPrice", ToPrice(orderData.ShipmentPrice));
            SetStringProp("5_TotalPrice", ToPrice(orderData.TotalPrice));

            // Stored last, so the working order carries the prices just shown.
            m_albumOrder.PriceData = orderData;
        }

        /// <summary>
        /// Reads contact details from User.ini in the current directory into the shared customer
        /// record. Any failure, including a missing file, becomes a last error, which Init then
        /// downgrades to code 0.
        /// </summary>
        public void ReadContact()
        {
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader("User.ini");
                TelbeLia.Files.ContactDetailsFile.ReadContactData(reader, UserData, true);
                CrossPlatform.Tracer.Trace("ContactData: After Read Contact Data: " + UserData.FirstName + ", " + UserData.LastName);
                reader.Close();
            }
            catch (Exception e)
            {
                CrossPlatform.Tracer.SetLastError("ReadContact: " + e.ToString());
            }
        }

        /// <summary>
        /// Saves the shared customer record to User.ini. A false result from WriteContactData is
        /// turned into an exception so that it is reported the same way as an I/O failure.
        /// </summary>
        public void WriteContact()
        {
            try
            {
                CrossPlatform.Tracer.Trace("ContactData: Writing contact data: " + UserData.FirstName + ", " + UserData.LastName);
                if (!TelbeLia.Files.ContactDetailsFile.WriteContactData("User.ini", UserData, true))
                    throw (new Exception("Error in WriteContactData"));
            }
            catch (Exception e)
            {
                CrossPlatform.Tracer.SetLastError("WriteContact: " + e.ToString());
            }
        }
        #endregion General Functions

        #region Properties functions
        
        /// <summary>
        /// Every typed getter and setter goes through this check, so an unknown key sets a last
        /// error and the call returns a fallback instead of throwing KeyNotFoundException.
        /// </summary>
        public bool CheckPropIndex(string name)
        {
            if (!UIProperties.ContainsKey(name))
            {
                CrossPlatform.Tracer.SetLastError("Property " + name + " does not exists in UIProperties");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The new value must match the type of the stored value, so a key created as int only
        /// takes ints; a mismatch is reported and the stored value is left unchanged.
        /// </summary>
        public void SetIntProp(string name, int value)
        {
            if (!CheckPropIndex(name))
                return;

            if (!(UIProperties[name] is int))
            {
                CrossPlatform.Tracer.SetLastError("SetIntProp(" + name + "): value is not int");
                return;
            }

            UIProperties[name] = value;
        }

        public void SetBoolProp(string name, bool value)
        {
            if (!CheckPropIndex(name))
                return;

            if (!(UIProperties[name] is bool))
            {
                CrossPlatform.Tracer.SetLastError("SetBoolProp(" + name + "): value is not bool");
                return;
            }

            UIProperties[name] = value;
        }

        /// <summary>
        /// A key whose stored value is null would fail this type check, because null is never a
        /// string, so string keys must always hold a non-null value.
        /// </summary>
        public void SetStringProp(string name, string value)
        {
            if (!CheckPropIndex(name))
                return;

            if (!(UIProperties[name] is string))
            {
                CrossPlatform.Tracer.SetLastError("SetStringProp(" + name + "): value is not string");
                return;
            }

            UIProperties[name] = value;
        }

        /// <summary>
        /// A missing key returns -1; a key holding another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int GetIntProp(string name)
        {
            if (!CheckPropIndex(name))
                return -1;

            return (int)UIProperties[name];
        }

        public string GetStringProp(string name)
        {
            if (!CheckPropIndex(name))
                return string.Empty;

            return (string)UIProperties[name];
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made through the result change
        /// the property; a missing key returns null.
        /// </summary>
        public List<string> GetListProp(string name)
        {
            if (!CheckPropIndex(name))
                return null;

            return (List<string>)UIProperties[name];
        }

        public bool GetBoolProp(string name)
        {
            if (!CheckPropIndex(name))
                return false;

            return (bool)UIProperties[name];
        }

        /// <summary>
        /// True when the display list exists and the index lies inside it; the index setters use it
        /// so that a selection can never point past its display list.
        /// </summary>
        private bool CheckListIndex(string name, int index)
        {
            List<string> prop = GetListProp(name);
            if (prop == null)
                return false;

            if (index < 0 || index >= prop.Count)
            {
                CrossPlatform.Tracer.SetLastError("List " + name + " - index " + index + " is out of range");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for an impossible date, such
        /// as month 13 or 30 February, and the birth date then stays unchanged.
        /// </summary>
        public void SetUserBirthDate(int year, int month, int day)
        {
            UserData.BirthDate = new DateTime(year, month, day);
        }

        /// <summary>
        /// With JavaScript payment that does not collect contact details, user data is not checked.
        /// Otherwise the full check runs, including the mandatory fields from LocalConfig, and its
        /// reason is left in the last error.
        /// </summary>
        public bool CanAdvanceToStep_5
        {
            get
            {
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay && 
                    !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPayContactDetails)
                {
                    
                    // We don't require validation so since this point must be valid
                    return true;
                }
                else if (!CheckUserData(UserData, true))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Step 5 must pass first. With JavaScript payment that does not handle shipment or pickup,
        /// nothing else is checked. Otherwise shipment needs at least one shipment, valid mandatory
        /// fields for the current shipment and every copy assigned: with 5 copies, quantities 3 and
        /// 2 pass, 3 and 1 fail as not all selected, and 4 and 2 fail as too many. Without
        /// shipment, a pickup point is checked only when multiple pickup points are enabled.
        /// </summary>
        public bool CanAdvanceToStep_6
        {
            get
            {
                if (!CanAdvanceToStep_5)
                {
                    return false;
                }
                else if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay && 
                    !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPayShipment_Pickup)
                {
                    return true;
                }
                else
                {
                    if (GetBoolProp("5_UserSelectedShipment"))
                    {
                        if (ShipmentCount == 0)
                        {
                            CrossPlatform.Tracer.SetLastError("There must be at least one shipment initilized");
                            return false;
                        }

                        if (!CheckUserData(CurrentShipmentUserData, false) )
                        {
                            return false;
                        }

                        if (ShipmentRemainingQuantity > 0)
                        {
                            CrossPlatform.Tracer.SetLastError("Not all copies where selected to be shipped");
                            return false;
                        }

                        if (ShipmentRemainingQuantity < 0)
                        {
                            CrossPlatform.Tracer.SetLastError("Selected for shipment more copies than available");
                            return false;
                        }
                    }
                    else
                    {
                        if (GetBoolProp("5_PickupMultiPointEnabled"))
                        {
                            if (GetIntProp("5_PickupSelectedIndex") < 0)
                            {
                                CrossPlatform.Tracer.SetLastError("Pickup point is not selected", 0);
                                return false;
                            }

                            int selectedTable = GetIntProp("5_PickupSelectedTable");

                            if (selectedTable >= m_pickupPoints.Tables.Count || selectedTable < 0)
                            {
                                CrossPlatform.Tracer.SetLastError("Table " + selectedTable + " is out of range", 0);
                                return false;
                            }

                            if (GetIntProp("5_PickupSelectedIndex") >= m_pickupPoints.Tables[selectedTable].Rows.Count ||
                                GetIntProp("5_PickupSelectedIndex") < 0)
                            {
                                CrossPlatform.Tracer.SetLastError("Pickup index " + GetIntProp("5_PickupSelectedIndex") + " is out of range", 0);
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Validate email address
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        private static bool IsEmail(string email)
        {
            // Surrounding whitespace is trimmed before matching, so leading and trailing spaces
            // are accepted; the value must not be null, because Trim is called before the empty
            // test. Matching ignores case.
            string tmpemail = email.Trim();
            email = tmpemail;
            return !string.IsNullOrEmpty(tmpemail) && System.Text.RegularExpressions.Regex.IsMatch(email, m_matchEmailPattern,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
 
        /// <summary>
        /// Validates the user data against existing data
        /// </summary>
        /// <param name="userData"></param>
        /// <param name="checkGlobalFlags">If sett all fields are checked, o.w. only mandatory</param>
        /// <returns>Successfull validation</returns>
        private bool CheckUserData(TelbeLia.Objects.AlbumMakerEndCustomerData UserData, bool checkGlobalFlags)
        {
            // Checks fields in a fixed order and stops at the first failure, recording the
            // localized prefix plus that field's message with code 0. First name, last name,
            // phone, a valid email, street and city are always required. With checkGlobalFlags
            // true, country, state, zip code and cellular are also required when their 4_Mandatory
            // flags are set. The parameter hides the UserData property, so the record passed in is
            // the one checked.
            string validationError = ObdeVan.ObdeVan.GetLangText(13071);
            string message;

            // -- Manadtory Checkings -- //

            if (string.IsNullOrEmpty(UserData.FirstName))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 35);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }
            if (string.IsNullOrEmpty(UserData.LastName))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 40);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }
            if (string.IsNullOrEmpty(UserData.Phone))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 51);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }

            // Validate Email using regex
            if (!IsEmail(UserData.Email))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 58);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }

            if (string.IsNullOrEmpty(UserData.Street))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 59);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }
            if (string.IsNullOrEmpty(UserData.City))
            {
                message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 54);
                CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                return false;
            }
            
            // Shipment addresses are checked with false, so only the fixed mandatory fields above
            // apply to them.
            if (!checkGlobalFlags)
                return true;
            
            // -- By Checkbox/Dropdown Checkings - if user ini is set
            
            if (GetBoolProp("4_MandatoryCountry"))
            {
                if (string.IsNullOrEmpty(UserData.Country))
                {
                    message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 33);
                    CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                    return false;
                }
            }
            if (GetBoolProp("4_MandatoryState"))
            {
                if (string.IsNullOrEmpty(UserData.State))
                {
                    message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 42);
                    CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                    return false;
                }
            }
            if (GetBoolProp("4_MandatoryZipCode"))
            {
                if (string.IsNullOrEmpty(UserData.ZipCode))
                {
                    message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 47);
                    CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                    return false;
                }
            }
            if (GetBoolProp("4_MandatoryPhone2"))
            {
                if (string.IsNullOrEmpty(UserData.Cellular))
                {
                    message = ObdeVan.ObdeVan.GetUIText("AlbumMaker.Dialogs.SubmitDlg", 53);
                    CrossPlatform.Tracer.SetLastError(validationError + " " + message, 0);
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Accepts only an index inside 3_FinishingStrList; any other value sets a last error and
        /// keeps the old selection. Refresh copies the chosen entry's name into the order.
        /// </summary>
        public int CurrentSelectedFinishing
        {
            get
            {
                return m_CurrentSelectedFinishing;
            }
            set
            {
                if (!CheckListIndex("3_FinishingStrList", value))
                    return;

                m_CurrentSelectedFinishing = value;
            }
        }

        /// <summary>
        /// The getter falls back to the order's own finishing name when nothing is selected. The
        /// setter looks the name up among the finishing entries and, when it is missing, appends a
        /// new entry and display text with that name; with three entries, an unknown name becomes
        /// index 3. Either way the name is selected and written to the working order.
        /// </summary>
        public string CurrentSelectedFinishingString
        {
            get
            {
                if (m_CurrentSelectedFinishing > -1)
                {
                    return m_finishingObjects[m_CurrentSelectedFinishing].Name;
                }
                else
                {
                    return m_albumOrder.Finishing;
                }
            }
            set
            {
                // Try to find a Preset Finishing By its name
                int tmpIndex = -1;
                for (int i = 0; i < m_finishingObjects.Count; i++)
                {
                    if (m_finishingObjects[i].Name == value)
                    {
                        tmpIndex = i;
                        break;
                    }
                }

                // If unable to find, set as own finishing
                if (tmpIndex == -1)
                {
                    TelbeLia.Objects.AlbumFinishingPriceData tmpFinishing = new TelbeLia.Objects.AlbumFinishingPriceData();
                    tmpFinishing.Name = value;
                    m_finishingObjects.Add(tmpFinishing);
                    GetListProp("3_FinishingStrList").Add(tmpFinishing.Name);
                    tmpIndex = m_finishingObjects.Count - 1;

                }

                m_CurrentSelectedFinishing = tmpIndex;
                m_albumOrder.Finishing = m_finishingObjects[m_CurrentSelectedFinishing].Name;
            }
        }

        /// <summary>
        /// Accepts only an index inside 3_ColorCorrectionStrList, the same rule the finishing index
        /// follows.
        /// </summary>
        public int CurrentSelectedColorCorrection
        {
            get
            {
                return m_CurrentSelectedColorCorrection;
            }
            set
            {
                if (!CheckListIndex("3_ColorCorrectionStrList", value))
                    return;

                m_CurrentSelectedColorCorrection = value;
            }
        }

        /// <summary>
        /// Converts the selected color correction to and from its integer form through EnumEx,
        /// delegating to CurrentSelectedColorCorrectionType.
        /// </summary>
        public int CurrentSelectedColorCorrectionTypeInt
        {
            get
            {
                return EnumEx.EnumToInt(CurrentSelectedColorCorrectionType);
            }
            set
            {
                CurrentSelectedColorCorrectionType = EnumEx.IntToEnum<TelbeLia.Objects.ColorCorrectTypes>(value);
            }
        }

        /// <summary>
        /// The getter returns the selected list entry, or the order's requested type when nothing
        /// is selected. The setter selects the first entry equal to the value, appending the value
        /// and its enum name as a new display entry when absent, and also writes the value to the
        /// working order.
        /// </summary>
        public TelbeLia.Objects.ColorCorrectTypes CurrentSelectedColorCorrectionType
        {
            get
            {
                if (m_CurrentSelectedColorCorrection > -1)
                {
                    return m_colorCorrectionObjects[m_CurrentSelectedColorCorrection];
                }
                else
                {
                    return m_albumOrder.OrderData.RequestColorCorrect;
                }
            }
            set
            {
                // Try to find a Preset Color Correction
                int tmpIndex = m_colorCorrectionObjects.IndexOf(value);

                // If unable to find, set as user color correction
                if (tmpIndex == -1)
                {
                    m_colorCorrectionObjects.Add(value);
                    GetListProp("3_ColorCorrectionStrList").Add(value.ToString());
                    tmpIndex = m_colorCorrectionObjects.Count - 1;
                }

                m_CurrentSelectedColorCorrection = tmpIndex;

                AlbumOrder.OrderData.RequestColorCorrect = value;
            }
        }

        /// <summary>
        /// Exposes the working order's payment state as an integer through EnumEx.
        /// </summary>
        public int PaymentStatus
        {
            get
            {
                return EnumEx.EnumToInt(m_albumOrder.WasPaid);
            }
            set
            {
                m_albumOrder.WasPaid = EnumEx.IntToEnum<TelbeLia.Objects.PaymentStatusTypes>(value);
            }
        }
        public bool IsCoverValid
        {
            get
            {
                return m_IsCoverValid;
            }
            set
            {
                m_IsCoverValid = value;
            }
        }

        /// <summary>
        /// Same as setting IsCoverValid, plus a trace line; InitProperties reads the value when
        /// deciding whether to list a custom cover, so a change takes effect at the next
        /// InitProperties.
        /// </summary>
        public void SetIsCoverValid(bool value)
        {
            CrossPlatform.Tracer.Trace("Cover Logics: SetValue = " + value);
            m_IsCoverValid = value;
        }

        /// <summary>
        /// Accepts only an index inside 3_CoverStrList and then reloads the advanced finishings
        /// with BuildAlbumFinisingView; the new cover reaches the order and the prices at the next
        /// Refresh.
        /// </summary>
        public int CurrentSelectedCover
        {
            get
            {
                return m_CurrentSelectedCover;
            }
            set
            {
                if (!CheckListIndex("3_CoverStrList", value))
                    return;

                m_CurrentSelectedCover = value;
                BuildAlbumFinisingView();
            }
        }

        /// <summary>
        /// Each change recomputes 4_RealAllowOrderUpload through ShouldShowStep4Upload on the
        /// control held in ObdeVan.ObdeVan.Config.OrderAlbumCtrl, which can also switch
        /// 4_SelectedOrderUpload off.
        /// </summary>
        public bool SelectedPhonePayment
        {
            get
            {
                return m_SelectedPhonePayment;
            }
            set
            {
                m_SelectedPhonePayment = value;
                ObdeVan.ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_RealAllowOrderUpload", ShouldShowStep4Upload());

            }
        }
        /// <summary>
        /// Defined as the opposite of phone payment. Setting it goes through the
        /// SelectedPhonePayment setter, so the upload flag is recomputed there and once more here.
        /// </summary>
        public bool SelectedCreditPayment
        {
            get
            {
                return !SelectedPhonePayment;
            }
            set
            {
                SelectedPhonePayment = !value;
                ObdeVan.ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_RealAllowOrderUpload", ShouldShowStep4Upload());
            }
        }

        public bool AllowPhonePayment
        {
            get
            {
                return m_AllowPhonePayment;
            }
        }

        public bool AllowUploadOnPhonePayment
        {
            get
            {
                return m_AllowUploadOnPhonePayment;
            }
        }
        public bool AllowCreditPayment
        {
            get
            {
                return m_AllowCreditPayment;
            }
        }
        public bool AllowOrderOnCreditFailure
        {
            get
            {
                return m_AllowOrderOnCreditFailure;
            }
        }

        /// <summary>
        /// Before leaving a shipment that is being edited, its mandatory address fields must pass,
        /// unless JavaScript payment collects no contact details; a failure keeps the current
        /// shipment. The new index must then lie inside m_ShipmentUserData, otherwise a last error
        /// is set and nothing changes.
        /// </summary>
        public int CurrentSelectedShipment
        {
            get
            {
                return m_currentSelectedShipment;
            }
            set
            {
                // Verify that user can move from current data :
                if (m_currentSelectedShipment != -1)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay &&
                        !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPayContactDetails)
                    {
                        // We don't require validation so keep going
                    }
                    else
                    {
                        if (!CheckUserData(CurrentShipmentUserData, false))
                        {
                            return;
                        }
                    }
                } 

                if (value < 0 || value >= m_ShipmentUserData.Count)
                {
                    CrossPlatform.Tracer.SetLastError("Selected shipment " + value + ": index is out of range");
                    return;                    
                }

                m_currentSelectedShipment = value;
            }
        }

        /// <summary>
        /// Group of the current shipment's advanced method. Without advanced shipments every group
        /// is 0, so the getter returns 0 and the setter does nothing. The setter checks both the
        /// group value and that a current shipment exists.
        /// </summary>
        public int CurrentSelectedShipmentMethodGroup
        {
            get
            {
                if (HasAdvShipments)
                {
                    return m_ShipmentMethodsGroups[m_currentSelectedShipment];
                }

                return 0;
            }

            set
            {
                if (HasAdvShipments)
                {
                    if (value < 0 || value >= m_AdvShipments.Count)
                    {
                        CrossPlatform.Tracer.SetLastError("CurrentSelectedShipmentMethodGroup: value " + value + " is out of range of AdvShipments");
                        return;
                    }
                    if (m_currentSelectedShipment < 0 || m_currentSelectedShipment >= m_ShipmentMethodsGroups.Count)
                    {
                        CrossPlatform.Tracer.SetLastError("CurrentSelectedShipmentMethodGroup: m_currentSelectedShipment " + value + " is out of range of m_ShipmentMethodsGroups");
                        return;
                    }

                    m_ShipmentMethodsGroups[m_currentSelectedShipment] = value;
                }
            }
        }

        /// <summary>
        /// The getter returns 0 with a last error when no valid shipment is current. The setter
        /// bounds the method by the current group's items with advanced shipments, or by the plain
        /// shipment prices otherwise.
        /// </summary>
        public int CurrentSelectedShipmentMethod
        {
            get
            {
                if (!CheckShipmentIndex(m_currentSelectedShipment))
                    return 0;

                return m_ShipmentMethods[m_currentSelectedShipment];
            }
            set
            {
                if (HasAdvShipments)
                {
                    if (value < 0 || value >= m_AdvShipments[m_ShipmentMethodsGroups[m_currentSelectedShipment]].Items.Count)
                    {
                        CrossPlatform.Tracer.SetLastError("CurrentSelectedShipmentMethod: value " + value + " is out of range for group " + m_ShipmentMethodsGroups[m_currentSelectedShipment]);
                        return;
                    }
                }
                else
                {
                    if (value < 0 || value >= m_ShipmentObjects.Count)
                    {
                        CrossPlatform.Tracer.SetLastError("CurrentSelectedShipmentMethod: value " + value + " is out of range");
                        return;
                    }
                }

                m_ShipmentMethods[m_currentSelectedShipment] = value;
            }
        }

        /// <summary>
        /// Counts shipments by the method list, which has the same length as the other three
        /// parallel lists.
        /// </summary>
        public int ShipmentCount
        {
            get
            {
                return m_ShipmentMethods.Count;
            }
        }

        public TelbeLia.Objects.AlbumMakerEndCustomerData CurrentShipmentUserData
        {
            get
            {
                return m_ShipmentUserData[m_currentSelectedShipment];
            }
        }

        /// <summary>
        /// Plain shipment price of the current shipment's method; it is meaningful only without
        /// advanced shipments, where m_ShipmentMethods indexes m_ShipmentObjects.
        /// </summary>
        public TelbeLia.Objects.ShipmentPriceData CurrentShipmentData
        {
            get
            {
                return m_ShipmentObjects[m_ShipmentMethods[m_currentSelectedShipment]];
            }
        }

        /// <summary>
        /// Tests the current shipment index against the method list; since the four shipment lists
        /// share one length, this single test covers indexing any of them.
        /// </summary>
        private bool CheckShipmentIndex(int index)
        {
            if (m_currentSelectedShipment < 0 || m_currentSelectedShipment >= m_ShipmentMethods.Count)
            {
                CrossPlatform.Tracer.SetLastError("Current Shipment: index " + index + " is out of range. there are " + m_ShipmentMethods.Count + " shipments");
                return false;
            }

            return true;
        }

        public int CurrentShipmentQuantity
        {
            get
            {
                if (!CheckShipmentIndex(m_currentSelectedShipment))
                    return 0;

                return m_ShipmentQuantity[m_currentSelectedShipment];
            }
            set
            {
                if (!CheckShipmentIndex(m_currentSelectedShipment))
                    return;

                m_ShipmentQuantity[m_currentSelectedShipment] = value;
            }
        }

        public int ShipmentSelectedQuantities
        {
            get
            {
                int retval = 0;
                for (int i = 0; i < m_ShipmentQuantity.Count; i++)
                    retval += m_ShipmentQuantity[i];

                return retval;
            }
        }

        /// <summary>
        /// Copies not yet assigned to a shipment: 3_Copies minus the sum of all shipment
        /// quantities. With 5 copies and quantities 3 and 1 it is 1; a negative value means more
        /// copies were assigned than ordered.
        /// </summary>
        public int ShipmentRemainingQuantity
        {
            get
            {
                return GetIntProp("3_Copies") - ShipmentSelectedQuantities;
            }
        }

        /// <summary>
        /// Decides whether a new shipment may be started. JavaScript payment without contact
        /// details allows it outright; otherwise a shipment being edited must have valid mandatory
        /// fields. Then, unless JavaScript payment skips shipment handling, the first shipment is
        /// always allowed and later ones need at least one unassigned copy. The numbered traces
        /// record which branch decided.
        /// </summary>
        public bool CanInitNewShipment
        {
            get
            {
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay && 
                    !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPayContactDetails)
                {
                    // We don't require validation so keep going
                    CrossPlatform.Tracer.Trace("CanInitNewShipment: 1");
                    return true;
                }
                else if (m_currentSelectedShipment != -1 && !CheckUserData(CurrentShipmentUserData, false))
                {
                    // Current user data is not valid
                    CrossPlatform.Tracer.Trace("CanInitNewShipment: 2");
                    return false;
                }

                // Check if user set a different address
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay && 
                    !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPayShipment_Pickup)
                {
                    CrossPlatform.Tracer.Trace("CanInitNewShipment: 3");
                    // Don't care about address
                }
                else
                {
                    CrossPlatform.Tracer.Trace("CanInitNewShipment: 4");
                    // User must set a different address
                    if (m_currentSelectedShipment == -1)
                    {
                        // This is the first address so ok
                        CrossPlatform.Tracer.Trace("CanInitNewShipment: 5");
                        return true;
                    }

                    // Check that there are left orders for shipment
                    if (ShipmentRemainingQuantity < 1)
                    {
                        CrossPlatform.Tracer.Trace("CanInitNewShipment: 6");
                        return false;
                    }
                }

                CrossPlatform.Tracer.Trace("CanInitNewShipment: 7");

                return true;
            }
        }

        /// <summary>
        /// Adds a shipment and makes it current, which needs shipment enabled and at least one
        /// unassigned copy. The first shipment copies the main customer's details; later ones need
        /// valid mandatory fields on the current shipment and multiple shipments enabled, and start
        /// with an empty address. The new entry takes method 0, group 0 and every remaining copy:
        /// with 5 copies and 3 assigned, it gets 2.
        /// </summary>
        public bool InitNewShipment()
        {
            if (!GetBoolProp("5_ShipmentEnabled"))
            {
                CrossPlatform.Tracer.SetLastError("Shipment is disabled in this version");
                return false;
            }

            if (ShipmentRemainingQuantity < 1)
            {
                CrossPlatform.Tracer.SetLastError("No orders remain for shipment");
                return false;
            }

            TelbeLia.Objects.AlbumMakerEndCustomerData newUserData = new TelbeLia.Objects.AlbumMakerEndCustomerData();

            // Set user data
            if (m_ShipmentUserData.Count == 0)
            {
                newUserData.Copy(UserData);
            }
            else
            {
                if (!CheckUserData(CurrentShipmentUserData, false)) // Only checks manadtory fields
                {
                    return false;
                }

                if (!GetBoolProp("5_MultiShipmentEnabled"))
                {
                    CrossPlatform.Tracer.SetLastError("Multiple shipments is disabled in this version");
                    return false;
                }

            }

            m_ShipmentMethods.Add(0);
            m_ShipmentMethodsGroups.Add(0);
            m_ShipmentQuantity.Add(ShipmentRemainingQuantity);
            m_ShipmentUserData.Add(newUserData);

            m_currentSelectedShipment = m_ShipmentMethods.Count - 1;

            return true;
        }


        /// <summary>
        /// Upload is offered when the raw upload permission is set, except when phone payment is
        /// chosen and upload on phone payment is not allowed. In that case it also switches
        /// 4_SelectedOrderUpload off, so that no upload stays chosen. It reads and writes the
        /// control held in ObdeVan.ObdeVan.Config.OrderAlbumCtrl.
        /// </summary>
        public bool ShouldShowStep4Upload()
        {
            bool result = false;
            if (ObdeVan.ObdeVan.Config.OrderAlbumCtrl.GetBoolProp("4_AllowOrderUpload"))
            {
                result = true;
                if (!ObdeVan.ObdeVan.Config.OrderAlbumCtrl.AllowUploadOnPhonePayment)
                {
                    if (ObdeVan.ObdeVan.Config.OrderAlbumCtrl.SelectedPhonePayment)
                    {
                        if(ObdeVan.ObdeVan.Config.OrderAlbumCtrl.GetBoolProp("4_SelectedOrderUpload"))
                            ObdeVan.ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_SelectedOrderUpload", false);
                        result = false;
                    }
                }
            }

            return result;
            
        }
        /// <summary>
        /// Removes the current shipment from all four parallel lists and selects the one before it,
        /// clamped to the remaining range, or -1 when none is left. With three shipments, deleting
        /// 0 selects 0 and deleting 2 selects 1; deleting the only shipment gives -1.
        /// </summary>
        public bool DeleteCurrentShipment()
        {
            if (m_currentSelectedShipment >= 0 && m_currentSelectedShipment <= m_ShipmentMethods.Count - 1)
            {
                m_ShipmentMethods.RemoveAt(m_currentSelectedShipment);
                m_ShipmentQuantity.RemoveAt(m_currentSelectedShipment);
                m_ShipmentUserData.RemoveAt(m_currentSelectedShipment);
                m_ShipmentMethodsGroups.RemoveAt(m_currentSelectedShipment);
                m_currentSelectedShipment =  m_ShipmentMethods.Count > 0 ?  Math.Min(Math.Max(0, m_currentSelectedShipment - 1), m_ShipmentMethods.Count - 1) : -1;

            }
            else
            {
                CrossPlatform.Tracer.SetLastError("There is no current shipment for delete (" + m_currentSelectedShipment + " and count is " + m_ShipmentMethods.Count);
                return false;
            }

            return true;
        }
        #endregion Properties Functions

        #region Payment Functions
        
        /// <summary>
        /// Writes the order payment file, optionally encrypts it, uploads it and deletes the local
        /// copy, keeping the path in m_paymentFile for CheckFTPResponce. Credit payment must be
        /// chosen, and it reprices first so that the file holds current prices.
        /// </summary>
        public bool StartFTPPayment()
        {
            if (!SelectedCreditPayment)
            {
                CrossPlatform.Tracer.SetLastError("StartFTPPay: credit pay was not selected");
                return false;
            }

            Refresh();

            m_paymentFile = System.IO.Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, m_albumOrder.OrderData.Number + ".txt");

            // An existing file with the same order-number name is deleted first; a failed delete
            // is ignored.
            if (System.IO.File.Exists(m_paymentFile))
            {
                try
                {
                    System.IO.File.Delete(m_paymentFile);
                }
                catch { }
            }

            if (m_finishings != null)
            {
                // Write down Finishings
                m_albumOrder.Finishings = TelbeLia.FinishingLogics.FinishingEx.GetFinishingCollection(m_finishings, m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
            }

            // Coupon
            if (ActiveCoupon != null)
            {
                // The coupon snapshot records the discount, the album price times the copy count
                // as the order price, and the price before discount; an album price of 20 with 3
                // copies gives 60.
                TelbeLia.OrderingAddedFeatures.CouponEx tmp = new TelbeLia.OrderingAddedFeatures.CouponEx();
                tmp.Name = ActiveCoupon.Name;
                tmp.Code = ActiveCoupon.Code;
                tmp.Description = ActiveCoupon.Description;
                tmp.Kind = TelbeLia.OrderingAddedFeatures.CouponFactory.GetItem(ActiveCoupon).Text;

                tmp.OrderDiscount = m_albumOrder.PriceData.Discount;
                tmp.OrderPrice = m_albumOrder.PriceData.AlbumPrice * GetIntProp("3_Copies");
                tmp.OrderPriceWithoutDiscount = m_albumOrder.PriceData.OrderPriceBeforeDiscount;
                m_albumOrder.Coupon = tmp;
            }
            
            bool writeFileSucceeded = TelbeLia.Files.FileOrderPay.WriteFile(m_paymentFile,
                                                              UserData,
                                                              m_albumOrder,
                                                              ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData,
                                                              ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency,
                                                              false,
                                                              GetBoolProp("4_SelectedOrderUpload"),
                                                              AlbumMaker.Utils.GeneralUtils.GetAlbumImages(ObdeVan.ObdeVan.Config.CommonData).Count);

            // On a write failure the path is cleared, so CheckFTPResponce refuses to run and
            // CreateOrder writes a fresh file.
            if (!writeFileSucceeded)
            {
                CrossPlatform.Tracer.SetLastError("Could not write " + m_paymentFile);
                m_paymentFile = string.Empty;
                return false;
            }

            
            // Optionally Encrypt PaymentFile
            string error = string.Empty;

            CrossPlatform.Tracer.Trace("On StartFTPPayment: EncryptSKD = " + ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK);
            // Encryption writes to the same path with X appended, copies the result over the
            // payment file only when encryption succeeded, and removes the temporary file in both
            // cases.
            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK)
                {
                    EncryptingDecryptingSDK.EncryptingDecryptingSDK enc = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
                    string m_paymentFileOut = m_paymentFile + "X";
                    if (enc.EncryptFile(m_paymentFile, m_paymentFileOut))
                        System.IO.File.Copy(m_paymentFileOut, m_paymentFile, true);

                    if (System.IO.File.Exists(m_paymentFileOut))
                    System.IO.File.Delete(m_paymentFileOut);
                }
            }

            // Upload File
            writeFileSucceeded = AlbumMaker.Utils.GeneralUtils.TryToUploadFileOrderPay(ObdeVan.ObdeVan.Config.CommonData, m_paymentFile, ref error);

            // After a successful upload the local file is deleted but m_paymentFile is kept,
            // because CheckFTPResponce downloads the response under the same file name.
            if (!writeFileSucceeded)
            {
                CrossPlatform.Tracer.SetLastError("Error uploading payment data: " + error);
                return false;
            }
            else
            {
                try
                {
                    System.IO.File.Delete(m_paymentFile);
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Downloads the payment file of the same name back into the same path, decrypts it when
        /// encryption is on, and reads the payment result. It needs an earlier StartFTPPayment,
        /// shown by a non-empty m_paymentFile.
        /// </summary>
        public bool CheckFTPResponce()
        {
            if (string.IsNullOrEmpty(m_paymentFile))
            {
                CrossPlatform.Tracer.SetLastError("Payment file does not exist or was not properly init");
                return false;
            }

            string fileNameWithExtention = System.IO.Path.GetFileName(m_paymentFile);
            string newFileFullName = m_paymentFile;

            // The local copy is removed first, so the file read afterwards can only be the
            // downloaded one.
            if (System.IO.File.Exists(newFileFullName))
            {
                try
                {
                    System.IO.File.Delete(newFileFullName);
                }
                catch { }
            }

            string error = string.Empty;
            bool success = AlbumMaker.Utils.GeneralUtils.TryToDownloadFileOrderPay(ObdeVan.ObdeVan.Config.CommonData, fileNameWithExtention, newFileFullName, ref error);

            if (!success)
                return false;

            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK)
            {
                EncryptingDecryptingSDK.EncryptingDecryptingSDK dec = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
                string m_paymentFileOut = m_paymentFile + "X";
                if (dec.DecryptFile(m_paymentFile, m_paymentFileOut))
                    System.IO.File.Copy(m_paymentFileOut, m_paymentFile, true);

                if (System.IO.File.Exists(m_paymentFileOut))
                    System.IO.File.Delete(m_paymentFileOut);
            }

            TelbeLia.Files.CfgFileParser cfg = new TelbeLia.Files.CfgFileParser();
            success = cfg.OpenFile(newFileFullName, System.IO.FileMode.Open);
            if (!success)
            {
                CrossPlatform.Tracer.SetLastError("Error reading payment file");
                return false;
            }
            
            // A PAYED value of 1 or 2 marks the order as paid; any other value, or a missing one,
            // marks it unpaid.
            string payed = cfg.GetData(string.Empty, "PAYED");

            success = (payed == "1" || payed == "2");

            m_albumOrder.OrderData.Paid = success;
            cfg.CloseFile();

            TelbeLia.Objects.ContactData userData = new TelbeLia.Objects.ContactData();
            TelbeLia.Objects.AlbumOrderData albumOrder = new TelbeLia.Objects.AlbumOrderData();
            albumOrder.FileVersion = 552;
            int shipmentDataCount = 0;
            int dummy = 0;
            // The file is then read in full. The final result is true only when that read succeeds
            // and the file reports a payment state other than NotPayed, which overrides the PAYED
            // test above. Only then are payment type, state, amounts, copies, color correction and
            // finishing copied into the shared order.
            if(success = TelbeLia.Files.FileOrderPay.ReadFile(newFileFullName, userData, albumOrder, ref shipmentDataCount, ref dummy))
            {
                if (success = (albumOrder.WasPaid != TelbeLia.Objects.PaymentStatusTypes.NotPayed))
                {
                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PaymentType = TelbeLia.Objects.PaymentTypes.Ftp;

                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.WasPaid = albumOrder.WasPaid;


                    // Update Order Data
                    if ((ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PriceData = albumOrder.PriceData) != null) // Copy If Exists
                    {
                        // When the file carries price data, it is copied to the shared order and
                        // supplies the paid amount and total; otherwise the file's order total is
                        // used for both.
                        ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PayedAmmount = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PriceData.PaidAmount;
                        ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.TotalPrice = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PriceData.TotalPrice;
                        m_albumOrder.PayedAmmount = albumOrder.PayedAmmount;
                        m_albumOrder.OrderData.TotalPrice = albumOrder.PayedAmmount;
                        m_albumOrder.PriceData = albumOrder.PriceData;
                    }
                    else
                    {
                        // Backup Plan - Pre Versin 7 - Use Totalprice From OrderData
                        ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PayedAmmount = albumOrder.OrderData.TotalPrice;
                        ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.TotalPrice = albumOrder.OrderData.TotalPrice;
                        m_albumOrder.PayedAmmount = albumOrder.OrderData.TotalPrice;
                        m_albumOrder.OrderData.TotalPrice = albumOrder.OrderData.TotalPrice;
                    }
                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.Copies = albumOrder.OrderData.Copies;
                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.RequestColorCorrect = albumOrder.OrderData.RequestColorCorrect;
                    ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Finishing = albumOrder.Finishing;
                }
                // Finishing and coupon data found in the file are kept as overrides for
                // CreateOrder, even when the payment test failed.
                if (albumOrder.Finishings != null)
                    m_OverrideFinishing = albumOrder.Finishings;

                if (albumOrder.Coupon != null)
                    m_OverrideCoupon = albumOrder.Coupon;

            }

            // On failure the downloaded file is deleted, so a later call downloads it again.
            if (!success)
            {
                try
                {
                    System.IO.File.Delete(newFileFullName);
                }
                catch { }
            }
            return success;
        }

        #endregion Payment Functions

        #region Creation Functions

        /// <summary>
        /// Copies the working order into the shared album order data while keeping the payment and
        /// color correction values chosen elsewhere, and adds finishings, coupon, pickup and
        /// shipments. It then saves the album, writes the contact file, the report and the payment
        /// file, and either builds a zip or creates and submits an internet order. It returns the
        /// built file path, or an empty string when creating the internet order fails.
        /// </summary>
        public string CreateOrder()
        {
            // The non-short-circuit | is true when either payment mode is on; the working order's
            // payment type then follows the credit choice.
            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPay | ObdeVan.ObdeVan.Config.CommonData.LocalConfig.JavaScriptPay)
                m_albumOrder.PaymentType = SelectedCreditPayment ? TelbeLia.Objects.PaymentTypes.UsedCredit : TelbeLia.Objects.PaymentTypes.NotPayed;

            // These values are read from the shared order, and finishing and paid from the working
            // order, before Copy below overwrites the shared order, and they are written back
            // afterwards. The payment type is replaced by the current choice, phone or FTP.
            TelbeLia.Objects.PaymentStatusTypes wasPaid = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.WasPaid;
            TelbeLia.Objects.PaymentTypes paymentType = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PaymentType;

            if (m_SelectedPhonePayment)
                paymentType = TelbeLia.Objects.PaymentTypes.Phone;
            else
                paymentType = TelbeLia.Objects.PaymentTypes.Ftp;

            TelbeLia.Objects.ColorCorrectTypes requestColorCorrect = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.RequestColorCorrect;
            string finishing = m_albumOrder.Finishing;
            bool paid = m_albumOrder.OrderData.Paid;

            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Copy(m_albumOrder);

            // Advanced finishings are collected from the current marks, and an override read by
            // CheckFTPResponce then takes precedence.
            if (m_finishings != null)
            {
                // Write down Finishings
                m_albumOrder.Finishings = TelbeLia.FinishingLogics.FinishingEx.GetFinishingCollection(m_finishings, m_albumOrder, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Finishings = m_albumOrder.Finishings;
            }

            if (m_OverrideFinishing != null)
            {
                m_albumOrder.Finishings = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Finishings = m_OverrideFinishing;
            }

            // use old colorCorrect- this control does not provide it to us
            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.WasPaid = wasPaid;
            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.PaymentType = paymentType;
            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.Copies = m_albumOrder.OrderData.Copies;
            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.OrderData.RequestColorCorrect = requestColorCorrect;
            ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Finishing = finishing;
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.OrderData.Paid = paid;
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.OrderData.RequestColorCorrect = m_albumOrder.OrderData.RequestColorCorrect;
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.PriceData = m_albumOrder.PriceData;

            // The coupon snapshot stores the discount, the album price and the price before
            // discount; an override coupon from the payment file then replaces it.
            if (ActiveCoupon != null)
            {
                
                TelbeLia.OrderingAddedFeatures.CouponEx tmp = new TelbeLia.OrderingAddedFeatures.CouponEx();
                tmp.Name = ActiveCoupon.Name;
                tmp.Code = ActiveCoupon.Code;
                tmp.Description = ActiveCoupon.Description;
                tmp.Kind = TelbeLia.OrderingAddedFeatures.CouponFactory.GetItem(ActiveCoupon).Text;

                tmp.OrderDiscount = m_albumOrder.PriceData.Discount;
                tmp.OrderPrice = m_albumOrder.PriceData.AlbumPrice;
                tmp.OrderPriceWithoutDiscount = m_albumOrder.PriceData.OrderPriceBeforeDiscount;

                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Coupon = tmp;
                m_albumOrder.Coupon = tmp;
            }

            if (m_OverrideCoupon != null)
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Coupon = m_albumOrder.Coupon = m_OverrideCoupon;                
            }

            if (m_albumOrder.PriceData != null)
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.OrderData.TotalPrice = m_albumOrder.PriceData.TotalPrice;

            //create barcode if need to
            if (ObdeVan.ObdeVan.BarcodeUtil.CreateBarcode(m_albumOrder.OrderData.Number))
            {
                // The barcode is saved only when CreateBarcode reports success for the order
                // number.
                ObdeVan.ObdeVan.BarcodeUtil.SaveBarcode(m_albumOrder.OrderData.AlbumBarcodeLocation);
            }

            // ===== Pickup Part ===================================
            // pickup point selection
            int selectedRow = GetIntProp("5_PickupSelectedIndex");
            // Pickup indices are ignored unless multiple pickup points are enabled. When they are
            // valid, the shared order's pickup list is replaced by the selected row's column names
            // and values, and the initial Copies of 1 is overwritten with the full copy count.
            int selectedTable = GetIntProp("5_PickupSelectedTable");

            if (!GetBoolProp("5_PickupMultiPointEnabled"))
            {
                selectedRow = -1;
                selectedTable = -1;
            }

            if (selectedRow >= 0 && selectedTable >= 0)
            {
                if (selectedTable < m_pickupPoints.Tables.Count)
                {
                    if (selectedRow < m_pickupPoints.Tables[selectedTable].Rows.Count)
                    {
                        // Transform selected row to pickup data
                        TelbeLia.Objects.SelfPickupPointData pickupPoint = new TelbeLia.Objects.SelfPickupPointData();
                        pickupPoint.Copies = 1;

                        for (int i = 0; i < m_pickupPoints.Tables[selectedTable].Columns.Count; i++)
                        {
                            TelbeLia.Objects.SelfPickupPointData.SelfPickupPointDataItem tmpItem = new TelbeLia.Objects.SelfPickupPointData.SelfPickupPointDataItem();
                            tmpItem.Name = m_pickupPoints.Tables[selectedTable].Columns[i].ColumnName;
                            if (m_pickupPoints.Tables[selectedTable].Rows[selectedRow][i] == null)
                                tmpItem.Value = string.Empty;
                            else
                                tmpItem.Value = m_pickupPoints.Tables[selectedTable].Rows[selectedRow][i].ToString();
                            pickupPoint.Items.Add(tmpItem);
                        }

                        ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.PickupPoints.Clear();
                        pickupPoint.Copies = GetIntProp("3_Copies");
                        ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.PickupPoints.Add(pickupPoint);
                    }
                }
            }

            // ===== Shipment Part ====================================
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.ShippedCustomers.Clear();
            // Unlike in Refresh, every shipment is stored here, including those with zero copies,
            // each with its address, its copy count and either an advanced shipment or the plain
            // method name.
            for (int i = 0; i < m_ShipmentMethods.Count; i++)
            {
                TelbeLia.Objects.AlbumShippedCustomer customer = new TelbeLia.Objects.AlbumShippedCustomer();
                customer.Copy(m_ShipmentUserData[i]);

                customer.Copies = m_ShipmentQuantity[i];
                if (HasAdvShipments)
                {
                    customer.Shipment = TelbeLia.Shipment.ShipmentEx.CreateShipment(m_AdvShipments[m_ShipmentMethodsGroups[i]],
                                                                                  m_AdvShipments[m_ShipmentMethodsGroups[i]].Items[m_ShipmentMethods[i]],
                                                                                  (ushort)m_ShipmentQuantity[i]);
                }
                else
                {
                    customer.ShipMethod = m_ShipmentObjects[m_ShipmentMethods[i]].Method;
                }
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.ShippedCustomers.Add(customer);
            }

            // Shipment and pickup exclude each other: choosing shipment clears pickup, and not
            // choosing it sets pickup.
            if (GetBoolProp("5_UserSelectedShipment"))
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Shipment = true;
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pickup = false;
            }
            else
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Shipment = false;
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pickup = true;
            }

            // ===== Upload To FTP =====
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.UploadToFtp = GetBoolProp("4_SelectedOrderUpload");

            // the order's .txt is written from m_albumOrder below: it takes the comment too
            ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.OrderData.Comment = m_albumOrder.OrderData.Comment = GetStringProp("3_Comments");

            // Last Save of Album
            ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(false);

            // When covers are disabled, the cover fields are blanked after the first save; the
            // second save at the end stores the blanked values.
            if (!GetBoolProp("3_CoverEnabled"))
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverName = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverColor = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverMaterial = string.Empty;
                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CoverTexture = string.Empty;

                m_albumOrder.CoverName = string.Empty;
                m_albumOrder.CoverMaterial = string.Empty;
                m_albumOrder.CoverColor = string.Empty;
                m_albumOrder.CoverTexture = string.Empty;
            }

            WriteContact();

            AlbumMaker.Utils.GeneralUtils.CreateReport(ObdeVan.ObdeVan.Config.CommonData);

            string buildFileResult = string.Empty;

            // A payment file is written only when StartFTPPayment has not already left one; its
            // path is then used to build the order.
            if (string.IsNullOrEmpty(m_paymentFile))
            {
                m_paymentFile = System.IO.Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, m_albumOrder.OrderData.Number + ".txt");
                bool writeFileSucceeded = TelbeLia.Files.FileOrderPay.WriteFile(m_paymentFile,
                         UserData,
                         m_albumOrder,
                         ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData,
                         ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency,
                         true,
                         GetBoolProp("4_SelectedOrderUpload"),
                         AlbumMaker.Utils.GeneralUtils.GetAlbumImages(ObdeVan.ObdeVan.Config.CommonData).Count);
            }

            // Without upload selected the order is zipped. With upload, an internet order is built
            // and handed to StartOrderUpload, whose message becomes an error on failure or a code
            // 0 note on success.
            if (!GetBoolProp("4_SelectedOrderUpload"))
            {
                //file will be sent via FTP - we will generate the zip in the album directory.
                AlbumMaker.Utils.GeneralUtils.CreateZippedOrder(ObdeVan.ObdeVan.Config.CommonData, m_paymentFile, ref buildFileResult);
            }
            else
            {
                if (!AlbumMaker.Utils.GeneralUtils.CreateInternetOrder(ObdeVan.ObdeVan.Config.CommonData, m_paymentFile, ref buildFileResult))
                {
                    return string.Empty;
                }

                ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.UploadStatus = TelbeLia.Objects.UploadStatusTypes.InProcess;

                string message = string.Empty;

                bool success = StartOrderUpload(ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.OrderData.Number, buildFileResult, ref message);
                if (!success)
                {
                    // Set As Error
                    CrossPlatform.Tracer.SetLastError(message);
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    // Set As Message
                    CrossPlatform.Tracer.SetLastError(message, 0);
                }
            }

            // The full path of the built file is recorded before the second save, so the saved
            // album holds it.
            if (!string.IsNullOrEmpty(buildFileResult))
                ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.UploadZipLocalFilePath = System.IO.Path.GetFullPath(buildFileResult);

            // Second Save which includes payment result and upload status
            ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(false);
            return buildFileResult;
        }

        /// <summary>
        /// Hands a built order to the upload process. On Mac it writes an .ini named after the
        /// order id into FTP_Input beside the application, holding the order path, and reports text
        /// 512 with the id. Elsewhere the uploader program must exist: it shows that text in a
        /// message box on Windows, makes sure FTP_Input exists and submits through
        /// FTPUploadOrderUtil. A missing uploader returns false and leaves message unchanged.
        /// </summary>
        private bool StartOrderUpload(string orderId, string orderPath, ref string message)
        {
            if (CrossPlatform.OsUtils.IsMac)
            {
                try
                {
                    string tmpAppPath = System.IO.Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "FTP_Input");
                    string tmpMessage = ApplicationTexts.Global.Text(512) + " " + orderId;

                    string inputFilePath = System.IO.Path.Combine(tmpAppPath, orderId) + ".ini";

                    TelbeLia.Files.LogWriter.WriteLog("ElmeFen", "Submitting file " + inputFilePath + " to " + tmpAppPath + " with content " + orderPath, TelbeLia.Files.LogWriter.ErrorLevel.WARNING);

                    if (!System.IO.Directory.Exists(tmpAppPath))
                        System.IO.Directory.CreateDirectory(tmpAppPath);

                    System.IO.File.WriteAllText(inputFilePath, orderPath);

                    message = tmpMessage;

                }
                catch (Exception e)
                {
                    message = "Error uploading: " + e.ToString();
                    return false;
                }
                return true;
            }

            // Windows Implemention
            bool submitted = false;
            string uploaderApplicationFullPath = FTPUploadOrderUtil.UploaderApplicationFullPath;
            if (submitted = System.IO.File.Exists(uploaderApplicationFullPath))
            {
                // Now submitting order to FTP_Input directory of the application.
                string appInputFolder = System.IO.Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "FTP_Input");
                string message1 = ApplicationTexts.Global.Text(512) + " " + orderId;
                if (CrossPlatform.OsUtils.IsWin)
                    System.Windows.Forms.MessageBox.Show(message1);
                // Directory.Exists is tested first, so CreateDirectory runs only for a missing
                // folder.
                bool ok = System.IO.Directory.Exists(appInputFolder) ||
                        System.IO.Directory.CreateDirectory(appInputFolder).Exists;

                if (submitted = ok)
                {
                    if (submitted = FTPUploadOrderUtil.SubmitOrder(
                        orderId, orderPath, appInputFolder, uploaderApplicationFullPath, false))
                    {
                        message = FTPUploadOrderUtil.LastMessage;
                        if (CrossPlatform.OsUtils.IsMac)
                        {
                            if (string.IsNullOrEmpty(message))
                                message = message1;
                        }
                    }
                }
                else
                {
                    message = ApplicationTexts.Global.Text(55038) + ":\n'" + uploaderApplicationFullPath + "'";
                }
            }

            return submitted;
        }
        #endregion

        #region Report Functions
        /// <summary>
        /// Both report functions return URLs configured in LocalConfig rather than building a
        /// report.
        /// </summary>
        public string GetPricesReport()
        {
            return ObdeVan.ObdeVan.Config.CommonData.LocalConfig.PricesURL;
        }

        public string GetShipmentReport()
        {
            return ObdeVan.ObdeVan.Config.CommonData.LocalConfig.ShipmentPricesURL;
        }

        #endregion
        #endregion Methods
    }
}
