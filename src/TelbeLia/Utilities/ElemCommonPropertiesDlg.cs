/*
 * A modal dialog that edits one element's size, position and rotation, plus an optional effect,
 * frame and mask. Callers fill the public fields, the Enable flags, the folders and the Database
 * before showing it. The Load handler reads configuration, fills empty folders from it, builds the
 * size list, removes tabs whose Enable flag is false and shows previews. The effect, mask and
 * frame selection dialogs update the m_ fields and previews as the user works. OK validates the
 * size inputs, writes them back, clears any unchecked or disabled selection to an empty string and
 * returns DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using TelbeLia.Objects;
using TelbeLia.Database;


namespace TelbeLia.Utilities
{
	/// <summary>
	/// Contains common properties for picture and texts.
	/// </summary>
	public class ElementCommonPropertiesDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.NumericUpDown numHeight;
		private System.Windows.Forms.NumericUpDown numWidth;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.ListView sizeListCtl;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Panel panelCntl;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.TabControl tabCntlPicProp;
		private System.Windows.Forms.TabPage tabSize;
		private System.Windows.Forms.TabPage tabEffect;
		private System.Windows.Forms.NumericUpDown numCX;
		private System.Windows.Forms.NumericUpDown numCY;
		private System.Windows.Forms.Button btnToggle;
		private System.Windows.Forms.TabPage tabFrame;
		private System.Windows.Forms.RadioButton radSize;
		private System.Windows.Forms.RadioButton radRotate;
		private System.Windows.Forms.Label lblAngle;
		private System.Windows.Forms.NumericUpDown numAngle;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.Label lblCX;
		private System.Windows.Forms.Label lblCY;
		private System.Windows.Forms.Panel panelResizeCntl;
		private System.Windows.Forms.Panel panelRotateCntl;
		private System.Windows.Forms.TabPage tabMask;
		private System.Windows.Forms.Panel pnlMask;
		private System.Windows.Forms.Button btnSelectMask;
		private System.Windows.Forms.CheckBox chkUseMask;
		private System.Windows.Forms.CheckBox chkUseEffect;
		private System.Windows.Forms.Button btnSelectEffect;
		private System.Windows.Forms.Panel pnlEffect;
		private System.Windows.Forms.Panel pnlEffectPreview;
		private System.Windows.Forms.PictureBox picEffectPreview;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Panel pnlFrame;
		private System.Windows.Forms.Panel pnlFramePreview;
		private System.Windows.Forms.Button btnSelectFrame;
		private System.Windows.Forms.CheckBox chkUseFrame;
		private System.Windows.Forms.Label lblEffect;
		private System.Windows.Forms.PictureBox picMaskPreview;
		private System.Windows.Forms.Panel pnlMaskPreview;
    private System.Windows.Forms.Label lblFrameName;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label lblBorderWidth;
    private System.Windows.Forms.Label lblBorderAutoTrim;
    private System.Windows.Forms.Label lblBorderColor;
    private System.Windows.Forms.Label lblTransparentColor;
    private System.Windows.Forms.Label lblFrameMethod;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Panel pnlBorderProp;
    private System.Windows.Forms.Panel pnlFrameProp;
    private System.Windows.Forms.Label lblTransColorTag;
    private System.Windows.Forms.PictureBox picFramePreview;
    /// <summary>
    /// Load compares these against the size list after converting each entry to m_unit (cm, or cm
    /// divided by 2.54 otherwise), so they are matched in the dialog's current unit; OK writes the
    /// spinner values back here.
    /// </summary>
    public double m_picW = 0.0f, m_picH = 0.0f; // in cm
    /// <summary>
    /// Left and top offsets; Load widens the spinner range to include them before assigning, so
    /// values beyond -100 do not throw.
    /// </summary>
    public double m_CX = 0.0f, m_CY = 0.0f; // in cm
    /// <summary>
    /// Load shows m_rotate % 360, e.g. 370 becomes 10 and -370 becomes -10, which keeps it inside
    /// the -360..360 spinner range.
    /// </summary>
    public int m_rotate = 0;
    /// <summary>
    /// Effect name without extension; ShowEffect looks for "&lt;name&gt;.jpg" in EffectsFolder, and
    /// an empty string means no effect.
    /// </summary>
    public string m_effect = String.Empty;
    /// <summary>
    /// Frame name, which is also a subfolder of FramesFolder holding SampleImage.jpg; an empty
    /// string means no frame.
    /// </summary>
    public string m_frame = String.Empty;
    // frame properties
    public Color m_frameTrasparentColor = Color.Empty;
    /// <summary>
    /// Border width, used only when m_frame equals FrameData.BORDER_FRAME_NAME (ignoring case); OK
    /// rejects a width of at least half the smaller picture side.
    /// </summary>
    public double m_frameBorder = 0.0f; // in cm
    public Color m_frameBorderColor = Color.Empty;
    public AutoTrimTypes m_frameBorderAutoTrim = AutoTrimTypes.Cut;


    /// <summary>
    /// When null, frames are found by scanning FramesFolder, configuration comes from defaults and
    /// the mask dialog may not add masks.
    /// </summary>
    private DBDatabase _database = null;
    /// <summary>
    /// Assigned only in Load; CreateFrameList and SelectFrame read it, so they depend on the form
    /// having loaded first.
    /// </summary>
    private CommonConfigData _common_config_data = null;
    /// <summary>
    /// When one of these flags is false, Load removes the matching tab, and OK ignores that tab's
    /// inputs or clears its selection.
    /// </summary>
    public bool EnableSize = true;
		public bool EnableEffect = true;
    public bool EnableFrame = true;
    public bool EnableMask = true;
    /// <summary>
    /// Folders left empty are filled from configuration in Load, so a caller-set folder takes
    /// precedence.
    /// </summary>
    public string EffectsFolder = String.Empty;
    public string FramesFolder = String.Empty;
    public string MasksFolder = String.Empty;
    /// <summary>
    /// Either a rooted path or a file name resolved against MasksFolder; after a selection it holds
    /// only the file name.
    /// </summary>
    public string m_mask = String.Empty;
    // motification to show or not sizes list
    public bool m_showSizesList = true;
    // flag for checking new element addition
    public bool NewElement = true;

    /// <summary>
		/// Text or picture.
		/// <param name="forTexts"> True for text, false for picture</param>
		/// </summary>
		public ElementCommonPropertiesDlg(bool forTexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

    /// <summary>
    /// Must be set before the form loads, because Load reads the configuration through it.
    /// </summary>
    public DBDatabase Database
		{
      get { return _database; }
      set { _database = value; }
		}

		/// <summary>
		/// Constructor for picture.
		/// </summary>
		public ElementCommonPropertiesDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set texts
			ApplicationTexts.Global.SetDialogTexts(this);

			// Initialize members
			m_unit = UnitTypes.Cm;
			m_picH = 0;
			m_picW = 0;

			// Checks the Move/Resize radio and unchecks Rotate through the property setter.
			AllowResize = true;

			// The arguments are (cm name, inch name, height cm, width cm); the list order must
			// match the list view rows, because a selected row index is used directly as an
			// m_sizes index.
			m_sizes.Add(new PaperSize("4x5","1.5x2",3.81,5.08));
			m_sizes.Add(new PaperSize("5x5","2x2 (Passport)",5.08,5.08));
			m_sizes.Add(new PaperSize("5x6","2x2.5",5.08,6.35));
			m_sizes.Add(new PaperSize("5x8","2x3",5.08,7.62));
			m_sizes.Add(new PaperSize("6x8","2.5x3",6.35,7.62));
			m_sizes.Add(new PaperSize("6x8","2.5x3.25",6.35,8.26));		
			m_sizes.Add(new PaperSize("6x9","2.5x3.5 (Wallet)",6.35,8.89));		
 			m_sizes.Add(new PaperSize("8x8","3x3",7.62,7.62));
			m_sizes.Add(new PaperSize("8x10","3x4",7.62,10.16));
			m_sizes.Add(new PaperSize("8x13","3x5",7.62,12.7));
			m_sizes.Add(new PaperSize("9x13","3.5x5",8.89,12.7));
			m_sizes.Add(new PaperSize("10x10","4x4",10.16,10.16));
			m_sizes.Add(new PaperSize("10x13","4x5",10.16,12.7));
			m_sizes.Add(new PaperSize("10x15","4x6",10.16,15.24));
			m_sizes.Add(new PaperSize("13x13","5x5",12.7,12.7));
			m_sizes.Add(new PaperSize("13x17","5x6.5",13.0,17.34));
			m_sizes.Add(new PaperSize("13x18","5x7",12.7,17.78));
			m_sizes.Add(new PaperSize("15x15","6x6",15.24,15.24));
			m_sizes.Add(new PaperSize("15x20","6x8",15.24,20.32));
			m_sizes.Add(new PaperSize("20x20","8x8",20.32,20.32));
			m_sizes.Add(new PaperSize("20x25","8x10",20.32,25.40));
			m_sizes.Add(new PaperSize("20x28","8x11",20.32,27.94));
			m_sizes.Add(new PaperSize("20x30","8x12",20.32,30.48));
			m_sizes.Add(new PaperSize("22x28","8.5x11",21.59,27.94));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases designer components; the base form disposal always
			// runs.
			if (disposing)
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
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.sizeListCtl = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelCntl = new System.Windows.Forms.Panel();
            this.tabCntlPicProp = new System.Windows.Forms.TabControl();
            this.tabSize = new System.Windows.Forms.TabPage();
            this.panelRotateCntl = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.lblAngle = new System.Windows.Forms.Label();
            this.numAngle = new System.Windows.Forms.NumericUpDown();
            this.panelResizeCntl = new System.Windows.Forms.Panel();
            this.numCY = new System.Windows.Forms.NumericUpDown();
            this.btnToggle = new System.Windows.Forms.Button();
            this.lblCX = new System.Windows.Forms.Label();
            this.lblCY = new System.Windows.Forms.Label();
            this.numCX = new System.Windows.Forms.NumericUpDown();
            this.radRotate = new System.Windows.Forms.RadioButton();
            this.radSize = new System.Windows.Forms.RadioButton();
            this.tabEffect = new System.Windows.Forms.TabPage();
            this.chkUseEffect = new System.Windows.Forms.CheckBox();
            this.pnlEffect = new System.Windows.Forms.Panel();
            this.lblEffect = new System.Windows.Forms.Label();
            this.pnlEffectPreview = new System.Windows.Forms.Panel();
            this.picEffectPreview = new System.Windows.Forms.PictureBox();
            this.btnSelectEffect = new System.Windows.Forms.Button();
            this.tabFrame = new System.Windows.Forms.TabPage();
            this.pnlFrame = new System.Windows.Forms.Panel();
            this.btnSelectFrame = new System.Windows.Forms.Button();
            this.pnlFrameProp = new System.Windows.Forms.Panel();
            this.lblFrameMethod = new System.Windows.Forms.Label();
            this.lblTransparentColor = new System.Windows.Forms.Label();
            this.lblTransColorTag = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.pnlBorderProp = new System.Windows.Forms.Panel();
            this.lblBorderColor = new System.Windows.Forms.Label();
            this.lblBorderAutoTrim = new System.Windows.Forms.Label();
            this.lblBorderWidth = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFrameName = new System.Windows.Forms.Label();
            this.pnlFramePreview = new System.Windows.Forms.Panel();
            this.picFramePreview = new System.Windows.Forms.PictureBox();
            this.chkUseFrame = new System.Windows.Forms.CheckBox();
            this.tabMask = new System.Windows.Forms.TabPage();
            this.chkUseMask = new System.Windows.Forms.CheckBox();
            this.pnlMask = new System.Windows.Forms.Panel();
            this.pnlMaskPreview = new System.Windows.Forms.Panel();
            this.picMaskPreview = new System.Windows.Forms.PictureBox();
            this.btnSelectMask = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.panelCntl.SuspendLayout();
            this.tabCntlPicProp.SuspendLayout();
            this.tabSize.SuspendLayout();
            this.panelRotateCntl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
            this.panelResizeCntl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCX)).BeginInit();
            this.tabEffect.SuspendLayout();
            this.pnlEffect.SuspendLayout();
            this.pnlEffectPreview.SuspendLayout();
            this.tabFrame.SuspendLayout();
            this.pnlFrame.SuspendLayout();
            this.pnlFrameProp.SuspendLayout();
            this.pnlBorderProp.SuspendLayout();
            this.pnlFramePreview.SuspendLayout();
            this.tabMask.SuspendLayout();
            this.pnlMask.SuspendLayout();
            this.pnlMaskPreview.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // numHeight
            // 
            this.numHeight.DecimalPlaces = 3;
            this.numHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numHeight.Location = new System.Drawing.Point(40, 24);
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(72, 20);
            this.numHeight.TabIndex = 0;
            this.numHeight.Value = new decimal(new int[] {
            298,
            0,
            0,
            131072});
            this.numHeight.Enter += new System.EventHandler(this.numHeight_Enter);
            this.numHeight.ValueChanged += new System.EventHandler(this.numHeight_ValueChanged);
            // 
            // numWidth
            // 
            this.numWidth.DecimalPlaces = 3;
            this.numWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numWidth.Location = new System.Drawing.Point(160, 24);
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(72, 20);
            this.numWidth.TabIndex = 1;
            this.numWidth.Value = new decimal(new int[] {
            298,
            0,
            0,
            131072});
            this.numWidth.Enter += new System.EventHandler(this.numWidth_Enter);
            this.numWidth.ValueChanged += new System.EventHandler(this.numWidth_ValueChanged);
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.Location = new System.Drawing.Point(198, 10);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 24);
            this.okBtn.TabIndex = 3;
            this.okBtn.Text = "OK";
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(277, 10);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.TabIndex = 4;
            this.cancelBtn.Text = "Cancel";
            // 
            // lblHeight
            // 
            this.lblHeight.Location = new System.Drawing.Point(0, 26);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(40, 16);
            this.lblHeight.TabIndex = 0;
            this.lblHeight.Text = "Height";
            this.lblHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblWidth
            // 
            this.lblWidth.Location = new System.Drawing.Point(120, 26);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(40, 16);
            this.lblWidth.TabIndex = 0;
            this.lblWidth.Text = "Width";
            this.lblWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sizeListCtl
            // 
            this.sizeListCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sizeListCtl.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.sizeListCtl.FullRowSelect = true;
            this.sizeListCtl.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.sizeListCtl.HideSelection = false;
            this.sizeListCtl.Location = new System.Drawing.Point(0, 50);
            this.sizeListCtl.MultiSelect = false;
            this.sizeListCtl.Name = "sizeListCtl";
            this.sizeListCtl.Size = new System.Drawing.Size(320, 148);
            this.sizeListCtl.TabIndex = 6;
            this.sizeListCtl.View = System.Windows.Forms.View.Details;
            this.sizeListCtl.Layout += new System.Windows.Forms.LayoutEventHandler(this.sizeListCtl_Layout);
            this.sizeListCtl.SelectedIndexChanged += new System.EventHandler(this.sizeListCtl_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Size";
            this.columnHeader1.Width = 170;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Height";
            this.columnHeader2.Width = 70;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Width";
            this.columnHeader3.Width = 70;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.okBtn);
            this.panelBottom.Controls.Add(this.cancelBtn);
            this.panelBottom.Location = new System.Drawing.Point(0, 323);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(362, 42);
            this.panelBottom.TabIndex = 7;
            this.panelBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtons_Paint);
            // 
            // panelCntl
            // 
            this.panelCntl.Controls.Add(this.tabCntlPicProp);
            this.panelCntl.Location = new System.Drawing.Point(0, 0);
            this.panelCntl.Name = "panelCntl";
            this.panelCntl.Size = new System.Drawing.Size(362, 323);
            this.panelCntl.TabIndex = 8;
            // 
            // tabCntlPicProp
            // 
            this.tabCntlPicProp.Controls.Add(this.tabSize);
            this.tabCntlPicProp.Controls.Add(this.tabEffect);
            this.tabCntlPicProp.Controls.Add(this.tabFrame);
            this.tabCntlPicProp.Controls.Add(this.tabMask);
            this.tabCntlPicProp.Location = new System.Drawing.Point(8, 8);
            this.tabCntlPicProp.Name = "tabCntlPicProp";
            this.tabCntlPicProp.SelectedIndex = 0;
            this.tabCntlPicProp.Size = new System.Drawing.Size(344, 308);
            this.tabCntlPicProp.TabIndex = 7;
            // 
            // tabSize
            // 
            this.tabSize.Controls.Add(this.panelRotateCntl);
            this.tabSize.Controls.Add(this.panelResizeCntl);
            this.tabSize.Controls.Add(this.radRotate);
            this.tabSize.Controls.Add(this.radSize);
            this.tabSize.Location = new System.Drawing.Point(4, 22);
            this.tabSize.Name = "tabSize";
            this.tabSize.Size = new System.Drawing.Size(336, 282);
            this.tabSize.TabIndex = 0;
            this.tabSize.Text = "Size";
            // 
            // panelRotateCntl
            // 
            this.panelRotateCntl.Controls.Add(this.checkBox1);
            this.panelRotateCntl.Controls.Add(this.lblAngle);
            this.panelRotateCntl.Controls.Add(this.numAngle);
            this.panelRotateCntl.Location = new System.Drawing.Point(8, 256);
            this.panelRotateCntl.Name = "panelRotateCntl";
            this.panelRotateCntl.Size = new System.Drawing.Size(320, 20);
            this.panelRotateCntl.TabIndex = 17;
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(136, 136);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 13;
            this.checkBox1.Text = "Use effect";
            this.checkBox1.Visible = false;
            // 
            // lblAngle
            // 
            this.lblAngle.Location = new System.Drawing.Point(0, 2);
            this.lblAngle.Name = "lblAngle";
            this.lblAngle.Size = new System.Drawing.Size(40, 16);
            this.lblAngle.TabIndex = 12;
            this.lblAngle.Text = "Angle";
            this.lblAngle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numAngle
            // 
            this.numAngle.Location = new System.Drawing.Point(40, 0);
            this.numAngle.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numAngle.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this.numAngle.Name = "numAngle";
            this.numAngle.Size = new System.Drawing.Size(72, 20);
            this.numAngle.TabIndex = 11;
            // 
            // panelResizeCntl
            // 
            this.panelResizeCntl.Controls.Add(this.numCY);
            this.panelResizeCntl.Controls.Add(this.numWidth);
            this.panelResizeCntl.Controls.Add(this.lblHeight);
            this.panelResizeCntl.Controls.Add(this.lblWidth);
            this.panelResizeCntl.Controls.Add(this.btnToggle);
            this.panelResizeCntl.Controls.Add(this.numHeight);
            this.panelResizeCntl.Controls.Add(this.lblCX);
            this.panelResizeCntl.Controls.Add(this.lblCY);
            this.panelResizeCntl.Controls.Add(this.numCX);
            this.panelResizeCntl.Controls.Add(this.sizeListCtl);
            this.panelResizeCntl.Location = new System.Drawing.Point(8, 32);
            this.panelResizeCntl.Name = "panelResizeCntl";
            this.panelResizeCntl.Size = new System.Drawing.Size(320, 200);
            this.panelResizeCntl.TabIndex = 16;
            // 
            // numCY
            // 
            this.numCY.DecimalPlaces = 3;
            this.numCY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numCY.Location = new System.Drawing.Point(160, 0);
            this.numCY.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numCY.Name = "numCY";
            this.numCY.Size = new System.Drawing.Size(72, 20);
            this.numCY.TabIndex = 10;
            // 
            // btnToggle
            // 
            this.btnToggle.Location = new System.Drawing.Point(240, 24);
            this.btnToggle.Name = "btnToggle";
            this.btnToggle.Size = new System.Drawing.Size(75, 20);
            this.btnToggle.TabIndex = 13;
            this.btnToggle.Click += new System.EventHandler(this.btnToggle_Click);
            // 
            // lblCX
            // 
            this.lblCX.Location = new System.Drawing.Point(0, 2);
            this.lblCX.Name = "lblCX";
            this.lblCX.Size = new System.Drawing.Size(40, 16);
            this.lblCX.TabIndex = 9;
            this.lblCX.Text = "Left";
            this.lblCX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCY
            // 
            this.lblCY.Location = new System.Drawing.Point(120, 2);
            this.lblCY.Name = "lblCY";
            this.lblCY.Size = new System.Drawing.Size(40, 16);
            this.lblCY.TabIndex = 8;
            this.lblCY.Text = "Top";
            this.lblCY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numCX
            // 
            this.numCX.DecimalPlaces = 3;
            this.numCX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numCX.Location = new System.Drawing.Point(40, 0);
            this.numCX.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numCX.Name = "numCX";
            this.numCX.Size = new System.Drawing.Size(72, 20);
            this.numCX.TabIndex = 7;
            // 
            // radRotate
            // 
            this.radRotate.Location = new System.Drawing.Point(8, 232);
            this.radRotate.Name = "radRotate";
            this.radRotate.TabIndex = 15;
            this.radRotate.Text = "Rotate";
            this.radRotate.CheckedChanged += new System.EventHandler(this.radRotate_CheckedChanged);
            // 
            // radSize
            // 
            this.radSize.Location = new System.Drawing.Point(8, 8);
            this.radSize.Name = "radSize";
            this.radSize.TabIndex = 14;
            this.radSize.Text = "Move/Resize";
            this.radSize.CheckedChanged += new System.EventHandler(this.radSize_CheckedChanged);
            // 
            // tabEffect
            // 
            this.tabEffect.Controls.Add(this.chkUseEffect);
            this.tabEffect.Controls.Add(this.pnlEffect);
            this.tabEffect.Location = new System.Drawing.Point(4, 22);
            this.tabEffect.Name = "tabEffect";
            this.tabEffect.Size = new System.Drawing.Size(336, 282);
            this.tabEffect.TabIndex = 1;
            this.tabEffect.Text = "Effect";
            // 
            // chkUseEffect
            // 
            this.chkUseEffect.Location = new System.Drawing.Point(8, 8);
            this.chkUseEffect.Name = "chkUseEffect";
            this.chkUseEffect.TabIndex = 3;
            this.chkUseEffect.Text = "Use effect";
            this.chkUseEffect.CheckedChanged += new System.EventHandler(this.chkUseEffect_CheckedChanged);
            // 
            // pnlEffect
            // 
            this.pnlEffect.Controls.Add(this.lblEffect);
            this.pnlEffect.Controls.Add(this.pnlEffectPreview);
            this.pnlEffect.Controls.Add(this.btnSelectEffect);
            this.pnlEffect.Location = new System.Drawing.Point(8, 32);
            this.pnlEffect.Name = "pnlEffect";
            this.pnlEffect.Size = new System.Drawing.Size(322, 244);
            this.pnlEffect.TabIndex = 2;
            // 
            // lblEffect
            // 
            this.lblEffect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblEffect.Location = new System.Drawing.Point(8, 152);
            this.lblEffect.Name = "lblEffect";
            this.lblEffect.Size = new System.Drawing.Size(304, 23);
            this.lblEffect.TabIndex = 2;
            this.lblEffect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlEffectPreview
            // 
            this.pnlEffectPreview.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlEffectPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlEffectPreview.Controls.Add(this.picEffectPreview);
            this.pnlEffectPreview.Location = new System.Drawing.Point(0, 0);
            this.pnlEffectPreview.Name = "pnlEffectPreview";
            this.pnlEffectPreview.Size = new System.Drawing.Size(320, 144);
            this.pnlEffectPreview.TabIndex = 0;
            this.pnlEffectPreview.DoubleClick += new System.EventHandler(this.pnlEffectPreview_DoubleClick);
            // 
            // picEffectPreview
            // 
            this.picEffectPreview.Location = new System.Drawing.Point(96, 48);
            this.picEffectPreview.Name = "picEffectPreview";
            this.picEffectPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picEffectPreview.TabIndex = 0;
            this.picEffectPreview.TabStop = false;
            this.picEffectPreview.DoubleClick += new System.EventHandler(this.picEffectPreview_DoubleClick);
            // 
            // btnSelectEffect
            // 
            this.btnSelectEffect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectEffect.Location = new System.Drawing.Point(208, 220);
            this.btnSelectEffect.Name = "btnSelectEffect";
            this.btnSelectEffect.Size = new System.Drawing.Size(114, 23);
            this.btnSelectEffect.TabIndex = 1;
            this.btnSelectEffect.Text = "Select effect";
            this.btnSelectEffect.Click += new System.EventHandler(this.btnSelectEffect_Click);
            // 
            // tabFrame
            // 
            this.tabFrame.Controls.Add(this.pnlFrame);
            this.tabFrame.Controls.Add(this.chkUseFrame);
            this.tabFrame.Location = new System.Drawing.Point(4, 22);
            this.tabFrame.Name = "tabFrame";
            this.tabFrame.Size = new System.Drawing.Size(336, 282);
            this.tabFrame.TabIndex = 2;
            this.tabFrame.Text = "Frame";
            // 
            // pnlFrame
            // 
            this.pnlFrame.Controls.Add(this.btnSelectFrame);
            this.pnlFrame.Controls.Add(this.pnlFrameProp);
            this.pnlFrame.Controls.Add(this.pnlBorderProp);
            this.pnlFrame.Controls.Add(this.lblFrameName);
            this.pnlFrame.Controls.Add(this.pnlFramePreview);
            this.pnlFrame.Location = new System.Drawing.Point(8, 32);
            this.pnlFrame.Name = "pnlFrame";
            this.pnlFrame.Size = new System.Drawing.Size(322, 244);
            this.pnlFrame.TabIndex = 4;
            // 
            // btnSelectFrame
            // 
            this.btnSelectFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectFrame.Location = new System.Drawing.Point(210, 220);
            this.btnSelectFrame.Name = "btnSelectFrame";
            this.btnSelectFrame.Size = new System.Drawing.Size(112, 23);
            this.btnSelectFrame.TabIndex = 1;
            this.btnSelectFrame.Text = "Select frame";
            this.btnSelectFrame.Click += new System.EventHandler(this.btnSelectFrame_Click);
            // 
            // pnlFrameProp
            // 
            this.pnlFrameProp.Controls.Add(this.lblFrameMethod);
            this.pnlFrameProp.Controls.Add(this.lblTransparentColor);
            this.pnlFrameProp.Controls.Add(this.lblTransColorTag);
            this.pnlFrameProp.Controls.Add(this.label9);
            this.pnlFrameProp.Location = new System.Drawing.Point(136, 176);
            this.pnlFrameProp.Name = "pnlFrameProp";
            this.pnlFrameProp.Size = new System.Drawing.Size(200, 65);
            this.pnlFrameProp.TabIndex = 5;
            // 
            // lblFrameMethod
            // 
            this.lblFrameMethod.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblFrameMethod.Location = new System.Drawing.Point(104, 0);
            this.lblFrameMethod.Name = "lblFrameMethod";
            this.lblFrameMethod.Size = new System.Drawing.Size(128, 23);
            this.lblFrameMethod.TabIndex = 6;
            // 
            // lblTransparentColor
            // 
            this.lblTransparentColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTransparentColor.Location = new System.Drawing.Point(104, 24);
            this.lblTransparentColor.Name = "lblTransparentColor";
            this.lblTransparentColor.Size = new System.Drawing.Size(32, 16);
            this.lblTransparentColor.TabIndex = 7;
            // 
            // lblTransColorTag
            // 
            this.lblTransColorTag.Location = new System.Drawing.Point(0, 24);
            this.lblTransColorTag.Name = "lblTransColorTag";
            this.lblTransColorTag.Size = new System.Drawing.Size(96, 23);
            this.lblTransColorTag.TabIndex = 4;
            this.lblTransColorTag.Text = "Transparent color:";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(88, 23);
            this.label9.TabIndex = 3;
            this.label9.Text = "Frame method:";
            // 
            // pnlBorderProp
            // 
            this.pnlBorderProp.Controls.Add(this.lblBorderColor);
            this.pnlBorderProp.Controls.Add(this.lblBorderAutoTrim);
            this.pnlBorderProp.Controls.Add(this.lblBorderWidth);
            this.pnlBorderProp.Controls.Add(this.label3);
            this.pnlBorderProp.Controls.Add(this.label2);
            this.pnlBorderProp.Controls.Add(this.label1);
            this.pnlBorderProp.Location = new System.Drawing.Point(8, 175);
            this.pnlBorderProp.Name = "pnlBorderProp";
            this.pnlBorderProp.Size = new System.Drawing.Size(200, 65);
            this.pnlBorderProp.TabIndex = 4;
            // 
            // lblBorderColor
            // 
            this.lblBorderColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBorderColor.Location = new System.Drawing.Point(104, 46);
            this.lblBorderColor.Name = "lblBorderColor";
            this.lblBorderColor.Size = new System.Drawing.Size(32, 16);
            this.lblBorderColor.TabIndex = 8;
            // 
            // lblBorderAutoTrim
            // 
            this.lblBorderAutoTrim.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblBorderAutoTrim.Location = new System.Drawing.Point(104, 24);
            this.lblBorderAutoTrim.Name = "lblBorderAutoTrim";
            this.lblBorderAutoTrim.Size = new System.Drawing.Size(128, 23);
            this.lblBorderAutoTrim.TabIndex = 7;
            // 
            // lblBorderWidth
            // 
            this.lblBorderWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblBorderWidth.Location = new System.Drawing.Point(104, 0);
            this.lblBorderWidth.Name = "lblBorderWidth";
            this.lblBorderWidth.Size = new System.Drawing.Size(128, 23);
            this.lblBorderWidth.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 23);
            this.label3.TabIndex = 5;
            this.label3.Text = "Border color:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 4;
            this.label2.Text = "Auto Trim:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 23);
            this.label1.TabIndex = 3;
            this.label1.Text = "Border width:";
            // 
            // lblFrameName
            // 
            this.lblFrameName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblFrameName.Location = new System.Drawing.Point(0, 152);
            this.lblFrameName.Name = "lblFrameName";
            this.lblFrameName.Size = new System.Drawing.Size(320, 23);
            this.lblFrameName.TabIndex = 3;
            this.lblFrameName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlFramePreview
            // 
            this.pnlFramePreview.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlFramePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFramePreview.Controls.Add(this.picFramePreview);
            this.pnlFramePreview.Location = new System.Drawing.Point(0, 0);
            this.pnlFramePreview.Name = "pnlFramePreview";
            this.pnlFramePreview.Size = new System.Drawing.Size(320, 144);
            this.pnlFramePreview.TabIndex = 0;
            this.pnlFramePreview.DoubleClick += new System.EventHandler(this.pnlFramePreview_DoubleClick);
            // 
            // picFramePreview
            // 
            this.picFramePreview.Location = new System.Drawing.Point(112, 64);
            this.picFramePreview.Name = "picFramePreview";
            this.picFramePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picFramePreview.TabIndex = 0;
            this.picFramePreview.TabStop = false;
            this.picFramePreview.DoubleClick += new System.EventHandler(this.picFramePreview_DoubleClick);
            // 
            // chkUseFrame
            // 
            this.chkUseFrame.Location = new System.Drawing.Point(8, 8);
            this.chkUseFrame.Name = "chkUseFrame";
            this.chkUseFrame.TabIndex = 5;
            this.chkUseFrame.Text = "Use frame";
            this.chkUseFrame.CheckedChanged += new System.EventHandler(this.chkUseFrame_CheckedChanged);
            // 
            // tabMask
            // 
            this.tabMask.Controls.Add(this.chkUseMask);
            this.tabMask.Controls.Add(this.pnlMask);
            this.tabMask.Location = new System.Drawing.Point(4, 22);
            this.tabMask.Name = "tabMask";
            this.tabMask.Size = new System.Drawing.Size(336, 282);
            this.tabMask.TabIndex = 3;
            this.tabMask.Text = "Mask";
            // 
            // chkUseMask
            // 
            this.chkUseMask.Location = new System.Drawing.Point(8, 8);
            this.chkUseMask.Name = "chkUseMask";
            this.chkUseMask.TabIndex = 1;
            this.chkUseMask.Text = "Use mask";
            this.chkUseMask.CheckedChanged += new System.EventHandler(this.chkUseMask_CheckedChanged);
            // 
            // pnlMask
            // 
            this.pnlMask.Controls.Add(this.pnlMaskPreview);
            this.pnlMask.Controls.Add(this.btnSelectMask);
            this.pnlMask.Location = new System.Drawing.Point(8, 32);
            this.pnlMask.Name = "pnlMask";
            this.pnlMask.Size = new System.Drawing.Size(322, 244);
            this.pnlMask.TabIndex = 0;
            // 
            // pnlMaskPreview
            // 
            this.pnlMaskPreview.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlMaskPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMaskPreview.Controls.Add(this.picMaskPreview);
            this.pnlMaskPreview.Location = new System.Drawing.Point(0, 0);
            this.pnlMaskPreview.Name = "pnlMaskPreview";
            this.pnlMaskPreview.Size = new System.Drawing.Size(320, 144);
            this.pnlMaskPreview.TabIndex = 0;
            this.pnlMaskPreview.DoubleClick += new System.EventHandler(this.pnlMaskPreview_DoubleClick);
            // 
            // picMaskPreview
            // 
            this.picMaskPreview.Location = new System.Drawing.Point(48, 40);
            this.picMaskPreview.Name = "picMaskPreview";
            this.picMaskPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMaskPreview.TabIndex = 0;
            this.picMaskPreview.TabStop = false;
            this.picMaskPreview.DoubleClick += new System.EventHandler(this.picMaskPreview_DoubleClick);
            // 
            // btnSelectMask
            // 
            this.btnSelectMask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectMask.Location = new System.Drawing.Point(210, 220);
            this.btnSelectMask.Name = "btnSelectMask";
            this.btnSelectMask.Size = new System.Drawing.Size(112, 23);
            this.btnSelectMask.TabIndex = 1;
            this.btnSelectMask.Text = "Select mask";
            this.btnSelectMask.Click += new System.EventHandler(this.btnSelectMask_Click);
            // 
            // panelMain
            // 
            this.panelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMain.Controls.Add(this.panelCntl);
            this.panelMain.Controls.Add(this.panelBottom);
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(360, 363);
            this.panelMain.TabIndex = 9;
            // 
            // ElementCommonPropertiesDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(362, 363);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(368, 339);
            this.Name = "ElementCommonPropertiesDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Picture";
            this.Load += new System.EventHandler(this.ElementCommonPropertiesDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.panelCntl.ResumeLayout(false);
            this.tabCntlPicProp.ResumeLayout(false);
            this.tabSize.ResumeLayout(false);
            this.panelRotateCntl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
            this.panelResizeCntl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numCY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCX)).EndInit();
            this.tabEffect.ResumeLayout(false);
            this.pnlEffect.ResumeLayout(false);
            this.pnlEffectPreview.ResumeLayout(false);
            this.tabFrame.ResumeLayout(false);
            this.pnlFrame.ResumeLayout(false);
            this.pnlFrameProp.ResumeLayout(false);
            this.pnlBorderProp.ResumeLayout(false);
            this.pnlFramePreview.ResumeLayout(false);
            this.tabMask.ResumeLayout(false);
            this.pnlMask.ResumeLayout(false);
            this.pnlMaskPreview.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// With a database, the frames are read through DBFrame. Otherwise each subfolder of
		/// FramesFolder counts only if it holds a file named after itself, e.g. "Oak" needs
		/// "Oak/Oak.pck". Each match becomes a TemplateData carrying only its Name, and a missing
		/// folder gives an empty list.
		/// </summary>
		protected ArrayList CreateFrameList()
		{
      ArrayList frameList = new ArrayList();
      if (_database != null)
      {
        DBFrame dbframemethods = new DBFrame(_database.Handle);
        dbframemethods.ReadFrames(frameList);
      }
      else
      {
        // Reads _common_config_data, which Load sets.
        if (FramesFolder == string.Empty) FramesFolder = _common_config_data.FrameFolder;
        if (Directory.Exists(FramesFolder))
        {
          DirectoryInfo dirinfo = new DirectoryInfo(FramesFolder);
          DirectoryInfo[] diframesdir = dirinfo.GetDirectories();
          for (int i = 0; i < diframesdir.Length; i++)
          {
            if (File.Exists(Path.Combine(diframesdir[i].FullName, diframesdir[i].Name + ".pck")))
            {
              TemplateData tdata = new TemplateData();
              tdata.Name = diframesdir[i].Name;
              frameList.Add(tdata);
            }
          }
        }
      }
      return frameList;
    }

		#region Output properties
		/// <summary>
		/// The two radios are kept opposite: the setter assigns radSize, then sets radRotate to its
		/// negation.
		/// </summary>
		public bool AllowResize
		{
			get { return radSize.Checked; }
			set {	radRotate.Checked = !(radSize.Checked = value);	} 
		}	
		
		/// <summary>
		/// Mirror of AllowResize, so exactly one mode is checked after either setter runs.
		/// </summary>
		public bool AllowRotate
		{
			get { return radRotate.Checked; } 
			set {	radSize.Checked = !(radRotate.Checked = value);	}
		} 		

		#endregion 

		#region Event handlers

		private void ElementCommonPropertiesDlg_Load(object sender, System.EventArgs e)
		{
			this.Icon = Win32Api.Shell.ShAppIcon;

      // The configuration comes from the database when one is set, otherwise from built-in
      // defaults.
      if(_database != null)
        new DBCommonConfig(_database.Handle).ReadConfig(_common_config_data = new CommonConfigData());
      else
        _common_config_data = CommonConfigData.GetDefCommonConfig();
      // Relative folders are made absolute against the application startup folder before being
      // copied into empty folder fields.
      _common_config_data.RelativeToAbsoluteFolders(CrossPlatform.OsUtils.ApplicationStartup); 
      if (EffectsFolder == String.Empty) EffectsFolder = _common_config_data.EffectFolder;
      if (FramesFolder == String.Empty) FramesFolder = _common_config_data.FrameFolder;
      if (MasksFolder == String.Empty) MasksFolder = _common_config_data.MaskFolder;


      // Size tab control

			if (EnableSize)
			{
				// Rows are added in m_sizes order, so a row index equals an m_sizes index.
				for(int i = 0; i < m_sizes.Count; i++)
				{
					PaperSize size = (PaperSize) m_sizes[i];
					double sizew = size.m_widthCm, sizeh =size.m_heightCm;
					if(m_unit == UnitTypes.Cm)
					{
						sizeListCtl.Items.Add(size.m_nameCm);
					}
					else
					{
						sizeListCtl.Items.Add(size.m_nameInch);
						// e.g. 10.16 cm / 2.54 gives 4.00 inches for both the display and the
						// comparison below.
						sizew = sizew/2.54;
						sizeh = sizeh/2.54;				
					}
					
					// Subitems follow the column order, height then width; the ".00" format shows
					// 0.5 as ".50".
					sizeListCtl.Items[i].SubItems.Add(sizeh.ToString(".00"));	// height							
					sizeListCtl.Items[i].SubItems.Add(sizew.ToString(".00"));		// width

					// This is an exact double comparison in either orientation, e.g. m_picW 15.24
					// and m_picH 10.16 selects the "10x15" row.
					if(m_picW==sizew && m_picH==sizeh|| m_picW == sizeh && m_picH == sizew)
						sizeListCtl.Items[i].Selected = true;
				}
				
				// With no match and no size given, the first row is selected, and its
				// SelectedIndexChanged handler fills the spinners.
				if(sizeListCtl.SelectedIndices.Count == 0 && m_picW == 0 && m_picH == 0)
				{
					if (sizeListCtl.Items.Count > 0)
						sizeListCtl.Items[0].Selected = true;
				}
				else
				{
					// Selecting a row has already written that row's own orientation into the
					// spinners, so the caller's values are reapplied here.
					numWidth.Value = (decimal)m_picW;
					numHeight.Value = (decimal)m_picH;
				}

        sizeListCtl.Visible = m_showSizesList;
        if (!m_showSizesList)
        {
          // When the list is hidden, the resize panel shrinks by the list's height, and the Rotate
          // radio and its panel move up directly below it.
          panelResizeCntl.Size = new Size(panelResizeCntl.Width, panelResizeCntl.Height - sizeListCtl.Height);
          radRotate.Location = new Point(radRotate.Left, panelResizeCntl.Bottom);
          panelRotateCntl.Location = new Point(panelRotateCntl.Left, radRotate.Bottom);
        }

				SetToggleButtonText();
			}
			else
			{
				tabCntlPicProp.TabPages.Remove(tabSize);
			}


			// Resize rotate

			numAngle.Value = (decimal)(m_rotate % 360);
			// The range is widened before Value is set, e.g. m_CX of -150 lowers Minimum from -100
			// to -150.
			numCX.Minimum = Math.Min((decimal)m_CX, numCX.Minimum);
			numCX.Maximum = Math.Max((decimal)m_CX, numCX.Maximum);
			numCX.Value = (decimal)m_CX;
			numCY.Minimum = Math.Min((decimal)m_CY, numCY.Minimum);
			numCY.Maximum = Math.Max((decimal)m_CY, numCY.Maximum);
			numCY.Value = (decimal)m_CY;

			if (NewElement)
			{
				// For a new element, rotation is hidden and resize mode is forced; the resize
				// panel moves to the radio's spot and stretches to the tab height minus twice its
				// top offset.
				radSize.Visible = radRotate.Visible = panelRotateCntl.Visible = false;
				AllowRotate = false;
				panelResizeCntl.Location = radSize.Location;
				panelResizeCntl.Size = new Size(panelResizeCntl.Width, tabSize.Height - 2 * panelResizeCntl.Top);
			}
			// The panels are enabled to match the radios after any NewElement override.
			panelRotateCntl.Enabled = radRotate.Checked;
			panelResizeCntl.Enabled = radSize.Checked;

      // Frame tab control

      if (EnableFrame)
      {
        // The frame and border property panels share one position, and only one of them is visible
        // at a time.
        pnlFrameProp.Location = pnlBorderProp.Location;
        // ShowFrame runs first because EnableFrameCntl decides visibility from
        // picFramePreview.Image. Checking the box fires its handler, but m_frame is then
        // non-empty, so no selection dialog opens.
        ShowFrame(m_frame, m_frameMethod, m_frameTrasparentColor, m_frameBorder, m_frameBorderAutoTrim, m_frameBorderColor);
        chkUseFrame.Checked = EnableFrameCntl(m_frame != string.Empty);
      }
      else
      {
        tabCntlPicProp.TabPages.Remove(tabFrame);
      }

			// Effect tab control

			if (EnableEffect)
			{
        bool enableeffect;
        // Checking the box fires chkUseEffect_CheckedChanged, which opens no dialog because
        // m_effect is non-empty. ShowEffect then sets the preview visibility from whether the file
        // exists.
        chkUseEffect.Checked = enableeffect = EnableEffectCntl(m_effect != string.Empty);
				if (enableeffect)
				{
					ShowEffect(m_effect);
					chkUseEffect.Checked = true;
				}
			}
			else
			{
				tabCntlPicProp.TabPages.Remove(tabEffect);
			}

      // Mask tab control

      if (EnableMask)
      {
        bool enablemask = false;
        // A mask counts only if it is named and the file exists, either rooted or under
        // MasksFolder; otherwise the box stays unchecked, so its handler never opens the dialog
        // here.
        if (enablemask = !string.IsNullOrEmpty(m_mask))
        {
          enablemask = File.Exists(Path.IsPathRooted(m_mask) ? m_mask : Path.Combine(MasksFolder, m_mask));
        }
        bool showmask;
        chkUseMask.Checked = showmask = EnableMaskCntl(enablemask);
        if (showmask)
        {
          ShowMask(m_mask);          
        }
      }
      else
      {
        tabCntlPicProp.TabPages.Remove(tabMask);
      }

      // New elements open on the size tab; existing ones open on the effect tab when it is
      // enabled.
      if (NewElement)
        tabCntlPicProp.SelectedTab = tabSize;
      else
        tabCntlPicProp.SelectedTab = EnableEffect ? tabEffect : tabSize;

    }
    private void okBtn_Click(object sender, System.EventArgs e)
		{
			OnOkBtnClick();
		}
		/// <summary>
		/// The spinner texts are parsed into Value so that typed but uncommitted input is used. A
		/// parse error or an out-of-range value shows a message and leaves the dialog open.
		/// </summary>
		private void OnOkBtnClick()
		{
			if (EnableSize)
			{
				try
				{
					numWidth.Value = decimal.Parse(numWidth.Text);
					numHeight.Value = decimal.Parse(numHeight.Text);
					numCX.Value = decimal.Parse(numCX.Text);
					numCY.Value = decimal.Parse(numCY.Text);
					// The angle spinner has no decimal places, so its text is parsed as an
					// integer.
					numAngle.Value = int.Parse(numAngle.Text);
				}
				catch
				{
					tabCntlPicProp.SelectedTab = tabSize;
          System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(8034), ApplicationTexts.Global.Text(2));
					tabSize.Focus();
					return;
				}
				// A zero width or height is rejected, and the size tab is brought forward.
				if(numWidth.Value == 0 || numHeight.Value == 0)
				{
					tabCntlPicProp.SelectedTab = tabSize;
					System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(8001), ApplicationTexts.Global.Text(2));
					tabSize.Focus();
					return;
				}
        // The fields are written only after validation passes, so a rejected OK leaves them
        // unchanged.
        m_picW = Convert.ToDouble(numWidth.Value);
        m_picH = Convert.ToDouble(numHeight.Value);
        m_rotate = Convert.ToInt32(numAngle.Value);
        m_CX = Convert.ToDouble(numCX.Value);
        m_CY = Convert.ToDouble(numCY.Value);
      }

      // An unchecked or disabled selection is cleared, so callers read an empty string as none.
      if (!chkUseMask.Checked || !EnableMask)
        m_mask = string.Empty;
      if (!chkUseEffect.Checked || !EnableEffect)
        m_effect = string.Empty;
      if (!chkUseFrame.Checked || !EnableFrame)
        m_frame = string.Empty;

      if (string.Compare(m_frame, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
      {
        // e.g. a 10 x 15 picture allows only a border under 5.0. When EnableSize is false, these
        // are the caller's original values.
        if (m_frameBorder >= Math.Min(m_picW, m_picH) / 2.0f)
        {
          tabCntlPicProp.SelectedTab = tabFrame;
          System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(8034), ApplicationTexts.Global.Text(2));
          tabFrame.Focus();
          return;
        }
      }

			// okBtn has no DialogResult of its own, so the early returns above keep the dialog
			// open; this assignment closes it.
			this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// MultiSelect is off, so there is at most one selection; -1 means none.
    /// </summary>
    protected int GetSelectedSize()
		{	
			if (sizeListCtl.SelectedIndices.Count == 0) return -1;
			return sizeListCtl.SelectedIndices[0];		
		}

		private void sizeListCtl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int ind = GetSelectedSize();
			if (ind == -1) return;

			// In inch mode the values are rounded to the spinner's 3 decimals, e.g. 3.81 / 2.54
			// gives 1.500. Each assignment fires ValueChanged, which refreshes the toggle text.
			PaperSize size = (PaperSize)m_sizes[ind];
			if(m_unit == UnitTypes.Cm)
			{
				numWidth.Value = (decimal)size.m_widthCm;
				numHeight.Value = (decimal)size.m_heightCm;
			}
			else
			{
				numWidth.Value = (decimal)Math.Round(size.m_widthCm / 2.54, numWidth.DecimalPlaces);
				numHeight.Value = (decimal)Math.Round(size.m_heightCm / 2.54, numHeight.DecimalPlaces);
			}
		}
		private void numHeight_Enter(object sender, System.EventArgs e)
		{
		}
		private void numWidth_Enter(object sender, System.EventArgs e)
		{
		}

		private void ClearSizeSelection()
		{
			// Each deselection fires SelectedIndexChanged, whose handler returns early once
			// nothing is selected.
			for (int i = 0; i < sizeListCtl.Items.Count; i++)
				sizeListCtl.Items[i].Selected = false;
		}

		private void panelButtons_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// A dark line and then a light line one border width below it draw an etched separator
			// along the top of the button panel.
			Color controlLight   = System.Windows.Forms.ControlPaint.Light( SystemColors.Control );
			Color controlDarkDark= System.Windows.Forms.ControlPaint.DarkDark( SystemColors.Control );
			int BorderWidth = System.Windows.Forms.SystemInformation.BorderSize.Width;

			// Hide top buttons pannel border
			using (Pen darkPen = new Pen(controlDarkDark, BorderWidth))
				e.Graphics.DrawLine( darkPen, 0,  BorderWidth, panelBottom.Width, BorderWidth);
			using (Pen lightPen = new Pen(controlLight, BorderWidth))
				e.Graphics.DrawLine( lightPen, 0,  2*BorderWidth, panelBottom.Width, 2*BorderWidth);
		}

		private void sizeListCtl_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			if (sizeListCtl.Columns.Count > 0)
			{
				// Integer division splits the width equally, e.g. 320 px across 3 columns gives
				// 106 px each.
				int columnWidth = sizeListCtl.DisplayRectangle.Width / sizeListCtl.Columns.Count;
				foreach( ColumnHeader column in sizeListCtl.Columns) 
					column.Width = columnWidth;
			}			
		}

		private void numHeight_ValueChanged(object sender, System.EventArgs e)
		{
			numHeight.ResetText();
			SetToggleButtonText();
		}

		private void numWidth_ValueChanged(object sender, System.EventArgs e)
		{
			numWidth.ResetText();
			SetToggleButtonText();
		}
		protected void SetToggleButtonText()
		{
			// Text 311 shows when height is less than width; text 312 shows otherwise, including
			// equal sides.
			btnToggle.Text =  numHeight.Value < numWidth.Value ? ApplicationTexts.Global.Text(311) : ApplicationTexts.Global.Text(312); 
		}

		private void btnToggle_Click(object sender, System.EventArgs e)
		{
			// The old height is held in a temporary variable because each assignment fires
			// ValueChanged.
			decimal height = numHeight.Value;
			numHeight.Value = numWidth.Value;
			numWidth.Value = height; 		
			SetToggleButtonText();
		}

		private void radRotate_CheckedChanged(object sender, System.EventArgs e)
		{
			panelRotateCntl.Enabled = radRotate.Checked;		
		}

		private void radSize_CheckedChanged(object sender, System.EventArgs e)
		{
			panelResizeCntl.Enabled = radSize.Checked;
		}
    /// <summary>
    /// Returns a copy of the image file that keeps its aspect ratio and fits width x height, or
    /// null on any failure. For example, 640x480 into 320x144 gives an aspect of 1.333 and a width
    /// of 192, which fits, so the result is 192x144. For 1000x200, a width of 720 exceeds 320, so
    /// the result is 320x64.
    /// </summary>
    private Image GetThumbnailImage(string sample, int width, int height)
    {
      Image img = null;
      try
      {
        //Load the original image.
        Bitmap origimg = (Bitmap)System.Drawing.Bitmap.FromFile(sample);

        //Calculate the thumbnail size trying to save aspect ratio.
        double aspectratio = (double)origimg.Width / (double)origimg.Height;
        int nwidth = 0;
        int nheight = height;
        int nawidth = (int)(nheight * aspectratio);
        nwidth = nawidth;
        if (nawidth > width)
        {
          nheight = (int)(width / aspectratio);
          nwidth = width;
        }

        //Get a thumbnail (need a stub delegate that always returns false).
        img = origimg.GetThumbnailImage(nwidth, nheight, new Image.GetThumbnailImageAbort(ThumbnailCallback), System.IntPtr.Zero);
        origimg.Dispose();
      }
      catch
      {
        img = null;
      }
      return img;
    }
    private void ShowEffect(string effect)
		{
      string strpath = Path.Combine(EffectsFolder, effect + ".jpg");
      // The chained assignment sets both visibilities to whether the file exists. The AutoSize
      // picture takes the thumbnail's size, and the centering uses that size.
      if (lblEffect.Visible = picEffectPreview.Visible = File.Exists(strpath))
      {
        picEffectPreview.Image = GetThumbnailImage(strpath, pnlEffectPreview.Width, pnlEffectPreview.Height);
        picEffectPreview.Location = new Point((pnlEffectPreview.Width - picEffectPreview.Width) / 2, (pnlEffectPreview.Height - picEffectPreview.Height) / 2);
        lblEffect.Text = effect;
      }
      else
      {
        picEffectPreview.Image = null;
        lblEffect.Text = string.Empty;
      }
		}

    /// <summary>
    /// After OK, the effect is stored and shown. After cancel, the box reflects whether an effect
    /// was already set, so checking the box and then cancelling unchecks it without reopening the
    /// dialog.
    /// </summary>
    private void SelectEffect()
    {
      SelectEffectDlg effdlg = new SelectEffectDlg();

      effdlg.Icon = this.Icon;
      effdlg.EffectsFolder = EffectsFolder;
      effdlg.Effect = m_effect;

      if (effdlg.ShowDialog() == DialogResult.OK)
      {
        ShowEffect(m_effect = effdlg.Effect);			
        chkUseEffect.Checked = true;			       
      }
			else
			{
				chkUseEffect.Checked = m_effect != String.Empty;
			}
		}
    private void SelectMask()
    {
      SelectMaskDlg maskdlg = new SelectMaskDlg();
      
      maskdlg.Icon = this.Icon;
      maskdlg.MasksFolder = MasksFolder;
      // Masks may be added only when a database is present.
      maskdlg.AllowMasksAddition = _database == null ? false : true;
      maskdlg.Mask = string.IsNullOrEmpty(m_mask) ? string.Empty : Path.Combine(MasksFolder, m_mask);
      if (maskdlg.ShowDialog() == DialogResult.OK)
      {
        // Only the file name is stored, so ShowMask and the existence checks later resolve it
        // under MasksFolder.
        ShowMask(m_mask = Path.GetFileName(maskdlg.Mask));
        chkUseMask.Checked = true;
      }
      else
      {
        // After cancel, the box stays checked only if the current mask still exists.
        chkUseMask.Checked = !string.IsNullOrEmpty(m_mask) && File.Exists(Path.IsPathRooted(m_mask) ? m_mask : Path.Combine(MasksFolder, m_mask));
      }
    }
    /// <summary>
    /// A relative name is resolved under MasksFolder. The preview shows only when the file exists,
    /// centered after AutoSize takes the thumbnail size.
    /// </summary>
    private void ShowMask(string mask)
		{
      if (!Path.IsPathRooted(mask))
        mask = Path.Combine(MasksFolder, mask);
      if (picMaskPreview.Visible = File.Exists(mask))
      {
        picMaskPreview.Image = GetThumbnailImage(mask, pnlMaskPreview.Width, pnlMaskPreview.Height);
        picMaskPreview.Location = new Point((pnlMaskPreview.Width - picMaskPreview.Width) / 2, (pnlMaskPreview.Height - picMaskPreview.Height) / 2);
      }
      else
      {
        picMaskPreview.Image = null;
      }
		}
		/// <summary>
		/// Returns its input so that callers can assign and test it in one expression. The preview
		/// shows only when enabled and an image is already loaded.
		/// </summary>
		private bool EnableEffectCntl(bool enable)
		{
      pnlEffectPreview.BackColor = enable ? System.Drawing.Color.WhiteSmoke : System.Drawing.SystemColors.Control;
      lblEffect.Visible = picEffectPreview.Visible = enable && picEffectPreview.Image != null;
			return enable;
		}
    private bool EnableMaskCntl(bool enable)
		{
			pnlMaskPreview.BackColor =  enable ? System.Drawing.Color.WhiteSmoke : System.Drawing.SystemColors.Control;
			picMaskPreview.Visible = enable && picMaskPreview.Image != null;
			return enable;
		}
    /// <summary>
    /// When a frame is shown, either the border panel or the frame property panel is visible,
    /// depending on whether m_frame is the border frame; otherwise both are hidden.
    /// </summary>
    private bool EnableFrameCntl(bool enable)
		{
			pnlFramePreview.BackColor = enable ? System.Drawing.Color.WhiteSmoke : System.Drawing.SystemColors.Control;
			bool showframe = enable && picFramePreview.Image != null;
			lblFrameName.Visible = picFramePreview.Visible = showframe;
      if (showframe)
      {
        bool isborder = string.Compare(m_frame, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
        pnlBorderProp.Visible = isborder;
        pnlFrameProp.Visible = !isborder;
      }
      else
      {
        pnlBorderProp.Visible = pnlFrameProp.Visible = false;
      }
			return enable;
		}

		private void btnSelectEffect_Click(object sender, System.EventArgs e)
		{
			SelectEffect();  		
		}

		/// <summary>
		/// Passed to GetThumbnailImage as the abort callback; returning false never aborts.
		/// </summary>
		public bool ThumbnailCallback() 
		{
			return false;
		}

    private void pnlEffectPreview_DoubleClick(object sender, System.EventArgs e)
		{
      SelectEffect();
    }

		private void picEffectPreview_DoubleClick(object sender, System.EventArgs e)
		{
      SelectEffect();
    }

    /// <summary>
    /// Checking the box with no effect set opens selection, and cancelling there unchecks it again.
    /// </summary>
    private void chkUseEffect_CheckedChanged(object sender, System.EventArgs e)
		{
			if (EnableEffectCntl(chkUseEffect.Checked))
			{		
				if (m_effect == String.Empty)
				{
          SelectEffect();
        }
			}
		}

    private void btnSelectMask_Click(object sender, System.EventArgs e)
    {
      SelectMask();
    }

    private void pnlMaskPreview_DoubleClick(object sender, System.EventArgs e)
    {
      SelectMask();
    }

    private void picMaskPreview_DoubleClick(object sender, System.EventArgs e)
    {
      SelectMask();
    }

    /// <summary>
    /// Unlike the effect handler, this one also reopens selection when the named mask file no
    /// longer exists.
    /// </summary>
    private void chkUseMask_CheckedChanged(object sender, System.EventArgs e)
    {
      if (EnableMaskCntl(chkUseMask.Checked))
      {
        bool enablemask = false;
        if (enablemask = !string.IsNullOrEmpty(m_mask))
        {
          enablemask = File.Exists(Path.IsPathRooted(m_mask) ? m_mask : Path.Combine(MasksFolder, m_mask));
        }
        if (!enablemask)
        {
          SelectMask();
        }
      }
    }
    /// <summary>
    /// Fills the frame tab for either the border frame or an image frame. A frame method maps to
    /// its display text, and any other value shows blank. Color.Empty means no transparent color.
    /// Both kinds load a preview from FramesFolder/&lt;name&gt;/SampleImage.jpg.
    /// </summary>
    private void ShowFrame(string name, FrameMethod frameMethod, System.Drawing.Color frameTrasparentColor, double borderWidht, AutoTrimTypes borderAutoTrim, System.Drawing.Color borderColor)
    {
      if (name != string.Empty)
      {
        bool isborder = string.Compare(name, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
        pnlBorderProp.Visible = isborder;
        pnlFrameProp.Visible = !isborder;
        if (!isborder)
        {
          lblFrameName.Text = name;
          if (frameMethod == FrameMethod.Default)
            lblFrameMethod.Text = ApplicationTexts.Global.Text(12);
          else if (frameMethod == FrameMethod.Fill)
            lblFrameMethod.Text = ApplicationTexts.Global.Text(483);
          else if (frameMethod == FrameMethod.FitInside)
            lblFrameMethod.Text = ApplicationTexts.Global.Text(480);
          else if (frameMethod == FrameMethod.FitOutside)
            lblFrameMethod.Text = ApplicationTexts.Global.Text(481);
          else if (frameMethod == FrameMethod.FitStretch)
            lblFrameMethod.Text = ApplicationTexts.Global.Text(482);
          else
            lblFrameMethod.Text = string.Empty;
          bool hastranscolor = frameTrasparentColor != System.Drawing.Color.Empty;
          lblTransColorTag.Enabled = lblTransparentColor.Visible = hastranscolor;
          if (hastranscolor)
            lblTransparentColor.BackColor = frameTrasparentColor;
        }
        else
        {
          lblFrameName.Text = FrameData.BORDER_FRAME_NAME;
          if (borderAutoTrim == AutoTrimTypes.Cut)
            lblBorderAutoTrim.Text = ApplicationTexts.Global.Text(141);
          else if (borderAutoTrim == AutoTrimTypes.Pad)
            lblBorderAutoTrim.Text = ApplicationTexts.Global.Text(140);
          else
            lblBorderAutoTrim.Text = string.Empty;
          // The width is shown with two decimals in the stored unit, e.g. 0.5 shows "0.50".
          lblBorderWidth.Text = borderWidht.ToString("0.00");
          lblBorderColor.BackColor = borderColor;
        }
        string filename = Path.Combine(Path.Combine(FramesFolder, name), "SampleImage.jpg");
        picFramePreview.Image = GetThumbnailImage(filename, pnlFramePreview.Width, pnlFramePreview.Height);
        picFramePreview.Location = new Point((pnlFramePreview.Width - picFramePreview.Width) / 2, (pnlFramePreview.Height - picFramePreview.Height) / 2);
      }
      else
      {
        picFramePreview.Image = null;
        lblFrameName.Text = string.Empty;
        pnlBorderProp.Visible = pnlFrameProp.Visible = false;
      }
      // The preview is hidden whenever no thumbnail could be made, including a border frame
      // without a sample image.
      picFramePreview.Visible = picFramePreview.Image != null;
    }
    private void SelectFrame()
    {
      // This uses _common_config_data, which is set in Load, and the frame list is rebuilt on each
      // call.
      SelectFrameDlg framedlg = new SelectFrameDlg(CreateFrameList(), FramesFolder, _common_config_data.ResourceFolder, _common_config_data.Unit == UnitTypes.Cm, true);
      framedlg.FrameName = m_frame;
      if (string.Compare(m_frame, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
      {
        framedlg.BorderAutoTrim = m_frameBorderAutoTrim;
        framedlg.BorderColor = m_frameBorderColor;
        // Outside cm mode the stored width is multiplied by 2.54 for the dialog and divided on
        // return, e.g. 0.5 becomes 1.27.
        framedlg.BorderWidth = m_unit == UnitTypes.Cm ? m_frameBorder : m_frameBorder * 2.54 ;
      }
      else
      {
        framedlg.FrameMethod = m_frameMethod;
        framedlg.TransparencyColor = m_frameTrasparentColor;
      }
      framedlg.Icon = this.Icon;

      if (framedlg.ShowDialog() == DialogResult.OK)
      {
        // An empty result keeps the previous frame settings but still clears the name.
        if ((this.m_frame = framedlg.FrameName) != String.Empty)
        {
          if (string.Compare(m_frame, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
          {
            m_frameBorderAutoTrim = framedlg.BorderAutoTrim;
            m_frameBorderColor = framedlg.BorderColor;
            m_frameBorder = m_unit == UnitTypes.Cm ? framedlg.BorderWidth : framedlg.BorderWidth / 2.54;
          }
          else
          {
            m_frameMethod = framedlg.FrameMethod;
            m_frameTrasparentColor = framedlg.TransparencyColor;
          }
        }
        ShowFrame(m_frame, m_frameMethod, m_frameTrasparentColor, m_frameBorder, m_frameBorderAutoTrim, m_frameBorderColor);
      }
      // The box follows whether a frame is set after either OK or cancel, so cancelling with no
      // frame unchecks it.
      chkUseFrame.Checked = m_frame != String.Empty;
    }

    private void btnSelectFrame_Click(object sender, System.EventArgs e)
    {
      SelectFrame();
    }

    private void chkUseFrame_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checking the box with no frame opens selection; cancelling there unchecks it through
            // SelectFrame.
            if (EnableFrameCntl(chkUseFrame.Checked))
            {
                if (m_frame == String.Empty)
                {
                    SelectFrame();
                }
            }
        }

    private void pnlFramePreview_DoubleClick(object sender, System.EventArgs e)
    {
        SelectFrame();
    }

    private void picFramePreview_DoubleClick(object sender, System.EventArgs e)
    {
        SelectFrame();
    }

    #endregion // Event handlers

    /// <summary>
    /// Compares items subitem by subitem, and the first differing column decides. An item whose
    /// differing text equals text 100 (ignoring case) sorts first via int.MinValue; if only the
    /// other item has it, that one sorts first.
    /// </summary>
    protected class ListViewItemSorter : IComparer
		{
			public int Compare(object x, object y)
			{
        ListViewItem ix = (ListViewItem)x;
				ListViewItem iy = (ListViewItem)y;

				int cmp = 0;
				string other = ApplicationTexts.Global.Text(100); // other
				for(int i=0, n=Math.Min(ix.SubItems.Count, iy.SubItems.Count); i<n; i++)
				{
					if ((cmp = ix.SubItems[i].Text.CompareTo(iy.SubItems[i].Text)) != 0) 
					{
						if(string.Compare(ix.SubItems[i].Text, other, true) == 0)
							cmp = int.MinValue;
						else if(string.Compare(iy.SubItems[i].Text, other, true) == 0)
							cmp = int.MaxValue;
						break;
					}
				}
				return cmp;
			}
		}

		/// <summary>
		/// The constructor takes height before width; both are in centimetres.
		/// </summary>
		protected class PaperSize
		{
			public PaperSize(string nameCm, string nameInch, double heightCm, double widthCm)
			{
				m_nameCm = nameCm;
				m_nameInch = nameInch;
				m_widthCm = widthCm;
				m_heightCm = heightCm;
			}
			public string m_nameCm;
			public string m_nameInch;
			public double m_widthCm;
			public double m_heightCm;
		}

    #region Private data members 

    public enum  LocTypes 
		{
			TopLeft = 0,
			TopRight,
			BottomLeft,
			BottomRight
		}
        
		//Size, rotate
		public TelbeLia.Objects.UnitTypes m_unit;
    /// <summary>
    /// Used only for non-border frames; it is passed to and read from the frame selection dialog.
    /// </summary>
    public TelbeLia.Objects.FrameMethod m_frameMethod;
        
		/// <summary>
		/// Filled by the parameterless constructor, in the same order as the list view rows.
		/// </summary>
		protected System.Collections.ArrayList m_sizes = new System.Collections.ArrayList();

    #endregion 

  }
}
