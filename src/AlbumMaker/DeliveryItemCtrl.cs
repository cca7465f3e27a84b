/*
 * Hosts the ordering and delivery step of the order flow as a WinForms user control. The user
 * ticks album order items with quantities, picks a delivery mode with three radio buttons, fills
 * in customer details, and chooses either a shipment method or a self-delivery point. The album
 * and shipment prices are recalculated and shown as the choices change. Assigning Items builds one
 * OrderItemSelectCtrl per item in a two-column table. Events from those child controls update the
 * shared m_selectedItems map, which drives the price labels, validation and CreateDeliveryItem,
 * and are re-raised as this control's own events. Each radio button keeps its own CustomerData,
 * which is swapped in and out of the customer editor when the selected mode changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.CompilerServices;

using System.Web;

using System.Xml.Serialization;

using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using AlbumMaker;


#region Delivery Item types



/// <summary>
/// Event signatures used by DeliveryItemCtrl and its callers; each pairs a sender with one of the
/// argument classes below.
/// </summary>
public delegate void ProduceAlbumItemListEventHandler(object sender, ProduceAlbumItemListEventArgs e);
public delegate void OrderItemChangingEventHandler(object sender, OrderItemChangingEventArgs e);
public delegate void OrderItemChangedEventHandler(object sender, OrderItemChangedEventArgs e);
public delegate void OrderItemRemoveEventHandler(object sender, OrderItemRemoveEventArgs e);
public delegate void OrderItemAddEventHandler(object sender, OrderItemAddEventArgs e);
public delegate void OrderItemQuantityChangedEventHandler(object sender, OrderItemQuantityChangedEventArgs e);

/// <summary>
/// Carries a list of order items; the list starts empty rather than null, so handlers can add to it
/// directly.
/// </summary>
public class ProduceAlbumItemListEventArgs : EventArgs
{
    #region Fields
    public List<OrderItem> OrderItemList = new List<OrderItem>();
    #endregion
}
/// <summary>
/// Raised before a child order control changes; a handler that sets Cancel to true vetoes the
/// change, because orderItemCtrl_OrderItemChanging copies Cancel back into the child's
/// CancelEventArgs.
/// </summary>
public class OrderItemChangingEventArgs : EventArgs
{
    #region Fields
    public OrderItem OrderItem;
    public uint Quantity;
    public bool Cancel = false;
    #endregion
}
/// <summary>
/// Raised after a child order control changed; Quantity is the child's QuantityValue at the moment
/// the event fires.
/// </summary>
public class OrderItemChangedEventArgs : EventArgs
{
    #region Fields
    public OrderItem OrderItem;
    public uint Quantity;
    #endregion
}
/// <summary>
/// Raised after a quantity edit; by then the item and this quantity are already stored in the
/// control's selection map.
/// </summary>
public class OrderItemQuantityChangedEventArgs : EventArgs
{
    #region Fields
    public OrderItem OrderItem;
    public uint Quantity;
    #endregion
}
/// <summary>
/// Raised when an item becomes selected; it is already in the selection map with this quantity.
/// </summary>
public class OrderItemAddEventArgs : EventArgs
{
    #region Fields
    public OrderItem OrderItem;
    public uint Quantity;
    #endregion
}
/// <summary>
/// Raised when an item is deselected; it has already left the selection map, and Quantity is the
/// value still shown in the child control.
/// </summary>
public class OrderItemRemoveEventArgs : EventArgs
{
    #region Fields
    public OrderItem OrderItem;
    public uint Quantity;
    #endregion
}

#endregion

namespace AlbumMaker
{
    /// <summary>
    /// The constructor prepares the data, and OnLoadInit finishes visibility and prices once
    /// AllowSelfDelivery and the delivery data have been assigned; on Mac OnLoadInit also runs at
    /// construction.
    /// </summary>
    public class DeliveryItemCtrl : UserControl
    {
        #region Data Members

        /// <summary>
        /// Returned by LastError; within this class it is only initialized, so it reads empty
        /// unless a derived class assigns it.
        /// </summary>
        protected string m_lastError = String.Empty;
        
        #endregion

        #region Constructors
        
        public DeliveryItemCtrl()
        {
            InitializeComponent();

            // Localized captions are loaded only at run time; design-time instances keep the
            // default texts set in InitializeComponent.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                //Initialize all other controls here
                lblOrderItemsTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63030);
                lblDeliveryTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63031);
                lblDeliveryMethodTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63032);
                radSendToCustomer.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63033);
                radSendToAddress.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63034);
                radSelfDelivery.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63035);
            }

            // The local configuration decides which address fields the customer editor treats as
            // mandatory.
            LocalCommonData localConfig = ShoppingEngine.LocalConfig;
            // initialize the control's persistance properties
            customerEditCtrl.ValidState        = localConfig.MandatoryState;
            customerEditCtrl.ValidCountry      = localConfig.MandatoryCountry;
            customerEditCtrl.ValidZip          = localConfig.MandatoryZipCode;
            customerEditCtrl.ValidPhone2       = localConfig.MandatoryPhone2;

            // The country name list is built once, sorted with the default string comparison, and
            // cached in ShoppingEngine.Countries, so later instances reuse it until that cache is
            // reset to null.
            if (localConfig.DisplayCountriesList)
            {
                customerEditCtrl.CountreisStyle = ComboBoxStyle.DropDown;
                if (null == ShoppingEngine.Countries)
                {
                    Dictionary<int, string> countryListMap = ShoppingUtils.GetCountriesMap(localConfig.Lang);
                    // fill private list

                    ShoppingEngine.Countries = new string[countryListMap.Values.Count];
                    countryListMap.Values.CopyTo(ShoppingEngine.Countries, 0);
                    Array.Sort(ShoppingEngine.Countries);
                }
                customerEditCtrl.Countries = ShoppingEngine.Countries;
            }
            else
            {
                // Without the list option, the editor gets no country list to choose from.
                customerEditCtrl.CountreisStyle = ComboBoxStyle.Simple;
                customerEditCtrl.Countries = null;
            }

            // One CustomerData per radio button keeps the details typed under each delivery mode
            // apart. The map must be filled before any radio is checked, because
            // deliveryRadioButtons_CheckedChanged indexes it by the sender and would throw for a
            // missing key.
            m_deliveryCusromers.Add(radSendToCustomer, new TelbeLia.Objects.CustomerData());
            m_deliveryCusromers.Add(radSendToAddress, new TelbeLia.Objects.CustomerData());
            m_deliveryCusromers.Add(radSelfDelivery, new TelbeLia.Objects.CustomerData());
            // Overrides the field's SendToCustomer default. Checking the radio fires
            // deliveryRadioButtons_CheckedChanged, which loads that mode's blank customer data
            // into the editor and refreshes the delivery controls and prices.
            SetDeliveryCtrls( m_deliveryType = DeliveryType.SendToAddress);

            // On Mac the load-time setup also runs here; OnLoad runs it again if the Load event
            // fires, so the setup has to tolerate being run twice.
            if (CrossPlatform.OsUtils.IsMac) OnLoadInit();
        }

        #endregion

        #region DeliveryCtrl Interface

        public string LastError
        {
            get
            {
                return m_lastError;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gates re-raising of OrderItemAdd, OrderItemRemove, OrderItemChanged and
        /// OrderItemQuantityChanged only. OrderItemChanging is always forwarded, and the selection
        /// map and price labels are updated either way.
        /// </summary>
        protected bool RaiseEvents
        {
            get
            {
                return m_raiseEvents;
            }
            set
            {
                m_raiseEvents = value;
            }
        }


        #endregion

        #region Designer Properties

        /// <summary>
        /// The getter maps the current child controls back to their items and returns null when
        /// there are none. The setter disposes the old controls and builds new ones preselected
        /// from m_selectedItems, so assigning SelectedItems first applies the selection as the
        /// controls are created. The value must be non-null because CreateCtrls reads its Length.
        /// </summary>
        public OrderItem[] Items
        {
            get
            {
                return GetItems(m_ctrls);
            }
            set
            {
                m_ctrls = SetItems(value);
            }
        }
        public SelectShipmentMethodCtrl ShipmentsCtrl
        {
            get
            {
                return selectShipmentMethodCtrl;
            }
        }
        /// <summary>
        /// Returns the live array of child controls, not a copy; it is null until Items is
        /// assigned.
        /// </summary>
        public OrderItemSelectCtrl[] OrderCtrls
        {
            get
            {
                return m_ctrls;
            }
        }
        public CustomerEditCtrl CustomerEditControl
        {
            get
            {
                return customerEditCtrl;
            }
        }
        /// <summary>
        /// Setting Checked fires deliveryRadioButtons_CheckedChanged, which swaps customer data and
        /// recomputes the delivery mode; the same holds for the two properties below.
        /// </summary>
        public bool SendToAddress
        {
            get
            {
                return radSendToAddress.Checked;
            }
            set
            {
                radSendToAddress.Checked = value;
            }
        }
        public bool SendToCustomer
        {
            get
            {
                return radSendToCustomer.Checked;
            }
            set
            {
                radSendToCustomer.Checked = value;
            }
        }
        public bool SelfDelivery
        {
            get
            {
                return radSelfDelivery.Checked;
            }
            set
            {
                radSelfDelivery.Checked = value;
            }
        }

        /// <summary>
        /// Returns the stored data of the checked radio, or null if none is checked; if several
        /// were checked, the last one enumerated wins. That object is refreshed from the editor
        /// only when its radio is unchecked, so edits made since the mode was entered are visible
        /// through CustomerData, not here.
        /// </summary>
        public TelbeLia.Objects.CustomerData CurrentSelectedDelivery
        {
            get
            {
                Dictionary<object, TelbeLia.Objects.CustomerData>.Enumerator it = m_deliveryCusromers.GetEnumerator();
                TelbeLia.Objects.CustomerData customerData = null;
                while (it.MoveNext())
                {
                    if ((it.Current.Key as System.Windows.Forms.RadioButton).Checked)
                        customerData = it.Current.Value;
                }
                return customerData;
            }
        }
        /// <summary>
        /// This and the five properties below report what the last DisplayPrices call left in the
        /// price labels; nothing is recalculated on read.
        /// </summary>
        public bool AlbumPriceEnabled
        {
            get
            {
                return lblOrderItemsPriceTag.Visible;
            }
        }
        public string AlbumPriceTagStr
        {
            get
            {
                return lblOrderItemsPriceTag.Text;
            }
        }
        public string AlbumPriceStr
        {
            get
            {
                return lblOrderItemsPrice.Text;
            }
        }
        public bool ShipmentPriceEnabled
        {
            get
            {
                return lblShipmentPriceTag.Visible;
            }
        }
        public string ShipmentPriceTagStr
        {
            get
            {
                return lblShipmentPriceTag.Text;
            }
        }
        public string ShipmentPriceStr
        {
            get
            {
                return lblShipmentPrice.Text;
            }
        }

        /// <summary>
        /// The getter returns the live map. The setter stores a copy, with null becoming an empty
        /// map, and pushes it into the existing child controls. It does not refresh the price
        /// labels; that happens at the next child event or on load.
        /// </summary>
        public Dictionary<OrderItem, uint> SelectedItems
        {
            get
            {
                return m_selectedItems;
            }
            set
            {
                SetSelectedItems(m_selectedItems = (null != value ? new Dictionary<OrderItem, uint>(value) : new Dictionary<OrderItem,uint>()));
            }
        }

        /// <summary>
        /// The getter reads the editor into a new object on each call; the setter ignores null and
        /// leaves the editor's content as it is.
        /// </summary>
        public TelbeLia.Objects.CustomerData CustomerData
        {
            get
            {
                TelbeLia.Objects.CustomerData customerData = new TelbeLia.Objects.CustomerData();
                ShoppingUtils.GetCustromerData(customerEditCtrl, customerData);
                return customerData;
            }
            set
            {
                if (value != null)
                {
                    ShoppingUtils.SetCustromerData(customerEditCtrl, value);
                }
                else
                {

                }
            }
        }

        public bool AllowShipment { get; set; }
        public List<TelbeLia.Shipment.ShipmentGroup> ShipmentItems
        {
            get
            {
                return selectShipmentMethodCtrl.Shipments;
            }
            set
            {
                selectShipmentMethodCtrl.Shipments = value; 
            }
        }
        public TelbeLia.Shipment.Shipment Shipment
        {
            get
            {
                return selectShipmentMethodCtrl.Shipment;
            }
            set
            {
                selectShipmentMethodCtrl.Shipment = value;
            }
        }
        public TelbeLia.Shipment.ShipmentGroup ShipmentGroup
        {
            get
            {
                return selectShipmentMethodCtrl.ShipmentGroup;
            }
            set
            {
                selectShipmentMethodCtrl.ShipmentGroup = value;
            }
        }

        /// <summary>
        /// Read only in OnLoadInit, so it must be set before load (or before OnLoadInit runs) to
        /// change which delivery modes are offered.
        /// </summary>
        public bool AllowSelfDelivery { get; set; }
        public DataSet SelfDeliveryItems
        {
            get
            {
                return selectSelfDeliveryCtrl.SelfDeliveryItems;
            }
            set
            {
                selectSelfDeliveryCtrl.SelfDeliveryItems = value;
            }
        }
        public DataTable Table
        {
            get
            {
                return selectSelfDeliveryCtrl.SelectedTable;
            }
            set
            {
                selectSelfDeliveryCtrl.SelectedTable = value;
            }
        }
        public DataRow Row
        {
            get
            {
                return selectSelfDeliveryCtrl.SelectedRow;
            }
            set
            {
                selectSelfDeliveryCtrl.SelectedRow = value;
            }
        }
        /// <summary>
        /// The setter stores the mode and checks the matching radio. If that radio was already
        /// checked, no CheckedChanged fires, so the delivery controls and prices are not redrawn. A
        /// value outside the three handled cases leaves the radios as they are.
        /// </summary>
        public DeliveryType DeliveryType
        {
            get
            {
                return m_deliveryType;
            }
            set
            {
                SetDeliveryCtrls(m_deliveryType = value);
            }
        }
        /// <summary>
        /// Builds the result from the current state without validating it, so callers should run
        /// ValidateControl first. Self delivery yields a SelfDeliveryItem carrying the chosen table
        /// and row. Both send modes yield a ShipmentItem carrying the shipment and group. Customer
        /// data is read fresh from the editor.
        /// </summary>
        public DeliveryItem CreateDeliveryItem()
        {
            DeliveryItem deliveryItem = null;
            if(m_deliveryType == DeliveryType.SelfDelivery)
            {
                SelfDeliveryItem selfDeliveryItem = new SelfDeliveryItem();
                selfDeliveryItem.Table = this.Table;
                selfDeliveryItem.Row = this.Row;
                selfDeliveryItem.CustomerData = new TelbeLia.Objects.CustomerData();
                ShoppingUtils.GetCustromerData(customerEditCtrl, selfDeliveryItem.CustomerData);
                deliveryItem = selfDeliveryItem;
            }
            else
            {
                ShipmentItem shipmentItem = new ShipmentItem();
                shipmentItem.Shipment = this.Shipment;
                shipmentItem.ShipmentGroup = this.ShipmentGroup;
                shipmentItem.CustomerData = new TelbeLia.Objects.CustomerData();
                ShoppingUtils.GetCustromerData(customerEditCtrl, shipmentItem.CustomerData);
                deliveryItem = shipmentItem;
            }

            // A copy, so later selection changes in this control do not alter the returned item.
            deliveryItem.Items = new Dictionary<OrderItem, uint>(m_selectedItems);
            return deliveryItem;
        }

        #endregion

        #region Non Designer Properties

        /// <summary>
        /// Only checks a radio button; the CheckedChanged handler does the rest of the mode switch.
        /// Values outside the three handled cases do nothing.
        /// </summary>
        private void SetDeliveryCtrls(DeliveryType deliveryType)
        {
            switch (deliveryType)
            {
                case DeliveryType.SelfDelivery:
                    radSelfDelivery.Checked = true;
                    break;
                case DeliveryType.SendToAddress:
                    radSendToAddress.Checked = true;
                    break;
                case DeliveryType.SendToCustomer:
                    radSendToCustomer.Checked = true;
                    break;
            }
        }
        #endregion

        #region Event Handlers

        public event OrderItemChangingEventHandler OrderItemChanging;
        public event OrderItemChangedEventHandler OrderItemChanged;

        public event OrderItemQuantityChangedEventHandler OrderItemQuantityChanged;

        public event OrderItemAddEventHandler OrderItemAdd;
        public event OrderItemRemoveEventHandler OrderItemRemove;

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns null rather than an empty array when there are no controls.
        /// </summary>
        private OrderItem[] GetItems(OrderItemSelectCtrl[] ctrls)
        {
            OrderItem[] items = null;
            if (null != ctrls)
            {
                if (ctrls.Length > 0)
                {
                    items = new OrderItem[ctrls.Length];
                    for (int i = 0; i < ctrls.Length; ++i)
                    {
                        items[i] = ctrls[i].OrderItem;
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// The table is emptied before the old controls are disposed, so no disposed control stays
        /// hosted in the layout.
        /// </summary>
        private OrderItemSelectCtrl[] SetItems(OrderItem[] itmes)
        {
            this.tlpOrderItems.Controls.Clear();
            if (null != m_ctrls)
            {
                foreach (OrderItemSelectCtrl oldCtrl in m_ctrls)
                {
                    oldCtrl.Dispose();
                }
            }
            return SetItems(itmes, this.tlpOrderItems, m_selectedItems);
        }
        /// <summary>
        /// Applies a selection map to the existing controls: each listed item is selected with its
        /// stored quantity, and every other item is deselected. Unlike CreateCtrls, the quantity is
        /// not clamped to the control's range here.
        /// </summary>
        private void SetSelectedItems(Dictionary<OrderItem, uint> selectedItems)
        {
            if (null != m_ctrls)
            {
                if (m_ctrls.Length > 0)
                {
                    foreach (OrderItemSelectCtrl orderItemCtrl in m_ctrls)
                    {
                        if (selectedItems.ContainsKey(orderItemCtrl.OrderItem))
                        {
                            uint count = selectedItems[orderItemCtrl.OrderItem];
                            orderItemCtrl.Selected = true;
                            orderItemCtrl.QuantityValue = count;
                        }
                        else
                        {
                            orderItemCtrl.Selected = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates one child control per item, sets its quantity range from the album type, presets
        /// selection and quantity from the map, and wires its events to this control's handlers. A
        /// null map means nothing starts selected.
        /// </summary>
        private OrderItemSelectCtrl[] CreateCtrls(OrderItem[] itmes, Dictionary<OrderItem, uint> selectedItems)
        {
            OrderItemSelectCtrl[] ctrls = new OrderItemSelectCtrl[itmes.Length];
            for (int i = 0; i < itmes.Length; ++i)
            {
                // create control from Item
                OrderItem orderItem = itmes[i];
                OrderItemSelectCtrl ctrl = new OrderItemSelectCtrl();
                ctrl.AutoSize = true;
                ctrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                ctrl.OrderItem = orderItem;

                TelbeLia.Objects.AlbumTypeData albumData = orderItem.AlbumTypeData;
                uint min = Convert.ToUInt32(albumData.OrderQuantityMin);
                // The maximum is rounded down to a multiple of the increment, but is never below
                // the minimum. With integer fields, an increment of 3 and a minimum of 2 give
                // (10000 / 3) * 3 = 9999, and Max(9999, 2) keeps 9999.
                uint max = Convert.ToUInt32(Math.Max((10000 / albumData.OrderQuantityIncrement) * albumData.OrderQuantityIncrement, albumData.OrderQuantityMin));
                uint increment = Convert.ToUInt32(albumData.OrderQuantityIncrement);
                uint value = 0;

                if (selectedItems != null ? selectedItems.ContainsKey(ctrl.OrderItem) : false)
                {
                    value = selectedItems[ctrl.OrderItem];
                    // Clamps the stored quantity into range. With min 10 and max 9999, a stored 5
                    // shows as 10 and 20000 shows as 9999. Only the control's value is clamped;
                    // the map entry is left as it was.
                    value = Math.Min(Math.Max(min, value), max);
                    ctrl.Selected = true;
                }
                else
                {
                    // Unselected items start at the minimum quantity, so ticking one later begins
                    // at a valid amount.
                    value = min;
                }

                // The bounds are assigned before the value, so the value is set against the final
                // range.
                ctrl.QuantityMinimum = min;
                ctrl.QuantityMaximum = max;
                ctrl.QuantityIncrement = increment;
                ctrl.QuantityValue = value;

                // The handlers are attached before the final Selected assignment below, so that
                // assignment goes through the wired control.
                ctrl.QuantityValueChanged += new EventHandler(orderItemCtrl_QuantityValueChanged);

                ctrl.OrderItemChanging += new CancelEventHandler(orderItemCtrl_OrderItemChanging);
                ctrl.OrderItemChanged += new EventHandler(orderItemCtrl_OrderItemChanged);

                ctrl.OrderItemSelecting += new CancelEventHandler(orderItemCtrl_OrderItemSelecting);
                ctrl.OrderItemSelected += new EventHandler(orderItemCtrl_OrderItemSelected);

                bool selected = false;
                if (selectedItems != null ? selectedItems.ContainsKey(ctrl.OrderItem) : false)
                {
                    selected = true;
                }
                else
                {
                    selected = false;
                }


                ctrl.Selected = selected;

                ctrls[i] = ctrl;
            }

            return ctrls;
        }

        /// <summary>
        /// The item's CustomerData must already exist, because the editor's values are copied into
        /// it rather than into a new object.
        /// </summary>
        private DeliveryItem GetDeliveryItem(DeliveryItem deliveryItem)
        {
            ShoppingUtils.GetCustromerData(customerEditCtrl, deliveryItem.CustomerData);

            return deliveryItem;
        }

        /// <summary>
        /// Adds each item's price to albumsPrice, so the caller must start it at zero. Items whose
        /// price cannot be calculated are skipped. The result is true if at least one item was
        /// priced, and false with no prices file or an empty map. The other price breakdowns are
        /// discarded.
        /// </summary>
        private bool CalculateAlbumsPrice(Dictionary<OrderItem, uint> selectedItems, ref float albumsPrice)
        {
            bool bOk = false;
            if (null != ShoppingEngine.PricesFile)
            {
                Dictionary<OrderItem, uint>.Enumerator it = selectedItems.GetEnumerator();
                while (it.MoveNext())
                {
                    OrderItem orderItem = it.Current.Key;
                    uint quantity = it.Current.Value;
                    float albumPrice = 0;
                    float instructionalCode = 0;
                    float priceBeforePhotoGrapher = 0;
                    float priceBeforeDiscount = 0;
                    float priceAfterDiscount = 0;
                    if (orderItem.CalculateAlbumPrice(ShoppingEngine.PricesFile, (int)quantity,
                        ref albumPrice, ref instructionalCode, ref priceBeforePhotoGrapher, ref priceBeforeDiscount, ref priceAfterDiscount))
                    {
                        albumsPrice += albumPrice;
                        bOk = true;
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Returns false, leaving shipmentPrice untouched, when there is no shipment, no selection,
        /// or a total of zero albums. For example, quantities 2, 5 and 0 total 7, and the shipment
        /// is priced for 7 albums.
        /// </summary>
        private bool CalculateShipmentPrice(Dictionary<OrderItem, uint> selectedItems, TelbeLia.Shipment.Shipment shipment, ref float shipmentPrice)
        {
            bool bOk = false;
            if (null != shipment)
            {
                if (null != selectedItems)
                {
                    if (selectedItems.Count > 0)
                    {
                        uint totalAlbumsCount = 0;
                        foreach (uint count in selectedItems.Values)
                        {
                            totalAlbumsCount += count;
                        }

                        if (totalAlbumsCount != 0)
                        {
                            bOk = true;
                            // The unchecked cast keeps only the low 16 bits, so a total of 65536
                            // would be priced as 0 albums.
                            shipmentPrice = shipment.CalculateShipmentPrice((ushort)totalAlbumsCount);
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Refreshes both price rows and returns the computed amounts through the ref parameters.
        /// Each row is hidden when its calculation fails, and the shipment row is always hidden for
        /// self delivery. The total album count is used only in the tag texts.
        /// </summary>
        private void DisplayPrices(Dictionary<OrderItem, uint> selectedItems, TelbeLia.Shipment.Shipment shipment, ref float albumsPrice, ref float shipmentPrice)
        {
            uint totalAlbumsCount = 0;
            {
                Dictionary<OrderItem, uint>.Enumerator it = selectedItems.GetEnumerator();
                while (it.MoveNext())
                {
                    uint count = it.Current.Value;
                    totalAlbumsCount += count;
                }
            }
            // fill read-only controls
            bool bDisplay = false;
            string albumsPriceString = String.Empty;
            string albumsPriceTagString = String.Empty;

            if (bDisplay = CalculateAlbumsPrice(selectedItems, ref albumsPrice))
            {
                albumsPriceString = ShoppingEngine.PriceToString(albumsPrice);
                // For a total of 7 albums the tag reads the localized prefix, then 7, then the
                // localized suffix, separated by spaces.
                albumsPriceTagString = String.Format("{0} {1} {2}",
                        TelbeLia.Utilities.ApplicationTexts.Global.Text(63024), totalAlbumsCount, TelbeLia.Utilities.ApplicationTexts.Global.Text(63025));
            }
            
            lblOrderItemsPrice.Text = albumsPriceString;
            lblOrderItemsPriceTag.Text = albumsPriceTagString;
            lblOrderItemsPrice.Visible = lblOrderItemsPriceTag.Visible = bDisplay;

            if (this.m_deliveryType == DeliveryType.SelfDelivery)
            {
                lblShipmentPriceTag.Visible = lblShipmentPrice.Visible = bDisplay = false;
            }
            else
            {
                string shipmentPriceString = String.Empty;
                string shipmentPriceTagString = String.Empty;

                if (bDisplay = CalculateShipmentPrice(selectedItems, shipment, ref shipmentPrice))
                {
                    shipmentPriceString = ShoppingEngine.PriceToString(shipmentPrice);
                    shipmentPriceTagString = String.Format("{0} {1} {2}", TelbeLia.Utilities.ApplicationTexts.Global.Text(63026), totalAlbumsCount, TelbeLia.Utilities.ApplicationTexts.Global.Text(63027));
                }

                lblShipmentPrice.Text = shipmentPriceString;
                lblShipmentPriceTag.Text = shipmentPriceTagString;
                lblShipmentPriceTag.Visible = lblShipmentPrice.Visible = bDisplay;

            }
        }
        /// <summary>
        /// For callers that only need the labels refreshed; the computed amounts are discarded.
        /// </summary>
        private void DisplayPrices(Dictionary<OrderItem, uint> selectedItems, TelbeLia.Shipment.Shipment shipment)
        {
            float albumsPrice = 0;
            float shipmentPrice = 0;
            DisplayPrices(selectedItems, shipment, ref albumsPrice, ref shipmentPrice);
        }
        /// <summary>
        /// Vetoes selecting an item whose product the current shipment does not carry, and shows an
        /// error naming both. With no shipment chosen yet, any item may be selected. Any sender
        /// other than an OrderItemSelectCtrl throws.
        /// </summary>
        private void orderItemCtrl_OrderItemSelecting(object sender, CancelEventArgs e)
        {
            if (sender is OrderItemSelectCtrl)
            {
                bool bCancel = false;

                OrderItemSelectCtrl orderItemCtrl = sender as OrderItemSelectCtrl;
                OrderItem orderItem = orderItemCtrl.OrderItem;
                if (null != this.Shipment)
                {
                    if (!HasOrderItem(this.Shipment, orderItem))
                    {
                        bCancel = true;
                    }
                }
                
                if (bCancel)
                {
                    string caption = Shipment.Name;
                    string msg = TelbeLia.Utilities.ApplicationTexts.Global.Text(63118) + " \""  /*album*/ + Shipment.Name + "\"" + Environment.NewLine +
                        TelbeLia.Utilities.ApplicationTexts.Global.Text(63028) + " \"" + orderItem.AlbumOrderData.OrderData.Description + "\"" + Environment.NewLine;
                    msg += TelbeLia.Utilities.ApplicationTexts.Global.Text(63029);
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                
                e.Cancel = bCancel;
            }
            else
            {
                throw new ArgumentException(sender.GetType().ToString());
            }
        }
        /// <summary>
        /// Adds or updates the item in the selection map on select and removes it on deselect.
        /// Prices are refreshed before OrderItemAdd or OrderItemRemove is raised, so handlers
        /// already see the new labels.
        /// </summary>
        private void orderItemCtrl_OrderItemSelected(object sender, EventArgs e)
        {
            if (sender is OrderItemSelectCtrl)
            {
                OrderItemSelectCtrl orderItemCtrl = sender as OrderItemSelectCtrl;
                OrderItem orderItem = orderItemCtrl.OrderItem;
                uint orderItemQuantity = orderItemCtrl.QuantityValue;
                bool bSelected = orderItemCtrl.Selected;
                if (bSelected)
                {
                    if (m_selectedItems.ContainsKey(orderItem))
                    {
                        m_selectedItems[orderItem] = orderItemQuantity;
                    }
                    else
                    {
                        m_selectedItems.Add(orderItem, orderItemQuantity);
                    }
                }
                else
                {
                    if (m_selectedItems.ContainsKey(orderItem))
                    {
                        m_selectedItems.Remove(orderItem);
                    }
                }

                DisplayPrices(m_selectedItems, this.Shipment);

                if (RaiseEvents)
                {
                    if (bSelected)
                    {
                        if (null != OrderItemAdd)
                        {
                            OrderItemAddEventArgs addEventArgs = new OrderItemAddEventArgs();
                            addEventArgs.OrderItem = orderItem;
                            addEventArgs.Quantity = orderItemQuantity;
                            this.OrderItemAdd(this, addEventArgs);
                        }
                    }
                    else
                    {
                        if (null != OrderItemRemove)
                        {
                            OrderItemRemoveEventArgs removeEventArgs = new OrderItemRemoveEventArgs();
                            removeEventArgs.OrderItem = orderItem;
                            removeEventArgs.Quantity = orderItemQuantity;
                            this.OrderItemRemove(this, removeEventArgs);
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException(sender.GetType().ToString());
            }
        }
        /// <summary>
        /// Forwarded even when RaiseEvents is false, since the outer handler's Cancel decides
        /// whether the child may change; with no subscriber the change is allowed.
        /// </summary>
        private void orderItemCtrl_OrderItemChanging(object sender, CancelEventArgs e)
        {
            if (sender is OrderItemSelectCtrl)
            {
                OrderItemSelectCtrl orderItemCtrl = sender as OrderItemSelectCtrl;
                OrderItem orderItem = orderItemCtrl.OrderItem;
                uint orderItemQuantity = orderItemCtrl.QuantityValue;

                if (null != OrderItemChanging)
                {
                    OrderItemChangingEventArgs argument = new OrderItemChangingEventArgs();
                    argument.OrderItem = orderItem;
                    argument.Quantity = orderItemQuantity;
                    this.OrderItemChanging(this, argument);
                    e.Cancel = argument.Cancel;
                }
            }
            else
            {
                throw new ArgumentException(sender.GetType().ToString());
            }
        }
        /// <summary>
        /// Leaves the selection map untouched and only refreshes prices before notifying.
        /// </summary>
        private void orderItemCtrl_OrderItemChanged(object sender, EventArgs e)
        {
            if (sender is OrderItemSelectCtrl)
            {
                OrderItemSelectCtrl orderItemCtrl = sender as OrderItemSelectCtrl;
                OrderItem orderItem = orderItemCtrl.OrderItem;
                uint orderItemQuantity = orderItemCtrl.QuantityValue;

                DisplayPrices(m_selectedItems, this.Shipment);

                if (RaiseEvents)
                {
                    if (null != OrderItemChanged)
                    {
                        OrderItemChangedEventArgs argument = new OrderItemChangedEventArgs();
                        argument.OrderItem = orderItem;
                        argument.Quantity = orderItemQuantity;
                        this.OrderItemChanged(this, argument);
                    }
                }
            }
            else
            {
                throw new ArgumentException(sender.GetType().ToString());
            }
        }
        /// <summary>
        /// Writes the new quantity into the map whether or not the item was selected, so a quantity
        /// edit on an unticked item also makes it part of the selection and its price.
        /// </summary>
        private void orderItemCtrl_QuantityValueChanged(object sender, EventArgs e)
        {
            if (sender is OrderItemSelectCtrl)
            {
                OrderItemSelectCtrl orderItemCtrl = sender as OrderItemSelectCtrl;
                OrderItem orderItem = orderItemCtrl.OrderItem;
                uint orderItemQuantity = orderItemCtrl.QuantityValue;
                if (m_selectedItems.ContainsKey(orderItem))
                {
                    m_selectedItems[orderItem] = orderItemQuantity;
                }
                else
                {
                    m_selectedItems.Add(orderItem, orderItemQuantity);
                }

                DisplayPrices(m_selectedItems, this.Shipment);

                if (RaiseEvents)
                {
                    if (null != OrderItemQuantityChanged)
                    {
                        OrderItemQuantityChangedEventArgs argument = new OrderItemQuantityChangedEventArgs();
                        argument.OrderItem = orderItem;
                        argument.Quantity = orderItemQuantity;
                        this.OrderItemQuantityChanged(this, argument);
                    }
                }
            }
            else
            {
                throw new ArgumentException(sender.GetType().ToString());
            }
        }

        /// <summary>
        /// Builds the controls, then lays them out; the returned array becomes m_ctrls in the Items
        /// setter.
        /// </summary>
        private OrderItemSelectCtrl[] SetItems(OrderItem[] itmes, TableLayoutPanel tableLayoutPanel, Dictionary<OrderItem, uint> selectedItems)
        {
            return SetCtrlsToView(CreateCtrls(itmes, selectedItems), tableLayoutPanel);
        }
        /// <summary>
        /// Lays the controls out row by row in two columns. With 5 controls, maxRow is Floor(5 / 2)
        /// = 2, so rows 0 to 2 are visited and index 5 stops the last row after one control. With 4
        /// controls the third row is visited but stays empty. Any exception is shown in a message
        /// box, and the array is returned either way.
        /// </summary>
        private OrderItemSelectCtrl[] SetCtrlsToView(OrderItemSelectCtrl[] ctrls, TableLayoutPanel tableLayoutPanel)
        {
            try
            {
                tableLayoutPanel.SuspendLayout();

                tableLayoutPanel.Controls.Clear();
                tableLayoutPanel.RowStyles.Clear();
                tableLayoutPanel.ColumnStyles.Clear();
                tableLayoutPanel.AutoSize = true;
                tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                int columns = 2;
                tableLayoutPanel.ColumnCount = columns;
                for (int row = 0, maxRow = (int)Math.Floor((double)ctrls.Length/columns); row <= maxRow; ++row)
                {
                    for (int column = 0; column < columns; ++column)
                    {
                        int index = row * columns + column;
                        if (index < ctrls.Length)
                        {
                            OrderItemSelectCtrl ctrl = ctrls[index];
                            ctrl.BorderStyle = BorderStyle.FixedSingle;
                            ctrl.Dock = DockStyle.Fill;

                            tableLayoutPanel.Controls.Add(ctrl, column, row);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                tableLayoutPanel.ResumeLayout(true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Exception", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 
                    MessageBoxOptions.ServiceNotification);
            }
            finally
            {
            }

            return ctrls;
        }

        /// <summary>
        /// Reports the first checked radio in this order and throws if none is checked.
        /// </summary>
        private DeliveryType GetDeliveryFromCtrl()
        {
            DeliveryType deliveryType = DeliveryType.SendToCustomer;
            if (radSendToCustomer.Checked)
            {
                deliveryType = DeliveryType.SendToCustomer;
            }
            else if (radSendToAddress.Checked)
            {
                deliveryType = DeliveryType.SendToAddress;
            }
            else if (radSelfDelivery.Checked)
            {
                deliveryType = DeliveryType.SelfDelivery;
            }
            else
            {
                throw new NotImplementedException("Delivery");
            }

            return deliveryType;
        }

        #endregion

        #region Data Members

        private bool m_raiseEvents = true; // designer raise events from controls on load..
        /// <summary>
        /// Null until Items is first assigned.
        /// </summary>
        private OrderItemSelectCtrl[] m_ctrls = null;
        /// <summary>
        /// Shared selection of item to quantity; never null. The child control handlers mutate it,
        /// and the SelectedItems setter replaces it.
        /// </summary>
        private Dictionary<OrderItem, uint> m_selectedItems = new Dictionary<OrderItem, uint>();
        /// <summary>
        /// The data object most recently loaded into the editor by a radio check.
        /// </summary>
        private TelbeLia.Objects.CustomerData m_customerData = null;

        /// <summary>
        /// Replaced by SendToAddress in the constructor.
        /// </summary>
        private DeliveryType m_deliveryType = DeliveryType.SendToCustomer;
        /// <summary>
        /// Keyed by the radio button objects themselves, which are also the senders seen by
        /// deliveryRadioButtons_CheckedChanged.
        /// </summary>
        protected Dictionary<object, TelbeLia.Objects.CustomerData> m_deliveryCusromers = new Dictionary<object, TelbeLia.Objects.CustomerData>();
        #endregion

        #region Overrided Events Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnLoadInit();
        }
        /// <summary>
        /// Applies bold fonts, places the self-delivery picker over the shipment picker, shows or
        /// hides self delivery according to AllowSelfDelivery, and refreshes prices. Each call
        /// creates new Font objects for the title labels.
        /// </summary>
        protected void OnLoadInit()
        {
            bool bBoldTitles = true;
            Control[] titleCtrls = new Control[] { 
                this.lblOrderItemsTag, this.lblDeliveryTag, this.lblDeliveryMethodTag, 
                this.lblOrderItemsPriceTag, this.lblShipmentPriceTag, this.lblOrderItemsPrice, this.lblShipmentPrice 
            };
            if (bBoldTitles)
            {
                if (null != titleCtrls)
                {
                    foreach (Control ctrl in titleCtrls)
                    {
                        ctrl.Font = new Font(this.Font, FontStyle.Bold);
                    }
                }
            }

            this.selectSelfDeliveryCtrl.Location = this.selectShipmentMethodCtrl.Location;
            // If self delivery is not allowed but was checked, checking SendToCustomer fires
            // CheckedChanged, which moves the mode and redraws the delivery controls.
            if (!AllowSelfDelivery)
            {
                if (radSelfDelivery.Checked)
                {
                    radSendToCustomer.Checked = true;
                }
                radSelfDelivery.Visible = false;
                this.selectSelfDeliveryCtrl.Visible = false;
            }
            else
            {
                radSelfDelivery.Visible = true;
                this.DisplayDeliveryCtrl(m_deliveryType);
            }

            DisplayPrices(m_selectedItems, this.Shipment);
        }
        /// <summary>
        /// Mirroring happens only when right-to-left turns on; turning it off does nothing here.
        /// The order items table lives inside pnlOrderItems rather than directly in this control,
        /// so it is passed to FlipFlapControl separately.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                ShoppingUtils.FlipFlapControl(this.tlpOrderItems);

                foreach (Control ctrl in this.Controls)
                {
                    ShoppingUtils.FlipFlapControl(ctrl);
                }
            }
        }

        #endregion

        #region Non Overrided Events Methods

        /// <summary>
        /// Derives a product key from the item's album type and looks it up in the shipment's
        /// product list.
        /// </summary>
        private bool HasOrderItem(TelbeLia.Shipment.Shipment shipment, OrderItem orderItem)
        {
            bool bFound = false;
            TelbeLia.Objects.AlbumTypeData albumData = orderItem.AlbumTypeData;

            string key = TelbeLia.Utilities.Utilities.GetProcuctKey(albumData);
            bFound = TelbeLia.Utilities.Utilities.HasProcuctKey(shipment.Products, key);

            return bFound;
        }
        /// <summary>
        /// Walks m_selectedItems itself and returns the selected items whose product the shipment
        /// lacks, in the map's enumeration order.
        /// </summary>
        private OrderItem[] GetItemsBlackList(TelbeLia.Shipment.Shipment shipment, OrderItem[] items)
        {
            List<OrderItem> blacklist = new List<OrderItem>();
            foreach (OrderItem orderItem in m_selectedItems.Keys)
            {
                if (!HasOrderItem(shipment, orderItem))
                {
                    blacklist.Add(orderItem);
                }
            }

            return blacklist.ToArray();
        }
        /// <summary>
        /// Returning false vetoes the shipment choice. An empty selection always allows it.
        /// Otherwise every selected item must be carried by the shipment, and the error lists each
        /// missing item's description and number. On Mac the message is stored through
        /// CrossPlatform.Tracer instead of being shown in a box.
        /// </summary>
        private bool selectShipmentCtrl_ShipmentSelecting(object sender, TelbeLia.Shipment.ShipmentGroup group, TelbeLia.Shipment.Shipment shipment)
        {
            bool bOk = true;

            OrderItem[] blacklist = null;
            if (m_selectedItems.Count > 0)
            {
                blacklist = GetItemsBlackList(shipment, m_selectedItems.Keys.ToArray());
                bOk = (blacklist.Length == 0);
            }

            if (!bOk)
            {
                string caption = shipment.Name;
                string msg = TelbeLia.Utilities.ApplicationTexts.Global.Text(63118) + " \""  /*album*/ + shipment.Name + "\"" + Environment.NewLine +
                    TelbeLia.Utilities.ApplicationTexts.Global.Text(63120) + Environment.NewLine;
                foreach (OrderItem orderItem in blacklist)
                {
                    msg += orderItem.AlbumOrderData.OrderData.Description + " (" + orderItem.AlbumOrderData.OrderData.Number + ")" + Environment.NewLine;
                }
                msg += TelbeLia.Utilities.ApplicationTexts.Global.Text(63036);

                if (CrossPlatform.OsUtils.IsMac)
                {
                    CrossPlatform.Tracer.SetLastError(msg);
                }
                else
                {
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return bOk;
        }

        private void selectShipmentCtrl_ShipmentSelected(object sender, TelbeLia.Shipment.ShipmentGroup group, TelbeLia.Shipment.Shipment shipment)
        {
            // Prices against the picker's current Shipment property rather than the shipment
            // argument.
            DisplayPrices(m_selectedItems, Shipment);
        }

        /// <summary>
        /// Matches by reference, not equality. Items must have been assigned first, because the
        /// loop walks m_ctrls.
        /// </summary>
        public void RefreshOrderItem(OrderItem orderItem)
        {
            foreach (OrderItemSelectCtrl orderItemCtrl in this.m_ctrls)
            {
                if (Object.ReferenceEquals(orderItemCtrl.OrderItem, orderItem))
                {
                    orderItemCtrl.RefreshOrderItem();
                }
            }
        }

        /// <summary>
        /// Fires for both the radio being unchecked and the one being checked. Unchecking saves the
        /// editor's content into that mode's data, and checking loads the new mode's data. For
        /// example, an address typed under Send to address is kept when switching to Send to me and
        /// reappears when switching back.
        /// </summary>
        private void deliveryRadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                bool isChecked = (sender as RadioButton).Checked;
                TelbeLia.Objects.CustomerData customerData = m_deliveryCusromers[sender];
                customerEditCtrl.ResetValidating();
                if (isChecked)
                {
                    ShoppingUtils.SetCustromerData(customerEditCtrl, customerData);
                    m_customerData = customerData;
                }
                else
                {
                    ShoppingUtils.GetCustromerData(customerEditCtrl, customerData);
                }

                m_deliveryType = GetDeliveryFromCtrl();
                DisplayDeliveryCtrl(m_deliveryType);
                DisplayPrices(m_selectedItems, Shipment);
            }
        }

        /// <summary>
        /// In self delivery the picker and its caption appear only once SelfDeliveryItems is set,
        /// and the address fields are hidden. Both send modes show the same controls.
        /// </summary>
        private void DisplayDeliveryCtrl(DeliveryType deliveryType)
        {
            switch (deliveryType)
            {
                case DeliveryType.SelfDelivery:
                    lblDeliveryMethodTag.Visible = (null != SelfDeliveryItems);
                    selectSelfDeliveryCtrl.Visible = (null != SelfDeliveryItems);
                    selectShipmentMethodCtrl.Visible = false;
                    lblDeliveryMethodTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63149);
                    lblDeliveryTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63154);
                    customerEditCtrl.HideAddressControls = true;
                    break;
                case DeliveryType.SendToAddress:
                case DeliveryType.SendToCustomer:
                    lblDeliveryMethodTag.Visible = true;
                    selectSelfDeliveryCtrl.Visible = false;
                    selectShipmentMethodCtrl.Visible = true;
                    lblDeliveryMethodTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63032);
                    lblDeliveryTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63031);
                    customerEditCtrl.HideAddressControls = false;
                    break;
            }

        }

        /// <summary>
        /// Checks in order and stops at the first failure: at least one selected item, a valid
        /// customer editor, then a delivery choice. errorMessage is written only when a check
        /// fails. Self delivery without any SelfDeliveryItems passes without a row, while both send
        /// modes require a shipment.
        /// </summary>
        public bool ValidateControl(ref string errorMessage)
        {
            bool bok = true;

            if (bok)
            {
                if (m_selectedItems.Count == 0)
                {
                    bok = false;
                    errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(63037);
                }
            }

            if (bok)
            {
                if (!customerEditCtrl.ValidateControl())
                {
                    bok = false;
                    errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(63038);
                }
            }

            if (bok)
            {
                switch (m_deliveryType)
                {
                    case DeliveryType.SelfDelivery:
                        if (null != this.SelfDeliveryItems)
                        {
                            if (null == this.Row)
                            {
                                bok = false;
                                errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(63150);
                            }
                        }
                        break;
                    case DeliveryType.SendToAddress:
                    case DeliveryType.SendToCustomer:
                        if (null == this.Shipment)
                        {
                            bok = false;
                            errorMessage = TelbeLia.Utilities.ApplicationTexts.Global.Text(63121);
                        }
                        break;
                }

            }

            return bok;
        }
        #endregion

        #region Component Designer generated code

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
            // base.Dispose also disposes the child controls, including the order item controls
            // still hosted in the table.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlOrderItems = new System.Windows.Forms.Panel();
            this.tlpOrderItems = new System.Windows.Forms.TableLayoutPanel();
            this.lblDeliveryMethodTag = new System.Windows.Forms.Label();
            this.lblOrderItemsTag = new System.Windows.Forms.Label();
            this.lblDeliveryTag = new System.Windows.Forms.Label();
            this.radSendToCustomer = new System.Windows.Forms.RadioButton();
            this.radSelfDelivery = new System.Windows.Forms.RadioButton();
            this.radSendToAddress = new System.Windows.Forms.RadioButton();
            this.lblOrderItemsPriceTag = new System.Windows.Forms.Label();
            this.lblShipmentPriceTag = new System.Windows.Forms.Label();
            this.lblOrderItemsPrice = new System.Windows.Forms.Label();
            this.lblShipmentPrice = new System.Windows.Forms.Label();
            this.customerEditCtrl = new AlbumMaker.CustomerEditCtrl();
            this.selectShipmentMethodCtrl = new AlbumMaker.SelectShipmentMethodCtrl();
            this.selectSelfDeliveryCtrl = new AlbumMaker.SelectSelfDeliveryCtrl();
            this.pnlOrderItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOrderItems
            // 
            this.pnlOrderItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOrderItems.AutoScroll = true;
            this.pnlOrderItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOrderItems.Controls.Add(this.tlpOrderItems);
            this.pnlOrderItems.Location = new System.Drawing.Point(0, 20);
            this.pnlOrderItems.Name = "pnlOrderItems";
            this.pnlOrderItems.Padding = new System.Windows.Forms.Padding(8);
            this.pnlOrderItems.Size = new System.Drawing.Size(1190, 336);
            this.pnlOrderItems.TabIndex = 19;
            // 
            // tlpOrderItems
            // 
            this.tlpOrderItems.ColumnCount = 1;
            this.tlpOrderItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpOrderItems.Location = new System.Drawing.Point(0, 0);
            this.tlpOrderItems.Name = "tlpOrderItems";
            this.tlpOrderItems.RowCount = 1;
            this.tlpOrderItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpOrderItems.Size = new System.Drawing.Size(200, 100);
            this.tlpOrderItems.TabIndex = 0;
            // 
            // lblDeliveryMethodTag
            // 
            this.lblDeliveryMethodTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDeliveryMethodTag.Location = new System.Drawing.Point(0, 540);
            this.lblDeliveryMethodTag.Name = "lblDeliveryMethodTag";
            this.lblDeliveryMethodTag.Size = new System.Drawing.Size(1190, 20);
            this.lblDeliveryMethodTag.TabIndex = 21;
            this.lblDeliveryMethodTag.Text = "Shipment method";
            this.lblDeliveryMethodTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOrderItemsTag
            // 
            this.lblOrderItemsTag.Location = new System.Drawing.Point(0, 0);
            this.lblOrderItemsTag.Name = "lblOrderItemsTag";
            this.lblOrderItemsTag.Size = new System.Drawing.Size(1190, 20);
            this.lblOrderItemsTag.TabIndex = 22;
            this.lblOrderItemsTag.Text = "Albums";
            this.lblOrderItemsTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDeliveryTag
            // 
            this.lblDeliveryTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDeliveryTag.Location = new System.Drawing.Point(0, 376);
            this.lblDeliveryTag.Name = "lblDeliveryTag";
            this.lblDeliveryTag.Size = new System.Drawing.Size(1190, 20);
            this.lblDeliveryTag.TabIndex = 25;
            this.lblDeliveryTag.Text = "Shipment address";
            this.lblDeliveryTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radSendToCustomer
            // 
            this.radSendToCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radSendToCustomer.Location = new System.Drawing.Point(0, 356);
            this.radSendToCustomer.Name = "radSendToCustomer";
            this.radSendToCustomer.Size = new System.Drawing.Size(143, 20);
            this.radSendToCustomer.TabIndex = 28;
            this.radSendToCustomer.TabStop = true;
            this.radSendToCustomer.Text = "Send to me";
            this.radSendToCustomer.UseVisualStyleBackColor = true;
            this.radSendToCustomer.CheckedChanged += new System.EventHandler(this.deliveryRadioButtons_CheckedChanged);
            // 
            // radSelfDelivery
            // 
            this.radSelfDelivery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radSelfDelivery.Location = new System.Drawing.Point(286, 356);
            this.radSelfDelivery.Name = "radSelfDelivery";
            this.radSelfDelivery.Size = new System.Drawing.Size(143, 20);
            this.radSelfDelivery.TabIndex = 29;
            this.radSelfDelivery.TabStop = true;
            this.radSelfDelivery.Text = "Self delivery";
            this.radSelfDelivery.UseVisualStyleBackColor = true;
            this.radSelfDelivery.CheckedChanged += new System.EventHandler(this.deliveryRadioButtons_CheckedChanged);
            // 
            // radSendToAddress
            // 
            this.radSendToAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radSendToAddress.Location = new System.Drawing.Point(143, 356);
            this.radSendToAddress.Name = "radSendToAddress";
            this.radSendToAddress.Size = new System.Drawing.Size(143, 20);
            this.radSendToAddress.TabIndex = 30;
            this.radSendToAddress.TabStop = true;
            this.radSendToAddress.Text = "Send to address";
            this.radSendToAddress.UseVisualStyleBackColor = true;
            this.radSendToAddress.CheckedChanged += new System.EventHandler(this.deliveryRadioButtons_CheckedChanged);
            // 
            // lblOrderItemsPriceTag
            // 
            this.lblOrderItemsPriceTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOrderItemsPriceTag.Location = new System.Drawing.Point(880, 562);
            this.lblOrderItemsPriceTag.Name = "lblOrderItemsPriceTag";
            this.lblOrderItemsPriceTag.Size = new System.Drawing.Size(184, 20);
            this.lblOrderItemsPriceTag.TabIndex = 31;
            this.lblOrderItemsPriceTag.Text = "Albums price";
            this.lblOrderItemsPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblShipmentPriceTag
            // 
            this.lblShipmentPriceTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShipmentPriceTag.Location = new System.Drawing.Point(880, 582);
            this.lblShipmentPriceTag.Name = "lblShipmentPriceTag";
            this.lblShipmentPriceTag.Size = new System.Drawing.Size(184, 20);
            this.lblShipmentPriceTag.TabIndex = 32;
            this.lblShipmentPriceTag.Text = "Shipment price";
            this.lblShipmentPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOrderItemsPrice
            // 
            this.lblOrderItemsPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOrderItemsPrice.Location = new System.Drawing.Point(1064, 562);
            this.lblOrderItemsPrice.Name = "lblOrderItemsPrice";
            this.lblOrderItemsPrice.Size = new System.Drawing.Size(100, 20);
            this.lblOrderItemsPrice.TabIndex = 27;
            this.lblOrderItemsPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblShipmentPrice
            // 
            this.lblShipmentPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShipmentPrice.Location = new System.Drawing.Point(1064, 582);
            this.lblShipmentPrice.Name = "lblShipmentPrice";
            this.lblShipmentPrice.Size = new System.Drawing.Size(100, 20);
            this.lblShipmentPrice.TabIndex = 24;
            this.lblShipmentPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // customerEditCtrl
            // 
            this.customerEditCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.customerEditCtrl.City = "";
            this.customerEditCtrl.Countries = null;
            this.customerEditCtrl.CountreisStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.customerEditCtrl.Country = "";
            this.customerEditCtrl.Email = "";
            this.customerEditCtrl.FirstName = "";
            this.customerEditCtrl.HideAddressControls = false;
            this.customerEditCtrl.LastName = "";
            this.customerEditCtrl.Location = new System.Drawing.Point(0, 396);
            this.customerEditCtrl.MiddleName = "";
            this.customerEditCtrl.Name = "customerEditCtrl";
            this.customerEditCtrl.Neighborhood = "";
            this.customerEditCtrl.Phone1 = "";
            this.customerEditCtrl.Phone2 = "";
            this.customerEditCtrl.Size = new System.Drawing.Size(850, 144);
            this.customerEditCtrl.State = "";
            this.customerEditCtrl.Street = "";
            this.customerEditCtrl.TabIndex = 26;
            this.customerEditCtrl.ValidCountry = true;
            this.customerEditCtrl.ValidEmail = true;
            this.customerEditCtrl.ValidPhone2 = true;
            this.customerEditCtrl.ValidState = true;
            this.customerEditCtrl.ValidZip = true;
            this.customerEditCtrl.Zip = "";
            // 
            // selectShipmentMethodCtrl
            // 
            this.selectShipmentMethodCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.selectShipmentMethodCtrl.Location = new System.Drawing.Point(0, 560);
            this.selectShipmentMethodCtrl.Name = "selectShipmentMethodCtrl";
            this.selectShipmentMethodCtrl.Shipment = null;
            this.selectShipmentMethodCtrl.ShipmentGroup = null;
            this.selectShipmentMethodCtrl.Shipments = null;
            this.selectShipmentMethodCtrl.Size = new System.Drawing.Size(488, 24);
            this.selectShipmentMethodCtrl.TabIndex = 23;
            this.selectShipmentMethodCtrl.ShipmentSelected += new AlbumMaker.ShipmentSelectedHandler(this.selectShipmentCtrl_ShipmentSelected);
            this.selectShipmentMethodCtrl.ShipmentSelecting += new AlbumMaker.ShipmentSelectingHandler(this.selectShipmentCtrl_ShipmentSelecting);
            // 
            // selectSelfDeliveryCtrl
            // 
            this.selectSelfDeliveryCtrl.Location = new System.Drawing.Point(360, 584);
            this.selectSelfDeliveryCtrl.Name = "selectSelfDeliveryCtrl";
            this.selectSelfDeliveryCtrl.SelectedRow = null;
            this.selectSelfDeliveryCtrl.SelectedTable = null;
            this.selectSelfDeliveryCtrl.SelfDeliveryItems = null;
            this.selectSelfDeliveryCtrl.Size = new System.Drawing.Size(488, 24);
            this.selectSelfDeliveryCtrl.TabIndex = 33;
            // 
            // DeliveryItemCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.selectSelfDeliveryCtrl);
            this.Controls.Add(this.lblShipmentPriceTag);
            this.Controls.Add(this.lblOrderItemsPriceTag);
            this.Controls.Add(this.radSendToAddress);
            this.Controls.Add(this.radSelfDelivery);
            this.Controls.Add(this.radSendToCustomer);
            this.Controls.Add(this.lblOrderItemsPrice);
            this.Controls.Add(this.customerEditCtrl);
            this.Controls.Add(this.lblDeliveryTag);
            this.Controls.Add(this.lblShipmentPrice);
            this.Controls.Add(this.selectShipmentMethodCtrl);
            this.Controls.Add(this.lblOrderItemsTag);
            this.Controls.Add(this.pnlOrderItems);
            this.Controls.Add(this.lblDeliveryMethodTag);
            this.Name = "DeliveryItemCtrl";
            this.Size = new System.Drawing.Size(1190, 608);
            this.pnlOrderItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Designer-created children, public so that callers can reach the inner controls directly.
        /// </summary>
        public System.Windows.Forms.Panel pnlOrderItems;
        public System.Windows.Forms.Label lblDeliveryMethodTag;
        public System.Windows.Forms.Label lblOrderItemsTag;
        public SelectShipmentMethodCtrl selectShipmentMethodCtrl;
        public System.Windows.Forms.TableLayoutPanel tlpOrderItems;
        public System.Windows.Forms.Label lblDeliveryTag;
        public CustomerEditCtrl customerEditCtrl;
        public System.Windows.Forms.RadioButton radSendToCustomer;
        public System.Windows.Forms.RadioButton radSelfDelivery;
        public System.Windows.Forms.RadioButton radSendToAddress;
        public System.Windows.Forms.Label lblOrderItemsPriceTag;
        public System.Windows.Forms.Label lblShipmentPriceTag;
        public System.Windows.Forms.Label lblOrderItemsPrice;
        public System.Windows.Forms.Label lblShipmentPrice;

        #endregion

        public SelectSelfDeliveryCtrl selectSelfDeliveryCtrl;


    }
}
