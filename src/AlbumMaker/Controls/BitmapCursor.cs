/*
 * Builds Windows cursors from pictures, optionally with a text caption, for drag feedback. The
 * public factories scale the picture so it fits 96 by 96 pixels. It is then rendered into a 32-bit
 * ARGB bitmap, either with per-pixel transparency and an alpha cap, or as a translucent framed
 * card holding the text, the picture and an existing cursor. That bitmap becomes a GDI handle,
 * which CreateIconIndirect turns into an icon. The instance owns the icon and the Cursor wrapped
 * around it, and Dispose releases both; a factory returns null when icon creation fails.
 * Where there is no User32 (Mono on Linux) the factories give the plain cursor instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlbumMaker.Controls
{
    [DefaultProperty("Cursor")]
    public class BitmapCursor : IDisposable
    {
        /// <summary>
        /// Matches the Win32 ICONINFO layout. With fIcon false the result is a cursor whose hotspot
        /// is given by xHotspot and yHotspot.
        /// </summary>
        private struct ICONINFO
        {
            public bool fIcon;
            public uint xHotspot;
            public uint yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;

            public ICONINFO(bool fIcon, uint xHotspot, uint yHotspot, IntPtr hbmMask, IntPtr hbmColor)
            {
                this.fIcon = fIcon;
                this.xHotspot = xHotspot;
                this.yHotspot = yHotspot;
                this.hbmMask = hbmMask;
                this.hbmColor = hbmColor;
            }
        }

        [DllImport("User32.dll")]
        private static extern IntPtr CreateIconIndirect(ref ICONINFO piconinfo);

        [DllImport("User32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        #region data members
        // all distance in pixel
        // horizontal space betwwen hotspot and cursor border
        static int m_xSpace = 6;
        // vertical space betwwen hotspot and cursor border
        static int m_ySpace = 6;
        // border pen width
        static int m_penWidth = 1;
        // alpha value of the background
        static int m_alpha = 100;
        // maximum width
        static int m_stdWidth = 96;
        // maximum hiegth
        static int m_stdHegth = 96;

        /// <summary>
        /// Icon handle owned by this instance; it is kept so that Dispose can destroy it after the
        /// Cursor is released.
        /// </summary>
        IntPtr m_hIcon = IntPtr.Zero;
        Cursor m_cursor = null;
        bool m_ownsCursor = true;

        static bool? m_iconApiAvailable = null;
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (m_cursor != null && m_ownsCursor)
                m_cursor.Dispose();

            if (m_hIcon != IntPtr.Zero)
                DestroyIcon(m_hIcon);
        }

        #endregion

        #region private members

        #region initialization
        private BitmapCursor(IntPtr hIcon)
        {
            // Takes ownership of the handle; callers must not destroy it themselves.
            m_cursor = new Cursor(m_hIcon = hIcon);
        }

        /// <summary>
        /// Wraps a cursor the instance does not own (it is not disposed with it).
        /// </summary>
        private BitmapCursor(Cursor cursor)
        {
            m_cursor = cursor;
            m_ownsCursor = false;
        }

        /// <summary>
        /// False where there is no User32 (Mono on Linux): no icon can be made from a picture, and
        /// the factories give the plain cursor instead.
        /// </summary>
        private static bool IconApiAvailable
        {
            get
            {
                if (m_iconApiAvailable == null)
                {
                    try
                    {
                        DestroyIcon(IntPtr.Zero);
                        m_iconApiAvailable = true;
                    }
                    catch (DllNotFoundException)
                    {
                        m_iconApiAvailable = false;
                    }
                    catch (EntryPointNotFoundException)
                    {
                        m_iconApiAvailable = false;
                    }
                }
                return m_iconApiAvailable.Value;
            }
        }

        /// <summary>
        /// Scales so the width is 96 unless that makes the height exceed 96, in which case the
        /// height is pinned instead. For example, 200x100 has aspect 2.0 and height
        /// (int)(48+0.5)=48, giving 96x48. For 100x200, the height would be 192, so it becomes 96
        /// and the width (int)(96*0.5)=48. Small pictures are enlarged too.
        /// </summary>
        protected static Bitmap NormalizeBitmap(Bitmap bitmap)
        {
            int width = m_stdWidth, height;
            double aspectRatio = (double)bitmap.Width / (double)bitmap.Height;
            if ((height = (int)(m_stdWidth / aspectRatio + 0.5)) > m_stdHegth)
                width = (int)((height = m_stdHegth) * aspectRatio);

            return new Bitmap(bitmap, width, height);
        }

        protected static Bitmap CreateBitmap(Bitmap bitmap, Color transparentColor, byte alpha)
        {
            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Bitmap convertedBitmap = new Bitmap(bitmap.Width, bitmap.Height, bmpData.Stride, bmpData.PixelFormat, bmpData.Scan0);
            bitmap.UnlockBits(bmpData);
            // With alpha 255 and no transparent color, every pixel keeps its value, so the loop is
            // skipped.
            if (alpha != 255 || transparentColor != Color.Empty)
            {
                Color pixel = Color.Empty;
                bool converted = false;
                byte newAlpha = 0;
                for (int x = 0; x < convertedBitmap.Width; x++)
                    for (int y = 0; y < convertedBitmap.Height; y++)
                    {
                        pixel = bitmap.GetPixel(x, y);
                        // An exact match on all four channels with the transparent color sets
                        // alpha to 0. Otherwise alpha is only capped. With alpha 128, an opaque
                        // pixel drops to 128, while a pixel with alpha 60 is left untouched.
                        if (converted = (!(transparentColor == Color.Empty)
                            && (pixel.A == transparentColor.A && pixel.R == transparentColor.R
                            && pixel.G == transparentColor.G && pixel.B == transparentColor.B)))
                        {
                            newAlpha = 0;
                        }
                        else if (converted = (pixel.A > alpha))
                        {
                            newAlpha = alpha;
                        }

                        if (converted)
                        {
                            convertedBitmap.SetPixel(x, y, Color.FromArgb(newAlpha, pixel.R, pixel.G, pixel.B));
                        }
                    }
            }
            return convertedBitmap;
        }

        protected static Bitmap CreateBitmap(Bitmap bitmap, ref Point hotspot,
            string text, Font font, Color foreColor, Color backColor, Color borderColor, Cursor cursor)
        {
            // Empty text contributes no size and is not drawn; the text is measured on a scratch
            // bitmap.
            Size textSize = Size.Empty;
            if (text != string.Empty)
                using (Bitmap scratch = new Bitmap(255, 255, PixelFormat.Format32bppArgb))
                using (Graphics measureGfx = Graphics.FromImage(scratch))
                    textSize = measureGfx.MeasureString(text, font).ToSize();
            Size bmpSize = bitmap == null ? Size.Empty : bitmap.Size;
            // The width is the wider of text and picture plus 6 on each side. The height adds 6
            // above, below and between when both are present. For example, text 60x15 and picture
            // 96x48 give 108x81.
            int width = Math.Max(textSize.Width, bmpSize.Width) + 2 * m_xSpace;
            int height = textSize.Height + bmpSize.Height
                + (text != string.Empty && bitmap != null ? 3 : 2) * m_ySpace;

            Bitmap combinedBitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics gfx = Graphics.FromImage(combinedBitmap);
            // The background always gets alpha 100 whatever backColor's own alpha is, so the card
            // is translucent.
            gfx.Clear(Color.FromArgb(m_alpha, backColor.R, backColor.G, backColor.B));
            if (text != string.Empty)
            {
                using (SolidBrush textBrush = new SolidBrush(foreColor))
                    gfx.DrawString(text, font, textBrush,
                        (combinedBitmap.Width - textSize.Width) / 2, m_ySpace);
            }

            if (bitmap != null)
            {
                int x = (combinedBitmap.Width - bitmap.Width) / 2;
                // The picture is centered horizontally with its bottom edge 6 pixels above the
                // card's bottom.
                int y = combinedBitmap.Height - bitmap.Height - m_ySpace;
                hotspot.X = 0;
                hotspot.Y = 0;
                gfx.DrawImage(bitmap, x, y);
            }

            // The rectangle is shrunk by the pen width so that its right and bottom edges stay
            // inside the bitmap.
            using (Pen borderPen = new Pen(borderColor, m_penWidth))
                gfx.DrawRectangle(borderPen, 0, 0,
                    combinedBitmap.Width - m_penWidth, combinedBitmap.Height - m_penWidth);
            // The offset places the given cursor's hotspot at the card's top-left corner.
            cursor.Draw(gfx, new Rectangle(
                -cursor.HotSpot.X, -cursor.HotSpot.Y, cursor.Size.Width, cursor.Size.Height));

            gfx.Flush();
            gfx.Dispose();

            return combinedBitmap;
        }

        protected static IntPtr CreateIcon(Bitmap bitmap, Point hotspot,
            Color transparentColor, byte alpha)
        {
            // The same bitmap handle serves as both mask and color bitmap.
            Bitmap converted = CreateBitmap(bitmap, transparentColor, alpha);
            IntPtr hBitmap = converted.GetHbitmap();
            ICONINFO iconinfo = new ICONINFO(false, (uint)hotspot.X, (uint)hotspot.Y, hBitmap, hBitmap);
            IntPtr hIcon = CreateIconIndirect(ref iconinfo);
            DeleteObject(hBitmap);
            converted.Dispose();
            return hIcon;
        }

        protected static IntPtr CreateIcon(Bitmap bitmap, Point hotspot,
            string text, Font font, Color foreColor, Color backColor, Color borderColor, Cursor cursor)
        {
            // CreateBitmap receives a copy it may reset, and the icon is built with the caller's
            // hotspot unchanged.
            Point temphotspot = new Point(hotspot.X, hotspot.Y);
            Bitmap bmpresult = bitmap == null ? null : NormalizeBitmap(bitmap);
            Bitmap combined = CreateBitmap(bmpresult, ref temphotspot, text, font, foreColor, backColor,
                borderColor, cursor);
            IntPtr hBitmap = combined.GetHbitmap();

            ICONINFO iconinfo = new ICONINFO(false, (uint)hotspot.X, (uint)hotspot.Y, hBitmap, hBitmap);
            IntPtr hIcon = CreateIconIndirect(ref iconinfo);
            DeleteObject(hBitmap);
            combined.Dispose();
            if (bmpresult != null)
                bmpresult.Dispose();
            return hIcon;
        }
        #endregion Initialization
        #endregion private members

        #region public methods
        #region initialization
        public static BitmapCursor CreateBitmapCursor(Bitmap bitmap, Point hotspot, Color transparentColor, byte alpha)
        {
            if (!IconApiAvailable)
                return new BitmapCursor(Cursors.Default);
            Bitmap bmpresult = NormalizeBitmap(bitmap);
            // The hotspot is scaled with the picture using integer division. For example, (50,20)
            // on 200x100 scaled to 96x48 becomes (24,9).
            IntPtr hIcon = CreateIcon(bmpresult, new
                Point(hotspot.X * bmpresult.Width / bitmap.Width,
                hotspot.Y * bmpresult.Height / bitmap.Height),
                transparentColor, alpha);
            bmpresult.Dispose();
            // CreateIconIndirect returns zero on failure, which is reported as null rather than a
            // cursor.
            if (hIcon == IntPtr.Zero)
                return null;
            return new BitmapCursor(hIcon);
        }

        public static BitmapCursor CreateBitmapCursor(Bitmap bitmap, Point hotspot,
            string text, Font font, Color foreColor, Color backColor,
            Color borderColor, Cursor cursor)
        {
            if (!IconApiAvailable)
                return new BitmapCursor(cursor ?? Cursors.Default);
            // The picture is scaled inside CreateIcon, but the hotspot is passed through unscaled
            // and applies to the whole combined card.
            IntPtr hIcon = CreateIcon(bitmap, hotspot, text, font, foreColor, backColor, borderColor, cursor);
            if (hIcon == IntPtr.Zero)
                return null;
            return new BitmapCursor(hIcon);
        }
        #endregion initialization
        #endregion public methods

        #region public members

        public Cursor Cursor { get { return m_cursor; } }

        #endregion public members
    }
}
