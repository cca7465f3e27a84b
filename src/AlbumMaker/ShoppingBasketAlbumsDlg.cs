/*
 * Shows a read-only rich-text report of a shopping basket's albums, lets the user print it, and
 * mirrors the layout for right-to-left languages. Setting either Connection or ShoppingBaksetInfo
 * rebuilds the report, but text appears only once both are non-null, so they may be set in either
 * order. Printing runs through printDocument1, whose page handler tracks a character offset in
 * checkPrint between pages. Each report's fonts belong to the dialog and are disposed when the
 * report is rebuilt or the form is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using TelbeLia.Utilities;
using System.IO;
using System.Xml.Serialization;
using TelbeLia.Database;
using AlbumMaker;
using System.Management;
using CrossPlatform;

namespace AlbumMaker
{
	public class ShoppingBasketAlbumsDlg : Form
	{
		public ShoppingBasketAlbumsDlg()
		{
			InitializeComponent();
			// At design time the designer skips the icon file and the localized texts, leaving the
			// designer defaults.
			if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
			{
				string sIconPath = Path.Combine(OsUtils.ApplicationStartup, "App.ico");
				if (File.Exists(sIconPath))
				{
					pboxIcon.Image = ConfigUtil.LoadIcon(sIconPath);
				}
			}
			if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
			{
				this.Text = ApplicationTexts.Global.Text(63125);	// "Shopping basket summary"
				lblCaption.Text = ApplicationTexts.Global.Text(63125);		// "Shopping basket summary"
				btnClose.Text = ApplicationTexts.Global.Text(11);		// "Close"
                btnPrint.Text = ApplicationTexts.Global.Text(61383);      // "Print"
                lblCaption.Font = new Font(this.Font.FontFamily.Name, this.Font.Size + 2, FontStyle.Bold | FontStyle.Italic);
			}
			// Takes its direction from ApplicationTexts.Global and changes nothing when Global is
			// null.
			SetRightToLeft(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
				// The dialog created these fonts for the report, so it releases them here.
				foreach (Font font in m_reportFonts) font.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ShoppingBasketAlbumsDlg));
			this.pnlCaption = new Panel();
			this.pboxIcon = new PictureBox();
			this.lblCaption = new Label();
			this.btnClose = new Button();
			this.btnPrint = new Button();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new PrintDialog();
			this.richTextBox1 = new RichTextBoxPrintCtrl();
			this.pnlCaption.SuspendLayout();
			((ISupportInitialize)(this.pboxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlCaption
			// 
			this.pnlCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlCaption.BackColor = Color.White;
			this.pnlCaption.Controls.Add(this.pboxIcon);
			this.pnlCaption.Controls.Add(this.lblCaption);
			this.pnlCaption.Location = new Point(0, 0);
			this.pnlCaption.Name = "pnlCaption";
			this.pnlCaption.Size = new Size(996, 68);
			this.pnlCaption.TabIndex = 27;
			this.pnlCaption.Paint += new PaintEventHandler(this.pnlCaption_Paint);
			// 
			// pboxIcon
			// 
			this.pboxIcon.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.pboxIcon.Location = new Point(940, 8);
			this.pboxIcon.Name = "pboxIcon";
			this.pboxIcon.Size = new Size(46, 47);
			this.pboxIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pboxIcon.TabIndex = 2;
			this.pboxIcon.TabStop = false;
			// 
			// lblCaption
			// 
			this.lblCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblCaption.Location = new Point(8, 8);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new Size(918, 49);
			this.lblCaption.TabIndex = 1;
			this.lblCaption.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.Location = new Point(910, 632);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.TabIndex = 28;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnPrint.Location = new Point(8, 632);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new Size(75, 23);
			this.btnPrint.TabIndex = 30;
			this.btnPrint.Text = "Print...";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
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
			// richTextBox1
			// 
			this.richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.richTextBox1.Location = new Point(7, 74);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new Size(986, 552);
			this.richTextBox1.TabIndex = 29;
			this.richTextBox1.Text = "";
			// 
			// ShoppingBasketAlbumsDlg
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(996, 663);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.pnlCaption);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShoppingBasketAlbumsDlg";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Shopping basket summary";
			this.pnlCaption.ResumeLayout(false);
			((ISupportInitialize)(this.pboxIcon)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Right-to-left layouting

		/// <summary>
		/// Recurses into child controls before handling the control itself. A control is mirrored
		/// as newLeft = parentWidth - Left - Width: with a parent 996 wide, a button at Left 8 and
		/// Width 75 moves to 913. A control anchored Left only becomes anchored Right only, and the
		/// reverse; anchors on both sides or on neither are left alone.
		/// </summary>
		public static void SetRightToLeft(Control control, RightToLeft rightToLeft)
		{
			foreach (Control subcontrol in control.Controls)
				SetRightToLeft(subcontrol, rightToLeft);

			// Mirrors only when the direction actually changes, so a repeated call with the same
			// value does not flip the positions back.
			if (control.RightToLeft != rightToLeft)
			{
				bool doLayout = false;
				if (control.Parent != null)
				{
					// A parent that exposes RightToLeftLayout, such as a Form, mirrors its
					// children itself, so moving them here as well would flip them twice.
					if (control.Parent.GetType().GetProperty("RightToLeftLayout") != null)
						doLayout = false;
					else
						doLayout = true;
				}
				else
				{
					doLayout = true;
				}

				if (doLayout)
				{
					control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;
					if ((control.Anchor & AnchorStyles.Left) != 0 && (control.Anchor & AnchorStyles.Right) == 0)
					{
						control.Anchor &= ~AnchorStyles.Left;
						control.Anchor |= AnchorStyles.Right;
					}
					else if ((control.Anchor & AnchorStyles.Right) != 0 && (control.Anchor & AnchorStyles.Left) == 0)
					{
						control.Anchor &= ~AnchorStyles.Right;
						control.Anchor |= AnchorStyles.Left;
					}
				}

				control.RightToLeft = rightToLeft;
			}

			try
			{
				// Looked up by reflection because only some control types have this property. Any
				// failure is written to debug output and ignored.
				System.Reflection.PropertyInfo prop = control.GetType().GetProperty("RightToLeftLayout");

				if (prop != null)
				{
					prop.SetValue(control, rightToLeft == RightToLeft.Yes, null);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.ToString());
			}
		}

		public static void SetRightToLeft(Form form, RightToLeft rightToLeft)
		{
			foreach (Control control in form.Controls)
				SetRightToLeft(control, rightToLeft);

			// Assigns RightToLeft first, then turns RightToLeftLayout on only for RightToLeft.Yes.
			form.RightToLeftLayout = (form.RightToLeft = rightToLeft) == RightToLeft.Yes;
		}

		public static void SetRightToLeft(Form form)
		{
			if (ApplicationTexts.Global != null)
			{
				SetRightToLeft(
					form,
					ApplicationTexts.Global.RightToLeft
					? RightToLeft.Yes
					: RightToLeft.No);
			}
		}

        #endregion // Right-to-left layouting

        private void DisplayReport(ShoppingBasketInfo shoppingBaksetInfo, DBDatabase connection)
        {
            // Clear the RTF textbox
            richTextBox1.Clear();
            // The text box was just cleared and no longer draws with the old fonts, so they can be
            // released.
            foreach (Font font in m_reportFonts) font.Dispose();

            // Build and display shopping basket report only if there is a shopping basket and valid connection
            if (shoppingBaksetInfo != null && connection != null)
            {

                // Create shopping basket albums report object
                ShoppingBasketAlbumsReport report = new ShoppingBasketAlbumsReport();

                // Define fonts
                Font fontBold = new Font(this.Font.FontFamily.Name, this.Font.Size + 2,  FontStyle.Bold | FontStyle.Italic);
                Font fontItalic = new Font(this.Font.FontFamily.Name, this.Font.Size + 1, FontStyle.Italic);
                Font fontRegular = new Font(this.Font.FontFamily.Name, this.Font.Size + 1, FontStyle.Regular);
                // Kept so that the next rebuild or Dispose can release them.
                m_reportFonts = new Font[] { fontBold, fontItalic, fontRegular };

                // Build the report
                report.WriteShoppingBasketAlbumsReport(shoppingBaksetInfo, connection, richTextBox1, fontBold, fontItalic, fontRegular);
 
            }

        }

        private void pnlCaption_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Panel)
            {
                Panel panel = sender as Panel;
                // Draws a dark line just above a light line along the bottom of the panel to form
                // a separator. With pens 1 wide and a panel 68 high, the dark line falls at y 66
                // and the light line at y 67.
                e.Graphics.DrawLine(SystemPens.ControlDark,
                    0f, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width,
                    (float)panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
                e.Graphics.DrawLine(SystemPens.ControlLight,
                    0f, panel.ClientRectangle.Height - SystemPens.ControlLight.Width,
                    (float)panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // On a modal dialog, setting DialogResult closes the form.
            this.DialogResult = DialogResult.OK;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                // Print raises BeginPrint once and then PrintPage for each page.
                printDialog1.Document.Print();
            }
        }

        private void printDocument1_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Restarts every print job from the first character.
            checkPrint = 0;
        }

        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The returned value becomes the start offset of the next page, and more pages are
            // requested while it is still below the text length.
            checkPrint = richTextBox1.Print(checkPrint, richTextBox1.TextLength, e);
            if (checkPrint < richTextBox1.TextLength)
                e.HasMorePages = true;
            else
                e.HasMorePages = false;
        }

        private System.ComponentModel.Container components = null;
        protected Panel pnlCaption;
        protected PictureBox pboxIcon;
        protected Label lblCaption;
        private Button btnClose;		// for closing the form

        /// <summary>
        /// Holds database connection
        /// </summary>
        private DBDatabase m_connection = null;
        /// <summary>
        /// Rebuilds the report on every assignment, even when the new value equals the old one.
        /// </summary>
        public DBDatabase Connection { get { return m_connection; } set { m_connection = value; DisplayReport(m_shoppingBaksetInfo, m_connection); } }

        /// <summary>
        /// Holds shopping basket info
        /// </summary>
        private ShoppingBasketInfo m_shoppingBaksetInfo = null;
        public ShoppingBasketInfo ShoppingBaksetInfo { get { return m_shoppingBaksetInfo; } set { m_shoppingBaksetInfo = value; DisplayReport(m_shoppingBaksetInfo, m_connection); } }

        private RichTextBoxPrintCtrl richTextBox1;
        // Fonts of the displayed report; the text box draws with them until it is cleared
        private Font[] m_reportFonts = new Font[0];
        private Button btnPrint;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private PrintDialog printDialog1;
        /// <summary>
        /// Character offset in richTextBox1 at which the next printed page begins.
        /// </summary>
        private int checkPrint = 0;
    }
}
