/*
 * Hosts a wizard-style dialog made of a header strip, a button strip with Next, Prev and Help, and
 * a SelectImagesCtrl that holds the actual picture selection. The CommonData constructor skins
 * everything from AlbumMakerRuntimeEnvironment colours and images. It builds private bitmaps that
 * Dispose later releases, and it mirrors images and positions when right-to-left is active.
 * CreateParams turns on mirrored window layout for right-to-left texts. Next sets DialogResult OK
 * only when pictures are selected, after which the chosen files are read back through AlbumFiles;
 * closing stops the control's image-adding work first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Controls;
using TelbeLia.Utilities;

namespace AlbumMaker
{
	public class SelectPicturesDlg : System.Windows.Forms.Form
	{
        private const int WS_EX_LAYOUTRTL          = 0x00400000;
        private const int WS_EX_NOINHERITLAYOUT    = 0x00100000;
		#region Controls

		private System.Windows.Forms.PictureBox pboxTop;
		private System.Windows.Forms.PictureBox pboxBottom;
		private SelectImagesCtrl selectImagesCtrl1;
        private System.Windows.Forms.PictureBox pboxLogo;
        private AlbumMaker.Controls.MirroredPanel pnlButtons;
        private System.Windows.Forms.Label lblAlbumDescription;
        private System.Windows.Forms.Label label23;
        private TelbeLia.Controls.ProgressCtrl progressCtrl1;
        private TelbeLia.Controls.ImagePushButtonCtrl btnHelp;
        private TelbeLia.Controls.ImagePushButtonCtrl btnNext;
        private TelbeLia.Controls.ImagePushButtonCtrl btnPrev;
        private System.Windows.Forms.PictureBox pboxButtonsBackground;
        private TelbeLia.Controls.ImagePushButtonCtrl btnView;
        /// <summary>
        /// Both properties pass straight through to selectImagesCtrl1 and hold no state of their
        /// own.
        /// </summary>
        public System.Collections.Generic.List<PictureFileData> AlbumFiles { get { return selectImagesCtrl1.GetAlbumFilesCollection(); } }
        public string[] ExistingFiles { get { return selectImagesCtrl1.ExistingFiles; } set { selectImagesCtrl1.ExistingFiles = value; } }

		#endregion

        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Milliseconds that the Next-button tooltip stays up after OnShown.
        /// </summary>
        private int      duration = 4000;
        /// <summary>
        /// Used only by Help; it stays null when the forTexts constructor is used, which makes Help
        /// do nothing.
        /// </summary>
        private AlbumMaker.Utils.CommonData m_commonData = null;
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds only the designer layout, with no texts, skinning or CommonData, so Help stays
		/// inert.
		/// </summary>
		public SelectPicturesDlg(bool forTexts)
		{
			InitializeComponent();
             
        }

		public SelectPicturesDlg(AlbumMaker.Utils.CommonData commonData)
		{
            InitializeComponent();
            ApplicationTexts.Global.SetDialogTexts(this);
            for (int i = 0; i < this.Controls.Count; ++i)
            {
                Control c = this.Controls[i];
                if (ApplicationTexts.Global.RightToLeft)
                    c.RightToLeft = RightToLeft.Yes;
            }
			selectImagesCtrl1.CommonData = commonData;
            selectImagesCtrl1.HandleCustomization();

            Color foreColor = Color.Empty;
            Image image = null;

            // A Color.Empty result from GetElementColor means there is no skin value, so the
            // designer colour stays; the same test guards every colour lookup below.
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")) != Color.Empty)
            {
                this.BackColor = foreColor;
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")) != Color.Empty)
            {
                this.ForeColor = foreColor;
                selectImagesCtrl1.SetForeColor(foreColor);
            }

            Bitmap bitmapTop = null, bitmapLogo = null, bitmapButtons = null;
            Graphics graphics;

            // The assignment inside the condition both hides the box when no skin image exists and
            // selects the branch. The header image is stretched to the box's client size into a
            // bitmap this form owns.
            if (pboxTop.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null))
            {
                bitmapTop = new Bitmap(this.pboxTop.ClientRectangle.Width, this.pboxTop.ClientRectangle.Height);
                graphics = Graphics.FromImage(bitmapTop);
                graphics.DrawImage(image, new Rectangle(0, 0, bitmapTop.Width, bitmapTop.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
                this.pboxTop.Image = bitmapTop;
            }
            if (pboxLogo.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null))
            {
                bitmapLogo = new Bitmap(this.pboxLogo.ClientRectangle.Width, this.pboxLogo.ClientRectangle.Height);
                graphics = Graphics.FromImage(bitmapLogo);
                if (bitmapTop != null)
                {
                    // Draws the logo over the slice of the header bitmap that lies under the
                    // logo's bounds, so it shows on the header background instead of the box's
                    // white BackColor; pboxTop sits at (0,0), so form and bitmap coordinates
                    // match.
                    graphics.DrawImage(bitmapTop, new Rectangle(0, 0, bitmapLogo.Width, bitmapLogo.Height), new Rectangle(this.pboxLogo.Bounds.X, this.pboxLogo.Bounds.Y, bitmapLogo.Width, bitmapLogo.Height), GraphicsUnit.Pixel);
                }
                // Centres and clips the logo to the box. For example, a 200x40 image in the 234x55
                // box lands at (17,7,200,40), while a 300x60 image gets origin (0,0) and size
                // 234x55, so it is scaled down to fill the whole box.
                graphics.DrawImage(image, new Rectangle(Math.Max(0, (bitmapLogo.Width - image.Width) / 2), Math.Max(0, (bitmapLogo.Height - image.Height) / 2), Math.Min(bitmapLogo.Width, image.Width), Math.Min(bitmapLogo.Height, image.Height)), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
                this.pboxLogo.Image = bitmapLogo;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    // Mirrors the X position: with a parent client width of 978, a logo width of
                    // 234 and an X of 8, the logo moves to 978-234-8 = 736.
                    pboxLogo.Location = new Point(pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width - pboxLogo.Location.X, pboxLogo.Location.Y);
                }
            }

            // The bottom image is assigned as returned rather than copied into a bitmap built
            // here, so Dispose does not release it.
            pboxBottom.Visible = ((pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null);

            if (pboxButtonsBackground.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.ButtonsPanel")) != null))
            {
                bitmapButtons = new Bitmap(this.pboxButtonsBackground.ClientRectangle.Width, this.pboxButtonsBackground.ClientRectangle.Height);
                graphics = Graphics.FromImage(bitmapButtons);
                graphics.DrawImage(image, new Rectangle(0, 0, bitmapButtons.Width, bitmapButtons.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                graphics.Dispose();

                Control[] controls = new Control[] { btnNext, btnPrev, btnHelp };
                for (int i = 0; i < controls.Length; i++)
                {
                    // Each button gets its own bitmap cut from the strip at the button's bounds.
                    // Those bounds share the panel's coordinates with the strip box at (0,0), so
                    // the buttons look see-through over the strip; for example, Next at
                    // (889,12,41,32) takes exactly that rectangle.
                    controls[i].BackgroundImage = new Bitmap(controls[i].Bounds.Width, controls[i].Bounds.Height);
                    graphics = Graphics.FromImage(controls[i].BackgroundImage);
                    graphics.DrawImage(bitmapButtons, new Rectangle(0, 0, controls[i].BackgroundImage.Width, controls[i].BackgroundImage.Height), controls[i].Bounds, GraphicsUnit.Pixel);
                    graphics.Dispose();
                    if (this.RightToLeft == RightToLeft.Yes)
                        controls[i].BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                this.pboxButtonsBackground.Image = bitmapButtons;
                if (this.RightToLeft == RightToLeft.Yes)
                    this.pboxButtonsBackground.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            if ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.PageCurrent")) != null)
            {
                progressCtrl1.Marker = image;
            }

            if ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.PageSeperators")) != null)
            {
                progressCtrl1.Delimter = image;
            }

            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.HeaderFooter.PageTextColor")) != Color.Empty)
            {
                progressCtrl1.ForeColor = foreColor;
            }

            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.HeaderFooter.AlbumNameForeColor")) != Color.Empty)
            {
                lblAlbumDescription.ForeColor = foreColor;
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.HeaderFooter.AlbumNameBackColor")) != Color.Empty)
            {
                lblAlbumDescription.BackColor = foreColor;
            }

            AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnNext, "Wizards.HeaderFooter.Next");
            AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnPrev, "Wizards.HeaderFooter.Prev");
            AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnHelp, "Wizards.HeaderFooter.Help");

            if (this.RightToLeft == RightToLeft.Yes)
            {
                // Only Next and Prev are flipped; Help keeps its images as loaded. Each state
                // image is flipped in place and skipped when it was not supplied.
                ImagePushButtonCtrl[] buttons = new ImagePushButtonCtrl[] { this.btnNext, this.btnPrev };
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].ImageNormal != null)   buttons[i].ImageNormal.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (buttons[i].ImageActive != null)   buttons[i].ImageActive.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (buttons[i].ImagePushed != null)   buttons[i].ImagePushed.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (buttons[i].ImageInactive != null) buttons[i].ImageInactive.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.TextColor")) != Color.Empty)
            {
                this.btnView.ColorNormal = foreColor;
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.HighlightColor")) != Color.Empty)
            {
                this.btnView.ColorActive = foreColor;
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.DisabledColor")) != Color.Empty)
            {
                this.btnView.ColorInactive = foreColor;
            }
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.SelectedColor")) != Color.Empty)
            {
                this.btnView.ColorPushed = foreColor;
            }

            // btnView takes its colours and images from the text-button skin entries rather than
            // the header ones.
            AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnView, "Wizards.TextButtons.TextButton");

			m_commonData = commonData;
			toolTip.SetToolTip(this.btnNext, ApplicationTexts.Global.Text(11012));
		}

        /// <summary>
        /// Only at run time, with global texts loaded in right-to-left mode, does this add mirrored
        /// layout without passing it on to child windows. It also sets the form's RightToLeft,
        /// which the constructor tests before flipping images and moving the logo.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!this.DesignMode)
                {
                    // Guards against the global texts not yet being set.
                    if (ApplicationTexts.Global != null)
                    {
                        if (ApplicationTexts.Global.RightToLeft)
                        {
                            cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                            this.RightToLeft = RightToLeft.Yes;
                        }
                    }
                }
                return cp;
            }
        }

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Stops the selection control's image adding before the base raises Closing, whatever
			// the reason for closing.
			selectImagesCtrl1.StopAddImagesMechanism();
			base.OnClosing (e);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// With nothing selected, Next does nothing and the dialog stays open; setting
			// DialogResult on a modal form closes it.
			if (selectImagesCtrl1.SelectedPictures.Count > 0)
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Help needs CommonData, so it does nothing after the forTexts constructor.
			if (m_commonData != null)
				m_commonData.ShowHelp("AlbumMakerHelp.htm");
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);
			// Shows the Next tooltip once, for duration (4000 ms), right after the form first
			// appears; this is in addition to the hover tooltip set in the constructor.
			toolTip.Show(ApplicationTexts.Global.Text(11012), this.btnNext, duration);
		}

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				// A strip image means the constructor created the three button background bitmaps,
				// so they are released only in that case.
				if (pboxButtonsBackground.Image != null)
				{
					DisposeImage(btnNext.BackgroundImage);
					DisposeImage(btnPrev.BackgroundImage);
					DisposeImage(btnHelp.BackgroundImage);
				}
				// These images were built by the constructor and are owned by this form;
				// pboxBottom's image is left alone.
				DisposeImage(pboxButtonsBackground.Image);
				DisposeImage(pboxTop.Image);
				DisposeImage(pboxLogo.Image);
			}
			base.Dispose( disposing );
		}

		private static void DisposeImage(Image image)
		{
			if (image != null)
				image.Dispose();
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.pboxBottom = new System.Windows.Forms.PictureBox();
            this.pboxTop = new System.Windows.Forms.PictureBox();
            this.pboxLogo = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlButtons = new AlbumMaker.Controls.MirroredPanel();
            this.btnView = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblAlbumDescription = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.progressCtrl1 = new TelbeLia.Controls.ProgressCtrl();
            this.btnHelp = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnNext = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPrev = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.pboxButtonsBackground = new System.Windows.Forms.PictureBox();
            this.selectImagesCtrl1 = new SelectImagesCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxButtonsBackground)).BeginInit();
            this.SuspendLayout();
            // 
            // pboxBottom
            // 
            this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pboxBottom.Location = new System.Drawing.Point(0, 630);
            this.pboxBottom.Name = "pboxBottom";
            this.pboxBottom.Size = new System.Drawing.Size(980, 17);
            this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pboxBottom.TabIndex = 4;
            this.pboxBottom.TabStop = false;
            // 
            // pboxTop
            // 
            this.pboxTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pboxTop.Location = new System.Drawing.Point(0, 0);
            this.pboxTop.Name = "pboxTop";
            this.pboxTop.Size = new System.Drawing.Size(980, 71);
            this.pboxTop.TabIndex = 2;
            this.pboxTop.TabStop = false;
            // 
            // pboxLogo
            // 
            this.pboxLogo.BackColor = System.Drawing.Color.White;
            this.pboxLogo.Location = new System.Drawing.Point(8, 8);
            this.pboxLogo.Name = "pboxLogo";
            this.pboxLogo.Size = new System.Drawing.Size(234, 55);
            this.pboxLogo.TabIndex = 88;
            this.pboxLogo.TabStop = false;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlButtons.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlButtons.Controls.Add(this.btnView);
            this.pnlButtons.Controls.Add(this.lblAlbumDescription);
            this.pnlButtons.Controls.Add(this.label23);
            this.pnlButtons.Controls.Add(this.progressCtrl1);
            this.pnlButtons.Controls.Add(this.btnHelp);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnPrev);
            this.pnlButtons.Controls.Add(this.pboxButtonsBackground);
            this.pnlButtons.Location = new System.Drawing.Point(0, 69);
            this.pnlButtons.MinimumSize = new System.Drawing.Size(816, 57);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(980, 57);
            this.pnlButtons.TabIndex = 89;
            // 
            // btnView
            // 
            this.btnView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnView.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnView.ColorInactive = System.Drawing.Color.Gainsboro;
            this.btnView.ColorNormal = System.Drawing.Color.White;
            this.btnView.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.btnView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnView.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnView.Location = new System.Drawing.Point(423, 17);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(193, 22);
            this.btnView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnView.TabIndex = 88;
            this.btnView.TabStop = false;
            this.btnView.Text = "Album preview";
            this.btnView.Visible = false;
            // 
            // lblAlbumDescription
            // 
            this.lblAlbumDescription.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblAlbumDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlbumDescription.Location = new System.Drawing.Point(130, 16);
            this.lblAlbumDescription.Name = "lblAlbumDescription";
            this.lblAlbumDescription.Size = new System.Drawing.Size(263, 25);
            this.lblAlbumDescription.TabIndex = 85;
            this.lblAlbumDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAlbumDescription.Visible = false;
            // 
            // label23
            // 
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label23.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.label23.Location = new System.Drawing.Point(7, 17);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(122, 23);
            this.label23.TabIndex = 15;
            this.label23.Text = "Album name";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label23.Visible = false;
            // 
            // progressCtrl1
            // 
            this.progressCtrl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.progressCtrl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.progressCtrl1.Increment = 1;
            this.progressCtrl1.Location = new System.Drawing.Point(715, 7);
            this.progressCtrl1.Maximum = 3;
            this.progressCtrl1.Minimum = 1;
            this.progressCtrl1.Name = "progressCtrl1";
            this.progressCtrl1.Size = new System.Drawing.Size(106, 43);
            this.progressCtrl1.TabIndex = 6;
            this.progressCtrl1.Value = 1;
            this.progressCtrl1.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnHelp.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnHelp.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnHelp.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHelp.Location = new System.Drawing.Point(946, 13);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(21, 31);
            this.btnHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnHelp.TabIndex = 2;
            this.btnHelp.TabStop = false;
            this.btnHelp.Text = "";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnNext
            // 
            this.btnNext.BackColor = System.Drawing.Color.Transparent;
            this.btnNext.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnNext.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnNext.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnNext.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.Location = new System.Drawing.Point(889, 12);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(41, 32);
            this.btnNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnNext.TabIndex = 1;
            this.btnNext.TabStop = false;
            this.btnNext.Text = "";
            this.btnNext.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.BackColor = System.Drawing.Color.Transparent;
            this.btnPrev.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPrev.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPrev.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPrev.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPrev.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrev.Enabled = false;
            this.btnPrev.Location = new System.Drawing.Point(848, 17);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(29, 22);
            this.btnPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnPrev.TabIndex = 0;
            this.btnPrev.TabStop = false;
            this.btnPrev.Text = "";
            // 
            // pboxButtonsBackground
            // 
            this.pboxButtonsBackground.Location = new System.Drawing.Point(0, 0);
            this.pboxButtonsBackground.Name = "pboxButtonsBackground";
            this.pboxButtonsBackground.Size = new System.Drawing.Size(980, 57);
            this.pboxButtonsBackground.TabIndex = 87;
            this.pboxButtonsBackground.TabStop = false;
            // 
            // selectImagesCtrl1
            // 
            this.selectImagesCtrl1.CommonData = null;
            this.selectImagesCtrl1.ExistingFiles = null;
            this.selectImagesCtrl1.Location = new System.Drawing.Point(0, 128);
            this.selectImagesCtrl1.Name = "selectImagesCtrl1";
            this.selectImagesCtrl1.Size = new System.Drawing.Size(978, 500);
            this.selectImagesCtrl1.TabIndex = 6;
            // 
            // SelectPicturesDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(978, 647);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pboxLogo);
            this.Controls.Add(this.selectImagesCtrl1);
            this.Controls.Add(this.pboxBottom);
            this.Controls.Add(this.pboxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectPicturesDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NewAlbumDlg";
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxButtonsBackground)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
