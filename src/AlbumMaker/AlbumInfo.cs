namespace AlbumMaker
{
    #region Using Directives

    using System;
    using TelbeLia;
    using TelbeLia.Objects;
    using TelbeLia.Coupons;
    using TelbeLia.OrderingAddedFeatures;

    #endregion


    /// <summary>
    /// The album information.
    /// </summary>
    public class AlbumInfo
    {
        #region Data

        private string m_name;
        private string m_id;
        private string m_albumType;
        private int m_pageCount;
        private DateTime m_date;
        private string m_cover;
        private int m_quantity;
        private CouponEx m_coupon;

        private float m_singleAlbumPrice;
        private float m_price;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets album name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gets or sets album Id.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Gets or sets album type name.
        /// </summary>
        public string AlbumType
        {
            get { return m_albumType; }
            set { m_albumType = value; }
        }

        /// <summary>
        /// Gets or sets album page count (without cover).
        /// </summary>
        public int PageCount
        {
            get { return m_pageCount; }
            set { m_pageCount = value; }
        }

        /// <summary>
        /// Gets or sets date of album creation.
        /// </summary>
        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>
        /// Gets or sets album cover name.
        /// </summary>
        public string Cover
        {
            get { return m_cover; }
            set { m_cover = value; }
        }
        /// <summary>
        /// Gets or sets quantity in ShoppingBasket.
        /// </summary>
        public int Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }
        /// <summary>
        /// The coupon.
        /// </summary>
        public CouponEx Coupon
        {
            get { return m_coupon; }
            set { m_coupon = value; }
        }
        /// <summary>
        /// Gets or sets price for 1 album.
        /// </summary>
        public float SingleAlbumPrice
        {
            get { return m_singleAlbumPrice; }
            set { m_singleAlbumPrice = value; }
        }
        /// <summary>
        /// Gets or sets price for album.
        /// </summary>
        public float Price
        {
            get { return m_price; }
            set { m_price = value; }
        }

        #endregion

        #region Constructors

        //-----------------------------------------------------------------

        public AlbumInfo()
        {
        }

        /// <summary>
        /// Fill AlbumInfo from AlbumOrderData.
        /// </summary>
        /// <param name="albumOrder">The albumOrder.</param>
        public AlbumInfo(AlbumOrderData albumOrder)
        {
            this.Name = albumOrder.OrderData.Description;
            this.Id = albumOrder.OrderData.Number;
            this.AlbumType = albumOrder.PhysicalAlbumName;
            this.PageCount = albumOrder.MiddlePageCount;
            this.Date = albumOrder.OrderData.CreatedTime;
            this.Quantity = (int)albumOrder.OrderData.Copies;
            
            //-------------------------------------------------------------
            if (!String.IsNullOrEmpty(albumOrder.CoverMaterial) && !String.IsNullOrEmpty(albumOrder.CoverColor))
            {
                this.Cover = albumOrder.CoverMaterial + ", " + albumOrder.CoverColor;
            }
            //-------------------------------------------------------------
            if (albumOrder.PriceData != null)         //если есть свойство [PriceData]
            {
                //если есть свойство [Coupon] (кастомер это фил. скидки) 
                if (albumOrder.Coupon != null)
                {
                    //создать новое свойство
                    this.Coupon = new CouponEx(albumOrder.Coupon);
                }
                else
                {
                    this.Coupon = null;
                }
                 
                
                this.SingleAlbumPrice = albumOrder.PriceData.AlbumPrice;
                this.Price = albumOrder.PriceData.OrderPrice;
                
            } 
            else
            {
                this.Coupon = null;
                this.SingleAlbumPrice = 0;
                this.Price = 0;
            }
            //-------------------------------------------------------------
        
        }
        #endregion
    }
}
