/*
 * The control layout of the album type wizard: four tab pages (general, print, external covers,
 * template set) over Back, Next, Finish and Cancel. The pages are added in that order, so the print
 * page is index 1 and the external covers page, which saddle stitch products remove, is index 2.
 * Every control is named after its field, so SetDialogTexts finds its translated text.
 */
using System.Drawing;
using System.Windows.Forms;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form
	{
		private static TextBox ReadOnlyBox(TextBox box)
		{
			box.ReadOnly = true;
			box.BackColor = SystemColors.Control;
			return box;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();

			this.tabControl1 = Place(new AlbumMaker.Controls.MirroredTabControl(), this, "tabControl1", "", 8, 8, 744, 540);
			this.tabPage1 = new AlbumMaker.Controls.MirroredTabPage();
			this.tabPage2 = new AlbumMaker.Controls.MirroredTabPage();
			this.tabPage3 = new AlbumMaker.Controls.MirroredTabPage();
			this.tabPage4 = new AlbumMaker.Controls.MirroredTabPage();
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Text = "General";
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Text = "Covers";
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Text = "Print";
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Text = "Template Set";
			this.tabControl1.TabPages.Add(this.tabPage1);
			this.tabControl1.TabPages.Add(this.tabPage3);
			this.tabControl1.TabPages.Add(this.tabPage2);
			this.tabControl1.TabPages.Add(this.tabPage4);
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);

			this.btnBack = Place(new Button(), this, "btnBack", "< Back", 430, 558, 75, 25);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.btnNext = Place(new Button(), this, "btnNext", "Next >", 510, 558, 75, 25);
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			this.btnFinish = Place(new Button(), this, "btnFinish", "Finish", 590, 558, 75, 25);
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			this.btnCancel = Place(new Button(), this, "btnCancel", "Cancel", 670, 558, 75, 25);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

			#region tabPage1: general
			this.label1 = Place(new Label(), tabPage1, "label1", "Name:", 8, 12, 140, 16);
			this.albumNameCtl = Place(new TextBox(), tabPage1, "albumNameCtl", "", 150, 8, 180, 20);
			this.albumNameCtl.KeyPress += new KeyPressEventHandler(this.albumNameCtl_KeyPress);
			this.label2 = Place(new Label(), tabPage1, "label2", "Description:", 8, 38, 140, 16);
			this.albumDescCtl = Place(new TextBox(), tabPage1, "albumDescCtl", "", 150, 34, 180, 20);
			this.label7 = Place(new Label(), tabPage1, "label7", "Category:", 8, 64, 140, 16);
			this.categoryCtl = Place(new ComboBox(), tabPage1, "categoryCtl", "", 150, 60, 180, 21);
			this.label26 = Place(new Label(), tabPage1, "label26", "Product type:", 8, 90, 140, 16);
			this.productTypeCtl = Place(new ComboBox(), tabPage1, "productTypeCtl", "", 150, 86, 180, 21);
			this.productTypeCtl.DropDownStyle = ComboBoxStyle.DropDownList;
			this.productTypeCtl.SelectedValueChanged += new System.EventHandler(this.productTypeCtl_SelectedValueChanged);
			this.label6 = Place(new Label(), tabPage1, "label6", "Backgrounds:", 8, 116, 140, 16);
			this.backGroundFolderCtl = Place(new ComboBox(), tabPage1, "backGroundFolderCtl", "", 150, 112, 180, 21);
			this.backGroundFolderCtl.DropDownStyle = ComboBoxStyle.DropDownList;
			this.label5 = Place(new Label(), tabPage1, "label5", "Minimum pages:", 8, 142, 140, 16);
			this.minNumPagesCtl = Place(new TextBox(), tabPage1, "minNumPagesCtl", "", 150, 138, 60, 20);
			this.label14 = Place(new Label(), tabPage1, "label14", "Maximum pages:", 8, 168, 140, 16);
			this.maxNumPagesCtl = Place(new TextBox(), tabPage1, "maxNumPagesCtl", "", 150, 164, 60, 20);
			this.label15 = Place(new Label(), tabPage1, "label15", "Pages per sheet:", 8, 194, 140, 16);
			this.pagesPerSheetCtl = Place(new TextBox(), tabPage1, "pagesPerSheetCtl", "1", 150, 190, 60, 20);
			this.label10 = Place(new Label(), tabPage1, "label10", "Minimum quantity:", 8, 220, 140, 16);
			this.textBox1 = Place(new TextBox(), tabPage1, "textBox1", "1", 150, 216, 60, 20);
			this.label16 = Place(new Label(), tabPage1, "label16", "Quantity increment:", 8, 246, 140, 16);
			this.textBox2 = Place(new TextBox(), tabPage1, "textBox2", "1", 150, 242, 60, 20);
			foreach (TextBox numberBox in new TextBox[] { minNumPagesCtl, maxNumPagesCtl, pagesPerSheetCtl, textBox1, textBox2 })
				numberBox.KeyPress += new KeyPressEventHandler(this.minNumPagesCtl_KeyPress);
			this.rightLeftCtl = Place(new CheckBox(), tabPage1, "rightLeftCtl", "Right to left album", 8, 272, 320, 20);
			this.checkBox1 = Place(new CheckBox(), tabPage1, "checkBox1", "Hide template sets from the end user", 8, 296, 320, 20);
			this.btnEditFinishing = Place(new Button(), tabPage1, "btnEditFinishing", "Finishing...", 8, 324, 140, 25);
			this.btnEditFinishing.Click += new System.EventHandler(this.btnEditFinishing_Click);
			this.label19 = Place(new Label(), tabPage1, "label19", "Album picture:", 8, 364, 140, 16);
			this.albumImageCtl = Place(new PictureBox(), tabPage1, "albumImageCtl", "", 150, 360, 180, 135);
			this.albumImageCtl.BorderStyle = BorderStyle.FixedSingle;
			this.albumImageCtl.SizeMode = PictureBoxSizeMode.Zoom;
			this.albumImageCtl.Cursor = Cursors.Hand;
			this.albumImageCtl.Click += new System.EventHandler(this.albumImage_Click);

			this.editingModeGroup = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage1, "editingModeGroup", "Editing mode", 346, 8, 382, 250);
			this.doublePageWithBack = Place(new RadioButton(), editingModeGroup, "doublePageWithBack", "Double page with transparent back", 8, 20, 220, 20);
			this.doublePageWithoutBack = Place(new RadioButton(), editingModeGroup, "doublePageWithoutBack", "Double page", 8, 44, 220, 20);
			this.singlePageWithBack = Place(new RadioButton(), editingModeGroup, "singlePageWithBack", "Single page with back", 8, 68, 220, 20);
			this.singlePageWithoutBack = Place(new RadioButton(), editingModeGroup, "singlePageWithoutBack", "Single page", 8, 92, 220, 20);
			foreach (RadioButton mode in new RadioButton[] { doublePageWithBack, doublePageWithoutBack, singlePageWithBack, singlePageWithoutBack })
				mode.CheckedChanged += new System.EventHandler(this.editType_CheckedChanged);
			this.editingModePicture = Place(new PictureBox(), editingModeGroup, "editingModePicture", "", 232, 18, 142, 224);
			this.editingModePicture.SizeMode = PictureBoxSizeMode.Zoom;
			#endregion

			#region tabPage3: print
			this.groupBox1 = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage3, "groupBox1", "Pages", 8, 8, 360, 300);
			this.label3 = Place(new Label(), groupBox1, "label3", "Print size:", 8, 22, 100, 16);
			this.printPageSize = ReadOnlyBox(Place(new TextBox(), groupBox1, "printPageSize", "", 110, 18, 180, 20));
			this.btnSelectPagePrintSize = Place(new Button(), groupBox1, "btnSelectPagePrintSize", "...", 296, 17, 56, 22);
			this.btnSelectPagePrintSize.Click += new System.EventHandler(this.btnSelectPagePrintSize_Click);
			this.label4 = Place(new Label(), groupBox1, "label4", "Page size:", 8, 48, 100, 16);
			this.editPageSizeW = ReadOnlyBox(Place(new TextBox(), groupBox1, "editPageSizeW", "", 110, 44, 110, 20));
			this.label20 = Place(new Label(), groupBox1, "label20", "X", 224, 48, 14, 16);
			this.editPageSizeH = ReadOnlyBox(Place(new TextBox(), groupBox1, "editPageSizeH", "", 240, 44, 80, 20));
			this.btnMarginsSettings = Place(new Button(), groupBox1, "btnMarginsSettings", "Margins...", 8, 74, 110, 25);
			this.btnMarginsSettings.Click += new System.EventHandler(this.btnMarginsSettings_Click);
			this.btnCutMarksSettings = Place(new Button(), groupBox1, "btnCutMarksSettings", "Cut marks...", 122, 74, 110, 25);
			this.btnCutMarksSettings.Click += new System.EventHandler(this.btnCutMarksSettings_Click);
			this.btnTextSettings = Place(new Button(), groupBox1, "btnTextSettings", "Margin text...", 236, 74, 110, 25);
			this.btnTextSettings.Click += new System.EventHandler(this.btnTextSettings_Click);
			this.innerSafeAreaBtn = Place(new Button(), groupBox1, "innerSafeAreaBtn", "Safe area...", 8, 104, 110, 25);
			this.innerSafeAreaBtn.Click += new System.EventHandler(this.innerSafeAreaBtn_Click);
			this.CutToHalfYN = Place(new CheckBox(), groupBox1, "CutToHalfYN", "Cut to half", 122, 106, 220, 20);
			this.CutToHalfYN.CheckedChanged += new System.EventHandler(this.CutToHalfYN_CheckedChanged);
			this.panel1 = Place(new Panel(), groupBox1, "panel1", "", 8, 136, 344, 156);
			this.previewCtl = Place(new PictureBox(), panel1, "previewCtl", "", 0, 0, 344, 156);
			this.previewCtl.Paint += new PaintEventHandler(this.previewCtl_Paint);
			this.previewLeftCtl = Place(new PictureBox(), panel1, "previewLeftCtl", "", 0, 0, 172, 156);
			this.previewLeftCtl.Paint += new PaintEventHandler(this.previewLeftCtl_Paint);
			this.previewRightCtl = Place(new PictureBox(), panel1, "previewRightCtl", "", 172, 0, 172, 156);
			this.previewRightCtl.Paint += new PaintEventHandler(this.previewRightCtl_Paint);

			this.groupBox2 = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage3, "groupBox2", "Hot folders", 8, 314, 360, 196);
			this.label8 = Place(new Label(), groupBox2, "label8", "Pages:", 8, 22, 80, 16);
			this.hotFolderCtl = Place(new TextBox(), groupBox2, "hotFolderCtl", "", 90, 18, 200, 20);
			this.selectHotFolderBtn = Place(new Button(), groupBox2, "selectHotFolderBtn", "...", 296, 17, 56, 22);
			this.selectHotFolderBtn.Click += new System.EventHandler(this.btnSelectHotFolder_Click);
			this.label9 = Place(new Label(), groupBox2, "label9", "Cover:", 8, 48, 80, 16);
			this.hotFolderCoverCtl = Place(new TextBox(), groupBox2, "hotFolderCoverCtl", "", 90, 44, 200, 20);
			this.selectHotFolderCoverBtn = Place(new Button(), groupBox2, "selectHotFolderCoverBtn", "...", 296, 43, 56, 22);
			this.selectHotFolderCoverBtn.Click += new System.EventHandler(this.btnSelectHotFolderCover_Click);
			this.backCoverHotFolderLabelCtl = Place(new Label(), groupBox2, "backCoverHotFolderLabelCtl", "Back cover:", 8, 74, 80, 16);
			this.hotFolderbackCoverCtl = Place(new TextBox(), groupBox2, "hotFolderbackCoverCtl", "", 90, 70, 200, 20);
			this.selectHotFolderBackCoverBtn = Place(new Button(), groupBox2, "selectHotFolderBackCoverBtn", "...", 296, 69, 56, 22);
			this.selectHotFolderBackCoverBtn.Click += new System.EventHandler(this.btnSelectHotFolderBackCover_Click);
			this.separateBackCoverPdfCtl = Place(new CheckBox(), groupBox2, "separateBackCoverPdfCtl", "Separate back cover PDF", 8, 98, 340, 20);
			this.chkSaddleStitchSeparateCover = Place(new CheckBox(), groupBox2, "chkSaddleStitchSeparateCover", "Separate cover", 8, 122, 340, 20);
			this.chkSaddleStitchSeparateCover.Visible = false;

			this.grpPrintableCover = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage3, "grpPrintableCover", "Printable cover", 376, 8, 352, 502);
			this.NonPrintableCoverYN = Place(new RadioButton(), grpPrintableCover, "NonPrintableCoverYN", "Non printable cover", 8, 18, 200, 20);
			this.spiralCoverYN = Place(new RadioButton(), grpPrintableCover, "spiralCoverYN", "Spiral cover", 8, 40, 200, 20);
			this.dynamicSpineYN = Place(new RadioButton(), grpPrintableCover, "dynamicSpineYN", "Dynamic spine cover", 8, 62, 200, 20);
			this.radioButton1 = Place(new RadioButton(), grpPrintableCover, "radioButton1", "Multi part cover", 8, 84, 200, 20);
			foreach (RadioButton coverType in new RadioButton[] { NonPrintableCoverYN, spiralCoverYN, dynamicSpineYN, radioButton1 })
				coverType.CheckedChanged += new System.EventHandler(this.CoverType_CheckedChanged);
			this.dynamicSpinePic = Place(new PictureBox(), grpPrintableCover, "dynamicSpinePic", "", 216, 16, 128, 88);
			this.dynamicSpinePic.SizeMode = PictureBoxSizeMode.Zoom;
			this.label11 = Place(new Label(), grpPrintableCover, "label11", "Print size:", 8, 114, 90, 16);
			this.printCover = ReadOnlyBox(Place(new TextBox(), grpPrintableCover, "printCover", "", 100, 110, 180, 20));
			this.btnSelectCover = Place(new Button(), grpPrintableCover, "btnSelectCover", "...", 286, 109, 56, 22);
			this.btnSelectCover.Click += new System.EventHandler(this.btnSelectCover_Click);
			this.label12 = Place(new Label(), grpPrintableCover, "label12", "Width:", 8, 140, 90, 16);
			this.coverSizeWidth = ReadOnlyBox(Place(new TextBox(), grpPrintableCover, "coverSizeWidth", "", 100, 136, 180, 20));
			this.label13 = Place(new Label(), grpPrintableCover, "label13", "Height:", 8, 166, 90, 16);
			this.coverSizeHeight = ReadOnlyBox(Place(new TextBox(), grpPrintableCover, "coverSizeHeight", "", 100, 162, 180, 20));
			this.coverMarginBtn = Place(new Button(), grpPrintableCover, "coverMarginBtn", "Cover size...", 8, 192, 106, 25);
			this.coverMarginBtn.Click += new System.EventHandler(this.coverMarginBtn_Click);
			this.coverMarginTextBtn = Place(new Button(), grpPrintableCover, "coverMarginTextBtn", "Margin text...", 118, 192, 106, 25);
			this.coverMarginTextBtn.Click += new System.EventHandler(this.coverMarginTextBtn_Click);
			this.coverSafeAreaBtn = Place(new Button(), grpPrintableCover, "coverSafeAreaBtn", "Safe area...", 228, 192, 106, 25);
			this.coverSafeAreaBtn.Click += new System.EventHandler(this.coverSafeAreaBtn_Click);
			this.btnCoverMark = Place(new Button(), grpPrintableCover, "btnCoverMark", "Cover marks...", 8, 222, 106, 25);
			this.btnCoverMark.Click += new System.EventHandler(this.btnCoverMark_Click);
			this.coverCutToHalfCtl = Place(new CheckBox(), grpPrintableCover, "coverCutToHalfCtl", "Cut cover to half", 118, 224, 220, 20);
			this.coverCutToHalfCtl.Enabled = false;
			this.panel2 = Place(new Panel(), grpPrintableCover, "panel2", "", 8, 254, 336, 240);
			this.doubleCoverPreviewCtl = Place(new PictureBox(), panel2, "doubleCoverPreviewCtl", "", 0, 0, 336, 240);
			this.doubleCoverPreviewCtl.Paint += new PaintEventHandler(this.doubleCoverPreviewCtl_Paint);
			this.leftCoverPreviewCtl = Place(new PictureBox(), panel2, "leftCoverPreviewCtl", "", 0, 0, 168, 240);
			this.leftCoverPreviewCtl.Paint += new PaintEventHandler(this.leftCoverPreviewCtl_Paint);
			this.rightCoverPreviewCtl = Place(new PictureBox(), panel2, "rightCoverPreviewCtl", "", 168, 0, 168, 240);
			this.rightCoverPreviewCtl.Paint += new PaintEventHandler(this.rightCoverPreviewCtl_Paint);
			this.pictureBox1 = Place(new PictureBox(), panel2, "pictureBox1", "", 0, 0, 336, 240);
			this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
			#endregion

			#region tabPage2: external covers
			this.groupBox3 = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage2, "groupBox3", "Covers", 8, 8, 720, 502);
			this.externalCoverImageList = new ImageList(this.components);
			this.externalCoverImageList.ColorDepth = ColorDepth.Depth24Bit;
			this.externalCoverImageList.ImageSize = new Size(48, 48);
			this.externalCoverList = Place(new ListView(), groupBox3, "externalCoverList", "", 8, 20, 600, 474);
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader1.Text = "";
			this.columnHeader1.Width = 60;
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader2.Text = "Material";
			this.columnHeader2.Width = 250;
			this.columnHeader3 = new ColumnHeader();
			this.columnHeader3.Text = "Color";
			this.columnHeader3.Width = 250;
			this.externalCoverList.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
			this.externalCoverList.View = View.Details;
			this.externalCoverList.FullRowSelect = true;
			this.externalCoverList.HideSelection = false;
			this.externalCoverList.SmallImageList = this.externalCoverImageList;
			this.btnAddExternalCover = Place(new Button(), groupBox3, "btnAddExternalCover", "Add...", 616, 20, 96, 25);
			this.btnAddExternalCover.Click += new System.EventHandler(this.btnAddExternalCover_Click);
			this.btnDeleteExternalCover = Place(new Button(), groupBox3, "btnDeleteExternalCover", "Delete", 616, 50, 96, 25);
			this.btnDeleteExternalCover.Click += new System.EventHandler(this.btnDeleteExternalCover_Click);
			#endregion

			#region tabPage4: template set
			this.groupBox4 = Place(new AlbumMaker.Controls.MirroredGroupBox(), tabPage4, "groupBox4", "Template set", 8, 8, 720, 502);
			this.newTemplateYNCtl = Place(new RadioButton(), groupBox4, "newTemplateYNCtl", "New template set", 8, 20, 300, 20);
			this.newTemplateYNCtl.CheckedChanged += new System.EventHandler(this.newTemplateYNCtl_CheckedChanged);
			this.createTemplateFromYNCtl = Place(new RadioButton(), groupBox4, "createTemplateFromYNCtl", "Create template set from:", 8, 44, 300, 20);
			this.createTemplateFromYNCtl.CheckedChanged += new System.EventHandler(this.createTemplateFromYN_CheckedChanged);
			this.selectTemplateFrom = Place(new ComboBox(), groupBox4, "selectTemplateFrom", "", 28, 68, 280, 21);
			this.selectTemplateFrom.DropDownStyle = ComboBoxStyle.DropDownList;
			this.OnlyProportionalTemplatesYN = Place(new CheckBox(), groupBox4, "OnlyProportionalTemplatesYN", "Proportional template sets only", 28, 94, 280, 20);
			this.OnlyProportionalTemplatesYN.CheckedChanged += new System.EventHandler(this.OnlyProportionalTemplatesYN_CheckedChanged);
			this.templateStretchGrp = Place(new AlbumMaker.Controls.MirroredGroupBox(), groupBox4, "templateStretchGrp", "Page size change", 8, 124, 300, 100);
			this.strechYNCtl = Place(new RadioButton(), templateStretchGrp, "strechYNCtl", "Stretch", 8, 18, 280, 20);
			this.strechYNCtl.Checked = true;
			this.keepProportionsSameYNCtl = Place(new RadioButton(), templateStretchGrp, "keepProportionsSameYNCtl", "Keep proportions", 8, 42, 280, 20);
			this.placePictureInTheMiddleYNCtl = Place(new RadioButton(), templateStretchGrp, "placePictureInTheMiddleYNCtl", "Place in the middle", 8, 66, 280, 20);
			foreach (RadioButton stretch in new RadioButton[] { strechYNCtl, keepProportionsSameYNCtl, placePictureInTheMiddleYNCtl })
				stretch.CheckedChanged += new System.EventHandler(this.strechYNCtl_CheckedChanged);
			this.label17 = Place(new Label(), groupBox4, "label17", "Preview:", 320, 20, 200, 16);
			this.previewStretchPic = Place(new PictureBox(), groupBox4, "previewStretchPic", "", 320, 40, 300, 200);
			this.previewStretchPic.SizeMode = PictureBoxSizeMode.Zoom;
			#endregion

			// 
			// DefineAlbumTypeDLG
			// 
			this.AcceptButton = this.btnFinish;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(760, 592);
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(177)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DefineAlbumTypeDLG";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Album Type";
			this.Load += new System.EventHandler(this.DefineAlbumTypeDLG_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
