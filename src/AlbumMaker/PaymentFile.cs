/*
 * Writes a shopping basket to a payment file, and later reads such a file back to learn whether
 * the order was paid. CreatePaymentFile wraps the basket in a ShoppingBasketInfo and passes it to
 * the base serializer's WriteInfo. WasPaid reads the file back with ReadInfo and checks its
 * WasPaid flag. The basket overload of WasPaid then marks each album as paid by FTP for its order
 * total. Every method returns false on an exception and keeps the exception text in m_lastError.
 */
using System;
using System.IO;
using System.Text;

using AlbumMaker;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class PaymentFile : ShoppingBasketTicketSerializer
    {
        public virtual bool CreatePaymentFile(string path, ShoppingBasket shoppingBasket, Encoding encoding)
        {
            bool returnValue = false;
            try
            {
                // The false argument truncates any existing file instead of appending to it, so
                // the file holds only the newly written ticket.
                using (StreamWriter writer = new StreamWriter(path, false, encoding))
                {
                    ShoppingBasketInfo info = new ShoppingBasketInfo(shoppingBasket);
                    returnValue = WriteInfo(writer, info);
                }
            }
            catch (Exception x)
            {
                returnValue = false;
                m_lastError = x.ToString();
            }
            return returnValue;
        }
        public virtual bool CreatePaymentFile(string path, ShoppingBasket shoppingBasket)
        {
            return CreatePaymentFile(path, shoppingBasket, Encoding.UTF8);
        }
        public virtual bool WasPaid(string path)
        {
            bool returnValue = false;
            try
            {
                using (StreamReader reader = new StreamReader(path, true))
                {
                    ShoppingBasketInfo info = ReadInfo(reader);
                    // A file that yields no info counts as unpaid.
                    if (info != null)
                    {
                        if (info.WasPaid)
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                returnValue = false;
                m_lastError = x.ToString();
            }
            return returnValue;
        }
        public virtual bool WasPaid(string path, ShoppingBasket shoppingBasket)
        {
            bool returnValue = false;
            try
            {
                // If the file reads as paid but updating the albums throws, for example on a null
                // basket, the catch sets the result back to false, and albums already changed keep
                // their new values.
                if ((WasPaid(path)))
                {
                    returnValue = true;
                    foreach (AlbumOrderData albumOrderData in shoppingBasket.Albums)
                    {
                        albumOrderData.PaymentType = PaymentTypes.Ftp;
                        albumOrderData.WasPaid = PaymentStatusTypes.Payed;
                        albumOrderData.OrderData.Paid = true;
                        albumOrderData.PayedAmmount = albumOrderData.OrderData.TotalPrice;
                    }
                }
            }
            catch (Exception x)
            {
                returnValue = false;
                m_lastError = x.ToString();
            }
            return returnValue;
        }
    }
}
