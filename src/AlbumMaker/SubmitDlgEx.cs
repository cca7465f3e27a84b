/*
 * A multi-step order submission wizard. It starts with one or more delivery panels, where the user
 * spreads the selected album orders over shipments. An accept panel follows: entering it builds a
 * shopping basket and shows its report. A payment panel, present only when a payment engine is
 * set, comes last. Moves between panels go through the wizard's PanelChanging and PanelChanged
 * events, which look up per-panel leave and enter delegates in m_wizardPanelHandlers, while
 * m_deliveryCtrls lets quantities from every shipment be summed back into each OrderItem and into
 * SelectedItems. On finish, the basket is saved to a new folder under BasketsFolder together with
 * album files, reports and payment reports, then uploaded when an upload engine exists. Callers
 * set the public data properties before the form loads, because OnLoadInit reads them to decide
 * the panel set and build the first delivery panel.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using CrossPlatform;
using TelbeLia;
using TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.FinishingLogics;
using TelbeLia.Objects;
using TelbeLia.Shipment;
using TelbeLia.Utilities;
using Win32Api = TelbeLia.Utilities.Win32Api;
using TelbeLia.Coupons;
using TelbeLia.OrderingAddedFeatures;

namespace AlbumMaker {
	public class SubmitDlgEx : System.Windows.Forms.Form {
		/// <summary>
		/// Win32 window style bits OR-ed into CreateParams: the drop shadow is added outside design
		/// mode, and the two layout bits are added when the application texts are right-to-left.
		/// </summary>
		private const int CS_DROPSHADOW = 131072; //0x00020000
		private const int WS_EX_LAYOUTRTL = 4194304; //0x00400000
		private const int WS_EX_NOINHERITLAYOUT = 1048576; //0x00100000

		/// <summary>
		/// Kind of step reported by TypeOfPanel, which works it out from the controls on the
		/// current panel, not from the panel's position in the wizard.
		/// </summary>
		public enum PanelType {
			Shipment,
			Accept,
			Payment,
			Finish
		}



		/// <summary>
		/// Called from wizardCtrl1_PanelChanging before the wizard leaves a panel; forward is true
		/// when the target index is not lower than the current one, and returning false keeps the
		/// wizard on the panel.
		/// </summary>
		protected delegate bool LeavePanelDelegate(WizardCtrlPanel wizardPanel, bool forward);
		/// <summary>
		/// Called from wizardCtrl1_PanelChanged only when the new index is higher than the previous
		/// one, so going back never reruns a panel's entry logic.
		/// </summary>
		protected delegate void EnterPanelDelegate(WizardCtrlPanel wizardPanel);

		/// <summary>
		/// Pair of optional callbacks stored per panel in m_wizardPanelHandlers; a null member
		/// means nothing runs for that transition and the move is allowed.
		/// </summary>
		protected class WizardCtrlPanelHandlers {
			public LeavePanelDelegate LeavePanel;
			public EnterPanelDelegate EnterPanel;
		}

		private System.ComponentModel.IContainer components;
		protected TelbeLia.Controls.ProgressCtrl progressCtrl1;
		protected TelbeLia.Controls.WizardCtrl wizardCtrl1;
		protected TelbeLia.Controls.ImagePushButtonCtrl btnNext;
		protected TelbeLia.Controls.ImagePushButtonCtrl btnPrev;
		protected TelbeLia.Controls.ImagePushButtonCtrl btnHelp;
		protected System.Windows.Forms.PictureBox pboxTop;
		protected System.Windows.Forms.PictureBox pboxBottom;
		protected AlbumMaker.Controls.MirroredPanel pnlButtons;
		protected System.Windows.Forms.PictureBox pboxLogo;
		protected System.Windows.Forms.PictureBox pboxButtonsBackground;
		protected TelbeLia.Controls.WizardCtrlPanel wcpPayment;
		protected TelbeLia.Controls.WizardCtrlPanel wcpAccept;
		protected System.Windows.Forms.Label lblOrderDetailsTag;
		protected System.Windows.Forms.CheckBox chkAcceptOrder;
		protected RichTextBoxPrintCtrl richTextBox1;
		protected System.Windows.Forms.RadioButton radOfflinePayment;
		protected System.Windows.Forms.RadioButton radOnlinePayment;
		protected System.Windows.Forms.PictureBox pboxOfflinePayment;
		protected System.Windows.Forms.PictureBox pboxOnlinePayment;
		protected System.Windows.Forms.Label lblSelectPaymentTypeTag;
		protected System.Windows.Forms.Button btnAddShipment;
		protected System.Windows.Forms.Button btnRemoveShipment;
		protected System.Windows.Forms.TableLayoutPanel tlpPaymentType;
		protected System.Windows.Forms.TableLayoutPanel tlpAcceptPanelMain;
		protected System.Windows.Forms.TableLayoutPanel tlpAccept;
		// To Print ******
		protected System.Windows.Forms.Button btnPrint;
		protected System.Drawing.Printing.PrintDocument printDocument1;
		protected System.Windows.Forms.PrintDialog printDialog1;

		/// <summary>
		/// Supplier data passed both to the shopping basket and to each album report written in
		/// FillShoppingBasket.
		/// </summary>
		public PhotoLabData Supplier;
		private AlbumType[] m_AlbumTypes;
		private OrderItem[] m_OrderItems;
		/// <summary>
		/// Shipment groups handed to every new delivery control, but only while AllowShipment is
		/// true.
		/// </summary>
		private List<ShipmentGroup> m_Shipments;
		private PricesFile m_PricesFile;
		private bool m_AllowShipment;
		private bool m_AllowSelfDelivery;
		/// <summary>
		/// Self-delivery choices given to new delivery controls only when AllowSelfDelivery is
		/// true.
		/// </summary>
		private DataSet m_SelfDeliveryItems;
		private bool m_AllowOfflinePayment;
		/// <summary>
		/// When null, OnLoadInit forces offline payment, hides the payment type choice and removes
		/// the payment panel from the wizard.
		/// </summary>
		private PaymentEngine m_PaymentEngine;
		/// <summary>
		/// When null, Finish still saves the basket folder but skips the upload and its message.
		/// </summary>
		private UploadEngine m_UploadEngine;
		private AlbumMakerEndCustomerData m_Customer;
		/// <summary>
		/// Coupon and its code applied to the basket; if Coupon is still null when the accept panel
		/// is entered, EnterAcceptsPanel may pick one from m_Coupons and fill in both.
		/// </summary>
		private Coupon m_Coupon;
		private string m_CouponCode;
		private List<Coupon> m_Coupons;

		/// <summary>
		/// Lays out the fixed controls. The wizard starts with only the accept and payment panels;
		/// delivery panels are inserted in front of them at run time by InsertDeliveryCtrl, and the
		/// progress range set here is recomputed in OnLoadInit.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubmitDlgEx));
			this.pboxLogo = new System.Windows.Forms.PictureBox();
			this.pboxBottom = new System.Windows.Forms.PictureBox();
			this.pboxTop = new System.Windows.Forms.PictureBox();
			this.btnAddShipment = new System.Windows.Forms.Button();
			this.btnRemoveShipment = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.wizardCtrl1 = new TelbeLia.Controls.WizardCtrl();
			this.wcpPayment = new TelbeLia.Controls.WizardCtrlPanel();
			this.wcpAccept = new TelbeLia.Controls.WizardCtrlPanel();
			this.tlpAcceptPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tlpAccept = new System.Windows.Forms.TableLayoutPanel();
			this.chkAcceptOrder = new System.Windows.Forms.CheckBox();
			this.richTextBox1 = new RichTextBoxPrintCtrl();
			this.lblOrderDetailsTag = new System.Windows.Forms.Label();
			this.tlpPaymentType = new System.Windows.Forms.TableLayoutPanel();
			this.pboxOnlinePayment = new System.Windows.Forms.PictureBox();
			this.lblSelectPaymentTypeTag = new System.Windows.Forms.Label();
			this.pboxOfflinePayment = new System.Windows.Forms.PictureBox();
			this.radOnlinePayment = new System.Windows.Forms.RadioButton();
			this.radOfflinePayment = new System.Windows.Forms.RadioButton();
			this.btnNext = new TelbeLia.Controls.ImagePushButtonCtrl();
			this.btnPrev = new TelbeLia.Controls.ImagePushButtonCtrl();
			this.pnlButtons = new AlbumMaker.Controls.MirroredPanel();
			this.progressCtrl1 = new TelbeLia.Controls.ProgressCtrl();
			this.btnHelp = new TelbeLia.Controls.ImagePushButtonCtrl();
			this.pboxButtonsBackground = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
			this.wizardCtrl1.SuspendLayout();
			this.wcpAccept.SuspendLayout();
			this.tlpAcceptPanelMain.SuspendLayout();
			this.tlpAccept.SuspendLayout();
			this.tlpPaymentType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pboxOnlinePayment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxOfflinePayment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPrev)).BeginInit();
			this.pnlButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxButtonsBackground)).BeginInit();
			this.SuspendLayout();
			// 
			// pboxLogo
			// 
			this.pboxLogo.BackColor = System.Drawing.Color.White;
			this.pboxLogo.Location = new System.Drawing.Point(8, 8);
			this.pboxLogo.Name = "pboxLogo";
			this.pboxLogo.Size = new System.Drawing.Size(234, 55);
			this.pboxLogo.TabIndex = 10;
			this.pboxLogo.TabStop = false;
			// 
			// pboxBottom
			// 
			this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pboxBottom.Location = new System.Drawing.Point(0, 851);
			this.pboxBottom.Name = "pboxBottom";
			this.pboxBottom.Size = new System.Drawing.Size(1237, 17);
			this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pboxBottom.TabIndex = 9;
			this.pboxBottom.TabStop = false;
			// 
			// pboxTop
			// 
			this.pboxTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pboxTop.Location = new System.Drawing.Point(0, 0);
			this.pboxTop.Name = "pboxTop";
			this.pboxTop.Size = new System.Drawing.Size(1237, 71);
			this.pboxTop.TabIndex = 8;
			this.pboxTop.TabStop = false;
			// 
			// btnAddShipment
			// 
			this.btnAddShipment.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnAddShipment.Location = new System.Drawing.Point(1031, 822);
			this.btnAddShipment.Name = "btnAddShipment";
			this.btnAddShipment.Size = new System.Drawing.Size(94, 23);
			this.btnAddShipment.TabIndex = 11;
			this.btnAddShipment.Text = "Add shipment";
			this.btnAddShipment.UseVisualStyleBackColor = true;
			this.btnAddShipment.Click += new System.EventHandler(this.btnAddShipment_Click);
			// 
			// btnRemoveShipment
			// 
			this.btnRemoveShipment.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnRemoveShipment.Location = new System.Drawing.Point(1131, 822);
			this.btnRemoveShipment.Name = "btnRemoveShipment";
			this.btnRemoveShipment.Size = new System.Drawing.Size(94, 23);
			this.btnRemoveShipment.TabIndex = 12;
			this.btnRemoveShipment.Text = "Remove shipment";
			this.btnRemoveShipment.UseVisualStyleBackColor = true;
			this.btnRemoveShipment.Click += new System.EventHandler(this.btnRemoveShipment_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnPrint.Location = new System.Drawing.Point(12, 821);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(75, 23);
			this.btnPrint.TabIndex = 13;
			this.btnPrint.Text = "Print...";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
			// 
			// printDialog1
			// 
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			// 
			// wizardCtrl1
			// 
			this.wizardCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.wizardCtrl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.wizardCtrl1.Controls.Add(this.wcpPayment);
			this.wizardCtrl1.Controls.Add(this.wcpAccept);
			this.wizardCtrl1.Location = new System.Drawing.Point(0, 129);
			this.wizardCtrl1.Name = "wizardCtrl1";
			this.wizardCtrl1.NextButton = this.btnNext;
			this.wizardCtrl1.Panels.Add(this.wcpAccept);
			this.wizardCtrl1.Panels.Add(this.wcpPayment);
			this.wizardCtrl1.PrevButton = this.btnPrev;
			this.wizardCtrl1.Size = new System.Drawing.Size(1234, 687);
			this.wizardCtrl1.TabIndex = 7;
			this.wizardCtrl1.Finish += new TelbeLia.Controls.WizardCtrl.FinishEventHanler(this.wizardCtrl1_Finish);
			this.wizardCtrl1.PanelChanged += new TelbeLia.Controls.WizardCtrl.PanelChangedEventHanler(this.wizardCtrl1_PanelChanged);
			this.wizardCtrl1.PanelChanging += new TelbeLia.Controls.WizardCtrl.PanelChangingEventHanler(this.wizardCtrl1_PanelChanging);
			// 
			// wcpPayment
			// 
			this.wcpPayment.Location = new System.Drawing.Point(0, 0);
			this.wcpPayment.Name = "wcpPayment";
			this.wcpPayment.Padding = new System.Windows.Forms.Padding(8);
			this.wcpPayment.Size = new System.Drawing.Size(1232, 685);
			this.wcpPayment.TabIndex = 5;
			this.wcpPayment.Visible = false;
			// 
			// wcpAccept
			// 
			this.wcpAccept.Controls.Add(this.tlpAcceptPanelMain);
			this.wcpAccept.Location = new System.Drawing.Point(0, 0);
			this.wcpAccept.Name = "wcpAccept";
			this.wcpAccept.Padding = new System.Windows.Forms.Padding(8);
			this.wcpAccept.Size = new System.Drawing.Size(1232, 685);
			this.wcpAccept.TabIndex = 6;
			// 
			// tlpAcceptPanelMain
			// 
			this.tlpAcceptPanelMain.AutoSize = true;
			this.tlpAcceptPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpAcceptPanelMain.ColumnCount = 1;
			this.tlpAcceptPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpAcceptPanelMain.Controls.Add(this.tlpAccept, 0, 0);
			this.tlpAcceptPanelMain.Controls.Add(this.tlpPaymentType, 0, 1);
			this.tlpAcceptPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpAcceptPanelMain.Location = new System.Drawing.Point(8, 8);
			this.tlpAcceptPanelMain.Name = "tlpAcceptPanelMain";
			this.tlpAcceptPanelMain.RowCount = 2;
			this.tlpAcceptPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAcceptPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAcceptPanelMain.Size = new System.Drawing.Size(1216, 669);
			this.tlpAcceptPanelMain.TabIndex = 5;
			// 
			// tlpAccept
			// 
			this.tlpAccept.AutoSize = true;
			this.tlpAccept.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpAccept.ColumnCount = 1;
			this.tlpAccept.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpAccept.Controls.Add(this.chkAcceptOrder, 0, 2);
			this.tlpAccept.Controls.Add(this.richTextBox1, 0, 1);
			this.tlpAccept.Controls.Add(this.lblOrderDetailsTag, 0, 0);
			this.tlpAccept.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpAccept.Location = new System.Drawing.Point(3, 3);
			this.tlpAccept.Name = "tlpAccept";
			this.tlpAccept.RowCount = 3;
			this.tlpAccept.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAccept.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAccept.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAccept.Size = new System.Drawing.Size(1210, 260);
			this.tlpAccept.TabIndex = 4;
			// 
			// chkAcceptOrder
			// 
			this.chkAcceptOrder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkAcceptOrder.Location = new System.Drawing.Point(3, 233);
			this.chkAcceptOrder.Name = "chkAcceptOrder";
			this.chkAcceptOrder.Size = new System.Drawing.Size(1204, 24);
			this.chkAcceptOrder.TabIndex = 1;
			this.chkAcceptOrder.Text = "i accept order ...";
			this.chkAcceptOrder.UseVisualStyleBackColor = true;
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBox1.Location = new System.Drawing.Point(3, 27);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(1204, 200);
			this.richTextBox1.TabIndex = 3;
			this.richTextBox1.Text = "";
			// 
			// lblOrderDetailsTag
			// 
			this.lblOrderDetailsTag.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblOrderDetailsTag.Location = new System.Drawing.Point(3, 0);
			this.lblOrderDetailsTag.Name = "lblOrderDetailsTag";
			this.lblOrderDetailsTag.Size = new System.Drawing.Size(1204, 24);
			this.lblOrderDetailsTag.TabIndex = 2;
			this.lblOrderDetailsTag.Text = "Order details";
			this.lblOrderDetailsTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tlpPaymentType
			// 
			this.tlpPaymentType.AutoSize = true;
			this.tlpPaymentType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpPaymentType.ColumnCount = 2;
			this.tlpPaymentType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpPaymentType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpPaymentType.Controls.Add(this.pboxOnlinePayment, 0, 1);
			this.tlpPaymentType.Controls.Add(this.lblSelectPaymentTypeTag, 1, 0);
			this.tlpPaymentType.Controls.Add(this.pboxOfflinePayment, 0, 2);
			this.tlpPaymentType.Controls.Add(this.radOnlinePayment, 1, 1);
			this.tlpPaymentType.Controls.Add(this.radOfflinePayment, 1, 2);
			this.tlpPaymentType.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tlpPaymentType.Location = new System.Drawing.Point(3, 530);
			this.tlpPaymentType.Name = "tlpPaymentType";
			this.tlpPaymentType.RowCount = 3;
			this.tlpPaymentType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpPaymentType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpPaymentType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpPaymentType.Size = new System.Drawing.Size(1210, 136);
			this.tlpPaymentType.TabIndex = 5;
			// 
			// pboxOnlinePayment
			// 
			this.pboxOnlinePayment.Location = new System.Drawing.Point(3, 26);
			this.pboxOnlinePayment.Name = "pboxOnlinePayment";
			this.pboxOnlinePayment.Size = new System.Drawing.Size(50, 50);
			this.pboxOnlinePayment.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pboxOnlinePayment.TabIndex = 3;
			this.pboxOnlinePayment.TabStop = false;
			// 
			// lblSelectPaymentTypeTag
			// 
			this.lblSelectPaymentTypeTag.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSelectPaymentTypeTag.Location = new System.Drawing.Point(59, 0);
			this.lblSelectPaymentTypeTag.Name = "lblSelectPaymentTypeTag";
			this.lblSelectPaymentTypeTag.Size = new System.Drawing.Size(1148, 23);
			this.lblSelectPaymentTypeTag.TabIndex = 4;
			this.lblSelectPaymentTypeTag.Text = "Select payment type";
			this.lblSelectPaymentTypeTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pboxOfflinePayment
			// 
			this.pboxOfflinePayment.Location = new System.Drawing.Point(3, 82);
			this.pboxOfflinePayment.Name = "pboxOfflinePayment";
			this.pboxOfflinePayment.Size = new System.Drawing.Size(50, 50);
			this.pboxOfflinePayment.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pboxOfflinePayment.TabIndex = 2;
			this.pboxOfflinePayment.TabStop = false;
			// 
			// radOnlinePayment
			// 
			this.radOnlinePayment.Checked = true;
			this.radOnlinePayment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radOnlinePayment.Location = new System.Drawing.Point(59, 26);
			this.radOnlinePayment.Name = "radOnlinePayment";
			this.radOnlinePayment.Size = new System.Drawing.Size(1148, 50);
			this.radOnlinePayment.TabIndex = 0;
			this.radOnlinePayment.TabStop = true;
			this.radOnlinePayment.Text = "Online Payment";
			this.radOnlinePayment.UseVisualStyleBackColor = true;
			this.radOnlinePayment.CheckedChanged += new System.EventHandler(this.radOnlinePayment_CheckedChanged);
			// 
			// radOfflinePayment
			// 
			this.radOfflinePayment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radOfflinePayment.Location = new System.Drawing.Point(59, 82);
			this.radOfflinePayment.Name = "radOfflinePayment";
			this.radOfflinePayment.Size = new System.Drawing.Size(1148, 51);
			this.radOfflinePayment.TabIndex = 1;
			this.radOfflinePayment.Text = "Offine Payment";
			this.radOfflinePayment.UseVisualStyleBackColor = true;
			this.radOfflinePayment.CheckedChanged += new System.EventHandler(this.radOfflinePayment_CheckedChanged);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.BackColor = System.Drawing.Color.Transparent;
			this.btnNext.ColorActive = System.Drawing.SystemColors.WindowText;
			this.btnNext.ColorInactive = System.Drawing.SystemColors.GrayText;
			this.btnNext.ColorNormal = System.Drawing.SystemColors.WindowText;
			this.btnNext.ColorPushed = System.Drawing.SystemColors.WindowText;
			this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnNext.Location = new System.Drawing.Point(1146, 12);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(41, 32);
			this.btnNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.btnNext.TabIndex = 1;
			this.btnNext.TabStop = false;
			this.btnNext.Text = "";
			// 
			// btnPrev
			// 
			this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrev.BackColor = System.Drawing.Color.Transparent;
			this.btnPrev.ColorActive = System.Drawing.SystemColors.WindowText;
			this.btnPrev.ColorInactive = System.Drawing.SystemColors.GrayText;
			this.btnPrev.ColorNormal = System.Drawing.SystemColors.WindowText;
			this.btnPrev.ColorPushed = System.Drawing.SystemColors.WindowText;
			this.btnPrev.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnPrev.Location = new System.Drawing.Point(1105, 17);
			this.btnPrev.Name = "btnPrev";
			this.btnPrev.Size = new System.Drawing.Size(29, 22);
			this.btnPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.btnPrev.TabIndex = 0;
			this.btnPrev.TabStop = false;
			this.btnPrev.Text = "";
			// 
			// pnlButtons
			// 
			this.pnlButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlButtons.BackColor = System.Drawing.Color.Transparent;
			this.pnlButtons.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pnlButtons.Controls.Add(this.progressCtrl1);
			this.pnlButtons.Controls.Add(this.btnHelp);
			this.pnlButtons.Controls.Add(this.btnNext);
			this.pnlButtons.Controls.Add(this.btnPrev);
			this.pnlButtons.Controls.Add(this.pboxButtonsBackground);
			this.pnlButtons.Location = new System.Drawing.Point(0, 71);
			this.pnlButtons.MinimumSize = new System.Drawing.Size(816, 57);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(1237, 57);
			this.pnlButtons.TabIndex = 6;
			// 
			// progressCtrl1
			// 
			this.progressCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.progressCtrl1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.progressCtrl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
			this.progressCtrl1.Increment = 1;
			this.progressCtrl1.Location = new System.Drawing.Point(955, 7);
			this.progressCtrl1.Maximum = 3;
			this.progressCtrl1.Minimum = 1;
			this.progressCtrl1.Name = "progressCtrl1";
			this.progressCtrl1.Size = new System.Drawing.Size(144, 43);
			this.progressCtrl1.TabIndex = 6;
			this.progressCtrl1.Value = 1;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.BackColor = System.Drawing.Color.Transparent;
			this.btnHelp.ColorActive = System.Drawing.SystemColors.WindowText;
			this.btnHelp.ColorInactive = System.Drawing.SystemColors.GrayText;
			this.btnHelp.ColorNormal = System.Drawing.SystemColors.WindowText;
			this.btnHelp.ColorPushed = System.Drawing.SystemColors.WindowText;
			this.btnHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnHelp.Location = new System.Drawing.Point(1203, 13);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(21, 31);
			this.btnHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.btnHelp.TabIndex = 2;
			this.btnHelp.TabStop = false;
			this.btnHelp.Text = "";
			// 
			// pboxButtonsBackground
			// 
			this.pboxButtonsBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pboxButtonsBackground.Location = new System.Drawing.Point(0, 0);
			this.pboxButtonsBackground.Name = "pboxButtonsBackground";
			this.pboxButtonsBackground.Size = new System.Drawing.Size(1237, 57);
			this.pboxButtonsBackground.TabIndex = 87;
			this.pboxButtonsBackground.TabStop = false;
			// 
			// SubmitDlgEx
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(1235, 866);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnRemoveShipment);
			this.Controls.Add(this.btnAddShipment);
			this.Controls.Add(this.pboxLogo);
			this.Controls.Add(this.wizardCtrl1);
			this.Controls.Add(this.pboxBottom);
			this.Controls.Add(this.pboxTop);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubmitDlgEx";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Album Maker";
			((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
			this.wizardCtrl1.ResumeLayout(false);
			this.wcpAccept.ResumeLayout(false);
			this.wcpAccept.PerformLayout();
			this.tlpAcceptPanelMain.ResumeLayout(false);
			this.tlpAcceptPanelMain.PerformLayout();
			this.tlpAccept.ResumeLayout(false);
			this.tlpPaymentType.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pboxOnlinePayment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxOfflinePayment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnPrev)).EndInit();
			this.pnlButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxButtonsBackground)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Set at the end of wizardCtrl1_Finish whatever the outcome, except on the path where the
		/// basket folder cannot be created, which returns before reaching that assignment.
		/// </summary>
		public bool FinishedOrdering {
			get { return m_FinishedOrdering; }
		}

		/// <summary>
		/// Should not be called. For internal use.
		/// </summary>
		public void InitWithoutShowing() { OnLoadInit(); }

		/// <summary>
		/// True only while the current panel directly holds a DeliveryItemCtrl, so it is false on
		/// the accept and payment panels.
		/// </summary>
		public bool DeliveryItemCtrlExists { get { return DeliveryItemsControl != null; } }

		/// <summary>
		/// Returns null instead of throwing when the wizard index is outside the panel list, for
		/// example -1 before any panel is shown.
		/// </summary>
		public WizardCtrlPanel CurrentPanel {
			get {
				if (wizardCtrl1.Index >= 0 && wizardCtrl1.Index < wizardCtrl1.Panels.Count) {
					return wizardCtrl1.Panels[wizardCtrl1.Index];
				} else
					return null;
			}
		}

		/// <summary>
		/// Scans only the direct children of the current panel and returns the first
		/// DeliveryItemCtrl found; on accept or payment panels, or with no current panel, the
		/// result is null.
		/// </summary>
		public DeliveryItemCtrl DeliveryItemsControl {
			get {
				WizardCtrlPanel panel = CurrentPanel;
				if (panel == null)
					return null;
				for (int i = 0; i < panel.Controls.Count; i++) {
					Control ctrl = panel.Controls[i];
					if (ctrl is DeliveryItemCtrl) {
						return (DeliveryItemCtrl)ctrl;
					}
				}
				return null;
			}
		}

		public ProgressCtrl ProgressControl { get { return progressCtrl1; } }

		/// <summary>
		/// Public wrappers that pass a null sender and null arguments; the click handlers never
		/// read either.
		/// </summary>
		public void AddShipmentClick() { btnAddShipment_Click(null, null); }
		public void RemoveShipmentClick() { btnRemoveShipment_Click(null, null); }

		public void NextArrowClick() { wizardCtrl1.GoToNext(); }
		public void BackArrowClick() { wizardCtrl1.GoToPrev(); }

		/// <summary>
		/// Reports Finish once the wizard has reached its end. Otherwise it walks the current
		/// panel's direct children in order, and the first DeliveryItemCtrl, TableLayoutPanel or
		/// WebBrowser decides Shipment, Accept or Payment. The accept panel's only child is
		/// tlpAcceptPanelMain, so it yields Accept. A null panel, or one with none of these
		/// children, falls back to Shipment.
		/// </summary>
		public PanelType TypeOfPanel {
			get {
				if (wizardCtrl1.HasReachedEnd)
					return PanelType.Finish;
				WizardCtrlPanel panel = CurrentPanel;
				if (panel == null)
					return PanelType.Shipment;
				for (int i = 0; i < panel.Controls.Count; i++) {
					Control ctrl = panel.Controls[i];
					if (ctrl is DeliveryItemCtrl)
						return PanelType.Shipment;
					if (ctrl is TableLayoutPanel)
						return PanelType.Accept;
					if (ctrl is WebBrowser)
						return PanelType.Payment;
				}
				return PanelType.Shipment;
			}
		}

		public RichTextBoxPrintCtrl AcceptText { get { return richTextBox1; } }
		/// <summary>
		/// Mirrors the argument of the last ShowPaymentTypeCtrls call, that is, whether the
		/// online/offline choice is visible.
		/// </summary>
		public bool PaymentRadioIsActive {get { return m_PaymentRadioIsActive; } }
		public RadioButton RadioOfflinePayment { get { return radOfflinePayment; } }
		public RadioButton RadioOnlinePayment { get { return radOnlinePayment; } }
		public Label SelectPaymentLabel { get { return lblSelectPaymentTypeTag; } }
		public Label OrderDetailsLabel { get { return lblOrderDetailsTag; } }
		public CheckBox IAcceptCheck { get { return chkAcceptOrder; } }

		public string GetAlbumImagePath(int orderIndex) {
			OrderItem orderItem = OrderItems[m_CurrentOrderPropertiesIndex];
			Image image = AlbumThumbnail.CreateAlbumThumbnail(orderItem);

			return "The path of the image, including the image file";
		}

		/// <summary>
		/// Editable snapshot of one order item for a properties view: label texts, display values,
		/// the item's finishings and the list of cover choices with the index of the one matching
		/// the item. Edits stay here until ClosePropertiesWindow copies quantity, finishings and
		/// cover back onto the item; UpdatePriceTags only recalculates the price strings.
		/// </summary>
		public class OrderProperties {
			public OrderProperties(OrderItem orderItem, int quantitiy) {
				// Strings must come first, because Initialize ends in SetPrices, which replaces
				// the PriceForXAlbumsStr label loaded here with one that includes the quantity.
				InitializeStrings();
				Initialize(orderItem, quantitiy);
			}

			/// <summary>
			/// Loads only the label texts from the global application texts; the matching values
			/// are filled by Initialize and SetPrices.
			/// </summary>
			protected void InitializeStrings() {
				m_AlbumTypeStr = ApplicationTexts.Global.Text(63040);
				m_AlbumNameStr = ApplicationTexts.Global.Text(63041);
				m_CreatedStr = ApplicationTexts.Global.Text(63042);
				m_PagesStr = ApplicationTexts.Global.Text(63043);
				m_CoverStr = ApplicationTexts.Global.Text(63075);
				m_AlbumIdStr = ApplicationTexts.Global.Text(63044);
				m_SingleAlbumPriceStr = ApplicationTexts.Global.Text(63045);
				m_PriceForXAlbumsStr = ApplicationTexts.Global.Text(63046);
				m_QuantityStr = ApplicationTexts.Global.Text(63047);
				m_FinishingStr = ApplicationTexts.Global.Text(63051);
				m_FinishingPriceStr = ApplicationTexts.Global.Text(63052);
				m_CoverPriceStr = ApplicationTexts.Global.Text(63053);
			}

			protected OrderItem m_OrderItem = null;
			/// <summary>
			/// Copies display values from the item's order data: description, number, middle page
			/// count, creation date and time joined by a comma, and the physical album name. It
			/// then builds the finishings list, builds the cover list, selects the cover matching
			/// the item and computes prices from ShoppingEngine.PricesFile.
			/// </summary>
			protected void Initialize(OrderItem orderItem, int quantitiy) {
				m_OrderItem = orderItem;

				AlbumOrderData albumOrderData = orderItem.AlbumOrderData;
				AlbumTypeData albumTypeData = orderItem.AlbumTypeData;
				AlbumPriceData albumPriceData = OrderPriceData.GetAlbumPriceData(ShoppingEngine.PricesFile, albumOrderData);

				this.m_AlbumName = albumOrderData.OrderData.Description;
				this.m_AlbumId = albumOrderData.OrderData.Number;
				this.m_Pages = albumOrderData.MiddlePageCount.ToString();
				this.m_Created = albumOrderData.OrderData.CreatedTime.ToShortDateString() + "," + orderItem.AlbumOrderData.OrderData.CreatedTime.ToShortTimeString();
				this.m_AlbumType = albumOrderData.PhysicalAlbumName;
				this.m_Quantity = quantitiy;

				// A null or empty finishings list on the item becomes a new empty list here;
				// otherwise the list returned by FinishingEngine.CloneFinishinigs is kept.
				if (orderItem.Finishings != null ? orderItem.Finishings.Count > 0 : false) {
					m_Finishings = FinishingEngine.CloneFinishinigs(orderItem.Finishings);
				} else {
					m_Finishings = new List<Finishing>();
				}

				m_Covers = new List<CoverData>();

				string albumTypeFolder = orderItem.AlbumTypeFolder;
				string albumFolder = orderItem.AlbumFolder;
				
				// The open-cover entry is added first, and only when the album's first page is a
				// spiral or spread cover. It has empty material and colour, a sample image under
				// the album's covers folder, and a name from text 63048.
				if (albumOrderData.Pages != null) {
					if (albumOrderData.Pages.Count > 0) {
						TelbeLia.Objects.AlbumOrderData.AlbumPage firstPage = (TelbeLia.Objects.AlbumOrderData.AlbumPage)albumOrderData.Pages[0];
						if (firstPage.PageType == AlbumPageType.SpiralCover || firstPage.PageType == AlbumPageType.SpreadCover) {
							CoverData openCoverData = new CoverData();
							openCoverData.CoverMaterial = string.Empty;
							openCoverData.CoverColor = string.Empty;
							string coversFolder = Path.Combine(albumFolder, "covers");
							string filePath = Path.Combine(coversFolder, "SampleImage.jpg");
							openCoverData.CoverImageFileLocation = filePath;

							string priceTag = string.Empty;
							openCoverData.CoverName = ApplicationTexts.Global.Text(63048);

							float coverPrice = OrderPriceData.GetCoverPrice(albumPriceData, openCoverData.CoverMaterial, openCoverData.CoverColor);
							// A cover price of 0.001 or less counts as no extra charge and gets an
							// empty tag instead of a formatted zero.
							if (coverPrice > 0.001f) {
								openCoverData.CoverPriceTag = ShoppingEngine.PriceToString(coverPrice);
							} else {
								openCoverData.CoverPriceTag = string.Empty;
							}

							m_Covers.Add(openCoverData);

							// Material and colour are compared case-insensitively with the
							// invariant culture against the item's current cover, to decide
							// whether this entry is the selected one.
							if ((string.Compare(openCoverData.CoverMaterial, albumOrderData.CoverMaterial, true, CultureInfo.InvariantCulture) == 0)
							 && (string.Compare(openCoverData.CoverColor, albumOrderData.CoverColor, true, CultureInfo.InvariantCulture) == 0))
							{
								m_SelectedCover = m_Covers.IndexOf(openCoverData);
							}
						}
					}
				}

				// Adds one entry per cover of the album type, named by material and colour joined
				// with a space. When several entries match the item, the last one wins because
				// m_SelectedCover is overwritten; when none match, m_SelectedCover keeps its
				// default 0, the first entry.
				foreach (AlbumCoverData abc in albumTypeData.AlbumCovers) {
					CoverData coverData = new CoverData();
					coverData.CoverMaterial = abc.Material;
					coverData.CoverColor = abc.Color;
					string filePath = Path.Combine(albumTypeFolder, abc.PictureFileName);
					coverData.CoverImageFileLocation = filePath;
					coverData.CoverName = coverData.CoverMaterial + " " + abc.Color;

					float coverPrice = OrderPriceData.GetCoverPrice(albumPriceData, coverData.CoverMaterial, coverData.CoverColor);
					if (coverPrice > 0.001f) {
						coverData.CoverPriceTag = ShoppingEngine.PriceToString(coverPrice);
					} else {
						coverData.CoverPriceTag = string.Empty;
					}

					m_Covers.Add(coverData);

					if ((string.Compare(coverData.CoverMaterial, albumOrderData.CoverMaterial, true, CultureInfo.InvariantCulture) == 0)
					 && (string.Compare(coverData.CoverColor, albumOrderData.CoverColor, true, CultureInfo.InvariantCulture) == 0))
					{
						m_SelectedCover = m_Covers.IndexOf(coverData);
					}
				}

				SetPrices(orderItem, m_Quantity);
			}

			/// <summary>
			/// Recalculates the price strings for the edited finishings and selected cover. Because
			/// CalculateAlbumPrice reads them from the order item, they are put on the item
			/// temporarily. The finally block puts back the original finishings list, material and
			/// colour even if pricing throws, so the item itself only changes in
			/// ClosePropertiesWindow.
			/// </summary>
			public void UpdatePriceTags() {
				if (m_OrderItem != null) {
					//Backup original finishings and covers.
					List<Finishing> finishings = m_OrderItem.Finishings;
					string material = m_OrderItem.AlbumOrderData.CoverMaterial;
					string color = m_OrderItem.AlbumOrderData.CoverColor;
					try {
						//Set new finishings and covers, check prices.
						m_OrderItem.Finishings = m_Finishings;
						if (m_Covers != null ? m_Covers.Count > 0 : false) {
							// An out-of-range SelectedCover leaves the item's own material and
							// colour in place for the calculation.
							if (m_SelectedCover >= 0 && m_SelectedCover < m_Covers.Count) {
								CoverData coverData = m_Covers[m_SelectedCover];
								if (coverData != null) {
									m_OrderItem.AlbumOrderData.CoverMaterial = coverData.CoverMaterial;
									m_OrderItem.AlbumOrderData.CoverColor = coverData.CoverColor;
								}
							}
						}
						SetPrices(m_OrderItem, m_Quantity);
					} finally {
						//Restore original finishings and covers.
						m_OrderItem.Finishings = finishings;
						m_OrderItem.AlbumOrderData.CoverMaterial = material;
						m_OrderItem.AlbumOrderData.CoverColor = color;
					}
				}
			}

			/// <summary>
			/// CalculateAlbumPrice fills the totals through ref parameters that start at zero,
			/// using the current m_Quantity-style quantity argument; the second SetPrices overload
			/// turns them into display strings.
			/// </summary>
			protected void SetPrices(OrderItem orderItem, int quantity) {
				float orderTotalPrice = 0;
				float singleAlbumOrderPrice = 0;
				float albumPagesPrice = 0;
				float coverPagesPrice = 0;
				float finishingPrice = 0;
				orderItem.CalculateAlbumPrice(
					ShoppingEngine.PricesFile, 
					quantity,
					ref orderTotalPrice,
					ref singleAlbumOrderPrice,
					ref albumPagesPrice,
					ref coverPagesPrice,
					ref finishingPrice
				);
				SetPrices(orderTotalPrice, singleAlbumOrderPrice, albumPagesPrice, coverPagesPrice, finishingPrice, quantity);
			}

			/// <summary>
			/// Formats the prices with ShoppingEngine.PriceToString. PriceForXAlbumsStr is rebuilt
			/// as text 63049, the quantity and text 63050 separated by spaces, so a quantity of 3
			/// puts the number 3 between the two texts.
			/// </summary>
			protected void SetPrices(float orderPrice, float albumPrice, float albumPagesPrice, float coverPagesPrice, float finisingPrice, int quantityValue) {
				this.m_CoverPrice = ShoppingEngine.PriceToString(coverPagesPrice);
				this.m_FinishingPrice = ShoppingEngine.PriceToString(finisingPrice);
				this.m_SingleAlbumPrice = ShoppingEngine.PriceToString(albumPrice);
				this.m_PriceForXAlbumsStr = (string.Format("{0} {1} {2}", ApplicationTexts.Global.Text(63049), quantityValue, ApplicationTexts.Global.Text(63050)));
				this.m_PriceForXAlbums = ShoppingEngine.PriceToString(orderPrice);
			}

			public List<Finishing> Finishings { get { return m_Finishings; } }
			protected List<Finishing> m_Finishings = new List<Finishing>();

			public List<CoverData> Covers { get { return m_Covers; } }
			protected List<CoverData> m_Covers = new List<CoverData>();

			/// <summary>
			/// Index into m_Covers; the default 0 means the first cover is selected when Initialize
			/// finds no match.
			/// </summary>
			protected int m_SelectedCover = 0;
			public int SelectedCover { get { return m_SelectedCover; } set { m_SelectedCover = value; } }

			protected string m_AlbumIdStr = string.Empty;
			protected string m_AlbumId = string.Empty;
			public string AlbumIdStr { get { return m_AlbumIdStr; } set { m_AlbumIdStr = value; } }
			public string AlbumId { get { return m_AlbumId; } set { m_AlbumId = value; } }

			protected string m_AlbumTypeStr = string.Empty;
			protected string m_AlbumType = string.Empty;
			public string AlbumTypeStr { get { return m_AlbumTypeStr; } set { m_AlbumTypeStr = value; } }
			public string AlbumType { get { return m_AlbumType; } set { m_AlbumType = value; } }

			protected string m_AlbumNameStr = string.Empty;
			protected string m_AlbumName = string.Empty;
			public string AlbumNameStr { get { return m_AlbumNameStr; } set { m_AlbumNameStr = value; } }
			public string AlbumName { get { return m_AlbumName; } set { m_AlbumName = value; } }

			protected string m_CreatedStr = string.Empty;
			protected string m_Created = string.Empty;
			public string CreatedStr { get { return m_CreatedStr; } set { m_CreatedStr = value; } }
			public string Created { get { return m_Created; } set { m_Created = value; } }

			protected string m_PagesStr = string.Empty;
			protected string m_Pages = string.Empty;
			public string PagesStr { get { return m_PagesStr; } set { m_PagesStr = value; } }
			public string Pages { get { return m_Pages; } set { m_Pages = value; } }

			protected string m_CoverStr = string.Empty;
			public string CoverStr { get { return m_CoverStr; } set { m_CoverStr = value; } }

			protected string m_FinishingStr = string.Empty;
			protected string m_FinishingPriceStr = string.Empty;
			protected string m_FinishingPrice = string.Empty;
			public string FinishingStr { get { return m_FinishingStr; } set { m_FinishingStr = value; } }
			public string FinishingPriceStr { get { return m_FinishingPriceStr; } set { m_FinishingPriceStr = value; } }
			public string FinishingPrice { get { return m_FinishingPrice; } set { m_FinishingPrice = value; } }

			protected string m_CoverPriceStr = string.Empty;
			protected string m_CoverPrice = string.Empty;
			public string CoverPriceStr { get { return m_CoverPriceStr; } set { m_CoverPriceStr = value; } }
			public string CoverPrice { get { return m_CoverPrice; } set { m_CoverPrice = value; } }

			protected string m_SingleAlbumPriceStr = string.Empty;
			protected string m_SingleAlbumPrice = string.Empty;
			public string SingleAlbumPriceStr { get { return m_SingleAlbumPriceStr; } set { m_SingleAlbumPriceStr = value; } }
			public string SingleAlbumPrice { get { return m_SingleAlbumPrice; } set { m_SingleAlbumPrice = value; } }

			protected string m_QuantityStr = string.Empty;
			/// <summary>
			/// Defaults to 1 but is always replaced by the quantity passed to the constructor.
			/// </summary>
			protected int m_Quantity = 1;
			public string QuantityStr { get { return m_QuantityStr; } set { m_QuantityStr = value; } }
			public int Quantity { get { return m_Quantity; } set { m_Quantity = value; } }

			protected string m_PriceForXAlbumsStr = string.Empty;
			protected string m_PriceForXAlbums = string.Empty;
			public string PriceForXAlbumsStr { get { return m_PriceForXAlbumsStr; } set { m_PriceForXAlbumsStr = value; } }
			public string PriceForXAlbums { get { return m_PriceForXAlbums; } set { m_PriceForXAlbums = value; } }
		}

		/// <summary>
		/// One selectable cover in OrderProperties.Covers. Material and colour are the values
		/// written back to the item's AlbumOrderData when the cover is chosen; name, price tag and
		/// image path are for display.
		/// </summary>
		public class CoverData {
			public CoverData() { }
			protected string m_CoverMaterial = string.Empty;
			public string CoverMaterial { get { return m_CoverMaterial; } set { m_CoverMaterial = value; } }

			protected string m_CoverColor = string.Empty;
			public string CoverColor { get { return m_CoverColor; } set { m_CoverColor = value; } }

			protected string m_CoverName = string.Empty;
			public string CoverName { get { return m_CoverName; } set { m_CoverName = value; } }

			protected string m_CoverPriceTag = string.Empty;
			public string CoverPriceTag { get { return m_CoverPriceTag; } set { m_CoverPriceTag = value; } }

			protected string m_CoverImageFileLocation = string.Empty;
			public string CoverImageFileLocation { get { return m_CoverImageFileLocation; } set { m_CoverImageFileLocation = value; } }
		}

		/// <summary>
		/// Does not open a window. It checks the index against OrderItems, recording an error
		/// through Tracer and returning false when it is out of range. On success it remembers the
		/// index and the item, and builds an OrderProperties from the item's quantity;
		/// CurrentOrderProperties exposes that object until ClosePropertiesWindow.
		/// </summary>
		public bool ShowPropertiesWindow(int orderIndex) {
			if (orderIndex < 0 || OrderItems.Length <= orderIndex) {
				Tracer.SetLastError("ShowPropertiesWindow(" + orderIndex + "): index was out of range. OrderItems.Length is " + OrderItems.Length);
				return false;
			}

			m_CurrentOrderPropertiesIndex = orderIndex;
			m_CurrentOrderItem = OrderItems[m_CurrentOrderPropertiesIndex];
			// The item's quantity is unsigned and is cast to int for OrderProperties.
			m_CurrentOrderProperties = new SubmitDlgEx.OrderProperties(m_CurrentOrderItem, (int)m_CurrentOrderItem.Quantity);
			return true;
		}

		public bool ShowPropertiesWindow(OrderItem orderItems, OrderProperties orderProperties) {
			return true;
		}

		/// <summary>
		/// With false, it drops the pending edit state. With true, it copies quantity, the
		/// finishings list and the selected cover onto the item, then asks every
		/// OrderItemSelectCtrl on the current delivery panel that shows this exact item to refresh.
		/// The success path needs a prior successful ShowPropertiesWindow and a delivery panel as
		/// the current panel, because both m_CurrentOrderItem and DeliveryItemsControl are
		/// dereferenced; it leaves the edit state set.
		/// </summary>
		public bool ClosePropertiesWindow(bool success) {
			if (!success) {
				m_CurrentOrderItem = null;
				m_CurrentOrderProperties = null;
				m_CurrentOrderPropertiesIndex = -1;
			}
			if (success) {
				//Align Quantity
				m_CurrentOrderItem.Quantity = (uint)m_CurrentOrderProperties.Quantity;

				//Align Finishings
				m_CurrentOrderItem.Finishings = m_CurrentOrderProperties.Finishings;

				//Align Materials
				SubmitDlgEx.CoverData coverData = null;
				// When there are no covers, or SelectedCover is out of range, the item keeps its
				// existing material and colour.
				if (m_CurrentOrderProperties.Covers != null ? m_CurrentOrderProperties.Covers.Count > 0 : false) {
					if (m_CurrentOrderProperties.SelectedCover >= 0 && m_CurrentOrderProperties.SelectedCover < m_CurrentOrderProperties.Covers.Count) {
						coverData = m_CurrentOrderProperties.Covers[m_CurrentOrderProperties.SelectedCover];
						if (coverData != null) {
							m_CurrentOrderItem.AlbumOrderData.CoverMaterial = coverData.CoverMaterial;
							m_CurrentOrderItem.AlbumOrderData.CoverColor = coverData.CoverColor;
						}
					}
				}

				//Refresh price in the Selection Dialog
				foreach (OrderItemSelectCtrl orderItemSelect in DeliveryItemsControl.OrderCtrls) {
					// Matched by object identity, so only the control showing this very OrderItem
					// instance refreshes.
					if (ReferenceEquals(orderItemSelect.OrderItem, m_CurrentOrderItem)) {
						orderItemSelect.ShowPropertiesDialog(false, true);
					}
				}
			}
			return true;
		}

		public SubmitDlgEx.OrderProperties CurrentOrderProperties {
			get { return m_CurrentOrderProperties; }
		}

		public AlbumType[] AlbumTypes {
			get { return m_AlbumTypes; }
			set { m_AlbumTypes = value; }
		}

		public OrderItem[] OrderItems {
			get { return m_OrderItems; }
			set { m_OrderItems = value; }
		}

		public List<ShipmentGroup> Shipments {
			get { return m_Shipments; }
			set { m_Shipments = value; }
		}

		public string AlbumsFolder { get { return ShoppingBasket.AlbumsFolder; } set { ShoppingBasket.AlbumsFolder = value; } }
		public string BasketsFolder { get { return ShoppingBasket.BasketsFolder; } set { ShoppingBasket.BasketsFolder = value; } }
		public string ZipPassword { get { return ShoppingBasket.ZipPassword; } set { ShoppingBasket.ZipPassword = value; } }
		public int Compression { get { return ShoppingBasket.Compression; } set { ShoppingBasket.Compression = value; } }

		public PricesFile PricesFile { get => m_PricesFile; set => m_PricesFile = value; }
		public bool AllowShipment { get => m_AllowShipment; set => m_AllowShipment = value; }
		public bool AllowSelfDelivery { get => m_AllowSelfDelivery; set => m_AllowSelfDelivery = value; }
		public DataSet SelfDleiveryItems { get => m_SelfDeliveryItems; set => m_SelfDeliveryItems = value; }
		public bool AllowOfflinePayment {get => m_AllowOfflinePayment; set => m_AllowOfflinePayment = value;}
		public PaymentEngine PaymentEngine { get => m_PaymentEngine; set => m_PaymentEngine = value; }
		public UploadEngine UploadEngine { get => m_UploadEngine; set => m_UploadEngine = value; }
		public AlbumMakerEndCustomerData Customer { get => m_Customer; set => m_Customer = value; }

		public Coupon Coupon { get => m_Coupon; set => m_Coupon = value; }
		public string CouponCode { get => m_CouponCode; set => m_CouponCode = value; }
		public List<Coupon> Coupons { get => m_Coupons; set => m_Coupons = value; }

		/// <summary>
		/// Looks up the panel being left; panels without an entry or without a LeavePanel delegate
		/// always allow the move. Forward is current index &lt;= new index: leaving 1 for 2 gives
		/// true, leaving 1 for 0 gives false.
		/// </summary>
		private bool wizardCtrl1_PanelChanging(WizardCtrl sender, WizardCtrl.PanelChangingEventArgs eventArgs) {
			bool allowChange = true;
			WizardCtrlPanel wizardPanel = sender.Panels[eventArgs.CurrentPanelIndex];
			if (m_wizardPanelHandlers.ContainsKey(wizardPanel)) {
				WizardCtrlPanelHandlers wizardPanelHandlers = m_wizardPanelHandlers[wizardPanel];
				if (wizardPanelHandlers.LeavePanel != null) {
					bool forward = eventArgs.CurrentPanelIndex <= eventArgs.NewPanelIndex;
					allowChange = wizardPanelHandlers.LeavePanel(wizardPanel, forward);
				}
			}
			return allowChange;
		}

		private void wizardCtrl1_PanelChanged(WizardCtrl sender, WizardCtrl.PanelChangedEventArgs eventArgs) {
			// The progress step is Minimum plus the new index, so with Minimum 1 the panel at
			// index 2 shows step 3.
			this.progressCtrl1.Value = this.progressCtrl1.Minimum + eventArgs.CurrentPanelIndex;
			// Entry handlers run only on forward moves, so stepping back onto a panel keeps what
			// it showed.
			if (eventArgs.CurrentPanelIndex > eventArgs.PrevPanelIndex) {
				WizardCtrlPanel wizardPanel = sender.Panels[eventArgs.CurrentPanelIndex];
				if (m_wizardPanelHandlers.ContainsKey(wizardPanel)) {
					WizardCtrlPanelHandlers wizardPanelHandlers = m_wizardPanelHandlers[wizardPanel];
					if (wizardPanelHandlers.EnterPanel != null) {
						wizardPanelHandlers.EnterPanel(wizardPanel);
					}
				}
			}
			SubmitDlgEx.PanelType nowType = this.TypeOfPanel;
		}

		/// <summary>
		/// Runs when the wizard completes. Without a basket from the accept panel, it only cancels.
		/// Otherwise it creates the basket folder, gathers payment reports and fills the folder. On
		/// success it uploads when an upload engine exists and returns OK; on failure it deletes
		/// the folder and cancels. Messages appear as dialogs except on Mac.
		/// </summary>
		private void wizardCtrl1_Finish(WizardCtrl sender, WizardCtrl.FinishEventArgs eventArgs) {
			Tracer.Trace("Shopping basket (Finish): reached finish");
			string desc = string.Empty;
			string title = string.Empty;
			bool restart = true;

			if (m_shoppingBasket != null) {
				//Save Shoping Basket in folder.
				string basketFolder = GetShoppingBasketFolderPath(m_shoppingBasket.Id);
				Tracer.Trace("Shopping basket (Finish): basketFolder is " + basketFolder);
				string titleText;
				try {
					Directory.CreateDirectory(basketFolder);
				} catch (Exception exception) {
					Tracer.Trace("Shopping basket (Finish): Could not create directory:\r\n" + exception.ToString());

					titleText = string.Format(ApplicationTexts.Global.Text(63152), basketFolder);
					new MsgBoxDlgEx(titleText, ApplicationTexts.Global.Text(61302), false, 20).ShowDialog();
					// m_cancelOrder makes OnClosing skip its confirmation question when this
					// Cancel result closes the form.
					m_cancelOrder = true;
					this.DialogResult = DialogResult.Cancel;
					return;
				}
				// Files or folders reported by the payment engine are copied into the basket
				// folder by FillShoppingBasket.
				string[] paymentReports = null;
				if (this.PaymentEngine != null) {
					Tracer.Trace("Shopping basket (Finish): Running payment engine");
					paymentReports = this.PaymentEngine.PaymentReport();
				}
				Tracer.Trace("Shopping basket (Finish): Running 'FillShoppingBasket'");
				bool success = FillShoppingBasket(basketFolder, m_shoppingBasket, paymentReports, m_offlinePayment);
				Tracer.Trace("Shopping basket (Finish): 'FillShoppingBasket' - success is " + success);
				if (success) {
					if (this.UploadEngine != null) {
						Tracer.Trace("Shopping basket (Finish): Running 'UploadShoppingBasket'");
						// A successful upload shows text 55037 with the basket id. A failed one
						// shows the upload engine's last error, or a fixed fallback when that is
						// empty. On Mac no dialog is shown.
						if (this.UploadEngine.UploadShoppingBasket(basketFolder)) {
							titleText = string.Format(ApplicationTexts.Global.Text(55037), m_shoppingBasket.Id);
							if (OsUtils.IsMac) {
								desc = titleText;
								title = ApplicationTexts.Global.Text(61302);
							} else {
								new MsgBoxDlgEx(titleText, ApplicationTexts.Global.Text(61302), true, 20).ShowDialog();
							}
						} else {
							titleText = this.UploadEngine.GetLastError();
							if (string.IsNullOrEmpty(titleText)) {
								titleText = "something wrong...";
							}
							if (OsUtils.IsMac) {
								desc = titleText;
								title = ApplicationTexts.Global.Text(61302);
							} else {
								new MsgBoxDlgEx(titleText, ApplicationTexts.Global.Text(61302), true, 20).ShowDialog();
							}
						}
					}

					// On Windows, Explorer opens with the basket folder selected. This happens
					// after any successful fill, whether or not an upload engine existed or the
					// upload succeeded.
					if (!OsUtils.IsMac) Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", "/select," + basketFolder, null, Win32Api.Shell.SW_SHOWNORMAL);
					this.DialogResult = DialogResult.OK;
				} else {
					// The half-filled folder is removed as far as possible; errors are swallowed
					// so the failure message is still shown.
					try {
						if (Directory.Exists(basketFolder)) {
							Directory.Delete(basketFolder, true);
						}
					} catch (Exception) {
					}

					titleText = string.Format(ApplicationTexts.Global.Text(63153), m_shoppingBasket.Id);
					if (OsUtils.IsMac) {
						desc = titleText;
						title = ApplicationTexts.Global.Text(61302);
						restart = false;
					} else {
						new MsgBoxDlgEx(titleText, ApplicationTexts.Global.Text(61302), false, 20).ShowDialog();
					}
					m_cancelOrder = true;
					this.DialogResult = DialogResult.Cancel;
				}
			} else {
				// Reached when the accept panel never produced a basket.
				m_cancelOrder = true;
				this.DialogResult = DialogResult.Cancel;
			}
			m_FinishedOrdering = true;
		}
		/// <summary>
		/// Last index given to ShowPropertiesWindow; -1 means no properties edit is pending.
		/// </summary>
		private bool m_FinishedOrdering = false;
		private bool m_PaymentRadioIsActive = false;
		private int m_CurrentOrderPropertiesIndex = -1;
		private OrderItem m_CurrentOrderItem = null;
		private SubmitDlgEx.OrderProperties m_CurrentOrderProperties = null;
		private bool m_cancelOrder = false;
		/// <summary>
		/// Order items whose total quantity across all delivery panels is above zero.
		/// SynchronizeQuantity maintains it, and it is read by OnLoadInit for the first panel's
		/// quantities and by EnterAcceptsPanel to build the basket.
		/// </summary>
		public List<OrderItem> SelectedItems = new List<OrderItem>();
		/// <summary>
		/// Passed to ShoppingEngine.GetCoupon when a coupon is looked up.
		/// </summary>
		private bool m_keepCouponHistory = true;
		/// <summary>
		/// Built each time the accept panel is entered forward and cleared when leaving it
		/// backward. LeavePaymentPanel, EnterPaymentPanel and Finish all rely on it.
		/// </summary>
		private ShoppingBasket m_shoppingBasket = null;
		// Fonts of the summary; the text box draws with them until it is cleared
		private Font[] m_reportFonts = new Font[0];

		/// <summary>
		/// Going forward needs the accept box ticked; otherwise a message is shown and the wizard
		/// stays. Going back drops the basket, clears the report and the check box, and shows the
		/// shipment buttons again, so the next forward visit builds a fresh basket. The print
		/// button is hidden whenever the move is allowed.
		/// </summary>
		private bool LeaveAcceptsPanel(WizardCtrlPanel wizardPanel, bool forward) {
			bool res = false;
			if (forward) {
				res = chkAcceptOrder.Checked;
				if (!res) {
					string desc = ApplicationTexts.Global.Text(63122);
					string title = ApplicationTexts.Global.Text(13);
					MsgBoxDlgEx msg = new MsgBoxDlgEx(desc, title);
					msg.ShowDialog();
				}
			} else {
				m_shoppingBasket = null;
				this.richTextBox1.Clear();
				this.chkAcceptOrder.Checked = false;
				res = true;
				btnAddShipment.Visible = btnRemoveShipment.Visible = true;
			}
			if (res) {
				btnPrint.Visible = false;
			}
			return res;
		}

		/// <summary>
		/// Hides the shipment buttons while the basket is on screen. It looks up a coupon only when
		/// none is set yet, then builds the basket from SelectedItems and one DeliveryItem per
		/// registered delivery control. When creation succeeds it writes the report with three
		/// fonts derived from the form font and shows the print button; otherwise a generic error
		/// is shown.
		/// </summary>
		private void EnterAcceptsPanel(WizardCtrlPanel wizardPanel) {
			btnAddShipment.Visible = btnRemoveShipment.Visible = false;
			this.richTextBox1.Clear();

			//Apply coupons
			if (Coupons != null) {
				if (Coupon == null) {
					Coupon couponLocal = null;
					string couponCodeLocal = string.Empty;
					// When GetCoupon returns false, Coupon stays null and the basket is built
					// without one.
					if (ShoppingEngine.GetCoupon(Coupons, SelectedItems, m_keepCouponHistory, ref couponLocal, ref couponCodeLocal)) {
						Coupon = couponLocal;
						CouponCode = couponCodeLocal;
					}
				}
			}

			wizardPanel.Refresh();

			List<DeliveryItem> deliveryItems = new List<DeliveryItem>();
			foreach (DeliveryItemCtrl deliveryItemCtrl in m_deliveryCtrls.Values) {
				deliveryItems.Add(deliveryItemCtrl.CreateDeliveryItem());
			}
			m_shoppingBasket = CreateShoppingBasket(SelectedItems, deliveryItems, Coupon, CouponCode, Customer, Supplier);
			if (m_shoppingBasket != null) {
				ShoppingBasketReport shoppingBasketReport = new ShoppingBasketReport();

				// Report fonts: form size + 2 bold italic, + 1 italic, + 1 regular; with a 9 pt
				// form font that gives 11, 10 and 10 pt.
				Font boldFont = new Font(this.Font.FontFamily.Name, this.Font.Size + 2, FontStyle.Bold | FontStyle.Italic);
				Font boldSmallFont = new Font(this.Font.FontFamily.Name, this.Font.Size + 1, FontStyle.Italic);
				Font regularFont = new Font(this.Font.FontFamily.Name, this.Font.Size + 1, FontStyle.Regular);

				richTextBox1.Clear();
				// The old fonts are disposed only after the box is cleared, since the text box
				// draws with them until then.
				foreach (Font font in m_reportFonts) font.Dispose();
				m_reportFonts = new Font[] { boldFont, boldSmallFont, regularFont };
				shoppingBasketReport.WriteShoppingBasketReport(m_shoppingBasket, richTextBox1,
					boldFont, boldSmallFont, regularFont);
				btnPrint.Visible = true;

				#region Appling coupons
				// The coupon message appears only for coupons that allow codes, and only on the
				// first entry, through m_firstTime. It lists the name, the code if any, the
				// description if any and the basket's discount.
				if (Coupon != null) {
					if (Coupon.AllowCouponCodes) {
						if (m_firstTime) {
							string messageBoxText = Coupon.Name;
							if (!string.IsNullOrEmpty(CouponCode)) {
								messageBoxText += Environment.NewLine
									+ ApplicationTexts.Global.Text(63058) //"Coupon code: "
									+ " " 
									+ CouponCode;
							}
							if (!string.IsNullOrEmpty(Coupon.Description)) {
								messageBoxText += Environment.NewLine + Coupon.Description; 
							}
							messageBoxText += Environment.NewLine
								+ ApplicationTexts.Global.Text(63059) //"Discount:"
								+ " "
								+ ShoppingEngine.PriceToString(m_shoppingBasket.Discount);
							if (!string.IsNullOrEmpty(messageBoxText)) {
								m_firstTime = false;
								new MsgBoxDlgEx(messageBoxText, ApplicationTexts.Global.Text(61302), true, 20).ShowDialog();
							}
						}
					}
				}
				#endregion
			} else {
				CultureSupport.ShowMessageBox("something wrong...", "Error");
			}
		}

		/// <summary>
		/// Cleared once the coupon message has been shown, so going back and forward again does not
		/// repeat it.
		/// </summary>
		private bool m_firstTime = true;

		/// <summary>
		/// Going forward asks the payment engine for PaymentResponse on the current basket; only
		/// PaymentDone lets the wizard move on. Any other result, a missing basket or engine, or an
		/// exception shows a message and keeps the user on the panel. Going back always shows text
		/// 63060 and returns false.
		/// </summary>
		private bool LeavePaymentPanel(WizardCtrlPanel wizardPanel, bool forward) {
			bool res = false;
			if (forward) {
				try {
					if (m_shoppingBasket != null) {
						if (this.PaymentEngine != null) {
							PaymentEngine.PaymentResult payRes = PaymentEngine.PaymentResult.PaymentDone;
							payRes = this.PaymentEngine.PaymentResponse(m_shoppingBasket);
							if (payRes == PaymentEngine.PaymentResult.PaymentDone) {
								res = true;
							} else {
								string title = this.PaymentEngine.GetLastError();
								if (string.IsNullOrEmpty(title)) {
									title = "something wrong...";
								}
								CultureSupport.ShowMessageBox(title, "Error");
							}
						} else {
							CultureSupport.ShowMessageBox("something wrong...", "Error");
						}
					} else {
						CultureSupport.ShowMessageBox("something wrong...", "Error");
					}
				} catch (Exception exception) {
					CultureSupport.ShowMessageBox(exception.ToString(), "Exception");
				}
			} else {
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(63060), ApplicationTexts.Global.Text(63061));
			}
			return res;
		}

		/// <summary>
		/// Hands the panel to PaymentInitialize, then calls PaymentRequest for the basket. A failed
		/// initialize or any result other than RequestDone shows the engine's last error or a fixed
		/// fallback. The user stays on the panel either way; the outcome is checked again in
		/// LeavePaymentPanel. With a null engine nothing is shown.
		/// </summary>
		private void EnterPaymentPanel(WizardCtrlPanel wizardPanel) {
			try {
				if (m_shoppingBasket != null) {
					if (this.PaymentEngine != null) {
						if (this.PaymentEngine.PaymentInitialize(wizardPanel)) {
							PaymentEngine.RequestResult reqRes = PaymentEngine.RequestResult.RequestWait;
							reqRes = this.PaymentEngine.PaymentRequest(m_shoppingBasket);
							if (reqRes != PaymentEngine.RequestResult.RequestDone) {
								string title = this.PaymentEngine.GetLastError();
								if (string.IsNullOrEmpty(title)) {
									title = "something wrong...";
								}
								CultureSupport.ShowMessageBox(title, "Error");
							}
						} else {
							string title = this.PaymentEngine.GetLastError();
							if (string.IsNullOrEmpty(title)) {
								title = "something wrong...";
							}
							CultureSupport.ShowMessageBox(title, "Error");
						}
					}
				} else {
					CultureSupport.ShowMessageBox("something wrong...", "Error");
				}
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception");
			}
		}

		/// <summary>
		/// One entry per delivery panel. Its count decides whether removing a shipment cancels the
		/// whole dialog, and its values are what SynchronizeQuantity sums over.
		/// </summary>
		protected Dictionary<WizardCtrlPanel, DeliveryItemCtrl> m_deliveryCtrls = new Dictionary<WizardCtrlPanel, DeliveryItemCtrl>();
		/// <summary>
		/// Keyed by panel. The constructor adds the accept and payment panels; delivery panels are
		/// added and removed along with their panels.
		/// </summary>
		private Dictionary<WizardCtrlPanel, WizardCtrlPanelHandlers> m_wizardPanelHandlers = new Dictionary<WizardCtrlPanel, WizardCtrlPanelHandlers>();
		/// <summary>
		/// Gates the header, footer and button strip re-render in OnSizeChanged; it starts as
		/// false.
		/// </summary>
		private bool m_allowSizeChanging = false;

		/// <summary>
		/// Recomputes the overall total for every item this control has selected; used after a
		/// panel is inserted or removed so the totals reflect the change.
		/// </summary>
		private void SynchronizeQuantity(DeliveryItemCtrl deliveryCtrl) {
			using (Dictionary<OrderItem, uint>.Enumerator enumerator = deliveryCtrl.SelectedItems.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<OrderItem, uint> keyValuePair = enumerator.Current;
					OrderItem orderItem = keyValuePair.Key;
					SynchronizeQuantity(orderItem);
				}
			}
		}

		/// <summary>
		/// Shows a message only when the control fails and returns non-empty error text; a failure
		/// with empty text blocks silently.
		/// </summary>
		private bool ValidateShipmentCtrl(DeliveryItemCtrl deliveryItemCtrl) {
			bool res = false;
			string errorMessage = string.Empty;
			res = deliveryItemCtrl.ValidateControl(ref errorMessage);
			if (!res) {
				if (!string.IsNullOrEmpty(errorMessage)) {
					string title = ApplicationTexts.Global.Text(13);
					MsgBoxDlgEx msg = new MsgBoxDlgEx(errorMessage, title);
					msg.ShowDialog();
				}
			}
			return res;
		}
		/// <summary>
		/// Only forward moves are validated, so the user can always step back from an incomplete
		/// shipment.
		/// </summary>
		private bool LeaveDeliveryPanel(DeliveryItemCtrl deliveryItemCtrl, bool forward) {
			bool res = true;
			if (forward) {
				res = ValidateShipmentCtrl(deliveryItemCtrl);
			}
			return res;
		}

		/// <summary>
		/// Matches LeavePanelDelegate, maps the panel to its delivery control and allows the move
		/// for panels that have none.
		/// </summary>
		private bool LeaveDeliveryPanel(WizardCtrlPanel wizardCtrlPanel, bool forward) {
			bool res = true;
			if (m_deliveryCtrls.ContainsKey(wizardCtrlPanel)) {
				DeliveryItemCtrl deliveryItemCtrl = m_deliveryCtrls[wizardCtrlPanel];
				res = LeaveDeliveryPanel(deliveryItemCtrl, forward);
			}
			return res;
		}

		/// <summary>
		/// Sums this item's quantity over every registered delivery control and writes the total to
		/// item.Quantity. A zero total removes the item from SelectedItems; a non-zero one adds it
		/// once. For example, 2 on one panel and 3 on another give 5, and removing the second panel
		/// later gives 2. Nothing changes while no delivery control is registered.
		/// </summary>
		private void SynchronizeQuantity(OrderItem orderItem) {
			if (m_deliveryCtrls.Count > 0) {
				uint dcSum = 0;
				uint dcCount = 0;
				foreach (DeliveryItemCtrl deliveryItemCtrl in m_deliveryCtrls.Values) {
					if (deliveryItemCtrl.SelectedItems.ContainsKey(orderItem)) {
						dcSum += deliveryItemCtrl.SelectedItems[orderItem];
						dcCount++;
					}
				}
				orderItem.Quantity = dcSum;
				if (dcSum == 0) {
					if (this.SelectedItems.Contains(orderItem)) {
						this.SelectedItems.Remove(orderItem);
					}
				} else {
					if (!this.SelectedItems.Contains(orderItem)) {
						this.SelectedItems.Add(orderItem);
					}
				}
			}
			return;
		}


		/// <summary>
		/// Asks every other delivery control to refresh its view of the item, skipping the sender
		/// that raised the change.
		/// </summary>
		private void SynchronizeOrderItem(DeliveryItemCtrl sender, OrderItem orderItem) {
            Dictionary<WizardCtrlPanel, DeliveryItemCtrl>.Enumerator enumerator = m_deliveryCtrls.GetEnumerator();
            while (enumerator.MoveNext()) {
                DeliveryItemCtrl deliveryItemCtrl = enumerator.Current.Value;
                if (!ReferenceEquals(deliveryItemCtrl, sender))
                    deliveryItemCtrl.RefreshOrderItem(orderItem);
            }
		}

		/// <summary>
		/// The event's quantity is not used: the total is rebuilt from all panels. Exceptions are
		/// shown in a box so they do not escape into the control that raised the event.
		/// </summary>
		private void deliveryItemCtrl_OrderItemQuantityChanged(DeliveryItemCtrl sender, OrderItemQuantityChangedEventArgs e) {
			try {
				OrderItem orderItem = e.OrderItem;
				uint quantity = e.Quantity;
				SynchronizeQuantity(orderItem);
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Forwards the change to the other delivery panels so each shows the same item state.
		/// </summary>
		private void deliveryItemCtrl_OrderItemChanging(DeliveryItemCtrl sender, OrderItemChangingEventArgs e) {
			try {
				OrderItem orderItem = e.OrderItem;
				uint quantity = e.Quantity;
				SynchronizeOrderItem(sender, orderItem);
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Removal and addition both trigger a full recount of that item across all panels.
		/// </summary>
		private void deliveryItemCtrl_OrderItemRemove(DeliveryItemCtrl sender, OrderItemRemoveEventArgs e) {
			try {
				OrderItem orderItem = e.OrderItem;
				uint quantity = e.Quantity;
				SynchronizeQuantity(orderItem);
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		private void deliveryItemCtrl_OrderItemAdd(DeliveryItemCtrl sender, OrderItemAddEventArgs e) {
			try {
				OrderItem orderItem = e.OrderItem;
				uint quantity = e.Quantity;
				SynchronizeQuantity(orderItem);
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Builds a delivery control. Shipment lists are set only when shipment is allowed, and
		/// self-delivery items only when self-delivery is allowed. The delivery type defaults to
		/// SendToCustomer when shipment is allowed, else SelfDelivery. The control's item-change
		/// events are wired to this dialog.
		/// </summary>
		private DeliveryItemCtrl CreateDeliveryItemCtrl(CustomerData customerData, OrderItem[] orderItems, Dictionary<OrderItem, uint> selectedItems) {
			DeliveryItemCtrl deliveryCtrl = new DeliveryItemCtrl();
			deliveryCtrl.Items = orderItems;
			deliveryCtrl.AllowShipment = AllowShipment;
			if (deliveryCtrl.AllowShipment) {
				deliveryCtrl.ShipmentItems = Shipments;
				deliveryCtrl.Shipment = null;
				deliveryCtrl.ShipmentGroup = null;
			}
			deliveryCtrl.AllowSelfDelivery = AllowSelfDelivery;
			if (deliveryCtrl.AllowSelfDelivery) {
				deliveryCtrl.SelfDeliveryItems = SelfDleiveryItems;
			}
			deliveryCtrl.Table = null;
			deliveryCtrl.Row = null;
			if (deliveryCtrl.AllowShipment) {
				deliveryCtrl.DeliveryType = DeliveryType.SendToCustomer;
			} else {
				deliveryCtrl.DeliveryType = DeliveryType.SelfDelivery;
			}
			deliveryCtrl.CustomerData = customerData;
			if (selectedItems != null) {
				// A new dictionary, so quantity edits on this panel do not change the map passed
				// in, for example the source panel's selection in AddDeliveryItem.
				deliveryCtrl.SelectedItems = new Dictionary<OrderItem, uint>(selectedItems);
			}
			deliveryCtrl.OrderItemAdd += new OrderItemAddEventHandler(this.deliveryItemCtrl_OrderItemAdd);
			deliveryCtrl.OrderItemRemove += new OrderItemRemoveEventHandler(this.deliveryItemCtrl_OrderItemRemove);
			deliveryCtrl.OrderItemQuantityChanged += new OrderItemQuantityChangedEventHandler(this.deliveryItemCtrl_OrderItemQuantityChanged);
			deliveryCtrl.OrderItemChanging += new OrderItemChangingEventHandler(this.deliveryItemCtrl_OrderItemChanging);
			deliveryCtrl.OrderItemQuantityChanged += new OrderItemQuantityChangedEventHandler(this.deliveryItemCtrl_OrderItemQuantityChanged);
			return deliveryCtrl;
		}

		/// <summary>
		/// Wraps a new delivery control in a wizard panel, inserts the panel at panelIndex and
		/// moves to it. It then widens the progress range, registers LeaveDeliveryPanel with no
		/// entry handler and records the control. Registration comes before SynchronizeQuantity
		/// because the recount sums over m_deliveryCtrls, which must include the new panel; a
		/// copied quantity of 2 on top of 2 elsewhere gives a total of 4.
		/// </summary>
		private void InsertDeliveryCtrl(CustomerData customerData, OrderItem[] orderItems, Dictionary<OrderItem, uint> selectedItems, int panelIndex) {
			try {
				DeliveryItemCtrl deliveryCtrl = this.CreateDeliveryItemCtrl(customerData, orderItems, selectedItems);
				WizardCtrlPanel wizardPanel = new WizardCtrlPanel();
				wizardPanel.Padding = new System.Windows.Forms.Padding(8);
				wizardPanel.Controls.Add(deliveryCtrl);
				deliveryCtrl.Location = new System.Drawing.Point(8, 8);
				// The control fills the wizard's client area minus 8 px of padding on each side,
				// hence the 16.
				deliveryCtrl.Size = new System.Drawing.Size(wizardCtrl1.ClientSize.Width - 16, wizardCtrl1.ClientSize.Height - 16);
				wizardCtrl1.Panels.Insert(panelIndex, wizardPanel);
				wizardCtrl1.GoTo(panelIndex);
				progressCtrl1.Maximum += 1;
				WizardCtrlPanelHandlers wizardPanelHandlers = new WizardCtrlPanelHandlers();
				wizardPanelHandlers.LeavePanel = new LeavePanelDelegate(this.LeaveDeliveryPanel);
				wizardPanelHandlers.EnterPanel = null;
				m_wizardPanelHandlers.Add(wizardPanel, wizardPanelHandlers);
				m_deliveryCtrls.Add(wizardPanel, deliveryCtrl);
				SynchronizeQuantity(deliveryCtrl);
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Works only from a delivery panel whose own input validates. The new panel goes right
		/// after it and starts with a copy of its selections, so those items' totals grow by the
		/// copied amounts.
		/// </summary>
		private void AddDeliveryItem() {
			WizardCtrlPanel currentPanel = wizardCtrl1.Panels[wizardCtrl1.Index];
			if (m_deliveryCtrls.ContainsKey(currentPanel)) {
				DeliveryItemCtrl deliveryCtrl = m_deliveryCtrls[currentPanel];
				if (ValidateShipmentCtrl(deliveryCtrl)) {
					int index = wizardCtrl1.Panels.IndexOf(currentPanel);
					InsertDeliveryCtrl(Customer, OrderItems, deliveryCtrl.SelectedItems, index + 1);
				}
			}
		}
		/// <summary>
		/// Unregisters and removes the panel, then moves to the panel before it, or to 0. It
		/// removes the control from m_deliveryCtrls before recounting, so the removed panel's
		/// quantities stop counting: with 2 on the kept panel and 3 on the removed one, the total
		/// drops from 5 to 2.
		/// </summary>
		private void RemoveDeliveryItem(WizardCtrlPanel wizardCtrlPanel) {
			if (m_deliveryCtrls.ContainsKey(wizardCtrlPanel)) {
				DeliveryItemCtrl deliveryCtrl = m_deliveryCtrls[wizardCtrlPanel];
				m_wizardPanelHandlers.Remove(wizardCtrlPanel);
				int index = wizardCtrl1.Panels.IndexOf(wizardCtrlPanel);
				wizardCtrl1.Panels.Remove(wizardCtrlPanel);
				wizardCtrl1.GoTo(index = Math.Max(index - 1, 0));
				progressCtrl1.Maximum -= 1;
				m_deliveryCtrls.Remove(wizardCtrlPanel);
				SynchronizeQuantity(deliveryCtrl);
			}
		}
		/// <summary>
		/// Acts on whichever panel is current; non-delivery panels are ignored by the overload.
		/// </summary>
		private void RemoveDeliveryItem() {
			WizardCtrlPanel currentPanel = wizardCtrl1.Panels[wizardCtrl1.Index];
			RemoveDeliveryItem(currentPanel);
		}

		/// <summary>
		/// Also disposes the report fonts, which the designer container does not own.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				foreach (Font font in m_reportFonts) font.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Shipment is allowed by default. The form is shrunk to fit the primary screen's working
		/// area and its top-left corner is kept inside it. The accept and payment panels get their
		/// leave and enter handlers, and control texts are localized only at run time.
		/// </summary>
		public SubmitDlgEx() {
			InitializeComponent();

			this.AllowShipment = true;

			Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			this.Width = Math.Min(this.Width, workingArea.Width);
			this.Height = Math.Min(this.Height, workingArea.Height);
			this.Top = Math.Max(this.Top, workingArea.Top);
			this.Left = Math.Max(this.Left, workingArea.Left);

			btnPrint.Visible = false;

			WizardCtrlPanelHandlers acceptPanelHandlers = new WizardCtrlPanelHandlers();
			acceptPanelHandlers.LeavePanel = new LeavePanelDelegate(this.LeaveAcceptsPanel);
			acceptPanelHandlers.EnterPanel = new EnterPanelDelegate(this.EnterAcceptsPanel);
			m_wizardPanelHandlers.Add(wcpAccept, acceptPanelHandlers);

			WizardCtrlPanelHandlers paymentPanelHandlers = new WizardCtrlPanelHandlers();
			paymentPanelHandlers.LeavePanel = new LeavePanelDelegate(this.LeavePaymentPanel);
			paymentPanelHandlers.EnterPanel = new EnterPanelDelegate(this.EnterPaymentPanel);
			m_wizardPanelHandlers.Add(wcpPayment, paymentPanelHandlers);

			// UsageMode is Runtime outside the designer, so designer text stays in the designer.
			if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
				this.Text = ApplicationTexts.Global.Text(63119);
				this.btnAddShipment.Text = ApplicationTexts.Global.Text(63062); //"add shipment";
				this.btnRemoveShipment.Text = ApplicationTexts.Global.Text(63063); //"remove shipment";
				this.lblSelectPaymentTypeTag.Text = ApplicationTexts.Global.Text(63064);//"Select payment type";
				this.radOnlinePayment.Text = ApplicationTexts.Global.Text(63065);//"Online Payment";
				this.radOfflinePayment.Text = ApplicationTexts.Global.Text(63066);//"Offine Payment";
				this.lblOrderDetailsTag.Text = ApplicationTexts.Global.Text(63067); //"Order details";
				this.chkAcceptOrder.Text = ApplicationTexts.Global.Text(63068); //"i accept order ...";
				this.btnPrint.Text = ApplicationTexts.Global.Text(61383);
			}
		}

		/// <summary>
		/// Color.Empty from the runtime environment means no themed colour, and the designer colour
		/// is kept.
		/// </summary>
		protected void CustomizeMainArea() {
			Color clr = Color.Empty;
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")) != Color.Empty) {
				pnlButtons.BackColor =
				wizardCtrl1.BackColor = BackColor = clr;
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")) != Color.Empty) {
				pnlButtons.ForeColor =
				wizardCtrl1.ForeColor = ForeColor = clr;
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.ListBackgroundColor")) != Color.Empty) {
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.ListTextColor")) != Color.Empty) {
			}
		}

		/// <summary>
		/// Captured once, on the first call, so later calls such as the right-to-left move compute
		/// from the designer position, not from an already moved one.
		/// </summary>
		protected Point m_logoDesingLocation = Point.Empty;
		/// <summary>
		/// Stretches the themed top image into a bitmap the size of pboxTop. The logo box first
		/// gets the slice of that bitmap under its designer position, so its background matches.
		/// The logo is then centred and squeezed into the box: a 100x40 logo in the 234x55 box
		/// lands at (67,7) unscaled, while a 300x80 one is drawn at 0,0 scaled to 234x55.
		/// </summary>
		protected void CustomizateTopPanel() {
			if (m_logoDesingLocation.IsEmpty) {
				m_logoDesingLocation = new Point(pboxLogo.Location.X, pboxLogo.Location.Y);
			}
			Image image = null;
			Image topimg = null;
			if ((pboxTop.Visible = (image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null)) {
				topimg = new Bitmap(pboxTop.ClientRectangle.Width, pboxTop.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(topimg);
				g.DrawImage(image, new Rectangle(0, 0, topimg.Width, topimg.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
				g.Dispose();
				pboxTop.Image = topimg;
			}
			if ((pboxLogo.Visible = (image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null)) {
				Bitmap b = new Bitmap(pboxLogo.ClientRectangle.Width, pboxLogo.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(b);
				if (topimg != null) {
					g.DrawImage(topimg, new Rectangle(0, 0, b.Width, b.Height), new Rectangle(m_logoDesingLocation.X, m_logoDesingLocation.Y, b.Width, b.Height), GraphicsUnit.Pixel);
				}
				g.DrawImage(image, new Rectangle(Math.Max(0, (b.Width - image.Width) / 2), Math.Max(0, (b.Height - image.Height) / 2), Math.Min(b.Width, image.Width), Math.Min(b.Height, image.Height)), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
				g.Dispose();
				pboxLogo.Image = b;
				if (this.RightToLeft == RightToLeft.Yes) {
					// Mirrors the logo's position: the x offset is measured from the parent's
					// right edge instead of its left.
					pboxLogo.Location = new Point(pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width - m_logoDesingLocation.X, m_logoDesingLocation.Y);
				}
			}
		}

		/// <summary>
		/// The image is assigned directly; the box is hidden when no themed image exists.
		/// </summary>
		protected void CustomizateBottomPanel() {
			pboxBottom.Visible = (pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null;
		}

		/// <summary>
		/// Stretches the themed strip to the button panel's size, then gives Next, Prev and Help
		/// background bitmaps cut from the strip at their own bounds so they blend into it. The
		/// strip sits at 0,0 of the same panel, so button bounds map straight onto it. In
		/// right-to-left mode each cut and the strip itself are flipped horizontally.
		/// </summary>
		protected void CustomizateWizardButtonsPanel() {
			Image image = null;
			Image bottomimg = null;
			if ((pboxButtonsBackground.Visible = (image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.ButtonsPanel")) != null)) {
				bottomimg = new Bitmap(pboxButtonsBackground.ClientRectangle.Width, pboxButtonsBackground.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(bottomimg);
				g.DrawImage(image, new Rectangle(0, 0, bottomimg.Width, bottomimg.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
				g.Dispose();
				Control[] ctrls = new Control[] { btnNext, btnPrev, btnHelp };
				for (int i = 0; i < ctrls.Length; i++) {
					ctrls[i].BackgroundImage = new Bitmap(ctrls[i].Bounds.Width, ctrls[i].Bounds.Height);
					g = Graphics.FromImage(ctrls[i].BackgroundImage);
					g.DrawImage(bottomimg, new Rectangle(0, 0, ctrls[i].BackgroundImage.Width, ctrls[i].BackgroundImage.Height), ctrls[i].Bounds, GraphicsUnit.Pixel);
					g.Dispose();
					if (this.RightToLeft == RightToLeft.Yes)
						ctrls[i].BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				pboxButtonsBackground.Image = bottomimg;
				if (this.RightToLeft == RightToLeft.Yes)
					pboxButtonsBackground.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
		}

		/// <summary>
		/// Shows or hides the payment type table and resizes the accept area to what is left of
		/// tlpAcceptPanelMain's client size. With the choices shown, the payment table's width,
		/// height and margins are subtracted as well. The text box then gets the accept area's
		/// client size minus the heights of the label and the check box. Layout is suspended while
		/// the sizes are set.
		/// </summary>
		private void ShowPaymentTypeCtrls(bool paymentTypeCtrlsVisible) {
			m_PaymentRadioIsActive = paymentTypeCtrlsVisible;
			tlpPaymentType.Visible = paymentTypeCtrlsVisible;
			tlpAcceptPanelMain.Dock = DockStyle.Fill;
			Size mainClientSize = tlpAcceptPanelMain.ClientSize;
			tlpAcceptPanelMain.SuspendLayout();
			tlpAccept.SuspendLayout();
			if (paymentTypeCtrlsVisible) {
				int acceptWidth = mainClientSize.Width - tlpAccept.Margin.Horizontal - tlpPaymentType.Width - tlpPaymentType.Margin.Horizontal;
				int acceptHeight = mainClientSize.Height - tlpAccept.Margin.Vertical - tlpPaymentType.Height - tlpPaymentType.Margin.Vertical;
				tlpAccept.Size = new Size(acceptWidth, acceptHeight);
			} else {
				tlpAccept.Size = new Size(mainClientSize.Width - tlpAccept.Margin.Horizontal, mainClientSize.Height - tlpAccept.Margin.Vertical);
			}
			richTextBox1.Size = new Size(tlpAccept.ClientSize.Width, tlpAccept.ClientSize.Height - lblOrderDetailsTag.Height - chkAcceptOrder.Height);
			tlpAccept.ResumeLayout(true);
			tlpAcceptPanelMain.ResumeLayout(true);
		}

		/// <summary>
		/// Applies themed images, colours and button images, sets up payment according to
		/// PaymentEngine and AllowOfflinePayment, then inserts the first delivery panel at index 0
		/// and sets the progress range to the panel count. Data properties must be set before this
		/// runs.
		/// </summary>
		private void OnLoadInit() {
			pboxOfflinePayment.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.SubmitOrder.PhonePaymentIcon");
			pboxOfflinePayment.Visible = (pboxOfflinePayment.Image != null);
			pboxOnlinePayment.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.SubmitOrder.CreditCardPaymentIcon");
			pboxOnlinePayment.Visible = (pboxOnlinePayment.Image != null);

			Color clr = Color.Empty;
			Image img = null;
			CustomizeMainArea();
			CustomizateTopPanel();
			CustomizateBottomPanel();
			CustomizateWizardButtonsPanel();
			if ((img = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.PageCurrent")) != null) {
				progressCtrl1.Marker = img;
			}
			if ((img = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.PageSeperators")) != null) {
				progressCtrl1.Delimter = img;
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.HeaderFooter.PageTextColor")) != Color.Empty) {
				progressCtrl1.ForeColor = clr;
			}
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnNext, "Wizards.HeaderFooter.Next");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPrev, "Wizards.HeaderFooter.Prev");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnHelp, "Wizards.HeaderFooter.Help");
			// In right-to-left mode only the Next and Prev arrow images are flipped, so they point
			// the mirrored way; Help is left as is.
			if (this.RightToLeft == RightToLeft.Yes) {
				TelbeLia.Controls.ImagePushButtonCtrl[] buttons = new TelbeLia.Controls.ImagePushButtonCtrl[] { btnNext, btnPrev };
				for (int i = 0; i < buttons.Length; i++) {
					if (buttons[i].ImageNormal != null)
						buttons[i].ImageNormal.RotateFlip(RotateFlipType.RotateNoneFlipX);
					if (buttons[i].ImageActive != null)
						buttons[i].ImageActive.RotateFlip(RotateFlipType.RotateNoneFlipX);
					if (buttons[i].ImagePushed != null)
						buttons[i].ImagePushed.RotateFlip(RotateFlipType.RotateNoneFlipX);
					if (buttons[i].ImageInactive != null)
						buttons[i].ImageInactive.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
			}

			bool fontMakeBold = true;
			Control[] ctrls = new Control[] { lblOrderDetailsTag, lblSelectPaymentTypeTag };
			if (fontMakeBold) {
				if (ctrls != null) {
					foreach (Control ctrl in ctrls) {
						ctrl.Font = new Font(this.Font, FontStyle.Bold);
					}
				}
			}

			//setting the payment type

			//handle Offline Payment
			if (this.PaymentEngine == null) {
				m_offlinePayment = true;
			} else {
				m_offlinePayment = false;
			}

			// Without an engine there is no payment panel and no choice. With one, the panel is
			// present and the online/offline radios appear only when offline payment is allowed.
			if (this.PaymentEngine == null) {
				ShowPaymentTypeCtrls(false);
				if (wizardCtrl1.Panels.Contains(wcpPayment)) {
					wizardCtrl1.Panels.Remove(wcpPayment);
				}
			} else {
				if (this.AllowOfflinePayment) {
					ShowPaymentTypeCtrls(true);
				} else {
					ShowPaymentTypeCtrls(false);
				}
				if (!wizardCtrl1.Panels.Contains(wcpPayment)) {
					wizardCtrl1.Panels.Add(wcpPayment);
				}
			}
			Dictionary<OrderItem, uint> selectedItems;
			selectedItems = new Dictionary<OrderItem, uint>();
			if (SelectedItems != null) {
				foreach (OrderItem orderItem in SelectedItems) {
					uint def = 0;
					AlbumTypeData data = orderItem.AlbumTypeData;
					uint min = (uint)data.OrderQuantityMin;
					// The first panel starts each selected item at the larger of its quantity and
					// the album type minimum: quantity 0 with minimum 1 gives 1. When delivery
					// panels already exist, as on a second call after InitWithoutShowing, the new
					// panel starts at the minimum only.
					if (m_deliveryCtrls.Count == 0) {
						def = Math.Max(orderItem.Quantity, min);
					} else {
						def = (uint)data.OrderQuantityMin;
					}
					selectedItems.Add(orderItem, def);
				}
			}
			// Index 0 puts the shipment step before the accept and payment panels.
			InsertDeliveryCtrl(Customer, OrderItems, selectedItems, 0);
			progressCtrl1.Minimum = 1;
			progressCtrl1.Maximum = wizardCtrl1.Panels.Count;
			progressCtrl1.Increment = 1;

			progressCtrl1.Refresh();
		}

		/// <summary>
		/// base.OnLoad raises the Load event first, so Load subscribers can still set the
		/// properties OnLoadInit reads.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			OnLoadInit();
		}

		/// <summary>
		/// Adds the drop shadow outside design mode. When the application texts are right-to-left,
		/// it mirrors the window layout without passing the mirroring to child windows, and sets
		/// RightToLeft so the logo and button code also mirror.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				if (!this.DesignMode) {
					createParams.ClassStyle = createParams.ClassStyle | CS_DROPSHADOW;
					if (TelbeLia.Utilities.ApplicationTexts.Global != null) {
						if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft) {
							createParams.ExStyle = createParams.ExStyle | WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
							this.RightToLeft = RightToLeft.Yes;
						}
					}
				}
				return createParams;
			}
		}

		/// <summary>
		/// Any close that is not OK and not already flagged by m_cancelOrder asks a yes/no question
		/// with No as default; answering No cancels the close and keeps the dialog open.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			if (this.DialogResult != DialogResult.OK) {
				if (!m_cancelOrder) {
					bool isCancel = false;
					isCancel = CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55030), ApplicationTexts.Global.Text(10), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No;
					e.Cancel = isCancel;
				}
			}
			base.OnClosing(e);
		}

		

		/// <summary>
		/// Header, footer and button strip are redrawn only when m_allowSizeChanging is true.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			if (m_allowSizeChanging) {
				CustomizateTopPanel();
				CustomizateBottomPanel();
				CustomizateWizardButtonsPanel();
				progressCtrl1.Refresh();
			}
		}

		/// <summary>
		/// True means phone payment: set in OnLoadInit from the engine's presence and by the radio
		/// buttons; Finish passes it to FillShoppingBasket.
		/// </summary>
		private bool m_offlinePayment = false;

		/// <summary>
		/// Builds a shipment item with a fresh CustomerData, filled from customerData when it is
		/// not null, plus the given group, shipment and item quantities. On an exception it shows a
		/// message and returns whatever was built so far, which is null if construction itself
		/// failed.
		/// </summary>
		private ShipmentItem CreateShipmentItem(CustomerData customerData, ShipmentGroup shipmentGroup, TelbeLia.Shipment.Shipment shipment, Dictionary<OrderItem, uint> orderItems) {
			ShipmentItem shipmentItem = null;
			try {
				shipmentItem = new ShipmentItem();

				//customer data
				shipmentItem.CustomerData = new CustomerData();
				if (customerData != null) {
					shipmentItem.CustomerData.Copy(customerData);
				}

				//shipment group
				shipmentItem.ShipmentGroup = shipmentGroup;

				//shipment
				shipmentItem.Shipment = shipment;

				//order items
				if (orderItems != null) {
					using (Dictionary<OrderItem, uint>.Enumerator enumerator = orderItems.GetEnumerator()) {
						while (enumerator.MoveNext()) {
							KeyValuePair<OrderItem, uint> keyValuePair = enumerator.Current;
							OrderItem orderItem = keyValuePair.Key;
							uint quantity = keyValuePair.Value;
							shipmentItem.Items.Add(orderItem, quantity);
						}
					}
				}
			} catch (Exception exception) {
				CultureSupport.ShowMessageBox(exception.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			return shipmentItem;
		}

		private void btnAddShipment_Click(object sender, EventArgs e) {
			AddDeliveryItem();
		}

		/// <summary>
		/// With a single delivery panel, removing it cancels the whole dialog; for a modal dialog
		/// this closes the form, and OnClosing then asks for confirmation because m_cancelOrder is
		/// not set. Otherwise it acts only on a delivery panel, asking first on Windows and
		/// removing without asking on Mac.
		/// </summary>
		private void btnRemoveShipment_Click(object sender, EventArgs e) {
			if (m_deliveryCtrls.Count == 1) {
				this.DialogResult = DialogResult.Cancel;
			} else {
				WizardCtrlPanel currentPanel = wizardCtrl1.Panels[wizardCtrl1.Index];
				if (m_deliveryCtrls.ContainsKey(currentPanel)) {
					string removeDetail = ApplicationTexts.Global.Text(63069);
					string removeTitle = ApplicationTexts.Global.Text(63070);
					DialogResult dlgCult;
					dlgCult = DialogResult.Yes;
					if (!OsUtils.IsMac) dlgCult = CultureSupport.ShowMessageBox(removeDetail, removeTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dlgCult == DialogResult.Yes) {
						RemoveDeliveryItem(currentPanel);
					}
				}
			}
		}

		/* PRINT */

		private void printDocument1_BeginPrint(object sender, PrintEventArgs e) {
			// checkPrint is the character index where the next page starts; reset to 0 at the
			// start of each print job.
			checkPrint = 0;
		}

		private void printDocument1_PrintPage(object sender, PrintPageEventArgs e) {
			// The returned index becomes the next page's start; pages continue while it is below
			// the text length.
			checkPrint = richTextBox1.Print(checkPrint, richTextBox1.TextLength, e);
			if (checkPrint < richTextBox1.TextLength) e.HasMorePages = true;
			else e.HasMorePages = false;
		}
		private int checkPrint;
		private void btnPrint_Click(object sender, EventArgs e) {
			// printDialog1.Document is printDocument1, so Print raises the BeginPrint and
			// PrintPage handlers above.
			if (printDialog1.ShowDialog() == DialogResult.OK) {
				printDialog1.Document.Print();
			}
		}

		/// <summary>
		/// The basket id is "SBS_" plus a generated order number, regenerated while a folder with
		/// that id already exists under BasketsFolder, so Finish always creates a new folder.
		/// Prices and taxes come from ShoppingEngine.
		/// </summary>
		private ShoppingBasket CreateShoppingBasket(IEnumerable<OrderItem> items, IEnumerable<DeliveryItem> deliveryItems, Coupon coupon, string couponCode, AlbumMakerEndCustomerData customer, PhotoLabData supplier) {
			string number = string.Empty;
			do {
				number = "SBS_" + OrderIdManager.GenerateUniqeOrderNumber();
			} while (Directory.Exists(GetShoppingBasketFolderPath(number)));
			return ShoppingEngine.CreateShoppingBasket(items, deliveryItems, coupon, couponCode, customer, supplier, number, ShoppingEngine.PricesFile, ShoppingEngine.TaxCalculator);
		}

		/// <summary>
		/// BasketsFolder maps to the static ShoppingBasket.BasketsFolder.
		/// </summary>
		private string GetShoppingBasketFolderPath(string id) {
			return Path.Combine(this.BasketsFolder, id);
		}

		/// <summary>
		/// For each album it marks the order Submitted, sets phone payment when offline, writes the
		/// album order into the albums folder and writes its report. It then copies the payment
		/// report files and folders into the basket folder and lets the basket fill the folder. On
		/// Mac the pictures are recopied under numbered names. Any exception is traced and makes
		/// the result false.
		/// </summary>
		private bool FillShoppingBasket(string basketFolder, ShoppingBasket shoppingBasket, string[] paymentReportFiles, bool offlinePayment) {
			bool res = false;
			try {
				foreach (AlbumOrderData abd in shoppingBasket.Albums) {
					AlbumOrderData albumOrderData = abd;
					albumOrderData.OrderData.Status = OrderStatusTypes.Submitted;
					Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Running Fill for " + albumOrderData.OrderData.Number);
					if (offlinePayment)
						albumOrderData.PaymentType = PaymentTypes.Phone;
					FileAlbumOrder x = new FileAlbumOrder();
					x.AlbumOrder = albumOrderData;
					Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Saving album");
					x.WriteAlbumOrder(ShoppingEngine.AlbumsFolder);

					ReportWriter reportWriter = new ReportWriter();
					reportWriter.Connection = null;
					reportWriter.ResourcesFolder = ShoppingEngine.ApplicationRootFolder;
					reportWriter.Currency = ShoppingEngine.CurrencySymbol;
					reportWriter.PriceFile = ShoppingEngine.PricesFile;
					reportWriter.CustomerData = this.Customer;
					reportWriter.PhotoLabData = Supplier;
					reportWriter.AlbumOrderData = albumOrderData;
					Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Creating Album Type Key");

					AlbumTypeData albumTypeData = null;
					object key = OrderItem.CreateAlbumTypeKey(albumOrderData);
					// The album type is found by key; if several match, the last wins, and with no
					// match the report gets null album type data.
					foreach (AlbumType albumType in this.AlbumTypes) {
						if (key.Equals(albumType.Key)) {
							albumTypeData = albumType.TemplateFileAlbumType.AlbumTypeData;
						}
					}

					reportWriter.AlbumTypeData = albumTypeData;
					reportWriter.AlbumOrdersBaseFolder = ShoppingEngine.AlbumsFolder;
					reportWriter.AlbumTypesBaseFolder = ShoppingEngine.AlbumTypesFolder;
					reportWriter.DisplayPrices = true;
					reportWriter.DisplayCustomer = true;
					reportWriter.DisplayTaxes = false;
					// The finishing section is shown only when the album has at least one
					// finishing.
					reportWriter.DisplayFinishing = albumOrderData.Finishings != null ? albumOrderData.Finishings.Count > 0 : false;
					reportWriter.DisplayColorCorrection = false;
					reportWriter.DisplayShipmentPrice = false;
					Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Creating report");
					reportWriter.CreatReport();
				}
				Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Finished write report");

				if (paymentReportFiles != null) {
					if (paymentReportFiles.Length > 0) {
						foreach (string paymentReportFile in paymentReportFiles) {
							// The copy keeps the source's own file or folder name; paths that are
							// neither an existing folder nor an existing file are skipped.
							string target = Path.Combine(basketFolder, Path.GetFileName(paymentReportFile));
							if (Directory.Exists(paymentReportFile)) {
								Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Copying directory '" + paymentReportFile + "' to '" + target + "'");
								FileUtils.CopyDirectory(paymentReportFile, target);
							} else if (File.Exists(paymentReportFile)) {
								Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Copying file '" + paymentReportFile + "' to '" + target + "'");
								FileUtils.CopyFile(paymentReportFile, target);
							}
						}
					}
				}

				Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Running FillShopingBasket(" + basketFolder + ")*");
				res = shoppingBasket.FillShoppingBasket(basketFolder);
				// Mac only: replaces the basket's Pictures folder for each album with copies of
				// the album's pictures under sequential names, writes a name map and removes CRC
				// files.
				if (OsUtils.IsMac) {
					foreach (AlbumOrderData abd in shoppingBasket.Albums) {
						AlbumOrderData albumOrderData = abd; 
						string albumOrderFolder = Path.Combine(ShoppingEngine.AlbumsFolder, albumOrderData.OrderData.Number); 
						albumOrderFolder = Path.Combine(albumOrderFolder, "Pictures"); 
						string basketAlbumOrderFolder = Path.Combine(basketFolder, albumOrderData.OrderData.Number); 
						string destination = Path.Combine(basketAlbumOrderFolder, "Pictures"); 
						if (Directory.Exists(destination)) Directory.Delete(destination, true); 
						Directory.CreateDirectory(destination); 
						string[] sourceFiles = Directory.GetFiles(albumOrderFolder); 
						if (sourceFiles != null) {
							string str = string.Empty; 
							for (int imgIndex = 0; imgIndex < sourceFiles.Length; imgIndex++) {
								string sourceName = Path.GetFileName(sourceFiles[imgIndex]);
								// Names are 1-based and zero-padded to four digits: index 0 gives
								// Pic_0001.jpg and index 11 gives Pic_0012.jpg; numbering follows
								// the order returned by Directory.GetFiles.
								string fileName = "Pic_" + (imgIndex + 1).ToString().PadLeft(4, '0') + ".jpg";
								string copy = Path.Combine(destination, fileName);
								File.Copy(sourceFiles[imgIndex], copy, true);
								if (imgIndex > 0) {
									str += "\r\n";
								}
								str = str + fileName + " = \"" + sourceName + "\"";
							}
							// Each line maps a new name to the original, such as Pic_0001.jpg =
							// "a.jpg", joined with CRLF and written as UTF-16.
							File.WriteAllText(Path.Combine(destination, "SaveNames.txt"), str, Encoding.Unicode);
							// Failing to delete CRC files is only traced, so the basket still
							// counts as filled.
							try { 
								string[] fls1 = Directory.GetFiles(basketAlbumOrderFolder, "CRC*.*", SearchOption.TopDirectoryOnly); 
								foreach (string fl in fls1) { 
									File.Delete(fl);
								}
							} catch (Exception exc) {
								Tracer.Trace("FillShoppingBasket: error removing CRC" + "\r\n" + exc.ToString());
							}
						}
					}
				}
			} catch (Exception exception) {
				Tracer.Trace("Shopping basket (Finish, FillShoppingBasket): Error:\r\n" + exception.ToString());
				res = false;
			}
			return res;
		}

		/// <summary>
		/// CheckedChanged fires on both radios when the choice switches, so each handler acts only
		/// when its own button became checked. Online appends the payment panel at the end if it is
		/// missing and resizes the progress range to match.
		/// </summary>
		private void radOnlinePayment_CheckedChanged(object sender, EventArgs e) {
			if (radOnlinePayment.Checked) {
				m_offlinePayment = false;
				if (!wizardCtrl1.Panels.Contains(wcpPayment)) {
					wizardCtrl1.Panels.Add(wcpPayment);
				}
				progressCtrl1.Maximum = wizardCtrl1.Panels.Count;
				progressCtrl1.Refresh();
			}
		}

		private void radOfflinePayment_CheckedChanged(object sender, EventArgs e) {
			// Offline removes the payment panel, so the accept panel becomes the last step, and
			// shrinks the progress range to the remaining panel count.
			if (radOfflinePayment.Checked) {
				m_offlinePayment = true;
				if (wizardCtrl1.Panels.Contains(wcpPayment)) {
					wizardCtrl1.Panels.Remove(wcpPayment);
				}
				progressCtrl1.Maximum = wizardCtrl1.Panels.Count;
				progressCtrl1.Refresh();
			}
		}
	}
}
