/*
 * A modal WinForms dialog where the user picks a framing choice: a template from a thumbnail list,
 * a plain border with width, colour and trim, or no frame, along with a framing method and an
 * optional transparency colour. Callers set the public properties before showing it. The Load
 * handler copies those values into the controls, and OK reads the controls back into the same
 * fields. Many control events call CheckFrameBorder, so the Frame or Border radio button follows
 * whatever the user last touched. Border width is stored in centimetres and is shown in inches,
 * divided by 2.54, when the cm flag is off.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class SelectFrameDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Template ID used to preselect a list item; GetSelectedFrame sets it to 0 for "No frame".
        /// </summary>
        protected long m_templateId;
        private System.Windows.Forms.ListView templatesCtl;
        private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.ImageList templatesImageList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBorderCtl;
		private System.Windows.Forms.GroupBox groupNonBorderCtl;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.IContainer components;
		private PictureBox borderColorCtl;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private ComboBox widthCtl;
		private ComboBox methodCtl;
		private Label unitStrCtl;
		private RadioButton frameTypeFrameCtl;
		private RadioButton frameTypeBorderCtl;
        private Button borderColorBtn;
		private Label label3;
		private ComboBox autoTrimCtl;
        private CheckBox useTransColorCtl;
        private PictureBox transColorCtl;
        private Button transColorBtn;
        private RadioButton frameTypeNoneCtl;
        private PictureBox frameMethodPreviewCtl;
        private ImageList imageList1;
        private Label label4;
        private Label label5;
        private Label label6;
        private PictureBox borderPreviewBCtl;
        private PictureBox borderPreviewFCtl;
        private GroupBox groupBox1;

        public TemplateData SelectedFrame{get{return m_template;}}
        /// <summary>
        /// The getter reads the selected template's name, but the setter writes m_frameName, which
        /// only ShowThumbs uses for preselection, so a set value is not read back.
        /// </summary>
        public string FrameName { get { return m_template.Name; } set { m_frameName = value; } }
        public long TemplateId { get { return m_templateId; } set { m_templateId = value; } }
        /// <summary>
        /// Always in centimetres, whatever unit the dialog displays.
        /// </summary>
        public double BorderWidth { get { return m_borderWidth; } set { m_borderWidth = value; } }
        public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }
        public AutoTrimTypes BorderAutoTrim { get { return m_borderAutoTrim; } set { m_borderAutoTrim = value; } }
        public FrameMethod FrameMethod { get { return m_method; } set { m_method = value; } }
        public bool UseTransparencyColor { get { return m_useTransparencyColor; } set { m_useTransparencyColor = value; } }
        public Color TransparencyColor { get { return m_transparencyColor; } set { m_transparencyColor = value; } }

        /// <summary>
        /// ShowThumbs and GetSelectedFrame iterate this list, so it must be non-null when the form
        /// loads and when OK is pressed; only the five-argument constructor assigns it.
        /// </summary>
        protected ArrayList m_templates = null;
        protected string m_baseFolder = "";
        protected string m_resFolder = "";
        public TemplateData m_template = new TemplateData();
        protected bool m_cmUnit = false;
        protected bool m_showTransColor = false;
        protected double m_borderWidth = 0;
        protected Color m_borderColor = Color.White;
        protected FrameMethod m_method = FrameMethod.Default;
        protected AutoTrimTypes m_borderAutoTrim = AutoTrimTypes.Cut;
        protected Color m_transparencyColor = Color.Empty;
        protected bool m_useTransparencyColor = false;
        protected string m_frameName = "";
		
		public SelectFrameDlg(bool forTexts)
		{
			InitializeComponent();
		}
        /// <summary>
        /// cmUnit selects centimetres or inches for the width box; showTransColor controls whether
        /// the transparency controls are visible.
        /// </summary>
        public SelectFrameDlg(ArrayList templates, string baseFolder, string resFolder, bool cmUnit, bool showTransColor)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_templates = templates;
			m_baseFolder = baseFolder;
			m_resFolder = resFolder;
			m_cmUnit = cmUnit;
            m_showTransColor = showTransColor;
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
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Thumbnail size used by the template list; set it before the form loads, because
        /// ShowThumbs fills the list during Load.
        /// </summary>
        public Size ImageSize
        {
            get { return templatesImageList.ImageSize; }
            set { templatesImageList.ImageSize = value; }
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectFrameDlg));
			this.templatesCtl = new System.Windows.Forms.ListView();
			this.templatesImageList = new System.Windows.Forms.ImageList(this.components);
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBorderCtl = new System.Windows.Forms.GroupBox();
			this.borderPreviewFCtl = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.autoTrimCtl = new System.Windows.Forms.ComboBox();
			this.unitStrCtl = new System.Windows.Forms.Label();
			this.borderColorCtl = new System.Windows.Forms.PictureBox();
			this.widthCtl = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.borderPreviewBCtl = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.borderColorBtn = new System.Windows.Forms.Button();
			this.groupNonBorderCtl = new System.Windows.Forms.GroupBox();
			this.frameMethodPreviewCtl = new System.Windows.Forms.PictureBox();
			this.transColorCtl = new System.Windows.Forms.PictureBox();
			this.transColorBtn = new System.Windows.Forms.Button();
			this.useTransColorCtl = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.methodCtl = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.frameTypeBorderCtl = new System.Windows.Forms.RadioButton();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.frameTypeFrameCtl = new System.Windows.Forms.RadioButton();
			this.frameTypeNoneCtl = new System.Windows.Forms.RadioButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBorderCtl.SuspendLayout();
			this.groupNonBorderCtl.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// templatesCtl
			// 
			this.templatesCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.templatesCtl.BackColor = System.Drawing.SystemColors.ControlLight;
			this.templatesCtl.HideSelection = false;
			this.templatesCtl.LargeImageList = this.templatesImageList;
			this.templatesCtl.Location = new System.Drawing.Point(8, 16);
			this.templatesCtl.MultiSelect = false;
			this.templatesCtl.Name = "templatesCtl";
			this.templatesCtl.Size = new System.Drawing.Size(504, 424);
			this.templatesCtl.SmallImageList = this.templatesImageList;
			this.templatesCtl.TabIndex = 0;
			this.templatesCtl.Click += new System.EventHandler(this.templatesCtl_Click);
			this.templatesCtl.DoubleClick += new System.EventHandler(this.templatesCtl_DoubleClick);
			this.templatesCtl.SelectedIndexChanged += new System.EventHandler(this.templatesCtl_SelectedIndexChanged);
			// 
			// templatesImageList
			// 
			this.templatesImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.templatesImageList.ImageSize = new System.Drawing.Size(120, 120);
			this.templatesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("templatesImageList.ImageStream")));
			this.templatesImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// OKBtn
			// 
			this.OKBtn.Location = new System.Drawing.Point(648, 496);
			this.OKBtn.Name = "OKBtn";			
			this.OKBtn.Size = new System.Drawing.Size(88, 24);
			this.OKBtn.TabIndex = 3;
			this.OKBtn.Text = "OK";
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(744, 496);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(88, 24);
			this.CancelBtn.TabIndex = 4;
			this.CancelBtn.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 6;
			this.label1.Text = "Border width:";
			// 
			// groupBorderCtl
			// 
			this.groupBorderCtl.Controls.Add(this.borderPreviewFCtl);
			this.groupBorderCtl.Controls.Add(this.label3);
			this.groupBorderCtl.Controls.Add(this.autoTrimCtl);
			this.groupBorderCtl.Controls.Add(this.unitStrCtl);
			this.groupBorderCtl.Controls.Add(this.borderColorCtl);
			this.groupBorderCtl.Controls.Add(this.widthCtl);
			this.groupBorderCtl.Controls.Add(this.label1);
			this.groupBorderCtl.Controls.Add(this.label5);
			this.groupBorderCtl.Controls.Add(this.borderPreviewBCtl);
			this.groupBorderCtl.Controls.Add(this.label6);
			this.groupBorderCtl.Location = new System.Drawing.Point(536, 32);
			this.groupBorderCtl.Name = "groupBorderCtl";
			this.groupBorderCtl.Size = new System.Drawing.Size(296, 176);
			this.groupBorderCtl.TabIndex = 7;
			this.groupBorderCtl.TabStop = false;
			// 
			// borderPreviewFCtl
			// 
			this.borderPreviewFCtl.BackColor = System.Drawing.Color.Gray;
			this.borderPreviewFCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.borderPreviewFCtl.Location = new System.Drawing.Point(176, 96);
			this.borderPreviewFCtl.Name = "borderPreviewFCtl";
			this.borderPreviewFCtl.Size = new System.Drawing.Size(104, 56);			
			this.borderPreviewFCtl.TabIndex = 12;
			this.borderPreviewFCtl.TabStop = false;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 11;
			this.label3.Text = "Auto trim:";
			// 
			// autoTrimCtl
			// 
			this.autoTrimCtl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.autoTrimCtl.Location = new System.Drawing.Point(8, 88);
			this.autoTrimCtl.Name = "autoTrimCtl";
			this.autoTrimCtl.Size = new System.Drawing.Size(136, 21);
			this.autoTrimCtl.TabIndex = 2;
			this.autoTrimCtl.SelectedIndexChanged += new System.EventHandler(this.autoTrimCtl_SelectedIndexChanged);
			// 
			// unitStrCtl
			// 
			this.unitStrCtl.Location = new System.Drawing.Point(112, 16);
			this.unitStrCtl.Name = "unitStrCtl";
			this.unitStrCtl.Size = new System.Drawing.Size(48, 16);
			this.unitStrCtl.TabIndex = 10;
			this.unitStrCtl.Text = "(Inch)";
			// 
			// borderColorCtl
			// 
			this.borderColorCtl.BackColor = System.Drawing.Color.White;
			this.borderColorCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.borderColorCtl.Cursor = System.Windows.Forms.Cursors.Hand;
			this.borderColorCtl.Location = new System.Drawing.Point(8, 136);
			this.borderColorCtl.Name = "borderColorCtl";
			this.borderColorCtl.Size = new System.Drawing.Size(136, 24);
			this.borderColorCtl.TabIndex = 8;
			this.borderColorCtl.TabStop = false;
			this.borderColorCtl.Click += new System.EventHandler(this.borderColorCtl_Click);
			// 
			// widthCtl
			// 
			this.widthCtl.Location = new System.Drawing.Point(8, 32);
			this.widthCtl.Name = "widthCtl";
			this.widthCtl.Size = new System.Drawing.Size(136, 21);
			this.widthCtl.TabIndex = 0;
			this.widthCtl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.widthCtl_KeyDown);
			this.widthCtl.SelectedIndexChanged += new System.EventHandler(this.widthCtl_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 120);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 16);
			this.label5.TabIndex = 11;
			this.label5.Text = "Color:";
			// 
			// borderPreviewBCtl
			// 
			this.borderPreviewBCtl.BackColor = System.Drawing.Color.White;
			this.borderPreviewBCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.borderPreviewBCtl.Location = new System.Drawing.Point(168, 88);
			this.borderPreviewBCtl.Name = "borderPreviewBCtl";
			this.borderPreviewBCtl.Size = new System.Drawing.Size(120, 72);
			this.borderPreviewBCtl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.borderPreviewBCtl.TabIndex = 11;
			this.borderPreviewBCtl.TabStop = false;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(168, 72);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 16);
			this.label6.TabIndex = 6;
			this.label6.Text = "Preview:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// borderColorBtn
			// 
			this.borderColorBtn.Location = new System.Drawing.Point(16, 536);
			this.borderColorBtn.Name = "borderColorBtn";
			this.borderColorBtn.Size = new System.Drawing.Size(136, 32);
			this.borderColorBtn.TabIndex = 1;
			this.borderColorBtn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.borderColorBtn.Visible = false;
			this.borderColorBtn.Click += new System.EventHandler(this.colorBtn_Click);
			// 
			// groupNonBorderCtl
			// 
			this.groupNonBorderCtl.Controls.Add(this.templatesCtl);
			this.groupNonBorderCtl.Location = new System.Drawing.Point(8, 32);
			this.groupNonBorderCtl.Name = "groupNonBorderCtl";
			this.groupNonBorderCtl.Size = new System.Drawing.Size(520, 448);
			this.groupNonBorderCtl.TabIndex = 8;
			this.groupNonBorderCtl.TabStop = false;
			// 
			// frameMethodPreviewCtl
			// 
			this.frameMethodPreviewCtl.BackColor = System.Drawing.Color.Gray;
			this.frameMethodPreviewCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.frameMethodPreviewCtl.Location = new System.Drawing.Point(160, 32);
			this.frameMethodPreviewCtl.Name = "frameMethodPreviewCtl";
			this.frameMethodPreviewCtl.Size = new System.Drawing.Size(128, 72);
			this.frameMethodPreviewCtl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.frameMethodPreviewCtl.TabIndex = 11;
			this.frameMethodPreviewCtl.TabStop = false;
			// 
			// transColorCtl
			// 
			this.transColorCtl.BackColor = System.Drawing.Color.White;
			this.transColorCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.transColorCtl.Location = new System.Drawing.Point(32, 112);
			this.transColorCtl.Name = "transColorCtl";
			this.transColorCtl.Size = new System.Drawing.Size(104, 16);
			this.transColorCtl.TabIndex = 10;
			this.transColorCtl.TabStop = false;
			this.transColorCtl.Click += new System.EventHandler(this.transColorCtl_Click);
			// 
			// transColorBtn
			// 
			this.transColorBtn.Location = new System.Drawing.Point(24, 104);
			this.transColorBtn.Name = "transColorBtn";
			this.transColorBtn.Size = new System.Drawing.Size(120, 32);
			this.transColorBtn.TabIndex = 3;
			this.transColorBtn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.transColorBtn.Click += new System.EventHandler(this.transColorBtn_Click);
			// 
			// useTransColorCtl
			// 
			this.useTransColorCtl.Location = new System.Drawing.Point(8, 80);
			this.useTransColorCtl.Name = "useTransColorCtl";
			this.useTransColorCtl.Size = new System.Drawing.Size(144, 16);
			this.useTransColorCtl.TabIndex = 2;
			this.useTransColorCtl.Text = "Transparency color";
			this.useTransColorCtl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Framing method:";
			// 
			// methodCtl
			// 
			this.methodCtl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.methodCtl.Location = new System.Drawing.Point(8, 32);
			this.methodCtl.Name = "methodCtl";
			this.methodCtl.Size = new System.Drawing.Size(136, 21);
			this.methodCtl.TabIndex = 1;
			this.methodCtl.Click += new System.EventHandler(this.methodCtl_Click);
			this.methodCtl.SelectedIndexChanged += new System.EventHandler(this.methodCtl_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(160, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Preview:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frameTypeBorderCtl
			// 
			this.frameTypeBorderCtl.Location = new System.Drawing.Point(536, 8);
			this.frameTypeBorderCtl.Name = "frameTypeBorderCtl";
			this.frameTypeBorderCtl.Size = new System.Drawing.Size(288, 24);
			this.frameTypeBorderCtl.TabIndex = 0;
			this.frameTypeBorderCtl.Text = "Border";
			// 
			// frameTypeFrameCtl
			// 
			this.frameTypeFrameCtl.Checked = true;
			this.frameTypeFrameCtl.Location = new System.Drawing.Point(8, 8);
			this.frameTypeFrameCtl.Name = "frameTypeFrameCtl";
			this.frameTypeFrameCtl.Size = new System.Drawing.Size(216, 24);
			this.frameTypeFrameCtl.TabIndex = 1;
			this.frameTypeFrameCtl.TabStop = true;
			this.frameTypeFrameCtl.Text = "Frame";
			// 
			// frameTypeNoneCtl
			// 
			this.frameTypeNoneCtl.Location = new System.Drawing.Point(248, 8);
			this.frameTypeNoneCtl.Name = "frameTypeNoneCtl";
			this.frameTypeNoneCtl.Size = new System.Drawing.Size(264, 24);
			this.frameTypeNoneCtl.TabIndex = 2;
			this.frameTypeNoneCtl.Text = "No frame";
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(73, 47);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.frameMethodPreviewCtl);
			this.groupBox1.Controls.Add(this.transColorCtl);
			this.groupBox1.Controls.Add(this.transColorBtn);
			this.groupBox1.Controls.Add(this.useTransColorCtl);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.methodCtl);
			this.groupBox1.Location = new System.Drawing.Point(536, 312);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 168);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			// 
			// SelectFrameDlg
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(842, 532);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.frameTypeFrameCtl);
			this.Controls.Add(this.groupNonBorderCtl);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.frameTypeNoneCtl);
			this.Controls.Add(this.groupBorderCtl);
			this.Controls.Add(this.frameTypeBorderCtl);
			this.Controls.Add(this.borderColorBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectFrameDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Frame Selection";
			this.Load += new System.EventHandler(this.SelectFrameDlg_Load);
			this.groupBorderCtl.ResumeLayout(false);
			this.groupNonBorderCtl.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        #region Form initialization
        /// <summary>
        /// ShowThumbs must run last: setting SelectedIndex in InitBorder and InitBorderAutoTrim
        /// fires handlers that check Border, and ShowThumbs makes the final Frame/Border decision.
        /// </summary>
        private void SelectFrameDlg_Load(object sender, System.EventArgs e)
        {
            InitTransControls();
            InitBorder();
            InitMethod();
            InitBorderAutoTrim();
            ShowThumbs(templatesCtl, templatesImageList);
        }
        
        /// <summary>
        /// Stored values are copied into the controls even when the controls are hidden, because
        /// GetSelectedFrame reads useTransColorCtl.Checked regardless of visibility.
        /// </summary>
        protected void InitTransControls()
        {
            useTransColorCtl.Visible = m_showTransColor;
            transColorBtn.Visible = m_showTransColor;
            transColorCtl.Visible = m_showTransColor;
            if (m_showTransColor || m_transparencyColor != Color.Empty)
            {
                useTransColorCtl.Checked = m_useTransparencyColor;
                transColorCtl.BackColor = m_transparencyColor;
            }
        }
        
        /// <summary>
        /// Two passes over the same list, both skipping the border template. The first builds names
        /// and paths (folder/name/SampleImage.jpg, where a non-empty template Folder replaces the
        /// base folder). The second counts itemIndex only over non-border entries, so for [A,
        /// Border, B] with B selected, itemIndex is 1. This matches list positions only if
        /// thumbnails are added one per name, in order.
        /// </summary>
        protected void ShowThumbs(ListView templatesCtl, ImageList templatesImageList)
        {
            templatesCtl.Items.Clear();
            ArrayList names = new ArrayList();
            ArrayList file_names = new ArrayList();
            for (int n = 0; n < m_templates.Count; n++)
            {
                TemplateData template = (TemplateData)m_templates[n];
                if (template.Name == FrameData.BORDER_FRAME_NAME)
                    continue;
                names.Add(template.Name);
                string fold = m_baseFolder;
                if (template.Folder != "")
                    fold = template.Folder;
                file_names.Add(fold + CrossPlatform.OsUtils.DirSepStr + template.Name +
                    CrossPlatform.OsUtils.DirSepStr + "SampleImage.jpg");
            }
            UIUtil.ShowThumnails(names, file_names, templatesCtl, templatesImageList, ApplicationTexts.Global.Text(5022));
            int itemIndex = 0;
            for (int n = 0; n < m_templates.Count; n++)
            {
                TemplateData template = (TemplateData)m_templates[n];
                if (template.Name == FrameData.BORDER_FRAME_NAME)
                    continue;
                // Matches by ID or by name; the first match selects Frame and ends the method.
                if (m_templateId == template.ID || m_frameName == template.Name)
                {
                    templatesCtl.Items[itemIndex].Selected = true;
                    templatesCtl.Items[itemIndex].Focused = true;
                    templatesCtl.Items[itemIndex].EnsureVisible();
                    CheckFrameBorder(false);
                    groupNonBorderCtl.Focus();
                    templatesCtl.Focus();
                    return;
                }
                ++itemIndex;
            }
            // With no match, Border is chosen only when the requested name is the border name;
            // otherwise Frame is checked with the first item selected.
            if (m_frameName == FrameData.BORDER_FRAME_NAME)
                CheckFrameBorder(true);
            else
                CheckFrameBorder(false);
            if (templatesCtl.Items.Count > 0)
                templatesCtl.Items[0].Selected = true;
            widthCtl.Focus();
        }

        /// <summary>
        /// The enum value is used directly as the item index, so only two positions are valid here,
        /// and Leave is replaced by Cut before indexing.
        /// </summary>
        protected void InitBorderAutoTrim()
        {
            autoTrimCtl.Items.Add(ApplicationTexts.Global.Text(140));
            autoTrimCtl.Items.Add(ApplicationTexts.Global.Text(141));
            if (m_borderAutoTrim == AutoTrimTypes.Leave)
                m_borderAutoTrim = AutoTrimTypes.Cut;
            autoTrimCtl.SelectedIndex = (int)m_borderAutoTrim;
        }

        /// <summary>
        /// The item order must match the FrameMethod values, because OKBtn_Click casts
        /// SelectedIndex straight back to the enum.
        /// </summary>
        protected void InitMethod()
        {
            methodCtl.Items.Add(ApplicationTexts.Global.Text(12));
            methodCtl.Items.Add(ApplicationTexts.Global.Text(480));
            methodCtl.Items.Add(ApplicationTexts.Global.Text(481));
            methodCtl.Items.Add(ApplicationTexts.Global.Text(482));
            methodCtl.Items.Add(ApplicationTexts.Global.Text(483));
            methodCtl.SelectedIndex = (int)m_method;
        }

        /// <summary>
        /// Example: a stored 1.27 cm in inch mode becomes 0.5, which matches the "0.5" item
        /// exactly. An unmatched non-zero value such as 0.3 is typed in as "0.30", and zero selects
        /// the first item.
        /// </summary>
        protected void InitBorder()
        {
            double w = m_borderWidth;
            if (!m_cmUnit)
                w /= 2.54;
            widthCtl.Items.Add(Convert.ToString(0.25));
            widthCtl.Items.Add(Convert.ToString(0.5));
            widthCtl.Items.Add(Convert.ToString(0.75));
            widthCtl.Items.Add(Convert.ToString(1.0));
            widthCtl.SelectedIndex = widthCtl.FindStringExact(w.ToString());
            if (widthCtl.SelectedIndex == -1)
            {
                if (w == 0)
                    widthCtl.SelectedIndex = 0;
                else
                    widthCtl.Text = w.ToString("0.00");
            }
            if (m_cmUnit)
                unitStrCtl.Text = String.Format("({0})", ApplicationTexts.Global.Text(80));
            else
                unitStrCtl.Text = String.Format("({0})", ApplicationTexts.Global.Text(81));
            borderColorCtl.BackColor = m_borderColor;
        }
        #endregion

        #region Button events
        /// <summary>
        /// Frame is validated before width, and either step can return without setting
        /// DialogResult, which keeps the dialog open. Method, colour and trim are copied for every
        /// frame type.
        /// </summary>
        private void OKBtn_Click(object sender, System.EventArgs e)
        {
			if (!GetSelectedFrame(templatesCtl))
				return;

			if (!GetSelectedWidth())
				return;

            m_method = (FrameMethod)methodCtl.SelectedIndex;
            m_borderColor = borderColorCtl.BackColor;
            m_borderAutoTrim = (AutoTrimTypes)autoTrimCtl.SelectedIndex;
            this.DialogResult = DialogResult.OK;
        }
		
		/// <summary>
		/// "No frame" returns early with an empty template and ID 0, leaving the transparency
		/// fields untouched. Border looks up the template named as the border; Frame uses the
		/// selected item's text, so the first template with that name wins. If nothing matches,
		/// m_template keeps its previous value.
		/// </summary>
		protected bool GetSelectedFrame(ListView templatesCtl)
        {
            if (frameTypeNoneCtl.Checked)
            {
                m_template = new TemplateData();
                m_templateId = 0;
                return true;
            }
            string name = "";
            if (frameTypeBorderCtl.Checked)
                name = FrameData.BORDER_FRAME_NAME;
            else
            {
                if (templatesCtl.SelectedIndices.Count == 0)
                {
                    MessageBox.Show(ApplicationTexts.Global.Text(5023), ApplicationTexts.Global.Text(2));
				    return false;
                }
                int n = templatesCtl.SelectedIndices[0];
                name = templatesCtl.Items[n].Text;
            }
            for (int k = 0; k < m_templates.Count; k++)
            {
                TemplateData template = (TemplateData)m_templates[k];
                if (template.Name == name)
                {
                    m_template = template;
                    break;
                }
            }
            if (m_template != null)
                m_templateId = m_template.ID;
            m_useTransparencyColor = useTransColorCtl.Checked;
            m_transparencyColor = m_useTransparencyColor ? transColorCtl.BackColor : Color.Empty;
            return true;
        }

		/// <summary>
		/// Validates only in Border mode. Unparsable or non-positive input shows a message. The
		/// value is converted to centimetres, and anything over 5 asks for confirmation: 2 inches
		/// becomes 5.08 cm and triggers the prompt. m_borderWidth is overwritten even when the
		/// method returns false.
		/// </summary>
		protected bool GetSelectedWidth()
        {
			if (!frameTypeBorderCtl.Checked)
                return true;
			bool ok = false;
			try
			{
				m_borderWidth = Convert.ToDouble(widthCtl.Text);
				ok = m_borderWidth > 0;
			}
			catch{}
			if (!ok)
			{
				MessageBox.Show(ApplicationTexts.Global.Text(1061), ApplicationTexts.Global.Text(2));
				return false;
			}
			if (!m_cmUnit)
				m_borderWidth *= 2.54;
			if (m_borderWidth > 5)
			{
				if (MessageBox.Show(ApplicationTexts.Global.Text(1062), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
					return false;
			}
            return true;
        }
        #endregion

		#region Controls events
		private void templatesCtl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
        }

        private void borderColorCtl_Click(object sender, EventArgs e)
        {
            colorBtn_Click(null, null);
        }

		/// <summary>
		/// The swatch click also routes here. Accepting a colour switches to Border and paints the
		/// preview background with it.
		/// </summary>
		private void colorBtn_Click(object sender, System.EventArgs e)
		{
            if (!ShowSelectColorDialog(borderColorCtl))
                return;
			CheckFrameBorder(true);
            borderPreviewBCtl.BackColor = borderColorCtl.BackColor;
        }

        /// <summary>
        /// Only Cancel rejects the choice; any other result applies the dialog's colour to the
        /// control.
        /// </summary>
        protected bool ShowSelectColorDialog(PictureBox control)
        {
            colorDialog1.Color = control.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.Cancel)
                return false;
            control.BackColor = colorDialog1.Color;
            return true;
       }

        /// <summary>
        /// Double-clicking a thumbnail acts like pressing OK.
        /// </summary>
        private void templatesCtl_DoubleClick(object sender, System.EventArgs e)
		{
			OKBtn_Click(null, null);
		}
		
        private void widthCtl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CheckFrameBorder(true);
        }

		private void widthCtl_KeyDown(object sender, KeyEventArgs e)
		{
			CheckFrameBorder(true);
		}		
		#endregion
		
		#region Auxiallary functions and events
		/// <summary>
		/// All three radio buttons sit directly on the form, so checking Frame or Border here also
		/// clears "No frame".
		/// </summary>
		private void CheckFrameBorder(bool check)
		{
			frameTypeBorderCtl.Checked = check;
			frameTypeFrameCtl.Checked = !check;
		}
		
		private void templatesCtl_Click(object sender, System.EventArgs e)
		{
			CheckFrameBorder(false);
		}

		private void methodCtl_Click(object sender, System.EventArgs e)
		{
			CheckFrameBorder(false);
		}
		#endregion

        /// <summary>
        /// Picking a transparency colour implies a template frame, so this switches to Frame and
        /// ticks the checkbox.
        /// </summary>
        private void transColorCtl_Click(object sender, EventArgs e)
        {
            if (!ShowSelectColorDialog(transColorCtl))
                return;
            CheckFrameBorder(false);
            useTransColorCtl.Checked = true;
        }

        private void transColorBtn_Click(object sender, EventArgs e)
        {
            transColorCtl_Click(null, null);
        }

        /// <summary>
        /// The first method has no preview image; the others map to imageList1 entries shifted by
        /// one, so the list needs at least four images.
        /// </summary>
        private void methodCtl_SelectedIndexChanged(object sender, EventArgs e)
        {
            int sel = methodCtl.SelectedIndex;
            if (sel > 0)
                frameMethodPreviewCtl.Image = imageList1.Images[sel-1];
            else
                frameMethodPreviewCtl.Image = null;
        }

        /// <summary>
        /// Both layouts keep the preview centred at x 228 (176 + 104/2 and 186 + 84/2); index 1
        /// shows the wider rectangle.
        /// </summary>
        private void autoTrimCtl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (autoTrimCtl.SelectedIndex == 1)
            {
                borderPreviewFCtl.Left = 176;
                borderPreviewFCtl.Width = 104;
            }
            else
            {
                borderPreviewFCtl.Left = 186;
                borderPreviewFCtl.Width = 84;
            }
            CheckFrameBorder(true);
        }

	}
}
