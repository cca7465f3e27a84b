/*
 * Runs a modal, step-by-step dialog that collects a new shipment's group, name, description, type,
 * type-specific properties and products. The constructor builds one radio button per
 * ShipmentFactory item and registers six ordered WizardTab steps in m_wizard, each a panel with an
 * optional validator. It then stacks every panel in pnlWizard, and SetWizard shows only the step
 * at m_wizardStep. Next runs the current step's validator before moving on, and on the last step
 * closes with OK. The caller should set ShipmentGroups before showing the dialog, then read
 * Shipment, which fills the selected prototype shipment from the controls.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace TelbeLia.Shipment
{
    public class ShipmentWizardDlg : Form
    {
        /// <summary>
        /// Pairs a step panel with its validator; a null Validate means CanGoToNext lets the step
        /// pass without checks.
        /// </summary>
        public class WizardTab
        {
            public Panel Tab { get; set; }
            public ValidateContent Validate { get; set; }
            public WizardTab()
            {

            }
            public WizardTab(Panel tab, ValidateContent validator)
            {
                Tab = tab;
                Validate = validator;
            }
        }
        /// <summary>
        /// Returns false to block leaving the step, and may set errorMessage, which CanGoToNext
        /// shows in a message box when it is not empty.
        /// </summary>
        public delegate bool ValidateContent(Panel panel, ref string errorMessage);
        /// <summary>
        /// Ordered steps; m_wizardStep indexes this list and SetWizard shows only that entry's
        /// panel.
        /// </summary>
        List<WizardTab> m_wizard = new List<WizardTab>();
        /// <summary>
        /// Stays -1 until the constructor calls SetWizard with 0, so at design time no step is ever
        /// selected.
        /// </summary>
        int m_wizardStep = -1;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Window style bits ORed into CreateParams to request a drop shadow and a right-to-left
        /// window layout.
        /// </summary>
        private const int CS_DROPSHADOW = 0x20000;
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

        private System.Windows.Forms.TableLayoutPanel tlpButtons;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Label lblCaption;
        protected System.Windows.Forms.Panel pnlCaption;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Label lblShipmentName;
        private System.Windows.Forms.TextBox txtShipmentName;
        private System.Windows.Forms.Label lblChoiseShipmentType;
        private System.Windows.Forms.Label lblShipmentProperties;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label lblShipmentGroups;
        private System.Windows.Forms.Panel pnlWizard;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblShipmentProducts;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label lblShipmentDescription;
        private System.Windows.Forms.TableLayoutPanel tlpTypes;
        private System.Windows.Forms.TextBox txtShipmentDescription;
        private TelbeLia.Utilities.AlbumTypesCtrl albumTypesCtrl1;
        private System.Windows.Forms.ComboBox cmbShipmentGroups;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentName;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentProperties;
        private System.Windows.Forms.Panel pnlShipmentProperties;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentDescription;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentType;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentProducts;
        private System.Windows.Forms.TableLayoutPanel tlpShipmentGroups;

        /// <summary>
        /// Designer layout; the step panels get scattered positions here, and the constructor later
        /// stacks and resizes them inside pnlWizard. albumTypesCtrl1.Products is loaded from the
        /// form's resources.
        /// </summary>
        private void InitializeComponent()
        {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShipmentWizardDlg));
          this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
          this.btnCancel = new System.Windows.Forms.Button();
          this.btnNext = new System.Windows.Forms.Button();
          this.btnPrev = new System.Windows.Forms.Button();
          this.lblCaption = new System.Windows.Forms.Label();
          this.pnlCaption = new System.Windows.Forms.Panel();
          this.txtShipmentName = new System.Windows.Forms.TextBox();
          this.lblShipmentName = new System.Windows.Forms.Label();
          this.lblChoiseShipmentType = new System.Windows.Forms.Label();
          this.lblShipmentProperties = new System.Windows.Forms.Label();
          this.panel1 = new System.Windows.Forms.Panel();
          this.tlpShipmentName = new System.Windows.Forms.TableLayoutPanel();
          this.tlpTypes = new System.Windows.Forms.TableLayoutPanel();
          this.panel4 = new System.Windows.Forms.Panel();
          this.tlpShipmentProperties = new System.Windows.Forms.TableLayoutPanel();
          this.pnlShipmentProperties = new System.Windows.Forms.Panel();
          this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
          this.pnlWizard = new System.Windows.Forms.Panel();
          this.panel5 = new System.Windows.Forms.Panel();
          this.tlpShipmentGroups = new System.Windows.Forms.TableLayoutPanel();
          this.lblShipmentGroups = new System.Windows.Forms.Label();
          this.cmbShipmentGroups = new System.Windows.Forms.ComboBox();
          this.panel6 = new System.Windows.Forms.Panel();
          this.tlpShipmentProducts = new System.Windows.Forms.TableLayoutPanel();
          this.lblShipmentProducts = new System.Windows.Forms.Label();
          this.panel3 = new System.Windows.Forms.Panel();
          this.tlpShipmentType = new System.Windows.Forms.TableLayoutPanel();
          this.panel2 = new System.Windows.Forms.Panel();
          this.tlpShipmentDescription = new System.Windows.Forms.TableLayoutPanel();
          this.txtShipmentDescription = new System.Windows.Forms.TextBox();
          this.lblShipmentDescription = new System.Windows.Forms.Label();
          this.albumTypesCtrl1 = new TelbeLia.Utilities.AlbumTypesCtrl();
          this.tlpButtons.SuspendLayout();
          this.pnlCaption.SuspendLayout();
          this.panel1.SuspendLayout();
          this.tlpShipmentName.SuspendLayout();
          this.panel4.SuspendLayout();
          this.tlpShipmentProperties.SuspendLayout();
          this.tlpMain.SuspendLayout();
          this.pnlWizard.SuspendLayout();
          this.panel5.SuspendLayout();
          this.tlpShipmentGroups.SuspendLayout();
          this.panel6.SuspendLayout();
          this.tlpShipmentProducts.SuspendLayout();
          this.panel3.SuspendLayout();
          this.tlpShipmentType.SuspendLayout();
          this.panel2.SuspendLayout();
          this.tlpShipmentDescription.SuspendLayout();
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
          this.tlpButtons.Location = new System.Drawing.Point(545, 390);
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
          this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
          this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
          this.lblCaption.Location = new System.Drawing.Point(13, 12);
          this.lblCaption.Name = "lblCaption";
          this.lblCaption.Size = new System.Drawing.Size(833, 60);
          this.lblCaption.TabIndex = 0;
          this.lblCaption.Text = "Add shipment wizard";
          this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // pnlCaption
          // 
          this.pnlCaption.BackColor = System.Drawing.Color.White;
          this.pnlCaption.Controls.Add(this.lblCaption);
          this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlCaption.Location = new System.Drawing.Point(0, 0);
          this.pnlCaption.Name = "pnlCaption";
          this.pnlCaption.Size = new System.Drawing.Size(855, 84);
          this.pnlCaption.TabIndex = 10;
          this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
          // 
          // txtShipmentName
          // 
          this.txtShipmentName.Location = new System.Drawing.Point(3, 28);
          this.txtShipmentName.Name = "txtShipmentName";
          this.txtShipmentName.Size = new System.Drawing.Size(333, 21);
          this.txtShipmentName.TabIndex = 8;
          // 
          // lblShipmentName
          // 
          this.lblShipmentName.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblShipmentName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblShipmentName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblShipmentName.Location = new System.Drawing.Point(3, 3);
          this.lblShipmentName.Margin = new System.Windows.Forms.Padding(3);
          this.lblShipmentName.Name = "lblShipmentName";
          this.lblShipmentName.Size = new System.Drawing.Size(333, 19);
          this.lblShipmentName.TabIndex = 7;
          this.lblShipmentName.Text = "Enter shipment name";
          // 
          // lblChoiseShipmentType
          // 
          this.lblChoiseShipmentType.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblChoiseShipmentType.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblChoiseShipmentType.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblChoiseShipmentType.Location = new System.Drawing.Point(3, 3);
          this.lblChoiseShipmentType.Margin = new System.Windows.Forms.Padding(3);
          this.lblChoiseShipmentType.Name = "lblChoiseShipmentType";
          this.lblChoiseShipmentType.Size = new System.Drawing.Size(333, 19);
          this.lblChoiseShipmentType.TabIndex = 6;
          this.lblChoiseShipmentType.Text = "Choice shipment type";
          // 
          // lblShipmentProperties
          // 
          this.lblShipmentProperties.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblShipmentProperties.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblShipmentProperties.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblShipmentProperties.Location = new System.Drawing.Point(3, 3);
          this.lblShipmentProperties.Margin = new System.Windows.Forms.Padding(3);
          this.lblShipmentProperties.Name = "lblShipmentProperties";
          this.lblShipmentProperties.Size = new System.Drawing.Size(333, 19);
          this.lblShipmentProperties.TabIndex = 6;
          this.lblShipmentProperties.Text = "Enter shipment properies";
          // 
          // panel1
          // 
          this.panel1.AutoSize = true;
          this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel1.Controls.Add(this.tlpShipmentName);
          this.panel1.Location = new System.Drawing.Point(8, 8);
          this.panel1.Name = "panel1";
          this.panel1.Size = new System.Drawing.Size(342, 55);
          this.panel1.TabIndex = 18;
          // 
          // tlpShipmentName
          // 
          this.tlpShipmentName.AutoSize = true;
          this.tlpShipmentName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentName.ColumnCount = 1;
          this.tlpShipmentName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
          this.tlpShipmentName.Controls.Add(this.txtShipmentName, 0, 1);
          this.tlpShipmentName.Controls.Add(this.lblShipmentName, 0, 0);
          this.tlpShipmentName.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentName.Name = "tlpShipmentName";
          this.tlpShipmentName.RowCount = 2;
          this.tlpShipmentName.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentName.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentName.Size = new System.Drawing.Size(339, 52);
          this.tlpShipmentName.TabIndex = 24;
          // 
          // tlpTypes
          // 
          this.tlpTypes.ColumnCount = 1;
          this.tlpTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
          this.tlpTypes.Location = new System.Drawing.Point(3, 28);
          this.tlpTypes.Name = "tlpTypes";
          this.tlpTypes.RowCount = 1;
          this.tlpTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
          this.tlpTypes.Size = new System.Drawing.Size(229, 43);
          this.tlpTypes.TabIndex = 7;
          // 
          // panel4
          // 
          this.panel4.AutoSize = true;
          this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel4.Controls.Add(this.tlpShipmentProperties);
          this.panel4.Location = new System.Drawing.Point(8, 216);
          this.panel4.Name = "panel4";
          this.panel4.Size = new System.Drawing.Size(342, 78);
          this.panel4.TabIndex = 20;
          // 
          // tlpShipmentProperties
          // 
          this.tlpShipmentProperties.AutoSize = true;
          this.tlpShipmentProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentProperties.ColumnCount = 1;
          this.tlpShipmentProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentProperties.Controls.Add(this.pnlShipmentProperties, 0, 1);
          this.tlpShipmentProperties.Controls.Add(this.lblShipmentProperties, 0, 0);
          this.tlpShipmentProperties.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentProperties.Name = "tlpShipmentProperties";
          this.tlpShipmentProperties.RowCount = 2;
          this.tlpShipmentProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentProperties.Size = new System.Drawing.Size(339, 75);
          this.tlpShipmentProperties.TabIndex = 24;
          // 
          // pnlShipmentProperties
          // 
          this.pnlShipmentProperties.Location = new System.Drawing.Point(3, 28);
          this.pnlShipmentProperties.Name = "pnlShipmentProperties";
          this.pnlShipmentProperties.Size = new System.Drawing.Size(94, 44);
          this.pnlShipmentProperties.TabIndex = 7;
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
          this.tlpMain.Size = new System.Drawing.Size(827, 426);
          this.tlpMain.TabIndex = 23;
          // 
          // pnlWizard
          // 
          this.pnlWizard.Controls.Add(this.panel4);
          this.pnlWizard.Controls.Add(this.panel5);
          this.pnlWizard.Controls.Add(this.panel6);
          this.pnlWizard.Controls.Add(this.panel3);
          this.pnlWizard.Controls.Add(this.panel2);
          this.pnlWizard.Controls.Add(this.panel1);
          this.pnlWizard.Location = new System.Drawing.Point(3, 3);
          this.pnlWizard.Name = "pnlWizard";
          this.pnlWizard.Size = new System.Drawing.Size(821, 381);
          this.pnlWizard.TabIndex = 24;
          // 
          // panel5
          // 
          this.panel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel5.Controls.Add(this.tlpShipmentGroups);
          this.panel5.Location = new System.Drawing.Point(352, 312);
          this.panel5.Name = "panel5";
          this.panel5.Size = new System.Drawing.Size(392, 64);
          this.panel5.TabIndex = 21;
          // 
          // tlpShipmentGroups
          // 
          this.tlpShipmentGroups.AutoSize = true;
          this.tlpShipmentGroups.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentGroups.ColumnCount = 1;
          this.tlpShipmentGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentGroups.Controls.Add(this.lblShipmentGroups, 0, 0);
          this.tlpShipmentGroups.Controls.Add(this.cmbShipmentGroups, 0, 1);
          this.tlpShipmentGroups.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentGroups.Name = "tlpShipmentGroups";
          this.tlpShipmentGroups.RowCount = 2;
          this.tlpShipmentGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentGroups.Size = new System.Drawing.Size(339, 54);
          this.tlpShipmentGroups.TabIndex = 24;
          // 
          // lblShipmentGroups
          // 
          this.lblShipmentGroups.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblShipmentGroups.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblShipmentGroups.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblShipmentGroups.Location = new System.Drawing.Point(3, 3);
          this.lblShipmentGroups.Margin = new System.Windows.Forms.Padding(3);
          this.lblShipmentGroups.Name = "lblShipmentGroups";
          this.lblShipmentGroups.Size = new System.Drawing.Size(333, 19);
          this.lblShipmentGroups.TabIndex = 16;
          this.lblShipmentGroups.Text = "Choice shipment group";
          // 
          // cmbShipmentGroups
          // 
          this.cmbShipmentGroups.FormattingEnabled = true;
          this.cmbShipmentGroups.Location = new System.Drawing.Point(3, 28);
          this.cmbShipmentGroups.Name = "cmbShipmentGroups";
          this.cmbShipmentGroups.Size = new System.Drawing.Size(333, 23);
          this.cmbShipmentGroups.TabIndex = 24;
          // 
          // panel6
          // 
          this.panel6.AutoSize = true;
          this.panel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel6.Controls.Add(this.tlpShipmentProducts);
          this.panel6.Location = new System.Drawing.Point(360, 72);
          this.panel6.Name = "panel6";
          this.panel6.Size = new System.Drawing.Size(506, 224);
          this.panel6.TabIndex = 23;
          // 
          // tlpShipmentProducts
          // 
          this.tlpShipmentProducts.AutoSize = true;
          this.tlpShipmentProducts.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentProducts.ColumnCount = 1;
          this.tlpShipmentProducts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentProducts.Controls.Add(this.albumTypesCtrl1, 0, 1);
          this.tlpShipmentProducts.Controls.Add(this.lblShipmentProducts, 0, 0);
          this.tlpShipmentProducts.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentProducts.Name = "tlpShipmentProducts";
          this.tlpShipmentProducts.RowCount = 2;
          this.tlpShipmentProducts.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentProducts.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentProducts.Size = new System.Drawing.Size(503, 221);
          this.tlpShipmentProducts.TabIndex = 24;
          // 
          // lblShipmentProducts
          // 
          this.lblShipmentProducts.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblShipmentProducts.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblShipmentProducts.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblShipmentProducts.Location = new System.Drawing.Point(3, 3);
          this.lblShipmentProducts.Margin = new System.Windows.Forms.Padding(3);
          this.lblShipmentProducts.Name = "lblShipmentProducts";
          this.lblShipmentProducts.Size = new System.Drawing.Size(497, 19);
          this.lblShipmentProducts.TabIndex = 16;
          this.lblShipmentProducts.Text = "Select products";
          // 
          // panel3
          // 
          this.panel3.AutoSize = true;
          this.panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel3.Controls.Add(this.tlpShipmentType);
          this.panel3.Location = new System.Drawing.Point(8, 136);
          this.panel3.Name = "panel3";
          this.panel3.Size = new System.Drawing.Size(342, 77);
          this.panel3.TabIndex = 19;
          // 
          // tlpShipmentType
          // 
          this.tlpShipmentType.AutoSize = true;
          this.tlpShipmentType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentType.ColumnCount = 1;
          this.tlpShipmentType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentType.Controls.Add(this.tlpTypes, 0, 1);
          this.tlpShipmentType.Controls.Add(this.lblChoiseShipmentType, 0, 0);
          this.tlpShipmentType.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentType.Name = "tlpShipmentType";
          this.tlpShipmentType.RowCount = 2;
          this.tlpShipmentType.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentType.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentType.Size = new System.Drawing.Size(339, 74);
          this.tlpShipmentType.TabIndex = 24;
          // 
          // panel2
          // 
          this.panel2.AutoSize = true;
          this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel2.Controls.Add(this.tlpShipmentDescription);
          this.panel2.Location = new System.Drawing.Point(8, 72);
          this.panel2.Name = "panel2";
          this.panel2.Size = new System.Drawing.Size(342, 55);
          this.panel2.TabIndex = 22;
          // 
          // tlpShipmentDescription
          // 
          this.tlpShipmentDescription.AutoSize = true;
          this.tlpShipmentDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.tlpShipmentDescription.ColumnCount = 1;
          this.tlpShipmentDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
          this.tlpShipmentDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
          this.tlpShipmentDescription.Controls.Add(this.txtShipmentDescription, 0, 1);
          this.tlpShipmentDescription.Controls.Add(this.lblShipmentDescription, 0, 0);
          this.tlpShipmentDescription.Location = new System.Drawing.Point(0, 0);
          this.tlpShipmentDescription.Name = "tlpShipmentDescription";
          this.tlpShipmentDescription.RowCount = 2;
          this.tlpShipmentDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
          this.tlpShipmentDescription.Size = new System.Drawing.Size(339, 52);
          this.tlpShipmentDescription.TabIndex = 24;
          // 
          // txtShipmentDescription
          // 
          this.txtShipmentDescription.Location = new System.Drawing.Point(3, 28);
          this.txtShipmentDescription.Name = "txtShipmentDescription";
          this.txtShipmentDescription.Size = new System.Drawing.Size(333, 21);
          this.txtShipmentDescription.TabIndex = 17;
          // 
          // lblShipmentDescription
          // 
          this.lblShipmentDescription.Dock = System.Windows.Forms.DockStyle.Fill;
          this.lblShipmentDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblShipmentDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
          this.lblShipmentDescription.Location = new System.Drawing.Point(3, 3);
          this.lblShipmentDescription.Margin = new System.Windows.Forms.Padding(3);
          this.lblShipmentDescription.Name = "lblShipmentDescription";
          this.lblShipmentDescription.Size = new System.Drawing.Size(333, 19);
          this.lblShipmentDescription.TabIndex = 16;
          this.lblShipmentDescription.Text = "Enter shipment description";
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
          // ShipmentWizardDlg
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.AutoSize = true;
          this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.ClientSize = new System.Drawing.Size(855, 564);
          this.Controls.Add(this.tlpMain);
          this.Controls.Add(this.pnlCaption);
          this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "ShipmentWizardDlg";
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
          this.Text = "Add Shipment";
          this.tlpButtons.ResumeLayout(false);
          this.pnlCaption.ResumeLayout(false);
          this.panel1.ResumeLayout(false);
          this.panel1.PerformLayout();
          this.tlpShipmentName.ResumeLayout(false);
          this.tlpShipmentName.PerformLayout();
          this.panel4.ResumeLayout(false);
          this.panel4.PerformLayout();
          this.tlpShipmentProperties.ResumeLayout(false);
          this.tlpMain.ResumeLayout(false);
          this.tlpMain.PerformLayout();
          this.pnlWizard.ResumeLayout(false);
          this.pnlWizard.PerformLayout();
          this.panel5.ResumeLayout(false);
          this.panel5.PerformLayout();
          this.tlpShipmentGroups.ResumeLayout(false);
          this.panel6.ResumeLayout(false);
          this.panel6.PerformLayout();
          this.tlpShipmentProducts.ResumeLayout(false);
          this.tlpShipmentProducts.PerformLayout();
          this.panel3.ResumeLayout(false);
          this.panel3.PerformLayout();
          this.tlpShipmentType.ResumeLayout(false);
          this.panel2.ResumeLayout(false);
          this.panel2.PerformLayout();
          this.tlpShipmentDescription.ResumeLayout(false);
          this.tlpShipmentDescription.PerformLayout();
          this.ResumeLayout(false);
          this.PerformLayout();

        }
        /// <summary>
        /// Maps each shipment-type radio button to the prototype shipment and properties control
        /// made for it in BuildShipmentsCtrl, so the shared CheckedChanged handler can find them.
        /// </summary>
        Dictionary<RadioButton, ShipmentPair> m_shipments = new Dictionary<RadioButton, ShipmentPair>();
        /// <summary>
        /// The currently selected prototype; the radio handler sets it together with
        /// m_shipmentCtrl, and CreateShipment fills it in place.
        /// </summary>
        Shipment m_shipment = null;
        /// <summary>
        /// Cache for the Shipment property; btnNext_Click resets it to null on finish so the next
        /// read rebuilds from current input.
        /// </summary>
        Shipment m_createdShipment = null;
        ShipmentCtrl m_shipmentCtrl = null;
        /// <summary>
        /// Used to fill the group combo in OnLoad and by the name validator for duplicate checks;
        /// when it is null, both are skipped.
        /// </summary>
        private List<ShipmentGroup> m_shipmentGruops = null;
        public List<ShipmentGroup> ShipmentGroups
        {
          get
          {
            return m_shipmentGruops;
          }
          set
          {
            m_shipmentGruops = value;
          }
        }
        /// <summary>
        /// Links a factory-made shipment to the control that edits its type-specific properties.
        /// </summary>
        internal class ShipmentPair
        {
          public Shipment Shipment { get; set; }
          public ShipmentCtrl Control { get; set; }

          public ShipmentPair(Shipment shipment, ShipmentCtrl cotnrol)
          {
            this.Shipment = shipment;
            this.Control = cotnrol;
          }
        }
        /// <summary>
        /// Clears both containers, then for each factory item adds an auto-size row holding a radio
        /// button, and creates a shipment and properties control. All controls sit hidden at (0,0)
        /// in shipmentsCtrlConainters, which is sized to the widest and tallest of them. The
        /// handler wired to each radio keeps exactly the checked type's control visible.
        /// </summary>
        internal void BuildShipmentsCtrl(TableLayoutPanel tableLayoutPanel, Panel shipmentsCtrlConainters, Control mainConainter)
        {
          tableLayoutPanel.SuspendLayout();
          shipmentsCtrlConainters.SuspendLayout();
          tableLayoutPanel.Controls.Clear();
          tableLayoutPanel.AutoSize = true;
          tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
          shipmentsCtrlConainters.Controls.Clear();
          tableLayoutPanel.ColumnStyles.Clear();
          tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
          tableLayoutPanel.RowStyles.Clear();
          // Used as a row index. Controls.Clear does not reset RowCount, so for tlpTypes, whose
          // designer RowCount is 1, the first radio goes into row 1.
          int columnIndex = tableLayoutPanel.RowCount;
          // Seeded with int.MinValue so the first control's size always wins Math.Max.
          int maxWidth = int.MinValue;
          int maxheight = int.MinValue;
          foreach (ShipmentFactoryItem shipmentFactoryItem in ShipmentFactory.Items)
          {
            RadioButton radioBotton = new RadioButton();
            radioBotton.Text = shipmentFactoryItem.Text;
            radioBotton.AutoSize = true;
            radioBotton.AutoCheck = true;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel.Controls.Add(radioBotton, 0, columnIndex++);
            ShipmentCtrl btn = shipmentFactoryItem.CreateShipmentCtrl();
            Shipment shipment = shipmentFactoryItem.CreateShipment();
            m_shipments.Add(radioBotton, new ShipmentPair(shipment, btn));
            shipmentsCtrlConainters.Controls.Add(btn);
            btn.Location = new System.Drawing.Point(0, 0);
            maxWidth = Math.Max(maxWidth, btn.Width);
            maxheight = Math.Max(maxheight, btn.Height);
            btn.Visible = false;
            // Runs for both the radio being unchecked and the one being checked. Visibility
            // follows Checked, so the old control hides and the new one shows.
            radioBotton.CheckedChanged += delegate(object sender, EventArgs e)
            {
              if (sender is RadioButton)
              {
                RadioButton radio = sender as RadioButton;
                if (m_shipments.ContainsKey(radio))
                {
                  ShipmentPair shipmentPair = m_shipments[radio];
                  Shipment shipment_ = shipmentPair.Shipment;
                  ShipmentCtrl shipmentCtrl_ = shipmentPair.Control;
                  shipmentCtrl_.Visible = radio.Checked;
                  if(radio.Checked)
                  {
                    // Parent is shipmentsCtrlConainters; shrinking it to the chosen control's size
                    // lets mainConainter recenter correctly for that type.
                    shipmentCtrl_.Parent.ClientSize = shipmentCtrl_.Size;
                    CenterOnParent(mainConainter);
                  }
                  if (radio.Checked)
                  {
                    m_shipment = shipment_;
                    m_shipmentCtrl = shipmentCtrl_;
                  }
                }
              }
            };
          }
          shipmentsCtrlConainters.Size = new Size(maxWidth, maxheight);
          shipmentsCtrlConainters.ResumeLayout(true);
          tableLayoutPanel.ResumeLayout(true);
          CenterOnParent(mainConainter);
        }
        /// <summary>
        /// Centers by integer division: a 94-wide control in a 339-wide parent gets x = (339 - 94)
        /// / 2 = 122. A control larger than its parent gets a negative offset.
        /// </summary>
        void CenterOnParent(Control conrol)
        {
          if (conrol.Parent != null)
            conrol.Location = new Point((conrol.Parent.Width - conrol.Width) / 2, (conrol.Parent.Height - conrol.Height) / 2);
        }

        /// <summary>
        /// Skipped entirely at design time. BuildShipmentsCtrl must run before the steps are
        /// registered, because checking the first radio later depends on the rows it creates.
        /// </summary>
        public ShipmentWizardDlg(List<AlbumTypeTagData> albumTypes)
        {
          InitializeComponent();
          bool isInDesigntime = ShipmentCtrl.Designtime;
          if (!isInDesigntime)
          {
            BuildShipmentsCtrl(tlpTypes, pnlShipmentProperties, tlpShipmentProperties);
            this.SuspendLayout();
            AlbumTypes = albumTypes;
            // Group step: any text, including blank, is accepted here; the name step checks the
            // choice.
            m_wizard.Add(new WizardTab(panel5,
              delegate(Panel panel, ref string errorMessage)
              {
                bool retVal = true;
                return retVal;
              }
            ));
            // Name step: a blank trimmed name fails. With groups known, a blank group name checks
            // for duplicates against the common group, and otherwise against the regular group
            // whose name matches case-insensitively. If the typed group matches none, no duplicate
            // check is made.
            m_wizard.Add(new WizardTab(panel1,
              delegate(Panel panel, ref string errorMessage)
              {
                bool retVal = true;
                string shipmentName = txtShipmentName.Text.Trim();
                if (string.IsNullOrEmpty(shipmentName))
                {
                  errorMessage = ApplicationTexts.Global.Text(61655);
                  retVal = false;
                }
                else
                {
                  if (this.ShipmentGroups != null)
                  {
                    string currentGroupName = cmbShipmentGroups.Text.Trim();
                    if (string.IsNullOrEmpty(currentGroupName))
                    {
                      ShipmentGroup commonShipmentGroup = ShipmentEngine.GetCommonShipmentGroup(this.ShipmentGroups);
                      if (commonShipmentGroup != null)
                      {
                        foreach (Shipment shipment in commonShipmentGroup.Items)
                        {
                          Shipment currentShipment = shipment as Shipment;
                          if (string.Compare(shipmentName, currentShipment.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                          {
                            errorMessage = string.Format(ApplicationTexts.Global.Text(61601), shipmentName);
                            retVal = false;
                            break;
                          }
                        }
                      }
                    }
                    else
                    {
                      var groups = ShipmentEngine.GetRegularShipmentGroups(this.ShipmentGroups);
                      ShipmentGroup currentShipmentGroup = null;
                      foreach (ShipmentGroup group in groups)
                      {
                        if (string.Compare(currentGroupName, group.GroupName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                          currentShipmentGroup = group;
                          break;
                        }
                      }
                      if (currentShipmentGroup != null)
                      {
                        foreach (Shipment shipment in currentShipmentGroup.Items)
                        {
                          Shipment currentShipment = shipment as Shipment;
                          if (string.Compare(shipmentName, currentShipment.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                          {
                            errorMessage = string.Format(ApplicationTexts.Global.Text(61602), shipmentName);
                            retVal = false;
                            break;
                          }
                        }
                      }
                    }
                  }
                }
                return retVal;
              }
            ));
            // Description and type steps always pass.
            m_wizard.Add(new WizardTab(panel2, null));
            m_wizard.Add(new WizardTab(panel3, null));
            // Delegates to the selected type's control; m_shipmentCtrl is already set because the
            // constructor checks the first radio before the user can reach this step.
            m_wizard.Add(new WizardTab(panel4,
              delegate(Panel panel, ref string errorMessage)
              {
                bool retVal = m_shipmentCtrl.Validate(ref errorMessage);
                return retVal;
              }));
            // Products step needs at least one selected product.
            m_wizard.Add(new WizardTab(panel6,
              delegate(Panel panel, ref string errorMessage)
              {
                bool retVal = true;
                List<string> albumTypes_ = albumTypesCtrl1.Products;
                if (albumTypes_.Count == 0)
                {
                  errorMessage = ApplicationTexts.Global.Text(61603);
                  retVal = false;
                }
                return retVal;
              }
            ));
            // Sizes pnlWizard to the largest step plus padding, so switching steps never changes
            // the dialog size.
            int maxwidth = int.MinValue;
            int maxheight = int.MinValue;
            for (int i = 0; i < m_wizard.Count; i++)
            {
              maxwidth = Math.Max(m_wizard[i].Tab.Width, maxwidth);
              maxheight = Math.Max(m_wizard[i].Tab.Height, maxheight);
            }
            pnlWizard.Size = new Size(maxwidth + pnlWizard.Padding.Left + pnlWizard.Padding.Right, maxheight + pnlWizard.Padding.Top + pnlWizard.Padding.Bottom);
            for (int i = 0; i < m_wizard.Count; i++)
            {
              // AutoSize is turned off so the GrowAndShrink panels keep the common size given next
              // instead of shrinking back to their content.
              m_wizard[i].Tab.AutoSize = false;
              m_wizard[i].Tab.Location = pnlWizard.ClientRectangle.Location;
              m_wizard[i].Tab.Size = pnlWizard.ClientRectangle.Size;
              // Draws the divider line along the bottom of each step.
              m_wizard[i].Tab.Paint += new PaintEventHandler(OnPaint);
            }
            ((tlpTypes.Controls[0] as RadioButton)).Checked = true;
            SetWizard(m_wizardStep = 0);
            // Centering runs after the step panels are resized, so each table is centered in its
            // final panel.
            CenterOnParent(tlpShipmentGroups);
            CenterOnParent(tlpShipmentName);
            CenterOnParent(tlpShipmentDescription);
            CenterOnParent(tlpShipmentProducts);
            CenterOnParent(tlpShipmentProperties);
            CenterOnParent(tlpShipmentType);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ResumeLayout(true);
          }
          if (!isInDesigntime)
          {
          // Replaces designer texts with localised ones; an exception leaves the texts not yet set
          // in their designer form.
          try
          {
            this.Text = ApplicationTexts.Global.Text(61604);
            this.lblCaption.Text = ApplicationTexts.Global.Text(61605);
            this.lblShipmentGroups.Text = ApplicationTexts.Global.Text(61606);
            this.lblShipmentDescription.Text = ApplicationTexts.Global.Text(61607);
            this.lblShipmentName.Text = ApplicationTexts.Global.Text(61608);
            this.lblChoiseShipmentType.Text = ApplicationTexts.Global.Text(61609);
            this.lblShipmentProducts.Text = ApplicationTexts.Global.Text(61610);
            this.lblShipmentProperties.Text = ApplicationTexts.Global.Text(61656);
            this.btnPrev.Text = ApplicationTexts.Global.Text(61611);
            this.btnNext.Text = ApplicationTexts.Global.Text(61612);
            this.btnCancel.Text = ApplicationTexts.Global.Text(61613);
          }
          catch (Exception)
          {
          }
          }
          if (!DesignMode)
          {
            VersionManagementBaseDlg.SetRightToLeft(this);
          }
        }
 
        /// <summary>
        /// Free text is allowed; the name validator and OnLoad treat a blank value as the common
        /// group.
        /// </summary>
        public string GroupName
        {
          get
          {
            return cmbShipmentGroups.Text;
          }
          set
          {
            cmbShipmentGroups.Text = value;
          }
        }
        /// <summary>
        /// Passes straight through to albumTypesCtrl1, which offers the products for the last step.
        /// </summary>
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
        /// <summary>
        /// Forwards to the same divider drawing the step panels use.
        /// </summary>
        private void tlpWizard_Paint(object sender, PaintEventArgs e)
        {
          OnPaint(sender, e);
        }

        /// <summary>
        /// Draws an etched line: a dark line above a light one at the bottom edge. With 1-pixel
        /// pens and a client bottom of 381, the dark line is at y 379 and the light one at y 380.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
          if (sender is Control)
          {
            Control cotrol = sender as Control;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, cotrol.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, cotrol.ClientRectangle.Width, cotrol.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
            e.Graphics.DrawLine(SystemPens.ControlLight, 0, cotrol.ClientRectangle.Bottom - SystemPens.ControlLight.Width, cotrol.ClientRectangle.Width, cotrol.ClientRectangle.Bottom - SystemPens.ControlLight.Width);
          }
        }
        /// <summary>
        /// Returns true when the step has no validator. On failure it shows the error text only if
        /// the validator set one.
        /// </summary>
        private bool CanGoToNext(int step)
        {
          bool retVal = true;
          if (m_wizard[step].Validate != null)
          {
            string errorMessage = string.Empty;
            retVal = m_wizard[step].Validate(m_wizard[step].Tab, ref errorMessage);
            if (!retVal)
            {
              if (!string.IsNullOrEmpty(errorMessage))
              {
                MessageBox.Show(errorMessage, ApplicationTexts.Global.Text(61614), MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
          }
          return retVal;
        }
        /// <summary>
        /// Shows only the panel at step, disables Prev on the first step, and relabels Next with
        /// the finish text on the last step.
        /// </summary>
        private void SetWizard(int step)
        {
          this.SuspendLayout();
          for (int i = 0; i < m_wizard.Count; i++)
          {
              m_wizard[i].Tab.Visible = (i == step);
          }
          this.btnPrev.Enabled = (step > 0);
          if (step == m_wizard.Count - 1)
          {
              this.btnNext.Text = ApplicationTexts.Global.Text(61615);
          }
          else
          {
            this.btnNext.Text = ApplicationTexts.Global.Text(61612);
          }
          this.ResumeLayout(true);
        }
        /// <summary>
        /// Same etched line as OnPaint, placed at the caption's bottom: for a height of 84, dark at
        /// y 82 and light at y 83.
        /// </summary>
        private void pnlCaption_Paint(object sender, PaintEventArgs e)
        {
          if (sender is Panel)
          {
            Panel panel = sender as Panel;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
            e.Graphics.DrawLine(SystemPens.ControlLight, 0, panel.ClientRectangle.Height - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);

          }
        }

        /// <summary>
        /// Going back skips validation; data entered on later steps is kept.
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
          if(m_wizardStep > 0)
          {
            SetWizard(--m_wizardStep);
          }
        }

        /// <summary>
        /// Before the last step, a passing validation advances one step. On the last step, a
        /// passing validation sets DialogResult to OK, which closes the modal dialog.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
          if(m_wizardStep < m_wizard.Count - 1)
          {
            if (CanGoToNext(m_wizardStep))
            {
              SetWizard(++m_wizardStep);
            }
          }
          else if(m_wizardStep == m_wizard.Count - 1)
          {
            if (CanGoToNext(m_wizardStep))
            {
              // Cleared so that Shipment rebuilds from the final input rather than returning an
              // earlier build.
              m_createdShipment = null;
              DialogResult = DialogResult.OK;
            }
          }
        }
        /// <summary>
        /// Matches btnCancel's designer DialogResult, so the dialog closes with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
          DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Fills the selected prototype in place: a new Guid, type properties from its control,
        /// trimmed name and description, and products appended to its list. Returns null when no
        /// type is selected.
        /// </summary>
        private Shipment CreateShipment()
        {
          Shipment retVal = null;
          if (m_shipment != null)
          {
            if (m_shipmentCtrl != null)
            {
              retVal = m_shipment;
              retVal.Guid = Guid.NewGuid();
              m_shipmentCtrl.GetShipmentPropertis(retVal);
              retVal.Name = txtShipmentName.Text.Trim();
              retVal.Description = txtShipmentDescription.Text.Trim();
              retVal.Products.AddRange(albumTypesCtrl1.Products);
            }
          }
          return retVal;
        }
        /// <summary>
        /// Builds once and caches, so repeated reads return the same object without appending
        /// Products again.
        /// </summary>
        public Shipment Shipment
        {
          get
          {
            if (m_createdShipment == null)
            {
              m_createdShipment = CreateShipment();
            }
            return m_createdShipment;
          }
        }
        /// <summary>
        /// Adds the drop-shadow class style at run time. If the global texts are right-to-left, it
        /// also sets mirrored window styles and the matching form properties.
        /// </summary>
        protected override CreateParams CreateParams
        {
          get
          {
            CreateParams cp = base.CreateParams;
            if (!this.DesignMode)
            {
              cp.ClassStyle |= CS_DROPSHADOW;
              if (ApplicationTexts.Global != null)
              {
                if (ApplicationTexts.Global.RightToLeft)
                {
                  cp.ExStyle |= WS_EX_NOINHERITLAYOUT | WS_EX_LAYOUTRTL;
                  RightToLeft = RightToLeft.Yes;
                  RightToLeftLayout = true;
                }
              }
            }
            return cp;
          }
        }
        /// <summary>
        /// Lists only regular groups in the combo; a blank choice stands for the common group,
        /// matching the name validator.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
          base.OnLoad(e);
          cmbShipmentGroups.Items.Clear();
        if(ShipmentGroups != null)
        {
          List<ShipmentGroup> groups = ShipmentEngine.GetRegularShipmentGroups(ShipmentGroups);
          foreach (ShipmentGroup group in groups)
          {
            cmbShipmentGroups.Items.Add(group.GroupName);
          }
        }
        }
    }
}
