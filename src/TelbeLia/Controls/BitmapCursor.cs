/*
 * Builds Windows cursors from bitmaps. Each build draws onto a copy of the source image, turns it
 * into HBITMAPs, passes them to CreateIconIndirect and wraps the resulting handle in a Forms
 * Cursor. The three CreateFromBitmap variants save their inputs in fields, so OverrideBitmap can
 * redraw the same picture with a different system cursor on top. A failed build falls back to the
 * default cursor, and Dispose destroys the icon handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
namespace TelbeLia.Controls
{
	public class BitmapCursor : IDisposable
	{
		/// <summary>
		/// Sequential layout makes this match the Win32 ICONINFO that CreateIconIndirect reads.
		/// fIcon false asks for a cursor rather than an icon, which is what makes the hotspot
		/// fields count.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
			public struct ICONINFO
		{
			public bool fIcon;
			public uint xHotspot;
			public uint yHotspot;
			public IntPtr hbmMask;
			public IntPtr hbmColor;
		}
		[DllImport("USER32.DLL")]
		public static extern IntPtr CreateIconIndirect(ref ICONINFO iconinfo);
		[DllImport("USER32.DLL")]
		public static extern bool DestroyIcon(IntPtr hIcon);
		[DllImport("GDI32.DLL")]
		private static extern bool DeleteObject(IntPtr hObject);
		ICONINFO iconInfo;
		/// <summary>
		/// Builds from whatever iconInfo currently holds, so callers must fill all of its fields
		/// first. The previous icon handle is destroyed and the previous managed Cursor is disposed
		/// before they are replaced.
		/// </summary>
		private void Create()
		{
			if (handle != IntPtr.Zero)
				DestroyIcon(handle);
			handle = CreateIconIndirect(ref iconInfo);
			DeleteObject(iconInfo.hbmMask);
			DeleteObject(iconInfo.hbmColor);
			if (cursor!=null)
				cursor.Dispose();
			cursor = new System.Windows.Forms.Cursor(handle);
		}
		private System.Windows.Forms.Cursor cursor = null;
		private IntPtr handle = IntPtr.Zero;
		private System.Drawing.Bitmap m_lastBitmap = null;
		private System.Drawing.Bitmap m_lastBGBitmap = null;
		private string m_str = "";
		private System.Collections.ArrayList m_strings = null;
		private System.Drawing.Font m_font = new Font("Arial", 12);
		private Color m_color = Color.White;
		/// <summary>
		/// Uses bmp as it is, with no overlay drawn. It records nothing in m_lastBitmap, so a later
		/// OverrideBitmap call on this instance does nothing.
		/// </summary>
		public BitmapCursor(Bitmap bmp,int HotSpotX,int HotSpotY)
		{
			iconInfo = new ICONINFO();
			iconInfo.fIcon = false;
			iconInfo.xHotspot = (uint)HotSpotX;
			iconInfo.yHotspot = (uint)HotSpotY;
			iconInfo.hbmMask = bmp.GetHbitmap();
			iconInfo.hbmColor = bmp.GetHbitmap();
			Create();
		}
		public BitmapCursor(Bitmap bmp,System.Windows.Forms.Cursor Cursor)
		{
			CreateFromBitmap(bmp,Cursor);
		}

		public BitmapCursor(Bitmap bgbmp, Bitmap bmp, System.Collections.ArrayList lines, Font font, Color color, System.Windows.Forms.Cursor Cursor)
		{
			CreateFromBitmap(bgbmp,bmp,lines,font,color,Cursor);
		}		
		public BitmapCursor(Bitmap bmp,string str,Font font,Color color,System.Windows.Forms.Cursor Cursor)
		{
			CreateFromBitmap(bmp,str,font,color,Cursor);
		}

		/// <summary>
		/// Clears m_str and m_strings so that OverrideBitmap later replays this plain variant.
		/// </summary>
		public void CreateFromBitmap(Bitmap bmp,System.Windows.Forms.Cursor Cursor)
		{
			try
			{
				m_lastBitmap = bmp;
				m_str = "";
				m_strings = null;
				iconInfo = new ICONINFO();
				iconInfo.fIcon = false;
				iconInfo.xHotspot = 0;
				iconInfo.yHotspot = 0;
				// Drawing on a clone leaves the caller's bitmap unchanged. The overlay cursor is
				// drawn at the top-left corner, at its native size.
				using (Bitmap TempBmp = bmp.Clone() as System.Drawing.Bitmap)
				{
					using (Graphics g = Graphics.FromImage(TempBmp))
					{
						Cursor.Draw(g, new Rectangle(new Point(0, 0), Cursor.Size));
					}
					iconInfo.hbmMask = TempBmp.GetHbitmap();
					iconInfo.hbmColor = TempBmp.GetHbitmap();
					Create();
				}
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
				cursor = System.Windows.Forms.Cursors.Default;
			}
		}
		public void CreateFromBitmap(Bitmap bmp, string str, Font font , Color color, System.Windows.Forms.Cursor Cursor)
		{
			try
			{
				m_lastBitmap = bmp;
				m_str = str;
				m_strings = null;
				m_font = font;
				m_color = color;
				iconInfo = new ICONINFO();
				iconInfo.fIcon = false;
				iconInfo.xHotspot = 0;
				iconInfo.yHotspot = 0;
				using (System.Drawing.Bitmap TempBmp = bmp.Clone() as System.Drawing.Bitmap)
				{
					using (Graphics g = Graphics.FromImage(TempBmp))
					{
						SizeF sz = g.MeasureString(str, font);
						// Centres the text on the bitmap. For example, with a 64-pixel-wide bitmap
						// and text measured at 40 pixels, x is (64 - 40) / 2 = 12. Text wider than
						// the bitmap gives a negative x and is clipped on both sides.
						float x = (float)(bmp.Width - sz.Width) / 2;
						float y = (float)(bmp.Height - sz.Height) / 2;
						using (SolidBrush brush = new SolidBrush(color))
							g.DrawString(str, font, brush, new RectangleF(x, y, sz.Width, sz.Height));
						// The cursor is drawn after the text, so it always appears on top of it.
						Cursor.Draw(g, new Rectangle(new Point(0, 0), Cursor.Size));
					}
					iconInfo.hbmMask = TempBmp.GetHbitmap();
					iconInfo.hbmColor = TempBmp.GetHbitmap();
					Create();
				}
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
				cursor = System.Windows.Forms.Cursors.Default;
			}
		}
		/// <summary>
		/// GetThumbnailImage requires an abort delegate. Returning false means the thumbnail is
		/// never aborted.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return false;
		}
		public void CreateFromBitmap(Bitmap bgBmp, Bitmap bmp, System.Collections.ArrayList lines, Font font, Color color, System.Windows.Forms.Cursor Cursor)
		{
			try
			{
				m_lastBitmap = bmp;
				m_lastBGBitmap = bgBmp;
				m_str = "";
				m_strings = lines;
				m_font = font;
				m_color = color;
				iconInfo = new ICONINFO();
				iconInfo.fIcon = false;
				iconInfo.xHotspot = 0;
				iconInfo.yHotspot = 0;
				// The background is stretched to exactly 80 by (bmp.Height + 40) pixels, whatever
				// its aspect ratio.
				int width = 80;
				int height = bmp.Height + 40;
				System.Drawing.Image.GetThumbnailImageAbort myCallback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
				using (Image myThumbnail = bgBmp.GetThumbnailImage(width, height, myCallback, IntPtr.Zero))
				using (Bitmap TempBmp = myThumbnail.Clone() as System.Drawing.Bitmap)
				{
					using (Graphics g = Graphics.FromImage(TempBmp))
					{
					float y = 0;
					// Lines are stacked from the top, each centred horizontally, and y grows by
					// each measured height. Every item must be a string. A null list throws inside
					// the try and leaves the default cursor in place.
					for (int i=0;i<lines.Count;i++)
					{
						string s = (string) lines[i];
						SizeF sz = g.MeasureString(s, font);
						float x = (float) (TempBmp.Width - sz.Width) / 2;
						RectangleF r = new RectangleF(x, y, sz.Width, sz.Height);
						y += sz.Height;
						using (SolidBrush brush = new SolidBrush(color))
							g.DrawString(s, font, brush, r);
					}
					// bmp is placed below the last line. For example, a 32×32 bmp gives an 80×72
					// thumbnail, and after two lines of 15 pixels it lands at x = (80 - 32) / 2 =
					// 24, y = 30. The division is integer division, so an odd difference is
					// rounded down.
					RectangleF textRect = new RectangleF((myThumbnail.Width - bmp.Width) / 2, y, bmp.Width, bmp.Height);
					g.DrawImage(bmp, textRect);
					Cursor.Draw(g, new Rectangle(new Point(0, 0), Cursor.Size));
				}
					iconInfo.hbmMask = TempBmp.GetHbitmap();
					iconInfo.hbmColor = TempBmp.GetHbitmap();
					Create();
				}
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
				cursor = System.Windows.Forms.Cursors.Default;
			}
		}
		/// <summary>
		/// Rebuilds the last picture with a new overlay cursor. No saved text and no lines select
		/// the plain variant, a saved line list selects the thumbnail variant, and otherwise the
		/// single-string variant is used.
		/// </summary>
		public void OverrideBitmap(System.Windows.Forms.Cursor Cursor)
		{
			if (m_lastBitmap!=null)
			{
				if (m_str=="" && m_strings==null)
 					CreateFromBitmap(m_lastBitmap,Cursor);
				else
				{
					if (m_strings!=null)
 						CreateFromBitmap(m_lastBGBitmap,m_lastBitmap,m_strings,m_font,m_color,Cursor);
					else
 						CreateFromBitmap(m_lastBitmap,m_str,m_font,m_color,Cursor);
				}
			}
		}
		~BitmapCursor()
		{
			Dispose(false);
		}
		/// <summary>
		/// Both paths only destroy the icon handle, and any exception from doing so is swallowed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (handle != IntPtr.Zero)
					DestroyIcon(handle);
			}
			catch
			{
			}
		}
		public System.Windows.Forms.Cursor Cursor
		{
			get
			{
				return cursor;
			}
		}
		#region IDisposable memebers
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}
		#endregion
	}
}
