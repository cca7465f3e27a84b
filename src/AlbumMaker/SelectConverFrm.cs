/*
 * Shows a borderless pop-up list of album covers, one table row per choice with a radio button, a
 * thumbnail and a label, and returns the chosen cover's color and material. The caller sets Item,
 * Prices and the current CoverColor and CoverMaterial before the form loads. OnLoad then builds
 * the rows through SetAlbum and checks the row that matches the current cover while events are
 * muted. Checking a row afterwards copies that cover's values into CoverColor and CoverMaterial
 * and sets DialogResult to OK. A left click outside the form sets Cancel; it is caught by a
 * process-wide low-level mouse hook or, if no hook could be installed, by a message filter, and
 * OnClosing removes both.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using TelbeLia.Objects;
using TelbeLia.Files;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
    public class SelectConverFrm : Form, IMessageFilter
    {
        /// <summary>
        /// Window class style added in CreateParams to give the pop-up a drop shadow.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
        /// <summary>
        /// Win32 left-button-down message code, compared with the hook's wParam and with
        /// Message.Msg in PreFilterMessage.
        /// </summary>
        public const uint WM_LBUTTONDOWN = 513;


        /// <summary>
        /// Handle of the low-level mouse hook, where zero means none is installed. It is static, so
        /// every instance shares it: OnLoad installs a hook only while it is zero, and OnClosing
        /// sets it back to zero.
        /// </summary>
        private static int m_hHook = 0;
        public const int WH_MOUSE = 7;
        public const int WH_MOUSE_LL = 14;

        /// <summary>
        /// Holds the delegate handed to SetWindowsHookEx. Keeping it in a field keeps it reachable,
        /// so the garbage collector cannot free it while native code still calls it.
        /// </summary>
        private HookProc m_mouseHookProcedure;
        /// <summary>
        /// False while OnLoad pre-checks the current cover, so radioButton_CheckedChanged does not
        /// take that as a user choice and close the form.
        /// </summary>
        private bool m_handleEvents = true;
        /// <summary>
        /// Maps each row's radio button to the cover it stands for. SetAlbum fills it, and the
        /// checked-changed handler and Covers read it.
        /// </summary>
        Dictionary<RadioButton, AlbumCoverData> m_ctrls = new Dictionary<RadioButton, AlbumCoverData>();
        public TableLayoutPanel tlpCovers;
        public Panel pnlCovers;

        
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sequential layouts mirroring the Win32 hook structures, so Marshal.PtrToStructure can
        /// read lParam into them.
        /// </summary>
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

        [StructLayout(LayoutKind.Sequential)]
        public class MouseLLHookStruct
        {
            public POINT pt;
            public int mouseData;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Reads lParam into a MouseHookStruct and passes every call to the next hook unchanged,
        /// whatever nCode is.
        /// </summary>
        public static int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseHookStruct MyMouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// Called for mouse input across the desktop while the hook is installed. It acts only on a
        /// left-button-down while a SelectConverFrm is the active form, and it always ends with
        /// CallNextHookEx, so the click still reaches its target.
        /// </summary>
        public static int MouseLLHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseLLHookStruct MyMouseLLHookStruct = (MouseLLHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseLLHookStruct));
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }
            Form active = Form.ActiveForm;
            if (active is SelectConverFrm)
            {
                int lMsg = wParam.ToInt32();
                if (lMsg == WM_LBUTTONDOWN)
                {
                    // Example: a form at (100,100) sized 350x220 covers x 100 to 449 and y 100 to
                    // 319, so a click at (450,150) falls outside and cancels.
                    Rectangle activeFormRectangle = new Rectangle(active.Location, active.Size);
                    Point pt = Control.MousePosition;
                    if (!activeFormRectangle.Contains(pt))
                    {
                        active.DialogResult = DialogResult.Cancel;
                    }
                }
            }
            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// On Mac, OnLoad also runs directly from here. Item is still null at that point, so the
        /// call returns before building any rows.
        /// </summary>
        public SelectConverFrm()
        {
            InitializeComponent();
            m_mouseHookProcedure = new HookProc(MouseLLHookProc);
            if (CrossPlatform.OsUtils.IsMac) OnLoad(new EventArgs());
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams result = base.CreateParams;
                if (!this.DesignMode)
                {
                    // The shadow is left out in the designer and added only at run time.
                    result.ClassStyle |= CS_DROPSHADOW;
                }
                return result;
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Passes the direction on to the table, so each row's radio, picture and label order
            // is mirrored too.
            tlpCovers.RightToLeft = RightToLeft;
        }
        protected override void OnRightToLeftLayoutChanged(EventArgs e)
        {
            base.OnRightToLeftLayoutChanged(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // On Mac, base.OnLoad is skipped, so handlers of the Load event are not raised.
            if (!CrossPlatform.OsUtils.IsMac) base.OnLoad(e);
            if (!CrossPlatform.OsUtils.IsMac)
            {
                if (m_hHook == 0)
                {
                    // A null module handle and thread id 0 install the hook for all threads on the
                    // desktop rather than just this one.
                    m_hHook = SetWindowsHookEx(WH_MOUSE_LL, m_mouseHookProcedure, IntPtr.Zero, 0);
                }
                // Without a mouse hook (Mono has none) the application's own clicks are seen here instead.
                if (m_hHook == 0) Application.AddMessageFilter(this);
            }
            // Without both Item and Prices, no rows are built and the table stays empty.
            if (Item == null)
            {
                return;
            }
            if (Prices == null)
            {
                return;
            }
            m_handleEvents = false;
            SetAlbum(Item.AlbumOrderData, Item.AlbumFolder, Item.AlbumTypeData, Item.AlbumTypeFolder, Prices);
            if (m_ctrls != null)
            {
                if (m_ctrls.Count > 0)
                {
                    foreach (KeyValuePair<RadioButton, AlbumCoverData> item in m_ctrls)
                    {
                        RadioButton rb = item.Key;
                        AlbumCoverData aco = item.Value;
                        // A row is checked only when both color and material equal the current
                        // ones, ignoring case, so "Red"/"Leather" matches "red"/"LEATHER". If no
                        // row matches, every button stays unchecked.
                        rb.Checked = String.Compare(CoverColor, aco.Color, true, CultureInfo.InvariantCulture) == 0 &&
                            String.Compare(CoverMaterial, aco.Material, true, CultureInfo.InvariantCulture) == 0;
                    }
                }
            }
            m_handleEvents = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The hook is released here; a later form will install a fresh one in its own OnLoad.
            if (m_hHook != 0)
            {
                UnhookWindowsHookEx(m_hHook);
                m_hHook = 0;
            }
            Application.RemoveMessageFilter(this);
            base.OnClosing(e);
        }

        /// <summary>A click outside the list closes it, as the mouse hook does.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            // A top-level form's Location is in screen coordinates, like Control.MousePosition.
            // Points on the right or bottom edge count as outside.
            if (m.Msg == WM_LBUTTONDOWN && !new Rectangle(Location, Size).Contains(Control.MousePosition))
                DialogResult = DialogResult.Cancel;
            // Returning false lets the click go on to its target.
            return false;
        }

        /// <summary>
        /// Builds a new list on each call from the keys of m_ctrls, so changing the list does not
        /// change the rows.
        /// </summary>
        public List<RadioButton> Covers
        {
            get
            {
                List<RadioButton> ret = new List<RadioButton>();
                foreach (KeyValuePair<RadioButton, AlbumCoverData> item in m_ctrls)
                {
                    ret.Add(item.Key);
                }
                return ret;
            }
        }

        /// <summary>
        /// Registers the button in m_ctrls before it is returned, because that mapping is the only
        /// way the checked-changed handler finds the cover.
        /// </summary>
        private RadioButton CreateRadioButton(AlbumCoverData albumCoverData)
        {
            RadioButton rb = new RadioButton();
            rb.Dock = DockStyle.Fill;
            rb.AutoSize = true;
            rb.CheckAlign = ContentAlignment.MiddleCenter;
            m_ctrls.Add(rb, albumCoverData);
            rb.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            return rb;
        }

        /// <summary>
        /// If the image file does not exist, the box is still returned, so the row keeps its place
        /// with an empty picture.
        /// </summary>
        private PictureBox CreatePictureBox(string path)
        {
            PictureBox pb = new PictureBox();
            pb.Size = new Size(100, 100);
            pb.SizeMode = PictureBoxSizeMode.Zoom;
            if (System.IO.File.Exists(path))
            {
                pb.Image = AlbumThumbnail.CreateImage(path);
            }
            return pb;
        }
        private Label CreateLable(string text)
        {
            Label lbl = new Label();
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            lbl.AutoSize = true;
            lbl.Dock = DockStyle.Fill;
            lbl.Text = text;
            return lbl;
        }

        /// <summary>
        /// Rebuilds every row from scratch. Each AddRange adds three controls, so with the table's
        /// three columns each cover fills exactly one row in radio, picture, label order.
        /// </summary>
        private void SetAlbum(AlbumOrderData albumOrderData, string albumFolder, AlbumTypeData albumTypeData, string albumTypeFolder, PricesFile prices)
        {
            m_ctrls.Clear();
            tlpCovers.SuspendLayout();
            tlpCovers.Controls.Clear();
            tlpCovers.RowStyles.Clear();
            tlpCovers.ColumnStyles.Clear();
            // Grow-and-shrink autosizing lets the table grow past the panel, so the panel's
            // scrollbars can show every row.
            tlpCovers.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpCovers.AutoSize = true;

            AlbumPriceData apd = OrderPriceData.GetAlbumPriceData(prices, albumOrderData);

            if (albumOrderData.Pages != null)
            {
                if (albumOrderData.Pages.Count > 0)
                {
                    AlbumOrderData.AlbumPage page0 = (AlbumOrderData.AlbumPage)albumOrderData.Pages[0];
                    // A printable-cover row is offered only when the first page is a spiral or
                    // spread cover. Its material and color are empty strings, and choosing it
                    // hands those empty values back.
                    if (page0.PageType == AlbumPageType.SpiralCover || page0.PageType == AlbumPageType.SpreadCover)
                    {
                        AlbumCoverData tempAlbumCoverData = new AlbumCoverData();
                        tempAlbumCoverData.Material = String.Empty;
                        tempAlbumCoverData.Color = String.Empty;
                        RadioButton rb = CreateRadioButton(tempAlbumCoverData);
                        // The thumbnail comes from covers/SampleImage.jpg inside the album folder,
                        // not from the album type folder.
                        string pathAlbumCovers = System.IO.Path.Combine(albumFolder, "covers");
                        string filename = System.IO.Path.Combine(pathAlbumCovers, "SampleImage.jpg");
                        PictureBox pb = CreatePictureBox(filename);
                        string text = String.Empty;
                        if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
                        {
                            text = "Printable cover";
                        }
                        else
                        {
                            text = Global.Text(63048);
                        }
                        float price = OrderPriceData.GetCoverPrice(apd, tempAlbumCoverData.Material, tempAlbumCoverData.Color);
                        // The price line is added only above 0.001, so a free printable cover
                        // shows just its name; a price of 0.0005 adds no line.
                        if (price > 0.001f)
                        {
                            text += Environment.NewLine + ShoppingEngine.PriceToString(price);
                        }
                        Label lbl = CreateLable(text);
                        tlpCovers.Controls.AddRange(new Control[] { rb, pb, lbl });
                    }
                }
            }
            // Each cover from the album type gets a row. Unlike the printable row, its label
            // always shows a price, even zero.
            foreach (AlbumCoverData albumCoverData in albumTypeData.AlbumCovers)
            {
                RadioButton rb = CreateRadioButton(albumCoverData);
                string filename = System.IO.Path.Combine(albumTypeFolder, albumCoverData.PictureFileName);
                PictureBox pb = CreatePictureBox(filename);
                float price = OrderPriceData.GetCoverPrice(apd, albumCoverData.Material, albumCoverData.Color);
                String text = albumCoverData.Material + Environment.NewLine +
                    albumCoverData.Color + Environment.NewLine + 
                    ShoppingEngine.PriceToString(price);
                Label lbl = CreateLable(text);
                tlpCovers.Controls.AddRange(new Control[] { rb, pb, lbl });
            }
            tlpCovers.ResumeLayout();
        }

        void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_handleEvents)
            {
                if (sender is RadioButton)
                {
                    RadioButton rb = (sender as RadioButton);
                    // Unchecking the previous button raises this event too; only the button that
                    // became checked is acted on.
                    if (rb.Checked)
                    {
                        if (m_ctrls.ContainsKey(rb))
                        {
                            AlbumCoverData aco = m_ctrls[rb];
                            if (aco != null)
                            {
                                CoverColor = aco.Color;
                                CoverMaterial = aco.Material;
                                // Setting DialogResult on a modally shown form closes it, so a
                                // choice ends the dialog at once.
                                DialogResult = DialogResult.OK;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Price table used by SetAlbum to look up each cover's price; must be set before load.
        /// </summary>
        PricesFile m_prices = null;
        public PricesFile Prices
        {
            get { return m_prices; }
            set { m_prices = value; }
        }

        /// <summary>
        /// Order item giving the album data and folders; must be set before load.
        /// </summary>
        OrderItem m_item = null;
        public OrderItem Item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        /// <summary>
        /// Current cover color on input and the chosen one after OK. Together with CoverMaterial,
        /// it picks which row OnLoad pre-checks.
        /// </summary>
        string m_coverColor = null;
        public string CoverColor
        {
            get { return m_coverColor; }
            set { m_coverColor = value; }
        }

        /// <summary>
        /// Current cover material on input and the chosen one after OK.
        /// </summary>
        string m_coverMaterial = null;
        public string CoverMaterial
        {
            get { return m_coverMaterial; }
            set { m_coverMaterial = value; }
        }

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

        /// <summary>
        /// Sets up a borderless window with no taskbar entry and a manual start position, so the
        /// caller decides where the pop-up appears. The table's designer row and column styles are
        /// cleared later by SetAlbum.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpCovers = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCovers = new System.Windows.Forms.Panel();
            this.pnlCovers.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpCovers
            // 
            this.tlpCovers.ColumnCount = 3;
            this.tlpCovers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCovers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCovers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpCovers.Location = new System.Drawing.Point(0, 0);
            this.tlpCovers.Name = "tlpCovers";
            this.tlpCovers.RowCount = 1;
            this.tlpCovers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCovers.Size = new System.Drawing.Size(456, 48);
            this.tlpCovers.TabIndex = 1;
            // 
            // pnlCovers
            // 
            this.pnlCovers.AutoScroll = true;
            this.pnlCovers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCovers.Controls.Add(this.tlpCovers);
            this.pnlCovers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCovers.Location = new System.Drawing.Point(0, 0);
            this.pnlCovers.Name = "pnlCovers";
            this.pnlCovers.Size = new System.Drawing.Size(350, 220);
            this.pnlCovers.TabIndex = 2;
            // 
            // SelectConverFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(350, 220);
            this.Controls.Add(this.pnlCovers);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectConverFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SelectShipmentFrm";
            this.pnlCovers.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
