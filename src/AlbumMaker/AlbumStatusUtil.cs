/*
 * Looks up an album's order status in the database and turns it into display text. The bool
 * GetAlbumStatus overload maps the album id to an order id through DBOrder, reads that order and
 * hands its status back through a ref parameter. The string overload wraps it and passes the
 * status through StatusToString. The report writers call the string overload for each album they
 * list, so each call creates a fresh DBOrder on the given connection's handle.
 */
using System;

using TelbeLia.Objects;
using TelbeLia.Database;

namespace AlbumMaker
{
  public class AlbumStatusUtil
  {
    /// <summary>
    /// Maps each listed OrderStatusTypes value to its localized text through the global text table.
    /// A value outside the listed cases leaves the result as String.Empty, and the report writers
    /// then skip the status line because they test the text with IsNullOrEmpty.
    /// </summary>
    protected static String StatusToString(OrderStatusTypes status)
    {
      String statusStr = String.Empty;

      switch (status) {
        case OrderStatusTypes.None:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_NONE);
        break;
        case OrderStatusTypes.Init:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_INITIALIZED);
        break;
        case OrderStatusTypes.Submitted:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_SUBMITTED);
          break;
        case OrderStatusTypes.Loaded:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_LOADED);
          break;
        case OrderStatusTypes.Opened:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_OPENED);
          break;
        case OrderStatusTypes.Running:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_RUNNING);
          break;
        case OrderStatusTypes.Ready:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_READY);
          break;
        case OrderStatusTypes.FinishedProcessing:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_FINISHED_PROCESSING);
          break;
        case OrderStatusTypes.Printed:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_PRINTED);
          break;
        case OrderStatusTypes.Binded:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_BINDED);
          break;
        case OrderStatusTypes.ReadyForShipment:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_READY_FOR_SHIPMENT);
          break;
        case OrderStatusTypes.Shipped:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_SHIPPED);
          break;
        case OrderStatusTypes.Completed:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_COMPLETED);
          break;
        case OrderStatusTypes.Archived:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_ARCHIVED);
          break;
        case OrderStatusTypes.Error:
          statusStr = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_ORDERSTATUS_ERROR);
          break;
      }
      return statusStr;
    }

    /// <summary>
    /// Returns true only when both the id lookup and the order read succeed. Only then is status
    /// overwritten, so on false the caller's value is left as it was.
    /// </summary>
    public static bool GetAlbumStatus(String albumId, DBDatabase connection, ref OrderStatusTypes status)
    {
      bool result = false;

      DBOrder dbOrder = new TelbeLia.Database.DBOrder(connection.Handle);
      Int64 orderID = dbOrder.ReadOrderID(albumId);
      // An order id of 0 is treated as no order, so ReadOrder is not tried and the method returns
      // false.
      if (orderID != 0)
      {
        // Only ID is set before ReadOrder; Status is taken from this object after ReadOrder
        // returns true.
        TelbeLia.Objects.OrderData orderData = new TelbeLia.Objects.OrderData();
        orderData.ID = orderID;
        if (dbOrder.ReadOrder(orderData))
        {
          result = true;
          status = orderData.Status;
        }
      }

      return result;
    }

    public static String GetAlbumStatus(String albumId, DBDatabase connection)
    {
      String strStatus = String.Empty;

      // None is only a starting value and is not shown; it is replaced when the lookup succeeds.
      OrderStatusTypes status = OrderStatusTypes.None;
      if (GetAlbumStatus(albumId, connection, ref status))
      {
        strStatus = StatusToString(status);
      }
      else
      {
        // A failed lookup gives this fixed, untranslated literal rather than an empty string, so
        // callers that test IsNullOrEmpty still print a status line for an album without a
        // readable order.
        strStatus = "somewhere";
      }

      return strStatus;
    }
  }
}
