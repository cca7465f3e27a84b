/*
 * A dialog that collects a digit count and a start number and formats them into an auto count
 * expression for dynamic texts. Both text boxes accept only digits and control keys. The
 * StartNumber and DigitNumber properties parse the boxes as unsigned integers on every read and
 * treat anything unparsable as zero. OK sets DialogResult only when the digit count is between 1
 * and 4; AutoCount then builds the expression from the two values.
 */
namespace TelbeLia.Utilities
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Resources;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog that builds an auto count expression for dynamic texts.
    /// </summary>
    public class AutoCountDynTextDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelCntl;
        private System.Windows.Forms.Panel panelButtom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtStartNumber;
        private System.Windows.Forms.TextBox txtDigitNumber;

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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AutoCountDynTextDlg));
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelButtom = new System.Windows.Forms.Panel();
            this.panelCntl = new System.Windows.Forms.Panel();
            this.txtDigitNumber = new System.Windows.Forms.TextBox();
            this.txtStartNumber = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.panelButtom.SuspendLayout();
            this.panelCntl.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKBtn
            // 
            this.OKBtn.Location = new System.Drawing.Point(328, 10);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.TabIndex = 0;
            this.OKBtn.Text = "OK";
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(408, 10);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.TabIndex = 0;
            this.CancelBtn.Text = "Cancel";
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelButtom);
            this.panelMain.Controls.Add(this.panelCntl);
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(496, 143);
            this.panelMain.TabIndex = 3;
            // 
            // panelButtom
            // 
            this.panelButtom.Controls.Add(this.OKBtn);
            this.panelButtom.Controls.Add(this.CancelBtn);
            this.panelButtom.Location = new System.Drawing.Point(0, 100);
            this.panelButtom.Name = "panelButtom";
            this.panelButtom.Size = new System.Drawing.Size(494, 42);
            this.panelButtom.TabIndex = 1;
            this.panelButtom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtom_Paint);
            // 
            // panelCntl
            // 
            this.panelCntl.Controls.Add(this.txtDigitNumber);
            this.panelCntl.Controls.Add(this.txtStartNumber);
            this.panelCntl.Controls.Add(this.label2);
            this.panelCntl.Controls.Add(this.label1);
            this.panelCntl.Location = new System.Drawing.Point(0, 0);
            this.panelCntl.Name = "panelCntl";
            this.panelCntl.Size = new System.Drawing.Size(494, 100);
            this.panelCntl.TabIndex = 0;
            // 
            // txtDigitNumber
            // 
            this.txtDigitNumber.Location = new System.Drawing.Point(159, 25);
            this.txtDigitNumber.Name = "txtDigitNumber";
            this.txtDigitNumber.Size = new System.Drawing.Size(322, 20);
            this.txtDigitNumber.TabIndex = 78;
            this.txtDigitNumber.Text = "4";
            this.txtDigitNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDigitNumber_KeyPress);
            // 
            // txtStartNumber
            // 
            this.txtStartNumber.Location = new System.Drawing.Point(159, 54);
            this.txtStartNumber.Name = "txtStartNumber";
            this.txtStartNumber.Size = new System.Drawing.Size(322, 20);
            this.txtStartNumber.TabIndex = 77;
            this.txtStartNumber.Text = "1";
            this.txtStartNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStartNumber_KeyPress);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.label2.Location = new System.Drawing.Point(15, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(133, 22);
            this.label2.TabIndex = 75;
            this.label2.Text = "Start from";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.label1.Location = new System.Drawing.Point(15, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 22);
            this.label1.TabIndex = 74;
            this.label1.Text = "Digit number";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AutoCountDynTextDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(494, 141);
            this.Controls.Add(this.panelMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoCountDynTextDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Auto count dynamic texts";
            this.panelMain.ResumeLayout(false);
            this.panelButtom.ResumeLayout(false);
            this.panelCntl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Stays null unless something assigns it, in which case Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public AutoCountDynTextDlg(
            bool forTexts
        )
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor of the dialog
        /// </summary>
        public AutoCountDynTextDlg()
        {
            InitializeComponent();

            // Apply new texts
            ApplicationTexts.Global.SetDialogTexts( this );
        }

        /// <summary>
        /// Values 1 to 4 pass. Zero fails, and an empty or unparsable box also reads as zero. Five
        /// or more shows text 4010. On failure DialogResult stays unset, so the dialog remains
        /// open.
        /// </summary>
        private void OKBtn_Click(object sender, System.EventArgs e)
        {
            if( DigitNumber == 0 || DigitNumber > 4 )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 4010 ) );
                return;
  }

  this.DialogResult = DialogResult.OK;
        }

 
        /// <summary>
        /// Draws an etched separator across the top of the button panel: a DarkDark line at y equal
        /// to the border width, then a Light line one width lower. With a 1-pixel border these fall
        /// at y = 1 and y = 2.
        /// </summary>
        private void panelButtom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Color LineColorShadow = System.Windows.Forms.ControlPaint.Light( System.Drawing.SystemColors.Control );
            System.Drawing.Color LineColorHighLight = System.Windows.Forms.ControlPaint.DarkDark( System.Drawing.SystemColors.Control );
            int nLineWidth = System.Windows.Forms.SystemInformation.BorderSize.Width;

            using( System.Drawing.Pen penHighLight = new System.Drawing.Pen( LineColorHighLight, nLineWidth) )
                e.Graphics.DrawLine( penHighLight, 0, nLineWidth,
                    this.panelButtom.Width, nLineWidth );
            using( System.Drawing.Pen penShadow = new System.Drawing.Pen( LineColorShadow, nLineWidth) )
                e.Graphics.DrawLine( penShadow, 0, 2*nLineWidth,
                    this.panelButtom.Width, 2*nLineWidth);
        }
  
        /// <summary>
        /// Handled set to true rejects the key. A digit leaves it false. Any other key is rejected
        /// unless Char.IsControl is true, so Backspace and other control keys still reach the box.
        /// </summary>
        private void txtStartNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only Digit numbers are available
            if((e.Handled = !Char.IsDigit(e.KeyChar))) 
            {
                // Backspace, Tab, Enter, Esc are also valid 
                if((e.Handled = !Char.IsControl(e.KeyChar))) 
                    return;
            }
        }

        private void txtDigitNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only Digit numbers are available
            if((e.Handled = !Char.IsDigit(e.KeyChar))) 
            {
                // Backspace, Tab, Enter, Esc are also valid 
                if((e.Handled = !Char.IsControl(e.KeyChar))) 
                    return;
            }
        }

  /// <summary>
  /// Empty text, or a value above uint.MaxValue, fails to parse and reads as 0.
  /// </summary>
  public uint StartNumber
  {
    get 
        { 
            uint uiValue = 0;
            try
            {
                uiValue = uint.Parse(txtStartNumber.Text);
            }
            catch
            {
                uiValue = 0;
            }

            return uiValue;
        }

        set { txtStartNumber.Text = value.ToString(); }
  }

  /// <summary>
  /// Parsed the same way as StartNumber. A result of 0 makes OK reject the dialog.
  /// </summary>
  public uint DigitNumber
  {
    get 
        { 
            uint uiValue = 0;
            try
            {
                uiValue = uint.Parse(txtDigitNumber.Text);
            }
            catch
            {
                uiValue = 0;
            }

            return uiValue;
        }
        set { txtDigitNumber.Text = value.ToString(); }
  }

  public string AutoCount
  {
      get 
    {
        // The digit count comes first and the start number second: digit count 4 and start 1 give
        // %auto_count 4, 1.
        return String.Format( "%auto_count {0}, {1}", DigitNumber, StartNumber );
    }
    }
    }

}
