/*
 * Shows one album order item in an editable, tabular form: the base item view plus a finishing
 * selector, cover and finishing price rows, and a cover field drawn as a combo box. SetOrderItem
 * first fills the base labels and then SetFinishingsCtrls shows or hides the finishing rows; a
 * FinishingChanged event from the selector refreshes the prices. The cover label is painted by
 * DrawComboBox from two rectangles that CalculateLayout keeps in fields and that the mouse
 * handlers also use for hit-testing. Releasing the mouse over the arrow opens the reused cover
 * dialog modally, writes the chosen colour and material into the item, and feeds the item back
 * through SetOrderItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace AlbumMaker
{
    public partial class OrderItemEditCtrl : OrderItemCtrl
    {
        /// <summary>
        /// The properties below return the designer's child controls, so callers can reach the
        /// individual tag and value controls.
        /// </summary>
        public Label AlbumTypeTag
        {
            get
            {
                return lblAlbumTypeTag;
            }
        }

        public Label AlbumType
        {
            get
            {
                return lblAlbumType;
            }
        }

        public Label AlbumCover
        {
            get
            {
                return lblAlbumCover;
            }
        }

        public Label AlbumNameTag
        {
            get
            {
                return lblAlbumNameTag;
            }
        }

        public Label AlbumPage
        {
            get
            {
                return lblAlbumPages;
            }
        }

        public Label AlbumCreatedTag
        {
            get
            {
                return lblAlbumCreatedTag;
            }
        }

        public Label AlbumPagesTag
        {
            get
            {
                return lblAlbumPagesTag;
            }
        }

        public Label AlbumCoverTag
        {
            get
            {
                return lblAlbumCoverTag;
            }
        }

        public Label AlbumName
        {
            get
            {
                return lblAlbumName;
            }
        }

        public Label AlbumCreated
        {
            get
            {
                return lblAlbumCreated;
            }
        }

        public Label OrderId
        {
            get
            {
                return lblOrderId;
            }
        }

        public Label OrderIdTa
        {
            get
            {
                return lblOrderIdTag;
            }
        }

        public Label SingleAlbumPrice
        {
            get
            {
                return lblSingleAlbumPrice;
            }
        }

        public Label SingleAlbumPriceTag
        {
            get
            {
                return lblSingleAlbumPriceTag;
            }
        }

        public Label AlbumsPrice
        {
            get
            {
                return lblAlbumsPrice;
            }
        }

        public NumericUpDown Quantity 
        {
            get
            {
                return nudQuantity;
            }
        }

        public Label QuantityTag
        {
            get
            {
                return lblQuantityTag;
            }
        }

        public Label AlbumsPriceTag
        {
            get
            {
                return lblAlbumsPriceTag;
            }
        }

        public OrderItemEditCtrl() 
        {
            InitializeComponent();

            // Replaces the designer's fixed texts with application texts only when running, so the
            // designer keeps showing its own defaults.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                lblFinishingTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63051);
                lblFinishingPriceTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63052);
                lblAlbumCoverPriceTag.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63053);
            }
            
        }

        private const int m_minHeight = 20;
        private const int m_minWidth = 40;

        /// <summary>
        /// Created once with the control and reused on every cover selection, so settings from an
        /// earlier opening stay on the dialog until SelectCover overwrites them.
        /// </summary>
        private SelectConverFrm m_coverDlgEx = new SelectConverFrm();

        public SelectConverFrm CoverDlg
        {
            get 
            {
                return m_coverDlgEx;
            }
        }

        public TelbeLia.FinishingLogics.FinishingSelectCtrl FinishingControl
        {
            get
            {
                return this.finishingSelectCtrl;
            }
        }

        /// <summary>
        /// Shows the finishing rows only when the item has a non-empty Finishings collection; a
        /// null item, a null collection or an empty one all hide the tag, price, price tag and
        /// selector.
        /// </summary>
        protected virtual void SetFinishingsCtrls(OrderItem item)
        {
            bool bOk = false;
            if (item != null)
            {
                if (item.Finishings != null)
                {
                    if (item.Finishings.Count > 0)
                    {
                        bOk = true;
                        // Reassigns the selector only when it holds a different collection
                        // instance, so repeated SetOrderItem calls with the same item don't reset
                        // the selector's data and layout settings.
                        if (!object.ReferenceEquals(finishingSelectCtrl.Finishings, item.Finishings))
                        {
                            finishingSelectCtrl.Finishings = item.Finishings;
                            finishingSelectCtrl.CurrencySymbol = TelbeLia.FinishingLogics.FinishingEngine.CurrencySymbol;
                            finishingSelectCtrl.AlbumOrderData = item.AlbumOrderData;
                            finishingSelectCtrl.AlbumTypeData = item.AlbumTypeData;
                            finishingSelectCtrl.AutoSize = true;
                            finishingSelectCtrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        }
                    }
                }
            }

            lblFinishingTag.Visible = bOk;
            lblFinishingPrice.Visible = bOk;
            lblFinishingPriceTag.Visible = bOk;
            finishingSelectCtrl.Visible = bOk;
        }

        protected override void SetCoverCtrls(OrderItem item)
        {
            base.SetCoverCtrls(item);
        }

        /// <summary>
        /// The base fills the common labels first; the finishing rows are then set from the same
        /// item.
        /// </summary>
        public override void SetOrderItem(OrderItem item)
        {
            base.SetOrderItem(item);
            SetFinishingsCtrls(item);
        }


        /// <summary>
        /// Adds the cover price row to the base's cover controls so it appears and disappears
        /// together with them.
        /// </summary>
        protected override bool SetCoverCtrlsVisible(bool visible)
        {
            base.SetCoverCtrlsVisible(visible);
            lblAlbumCoverPriceTag.Visible = lblAlbumCoverPrice.Visible = visible;
            return visible;
        }

        /// <summary>
        /// After the base fills its own price labels, the cover and finishing prices get their own
        /// labels, formatted the same way through ShoppingEngine.PriceToString.
        /// </summary>
        protected override void SetPriceCtrls(float orderPrice, 
            float albumPrice, 
            float albumPagesPrice, 
            float coverPagesPrice, 
            float finisingPrice, uint quantityValue)
        {
            base.SetPriceCtrls(orderPrice, albumPrice, albumPagesPrice, coverPagesPrice, finisingPrice, quantityValue);
            lblAlbumCoverPrice.Text = ShoppingEngine.PriceToString(coverPagesPrice);
            lblFinishingPrice.Text = ShoppingEngine.PriceToString(finisingPrice);
        }

        /// <summary>
        /// Lists the controls row by row, top to bottom; each inner list is one row, with the tag
        /// label first and the value control second.
        /// </summary>
        protected override List<List<Control>> CreateCtrlsTable()
        {
            List<List<Control>> ctrlsTable = new List<List<Control>>();

            List<Control> RowAlbumName = new List<Control> {lblAlbumNameTag, lblAlbumName };
            ctrlsTable.Add(RowAlbumName);

            List<Control> RowOrderId = new List<Control> { lblOrderIdTag, lblOrderId };
            ctrlsTable.Add(RowOrderId);

            List<Control> RowAlbumType = new List<Control> { lblAlbumTypeTag, lblAlbumType };
            ctrlsTable.Add(RowAlbumType);

            List<Control> RowAlbumCreated = new List<Control> { lblAlbumCreatedTag, lblAlbumCreated };
            ctrlsTable.Add(RowAlbumCreated);

            List<Control> RowAlbumPages = new List<Control> { lblAlbumPagesTag, lblAlbumPages };
            ctrlsTable.Add(RowAlbumPages);

            List<Control> RowAlbumCover = new List<Control> { lblAlbumCoverTag, lblAlbumCover };
            ctrlsTable.Add(RowAlbumCover);
            
            // The selector fills its cell instead of keeping the designer's fixed size.
            finishingSelectCtrl.Dock = DockStyle.Fill;
            // The finishing tag stands alone on its own row, and the selector goes on the next
            // row.
            List<Control> RowFinishingNameTag = new List<Control> { lblFinishingTag };
            ctrlsTable.Add(RowFinishingNameTag);
            // A null fills the tag position of this row, so the selector is the second entry like
            // the value controls in the other rows.
            List<Control> RowFinishingName = new List<Control> { null, finishingSelectCtrl};
            ctrlsTable.Add(RowFinishingName);

            List<Control> RowFinishingPrice = new List<Control> { lblFinishingPriceTag, lblFinishingPrice };
            ctrlsTable.Add(RowFinishingPrice);

            List<Control> RowAlbumCoverPrice = new List<Control> { lblAlbumCoverPriceTag, lblAlbumCoverPrice };
            ctrlsTable.Add(RowAlbumCoverPrice);

            List<Control> RowSingleAlbumPrice = new List<Control> { lblSingleAlbumPriceTag, lblSingleAlbumPrice };
            ctrlsTable.Add(RowSingleAlbumPrice);

            List<Control> RowQuantity = new List<Control> { lblQuantityTag, nudQuantity };
            ctrlsTable.Add(RowQuantity);

            List<Control> RowAlbumsPrice = new List<Control> { lblAlbumsPriceTag, lblAlbumsPrice };
            ctrlsTable.Add(RowAlbumsPrice);

            return ctrlsTable;
        }

        /// <summary>
        /// Shows the cover dialog under the given control and, on OK, copies the chosen colour and
        /// material into the item; returns true only when the dialog returned OK.
        /// </summary>
        private bool SelectCover(Control control)
        {
            bool bOK = false;

            Form parent  = this.FindForm();
            m_coverDlgEx.Font = this.Font;
            m_coverDlgEx.BackColor = control.BackColor;
            m_coverDlgEx.ForeColor = control.ForeColor;
            // The dialog takes the control's width, so the positioning below can align either of
            // its edges with the control.
            m_coverDlgEx.Width = control.Width;

            m_coverDlgEx.RightToLeft = control.RightToLeft;
            m_coverDlgEx.RightToLeftLayout = (control.RightToLeft == System.Windows.Forms.RightToLeft.Yes);

            // Right and Bottom are in the parent's coordinates, so the point is converted through
            // the parent. In right-to-left layout the dialog's right edge meets the control's
            // right edge: a control whose right edge is at screen x 600 places a dialog 260 wide
            // at x 340.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                Point pt = new Point(control.Right, control.Bottom);
                pt = control.Parent.PointToScreen(pt);
                pt.X = pt.X - m_coverDlgEx.Width;
                m_coverDlgEx.Location = pt;
            }
            else
            {
                Point pt = new Point(control.Left, control.Bottom);
                pt = control.Parent.PointToScreen(pt);
                m_coverDlgEx.Location = pt;
            }

            // The dialog starts from the item's current cover colour and material.
            m_coverDlgEx.Item = m_item;
            m_coverDlgEx.Prices = ShoppingEngine.PricesFile;

            m_coverDlgEx.CoverColor = m_item.AlbumOrderData.CoverColor;
            m_coverDlgEx.CoverMaterial = m_item.AlbumOrderData.CoverMaterial;
            if (m_coverDlgEx.ShowDialog(parent) == DialogResult.OK)
            {
                bOK = true;
                bool wayNotifyFinishing = false;
                // Decides whether the selector must be told, by comparing the dialog result with
                // the item's values before they are overwritten below, so this check must stay
                // ahead of the assignments. The selector is notified when the cover goes from both
                // colour and material set to both empty, or from both empty to at least one set;
                // otherwise it is left alone.
                if (string.IsNullOrEmpty(m_coverDlgEx.CoverColor) && string.IsNullOrEmpty(m_coverDlgEx.CoverMaterial))
                {
                    wayNotifyFinishing = ((string.IsNullOrEmpty(m_item.AlbumOrderData.CoverColor) == false) && (string.IsNullOrEmpty(m_item.AlbumOrderData.CoverMaterial) == false));
                }
                else
                {
                    wayNotifyFinishing = ((string.IsNullOrEmpty(m_item.AlbumOrderData.CoverColor) == true) && (string.IsNullOrEmpty(m_item.AlbumOrderData.CoverMaterial) == true));
                }

                m_item.AlbumOrderData.CoverColor = m_coverDlgEx.CoverColor;
                m_item.AlbumOrderData.CoverMaterial = m_coverDlgEx.CoverMaterial;

                if (wayNotifyFinishing)
                {
                    finishingSelectCtrl.OnAlbumOrderChanged();
                }

                // Feeds the updated item back through the whole display path so the cover label,
                // prices and finishing rows show the new values.
                SetOrderItem(m_item);
            }
            return bOK;
        }
        /// <summary>
        /// Wired to the selector in the designer; any change of finishing refreshes the price
        /// labels for the current item.
        /// </summary>
        private void finishingSelectCtrl_FinishingChanged(object sender, EventArgs e)
        {
            SetPriceCtrls(m_item);
        }
        #region cover control

        /// <summary>
        /// Visual states of the painted text part and arrow part of the cover field; the mouse
        /// handlers change them and DrawComboBox reads them.
        /// </summary>
        private System.Windows.Forms.VisualStyles.ComboBoxState m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
        private System.Windows.Forms.VisualStyles.ComboBoxState m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;

        /// <summary>
        /// Positions of the arrow and text parts in the cover label's client coordinates, set by
        /// CalculateLayout and used both for drawing and for hit-testing the mouse.
        /// </summary>
        private Rectangle m_arrowButtonRectangle;
        private Rectangle m_topTextBoxRectangle;

        /// <summary>
        /// Splits the control into a square arrow button and a text area with a one-pixel gap
        /// around and between them. For a 260 by 20 label the arrow is 18 wide and the text 239
        /// wide; left to right gives text at (1,1,239,18) and arrow at (241,1,18,18), right to left
        /// gives arrow at (1,1) and text from x 20. The direction checked is this control's, not
        /// the label's.
        /// </summary>
        private void CalculateLayout(Control control)
        {
            int iWidgetSep = 1;
            int iArrowWidth =
                Math.Min(control.ClientRectangle.Width, control.ClientRectangle.Height)
                - 2*iWidgetSep;                
          
            int iTextWidth = control.ClientRectangle.Width - iArrowWidth - 3 * iWidgetSep;
            int iHeight = control.ClientRectangle.Height - 2 * iWidgetSep;
            if (RightToLeft == RightToLeft.Yes)
            {
                m_topTextBoxRectangle = new Rectangle(iWidgetSep + iArrowWidth + iWidgetSep,
                    iWidgetSep, iTextWidth, iHeight);
                m_arrowButtonRectangle = new Rectangle(iWidgetSep,
                    iWidgetSep, iArrowWidth, iArrowWidth);
            }
            else
            {
                m_topTextBoxRectangle = new Rectangle(iWidgetSep,
                    iWidgetSep, iTextWidth, iHeight);
                m_arrowButtonRectangle = new Rectangle(iWidgetSep + iTextWidth + iWidgetSep,
                    iWidgetSep, iArrowWidth, iArrowWidth);
            }
        
        }

        /// <summary>
        /// The rectangles are computed from the cover label's client size, so they must exist
        /// before the first paint and mouse test.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CalculateLayout(lblAlbumCover);
        }

        /// <summary>
        /// The label's size may change with this control, so the rectangles are recomputed and the
        /// whole label repainted.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CalculateLayout(lblAlbumCover);
            lblAlbumCover.Invalidate();
        }

        /// <summary>
        /// Without visual styles the field is drawn by hand: border, unwrapped text vertically
        /// centred in the text rectangle, a classic combo button, and a focus rectangle inset by
        /// the 3D border size while the arrow is Hot. With visual styles ComboBoxRenderer draws the
        /// text box and drop-down button from the stored states.
        /// </summary>
        protected void DrawComboBox(Control control, PaintEventArgs e)
        {
            if (!ComboBoxRenderer.IsSupported)
            {
                ControlPaint.DrawBorder(e.Graphics, control.ClientRectangle,
                    SystemColors.ControlText, ButtonBorderStyle.Solid);

                StringFormat format = StringFormat.GenericDefault;
                if (RightToLeft == RightToLeft.Yes)
                {
                    format.FormatFlags = StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap;
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Near;
                }
                else
                {
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Near;
                }
                e.Graphics.DrawString(control.Text, control.Font,
                    SystemBrushes.ControlText, m_topTextBoxRectangle,
                    format);
                format.Dispose();

                ControlPaint.DrawComboButton(e.Graphics, m_arrowButtonRectangle,
                    ToButtonState(m_arrowState));
                if (m_arrowState == System.Windows.Forms.VisualStyles.ComboBoxState.Hot)
                {
                    Rectangle rectangle = new Rectangle(m_arrowButtonRectangle.Location,
                        m_arrowButtonRectangle.Size);
                    rectangle.Inflate(-SystemInformation.Border3DSize.Width,
                        -SystemInformation.Border3DSize.Height);
                    ControlPaint.DrawFocusRectangle(e.Graphics, rectangle);
                }
            }
            else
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
                
                ComboBoxRenderer.DrawTextBox(e.Graphics, control.ClientRectangle, control.Text,
                    control.Font, m_topTextBoxRectangle, textFormatFlags, m_textBoxState);

                ComboBoxRenderer.DrawDropDownButton(e.Graphics, m_arrowButtonRectangle, m_arrowState);
            }
        }

        /// <summary>
        /// Converts a visual-style state for the classic ControlPaint button; Hot becomes Normal
        /// here because the hand-drawn path marks Hot with a focus rectangle instead.
        /// </summary>
        protected ButtonState ToButtonState(System.Windows.Forms.VisualStyles.ComboBoxState comboBoxState)
        {
            ButtonState bt;
            switch (comboBoxState)
            {
                case System.Windows.Forms.VisualStyles.ComboBoxState.Normal:
                    bt = ButtonState.Normal;
                    break;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Hot:
                    bt = ButtonState.Normal;
                    break;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Pressed:
                    bt = ButtonState.Pushed;
                    break;
                case System.Windows.Forms.VisualStyles.ComboBoxState.Disabled:
                    bt = ButtonState.Inactive;
                    break;
                default:
                    bt = ButtonState.Normal;
                    break;
            }
            return bt;
        }

        /// <summary>
        /// Toggled by each press on the arrow; it decides whether the text part is drawn pressed or
        /// normal until the mouse is released over the arrow.
        /// </summary>
        private bool m_isActivated = false;

        /// <summary>
        /// Presses outside the arrow rectangle are ignored. A first press shows the text part
        /// pressed; a second press without a release over the arrow in between turns it back to
        /// normal.
        /// </summary>
        protected void ComboxMouseDown(Control control, MouseEventArgs e)
        {
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                if (!m_isActivated)
                {
                    m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                    m_isActivated = true;
                }
                else
                {
                    m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    m_isActivated = false;
                }
                control.Invalidate();
            }
        }

        /// <summary>
        /// Releasing over the arrow redraws the arrow as normal before the modal dialog opens, then
        /// resets the text part and the toggle once the dialog has closed.
        /// </summary>
        protected void ComboxMouseUp(Control control, MouseEventArgs e)
        {
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                control.Invalidate(m_arrowButtonRectangle);

                SelectCover(control);
                m_textBoxState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                m_isActivated = false;
                control.Invalidate();
            }
        }

        protected void ComboxMouseMove(Control control, MouseEventArgs e)
        {
            // Passes the move on to this control's own mouse-move handling, with the point
            // translated from the label's coordinates into this control's client coordinates.
            Point pt = PointToClient(control.PointToScreen(e.Location));
            base.OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
            // Hot-tracks the arrow and invalidates only the arrow rectangle, and only when the
            // state actually changes, to avoid repainting on every move.
            if (m_arrowButtonRectangle.Contains(e.Location))
            {
                if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Hot)
                {
                    m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Hot;
                    control.Invalidate(m_arrowButtonRectangle);
                }
            }
            else
            {
                if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Normal)
                {
                    m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    control.Invalidate(m_arrowButtonRectangle);
                }
            }

        }

        /// <summary>
        /// Leaving the label always drops the arrow back to normal, since no move event will arrive
        /// to clear the Hot state.
        /// </summary>
        protected void ComboxMouseLeave(Control control, EventArgs e)
        {
            if (m_arrowState != System.Windows.Forms.VisualStyles.ComboBoxState.Normal)
            {
                m_arrowState = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                control.Invalidate(m_arrowButtonRectangle);
            }
        }

        protected void ComboxMouseHover(Control control, EventArgs e)
        {
        }

        /// <summary>
        /// The cover label's paint and mouse events, wired in the designer, route to the combo-box
        /// helpers with the label as the control to draw and test.
        /// </summary>
        private void lblAlbumCover_Paint(object sender, PaintEventArgs e)
        {
            DrawComboBox( lblAlbumCover, e );
        }

        private void lblAlbumCover_MouseDown(object sender, MouseEventArgs e)
        {
            ComboxMouseDown(lblAlbumCover, e);
        }

        private void lblAlbumCover_MouseUp(object sender, MouseEventArgs e)
        {
            ComboxMouseUp(lblAlbumCover, e);
        }

        private void lblAlbumCover_MouseMove(object sender, MouseEventArgs e)
        {
            ComboxMouseMove(lblAlbumCover, e);
        }

        private void lblAlbumCover_MouseLeave(object sender, EventArgs e)
        {
            ComboxMouseLeave(lblAlbumCover, e);
        }

        private void lblAlbumCover_MouseHover(object sender, EventArgs e)
        {
            ComboxMouseHover(lblAlbumCover, e);
        }

        #endregion //cover control
    }
}
