/*
 * Shows shipment groups in an editable dialog. Each shipment becomes a row of a details ListView,
 * filed under a ListViewGroup named after its group. The user can add, edit, delete and reorder
 * shipments, and can rename, delete and reorder groups through popup menus. Most edits go through
 * a round trip: GetShipments reads the view back into ShipmentGroup objects, the view is cleared,
 * and SetShipments refills it, so row order and group order follow the model. OnLoad turns
 * AlbumTypes into the m_albumTypes dictionary that every row's tooltip text is built from. On an
 * OK close, Shipments is replaced with the groups read back from the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Shipment
{
    /// <summary>
    /// The caller sets AlbumTypes and Shipments before the form loads. After it closes with OK,
    /// Shipments holds a new list built from the rows, while the list the caller passed in is left
    /// as it was.
    /// </summary>
    public class ShipmentDlg: Form
    {
        #region Win32 API implementation
        /*
         * http://support.microsoft.com/kb/134629
         *
         * When no visual style is applied, the window shows a 3-D drop shadow. 
         * You can set the CS_DROPSHADOW style bit, in which case the system adds 
         * the shadow around the window. To do so, override the CreateParams 
         * getter and return the Win32 style to apply. The relevant code for C# 
         * is:
         */
        private const int CS_DROPSHADOW = 0x00020000;

        /*
         * http://msdn.microsoft.com/en-us/library/ms633591.aspx
         *
         * WS_EX_LAYOUTRTL Version 4.10. 
         * The window has right-to-left layout. 
         * The horizontal origin of the window is on the right edge. 
         * Text and other graphical elements are laid out from right to left.
         */
        private const int WS_EX_LAYOUTRTL = 0x00400000;

        /*
         * http://msdn.microsoft.com/en-us/library/ms633591.aspx
         *
         * WS_EX_NOINHERITLAYOUT Version 4.10. 
         * Disables inheritance of window layout direction when the window 
         * is assigned a parent. By default, a child window inherits the 
         * window layout direction of its parent. 
         */
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

        #endregion
        #region Scroll bar Win 32 API
        private const int SB_HORZ = 0x0;
        private const int SB_VERT = 0x1;
        private const int SB_CTL = 0x2;
        private const int SB_BOTH = 0x3;

        public struct SCROLLINFO
        {
            public uint cbSize;
            public uint fMask;
            public int nMin;
            public int nMax;
            public uint nPage;
            public int nPos;
            public int nTrackPos;
        }
        [DllImport("user32.dll")]
        static extern bool GetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO ScrollInfo);

        [DllImport("user32.dll")]
        static extern int SetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO lpsi, bool fRedraw);
        #endregion
        #region WinForm Designer generated code
        /// <summary>
        /// Localized strings replace the designer captions, so this must run after
        /// InitializeComponent has created the controls. The form is then passed to
        /// VersionManagementBaseDlg.SetRightToLeft.
        /// </summary>
        public ShipmentDlg()
        {
            InitializeComponent();
            // The chained assignment gives the window title and the caption label the same
            // localized text.
            Text = lblCaption.Text = ApplicationTexts.Global.Text(61565);
            btnAddShipment.Text = ApplicationTexts.Global.Text(61566);
            btnDelete.Text = ApplicationTexts.Global.Text(61567);
            btnUp.Text = ApplicationTexts.Global.Text(61568);
            btnDown.Text = ApplicationTexts.Global.Text(61569);
            btnEditGroupName.Text = ApplicationTexts.Global.Text(61570);
            btnDeleteGroup.Text = ApplicationTexts.Global.Text(61571);
            btnMoveGroupUp.Text = ApplicationTexts.Global.Text(61572);
            btnMoveGroupDown.Text = ApplicationTexts.Global.Text(61573);
            btnOk.Text = ApplicationTexts.Global.Text(61574);
            btnCancel.Text = ApplicationTexts.Global.Text(61575);
            VersionManagementBaseDlg.SetRightToLeft(this);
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.btnAddShipment = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnMoveGroupDown = new System.Windows.Forms.Button();
            this.btnMoveGroupUp = new System.Windows.Forms.Button();
            this.btnDeleteGroup = new System.Windows.Forms.Button();
            this.btnEditGroupName = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCaption = new System.Windows.Forms.Panel();
            this.lblCaption = new System.Windows.Forms.Label();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.pnlCaption.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.AutoArrange = false;
            this.listView1.CausesValidation = false;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(718, 477);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // btnAddShipment
            // 
            this.btnAddShipment.Location = new System.Drawing.Point(3, 3);
            this.btnAddShipment.Name = "btnAddShipment";
            this.btnAddShipment.Size = new System.Drawing.Size(136, 26);
            this.btnAddShipment.TabIndex = 0;
            this.btnAddShipment.Text = "Add Shipment";
            this.btnAddShipment.UseVisualStyleBackColor = true;
            this.btnAddShipment.Click += new System.EventHandler(this.btnAddShipment_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(3, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 26);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(96, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(3, 35);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(136, 26);
            this.btnDown.TabIndex = 1;
            this.btnDown.Text = "Move Shipment Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(3, 3);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(136, 26);
            this.btnUp.TabIndex = 0;
            this.btnUp.Text = "Move Shipment Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnMoveGroupDown
            // 
            this.btnMoveGroupDown.Location = new System.Drawing.Point(3, 35);
            this.btnMoveGroupDown.Name = "btnMoveGroupDown";
            this.btnMoveGroupDown.Size = new System.Drawing.Size(136, 26);
            this.btnMoveGroupDown.TabIndex = 1;
            this.btnMoveGroupDown.Text = "Move Group Down";
            this.btnMoveGroupDown.UseVisualStyleBackColor = true;
            this.btnMoveGroupDown.Click += new System.EventHandler(this.btnMoveGroupDown_Click);
            // 
            // btnMoveGroupUp
            // 
            this.btnMoveGroupUp.Location = new System.Drawing.Point(3, 3);
            this.btnMoveGroupUp.Name = "btnMoveGroupUp";
            this.btnMoveGroupUp.Size = new System.Drawing.Size(136, 26);
            this.btnMoveGroupUp.TabIndex = 0;
            this.btnMoveGroupUp.Text = "Move Group Up";
            this.btnMoveGroupUp.UseVisualStyleBackColor = true;
            this.btnMoveGroupUp.Click += new System.EventHandler(this.btnMoveGroupUp_Click);
            // 
            // btnDeleteGroup
            // 
            this.btnDeleteGroup.Location = new System.Drawing.Point(3, 35);
            this.btnDeleteGroup.Name = "btnDeleteGroup";
            this.btnDeleteGroup.Size = new System.Drawing.Size(136, 26);
            this.btnDeleteGroup.TabIndex = 1;
            this.btnDeleteGroup.Text = "Delete Group";
            this.btnDeleteGroup.UseVisualStyleBackColor = true;
            this.btnDeleteGroup.Click += new System.EventHandler(this.btnDeleteGroup_Click);
            // 
            // btnEditGroupName
            // 
            this.btnEditGroupName.Location = new System.Drawing.Point(3, 3);
            this.btnEditGroupName.Name = "btnEditGroupName";
            this.btnEditGroupName.Size = new System.Drawing.Size(136, 26);
            this.btnEditGroupName.TabIndex = 0;
            this.btnEditGroupName.Text = "Edit Group Name";
            this.btnEditGroupName.UseVisualStyleBackColor = true;
            this.btnEditGroupName.Click += new System.EventHandler(this.btnEditGroupName_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.btnAddShipment, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnDelete, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(142, 64);
            this.tableLayoutPanel1.TabIndex = 32;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(3, 35);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(136, 26);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Delete Shipment";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btnDown, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnUp, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 73);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(142, 64);
            this.tableLayoutPanel2.TabIndex = 33;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.btnEditGroupName, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnDeleteGroup, 0, 1);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 149);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(142, 64);
            this.tableLayoutPanel3.TabIndex = 34;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Controls.Add(this.btnMoveGroupDown, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.btnMoveGroupUp, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 219);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(142, 64);
            this.tableLayoutPanel4.TabIndex = 35;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel4, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(727, 3);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 4;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(148, 286);
            this.tableLayoutPanel5.TabIndex = 36;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel6.AutoSize = true;
            this.tableLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this.btnOk, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.btnCancel, 1, 0);
            this.tableLayoutPanel6.Location = new System.Drawing.Point(695, 492);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(186, 32);
            this.tableLayoutPanel6.TabIndex = 37;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.AutoSize = true;
            this.tableLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.Controls.Add(this.listView1, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel5, 1, 0);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.Size = new System.Drawing.Size(878, 483);
            this.tableLayoutPanel7.TabIndex = 38;
            // 
            // pnlCaption
            // 
            this.pnlCaption.BackColor = System.Drawing.Color.White;
            this.pnlCaption.Controls.Add(this.lblCaption);
            this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaption.Location = new System.Drawing.Point(0, 0);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Size = new System.Drawing.Size(886, 84);
            this.pnlCaption.TabIndex = 39;
            this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCaption.Location = new System.Drawing.Point(13, 12);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(864, 60);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Shipment";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.AutoSize = true;
            this.tableLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel7, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel6, 0, 1);
            this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 84);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 2;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.Size = new System.Drawing.Size(884, 527);
            this.tableLayoutPanel8.TabIndex = 40;
            // 
            // ShipmentDlg
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(886, 610);
            this.Controls.Add(this.tableLayoutPanel8);
            this.Controls.Add(this.pnlCaption);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ShipmentDlg";
            this.Text = "Shipment";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.pnlCaption.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Design

        /// <summary>
        /// Backing field for AlbumTypes.
        /// </summary>
        private System.Collections.Generic.List<AlbumTypeTagData> jb;
        /// <summary>
        /// OnLoad reads this list to build m_albumTypes, and the add and edit dialogs receive it as
        /// is. If it is null at load time, m_albumTypes stays null.
        /// </summary>
        public System.Collections.Generic.List<AlbumTypeTagData> AlbumTypes
        {
            get { return jb; }
            set { jb = value; }
        }
        /// <summary>
        /// Backing field for Shipments.
        /// </summary>
        private System.Collections.Generic.List<ShipmentGroup> jc;
        /// <summary>
        /// Read once in OnLoad to fill the view. It is reassigned in OnClosing when the dialog
        /// closes with OK.
        /// </summary>
        public System.Collections.Generic.List<ShipmentGroup> Shipments
        {
            get { return jc; }
            set { jc = value; }
        }
        /// <summary>
        /// Forwards to the static ShipmentEngine.CurrencySymbol, so setting it changes the symbol
        /// for every user of ShipmentEngine and not only for this dialog. SetShipment passes it to
        /// GetPriceDescription for the price column.
        /// </summary>
        public string CurrencySymbol
        {
            get
            {
                return ShipmentEngine.CurrencySymbol;
            }
            set
            {
                ShipmentEngine.CurrencySymbol = value;
            }
        }
        /// <summary>
        /// Outside the designer, the drop-shadow class style is always added. The mirrored-layout
        /// extended styles and the RightToLeft properties are added only when
        /// ApplicationTexts.Global exists and reports right-to-left text.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                if (!this.DesignMode)
                {
                    createParams.ClassStyle |= ShipmentDlg.CS_DROPSHADOW;

                    if (ApplicationTexts.Global != null)
                    {
                        if (ApplicationTexts.Global.RightToLeft)
                        {
                            createParams.ExStyle |= ShipmentDlg.WS_EX_LAYOUTRTL | ShipmentDlg.WS_EX_NOINHERITLAYOUT;
                            this.RightToLeft = RightToLeft.Yes;
                            // OnToolTip_Draw reads RightToLeftLayout later to pick right-aligned,
                            // right-to-left text flags.
                            this.RightToLeftLayout = true;
                        }
                    }
                }
                return createParams;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds the view from scratch: it clears columns, rows and groups, attaches a new
        /// owner-drawn tooltip, adds three localized columns, fills the rows with SetShipments and
        /// then sizes the columns. OnLoad calls it once with listView1.
        /// </summary>
        private void BuildShipmentsView(ListView listView, System.Collections.Generic.List<ShipmentGroup> shipmentGroups, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            // First, clear the listview, just in case this
            // is not the first time we are loading it.
            listView.Columns.Clear();
            listView.Items.Clear();
            // Groups are cleared too, so SetShipments recreates them in the order the shipment
            // groups are listed.
            listView.Groups.Clear();
            // Now, construct a few options on the listview.
            // First, set the view to Details, or else you
            // will not see the column heading
            listView.View = View.Details;
            // This makes it easier to select an entire row
            // instead of one cell
            listView.FullRowSelect = true;

            m_toolTip = new System.Windows.Forms.ToolTip();
            // Owner drawing makes the Popup handler set the tooltip size and the Draw handler
            // paint it, both with the enlarged bold font.
            m_toolTip.OwnerDraw = true;

            m_toolTip.Popup += new PopupEventHandler(toolTip_Popup);
            m_toolTip.Draw += new DrawToolTipEventHandler(toolTip_Draw);
            // The tooltip is stored in the view's Tag. The hover handler checks that Tag holds a
            // ToolTip before it uses m_toolTip.
            listView.Tag = m_toolTip;

            listView.ItemMouseHover += new ListViewItemMouseHoverEventHandler(listView_ItemMouseHover);

            listView.HeaderStyle = ColumnHeaderStyle.Clickable;
            listView.Columns.Add(ApplicationTexts.Global.Text(61576));
            listView.Columns.Add(ApplicationTexts.Global.Text(61577));
            listView.Columns.Add(ApplicationTexts.Global.Text(61578));
            // This final step just displays all of the info on 
            // the form.
            SetShipments(listView, shipmentGroups, albumTypes);

            // When at least one row exists, each column is sized to its header text. An empty view
            // uses ColumnContent instead.
            ColumnHeaderAutoResizeStyle autoResizeStyle =
                listView.Items.Count > 0 ?
                ColumnHeaderAutoResizeStyle.HeaderSize :
                ColumnHeaderAutoResizeStyle.ColumnContent;

            foreach (ColumnHeader columnHeader in listView.Columns)
            {
                columnHeader.AutoResize(autoResizeStyle);
            }

        }
        /// <summary>
        /// Appends to shipmentGroup.Items, in collection order, the Shipment found in each item's
        /// Tag. Items whose Tag is null or of another type are skipped. The same Shipment instances
        /// are added, so the group and the row share them.
        /// </summary>
        private static void GetShipmen(ShipmentGroup shipmentGroup, ListView.ListViewItemCollection items)
        {
            Shipment shipment;
            foreach (ListViewItem item in items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag is Shipment)
                    {
                        shipment = item.Tag as Shipment;
                        shipmentGroup.Items.Add(shipment);
                    }
                }
            }
        }
        /// <summary>
        /// Appends to the caller's list without clearing it. When the view has groups, each
        /// non-empty ListViewGroup becomes one ShipmentGroup, in group order, so any round trip
        /// through this method drops groups that have no rows. Without groups, all rows go into a
        /// single common group.
        /// </summary>
        public static void GetShipments(ListView listView, System.Collections.Generic.List<ShipmentGroup> shipmentGroups)
        {
            ShipmentGroup shipmentGroup;

            if (listView.Groups.Count > 0)
            {
                foreach (ListViewGroup group in listView.Groups)
                {
                    if (group.Items.Count > 0)
                    {
                        shipmentGroup = null;
                        // The header is compared with the common-group name ignoring case and
                        // culture. A match becomes a common group; any other header becomes a
                        // regular group named after it.
                        if (string.Compare(group.Header, ShipmentEngine.LIST_VIEW_COMMON_GROUP_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            shipmentGroup = ShipmentEngine.CreateCommonShipmentGroup();
                        }
                        else
                        {
                            shipmentGroup = ShipmentEngine.CreateRegularShipmentGroup(group.Header);
                        }
                        GetShipmen(shipmentGroup, group.Items);
                        shipmentGroups.Add(shipmentGroup);
                    }
                }
            }
            else
            {
                shipmentGroup = ShipmentEngine.CreateCommonShipmentGroup();
                GetShipmen(shipmentGroup, listView.Items);
                shipmentGroups.Add(shipmentGroup);
            }
        }
        #region Tool Tip
        /// <summary>
        /// Padding in pixels on each side of the tooltip text. Popup adds it and Draw subtracts it,
        /// so the two agree. For example, text measured at 120x18 gives a 124x22 tooltip, which
        /// Draw insets back to a 120x18 text rectangle.
        /// </summary>
        private static int THICKNESS = 2;

        /// <summary>
        /// Acts only for rows that carry a Shipment. The tooltip is set on the whole ListView
        /// rather than on the row, so Popup and Draw find the row again from the mouse position
        /// through GetListViewItem.
        /// </summary>
        private void listView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            if (e.Item.ListView.Tag != null)
            {
                if (e.Item.ListView.Tag is ToolTip)
                {
                    if (e.Item.Tag != null)
                    {
                        if (e.Item.Tag is Shipment)
                        {
                            // Removing the previous assignment makes the tooltip show the text of
                            // the newly hovered row.
                            m_toolTip.RemoveAll();
                            m_toolTip.SetToolTip(e.Item.ListView, e.Item.ToolTipText);
                        }
                    }
                }
            }
        }

        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            OnToolTip_Draw(sender, e);
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            OnToolTip_Popup(sender, e);
        }
        /// <summary>
        /// Uses the same family as the given font, two points larger and bold; a 9 pt font gives 11
        /// pt bold. The caller owns the new Font, and both callers dispose it with using.
        /// </summary>
        private static Font CreateToolTipFont(Font pattern)
        {
            return new Font
            (
                pattern.Name,
                pattern.SizeInPoints + 2,
                FontStyle.Bold
            );
        }
        /// <summary>
        /// Builds one line for each product key found in albumTypes, as "name, product, cover". The
        /// cover text is string 462 for SinglePage binding and string 461 otherwise. Unknown keys
        /// are skipped. Trim drops the final line break, so a shipment with no matching keys yields
        /// an empty string and its tooltip popup is cancelled.
        /// </summary>
        private static string GetToolTipText(Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            string text = string.Empty;
            AlbumTypeData albumTypeData;
            string albumTypeName, albumProductName, coverTypeString, description, toolTipText;

            foreach (string key in shipment.Products)
            {
                if (albumTypes.ContainsKey(key))
                {
                    albumTypeData = albumTypes[key];

                    albumTypeName = albumTypeData.Name;
                    albumProductName = AlbumProductNameConvertor.ToString(albumTypeData.AlbumProductType);
                    coverTypeString = string.Empty;
                    if (albumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
                        coverTypeString = ApplicationTexts.Global.Text(462);
                    else
                        coverTypeString = ApplicationTexts.Global.Text(461);
                    description = albumTypeData.Description.Replace("\r\n", " ");

                    toolTipText = string.Format("{0}, {1}, {2}", albumTypeName, albumProductName, coverTypeString);
                    text += toolTipText + "\r\n";
                }
            }
            return text.Trim();
        }
        /// <summary>
        /// Returns the row under the current cursor position only when the control is a ListView,
        /// the pointer lies inside that row's bounds, and the row's Tag is a Shipment. In every
        /// other case it returns null.
        /// </summary>
        private static ListViewItem GetListViewItem(Control control)
        {
            ListViewItem listViewItem = null;
            if (control is ListView)
            {
                ListView listView = control as ListView;
                Point mousePoint = listView.PointToClient(Control.MousePosition);
                ListViewItem itemUnderMouse = listView.GetItemAt(mousePoint.X, mousePoint.Y);
                if (itemUnderMouse != null)
                {
                    Rectangle itemBounds = itemUnderMouse.Bounds;
                    // Shrinks the bounds by one pixel on every side: bounds at (0,0) of size
                    // 100x20 become (1,1) of size 98x18, so a pointer on the outer edge does not
                    // count as inside.
                    itemBounds.Inflate(-1, -1);
                    if (itemBounds.Contains(mousePoint))
                    {
                        if (itemUnderMouse.Tag is Shipment)
                        {
                            listViewItem = itemUnderMouse;
                        }
                    }
                }
            }
            return listViewItem;

        }
        /// <summary>
        /// Finds the row again under the mouse. If that row has tooltip text, it paints the
        /// background, then the text in the bold font inset by THICKNESS, then the border.
        /// </summary>
        private void OnToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            ListViewItem item = GetListViewItem(e.AssociatedControl);

            if (item != null)
            {
                if (!string.IsNullOrEmpty(item.ToolTipText))
                {
                    e.DrawBackground();

                    using (Font toolTipFont = CreateToolTipFont(item.Font))
                    {
                        TextFormatFlags flags = TextFormatFlags.NoFullWidthCharacterBreak | TextFormatFlags.VerticalCenter;
                        // With mirrored layout, the text is right-aligned and drawn right to left.
                        if (RightToLeftLayout)
                        {
                            flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                        }
                        else
                        {
                            flags |= TextFormatFlags.NoFullWidthCharacterBreak | TextFormatFlags.VerticalCenter;
                        }
                        // The rectangle is inset by THICKNESS on every side, which undoes the
                        // padding that Popup added to the size.
                        Rectangle bounds = new Rectangle(e.Bounds.X + THICKNESS, e.Bounds.Y + THICKNESS, e.Bounds.Width - (2 * THICKNESS), e.Bounds.Height - (2 * THICKNESS));
                        TextRenderer.DrawText(e.Graphics, item.ToolTipText, toolTipFont, bounds, SystemColors.ControlText, flags);
                    }
                    e.DrawBorder();
                }
            }
        }
        /// <summary>
        /// Cancels the popup unless the cursor is over a Shipment row with tooltip text. Otherwise
        /// it sizes the tooltip to the measured text plus THICKNESS on each side, using the same
        /// font as Draw so the text fits.
        /// </summary>
        private void OnToolTip_Popup(object sender, PopupEventArgs e)
        {
            // Starts as cancelled, so any failed check suppresses the tooltip.
            bool cancel = true;

            if (sender is ToolTip)
            {
                ToolTip toolTip = sender as ToolTip;
                ListViewItem item = GetListViewItem(e.AssociatedControl);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.ToolTipText))
                    {
                        cancel = false;
                        using (Font toolTipFont = CreateToolTipFont(item.Font))
                        {
                            Size size = TextRenderer.MeasureText
                            (
                                item.ToolTipText,
                                toolTipFont
                            );
                            e.ToolTipSize = new Size(size.Width + (2 * THICKNESS), size.Height + (2 * THICKNESS));
                        }
                    }
                }
            }
            e.Cancel = cancel;
        }
        #endregion
        /// <summary>
        /// Rewrites an existing row in place and does not add it to a view. The row shows the name,
        /// then the factory text or a blank, then the price description. Its tooltip text comes
        /// from albumTypes, and its Tag is set to the shipment that GetShipments later reads back.
        /// </summary>
        public static ListViewItem SetShipment(ListViewItem listViewItem, Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            listViewItem.SubItems.Clear();
            listViewItem.Text = shipment.Name;
            // When ShipmentFactory returns null, an empty column is still added so the price stays
            // in the third column.
            ShipmentFactoryItem factoryItem = ShipmentFactory.GetItem(shipment);
            if (factoryItem != null)
            {
                listViewItem.SubItems.Add(factoryItem.Text);
            }
            else
            {
                listViewItem.SubItems.Add(string.Empty);
            }
            listViewItem.SubItems.Add(shipment.GetPriceDescription(ShipmentEngine.CurrencySymbol));
            listViewItem.ToolTipText = GetToolTipText(shipment, albumTypes);
            listViewItem.Tag = shipment;
            return listViewItem;
        }
        /// <summary>
        /// Fills the row with the overload above and then appends it to the view.
        /// </summary>
        public static ListViewItem SetShipment(ListView listView, ListViewItem listViewItem, Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            SetShipment(listViewItem, shipment, albumTypes);
            listView.Items.Add(listViewItem);
            return listViewItem;
        }
        /// <summary>
        /// The group is assigned before the row is added to the view, so the row is listed under
        /// that group.
        /// </summary>
        public static ListViewItem SetShipment(ListView listView, ListViewGroup listViewGroup, Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            ListViewItem listViewItem = new ListViewItem();
            listViewItem.Group = listViewGroup;
            return SetShipment(listView, listViewItem, shipment, albumTypes);
        }
        /// <summary>
        /// Obtains the ListViewGroup for groupName from ShipmentEngine.AddListViewGroup and then
        /// adds the row to it.
        /// </summary>
        public static ListViewItem SetShipment(ListView listView, string groupName, Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            ListViewGroup listViewGroup;

            listViewGroup = ShipmentEngine.AddListViewGroup(listView, groupName);
            return SetShipment(listView, listViewGroup, shipment, albumTypes);
        }
        /// <summary>
        /// Files the row under the shipment group's GroupName.
        /// </summary>
        public static ListViewItem SetShipment(ListView listView, ShipmentGroup shipmentGroup, Shipment shipment, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            return SetShipment(listView, shipmentGroup.GroupName, shipment, albumTypes);
        }
        /// <summary>
        /// Adds one row per shipment, group by group, in list order. A null list adds nothing. It
        /// does not clear the view, so callers clear it first.
        /// </summary>
        public static void SetShipments(ListView listView, System.Collections.Generic.List<ShipmentGroup> shipmentGroups, System.Collections.Generic.Dictionary<string, AlbumTypeData> albumTypes)
        {
            if (shipmentGroups != null)
            {
                shipmentGroups.ForEach
                (
                    delegate(ShipmentGroup shipmentGroup)
                    {
                        shipmentGroup.Items.ForEach
                        (
                            delegate(Shipment shipment)
                            {
                                SetShipment(listView, shipmentGroup, shipment, albumTypes);
                            }
                        );
                    }
                );
            }
        }
        /// <summary>
        /// Target position within the row's group, or within the whole view for an ungrouped row.
        /// For example, the third row of a group (position 2) targets 1, and the first row targets
        /// -1.
        /// </summary>
        private int GetMoveUpIndex(ListViewItem item)
        {
            return (item.Group != null ? item.Group.Items : item.ListView.Items).IndexOf(item) - 1;
        }
        /// <summary>
        /// A target of -1 means the row is already first and cannot move up.
        /// </summary>
        private bool CanMoveUpToIndex(ListViewItem item, int toIndex)
        {
            return toIndex >= 0;
        }
        /// <summary>
        /// Target position one below the current one in the same collection GetMoveUpIndex uses.
        /// </summary>
        private int GetMoveDownIndex(ListViewItem item)
        {
            return (item.Group != null ? item.Group.Items : item.ListView.Items).IndexOf(item) + 1;
        }
        /// <summary>
        /// Valid only while the target is inside the collection. In a group of three, the last row
        /// (position 2) targets 3, which is rejected.
        /// </summary>
        private bool CanMoveDownToIndex(ListViewItem item, int toIndex)
        {
            return toIndex <= (item.Group != null ? item.Group.Items : item.ListView.Items).Count - 1;
        }
        /// <summary>
        /// These two delegates let MoveListViewItem serve both directions with one body.
        /// </summary>
        private delegate int GetMoveToIndex(ListViewItem listViewItem);
        private delegate bool CanMoveToIndex(ListViewItem listViewItem, int toIndex);
        /// <summary>
        /// Moves a row one place if the target position is valid. A grouped row is reordered inside
        /// its group's Items, and the view is then rebuilt so the display follows the group order.
        /// An ungrouped row is reordered directly in listView.Items. Afterwards the view gets focus
        /// and the moved row is scrolled into view.
        /// </summary>
        private void MoveListViewItem(ListViewItem listViewItem, GetMoveToIndex getMoveToIndex, CanMoveToIndex canMoveToIndex)
        {
            ListView listView;
            int newIndex;
            int fromIndex;
            ListViewGroup listViewGroup;

            listView = listViewItem.ListView;
            if (listView != null)
            {
                fromIndex = listViewItem.Index;
                newIndex = getMoveToIndex(listViewItem);
                if (canMoveToIndex(listViewItem, newIndex))
                {
                    if (listViewItem.Group != null)
                    {
                        listViewGroup = listViewItem.Group;
                        var oIndex = listViewGroup.Items.IndexOf(listViewItem);
                        listViewGroup.Items.RemoveAt(oIndex);
                        listViewGroup.Items.Insert(newIndex, listViewItem);
                        // Rebuilding replaces the rows, so the row now at newIndex in the group is
                        // found again through its view-wide Index and selected.
                        RefreshShipmentstView(listView);
                        fromIndex = listViewGroup.Items[newIndex].Index;
                        listView.Items[fromIndex].Selected = true;
                    }
                    else
                    {
                        listViewGroup = listViewItem.Group;
                        // In this branch, fromIndex is the row's position in listView.Items, which
                        // is the same collection that GetMoveToIndex counted in.
                        listView.Items.RemoveAt(fromIndex);
                        listView.Items.Insert(newIndex, listViewItem);
                        fromIndex = newIndex;
                    }
                    listView.Focus();
                    // Scrolls only when the row's bounds are not fully inside the client area.
                    if (!listView.ClientRectangle.Contains(listView.Items[fromIndex].Bounds))
                    {
                        listView.EnsureVisible(fromIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Moves the row one place toward the top of its group.
        /// </summary>
        private void MoveUp(ListViewItem listViewItem)
        {
            MoveListViewItem
            (
                listViewItem,
                delegate(ListViewItem item)
                {
                    return GetMoveUpIndex(item);
                },
                delegate(ListViewItem item, int toIndex)
                {
                    return CanMoveUpToIndex(item, toIndex);
                }
            );
        }
        /// <summary>
        /// Moves the row one place toward the bottom of its group.
        /// </summary>
        private void MoveDown(ListViewItem listViewItem)
        {
            MoveListViewItem
            (
                listViewItem,
                delegate(ListViewItem item)
                {
                    return GetMoveDownIndex(item);
                },
                delegate(ListViewItem item, int toIndex)
                {
                    return CanMoveDownToIndex(item, toIndex);
                }
            );
        }
        /// <summary>
        /// Both buttons are enabled only for a single selection that can move in that direction. No
        /// selection or several selected rows disable both.
        /// </summary>
        private void EnableMoveCtrls(ListView listView, Button up, Button down)
        {
            bool moveUp = false, moveDown = false;

            if (listView.SelectedItems.Count == 1)
            {
                ListViewItem item = listView.SelectedItems[0];
                moveUp = CanMoveUpToIndex(item, GetMoveUpIndex(item));
                moveDown = CanMoveDownToIndex(item, GetMoveDownIndex(item));
            }
            up.Enabled = moveUp;
            down.Enabled = moveDown;
        }
        /// <summary>
        /// Treats the view as having a common group when its last group has a null or empty header.
        /// The menu builders use this to leave that group out.
        /// </summary>
        private bool HasCommonGroup(ListView listView)
        {
            bool commonGroupExists = false;

            if (listView.Groups != null)
            {
                if (listView.Groups.Count > 0)
                {
                    ListViewGroup listViewGroup = listView.Groups[listView.Groups.Count - 1];
                    if (string.IsNullOrEmpty(listViewGroup.Header))
                    {
                        commonGroupExists = true;
                    }
                }
            }
            return commonGroupExists;
        }
        /// <summary>
        /// Round trip that clears only the rows and keeps the existing ListViewGroup objects, so
        /// MoveListViewItem can keep using its group.
        /// </summary>
        private void RefreshShipmentstView(ListView view)
        {
            System.Collections.Generic.List<ShipmentGroup> shipmentGroup = new System.Collections.Generic.List<ShipmentGroup>();
            GetShipments(view, shipmentGroup);
            view.Items.Clear();
            SetShipments(view, shipmentGroup, m_albumTypes);
        }
        /// <summary>
        /// Delete and rename are enabled when at least one named group exists. Moving groups needs
        /// at least three named groups. For example, groups [A, B, ""] give a count of 3 with a
        /// common group: 3 &gt; 1 enables delete and rename, and 3 &gt; 3 disables moving.
        /// </summary>
        private void EnableGroupCtrls(ListView view)
        {
            btnDeleteGroup.Enabled = view.Groups != null ? view.Groups.Count > (HasCommonGroup(view) ? 1 : 0) : false;
            btnEditGroupName.Enabled = view.Groups != null ? view.Groups.Count > (HasCommonGroup(view) ? 1 : 0) : false;
            btnMoveGroupDown.Enabled = view.Groups != null ? view.Groups.Count > (HasCommonGroup(view) ? (1 + 2) : 2) : false;
            btnMoveGroupUp.Enabled = view.Groups != null ? view.Groups.Count > (HasCommonGroup(view) ? (1 + 2) : 2) : false;
        }
        /// <summary>
        /// Round trip that clears the groups as well, so the rebuilt groups follow the
        /// ShipmentGroup order read from the view and empty groups disappear. Exceptions are
        /// written to debug output and swallowed, leaving the view as far as it got.
        /// </summary>
        private void RefreshListView(ListView view)
        {
            try
            {
                System.Collections.Generic.List<ShipmentGroup> shipmentGroups = new System.Collections.Generic.List<ShipmentGroup>();
                GetShipments(view, shipmentGroups);
                view.Items.Clear();
                view.Groups.Clear();
                SetShipments(view, shipmentGroups, m_albumTypes);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Swaps the group with its lower neighbour; for example, moving A in [A, B, C] gives [B,
        /// A, C]. There is no bounds check, so BuildGroupDownMenu only offers groups that have a
        /// group below them. The rebuild reorders the rows to match, and BeginUpdate defers
        /// repainting until EndUpdate.
        /// </summary>
        private void MoveGroupDown(ListViewGroup group)
        {
            ListView ListView = group.ListView;
            int index = ListView.Groups.IndexOf(group);
            ListView.BeginUpdate();
            ListView.Groups.RemoveAt(index);
            ListView.Groups.Insert(++index, group);
            RefreshListView(ListView);
            ListView.EndUpdate();
        }
        /// <summary>
        /// Mirror of MoveGroupDown; for example, moving C in [A, B, C] gives [A, C, B].
        /// BuildGroupUpMenu never offers the first group, so the index stays at zero or above.
        /// </summary>
        private void MoveGroupUp(ListViewGroup group)
        {
            ListView ListView = group.ListView;
            int index = ListView.Groups.IndexOf(group);
            ListView.BeginUpdate();
            ListView.Groups.RemoveAt(index);
            ListView.Groups.Insert(--index, group);
            RefreshListView(ListView);
            ListView.EndUpdate();
        }
        /// <summary>
        /// Removes the group's rows from the view starting with the last one, so the positions of
        /// the rows still to be removed stay valid. It then removes the group, rebuilds the view
        /// and updates the group buttons.
        /// </summary>
        private void DeleteGroup(ListViewGroup group)
        {
            ListView listView = group.ListView;
            listView.BeginUpdate();
            for (int i = group.Items.Count - 1; i >= 0; i--)
            {
                listView.Items.Remove(group.Items[i]);
            }
            listView.Groups.Remove(group);
            RefreshListView(listView);
            EnableGroupCtrls(listView);
            listView.EndUpdate();
        }
        /// <summary>
        /// Collects the other groups' headers, skipping any that equal the current name ignoring
        /// case, and asks for a new name. The validator rejects an empty name and any name that
        /// matches another group ignoring case. For example, when renaming North beside South,
        /// "south" is rejected and "NORTH" is accepted. Only the header changes; GetShipments later
        /// turns that header into the group's name.
        /// </summary>
        private void EditGroup(ListViewGroup group)
        {
            ListView listView = group.ListView;
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (ListViewGroup grp in group.ListView.Groups)
            {
                if (string.Compare(grp.Header, group.Header, true, CultureInfo.InvariantCulture) == 0)
                {
                    continue;
                }
                names.Add(grp.Header);
            }
            listView.BeginUpdate();

            EnterDataDlg dlg = new EnterDataDlg();
            dlg.Text = ApplicationTexts.Global.Text(61579);
            dlg.DataCaption = ApplicationTexts.Global.Text(61580);
            dlg.Value = group.Header;
            dlg.Validator = delegate(string value)
            {
                bool isValid = true;
                if (!string.IsNullOrEmpty(value))
                {
                    foreach (string name in names)
                    {
                        if (string.Compare(value, name, true, CultureInfo.InvariantCulture) == 0)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
                return isValid;
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                group.Header = dlg.Value;
            }
            listView.EndUpdate();
        }

        /// <summary>
        /// Offers each group that has a group below it, leaving out the last named group and the
        /// trailing common group. For [A, B, C, ""], the count is 2, so A and B are listed. Each
        /// menu item carries its group in Tag, and clicking it calls MoveGroupDown. With fewer than
        /// two groups the menu is empty.
        /// </summary>
        private ContextMenu BuildGroupDownMenu(ListView listVeiw)
        {
            ContextMenu menu = new ContextMenu();
            int count;
            ListViewGroup group;
            MenuItem menuItem;

            if (listVeiw.Groups != null)
            {
                if (listVeiw.Groups.Count > 1)
                {
                    count = (HasCommonGroup(listVeiw)) ? (listVeiw.Groups.Count - 2) : (listVeiw.Groups.Count - 1);
                    for (int i = 0; i < count; i++)
                    {
                        group = listVeiw.Groups[i];

                        menuItem = new MenuItem();
                        menuItem.Text = menuItem.Text = string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(61581), group.Header);
                        menuItem.Tag = group;
                        menuItem.Click += delegate(System.Object sender, System.EventArgs e)
                        {
                            if (sender is MenuItem)
                            {
                                MenuItem item = sender as MenuItem;
                                if (item.Tag != null)
                                {
                                    if (item.Tag is ListViewGroup)
                                    {
                                        ListViewGroup g = item.Tag as ListViewGroup;
                                        MoveGroupDown(g);
                                    }
                                }
                            }
                        };
                        menu.MenuItems.Add(menuItem);
                    }
                }
            }
            return menu;
        }
        /// <summary>
        /// Offers positions 1 through count, so the first group is never listed. For [A, B, C, ""]
        /// or [A, B, C], the count is 2, so B and C are listed.
        /// </summary>
        private ContextMenu BuildGroupUpMenu(ListView listVeiw)
        {
            ContextMenu menu = new ContextMenu();
            int count;
            ListViewGroup group;
            MenuItem menuItem;

            if (listVeiw.Groups != null)
            {
                if (listVeiw.Groups.Count > 1)
                {
                    count = (HasCommonGroup(listVeiw)) ? (listVeiw.Groups.Count - 2) : (listVeiw.Groups.Count - 1);
                    for (int i = 1; i <= count; i++)
                    {
                        group = listVeiw.Groups[i];

                        menuItem = new MenuItem();
                        menuItem.Text = menuItem.Text = string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(61582), group.Header);
                        menuItem.Tag = group;
                        menuItem.Click += delegate(System.Object sender, System.EventArgs e)
                        {
                            if (sender is MenuItem)
                            {
                                MenuItem item = sender as MenuItem;
                                if (item.Tag != null)
                                {
                                    if (item.Tag is ListViewGroup)
                                    {
                                        ListViewGroup g = item.Tag as ListViewGroup;
                                        MoveGroupUp(g);
                                    }
                                }
                            }
                        };
                        menu.MenuItems.Add(menuItem);
                    }
                }
            }
            return menu;
        }
        /// <summary>
        /// Lists every group except the trailing common group. Each click asks for confirmation and
        /// deletes the group only on Yes.
        /// </summary>
        private ContextMenu BuildDeleteGroupMenu(ListView listVeiw)
        {
            ContextMenu menu = new ContextMenu();
            int count;
            ListViewGroup group;
            MenuItem menuItem;

            if (listVeiw.Groups != null)
            {
                if (listVeiw.Groups.Count > 0)
                {
                    count = (HasCommonGroup(listVeiw)) ? (listVeiw.Groups.Count - 1) : (listVeiw.Groups.Count);
                    for (int i = 0; i < count; i++)
                    {
                        group = listVeiw.Groups[i];

                        menuItem = new MenuItem();
                        menuItem.Text = string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(61583), group.Header);
                        menuItem.Tag = group;
                        menuItem.Click += delegate(System.Object sender, System.EventArgs e)
                        {
                            if (sender is MenuItem)
                            {
                                MenuItem item = sender as MenuItem;
                                if (item.Tag != null)
                                {
                                    if (item.Tag is ListViewGroup)
                                    {
                                        ListViewGroup g = item.Tag as ListViewGroup;
                                        string question =
                                            string.Format
                                            (
                                                ApplicationTexts.Global.Text(61584),
                                                g.Header
                                            );
                                        // The second button, No, is the default, so pressing Enter
                                        // does not delete.
                                        if (MessageBox.Show
                                            (
                                                question,
                                                ApplicationTexts.Global.Text(61654),
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Question,
                                                MessageBoxDefaultButton.Button2
                                            ) != DialogResult.Yes)
                                        {
                                            return;
                                        }
                                        DeleteGroup(g);
                                    }
                                }
                            }
                        };
                        menu.MenuItems.Add(menuItem);
                    }
                }
            }
            return menu;
        }
        /// <summary>
        /// Returns null when the view has no groups; the click handler checks for null before
        /// showing the menu.
        /// </summary>
        private ContextMenu BuildEditGroupNameMenu(ListView listVeiw)
        {
            ContextMenu menu = null;
            int count;
            ListViewGroup group;
            MenuItem menuItem;

            if (listVeiw.Groups != null)
            {
                if (listVeiw.Groups.Count > 0)
                {
                    menu = new ContextMenu();
                    count = (HasCommonGroup(listVeiw)) ? (listVeiw.Groups.Count - 1) : (listVeiw.Groups.Count);
                    for (int i = 0; i < count; i++)
                    {
                        group = listVeiw.Groups[i];

                        menuItem = new MenuItem();
                        menuItem.Text = string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(61585), group.Header);
                        menuItem.Tag = group;
                        menuItem.Click += delegate(System.Object sender, System.EventArgs e)
                        {
                            if (sender is MenuItem)
                            {
                                MenuItem item = sender as MenuItem;
                                if (item.Tag != null)
                                {
                                    if (item.Tag is ListViewGroup)
                                    {
                                        ListViewGroup g = item.Tag as ListViewGroup;
                                        EditGroup(g);
                                    }
                                }
                            }
                        };
                        menu.MenuItems.Add(menuItem);
                    }
                }
            }
            return menu;
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created by BuildShipmentsView and shared by the hover handler.
        /// </summary>
        private ToolTip m_toolTip = null;
        /// <summary>
        /// Maps each album type key to its AlbumTypeData. It is built in OnLoad and passed to every
        /// rebuild to produce the tooltip text.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, AlbumTypeData> m_albumTypes = null;
        /// <summary>
        /// The dictionary must exist before BuildShipmentsView runs, because the rows' tooltip text
        /// is built from it. Dictionary.Add throws if two entries in AlbumTypes share a Key. The
        /// move and delete buttons are then set for the initial selection.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (this.AlbumTypes != null)
            {
                this.m_albumTypes = new System.Collections.Generic.Dictionary<string, AlbumTypeData>();
                this.AlbumTypes.ForEach(delegate(AlbumTypeTagData tagData)
                {
                    this.m_albumTypes.Add(tagData.Key, tagData.TemplateFileAlbumType.AlbumTypeData);
                });
            }
            this.BuildShipmentsView(this.listView1, this.Shipments, this.m_albumTypes);
            this.EnableMoveCtrls(this.listView1, this.btnUp, this.btnDown);
            this.btnDelete.Enabled = this.listView1.SelectedIndices.Count > 0;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // The assignment sets e.Cancel to the opposite of the validation result, and the
                // body runs only when closing goes ahead.
                if (!(e.Cancel = !this.ValidateShipment()))
                {
                    this.Shipments = new System.Collections.Generic.List<ShipmentGroup>();
                    // Shipments ends up holding a new list filled from the rows; the list the
                    // caller passed in is not modified by this step.
                    GetShipments(listView1, Shipments = new System.Collections.Generic.List<ShipmentGroup>());
                }
            }
            base.OnClosing(e);
        }
        private bool ValidateShipment()
        {
            return true;
        }
        /// <summary>
        /// Gives the wizard a snapshot of the current groups. On OK, it adds the new shipment under
        /// the chosen group name and rebuilds the view. Because the rebuild replaces the rows, the
        /// new row is found again by its Guid, then selected, scrolled into view and focused. The
        /// group buttons are updated whether or not the wizard was accepted.
        /// </summary>
        private void btnAddShipment_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<ShipmentGroup> shipmentGroups;

            shipmentGroups = new System.Collections.Generic.List<ShipmentGroup>();
            GetShipments(this.listView1, shipmentGroups);
            ShipmentWizardDlg dlg = new ShipmentWizardDlg(this.AlbumTypes);
            dlg.ShipmentGroups = shipmentGroups;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string groupName = dlg.GroupName;
                Shipment shipment = dlg.Shipment;
                SetShipment(this.listView1, groupName, shipment, this.m_albumTypes);
                this.RefreshListView(this.listView1);

                foreach (ListViewItem item in this.listView1.Items)
                {
                    if (item.Tag != null)
                    {
                        if (item.Tag is Shipment)
                        {
                            Shipment s = item.Tag as Shipment;
                            if (s.Guid == shipment.Guid)
                            {
                                item.Selected = true;
                                item.EnsureVisible();
                                item.Focused = true;
                                break;
                            }
                        }
                    }
                }
            }
            this.EnableGroupCtrls(this.listView1);
        }
        /// <summary>
        /// Removes every selected row after confirmation, with No as the default. The rebuild then
        /// drops any group the deletion left empty, and the group buttons are updated.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count > 0)
            {
                string question = "Are you sure you want to delete selected item(s)?";
                if (MessageBox.Show(question, "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
                foreach (ListViewItem item in this.listView1.SelectedItems)
                {
                    this.listView1.Items.Remove(item);
                }
                this.RefreshListView(this.listView1);
            }
            this.EnableGroupCtrls(this.listView1);
        }
        /// <summary>
        /// Acts only when exactly one row is selected.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            ListViewItem item = null;

            if (this.listView1.SelectedItems.Count == 1)
            {
                item = this.listView1.SelectedItems[0];
            }
            if (item != null)
            {
                this.MoveUp(item);
            }
        }
        /// <summary>
        /// Acts only when exactly one row is selected.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            ListViewItem item = null;

            if (this.listView1.SelectedItems.Count == 1)
            {
                item = this.listView1.SelectedItems[0];
            }
            if (item != null)
            {
                this.MoveDown(item);
            }
        }
        /// <summary>
        /// Keeps the move and delete buttons in step with the selection.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableMoveCtrls(this.listView1, this.btnUp, this.btnDown);
            this.btnDelete.Enabled = this.listView1.SelectedIndices.Count > 0;
        }
        /// <summary>
        /// Shows the menu at the button's bottom-left corner. Point(0, Height) is taken to screen
        /// coordinates and then back to form coordinates.
        /// </summary>
        private void btnMoveGroupUp_Click(object sender, EventArgs e)
        {
            ContextMenu menu = this.BuildGroupUpMenu(this.listView1);
            if(menu != null && menu.MenuItems.Count > 0)
            {
                menu.Show(this, this.PointToClient(this.btnMoveGroupUp.PointToScreen(new Point(0, this.btnMoveGroupUp.Height))));
            }
        }
        private void btnMoveGroupDown_Click(object sender, EventArgs e)
        {
            ContextMenu menu = this.BuildGroupDownMenu(this.listView1);
            if (menu != null && menu.MenuItems.Count > 0)
            {
                menu.Show(this, this.PointToClient(this.btnMoveGroupDown.PointToScreen(new Point(0, this.btnMoveGroupDown.Height))));
            }
        }
        private void btnDeleteGroup_Click(object sender, EventArgs e)
        {
            ContextMenu menu = this.BuildDeleteGroupMenu(this.listView1);
            if (menu != null && menu.MenuItems.Count > 0)
            {
                menu.Show(this, this.PointToClient(this.btnDeleteGroup.PointToScreen(new Point(0, this.btnDeleteGroup.Height))));
            }
        }
        private void btnEditGroupName_Click(object sender, EventArgs e)
        {
            ContextMenu menu = this.BuildEditGroupNameMenu(this.listView1);
            if (menu != null && menu.MenuItems.Count > 0)
            {
                menu.Show(this, this.PointToClient(this.btnEditGroupName.PointToScreen(new Point(0, this.btnEditGroupName.Height))));
            }
        }

        /// <summary>
        /// Draws a dark line and then a light line along the bottom edge of the caption panel. With
        /// both pen widths at 1 and a height of 84, the dark line lies at y = 82 and the light line
        /// at y = 83.
        /// </summary>
        private void pnlCaption_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Panel)
            {
                Panel panel = sender as Panel;
                e.Graphics.DrawLine
                (
                    SystemPens.ControlDark,
                    0,
                    panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width,
                    panel.ClientRectangle.Width,
                    panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width
                );

                e.Graphics.DrawLine
                (
                    SystemPens.ControlLight,
                    0,
                    panel.ClientRectangle.Height - SystemPens.ControlLight.Width,
                    panel.ClientRectangle.Width,
                    panel.ClientRectangle.Height - SystemPens.ControlLight.Width
                );
            }
        }

        /// <summary>
        /// Opens the edit dialog for the single selected shipment with a snapshot of all groups.
        /// The group name is shown only when the row's group has a non-empty header. On OK, the
        /// same row is rewritten in place with the returned shipment and the view is not rebuilt.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 1)
            {
                ListViewItem item = this.listView1.SelectedItems[0];
                if (item.Tag != null)
                {
                    if (item.Tag is Shipment)
                    {
                        Shipment shipment = item.Tag as Shipment;
                        System.Collections.Generic.List<ShipmentGroup> shipmentGroups = new System.Collections.Generic.List<ShipmentGroup>();
                        GetShipments(this.listView1, shipmentGroups);
                        ShipmentEditDlg dlg = new ShipmentEditDlg(this.AlbumTypes);
                        dlg.ShipmentGroups = shipmentGroups;
                        bool displayGroupName = false;
                        string groupName = string.Empty;
                        if (item.Group != null)
                        {
                            if (!string.IsNullOrEmpty(item.Group.Header))
                            {
                                displayGroupName = true;
                                groupName = item.Group.Header;
                            }
                        }
                        dlg.DisplayGroupName = displayGroupName;
                        dlg.GroupName = groupName;
                        dlg.Shipment = shipment;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            shipment = dlg.Shipment;
                            SetShipment(item, shipment, this.m_albumTypes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The only list view that the handlers in this class operate on.
        /// </summary>
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button btnAddShipment;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnMoveGroupDown;
        private System.Windows.Forms.Button btnMoveGroupUp;
        private System.Windows.Forms.Button btnDeleteGroup;
        private System.Windows.Forms.Button btnEditGroupName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        /// <summary>
        /// Protected, so derived forms can reach the caption panel and label.
        /// </summary>
        protected System.Windows.Forms.Panel pnlCaption;
        protected System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
    }
}
