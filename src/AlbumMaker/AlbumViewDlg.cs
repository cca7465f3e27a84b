/*
 * Shows an album order as an animated, page-flipping preview that fills the screen. The
 * constructor localizes and mirrors the controls, keeps the order data and hooks Escape on every
 * control. OnLoad lists the album properties, maximizes the window and calls PrepareAlbum, which
 * maps product type and binding to a preview style and gives the view panel one sample image per
 * non-cover page. A one-shot timer then picks the starting skin, the arrow buttons flip pages, and
 * closing the form ends the panel's preview.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using System.IO;

using TelbeLia.Files;
using TelbeLia.Controls;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public partial class AlbumViewDlg : System.Windows.Forms.Form {
		#region Private fields

		TemplateFileAlbumType m_templateFileAlbumType = null;
		AlbumOrderData m_albumOrderData = null;

		CommonData m_commonData = null;
		AlbumMakerIO m_albumIO;

        /// <summary>
        /// Loaded once and reused for every page whose sample file is missing; null if that file is
        /// absent or unreadable.
        /// </summary>
        private Image m_defaultAlbumImage = null;

        Timer m_scriptTimer = new Timer();

        /// <summary>
        /// Returns null when the file does not exist, cannot be decoded or is not a Bitmap, and
        /// read errors go only to debug output. The stream is closed in finally on every path.
        /// </summary>
        protected static Bitmap CreateImage( string filePath ) {
            Bitmap    bitmap = null;
            if ( File.Exists( filePath ) ) {
                FileStream      fs = null;
                try {
                    using ( Image loaded = Image.FromStream( fs = new FileStream( filePath, FileMode.Open, FileAccess.Read, FileShare.Read ) ) ) {
                        if ( loaded is Bitmap )
                            bitmap = new Bitmap( loaded );
                    }
                } catch ( Exception e ) {
                    Debug.WriteLine( e.Message );
                } finally {
                    if ( fs != null ) {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
            return bitmap;
        }
		#endregion

		#region Constructors and destructors
        public AlbumViewDlg( TemplateFileAlbumType templateFileAlbumType, AlbumOrderData albumOrderData, CommonData commonData, AlbumMakerIO albumIo ) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ApplicationTexts.Global.SetDialogTexts( this );

			// Only the form's direct children are mirrored, and the previous and next buttons swap
			// horizontal positions.
			if ( ApplicationTexts.Global.RightToLeft ) {
				for ( int i = 0; i < this.Controls.Count; i++ ) {
					Control    ctrl = this.Controls[ i ];
					ctrl.RightToLeft = RightToLeft.Yes;
				}
				int   temp  = btnPrev.Left;
				btnPrev.Left = btnNext.Left;
				btnNext.Left = temp;
			}

			AlbumMakerRuntimeEnvironment.SetButtonImages( btnNext,"Album_Preview.Right_Flip_Button" );
			AlbumMakerRuntimeEnvironment.SetButtonImages( btnPrev, "Album_Preview.Left_Flip_Button" );
			AlbumMakerRuntimeEnvironment.SetButtonImages( btnExit, "Album_Preview.Close_Button" );


			m_templateFileAlbumType = templateFileAlbumType;
			m_albumOrderData = albumOrderData;

			m_commonData = commonData;
			m_albumIO = albumIo;

            // should be created only once
            m_defaultAlbumImage = CreateImage( Path.Combine( m_commonData.ResourcesFolder, "DefaultAlbum.jpg" ) );

            // add a key up event handler to any control that might need it
            SetTriggerEvent(this, new KeyEventHandler(AlbumViewDlg_KeyUp));
		}
        /// <summary>
        /// Builds only the designer controls; the flag is never read and every album field stays
        /// null.
        /// </summary>
        public AlbumViewDlg( bool forTexts ) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        
        #endregion

        #region Exit

        // recursive add key down event to all the controls
        void SetTriggerEvent( Control control, KeyEventHandler keyEvent ) {
            // Walks depth first over the control tree as it exists now, so Escape closes the
            // preview whichever child has focus; controls added later get no handler.
            if (control == null || keyEvent == null)
                return;

            try {
                if (keyEvent != null)
                    control.KeyUp += keyEvent;

                for (int i = 0; i < control.Controls.Count; i++)
                    SetTriggerEvent(control.Controls[i], keyEvent);

            }
            catch (Exception e) {
                string s = e.Message;
            }
        }

        // close the preview on esc
        void AlbumViewDlg_KeyUp(object sender, KeyEventArgs e) {
            if( e.KeyCode == Keys.Escape )
                Close();
        }
        #endregion

        protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );

			// Albumt template name

            string   albumData = string.Format( "Album template: {0}", m_templateFileAlbumType.AlbumTypeData.Name );
			string   albumSize = string.Format( "Album size: {0} x {1} {2}", m_templateFileAlbumType.AlbumTypeData.Width, m_templateFileAlbumType.AlbumTypeData.Height, this.m_commonData.UnitStr ) ;
            string   albumNumber = string.Format( "Album number: {0}", m_albumOrderData.OrderData.Number );
            string   albumDescription = string.Format( "Album description: {0}", m_albumOrderData.OrderData.Description );
            string   albumPages = string.Format( "Album pages: {0}", m_albumOrderData.Pages.Count );
			txtAlbumProperies.Text = albumData + "\r\n" + albumSize + "\r\n" + albumNumber + "\r\n" + albumDescription + "\r\n" + albumPages;

			SetFullWindow();
			PrepareAlbum();

			this.Focus();

			// The 10 ms timer puts off the skin choice until the message loop runs again after
			// loading.
			m_scriptTimer.Interval = 10;
			m_scriptTimer.Tick += new EventHandler( m_scriptTimer_Tick );
			m_scriptTimer.Start();
		}

		private void m_scriptTimer_Tick( object sender, EventArgs e ) {
			m_scriptTimer.Stop();
			// DefaultScript is used only when it is a valid list index; otherwise the first skin
			// is taken, or SetScript(-1) when there are none. With DefaultScript 3 and two skins,
			// index 0 is selected, and setting SelectedIndex raises SelectedIndexChanged, which
			// calls SetScript.
			if ( m_AlbumViewPanel.DefaultScript < m_ScriptBox.Items.Count && m_AlbumViewPanel.DefaultScript >= 0 )
				m_ScriptBox.SelectedIndex = m_AlbumViewPanel.DefaultScript;
			else {
				if ( m_ScriptBox.Items.Count > 0 ) 
					m_ScriptBox.SelectedIndex = 0;
				else
					m_AlbumViewPanel.SetScript( -1 );
			}
		}

		#region Album preview

		// Prepare preview type for the album to be viewd:
		private void PrepareAlbum() {
			// Calendars, screws products and single-page posters get a vertical, non-book preview;
			// every other combination is a book.
			bool isBook = true;
			AlbumPreviewAlbumType albumPreviewAlbumType = AlbumPreviewAlbumType.book;

			if ( m_templateFileAlbumType.AlbumTypeData.AlbumProductType == AlbumProductTypes.Calendar ) {
				isBook = false;
				albumPreviewAlbumType = AlbumPreviewAlbumType.calendar;
			} else if ( m_templateFileAlbumType.AlbumTypeData.AlbumProductType == AlbumProductTypes.SinglePage ) { 
				if ( m_templateFileAlbumType.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage ) {
					isBook = false;
					albumPreviewAlbumType = AlbumPreviewAlbumType.poster;
				} else {
					isBook = true;
					albumPreviewAlbumType = AlbumPreviewAlbumType.book;
				}
			} else if ( m_templateFileAlbumType.AlbumTypeData.AlbumProductType == AlbumProductTypes.Screws ) {
				isBook = false;
				albumPreviewAlbumType = AlbumPreviewAlbumType.screws;
			} else {
				isBook = true;
				albumPreviewAlbumType = AlbumPreviewAlbumType.book;

				// With spread binding the page images hold no inside cover; with single-page
				// binding and a non-editable inside cover the panel makes its own cover.
				if ( m_templateFileAlbumType.AlbumTypeData.AlbumProductType == AlbumProductTypes.Book ) {
					if ( m_templateFileAlbumType.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ) {
						m_AlbumViewPanel.AlbumPagesUsesInternalCover = false;
					} else if ( m_templateFileAlbumType.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage ) {
						if ( !m_templateFileAlbumType.AlbumTypeData.EditableInsideCover )
							m_AlbumViewPanel.AlbumCreatesOwnCover = true;
					}
				}
			}

			// Defining album preview panel properties:
			if ( !isBook ) {
				m_AlbumViewPanel.AlbumAllignment = Allignment.Vertical;
			}

			m_AlbumViewPanel.AlbumPreviewType = albumPreviewAlbumType;
            m_AlbumViewPanel.AlbumDirection = m_templateFileAlbumType.AlbumTypeData.RightToLeft ? Direction.Left : Direction.Right;

			// Dimensions are multiplied by 100 and truncated, so two decimals survive in an
			// integer Size used as a ratio: 21.5 x 30.25 becomes 2150 x 3025.
			Size albumPageSize = new Size( (int)(m_templateFileAlbumType.AlbumTypeData.Width * 100), (int)(m_templateFileAlbumType.AlbumTypeData.Height * 100) );

			if ( m_templateFileAlbumType.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ) {
				m_AlbumViewPanel.AlbumUsesDoublePages = true;
				m_AlbumViewPanel.AlbumSizeRatio = albumPageSize;
			} else {
				// Calendar or Book - no spread
				m_AlbumViewPanel.AlbumCoverSizeRatio = albumPageSize;
			}

			// Obtaining real preview data
			string albumPagePath;
			Image albumPageImage;
            ArrayList pageImageList = new ArrayList();

            // Cover pages are skipped, but i stays the index in the full page list, so each sample
            // path matches the page's place in the order. A missing file reuses the shared default
            // image, and a file that fails to load adds null.
            for ( int i = 0; i < m_albumOrderData.Pages.Count; i++ ) {

				AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[i];

				if ( (page.PageType != AlbumPageType.SpreadCover) && (page.PageType != AlbumPageType.SpiralCover) ) {
					if ( File.Exists( albumPagePath = GeneralUtils.GetSamplePath( m_albumOrderData,m_commonData,i ) ) ) 
                        albumPageImage = CreateImage( albumPagePath );
					else
						albumPageImage = m_defaultAlbumImage;

					pageImageList.Add( albumPageImage );
				}
			}

			m_AlbumViewPanel.AlbumPages = (Bitmap[]) pageImageList.ToArray( typeof(Bitmap) );

			// Prepare different album skins if applicable:

			string[] scripts = m_AlbumViewPanel.Scripts;
			// With no skins the selector and its label are hidden; with one skin the selector is
			// shown but disabled.
			if ( scripts.Length > 0 ) {
				m_ScriptBox.Items.AddRange( scripts );
			} else {
				m_ScriptBox.Visible = false;
				m_ScriptLabel.Visible = false;
			}

			if ( m_ScriptBox.Items.Count < 2 )
				m_ScriptBox.Enabled = false;

		}
		#endregion

        /// <summary>
        /// Invoke runs the exit handler on the form's UI thread and waits for it, so the cancel
        /// event may arrive from another thread.
        /// </summary>
        private void progressDlg_ProgressCancelled(object server, EventArgs e) {
            Invoke( new EventHandler( m_ExitButton_Click_1 ), new object[] { server, e } );
        }

		private void SetFullWindow() {
			Rectangle previewRect = m_AlbumViewPanel.Bounds;

			// Save previous coords before MaximizeWindow
			Rectangle bgButtonsRect = m_ButtonPanel.Bounds;

			// Maximize window
			Hide();
            m_ButtonPanel.Dock = DockStyle.Top;
            FormBorderStyle = FormBorderStyle.None;
			// Maximized once shown again: maximizing the hidden window first leaves Show() waiting.
			Show();
			WindowState = FormWindowState.Maximized;

			// The view panel fills the space below the button strip: a 1920 x 1080 window with a
			// 31-pixel strip gives a panel at (0, 31) sized 1920 x 1049.
			Rectangle rect = new Rectangle();
			rect.Height = this.Height - m_ButtonPanel.Height;
			rect.Width = this.Width;

			rect.X = 0;
			rect.Y = m_ButtonPanel.Height;

			m_AlbumViewPanel.Bounds = rect;
			m_AlbumViewPanel.Size = m_AlbumViewPanel.Size;
			m_AlbumViewPanel.Invalidate();
		}

		#region Page description
		/// <summary>
		/// Spread and spiral covers read Album cover. Other pages show a one-based number over the
		/// count of all pages, covers included, so index 2 of 10 gives Page 3 of 10.
		/// </summary>
		private string GetPageDesription( int pageIndex ) {
			string text = string.Empty;

			AlbumOrderData.AlbumPage page = m_albumOrderData.Pages[ pageIndex ] as AlbumOrderData.AlbumPage;
			if ( page.PageType == AlbumPageType.SpiralCover || page.PageType == AlbumPageType.SpreadCover ) {
				text = "Album cover";
			} else {
				text = string.Format( "Page {0} of {1}", pageIndex + 1, m_albumOrderData.Pages.Count );
			}

			return text;
		}

		private void SetPageDesription( int pageIndex ) {
			lblPageText.Text = GetPageDesription( pageIndex );
		}
		#endregion

		private void wizardCtrl1_PanelChanged(WizardCtrl sender, WizardCtrl.PanelChangedEventArgs eventArgs) {
			SetPageDesription( sender.Index );

			// Prev is enabled only after the first panel and Next only before the last: with five
			// panels at index 4, Next is disabled.
			btnPrev.Enabled = sender.Index > 0;
			btnNext.Enabled = sender.Index < sender.Panels.Count - 1;
		}

		private void btnNext_Click( object sender, EventArgs e ){
            m_AlbumViewPanel.FlipPage( Direction.Left );
        }

		private void btnPrev_Click( object sender, EventArgs e ){
            m_AlbumViewPanel.FlipPage( Direction.Right );
        }

		private void OnClose(object sender, FormClosedEventArgs e) {
			if ( m_AlbumViewPanel != null )
				m_AlbumViewPanel.EndAlbumPreview();
		}

		private void m_ScriptBox_SelectedIndexChanged( object sender, EventArgs e ) {
			// The index is -1 when the selection is cleared, so SetScript gets only real list
			// indexes.
			if ( m_ScriptBox.SelectedIndex == -1 ) return;

			m_AlbumViewPanel.SetScript( m_ScriptBox.SelectedIndex );
		}

        private void m_ExitButton_Click_1( object sender, EventArgs e ) {
            Close();
        }
	}
}
