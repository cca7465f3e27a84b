/*
 * Shows a fixed-size dialog with a message above three buttons and reports the user's choice as
 * DialogResult Retry, Yes or No. Each constructor first builds the controls with
 * InitializeComponent. InitializeDialog then mirrors them for right-to-left texts, applies themed
 * colors and the top, logo and bottom images, and sets the message and button texts and states.
 * When the window handle is created, CreateParams adds a drop shadow and, for right-to-left texts,
 * mirrored layout.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;

namespace AlbumMaker.Dialogs
{
    public class AskUserDlg : Form
    {

        #region constants

        /// <summary>
        /// Standard Win32 window class style and extended window styles, OR-ed into CreateParams.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_LAYOUTRTL          = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT    = 0x100000;

        #endregion

        #region Customisation

        protected void CustomizationMainArea()
        {
            // Color.Empty means the theme defines no color, so the designer's colors stay.
            Color newColor = Color.Empty;
            // set the MainArea Back color
            if ((newColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")) != Color.Empty)
            {
                this.BackColor = newColor;
            }

            // set the MainArea Text color
            if ((newColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")) != Color.Empty)
            {
                this.ForeColor = newColor;
            }
        }

        #endregion
        #region protected members

        private PictureBox pboxTop;
        private PictureBox pboxBottom;
        private PictureBox pboxLogo;
        private Button btnRetry;
        private Button btnSkip;
        private Button btnCancel;
        private Label lblMessage;

        #endregion

        #region private members

        private void InitializeDialog(string message, 
                                      string btnRetryText, bool btnRetryEnabled,
                                      string btnSkipText, bool btnSkipEnabled,
                                      string btnCancelText, bool btnCancelEnabled)
        {
            if (ApplicationTexts.Global.RightToLeft)
            {
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    this.Controls[i].RightToLeft = RightToLeft.Yes;
                }
            }

            Color newColor = Color.Empty;
            Image img = null;
            CustomizationMainArea();
            
            // Holds the top image scaled to the top box's size. It is reused below as the
            // background behind the logo.
            Bitmap imgBottom = null;
            // Initialize the Top, Logo and Bottom panels
            if (this.pboxTop.Visible = ((img = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null))
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    // Mirrors the horizontal position. With a client width of 648 and a box from 0
                    // to 980, Left becomes 648 - 980 = -332. The right edge then meets the form's
                    // right edge and the overflow falls off the left.
                    this.pboxTop.Left = this.pboxTop.Parent.ClientRectangle.Width - this.pboxTop.Right;
                }

                imgBottom = new Bitmap(pboxTop.ClientRectangle.Width, pboxTop.ClientRectangle.Height);
                // draw the image
                System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(imgBottom);
                // Stretches the whole source image to the box size without keeping its aspect
                // ratio.
                graph.DrawImage(img,
                                new Rectangle(0, 0,
                                              imgBottom.Width,
                                              imgBottom.Height),
                                new Rectangle(0, 0,
                                              img.Width, img.Height),
                                System.Drawing.GraphicsUnit.Pixel);
                graph.Dispose();
                
                this.pboxTop.Image = imgBottom;
            }

            if (this.pboxLogo.Visible = ((img = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null))
            {
                Bitmap imgTop = new Bitmap(pboxLogo.ClientRectangle.Width, pboxLogo.ClientRectangle.Height);
                // draw the image
                System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(imgTop);

                // Copies the part of the scaled top image that lies under the logo box, taken at
                // the box's bounds (8, 8, 234 × 55 by default). The logo then sits on the top
                // panel rather than on white.
                if (imgBottom != null)
                {
                    graph.DrawImage(imgBottom, new Rectangle(0,0, imgTop.Width, imgTop.Height), 
                                               new Rectangle(pboxLogo.Bounds.X, pboxLogo.Bounds.Y, imgTop.Width, imgTop.Height),
                                               GraphicsUnit.Pixel);
                }
                

                // Centers the logo and clips the target to the box. A 200 × 40 image in a 234 × 55
                // box lands at (17, 7) at its own size. A 300-wide image starts at x 0 and is
                // squeezed into 234 pixels, because the source rectangle is still the whole image.
                graph.DrawImage(img,
                                new Rectangle(Math.Max(0, (imgTop.Width - img.Width) / 2),
                                              Math.Max(0, (imgTop.Height - img.Height) / 2),
                                              Math.Min(imgTop.Width, img.Width),
                                              Math.Min(imgTop.Height, img.Height)),
                                new Rectangle(0, 0, 
                                              img.Width, img.Height),
                                System.Drawing.GraphicsUnit.Pixel);
                graph.Dispose();
                
                this.pboxLogo.Image = imgTop;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    // Mirrors the logo inside its parent: 648 - 234 - 8 = 406, which leaves it 8
                    // pixels from the right edge.
                    this.pboxLogo.Location = new Point(this.pboxLogo.Parent.ClientRectangle.Width - this.pboxLogo.Width - this.pboxLogo.Location.X,
                                                       this.pboxLogo.Location.Y);
                }
            }

            // The theme image goes straight into the box, whose StretchImage mode scales it.
            if (this.pboxBottom.Visible = ((pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null))
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    this.pboxBottom.Left = this.pboxBottom.Parent.ClientRectangle.Width - this.pboxBottom.Right;
                }
            }
            lblMessage.Text = message;

            btnRetry.Text = btnRetryText;
            btnRetry.Enabled = btnRetryEnabled;
            btnSkip.Text = btnSkipText;
            btnSkip.Enabled = btnSkipEnabled;
            btnCancel.Text = btnCancelText;
            btnCancel.Enabled = btnCancelEnabled;
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Overload that enables all three buttons.
        /// </summary>
        public AskUserDlg(string message,
                          string btnRetryText, string btnSkipText, string btnCancelText)
        {
            InitializeComponent();
            InitializeDialog(message, 
                             btnRetryText, true,
                             btnSkipText, true,
                             btnCancelText, true);
        }

        public AskUserDlg(string message,
                          string btnRetryText, bool btnRetryEnabled,
                          string btnSkipText, bool btnSkipEnabled,
                          string btnCancelText, bool btnCancelEnabled)
        {
            InitializeComponent();
            InitializeDialog(message,
                             btnRetryText, btnRetryEnabled,
                             btnSkipText, btnSkipEnabled,
                             btnCancelText, btnCancelEnabled);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Windows Forms reads this when the handle is created; in design mode neither change is
        /// applied.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!this.DesignMode)
                {
                    // shadow
                    cp.ClassStyle |= CS_DROPSHADOW;

                    // Without global texts the right-to-left check is skipped and only the shadow
                    // is added.
                    if (ApplicationTexts.Global != null)
                    {
                        if (ApplicationTexts.Global.RightToLeft)
                        {
                            // complete RTL visibility
                            cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);
                            // Keeps the control property in step with the mirrored window style.
                            this.RightToLeft = RightToLeft.Yes;
                        }
                    }
                }

                return cp;
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The top and logo images are bitmaps built in InitializeDialog.
                if (pboxTop.Image != null)
                {
                    pboxTop.Image.Dispose();
                }
                if (pboxLogo.Image != null)
                {
                    pboxLogo.Image.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Initialization


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskUserDlg));
            this.pboxLogo = new System.Windows.Forms.PictureBox();
            this.pboxBottom = new System.Windows.Forms.PictureBox();
            this.pboxTop = new System.Windows.Forms.PictureBox();
            this.btnRetry = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
            this.SuspendLayout();
            // 
            // pboxLogo
            // 
            this.pboxLogo.BackColor = System.Drawing.Color.White;
            this.pboxLogo.Location = new System.Drawing.Point(8, 8);
            this.pboxLogo.Name = "pboxLogo";
            this.pboxLogo.Size = new System.Drawing.Size(234, 55);
            this.pboxLogo.TabIndex = 10;
            this.pboxLogo.TabStop = false;
            // 
            // pboxBottom
            // 
            this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.pboxBottom.Location = new System.Drawing.Point(0, 210);
            this.pboxBottom.Name = "pboxBottom";
            this.pboxBottom.Size = new System.Drawing.Size(980, 17);
            this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pboxBottom.TabIndex = 9;
            this.pboxBottom.TabStop = false;
            // 
            // pboxTop
            // 
            this.pboxTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.pboxTop.Location = new System.Drawing.Point(0, 0);
            this.pboxTop.Name = "pboxTop";
            this.pboxTop.Size = new System.Drawing.Size(980, 71);
            this.pboxTop.TabIndex = 8;
            this.pboxTop.TabStop = false;
            // 
            // btnRetry
            // 
            this.btnRetry.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnRetry.Location = new System.Drawing.Point(6, 162);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(167, 34);
            this.btnRetry.TabIndex = 11;
            this.btnRetry.Text = "Retry online payment";
            this.btnRetry.UseVisualStyleBackColor = true;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnSkip.Location = new System.Drawing.Point(179, 162);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(285, 34);
            this.btnSkip.TabIndex = 12;
            this.btnSkip.Text = "Bring the order myself without payment";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnCancel.Location = new System.Drawing.Point(470, 162);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(167, 34);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel order";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblMessage.Location = new System.Drawing.Point(10, 74);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(627, 85);
            this.lblMessage.TabIndex = 14;
            this.lblMessage.Text = resources.GetString("lblMessage.Text");
            // 
            // AskUserDlg
            // 
            this.AcceptButton = this.btnSkip;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(648, 225);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.pboxLogo);
            this.Controls.Add(this.pboxBottom);
            this.Controls.Add(this.pboxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskUserDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Maker";
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Retry reports Retry, Skip reports Yes and Cancel reports No. btnCancel's designer
        /// DialogResult of Cancel is set by Button before Click runs, and its handler replaces it
        /// with No, also when Esc triggers it as CancelButton.
        /// </summary>
        private void btnRetry_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
        }
    }
}
