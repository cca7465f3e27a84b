using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using TelbeLia.Utilities;
using TelbeLia.Objects;


namespace AlbumMaker
{
    public partial class OrderItemCtrl
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.lblAlbumTypeTag = new System.Windows.Forms.Label();
            this.lblAlbumType = new System.Windows.Forms.Label();
            this.lblAlbumCover = new System.Windows.Forms.Label();
            this.lblAlbumNameTag = new System.Windows.Forms.Label();
            this.lblAlbumPages = new System.Windows.Forms.Label();
            this.lblAlbumCreatedTag = new System.Windows.Forms.Label();
            this.lblAlbumPagesTag = new System.Windows.Forms.Label();
            this.lblAlbumCoverTag = new System.Windows.Forms.Label();
            this.lblAlbumName = new System.Windows.Forms.Label();
            this.lblAlbumCreated = new System.Windows.Forms.Label();
            this.pbxAlbumPreview = new System.Windows.Forms.PictureBox();
            this.lblOrderId = new System.Windows.Forms.Label();
            this.lblOrderIdTag = new System.Windows.Forms.Label();
            this.lblSingleAlbumPrice = new System.Windows.Forms.Label();
            this.lblSingleAlbumPriceTag = new System.Windows.Forms.Label();
            this.lblAlbumsPrice = new System.Windows.Forms.Label();
            this.nudQuantity = new System.Windows.Forms.NumericUpDown();
            this.lblQuantityTag = new System.Windows.Forms.Label();
            this.lblAlbumsPriceTag = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlbumTypeTag
            // 
            this.lblAlbumTypeTag.Location = new System.Drawing.Point(152, 53);
            this.lblAlbumTypeTag.Name = "lblAlbumTypeTag";
            this.lblAlbumTypeTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumTypeTag.TabIndex = 4;
            this.lblAlbumTypeTag.Text = "Album type";
            this.lblAlbumTypeTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumType
            // 
            this.lblAlbumType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumType.Location = new System.Drawing.Point(278, 53);
            this.lblAlbumType.Name = "lblAlbumType";
            this.lblAlbumType.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumType.TabIndex = 5;
            this.lblAlbumType.Text = "Album Type";
            this.lblAlbumType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumCover
            // 
            this.lblAlbumCover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumCover.Location = new System.Drawing.Point(278, 122);
            this.lblAlbumCover.Name = "lblAlbumCover";
            this.lblAlbumCover.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumCover.TabIndex = 11;
            this.lblAlbumCover.Text = "Cover";
            this.lblAlbumCover.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumNameTag
            // 
            this.lblAlbumNameTag.Location = new System.Drawing.Point(152, 7);
            this.lblAlbumNameTag.Name = "lblAlbumNameTag";
            this.lblAlbumNameTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumNameTag.TabIndex = 0;
            this.lblAlbumNameTag.Text = "Album name";
            this.lblAlbumNameTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumPages
            // 
            this.lblAlbumPages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumPages.Location = new System.Drawing.Point(278, 99);
            this.lblAlbumPages.Name = "lblAlbumPages";
            this.lblAlbumPages.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumPages.TabIndex = 9;
            this.lblAlbumPages.Text = "Pages";
            this.lblAlbumPages.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumCreatedTag
            // 
            this.lblAlbumCreatedTag.Location = new System.Drawing.Point(152, 76);
            this.lblAlbumCreatedTag.Name = "lblAlbumCreatedTag";
            this.lblAlbumCreatedTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumCreatedTag.TabIndex = 6;
            this.lblAlbumCreatedTag.Text = "Created";
            this.lblAlbumCreatedTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumPagesTag
            // 
            this.lblAlbumPagesTag.Location = new System.Drawing.Point(152, 99);
            this.lblAlbumPagesTag.Name = "lblAlbumPagesTag";
            this.lblAlbumPagesTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumPagesTag.TabIndex = 8;
            this.lblAlbumPagesTag.Text = "Pages";
            this.lblAlbumPagesTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumCoverTag
            // 
            this.lblAlbumCoverTag.Location = new System.Drawing.Point(152, 122);
            this.lblAlbumCoverTag.Name = "lblAlbumCoverTag";
            this.lblAlbumCoverTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumCoverTag.TabIndex = 10;
            this.lblAlbumCoverTag.Text = "Cover";
            this.lblAlbumCoverTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumName
            // 
            this.lblAlbumName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumName.Location = new System.Drawing.Point(278, 7);
            this.lblAlbumName.Name = "lblAlbumName";
            this.lblAlbumName.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumName.TabIndex = 1;
            this.lblAlbumName.Text = "Album name";
            this.lblAlbumName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumCreated
            // 
            this.lblAlbumCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumCreated.Location = new System.Drawing.Point(278, 76);
            this.lblAlbumCreated.Name = "lblAlbumCreated";
            this.lblAlbumCreated.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumCreated.TabIndex = 7;
            this.lblAlbumCreated.Text = "Created";
            this.lblAlbumCreated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbxAlbumPreview
            // 
            this.pbxAlbumPreview.Location = new System.Drawing.Point(7, 5);
            this.pbxAlbumPreview.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pbxAlbumPreview.Name = "pbxAlbumPreview";
            this.pbxAlbumPreview.Size = new System.Drawing.Size(140, 140);
            this.pbxAlbumPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbxAlbumPreview.TabIndex = 12;
            this.pbxAlbumPreview.TabStop = false;
            // 
            // lblOrderId
            // 
            this.lblOrderId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOrderId.Location = new System.Drawing.Point(278, 30);
            this.lblOrderId.Name = "lblOrderId";
            this.lblOrderId.Size = new System.Drawing.Size(260, 20);
            this.lblOrderId.TabIndex = 3;
            this.lblOrderId.Text = "Order id";
            this.lblOrderId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOrderIdTag
            // 
            this.lblOrderIdTag.Location = new System.Drawing.Point(152, 30);
            this.lblOrderIdTag.Name = "lblOrderIdTag";
            this.lblOrderIdTag.Size = new System.Drawing.Size(120, 20);
            this.lblOrderIdTag.TabIndex = 2;
            this.lblOrderIdTag.Text = "Order Id";
            this.lblOrderIdTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSingleAlbumPrice
            // 
            this.lblSingleAlbumPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSingleAlbumPrice.Location = new System.Drawing.Point(278, 160);
            this.lblSingleAlbumPrice.Name = "lblSingleAlbumPrice";
            this.lblSingleAlbumPrice.Size = new System.Drawing.Size(260, 20);
            this.lblSingleAlbumPrice.TabIndex = 13;
            this.lblSingleAlbumPrice.Text = "$ 0.00";
            this.lblSingleAlbumPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSingleAlbumPriceTag
            // 
            this.lblSingleAlbumPriceTag.Location = new System.Drawing.Point(152, 160);
            this.lblSingleAlbumPriceTag.Name = "lblSingleAlbumPriceTag";
            this.lblSingleAlbumPriceTag.Size = new System.Drawing.Size(120, 20);
            this.lblSingleAlbumPriceTag.TabIndex = 12;
            this.lblSingleAlbumPriceTag.Text = "Single album price";
            this.lblSingleAlbumPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumsPrice
            // 
            this.lblAlbumsPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAlbumsPrice.Location = new System.Drawing.Point(278, 216);
            this.lblAlbumsPrice.Name = "lblAlbumsPrice";
            this.lblAlbumsPrice.Size = new System.Drawing.Size(260, 20);
            this.lblAlbumsPrice.TabIndex = 141;
            this.lblAlbumsPrice.Text = "$ 0.00";
            this.lblAlbumsPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudQuantity
            // 
            this.nudQuantity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudQuantity.Location = new System.Drawing.Point(287, 184);
            this.nudQuantity.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.nudQuantity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudQuantity.Name = "nudQuantity";
            this.nudQuantity.Size = new System.Drawing.Size(120, 20);
            this.nudQuantity.TabIndex = 139;
            this.nudQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudQuantity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudQuantity.VisibleChanged += new EventHandler(nudQuantity_ValueChanged);
            this.nudQuantity.ValueChanged += new EventHandler(nudQuantity_ValueChanged);
            this.nudQuantity.EnabledChanged += new EventHandler(nudQuantity_EnabledChanged);
            // 
            // lblQuantityTag
            // 
            this.lblQuantityTag.Location = new System.Drawing.Point(152, 184);
            this.lblQuantityTag.Name = "lblQuantityTag";
            this.lblQuantityTag.Size = new System.Drawing.Size(120, 20);
            this.lblQuantityTag.TabIndex = 138;
            this.lblQuantityTag.Text = "Quantity";
            this.lblQuantityTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlbumsPriceTag
            // 
            this.lblAlbumsPriceTag.Location = new System.Drawing.Point(152, 208);
            this.lblAlbumsPriceTag.Name = "lblAlbumsPriceTag";
            this.lblAlbumsPriceTag.Size = new System.Drawing.Size(120, 20);
            this.lblAlbumsPriceTag.TabIndex = 143;
            this.lblAlbumsPriceTag.Text = "Order price";
            this.lblAlbumsPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OrderItemCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.lblAlbumsPriceTag);
            this.Controls.Add(this.lblAlbumsPrice);
            this.Controls.Add(this.nudQuantity);
            this.Controls.Add(this.lblQuantityTag);
            this.Controls.Add(this.lblSingleAlbumPriceTag);
            this.Controls.Add(this.lblSingleAlbumPrice);
            this.Controls.Add(this.lblOrderId);
            this.Controls.Add(this.lblOrderIdTag);
            this.Controls.Add(this.pbxAlbumPreview);
            this.Controls.Add(this.lblAlbumCreated);
            this.Controls.Add(this.lblAlbumName);
            this.Controls.Add(this.lblAlbumCoverTag);
            this.Controls.Add(this.lblAlbumPagesTag);
            this.Controls.Add(this.lblAlbumCreatedTag);
            this.Controls.Add(this.lblAlbumPages);
            this.Controls.Add(this.lblAlbumNameTag);
            this.Controls.Add(this.lblAlbumCover);
            this.Controls.Add(this.lblAlbumType);
            this.Controls.Add(this.lblAlbumTypeTag);
            this.Name = "OrderItemCtrl";
            this.Size = new System.Drawing.Size(646, 300);
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.Label lblAlbumTypeTag;
        public System.Windows.Forms.Label lblAlbumType;
        public System.Windows.Forms.Label lblAlbumCover;
        public System.Windows.Forms.Label lblAlbumNameTag;
        public System.Windows.Forms.Label lblAlbumPages;
        public System.Windows.Forms.Label lblAlbumCreatedTag;
        public System.Windows.Forms.Label lblAlbumPagesTag;
        public System.Windows.Forms.Label lblAlbumCoverTag;
        public System.Windows.Forms.Label lblAlbumName;
        public System.Windows.Forms.Label lblAlbumCreated;
        public System.Windows.Forms.PictureBox pbxAlbumPreview;
        public System.Windows.Forms.Label lblOrderId;
        public System.Windows.Forms.Label lblOrderIdTag;
        public System.Windows.Forms.Label lblSingleAlbumPrice;
        public System.Windows.Forms.Label lblSingleAlbumPriceTag;
        public System.Windows.Forms.Label lblAlbumsPrice;
        public System.Windows.Forms.NumericUpDown nudQuantity;
        public System.Windows.Forms.Label lblQuantityTag;
        public System.Windows.Forms.Label lblAlbumsPriceTag;
        private string m_ThumbnailImagePath = string.Empty;



        public string AlbumTypeTag
        {
            get
            {
                return this.lblAlbumTypeTag.Text;
            }
        }

        public string AlbumType
        {
            get
            {
                return this.lblAlbumType.Text;
            }
        }

        public string AlbumCover
        {
            get
            {
                return this.lblAlbumCover.Text;
            }
        }

        public string AlbumNameTag
        {
            get
            {
                return this.lblAlbumNameTag.Text;
            }
        }

        public string AlbumPages
        {
            get
            {
                return this.lblAlbumPages.Text;
            }
        }

        public string AlbumCreatedTag
        {
            get
            {
                return this.lblAlbumCreatedTag.Text;
            }
        }

        public string AlbumPagesTag
        {
            get
            {
                return this.lblAlbumPagesTag.Text;
            }
        }

        public string AlbumCoverTag
        {
            get
            {
                return this.lblAlbumCoverTag.Text;
            }
        }

        public string AlbumName
        {
            get
            {
                return this.lblAlbumName.Text;
            }
        }

        public string AlbumCreated
        {
            get
            {
                return this.lblAlbumCreated.Text;
            }
        }

        public string OrderId
        {
            get
            {
                return this.lblOrderId.Text;
            }
        }

        public string OrderIdTag
        {
            get
            {
                return this.lblOrderIdTag.Text;
            }
        }

        public string SingleAlbumPrice
        {
            get
            {
                return this.lblSingleAlbumPrice.Text;
            }
        }

        public string SingleAlbumPriceTag
        {
            get
            {
                return this.lblSingleAlbumPriceTag.Text;
            }
        }

        public string AlbumsPrice
        {
            get
            {
                return this.lblAlbumsPrice.Text;
            }
        }

        public int Quantity
        {
            get
            {
                return (int)this.nudQuantity.Value;
            }
            set
            {
                this.nudQuantity.Value = (decimal)value;
            }
        }

        public string QuantityTag
        {
            get
            {
                return this.lblQuantityTag.Text;
            }
        }

        public string AlbumsPriceTag
        {
            get
            {
                return this.lblAlbumsPriceTag.Text;
            }
        }

        public string ThumbNailImagePath
        {
            get
            {
                return this.m_ThumbnailImagePath;
            }
        }
    }
}
