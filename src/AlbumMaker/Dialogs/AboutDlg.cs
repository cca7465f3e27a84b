/*
 * Shows an image in a fixed dialog sized exactly to that image, titled with the localized text
 * plus the product version, and mirrored for right-to-left languages. OnLoad closes the dialog at
 * once when no image was supplied.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace AlbumMaker.Dialogs
{
	public class AboutDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureAbout;
		private System.ComponentModel.Container components = null;

		public AboutDlg(System.Drawing.Image aboutImage)
		{
			InitializeComponent();

			// The image is assigned and tested in one step. With an image, the picture box and
			// client area take its exact size and the box moves to the corner, replacing the
			// designer layout.
			if ((pictureAbout.Image = aboutImage) != null)
			{
				pictureAbout.ClientSize = pictureAbout.Image.Size;
				ClientSize = pictureAbout.Size;
                pictureAbout.Location = new Point(0, 0);
			}

			TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
			Text = Text + " " + Application.ProductVersion;
		}
        /// <summary>
        /// Builds the controls without an image or localized texts, so showing this instance closes
        /// it in OnLoad.
        /// </summary>
        public AboutDlg(bool forTexts)
        {
            InitializeComponent();
        }

        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                if (!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
                {
                    if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                        createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }

                return createParams;
            }
        }



		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pictureAbout = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureAbout)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureAbout
			// 
			this.pictureAbout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureAbout.ErrorImage = null;
			this.pictureAbout.InitialImage = null;
			this.pictureAbout.Location = new System.Drawing.Point(32, 26);
			this.pictureAbout.Name = "pictureAbout";
			this.pictureAbout.Size = new System.Drawing.Size(414, 284);
			this.pictureAbout.TabIndex = 0;
			this.pictureAbout.TabStop = false;
			// 
			// AboutDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 322);
			this.Controls.Add(this.pictureAbout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Album Maker";
			((System.ComponentModel.ISupportInitialize)(this.pictureAbout)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			if (pictureAbout.Image == null)
				Close();
			else
				base.OnLoad(e);
		}
	}
}
