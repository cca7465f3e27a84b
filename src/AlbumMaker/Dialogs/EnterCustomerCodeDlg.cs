/*
 * Shows a modal dialog that asks for a customer code, themes itself from the runtime environment
 * and checks the code through an optional callback when the dialog closes. The constructor runs
 * the designer layout first and then InitializeDialog, which applies right-to-left layout, theme
 * colors, header and footer images and localized texts. The OK button only sets DialogResult.
 * OnClosing then passes the trimmed text to ValidateCode and cancels the close when the code is
 * rejected, counting each failure in m_try. OK stays disabled while the trimmed text is empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace AlbumMaker.Dialogs
{
    public class EnterCustomerCodeDlg : Form
    {
        private PictureBox pboxTop;
        private PictureBox pboxBottom;
        private PictureBox pboxLogo;
        private Button button2;
        private Button button1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TextBox textBox1;
        private Label label1;
        /// <summary>
        /// Number of rejected codes the dialog tolerates; the rejection after that ends the
        /// application.
        /// </summary>
        private const int m_maxTry = 10;
        /// <summary>
        /// Win32 class and extended window style bits that CreateParams ORs in: a drop shadow, and
        /// a mirrored right-to-left layout that child windows do not inherit.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const Int32 WS_EX_LAYOUTRTL = 0x00400000;
        private const Int32 WS_EX_NOINHERITLAYOUT = 0x00100000;
        /// <summary>
        /// Color.Empty from the environment means there is no themed value, so the form keeps its
        /// current color.
        /// </summary>
        protected void CustomizationMainArea()
        {
            // ------------------------------------------------
            // process parent customization
            // ------------------------------------------------

            // gets wizards main area back color
            Color backColor = Color.Empty;
            if ((backColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaBackColor")) != Color.Empty)
            {
                this.BackColor = backColor;
            }

            // gets wizard form fore color
            Color foreColor = Color.Empty;
            if ((foreColor = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.MainArea.MainAreaTextColor")) != Color.Empty)
            {
                this.ForeColor = foreColor;
            }
        }

        private void InitializeDialog()
        {

            // -------------------------------
            // Process inherited customization
            // -------------------------------

            int i;
            if (ApplicationTexts.Global.RightToLeft == true)
            {
                // Only the form's direct children are set; controls inside the two table layout
                // panels keep their Inherit value and take it from their panel.
                for (i = 0; i < this.Controls.Count; i++)
                {
                    this.Controls[i].RightToLeft = RightToLeft.Yes;
                }
            }

            Color c = Color.Empty;
            Image image = null;

            CustomizationMainArea();

            #region Top and logo

            Bitmap bmp = null;
            // The assignment inside the condition makes the box visible only when the environment
            // supplies an image.
            if (pboxTop.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.TopPanel")) != null))
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    // Mirrors the box horizontally: the new Left is the parent width minus the old
                    // Right. For example, a 980-wide box at 0 in a 648-wide client moves to -332,
                    // so its right edge sits at 648.
                    pboxTop.Left = pboxTop.Parent.ClientRectangle.Width - (int)pboxTop.Right;
                }

                // The header image is stretched into a bitmap of the box's client size, and bmp is
                // kept so the logo can reuse the matching strip as its background.
                bmp = new Bitmap(pboxTop.ClientRectangle.Width, pboxTop.ClientRectangle.Height);

                Graphics gr = Graphics.FromImage(bmp);

                gr.DrawImage(image,
                             new Rectangle(0, 0, bmp.Width, bmp.Height),
                             new Rectangle(0, 0, image.Width, image.Height),
                             GraphicsUnit.Pixel);

                gr.Dispose();

                pboxTop.Image = bmp;
            }



            if (pboxLogo.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.LogoPanel")) != null))
            {
                Bitmap newBmp = new Bitmap(pboxLogo.Bounds.Width, pboxLogo.Bounds.Height);

                Graphics gr = Graphics.FromImage(newBmp);
                // The logo background is the part of the stretched header under the logo's bounds,
                // sampled before the logo is mirrored for right-to-left.
                if (bmp != null)
                {
                    gr.DrawImage(bmp, new Rectangle(0, 0, newBmp.Width, newBmp.Height),
                                 new Rectangle(pboxLogo.Bounds.X,
                                                pboxLogo.Bounds.Y,
                                                pboxLogo.Bounds.Width,
                                                pboxLogo.Bounds.Height),
                                 GraphicsUnit.Pixel);
                }
                // Centers the logo, and an image larger than the box is squeezed from the box's
                // left or top edge. For example, in a 234x55 box a 200x40 image is drawn at (17,7)
                // at full size, while a 300x40 image is drawn at (0,7), 234 pixels wide.
                gr.DrawImage(image,
                             new Rectangle(Math.Max(0, (newBmp.Width - image.Width) / 2),
                                        Math.Max(0, (newBmp.Height - image.Height) / 2),
                                        Math.Min(newBmp.Width, image.Width),
                                        Math.Min(newBmp.Height, image.Height)),
                             new Rectangle(0,
                                        0,
                                        image.Width,
                                        image.Height),
                             GraphicsUnit.Pixel);

                gr.Dispose();

                pboxLogo.Image = newBmp;

                if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    pboxLogo.Location = new Point(pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width
                                                  - pboxLogo.Location.X,
                                                  pboxLogo.Location.Y);
                }
            }

            if (pboxBottom.Visible = ((pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage("Wizards.HeaderFooter.BottomPanel")) != null))
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    pboxBottom.Left = pboxBottom.Parent.ClientRectangle.Width - (int)pboxBottom.Right;
                }
            }

            #endregion

            // The window title, button captions and prompt come from the global localized text
            // table by numeric id.
            Text = ApplicationTexts.Global.Text(13011);
            button1.Text = ApplicationTexts.Global.Text(8);
            button2.Text = ApplicationTexts.Global.Text(5);

            label1.Text = ApplicationTexts.Global.Text(13012);
        }

        /// <summary>
        /// Reading returns the trimmed text, while setting stores the value as given.
        /// </summary>
        public string CustomerCode
        {
            get { return textBox1.Text.Trim(); }
            set { textBox1.Text = value; }
        }

        private int m_try = 0;
        /// <summary>
        /// Optional callback run on an OK close; when it is null, OnClosing accepts whatever was
        /// entered.
        /// </summary>
        public ValidateCodeHandler ValidateCode;
        
        public EnterCustomerCodeDlg()
        {
            InitializeComponent();
            InitializeDialog();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            button1.Enabled = !string.IsNullOrEmpty(textBox1.Text.Trim());
            textBox1.Focus();
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // set custom shadow
                CreateParams cp = base.CreateParams;
                // Skipped in the designer. At run time it adds the drop shadow and, when the
                // global texts are right-to-left, mirrors the window layout and sets RightToLeft.
                if (!this.DesignMode)
                {
                    cp.ClassStyle |= CS_DROPSHADOW;
                    if (ApplicationTexts.Global != null)
                    {
                        if (ApplicationTexts.Global.RightToLeft == true)
                        {
                            cp.ExStyle |= WS_EX_NOINHERITLAYOUT | WS_EX_LAYOUTRTL;
                            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                        }
                    }
                }
                return cp;
            }
        }
       
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These images are the bitmaps built in InitializeDialog, so the dialog disposes
                // them itself.
                if (pboxTop != null && pboxTop.Image != null)
                {
                    pboxTop.Image.Dispose();
                }
                if (pboxLogo != null && pboxLogo.Image != null)
                {
                    pboxLogo.Image.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// button1 has DialogResult None, so closing comes from its click handler setting OK;
        /// AcceptButton and CancelButton bind Enter and Escape to button1 and button2.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterCustomerCodeDlg));
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.pboxLogo = new System.Windows.Forms.PictureBox();
            this.pboxBottom = new System.Windows.Forms.PictureBox();
            this.pboxTop = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.Location = new System.Drawing.Point(84, 3);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(555, 39);
            this.label1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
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
            this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pboxBottom.Location = new System.Drawing.Point(0, 210);
            this.pboxBottom.Name = "pboxBottom";
            this.pboxBottom.Size = new System.Drawing.Size(980, 17);
            this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pboxBottom.TabIndex = 9;
            this.pboxBottom.TabStop = false;
            // 
            // pboxTop
            // 
            this.pboxTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pboxTop.Location = new System.Drawing.Point(0, 0);
            this.pboxTop.Name = "pboxTop";
            this.pboxTop.Size = new System.Drawing.Size(980, 71);
            this.pboxTop.TabIndex = 8;
            this.pboxTop.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.button1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button2, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(474, 175);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(162, 29);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.textBox1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(43, 92);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(563, 65);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(3, 42);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(557, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // EnterCustomerCodeDlg
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(648, 225);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.pboxLogo);
            this.Controls.Add(this.pboxBottom);
            this.Controls.Add(this.pboxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterCustomerCodeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Maker";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Setting OK closes the modal dialog through OnClosing, where validation may cancel the
        /// close.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult == DialogResult.OK)
            {
                if (ValidateCode != null)
                {
                    // A rejected code cancels the close and counts a failure. With m_maxTry at 10,
                    // failures one to ten show an error naming the code, and the eleventh exits
                    // the application.
                    if (e.Cancel = !ValidateCode(textBox1.Text.Trim()))
                    {
                        if (++m_try > m_maxTry)
                        {
                            Application.Exit();
                        }
                        else
                        {
                            MessageBox.Show(String.Format(ApplicationTexts.Global.Text(56018), textBox1.Text.Trim()),
                                            ApplicationTexts.Global.Text(2),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
        public delegate bool ValidateCodeHandler(string code);

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only text keeps OK disabled, matching the trim done by CustomerCode and
            // OnClosing.
            button1.Enabled = !string.IsNullOrEmpty(textBox1.Text.Trim());
        }
    }
}
