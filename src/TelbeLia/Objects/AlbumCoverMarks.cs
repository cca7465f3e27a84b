/*
 * Stores the mark settings of a cover: which marks show, their sizes and offsets, bleed, spine and
 * folding marks, and the cover's physical size. Copy and IsEqual do not list the fields. They walk
 * the class's public properties by reflection, so a new read-write property is copied and compared
 * without further code.
 */
using System.Reflection; 

namespace TelbeLia.Objects
{
	public class AlbumCoverMarks
	{
		#region Members ( C ) 
		/// <summary>
		/// The values are distinct powers of two, so they can be combined with | and each keeps its
		/// own bit: CoverMark | CutMarkTopLeft | CutMarkBottomRight is 1 + 2 + 16 = 19.
		/// </summary>
		public enum CoverMarks
		{
			None,
			CoverMark = 1,
			CutMarkTopLeft = 2,
			CutMarkTopRight = 4,
			CutMarkBottomLeft = 8,
			CutMarkBottomRight = 16
		}
		/// <summary>
		/// Defaults to None, so no cover or cut mark is selected until ShowCoverMarks is set.
		/// </summary>
		protected CoverMarks m_showCoverMarks = CoverMarks.None;
		protected double m_coverMarkWidth = 0.2;
		protected double m_coverMarkHeight = 0.2;
		protected double m_cutMarkSizeTop = 0.2; 
		protected double m_cutMarkSizeBottom = 0; 
		protected double m_cutMarkSizeLeft = 0.2; 
		protected double m_cutMarkSizeRight = 0; 
		protected double m_cutMarkOffsetTop = 0;
		protected double m_cutMarkOffsetBottom = 0;
		protected double m_cutMarkOffsetLeft = 0;
		protected double m_cutMarkOffsetRight = 0;
		protected bool m_fullBleed = false;
		protected double m_fullBleedSize = 0.2;
		protected bool m_showSpineMarks = false;
		protected double m_spineMarkHeight = 0.2;
		protected bool m_showFoldingMarks = false;
		protected double m_foldingMarkHeight = 0.2;
		protected double m_foldingSpace = 0;
		protected double m_coverPhisicalWidth = 0;
		protected double m_coverPhisicalHeight = 0;
		#endregion

		#region Getters-Setters ( C ) 
		public CoverMarks ShowCoverMarks { get { return m_showCoverMarks; } set { m_showCoverMarks = value; } }
		public double CoverMarkWidth { get { return m_coverMarkWidth; } set { m_coverMarkWidth = value; } }
		public double CoverMarkHeight { get { return m_coverMarkHeight; } set { m_coverMarkHeight = value; } }
		public double CutMarkSizeTop { get { return m_cutMarkSizeTop; } set { m_cutMarkSizeTop = value; } }
		public double CutMarkSizeBottom { get { return m_cutMarkSizeBottom; } set { m_cutMarkSizeBottom = value; } }
		public double CutMarkSizeLeft { get { return m_cutMarkSizeLeft; } set { m_cutMarkSizeLeft = value; } }
		public double CutMarkSizeRight { get { return m_cutMarkSizeRight; } set { m_cutMarkSizeRight = value; } }
		public double CutMarkOffsetTop { get { return m_cutMarkOffsetTop; } set { m_cutMarkOffsetTop = value; } }
		public double CutMarkOffsetBottom { get { return m_cutMarkOffsetBottom; } set { m_cutMarkOffsetBottom = value; } }
		public double CutMarkOffsetLeft { get { return m_cutMarkOffsetLeft; } set { m_cutMarkOffsetLeft = value; } }
		public double CutMarkOffsetRight { get { return m_cutMarkOffsetRight; } set { m_cutMarkOffsetRight = value; } }
		public bool FullBleed { get { return m_fullBleed; } set { m_fullBleed = value; } }
		public double FullBleedSize { get { return m_fullBleedSize; } set { m_fullBleedSize = value; } }
		public bool ShowSpineMarks { get { return m_showSpineMarks; } set { m_showSpineMarks = value; } }
		public double SpineMarkHeight { get { return m_spineMarkHeight; } set { m_spineMarkHeight = value; } }
		public bool ShowFoldingMarks { get { return m_showFoldingMarks; } set { m_showFoldingMarks = value; } }
		public double FoldingMarkHeight { get { return m_foldingMarkHeight; } set { m_foldingMarkHeight = value; } }
		public double FoldingSpace { get { return m_foldingSpace; } set { m_foldingSpace = value; } }
		public double CoverPhisicalWidth { get { return m_coverPhisicalWidth; } set { m_coverPhisicalWidth = value; } }
		public double CoverPhisicalHeight { get { return m_coverPhisicalHeight; } set { m_coverPhisicalHeight = value; } }
		#endregion

		#region Construction ( C ) 
		public AlbumCoverMarks ( ) { }
		public AlbumCoverMarks( AlbumCoverMarks albumCoverMarks )
		{
			Copy(albumCoverMarks);
		}
		#endregion

		#region Copy ( C ) 
		/// <summary>
		/// Reads each public property of this instance's runtime type from albumCoverMarks and
		/// writes it into this one. All properties here are enums, doubles or bools, so afterwards
		/// the copy shares no mutable state with the source.
		/// </summary>
		public void Copy(AlbumCoverMarks albumCoverMarks)
		{
			PropertyInfo[] properties = this.GetType().GetProperties();
			for( int i = 0; i < properties.Length; i++ )				
				properties[i].SetValue( this, properties[i].GetValue( albumCoverMarks, null ), null );
		}

		public bool IsEqual( AlbumCoverMarks data )
		{
			// Array.Exists looks for a property whose boxed values differ under object.Equals, and
			// the result is negated. For example, CutMarkSizeTop 0.2 against 0.3 makes Exists true
			// and IsEqual false; with no differing property IsEqual returns true.
			return !System.Array.Exists( this.GetType().GetProperties(), p => !Equals( p.GetValue( this, null ), p.GetValue( data, null ) ) );
		}
		#endregion
	}
}
