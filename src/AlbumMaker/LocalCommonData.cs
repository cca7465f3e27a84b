/*
 * Keeps the application's local settings: on/off flags, folder paths, web addresses, payment
 * options, and numbered lists of taxes and titles. Init stores a file path and loads that file.
 * ReadFromFile fills the fields from "KEY = value" lines, with taxes and titles read through
 * MultiListCfgFileParser, and WriteToFile writes them back in the same form. Reading also sets
 * static members of UpdateManagerAgent and OrderIdManager, so those values are shared beyond this
 * instance. The nested Tax class packs one tax into a separator-joined string, and its TaxMethod
 * picks a method by index into lazily built static lists that give a pricing type and a value
 * range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;

namespace AlbumMaker
{
	/// <summary>
	/// Each setting has a key constant, a protected field whose initializer is its default, and a
	/// property. ReadFromFile only overwrites fields whose keys appear in the file. Reading a
	/// second file into the same instance therefore keeps earlier values for any key that file
	/// lacks, while the tax and title lists are cleared and rebuilt.
	/// </summary>
	public class LocalCommonData
	{
		/// <summary>
		/// Leaves every setting at its field default; Init or ReadFromFile must run before the
		/// values reflect a file.
		/// </summary>
		public LocalCommonData()
		{
		}

        /// <summary>
        /// One tax entry: a display name, a numeric value and a TaxMethod that says how the value
        /// is applied. StringFromTax and TaxFromString turn it into one line of settings text and
        /// back.
        /// </summary>
        public class Tax
        {
            /// <summary>
            /// Joins the three parts of a serialized tax. TaxFromString splits on the whole marker
            /// text, so single characters from it inside a name do no harm, but a name must not
            /// contain the full marker or it would be split there.
            /// </summary>
            private const string PARSE_SEPARATOR = "<**SEP**>";

            public Tax()
            {
            }

            private string m_name = string.Empty;

            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }


            /// <summary>
            /// Stored as given; this class does not check it against the Method's
            /// TaxPricingMethodMinValue or TaxPricingMethodMaxValue.
            /// </summary>
            private float m_value = 0.0f;

            public float Value
            {
                get { return m_value; }
                set { m_value = value; }
            }

            /// <summary>
            /// Starts as a TaxMethod at method index 0.
            /// </summary>
            private TaxMethod m_type = new TaxMethod();

            public TaxMethod Method
            {
                get { return m_type; }
                set
                {
                    // A null assignment resets the method to index 0 instead of storing null, so
                    // Method.MethodIndex can always be read without a check.
                    if (value == null)
                        value = new TaxMethod();
                    m_type = value;
                }
            }

            /// <summary>
            /// Copies the name and value and builds a fresh TaxMethod from the index, so changing
            /// the clone's method does not change this tax's method.
            /// </summary>
            public Tax Clone()
            {
                return new Tax()
                {
                    Name = Name,
                    Value = Value,
                    Method = new TaxMethod(Method.MethodIndex)
                };
            }

            /// <summary>
            /// Produces the name, the value and the method index joined by PARSE_SEPARATOR, in
            /// exactly the order TaxFromString reads them back.
            /// </summary>
            public string StringFromTax()
            {
                string str = Name;
                str += PARSE_SEPARATOR + CultureSupport.FromDouble(Value, 2);
                // Stores the position in the method list, not the enum value, so the saved text
                // depends on the order of TaxMethod's lists.
                str += PARSE_SEPARATOR + Method.MethodIndex.ToString();
                return str;
            }

            /// <summary>
            /// Rebuilds a tax from StringFromTax output. It returns null instead of throwing when
            /// the text has fewer than three parts or an empty name, or when the value or the index
            /// fails to parse. ReadFromFile relies on that null to end its loop over numbered tax
            /// entries.
            /// </summary>
            public static Tax TaxFromString(string str)
            {
                // StringSplitOptions.None keeps empty parts, so text that starts with the marker
                // gives an empty first part, which the name check below rejects; parts after the
                // third are ignored.
                string[] strParts = str.Split(new string[] { PARSE_SEPARATOR }, StringSplitOptions.None);
                if (strParts.Length < 3)
                    return null;
                Tax ctax = new Tax();
                try
                {
                    if (strParts[0] == string.Empty)
                        return null;
                    ctax.Name = strParts[0];
                    ctax.Value = (float)CultureSupport.ToDouble("" + strParts[1]);
                    // The MethodIndex setter clamps rather than throws, so an index such as -1 or
                    // one past the last method becomes 0.
                    ctax.Method.MethodIndex = int.Parse(strParts[2]);
                }
                catch (Exception e)
                {
                    // The exception is dropped; any parse failure inside the try yields null, just
                    // like a line with too few parts.
                    string msg = e.Message;
                    return null;
                }

                return ctax;
            }

            /// <summary>
            /// Its members, as listed by EnumEx.GetAllElements, make up TaxMethod's method list.
            /// The position in that list, not the numeric value, is what StringFromTax saves.
            /// </summary>
            public enum TaxMethodType
            {
                Added_To_Sum = 53701,
            }

            /// <summary>
            /// Says whether a tax value is a percentage or a fixed price; InitPricingTypes pairs
            /// each member, by its position in EnumEx.GetAllElements, with a minimum and a maximum
            /// value.
            /// </summary>
            public enum TaxMethodPricingType
            {
                Percentage = 53750,
                Price = 53751,
            }

            /// <summary>
            /// Selects one tax method by index. All instances share static lists, built once by
            /// InitTaxMethods, that are indexed in parallel by method index: the method types and
            /// the pricing type of each method. A second static list of pricing types, with
            /// matching minimum and maximum lists, turns a pricing type into its allowed range.
            /// </summary>
            public class TaxMethod
            {
                /// <summary>
                /// Null until InitTaxMethods runs; this field being null is the sign that none of
                /// the static lists has been built yet.
                /// </summary>
                private static List<TaxMethodType> m_TaxMethodTypes = null;
                /// <summary>
                /// Pricing type per method index: entry i belongs to the method at position i of
                /// m_TaxMethodTypes.
                /// </summary>
                private static List<TaxMethodPricingType> m_TaxMethodPricingTypes = null;
                /// <summary>
                /// Returns a fresh array copy on every call, so callers cannot change the shared
                /// list; Init calls it for its bounds check each time an index is set.
                /// </summary>
                public static TaxMethodType[] TaxMethodTypes
                {
                    get
                    {
                        InitTaxMethods();
                        return m_TaxMethodTypes.ToArray();
                    }
                }

                /// <summary>
                /// Builds one TaxMethod per index and takes its display name, so the names come out
                /// in the same order as TaxMethodTypes and a position picked from them can be
                /// passed straight to MethodIndex.
                /// </summary>
                public static string[] TaxMethodNames
                {
                    get
                    {
                        InitTaxMethods();
                        List<string> retval = new List<string>();
                        for (int i = 0; i < m_TaxMethodTypes.Count; i++)
                        {
                            TaxMethod t = new TaxMethod(i);
                            retval.Add(t.TaxMethodName);
                        }
                        return retval.ToArray();
                    }
                }

                /// <summary>
                /// Pricing types in EnumEx order. A position here indexes the min and max lists
                /// below and is separate from the per-method list m_TaxMethodPricingTypes.
                /// </summary>
                private static List<TaxMethodPricingType> m_TaxMethodPricingList = null;
                /// <summary>
                /// Lowest allowed value per pricing type, matched by position in
                /// m_TaxMethodPricingList.
                /// </summary>
                private static List<float> m_TaxMethodPricingTypesMinVal = null;
                /// <summary>
                /// Highest allowed value per pricing type, matched by position in
                /// m_TaxMethodPricingList.
                /// </summary>
                private static List<float> m_TaxMethodPricingTypesMaxVal = null;
                /// <summary>
                /// Returns a copy of the per-method pricing-type list m_TaxMethodPricingTypes,
                /// entry i for method index i; the numeric maximums come from
                /// TaxPricingMethodMaxValue instead.
                /// </summary>
                public static TaxMethodPricingType[] TaxMethodMaxValues
                {
                    get
                    {
                        InitTaxMethods();
                        return m_TaxMethodPricingTypes.ToArray();
                    }
                }

                /// <summary>
                /// Builds every static list on first use and does nothing afterwards. Each
                /// constructor and each public static property calls it first, because the instance
                /// members index these lists directly.
                /// </summary>
                private static void InitTaxMethods()
                {
                    if (m_TaxMethodTypes != null) return;
                    // The method list is whatever EnumEx.GetAllElements yields for TaxMethodType,
                    // in that order; method index i means element i.
                    m_TaxMethodTypes = new List<TaxMethodType>(EnumEx.GetAllElements<TaxMethodType>());
                    // Pricing type for method indexes 0 to 4, matched by position: Percentage for
                    // the first four and Price for the fifth.
                    m_TaxMethodPricingTypes = new List<TaxMethodPricingType>(new TaxMethodPricingType[] { 
                                                                                            TaxMethodPricingType.Percentage,
                                                                                            TaxMethodPricingType.Percentage,
                                                                                            TaxMethodPricingType.Percentage,
                                                                                            TaxMethodPricingType.Percentage,
                                                                                            TaxMethodPricingType.Price }
                                                                                     );
                    // Called only from here and only on the first build, so the pricing range
                    // lists are created once, together with the method lists.
                    InitPricingTypes();
                }

                /// <summary>
                /// Fills the pricing-type list and its min and max lists; the three must keep the
                /// same length and order, because they are read by shared position.
                /// </summary>
                private static void InitPricingTypes()
                {
                    m_TaxMethodPricingList = new List<TaxMethodPricingType>(EnumEx.GetAllElements<TaxMethodPricingType>());
                    // Paired by position with m_TaxMethodPricingList. If EnumEx lists Percentage
                    // first and Price second, a percentage ranges from 0.1 to 100 and a price from
                    // 0.01 to float.MaxValue.
                    m_TaxMethodPricingTypesMinVal = new List<float>(new float[] { 0.1f, 0.01f });
                    m_TaxMethodPricingTypesMaxVal = new List<float>(new float[] { 100, float.MaxValue });
                }

                /// <summary>
                /// Maps a pricing type to its position in m_TaxMethodPricingList, the index used
                /// for the min and max lists. A type not found there falls back to position 0
                /// instead of -1, which would throw when used as a list index.
                /// </summary>
                private static int GetMethodPricingTypeIndex(TaxMethodPricingType pricingType)
                {
                    int index = m_TaxMethodPricingList.IndexOf(pricingType);
                    if (index < 0)
                        return 0;
                    return index;
                }

                /// <summary>
                /// Written only through Init, which keeps it inside the method list or sets it to
                /// 0.
                /// </summary>
                private int m_MethodIndex = 0;
                public int MethodIndex
                {
                    get { return m_MethodIndex; }
                    set
                    {
                        // Out-of-range values are replaced by 0, not rejected, so reading
                        // MethodIndex right after setting it can return a different number.
                        Init(value);
                    }
                }

                /// <summary>
                /// Method index 0, the first element of TaxMethodTypes.
                /// </summary>
                public TaxMethod()
                {
                    LocalCommonData.Tax.TaxMethod.InitTaxMethods();
                    Init(0);
                }

                /// <summary>
                /// An enum value missing from the method list gives IndexOf -1, which Init turns
                /// into index 0.
                /// </summary>
                public TaxMethod(TaxMethodType type)
                {
                    LocalCommonData.Tax.TaxMethod.InitTaxMethods();
                    Init(m_TaxMethodTypes.IndexOf(type));
                }

                /// <summary>
                /// Used by Clone and TaxMethodNames; the index is clamped the same way as through
                /// MethodIndex.
                /// </summary>
                public TaxMethod(int method_index)
                {
                    LocalCommonData.Tax.TaxMethod.InitTaxMethods();
                    Init(method_index);
                }

                /// <summary>
                /// Every constructor and the MethodIndex setter end here. With a method list of
                /// length 3, for example, 2 is kept, but 3 and -1 become 0.
                /// </summary>
                private void Init(int method_index)
                {
                    if (method_index < 0 || method_index >= TaxMethodTypes.Length)
                        method_index = 0;
                    m_MethodIndex = method_index;
                }

                /// <summary>
                /// Looks up the enum value for the stored index; the index was clamped when it was
                /// assigned, so this lookup stays inside the list.
                /// </summary>
                public TaxMethodType TaxMethodType
                {
                    get
                    {
                        return TaxMethodTypes[m_MethodIndex];
                    }
                }

                /// <summary>
                /// Prefers the localized text from EnumEx.ToLangString. When that is empty, it
                /// falls back to the enum name with underscores turned into spaces, so Added_To_Sum
                /// shows as "Added To Sum".
                /// </summary>
                public string TaxMethodName
                {
                    get
                    {
                        string retval = EnumEx.ToLangString(m_TaxMethodTypes[m_MethodIndex]);
                        if (retval == string.Empty)
                            retval = m_TaxMethodTypes[m_MethodIndex].ToString().Replace("_", " ");
                        return retval;
                    }
                }

                /// <summary>
                /// Reads the pricing type for the stored method index, through a fresh copy of the
                /// static list.
                /// </summary>
                public TaxMethodPricingType TaxPricingMethod
                {
                    get
                    {
                        return TaxMethodMaxValues[m_MethodIndex];
                    }
                }

                /// <summary>
                /// Uses the same localization and fallback rule as TaxMethodName on this method's
                /// pricing type. Percentage and Price contain no underscores, so the fallback is
                /// the plain enum name.
                /// </summary>
                public string TaxPricingMethodName
                {
                    get
                    {
                        string retval = EnumEx.ToLangString(m_TaxMethodPricingTypes[m_MethodIndex]);
                        if (retval == string.Empty)
                            retval = m_TaxMethodPricingTypes[m_MethodIndex].ToString().Replace("_", " ");
                        return retval;
                    }
                }

                /// <summary>
                /// Two lookups: the method index gives its pricing type, then that type's position
                /// in m_TaxMethodPricingList indexes the minimum list. A Percentage method gets 0.1
                /// when Percentage sits at position 0.
                /// </summary>
                public float TaxPricingMethodMinValue
                {
                    get
                    {
                        return m_TaxMethodPricingTypesMinVal[GetMethodPricingTypeIndex(m_TaxMethodPricingTypes[m_MethodIndex])];
                    }
                }

                /// <summary>
                /// The same two lookups into the maximum list. A Price method gets float.MaxValue
                /// when Price sits at position 1, so a price-based tax has no practical upper
                /// bound.
                /// </summary>
                public float TaxPricingMethodMaxValue
                {
                    get
                    {
                        return m_TaxMethodPricingTypesMaxVal[GetMethodPricingTypeIndex(m_TaxMethodPricingTypes[m_MethodIndex])];
                    }
                }
            }
        }

                
        // TelbeLia parameters defines
        public const string PAYMENT_SUPPLIER_PELECARD = "pelecard";

        /// <summary>
        /// Key names in the settings file. Each is matched case-sensitively against the trimmed
        /// text before the first '=' of a line, and WriteToFile writes the same names.
        /// </summary>
        protected const string LAST_ORDER_ID = "LAST_ORDER_ID";
        protected const string BASE_FOLDER = "BASE_FOLDER";
        protected const string DEFAULT_ALBUM_TYPE = "DEFAULT_ALBUM_TYPE";
		protected const string DEFAULT_TEMPLATE_SET_PAGE_NAME = "DEFAULT_TEMPLATE_SET_PAGE_NAME";
		protected const string DOWNLOADED_CONFIG_NAME = "DOWNLOADED_CONFIG_NAME";
		protected const string LAST_CONFIG_NAME = "LAST_CONFIG_NAME";
		protected const string LAST_PRICES_NAME = "LAST_PRICES_NAME";
        protected const string LAST_COUPON_FILE = "LAST_COUPON_FILE";
        protected const string LAST_FINISHING_FILE = "LAST_FINISHING_FILE";
        protected const string LAST_SHIPMENT_FILE = "LAST_SHIPMENT_FILE";
        protected const string LAST_PICTURE_FOLDER = "LAST_PICTURE_FOLDER";
		protected const string UPLOADED_ORDERS_FOLDER = "UPLOADED_ORDERS_FOLDER";
        protected const string BASE_SUBMIT_FOLDER = "BASE_SUBMIT_FOLDER";
		protected const string LANG = "LANG";
		protected const string MAX_IMAGE_SIZE = "MAX_IMAGE_SIZE";
		protected const string AUTO_CHECK_FTP = "AUTO_CHECK_FTP";
		protected const string DISPLAY_ORDER_ID_DLG = "DISPLAY_ORDER_ID_DLG";
        protected const string ENABLE_ADVANCED_MODE = "ENABLE_ADVANCED_MODE";
		protected const string ASK_USER_NUMBER = "ASK_USER_NUMBER";
		protected const string REGISTER_TELBELIA = "REGISTER_TELBELIA";
        protected const string DISPLAY_COLOR_CORRECTION = "DISPLAY_COLOR_CORRECTION";
        protected const string DISPLAY_CD_OUTPUT = "DISPLAY_CD_OUTPUT";
        protected const string BG_FILE_NAME = "BG_FILE_NAME";
        protected const string LOGO_FILE_NAME = "LOGO_FILE_NAME";
        protected const string INSTALL_INITIALIZED = "INSTALL_INITIALIZED";

        /// <summary>
        /// Payment options: the switches are saved as "1" or "0", and the supplier code and phone
        /// strings are saved as they stand.
        /// </summary>
        protected const string ALLOW_PHONE_PAYMENT = "ALLOW_PHONE_PAYMENT";
        protected const string ALLOW_UPLOAD_ON_PHONE_PAYMENT = "ALLOW_UPLOAD_ON_PHONE_PAYMENT";
        protected const string ALLOW_CREDIT_CARD_PAYMENT = "ALLOW_CREDIT_CARD_PAYMENT";
        protected const string PAYMENT_SUPPLIER = "PAYMENT_SUPPLIER";
        protected const string PAYMENT_SUPPLIER_CODE = "PAYMENT_SUPPLIER_CODE";
        protected const string PAYMENT_SUPPORT_PHONE = "PAYMENT_SUPPORT_PHONE";
        protected const string CONTINUE_ON_PAYMENT_FAILURE = "CONTINUE_ON_PAYMENT_FAILURE";

        /// <summary>
        /// Switches saved as "1" or "0"; each field defaults to true, except the one for
        /// JAVA_SCRIPT_PAY itself, which defaults to false.
        /// </summary>
        protected const string JAVA_SCRIPT_PAY = "JAVA_SCRIPT_PAY";
        protected const string JAVA_SCRIPT_PAY_COLOR_CORRECTION = "JAVA_SCRIPT_PAY_COLOR_CORRECTION";
        protected const string JAVA_SCRIPT_PAY_COMMENT = "JAVA_SCRIPT_PAY_COMMENT";
        protected const string JAVA_SCRIPT_PAY_CONTACT_DETAILS = "JAVA_SCRIPT_PAY_CONTACT_DETAILS";
        protected const string JAVA_SCRIPT_PAY_COVER_TYPE = "JAVA_SCRIPT_PAY_COVER_TYPE";
        protected const string JAVA_SCRIPT_PAY_FINISHING = "JAVA_SCRIPT_PAY_FINISHING";
        protected const string JAVA_SCRIPT_PAY_ORDER_TYPE = "JAVA_SCRIPT_PAY_ORDER_TYPE";
        protected const string JAVA_SCRIPT_PAY_PAYMENT_TYPE = "JAVA_SCRIPT_PAY_PAYMENT_TYPE";
        protected const string JAVA_SCRIPT_PAY_PREVIEW = "JAVA_SCRIPT_PAY_PREVIEW";
        protected const string JAVA_SCRIPT_PAY_REPORT = "JAVA_SCRIPT_PAY_REPORT";
        protected const string JAVA_SCRIPT_PAY_SHIPMENT_PICKUP = "JAVA_SCRIPT_PAY_SHIPMENT_PICKUP";
        protected const string JAVA_SCRIPT_PAY_COPIES = "JAVA_SCRIPT_PAY_COPIES";
        protected const string JAVA_SCRIPT_PAY_CD = "JAVA_SCRIPT_PAY_CD";

        /// <summary>
        /// FTP payment folders and addresses plus further feature switches; string values are kept
        /// exactly as read, after trimming.
        /// </summary>
        protected const string FTP_PAY = "FTP_PAY";
        protected const string FTP_PAY_DIR = "FTP_PAY_DIR";
        protected const string FTP_PAY_RESULT_DIR = "FTP_PAY_RESULT_DIR";
        protected const string FTP_PAY_URL = "FTP_PAY_URL";
        protected const string FTP_CD_URL = "FTP_CD_URL";
        protected const string ORDER_SKD = "ORDER_SKD";
        protected const string ENCRYP_SKD = "ENCRYP_SKD";
        protected const string ALLOW_SHOPPING_BASKET = "ALLOW_SHOPPING_BASKET";
        protected const string ALLOW_ORDER_SHIPMENT = "ALLOW_ORDER_SHIPMENT";
        protected const string ALLOW_MULTIPLE_SHIPMENT = "ALLOW_MULTIPLE_SHIPMENT";
        protected const string ALLOW_ORDER_SELF_PICKUP = "ALLOW_ORDER_SELF_PICKUP";
        protected const string ALLOW_ORDER_SELF_PICKUP_POINTS = "ALLOW_ORDER_SELF_PICKUP_POINTS";
        protected const string DISPLAY_FILE_NAMES_IN_PREVIEW = "DISPLAY_FILE_NAMES_IN_PREVIEW";
        protected const string DISPLAY_TEXT_INSTEAD_OF_PRICE = "DISPLAY_TEXT_INSTEAD_OF_PRICE";
        protected const string ALLOW_ORDER_DISCOUNT = "ALLOW_ORDER_DISCOUNT";
        protected const string HIDE_SHIPMENT = "HIDE_SHIPMENT";
        protected const string SDK_WORKFLOW = "SDK_WORKFLOW";
        protected const string DISPLAY_USER_DETAILS = "DISPLAY_USER_DETAILS";

        /// <summary>
        /// Public, unlike most keys; their values are single characters held in UpdateManagerAgent
        /// rather than in this class.
        /// </summary>
        public const string FTP_SEPARATOR_A = "FTP_SEPARATOR_A";
        public const string FTP_SEPARATOR_B = "FTP_SEPARATOR_B";

        /// <summary>
        /// Public keys whose integer values are stored in static OrderIdManager properties, so
        /// reading a file changes them for every user of OrderIdManager.
        /// </summary>
        public const string ORDERID_BASE_NUM = "ORDERID_BASE_NUM";
        public const string ORDERID_CHAR_LENGTH = "ORDERID_CHAR_LENGTH";
        public const string ORDERID_DATE_BASE_NUM = "ORDERID_DATE_BASE_NUM";
        public const string ORDERID_DATE_CHAR_LENGTH = "ORDERID_DATE_CHAR_LENGTH";

        // UI texts defines
        protected const string MAIN_LAB_NAME = "MAIN_LAB_NAME";

        // Online workflow parameters defines
        protected const string WELCOME_URL = "WELCOME_URL";
        protected const string DEMO_URL = "DEMO_URL";
        protected const string DEMO_URL_EX = "DEMO_URL_EX";
        protected const string PRICES_URL = "PRICES_URL";
        protected const string SHIP_PRICES_URL = "SHIP_PRICES_URL";
        protected const string CONTENT_URL = "CONTENT_URL";
        protected const string GRID_SIZE = "GRID_SIZE";

        protected const string PHOTOSHARE_WORKFLOW = "PHOTOSHARE_WORKFLOW";

        protected const string EXTERNAL_BROWSER = "EXTERNAL_BROWSER";

        // Optical effects in order wizard
        protected const string DISPLAY_CREATE_EXPLANATION_SCREEN = "DISPLAY_CREATE_EXPLANATION_SCREEN";
        protected const string DISPLAY_ORDER_EXPLANATION_SCREEN = "DISPLAY_ORDER_EXPLANATION_SCREEN";
        protected const string DISPLAY_COUNTRIES_LIST = "DISPLAY_COUNTRIES_LIST";
        protected const string ALLOW_FLASH_PREVIEW = "ALLOW_FLASH_PREVIEW";
        protected const string ALLOW_RED_EYE_CORRECTION = "ALLOW_RED_EYE_CORRECTION";
        protected const string ALLOW_COLOR_CORRECTION = "ALLOW_COLOR_CORRECTION";

        // iSetup defines
        protected const string LAST_CONFIG_FOLDER = "LAST_CONFIG_FOLDER";
        protected const string LAST_PRICE_FOLDER = "LAST_PRICE_FOLDER";
        protected const string LAST_SETUP_FILE = "LAST_SETUP_FILE";
        /// <summary>
        /// TAX_ENABLED and TITLE_ENABLED hold "1" or "0". TAX_STRING and TITLE_STRING are prefixes
        /// numbered from 1, such as TAX_STRING1 and TAX_STRING2, and are looked up through the
        /// parser rather than the line loop.
        /// </summary>
        protected const string TAX_ENABLED = "TAX_ENABLED";
        protected const string TAX_STRING = "TAX_STRING";
        protected const string TITLE_ENABLED = "TITLE_ENABLED";
        protected const string TITLE_STRING = "TITLE_STRING";

        /// <summary>
        /// Switches for which address and contact fields are required; all default to false.
        /// </summary>
        protected const string MANDATORY_ZIP_CODE = "MANDATORY_ZIP_CODE";
        protected const string MANDATORY_STATE = "MANDATORY_STATE";
        protected const string MANDATORY_COUNTRY = "MANDATORY_COUNTRY";
        protected const string MANDATORY_BIRTH_DATE = "MANDATORY_BIRTH_DATE";
        protected const string MANDATORY_PHONE2 = "MANDATORY_PHONE2";

        /// <summary>
        /// The path given to Init; the parameterless ReadFromFile and WriteToFile use it, and it
        /// stays empty until Init runs.
        /// </summary>
        protected string m_iniPath = "";
		protected string m_baseFolder = "";

        protected string m_uploadedOrdersFolder = "";
		protected string m_defaultAlbumType = "";
		protected string m_defaultTemplateSetPageName = "";
		protected string m_downloadedConfigName = "";
		protected string m_lastConfigName = "";
		protected string m_lastPricesName = "";
        protected string m_lastCouponFile = "";
        protected string m_lastFinishingFile = "";
        protected string m_lastShipmentFile = "";
        protected string m_baseSubmitFolder = "";
        protected string m_lastPictureFolder = "";

		/// <summary>
		/// Starts at 1; a LAST_ORDER_ID line replaces it through Convert.ToInt32.
		/// </summary>
		protected long m_lastOrderId = 1;
		protected string m_lang = "";
		/// <summary>
		/// The defaults below apply until a file supplies the key; boolean keys read as true only
		/// for the exact text "1".
		/// </summary>
		protected bool m_autoCheckFtp = true;
		protected bool m_displayOrderIDDlg = true;
        protected bool m_enableAdvancedMode = true;
		protected bool m_displayColorCorrection = false;
        protected bool m_displayCDOutput = true;
		protected bool m_askForUserNumber = false;
		protected bool m_registerTelbeLia = true;
        protected bool m_displayCreateExplanationScreen = true;
        protected bool m_displayOrderExplanationScreen = true;
        protected bool m_displayCountriesList = false;
        protected bool m_allowFlashPreview = false;
        protected bool m_allowRedEyeCorrection = true;
        protected bool m_allowColorCorrection = true;
        protected bool m_externalBrowser = false;
        protected bool m_installInitialized = true;

        protected bool m_allowShoppingBasket = false;
        protected bool m_allowOrderShipment = false;
        protected bool m_allowOrderSelfPickup = true;
        protected bool m_allowOrderSelfPickupPoints = false;

        protected bool m_allowPhonePayment = true;
        protected bool m_allowUploadOnPhonePayment = true;
        protected bool m_allowCreditCardPayment = true;
        protected bool m_continueOnPaymentFailure = false;
        protected string m_paymentSupplier = "";
        protected string m_paymentSupplierCode = "";
        protected string m_paymentSupportPhone = "";

        protected bool m_javaScriptPay = false;
        protected bool m_JavaScriptPayColorCorrection = true;
        protected bool m_JavaScriptPayComment = true;
        protected bool m_JavaScriptPayContactDetails = true;
        protected bool m_JavaScriptPayCoverType = true;
        protected bool m_JavaScriptPayFinishing = true;
        protected bool m_JavaScriptPayOrderType = true;
        protected bool m_JavaScriptPayPaymentType = true;
        protected bool m_JavaScriptPayPreview = true;
        protected bool m_JavaScriptPayReport = true;
        protected bool m_JavaScriptPayShipment_Pickup = true;
        protected bool m_JavaScriptPayCopies = true;
        protected bool m_JavaScriptPayCD = true;

        protected bool m_ftpPay = false;
        protected string m_ftpPayDir = "";
        protected string m_ftpPayResultDir = "";
        protected string m_ftpPayUrl = "";
        protected string m_ftpCdUrl = "";
        protected bool m_hidePrice = false;
        protected bool m_allowCoupon = false;
        protected bool m_hideShipmentPrice = false;
        protected bool m_allowMultipleShipment = true;
        protected bool m_sdkWorkflow = false;
        protected bool m_userDetails = true; //display email and phone

        protected bool m_orderSDK = false;
        protected bool m_encryptSDK = false;

		// Online workflow parameters defines
        protected string m_welcomeURL = "";
        protected string m_demoURL = "";
        protected string m_demoURL_EX = "";
        protected string m_pricesURL = "";
        protected string m_shipPricesURL = "";
        protected string m_contentURL = "";

        protected bool m_photoshareWorkflow = false;

        protected bool m_allowFacebook = false;

        // optical effects in order wizard
        protected bool m_displayFileNamesInPreview = false;

        // iSetup defines
        protected string m_lastConfigFolder = string.Empty;
        protected string m_lastPriceFolder = string.Empty;
        protected string m_lastSetupFile = string.Empty;

        /// <summary>
        /// Set from TAX_ENABLED; the list below is cleared and rebuilt on every read.
        /// </summary>
        protected bool m_calcutateTaxes = false;
        /// <summary>
        /// Filled in order from the numbered TAX_STRING entries. The Taxes property hands out this
        /// same list, so changes made through it are what WriteToFile saves.
        /// </summary>
        protected List<Tax> m_taxes = new List<Tax>();

        protected bool m_useTitleNames = false;
        /// <summary>
        /// Filled from numbered TITLE_STRING entries and shared with callers through the Titles
        /// property, in the same way as the taxes.
        /// </summary>
        protected List<string> m_titles = new List<string>();

        protected bool m_mandatoryZipCode = false;
        protected bool m_mandatoryState = false;
        protected bool m_mandatoryCountry = false;
        protected bool m_mandatoryBirthDate = false;
        protected bool m_mandatoryPhone2 = false;


        /// <summary>
        /// Default used when MAX_IMAGE_SIZE is absent. A value that is present is parsed with
        /// Convert.ToInt32, and a non-number makes the whole read fail.
        /// </summary>
        protected int m_maxImageSize = 800;
        /// <summary>
        /// Default for GRID_SIZE, parsed the same way as the image size.
        /// </summary>
        protected int m_gridSize = 40;

		/// <summary>iIni path</summary>
		public bool Init(string iniPath)
		{
			// The path is stored before reading, so even when the read fails, the parameterless
			// ReadFromFile and WriteToFile use this path from then on.
			m_iniPath = iniPath;
			return ReadFromFile(iniPath);
		}

		/// <summary>includes WELCOME_URL, DEMO_URL and DEMO_URL_EX</summary>
		public bool ReadFromFile(string filePath)
		{
			#region Variables Definition
            string error = "";
			int n;
			// Declared outside the try so the catch block can close it when a later step throws.
			StreamReader reader = null;
			#endregion

			try
			{
				// Opens the file as UTF-16 (Encoding.Unicode), matching WriteToFile. A missing or
				// unreadable file throws here, and the catch shows the message and returns false.
				reader = new StreamReader(filePath,Encoding.Unicode);

				// Data is always 1st site of record
				MultiListCfgFileParser parser = new MultiListCfgFileParser();
                parser.AutoSave = false;
				// The parser reads the reader's underlying stream, so that stream is rewound
				// further down before the line-by-line pass.
				parser.OpenStream(reader.BaseStream);

                // Only the exact text "1" turns tax calculation on; a missing key or any other
                // value turns it off.
                m_calcutateTaxes = (parser.Data.GetData(TAX_ENABLED) == "1" ? true : false);
                // Cleared first so taxes from an earlier read do not remain in the list.
                m_taxes.Clear();
                // Asks for TAX_STRING1, TAX_STRING2 and so on, using the current count plus one,
                // and stops at the first entry TaxFromString rejects. With entries 1, 2 and 4,
                // only the first two are loaded, because the loop ends at the missing 3.
                while(true)
                {
                    string taxstr = parser.Data.GetData(TAX_STRING + (m_taxes.Count+1).ToString());
                    Tax t = Tax.TaxFromString(taxstr);
                    if (t == null)
                        break;
                    m_taxes.Add(t);
                }

                // The title switch and title list follow the same pattern as the taxes.
                m_useTitleNames = (parser.Data.GetData(TITLE_ENABLED) == "1" ? true : false);
                m_titles.Clear();
                while(true)
                {
                    string title = parser.Data.GetData(TITLE_STRING + (m_titles.Count+1).ToString());
                    // A missing or empty TITLE_STRING entry ends the list, so any titles after a
                    // gap are not loaded.
                    if (string.IsNullOrEmpty(title))
                        break;
                    m_titles.Add(title);
                }

				// This will take care of parsing reader to a list of 2 items:
				// 1. A data lines (1st site)
				// 2. A config lines (2nd site)
				// so we are ready directly to work with configuration in and out

				#region General
				reader.BaseStream.Position = 0;
				// The stream was rewound on the line above, and the reader itself has not been
				// read from yet, so ReadLine starts at the first line of the file.
				string line;
                // Each line is one "KEY = value" pair, handled on its own. Line order therefore
                // does not matter, and a key given twice keeps its last value.
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines are skipped; a line of only spaces is not caught here, but it
                    // has no '=' and is skipped by the next check.
                    if (line == "")
                        continue;

                    // Partition into 2 parts and put into array

					n = line.IndexOf("=");

					// Any line without '=' is ignored.
					if (n == -1) // no equal sign found
						continue;

                    // The split is at the first '=', so a value may itself contain '='. "KEY =
                    // a=b" gives the key "KEY" and the value "a=b".
                    string param = line.Substring(0, n);
                    string value = line.Substring(n + 1, line.Length - n - 1);

                    // Both parts are trimmed, which removes the spaces WriteToFile puts around
                    // '='. "MAX_IMAGE_SIZE = 800" gives "MAX_IMAGE_SIZE" and "800".
                    value = value.Trim();
                    param = param.Trim();

                    #region Preferences Variables
                    // Keys are matched case-sensitively (ignoreCase false). A key not listed in
                    // this chain, including the TAX_ and TITLE_ keys already handled by the
                    // parser, falls through every branch and is ignored. Integer keys use
                    // Convert.ToInt32, which throws on text such as "abc" and ends the whole read
                    // in the catch block.
                    if (string.Compare(param, LAST_ORDER_ID, false) == 0)
                        m_lastOrderId = Convert.ToInt32(value);
                    else if (string.Compare(param, BASE_FOLDER, false) == 0)
                        m_baseFolder = value;
                    else if (string.Compare(param, DEFAULT_ALBUM_TYPE, false) == 0)
                        m_defaultAlbumType = value;
					else if (string.Compare(param, DEFAULT_TEMPLATE_SET_PAGE_NAME, false) == 0)
						m_defaultTemplateSetPageName = value;
					else if (string.Compare(param, DOWNLOADED_CONFIG_NAME, false) == 0)
						m_downloadedConfigName = value;
					else if (string.Compare(param, LAST_CONFIG_NAME, false) == 0)
						LastConfigName = value;
					else if (string.Compare(param, LAST_PRICES_NAME, false) == 0)
						LastPricesName = value;
                    else if (string.Compare(param, LAST_COUPON_FILE, false) == 0)
                        LastCouponFile = value;
                    else if (string.Compare(param, LAST_FINISHING_FILE, false) == 0)
                        LastFinishingFile = value;
                    else if (string.Compare(param, LAST_SHIPMENT_FILE, false) == 0)
                        LastShipmentFile = value;
                    else if (string.Compare(param, LAST_PICTURE_FOLDER, false) == 0)
                        m_lastPictureFolder = value;
					else if (string.Compare(param, UPLOADED_ORDERS_FOLDER, false) == 0)
						m_uploadedOrdersFolder = value;
                    else if (string.Compare(param, BASE_SUBMIT_FOLDER, false) == 0)
                        m_baseSubmitFolder = value;
                    else if (string.Compare(param, INSTALL_INITIALIZED, false) == 0)
                        m_installInitialized = (value == "1" ? true : false);
					else if (string.Compare(param, LANG, false) == 0)
						m_lang = value;
					else if (string.Compare(param, MAX_IMAGE_SIZE, false) == 0)
						m_maxImageSize = Convert.ToInt32(value);
                    else if (string.Compare(param, AUTO_CHECK_FTP, false) == 0)
                    {
                        // Every switch in this chain follows the same rule: "1" means true, and
                        // anything else, such as "true" or "0", means false.
                        m_autoCheckFtp = (value == "1" ? true : false);
                    }
					else if (string.Compare(param, DISPLAY_ORDER_ID_DLG, false) == 0)
						m_displayOrderIDDlg = (value == "1" ? true : false);
                    else if (string.Compare(param, ENABLE_ADVANCED_MODE, false) == 0)
                        m_enableAdvancedMode = (value == "1" ? true : false);
					else if (string.Compare(param, DISPLAY_COLOR_CORRECTION, false) == 0)
						m_displayColorCorrection = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_CD_OUTPUT, false) == 0)
                        m_displayCDOutput = (value == "1" ? true : false);
					else if (string.Compare(param, ASK_USER_NUMBER, false) == 0)
						m_askForUserNumber = (value == "1" ? true : false);
					else if (string.Compare(param, REGISTER_TELBELIA, false) == 0)
						m_registerTelbeLia = (value == "1" ? true : false);

                    else if (string.Compare(param, ALLOW_PHONE_PAYMENT, false) == 0)
                        m_allowPhonePayment = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_UPLOAD_ON_PHONE_PAYMENT, false) == 0)
                        m_allowUploadOnPhonePayment = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_CREDIT_CARD_PAYMENT, false) == 0)
                        m_allowCreditCardPayment = (value == "1" ? true : false);
                    else if (string.Compare(param, PAYMENT_SUPPLIER, false) == 0)
                        m_paymentSupplier = value;
                    else if (string.Compare(param, PAYMENT_SUPPLIER_CODE, false) == 0)
                        m_paymentSupplierCode = value;
                    else if (string.Compare(param, PAYMENT_SUPPORT_PHONE, false) == 0)
                        m_paymentSupportPhone = value;
                    else if (string.Compare(param, CONTINUE_ON_PAYMENT_FAILURE, false) == 0)
                        m_continueOnPaymentFailure = (value == "1" ? true : false);
					
                    else if (string.Compare(param, ALLOW_SHOPPING_BASKET, false) == 0)
                        m_allowShoppingBasket = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_ORDER_SHIPMENT, false) == 0)
                        m_allowOrderShipment = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_ORDER_SELF_PICKUP, false) == 0)
                        m_allowOrderSelfPickup = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_ORDER_SELF_PICKUP_POINTS, false) == 0)
                        m_allowOrderSelfPickupPoints = (value == "1" ? true : false);

                    else if (string.Compare(param, JAVA_SCRIPT_PAY_COLOR_CORRECTION, false) == 0)
                        JavaScriptPayColorCorrection = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY, false) == 0)
						m_javaScriptPay = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_COMMENT, false) == 0)
						m_JavaScriptPayComment = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_CONTACT_DETAILS, false) == 0)
						m_JavaScriptPayContactDetails = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_COVER_TYPE, false) == 0)
						m_JavaScriptPayCoverType = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_FINISHING, false) == 0)
						m_JavaScriptPayFinishing = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_ORDER_TYPE, false) == 0)
						m_JavaScriptPayOrderType = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_PAYMENT_TYPE, false) == 0)
						m_JavaScriptPayPaymentType = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_PREVIEW, false) == 0)
						m_JavaScriptPayPreview = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_REPORT, false) == 0)
						m_JavaScriptPayReport = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_SHIPMENT_PICKUP, false) == 0)
						m_JavaScriptPayShipment_Pickup = (value == "1" ? true : false);
					else if (string.Compare(param, JAVA_SCRIPT_PAY_COPIES, false) == 0)
						m_JavaScriptPayCopies = (value == "1" ? true : false);
                    else if (string.Compare(param, JAVA_SCRIPT_PAY_CD, false) == 0)
						m_JavaScriptPayCD = (value == "1" ? true : false);

                    else if (string.Compare(param, FTP_PAY, false) == 0)
						m_ftpPay = (value == "1" ? true : false);
					else if (string.Compare(param, FTP_PAY_DIR, false) == 0)
						m_ftpPayDir = value;
					else if (string.Compare(param, FTP_PAY_RESULT_DIR, false) == 0)
						m_ftpPayResultDir = value;
					else if (string.Compare(param, FTP_PAY_URL, false) == 0)
						m_ftpPayUrl = value;
					else if (string.Compare(param, FTP_CD_URL, false) == 0)
						m_ftpCdUrl = value;
                    else if (string.Compare(param, ORDER_SKD, false) == 0)
                        m_orderSDK = (value == "1" ? true : false);
                    else if (string.Compare(param, ENCRYP_SKD, false) == 0)
                        m_encryptSDK = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_FILE_NAMES_IN_PREVIEW, false) == 0)
                        m_displayFileNamesInPreview = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_TEXT_INSTEAD_OF_PRICE, false) == 0)
                        m_hidePrice = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_ORDER_DISCOUNT, false) == 0)
                        m_allowCoupon = (value == "1" ? true : false);
                    else if (string.Compare(param, HIDE_SHIPMENT, false) == 0)
                        m_hideShipmentPrice = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_MULTIPLE_SHIPMENT, false) == 0)
                        m_allowMultipleShipment = (value == "1" ? true : false);
                    else if (string.Compare(param, GRID_SIZE, false) == 0)
                        m_gridSize = Convert.ToInt32(value);
                    else if (string.Compare(param, SDK_WORKFLOW, false) == 0)
                        m_sdkWorkflow = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_USER_DETAILS, false) == 0)
                        m_userDetails = (value == "1" ? true : false);
					else if (string.Compare(param, PHOTOSHARE_WORKFLOW, false) == 0)
						m_photoshareWorkflow = (value == "1" ? true : false);

                    else if (string.Compare(param, WELCOME_URL, false) == 0)
                        m_welcomeURL = value;
                    else if (string.Compare(param, DEMO_URL, false) == 0)
                        m_demoURL = value;
                    else if (string.Compare(param, DEMO_URL_EX, false) == 0)
                        m_demoURL_EX = value;
                    else if (string.Compare(param, EXTERNAL_BROWSER, false) == 0)
                        m_externalBrowser =
                            (value == "1" ? true : false);
                    else if (string.Compare(param, PRICES_URL, false) == 0)
                        m_pricesURL = value;
                    else if (string.Compare(param, SHIP_PRICES_URL, false) == 0)
                        m_shipPricesURL = value;
                    else if (string.Compare(param, CONTENT_URL, false) == 0)
                        m_contentURL = value;
                    else if (string.Compare(param, LAST_CONFIG_FOLDER, false) == 0)
                        m_lastConfigFolder = value;
                    else if (string.Compare(param, LAST_PRICE_FOLDER, false) == 0)
                        m_lastPriceFolder = value;
                    else if (string.Compare(param, LAST_SETUP_FILE, false) == 0)
                        m_lastSetupFile = value;
                    else if (string.Compare(param, MANDATORY_ZIP_CODE, false) == 0)
                        m_mandatoryZipCode = (value == "1" ? true : false);
                    else if (string.Compare(param, MANDATORY_STATE, false) == 0)
                        m_mandatoryState = (value == "1" ? true : false);
                    else if (string.Compare(param, MANDATORY_COUNTRY, false) == 0)
                        m_mandatoryCountry = (value == "1" ? true : false);
                    else if (string.Compare(param, MANDATORY_BIRTH_DATE, false) == 0)
                        m_mandatoryBirthDate = (value == "1" ? true : false);
                    else if (string.Compare(param, MANDATORY_PHONE2, false) == 0)
                        m_mandatoryPhone2 = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_CREATE_EXPLANATION_SCREEN, false) == 0)
                        m_displayCreateExplanationScreen = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_ORDER_EXPLANATION_SCREEN, false) == 0)
                        m_displayOrderExplanationScreen = (value == "1" ? true : false);
                    else if (string.Compare(param, DISPLAY_COUNTRIES_LIST, false) == 0)
                        m_displayCountriesList = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_FLASH_PREVIEW, false) == 0)
                        m_allowFlashPreview = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_RED_EYE_CORRECTION, false) == 0)
                        m_allowRedEyeCorrection = (value == "1" ? true : false);
                    else if (string.Compare(param, ALLOW_COLOR_CORRECTION, false) == 0)
                        m_allowColorCorrection = (value == "1" ? true : false);
                    //Updated manager
                    else if (string.Compare(param, FTP_SEPARATOR_A, false) == 0)
                    {
                        // Only the first character of the value is used, and an empty value leaves
                        // the current separator unchanged.
                        if (!string.IsNullOrEmpty(value))
                            UpdateManagerAgent.FTP_SEPARATOR_A = value[0];
                    }
                    else if (string.Compare(param, FTP_SEPARATOR_B, false) == 0)
                    {
                        // Same single-character rule for the second separator.
                        if (!string.IsNullOrEmpty(value))
                            UpdateManagerAgent.FTP_SEPARATOR_B = value[0];
                    }
                    else if (string.Compare(param, ORDERID_BASE_NUM, false) == 0)
                    {
                        // int.TryParse leaves OrderIdManager unchanged on a bad number, unlike the
                        // Convert.ToInt32 keys, which abort the read; the three order-ID keys
                        // below behave the same way.
                        int baseNum = 0;
                        if (int.TryParse(value, out baseNum))
                            OrderIdManager.OrderIdBaseNum = baseNum;
                    }
                    else if (string.Compare(param, ORDERID_CHAR_LENGTH, false) == 0)
                    {
                        int charLength = 0;
                        if (int.TryParse(value, out charLength))
                            OrderIdManager.OrderIdCharLength = charLength;
                    }
                    else if (string.Compare(param, ORDERID_DATE_BASE_NUM, false) == 0)
                    {
                        int dateBaseNum = 0;
                        if (int.TryParse(value, out dateBaseNum))
                            OrderIdManager.OrderIdDateBaseNum = dateBaseNum;
                    }
                    else if (string.Compare(param, ORDERID_DATE_CHAR_LENGTH, false) == 0)
                    {
                        int dateCharLength = 0;
                        if (int.TryParse(value, out dateCharLength))
                            OrderIdManager.OrderIdDateCharLength = dateCharLength;
                    }

                    #endregion
                }
				#endregion
				// Closed here on success; the catch block closes it on failure.
				reader.Close();

                // On macOS both base folders are set to fixed names after the loop. Any
                // BASE_FOLDER or BASE_SUBMIT_FOLDER values from the file are replaced, and a later
                // WriteToFile saves these fixed names.
                if (OsUtils.IsMac)
                {
                    m_baseFolder = "MPR500_Albums";
                    m_baseSubmitFolder = "MPR500_Submited";
                }
			}
			catch(Exception ex)
			{
				// Any exception lands here, whether from opening the file, from the parser or from
				// a bad integer; fields and statics set before the failure keep their new values.
				if(reader != null)
					reader.Close();
				// Unlike WriteToFile, a read failure is shown to the user in a message box as well
				// as reported by the false result.
				System.Windows.Forms.MessageBox.Show(ex.Message);
				error = ex.Message;
				return false;
			}

			// Reached only when every line was processed without an exception.
			return true;
		}

        /// <summary>
        /// Read local common data from the last file loaded
        /// </summary>
		public bool ReadFromFile()
		{
			// Rereads the path stored by Init, replacing the keys found there and rebuilding the
			// tax and title lists.
			return ReadFromFile(m_iniPath);
		}

		/// <summary>Write local common data to a given file</summary>
		public bool WriteToFile(string filePath)
		{
			// Declared outside the try so the catch block can close it.
			StreamWriter writer = null; 
			try
			{
                // Resets the file's attributes to Normal first, which clears a read-only flag so
                // the overwrite below can open the file.
                if(File.Exists(filePath))
                    File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
				// With append set to false, the whole file is truncated and rewritten in UTF-16,
				// the encoding ReadFromFile expects.
				writer = new StreamWriter(filePath,false, Encoding.Unicode);

				// Write parameters
				writer.WriteLine(LAST_ORDER_ID + " = " + LastOrderID);
				// Each line is written as key, " = ", value; ReadFromFile trims those spaces back
				// off.
				writer.WriteLine(DOWNLOADED_CONFIG_NAME + " = " + DownloadedConfigName);
				writer.WriteLine(LAST_CONFIG_NAME + " = " + LastConfigName);
				writer.WriteLine(LAST_PRICES_NAME + " = " + LastPricesName);
                writer.WriteLine(LAST_COUPON_FILE + " = " + LastCouponFile);
                writer.WriteLine(LAST_FINISHING_FILE + " = " + LastFinishingFile);
                writer.WriteLine(LAST_SHIPMENT_FILE + " = " + LastShipmentFile);
				writer.WriteLine(BASE_FOLDER + " = " + BaseFolder);
				writer.WriteLine(DEFAULT_ALBUM_TYPE + " = " + this.DefaultAlbumType);
				writer.WriteLine(DEFAULT_TEMPLATE_SET_PAGE_NAME + " = " + this.DefaultTemplateSetPageName);
                writer.WriteLine(LAST_PICTURE_FOLDER + " = " + this.LastPictureFolder);
				writer.WriteLine(UPLOADED_ORDERS_FOLDER + " = " + this.UploadedOrdersFolder);
                writer.WriteLine(BASE_SUBMIT_FOLDER + " = " + this.BaseSubmitFolder);
                // Booleans are written as "1" or "0", matching the reader's rule that only "1" is
                // true.
                writer.WriteLine(INSTALL_INITIALIZED + " = " + ((InstallInitialized) ? "1" : "0"));

				writer.WriteLine(LANG + " = " + Lang);
				// Integers are written as plain digits, which the reader parses back with
				// Convert.ToInt32.
				writer.WriteLine(MAX_IMAGE_SIZE + " = " + this.MaxImgSize);
				writer.WriteLine(AUTO_CHECK_FTP + " = " + (m_autoCheckFtp ? "1" : "0"));
				writer.WriteLine(DISPLAY_ORDER_ID_DLG + " = " + (m_displayOrderIDDlg ? "1" : "0"));
                writer.WriteLine(ENABLE_ADVANCED_MODE + " = " + (m_enableAdvancedMode ? "1" : "0"));
				writer.WriteLine(DISPLAY_COLOR_CORRECTION + " = " + (m_displayColorCorrection ? "1" : "0"));
                writer.WriteLine(DISPLAY_CD_OUTPUT + " = " + (m_displayCDOutput ? "1" : "0"));
				writer.WriteLine(ASK_USER_NUMBER + " = " + (m_askForUserNumber ? "1" : "0"));
				writer.WriteLine(REGISTER_TELBELIA + " = " + (m_registerTelbeLia ? "1" : "0"));

				writer.WriteLine(ALLOW_CREDIT_CARD_PAYMENT + " = " + (m_allowCreditCardPayment ? "1" : "0"));
				writer.WriteLine(ALLOW_PHONE_PAYMENT + " = " + (m_allowPhonePayment ? "1" : "0"));
                writer.WriteLine(ALLOW_UPLOAD_ON_PHONE_PAYMENT + " = " + (m_allowUploadOnPhonePayment ? "1" : "0"));
                // String values are written as they stand; any leading or trailing spaces in them
                // are trimmed away on the next read.
                writer.WriteLine(PAYMENT_SUPPLIER + " = " + PaymentSupplier);
                writer.WriteLine(PAYMENT_SUPPLIER_CODE + " = " + m_paymentSupplierCode);
                writer.WriteLine(PAYMENT_SUPPORT_PHONE + " = " + m_paymentSupportPhone);
                writer.WriteLine(CONTINUE_ON_PAYMENT_FAILURE + " = " + (m_continueOnPaymentFailure ? "1" : "0"));

                writer.WriteLine(ALLOW_SHOPPING_BASKET + " = " + (m_allowShoppingBasket ? "1" : "0"));
                writer.WriteLine(ALLOW_ORDER_SHIPMENT + " = " + (m_allowOrderShipment ? "1" : "0"));
                writer.WriteLine(ALLOW_MULTIPLE_SHIPMENT + " = " + (m_allowMultipleShipment ? "1" : "0"));
                writer.WriteLine(ALLOW_ORDER_SELF_PICKUP + " = " + (m_allowOrderSelfPickup ? "1" : "0"));
                writer.WriteLine(ALLOW_ORDER_SELF_PICKUP_POINTS + " = " + (m_allowOrderSelfPickupPoints ? "1" : "0"));

				writer.WriteLine(JAVA_SCRIPT_PAY + " = " + (m_javaScriptPay ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_COLOR_CORRECTION + " = " + (m_JavaScriptPayColorCorrection ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_COMMENT + " = " + (m_JavaScriptPayComment ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_CONTACT_DETAILS + " = " + (m_JavaScriptPayContactDetails ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_COVER_TYPE + " = " + (m_JavaScriptPayCoverType ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_FINISHING + " = " + (m_JavaScriptPayFinishing ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_ORDER_TYPE + " = " + (m_JavaScriptPayOrderType ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_PAYMENT_TYPE + " = " + (m_JavaScriptPayPaymentType ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_PREVIEW + " = " + (m_JavaScriptPayPreview ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_REPORT + " = " + (m_JavaScriptPayReport ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_SHIPMENT_PICKUP + " = " + (m_JavaScriptPayShipment_Pickup ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_COPIES + " = " + (m_JavaScriptPayCopies ? "1" : "0"));
				writer.WriteLine(JAVA_SCRIPT_PAY_CD + " = " + (m_JavaScriptPayCD ? "1" : "0"));

				writer.WriteLine(FTP_PAY + " = " + (m_ftpPay ? "1" : "0"));
				writer.WriteLine(FTP_PAY_DIR + " = " + m_ftpPayDir);
				writer.WriteLine(FTP_PAY_RESULT_DIR + " = " + m_ftpPayResultDir);
				writer.WriteLine(FTP_PAY_URL + " = " + m_ftpPayUrl);
				writer.WriteLine(FTP_CD_URL + " = " + m_ftpCdUrl);

                writer.WriteLine(ORDER_SKD + " = " + (m_orderSDK ? "1" : "0"));
                writer.WriteLine(ENCRYP_SKD + " = " + (m_encryptSDK ? "1" : "0"));
                writer.WriteLine(DISPLAY_FILE_NAMES_IN_PREVIEW + " = " + (m_displayFileNamesInPreview ? "1" : "0"));
                writer.WriteLine(DISPLAY_TEXT_INSTEAD_OF_PRICE + " = " + (m_hidePrice ? "1" : "0"));
                writer.WriteLine(ALLOW_ORDER_DISCOUNT + " = " + (m_allowCoupon ? "1" : "0"));
                writer.WriteLine(HIDE_SHIPMENT + " = " + (m_hideShipmentPrice ? "1" : "0"));
                writer.WriteLine(SDK_WORKFLOW + " = " + (m_sdkWorkflow ? "1" : "0"));
                writer.WriteLine(DISPLAY_USER_DETAILS + " = " + (m_userDetails ? "1" : "0"));

				writer.WriteLine(PHOTOSHARE_WORKFLOW + " = " + (m_photoshareWorkflow ? "1" : "0"));

                writer.WriteLine(WELCOME_URL + " = " + m_welcomeURL);
                writer.WriteLine(DEMO_URL + " = " + m_demoURL);
                writer.WriteLine(DEMO_URL_EX + " = " + m_demoURL_EX);
                writer.WriteLine(PRICES_URL + " = " + m_pricesURL);
                writer.WriteLine(SHIP_PRICES_URL + " = " + m_shipPricesURL);
                writer.WriteLine(EXTERNAL_BROWSER + " = " + (m_externalBrowser ? "1" : "0"));
                writer.WriteLine(CONTENT_URL + " = " + m_contentURL);
				writer.WriteLine(GRID_SIZE + " = " + this.GridSize);
                writer.WriteLine(LAST_CONFIG_FOLDER + " = " + m_lastConfigFolder);
                writer.WriteLine(LAST_PRICE_FOLDER + " = " + m_lastPriceFolder);
                writer.WriteLine(LAST_SETUP_FILE + " = " + m_lastSetupFile);
                writer.WriteLine(MANDATORY_ZIP_CODE + " = " + (m_mandatoryZipCode ? "1" : "0"));
                writer.WriteLine(MANDATORY_STATE + " = " + (m_mandatoryState ? "1" : "0"));
                writer.WriteLine(MANDATORY_COUNTRY + " = " + (m_mandatoryCountry ? "1" : "0"));
                writer.WriteLine(MANDATORY_BIRTH_DATE + " = " + (m_mandatoryBirthDate ? "1" : "0"));
                writer.WriteLine(MANDATORY_PHONE2 + " = " + (m_mandatoryPhone2 ? "1" : "0"));
                writer.WriteLine(DISPLAY_CREATE_EXPLANATION_SCREEN + " = " + (m_displayCreateExplanationScreen ? "1" : "0"));
                writer.WriteLine(DISPLAY_ORDER_EXPLANATION_SCREEN + " = " + (m_displayOrderExplanationScreen ? "1" : "0"));
                writer.WriteLine(DISPLAY_COUNTRIES_LIST + " = " + (m_displayCountriesList ? "1" : "0"));
                writer.WriteLine(ALLOW_FLASH_PREVIEW + " = " + (m_allowFlashPreview ? "1" : "0"));
                writer.WriteLine(ALLOW_RED_EYE_CORRECTION + " = " + (m_allowRedEyeCorrection ? "1" : "0"));
                writer.WriteLine(ALLOW_COLOR_CORRECTION + " = " + (m_allowColorCorrection ? "1" : "0"));
                /* Update Manager Parameters */
                writer.WriteLine(FTP_SEPARATOR_A + " = " + UpdateManagerAgent.FTP_SEPARATOR_A);
                // The separators come from UpdateManagerAgent statics, so the file records
                // whatever values are current there, not fields of this class.
                writer.WriteLine(FTP_SEPARATOR_B + " = " + UpdateManagerAgent.FTP_SEPARATOR_B);
                // The order-ID settings are likewise taken from OrderIdManager's static
                // properties.
                writer.WriteLine(ORDERID_BASE_NUM + " = " + OrderIdManager.OrderIdBaseNum.ToString());
                writer.WriteLine(ORDERID_CHAR_LENGTH + " = " + OrderIdManager.OrderIdCharLength.ToString());
                writer.WriteLine(ORDERID_DATE_BASE_NUM + " = " + OrderIdManager.OrderIdDateBaseNum.ToString());
                writer.WriteLine(ORDERID_DATE_CHAR_LENGTH + " = " + OrderIdManager.OrderIdDateCharLength.ToString());

                // The reader picks up these tax and title lines through the parser, not through
                // the line loop.
                writer.WriteLine(TAX_ENABLED + " = " + (m_calcutateTaxes ? "1":"0"));
                // Numbers the entries from TAX_STRING1 upward with no gaps, which the reading loop
                // needs in order to find them all; a tax with an empty name would end that loop at
                // its own number.
                for (int i = 0; i < m_taxes.Count; i++)
                    writer.WriteLine(TAX_STRING + (i + 1).ToString() + " = " + m_taxes[i].StringFromTax());

                // Titles use the same numbering; an empty title would end the reading loop at its
                // number.
                writer.WriteLine(TITLE_ENABLED + " = " + (m_useTitleNames ? "1" : "0"));
                for (int i = 0; i < m_titles.Count; i++)
                    writer.WriteLine(TITLE_STRING + (i + 1).ToString() + " = " + m_titles[i]);

				// Closing flushes the buffered text to the file.
				writer.Close();
			}
			catch
			{
				// A failure is reported only through the false result; no message is shown.
				if(writer != null)
					writer.Close();
				
				return false;
			}

			return true;
		}

		/// <summary>Write local common data to the last file loaded</summary>
		public bool WriteToFile()
		{
			// Saves to the path stored by Init.
			return WriteToFile(m_iniPath);
		}

		/// <summary>
		/// Looks in the folder for language m_lang for a file matching
		/// createExplanationScreen.htm*, a pattern that covers both .htm and .html names, and puts
		/// the first match into explanationFileName. Returns true only when a match exists.
		/// </summary>
		public bool GetCreateExplanationFileName(ref string explanationFileName)
		{
			bool ret = false;
			try
			{
				// Directory.GetFiles does not promise an order, so when several files match, which
				// one comes first is not fixed.
				string[] files =
					Directory.GetFiles(
						ApplicationTexts.GetLangFolderPath(m_lang),
						"createExplanationScreen.htm*");
				// Assigns and tests in one step: ret becomes true only when at least one file
				// matched, and only then is the ref argument changed.
				if (ret = (files.Length > 0))
				{
					explanationFileName = files[0];
				}
			}
			catch 
			{
				// A missing folder, or any other error in the lookup, returns false and leaves
				// explanationFileName as the caller passed it.
				ret = false; 
			}
			return ret;
		}

		/// <summary>
		/// Same search as GetCreateExplanationFileName, for orderExplanationScreen.htm* in the same
		/// language folder.
		/// </summary>
		public bool GetOrderExplanationFileName(ref string explanationFileName)
		{
			bool ret = false;
			try
			{
				string[] files =
					Directory.GetFiles(
						ApplicationTexts.GetLangFolderPath(m_lang),
						"orderExplanationScreen.htm*");
				// The ref argument is written only when a file matched.
				if (ret = (files.Length > 0))
				{
					explanationFileName = files[0];
				}
			}
			catch 
			{
				ret = false; 
			}
			return ret;
		}

        #region properties
		/// <summary>
		/// Plain get/set pairs over the fields above. None of them validates input or saves, so a
		/// change reaches the file only through a later WriteToFile.
		/// </summary>
		public string DownloadedConfigName
		{
			get {return m_downloadedConfigName;}
			set {m_downloadedConfigName = value;}
		}
		public string DefaultAlbumType
		{
			get {return m_defaultAlbumType;}
			set {m_defaultAlbumType = value;}
		}
		public string DefaultTemplateSetPageName
		{
			get {return m_defaultTemplateSetPageName;}
			set {m_defaultTemplateSetPageName = value;}
		}
		/// <summary>
		/// ReadFromFile sets this and the next four properties through their setters rather than
		/// their fields; the setters only assign, so the result is the same.
		/// </summary>
		public string LastConfigName
		{
			get {return m_lastConfigName;}
			set {m_lastConfigName = value;}
		}
		public string LastPricesName
		{
			get {return m_lastPricesName;}
			set {m_lastPricesName = value;}
		}
        public string LastCouponFile
        {
            get { return m_lastCouponFile; }
            set { m_lastCouponFile = value; }
        }
        public string LastFinishingFile
        {
            get { return m_lastFinishingFile; }
            set { m_lastFinishingFile = value; }
        }
        public string LastShipmentFile
        {
            get { return m_lastShipmentFile; }
            set { m_lastShipmentFile = value; }
        }
        /// <summary>
        /// On macOS ReadFromFile overrides this and BaseSubmitFolder after loading, so a value set
        /// here lasts only until the next read.
        /// </summary>
        public string BaseFolder
        {
            get { return m_baseFolder; }
            set { m_baseFolder = value; }
        }
        public string LastPictureFolder
        {
            get { return m_lastPictureFolder; }
            set { m_lastPictureFolder = value; }
        }
        public string UploadedOrdersFolder
        {
            get {return m_uploadedOrdersFolder;}
            set {m_uploadedOrdersFolder = value;}
        }
        public string BaseSubmitFolder
        {
            get { return m_baseSubmitFolder; }
            set { m_baseSubmitFolder = value; }
        }
		/// <summary>
		/// Saved as LAST_ORDER_ID; before any read it holds 1.
		/// </summary>
		public long LastOrderID
		{
			get {return m_lastOrderId;}
			set {m_lastOrderId = value;}
		}
		public string Lang
		{
			get {return m_lang;}
			set {m_lang = value;}
		}
		/// <summary>
		/// Read and written as MAX_IMAGE_SIZE; defaults to 800.
		/// </summary>
		public int MaxImgSize
		{
			get {return m_maxImageSize;}
			set {m_maxImageSize = value;}
		}
		/// <summary>
		/// Read and written as GRID_SIZE; defaults to 40.
		/// </summary>
		public int GridSize
		{
			get {return m_gridSize;}
			set {m_gridSize = value;}
		}
		public bool AutoCheckFtp
		{
			get {return m_autoCheckFtp;}
			set {m_autoCheckFtp = value;}
		}
		public bool DisplayOrderIDDlg
		{
			get {return m_displayOrderIDDlg;}
			set {m_displayOrderIDDlg = value;}
		}
        public bool EnableAdvancedMode
        {
            get { return m_enableAdvancedMode; }
            set { m_enableAdvancedMode = value; }
        }
		public bool DisplayColorCorrection
		{
			get {return m_displayColorCorrection;}
			set {m_displayColorCorrection = value;}
		}
        public bool DisplayCDOutput
        {
            get { return m_displayCDOutput; }
            set { m_displayCDOutput = value; }
        }
		public bool AskForUserNumber
		{
			get {return m_askForUserNumber;}
			set {m_askForUserNumber = value;}
		}
		public bool RegisterTelbeLia
		{
			get {return m_registerTelbeLia;}
			set {m_registerTelbeLia = value;}
		}
        /// <summary>
        /// Defaults to true and is saved as INSTALL_INITIALIZED.
        /// </summary>
        public bool InstallInitialized
        {
            get { return m_installInitialized; }
            set { m_installInitialized = value; }
        }

        public bool AllowPhonePayment
        {
            get { return m_allowPhonePayment; }
            set { m_allowPhonePayment = value; }
        }
        public bool AllowUploadOnPhonePayment
        {
            get { return m_allowUploadOnPhonePayment; }
            set { m_allowUploadOnPhonePayment = value; }
        }
        public bool AllowCreditCardPayment
        {
            get { return m_allowCreditCardPayment; }
            set { m_allowCreditCardPayment = value; }
        }
        public bool ContinueOnPaymentFailure
        {
            get { return m_continueOnPaymentFailure; }
            set { m_continueOnPaymentFailure = value; }
        }

        public bool AllowShoppingBasket
        {
            get { return m_allowShoppingBasket; }
            set { m_allowShoppingBasket = value; }
        }
        public bool AllowOrderShipment
        {
            get { return m_allowOrderShipment; }
            set { m_allowOrderShipment = value; }
        }
        public bool AllowOrderSelfPickup
        {
            get { return m_allowOrderSelfPickup; }
            set { m_allowOrderSelfPickup = value; }
        }
        public bool AllowOrderSelfPickupPoints
        {
            get { return m_allowOrderSelfPickupPoints; }
            set { m_allowOrderSelfPickupPoints = value; }
        }

		/// <summary>
		/// Saved as JAVA_SCRIPT_PAY. The JavaScriptPay flags below are each read and saved
		/// separately, whatever this flag holds.
		/// </summary>
		public bool JavaScriptPay
		{
			get {return m_javaScriptPay;}
			set {m_javaScriptPay = value;}
		}
        /// <summary>
        /// The only property in this group that ReadFromFile sets through the property instead of
        /// the field.
        /// </summary>
        public bool JavaScriptPayColorCorrection
        {
            get { return m_JavaScriptPayColorCorrection; }
            set { m_JavaScriptPayColorCorrection = value; }
        }
		public bool JavaScriptPayComment
		{
			get {return m_JavaScriptPayComment;}
			set {m_JavaScriptPayComment = value;}
		}
		public bool JavaScriptPayContactDetails
		{
			get {return m_JavaScriptPayContactDetails;}
			set {m_JavaScriptPayContactDetails = value;}
		}
		public bool JavaScriptPayCoverType
		{
			get {return m_JavaScriptPayCoverType;}
			set {m_JavaScriptPayCoverType = value;}
		}
		public bool JavaScriptPayFinishing
		{
			get {return m_JavaScriptPayFinishing;}
			set {m_JavaScriptPayFinishing = value;}
		}
		public bool JavaScriptPayOrderType
		{
			get {return m_JavaScriptPayOrderType;}
			set {m_JavaScriptPayOrderType = value;}
		}
		public bool JavaScriptPayPaymentType
		{
			get {return m_JavaScriptPayPaymentType;}
			set {m_JavaScriptPayPaymentType = value;}
		}
		public bool JavaScriptPayPreview
		{
			get {return m_JavaScriptPayPreview;}
			set {m_JavaScriptPayPreview = value;}
		}
		public bool JavaScriptPayReport
		{
			get {return m_JavaScriptPayReport;}
			set {m_JavaScriptPayReport = value;}
		}
		public bool JavaScriptPayShipment_Pickup
		{
			get {return m_JavaScriptPayShipment_Pickup;}
			set {m_JavaScriptPayShipment_Pickup = value;}
		}
		public bool JavaScriptPayCopies
		{
			get {return m_JavaScriptPayCopies;}
			set {m_JavaScriptPayCopies = value;}
		}
		public bool JavaScriptPayCD
		{
			get {return m_JavaScriptPayCD;}
			set {m_JavaScriptPayCD = value;}
		}
		public bool FtpPay
		{
			get {return m_ftpPay;}
			set {m_ftpPay = value;}
		}
        /// <summary>
        /// Backed by the ORDER_SKD key; EncryptSDK below is backed by ENCRYP_SKD.
        /// </summary>
        public bool OrderSDK
        {
            get { return m_orderSDK; }
            set { m_orderSDK = value; }
        }
        public bool EncryptSDK
        {
            get { return m_encryptSDK; }
            set { m_encryptSDK = value; }
        }
        public bool DisplayFileNamesInPreview
        {
            get { return m_displayFileNamesInPreview; }
            set { m_displayFileNamesInPreview = value; }
        }
        /// <summary>
        /// Backed by the DISPLAY_TEXT_INSTEAD_OF_PRICE key in the file.
        /// </summary>
        public bool HidePrice
        {
            get { return m_hidePrice; }
            set { m_hidePrice = value; }
        }
        /// <summary>
        /// Backed by the ALLOW_ORDER_DISCOUNT key in the file.
        /// </summary>
        public bool AllowCoupon
        {
            get { return m_allowCoupon; }
            set { m_allowCoupon = value; }
        }
        /// <summary>
        /// Backed by the HIDE_SHIPMENT key in the file.
        /// </summary>
        public bool HideShipmentPrice
        {
            get { return m_hideShipmentPrice; }
            set { m_hideShipmentPrice = value; }
        }
        public bool AllowMultipleShipment
        {
            get { return m_allowMultipleShipment; }
            set { m_allowMultipleShipment = value; }
        }
        public string PaymentSupplier
        {
            get { return m_paymentSupplier; }
            set { m_paymentSupplier = value; }
        }
        public string PaymentSupplierCode
        {
            get { return m_paymentSupplierCode; }
            set { m_paymentSupplierCode = value; }
        }
        public string PaymentSupportPhone
        {
            get { return m_paymentSupportPhone; }
            set { m_paymentSupportPhone = value; }
        }

		public string FtpPayDir
		{
			get {return m_ftpPayDir;}
			set {m_ftpPayDir = value;}
		}
		public string FtpPayResultDir
		{
			get {return m_ftpPayResultDir;}
			set {m_ftpPayResultDir = value;}
		}
		public string FtpPayUrl
		{
			get {return m_ftpPayUrl;}
			set {m_ftpPayUrl = value;}
		}
		public string FtpCdUrl
		{
			get {return m_ftpCdUrl;}
			set {m_ftpCdUrl = value;}
		}
        public bool SdkWorkflow
        {
            get { return m_sdkWorkflow; }
            set { m_sdkWorkflow = value; }
        }

		public bool PhotoshareWorkflow
		{
			get {return m_photoshareWorkflow;}
			set {m_photoshareWorkflow = value;}
		}
        public bool AllowFacebook
        {
            get { return m_allowFacebook; }
            set { m_allowFacebook = value; }
        }
		public string WelcomeURL
		{
			get {return m_welcomeURL;}
			set {m_welcomeURL = value;}
		}
		public string DemoURL
		{
			get {return m_demoURL;}
			set {m_demoURL = value;}
		}
		public string DemoURL_EX
		{
			get {return m_demoURL_EX;}
			set {m_demoURL_EX = value;}
		}
		public string PricesURL
		{
			get {return m_pricesURL;}
			set {m_pricesURL = value;}
		}
        /// <summary>
        /// Backed by the SHIP_PRICES_URL key.
        /// </summary>
        public string ShipmentPricesURL
        {
            get { return m_shipPricesURL; }
            set { m_shipPricesURL = value; }
        }
		public string ContentURL
		{
			get {return m_contentURL;}
			set {m_contentURL = value;}
		}

        /// <summary>
        /// Backed by the DISPLAY_USER_DETAILS key.
        /// </summary>
        public bool UserDetails
        {
            get { return m_userDetails; }
            set { m_userDetails = value; }
        }

        public bool DisplayCreateExplanationScreen
        {
            get { return m_displayCreateExplanationScreen; }
            set { m_displayCreateExplanationScreen = value; }
        }
        public bool DisplayOrderExplanationScreen
        {
            get { return m_displayOrderExplanationScreen; }
            set { m_displayOrderExplanationScreen = value; }
        }
        public bool DisplayCountriesList
        {
            get { return m_displayCountriesList; }
            set { m_displayCountriesList = value; }
        }
        public bool AllowFlashPreview
        {
            get { return m_allowFlashPreview; }
            set { m_allowFlashPreview = value; }
        }
        public bool AllowRedEyeCorrection
        {
            get { return m_allowRedEyeCorrection; }
            set { m_allowRedEyeCorrection = value; }
        }
        public bool AllowColorCorrection
        {
            get { return m_allowColorCorrection; }
            set { m_allowColorCorrection = value; }
        }

        /// <summary>
        /// Read-only; only Init changes the path.
        /// </summary>
        public string IniPath
        {
            get { return m_iniPath; }
        }
		public bool ExternalBrowser
		{
			get {return m_externalBrowser;}
			set {m_externalBrowser = value;}
		}
        public string LastConfigFolder
        {
            get { return m_lastConfigFolder; }
            set { m_lastConfigFolder = value; }
        }
        public string LastPriceFolder
        {
            get { return m_lastPriceFolder; }
            set { m_lastPriceFolder = value; }
        }
        public string LastSetupFile
        {
            get { return m_lastSetupFile; }
            set { m_lastSetupFile = value; }
        }

        /// <summary>
        /// Backed by TAX_ENABLED; the taxes themselves are in Taxes.
        /// </summary>
        public bool CalcutateTaxes
        {
            get { return m_calcutateTaxes; }
            set { m_calcutateTaxes = value; }
        }
        public bool UseTitleNames
        {
            get { return m_useTitleNames; }
            set { m_useTitleNames = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers add or remove taxes through it.
        /// ReadFromFile clears and refills it in place, so a held reference sees the reloaded
        /// contents.
        /// </summary>
        public List<Tax> Taxes
        {
            get { return m_taxes; }
        }

        /// <summary>
        /// Also the live list, cleared and refilled in place by ReadFromFile.
        /// </summary>
        public List<string> Titles
        {
            get { return m_titles; }
        }

        /// <summary>
        /// Backed by MANDATORY_ZIP_CODE; the next four properties map to MANDATORY_STATE,
        /// MANDATORY_COUNTRY, MANDATORY_BIRTH_DATE and MANDATORY_PHONE2.
        /// </summary>
        public bool MandatoryZipCode
        {
            get { return m_mandatoryZipCode; }
            set { m_mandatoryZipCode = value; }
        }
        public bool MandatoryState
        {
            get { return m_mandatoryState; }
            set { m_mandatoryState = value; }
        }
        public bool MandatoryCountry
        {
            get { return m_mandatoryCountry; }
            set { m_mandatoryCountry = value; }
        }
        public bool MandatoryBirthDate
        {
            get { return m_mandatoryBirthDate; }
            set { m_mandatoryBirthDate = value; }
        }
        public bool MandatoryPhone2
        {
            get { return m_mandatoryPhone2; }
            set { m_mandatoryPhone2 = value; }
        }

		#endregion
	}
}
