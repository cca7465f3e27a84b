/*
 * Describes one album type: its size, page count range, binding, folding margins, cover options,
 * order quantities and feature flags. It owns four settings objects (print data, cut marks, cover
 * marks and margin text) and lists of covers, preview pictures and finishing methods. Copy makes a
 * deep copy by building each owned object and list element through its own copy constructor.
 * IsEqual checks the same fields and then compares the lists element by element in order. Helper
 * members derive the spine text rotation, the hide-template-sets flag, the count of editable cover
 * pages and a product key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TelbeLia.Objects
{
	/// <summary>
	/// Summary description for AlbumTypeData.
	/// </summary>
	public class AlbumTypeData
	{
		#region Members ( C )
		/// <summary>
		/// Chooses the direction of automatic spine text; DynamicSpineRotate turns it into a
		/// rotation, and None gives 0.
		/// </summary>
		public enum SpineAutoTextType { None = 0, FromTopToButtom, FromBottomToTop }
		/// <summary>
		/// Values 1 and 2 are separate bits, so both features can be set at once as 3;
		/// HideTemplateSets tests bit 1.
		/// </summary>
		public enum AlbumTypeFeatures { None = 0, HideTemplateSetsFormEndUser = 1, NotAutoFill = 2 }

		protected EditableCoverTypes m_editableCoverType = EditableCoverTypes.NonPrintableCover;
		protected AlbumProductTypes m_productType = AlbumProductTypes.None;
		protected string m_name = "";
		protected string m_description = "";
		protected string m_category = "";
		protected string m_backgroundFolder = "";
		/// <summary>
		/// A new album type defaults to a size of 10 by 15; the setters store any value as given.
		/// </summary>
		protected double m_width = 10;
		protected double m_height = 15;
	
		protected int m_minPageCount = 1;
		protected int m_maxPageCount = 10;
		protected BindingMethodTypes m_bindingMethod = BindingMethodTypes.Spread;
		protected bool m_editableCover = false;
		protected bool m_editableInsideCover = false;
		protected double m_printedCoverSizeX = 0;
		protected double m_printedCoverSizeY = 0;
		protected string m_templateSetName = "";
		protected string m_bindingInstructions = "";
		/// <summary>
		/// RightToLeft swaps the two rotations that DynamicSpineRotate returns.
		/// </summary>
		protected bool m_rightToLeft = false;
		protected double m_coverFoldingLeft = 0;
		protected double m_coverFoldingRight = 0;
		protected double m_coverFoldingTop = 0;
		protected double m_coverFoldingBottom = 0;
		protected double m_innerFoldingLeft = 0;
		protected double m_innerFoldingRight = 0;
		protected double m_innerFoldingTop = 0;
		protected double m_innerFoldingBottom = 0;
		protected int m_orderQuantityMin = 1;
		protected int m_orderQuantityIncrement = 1;

		/// <summary>
		/// The four owned settings objects start null, but both constructors fill them. The default
		/// constructor creates fresh ones and the copy constructor gets copies through Copy, so an
		/// instance from either constructor holds all four.
		/// </summary>
		protected AlbumPrintData m_printData = null;
		protected AlbumCutMarks m_cutMarks = null;
		protected AlbumCoverMarks m_coverMarks = null;
		protected AlbumMarginText m_albumText = null;
		/// <summary>
		/// Defaults to FromTopToButtom, so a new left-to-right type has DynamicSpineRotate 90.
		/// </summary>
		protected SpineAutoTextType m_spineAutoText = SpineAutoTextType.FromTopToButtom;
		protected AlbumTypeFeatures m_features = AlbumTypeFeatures.None;

		/// <summary>
		/// Two lists are untyped ArrayLists. Copy and IsEqual cast their elements to AlbumCoverData
		/// and PreviewPictureData, so an element of another type makes them throw
		/// InvalidCastException.
		/// </summary>
		protected ArrayList m_albumCovers = new ArrayList();
		protected ArrayList m_previewPictures = new ArrayList();
		protected List<AlbumFinishingData> m_finishingMethods = new List<AlbumFinishingData>();
		#endregion

		#region Getters-Setters ( C ) 
		/// <summary>
		/// FromBottomToTop gives 270 for left-to-right albums and 90 for right-to-left ones.
		/// FromTopToButtom gives the opposite pair, 90 and 270, so right-to-left flips the rotation
		/// by 180. None gives 0.
		/// </summary>
		public int DynamicSpineRotate
		{
			get
			{
				switch(m_spineAutoText)
				{
					case SpineAutoTextType.FromBottomToTop:
						return m_rightToLeft ? 90 : 270;
					case SpineAutoTextType.FromTopToButtom:
						return m_rightToLeft ? 270 : 90;
					default:
						return 0;
				}
			}
		}
		public string Name { get { return m_name; } set { m_name = value; } }
		public string Description { get { return m_description; } set { m_description = value; } }
		public string Category { get { return m_category; } set { m_category = value; } }
		public string BackgroundFolder { get { return m_backgroundFolder; } set { m_backgroundFolder = value; } }
		public double Width { get { return m_width; } set { m_width = value; } }
		public double Height { get { return m_height; } set { m_height = value; } }
		
		public double CoverFoldingLeft { get { return m_coverFoldingLeft; } set { m_coverFoldingLeft = value; } }
		public double CoverFoldingRight { get { return m_coverFoldingRight; } set { m_coverFoldingRight = value; } }
		public double CoverFoldingTop { get { return m_coverFoldingTop; } set { m_coverFoldingTop = value; } }
		public double CoverFoldingBottom { get { return m_coverFoldingBottom; } set { m_coverFoldingBottom = value; } }
		public double InnerFoldingLeft { get { return m_innerFoldingLeft; } set { m_innerFoldingLeft = value; } }
		public double InnerFoldingRight { get { return m_innerFoldingRight; } set { m_innerFoldingRight = value; } }
		public double InnerFoldingTop { get { return m_innerFoldingTop; } set { m_innerFoldingTop = value; } }
		public double InnerFoldingBottom { get { return m_innerFoldingBottom; } set { m_innerFoldingBottom = value; } }
		public int MinPageCount { get { return m_minPageCount; } set { m_minPageCount = value; } }
		public int MaxPageCount { get { return m_maxPageCount; } set { m_maxPageCount = value; } }

		public int OrderQuantityMin { get { return m_orderQuantityMin; } set { m_orderQuantityMin = value; } }
		public int OrderQuantityIncrement { get { return m_orderQuantityIncrement; } set { m_orderQuantityIncrement = value; } }

		/// <summary>
		/// Setters replace the list outright, so the caller's list becomes the one this object
		/// holds.
		/// </summary>
		public ArrayList AlbumCovers { get { return m_albumCovers; } set { m_albumCovers = value; } }
		public ArrayList PreviewPictures { get { return m_previewPictures; } set { m_previewPictures = value; } }

		/// <summary>
		/// Example: Features = HideTemplateSetsFormEndUser | NotAutoFill is 3, and 3 &amp; 1 = 1,
		/// so this returns true; with NotAutoFill alone, 2 &amp; 1 = 0 and it returns false.
		/// </summary>
		public bool HideTemplateSets { get { return (Features & AlbumTypeFeatures.HideTemplateSetsFormEndUser )!=0; } }

		public List<AlbumFinishingData> FinishingMethods { get { return m_finishingMethods; } set { m_finishingMethods = value; } }

		public BindingMethodTypes BindingMethod { get { return m_bindingMethod; } set { m_bindingMethod = value; } }
		/// <summary>
		/// These setters store the given object itself, so an assigned settings object stays shared
		/// with the caller until Copy on this instance replaces it with a copy.
		/// </summary>
		public AlbumPrintData PrintData { get { return m_printData; } set { m_printData = value; } }
		public AlbumCutMarks CutMarks { get { return m_cutMarks; } set { m_cutMarks = value; } }
		public AlbumCoverMarks CoverMarks { get { return m_coverMarks; } set { m_coverMarks = value; } }
		public AlbumMarginText AlbumMarginText { get { return m_albumText; } set { m_albumText = value; } }
		public EditableCoverTypes EditableCoverType { get { return m_editableCoverType; } set { m_editableCoverType = value; } }

		public AlbumProductTypes AlbumProductType { get { return m_productType; } set { m_productType = value; } }

		public bool EditableCover { get { return m_editableCover; } set { m_editableCover = value; } }
		public bool EditableInsideCover { get { return m_editableInsideCover; } set { m_editableInsideCover = value; } }
		
		public double PrintedCoverSizeY { get { return m_printedCoverSizeY; } set { m_printedCoverSizeY = value; } }
		public double PrintedCoverSizeX { get { return m_printedCoverSizeX; } set { m_printedCoverSizeX = value; } }
		
		public string TemplateSetName { get { return m_templateSetName; } set { m_templateSetName = value; } }
		public string BindingInstruction { get { return m_bindingInstructions; } set { m_bindingInstructions = value; } }
		
		public bool RightToLeft { get { return m_rightToLeft; } set { m_rightToLeft = value; } }
		public SpineAutoTextType SpineAutoText{ get { return m_spineAutoText; } set { m_spineAutoText = value; } }
		
		public AlbumTypeFeatures Features { get { return m_features; } set { m_features = value;} }
		#endregion

		#region Construction ( C )
		/// <summary>
		/// Creates the four owned settings objects with their defaults; the list fields already
		/// start empty from their initializers.
		/// </summary>
		public AlbumTypeData() 
		{
			m_printData = new AlbumPrintData();
			m_cutMarks = new AlbumCutMarks();
			m_coverMarks = new AlbumCoverMarks();
			m_albumText = new AlbumMarginText();
		}

		/// <summary>
		/// Does not run the default constructor; Copy creates every owned object and list itself.
		/// </summary>
		public AlbumTypeData( AlbumTypeData data)
		{
			Copy(data);
		}
		#endregion
  
		#region Copy ( C ) 
		public void Copy( AlbumTypeData data )
		{
			// Scalars and strings are assigned directly; strings are immutable, so later changes
			// to either object's strings do not reach the other.
			m_name = data.m_name;
			m_description = data.m_description;
			m_category = data.m_category;
			m_backgroundFolder = data.m_backgroundFolder;
			m_rightToLeft = data.m_rightToLeft;
			m_width = data.m_width;
			m_height = data.m_height;
			
			m_minPageCount = data.m_minPageCount;
			m_maxPageCount = data.m_maxPageCount;
			m_bindingMethod = data.m_bindingMethod;
			m_editableCover = data.m_editableCover;
			m_editableCoverType = data.m_editableCoverType;
				
			m_productType = data.m_productType;

			m_editableInsideCover = data.m_editableInsideCover;
			m_printedCoverSizeX = data.m_printedCoverSizeX;
			m_printedCoverSizeY = data.m_printedCoverSizeY;
			m_templateSetName = data.m_templateSetName;
			m_bindingInstructions = data.m_bindingInstructions;

			m_coverFoldingLeft = data.m_coverFoldingLeft;
			m_coverFoldingRight = data.m_coverFoldingRight;
			m_coverFoldingTop = data.m_coverFoldingTop;
			m_coverFoldingBottom = data.m_coverFoldingBottom;
			m_innerFoldingLeft = data.m_innerFoldingLeft;
			m_innerFoldingRight = data.m_innerFoldingRight;
			m_innerFoldingTop = data.m_innerFoldingTop;
			m_innerFoldingBottom = data.m_innerFoldingBottom;

			m_spineAutoText = data.m_spineAutoText;

			m_orderQuantityMin = data.m_orderQuantityMin;
			m_orderQuantityIncrement = data.m_orderQuantityIncrement;
			
			m_features = data.m_features;

			// Each owned object is rebuilt through its copy constructor, so editing the copy's cut
			// marks or margin text leaves data untouched.
			m_printData = new AlbumPrintData( data.m_printData );
			m_cutMarks = new AlbumCutMarks( data.m_cutMarks );
			m_coverMarks = new AlbumCoverMarks( data.m_coverMarks );
			m_albumText = new AlbumMarginText( data.m_albumText );
			
			// Each list is replaced with a new one holding copies of data's elements in the same
			// order, so adding, removing or editing entries on either side does not affect the
			// other.
			m_albumCovers = new ArrayList();
			for( int i = 0; i < data.AlbumCovers.Count; i++ )
			{
				AlbumCoverData oData = (AlbumCoverData)data.AlbumCovers[i];
				AlbumCoverData oNewData = new AlbumCoverData( oData );
				m_albumCovers.Add( oNewData );
			}

			m_previewPictures = new ArrayList();
			for( int i = 0; i < data.PreviewPictures.Count; i++ )
			{
				PreviewPictureData oData = (PreviewPictureData)data.PreviewPictures[i];
				PreviewPictureData oNewData = new PreviewPictureData( oData );
				m_previewPictures.Add( oNewData );
			}

			m_finishingMethods = new List<AlbumFinishingData>();
			for( int i = 0; i < data.m_finishingMethods.Count; i++ )
			{
				AlbumFinishingData oData = (AlbumFinishingData)data.m_finishingMethods[i];
				AlbumFinishingData oNewData = new AlbumFinishingData( oData );
				m_finishingMethods.Add( oNewData );
			}
		}
		#endregion

		#region IsEqual ( C )
		public bool IsEqual( AlbumTypeData data )
		{
			// Scalar fields are compared first, and the four owned objects through their own
			// IsEqual. Doubles use exact !=, so a width of 10 and one of 10.0000001 differ.
			if( m_name != data.m_name || m_description != data.m_description || 
				m_category != data.m_category || m_rightToLeft != data.m_rightToLeft ||
				m_width != data.m_width || m_height != data.m_height || 
				!m_printData.IsEqual( data.m_printData ) ||	!m_cutMarks.IsEqual( data.m_cutMarks ) ||
				!m_coverMarks.IsEqual( data.m_coverMarks ) || !m_albumText.IsEqual( data.m_albumText ) ||  
				m_minPageCount != data.m_minPageCount || m_maxPageCount != data.m_maxPageCount || 
				m_bindingMethod != data.m_bindingMethod || m_editableCover != data.m_editableCover ||
				m_editableCoverType != data.m_editableCoverType ||m_productType != data.m_productType ||
				
				m_editableInsideCover != data.m_editableInsideCover || 
				m_printedCoverSizeX != data.m_printedCoverSizeX || 
				m_printedCoverSizeY != data.m_printedCoverSizeY ||
				m_templateSetName != data.m_templateSetName ||
				
				m_coverFoldingLeft != data.m_coverFoldingLeft ||
				m_coverFoldingRight != data.m_coverFoldingRight ||
				m_coverFoldingTop != data.m_coverFoldingTop ||
				m_coverFoldingBottom != data.m_coverFoldingBottom ||
				m_innerFoldingLeft != data.m_innerFoldingLeft ||
				m_innerFoldingRight != data.m_innerFoldingRight ||
				m_innerFoldingTop != data.m_innerFoldingTop ||
				m_innerFoldingBottom != data.m_innerFoldingBottom ||
				m_bindingInstructions != data.m_bindingInstructions ||
				m_backgroundFolder != data.m_backgroundFolder ||
				
				m_spineAutoText != data.m_spineAutoText ||
				
				m_orderQuantityMin != data.m_orderQuantityMin ||
				m_orderQuantityIncrement != data.m_orderQuantityIncrement ||
				
				m_features != data.m_features
				)						
				return false;

			// Counts are checked before the element loops, which index this object's lists with
			// indices from data's lists; equal counts keep those indices in range.
			if( m_albumCovers.Count != data.m_albumCovers.Count )
				return false;

			if( m_previewPictures.Count != data.m_previewPictures.Count )
				return false;

			if( m_finishingMethods.Count != data.m_finishingMethods.Count )
				return false;

			// Elements are compared by position, so the same covers in a different order make
			// IsEqual return false.
			for( int i = 0; i < data.AlbumCovers.Count; i++ )
			{
				AlbumCoverData oData = (AlbumCoverData)this.AlbumCovers[i];
				AlbumCoverData oNewData = (AlbumCoverData)data.AlbumCovers[i];
				if( !oData.IsEqual( oNewData ) )
					return false;
			}

			for( int i = 0; i < data.PreviewPictures.Count; i++ )
			{
				PreviewPictureData oData = (PreviewPictureData)this.PreviewPictures[i];
				PreviewPictureData oNewData = (PreviewPictureData)data.PreviewPictures[i];
				if( !oData.IsEqual( oNewData ) )
					return false;
			}

			// Finishing methods sit in a typed List, so no cast is needed here, unlike the two
			// ArrayLists above.
			for( int i = 0; i < data.m_finishingMethods.Count; i++ )
			{
				AlbumFinishingData oData = this.m_finishingMethods[i];
				AlbumFinishingData oNewData = data.m_finishingMethods[i];
				if( !oData.IsEqual( oNewData ) )
					return false;
			}
			// Reached only when every scalar, owned object and list element matches.
			return true;
		}
		#endregion

		/// <summary>
		/// Returns how many editable cover pages are enabled: 0 with neither flag, 1 with either
		/// EditableCover or EditableInsideCover, and 2 with both.
		/// </summary>
		public static int GetFirstMiddlePage(AlbumTypeData albumTypeData)
		{
			int nPage = 0;

			if(albumTypeData.EditableCover) 
				nPage++;

			if(albumTypeData.EditableInsideCover) 
				nPage++;
			
			return nPage;
		}

		/// <summary>
		/// The product key of this album type, as coupons and finishings name their products:
		/// the same key as TelbeLia.Utilities.Utilities.GetProcuctKey gives.
		/// </summary>
		public string GetProcuctKey()
		{
			// Trims surrounding whitespace and lowercases with the current culture, so " Classic
			// Album " becomes "classic album"; inner spaces are kept.
			return Name.Trim().ToLower();
		}
	}
}
