/*
 * Describes text printed in an album's margin: its font, color, alignment, and anchor with a
 * position. Flags choose what to print: order, page, customer, free text, date, barcode, copies
 * count and spine width. It also holds the free text and a preview string. Copy and IsEqual cover
 * all fifteen fields.
 */
using System;
using System.Drawing;

namespace TelbeLia.Objects
{
	public class AlbumMarginText
	{
		#region Members ( C )
		/// <summary>
		/// Each instance creates its own default Font, Arial at 8.5 points.
		/// </summary>
		protected Font m_font = new Font("Arial", 8.5f);
		protected Color m_fontColor = Color.Black;
		protected TextAlignTypes m_alignType = TextAlignTypes.Left;
		protected AnchorTypes m_locType = AnchorTypes.Left;
		protected double m_loc = 0;
		protected bool m_printOrder = false;
		protected bool m_printPage = false;
		protected bool m_printCust = false;
		protected bool m_printFree = false;
		protected bool m_printDate = false;
		protected bool m_printBarcode = false;
		protected bool m_printCopiesCount = false;
		protected bool m_printSpineWidth = false;
		protected string m_freeText = "";
		protected string m_textPreview = "";
		#endregion 

		#region Construction ( C )
		public AlbumMarginText() {}
		public AlbumMarginText( AlbumMarginText data ) 
		{
			Copy(data);
		}
		#endregion
  
		#region Copy ( C ) 
		public void Copy( AlbumMarginText data )
		{
			// Clones the font so the copy owns a separate Font object; disposing or replacing one
			// leaves the other intact.
			m_font = (Font)data.m_font.Clone();
			// FromArgb(255, color) keeps the source's red, green and blue but sets alpha to 255,
			// so the copy's color is always fully opaque and is a plain ARGB color rather than a
			// named one.
			m_fontColor = Color.FromArgb( 255, data.m_fontColor);
			m_locType = data.m_locType;
			m_loc = data.m_loc;
			m_printOrder = data.m_printOrder;
			m_printPage = data.m_printPage;
			m_printCust = data.m_printCust;
			m_printFree = data.m_printFree;
			m_printDate = data.m_printDate;
			m_printBarcode = data.m_printBarcode;
			m_printCopiesCount = data.m_printCopiesCount;
			m_printSpineWidth = data.m_printSpineWidth;
			m_freeText = data.m_freeText;
			m_textPreview = data.m_textPreview;
			m_alignType = data.m_alignType;
		}

		#endregion

		#region IsEqual ( C )
		public bool IsEqual( AlbumMarginText data )
		{
			// Font.Equals compares font properties rather than references, so a clone equals its
			// source. Colors are compared through ToArgb, so Color.Black and Color.FromArgb(255,
			// 0, 0, 0) count as equal even though Color.Equals would not.
			if( !m_font.Equals( data.m_font ) || m_fontColor.ToArgb() != data.m_fontColor.ToArgb() ||
				m_locType != data.m_locType || m_loc != data.m_loc ||
				m_printOrder != data.m_printOrder || m_printPage != data.m_printPage ||
				m_printCust != data.m_printCust || m_printFree != data.m_printFree ||
				m_printDate != data.m_printDate || m_printCopiesCount != data.m_printCopiesCount ||
				m_printSpineWidth != data.m_printSpineWidth || m_printBarcode != data.m_printBarcode ||  
				m_textPreview != data.m_textPreview || m_freeText != data.m_freeText || m_alignType != data.m_alignType )
				return false;

			return true;
		}
		#endregion

		#region Getters-Setters ( C ) 
		/// <summary>
		/// The setter stores the given Font itself, not a clone, so the caller and this object
		/// share it.
		/// </summary>
		public Font FontData { get { return m_font; } set { m_font = value; } }
		public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }
		public TextAlignTypes AlignType { get { return m_alignType; } set { m_alignType = value; } }
		public double Loc { get { return m_loc; } set { m_loc = value; } }
		public AnchorTypes LocType { get { return m_locType; } set { m_locType = value; } }
		public bool PrintOrder { get { return m_printOrder; } set { m_printOrder = value; } }
		public bool PrintPage { get { return m_printPage; } set { m_printPage = value; } }
		public bool PrintCust { get { return m_printCust; } set { m_printCust = value; } }
		public bool PrintFree { get { return m_printFree; } set { m_printFree = value; } }
		public bool PrintDate { get { return m_printDate; } set { m_printDate = value; } }
		public bool PrintBarcode { get { return m_printBarcode; } set { m_printBarcode = value; } }
		public bool PrintCopiesCount { get { return m_printCopiesCount; } set { m_printCopiesCount = value; } }
		public bool PrintSpineWidth { get { return m_printSpineWidth; } set { m_printSpineWidth = value; } }
		public string FreeText { get { return m_freeText; } set { m_freeText = value; } }
		public string TextPreview { get { return m_textPreview; } set { m_textPreview = value; } }
		#endregion
	}
}
