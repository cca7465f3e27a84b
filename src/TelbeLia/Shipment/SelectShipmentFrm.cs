/*
 * Shows shipment options in a borderless popup list and closes it as soon as a choice is made or
 * the user clicks elsewhere. Assigning Shipments rebuilds the ListView: BuildShipmentsView sets
 * columns and handlers, then SetShipments adds one item per shipment through the chain of
 * SetShipment overloads, grouped by shipment group name. A click stores the chosen Shipment and
 * ShipmentGroup and sets DialogResult OK. A global low-level mouse hook, installed on load and
 * removed on closing, sets DialogResult Cancel on a left click outside the form. Tooltips are
 * owner drawn, and both Popup and Draw look up the item under the cursor and use the same padding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TelbeLia.Shipment
{
    public class SelectShipmentFrm : Form
    {
        /// <summary>
        /// Window class style flag added in CreateParams at run time to give the popup a drop
        /// shadow.
        /// </summary>
        private const int CS_DROPSHADOW = 0x20000;
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        private ToolTip m_toolTip = new ToolTip();
        /// <summary>
        /// Padding in pixels around tooltip text. Popup adds it to the measured size and Draw
        /// insets the text by it, so the two must keep using the same value.
        /// </summary>
        private int THICKNESS = 2;

        /// <summary>
        /// Groups last assigned through Shipments; may be null.
        /// </summary>
        private List<ShipmentGroup> m_shipments = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listView1;

        /// <summary>
        /// The hook delegate is created once and held in a field, so it stays reachable while
        /// native code may call it.
        /// </summary>
        public SelectShipmentFrm()
        {
            InitializeComponent();

            // MouseLLHookProc를 이용한 방법 : 이 방식은 폼에 대한 마우스 입력만 감지하도록 직접 코딩해 주어야 한다.
            // 대신 마우스를 생포하여 Hooking하기 때문에 Message를 공유하지 않는 다른 프로그램에서도 마우스에 대한 마우스 Event를 감지할 수 있다.
            m_mouseHookProcedure = new HookProc(MouseLLHookProc);
        }

        // System.Windows.Forms.Form 을 상속받으면 폼에 그림자 효과를 줄 수 있다
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The shadow is left out in the designer and applied only to the running form.
                if (!DesignMode)
                {
                    cp.ClassStyle |= CS_DROPSHADOW;
                }
                return cp;
            }
        }

        // 실행시에만 적용된다.
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // The list does not take RightToLeft from the form on its own here, so it is copied on
            // every change.
            this.listView1.RightToLeft = this.RightToLeft;
        }

        // 실행시에만 적용된다.
        protected override void OnRightToLeftLayoutChanged(EventArgs e)
        {
            base.OnRightToLeftLayoutChanged(e);
            this.listView1.RightToLeftLayout = this.RightToLeftLayout;
        }


        protected override void OnLoad(EventArgs e)
        {
            // On Mac this returns before base.OnLoad, so Load handlers are not raised and no hook
            // is installed.
            if (CrossPlatform.OsUtils.IsMac) return;

            base.OnLoad(e);

            // MouseLLHookProc를 이용한 방법 : 이 방식은 폼에 대한 마우스 입력만 감지하도록 직접 코딩해 주어야 한다.
            // 대신 마우스를 생포하여 Hooking하기 때문에 Message를 공유하지 않는 다른 프로그램에서도 마우스에 대한 마우스 Event를 감지할 수 있다.
            if (m_hHook == 0)
            {
                // A zero module handle and a thread id of 0 make a low-level hook for the whole
                // desktop. The handle is static, so only one hook is installed across every
                // instance of this form.
                m_hHook = SetWindowsHookEx(WH_MOUSE_LL, m_mouseHookProcedure, (IntPtr)0, 0);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // 마우스 Hook를 취소하는 방법
            if (m_hHook != 0)
            {
                // The handle is reset to 0 so a later OnLoad can install the hook again.
                UnhookWindowsHookEx(m_hHook);
                m_hHook = 0;
            }

            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The tooltip is not held in components, so it is disposed here.
            if (disposing)
            {
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.HoverSelection = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(317, 182);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // SelectShipmentFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(317, 182);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectShipmentFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SelectShipmentFrm";
            this.ResumeLayout(false);
        }

        #region ShipmentHook

        /// <summary>
        /// Signature of the native hook callback; SetWindowsHookEx receives a delegate of this
        /// type.
        /// </summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        private HookProc m_mouseHookProcedure;
        /// <summary>
        /// Hook handle shared by both hook procedures and every instance; 0 means no hook is
        /// installed.
        /// </summary>
        private static int m_hHook = 0;
        public const int WH_MOUSE = 7;
        public const int WH_MOUSE_LL = 14;

        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MouseHookStruct
        {
            public POINT pt;
            public int hwnd;
            public int wHitTestCode;
            public int dwExtraInfo;
        }

        /// <summary>
        /// Sequential layout that follows the native low-level mouse hook data: point, mouse data,
        /// flags, time, extra info.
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

        // https://www.pinvoke.net/default.aspx/user32/SetWindowsHookEx.html
        // https://msdn.microsoft.com/ko-kr/library/windows/desktop/ms644960(v=vs.85).aspx 
        // 참고로 리턴 형식을 IntPtr로 하면 경고가 발생하므로 int로 선언한다.
        [DllImport("user32.dll", CharSet = CharSet.Auto,
                 CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook,
                    HookProc lpfn, IntPtr hInstance, int threadId);

        // 마우스 Hook을 해제할 때 이 함수를 호출한다.
        [DllImport("user32.dll", CharSet = CharSet.Auto,
                 CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);


        [DllImport("user32.dll", CharSet = CharSet.Auto,
                 CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode,
            IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Every call is passed on to the next hook unchanged.
        /// </summary>
        public static int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseHookStruct mouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));

            // A negative code must be passed straight on without further handling.
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            else
            {
                if (Form.ActiveForm is SelectShipmentFrm)
                {
                    SelectShipmentFrm selectShipmentFrm = Form.ActiveForm as SelectShipmentFrm;
                }

                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
        }
        

        public const UInt32 WM_LBUTTONDOWN = 0x0201;

        /// <summary>
        /// Runs for every mouse event system-wide while the hook is installed, and always passes
        /// the event on to the next hook.
        /// </summary>
        public static int MouseLLHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseLLHookStruct mouseLLHookStruct = (MouseLLHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseLLHookStruct));

            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            else
            {
                // Acts only while the active form is this popup, so clicks made while another
                // window is active are ignored.
                if (Form.ActiveForm is SelectShipmentFrm)
                {
                    SelectShipmentFrm selectShipmentFrm = Form.ActiveForm as SelectShipmentFrm;

                    // Check if a mouse button is being pressed.
                    var buttonPressed = wParam.ToInt32();
                    // For a low-level mouse hook wParam holds the mouse message id, so only
                    // left-button presses are checked.
                    if (buttonPressed == WM_LBUTTONDOWN)
                    {
                        // Check if the mouse is outside the form.
                        var clientRect = new Rectangle(selectShipmentFrm.Location, selectShipmentFrm.Size);

                        /*
                            mouse position is compare between screen and form.
                            screen = (0, 0 ~ max-x, max-y)
                            clientRect = from screen select client area
                         */

                        var mousePosition = Control.MousePosition;

                        if (!clientRect.Contains(mousePosition))
                        {
                            // Setting DialogResult on a modal form closes it; the click still
                            // reaches its target because the hook passes it on.
                            selectShipmentFrm.DialogResult = DialogResult.Cancel;
                        }
                    }
                }

                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
        }


        #endregion

        #region Shipment View

        // Call this method to initialize the ListView control with data.
        private void BuildShipmentsView(ListView listView, List<ShipmentGroup> shipmentGroups)
        {
            // A null list leaves the current items, groups and columns as they were.
            if (shipmentGroups != null)
            {
                // Clear all existing items.
                listView.Items.Clear();
                listView.Groups.Clear();
                listView.Columns.Clear();

                listView.View = View.Details;
                listView.FullRowSelect = true;

                m_toolTip.OwnerDraw = true;
                // Each handler is removed before it is added, so assigning Shipments again does
                // not attach it twice.
                m_toolTip.Popup -= toolTip_Popup;
                m_toolTip.Draw -= toolTip_Draw;
                m_toolTip.Popup += toolTip_Popup;
                m_toolTip.Draw += toolTip_Draw;

                listView.ItemMouseHover -= listView_ItemMouseHover;
                listView.Click -= listView_Click;
                listView.VisibleChanged -= listView_VisibleChanged;
                listView.ItemMouseHover += listView_ItemMouseHover;
                listView.Click += listView_Click;
                listView.VisibleChanged += listView_VisibleChanged;

                // https://msdn.microsoft.com/ko-kr/library/ms996418.aspx
                listView.HeaderStyle = ColumnHeaderStyle.None;

                // ListView 셀에 아이템 추가  함수
                listView.Columns.Add("Shipment name");
                // These columns follow the order of the sub-items SetShipment adds: type, then
                // price only if shown, then description.
                listView.Columns.Add("Shipment type");

                if (ShipmentEngine.DisplayShipmentPrice)
                {
                    // Added under the same DisplayShipmentPrice check that SetShipment uses for
                    // the price sub-item, so cells stay under their headers.
                    listView.Columns.Add("Shipment price");
                }

                listView.Columns.Add("Description ");

                SetShipments(listView, shipmentGroups);

                // With items, each column fits its content; with none, it fits its header text.
                ColumnHeaderAutoResizeStyle columnHeaderAutoResizeStyle = listView.Items.Count > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize;
                foreach (ColumnHeader column in listView.Columns)
                {
                    column.AutoResize(columnHeaderAutoResizeStyle);
                }
            }

        }

        /// <summary>
        /// When the list becomes visible again, the single selected item is scrolled into view and
        /// given focus.
        /// </summary>
        private void listView_VisibleChanged(object sender, EventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = sender as ListView;

                if (listView.Visible)
                {
                    if (listView.SelectedItems.Count == 1)
                    {
                        ListViewItem listViewItem = listView.SelectedItems[0];
                        listViewItem.EnsureVisible();
                        listViewItem.Focused = true;
                    }
                }
            }
        }


        /// <summary>
        /// Sets DialogResult OK on any click. If there is no single selection holding a Shipment
        /// tag, Shipment and ShipmentGroup keep their earlier values.
        /// </summary>
        private void listView_Click(object sender, EventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = sender as ListView;

                if (listView.SelectedItems.Count == 1)
                {
                    ListViewItem listViewItem = listView.SelectedItems[0];
                    if (listViewItem.Tag != null)
                    {
                        if (listViewItem.Tag is Shipment)
                        {
                            this.Shipment = listViewItem.Tag as Shipment;

                            ShipmentGroup shipmentGroup = null;
                            if (listViewItem.Group != null)
                            {
                                if (listViewItem.Group.Tag != null)
                                {
                                    if (listViewItem.Group.Tag is ShipmentGroup)
                                    {
                                        shipmentGroup = listViewItem.Group.Tag as ShipmentGroup;
                                    }
                                }
                            }
                            // Stays null for items whose group carries no ShipmentGroup tag;
                            // SetShipment leaves common groups untagged.
                            this.ShipmentGroup = shipmentGroup;
                        }
                    }
                }

                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Only points the tooltip at the list with the item's text; Popup and Draw then work out
        /// which item is under the cursor.
        /// </summary>
        private void listView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            if (e.Item.Tag != null)
            {
                if (e.Item.Tag is Shipment)
                {
                    m_toolTip.RemoveAll();
                    m_toolTip.SetToolTip(e.Item.ListView, e.Item.ToolTipText);
                }
            }
        }

        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            OnToolTip_Draw(sender, e);
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            OnToolTip_Popup(sender, e);
        }

        /// <summary>
        /// Two points larger and bold, for example 8.25pt gives 10.25pt; callers dispose the
        /// result.
        /// </summary>
        private Font CreateToolTipFont(Font pattern)
        {
            return new Font(pattern.Name, pattern.SizeInPoints + 2, FontStyle.Bold);
        }

        /// <summary>
        /// Each non-empty part is added after a CRLF, and Trim removes the leading one: name
        /// "Express", empty description and type "Courier" give "Express\r\nCourier". The price
        /// line is added only when prices are displayed.
        /// </summary>
        public string GetToolTipText(Shipment shipment)
        {
            string toolTipText = string.Empty;

            string name = shipment.Name;
            if (!string.IsNullOrEmpty(name))
            {
                toolTipText = toolTipText + "\r\n" + name;
            }

            string description = shipment.Description;
            if (!string.IsNullOrEmpty(description))
            {
                toolTipText = toolTipText + "\r\n" + description;
            }

            string typeText = string.Empty;
            ShipmentFactoryItem shipmentFactoryItem = ShipmentFactory.GetItem(shipment);
            if (shipmentFactoryItem != null)
            {
                typeText = shipmentFactoryItem.Text;
            }

            if (!string.IsNullOrEmpty(typeText))
            {
                toolTipText = toolTipText + "\r\n" + typeText;
            }

            if (ShipmentEngine.DisplayShipmentPrice)
            {
                string priceDescription = shipment.GetPriceDescription(ShipmentEngine.CurrencySymbol);
                if (!string.IsNullOrEmpty(priceDescription))
                {
                    toolTipText = toolTipText + "\r\n" + priceDescription;
                }
            }

            return toolTipText.Trim();
        }


        public List<ShipmentGroup> Shipments
        {
            get
            {
                return m_shipments;
            }
            set
            {
                // The list is stored before the view is rebuilt; assigning null stores null but
                // leaves the view unchanged.
                BuildShipmentsView(listView1, m_shipments = value);
            }
        }

        /// <summary>
        /// Returns the item under the cursor only if it holds a Shipment tag and the cursor lies
        /// inside its bounds shrunk by one pixel; otherwise null.
        /// </summary>
        private ListViewItem GetListViewItem(Control control)
        {
            ListViewItem result = null;

            if (control is ListView)
            {
                ListView listView = control as ListView;
                Point mousePosition = listView.PointToClient(Control.MousePosition);
                ListViewItem item = listView.GetItemAt(mousePosition.X, mousePosition.Y);

                if (item != null)
                {
                    Rectangle bounds = item.Bounds;
                    // Bounds (0,20,300,17) become (1,21,298,15), so a cursor on the item's outer
                    // edge, such as y=20, finds no item.
                    bounds.Inflate(-1, -1);

                    if (bounds.Contains(mousePosition))
                    {
                        if (item.Tag is Shipment)
                            result = item;
                    }
                }
            }

            return result;
        }

        private void OnToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (sender is ToolTip)
            {
                ToolTip toolTip = sender as ToolTip;
                // Nothing is drawn when the cursor is not over a shipment item or its text is
                // empty.
                var listViewItem = GetListViewItem(e.AssociatedControl);

                if (listViewItem != null)
                {
                    if (!string.IsNullOrEmpty(listViewItem.ToolTipText))
                    {

                        e.DrawBackground();

                        using (Font font = CreateToolTipFont(listViewItem.Font))
                        {
                            TextFormatFlags flags = TextFormatFlags.NoFullWidthCharacterBreak | TextFormatFlags.VerticalCenter;
                            // With RightToLeftLayout the text is right-aligned and read right to
                            // left.
                            if (this.RightToLeftLayout)
                            {
                                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                            }
                            else
                            {
                                flags = flags;
                            }

                            // The text is inset by THICKNESS on every side: 120x40 bounds give a
                            // 116x36 rectangle starting 2 pixels in.
                            Rectangle rect = new Rectangle(e.Bounds.X + THICKNESS, e.Bounds.Y + THICKNESS, e.Bounds.Width - 2 * THICKNESS, e.Bounds.Height - 2 * THICKNESS);
                            TextRenderer.DrawText(e.Graphics, listViewItem.ToolTipText, font, rect, SystemColors.ControlText, flags);
                        }

                        e.DrawBorder();
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip is cancelled unless a shipment item with text is under the cursor. Its size
        /// is the text measured in the tooltip font plus twice THICKNESS each way, so 100x30 gives
        /// 104x34, the area Draw insets from.
        /// </summary>
        private void OnToolTip_Popup(object sender, PopupEventArgs e)
        {
            bool cancel = true;
            if (sender is ToolTip)
            {
                ToolTip toolTip = sender as ToolTip;
                var listViewItem = GetListViewItem(e.AssociatedControl);

                if (listViewItem != null)
                {
                    if (!string.IsNullOrEmpty(listViewItem.ToolTipText))
                    {
                        cancel = false;

                        using (Font font = CreateToolTipFont(listViewItem.Font))
                        {
                            Size s = TextRenderer.MeasureText(listViewItem.ToolTipText, font);
                            e.ToolTipSize = new Size(s.Width + 2 * THICKNESS, s.Height + 2 * THICKNESS);
                        }
                    }
                }
            }

            e.Cancel = cancel;
        }

        // 하나의 리스트View 항목에 내용 추가
        public ListViewItem SetShipment(ListViewItem listViewItem, Shipment shipment)
        {
            // Resets the item so the sub-items added below line up with the columns
            // BuildShipmentsView creates.
            listViewItem.SubItems.Clear();

            listViewItem.Text = shipment.Name;

            ShipmentFactoryItem shipmentFactoryItem = ShipmentFactory.GetItem(shipment);
            if (shipmentFactoryItem != null)
            {
                listViewItem.SubItems.Add(shipmentFactoryItem.Text);
            }
            else
            {
                // An empty cell keeps the type column in place when the factory has no entry for
                // the shipment.
                listViewItem.SubItems.Add(string.Empty);
            }

            if (ShipmentEngine.DisplayShipmentPrice)
            {
                listViewItem.SubItems.Add(shipment.GetPriceDescription(ShipmentEngine.CurrencySymbol));
            }

            listViewItem.SubItems.Add(shipment.Description);
            listViewItem.ToolTipText = GetToolTipText(shipment);

            // The tag is what the click, hover and tooltip handlers look for to treat this row as
            // a shipment.
            listViewItem.Tag = shipment;

            return listViewItem;
        }

        // 하나의 ListViewItem을 ListView 컨트롤에 추가하고 내용 넣기
        public ListViewItem SetShipment(ListView listView, ListViewItem listViewItem, Shipment shipment)
        {
            SetShipment(listViewItem, shipment);
            listView.Items.Add(listViewItem);

            return listViewItem;
        }

        // 하나의 쉽핑 정보를 ListView에 추가하고 내용 넣기
        public ListViewItem SetShipment(ListView listView, ListViewGroup listViewGroup, Shipment shipment)
        {
            ListViewItem listViewItem = new ListViewItem();
            // The item is put into its group before it is added to the list.
            listViewItem.Group = listViewGroup;
            return SetShipment(listView, listViewItem, shipment);
        }

        // 하나의 쉽핑 그룹안에 여러 쉽핑 정볼르 추가해서 리스트뷰에 내용을 넣자
        public ListViewItem SetShipment(ListView listView, ShipmentGroup shipmentGroup, Shipment shipment)
        {
            // Items are grouped by group name. For groups that are not common, the first
            // ShipmentGroup seen with a name becomes the tag and later ones do not replace it.
            ListViewGroup listViewGroup = ShipmentEngine.AddListViewGroup(listView, shipmentGroup.GroupName);

            if (!ShipmentEngine.IsCommonShipmentGroup(shipmentGroup))
            {
                if (listViewGroup.Tag == null)
                {
                    listViewGroup.Tag = shipmentGroup;
                }
            }

            return SetShipment(listView, listViewGroup, shipment);
        }

        // 리스트 뷰에 쉽핑 정보를 추가하자.
        public void SetShipments(ListView listView, List<ShipmentGroup> shipmentGroups)
        {
            if (shipmentGroups != null)
            {
                // Adds items in list order: every shipment of the first group, then the next
                // group, and so on.
                shipmentGroups.ForEach((shipmentGroup) =>
                {
                    shipmentGroup.Items.ForEach((shipment) =>
                    {
                        this.SetShipment(listView, shipmentGroup, shipment);
                    });
                });
            }
        }

        /// <summary>
        /// Set by listView_Click; null when the chosen item's group has no ShipmentGroup tag.
        /// </summary>
        public ShipmentGroup ShipmentGroup { get; set; }

        /// <summary>
        /// Set by listView_Click from the tag of the selected item.
        /// </summary>
        public Shipment Shipment { get; set; }

        #endregion
    }
}
