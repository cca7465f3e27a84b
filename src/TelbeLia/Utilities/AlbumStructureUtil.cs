/*
 * Checks one album order on disk against its album product definition and, when the fix flag is
 * set, repairs it in place. CheckAlbum reads the order and collects installed font names, then
 * CheckAlbumType runs the folder, page-sequence, special-page and external-cover checks over the
 * order's shared page list and writes the order back in fix mode. Only if that stage returns true
 * does CheckElements open each page template and check fonts, masks, frames, pictures, backgrounds
 * and cliparts. Every check appends CRLF-terminated messages to m_error and returns false on
 * problems. Fixes remove, insert and reorder pages that later checks index into, so the call order
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CrossPlatform;
using TelbeLia.Files;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class AlbumStructureUtil
	{
		/// <summary>
		/// Holds the accumulated messages. CheckAlbum does not clear it, except that a failed order
		/// read replaces it with a single message.
		/// </summary>
		public string Error
			{
			get { return m_error; }
			}

		#region Private data

		private AlbumOrderData	m_albumOrder	= null;
		private AlbumTypeData	m_albumType		= null;
		private CommonConfigData m_commonConfig	= null;
		/// <summary>
		/// Names of all installed font families, filled by InitializeFonts. Text and RTF checks
		/// compare against them ignoring case.
		/// </summary>
		private List<string>	m_fonts			= new List<string>();
		private string	m_baseFolder			= "";
		private string	m_error					= "";
		/// <summary>
		/// When true, each check repairs what it finds instead of reporting it, and changed data is
		/// saved.
		/// </summary>
		private bool	m_fix					= false;

		#endregion

		public AlbumStructureUtil()
		{
		}

		/// <summary>
		/// Returns true only when the order file reads and both CheckAlbumType and CheckElements
		/// succeed. Any exception escaping a check is caught here and appended to Error.
		/// </summary>
		public bool CheckAlbum( CommonConfigData commonConfig, string orderNumber, string baseFolder, bool fix )
		{
			try
			{
				m_commonConfig	= commonConfig;
				m_baseFolder	= baseFolder;
				m_fix			= fix;

				FileAlbumOrder fileAlbumOrder	= new FileAlbumOrder();

				if( !fileAlbumOrder.ReadAlbumOrder( m_baseFolder, orderNumber, m_commonConfig.AlbumFolder ) )
				{
					m_error	= "Error reading the album order file: " + orderNumber + "\r\n";
					return false;
				}

				// Every later check reads and mutates this order object. In fix mode it is the
				// object that gets written back.
				m_albumOrder	= fileAlbumOrder.AlbumOrder;

				InitializeFonts();

				if( !CheckAlbumType() )
					return false;

				// Runs only when CheckAlbumType returned true, so element checks never see an
				// order whose structure failed.
				if( !CheckElements() )
					return false;
			}
			catch( Exception ex )
			{
				m_error	+= "Error while checking the album: " + ex.Message + "\r\n";
				return false;
			}

			return true;
		}

		protected void InitializeFonts()
		{
			for( int i = 0; i < System.Drawing.FontFamily.Families.Length; i++ )
				m_fonts.Add( System.Drawing.FontFamily.Families[i].Name );
		}

		/// <summary>
		/// Loads the product definition named by the order and then runs all four structural checks
		/// without stopping at the first failure, so one run reports every structural problem.
		/// Folder checking comes first, so that pages with missing folders are removed before the
		/// sequence and special-page positions are examined.
		/// </summary>
		protected bool CheckAlbumType()
		{
			TemplateFileAlbumType templateFileAlbumType	= new TemplateFileAlbumType( m_commonConfig.AlbumFolder );

			if( !templateFileAlbumType.ReadPhysicalAlbum( m_albumOrder.PhysicalAlbumName ) )
			{
				m_error	+= "The album product does not exist: " + m_albumOrder.PhysicalAlbumName + "\r\n";
				return false;
			}

			m_albumType	= templateFileAlbumType.AlbumTypeData;

			bool returnResult	= true;

			if( !CheckPageFolders() )
				returnResult	= false;

			if( !CheckPageSequence() )
				returnResult	= false;

			if( !CheckSpecialPages() )
				returnResult	= false;

			if( !CheckExternalCover() )
				returnResult	= false;

			// The order is written whenever fix mode is on, even if some check still failed, and
			// before any page template is checked.
			if( m_fix )
			{
				// Save the fixed album to the file.
				FileAlbumOrder fileAlbumOrder	= new FileAlbumOrder();
				fileAlbumOrder.AlbumOrder		= m_albumOrder;
				fileAlbumOrder.WriteAlbumOrder( m_baseFolder );
			}

			return returnResult;
		}

		/// <summary>
		/// Checks that the fixed-position pages sit where the binding needs them. pageOffset is the
		/// index where the first inner special page belongs: 0 normally, 1 when an editable cover
		/// takes index 0.
		/// </summary>
		protected bool CheckSpecialPages()
		{
			string error		= "";
			int pageOffset		= 0;

			if( m_albumType.EditableCover )
			{
				pageOffset++;

				// Either cover type is accepted at index 0. When repairing, DynamicWrapCover
				// products get a SpreadCover page and all others get a SpiralCover page, sized to
				// the printed cover.
				bool spreadCoverFound	= PageFound( 0, AlbumPageType.SpreadCover );
				if( !spreadCoverFound )
					spreadCoverFound	= PageFound( 0, AlbumPageType.SpiralCover );

				if( !spreadCoverFound )
				{
					if( m_fix )
					{
						string pageName	= "covers";
						if( m_albumType.EditableCoverType == EditableCoverTypes.DynamicWrapCover )
							AddMissingPage( pageName, AlbumPageType.SpreadCover, 0 );
						else
							AddMissingPage( pageName, AlbumPageType.SpiralCover, 0 );

						AddMissingPageFolder( pageName, m_albumType.PrintedCoverSizeX, m_albumType.PrintedCoverSizeY );
					}
					else
						error	+= "Cover page does not exist.\r\n";
				}
			}

			if( m_albumType.BindingMethod == BindingMethodTypes.SinglePage &&
				m_albumType.EditableInsideCover )
			{
				// For single-page binding with an editable inside cover, FirstPageBack must follow
				// the cover (if any) and LastPageBack must be the final page.
				if( !PageFound( pageOffset, AlbumPageType.FirstPageBack ) )
				{
					if( m_fix )
					{
						AddMissingPage( "front_back", AlbumPageType.FirstPageBack, pageOffset );
						AddMissingPageFolder( "front_back", m_albumType.Width, m_albumType.Height );
					}
					else
						error	+= "Backcover front page does not exist.\r\n";
				}

				// Count - 1 is checked, and the repair inserts at Count, which appends. With an
				// empty list, PageFound rejects the check and the page is added as the only entry.
				if( !PageFound( m_albumOrder.Pages.Count - 1, AlbumPageType.LastPageBack ) )
				{
					if( m_fix )
					{
						AddMissingPage( "back_back", AlbumPageType.LastPageBack, m_albumOrder.Pages.Count );
						AddMissingPageFolder( "back_back", m_albumType.Width, m_albumType.Height );
					}
					else
						error	+= "Backcover last page does not exist.\r\n";
				}

				pageOffset++;
			}
			else if( m_albumType.BindingMethod == BindingMethodTypes.Sewn &&
					( m_albumType.AlbumProductType == AlbumProductTypes.Book ||
					  m_albumType.AlbumProductType == AlbumProductTypes.SaddleStitch &&
					  m_albumType.EditableInsideCover ) )
			{
				// This branch is reached for sewn binding when the product is a Book, or a
				// SaddleStitch with an editable inside cover. Because && binds tighter than ||, a
				// Book qualifies even without an editable inside cover. Example: an editable cover
				// with pages [covers, page_1, page_2] gets "first" inserted at index 1, giving
				// [covers, first, page_1, page_2]. Index 3 then holds page_2, which is not
				// SpreadLast, so "last" is appended.
				if( !PageFound( pageOffset, AlbumPageType.SpreadFirst ) )
				{
					if( m_fix )
					{
						AddMissingPage( "first", AlbumPageType.SpreadFirst, pageOffset );
						AddMissingPageFolder( "first", m_albumType.Width, m_albumType.Height );
					}
					else
						error	+= "First page does not exist.\r\n";
				}

				// Uses the current Count, so a "first" page inserted just above is already
				// counted.
				if( !PageFound( m_albumOrder.Pages.Count - 1, AlbumPageType.SpreadLast ) )
				{
					if( m_fix )
					{
						AddMissingPage( "last", AlbumPageType.SpreadLast, m_albumOrder.Pages.Count );
						AddMissingPageFolder( "last", m_albumType.Width, m_albumType.Height );
					}
					else
						error	+= "Last page does not exist.\r\n";
				}

				pageOffset++;
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// Validates the order's external cover choice against the product's cover list. This
		/// applies only to products without an editable cover.
		/// </summary>
		protected bool CheckExternalCover()
		{
			if( m_albumType.EditableCover )
				return true;	// internal cover is selected by each page.

			AlbumCoverData albumCover;
			// No selection is legal only when the product offers no covers. Otherwise, fix mode
			// picks the first offered cover.
			if( m_albumOrder.CoverColor == "" && m_albumOrder.CoverMaterial == "" )
			{
				if( m_albumType.AlbumCovers.Count > 0 )
				{
					if( m_fix )
					{
						albumCover	= (AlbumCoverData)m_albumType.AlbumCovers[ 0 ];
						m_albumOrder.CoverColor		= albumCover.Color;
						m_albumOrder.CoverMaterial	= albumCover.Material;
						return true;
					}
					else
					{
						m_error	+= "The album order does not contain an external cover selection.\r\n";
						return false;
					}
				}
			}
			else
			{
				// A product with no covers accepts only an empty selection, so fix mode clears it.
				if( m_albumType.AlbumCovers.Count == 0 )
				{
					if( m_fix )
					{
						m_albumOrder.CoverColor		= "";
						m_albumOrder.CoverMaterial	= "";
						return true;
					}
					else
					{
						m_error	+= "The album order contains a illegal external cover selection.\r\n";
						return false;
					}
				}

				// A selection is valid only when both colour and material match the same cover
				// entry. A colour from one entry and a material from another is rejected.
				for( int i = 0; i < m_albumType.AlbumCovers.Count; i++ )
				{
					albumCover	= (AlbumCoverData)m_albumType.AlbumCovers[ i ];

					if( m_albumOrder.CoverColor == albumCover.Color &&
						m_albumOrder.CoverMaterial == albumCover.Material )
						return true;
				}

				if( m_fix )
				{
					albumCover	= (AlbumCoverData)m_albumType.AlbumCovers[ 0 ];
					m_albumOrder.CoverColor		= albumCover.Color;
					m_albumOrder.CoverMaterial	= albumCover.Material;
					return true;
				}

				m_error	+= "The album order contains a illegal external cover selection.\r\n";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true only when the index is inside the page list and the page there has exactly
		/// this type. Negative or too-large indexes give false instead of throwing.
		/// </summary>
		protected bool PageFound( int pageIndex, AlbumPageType pageType )
		{
			if( m_albumOrder.Pages.Count == 0 || pageIndex < 0 )
				return false;

			if( m_albumOrder.Pages.Count <= pageIndex )
				return false;

			AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ pageIndex ];

			if( albumOrderPage.PageType == pageType )
				return true;

			return false;
			}

		/// <summary>
		/// Makes sure each special page type occurs at most once. Without fix mode it stops at the
		/// first duplicate.
		/// </summary>
		protected bool CheckSpecialPageUnique()
			{
			List<AlbumPageType>  UniquePageTypes = new List<AlbumPageType>()
			{
				AlbumPageType.FirstPageBack,
				AlbumPageType.LastPageBack,
				AlbumPageType.SingleFirst,
				AlbumPageType.SpiralCover,
				AlbumPageType.SpreadCover,
				AlbumPageType.SpreadFirst,
				AlbumPageType.SpreadLast,
			};

			for( int i = 0; i < UniquePageTypes.Count; i++ )
				{
				int foundCount = 0;
				// The scan runs from the end, so the occurrence with the highest index is the one
				// kept. Removing at j leaves the not-yet-visited lower indexes unchanged. Example:
				// SpreadFirst at indexes 2 and 7 keeps index 7 and removes index 2.
				for( int j = m_albumOrder.Pages.Count - 1; j >= 0; j-- )
					{
					var page = (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ j ];
					if( page.PageType == UniquePageTypes[ i ] )
						foundCount++;

					if( foundCount > 1 && page.PageType == UniquePageTypes[ i ] )
						{
						if( m_fix )
							m_albumOrder.Pages.RemoveAt( j );
						else
							{
				                m_error += "Page type appears more than once: " + UniquePageTypes[ i ].ToString() + "\r\n";
				                return false;
							}
						}
					}
				}

			return true;
            }

        /// <summary>
        /// Requires the Middle pages, in list order, to be named PageFolderName(Middle) plus "_"
        /// plus a count starting at 1, skipping non-Middle pages. For example, the second Middle
        /// page must end in "_2". The first mismatch either triggers a full reorder in fix mode or
        /// ends the check.
        /// </summary>
        protected bool CheckPageSequence()
        {
			if( !CheckSpecialPageUnique() )
				return false;

			string error	= "";
			int	expected	= 1;

			for( int i = 0; i < m_albumOrder.Pages.Count; i++ )
			{
				AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ i ];

				if( albumOrderPage.PageType == AlbumPageType.Middle )
				{
					string checkName	= AlbumOrderData.PageFolderName( albumOrderPage.PageType ) + "_" + expected.ToString();
					if( albumOrderPage.Name != checkName )
					{
						// Returns the reorder's result directly, so the remaining pages are not
						// checked by this loop.
						if( m_fix )
							return FixPageSequence();

						m_error	+= error + "Page not found or page sequence is wrong: " + checkName + "\r\n";
						return false;
					}

					expected++;
				}
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// Rebuilds the page list: Middle pages are placed by the number in their names, special
		/// pages are placed around them, and gaps are filled afterwards.
		/// </summary>
		protected bool FixPageSequence()
		{
			// Sort the album ordered pages.
			// resort only the middle pages.
			System.Collections.ArrayList fixedPages	= new System.Collections.ArrayList();

			for( int i = 0; i < m_albumOrder.Pages.Count; i++ )
			{
				AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ i ];

				if( albumOrderPage.PageType == AlbumPageType.Middle )
				{
					string name	= albumOrderPage.Name;

					// "page_" => 5 char long.
					try
					{
						// Takes the number after the first five characters without checking the
						// prefix. A non-number, or "page_0" giving index -1, throws and is
						// reported as an unfixable order.
						int pageIndex	= Convert.ToInt32( name.Substring( "page_".Length ) );
						pageIndex--;

						// Pads with nulls so page N lands at index N-1. Example: page_1 and page_3
						// give [page_1, null, page_3]. Two pages with the same number share a
						// slot, and only the later one stays.
						while( pageIndex >= fixedPages.Count )
							fixedPages.Add( null );

						fixedPages[ pageIndex ]	= albumOrderPage;
					}
					catch
					{
						m_error	+= "Wrong page name: can't fix order. Page=" + name + "\r\n";
						return false;
					}
				}
			}

			// Put the cover and first pages in front, the last pages at the end.
			int firstMiddle	= 0;

			// Cover and first pages are inserted before the Middle pages in the order they appear,
			// and last pages are appended. Pages of any other type are not copied into the new
			// list. Example: [covers, first, page_2, page_1, last] becomes [covers, first, page_1,
			// page_2, last] with firstMiddle = 2.
			for( int i = 0; i < m_albumOrder.Pages.Count; i++ )
			{
				AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[i];

				if( albumOrderPage.PageType == AlbumPageType.SpiralCover ||
					albumOrderPage.PageType == AlbumPageType.SpreadCover )
				{
					fixedPages.Insert( firstMiddle, albumOrderPage );
					firstMiddle++;
				}

				if( albumOrderPage.PageType == AlbumPageType.SpreadFirst ||
					albumOrderPage.PageType == AlbumPageType.FirstPageBack )
				{
					fixedPages.Insert( firstMiddle, albumOrderPage );
					firstMiddle++;
				}

				if( albumOrderPage.PageType == AlbumPageType.SpreadLast ||
					albumOrderPage.PageType == AlbumPageType.LastPageBack )
				{
					fixedPages.Add( albumOrderPage );
				}
			}

			m_albumOrder.Pages	= fixedPages;

			// firstMiddle is the index of the first Middle slot, which FixPageHoles needs to
			// number the filler pages.
			return FixPageHoles( firstMiddle );
		}

		/// <summary>
		/// Replaces each null slot from firstMiddle on with a new Middle page and a blank page
		/// folder. The name comes from the slot's position among the Middle pages. Example:
		/// [covers, page_1, null, page_3] with firstMiddle 1 fills index 2 with "page_2".
		/// </summary>
		protected bool FixPageHoles( int firstMiddle )
		{
			try
			{
				int j	= firstMiddle;

				while( j < m_albumOrder.Pages.Count )
				{
					AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ j ];

					if( albumOrderPage == null )
					{
						// This page is built from the album data in ObdeVan's configuration, not
						// from this instance's order and type as AddMissingPage does.
						AlbumOrderData.AlbumPage albumPageOrder	= new AlbumOrderData.AlbumPage( ObdeVan.ObdeVan.Config.CommonData.AlbumData );
						albumPageOrder.PageType					= AlbumPageType.Middle;
						albumPageOrder.Name						= "page_" + ( j - firstMiddle + 1 ).ToString();
						m_albumOrder.Pages[ j ]					= albumPageOrder;

						AddMissingPageFolder( albumPageOrder.Name, m_albumType.Width, m_albumType.Height );
					}

					j++;
				}
			}
			catch( Exception ex )
			{
				m_error	+= "Error fixing page holes: " + ex.Message + "\r\n";
				return false;
			}

			return true; 
		}

		/// <summary>
		/// Inserts a new page of the given type at index. An index equal to the page count appends.
		/// No folder is created here, so callers follow with AddMissingPageFolder.
		/// </summary>
		protected AlbumOrderData.AlbumPage AddMissingPage( string pageName, AlbumPageType pageType, int index )
		{
			AlbumOrderData.AlbumPage albumPage	= new AlbumOrderData.AlbumPage(
				new AlbumMaker.Utils.AlbumCommonData()
				{ AlbumOrderData = m_albumOrder, AlbumTypeData = m_albumType } );
			albumPage.PageType					= pageType;
			albumPage.Name						= pageName;
			m_albumOrder.Pages.Insert( index, albumPage );

			return albumPage;
		} 

		/// <summary>
		/// Creates the folder baseFolder/orderNumber/pageName and saves pageName.pck in it: an
		/// empty template of the given size with a plain white colour background.
		/// </summary>
		protected void AddMissingPageFolder( string pageName, double sizeX, double sizeY )
		{
			string pageFolder	= m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number + OsUtils.DirSepStr + pageName;
			Directory.CreateDirectory( pageFolder );

			string pageFile	= pageFolder + OsUtils.DirSepStr + pageName + ".pck";
			TemplateFileSingle single	= new TemplateFileSingle();
			single.SizeX				= sizeX;
			single.SizeY				= sizeY;

			single.BgElement			= new BgFileElement();
			single.BgElement.Type		= BgFileElement.BgType.Color;
			single.BgElement.BgColor	= System.Drawing.Color.White;

			single.SaveTemplate( pageFile, "" );
		}

		/// <summary>
		/// Walks backwards so that RemoveAt(i) in fix mode does not shift pages not yet visited. An
		/// exception on one page is recorded and the loop continues.
		/// </summary>
		protected bool CheckPageFolders()
		{
			string error	= "";

			for( int i = m_albumOrder.Pages.Count - 1; i >= 0; i-- )
			{
				string pageFolder	= "";

				try
				{
					AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ i ];

					pageFolder	= m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number + OsUtils.DirSepStr + albumOrderPage.Name;

					if( !Directory.Exists( pageFolder ) )
					{
						// A cover page may lack a folder when the order has both an external cover
						// colour and material, because that cover is not an edited page.
						if( ( albumOrderPage.PageType == AlbumPageType.SpiralCover || albumOrderPage.PageType == AlbumPageType.SpreadCover ) &&
							!String.IsNullOrEmpty( m_albumOrder.CoverColor ) && !String.IsNullOrEmpty( m_albumOrder.CoverMaterial ) )
						{
							continue;
						}

						if( m_fix )
							m_albumOrder.Pages.RemoveAt( i );
						else
							error	+= "Page folder not found: " + pageFolder + "\r\n";
					}
				}
				catch( Exception ex )
				{
					error	+= "Error while checking page folder: " + pageFolder + " error: " + ex.Message + "\r\n";
				}
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// Compares the order folder's subfolders with the page list, ignoring Pictures and
		/// PreviewPictures. In fix mode, an unlisted folder named "page_" plus at least one
		/// character is appended as a Middle page, and any other unlisted folder is deleted.
		/// </summary>
		protected bool CheckIrrelevantFolders()
		{
			string error	= "";

			try
			{
				// If the order folder cannot be listed, the exception is recorded as one message
				// and the method returns false.
				string[] allFolders	= Directory.GetDirectories( m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number );

				for( int i = 0; i < allFolders.Length; i++ )
				{
					string fileName	= Path.GetFileName( allFolders[i] );

					if( fileName == "Pictures" || fileName == "PreviewPictures" )
						continue;

					bool found	= false;
					for( int j = 0; j < m_albumOrder.Pages.Count; j++ )
					{
						AlbumOrderData.AlbumPage page	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ j ];

						if( page.Name == fileName )
						{
							found	= true;
							break;
						}
					}

					if( !found )
					{
						if( m_fix )
						{
							// "page_" => 5 char long.
							if( fileName.Length >= 6 && fileName.Substring( 0, 5 ) == "page_" )
							{
								AlbumOrderData.AlbumPage page	= new AlbumOrderData.AlbumPage(
									new AlbumMaker.Utils.AlbumCommonData()
									{ AlbumOrderData = m_albumOrder, AlbumTypeData = m_albumType } );

								page.PageType					= AlbumPageType.Middle;
								page.Name						= fileName;
								m_albumOrder.Pages.Add( page );
							}
							else
							{
								if( !FileSupport.DeleteDirectory( allFolders[i] ) )
									error	+= "Failed to delete the folder: " + allFolders[ i ] + "\r\n";
							}
						}
						else
						{
							error	+= "Irrelevant folder found: " + allFolders[ i ] + "\r\n";
						}
					}
				}
			}
			catch( Exception ex )
			{
				error	+= "Error while checking irrelevant folders: " + ex.Message + "\r\n";
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// Opens every page template (text only) and checks its elements. A template that cannot be
		/// read is reported and skipped. In fix mode each template that was read is saved back,
		/// whether or not anything changed.
		/// </summary>
		protected bool CheckElements()
		{
			bool returnResult	= true;
			string error		= "";

			for( int i = 0; i < m_albumOrder.Pages.Count; i++ )
			{
				AlbumOrderData.AlbumPage albumOrderPage	= (AlbumOrderData.AlbumPage)m_albumOrder.Pages[ i ];

				// Skips cover pages for an external cover selection, using the same rule as
				// CheckPageFolders, since such pages need no folder.
				if( ( albumOrderPage.PageType == AlbumPageType.SpiralCover ||
					  albumOrderPage.PageType == AlbumPageType.SpreadCover ) &&
					!string.IsNullOrEmpty( m_albumOrder.CoverColor ) && !string.IsNullOrEmpty( m_albumOrder.CoverMaterial ) )
				{
					continue;
				}

				string pageFile	= m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number + OsUtils.DirSepStr + albumOrderPage.Name +
					OsUtils.DirSepStr + albumOrderPage.Name + ".pck";

				TemplateFileSingle	single	= new TemplateFileSingle();
				if( !single.ReadTemplateTextOnly( pageFile ) )
				{
					error	+= "Error trying to read the file: " + pageFile + "\r\n";
					continue;
				}

				if( !CheckPageElements( single, pageFile ) )
					returnResult	= false;

				if( m_fix )
					single.SaveTemplate( pageFile, "" );
			}

			// Fails if any page's elements failed or any template could not be read.
			if( returnResult )
				returnResult	= error == "";

			m_error	+= error;

			return returnResult;
		}

		/// <summary>
		/// Checks the background, then each element by type. Composite items and types without a
		/// case are not checked.
		/// </summary>
		protected bool CheckPageElements( TemplateFileSingle template, string pagePath )
		{
			bool returnResult	= true;

			if( !CheckBackgrounds( template.BgElement, pagePath ) )
				returnResult	= false;

			// Iterates backwards so that removing a stamp at i in fix mode keeps the lower indexes
			// valid.
			for( int i = template.Elements.Count - 1; i >= 0; i-- )
			{
				TmplFileElement element	= (TmplFileElement)template.Elements[i];

				switch( element.Type )
				{
					case TmplFileElement.ElTypes.Txt:
					{
						if( !TxtElementOK( (TxtInstance)element, pagePath ) )
							returnResult	= false;

						break;
					}
					case TmplFileElement.ElTypes.RTFItem:
					{
						if( !RtfElementOK( (RTFTextInstance)element, pagePath ) )
							returnResult	= false;

						break;
					}
					case TmplFileElement.ElTypes.Pic:
					{
						if( !PicElementOK( (PicInstance)element, pagePath ) )
							returnResult	= false;

						break;
					}
					case TmplFileElement.ElTypes.Bmp:
					case TmplFileElement.ElTypes.Stamp:
					{
						// In fix mode StampElementOK returns false to signal removal, so the
						// removal also sets the result to false.
						if( !StampElementOK( (TelbeLia.Files.BmpInstance)element, pagePath ) )
						{
							returnResult	= false;

							if( m_fix )
								template.Elements.RemoveAt( i );
						}

						break;
					}
					case TmplFileElement.ElTypes.CompositeItem:
					{
						break;
					}
				}
			}

			return returnResult;
		}

		/// <summary>
		/// Accepts a text element whose font name matches an installed family, ignoring case.
		/// Otherwise fix mode swaps in Arial with the same size and style. The error message quotes
		/// at most the first 15 characters of the text.
		/// </summary>
		protected bool TxtElementOK( TxtInstance element, string pagePath )
		{
			for( int i = 0; i < m_fonts.Count; i++ )
			{
				if( string.Compare( m_fonts[ i ], element.Font.Name, true, CultureInfo.InvariantCulture ) == 0 )
					return true;
			}

			if( m_fix )
			{
				System.Drawing.Font font	= new System.Drawing.Font( "Arial", element.Font.Size, element.Font.Style );
				element.Font				= font;
				return true;
			}
			else
			{
				string text			= element.Text;
				if( text.Length > 15 )
					text			= text.Substring( 0, 15 );

				m_error	+= "The page contain an illegal font: page='" + pagePath + "' text='" + text + "' font='" + element.Font.Name + "'\r\n";
				return false;
			}
		}

		/// <summary>
		/// Loads the RTF into a RichTextBox and checks the font of each character separately. A
		/// missing font is listed once per character that uses it, so two such characters give "X,
		/// X" in the message. In fix mode only those characters are set to Arial, and the RTF is
		/// written back only when something changed.
		/// </summary>
		protected bool RtfElementOK( RTFTextInstance element, string pagePath )
		{
			System.Windows.Forms.RichTextBox box	= new System.Windows.Forms.RichTextBox();
			box.Rtf									= element.Text;

			List<string> illegalFonts	= new List<string>();
			for( int i = 0; i < box.Text.Length; i++ )
			{
				box.Select( i, 1 );
				System.Drawing.Font font	= box.SelectionFont;

				bool	fontFound			= false;
				for( int j = 0; j < m_fonts.Count; j++ )
				{
					if( string.Compare( m_fonts[ j ], font.Name, true, CultureInfo.InvariantCulture ) == 0 )
					{
						fontFound			= true;
						break;
					}
				}

				if( !fontFound )
				{
					// fix it
					if( m_fix )
					{
						System.Drawing.Font newFont	= new System.Drawing.Font( "Arial", font.Size, font.Style );
						box.SelectionFont			= newFont;
						illegalFonts.Add( font.Name );
					}
					else
						illegalFonts.Add( font.Name );
				}
			}

			if( m_fix )
			{
				if( illegalFonts.Count > 0 )
					element.Text	= box.Rtf;

				box.Dispose();
				return true;
			}

			if( illegalFonts.Count == 0 )
			{
				box.Dispose();
				return true;
			}

			string text		= box.Text;
			if( text.Length > 15 )
				text		= text.Substring( 0, 15 );
			box.Dispose();

			string fonts	= "";
			for( int i = 0; i < illegalFonts.Count; i++ )
				fonts		+= illegalFonts[ i ] + ( i == illegalFonts.Count - 1 ? "" : ", " );

			m_error		+= "The page contain an illegal font: page='" + pagePath + "' text='" + text + "' font/s='" + fonts + "'\r\n";
			return false;
		}

		/// <summary>
		/// Runs all three picture checks, so each one reports even when another fails.
		/// </summary>
		protected bool PicElementOK( PicInstance element, string pagePath )
		{
			bool returnResult	= true;

			if( !CheckMask( element, pagePath ) )
				returnResult	= false;

			if( !CheckFrame( element, pagePath ) )
				returnResult	= false;

			if( !CheckPictures( element, pagePath ) )
				returnResult	= false;

			return returnResult;
		}

		/// <summary>
		/// An empty mask needs nothing. Otherwise the mask file is looked for first beside the page
		/// template and then in the common mask folder, and fix mode clears a mask found in
		/// neither.
		/// </summary>
		protected bool CheckMask( PicInstance element, string pagePath )
		{
			if( element.Mask == "" )
				return true;

			string error		= "";

			try
			{
				string maskFile	= Path.GetDirectoryName( pagePath ) + OsUtils.DirSepStr + element.Mask;

				if( !File.Exists( maskFile ) )
				{
					maskFile	= m_commonConfig.MaskFolder + OsUtils.DirSepStr + element.Mask;

					if( !File.Exists( maskFile ) )
					{
						if( m_fix )
						{
							element.Mask	= "";
							return true;
						}

						error		+= "The page contain illegal mask: page'" + pagePath + "' mask=' " + element.Mask + "'.\r\n";
					}
				}
			}
			catch( Exception ex )
			{
				error	+= "Error checking the page mask: page'" + pagePath + "' mask=' " + element.Mask + "' error='" + ex.Message + "'.\r\n";
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// An empty name and the border frame name need no folder. Any other frame must exist as a
		/// folder under the frame folder, or fix mode clears the frame name.
		/// </summary>
		protected bool CheckFrame( PicInstance element, string pagePath )
		{
			if( element.FrameName == "" )
				return true;

			if( element.FrameName == FrameData.BORDER_FRAME_NAME )
				return true;

			string error	= "";

			try
			{
				string frameFolder	= m_commonConfig.FrameFolder + OsUtils.DirSepStr + element.FrameName;

				if( !Directory.Exists( frameFolder ) )
				{
					if( m_fix )
					{
						element.FrameName	= "";
						return true;
					}

					error		+= "The page contain illegal frame: page='" + pagePath + "' frame=' " + element.FrameName + "'.\r\n";
				}
			}
			catch( Exception ex )
			{
				error	+= "Error checking the page frame: page='" + pagePath + "' frame=' " + element.FrameName + "' error='" + ex.Message + "'.\r\n";
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// A picture must exist in the order's Pictures folder. Fix mode clears the file name of a
		/// missing picture instead of removing the element.
		/// </summary>
		protected bool CheckPictures( PicInstance element, string pagePath )
		{
			if( element.FileName == "" )
				return true;

			string error		= "";

			try
			{
				string filePath	= m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number + OsUtils.DirSepStr + "Pictures" + OsUtils.DirSepStr + element.FileName;

				if( !File.Exists( filePath ) )
				{
					if( m_fix )
					{
						element.FileName	= "";
						return true;
					}

					error		+= "The page contain picture that cannot be found: page='" + pagePath + "' picture=' " + element.FileName + "'.\r\n";
				}
			}
			catch( Exception ex )
			{
				error	+= "Error checking the page picture: page='" + pagePath + "' picture=' " + element.FileName + "' error='" + ex.Message + "'.\r\n";
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// Colour backgrounds need no files. A Picture background contributes its BgPicture file,
		/// and a Multiple background contributes the non-empty file names of its centre, left and
		/// right templates. Any other type contributes nothing and passes.
		/// </summary>
		protected bool CheckBackgrounds( BgFileElement element, string pagePath )
		{
			if( element.Type == BgFileElement.BgType.Color )
				return true;

			List<string> files	= new List<string>();

			if( element.Type == BgFileElement.BgType.Picture )
				files.Add( element.BgPicture );
			else if( element.Type == BgFileElement.BgType.Multiple )
			{
				if( element.Center != null && element.Center.Template != null )
				{
					if( ((PicInstance)element.Center.Template).FileName != "" )
						files.Add( ((PicInstance)element.Center.Template).FileName );
				}

				if( element.Left != null && element.Left.Template != null )
				{
					if( ((PicInstance)element.Left.Template).FileName != "" )
						files.Add( ((PicInstance)element.Left.Template).FileName );
				}

				if( element.Right != null && element.Right.Template != null )
				{
					if( ((PicInstance)element.Right.Template).FileName != "" )
						files.Add( ((PicInstance)element.Right.Template).FileName );
				}
			}

			string error	= "";

			for( int i = 0; i < files.Count; i++ )
			{
				string file	= files[ i ];
				string image;

				try
				{
					image	= m_baseFolder + OsUtils.DirSepStr + m_albumOrder.OrderData.Number + OsUtils.DirSepStr + "Pictures" + OsUtils.DirSepStr + file;

					// Each file is looked up in the order's Pictures folder, then beside the page
					// template, then anywhere under the background folder, and it is missing only
					// if all three lookups fail.
					if( !File.Exists( image ) )
					{
						image	= Path.GetDirectoryName( pagePath ) + OsUtils.DirSepStr + file;

						if( !File.Exists( image ) )
						{
							if( !FileSupport.FindFileUnderFlatTree( file, m_commonConfig.BackgroundFolder ) )
							{
								if( m_fix )
								{
									// When repairing, a Picture background becomes plain white.
									// For a Multiple background, every part using the missing file
									// loses its template while the other parts stay.
									if( element.Type == BgFileElement.BgType.Picture )
									{
										element.Type		= BgFileElement.BgType.Color;
										element.BgPicture	= "";
										element.BgColor		= System.Drawing.Color.White;
									}
									else if( element.Type == BgFileElement.BgType.Multiple )
									{
										if( element.Center != null && element.Center.Template != null && ((PicInstance)element.Center.Template).FileName == file )
											element.Center.Template		= null;

										if( element.Left != null && element.Left.Template != null && ((PicInstance)element.Left.Template).FileName == file )
											element.Left.Template		= null;

										if( element.Right != null && element.Right.Template != null && ((PicInstance)element.Right.Template).FileName == file )
											element.Right.Template		= null;
									}
								}
								else
									error	+= "The page background contain picture that cannot be found: page='" + pagePath + "' picture=' " + file + "'.\r\n";
							}
						}
					}
				}
				catch( Exception ex )
				{
					error	+= "Error checking the page background picture: page='" + pagePath + "' picture=' " + file + "' error='" + ex.Message + "'.\r\n";
				}
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}

		/// <summary>
		/// A clipart is looked up beside the page template and then under the clipart folder. In
		/// fix mode a missing one returns false without a message, so that CheckPageElements
		/// removes the element.
		/// </summary>
		protected bool StampElementOK( BmpInstance element, string pagePath )
		{
			string error		= "";
			string path			= element.Path;

			try
			{
				string pickupPath			= Path.GetDirectoryName( pagePath ) + OsUtils.DirSepStr + path;

				if( !File.Exists( pickupPath ) )
				{
					if( !FileSupport.FindFileUnderFlatTree( path, m_commonConfig.ClipartFolder ) )
					{
						if( m_fix )
							return false;

						error		+= "The page contain cliparts that cannot be found: page='" + pagePath + "' clipart=' " + path + "'.\r\n";
					}
				}
			}
			catch( Exception ex )
			{
				error	+= "Error checking the page cliparts: page='" + pagePath + "' clipart=' " + path + "' error='" + ex.Message + "'.\r\n";
			}

			bool returnResult	= error == "";
			m_error				+= error;

			return returnResult;
		}
	}
}
