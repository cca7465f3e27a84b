/*
 * A base order-item view gains a selection checkbox, a Properties button and a Preview button. A
 * click on the checkbox raises a cancelable selecting event before it toggles. The checked state
 * turns every other child control and RaiseEvents on or off. On non-Mac the properties dialog runs
 * modally and its quantity is applied in one call. On Mac the dialog comes back unshown, and a
 * later call with isOpening false applies the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace AlbumMaker
{
	public class OrderItemSelectCtrl : OrderItemCtrl
	{
        protected override void Dispose(bool disposing)
        {
          if (disposing && components != null)
          {
            components.Dispose();
          }
          // The preview dialog is created once and reused across clicks, so it is disposed only
          // here.
          if (disposing && m_previewDlg != null)
          {
            m_previewDlg.Dispose();
            m_previewDlg = null;
          }
          base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.btnProperties = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.chkSelected = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlbumTypeTag
            // 
            this.lblAlbumTypeTag.Location = new System.Drawing.Point(184, 56);
            // 
            // lblAlbumType
            // 
            this.lblAlbumType.Location = new System.Drawing.Point(327, 56);
            // 
            // lblAlbumCover
            // 
            this.lblAlbumCover.Location = new System.Drawing.Point(327, 125);
            // 
            // lblAlbumNameTag
            // 
            this.lblAlbumNameTag.Location = new System.Drawing.Point(184, 10);
            // 
            // lblAlbumPages
            // 
            this.lblAlbumPages.Location = new System.Drawing.Point(327, 102);
            // 
            // lblAlbumCreatedTag
            // 
            this.lblAlbumCreatedTag.Location = new System.Drawing.Point(184, 79);
            // 
            // lblAlbumPagesTag
            // 
            this.lblAlbumPagesTag.Location = new System.Drawing.Point(184, 102);
            // 
            // lblAlbumCoverTag
            // 
            this.lblAlbumCoverTag.Location = new System.Drawing.Point(184, 125);
            // 
            // lblAlbumName
            // 
            this.lblAlbumName.Location = new System.Drawing.Point(327, 10);
            // 
            // lblAlbumCreated
            // 
            this.lblAlbumCreated.Location = new System.Drawing.Point(327, 79);
            // 
            // pbxAlbumPreview
            // 
            this.pbxAlbumPreview.Location = new System.Drawing.Point(40, 8);
            // 
            // lblOrderId
            // 
            this.lblOrderId.Location = new System.Drawing.Point(327, 33);
            // 
            // lblOrderIdTag
            // 
            this.lblOrderIdTag.Location = new System.Drawing.Point(184, 33);
            // 
            // lblSingleAlbumPrice
            // 
            this.lblSingleAlbumPrice.Location = new System.Drawing.Point(327, 152);
            // 
            // lblSingleAlbumPriceTag
            // 
            this.lblSingleAlbumPriceTag.Location = new System.Drawing.Point(184, 152);
            // 
            // lblAlbumsPrice
            // 
            this.lblAlbumsPrice.Location = new System.Drawing.Point(327, 200);
            // 
            // nudQuantity
            // 
            this.nudQuantity.Location = new System.Drawing.Point(327, 176);
            // 
            // lblQuantityTag
            // 
            this.lblQuantityTag.Location = new System.Drawing.Point(184, 176);
            // 
            // lblAlbumsPriceTag
            // 
            this.lblAlbumsPriceTag.Location = new System.Drawing.Point(184, 200);
            // 
            // btnProperties
            // 
            this.btnProperties.Location = new System.Drawing.Point(184, 232);
            this.btnProperties.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new System.Drawing.Size(75, 23);
            this.btnProperties.TabIndex = 144;
            this.btnProperties.Text = "Properties";
            this.btnProperties.UseVisualStyleBackColor = true;
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new System.Drawing.Point(280, 232);
            this.btnPreview.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 23);
            this.btnPreview.TabIndex = 145;
            this.btnPreview.Text = "Preview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // chkSelected
            // 
            this.chkSelected.AutoCheck = false;
            this.chkSelected.AutoSize = true;
            this.chkSelected.Location = new System.Drawing.Point(16, 144);
            this.chkSelected.Name = "chkSelected";
            this.chkSelected.Size = new System.Drawing.Size(15, 14);
            this.chkSelected.TabIndex = 147;
            this.chkSelected.UseVisualStyleBackColor = true;
            this.chkSelected.Click += new System.EventHandler(this.chkSelected_Click);
            this.chkSelected.CheckedChanged += new System.EventHandler(this.chkSelected_CheckedChanged);
            // 
            // OrderItemSelectCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSelected);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnProperties);
            this.Name = "OrderItemSelectCtrl";
            this.Size = new System.Drawing.Size(637, 259);
            this.Controls.SetChildIndex(this.lblQuantityTag, 0);
            this.Controls.SetChildIndex(this.nudQuantity, 0);
            this.Controls.SetChildIndex(this.lblAlbumsPrice, 0);
            this.Controls.SetChildIndex(this.btnProperties, 0);
            this.Controls.SetChildIndex(this.lblAlbumTypeTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumType, 0);
            this.Controls.SetChildIndex(this.lblAlbumCover, 0);
            this.Controls.SetChildIndex(this.lblAlbumNameTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumPages, 0);
            this.Controls.SetChildIndex(this.lblAlbumCreatedTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumPagesTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumCoverTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumName, 0);
            this.Controls.SetChildIndex(this.lblAlbumCreated, 0);
            this.Controls.SetChildIndex(this.lblOrderIdTag, 0);
            this.Controls.SetChildIndex(this.lblOrderId, 0);
            this.Controls.SetChildIndex(this.lblSingleAlbumPrice, 0);
            this.Controls.SetChildIndex(this.lblSingleAlbumPriceTag, 0);
            this.Controls.SetChildIndex(this.lblAlbumsPriceTag, 0);
            this.Controls.SetChildIndex(this.pbxAlbumPreview, 0);
            this.Controls.SetChildIndex(this.btnPreview, 0);
            this.Controls.SetChildIndex(this.chkSelected, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbxAlbumPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuantity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        public event System.ComponentModel.CancelEventHandler OrderItemChanging;
        public event System.EventHandler OrderItemChanged;
        public event System.ComponentModel.CancelEventHandler OrderItemSelecting;
        public event System.EventHandler OrderItemSelected;
        private System.ComponentModel.IContainer components = null;
        public Button btnProperties;
        public Button btnPreview;
        public CheckBox chkSelected;
		public OrderItemSelectCtrl() : base()
		{
			this.InitializeComponent();
			
			if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
				btnProperties.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(0xF64E);
				btnPreview.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(0xF64F);
			}
			// Takes a snapshot of the children after InitializeComponent; controls added later are
			// not enabled or disabled by EnableConrols.
			foreach (Control c in this.Controls) {
				m_controls.Add(c);
			}
		}
		public bool Selected {
			get { return chkSelected.Checked; }
			// Setting Checked fires CheckedChanged only when the value actually changes, which
			// re-runs EnableConrols and raises OrderItemSelected.
			set { EnableConrols(chkSelected.Checked = value); }
		}
		protected List<Control> m_controls = new List<Control>();
		/// <summary>
		/// The checkbox is skipped so that an unselected item can still be selected again. Because
		/// RaiseEvents follows the state, unselected items never raise OrderItemChanged.
		/// </summary>
		protected virtual bool EnableConrols(bool enabled)
		{
			RaiseEvents = enabled;
			foreach (Control c in m_controls) {
				if (ReferenceEquals(c, chkSelected)) continue;
				c.Enabled = enabled;
			}
			return enabled;
		}
		public bool AllowChangeProperties {
			get { return btnProperties.Visible; }
			set { btnProperties.Visible = value; }
		}
		public OrderItemEditDlg ShowPropertiesDialog()
		{
			return ShowPropertiesDialog(true, false);
		}
		public OrderItemEditDlg ShowPropertiesDialog(bool isOpening, bool ClosingSuccess)
		{
			OrderItemEditDlg retVal = null;
			DialogResult dlgRes = DialogResult.Cancel;
			if (ClosingSuccess) dlgRes = DialogResult.OK;
			if (isOpening) {
				retVal = new OrderItemEditDlg();
				if (OrderItemChanging != null) {
					// Forwards the dialog's cancel arguments, so a subscriber can veto the close.
					retVal.Closing += (sender, e) => {
						OrderItemChanging(this, e);
					};
				}
				retVal.OrderItem = this.OrderItem;
				retVal.QuantityValue = QuantityValue;
				// Clearing isOpening lets the result branch below run in this same call. On Mac
				// nothing is shown and retVal is returned for the caller.
				if (!CrossPlatform.OsUtils.IsMac) {
					isOpening = false;
					dlgRes = retVal.ShowDialog();
				}
			}
			if (!isOpening) {
				if (dlgRes == DialogResult.OK) {
					// On a later Mac call with isOpening false, retVal is null, so the quantity is
					// read from OrderItem instead.
					if (CrossPlatform.OsUtils.IsMac) {
						QuantityValue = this.OrderItem.Quantity;
					} else {
						QuantityValue = retVal.QuantityValue;
					}
					SetOrderItem(this.OrderItem);
					if (RaiseEvents) {
						if (OrderItemChanged != null) {
							OrderItemChanged(this, new EventArgs());
						}
					}
				}
			}
			return retVal;
		}
		private void btnProperties_Click(object sender, EventArgs e)
		{
			OrderItemEditDlg dlg = ShowPropertiesDialog();
			// The dialog is disposed only where it was shown modally and has already closed.
			if (dlg != null && !CrossPlatform.OsUtils.IsMac) {
				dlg.Dispose();
			}
		}
		public bool AllowShowPreview {
			get { return btnPreview.Visible; }
			set { btnPreview.Visible = value; }
		}
		private OrderItemPreviewDlg m_previewDlg = null;
		private void btnPreview_Click(object sender, EventArgs e)
		{
			if (m_previewDlg == null) {
				m_previewDlg = new OrderItemPreviewDlg();
			}
			m_previewDlg.OrderItem = m_item;
			// The form that contains this control is the owner of the modal preview.
			m_previewDlg.ShowDialog(this.FindForm());
		}
		protected virtual TableLayoutPanel CreateButtonsTable()
		{
			TableLayoutPanel retVal = new TableLayoutPanel();
			retVal.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			retVal.AutoSize = true;
			retVal.Padding = new Padding(0);
			Control[] buttons = new Control[] {
				btnProperties, btnPreview
			};
			int row = 0;
			retVal.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			retVal.AutoSize = true;

			for (int i = 0; i < buttons.Length; ++i) {
				Control ctrl = buttons[i];
				retVal.Controls.Add(ctrl, i, row);
			}
			return retVal;
		}
		/// <summary>
		/// Grid: checkbox at (0,0), preview at (1,0), the detail controls at (2,0) and the buttons
		/// at (2,1) under them.
		/// </summary>
		protected override TableLayoutPanel CreateMainTable()
		{
			TableLayoutPanel retVal = new TableLayoutPanel();
			retVal.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			retVal.AutoSize = true;
			chkSelected.Dock = DockStyle.Fill;
			retVal.Controls.Add(chkSelected, 0, 0);
			retVal.Controls.Add(CreatePreviewTable(), 1, 0);
			retVal.Controls.Add(CreateControlsTable(), 2, 0);
			retVal.Controls.Add(CreateButtonsTable(), 2, 1);
			return retVal;
		}
		/// <summary>
		/// AutoCheck is false, so the checked state flips only here, and only when no
		/// OrderItemSelecting subscriber cancels.
		/// </summary>
		private void chkSelected_Click(object sender, EventArgs e)
		{
			bool canceling = false;
			if (OrderItemSelecting != null) {
				var ca = new System.ComponentModel.CancelEventArgs();
				OrderItemSelecting(this, ca);
				canceling = ca.Cancel;
			}
			if (!canceling) {
				chkSelected.Checked = !chkSelected.Checked;
			}
		}
		private void chkSelected_CheckedChanged(object sender, EventArgs e)
		{
			EnableConrols(chkSelected.Checked);
			if (OrderItemSelected != null) {
				OrderItemSelected(this, new EventArgs());
			}
		}
		/// <summary>
		/// Re-applies the current item so the displayed fields match it again.
		/// </summary>
		public void RefreshOrderItem()
		{
			SetOrderItem(this.OrderItem);
		}
	}
}
