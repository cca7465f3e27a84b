/*
 * A Windows Forms dialog for creating or editing an album type, with tab pages, Back, Next, Finish
 * and Cancel buttons, and preview picture boxes. The main constructor keeps a reference to the
 * caller's AlbumTypeData and also a separate copy filled by Copy. It then records the order list
 * and calls AlbumIsUsed once, storing the result in m_albumIsUsed. The pens, brushes, string
 * format and font are created once for each dialog instance, and Dispose releases all of them
 * except the font. CreateParams turns on mirrored right-to-left window layout when the global
 * application texts ask for it.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using AlbumMaker.Controls;
using AlbumMaker.Utils;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker.Config
{
	public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form {
		/// <summary>
		/// Extended window style bit that mirrors the window layout horizontally; CreateParams ORs
		/// it into ExStyle only when right-to-left texts are active.
		/// </summary>
		private const int WS_EX_LAYOUTRTL      = 0x400000;     // Right to left mode  
		/// <summary>
		/// Always set together with WS_EX_LAYOUTRTL, so child windows keep their own layout instead
		/// of inheriting the mirroring.
		/// </summary>
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;    // Disable inheritence of mirroring by children  
		private AlbumMaker.Controls.MirroredTabControl tabControl1;
		private AlbumMaker.Controls.MirroredTabPage tabPage1;
		private AlbumMaker.Controls.MirroredTabPage tabPage2;
		private AlbumMaker.Controls.MirroredTabPage tabPage3;
		private AlbumMaker.Controls.MirroredTabPage tabPage4;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label19;
		private AlbumMaker.Controls.MirroredGroupBox editingModeGroup;
		private PictureBox editingModePicture;
		private System.Windows.Forms.Button btnDeleteExternalCover;
		private System.Windows.Forms.Button btnAddExternalCover;
		private System.Windows.Forms.ListView externalCoverList;
		private System.Windows.Forms.CheckBox CutToHalfYN;
		private System.Windows.Forms.Button btnSelectPagePrintSize;
		private System.Windows.Forms.TextBox printPageSize;
		private System.Windows.Forms.Button btnTextSettings;
		private System.Windows.Forms.Button btnCutMarksSettings;
		private System.Windows.Forms.ComboBox selectTemplateFrom;
		private System.Windows.Forms.CheckBox OnlyProportionalTemplatesYN;

		/// <summary>
		///Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnFinish;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ImageList externalCoverImageList;
		private System.Windows.Forms.Button btnMarginsSettings;
		private System.Windows.Forms.RadioButton doublePageWithBack;
		private System.Windows.Forms.RadioButton singlePageWithBack;
		private System.Windows.Forms.RadioButton singlePageWithoutBack;
		private System.Windows.Forms.RadioButton doublePageWithoutBack;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.PictureBox dynamicSpinePic;
		private System.Windows.Forms.TextBox coverSizeHeight;
		private System.Windows.Forms.TextBox coverSizeWidth;
		private System.Windows.Forms.Button btnSelectCover;
		private System.Windows.Forms.TextBox printCover;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton NonPrintableCoverYN;
		private System.Windows.Forms.RadioButton dynamicSpineYN;
		private System.Windows.Forms.TextBox editPageSizeW;
		private System.Windows.Forms.TextBox editPageSizeH;
		private System.Windows.Forms.ComboBox productTypeCtl;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.ComboBox backGroundFolderCtl;
		private AlbumMaker.Controls.MirroredGroupBox groupBox2;
		private AlbumMaker.Controls.MirroredGroupBox groupBox3;
		private AlbumMaker.Controls.MirroredGroupBox groupBox4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private AlbumMaker.Controls.MirroredGroupBox groupBox1;
		private AlbumMaker.Controls.MirroredGroupBox grpPrintableCover;
		private System.Windows.Forms.TextBox albumNameCtl;
		private System.Windows.Forms.TextBox albumDescCtl;
		private System.Windows.Forms.CheckBox rightLeftCtl;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox minNumPagesCtl;
		private System.Windows.Forms.TextBox maxNumPagesCtl;
		private System.Windows.Forms.TextBox pagesPerSheetCtl;
		private System.Windows.Forms.TextBox hotFolderCtl;
		private System.Windows.Forms.TextBox hotFolderCoverCtl;
		private System.Windows.Forms.TextBox hotFolderbackCoverCtl;
		private System.Windows.Forms.Button selectHotFolderCoverBtn;
		private System.Windows.Forms.Button selectHotFolderBackCoverBtn;
		private System.Windows.Forms.Button selectHotFolderBtn;
		private System.Windows.Forms.PictureBox albumImageCtl;
		private System.Windows.Forms.PictureBox previewStretchPic;
		private System.Windows.Forms.RadioButton placePictureInTheMiddleYNCtl;
		private System.Windows.Forms.RadioButton keepProportionsSameYNCtl;
		private System.Windows.Forms.RadioButton strechYNCtl;
		private System.Windows.Forms.RadioButton newTemplateYNCtl;
		private System.Windows.Forms.RadioButton createTemplateFromYNCtl;
		private System.Windows.Forms.CheckBox separateBackCoverPdfCtl;
		private System.Windows.Forms.Label backCoverHotFolderLabelCtl;
		private AlbumMaker.Controls.MirroredGroupBox templateStretchGrp;
		private System.Windows.Forms.RadioButton spiralCoverYN;
		private System.Windows.Forms.Button coverSafeAreaBtn;
		private System.Windows.Forms.CheckBox coverCutToHalfCtl;
		private System.Windows.Forms.Button coverMarginTextBtn;
		private System.Windows.Forms.Button coverMarginBtn;
		private System.Windows.Forms.PictureBox doubleCoverPreviewCtl;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox rightCoverPreviewCtl;
		private System.Windows.Forms.PictureBox leftCoverPreviewCtl;
		private System.Windows.Forms.Button innerSafeAreaBtn;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Button btnEditFinishing;
		private System.Windows.Forms.ComboBox categoryCtl;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnCoverMark;
		private System.Windows.Forms.CheckBox chkSaddleStitchSeparateCover;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox previewLeftCtl;
		private System.Windows.Forms.PictureBox previewCtl;
		private System.Windows.Forms.PictureBox previewRightCtl;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.CheckBox checkBox1;
		private CommonData m_commonData = null;
		/// <summary>
		/// Defaults to true and is overwritten by the main constructor; the texts-only constructor
		/// leaves the default.
		/// </summary>
		private bool m_newAlbum = true;
		private bool m_albumIsUsed = false;
		/// <summary>
		/// Holds the caller's own instance, not a copy, and stays null when the constructor
		/// receives null.
		/// </summary>
		private AlbumTypeData m_albumData = null;
		/// <summary>
		/// A second AlbumTypeData filled by Copy from the caller's object; created only when
		/// albumData is not null, so it is null whenever m_albumData is.
		/// </summary>
		private AlbumTypeData m_originalAlbumData = null;
		private TemplateSetData m_templatesetData = null;
		private ArrayList m_orders = null;

		/// <summary>
		/// Margin values start at zero; nothing in the constructors assigns them.
		/// </summary>
		private double m_leftMargin = 0;
		private double m_rightMargin = 0;
		private double m_topMargin = 0;
		private double m_bottomMargin = 0;
		/// <summary>
		/// Both line pens are solid black when created; the main constructor switches them to
		/// dashed, while the two red cut-mark pens stay solid.
		/// </summary>
		private Pen m_drawLineHorizontal = new Pen(Color.Black,1);
		private Pen m_drawLineVertical = new Pen(Color.Black,1);
		private Pen m_drawCutMarksVertical = new Pen(Color.Red,1);
		private Pen m_drawCutMarksHorizontal = new Pen(Color.Red,1);
		/// <summary>
		/// Black despite its name; it is made dashed in the main constructor like the two line
		/// pens.
		/// </summary>
		private Pen m_dashedLineVerticalBlue = new Pen(Color.Black,1);
		/// <summary>
		/// Light blue fill built from RGB 179, 203, 229 with full opacity.
		/// </summary>
		private SolidBrush m_blueBrush = new SolidBrush(Color.FromArgb(179,203,229));
		private SolidBrush m_whiteBrush = new SolidBrush(Color.White);
		private SolidBrush m_textBrush = new SolidBrush(Color.Black);
		private SolidBrush m_grayBrush = new SolidBrush(Color.LightGray);
		private Pen m_grayPen = new Pen(Color.Gray, 1);
		/// <summary>
		/// Lays text out vertically. It is released in Dispose together with the pens and brushes.
		/// </summary>
		private StringFormat m_vertString = new StringFormat(StringFormatFlags.DirectionVertical);

		/// <summary>
		/// Bleed and corner flags start false, and the dimension and position fields below start at
		/// zero, until code outside the constructors sets them.
		/// </summary>
		private bool m_fullBleed = false;
		private bool m_showTopLeft = false;
		private bool m_showTopRight = false;
		private bool m_showBottomLeft = false;
		private bool m_showBottomRight = false;
		private double m_leftDim = 0;
		private double m_rightDim = 0;
		private double m_topDim = 0;
		private double m_bottomDim = 0;
		private double m_leftPos = 0;
		private double m_rightPos = 0;
		private double m_topPos = 0;
		private double m_bottomPos = 0;

		private double m_fullBleedSize = 0;
		private string m_textOutput = "";

		private bool m_marginPrint = false;
		private bool m_coverMarginPrint = false;

		private bool m_coverMode = false;

		private AnchorTypes m_locType = AnchorTypes.Left;
		private double m_loc = 0;

		/// <summary>
		/// Created once for each dialog and used as the default text font settings together with
		/// the print flags below.
		/// </summary>
		private Font m_font = new Font("Arial", 8.5f);
		/// <summary>
		/// Defaults: customer, order, date, barcode and page are on, free text is off with an empty
		/// string, and alignment is left.
		/// </summary>
		private bool m_printCust = true;
		private bool m_printFree = false;
		private bool m_printOrder = true;
		private bool m_printDate = true;
		private bool m_printBarcode = true;
		private bool m_printPage = true;
		private string m_freeText = "";
		private TextAlignTypes m_alignType = TextAlignTypes.Left;

		/// <summary>
		/// Builds the controls, applies the global dialog texts, and sets up the mirrored group
		/// boxes and hot-folder text boxes. It then stores the arguments and computes
		/// m_albumIsUsed. AlbumIsUsed runs only after m_commonData, m_newAlbum, the album data and
		/// m_orders have all been assigned.
		/// </summary>
		public DefineAlbumTypeDLG(AlbumMaker.Utils.CommonData commonData, AlbumTypeData albumData, bool newAlbum, ArrayList orders)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Texts are applied only after InitializeComponent has created the controls.
			ApplicationTexts.Global.SetDialogTexts(this);

			groupBox1.InheritAll();
			groupBox2.InheritAll();
			groupBox3.InheritAll();
			groupBox4.InheritAll();
			grpPrintableCover.InheritAll();
			editingModeGroup.InheritAll();

			//workaround for bug: combo/list boxes inherit RTL from parent and turn to null and crash - fix by changing it explicitly
			hotFolderbackCoverCtl.RightToLeft = RightToLeft.No;
			hotFolderCtl.RightToLeft = RightToLeft.No;
			hotFolderCoverCtl.RightToLeft = RightToLeft.No;

			m_commonData = commonData;
			m_newAlbum = newAlbum;
			// With null albumData, m_albumData and m_originalAlbumData both keep their null
			// initializers.
			if(albumData != null)
			{
				m_albumData = albumData;
				// Kept as a separate instance, so replacing or editing m_albumData does not change
				// the object this field holds, as far as Copy copies values.
				m_originalAlbumData = new AlbumTypeData();
				m_originalAlbumData.Copy(albumData);
			}
			m_orders = orders;
			// Evaluated once here; later changes to m_orders do not update m_albumIsUsed.
			m_albumIsUsed = AlbumIsUsed();

			// make base settings
			tabControl1.SelectedIndex = 0;

			// Pen has no constructor argument for dash style, so it is set here after
			// construction. The texts-only constructor skips these lines, so its pens stay solid.
			m_drawLineHorizontal.DashStyle = DashStyle.Dash;
			m_drawLineVertical.DashStyle = DashStyle.Dash;
			m_dashedLineVerticalBlue.DashStyle = DashStyle.Dash;
		}

		/// <summary>
		/// Runs only InitializeComponent. It does not apply dialog texts, store album data or
		/// compute m_albumIsUsed, so every data field keeps its initializer and m_albumData stays
		/// null. The forTexts argument is not read.
		/// </summary>
		public DefineAlbumTypeDLG(bool forTexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Read by Windows Forms when the window handle is created, so a change to the
		/// right-to-left setting affects only handles created after it.
		/// </summary>
		protected override CreateParams CreateParams  
		{ 
			get  
			{   
				CreateParams cp = base.CreateParams; 
				// Skipped in the designer. The null check keeps CreateParams from failing when no
				// global application texts object has been set.
				if (!this.DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null) 
				{ 
					if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft) 
						cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);   
				}  
				// Without right-to-left, the base parameters are returned unchanged.
				return cp; 
			} 
		} 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only on an explicit dispose; when disposing is false,
			// only base.Dispose runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// These GDI+ objects were created in field initializers, not added to components,
				// so they must be disposed one by one here.
				m_drawLineHorizontal.Dispose();
				m_drawLineVertical.Dispose();
				m_drawCutMarksVertical.Dispose();
				m_drawCutMarksHorizontal.Dispose();
				m_dashedLineVerticalBlue.Dispose();
				m_blueBrush.Dispose();
				m_whiteBrush.Dispose();
				m_textBrush.Dispose();
				m_grayBrush.Dispose();
				m_grayPen.Dispose();
				m_vertString.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
