/*
 * A UserControl drawn to look like a combo box: pressing and releasing on its arrow opens a
 * SelectSelfDeliveryFrm dialog placed under the control, and the chosen row's values become the
 * control's text. The control owns one dialog instance. Its selection properties read and write
 * that dialog directly, and it forwards the dialog's two events with itself as sender.
 * CalculateLayout splits the client area into a text rectangle and a square arrow rectangle, and
 * both painting and mouse hit-testing use them. The mouse handlers set the arrow and text-box
 * states that OnPaint draws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace AlbumMaker
{
    public class SelectSelfDeliveryCtrl : UserControl
    {
        const int m_minHeight = 38;
        const int m_minWidth = 40;

        #region events
        /// <summary>
        /// Raised from the dialog's own Selecting event. The subscriber's bool result is handed
        /// back to the dialog, and with no subscriber the dialog gets true.
        /// </summary>
        public event SelfDeliverySelectingHandler SelfDeliverySelecting;
        public event SelfDeliverySelectedHandler SelfDeliverySelected;
        #endregion

        #region properties
        /// <summary>
        /// These three properties keep no copy of their own. Each one reads and writes the owned
        /// dialog, so they work only because the dialog is created when the field is initialized.
        /// </summary>
        public DataTable SelectedTable
        {
            get { return m_selectSelfDeliveryFrm.SelectedTable; }
            set { m_selectSelfDeliveryFrm.SelectedTable = value; }
        }

        public DataRow SelectedRow
        {
            get { return m_selectSelfDeliveryFrm.SelectedRow; }
            set { m_selectSelfDeliveryFrm.SelectedRow = value; }
        }

        public DataSet SelfDeliveryItems
        {
            get { return m_selectSelfDeliveryFrm.SelfDeliveryItems; }
            set { m_selectSelfDeliveryFrm.SelfDeliveryItems = value; }
        }
        #endregion

        #region private data

        /// <summary>
        /// Created once and reused for every ShowDialog call, then disposed together with the
        /// control.
        /// </summary>
        private SelectSelfDeliveryFrm m_selectSelfDeliveryFrm = new SelectSelfDeliveryFrm();
        private ToolTip m_toolTip = new ToolTip();
        /// <summary>
        /// Drawn by the visual-style text box. It is Pressed while m_isActivated is true and goes
        /// back to Normal when the dialog closes.
        /// </summary>
        private ComboBoxState m_textBoxState = ComboBoxState.Normal;
        /// <summary>
        /// Normal, Hot (mouse over the arrow) or Pressed (mouse down on the arrow).
        /// </summary>
        private ComboBoxState m_arrowState = ComboBoxState.Normal;
        /// <summary>
        /// Both rectangles stay empty until CalculateLayout runs, and until then no mouse position
        /// hits the arrow.
        /// </summary>
        private Rectangle m_arrowButtonRectangle;
        private Rectangle m_topTextBoxRectangle;
        /// <summary>
        /// Flipped on each mouse-down inside the arrow and cleared once the dialog has closed.
        /// </summary>
        private bool m_isActivated = false;
        #endregion

        #region Constructors
        public SelectSelfDeliveryCtrl()
        {
            InitializeComponent();
            // In design mode a literal caption is used instead of the ApplicationTexts lookup.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                Text = "Select self delivery method";
            }
            else
            {
                Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63149);
            }

            // Subscribed once here, so each dialog event reaches this control a single time.
            m_selectSelfDeliveryFrm.SelfDeliverySelecting += new SelfDeliverySelectingHandler(m_selectSelfDeliveryFrm_SelfDeliverySelecting);
            m_selectSelfDeliveryFrm.SelfDeliverySelected += new SelfDeliverySelectedHandler(m_selectSelfDeliveryFrm_SelfDeliverySelected);
 
        }

        #endregion

        #region "Selected" events
        /// <summary>
        /// Builds the text from SelectedRow, which is read back from the dialog, joining every
        /// non-null item with ", ". A DBNull item is not null and gives an empty string, so items
        /// "Pickup", DBNull, "Store 4" give "Pickup, , Store 4". When no row is set, text 63151 is
        /// shown instead.
        /// </summary>
        private void m_selectSelfDeliveryFrm_SelfDeliverySelected(object sender, DataSet dataSet, DataTable dataTable, DataRow dataRow)
        {
            if (SelectedRow != null)
            {
                string values = string.Empty;
                foreach (object value in SelectedRow.ItemArray)
                {
                    if (value != null)
                    {
                        values += value.ToString() + ", ";
                    }
                }
                // Trim removes every leading and trailing ',' and ' ' character, not just the
                // final separator. "Pickup, Store 4, " becomes "Pickup, Store 4".
                values = values.Trim(", ".ToCharArray()); // Remove ", " at the end
                Text = values;
            }
            else
            {
                Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63151);
            }
            Invalidate();

            // Re-raised after the text is updated, so handlers see the new Text.
            if (SelfDeliverySelected != null)
            {
                SelfDeliverySelected(this, dataSet, dataTable, dataRow);
            }

        }
        #endregion

        #region "Selecting" events
        /// <summary>
        /// Returns true unless a subscriber returns false.
        /// </summary>
        private bool m_selectSelfDeliveryFrm_SelfDeliverySelecting(object sender, DataSet dataSet, DataTable dataTable, DataRow dataRow)
        {
            bool allowed = true;

            if (SelfDeliverySelecting != null)
            {
                allowed = SelfDeliverySelecting(this, dataSet, dataTable, dataRow);
            }

            return allowed;
        }
        #endregion

        #region OnLoad / OnResize
        /// <summary>
        /// The arrow is a square whose side is the smaller client dimension minus both borders, and
        /// the text area gets what is left after three one-pixel borders. At 317x28 the side is 26
        /// and innerWidth is 317-26-3 = 288. Left to right, the text is at (1,1,288,26) and the
        /// arrow at (290,1,26,26). Right to left, the arrow is at (1,1) and the text starts at x =
        /// 28.
        /// </summary>
        private void CalculateLayout()
        {
            const int border = 1;
            int width = Math.Min(ClientRectangle.Width, ClientRectangle.Height) - 2 * border;
            int innerWidth = ClientRectangle.Width - width - 3 * border;
            int innerHeight = ClientRectangle.Height - 2 * border;

            if (RightToLeft == RightToLeft.Yes)
            {
                m_topTextBoxRectangle = new Rectangle(border + width + border, border, innerWidth, innerHeight);
                m_arrowButtonRectangle = new Rectangle(border, border, width, width);
            }
            else
            {
                m_topTextBoxRectangle = new Rectangle(border, border, innerWidth, innerHeight);
                m_arrowButtonRectangle = new Rectangle(border + innerWidth + border, border, width, width);
            }
        }

        /// <summary>
        /// Layout is computed before the first paint so that drawing and hit-testing have real
        /// rectangles.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CalculateLayout();
        }

        /// <summary>
        /// Recomputes the rectangles and repaints the whole control, because both areas move with
        /// the size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CalculateLayout();
            Invalidate();
        }
        #endregion

        #region OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {

            base.OnPaint(e);
            // IsSupported is false when visual styles are not available. The control is then drawn
            // with the classic ControlPaint helpers.
            if (ComboBoxRenderer.IsSupported)
            {
                TextFormatFlags textFormatFlags;
                if (RightToLeft == RightToLeft.Yes)
                {
                    textFormatFlags = TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.TextBoxControl;
                }
                else
                {
                    textFormatFlags = TextFormatFlags.TextBoxControl;
                }
                // The whole client rectangle is the text box bounds and m_topTextBoxRectangle is
                // where the text goes. m_textBoxState shows whether the control is activated.
                ComboBoxRenderer.DrawTextBox(e.Graphics, ClientRectangle, Text, Font, m_topTextBoxRectangle, textFormatFlags, m_textBoxState);

                ComboBoxRenderer.DrawDropDownButton(e.Graphics, m_arrowButtonRectangle, m_arrowState);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlText, ButtonBorderStyle.Solid);


                // Both directions center the text vertically, align it Near and disable wrapping.
                // DirectionRightToLeft makes Near mean the right edge.
                StringFormat stringFormat = StringFormat.GenericDefault;
                if (RightToLeft == RightToLeft.Yes)
                {
                    stringFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Near; 
                }
                else
                {
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Near;
                }
                e.Graphics.DrawString(Text, Font, SystemBrushes.ControlText, m_topTextBoxRectangle, stringFormat);
                stringFormat.Dispose();

                ControlPaint.DrawComboButton(e.Graphics, m_arrowButtonRectangle, ToButtonState(m_arrowState));
                // ToButtonState maps Hot to Normal, so in classic drawing hover is shown only by a
                // focus rectangle inset by the 3D border size.
                if (m_arrowState == ComboBoxState.Hot)
                {
                    Rectangle rectangle = new Rectangle(m_arrowButtonRectangle.Location, m_arrowButtonRectangle.Size);
                    rectangle.Inflate(-SystemInformation.Border3DSize.Width, -SystemInformation.Border3DSize.Height);
                    ControlPaint.DrawFocusRectangle(e.Graphics, rectangle);
                }
            }
        }

        /// <summary>
        /// Converts a visual-style state for ControlPaint: Pressed becomes Pushed, Disabled becomes
        /// Inactive, and Normal, Hot and any other value become Normal.
        /// </summary>
        protected ButtonState ToButtonState(ComboBoxState comboBoxState)
        {
            ButtonState buttonState;
            switch (comboBoxState)
            {
                case ComboBoxState.Normal:
                    buttonState = ButtonState.Normal;
                    break;

                case ComboBoxState.Hot:
                    buttonState = ButtonState.Normal;
                    break;

                case ComboBoxState.Pressed:
                    buttonState = ButtonState.Pushed;
                    break;

                case ComboBoxState.Disabled:
                    buttonState = ButtonState.Inactive;
                    break;

                default:
                    buttonState = ButtonState.Normal;
                    break;

            } // switch (comboBoxState)
            return buttonState;
        }
        #endregion

        #region OnMouse....
        /// <summary>
        /// Only a press inside the arrow counts. Each press toggles activation and the text-box
        /// state. Only the arrow area is repainted here, and the whole control is repainted after
        /// the dialog closes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = ComboBoxState.Pressed;

                if (!m_isActivated)
                {
                    m_textBoxState = ComboBoxState.Pressed;
                    m_isActivated = true;
                }
                else
                {
                    m_textBoxState = ComboBoxState.Normal;
                    m_isActivated = false;
                }

                Invalidate(m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// The dialog opens only if the button is released inside the arrow. A press that is
        /// dragged out and released elsewhere leaves the activation flag toggled.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = ComboBoxState.Normal;
                Invalidate(m_arrowButtonRectangle);
                ShowSelectShipmenForm();
            }
        }

        /// <summary>
        /// Repaints only when the state actually changes, so ordinary mouse movement causes no
        /// redraw. Moving over the arrow while the button is held replaces Pressed with Hot.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                if (m_arrowState != ComboBoxState.Hot)
                {
                    m_arrowState = ComboBoxState.Hot;
                    Invalidate(m_arrowButtonRectangle);
                }
            }
            else
            {
                if (m_arrowState != ComboBoxState.Normal)
                {
                    m_arrowState = ComboBoxState.Normal;
                    Invalidate(m_arrowButtonRectangle);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (m_arrowState != ComboBoxState.Normal)
            {
                m_arrowState = ComboBoxState.Normal;
                Invalidate(m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// When a table or row is selected, the tooltip comes from the dialog's static
        /// GetToolTipText. Otherwise it is text 63151, the same text shown when a selection is
        /// cleared. RemoveAll drops the previous tip before the new one is set.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            string toolTip = string.Empty;
            if ((SelectedTable != null) || (SelectedRow != null))
            {
                toolTip = SelectSelfDeliveryFrm.GetToolTipText(SelectedTable, SelectedRow);
            }
            else
            {
                toolTip = TelbeLia.Utilities.ApplicationTexts.Global.Text(63151);
            }

            m_toolTip.RemoveAll();
            m_toolTip.SetToolTip(this, toolTip);
        }
        #endregion

        /// <summary>
        /// Copies direction and font to the dialog before placing it. Left, Right and Bottom are in
        /// parent coordinates, so Parent.PointToScreen converts them. Left to right, the dialog's
        /// left edge sits under the control's left edge. Right to left, its right edge lines up
        /// with the control's right edge.
        /// </summary>
        private void ShowSelectShipmenForm()
        {
            Form myForm = FindForm();
            m_selectSelfDeliveryFrm.RightToLeft = RightToLeft;
            m_selectSelfDeliveryFrm.RightToLeftLayout = (RightToLeft == RightToLeft.Yes);
            m_selectSelfDeliveryFrm.Font = Font;
            Size size = m_selectSelfDeliveryFrm.Size;
            int x = 0;
            int y = 0;

            if (RightToLeft == RightToLeft.Yes)
            {
                Point point = Parent.PointToScreen(new Point(Right, Bottom));
                x = point.X - size.Width;
                y = point.Y;
            }
            else
            {
                Point point = Parent.PointToScreen(new Point(Left, Bottom));
                x = point.X;
                y = point.Y;
            }

            Rectangle workingArea = Screen.FromControl(this).WorkingArea;
            // Clamps the dialog into the screen's working area. If the area runs from 0 to 1920
            // and the dialog is 400 wide, x = 1700 becomes min(1700, 1520) = 1520. If the dialog
            // is wider than the area, Max lets the left edge win.
            x = Math.Max(Math.Min(x, workingArea.Right - size.Width), workingArea.Left);
            y = Math.Max(Math.Min(y, workingArea.Bottom - size.Height), workingArea.Top);
            m_selectSelfDeliveryFrm.Location = new Point(x, y);

            // ShowDialog is modal and owned by the containing form, so the state reset below runs
            // only after the dialog closes.
            m_selectSelfDeliveryFrm.ShowDialog(myForm);
            m_textBoxState = ComboBoxState.Normal;
            m_isActivated = false;
            Invalidate();
        }

        #region Dispose
        /// <summary>
        /// Also disposes the dialog and tooltip, which this control created and owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                m_selectSelfDeliveryFrm.Dispose();
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer Code
        /// <summary>
        /// Sets the default size of 317x28 with font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectSelfDeliveryCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SelectSelfDeliveryCtrl";
            this.Size = new System.Drawing.Size(317, 28);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// No assignment to it appears in this class, and Dispose checks it for null before
        /// disposing.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
