/*
 * Edits the margin print text settings of an album, or of its cover, in a dialog that works with
 * an owning album-type dialog. On load it copies the stored margin text settings into the
 * controls. As check boxes change, it builds a sample line. Each change pushes a preview to the
 * owner through UpdateText. Location is stored in centimetres and shown in the configured unit,
 * multiplied or divided by 2.54 for inches. OK writes the controls back into the album data, and
 * Cancel reloads the stored values and previews them again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace AlbumMaker.Config
	{
	/// <summary>
	/// Settings dialog for the margin print text.
	/// </summary>
	public class MarginTextDlg:Form
		{
		private Button btnTextFont;
		private TextBox fontNameSize;
		private CheckBox orderNoCtl;
		private CheckBox PageNoCtl;
		private CheckBox CustCtl;
		private CheckBox freeCtl;
		private TextBox freeTextCtl;
		private TextBox textOutputCtl;
		private GroupBox directionGroup;
		private RadioButton leftDirCtl;
		private RadioButton centerDirCtl;
		private RadioButton rightDirCtl;
		private Button btnPreview;
		private Button btnOK;
		private Button btnCancel;
		private Label dimCtl;
		private TextBox locationCtl;
		private RadioButton rightLocCtl;
		private RadioButton leftLocCtl;
		private RadioButton topLocCtl;
		private CheckBox marginPrintCtl;
		private GroupBox locationGroup;
		private GroupBox groupBox1;
		private CheckBox dateCtl;
		private CheckBox barcodeCtl;
		private CheckBox chkSpineWidth;
		private CheckBox chkCopiesCount;
		private Button btnFontColor;
		private RadioButton BottomLocCtl;
		private Label label1;
		private Label label2;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// In cover mode, stored location, anchor and alignment are not written back, and the spine
		/// width option becomes available.
		/// </summary>
		bool m_cover = false;
		DefineAlbumTypeDLG m_albumType = null;
		private AlbumMaker.Utils.CommonData m_commonData = null;
		private TelbeLia.Objects.AlbumTypeData m_albumData = null;
		/// <summary>
		/// Font used for the sample and passed to the owner. It is replaced by the stored font on
		/// load and by the font picker.
		/// </summary>
		Font m_font = new Font("Arial", 8.5f);
		/// <summary>
		/// Sample text colour. It is loaded from the album data, changed by the colour picker, and
		/// written back on OK.
		/// </summary>
		System.Drawing.Color m_textColor = Color.Black;

		public MarginTextDlg(DefineAlbumTypeDLG dlg, AlbumMaker.Utils.CommonData commonData, TelbeLia.Objects.AlbumTypeData albumData, bool cover)
			{
			InitializeComponent();
			TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
			AlbumMaker.Utils.GeneralUtils.SetRightToLeft(this);

			m_albumType = dlg;
			m_commonData = commonData;
			m_albumData = albumData;
			m_cover = cover;
			}

		/// <summary>
		/// Builds the controls only and sets none of the album fields that the Load handler and the
		/// buttons read.
		/// </summary>
		public MarginTextDlg(bool forTexts)
			{
			InitializeComponent();
			}//public MarginTextDlg(bool forTexts)

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			if( disposing )
				{
				if (components != null) {components.Dispose();}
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
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnPreview = new System.Windows.Forms.Button();
			this.marginPrintCtl = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnFontColor = new System.Windows.Forms.Button();
			this.chkSpineWidth = new System.Windows.Forms.CheckBox();
			this.chkCopiesCount = new System.Windows.Forms.CheckBox();
			this.btnTextFont = new System.Windows.Forms.Button();
			this.fontNameSize = new System.Windows.Forms.TextBox();
			this.textOutputCtl = new System.Windows.Forms.TextBox();
			this.freeTextCtl = new System.Windows.Forms.TextBox();
			this.barcodeCtl = new System.Windows.Forms.CheckBox();
			this.freeCtl = new System.Windows.Forms.CheckBox();
			this.CustCtl = new System.Windows.Forms.CheckBox();
			this.PageNoCtl = new System.Windows.Forms.CheckBox();
			this.orderNoCtl = new System.Windows.Forms.CheckBox();
			this.dateCtl = new System.Windows.Forms.CheckBox();
			this.locationGroup = new System.Windows.Forms.GroupBox();
			this.rightLocCtl = new System.Windows.Forms.RadioButton();
			this.leftLocCtl = new System.Windows.Forms.RadioButton();
			this.topLocCtl = new System.Windows.Forms.RadioButton();
			this.BottomLocCtl = new System.Windows.Forms.RadioButton();
			this.locationCtl = new System.Windows.Forms.TextBox();
			this.dimCtl = new System.Windows.Forms.Label();
			this.directionGroup = new System.Windows.Forms.GroupBox();
			this.rightDirCtl = new System.Windows.Forms.RadioButton();
			this.leftDirCtl = new System.Windows.Forms.RadioButton();
			this.centerDirCtl = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.locationGroup.SuspendLayout();
			this.directionGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(366, 334);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(446, 334);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnPreview
			// 
			this.btnPreview.Location = new System.Drawing.Point(286, 334);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(75, 23);
			this.btnPreview.TabIndex = 4;
			this.btnPreview.Text = "Preview";
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// marginPrintCtl
			// 
			this.marginPrintCtl.Location = new System.Drawing.Point(17, 12);
			this.marginPrintCtl.Name = "marginPrintCtl";
			this.marginPrintCtl.Size = new System.Drawing.Size(328, 24);
			this.marginPrintCtl.TabIndex = 0;
			this.marginPrintCtl.Text = "Margin print";
			this.marginPrintCtl.CheckedChanged += new System.EventHandler(this.marginPrintCtl_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textOutputCtl);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.btnFontColor);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.btnTextFont);
			this.groupBox1.Controls.Add(this.fontNameSize);
			this.groupBox1.Controls.Add(this.chkSpineWidth);
			this.groupBox1.Controls.Add(this.chkCopiesCount);
			this.groupBox1.Controls.Add(this.freeTextCtl);
			this.groupBox1.Controls.Add(this.barcodeCtl);
			this.groupBox1.Controls.Add(this.freeCtl);
			this.groupBox1.Controls.Add(this.CustCtl);
			this.groupBox1.Controls.Add(this.PageNoCtl);
			this.groupBox1.Controls.Add(this.orderNoCtl);
			this.groupBox1.Controls.Add(this.dateCtl);
			this.groupBox1.Location = new System.Drawing.Point(8, 40);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(398, 276);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Content";
			// 
			// btnFontColor
			// 
			this.btnFontColor.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnFontColor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnFontColor.Location = new System.Drawing.Point(298, 185);
			this.btnFontColor.Name = "btnFontColor";
			this.btnFontColor.Size = new System.Drawing.Size(92, 23);
			this.btnFontColor.TabIndex = 7;
			this.btnFontColor.Text = "Font color";
			this.btnFontColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFontColor.UseVisualStyleBackColor = true;
			this.btnFontColor.Click += new System.EventHandler(this.btnFontColor_Click);
			// 
			// chkSpineWidth
			// 
			this.chkSpineWidth.Location = new System.Drawing.Point(206, 106);
			this.chkSpineWidth.Name = "chkSpineWidth";
			this.chkSpineWidth.Size = new System.Drawing.Size(184, 20);
			this.chkSpineWidth.TabIndex = 30;
			this.chkSpineWidth.Text = "Spine width";
			this.chkSpineWidth.CheckedChanged += new System.EventHandler(this.chkSpineWidth_CheckedChanged);
			// 
			// chkCopiesCount
			// 
			this.chkCopiesCount.Location = new System.Drawing.Point(9, 76);
			this.chkCopiesCount.Name = "chkCopiesCount";
			this.chkCopiesCount.Size = new System.Drawing.Size(184, 20);
			this.chkCopiesCount.TabIndex = 29;
			this.chkCopiesCount.Text = "Copies count";
			this.chkCopiesCount.CheckedChanged += new System.EventHandler(this.chkCopiesCount_CheckedChanged);
			// 
			// btnTextFont
			// 
			this.btnTextFont.Location = new System.Drawing.Point(268, 185);
			this.btnTextFont.Name = "btnTextFont";
			this.btnTextFont.Size = new System.Drawing.Size(24, 23);
			this.btnTextFont.TabIndex = 5;
			this.btnTextFont.Text = "...";
			this.btnTextFont.Click += new System.EventHandler(this.btnTextFont_Click);
			// 
			// fontNameSize
			// 
			this.fontNameSize.Location = new System.Drawing.Point(9, 186);
			this.fontNameSize.Name = "fontNameSize";
			this.fontNameSize.ReadOnly = true;
			this.fontNameSize.Size = new System.Drawing.Size(250, 20);
			this.fontNameSize.TabIndex = 20;
			this.fontNameSize.TabStop = false;
			// 
			// textOutputCtl
			// 
			this.textOutputCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.textOutputCtl.ForeColor = System.Drawing.SystemColors.WindowText;
			this.textOutputCtl.Location = new System.Drawing.Point(8, 246);
			this.textOutputCtl.Name = "textOutputCtl";
			this.textOutputCtl.ReadOnly = true;
			this.textOutputCtl.Size = new System.Drawing.Size(384, 20);
			this.textOutputCtl.TabIndex = 28;
			this.textOutputCtl.TabStop = false;
			// 
			// freeTextCtl
			// 
			this.freeTextCtl.Location = new System.Drawing.Point(28, 132);
			this.freeTextCtl.MaxLength = 64;
			this.freeTextCtl.Name = "freeTextCtl";
			this.freeTextCtl.Size = new System.Drawing.Size(362, 20);
			this.freeTextCtl.TabIndex = 4;
			this.freeTextCtl.TextChanged += new System.EventHandler(this.freeTextCtl_TextChanged);
			// 
			// barcodeCtl
			// 
			this.barcodeCtl.Location = new System.Drawing.Point(206, 76);
			this.barcodeCtl.Name = "barcodeCtl";
			this.barcodeCtl.Size = new System.Drawing.Size(184, 20);
			this.barcodeCtl.TabIndex = 3;
			this.barcodeCtl.Text = "Barcode";
			this.barcodeCtl.CheckedChanged += new System.EventHandler(this.barcodeCtl_CheckedChanged);
			// 
			// freeCtl
			// 
			this.freeCtl.Location = new System.Drawing.Point(9, 106);
			this.freeCtl.Name = "freeCtl";
			this.freeCtl.Size = new System.Drawing.Size(184, 20);
			this.freeCtl.TabIndex = 3;
			this.freeCtl.Text = "Free text";
			this.freeCtl.CheckedChanged += new System.EventHandler(this.freeCtl_CheckedChanged);
			// 
			// CustCtl
			// 
			this.CustCtl.Location = new System.Drawing.Point(9, 46);
			this.CustCtl.Name = "CustCtl";
			this.CustCtl.Size = new System.Drawing.Size(184, 20);
			this.CustCtl.TabIndex = 2;
			this.CustCtl.Text = "Customer Name";
			this.CustCtl.CheckedChanged += new System.EventHandler(this.CustCtl_CheckedChanged);
			// 
			// PageNoCtl
			// 
			this.PageNoCtl.Location = new System.Drawing.Point(206, 16);
			this.PageNoCtl.Name = "PageNoCtl";
			this.PageNoCtl.Size = new System.Drawing.Size(184, 20);
			this.PageNoCtl.TabIndex = 1;
			this.PageNoCtl.Text = "Page/Pages";
			this.PageNoCtl.CheckedChanged += new System.EventHandler(this.PageNoCtl_CheckedChanged);
			// 
			// orderNoCtl
			// 
			this.orderNoCtl.Location = new System.Drawing.Point(9, 16);
			this.orderNoCtl.Name = "orderNoCtl";
			this.orderNoCtl.Size = new System.Drawing.Size(184, 20);
			this.orderNoCtl.TabIndex = 0;
			this.orderNoCtl.Text = "Order Number";
			this.orderNoCtl.CheckedChanged += new System.EventHandler(this.orderNoCtl_CheckedChanged);
			// 
			// dateCtl
			// 
			this.dateCtl.Location = new System.Drawing.Point(206, 46);
			this.dateCtl.Name = "dateCtl";
			this.dateCtl.Size = new System.Drawing.Size(184, 20);
			this.dateCtl.TabIndex = 2;
			this.dateCtl.Text = "Date and time";
			this.dateCtl.CheckedChanged += new System.EventHandler(this.dateCtl_CheckedChanged);
			// 
			// locationGroup
			// 
			this.locationGroup.Controls.Add(this.rightLocCtl);
			this.locationGroup.Controls.Add(this.leftLocCtl);
			this.locationGroup.Controls.Add(this.topLocCtl);
			this.locationGroup.Controls.Add(this.BottomLocCtl);
			this.locationGroup.Controls.Add(this.locationCtl);
			this.locationGroup.Controls.Add(this.dimCtl);
			this.locationGroup.Location = new System.Drawing.Point(412, 146);
			this.locationGroup.Name = "locationGroup";
			this.locationGroup.Size = new System.Drawing.Size(128, 170);
			this.locationGroup.TabIndex = 3;
			this.locationGroup.TabStop = false;
			this.locationGroup.Text = "Location";
			// 
			// rightLocCtl
			// 
			this.rightLocCtl.Location = new System.Drawing.Point(8, 48);
			this.rightLocCtl.Name = "rightLocCtl";
			this.rightLocCtl.Size = new System.Drawing.Size(112, 18);
			this.rightLocCtl.TabIndex = 2;
			this.rightLocCtl.Text = "Right";
			this.rightLocCtl.CheckedChanged += new System.EventHandler(this.Loc_CheckedChanged);
			// 
			// leftLocCtl
			// 
			this.leftLocCtl.Location = new System.Drawing.Point(8, 18);
			this.leftLocCtl.Name = "leftLocCtl";
			this.leftLocCtl.Size = new System.Drawing.Size(112, 16);
			this.leftLocCtl.TabIndex = 1;
			this.leftLocCtl.Text = "Left";
			this.leftLocCtl.CheckedChanged += new System.EventHandler(this.Loc_CheckedChanged);
			// 
			// topLocCtl
			// 
			this.topLocCtl.Location = new System.Drawing.Point(8, 78);
			this.topLocCtl.Name = "topLocCtl";
			this.topLocCtl.Size = new System.Drawing.Size(112, 16);
			this.topLocCtl.TabIndex = 3;
			this.topLocCtl.Text = "Top";
			this.topLocCtl.CheckedChanged += new System.EventHandler(this.Loc_CheckedChanged);
			// 
			// BottomLocCtl
			// 
			this.BottomLocCtl.Location = new System.Drawing.Point(8, 108);
			this.BottomLocCtl.Name = "BottomLocCtl";
			this.BottomLocCtl.Size = new System.Drawing.Size(112, 16);
			this.BottomLocCtl.TabIndex = 4;
			this.BottomLocCtl.Text = "Bottom";
			this.BottomLocCtl.CheckedChanged += new System.EventHandler(this.Loc_CheckedChanged);
			// 
			// locationCtl
			// 
			this.locationCtl.Location = new System.Drawing.Point(8, 138);
			this.locationCtl.Name = "locationCtl";
			this.locationCtl.Size = new System.Drawing.Size(67, 20);
			this.locationCtl.TabIndex = 0;
			// 
			// dimCtl
			// 
			this.dimCtl.Location = new System.Drawing.Point(81, 140);
			this.dimCtl.Name = "dimCtl";
			this.dimCtl.Size = new System.Drawing.Size(39, 18);
			this.dimCtl.TabIndex = 12;
			this.dimCtl.Text = "cm";
			// 
			// directionGroup
			// 
			this.directionGroup.Controls.Add(this.rightDirCtl);
			this.directionGroup.Controls.Add(this.leftDirCtl);
			this.directionGroup.Controls.Add(this.centerDirCtl);
			this.directionGroup.Location = new System.Drawing.Point(412, 40);
			this.directionGroup.Name = "directionGroup";
			this.directionGroup.Size = new System.Drawing.Size(128, 100);
			this.directionGroup.TabIndex = 2;
			this.directionGroup.TabStop = false;
			this.directionGroup.Text = "Alignment";
			// 
			// rightDirCtl
			// 
			this.rightDirCtl.Location = new System.Drawing.Point(8, 78);
			this.rightDirCtl.Name = "rightDirCtl";
			this.rightDirCtl.Size = new System.Drawing.Size(112, 16);
			this.rightDirCtl.TabIndex = 2;
			this.rightDirCtl.Text = "Right";
			this.rightDirCtl.CheckedChanged += new System.EventHandler(this.Align_CheckedChanged);
			// 
			// leftDirCtl
			// 
			this.leftDirCtl.Location = new System.Drawing.Point(8, 18);
			this.leftDirCtl.Name = "leftDirCtl";
			this.leftDirCtl.Size = new System.Drawing.Size(112, 16);
			this.leftDirCtl.TabIndex = 0;
			this.leftDirCtl.Text = "Left";
			this.leftDirCtl.CheckedChanged += new System.EventHandler(this.Align_CheckedChanged);
			// 
			// centerDirCtl
			// 
			this.centerDirCtl.Location = new System.Drawing.Point(8, 48);
			this.centerDirCtl.Name = "centerDirCtl";
			this.centerDirCtl.Size = new System.Drawing.Size(112, 16);
			this.centerDirCtl.TabIndex = 1;
			this.centerDirCtl.Text = "Center";
			this.centerDirCtl.CheckedChanged += new System.EventHandler(this.Align_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 166);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 20);
			this.label1.TabIndex = 31;
			this.label1.Text = "Font";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(9, 226);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(184, 20);
			this.label2.TabIndex = 32;
			this.label2.Text = "Sample";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MarginTextDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(551, 373);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.marginPrintCtl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.locationGroup);
			this.Controls.Add(this.directionGroup);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MarginTextDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Margin print settings";
			this.Load += new System.EventHandler(this.TextDlg_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.locationGroup.ResumeLayout(false);
			this.locationGroup.PerformLayout();
			this.directionGroup.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void TextDlg_Load(object sender, System.EventArgs e)
			{
			// Book and saddle-stitch products swap which of the two texts label the left and right
			// location options.
			if (m_albumType.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.Book)
				{
				leftLocCtl.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(10622);
				rightLocCtl.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(10623);

				}
			else if (m_albumType.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
				{
				leftLocCtl.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(10623);
				rightLocCtl.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(10622);
				}

			// This parses as (type == SaddleStitch) == false, so the right anchor is disabled only
			// for saddle-stitch products.
			rightLocCtl.Enabled = (m_albumType.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch == false);

			LoadAlbumText();

			// Called explicitly because setting marginPrintCtl.Checked to its current value raises
			// no CheckedChanged, so the enable state would otherwise not be applied.
			EnableTextControls();

			}//private void TextDlg_Load(object sender, System.EventArgs e)

		/// <summary>
		/// Setting each Checked or Text here fires the matching handler, which rebuilds the sample
		/// and sends a preview. The final MakeTextOutput call sends one with the full loaded state.
		/// </summary>
		private void LoadAlbumText()
			{
			dimCtl.Text = m_commonData.UnitStr;

            // Outside cover mode the stored location is always shown. In cover mode it is shown
            // only for a multi-part cover, and otherwise "0". For example, a stored 2.54 with inch
            // units shows "1".
            if (m_cover ? m_albumType.GetSelectedPrintableCover() == TelbeLia.Objects.EditableCoverTypes.MultiPartCover : true)
				locationCtl.Text = (m_albumData.AlbumMarginText.Loc / (m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm ? 1.0 : 2.54)).ToString("0.###");
			else
				locationCtl.Text = "0";

			marginPrintCtl.Checked = m_cover ? m_albumData.PrintData.CoverMarginPrint : m_albumData.PrintData.MarginPrint;

			// In cover mode the anchor is forced to Left and the alignment to Center, whatever is
			// stored.
			TelbeLia.Objects.AnchorTypes locType = m_cover ? TelbeLia.Objects.AnchorTypes.Left : m_albumData.AlbumMarginText.LocType;
			leftLocCtl.Checked =	(locType == TelbeLia.Objects.AnchorTypes.Left);
			rightLocCtl.Checked	=	(locType == TelbeLia.Objects.AnchorTypes.Right);
			topLocCtl.Checked	=	(locType == TelbeLia.Objects.AnchorTypes.Top);
			BottomLocCtl.Checked	=	(locType == TelbeLia.Objects.AnchorTypes.Bottom);

			TelbeLia.Objects.TextAlignTypes dirType = m_cover ? TelbeLia.Objects.TextAlignTypes.Center : m_albumData.AlbumMarginText.AlignType;
			leftDirCtl.Checked		= (dirType == TelbeLia.Objects.TextAlignTypes.Left);
			rightDirCtl.Checked		= (dirType == TelbeLia.Objects.TextAlignTypes.Right);
			centerDirCtl.Checked	= (dirType == TelbeLia.Objects.TextAlignTypes.Center);

			freeTextCtl.Text = m_albumData.AlbumMarginText.FreeText;
			fontNameSize.Text = m_albumData.AlbumMarginText.FontData.Name + @" " + m_albumData.AlbumMarginText.FontData.Size + @" " + m_albumData.AlbumMarginText.FontData.Style;
			m_font = m_albumData.AlbumMarginText.FontData;
			textOutputCtl.Text = "";
			orderNoCtl.Checked = m_albumData.AlbumMarginText.PrintOrder;
			PageNoCtl.Checked = m_albumData.AlbumMarginText.PrintPage;
			CustCtl.Checked = m_albumData.AlbumMarginText.PrintCust;
			freeCtl.Checked = m_albumData.AlbumMarginText.PrintFree;
			dateCtl.Checked = m_albumData.AlbumMarginText.PrintDate;
			barcodeCtl.Checked = m_albumData.AlbumMarginText.PrintBarcode;
			textOutputCtl.Text = m_albumData.AlbumMarginText.TextPreview;
			
			chkCopiesCount.Checked = m_albumData.AlbumMarginText.PrintCopiesCount;
			// Outside cover mode the spine width box is cleared, so it adds nothing to the sample.
			chkSpineWidth.Checked = m_cover ? m_albumData.AlbumMarginText.PrintSpineWidth : false;

			m_textColor = m_albumData.AlbumMarginText.FontColor;
			textOutputCtl.ForeColor = m_textColor;
			SetButtonColorImage(btnFontColor, m_textColor);

			// Rebuilds the sample from the loaded check boxes, replacing the stored preview set
			// just above, and sends it to the owner.
			MakeTextOutput();
			}//private void LoadAlbumText()

		private void MakeTextOutput()
			{
			string strText = GetSampleTextOutput(orderNoCtl.Checked, PageNoCtl.Checked, CustCtl.Checked, dateCtl.Checked, barcodeCtl.Checked, chkCopiesCount.Checked, chkSpineWidth.Checked, freeCtl.Checked,freeTextCtl.Text);
			
			textOutputCtl.Text = strText; 
			// The font is applied only when the sample has text, so an empty sample keeps the
			// control's previous font.
			if (textOutputCtl.Text != "" && textOutputCtl.Text != null) textOutputCtl.Font = m_font;
			// Pushes the new sample to the owner. The location check inside may stop it and mark
			// the location field red.
			btnPreview_Click(null, null);
			}//private void MakeTextOutput()

		/// <summary>
		/// Sample of text to display in the preview of the dialog
		/// </summary>
		public static string GetSampleTextOutput(bool order, bool page, bool customer, bool date, bool barcode, bool copies, bool spineWidth, bool free, string freeText)
			{
			string strText = "";
			if (barcode == true) 
				strText = "[||||||] "; 
			if (order == true) 
				strText = strText + "12345 "; 
			if (page == true) 
				strText = strText + "1/24 "; 
			if (customer == true) 
				strText = strText + TelbeLia.Utilities.ApplicationTexts.Global.Text(330) + " " + TelbeLia.Utilities.ApplicationTexts.Global.Text(331) + " "; 
			if (date == true) 
				strText = strText + System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString()  + "-" + System.DateTime.Now.Year.ToString().Substring(2) + " " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString() + " ";
			if (copies == true) 
				strText = strText + "Copies 2 "; 
			if (spineWidth == true) 
				strText = strText + "Spine width " + 1.3.ToString("0.##") + " "; 
			if (free == true) 
				strText = strText + freeText;

			return strText;

			}//public static string GetSampleTextOutput(...)

		private void btnTextFont_Click(object sender, System.EventArgs e)
			{
			System.Windows.Forms.FontDialog fontDialog = new FontDialog();
			fontDialog.ShowColor= false;
			fontDialog.Font = m_font;
			System.Windows.Forms.DialogResult rc = fontDialog.ShowDialog();
			// Cancelling leaves m_font and the sample unchanged.
			if(rc==DialogResult.Cancel) { fontDialog.Dispose(); return; }
			m_font = fontDialog.Font;

			fontNameSize.Text = m_font.Name + @" " + m_font.Size + @" " + m_font.Style;
			// Only the local sample changes here, and no preview is sent to the owner until
			// another setting changes.
			textOutputCtl.Font = fontDialog.Font;
			fontDialog.Dispose();
			}//private void btnTextFont_Click(object sender, System.EventArgs e)/

		private void btnOK_Click(object sender, System.EventArgs e)
			{
			// Cover mode skips the location check and keeps the stored location, alignment and
			// anchor. UpdateText below then sends those stored values.
			if (m_cover)
				{
				m_albumData.PrintData.CoverMarginPrint = marginPrintCtl.Checked;
				}
			else
				{
				// An invalid location returns without setting DialogResult, so the dialog stays
				// open with the field marked red.
				if(!CheckLocation()) return;

				m_albumData.PrintData.MarginPrint = marginPrintCtl.Checked;

				// Converts the entry to centimetres, so 1 inch is stored as 2.54.
				if(m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm)
					m_albumData.AlbumMarginText.Loc = Convert.ToDouble(locationCtl.Text);
				else
					m_albumData.AlbumMarginText.Loc = Convert.ToDouble(locationCtl.Text) * 2.54;
				
				m_albumData.AlbumMarginText.AlignType = GetAlignType();
				m_albumData.AlbumMarginText.LocType = GetAnchorType();
				}
			GetTextData();
			m_albumType.UpdateText(textOutputCtl.Text, m_albumData.AlbumMarginText.Loc, m_albumData.AlbumMarginText.AlignType, m_albumData.AlbumMarginText.LocType, m_font, marginPrintCtl.Checked);
			DialogResult = DialogResult.OK;
			}//private void btnOK_Click(object sender, System.EventArgs e)/

		/// <summary>
		/// Center is the fallback when neither Left nor Right is checked.
		/// </summary>
		private TelbeLia.Objects.TextAlignTypes GetAlignType()
			{
			if (leftDirCtl.Checked) return  TelbeLia.Objects.TextAlignTypes.Left;
			else if (rightDirCtl.Checked) return TelbeLia.Objects.TextAlignTypes.Right;
			else return TelbeLia.Objects.TextAlignTypes.Center;
			}//private TelbeLia.Objects.TextAlignTypes GetAlignType()

		/// <summary>
		/// Checked in the order Bottom, Top, Right. If none of them is checked, the result is Left.
		/// </summary>
		private TelbeLia.Objects.AnchorTypes GetAnchorType()
			{
			if (BottomLocCtl.Checked) return TelbeLia.Objects.AnchorTypes.Bottom;
			else if (topLocCtl.Checked) return TelbeLia.Objects.AnchorTypes.Top;
			else if (rightLocCtl.Checked) return TelbeLia.Objects.AnchorTypes.Right;
			else return TelbeLia.Objects.AnchorTypes.Left;
			}//private TelbeLia.Objects.AnchorTypes GetAnchorType()

		private void GetTextData()
			{
			m_albumData.AlbumMarginText.PrintOrder = orderNoCtl.Checked;
			m_albumData.AlbumMarginText.PrintPage = PageNoCtl.Checked;
			m_albumData.AlbumMarginText.PrintCust = CustCtl.Checked ;
			m_albumData.AlbumMarginText.PrintFree = freeCtl.Checked  ;
			m_albumData.AlbumMarginText.PrintDate = dateCtl.Checked;
			m_albumData.AlbumMarginText.PrintBarcode = barcodeCtl.Checked;
			m_albumData.AlbumMarginText.FreeText = freeTextCtl.Text;
			m_albumData.AlbumMarginText.FontData = m_font;
			m_albumData.AlbumMarginText.PrintCopiesCount = chkCopiesCount.Checked;
			// Spine width is written only in cover mode, so the other mode keeps the stored value.
			if (m_cover) m_albumData.AlbumMarginText.PrintSpineWidth = chkSpineWidth.Checked;
			m_albumData.AlbumMarginText.FontColor = m_textColor;
			}//private void GetTextData()

		private void btnCancel_Click(object sender, System.EventArgs e)
			{
			// Reloads the stored settings, which the previews never changed, so the owner's
			// preview returns to the saved state.
			LoadAlbumText();
			TelbeLia.Objects.TextAlignTypes alg = GetAlignType();
			TelbeLia.Objects.AnchorTypes anc = GetAnchorType();
			m_albumType.UpdateText(textOutputCtl.Text, m_albumData.AlbumMarginText.Loc, alg, anc, m_font, marginPrintCtl.Checked);
			DialogResult = DialogResult.Cancel;
			}//private void btnCancel_Click(object sender, System.EventArgs e)/

		private void btnPreview_Click(object sender, System.EventArgs e)
			{			
			// An invalid location sends no preview, and the field stays marked red.
			if (!CheckLocation()) return;
			double loc = 0.0;
			if (m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm) 
				loc = Convert.ToDouble(locationCtl.Text);
			else		
				loc = Convert.ToDouble(locationCtl.Text) * 2.54;

			TelbeLia.Objects.TextAlignTypes dir = GetAlignType();
			TelbeLia.Objects.AnchorTypes loc2 = GetAnchorType();
			m_albumType.UpdateText(textOutputCtl.Text, loc, dir, loc2, m_font, marginPrintCtl.Checked);
			}//private void btnPreview_Click(object sender, System.EventArgs e)/

		private void orderNoCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}//private void orderNoCtl_CheckedChanged(object sender, System.EventArgs e)

		private void PageNoCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}//private void PageNoCtl_CheckedChanged(object sender, System.EventArgs e)/

		private void CustCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}//private void CustCtl_CheckedChanged(object sender, System.EventArgs e)/

		private void freeCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}//private void freeCtl_CheckedChanged(object sender, System.EventArgs e)/

		private void freeTextCtl_TextChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}//private void freeTextCtl_TextChanged(object sender, System.EventArgs e)/

		private void dateCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}

		private void barcodeCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			MakeTextOutput();
			}

		private void marginPrintCtl_CheckedChanged(object sender, System.EventArgs e)
			{
			EnableTextControls();
			btnPreview_Click(null, null);
			}//private void marginPrintCtl_CheckedChanged(object sender, System.EventArgs e)/

		/// <summary>
		/// Text options follow the margin print box. Alignment and location groups are enabled only
		/// with margin print on, and in cover mode only for a multi-part cover. Spine width is
		/// enabled only in cover mode with margin print on.
		/// </summary>
		private void EnableTextControls()
			{
			btnTextFont.Enabled =
			btnFontColor.Enabled =
			chkCopiesCount.Enabled =
			freeTextCtl.Enabled =
			barcodeCtl.Enabled =
			dateCtl.Enabled =
			freeCtl.Enabled =
			CustCtl.Enabled =
			PageNoCtl.Enabled =
			orderNoCtl.Enabled = marginPrintCtl.Checked;

			if (marginPrintCtl.Checked)
				{
				directionGroup.Enabled = 
				locationGroup.Enabled = m_cover ? m_albumType.GetSelectedPrintableCover() == TelbeLia.Objects.EditableCoverTypes.MultiPartCover : true;
				chkSpineWidth.Enabled = m_cover;
				}
			else
				{
				directionGroup.Enabled = locationGroup.Enabled = false;
				chkSpineWidth.Enabled = false;
				}

			}//private void EnableTextControls()/

		/// <summary>
		/// Returns false and marks the field red with focus when the text does not parse, including
		/// empty text, or when the value exceeds the largest page margin by more than 0.001. With
		/// margins 1, 1.5, 0.8 and 1.2, the limit is 1.5: 1.5005 passes and 1.6 fails. Parsing
		/// follows the current culture.
		/// </summary>
		private bool CheckLocation()
			{
			// Clears a red mark left by an earlier failed check.
			locationCtl.BackColor = Color.White;

			double val = 0;
			double loc = 0;

			try
				{
				if (m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm) 
					loc = Convert.ToDouble(locationCtl.Text);
				else		
					loc = Convert.ToDouble(locationCtl.Text) * 2.54;
				}
			catch
				{
				locationCtl.BackColor = Color.Red;
				locationCtl.Focus();
				return false;
				}

			// The limit is the largest of the four page margins, compared in centimetres after the
			// unit conversion above.
			val = Math.Max(m_albumData.PrintData.RightMargin, m_albumData.PrintData.LeftMargin);
			val = Math.Max(m_albumData.PrintData.TopMargin, val);
			val = Math.Max(m_albumData.PrintData.BottomMargin, val);

			if (Math.Abs(loc - val) > 0.001 && loc > val)
				{
				locationCtl.BackColor = Color.Red;
				locationCtl.Focus();
				return false;
				}
			else
				return true;
			}//private bool CheckLocation()

		private void Align_CheckedChanged(object sender, System.EventArgs e)
			{
			btnPreview_Click(null, null);
			}

		private void Loc_CheckedChanged(object sender, System.EventArgs e)
			{
			btnPreview_Click(null, null);
			}

		/// <summary>
		/// The border rectangle is shrunk by the pen width so its right and bottom edges fall
		/// inside the bitmap. A 23×15 image gets a rectangle from 0,0 of size 22×14.
		/// </summary>
		private Bitmap CreateColorImage(Color color, int width, int height)
			{
			Bitmap bmp = new Bitmap(width, height);
			Graphics gr = Graphics.FromImage(bmp);
			SolidBrush solidBrush = new SolidBrush(color);
			gr.FillRectangle(solidBrush, 0, 0, bmp.Width, bmp.Height);
			solidBrush.Dispose();
			Pen border = new Pen(Color.FromKnownColor(KnownColor.GradientInactiveCaption), 1);
			gr.DrawRectangle(border, 0, 0, bmp.Width-border.Width, bmp.Height-border.Width);
			border.Dispose();
			gr.Dispose();
			return bmp;
			}

		private void SetButtonColorImage(System.Windows.Forms.Button button, System.Drawing.Color color)
			{
			System.Drawing.Image im = button.Image;

			// The swatch is square in width to the button height, and its height is reduced by the
			// top and bottom margins plus 2. With a height of 23 and margins of 3, that gives
			// 23×15.
			button.Image = this.CreateColorImage(color, button.Height, button.Height - button.Margin.Top - button.Margin.Bottom - 2); // To add a margin between color image and border
			// The old image is disposed only after the new one is assigned, so the button never
			// holds a disposed image.
			if (im != null) im.Dispose();
			}

		private void btnFontColor_Click(object sender, EventArgs e)
			{
			// The colour changes only when SelectColor reports a choice. Both the sample text and
			// the swatch take the new colour, but no preview is sent to the owner.
			if (AlbumMaker.Utils.GeneralUtils.SelectColor(ref m_textColor))
				SetButtonColorImage(btnFontColor, textOutputCtl.ForeColor = m_textColor);

			}//private void btnFontColor_Click(object sender, EventArgs e)

		private void chkSpineWidth_CheckedChanged(object sender, EventArgs e)
			{
			MakeTextOutput();

			}//private void chkSpineWidth_CheckedChanged(object sender, EventArgs e)

		private void chkCopiesCount_CheckedChanged(object sender, EventArgs e)
			{
			MakeTextOutput();
			}//private void chkCopiesCount_CheckedChanged(object sender, EventArgs e)

		}//public class MarginTextDlg:Form
	}//namespace AlbumMaker.Config
