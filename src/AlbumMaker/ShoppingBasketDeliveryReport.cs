/*
 * Builds a ShoppingBasketDeliveryReportWriter with the given connection, rich text box and fonts,
 * then runs its Serialize on the basket. Any exception is shown in an error message box and turned
 * into a false result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TelbeLia.Database;

namespace AlbumMaker
{
  public class ShoppingBasketDeliveryReport
  {
    public bool WriteShoppingBasketShimentsReport(ShoppingBasketInfo shoppingBasketInfo, DBDatabase connection, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      try
      {
        ShoppingBasketDeliveryReportWriter writer = new ShoppingBasketDeliveryReportWriter();
        writer.Connection = connection;
        writer.RichTextBox = richTextBox;
        writer.CaptionFont = captionFont;
        writer.TagFont = tagFont;
        writer.TextFont = textFont;
        result = writer.Serialize(shoppingBasketInfo);
      }
      catch (Exception ex)
      {
        result = false;
        MessageBox.Show(ex.ToString(), "Exception in WriteShoppingBasketReport", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      return result;
    }
  }
}
