/*
 * Edits an album type's cut-mark settings: which corner crosses are shown, the size of each cross
 * arm, and either four per-side positions or, with full bleed, one bleed size. Stored values are
 * in centimetres; when the configured unit is not Cm, the boxes show them divided by 2.54 and
 * input is multiplied back. The constructor seeds working fields from the album data, and Load
 * fills the boxes. Preview, OK, full-bleed toggles and corner changes all run CheckCutMarks first,
 * then pass values to the owner's UpdateCutMarks. Only OK writes the album data; Cancel reloads it
 * and pushes the stored values back to the owner.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlbumMaker.Controls;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker.Config
{
    /// <summary>
    /// Modal form. The album data is changed only by the OK handler, while the owning dialog is
    /// updated on every preview.
    /// </summary>
    public class CrossPositionDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Win32 extended window styles that CreateParams ORs in: the first mirrors the window
        /// layout right-to-left, the second stops child windows from inheriting that mirroring.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x00400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnPreview;
        private AlbumMaker.Controls.MirroredGroupBox crossPositionGroup;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private AlbumMaker.Controls.MirroredGroupBox crossShapeGroup;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private AlbumMaker.Controls.MirroredGroupBox showCutMarksGroup;
        private System.Windows.Forms.TextBox leftPosCtl;
        private System.Windows.Forms.CheckBox showTopRightCtl;
        private System.Windows.Forms.CheckBox showTopLeftCtl;
        private System.Windows.Forms.CheckBox showBottomRightCtl;
        private System.Windows.Forms.CheckBox showBottomLeftCtl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox resizeByCtl;
        private System.Windows.Forms.CheckBox fullBleedCtl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private AlbumMaker.Controls.MirroredGroupBox groupBox2;
        private System.Windows.Forms.Label leftLabelCtl;
        private System.Windows.Forms.Label rightLabelCtl;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        /// <summary>
        /// Hidden by the designer; when shown, its Click handler widens or narrows the form.
        /// </summary>
        private System.Windows.Forms.CheckBox showMoreOptionsCtl;
        /// <summary>
        /// The nine panels size1Group to size9Group each hold one text box and one unit label; the
        /// constructor finds them by these exact names.
        /// </summary>
        private AlbumMaker.Controls.MirroredPanel size1Group;
        private AlbumMaker.Controls.MirroredPanel size9Group;
        private System.Windows.Forms.TextBox bottomMarkDimCtl;
        private System.Windows.Forms.Label label17;
        private AlbumMaker.Controls.MirroredPanel size8Group;
        private System.Windows.Forms.TextBox topMarkDimCtl;
        private System.Windows.Forms.Label label16;
        private AlbumMaker.Controls.MirroredPanel size7Group;
        private System.Windows.Forms.TextBox rightMarkDimCtl;
        private System.Windows.Forms.Label label15;
        private AlbumMaker.Controls.MirroredPanel size6Group;
        private System.Windows.Forms.TextBox leftMarkDimCtl;
        private System.Windows.Forms.Label label14;
        private AlbumMaker.Controls.MirroredPanel size5Group;
        private System.Windows.Forms.TextBox bottomPosCtl;
        private System.Windows.Forms.Label label11;
        private AlbumMaker.Controls.MirroredPanel size4Group;
        private System.Windows.Forms.TextBox topPosCtl;
        private System.Windows.Forms.Label label10;
        private AlbumMaker.Controls.MirroredPanel size3Group;
        private System.Windows.Forms.TextBox rightPosCtl;
        private System.Windows.Forms.Label label9;
        private AlbumMaker.Controls.MirroredPanel size2Group;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Working values in centimetres, refreshed by CheckCutMarks and read by Preview and the
        /// full-bleed toggle. CheckCutMarks refreshes only the positions or only the bleed size, so
        /// the other set keeps its earlier value, which is why the constructor seeds all of them.
        /// </summary>
        private double m_leftDim = 0;
        private double m_rightDim = 0;
        private double m_topDim = 0;
        private double m_bottomDim = 0;
        private double m_leftPos = 0;
        private double m_rightPos = 0;
        private double m_topPos = 0;
        private double m_bottomPos = 0;
        private double m_resizeBy = 0;
        /// <summary>
        /// Set while the full-bleed handler flips the check box back, so the CheckedChanged event
        /// raised by that flip is ignored.
        /// </summary>
        private bool m_revertingFullBleed = false;

        /// <summary>
        /// Owner whose UpdateCutMarks shows the settings, plus the unit setting and the album data
        /// whose CutMarks are read and, on OK, written.
        /// </summary>
        DefineAlbumTypeDLG m_albumtype = null;
        AlbumMaker.Utils.CommonData m_commonData = null;
        AlbumTypeData m_albumData = null;
        /// <summary>
        /// Controls must exist before SetDialogTexts and the loops below can touch them, so
        /// InitializeComponent runs first.
        /// </summary>
        public CrossPositionDlg(DefineAlbumTypeDLG dlg, AlbumMaker.Utils.CommonData commonData, AlbumTypeData albumData)
        {
            m_albumtype = dlg;
            m_commonData = commonData;
            m_albumData = albumData;
            InitializeComponent();
            ApplicationTexts.Global.SetDialogTexts(this);

            // Only the form's direct children get RightToLeft here; the four group boxes then get
            // InheritAll.
            for (int i = 0; i < Controls.Count; i++)
            {
                Control control = Controls[i];
                if (ApplicationTexts.Global.RightToLeft) control.RightToLeft = RightToLeft.Yes;
            }
            crossShapeGroup.InheritAll();
            groupBox2.InheritAll();
            crossPositionGroup.InheritAll();
            showCutMarksGroup.InheritAll();

            // For each of the nine panels, searched recursively by name. A panel is skipped unless
            // exactly one match is found.
            for (int i = 0; i < 9; i++)
            {
                string sizeGroupName = string.Format("size{0}Group", i + 1);
                Control[] controls = Controls.Find(sizeGroupName, true);
                if (controls == null || controls.Length != 1) continue;
                Control control = controls[0];
                (control.Controls[0] is TextBox ? control.Controls[0] : control.Controls[1]).Text = 0.ToString("F2");
                Control label = control.Controls[0] is Label ? control.Controls[0] : control.Controls[1];
                // Unit label text is text 80 for Cm and text 81 for any other unit.
                if ((m_commonData.ConfigData.Unit == UnitTypes.Cm))
                    label.Text = ApplicationTexts.Global.Text(80);
                else
                    label.Text = ApplicationTexts.Global.Text(81);
            }
            // Number boxes stay left-to-right even under right-to-left layout.
            resizeByCtl.RightToLeft = RightToLeft.No;
            leftPosCtl.RightToLeft = RightToLeft.No;
            rightPosCtl.RightToLeft = RightToLeft.No;
            topPosCtl.RightToLeft = RightToLeft.No;
            bottomPosCtl.RightToLeft = RightToLeft.No;
            leftMarkDimCtl.RightToLeft = RightToLeft.No;
            rightMarkDimCtl.RightToLeft = RightToLeft.No;
            topMarkDimCtl.RightToLeft = RightToLeft.No;
            bottomMarkDimCtl.RightToLeft = RightToLeft.No;

            // Copies of the stored centimetre values, so Preview has a full set even for the
            // branch CheckCutMarks does not refresh.
            m_leftDim = m_albumData.CutMarks.SizeLeft;
            m_rightDim = m_albumData.CutMarks.SizeRight;
            m_topDim = m_albumData.CutMarks.SizeTop;
            m_bottomDim = m_albumData.CutMarks.SizeBottom;

            m_leftPos = m_albumData.CutMarks.LocLeft;
            m_rightPos = m_albumData.CutMarks.LocRight;
            m_topPos = m_albumData.CutMarks.LocTop;
            m_bottomPos = m_albumData.CutMarks.LocBottom;

            m_resizeBy = m_albumData.CutMarks.FullBleedSize;

        }

        /// <summary>
        /// Builds the controls only. The owner, common data and album data stay null, and no texts
        /// or right-to-left settings are applied.
        /// </summary>
        public CrossPositionDlg(bool forTexts)
        {
            InitializeComponent();
        }

        /// <summary>
        /// When global texts exist, are right-to-left and the form is not in the designer, the
        /// mirroring styles are added before the window handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!DesignMode && ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft)
                        cp.ExStyle = cp.ExStyle | WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return cp;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on explicit disposal; base then releases
            // the form itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
            this.groupBox2 = new AlbumMaker.Controls.MirroredGroupBox();
            this.size1Group = new AlbumMaker.Controls.MirroredPanel();
            this.resizeByCtl = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.fullBleedCtl = new System.Windows.Forms.CheckBox();
            this.showMoreOptionsCtl = new System.Windows.Forms.CheckBox();
            this.showCutMarksGroup = new AlbumMaker.Controls.MirroredGroupBox();
            this.showTopRightCtl = new System.Windows.Forms.CheckBox();
            this.showTopLeftCtl = new System.Windows.Forms.CheckBox();
            this.showBottomRightCtl = new System.Windows.Forms.CheckBox();
            this.showBottomLeftCtl = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.crossShapeGroup = new AlbumMaker.Controls.MirroredGroupBox();
            this.size9Group = new AlbumMaker.Controls.MirroredPanel();
            this.bottomMarkDimCtl = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.size8Group = new AlbumMaker.Controls.MirroredPanel();
            this.topMarkDimCtl = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.size7Group = new AlbumMaker.Controls.MirroredPanel();
            this.rightMarkDimCtl = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.size6Group = new AlbumMaker.Controls.MirroredPanel();
            this.leftMarkDimCtl = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.crossPositionGroup = new AlbumMaker.Controls.MirroredGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.size5Group = new AlbumMaker.Controls.MirroredPanel();
            this.bottomPosCtl = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.size4Group = new AlbumMaker.Controls.MirroredPanel();
            this.topPosCtl = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.size3Group = new AlbumMaker.Controls.MirroredPanel();
            this.rightPosCtl = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.size2Group = new AlbumMaker.Controls.MirroredPanel();
            this.leftPosCtl = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.leftLabelCtl = new System.Windows.Forms.Label();
            this.rightLabelCtl = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.size1Group.SuspendLayout();
            this.showCutMarksGroup.SuspendLayout();
            this.crossShapeGroup.SuspendLayout();
            this.size9Group.SuspendLayout();
            this.size8Group.SuspendLayout();
            this.size7Group.SuspendLayout();
            this.size6Group.SuspendLayout();
            this.crossPositionGroup.SuspendLayout();
            this.size5Group.SuspendLayout();
            this.size4Group.SuspendLayout();
            this.size3Group.SuspendLayout();
            this.size2Group.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(466, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(546, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreview.Location = new System.Drawing.Point(386, 168);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 23);
            this.btnPreview.TabIndex = 4;
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.size1Group);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.fullBleedCtl);
            this.groupBox2.Controls.Add(this.showMoreOptionsCtl);
            this.groupBox2.Location = new System.Drawing.Point(136, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(152, 156);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            // 
            // size1Group
            // 
            this.size1Group.Controls.Add(this.resizeByCtl);
            this.size1Group.Controls.Add(this.label12);
            this.size1Group.Location = new System.Drawing.Point(68, 50);
            this.size1Group.Name = "size1Group";
            this.size1Group.Size = new System.Drawing.Size(81, 21);
            this.size1Group.TabIndex = 43;
            // 
            // resizeByCtl
            // 
            this.resizeByCtl.Location = new System.Drawing.Point(0, 0);
            this.resizeByCtl.Name = "resizeByCtl";
            this.resizeByCtl.Size = new System.Drawing.Size(44, 20);
            this.resizeByCtl.TabIndex = 1;
            this.resizeByCtl.Text = "0.000";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(46, 3);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(27, 16);
            this.label12.TabIndex = 42;
            this.label12.Text = "cm";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 46);
            this.label1.TabIndex = 42;
            this.label1.Text = "Bleed size:";
            // 
            // fullBleedCtl
            // 
            this.fullBleedCtl.Location = new System.Drawing.Point(8, 16);
            this.fullBleedCtl.Name = "fullBleedCtl";
            this.fullBleedCtl.Size = new System.Drawing.Size(136, 24);
            this.fullBleedCtl.TabIndex = 0;
            this.fullBleedCtl.Text = "Full bleed";
            this.fullBleedCtl.Click += new System.EventHandler(this.fullBleedCtl_Click);
            this.fullBleedCtl.CheckedChanged += new System.EventHandler(this.fullBleedCtl_CheckedChanged);
            // 
            // showMoreOptionsCtl
            // 
            this.showMoreOptionsCtl.Location = new System.Drawing.Point(8, 128);
            this.showMoreOptionsCtl.Name = "showMoreOptionsCtl";
            this.showMoreOptionsCtl.Size = new System.Drawing.Size(139, 19);
            this.showMoreOptionsCtl.TabIndex = 3;
            this.showMoreOptionsCtl.Text = "More options";
            this.showMoreOptionsCtl.Visible = false;
            this.showMoreOptionsCtl.Click += new System.EventHandler(this.showMoreOptionsCtl_Click);
            // 
            // showCutMarksGroup
            // 
            this.showCutMarksGroup.Controls.Add(this.showTopRightCtl);
            this.showCutMarksGroup.Controls.Add(this.showTopLeftCtl);
            this.showCutMarksGroup.Controls.Add(this.showBottomRightCtl);
            this.showCutMarksGroup.Controls.Add(this.showBottomLeftCtl);
            this.showCutMarksGroup.Controls.Add(this.label7);
            this.showCutMarksGroup.Location = new System.Drawing.Point(6, 3);
            this.showCutMarksGroup.Name = "showCutMarksGroup";
            this.showCutMarksGroup.Size = new System.Drawing.Size(124, 156);
            this.showCutMarksGroup.TabIndex = 0;
            this.showCutMarksGroup.TabStop = false;
            // 
            // showTopRightCtl
            // 
            this.showTopRightCtl.Location = new System.Drawing.Point(8, 74);
            this.showTopRightCtl.Name = "showTopRightCtl";
            this.showTopRightCtl.Size = new System.Drawing.Size(104, 20);
            this.showTopRightCtl.TabIndex = 1;
            this.showTopRightCtl.Text = "Top right";
            this.showTopRightCtl.CheckedChanged += new System.EventHandler(this.showTopLeftCtl_CheckedChanged);
            // 
            // showTopLeftCtl
            // 
            this.showTopLeftCtl.Location = new System.Drawing.Point(8, 50);
            this.showTopLeftCtl.Name = "showTopLeftCtl";
            this.showTopLeftCtl.Size = new System.Drawing.Size(104, 16);
            this.showTopLeftCtl.TabIndex = 0;
            this.showTopLeftCtl.Text = "Top left";
            this.showTopLeftCtl.CheckedChanged += new System.EventHandler(this.showTopLeftCtl_CheckedChanged);
            // 
            // showBottomRightCtl
            // 
            this.showBottomRightCtl.Location = new System.Drawing.Point(8, 126);
            this.showBottomRightCtl.Name = "showBottomRightCtl";
            this.showBottomRightCtl.Size = new System.Drawing.Size(104, 22);
            this.showBottomRightCtl.TabIndex = 3;
            this.showBottomRightCtl.Text = "Bottom right";
            this.showBottomRightCtl.CheckedChanged += new System.EventHandler(this.showTopLeftCtl_CheckedChanged);
            // 
            // showBottomLeftCtl
            // 
            this.showBottomLeftCtl.Location = new System.Drawing.Point(8, 102);
            this.showBottomLeftCtl.Name = "showBottomLeftCtl";
            this.showBottomLeftCtl.Size = new System.Drawing.Size(104, 16);
            this.showBottomLeftCtl.TabIndex = 2;
            this.showBottomLeftCtl.Text = "Bottom left";
            this.showBottomLeftCtl.CheckedChanged += new System.EventHandler(this.showTopLeftCtl_CheckedChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(112, 16);
            this.label7.TabIndex = 44;
            this.label7.Text = "Show crosses:";
            // 
            // crossShapeGroup
            // 
            this.crossShapeGroup.Controls.Add(this.size9Group);
            this.crossShapeGroup.Controls.Add(this.size8Group);
            this.crossShapeGroup.Controls.Add(this.size7Group);
            this.crossShapeGroup.Controls.Add(this.size6Group);
            this.crossShapeGroup.Controls.Add(this.label3);
            this.crossShapeGroup.Controls.Add(this.label4);
            this.crossShapeGroup.Controls.Add(this.label5);
            this.crossShapeGroup.Controls.Add(this.label6);
            this.crossShapeGroup.Controls.Add(this.label8);
            this.crossShapeGroup.Location = new System.Drawing.Point(465, 3);
            this.crossShapeGroup.Name = "crossShapeGroup";
            this.crossShapeGroup.Size = new System.Drawing.Size(155, 156);
            this.crossShapeGroup.TabIndex = 3;
            this.crossShapeGroup.TabStop = false;
            // 
            // size9Group
            // 
            this.size9Group.Controls.Add(this.bottomMarkDimCtl);
            this.size9Group.Controls.Add(this.label17);
            this.size9Group.Location = new System.Drawing.Point(76, 123);
            this.size9Group.Name = "size9Group";
            this.size9Group.Size = new System.Drawing.Size(76, 22);
            this.size9Group.TabIndex = 48;
            // 
            // bottomMarkDimCtl
            // 
            this.bottomMarkDimCtl.Location = new System.Drawing.Point(0, 0);
            this.bottomMarkDimCtl.Name = "bottomMarkDimCtl";
            this.bottomMarkDimCtl.Size = new System.Drawing.Size(40, 20);
            this.bottomMarkDimCtl.TabIndex = 0;
            this.bottomMarkDimCtl.Text = "0.000";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(42, 3);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(27, 16);
            this.label17.TabIndex = 42;
            this.label17.Text = "cm";
            // 
            // size8Group
            // 
            this.size8Group.Controls.Add(this.topMarkDimCtl);
            this.size8Group.Controls.Add(this.label16);
            this.size8Group.Location = new System.Drawing.Point(76, 99);
            this.size8Group.Name = "size8Group";
            this.size8Group.Size = new System.Drawing.Size(76, 22);
            this.size8Group.TabIndex = 48;
            // 
            // topMarkDimCtl
            // 
            this.topMarkDimCtl.Location = new System.Drawing.Point(0, 0);
            this.topMarkDimCtl.Name = "topMarkDimCtl";
            this.topMarkDimCtl.Size = new System.Drawing.Size(40, 20);
            this.topMarkDimCtl.TabIndex = 0;
            this.topMarkDimCtl.Text = "0.000";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(42, 3);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(27, 16);
            this.label16.TabIndex = 42;
            this.label16.Text = "cm";
            // 
            // size7Group
            // 
            this.size7Group.Controls.Add(this.rightMarkDimCtl);
            this.size7Group.Controls.Add(this.label15);
            this.size7Group.Location = new System.Drawing.Point(76, 78);
            this.size7Group.Name = "size7Group";
            this.size7Group.Size = new System.Drawing.Size(76, 22);
            this.size7Group.TabIndex = 48;
            // 
            // rightMarkDimCtl
            // 
            this.rightMarkDimCtl.Location = new System.Drawing.Point(0, 0);
            this.rightMarkDimCtl.Name = "rightMarkDimCtl";
            this.rightMarkDimCtl.Size = new System.Drawing.Size(40, 20);
            this.rightMarkDimCtl.TabIndex = 0;
            this.rightMarkDimCtl.Text = "0.000";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(42, 3);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(27, 16);
            this.label15.TabIndex = 42;
            this.label15.Text = "cm";
            // 
            // size6Group
            // 
            this.size6Group.Controls.Add(this.leftMarkDimCtl);
            this.size6Group.Controls.Add(this.label14);
            this.size6Group.Location = new System.Drawing.Point(76, 55);
            this.size6Group.Name = "size6Group";
            this.size6Group.Size = new System.Drawing.Size(76, 22);
            this.size6Group.TabIndex = 48;
            // 
            // leftMarkDimCtl
            // 
            this.leftMarkDimCtl.Location = new System.Drawing.Point(0, 0);
            this.leftMarkDimCtl.Name = "leftMarkDimCtl";
            this.leftMarkDimCtl.Size = new System.Drawing.Size(40, 20);
            this.leftMarkDimCtl.TabIndex = 0;
            this.leftMarkDimCtl.Text = "0.000";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(42, 3);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(27, 16);
            this.label14.TabIndex = 42;
            this.label14.Text = "cm";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 16);
            this.label3.TabIndex = 46;
            this.label3.Text = "Left";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 16);
            this.label4.TabIndex = 47;
            this.label4.Text = "Right";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 104);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 16);
            this.label5.TabIndex = 44;
            this.label5.Text = "Top";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 128);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 16);
            this.label6.TabIndex = 45;
            this.label6.Text = "Bottom";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(141, 32);
            this.label8.TabIndex = 44;
            this.label8.Text = "Cross shape (top-left):";
            // 
            // crossPositionGroup
            // 
            this.crossPositionGroup.Controls.Add(this.label2);
            this.crossPositionGroup.Controls.Add(this.size5Group);
            this.crossPositionGroup.Controls.Add(this.size4Group);
            this.crossPositionGroup.Controls.Add(this.size3Group);
            this.crossPositionGroup.Controls.Add(this.size2Group);
            this.crossPositionGroup.Controls.Add(this.leftLabelCtl);
            this.crossPositionGroup.Controls.Add(this.rightLabelCtl);
            this.crossPositionGroup.Controls.Add(this.label20);
            this.crossPositionGroup.Controls.Add(this.label21);
            this.crossPositionGroup.Location = new System.Drawing.Point(294, 3);
            this.crossPositionGroup.Name = "crossPositionGroup";
            this.crossPositionGroup.Size = new System.Drawing.Size(167, 156);
            this.crossPositionGroup.TabIndex = 2;
            this.crossPositionGroup.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(153, 32);
            this.label2.TabIndex = 44;
            this.label2.Text = "Cut-marks without full bleed";
            // 
            // size5Group
            // 
            this.size5Group.Controls.Add(this.bottomPosCtl);
            this.size5Group.Controls.Add(this.label11);
            this.size5Group.Location = new System.Drawing.Point(88, 122);
            this.size5Group.Name = "size5Group";
            this.size5Group.Size = new System.Drawing.Size(76, 22);
            this.size5Group.TabIndex = 44;
            // 
            // bottomPosCtl
            // 
            this.bottomPosCtl.Location = new System.Drawing.Point(0, 0);
            this.bottomPosCtl.Name = "bottomPosCtl";
            this.bottomPosCtl.Size = new System.Drawing.Size(40, 20);
            this.bottomPosCtl.TabIndex = 0;
            this.bottomPosCtl.Text = "0.000";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(42, 3);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(27, 16);
            this.label11.TabIndex = 42;
            this.label11.Text = "cm";
            // 
            // size4Group
            // 
            this.size4Group.Controls.Add(this.topPosCtl);
            this.size4Group.Controls.Add(this.label10);
            this.size4Group.Location = new System.Drawing.Point(88, 101);
            this.size4Group.Name = "size4Group";
            this.size4Group.Size = new System.Drawing.Size(76, 22);
            this.size4Group.TabIndex = 44;
            // 
            // topPosCtl
            // 
            this.topPosCtl.Location = new System.Drawing.Point(0, 0);
            this.topPosCtl.Name = "topPosCtl";
            this.topPosCtl.Size = new System.Drawing.Size(40, 20);
            this.topPosCtl.TabIndex = 0;
            this.topPosCtl.Text = "0.000";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(42, 3);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(27, 16);
            this.label10.TabIndex = 42;
            this.label10.Text = "cm";
            // 
            // size3Group
            // 
            this.size3Group.Controls.Add(this.rightPosCtl);
            this.size3Group.Controls.Add(this.label9);
            this.size3Group.Location = new System.Drawing.Point(88, 78);
            this.size3Group.Name = "size3Group";
            this.size3Group.Size = new System.Drawing.Size(76, 22);
            this.size3Group.TabIndex = 44;
            // 
            // rightPosCtl
            // 
            this.rightPosCtl.Location = new System.Drawing.Point(0, 0);
            this.rightPosCtl.Name = "rightPosCtl";
            this.rightPosCtl.Size = new System.Drawing.Size(40, 20);
            this.rightPosCtl.TabIndex = 0;
            this.rightPosCtl.Text = "0.000";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(42, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(27, 16);
            this.label9.TabIndex = 42;
            this.label9.Text = "cm";
            // 
            // size2Group
            // 
            this.size2Group.Controls.Add(this.leftPosCtl);
            this.size2Group.Controls.Add(this.label13);
            this.size2Group.Location = new System.Drawing.Point(88, 56);
            this.size2Group.Name = "size2Group";
            this.size2Group.Size = new System.Drawing.Size(76, 22);
            this.size2Group.TabIndex = 44;
            // 
            // leftPosCtl
            // 
            this.leftPosCtl.Location = new System.Drawing.Point(0, 0);
            this.leftPosCtl.Name = "leftPosCtl";
            this.leftPosCtl.Size = new System.Drawing.Size(40, 20);
            this.leftPosCtl.TabIndex = 0;
            this.leftPosCtl.Text = "0.000";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(42, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(27, 16);
            this.label13.TabIndex = 42;
            this.label13.Text = "cm";
            // 
            // leftLabelCtl
            // 
            this.leftLabelCtl.Location = new System.Drawing.Point(8, 56);
            this.leftLabelCtl.Name = "leftLabelCtl";
            this.leftLabelCtl.Size = new System.Drawing.Size(72, 16);
            this.leftLabelCtl.TabIndex = 38;
            this.leftLabelCtl.Text = "Left";
            // 
            // rightLabelCtl
            // 
            this.rightLabelCtl.Location = new System.Drawing.Point(8, 80);
            this.rightLabelCtl.Name = "rightLabelCtl";
            this.rightLabelCtl.Size = new System.Drawing.Size(72, 16);
            this.rightLabelCtl.TabIndex = 39;
            this.rightLabelCtl.Text = "Right";
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(8, 104);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(72, 16);
            this.label20.TabIndex = 36;
            this.label20.Text = "Top";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(8, 128);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(72, 16);
            this.label21.TabIndex = 37;
            this.label21.Text = "Bottom";
            // 
            // CrossPositionDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(629, 200);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.showCutMarksGroup);
            this.Controls.Add(this.crossShapeGroup);
            this.Controls.Add(this.crossPositionGroup);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnPreview);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CrossPositionDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cut Marks";
            this.Load += new System.EventHandler(this.CrossPositionDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.size1Group.ResumeLayout(false);
            this.size1Group.PerformLayout();
            this.showCutMarksGroup.ResumeLayout(false);
            this.crossShapeGroup.ResumeLayout(false);
            this.size9Group.ResumeLayout(false);
            this.size9Group.PerformLayout();
            this.size8Group.ResumeLayout(false);
            this.size8Group.PerformLayout();
            this.size7Group.ResumeLayout(false);
            this.size7Group.PerformLayout();
            this.size6Group.ResumeLayout(false);
            this.size6Group.PerformLayout();
            this.crossPositionGroup.ResumeLayout(false);
            this.size5Group.ResumeLayout(false);
            this.size5Group.PerformLayout();
            this.size4Group.ResumeLayout(false);
            this.size4Group.PerformLayout();
            this.size3Group.ResumeLayout(false);
            this.size3Group.PerformLayout();
            this.size2Group.ResumeLayout(false);
            this.size2Group.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// For books, the left and right position labels use texts 10622 and 10623 instead of the
        /// designer's captions.
        /// </summary>
        private void CrossPositionDlg_Load(object sender, System.EventArgs e)
        {
            if (m_albumtype.SelectedProductType == AlbumProductTypes.Book)
            {
                leftLabelCtl.Text = ApplicationTexts.Global.Text(10622);
                rightLabelCtl.Text = ApplicationTexts.Global.Text(10623);
            }

            // If this changes the value, CheckedChanged runs fullBleedCtl_CheckedChanged now,
            // validating and previewing with whatever the boxes hold before LoadCutMarks fills
            // them. Click is not raised by setting Checked in code, so corners are not forced on
            // here.
            fullBleedCtl.Checked = m_albumData.CutMarks.FullBleed;

            // Fills every control from the album data and pushes the stored values to the owner.
            // The call below then sets the enabled state and texts of the position and bleed
            // boxes.
            LoadCutMarks();
            SetPosControls(
                m_albumData.CutMarks.LocLeft,
                m_albumData.CutMarks.LocRight,
                m_albumData.CutMarks.LocTop,
                m_albumData.CutMarks.LocBottom,
                m_albumData.CutMarks.FullBleedSize);
        }

        /// <summary>
        /// Each corner assignment that changes a check box raises the shared handler, which
        /// previews with the current box contents. The final UpdateCutMarks overwrites those
        /// intermediate previews with the stored values.
        /// </summary>
        private void LoadCutMarks()
        {
            showBottomLeftCtl.Checked = m_albumData.CutMarks.ShowBottomLeft;
            showBottomRightCtl.Checked = m_albumData.CutMarks.ShowBottomRight;
            showTopLeftCtl.Checked = m_albumData.CutMarks.ShowTopLeft;
            showTopRightCtl.Checked = m_albumData.CutMarks.ShowTopRight;

            SetPosControls(
                m_albumData.CutMarks.LocLeft,
                m_albumData.CutMarks.LocRight,
                m_albumData.CutMarks.LocTop,
                m_albumData.CutMarks.LocBottom,
                m_albumData.CutMarks.FullBleedSize);

            // The custom format ".000" gives three decimals with no leading zero. For example, 0.5
            // becomes ".500", 1.25 becomes "1.250" and 0 becomes ".000".
            if ((m_commonData.ConfigData.Unit == UnitTypes.Cm))
            {
                leftMarkDimCtl.Text = m_albumData.CutMarks.SizeLeft.ToString(".000");
                rightMarkDimCtl.Text = m_albumData.CutMarks.SizeRight.ToString(".000");
                topMarkDimCtl.Text = m_albumData.CutMarks.SizeTop.ToString(".000");
                bottomMarkDimCtl.Text = m_albumData.CutMarks.SizeBottom.ToString(".000");
            }
            else
            {
                // Stored centimetres are shown divided by 2.54. For example, a stored 2.54 is
                // shown as "1.000".
                leftMarkDimCtl.Text = (m_albumData.CutMarks.SizeLeft/2.54).ToString(".000");
                rightMarkDimCtl.Text = (m_albumData.CutMarks.SizeRight/2.54).ToString(".000");
                topMarkDimCtl.Text = (m_albumData.CutMarks.SizeTop/2.54).ToString(".000");
                bottomMarkDimCtl.Text = (m_albumData.CutMarks.SizeBottom/2.54).ToString(".000");
            }

            m_albumtype.UpdateCutMarks(
                m_albumData.CutMarks.FullBleed,
                m_albumData.CutMarks.FullBleedSize,
                m_albumData.CutMarks.ShowTopLeft,
                m_albumData.CutMarks.ShowTopRight,
                m_albumData.CutMarks.ShowBottomLeft,
                m_albumData.CutMarks.ShowBottomRight,
                m_albumData.CutMarks.SizeLeft,
                m_albumData.CutMarks.SizeRight,
                m_albumData.CutMarks.SizeTop,
                m_albumData.CutMarks.SizeBottom,
                m_albumData.CutMarks.LocLeft,
                m_albumData.CutMarks.LocRight,
                m_albumData.CutMarks.LocTop,
                m_albumData.CutMarks.LocBottom);
        }
        
        /// <summary>
        /// Any exception from building the bitmap is swallowed and the picture box keeps its
        /// previous image.
        /// </summary>
        private void SetCrossPictures(PictureBox picBox, System.IO.Stream stream)
        {
            try
            {
                picBox.Image = new System.Drawing.Bitmap(stream);
            }
            catch { }
        }

        /// <summary>
        /// On failure, CheckCutMarks has already turned the offending box red and focused it, and
        /// the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (!CheckCutMarks(fullBleedCtl.Checked))
                return;

            // Each flag is reset, then set when its box is checked, so it ends equal to the box's
            // state.
            m_albumData.CutMarks.ShowBottomLeft = false;
            if (showBottomLeftCtl.Checked) m_albumData.CutMarks.ShowBottomLeft = true;
            m_albumData.CutMarks.ShowBottomRight = false;
            if (showBottomRightCtl.Checked) m_albumData.CutMarks.ShowBottomRight = true;
            m_albumData.CutMarks.ShowTopLeft = false;
            if (showTopLeftCtl.Checked) m_albumData.CutMarks.ShowTopLeft = true;
            m_albumData.CutMarks.ShowTopRight = false;
            if (showTopRightCtl.Checked) m_albumData.CutMarks.ShowTopRight = true;
            m_albumData.CutMarks.FullBleed = fullBleedCtl.Checked;


            // Only the active branch is written. Full bleed stores FullBleedSize and keeps the
            // stored positions; otherwise the four positions are stored and FullBleedSize is kept.
            if ((m_commonData.ConfigData.Unit == UnitTypes.Cm))
            {
                if (m_albumData.CutMarks.FullBleed)
                {
                    m_albumData.CutMarks.FullBleedSize = Convert.ToDouble(resizeByCtl.Text);
                }
                else
                {
                    m_albumData.CutMarks.LocLeft = Convert.ToDouble(leftPosCtl.Text);
                    m_albumData.CutMarks.LocRight = Convert.ToDouble(rightPosCtl.Text);
                    m_albumData.CutMarks.LocTop = Convert.ToDouble(topPosCtl.Text);
                    m_albumData.CutMarks.LocBottom = Convert.ToDouble(bottomPosCtl.Text);
                }
                m_albumData.CutMarks.SizeLeft = Convert.ToDouble(leftMarkDimCtl.Text);
                m_albumData.CutMarks.SizeRight = Convert.ToDouble(rightMarkDimCtl.Text);
                m_albumData.CutMarks.SizeTop = Convert.ToDouble(topMarkDimCtl.Text);
                m_albumData.CutMarks.SizeBottom = Convert.ToDouble(bottomMarkDimCtl.Text);
            }
            else
            {
                if (m_albumData.CutMarks.FullBleed)
                {
                    // Input is converted back to centimetres. For example, "1.000" is stored as
                    // 2.54.
                    m_albumData.CutMarks.FullBleedSize = Convert.ToDouble(resizeByCtl.Text) * 2.54;
                }
                else
                {
                    m_albumData.CutMarks.LocLeft = Convert.ToDouble(leftPosCtl.Text) * 2.54;
                    m_albumData.CutMarks.LocRight = Convert.ToDouble(rightPosCtl.Text) * 2.54;
                    m_albumData.CutMarks.LocTop = Convert.ToDouble(topPosCtl.Text) * 2.54;
                    m_albumData.CutMarks.LocBottom = Convert.ToDouble(bottomPosCtl.Text) * 2.54;
                }
                m_albumData.CutMarks.SizeLeft = Convert.ToDouble(leftMarkDimCtl.Text) * 2.54;
                m_albumData.CutMarks.SizeRight = Convert.ToDouble(rightMarkDimCtl.Text) * 2.54;
                m_albumData.CutMarks.SizeTop = Convert.ToDouble(topMarkDimCtl.Text) * 2.54;
                m_albumData.CutMarks.SizeBottom = Convert.ToDouble(bottomMarkDimCtl.Text) * 2.54;
            }

            // Passes the values just stored so the owner matches the album data.
            m_albumtype.UpdateCutMarks(
                m_albumData.CutMarks.FullBleed,
                m_albumData.CutMarks.FullBleedSize,
                m_albumData.CutMarks.ShowTopLeft,
                m_albumData.CutMarks.ShowTopRight,
                m_albumData.CutMarks.ShowBottomLeft,
                m_albumData.CutMarks.ShowBottomRight,
                m_albumData.CutMarks.SizeLeft,
                m_albumData.CutMarks.SizeRight,
                m_albumData.CutMarks.SizeTop,
                m_albumData.CutMarks.SizeBottom,
                m_albumData.CutMarks.LocLeft,
                m_albumData.CutMarks.LocRight,
                m_albumData.CutMarks.LocTop,
                m_albumData.CutMarks.LocBottom);

            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Discards edits: LoadCutMarks resets the controls from the unchanged album data and sends
        /// the stored values to the owner, undoing any previews.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            LoadCutMarks();
            DialogResult = DialogResult.Cancel;
        }

        private bool CheckControl(TextBox control)
        {
            if (control.Text == "") control.Text = "0";
            double val = 0;
            try
            {
                val = Convert.ToDouble(control.Text);
            }
            catch
            {
                control.BackColor = Color.Red;
                control.Focus();
                return false;
            }

            if (val < 0)
            {
                control.BackColor = Color.Red;
                control.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the four arm sizes, then either the positions or the bleed size. It stops at
        /// the first failure, so at most one box is red. It then converts the validated boxes to
        /// centimetres in the working fields and checks them against the print settings.
        /// </summary>
        private bool CheckCutMarks(bool fullBleed)
        {
            // Clears earlier red highlights. Position boxes turn white here even while disabled;
            // SetPosControls restores their grey.
            leftMarkDimCtl.BackColor = Color.White;
            rightMarkDimCtl.BackColor = Color.White;
            topMarkDimCtl.BackColor = Color.White;
            bottomMarkDimCtl.BackColor = Color.White;
            leftPosCtl.BackColor = Color.White;
            rightPosCtl.BackColor = Color.White;
            topPosCtl.BackColor = Color.White;
            bottomPosCtl.BackColor = Color.White;
            resizeByCtl.BackColor = Color.White;

            if (!CheckControl(leftMarkDimCtl))
                return false;
            else if (!CheckControl(rightMarkDimCtl))
                return false;
            else if (!CheckControl(topMarkDimCtl))
                return false;
            else if (!CheckControl(bottomMarkDimCtl))
                return false;
            else
            {
                if (!fullBleed)
                {
                    if (!CheckControl(leftPosCtl)) return false;
                    if (!CheckControl(rightPosCtl)) return false;
                    if (!CheckControl(topPosCtl)) return false;
                    if (!CheckControl(bottomPosCtl)) return false;
                }
                else
                {
                    if (!CheckControl(resizeByCtl)) return false;
                }
            }

            // Only the branch just validated is re-read, so parsing cannot fail here.
            if ((m_commonData.ConfigData.Unit == UnitTypes.Cm))
            {
                m_leftDim = Convert.ToDouble(leftMarkDimCtl.Text);
                m_rightDim = Convert.ToDouble(rightMarkDimCtl.Text);
                m_topDim = Convert.ToDouble(topMarkDimCtl.Text);
                m_bottomDim = Convert.ToDouble(bottomMarkDimCtl.Text);
                if (!fullBleed)
                {
                    m_leftPos = Convert.ToDouble(leftPosCtl.Text);
                    m_rightPos = Convert.ToDouble(rightPosCtl.Text);
                    m_topPos = Convert.ToDouble(topPosCtl.Text);
                    m_bottomPos = Convert.ToDouble(bottomPosCtl.Text);
                }
                else
                {
                    m_resizeBy = Convert.ToDouble(resizeByCtl.Text);
                }
            }
            else
            {
                m_leftDim = Convert.ToDouble(leftMarkDimCtl.Text)*2.54;
                m_rightDim = Convert.ToDouble(rightMarkDimCtl.Text)*2.54;
                m_topDim = Convert.ToDouble(topMarkDimCtl.Text)*2.54;
                m_bottomDim = Convert.ToDouble(bottomMarkDimCtl.Text)*2.54;
                if (!fullBleed)
                {
                    m_leftPos = Convert.ToDouble(leftPosCtl.Text) * 2.54;
                    m_rightPos = Convert.ToDouble(rightPosCtl.Text) * 2.54;
                    m_topPos = Convert.ToDouble(topPosCtl.Text) * 2.54;
                    m_bottomPos = Convert.ToDouble(bottomPosCtl.Text) * 2.54;
                }
                else
                {
                    m_resizeBy = Convert.ToDouble(resizeByCtl.Text) * 2.54;
                }
            }

            // Checks that the trim size plus the bleed on both sides fits the print page.
            if (fullBleed)
            {
                double trimWidth = m_albumData.Width;
                // Books with spread binding use half the album width as the trim width.
                if ((m_albumtype.SelectedProductType == AlbumProductTypes.Book) && (m_albumtype.GetSelectedBindingMethod() == BindingMethodTypes.Spread)){
                    trimWidth = m_albumData.Width/2;
                }
                double resizeBy = Convert.ToDouble(resizeByCtl.Text);
                // Uses the converted centimetre value m_resizeBy.
                double pageWidth = trimWidth + (2 * m_resizeBy);
                double pageHeight = m_albumData.Height + (2 * m_resizeBy);
                // Fails only when the page is smaller than needed by more than 0.001. For example,
                // with width 20 and bleed 0.3 the page must be at least 20.6 wide: 20.5995 passes
                // and 20.5 fails.
                if (((m_albumData.PrintData.PageWidth < pageWidth) &&
                    (Math.Abs(m_albumData.PrintData.PageWidth - pageWidth) > 0.001)) ||
                    ((m_albumData.PrintData.PageHeight < pageHeight) &&
                    (Math.Abs(m_albumData.PrintData.PageHeight - pageHeight) > 0.001)))
                {
                    resizeByCtl.BackColor = Color.Red;
                    resizeByCtl.Focus();
                    return false;
                }
            }
            else
            {
                // Without full bleed, each position may not exceed its print margin, checked in
                // the order top, bottom, left, right. For example, top margin 1.0 with top
                // position 1.2 fails.
                if (m_topPos > m_albumData.PrintData.TopMargin)
                {
                    topPosCtl.BackColor = Color.Red;
                    topPosCtl.Focus();
                    return false;
                }
                if (m_bottomPos > m_albumData.PrintData.BottomMargin)
                {
                    bottomPosCtl.BackColor = Color.Red;
                    bottomPosCtl.Focus();
                    return false;
                }
                if (m_leftPos > m_albumData.PrintData.LeftMargin)
                {
                    leftPosCtl.BackColor = Color.Red;
                    leftPosCtl.Focus();
                    return false;
                }
                if (m_rightPos > m_albumData.PrintData.RightMargin)
                {
                    rightPosCtl.BackColor = Color.Red;
                    rightPosCtl.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the current settings in the owner without changing the album data. Check box
        /// states are read live; all other values are the centimetre working fields.
        /// </summary>
        private void btnPreview_Click(object sender, System.EventArgs e)
        {
            if (!CheckCutMarks(fullBleedCtl.Checked))
                return;

            m_albumtype.UpdateCutMarks(
                fullBleedCtl.Checked,
                m_resizeBy,
                showTopLeftCtl.Checked,
                showTopRightCtl.Checked,
                showBottomLeftCtl.Checked,
                showBottomRightCtl.Checked,
                m_leftDim,
                m_rightDim,
                m_topDim,
                m_bottomDim,
                m_leftPos,
                m_rightPos,
                m_topPos,
                m_bottomPos);
        }

        /// <summary>
        /// Validates the branch that was active before the toggle. For example, turning full bleed
        /// on checks the position boxes.
        /// </summary>
        private void fullBleedCtl_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_revertingFullBleed)
                return;
            // On failure the box is flipped back, and the guard makes the resulting CheckedChanged
            // return at once. The finally block clears the guard even if the flip throws.
            if (!CheckCutMarks(!fullBleedCtl.Checked))
            {
                m_revertingFullBleed = true;
                try
                {
                    fullBleedCtl.Checked = ! fullBleedCtl.Checked;
                }
                finally
                {
                    m_revertingFullBleed = false;
                }
            }
            else
            {
                // On success, shows the working values in the newly active boxes and previews.
                SetPosControls(
                    m_leftPos,
                    m_rightPos,
                    m_topPos,
                    m_bottomPos,
                    m_resizeBy);
                
                btnPreview_Click(null, null);
            }
        }

        /// <summary>
        /// Enables only the active inputs and greys the disabled position boxes. Inactive boxes are
        /// set to ".000", and active boxes are filled from the given centimetre values converted to
        /// the display unit. The bleed box's colour is left unchanged.
        /// </summary>
        private void SetPosControls(double leftPos, double rightPos, double topPos, double bottomPos, double resizeBy)
        {
            resizeByCtl.Enabled = fullBleedCtl.Checked;
            leftPosCtl.Enabled = !fullBleedCtl.Checked;
            rightPosCtl.Enabled = !fullBleedCtl.Checked;
            topPosCtl.Enabled = !fullBleedCtl.Checked;
            bottomPosCtl.Enabled = !fullBleedCtl.Checked;

            leftPosCtl.BackColor = fullBleedCtl.Checked ? Color.FromKnownColor(KnownColor.Control) : Color.White;
            rightPosCtl.BackColor = fullBleedCtl.Checked ? Color.FromKnownColor(KnownColor.Control) : Color.White;
            topPosCtl.BackColor = fullBleedCtl.Checked ? Color.FromKnownColor(KnownColor.Control) : Color.White;
            bottomPosCtl.BackColor = fullBleedCtl.Checked ? Color.FromKnownColor(KnownColor.Control) : Color.White;

            if (fullBleedCtl.Checked)
            {
                leftPosCtl.Text = ".000";
                rightPosCtl.Text = ".000";
                topPosCtl.Text = ".000";
                bottomPosCtl.Text = ".000";
            }
            else
                resizeByCtl.Text = ".000";

            if ((m_commonData.ConfigData.Unit == UnitTypes.Cm))
            {
                if (fullBleedCtl.Checked)
                    resizeByCtl.Text = resizeBy.ToString(".000");
                else
                {
                    leftPosCtl.Text = leftPos.ToString(".000");
                    rightPosCtl.Text = rightPos.ToString(".000");
                    topPosCtl.Text = topPos.ToString(".000");
                    bottomPosCtl.Text = bottomPos.ToString(".000");
                }
            }
            else
            {
                if (fullBleedCtl.Checked)
                    resizeByCtl.Text = (resizeBy/2.54).ToString(".000");
                else
                {
                    leftPosCtl.Text = (leftPos/2.54).ToString(".000");
                    rightPosCtl.Text = (rightPos/2.54).ToString(".000");
                    topPosCtl.Text = (topPos/2.54).ToString(".000");
                    bottomPosCtl.Text = (bottomPos/2.54).ToString(".000");
                }
            }
        }

        /// <summary>
        /// Shared handler for all four corner check boxes: every change validates and previews
        /// again.
        /// </summary>
        private void showTopLeftCtl_CheckedChanged(object sender, System.EventArgs e)
        {
            btnPreview_Click(null, null);
        }

        /// <summary>
        /// Widens the form to the right edge of crossShapeGroup plus 10 pixels, or narrows it to
        /// the right edge of showCutMarksGroup plus 10. With the designer layout that is 630 or
        /// 140, and the form is then centred horizontally on the primary monitor.
        /// </summary>
        private void showMoreOptionsCtl_Click(object sender, System.EventArgs e)
        {
            if (showMoreOptionsCtl.Checked)
                Width = crossShapeGroup.Left + crossShapeGroup.Width + 10;
            else
                Width = showCutMarksGroup.Left + showCutMarksGroup.Width + 10;
            Left = (SystemInformation.PrimaryMonitorSize.Width - Width) / 2;
        }

        /// <summary>
        /// CheckBox toggles Checked, raising CheckedChanged, before raising Click, so this handler
        /// sees the state left after any revert. Turning full bleed on checks all four corners, and
        /// each change previews; turning it off leaves the corners as they are.
        /// </summary>
        private void fullBleedCtl_Click(object sender, System.EventArgs e)
        {
            if (fullBleedCtl.Checked)
            {
                showTopLeftCtl.Checked = fullBleedCtl.Checked;
                showTopRightCtl.Checked = fullBleedCtl.Checked;
                showBottomLeftCtl.Checked = fullBleedCtl.Checked;
                showBottomRightCtl.Checked = fullBleedCtl.Checked;
            }
        }
    }
}
