/*
 * A rich text box whose text can be printed page by page: the order summaries in the shopping
 * basket are printed from it. Print lays the text from charFrom on into the page's margins,
 * wrapping at words, in the box's font and reading direction, and returns the index of the first
 * character that did not fit, so a PrintPage handler calls it again while the result is below the
 * text length.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class RichTextBoxPrintCtrl : RichTextBox
    {
        public int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {
            string text = this.Text;
            charTo = Math.Min(charTo, text.Length);
            if (charFrom >= charTo)
                return charTo;

            string rest = text.Substring(charFrom, charTo - charFrom);
            RectangleF area = e.MarginBounds;

            using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
            {
                if (this.RightToLeft == RightToLeft.Yes)
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                int fitted;
                int lines;
                e.Graphics.MeasureString(rest, this.Font, area.Size, format, out fitted, out lines);
                // A page that holds no character at all ends the printout instead of repeating.
                if (fitted <= 0)
                    return charTo;

                e.Graphics.DrawString(rest.Substring(0, fitted), this.Font, Brushes.Black, area, format);
                return charFrom + fitted;
            }
        }
    }
}
