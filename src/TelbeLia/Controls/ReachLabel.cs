/*
 * Replaces the label's painting with its own. The trimmed caption is measured with one trailing
 * space and placed by TextAlign inside the control's Size, then drawn normally or greyed when
 * disabled. When DrawLine is on, the space left beside the caption gets a separator through the
 * text's vertical middle: one on the free side for left or right alignment, and one on each side
 * when centred. DrawCentralLine draws each separator as a dark stroke, adding a light stroke
 * beneath unless FlatStyle is Flat. The border is painted last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
   /// <summary>
   /// Represents a mondified Label control
   /// </summary>
   [ToolboxItem(true)]
   [ToolboxBitmap(typeof(ReachLabel))]
   public class ReachLabel : Label
   {
      /// <summary>
      /// Defaults to true, so new labels draw separators until this is switched off.
      /// </summary>
      private bool _draw_line = true;

      public ReachLabel()
      {
         
      }
      /// <summary>
      /// Gets or Sets whether or not to draw a line across the middle of the item
      /// </summary>
      [Browsable(true)]
      public bool DrawLine
      {
         get
         {
            return _draw_line;
         }
         set
         {
            _draw_line = value;
         }
      }

      /// <summary>
      /// Invoked when you try to draw a line across the middle of the item
      /// </summary>
      /// <param name="graphics">A System.Drawing.Graphics object to chose your drawing platfrom</param>
      /// <param name="rectange">The Size of the place the text is drawn</param>
      private void DrawCentralLine(Graphics graphics, RectangleF rectange)
      {
         // The line sits at the vertical midpoint of the given rectangle; for a rectangle at Y 0
         // with height 13, lineY is 6.5.
         float lineY = 0;
         Color lt_line = ControlPaint.Light(SystemColors.Control);
         Color dk_line = ControlPaint.DarkDark(SystemColors.Control);
         // The stroke width follows the system border width, and the light stroke is offset by the
         // same amount so the two strokes sit edge to edge.
         int w = SystemInformation.BorderSize.Width;

         lineY = (float) (rectange.Top + rectange.Bottom) / 2;

         using (Pen dk_pen = new Pen(dk_line, w))
            graphics.DrawLine(dk_pen, new PointF(rectange.Left, lineY), new PointF(rectange.Right, lineY));

         // Flat keeps the single dark stroke; the other styles add the light stroke below it for
         // an etched look.
         switch (FlatStyle)
         {
            case FlatStyle.Flat:
               break;
            case FlatStyle.Popup:
            case FlatStyle.Standard:
            case FlatStyle.System:
               lineY += w;
               using (Pen lt_pen = new Pen(lt_line, w))
                  graphics.DrawLine(lt_pen, new PointF(rectange.Left, lineY),
                                    new PointF(rectange.Right, lineY));
               break;
         }
      }
      /// <summary>
      /// Overrides the old paint method
      /// </summary>
      /// <param name="e">Graphics event argumens</param>
      protected override void OnPaint(PaintEventArgs e)
      {
         // MeasureTrailingSpaces makes the appended space count in the measured width, which
         // leaves a gap between caption and separator.
         StringFormat drawFormat = new StringFormat(StringFormatFlags.NoFontFallback |
                                                    StringFormatFlags.MeasureTrailingSpaces);
         drawFormat.Alignment = StringAlignment.Near;
         // Only the reading direction changes; X is still chosen from TextAlign below.
         if (RightToLeft == RightToLeft.Yes) drawFormat.FormatFlags = drawFormat.FormatFlags | StringFormatFlags.DirectionRightToLeft;

         string strToDraw = Text.Trim();

         // An empty caption is measured without the extra space, and the measurement is bounded by
         // the control's whole Size.
         SizeF dwSize = (e.Graphics.MeasureString((strToDraw == string.Empty?string.Empty:strToDraw + " "), Font, Size, drawFormat));
         float X = 0f;
         float Y = 0f;
         // Offsets come from Size, not ClientRectangle or Padding. For example, a label 200 wide
         // with a caption measuring 60 gets X 70 when centred and X 140 when right-aligned.
         switch (TextAlign)
         {
            case ContentAlignment.BottomCenter:
               X = (Size.Width - dwSize.Width) / 2;
               Y = Size.Height - dwSize.Height;
               break;
            case ContentAlignment.BottomLeft:
               X = 0;
               Y = Size.Height - dwSize.Height;
               break;
            case ContentAlignment.BottomRight:
               X = Size.Width - dwSize.Width;
               Y = Size.Height - dwSize.Height;
               break;
            case ContentAlignment.MiddleCenter:
               X = (Size.Width - dwSize.Width) / 2;
               Y = (Size.Height - dwSize.Height) / 2;
               break;
            case ContentAlignment.MiddleLeft:
               X = 0;
               Y = (Size.Height - dwSize.Height) / 2;
               break;
            case ContentAlignment.MiddleRight:
               X = Size.Width - dwSize.Width;
               Y = (Size.Height - dwSize.Height) / 2;
               break;
            case ContentAlignment.TopCenter:
               X = (Size.Width - dwSize.Width) / 2;
               Y = 0;
               break;
            case ContentAlignment.TopLeft:
               X = 0;
               Y = 0;
               break;
            case ContentAlignment.TopRight:
               X = Size.Width - dwSize.Width;
               Y = 0;
               break;
         }
         // A disabled label draws the caption greyed inside the measured rectangle instead of with
         // the ForeColor brush.
         if (Enabled)
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
               e.Graphics.DrawString(strToDraw, Font, textBrush, X, Y, drawFormat);
         else 
            ControlPaint.DrawStringDisabled(e.Graphics, strToDraw, Font, ForeColor, new RectangleF(X, Y, dwSize.Width, dwSize.Height), drawFormat);
         if (_draw_line)
         {
            // Separators share the caption's Y and measured height, so they run through the middle
            // of the text line. With the 200 and 60 example centred, they span 0 to 70 and 130 to
            // 200.
            switch (TextAlign)
            {
               case ContentAlignment.TopCenter:
               case ContentAlignment.MiddleCenter:
               case ContentAlignment.BottomCenter:
                  DrawCentralLine(e.Graphics, new RectangleF(0, Y, (Width - dwSize.Width) / 2, dwSize.Height));
                  DrawCentralLine(e.Graphics, new RectangleF((Width + dwSize.Width) / 2, Y, (Width - dwSize.Width) / 2, dwSize.Height));
                  break;
               case ContentAlignment.TopLeft:
               case ContentAlignment.MiddleLeft:
               case ContentAlignment.BottomLeft:
                  DrawCentralLine(e.Graphics, new RectangleF(dwSize.Width, Y, Width - dwSize.Width, dwSize.Height));
                  break;
               case ContentAlignment.TopRight:
               case ContentAlignment.MiddleRight:
               case ContentAlignment.BottomRight:
                  DrawCentralLine(e.Graphics, new RectangleF(0, Y, Width - dwSize.Width, dwSize.Height));
                  break;
            }
         }
         // Drawn after the text and separators, around the whole client area; FixedSingle uses
         // ForeColor, so the border matches the text colour.
         switch (BorderStyle)
         {
            case BorderStyle.Fixed3D:
               ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle);
               break;
            case BorderStyle.FixedSingle:
               ControlPaint.DrawBorder(e.Graphics, ClientRectangle, ForeColor, ButtonBorderStyle.Solid);
               break;
            case BorderStyle.None:
               break;
         }
         drawFormat.Dispose();
      }

   }
}
