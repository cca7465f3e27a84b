using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TelbeLia.Utilities;
using TelbeLia.OrderingAddedFeatures;
namespace TelbeLia.Coupons
{
  public partial class CouponWizardDlg : Form
  {
    private const int CS_DROPSHADOW = 0x20000;
    private const int WS_EX_LAYOUTRTL = 0x400000;
    private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
    private TableLayoutPanel tlpButtons;
    private Button btnNext;
    private Button btnCancel;
    protected Label lblCaption;
    protected Panel pnlCaption;
    private Button btnPrev;
    private Label lblCouponName;
    private TextBox txtCouponName;
    private Label lblCouponType;
    private Label lblCouponProperties;
    private Panel panel1;
    private Panel panel3;
    private Panel panel4;
    private TableLayoutPanel tlpMain;
    private Panel panel5;
    private Label lblCouponCodes;
    private Panel pnlWizard;
    private Panel panel2;
    private Label lblCouponProducts;
    private Panel panel6;
    private Label lblCouponDescription;
    private TableLayoutPanel tlpCouponTypes;
    private Panel pnlCouponProperties;
    private CouponCodeCtrl couponCodeCtrl1;
    private TelbeLia.Utilities.AlbumTypesCtrl albumTypesCtrl1;
    private TableLayoutPanel tlpCouponName;
    private TableLayoutPanel tlpCouponDescription;
    private TextBox txtCouponDescription;
    private TableLayoutPanel tlpChoiseCouponType;
    private TableLayoutPanel tlpCouponProperties;
    private TableLayoutPanel tlpCouponCode;
    private TableLayoutPanel tlpAlbumTypes;

