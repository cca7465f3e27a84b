/*
 * Gates album ordering and lays out the main editing window. Ordering stops early for orders that
 * are already paid, phoned or sent, and only reports their upload state. Otherwise it runs its
 * checks in order: missed pictures, empty picture slots, content over the safe area, then the
 * middle page checks. It then saves the album and opens the submit dialog. Cover handling switches
 * the cover page between an editable template and an external cover, keeping the last external
 * choice in _coverColor and _coverMaterial. The layout code positions three hideable side panels
 * around the centre panel, 9-pixel splitters between them and the toolbox list views, delaying
 * list rebuilds held in m_waitList until a list is visible.
 */
namespace AlbumMaker
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Data.SqlTypes;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Media;
	using System.Resources;
	using System.Runtime.Remoting;
	
	using TelbeLia.Utilities;
	using TelbeLia.Objects;
	using TelbeLia.Controls;
	using TelbeLia.Files;

	using AlbumMaker.Utils;
	using AlbumMaker.Controls;
	using AlbumMaker.Dialogs;

	public partial class MainForm : Form

	{
		/// <summary>
		/// Any failed check or declined prompt returns before SaveAlbum, so the submit dialog opens
		/// only after every check has passed or been accepted.
		/// </summary>
		private void OrderAlbumRoutine()
		{
			// Orders already committed by payment, phone or FTP payment, or an upload that
			// succeeded or is running, skip all checks; the nested branches only report, and any
			// other upload status returns silently.
			if( 
				m_commonData.AlbumOrderData.WasPaid != PaymentStatusTypes.NotPayed ||
				m_commonData.AlbumOrderData.PaymentType == PaymentTypes.Phone || 
				m_commonData.AlbumOrderData.PaymentType == PaymentTypes.Ftp||
				m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.Succeeded ||
				m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.InProcess
				)
			{
				// For these statuses the submit folder is searched for entries whose names start
				// with the order number, so order "1234" matches both "1234.zip" and "12345".
				// Explorer is opened only when exactly one entry matches.
				if( 
					m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.Idle ||
					m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.Failed ||
					m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.BurnCD
					)
				{
					CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 10288 ), ApplicationTexts.Global.Text( 13 ) );
					FileSystemInfo[] list = new DirectoryInfo( m_commonData.LocalConfig.BaseSubmitFolder ).
						GetFileSystemInfos( String.Format( "{0}*", m_commonData.AlbumOrderData.OrderData.Number ) );
					if( list.Length == 1 )
					{
						if( list[ 0 ].Exists )
						{
							// The "/select," argument makes Explorer open the containing folder
							// with that entry highlighted.
							Win32Api.Shell.ShellExecute( IntPtr.Zero, "open", "explorer.exe",
								"/select," + list[ 0 ].FullName, null, Win32Api.Shell.SW_SHOWNORMAL );
						}
					}
				}
				else if( 
					m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.Succeeded ||
					m_commonData.AlbumOrderData.UploadStatus == UploadStatusTypes.InProcess 
					)
				{
					CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 10284 ), ApplicationTexts.Global.Text( 3 ) );
				}
				return;
			}
	
			// Every entry CollectMissedPictures adds blocks the order; the sorted entries are
			// appended one per line under the header text.
			List< string > messages = new List< string >();

			AlbumMaker.Utils.GeneralUtils.CollectMissedPictures( m_commonData, messages );
		
			if( messages.Count > 0 )
			{
				string message = ApplicationTexts.Global.Text( 54008 );

				// CompareTo gives a culture-aware alphabetical order, so the listing does not
				// depend on page order.
				messages.Sort( delegate( string a, string b )
				{
					return a.CompareTo( b );
				} );

				for( int i = 0; i < messages.Count; i++ )
					message += "\n" + messages[ i ];

				CultureSupport.ShowMessageBox( message, ApplicationTexts.Global.Text( 2 ) );
				return;
			}
			else
			{
				// The first page with empty pictures is looked up again after each fix, so the
				// loop ends only when the lookup returns a negative index. Answering No on any
				// page abandons the whole order.
				for( int page = AlbumMaker.Utils.GeneralUtils.GetFirstPageWithEmptyPictures( m_commonData );
					page >= 0;
					page = AlbumMaker.Utils.GeneralUtils.GetFirstPageWithEmptyPictures( m_commonData ) )
				{
					// The old page is deselected before Page1 changes, so only one thumbnail stays
					// highlighted in the strip.
					listViewAlbumPages.SetImageSelected( 
						m_commonData.Page1, false );

					m_commonData.Page1 = page;

					listViewAlbumPages.SetImageSelected( 
						m_commonData.Page1, true );

					// Element selection belongs to the previously shown page, so it is cleared
					// before the new page is drawn.
					m_mouseUtils.ClearSelected();
					DisplayPage( m_commonData.Page1 );
					// Refresh paints at once, so the page with the empty slots is on screen while
					// the modal question is open.
					picDisplayedPage1.Refresh();

					if( 
						CultureSupport.ShowMessageBox( 
						ApplicationTexts.Global.Text( 10267 ),
						ApplicationTexts.Global.Text( 3 ),
						MessageBoxButtons.YesNo
						) == DialogResult.Yes
						)
					{
						// remove all empty picture instance elements
						TemplateFileSingle templateFileSingle = m_commonData.PageTemplate( page );

						// Walking backwards keeps RemoveAt from shifting elements not yet visited.
						// Only PicInstance elements with an empty FileName are removed.
						for( int index = templateFileSingle.Elements.Count - 1; index >= 0; index-- )
						{
							if( templateFileSingle.Elements[ index ] is PicInstance )
							{
								if( ( templateFileSingle.Elements[ index ] as PicInstance ).FileName == String.Empty )
									templateFileSingle.Elements.RemoveAt( index );
							}
						}

						// Saving to the page's pck file makes the removal persist, so the next
						// lookup in the loop sees the cleaned page.
						templateFileSingle.SaveTemplate(
							AlbumMaker.Utils.GeneralUtils.GetPckPath( m_commonData.AlbumData, m_commonData, page ),
							m_commonData.ConfigData.ClipartFolder
							);
		
						UpdateDisplayedSample();
						Invalidate();
					}
					else
						return;
				}

				// CollectSaveArreaOverPages fills the list with the pages whose content lies
				// outside the safe area.
				List< AlbumOrderData.AlbumPage > dirty = new List< AlbumOrderData.AlbumPage >();

				CollectSaveArreaOverPages( dirty );

				if( dirty.Count > 0 )
				{
					string text = string.Empty;

					// Names are joined as "name ," and the trailing comma and space are then
					// trimmed. For example, "Page 3 ,Page 7 ," becomes "Page 3 ,Page 7".
					for( int i = 0; i < dirty.Count; i++ )
						text = text + 
							AlbumMaker.Utils.GeneralUtils.GetAlbumPageName( 
							m_commonData, m_commonData.AlbumOrderData.Pages.IndexOf( dirty[ i ] ) ) + " ,";

					text = text.TrimEnd( new char[]{ ',' } ).Trim();

					// Yes means go back and fix: the first listed page is shown and the order
					// stops. No continues to ordering with the content left as it is.
					if( 
						CultureSupport.ShowMessageBox( 
						string.Format( ApplicationTexts.Global.Text( 55027 ), text),
						ApplicationTexts.Global.Text( 3 ),
						MessageBoxButtons.YesNo
						) == DialogResult.Yes
						)
					{
						listViewAlbumPages.SetImageSelected( 
							m_commonData.Page1, false );

						m_commonData.Page1 = m_commonData.AlbumOrderData.Pages.IndexOf( dirty[ 0 ] );

						listViewAlbumPages.SetImageSelected( 
							m_commonData.Page1, true );

						m_mouseUtils.ClearSelected();
						DisplayPage( m_commonData.Page1 );
						picDisplayedPage1.Refresh();
						return;
					}
				}
			}

			// Each middle page check returns false to abort the order.
			if( !CheckPageMiddlePageNumber() ) return;
			if( !CheckFreeMiddlePageNumber() ) return;

			// The album is saved before the submit dialog opens, so the dialog works on the stored
			// state.
			SaveAlbum( true, true );

			// The cover color and material are kept so that a change made inside the submit dialog
			// can be detected afterwards.
			string oldCoverColor = m_commonData.AlbumData.AlbumOrderData.CoverColor;
			string oldCoverMaterial = m_commonData.AlbumData.AlbumOrderData.CoverMaterial;

			// preview window
			using( SubmitDlg previewDlg = new SubmitDlg( m_commonData ) )
			{
				if( previewDlg.ShowDialog( this ) == DialogResult.OK )
				{
					this.Refresh();
					// Only a real change, ignoring case, of color or material rebuilds the cover
					// on page 0.
					if( 
						string.Compare( oldCoverColor, m_commonData.AlbumData.AlbumOrderData.CoverColor, true, CultureInfo.InvariantCulture ) != 0 ||
						string.Compare( oldCoverMaterial, m_commonData.AlbumData.AlbumOrderData.CoverMaterial, true, CultureInfo.InvariantCulture ) != 0
						)
					{
						int index = 0;
						// The preview is reset first, so it stays null when the album no longer
						// uses an external design.
						_externalConverPreview = null;

						//check if the user uses an external design
						AlbumCoverData coverData = null;
						if( ( coverData = AlbumMaker.Utils.GeneralUtils.GetExternalAlbumCoverData( m_commonData.AlbumData ) ) != null )
						{
							ActionsManager.SetExternalCover( coverData, index );
							_externalConverPreview = CreateExternalCoverPreview( coverData );
						}
						UpdateSample( index, m_commonData.PageTemplate( index ) );
						// The cover is redrawn in the main view only when page 0 is the page
						// selected in the strip.
						if( listViewAlbumPages.GetSelectedItemIndex() == index )
						{
							DisplayPage( index );
						}
					}
					CloseDisplayedItem();
				}
				
				this.Refresh();
			}
		}

		private void miPagesSetLayout_Click( object sender, System.EventArgs e )
		{
			// Reuses the layout list's double-click handler with a null sender and null arguments.
			listViewTemplates_DoubleClick( null, null );
		}

		private void miPagesRemove_Click( object sender, System.EventArgs e )
		{
			btnRemovePage_Click( null, null );
		}

		public void miFixRedEye_Click(object sender, System.EventArgs e)
		{
			FixRedEyeOnAlbumPicture();
		}

		public void miImagesRotateLeft_Click(object sender, System.EventArgs e)
		{
			// Rotate left passes 270 and rotate right passes 90 to the same rotation routine.
			RotateSelectedImages90( 270 );
		}

		public void miImagesRotateRight_Click(object sender, System.EventArgs e)
		{
			RotateSelectedImages90( 90 );
		}

		public void miConfigCheckUpdates_Click(object sender, System.EventArgs e)
		{
			// The update check runs only for users who are not lab users.
			if( !m_commonData.IsLabUser )
				TryToUpdate();
		}

		private void miPrintShowJobsList_Click(object sender, System.EventArgs e)
		{
			JobsList.ShowJobWindow( true );
		}

		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			// Flips the grid flag, then repaints the page so the grid appears or disappears at
			// once.
			m_viewGrid = !m_viewGrid;
			picDisplayedPage1.Refresh();
		}

		private void listViewAlbumPages_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// Elements on the displayed page are deselected before the click goes to the list
			// view's own handler.
			m_mouseUtils.SelectAllElements( false );
			listViewAlbumPages.TelbeLiaListView_MouseDown( sender, e );
		}

		private void radCovers_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires on both the radio button turning off and the one turning on.
			// Acting only for the checked one runs OnCoverChanged once per switch.
			if( sender is System.Windows.Forms.RadioButton )
				if( ( sender as RadioButton ).Checked )
					OnCoverChanged();
		}

		/// <summary>
		/// Renders a page image from a template. It returns null when the template is null, the pck
		/// file does not exist or the renderer reports failure.
		/// </summary>
		private System.Drawing.Image CreateAlbumPage( TemplateFileSingle templateFileSingle, string templatePath )
		{
			System.Drawing.Image image = null;

			if( templateFileSingle != null )
			{
				if( System.IO.File.Exists(templatePath) )
				{
					SampleImageData data = new SampleImageData();
					data.m_commonData = m_commonData.ConfigData;
					data.m_pck = templatePath;
					data.m_tmpl = templateFileSingle;
					// Thumbnail redirection is turned on only in the Album display type.
					data.m_redirectThumbs = ( m_commonData.DisplayType == DisplayTypes.Album );

					data.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
					data.m_orderNumber = m_commonData.AlbumOrderData != null ? m_commonData.AlbumOrderData.OrderData.Number : "10023";

					// The album type is passed for every template except one whose file is named
					// "covers".
					if( m_commonData.AlbumData != null && 
						Path.GetFileNameWithoutExtension( templatePath ) != "covers" )
						data.m_albumType = m_commonData	.AlbumData.AlbumTypeData;
						
					data.m_dataBase = m_commonData.DataBase != null ? m_commonData.DataBase.Handle : null;

					// With a positive zoom the image is sized to the display box; otherwise the
					// configured maximum display size is used.
					if( m_commonData.Zoom > 0 )
						data.m_maxImageSize = new Size( picDisplayedPage1.ClientRectangle.Width, picDisplayedPage1.ClientRectangle.Height );
					else
						data.m_maxImageSize = new Size( m_commonData.DisplayMaxW, m_commonData.DisplayMaxH );

					if( TemplateMakerUtils.CreateAlbumPage( data ) )
					{
						image = data.m_image;
					}
				}
			}

			return image;
		}
		
		private System.Drawing.Image CreateAlbumPage( int pageIndex )
		{
			return CreateAlbumPage( m_commonData.PageTemplate( pageIndex ), AlbumMaker.Utils.GeneralUtils.GetPckPath( m_commonData, pageIndex ) );
		}

		/// <summary>
		/// Works only in Album display. It first swaps which controls are visible, then applies the
		/// chosen cover kind to the page selected in the strip.
		/// </summary>
		private void OnCoverChanged()
		{
			if( m_commonData.DisplayType == DisplayTypes.Album )
			{
				TelbeLiaListView lv = listViewTemplates;
				ComboBox c = cmbPicNumber;

				bool b;
				// b first holds whether external covers are chosen; it is then inverted, so the
				// template list and combo show exactly when the external list hides.
				lstViewExternalCovers.Visible = b = radExternalCovers.Checked;
				c.Visible = b = !b;
				lv.Visible = b;

				int index = listViewAlbumPages.GetSelectedItemIndex();

				// With no page selected, only the visible controls change.
				if( index < 0 )
					return;

				if( radExternalCovers.Checked )
				{
					string coverColor = string.Empty;
					string coverMaterial = string.Empty;

					// The order's color and material are used when both are set; otherwise the
					// pair remembered when the user last switched to editable covers is used.
					if( 
						m_commonData.AlbumData.AlbumOrderData.CoverColor != string.Empty && 
						m_commonData.AlbumData.AlbumOrderData.CoverMaterial != string.Empty )
					{
						coverColor = m_commonData.AlbumData.AlbumOrderData.CoverColor;
						coverMaterial = m_commonData.AlbumData.AlbumOrderData.CoverMaterial;
					}
					else
					{
						coverColor = _coverColor;
						coverMaterial = _coverMaterial;
					}

					// The first album cover whose color and material both match, ignoring case, is
					// applied. With no match nothing is set and the preview stays as it was.
					foreach( AlbumCoverData data in m_commonData.AlbumData.AlbumTypeData.AlbumCovers )
					{
						if( 
							string.Compare( coverColor, data.Color, true, CultureInfo.InvariantCulture ) == 0 &&
							string.Compare( coverMaterial, data.Material, true, CultureInfo.InvariantCulture ) == 0 
							)
						{
							ActionsManager.SetExternalCover( data, index );

							_externalConverPreview = CreateExternalCoverPreview( data );
							UpdatePageSample( index );
							break;
						}
					}
					m_mouseUtils.ClearSelected();
				}
				else
				{
					if( 
						m_commonData.AlbumData.AlbumOrderData.CoverColor != string.Empty && 
						m_commonData.AlbumData.AlbumOrderData.CoverMaterial != string.Empty )
					{
						// The external choice is remembered before it is cleared below, so
						// switching back to external covers can restore it.
						_coverColor = m_commonData.AlbumData.AlbumOrderData.CoverColor;
						_coverMaterial = m_commonData.AlbumData.AlbumOrderData.CoverMaterial;
					}

					PageData pageData = ( PageData )m_commonData.PagesData[ index ];
					AlbumOrderData.AlbumPage page = ( AlbumOrderData.AlbumPage )m_commonData.AlbumData.AlbumOrderData.Pages[ index ];
					string orderNumber = m_commonData.AlbumData.AlbumOrderData.OrderData.Number;
					// The path is BaseFolder, order number, page name, then page name plus
					// PCK_EXT, joined with DirSepStr. For example, order "1234" and page "p0" give
					// BaseFolder\1234\p0\p0 plus the extension.
					string pckFolder = m_commonData.LocalConfig.BaseFolder + CrossPlatform.OsUtils.DirSepStr + orderNumber + CrossPlatform.OsUtils.DirSepStr + page.Name;
					string pckPath = pckFolder + CrossPlatform.OsUtils.DirSepStr + page.Name + CommonData.PCK_EXT;

					// The template is read from disk only when the page does not already hold one.
					if( pageData.TemplateFileSingle == null )
					{
						if( File.Exists( pckPath ) )
						{
							TemplateFileSingle templateFileSingle = new TemplateFileSingle();
							if( m_albumIo.ReadTemplateAndCalculateScreenCoords( templateFileSingle, pckPath, false ) )
							{
								pageData.TemplateFileSingle = templateFileSingle;
							}
						}
					}

					if( pageData.TemplateFileSingle != null )
					{
						if( pageData.m_image == null )
						{
							pageData.m_image = CreateAlbumPage( pageData.TemplateFileSingle, pckPath );
						}

						// A successful render clears the order's cover color and material, which
						// marks the cover as editable. A failed render drops the template instead,
						// and the external cover data is kept.
						if( pageData.m_image != null )
						{
							m_commonData.AlbumData.AlbumOrderData.CoverColor = string.Empty;
							m_commonData.AlbumData.AlbumOrderData.CoverMaterial = string.Empty;
						}
						else
						{
							pageData.TemplateFileSingle = null;
						}
					}

					m_mouseUtils.ClearSelected();
					UpdatePageSample( index );
				}
			}
		}


		public void lstViewExternalCovers_DoubleClick(object sender, System.EventArgs e)
		{
			if( m_commonData.DisplayType == DisplayTypes.Album )
			{
				m_mouseUtils.ClearSelected();

				// The preview is built from the selected index into AlbumCovers, so the list's
				// items must keep the order of that collection.
				if( m_toolBoxUtil.SetExternalCover() )
				{
					// set the preview to the current selected cover
					_externalConverPreview = CreateExternalCoverPreview(
						( AlbumCoverData )m_commonData.AlbumData.AlbumTypeData.AlbumCovers[ lstViewExternalCovers.GetSelectedItemIndex() ] );

					UpdateDisplayedSample();
					listViewAlbumPages.Refresh();
					m_mouseUtils.DraggingDone();
					DisplayPage( m_commonData.Page1 );
				}
			}
		}

		private void lstViewExternalCovers_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			m_mouseUtils.OnLVMouseDown( sender, e );
		}

		private void lstViewExternalCovers_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			m_mouseUtils.OnLVMouseMove( sender, e );
		}

		private void lstViewExternalCovers_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			m_mouseUtils.OnLVMouseUp( sender, e );
		}

		private void miFile_Popup(object sender, System.EventArgs e)
		{
			// Each time the File menu opens for a lab user, InitHaspData is checked again. On
			// success its flag enables Load; on failure a message is shown and the application
			// exits.
			if( m_commonData.IsLabUser )
			{
				bool cFlag = false;
				if( AlbumMaker.Utils.GeneralUtils.InitHaspData( ref cFlag ) )
				{
					miFileLoad.Enabled = cFlag;
				}
				else
				{
					MessageBox.Show( 
						ApplicationTexts.Global.Text( 901 ), 
						ApplicationTexts.Global.Text( 2 ),
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand );

					Application.Exit();
				}
			}
		}

		/// <summary>
		/// Picks the row count from the list width, using a taller table when the primary screen is
		/// more than 768 pixels high. A width of 180 gives 5 rows on a 1080-pixel screen and 3 rows
		/// on a 768-pixel screen. Wider lists get fewer rows, down to 2.
		/// </summary>
		public int GetRows( TelbeLiaListView listView )
		{
			int rows = 1;
			if( SystemInformation.PrimaryMonitorSize.Height > 768 )
			{
				if( listView.Width <= 100 )
					rows = 7;
				else if( listView.Width <= 150 )
					rows = 6;
				else if( listView.Width <= 200 )
					rows = 5;
				else if( listView.Width <= 300 )
					rows = 4;
				else if( listView.Width <= 400 )
					rows = 3;
				else
					rows = 2;
			}
			else
			{
				if( listView.Width <= 100 )
					rows = 5;
				else if( listView.Width <= 150 )
					rows = 4;
				else if( listView.Width <= 200 )
					rows = 3;
				else
					rows = 2;
			}

			return rows;
		}

		/// <summary>
		/// Hidden panels keep their size and are moved just outside pnlMain's client area. A
		/// 9-pixel gap is kept on each side of the centre panel and above the bottom panel for the
		/// splitters. With width 1000, left panel 200 and right panel 250, the centre panel spans
		/// 209 to 741 and the right panel starts at 750.
		/// </summary>
		private void CalculateMainPanelLayout()
		{
			pnlBottom.Left = 0;
			pnlBottom.Top = m_hidePnlBottom ? pnlMain.ClientRectangle.Height : pnlMain.ClientRectangle.Height - pnlBottom.Height;
			pnlBottom.Width = pnlMain.ClientRectangle.Width;

			pnlRight.Top = pnlCenter.Top = pnlLeft.Top = 0;
			pnlLeft.Left = m_hidePnlLeft ? -pnlLeft.Width : 0;
			pnlCenter.Left = pnlLeft.Right + 9;
			pnlRight.Left = m_hidePnlRight ? pnlMain.ClientRectangle.Width : pnlMain.ClientRectangle.Width - pnlRight.Width;
			// With client height 700 and a bottom panel 150 high, the side panels are 541 high and
			// the bottom panel starts at 550, leaving the 9-pixel bottom gap.
			pnlRight.Height = pnlCenter.Height = pnlLeft.Height = pnlMain.ClientRectangle.Height - 9 - (m_hidePnlBottom ? 0 : pnlBottom.Height );
			pnlCenter.Width = pnlMain.ClientRectangle.Width - 18 - (m_hidePnlLeft ? 0 : pnlLeft.Width) - (m_hidePnlRight ? 0 : pnlRight.Width );

			// The splitters are positioned from the new panel bounds, so they must be set after
			// the panels.
			SetSpliters();
		}

		private void pnlMain_Resize(object sender, System.EventArgs e)
		{
			CalculateMainPanelLayout();
		}

		private void m_spliterLeft_DoubleClick(object sender, System.EventArgs e)
		{
			m_hidePnlLeft = !m_hidePnlLeft;
			CalculateMainPanelLayout();
			pnlMain.Invalidate( true );
		}

		private void m_spliterLeft_SplitEvent(object sender, int delta)
		{
			if( !m_hidePnlLeft )
			{
				// In right-to-left layouts the drag direction is mirrored. Drags are ignored while
				// the panel is hidden.
				if( ApplicationTexts.Global.RightToLeft )
					delta = -delta;

				pnlLeft.Width += delta;
				CalculateMainPanelLayout();
				pnlMain.Invalidate( true );
			}
		}

		private void m_spliterRight_DoubleClick(object sender, System.EventArgs e)
		{
			m_hidePnlRight = !m_hidePnlRight;
			CalculateMainPanelLayout();
			pnlMain.Invalidate( true );
		}

		private void m_spliterRight_SplitEvent(object sender, int delta)
		{
			if( !m_hidePnlRight )
			{
				if( ApplicationTexts.Global.RightToLeft )
					delta = -delta;

				// The right panel's movable edge is its left side, so a positive delta shrinks it.
				pnlRight.Width -= delta;
				CalculateMainPanelLayout();
				pnlMain.Invalidate( true );
			}
		}

		private void m_spliterBottom_DoubleClick(object sender, System.EventArgs e)
		{
			m_hidePnlBottom = !m_hidePnlBottom;
			CalculateMainPanelLayout();
			pnlMain.Invalidate( true );
		}

		private void m_spliterBottom_SplitEvent(object sender, int delta)
		{
			if( !m_hidePnlBottom )
			{
				// A positive delta, a drag downward, shrinks the bottom panel.
				pnlBottom.Height -= delta;
				CalculateMainPanelLayout();
				pnlMain.Invalidate( true );
			}
		}

		/// <summary>
		/// Each splitter is a 9-pixel strip filling one of the layout gaps. Positions go through
		/// screen coordinates because a splitter's parent need not be the panel's parent.
		/// </summary>
		private void SetSpliters()
		{
			if( m_spliterLeft != null )
			{
				m_spliterLeft.Size = new Size( 9, pnlCenter.Height );
				m_spliterLeft.Location = m_spliterLeft.Parent.PointToClient(
					pnlCenter.Parent.PointToScreen( new Point( pnlCenter.Left - m_spliterLeft.Width, pnlCenter.Top ) ) );
			}

			if( m_spliterRight != null )
			{
				m_spliterRight.Size = new Size( 9, pnlCenter.Height );
				m_spliterRight.Location = m_spliterRight.Parent.PointToClient(
					pnlCenter.Parent.PointToScreen( new Point( pnlCenter.Right, pnlCenter.Top ) ) );
			}

			if( m_spliterBottom != null )
			{
				m_spliterBottom.Size = new Size( pnlBottom.Width, 9 );
				m_spliterBottom.Location = m_spliterBottom.Parent.PointToClient( 
					pnlBottom.Parent.PointToScreen( new Point( pnlBottom.Left, pnlBottom.Top - 9 ) ) );
			}
		}

		private void pnlCenter_SizeChanged(object sender, System.EventArgs e)
		{
			panelDisplayedImage.Location = new Point( 0, 0 );
			// The displayed image fills the centre panel above the toolbar, which sits along the
			// bottom edge.
			panelDisplayedImage.Size = new Size( pnlCenter.ClientRectangle.Width, pnlCenter.ClientRectangle.Height - pnlAlbumToolbar.Height );

			pnlAlbumToolbar.Size = new Size( pnlCenter.ClientRectangle.Width, pnlAlbumToolbar.Height );
			pnlAlbumToolbar.Location = new Point( 0, pnlCenter.ClientRectangle.Height - pnlAlbumToolbar.Height );

			SetSpliters();
		}

		private void pnlRight_SizeChanged(object sender, System.EventArgs e)
		{
			pnlImageCtrls.Location = new Point( 0, 0 );
			pnlImageCtrls.Size = pnlRight.ClientSize;
		}

		private void pnlRightPictureViewCtrl_SizeChanged(object sender, System.EventArgs e)
		{
			FillParent( listViewImages );
		}

		private void pnlLeft_SizeChanged(object sender, System.EventArgs e)
		{
			toolboxSimpleCtrl1.Location = new Point( 0, 0 );
			toolboxSimpleCtrl1.Size = new Size( pnlLeft.ClientRectangle.Width, pnlLeft.ClientRectangle.Height );
		}

		private void pnlBottom_SizeChanged(object sender, System.EventArgs e)
		{
			listViewAlbumPages.Location = new Point( 0, 0 );
			listViewAlbumPages.Size = new Size( pnlBottom.ClientRectangle.Width, pnlBottom.ClientRectangle.Height );
		}

		private void panelDisplayedImage_SizeChanged(Object sender, EventArgs e)
		{
			OnPreviewCtrlSizeChanged();
		}

		private void toolboxBackgrounds_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeBackgroundPanel();
		}

		private void toolboxEffects_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeEffectPanel();
		}

		private void toolboxMasks_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeMaskPanel();
		}
		
		private void toolboxFrames_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeFramePanel();
		}

		private void toolboxCliparts_SizeChanged(object sender, System.EventArgs e)
		{
			ResizeClipartPanel();
		}

		private void toolboxPageLayouts_SizeChanged(object sender, System.EventArgs e)
		{
			// The layout panel is laid out only for a valid current page; otherwise it is hidden.
			if(
				m_commonData != null && 
				m_commonData.AlbumOrderData != null &&
				( m_commonData.Page1 >= 0 && m_commonData.Page1 < m_commonData.AlbumOrderData.Pages.Count )
				)
			{
				OnShowPageLayoutPanel( ( ( AlbumOrderData.AlbumPage ) m_commonData.AlbumOrderData.Pages[ m_commonData.Page1 ] ).PageType );
			}
			else
			{
				HidePageLayoutPanel();
			}
		}

		/// <summary>
		/// Insets the list by xPixelSpace and yPixelSpace on every side of its parent.
		/// </summary>
		private void FillParent( TelbeLiaListView listView )
		{
			listView.Location = new Point( xPixelSpace, yPixelSpace );
			listView.Size = new Size( listView.Parent.ClientRectangle.Width - 2 * xPixelSpace, listView.Parent.ClientRectangle.Height - 2 * yPixelSpace );
		}

		private void FillParent( TelbeLiaListView listView, ComboBox comboBox )
		{
			listView.Location = new Point( xPixelSpace, yPixelSpace );
			// The list and the combo below it share the height, with three vertical gaps: top,
			// between them and bottom.
			listView.Size = new Size( listView.Parent.ClientSize.Width - 2 * xPixelSpace, listView.Parent.ClientSize.Height - comboBox.Height - 3 * yPixelSpace );

			comboBox.Location = new Point( xPixelSpace, listView.Bottom + yPixelSpace );
			comboBox.Size = new Size( comboBox.Parent.ClientRectangle.Width - 2 * xPixelSpace , comboBox.Height );
		}

		private void RebuildListView( TelbeLiaListView listView )
		{
			listView.Rows = GetRows( listView );
			listView.Init();
		}

		/// <summary>
		/// A visible, non-empty list is rebuilt at once. Otherwise it is queued and subscribed to
		/// VisibleChanged, and the Contains check keeps it from being subscribed twice.
		/// </summary>
		public void OnListViewSizeChanged( object sender )
		{
			if( sender is TelbeLiaListView )
			{
				TelbeLiaListView sender_listView = sender as TelbeLiaListView;

				if( sender_listView.Visible && sender_listView.Count > 0 )
				{
					RebuildListView( sender_listView );
				}
				else
				{
					lock( m_waitList )
					{
						if( !m_waitList.Contains( sender_listView ) )
						{
							m_waitList.Add( sender_listView );
							sender_listView.VisibleChanged += new EventHandler( this.listView_VisibleChanged );
						}
					}
				}
			}
		}

		private void listView_VisibleChanged(object sender, EventArgs e)
		{
			if( sender is TelbeLiaListView )
			{
				TelbeLiaListView sender_listView = sender as TelbeLiaListView;

				// A list that becomes visible while still empty stays queued and subscribed until
				// a later change finds it filled.
				if( sender_listView.Visible && sender_listView.Count > 0 )
				{
					lock( m_waitList )
					{
						if( m_waitList.Contains( sender_listView ) )
						{
							m_waitList.Remove( sender_listView );
							// A new delegate for the same target and method compares equal, so
							// this removes the subscription added earlier.
							sender_listView.VisibleChanged -= new EventHandler( this.listView_VisibleChanged );					
							RebuildListView( sender_listView );
						}
					}
				}
			}
		}

		private void ResizeBackgroundPanel()
		{
			FillParent( listViewBG, cmbBackgrounds );
		}

		private void ResizeEffectPanel()
		{
			FillParent( listViewEffects, cmbEffects );
		}

		private void ResizeMaskPanel()
		{
			FillParent( listViewMasks );
		}

		private void ResizeFramePanel()
		{
			FillParent( listViewFrames );
		}

		private void ResizeClipartPanel()
		{
			FillParent( listViewClipart, cmbClipartTheme );
		}

		/// <summary>
		/// There are three layouts. A cover page with both templates and external covers gets the
		/// radio buttons above both lists. A cover page with only one kind shows just that list.
		/// Any other page shows the templates with the picture-count combo. The combo is always
		/// placed under the template list.
		/// </summary>
		public void OnShowPageLayoutPanel( AlbumPageType pageType )
		{
			Point location;
			if( pageType == AlbumPageType.SpreadCover ) // album covers layout
			{
				if( 
					listViewTemplates.Count != 0 &&
					m_commonData.AlbumData.AlbumTypeData.AlbumCovers.Count != 0 )
				{
					pnlRadioButtons.Visible = true;
					pnlRadioButtons.Location = new Point( xPixelSpace, yPixelSpace );
					pnlRadioButtons.Size = new Size( pnlRadioButtons.Parent.ClientSize.Width - 2 * xPixelSpace, pnlRadioButtons.Height );
		
					listViewTemplates.Location = lstViewExternalCovers.Location = location = new Point( xPixelSpace, pnlRadioButtons.Bottom + yPixelSpace );

					// The template list leaves room for the combo and three gaps; the external
					// list, which has no combo below it, leaves two gaps.
					listViewTemplates.Size = new Size( listViewTemplates.Parent.ClientSize.Width - 2 * xPixelSpace, listViewTemplates.Parent.ClientSize.Height - pnlRadioButtons.Bottom - cmbPicNumber.Height - 3 * yPixelSpace );
					
					listViewTemplates.Location = lstViewExternalCovers.Location = location = new Point( xPixelSpace, pnlRadioButtons.Bottom + yPixelSpace );
					
					lstViewExternalCovers.Size = new Size( listViewTemplates.Parent.ClientSize.Width - 2 * xPixelSpace, listViewTemplates.Parent.ClientSize.Height - pnlRadioButtons.Bottom - 2 * yPixelSpace );

					( AlbumMaker.Utils.GeneralUtils.IsExternalCoverAlbum( m_commonData.AlbumData ) ? radExternalCovers : radEditableCovers ).Checked = true;
					// Setting Checked to the value it already has raises no CheckedChanged, so
					// OnCoverChanged is also called directly to apply the cover.
					OnCoverChanged();
				}
				else
				{
					pnlRadioButtons.Visible = false;

					if( listViewTemplates.Count != 0 )
					{
						cmbPicNumber.Visible = listViewTemplates.Visible = true;
						lstViewExternalCovers.Visible = false;

						listViewTemplates.Location = new Point( xPixelSpace, yPixelSpace );
						listViewTemplates.Size = new Size( listViewTemplates.Parent.ClientSize.Width - 2 * xPixelSpace, listViewTemplates.Parent.ClientSize.Height - cmbPicNumber.Height - 3 * yPixelSpace );
					}
					else
					{
						cmbPicNumber.Visible = listViewTemplates.Visible = false;
						lstViewExternalCovers.Visible = true;

						lstViewExternalCovers.Location = new Point( xPixelSpace, yPixelSpace );
						lstViewExternalCovers.Size = new Size( lstViewExternalCovers.Parent.ClientSize.Width - 2 * xPixelSpace, lstViewExternalCovers.Parent.ClientSize.Height - 2 * yPixelSpace );
					}
				}
			}
			else
			{
				pnlRadioButtons.Visible = false;

				cmbPicNumber.Visible = listViewTemplates.Visible = true;
				lstViewExternalCovers.Visible = false;
				listViewTemplates.Location = new Point( xPixelSpace, yPixelSpace );
				listViewTemplates.Size = new Size( listViewTemplates.Parent.ClientSize.Width - 2 * xPixelSpace, listViewTemplates.Parent.ClientSize.Height - cmbPicNumber.Height  - 3 * yPixelSpace );
			}

			cmbPicNumber.Location = new Point( xPixelSpace, listViewTemplates.Bottom + yPixelSpace );
			cmbPicNumber.Size = new Size( cmbPicNumber.Parent.ClientRectangle.Width - 2 * xPixelSpace, cmbPicNumber.Height );

			pnlRadioButtons.Parent.Invalidate( true );
		}

		

	}
}
