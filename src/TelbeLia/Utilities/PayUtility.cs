/*
 * Defines the data passed into a payment and the answer that comes back, plus a Pay entry point.
 * OrderData holds order, customer, card and amount fields. AnswerData extends it with a status,
 * status code, authorization and date, and can be filled from an order or another answer by a
 * reflection-based field copy. Pay is virtual, and this base version returns CommucationError.
 */
using System;
using System.Reflection;

namespace TelbeLia.Utilities
{
    public class PayUtility
    {
        #region Classes

        #region OrderData
        public class OrderData
        {
            public string OrderIdentifier;
            public string OrderDetails;
            public string FName;
            public string LName;
            public string Identifier;
            public string Phone;
            public string EMail;
            public string CreditCardNumber;
            public string CreditCardDateMMYY;
            public double Amount;
            public string Currency;
            public string Details;
        }
        #endregion

        #region AnswerData
        public class AnswerData : OrderData
        {
            public enum PayAnswerTypes
            {
                Init,
                Payed,
                Refused,
                AlreadyPayed
            }

            /// <summary>
            /// Starts as Init until a payment result sets it.
            /// </summary>
            public PayAnswerTypes OrderStatus = PayAnswerTypes.Init;
            public string OrderStatusCode = "";
            public string Authorization = string.Empty;
            public DateTime OrderDate;

            public AnswerData()
            {
            }
            public AnswerData(OrderData orderData)
            {
                Clone(orderData);
            }
            public AnswerData(AnswerData ansverData)
            {
                Clone(ansverData);
            }

            public void Clone(OrderData orderData)
            {
                // GetFields on the source's runtime type returns its public instance fields, and
                // each value is set on this object. For a plain OrderData that is the 12 order
                // fields, all of which AnswerData inherits.
                FieldInfo[] fieldInfos = ((orderData)).GetType().GetFields();
                foreach(FieldInfo fieldInfo in fieldInfos)
                        fieldInfo.SetValue(this, fieldInfo.GetValue(orderData));
            }
            public void Clone(AnswerData answerData)
            {
                // Copies every public field, including status, code, authorization and date, so
                // the result matches the source field by field.
                FieldInfo[] fieldInfos = ((answerData)).GetType().GetFields();
                foreach(FieldInfo fieldInfo in fieldInfos)
                    fieldInfo.SetValue(this, fieldInfo.GetValue(answerData));
            }
        }

        #endregion

        #endregion

        #region Types
        public enum ReturnStatus
        {
            OK,
            ConfigurationError,
            CommucationError
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The base version leaves both arguments untouched and returns CommucationError; derived
        /// classes can override it.
        /// </summary>
        public virtual ReturnStatus Pay(
            OrderData payData, AnswerData answerData)
        {
            return ReturnStatus.CommucationError;
        }
        #endregion
    }
}
