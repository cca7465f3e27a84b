/*
 * Exposes one COM-visible object whose public methods script code calls, and forwards each call to
 * the application through a matching event. Getters create an empty data object, let the
 * subscribed handler fill it and return it as JSON text via JavaScriptUtility.ConvertToJSON. Most
 * of them return an empty string when nothing is subscribed. Setters parse incoming JSON into a
 * data object and turn a parse failure into a one-item JSErrorData list. Otherwise they pass the
 * object to the handler, log its errors to JSTrace and return them as JSON. The host must
 * subscribe to the events before script calls arrive. SetEndUserData, SetOrderingSettings and
 * SetPaymentStatus treat a missing handler as a missing licence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using TelbeLia.Utilities.JavaScript;
using TelbeLia.Utilities.JavaScript.DataObjects;
using CrossPlatform;
using TelbeLia.Files;



namespace TelbeLia.Utilities.JavaScript
{
    /// <summary>
    /// This class is instantiated by the Java Script client and it is used as a connecting bridge to the main application
    /// </summary>
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class JavaScriptHook
    {
        //----------------------------------------------------------------
        // Navigation Events
        public event AdvanceToNextStepHandler AdvanceToNextStepEvent;
        public delegate void AdvanceToNextStepHandler();
        /// <summary>
        /// Raises the event only when something is subscribed, because invoking a null event throws
        /// NullReferenceException. With no subscriber the call does nothing. The arrow and
        /// window-size methods below follow the same pattern.
        /// </summary>
        public void AdvanceToNextStep()
        {
            if (AdvanceToNextStepEvent != null)
                AdvanceToNextStepEvent();
        }
        //----------------------------------------------------------------
        public event EnableLeftArrowHandler EnableLeftArrowEvent;
        public delegate void EnableLeftArrowHandler(bool enabled);
        public void EnableLeftArrow(bool enabled)
        {
            if (EnableLeftArrowEvent != null) EnableLeftArrowEvent(enabled);
        }
        //----------------------------------------------------------------
        public event EnableRightArrowHandler EnableRightArrowEvent;
        public delegate void EnableRightArrowHandler(bool enabled);
        public void EnableRightArrow(bool enabled)
        {
            if (EnableRightArrowEvent != null) EnableRightArrowEvent(enabled);
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Shows an alert to the user.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="messageString">The message string.</param>
        /// <param name="defaultButtonLabel">Label for the default button.</param>
        /// <param name="secondButtonLabel">Label for the second button. If blank, button will not be shown.</param>
        /// <param name="thirdButtonLabel">Label for the third button. If blank, button will not be shown.</param>
        /// <returns>1 for default button, 2 for second button, and 3 for third button.</returns>
        public event ShowMessageAlertHandler ShowMessageAlertEvent;
        public delegate int ShowMessageAlertHandler(string title, string message,string defaultButtonLabel, string secondButtonLabel,string thirdButtonLabel);
        /// <summary>
        /// Returns the handler's button number. With several subscribers only the last one's return
        /// value is kept, as with any multicast delegate.
        /// </summary>
        public int ShowMessageAlert(string title, string messageString, string defaultButtonLabel, string secondButtonLabel, string thirdButtonLabel)
        {
            if (ShowMessageAlertEvent != null) 
            {
                return ShowMessageAlertEvent(title, messageString, defaultButtonLabel, secondButtonLabel, thirdButtonLabel);
            }
            // -1 means no handler was subscribed, which script can tell apart from the button
            // numbers a handler returns.
            return -1;
        }

        public event SetWindowSizeHandler SetWindowSizeEvent;
        public delegate void SetWindowSizeHandler(int width, int height);
        public void SetWindowSize(int width, int height)
        {
            if (SetWindowSizeEvent != null)
            {
                SetWindowSizeEvent(width, height);
            }
        }
        public event ResetWindowSizeHandler ResetWindowSizeEvent;
        public delegate void ResetWindowSizeHandler();
        public void ResetWindowSize()
        {
            if (ResetWindowSizeEvent != null)
            {
                ResetWindowSizeEvent();
            }
        }

        //--------------------------------------------------------------------
        public event GetApplicationInfoHandler GetApplicationInfoEvent;
        public delegate void GetApplicationInfoHandler(JSApplicationInfo appInfo);
        /// <summary>
        /// Returns JSON even with no subscriber. The version and OS fields are filled first. A
        /// handler, if present, may then add to or overwrite them, for example by setting
        /// LicenseType, before serialization.
        /// </summary>
        public string GetApplicationInfo()
        {
            JSApplicationInfo AppInfo = new JSApplicationInfo();

            AppInfo.AppVersion = OsUtils.AssemblyVersionString;
            AppInfo.OSVersion = OsUtils.CurrentOs.Version.ToString();
            AppInfo.OSDescription = OsUtils.CurrentOs.VersionString;
            AppInfo.OSServicePack = OsUtils.CurrentOs.ServicePack;
            AppInfo.OSType = OsUtils.CurrentOs.Platform.ToString();

            if (GetApplicationInfoEvent != null)
            {
                GetApplicationInfoEvent(AppInfo);
            }

            return JavaScriptUtility.ConvertToJSON(AppInfo);

        }
        //--------------------------------------------------------------------
        public event GetEndUserDataHandler GetEndUserDataEvent;
        public delegate void GetEndUserDataHandler(JSUserData userData);
        /// <summary>
        /// With no handler this returns an empty string rather than JSON, so script has to check
        /// for empty text before parsing.
        /// </summary>
        public string GetEndUserData()
        {
            if (GetEndUserDataEvent != null) 
            {
                JSUserData userData = new JSUserData();

                GetEndUserDataEvent(userData);
                return JavaScriptUtility.ConvertToJSON(userData);
            }
            return string.Empty;
        }
        //-------------------------------------------------------------------
        public event SetEndUserDataHandler SetEndUserDataEvent;
        public delegate List<JSErrorData> SetEndUserDataHandler(JSUserData userData);
        /// <summary>
        /// Expects a JSON object matching JSUserData and replies with a JSON array of JSErrorData,
        /// empty when the handler accepted the data. With no handler subscribed, the reply is the
        /// plain licence sentence instead of a JSON array.
        /// </summary>
        public string SetEndUserData(string data)
        {
            if(SetEndUserDataEvent!=null)
            {
                List<JSErrorData> result = new List<JSErrorData>();
                JSUserData rawDataObject = new JSUserData();
                // Clears the shared last-error text first, because ConvertFromJSON reports failure
                // by writing its log text there. A message left over from an earlier call would
                // otherwise look like a parse failure of this one.
                Tracer.SetLastError(string.Empty);
                // Failure is detected through Tracer on the next line. On failure rawDataObject
                // stays the empty instance created above.
                JavaScriptUtility.ConvertFromJSON<JSUserData>(data, ref rawDataObject);
                string error = Tracer.GetLastError();
                if(!string.IsNullOrEmpty(error))
                {
                    // A parse failure gives one entry whose description holds the whole
                    // ConvertFromJSON log text, including the echoed input and the exception. The
                    // handler is not called in this case.
                    result.Add(new JSErrorData(JSErrorData.ErrorType.GENERAL_ERROR,
                        JSErrorData.SubErrorType.NO_ERROR,
                        "GENERAL_ERROR",
                        "Error parsing JSON format:\r\n" + error));
                    return JavaScriptUtility.ConvertToJSON(result);
                }
                else
                {
                    // The handler must return a non-null list, because AddRange throws
                    // ArgumentNullException on null. With several subscribers only the last
                    // handler's list is used.
                    result.AddRange(SetEndUserDataEvent(rawDataObject));
                    if (result.Count > 0)
                    {
                        error = string.Empty;
                        for (int i = 0; i < result.Count; i++)
                        {
                            // Each entry becomes its own line, for example
                            // "[INPUT_ERROR=>PARAMETER_ERROR] (ErrorArea): description", all
                            // written to JSTrace in one log call.
                            error += "\r\n[" + result[i].MainError.ToString() + "=>" + result[i].SubError.ToString() + "] (" + result[i].ErrorArea + "): " + result[i].ErrorDescription;
                        }

                        LogWriter.WriteLog("JSTrace", error, 1);
                    }
                    // An empty list means the data was accepted and reaches script as an empty
                    // JSON array.
                    return JavaScriptUtility.ConvertToJSON(result);
                }

            }
            else return "Error: You do not have the Java Script Ordering SDK License";
        }
        //------------------------------------------------------------------
        public event GetEndUserDataValidityHandler GetEndUserDataValidityEvent;
        public delegate void GetEndUserDataValidityHandler(JSValidationData validity);
        /// <summary>
        /// Serializes even when nothing is subscribed, sending the unfilled JSValidationData, so
        /// script gets an object in either case.
        /// </summary>
        public string GetEndUserDataValidity()
        {
            
            JSValidationData validity = new JSValidationData();
            if(GetEndUserDataValidityEvent!=null)
            {
                GetEndUserDataValidityEvent(validity);
            }
           
            return JavaScriptUtility.ConvertToJSON(validity);
        }
        //-------------------------------------------------------------------
        public event GetOrderDataHandler GetOrderDataEvent;
        public delegate void GetOrderDataHandler(JSOrderData order);
        /// <summary>
        /// Returns an empty string when no handler is subscribed. GetPricesInfo and
        /// GetPaymentStatus below behave the same way.
        /// </summary>
        public string GetOrderData()
        {
            JSOrderData orderData = new JSOrderData();
            if (GetOrderDataEvent != null)
            {
                GetOrderDataEvent(orderData);
                return JavaScriptUtility.ConvertToJSON(orderData);
            }
            return string.Empty;
        }
        //-------------------------------------------------------------------
        public event GetOrderingInfoHandler GetOrderingInfoEvent;
        public delegate void GetOrderingInfoHandler(JSOrderingInfo orderSettings);
        public string GetOrderingInfo()
        {
            // Exceptions thrown by the handler are caught, logged to JSTrace with the method name
            // and turned into an empty string. Script therefore sees the same reply as when no
            // handler exists.
            try
            {
                JSOrderingInfo orderingInfo = new JSOrderingInfo();
                if (GetOrderingInfoEvent != null)
                {
                    GetOrderingInfoEvent(orderingInfo);
                    return JavaScriptUtility.ConvertToJSON(orderingInfo);
                }
            }
            catch (Exception ex) 
            {

                LogWriter.WriteLog("JSTrace", "On GetOrderingInfo:\r\n" + ex.ToString(), 1);
            }
            return string.Empty;
        }
        //-------------------------------------------------------------------
        public event GetOrderingSettingsHandler GetOrderingSettingsEvent;
        public delegate void GetOrderingSettingsHandler(JSOrderingSettings order);
        /// <summary>
        /// Same catch-and-log behaviour as GetOrderingInfo. Serialization errors are already caught
        /// inside ConvertToJSON, which returns an empty string.
        /// </summary>
        public string GetOrderingSettings()
        {
            try
            {
                JSOrderingSettings orderSetting = new JSOrderingSettings();

                if (GetOrderingSettingsEvent != null)
                {
                    GetOrderingSettingsEvent(orderSetting);
                    string data = JavaScriptUtility.ConvertToJSON(orderSetting);
                    return data;
                }
            }
            catch (Exception ex)
            {

                LogWriter.WriteLog("JSTrace", "On GetOrderingSettings:\r\n"+ex.ToString(), 1);
            }
            return string.Empty;
        }
        //-------------------------------------------------------------------
        public event SetOrderingSettingsHandler SetOrderingSettingsEvent;
        public delegate List<JSErrorData> SetOrderingSettingsHandler(JSOrderingSettings orderingSettings);
        /// <summary>
        /// Follows the same clear, parse, handle, log and reply sequence as SetEndUserData. A
        /// missing handler yields a JSON error list from GetNoLicenseErrorDescription rather than
        /// plain text.
        /// </summary>
        public string SetOrderingSettings(string rawData)
        {
            if (SetOrderingSettingsEvent != null)
            {
                List<JSErrorData> result = new List<JSErrorData>(); ;
                
                JSOrderingSettings rawDataObject = new JSOrderingSettings();
                // Clearing is needed here too, so an error from an earlier setter call is not
                // reported as a parse failure of this input.
                Tracer.SetLastError(string.Empty);
                JavaScriptUtility.ConvertFromJSON<JSOrderingSettings>(rawData, ref rawDataObject);
                string error = Tracer.GetLastError();
                if (!string.IsNullOrEmpty(error))
                {

                    result.Add(new JSErrorData(JSErrorData.ErrorType.GENERAL_ERROR,
                       JSErrorData.SubErrorType.NO_ERROR,
                       "GENERAL_ERROR",
                       "Error parsing JSON format:\r\n" + error));
                    return JavaScriptUtility.ConvertToJSON(result);
                }
                else
                {
                    // Same contract as SetEndUserData: the handler returns a non-null list, and an
                    // empty one signals acceptance.
                    result.AddRange(SetOrderingSettingsEvent(rawDataObject));
                    if (result.Count > 0)
                    {
                        error = string.Empty;
                        for (int i = 0; i < result.Count; i++)
                        {
                            error += "\r\n[" + result[i].MainError.ToString() + "=>" + result[i].SubError.ToString() + "] (" + result[i].ErrorArea + "]: " + result[i].ErrorDescription;
                        }
                        LogWriter.WriteLog("JSTrace", error, 1);
                    }
                    return JavaScriptUtility.ConvertToJSON(result);
                }
            }
            else
            {
                return GetNoLicenseErrorDescription();
            }
        }
        //-------------------------------------------------------------------
        public event GetPricesInfoHandler GetPricesInfoEvent;
        public delegate void GetPricesInfoHandler(JSPricesData pricesData);
        public string GetPricesInfo()
        {
            JSPricesData prices = new JSPricesData();
            if (GetPricesInfoEvent != null)
            {
                GetPricesInfoEvent(prices);
                return JavaScriptUtility.ConvertToJSON(prices);
            }
            return string.Empty;
        }
        //-------------------------------------------------------------------
        public event SetPaymentStatusHandler SetPaymentStatusEvent;
        public delegate List<JSErrorData> SetPaymentStatusHandler(JSPaymentStatus paymentStatus);
        /// <summary>
        /// Expects a JSON object with PaidAmount, Discount, WasPaid and PaymentType. Omitted fields
        /// keep the JSPaymentStatus initial values.
        /// </summary>
        public string SetPaymentStatus(string rawData)
        { 
            if(SetPaymentStatusEvent!=null)
            {
                List<JSErrorData> result = new List<JSErrorData>(); ;
                JSPaymentStatus rawDataObject = new JSPaymentStatus();
                Tracer.SetLastError(string.Empty);
                JavaScriptUtility.ConvertFromJSON<JSPaymentStatus>(rawData, ref rawDataObject);
                string error = Tracer.GetLastError();
                if (!string.IsNullOrEmpty(error))
                {
                    result.Add(new JSErrorData(JSErrorData.ErrorType.GENERAL_ERROR,
                        JSErrorData.SubErrorType.NO_ERROR,
                        "GENERAL_ERROR",
                        "Error parsing JSON format:\r\n" + error));
                    return JavaScriptUtility.ConvertToJSON(result);
                }
                else
                {
                    // The handler must return a non-null list. Each returned entry is logged as
                    // one line and sent back to script.
                    result.AddRange(SetPaymentStatusEvent(rawDataObject));
                    error = Tracer.GetLastError();
                    if (result.Count > 0)
                    {
                         error = string.Empty;
                         for (int i = 0; i < result.Count; i++)
                         {
                             error += "\r\n[" + result[i].MainError.ToString() + "=>" + result[i].SubError.ToString() + "] (" + result[i].ErrorArea + "): " + result[i].ErrorDescription;
                         }
                        LogWriter.WriteLog("JSTrace", error, 1);
                    }
                    return JavaScriptUtility.ConvertToJSON(result);
                }
            }
            else
            {
                return GetNoLicenseErrorDescription();
            }   
        }
        //-------------------------------------------------------------------
        public event GetPaymentStatusHandler GetPaymentStatusEvent;
        public delegate void GetPaymentStatusHandler(JSPaymentStatus paymentStatus);
        public string GetPaymentStatus()
        {
            if(GetPaymentStatusEvent!=null)
            {
                JSPaymentStatus paymentStatus = new JSPaymentStatus();
                GetPaymentStatusEvent(paymentStatus);
                return JavaScriptUtility.ConvertToJSON(paymentStatus);
            }
            return string.Empty;
        }

        public event SetCouponCodeHandler SetCouponCodeEvent;
        public delegate JsCouponData SetCouponCodeHandler(string code);
        /// <summary>
        /// Passes the code text through unparsed. A null result from the handler is replaced by a
        /// new JsCouponData, so script still receives a serialized object.
        /// </summary>
        public string SetCouponCode(string coupon)
        {
            if (SetCouponCodeEvent != null)
            {
                JsCouponData result = SetCouponCodeEvent(coupon);

                if (result == null) result = new JsCouponData();

                return JavaScriptUtility.ConvertToJSON(result);
            }
            // With no handler this returns an empty string, not a licence message.
            return string.Empty;
        }

        //-------
        private string GetNoLicenseErrorDescription()
        {
            // Builds the one-item list returned by SetOrderingSettings and SetPaymentStatus when
            // their events have no subscriber. Script can read it like any other setter reply.
            return  JavaScriptUtility.ConvertToJSON( new List<JSErrorData>
            { 
                new JSErrorData(JSErrorData.ErrorType.GENERAL_ERROR, 
                    JSErrorData.SubErrorType.NO_ERROR, 
                    "GENERAL", 
                    "You do not have the Java Script Ordering SDK License")
            }); 
        }
    }
}
