/*
 * Static GDI+ helpers paint each kind of template element onto a caller's Graphics: blocks,
 * composites, page backgrounds, plain and barcode text, RTF previews, bitmaps, picture
 * placeholders and cached template images. They also build the size and location labels shown on
 * those elements. Most element painters save graphics.Transform, install a new matrix that only
 * rotates by element.Rotate about the element's centre, draw, call DrawSelBorder when selected,
 * and then restore the saved transform; the new matrix replaces the caller's transform rather than
 * adding to it. Plain text flows from ParseTextElementText through GetTextElementSubStrings and
 * CutStringToFit into DrawPureTextElement. Template images must enter the shared cache through
 * AddSharedImage before DrawTemplateElement shows anything.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Specialized;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class ElementPaint
    {
        #region WINAPI

        /// <summary>
        /// nNumber * nNumerator / nDenominator, rounded half away from zero (-1 when
        /// nDenominator is 0), as the Windows function of that name gives it.
        /// </summary>
        static int MulDiv( int nNumber, int nNumerator, int nDenominator )
        {
            if ( nDenominator == 0 )
                return -1;
            // The product is taken in double, so it cannot overflow as an int product would. For
            // example, MulDiv(11, 96, 72) computes 1056 / 72 = 14.67 and returns 15.
            return (int)Math.Round( (double)nNumber * nNumerator / nDenominator, MidpointRounding.AwayFromZero );
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Supplies the image to cache for a template element. AddSharedImage calls it only when
        /// the element's template key is not cached yet, and a null return caches nothing.
        /// </summary>
        public delegate Image CreateTemplateElementImage(TemplateInstance element);
        #endregion

        public static int DEF_MARGIN = 0;
        /// <summary>
        /// Base size of the selection band. _resize_handle is derived from it once, when the type
        /// is initialized, as (int)(0.8 * 10 + 0.5) = 8. Assigning RESIZE_HANDLE later therefore
        /// leaves the selection pen's width unchanged.
        /// </summary>
        public static int RESIZE_HANDLE = 10;

        /// <summary>
        /// All members are static; an instance carries no state of its own.
        /// </summary>
        public ElementPaint() {}

        // Callback for Image.GetThumbnailImage.
        private static bool ThumbnailCallback()
        {
            // Passed as the abort delegate to Metafile.GetThumbnailImage in DrawBarcodeElement;
            // returning false never asks it to stop.
            return false;
        }

        /// <summary>
        /// Packs a colour into a 0x00BBGGRR value for the barcode colour fields: red in the low
        /// byte, then green, then blue, with alpha dropped. Pure red gives 0x0000FF and pure blue
        /// gives 0xFF0000.
        /// </summary>
        private static uint Color2RGB(System.Drawing.Color color)
        {
            return ((UInt32) color.R | ((UInt32) color.G << 8) | ((UInt32) color.B <<16));

        }

        #region Methods

        /// <summary>
        /// Draws the selection frame entirely inside the element's bounds: a hatched band as wide
        /// as _sel_pen_dash, inset by half the pen width because GDI+ centres strokes on the path,
        /// then 1-pixel lines on its outer and inner edges. For an element at (100,100) sized 50x40
        /// with the default 8-pixel band, the band's path is (104,104) 42x32, covering pixels
        /// 100–108 and 142–150, and the inner line is (108,108) 33x23. It uses whatever transform
        /// the caller installed, so rotating painters get a rotated frame.
        /// </summary>
        public static void DrawSelBorder(Graphics graphics,TmplFileElement element,bool as_main_element)        
        {
            graphics.DrawRectangle(_sel_pen_dash,
                element.Left  + _sel_pen_dash.Width / 2,
                element.Top  + _sel_pen_dash.Width / 2,
                element.Width - _sel_pen_dash.Width,
                element.Height - _sel_pen_dash.Width);

            graphics.DrawRectangle(_sel_bord_pen,
                element.Left,
                element.Top,
                element.Width - _sel_bord_pen.Width,
                element.Height - _sel_bord_pen.Width);

            graphics.DrawRectangle(_sel_bord_pen,
                element.Left + _sel_pen_dash.Width,
                element.Top + _sel_pen_dash.Width,
                element.Width - 2 * _sel_pen_dash.Width - _sel_bord_pen.Width,
                element.Height - 2 * _sel_pen_dash.Width - _sel_bord_pen.Width);


            // Elements whose EditType is FixedSize or ReadOnly get the frame without corner
            // squares.
            if ( element.EditType != EditTypes.FixedSize && element.EditType != EditTypes.ReadOnly)
            {
                Rectangle rect = new Rectangle();
                // Each corner square is as wide as the band: (int)(8 + 0.5) = 8 with the default
                // pen. The lower-right, lower-left and upper-right squares are white for the main
                // element and black otherwise; the top-left one is green instead. Squares on the
                // right and bottom are pulled in by the 1-pixel border width so they sit inside
                // the outer line; for the 100,100,50x40 element the lower-right square starts at
                // (141,131).
                rect.Width = rect.Height = (int) (_sel_pen_dash.Width + 0.5);
                //	right lower
                Brush brush = as_main_element ? Brushes.White : Brushes.Black;
                rect.Location = new Point(
                    element.Left + element.Width - rect.Width - (int) _sel_bord_pen.Width,
                    element.Top + element.Height - rect.Height - (int) _sel_bord_pen.Width);
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(_sel_bord_pen, rect);

                //	leftlower
                rect.Location = new Point(
                    element.Left,
                    element.Top + element.Height - rect.Height - (int) _sel_bord_pen.Width);
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(_sel_bord_pen, rect);

                //	right upper
                rect.Location = new Point(
                    element.Left + element.Width - rect.Width - (int) _sel_bord_pen.Width,
                    element.Top);
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(_sel_bord_pen, rect);

                rect.Location = new Point( element.Left, element.Top );
                graphics.FillRectangle(as_main_element?Brushes.LightGreen:Brushes.DarkGreen, rect);
                graphics.DrawRectangle(_sel_bord_pen, rect);
            }
        }


        /// <summary>
        /// Formats the element's real position with at most two decimals and no trailing zeros,
        /// using the current culture's decimal separator. LeftReal 12.5 and TopReal 3 give
        /// "[12.5x3]".
        /// </summary>
        public static string GetElementLocationAsString(TmplFileElement el)
        {
            return string.Format("[{0:0.##}x{1:0.##}]",
                    el.LeftReal, el.TopReal);
        }

        /// <summary>
        /// Same format for WidthReal and HeightReal, width first. This string opens the block,
        /// bitmap, picture and template labels.
        /// </summary>
        public static string GetElementSizesAsString(TmplFileElement el)
        {
            return string.Format("[{0:0.##}x{1:0.##}]", 
                el.WidthReal, el.HeightReal );
        }

        /// <summary>
        /// Horizontal placement of a DrawGridItem caption.
        /// </summary>
        public enum GridItemTextAlign
        {
            Left,
            Middle,
            Right
        }

        /// <summary>
        /// Vertical placement of a DrawGridItem caption; there is no centred option.
        /// </summary>
        public enum GridItemTextPosition
        {
            Bottom,
            Top
        }

        /// <summary>
        /// Paints one grid cell: an optional fill, an optional border and an optional caption, with
        /// fill and border skipped when their brush or pen is null. A 1-pixel border sits on the
        /// rectangle's edge, while a wider one is inset by half its width so the whole stroke stays
        /// inside. In both cases the border's size shrinks by the pen width.
        /// </summary>
        public static void DrawGridItem(
            Graphics graphics,
            Rectangle rectangle, 
            Pen border_pen, 
            Brush bg_brush,
            string text,
            Font text_font,
            Brush text_brush,             
            Brush text_bg_brush,
            GridItemTextPosition text_position,
            GridItemTextAlign text_align)
        {
            // FILL
            if ( bg_brush != null )
                graphics.FillRectangle(bg_brush, rectangle );

            // BORDER
            if ( border_pen != null )
                graphics.DrawRectangle(border_pen,
                rectangle.Left + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                rectangle.Top + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                rectangle.Width - border_pen.Width,
                rectangle.Height - border_pen.Width );

            // Only an empty string skips the caption. Whitespace is still measured and drawn,
            // unlike DrawCompositeItem, which trims first.
            if ( text != string.Empty )
            {
                // The caption is kept clear of the border by the pen width, rounded down. Its
                // measured size is clamped to the cell, so the centring offset below is never
                // negative. Example: a 100-wide cell at Left 0 with a 40-wide caption gives X = 30
                // for Middle, 0 + border for Left and 60 - border for Right.
                int border = ( border_pen != null ? (int)border_pen.Width : 0 );
                int width = UIUtil.MeasureDisplayStringWidth( graphics, text, text_font );
                width = Math.Min( width, rectangle.Width ); 
                int height = UIUtil.MeasureDisplayStringHeight( graphics, text, text_font );
                height = Math.Min( height, rectangle.Height ); 

                int Y, X;
                if ( text_align == GridItemTextAlign.Left )
                    X = rectangle.Left + border;
                else if ( text_align == GridItemTextAlign.Middle )
                    X = rectangle.Left + ( rectangle.Width - width ) / 2;
                else 
                    X = rectangle.Right - width - border;

                if ( text_position == GridItemTextPosition.Bottom )
                    Y = rectangle.Bottom - height - border;
                else
                    Y = rectangle.Top + border;

                // The caption background is one pixel smaller than the measured size in each
                // direction.
                if ( text_bg_brush != null )
                    graphics.FillRectangle(text_bg_brush, X, Y, width-1, height-1 );
            
                // GenericTypographic removes GDI+'s default padding around the drawn string.
                graphics.DrawString( 
                    text, 
                    text_font, 
                    text_brush, 
                    X, 
                    Y,
                    new StringFormat( StringFormat.GenericTypographic ) );
            }
        }

        /// <summary>
        /// Returns a font that fits text into text_area, starting from a clone of paternt_font and
        /// stepping down half a point at a time; the caller owns and disposes the result.
        /// Measurement uses the same centred typographic format that DrawCompositeItem draws with.
        /// Blank or whitespace-only text returns the clone unchanged. Each replacement font is
        /// built in GraphicsUnit.Point, so a font given in pixels comes back in points after one
        /// step.
        /// </summary>
        public static Font GetFontByTextArea(Graphics graphics, Rectangle text_area, string text, Font paternt_font)
        {
            Font result = (Font) paternt_font.Clone();
            if (text.Trim() != string.Empty)
            {
                StringFormat sf = GetCompositeTextFormat();
                float font_size = result.SizeInPoints;
                SizeF textSize = graphics.MeasureString(text, 
                    result, text_area.Location, sf);
                // Measuring from a point sets no layout width, so the text is sized as unwrapped
                // lines. The && short-circuits, so the size drops only while the text still
                // overflows, and the loop stops once it fits or the next size would reach zero. A
                // 10 pt font that never fits is tried at 9.5, 9, … 0.5 and is returned at 0.5 pt.
                while ((textSize.Width > text_area.Width ||
                    textSize.Height > text_area.Height)&&((font_size-=0.5f)>0.0f))
                {
                    Font next_font = new Font(result.FontFamily, font_size, 
                        result.Style, GraphicsUnit.Point);
                    // The previous font is disposed before being replaced, so only the returned
                    // font stays alive. The caller's font is never disposed, because the loop
                    // starts from a clone.
                    result.Dispose();
                    result = next_font;
                    textSize = graphics.MeasureString(text, 
                        result, text_area.Location, sf);
                }
            }

            return result;
        }

        /// <summary>
        /// Number of spaces placed before each label line: PadLeft to 4 + Length adds exactly four,
        /// so "[12x3]" becomes "    [12x3]". The painters then draw element.Number at the same
        /// origin, where it lands on these blanks.
        /// </summary>
        static int _start_pos = 4;
        /// <summary>
        /// Label for a block: its real sizes, plus its real location on a second line when
        /// selected.
        /// </summary>
        public static string GetBlockElementText(BlockInstance element, bool select)
        {
            string result = GetElementSizesAsString(element);
            result = result.PadLeft(_start_pos + result.Length);

            if (select)
            {
                string loc_str = GetElementLocationAsString(element);
                loc_str = loc_str.PadLeft(_start_pos + loc_str.Length);
                result += "\n" + loc_str;
            }

            return result;
        }
        /// <summary>
        /// Paints a block element without rotation: a hatched fill, a 2-pixel border inset by half
        /// its width, the selection frame when selected, then the size label and element number on
        /// a filled box at the top-left. With default pens the label starts 9 pixels in (8 + 1 +
        /// 0.5, truncated) when selected, inside the selection band, and 1 pixel in otherwise, past
        /// half the border. Drawing the frame before the label keeps the label on top.
        /// </summary>
        public static void DrawBlockElement(Graphics graphics,
            System.Windows.Forms.Control control,
            BlockInstance element, bool select, bool as_main_element)
        {
            graphics.FillRectangle(_block_el_brush, element.Left, element.Top, element.Width, element.Height);
            graphics.DrawRectangle(_block_el_bord_pen,
                element.Left + _block_el_bord_pen.Width / 2,
                element.Top + _block_el_bord_pen.Width / 2,
                element.Width - _block_el_bord_pen.Width,
                element.Height - _block_el_bord_pen.Width);

            string text = GetBlockElementText(element, select);
            // The label box is measured with the control's font and covers both lines when the
            // location line is present.
            System.Drawing.SizeF text_size = graphics.MeasureString(text, control.Font);

            int left, top;
            if (select)
            {
                left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
            }
            else
            {
                left = element.Left + (int)(_block_el_bord_pen.Width / 2 + 0.5);
                top = element.Top + (int)(_block_el_bord_pen.Width / 2 + 0.5);
            }

            // The selection border
            if (select)
                DrawSelBorder(graphics, element, as_main_element);
            
            // The Text on match
            graphics.FillRectangle(_element_text_back_brush, left, top, text_size.Width, text_size.Height);
            graphics.DrawString(text, control.Font, _element_text_fore_brush, left, top);
            graphics.DrawString(element.Number.ToString(), control.Font, _element_text_fore_brush, left, top);
        }

        /// <summary>
        /// Returns a new centred typographic format on each call; the caller owns it.
        /// </summary>
        public static StringFormat GetCompositeTextFormat()
        {
            return new StringFormat(StringFormat.GenericTypographic)
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
        }

        /// <summary>
        /// Paints a composite item's frame into image_area and its caption centred in text_area;
        /// both rectangles come from the caller and may differ. The caption is skipped when it is
        /// blank after trimming or when text_font is null. It is laid out inside text_area, so long
        /// captions wrap within its width.
        /// </summary>
        public static void DrawCompositeItem(Graphics graphics,
            Rectangle image_area,
            Rectangle text_area,
            Pen border_pen,
            Brush bg_brush,
            string text,
            Font text_font,
            Brush text_brush,
            Brush text_bg_brush)
        {
            // FILL
            if ( bg_brush != null )
                graphics.FillRectangle(bg_brush, image_area );

            // BORDER
            if ( border_pen != null )
                graphics.DrawRectangle(border_pen,
                image_area.Left + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                image_area.Top + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                image_area.Width - border_pen.Width,
                image_area.Height - border_pen.Width );
            
            if ( text.Trim() != string.Empty && text_font != null )
            {
                if ( text_bg_brush != null )
                    graphics.FillRectangle(text_bg_brush, text_area );
            
                graphics.DrawString( 
                    text, 
                    text_font, 
                    text_brush, 
                    text_area, 
                    GetCompositeTextFormat() );
            }
        }

        /// <summary>
        /// Shows the sizes of a composite's image part only. The element's real rectangle goes
        /// through CompositeInstance.GetCompositeItemImageRealArea, and that area's width and
        /// height are formatted as in GetElementSizesAsString.
        /// </summary>
        public static string GetCompositeSizesAsString(CompositeInstance el)
        {
            System.Drawing.RectangleF rect = new RectangleF(
                (float)el.LeftReal,
                (float)el.TopReal,
                (float)el.WidthReal,
                (float)el.HeightReal );
            System.Drawing.RectangleF image_area = 
                CompositeInstance.GetCompositeItemImageRealArea( rect );


            return string.Format("[{0:0.##}x{1:0.##}]",
                image_area.Width, image_area.Height );

        }
        public static string GetCompositeElementText(CompositeInstance el, bool select)
        {
            System.Drawing.RectangleF rect = new RectangleF(
                (float)el.LeftReal,
                (float)el.TopReal,
                (float)el.WidthReal,
                (float)el.HeightReal );
            System.Drawing.RectangleF image_area = 
                CompositeInstance.GetCompositeItemImageRealArea( rect );
            // k is the image area's height over its width, computed in float. A 30x40 area gives
            // 1.33 and the text "[30x40] [1.33]" before padding. A zero width yields an infinite
            // or NaN ratio, printed in the culture's form, rather than an exception.
            double k = image_area.Height / image_area.Width;
                        

            string text = string.Format("{0} [{1:0.##}]",
GetCompositeSizesAsString(el), k );


            text = text.PadLeft(_start_pos + text.Length);

            // When selected, the second line holds the whole element's real sizes, not its
            // location as in the block, bitmap, picture and template labels.
            if (select)
            {
                string loc_str = GetElementSizesAsString(el);
                loc_str = loc_str.PadLeft(_start_pos + loc_str.Length);
                text += "\n" + loc_str;
            }

            return text;
        }
        /// <summary>
        /// Rotated composite painter. It installs the rotation, then draws the frame and caption
        /// through the overload above. Next comes the element's image-area text, large and bold in
        /// the picture border colour, then the selection frame when selected. Finally it draws
        /// comment on a filled box at the top-left (skipped when comment is empty) and restores the
        /// saved transform.
        /// </summary>
        public static void DrawCompositeItem(Graphics graphics,
            System.Windows.Forms.Control control,
            CompositeInstance element,
            Rectangle image_area, Rectangle text_area,
            Pen pen, Brush bg_brush,
            string text, string comment,
            Font text_font, Brush text_brush,
            Brush text_bg_brush, bool select, bool as_main_element)
        {
            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            // Rotation is about the element's centre, computed with integer division; for example,
            // Left 10 and Width 25 give x = 22. Assigning the new matrix discards the caller's
            // transform until the saved one is restored.
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            DrawCompositeItem(
                graphics,
                image_area,
                text_area,
                pen,
                bg_brush,
                text,
                text_font,
                text_brush,
                text_bg_brush );

            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // The image-area font is a third of the element's smaller side in pixels,
            // integer-divided and capped at 48: 90x60 gives 20 px and 300x400 gives 48 px. An
            // element under 3 pixels on either side gives size 0, which the Font constructor
            // rejects with an exception.
            using (Font area_font = new Font(control.Font.Name,
                    Math.Min(Math.Min(element.Width, element.Height) / 3, 48), FontStyle.Bold, GraphicsUnit.Pixel))
            using (SolidBrush area_brush = new SolidBrush(_pic_element_border_pen.Color))
                graphics.DrawString(element.GetImageAreaText(), area_font, area_brush, image_area, sf);

            string desk_text = GetCompositeElementText(element, select);
            int left, top;
            // The comment starts inside the selection band when selected. Otherwise it starts
            // inside half of the 2-pixel picture border, which is (int)(1 + 0.5) = 1 pixel in.
            if (select)
            {
                left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
            }
            else
            {
                left = element.Left + (int)(_pic_element_border_pen.Width / 2 + 0.5);
                top = element.Top + (int)(_pic_element_border_pen.Width / 2 + 0.5);
            }

            if (select)
                DrawSelBorder(graphics, element, as_main_element);

            if (comment != string.Empty)
            {
                SizeF text_size = graphics.MeasureString(comment, control.Font);
                graphics.FillRectangle(_element_text_back_brush, left, top, text_size.Width, text_size.Height);
                graphics.DrawString(comment, control.Font, _element_text_fore_brush, left, top);
            }
            
            graphics.Transform = prev_transform;
        }

        /// <summary>
        /// Does the same work, in the same order, as the rotated DrawCompositeItem overload, but
        /// writes the fill, border and caption steps inline instead of calling the nine-argument
        /// overload. Keeping composites identical under both painters therefore means editing both.
        /// </summary>
        public static void DrawCompositeLarageElement(Graphics graphics,
            System.Windows.Forms.Control control,
            CompositeInstance element,
            Rectangle image_area, Rectangle text_area,
            Pen border_pen, Brush bg_brush,
            string text, string comment,
            Font text_font, Brush text_brush,
            Brush text_bg_brush, bool select, bool as_main_element)
        {
            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            // FILL
            if ( bg_brush != null )
                graphics.FillRectangle(bg_brush, image_area );

            // BORDER
            if ( border_pen != null )
                graphics.DrawRectangle(border_pen,
                image_area.Left + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                image_area.Top + ( border_pen.Width == 1 ? 0 : border_pen.Width / 2 ),
                image_area.Width - border_pen.Width,
                image_area.Height - border_pen.Width );
            
            if ( text.Trim() != string.Empty && text_font != null )
            {
                if ( text_bg_brush != null )
                    graphics.FillRectangle(text_bg_brush, text_area );
            
                graphics.DrawString( 
                    text, 
                    text_font, 
                    text_brush, 
                    text_area, 
                    GetCompositeTextFormat() );
            }

            // IMAGEAREA TEXT
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // Same image-area font sizing as the overload above: min(min(Width, Height) / 3, 48)
            // pixels.
            using (Font area_font = new Font(control.Font.Name,
                    Math.Min(Math.Min(element.Width, element.Height) / 3, 48), FontStyle.Bold, GraphicsUnit.Pixel))
            using (SolidBrush area_brush = new SolidBrush(_pic_element_border_pen.Color))
                graphics.DrawString(element.GetImageAreaText(), area_font, area_brush, image_area, sf);

            string desk_text = GetCompositeElementText(element, select);
            int left, top;
            if (select)
            {
                left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
            }
            else
            {
                left = element.Left + (int)(_pic_element_border_pen.Width / 2 + 0.5);
                top = element.Top + (int)(_pic_element_border_pen.Width / 2 + 0.5);
            }

            if (select)
                DrawSelBorder(graphics, element, as_main_element);

            if (comment != string.Empty)
            {
                SizeF text_size = graphics.MeasureString(comment, control.Font);
                graphics.FillRectangle(_element_text_back_brush, left, top, text_size.Width, text_size.Height);
                graphics.DrawString(comment, control.Font, _element_text_fore_brush, left, top);
            }
            
            // RESTORE
            graphics.Transform = prev_transform;
        }

        /// <summary>
        /// Paints or applies the page background. For Frame and Picture types with an image, the
        /// image is stretched over a rectangle of the control's Width and Height at (0,0), after
        /// auto-trimming a copy when Trim is Cut. Without an image, and for the Color type, the
        /// method only sets control.BackColor instead of drawing. Other types do nothing.
        /// </summary>
        public static void DrawBgElement(Graphics graphics,
            System.Windows.Forms.Control control,
            BgFileElement element)
        {
            if (element.Type == BgFileElement.BgType.Frame ||
                element.Type == BgFileElement.BgType.Picture )
            {
                if (element.Image != null)
                {
                    if (element.Trim == Objects.AutoTrimTypes.Cut)
                    {
                        // ImageManipulation works on a new Bitmap copy of element.Image. The trim
                        // target is the control's aspect ratio as height over width, for example
                        // 600 / 800 = 0.75 for an 800x600 control. The trimmed result is read back
                        // through GetImage and drawn stretched, and the copy and the result are
                        // disposed after drawing.
                        ImageManipulation image_man = new ImageManipulation();
                        Bitmap source_bitmap = new Bitmap(element.Image);
                        image_man.SetImage(source_bitmap);
                        image_man.ApplyAutoTrim(control.Height / (double)control.Width, 1, 0);
                        System.Drawing.Bitmap temp_bitmap = null;
                        image_man.GetImage(ref temp_bitmap);
                        image_man.Dispose();
                        graphics.DrawImage(temp_bitmap,
                            new Rectangle(0, 0, control.Width, control.Height));
                        temp_bitmap.Dispose();
                        source_bitmap.Dispose();
                    }
                    else
                    {
                        graphics.DrawImage(element.Image,
                            new Rectangle(0, 0, control.Width, control.Height));
                    }
                }
                else
                {
                    // Without an image, a Frame or Picture background falls back to BgColor, or to
                    // SystemColors.Window when BgColor is empty.
                    control.BackColor = 
                        (element.BgColor.IsEmpty) ? SystemColors.Window : element.BgColor;
                }
            }
            else if (element.Type == BgFileElement.BgType.Color)
            {
                // The Color type assigns BgColor as it is, without the Window fallback used above.
                control.BackColor = element.BgColor;

            }
        }

        /// <summary>
        /// Screen DPI is read lazily. The first access to either property opens a Graphics on the
        /// desktop window handle (IntPtr.Zero), stores both axes and disposes it; -1 marks a value
        /// not yet read. The values are never refreshed, so a later DPI change is not seen.
        /// </summary>
        public static double ScreenDpiX
        {
            get
            {
                if ( m_screenDpiX == -1 || m_screenDpiY == -1 )
                {
                    Graphics graphics = Graphics.FromHwnd( IntPtr.Zero );
                    m_screenDpiX = graphics.DpiX;
                    m_screenDpiY = graphics.DpiY;
                    graphics.Dispose();
                }
                return m_screenDpiX;
            }
        }

        /// <summary>
        /// Shares the cache above; reading either property fills both fields.
        /// </summary>
        public static double ScreenDpiY
        {
            get
            {
                if ( m_screenDpiX == -1 || m_screenDpiY == -1 )
                {
                    Graphics graphics = Graphics.FromHwnd( IntPtr.Zero );
                    m_screenDpiX = graphics.DpiX;
                    m_screenDpiY = graphics.DpiY;
                    graphics.Dispose();
                }
                return m_screenDpiY;
            }
        }

        /// <summary>
        /// Builds a copy of font whose LOGFONT height is set for the given dpi; a negative lfHeight
        /// asks for that character height in pixels. The size is first rounded to whole points,
        /// then scaled with MulDiv: 10.6 pt becomes 11, and 11 * 96 / 72 = 14.67 rounds to 15,
        /// giving lfHeight -15. DrawPureTextElement disposes the fonts it gets from here.
        /// </summary>
        public static Font GetDpiCompatibleFont(Font font, int dpi )
        {
            LOGFONT lf = new LOGFONT();
            font.ToLogFont( lf );
            lf.lfHeight = - MulDiv( (int)(font.SizeInPoints + 0.5), dpi, 72 );

            Font newFont = lf.ToFont();
            return newFont;
        }

        /// <summary>
        /// Same as GetDpiCompatibleFont with an explicit size. The size is still rounded to whole
        /// points, so 11.6 and 12.4 both give 12 pt. As a result, only those 0.2-point steps in
        /// DrawPureTextElement that cross a rounding boundary change the rendered font.
        /// </summary>
        public static Font GetDpiCompatibleFontBySize(Font patern, float size_in_points, int dpi )
        {
            LOGFONT lf = new LOGFONT();
            patern.ToLogFont( lf );
            lf.lfHeight = - MulDiv( (int)(size_in_points + 0.5), dpi, 72 );

            Font newFont = lf.ToFont();
            return newFont;
        }

        /// <summary>
        /// Size of a single space in font, as GDI+ MeasureString reports it with its default
        /// padding.
        /// </summary>
        public static SizeF GetMinTextElementSize( Graphics graphics, Font font )
        {
            return graphics.MeasureString(" ", font);
        }

        /// <summary>
        /// Converts the element's font for real_dpi and measures the element with it.
        /// </summary>
        public static Size CalcultateNewTexElementSize( Graphics graphics, int real_dpi, TxtInstance element )
        {
            return CalcultateNewTexElementSize( graphics, element, GetDpiCompatibleFont( element.Font, real_dpi ) );
        }

        protected static Size CalcultateNewTexElementSize( Graphics graphics, TxtInstance element, Font font )
        {
            StringCollection subStrings = ParseTextElementText( element );
            if ( ! element.AutoFontSize )
            {
                if ( ! element.MultiLine )
                {
                    string sourceText = string.Empty;
                    for ( int i = 0; i < subStrings.Count; i++ )
                        sourceText += subStrings[ i ];
                    
                    subStrings = new StringCollection();
                    subStrings.Add( sourceText );
                }                
            }

            int height = subStrings.Count * UIUtil.MeasureDisplayStringHeight( graphics, "X", font );
            int width = 0;
            for ( int i = 0; i < subStrings.Count; i++ )
                if ( subStrings[ i ] != string.Empty )
                {
                    int s_width = 0;
                    if ( ( s_width = UIUtil.MeasureDisplayStringWidth( graphics, subStrings[ i ], font ) ) > width )
                        width = s_width;
                }

            width += UIUtil.MeasureDisplayStringWidth( graphics, _standart_additision, font );

            return new Size( width, height );
        }

        /// <summary>
        /// Splits text greedily into chunks no wider than limit, measured with UIUtil. For each
        /// start, the chunk grows one character at a time from length two until it is too wide or
        /// runs past the end, then backs off by one. Every chunk therefore has at least one
        /// character, even when that character alone exceeds limit, and the loop always advances.
        /// An empty text gives a single empty entry.
        /// </summary>
        public static StringCollection CutStringToFit( Graphics graphics, Font font, int limit, string text, bool bWordWrap )
        {
            StringCollection subStrings = new StringCollection();
            if ( text != string.Empty )
            {
                for ( int i = 0; i < text.Length; i++ )
                {
                    int subLength = 1;
                    do
                    {
                        subLength++;
                        // Example with 10-pixel characters and limit 35 on "abcdef": lengths 2 and
                        // 3 fit and length 4 measures 40, so the first chunk is "abc". From index
                        // 3 the growth runs past the end at length 4, so the last chunk is "def".
                        if ( i + subLength > text.Length )
                            break;
                    }
                    while ( ! ( UIUtil.MeasureDisplayStringWidth( graphics, text.Substring( i, subLength ), font ) > limit ) );
                    subLength--;

                    string subString = text.Substring( i, subLength );
                    // Word wrap applies to every chunk except the last. If the chunk does not end
                    // with a space, it is cut just before its last space, provided that space is
                    // neither its first nor its last character; the space then starts the next
                    // chunk. For example, "hello wor" taken from "hello world" becomes "hello",
                    // and the next chunk begins " world". A chunk with no usable space is kept
                    // whole.
                    if ( bWordWrap && ( i + subLength < text.Length ) )
                    {
                        if ( text[ i + subLength - 1 ] != ' ' ) // check white space at tail of substring
                        {                                       // truncate wordstring to end at first non terminated word
                            int lastSpacePos = subString.LastIndexOf( ' ' );
                            if ( lastSpacePos > 0 && lastSpacePos < subString.Length - 1)
                                subString = text.Substring( i, subLength = lastSpacePos );                                    
                        }
                    }
                    subStrings.Add( subString );
                    // Moves i to the last character used; the for loop's i++ then starts the next
                    // chunk right after it.
                    i += subLength - 1;
                }
            }
            else
            {
                subStrings.Add( string.Empty ); 
            }

            return subStrings;
        }

        /// <summary>
        /// Splits element.Text on _line_separator, the two-character text backslash followed by n,
        /// not a newline character. Separators at the start or next to each other give empty
        /// entries, and a separator at the very end adds a trailing empty entry when text came
        /// before it. Writing \ for the backslash: "a\nb" gives a and b; "a\n\nb" gives a, empty
        /// and b; "a\n" gives a and empty; "\n" alone gives one empty entry; empty Text gives no
        /// entries.
        /// </summary>
        public static StringCollection ParseTextElementText( TxtInstance element )
        {
            StringCollection result = new StringCollection();
            int p1 = 0;
            int p2;
            // p2 is the distance from p1 to the next separator. A value of 0 means a separator
            // starts exactly at p1; a negative value means none is left, in which case p2 becomes
            // the length of the remaining text.
            while ( ( p2 = ( element.Text.IndexOf( _line_separator, p1 ) ) - p1 ) == 0 )
            {
                result.Add( string.Empty );
                p1 += _line_separator.Length;
            }

            if ( p2 < 0 )
                p2 =  element.Text.Length - p1;
            bool flg = ( p2 > 0 );
            while ( flg )
            {
                result.Add( element.Text.Substring( p1, p2 ) );

                // Skips past the line and its separator; reaching or passing the end finishes the
                // loop. Landing exactly on the end means the text ended with a separator, which
                // the check below confirms before adding the trailing empty line.
                flg = ( p1 += ( p2 + _line_separator.Length ) ) < element.Text.Length;
                if ( flg )
                {
                    while ( ( p2 = ( element.Text.IndexOf( _line_separator, p1 ) ) - p1 ) == 0 )
                    {
                        result.Add( string.Empty );
                        p1 += _line_separator.Length;
                    }

                    if ( p2 < 0 )
                    {
                        p2 =  element.Text.Length - p1;   
                    }
                    flg = ( p2 > 0 );
                }
                else
                {
                    if ( p1 == element.Text.Length )
                    {
                        if ( element.Text.Substring( element.Text.Length - _line_separator.Length, _line_separator.Length ) == _line_separator )
                        {
                            result.Add( string.Empty );
                        }                        
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Produces the lines DrawPureTextElement actually draws. With AutoFontSize the parsed
        /// lines are used as they are, because that painter then scales the font to fit them.
        /// MultiLine wraps each parsed line to element.Width with word wrap and, with CutToFit,
        /// drops lines beyond what the height holds. Otherwise all lines are joined into one
        /// string, and with CutToFit only its first chunk that fits element.Width is kept.
        /// </summary>
        public static StringCollection GetTextElementSubStrings(Graphics graphics, Font font, TxtInstance element)
        {
            StringCollection result = new StringCollection();

            StringCollection buffer = ParseTextElementText(element );            

            if ( element.AutoFontSize )
            {
                result = buffer;
            }
            else            
            {
                if ( element.MultiLine )
                {
                    int line_height = UIUtil.MeasureDisplayStringHeight( graphics, "X", font );

                    StringCollection subStrings = null;
                    for (int i = 0; i < buffer.Count; i++)
                    {
                        subStrings = CutStringToFit( graphics, font, element.Width, buffer[i], true );

                        string[] sI = new string[ subStrings.Count ];
                        subStrings.CopyTo( sI, 0 );
                        result.AddRange( sI );
                    }
                    if ( element.CutToFit )
                    {
                        // The line budget is the height divided by the "X" line height, rounded. A
                        // height of 50 with 14-pixel lines gives 3.57 + 0.5, so 4 lines are kept
                        // and the rest are removed from the end.
                        int maxSubstrings = (int) ( (double)element.Height / 
                            (double)UIUtil.MeasureDisplayStringHeight( graphics, "X", font ) + 0.5 );
                        while ( result.Count > maxSubstrings )
                            result.RemoveAt( result.Count - 1 );
                    }
                }
                else
                {
                    string strToFit = string.Empty;
                    if ( buffer.Count > 0 )
                    {
                        for ( int i = 0; i < buffer.Count; i++ )
                            strToFit += buffer[ i ];
                        if ( element.CutToFit )
                            strToFit = CutStringToFit( graphics, font, element.Width, strToFit, true )[ 0 ];
                    }
                    // Even with no parsed lines, one string, possibly empty, is returned.
                    result.Add( strToFit );
                }
            }            
            return result;
        }


        /// <summary>
        /// Renders a non-barcode text element. The text is drawn, with an optional shadow, into an
        /// offscreen bitmap at real_dpi. That bitmap is then placed on graphics according to
        /// Alignment, under the element's rotation and over BackColor when set, and the selection
        /// frame is added when selected. With AutoFontSize the font is first resized in 0.2-point
        /// steps until the widest line and the stack of lines fit the element. The bitmap's
        /// unrotated rectangle is stored in element.drawArea.
        /// </summary>
        public static void DrawPureTextElement( Graphics graphics, int real_dpi, TxtInstance element, bool select, bool as_main_element )
        {            
            // PREPARE                        
            Font font = GetDpiCompatibleFont( element.Font, real_dpi );
            StringFormat sf = new StringFormat( StringFormat.GenericTypographic );
            sf.Alignment = StringAlignment.Near;
                        
            // CALCULATE SIZE
            StringCollection subStrings =  GetTextElementSubStrings( graphics, font, element );
            // Empty Text parses to no lines; one empty line gives the bitmap below a non-zero
            // height.
            if ( subStrings.Count == 0 )
                subStrings.Add( string.Empty );
            
            // GET MAX WIDHT & MAX HEIGHT
            int width = 0;
            // testText is the widest non-empty line, and all later width calculations measure only
            // it; empty lines are skipped.
            string testText = string.Empty;
            for ( int i = 0; i < subStrings.Count; i++ )
                if ( subStrings[ i ] != string.Empty )
                {
                    int s_width = 0;
                    if ( ( s_width = UIUtil.MeasureDisplayStringWidth( graphics, subStrings[ i ], font ) ) > width )
                    {
                        width = s_width;
                        testText = subStrings[ i ];
                    }
                }
            int height;

            // special block for font recalculation
            if ( element.AutoFontSize )
            {
                // This first check measures testText without the "." addition, while every resized
                // attempt below includes it.
                width = UIUtil.MeasureDisplayStringWidth( graphics, testText, font );
                height = subStrings.Count * UIUtil.MeasureDisplayStringHeight( graphics, "X", font );               

                float sz = font.SizeInPoints;
                float d_sz = 0.2f;
                // If the text is too big, the size drops by 0.2 pt until width and height fit; if
                // the size would go below zero, the method returns without drawing anything.
                // Otherwise the size grows by 0.2 pt while both dimensions stay under the
                // element's, and the last step is undone. That leaves the last size that fitted,
                // or the starting size if the first growth step already failed.
                if ( width > element.Width || height > element.Height )
                {
                    do
                    {
                        if ( ( sz -= d_sz ) < 0)
                            return;

                        font.Dispose();
                        font = GetDpiCompatibleFontBySize( element.Font, sz, real_dpi );
                        width = UIUtil.MeasureDisplayStringWidth( graphics, testText + _standart_additision, font );
                        height = subStrings.Count * UIUtil.MeasureDisplayStringHeight( graphics, "X", font );
                    }
                    while ( ( width > element.Width || height > element.Height ) && ( sz > 0.0) );                        
                }
                else
                {
                    do
                    {                        
                        font.Dispose();
                        font = GetDpiCompatibleFontBySize( element.Font, sz += d_sz, real_dpi );
                        width = UIUtil.MeasureDisplayStringWidth( graphics, testText + _standart_additision, font );
                        height = subStrings.Count * UIUtil.MeasureDisplayStringHeight( graphics, "X", font );
                    }
                    while ( width < element.Width && height < element.Height );
                    font.Dispose();
                    font = GetDpiCompatibleFontBySize( element.Font, sz -= d_sz, real_dpi );
                }                
            }
            
            // From here width and height are recomputed with the final font: the widest line plus
            // "." wide, and one "X" height per line tall.
            int addition = 0;            
            addition = UIUtil.MeasureDisplayStringWidth( graphics, _standart_additision, font );			

			int cpY = UIUtil.MeasureDisplayStringHeight( graphics, "X", font );
            height = cpY * subStrings.Count;

            width = UIUtil.MeasureDisplayStringWidth( graphics, testText, font ) + addition;

            int shadowOffsetX = 0;
            int shadowOffsetY = 0;
            if ( element.Shadow )
            {
                // Shadow offsets are converted to pixels at the canvas DPI and rounded half away
                // from zero. An offset of 100 at 96 dpi gives 100 * 2.54 / 1000 * 96 = 24.38, so
                // 24 pixels, and -100 gives -24. The bitmap grows by the absolute offsets so the
                // shadow fits on either side.
                float fShadowOffsetX = (float)( (float)element.ShadowOffsetX * 2.54 / 1000.0 ) * graphics.DpiX;
                float fShadowOffsetY = (float)( (float)element.ShadowOffsetY * 2.54 / 1000.0 ) * graphics.DpiY;
                shadowOffsetX = (int)( fShadowOffsetX < 0 ? ( fShadowOffsetX - 0.5 ) : ( fShadowOffsetX + 0.5 ) );
                shadowOffsetY = (int)( fShadowOffsetY < 0 ? ( fShadowOffsetY - 0.5 ) : ( fShadowOffsetY + 0.5 ) );

                //dimensions include shadow offset
                width += Math.Abs( shadowOffsetX );
                height += Math.Abs( shadowOffsetY );
            }

            // TEXT DRAWING

            SolidBrush foreBrush = new SolidBrush( element.ForeColor );
            Brush shadowBrush = new SolidBrush( element.ShadowColor );

            // DRAW TEXT MATRIX
            Bitmap test_bmp = new Bitmap(width, height ); //prepair matrix
            test_bmp.SetResolution(real_dpi, real_dpi);
            test_bmp.MakeTransparent( Color.White );

            // DRAW TEXT
            Graphics gr = Graphics.FromImage(test_bmp);

            int width_space = UIUtil.MeasureDisplayStringWidth(gr, "X", font);
            // Right-to-left text is laid out from the far edge of each line's rectangle.
            if ( element.RightToLeft )
            {
                sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                sf.Alignment = StringAlignment.Far;
            }
            
            // A negative shadow offset moves the text down or right by that amount, so the shadow
            // drawn above or left of it stays inside the bitmap.
            int y = ( shadowOffsetY < 0 ? Math.Abs( shadowOffsetY ) : 0 );
            for ( int i = 0; i < subStrings.Count; i++, y += cpY )
            {
                // Empty lines draw nothing but still advance y by one line height.
                if ( subStrings[ i ] != string.Empty )
                {
                    // Each line is positioned within the bitmap width, which already includes the
                    // shadow. With width 120 and a 100-wide line, Center adds 10 and Right adds
                    // 20.
                    int current_width = UIUtil.MeasureDisplayStringWidth( gr, subStrings[ i ], font ) + addition;
                    int x = ( shadowOffsetX < 0 ? Math.Abs( shadowOffsetX ) : 0 );

                    if ( element.Alignment == Objects.TextAlignTypes.Center )
                        x += ( width - current_width ) / 2;
                    else if ( element.Alignment == Objects.TextAlignTypes.Right )
                        x += width - current_width;
                
                    // The shadow is drawn first, then the text in ForeColor over it. The text's
                    // layout rectangle is one "X" wider than the measured line, and both
                    // rectangles are two pixels taller.
                    if ( element.Shadow )
                        gr.DrawString(subStrings[ i ], font,
                            shadowBrush,
                            new RectangleF( x + shadowOffsetX,
                            y + shadowOffsetY, current_width, cpY+2 ), sf );

                    gr.DrawString(subStrings[ i ], font,
                        foreBrush,
                        new RectangleF(x, y, current_width + width_space, cpY+2 ), sf );
                }
            }

            #region Алгоритъм ACTIVE BRUSH TRY
            // APPLY MATRIX
            int left = 0; 
            int top = 0;
            // Places the bitmap so that the text itself, not its shadow, lines up with the
            // element; a negative offset shifts the bitmap back by that amount. For Right, bitmap
            // width minus a positive offset equals the text width, so the text's right edge meets
            // the element's right edge in both shadow cases. Center puts the middle of the text,
            // without the shadow, on the element's middle.
            if ( element.Alignment == Objects.TextAlignTypes.Left )
            {
                left = element.Left + ( shadowOffsetX < 0 ? shadowOffsetX : 0 );
                top = element.Top + ( shadowOffsetY < 0 ? shadowOffsetY : 0 );
            }
            else if ( element.Alignment == Objects.TextAlignTypes.Center )
            {
                left = element.Left + element.Width / 2
                    - ( test_bmp.Width - Math.Abs(shadowOffsetX) ) / 2 + 
                    ( shadowOffsetX < 0 ? shadowOffsetX : 0 );
                top = element.Top + ( shadowOffsetY < 0 ? shadowOffsetY : 0 );
            }
            else if ( element.Alignment == Objects.TextAlignTypes.Right )
            {
                left = element.Left + element.Width - test_bmp.Width + ( shadowOffsetX < 0 ? 0 : shadowOffsetX );
                top = element.Top + ( shadowOffsetY < 0 ? shadowOffsetY : 0 );
            }
            else
            {
                // Any other alignment uses the element's origin without shadow correction.
                left = element.Left;
                top = element.Top;
            }
            #endregion

            #region Aложна транформация на текста
            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            #endregion

            // BackColor fills the whole bitmap area, shadow margin included, before the text
            // bitmap goes on top. Empty and Transparent mean no fill.
            if ( element.BackColor != Color.Empty && element.BackColor != Color.Transparent )
                using ( SolidBrush backBrush = new SolidBrush( element.BackColor ) )
                    graphics.FillRectangle( backBrush, left, top, test_bmp.Width, test_bmp.Height );
            graphics.DrawImage(test_bmp, left, top );

            if ( select )            
                DrawSelBorder( graphics, element, as_main_element );
            
            graphics.Transform = prev_transform;

            // DRAWAREA for clicking determination
            if ( element.drawArea == Rectangle.Empty )
                element.drawArea = new Rectangle();
            // The stored rectangle ignores Rotate: it is the unrotated bitmap position with the
            // text-plus-shadow size.
            element.drawArea.X = left;
            element.drawArea.Y = top;
            element.drawArea.Width = width;
            element.drawArea.Height = height;

            // The offscreen Graphics, bitmap, brushes, font and format were all created in this
            // method and are released here.
            gr.Dispose();
            test_bmp.Dispose();
            foreBrush.Dispose();
            shadowBrush.Dispose();
            font.Dispose();
            sf.Dispose();
        }

        /// <summary>
        /// Fills a BARCODEINFO from the element and the class-wide barcode defaults, then asks the
        /// Barcode wrapper for a handle; IntPtr.Zero means no barcode was made. Both callers
        /// release each non-zero handle with DeleteBarCodeHandle. The background is the element's
        /// BackColor unless that is Transparent or Empty, in which case the control's BackColor is
        /// used; colours are packed by Color2RGB.
        /// </summary>
        public static IntPtr CreateBarCodeHandle( System.Windows.Forms.Control control, TxtInstance element )
        {
            IntPtr handle = IntPtr.Zero;

            Barcode.BARCODEINFO barInfo = new Barcode.BARCODEINFO();
            barInfo.szMessage = element.Text;

            barInfo.shNarrowWidth   = BarcodeNarrowWidth;                   // optional
            barInfo.fRatio          = BarcodeRatio;            // optional
            barInfo.iOrient         = Barcode.ENUMBARORIENTATION.DEGREE0;  // optional
            barInfo.clrBackground   = Color2RGB(
                ( element.BackColor == Color.Transparent || element.BackColor == Color.Empty ) ?
                control.BackColor : element.BackColor);           // optional
            barInfo.clrBar          = Color2RGB(element.ForeColor);           // optional
            barInfo.iSymbol         = Barcode.Str2Code( element.BarcodeType ); // required
            barInfo.i128StartType   = Barcode128StartType;
            barInfo.shHeight        = BarcodeHeight; // optional
            barInfo.pTopFontDesc        = IntPtr.Zero;          // optional
            barInfo.pBottomFontDesc     = IntPtr.Zero;          // optional
            barInfo.pMessageFontDesc    = IntPtr.Zero;             // optional
            // The border style comes from BarcodeBorder only when DrawBarcodeBorder is set;
            // otherwise it is NOBORDER.
            barInfo.iBorderStyle        = element.DrawBarcodeBorder ?
                BarcodeBorder : 
                Barcode.ENUMBARBORDERSTYLE.NOBORDER;     // optional

            handle = Barcode.CreateBarCode(ref barInfo);
            return handle;
        }

        public static void DeleteBarCodeHandle( IntPtr barHandle )
        {
            Barcode.DeleteBarCodeHandle( barHandle );
        }

        /// <summary>
        /// Works out a barcode's drawn size from its metafile. With BarcodeAutoWidth, the metafile
        /// width is scaled by BarcodeAutoWidthZoom and rounded (zoom 0.5 on 301 gives 151).
        /// Otherwise a positive element Width wins, else the metafile width is used. Height is the
        /// element's when positive, else the metafile's; zero or negative element sizes count as
        /// unset.
        /// </summary>
        public static Size GetBarcodeElementSize( TxtInstance element, Metafile barcode_metafile )
        {
            Size result = new Size(0, 0);

            if ( element.BarcodeAutoWidth )
                result.Width = (int)( element.BarcodeAutoWidthZoom * barcode_metafile.Width + 0.5 );
            else if ( !(element.Width > 0) )
                result.Width = barcode_metafile.Width;
            else
                result.Width = element.Width;

            if ( !(element.Height > 0) )
                result.Height = barcode_metafile.Height;
            else
                result.Height = element.Height;

            return result;
        }

        /// <summary>
        /// Measures a barcode without a canvas. A throwaway Control with a white background only
        /// supplies the fallback background colour that CreateBarCodeHandle reads. The metafile
        /// wrapper is disposed before the handle is deleted, and a failed creation returns 0x0.
        /// </summary>
        public static Size GetBarcodeElementSize( TxtInstance element )
        {
            Size result = new Size(0, 0);

            IntPtr barHandle = IntPtr.Zero;
            System.Windows.Forms.Control control = new System.Windows.Forms.Control(  );
            control.BackColor = Color.White;
            if ( ( barHandle = CreateBarCodeHandle( control, element ) ) != IntPtr.Zero )
            {
                using ( Metafile metaFile = new Metafile( Barcode.GetBarCodeMetaHandle( barHandle, IntPtr.Zero ), new WmfPlaceableFileHeader() ) )
                    result = GetBarcodeElementSize( element, metaFile );
                
                DeleteBarCodeHandle(barHandle);
            }
            control.Dispose();
            return result;
        }

        /// <summary>
        /// Renders a barcode through a temporary metafile. An element with zero Width or Height
        /// gets the computed size written back to it, so the first draw sets its size and later
        /// draws use it. With BarcodeAutoWidth, the drawn width always follows the metafile and
        /// zoom, leaving element.Width unchanged. The finally block disposes the thumbnail and
        /// metafile and deletes the handle, even when drawing throws.
        /// </summary>
        public static void DrawBarcodeElement( Graphics graphics,
            System.Windows.Forms.Control control,
            TxtInstance element, bool select, bool as_main_element)
        {
            IntPtr barHandle = IntPtr.Zero;
            if ( ( barHandle = CreateBarCodeHandle( control, element ) ) != IntPtr.Zero )
            {
                Metafile metaFile = null;
                Image image = null;
                try
                {
                    int width = 0;
                    int height = 0;

                    metaFile = new System.Drawing.Imaging.Metafile(
                        Barcode.GetBarCodeMetaHandle(barHandle, IntPtr.Zero), new WmfPlaceableFileHeader() );
                    if ( element.Width == 0 || element.Height == 0 )
                    {
                        Size size = GetBarcodeElementSize( element, metaFile );
                        element.Width = width = size.Width;
                        element.Height = height = size.Height;
                    }
                    else
                    {
                        if (element.BarcodeAutoWidth)
                        {
                            width = (int)(element.BarcodeAutoWidthZoom * metaFile.Width + 0.5);
                            height = element.Height;
                        }
                        else
                        {
                            width = element.Width;
                            height = element.Height;
                        }
                    }

                    // The rotation centre is taken after any size write-back above, so a newly
                    // sized element rotates about its real centre.
                    Matrix prev_transform = graphics.Transform;
                    Matrix matrix = new Matrix();
                    matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
                    graphics.Transform = matrix;

                    // The metafile is rasterised at the target width and height, then drawn at
                    // that size at the element's origin.
                    image = metaFile.GetThumbnailImage(
                        width, height,
                        new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero );
                    graphics.DrawImage( image, element.Left, element.Top, image.Width, image.Height );

                    if ( select )
                        DrawSelBorder( graphics, element, as_main_element );

                    graphics.Transform = prev_transform;
                }
                finally
                {
                    if ( image != null )
                        image.Dispose();
                    if ( metaFile != null )
                        metaFile.Dispose();
                    DeleteBarCodeHandle( barHandle );
                }
            }
        }

        /// <summary>
        /// Dispatches to the barcode or plain-text painter without selection. Any exception is
        /// written to the debug output and not rethrown, so a failing element is simply not drawn.
        /// </summary>
        public static void DrawTextElement( Graphics graphics, 
            System.Windows.Forms.Control control, int real_dpi, TxtInstance element )
        {
            try
            {
                if ( element.Barcode )
                    DrawBarcodeElement( graphics, control, element, false, false );
                else
                    DrawPureTextElement( graphics, real_dpi, element, false, false );
            }
            catch ( Exception ex )
            {
                System.Diagnostics.Debug.WriteLine( ex.Message );
            }
        }

        /// <summary>
        /// Same dispatch, passing the selection state through.
        /// </summary>
        public static void DrawTextElement( Graphics graphics, 
            System.Windows.Forms.Control control, int real_dpi, TxtInstance element, bool select, bool as_main_element )
        {
            try
            {
                if ( element.Barcode )
                    DrawBarcodeElement( graphics, control, element, select, as_main_element );
                else
                    DrawPureTextElement( graphics, real_dpi, element, select, as_main_element );
            }
            catch ( Exception ex )
            {
                System.Diagnostics.Debug.WriteLine( ex.Message );
            }
        }

        /// <summary>
        /// Draws the element's ready-made PreviweBitmap at the element's origin, at the bitmap's
        /// own size, under rotation. With no preview, only the selection frame (when selected)
        /// appears. Exceptions are logged to the debug output and not rethrown.
        /// </summary>
        public static void DrawRTFTextElement( Graphics graphics, 
            System.Windows.Forms.Control control, int real_dpi, RTFTextInstance element, bool select, bool as_main_element )
        {
            try
            {
                Matrix prev_transform = graphics.Transform;
                Matrix matrix = new Matrix();
                matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
                graphics.Transform = matrix;

                if ( element.PreviweBitmap != null )
                {                    
                    graphics.DrawImage( element.PreviweBitmap, element.Left, element.Top );
                }

                if ( select )
                    DrawSelBorder( graphics, element, as_main_element );

                graphics.Transform = prev_transform;
            }
            catch ( Exception ex )
            {
                System.Diagnostics.Debug.WriteLine( ex.Message );
            }
        }

        // bmp
        public static string GetBmpElementText(BmpInstance element, bool select)
        {
            string result = GetElementSizesAsString(element);
            result = result.PadLeft(_start_pos + result.Length);

            if (select)
            {
                string loc_str = GetElementLocationAsString(element);
                loc_str = loc_str.PadLeft(_start_pos + loc_str.Length);
                result += "\n" + loc_str;
            }

            return result;
        }
        /// <summary>
        /// Stretches element.Image into the element's rectangle under its rotation, with no
        /// selection frame or label.
        /// </summary>
        public static void DrawBmpElement(Graphics graphics , System.Windows.Forms.Control control, BmpInstance element)
        {
            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            graphics.DrawImage(element.Image, new System.Drawing.Rectangle(element.Left, element.Top, element.Width, element.Height));

            graphics.Transform = prev_transform;
        }
        /// <summary>
        /// As above; when selected, it also adds the frame and a label of sizes, location and
        /// number inside the band.
        /// </summary>
        public static void DrawBmpElement(Graphics graphics , System.Windows.Forms.Control control, BmpInstance element, bool select, bool as_main_element)
        {
            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            graphics.DrawImage(element.Image, new System.Drawing.Rectangle(element.Left, element.Top, element.Width, element.Height));

            if (select)
            {
                DrawSelBorder(graphics, element, as_main_element);
                string text = GetBmpElementText(element, select);
                int left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                int top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                SizeF text_size = graphics.MeasureString(text, control.Font);
                graphics.FillRectangle(_element_text_back_brush, left, top, text_size.Width, text_size.Height);                
                graphics.DrawString(text, control.Font, _element_text_fore_brush, left , top );
                graphics.DrawString(element.Number.ToString(), control.Font, _element_text_fore_brush, left , top );
            }            
            
            graphics.Transform = prev_transform;
        }

        // pic
        public static string GetPicElementText(PicInstance element, bool select)
        {
            double k = element.HeightReal / element.WidthReal;
            string text = string.Format("{0} [{1:0.##}]", GetElementSizesAsString( element ), k);
            text = text.PadLeft(_start_pos + text.Length);

            if (select)
            {
                string loc_str = GetElementLocationAsString(element);
                loc_str = loc_str.PadLeft(_start_pos + loc_str.Length);
                text += "\n" + loc_str;
            }

            return text;
        }

        /// <summary>
        /// Placeholder for a picture element: a hatched fill, its label and number, then the border
        /// over everything. A non-empty Effect switches the border, fill and label background to
        /// the dark red set. The label is inset by the whole border width, (int)(2 + 0.5) = 2
        /// pixels.
        /// </summary>
        public static void DrawPicElement(Graphics graphics, System.Windows.Forms.Control control, PicInstance element)
        {
            Pen border_pen = null;
            Brush fill_brush = null;
            Brush text_back_brush = null;

            if (element.Effect == string.Empty)
            {
                border_pen = _pic_element_border_pen;
                fill_brush = _pic_element_fill_brush;
                text_back_brush = _element_text_back_brush;
            }
            else
            {
                border_pen = _pic_element_with_effect_border_pen;
                fill_brush = _pic_element_with_effect_fill_brush;
                text_back_brush = _pic_element_whit_effect_text_back_brush;
            }

            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            string text = GetPicElementText(element, false);
            graphics.FillRectangle(fill_brush, new System.Drawing.Rectangle(element.Left, element.Top, element.Width, element.Height));
            
            int left = element.Left + (int)(border_pen.Width + 0.5);
            int top = element.Top + (int)(border_pen.Width + 0.5);
            SizeF text_size = graphics.MeasureString(text, control.Font);
            graphics.FillRectangle(text_back_brush, left, top, text_size.Width, text_size.Height);
            graphics.DrawString(text, control.Font, _element_text_fore_brush, left , top );
            graphics.DrawString(element.Number.ToString(), control.Font, _element_text_fore_brush, left , top );

            graphics.DrawRectangle(border_pen,
                element.Left + border_pen.Width / 2,
                element.Top + border_pen.Width / 2,
                element.Width - border_pen.Width,
                element.Height - border_pen.Width);
            
            graphics.Transform = prev_transform;
        }

        /// <summary>
        /// Selectable variant. The selection frame replaces the border when selected, and either
        /// one is drawn before the label so the label stays on top. With default pens the label
        /// starts 9 pixels in when selected and 1 pixel in otherwise.
        /// </summary>
        public static void DrawPicElement(Graphics graphics, System.Windows.Forms.Control control, PicInstance element, bool select, bool as_main_element)
        {
            Pen border_pen = null;
            Brush fill_brush = null;
            Brush test_back_brush = null;
            if (element.Effect == string.Empty)
            {
                border_pen = _pic_element_border_pen;
                fill_brush = _pic_element_fill_brush;
                test_back_brush = _element_text_back_brush;
            }
            else
            {
                border_pen = _pic_element_with_effect_border_pen;
                fill_brush = _pic_element_with_effect_fill_brush;
                test_back_brush = _pic_element_whit_effect_text_back_brush;
            }

            Matrix prev_transform = graphics.Transform;
            Matrix matrix = new Matrix();
            matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
            graphics.Transform = matrix;

            string text = GetPicElementText(element, select);
            graphics.FillRectangle(fill_brush, new System.Drawing.Rectangle(element.Left, element.Top, element.Width, element.Height));
            
            int left, top;
            if (select)
            {
                left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);                
            }
            else
            {
                left = element.Left + (int)(border_pen.Width / 2 + 0.5);
                top = element.Top + (int)(border_pen.Width / 2 + 0.5);
            }

            if (select)
                DrawSelBorder(graphics, element, as_main_element);
            else
                graphics.DrawRectangle(border_pen,
                    element.Left + border_pen.Width / 2,
                    element.Top + border_pen.Width / 2,
                    element.Width - border_pen.Width,
                    element.Height - border_pen.Width);

            SizeF text_size = graphics.MeasureString(text, control.Font);
            graphics.FillRectangle(test_back_brush, left, top, text_size.Width, text_size.Height);
            graphics.DrawString(text, control.Font, _element_text_fore_brush, left , top );
            graphics.DrawString(element.Number.ToString(), control.Font, _element_text_fore_brush, left , top );

            graphics.Transform = prev_transform;
        }

        // template

        public static bool HasSharedImage( TemplateInstance element )
        {
            return _template_shared_images.Contains( element.GetTemplateKey() );
        }

        /// <summary>
        /// The first image stored for a key is kept; later calls for that key leave the cache
        /// unchanged.
        /// </summary>
        public static void AddSharedImage( TemplateInstance element, Image image )
        {
            if ( ! _template_shared_images.Contains( element.GetTemplateKey() ) )
                _template_shared_images.Add( element.GetTemplateKey(), image );
        }

        /// <summary>
        /// The callback runs only when the key is missing and a callback is given. A null result
        /// stores nothing, so the next call tries again.
        /// </summary>
        public static void AddSharedImage( TemplateInstance element, CreateTemplateElementImage callback )
        {
            if ( ! _template_shared_images.Contains( element.GetTemplateKey() ) )
                if ( callback != null )
                {
                    Image image = null;
                    if ( ( image = callback( element ) ) != null)
                        _template_shared_images.Add( element.GetTemplateKey(), image  );                    
                }
        }

        /// <summary>
        /// Removes the cached references only; no image is disposed here.
        /// </summary>
        public static void ClearSharedImage(  )
        {
            _template_shared_images.Clear();
        }

        /// <summary>
        /// Same label shape as GetBlockElementText: sizes, then location when selected.
        /// </summary>
        public static string GetTemplateElementText(TemplateInstance element, bool select)
        {
            string result = GetElementSizesAsString(element);
            result = result.PadLeft(_start_pos + result.Length);

            if (select)
            {
                string loc_str = GetElementLocationAsString(element);
                loc_str = loc_str.PadLeft(_start_pos + loc_str.Length);
                result += "\n" + loc_str;
            }

            return result;
        }

        /// <summary>
        /// Draws a template element only when its key is cached: the shared image is stretched into
        /// the element rectangle under rotation, with the selection frame and label when selected.
        /// An uncached element draws nothing at all, not even its selection frame.
        /// </summary>
        public static void DrawTemplateElement(Graphics graphics, 
            System.Windows.Forms.Control control, 
            TemplateInstance element, bool select, bool as_main_element)
        {
            // Render image if it is ready to be displayed
            if ( _template_shared_images.Contains( element.GetTemplateKey() ) )
            {
                Image img = (Image) _template_shared_images[ element.GetTemplateKey() ];
                Matrix prev_transform = graphics.Transform;
                Matrix matrix = new Matrix();
                matrix.RotateAt((float)element.Rotate, new PointF(element.Left + element.Width / 2, element.Top + element.Height / 2), MatrixOrder.Prepend);
                graphics.Transform = matrix;

                graphics.DrawImage( img, new System.Drawing.Rectangle(element.Left, element.Top, element.Width, element.Height));

                if (select)
                {
                    DrawSelBorder(graphics, element, as_main_element);

                    string text = GetTemplateElementText(element, select);
                    int left = element.Left + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                    int top = element.Top + (int)(_sel_pen_dash.Width + _sel_bord_pen.Width + 0.5);
                    SizeF text_size = graphics.MeasureString(text, control.Font);
                    graphics.FillRectangle(_element_text_back_brush, left, top, text_size.Width, text_size.Height);                
                    graphics.DrawString(text, control.Font, _element_text_fore_brush, left , top );
                    graphics.DrawString(element.Number.ToString(), control.Font, _element_text_fore_brush, left , top );
                }

                graphics.Transform = prev_transform;
            }

        }

        #endregion

        #region Fields decls
        /// <summary>
        /// Width of the selection band, of _sel_pen_dash and of the corner squares: 8 with
        /// RESIZE_HANDLE 10. Static initializers run in the order written, so this must stay above
        /// the pens that read it; otherwise they would see 0.
        /// </summary>
        public static int _resize_handle = (int)( 0.8 * RESIZE_HANDLE + 0.5 );

        /// <summary>
        /// Maps template key to Image; as a ListDictionary, lookups scan its entries one by one.
        /// </summary>
        public static ListDictionary _template_shared_images = new ListDictionary();

        /// <summary>
        /// Class-wide defaults copied into every barcode that CreateBarCodeHandle makes. Because
        /// they are mutable statics, a change affects all later barcodes.
        /// </summary>
        public static short BarcodeNarrowWidth = 10;
        public static float BarcodeRatio = 3.0f;
        public static Barcode.ENUM128STARTTYPE Barcode128StartType = Barcode.ENUM128STARTTYPE.CODE128STARTA;
        public static short BarcodeHeight = 600;
        public static Barcode.ENUMBARBORDERSTYLE BarcodeBorder = Barcode.ENUMBARBORDERSTYLE.SSOLIDLINES;

        public static SolidBrush _sel_brush = new SolidBrush(Color.Black);
        public static Pen _black_pen = new Pen(SystemColors.ControlDarkDark, 2.0f);
        public static Pen _white_pen = new Pen(Color.White, 1.0f);

        /// <summary>
        /// The 1-pixel line of the selection frame and corner squares; its colour also sets the
        /// dark half of the hatched band below.
        /// </summary>
        public static Pen _sel_bord_pen = new Pen( Color.Black, 1f );
        public static Pen _sel_pen = new Pen( Color.White, 4f );
        /// <summary>
        /// The 50% hatched band, black on white, as wide as _resize_handle. DrawSelBorder and every
        /// selected-label inset read its Width.
        /// </summary>
        public static Pen _sel_pen_dash = new Pen(
            new HatchBrush(HatchStyle.Percent50, _sel_bord_pen.Color, Color.White), _resize_handle );

        /// <summary>
        /// Block element border, 2 pixels wide; its colour is reused by the block fill hatch.
        /// </summary>
        public static Pen _block_el_bord_pen = new Pen( Color.DarkSlateBlue, 2.0f );
        public static Pen _block_el_pen_dash = new Pen(
            new HatchBrush(HatchStyle.Percent50, _block_el_bord_pen.Color, Color.White), _resize_handle );                
        public static HatchBrush _block_el_brush = new HatchBrush( HatchStyle.DottedDiamond, _block_el_bord_pen.Color, Color.Transparent );
        
        /// <summary>
        /// Picture border, 2 pixels wide. Its colour also fills label backgrounds and colours the
        /// composite image-area text. Its width sets the effect border width and the unselected
        /// insets in the composite and picture painters.
        /// </summary>
        public static Pen _pic_element_border_pen = new Pen( SystemColors.ControlDarkDark, 2.0f );
        public static Pen _pic_element_with_effect_border_pen = new Pen( Color.DarkRed, _pic_element_border_pen.Width );
        public static SolidBrush _element_text_back_brush = new SolidBrush( _pic_element_border_pen.Color );
        public static SolidBrush _pic_element_whit_effect_text_back_brush = new SolidBrush( _pic_element_with_effect_border_pen.Color );
        public static HatchBrush _pic_element_fill_brush = new HatchBrush(
            HatchStyle.DottedDiamond, _pic_element_border_pen.Color, Color.Transparent );
        /// <summary>
        /// Copies the normal fill's hatch style and background, so pictures with an effect differ
        /// from others only in colour.
        /// </summary>
        public static HatchBrush _pic_element_with_effect_fill_brush = new System.Drawing.Drawing2D.HatchBrush(
            _pic_element_fill_brush.HatchStyle, _pic_element_with_effect_border_pen.Color, _pic_element_fill_brush.BackgroundColor );

        public static SolidBrush _comp_item_back_brush = new SolidBrush( SystemColors.ControlLight );
        /// <summary>
        /// Label text colour for every painter; it is a shared system brush and is not disposed
        /// here.
        /// </summary>
        public static Brush _element_text_fore_brush = Brushes.White;

        /// <summary>
        /// A single "." whose measured width is added to text widths in the text sizing and drawing
        /// code.
        /// </summary>
        protected static string _standart_additision = ".";
        /// <summary>
        /// The escaped literal is two characters, a backslash and n, not a newline.
        /// </summary>
        protected static string _line_separator = "\\n";
        #endregion

        #region Properties
        /// <summary>
        /// -1 means not read yet; ScreenDpiX and ScreenDpiY fill both fields together.
        /// </summary>
        private static double m_screenDpiX = -1;
        private static double m_screenDpiY = -1;
        #endregion
    }
}
