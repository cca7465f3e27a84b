/*
 * Produces the plain shopping basket report with the base ShoppingBasketReportWriter, either into
 * a caller's RichTextBox or into a text file. The basket overload converts a ShoppingBasket to
 * ShoppingBasketInfo and delegates to the info overload. CreateBasketReport fills an off-screen
 * RichTextBox through that chain and saves it. No database connection is passed, so this report
 * carries no order status.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using CrossPlatform;

namespace AlbumMaker
{
  public class ShoppingBasketReport
  {
    public bool WriteShoppingBasketReport(ShoppingBasketInfo shoppingBasketInfo, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      try
      {
        ShoppingBasketReportWriter writer = new ShoppingBasketReportWriter();
        writer.RichTextBox = richTextBox;
        writer.CaptionFont = captionFont;
        writer.TagFont = tagFont;
        writer.TextFont = textFont;
        result = writer.Serialize(shoppingBasketInfo);
      }
      catch (Exception ex)
      {
        result = false;
        // When OsUtils.IsMac is set, the error is recorded through Tracer.SetLastError instead of
        // a message box.
        if (OsUtils.IsMac)
        {
          Tracer.SetLastError("Exception in WriteShoppingBasketReport: " + ex.ToString());
        }
        else
        {
          MessageBox.Show(ex.ToString(), "Exception in WriteShoppingBasketReport", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }

      return result;
    }

    public bool WriteShoppingBasketReport(ShoppingBasket shoppingBasket, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
    {
      bool result = true;

      // Errors inside the info overload are handled there and come back as false, so in practice
      // this catch handles failures from building ShoppingBasketInfo.
      try
      {
        ShoppingBasketInfo shoppingBasketInfo = new ShoppingBasketInfo(shoppingBasket);
        result = WriteShoppingBasketReport(shoppingBasketInfo, richTextBox, captionFont, tagFont, textFont);
      }
      catch (Exception ex)
      {
        result = false;
        if (OsUtils.IsMac)
        {
          Tracer.SetLastError("Exception in WriteShoppingBasketReport: " + ex.ToString());
        }
        else
        {
          MessageBox.Show(ex.ToString(), "Exception in WriteShoppingBasketReport", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

      }

      return result;
    }

    public virtual bool CreateBasketReport(String path, ShoppingBasket shoppingBasket)
    {
      bool result = false;

      try
      {
        using (RichTextBox richTextBox = new RichTextBox())
        {
          // The box's own default font is used for caption, tag and text. The file is written only
          // when the report succeeded, as Unicode plain text with formatting dropped.
          if (WriteShoppingBasketReport(shoppingBasket, richTextBox, richTextBox.Font, richTextBox.Font, richTextBox.Font))
          {
            richTextBox.SaveFile(path, RichTextBoxStreamType.UnicodePlainText);
            result = true;
          }
        }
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
