/*
 * 
 * PaymentEngineAPI >>> TAKES CARE OF COMPLETING THE PAYMENT PROCESS
 * 
 * 
 * 
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Web;

namespace AlbumMaker
{
    public abstract class PaymentEngine
    {
        public enum PaymentResult { PaymentWait, PaymentDone, PaymentFail }
        public enum RequestResult { RequestWait, RequestDone, RequestFail }

        /// <summary>
        /// Gets the <see cref="AlbumMaker.PaymentEngine.Uri"/>
        /// </summary>
        public abstract string Uri { get; set; }

        /// <summary>
        /// PaymentInitialize
        /// </summary>
        public abstract bool PaymentInitialize(System.Windows.Forms.Control container);
        
        /// <summary>
        /// PaymentRequest
        /// </summary>
        public abstract RequestResult PaymentRequest(ShoppingBasket shoppingBasket);

        /// <summary>
        /// PaymentResponse
        /// </summary>
        public abstract PaymentResult PaymentResponse(ShoppingBasket shoppingBasket);

        public abstract string[] PaymentReport();

        /// <summary>
        /// GetLastError
        /// </summary>
        public abstract string GetLastError();
    }
}
