namespace AlbumMaker
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using TelbeLia.Objects;

    #endregion


    /// <summary>
    /// Holds information about ShoppingBasket (cart of A4A)
    /// </summary>
    public class ShoppingBasketInfo
    {
        #region Data

        protected List<AlbumInfo> m_albums = new List<AlbumInfo>();
        protected List<DeliveryInfo> m_deliveryItems = new List<DeliveryInfo>();

        private string m_ShoppingBasketId;
        private string m_currencySymbol;
        private string m_currencyDecimalSeparator;
        private string m_currencyGroupSeparator;
        private DateTime m_date;
        private AlbumMakerEndCustomerData m_customer;
        private PhotoLabData m_supplier;

        private float m_albumsPriceWithoutDiscount;
        private float m_discount;
        private float m_albumsPrice;
        private float m_shipmentsPrice;
        private float m_priceWithoutDiscount;
        private float m_price;

        private TaxInfo[] m_taxes;
        private float m_totalPrice;
        private bool m_wasPaid;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets ID of ShoppingBasket.
        /// </summary>
        public string ShoppingBasketId
        {
            get { return m_ShoppingBasketId; }
            set { m_ShoppingBasketId = value; }
        }

        /// <summary>
        /// Gets or sets currency symbol. For example: "€" or "$".
        /// </summary>
        public string CurrencySymbol
        {
            get { return m_currencySymbol; }
            set { m_currencySymbol = value; }
        }
        /// <summary>
        /// Gets or sets currency decimal separator.
        /// </summary>
        public string CurrencyDecimalSeparator
        {
            get { return m_currencyDecimalSeparator; }
            set { m_currencyDecimalSeparator = value; }
        }
        /// <summary>
        /// Gets or sets currency group separator.
        /// </summary>
        public string CurrencyGroupSeparator
        {
            get { return m_currencyGroupSeparator; }
            set { m_currencyGroupSeparator = value; }
        }
        /// <summary>
        /// Gets or sets date of ShoppingBasket creation.
        /// </summary>
        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }
        /// <summary>
        /// Gets or sets customer.
        /// </summary>
        public AlbumMakerEndCustomerData Customer
        {
            get { return m_customer; }
            set { m_customer = value; }
        }
        /// <summary>
        /// Gets or sets supplier (PhotoLab).
        /// </summary>
        public PhotoLabData Supplier
        {
            get { return m_supplier; }
            set { m_supplier = value; }
        }
        /// <summary>
        /// Gets list of albums in cart.
        /// </summary>
        public List<AlbumInfo> Albums
        {
            get { return m_albums; }
        }
        /// <summary>
        /// Gets list of delivery items in cart.
        /// </summary>
        public List<DeliveryInfo> DeliveryItems
        {
            get { return m_deliveryItems; }
        }
        /// <summary>
        /// Gets list of shipment items in cart.
        /// </summary>
        public ShipmentInfo[] ShipmentItems
        {
            get
            {
                return ShoppingBasket.GetShipmentItems(m_deliveryItems);
            }
        }
        /// <summary>
        /// Gets list of self delivery items in cart.
        /// </summary>
        public SelfDeliveryInfo[] SelfDeliveryItems
        {
            get
            {
                return ShoppingBasket.GetSelfDeliveryItems(m_deliveryItems);
            }
        }
        /// <summary>
        /// Gets or sets price for all albums without discount.
        /// </summary>
        public float AlbumsPriceWithoutDiscount
        {
            get { return m_albumsPriceWithoutDiscount; }
            set { m_albumsPriceWithoutDiscount = value; }
        }
        /// <summary>
        /// Gets or sets discount price of all albums.
        /// </summary>
        public float Discount
        {
            get { return m_discount; }
            set { m_discount = value; }
        }
        /// <summary>
        /// Gets or sets price for all albums.
        /// </summary>
        public float AlbumsPrice
        {
            get { return m_albumsPrice; }
            set { m_albumsPrice = value; }
        }
        /// <summary>
        /// Gets or sets price for shipments and deliveries.
        /// </summary>
        public float ShipmentsPrice
        {
            get { return m_shipmentsPrice; }
            set { m_shipmentsPrice = value; }
        }
        /// <summary>
        /// Gets or sets price of whole ShoppingBasket without discount.
        /// </summary>
        public float PriceWithoutDiscount
        {
            get { return m_priceWithoutDiscount; }
            set { m_priceWithoutDiscount = value; }
        }
        /// <summary>
        /// Gets or sets price of whole ShoppingBasket.
        /// </summary>
        public float Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
        /// <summary>
        /// Gets or sets taxes of albums, shipments and total price.
        /// </summary>
        public TaxInfo[] Taxes
        {
            get { return m_taxes; }
            set { m_taxes = value; }
        }
        /// <summary>
        /// Gets or sets total price of gDeliveries + Albums + Taxes.
        /// </summary>
        public float TotalPrice
        {
            get { return m_totalPrice; }
            set { m_totalPrice = value; }
        }
        /// <summary>
        /// Gets or sets if ShoppingBasket was paid.
        /// </summary>
        public bool WasPaid
        {
            get { return m_wasPaid; }
            set { m_wasPaid = value; }
        }
        #endregion

        #region Constructors

        //--------------------------------------------------------------------------
        public ShoppingBasketInfo()
        {
            // Info about currency. 
            this.CurrencySymbol = ShoppingBasket.CurrencySymbol;
            this.CurrencyDecimalSeparator = ShoppingBasket.CurrencyDecimalSeparator;
            this.CurrencyGroupSeparator = ShoppingBasket.CurrencyGroupSeparator;
        }

        /// <summary>
        /// Fill ShoppingBasketInfo from GlobalBasketData.
        /// </summary>
        /// <param name="shoppingBasket">The shoppingBasket.</param>
        public ShoppingBasketInfo(ShoppingBasket shoppingBasket)
        {
            this.ShoppingBasketId = shoppingBasket.Id;
            // Info about currency. 
            this.CurrencySymbol = ShoppingBasket.CurrencySymbol;
            this.CurrencyDecimalSeparator = ShoppingBasket.CurrencyDecimalSeparator;
            this.CurrencyGroupSeparator = ShoppingBasket.CurrencyGroupSeparator;

            this.Date = shoppingBasket.Date;
            this.Customer = new AlbumMakerEndCustomerData(shoppingBasket.Customer);
            this.Supplier = new PhotoLabData();
            this.Supplier.Copy(shoppingBasket.Supplier);
            
            foreach (AlbumOrderData albumOrder in shoppingBasket.Albums)
            {
                this.Albums.Add(new AlbumInfo(albumOrder));
            }
            foreach (DeliveryInfo delivery in shoppingBasket.DeliveryItems)
            {
                this.DeliveryItems.Add(delivery.Clone());
            }

            this.AlbumsPriceWithoutDiscount = shoppingBasket.AlbumsPriceWithoutDiscount;
            this.Discount = shoppingBasket.Discount;
            this.AlbumsPrice = shoppingBasket.AlbumsPrice;
            this.ShipmentsPrice = shoppingBasket.ShipmentsPrice;
            this.PriceWithoutDiscount = shoppingBasket.PriceWithoutDiscount;
            this.Price = shoppingBasket.Price;
            this.Taxes = shoppingBasket.Taxes;
            this.TotalPrice = shoppingBasket.TotalPrice;
            this.WasPaid = false;
        }
        #endregion
    }
}