    /// <summary>
    /// Куда попадают коды купонов
    /// </summary>
    private List<string> ds;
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
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(CouponWizardDlg));
      this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnNext = new System.Windows.Forms.Button();
      this.btnPrev = new System.Windows.Forms.Button();
      this.lblCaption = new System.Windows.Forms.Label();
      this.pnlCaption = new System.Windows.Forms.Panel();
      this.txtCouponName = new System.Windows.Forms.TextBox();
      this.lblCouponName = new System.Windows.Forms.Label();
      this.lblCouponType = new System.Windows.Forms.Label();
      this.lblCouponProperties = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tlpCouponName = new System.Windows.Forms.TableLayoutPanel();
      this.panel3 = new System.Windows.Forms.Panel();
      this.tlpChoiseCouponType = new System.Windows.Forms.TableLayoutPanel();
      this.tlpCouponTypes = new System.Windows.Forms.TableLayoutPanel();
      this.panel4 = new System.Windows.Forms.Panel();
      this.tlpCouponProperties = new System.Windows.Forms.TableLayoutPanel();
      this.pnlCouponProperties = new System.Windows.Forms.Panel();
      this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
      this.pnlWizard = new System.Windows.Forms.Panel();
      this.panel5 = new System.Windows.Forms.Panel();
      this.tlpCouponCode = new System.Windows.Forms.TableLayoutPanel();
      this.lblCouponCodes = new System.Windows.Forms.Label();
      this.panel6 = new System.Windows.Forms.Panel();
      this.tlpAlbumTypes = new System.Windows.Forms.TableLayoutPanel();
      this.lblCouponProducts = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.tlpCouponDescription = new System.Windows.Forms.TableLayoutPanel();
      this.lblCouponDescription = new System.Windows.Forms.Label();
      this.txtCouponDescription = new System.Windows.Forms.TextBox();
      this.couponCodeCtrl1 = new TelbeLia.Coupons.CouponCodeCtrl();
      this.albumTypesCtrl1 = new TelbeLia.Utilities.AlbumTypesCtrl();
      this.tlpButtons.SuspendLayout();
      this.pnlCaption.SuspendLayout();
      this.panel1.SuspendLayout();
      this.tlpCouponName.SuspendLayout();
      this.panel3.SuspendLayout();
      this.tlpChoiseCouponType.SuspendLayout();
      this.panel4.SuspendLayout();
      this.tlpCouponProperties.SuspendLayout();
      this.tlpMain.SuspendLayout();
      this.pnlWizard.SuspendLayout();
      this.panel5.SuspendLayout();
      this.tlpCouponCode.SuspendLayout();
      this.panel6.SuspendLayout();
      this.tlpAlbumTypes.SuspendLayout();
      this.panel2.SuspendLayout();
      this.tlpCouponDescription.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlpButtons
      // 
      this.tlpButtons.AutoSize = true;
      this.tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpButtons.ColumnCount = 3;
      this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpButtons.Controls.Add(this.btnCancel, 2, 0);
      this.tlpButtons.Controls.Add(this.btnNext, 1, 0);
      this.tlpButtons.Controls.Add(this.btnPrev, 0, 0);
      this.tlpButtons.Dock = System.Windows.Forms.DockStyle.Right;
      this.tlpButtons.Location = new System.Drawing.Point(841, 606);
      this.tlpButtons.Name = "tlpButtons";
      this.tlpButtons.RowCount = 1;
      this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpButtons.Size = new System.Drawing.Size(279, 33);
      this.tlpButtons.TabIndex = 12;
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(189, 3);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(87, 27);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnNext
      // 
      this.btnNext.Location = new System.Drawing.Point(96, 3);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(87, 27);
      this.btnNext.TabIndex = 1;
      this.btnNext.Text = "Next >";
      this.btnNext.UseVisualStyleBackColor = true;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnPrev
      // 
      this.btnPrev.Location = new System.Drawing.Point(3, 3);
      this.btnPrev.Name = "btnPrev";
      this.btnPrev.Size = new System.Drawing.Size(87, 27);
      this.btnPrev.TabIndex = 13;
      this.btnPrev.Text = "< Prev";
      this.btnPrev.UseVisualStyleBackColor = true;
      this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
      // 
      // lblCaption
      // 
      this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblCaption.Location = new System.Drawing.Point(13, 12);
      this.lblCaption.Name = "lblCaption";
      this.lblCaption.Size = new System.Drawing.Size(904, 60);
      this.lblCaption.TabIndex = 0;
      this.lblCaption.Text = "Add coupon";
      this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnlCaption
      // 
      this.pnlCaption.BackColor = System.Drawing.Color.White;
      this.pnlCaption.Controls.Add(this.lblCaption);
      this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlCaption.Location = new System.Drawing.Point(0, 0);
      this.pnlCaption.Name = "pnlCaption";
      this.pnlCaption.Size = new System.Drawing.Size(926, 84);
      this.pnlCaption.TabIndex = 10;
      this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
      // 
      // txtCouponName
      // 
      this.txtCouponName.Location = new System.Drawing.Point(3, 28);
      this.txtCouponName.Name = "txtCouponName";
      this.txtCouponName.Size = new System.Drawing.Size(333, 21);
      this.txtCouponName.TabIndex = 8;
      // 
      // lblCouponName
      // 
      this.lblCouponName.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponName.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponName.Location = new System.Drawing.Point(3, 3);
      this.lblCouponName.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponName.Name = "lblCouponName";
      this.lblCouponName.Size = new System.Drawing.Size(333, 19);
      this.lblCouponName.TabIndex = 7;
      this.lblCouponName.Text = "Enter coupon name";
      // 
      // lblCouponType
      // 
      this.lblCouponType.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponType.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponType.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponType.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponType.Location = new System.Drawing.Point(3, 3);
      this.lblCouponType.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponType.Name = "lblCouponType";
      this.lblCouponType.Size = new System.Drawing.Size(205, 19);
      this.lblCouponType.TabIndex = 6;
      this.lblCouponType.Text = "Choice coupon type";
      // 
      // lblCouponProperties
      // 
      this.lblCouponProperties.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponProperties.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponProperties.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponProperties.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponProperties.Location = new System.Drawing.Point(3, 3);
      this.lblCouponProperties.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponProperties.Name = "lblCouponProperties";
      this.lblCouponProperties.Size = new System.Drawing.Size(397, 19);
      this.lblCouponProperties.TabIndex = 6;
      this.lblCouponProperties.Text = "Enter coupon properies";
      // 
      // panel1
      // 
      this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panel1.Controls.Add(this.tlpCouponName);
      this.panel1.Location = new System.Drawing.Point(8, 8);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(152, 72);
      this.panel1.TabIndex = 18;
      // 
      // tlpCouponName
      // 
      this.tlpCouponName.AutoSize = true;
      this.tlpCouponName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpCouponName.ColumnCount = 1;
      this.tlpCouponName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpCouponName.Controls.Add(this.lblCouponName, 0, 0);
      this.tlpCouponName.Controls.Add(this.txtCouponName, 0, 1);
      this.tlpCouponName.Location = new System.Drawing.Point(0, 0);
      this.tlpCouponName.Name = "tlpCouponName";
      this.tlpCouponName.RowCount = 2;
      this.tlpCouponName.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponName.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponName.Size = new System.Drawing.Size(339, 52);
      this.tlpCouponName.TabIndex = 9;
      // 
      // panel3
      // 
      this.panel3.BackColor = System.Drawing.SystemColors.Control;
      this.panel3.Controls.Add(this.tlpChoiseCouponType);
      this.panel3.Location = new System.Drawing.Point(0, 104);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(320, 72);
      this.panel3.TabIndex = 19;
      // 
      // tlpChoiseCouponType
      // 
      this.tlpChoiseCouponType.AutoSize = true;
      this.tlpChoiseCouponType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpChoiseCouponType.ColumnCount = 1;
      this.tlpChoiseCouponType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpChoiseCouponType.Controls.Add(this.lblCouponType, 0, 0);
      this.tlpChoiseCouponType.Controls.Add(this.tlpCouponTypes, 0, 1);
      this.tlpChoiseCouponType.Location = new System.Drawing.Point(0, 0);
      this.tlpChoiseCouponType.Name = "tlpChoiseCouponType";
      this.tlpChoiseCouponType.RowCount = 2;
      this.tlpChoiseCouponType.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpChoiseCouponType.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpChoiseCouponType.Size = new System.Drawing.Size(211, 67);
      this.tlpChoiseCouponType.TabIndex = 8;
      // 
      // tlpCouponTypes
      // 
      this.tlpCouponTypes.ColumnCount = 1;
      this.tlpCouponTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpCouponTypes.Location = new System.Drawing.Point(3, 28);
      this.tlpCouponTypes.Name = "tlpCouponTypes";
      this.tlpCouponTypes.RowCount = 1;
      this.tlpCouponTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpCouponTypes.Size = new System.Drawing.Size(205, 36);
      this.tlpCouponTypes.TabIndex = 7;
      // 
      // panel4
      // 
      this.panel4.AutoSize = true;
      this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panel4.Controls.Add(this.tlpCouponProperties);
      this.panel4.Location = new System.Drawing.Point(528, 280);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(406, 70);
      this.panel4.TabIndex = 20;
      // 
      // tlpCouponProperties
      // 
      this.tlpCouponProperties.AutoSize = true;
      this.tlpCouponProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpCouponProperties.ColumnCount = 1;
      this.tlpCouponProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpCouponProperties.Controls.Add(this.lblCouponProperties, 0, 0);
      this.tlpCouponProperties.Controls.Add(this.pnlCouponProperties, 0, 1);
      this.tlpCouponProperties.Location = new System.Drawing.Point(0, 0);
      this.tlpCouponProperties.Name = "tlpCouponProperties";
      this.tlpCouponProperties.RowCount = 2;
      this.tlpCouponProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponProperties.Size = new System.Drawing.Size(403, 67);
      this.tlpCouponProperties.TabIndex = 8;
      // 
      // pnlCouponProperties
      // 
      this.pnlCouponProperties.Location = new System.Drawing.Point(3, 28);
      this.pnlCouponProperties.Name = "pnlCouponProperties";
      this.pnlCouponProperties.Size = new System.Drawing.Size(280, 36);
      this.pnlCouponProperties.TabIndex = 7;
      // 
      // tlpMain
      // 
      this.tlpMain.AutoSize = true;
      this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpMain.ColumnCount = 1;
      this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpMain.Controls.Add(this.pnlWizard, 0, 0);
      this.tlpMain.Controls.Add(this.tlpButtons, 0, 1);
      this.tlpMain.Location = new System.Drawing.Point(0, 84);
      this.tlpMain.Name = "tlpMain";
      this.tlpMain.RowCount = 2;
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMain.Size = new System.Drawing.Size(1123, 642);
      this.tlpMain.TabIndex = 23;
      // 
      // pnlWizard
      // 
      this.pnlWizard.Controls.Add(this.panel5);
      this.pnlWizard.Controls.Add(this.panel4);
      this.pnlWizard.Controls.Add(this.panel6);
      this.pnlWizard.Controls.Add(this.panel3);
      this.pnlWizard.Controls.Add(this.panel2);
      this.pnlWizard.Controls.Add(this.panel1);
      this.pnlWizard.Location = new System.Drawing.Point(3, 3);
      this.pnlWizard.Name = "pnlWizard";
      this.pnlWizard.Size = new System.Drawing.Size(1117, 597);
      this.pnlWizard.TabIndex = 24;
      // 
      // panel5
      // 
      this.panel5.AutoSize = true;
      this.panel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panel5.BackColor = System.Drawing.SystemColors.Control;
      this.panel5.Controls.Add(this.tlpCouponCode);
      this.panel5.Location = new System.Drawing.Point(8, 208);
      this.panel5.Name = "panel5";
      this.panel5.Size = new System.Drawing.Size(510, 257);
      this.panel5.TabIndex = 21;
      // 
      // tlpCouponCode
      // 
      this.tlpCouponCode.AutoSize = true;
      this.tlpCouponCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpCouponCode.ColumnCount = 1;
      this.tlpCouponCode.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpCouponCode.Controls.Add(this.couponCodeCtrl1, 0, 1);
      this.tlpCouponCode.Controls.Add(this.lblCouponCodes, 0, 0);
      this.tlpCouponCode.Location = new System.Drawing.Point(0, 0);
      this.tlpCouponCode.Name = "tlpCouponCode";
      this.tlpCouponCode.RowCount = 2;
      this.tlpCouponCode.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponCode.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponCode.Size = new System.Drawing.Size(507, 254);
      this.tlpCouponCode.TabIndex = 24;
      // 
      // lblCouponCodes
      // 
      this.lblCouponCodes.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponCodes.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponCodes.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponCodes.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponCodes.Location = new System.Drawing.Point(3, 3);
      this.lblCouponCodes.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponCodes.Name = "lblCouponCodes";
      this.lblCouponCodes.Size = new System.Drawing.Size(501, 19);
      this.lblCouponCodes.TabIndex = 16;
      this.lblCouponCodes.Text = "Enter coupon codes";
      // 
      // panel6
      // 
      this.panel6.AutoSize = true;
      this.panel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panel6.Controls.Add(this.tlpAlbumTypes);
      this.panel6.Location = new System.Drawing.Point(440, 16);
      this.panel6.Name = "panel6";
      this.panel6.Size = new System.Drawing.Size(506, 224);
      this.panel6.TabIndex = 23;
      // 
      // tlpAlbumTypes
      // 
      this.tlpAlbumTypes.AutoSize = true;
      this.tlpAlbumTypes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpAlbumTypes.ColumnCount = 1;
      this.tlpAlbumTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpAlbumTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tlpAlbumTypes.Controls.Add(this.lblCouponProducts, 0, 0);
      this.tlpAlbumTypes.Controls.Add(this.albumTypesCtrl1, 0, 1);
      this.tlpAlbumTypes.Location = new System.Drawing.Point(0, 0);
      this.tlpAlbumTypes.Name = "tlpAlbumTypes";
      this.tlpAlbumTypes.RowCount = 2;
      this.tlpAlbumTypes.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpAlbumTypes.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpAlbumTypes.Size = new System.Drawing.Size(503, 221);
      this.tlpAlbumTypes.TabIndex = 24;
      // 
      // lblCouponProducts
      // 
      this.lblCouponProducts.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponProducts.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponProducts.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponProducts.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponProducts.Location = new System.Drawing.Point(3, 3);
      this.lblCouponProducts.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponProducts.Name = "lblCouponProducts";
      this.lblCouponProducts.Size = new System.Drawing.Size(497, 19);
      this.lblCouponProducts.TabIndex = 16;
      this.lblCouponProducts.Text = "Select products";
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.tlpCouponDescription);
      this.panel2.Location = new System.Drawing.Point(168, 8);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(208, 80);
      this.panel2.TabIndex = 22;
      // 
      // tlpCouponDescription
      // 
      this.tlpCouponDescription.AutoSize = true;
      this.tlpCouponDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpCouponDescription.ColumnCount = 1;
      this.tlpCouponDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpCouponDescription.Controls.Add(this.lblCouponDescription, 0, 0);
      this.tlpCouponDescription.Controls.Add(this.txtCouponDescription, 0, 1);
      this.tlpCouponDescription.Location = new System.Drawing.Point(0, 0);
      this.tlpCouponDescription.Name = "tlpCouponDescription";
      this.tlpCouponDescription.RowCount = 2;
      this.tlpCouponDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpCouponDescription.Size = new System.Drawing.Size(339, 52);
      this.tlpCouponDescription.TabIndex = 18;
      // 
      // lblCouponDescription
      // 
      this.lblCouponDescription.BackColor = System.Drawing.SystemColors.Control;
      this.lblCouponDescription.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCouponDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCouponDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCouponDescription.Location = new System.Drawing.Point(3, 3);
      this.lblCouponDescription.Margin = new System.Windows.Forms.Padding(3);
      this.lblCouponDescription.Name = "lblCouponDescription";
      this.lblCouponDescription.Size = new System.Drawing.Size(333, 19);
      this.lblCouponDescription.TabIndex = 16;
      this.lblCouponDescription.Text = "Enter coupon description";
      // 
      // txtCouponDescription
      // 
      this.txtCouponDescription.Location = new System.Drawing.Point(3, 28);
      this.txtCouponDescription.Name = "txtCouponDescription";
      this.txtCouponDescription.Size = new System.Drawing.Size(333, 21);
      this.txtCouponDescription.TabIndex = 17;
      // 
      // couponCodeCtrl1
      // 
      this.couponCodeCtrl1.AllowCouponCodes = true;
      this.couponCodeCtrl1.AutoSize = true;
      this.couponCodeCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.couponCodeCtrl1.Codes = ((System.Collections.Generic.List<string>)(resources.GetObject("couponCodeCtrl1.Codes")));
      this.couponCodeCtrl1.Location = new System.Drawing.Point(3, 28);
      this.couponCodeCtrl1.Name = "couponCodeCtrl1";
      this.couponCodeCtrl1.Size = new System.Drawing.Size(501, 223);
      this.couponCodeCtrl1.TabIndex = 17;
      // 
      // albumTypesCtrl1
      // 
      this.albumTypesCtrl1.AlbumTypes = null;
      this.albumTypesCtrl1.AutoSize = true;
      this.albumTypesCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.albumTypesCtrl1.Location = new System.Drawing.Point(3, 28);
      this.albumTypesCtrl1.Name = "albumTypesCtrl1";
      this.albumTypesCtrl1.Products = ((System.Collections.Generic.List<string>)(resources.GetObject("albumTypesCtrl1.Products")));
      this.albumTypesCtrl1.Size = new System.Drawing.Size(497, 190);
      this.albumTypesCtrl1.TabIndex = 17;
      // 
      // CouponWizardDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.ClientSize = new System.Drawing.Size(926, 589);
      this.Controls.Add(this.tlpMain);
      this.Controls.Add(this.pnlCaption);
      this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CouponWizardDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Add Coupon";
      this.tlpButtons.ResumeLayout(false);
      this.pnlCaption.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.tlpCouponName.ResumeLayout(false);
      this.tlpCouponName.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.tlpChoiseCouponType.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      this.tlpCouponProperties.ResumeLayout(false);
      this.tlpMain.ResumeLayout(false);
      this.tlpMain.PerformLayout();
      this.pnlWizard.ResumeLayout(false);
      this.pnlWizard.PerformLayout();
      this.panel5.ResumeLayout(false);
      this.panel5.PerformLayout();
      this.tlpCouponCode.ResumeLayout(false);
      this.tlpCouponCode.PerformLayout();
      this.panel6.ResumeLayout(false);
      this.panel6.PerformLayout();
      this.tlpAlbumTypes.ResumeLayout(false);
      this.tlpAlbumTypes.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.tlpCouponDescription.ResumeLayout(false);
      this.tlpCouponDescription.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    /// <summary>
    /// Выводит список существующих купонов и соответствующие им контролы для редактирования свойств
    /// </summary>
    /// <param name="tableLayoutPanel"></param>
    /// <param name="couponsCtrlsConainter"></param>
    /// <param name="mainConainter"></param>
    internal void BuildCouponsCtrl(TableLayoutPanel tableLayoutPanel, Panel couponsCtrlsConainter, Control mainConainter)
    {
      tableLayoutPanel.SuspendLayout();
      couponsCtrlsConainter.SuspendLayout();

      // Удаляем старые радио-боттоны и контролы купонов
      tableLayoutPanel.Controls.Clear();
      tableLayoutPanel.AutoSize = true;
      tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      tableLayoutPanel.ColumnStyles.Clear();
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      tableLayoutPanel.RowStyles.Clear();

      int rowIndex = tableLayoutPanel.RowCount;
      int maxWidth = Int32.MinValue;
      int maxHeight = Int32.MinValue;

      // Проходим циклом по всем существующим купонам
      foreach (CouponFactoryItem item in CouponFactory.Items)
      {
        /*
         * Создаем радио-баттон, контрол да купона и объект для создания кода-прототипа купона.
         * Купон и контрол привязаны к радио-баттону через ассоциативный массив.
         */
        RadioButton radioButton = new RadioButton();
        radioButton.Text = item.Text;
        radioButton.AutoSize = true;
        radioButton.AutoCheck = true;
        tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        tableLayoutPanel.Controls.Add(radioButton, 0, rowIndex++);

        CouponCtrl ctrl = item.CreateCouponCtrl();
        Coupon prototype = item.CreateCoupon();
        m_coupons.Add(radioButton, new CouponPair(prototype, ctrl));
        couponsCtrlsConainter.Controls.Add(ctrl);
        ctrl.Location = new Point(0, 0);

        maxWidth = Math.Max(maxWidth, ctrl.Width);
        maxHeight = Math.Max(maxHeight, ctrl.Height);

        ctrl.Visible = false;

        // При выборе купона в диалоге выводится его соотвествующий контрол
        radioButton.CheckedChanged += delegate(object sender, EventArgs e)
                  {
                    if (sender is RadioButton)
                    {
                      RadioButton rb = sender as RadioButton;
                      if (m_coupons.ContainsKey(rb))
                      {
                        CouponPair pair = m_coupons[rb];
                        Coupon coupon = pair.Coupon;
                        CouponCtrl couponCtrl = pair.Control;
                        couponCtrl.Visible = rb.Checked;
                        if (rb.Checked)
                        {
                          couponCtrl.Parent.Size = couponCtrl.Size;
                          CenterOnParent(mainConainter);
                        }
                        if (rb.Checked)
                        {
                          m_coupon = coupon;
                          m_couponCtrl = couponCtrl;
                        }
                      }
                    }
                  };
      }
      couponsCtrlsConainter.ResumeLayout(true);
      tableLayoutPanel.ResumeLayout(true);
      couponsCtrlsConainter.Size = new Size(maxWidth, maxHeight);
      CenterOnParent(mainConainter);
    }
    private void CenterOnParent(Control conrol)
    {
      if (conrol.Parent != null)
      {
        conrol.Location = new Point((conrol.Parent.Width - conrol.Width) / 2, (conrol.Parent.Height - conrol.Height) / 2);
      }
    }

    /// <summary>
    /// Коды, которые не должны дублироватся
    /// </summary>
    public List<string> Codes
    {
      get { return ds; }
      set { ds = value; }
    }

    public List<AlbumTypeTagData> AlbumTypes
    {
      get
      {
        return albumTypesCtrl1.AlbumTypes;
      }
      set
      {
        albumTypesCtrl1.AlbumTypes = value;
      }
    }
    #endregion
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        if (!DesignMode)
        {
          cp.ClassStyle |= CS_DROPSHADOW;
          if (ApplicationTexts.Global != null)
            if (ApplicationTexts.Global.RightToLeft)
            {
              cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
              this.RightToLeft = RightToLeft.Yes;
            }
        }
        return cp;
      }
    }
  }
}
