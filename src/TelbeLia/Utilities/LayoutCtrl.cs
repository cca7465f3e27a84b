/*
 * A WinForms user control that edits how a page width is split into up to five side-by-side bands
 * and previews that split. The band widths are stored as fractions of the whole. InitCtrls turns
 * them into absolute values (fraction × RealWidth) for five numeric editors. OnNumValueChanged
 * turns an edited value back into a fraction and gives the difference to a neighbouring band so
 * the fractions again add up to one. The chosen layout decides which editors are visible and
 * resets the fractions to its defaults. panel1's Paint handler draws one labelled rectangle per
 * band, scaled to the panel width, and the m_handleValueChanged flag keeps the control's own
 * editor writes from being handled as user edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class LayoutCtrl : UserControl
    {
        #region Components

        /// <summary>
        /// Static drawing resources shared by every instance: the light brush fills each band, the
        /// dark pen outlines it and the dark brush draws its caption.
        /// </summary>
        private static Color                m_color = Color.FromArgb(179, 203, 229);
        private static Pen                  m_pen = new Pen(m_color, 1.0f);
        private static Pen                  m_penDark = new Pen(ControlPaint.Dark(m_color), 1.0f);
        private static Brush                m_brush = new SolidBrush(ControlPaint.LightLight(m_color));
        private static Brush                m_brushDark = new SolidBrush(m_penDark.Color);

        /// <summary>
        /// Child controls built in InitializeComponent: a label and editor pair for each band, the
        /// symmetry check box, the preview panel and two table panels that arrange them.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblRightRight;
        private Label lblRight;
        private Label lblCenter;
        private Label lblLeft;
        private NumericUpDown numLeftLeft;
        private NumericUpDown numLeft;
        private NumericUpDown numCenter;
        private NumericUpDown numRight;
        private NumericUpDown numRightRight;
        private Label lblLeftLeft;
        private TableLayoutPanel tableLayoutPanel2;
        private CheckBox chkSymmetry;
        private Panel panel1;

        private System.ComponentModel.IContainer            components = null;

        /// <summary>
        /// Absolute width that the fractions are scaled by; editor values are divided by it, so
        /// those divisions assume it is not zero.
        /// </summary>
        private double                                      m_realWidth = 100.0;
        /// <summary>
        /// Current band arrangement; it starts as the five-band layout, which matches the default
        /// fractions below.
        /// </summary>
        private TelbeLia.Files.BgFileElement.MultipleBgLayout m_layout = TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight;
        /// <summary>
        /// Default fractions 0.1 + 0.35 + 0.1 + 0.35 + 0.1 add up to 1.0, the same values
        /// SetLayoutCtrls assigns for the five-band layout.
        /// </summary>
        private double                                      m_leftLeftRelativeWidth = 0.1;
        private double                                      m_leftRelativeWidth = 0.35;
        private double                                      m_centerRelativeWidth = 0.1;
        private double                                      m_rightRelativeWidth = 0.35;
        private double                                      m_rightRightRelativeWidth = 0.1;
        /// <summary>
        /// While false, OnNumValueChanged ignores editor events; code that writes editor values
        /// clears it first so each write is not treated as a user edit that triggers another
        /// rebalance.
        /// </summary>
        private bool                                        m_handleValueChanged = true;
        #endregion

        #region Visual Components Accessable in Derived Classes
        /// <summary>
        /// Band rectangles from the last preview paint; OnPreviewPaint resets them to empty before
        /// it computes the bands for the current layout.
        /// </summary>
        private Rectangle leftLeft = Rectangle.Empty;
        private Rectangle left = Rectangle.Empty;
        private Rectangle center = Rectangle.Empty;
        private Rectangle right = Rectangle.Empty;
        private Rectangle rightRight = Rectangle.Empty;
        protected int     m_spase = 2;
        #endregion

        #region Visual Components

        #region Dispose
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
        #endregion
        #region InitializeComponent
        /// <summary>
        /// Designer-style setup: labels go in column 0 and editors in column 1, in rows 0 to 4 from
        /// LeftLeft to RightRight, with the symmetry box in row 5. Each editor shows two decimal
        /// places and reports changes to OnNumValueChanged, the symmetry box starts checked, and
        /// panel1 forwards its Paint event to panel1_Paint.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblRightRight = new System.Windows.Forms.Label();
            this.lblRight = new System.Windows.Forms.Label();
            this.lblCenter = new System.Windows.Forms.Label();
            this.lblLeft = new System.Windows.Forms.Label();
            this.numLeftLeft = new System.Windows.Forms.NumericUpDown();
            this.numLeft = new System.Windows.Forms.NumericUpDown();
            this.numCenter = new System.Windows.Forms.NumericUpDown();
            this.numRight = new System.Windows.Forms.NumericUpDown();
            this.numRightRight = new System.Windows.Forms.NumericUpDown();
            this.lblLeftLeft = new System.Windows.Forms.Label();
            this.chkSymmetry = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCenter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRightRight)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AllowDrop = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblRightRight, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblRight, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblCenter, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblLeft, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numLeftLeft, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.numLeft, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.numCenter, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.numRight, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.numRightRight, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblLeftLeft, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkSymmetry, 1, 5);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(412, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(167, 153);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblRightRight
            // 
            this.lblRightRight.AutoSize = true;
            this.lblRightRight.Location = new System.Drawing.Point(3, 104);
            this.lblRightRight.Name = "lblRightRight";
            this.lblRightRight.Size = new System.Drawing.Size(35, 13);
            this.lblRightRight.TabIndex = 9;
            this.lblRightRight.Text = "label5";
            // 
            // lblRight
            // 
            this.lblRight.AutoSize = true;
            this.lblRight.Location = new System.Drawing.Point(3, 78);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(35, 13);
            this.lblRight.TabIndex = 8;
            this.lblRight.Text = "label4";
            // 
            // lblCenter
            // 
            this.lblCenter.AutoSize = true;
            this.lblCenter.Location = new System.Drawing.Point(3, 52);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(35, 13);
            this.lblCenter.TabIndex = 7;
            this.lblCenter.Text = "label3";
            // 
            // lblLeft
            // 
            this.lblLeft.AutoSize = true;
            this.lblLeft.Location = new System.Drawing.Point(3, 26);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(35, 13);
            this.lblLeft.TabIndex = 6;
            this.lblLeft.Text = "label2";
            // 
            // numLeftLeft
            // 
            this.numLeftLeft.DecimalPlaces = 2;
            this.numLeftLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numLeftLeft.Location = new System.Drawing.Point(44, 3);
            this.numLeftLeft.Name = "numLeftLeft";
            this.numLeftLeft.Size = new System.Drawing.Size(120, 20);
            this.numLeftLeft.TabIndex = 0;
            this.numLeftLeft.ValueChanged += new System.EventHandler(this.OnNumValueChanged);
            // 
            // numLeft
            // 
            this.numLeft.DecimalPlaces = 2;
            this.numLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numLeft.Location = new System.Drawing.Point(44, 29);
            this.numLeft.Name = "numLeft";
            this.numLeft.Size = new System.Drawing.Size(120, 20);
            this.numLeft.TabIndex = 1;
            this.numLeft.ValueChanged += new System.EventHandler(this.OnNumValueChanged);
            // 
            // numCenter
            // 
            this.numCenter.DecimalPlaces = 2;
            this.numCenter.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numCenter.Location = new System.Drawing.Point(44, 55);
            this.numCenter.Name = "numCenter";
            this.numCenter.Size = new System.Drawing.Size(120, 20);
            this.numCenter.TabIndex = 2;
            this.numCenter.ValueChanged += new System.EventHandler(this.OnNumValueChanged);
            // 
            // numRight
            // 
            this.numRight.DecimalPlaces = 2;
            this.numRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numRight.Location = new System.Drawing.Point(44, 81);
            this.numRight.Name = "numRight";
            this.numRight.Size = new System.Drawing.Size(120, 20);
            this.numRight.TabIndex = 3;
            this.numRight.ValueChanged += new System.EventHandler(this.OnNumValueChanged);
            // 
            // numRightRight
            // 
            this.numRightRight.DecimalPlaces = 2;
            this.numRightRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numRightRight.Location = new System.Drawing.Point(44, 107);
            this.numRightRight.Name = "numRightRight";
            this.numRightRight.Size = new System.Drawing.Size(120, 20);
            this.numRightRight.TabIndex = 4;
            this.numRightRight.ValueChanged += new System.EventHandler(this.OnNumValueChanged);
            // 
            // lblLeftLeft
            // 
            this.lblLeftLeft.AutoSize = true;
            this.lblLeftLeft.Location = new System.Drawing.Point(3, 0);
            this.lblLeftLeft.Name = "lblLeftLeft";
            this.lblLeftLeft.Size = new System.Drawing.Size(35, 13);
            this.lblLeftLeft.TabIndex = 5;
            this.lblLeftLeft.Text = "label1";
            // 
            // chkSymmetry
            // 
            this.chkSymmetry.AutoSize = true;
            this.chkSymmetry.Checked = true;
            this.chkSymmetry.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSymmetry.Location = new System.Drawing.Point(44, 133);
            this.chkSymmetry.Name = "chkSymmetry";
            this.chkSymmetry.Size = new System.Drawing.Size(80, 17);
            this.chkSymmetry.TabIndex = 10;
            this.chkSymmetry.Text = "checkBox1";
            this.chkSymmetry.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(582, 169);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(403, 166);
            this.panel1.TabIndex = 1;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // LayoutCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "LayoutCtrl";
            this.Size = new System.Drawing.Size(588, 175);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCenter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRightRight)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// SetLayoutCtrls only sets editor visibility and fractions here; editor values are filled
        /// in OnLoad, so a RealWidth set after construction is already applied when they are
        /// written.
        /// </summary>
        public LayoutCtrl()
        {
            InitializeComponent();
            SetLayoutCtrls(m_layout);
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Turns a stored fraction into the absolute value shown. e.Value must be a boxed double or
        /// the cast throws. Example: 0.35 with RealWidth 100 gives 35.
        /// </summary>
        private void binding_Format(object sender, ConvertEventArgs e)
        {
            e.Value = ((double)e.Value) * m_realWidth;
        }

        private void binding_Parse(object sender, ConvertEventArgs e)
        {
            e.Value = System.Convert.ToDouble(e.Value) / m_realWidth;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Setting a layout replaces all five fractions with that layout's defaults, so any custom
        /// widths are lost. The new values are written to the editors with the guard cleared so the
        /// writes are not rebalanced. The guard's earlier value is then restored rather than forced
        /// to true, and the preview is repainted.
        /// </summary>
        [Browsable(true),
        SettingsBindable(true)]
        public TelbeLia.Files.BgFileElement.MultipleBgLayout BackgroundLayout 
        {
            get 
            {
                return m_layout;
            }
            set 
            {
                SetLayoutCtrls(m_layout = value);
                bool handle = m_handleValueChanged;
                m_handleValueChanged = false;
                InitCtrls();
                m_handleValueChanged = handle;
                Refresh();
            }
        }
        /// <summary>
        /// Backed directly by the check box, with no separate field. While it is checked, an edit
        /// to one band is copied to its mirror band on the other side.
        /// </summary>
        [Browsable(true),
        SettingsBindable(true)]
        public bool SymmetryLayout 
        {
            get 
            {
                return chkSymmetry.Checked;
            }
            set 
            {
                chkSymmetry.Checked = value;
            }
        }
        /// <summary>
        /// This setter and the other fraction setters only store the value: they neither rebalance
        /// nor update the editors nor repaint. The editors show the value at the next InitCtrls
        /// call, and setting BackgroundLayout afterwards overwrites the value with that layout's
        /// default.
        /// </summary>
        [Browsable(true),
        SettingsBindable(true)]
        public double LeftLeftRelativeWidth 
        {
            get 
            {
                return m_leftLeftRelativeWidth; 
            }
            set 
            {
                m_leftLeftRelativeWidth = value;
            }
        }
        [Browsable(true),
        SettingsBindable(true)]
        public double LeftRelativeWidth 
        {
            get 
            {
                return m_leftRelativeWidth; 
            }
            set 
            {
                m_leftRelativeWidth = value;
            }
        }
        [Browsable(true),
        SettingsBindable(true)]
        public double CenterRelativeWidth 
        {
            get 
            {
                return m_centerRelativeWidth;
            }
            set 
            {
                m_centerRelativeWidth = value;
            }
        }
        [Browsable(true),
        SettingsBindable(true)]
        public double RightRelativeWidth 
        {
            get 
            {
                return m_rightRelativeWidth;
            }
            set 
            {
                m_rightRelativeWidth = value;
            }
        }
        [Browsable(true),
        SettingsBindable(true)]
        public double RightRightRelativeWidth 
        {
            get 
            {
                return m_rightRightRelativeWidth;
            }
            set 
            {
                m_rightRightRelativeWidth = value;
            }
        }
        /// <summary>
        /// The setter only stores the value; editor maximums and values follow it at the next
        /// InitCtrls call.
        /// </summary>
        [Browsable(true),
        SettingsBindable(true)]
        public double RealWidth
        {
            get 
            {
                return m_realWidth;
            }
            set 
            {
                m_realWidth = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// For each layout, shows only the editors of the bands in use and resets the fractions to
        /// defaults that add up to one: Center 1.0, LeftRight 0.5 + 0.5, LeftCenterRight 0.45 + 0.1
        /// + 0.45, and five bands 0.1 + 0.35 + 0.1 + 0.35 + 0.1. A layout value not listed leaves
        /// visibility and fractions unchanged.
        /// </summary>
        protected void SetLayoutCtrls(TelbeLia.Files.BgFileElement.MultipleBgLayout layout)
        {
            switch (layout) 
            {
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.Center :
                {
                    lblLeftLeft.Visible = numLeftLeft.Visible = false;
                    lblLeft.Visible = numLeft.Visible = false;
                    lblCenter.Visible = numCenter.Visible = false;
                    lblRight.Visible = numRight.Visible = false;
                    lblRightRight.Visible = numRightRight.Visible = false;
                    // A single band has no mirror band, so the symmetry option is hidden.
                    chkSymmetry.Visible = false;
                    m_leftLeftRelativeWidth = m_leftRelativeWidth = m_rightRelativeWidth = m_rightRightRelativeWidth = 0.0;
                    m_centerRelativeWidth = 1.0;
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftRight :
                {
                    lblLeftLeft.Visible = numLeftLeft.Visible = false;
                    lblLeft.Visible = numLeft.Visible = true;
                    lblCenter.Visible = numCenter.Visible = false;
                    lblRight.Visible = numRight.Visible = true;
                    lblRightRight.Visible = numRightRight.Visible = false;
                    chkSymmetry.Visible = true;
                    m_leftLeftRelativeWidth = m_centerRelativeWidth = m_rightRightRelativeWidth = 0.0;
                    m_leftRelativeWidth = m_rightRelativeWidth = 0.5;
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight :
                {
                    lblLeftLeft.Visible = numLeftLeft.Visible = false;
                    lblLeft.Visible = numLeft.Visible = true;
                    lblCenter.Visible = numCenter.Visible = true;
                    lblRight.Visible = numRight.Visible = true;
                    lblRightRight.Visible = numRightRight.Visible = false;
                    chkSymmetry.Visible = true;
                    m_leftLeftRelativeWidth = m_rightRightRelativeWidth = 0.0;
                    m_leftRelativeWidth = m_rightRelativeWidth = 0.45;
                    m_centerRelativeWidth = 0.1;
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight :
                {
                    lblLeftLeft.Visible = numLeftLeft.Visible = true;
                    lblLeft.Visible = numLeft.Visible = true;
                    lblCenter.Visible = numCenter.Visible = true;
                    lblRight.Visible = numRight.Visible = true;
                    lblRightRight.Visible = numRightRight.Visible = true;
                    chkSymmetry.Visible = true;
                    m_leftLeftRelativeWidth = m_rightRightRelativeWidth = 0.1;
                    m_leftRelativeWidth = m_rightRelativeWidth = 0.35;
                    m_centerRelativeWidth = 0.1;
                }
                break;
            }
        }
        /// <summary>
        /// Raises every editor's maximum to at least RealWidth and never lowers it; the maximum is
        /// taken from numLeftLeft, but all five editors share it. Example: with NumericUpDown's
        /// default maximum of 100 and RealWidth 250, the maximum becomes 250 and a left fraction of
        /// 0.35 shows as 87.5. Maximums are set before values because a value above the maximum
        /// throws. Each value assignment can raise ValueChanged, so callers clear
        /// m_handleValueChanged first.
        /// </summary>
        protected void InitCtrls() 
        {
            decimal max = Math.Max(numLeftLeft.Maximum, System.Convert.ToDecimal(m_realWidth));
            numLeftLeft.Maximum = numLeft.Maximum = numCenter.Maximum = numRight.Maximum = numRightRight.Maximum = max;
            numLeftLeft.Value = System.Convert.ToDecimal(m_leftLeftRelativeWidth * m_realWidth);
            numLeft.Value = System.Convert.ToDecimal(m_leftRelativeWidth * m_realWidth);
            numCenter.Value = System.Convert.ToDecimal(m_centerRelativeWidth * m_realWidth);
            numRight.Value = System.Convert.ToDecimal(m_rightRelativeWidth * m_realWidth);
            numRightRight.Value = System.Convert.ToDecimal(m_rightRightRelativeWidth * m_realWidth);
        }
        /// <summary>
        /// Fills the editors once the control loads, with the guard cleared so those writes cause
        /// no rebalancing.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_handleValueChanged = false;
            InitCtrls();
            m_handleValueChanged = true;
        }
        /// <summary>
        /// Converts the edited value to a fraction and gives the difference to one neighbouring
        /// band. With symmetry on: an outer band is mirrored and the rest is split between the two
        /// inner bands, an inner band is mirrored and the rest goes to center, and a center edit is
        /// split evenly between the inner bands. With symmetry off, the band that takes up the
        /// difference is left for LeftLeft, center for Left (right in LeftRight), right for Center,
        /// rightRight for Right, and right for RightRight.
        /// </summary>
        private void OnNumValueChanged(object sender, EventArgs e)
        {
            if (m_handleValueChanged) 
            {
                // Stays cleared for the whole update, because InitCtrls below rewrites all five
                // editors and would otherwise re-enter this handler.
                m_handleValueChanged = false;
                double value;
                if (Object.ReferenceEquals(sender, numLeftLeft))
                {
                    value = System.Convert.ToDouble(numLeftLeft.Value) / m_realWidth;
                    if (chkSymmetry.Checked) 
                    {
                        m_rightRightRelativeWidth = m_leftLeftRelativeWidth = value;
                        // Example: center 0.1 and an outer band set to 0.15 give each inner band
                        // (1 - 0.1 - 0.3) / 2 = 0.3, so the total is 0.15 + 0.3 + 0.1 + 0.3 + 0.15
                        // = 1.0.
                        m_rightRelativeWidth = m_leftRelativeWidth = (1.0 - m_centerRelativeWidth - 2.0 * value) / 2.0;
                    }
                    else 
                    {
                        m_leftLeftRelativeWidth = value;
                        m_leftRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_centerRelativeWidth - m_rightRelativeWidth - m_rightRightRelativeWidth;
                    }
                } 
                else if (Object.ReferenceEquals(sender, numLeft))
                {
                    value = System.Convert.ToDouble(numLeft.Value) / m_realWidth;
                    if (chkSymmetry.Checked) 
                    {
                        m_rightRelativeWidth = m_leftRelativeWidth = value;
                        // Example with the five-band defaults and RealWidth 100: left set to 40
                        // gives 0.4 on both sides, and center becomes 1 - 0.8 - 0.1 - 0.1 = 0.
                        m_centerRelativeWidth = 1.0 - 2.0 * value - m_leftLeftRelativeWidth - m_rightRightRelativeWidth;
                    }
                    else 
                    {
                        m_leftRelativeWidth = value;
                        // In LeftRight the center band is zero and hidden, so right takes up the
                        // difference. Example: left 0.6 gives right 0.4.
                        if (m_layout == TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftRight)
                            m_rightRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_leftRelativeWidth - m_centerRelativeWidth - m_rightRightRelativeWidth;
                        else
                            m_centerRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_leftRelativeWidth - m_rightRelativeWidth - m_rightRightRelativeWidth;
                    }
                } 
                else if (Object.ReferenceEquals(sender, numCenter))
                {
                    m_centerRelativeWidth = System.Convert.ToDouble(numCenter.Value) / m_realWidth;
                    // With symmetry on, the space not used by center and the outer bands is split
                    // evenly; otherwise right alone takes up the difference.
                    if (chkSymmetry.Checked) 
                        m_rightRelativeWidth = m_leftRelativeWidth = (1.0 - m_centerRelativeWidth - m_leftLeftRelativeWidth - m_rightRightRelativeWidth) / 2.0;
                    else 
                        m_rightRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_leftRelativeWidth - m_centerRelativeWidth - m_rightRightRelativeWidth;
                } 
                else if (Object.ReferenceEquals(sender, numRight))
                {
                    value = System.Convert.ToDouble(numRight.Value) / m_realWidth;
                    if (chkSymmetry.Checked)
                    {
                        m_rightRelativeWidth = m_leftRelativeWidth = value;
                        m_centerRelativeWidth = 1.0 - 2.0 * value - m_leftLeftRelativeWidth - m_rightRightRelativeWidth;
                    }
                    else 
                    {
                        m_rightRelativeWidth = value;
                        m_rightRightRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_leftRelativeWidth - m_centerRelativeWidth - m_rightRelativeWidth;
                    }
                } 
                else if (Object.ReferenceEquals(sender, numRightRight))
                {
                    value = System.Convert.ToDouble(numRightRight.Value) / m_realWidth;
                    if (chkSymmetry.Checked) {
                        m_rightRightRelativeWidth = m_leftLeftRelativeWidth = value;
                        m_rightRelativeWidth = m_leftRelativeWidth = (1.0 - m_centerRelativeWidth - 2.0*value) / 2.0;
                    } else {
                        m_rightRightRelativeWidth = value;
                        m_rightRelativeWidth = 1.0 - m_leftLeftRelativeWidth - m_leftRelativeWidth - m_centerRelativeWidth - m_rightRightRelativeWidth;
                    }
                }
                // A band that takes up the difference goes negative when an edit is larger than
                // the room left, and is clamped to zero here. The fractions can then add up to
                // more than one. Example with the five-band defaults and symmetry off: leftLeft
                // 0.8 makes left 1 - 0.8 - 0.1 - 0.35 - 0.1 = -0.35, which becomes 0, leaving a
                // total of 1.35.
                m_leftLeftRelativeWidth = Math.Max(0.0, m_leftLeftRelativeWidth);
                m_leftRelativeWidth = Math.Max(0.0, m_leftRelativeWidth);
                m_centerRelativeWidth = Math.Max(0.0, m_centerRelativeWidth);
                m_rightRelativeWidth = Math.Max(0.0, m_rightRelativeWidth);
                m_rightRightRelativeWidth = Math.Max(0.0, m_rightRightRelativeWidth);
                // Writes the rebalanced and clamped fractions back to every editor, then repaints
                // the control and the preview panel inside it.
                InitCtrls();
                Refresh();
                m_handleValueChanged = true;
            }
        }
        /// <summary>
        /// Draws nothing for an empty rectangle or one of zero width or height, so a band clamped
        /// to zero disappears from the preview. The outline is shrunk by the pen width so its right
        /// and bottom edges stay inside the filled area. The caption is centred both ways using the
        /// control's font.
        /// </summary>
        private void DrawRectangel(Graphics graphics, Rectangle rectangle, String text) 
        {
            if (!rectangle.IsEmpty && rectangle.Width > 0 && rectangle.Height > 0) 
            {
                graphics.FillRectangle(m_brush, rectangle);
                graphics.DrawRectangle(m_penDark, rectangle.X, rectangle.Y, Math.Max(rectangle.Width - m_penDark.Width, 0), Math.Max(rectangle.Height - m_penDark.Width, 0));
                using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic))
                {
                    sf.Alignment      = StringAlignment.Center;
                    sf.LineAlignment  = StringAlignment.Center;
                    graphics.DrawString(text, Font, m_brushDark, rectangle, sf);
                }
            }
        }

        /// <summary>
        /// Places the bands left to right across the control's client area: each band starts at the
        /// previous band's Right, and its width is client width × fraction cast to int. The
        /// remaining height-related values come from the client area.
        /// </summary>
        protected void OnPreviewPaint(Control control, PaintEventArgs e) 
        {
            leftLeft = left = center = right = rightRight = Rectangle.Empty;
            switch (m_layout) 
            {
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.Center :
                {
                    // A single band covers the whole client area, so no fractions are used.
                    DrawRectangel(e.Graphics, control.ClientRectangle, "Whole page");
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftRight :
                {
                    // Widths are truncated, so the two bands can leave a strip of up to one pixel
                    // at the right edge.
                    left = new Rectangle(
                        control.ClientRectangle.X, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_leftRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    right = new Rectangle(
                        left.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_rightRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    DrawRectangel(e.Graphics, left, "Left");
                    DrawRectangel(e.Graphics, right, "Right");
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight :
                {
                    // Only this layout adds 0.5 to round widths instead of truncating. Example:
                    // width 403 with 0.45, 0.1 and 0.45 gives 181, 40 and 181, a total of 402.
                    left = new Rectangle(
                        control.ClientRectangle.X, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_leftRelativeWidth + 0.5), 
                        control.ClientRectangle.Height
                    );
                    center = new Rectangle(
                        left.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_centerRelativeWidth + 0.5),
                        control.ClientRectangle.Height
                    );
                    right = new Rectangle(
                        center.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_rightRelativeWidth + 0.5),
                        control.ClientRectangle.Height
                    );

                    DrawRectangel(e.Graphics, left, "Left");
                    DrawRectangel(e.Graphics, center, "Center");
                    DrawRectangel(e.Graphics, right, "Right");
                }
                break;
                case TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight :
                {
                    // Each width is truncated. Example: width 403 with the default fractions gives
                    // 40, 141, 40, 141 and 40, a total of 402, which leaves a one-pixel strip at
                    // the right.
                    leftLeft = new Rectangle(
                        control.ClientRectangle.X, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_leftLeftRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    left = new Rectangle(
                        leftLeft.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_leftRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    center = new Rectangle(
                        left.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_centerRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    right = new Rectangle(
                        center.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_rightRelativeWidth), 
                        control.ClientRectangle.Height
                    );
                    rightRight = new Rectangle(
                        right.Right, 
                        control.ClientRectangle.Y, 
                        (int)(control.ClientRectangle.Width * m_rightRightRelativeWidth), 
                        control.ClientRectangle.Height
                    );

                    DrawRectangel(e.Graphics, leftLeft, "LeftLeft");
                    DrawRectangel(e.Graphics, left, "Left");
                    DrawRectangel(e.Graphics, center, "Center");
                    DrawRectangel(e.Graphics, right, "Right");
                    DrawRectangel(e.Graphics, rightRight, "RightRight");
                }
                break;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Forwards the preview panel's Paint event so bands are drawn in the panel's own client
        /// coordinates; the type check keeps the cast from throwing.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Control)
                OnPreviewPaint((Control)sender, e);
        }
        #endregion
    }
}
