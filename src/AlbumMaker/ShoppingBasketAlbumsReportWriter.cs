/*
 * Writes the per-album section of a shopping basket report into a RichTextBox.
 * SerializeAlbumsInfo, overriding the base ShoppingBasketReportWriter, adds a heading and calls
 * WriteAlbumsInfo. For each album, that prints its caption and an optional order status read
 * through AlbumStatusUtil, then the base album details and every shipment and self-delivery that
 * contains the album. The delivery override writes nothing, so deliveries appear only grouped
 * under their albums. The Connection property must be set before serializing for status lines to
 * appear; when it is null they are left out.
 */
using System;

using System.Windows.Forms;

using TelbeLia.Database;

namespace AlbumMaker
{
  public class ShoppingBasketAlbumsReportWriter : ShoppingBasketReportWriter
  {
    public DBDatabase Connection { get; set; }

    /// <summary>
    /// Always returns true. Every album block starts with a 100-character underscore line and one
    /// more closes the list, so n albums produce n+1 separators.
    /// </summary>
    protected bool WriteAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo, DBDatabase connection)
    {
      bool result = true;

      String separator = new String('_', 100);

      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUMS_COUNT) + TAB, RichTextBox, TextFont, false);
      AppendText(shoppingBasketInfo.Albums.Count.ToString(), RichTextBox, TextFont, true);

      foreach (AlbumInfo album in shoppingBasketInfo.Albums)
      {
        AppendText(separator, RichTextBox, TextFont, true);
        AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUM_CAPTION), album.Id), RichTextBox, CaptionFont, true);

        // Status is looked up only when a connection was given; a null connection skips the
        // database read.
        if (connection != null) 
        {
          String strStatus = AlbumStatusUtil.GetAlbumStatus(album.Id, connection);
          if (!String.IsNullOrEmpty(strStatus))
          {
            AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUM_STATUS) + TAB, RichTextBox, TagFont, false);
            AppendText(strStatus, RichTextBox, CaptionFont, true);
          }
        }

        WriteAlbumInfo(shoppingBasketInfo, album, RichTextBox, CaptionFont, TagFont, TextFont);

        #region SHIPMENTS

        // Each album id is checked against every shipment in two passes. The first counts matches
        // so the count line can come before the entries; the second writes them numbered from 1.
        // For shipments {x}, {y}, {x} and album x, the count is 2 and the first and third
        // shipments are written as 1 and 2.
        ShipmentInfo[] shipments = shoppingBasketInfo.ShipmentItems;
        if (shipments != null)
        {
          if (shipments.Length > 0)
          {
            int shipmentsCount = 0;
            for (int i = 0; i < shipments.Length; i++)
            {
              ShipmentInfo shipment = shipments[i];
              if (shipment.Items.ContainsKey(album.Id))
              {
                shipmentsCount++;
              }
            }

            if (shipmentsCount > 0)
            {
              AppendText(string.Empty, RichTextBox, TextFont, true);
              AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENTS_FOR_THIS_ALBUM), album.Id), RichTextBox, CaptionFont, true);
              AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENTS_COUNT_FOR_ALBUM) + TAB, RichTextBox, TagFont, false);
              AppendText(shipmentsCount.ToString(), RichTextBox, TextFont, true);

              int shipmentItemIndex = 0;
              for (int i = 0; i < shipments.Length; i++)
              {
                ShipmentInfo shipmentInfo = shipments[i];
                if (shipmentInfo.Items.ContainsKey(album.Id))
                {
                  AppendText(string.Empty, RichTextBox, TextFont, true);
                  AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SHIPMENT_NUMBER_FOR_ALBUM), album.Id, ++shipmentItemIndex), RichTextBox, CaptionFont, true);
                  // The quantity passed on is this album's own entry in the shipment, not the
                  // shipment as a whole.
                  uint quantity = shipmentInfo.Items[album.Id];
                  WriteShipmentItem(shoppingBasketInfo, shipmentInfo, quantity, RichTextBox, CaptionFont, TagFont, TextFont);
                }
              }
            }
          }
        }
        #endregion SHIPMENTS

        #region SELF-DEIDVERIES
        // Self-deliveries follow the same count-then-write pattern as shipments, with their
        // numbering restarting at 1 for each album.
        SelfDeliveryInfo[] selfDeliveries = shoppingBasketInfo.SelfDeliveryItems;
        if (selfDeliveries != null)
        {
          if (selfDeliveries.Length > 0)
          {
            int orderCount = 0;
            for (int i = 0; i < selfDeliveries.Length; i++)
            {
              SelfDeliveryInfo selfDeliveryInfo = selfDeliveries[i];
              if (selfDeliveryInfo.Items.ContainsKey(album.Id))
              {
                orderCount++;
              }
            }

            if (orderCount > 0)
            {
              AppendText(string.Empty, RichTextBox, TextFont, true);
              AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SELF_DELIVERIES_FOR_THIS_ALBUM), album.Id), RichTextBox, CaptionFont, true);
              AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SELF_DELIVERY_COUNT_FOR_ALBUM), album.Id) + TAB, RichTextBox, TagFont, false);
              AppendText(orderCount.ToString(), RichTextBox, TextFont, true);

              int orderIndex = 0;
              for (int i = 0; i < selfDeliveries.Length; i++)
              {
                SelfDeliveryInfo selfDeliveryInfo = selfDeliveries[i];
                if (selfDeliveryInfo.Items.ContainsKey(album.Id))
                {
                  AppendText(string.Empty, RichTextBox, TextFont, true);
                  AppendText(String.Format(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_SELF_DELIVERY_NUMBER_FOR_ALBUM), album.Id, ++orderIndex), RichTextBox, CaptionFont, true);
                  uint quantity = selfDeliveryInfo.Items[album.Id];
                  WriteSelfDeliveryItem(shoppingBasketInfo, selfDeliveryInfo, quantity, RichTextBox, CaptionFont, TagFont, TextFont);
                }
              }
            }
          }
        }
        #endregion SELF-DEIDVERIES
      }

      AppendText(separator, RichTextBox, TextFont, true);

      return result;
    }

    protected override bool SerializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
    {
      bool result = true;

      AppendText(string.Empty, RichTextBox, TextFont, true);
      AppendText(TelbeLia.Utilities.ApplicationTexts.Global.Text((int)ETEXT.TXT_REPORT_ALBUMS_INFO), RichTextBox, CaptionFont, true);

      result = WriteAlbumsInfo(shoppingBasketInfo, Connection);

      return result;
    }

    /// <summary>
    /// Writes nothing and reports success, so this report has no separate delivery section.
    /// </summary>
    protected override bool SerializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
    {
      bool result = true;

      return result;
    }
  }
}
