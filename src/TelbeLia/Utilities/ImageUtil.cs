/*
 * GDI+ bitmap helpers: solid-colour images, pasting one image into another, halving, rotating by
 * 90 degrees, drawing a frame, and loading, saving and cloning through memory streams. Raw bytes
 * can also be stored in the red channel of a one-pixel-wide bitmap and read back. Most methods
 * catch exceptions and return null, false or a fallback instead of throwing.
 */
using System;
using System.Drawing;
using System.IO;
using TelbeLia.Files;


namespace TelbeLia.Utilities
{
    public class ImageUtil
    {
        /// <summary>
        /// Returns null if the bitmap cannot be created, for example when the size is zero or
        /// negative.
        /// </summary>
        public static Bitmap CreateColoredImage(Size size , Color color)
        {
            Bitmap retVal = null;
            try
            {
                retVal = new Bitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(retVal);
                g.Clear(color);
                g.Dispose();
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return null;
            }
            return retVal;
        }

        public static void InsertImage(Bitmap imageToInsertTo, Bitmap insertedImage, Point location)
        {
            if (insertedImage == null || imageToInsertTo == null)
                return;
            InsertImage(imageToInsertTo, insertedImage, location, insertedImage.Size);
        }

        /// <summary>
        /// A resized copy is made only when the requested size differs from the source, and it is
        /// disposed after drawing. The caller's bitmaps are never disposed. Size.Empty is treated
        /// as "nothing to draw".
        /// </summary>
        public static void InsertImage(Bitmap imageToInsertTo, Bitmap insertedImage, Point location, Size size)
        {
            if (imageToInsertTo == null || insertedImage == null || size == Size.Empty)
                return;
            Graphics g = Graphics.FromImage(imageToInsertTo);
            Bitmap resized = null;
            if (insertedImage.Size != size)
                insertedImage = resized = new Bitmap(insertedImage , size);
            g.DrawImage(insertedImage, location);
            g.Dispose();
            if (resized != null)
                resized.Dispose();
        }

        /// <summary>
        /// The left half gets the floor of width/2 and the right half the remainder; a width of 101
        /// gives 50 and 51. The left half is drawn unscaled at the origin and clipped by the
        /// smaller target. The right half is drawn from a source rectangle starting at x =
        /// leftImage.
        /// </summary>
        public static Bitmap[] SplitImage(Bitmap image)
        {
            // 0- Left
            // 1- Right 
            Bitmap[] splittedImages = new Bitmap[2];
            if (image == null)
                return splittedImages;
            int leftImage = image.Width / 2;
            int rightImage = image.Width - leftImage;


            splittedImages[0] = new Bitmap(leftImage, image.Height);
            bool hasResolution = image.HorizontalResolution > 0 && image.VerticalResolution > 0; // 0 dpi: a new Bitmap under libgdiplus
            if (hasResolution)
                splittedImages[0].SetResolution(image.HorizontalResolution, image.VerticalResolution);
            Graphics g = Graphics.FromImage(splittedImages[0]);
            g.DrawImageUnscaled(image, 0, 0);
            g.Dispose();

            splittedImages[1] = new Bitmap(rightImage, image.Height);
            if (hasResolution)
                splittedImages[1].SetResolution(image.HorizontalResolution, image.VerticalResolution);
            g = Graphics.FromImage(splittedImages[1]);
            g.DrawImage(image, 0, 0, new Rectangle(new Point(leftImage, 0), 
                new Size(image.Width - leftImage, image.Height)),GraphicsUnit.Pixel);
            g.Dispose();

            return splittedImages;
        }

        /// <summary>
        /// Draws the image at the top-left of a square whose side is the larger dimension, rotates
        /// about the square's centre, then copies the result into a height-by-width bitmap at an
        /// offset. Example: 200×100 rotated Right lands in the square's right half (x 100–200), and
        /// drawing the square at (-100, 0) moves that half to x 0–100. On failure an unrotated
        /// clone is returned.
        /// </summary>
        public static Bitmap RotateImage(Bitmap image, Direction direction)
        {
            // will always assume left to right
            if (image == null)
                return null;
            try
            {
                float angle = direction == Direction.Left ? -90 : 90;
                // Create Square , rotate it and extract the image
                int squreSide = image.Height > image.Width ? image.Height : image.Width;
                float center = squreSide / 2f;
                Bitmap squre = new Bitmap(squreSide, squreSide);
                Graphics g = Graphics.FromImage(squre);
                g.TranslateTransform(center, center); //set the rotation point as the center into the matrix
                g.RotateTransform(angle); //rotate
                g.TranslateTransform(-center, -center);
                g.DrawImageUnscaled(image, new Point(0, 0));
                g.Dispose();

                Bitmap bigger = new Bitmap(image.Height, image.Width);
                g = Graphics.FromImage(bigger);
                g.DrawImageUnscaled(squre, direction == Direction.Left ? new Point(0, image.Width - squreSide) : new Point(image.Height - squreSide, 0));
                g.Dispose();
                squre.Dispose();
                return bigger;
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                return ImageUtil.CloneBitmap(image);
            }
        }

