/*
 * Edits one TxtInstance in place. The caller assigns m_textEl, shows the form modally, and on OK
 * the element holds the new text, direction, colours and barcode flag. On load the element's
 * values fill the controls, and with EnableText off the layout is compacted for barcode content.
 * Stored text marks line breaks with a two-character backslash-n sequence, which becomes real line
 * breaks while editing and is turned back on OK. Placeholder items insert a bracketed token at the
 * caret, and the font, colour, format and segment dialogs write their results straight into the
 * same element.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia;
using TelbeLia.Files;
using static TelbeLia.Utilities.ApplicationTexts;
using TelbeLia.Database;
using static TelbeLia.Utilities.Win32Api;
using System.Collections;

namespace TelbeLia.Utilities
{
    public class AddTextDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The element edited in place. It must be assigned before the form loads, because
        /// AddTextDialog_Load reads its text, font, colours and flags without a null check.
        /// </summary>
        public TxtInstance m_textEl;
        protected DBDatabase m_database;

        #region Designer generated code

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.ContextMenu dynTextCtxMenu;
        public System.Windows.Forms.TextBox textCtl;
        private FontDialogEx SelectFontDlg;
        private System.Windows.Forms.MenuItem orderNumberMenuItem;
        private System.Windows.Forms.Button bntFont;
        private System.Windows.Forms.Button btnDynText;
        private System.Windows.Forms.MenuItem miOrderNumber;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItem14;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.Windows.Forms.MenuItem menuItem19;
        private System.Windows.Forms.MenuItem menuItem20;
        private System.Windows.Forms.MenuItem menuItem21;
        private System.Windows.Forms.MenuItem segmentDynTextMnu;
        private System.Windows.Forms.Button bntFormat;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelButtom;
        private System.Windows.Forms.Panel panelCnlt;
        private System.Windows.Forms.MenuItem otherDynTextMnu;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem imagesDynTextMnu;
        private System.Windows.Forms.Button btnForeColor;
        private System.Windows.Forms.Button btnBackColor;
        private System.Windows.Forms.CheckBox chkTranspBackColor;
        private System.Windows.Forms.CheckBox chkRightToLeft;
        private System.Windows.Forms.ColorDialog SelectColorDlg;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Only passed on to TextFormatDlg in bntFormat_Click; this form itself acts on EnableText
        /// alone.
        /// </summary>
        public bool EnableBarcode = true;
        /// <summary>
        /// When false the form runs in barcode mode: the load handler compacts the layout and
        /// btnOK_Click sets Barcode on the element.
        /// </summary>
        public bool EnableText = false;
        private string _standart_delim = "\r\n";
        /// <summary>
        /// A verbatim string, so these are the two characters backslash and n, the line break form
        /// kept in the element's stored text.
        /// </summary>
        private string _delim = @"\n";

        protected bool m_allowDynamicText = true;
        protected bool m_allowClassContent = true;
        protected bool m_allowPersonContent = true;

        /// <summary>
        /// When false, OK refuses text that is blank once line breaks are removed and whitespace
        /// trimmed.
        /// </summary>
        protected bool m_allowEmpty = false;

        /// <summary>
        /// When true, the load handler cuts the placeholder menu down to the order number item.
        /// </summary>
        protected bool m_use_template_maker_menu = true;
        protected bool m_show_segment_menu = false;
        protected string m_segment_name = String.Empty;

        protected int m_textCtlH = 0;
        protected int m_lastDelta = 0;
        
        /// <summary>
        /// Font list given to the font picker and to FontUtil.CheckFont; while null, the picker
        /// keeps the list it already has.
        /// </summary>
        protected ArrayList m_fonts = null;
        
        /// <summary>
        /// Builds the controls only: no translations are applied, the database stays null so the
        /// segment item does nothing, and every flag keeps its field default.
        /// </summary>
        public AddTextDialog(bool forTexts)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// All database constructors go through here. It builds the controls, applies translated
        /// texts to the form and the placeholder menu, and stores the database and menu flags. The
        /// segment menu flag can only be true when a database is present.
        /// </summary>
        public void CreateDialog(DBDatabase database, bool allow_dynamic_text, bool use_template_maker_menu, bool show_segment_menu, string segment_name, bool allowClassContent, bool allowPersonContent)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Translations
            //
            ApplicationTexts.Global.SetDialogTexts((Form)this);
            ApplicationTexts.Global.SetMenuTexts(this.dynTextCtxMenu, "TelbeLiaShared.AddTextDialog.dynTextCtxMenu");

            m_database = database;
            m_allowClassContent = allowClassContent;
            m_allowPersonContent = allowPersonContent;

            m_allowDynamicText = allow_dynamic_text;

            if ((m_allowDynamicText) && (m_use_template_maker_menu = use_template_maker_menu))
            {

                m_show_segment_menu = show_segment_menu && (m_database != null);
                m_segment_name = segment_name;

                if (!m_show_segment_menu)
                {
                    m_segment_name = String.Empty;
                }
            }
        }

        public System.Collections.ArrayList Fonts
        {
            set { m_fonts = value; }
        }

        /// <summary>
        /// Variant with placeholders turned off, so the dynamic text button is disabled on load.
        /// </summary>
        public AddTextDialog(DBDatabase database)
        {
            CreateDialog(database, false, false, false, String.Empty, false, false);
        }

        public AddTextDialog(DBDatabase database, bool use_template_maker_menu, bool show_segment_menu, string segment_name)
        {
            CreateDialog(database, true, use_template_maker_menu, show_segment_menu, segment_name, true, true);
        }

        public AddTextDialog(DBDatabase database, bool allow_dynamic_text, bool use_template_maker_menu, bool show_segment_menu, string segment_name)
        {
            CreateDialog(database, allow_dynamic_text, use_template_maker_menu, show_segment_menu, segment_name, true, true);
        }

        public AddTextDialog(DBDatabase database, bool allow_dynamic_text, bool use_template_maker_menu, bool show_segment_menu, string segment_name, bool allow_class_content, bool allow_person_content)
        {
            CreateDialog(database, allow_dynamic_text, use_template_maker_menu, show_segment_menu, segment_name, allow_class_content, allow_person_content);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTextDialog));
            this.textCtl = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dynTextCtxMenu = new System.Windows.Forms.ContextMenu();
            this.orderNumberMenuItem = new System.Windows.Forms.MenuItem();
            this.miOrderNumber = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.imagesDynTextMnu = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.otherDynTextMnu = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.segmentDynTextMnu = new System.Windows.Forms.MenuItem();
            this.SelectFontDlg = new TelbeLia.Utilities.FontDialogEx();
            this.btnDynText = new System.Windows.Forms.Button();
            this.bntFont = new System.Windows.Forms.Button();
            this.bntFormat = new System.Windows.Forms.Button();
            this.SelectColorDlg = new System.Windows.Forms.ColorDialog();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelCnlt = new System.Windows.Forms.Panel();
            this.chkRightToLeft = new System.Windows.Forms.CheckBox();
            this.chkTranspBackColor = new System.Windows.Forms.CheckBox();
            this.btnBackColor = new System.Windows.Forms.Button();
            this.btnForeColor = new System.Windows.Forms.Button();
            this.panelButtom = new System.Windows.Forms.Panel();
            this.panelMain.SuspendLayout();
            this.panelCnlt.SuspendLayout();
            this.panelButtom.SuspendLayout();
            this.SuspendLayout();
            // 
            // textCtl
            // 
            this.textCtl.AcceptsReturn = true;
            this.textCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textCtl.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.textCtl.Location = new System.Drawing.Point(8, 8);
            this.textCtl.Multiline = true;
            this.textCtl.Name = "textCtl";
            this.textCtl.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textCtl.Size = new System.Drawing.Size(552, 168);
            this.textCtl.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(512, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(592, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // dynTextCtxMenu
            // 
            this.dynTextCtxMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.orderNumberMenuItem,
            this.menuItem11,
            this.menuItem15,
            this.imagesDynTextMnu,
            this.menuItem10,
            this.otherDynTextMnu,
            this.segmentDynTextMnu});
            // 
            // orderNumberMenuItem
            // 
            this.orderNumberMenuItem.Index = 0;
            this.orderNumberMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOrderNumber,
            this.menuItem9,
            this.menuItem8});
            this.orderNumberMenuItem.Text = "Order";
            // 
            // miOrderNumber
            // 
            this.miOrderNumber.Index = 0;
            this.miOrderNumber.Text = "Order number (%order)";
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "Job number (%job)";
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.Text = "Comment (%comment)";
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 1;
            this.menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem12,
            this.menuItem13,
            this.menuItem14});
            this.menuItem11.Text = "Photographer";
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 0;
            this.menuItem12.Text = "Name (%phr_name)";
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 1;
            this.menuItem13.Text = "Email (%phr_email)";
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 2;
            this.menuItem14.Text = "Phone (%phr_phone)";
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 2;
            this.menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem16,
            this.menuItem17});
            this.menuItem15.Text = "Photolab";
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 0;
            this.menuItem16.Text = "Name (%lab_name)";
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "Email (%lab_email)";
            // 
            // imagesDynTextMnu
            // 
            this.imagesDynTextMnu.Index = 3;
            this.imagesDynTextMnu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6});
            this.imagesDynTextMnu.Text = "Image";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "Comment (%img_comment)";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "Exposure date (%exdate)";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "Original short filename (%sorig_filename)";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "Original filename (%orig_filename)";
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem18,
            this.menuItem19,
            this.menuItem20,
            this.menuItem21});
            this.menuItem10.Text = "Dates";
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 0;
            this.menuItem18.Text = "d-m-y (%d-m-y)";
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 1;
            this.menuItem19.Text = "m-d-y (%m-d-y)";
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 2;
            this.menuItem20.Text = "d/m/y (%d/m/y)";
            // 
            // menuItem21
            // 
            this.menuItem21.Index = 3;
            this.menuItem21.Text = "m/d/y (%m/d/y)";
            // 
            // otherDynTextMnu
            // 
            this.otherDynTextMnu.Index = 5;
            this.otherDynTextMnu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            this.otherDynTextMnu.Text = "Other";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Counter (%counter)";
            // 
            // segmentDynTextMnu
            // 
            this.segmentDynTextMnu.Index = 6;
            this.segmentDynTextMnu.Text = "Segment...";
            this.segmentDynTextMnu.Click += new System.EventHandler(this.segmentDynTextMnu_Click);
            // 
            // SelectFontDlg
            // 
            this.SelectFontDlg.ClientSize = new System.Drawing.Size(438, 319);
            this.SelectFontDlg.FontFamilyNameArrList = ((System.Collections.ArrayList)(resources.GetObject("SelectFontDlg.FontFamilyNameArrList")));
            this.SelectFontDlg.FontFamilyNameList = new string[] {
        "Agency FB",
        "Aharoni",
        "Andalus",
        "Angsana New",
        "AngsanaUPC",
        "Arabic Transparent",
        "Arial",
        "Arial Black",
        "Arial Narrow",
        "Arial Rounded MT Bold",
        "Blackadder ITC",
        "BN Loco",
        "Bodoni MT",
        "Bodoni MT Black",
        "Bodoni MT Condensed",
        "Book Antiqua",
        "Bookman Old Style",
        "Bookshelf Symbol 7",
        "Bradley Hand ITC",
        "Browallia New",
        "BrowalliaUPC",
        "Calisto MT",
        "Castellar",
        "Century Gothic",
        "Century Schoolbook",
        "Comic Sans MS",
        "Copperplate Gothic Bold",
        "Copperplate Gothic Light",
        "Cordia New",
        "CordiaUPC",
        "Courier New",
        "Curlz MT",
        "David",
        "David Transparent",
        "DilleniaUPC",
        "Edwardian Script ITC",
        "Elephant",
        "Engravers MT",
        "Eras Bold ITC",
        "Eras Demi ITC",
        "Eras Light ITC",
        "Eras Medium ITC",
        "Estrangelo Edessa",
        "EucrosiaUPC",
        "Felix Titling",
        "Fixed Miriam Transparent",
        "Forte",
        "Franklin Gothic Book",
        "Franklin Gothic Demi",
        "Franklin Gothic Demi Cond",
        "Franklin Gothic Heavy",
        "Franklin Gothic Medium",
        "Franklin Gothic Medium Cond",
        "FrankRuehl",
        "FreesiaUPC",
        "French Script MT",
        "Garamond",
        "Gautami",
        "Georgia",
        "Gigi",
        "Gill Sans MT",
        "Gill Sans MT Condensed",
        "Gill Sans MT Ext Condensed Bold",
        "Gill Sans Ultra Bold",
        "Gill Sans Ultra Bold Condensed",
        "Gloucester MT Extra Condensed",
        "Goudy Old Style",
        "Goudy Stout",
        "Haettenschweiler",
        "Impact",
        "Imprint MT Shadow",
        "IrisUPC",
        "JasmineUPC",
        "Kartika",
        "KodchiangUPC",
        "Latha",
        "Levenim MT",
        "LilyUPC",
        "Lucida Console",
        "Lucida Sans",
        "Lucida Sans Typewriter",
        "Lucida Sans Unicode",
        "Maiandra GD",
        "Mangal",
        "Marlett",
        "Microsoft Sans Serif",
        "Miriam",
        "Miriam Fixed",
        "Miriam Transparent",
        "Monotype Corsiva",
        "MS Outlook",
        "MS Reference Sans Serif",
        "MS Reference Specialty",
        "MV Boli",
        "Narkisim",
        "Nina",
        "OCR A Extended",
        "Palace Script MT",
        "Palatino Linotype",
        "Papyrus",
        "Perpetua",
        "Perpetua Titling MT",
        "Pristina",
        "Raavi",
        "Rage Italic",
        "Rockwell",
        "Rockwell Condensed",
        "Rockwell Extra Bold",
        "Rod",
        "Rod Transparent",
        "Script MT Bold",
        "Shruti",
        "Simplified Arabic",
        "Simplified Arabic Fixed",
        "Sylfaen",
        "Symbol",
        "Tahoma",
        "Times New Roman",
        "Traditional Arabic",
        "Trebuchet MS",
        "Tunga",
        "Tw Cen MT",
        "Tw Cen MT Condensed",
        "Tw Cen MT Condensed Extra Bold",
        "Verdana",
        "Vrinda",
        "Webdings",
        "Wingdings",
        "Wingdings 2",
        "Wingdings 3"};
            this.SelectFontDlg.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.SelectFontDlg.Location = new System.Drawing.Point(22, 29);
            this.SelectFontDlg.MaxFontSize = 2000F;
            this.SelectFontDlg.MaximizeBox = false;
            this.SelectFontDlg.MinimizeBox = false;
            this.SelectFontDlg.Name = "SelectFontDlg";
            this.SelectFontDlg.ShowEffects = true;
            this.SelectFontDlg.ShowInTaskbar = false;
            this.SelectFontDlg.ShowStrikeout = true;
            this.SelectFontDlg.ShowUnderline = true;
            this.SelectFontDlg.Text = "Font";
            this.SelectFontDlg.Visible = false;
            // 
            // btnDynText
            // 
            this.btnDynText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDynText.ContextMenu = this.dynTextCtxMenu;
            this.btnDynText.Image = ((System.Drawing.Image)(resources.GetObject("btnDynText.Image")));
            this.btnDynText.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDynText.Location = new System.Drawing.Point(569, 153);
            this.btnDynText.Name = "btnDynText";
            this.btnDynText.Size = new System.Drawing.Size(98, 23);
            this.btnDynText.TabIndex = 7;
            this.btnDynText.Text = "Dynamic text...";
            this.btnDynText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDynText.Click += new System.EventHandler(this.btnDynText_Click);
            // 
            // bntFont
            // 
            this.bntFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bntFont.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bntFont.Location = new System.Drawing.Point(569, 8);
            this.bntFont.Name = "bntFont";
            this.bntFont.Size = new System.Drawing.Size(98, 23);
            this.bntFont.TabIndex = 2;
            this.bntFont.Text = "Font...";
            this.bntFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bntFont.Click += new System.EventHandler(this.bntFont_Click);
            // 
            // bntFormat
            // 
            this.bntFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bntFormat.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bntFormat.Location = new System.Drawing.Point(569, 36);
            this.bntFormat.Name = "bntFormat";
            this.bntFormat.Size = new System.Drawing.Size(98, 23);
            this.bntFormat.TabIndex = 3;
            this.bntFormat.Text = "Format...";
            this.bntFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bntFormat.Click += new System.EventHandler(this.bntFormat_Click);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelCnlt);
            this.panelMain.Controls.Add(this.panelButtom);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(674, 246);
            this.panelMain.TabIndex = 0;
            // 
            // panelCnlt
            // 
            this.panelCnlt.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCnlt.Controls.Add(this.chkRightToLeft);
            this.panelCnlt.Controls.Add(this.chkTranspBackColor);
            this.panelCnlt.Controls.Add(this.btnBackColor);
            this.panelCnlt.Controls.Add(this.textCtl);
            this.panelCnlt.Controls.Add(this.btnForeColor);
            this.panelCnlt.Controls.Add(this.bntFont);
            this.panelCnlt.Controls.Add(this.btnDynText);
            this.panelCnlt.Controls.Add(this.bntFormat);
            this.panelCnlt.Location = new System.Drawing.Point(0, 0);
            this.panelCnlt.Name = "panelCnlt";
            this.panelCnlt.Size = new System.Drawing.Size(674, 205);
            this.panelCnlt.TabIndex = 0;
            // 
            // chkRightToLeft
            // 
            this.chkRightToLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkRightToLeft.Location = new System.Drawing.Point(8, 176);
            this.chkRightToLeft.Name = "chkRightToLeft";
            this.chkRightToLeft.Size = new System.Drawing.Size(552, 24);
            this.chkRightToLeft.TabIndex = 1;
            this.chkRightToLeft.Text = "Right-To-Left";
            this.chkRightToLeft.CheckedChanged += new System.EventHandler(this.chkRightToLeft_CheckedChanged);
            // 
            // chkTranspBackColor
            // 
            this.chkTranspBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkTranspBackColor.Location = new System.Drawing.Point(569, 120);
            this.chkTranspBackColor.Name = "chkTranspBackColor";
            this.chkTranspBackColor.Size = new System.Drawing.Size(98, 24);
            this.chkTranspBackColor.TabIndex = 6;
            this.chkTranspBackColor.Text = "Transparent";
            this.chkTranspBackColor.CheckedChanged += new System.EventHandler(this.chkTranspBackColor_CheckedChanged);
            // 
            // btnBackColor
            // 
            this.btnBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBackColor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBackColor.Location = new System.Drawing.Point(569, 92);
            this.btnBackColor.Name = "btnBackColor";
            this.btnBackColor.Size = new System.Drawing.Size(98, 23);
            this.btnBackColor.TabIndex = 5;
            this.btnBackColor.Text = "Back color...";
            this.btnBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
            // 
            // btnForeColor
            // 
            this.btnForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnForeColor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnForeColor.Location = new System.Drawing.Point(569, 64);
            this.btnForeColor.Name = "btnForeColor";
            this.btnForeColor.Size = new System.Drawing.Size(98, 23);
            this.btnForeColor.TabIndex = 4;
            this.btnForeColor.Text = "Text color...";
            this.btnForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnForeColor.Click += new System.EventHandler(this.btnForeColor_Click);
            // 
            // panelButtom
            // 
            this.panelButtom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButtom.Controls.Add(this.btnOK);
            this.panelButtom.Controls.Add(this.btnCancel);
            this.panelButtom.Location = new System.Drawing.Point(0, 205);
            this.panelButtom.Name = "panelButtom";
            this.panelButtom.Size = new System.Drawing.Size(674, 42);
            this.panelButtom.TabIndex = 1;
            this.panelButtom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtom_Paint);
            // 
            // AddTextDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(674, 246);
            this.Controls.Add(this.panelMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(682, 258);
            this.Name = "AddTextDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text";
            this.Load += new System.EventHandler(this.AddTextDialog_Load);
            this.panelMain.ResumeLayout(false);
            this.panelCnlt.ResumeLayout(false);
            this.panelCnlt.PerformLayout();
            this.panelButtom.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public bool AllowEmptyText
        {
            set { m_allowEmpty = value; }
            get { return m_allowEmpty; }
        }

        /// <summary>
        /// Turns stored line breaks into editable ones, e.g. stored A\nB (backslash, n) shows as A,
        /// CR LF, B in the text box.
        /// </summary>
        private string ToVisibleText(string source)
        {
            return source.Replace(_delim, _standart_delim);
        }

        /// <summary>
        /// Inverse of ToVisibleText, applied on OK so line breaks typed in the box are stored as
        /// backslash-n.
        /// </summary>
        private string FromVisibleText(string source)
        {
            return source.Replace(_standart_delim, _delim);
        }

        private void AddTextDialog_Load(object sender, System.EventArgs e)
        {
            this.Icon = Win32Api.Shell.ShAppIcon;

            if (!EnableText)
            {
                // Layout is suspended on the form and both panels so the moves below are applied
                // in one pass.
                this.SuspendLayout();
                panelMain.SuspendLayout();
                panelCnlt.SuspendLayout();
                // Cleared first so the designer minimum does not block the smaller client size set
                // below; it is set again to the new size at the end.
                this.MinimumSize = System.Drawing.Size.Empty;
                this.bntFont.Visible = this.chkRightToLeft.Visible = this.chkTranspBackColor.Visible = false;
                // Each button moves up into the slot of the one above it, filling the top slot of
                // the hidden font button: dynamic text to y 92, back colour to 64, text colour to
                // 36, format to 8.
                this.btnDynText.Location = this.btnBackColor.Location;
                this.btnBackColor.Location = this.btnForeColor.Location;
                this.btnForeColor.Location = this.bntFormat.Location;
                this.bntFormat.Location = this.bntFont.Location;
                // The text box now ends where the dynamic text button does: (92 + 23) - 8 = 107
                // pixels high. The panel then gets 107 + 2 * 8 = 123 and the client area 123 + 42
                // = 165.
                textCtl.Size = new Size(textCtl.Width, this.btnDynText.Bottom - this.bntFormat.Top);
                panelCnlt.Size = new Size(panelCnlt.Width, textCtl.Height + 2 * textCtl.Top);
                panelButtom.Location = new Point(panelButtom.Left, panelCnlt.Bottom);
                ClientSize = panelMain.Size = new Size(panelCnlt.Width, panelCnlt.Height + panelButtom.Height);
                this.MinimumSize = Size;

                panelCnlt.ResumeLayout(false);
                panelMain.ResumeLayout(false);
                this.ResumeLayout(false);
            }

            if (EnableText)
            {
                // Text that is not empty keeps its saved direction. New text takes its direction
                // from the current input language, and that direction is also written back to the
                // element.
                if (m_textEl.Text != String.Empty)
                {
                    chkRightToLeft.Checked = m_textEl.RightToLeft;
                }
                else
                {
                    chkRightToLeft.Checked = m_textEl.RightToLeft = LangUtility.IsRTLDirectionCutlture(InputLanguage.CurrentInputLanguage.Culture);
                }
                textCtl.RightToLeft = chkRightToLeft.Checked ? RightToLeft.Yes : RightToLeft.No;
            }
            
            btnDynText.Enabled = m_allowDynamicText;

            m_textCtlH = textCtl.Height;
            textCtl.Text = ToVisibleText(m_textEl.Text);
            textCtl.Font = m_textEl.Font;
            DrawButtonImage(btnForeColor, m_textEl.ForeColor);

            // A barcode cannot have a transparent background here. The checkbox is disabled, and a
            // missing colour is replaced by the text box background, which is also stored on the
            // element.
            chkTranspBackColor.Enabled = !m_textEl.Barcode;
            if (chkTranspBackColor.Enabled)
            {
                // The assignment sets the checkbox from the element, with both transparent and
                // empty counting as transparent; in that case the swatch is drawn blank.
                if (!(chkTranspBackColor.Checked = m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty))
                    DrawButtonImage(btnBackColor, m_textEl.BackColor);
                else
                    DrawButtonImage(btnBackColor, Color.Empty);
            }
            else
            {
                chkTranspBackColor.Checked = false;
                if (m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty)
                    DrawButtonImage(btnBackColor, m_textEl.BackColor = textCtl.BackColor);
                else
                    DrawButtonImage(btnBackColor, m_textEl.BackColor);
            }

            // Set generic text info
            CheckFont(false);

            // Attach dynTextMenu Click Events
            for (int i = 0; i < dynTextCtxMenu.MenuItems.Count - 1; i++)
            {
                // The outer loop stops before the last top-level item, the segment item, which has
                // its own click handler and no sub-items. Every sub-item of the other groups is
                // routed to AddDynText_Click.
                MenuItem mnu = dynTextCtxMenu.MenuItems[i];
                for (int j = 0; j < mnu.MenuItems.Count; j++)
                {
                    MenuItem dynMnu = mnu.MenuItems[j];
                    dynMnu.Click += new System.EventHandler(this.AddDynText_Click);
                }
            }

            // Handlers are attached before the menu is trimmed, so the order number item kept here
            // still inserts its token.
            if (m_use_template_maker_menu)
            {
                dynTextCtxMenu.MenuItems.Clear();
                dynTextCtxMenu.MenuItems.Add(this.miOrderNumber);
            }
            else
            {
                // With the full menu kept, only the image and segment placeholders are hidden.
                imagesDynTextMnu.Visible = segmentDynTextMnu.Visible = false;
            }
            ActiveControl = textCtl;
        }

        private void btnDynText_Click(object sender, System.EventArgs e)
        {
            // Button coordinates are relative to panelCnlt, which sits at the form origin inside
            // panelMain, so they serve as form coordinates and the menu opens just under the
            // button.
            dynTextCtxMenu.Show(this, new Point(btnDynText.Left, btnDynText.Top + btnDynText.Height));
        }

        /// <summary>
        /// Runs FontUtil.CheckFont on the current text with the element's font. The check receives
        /// the font by ref, so whatever it hands back is stored on the element. The method returns
        /// the check's result.
        /// </summary>
        private bool CheckFont(bool showMessage)
        {
            Font curFont = m_textEl.Font;
            bool result = FontUtil.CheckFont(textCtl.Text, ref curFont, m_fonts, showMessage);
            m_textEl.Font = curFont;
            return result;
        }

        private void bntFont_Click(object sender, System.EventArgs e)
        {
            CheckFont(false);

            SelectFontDlg.Font = m_textEl.Font;
            SelectFontDlg.ShowStrikeout = false;
            SelectFontDlg.StartPosition = FormStartPosition.CenterScreen;
            if (m_fonts != null)
                SelectFontDlg.FontFamilyNameArrList = m_fonts;

            // Reopens the picker until the user cancels or the chosen font passes the check. An
            // exception from the picker is shown in a message box, and the picker opens again.
            while (true)
            {
                try
                {
                    if (SelectFontDlg.ShowDialog() == DialogResult.Cancel)
                        return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Global.Text(2));
                    continue;
                }
                m_textEl.Font = SelectFontDlg.Font;
                
                if (CheckFont(true))
                {
                    // The text box takes on the new font only once the check passes.
                    textCtl.Font = m_textEl.Font;
                    break;
                }
            }
        }

        private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                e.Graphics.DrawString(textCtl.Text, textCtl.Font, new SolidBrush(m_textEl.ForeColor), new Point(0, 0), new StringFormat(StringFormatFlags.NoFontFallback));
            }
            catch (System.Exception ex) 
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            string text = FromVisibleText(textCtl.Text);

            // Line breaks are removed before trimming, so text made only of blank lines counts as
            // empty.
            if (text.Replace(_delim, String.Empty).Trim() == String.Empty && !m_allowEmpty)
            {
                MessageBox.Show("Please enter the text.", "error");
                return;
            }
            if (!EnableText)
                m_textEl.Barcode = true;
            m_textEl.Text = text;
            m_textEl.RightToLeft = chkRightToLeft.Checked;
            // A transparent background is stored as Color.Empty.
            if (chkTranspBackColor.Checked)
                m_textEl.BackColor = Color.Empty;
            // Setting DialogResult closes the modal form. OK has no DialogResult of its own, so a
            // rejected empty text leaves the form open.
            DialogResult = DialogResult.OK;
        }

        private void AddDynText_Click(object sender, System.EventArgs e)
        {
            string txt = ((MenuItem)sender).Text;
            AddDynText(txt);
        }

        /// <summary>
        /// Inserts a placeholder at the caret. The token is the part between the last opening and
        /// the last closing parenthesis, e.g. "Order number (%order)" gives [%order]; with no
        /// parentheses the whole text is bracketed. The menu caption is the source, so a caption
        /// must keep its token in its final parentheses.
        /// </summary>
        private void AddDynText(string text)
        {
            int brace = text.LastIndexOf("(");
            int brace2 = text.LastIndexOf(")");
            if (brace > -1 && brace2 > -1)
                text = text.Substring(brace + 1, brace2 - brace - 1);

            string dynText = "[" + text + "]";
            // The token goes in at SelectionStart without replacing any selection, and the caret
            // is then placed just after it.
            int selPos = textCtl.SelectionStart;
            textCtl.Text = textCtl.Text.Insert(selPos, dynText);
            
            textCtl.Focus();
            textCtl.SelectionStart = selPos + dynText.Length;
            textCtl.SelectionLength = 0;
        }

        /// <summary>
        /// Draws a colour swatch on a 14 by 14 bitmap that is created on first use and reused after
        /// that. It is filled with the colour and framed in black, with the frame size reduced by
        /// the pen width (14 - 1 = 13) so the right and bottom edges fall inside the bitmap.
        /// Refresh repaints the button because the image changed in place.
        /// </summary>
        private void DrawButtonImage(Button button, Color color)
        {
            if (button.Image == null)
                button.Image = new Bitmap(14, 14);

            using (Graphics g = Graphics.FromImage(button.Image))
            {
                g.Clear(color);
                g.DrawRectangle(Pens.Black, 0, 0, button.Image.Width - Pens.Black.Width, button.Image.Height - Pens.Black.Width);
            }
            button.Refresh();
        }

        private void SetForeColor()
        {
            // The picker starts at the element's colour, and only a confirmed choice is stored and
            // drawn.
            SelectColorDlg.Color = m_textEl.ForeColor;
            if (SelectColorDlg.ShowDialog() == DialogResult.OK)
                DrawButtonImage(btnForeColor, m_textEl.ForeColor = SelectColorDlg.Color);
        }

        private void SetBackColor()
        {
            // With no background on the element, the picker starts at the text box background.
            SelectColorDlg.Color = (m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty) ?
                textCtl.BackColor : m_textEl.BackColor;
            if (SelectColorDlg.ShowDialog() == DialogResult.OK)
                DrawButtonImage(btnBackColor, m_textEl.BackColor = SelectColorDlg.Color);
        }

        /// <summary>
        /// Opens the segment placeholder picker. Its m_dynText result goes through the same
        /// parenthesis parsing as menu captions. Without a database the item does nothing.
        /// </summary>
        private void segmentDynTextMnu_Click(object sender, System.EventArgs e)
        {
            if (m_database != null)
            {
                SegmentDynTextDlg dlg = new SegmentDynTextDlg(m_database, m_segment_name,
                    m_allowClassContent, m_allowPersonContent);
                dlg.Icon = Icon;
                if (dlg.ShowDialog() == DialogResult.Cancel)
                    return;
                AddDynText(dlg.m_dynText);
            }
        }

        /// <summary>
        /// TextFormatDlg gets the same element and edits it directly. Afterwards the colour
        /// swatches and the transparency checkbox are read again from the shared element.
        /// </summary>
        private void bntFormat_Click(object sender, System.EventArgs e)
        {
            using (TextFormatDlg textDlg = new TextFormatDlg())
            {
                textDlg.EnableBarcode = EnableBarcode;
                textDlg.EnableText = EnableText;
                textDlg.m_textEl = m_textEl;
                textDlg.TranspBackColor = chkTranspBackColor.Checked;
                textDlg.ShowDialog();
            }
            DrawButtonImage(btnForeColor, m_textEl.ForeColor);
            chkTranspBackColor.Enabled = !m_textEl.Barcode;
            if (chkTranspBackColor.Enabled)
            {
                if (!(chkTranspBackColor.Checked = m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty))
                    DrawButtonImage(btnBackColor, m_textEl.BackColor);
            }
            else
            {
                chkTranspBackColor.Checked = false;
                if (m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty)
                    DrawButtonImage(btnBackColor, m_textEl.BackColor = textCtl.BackColor);
                else
                    DrawButtonImage(btnBackColor, m_textEl.BackColor);
            }
        }

        /// <summary>
        /// Draws an etched separator along the top of the button panel: a dark line at y =
        /// borderWidth and a light one at 2 * borderWidth, e.g. rows 1 and 2 for a one-pixel
        /// border.
        /// </summary>
        private void panelButtom_Paint(object sender, PaintEventArgs e)
        {
            Color lightColor = ControlPaint.Light(SystemColors.Control);
            Color darkColor = ControlPaint.DarkDark(SystemColors.Control);

            int borderWidth = SystemInformation.BorderSize.Width;

            using (Pen darkPen = new Pen(darkColor, borderWidth))
                e.Graphics.DrawLine(darkPen, 0, borderWidth, panelButtom.Width, borderWidth);
            using (Pen lightPen = new Pen(lightColor, borderWidth))
                e.Graphics.DrawLine(lightPen, 0, 2 * borderWidth, panelButtom.Width, 2 * borderWidth);
        }

        private void btnBackColor_Click(object sender, System.EventArgs e)
        {
            SetBackColor();
        }

        private void btnForeColor_Click(object sender, System.EventArgs e)
        {
            SetForeColor();
        }

        /// <summary>
        /// The assignment enables the back colour button only while transparency is off. Turning it
        /// off with no colour set adopts the text box background, so the element and swatch hold a
        /// real colour. Turning it on only blanks the swatch, and OK then clears the element's
        /// colour.
        /// </summary>
        private void chkTranspBackColor_CheckedChanged(object sender, System.EventArgs e)
        {
            if (btnBackColor.Enabled = !chkTranspBackColor.Checked)
            {
                if (m_textEl.BackColor == Color.Transparent || m_textEl.BackColor == Color.Empty)
                    m_textEl.BackColor = textCtl.BackColor;
                DrawButtonImage(btnBackColor, m_textEl.BackColor);
            }
            else
            {
                DrawButtonImage(btnBackColor, Color.Empty);
            }
        }

        private void chkRightToLeft_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only the text box follows the checkbox here; the element takes the value on OK.
            textCtl.RightToLeft = chkRightToLeft.Checked ? RightToLeft.Yes : RightToLeft.No;
        }
    }
}
