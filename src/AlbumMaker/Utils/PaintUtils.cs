/*
 * Provides the drawing and sizing helpers behind the album page editor. It fits images into
 * picture boxes and thumbnails, and converts between physical page size in centimetres, screen DPI
 * and zoom percent. It decides print-quality warnings for pictures, backgrounds and text by
 * comparing the pixels an image has with the pixels needed at the configured low and medium DPI,
 * and stores the result on each element's WarnForPrint. PaintDisplayedPage later only reads those
 * stored values while it paints, in order, the fold lines, margin rectangles, warning flags, lock
 * bitmaps and border over the displayed page. Pens, brushes, the cached DPI and one RichTextBox
 * are static and shared; the warning images, lock bitmaps and image attributes belong to an
 * instance and are prepared by the constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using AlbumMaker;
using AlbumMaker.Utils;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker.Utils
{
    /// <summary>
    /// Static members are shared by every instance and by the static helpers. The drawing methods
    /// that use warning images or lock bitmaps need an instance whose constructor has run.
    /// </summary>
    public class PaintUtils
    {
        #region fields

        public static int PANEL_PAGE_MARGIN = 30;

        public static int m_resizeHandlePixelSize = 8;
        /// <summary>
        /// Pen width for m_sSelectedPen and m_sFirstSelectedPen. Static initialisers run in textual
        /// order and these pens read the value once when the type is initialised, so changing this
        /// field at run time does not widen pens already created.
        /// </summary>
        public static int m_selectionBorderPixelWidht = 2;
        /// <summary>
        /// An alpha of 100 out of 255 makes the selection outline a semi-transparent grey, so the
        /// page content stays visible beneath it.
        /// </summary>
        public static Color m_sFrameBorderColor = Color.FromArgb(100, 144, 144, 144);

        /// <summary>
        /// Lower bounds applied through Math.Max in GetMarginRectangles. With 0, a negative
        /// computed margin is clamped to 0. A positive value means the margins are never all zero,
        /// so the early "no margin" returns there are never taken.
        /// </summary>
        public static int m_minMarginPixelX = 0;
        public static int m_minMarginPixelY = 0;

        public static Color m_sFirstFrameBorderColor = Color.FromArgb(100, 34, 79, 111);

        /// <summary>
        /// The transparent background colour means only the dashes of these hatch brushes paint;
        /// the pixels between them are left as they were.
        /// </summary>
        public static System.Drawing.Drawing2D.HatchBrush m_sMarginBrushHOnWhite =
            new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DashedHorizontal, 
            m_sFirstFrameBorderColor, Color.Transparent);

        public static System.Drawing.Drawing2D.HatchBrush m_sMarginBrushVOnWhite =
            new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DashedVertical, 
            m_sFirstFrameBorderColor, Color.Transparent);

        public static Pen m_sSelectedPen = new Pen(m_sFrameBorderColor, m_selectionBorderPixelWidht);
        public static Pen m_sFirstSelectedPen = new Pen(m_sFrameBorderColor, m_selectionBorderPixelWidht);

		/// <summary>
		/// A 3-pixel, semi-transparent grey pen for the spine and fold lines. Those lines start and
		/// end one pen width inside the control so the wide pen is not clipped at the top and
		/// bottom edges.
		/// </summary>
		public static Pen m_spreadPen = new Pen(Color.FromArgb(100, 100, 100, 100), 3);
		public static Pen m_grid_pen = new Pen(Color.LightGray, 1);

        /// <summary>
        /// -1 marks "not read yet". The first DpiX or DpiY read fills the value from the desktop
        /// window and keeps it, so a later change of screen DPI is not picked up while the program
        /// runs.
        /// </summary>
        private static float m_dpiX = -1;
        private static float m_dpiY = -1;

        /// <summary>
        /// Used only to turn RTF into plain text in GetRTFTextInstanceSimpleText. Because it is
        /// static, every call overwrites the content of this one control.
        /// </summary>
        private static System.Windows.Forms.RichTextBox m_richTextBox = new System.Windows.Forms.RichTextBox();
        #endregion

        public static float DpiX
        {
            get
            {
                if (m_dpiX < 0)
                {
                    // A Graphics built on the desktop window handle reports the screen's DPI. It
                    // is disposed straight away because only the number is kept.
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(TelbeLia.Utilities.Win32Api.GetDesktopWindow ());
                    m_dpiX = g.DpiX;
                    g.Dispose();
                }
                return m_dpiX;
            }
        }

        public static float DpiY
        {
            get
            {
                if (m_dpiY < 0)
                {
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(TelbeLia.Utilities.Win32Api.GetDesktopWindow());
                    m_dpiY = g.DpiY;
                    g.Dispose();
                }
                return m_dpiY;
            }
        }

        /// <summary>
        /// Reads an embedded resource into a bitmap drawn on white. It returns null when the
        /// resource is missing or when decoding throws, and the stream is disposed in every case.
        /// DrawLock tolerates the null by drawing nothing.
        /// </summary>
        private Bitmap LoadBitmapFromResources(string resourceName)
        {
            Bitmap ret = null;
            System.IO.Stream stream = null;
            try
            {
                if ((stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)) != null)
                {
                    Bitmap bmp = new Bitmap(stream);
                    // A GDI+ Bitmap built from a stream needs that stream for as long as it lives.
                    // Drawing into a new bitmap of the same size and pixel format gives an image
                    // that survives the stream being disposed in the finally block.
                    ret = new Bitmap(bmp.Width, bmp.Height, bmp.PixelFormat);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ret);
                    // Clearing to white turns any transparent pixels of the source into white. The
                    // white-to-transparent remap in m_imageAttributes then makes them transparent
                    // again when DrawLock draws the bitmap.
                    g.Clear(Color.White);
                    g.DrawImage(bmp, new Rectangle(0, 0, ret.Width, ret.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel);
                    bmp.Dispose();
                }
            }
            catch
            {
                ret = null;
            }
            finally
            {
                if (stream != null) stream.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// Flag images chosen by GetWarningImage. The constructor fills each from the runtime
        /// environment or, when that returns null, from a system icon, so after construction none
        /// of them is null.
        /// </summary>
        private System.Drawing.Image m_imageLowQualityWarningImage = null;
        private System.Drawing.Image m_imageMediumQualityWarningImage = null;
        private System.Drawing.Image m_textCutWarningImage = null;

        private Bitmap m_bmpLockPage = null;
        private Bitmap m_bmpLockBackground = null;
        /// <summary>
        /// An identity color matrix except for the alpha entry 0.3, so every pixel's alpha is
        /// scaled to 30%. For example, a fully opaque pixel (alpha 255) is drawn with an alpha of
        /// about 76, which lets the page show through the lock bitmaps.
        /// </summary>
        float[][] m_colorMatrixElements = {
                                  new float[] {1,  0,  0,  0, 0},
                                  new float[] {0,  1,  0,  0, 0},
                                  new float[] {0,  0,  1,  0, 0},
                                  new float[] {0,  0,  0,  .3f, 0},
                                  new float[] {0,  0,  0,  0, 1},
                              };

        /// <summary>
        /// Configured once by the constructor with the remap table and the color matrix. Only
        /// DrawLock uses it.
        /// </summary>
        private System.Drawing.Imaging.ImageAttributes m_imageAttributes = new System.Drawing.Imaging.ImageAttributes();

        public PaintUtils()
        {
            m_imageLowQualityWarningImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.MainEditArea.WarningFlagLow");
            if (m_imageLowQualityWarningImage == null)
                m_imageLowQualityWarningImage = Bitmap.FromHicon(SystemIcons.Hand.Handle);

            m_imageMediumQualityWarningImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.MainEditArea.WarningFlagMed");
            if (m_imageMediumQualityWarningImage == null)
                m_imageMediumQualityWarningImage = Bitmap.FromHicon(SystemIcons.Warning.Handle);

            m_textCutWarningImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.MainEditArea.WarningFlagText");
            if (m_textCutWarningImage == null)
                m_textCutWarningImage = Bitmap.FromHicon(SystemIcons.Warning.Handle);

            // Both the remap and the matrix are registered for ColorAdjustType.Bitmap, which is
            // the kind of image DrawLock passes. White is first mapped to transparent, and then
            // the remaining pixels are made 30% opaque.
            System.Drawing.Imaging.ColorMap whiteToTransparentMap = new System.Drawing.Imaging.ColorMap();

            whiteToTransparentMap.OldColor = Color.White;
            whiteToTransparentMap.NewColor = Color.Transparent;

            System.Drawing.Imaging.ColorMap[] colorMaps = { whiteToTransparentMap };

            m_imageAttributes.SetRemapTable(colorMaps, System.Drawing.Imaging.ColorAdjustType.Bitmap);

            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(m_colorMatrixElements);
            m_imageAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);

            // These run after m_imageAttributes is configured, but they do not depend on it.
            // Either field stays null when its resource is absent, and DrawLock then skips that
            // lock.
            m_bmpLockPage =  LoadBitmapFromResources("AlbumMaker.Resources.lockPage.bmp");
            m_bmpLockBackground = LoadBitmapFromResources("AlbumMaker.Resources.lockBackground.bmp");
        }

        /// <summary>
        /// GetThumbnailImage requires an abort delegate. This one always returns false, so no
        /// thumbnail request is cancelled through it.
        /// </summary>
        public bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Scales image into a thumbnail for pic according to the trim type. Pad fits the whole
        /// image inside the box. Any other type fills the box and lets one side overflow. The
        /// aspect ratio is kept in both cases.
        /// </summary>
        public void SetImageInFrame(System.Drawing.Image image, System.Windows.Forms.PictureBox pic, AutoTrimTypes type)
        {
            double height = image.Height, width = image.Width, windowWidth, windowHeight;

            windowWidth = width;
            windowHeight = height;

            // Example: a 400x200 image (ratio 0.5) and a 100x100 box (ratio 1). Since 0.5 < 1, Pad
            // gives 100x50 and the image fits with empty bands above and below.
            if (type == AutoTrimTypes.Pad)
            {
                if (height / width < (((double)pic.Height) / pic.Width))
                {
                    windowWidth = pic.Width;
                    windowHeight = height / width * windowWidth;
                }
                else
                {
                    windowHeight = pic.Height;
                    windowWidth = width / height * windowHeight;
                }
            }
            else
            {
                // Same example without Pad: the height is set to the box's 100 and the width
                // becomes 200, so the image covers the box and the overflow falls outside it.
                if (height / width < (((double)pic.Height) / pic.Width))
                {
                    windowHeight = pic.Height;
                    windowWidth = width / height * windowHeight;
                }
                else
                {
                    windowWidth = pic.Width;
                    windowHeight = height / width * windowWidth;
                }
            }

            System.Drawing.Image.GetThumbnailImageAbort dummyCallBack =
               new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

            // The (int) casts truncate, so a computed 49.9 becomes 49 pixels. The box receives a
            // new image each time this runs.
            System.Drawing.Image smallImage =
                image.GetThumbnailImage((int)windowWidth, (int)windowHeight, dummyCallBack, System.IntPtr.Zero);

            pic.Image = smallImage;
        }

        /// <summary>
        /// Loads an image file and returns through image a thumbnail that fits within width x
        /// height with the aspect ratio kept. If decoding fails, the stream is closed and the
        /// exception is rethrown. If the thumbnail fails, the message goes to the console and image
        /// is left as the caller passed it.
        /// </summary>
        public void GetPropImage(string imagePath, ref System.Drawing.Image image, int width, int height)
        {
            System.IO.FileStream fs = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.Drawing.Image bigImage;
            // This catch closes the stream before rethrowing, since the method has not yet reached
            // the fs.Close at its end.
            try { bigImage = System.Drawing.Image.FromStream(fs); }
            catch { fs.Close(); throw; }
            double bigHeight = bigImage.Height, bigWidth = bigImage.Width, windowWidth, windowHeight;

            windowWidth = bigWidth;
            windowHeight = bigHeight;
            try
            {

                // Comparing aspect ratios picks the limiting side. Example: a 3000x2000 image
                // (0.667) into 300x300 (1) is limited by width, so the result is 300x200.
                if (bigHeight / bigWidth < (((double)height) / width))
                {
                    windowWidth = width;
                    windowHeight = bigHeight / bigWidth * windowWidth;
                }
                else
                {
                    windowHeight = height;
                    windowWidth = bigWidth / bigHeight * windowHeight;
                }
                System.Drawing.Image.GetThumbnailImageAbort dummyCallBack =
                      new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

                image = bigImage.GetThumbnailImage((int)windowWidth, (int)windowHeight, dummyCallBack, System.IntPtr.Zero);
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }


            // The thumbnail is a separate image, so the decoded source and its stream can be
            // released once it exists.
            bigImage.Dispose();
            fs.Close();
        }

        /// <summary>
        /// Loads an embedded resource whose name is the prefix plus imagePath, and returns a
        /// thumbnail of exactly width x height. Unlike GetPropImage, the aspect ratio is not kept,
        /// so a 400x200 image asked for at 100x100 comes back 100x100 and stretched.
        /// </summary>
        public void GetResourcePropImage(string imagePath, ref System.Drawing.Image image, int width, int height)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourcePath = "AlbumMaker.Resources.";
            System.IO.Stream fs = assembly.GetManifestResourceStream(resourcePath + imagePath);
            System.Drawing.Image bigImage = System.Drawing.Image.FromStream(fs);
            double bigHeight = bigImage.Height, bigWidth = bigImage.Width, windowWidth, windowHeight;

            windowWidth = bigWidth;
            windowHeight = bigHeight;
            try
            {
                windowWidth = width;
                windowHeight = height;
                System.Drawing.Image.GetThumbnailImageAbort dummyCallBack =
                      new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

                image = bigImage.GetThumbnailImage((int)windowWidth, (int)windowHeight, dummyCallBack, System.IntPtr.Zero);
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }

            fs.Close();
        }

        /// <summary>
        /// Sets the box size, then centres the box in its parent's client area when it fits. When
        /// it does not fit, the box is aligned to the parent's DisplayRectangle origin, which
        /// follows the parent's scroll position. Example: parent width 801 and box width 400 give
        /// Left = (401/2.0 + 0.5) = 201.
        /// </summary>
        public void ResizePictureBox(int width, int height, System.Windows.Forms.PictureBox pictureBox)
        {
			pictureBox.Width = width;
			pictureBox.Height = height;

			if (pictureBox.Parent != null)
			{
				pictureBox.Left = pictureBox.Parent.ClientSize.Width >= pictureBox.Width ? (int)((pictureBox.Parent.ClientSize.Width - pictureBox.Width) / 2.0 + 0.5) : pictureBox.Parent.DisplayRectangle.Left;
				pictureBox.Top = pictureBox.Parent.ClientSize.Height >= pictureBox.Height ? (int)((pictureBox.Parent.ClientSize.Height - pictureBox.Height) / 2.0 + 0.5) : pictureBox.Parent.DisplayRectangle.Top;
			}
			else
			{
				pictureBox.Left = 0;
				pictureBox.Top = 0;
			}		
        }

		/// <summary>
		/// Turns a physical page size into display pixels, honouring commonData.Zoom as described
		/// at CalculatePictureBoxSize, and then sizes and positions the box with the integer
		/// overload.
		/// </summary>
		public void ResizePictureBox(double physicalWidth, double physicalHeight, System.Windows.Forms.PictureBox pictureBox, CommonData commonData)
		{
			int displayWidth = 0;
			int displayHeight = 0;

			CalculatePictureBoxSize(physicalWidth, physicalHeight, commonData.DisplayMaxW, commonData.DisplayMaxH, commonData, ref displayWidth, ref displayHeight);
			ResizePictureBox(displayWidth, displayHeight, pictureBox);
		}

		/// <summary>
		/// Per-axis zoom percent: the pixel size is turned into inches through the cached DPI and
		/// then into centimetres, divided by the physical size, times 100 and rounded. Example: 960
		/// px at 96 DPI is 10 inches, about 25.4 cm; for a 25.4 cm page this gives 100.
		/// </summary>
		public void CalculateZoom(double physicalWidth, double physicalHeight, int displayWidth, int displayHeight, ref int zoomX, ref int zoomY)
		{
			zoomX = (int)(MeasureUnit.InchToCm(displayWidth / DpiX) / physicalWidth * 100 + 0.5);
			zoomY = (int)(MeasureUnit.InchToCm(displayHeight / DpiY) / physicalHeight * 100 + 0.5);
		}

		/// <summary>
		/// Same computation as the overload above, but it returns the mean of the horizontal and
		/// vertical ratios as a single percentage.
		/// </summary>
		public int CalculateZoom(double physicalWidth, double physicalHeight, int displayWidth, int displayHeight)
		{
			double zoom = 0.5 * (MeasureUnit.InchToCm(displayWidth / DpiX) / physicalWidth + MeasureUnit.InchToCm(displayHeight / DpiY) / physicalHeight);
			return (int)(zoom * 100 + 0.5);
		}

		/// <summary>
		/// A zoom of zero or below means "fit into maxDisplayWidth x maxDisplayHeight". A positive
		/// zoom sizes the page from DPI and the zoom percent, and the max values are then ignored.
		/// </summary>
		public void CalculatePictureBoxSize(double physicalWidth, double physicalHeight, int maxDisplayWidth, int maxDisplayHeight, CommonData commonData, ref int displayWidth, ref int displayHeight)
		{
			if (commonData.Zoom <= 0)
			{
                CalculatePictureBoxSize(physicalWidth, physicalHeight, maxDisplayWidth, maxDisplayHeight, ref displayWidth, ref displayHeight);
            
			}
			else
			{
                CalculatePictureBoxSize(physicalWidth, physicalHeight, commonData.Zoom, ref displayWidth, ref displayHeight);
			}
		}

        /// <summary>
        /// Starts from the full maximum width and derives the height from the aspect ratio; if that
        /// is too tall, it caps the height and derives the width instead. Example: a 30x20 cm page
        /// into 600x300 has ratio 1.5, so the width 600 first gives height 400 &gt; 300, and the
        /// result becomes 450x300.
        /// </summary>
        private void CalculatePictureBoxSize(double physicalWidth, double physicalHeight, int maxDisplayWidth, int maxDisplayHeight, ref int displayWidth, ref int displayHeight)
        {
            double ratio = (physicalWidth / physicalHeight);
            displayWidth = maxDisplayWidth;
            displayHeight = (int)(displayWidth / ratio + 0.5);
            if (displayHeight > maxDisplayHeight)
            {
                displayHeight = maxDisplayHeight;
                displayWidth = (int)(displayHeight * ratio + 0.5);
            }   
        }

        /// <summary>
        /// Centimetres to inches, scaled by zoom/100 and by the screen DPI, then rounded. Example:
        /// 21 cm at 100% and 96 DPI is about 8.27 inches, or 793.7 pixels, which becomes 794. With
        /// zoom &lt;= 0 the ref outputs keep the values the caller passed.
        /// </summary>
        private void CalculatePictureBoxSize(double physicalWidth, double physicalHeight, int zoom, ref int displayWidth, ref int displayHeight)
        {
            if (zoom > 0)
            {
                displayWidth = (int)(MeasureUnit.CmToInch(physicalWidth) * (zoom / 100.0f) * DpiX + 0.5f);
                displayHeight = (int)(MeasureUnit.CmToInch(physicalHeight) * (zoom / 100.0f) * DpiY + 0.5f);
            }   
        }

        /// <summary>
        /// Shows image in pic, scaled down to fit within maxW x maxH when needed. When
        /// changePicBoxProps is true, the box is resized to the shown size. If the thumbnail
        /// throws, the message is printed and the box is still resized to the computed size.
        /// </summary>
        public void SetPropImage(System.Drawing.Image image, System.Windows.Forms.PictureBox pic, bool changePicBoxProps, 
            int maxW, int maxH)
        {
            double height = image.Height, width = image.Width, windowWidth, windowHeight;

            windowWidth = width;
            windowHeight = height;
            try
            {
                // Both sides must be strictly smaller than the limits to use the image as is. An
                // image exactly maxW wide therefore takes the thumbnail path and is re-rendered at
                // the same width.
                if (height < maxH && width < maxW)
                {
                    pic.Image = image;
                    if (changePicBoxProps)
                    {
                        pic.Width = (int)windowWidth;
                        pic.Height = (int)windowHeight;
                    }
                    return;
                }
                else
                {

                    // Fit keeping the aspect ratio. Example: 500x300 into 200x200 has ratio 0.6 <
                    // 1, so width 200 and height 120.
                    if (height / width < (((double)maxH) / maxW))
                    {
                        windowWidth = maxW;
                        windowHeight = height / width * windowWidth;
                    }
                    else
                    {
                        windowHeight = maxH;
                        windowWidth = width / height * windowHeight;
                    }
                    System.Drawing.Image.GetThumbnailImageAbort dummyCallBack =
                       new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

                    System.Drawing.Image smallImage =
                        image.GetThumbnailImage((int)windowWidth, (int)windowHeight, dummyCallBack, System.IntPtr.Zero);

                    pic.Image = smallImage;
                }
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }

            if (changePicBoxProps)
            {
                pic.Width = (int)windowWidth;
                pic.Height = (int)windowHeight;
            }
        }


        /// <summary>
        /// Always returns a new thumbnail scaled so that one side equals its limit, so a small
        /// image is enlarged as well. propImg is cleared first, so it is null when the thumbnail
        /// throws.
        /// </summary>
        public void GetPropImage(System.Drawing.Image image, ref System.Drawing.Image propImg,
            int maxW, int maxH)
        {
            double height = image.Height, width = image.Width, windowWidth, windowHeight;

            propImg = null;
            if (height / width < (((double)maxH) / maxW))
            {
                windowWidth = maxW;
                windowHeight = height / width * windowWidth;
            }
            else
            {
                windowHeight = maxH;
                windowWidth = width / height * windowHeight;
            }

            try
            {
                System.Drawing.Image.GetThumbnailImageAbort dummyCallBack =
                   new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
                propImg = image.GetThumbnailImage((int)windowWidth, (int)windowHeight, dummyCallBack, System.IntPtr.Zero);

            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Loads a file into an independent Bitmap copy so that the file stream and the decoded
        /// image can be disposed by the using blocks, and then displays it through SetPropImage.
        /// Any error is written to the console and pic is left unchanged.
        /// </summary>
        public void SetPropImagePathInPictureBox(string imagePath, System.Windows.Forms.PictureBox pic, bool changePicProps,
                                            int maxW, int maxH)
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (System.Drawing.Image fileImage = System.Drawing.Image.FromStream(fs))
                {
                    System.Drawing.Image image = new Bitmap(fileImage);

                    SetPropImage(image, pic, changePicProps, maxW, maxH);
                    // SetPropImage either keeps this copy as the box's image or shows a thumbnail
                    // of it. The copy is disposed only in the second case; in the first, the box
                    // holds it.
                    if (pic.Image != image) image.Dispose();
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Compares the pixels an image side has with the needed pixels at low and at medium DPI.
        /// Example with needs of 1200 (low) and 1800 (medium): 1000 gives Low, 1500 gives Medium,
        /// and 2000 gives None. This relies on the low requirement not exceeding the medium one.
        /// </summary>
        private PrintWarningTypes GetPrintWarningBySide(int real, int low, int medium)
        {
            PrintWarningTypes ret = PrintWarningTypes.None;
            if (real < low) ret = PrintWarningTypes.ImagePrintLowQuality;
            else if (real < medium) ret = PrintWarningTypes.ImagePrintMediumQuality;
            else ret = PrintWarningTypes.None;
            return ret;
        }

        /// <summary>
        /// The worse of the two sides wins, and Low outranks Medium. For example, a Medium width
        /// with a None height gives Medium.
        /// </summary>
        private PrintWarningTypes CheckPrintWarning(PrintWarningTypes warningByWidth, PrintWarningTypes warningByHeight)
        {
            PrintWarningTypes ret = PrintWarningTypes.None;
            if (warningByWidth == PrintWarningTypes.ImagePrintLowQuality ||
                warningByHeight == PrintWarningTypes.ImagePrintLowQuality) ret = PrintWarningTypes.ImagePrintLowQuality;
            else if (warningByWidth == PrintWarningTypes.ImagePrintMediumQuality ||
                warningByHeight == PrintWarningTypes.ImagePrintMediumQuality) ret = PrintWarningTypes.ImagePrintMediumQuality;
            else ret = PrintWarningTypes.None;
            return ret;
        }

        /// <summary>
        /// Sets the page background's warning. Non-picture backgrounds get None. A picture found by
        /// file name in the configured background folder, or in one of its immediate subfolders,
        /// also gets None and is not measured. Otherwise the file is resolved against the page
        /// folder and its pixel size is compared with what the page needs at the low and medium
        /// DPI.
        /// </summary>
        public void CheckIfShouldWarnForPrintForBG(TemplateFileSingle page, CommonData commonData, int pageIndex)
        {
            if (page.BgElement.Type != BgFileElement.BgType.Picture)
            {
                page.BgElement.WarnForPrint = PrintWarningTypes.None;
                return;
            }
            string bgPicPath = page.BgElement.BgPicture;
			string currentBgPicPath = Path.Combine(commonData.ConfigData.BackgroundFolder, Path.GetFileName(bgPicPath));
			bool fileExists = File.Exists(currentBgPicPath);
            string subFolder = null;

            if (fileExists)
            {
                page.BgElement.WarnForPrint = PrintWarningTypes.None;
            }
            else
            {
                // Only the first level of subfolders is searched, and the first folder holding a
                // file of that name ends the method.
                string[] subCats = Directory.GetDirectories(commonData.ConfigData.BackgroundFolder);
                for (int i = 0; i < subCats.Length; i++)
                {
                    subFolder = subCats[i];
					currentBgPicPath = Path.Combine(subFolder, Path.GetFileName(bgPicPath));
					fileExists = File.Exists(currentBgPicPath);
                    if (fileExists)
                    {
                        page.BgElement.WarnForPrint = PrintWarningTypes.None;
                        return;
                    }
                }

				string pageFolder = GeneralUtils.GetPageFolder(commonData, pageIndex);
                // Path.Combine returns bgPicPath unchanged when it is already a rooted path, so
                // both absolute paths and names relative to the page folder work here.
                string picName = Path.Combine(pageFolder, bgPicPath);
                
                int layerCount = 3;
                int width = 0, height = 0;
                TelbeLia.Utilities.ImageManipulation.GetImageFileDimensions(picName, ref layerCount, ref width, ref height);

                bool rotate = width < height;

                // A zero dimension means the size could not be read. The method then returns and
                // keeps whatever WarnForPrint the background already had.
                if ((width == 0) || (height == 0)) return;

                int neededW1 = width, neededH1 = height;
                int neededW2 = width, neededH2 = height;

                // The image's own size is passed in so that CalculateOptimalSizesForBG can derive
                // its aspect ratio. The same variables come back holding the needed pixel counts
                // at each DPI.
                CalculateOptimalSizesForBG(page, commonData.ConfigData.LowDPI, ref neededW1, ref neededH1);
                CalculateOptimalSizesForBG(page, commonData.ConfigData.MediumDPI, ref neededW2, ref neededH2);

                page.BgElement.WarnForPrint = CheckPrintWarning(
                    GetPrintWarningBySide(width, neededW1, neededW2),
                     GetPrintWarningBySide(height, neededH1, neededH2));
            }
        }

        /// <summary>
        /// Finds the picture's file entry by name and sets pic.WarnForPrint from the entry's pixel
        /// size. The warning is unchanged when the file name is empty, no entry matches, or the
        /// size cannot be calculated.
        /// </summary>
        private void CheckIfShouldWarnForPrint(TemplateFileSingle page, CommonData commonData,
            PicInstance pic)
        {
            AlbumPicFileData fileData = null;

            if (!string.IsNullOrEmpty(pic.FileName))
            {
                for (int i = 0; i < commonData.Files.Count; ++i)
                {
                    fileData = (AlbumPicFileData)commonData.Files[i];
                    // The loop does not stop at the first match. With duplicate names, later
                    // matches are evaluated in turn until one yields Low or Medium, so a warning
                    // sticks once found while a None can be replaced by a later match.
                    if (fileData.Name == pic.FileName)
                    {
                        if ((fileData.RealWidth == 0) || (fileData.RealHeight == 0))
                        {
                            // A zero real size means it has not been measured yet, and
                            // CalculateSize fills it. If that fails, the method leaves the warning
                            // as it was.
                            if (!fileData.CalculateSize())
                            {
                                return;
                            }
                        }
                        // The needed values are seeded with the real pixel size because
                        // CalculateOptimalSizesForPicInstance first reduces them to the cropped
                        // area and derives the image's aspect ratio from them.
                        int neededW1 = fileData.RealWidth, neededH1 = fileData.RealHeight;
                        int neededW2 = fileData.RealWidth, neededH2 = fileData.RealHeight;

                        CalculateOptimalSizesForPicInstance(page, fileData, pic, commonData.ConfigData.LowDPI, ref neededW1, ref neededH1);
                        CalculateOptimalSizesForPicInstance(page, fileData, pic, commonData.ConfigData.MediumDPI, ref neededW2, ref neededH2);

                        pic.WarnForPrint = CheckPrintWarning(
                            GetPrintWarningBySide(fileData.RealWidth, neededW1, neededW2),
                             GetPrintWarningBySide(fileData.RealHeight, neededH1, neededH2));
                        if (pic.WarnForPrint == PrintWarningTypes.ImagePrintLowQuality ||
                            pic.WarnForPrint == PrintWarningTypes.ImagePrintMediumQuality)
                        {
                            break;
                        }
                    }
                }   
            }
        }

        /// <summary>
        /// Converts an element's RTF into plain text through the shared RichTextBox. If the RTF
        /// cannot be parsed, the exception is swallowed and an empty string is returned.
        /// </summary>
        private static string GetRTFTextInstanceSimpleText(RTFTextInstance element)
        {
            string text = string.Empty;
            if (m_richTextBox != null){
                try{
                    m_richTextBox.Rtf = element.Text;
                    text = m_richTextBox.Text;
                }catch{
                    text = string.Empty;
                }
            }
            return text;
        }

        /// <summary>
        /// Returns true when the text may print as it is. Auto-font elements and elements with no
        /// visible text always pass. Otherwise the text passes when DllCheckRTFTextForPrint returns
        /// anything but 0 for the element's real width and height.
        /// </summary>
        private bool CheckWarnForPrint(RTFTextInstance textInstance) 
        {
            bool result = true;
			if (!textInstance.AutoFont) 
			{
                if (!string.IsNullOrEmpty(GetRTFTextInstanceSimpleText(textInstance))) 
				{
                    result = !(TemplateBulder.DllCheckRTFTextForPrint(textInstance.Text, textInstance.WidthReal, textInstance.HeightReal) == 0);
				}
            }
			return result;
        }

        private void CheckIfShouldWarnForPrint(RTFTextInstance textInstance)
        {
            // Casts 0 when the check passes and 1 when it fails, so the numeric values of
            // PrintWarningTypes decide which warning a failed text check shows.
            textInstance.WarnForPrint = (PrintWarningTypes)(CheckWarnForPrint(textInstance) ? 0 : 1);
        }

        /// <summary>
        /// Routes to the picture check or the text check by runtime type. Any other element type
        /// keeps its current warning.
        /// </summary>
        public void CheckIfShouldWarnForPrint(TemplateFileSingle page, CommonData commonData, 
            TmplFileElement element)
        {
            if (element is PicInstance) CheckIfShouldWarnForPrint(page, commonData,((PicInstance)element));
            else if (element is RTFTextInstance) CheckIfShouldWarnForPrint((RTFTextInstance)element);
      }

        /// <summary>
        /// Needed pixels for a background that covers the whole page. Example: a 20x10 cm page at
        /// 300 DPI needs 2362x1181. A 3000x2000 image (ratio 0.667, more than 0.5) fills the width
        /// and overflows the height, so it needs 2362 x int(0.667*2362) = 1574.
        /// </summary>
        public void CalculateOptimalSizesForBG(TemplateFileSingle page, long dpi,
            ref int realWidth, ref int realHeight)
        {
            double realRatio = (double)realHeight / (double)realWidth;
            double reqRatio = (double)page.SizeY / page.SizeX;
            int neededW = (int)(page.SizeX / 2.54 * dpi);
            int neededH = (int)(page.SizeY / 2.54 * dpi);

            // Ratios within 0.001 count as equal, so the plain page size in pixels is the need and
            // floating-point noise does not change it.
            if (Math.Abs(realRatio - reqRatio) > 0.001)
            {
                if (realRatio > reqRatio) neededH = (int)(realRatio * neededW);
                else if (realRatio < reqRatio) neededW = (int)(neededH / realRatio);
            }
            realWidth = neededW;
            realHeight = neededH;
        }

        /// <summary>
        /// Needed full-image pixels for a picture frame at the given DPI. The ratio is taken from
        /// the cropped area, and the trim mode decides whether that area must cover the frame (Cut)
        /// or fit inside it (Pad). The result is divided by the kept crop fraction so it can be
        /// compared with the uncropped file size.
        /// </summary>
        public void CalculateOptimalSizesForPicInstance(TemplateFileSingle page, AlbumPicFileData fileData,
            PicInstance pic, long dpi, ref int realWidth, ref int realHeight)
        {
            CalculateCroppedPixels(pic, ref realWidth, ref realHeight);

            double realRatio = (double)realHeight / (double)realWidth;
            double reqRatio = (double)pic.HeightReal / pic.WidthReal;
            int neededW = (int)(pic.WidthReal / 2.54 * dpi);
            int neededH = (int)(pic.HeightReal / 2.54 * dpi);

            AutoTrimTypes autoTrim;

            if (Math.Abs(realRatio - reqRatio) > 0.001)
            {
                autoTrim = pic.Trim;
                // Default defers to the page's trim setting. A mode that is neither Cut nor Pad
                // keeps the plain frame size as the need.
                if (autoTrim == AutoTrimTypes.Default) autoTrim = page.AutoTrim;
                if (autoTrim == AutoTrimTypes.Cut)
                {
                    if (realRatio > reqRatio) neededH = (int)(realRatio * neededW);
                    else if (realRatio < reqRatio) neededW = (int)(neededH / realRatio);
                }
                else if (autoTrim == AutoTrimTypes.Pad)
                {
                    // Pad fits the image inside the frame, so the padded axis needs fewer pixels.
                    // Example: a 1181x1181 frame and a tall image of ratio 2 give neededW = 1181/2
                    // = 590.
                    if (realRatio > reqRatio) neededW = (int)(neededH / realRatio);
                    else if (realRatio < reqRatio) neededH = (int)(realRatio * neededW);
                }
            }

            double crw = 0;
            double crh = 0;

            GetCroppingPercent(pic, ref crw, ref crh);
            // Turns a need in cropped-area pixels into whole-image pixels. Example: a need of 1181
            // with 50% of the width kept (crw 0.5) becomes 2362.
            if (crw > 0) neededW = (int)(neededW / crw);
            if (crh > 0) neededH = (int)(neededH / crh);

            realWidth = neededW;
            realHeight = neededH;
        }


        /// <summary>
        /// Scales pixel counts to the area left by the manual crop. Example: 4000 pixels with 10%
        /// cut on the left and 15% on the right keep 0.75, which gives 3000.
        /// </summary>
        public void CalculateCroppedPixels(PicInstance pic, 
            ref int pixelWidth, ref int pixelHeight)
        {
            double width = 0;
            double height = 0;

            GetCroppingPercent(pic, ref width, ref height);
            pixelWidth = (int) (pixelWidth * width);
            pixelHeight = (int) (pixelHeight * height);
        }
        
        /// <summary>
        /// Returns the kept fractions, from 0 to 1, of the first ManualCrop action; the crop
        /// parameters are read as percentages. Both stay at 1 (no crop) when no such action exists,
        /// and later ManualCrop actions are ignored.
        /// </summary>
        public void GetCroppingPercent(PicInstance pic, 
            ref double width, ref double height)
        {
            width = 1;
            height = 1;
            for (int i = 0; i < pic.Actions.Count; ++i)
            {
                string act = pic.Actions[i];
                if (ImageAction.GetActionType(act) == "ManualCrop")
                {
                    double l = 0;
                    double t = 0;
                    double r = 0;
                    double b = 0;
                    ImageAction.GetCropParams(act, ref l, ref t, ref r, ref b);
                    width = (100 - l - r)/100;
                    height = (100 - t - b)/100;
                    break;
                }
            }
        }





        // in pixels
        public void CalculateNeededPixels(TemplateFileSingle page, AlbumPicFileData fileData,
            PicInstance pic, ref int neededW, ref int neededH, long dpi)
        {
            // Frame size in pixels at dpi: centimetres / 2.54 * dpi. Example: a 10 cm frame at 300
            // DPI needs 1181. Cut keeps these values; Pad may shrink one of them.
            neededW = (int)(pic.WidthReal / 2.54 * dpi);
            neededH = (int)(pic.HeightReal / 2.54 * dpi);

            AutoTrimTypes autoTrim = pic.Trim;
            if (autoTrim == AutoTrimTypes.Default) autoTrim = page.AutoTrim;
            if (autoTrim == AutoTrimTypes.Cut) return;

            if (autoTrim == AutoTrimTypes.Pad)
            {
                // The required ratio here comes from pic.Height and pic.Width, while the sizes
                // above use WidthReal and HeightReal.
                double realRatio = (double)fileData.RealHeight / (double)fileData.RealWidth;
                double reqRatio = (double)pic.Height / (double)pic.Width;
                // Ratios within 0.001 count as equal, and the frame size is kept.
                if (Math.Abs(realRatio - reqRatio) < 0.001) return;
                if (realRatio > reqRatio)
                {
                    neededW = (int)(neededH / realRatio);
                }
                else if (realRatio < reqRatio)
                {
                    neededH = (int)(realRatio * neededW);
                }
            }
        }




        /// <summary>
        /// Hit test for the bottom-right corner region of a rectangle rotated by elemRotate degrees
        /// about its centre. The point is moved into the rectangle's own unrotated axes, and then
        /// it must lie within horizDist x vertDist of the bottom-right corner, with 2 pixels of
        /// slack below. Example at 0 degrees: rect (10,10,100,50) and point (105,55) give local
        /// (95,45), which is inside the 8x8 zone.
        /// </summary>
        private bool IsPointInRectangleBottomRightCorner(Rectangle rect, Point p, int elemRotate, int horizDist, int vertDist)
        {
            int x = p.X;
            int y = p.Y;

            double rotate = ((elemRotate % 360)*Math.PI)/180;

            // Half the diagonal: the distance from the centre to each corner.
            double distance = Math.Sqrt(rect.Width * rect.Width / 4.0 + rect.Height * rect.Height / 4.0);
            double angle = 0;

            if (distance != 0)
            {
                // acos(H/(2d)) is the angle between the vertical and the diagonal to a corner.
                // Subtracting the rotation and projecting back gives the offset (dx, dy) of the
                // rotated top-left corner from rect.Left and rect.Top; at 0 degrees dx and dy are
                // 0. NaN, or a zero-size rectangle, falls back to the bare rotation.
                if (double.IsNaN(angle = Math.Acos(rect.Height / (2.0 * distance)))) angle = -rotate;
                else angle -= rotate;
            }
            else
            {
                angle = -rotate;
            }

            int dx = (int)Math.Round(rect.Width / 2.0 - distance * Math.Sin(angle), 0);
            int dy = (int)Math.Round(rect.Height / 2.0 - distance * Math.Cos(angle), 0);

            x -= (rect.Left + dx);
            y -= (rect.Top + dy);

            // The point is rotated back through polar form. acos gives an angle of 0 to pi, and a
            // negative y mirrors it into pi to 2*pi so the full circle is covered. A point exactly
            // on the corner skips this step because it is already (0,0).
            if (x != 0 || y != 0)
            {
                distance = Math.Sqrt(x * x + y * y);
                if (!double.IsNaN(angle = Math.Acos(x / distance)))
                {
                    if (y < 0) angle = 2 * Math.PI - angle;
                    angle -= rotate;
                }
                else
                {
                    angle = -rotate;
                }

                x = (int)Math.Round(distance * Math.Cos(angle));
                y = (int)Math.Round(distance * Math.Sin(angle));
            }

            bool ret = false;
            ret = x >= (rect.Width - (horizDist)) && x <= rect.Width &&
                y >= (rect.Height - vertDist) && y <= rect.Height + 2;
            return ret;
        }

        /// <summary>
        /// Draws the flag for printWarningTypes at the position from GetWarningLocation, at the
        /// image's natural size. Types with no image, such as None, draw nothing.
        /// </summary>
        public void DrawWarning(Graphics graphics, Control control, 
            TmplFileElement element, PrintWarningTypes printWarningTypes, 
            CommonData commonData, MainForm form)
        {
            System.Drawing.Image image = null;
            if ((image = GetWarningImage(printWarningTypes)) != null)
                graphics.DrawImage(image, new Rectangle(
                    GetWarningLocation(graphics, element, image, commonData, form), image.Size));
        }

        public void DrawWarning(Graphics graphics, Control control, PicInstance element, CommonData commonData, MainForm form)
        {
            this.DrawWarning(graphics, control, element, element.WarnForPrint, commonData, form);
        }

        /// <summary>
        /// Places the warning icon in the element's bottom-right corner, turned with the element
        /// about its centre, and then clamps it inside the page picture box. Example at 0 degrees:
        /// element (100,100,200,100) and a 16x16 icon give centre (200,150) and offsets (92,42), so
        /// the icon is placed at (284,184) and ends exactly at the corner (300,200).
        /// </summary>
        public Point GetWarningLocation(Graphics graphics, TmplFileElement element,
            System.Drawing.Image warnImage, CommonData commonData, MainForm form)
        {
            double x2 = element.Left + element.Width / 2.0;
            double y2 = element.Top + element.Height / 2.0;

            double distX = (element.Width - warnImage.Width) / 2.0;
            double distY = (element.Height - warnImage.Height) / 2.0;

            // The negated rotation converted to radians. C# % keeps the sign of the dividend, so
            // -450 % 360 is -90; the sine and cosine below give the same results either way.
            double angle = Math.PI * (-element.Rotate % 360) / 180;

            int x = (int)(x2 + distX * Math.Cos(angle) + distY * Math.Sin(angle) - warnImage.Width / 2.0 + 0.5);
            int y = (int)(y2 - distX * Math.Sin(angle) + distY * Math.Cos(angle) - warnImage.Height / 2.0 + 0.5);

            // Clamping keeps the icon fully on the displayed page even when the element extends
            // past an edge.
            if (x < 0) x = 0;
            else if (x > form.picDisplayedPage1.ClientRectangle.Width - warnImage.Width)
                x = form.picDisplayedPage1.ClientRectangle.Width - warnImage.Width;
            if (y < 0) y = 0;
            else if (y > form.picDisplayedPage1.ClientRectangle.Height - warnImage.Height) 
                y = form.picDisplayedPage1.ClientRectangle.Height - warnImage.Height;

            return new Point(x, y);
        }

        /// <summary>
        /// The same rectangle DrawWarning draws into, built from the same location and the icon's
        /// size.
        /// </summary>
        public Rectangle GetWarningRectangle(Graphics graphics, TmplFileElement element,
            System.Drawing.Image warnImage, CommonData commonData, MainForm form)
        {
            return new Rectangle(GetWarningLocation(graphics, element, warnImage, commonData, form), warnImage.Size);
        }

        /// <summary>
        /// Maps each warning type to its flag image; any other value returns null, which the
        /// drawing methods treat as "draw nothing".
        /// </summary>
        public System.Drawing.Image GetWarningImage(PrintWarningTypes warnForPrint) 
        {
            System.Drawing.Image image = null;

            if (warnForPrint == PrintWarningTypes.ImagePrintLowQuality) image = m_imageLowQualityWarningImage;
            else if (warnForPrint == PrintWarningTypes.ImagePrintMediumQuality) image = m_imageMediumQualityWarningImage;
            else if (warnForPrint == PrintWarningTypes.TextPrintCut) image = m_textCutWarningImage;
            else image = null;
            return image;
        }

        /// <summary>
        /// The background flag always sits 6 pixels in from the bottom-right corner of the page
        /// picture box.
        /// </summary>
        public Point GetBgWarningLocation(Graphics graphics, 
            TemplateFileSingle page,
            System.Drawing.Image warnImage, 
            CommonData commonData, MainForm form)
        {
            return new Point(
                form.picDisplayedPage1.ClientRectangle.Width - warnImage.Width - 6,
                form.picDisplayedPage1.ClientRectangle.Height - warnImage.Height - 6);
        }

        public Rectangle GetBgWarningRectangle(Graphics graphics,
            TemplateFileSingle page,
            System.Drawing.Image warnImage,
            CommonData commonData, MainForm form)
        {
            return new Rectangle(GetBgWarningLocation(graphics, page, warnImage, commonData, form), warnImage.Size);
        }

        public void DrawBGWarning(Graphics graphics, Control control,
            TemplateFileSingle page,
            CommonData commonData, MainForm form)
        {
            System.Drawing.Image image = null;
            if ((image = GetWarningImage(page.BgElement.WarnForPrint)) != null) graphics.DrawImage(image, 
                new Rectangle(
                    GetBgWarningLocation(graphics, page, image, commonData, form), image.Size));
        }

		/// <summary>
		/// Builds the rectangles that mark the safe area inside the folds. Fold widths are scaled
		/// to pixels by control size over album size, or over printed cover size for covers.
		/// Depending on page type and binding, the result holds 0, 1 or 2 rectangles.
		/// </summary>
		private Rectangle[] GetMarginRectangles(AlbumTypeData albumTypeData, AlbumPageType albumPageType, int pageIndex, Control control)
		{
			ArrayList rectArray = new ArrayList();

			// Example: InnerFoldingLeft 0.5 on an album 30 wide shown 600 pixels wide gives
			// 0.5*600/30 = 10 pixels.
			int marginRectangleMarginPixleX = Math.Max(m_minMarginPixelX, (int)(albumTypeData.InnerFoldingLeft * control.Width / albumTypeData.Width + 0.5));
			int marginRectangleMarginPixleY = Math.Max(m_minMarginPixelY, (int)(albumTypeData.InnerFoldingTop * control.Height / albumTypeData.Height + 0.5));

			int marginRectangleEndMarginPixleX = Math.Max(m_minMarginPixelX, (int)(albumTypeData.InnerFoldingRight * control.Width / albumTypeData.Width + 0.5));
			int marginRectangleEndMarginPixleY = Math.Max(m_minMarginPixelY, (int)(albumTypeData.InnerFoldingBottom * control.Height / albumTypeData.Height + 0.5));


			// With no inner margins, saddle-stitch albums and the inner page types return an empty
			// array. A SpreadCover of any other product continues to the cover margin check below.
			if (marginRectangleMarginPixleX == 0 && marginRectangleEndMarginPixleX == 0 && marginRectangleMarginPixleY == 0 && marginRectangleEndMarginPixleY == 0 && 
				(albumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch || (
				albumPageType == AlbumPageType.FirstPageBack ||
				albumPageType == AlbumPageType.LastPageBack ||
				albumPageType == AlbumPageType.SpreadFirst ||
				albumPageType == AlbumPageType.SpreadLast ||
				albumPageType == AlbumPageType.SingleFirst ||
				albumPageType == AlbumPageType.Middle)
				))
			{
				return (Rectangle[])rectArray.ToArray(typeof(Rectangle));
			}

			int coverMarginPixleX = 0;
			int coverMarginPixleY = 0;
			int coverEndMarginPixleX = 0;
			int coverEndMarginPixleY = 0;

			if (albumPageType == AlbumPageType.SpreadCover)
			{
				if (albumTypeData.AlbumProductType != AlbumProductTypes.SaddleStitch)
				{
					// Rounding to 4 decimals treats a near-zero printed cover size as zero, which
					// avoids dividing by it. The cover margins then stay 0 and the cover returns
					// empty.
					if (Math.Round(albumTypeData.PrintedCoverSizeX, 4) > 0 && Math.Round(albumTypeData.PrintedCoverSizeY, 4) > 0)
					{
						coverMarginPixleX = Math.Max(m_minMarginPixelX, (int)(albumTypeData.CoverFoldingLeft * control.Width / albumTypeData.PrintedCoverSizeX + 0.5));
						coverMarginPixleY = Math.Max(m_minMarginPixelY, (int)(albumTypeData.CoverFoldingTop * control.Height / albumTypeData.PrintedCoverSizeY + 0.5));

						coverEndMarginPixleX = Math.Max(m_minMarginPixelX, (int)(albumTypeData.CoverFoldingRight * control.Width / albumTypeData.PrintedCoverSizeX + 0.5));
						coverEndMarginPixleY = Math.Max(m_minMarginPixelY, (int)(albumTypeData.CoverFoldingBottom * control.Height / albumTypeData.PrintedCoverSizeY + 0.5));
					}

					if (coverMarginPixleX == 0 && coverEndMarginPixleX == 0 && coverMarginPixleY == 0 && coverEndMarginPixleY == 0)
					{
						return (Rectangle[])rectArray.ToArray(typeof(Rectangle));
					}
				}
			}

			int startX;
			int startY;
			int width;
			int height;

			switch (albumPageType)
			{
				case AlbumPageType.Middle:
				case AlbumPageType.SingleFirst:
				case AlbumPageType.FirstPageBack:
				case AlbumPageType.LastPageBack:
					// Single-page binding draws one rectangle and mirrors it on facing pages by
					// parity. EditableInsideCover shifts the parity by one. Example for
					// left-to-right with offset 0: pageIndex 2 starts at the left fold margin, and
					// pageIndex 3 starts at the end margin.
					if (albumTypeData.BindingMethod == BindingMethodTypes.SinglePage) {
						startX = 0;
						int marginOffset = albumTypeData.EditableInsideCover ? 1 : 0;
						if (albumTypeData.RightToLeft) {
							startX = pageIndex % 2 == marginOffset ? marginRectangleEndMarginPixleX : marginRectangleMarginPixleX;
						} else {
							startX = pageIndex % 2 == marginOffset ? marginRectangleMarginPixleX : marginRectangleEndMarginPixleX;
						}
						startY = marginRectangleMarginPixleY;
						width = control.Width - marginRectangleMarginPixleX - marginRectangleEndMarginPixleX;
						height = control.Height - marginRectangleMarginPixleY - marginRectangleEndMarginPixleY;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
					} else if (albumTypeData.BindingMethod == BindingMethodTypes.Spread) {
						startY = marginRectangleMarginPixleY;
                        width = control.Width / 2 - marginRectangleMarginPixleX - marginRectangleEndMarginPixleX;
                        height = control.Height - marginRectangleMarginPixleY - marginRectangleEndMarginPixleY;
                        startX = control.Width / 2 + marginRectangleMarginPixleX;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
                        startX = marginRectangleEndMarginPixleX;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
                    }
					break;
				case AlbumPageType.SpreadCover:
                    // Wrap and multi-part covers get one rectangle over the whole cover. Spiral
                    // covers get two halves, mirrored for right-to-left. Saddle-stitch covers use
                    // the inner page margins and not the cover margins.
                    if (albumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover)
                    {
                        startX = coverMarginPixleX; 
                        startY = coverMarginPixleY;
                        width = control.Width - coverMarginPixleX - coverEndMarginPixleX;
                        height = control.Height - coverMarginPixleY - coverEndMarginPixleY;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
                    }
                    else if (albumTypeData.EditableCoverType == EditableCoverTypes.SpiralCover)
					{
						startY = coverMarginPixleY;
						width = control.Width / 2 - coverMarginPixleX - coverEndMarginPixleX;
						height = control.Height - coverMarginPixleY - coverEndMarginPixleY;
						if (!albumTypeData.RightToLeft) {
                            startX = control.Width / 2 + coverMarginPixleX;
                            rectArray.Add(new Rectangle(startX, startY, width, height));
                            startX = coverEndMarginPixleX; 
                            rectArray.Add(new Rectangle(startX, startY, width, height));
                        } else {
                            startX = control.Width / 2 + coverEndMarginPixleX;
                            rectArray.Add(new Rectangle(startX, startY, width, height));
                            startX = coverMarginPixleX; 
                            rectArray.Add(new Rectangle(startX, startY, width, height));
                        }
                    }
                    else if (albumTypeData.EditableCoverType == EditableCoverTypes.SaddleStitchCover)
					{
                        startY = marginRectangleMarginPixleY;
						width = control.Width / 2 - marginRectangleMarginPixleX - marginRectangleEndMarginPixleX;
						height = control.Height - marginRectangleMarginPixleY - marginRectangleEndMarginPixleY;
						startX = control.Width / 2 + marginRectangleMarginPixleX;
						rectArray.Add(new Rectangle(startX, startY, width, height));
                        startX = marginRectangleEndMarginPixleX;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
                    }
                    else if (albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                    {
                        startX = coverMarginPixleX;
                        startY = coverMarginPixleY;
                        width = control.Width - coverMarginPixleX - coverEndMarginPixleX;
                        height = control.Height - coverMarginPixleY - coverEndMarginPixleY;
                        rectArray.Add(new Rectangle(startX, startY, width, height));
                    }

					break;
				// Only one half of the spread gets a rectangle. Under Spread binding,
				// left-to-right puts SpreadFirst on the right half and SpreadLast on the left, and
				// right-to-left swaps them. Under any other binding method, startX and width stay
				// 0.
				case AlbumPageType.SpreadFirst:
				case AlbumPageType.SpreadLast:
					startX = 0;
					width = 0;
					if (albumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
					{
						if (albumTypeData.RightToLeft)
							startX = marginRectangleEndMarginPixleX;
						else
							startX = marginRectangleMarginPixleX;
						width = control.Width / 2 - marginRectangleMarginPixleX - marginRectangleEndMarginPixleX;


					}
					else if (albumTypeData.BindingMethod == BindingMethodTypes.Spread)
					{
						if (albumTypeData.RightToLeft)
							startX = albumPageType == AlbumPageType.SpreadFirst ? marginRectangleEndMarginPixleX : control.Width / 2 + marginRectangleMarginPixleX;
						else startX = albumPageType == AlbumPageType.SpreadFirst ? control.Width / 2 + marginRectangleMarginPixleX : marginRectangleEndMarginPixleX;
						width = control.Width / 2 - marginRectangleMarginPixleX - marginRectangleEndMarginPixleX;
					}
					startY = marginRectangleMarginPixleY;
					height = control.Height - marginRectangleMarginPixleY - marginRectangleEndMarginPixleY;
					rectArray.Add(new Rectangle(startX, startY, width, height));
					break;

				// Page types not listed above get no rectangles.
				default:
					break;
			}

			return (Rectangle[])rectArray.ToArray(typeof(Rectangle));
		}

		/// <summary>
		/// Draws each margin rectangle as a dotted outline and writes a label string in its bottom
		/// corner: the right corner for left-to-right and the left corner for right-to-left. The
		/// brush, font and format exist only for this call and are disposed at its end.
		/// </summary>
		public void DrawMarginPaths(Graphics graphics, AlbumTypeData albumTypeData, AlbumPageType albumPageType, int pageIndex, Control control)
		{
			string inMargin = ApplicationTexts.Global.Text(10441);
			Color foregroundColor = Color.DarkBlue;
			Brush marginBrush = new SolidBrush(foregroundColor);
			Font inMarginFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			StringFormat sf = new StringFormat();
			sf.Alignment = albumTypeData.RightToLeft ? StringAlignment.Near : StringAlignment.Far;
			sf.LineAlignment = StringAlignment.Far;

			Rectangle[] rectArray = GetMarginRectangles(albumTypeData, albumPageType, pageIndex, control);

			for (int i = 0; i < rectArray.Length; i++)
			{
				// The NOTXOR raster operation keeps the dotted outline visible on any background.
				// With GDI, a pen width of 0 draws one pixel wide.
				GDI32.DrawRectangle(graphics, GDI32.PenStyles.PS_DOT, 0, foregroundColor, GDI32.DrawingMode.R2_NOTXORPEN, rectArray[i]);
				graphics.DrawString(inMargin, inMarginFont, marginBrush, rectArray[i], sf);
			}

			marginBrush.Dispose();
			inMarginFont.Dispose();
			sf.Dispose();
		}

		/// <summary>
		/// Draws the cover's fold or spine lines. A wrap cover with page thickness or a minimum
		/// spine width gets two lines bounding the spine, any other wrap cover gets a centre line,
		/// a multi-part cover gets four fold lines, and every other cover type gets a centre line.
		/// </summary>
		public void DrawAlbumCoverSpredLines(Graphics graphics, AlbumTypeData albumTypeData, double phisicalWidth, double phisicalHeight, Control control)
		{
			if (albumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover)
			{

				if (albumTypeData.PrintData.PageThickness >= 0.001 || albumTypeData.PrintData.MinSplineWidth >= 0.001)
				{
					double scale = control.Width / phisicalWidth;
					int displayedWidthPerPageHolder = (int)(scale * (albumTypeData.PrintedCoverSizeX) / 2 + 0.5);
					graphics.DrawLine(m_spreadPen, displayedWidthPerPageHolder, (int)m_spreadPen.Width, displayedWidthPerPageHolder, (int)(control.Height - m_spreadPen.Width));
					graphics.DrawLine(m_spreadPen, control.Width - displayedWidthPerPageHolder, (int)m_spreadPen.Width, control.Width - displayedWidthPerPageHolder, (int)(control.Height - m_spreadPen.Width));
				}
				else
				{
					graphics.DrawLine(m_spreadPen, control.Width / 2, (int)m_spreadPen.Width, control.Width / 2, (int)(control.Height - m_spreadPen.Width));
				}

			}
			else if (albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
            {
                // From each side, the first line is at the folding space and the second is one
                // cover panel further in. Example at scale 16 with a folding space of 1 and a
                // panel of 20: lines at 16 and 336, and at Width-336 and Width-16.
                double scale = control.Width / phisicalWidth;
                int displayedWidthFoldingSpace = (int)(scale * (albumTypeData.CoverMarks.FoldingSpace) + 0.5);
                int displayedWidthPerPageHolder = (int)(scale * (albumTypeData.CoverMarks.CoverPhisicalWidth) + 0.5);
                graphics.DrawLine(m_spreadPen, displayedWidthFoldingSpace, (int)m_spreadPen.Width, 
                    displayedWidthFoldingSpace, (int)(control.Height - m_spreadPen.Width));
                graphics.DrawLine(m_spreadPen, displayedWidthFoldingSpace + displayedWidthPerPageHolder, (int)m_spreadPen.Width, 
                    displayedWidthFoldingSpace + displayedWidthPerPageHolder, (int)(control.Height - m_spreadPen.Width));
                graphics.DrawLine(m_spreadPen, control.Width - displayedWidthFoldingSpace - displayedWidthPerPageHolder, 
                    (int)m_spreadPen.Width, 
                    control.Width - displayedWidthFoldingSpace - displayedWidthPerPageHolder, (int)(control.Height - m_spreadPen.Width));
                graphics.DrawLine(m_spreadPen, control.Width - displayedWidthFoldingSpace, (int)m_spreadPen.Width, 
                    control.Width - displayedWidthFoldingSpace, (int)(control.Height - m_spreadPen.Width));
            }
            else
            {
                graphics.DrawLine(m_spreadPen, control.Width / 2, (int)m_spreadPen.Width, control.Width / 2, (int)(control.Height - m_spreadPen.Width));
            }
		}

		/// <summary>
		/// Only spread binding shows a centre line; single-page albums get no line.
		/// </summary>
		public void DrawAlbumPageSpredLines(Graphics graphics, AlbumTypeData albumTypeData, double phisicalWidth, double phisicalHeight, Control control)
		{
			if (albumTypeData.BindingMethod == BindingMethodTypes.Spread) {
				graphics.DrawLine(m_spreadPen, control.Width / 2, (int)m_spreadPen.Width, control.Width / 2, (int)(control.Height - m_spreadPen.Width));
			}
		}
		
		/// <summary>
		/// Paints the editing overlays of the first displayed page. Nothing is drawn without a
		/// valid page index and template, or for covers of external-cover albums. The order is:
		/// fold lines, margins, element warnings, background warnings, locks and border, so later
		/// items draw over earlier ones.
		/// </summary>
		public void PaintDisplayedPage(CommonData commonData, MainForm form, Graphics graphics)
        {
            if (commonData.Page1 < 0)
            {
                return;
            }

            if (commonData.PageTemplate1 == null)
            {
                return;
            }

            if (commonData.DisplayType == DisplayTypes.Album)
            {
                if (GeneralUtils.IsAlbumCover(((AlbumOrderData.AlbumPage)commonData.AlbumOrderData.Pages[commonData.Page1]).PageType))
                {
                    if (GeneralUtils.IsExternalCoverAlbum(commonData.AlbumData))
                    {
                        return;
                    }
                    DrawAlbumCoverSpredLines(graphics, commonData.AlbumData.AlbumTypeData, commonData.PageTemplate1.SizeX, commonData.PageTemplate1.SizeY, form.picDisplayedPage1);
                    
                    if (commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Multiple)
                    {
                        if (commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                        {
                            // Multi-part cover backgrounds outline each item 2 pixels inside its
                            // bounds. Items 4 pixels or smaller are skipped so the inset rectangle
                            // keeps a positive size.
                            TelbeLia.Files.BgFileElement.MultipleBgItem[] items = commonData.PageTemplate1.BgElement.GetBgItems();
                            for (int i = 0; i < items.Length; i++)
                            {
                                Rectangle rect = commonData.MainForm.m_mouseUtils.GetBgItemRectangle(items, i, false);
                                if (rect.Width > 4 && rect.Height > 4)
                                {
                                    GDI32.DrawRectangle(graphics, GDI32.PenStyles.PS_SOLID, 0, Color.DarkBlue, GDI32.DrawingMode.R2_NOTXORPEN,
                                        new Rectangle(rect.Left + 2, rect.Top + 2, rect.Width - 4, rect.Height - 4));
                                }
                            }
                        }
                    }
                }
                else
                {
                    DrawAlbumPageSpredLines(graphics, commonData.AlbumData.AlbumTypeData, commonData.PageTemplate1.SizeX, commonData.PageTemplate1.SizeY, form.picDisplayedPage1);
                }

                DrawMarginPaths(graphics, commonData.AlbumData.AlbumTypeData, GeneralUtils.GetAlbumPageType(commonData, commonData.Page1), GeneralUtils.GetAlbumPageIndex(commonData), form.picDisplayedPage1);

                // Warnings are only read here. They must already have been set by the
                // CheckIfShouldWarnForPrint methods, and elements other than pictures and RTF text
                // draw no flag.
                foreach (TmplFileElement o in commonData.PageTemplate1.Elements)
                {
                    PrintWarningTypes warnForPrint = PrintWarningTypes.None;
                    if (o is PicInstance) 
                        warnForPrint = ((PicInstance)o).WarnForPrint;
                    else if (o is RTFTextInstance) 
                        warnForPrint = ((RTFTextInstance)o).WarnForPrint;
                    else warnForPrint = PrintWarningTypes.None;

                    DrawWarning(graphics, form.picDisplayedPage1, o, warnForPrint, commonData, form);
                }

                if (commonData.PageTemplate1.BgElement.Type != BgFileElement.BgType.Multiple)
                {
                    commonData.PaintUtils.DrawBGWarning(graphics, form.picDisplayedPage1, commonData.PageTemplate1, commonData, form);
                }
                else
                {
                    // Lays the background items out left to right by RelativeWidth and writes the
                    // bounds into each item's Template, which the lock drawing below relies on.
                    // Example at 600 pixels with 0.25, 0.5 and 0.25: the widths are 150, 300 and
                    // 150 at lefts 0, 150 and 450. Each width is rounded separately, so the total
                    // can differ from the box width by a pixel.
                    TelbeLia.Files.BgFileElement.MultipleBgItem[] bgItems = commonData.PageTemplate1.BgElement.GetBgItems();
                    int totalWidth = 0;
                    int currentWidth = 0;

                    if (bgItems != null)
                        for (int i = 0; i < bgItems.Length; i++)
                        {
                            currentWidth = (int)(form.picDisplayedPage1.ClientRectangle.Width * bgItems[i].RelativeWidth + 0.5);

                            if (bgItems[i].Template != null)
                            {
                                bgItems[i].Template.Top = 0;
                                bgItems[i].Template.Left = totalWidth;

                                bgItems[i].Template.Width = currentWidth;
                                bgItems[i].Template.Height = form.picDisplayedPage1.ClientRectangle.Height;

                                if (bgItems[i].Template is PicInstance)
                                {
                                    DrawWarning(graphics, form.picDisplayedPage1, (PicInstance)bgItems[i].Template, commonData, form);
                                }
                            }
                            totalWidth += currentWidth;
                        }
                }

                // A read-only or fixed-size page gets one page lock in its top corner. Otherwise,
                // each locked picture item of a multiple background gets a background lock at the
                // bounds assigned above.
                if (commonData.PageTemplate1.EditType == EditTypes.ReadOnly ||
                    commonData.PageTemplate1.EditType == EditTypes.FixedSize)
                {
                    DrawLock(commonData, form, graphics, m_bmpLockPage, new Rectangle(0, 0,
                        form.picDisplayedPage1.Width, form.picDisplayedPage1.Height));
                }
                else
                {
                    if (commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Multiple)
                    {
                        TelbeLia.Files.BgFileElement.MultipleBgItem[] bgItems = commonData.PageTemplate1.BgElement.GetBgItems();
                        for (int i = 0; i < bgItems.Length; i++)
                        {
                            if (bgItems[i].Template != null ? bgItems[i].Template is PicInstance : false)
                            {
                                if (bgItems[i].Template.EditType == EditTypes.ReadOnly ||
                                    bgItems[i].Template.EditType == EditTypes.FixedSize)
                                {
                                    DrawLock(commonData, form, graphics, m_bmpLockBackground, new Rectangle(
                                        bgItems[i].Template.Left, bgItems[i].Template.Top,
                                        bgItems[i].Template.Width, bgItems[i].Template.Height));
                                }
                            }
                        }
                    }
                }

                // The border is drawn last so it stays on top of all other overlays.
                DrawDisplayedPageBorders(graphics, form);
            }
            else if (commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                AlbumPageType pageType = GeneralUtils.GetTemplateSetPageType(commonData.TemplateSetData.FileTemplateSet.TemplateSet,
                    commonData.Page1);

                DrawDisplayedPageBorders(graphics, form);
            }
        }

        /// <summary>
        /// Outlines the full page picture box with m_sSelectedPen.
        /// </summary>
        public void DrawDisplayedPageBorders(Graphics graphics, MainForm form)
        {
            Point pt = form.picDisplayedPage1.PointToClient(Control.MousePosition);

            Rectangle rect=new Rectangle();

              rect.Width = form.picDisplayedPage1.Width;
              rect.Height = form.picDisplayedPage1.Height;


              graphics.DrawRectangle(m_sSelectedPen, 0, 0, form.picDisplayedPage1.Width, form.picDisplayedPage1.Height);
		}

        /// <summary>
        /// Draws the lock bitmap at its natural size in the top-left corner of rectDest, or the
        /// top-right for right-to-left albums. The image attributes make its white transparent and
        /// the rest 30% opaque. A null bitmap draws nothing.
        /// </summary>
        public void DrawLock(CommonData commonData, MainForm form, Graphics g, Bitmap bmpLock, 
            Rectangle rectDest)
        {
            if (bmpLock != null)
            {
                g.DrawImage(
                bmpLock,
                new Rectangle(
                new Point(commonData.AlbumData.AlbumTypeData.RightToLeft ? rectDest.Right - bmpLock.Width : rectDest.Left,
                    rectDest.Top),
                bmpLock.Size),
                0, 0, bmpLock.Width, bmpLock.Height, GraphicsUnit.Pixel, m_imageAttributes);
            }
        }

        /// <summary>
        /// Draws grid lines every GridSize pixels when the form's grid view is on. GridSize must be
        /// positive, since it divides the box size. Example: a 605-pixel-wide box with GridSize 50
        /// gets 12 vertical lines, at 50 through 600.
        /// </summary>
        public void DrawGrid(CommonData commonData, MainForm form, Graphics graphics)
        {
            if (!form.m_viewGrid) return;

            int gridSize = commonData.LocalConfig.GridSize;

            int right = form.picDisplayedPage1.Width / gridSize;

            for (int i = 1; i <= right; i++)
            {
                int x = i*gridSize;
                Point pt1 = new Point(x, (int)m_grid_pen.Width);
                // Vertical lines stop two pen widths above the bottom, and horizontal lines start
                // one pen width from the left, so the grid stays inside the page border.
                Point pt2 = new Point(x, (int)(form.picDisplayedPage1.Height - (m_grid_pen.Width * 2)));

                graphics.DrawLine(m_grid_pen, pt1, pt2);
            }

            int bottom = form.picDisplayedPage1.Height / gridSize;

            for (int i = 1; i <= bottom; i++)
            {
                int y = i*gridSize;
                Point pt1 = new Point((int)m_grid_pen.Width, y);
                Point pt2 = new Point(form.picDisplayedPage1.Width, y);

                graphics.DrawLine(m_grid_pen, pt1, pt2);
            }
        }


        /// <summary>
        /// Thin wrappers over gdi32 that draw rectangles and lines with a chosen raster operation.
        /// When gdi32 is not available, they fall back to GDI+.
        /// </summary>
        internal class GDI32
        {
            /// <summary>
            /// These values are passed unchanged to SetROP2; R2_LAST is an alias with the same
            /// value as R2_WHITE.
            /// </summary>
            public enum DrawingMode
            {
                R2_BLACK = 1,   /*  0       */
                R2_NOTMERGEPEN, /* DPon     */
                R2_MASKNOTPEN,  /* DPna     */
                R2_NOTCOPYPEN,  /* PN       */
                R2_MASKPENNOT,  /* PDna     */
                R2_NOT,         /* Dn       */
                R2_XORPEN,      /* DPx      */
                R2_NOTMASKPEN,  /* DPan     */
                R2_MASKPEN,     /* DPa      */
                R2_NOTXORPEN,   /* DPxn     */
                R2_NOP,         /* D        */
                R2_MERGENOTPEN, /* DPno     */
                R2_COPYPEN,     /* P        */
                R2_MERGEPENNOT, /* PDno     */
                R2_MERGEPEN,    /* DPo      */
                R2_WHITE,       /* 1        */
                R2_LAST = 16
            }

            /// <summary>
            /// These values are passed unchanged to CreatePen as the pen style; PS_STYLE_MASK is a
            /// mask and not a style.
            /// </summary>
            public enum PenStyles
            {
                PS_SOLID = 0,
                PS_DASH,
                PS_DOT,
                PS_DASHDOT,
                PS_DASHDOTDOT,
                PS_NULL,
                PS_INSIDEFRAME,
                PS_USERSTYLE,
                PS_ALTERNATE,
                PS_STYLE_MASK = 0x0000000F,
            }

            [DllImport("gdi32.dll")]
            public static extern bool Rectangle(IntPtr hDC, int left, int top, int right, int bottom);

            [DllImport("gdi32.dll")]
            public static extern int SetROP2(IntPtr hDC, int fnDrawMode);

            [DllImport("gdi32.dll")]
            public static extern bool MoveToEx(IntPtr hDC, int x, int y, ref Point p);

            [DllImport("gdi32.dll")]
            public static extern bool LineTo(IntPtr hdc, int x, int y);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, int crColor);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObj);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObj);


            /// <summary>
            /// Null means gdi32 has not been probed yet. After the first read of Available, the
            /// result is cached for the life of the process.
            /// </summary>
            private static bool? m_available = null;

            /// <summary>
            /// False where there is no gdi32 (Mono on Linux): rectangles and lines are then drawn
            /// through the Graphics itself, in the pen's colour.
            /// </summary>
            public static bool Available
            {
                get
                {
                    if (m_available == null)
                    {
                        try
                        {
                            // Calling DeleteObject with a zero handle loads gdi32 and binds the
                            // entry point without affecting any real object. Its return value is
                            // ignored; only a missing DLL or a missing entry point marks the
                            // library unavailable.
                            DeleteObject(IntPtr.Zero);
                            m_available = true;
                        }
                        catch (DllNotFoundException)
                        {
                            m_available = false;
                        }
                        catch (EntryPointNotFoundException)
                        {
                            m_available = false;
                        }
                    }
                    return m_available.Value;
                }
            }

            /// <summary>
            /// Packs a colour as a Win32 COLORREF with red in the low byte and alpha dropped.
            /// Example: R 10, G 20, B 30 gives 0x1E140A.
            /// </summary>
            public static int GetRGB(Color color)
            {
                return color.R | (color.G << 8) | (color.B << 16);
            }

            /// <summary>
            /// The fallback branch ignores the pen style and the raster mode, so dotted NOTXOR
            /// outlines become plain solid lines. On the gdi32 path, the Graphics is locked between
            /// GetHdc and ReleaseHdc, and it must not be used for drawing in between.
            /// </summary>
            public static void DrawRectangle(Graphics graphics, PenStyles penStyle, int width, Color color, DrawingMode drawingMode, Rectangle rectangle)
            {
                if (!Available)
                {
                    using (Pen pen = new Pen(color, Math.Max(1, width)))
                        graphics.DrawRectangle(pen, rectangle);
                    return;
                }
                IntPtr hdc = graphics.GetHdc();
                IntPtr hPen = CreatePen((int)penStyle, width, GetRGB(color));

                IntPtr hOldPen = SelectObject(hdc, hPen);

                SetROP2(hdc, (int)drawingMode);
                Rectangle(hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                // The previous pen is selected back before the new pen is deleted, because GDI
                // cannot delete a pen that is still selected into a device context.
                SelectObject(hdc, hOldPen);
                DeleteObject(hPen);
                graphics.ReleaseHdc(hdc);
            }

            public static void DrawLine(Graphics graphics, PenStyles penStyle, int width, Color color, DrawingMode drawingMode, int x1, int y1, int x2, int y2)
            {
                if (!Available)
                {
                    using (Pen pen = new Pen(color, Math.Max(1, width)))
                        graphics.DrawLine(pen, x1, y1, x2, y2);
                    return;
                }
                IntPtr hdc = graphics.GetHdc();
                IntPtr hPen = CreatePen((int)penStyle, width, GetRGB(color));

                IntPtr hOldPen = SelectObject(hdc, hPen);

                SetROP2(hdc, (int)drawingMode);
                Point pt = new Point();
                // MoveToEx stores the previous current position in pt, which is then discarded;
                // only the new starting point matters for LineTo.
                MoveToEx(hdc, x1, y1, ref pt);
                LineTo(hdc, x2, y2);

                SelectObject(hdc, hOldPen);
                DeleteObject(hPen);
                graphics.ReleaseHdc(hdc);
            }

            /// <summary>
            /// Always draws with R2_NOTXORPEN. Under NOTXOR, drawing the same rectangle a second
            /// time restores the pixels beneath it.
            /// </summary>
            public static void DrawXORRectangle(Graphics graphics, PenStyles penStyle, int width, Color color, DrawingMode drawingMode, Rectangle rectangle)
            {
                DrawRectangle(graphics, penStyle, width, color, DrawingMode.R2_NOTXORPEN, rectangle);
            }

            /// <summary>
            /// Draws with R2_XORPEN. Like NOTXOR, XOR undoes itself, so drawing the same line twice
            /// restores the original pixels.
            /// </summary>
            public static void DrawXORLine(Graphics graphics, PenStyles penStyle, int width, Color color, int x1, int y1, int x2, int y2)
            {
                DrawLine(graphics, penStyle, width, color, DrawingMode.R2_XORPEN, x1, y1, x2, y2);
            }
        }
    }
}
