/*
 * Draws a combo-box look-alike. Clicking its arrow opens a SelectShipmentMethodFrm as a modal
 * popup below the control, and the control then shows the chosen shipment's name as its text.
 * Shipments, Shipment and ShipmentGroup pass straight through to that single popup, so the control
 * and the popup share one selection state. The popup's ShipmentSelecting and ShipmentSelected
 * events are relayed as the control's own events, and SelectShipment drives the same two handlers
 * from code without showing the popup. CalculateLayout splits the client area into a text
 * rectangle and a square arrow rectangle, which painting and mouse hit tests depend on. The mouse
 * handlers move the arrow between Normal, Hot and Pressed states for painting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using CrossPlatform;
using TelbeLia.Utilities;
using TelbeLia.Shipment;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
    public partial class SelectShipmentMethodCtrl : System.Windows.Forms.UserControl
    {
        private const int m_minHeight = 38;
        private const int m_minWidth = 40;

        #region Member Variables

        /// <summary>
        /// Cleared and refilled on every hover, and disposed together with the popup in Dispose.
        /// </summary>
        private ToolTip m_toolTip = new ToolTip();

        /// <summary>
        /// One popup is created with the control and reused for every drop-down, so its selection
        /// persists between openings.
        /// </summary>
        private SelectShipmentMethodFrm m_selectShipmentMethodFrm = new SelectShipmentMethodFrm();

        /// <summary>
        /// Passed to ComboBoxRenderer when painting. The text box state is toggled on mouse down
        /// and reset to Normal once the popup closes; the arrow state follows mouse moves, presses,
        /// releases and leaving.
        /// </summary>
        private System.Windows.Forms.VisualStyles.ComboBoxState m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
        private System.Windows.Forms.VisualStyles.ComboBoxState m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;

        /// <summary>
        /// The SelectShipmentCtrl can show and hide a ShipmentMethodSelectForm
        /// when the user clicks on the dropdown button. The m_isActivated value
        /// shows if the ShowShipmentSelectForm-function has been called. The function
        /// is sometimes called even though the user is not activating the form through
        /// a mouse click.
        /// </summary>
        private bool m_isActivated = false;
        /// <summary>
        /// Set only by CalculateLayout. Until it runs both are empty, so Contains never matches and
        /// mouse presses on the arrow do nothing.
        /// </summary>
        private System.Drawing.Rectangle m_arrowButtonRectangle;
        private System.Drawing.Rectangle m_topTextBoxRectangle;

        #endregion

        public SelectShipmentMethodCtrl()
        {
            InitializeComponent();

            // The designer gets fixed text, while at run time the text comes from Global.Text.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                Text = "Select shipment";
            }
            else
            {
                Text = Global.Text(ApplicationTextsId.ShipmentButtonTextAfterPress);
            }

            // Subscribed once for the life of the control, so every selection made in the popup
            // reaches the handlers below.
            m_selectShipmentMethodFrm.ShipmentSelecting += new ShipmentSelectingHandler(m_selectShipmentMethodFrm_ShipmentSelecting);
            m_selectShipmentMethodFrm.ShipmentSelected += new ShipmentSelectedHandler(m_selectShipmentMethodFrm_ShipmentSelected);
        }

        #region Events that is thrown when the selection of shipment method changes.

        /// <summary>
        /// A Shipment has been selected, change the Text with the selected
        /// shipments text and redraw the control
        /// </summary>
        /// <param name="sender">the calling class</param>
        /// <param name="group">the group of the selected shipment</param>
        /// <param name="shipment">the selected shipment</param>
        private void m_selectShipmentMethodFrm_ShipmentSelected(object sender, ShipmentGroup group, Shipment shipment)
        {
            // Reads the shared Shipment property rather than the shipment argument; SelectShipment
            // sets that property just before calling here, so the two agree.
            if (Shipment != null)
            {
                Text = Shipment.Name;
            }
            else
            {
                Text = Global.Text(ApplicationTextsId.ShipmentButtonTextAfterPress);
            }
            Invalidate();

            // Relays the event with this control as the sender, whatever sender the popup passed.
            if (ShipmentSelected != null)
            {
                ShipmentSelected(this, group, shipment);
            }
        }

        private bool m_selectShipmentMethodFrm_ShipmentSelecting(object sender, ShipmentGroup group, Shipment shipment)
        {
            // With no subscriber, the selection is allowed.
            bool returnValue = true;
            if (ShipmentSelecting != null)
            {
                returnValue = ShipmentSelecting(this, group, shipment);
            }
            return returnValue;
        }

        #endregion

        public event ShipmentSelectingHandler ShipmentSelecting;

        public event ShipmentSelectedHandler ShipmentSelected;

        /// <summary>
        /// SelectShipment
        /// 
        /// This is the actual call used to test the ShipmentSelecting and
        /// ShipmentSelected events.
        /// </summary>
        public bool SelectShipment(int group, int item)
        {
            // Checks run in order: a null list, then a group index at or past the count, then an
            // item index at or past that group's count. For example, with 2 groups, group 2 fails
            // with a message and returns false. A negative index is not caught here, and the list
            // indexer throws.
            if (Shipments == null)
            {
                Tracer.SetLastError("Shipments are NULL");
                return false;
            }
            else if (Shipments.Count <= group)
            {
                Tracer.SetLastError("Group index " + group
                    + " is out of range. there are " + Shipments.Count + " shipments");
                return false;
            }
            else if (Shipments[group].Items.Count <= item)
            {
                Tracer.SetLastError("Item index " + item
                    + " is out of range. there are " + Shipments[group].Items.Count + " shipments");
                return false;
            }

            ShipmentGroup shipmentGroup = Shipments[group];
            Shipment shipment = Shipments[group].Items[item];

            Tracer.Trace("SelectShipment (" + group + "," + item + "): found "
                            + shipment.Name + "for selection");

            // Gives ShipmentSelecting subscribers a veto; on false, the current Shipment stays
            // unchanged.
            if (!m_selectShipmentMethodFrm_ShipmentSelecting(null, shipmentGroup, shipment))
            {
                Tracer.Trace("SelectShipment (" + group + "," + item + "): ShipmentSelecting returned false");
                return false;
            }
            else
            {
                Tracer.Trace("SelectShipment (" + group + "," + item + "): ShipmentSelecting returned true");
            }

            // Writes the popup's Shipment, then runs the same handler a popup selection would,
            // which updates the text, repaints and raises ShipmentSelected. ShipmentGroup is not
            // changed here.
            Shipment = shipment;
            m_selectShipmentMethodFrm_ShipmentSelected(null, shipmentGroup, shipment);
            return true;
        }

        /// <summary>
        /// Either the selected shipment's name or the default text set in the constructor.
        /// </summary>
        public string ShipmentText
        {
            get { return Text; }
        }
        public List<ShipmentGroup> Shipments
        {
            get { return m_selectShipmentMethodFrm.Shipments; }
            set { m_selectShipmentMethodFrm.Shipments = value; }
        }
        public Shipment Shipment
        {
            get { return m_selectShipmentMethodFrm.Shipment; }
            set { m_selectShipmentMethodFrm.Shipment = value; }
        }
        public ShipmentGroup ShipmentGroup
        {
            get { return m_selectShipmentMethodFrm.ShipmentGroup; }
            set { m_selectShipmentMethodFrm.ShipmentGroup = value; }
        }

        /// <summary>
        /// Calculates the the layout of the Combobox, includin the
        /// position of the text box and the arrow
        /// </summary>
        private void CalculateLayout()
        {
            int padding = 1;

            // Example for the designer size of 317x28: buttonWidth = min(317,28) - 2 = 26,
            // textBoxWidth = 317 - 26 - 3 = 288 and arrowHeight = 26. Left to right, the text box
            // is (1,1,288,26) and the arrow is (290,1,26,26), leaving one pixel before the right
            // edge. Right to left, the arrow sits at x 1 and the text box at x 28.
            int buttonWidth = Math.Min(ClientRectangle.Width, ClientRectangle.Height)
                - 2 * padding;
            int textBoxWidth = ClientRectangle.Width - buttonWidth - 3 * padding;
            int arrowHeight = ClientRectangle.Height - 2 * padding;

            if (RightToLeft == RightToLeft.Yes)
            {
                m_topTextBoxRectangle = new Rectangle(
                    padding + buttonWidth + padding, padding, textBoxWidth, arrowHeight);
                m_arrowButtonRectangle = new Rectangle(padding, padding, buttonWidth, buttonWidth);
            }
            else
            {
                m_topTextBoxRectangle = new Rectangle(padding, padding, textBoxWidth,
                    arrowHeight);
                m_arrowButtonRectangle = new Rectangle(
                    padding + textBoxWidth + padding, padding, buttonWidth, buttonWidth);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CalculateLayout();
        }

        /// <summary>
        /// Layout must be recomputed before the repaint, or the arrow would be drawn and hit-tested
        /// at its old size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CalculateLayout();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // True when visual styles are available; otherwise the control is drawn by hand with
            // ControlPaint and GDI+.
            if (ComboBoxRenderer.IsSupported)
            {
                TextFormatFlags textFlags;

                if (RightToLeft == RightToLeft.Yes)
                {
                    textFlags = TextFormatFlags.Right | TextFormatFlags.RightToLeft |
                        TextFormatFlags.TextBoxControl;
                }
                else
                {
                    textFlags = TextFormatFlags.TextBoxControl;
                }

                // The whole client rectangle is drawn as the box, with the text placed inside the
                // text rectangle.
                ComboBoxRenderer.DrawTextBox(e.Graphics, ClientRectangle, Text, Font,
                    m_topTextBoxRectangle, textFlags, m_textBoxState);

                ComboBoxRenderer.DrawDropDownButton(e.Graphics,
                    m_arrowButtonRectangle, m_arrowState);
            }
            else
            {
                // Draw borders
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    SystemColors.ControlText, ButtonBorderStyle.Solid);

                // Draw text box
                StringFormat stringFormat = StringFormat.GenericDefault;

                // Both branches keep the text on one line and vertically centered; in the
                // right-to-left branch, Near puts it against the right edge.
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

                e.Graphics.DrawString(Text, Font, SystemBrushes.ControlText,
                    m_topTextBoxRectangle, stringFormat);
                stringFormat.Dispose();

                // Draw buttons
                ControlPaint.DrawComboButton(e.Graphics, m_arrowButtonRectangle,
                    ToButtonState(m_arrowState));

                // ToButtonState maps Hot to Normal, so a focus rectangle inset by the 3D border
                // size is what shows the hover here.
                if (m_arrowState == System.Windows.Forms.VisualStyles.ComboBoxState.Hot)
                {
                    Rectangle innerRectangle = new Rectangle(m_arrowButtonRectangle.Location, m_arrowButtonRectangle.Size);
                    innerRectangle.Inflate(-SystemInformation.Border3DSize.Width, -SystemInformation.Border3DSize.Height);
                    ControlPaint.DrawFocusRectangle(e.Graphics, innerRectangle);
                }
            }
        }

        protected ButtonState ToButtonState(System.Windows.Forms.VisualStyles.ComboBoxState comboBoxState)
        {
            switch (comboBoxState)
            {
                // Hot and any unknown state both become Normal, because ButtonState has no hover
                // value.
                case System.Windows.Forms.VisualStyles.ComboBoxState.Normal:
                    return ButtonState.Normal;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Hot:
                    return ButtonState.Normal;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Pressed:
                    return ButtonState.Pushed;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Disabled:
                    return ButtonState.Inactive;
                default:
                    return ButtonState.Normal;
            }
        }

        /// <summary>
        /// This key is used to Press the drop down box. It doesn't really do anything
        /// but it's the way it was supposed to work...
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Each press inside the arrow flips m_isActivated and shows the text box pressed when
            // it becomes true. ShowSelectShipmenForm resets the flag after the popup closes, so a
            // normal click starts from false.
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                if (m_isActivated == false)
                {
                    m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                    m_isActivated = true;
                }
                else
                {
                    m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    m_isActivated = false;
                }
                Invalidate(m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// When the button is pressed, show the Select Shipment form.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The popup opens only when the release is inside the arrow; a press released
            // elsewhere leaves it closed.
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                Invalidate(m_arrowButtonRectangle);

                ShowSelectShipmenForm();
            }
        }

        /// <summary>
        /// This key is used to toggle the HotArrowButtonTrack
        /// It doesn't really do anything
        /// but it's the way it was supposed to work...
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The arrow area is repainted only when its state actually changes, not on every mouse
            // move.
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Hot)
                {
                    m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Hot;
                    Invalidate(m_arrowButtonRectangle);
                }
            }
            else
            {
                if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Normal)
                {
                    m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    Invalidate(m_arrowButtonRectangle);
                }
            }
        }

        /// <summary>
        /// When the mouse leaves the control reset the HotButtonValue.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving the control clears the hot look even if the last move event was over the
            // arrow.
            if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Normal)
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                Invalidate(m_arrowButtonRectangle);
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            string toolTipText = string.Empty;
            // With nothing selected, the tip is fixed text; otherwise the popup's static formatter
            // builds it from the current shipment.
            if (Shipment == null)
            {
                toolTipText = "Select shipment";
            }
            else
            {
                toolTipText = GetToolTipText(Shipment);
            }

            // Clearing first ensures only the newest tip is attached to the control.
            m_toolTip.RemoveAll();
            m_toolTip.SetToolTip(this, toolTipText);
        }

        private string GetToolTipText(Shipment shipment)
        {
            string toolTipText = string.Empty;
            toolTipText = SelectShipmentMethodFrm.GetToolTipText(shipment);
            return toolTipText;
        }

        /// <summary>
        /// Displays the Shipment selection form.
        /// </summary>
        private void ShowSelectShipmenForm()
        {
            // Owner for the modal popup, or null if the control is not on a form.
            Form parentForm = FindForm();

            // Copies direction, font, list and current selection onto the popup before every show,
            // so it matches the control each time it opens.
            m_selectShipmentMethodFrm.RightToLeft = RightToLeft;
            m_selectShipmentMethodFrm.RightToLeftLayout = RightToLeft == RightToLeft.Yes;
            m_selectShipmentMethodFrm.Font = Font;
            m_selectShipmentMethodFrm.Shipments = Shipments;
            m_selectShipmentMethodFrm.Shipment = Shipment;
            Size selectShipmentFrmSize = m_selectShipmentMethodFrm.Size;

            int left = 0;
            int top = 0;
            // Left, Right and Bottom are in the parent's client coordinates, so
            // Parent.PointToScreen converts them to screen coordinates. Right to left, the popup's
            // right edge lines up with the control's right edge; otherwise the left edges line up,
            // and the top always sits at the control's bottom.
            if (RightToLeft == RightToLeft.Yes)
            {
                Point rightBottomCorner = Parent.PointToScreen(new Point(Right, Bottom));
                left = rightBottomCorner.X - selectShipmentFrmSize.Width;
                top = rightBottomCorner.Y;
            }
            else
            {
                Point leftBottomCorner = Parent.PointToScreen(new Point(Left, Bottom));
                left = leftBottomCorner.X;
                top = leftBottomCorner.Y;
            }

            Rectangle workArea = Screen.FromControl(this).WorkingArea;
            // Keeps the popup inside the working area of the screen that shows this control.
            // Example: an area 1920 wide and a popup 400 wide, placed at left 1700, gives
            // min(1700,1520) = 1520, then max(1520,0) = 1520. If the popup is wider than the area,
            // Max runs last, so it lines up with the area's left edge.
            left = Math.Max(Math.Min(left, workArea.Right - selectShipmentFrmSize.Width),
                workArea.Left);
            top = Math.Max(Math.Min(top, workArea.Bottom - selectShipmentFrmSize.Height),
                workArea.Top);

            m_selectShipmentMethodFrm.Location = new Point(left, top);

            // Blocks until the popup closes. Only then are the text box state and m_isActivated
            // reset, and the whole control repainted to show any new text.
            m_selectShipmentMethodFrm.ShowDialog(parentForm);

            m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
            m_isActivated = false;

            Invalidate();
        }
    }
}
