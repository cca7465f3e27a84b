namespace AlbumMaker
{
    partial class OrderItemEditCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFinishingTag = new System.Windows.Forms.Label();
            this.lblFinishingPrice = new System.Windows.Forms.Label();
            this.lblAlbumCoverPrice = new System.Windows.Forms.Label();
            this.lblFinishingPriceTag = new System.Windows.Forms.Label();
            this.finishingSelectCtrl = new TelbeLia.FinishingLogics.FinishingSelectCtrl();
            this.lblAlbumCoverPriceTag = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlbumTypeTag
            // 
            this.lblAlbumTypeTag.Location = new System.Drawing.Point(147, 56);
            // 
            // lblAlbumType
            // 
            this.lblAlbumType.Location = new System.Drawing.Point(252, 54);
            this.lblAlbumType.Size = new System.Drawing.Size(260, 20);
            // 
            // lblAlbumCover
            // 
            this.lblAlbumCover.Location = new System.Drawing.Point(252, 120);
            this.lblAlbumCover.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumCover.MouseLeave += new System.EventHandler(this.lblAlbumCover_MouseLeave);
            this.lblAlbumCover.Paint += new System.Windows.Forms.PaintEventHandler(this.lblAlbumCover_Paint);
            this.lblAlbumCover.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblAlbumCover_MouseMove);
            this.lblAlbumCover.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblAlbumCover_MouseDown);
            this.lblAlbumCover.MouseHover += new System.EventHandler(this.lblAlbumCover_MouseHover);
            this.lblAlbumCover.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblAlbumCover_MouseUp);
            // 
            // lblAlbumNameTag
            // 
            this.lblAlbumNameTag.Location = new System.Drawing.Point(147, 8);
            this.lblAlbumNameTag.Size = new System.Drawing.Size(100, 25);
            // 
            // lblAlbumPages
            // 
            this.lblAlbumPages.Location = new System.Drawing.Point(252, 100);
            this.lblAlbumPages.Size = new System.Drawing.Size(260, 20);
            // 
            // lblAlbumCreatedTag
            // 
            this.lblAlbumCreatedTag.Location = new System.Drawing.Point(147, 79);
            // 
            // lblAlbumPagesTag
            // 
            this.lblAlbumPagesTag.Location = new System.Drawing.Point(147, 102);
            // 
            // lblAlbumCoverTag
            // 
            this.lblAlbumCoverTag.Location = new System.Drawing.Point(147, 125);
            // 
            // lblAlbumName
            // 
            this.lblAlbumName.Location = new System.Drawing.Point(252, 8);
            this.lblAlbumName.Size = new System.Drawing.Size(260, 20);
            // 
            // lblAlbumCreated
            // 
            this.lblAlbumCreated.Location = new System.Drawing.Point(252, 77);
            this.lblAlbumCreated.Size = new System.Drawing.Size(260, 20);
            // 
            // pbxAlbumPreview
            // 
            this.pbxAlbumPreview.Location = new System.Drawing.Point(7, 8);
            // 
            // lblOrderId
            // 
            this.lblOrderId.Location = new System.Drawing.Point(252, 31);
            this.lblOrderId.Size = new System.Drawing.Size(260, 20);
            // 
            // lblOrderIdTag
            // 
            this.lblOrderIdTag.Location = new System.Drawing.Point(147, 33);
            // 
            // lblSingleAlbumPrice
            // 
            this.lblSingleAlbumPrice.Location = new System.Drawing.Point(252, 328);
            this.lblSingleAlbumPrice.Size = new System.Drawing.Size(260, 20);
            // 
            // lblSingleAlbumPriceTag
            // 
            this.lblSingleAlbumPriceTag.Location = new System.Drawing.Point(147, 328);
            // 
            // lblAlbumsPrice
            // 
            this.lblAlbumsPrice.Location = new System.Drawing.Point(252, 368);
            this.lblAlbumsPrice.Size = new System.Drawing.Size(260, 20);
            // 
            // nudQuantity
            // 
            this.nudQuantity.Location = new System.Drawing.Point(244, 344);
            // 
            // lblQuantityTag
            // 
            this.lblQuantityTag.Location = new System.Drawing.Point(147, 348);
            // 
            // lblAlbumsPriceTag
            // 
            this.lblAlbumsPriceTag.Location = new System.Drawing.Point(147, 368);
            // 
            // lblFinishingTag
            // 
            this.lblFinishingTag.Location = new System.Drawing.Point(147, 144);
            this.lblFinishingTag.Name = "lblFinishingTag";
            this.lblFinishingTag.Size = new System.Drawing.Size(100, 20);
            this.lblFinishingTag.TabIndex = 122;
            this.lblFinishingTag.Text = "Finishing";
            this.lblFinishingTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFinishingPrice
            // 
            this.lblFinishingPrice.Location = new System.Drawing.Point(256, 288);
            this.lblFinishingPrice.Name = "lblFinishingPrice";
            this.lblFinishingPrice.Size = new System.Drawing.Size(260, 20);
            this.lblFinishingPrice.TabIndex = 135;
            this.lblFinishingPrice.Text = "$ 0.00";
            this.lblFinishingPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAlbumCoverPrice
            // 
            this.lblAlbumCoverPrice.Location = new System.Drawing.Point(256, 304);
            this.lblAlbumCoverPrice.Name = "lblAlbumCoverPrice";
            this.lblAlbumCoverPrice.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumCoverPrice.TabIndex = 130;
            this.lblAlbumCoverPrice.Text = "$ 0.00";
            this.lblAlbumCoverPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFinishingPriceTag
            // 
            this.lblFinishingPriceTag.Location = new System.Drawing.Point(147, 288);
            this.lblFinishingPriceTag.Name = "lblFinishingPriceTag";
            this.lblFinishingPriceTag.Size = new System.Drawing.Size(100, 20);
            this.lblFinishingPriceTag.TabIndex = 145;
            this.lblFinishingPriceTag.Text = "Finishing price";
            this.lblFinishingPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // finishingSelectCtrl
            // 
            this.finishingSelectCtrl.AlbumOrderData = null;
            this.finishingSelectCtrl.AlbumTypeData = null;
            this.finishingSelectCtrl.AutoSize = true;
            this.finishingSelectCtrl.CurrencySymbol = "₪";
            this.finishingSelectCtrl.DisplayPrice = true;
            this.finishingSelectCtrl.Finishings = null;
            this.finishingSelectCtrl.HighlightFinishingName = false;
            this.finishingSelectCtrl.Location = new System.Drawing.Point(248, 168);
            this.finishingSelectCtrl.Name = "finishingSelectCtrl";
            this.finishingSelectCtrl.Size = new System.Drawing.Size(280, 128);
            this.finishingSelectCtrl.TabIndex = 144;
            this.finishingSelectCtrl.FinishingChanged += new TelbeLia.FinishingLogics.FinishingSelectCtrl.FinishingChangedEventHandler(this.finishingSelectCtrl_FinishingChanged);
            // 
            // lblAlbumCoverPriceTag
            // 
            this.lblAlbumCoverPriceTag.Location = new System.Drawing.Point(147, 308);
            this.lblAlbumCoverPriceTag.Name = "lblAlbumCoverPriceTag";
            this.lblAlbumCoverPriceTag.Size = new System.Drawing.Size(100, 20);
            this.lblAlbumCoverPriceTag.TabIndex = 146;
            this.lblAlbumCoverPriceTag.Text = "Cover price";
            this.lblAlbumCoverPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OrderItemEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblAlbumCoverPriceTag);
            this.Controls.Add(this.lblFinishingPriceTag);
            this.Controls.Add(this.finishingSelectCtrl);
            this.Controls.Add(this.lblFinishingPrice);
            this.Controls.Add(this.lblAlbumCoverPrice);
            this.Controls.Add(this.lblFinishingTag);
            this.Name = "OrderItemEditCtrl";
            this.Size = new System.Drawing.Size(538, 394);
            this.Controls.SetChildIndex(this.lblQuantityTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumsPrice, 0);
            this.Controls.SetChildIndex(this.lblAlbumsPriceTag, 0);
            this.Controls.SetChildIndex(this.lblSingleAlbumPrice, 0);
            this.Controls.SetChildIndex(this.lblSingleAlbumPriceTag, 0);
            this.Controls.SetChildIndex(this.lblFinishingTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumCoverTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumCover, 0);
            this.Controls.SetChildIndex(this.lblAlbumTypeTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumType, 0);
            this.Controls.SetChildIndex(this.lblAlbumNameTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumPages, 0);
            this.Controls.SetChildIndex(this.lblAlbumCreatedTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumPagesTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumName, 0);
            this.Controls.SetChildIndex(this.lblAlbumCreated, 0);
            this.Controls.SetChildIndex(this.pbxAlbumPreview, 0);
            this.Controls.SetChildIndex(this.lblOrderIdTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumCoverPrice, 0);
            this.Controls.SetChildIndex(this.lblFinishingPrice, 0);
            this.Controls.SetChildIndex(this.lblOrderId, 0);
            this.Controls.SetChildIndex(this.finishingSelectCtrl, 0);
            this.Controls.SetChildIndex(this.lblFinishingPriceTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumCoverPriceTag, 0);
            this.Controls.SetChildIndex(this.nudQuantity, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Label lblFinishingPrice;
        public System.Windows.Forms.Label lblAlbumCoverPrice;
        public System.Windows.Forms.Label lblFinishingTag;
        public TelbeLia.FinishingLogics.FinishingSelectCtrl finishingSelectCtrl;
        public System.Windows.Forms.Label lblFinishingPriceTag;
        public System.Windows.Forms.Label lblAlbumCoverPriceTag;
    }
}
