/*
 * Renders an album page for a photo-lab order through the native template library. The public
 * entry points pass a SampleImageData to InnerCreateAlbumPage, which works on a copy. First, that
 * copy's template receives the photo corrections read from the database. Then
 * InnerUnsafeCreateAlbumPage opens a native template handle, applies the full-bleed and
 * thumbnail-folder settings, computes a dpi from the page size, runs a render delegate and
 * releases the handle. CreateSampleImage turns a raw 32-bit pixel buffer returned by the library
 * into a Bitmap.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Database;
using System.Data.Odbc;
using CrossPlatform;
using System.Runtime.InteropServices;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Carries everything one render needs. The copy constructor clones only the template, so
	/// corrections added during a render stay off the caller's template. The bitmap, connection,
	/// config and album type are shared by reference.
	/// </summary>
	public class SampleImageData
	{
		public string										m_sampleFileName  = "";
		public string										m_pck		      = "";
		public string										m_orderNumber     = "";
		public string										m_baseFolder      = "";
		public TemplateFileSingle							m_tmpl			  = null;
		public CommonConfigData								m_commonData      = null;
		public Bitmap										m_image			  = null;
		public bool											m_redirectThumbs  = false;
		public OdbcConnection								m_dataBase		  = null;
		public Size											m_maxImageSize	  = new Size(0, 0);
		public AlbumTypeData								m_albumType		  = new AlbumTypeData();

		public SampleImageData()
		{
			m_sampleFileName  = "";
			m_pck		      = "";
			m_orderNumber	  = "";
			m_baseFolder      = "";
			m_tmpl			  = null;
			m_commonData      = null;
			m_image			  = null;
			m_redirectThumbs  = false;
			m_dataBase        = null;
			m_maxImageSize	  = new Size(0, 0);
			m_albumType       = null;
		}

		public SampleImageData(SampleImageData data)
		{
			m_sampleFileName  = data.m_sampleFileName;
			m_pck		      = data.m_pck;
			m_orderNumber	  = data.m_orderNumber;
			m_baseFolder      = data.m_baseFolder;

			m_tmpl            = new TemplateFileSingle();
			m_tmpl.Copy(data.m_tmpl);
			m_commonData      = data.m_commonData;
			m_image			  = data.m_image;
			m_redirectThumbs  = data.m_redirectThumbs;
			m_dataBase		  = data.m_dataBase;
			m_maxImageSize	  = data.m_maxImageSize;
			m_albumType		  = data.m_albumType;
		}
	}

	public class TemplateMakerUtils
	{
		private delegate bool CreateAlbumPageDelegate(SampleImageData sampleImageData, long templateHandle, int dpi);
		private static CreateAlbumPageDelegate	m_createAlbumPageDelegate = null;
		/// <summary>
		/// Passed as the image file to the native call on every sample render, and kept in the
		/// application startup folder.
		/// </summary>
		public   static string					SAMPLE_MAKER_FILE_NAME = OsUtils.ApplicationStartup + OsUtils.DirSepStr + "AlbumSample.jpg";
		protected static UnicodeEncoding		m_encoder = new UnicodeEncoding();

		/// <summary>
		/// Copies width*height*4 bytes, four per pixel, straight into a 32bpp bitmap, so a 10x5
		/// image takes 200 bytes. A zero pointer or any exception yields null. The caller owns the
		/// returned bitmap.
		/// </summary>
		public static Bitmap CreateSampleImage(IntPtr image_data, int width, int height)
		{
			Bitmap image = null;

			try
			{
				if (image_data != IntPtr.Zero)
				{
					byte[] buffer = new byte[width * height * 4];

					Marshal.Copy(image_data, buffer, 0, buffer.Length);

					image = new Bitmap(width, height, PixelFormat.Format32bppRgb);

					BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, image.PixelFormat);

					Marshal.Copy(buffer, 0, data.Scan0, buffer.Length);

					image.UnlockBits(data); 
				}
			}
			catch
			{
				image = null;
			}

			return image;
		}
		/// <summary>
		/// Looks up the picture's file ID by folder and name, reads its stored corrections and
		/// appends those of six colour and tone types to the picture's actions as "name param"
		/// strings. Other correction types are ignored, and pictures without a file name are
		/// skipped. Actions are appended, so a second call adds them again.
		/// </summary>
		private static void ReadActions(DBFile fileReader, string picturesFolders, PicInstance picElement)
		{
			if (! string.IsNullOrEmpty(picElement.FileName))
			{
				FileData data = new FileData();

				data.Name = picElement.FileName;
				data.Folder = picturesFolders;
				data.ID = fileReader.ReadFileID(data.Folder, data.Name);

				fileReader.ReadFileCorrections(data);

				for (int i = 0 ; i < data.Corrections.Count ; i++)
				{
					FileCorrection correction = (FileCorrection)data.Corrections[i];

					if (correction.Type == FileCorrectTypes.AUTOCONTRAST_ID ||
						correction.Type == FileCorrectTypes.AUTOLEVELS_ID   ||
						correction.Type == FileCorrectTypes.BWCURVES_ID     ||
						correction.Type == FileCorrectTypes.COLORBALANCE_ID ||
						correction.Type == FileCorrectTypes.HSL_ID          ||
						correction.Type == FileCorrectTypes.LEVELS_ID)
					{
						picElement.Actions.Add(FileCorrection.TypeIntToStr(correction.Type) + " " + correction.Param);		
					}
				}
			}
		}
		/// <summary>
		/// Fills in actions for pictures used as multiple-background items and for picture
		/// elements, skipping null elements. The template is changed in place and the same instance
		/// is returned.
		/// </summary>
		public static TemplateFileSingle ReadActions(OdbcConnection odbcConnection, 
			string picturesFolders, 
			TemplateFileSingle templateFileSingle)
		{
			DBFile fileReader = new DBFile(odbcConnection);

			if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
			{
				BgFileElement.MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();

				for (int i = 0 ; i < bgItems.Length ; i++)
				{
					if (bgItems[i].Template != null && bgItems[i].Template is PicInstance)
					{
						ReadActions(fileReader, picturesFolders, ((object)bgItems[i].Template as PicInstance));
					}
				}
			}

			foreach(TmplFileElement element in templateFileSingle.Elements)
			{
				if (element == null)
					continue;

				if (element is PicInstance)
				{
					ReadActions(fileReader, picturesFolders, ((object)element as PicInstance));
				}
			}
		
			return templateFileSingle;
		}

		/// <summary>
		/// Fits the page ratio k = SizeX / SizeY into m_maxImageSize, then divides the fitted width
		/// by SizeX/2.54. For a 1200x600 limit and k of 1.5, 1200/1.5 = 800 exceeds 600, so the
		/// width becomes min(900, 1200) = 900. A SizeX of 30 then gives (int)(900/11.811 + 0.5) =
		/// 76.
		/// </summary>
		private static int CalculateAlbumPageDpi(SampleImageData sampleImageData)
		{
			int max_width;
			int max_height;

			int dpi;

			double k = sampleImageData.m_tmpl.SizeX / sampleImageData.m_tmpl.SizeY;

			max_width = sampleImageData.m_maxImageSize.Width;

			if ((int) (max_width / k + 0.5) > sampleImageData.m_maxImageSize.Height)
			{
				max_height = sampleImageData.m_maxImageSize.Height;
				max_width  = Math.Min((int) (max_height * k + 0.5), sampleImageData.m_maxImageSize.Width);
			}
			else
			{
				max_height = (int) (max_width / k + 0.5);
			}

			dpi = (int) (max_width / (sampleImageData.m_tmpl.SizeX / 2.54) + 0.5);

			return dpi;
		}

		private static bool InnerUnsafeCreateAlbumPage(SampleImageData sampleImageData, CreateAlbumPageDelegate createAlbumPageDelegate)
		{
			int dpi;

			long packageHandle;

			// Corrections are read from the order's Pictures folder before the delegate serializes
			// the template, so they reach the native renderer.
			if (sampleImageData.m_dataBase != null)
			{
				ReadActions(sampleImageData.m_dataBase, sampleImageData.m_baseFolder + OsUtils.DirSepStr + sampleImageData.m_orderNumber + OsUtils.DirSepStr + "Pictures", sampleImageData.m_tmpl);
			}

			TemplateBulder.DllInitOrderSampleText(sampleImageData.m_orderNumber, string.Empty, string.Empty);
			// Every later call in this method uses the handle returned here; the last argument is
			// passed to the library as its default text.
			packageHandle = TemplateBulder.DllInitTemplate2(sampleImageData.m_commonData.FrameFolder, 
				sampleImageData.m_commonData.PackageFolder, 
				sampleImageData.m_commonData.SpecialFolder, 
				sampleImageData.m_commonData.CompositeFolder, 
				sampleImageData.m_commonData.EffectFolder, 
				sampleImageData.m_commonData.MaskFolder, 
				sampleImageData.m_commonData.ClipartFolder, 
				sampleImageData.m_commonData.BackgroundFolder,
				ApplicationTexts.Global.Text(963));
			
			// Without an album type or cut marks, full bleed is switched off; this method never
			// asks for it to be included in the result.
			if (sampleImageData.m_albumType != null && sampleImageData.m_albumType.CutMarks != null)
			{
				TemplateBulder.DllFullBleedSetting(packageHandle, sampleImageData.m_albumType.CutMarks.FullBleed, false, sampleImageData.m_albumType.CutMarks.FullBleedSize);
			}
			else
			{
				TemplateBulder.DllFullBleedSetting(packageHandle, false, false, 0);
			}

			// Makes the library read the page pictures from the order's album thumbs folder.
			if (sampleImageData.m_redirectThumbs)
			{
				string thumbsFolder = FileAlbumOrder.GetAlbumThumbsFolder(sampleImageData.m_baseFolder, sampleImageData.m_orderNumber);

				TemplateBulder.DllSetAlbumImageFolder(packageHandle, thumbsFolder);
			}

			dpi = CalculateAlbumPageDpi(sampleImageData);

			bool asProducedBitmap = createAlbumPageDelegate.Invoke(sampleImageData, packageHandle, dpi);

			// Released after the delegate returns, whatever result it reported.
			TemplateBulder.DllReleaseTemplate(packageHandle);

			return asProducedBitmap;
		}
	
		private static bool InnerCreateAlbumPage(SampleImageData sampleImageData, CreateAlbumPageDelegate createAlbumPageDelegate)
		{
			bool asProducedBitmap = false;

			// The render works on a copy; the caller's m_image is replaced only when the delegate
			// reports success.
			SampleImageData sourceImageData = new SampleImageData(sampleImageData);

			if (asProducedBitmap = InnerUnsafeCreateAlbumPage(sourceImageData, createAlbumPageDelegate))
			{
				sampleImageData.m_image = sourceImageData.m_image;
			}

			return asProducedBitmap;
		}

		private static bool InnerCreateAlbumPageSampleImage(SampleImageData data)
		{
			return InnerCreateAlbumPage(data, delegate(SampleImageData sampleImageData, long templateHandle, int dpi)
			{
				byte[]				byteTemplate = m_encoder.GetBytes(sampleImageData.m_tmpl.SaveTemplate());
				int					w = 0, h = 0;

				// The library returns the page's pixels and their size; they are copied into m_image.
				IntPtr imageData = TemplateBulder.DllCreateAlbumPage4(templateHandle, 
					SAMPLE_MAKER_FILE_NAME,
					sampleImageData.m_pck,
					byteTemplate, byteTemplate.Length, dpi,
					sampleImageData.m_maxImageSize.Width, sampleImageData.m_maxImageSize.Height,
					false, ref w, ref h);

				return (sampleImageData.m_image = CreateSampleImage(imageData, w, h)) != null;
			});
		}

		private static bool InnerCreateAlbumPageSampleFile(SampleImageData data)
		{
			return InnerCreateAlbumPage(data, delegate(SampleImageData sampleImageData, long templateHandle, int dpi)
			{
				// The template text is encoded as UTF-16 bytes, so the size passed is twice its
				// character count.
				byte[]				byteTemplate = m_encoder.GetBytes(sampleImageData.m_tmpl.SaveTemplate());

				// Passes the sample maker file as the image, the sample file name, and m_pck as
				// the output folder. The native result is returned unchanged.
				return TemplateBulder.DllCreateAlbumPage5(templateHandle, 
					SAMPLE_MAKER_FILE_NAME,
					sampleImageData.m_sampleFileName,
					sampleImageData.m_pck,
					byteTemplate, byteTemplate.Length, dpi, false);
			});
		}

		public static bool CreateAlbumPage(SampleImageData data)
		{
			return InnerCreateAlbumPageSampleImage(data);
		}

		/// <summary>
		/// Renders the album page and writes the sample file through the native library, returning
		/// the library's success flag.
		/// </summary>
		public static bool CreateSampleImageFile(SampleImageData data)
		{
			return InnerCreateAlbumPageSampleFile(data);
		}
	}
}
