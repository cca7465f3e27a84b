/*
 * Holds application-wide static shopping state and drives the album ordering workflow. Initialize
 * copies configuration from CommonData into static properties and loads the customer contact data,
 * prompting through a dialog when the first or last name is missing. It also loads shipments,
 * finishing, coupons and the payment and upload engines. CollectOrderItems then matches albums to
 * AlbumTypes and assigns coupons that need no code, Order hands this state to SubmitDlgEx, and
 * CreateShoppingBasket turns the chosen items into a priced basket. On Mac the dialogs are not
 * modal: Initialize returns false after opening the customer dialog and must be called again after
 * DisplayCustomerDialog_End records the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Globalization;

using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Coupons;
using TelbeLia.OrderingAddedFeatures;
using TelbeLia.Shipment;
using TelbeLia.FinishingLogics;

using AlbumMaker;
using AlbumMaker.Utils;

namespace AlbumMaker
{
    public class ShoppingEngine
    {
        public static string LastError { get; set; }
        public static string[] Errors { get; set; }

        /// <summary>
        /// Initialize fills these from CommonData, and Order later copies them into the submit
        /// dialog; because they are static, one set of values is shared by the whole application.
        /// </summary>
        public static string ApplicationRootFolder { get; set; }
        public static string AlbumsFolder { get; set; }
        public static string BasketsFolder { get; set; }
        /// <summary>
        /// Set by Initialize once the contact data is valid or has been confirmed by the user;
        /// while it stays non-null, later Initialize calls skip the contact file and the dialog.
        /// </summary>
        public static AlbumMakerEndCustomerData Customer { get; set; }
        public static PhotoLabData Supplier { get; set; }
        public static string ZipPassword { get; set; }
        public static LocalCommonData LocalConfig { get; set; }
        /// <summary>
        /// Loaded only while null and only when the shipment file exists, so it stays null without
        /// a file and a loaded list is kept across Initialize calls.
        /// </summary>
        public static List<ShipmentGroup> Shipments { get; set; }

        public static bool AllowOrderDiscount { get; set; }
        /// <summary>
        /// Null whenever coupons are disallowed; while they are allowed, a list loaded earlier is
        /// kept and the coupon file is not read again.
        /// </summary>
        public static List<Coupon> Coupons { get; set; }

        public static bool AllowOrderFinishing { get; set; }

        public static PricesFile PricesFile { get; set; }

        /// <summary>
        /// Assigned only when the first Initialize call finds a non-empty tax list; otherwise it
        /// keeps its previous value.
        /// </summary>
        public static TaxCalculator TaxCalculator { get; set; }

        /// <summary>
        /// This is a private copy of the current culture's number format, and cloning gives a
        /// writable instance. The currency setters below can therefore change the symbol and
        /// separators without affecting CultureInfo.CurrentCulture, and every PriceToString
        /// overload formats with this copy.
        /// </summary>
        private static System.Globalization.NumberFormatInfo m_numberFormantInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

        /// <summary>
        /// Initialize sets this from the configured currency, and CreateShoppingBasket copies it
        /// and both separators into ShoppingBasket's static settings.
        /// </summary>
        public static string CurrencySymbol
        {
            get { return m_numberFormantInfo.CurrencySymbol; }
            set { m_numberFormantInfo.CurrencySymbol = value; }
        }

        public static string CurrencyDecimalSeparator
        {
            get { return m_numberFormantInfo.CurrencyDecimalSeparator; }
            set { m_numberFormantInfo.CurrencyDecimalSeparator = value; }
        }

        public static string CurrencyGroupSeparator
        {
            get { return m_numberFormantInfo.CurrencyGroupSeparator; }
            set { m_numberFormantInfo.CurrencyGroupSeparator = value; }
        }

        public static bool AllowOfflinePayment { get; set; }

        public static PaymentEngine PaymentEngine { get; set; }
        public static UploadEngine UploadEngine { get; set; }

        public static string[] Countries { get; set; }
        public static string[] Titles { get; set; }

        public static bool AllowSelfDelivery { get; set; }
        /// <summary>
        /// Pickup points table. It is null unless self pickup and pickup points are both allowed
        /// and PickupPoints.dat exists in the application folder.
        /// </summary>
        public static DataSet SelfDleiveryItems { get; set; }

        /// <summary>
        /// Each folder setter rebuilds AlbumTypes using the current value of the other folder.
        /// After only one of them is set, AlbumTypes stays null until the other is also non-empty.
        /// </summary>
        protected static string m_albumTypesFolder = string.Empty;
        public static string AlbumTypesFolder
        {
            get { return m_albumTypesFolder; }
            set 
            { 
                m_albumTypesFolder = value;
                AlbumTypes = CollectAlbumTypes(m_albumTypesFolder, m_templateSetsFolder);
            }
        }

        protected static string m_templateSetsFolder = string.Empty;
        public static string TemplateSetsFolder
        {
            get { return m_templateSetsFolder; }
            set 
            { 
                m_templateSetsFolder = value;
                AlbumTypes = CollectAlbumTypes(m_albumTypesFolder, m_templateSetsFolder);
            }
        }

        /// <summary>
        /// Returns null unless both paths are non-empty and the folders exist. Otherwise it
        /// delegates to AlbumType.CollectAlbumTypes with OrderItem.CreateAlbumTypeKey, the same key
        /// builder that CollectOrderItems uses to match albums to types.
        /// </summary>
        protected static AlbumType[] CollectAlbumTypes(string albumTypesFolder, string templateSetsFolder)
        {
            AlbumType[] albumTypes = null;
            if ((string.IsNullOrEmpty(albumTypesFolder) == false)                               
                && (string.IsNullOrEmpty(templateSetsFolder) == false))                         
            {
                if ((Directory.Exists(m_albumTypesFolder))
                    && (Directory.Exists(templateSetsFolder)))
                {
                    albumTypes = AlbumType.CollectAlbumTypes(albumTypesFolder, templateSetsFolder, OrderItem.CreateAlbumTypeKey);
                }
            }
            
            return albumTypes;
        }

        /// <summary>
        /// Initialize loads the finishing file only while this is false.
        /// </summary>
        static bool m_finishingInitialized = false;

        public static AlbumType[] AlbumTypes { get; set; }
        /// <summary>
        /// Filled by CollectOrderItems. Order enumerates it when it is given an album, so
        /// CollectOrderItems must run before such a call.
        /// </summary>
        private static OrderItem[] OrderItems { get; set; }

        /// <summary>
        /// All three overloads use the "c" specifier with the private format copy. For a pattern
        /// that puts the symbol first with two decimals, symbol "$", decimal "." and group "," turn
        /// 1234.5 into "$1,234.50".
        /// </summary>
        public static string PriceToString(double price)
        { return price.ToString("c", m_numberFormantInfo);  }
        public static string PriceToString(decimal price)
        { return price.ToString("c", m_numberFormantInfo); }
        public static string PriceToString(float price)
        { return price.ToString("c", m_numberFormantInfo); }

        /// <summary>
        /// Looks up the basic and additional price data for an album in the current PricesFile;
        /// CreateShoppingBasket makes the same lookup with the file passed to it.
        /// </summary>
        public static AlbumPriceData GetAlbumPriceData(AlbumOrderData albumOrderData)
        { return OrderPriceData.GetAlbumPriceData(ShoppingEngine.PricesFile, albumOrderData); }

        /// <summary>
        /// Used on Mac only. It is true from the Initialize call that opened the customer dialog
        /// until the next Initialize call, which consumes the dialog's result.
        /// </summary>
        static bool m_CustomerDataIsRunning = false;

        public static bool CustomerDataIsRunning
        {
            get { return m_CustomerDataIsRunning; }
        }

        /// <summary>
        /// Returns false when the contact data is incomplete and the user cancels, or on Mac while
        /// the customer dialog is still pending; otherwise it configures every engine and returns
        /// true. The LocalConfig block runs only while LocalConfig is null, but the folders,
        /// supplier, prices, currency, coupon flag and payment and upload engines are reassigned on
        /// every call.
        /// </summary>
        public static bool Initialize(CommonData commonData)
        {
            string appPath = CrossPlatform.OsUtils.ApplicationStartup;
            ApplicationRootFolder = appPath;
            
            // Countries, titles, taxes and pickup points are derived only here, so calling
            // Initialize again with different CommonData does not refresh them.
            if (LocalConfig == null)
            {
                LocalCommonData config = commonData.LocalConfig;
                LocalConfig = config;

                // Countries holds the map's values sorted alphabetically, and the integer keys are
                // dropped. If DisplayCustomerDialog later finds Countries null, it builds the same
                // sorted list itself.
                if (config.DisplayCountriesList)
                {
                    Dictionary<int, string> countriesMap = ShoppingUtils.GetCountriesMap(LocalConfig.Lang);
                    Countries = new string[countriesMap.Values.Count];
                    countriesMap.Values.CopyTo(Countries, 0);
                    Array.Sort(Countries);
                }
                else
                {
                    Countries = null;
                }

                // Titles stays null unless titles are enabled and at least one title is
                // configured.
                if ((config.UseTitleNames == true) && (config.Titles.Count > 0))
                {
                    Titles = LocalConfig.Titles.ToArray();
                }
                else
                {
                    Titles = null;
                }

                // With a null or empty tax list, TaxCalculator is not touched.
                if (config.Taxes != null)
                {
                    if (config.Taxes.Count > 0)
                    {
                        TaxCalculator = new OrderTaxCalculator(config.Taxes);
                    }
                }

                AllowSelfDelivery = config.AllowOrderSelfPickup;
                DataSet pickupPoints = null;
                // Pickup points need self pickup enabled, pickup points enabled and the data file
                // present. In every other case SelfDleiveryItems becomes null, even when self
                // pickup itself is allowed.
                if (config.AllowOrderSelfPickup)
                {
                    if (config.AllowOrderSelfPickupPoints)                    
                    {
                        string pickupPointsFileName = Path.Combine(appPath, "PickupPoints.dat");
                        if (File.Exists(pickupPointsFileName))
                        {
                            pickupPoints = PickupPointsUtil.LoadPickupPoints(pickupPointsFileName);
                        }
                    }
                }
                SelfDleiveryItems = pickupPoints;
            }

            // These assignments go through the rebuilding setters. AlbumTypesFolder rebuilds with
            // the previous TemplateSetsFolder, and TemplateSetsFolder then rebuilds again with
            // both new values, so the second rebuild is the one that sticks.
            AlbumsFolder = commonData.ConfigData.AlbumBaseFolder;
            AlbumTypesFolder = commonData.ConfigData.AlbumFolder;
            TemplateSetsFolder = commonData.ConfigData.TemplateSetFolder;
            BasketsFolder = commonData.LocalConfig.BaseSubmitFolder;
            Supplier = commonData.PhotoLab;
            ZipPassword = commonData.ConfigData.ZipPassword;

            // The customer is loaded only once. The contact file is read into a fresh object, and
            // if the first or last name is missing the user must complete it: Windows shows the
            // dialog modally, while Mac uses a two-call handshake.
            if (Customer == null)
            {
                string userFileName = Path.Combine(appPath, CommonData.USER_INI_FILE_NAME);

                AlbumMakerEndCustomerData customerData = new AlbumMakerEndCustomerData();

                ContactDetailsFile.ReadContactData(userFileName, customerData, true);
                if (IsValid(customerData) == false)
                {
                    // On Mac, the first call opens the dialog, sets the running flag and returns
                    // false. After DisplayCustomerDialog_End, the next Initialize call enters the
                    // branch below, reads LastCustomerDataDialogResult, and either stops or saves
                    // the entered data.
                    if (CrossPlatform.OsUtils.IsMac)
                    {

                        if (m_CustomerDataIsRunning)
                        {


                            CrossPlatform.Tracer.Trace("Initilize: CustomerDataIsRunning == true\r\nLastCustomerDataDialogResult ==" + LastCustomerDataDialogResult.ToString());

                            // When the dialog was cancelled, the flag is cleared so that a later
                            // Initialize call opens the dialog again, and no customer is set.
                            if (LastCustomerDataDialogResult == false)
                            {
                                m_CustomerDataIsRunning = false;
                                return false;
                            }

                            CrossPlatform.Tracer.Trace("Initilize: CustomedData is Null ? " + (m_CustomerData==null).ToString());

                            // m_CustomerData is the object handed to the dialog on the first call,
                            // filled by DisplayCustomerDialog_End; it replaces the fresh copy read
                            // from the file on this call.
                            if (m_CustomerData != null)
                                customerData = m_CustomerData;

                            ContactDetailsFile.WriteContactData(userFileName, customerData, true);

                            m_CustomerDataIsRunning = false;
                                                
                        }
                        else
                        {
                            CrossPlatform.Tracer.Trace("Initilize: Running Customer Data");
                            m_CustomerDataIsRunning = true;
                            DisplayCustomerDialog(customerData);
                            return false;
                        }


                    }
                    else
                    {
                        // On Windows, only an OK result writes the edited data back to the file.
                        // Cancelling returns before prices, engines and the rest are set.
                        if (DisplayCustomerDialog(customerData) == true)
                        {
                            ContactDetailsFile.WriteContactData(userFileName, customerData, true);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    
                    
                }
                // Reached with valid file data, with data from the Windows dialog, or on the
                // second Mac call.
                Customer = customerData;
            }
            // Prices and currency are refreshed on every call, unlike Customer and Shipments.
            PricesFile = commonData.Prices;
            CurrencySymbol = commonData.ConfigData.Currency;

            // ShipmentEngine receives its currency symbol only when the shipments are actually
            // loaded here.
            if (Shipments == null)
            {
                string filename = Path.Combine(appPath, ShipmentEngine.ShipmentFileName);

                if (File.Exists(filename) == true)
                {
                    Shipments = ShipmentEngine.LoadShipments(filename);
                    ShipmentEngine.CurrencySymbol = commonData.ConfigData.Currency;
                }
            }

            // Finishing definitions are loaded from the application folder when the file exists
            // and m_finishingInitialized is false; only then is FinishingEngine given the currency
            // symbol.
            string finishingFilename = Path.Combine(appPath, FinishingEngine.FinishingFileName);
            if (File.Exists(finishingFilename))
            {
                if (m_finishingInitialized == false)
                {
                    FinishingEngine.Load(finishingFilename);
                    FinishingEngine.CurrencySymbol = commonData.ConfigData.Currency;
                }
            }

            // The coupon flag is re-read on every call. Disallowing coupons sets Coupons to null,
            // so CollectOrderItems assigns nothing and Order passes null to the submit dialog.
            AllowOrderDiscount = commonData.LocalConfig.AllowCoupon;
            if (AllowOrderDiscount)
            {
                if (Coupons == null)
                {
                    string filename = Path.Combine(appPath, CouponsEngine.CouponFileName);

                    if (File.Exists(filename) == true)
                    {
                        Coupons = CouponsEngine.LoadCoupons(filename);
                        CouponCtrl.CurrencySymbol = commonData.ConfigData.Currency;
                    }
                }
            }
            else
            {
                Coupons = null;
            }

            // Credit card payment uses a FileTransferPaymentEngine with two FTP settings. They
            // share host, port, credentials and relative-path mode and differ only in working
            // directory: FtpPayDir for upload and FtpPayResultDir for download.
            if (commonData.LocalConfig.AllowCreditCardPayment)
            {
                FTPSettings uploadSettings = new FTPSettings();
                uploadSettings.FTPHost = commonData.ConfigData.FtpAddress;
                uploadSettings.FTPPort = commonData.ConfigData.FtpPort;
                uploadSettings.FTPUserName = commonData.ConfigData.FtpUser;
                uploadSettings.FTPPassword = commonData.ConfigData.FtpPwd;
                uploadSettings.FTPWorkDir = commonData.ConfigData.FtpPayDir;
                uploadSettings.FTPUseRelativePath = commonData.ConfigData.FtpUseRelativePath;

                FTPSettings downloadSettings = new FTPSettings();
                downloadSettings.FTPHost = commonData.ConfigData.FtpAddress;
                downloadSettings.FTPPort = commonData.ConfigData.FtpPort;
                downloadSettings.FTPUserName = commonData.ConfigData.FtpUser;
                downloadSettings.FTPPassword = commonData.ConfigData.FtpPwd;
                downloadSettings.FTPWorkDir = commonData.ConfigData.FtpPayResultDir;
                downloadSettings.FTPUseRelativePath = commonData.ConfigData.FtpUseRelativePath;

                FileTransferPaymentEngine paymentEngine = new FileTransferPaymentEngine();
                paymentEngine.UploadSettings = uploadSettings;
                paymentEngine.DowndloadSettings = downloadSettings;
                string uri = commonData.LocalConfig.FtpPayUrl;
                string customerNum = commonData.CustomerData.Number;
                // If the payment URL holds an affiliate id script, it is filled in with the
                // customer number when one exists; otherwise the script is removed from the URL.
                if (AffiliateIdUtil.HasAffIdScript(uri))
                {
                    if (string.IsNullOrEmpty(customerNum) == false)
                    {
                        uri = AffiliateIdUtil.ApplyAffIdScript(uri, customerNum);
                    }
                    else
                    {
                        uri = AffiliateIdUtil.RemoveAffIdScript(uri);
                    }
                }

                paymentEngine.Uri = uri;
                PaymentEngine = paymentEngine;
            }
            else
            {
                PaymentEngine = null;
            }

            AllowOfflinePayment = commonData.LocalConfig.AllowPhonePayment;

            CrossPlatform.Tracer.Trace("Upload Engine: Checking uploader is enabled");
            // An upload engine is created, chosen by platform, only when CanUploadShoppingBasket
            // returns true. Otherwise UploadEngine is null, and Order passes that on to the submit
            // dialog.
            if (FileTransferUploadEngine.CanUploadShoppingBasket() == true)
            {
                if (CrossPlatform.OsUtils.IsMac)
                {
                    CrossPlatform.Tracer.Trace("Upload Engine: setting mac file transfer upload engine...");
                    FileTransferUploadEngine_Mac uploadEngine = new FileTransferUploadEngine_Mac();
                    UploadEngine = uploadEngine;
                }
                else
                {
                    CrossPlatform.Tracer.Trace("Upload Engine: setting PC file transfer upload engine...");
                    FileTransferUploadEngine uploadEngine = new FileTransferUploadEngine();
                    UploadEngine = uploadEngine;
                }
                
            }
            else
            {
                UploadEngine = null;
            }

            return true;
        }

        /// <summary>
        /// Scans AlbumsFolder for albums that match the current AlbumTypes and stores them in
        /// OrderItems, returning true when at least one is found. When a non-empty coupon list is
        /// loaded, the items also get coupons that need no code. It relies on Initialize having set
        /// AlbumsFolder and AlbumTypes.
        /// </summary>
        public static bool CollectOrderItems()
        {
            OrderItems = OrderItem.CollectOrderItems(AlbumsFolder, AlbumTypes, OrderItem.IsMatchToOrder, OrderItem.CreateAlbumTypeKey);

            if (OrderItems.Length > 0)
            {
                if (Coupons != null)
                {
                    if (Coupons.Count > 0)
                    {
                        SetCoupons(Coupons, OrderItems);
                    }
                }
            }
            return (OrderItems.Length > 0);
        }

        /// <summary>
        /// Assigns coupons that need no code. Candidates must be available, require no code and
        /// cover a product of an item that still has no coupon, and they are ordered newest
        /// FromDate first. Each distinct AlbumTypeData gets the first candidate listing its product
        /// key; e.g. if older A and newer B both list product P, every item of type P gets B.
        /// </summary>
        static void SetCoupons(IEnumerable<Coupon> coupons, IEnumerable<OrderItem> orderItems)
        {
            var productsKeys = orderItems.Where(orderItem => (orderItem.Coupon == null)).Select(orderItem => orderItem.AlbumTypeData.GetProcuctKey()).Distinct();

            // Items with no coupon-less products leave everything unchanged.
            if (productsKeys.Count() > 0)
            {
                
                // The query is deferred, so it is re-evaluated for each album type that is not yet
                // cached in appliedCoupons.
                var reOrderdCoupons = from c in coupons
                                      where (c.IsAvailable == true) &&
                                            (c.Products.Intersect(productsKeys).Count() > 0) &&
                                            (c.AllowCouponCodes == false)
                                      orderby c.FromDate descending
                                      select c;

                Dictionary<AlbumTypeData, Coupon> appliedCoupons = new Dictionary<AlbumTypeData, Coupon>();
                foreach (OrderItem orderItem in orderItems)
                {
                    AlbumTypeData albumTypeData = orderItem.AlbumTypeData;
                    if (appliedCoupons.ContainsKey(albumTypeData) == false)
                    {
                        string productKey = albumTypeData.GetProcuctKey();
                        foreach (Coupon coupon in reOrderdCoupons)
                        {
                            if (coupon.Products.Contains(productKey))
                            {
                                appliedCoupons.Add(albumTypeData, coupon);
                                break;
                            }
                        }
                    }
                    // The assignment runs for every item whose type found a match, including items
                    // that already had a coupon, and later items of the same type reuse the cached
                    // coupon.
                    if (appliedCoupons.ContainsKey(albumTypeData))
                    {
                        orderItem.Coupon = appliedCoupons[albumTypeData];
                    }
                }
            }
        }

        /// <summary>
        /// Asks the user for a coupon code. Only coupons that are available, require a code and
        /// cover a product of an item still without a coupon are offered; if none qualify, no
        /// dialog opens and false is returned. The ref values are changed only after OK.
        /// </summary>
        public static bool GetCoupon(IEnumerable<Coupon> coupons, IEnumerable<OrderItem> orderItems, bool keepCouponHistory, ref Coupon coupon, ref string couponCode)
        {
            bool success = false;

            var productsKeys = orderItems.Where(orderItem => (orderItem.Coupon == null)).Select(orderItem => orderItem.AlbumTypeData.GetProcuctKey()).Distinct();

            if (productsKeys.Count() > 0)
            {
                // ToList takes a snapshot, so the dialog's validation lambda and the final lookup
                // after OK search the same coupon list.
                var availableCoupons = (from c in coupons
                                        where (c.IsAvailable == true) &&
                                              (c.Products.Intersect(productsKeys).Count() > 0) &&
                                              (c.AllowCouponCodes == true)
                                        orderby c.FromDate descending
                                        select c).ToList();

                if (availableCoupons.Count() > 0)
                {
                    EnterCouponCodeDlgEx dlg = new EnterCouponCodeDlgEx();
                    // Each typed code is accepted only if CouponsEngine.GetCoupon finds it in the
                    // offered list; the same lookup after OK yields the returned coupon.
                    dlg.ValidateCouponCode += new EnterCouponCodeDlgEx.ValidateCouponCodeHandler((string code) => CouponsEngine.GetCoupon(availableCoupons, code, keepCouponHistory) != null);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        coupon = CouponsEngine.GetCoupon(availableCoupons, dlg.CouponCode, keepCouponHistory);
                        couponCode = dlg.CouponCode;
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Builds a basket from the items with a positive quantity, writing order data, finishings,
        /// delivery associations, prices and coupon details into each item's AlbumOrderData before
        /// adding it. If any step throws, the exception text is shown and null is returned.
        /// </summary>
        public static ShoppingBasket CreateShoppingBasket(IEnumerable<OrderItem> items, IEnumerable<DeliveryItem> deliveryItems, Coupon coupon, string couponCode, AlbumMakerEndCustomerData customer, PhotoLabData supplier, string id, PricesFile pricesFile, TaxCalculator taxCalculator)
        {
            ShoppingBasket shoppingBasket = null;

            try
            {
                // ShoppingBasket's currency formatting is static, so these assignments apply to
                // every basket, not just this one.
                ShoppingBasket.CurrencySymbol = ShoppingEngine.CurrencySymbol;
                ShoppingBasket.CurrencyDecimalSeparator = ShoppingEngine.CurrencyDecimalSeparator;
                ShoppingBasket.CurrencyGroupSeparator = ShoppingEngine.CurrencyGroupSeparator;

                shoppingBasket = new ShoppingBasket();
                shoppingBasket.Id = id;
                shoppingBasket.Date = DateTime.Now;
                shoppingBasket.Customer = customer;
                shoppingBasket.Supplier = supplier;
                
                foreach (OrderItem orderItem in items)
                {
                    // Items with zero quantity are skipped entirely and their AlbumOrderData is
                    // left unchanged. Quantity is cast to int both for the copies count and for
                    // pricing.
                    if (orderItem.Quantity > 0)
                    {
                        AlbumOrderData albumOrderData = orderItem.AlbumOrderData;
                        AlbumTypeData albumTypeData = orderItem.AlbumTypeData;
                        int quantity = (int)orderItem.Quantity;
                        List<Finishing> finishings = orderItem.Finishings;

                        albumOrderData.OrderData.Copies = quantity;
                        // The Finishing string is cleared, and the details go to the Finishings
                        // list, which is null rather than empty when nothing applies.
                        albumOrderData.Finishing = string.Empty;

                        List<FinishingEx> albumFinishings = null;

                        if ((finishings != null) && (finishings.Count > 0))
                        {
                            albumFinishings = FinishingEx.GetFinishingCollection(finishings, albumOrderData, albumTypeData);
                        }

                        if ((albumFinishings != null) && (albumFinishings.Count > 0))
                        {
                            albumOrderData.Finishings = albumFinishings;
                        }
                        else
                        {
                            albumOrderData.Finishings = null;
                        }

                        #region Shipment

                        // Shipment and pickup flags and lists are reset before each delivery item
                        // associates itself again, so choices from an earlier basket build do not
                        // carry over.
                        orderItem.AlbumOrderData.Shipment = false;
                        orderItem.AlbumOrderData.ShippedCustomers.Clear();

                        orderItem.AlbumOrderData.Pickup = false;
                        orderItem.AlbumOrderData.PickupPoints.Clear();

                        foreach (DeliveryItem deliveryItem in deliveryItems)
                        {
                            deliveryItem.Associate(orderItem);
                        }
                        #endregion Shipment

                        //create pricedata for each album
                        float price = 0;
                        float albumPrice = 0;
                        float albumBlockPrice = 0;
                        float coverPrice = 0;
                        float finishingPrice = 0;

                        // CalculateAlbumPrice fills the total price and its album, block, cover
                        // and finishing parts through the ref arguments, all of which start at
                        // zero.
                        orderItem.CalculateAlbumPrice(pricesFile, quantity, ref price, ref albumPrice, ref albumBlockPrice, ref coverPrice, ref finishingPrice);
                        
                        // An item's own coupon, assigned by SetCoupons, takes priority. The
                        // entered code coupon applies only to items without one and only when its
                        // products include this item's product key.
                        Coupon itemCoupon = null;
                        if (orderItem.Coupon == null)
                        {
                            if (coupon != null)
                            {
                                string productKey = orderItem.AlbumTypeData.GetProcuctKey();
                                if (TelbeLia.Utilities.Utilities.HasProcuctKey(coupon.Products, productKey))
                                {
                                    itemCoupon = coupon;
                                }                            
                            }
                        }
                        else
                        {
                            itemCoupon = orderItem.Coupon;
                        }


                        
                        float orderDiscount = 0;
                        float priceWithoutDiscount = 0;
                        if (itemCoupon != null)
                        {
                            // With a coupon, the price is recomputed from albumPrice and quantity
                            // and replaces the total from CalculateAlbumPrice. Without a coupon,
                            // that total is kept as both the price and the undiscounted price.
                            itemCoupon.CalculateOrderPrice(albumPrice, quantity, out price, out orderDiscount, out priceWithoutDiscount);
                        }
                        else
                        {
                            orderDiscount = 0;
                            priceWithoutDiscount = price;
                        }

                        // Every stored amount is rounded to two decimals, so 12.3456 becomes
                        // 12.35. TotalPrice equals OrderPrice, which is the price after any
                        // discount.
                        OrderPriceData priceData = new OrderPriceData();

                        AlbumPriceData albumPriceData = OrderPriceData.GetAlbumPriceData(pricesFile, albumOrderData);
                        // BasicPrice and AddPrice keep their defaults when no price entry is found
                        // for the album.
                        if (albumPriceData != null)
                        {
                            priceData.BasicPrice = (float)Math.Round(albumPriceData.BasicPrice, 2);
                            priceData.AddPrice = (float)Math.Round(albumPriceData.AddPrice, 2);
                        }


                        priceData.AlbumBlockPrice = (float)Math.Round(albumBlockPrice, 2);
                        priceData.CoverPrice = (float)Math.Round(coverPrice, 2);
                        priceData.FinishingPrice = (float)Math.Round(finishingPrice, 2);
                        priceData.AlbumPrice = (float)Math.Round(albumPrice, 2);

                        priceData.OrderPrice = (float)Math.Round(price, 2);
                        priceData.Discount = (float)Math.Round(orderDiscount, 2);

                        priceData.TotalPrice = priceData.OrderPrice;

                        albumOrderData.PriceData = priceData;

                        albumOrderData.OrderData.TotalPrice = albumOrderData.PriceData.TotalPrice;

                        if (itemCoupon != null)
                        {
                            CouponEx couponEx = new CouponEx();
                            
                            couponEx.OrderPrice = (float)Math.Round(price, 2);
                            couponEx.OrderDiscount = (float)Math.Round(orderDiscount, 2);
                            couponEx.OrderPriceWithoutDiscount = (float)Math.Round(priceWithoutDiscount, 2);
                            // A code coupon is recorded with its name, description, kind and the
                            // entered code. An automatic coupon keeps only the amounts, with empty
                            // text fields.
                            if (itemCoupon.AllowCouponCodes)
                            {
                                couponEx.Name = itemCoupon.Name;
                                couponEx.Code = couponCode;
                                couponEx.Description = itemCoupon.Description;
                                couponEx.Kind = CouponFactory.GetItem(itemCoupon).Text;
                            }
                            else
                            {
                                couponEx.Name = string.Empty;
                                couponEx.Code = string.Empty;
                                couponEx.Description = string.Empty;
                                couponEx.Kind = string.Empty;
                            }
                            albumOrderData.Coupon = couponEx;
                        }
                        else
                        {
                            albumOrderData.Coupon = null;
                        }

                        // Every album's comment is taken from the application's global text table.
                        albumOrderData.OrderData.Comment = ApplicationTexts.Global.Text(63148);

                        shoppingBasket.Albums.Add(albumOrderData);
                    }
                }

                // After all albums are added, each delivery item associates with the whole basket.
                // The tax calculator is then attached, but no taxes are computed here.
                foreach (DeliveryItem deliveryItem in deliveryItems)
                {
                    deliveryItem.Associate(shoppingBasket);
                }

                shoppingBasket.TaxCalculator = taxCalculator;                
            }
            catch (Exception ex)
            {
                // The partial basket is discarded, but items processed before the failure keep the
                // changes already written to their AlbumOrderData.
                shoppingBasket = null;
                MessageBox.Show(ex.ToString(), "Exception");
            }
            return shoppingBasket;
        }

        /// <summary>
        /// On Mac, Order stores the submit dialog here instead of showing it modally, so callers
        /// reach it through SubmitDlg.
        /// </summary>
        static SubmitDlgEx m_SubmitDlg = null;        
        public static SubmitDlgEx SubmitDlg { get { return m_SubmitDlg; } }

        /// <summary>
        /// Mac customer dialog state: DisplayCustomerDialog stores the dialog and the data object
        /// being edited, and DisplayCustomerDialog_End copies the dialog's fields back into that
        /// object.
        /// </summary>
        static HomeCustomerDlg m_CustomerDlg = null;
        public static HomeCustomerDlg CustomerDlg { get { return m_CustomerDlg; } }
        static AlbumMakerEndCustomerData m_CustomerData = null;
        public static AlbumMakerEndCustomerData CustomerData { get { return m_CustomerData; } }

        /// <summary>
        /// After DisplayCustomerDialog() is called, this method get the return value of the dialog in MAC. 
        /// </summary>
        private static bool m_LastCustomerDataDialogResult = false;
        public static bool LastCustomerDataDialogResult
        {
            get
            {
                return m_LastCustomerDataDialogResult;
            }
            set
            {
                m_LastCustomerDataDialogResult = value;
            }
        }
        /// <summary>
        /// Copies the dialog's fields into customerData and returns the same object. Some pairs
        /// differ in name: Phone1 goes to Phone, Phone2 to Cellular, Neighborhood to StreetNumber
        /// and Zip to ZipCode. BirthDate is copied only when the dialog allows it.
        /// </summary>
        internal static AlbumMakerEndCustomerData GetCustromerData(HomeCustomerDlg customerDlg, AlbumMakerEndCustomerData customerData)
        {
            customerData.Titel = customerDlg.Title;
            customerData.FirstName = customerDlg.FirstName;
            customerData.MiddleName = customerDlg.MiddleName;
            customerData.LastName = customerDlg.LastName;
            if (customerDlg.AllowBirthDate)
            {
                customerData.BirthDate = customerDlg.BirthDate;
            }
            customerData.Phone = customerDlg.Phone1;
            customerData.Cellular = customerDlg.Phone2;
            customerData.Email = customerDlg.Email;
            customerData.Street = customerDlg.Street;
            customerData.City = customerDlg.City;
            customerData.StreetNumber = customerDlg.Neighborhood;
            customerData.ZipCode = customerDlg.Zip;
            customerData.State = customerDlg.State;
            customerData.Country = customerDlg.Country;
            return customerData;
        }

        /// <summary>
        /// Mirror of GetCustromerData with the same pairings. A BirthDate equal to
        /// DateTime.MinValue counts as unset and leaves the dialog's date as it is.
        /// </summary>
        internal static AlbumMakerEndCustomerData SetCustromerData(HomeCustomerDlg customerDlg, AlbumMakerEndCustomerData customerData)
        {
            customerDlg.Title = customerData.Titel;
            customerDlg.FirstName = customerData.FirstName;
            customerDlg.MiddleName = customerData.MiddleName;
            customerDlg.LastName = customerData.LastName;
            if (customerDlg.AllowBirthDate)
            {
                if (customerData.BirthDate != DateTime.MinValue)
                {
                    customerDlg.BirthDate = customerData.BirthDate;
                }
            }
            customerDlg.Phone1 = customerData.Phone;
            customerDlg.Phone2 = customerData.Cellular;
            customerDlg.Email = customerData.Email;
            customerDlg.Street = customerData.Street;
            customerDlg.City = customerData.City;
            customerDlg.Neighborhood = customerData.StreetNumber;
            customerDlg.Zip = customerData.ZipCode;
            customerDlg.State = customerData.State;
            customerDlg.Country = customerData.Country;
            return customerData;
        }

       
        /// <summary>
        /// Sets up the dialog's mandatory-field rules, titles and country list from localConfig and
        /// preloads customerData. On Windows it shows the dialog modally, copies the fields back
        /// only on OK and disposes it. On Mac it stores the dialog and data in static fields and
        /// always returns false.
        /// </summary>
        internal static bool DisplayCustomerDialog(AlbumMakerEndCustomerData customerData, LocalCommonData localConfig)
        {
            HomeCustomerDlg customerDlg = new HomeCustomerDlg();

            customerDlg.ValidState = localConfig.MandatoryState;
            customerDlg.ValidCountry = localConfig.MandatoryCountry;
            customerDlg.ValidZip = localConfig.MandatoryZipCode;
            customerDlg.ValidPhone2 = localConfig.MandatoryPhone2;
            // The birth date field exists only when it is mandatory, and both copy methods skip it
            // otherwise.
            customerDlg.AllowBirthDate = localConfig.MandatoryBirthDate;

            if (localConfig.Titles != null)
            {
                customerDlg.Titles = localConfig.Titles.ToArray();
            }
            else
            {
                customerDlg.Titles = null;
            }

            // With a country list the combo is an editable drop-down, and a missing list is built
            // and cached in Countries. Without one, the combo uses Simple style and has no
            // entries.
            if (localConfig.DisplayCountriesList)
            {
                customerDlg.CountreisStyle = ComboBoxStyle.DropDown;
                if (Countries == null)
                {
                    Dictionary<int, string> countriesMap = ShoppingUtils.GetCountriesMap(localConfig.Lang);
                    Countries = new string[countriesMap.Values.Count];
                    countriesMap.Values.CopyTo(Countries, 0);
                    Array.Sort(Countries);
                }
                customerDlg.Countries = Countries;
            }
            else
            {
                customerDlg.CountreisStyle = ComboBoxStyle.Simple;
                customerDlg.Countries = null;
            }

            SetCustromerData(customerDlg, customerData);
            
            
            bool success = false;

            if (CrossPlatform.OsUtils.IsMac)
            {
                m_CustomerDlg = customerDlg;
                m_CustomerData = customerData;
               
            }
            else
            {
                if (customerDlg.ShowDialog() == DialogResult.OK)
                {
                    GetCustromerData(customerDlg, customerData);
                    success = true;
                }
                customerDlg.Dispose();
            }
            
            
            
            return success;
        }


        /// <summary>
        /// Uses the LocalConfig that Initialize assigns before it checks the customer.
        /// </summary>
        internal static bool DisplayCustomerDialog(AlbumMakerEndCustomerData customerData)
        {
            return DisplayCustomerDialog(customerData, LocalConfig);
        }

        /// <summary>
        /// Mac completion hook. On success it copies the dialog's fields into m_CustomerData, which
        /// it reads from m_CustomerDlg, so it must follow DisplayCustomerDialog. It then drops the
        /// dialog and records the result for the next Initialize call.
        /// </summary>
        internal static void DisplayCustomerDialog_End(bool success)
        {
            if (success)
            {
                GetCustromerData(m_CustomerDlg, m_CustomerData);
            }

            
            m_CustomerDlg = null;
            m_LastCustomerDataDialogResult = success;
        }

        /// <summary>
        /// Only the first and last name are required, and every other field may be empty.
        /// </summary>
        private static bool IsValid(AlbumMakerEndCustomerData customerData)
        {
            bool valid = true;
            if (String.IsNullOrEmpty(customerData.FirstName) || String.IsNullOrEmpty(customerData.LastName))
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Fills a new SubmitDlgEx with the state gathered by Initialize and CollectOrderItems. On
        /// Windows it returns true only for OK. On Mac the dialog is initialised without being
        /// shown, stored in SubmitDlg, and true is returned.
        /// </summary>
        public static bool Order(AlbumOrderData albumOrderData)
        {
            var appPath = CrossPlatform.OsUtils.ApplicationStartup;
            var success = true;

            SubmitDlgEx submitDlg = new SubmitDlgEx();

            //albums data
            submitDlg.AlbumTypes = AlbumTypes;
            submitDlg.OrderItems = OrderItems;
            submitDlg.Shipments = Shipments;
            submitDlg.AlbumsFolder = AlbumsFolder;
            submitDlg.BasketsFolder = BasketsFolder;

            submitDlg.PricesFile = PricesFile;

            submitDlg.Customer = Customer;

            submitDlg.Supplier = Supplier;
            submitDlg.ZipPassword = ZipPassword;
            submitDlg.PaymentEngine = PaymentEngine;

            CrossPlatform.Tracer.Trace("Upload Engine: setting upload engine. upload engine is null ? " + (UploadEngine == null).ToString());
            submitDlg.UploadEngine = UploadEngine;
            submitDlg.AllowOfflinePayment = AllowOfflinePayment;

            submitDlg.AllowSelfDelivery = AllowSelfDelivery;
            submitDlg.SelfDleiveryItems = SelfDleiveryItems;

            // When an album is given, the first order item whose order number matches it, ignoring
            // case, is added to the dialog's selected items; the break means at most one item is
            // added.
            if (albumOrderData != null)
            {
                List<OrderItem> selectedItems = new List<OrderItem>();
                foreach (OrderItem orderItem in submitDlg.OrderItems)
                {
                    if (String.Compare(orderItem.AlbumOrderData.OrderData.Number, albumOrderData.OrderData.Number,
                                        true, CultureInfo.InvariantCulture) == 0)
                    {
                        submitDlg.SelectedItems.Add(orderItem);
                        break;
                    }
                }
            }
            submitDlg.Coupons = Coupons;
            
            if (CrossPlatform.OsUtils.IsMac)
            {
                m_SubmitDlg = submitDlg;
                m_SubmitDlg.InitWithoutShowing();
            }
            else
            {
                success = (submitDlg.ShowDialog() == DialogResult.OK);
            }

            return success;
        }

    }
}
