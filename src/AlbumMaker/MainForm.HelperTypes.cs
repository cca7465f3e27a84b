/*
 * Helper types for the main window are attached to dialogs and menus as event handlers, and each
 * holds in public fields the state its handler needs. A message filter puts the runtime icon on
 * any form as it repaints. Two file-dialog validators reject files with the wrong extension. One
 * handler switches the background layout and refreshes its menu items, and another stores a chosen
 * interface language and restarts the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Microsoft.Win32;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Controls;
using TelbeLia.Utilities;
using System.Drawing.Imaging;

using TelbeLia;
using AlbumMaker.Utils;
using AlbumMaker.Controls;
using AlbumMaker.Dialogs;
using System.Drawing.Printing;

namespace AlbumMaker {
    public partial class MainForm {
        /// <summary>
        /// Static, so every form instance shares one colour and one 3-pixel pen made from it; the
        /// pen takes the colour once, so changing the colour later leaves the pen as it is.
        /// </summary>
        public static Color    m_sFrameBorderColor       = Color.FromArgb( 151, 189, 225 );
        public static Pen      _pic_element_border_pen   = new Pen( m_sFrameBorderColor, 3 );
    }

    public partial class MainForm {
        public class TestMessageFilter : IMessageFilter {
            public bool PreFilterMessage( ref System.Windows.Forms.Message m ) {
                if ( m.Msg == WM_PAINT ) {
                    if ( m.HWnd != IntPtr.Zero ) {
                        try {
                            Control control = Control.FromHandle( m.HWnd );
                            if ( control is Form ) {
                                // The album window 
                                if ( AlbumMakerRuntimeEnvironment.AlbumMakerRuntimeIcon != null ) {
                                    ((Form)control).Icon = AlbumMakerRuntimeEnvironment.AlbumMakerRuntimeIcon;
                                }
                            }
                        } catch ( Exception ex ) {
                            Debug.WriteLine( ex.ToString() );
                        }
                    }
                }
                // Returning false lets every message go on to its window, so the filter only
                // watches and sets the icon.
                return false;
            }
        }
    }

    public partial class MainForm {
        private sealed class OwnerSearch {
            public ContactData      owner;
            public List<ContactData>      ownersList;
            public bool HasOwner( string customerCode ) {
                // The assignment inside the test stores the found contact in owner, so callers
                // read owner after a true result.
                return ( owner = AlbumMakerSetupCreator.GetOwnerData( ownersList, customerCode ) ) != null;
            }
        }

        private delegate Bitmap ImageCorrectionRotine( Bitmap bitmap );
      
        private delegate void InvokeHandler();
    }

    public partial class MainForm {
        private sealed class JpegFileValidator {
            public OpenFileDialog        selectPictureDlg;
            public void OnFileOk( object sndr, CancelEventArgs cancelEventArgs ) {
                string strExt = Path.GetExtension( selectPictureDlg.FileName );
                // Setting Cancel to true keeps the open dialog up for another pick, and the
                // comparison ignores case: for photo.JPG the first compare returns 0, so Cancel is
                // false and no message appears; for photo.png both differ, so Cancel is true and
                // the warning shows.
                if ( cancelEventArgs.Cancel = string.Compare( strExt, ".jpg", true, CultureInfo.InvariantCulture ) != 0 &&
                    string.Compare( strExt, ".jpeg", true, CultureInfo.InvariantCulture ) != 0 ) {
                    CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 10258 ), ApplicationTexts.Global.Text( 2 ) );
                }
            }
        }

        private sealed class CenterLayoutHandler {
            public MenuItem           miWhole;
            public MainForm           form;
            public void OnCenterLayoutClick( object sender, EventArgs e ) {
                form.m_bgLayout   = BgFileElement.MultipleBgLayout.Center;
                // The chained assignment stores the new background items in m_bgItems and passes
                // the same list on, so the stored items and the menu state match.
                form.EnableBackgoundDesingMenuItems( miWhole.MenuItems, form.m_bgItems  = form.m_commonData.PageTemplate1.BgElement.GetBgItems() );
            }
        }

        private sealed class ZipFileValidator {
            public OpenFileDialog           dlg;
            public void OnFileOk( object sender, System.ComponentModel.CancelEventArgs e ) {
                // Cancels without any message for every extension other than .zip, in any case.
                e.Cancel = !( string.Compare( Path.GetExtension( dlg.FileName ), ".zip", true, CultureInfo.InvariantCulture ) == 0 );
            }
        }

        private sealed class LanguageMenuHandler {
            public MenuItem                   menuItem;
            public MainForm            form;
            public void OnLanguageClick( object sndr, EventArgs ags ) {
                if ( sndr  is MenuItem ) {
                    MenuItem      mi = sndr as MenuItem;
                    if ( mi.Text != form.m_commonData.Lang ) {
                        // The language is stored before the user is asked, so it stays set even
                        // when the restart is declined; the value comes from the Tag of the bound
                        // menuItem field.
                        form.m_commonData.Lang     = (string) menuItem.Tag;
                        if ( CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text( 56024 ), form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes ) {
                            // An open document is offered for saving and then closed before
                            // Application.Restart shuts this instance down and starts a new one.
                            if ( form.m_commonData.DisplayType != DisplayTypes.None ){
                                form.PromptToSave();
                                form.CloseDisplayedItem();
                            }
                            Application.Restart();
                        }
                    }
                }
            }
        }
    }

}
