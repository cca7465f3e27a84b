/*
 * Shows an OrderItemEditCtrl in a fixed dialog with OK and Cancel, skinned with colors and header,
 * logo and footer images from AlbumMakerRuntimeEnvironment. Assigning OrderItem saves the item's
 * finishings and album order data and gives the item copies, so all editing touches only the
 * copies. Closing with OK raises the Closing event, and any other result puts the saved originals
 * and quantity back. The constructor builds the controls, then skins them, then loads button
 * texts. OnLoad sizes the client area to fit header, content table and footer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;
using TelbeLia.Objects;
using TelbeLia.FinishingLogics;

namespace AlbumMaker
{
    public class OrderItemEditDlg : Form
    {
        /// <summary>
        /// Win32 window class and extended style flags that CreateParams ORs in: drop shadow
        /// outside design mode, and a mirrored layout that child windows do not inherit when the
        /// application texts are right-to-left.
        /// </summary>
        const int CS_DROPSHADOW = 0x00020000;
        const int WS_EX_LAYOUTRTL = 0x400000;
        const int WS_EX_NOINHERITLAYOUT = 0x100000;

        /// <summary>
        /// Raised from OnClosing only when DialogResult is OK, before base.OnClosing and with the
        /// same CancelEventArgs, so a handler that sets Cancel affects that same close.
        /// </summary>
        [Category("Behavior")]
        public event CancelEventHandler Closing = null;

        private IContainer components = null;
        public PictureBox pboxTop;
        public PictureBox pboxBottom;
        public PictureBox pboxLogo;
        public Button btnOK;
        public Button btnCancel;
        public OrderItemEditCtrl orderItemEditCtrl1;
        public TableLayoutPanel tlpMain;
        public TableLayoutPanel tlpButtons;

        /// <summary>
        /// Each key is applied only when the lookup returns something other than Color.Empty;
        /// otherwise the designer's color stays.
        /// </summary>
        protected void CustomizationMainArea()
        {
            Color clrColor = Color.Empty;
            if (Color.Empty != (clrColor =
                AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")))
            {
                this.BackColor = clrColor;
            }
            if (Color.Empty != (clrColor =
                AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")))
            {
                this.ForeColor = clrColor;
            }
        }

        /// <summary>
        /// Only direct children get RightToLeft.Yes. Each skin image also decides whether its
        /// picture box is visible, because the assignment sits inside the condition.
        /// </summary>
        private void InitializeDialog()
        {
            if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
            {
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    this.Controls[i].RightToLeft = RightToLeft.Yes;
                }
            }

            Color pixelColor = Color.Empty;
            Image img = null;
            CustomizationMainArea();

            Bitmap bmpTempPanelTop = null;
            Graphics gr;
            if (pboxTop.Visible = ((img =
                AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null))
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    // Mirrors horizontally: a box at Left 8 and width 100 in a 564-wide parent has
                    // Right 108, so its new Left is 456 and it ends 8 pixels from the right edge.
                    pboxTop.Left = pboxTop.Parent.ClientRectangle.Width - pboxTop.Right;
                }

                // The top image is stretched once into a bitmap of the box's client size, and the
                // logo step below reuses that bitmap as its background.
                bmpTempPanelTop = new Bitmap(
                    pboxTop.ClientRectangle.Width,
                    pboxTop.ClientRectangle.Height);

                gr = Graphics.FromImage(bmpTempPanelTop);
                gr.DrawImage(img,
                    new Rectangle(0, 0, bmpTempPanelTop.Width, bmpTempPanelTop.Height),
                    new Rectangle(0, 0, img.Width, img.Height),
                    GraphicsUnit.Pixel);
                gr.Dispose();

                pboxTop.Image = bmpTempPanelTop;
            }

            if (pboxLogo.Visible = ((img =
                AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null))
            {
                Bitmap bmpTempPanelLogo = new Bitmap(
                    pboxLogo.ClientRectangle.Width,
                    pboxLogo.ClientRectangle.Height);

                gr = Graphics.FromImage(bmpTempPanelLogo);

                // Copies the part of the header bitmap found at the logo's own Bounds, so the logo
                // sits on matching header background; with no top image the logo bitmap gets no
                // background.
                if (null != bmpTempPanelTop)
                {
                    gr.DrawImage(bmpTempPanelTop,
                        new Rectangle(0, 0, bmpTempPanelLogo.Width, bmpTempPanelLogo.Height),
                        new Rectangle(pboxLogo.Bounds.X, pboxLogo.Bounds.Y,
                        bmpTempPanelLogo.Width, bmpTempPanelLogo.Height),
                        GraphicsUnit.Pixel);
                }

                // Centres the logo and caps each side at the box size, scaling rather than
                // cropping: a 300x40 image in a 234x55 box gives x 0, y (55-40)/2 = 7, and is
                // drawn 234x40.
                gr.DrawImage(img,
                    new Rectangle(Math.Max(0, (bmpTempPanelLogo.Width - img.Width) / 2),
                    Math.Max(0, (bmpTempPanelLogo.Height - img.Height) / 2),
                    Math.Min(bmpTempPanelLogo.Width, img.Width),
                    Math.Min(bmpTempPanelLogo.Height, img.Height)),
                    new Rectangle(0, 0, img.Width, img.Height),
                    GraphicsUnit.Pixel);
                gr.Dispose();

                pboxLogo.Image = bmpTempPanelLogo;

                // Runs after drawing, so the background slice above was taken from the logo's
                // unmirrored position.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    pboxLogo.Location = new Point(pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width -
                        pboxLogo.Location.X, pboxLogo.Location.Y);
                }
            }

            // The footer image is assigned as is, and the box's StretchImage mode fits it.
            if (pboxBottom.Visible = ((pboxBottom.Image =
                AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null))
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    pboxBottom.Left = pboxBottom.Parent.ClientRectangle.Width - pboxBottom.Right;
                }
            }        
        }
        #region Private fields

        /// <summary>
        /// The item's original values and the last quantity set through QuantityValue; OnClosing
        /// restores them when the result is not OK.
        /// </summary>
        private List<Finishing> m_finishings = null;
        private AlbumOrderData m_albumOrderData = null; 
        private uint m_quantityValue = 0;
        #endregion

        #region Constructor

        public OrderItemEditDlg()
        {
            // InitializeDialog reads the picture boxes and their parents, so it must run after
            // InitializeComponent.
            InitializeComponent();
            InitializeDialog();

            // Localized texts load only at runtime, so the designer shows the default OK and
            // Cancel.
            if (LicenseUsageMode.Runtime == LicenseManager.UsageMode)
            {
                btnOK.Text = ApplicationTexts.Global.Text(8);
                btnCancel.Text = ApplicationTexts.Global.Text(5);
            }                
        }
        #endregion

        #region Public methods and properties

        public OrderItemEditCtrl EditControl
        {
            get { return orderItemEditCtrl1; }
        }

        /// <summary>
        /// Read when the window handle is created; besides the style bits it also sets the form's
        /// RightToLeft.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (false == this.DesignMode)
                {
                    cp.ClassStyle |= CS_DROPSHADOW;

                    if (null != ApplicationTexts.Global)
                    {
                        if (ApplicationTexts.Global.RightToLeft)
                        {
                            cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                            RightToLeft = RightToLeft.Yes;
                        }
                    }
                }
                return cp;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                { 
                    components.Dispose(); 
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - don't modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pboxTop = new System.Windows.Forms.PictureBox();
            this.pboxBottom = new System.Windows.Forms.PictureBox();
            this.pboxLogo = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.orderItemEditCtrl1 = new AlbumMaker.OrderItemEditCtrl();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.tlpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pboxTop
            // 
            this.pboxTop.Location = new System.Drawing.Point(0, 0);
            this.pboxTop.Name = "pboxTop";
            this.pboxTop.Size = new System.Drawing.Size(980, 71);
            this.pboxTop.TabIndex = 8;
            this.pboxTop.TabStop = false;
            // 
            // pboxBottom
            // 
            this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pboxBottom.Location = new System.Drawing.Point(0, 336);
            this.pboxBottom.Name = "pboxBottom";
            this.pboxBottom.Size = new System.Drawing.Size(980, 17);
            this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pboxBottom.TabIndex = 9;
            this.pboxBottom.TabStop = false;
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
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(3, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(84, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // orderItemEditCtrl1
            // 
            this.orderItemEditCtrl1.AutoSize = true;
            this.orderItemEditCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.orderItemEditCtrl1.Location = new System.Drawing.Point(3, 3);
            this.orderItemEditCtrl1.Name = "orderItemEditCtrl1";
            this.orderItemEditCtrl1.OrderItem = null;
            this.orderItemEditCtrl1.QuantityAllowed = true;
            this.orderItemEditCtrl1.QuantityEnabled = true;
            this.orderItemEditCtrl1.QuantityIncrement = ((uint)(1u));
            this.orderItemEditCtrl1.QuantityMaximum = ((uint)(100u));
            this.orderItemEditCtrl1.QuantityMinimum = ((uint)(1u));
            this.orderItemEditCtrl1.QuantityValue = ((uint)(1u));
            this.orderItemEditCtrl1.Size = new System.Drawing.Size(553, 214);
            this.orderItemEditCtrl1.TabIndex = 116;
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSize = true;
            this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.tlpButtons, 0, 1);
            this.tlpMain.Controls.Add(this.orderItemEditCtrl1, 0, 0);
            this.tlpMain.Location = new System.Drawing.Point(0, 72);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 2;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(559, 255);
            this.tlpMain.TabIndex = 117;
            // 
            // tlpButtons
            // 
            this.tlpButtons.AutoSize = true;
            this.tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpButtons.ColumnCount = 2;
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.Controls.Add(this.btnOK, 0, 0);
            this.tlpButtons.Controls.Add(this.btnCancel, 1, 0);
            this.tlpButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.tlpButtons.Location = new System.Drawing.Point(394, 223);
            this.tlpButtons.Name = "tlpButtons";
            this.tlpButtons.RowCount = 1;
            this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpButtons.Size = new System.Drawing.Size(162, 29);
            this.tlpButtons.TabIndex = 118;
            // 
            // OrderItemEditDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(564, 351);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.pboxLogo);
            this.Controls.Add(this.pboxBottom);
            this.Controls.Add(this.pboxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrderItemEditDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Maker";
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.tlpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Order item properties

        /// <summary>
        /// Needs a non-null item with AlbumOrderData and OrderData, because all three are used. The
        /// caption becomes the order number. The getter returns the control's item, which holds the
        /// edited copies.
        /// </summary>
        public OrderItem OrderItem
        {
            get
            {
                return orderItemEditCtrl1.OrderItem;
            }
            set
            {
                OrderItem orderItem = value;

                Text = orderItem.AlbumOrderData.OrderData.Number;
                m_finishings = orderItem.Finishings;
                // The item keeps the clones and m_finishings keeps the originals, so edits made in
                // the control change only the clones.
                orderItem.Finishings = FinishingEngine.CloneFinishinigs(m_finishings);

                m_albumOrderData = orderItem.AlbumOrderData;
                orderItem.AlbumOrderData = new AlbumOrderData(m_albumOrderData);

                orderItemEditCtrl1.OrderItem = value;
            }
        }


        /// <summary>
        /// The getter reads the control's live value, while the setter also stores the value as the
        /// point that Cancel restores.
        /// </summary>
        public uint QuantityValue
        {
            get { return orderItemEditCtrl1.QuantityValue; }
            set {m_quantityValue = orderItemEditCtrl1.QuantityValue = value;}
        }
        #endregion
        #endregion
        #region Protected and Private methods

        /// <summary>
        /// With the designer sizes the client area becomes 559 wide and 71 + 255 + 17 = 343 high;
        /// this ignores the picture boxes' positions.
        /// </summary>
        protected void CalculateLaoyout()
        {
            int width = tlpMain.Width;
            int height = pboxTop.Height + tlpMain.Height + pboxBottom.Height;

            ClientSize = new Size(width, height);
        }
        #endregion

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            // Sizes the dialog before base.OnLoad, so Load handlers see the final size.
            CalculateLaoyout();
            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult.OK == DialogResult)
            {
                if (null != Closing)
                { 
                    Closing(this, e);
                }
            }
            else
            {
                // Any result other than OK puts back the original objects and quantity, undoing
                // the edits made to the copies.
                orderItemEditCtrl1.OrderItem.Finishings = m_finishings;
                orderItemEditCtrl1.OrderItem.AlbumOrderData = m_albumOrderData;
                orderItemEditCtrl1.QuantityValue = m_quantityValue;
            }
            base.OnClosing(e);
        }
        #endregion
    }
}
