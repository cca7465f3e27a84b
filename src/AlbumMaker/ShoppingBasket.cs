/*
 * Holds one customer's basket of album orders and delivery items, derives its prices and taxes,
 * and turns it into delivery folders. Inserting, replacing, removing or clearing albums fires
 * NotifyCollection events, and the handlers keep a private AlbumData map in step with the albums
 * list. The price getters combine album prices, discounts and shipment prices, then pass the
 * result through an optional TaxCalculator. FillShoppingBasket writes the report and ticket first,
 * then builds each order folder from the album's AlbumData and the static folder, compression and
 * password settings. Those static settings are shared by every basket and must be set before
 * albums are added or folders are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using TelbeLia.Objects;

namespace AlbumMaker
{
#region Public classes

    #region ShoppingBasket

    public class ShoppingBasket
    {
        #region Public constants
        /// <summary>
        /// File-name prefix for ticket files. FindTicketFile only matches tickets whose name, which
        /// comes from Id, begins with this prefix.
        /// </summary>
        public const string PREFIX = "SBS_";
        public const string TICKET_FILE_EXTENSION = ".tckt";
        #endregion

        public const string ReportFileName = "ShoppingReportHr.txt";

        #region Private fields

            #region Static
        /// <summary>
        /// Process-wide settings shared by every basket. AlbumsFolder must name an existing
        /// directory before albums are inserted or replaced, and FillShoppingBasket reads the other
        /// settings for every order.
        /// </summary>
        private static string m_albumsFolder = null;
        private static string m_basketsFolder = null;
        private static string m_zipPassword = null;
        private static int m_compression;

        /// <summary>
        /// Currency formatting settings that are only stored and exposed here.
        /// </summary>
        private static string m_currencySymbol;
        private static string m_currencyDecimalSeparator;
        private static string m_currencyGroupSeparator;
            #endregion

        #region Object
        private string m_id = null;
        private DateTime m_date = DateTime.MinValue;
        private AlbumMakerEndCustomerData m_customer = null;
        private PhotoLabData m_supplier = null;

        /// <summary>
        /// Albums in the basket. This collection and the m_albumsData map are changed together
        /// through the collection events wired in the constructor.
        /// </summary>
        private AlbumsCollection m_albums = null;
        /// <summary>
        /// One AlbumData per album order, built against AlbumsFolder when the order enters the
        /// list. CollectAlbumImages reads it, so an order missing from this map yields no image
        /// data.
        /// </summary>
        private Dictionary<AlbumOrderData, AlbumData> m_albumsData = new Dictionary<AlbumOrderData, AlbumData>();

        private DeliveryCollection m_deliveryItems = null;

        /// <summary>
        /// Optional. When null, Taxes returns null and TotalPrice equals Price.
        /// </summary>
        private TaxCalculator m_taxCalculator = null;
        #endregion

        #endregion

        #region Public methods

            #region Static

                #region Delivery

        /// <summary>
        /// Keeps only ShipmentInfo items, in their original order. A null argument makes LINQ Where
        /// throw ArgumentNullException, so GetShipmentItems checks for null before calling this.
        /// </summary>
        public static DeliveryInfo[] SelectShipmentItems(IEnumerable<DeliveryInfo> deliveryItems)
        {
            var enumerable = deliveryItems.Where(item => item is ShipmentInfo);
            return enumerable.ToArray();
        }

        /// <summary>
        /// Gives a typed copy of the shipment items. It returns null, never an empty array, when
        /// the input is null or holds no shipments, so callers must null-check.
        /// </summary>
        public static ShipmentInfo[] GetShipmentItems(IEnumerable<DeliveryInfo> deliveryItems)
        {
            ShipmentInfo[] shipments = null;

            if (deliveryItems != null)
            {
                DeliveryInfo[] items = SelectShipmentItems(deliveryItems);
                if (items != null)
                {
                    if (items.Length > 0)
                    {
                        shipments = new ShipmentInfo[items.Length];

                        for (int i = 0; i < items.Length; i++)
                        {
                            shipments[i] = (ShipmentInfo)items[i];
                        }
                    }
                }
            }

            return shipments;
        }

        /// <summary>
        /// Same filter as SelectShipmentItems, applied to SelfDeliveryInfo items.
        /// </summary>
        public static DeliveryInfo[] SelectSelfDeliveryItems(IEnumerable<DeliveryInfo> deliveryItems)
        {
            var enumerable = deliveryItems.Where(item => item is SelfDeliveryInfo);
            return enumerable.ToArray();
        }

        /// <summary>
        /// Returns null when the input is null or has no self-delivery items. Otherwise it returns
        /// a typed array in input order.
        /// </summary>
        public static SelfDeliveryInfo[] GetSelfDeliveryItems(IEnumerable<DeliveryInfo> deliveryItems)
        {
            SelfDeliveryInfo[] shipments = null;

            if (deliveryItems != null)
            {
                DeliveryInfo[] items = SelectSelfDeliveryItems(deliveryItems);
                if (items != null)
                {
                    if (items.Length > 0)
                    {
                        shipments = new SelfDeliveryInfo[items.Length];

                        for (int i = 0; i < items.Length; i++)
                        {
                            shipments[i] = (SelfDeliveryInfo)items[i];
                        }
                    }
                }
            }

            return shipments;
        }
                #endregion

        /// <summary>
        /// The key is the order number itself. An order whose OrderData is null throws here, and so
        /// does any lookup that reaches it.
        /// </summary>
        public static String CreateKey(AlbumOrderData albumOrderData)
        {
            string key = string.Empty;

            key = albumOrderData.OrderData.Number;

            return key;
        }

        /// <summary>
        /// Compares the key case-insensitively with invariant culture, so "ab12" matches an order
        /// numbered "AB12".
        /// </summary>
        public static bool KeyIsEqually(string key, AlbumOrderData albumOrderData)
        {
            return (String.Compare(key, ShoppingBasket.CreateKey(albumOrderData), true, System.Globalization.CultureInfo.InvariantCulture) == 0);
        }

        /// <summary>
        /// Linear scan that returns the first album whose order number matches the key, or null
        /// when none does.
        /// </summary>
        public static AlbumOrderData FindAlbumOrder(String key, AlbumsCollection albums)
        {
            AlbumOrderData albumOrderData = null;

            foreach (AlbumOrderData albumOrder in albums)
            {
                if (ShoppingBasket.KeyIsEqually(key, albumOrder))
                {
                    albumOrderData = albumOrder;
                    break;
                }
            }

            return albumOrderData;
        }

        public static string AlbumsFolder
        {
            get { return m_albumsFolder; }
            set { m_albumsFolder = value; }
        }

        public static string BasketsFolder
        {
            get { return m_basketsFolder; }
            set { m_basketsFolder = value; }
        }

        public static string ZipPassword
        {
            get { return m_zipPassword; }
            set { m_zipPassword = value; }
        }

        public static int Compression
        {
            get { return m_compression; }
            set { m_compression = value; }
        }

        public static string CurrencySymbol
        {
            get { return m_currencySymbol; }
            set { m_currencySymbol = value; }
        }

        public static string CurrencyDecimalSeparator
        {
            get { return m_currencyDecimalSeparator; }
            set { m_currencyDecimalSeparator = value; }
        }

        public static string CurrencyGroupSeparator
        {
            get { return m_currencyGroupSeparator; }
            set { m_currencyGroupSeparator = value; }
        }

        /// <summary>
        /// Path.ChangeExtension replaces whatever follows the last dot in Id. For example, Id
        /// "SBS_42" gives "SBS_42.tckt", and Id "SBS_4.2" gives "SBS_4.tckt".
        /// </summary>
        public static string GetTicketFileName(ShoppingBasket shoppingBasket)
        {
            return Path.ChangeExtension(shoppingBasket.Id, TICKET_FILE_EXTENSION);
        }

        public static string GetTicketFileNamePattern()
        {
            return PREFIX + "*" + TICKET_FILE_EXTENSION; //  "SBS_*.tckt";
        }

        public string TicketFileName
        {
            get
            {
                return ShoppingBasket.GetTicketFileName(this);
            }
        }
        /// <summary>
        /// Finds first ticket file in folder.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns>Returns path to first ticket file if it finds it, or empty string if it doesn't.</returns>
        public static string FindTicketFile(string folderPath)
        {
            string filePath = string.Empty;

            try
            {
                string ticketFileNamePattern = ShoppingBasket.GetTicketFileNamePattern();

                string[] files = Directory.GetFiles(folderPath, ticketFileNamePattern, SearchOption.TopDirectoryOnly);

                if (files != null)
                {
                    if (files.Length > 0)
                    {
                        filePath = files[0];
                    }
                }
            }
            catch
            {
                filePath = string.Empty;
            }

            return filePath;
        }

        /// <summary>
        /// Reads the basket info back from a ticket file through ShoppingBasketTicket, which is the
        /// reverse of CreateBasketTicket.
        /// </summary>
        public static ShoppingBasketInfo GetBasketInfo(string filePath)
        {
            ShoppingBasketInfo info = null;

            ShoppingBasketTicket ticket = new ShoppingBasketTicket();
            info = ticket.LoadTicket(filePath);

            return info;
        }
            #endregion

            #region Object

        public string Id
        {
            get { return m_id; }
            set
            {
                m_id = value;
            }
        }

        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        public AlbumMakerEndCustomerData Customer
        {
            get { return m_customer; }
            set { m_customer = value; }
        }

        public PhotoLabData Supplier
        {
            get { return m_supplier; }
            set { m_supplier = value; }
        }

        /// <summary>
        /// The price properties below are recomputed on every read from the current albums and
        /// delivery items, and no value is cached.
        /// </summary>
        public float AlbumsPrice
        {
            get
            {
                return (this.GetAlbumsPrice());
            }
        }
                    
        public float ShipmentsPrice
        {
            get
            {
                return (this.GetShipmentsPrice());
            }
	    }

        public TaxCalculator TaxCalculator
        {
            get { return m_taxCalculator; }
            set { m_taxCalculator = value; }
        }

        public float TotalPrice
        {
            get
            {
                return (this.GetTotalPrice());
            }
        }

        public float Price
        {
            get
            {
                return (this.GetPrice());
            }
        }

        public TaxInfo[] Taxes
	    {
            get
            {
                return (this.GetTaxes());
            }
	    }

        public float Discount
	    {
            get
            {
                return (this.GetDiscount());
            }
	    }
                    
        public float AlbumsPriceWithoutDiscount
        {
            get
            {
                return (this.GetAlbumsPriceWithoutDiscount());
            }
        }

        public float PriceWithoutDiscount
        {
            get
            {
                return (this.GetPriceWithoutDiscount());
            }
        }

        /// <summary>
        /// Sums the OrderPrice of every album that has PriceData. Albums without PriceData add
        /// nothing. For example, orders priced 90 and 45 give 135.
        /// </summary>
        public float GetAlbumsPrice()
        {
            float price = 0;

            if (m_albums != null)
            {
                foreach (AlbumOrderData albumOrderData in m_albums)
                {
                    if (albumOrderData.PriceData != null)
                    {
                        price += albumOrderData.PriceData.OrderPrice;
                    }
                }
            }

            return price;
        }

        /// <summary>
        /// Sums the per-album discounts the same way. With discounts of 10 and 5 the result is 15,
        /// and GetAlbumsPriceWithoutDiscount then gives 135 + 15 = 150.
        /// </summary>
        public float GetDiscount()
        {
            float discount = 0;

            if (m_albums != null)
            {
                foreach (AlbumOrderData albumOrderData in m_albums)
                {
                    if (albumOrderData.PriceData != null)
                    {
                        discount += albumOrderData.PriceData.Discount;
                    }
                }
            }

            return discount;
        }

        /// <summary>
        /// Adds Shipment.Price for each shipment item whose ShippedCustomer and Shipment are set.
        /// Self-delivery items never add cost. Two shipments at 7.5 each give 15.
        /// </summary>
        public float GetShipmentsPrice()
        {
            float price = 0;

            ShipmentInfo[] shipments = ShoppingBasket.GetShipmentItems(m_deliveryItems);
            if (shipments != null)
            {
                foreach (ShipmentInfo shipmentInfo in shipments)
                {
                    if (shipmentInfo.ShippedCustomer != null)
                    {
                        if (shipmentInfo.ShippedCustomer.Shipment != null)
                        {
                            price += shipmentInfo.ShippedCustomer.Shipment.Price;
                        }
                    }
                }
            }

            return price;
        }

        /// <summary>
        /// The pre-tax total of discounted album prices plus shipping. With the numbers above, 135
        /// + 15 = 150.
        /// </summary>
        public float GetPrice()
        {
            return (this.GetAlbumsPrice() + this.GetShipmentsPrice());
        }

        /// <summary>
        /// Taxes are computed on GetPrice, so shipping is taxed along with the albums. The result
        /// is null without a calculator, and also when the calculator applies no tax.
        /// </summary>
        public TaxInfo[] GetTaxes()
        {
            TaxInfo[] taxes = null;

            if (this.TaxCalculator != null)
            {
                taxes = this.TaxCalculator.GetTaxes(this.GetPrice());
            }

            return taxes;
        }

        /// <summary>
        /// Uses the calculator's tax-inclusive price when one is set. Otherwise it returns the
        /// untaxed GetPrice.
        /// </summary>
        public float GetTotalPrice()
        {
            return (this.TaxCalculator != null) ? this.TaxCalculator.CalculatePrice(this.GetPrice()) : this.GetPrice();
        }

        public float GetAlbumsPriceWithoutDiscount()
        {
            return (this.GetAlbumsPrice() + this.GetDiscount());
        }

        /// <summary>
        /// Adds the discount back to the full price. With the numbers above, 150 + 15 = 165.
        /// </summary>
        public float GetPriceWithoutDiscount()
        {
            return (this.GetPrice() + this.GetDiscount());
        }

        public AlbumsCollection Albums
        {
            get
            {
                return m_albums;
            }
        }

        public DeliveryCollection DeliveryItems
        {
            get
            {
                return m_deliveryItems;
            }
        }

            #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The handlers must be attached before any album is added so that m_albumsData sees every
        /// order. Delivery items get no handlers because they have no per-item data.
        /// </summary>
        public ShoppingBasket()
        {
            m_albums = new AlbumsCollection(this);
            m_albums.ClearItemsEvent += new EventHandler<ClearItemsArgs<AlbumOrderData>>(m_albums_ClearItemsEvent);
            m_albums.InsertItemEvent += new EventHandler<InsertItemArgs<AlbumOrderData>>(m_albums_InsertItemEvent);
            m_albums.RemoveItemEvent += new EventHandler<RemoveItemArgs<AlbumOrderData>>(m_albums_RemoveItemEvent);
            m_albums.SetItemEvent += new EventHandler<SetItemArgs<AlbumOrderData>>(m_albums_SetItemEvent);

            m_deliveryItems = new DeliveryCollection(this);
        }

        #endregion

        #region Events handlers
        /// <summary>
        /// Runs after the list slot has already been replaced, so an exception here leaves the new
        /// order in Albums without an entry in m_albumsData. The previous order's entry is removed
        /// first. If the same order is set again, its entry is then rebuilt with a fresh AlbumData.
        /// </summary>
        private void m_albums_SetItemEvent(object sender, SetItemArgs<AlbumOrderData> e)
        {
            if (!Directory.Exists(ShoppingBasket.AlbumsFolder))
            {
                throw new ArgumentException("Albums folder \"" + ShoppingBasket.AlbumsFolder + "\" doesn't exists", "AlbumsFolder");
            }

            AlbumOrderData albumOrderData = e.Item;

            // Remove currently
            AlbumOrderData prevAlbumOrderData = e.PrevItem;
            if (m_albumsData.ContainsKey(prevAlbumOrderData))
            {
                m_albumsData.Remove(prevAlbumOrderData);
            }

            // Add new one
            AlbumData albumData = new AlbumData(albumOrderData, ShoppingBasket.AlbumsFolder);
            if (!m_albumsData.ContainsKey(albumOrderData))
            {
                m_albumsData.Add(albumOrderData, albumData);
            }
            else
            {
                m_albumsData[albumOrderData] = albumData;
            }
        }

        /// <summary>
        /// Drops the removed order's AlbumData. Nothing happens when the order had no entry.
        /// </summary>
        private void m_albums_RemoveItemEvent(object sender, RemoveItemArgs<AlbumOrderData> e)
        {
            AlbumOrderData albumOrderData = e.Item;
            if (m_albumsData.ContainsKey(albumOrderData))
            {
                m_albumsData.Remove(albumOrderData);
            }
        }

        /// <summary>
        /// Raised after the base insert, so the missing-folder exception escapes from Albums.Add or
        /// Insert with the order already stored in the list. A second insert of an order already
        /// present in the map replaces its AlbumData instead of throwing on a duplicate key.
        /// </summary>
        private void m_albums_InsertItemEvent(object sender, InsertItemArgs<AlbumOrderData> e)
        {
            if (!Directory.Exists(ShoppingBasket.AlbumsFolder))
            {
                throw new ArgumentException("Albums folder \"" + ShoppingBasket.AlbumsFolder + "\" doesn't exists", "AlbumsFolder");
            }

            AlbumOrderData albumOrderData = e.Item;
            AlbumData albumData = new AlbumData(albumOrderData, ShoppingBasket.AlbumsFolder);

            if (!m_albumsData.ContainsKey(albumOrderData))
            {
                m_albumsData.Add(albumOrderData, albumData);
            }
            else
            {
                m_albumsData[albumOrderData] = albumData;
            }
        }

        /// <summary>
        /// The clear event carries no items, so the whole map is emptied. This matches Albums,
        /// which is now empty.
        /// </summary>
        private void m_albums_ClearItemsEvent(object sender, ClearItemsArgs<AlbumOrderData> e)
        {
            m_albumsData.Clear();
        }
        #endregion

        /// <summary>
        /// Returns null, not an empty dictionary, for an order that has no AlbumData.
        /// FillShoppingBasket passes that result unchanged to CreateSavePicturesFolder.
        /// </summary>
        private Dictionary<string, int> CollectAlbumImages(AlbumOrderData albumOrderData)
        {
            Dictionary<string, int> data = null;

            if (m_albumsData.ContainsKey(albumOrderData))
            {
                AlbumData albumData = m_albumsData[albumOrderData];
                data = this.CollectAlbumImages(albumData);
            }

            return data;
        }

        private int CalculateRecommendedSize(string path, List<PictureData> dataList)
        {
            int size = 0;

            return size;
        }

        /// <summary>
        /// Maps each album picture's full path, built from AlbumPicturesFolder and the file name,
        /// to the size from CalculateRecommendedSize. Dictionary.Add throws if two entries produce
        /// the same path.
        /// </summary>
        private Dictionary<string, int> CollectAlbumImages(AlbumData albumData)
        {
            Dictionary<string, int> data = new Dictionary<string, int>();

            foreach (KeyValuePair<string, List<PictureData>> pair in albumData.AlbumPictures)
            {
                string fileName = pair.Key;

                string path = Path.Combine(albumData.AlbumPicturesFolder, fileName);
                List<PictureData> dataList = pair.Value;
                int size = 0;

                size = CalculateRecommendedSize( path, dataList);

                data.Add(path, size);
            }

            return data;
        }

        #region Report methods
        /// <summary>
        /// Delegates to ShoppingBasketReport and passes this basket so the report can read its
        /// prices and albums.
        /// </summary>
        public bool CreateBasketReport(string filePath)
        {
            bool success = true;

            ShoppingBasketReport report = new ShoppingBasketReport();
            success = report.CreateBasketReport(filePath, this);

            return success;
        }
        #endregion

        #region Ticket methods
        /// <summary>
        /// Delegates to ShoppingBasketTicket. GetBasketInfo can later read the file back through
        /// LoadTicket.
        /// </summary>
        public bool CreateBasketTicket(string filePath)
        {
            bool success = true;

            ShoppingBasketTicket ticket = new ShoppingBasketTicket();
            success = ticket.CreateTicket(filePath, this);

            return success;
        }
        #endregion

        /// <summary>
        /// Writes the report and ticket into folderPath, then builds a folder folderPath\&lt;order
        /// number&gt; for each album in list order. Each stage runs only if the previous one
        /// succeeded, and the loop stops at the first failure, so later orders are left unbuilt. It
        /// returns false in that case.
        /// </summary>
        public bool FillShoppingBasket(string folderPath)
        {
            CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Started FillShoppingBasket for '" + folderPath + "'");

            bool success = true;

            string shoppingReportPath = Path.Combine(folderPath, ReportFileName);
            CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Creating Basket Report for '" + shoppingReportPath + "'");
            success = this.CreateBasketReport(shoppingReportPath);

            // The ticket name is derived from Id, so Id must be set before filling.
            string shoppingTicketPath = Path.Combine(folderPath, this.TicketFileName);
            CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Creating BasketTicket for " + shoppingTicketPath);
            success = success && this.CreateBasketTicket(shoppingTicketPath);

            if (success)
            {
                // The report and ticket must exist before the loop, because both are packed into
                // every order's archive.
                string[] extraSourceFiles = new string[2];
                extraSourceFiles[0] = shoppingReportPath;
                extraSourceFiles[1] = shoppingTicketPath;

                foreach (AlbumOrderData albumOrderData in this.Albums)
                {
                    string orderPath = Path.Combine(folderPath, albumOrderData.OrderData.Number);

                    CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Running fill for " + orderPath);

                    // Any existing output for this order is removed recursively, together with any
                    // files in it, so each run starts from an empty folder.
                    if (Directory.Exists(orderPath))
                    {
                        // Delete folder
                        Directory.Delete(orderPath, true);
                    }

                    Dictionary<string, int> data = CollectAlbumImages(albumOrderData);
                    // The source folder for the order's pictures, under the shared AlbumsFolder
                    // and named by the same order number as the output folder.
                    string albumOrderPath = Path.Combine(ShoppingBasket.AlbumsFolder, albumOrderData.OrderData.Number);

                    // Create Previews
                    if (success)
                    {
                        CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Creating Preview pictures");

                        success = TelbeLia.Utilities.AlbumOrderLoader.CreatePreviewPicturesFolder(orderPath, albumOrderPath, albumOrderData, null, null, null, null);
                    }

                    // Save pictures
                    if (success)
                    {
                        CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Create Save Pictures Folder");

                        // Uses the picture-path-to-size map from CollectAlbumImages, which is null
                        // for orders without AlbumData, and the shared Compression setting.
                        success = TelbeLia.Utilities.AlbumOrderLoader.CreateSavePicturesFolder(orderPath, albumOrderPath, data, ShoppingBasket.Compression, null, null, null, null);
                    }

                    // Create archive
                    if (success)
                    {
                        CrossPlatform.Tracer.Trace("Shopping basket (Finish, FillShoppingBasket(folder)): Creating Folders Zip");

                        // Archives the order folder together with the report and ticket files,
                        // protected by the shared ZipPassword.
                        success = TelbeLia.Utilities.AlbumOrderLoader.CreateFoldersZip_MacFriendly(orderPath, albumOrderPath, extraSourceFiles, ZipPassword);
                    }

                    // Stop on failed success
                    if (!success)
                    {
                        break;
                    }
                }
            }

            return success;
        }

        #region Public classes

        #region NotifyCollection related classes

        public class ClearItemsArgs<T>: EventArgs
        {
        }

        public class InsertItemArgs<T>: EventArgs
        {
            private int m_index;
            private T m_item;

            public int Index
            {
                get { return m_index; }
            }

            public T Item
            {
                get { return m_item; }
            }

            public InsertItemArgs(int index, T item)
            {
                m_index = index;
                m_item = item;
            }
        }

        public class RemoveItemArgs<T> : EventArgs
        {
            private int m_index;
            private T m_item;

            public int Index
            {
                get { return m_index; }
            }

            public T Item
            {
                get { return m_item; }
            }

            public RemoveItemArgs(int index, T item)
            {
                m_index = index;
                m_item = item;
            }
        }

        public class SetItemArgs<T> : EventArgs
        {
            private int m_index;
            private T m_item;
            private T m_prevItem;

            public int Index
            {
                get { return m_index; }
            }

            public T Item
            {
                get { return m_item; }
            }

            public T PrevItem
            {
                get { return m_prevItem; }
            }

            public SetItemArgs(int index, T item, T prevItem)
            {
                m_index = index;
                m_item = item;
                m_prevItem = prevItem;
            }
        }

        /// <summary>
        /// A Collection that reports each change after the base operation has completed, so
        /// handlers see the list already updated.
        /// </summary>
        public class NotifyCollection<T> : Collection<T>
        {
            public event EventHandler<ClearItemsArgs<T>> ClearItemsEvent;
            public event EventHandler<InsertItemArgs<T>> InsertItemEvent;
            public event EventHandler<RemoveItemArgs<T>> RemoveItemEvent;
            public event EventHandler<SetItemArgs<T>> SetItemEvent;

            protected override void ClearItems()
            {
                base.ClearItems();
                if (this.ClearItemsEvent != null)
                {
                    this.ClearItemsEvent(this, new ClearItemsArgs<T>());
                }
            }

            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                if (this.InsertItemEvent != null)
                {
                    this.InsertItemEvent(this, new InsertItemArgs<T>(index, item));
                }
            }

            /// <summary>
            /// The item is read before the base removal, because this[index] no longer refers to it
            /// afterwards.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                T item = this[index];
                base.RemoveItem(index);
                if (this.RemoveItemEvent != null)
                {
                    this.RemoveItemEvent(this, new RemoveItemArgs<T>(index, item));
                }
            }

            /// <summary>
            /// The old item is captured before replacement so the handler can retire it.
            /// SetItemArgs.PrevItem exists for this purpose.
            /// </summary>
            protected override void SetItem(int index, T item)
            {
                T prevItem = this[index];
                base.SetItem(index, item);
                if (this.SetItemEvent != null)
                {
                    this.SetItemEvent(this, new SetItemArgs<T>(index, item, prevItem));
                }
            }
        }
        #endregion

        #region AlbumsCollection class

        /// <summary>
        /// Its constructor is internal, so only ShoppingBasket can create one, and the collection
        /// keeps a reference to its basket.
        /// </summary>
        public class AlbumsCollection : NotifyCollection<AlbumOrderData>
        {
            private ShoppingBasket m_shoppingBasket = null;

            internal AlbumsCollection(ShoppingBasket shoppingBasket)
            {
                m_shoppingBasket = shoppingBasket;
            }
        }

        #endregion

        #region DeliveryCollection class

        public class DeliveryCollection : NotifyCollection<DeliveryInfo>
        {
            private ShoppingBasket m_shoppingBasket = null;

            internal DeliveryCollection(ShoppingBasket shoppingBasket)
            {
                m_shoppingBasket = shoppingBasket;
            }
        }
        #endregion

        #endregion
    }
    #endregion

    #region Tax calculator classes
    /// <summary>
    /// Turns a pre-tax price into a breakdown per tax and a tax-inclusive price. ShoppingBasket
    /// calls both methods with GetPrice.
    /// </summary>
    public abstract class TaxCalculator
    {
        public abstract TaxInfo[] GetTaxes(float price);
        public abstract float CalculatePrice(float price);
    }

    #region OrderTaxCalculator class

    public class OrderTaxCalculator: TaxCalculator
    {
        private List<LocalCommonData.Tax> m_taxes = null;
        /// <summary>
        /// Each tax receives the untaxed price as its base, while priceIncludingTaxes is carried by
        /// ref through every ApplyTax call. It returns true if at least one tax applied, and only
        /// applied taxes are listed. With no taxes configured, priceIncludingTaxes is left at
        /// whatever the caller set.
        /// </summary>
        private bool CalculateTaxes(float price, List<TaxInfo> taxes, ref float priceIncludingTaxes)
        {
            bool success = false;

            if (m_taxes != null)
            {
                if (m_taxes.Count > 0)
                {
                    priceIncludingTaxes = price;

                    for (int index = 0; index < m_taxes.Count; index++)
                    {
                        LocalCommonData.Tax currentTax  = m_taxes[index];
                        float taxValue = 0;

                        if (TelbeLia.Objects.OrderPriceData.ApplyTax(currentTax, price, ref taxValue, ref priceIncludingTaxes))
                        {
                            success = true;

                            TaxInfo taxInfo = new TaxInfo();
                            taxInfo.TaxName = currentTax.Name;
                            taxInfo.TaxValue = taxValue;

                            taxes.Add(taxInfo);
                        }
                    }
                }
            }

            return success;
        }

        public OrderTaxCalculator(List<LocalCommonData.Tax> taxes)
        {
            m_taxes = taxes;
        }

        /// <summary>
        /// Returns null, not an empty array, when no tax applied.
        /// </summary>
        public override TaxInfo[] GetTaxes(float price)
        {
            TaxInfo[] taxes = null;
            float priceIncludingTaxes = 0;
            List<TaxInfo> taxesInfo = new List<TaxInfo>();

            if (this.CalculateTaxes(price, taxesInfo, ref priceIncludingTaxes))
            {
                taxes = taxesInfo.ToArray();
            }

            return taxes;
        }

        /// <summary>
        /// Falls back to the untaxed price when no tax applied. This covers a null or empty tax
        /// list, where priceIncludingTaxes would otherwise stay 0.
        /// </summary>
        public override float CalculatePrice(float price)
        {
            float priceIncludingTaxes = 0;
            List<TaxInfo> taxes = new List<TaxInfo>();

            if (!this.CalculateTaxes(price, taxes, ref priceIncludingTaxes))
            {
                priceIncludingTaxes = price;
            }

            return priceIncludingTaxes;
        }
    }

    #endregion

    #endregion

    #endregion
}
