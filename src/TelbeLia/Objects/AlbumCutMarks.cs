/*
 * Stores the cut mark settings: a show flag for each of the four corners, a size and a location
 * for each side, and bleed settings. Copy assigns every field from another instance and IsEqual
 * compares them one by one. As a result, an instance made by the copy constructor is reported
 * equal to its source.
 */
using System.Xml.Schema;
using System.Windows.Forms;

namespace TelbeLia.Objects
{
	public class AlbumCutMarks
	{
		#region Members ( C )
		protected bool m_showTopLeft = false;
		protected bool m_showTopRight = false;
		protected bool m_showBottomLeft = false;
		protected bool m_showBottomRight = false;
		/// <summary>
		/// Sizes start at 0.2 for top and left and 0 for bottom and right, the same defaults as the
		/// cut mark sizes in AlbumCoverMarks.
		/// </summary>
		protected double m_sizeTop = 0.2;
		protected double m_sizeBottom = 0;
		protected double m_sizeLeft = 0.2;
		protected double m_sizeRight = 0;
		protected double m_locTop = 0;
		protected double m_locBottom = 0;
		protected double m_locLeft = 0;
		protected double m_locRight = 0;
		protected bool m_fullBleed = false;
		protected double m_fullBleedSize = 0.2;
		#endregion

		#region Getters-Setters ( C )
		public bool ShowTopLeft { get { return m_showTopLeft; } set { m_showTopLeft = value; } }
		public bool ShowTopRight { get { return m_showTopRight; } set { m_showTopRight = value; } }
		public bool ShowBottomLeft { get { return m_showBottomLeft; } set { m_showBottomLeft = value; } }
		public bool ShowBottomRight { get { return m_showBottomRight; } set { m_showBottomRight = value; } }
		public double SizeTop { get { return m_sizeTop; } set { m_sizeTop = value; } }
		public double SizeBottom { get { return m_sizeBottom; } set { m_sizeBottom = value; } }
		public double SizeLeft { get { return m_sizeLeft; } set { m_sizeLeft = value; } }
		public double SizeRight { get { return m_sizeRight; } set { m_sizeRight = value; } }
		public double LocTop { get { return m_locTop; } set { m_locTop = value; } }
		public double LocBottom { get { return m_locBottom; } set { m_locBottom = value; } }
		public double LocRight { get { return m_locRight; } set { m_locRight = value; } }
		public double LocLeft { get { return m_locLeft; } set { m_locLeft = value; } }
		/// <summary>
		/// FullBleed is a separate switch from FullBleedSize; the size keeps its 0.2 default
		/// whether or not bleed is on.
		/// </summary>
		public bool FullBleed { get { return m_fullBleed; } set { m_fullBleed = value; } }
		public double FullBleedSize { get { return m_fullBleedSize; } set { m_fullBleedSize = value; } }
		#endregion
	
		#region Construction ( C )
		public AlbumCutMarks() { }
		public AlbumCutMarks( AlbumCutMarks cutMarks )
		{
			Copy(cutMarks);
		}
		#endregion

		#region Copy ( C ) 
		/// <summary>
		/// All fields are bools and doubles, so this is a full value copy and nothing is shared
		/// with data afterwards.
		/// </summary>
		public void Copy( AlbumCutMarks data )
		{
			m_showBottomLeft = data.m_showBottomLeft; 
			m_showTopLeft = data.m_showTopLeft;
			m_showTopRight = data.m_showTopRight;
			m_showBottomLeft = data.m_showBottomLeft;
			m_showBottomRight = data.m_showBottomRight;
			m_sizeTop = data.m_sizeTop;
			m_sizeBottom = data.m_sizeBottom;
			m_sizeLeft = data.m_sizeLeft;
			m_sizeRight = data.m_sizeRight ;
			m_locTop = data.m_locTop;
			m_locBottom = data.m_locBottom;
			m_locLeft = data.m_locLeft;
			m_locRight = data.m_locRight;
			m_fullBleed = data.m_fullBleed;
			m_fullBleedSize = data.m_fullBleedSize;
		}
		#endregion

		#region IsEqual ( C )
		public bool IsEqual( AlbumCutMarks data )
		{
			// Doubles are compared with exact !=, so a size computed as 0.1 + 0.1 + 0.1 does not
			// equal one entered as 0.3, and IsEqual returns false.
			if( m_showBottomLeft != data.m_showBottomLeft  || 
				m_showTopLeft != data.m_showTopLeft ||
				m_showTopRight != data.m_showTopRight ||
				m_showBottomLeft != data.m_showBottomLeft ||
				m_showBottomRight != data.m_showBottomRight ||
				m_sizeTop != data.m_sizeTop ||
				m_sizeBottom != data.m_sizeBottom ||
				m_sizeLeft != data.m_sizeLeft ||
				m_sizeRight != data.m_sizeRight  ||
				m_locTop != data.m_locTop ||
				m_locBottom != data.m_locBottom ||
				m_locLeft != data.m_locLeft ||
				m_locRight != data.m_locRight ||
				m_fullBleed != data.m_fullBleed ||
				m_fullBleedSize != data.m_fullBleedSize )
				return false;

			// Reached only when all fourteen fields match.
			return true;
		}
		#endregion
	}
}
