/*
 * Plain data classes that carry values between the script bridge and the application. Each
 * property is a get/set pair over a private field with an initial value, so a newly built object
 * already holds a complete, serializable state. The bridge fills JSApplicationInfo before turning
 * it into JSON. It builds lists of JSErrorData as the reply to setter calls. It both fills and
 * parses JSPaymentStatus. Because JavaScriptSerializer builds incoming objects with the
 * parameterless constructor, any field missing from incoming JSON keeps the initial value shown
 * here.
 */
using TelbeLia.Objects;
using TelbeLia.Utilities.JavaScript;


namespace TelbeLia.Utilities.JavaScript.DataObjects
{
    /// <summary>
    /// A class that holds the fortmatted data of the current application.
    /// </summary>
    public class JSApplicationInfo
    {
        /// <summary>
        /// Starts as "NONE". The bridge's GetApplicationInfo does not set it, so it keeps that
        /// value unless a GetApplicationInfoEvent handler or other code writes it.
        /// </summary>
        private string m_LicenseType = "NONE";

        public string LicenseType
        {
            get { return m_LicenseType; }
            set { m_LicenseType = value; }
        }

        /// <summary>
        /// This field and the three OS fields below start empty. GetApplicationInfo fills them from
        /// OsUtils before its handler runs, and the handler may then overwrite them.
        /// </summary>
        private string m_AppVersion = string.Empty;
        public string AppVersion
        {
            get { return m_AppVersion; }
            set { m_AppVersion = value; }
        }
        private string m_OSVersion = string.Empty;
        public string OSVersion
        {
            get { return m_OSVersion; }
            set { m_OSVersion = value; }
        }
        private string m_OSDescription = string.Empty;
        public string OSDescription
        {
            get { return m_OSDescription; }
            set { m_OSDescription = value; }
        }
        private string m_OSServicePack = string.Empty;
        public string OSServicePack
        {
            get { return m_OSServicePack; }
            set { m_OSServicePack = value; }
        }
        private string m_OSType = string.Empty;
        public string OSType
        {
            get { return m_OSType; }
            set { m_OSType = value; }
        }
    }
    /// <summary>
    /// A class that holds the formatted data for of types of errors that occur during interface calls.
    /// </summary>
    public class JSErrorData
    {
        /// <summary>
        /// Keeps every initial value: both error kinds are NO_ERROR, and area and description are
        /// empty strings.
        /// </summary>
        public JSErrorData (){}
        /// <summary>
        /// The bridge's own replies call this with GENERAL_ERROR paired with SubErrorType.NO_ERROR.
        /// Those are parse failures and the missing-handler message.
        /// </summary>
        public JSErrorData(ErrorType errorType, SubErrorType subErrorType, string errorArea, string errorDescription) 
        {
            m_MainError = errorType;
            m_SubError = subErrorType;
            m_ErrorArea = errorArea;
            m_ErrorDescription = errorDescription;
        }
        /// <summary>
        /// The bridge writes these names into the JSTrace log via ToString(). JavaScriptSerializer
        /// writes enums as integers, so in JSON NO_ERROR is 0 and VALIDATION_ERROR is 4. Reordering
        /// members changes what script receives.
        /// </summary>
        public enum SubErrorType
        {
            NO_ERROR,
            PARAMETER_ERROR,
            INDEX_ERROR,
            MISMATCH_ERROR,
            VALIDATION_ERROR
        }
        /// <summary>
        /// Serialized as integers too: GENERAL_ERROR reaches script as 1 and INPUT_ERROR as 2.
        /// </summary>
        public enum ErrorType
        {
            NO_ERROR,
            GENERAL_ERROR,
            INPUT_ERROR
        }
        /// <summary>
        /// MainError and SubError are set independently. A JSON parse failure sets MainError to
        /// GENERAL_ERROR while SubError stays NO_ERROR.
        /// </summary>
        private ErrorType m_MainError = ErrorType.NO_ERROR;
        public ErrorType MainError
        {
            get { return m_MainError; }
            set { m_MainError = value; }
        }
        private string m_ErrorArea = string.Empty;
        public string ErrorArea
        {
            get { return m_ErrorArea; }
            set { m_ErrorArea = value; }
        }
        private SubErrorType m_SubError = SubErrorType.NO_ERROR;
        public SubErrorType SubError
        {
            get { return m_SubError; }
            set { m_SubError = value; }
        }
        private string m_ErrorDescription = string.Empty;
        public string ErrorDescription
        {
            get { return m_ErrorDescription; }
            set { m_ErrorDescription = value; }
        }
       
    }
    /// <summary>
    /// A class that holds the formated payment status of the order.
    /// </summary>
    public class JSPaymentStatus
    {
        /// <summary>
        /// A SetPaymentStatus handler sees these initial values (0, 0, NotPayed, None) for any
        /// field the script leaves out of its JSON.
        /// </summary>
        private double m_PaidAmount = 0.00;
        public double PaidAmount
        {
            get { return m_PaidAmount; }
            set { m_PaidAmount = value; }
        }
        private float m_Discount = 0.00f;
        public float Discount 
        {
            get { return m_Discount; }
            set { m_Discount = value; }
        }
        private PaymentStatusTypes m_WasPaid = PaymentStatusTypes.NotPayed;
        public PaymentStatusTypes WasPaid
        {
            get { return m_WasPaid; }
            set { m_WasPaid = value; }
        }
        private PaymentTypes m_PaymentType = PaymentTypes.None;
        public PaymentTypes PaymentType
        {
            get { return m_PaymentType; }
            set { m_PaymentType = value; }
        }
    }
}
