/*
 * Decides which menus the main window shows or enables, builds the window title, and displays
 * either an album or a template set. It also pads the album's middle pages to meet page-count,
 * sheet and saddle-stitch rules, and checks the middle-page count against the customer's price
 * data. It also works out each page's safe printing rectangles. The methods share state through
 * m_commonData: its DisplayType (None, Album or TemplateSet), IsLabUser and the loaded album or
 * template set decide almost every menu and display choice. Adding pages takes this path:
 * CheckPageMiddlePageNumber calls AddEmptyPages, which calls AddPages, which calls AddPage once
 * per page.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Web;
using System.IO;
using System.Drawing.Drawing2D;

using Ionic.Zip;
using Facebook;
using CrossPlatform;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Controls;
using AlbumMaker.Utils;
using TelbeLia.Utilities;
using TelbeLia;
using TelbeLia.HaspUtil;

namespace AlbumMaker
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Protected

		/// <summary>
		/// Recomputes menu visibility and enabled state from the user role, the Hasp modules, local
		/// config and the current DisplayType, so call it again whenever any of these change, as
		/// DisplayAlbum and DisplayTemplateSet do.
		/// </summary>
		protected void EnableMenus()
		{
			miPrint.Visible = m_commonData.IsLabUser;

			miOrder.Visible = !m_commonData.IsLabUser;

			// Lab configuration entries are all tied to one chained assignment, so they appear and
			// disappear together with IsLabUser.
			this.miConfigLabConfiguration.Visible = this.miConfigSystemConfig.Visible = this.miConfigLabProperties.Visible = 
                this.menuItem196.Visible = this.miConfigShipment.Visible = this.miConfigPrices.Visible = this.menuItem201.Visible = 
                this.miConfigCustomerVersionsMenagment.Visible = this.menuItem200.Visible = m_commonData.IsLabUser;
			// A hidden item's shortcut still runs under Mono: the lab item is disabled with it.
			this.miConfigSystemConfig.Enabled = m_commonData.IsLabUser;
			miConfigSampleAlbum.Visible = m_commonData.IsLabUser;

			miConfigCheckUpdates.Visible = !m_commonData.IsLabUser;
			miConfigManuallyUpdate.Visible = !m_commonData.IsLabUser;

			// Customer-version management shows only for a lab user whose Hasp has neither the
			// server nor the client module; the affiliate menus on the next line show for exactly
			// the opposite module case, so a lab user sees one group or the other.
			miConfigCustomerVersions.Visible = menuItem199.Visible = m_commonData.IsLabUser ? !(m_commonData.Hasp.HasModule( ProgramModule.ServerModule ) || m_commonData.Hasp.HasModule( ProgramModule.ClientModule )) : false;
			miConfigAffiliateMenagment.Visible = menuItem189.Visible = m_commonData.IsLabUser ? (m_commonData.Hasp.HasModule( ProgramModule.ServerModule ) || m_commonData.Hasp.HasModule( ProgramModule.ClientModule )) : false;

            //Template set file menu item
            miFileRefreshTSSample.Visible = m_commonData.IsLabUser && m_commonData.DisplayType == DisplayTypes.TemplateSet;
            //End of template set file menu item

			if( m_commonData.IsLabUser ){
				MenuItem[] menus = { miDisplayCreateExplanationScreen,
									  miDisplayOrderExplanationScreen,
									  miSep
								   };
				foreach ( MenuItem m in menus )
					m.Visible = false;
			}
			else{
				string fileName = string.Empty;
				// The Get...FileName call runs only when the config flag is set, and the menu
				// shows only if that call returns true; fileName is needed only as a ref argument
				// and is not read afterwards.
				miDisplayCreateExplanationScreen.Visible = m_commonData.LocalConfig.DisplayCreateExplanationScreen ? m_commonData.LocalConfig.GetCreateExplanationFileName( ref fileName ) : false;
				miDisplayOrderExplanationScreen.Visible = m_commonData.LocalConfig.DisplayOrderExplanationScreen ? m_commonData.LocalConfig.GetOrderExplanationFileName( ref fileName ) : false;

				miSep.Visible =  miDisplayCreateExplanationScreen.Visible || miDisplayOrderExplanationScreen.Visible;

				// Backup needs at least one file; the null check comes first so that Count is
				// never read on a null collection.
				miBackupOrder.Enabled = m_commonData.Files != null;
				if( miBackupOrder.Enabled )
					miBackupOrder.Enabled = m_commonData.Files.Count > 0;
			}
			// Advanced design menus are visible to lab users always, and to customers only when
			// the local config enables advanced mode.
			menuItem2.Visible = miDesignAdvanced.Visible = m_commonData.IsLabUser || m_commonData.LocalConfig.EnableAdvancedMode;

			miFileSave.Enabled = m_commonData.DisplayType != DisplayTypes.None;
			miFileSaveAs.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miFileClose.Enabled = m_commonData.DisplayType != DisplayTypes.None;

			miFileLoad.Visible = m_commonData.IsLabUser;

			miOrderOrderAlbum.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miOrderAnotherCopy.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miStartFTPUploader.Enabled = !m_commonData.IsLabUser;
			
			miViewHtmlPreview.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miViewReport.Enabled = m_commonData.DisplayType == DisplayTypes.Album;

			miEdit.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miFormat.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			miDesign.Enabled = m_commonData.DisplayType == DisplayTypes.Album;

			miPages.Enabled = m_commonData.DisplayType != DisplayTypes.None;
            miPagesDispCover.Visible = false;
            miPagesSetLayout.Visible = m_commonData.DisplayType == DisplayTypes.Album;
            menuItem4.Visible = m_commonData.DisplayType == DisplayTypes.Album;
			// Images menuitem
			miImages.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			
			// View menuitem
			MenuItem[] viewMenus = {
									   miViewHtmlPreview,
									   miViewReport,
									   menuItem9,
									   miViewTemplates,
									   miViewCliparts,
									   miViewFrames,
									   miViewMasks,
                                       miViewEffects,
                                       miViewBG,
                                       menuItem193,
									   miZoom
								   };
			// The preview and report items are skipped here because their enabled state was
			// already set above; every other View item follows DisplayType == Album.
			foreach ( MenuItem m in viewMenus ){
				if( m == miViewReport || m == miViewHtmlPreview )
					continue;
				m.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
			}
			// The customer report item shows for a lab user only if AlbumReport.html exists in the
			// lab-side customer report folder, and even then it is enabled only for an album.
			if( m_commonData.IsLabUser )
				miViewCustomerReport.Visible =File.Exists( Path.Combine( AlbumMakerIO.GetCustomerReportFolderForLabSide( m_commonData ), "AlbumReport.html" ) );
			else
				miViewCustomerReport.Visible = false;
            if( this.miViewCustomerReport.Visible )
				miViewCustomerReport.Enabled = m_commonData.DisplayType == DisplayTypes.Album;

			// Flash preview needs a Flash_Preview folder under the common folder, then lab rights
			// or AllowFlashPreview, and finally an album on display to be enabled; each check runs
			// only if the previous one passed.
			miCreateFlashPreview.Visible = Directory.Exists( Path.Combine( m_commonData.ConfigData.CommonFolder, "Flash_Preview" ) );
			if(miCreateFlashPreview.Visible)
				miCreateFlashPreview.Visible =  m_commonData.IsLabUser || m_commonData.LocalConfig.AllowFlashPreview;
			if( miCreateFlashPreview.Visible )
				miCreateFlashPreview.Enabled = m_commonData.DisplayType == DisplayTypes.Album;

			miViewSkin.Visible = m_commonData.IsLabUser;
			
			miPrintAlbum.Enabled = m_commonData.DisplayType == DisplayTypes.Album;

			miConfigSampleAlbum.Enabled = m_commonData.DisplayType == DisplayTypes.Album;
		}
		
		/// <summary>
		/// Builds the title from the lab company name, adds " - set name" for a template set, or "
		/// - order number - description" for an album that has order data; with anything missing,
		/// only the company name is returned.
		/// </summary>
		public string GetApplicationText(){
			string result = m_commonData.PhotoLab.Company;
			if( m_commonData.DisplayType == DisplayTypes.TemplateSet ){
				if( m_commonData.FileTemplateSet != null ){
					result += " - " + m_commonData.FileTemplateSet.TemplateSet.Name;
				}
			}
            else if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if( m_commonData.AlbumOrderData != null ){
					if( m_commonData.AlbumOrderData.OrderData != null ){
						result += " - "+m_commonData.AlbumOrderData.OrderData.Number+" - "+m_commonData.AlbumOrderData.OrderData.Description;
					}
				}
            }
			return result;
		}

		/// <summary>
		/// Sets the form's Text and returns the same string.
		/// </summary>
		public string DisplayApplicationText()
		{
			return Text = GetApplicationText();
		}

		/// <summary>
		/// Shows the current album, or clears the display through Undisplay when there is no
		/// AlbumOrderData; the wait cursor is reset only on the album branch.
		/// </summary>
		public void DisplayAlbum()
		{
			this.Refresh();

			this.Cursor = Cursors.WaitCursor;

			if ( m_commonData.AlbumOrderData == null ){
				Undisplay();
			}
			else{
				// The value -1 resets the remembered dynamic-cover page count before the album is
				// shown again.
				m_lastDynamicCoverPagesNumber = -1;

				DisplayApplicationText();
				
				m_toolBoxUtil.InitTemplatesForAlbum();

				// Theme choice: with no background folder, use the general theme if the config
				// background folder has any files, else solid colour; a folder equal to the
				// solid-colour string (case-insensitive, invariant culture) also gives solid
				// colour; any other value is used as the theme name itself.
				string defaultThemeName = string.Empty;
				if ( string.IsNullOrEmpty( m_commonData.AlbumData.AlbumTypeData.BackgroundFolder ) )
				{
					string[] themes = Directory.GetFiles( m_commonData.ConfigData.BackgroundFolder );
					if ( themes.Length > 0 )
						defaultThemeName = BackgroundUtils.GENERAL;
					else
						defaultThemeName = BackgroundUtils.SOLID_COLOR;
				}
				else if ( string.Compare( m_commonData.AlbumData.AlbumTypeData.BackgroundFolder, BackgroundUtils.SOLID_COLOR_STR, true, System.Globalization.CultureInfo.InvariantCulture ) == 0 )
				{
					defaultThemeName = BackgroundUtils.SOLID_COLOR;
				}
				else
				{
					defaultThemeName = m_commonData.AlbumData.AlbumTypeData.BackgroundFolder;
				}
				m_toolBoxUtil.SetBackgroundTheme( defaultThemeName );
				listViewImages.Clear();
				listViewImages.Init();
				OnListViewSizeChanged(listViewImages);

				// The image list is filled before the pages list, and buttons and menus are
				// enabled only after both lists are filled, so they see the loaded album.
				DisplayImagesListView( -1, false );
				DisplayPagesListView();

				EnableButtons();
				EnableMenus();

				listViewAlbumPages.Focus();

				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Shows a loaded template set and does nothing when none is loaded; it selects page 0 only
		/// if no page is selected yet and the set has pages.
		/// </summary>
		public void DisplayTemplateSet()
		{
			if( m_commonData.FileTemplateSet == null )
				return;

			if( m_commonData.Page1 == -1 ){
				if( m_commonData.FileTemplateSet.TemplateSet.Pages.Count > 0 )
					m_commonData.Page1 = 0;
			}

			DisplayApplicationText();

			EnableMenus();
			EnableButtons();

			DisplayPagesListView();
			
		}

		/// <summary>
		/// Draws the selected template set page at fit size into the main picture box and marks the
		/// same page in the thumbnail list; a negative Page1 only hides the picture box.
		/// </summary>
		protected void DisplayTemplateSetPage()
		{
			try
			{
				if ( m_commonData.Page1 < 0 )
				{
					this.picDisplayedPage1.Visible = false;
					return;
				}
				// Zoom -1 and AutoScroll off reset any earlier zoom so that the page is fitted to
				// the panel.
				this.panelDisplayedImage.AutoScroll = false;
				m_commonData.Zoom = -1;
				this.picDisplayedPage1.Visible = true;
				Image image = GetPageImage( m_commonData.Page1, false );

				// A missing page image gets one retry after ResolveCurrentPage; if it is still
				// null, an error message is shown and the display is left unchanged.
				if ( image == null )
				{
					m_albumIo.ResolveCurrentPage();
					image = GetPageImage( m_commonData.Page1, false );
					if ( image == null )
					{
						CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 10137 ), ApplicationTexts.Global.Text( 2 ) );
						return;
					}
				}
				// The picture box is sized from PageTemplate1's dimensions before the image is
				// assigned, so the image keeps the page's proportions.
				m_commonData.PaintUtils.ResizePictureBox( m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, this.picDisplayedPage1, m_commonData);
				this.picDisplayedPage1.Image = image;

				this.listViewAlbumPages.ReloadImage( m_commonData.Page1, image );
				this.listViewAlbumPages.SetImageSelected( m_commonData.Page1, true );
				this.listViewAlbumPages.Refresh();

				int displayIndex = GeneralUtils.GetTemplateSetPageDisplayIndex( m_commonData.Page1, m_commonData.TemplateSetData.FileTemplateSet.TemplateSet  );
				if ( m_commonData.Page1 >= 0 )
				{
					this.lblPages.Text = GeneralUtils.GetTemplateSetDisplayLabel( m_commonData, m_commonData.Page1 );
				}
				this.panelDisplayedImage.Refresh();
			}
			catch( Exception ex )
			{
				string ss = ex.Message;

				GeneralUtils.OnException(ex);
			}
		}

		/// <summary>
		/// Clamps the current middle-page count into [MinPageCount, MaxPageCount], then rounds it
		/// up to a whole number of sheets, limited by the number of whole sheets that MaxPageCount
		/// allows. Example: min 10, max 40, count 13, 4 pages per sheet gives 13, then 4 * min(4,
		/// 10) = 16. With max 38 and count 37 the result is 4 * min(10, 9) = 36. PageNumPerSheet
		/// must be nonzero, or the modulo throws.
		/// </summary>
		public int GetRequiredMiddlePagesAmount()
		{
			int requiredMiddlePages = Math.Min( m_commonData.AlbumData.AlbumTypeData.MaxPageCount,
												Math.Max(m_commonData.AlbumData.AlbumTypeData.MinPageCount,
														 AlbumOrderData.CalcMiddlePagesNumber(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData )
														)
											  );
			if( requiredMiddlePages % m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet != 0 )
				requiredMiddlePages = m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet *
					Math.Min(
							 (requiredMiddlePages / m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet + 1),
							 ( m_commonData.AlbumData.AlbumTypeData.MaxPageCount / m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet )
							);

			return requiredMiddlePages;
		}

		/// <summary>
		/// Writes an empty template file to a new temporary folder and returns its path, or an
		/// empty string on any error. It copies the size and settings of the last middle page that
		/// has a template, with its elements removed; when there is none, it uses the album type's
		/// width and height. Pages and PagesData are indexed together, so the two lists must run in
		/// parallel.
		/// </summary>
		private string CreateEmptyTemplateByLastMiddlePage(){
			string result = string.Empty;
			try{
				TemplateFileSingle templateSource = null;
				for( int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++ ){
					if( ( m_commonData.AlbumOrderData.Pages[ i ] as AlbumOrderData.AlbumPage ).PageType == AlbumPageType.Middle ){
						if( ( m_commonData.AlbumData.PagesData[ i ] as PageData ).TemplateFileSingle != null )
							templateSource = ( m_commonData.AlbumData.PagesData[ i ] as PageData ).TemplateFileSingle;
					}
				}


				TemplateFileSingle template = new TemplateFileSingle();
				if( templateSource != null ){
					template.Copy( templateSource );
					template.Elements.Clear();
				}
				else{
					template.SizeX = m_commonData.AlbumData.AlbumTypeData.Width;
					template.SizeY = m_commonData.AlbumData.AlbumTypeData.Height;
				}
				// The random file name also names its own folder, so that the caller can delete
				// the whole folder afterwards; any folder already there with that name is removed
				// first.
				string tempName = Path.ChangeExtension( Path.GetRandomFileName(), ".pck" );
				result = Path.Combine( Path.Combine( OsUtils.GetTempPath(), Path.GetFileNameWithoutExtension(tempName)), tempName);
				string tempFolder = Path.GetDirectoryName( result );
				if( Directory.Exists( tempFolder ) )
					Directory.Delete( tempFolder, true );
				Directory.CreateDirectory( tempFolder );
				template.WriteTemplate( result );
			}
			catch( Exception ex ){
				ex.ToString();
				GeneralUtils.OnException(ex);
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Adds the given number of blank middle pages based on the last middle page. For spread
		/// binding each added item is a spread, so the count is halved: 6 gives 3, and an odd 5
		/// gives 2.
		/// </summary>
		protected bool AddEmptyPages( int pages ){
			bool result = false;
			string templateName = string.Empty;
			try{
				try{
					templateName = CreateEmptyTemplateByLastMiddlePage();
					result = !string.IsNullOrEmpty( templateName ) && File.Exists( templateName );
					if( result ){
						result = AddPages(templateName, ( m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ) ? ( pages / 2 ) : pages );
					}
				}
				catch( Exception ex ){
					ex.ToString();
					GeneralUtils.OnException(ex);
					result = false;
				}
			}
			finally
			{
				// The temporary template folder is deleted whether adding succeeded, failed or
				// threw; errors during deletion are ignored.
				if( !string.IsNullOrEmpty( templateName ) && File.Exists( templateName ) ){
					try{
						Directory.Delete( Path.GetDirectoryName( templateName ), true );
					}
					catch{}
				}
			}

			return result;
		}

		/// <summary>
		/// Adds pages one at a time behind a progress display and stops at the first page that
		/// fails. A count of zero runs no loop and returns false, and the progress display is
		/// always cleaned up.
		/// </summary>
		protected bool AddPages( string templatePath, int pages )
		{
			bool result = false;
			ProgressManager progressManager = null;
			try
			{
				
				progressManager = new ProgressManager();
				progressManager.InitProgressDisplay( this, 0, pages, 1, ApplicationTexts.Global.Text( 10129 ), !ApplicationTexts.Global.RightToLeft );

				for ( int i = 0; i < pages; i++ )
				{
					progressManager.UpdateProgress();
					result = AddPage( templatePath );
					if( !result )
						break;
				}
			}
			catch( Exception ex ){
				ex.ToString();
				GeneralUtils.OnException(ex);
				result = false;
			}
			finally
			{
				if( progressManager != null )
					progressManager.CleanProgressDisplay();
			}
			return result;
		}

		/// <summary>
		/// Appends one middle page from the template file, after the last existing order page. On
		/// success it updates image usage, saves the page's sample JPEG, inserts its thumbnail and
		/// relabels the list.
		/// </summary>
		protected bool AddPage( string templatePath)
		{
			bool result = false;
			try
			{
				int spreadPageIndex = 0;
				int individualPageIndex = 0;

				// AddMiddlePage returns the new page's individual and spread indices through the
				// ref arguments; individualPageIndex is what the steps below use.
				if( result = m_albumIo.AddMiddlePage( templatePath, null, 0, m_commonData.AlbumOrderData.Pages.Count - 1, false, ref individualPageIndex, ref spreadPageIndex, true ) )
				{
					int amount = 0;
					Dictionary<string, int> images = new Dictionary<string,int>();
					// The template's images are counted by name, and the new page's index is added
					// to a picture's Used list once for each time that picture appears, so that
					// usage counts stay exact.
					CollecteTemplateImages( ( m_commonData.AlbumData.PagesData[individualPageIndex] as PageData ).TemplateFileSingle, images );
					foreach( AlbumPicFileData pic in m_commonData.AlbumData.Files )
					{
                        if (images.TryGetValue(pic.Name, out amount)){
							for( int i = 0; i < amount; i++ )
								pic.Used.Add( individualPageIndex );
						}
					}
					((PageData)m_commonData.AlbumData.PagesData[ individualPageIndex ]).m_image.Save( Path.Combine( GeneralUtils.GetPageFolder( m_commonData, individualPageIndex), "SampleImage.jpg" ), ImageFormat.Jpeg );
					this.listViewAlbumPages.InsertImage( individualPageIndex, ((PageData)m_commonData.AlbumData.PagesData[individualPageIndex]).m_image, GeneralUtils.GetAlbumPageName(m_commonData, individualPageIndex) );
					UpdateAlbumPagesListViewLabels();
				}
			}
			catch( Exception ex )
			{
				string ss = ex.Message;

				GeneralUtils.OnException(ex);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Compares the middle-page count with GetRequiredMiddlePagesAmount. Extra pages only bring
		/// a warning with the surplus; missing pages are added after the user answers Yes. It
		/// returns true only when the counts match. For saddle-stitch albums with a mismatch, the
		/// result is replaced by the parity check below.
		/// </summary>
		protected bool CheckPageMiddlePageNumber(  ){
			bool result = false;
			int requiredMiddlePages = GetRequiredMiddlePagesAmount( );
			int middlePages = AlbumOrderData.CalcMiddlePagesNumber( m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData );
			if( !( result = (requiredMiddlePages == middlePages ) ) ){
				if( requiredMiddlePages < middlePages ){
					CultureSupport.ShowMessageBox( string.Format( ApplicationTexts.Global.Text( 55025 ), middlePages - requiredMiddlePages ), ApplicationTexts.Global.Text( 13 ) );
				}
				else if( requiredMiddlePages > middlePages ){
					if( CultureSupport.ShowMessageBox( string.Format( ApplicationTexts.Global.Text( 55026 ), requiredMiddlePages - middlePages, requiredMiddlePages ), ApplicationTexts.Global.Text( 10 ), MessageBoxButtons.YesNo ) == DialogResult.Yes ){
						int pageIndex = 0;
						// The loop finds the index of the last middle page, so that after adding,
						// selection moves to the first new page at pageIndex + 1.
						for( int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++ )
							if( ( m_commonData.AlbumOrderData.Pages[ i ] as AlbumOrderData.AlbumPage).PageType == AlbumPageType.Middle ){
								pageIndex = i;
							}
						if( AddEmptyPages( requiredMiddlePages - middlePages ) ){
							m_commonData.Page1 = pageIndex + 1;
							this.lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1 );
							this.listViewAlbumPages.SelectAll( false );
							this.listViewAlbumPages.ScrollItemToView( m_commonData.Page1 );
							this.listViewAlbumPages.SetImageSelected( m_commonData.Page1, true );
							UpdateDisplayedSample();
						}
					}
				}
				// Saddle-stitch cover pages counted with the middle pages: separate cover and
				// editable inside cover gives 0; separate cover without an editable inside gives
				// 1; joined cover with an editable inside gives 1; joined cover without one gives
				// 3.
				if( m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch ){
					int coverPages = 0;
					if(m_commonData.AlbumData.AlbumTypeData.PrintData.SaddleStitchSeparateCover ){
						if(m_commonData.AlbumData.AlbumTypeData.EditableInsideCover){
							coverPages = 0;
						}
						else{
							coverPages = 1;
						}
					}
					else{
						if(m_commonData.AlbumData.AlbumTypeData.EditableInsideCover){
							coverPages = 1;
						}
						else{
							coverPages = 3;
						}
					}
					// middlePages still holds the count from before any pages were added above.
					// When middle plus cover pages is odd, the expression (m + c) - ((m + c) / 2)
					// * 2 equals 1; for example 12 middle + 3 cover = 15 gives 1 more page.
					if( !( result = ( middlePages + coverPages ) % 2 == 0 ) ){
						int newMiddlePages = middlePages + coverPages - ( ( middlePages + coverPages ) / 2 ) * 2;
						// If one more page would go over MaxPageCount, the user only gets a
						// message with middlePages modulo 2 as the surplus, and no pages are
						// added.
						if ( middlePages + newMiddlePages > m_commonData.AlbumData.AlbumTypeData.MaxPageCount ){
							CultureSupport.ShowMessageBox( string.Format( ApplicationTexts.Global.Text( 55025 ), middlePages - ( ( middlePages / 2 ) *2 ) ), ApplicationTexts.Global.Text( 13 ) );
						}
						else{
							if( CultureSupport.ShowMessageBox( string.Format( ApplicationTexts.Global.Text( 55026 ), newMiddlePages, middlePages + newMiddlePages ), ApplicationTexts.Global.Text( 10 ), MessageBoxButtons.YesNo ) == DialogResult.Yes ){
								int pageIndex = 0;
								for( int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++ )
									if( ( m_commonData.AlbumOrderData.Pages[ i ] as AlbumOrderData.AlbumPage).PageType == AlbumPageType.Middle ){
										pageIndex = i;
									}
								if( AddEmptyPages( newMiddlePages ) ){
									m_commonData.Page1 = pageIndex + 1;
									this.lblPages.Text = GeneralUtils.GetDisplayLabel(m_commonData, m_commonData.Page1 );
									this.listViewAlbumPages.SelectAll( false );
									this.listViewAlbumPages.ScrollItemToView( m_commonData.Page1 );
									this.listViewAlbumPages.SetImageSelected( m_commonData.Page1, true );
									UpdateDisplayedSample();
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up the album's price data for this physical album and customer and works out how
		/// many more middle pages would fill the paid page blocks. Example: basic 20, block 4,
		/// middle 26 gives (26 - 20) % 4 = 2 and 2 more pages; middle 15 gives 5. It returns true
		/// when there is no price data, nothing to add, or the user answers No. A Yes answer gives
		/// false.
		/// </summary>
		protected bool CheckFreeMiddlePageNumber()
		{
			bool result = true;
			AlbumPriceData albumPrice = null;
			if( ( albumPrice = OrderPriceData.GetAlbumPriceData( m_commonData.Prices, m_commonData.AlbumOrderData.PhysicalAlbumName, m_commonData.CustomerData.Number ) ) != null )
			{
				int middlePages = AlbumOrderData.CalcMiddlePagesNumber( m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData );
				int additionalPages = -1;
				if( middlePages < albumPrice.BasicPageCount ){
					additionalPages = albumPrice.BasicPageCount - middlePages;
				}
				else if( middlePages > albumPrice.BasicPageCount ){
					// A block size of zero or less means pages above the basic count never ask for
					// more.
					if( albumPrice.AddPageCount > 0 ){
						int mod = 0;
						if((mod = (middlePages - albumPrice.BasicPageCount ) % albumPrice.AddPageCount) != 0 )
							additionalPages = albumPrice.AddPageCount - mod;
					}
				}
				if( additionalPages > 0 ){
					string message = ApplicationTexts.Global.Text( 10304 ) + " " + additionalPages.ToString() + " " + ApplicationTexts.Global.Text( 10305 );
					result = CultureSupport.ShowMessageBox( message, ApplicationTexts.Global.Text( 10 ), MessageBoxButtons.YesNo ) == DialogResult.No;
				}
			}
			return result;
		}

		/// <summary>
		/// Treats a value as zero within one unit of the last kept decimal: with m_decimals 2, any
		/// |f| up to 0.01 counts as zero.
		/// </summary>
		private bool IsZero( float f )
		{
			return Math.Abs( f ) <= ( 1 / Math.Pow( 10, m_decimals ) );
		}
		/// <summary>
		/// Narrows to float and uses the float tolerance above.
		/// </summary>
		private bool IsZero( double d )
		{
			return IsZero( (float) d );
		}

		/// <summary>
		/// Returns the safe printing rectangles of one page in template units, all values rounded
		/// to m_decimals. Inner pages use the album's inner folding margins and SpreadCover uses
		/// the cover folding margins. The result is empty when the relevant margins are all zero or
		/// the page type has no case below. SingleFirst and the cover types do not return early on
		/// zero inner margins.
		/// </summary>
		protected RectangleF[] GetAlbumPageSafeAreas( TemplateFileSingle templateFileSingle, int pageIndex, AlbumPageType albumPageType, AlbumTypeData albumTypeData )
		{
			List<RectangleF> images = new List<RectangleF>();
			float profitableAreaLeft = (float)Math.Round(albumTypeData.InnerFoldingLeft, m_decimals);
			float profitableAreaRight = (float)Math.Round(albumTypeData.InnerFoldingRight,m_decimals);
			float profitableAreaTop = (float)Math.Round(albumTypeData.InnerFoldingTop,m_decimals);
			float profitableAreaBottom = (float)Math.Round(albumTypeData.InnerFoldingBottom,m_decimals);
			if( IsZero( profitableAreaLeft ) && IsZero( profitableAreaRight ) && IsZero( profitableAreaTop ) && IsZero( profitableAreaBottom ) ){
				switch( albumPageType ){
					case AlbumPageType.FirstPageBack:
					case AlbumPageType.LastPageBack:
					case AlbumPageType.SpreadFirst:
					case AlbumPageType.SpreadLast:
					case AlbumPageType.Middle:
						return images.ToArray();
					default:
						break;
				}
			}
			float coverProfitableAreaLeft = (float)Math.Round(albumTypeData.CoverFoldingLeft, m_decimals);
			float coverProfitableAreaRight = (float)Math.Round(albumTypeData.CoverFoldingRight, m_decimals);
			float coverProfitableAreaTop = (float)Math.Round(albumTypeData.CoverFoldingTop, m_decimals);
			float coverProfitableAreaBottom = (float)Math.Round(albumTypeData.CoverFoldingBottom, m_decimals);
			if( IsZero( coverProfitableAreaLeft ) && IsZero( coverProfitableAreaRight ) && IsZero( coverProfitableAreaTop ) && IsZero( coverProfitableAreaBottom ) ){
				if( albumPageType == AlbumPageType.SpreadCover ){
					return images.ToArray();
				}
			}

			// Single-page binding example: width 200, left margin 10, right margin 5 gives width
			// 185. The x position is the left margin when pageIndex parity equals centerIndex (for
			// left-to-right) and the right margin otherwise; an editable inside cover shifts which
			// parity that is.
			float positionX = 0;
			switch( albumPageType ){
				case AlbumPageType.Middle:
				case AlbumPageType.SingleFirst:
				case AlbumPageType.FirstPageBack:
				case AlbumPageType.LastPageBack:
				{
					float sizeX = 0;
					if( albumTypeData.BindingMethod == BindingMethodTypes.SinglePage ){
						int centerIndex = albumTypeData.EditableInsideCover ? 1 : 0;
						if(albumTypeData.RightToLeft){
							positionX = pageIndex % 2 == centerIndex ? profitableAreaRight : profitableAreaLeft;
						}
						else{
							positionX = pageIndex % 2 == centerIndex ? profitableAreaLeft : profitableAreaRight;
						}
						float positionY = profitableAreaTop;
						float sizeY = (float)Math.Round(templateFileSingle.SizeY, m_decimals) - profitableAreaTop - profitableAreaBottom;
						sizeX = (float)Math.Round(templateFileSingle.SizeX, m_decimals) - profitableAreaLeft - profitableAreaRight;
						images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
					}
					else if( albumTypeData.BindingMethod == BindingMethodTypes.Spread ){
						// Spread binding splits the page at half its width. With width 200, left
						// 10, right 5, each half is 85 wide: the right half starts at 100 + 10 =
						// 110, and the left half starts at the right margin, 5.
						float positionY = profitableAreaTop;
						sizeX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) - profitableAreaLeft - profitableAreaRight;
						float sizeY = (float)Math.Round(templateFileSingle.SizeY, m_decimals) - profitableAreaTop - profitableAreaBottom;
						positionX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) + profitableAreaLeft;
						images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
						positionX = profitableAreaRight;
						images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
					}
					break;
				}
				case AlbumPageType.SpreadCover:
					// A dynamic wrap cover has one rectangle over the whole cover inside the cover
					// margins. A spiral cover has two half-width rectangles, offset by the left
					// margin, or by the right margin for right-to-left albums.
					if( albumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover )
					{
						positionX = coverProfitableAreaLeft;
						float positionY = coverProfitableAreaTop;
						float sizeX = (float)Math.Round(templateFileSingle.SizeX, m_decimals) - coverProfitableAreaLeft - coverProfitableAreaRight;
						float sizeY = (float)Math.Round(templateFileSingle.SizeY, m_decimals) - coverProfitableAreaTop - coverProfitableAreaBottom;
						images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
					}
					else if( albumTypeData.EditableCoverType == EditableCoverTypes.SpiralCover ){
						float positionY = coverProfitableAreaTop;
						float sizeX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) - coverProfitableAreaLeft - coverProfitableAreaRight;
						float sizeY = (float)Math.Round(templateFileSingle.SizeY, m_decimals) - coverProfitableAreaTop - coverProfitableAreaBottom;
						if( !albumTypeData.RightToLeft )
						{
							positionX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) + coverProfitableAreaLeft;
							images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
							positionX = coverProfitableAreaLeft;
							images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
						}
						else
						{
							positionX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) + coverProfitableAreaRight;
							images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
							positionX = coverProfitableAreaRight;
							images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
						}
					}
					break;
				// The first and last spread pages have a single half-width rectangle. For spread
				// binding, direction and first or last decide which half is used: left-to-right
				// SpreadFirst takes the right half at half + left margin, and SpreadLast takes the
				// left half at the right margin; right-to-left swaps them.
				case AlbumPageType.SpreadFirst:
				case AlbumPageType.SpreadLast:
				{
					positionX = 0;
					float sizeX = 0;
					if( albumTypeData.BindingMethod == BindingMethodTypes.SinglePage ){
						if( albumTypeData.RightToLeft )
							positionX = profitableAreaRight;
						else
							positionX = profitableAreaLeft;
						sizeX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) - profitableAreaLeft - profitableAreaRight;
					}
					else if( albumTypeData.BindingMethod == BindingMethodTypes.Spread ){
						if( albumTypeData.RightToLeft )
							positionX = albumPageType == AlbumPageType.SpreadFirst ? profitableAreaRight : (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) + profitableAreaLeft;
						else
							positionX = albumPageType == AlbumPageType.SpreadFirst ? (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) + profitableAreaLeft : profitableAreaRight;
						sizeX = (float)Math.Round(templateFileSingle.SizeX / 2, m_decimals) - profitableAreaLeft - profitableAreaRight;
					}
					float positionY = profitableAreaTop;
					float sizeY = (float)Math.Round(templateFileSingle.SizeY, m_decimals) - profitableAreaTop - profitableAreaBottom;
					images.Add( new RectangleF( positionX, positionY, sizeX, sizeY ));
					break;
				}
			}
			
			return images.ToArray();
		}
		#endregion
	}
}
