/*
 * A fixed dialog with a white caption panel at the top. The parameterized constructor adds a
 * question label and a row of buttons below it, each button wired to a handler the caller
 * supplies. Two nested TableLayoutPanels hold the content, and the form then grows or shrinks to
 * fit. The caption panel and the question label share OnPaint, which draws an etched two-line
 * separator along their bottom edge. CreateParams adds a drop shadow and, when the application
 * texts are right-to-left, mirrored layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TelbeLia.FinishingLogics
{
	/// <summary>
	/// Summary description for AskForActionDlg.
	/// </summary>
	public class AskForActionDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// Win32 flags used in CreateParams: the window class drop shadow, mirrored layout, and a
        /// flag that stops child windows from inheriting the mirroring.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_LAYOUTRTL = 0x00400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
        
        protected System.Windows.Forms.Label lblCaption;
        protected System.Windows.Forms.Panel pnlCaption;
        /// <summary>
        /// Read when the window handle is created. In the designer the styles are left alone, and
        /// when ApplicationTexts.Global is null the right-to-left step is skipped. RightToLeft is
        /// set as well, so text direction matches the mirrored layout.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                
                CreateParams cp = base.CreateParams;
                if(!DesignMode)
                {
                    cp.ClassStyle |= CS_DROPSHADOW;
                    if(TelbeLia.Utilities.ApplicationTexts.Global != null)
                    {
                        if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                        {
                            cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                            RightToLeft = RightToLeft.Yes;
                        };
                    };
                };
                return cp;
            }
        }
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public AskForActionDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            TelbeLia.Utilities.VersionManagementBaseDlg.SetRightToLeft(this);
		}

        /// <summary>
        /// Unlike the default constructor, this one does not call SetRightToLeft. AutoSize stays
        /// off while controls are added and is switched on at the end. Each pair's Key becomes a
        /// button caption and its Value the Click handler. With no pairs the button row is empty.
        /// Nothing here closes the form or sets DialogResult.
        /// </summary>
        public AskForActionDlg(string qustion, params Pair<string, EventHandler>[] pairs)
        {
            InitializeComponent();
            AutoSize = false;
            int col = 0;
            int row = 0;
            TableLayoutPanel tbl = new TableLayoutPanel();
            tbl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tbl.AutoSize = true;
            // Keeps the button row at the bottom right of its cell in the outer panel.
            tbl.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            
            row = tbl.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            
           
            for (int i = 0; i < pairs.Length; i++)
            {
                
                Button btn = new Button();    
                btn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                btn.AutoSize = true;
                
                btn.Margin = new Padding(3);
                btn.Padding = new Padding(3);

                btn.Text = pairs[i].Key;
                btn.Click += pairs[i].Value;
                // Column styles are added in order, so the new column's index equals i, the column
                // the button goes into.
                col = tbl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                tbl.Controls.Add(btn, i, row);
            };
            
            Label lbl = new Label();
            lbl.Text = qustion;
            // Borrows the caption font, Arial 14.25 bold, from the designer label.
            lbl.Font = this.lblCaption.Font;
            lbl.Padding = new Padding(6);
            lbl.Margin = new Padding(6);
            lbl.AutoSize = true;
            // Sends the label's painting to the shared OnPaint, which gives the question its own
            // separator line.
            lbl.Paint += delegate(object sender, PaintEventArgs e)
            {
                OnPaint(sender, e);
            };
            
            // One autosized column holding two rows: the question above, the buttons below.
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.AutoSize = true;
            // Starts right under the caption panel, at (0, 84) with the designer layout.
            panel.Location = new Point(pnlCaption.Left, pnlCaption.Bottom);
            col = panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            row = panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.Controls.Add(lbl, col, row);


            row = panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.Controls.Add(tbl, col, row);
            Controls.Add(panel);

            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AutoSize = true;
        }

        /// <summary>
        /// Draws a dark line and below it a light line, each offset upward by the pen widths. With
        /// 1-pixel pens and a client height of 60, the dark line falls at y 58 and the light one at
        /// y 59. Senders that are not controls are ignored.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            if(sender is Control)
            {
                Control ctrl = sender as Control;
                e.Graphics.DrawLine(SystemPens.ControlDark, 0f
                    , ctrl.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width
                    , ctrl.ClientRectangle.Width
                    , ctrl.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
                e.Graphics.DrawLine(SystemPens.ControlLight, 0f
                    , ctrl.ClientRectangle.Bottom - SystemPens.ControlLight.Width
                    , ctrl.ClientRectangle.Width
                    , ctrl.ClientRectangle.Bottom - SystemPens.ControlLight.Width);
            };
        }

        /// <summary>
        /// The caption panel uses the same etched separator as the question label.
        /// </summary>
        private void pnlCaption_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            OnPaint(sender, e);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing; the base form then releases its
			// own resources.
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
            this.lblCaption = new System.Windows.Forms.Label();
            this.pnlCaption = new System.Windows.Forms.Panel();
            this.pnlCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCaption.Location = new System.Drawing.Point(13, 12);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(217, 60);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Finishing ";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCaption
            // 
            this.pnlCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCaption.BackColor = System.Drawing.Color.White;
            this.pnlCaption.Controls.Add(this.lblCaption);
            this.pnlCaption.Location = new System.Drawing.Point(0, 0);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Size = new System.Drawing.Size(247, 84);
            this.pnlCaption.TabIndex = 10;
            this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
            // 
            // AskForActionDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(247, 232);
            this.Controls.Add(this.pnlCaption);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskForActionDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Finishing";
            this.pnlCaption.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
