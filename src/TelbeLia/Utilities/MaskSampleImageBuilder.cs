/*
 * Produces list-view thumbnails for sample files at two sizes, a large one and a small one. A
 * subclass maps an item object to a file path. The base class loads that file, or the shared
 * empty-sample file in the resource folder, or falls back to a drawn placeholder square. The
 * resource folder is read once from the database configuration and cached in a static field. The
 * images are scaled to keep their aspect ratio and are centred on a white background.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Subclasses only supply GetSampleName. Sizes and colour depth are per instance and start from
	/// the static defaults.
	/// </summary>
	public abstract class IImageBuilder
	{
		/// <summary>
		/// the gray square image to display when the sample name can not be retrieved
		/// </summary>
		public Image LargeGraySquareImage
		{
			get
			{
				if( _LargeGraySquareImage == null )
					_LargeGraySquareImage = CreateGraySquare(LargeImageSize);
				return _LargeGraySquareImage;
			}
			set
			{
				_LargeGraySquareImage = value;
			}
		}

		public Image SmallGraySquareImage
		{
			get
			{
				if( _SmallGraySquareImage == null )
					_SmallGraySquareImage = CreateGraySquare(SmallImageSize);
				return _SmallGraySquareImage;
			}
			set
			{
				_SmallGraySquareImage = value;
			}
		}

		public abstract string GetSampleName(object o);

		/// <summary>
		/// Draws a white square with a one-pixel black border. Subtracting the pen width from the
		/// width and height keeps the right and bottom edges inside the bitmap.
		/// </summary>
		public virtual Image CreateGraySquare(Size size)
		{
			Bitmap m_GraySquareImage = new Bitmap(size.Width, size.Height);
			Graphics g = Graphics.FromImage(m_GraySquareImage);
			g.FillRectangle(Brushes.White, 0, 0, m_GraySquareImage.Width, m_GraySquareImage.Height);
			g.DrawRectangle(Pens.Black, 0f, 0f, m_GraySquareImage.Width-Pens.Black.Width, m_GraySquareImage.Height-Pens.Black.Width);
			g.Dispose();
			return m_GraySquareImage;
		}

		/// <summary>
		/// Loaded lazily from the database. If that read returns an empty string, the cache stays
		/// empty and the next get queries the database again.
		/// </summary>
		public static string ResourceFolder 
		{
			get
			{
				if(_resource_folder ==string.Empty)
					_resource_folder = ReadResourceFolder();
				return  _resource_folder;
			}
			set
			{
				 _resource_folder = value;
			}
		}

		/// <summary>
		/// Returns an empty string when the database cannot be opened.
		/// </summary>
		protected static string ReadResourceFolder()
		{
			string res = string.Empty;
			DBDatabase dbase = new DBDatabase();
			if( dbase.Open() )
			{
				CommonConfigData cd = new CommonConfigData();
				DBCommonConfig dcc = new DBCommonConfig(dbase.Handle);
				dcc.ReadConfig(cd);
				res = cd.ResourceFolder;
				dbase.Close();
			}
			return res;
		}

		protected Image _LargeGraySquareImage = null;
		protected Image _SmallGraySquareImage = null;
		/// <summary>
		/// the default values
		/// </summary>
		protected static string _resource_folder = string.Empty;
		protected static Size _default_large_image_default_size = new Size(180, 180);
		protected static Size    _default_small_image_default_size = new Size(45, 45);
		protected static ColorDepth _default_color_depth = ColorDepth.Depth24Bit;

		/// <summary>
		/// Returns an empty string when the resource folder is unset or does not exist, so the
		/// File.Exists checks on it fail and callers fall through to the gray square.
		/// </summary>
		public static string EMPTY_SAMPLE
		{
			get
			{
				string res = string.Empty;
				if( ResourceFolder != string.Empty && Directory.Exists(ResourceFolder) )
					res = Path.Combine(ResourceFolder, TelbeLia.Objects.TemplateData.EMPTY_SAMPLE_FILE_NAME);
				return res;
			}
		}

		/// <summary>
		/// Tries the sample file first, then the empty-sample file, then the cached gray square.
		/// The square is a shared instance, not a fresh copy.
		/// </summary>
		public virtual Image BuildLargeImage(object o)
		{
			Image image = null;
			string file_name = GetSampleName(o);
			if(  File.Exists(file_name) )
				image = BuildImage(file_name, LargeImageSize);
			else if (File.Exists(EMPTY_SAMPLE) )
				image = BuildImage(EMPTY_SAMPLE, LargeImageSize);
			else 
				image = LargeGraySquareImage;
			return image;
		}

		public virtual Image BuildSmallImage(object o)
		{
			Image image = null;
			string file_name = GetSampleName(o);
			if(  File.Exists(file_name) )
				image = BuildImage(file_name, SmallImageSize);
			else if (File.Exists(EMPTY_SAMPLE) )
				image = BuildImage(EMPTY_SAMPLE, SmallImageSize);
			else 
				image = SmallGraySquareImage;
			return image;
		}

		/// <summary>
		/// Decodes the file once and scales it to both sizes. Any exception shows a message box,
		/// sets both outputs to null and returns false.
		/// </summary>
		public virtual bool BuildImages(object o, out Image largeImage, out Image smallImage)
		{
			bool retval = true;
			try
			{
				string file_name = GetSampleName(o);
				if( !File.Exists(file_name))
				{
					file_name = EMPTY_SAMPLE;
				}
				if( File.Exists(file_name) )
				{
					// FileShare.Read lets other readers keep the file open while it is decoded.
					using( FileStream maskStream = new FileStream(file_name, FileMode.Open, FileAccess.Read, FileShare.Read ) )
					{
						Image image = Image.FromStream(maskStream);
						largeImage = BuildImage(image, LargeImageSize);
						smallImage = BuildImage(image, SmallImageSize);
						image.Dispose();
						maskStream.Close();
					}
				}
				else
				{
					largeImage = LargeGraySquareImage; 
					smallImage = SmallGraySquareImage;
				}
			}
			catch( Exception ex)
			{
				MessageBox.Show(ex.ToString());
				largeImage = null; 
				smallImage = null;
				retval = false;
			}
			return retval;
		}

		public static Size DefaultLargeImageSize
		{
			get
			{
				return _default_large_image_default_size;
			}
		}

		public static Size DefaultSmallImageSize
		{
			get
			{
				return _default_small_image_default_size;
			}
		}

		public static ColorDepth DefaultColorDepth
		{
			get
			{
				return _default_color_depth;
			}
		}


		public Size LargeImageSize
		{
			get
			{
				return _large_image_default_size;
			}
			set
			{
				_large_image_default_size = value;
			}
		}

		public Size SmallImageSize
		{
			get
			{
				return _small_image_default_size;
			}
			set
			{
				_small_image_default_size = value;
			}
		}

		public ColorDepth ColorDepth
		{
			get
			{
				return _color_depth;
			}
			set
			{
				_color_depth = value;
			}
		}

		/// <summary>
		/// holds the image size
		/// </summary>
		protected Size _large_image_default_size = _default_large_image_default_size;
		protected Size _small_image_default_size = _default_small_image_default_size;
		protected ColorDepth _color_depth = _default_color_depth;
		

		private static bool ThumbnailCallback()
		{
			return false;
		}

		
		/// <summary>
		/// Scales the source to the target width first and falls back to fitting the height. The
		/// result is centred on white. A 400x200 source into 45x45 gives 45x23 drawn at (0,11). A
		/// 200x400 source gives a height of 90, which is too tall, so the height becomes 45 and the
		/// width 23, drawn at (11,0).
		/// </summary>
		public static Image BuildImage(Image sourceImage, Size imageSize)
		{
			Image  targetImage = new Bitmap(imageSize.Width, imageSize.Height);
			Graphics targetGraphics = Graphics.FromImage(targetImage);
			targetGraphics.Clear(Color.White);

			int width = 0;
			int height = 0;

			// relation between width and height in the source image
			float relation = (float)sourceImage.Width / (float) sourceImage.Height;
			int  target_width = imageSize.Width;
			width = target_width;
			if(  (height = (int)(target_width / relation  + 0.5f)) > imageSize.Height)
				width = (int) ((height = imageSize.Height) * relation + 0.5f);

			targetGraphics.DrawImage(
				sourceImage, 
				(imageSize.Width-width)/2,
				(imageSize.Height-height)/2,
				width, 
				height );

			targetGraphics.Dispose();
			return targetImage;
		}


		/// <summary>
		/// Returns null when the path does not exist. The scale is the target's shorter side
		/// divided by the source's longer side. A 400x200 source into 180x180 gives 0.45, so it is
		/// drawn 180x90 at (0,45).
		/// </summary>
		public static Image BuildImage(string image_path, Size image_size)
		{
			Image returnImage = null;
			if( File.Exists(image_path) )
			{
				Image backImage = Image.FromFile(image_path);

				// keep the relation aside
				float relation = (float)Math.Min(image_size.Width, image_size.Height)/(float) Math.Max(backImage.Width, backImage.Height);

				// The thumbnail only supplies a bitmap of the target size, and it is painted over
				// with white before the image is drawn.
				returnImage = backImage.GetThumbnailImage(image_size.Width, image_size.Height, new Image.GetThumbnailImageAbort(IImageBuilder.ThumbnailCallback), IntPtr.Zero);
				Graphics returnGraphics = Graphics.FromImage(returnImage);
				returnGraphics.FillRectangle(Brushes.White, 0, 0, image_size.Width, image_size.Height);
				float width = backImage.Width * relation;
				float height = backImage.Height * relation;
				returnGraphics.DrawImage(backImage, (image_size.Width-width)/2, (image_size.Height-height)/2, width, height );

				returnGraphics.Dispose();
				backImage.Dispose();
			}
			return returnImage;
		}
	}

	public class MaskSampleImageBuilder:IImageBuilder
	{
		public static string GetSampleName(FileInfo sample)
		{
			return sample.FullName;
		}

		/// <summary>
		/// Any object that is not a FileInfo yields an empty name. File.Exists is false for that,
		/// so the builders fall back to the empty sample.
		/// </summary>
		public override string  GetSampleName(object o)
		{
			string retval = string.Empty;
			if( o is FileInfo )
				retval = GetSampleName((FileInfo)o);
			return retval;
		}
	}
}
