/*
 * Saves a shopping basket as a ticket file and reads it back, using WriteInfo and ReadInfo from
 * ShoppingBasketTicketSerializer. The CreateTicket overloads form a chain: a ShoppingBasket
 * becomes a ShoppingBasketInfo, a path becomes a StreamWriter that overwrites the file, and
 * WriteInfo finally runs on that stream. Every step catches all exceptions and reports false, so
 * callers get no error detail.
 */
using System;
using System.Text;

using System.IO;

namespace AlbumMaker
{
  public class ShoppingBasketTicket
    : ShoppingBasketTicketSerializer
  {
    public virtual bool CreateTicket(StreamWriter streamWriter, ShoppingBasketInfo shoppingBasketInfo, Encoding encoding)
    {
      bool result = false;

      try
      {
        result = WriteInfo(streamWriter, shoppingBasketInfo);
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }

    public virtual bool CreateTicket(String path, ShoppingBasketInfo shoppingBasketInfo, Encoding encoding)
    {
      bool result = false;

      try
      {
        using (StreamWriter streamWriter = new StreamWriter(path, false, encoding))
        {
          result = CreateTicket(streamWriter, shoppingBasketInfo, encoding);
        }
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }

    public virtual bool CreateTicket(String path, ShoppingBasket shoppingBasket, Encoding encoding)
    {
      bool result = false;

      try
      {
        ShoppingBasketInfo shoppingBasketInfo = new ShoppingBasketInfo(shoppingBasket);
        result = CreateTicket(path, shoppingBasketInfo, encoding);
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Defaults to Encoding.UTF8, whose StreamWriter output begins with a byte order mark.
    /// </summary>
    public virtual bool CreateTicket(String path, ShoppingBasket shoppingBasket)
    {
      bool result = false;

      try
      {
        result = CreateTicket(path, shoppingBasket, Encoding.UTF8);
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }

    public virtual ShoppingBasketInfo LoadTicket(String path)
    {
      ShoppingBasketInfo shoppingBasketInfo = null;

      try
      {
        // The reader detects the encoding from a byte order mark, so tickets written with one are
        // read back in their own encoding; any failure returns null.
        using (StreamReader sr = new StreamReader(path, true))
        {
          shoppingBasketInfo = ReadInfo(sr);
        }
      }
      catch (Exception)
      {
        shoppingBasketInfo = null;
      }

      return shoppingBasketInfo;
    }
  }
}
