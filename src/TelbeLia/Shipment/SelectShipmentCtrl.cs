/*
 * Provides an owner-drawn, combo-box-like control that shows the current shipment's name and opens
 * a modal selection form when its drop-down arrow is clicked. CalculateLayout splits the client
 * area into a text-box rectangle and a square arrow rectangle, and the paint and mouse handlers
 * share them. The mouse handlers update the arrow and text-box visual states and invalidate the
 * control so OnPaint redraws them. When the user confirms the form, the chosen shipment and group
 * are copied back and the ShipmentSelected event is raised.
 */
namespace TelbeLia.Shipment
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    
    public class SelectShipmentCtrl : UserControl
    {
        private const int minHeight = 38;
        private const int minWidth = 40;
        private IContainer components = null;
        private ShipmentSelectedDelegate shipmentSelected;
        /// <summary>
        /// Hit-test area and paint bounds of the drop-down button. They are only valid once
        /// CalculateLayout has run, on load or on a resize.
        /// </summary>
        private Rectangle m_arrowButtonRectangle;
        private ComboBoxState m_arrowState = ComboBoxState.Normal;
        private Rectangle m_topTextBoxRectangle;
        /// <summary>
        /// Toggled between Pressed and Normal by each press on the arrow, following isActivated,
        /// and passed to DrawTextBox when visual styles are available.
        /// </summary>
        private ComboBoxState m_textBoxState = ComboBoxState.Normal;
        private ToolTip m_toolTip = new ToolTip();
        /// <summary>
        /// Created once and reused for every drop-down, so the selection form keeps its list
        /// between openings. It is disposed in Dispose because it is not held in the components
        /// container.
        /// </summary>
        private SelectShipmentFrm m_selectShipmentFrm = new SelectShipmentFrm();
        private bool isActivated = false;
        private List<ShipmentGroup> shipments;
        private Shipment shipment;
        private ShipmentGroup shipmentGroup;

        public SelectShipmentCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Uses a 1-pixel margin on every side and between the two parts, and makes the arrow a
        /// square as tall as the client area. For the default 267x29 size, the arrow side is
        /// 29-2=27 and the text width is 267-27-3=237. Left-to-right gives text (1,1,237,27) and
        /// arrow (239,1,27,27). Right-to-left puts the arrow at (1,1) and the text at x=29.
        /// </summary>
        private void CalculateLayout()
        {
            int num = 1;
            int num2 = Math.Min(this.ClientRectangle.Width, this.ClientRectangle.Height) - (2 * num);
            int num3 = (this.ClientRectangle.Width - num2) - (3 * num);
            int num4 = this.ClientRectangle.Height - (2 * num);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.m_topTextBoxRectangle = new Rectangle((num + num2) + num, num, num3, num4);
                this.m_arrowButtonRectangle = new Rectangle(num, num, num2, num2);
            }
            else
            {
                this.m_topTextBoxRectangle = new Rectangle(num, num, num3, num4);
                this.m_arrowButtonRectangle = new Rectangle((num + num3) + num, num, num2, num2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip and selection form are field-initialized rather than added to
            // components, so they are released separately below.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                this.m_selectShipmentFrm.Dispose();
                this.m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private string GetToolTipText(TelbeLia.Shipment.Shipment shipment)
        {
            return this.m_selectShipmentFrm.GetToolTipText(shipment);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // SelectShipmentCtrl
            //
            this.Name = "SelectShipmentCtrl";
            this.Size = new System.Drawing.Size(267, 29);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Computes the layout before the first paint so the rectangles are not empty.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.CalculateLayout();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only presses on the arrow count. Clicks on the text area do not change any state.
            if (this.m_arrowButtonRectangle.Contains(e.Location))
            {
                this.m_arrowState = ComboBoxState.Pressed;
                if (!this.isActivated)
                {
                    this.m_textBoxState = ComboBoxState.Pressed;
                    this.isActivated = true;
                }
                else
                {
                    this.m_textBoxState = ComboBoxState.Normal;
                    this.isActivated = false;
                }
                this.Invalidate(this.m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// Rebuilds the tooltip on each hover so it reflects the current selection. It uses an
        /// application text when nothing is selected and the form's description of the shipment
        /// otherwise.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            string toolTipText = string.Empty;
            if (this.Shipment == null)
            {
                toolTipText = TelbeLia.Utilities.ApplicationTexts.Global.Text(61563);
            }
            else
            {
                toolTipText = this.GetToolTipText(this.Shipment);
            }
            // Clears any earlier tooltip text before assigning the new one.
            this.m_toolTip.RemoveAll();
            this.m_toolTip.SetToolTip(this, toolTipText);
        }

        /// <summary>
        /// Resets the hot or pressed arrow when the pointer leaves, so the button does not stay
        /// highlighted.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.m_arrowState != ComboBoxState.Normal)
            {
                this.m_arrowState = ComboBoxState.Normal;
                this.Invalidate(this.m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// Invalidates only when the state actually changes, which avoids repainting on every mouse
        /// move over the button.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.m_arrowButtonRectangle.Contains(e.Location))
            {
                if (this.m_arrowState != ComboBoxState.Hot)
                {
                    this.m_arrowState = ComboBoxState.Hot;
                    this.Invalidate(this.m_arrowButtonRectangle);
                }
            }
            else if (this.m_arrowState != ComboBoxState.Normal)
            {
                this.m_arrowState = ComboBoxState.Normal;
                this.Invalidate(this.m_arrowButtonRectangle);
            }
        }

        /// <summary>
        /// The form opens on release, not on press, and only when the pointer is still over the
        /// arrow. The arrow is set back to Normal first so it repaints unpressed while the modal
        /// form is showing.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this.m_arrowButtonRectangle.Contains(e.Location))
            {
                this.m_arrowState = ComboBoxState.Normal;
                this.Invalidate(this.m_arrowButtonRectangle);
                this.ShowSelectShipmenForm();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = string.Empty;
            // In the designer, a literal is used because application texts may not be available
            // there.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                text = "Select shipment";
            }
            else if (this.Shipment == null)
            {
                // If the text lookup throws, the hard-coded fallback is used so painting does not
                // fail.
                try
                {
                    text = TelbeLia.Utilities.ApplicationTexts.Global.Text(61562);
                }
                catch
                {
                    text = "Select shipment...";
                }
            }
            else
            {
                text = this.Shipment.Name;
            }
            // ComboBoxRenderer needs visual styles. Without them, the else branch draws a plain
            // border, text and classic combo button instead.
            if (ComboBoxRenderer.IsSupported)
            {
                TextFormatFlags textBoxControl;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    // In right-to-left mode the text is right-aligned and laid out right-to-left,
                    // to match the mirrored layout.
                    textBoxControl = ( TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.TextBoxControl);
                }
                else
                {
                    textBoxControl = TextFormatFlags.TextBoxControl;
                }
                ComboBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, text, this.Font, this.m_topTextBoxRectangle, textBoxControl, this.m_textBoxState);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, this.m_arrowButtonRectangle, this.m_arrowState);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlText, ButtonBorderStyle.Solid);
                StringFormat defaultFormat = StringFormat.GenericDefault;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    defaultFormat.FormatFlags = ( StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap);
                    defaultFormat.LineAlignment = StringAlignment.Center;
                    defaultFormat.Alignment = StringAlignment.Near;
                }
                else
                {
                    defaultFormat.FormatFlags = StringFormatFlags.NoWrap;
                    defaultFormat.LineAlignment = StringAlignment.Center;
                    defaultFormat.Alignment = StringAlignment.Near;
                }
                e.Graphics.DrawString(text, this.Font, SystemBrushes.ControlText, this.m_topTextBoxRectangle, defaultFormat);
                ControlPaint.DrawComboButton(e.Graphics, this.m_arrowButtonRectangle, this.ToButtonState(this.m_arrowState));
                // ToButtonState maps Hot to Normal, so the classic button shows no hover on its
                // own. A focus rectangle inset by the 3D border size marks the hover instead.
                if (this.m_arrowState == ComboBoxState.Hot)
                {
                    Rectangle rect = new Rectangle(this.m_arrowButtonRectangle.Location, this.m_arrowButtonRectangle.Size);
                    rect.Inflate(-SystemInformation.Border3DSize.Width, -SystemInformation.Border3DSize.Height);
                    ControlPaint.DrawFocusRectangle(e.Graphics, rect);
                }
            }
        }

        /// <summary>
        /// Recomputes both rectangles and repaints everything, because any size change moves the
        /// arrow and resizes the text area.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.CalculateLayout();
            base.Invalidate();
        }

        /// <summary>
        /// Maps visual-style combo states onto classic ButtonState values. Pressed becomes Checked
        /// and Disabled becomes Inactive, while Hot and any unlisted value fall back to Normal.
        /// </summary>
        protected ButtonState ToButtonState(ComboBoxState comboBoxState)
        {
            switch (comboBoxState)
            {
                case ComboBoxState.Normal:
                    return ButtonState.Normal;
                case ComboBoxState.Hot:
                    return ButtonState.Normal;
                case ComboBoxState.Pressed:
                    return ButtonState.Checked;
                case ComboBoxState.Disabled:
                    return ButtonState.Inactive;
            }
            return ButtonState.Normal;
        }

        private void ShowSelectShipmenForm()
        {
            // The owning form becomes the dialog owner, so the selection form stays in front of it
            // and is modal to it.
            Form form = this.FindForm();
            this.m_selectShipmentFrm.Font = this.Font;
            this.m_selectShipmentFrm.RightToLeft = base.RightToLeft;
            this.m_selectShipmentFrm.RightToLeftLayout = base.RightToLeft == RightToLeft.Yes;
            // Left, Right and Bottom are in parent coordinates, so the point is converted through
            // Parent to screen coordinates. In right-to-left mode, the form's right edge is
            // aligned with the control's right edge; otherwise its left edge is aligned with the
            // control's left edge. Either way the form opens just below the control.
            if (base.RightToLeft == RightToLeft.Yes)
            {
                Point pt = new Point(base.Right, base.Bottom);
                pt = base.Parent.PointToScreen(pt);
                pt.X -= this.m_selectShipmentFrm.Width;
                this.m_selectShipmentFrm.Location = pt;
            }
            else
            {
                Point point2 = new Point(base.Left, base.Bottom);
                point2 = base.Parent.PointToScreen(point2);
                this.m_selectShipmentFrm.Location = point2;
            }
            // The list is reassigned only when the reference differs, so the same list is not
            // handed to the form again on every opening.
            if (this.m_selectShipmentFrm.Shipments != this.Shipments)
            {
                this.m_selectShipmentFrm.Shipments = this.Shipments;
            }
            // Preselects the current shipment, which may be null, in the form.
            this.m_selectShipmentFrm.Shipment = this.Shipment;
            // Cancelling leaves Shipment, ShipmentGroup and the display unchanged and raises no
            // event.
            if (this.m_selectShipmentFrm.ShowDialog(form) == DialogResult.OK)
            {
                this.Shipment = this.m_selectShipmentFrm.Shipment;
                this.ShipmentGroup = this.m_selectShipmentFrm.ShipmentGroup;
                this.Invalidate();
                // The field is null when no handler is attached, because Delegate.Remove of the
                // last handler yields null.
                if (this.shipmentSelected != null)
                {
                    this.shipmentSelected(this, this.ShipmentGroup, this.Shipment);
                }
            }
        }

        public List<ShipmentGroup> Shipments
        {
            get
            {
                return this.shipments;
            }
            set
            {
                this.shipments = value;
            }
        }

        public TelbeLia.Shipment.Shipment Shipment
        {
            get
            {
                return this.shipment;
            }
            set
            {
                this.shipment = value;
            }
        }

        public ShipmentGroup ShipmentGroup
        {
            get
            {
                return this.shipmentGroup;
            }
            set
            {
                this.shipmentGroup = value;
            }
        }

        /// <summary>
        /// Handlers are stored in a single multicast delegate. Combine and Remove return new
        /// delegates, so the field is replaced rather than modified.
        /// </summary>
        public event ShipmentSelectedDelegate ShipmentSelected
        {
            add
            {
                this.shipmentSelected = (ShipmentSelectedDelegate) Delegate.Combine(this.shipmentSelected, value);
            }
            remove
            {
                this.shipmentSelected = (ShipmentSelectedDelegate) Delegate.Remove(this.shipmentSelected, value);
            }
        }
    }
}
