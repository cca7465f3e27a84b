/*
 * A fixed-size popup form that shows 35 preset colors in a 7-by-5 grid of panels, an optional None
 * button above the grid and a More colors button below it. The chosen color is stored in a
 * ColorSelectionDlg, and that same object is opened as the fuller picker. After the form closes,
 * the caller reads SelectedColor and DialogResult. A swatch or None gives OK, and the full dialog
 * passes its own result through. Escape, through a 5-pixel button hidden at a negative position
 * and registered as CancelButton, gives Cancel, and so does a left click outside the form, which a
 * global InputInterceptor catches from Load until the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    /// <summary>
    /// This class represents a small palette for selecting colors
    /// </summary>
    public class ColorPickerMenu : Form
    {
        /// <summary>
        /// The position of the ColorPickerMenu
        /// </summary>
        protected int FIXED_MENU_POSITION_X = 0;

        /// <summary>
        /// The position of the ColorPickerMenu
        /// </summary>        
        protected int FIXED_MENU_POSITION_Y = 0;

        /// <summary>
        /// Allow to have a transparent button
        /// </summary>
        protected bool FIXED_ALLOW_TRANSPARENT_BUTTON = false;



        /// <summary>
        /// Width of the ColorPickerMenu
        /// </summary>
        protected const int FIXED_MENU_SIZE_W = 178;

        /// <summary>
        /// Height of the ColorPickerMenu
        /// </summary>
        protected const int FIXED_MENU_SIZE_H = 156;

        /// <summary>
        /// Width of the More Color button
        /// </summary>
        protected const int FIXED_BUTTON_SIZE_W = 164;

        /// <summary>
        /// Height of the More Color button
        /// </summary>
        protected const int FIXED_BUTTON_SIZE_H = 22;

        /// <summary>
        /// If the transparent color button is added
        /// </summary>
        protected int FIXED_T_BUTTON_FACTOR_W { get { return FIXED_ALLOW_TRANSPARENT_BUTTON ? 27 : 0; } }

        /// <summary>
        /// Y-Position of the More Color button
        /// </summary>
        protected const int FIXED_MORE_COLOR_Y = 126;

        /// <summary>
        /// Initialize returned panel list
        /// </summary>
        private Panel[] panel = new Panel[FIXED_MAX_ITEMS];

        /// <summary>
        /// Color List
        /// </summary>
        private Color[] color = new Color[FIXED_MAX_ITEMS] {
                Color.FromArgb(52,55,133), Color.FromArgb(29,67,126), Color.FromArgb(56,89,155), Color.FromArgb(102, 13, 178), Color.FromArgb(17,126,249), Color.FromArgb(136,137,53), Color.FromArgb(165,167,54), Color.FromArgb(196,196,47), Color.FromArgb(217,216,35),
                Color.FromArgb(64,122,148), Color.FromArgb(77,44,30), Color.FromArgb(108,73,58), Color.FromArgb(157,94,65), Color.FromArgb(104,56,38), Color.FromArgb(167,200,214),
                Color.FromArgb(251,182,20), Color.FromArgb(249,201,17), Color.FromArgb(255,219,98), Color.FromArgb(243,108,33), Color.FromArgb(155,175,183),
                Color.FromArgb(209,0,19), Color.FromArgb(237,28,36), Color.FromArgb(239,68,103), Color.FromArgb(251,142,165), Color.FromArgb(168,15,47),
                Color.FromArgb(0,142,204), Color.FromArgb(11,177,239), Color.FromArgb(46,212,255), Color.FromArgb(61,194,206),Color.FromArgb(41,119,126),
                Color.FromArgb(8,97,0), Color.FromArgb(43,132,4), Color.FromArgb(78,167,39), Color.FromArgb(255,255,255), Color.FromArgb(0,0,0)
        };

        /// <summary>
        /// The size of each panel in pixels
        /// </summary>
        protected const byte FIXED_ITEMS_SIZE = 20;


        /// <summary>
        /// The size of the bordering color panel in pixels
        /// </summary>
        protected const byte FIXED_BORDER_SIZE = 5;

        /// <summary>
        /// The number of items per row
        /// </summary>
        protected const byte FIXED_ITEMS_PER_ROW = 7;

        /// <summary>
        /// The distance between the panels in pixels
        /// </summary>
        protected const byte FIXED_ITEMS_DISTANCE = 4;

        /// <summary>
        /// The maximum number of panels this control can take
        /// </summary>
        protected const byte FIXED_MAX_ITEMS = 35;

        /// <summary>
        /// Name of the colors
        /// </summary>
        private string[] colorName = new string[FIXED_MAX_ITEMS];

        /// <summary>
        /// More Colors button
        /// </summary>
        private Button moreColorsButton = new Button();

        /// <summary>
        /// Cancel button
        /// </summary>
        private Button cancelButton = new Button();

        /// <summary>
        /// Transparent color button
        /// </summary>
        private Button transparentButton = new Button();

        /// <summary>
        /// Object for identifying click not in our palettes borders
        /// </summary>
        private InputInterceptor m_InputMonitor = null;

        /// <summary>
        /// Color Selection Dialog
        /// </summary>
        private ColorSelectionDlg m_ColorSelectDlg = new ColorSelectionDlg();

        /// <summary>
        /// Constructor 
        /// </summary>
        public ColorPickerMenu(int x, int y)
        {
            // The position is stored before ManualInitializeComponent runs because only that
            // method reads these fields to place the form, so setting them afterwards would have
            // no effect.
            FIXED_MENU_POSITION_X = x;
            FIXED_MENU_POSITION_Y = y;
            ManualInitializeComponent();
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public ColorPickerMenu(int x, int y, bool AllowTransparentButton)
        {
            // The flag must be set before the UI is built. FIXED_T_BUTTON_FACTOR_W reads it to add
            // 27 pixels to the form height, shift the grid and the More colors button down, and
            // create the None button.
            FIXED_ALLOW_TRANSPARENT_BUTTON = AllowTransparentButton;

            FIXED_MENU_POSITION_X = x;
            FIXED_MENU_POSITION_Y = y;
            ManualInitializeComponent();
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public ColorPickerMenu(bool forText)
        {
            // This overload always shows the None button. The position fields keep their initial
            // value of 0, so the form is placed at 0,0.
            FIXED_ALLOW_TRANSPARENT_BUTTON = true;
            ManualInitializeComponent();
        }

        /// <summary>
        /// Deconstructor / Finalizer
        /// </summary>
        ~ColorPickerMenu()
        {
        }

        #region Public
        /// <summary>
        /// Returns the user defined color sets
        /// </summary>
        public ColorSetList UserColorSets
        {
            // The color sets are kept on the dialog object this menu opens for More colors, not on
            // the menu itself.
            get { return m_ColorSelectDlg.UserColorSets; }
            set { m_ColorSelectDlg.UserColorSets = value; }
        }

        /// <summary>
        /// Color selected
        /// </summary>
        public Color SelectedColor
        {
            // The dialog object is the only store of the chosen color. Swatch clicks and the None
            // button write to it, and the full dialog is opened on the same object, so read this
            // after the form has closed.
            get { return m_ColorSelectDlg.SelectedColor; }
            set { m_ColorSelectDlg.SelectedColor = value; }
        }

        /// <summary>
        /// Color selection dialog back color
        /// </summary>
        public Color ColorSelectDialogBackColor
        {
            get { return m_ColorSelectDlg.BackColor; }
            set { m_ColorSelectDlg.BackColor = value; }
        }



        /// <summary>
        /// Manually bulid the UI
        /// EVERYTHING in the UI is built using this instead of InitializeComponent
        /// </summary>
        private void ManualInitializeComponent()
        {
            AutoSize = false;
            MinimumSize = new Size(FIXED_MENU_SIZE_W, FIXED_MENU_SIZE_H + FIXED_T_BUTTON_FACTOR_W);
            MaximumSize = MinimumSize;
            Size = MinimumSize;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = MaximizeBox = MinimizeBox = ShowInTaskbar = false;

            CenterToScreen();
            Location = new Point(FIXED_MENU_POSITION_X, FIXED_MENU_POSITION_Y);

            if (FIXED_ALLOW_TRANSPARENT_BUTTON)
            {
                try
                {
                    transparentButton.Text = ApplicationTexts.Global.Text(52014);
                }
                catch (Exception ex) { string s = ex.Message; };

                if (transparentButton.Text == string.Empty)
                    transparentButton.Text = "None";

                transparentButton.Size = new Size(FIXED_BUTTON_SIZE_W, FIXED_BUTTON_SIZE_H);
                transparentButton.Location = new Point(5, 5);
                transparentButton.Click += new System.EventHandler(OnSelectTransparentClick);
                transparentButton.FlatStyle = FlatStyle.Popup;
                Controls.Add(transparentButton);
            }

            BuildPalette();

            try
            {
                moreColorsButton.Text = ApplicationTexts.Global.Text(52015);
            }
            catch (Exception ex) { string s = ex.Message; };

            if (moreColorsButton.Text == string.Empty)
                moreColorsButton.Text = "More colors ...";

            moreColorsButton.Size = new Size(FIXED_BUTTON_SIZE_W, FIXED_BUTTON_SIZE_H);
            moreColorsButton.Location = new Point(5, FIXED_MORE_COLOR_Y + FIXED_T_BUTTON_FACTOR_W);
            moreColorsButton.Click += new System.EventHandler(this.moreColorsButton_Click);
            moreColorsButton.FlatStyle = FlatStyle.Popup;
            Controls.Add(moreColorsButton);

            cancelButton.Size = new Size(5, 5);
            cancelButton.Location = new Point(-10, -10);
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            Controls.Add(cancelButton);

            cancelButton.TabIndex = 0;
            CancelButton = cancelButton;

            // special handling to detect click outside this control and close it
            FormClosed += new FormClosedEventHandler(ColorPickerMenu_FormClosed);

            Load += ColorPickerMenu_Load;     
        }

        /// <summary>
        /// Starts the global mouse monitor when the form loads. The null check keeps a second Load
        /// from subscribing the handler twice.
        /// </summary>
        void ColorPickerMenu_Load(object sender, EventArgs e)
        {
            if (m_InputMonitor == null)
            {
                InputInterceptor.StartInputInterceptor();
                m_InputMonitor = InputInterceptor.GlobalInputInterceptor;
                // From here on, every mouse event anywhere goes to intMouse_OnMouseActivity, which
                // cancels the menu on a left click outside it.
                m_InputMonitor.OnMouseActivity += new MouseEventHandler(intMouse_OnMouseActivity);
            }
        }

        void ColorPickerMenu_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every way of closing ends here, whether by swatch, None, Escape or an outside click,
            // so the monitor is always released once the form is gone.
            EndMonitor();
        }

        /// <summary>
        /// A second call finds m_InputMonitor null and does nothing. This matters because
        /// moreColorsButton_Click calls it and then FormClosed calls it again.
        /// </summary>
        private void EndMonitor()
        {
            if (m_InputMonitor != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in ColorPickerMenu_Load. The handler is removed before the
                // interceptor is ended.
                m_InputMonitor.OnMouseActivity -= new MouseEventHandler(intMouse_OnMouseActivity);
                m_InputMonitor = null;
                InputInterceptor.EndInputInterceptor();
            }            
        }

        /// <summary>
        /// Only a left-button event outside the form cancels it; mouse movement and other buttons
        /// fall through the early returns.
        /// </summary>
        void intMouse_OnMouseActivity(object sender, MouseEventArgs e)
        {
            if (e == null)
                return;

            // mouse isn't pressed
            if (e.Button != MouseButtons.Left)
                return;

            // is mouse inside this control region?
            if (e.X > Bounds.X && e.Y > Bounds.Y && e.X < Bounds.X + Bounds.Width && e.Y < Bounds.Y + Bounds.Height)
                return;

            // The comparisons are strict, so a click exactly on the form's left or top edge also
            // counts as outside. Closing goes through cancelButton_Click, so the result is Cancel,
            // the same as Escape.
            cancelButton_Click(this, new EventArgs());
        }


        /// <summary>
        /// Build the palette from the colors
        /// </summary>
        private void BuildPalette()
        {
            // initialize the panels themselves
            byte _panelWidth = FIXED_ITEMS_SIZE;
            byte _panelHeight = FIXED_ITEMS_SIZE;
            byte _panelGap = FIXED_ITEMS_DISTANCE;
            byte _initialX = FIXED_BORDER_SIZE;
            int _currentX = _initialX;
            // With the None button the grid starts 27 pixels lower, at y 32 instead of 5, which
            // leaves room for that button at y 5.
            int _currentY = _initialX + FIXED_T_BUTTON_FACTOR_W;

            // One ToolTip holds the texts for all 35 panels.
            ToolTip m_Tooltip = new ToolTip();

            for (int i = 0; i < FIXED_MAX_ITEMS; i++)
            {
                // Keeps the loop from running past the arrays, which each hold 35 entries.
                if (i >= panel.Length)
                    break;

                panel[i] = new Panel();
                panel[i].Height = _panelHeight;
                panel[i].Width = _panelWidth;
                // The location is taken from the running position before it is advanced below, so
                // each advance prepares the next panel.
                panel[i].Location = new Point(_currentX, _currentY);
                m_Tooltip.SetToolTip(panel[i], colorName[i]);
                Controls.Add(panel[i]);

                // Wraps after seven panels. The step is 24 and the limit 6 * 24 = 144, so x runs
                // 5, 29, 53, 77, 101, 125, 149, and after 149 the next panel returns to x 5 one
                // row lower. Five rows end at y 121, above the More colors button at 126.
                if (_currentX < (FIXED_ITEMS_PER_ROW - 1) * (_panelWidth + _panelGap))
                {
                    _currentX += _panelWidth + _panelGap;
                }
                else
                { 
                    _currentX = _initialX;
                    _currentY += _panelHeight + _panelGap;
                }

                // This BackColor is the value OnMouseUpPanel later returns as the selected color.
                panel[i].BackColor = color[i];

                // Hover and press only redraw the border; the choice itself is made on MouseUp.
                panel[i].MouseEnter += new System.EventHandler(this.OnMouseEnterPanel);
                panel[i].MouseLeave += new System.EventHandler(this.OnMouseLeavePanel);
                panel[i].MouseDown += new MouseEventHandler(this.OnMouseDownPanel);
                panel[i].MouseUp += new MouseEventHandler(this.OnMouseUpPanel);

                // Each repaint draws the plain border, replacing any highlight the mouse handlers
                // drew.
                panel[i].Paint += new PaintEventHandler(this.OnPanelPaint);
            }
        }
        #endregion

        #region Event-Handles
        /// <summary>
        /// Event handle for more colors button click
        /// </summary>
        private void moreColorsButton_Click(object sender, EventArgs e)
        {
            // The monitor is ended first. Otherwise left clicks inside the modal full dialog,
            // which lie outside this form's bounds, would trigger the outside-click cancel and
            // close the menu underneath.
            EndMonitor();
            m_ColorSelectDlg.ShowAdvancedMode = true;
            // The full dialog's result becomes this form's result, so a cancel there reads as
            // Cancel here. Close then dismisses the menu.
            DialogResult = m_ColorSelectDlg.ShowDialog();
            Close();
        }

        /// <summary>
        /// Event Handle if the cancel Button is pressed
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // This is also the target of the hidden button set as the form's CancelButton, so
            // Escape and outside clicks both end here with Cancel.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// When OnMouseEnter raise, painting the panel edges
        /// </summary>
        private void OnMouseEnterPanel(object sender, EventArgs e)
        {
            DrawPanel(sender, 1); //ShowPanelHighlight
        }

        /// <summary>
        /// When OnMouseLeave raise, painting the panel edges
        /// </summary>
        private void OnMouseLeavePanel(object sender, EventArgs e)
        {
            DrawPanel(sender, 0); //ExitingPanel
        }

        /// <summary>
        /// When OnMouseDown raise, painting the panel edges
        /// </summary>
        private void OnMouseDownPanel(object sender, MouseEventArgs e)
        {
            DrawPanel(sender, 2); // PressButton
        }

        /// <summary>
        /// When OnMouseUp raise, painting the panel edges
        /// </summary>
        private void OnMouseUpPanel(object sender, MouseEventArgs e)
        {
            // The choice is made on release rather than on press. The sender's BackColor is the
            // chosen value, and OK tells the caller to read SelectedColor.
            Panel p = (Panel)sender;
            m_ColorSelectDlg.SelectedColor = p.BackColor;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnSelectTransparentClick(object sender, EventArgs e)
        {
            // Color.Transparent is written as the result of the None choice, together with OK.
            m_ColorSelectDlg.SelectedColor = Color.Transparent;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #region Paint Functions

        /// <summary>
        /// Draw the visual state of the button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="state"></param>
        private void DrawPanel(object sender, byte state)
        {
            // Draws through CreateGraphics, so the border appears at once, outside a paint cycle,
            // but is not kept. The next Paint redraws the default state.
            Panel p = (Panel)sender;
            Graphics g = p.CreateGraphics();

            Pen UpperSidePen, BottomSidePen;

            // set the border of the state
            if (state == 1) //ShowPanelHighlight
            {
                // State 1, hover: a light top and left with a dark bottom and right give a raised
                // look.
                UpperSidePen = new Pen(SystemColors.ControlLightLight);
                BottomSidePen = new Pen(SystemColors.ControlDarkDark);
            }
            else if (state == 2) //PressButton
            {
                // State 2, pressed: the two colors are swapped for a sunken look.
                UpperSidePen = new Pen(SystemColors.ControlDarkDark);
                BottomSidePen = new Pen(SystemColors.ControlLightLight);
            }
            else //ExitingPanel
            {
                // Any other state, including 0, draws a flat border in one color.
                UpperSidePen = new Pen(SystemColors.ControlDark);
                BottomSidePen = new Pen(SystemColors.ControlDark);
            };

            // draws the border
            Rectangle ps = p.ClientRectangle;
            // ClientRectangle's Right and Bottom lie one past the last pixel, so 1 is subtracted.
            // For a 20-pixel panel the border covers pixels 0 to 19.
            Point upperLeft = new Point(ps.Left, ps.Top);
            Point upperRight = new Point(ps.Right - 1, ps.Top);
            Point bottomLeft = new Point(ps.Left, ps.Bottom - 1);
            Point bottomRight = new Point(ps.Right - 1, ps.Bottom - 1);

            // The upper pen draws the top and left edges and the bottom pen the right and bottom
            // edges. That split is what makes states 1 and 2 look raised or sunken.
            g.DrawLine(UpperSidePen, upperLeft, upperRight);
            g.DrawLine(UpperSidePen, upperLeft, bottomLeft);
            g.DrawLine(BottomSidePen, upperRight, bottomRight);
            g.DrawLine(BottomSidePen, bottomLeft, bottomRight);

            // The pens and the Graphics object are created on every call, so each is disposed
            // here.
            UpperSidePen.Dispose();
            BottomSidePen.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// replaces the orginal panel skin to our custom panel design
        /// </summary>
        void OnPanelPaint(object sender, PaintEventArgs e)
        {
            DrawPanel(sender, 0); // DefaultState
        }  
        #endregion
    }
}
