/*
 * Tool window that edits a background opacity and colour and reports changes through the
 * BgOpacityChanged event. Opacity is stored inverted in fastSlider, and the colour lives in the
 * BackColor of lblBgColorCtl. chkTransparent together with _prev_back lets the colour be switched
 * off and later restored. AllowTransparentBackColor shows or hides the transparency option and
 * resizes the window through CalculateLayout, which also runs on load. Setting the properties
 * raises the event too whenever they move the slider or toggle the check box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Controls;

namespace TelbeLia.Utilities
{
    public class OpaqueModlessDlg : System.Windows.Forms.Form
    {
 
        public delegate void OnBgOpacityChanged( int opacity, Color back_color );

        private OnBgOpacityChanged pf;
        /// <summary>
        /// Add and remove run under a lock on this instance. Listeners receive BgOpacity and
        /// BgBackColor, where Color.Empty means the transparent box is checked.
        /// </summary>
        public event OnBgOpacityChanged BgOpacityChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                pf += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                pf -= value;
            }
        }
        
        #region Controls
        private System.Windows.Forms.NumericUpDown fastSlider;
        private System.Windows.Forms.Button btnBgColorCtl;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label lblBgColorCtl;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.CheckBox chkTransparent;
        #endregion
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // Our variables 
  
        private int _opacity = 100;
        
        private Color _back_color = Color.White;
        /// <summary>
        /// When false, the transparency check box is hidden and BgBackColor forces it off.
        /// </summary>
        private bool _allow_transparent_back_color = false;
        
        // Color dialog
        private ColorSelectionDlg   m_selectColorDlg = new ColorSelectionDlg();

        //dynamic variables
        private Color _prev_back = Color.White;
        private System.Windows.Forms.Button closeBtn;

        public OpaqueModlessDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ApplicationTexts.Global.SetDialogTexts(this);

            // we disable transparency until no view set
            chkTransparent.Checked = false;
            _allow_transparent_back_color = false;
        }

        /// <summary>
        /// Builds the controls without applying ApplicationTexts or resetting transparency.
        /// </summary>
        public OpaqueModlessDlg( bool forTexts )
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                if (m_selectColorDlg != null)
                {
                    m_selectColorDlg.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fastSlider = new System.Windows.Forms.NumericUpDown();
            this.fastSlider.ValueChanged += (sender, e) => fastSlider_ValueChanged(e);
            this.btnBgColorCtl = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.closeBtn = new System.Windows.Forms.Button();
            this.chkTransparent = new System.Windows.Forms.CheckBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.lblBgColorCtl = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBgColorCtl
            // 
            this.btnBgColorCtl.Location = new System.Drawing.Point(297, 17);
            this.btnBgColorCtl.Name = "btnBgColorCtl";
            this.btnBgColorCtl.Size = new System.Drawing.Size(88, 22);
            this.btnBgColorCtl.TabIndex = 36;
            this.btnBgColorCtl.Text = "Color...";
            this.btnBgColorCtl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBgColorCtl.UseVisualStyleBackColor = false;
            this.btnBgColorCtl.Click += new System.EventHandler(this.btnBgColorCtl_Click);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.closeBtn);
            this.panelMain.Controls.Add(this.chkTransparent);
            this.panelMain.Controls.Add(this.btnClear);
            this.panelMain.Controls.Add(this.fastSlider);
            this.panelMain.Controls.Add(this.lblBgColorCtl);
            this.panelMain.Controls.Add(this.btnBgColorCtl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(586, 64);
            this.panelMain.TabIndex = 6;
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(488, 17);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(88, 22);
            this.closeBtn.TabIndex = 42;
            this.closeBtn.Text = "Close";
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // chkTransparent
            // 
            this.chkTransparent.Location = new System.Drawing.Point(297, 40);
            this.chkTransparent.Name = "chkTransparent";
            this.chkTransparent.Size = new System.Drawing.Size(104, 24);
            this.chkTransparent.TabIndex = 41;
            this.chkTransparent.Text = "Transparent";
            this.chkTransparent.CheckedChanged += new System.EventHandler(this.chkTransparent_CheckedChanged);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(393, 17);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(88, 22);
            this.btnClear.TabIndex = 40;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // lblBgColorCtl
            // 
            this.lblBgColorCtl.BackColor = System.Drawing.Color.White;
            this.lblBgColorCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBgColorCtl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBgColorCtl.ForeColor = System.Drawing.Color.Black;
            this.lblBgColorCtl.Location = new System.Drawing.Point(365, 21);
            this.lblBgColorCtl.Name = "lblBgColorCtl";
            this.lblBgColorCtl.Size = new System.Drawing.Size(14, 14);
            this.lblBgColorCtl.TabIndex = 35;
            this.lblBgColorCtl.Click += new System.EventHandler(this.lblBgColorCtl_Click);
            // 
            // OpaqueModlessDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(586, 64);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpaqueModlessDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Opaque";
            this.Load += new System.EventHandler(this.OpaqueDlg_Load);
            this.VisibleChanged += new System.EventHandler(this.OpaqueModlessDlg_VisibleChanged);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public int BgOpacity
        {
            get 
            {
                // The slider holds the inverse value. With the NumericUpDown default range of 0 to
                // 100, an opacity of 30 is stored as 70.
                return (int)(fastSlider.Maximum - fastSlider.Value);
            }
            set 
            {
                // Out-of-range values are ignored. Assigning the slider's value raises
                // ValueChanged, which notifies listeners when the value actually changes.
                if ( value >= fastSlider.Minimum && value <= fastSlider.Maximum )
                {
                    fastSlider.Value = fastSlider.Maximum - value;
                }
            }
        }

        public bool AllowTransparentBackColor
        {
            get{ return _allow_transparent_back_color; }
            set
            {
                // Layout is recalculated only when the value changes, and the field is assigned
                // inside the call argument.
                if (_allow_transparent_back_color != value)
                    CalculateLayout( _allow_transparent_back_color = value );
            }
        }
        
        public Color BgBackColor
        {
            // Returns Color.Empty while the transparent box is checked.
            get{ return chkTransparent.Checked ? Color.Empty : lblBgColorCtl.BackColor;}
            set
            {
                if (_allow_transparent_back_color)
                {
                    // Changing the check box runs chkTransparent_CheckedChanged first, which saves
                    // or restores _prev_back. The lines below then overwrite the label colour and
                    // _prev_back. Transparent or Empty resets _prev_back to white, so unchecking
                    // the box later shows white.
                    if (chkTransparent.Checked = (value == Color.Transparent || value == Color.Empty))
                    {
                        lblBgColorCtl.BackColor = Color.Transparent;
                        _prev_back = Color.White;
                    }
                    else
                    {
                        _prev_back = lblBgColorCtl.BackColor = value;
                    }
                }
                else
                {
                    chkTransparent.Checked = false;
                    lblBgColorCtl.BackColor = value;
                }
            }
        }

        public bool ThumbnailCallback()
        {
            return false;
        }


        private void OpaqueDlg_Load(object sender, System.EventArgs e)
        {
            Icon = Win32Api.Shell.ShAppIcon;
        }

        private void SetBackColor()
        {
            // Seeds the colour dialog with the current colour. Listeners are notified only when
            // the user confirms with OK.
            m_selectColorDlg.SelectedColor = this.BgBackColor;
            m_selectColorDlg.ShowAdvancedMode = false;
            if (m_selectColorDlg.ShowDialog() == DialogResult.OK)
    		{
                this.BgBackColor = m_selectColorDlg.SelectedColor;

                if ( pf != null )
                    pf( BgOpacity, BgBackColor );
    		}
        }

        private void btnBgColorCtl_Click(object sender, System.EventArgs e)
        {
            SetBackColor();
        }

        private void lblBgColorCtl_Click(object sender, System.EventArgs e)
        {
            SetBackColor();
            btnBgColorCtl.Focus();
        }
        private void fastSlider_ValueChanged(object args)
        {
            if (pf != null)
                pf( BgOpacity, BgBackColor );
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            // Sets full opacity, which with the default range puts the slider at 0. The slider
            // change and the check box change can each notify listeners on their own, so one click
            // can raise the event more than once.
            BgOpacity = 100;
            if( _allow_transparent_back_color )
            {
                chkTransparent.Checked = true;
            }
            else
            {
                BgBackColor = Color.White;
            }
            
            if (pf != null)
                pf( BgOpacity, BgBackColor );

        }

        private void OpaqueModlessDlg_VisibleChanged(object sender, System.EventArgs e)
        {
            if( Visible )
            {
                // Snapshots the current values each time the window is shown.
                _opacity = BgOpacity;
                _back_color = BgBackColor;
            }
        }

        private void chkTransparent_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkTransparent.Checked)
            {
                // While transparent, the colour controls are disabled. The label's last real
                // colour is kept in _prev_back; an already transparent label is skipped so the
                // saved colour is not lost.
                btnBgColorCtl.Enabled = lblBgColorCtl.Enabled = false;
                
                if (lblBgColorCtl.BackColor != Color.Transparent)
                    _prev_back = lblBgColorCtl.BackColor;
                
                lblBgColorCtl.BackColor = Color.Transparent;
                
            }
            else
            {
                btnBgColorCtl.Enabled = lblBgColorCtl.Enabled = true;
                
                lblBgColorCtl.BackColor = _prev_back;
            }

            if (pf != null)
                pf( BgOpacity, BgBackColor );

        }

        private void CalculateLayout( bool allowTransparentBackColor )
        {
            panelMain.SuspendLayout();
            this.SuspendLayout();
            int maxHeight = 0;
            chkTransparent.Visible = allowTransparentBackColor;
            // With transparency allowed, the colour controls follow the check box. Otherwise their
            // enabled state is left as it is.
            if (allowTransparentBackColor)
                btnBgColorCtl.Enabled = lblBgColorCtl.Enabled = !( chkTransparent.Checked );
            if (allowTransparentBackColor)
                maxHeight = Math.Max(fastSlider.Height, 2 * chkTransparent.Height + btnBgColorCtl.Height);
            else
                maxHeight = fastSlider.Height;
            

            // The window shrinks or grows by the difference between the old panel height and
            // maxHeight; going from 64 to 70 adds 6 pixels. Each control is then centred
            // vertically in the new panel height, and the check box is placed under the colour
            // button.
            this.Size = new Size(Width, Height - (panelMain.Height - maxHeight));
            panelMain.Size = new Size(panelMain.Width, maxHeight);
            fastSlider.Location = new Point(fastSlider.Left, (panelMain.Height - fastSlider.Height) / 2);
            btnBgColorCtl.Location = new Point(btnBgColorCtl.Left, (panelMain.Height - btnBgColorCtl.Height) / 2);
            lblBgColorCtl.Location = new Point(lblBgColorCtl.Left, (panelMain.Height - lblBgColorCtl.Height) / 2);
            chkTransparent.Location = new Point(btnBgColorCtl.Left, btnBgColorCtl.Bottom);
            btnClear.Location = new Point(btnClear.Left, (panelMain.Height - btnClear.Height) / 2);
            closeBtn.Location = new Point(closeBtn.Left, (panelMain.Height - btnClear.Height) / 2);
            panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        protected override void OnLoad(EventArgs e)
        {
            // Layout runs before base.OnLoad so that the Load handlers see the final size.
            CalculateLayout(_allow_transparent_back_color);
            base.OnLoad(e);
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
