/*
 * A user control that pairs a track bar with a numeric box showing the same value, plus a reset
 * button, an icon panel and an optional balloon tooltip on the track bar. A change on either input
 * reaches the other. The track bar's handler copies its value to the box and raises ValueChanged,
 * while the box's handler writes back through ScaleValue. ScaleMin and ScaleMax set both controls'
 * limits together so the two stay in the same range.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TelbeLia.Controls
{
    public class ScalerPanel : UserControl
    {
        #region Members
        private ToolTip m_ToolTip = null;
        private TrackBar m_Scaler;
        private Button m_ResetBtn;
        private NumericUpDown m_ScalerValueNum;
        private Panel m_IconPanel;
        private string m_ScalerName = string.Empty;
        private int m_ScalerToolTipDuration = 5;
        private System.ComponentModel.IContainer components = null;
        #endregion // Members

        #region Public Properties

        public string ScalerName
        {
            // Each assignment disposes any existing tooltip, swallowing errors, then builds a new
            // one only for a non-empty name; null counts as empty. The tooltip title is the
            // control's Text at that moment, so later Text changes do not reach it.
            set
            {
                m_ScalerName = value;
                if (m_ScalerName == null)
                    m_ScalerName = string.Empty;

                if (m_ToolTip != null)
                {
                    try
                    {
                        m_ToolTip.RemoveAll();
                    }
                    catch (Exception e)
                    {
                        string msg = e.Message;
                    }

                    try
                    {
                        m_ToolTip.Dispose();
                    }
                    catch (Exception e)
                    {
                        string msg = e.Message;
                    }
                }
                m_ToolTip = null;

                if (m_ScalerName == string.Empty)
                    // No tool tip
                    return;

                m_ToolTip = new ToolTip();
                m_ToolTip.AutomaticDelay = 200;
                m_ToolTip.AutoPopDelay = 10000;
                m_ToolTip.IsBalloon = true;
                m_ToolTip.ToolTipTitle = Text;
                m_ToolTip.UseAnimation = true;
                m_ToolTip.UseFading = true;

                m_ToolTip.SetToolTip(m_Scaler, m_ScalerName);
            }

            get
            {
                return m_ScalerName;
            }
        }

        public int ScalerToolTipDuration
        {
            // Values below 3 are raised to 3.
            set
            {
                if (value < 3)
                    value = 3;

                m_ScalerToolTipDuration = value;
            }
            get
            {
                return m_ScalerToolTipDuration;
            }
        }

        public System.Drawing.Image ScaleIcon
        {
            set
            {
                try
                {
                    m_IconPanel.BackgroundImage = value;
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                }
            }
            get
            {
                return m_IconPanel.BackgroundImage;
            }
        }

        public int ScaleValue
        {
            // Clamps to the current limits before writing, so with the designer's range of -100 to
            // 100, setting 150 stores 100.
            set
            {
                if (value > ScaleMax)
                    value = ScaleMax;
                if (value < ScaleMin)
                    value = ScaleMin;
                m_Scaler.Value = value;
            }
            get
            {
                return m_Scaler.Value;
            }
        }

        public int ScaleMin
        {
            set
            {
                m_Scaler.Minimum = value;
                m_ScalerValueNum.Minimum = value;
            }
            get
            {
                return m_Scaler.Minimum;
            }
        }

        public int ScaleMax
        {
            set
            {
                m_Scaler.Maximum = value;
                m_ScalerValueNum.Maximum = value;
            }
            get
            {
                return m_Scaler.Maximum;
            }
        }
        #endregion // Public Properties

        #region Constructor
        public ScalerPanel()
        {
            InitializeComponent();
            RightToLeftChanged += new EventHandler(ScalerPanel_RightToLeftChanged);
        }

        /// <summary>
        /// Forces RightToLeft back to No, keeping the designer layout left-to-right.
        /// </summary>
        void ScalerPanel_RightToLeftChanged(object sender, EventArgs e)
        {
            if (RightToLeft == RightToLeft.Yes)
                RightToLeft = RightToLeft.No;
        }
        #endregion // Constructor

        #region Public Events

        public delegate void ScaleEventHandler(object sender, int value);
        public event ScaleEventHandler ValueChanged;
            
        #endregion

        #region Event Handling

        /// <summary>
        /// Runs for every track bar change, whether it comes from the user, ScaleValue or the
        /// numeric box. The box-to-bar round trip stops because these WinForms controls raise
        /// ValueChanged only when the value actually changes.
        /// </summary>
        void m_Scaler_ValueChanged(object sender, EventArgs e)
        {
            m_ScalerValueNum.Value = m_Scaler.Value;
            if (ValueChanged != null)
                ValueChanged(this, m_Scaler.Value);
        }

        /// <summary>
        /// Zero passes through ScaleValue's clamping, so if 0 lies outside the limits, the nearest
        /// limit is used.
        /// </summary>
        private void m_ResetBtn_Click(object sender, EventArgs e)
        {
            ScaleValue = 0;
        }

        private void m_ScalerValueNum_Changed(object sender, EventArgs e)
        {
            ScaleValue = (int)m_ScalerValueNum.Value;
        }
        #endregion // Event Handling

        #region Component Designer generated code
        /// <summary>
        /// The tooltip is created outside the designer's components container, so it is disposed
        /// here separately.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_ToolTip != null))
            {
                m_ToolTip.Dispose();
                m_ToolTip = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_ResetBtn = new System.Windows.Forms.Button();
            this.m_Scaler = new System.Windows.Forms.TrackBar();
            this.m_ScalerValueNum = new System.Windows.Forms.NumericUpDown();
            this.m_IconPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_Scaler)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ScalerValueNum)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ResetBtn
            // 
            this.m_ResetBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_ResetBtn.Location = new System.Drawing.Point(89, 8);
            this.m_ResetBtn.Name = "m_ResetBtn";
            this.m_ResetBtn.Size = new System.Drawing.Size(15, 15);
            this.m_ResetBtn.TabIndex = 2;
            this.m_ResetBtn.Text = "|";
            this.m_ResetBtn.UseVisualStyleBackColor = true;
            this.m_ResetBtn.Click += new System.EventHandler(this.m_ResetBtn_Click);
            // 
            // m_Scaler
            // 
            this.m_Scaler.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Scaler.AutoSize = false;
            this.m_Scaler.Location = new System.Drawing.Point(3, 29);
            this.m_Scaler.Maximum = 100;
            this.m_Scaler.Minimum = -100;
            this.m_Scaler.Name = "m_Scaler";
            this.m_Scaler.Size = new System.Drawing.Size(187, 21);
            this.m_Scaler.TabIndex = 1;
            this.m_Scaler.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_Scaler.ValueChanged += new System.EventHandler(this.m_Scaler_ValueChanged);
            // 
            // m_ScalerValueNum
            // 
            this.m_ScalerValueNum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ScalerValueNum.Location = new System.Drawing.Point(152, 4);
            this.m_ScalerValueNum.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.m_ScalerValueNum.Name = "m_ScalerValueNum";
            this.m_ScalerValueNum.Size = new System.Drawing.Size(38, 20);
            this.m_ScalerValueNum.TabIndex = 4;
            this.m_ScalerValueNum.ValueChanged += new System.EventHandler(this.m_ScalerValueNum_Changed);
            // 
            // m_IconPanel
            // 
            this.m_IconPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_IconPanel.Location = new System.Drawing.Point(9, 6);
            this.m_IconPanel.Name = "m_IconPanel";
            this.m_IconPanel.Size = new System.Drawing.Size(20, 20);
            this.m_IconPanel.TabIndex = 5;
            // 
            // ScalerPanel
            // 
            this.Controls.Add(this.m_IconPanel);
            this.Controls.Add(this.m_ScalerValueNum);
            this.Controls.Add(this.m_Scaler);
            this.Controls.Add(this.m_ResetBtn);
            this.Name = "ScalerPanel";
            this.Size = new System.Drawing.Size(200, 50);
            ((System.ComponentModel.ISupportInitialize)(this.m_Scaler)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ScalerValueNum)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion // Component Designer generated code
    }
}
