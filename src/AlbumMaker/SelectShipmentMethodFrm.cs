/*
 * Shows a borderless pop-up list of shipment methods, grouped by shipment group, and reports which
 * one the user clicks. Assigning Shipments rebuilds the list: it adds the columns, fills one row
 * per shipment through the SetShipment overloads, and widens the form to fit the columns. OnLoad
 * installs a system-wide low-level mouse hook whose callback cancels the form on a left click
 * outside its bounds. OnLoad also selects the row holding the same object as the Shipment
 * property, so Shipments and Shipment must be set before the form loads. A row click raises
 * ShipmentSelecting, which can veto; if it does not, the click stores the choice, raises
 * ShipmentSelected and closes the form with OK, and OnClosing removes the hook.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using TelbeLia.Shipment;

namespace AlbumMaker
{
    /// <summary>
    /// Manage shipments selecting.
    /// </summary>
    [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
    internal class SelectShipmentMethodFrm : Form
    {
        #region hooks
        public const int WH_MOUSE           = 7;
        /// <summary>
        /// OnLoad uses this low-level hook id, so the callback sees mouse input for the whole
        /// desktop, including clicks on other applications' windows, not just this thread's.
        /// </summary>
        public const int WH_MOUSE_LL        = 14;

        /// <summary>
        /// Message id that MouseLLHookProc compares with wParam to detect a left button press.
        /// </summary>
        public const uint WM_LBUTTONDOWN = 0x201;
        
        /// <summary>
        /// Static hook handle shared by every instance, where zero means no hook. OnLoad installs a
        /// hook only while it is zero, and OnClosing unhooks and resets it, so one hook at most
        /// exists across all open instances.
        /// </summary>
        private static int m_hHook = 0;
        #endregion hooks

        #region HookProc
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Holding the delegate in a field keeps it reachable while native code holds the hook.
        /// Passing a temporary delegate would let the garbage collector free it while Windows still
        /// calls it.
        /// </summary>
        private HookProc m_mouseHookProcedure;
        #endregion HookProc

        #region Window Effects
        /// <summary>
        /// Window class style asking Windows to draw a drop shadow; CreateParams adds it at run
        /// time.
        /// </summary>
        private const int CS_DROPSHADOW = 0x20000;
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;
        #endregion Window Effects

        #region constructor
        public SelectShipmentMethodFrm()
        {
            InitializeComponent();
             
            // Created before OnLoad runs, because OnLoad passes this delegate to SetWindowsHookEx.
            m_mouseHookProcedure = new HookProc(MouseLLHookProc); 
        }
        #endregion constructor

        #region data members
        /// <summary>
        /// provides a small pop-up window that appears near a control to
        /// depict a brief description of that control's purpose.
        /// </summary>
        private ToolTip m_toolTip = new ToolTip();
        /// <summary>
        /// The list last assigned through Shipments, null until set.
        /// </summary>
        private List<ShipmentGroup> m_shipments = null;
        private System.ComponentModel.IContainer components = null;
        #endregion data members

        #region Components
        /// <summary>
        /// Fills the whole client area (Dock Fill), so resizing the form resizes the list.
        /// </summary>
        public System.Windows.Forms.ListView ltvShipmentMethods;
        #endregion Components

        #region DllImports

        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam); 

        #endregion DllImports

        #region Point
        /// <summary>
        /// Sequential layout makes this marshal as two consecutive ints, matching the native point.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }
        #endregion Point

        #region MouseHookStruct
        [StructLayout(LayoutKind.Sequential)]
        public class MouseHookStruct
        {
            public POINT pt;
            public int hwnd;
            public int wHitTestCode;
            public int dwExtraInfo;
        }
        #endregion MouseHookStruct

        #region MouseLLHookStruct
        /// <summary>
        /// Fields follow the native low-level mouse record in order, so PtrToStructure maps lParam
        /// correctly; reordering them would misread the data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MouseLLHookStruct
        {
            public POINT pt;
            public int mouseData;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }
        #endregion MouseLLHookStruct

        #region Events
        /// <summary>
        /// Vetoable event; listView_Click stops when the invocation returns false. With several
        /// handlers attached, a multicast call returns only the last handler's result.
        /// </summary>
        private ShipmentSelectingHandler m_shipmentSelecting;
        public event ShipmentSelectingHandler ShipmentSelecting
        {
            // Synchronized locks the instance during add and remove, so concurrent subscriptions
            // do not overwrite each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_shipmentSelecting += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_shipmentSelecting -= value; 
            }
        }

        /// <summary>
        /// Raised after Shipment and ShipmentGroup are set and before DialogResult closes the form,
        /// so handlers can read the new choice.
        /// </summary>
        private ShipmentSelectedHandler m_shipmentSelected;
        public event ShipmentSelectedHandler ShipmentSelected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_shipmentSelected += value; 
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_shipmentSelected -= value; 
            }
        }

        #endregion Events
         
        #region public methods
        /// <summary>
        /// MouseHookProc
        /// </summary>
        public static int MouseHookProc(
           int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseHookStruct MyMouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
            // Both branches forward the event unchanged, so this procedure never alters or
            // swallows mouse input.
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            else
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
        }  
   
        /// <summary>
        /// An application-defined or library-defined callback function used with the SetWindowsHookEx function. The system calls this function whenever a new mouse input event is about to be posted into a thread input queue.
        /// </summary>
        /// <param name="nCode">[in] Specifies whether the hook procedure must process the message. If nCode is HC_ACTION, the hook procedure must process the message. If nCode is less than zero, the hook procedure must pass the message to the CallNextHookEx function without further processing and should return the value returned by CallNextHookEx. </param>
        /// <param name="wParam">[in] Identifier of the mouse message. </param>
        /// <param name="lParam">[in] Pointer to a MSLLHOOKSTRUCT structure. </param>
        /// <returns></returns>
        public static int MouseLLHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseLLHookStruct MyMouseHookStruct = (MouseLLHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseLLHookStruct));
            // Hook protocol: a negative code must be passed on without processing.
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            else
            {
                // Get the active form for the active application thread
                Form activeForm = Form.ActiveForm;
                // Acts only when an instance of this form is the application's active form. Clicks
                // made while another form is active, or while no form of this application is
                // active, pass through untouched.
                if (activeForm is SelectShipmentMethodFrm)
                {
                    Int32 wParam_ = wParam.ToInt32();

                    // Mouse left button down
                    if (wParam_ == WM_LBUTTONDOWN)
                    { 
                        // A top-level form's Location is in screen coordinates, like
                        // Cursor.Position, so the two compare directly. A form at (100,200) sized
                        // 317x182 contains x 100..416 and y 200..381, so a click at (50,300) falls
                        // outside and cancels.
                        Rectangle r = new Rectangle(activeForm.Location, activeForm.Size);
                        Point p = Cursor.Position;   
                        if (!r.Contains(p))
                        {
                            // Setting DialogResult on a modal form closes it. The click is still
                            // forwarded below, so the window that was clicked receives it too.
                            activeForm.DialogResult = DialogResult.Cancel;
                        }
                    }
                }
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
        }
        #endregion public methods

        #region Create parameters

        /// <summary>
        /// Read by Windows Forms when the window handle is created, so style changes here take
        /// effect only at creation.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Check !this.DesignMode to stop the layout being
                // disturbed by the control border
                if (!this.DesignMode)
                {
                    // Skipped in the designer, where the shadow would disturb the layout.
                    cp.ClassStyle |= CS_DROPSHADOW;
                }
                return cp;
            }
        }

        #endregion Create parameters

        #region Virtual overridden

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Keeps the child list's reading direction in step with the form whenever the form's
            // setting changes.
            ltvShipmentMethods.RightToLeft = this.RightToLeft;
        }

        protected override void OnRightToLeftLayoutChanged(EventArgs e)
        {
            base.OnRightToLeftLayoutChanged(e);
            ltvShipmentMethods.RightToLeftLayout = this.RightToLeftLayout;
        }

        #endregion Virtual overridden

        #region protected  methods

        /// <summary>
        ///  Build shipment view
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="shipmentGroups"></param>
        private void BuildShipmentsView(System.Windows.Forms.ListView listView, List<ShipmentGroup> shipmentGroups)
        {
            // A null list leaves the previous rows, groups and columns in place.
            if (shipmentGroups != null)
            {
                listView.Items.Clear();
                listView.Groups.Clear();
                listView.Columns.Clear();
                listView.View = View.Details;
                listView.FullRowSelect = true;
 
                // Detaching before attaching keeps repeated rebuilds from stacking duplicate
                // handlers; removing a handler that is not attached does nothing.
                listView.ItemMouseHover -= new ListViewItemMouseHoverEventHandler(listView_ItemMouseHover);
                listView.Click -= new EventHandler(listView_Click);
                listView.VisibleChanged -= new EventHandler(listView_VisibleChanged);
                listView.ItemMouseHover += new ListViewItemMouseHoverEventHandler(listView_ItemMouseHover);
                listView.Click += new EventHandler(listView_Click);
                listView.VisibleChanged += new EventHandler(listView_VisibleChanged);
                listView.HeaderStyle = ColumnHeaderStyle.None;
                // Column order must match the cell order written by SetShipment: name, type, price
                // when DisplayShipmentPrice is on, then description.
                listView.Columns.Add("Shipment name");
                listView.Columns.Add("Shipment type");
                if (ShipmentEngine.DisplayShipmentPrice)
                {
                    listView.Columns.Add("Shipment price");
                }
                listView.Columns.Add("Description ");
                SetShipments(listView, shipmentGroups);

                // User's maximum work area
                Rectangle s = Screen.PrimaryScreen.WorkingArea;

                // Width builds up from the columns, while the height keeps the current client
                // height.
                int w0 = 0;
                int h0 = this.ClientSize.Height;
                // With no rows, content sizing would shrink the columns to nothing, so an empty
                // list sizes the columns to their header text.
                ColumnHeaderAutoResizeStyle autoResize0 = listView.Items.Count > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize; 
                foreach (ColumnHeader c in listView.Columns)
                {
                    c.AutoResize(autoResize0);
                    w0 += c.Width;
                }

                // Room for a vertical scroll bar and both 3D borders. For example, columns of
                // 120+80+150+200 plus a 17 scroll bar and 2x2 border give 573. The clamp limits
                // this to the primary screen's work width minus the same extras, e.g.
                // 1920-17-4=1899.
                w0 += SystemInformation.VerticalScrollBarWidth;
                w0 += SystemInformation.Border3DSize.Width * 2;
                w0 = Math.Min(w0, s.Width - SystemInformation.VerticalScrollBarWidth - SystemInformation.Border3DSize.Width * 2);
                this.ClientSize = new Size(w0, h0);
            } 
        }

        /// <summary>
        /// Control event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView_VisibleChanged(object sender, EventArgs e)
        {
            // When the list becomes visible, scrolls the preselected row into view and gives it
            // focus.
            if (sender is ListView)
            {
                ListView listView = sender as ListView;
                if (listView.Visible)
                {
                    // Select
                    if (listView.SelectedItems.Count == 1)
                    {
                        // Found
                        ListViewItem item = listView.SelectedItems[0];
                        item.EnsureVisible();
                        item.Focused = true;
                    }
                }
            }
        }

        private void listView_Click(object sender, EventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = sender as ListView;

                // Select
                if (listView.SelectedItems.Count == 1)
                {
                    // Found
                    ListViewItem item = listView.SelectedItems[0];
                    // Rows without a Shipment tag are ignored, so the form stays open.
                    if (item.Tag != null)
                    {
                        if (item.Tag is Shipment)
                        {
                            // Found
                            Shipment shipment = item.Tag as Shipment;
                            // Stays null when the row's group carries no ShipmentGroup tag, which
                            // is the case for the common group (see SetShipment with a
                            // ShipmentGroup).
                            ShipmentGroup shipmentGroup = null;
                            if (item.Group != null)
                            {
                                if (item.Group.Tag != null)
                                {
                                    if (item.Group.Tag is ShipmentGroup)
                                    {
                                        // Found
                                        shipmentGroup = item.Group.Tag as ShipmentGroup;
                                    }
                                }
                            }

                            if (m_shipmentSelecting != null)
                            {
                                // A false result leaves the form open and Shipment and
                                // ShipmentGroup unchanged.
                                if (!m_shipmentSelecting(this, shipmentGroup, shipment))
                                {
                                    return;
                                }
                            }

                            this.Shipment = shipment;
                            this.ShipmentGroup = shipmentGroup;

                            if (m_shipmentSelected != null)
                            {
                                m_shipmentSelected(this, this.ShipmentGroup, this.Shipment);
                            }

                            // Closes the modal form and tells the caller a choice was made.
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                    }
                }
            }
        }

        private void listView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            // Clears the previous tip first, so hovering a row with no text shows nothing stale.
            m_toolTip.RemoveAll();
            if (!string.IsNullOrEmpty(e.Item.ToolTipText))
            {
                // The tip is attached to the whole list, because a row is not a control; the text
                // changes with each hovered row.
                m_toolTip.SetToolTip(e.Item.ListView, e.Item.ToolTipText);
            }
        }

        #endregion protected methods

        #region public static methods
        /// <summary>
        /// Builds up to four lines (name, description, factory text, price when shown), each
        /// prefixed by a newline, and the final Trim drops the leading one. For example, a name
        /// "A", an empty description and factory text "B" give "A", a newline, then "B". If every
        /// part is empty, the result is an empty string.
        /// </summary>
        public static string GetToolTipText(Shipment shipment)
        {
            string toolTip = string.Empty;
            string name = shipment.Name;
            if (!string.IsNullOrEmpty(name))
            {
                toolTip += Environment.NewLine + name;
            }

            string description = shipment.Description;
            if (!string.IsNullOrEmpty(description))
            {
                toolTip += Environment.NewLine + description;
            }

            string shipmentText = string.Empty;
            ShipmentFactoryItem item = ShipmentFactory.GetItem(shipment);
            if (item != null)
            {
                shipmentText = item.Text;
            }

            if (!string.IsNullOrEmpty(shipmentText))
            {
                toolTip += Environment.NewLine + shipmentText;
            }

            if (ShipmentEngine.DisplayShipmentPrice)
            {
				string priceDescription = shipment.GetPriceDescription(ShipmentEngine.CurrencySymbol);
                if (!string.IsNullOrEmpty(priceDescription))
                {
                    toolTip += Environment.NewLine + priceDescription;
                }
            }

            return toolTip.Trim();
        }
        #endregion public static methods

        #region Public methods
        /// <summary>
        /// Fills one row for a shipment, storing the shipment in Tag so the click and preselection
        /// code can map the row back to it.
        /// </summary>
        public ListViewItem SetShipment(ListViewItem listViewItem, Shipment shipment)
        {
            // Clears old cells first, so refilling an existing row does not append after stale
            // ones.
            listViewItem.SubItems.Clear();

            // Shipment name
            listViewItem.Text = shipment.Name;

            // Shipment service
            ShipmentFactoryItem item = ShipmentFactory.GetItem(shipment);
            // An empty cell stands in when the factory has no entry, keeping the later columns
            // aligned.
            if (item != null)
            {
                listViewItem.SubItems.Add(item.Text);
            }
            else
            {
                listViewItem.SubItems.Add(string.Empty);
            }

            // Shipment cost
            if (ShipmentEngine.DisplayShipmentPrice)
            {
				listViewItem.SubItems.Add(shipment.GetPriceDescription(ShipmentEngine.CurrencySymbol));
            }

            // Shipment description
            listViewItem.SubItems.Add(shipment.Description);

            // Tooltip text
            listViewItem.ToolTipText = GetToolTipText(shipment);

            // Mapping
            listViewItem.Tag = shipment;

            return listViewItem;
        }

        /// <summary>
        /// Fills the row and then appends it to the list.
        /// </summary>
        public ListViewItem SetShipment(ListView listView, ListViewItem listViewItem, Shipment shipment)
        { 
            SetShipment(listViewItem, shipment);
            listView.Items.Add(listViewItem);
            return listViewItem;
        }

        /// <summary>
        /// The group is assigned before the row is added, so the row appears under it.
        /// </summary>
        public ListViewItem SetShipment(ListView listView, ListViewGroup listViewGroup, Shipment shipment)
        {
            ListViewItem listViewItem = new ListViewItem();
            listViewItem.Group = listViewGroup;
            return SetShipment(listView, listViewItem, shipment);
        }

        /// <summary>
        /// Gets the list group for the shipment group's name from ShipmentEngine. A group is tagged
        /// only while untagged, so the first ShipmentGroup mapped to it keeps it. The common group
        /// is never tagged, so clicks on its rows report a null group.
        /// </summary>
        public ListViewItem SetShipment(ListView listView, ShipmentGroup shipmentGroup, Shipment shipment)
        {
            ListViewGroup listViewGroup = ShipmentEngine.AddListViewGroup(listView, shipmentGroup.GroupName);
            if (!ShipmentEngine.IsCommonShipmentGroup(shipmentGroup))
            {
                // Mapping
                if (listViewGroup.Tag == null)
                {
                    listViewGroup.Tag = shipmentGroup;
                }
            }
            return SetShipment(listView, listViewGroup, shipment);
        }

        /// <summary>
        /// Adds rows in group order and, within each group, in item order; a null list adds
        /// nothing.
        /// </summary>
        public void SetShipments(ListView listView, List<ShipmentGroup> shipmentGroups)
        {
            if (shipmentGroups != null)
            {
                shipmentGroups.ForEach(
                    delegate(ShipmentGroup shipmentGroup)
                    {
                        shipmentGroup.Items.ForEach(
                            delegate(Shipment shipment)
                            {
                                this.SetShipment(listView, shipmentGroup, shipment);
                            }
                        );
                    }
                );
            }
        }
        #endregion Public methods
        #region public properties
        public List<ShipmentGroup> Shipments
        {
            get { return m_shipments; }
            set {
                
                // Stores the value and rebuilds the view at once. A null value is stored, but
                // BuildShipmentsView leaves the view unchanged.
                BuildShipmentsView(ltvShipmentMethods, m_shipments = value);
            }
        }

        private ShipmentGroup m_shipmentGroup;
        public ShipmentGroup ShipmentGroup
        {
            get { return m_shipmentGroup; }
            set { m_shipmentGroup = value; }
        }

        private Shipment m_shipment;
        /// <summary>
        /// The caller may set this before showing the form to preselect a row; listView_Click
        /// overwrites it with the clicked shipment.
        /// </summary>
        public Shipment Shipment
        {
            get { return m_shipment; }
            set { m_shipment = value; }
        }
        #endregion public properties

        #region override methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Module IntPtr.Zero and thread 0 install a global low-level hook. If the call fails
            // it returns 0, leaving no hook installed.
            if (m_hHook == 0)
            {
                m_hHook = SetWindowsHookEx(WH_MOUSE_LL, m_mouseHookProcedure, IntPtr.Zero, 0);
            }

            // Matches by reference, so an equal but distinct Shipment object is not preselected.
            if (this.Shipment != null)
            {
                Shipment shipment = null;
                foreach (ListViewItem item in ltvShipmentMethods.Items)
                {
                    if (item.Tag != null)
                    {
                        if (item.Tag is Shipment)
                        {
                            // Found
                            shipment = item.Tag as Shipment;
                            if (object.ReferenceEquals(shipment, this.Shipment))
                            {
                                item.Selected = true;
                                item.EnsureVisible();
                                item.Focused = true;
                                // Stops at the first match; selection alone suffices because
                                // MultiSelect is off.
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Unhooking before closing stops the callback from acting on later clicks; resetting
            // to zero lets the next instance install its own hook.
            if (m_hHook != 0)
            {
                UnhookWindowsHookEx(m_hHook);
                m_hHook = 0;
            }
            base.OnClosing(e);
        }
        #endregion override methods

        #region protected methods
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
            if (disposing)
            {
                // The ToolTip comes from a field initializer rather than from components, so it is
                // disposed here separately.
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Borderless, no taskbar button and Manual start position, so the caller places the
        /// pop-up. OneClick activation with single selection lets one click choose a row, and
        /// HideSelection false keeps the preselected row highlighted.
        /// </summary>
        private void InitializeComponent()
        {
            this.ltvShipmentMethods = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // ltvShipmentMethods
            // 
            this.ltvShipmentMethods.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.ltvShipmentMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ltvShipmentMethods.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.ltvShipmentMethods.HideSelection = false;
            this.ltvShipmentMethods.Location = new System.Drawing.Point(0, 0);
            this.ltvShipmentMethods.MultiSelect = false;
            this.ltvShipmentMethods.Name = "ltvShipmentMethods";
            this.ltvShipmentMethods.Size = new System.Drawing.Size(317, 182);
            this.ltvShipmentMethods.TabIndex = 0;
            this.ltvShipmentMethods.UseCompatibleStateImageBehavior = false;
            // 
            // SelectShipmentMethodFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(317, 182);
            this.Controls.Add(this.ltvShipmentMethods);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectShipmentMethodFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SelectShipmentFrm";
            this.ResumeLayout(false);

        }
        #endregion protected methods
    }
}
