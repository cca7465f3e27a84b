/*
 * Wraps a native imaging library that holds pictures behind numeric handles. An instance keeps one
 * working handle: SetImage copies a Bitmap's pixels into the library, the Apply..., ResizeImage
 * and Save... calls change or write that native image in place, GetImage copies the result back
 * into a new 32-bit Bitmap, and Dispose releases the handle. Static helpers work directly on
 * files, create and release their own temporary handles, and convert pixels through the shared
 * static GetImage. Init creates one shared instance for ProtectedGetResizedImageFromFile, whose
 * native work is serialized by a static lock.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for ImageManipulation.
	/// </summary>
	public class ImageManipulation
	{
		/// <summary>
		/// Native entry points. Handles are passed as long, and the callers below treat 0, or a
		/// non-positive value where they test for it, as no image.
		/// </summary>
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern long VCMPhoto_SetImage(IntPtr image, int bytesPerPixel, int w, int h, bool fromDotNet);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern IntPtr VCMPhoto_GetImage(long imageHandle, ref int bytesPerPixel, ref int w, ref int h, bool toDotNet);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern long VCMPhoto_GetResizedImageFromFile(string imagePath, int resizeMethodISource, int bytesPerPixel, ref int w, ref int h);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern void VCMPhoto_GetImageDimensions(long imageHandle, ref int w, ref int h);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern void VCMPhoto_ReleaseImage(long imageHandle);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern void VCMPhoto_ApplyAutoTrim(long imageHandle, double prop, int autoTrimType, int autoTrimParam);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern void VCMPhoto_ApplyCrop(long imageHandle, double left, double right, double top, double bottom);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern void VCMPhoto_ApplyBorder(long imageHandle, int rectWidth, int rectHeight, double outputWidth, double outputHeight, int autoTrimType, int autoTrimParam, double border, long color);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
        protected static extern bool VCMPhoto_ApplyFrame(long imageHandle, int rectWidth, int rectHeight, string frameName, string baseFolder, int method, bool reloadFrame);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_ApplyEffect(long imageHandle, string effectName, string baseFolder, string effectParam);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_ApplyRotate(long imageHandle, int degrees);
        [DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
        protected static extern bool VCMPhoto_ApplyTemplate(long imageHandle, int rectWidth, int rectHeight, string templateFileName, string pictureFileName, string fileComment, string orderComment, string framesBaseFolder, string effectsBaseFolder, string backgroundsBaseFolder, string maskFolder, string clipartFolder, int outputType);
        [DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
        protected static extern bool VCMPhoto_ApplyTemplateWithFrame(long imageHandle, int rectWidth, int rectHeight, string templateFileName, string pictureFileName, string fileComment, string orderComment, string framesBaseFolder, string effectsBaseFolder, string backgroundsBaseFolder, string maskFolder, string clipartFolder, int outputType, string frameName, double frameBorder, long frameColor, int frameMethod);
        [DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_ResizeImage(long imageHandle, int width, int height);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_SaveImage(long imageHandle, string destPath, int compression);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_SaveImageWithEXIF(long imageHandle, string sourcePath, string destPath, int compression, int DP);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern bool VCMPhoto_CreateLowResFile(string sourcePath, string destPath, int longSidePixelNum, int compression, bool maintainExifData, int DPI);
        [DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
        protected static extern bool VCMPhoto_GetImageFileDimensions(string sourcePath, ref int bytesPerPixel, ref int w, ref int h);
		[DllImport("VCMPhotoLib.dll", CharSet = CharSet.Unicode)]
		protected static extern long VCMPhoto_GetImageFileThumbnail(string imagePath, ref int byteDepth, ref int w, ref int h);

		/// <summary>
		/// Shows the exception's message, source and stack trace in a modal box.
		/// GetResizedImageFromFile calls it inside its lock, so that thread waits until the box is
		/// dismissed.
		/// </summary>
		public static void OnException(Exception e)
		{
			MessageBox.Show(string.Format("Message:\n{0}\n\nSource:\n{1}\n\nStackTrace:\n{2}", e.Message, e.Source, e.StackTrace), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
		}

		/// <summary>
		/// Native handle of the working image, where 0 means none. Every instance method below
		/// passes it straight to the library, so SetImage must run before the Apply, Resize and
		/// Save calls.
		/// </summary>
		protected long m_imageHandle = 0;

		/// <summary>
		/// Shared instance used by ProtectedGetResizedImageFromFile; it stays null until Init runs.
		/// </summary>
		protected static ImageManipulation m_instance = null;
		protected static Form m_application = null;
		
		public ImageManipulation()
		{
		}
		public static void Init(Form application)
		{
			// Only the first call creates the instance and records the form. Later calls, even
			// with a different form, change nothing.
			if(m_instance == null)
			{
				m_instance = new ImageManipulation();
				m_application = application;
			}
		}
		public bool SetImage(Bitmap image)
		{
			try
			{
				// Releases the previous native image before loading a new one, so an instance
				// holds at most one handle at a time.
				if(m_imageHandle != 0)
				{
					VCMPhoto_ReleaseImage(m_imageHandle);
					m_imageHandle = 0;
				}
				if(image == null)
				{
					// A null bitmap still produces a handle, for an empty 0 by 0 image, and counts
					// as success.
					m_imageHandle = VCMPhoto_SetImage(new IntPtr(0), 3, 0, 0, true);
					return true;
				}
				// Load the bitmap into a Bitmap
				BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, image.PixelFormat);
				byte[] pixels = new byte[image.Width * image.Height * 4];
				IntPtr hwndPtr = new IntPtr(0);
				// The native call reads from Scan0 while the bits are locked, so UnlockBits must
				// come after it. The value 3 is passed whatever the bitmap's pixel format is.
				m_imageHandle = VCMPhoto_SetImage(data.Scan0, 3, image.Width, image.Height, true);
				image.UnlockBits(data);
			}
			catch
			{
				// If the exception came before the native call returned, m_imageHandle is left at
				// 0, so later calls on this instance act on no image.
				return false;
			}
			return true;
		}
		public bool GetImage(ref Bitmap image)
		{
			return GetImage(m_imageHandle, ref image);
		}
		/// <summary>
		/// Shared by the instance GetImage and the static file helpers. It does not release the
		/// handle, which stays owned by the caller.
		/// </summary>
		protected static bool GetImage(long imageHandle, ref Bitmap image)
		{
			try
			{
				IntPtr memoryImage = IntPtr.Zero;
				int width = 0;
				int height = 0;
				int bytesPerPixel = 3;
				// The size comes back through the ref arguments. A null buffer or a zero side
				// counts as failure and leaves image as it was.
				if ((memoryImage = VCMPhoto_GetImage(imageHandle, ref bytesPerPixel, ref width, ref height, true)) == IntPtr.Zero) 
				{
					Console.WriteLine("GetImage: memoryImage == 0");
					return false;
				}
				if (width == 0 || height == 0) 
				{
					Console.WriteLine("GetImage: width == 0 || height == 0");
					return false;
				}
				
				// The buffer is read as 4 bytes per pixel whatever bytesPerPixel returns; for
				// example, 100 by 50 pixels copies 20,000 bytes. A single copy into Scan0 works
				// because a 32bpp bitmap's stride is exactly width times 4, with no row padding.
				byte[] pixels = new byte[width * height * 4];
				Marshal.Copy(memoryImage, pixels, 0, pixels.Length);
				image = new Bitmap(width, height, PixelFormat.Format32bppRgb);
				BitmapData data = image.LockBits(
					new Rectangle(0, 0, image.Width, image.Height), 
					ImageLockMode.WriteOnly, image.PixelFormat);
				Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
				image.UnlockBits(data);
			}
			catch(Exception e)
			{
				Console.WriteLine("GetImage: " + e.Message);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Because the lock is static, all callers of GetResizedImageFromFile, on any instance or
        /// thread, take turns at the native loader.
        /// </summary>
        private static object m_locker = new object();
        /// <summary>
        /// Argument order differs from the instance method: here the resize method comes before
        /// width and height. Returns null until Init has created the shared instance.
        /// </summary>
        public static Bitmap ProtectedGetResizedImageFromFile(string imagePath, int resizeMethodISource, int width, int height)
        {
            if (m_instance == null) return null;
            return m_instance.GetResizedImageFromFile(imagePath, width, height, resizeMethodISource);
        }

		public Bitmap GetResizedImageFromFile(string imagePath, int width, int height, int resizeMethodISource)
		{
			Bitmap image = null;
            // Non-positive sizes skip the native call and return null.
            if (width > 0 && height > 0)
            {
                // critical section
                lock (m_locker)
                {
                    long imageHandle = 0;
                    try
                    {
                        if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                        {
                            // width and height are passed by ref and may be changed by the
                            // library, but only these local copies are affected. A handle of 0 or
                            // less means the load failed, and null is returned.
                            if ((imageHandle = VCMPhoto_GetResizedImageFromFile(imagePath, resizeMethodISource, 3, ref width, ref height)) > 0)
                            {
                                GetImage(imageHandle, ref image);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OnException(e);
                        image = null;
                    }
                    finally
                    {
                        // Runs on success, failure and exception alike, so the temporary handle is
                        // freed once its pixels have been copied into the managed Bitmap.
                        if (imageHandle > 0) VCMPhoto_ReleaseImage(imageHandle);
                    }

                }
            }
            return image;
		}
		public static bool GetImageFileThumbnail(string imagePath, ref Bitmap image)
		{
            try
            {
                IntPtr memoryImage = IntPtr.Zero;
                int width = 0;
                int height = 0;
                int bytesPerPixel = 3;

                long imageAddress;
                // The thumbnail comes back as a native handle. The size values returned here are
                // not used afterwards, because GetImage asks the library for them again.
                if ((imageAddress = VCMPhoto_GetImageFileThumbnail(imagePath, ref bytesPerPixel, ref width, ref height)) == 0)
                {
                    Console.WriteLine("GetImageFileThumbnail: imageHandle == 0");
                    return false;
                }

                bool converted = GetImage(imageAddress, ref image);

                // Freed whether or not conversion succeeded, since any Bitmap produced already
                // holds its own copy of the pixels.
                VCMPhoto_ReleaseImage(imageAddress);
                if (!converted) return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            return true;
		}

		/// <summary>
		/// Reports the working image's current size, which can change after crop, trim, border or
		/// resize calls.
		/// </summary>
		public void GetImageDimensions(ref int width, ref int height)
		{
			VCMPhoto_GetImageDimensions(m_imageHandle, ref width, ref height);
		}
		public void ApplyAutoTrim(double prop, int trimType, int trimParam)
		{
			VCMPhoto_ApplyAutoTrim(m_imageHandle, prop, trimType, trimParam);
		}
		/// <summary>
		/// Edge order is left, right, top, bottom, unlike the left, top, right, bottom order of
		/// ImageAction crop strings, so callers must reorder parsed values.
		/// </summary>
		public void ApplyCrop(double left, double right, double top, double bottom)
		{
			VCMPhoto_ApplyCrop(m_imageHandle, left, right, top, bottom);
		}
		public void ApplyBorder(int rectWidth, int rectHeight, double outputWidth, double outputHeight, int autoTrimType, int autoTrimParam, double border, long color)
		{
			VCMPhoto_ApplyBorder(m_imageHandle, rectWidth, rectHeight, outputWidth, outputHeight, autoTrimType, autoTrimParam, border, color);
		}
		public bool ApplyFrame(int rectWidth, int rectHeight, string frameName, string baseFolder, int method, bool reloadFrame)
		{
            return VCMPhoto_ApplyFrame(m_imageHandle, rectWidth, rectHeight, frameName, baseFolder, method, reloadFrame);
		}
		public bool ApplyEffect(string effectName, string baseFolder, string effectParam)
		{
			return VCMPhoto_ApplyEffect(m_imageHandle, effectName, baseFolder, effectParam);
		}
		public bool ResizeImage(int width, int height)
		{
			return VCMPhoto_ResizeImage(m_imageHandle, width, height);
		}
		public bool ApplyTemplate(int rectWidth, int rectHeight, string templateFileName, string pictureFileName, string fileComment, string orderComment, string framesBaseFolder, string effectsBaseFolder, string backgroundsBaseFolder, string maskFolder, string clipartFolder, int outputType)
		{
			return VCMPhoto_ApplyTemplate(m_imageHandle, rectWidth, rectHeight, templateFileName, pictureFileName, fileComment, orderComment, framesBaseFolder, effectsBaseFolder, backgroundsBaseFolder, maskFolder, clipartFolder, outputType);
		}
        public bool ApplyTemplateWithFrame(int rectWidth, int rectHeight, string templateFileName, string pictureFileName, string fileComment, string orderComment, string framesBaseFolder, string effectsBaseFolder, int outputType, string frameName, double frameBorder, long frameColor, int frameMethod)
        {
            // Passes empty strings for the backgrounds, mask and clipart folders, which
            // ApplyTemplate lets the caller supply.
            return VCMPhoto_ApplyTemplateWithFrame(m_imageHandle, rectWidth, rectHeight, templateFileName, pictureFileName, fileComment, orderComment, framesBaseFolder, effectsBaseFolder, System.String.Empty, System.String.Empty, System.String.Empty, outputType, frameName, frameBorder, frameColor, frameMethod);
        }
        public bool ApplyRotate(int degrees)
		{
			return VCMPhoto_ApplyRotate(m_imageHandle, degrees);
		}
		public bool SaveImage(string destPath, int compression)
		{
			return VCMPhoto_SaveImage(m_imageHandle, destPath, compression);
		}
		public bool SaveImageWithEXIF(string sourcePath, string destPath, int compression, int dpi)
		{
			return VCMPhoto_SaveImageWithEXIF(m_imageHandle, sourcePath, destPath, compression, dpi);
		}
		public static bool CreateLowResFile(string sourcePath, string destPath, int longSidePixelNum, int compression)
		{
			// Shortcut that drops EXIF data and passes 0 for the DPI.
			return VCMPhoto_CreateLowResFile(sourcePath, destPath, longSidePixelNum, compression, false, 0);
		}
        public static bool CreateLowResFile(string sourcePath, string destPath, int longSidePixelNum, int compression, bool maintainEXIFData, int dpi)
        {
            return VCMPhoto_CreateLowResFile(sourcePath, destPath, longSidePixelNum, compression, maintainEXIFData, dpi);
        }
        public static bool GetImageFileDimensions(string sourcePath, ref int bytesPerPixel, ref int w, ref int h)
        {
            bool ret = VCMPhoto_GetImageFileDimensions(sourcePath, ref bytesPerPixel, ref w, ref h); 
            return ret;
        }
		public void Dispose()
		{
			// Resets the handle to 0 so a later SetImage does not release it a second time.
			VCMPhoto_ReleaseImage(m_imageHandle);
			m_imageHandle = 0;
		}
	}
}
