/*
 * Static and instance helpers for Windows Forms code. They bring a window to the front, fit images
 * into picture boxes and list-view image lists, and convert between Win32 COLORREF values and
 * Color. They also read and select NameIDData items in combo boxes, measure rendered text, map
 * alignment enums, scale fonts for a DPI, order list rows by a column into a NameIDList, and read
 * the NumLock toggle. The thumbnail helpers share one rule: an image is scaled to fit its target
 * while keeping its aspect ratio, and failures are swallowed rather than thrown.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Resources;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for UIUtil.
	/// </summary>
	public class UIUtil
	{
		public UIUtil()
		{
		}

		#region Claases for DPI support
		#region DLL entry
		[DllImport("kernel32.dll", EntryPoint = "MulDiv", SetLastError = true)]
		private static extern int MulDiv(
			int nNumber, 
			int nNumerator, 
			int nDenominator
			);
		#endregion
		#endregion
        

		#region Bringing form to top
		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		private static extern int SetWindowPos(IntPtr hwnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
		[DllImport("user32.dll", EntryPoint = "BringWindowToTop")]
		private static extern int BringWindowToTop(IntPtr hwnd);

		/// <summary>
		/// BringWindowToTop raises the window. SetWindowPos with HWND_TOPMOST keeps its position,
		/// and SWP_NOSIZE makes Windows ignore the size arguments. Setting TopMost to false
		/// afterwards drops the always-on-top state, so the form ends up in front without staying
		/// pinned there.
		/// </summary>
		static public void BringFormToTop(System.Windows.Forms.Form FormToBring)
		{
			IntPtr HWND_TOPMOST = (IntPtr)(-1);
			IntPtr HWND_NOTOPMOST = (IntPtr)(-2);
			const int SWP_NOSIZE = 0x0001;
			BringWindowToTop(FormToBring.Handle);
			System.Drawing.Point P = FormToBring.Location;
			SetWindowPos(FormToBring.Handle, HWND_TOPMOST, P.X, P.Y,P.X,P.Y, SWP_NOSIZE);

			FormToBring.TopLevel = true;
			FormToBring.TopMost = false;		
		}
		#endregion

		#region Loading thumbnails
		/// <summary>
		/// Any failure to open or decode the file is ignored and leaves the picture box unchanged.
		/// The finally block closes the stream even when loading throws.
		/// </summary>
		public void LoadThumbImage(string path, PictureBox pic) 
		{
			FileStream fst = null;
			try
			{
				fst = new FileStream(path, FileMode.Open, FileAccess.Read);

				Image img = Image.FromStream(fst);
				
				SetPropImage(img, pic);

				fst.Close();			  
			}
			catch
			{
			}
			finally
			{
				if (fst != null) fst.Close();
			}
		}

		//	Reading from resourse stream is not safe because ReleaseBuild option is ON
		public void LoadThumbResImage(string path, PictureBox pic) 
		{
			System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			// path is a manifest resource name, not a file path. A decoding failure is only
			// written to the console.
			System.IO.Stream manifestStream = asm.GetManifestResourceStream(path);
			Image img = null;
			try 
			{
                img = new Bitmap(manifestStream);
				SetPropImage(img, pic);
			} 
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Fits the image inside the picture box while keeping its proportions. A 400x200 image
		/// (ratio 0.5) in a 100x100 box (ratio 1) takes the first branch and becomes 100x50. Any
		/// exception leaves the current image in place.
		/// </summary>
		public void SetPropImage(Image image, PictureBox pic) 
		{
			try 
			{
				double img_height = image.Height; 
				double img_width = image.Width;
				double new_width = img_width;
				double new_height = img_height;

				if ((img_height / img_width) < ((double)pic.Height / (double)pic.Width))  
				{
					new_width = pic.Width; 
					new_height =  img_height / img_width * new_width; 
				} 
				else  
				{
					new_height = pic.Height; 
					new_width = img_width / img_height * new_height; 
				}

				Image.GetThumbnailImageAbort dummyCallBack = 
					new Image.GetThumbnailImageAbort(
					ThumbnailCallback);

				Image resultX = image.GetThumbnailImage((int)new_width, (int)new_height, 
					dummyCallBack, IntPtr.Zero);

				pic.Image = resultX;
			} 
			catch 
			{
			}
		}

		/// <summary>
		/// Passed as the abort callback required by GetThumbnailImage. Returning false never
		/// cancels.
		/// </summary>
		public bool ThumbnailCallback() 
		{
			return false;
		}
		#endregion

		#region Showing thumbnails in list view
		/// <summary>
		/// The file streams stay open until drawing is done, because GDI+ images created from a
		/// stream need that stream for their lifetime. An unreadable file adds null to both lists,
		/// so positions stay aligned with names.
		/// </summary>
		public static void ShowThumnails(System.Collections.ArrayList names, System.Collections.ArrayList fileNames, ListView listCtl, ImageList imageListCtl, string errorText)
		{
			// Thumbnails support
			System.Collections.ArrayList thumbnailImages = new System.Collections.ArrayList();
			System.Collections.ArrayList fileStreams = new System.Collections.ArrayList();
			// Load Images
			for (int i = 0; i != fileNames.Count; i++)
			{
				string fileName = (string)fileNames[i];
				try
				{
					// Create file stream
					FileStream fst = new FileStream(fileName, FileMode.Open, FileAccess.Read);
					Image img = Image.FromStream(fst);
					thumbnailImages.Add(img);
					fileStreams.Add(fst);
				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
					thumbnailImages.Add(null);
					fileStreams.Add(null);
				}
			}
			// Show Images
			ShowLoadedThumnails(names, thumbnailImages, listCtl, imageListCtl);
			// Close streams
            for (int i = 0; i != fileNames.Count; i++)
			{
				if (fileStreams[i] == null) continue;
				FileStream fst = (FileStream)fileStreams[i];
				fst.Close();
			}
		}

		
		/// <summary>
		/// names and images must line up by index. A null or broken image throws inside the try,
		/// and the item is then added with image index -1, meaning no picture. Only ImageSize.Width
		/// is used, so the image list is treated as square.
		/// </summary>
		public static void ShowLoadedThumnails(System.Collections.ArrayList names, System.Collections.ArrayList images, ListView listCtl, ImageList imageListCtl)
		{
			Image.GetThumbnailImageAbort callBack = null;
            int imgSize = imageListCtl.ImageSize.Width;
			for (int i = 0; i != names.Count; i++)
			{
				#region Redraw image
				int imageIndex = -1;
				try
				{
					Image img = (Image)images[i];
					// Calculate size
					double img_height = img.Height; 
					double img_width = img.Width;
					double new_width = img_width;
					double new_height = img_height;

					// Fits the longer side to the square. A 200x100 image with a 64-pixel list
					// becomes 64x32 and is drawn at (0, 16), centred on a white background.
					if ((img_height / img_width) < 1)
					{
						new_width = imgSize; 
						new_height =  img_height / img_width * new_width; 
					} 
					else  
					{
						new_height = imgSize; 
						new_width = img_width / img_height * new_height; 
					}			

					Image image = img.GetThumbnailImage(imgSize, imgSize, 
						callBack, IntPtr.Zero);			
					// Fill background
					System.Drawing.Graphics graphics =  System.Drawing.Graphics.FromImage(image);

					System.Drawing.Pen blackPen = new Pen(Color.Black);
				
					SolidBrush whiteBrush = new SolidBrush(Color.White);
					graphics.FillRectangle(whiteBrush, 0, 0, imgSize, imgSize);
					// Draw background
					graphics.DrawImage(img, new Rectangle((int)((imgSize - new_width ) / 2),
						(int)((imgSize - new_height) / 2), 
						(int)new_width, (int)new_height));
					graphics.Dispose();
					blackPen.Dispose();
					whiteBrush.Dispose();
				
					imageListCtl.Images.Add(image);	
					imageIndex = imageListCtl.Images.Count - 1;
				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}
				#endregion

				#region Add item
				string itemText = (string)names[i];
				listCtl.Items.Add(itemText, imageIndex);
				#endregion
			}
		}
		#endregion

		#region COLORREF from Color
		/// <summary>
		/// A COLORREF stores red in the low byte, then green, then blue, so 0x00FF8040 gives
		/// R=0x40, G=0x80, B=0xFF. Higher bits are ignored.
		/// </summary>
		public static System.Drawing.Color ColorFromCOLORREF(long colorRef)
		{
			System.Drawing.Color color = 
				System.Drawing.Color.FromArgb((int)(colorRef & 0xFF),
				(int)(((uint)(colorRef & 0xFF00)) >> 8), (int)(((uint)(colorRef & 0xFF0000)) >> 16));
			return color;
		}
		public static long COLORREFFromColor(System.Drawing.Color color)
		{
			long colorRef = (long)(color.R) |  ((long)color.G << 8) | ((long)color.B << 16);
			return colorRef;
		}
		#endregion

		#region Combo boxes helper functions
		/// <summary>
		/// Adds three entries with ids 1 to 3 and localized texts. The combo lookups below rely on
		/// every item being NameIDData.
		/// </summary>
		public static void InitPaperSurfaceCombo(ComboBox combo)
		{
			combo.Items.Add(new NameIDData(1, ApplicationTexts.Global.Text(260)));
			combo.Items.Add(new NameIDData(2, ApplicationTexts.Global.Text(261)));
			combo.Items.Add(new NameIDData(3, ApplicationTexts.Global.Text(262)));
		}

		/// <summary>
		/// Linear search by id, returning -1 when no item has it. An item that is not NameIDData
		/// makes the cast throw.
		/// </summary>
		public static int GetComboIndexFromID(ComboBox combo, long id)
		{
			for (int i = 0; i < combo.Items.Count; i++)
			{
				NameIDData item = (NameIDData)combo.Items[i];
				if (item.m_id == id)
					return i;
			}
			return -1;
		}

		public static void SelectComboFromID(ComboBox combo, long id)
		{
			int index = GetComboIndexFromID(combo, id);
			if (index > -1)
				combo.SelectedIndex = index;
		}
		public static long GetSelectedID(ComboBox combo)
		{
			return GetSelectedID(combo, 0);
		}
		/// <summary>
		/// With no selection, notSetResult is returned. The one-argument overload uses 0 for this.
		/// </summary>
		public static long GetSelectedID(ComboBox combo, long notSetResult)
		{
			if (combo.SelectedIndex == -1) 
				return notSetResult;
			return ((NameIDData)combo.Items[combo.SelectedIndex]).m_id;
		}

		/// <summary>
		/// An out-of-range index returns -1 instead of throwing.
		/// </summary>
		public static long GetIDOf(ComboBox combo, int index)
		{
			if (index < 0 || index >= combo.Items.Count)
				return -1;
			return ((NameIDData)combo.Items[index]).m_id;
		}

		#endregion

		#region Measurement
		public static int MeasureDisplayStringWidth(System.Drawing.Graphics graphics, string text, System.Drawing.Font font)
		{
			return (int)(MeasureDisplayString(graphics, text, font).Right + 1);
		}
		public static int MeasureDisplayStringHeight(System.Drawing.Graphics graphics, string text, System.Drawing.Font font)
		{
			return (int)(MeasureDisplayString(graphics, text, font).Bottom + 1);
		}
		/// <summary>
		/// Measures the whole string as one character range in a generic typographic format, inside
		/// a very large rectangle so it never wraps. The Width and Height wrappers add 1 to the
		/// right or bottom edge before truncating to int.
		/// </summary>
		public static RectangleF MeasureDisplayString(System.Drawing.Graphics graphics, string text, System.Drawing.Font font)
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			RectangleF rect = new RectangleF(0, 0, 1000000, 1000000);
			CharacterRange[] ranges = {new CharacterRange(0, text.Length)};
			Region[] regions = new Region[1];
			format.SetMeasurableCharacterRanges(ranges);
			regions = graphics.MeasureCharacterRanges(text, font, rect, format);
			rect = regions[0].GetBounds(graphics);
			regions[0].Dispose();
			format.Dispose();
			
			return rect;
		}

		/// <summary>
		/// Draws the text followed by a bar so the drawing ends near the right edge of a 32x1 white
		/// bitmap, with the row passing through the text's vertical middle. Scanning leftward from
		/// column 31, it subtracts one from the MeasureString width per column until the first
		/// non-white pixel, which trims the trailing padding MeasureString includes.
		/// </summary>
		public static int MeasureDisplayStringWidth2(System.Drawing.Graphics graphics, string text, System.Drawing.Font font)
		{
			Bitmap bmp = new Bitmap(32,1, graphics);
			SizeF stringSize = graphics.MeasureString(text, font);
			Graphics gfx = Graphics.FromImage(bmp);
			int width = (int)stringSize.Width;
			if (gfx != null) 
			{
				gfx.Clear(Color.White);
				gfx.DrawString(text + "|", font, Brushes.Black, 
					32 - width, -font.Height / 2);
				for (int i = 31; i >= 0; i--)
				{
					width--;
					if (bmp.GetPixel(i, 0).R != 255)
						break;// trailing character pixel
				}
				gfx.Dispose();
			}
			bmp.Dispose();
			return width;
		}
		#endregion

		#region Conversions

		/// <summary>
		/// Any value other than Left, Center or Right falls back to Near.
		/// </summary>
		public static StringAlignment TextAlignToStringAlign(Objects.TextAlignTypes align)
		{
			switch (align)
			{
				case Objects.TextAlignTypes.Left:   return StringAlignment.Near;
				case Objects.TextAlignTypes.Center:   return StringAlignment.Center;
				case Objects.TextAlignTypes.Right:   return StringAlignment.Far;
			}
			return StringAlignment.Near;
		}

		#endregion

		#region DPI compatible fonts
		/// <summary>
		/// A negative lfHeight gives the character height in device pixels: a 9-point font at 96
		/// dpi gives -round(9*96/72) = -12.
		/// </summary>
		public static Font GetDpiCompatibleFont(Font origFont, int dpi)
		{
			float size = origFont.SizeInPoints;

			LOGFONT lf = new LOGFONT();

			origFont.ToLogFont(lf);
			lf.lfHeight = -(int)Math.Round(size * dpi / 72);
			Font ret = lf.ToFont();

			return ret;
		}
		#endregion

		#region Sorting list
		/// <summary>
		/// Insertion-sorts the rows by the text of the given column, ignoring case, and records
		/// each row's original index with its text. Rows lacking that sub-item make the indexer
		/// throw.
		/// </summary>
		public static Database.NameIDList ReorderListControl(int column, ListView listCtl)
		{
            Database.NameIDList list = new Database.NameIDList();
			for (int i = 0; i < listCtl.Items.Count; i++)
			{
				string compareString = listCtl.Items[i].SubItems[column].Text;
                
				int insPos = 0;
				if (list.Count == 0) 
					insPos = 0;
				else
				{
					string first = list.Name(0);
					string last = list.Name(list.Count - 1);
					// Texts go before the first entry, after the last entry (or equal to it), or
					// between the neighbours that enclose them. For the list "apple, cherry",
					// "banana" passes both end checks and lands at position 1. Equal texts go
					// after existing ones, so the original row order is kept among ties.
					if (string.Compare(compareString, first, true, CultureInfo.InvariantCulture) < 0)
						insPos = 0;
					else if (string.Compare(compareString, last, true, CultureInfo.InvariantCulture) >= 0)
						insPos = list.Count;
					else
					{
						for (int j = 0; j < list.Count - 1; j++)
						{
							string item1 = list.Name(j);
							string item2 = list.Name(j + 1);
							if (string.Compare(compareString, item1, true, CultureInfo.InvariantCulture) >= 0 && 
								string.Compare(compareString, item2, true, CultureInfo.InvariantCulture) < 0)
							{
								insPos = j + 1;
								break;
							}
							insPos = j + 1;
						}
					}
				}
				list.InsertItem(insPos, i, compareString);
			}
			return list;
		}
		#endregion

		#region Checking for "NumLock" state
		public static bool IsNumLockOn()
		{
			const int VK_NUMLOCK = 0x90;
			// The low-order bit of the key state is the toggle state, so this reports whether
			// NumLock is switched on rather than whether the key is held down.
			bool state = (Win32Api.GetKeyState(VK_NUMLOCK) & 0x0001) != 0;
			return state;
		}
		#endregion
	}
}