        /// <summary>
        /// The rectangle starts at the origin, and its width and height are reduced by the integer
        /// part of the pen width. Example: a 100×80 page with width 4.7 gives a rectangle of 0, 0,
        /// 96, 76.
        /// </summary>
        public static void DrawFrame(Bitmap page, float width, Color color)
        {
            Graphics g = Graphics.FromImage(page);
            Pen pen = new Pen(color, width);
            float startX = 0;
            float startY = 0;
            float endX = page.Width -(int)width;
            float endY = page.Height - (int)width;
            g.DrawRectangle(pen, startX, startY, endX ,endY);
            pen.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// The file is read fully into memory so the bitmap does not hold the file open. On success
        /// the MemoryStream is left open, as GDI+ needs the source stream for the bitmap's
        /// lifetime. Failures are logged and return null.
        /// </summary>
        public static Bitmap SafeOpenBitmap(string FileName)
        {
            FileSupport.ResolveWorkingDir();
            if (!File.Exists(FileName))
                return null;
            Bitmap picture = null;
            MemoryStream pictureStream = null;
            try
            {
                pictureStream = new MemoryStream(File.ReadAllBytes(FileName));
                picture = (Bitmap)Image.FromStream(pictureStream);
            }
            catch (Exception ex)
            {
                if (pictureStream != null)
                    pictureStream.Close();
                string error = ex.Message;
                LogWriter.WriteLog("Aurigma_Error" , "On SafeOpen "+ FileName + ": \n" + error, 1);
                return null;
            }
            return picture;
        }

        /// <summary>
        /// Always returns null, so callers can write pic = CloseBitmap(pic) to dispose the bitmap
        /// and clear the reference in one step.
        /// </summary>
        public static Bitmap CloseBitmap(Bitmap pic)
        {
            if (pic == null)
                return null;
            try
            {
                pic.Dispose();
            }
            catch (Exception ex)
            {
                String error = ex.Message;
            }
            pic = null;
            return pic;
        }

        /// <summary>
        /// Copies the bitmap through a StreamUtil stream and decodes it again. Returns null for a
        /// null or empty stream or when decoding fails.
        /// </summary>
        public static Bitmap CloneBitmap(Bitmap pic)
        {
            if (pic == null)
                return null;
            MemoryStream stream = StreamUtil.CreateIndependentStream(pic);
            Bitmap cloneImage = null;
            if (stream != null)
                if (stream.Length > 0)
                {
                    try
                    {
                        stream.Position = 0;
                        cloneImage = (Bitmap)Bitmap.FromStream(stream);
                    }
                    catch (Exception ex)
                    {
                        string error = ex.Message;
                        return null;
                    }
                }
            return cloneImage;
        }

        public static Bitmap GetEmptyBitmap()
        {
            Bitmap dummy = new Bitmap(50, 50);
            return dummy;
        }

        public static bool SaveBitmap(Bitmap pic, string FileName)
        {
            return SaveBitmap(pic, FileName, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// The image is encoded to memory first, so an encoding failure returns false before
        /// StreamUtil.SaveStream touches the file. A null format falls back to PNG.
        /// </summary>
        public static bool SaveBitmap(Bitmap pic, string FileName , System.Drawing.Imaging.ImageFormat imageFormat)
        {
            if (pic == null)
                return false;
            MemoryStream mStream = null;
            try
            {
                mStream = new MemoryStream();
                pic.Save(mStream, imageFormat ?? System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return false;
            }
            return StreamUtil.SaveStream(mStream, FileName);
        }

        /// <summary>
        /// Reads the whole stream from the start and resets Position to 0 afterwards, so the
        /// caller's stream ends where it began.
        /// </summary>
        public static Bitmap CreateDataBitmap(MemoryStream data)
        {
            if (data == null)
                return null;
            byte[] buffer = new byte[data.Length];
            data.Position = 0;
            data.Read(buffer, 0, buffer.Length);
            data.Position = 0;
            return CreateDataBitmap(buffer);
        }

        /// <summary>
        /// One pixel per byte down a one-pixel-wide column: red holds the byte, green and blue are
        /// fixed at 10. Example: [7, 200] gives a 1×2 image with pixels (7,10,10) and (200,10,10).
        /// </summary>
        public static Bitmap CreateDataBitmap(byte[] buffer)
        {
            if (buffer == null)
                return null;
            if (buffer.Length == 0)
                return null;
            const int width = 1;
            Bitmap image = new Bitmap(width, buffer.Length);
            for (int i = 0; i < buffer.Length; i++)
            {
                image.SetPixel(0, i, Color.FromArgb((int)buffer[i], 10, 10));
            }
            return image;
        }
        /// <summary>
        /// Inverse of CreateDataBitmap: reads the red channel of column 0. The byte count equals
        /// the bitmap height.
        /// </summary>
        public static byte[] ReadDataBitmap(Bitmap dataBitmap)
        {
            if (dataBitmap == null)
                return null;
            byte[] retVal = new byte[dataBitmap.Height];
            for (int i = 0; i < retVal.Length; i++)
            {
                retVal[i] = dataBitmap.GetPixel(0, i).R;
            }
            return retVal;
        }
    }
}
