/*
 * Turns image files or already loaded images into fixed-size thumbnails and adds them, with names,
 * to a ListView whose large images come from an ImageList. Each thumbnail is a new bitmap of the
 * image list's size, with the source scaled to fit, its aspect ratio kept, and centred. Errors in
 * loading, scaling or adding are shown in a message box rather than thrown. Names and sources are
 * paired by index, so the name list needs at least as many entries as the source list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace TelbeLia.Utilities {
	/// <summary>
	/// Summary description for ThumbnailsDlg.
	/// </summary>
	public class ThumbnailsDlg : Form {
		public ThumbnailsDlg() {
		}

		// Thumbnail generation support.
		private System.Drawing.Bitmap GetThumbnailImage( System.Drawing.Image image, System.Drawing.Size thumbnailSize ) {
			// The canvas always has the target size; with a null image it is returned unpainted.
			System.Drawing.Bitmap retImg = new System.Drawing.Bitmap( thumbnailSize.Width, thumbnailSize.Height );
			System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage( retImg );
			if ( image != null) {
				try {
					int width = 0, height = 0;
		            // Width divided by height, used to fit the image inside the canvas.
		            double ratio = (double)image.Width / (double)image.Height;

					width = retImg.Width;
					// Full width is tried first; if the height that follows is too tall, full
					// height is used with a width from the ratio. Example on 180x180: a 400x300
					// image gives 180x135 drawn at y 22, and a 300x400 image gives 135x180 drawn
					// at x 22.
					if( (height = (int)(width/ratio+0.5)) > retImg.Height ) {
						width = Math.Min( (int)((height=retImg.Height)*ratio+0.5), retImg.Width ); 
					}

					gr.DrawImage( image, (retImg.Width-width)/2, (retImg.Height-height)/2, width, height ); 
				} catch ( Exception e ) {
					MessageBox.Show( "Message:\n" + e.Message + "\n\nSource:\n" + e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception", MessageBoxButtons.OK, 
						MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification ); 
				}
			}
			gr.Dispose();
			return retImg;
		}

		private System.Drawing.Bitmap GetThumbnailImage( string fileName, System.Drawing.Size thumbnailSize ) {
			System.Drawing.Bitmap retImage = null;

			// A null, empty or missing file name returns null without a message.
			if ( !String.IsNullOrEmpty( fileName ) && System.IO.File.Exists( fileName ) ) {
				System.IO.FileStream fs = null;

				try {
					// The stream stays open until the thumbnail is drawn and the source is
					// disposed, and it is closed in the finally block.
					System.Drawing.Bitmap image = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream( (System.IO.Stream)( fs = new System.IO.FileStream( fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read ) ) );
					retImage = GetThumbnailImage( (System.Drawing.Image)image, thumbnailSize );
					image.Dispose();
				} catch ( Exception ex ) {
					MessageBox.Show( "Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace, "Exception", MessageBoxButtons.OK, 
						MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification ); 
				} finally {
					if (fs != null) { fs.Close();}
				}
			}
			return retImage;
		}

		// Protected methods.
		protected void ShowThumnails( ArrayList names, ArrayList fileNames, 
			System.Windows.Forms.ListView listCtl, System.Windows.Forms.ImageList imageListCtl, string errorText ) {

			// Each entry has its own try, so a failing entry shows a message, adds no item, and
			// the loop continues.
			for ( int i = 0; i < fileNames.Count; i++ ) {
				try {
					// Images.Add returns the new image's index, which links the item to the
					// thumbnail just appended.
					listCtl.Items.Add( (string)names[i], imageListCtl.Images.Add( this.GetThumbnailImage( 
						(string)fileNames[i], imageListCtl.ImageSize ), Color.Empty ) );
				} catch ( Exception ex ) {
					MessageBox.Show( "Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace, "Exception", MessageBoxButtons.OK, 
						MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification ); 
				}
			}
		}

		protected void ShowLoadedThumnails( ArrayList names, ArrayList pics, 
			System.Windows.Forms.ListView listCtl, System.Windows.Forms.ImageList imageListCtl, string errorText ) {

			// Works like ShowThumnails but takes images already in memory, which it does not
			// dispose.
			for ( int i = 0; i < pics.Count; i++ ) {
				try {
					listCtl.Items.Add( (string)names[i], imageListCtl.Images.Add( 
						this.GetThumbnailImage( (System.Drawing.Image)pics[i], imageListCtl.ImageSize ), Color.Empty ) );
				} catch ( Exception ex ) {
					MessageBox.Show( "Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace, "Exception", MessageBoxButtons.OK, 
						MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification ); 
				}
			}
		}
	}
}
