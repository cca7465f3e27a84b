/*
 * Shows a list of album finishings, each as a header label with its methods beneath as radio
 * buttons (single choice) or check boxes (multiple choice), optionally with a price beside each
 * chargeable method. Setting the finishings, order data, type data or price-display property
 * rebuilds the whole view through BuildView, which produces nothing until finishings, order data
 * and type data are all non-null. Ticking a method writes its Selected flag straight back onto the
 * FinishingMethod and raises FinishingChanged. After each build, and whenever the host calls
 * OnAlbumOrderChanged, SetVisible hides every finishing whose price cannot be calculated for the
 * current order and type.
 */
namespace TelbeLia.FinishingLogics
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TelbeLia.Objects;
    using TelbeLia.Utilities;

    public class FinishingSelectCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Maps each shown finishing to the header and method controls built for it, so SetVisible
        /// can toggle them together; cleared and refilled on every BuildView.
        /// </summary>
        private System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.Finishing, FinishingSelectCtrl.FinishingDislayItem> m_finishingDislayItems = new System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.Finishing, FinishingSelectCtrl.FinishingDislayItem>();
        /// <summary>
        /// Gate checked before FinishingChanged is raised; BuildView turns it off while it creates
        /// controls and back on before its closing SetVisible call.
        /// </summary>
        private bool m_raiseEvents = false;
        protected bool m_highlightFinishingName = true;
        private System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> m_finishings = null;
        private TelbeLia.Objects.AlbumOrderData m_albumOrderData = null;
        private TelbeLia.Objects.AlbumTypeData m_albumTypeData = null;
        private bool m_displayPrice = true;
        /// <summary>
        /// Defaults to the current culture's symbol; a value set through CurrencySymbol takes
        /// effect only at the next rebuild, because that setter does not call BuildView.
        /// </summary>
        private string m_currencySymbol = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip toolTip1;
        private Font m_headerFont = null;

        public event FinishingChangedEventHandler FinishingChanged;

        private bool SetRaiseEvents(bool raiseEvents)
        {
            return this.m_raiseEvents = raiseEvents;
        }

        private bool AllowRaiseEvents()
        {
            return this.m_raiseEvents;
        }

        /// <summary>
        /// Read at build time only; the setter does not rebuild, so a change shows after the next
        /// property set that calls BuildView.
        /// </summary>
        [Description("Highlight finishing method name"), Category("Appearance")]
        public bool HighlightFinishingName
        {
            get
            {
                return this.m_highlightFinishingName;
            }
            set
            {
                this.m_highlightFinishingName = value;
            }
        }

        /// <summary>
        /// Each of these four setters replaces one input and rebuilds the whole view from scratch,
        /// discarding the current controls; setting them one after another builds up to four times,
        /// and builds made while any of the three data inputs is still null show nothing.
        /// </summary>
        public System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> Finishings
        {
            get
            {
                return this.m_finishings;
            }
            set
            {
                this.m_finishings = value;
                this.BuildView(this.m_finishings, this.m_albumOrderData, this.m_albumTypeData, this.m_displayPrice, this.m_highlightFinishingName);
            }
        }

        public AlbumOrderData AlbumOrderData
        {
            get
            {
                return this.m_albumOrderData;
            }
            set
            {
                this.m_albumOrderData = value;
                this.BuildView(this.m_finishings, this.m_albumOrderData, this.m_albumTypeData, this.m_displayPrice, this.m_highlightFinishingName);
            }
        }

        public AlbumTypeData AlbumTypeData
        {
            get
            {
                return this.m_albumTypeData;
            }
            set
            {
                this.m_albumTypeData = value;
                this.BuildView(this.m_finishings, this.m_albumOrderData, this.m_albumTypeData, this.m_displayPrice, this.m_highlightFinishingName);
            }
        }

        public bool DisplayPrice
        {
            get
            {
                return this.m_displayPrice;
            }
            set
            {
                this.m_displayPrice = value;
                this.BuildView(this.m_finishings, this.m_albumOrderData, this.m_albumTypeData, this.m_displayPrice, this.m_highlightFinishingName);
            }
        }

        [Category("Data")]
        public string CurrencySymbol
        {
            get
            {
                return this.m_currencySymbol;
            }
            set
            {
                this.m_currencySymbol = value;
            }
        }

        public FinishingSelectCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Asks each finishing whether its price can be calculated for the given order and type,
        /// shows or hides its controls to match, and raises FinishingChanged once if at least one
        /// finishing changed visibility and events are allowed. For example, after a build of three
        /// finishings all start visible; if one cannot be priced it is hidden, the flag is set and
        /// exactly one event fires.
        /// </summary>
        private void SetVisible(System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.Finishing, FinishingSelectCtrl.FinishingDislayItem> finishingDislayItems, AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            this.SuspendLayout();
            bool anyVisibilityChanged = false;
            System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.Finishing, FinishingSelectCtrl.FinishingDislayItem>.Enumerator enumerator = finishingDislayItems.GetEnumerator();
            while (enumerator.MoveNext())
            {
                TelbeLia.FinishingLogics.Finishing finishing = enumerator.Current.Key;
                FinishingSelectCtrl.FinishingDislayItem finishingDislayItem = enumerator.Current.Value;
                bool canBePriced = finishing.CanCalculatePrice(albumOrderData, albumTypeData);
                // Only an actual change counts, so calling this again with unchanged order data
                // hides nothing new and raises no event.
                if (finishingDislayItem.Visible != canBePriced)
                {
                    finishingDislayItem.Visible = canBePriced;
                    anyVisibilityChanged = true;
                }
            }
            this.ResumeLayout(true);
            if ((anyVisibilityChanged && this.AllowRaiseEvents()) && (this.FinishingChanged != null))
            {
                this.FinishingChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Clears the control and rebuilds it as an outer TableLayoutPanel with two rows per
        /// finishing: the name label, then an inner panel holding that finishing's method buttons
        /// and price labels.
        /// </summary>
        private void BuildView(System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> finishings, AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, bool displayPrice, bool highlightFinishingName)
        {
            Control[] oldControls = new Control[this.Controls.Count];
            this.Controls.CopyTo(oldControls, 0);
            this.Controls.Clear();
            foreach (Control oldControl in oldControls)
            {
                oldControl.Dispose();
            }
            if (this.m_headerFont != null)
            {
                this.m_headerFont.Dispose();
                this.m_headerFont = null;
            }
            // Raising stays off during the build; it is switched back on before the final
            // SetVisible, so a visibility change caused by the new data still notifies listeners.
            this.SetRaiseEvents(false);
            this.m_finishingDislayItems.Clear();
            // With any of the three inputs null the control is left empty, the item map stays
            // empty and SetVisible has nothing to do.
            if (((finishings != null) && (albumOrderData != null)) && (albumTypeData != null))
            {
                this.SuspendLayout();
                System.Collections.Generic.List<Label> headerLabels = new System.Collections.Generic.List<Label>();
                TableLayoutPanel panel = new TableLayoutPanel();
                panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                panel.AutoSize = true;
                panel.Dock = DockStyle.Fill;
                panel.AutoScroll = true;
                panel.Margin = new Padding(0);
                panel.Padding = new Padding(0);
                foreach (TelbeLia.FinishingLogics.Finishing finishing in finishings)
                {
                    // Finishings without methods get no header and no map entry, so SetVisible
                    // never considers them.
                    if (finishing.Methods.Count > 0)
                    {
                        FinishingSelectCtrl.FinishingDislayItem finishingDislayItem = new FinishingDislayItem();
                        int rowIndex = 0;
                        Label label = new Label();
                        label.Text = finishing.Name;
                        label.AutoSize = true;
                        label.Dock = DockStyle.Fill;
                        // The tooltip is the finishing's description followed, on a new line, by
                        // the factory item's description in parentheses; when the finishing has no
                        // description the tooltip is empty and the factory is not consulted.
                        string tip = finishing.Description;
                        if (!string.IsNullOrEmpty(tip))
                        {
                            tip += "\r\n";
                            tip = tip + "(" + FinishingFactory.GetItem(finishing).Description + ")";
                        }
                        this.toolTip1.SetToolTip(label, tip);
                        rowIndex = panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                        panel.Controls.Add(label, 0, rowIndex);
                        headerLabels.Add(label);
                        finishingDislayItem.Headers.Add(label);
                        TableLayoutPanel methodsPanel = new TableLayoutPanel();
                        methodsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        methodsPanel.AutoSize = true;
                        methodsPanel.Dock = DockStyle.Fill;
                        methodsPanel.Margin = new Padding(0);
                        methodsPanel.Padding = new Padding(0);
                        // The first column holds the buttons; a second auto-sized column for
                        // prices exists only when prices are displayed.
                        methodsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                        if (displayPrice)
                        {
                            methodsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                        }
                        // Collects every button and price label built for this finishing's
                        // methods; the list is stored in the item map under each method.
                        System.Collections.Generic.List<Control> methodControls = new System.Collections.Generic.List<Control>();
                        foreach (FinishingMethod method in finishing.Methods)
                        {
                            ButtonBase methodButton = null;
                            // All radio buttons of a finishing share the inner panel as parent, so
                            // Windows Forms treats them as one group and checking one unchecks the
                            // others. Selection values other than Single and Multiple produce no
                            // button and the method is skipped.
                            if (finishing.Selection == Selection.Single)
                            {
                                // Checked is set before the handler is attached, so restoring the
                                // saved selection raises no change event.
                                methodButton = new RadioButton();
                                (methodButton as RadioButton).Checked = method.Selected;
                                (methodButton as RadioButton).CheckedChanged += new EventHandler(this.OnRadioButtonCheckedChanged);
                            }
                            else if (finishing.Selection == Selection.Multiple)
                            {
                                methodButton = new CheckBox();
                                (methodButton as CheckBox).Checked = method.Selected;
                                (methodButton as CheckBox).CheckedChanged += new EventHandler(this.OnCheckBoxCheckedChanged);
                            }
                            if (methodButton != null)
                            {
                                methodButton.Tag = method;
                                methodButton.Text = method.Name;
                                methodButton.TextAlign = ContentAlignment.MiddleLeft;
                                methodButton.AutoSize = true;
                                methodButton.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                                methodButton.Dock = DockStyle.Fill;
                                // A left margin of 20 indents the methods under the finishing
                                // name.
                                methodButton.Margin = new Padding(20, methodButton.Margin.Top, 0, methodButton.Margin.Bottom);
                                int methodRow = panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                                methodsPanel.Controls.Add(methodButton, 0, methodRow);
                                methodControls.Add(methodButton);
                                // Free methods, and all methods when prices are hidden, get no
                                // price label, leaving the price cell empty.
                                if (displayPrice && !method.FreeOfCharge)
                                {
                                    Label priceLabel = new Label();
                                    priceLabel.AutoSize = true;
                                    priceLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top;
                                    priceLabel.TextAlign = ContentAlignment.MiddleRight;
                                    priceLabel.Dock = DockStyle.Fill;
                                    priceLabel.Margin = new Padding(0, priceLabel.Margin.Top, 0, priceLabel.Margin.Bottom);
                                    // The price is computed once at build time; later order
                                    // changes only update visibility, so a shown price refreshes
                                    // only when a setter rebuilds the view.
                                    double cost = finishing.CalculateMethodPrice(albumOrderData, albumTypeData, method);
                                    priceLabel.Text = CultureSupport.GetPriceWithCurrency(cost, this.m_currencySymbol);
                                    methodsPanel.Controls.Add(priceLabel, 1, methodRow);
                                    methodControls.Add(priceLabel);
                                }
                                finishingDislayItem.Items.Add(method, methodControls);
                            }
                        }
                        rowIndex = panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                        panel.Controls.Add(methodsPanel, 0, rowIndex);
                        this.m_finishingDislayItems.Add(finishing, finishingDislayItem);
                    }
                }
                this.Controls.Add(panel);
                // Bold is applied after all headers exist, using a font derived from the control's
                // own font.
                if ((highlightFinishingName && (headerLabels != null)) && (headerLabels.Count > 0))
                {
                    this.m_headerFont = new Font(this.Font, FontStyle.Bold);
                    foreach (Label headerLabel in headerLabels)
                    {
                        headerLabel.Font = this.m_headerFont;
                    }
                }
            }
            this.SetRaiseEvents(true);
            this.ResumeLayout(true);
            this.SetVisible(this.m_finishingDislayItems, this.m_albumOrderData, this.m_albumTypeData);
        }

        /// <summary>
        /// Writes the new state into the method's Selected flag for both the unchecked and the
        /// newly checked button, but raises FinishingChanged only for the checked one, so switching
        /// within a group fires one event rather than two.
        /// </summary>
        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (((sender is RadioButton) && ((sender as RadioButton).Tag != null)) && ((sender as RadioButton).Tag is FinishingMethod))
            {
                RadioButton button = sender as RadioButton;
                FinishingMethod tag = button.Tag as FinishingMethod;
                tag.Selected = button.Checked;
                if ((button.Checked && this.AllowRaiseEvents()) && (this.FinishingChanged != null))
                {
                    this.FinishingChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Unlike the radio handler, every check or uncheck raises FinishingChanged, since each box
        /// changes the selection on its own.
        /// </summary>
        private void OnCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (((sender is CheckBox) && ((sender as CheckBox).Tag != null)) && ((sender as CheckBox).Tag is FinishingMethod))
            {
                CheckBox box = sender as CheckBox;
                FinishingMethod tag = box.Tag as FinishingMethod;
                tag.Selected = box.Checked;
                if (this.AllowRaiseEvents() && (this.FinishingChanged != null))
                {
                    this.FinishingChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Lets the host re-evaluate, after the order data changed in place, which finishings can
        /// be priced without rebuilding controls, so selections and shown prices stay as they were.
        /// </summary>
        public void OnAlbumOrderChanged()
        {
            this.SetVisible(this.m_finishingDislayItems, this.m_albumOrderData, this.m_albumTypeData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing && (this.m_headerFont != null))
            {
                this.m_headerFont.Dispose();
                this.m_headerFont = null;
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Name = "FinishingSelectCtrl";
            base.Size = new Size(280, 0x110);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Groups the controls of one finishing so they can be shown or hidden as a unit.
        /// </summary>
        protected class FinishingDislayItem
        {
            private System.Collections.Generic.List<System.Windows.Forms.Control> m_headers = new System.Collections.Generic.List<System.Windows.Forms.Control>();
            private System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.FinishingMethod, System.Collections.Generic.List<System.Windows.Forms.Control>> m_items = new System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.FinishingMethod, System.Collections.Generic.List<System.Windows.Forms.Control>>();
            private bool m_visible = true;

            public System.Collections.Generic.List<System.Windows.Forms.Control> Headers
            {
                get
                {
                    return this.m_headers;
                }
            }

            public System.Collections.Generic.Dictionary<TelbeLia.FinishingLogics.FinishingMethod, System.Collections.Generic.List<System.Windows.Forms.Control>> Items
            {
                get
                {
                    return this.m_items;
                }
            }

            public bool Visible
            {
                get
                {
                    return this.m_visible;
                }
                set
                {
                    // Stores the value and pushes it to every header and method control; this
                    // setter does not skip an unchanged value, the caller's comparison in
                    // SetVisible does that.
                    this.SetVisible(this.m_visible = value);
                }
            }

            private void SetVisible(bool visible)
            {
                foreach (System.Windows.Forms.Control control in this.m_headers)
                {
                    control.Visible = visible;
                }
                foreach (System.Collections.Generic.List<System.Windows.Forms.Control> methodControls in this.m_items.Values)
                {
                    foreach (System.Windows.Forms.Control methodControl in methodControls)
                    {
                        methodControl.Visible = visible;
                    }
                }
            }
        }

        /// <summary>
        /// Signature of FinishingChanged; the control always passes itself as sender and a new
        /// EventArgs.
        /// </summary>
        public delegate void FinishingChangedEventHandler(object sender, EventArgs e);
    }
}
