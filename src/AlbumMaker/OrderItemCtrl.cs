/*
 * Shows one order item as a panel of caption and value labels, an album thumbnail, price lines and
 * a quantity spinner. Assigning the OrderItem property stores the item and fills the labels
 * through SetOrderItem, which asks the item to calculate its price from the shared price file and
 * the spinner's value. When the spinner changes later, the prices for the stored item are
 * recalculated and QuantityValueChanged is raised. At runtime, the first time the control gets a
 * parent, nested table layouts built from an overridable row list replace the absolute positions
 * set in InitializeComponent. Caption texts are swapped for application texts only at runtime, so
 * design mode keeps its default texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.Objects;
using System.Drawing;

namespace AlbumMaker
{
    public partial class OrderItemCtrl : UserControl
    {
        #region Private Data

        /// <summary>
        /// The item being shown. Only the OrderItem property sets it, and the quantity handler does
        /// nothing while it is null.
        /// </summary>
        protected OrderItem m_item = null;
        /// <summary>
        /// Table built on first parenting at runtime. A non-null value means the runtime layout
        /// already replaced the absolute arrangement.
        /// </summary>
        protected TableLayoutPanel m_runtimeLayout = null;
        #endregion

        #region Constructor adn Initializer

        /// <summary>
        /// Raised after a spinner change has refreshed the prices, and only when an item is stored
        /// and RaiseEvents is true.
        /// </summary>
        public event EventHandler QuantityValueChanged;

        /// <summary>
        /// Setting stores the item before the labels are filled, so later spinner changes can
        /// recalculate its prices. Calling SetOrderItem directly fills the labels but does not
        /// store the item.
        /// </summary>
        public OrderItem OrderItem
        {
            get { return this.m_item; }
            set { SetOrderItem(this.m_item = value); }
        }


        /// <summary>
        /// Caption labels take their texts from the application text table only at runtime. Events
        /// are enabled as the last step, after all other initialization.
        /// </summary>
        public OrderItemCtrl()
            : base()
        {
            InitializeComponent();
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                this.lblAlbumTypeTag.Text = ApplicationTexts.Global.Text(63040);
                this.lblAlbumNameTag.Text = ApplicationTexts.Global.Text(63041);
                this.lblAlbumCreatedTag.Text = ApplicationTexts.Global.Text(63042);
                this.lblAlbumPagesTag.Text = ApplicationTexts.Global.Text(63043);
                this.lblAlbumCoverTag.Text = ApplicationTexts.Global.Text(63075);
                this.lblOrderIdTag.Text = ApplicationTexts.Global.Text(63044);
                this.lblSingleAlbumPriceTag.Text = ApplicationTexts.Global.Text(63045);
                this.lblAlbumsPriceTag.Text = ApplicationTexts.Global.Text(63046);
                this.lblQuantityTag.Text = ApplicationTexts.Global.Text(63047);
            }
            this.RaiseEvents = true;
        }


        #endregion

        #region Protected Properties
        /// <summary>
        /// Starts false and becomes true at the end of the constructor. Clearing it stops
        /// QuantityValueChanged from being raised, but prices are still recalculated on every
        /// spinner change.
        /// </summary>
        bool m_RaiseEvents = false;

        protected bool RaiseEvents
        {
            get { return this.m_RaiseEvents; }
            set { this.m_RaiseEvents = value; }
        }

        /// <summary>
        /// Shows or hides only the spinner. The quantity caption label is not changed by this
        /// setter.
        /// </summary>
        public bool QuantityAllowed
        {
            get
            {
                return this.nudQuantity.Visible;
            }
            set
            {
                this.nudQuantity.Visible = value;
            }
        }

        /// <summary>
        /// Changing the spinner's Enabled state fires EnabledChanged, and at runtime that handler
        /// greys the quantity caption to match.
        /// </summary>
        public bool QuantityEnabled
        {
            get
            {
                return this.nudQuantity.Enabled;
            }
            set
            {
                this.nudQuantity.Enabled = value;
            }
        }
        private void nudQuantity_VisibleChanged(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                this.lblQuantityTag.Enabled = this.nudQuantity.Enabled;
            }
        }

        private void nudQuantity_EnabledChanged(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                this.lblQuantityTag.Enabled = this.nudQuantity.Enabled;
            }
        }

        /// <summary>
        /// Runs on each spinner value change at runtime. With no stored item it neither
        /// recalculates nor raises the event. Prices are refreshed before the event, so listeners
        /// read updated labels.
        /// </summary>
        private void nudQuantity_ValueChanged(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                if (this.OrderItem != null)
                {
                    this.SetPriceCtrls(this.OrderItem);
                    if (RaiseEvents)
                    {
                        if (this.QuantityValueChanged != null)
                        {
                            this.QuantityValueChanged(this, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The getter drops any fractional part when it casts to uint. A value outside
        /// QuantityMinimum..QuantityMaximum makes NumericUpDown throw ArgumentOutOfRangeException.
        /// A different value fires the value-changed handler just like a user edit.
        /// </summary>
        public uint QuantityValue
        {
            get
            {
                return (uint)this.nudQuantity.Value;
            }
            set
            {
                this.nudQuantity.Value = (decimal)value;
            }
        }

        /// <summary>
        /// The minimum starts at 1 from InitializeComponent. If a new minimum is above the current
        /// value, NumericUpDown raises the value to it, which can trigger a recalculation.
        /// </summary>
        public uint QuantityMinimum
        {
            get
            {
                return (uint)this.nudQuantity.Minimum;
            }
            set
            {
                this.nudQuantity.Minimum = (decimal)value;
            }
        }

        /// <summary>
        /// InitializeComponent leaves the maximum at the NumericUpDown default of 100 unless it is
        /// set here.
        /// </summary>
        public uint QuantityMaximum
        {
            get
            {
                return (uint)this.nudQuantity.Maximum;
            }
            set
            {
                this.nudQuantity.Maximum = (decimal)value;
            }
        }

        public uint QuantityIncrement
        {
            get
            {
                return (uint)this.nudQuantity.Increment;
            }
            set
            {
                this.nudQuantity.Increment = (decimal)value;
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Determine whether or not the specified order item has external cover or printable cover
        /// </summary>
        /// <param name="albumOrderData">The album order data of a common order item</param>
        /// <returns>true if the specified order item requests an external cover</returns>
        /// <remarks>
        /// An external cover is indicated by the presence of a non-empty CoverMaterial and a non-empty CoverColor in AlbumOrderData of the specified order item.
        /// </remarks>
        protected bool HasExternalCover(AlbumOrderData albumOrderData)
        {
            bool fExternalCover = false;

            // Both fields must be non-empty. For example, material "Leather" with an empty color
            // gives false, so the cover is treated as printable. A null albumOrderData throws
            // here.
            if (!string.IsNullOrEmpty(albumOrderData.CoverMaterial) && !string.IsNullOrEmpty(albumOrderData.CoverColor))
            {
                fExternalCover = true;
            }
            return fExternalCover;
        }
        /// <summary>
        /// Determine whether or not the specified order item has external cover or printable cover
        /// </summary>
        /// <param name="item">A common order item </param>
        /// <returns>true if the specified order item requests an external cover</returns>
        /// <remarks>
        /// An external cover is indicated by the presence of a non-empty CoverMaterial and a non-empty CoverColor in AlbumOrderData of the specified order item.
        /// </remarks>
        protected bool HasExternalCover(OrderItem item)
        {
            // Delegates to the overload that takes the item's album order data. A null item
            // throws.
            return this.HasExternalCover(item.AlbumOrderData);
        }

        /// <summary>
        /// Convert cover information from a common album order into a text appropriate for display as a cover description
        /// </summary>
        /// <param name="albumOrderData">The album order data of a common order item</param>
        /// <returns>A cover description</returns>
        private string GetCoverText(AlbumOrderData albumOrderData)
        {
            string coverText = string.Empty;
            // For an external cover, material and color are joined with a space, so "Leather" and
            // "Black" give "Leather Black". Otherwise a printable-cover text is used, and the
            // usage mode picks its source.
            if (HasExternalCover(albumOrderData))
            {
                coverText = albumOrderData.CoverMaterial + " " + albumOrderData.CoverColor;
            }
            else
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                {
                    coverText = "Printable cover";
                }
                else
                {
                    coverText = TelbeLia.Utilities.ApplicationTexts.Global.Text(63048);
                }
            }
            return coverText;
        }
        /// <summary>
        /// Determine whether or not the album covers possibilities apply to the type of album represented by the specified order item
        /// </summary>
        /// <param name="item">A common order item </param>
        protected virtual bool DisplayCoverCtrls(OrderItem item)
        {
            bool fDisplayCoverCtrls = false;

            // Cover rows apply only when the album type lists at least one cover. A null list
            // counts as none.
            fDisplayCoverCtrls = item.AlbumTypeData.AlbumCovers != null ? item.AlbumTypeData.AlbumCovers.Count > 0 : false;
            return fDisplayCoverCtrls;
        }

        /// <summary>
        /// Enables or disables the controls related to the album covers
        /// </summary>
        /// <param name="visible">a boolean value: true to enable the controls</param>
        protected virtual bool SetCoverCtrlsVisible(bool visible)
        {
            // Label and caption always share one visibility. Returning the argument lets
            // SetOrderItem decide in one step whether to fill the cover text, so hidden cover
            // labels keep their earlier text.
            this.lblAlbumCover.Visible = lblAlbumCoverTag.Visible = visible;
            return visible;
        }

        protected virtual void SetCoverCtrls(OrderItem item)
        {
            this.lblAlbumCover.Text = this.GetCoverText(item.AlbumOrderData);
        }

        /// <summary>
        /// Calculates the price of the album and displays the result in relevant labels
        /// </summary>
        /// <param name="item">A common order item</param>
        /// <returns>None</returns>
        /// <remarks>
        ///References the price file, the album orer data, the quantity in the order item and the currency in the configurtion object
        /// </remarks>
        protected void SetPriceCtrls(OrderItem item)
        {
            // All five outputs start at zero and are filled through ref by CalculateAlbumPrice. It
            // uses the shared price file and the spinner's quantity, not a quantity stored on the
            // item.
            float orderPrice = 0;
            float albumPrice = 0;
            float albumPagesPrice = 0;
            float coverPagesPrice = 0;
            float finisingPrice = 0;
            item.CalculateAlbumPrice(ShoppingEngine.PricesFile, (int)this.QuantityValue, ref orderPrice, ref albumPrice, ref albumPagesPrice, ref coverPagesPrice, ref finisingPrice);
            // The base overload displays only the single-album and order totals. The pages, cover
            // and finishing parts are passed on so that overrides can show them.
            this.SetPriceCtrls(orderPrice, albumPrice, albumPagesPrice, coverPagesPrice, finisingPrice, this.QuantityValue);
        }
        protected virtual void SetPriceCtrls(float orderPrice, float albumPrice, float albumPagesPrice, float coverPagesPrice, float finisingPrice, uint quantityValue)
        {
            lblSingleAlbumPrice.Text = ShoppingEngine.PriceToString(albumPrice);
            // The order price caption puts the quantity between two application texts. For
            // quantity 3 it reads: first text, a space, 3, a space, second text.
            lblAlbumsPriceTag.Text = string.Format("{0} {1} {2}", ApplicationTexts.Global.Text(63049), quantityValue, ApplicationTexts.Global.Text(63050));
            lblAlbumsPrice.Text = ShoppingEngine.PriceToString(orderPrice);

        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the controls with the data from the specified order item
        /// </summary>
        /// <param name="item">A common order item</param>
        /// <returns>None</returns>
        public virtual void SetOrderItem(OrderItem item)
        {
            // A null item leaves every label unchanged.
            if (item != null)
            {
                this.lblAlbumName.Text = item.AlbumOrderData.OrderData.Description;
                this.lblOrderId.Text = item.AlbumOrderData.OrderData.Number;
                this.lblAlbumPages.Text = item.AlbumOrderData.MiddlePageCount.ToString();
                // Date and time use the current culture's short formats, joined by a comma.
                this.lblAlbumCreated.Text = item.AlbumOrderData.OrderData.CreatedTime.ToShortDateString() + "," + item.AlbumOrderData.OrderData.CreatedTime.ToShortTimeString();
                bool fDisplayCoverCtrls = this.DisplayCoverCtrls(item);
                // Cover labels are hidden when the album type offers no covers. Their text is
                // refreshed only when they are shown.
                if (this.SetCoverCtrlsVisible(fDisplayCoverCtrls))
                {
                    this.SetCoverCtrls(item);
                }
                // Prices use the spinner's current value. A later spinner change recalculates them
                // only if the item was assigned through the OrderItem property.
                this.SetPriceCtrls(item);
                this.lblAlbumType.Text = item.AlbumOrderData.PhysicalAlbumName;
                // A new thumbnail is created from the item on each call and replaces the preview
                // image.
                this.pbxAlbumPreview.Image = AlbumThumbnail.CreateAlbumThumbnail(item);

            }
        }

        #endregion

        #region RUNTIME VISUAL LAYOUT

         /// <summary>
         /// Each inner list is one row, caption first and value second, and list order sets row
         /// order at runtime. Overrides can add, drop or reorder rows. A null entry leaves its cell
         /// empty.
         /// </summary>
         protected virtual List<List<Control>> CreateCtrlsTable()
        {
            List<List<Control>> table = new List<List<Control>>();
            List<Control> albumNameTagRow = new List<Control>(new Control[] { this.lblAlbumNameTag, this.lblAlbumName });
            table.Add(albumNameTagRow);
            List<Control> orderIdTagRow = new List<Control>(new Control[] { this.lblOrderIdTag, this.lblOrderId });
            table.Add(orderIdTagRow);
            List<Control> albumTypeTagRow = new List<Control>(new Control[] { this.lblAlbumTypeTag, this.lblAlbumType });
            table.Add(albumTypeTagRow);
            List<Control> albumCreatedTagRow = new List<Control>(new Control[] { this.lblAlbumCreatedTag, this.lblAlbumCreated });
            table.Add(albumCreatedTagRow);
            List<Control> albumPageTagRow = new List<Control>(new Control[] { this.lblAlbumPagesTag, this.lblAlbumPages });
            table.Add(albumPageTagRow);
            List<Control> albumCoverTagRow = new List<Control>(new Control[] { this.lblAlbumCoverTag, this.lblAlbumCover });
            table.Add(albumCoverTagRow);
            List<Control> singleAlbumPriceTagRow = new List<Control>(new Control[] { this.lblSingleAlbumPriceTag, this.lblSingleAlbumPrice });
            table.Add(singleAlbumPriceTagRow);
            List<Control> quantityTagRow = new List<Control>(new Control[] { this.lblQuantityTag, this.nudQuantity });
            table.Add(quantityTagRow);
            List<Control> albumPriceTagRow = new List<Control>(new Control[] { this.lblAlbumsPriceTag, this.lblAlbumsPrice });
            table.Add(albumPriceTagRow);
            return table;
        }
        protected virtual TableLayoutPanel CreateControlsTable()
        {
            TableLayoutPanel controlsTable = new TableLayoutPanel();

            controlsTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            controlsTable.AutoSize = true;
            controlsTable.Padding = new Padding(0);

            List<List<Control>> ctrlsTable = this.CreateCtrlsTable();
            for (int ctrlsTableRow = 0; ctrlsTableRow < ctrlsTable.Count; ctrlsTableRow++)
            {
                List<Control> ctrlsTableCol = ctrlsTable[ctrlsTableRow];
                for (int ctrlsTableCell = 0; ctrlsTableCell < ctrlsTableCol.Count; ctrlsTableCell++)
                {
                    Control ctrl = ctrlsTableCol[ctrlsTableCell];
                    if (ctrl != null)
                    {
                        // The cell index becomes the column and the list index the row. A WinForms
                        // control has only one parent, so adding it here moves it out of the user
                        // control's own Controls. After that, the Location values set in
                        // InitializeComponent no longer apply.
                        controlsTable.Controls.Add(ctrl, ctrlsTableCell, ctrlsTableRow);
                    }
                }
            }

            return controlsTable;
        }

        /// <summary>
        /// The preview gets its own auto-sizing table so it fills the left column as one cell.
        /// </summary>
        protected virtual TableLayoutPanel CreatePreviewTable()
        {
            TableLayoutPanel previewTable = new TableLayoutPanel()
            {
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                AutoSize = true,
                Padding = new Padding(0),
                Controls = { this.pbxAlbumPreview }
            };
            return previewTable;
        }

        /// <summary>
        /// The preview table sits in column 0 and the detail table in column 1, both in a single
        /// row.
        /// </summary>
        protected virtual TableLayoutPanel CreateMainTable()
        {
            TableLayoutPanel mainTable = new TableLayoutPanel()
            {
                AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink,
                AutoSize = true,
                Controls ={
                    {this.CreatePreviewTable(), 0,0},
                     {this.CreateControlsTable(), 1,0}
                }
            };
            return mainTable;
        }

        protected virtual TableLayoutPanel CreateRuntimeLayout()
        {

            // Layout is suspended while the table is added and auto-sizing is turned on.
            // ResumeLayout(false) leaves the layout pass to the next normal one.
            this.SuspendLayout();
            TableLayoutPanel mainTable = this.CreateMainTable();
            mainTable.Location = new Point(0, 0);
            this.Controls.Add(mainTable);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ResumeLayout(false);
            return mainTable;
        }


        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // At runtime the table is built once, the first time a parent is assigned, and later
            // reparenting reuses it. Overrides of the table builders must therefore be ready by
            // the first parenting. In design mode the absolute layout stays.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                if (this.m_runtimeLayout == null)
                {
                    this.m_runtimeLayout = this.CreateRuntimeLayout();
                }
            }
        }

        #endregion
    }
}
