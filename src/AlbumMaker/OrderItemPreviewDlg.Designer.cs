namespace AlbumMaker {
    using System;
    using System.Windows.Forms;

    using TelbeLia.Objects;

    class OrderItemPreviewDlg : System.Windows.Forms.Form {

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region UI Controls.
        public PictureBox pboxTop;
        public PictureBox pboxBottom;
        public PictureBox pboxLogo;
        public Panel pnlMain;
        public TableLayoutPanel tlpMain;
        #endregion

        #region UI Controls.
        public Button btnClose;
        #endregion

        protected void CustomizationMainArea() {
            System.Drawing.Color color = System.Drawing.Color.Empty;

            if((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")) != System.Drawing.Color.Empty){
                BackColor = color;
            }
            if((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")) != System.Drawing.Color.Empty){
                ForeColor = color;
            }
        }

        private void InitializeDialog()
        {
            if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
            {
                for (int cnt = 0; cnt < Controls.Count; cnt++)
                {
                    Controls[cnt].RightToLeft = RightToLeft.Yes;
                }
            }

            ShoppingUtils.FlipFlapControl(tlpMain);

            System.Drawing.Color col = System.Drawing.Color.Empty;
            System.Drawing.Image image = null;

            //
            // Customization
            //
            CustomizationMainArea();

            System.Drawing.Bitmap cacheBitmap = null;

            bool bResult;

            System.Drawing.Graphics graphics;
            System.Drawing.Bitmap bmp;

            // 上部
            pboxTop.Visible = bResult = 
                ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null);

            if (bResult) {
                if (RightToLeft == RightToLeft.Yes) {
                    pboxTop.Left = pboxTop.Parent.ClientRectangle.Width - pboxTop.Right;
                }

                cacheBitmap = new System.Drawing.Bitmap(pboxTop.ClientRectangle.Width, pboxTop.ClientRectangle.Height);
                graphics = System.Drawing.Graphics.FromImage(cacheBitmap);
                graphics.DrawImage(image,
                                new System.Drawing.Rectangle(0,0,cacheBitmap.Width,cacheBitmap.Height),
                                new System.Drawing.Rectangle(0,0,image.Width,image.Height),
                                System.Drawing.GraphicsUnit.Pixel);
                graphics.Dispose();

                pboxTop.Image = cacheBitmap;
            }

            // ロゴ
            pboxLogo.Visible = bResult = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null);
            if (bResult){
                bmp = new System.Drawing.Bitmap(pboxLogo.ClientRectangle.Width, pboxLogo.ClientRectangle.Height);
                graphics = System.Drawing.Graphics.FromImage(bmp);

                if (cacheBitmap != null) {
                    graphics.DrawImage(cacheBitmap,
                                    new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                                    new System.Drawing.Rectangle(pboxLogo.Bounds.X, pboxLogo.Bounds.Y, bmp.Width, bmp.Height),
                                    System.Drawing.GraphicsUnit.Pixel);
                }

                graphics.DrawImage(image,
                                new System.Drawing.Rectangle( Math.Max(0, (bmp.Width-image.Width)/2), Math.Max(0, (bmp.Height-image.Height)/2), Math.Min(bmp.Width, image.Width), Math.Min(bmp.Height, image.Height)),
                                new System.Drawing.Rectangle(0,0,image.Width,image.Height),
                                System.Drawing.GraphicsUnit.Pixel);
                graphics.Dispose();

                pboxLogo.Image = bmp;
                if (RightToLeft == RightToLeft.Yes) {
                    pboxLogo.Location = new System.Drawing.Point( pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width - pboxLogo.Location.X, pboxLogo.Location.Y);
                }
            }
            
            // 下部
            pboxBottom.Visible = bResult = ((pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null);
            if (bResult){
                if (RightToLeft == RightToLeft.Yes) {
                    pboxBottom.Left = pboxBottom.Parent.ClientRectangle.Width - pboxBottom.Right;
                }
            }
        }

        OrderItem m_orderItem = null;

        public OrderItemPreviewDlg() {
            InitializeComponent();
            InitializeDialog();

            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
            {
                string strMessage = string.Empty;
                // Set text
                strMessage = System.Windows.Forms.Application.OpenForms[0].Text;
                Text = strMessage;

                btnClose.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(11);
            }
        }

        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                if (!DesignMode) {
                    cp.ClassStyle |= CS_DROPSHADOW;
                    if (TelbeLia.Utilities.ApplicationTexts.Global != null) {
                        if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft) {
                            cp.ExStyle |= WS_EX_LAYOUTRTL |
                                        WS_EX_NOINHERITLAYOUT;
                            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                        }
                    }
                }
                return cp;
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region windows form デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.pboxTop = new System.Windows.Forms.PictureBox();
            this.pboxBottom = new System.Windows.Forms.PictureBox();
            this.pboxLogo = new System.Windows.Forms.PictureBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
            this.pnlMain.SuspendLayout();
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
            this.pboxBottom.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pboxBottom.Location = new System.Drawing.Point(0, 562);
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
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.tlpMain);
            this.pnlMain.Location = new System.Drawing.Point(8, 80);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(820, 448);
            this.pnlMain.TabIndex = 12;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 2;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Size = new System.Drawing.Size(200, 100);
            this.tlpMain.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(753, 536);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 13;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // OrderItemPreviewDlg
            // 

            this.AcceptButton = this.btnClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(834, 577);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pboxLogo);
            this.Controls.Add(this.pboxBottom);
            this.Controls.Add(this.pboxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrderItemPreviewDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Maker";
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_LAYOUTRTL = 0x00400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

        #region Properties.
        public OrderItem OrderItem {
            get {
                return m_orderItem;
            }
            set {
                SetOrderItem(m_orderItem = value);
            }
        }
        #endregion

        private OrderItem SetOrderItem(OrderItem orderItem) {
            Text = orderItem.AlbumOrderData.OrderData.Number;

            AlbumOrderData albumOrderData = orderItem.AlbumOrderData;

            AlbumTypeData albumTypeData = orderItem.AlbumTypeData;
            int nColumn = 5;
            int nRow = (int)Math.Floor((double)albumOrderData.Pages.Count / (double)nColumn);

            tlpMain.Controls.Clear();
            tlpMain.RowCount = nRow;
            tlpMain.ColumnCount = nColumn;
            tlpMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpMain.AutoSize = true;

            if (albumTypeData.RightToLeft){
                tlpMain.RightToLeft = RightToLeft.Yes;
            }else{
                tlpMain.RightToLeft = RightToLeft.No;
            }

            string albumPath = orderItem.AlbumFolder;
            for (int cnt = 0; cnt < albumOrderData.Pages.Count; cnt++) {
                AlbumOrderData.AlbumPage albumPage = (AlbumOrderData.AlbumPage)albumOrderData.Pages[cnt];
                if ((albumPage.PageType == AlbumPageType.SpiralCover || albumPage.PageType == AlbumPageType.SpreadCover) &&
                        !(string.IsNullOrEmpty(albumOrderData.CoverMaterial) || string.IsNullOrEmpty(albumOrderData.CoverColor))) {
                    continue;   // カバータイプ/カバー素材/カバー色はサンプルに含まれない
                }

                string pageFolder = System.IO.Path.Combine(albumPath, albumPage.Name);
                string sampleImageFile = System.IO.Path.Combine(pageFolder, "SampleImage.jpg");
                string strPageName = AlbumOrderData.GetAlbumPageName(albumOrderData, albumTypeData, cnt);

                PictureBox pictureBox = new PictureBox();
                pictureBox.Size = new System.Drawing.Size(140, 120);
                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBox.LoadAsync(sampleImageFile);

                Label label = new Label();
                label.Size = new System.Drawing.Size(140, 20);
                label.Text = strPageName;
                label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                label.Font = Font;

                TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
                tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
                tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
                tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
                tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                tableLayoutPanel.AutoSize = true;
                tableLayoutPanel.Controls.Add(pictureBox, 0, 0);
                tableLayoutPanel.Controls.Add(label, 0, 1);

                Panel panel = new Panel();
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.Controls.Add(tableLayoutPanel);
                panel.AutoSize = true;
                panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                tlpMain.Controls.Add(panel);
            }

            return orderItem;
        }

        private void btnClose_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }

    }
}
