/*
 * Loads an optional order-processing plug-in, OrderSDK.dll, from the application startup folder
 * and forwards login, order-type, payment and upload calls to it. The constructor keeps the first
 * exported type whose direct base class is OrderRoutineSDK.OrderRoutineSDK and creates an instance
 * of it. If the file, the type or the instance is missing, m_orderSDK stays null. Each wrapper
 * returns false when no instance exists or when the plug-in throws, after passing the exception to
 * Utils.GeneralUtils.OnException, so callers learn of failure only through the return value.
 */
using System;
using System.IO;

using System.Web;
using System.Reflection;
using System.Windows.Forms;

using OrderRoutineSDK;


namespace AlbumMaker
{
    public class OrderSDK
    {
        #region Variables

        /// <summary>
        /// Null means no plug-in is available, and every wrapper checks it before calling.
        /// </summary>
        protected OrderRoutineSDK.OrderRoutineSDK m_orderSDK = null;

        #endregion

        #region Constructor / Destructor

        public OrderSDK()
        {
            String sdkFilename = Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "OrderSDK.dll");
            if (File.Exists(sdkFilename))
            {
                try
                {
                    Type orderSdkType = null;
                    Assembly assembly = Assembly.LoadFile(sdkFilename);

                    Type[] allTypes = assembly.GetExportedTypes();
                    for (int i = 0; i < allTypes.Length; ++i)
                    {
                        // Compares the immediate base type only, so deeper subclasses are not
                        // found; the first match ends the scan.
                        if (allTypes[i].BaseType != null &&
                            allTypes[i].BaseType == typeof(OrderRoutineSDK.OrderRoutineSDK))
                        {
                            orderSdkType = allTypes[i];
                            break;
                        }
                    }

                    if (orderSdkType != null)
                    {
                        // The plug-in type needs a public parameterless constructor, and a type
                        // mismatch gives null from the as-cast.
                        m_orderSDK = assembly.CreateInstance(orderSdkType.FullName) as OrderRoutineSDK.OrderRoutineSDK;
                    }
                }
                catch (Exception exc)
                {
                    Utils.GeneralUtils.OnException(exc);
                    // A failure anywhere in loading leaves the wrapper without a plug-in, so later
                    // calls return false instead of throwing.
                    m_orderSDK = null;
                }
            }
        }

        #endregion

        #region Public Methods

        public bool OrderRoutine_LogIn(OrderRoutine_EndUserData endUserData)
        {
            bool result = false;

            if (m_orderSDK != null)
            {
                try
                {
                    result = m_orderSDK.OrderRoutine_LogIn(endUserData);
                }
                catch (Exception exc)
                {
                    result = false;
                    Utils.GeneralUtils.OnException(exc);
                }
            }

            return result;
        }

        /// <summary>
        /// orderType is passed by reference so the plug-in can fill it in or replace it; when no
        /// plug-in is loaded it is left untouched.
        /// </summary>
        public bool OrderRoutine_GetOrderType(ref OrderRoutine_OrderType orderType)
        {
            bool result = false;

            if (m_orderSDK != null)
            {
                try
                {
                    result = m_orderSDK.OrderRoutine_GetOrderType(ref orderType);
                }
                catch (Exception exc)
                {
                    result = false;
                    Utils.GeneralUtils.OnException(exc);
                }
            }

            return result;
        }

        public bool OrderRoutine_PayOrder(OrderRoutine_OrderData orderData, OrderRoutine_EndUserData endUserData)
        {
            bool result = false;

            if (m_orderSDK != null)
            {
                try
                {
                    result = m_orderSDK.OrderRoutine_PayOrder(orderData, endUserData);
                }
                catch (Exception exc)
                {
                    result = false;
                    Utils.GeneralUtils.OnException(exc);
                }
            }

            return result;
        }

        /// <summary>
        /// orderPath is passed to the plug-in unchanged and is not checked here.
        /// </summary>
        public bool OrderRoutine_UploadOrder(OrderRoutine_OrderType orderType, String orderPath)
        {
            bool result = false;

            if (m_orderSDK != null)
            {
                try
                {
                    result = m_orderSDK.OrderRoutine_UploadOrder(orderType, orderPath);
                }
                catch (Exception exc)
                {
                    result = false;
                    Utils.GeneralUtils.OnException(exc);
                }
            }

            return result;
        }

        #endregion
    }
}
