/*
 * Runs a modal WinForms dialog that edits one TxtInstance, `m_textEl`, either as a barcode element
 * or as a text element. The caller must set `m_textEl`, and may set `EnableBarcode`, `EnableText`
 * and `TranspBackColor`, before showing the dialog, because the Load handler reads them all. Load
 * copies the element's values into the controls. The OK handler checks the input, writes it back
 * and only then sets the dialog result. A private sample element holds the colours, font, text and
 * shadow being edited; `panelSampe` paints it as a live preview. The colour pickers, shadow
 * trackbars and arrow keys update that sample and repaint it. `_barcode` holds the chosen mode and
 * decides which controls panel is visible.
 */
namespace TelbeLia.Utilities
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms.Design;
	using System.Text.RegularExpressions;

	public class TextFormatDlg : Form
	{
		#region Controls

		private System.Windows.Forms.CheckBox chkCutToFit;
		private System.Windows.Forms.RadioButton radTextElement;
		private System.Windows.Forms.RadioButton radBarcode;

		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelTextCntl;
		private System.Windows.Forms.Panel panelBarcodeCntl;

		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.ComboBox cmbBarcodeOrientation;

		#endregion

		#region Fields

		/// <summary>
		/// Element being edited. It is read in Load and by the shadow and transparency handlers,
		/// and written only in OKBtn_Click.
		/// </summary>
		public TelbeLia.Files.TxtInstance m_textEl;

		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelCenter;
		private System.Windows.Forms.ComboBox cmbZoom;
		private System.Windows.Forms.Label lblZoom;
		private System.Windows.Forms.CheckBox checkAutoWidth;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox checkBarcodeBorder;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox alignCtl;
		private System.Windows.Forms.CheckBox chkShadow;
		private System.Windows.Forms.TrackBar trackBarOffsetX;
		private System.Windows.Forms.TrackBar trackBarOffsetY;
		private System.Windows.Forms.Panel panelShadow;
		private System.Windows.Forms.Button btnShadowColorCtl;
		public System.Windows.Forms.Label lblShadawColorCtl;
		private System.Windows.Forms.ColorDialog SelectColorDlg;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnTextColorCtl;
		public System.Windows.Forms.Label lblTextColorCtl;
		private System.Windows.Forms.ComboBox cmbTextOrientation;
		private System.Windows.Forms.RadioButton radCurrentFontSize;
		private System.Windows.Forms.RadioButton radAutomatinFontSize;
		public System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.CheckBox chkTranspBackColor;
		private System.Windows.Forms.CheckBox chkMultiLine;
		private System.Windows.Forms.Panel panelSampe;
		private System.Windows.Forms.Button btnBackColor;
		private System.Windows.Forms.Label label8;

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.NumericUpDown numOpacity;
		private System.Windows.Forms.Label lblSelectElementType;

		/// <summary>
		/// Each brush is recreated by the ShadowColor or TextColor setter, which disposes the
		/// previous one first.
		/// </summary>
		private System.Drawing.Brush _shadow_brust;
		private System.Drawing.Brush _text_brust;

		private string _comment = ApplicationTexts.Global.Text(8513);
		/// <summary>
		/// Builds orientation entries as "angle text", for example "90 " followed by `_comment`.
		/// OKBtn_Click parses the angle back from the leading number.
		/// </summary>
		private string _format ="{0} {1}";

		/// <summary>
		/// When true, Load ticks the Transparent box whatever the element's back color is.
		/// </summary>
		public bool TranspBackColor = false;
		/// <summary>
		/// If either flag is false, Load removes the type selector and keeps only the panel for the
		/// mode still enabled.
		/// </summary>
		public bool EnableBarcode = true;
		public bool EnableText = true;
		/// <summary>
		/// Current mode. It is set in Load and by the radio handlers, and read by OKBtn_Click to
		/// choose which fields to save.
		/// </summary>
		private bool _barcode = true;
		private bool _automatic_font_size = false;
		private StringFormat Format = new StringFormat(StringFormat.GenericTypographic);
		/// <summary>
		/// Preview model. It backs the TextFont, TextColor, ShadowColor, TextBackColor and Sample
		/// properties and is painted by panelSampe_Paint.
		/// </summary>
		private TelbeLia.Files.TxtInstance _sample_text_element = new TelbeLia.Files.TxtInstance();

		#endregion

		#region Constructors
		public TextFormatDlg(bool forTexts) : this()
		{
		}

		public TextFormatDlg()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			ApplicationTexts.Global.SetDialogTexts(this);

			//
			// Enumerate barcode types
			//
			this.cmbType.Items.AddRange(new object[] {
														 Barcode.BAR11,
														 Barcode.CODABAR,
														 Barcode.BARMSI,
														 Barcode.BAR39,
														 Barcode.EXTBAR39,
														 Barcode.BAR93,
														 Barcode.BAR128,
														 Barcode.BAREAN128,
														 Barcode.BARUPCA,
														 Barcode.BARUPCE,
														 Barcode.BAREAN13,
														 Barcode.BAREAN8,
														 Barcode.BARJAN13,
														 Barcode.BARJAN8,
														 Barcode.BARHIBCLIC39,
														 Barcode.BARHIBCLIC128,
														 Barcode.BARHIBCEAN128,
														 Barcode.BARHIBCIN25,
														 Barcode.BAR25,
														 Barcode.BARPOSTNET
													 });

			cmbType.SelectedItem=Barcode.BAR128;

			// Item i stands for 90*i degrees. Load relies on this order when it turns Rotate into
			// an index.
			this.cmbBarcodeOrientation.Items.AddRange(new object[] {
				string.Format(this._format, 0, this._comment),
				string.Format(this._format, 90, this._comment),
				string.Format(this._format, 180, this._comment),
				string.Format(this._format, 270, this._comment),
 											   });

			// Same four angles. This combo is not a drop-down list, so the user may also type any
			// angle, which OKBtn_Click extracts with a regex.
			this.cmbTextOrientation.Items.AddRange(new object[] {
				string.Format(this._format, 0, this._comment),
				string.Format(this._format, 90, this._comment),
				string.Format(this._format, 180, this._comment),
				string.Format(this._format, 270, this._comment),
												});

			cmbBarcodeOrientation.SelectedIndex = 0;

			this.cmbZoom.Items.AddRange(new object[] {
														 (0.5).ToString("F2"),
														 (1).ToString("F2"),
														 (1.5).ToString("F2"),
														 (2).ToString("F2"),
														 (2.5).ToString("F2"),
														 (3).ToString("F2")
													 });

			// Index 1 is 1 formatted with F2, the neutral zoom. Load then replaces it with the
			// element's own zoom.
			cmbZoom.SelectedIndex = 1;
		}

		#endregion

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
			this.chkCutToFit = new System.Windows.Forms.CheckBox();
			this.radTextElement = new System.Windows.Forms.RadioButton();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.OKBtn = new System.Windows.Forms.Button();
			this.panelTop = new System.Windows.Forms.Panel();
			this.lblSelectElementType = new System.Windows.Forms.Label();
			this.radBarcode = new System.Windows.Forms.RadioButton();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelCenter = new System.Windows.Forms.Panel();
			this.panelTextCntl = new System.Windows.Forms.Panel();
			this.panelBarcodeCntl = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.checkAutoWidth = new System.Windows.Forms.CheckBox();
			this.lblZoom = new System.Windows.Forms.Label();
			this.checkBarcodeBorder = new System.Windows.Forms.CheckBox();
			this.cmbZoom = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbBarcodeOrientation = new System.Windows.Forms.ComboBox();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.numOpacity = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.chkMultiLine = new System.Windows.Forms.CheckBox();
			this.radAutomatinFontSize = new System.Windows.Forms.RadioButton();
			this.radCurrentFontSize = new System.Windows.Forms.RadioButton();
			this.label7 = new System.Windows.Forms.Label();
			this.cmbTextOrientation = new System.Windows.Forms.ComboBox();
			this.panelShadow = new System.Windows.Forms.Panel();
			this.chkTranspBackColor = new System.Windows.Forms.CheckBox();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.lblTextColorCtl = new System.Windows.Forms.Label();
			this.btnTextColorCtl = new System.Windows.Forms.Button();
			this.lblShadawColorCtl = new System.Windows.Forms.Label();
			this.btnShadowColorCtl = new System.Windows.Forms.Button();
			this.panelSampe = new System.Windows.Forms.Panel();
			this.trackBarOffsetY = new System.Windows.Forms.TrackBar();
			this.trackBarOffsetX = new System.Windows.Forms.TrackBar();
			this.chkShadow = new System.Windows.Forms.CheckBox();
			this.alignCtl = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SelectColorDlg = new System.Windows.Forms.ColorDialog();
			this.panelBottom.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panelCenter.SuspendLayout();
			this.panelTextCntl.SuspendLayout();
			this.panelBarcodeCntl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numOpacity)).BeginInit();
			this.panelShadow.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarOffsetY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarOffsetX)).BeginInit();
			this.SuspendLayout();
			// 
			// chkCutToFit
			// 
			this.chkCutToFit.Location = new System.Drawing.Point(247, 85);
			this.chkCutToFit.Name = "chkCutToFit";
			this.chkCutToFit.Size = new System.Drawing.Size(97, 22);
			this.chkCutToFit.TabIndex = 4;
			this.chkCutToFit.Text = "Cut to fit";
			// 
			// radTextElement
			// 
			this.radTextElement.Location = new System.Drawing.Point(14, 21);
			this.radTextElement.Name = "radTextElement";
			this.radTextElement.Size = new System.Drawing.Size(104, 21);
			this.radTextElement.TabIndex = 4;
			this.radTextElement.Text = "Text";
			this.radTextElement.CheckedChanged += new System.EventHandler(this.radTextElement_CheckedChanged);
			// 
			// panelBottom
			// 
			this.panelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelBottom.BackColor = System.Drawing.SystemColors.Control;
			this.panelBottom.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.CancelBtn,
																					  this.OKBtn});
			this.panelBottom.Location = new System.Drawing.Point(0, 332);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(358, 42);
			this.panelBottom.TabIndex = 5;
			this.panelBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBottom_Paint);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(273, 10);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";
			// 
			// OKBtn
			// 
			this.OKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OKBtn.Location = new System.Drawing.Point(194, 10);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(75, 23);
			this.OKBtn.TabIndex = 1;
			this.OKBtn.Text = "OK";
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
			// 
			// panelTop
			// 
			this.panelTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lblSelectElementType,
																				   this.radBarcode,
																				   this.radTextElement});
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(358, 46);
			this.panelTop.TabIndex = 6;
			// 
			// lblSelectElementType
			// 
			this.lblSelectElementType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.lblSelectElementType.Location = new System.Drawing.Point(14, 0);
			this.lblSelectElementType.Name = "lblSelectElementType";
			this.lblSelectElementType.Size = new System.Drawing.Size(251, 21);
			this.lblSelectElementType.TabIndex = 6;
			this.lblSelectElementType.Text = "Select element type:";
			this.lblSelectElementType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radBarcode
			// 
			this.radBarcode.Location = new System.Drawing.Point(156, 21);
			this.radBarcode.Name = "radBarcode";
			this.radBarcode.Size = new System.Drawing.Size(104, 21);
			this.radBarcode.TabIndex = 5;
			this.radBarcode.Text = "Barcode";
			this.radBarcode.CheckedChanged += new System.EventHandler(this.radBarcode_CheckedChanged);
			// 
			// panelMain
			// 
			this.panelMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.panelCenter,
																					this.panelTop,
																					this.panelBottom});
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(358, 374);
			this.panelMain.TabIndex = 7;
			// 
			// panelCenter
			// 
			this.panelCenter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCenter.BackColor = System.Drawing.SystemColors.Control;
			this.panelCenter.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.panelTextCntl,
																					  this.panelBarcodeCntl});
			this.panelCenter.Location = new System.Drawing.Point(0, 46);
			this.panelCenter.Name = "panelCenter";
			this.panelCenter.Size = new System.Drawing.Size(358, 285);
			this.panelCenter.TabIndex = 7;
			// 
			// panelTextCntl
			// 
			this.panelTextCntl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panelTextCntl.BackColor = System.Drawing.SystemColors.Control;
			this.panelTextCntl.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.numOpacity,
																						this.label8,
																						this.chkMultiLine,
																						this.radAutomatinFontSize,
																						this.radCurrentFontSize,
																						this.label7,
																						this.cmbTextOrientation,
																						this.panelShadow,
																						this.chkShadow,
																						this.alignCtl,
																						this.label6,
																						this.chkCutToFit,
																						this.label2});
			this.panelTextCntl.Location = new System.Drawing.Point(14, 101);
			this.panelTextCntl.Name = "panelTextCntl";
			this.panelTextCntl.Size = new System.Drawing.Size(353, 279);
			this.panelTextCntl.TabIndex = 0;
			// 
			// panelBarcodeCntl
			// 
			this.panelBarcodeCntl.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panelBarcodeCntl.BackColor = System.Drawing.SystemColors.Control;
			this.panelBarcodeCntl.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.label5,
																						   this.checkAutoWidth,
																						   this.lblZoom,
																						   this.checkBarcodeBorder,
																						   this.cmbZoom,
																						   this.label4,
																						   this.label3,
																						   this.cmbBarcodeOrientation,
																						   this.cmbType});
			this.panelBarcodeCntl.Location = new System.Drawing.Point(74, 16);
			this.panelBarcodeCntl.Name = "panelBarcodeCntl";
			this.panelBarcodeCntl.Size = new System.Drawing.Size(272, 150);
			this.panelBarcodeCntl.TabIndex = 9;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label5.Location = new System.Drawing.Point(14, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(251, 21);
			this.label5.TabIndex = 0;
			this.label5.Text = "Barcode element properies:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkAutoWidth
			// 
			this.checkAutoWidth.Location = new System.Drawing.Point(16, 73);
			this.checkAutoWidth.Name = "checkAutoWidth";
			this.checkAutoWidth.Size = new System.Drawing.Size(85, 21);
			this.checkAutoWidth.TabIndex = 11;
			this.checkAutoWidth.Text = "Auto width";
			this.checkAutoWidth.CheckedChanged += new System.EventHandler(this.checkAutoWidth_CheckedChanged);
			// 
			// lblZoom
			// 
			this.lblZoom.Location = new System.Drawing.Point(44, 99);
			this.lblZoom.Name = "lblZoom";
			this.lblZoom.Size = new System.Drawing.Size(38, 21);
			this.lblZoom.TabIndex = 3;
			this.lblZoom.Text = "Zoom";
			this.lblZoom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBarcodeBorder
			// 
			this.checkBarcodeBorder.Location = new System.Drawing.Point(16, 127);
			this.checkBarcodeBorder.Name = "checkBarcodeBorder";
			this.checkBarcodeBorder.Size = new System.Drawing.Size(122, 21);
			this.checkBarcodeBorder.TabIndex = 9;
			this.checkBarcodeBorder.Text = "Draw border";
			// 
			// cmbZoom
			// 
			this.cmbZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbZoom.Location = new System.Drawing.Point(90, 99);
			this.cmbZoom.Name = "cmbZoom";
			this.cmbZoom.Size = new System.Drawing.Size(175, 21);
			this.cmbZoom.TabIndex = 7;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 22);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(73, 21);
			this.label4.TabIndex = 1;
			this.label4.Text = "Barcode type";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 42);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(73, 21);
			this.label3.TabIndex = 2;
			this.label3.Text = "Orientation";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbBarcodeOrientation
			// 
			this.cmbBarcodeOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbBarcodeOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBarcodeOrientation.Location = new System.Drawing.Point(89, 43);
			this.cmbBarcodeOrientation.Name = "cmbBarcodeOrientation";
			this.cmbBarcodeOrientation.Size = new System.Drawing.Size(175, 21);
			this.cmbBarcodeOrientation.TabIndex = 1;
			// 
			// cmbType
			// 
			this.cmbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(89, 21);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(175, 21);
			this.cmbType.TabIndex = 0;
			// 
			// numOpacity
			// 
			this.numOpacity.Location = new System.Drawing.Point(89, 65);
			this.numOpacity.Name = "numOpacity";
			this.numOpacity.Size = new System.Drawing.Size(175, 20);
			this.numOpacity.TabIndex = 13;
			this.numOpacity.Value = new System.Decimal(new int[] {
																	 100,
																	 0,
																	 0,
																	 0});
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 62);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(73, 21);
			this.label8.TabIndex = 12;
			this.label8.Text = "Opacity";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkMultiLine
			// 
			this.chkMultiLine.Location = new System.Drawing.Point(162, 86);
			this.chkMultiLine.Name = "chkMultiLine";
			this.chkMultiLine.Size = new System.Drawing.Size(70, 21);
			this.chkMultiLine.TabIndex = 3;
			this.chkMultiLine.Text = "Multi-line";
			// 
			// radAutomatinFontSize
			// 
			this.radAutomatinFontSize.Location = new System.Drawing.Point(27, 107);
			this.radAutomatinFontSize.Name = "radAutomatinFontSize";
			this.radAutomatinFontSize.Size = new System.Drawing.Size(134, 21);
			this.radAutomatinFontSize.TabIndex = 11;
			this.radAutomatinFontSize.Text = "Automatic font size";
			this.radAutomatinFontSize.CheckedChanged += new System.EventHandler(this.radAutomatinFontSize_CheckedChanged);
			// 
			// radCurrentFontSize
			// 
			this.radCurrentFontSize.Location = new System.Drawing.Point(27, 86);
			this.radCurrentFontSize.Name = "radCurrentFontSize";
			this.radCurrentFontSize.Size = new System.Drawing.Size(129, 21);
			this.radCurrentFontSize.TabIndex = 10;
			this.radCurrentFontSize.Text = "Use current font size";
			this.radCurrentFontSize.CheckedChanged += new System.EventHandler(this.radCurrentFontSize_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 42);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(73, 21);
			this.label7.TabIndex = 9;
			this.label7.Text = "Orientation";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbTextOrientation
			// 
			this.cmbTextOrientation.Location = new System.Drawing.Point(89, 43);
			this.cmbTextOrientation.Name = "cmbTextOrientation";
			this.cmbTextOrientation.Size = new System.Drawing.Size(175, 21);
			this.cmbTextOrientation.TabIndex = 1;
			// 
			// panelShadow
			// 
			this.panelShadow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panelShadow.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.chkTranspBackColor,
																					   this.lblBackColor,
																					   this.btnBackColor,
																					   this.lblTextColorCtl,
																					   this.btnTextColorCtl,
																					   this.lblShadawColorCtl,
																					   this.btnShadowColorCtl,
																					   this.panelSampe,
																					   this.trackBarOffsetY,
																					   this.trackBarOffsetX});
			this.panelShadow.Location = new System.Drawing.Point(27, 151);
			this.panelShadow.Name = "panelShadow";
			this.panelShadow.Size = new System.Drawing.Size(325, 123);
			this.panelShadow.TabIndex = 2;
			// 
			// chkTranspBackColor
			// 
			this.chkTranspBackColor.Location = new System.Drawing.Point(12, 92);
			this.chkTranspBackColor.Name = "chkTranspBackColor";
			this.chkTranspBackColor.Size = new System.Drawing.Size(104, 24);
			this.chkTranspBackColor.TabIndex = 20;
			this.chkTranspBackColor.Text = "Transparent";
			this.chkTranspBackColor.CheckedChanged += new System.EventHandler(this.chkTranspBackColor_CheckedChanged);
			// 
			// lblBackColor
			// 
			this.lblBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblBackColor.BackColor = System.Drawing.Color.Black;
			this.lblBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblBackColor.ForeColor = System.Drawing.Color.Black;
			this.lblBackColor.Location = new System.Drawing.Point(82, 66);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.Size = new System.Drawing.Size(14, 15);
			this.lblBackColor.TabIndex = 19;
			// 
			// btnBackColor
			// 
			this.btnBackColor.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnBackColor.Location = new System.Drawing.Point(0, 62);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(100, 23);
			this.btnBackColor.TabIndex = 18;
			this.btnBackColor.Text = "Back color...";
			this.btnBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnBackColor.Click += new System.EventHandler(this.btnBakcColor_Click);
			// 
			// lblTextColorCtl
			// 
			this.lblTextColorCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTextColorCtl.BackColor = System.Drawing.Color.Black;
			this.lblTextColorCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTextColorCtl.ForeColor = System.Drawing.Color.Black;
			this.lblTextColorCtl.Location = new System.Drawing.Point(82, 6);
			this.lblTextColorCtl.Name = "lblTextColorCtl";
			this.lblTextColorCtl.Size = new System.Drawing.Size(14, 15);
			this.lblTextColorCtl.TabIndex = 17;
			this.lblTextColorCtl.Click += new System.EventHandler(this.lblTextColorCtl_Click);
			// 
			// btnTextColorCtl
			// 
			this.btnTextColorCtl.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnTextColorCtl.Location = new System.Drawing.Point(0, 2);
			this.btnTextColorCtl.Name = "btnTextColorCtl";
			this.btnTextColorCtl.Size = new System.Drawing.Size(100, 23);
			this.btnTextColorCtl.TabIndex = 2;
			this.btnTextColorCtl.Text = "Text color...";
			this.btnTextColorCtl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnTextColorCtl.Click += new System.EventHandler(this.btnTextColorCtl_Click);
			// 
			// lblShadawColorCtl
			// 
			this.lblShadawColorCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblShadawColorCtl.BackColor = System.Drawing.Color.Black;
			this.lblShadawColorCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblShadawColorCtl.ForeColor = System.Drawing.Color.Black;
			this.lblShadawColorCtl.Location = new System.Drawing.Point(82, 36);
			this.lblShadawColorCtl.Name = "lblShadawColorCtl";
			this.lblShadawColorCtl.Size = new System.Drawing.Size(14, 15);
			this.lblShadawColorCtl.TabIndex = 15;
			this.lblShadawColorCtl.Click += new System.EventHandler(this.lblShadawColorCtl_Click);
			// 
			// btnShadowColorCtl
			// 
			this.btnShadowColorCtl.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnShadowColorCtl.Location = new System.Drawing.Point(0, 32);
			this.btnShadowColorCtl.Name = "btnShadowColorCtl";
			this.btnShadowColorCtl.Size = new System.Drawing.Size(100, 23);
			this.btnShadowColorCtl.TabIndex = 3;
			this.btnShadowColorCtl.Text = "Shadow color...";
			this.btnShadowColorCtl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnShadowColorCtl.Click += new System.EventHandler(this.btnShadowColorCtl_Click);
			// 
			// panelSampe
			// 
			this.panelSampe.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panelSampe.BackColor = System.Drawing.Color.White;
			this.panelSampe.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSampe.Location = new System.Drawing.Point(113, 1);
			this.panelSampe.Name = "panelSampe";
			this.panelSampe.Size = new System.Drawing.Size(175, 87);
			this.panelSampe.TabIndex = 11;
			this.panelSampe.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSampe_Paint);
			// 
			// trackBarOffsetY
			// 
			this.trackBarOffsetY.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.trackBarOffsetY.AutoSize = false;
			this.trackBarOffsetY.LargeChange = 1;
			this.trackBarOffsetY.Location = new System.Drawing.Point(289, -1);
			this.trackBarOffsetY.Maximum = 100;
			this.trackBarOffsetY.Minimum = -100;
			this.trackBarOffsetY.Name = "trackBarOffsetY";
			this.trackBarOffsetY.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trackBarOffsetY.Size = new System.Drawing.Size(31, 87);
			this.trackBarOffsetY.TabIndex = 1;
			this.trackBarOffsetY.TickFrequency = 10;
			this.trackBarOffsetY.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarOffsetY.Scroll += new System.EventHandler(this.trackBarOffsetY_Scroll);
			this.trackBarOffsetY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.trackBarOffsetY_KeyDown);
			// 
			// trackBarOffsetX
			// 
			this.trackBarOffsetX.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.trackBarOffsetX.AutoSize = false;
			this.trackBarOffsetX.LargeChange = 1;
			this.trackBarOffsetX.Location = new System.Drawing.Point(113, 86);
			this.trackBarOffsetX.Maximum = 100;
			this.trackBarOffsetX.Minimum = -100;
			this.trackBarOffsetX.Name = "trackBarOffsetX";
			this.trackBarOffsetX.Size = new System.Drawing.Size(175, 33);
			this.trackBarOffsetX.TabIndex = 0;
			this.trackBarOffsetX.TickFrequency = 10;
			this.trackBarOffsetX.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarOffsetX.Scroll += new System.EventHandler(this.trackBarOffsetX_Scroll);
			this.trackBarOffsetX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.trackBarOffsetX_KeyDown);
			// 
			// chkShadow
			// 
			this.chkShadow.Location = new System.Drawing.Point(16, 128);
			this.chkShadow.Name = "chkShadow";
			this.chkShadow.Size = new System.Drawing.Size(70, 21);
			this.chkShadow.TabIndex = 1;
			this.chkShadow.Text = "Shadow";
			this.chkShadow.CheckedChanged += new System.EventHandler(this.checkBoxShadow_CheckedChanged);
			// 
			// alignCtl
			// 
			this.alignCtl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.alignCtl.Location = new System.Drawing.Point(89, 21);
			this.alignCtl.Name = "alignCtl";
			this.alignCtl.Size = new System.Drawing.Size(175, 21);
			this.alignCtl.TabIndex = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 22);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(69, 18);
			this.label6.TabIndex = 0;
			this.label6.Text = "Alignment";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label2.Location = new System.Drawing.Point(14, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(251, 21);
			this.label2.TabIndex = 7;
			this.label2.Text = "Text element properies:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextFormatDlg
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(358, 374);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelMain});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextFormatDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Text Format";
			this.Load += new System.EventHandler(this.TextFormatDlg_Load);
			this.Resize += new System.EventHandler(this.TextFormatDlg_Resize);
			this.panelBottom.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelCenter.ResumeLayout(false);
			this.panelTextCntl.ResumeLayout(false);
			this.panelBarcodeCntl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numOpacity)).EndInit();
			this.panelShadow.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarOffsetY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarOffsetX)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region OnLoad
		/// <summary>
		/// Maps 0, 90, 180 and 270 to items 0 to 3. Any other angle, for example 45, is inserted as
		/// a raw int at the top of the list and index 0 is returned, so the combo shows 45. This
		/// shifts the standard entries down by one.
		/// </summary>
		private int OrientToSelIndexTo(int orient)
		{
			int selIndex=0;
			switch(orient) 
			{
				case 0:
					selIndex=0;
					break;
				case 90:
					selIndex=1;
					break;
				case 180:
					selIndex=2;
					break;
				case 270:
					selIndex=3;
					break;
				default:
					cmbTextOrientation.Items.Insert(0, orient);
					selIndex=0;
					break;
			}
			return selIndex;
		}

		private void TextFormatDlg_Load(object sender, System.EventArgs e)
		{
			Icon = Win32Api.Shell.ShAppIcon;

			Sample = "Abc";

			this.panelBarcodeCntl.Visible = this.panelTextCntl.Visible = false;
			this.panelBarcodeCntl.Location = this.panelTextCntl.Location = new System.Drawing.Point(0, 0);

			// A fold text element can never become a barcode. The assignment inside the condition
			// stores the mode before the radio button's CheckedChanged handler runs.
			radBarcode.Enabled = !m_textEl.IsFoldTextElement;
			if (_barcode = (radBarcode.Enabled && m_textEl.Barcode))
				radBarcode.Checked = true;
			else
				radTextElement.Checked = true;
			CalculeteLayout(_barcode);

			radBarcode.Enabled = !m_textEl.IsFoldTextElement;
			// Normalizes Rotate into 0..359 before dividing by 90. For example, -90 gives (-90 +
			// 360) % 360 = 270, which is index 3; 450 gives 90, which is index 1; 45 gives 0.
			this.cmbBarcodeOrientation.SelectedIndex = ((this.m_textEl.Rotate % 360 + 360) % 360)/90;
			
			this.cmbType.SelectedItem = this.m_textEl.BarcodeType;
			
			cmbZoom.Text = m_textEl.BarcodeAutoWidthZoom.ToString("F2");
			checkAutoWidth.Checked = m_textEl.BarcodeAutoWidth;
			lblZoom.Enabled = cmbZoom.Enabled = checkAutoWidth.Checked;

			checkBarcodeBorder.Checked = m_textEl.DrawBarcodeBorder;

			bool autoFontSize = m_textEl.AutoFontSize;
			radAutomatinFontSize.Checked = autoFontSize;
			radCurrentFontSize.Checked = !autoFontSize;

			// CheckedChanged fires only when the value changes. Leaving the box unticked therefore
			// does not run the handler, so the next line copies the back color explicitly.
			chkTranspBackColor.Checked = TranspBackColor || m_textEl.BackColor == Color.Transparent || 
				m_textEl.BackColor == Color.Empty;
			if (!chkTranspBackColor.Checked) TextBackColor = m_textEl.BackColor;

			chkMultiLine.Checked = m_textEl.MultiLine;
			chkCutToFit.Checked = m_textEl.CutToFit;

			// Added in this order so that SelectedIndex equals the integer value of the element's
			// Alignment. OKBtn_Click casts it back the same way.
			alignCtl.Items.Add(ApplicationTexts.Global.Text(76));
			alignCtl.Items.Add(ApplicationTexts.Global.Text(105));
			alignCtl.Items.Add(ApplicationTexts.Global.Text(77));

			this.alignCtl.SelectedIndex = (int) m_textEl.Alignment;

			TextFont = m_textEl.Font;
			TextColor = m_textEl.ForeColor;
			ShadowColor = m_textEl.ShadowColor;

			ShadowOffsetX = m_textEl.ShadowOffsetX;
			ShadowOffsetY = m_textEl.ShadowOffsetY;
			// Setting Checked raises the event only on a change, so the shadow panel state is
			// refreshed explicitly afterwards.
			this.chkShadow.Checked = m_textEl.Shadow;
			OnCheckBoxShadowCheck();

			cmbTextOrientation.SelectedIndex = OrientToSelIndexTo(m_textEl.Rotate);

			// NumericUpDown keeps its default 0..100 range here. An Opacity outside it makes this
			// assignment throw ArgumentOutOfRangeException.
			numOpacity.Value = (decimal)m_textEl.Opacity;

			// Single-mode layout. The remaining panel is reparented into panelMain and the form is
			// resized to that panel plus the bottom bar plus 10. The top and center panels are
			// removed, and the minimum size is locked to the result. If neither mode is enabled,
			// only the bottom bar remains.
			if (!EnableBarcode || !EnableText)
			{
				this.SuspendLayout();
				this.MinimumSize = Size.Empty;
				Panel remain = null;
				if (EnableText)
					remain = panelTextCntl;
				else if (EnableBarcode)
					remain = panelBarcodeCntl;
				else
					remain = null;
				if (remain != null)
				{
					panelMain.Controls.Add(remain);
					panelMain.Size = new Size(panelMain.Size.Width, remain.Height + panelBottom.Height + 10);
					ClientSize = panelMain.Size;
					// Point(int) puts the low 16 bits in X and the high bits in Y, so a small
					// value centers the panel horizontally at Y 0. For example, (358 - 353) / 2 =
					// 2 gives (2, 0).
					remain.Location = new Point(Math.Max((remain.Parent.Width - remain.Width)/2, 0));
				}
				panelTop.Parent.Controls.Remove(panelTop);
				panelCenter.Parent.Controls.Remove(panelCenter);
				this.MinimumSize = this.Size;
				this.ResumeLayout(false);
			}
		}
		#endregion OnLoad

		#region Process buttons
		/// <summary>
		/// The OK button has no DialogResult of its own, so every early return below keeps the
		/// dialog open for correction.
		/// </summary>
		private void OKBtn_Click(object sender, System.EventArgs e)
		{
			int orient;
			int textRotate = 0;
			if (!_barcode)
			{
				try
				{
					// Takes the first integer, allowing a minus sign and spaces, and reduces it
					// mod 360. "- 90 x" gives -90; "450" gives 90. With no digits the match value
					// is empty and Convert.ToInt32 throws, so focus returns to the combo before
					// anything is written.
					Match m = Regex.Match(cmbTextOrientation.Text.Trim(), "(\\d+|-\\s*\\d+)");
					textRotate = Convert.ToInt32(m.Groups[0].Value.Replace(" ", string.Empty)) % 360;
				}
				catch
				{
					cmbTextOrientation.Focus();
					return;
				}
			}
			m_textEl.Barcode = _barcode;
			if (_barcode) 
			{
				m_textEl.BarcodeAutoWidth = checkAutoWidth.Checked;
				if (m_textEl.BarcodeAutoWidth)
					m_textEl.BarcodeAutoWidthZoom = Convert.ToDouble(cmbZoom.Text);
				// Reads the leading number of the selected entry. "180 ..." gives 180.
				orient = Convert.ToInt32(this.cmbBarcodeOrientation.Text.Split(" ".ToCharArray())[0]);
				m_textEl.Rotate = orient;
				m_textEl.DrawBarcodeBorder = checkBarcodeBorder.Checked;
				m_textEl.BarcodeType = cmbType.Text;
			}
			else
			{
				m_textEl.AutoFontSize = radAutomatinFontSize.Checked;
				// Multi-line and cut-to-fit are saved only with a fixed font size, the only case
				// in which SetFontSizeType leaves them enabled.
				if (!m_textEl.AutoFontSize)
				{
					m_textEl.MultiLine = chkMultiLine.Checked;
					m_textEl.CutToFit = chkCutToFit.Checked;
				}
				
				m_textEl.Alignment = (TelbeLia.Objects.TextAlignTypes)alignCtl.SelectedIndex;
				
				m_textEl.Rotate = textRotate;

				m_textEl.Shadow = this.chkShadow.Checked;
				// Colors, back color and offsets are saved only when the shadow is on.
				if (m_textEl.Shadow)
				{
					m_textEl.ForeColor = TextColor;
					m_textEl.ShadowColor = ShadowColor;
					m_textEl.BackColor = chkTranspBackColor.Checked ? Color.Transparent : TextBackColor;
					m_textEl.ShadowOffsetX = ShadowOffsetX;
					m_textEl.ShadowOffsetY = ShadowOffsetY;
				}
			}

			try
			  {
				// The value is re-parsed from the typed text. A non-number throws FormatException
				// and an out-of-range value throws ArgumentOutOfRangeException; either resets the
				// field and keeps the dialog open.
				numOpacity.Value = int.Parse( numOpacity.Text );
				m_textEl.Opacity = (int)numOpacity.Value;
			}
		 	catch
			{
				numOpacity.ResetText();
				numOpacity.Focus();
				return;
			}

			this.DialogResult = DialogResult.OK;
		}

		#endregion

		#region OnPaint

		/// <summary>
		/// Draws an etched separator: a dark line at y equal to the border width, then a light line
		/// at twice that width.
		/// </summary>
		private void panelBottom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Color lightColor = ControlPaint.Light(SystemColors.Control);
			Color darkColor = ControlPaint.DarkDark(SystemColors.Control);
			int borderLength = SystemInformation.BorderSize.Width;
			using (Pen darkPen = new Pen(darkColor, borderLength))
				e.Graphics.DrawLine(darkPen, 0, borderLength, panelBottom.Width, borderLength);
			using (Pen lightPen = new Pen(lightColor, borderLength))
				e.Graphics.DrawLine(lightPen, 0, 2 * borderLength, panelBottom.Width, 2 * borderLength);
		}

		private void CalculeteLayout(bool barcode)
		{
			// Exactly one of the two panels is visible: the text panel for text mode, the barcode
			// panel otherwise.
			panelBarcodeCntl.Visible = !(panelTextCntl.Visible = !barcode);
		}

		/// <summary>
		/// Ignores Checked, so it runs both when this button is checked and when it is unchecked.
		/// </summary>
		private void radTextElement_CheckedChanged(object sender, System.EventArgs e)
		{
			CalculeteLayout(_barcode = false);
		}

		private void radBarcode_CheckedChanged(object sender, System.EventArgs e)
		{
			CalculeteLayout(_barcode = true);
		}

		private void checkAutoWidth_CheckedChanged(object sender, System.EventArgs e)
		{
			lblZoom.Enabled = cmbZoom.Enabled = checkAutoWidth.Checked;
		}

		/// <summary>
		/// Measures the sample at the screen DPI and centers it. For example, a 60×20 sample in the
		/// 175×87 panel gets Left 57 and Top 33.
		/// </summary>
		private void panelSampe_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			_sample_text_element.ShadowOffsetX = ShadowOffsetX;
			_sample_text_element.ShadowOffsetY = ShadowOffsetY;
			_sample_text_element.Shadow = chkShadow.Checked;
			
			Size size = ElementPaint.CalcultateNewTexElementSize(e.Graphics,
				(int)e.Graphics.DpiX, _sample_text_element);
			_sample_text_element.Width = size.Width;
			_sample_text_element.Height = size.Height;
			_sample_text_element.Left = (panelSampe.Width - _sample_text_element.Width) / 2;
			_sample_text_element.Top = (panelSampe.Height - _sample_text_element.Height) / 2;

			ElementPaint.DrawTextElement(e.Graphics, panelSampe, (int)e.Graphics.DpiX, _sample_text_element);
		}
		#endregion OnPaint

		/// <summary>
		/// Focuses the trackbar so later arrow keys reach OnOffsetKeyDown, then repaints the
		/// preview.
		/// </summary>
		private void OnOffsetScroll(object sender, System.EventArgs e)
		{
			if (sender is Control)
				((Control)sender).Focus();
			panelSampe.Refresh();
		}

		private void trackBarOffsetY_Scroll(object sender, System.EventArgs e)
		{
			OnOffsetScroll(sender, e);
		}

		private void trackBarOffsetX_Scroll(object sender, System.EventArgs e)
		{
			OnOffsetScroll(sender, e);
		}

		#region Properties

		public int ShadowOffsetX
		{
			get {return trackBarOffsetX.Value;}
			set {trackBarOffsetX.Value = value;}
		}

		public int ShadowOffsetY
		{
			// The vertical trackbar stores the negated offset. Setting ShadowOffsetY to 5 puts the
			// thumb at -5. Values outside -100..100 make the TrackBar throw.
			get {return -trackBarOffsetY.Value;}
			set {trackBarOffsetY.Value = -value;}
		}

		public Font TextFont
		{
			get {return _sample_text_element.Font;}
			set {_sample_text_element.Font = value;}
		}

		public Color ShadowColor
		{
			get {return _sample_text_element.ShadowColor;}
			set
			{
				_sample_text_element.ShadowColor = value;
				if (_shadow_brust != null) _shadow_brust.Dispose();
				_shadow_brust = new SolidBrush(_sample_text_element.ShadowColor);
				lblShadawColorCtl.BackColor = _sample_text_element.ShadowColor;
			}
		}

		public Color TextColor
		{
			get {return _sample_text_element.ForeColor;}
			set
			{
				_sample_text_element.ForeColor = lblTextColorCtl.BackColor = value;
				if (_text_brust != null) _text_brust.Dispose();
				_text_brust = new SolidBrush(_sample_text_element.ForeColor);
			}
		}

		public Color TextBackColor
		{
			get {return _sample_text_element.BackColor;}
			set
			{
				_sample_text_element.BackColor = lblBackColor.BackColor = value;
			}
		}

		public string Sample
		{
			get {return _sample_text_element.Text;}
			set {_sample_text_element.Text = value;}
		}
		#endregion Properties

		private void OnCheckBoxShadowCheck()
		{
			// The shadow panel is enabled exactly when the shadow box is ticked. The swatches then
			// show the element's stored colours; otherwise they become transparent and the preview
			// background turns the system control colour.
			if (panelShadow.Enabled = this.chkShadow.Checked)
			{
				lblTextColorCtl.BackColor = m_textEl.ForeColor;
				lblShadawColorCtl.BackColor = m_textEl.ShadowColor;
				lblBackColor.BackColor = m_textEl.BackColor;
			}
			else lblBackColor.BackColor = lblShadawColorCtl.BackColor = lblTextColorCtl.BackColor = Color.Transparent;
			panelSampe.BackColor = panelShadow.Enabled ? Color.White 
				: System.Drawing.SystemColors.Control;
			panelSampe.Refresh();
		}

		private void checkBoxShadow_CheckedChanged(object sender, System.EventArgs e)
		{
			OnCheckBoxShadowCheck();
		}

		private void SetShadowColor()
		{
			// The picker starts from the current colour, and a new colour is applied only when the
			// user confirms with OK.
			SelectColorDlg.Color = ShadowColor;
			if (SelectColorDlg.ShowDialog() == DialogResult.OK)
			{
				ShadowColor = SelectColorDlg.Color;
				panelSampe.Refresh();
			}
		}

		private void SetTextColor()
		{
			SelectColorDlg.Color = TextColor;
			if (SelectColorDlg.ShowDialog() == DialogResult.OK)
			{
				TextColor = SelectColorDlg.Color;
				panelSampe.Refresh();
			}
		}

		private void SetBackColor()
		{
			SelectColorDlg.Color = TextBackColor;
			if (SelectColorDlg.ShowDialog() == DialogResult.OK)
			{
				TextBackColor = SelectColorDlg.Color;
				panelSampe.Refresh();
			}
		}

		private void btnShadowColorCtl_Click(object sender, System.EventArgs e)
		{
			SetShadowColor();
		}

		/// <summary>
		/// Both trackbars share this handler, so Up and Down always move the Y trackbar and Left
		/// and Right the X one. Focus moves to the trackbar that changed. Because ShadowOffsetY is
		/// negated, Up lowers the offset and raises the thumb value. The bounds still hold because
		/// the range is symmetric: at -100, Up changes nothing.
		/// </summary>
		private void OnOffsetKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Up)
			{
				if(ShadowOffsetY > trackBarOffsetY.Minimum)
					ShadowOffsetY -= trackBarOffsetY.SmallChange;
				e.Handled = true;
				this.trackBarOffsetY.Focus();
				this.trackBarOffsetY.Refresh();
			}
			else if(e.KeyCode == Keys.Down)
			{
				if(ShadowOffsetY < trackBarOffsetY.Maximum)
					ShadowOffsetY += trackBarOffsetY.SmallChange;
				e.Handled = true;
				this.trackBarOffsetY.Focus();
				this.trackBarOffsetY.Refresh();
			}
			else if(e.KeyCode == Keys.Left)
			{
				if(ShadowOffsetX > trackBarOffsetX.Minimum)
					ShadowOffsetX -= trackBarOffsetX.SmallChange;
				e.Handled = true;
				this.trackBarOffsetX.Focus();
				this.trackBarOffsetX.Refresh();
			}
			else if(e.KeyCode == Keys.Right)
			{
				if(ShadowOffsetX < trackBarOffsetX.Maximum)
					ShadowOffsetX += trackBarOffsetX.SmallChange;
				e.Handled =true;
				this.trackBarOffsetX.Focus();
				this.trackBarOffsetX.Refresh();
			}
			else
				e.Handled = false;
			if (e.Handled) 
				this.panelSampe.Refresh();
		}

		private void SetFontSizeType()
		{
			// Automatic sizing disables multi-line and cut-to-fit, matching what OKBtn_Click
			// saves.
			chkCutToFit.Enabled = chkMultiLine.Enabled = !(_automatic_font_size = radAutomatinFontSize.Checked);
		}

		private void trackBarOffsetY_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnOffsetKeyDown(sender, e);
		}

		private void trackBarOffsetX_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnOffsetKeyDown(sender, e);
		}

		private void lblShadawColorCtl_Click(object sender, System.EventArgs e)
		{
			btnShadowColorCtl.Focus();
			SetShadowColor();
		}

		private void btnTextColorCtl_Click(object sender, System.EventArgs e)
		{
			SetTextColor();
		}

		private void lblTextColorCtl_Click(object sender, System.EventArgs e)
		{
			btnTextColorCtl.Focus();
			SetTextColor();
		}

		private void radCurrentFontSize_CheckedChanged(object sender, System.EventArgs e)
		{
			SetFontSizeType();
		}

		private void radAutomatinFontSize_CheckedChanged(object sender, System.EventArgs e)
		{
			SetFontSizeType();
		}

		private void btnBakcColor_Click(object sender, System.EventArgs e)
		{
			SetBackColor();
		}

		private void chkTranspBackColor_CheckedChanged(object sender, System.EventArgs e)
		{
			btnBackColor.Enabled = lblBackColor.Enabled = 
				!(chkTranspBackColor.Checked);
			// Unticking Transparent restores the element's back color. If that is itself
			// transparent or empty, it uses the preview panel's current colour instead: white
			// while the shadow is on, the control colour otherwise. Ticking it sets Empty.
			if (lblBackColor.Enabled)
			{
				if (m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty)
					TextBackColor = panelSampe.BackColor;
				else
					TextBackColor = m_textEl.BackColor;
			}
			else
			{
				TextBackColor = Color.Empty;
			}
			panelSampe.Refresh();
		}

		private void TextFormatDlg_Resize(object sender, System.EventArgs e)
		{
		}
	}
}
