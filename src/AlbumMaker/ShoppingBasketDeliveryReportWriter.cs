/*
 * Writes the delivery side of a shopping basket report: one numbered block per shipment and per
 * self-delivery, each listing the albums it carries. SerializeAlbumsInfo, overriding the base
 * writer, emits the shipments section, and SerializeDeliveryInfo emits the self-deliveries
 * section. Both walk the basket's arrays and print the base delivery details for each entry. They
 * then resolve every album id in that entry against the basket's album list and print the album
 * with WriteShippedAlbum. The Connection property decides whether each album line also carries its
 * order status.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Shipment;

namespace AlbumMaker
{
  public class ShoppingBasketDeliveryReportWriter : ShoppingBasketReportWriter
  {
    public DBDatabase Connection { get; set; }

    /// <summary>
    /// Prints name, id and quantity, then adds a status line only when a connection is given and
    /// AlbumStatusUtil returns non-empty text.
    /// </summary>
    protected bool WriteShippedAlbum(AlbumInfo albumInfo, uint quantity, DBDatabase connection, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUM_NAME) + TAB, richTextBox, tagFont, false);
      AppendText(albumInfo.Name, richTextBox, textFont, true);
      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUM_ID) + TAB, richTextBox, tagFont, false);
      AppendText(albumInfo.Id, richTextBox, captionFont, true);
      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_QUANTITY) + TAB, richTextBox, tagFont, false);
      AppendText(quantity.ToString(), richTextBox, textFont, true);
      if (connection != null) 
      {
        String strStatus = AlbumStatusUtil.GetAlbumStatus(albumInfo.Id, connection);
        if (!String.IsNullOrEmpty(strStatus))
        {
          AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUM_STATUS) + TAB, RichTextBox, TagFont, false);
          AppendText(strStatus, RichTextBox, CaptionFont, true);
        }
      }

      return result;
    }

    /// <summary>
    /// The base WriteShipmentItem is called with the number of album entries in Items, not the sum
    /// of their quantities: Items {a:2, b:3} passes 2. The shipment price is then formatted with
    /// the basket's currency symbol and separators.
    /// </summary>
    protected bool WriteShipmentItem(ShoppingBasketInfo shoppingBasketInfo, ShipmentInfo shipmentInfo, List<AlbumInfo> albums, DBDatabase connection, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      AlbumShippedCustomer shippedCustomer = shipmentInfo.ShippedCustomer;
      ShipmentEx shipment = shippedCustomer.Shipment;

      WriteShipmentItem(shoppingBasketInfo, shipmentInfo, (uint)shipmentInfo.Items.Count, richTextBox, captionFont, tagFont, textFont);

      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_PRICE) + TAB, richTextBox, tagFont, false);
      String priceStr = PriceToString(shipment.Price, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
      AppendText(priceStr, richTextBox, textFont, true);

      foreach (KeyValuePair<String, uint> albumItem in shipmentInfo.Items)
      {
        String albumID = albumItem.Key;
        uint qntt = albumItem.Value;
        // Album ids are matched case-insensitively with the invariant culture. First throws
        // InvalidOperationException when no basket album matches, and that exception propagates
        // out of this writer.
        AlbumInfo album = albums.Where(a => (String.Compare(a.Id, albumID, true, CultureInfo.InvariantCulture) == 0)).First();

        AppendText(string.Empty, RichTextBox, TextFont, true);
        WriteShippedAlbum(album, qntt, connection, richTextBox, captionFont, tagFont, textFont);
      }

      return result;
    }

    /// <summary>
    /// A null or empty ShipmentItems array writes nothing at all, not even the count line, and
    /// still returns true. Shipments are numbered from 1 by array position, and n shipments get n+1
    /// separator lines.
    /// </summary>
    protected bool WriteShipmentItems(ShoppingBasketInfo shoppingBasketInfo, DBDatabase connection)
    {
      bool result = true;

      ShipmentInfo[] shippedOrders = shoppingBasketInfo.ShipmentItems;
      if (shippedOrders != null)
      {
        if (shippedOrders.Length > 0)
        {
          String separator = new String('_', 100);

          AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENTS_COUNT) + TAB, RichTextBox, TextFont, false);
          AppendText(shippedOrders.Length.ToString(), RichTextBox, TextFont, true);

          for (int i = 0; i < shippedOrders.Length; i++)
          {
            ShipmentInfo shippedOrder = shippedOrders[i];

            AppendText(separator, RichTextBox, TextFont, true);
            AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENT_NUMBER), i + 1), RichTextBox, CaptionFont, true);

            WriteShipmentItem(shoppingBasketInfo, shippedOrder, shoppingBasketInfo.Albums, Connection, RichTextBox, CaptionFont, TagFont, TextFont);
          }

          AppendText(separator, RichTextBox, TextFont, true);
        }
      }

      return result;
    }

    /// <summary>
    /// Mirrors the shipment overload without a price line: base details with the entry count, then
    /// each album resolved by case-insensitive id, with the same exception when an id has no match.
    /// </summary>
    protected bool WriteSelfDeliveryItem(ShoppingBasketInfo shoppingBasketInfo, SelfDeliveryInfo selfDeliveryInfo, List<AlbumInfo> albums, DBDatabase connection, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      WriteSelfDeliveryItem(shoppingBasketInfo, selfDeliveryInfo, (uint)selfDeliveryInfo.Items.Count, richTextBox, captionFont, tagFont, textFont);

      foreach (KeyValuePair<String, uint> albumItem in selfDeliveryInfo.Items)
      {
        String albumID = albumItem.Key;
        uint qntt = albumItem.Value;

        AlbumInfo album = albums.Where(a => (String.Compare(a.Id, albumID, true, CultureInfo.InvariantCulture) == 0)).First();

        AppendText(string.Empty, RichTextBox, TextFont, true);
        WriteShippedAlbum(album, qntt, connection, richTextBox, captionFont, tagFont, textFont);
      }

      return result;
    }


    /// <summary>
    /// Uses the same empty-array handling and numbering as WriteShipmentItems, applied to
    /// SelfDeliveryItems.
    /// </summary>
    protected bool WriteSelfDeliverytItems(ShoppingBasketInfo shoppingBasketInfo, DBDatabase connection)
    {
      bool result = true;

      SelfDeliveryInfo[] selfDeliveries = shoppingBasketInfo.SelfDeliveryItems;
      if (selfDeliveries != null)
      {
        if (selfDeliveries.Length > 0)
        {
          String separator = new String('_', 100);

          AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SELF_DELIVERIES_COUNT) + TAB, RichTextBox, TextFont, false);
          AppendText(selfDeliveries.Length.ToString(), RichTextBox, TextFont, true);

          for (int i = 0; i < selfDeliveries.Length; i++)
          {
            SelfDeliveryInfo selfDelivery = selfDeliveries[i];

            AppendText(separator, RichTextBox, TextFont, true);
            AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SELF_DELIVERY_NUMBER), i + 1), RichTextBox, CaptionFont, true);

            WriteSelfDeliveryItem(shoppingBasketInfo, selfDelivery, shoppingBasketInfo.Albums, Connection, RichTextBox, CaptionFont, TagFont, TextFont);
          }

          AppendText(separator, RichTextBox, TextFont, true);
        }
      }

      return result;
    }

    /// <summary>
    /// Heads the shipments section with its caption and returns WriteShipmentItems' result, which
    /// is always true.
    /// </summary>
    protected override bool SerializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
    {
      bool result = true;

      AppendText(string.Empty, RichTextBox, TextFont, true);
      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENT), RichTextBox, CaptionFont, true);

      result = WriteShipmentItems(shoppingBasketInfo, Connection);

      return result;
    }

    /// <summary>
    /// Self-deliveries get no heading of their own; only the count line introduces them.
    /// </summary>
    protected override bool SerializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
    {
      bool result = true;

      result = WriteSelfDeliverytItems(shoppingBasketInfo, Connection);

      return result;
    }
  }
}
