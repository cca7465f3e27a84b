// MainForm.cs
//


#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Collections.Generic;

using TelbeLia;
using TelbeLia.Controls;
using AlbumMaker.Controls;




#endregion Using directives

namespace AlbumMaker
{
	#region Class MainForm

	/// <summary>
	/// Main form of the album maker.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Member Variables


		private Color bgColor = Color.Blue;
		

		#endregion Member Variables


        

        //  NOTE: the following procedure is required by the Windows Form Designer.
        //      DO NOT modify it using the code editor.
        #region InitializeComponent

        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.button26 = new System.Windows.Forms.Button();
            this.button27 = new System.Windows.Forms.Button();
            this.button28 = new System.Windows.Forms.Button();
            this.menuItem45 = new System.Windows.Forms.MenuItem();
            this.imagesContextMenu = new System.Windows.Forms.ContextMenu();
            this.rightClickMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem25 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.menuItem26 = new System.Windows.Forms.MenuItem();
            this.menuItem27 = new System.Windows.Forms.MenuItem();
            this.menuItem28 = new System.Windows.Forms.MenuItem();
            this.menuItem30 = new System.Windows.Forms.MenuItem();
            this.menuItem31 = new System.Windows.Forms.MenuItem();
            this.menuItem33 = new System.Windows.Forms.MenuItem();
            this.menuItem34 = new System.Windows.Forms.MenuItem();
            this.menuItem35 = new System.Windows.Forms.MenuItem();
            this.menuItem36 = new System.Windows.Forms.MenuItem();
            this.menuItem37 = new System.Windows.Forms.MenuItem();
            this.menuItem38 = new System.Windows.Forms.MenuItem();
            this.menuItem39 = new System.Windows.Forms.MenuItem();
            this.menuItem40 = new System.Windows.Forms.MenuItem();
            this.menuItem41 = new System.Windows.Forms.MenuItem();
            this.menuItem42 = new System.Windows.Forms.MenuItem();
            this.menuItem43 = new System.Windows.Forms.MenuItem();
            this.menuItem44 = new System.Windows.Forms.MenuItem();
            this.menuItem46 = new System.Windows.Forms.MenuItem();
            this.menuItem47 = new System.Windows.Forms.MenuItem();
            this.menuItem48 = new System.Windows.Forms.MenuItem();
            this.menuItem49 = new System.Windows.Forms.MenuItem();
            this.menuItem50 = new System.Windows.Forms.MenuItem();
            this.menuItem51 = new System.Windows.Forms.MenuItem();
            this.menuItem52 = new System.Windows.Forms.MenuItem();
            this.menuItem53 = new System.Windows.Forms.MenuItem();
            this.menuItem54 = new System.Windows.Forms.MenuItem();
            this.menuItem55 = new System.Windows.Forms.MenuItem();
            this.menuItem56 = new System.Windows.Forms.MenuItem();
            this.menuItem57 = new System.Windows.Forms.MenuItem();
            this.menuItem58 = new System.Windows.Forms.MenuItem();
            this.menuItem59 = new System.Windows.Forms.MenuItem();
            this.menuItem60 = new System.Windows.Forms.MenuItem();
            this.menuItem61 = new System.Windows.Forms.MenuItem();
            this.menuItem62 = new System.Windows.Forms.MenuItem();
            this.menuItem63 = new System.Windows.Forms.MenuItem();
            this.menuItem64 = new System.Windows.Forms.MenuItem();
            this.menuItem65 = new System.Windows.Forms.MenuItem();
            this.menuItem66 = new System.Windows.Forms.MenuItem();
            this.menuItem67 = new System.Windows.Forms.MenuItem();
            this.menuItem68 = new System.Windows.Forms.MenuItem();
            this.menuItem69 = new System.Windows.Forms.MenuItem();
            this.menuItem70 = new System.Windows.Forms.MenuItem();
            this.menuItem71 = new System.Windows.Forms.MenuItem();
            this.menuItem72 = new System.Windows.Forms.MenuItem();
            this.menuItem73 = new System.Windows.Forms.MenuItem();
            this.menuItem74 = new System.Windows.Forms.MenuItem();
            this.menuItem75 = new System.Windows.Forms.MenuItem();
            this.menuItem76 = new System.Windows.Forms.MenuItem();
            this.menuItem77 = new System.Windows.Forms.MenuItem();
            this.menuItem78 = new System.Windows.Forms.MenuItem();
            this.menuItem79 = new System.Windows.Forms.MenuItem();
            this.menuItem80 = new System.Windows.Forms.MenuItem();
            this.menuItem81 = new System.Windows.Forms.MenuItem();
            this.menuItem82 = new System.Windows.Forms.MenuItem();
            this.menuItem83 = new System.Windows.Forms.MenuItem();
            this.menuItem84 = new System.Windows.Forms.MenuItem();
            this.menuItem85 = new System.Windows.Forms.MenuItem();
            this.menuItem86 = new System.Windows.Forms.MenuItem();
            this.menuItem87 = new System.Windows.Forms.MenuItem();
            this.menuItem88 = new System.Windows.Forms.MenuItem();
            this.menuItem89 = new System.Windows.Forms.MenuItem();
            this.menuItem90 = new System.Windows.Forms.MenuItem();
            this.menuItem91 = new System.Windows.Forms.MenuItem();
            this.menuItem92 = new System.Windows.Forms.MenuItem();
            this.menuItem93 = new System.Windows.Forms.MenuItem();
            this.menuItem94 = new System.Windows.Forms.MenuItem();
            this.menuItem95 = new System.Windows.Forms.MenuItem();
            this.menuItem96 = new System.Windows.Forms.MenuItem();
            this.menuItem97 = new System.Windows.Forms.MenuItem();
            this.menuItem98 = new System.Windows.Forms.MenuItem();
            this.menuItem99 = new System.Windows.Forms.MenuItem();
            this.menuItem100 = new System.Windows.Forms.MenuItem();
            this.menuItem101 = new System.Windows.Forms.MenuItem();
            this.menuItem102 = new System.Windows.Forms.MenuItem();
            this.menuItem103 = new System.Windows.Forms.MenuItem();
            this.menuItem104 = new System.Windows.Forms.MenuItem();
            this.menuItem105 = new System.Windows.Forms.MenuItem();
            this.menuItem106 = new System.Windows.Forms.MenuItem();
            this.menuItem107 = new System.Windows.Forms.MenuItem();
            this.menuItem108 = new System.Windows.Forms.MenuItem();
            this.menuItem109 = new System.Windows.Forms.MenuItem();
            this.menuItem110 = new System.Windows.Forms.MenuItem();
            this.menuItem111 = new System.Windows.Forms.MenuItem();
            this.menuItem112 = new System.Windows.Forms.MenuItem();
            this.menuItem113 = new System.Windows.Forms.MenuItem();
            this.menuItem114 = new System.Windows.Forms.MenuItem();
            this.menuItem115 = new System.Windows.Forms.MenuItem();
            this.menuItem116 = new System.Windows.Forms.MenuItem();
            this.menuItem117 = new System.Windows.Forms.MenuItem();
            this.menuItem118 = new System.Windows.Forms.MenuItem();
            this.menuItem119 = new System.Windows.Forms.MenuItem();
            this.menuItem120 = new System.Windows.Forms.MenuItem();
            this.menuItem121 = new System.Windows.Forms.MenuItem();
            this.menuItem122 = new System.Windows.Forms.MenuItem();
            this.menuItem123 = new System.Windows.Forms.MenuItem();
            this.menuItem124 = new System.Windows.Forms.MenuItem();
            this.menuItem125 = new System.Windows.Forms.MenuItem();
            this.menuItem126 = new System.Windows.Forms.MenuItem();
            this.menuItem127 = new System.Windows.Forms.MenuItem();
            this.menuItem128 = new System.Windows.Forms.MenuItem();
            this.menuItem129 = new System.Windows.Forms.MenuItem();
            this.menuItem130 = new System.Windows.Forms.MenuItem();
            this.menuItem131 = new System.Windows.Forms.MenuItem();
            this.menuItem132 = new System.Windows.Forms.MenuItem();
            this.menuItem133 = new System.Windows.Forms.MenuItem();
            this.menuItem134 = new System.Windows.Forms.MenuItem();
            this.menuItem135 = new System.Windows.Forms.MenuItem();
            this.menuItem136 = new System.Windows.Forms.MenuItem();
            this.menuItem137 = new System.Windows.Forms.MenuItem();
            this.menuItem138 = new System.Windows.Forms.MenuItem();
            this.menuItem139 = new System.Windows.Forms.MenuItem();
            this.menuItem140 = new System.Windows.Forms.MenuItem();
            this.menuItem141 = new System.Windows.Forms.MenuItem();
            this.menuItem142 = new System.Windows.Forms.MenuItem();
            this.menuItem143 = new System.Windows.Forms.MenuItem();
            this.menuItem144 = new System.Windows.Forms.MenuItem();
            this.menuItem145 = new System.Windows.Forms.MenuItem();
            this.menuItem146 = new System.Windows.Forms.MenuItem();
            this.menuItem147 = new System.Windows.Forms.MenuItem();
            this.menuItem148 = new System.Windows.Forms.MenuItem();
            this.menuItem149 = new System.Windows.Forms.MenuItem();
            this.menuItem150 = new System.Windows.Forms.MenuItem();
            this.menuItem151 = new System.Windows.Forms.MenuItem();
            this.menuItem152 = new System.Windows.Forms.MenuItem();
            this.menuItem153 = new System.Windows.Forms.MenuItem();
            this.menuItem154 = new System.Windows.Forms.MenuItem();
            this.menuItem155 = new System.Windows.Forms.MenuItem();
            this.menuItem156 = new System.Windows.Forms.MenuItem();
            this.menuItem157 = new System.Windows.Forms.MenuItem();
            this.menuItem158 = new System.Windows.Forms.MenuItem();
            this.menuItem159 = new System.Windows.Forms.MenuItem();
            this.menuItem160 = new System.Windows.Forms.MenuItem();
            this.menuItem161 = new System.Windows.Forms.MenuItem();
            this.menuItem162 = new System.Windows.Forms.MenuItem();
            this.menuItem163 = new System.Windows.Forms.MenuItem();
            this.menuItem164 = new System.Windows.Forms.MenuItem();
            this.menuItem165 = new System.Windows.Forms.MenuItem();
            this.menuItem166 = new System.Windows.Forms.MenuItem();
            this.menuItem167 = new System.Windows.Forms.MenuItem();
            this.menuItem168 = new System.Windows.Forms.MenuItem();
            this.menuItem169 = new System.Windows.Forms.MenuItem();
            this.menuItem170 = new System.Windows.Forms.MenuItem();
            this.menuItem171 = new System.Windows.Forms.MenuItem();
            this.menuItem172 = new System.Windows.Forms.MenuItem();
            this.menuItem173 = new System.Windows.Forms.MenuItem();
            this.menuItem174 = new System.Windows.Forms.MenuItem();
            this.menuItem175 = new System.Windows.Forms.MenuItem();
            this.menuItem176 = new System.Windows.Forms.MenuItem();
            this.menuItem177 = new System.Windows.Forms.MenuItem();
            this.menuItem178 = new System.Windows.Forms.MenuItem();
            this.menuItem179 = new System.Windows.Forms.MenuItem();
            this.menuItem180 = new System.Windows.Forms.MenuItem();
            this.menuItem181 = new System.Windows.Forms.MenuItem();
            this.menuItem182 = new System.Windows.Forms.MenuItem();
            this.menuItem183 = new System.Windows.Forms.MenuItem();
            this.menuItem184 = new System.Windows.Forms.MenuItem();
            this.menuItem185 = new System.Windows.Forms.MenuItem();
            this.menuItem186 = new System.Windows.Forms.MenuItem();
            this.menuItem187 = new System.Windows.Forms.MenuItem();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miFileNew = new System.Windows.Forms.MenuItem();
            this.miFileOpen = new System.Windows.Forms.MenuItem();
            this.miFileDelete = new System.Windows.Forms.MenuItem();
            this.miFileLoad = new System.Windows.Forms.MenuItem();
            this.miFileClose = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miFileSave = new System.Windows.Forms.MenuItem();
            this.miFileSaveAs = new System.Windows.Forms.MenuItem();
            this.miFileRefreshTSSample = new System.Windows.Forms.MenuItem();
            this.menuItemSep4 = new System.Windows.Forms.MenuItem();
            this.miFileExit = new System.Windows.Forms.MenuItem();
            this.miEdit = new System.Windows.Forms.MenuItem();
            this.miEditUndo = new System.Windows.Forms.MenuItem();
            this.miEditRedo = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.miEditCopy = new System.Windows.Forms.MenuItem();
            this.miEditPaste = new System.Windows.Forms.MenuItem();
            this.miEditClearSelected = new System.Windows.Forms.MenuItem();
            this.miEditDelete = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.miEditCopyBG = new System.Windows.Forms.MenuItem();
            this.miEditPasteBG = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecial = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialDesign = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialFrame = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialMask = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialEffect = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialOpacity = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAll = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllDesign = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllFrame = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllMask = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllEffect = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllOpacity = new System.Windows.Forms.MenuItem();
            this.miEditPasteSpecialAllBackground = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.miEditSelAll = new System.Windows.Forms.MenuItem();
            this.miView = new System.Windows.Forms.MenuItem();
            this.miViewHtmlPreview = new System.Windows.Forms.MenuItem();
            this.miViewReport = new System.Windows.Forms.MenuItem();
            this.miViewCustomerReport = new System.Windows.Forms.MenuItem();
            this.miCreateFlashPreview = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.miViewTemplates = new System.Windows.Forms.MenuItem();
            this.miViewCliparts = new System.Windows.Forms.MenuItem();
            this.miViewFrames = new System.Windows.Forms.MenuItem();
            this.miViewMasks = new System.Windows.Forms.MenuItem();
            this.miViewEffects = new System.Windows.Forms.MenuItem();
            this.miViewBG = new System.Windows.Forms.MenuItem();
            this.menuItem193 = new System.Windows.Forms.MenuItem();
            this.miZoom = new System.Windows.Forms.MenuItem();
            this.miZoomCurrent = new System.Windows.Forms.MenuItem();
            this.menuItem194 = new System.Windows.Forms.MenuItem();
            this.miZoomWholePage = new System.Windows.Forms.MenuItem();
            this.menuItem192 = new System.Windows.Forms.MenuItem();
            this.miZoom150 = new System.Windows.Forms.MenuItem();
            this.miZoom125 = new System.Windows.Forms.MenuItem();
            this.miZoom100 = new System.Windows.Forms.MenuItem();
            this.miZoom80 = new System.Windows.Forms.MenuItem();
            this.miZoom60 = new System.Windows.Forms.MenuItem();
            this.menuItem195 = new System.Windows.Forms.MenuItem();
            this.miZoomIn = new System.Windows.Forms.MenuItem();
            this.miZoomOut = new System.Windows.Forms.MenuItem();
            this.menuItem190 = new System.Windows.Forms.MenuItem();
            this.miZoomCustom = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.miViewLanguage = new System.Windows.Forms.MenuItem();
            this.miViewSkin = new System.Windows.Forms.MenuItem();
            this.miFormat = new System.Windows.Forms.MenuItem();
            this.miFormatImageSize = new System.Windows.Forms.MenuItem();
            this.miFormatImageSizeOrig = new System.Windows.Forms.MenuItem();
            this.miFormatImageSizeCrop = new System.Windows.Forms.MenuItem();
            this.miFormatImageSizeFill = new System.Windows.Forms.MenuItem();
            this.miFormatImageSizeFit = new System.Windows.Forms.MenuItem();
            this.miFormatImageSizeSetAsBG = new System.Windows.Forms.MenuItem();
            this.miFormatAlign = new System.Windows.Forms.MenuItem();
            this.miFormatAlignLeft = new System.Windows.Forms.MenuItem();
            this.miFormatAlignCenter = new System.Windows.Forms.MenuItem();
            this.miFormatAlignRight = new System.Windows.Forms.MenuItem();
            this.menuItem32 = new System.Windows.Forms.MenuItem();
            this.miFormatAlignTop = new System.Windows.Forms.MenuItem();
            this.miFormatAlignMiddle = new System.Windows.Forms.MenuItem();
            this.miFormatAlignBottom = new System.Windows.Forms.MenuItem();
            this.miFormatSameSize = new System.Windows.Forms.MenuItem();
            this.miFormatSameSizeW = new System.Windows.Forms.MenuItem();
            this.miFormatSameSizeH = new System.Windows.Forms.MenuItem();
            this.miFormatSameSizeB = new System.Windows.Forms.MenuItem();
            this.miFormatCenter = new System.Windows.Forms.MenuItem();
            this.miFormatCenterH = new System.Windows.Forms.MenuItem();
            this.miFormatCenterV = new System.Windows.Forms.MenuItem();
            this.miFormatCenterHDoublePage = new System.Windows.Forms.MenuItem();
            this.miFormatSpacing = new System.Windows.Forms.MenuItem();
            this.miFormatSpacingHEqual = new System.Windows.Forms.MenuItem();
            this.miFormatSpacingRemoveH = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.miFormatSpacingVEqual = new System.Windows.Forms.MenuItem();
            this.miFormatSpacingRemoveV = new System.Windows.Forms.MenuItem();
            this.miFormatOrder = new System.Windows.Forms.MenuItem();
            this.miFormatOrderToFront = new System.Windows.Forms.MenuItem();
            this.miFormatOrderToBack = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.miFormatOrderForward = new System.Windows.Forms.MenuItem();
            this.miFormatOrderBack = new System.Windows.Forms.MenuItem();
            this.miFormatRotate = new System.Windows.Forms.MenuItem();
            this.miFormatRotateRight = new System.Windows.Forms.MenuItem();
            this.miFormatRotateLeft = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.miFormatRotateRightSmall = new System.Windows.Forms.MenuItem();
            this.miFormatRotateLeftSmall = new System.Windows.Forms.MenuItem();
            this.miFormatFlip = new System.Windows.Forms.MenuItem();
            this.miFormatFlipHorisontal = new System.Windows.Forms.MenuItem();
            this.miFormatFlipVertical = new System.Windows.Forms.MenuItem();
            this.miDesign = new System.Windows.Forms.MenuItem();
            this.miDesignFrames = new System.Windows.Forms.MenuItem();
            this.miDesignFramesSet = new System.Windows.Forms.MenuItem();
            this.miDesignFramesRemove = new System.Windows.Forms.MenuItem();
            this.miDesignMasks = new System.Windows.Forms.MenuItem();
            this.miDesignMasksSet = new System.Windows.Forms.MenuItem();
            this.miDesignMasksRemove = new System.Windows.Forms.MenuItem();
            this.miDesignEffects = new System.Windows.Forms.MenuItem();
            this.miDesignEffectsSet = new System.Windows.Forms.MenuItem();
            this.miDesignEffectsRemove = new System.Windows.Forms.MenuItem();
            this.miDesignEffectsSetOpacity = new System.Windows.Forms.MenuItem();
            this.miDesignEffectsRemoveOpacity = new System.Windows.Forms.MenuItem();
            this.miDesignBG = new System.Windows.Forms.MenuItem();
            this.miDesignBGSetColor = new System.Windows.Forms.MenuItem();
            this.miDesignBGSetOpacity = new System.Windows.Forms.MenuItem();
            this.miDesignBGReset = new System.Windows.Forms.MenuItem();
            this.miDesignText = new System.Windows.Forms.MenuItem();
            this.miDesignTextAdd = new System.Windows.Forms.MenuItem();
            this.miDesignTextSetOptions = new System.Windows.Forms.MenuItem();
            this.miDesignClipArt = new System.Windows.Forms.MenuItem();
            this.miDesignAddClipArt = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miDesignAdvanced = new System.Windows.Forms.MenuItem();
            this.miPages = new System.Windows.Forms.MenuItem();
            this.miPagesSetLayout = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miPagesDispCover = new System.Windows.Forms.MenuItem();
            this.miPagesFirst = new System.Windows.Forms.MenuItem();
            this.miPagesPrev = new System.Windows.Forms.MenuItem();
            this.miPagesNext = new System.Windows.Forms.MenuItem();
            this.miPagesLast = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.miPagesAdd = new System.Windows.Forms.MenuItem();
            this.miPagesDuplicate = new System.Windows.Forms.MenuItem();
            this.miPagesRemove = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.miPagesMoveForward = new System.Windows.Forms.MenuItem();
            this.miPageBackwards = new System.Windows.Forms.MenuItem();
            this.miImages = new System.Windows.Forms.MenuItem();
            this.miImageAddPlaceHolder = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.miImagesAlbumImagesAdd = new System.Windows.Forms.MenuItem();
            this.miImagesAlbumImagesRemoveSelected = new System.Windows.Forms.MenuItem();
            this.miImagesAlbumImagesRemoveAll = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.miFixRedEye = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miColorCorrection = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.miImagesRotateRight = new System.Windows.Forms.MenuItem();
            this.miImagesRotateLeft = new System.Windows.Forms.MenuItem();
            this.miConfiguration = new System.Windows.Forms.MenuItem();
            this.miConfigSystemConfig = new System.Windows.Forms.MenuItem();
            this.miConfigLabProperties = new System.Windows.Forms.MenuItem();
            this.miConfigLabConfiguration = new System.Windows.Forms.MenuItem();
            this.menuItem196 = new System.Windows.Forms.MenuItem();
            this.miConfigShipment = new System.Windows.Forms.MenuItem();
            this.miConfigPrices = new System.Windows.Forms.MenuItem();
            this.menuItem201 = new System.Windows.Forms.MenuItem();
            this.miConfigCustomerVersionsMenagment = new System.Windows.Forms.MenuItem();
            this.miConfigSkins = new System.Windows.Forms.MenuItem();
            this.menuItem191 = new System.Windows.Forms.MenuItem();
            this.miConfigConfigs = new System.Windows.Forms.MenuItem();
            this.menuItem199 = new System.Windows.Forms.MenuItem();
            this.miConfigCustomerVersions = new System.Windows.Forms.MenuItem();
            this.menuItem200 = new System.Windows.Forms.MenuItem();
            this.miConfigAffiliateMenagment = new System.Windows.Forms.MenuItem();
            this.menuItem189 = new System.Windows.Forms.MenuItem();
            this.miConfigSampleAlbum = new System.Windows.Forms.MenuItem();
            this.miSampleAlbumSave = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.miSampleLockAlbum = new System.Windows.Forms.MenuItem();
            this.menuItem188 = new System.Windows.Forms.MenuItem();
            this.miSampleLockPages = new System.Windows.Forms.MenuItem();
            this.miConfigManuallyUpdate = new System.Windows.Forms.MenuItem();
            this.miConfigCheckUpdates = new System.Windows.Forms.MenuItem();
            this.miSep = new System.Windows.Forms.MenuItem();
            this.miDisplayCreateExplanationScreen = new System.Windows.Forms.MenuItem();
            this.miDisplayOrderExplanationScreen = new System.Windows.Forms.MenuItem();
            this.miOrder = new System.Windows.Forms.MenuItem();
            this.miOrderOrderAlbum = new System.Windows.Forms.MenuItem();
            this.miOrderAnotherCopy = new System.Windows.Forms.MenuItem();
            this.miStartFTPUploader = new System.Windows.Forms.MenuItem();
            this.miBackupOrder = new System.Windows.Forms.MenuItem();
            this.miRestoreOrder = new System.Windows.Forms.MenuItem();
            this.miPrint = new System.Windows.Forms.MenuItem();
            this.miPrintAlbum = new System.Windows.Forms.MenuItem();
            this.miPrintShowJobsList = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miHelpShowHelp = new System.Windows.Forms.MenuItem();
            this.miHelpAbout = new System.Windows.Forms.MenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.menuItem198 = new System.Windows.Forms.MenuItem();
            this.miLabProperties = new System.Windows.Forms.MenuItem();
            this.miLabConfiguration = new System.Windows.Forms.MenuItem();
            this.multipleBanner = new TelbeLia.Controls.MultipleBannerCtrl();
            this.pnlMainToolbar = new AlbumMaker.Controls.MirroredPanel();
            this.bntConfig = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblConfig = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblLoad = new TelbeLia.Controls.ImageLabelCtrl();
            this.btnLoad = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPrice = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblHelp = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblSite = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblPrice = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblOrder = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblOpen = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblNew = new TelbeLia.Controls.ImageLabelCtrl();
            this.btnHelp = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnSite = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnOrder = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnOpen = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnNew = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.pnlMain = new AlbumMaker.Controls.MirroredPanel();
            this.pnlBottom = new AlbumMaker.Controls.MirroredPanel();
            this.listViewAlbumPages = new TelbeLia.Controls.TelbeLiaListView();
            this.pnlRight = new AlbumMaker.Controls.MirroredPanel();
            this.pnlImageCtrls = new AlbumMaker.Controls.MirroredPanel();
            this.pnlImgButtons = new AlbumMaker.Controls.MirroredPanel();
            this.btnImgRedEye = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgAdd = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgRRight = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgRemove = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgRLeft = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.listViewImages = new TelbeLia.Controls.TelbeLiaListView();
            this.pnlCenter = new AlbumMaker.Controls.MirroredPanel();
            this.pnlAlbumToolbar = new AlbumMaker.Controls.MirroredPanel();
            this.pnlEditCtrls = new AlbumMaker.Controls.MirroredPanel();
            this.btnUndo = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnRedo = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnAdvanced = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnZoomOut = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnZoomIn = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPageAdd = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPageRemove = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnElemRightRotate = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnAddTextElement = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgFit = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPageDup = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnImgFill = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPageForward = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnElemLeftRotate = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnPageBackward = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.pnlPageCtrls = new AlbumMaker.Controls.MirroredPanel();
            this.btnGoToLast = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnGoToFirst = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnGoToPrev = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnGoToNext = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblPages = new TelbeLia.Controls.ImageLabelCtrl();
            this.panelDisplayedImage = new AlbumMaker.Controls.MirroredPanel();
            this.picDisplayedPage1 = new System.Windows.Forms.PictureBox();
            this.pnlLeft = new AlbumMaker.Controls.MirroredPanel();
            this.toolboxSimpleCtrl1 = new TelbeLia.Controls.ToolboxSimpleCtrl();
            this.toolboxPageLayouts = new TelbeLia.Controls.ToolboxPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbPicNumber = new System.Windows.Forms.ComboBox();
            this.lstViewExternalCovers = new TelbeLia.Controls.TelbeLiaListView();
            this.listViewTemplates = new TelbeLia.Controls.TelbeLiaListView();
            this.pnlRadioButtons = new AlbumMaker.Controls.MirroredPanel();
            this.radExternalCovers = new System.Windows.Forms.RadioButton();
            this.radEditableCovers = new System.Windows.Forms.RadioButton();
            this.toolboxCliparts = new TelbeLia.Controls.ToolboxPanel();
            this.cmbClipartTheme = new System.Windows.Forms.ComboBox();
            this.listViewClipart = new TelbeLia.Controls.TelbeLiaListView();
            this.toolboxFrames = new TelbeLia.Controls.ToolboxPanel();
            this.listViewFrames = new TelbeLia.Controls.TelbeLiaListView();
            this.toolboxMasks = new TelbeLia.Controls.ToolboxPanel();
            this.listViewMasks = new TelbeLia.Controls.TelbeLiaListView();
            this.toolboxEffects = new TelbeLia.Controls.ToolboxPanel();
            this.cmbEffects = new System.Windows.Forms.ComboBox();
            this.listViewEffects = new TelbeLia.Controls.TelbeLiaListView();
            this.toolboxBackgrounds = new TelbeLia.Controls.ToolboxPanel();
            this.cmbBackgrounds = new System.Windows.Forms.ComboBox();
            this.listViewBG = new TelbeLia.Controls.TelbeLiaListView();
            // The thumbnail lists' events: the page strip, the picture strip and the toolbox lists.
            this.listViewAlbumPages.SelChanged += this.listViewAlbumPages_SelChanged;
            this.listViewAlbumPages.MouseDown += this.listViewAlbumPages_MouseDown;
            this.listViewAlbumPages.SizeChanged += this.listViewAlbumPages_SizeChanged;
            this.listViewImages.MouseDown += this.listViewImages_MouseDown;
            this.listViewImages.MouseMove += this.listViewImages_MouseMove;
            this.listViewImages.MouseUp += this.my_MouseUp;
            this.listViewImages.MouseLeave += this.listViewImages_MouseLeave;
            this.lstViewExternalCovers.MouseDown += this.lstViewExternalCovers_MouseDown;
            this.lstViewExternalCovers.MouseMove += this.lstViewExternalCovers_MouseMove;
            this.lstViewExternalCovers.MouseUp += this.lstViewExternalCovers_MouseUp;
            this.lstViewExternalCovers.DoubleClick += this.lstViewExternalCovers_DoubleClick;
            foreach (TelbeLia.Controls.TelbeLiaListView listView in new TelbeLia.Controls.TelbeLiaListView[] { this.listViewTemplates, this.listViewFrames, this.listViewEffects, this.listViewMasks, this.listViewBG, this.listViewClipart })
            {
                listView.MouseDown += this.listViews_MouseDown;
                listView.MouseMove += this.listViews_MouseMove;
                listView.MouseUp += this.listViews_MouseUp;
            }
            foreach (TelbeLia.Controls.TelbeLiaListView listView in new TelbeLia.Controls.TelbeLiaListView[] { this.listViewImages, this.lstViewExternalCovers, this.listViewTemplates, this.listViewFrames, this.listViewEffects, this.listViewMasks, this.listViewClipart })
                listView.SizeChanged += this.listView_SizeChanged;
            this.listViewBG.SizeChanged += this.listViewBG_SizeChanged;
            this.listViewTemplates.DoubleClick += this.listViewTemplates_DoubleClick;
            this.listViewFrames.DoubleClick += this.listViewFrames_DoubleClick;
            this.listViewEffects.DoubleClick += this.listViewEffects_DoubleClick;
            this.listViewMasks.DoubleClick += this.listViewMasks_DoubleClick;
            this.listViewBG.DoubleClick += this.listViewBG_DoubleClick;
            this.pnlMainToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bntConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNew)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlImageCtrls.SuspendLayout();
            this.pnlImgButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRedEye)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRLeft)).BeginInit();
            this.pnlCenter.SuspendLayout();
            this.pnlAlbumToolbar.SuspendLayout();
            this.pnlEditCtrls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnUndo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRedo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAdvanced)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnZoomIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnElemRightRotate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddTextElement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgFit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageDup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgFill)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageForward)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnElemLeftRotate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageBackward)).BeginInit();
            this.pnlPageCtrls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToLast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToFirst)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPages)).BeginInit();
            this.panelDisplayedImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDisplayedPage1)).BeginInit();
            this.pnlLeft.SuspendLayout();
            this.toolboxSimpleCtrl1.SuspendLayout();
            this.toolboxPageLayouts.SuspendLayout();
            this.pnlRadioButtons.SuspendLayout();
            this.toolboxCliparts.SuspendLayout();
            this.toolboxFrames.SuspendLayout();
            this.toolboxMasks.SuspendLayout();
            this.toolboxEffects.SuspendLayout();
            this.toolboxBackgrounds.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView1.Location = new System.Drawing.Point(8, 24);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(408, 344);
            this.listView1.TabIndex = 6;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Picture";
            this.columnHeader4.Width = 118;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Material";
            this.columnHeader1.Width = 88;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Texture";
            this.columnHeader2.Width = 91;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Color";
            this.columnHeader3.Width = 99;
            // 
            // button26
            // 
            this.button26.Location = new System.Drawing.Point(432, 48);
            this.button26.Name = "button26";
            this.button26.Size = new System.Drawing.Size(80, 24);
            this.button26.TabIndex = 4;
            this.button26.Text = "New";
            this.button26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button27
            // 
            this.button27.Location = new System.Drawing.Point(432, 80);
            this.button27.Name = "button27";
            this.button27.Size = new System.Drawing.Size(80, 24);
            this.button27.TabIndex = 4;
            this.button27.Text = "Edit";
            this.button27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button28
            // 
            this.button28.Location = new System.Drawing.Point(432, 112);
            this.button28.Name = "button28";
            this.button28.Size = new System.Drawing.Size(80, 24);
            this.button28.TabIndex = 4;
            this.button28.Text = "Delete";
            this.button28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // menuItem45
            // 
            this.menuItem45.Index = -1;
            this.menuItem45.Text = "-";
            // 
            // rightClickMenu
            // 
            this.rightClickMenu.Popup += new System.EventHandler(this.rightClickMenu_Popup);
            // 
            // menuItem25
            // 
            this.menuItem25.Index = -1;
            this.menuItem25.Text = "-";
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 0;
            this.menuItem17.Text = "Set frame";
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 0;
            this.menuItem18.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem17,
            this.menuItem19});
            this.menuItem18.Text = "Frames";
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 1;
            this.menuItem19.Text = "Remove frame";
            // 
            // menuItem21
            // 
            this.menuItem21.Index = -1;
            this.menuItem21.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem18,
            this.menuItem22,
            this.menuItem27,
            this.menuItem34,
            this.menuItem42,
            this.menuItem46,
            this.menuItem48,
            this.menuItem49,
            this.menuItem50});
            this.menuItem21.Text = "Design";
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 1;
            this.menuItem22.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem23,
            this.menuItem26});
            this.menuItem22.Text = "Masks";
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 0;
            this.menuItem23.Text = "Set mask";
            // 
            // menuItem26
            // 
            this.menuItem26.Index = 1;
            this.menuItem26.Text = "Remove mask";
            // 
            // menuItem27
            // 
            this.menuItem27.Index = 2;
            this.menuItem27.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem28,
            this.menuItem30,
            this.menuItem31,
            this.menuItem33});
            this.menuItem27.Text = "Effects";
            // 
            // menuItem28
            // 
            this.menuItem28.Index = 0;
            this.menuItem28.Text = "Set effect";
            // 
            // menuItem30
            // 
            this.menuItem30.Index = 1;
            this.menuItem30.Text = "Remove effect";
            // 
            // menuItem31
            // 
            this.menuItem31.Index = 2;
            this.menuItem31.Text = "Set opacity";
            // 
            // menuItem33
            // 
            this.menuItem33.Index = 3;
            this.menuItem33.Text = "Remove opacity";
            // 
            // menuItem34
            // 
            this.menuItem34.Index = 3;
            this.menuItem34.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem35,
            this.menuItem36,
            this.menuItem37,
            this.menuItem38,
            this.menuItem39,
            this.menuItem40,
            this.menuItem41});
            this.menuItem34.Text = "Backgrounds";
            // 
            // menuItem35
            // 
            this.menuItem35.Index = 0;
            this.menuItem35.Text = "Set background";
            // 
            // menuItem36
            // 
            this.menuItem36.Index = 1;
            this.menuItem36.Text = "Set image as background";
            // 
            // menuItem37
            // 
            this.menuItem37.Index = 2;
            this.menuItem37.Text = "Select background image";
            // 
            // menuItem38
            // 
            this.menuItem38.Index = 3;
            this.menuItem38.Text = "Set color";
            // 
            // menuItem39
            // 
            this.menuItem39.Index = 4;
            this.menuItem39.Text = "Reset background";
            // 
            // menuItem40
            // 
            this.menuItem40.Index = 5;
            this.menuItem40.Text = "Set opacity";
            // 
            // menuItem41
            // 
            this.menuItem41.Index = 6;
            this.menuItem41.Text = "Remove opacity";
            // 
            // menuItem42
            // 
            this.menuItem42.Index = 4;
            this.menuItem42.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem43,
            this.menuItem44});
            this.menuItem42.Text = "Texts";
            // 
            // menuItem43
            // 
            this.menuItem43.Index = 0;
            this.menuItem43.Text = "Add text";
            // 
            // menuItem44
            // 
            this.menuItem44.Index = 1;
            this.menuItem44.Text = "Set text options";
            // 
            // menuItem46
            // 
            this.menuItem46.Index = 5;
            this.menuItem46.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem47});
            this.menuItem46.Text = "Clip art";
            // 
            // menuItem47
            // 
            this.menuItem47.Index = 0;
            this.menuItem47.Text = "Add clip art";
            // 
            // menuItem48
            // 
            this.menuItem48.Index = 6;
            this.menuItem48.Text = "-";
            // 
            // menuItem49
            // 
            this.menuItem49.Index = 7;
            this.menuItem49.Text = "Advanced...";
            // 
            // menuItem50
            // 
            this.menuItem50.Index = 8;
            this.menuItem50.Text = "Image quality";
            // 
            // menuItem51
            // 
            this.menuItem51.Index = 4;
            this.menuItem51.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
            this.menuItem51.Text = "A bit to the right";
            // 
            // menuItem52
            // 
            this.menuItem52.Index = 0;
            this.menuItem52.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.menuItem52.Text = "Right";
            // 
            // menuItem53
            // 
            this.menuItem53.Index = -1;
            this.menuItem53.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem52,
            this.menuItem54,
            this.menuItem55,
            this.menuItem56,
            this.menuItem51});
            this.menuItem53.Text = "Rotate";
            // 
            // menuItem54
            // 
            this.menuItem54.Index = 1;
            this.menuItem54.Text = "Left";
            // 
            // menuItem55
            // 
            this.menuItem55.Index = 2;
            this.menuItem55.Text = "-";
            // 
            // menuItem56
            // 
            this.menuItem56.Index = 3;
            this.menuItem56.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
            this.menuItem56.Text = "A bit to the left";
            // 
            // menuItem57
            // 
            this.menuItem57.Index = 4;
            this.menuItem57.Text = "Bring backwards";
            // 
            // menuItem58
            // 
            this.menuItem58.Index = 0;
            this.menuItem58.Text = "Width";
            // 
            // menuItem59
            // 
            this.menuItem59.Index = -1;
            this.menuItem59.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem58,
            this.menuItem60,
            this.menuItem61});
            this.menuItem59.Text = "Make same size";
            // 
            // menuItem60
            // 
            this.menuItem60.Index = 1;
            this.menuItem60.Text = "Height";
            // 
            // menuItem61
            // 
            this.menuItem61.Index = 2;
            this.menuItem61.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftL;
            this.menuItem61.Text = "Both";
            // 
            // menuItem62
            // 
            this.menuItem62.Index = 6;
            this.menuItem62.Text = "Bottoms";
            // 
            // menuItem63
            // 
            this.menuItem63.Index = -1;
            this.menuItem63.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem64,
            this.menuItem65,
            this.menuItem66});
            this.menuItem63.Text = "Center in page";
            // 
            // menuItem64
            // 
            this.menuItem64.Index = 0;
            this.menuItem64.Text = "Horizontally";
            // 
            // menuItem65
            // 
            this.menuItem65.Index = 1;
            this.menuItem65.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftH;
            this.menuItem65.Text = "Vertically";
            // 
            // menuItem66
            // 
            this.menuItem66.Index = 2;
            this.menuItem66.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
            this.menuItem66.Text = "Horizontally in spread";
            // 
            // menuItem67
            // 
            this.menuItem67.Index = 5;
            this.menuItem67.Text = "Middles";
            // 
            // menuItem68
            // 
            this.menuItem68.Index = 1;
            this.menuItem68.Text = "Centers";
            // 
            // menuItem69
            // 
            this.menuItem69.Index = 0;
            this.menuItem69.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.menuItem69.Text = "Lefts";
            // 
            // menuItem70
            // 
            this.menuItem70.Index = -1;
            this.menuItem70.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem69,
            this.menuItem68,
            this.menuItem71,
            this.menuItem72,
            this.menuItem73,
            this.menuItem67,
            this.menuItem62});
            this.menuItem70.Text = "Align";
            // 
            // menuItem71
            // 
            this.menuItem71.Index = 2;
            this.menuItem71.Text = "Rights";
            // 
            // menuItem72
            // 
            this.menuItem72.Index = 3;
            this.menuItem72.Text = "-";
            // 
            // menuItem73
            // 
            this.menuItem73.Index = 4;
            this.menuItem73.Text = "Tops";
            // 
            // menuItem74
            // 
            this.menuItem74.Index = 0;
            this.menuItem74.Text = "Bring to front";
            // 
            // menuItem75
            // 
            this.menuItem75.Index = -1;
            this.menuItem75.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem74,
            this.menuItem76,
            this.menuItem77,
            this.menuItem78,
            this.menuItem57});
            this.menuItem75.Text = "Order";
            // 
            // menuItem76
            // 
            this.menuItem76.Index = 1;
            this.menuItem76.Text = "Send to back";
            // 
            // menuItem77
            // 
            this.menuItem77.Index = 2;
            this.menuItem77.Text = "-";
            // 
            // menuItem78
            // 
            this.menuItem78.Index = 3;
            this.menuItem78.Text = "Bring forwards";
            // 
            // menuItem79
            // 
            this.menuItem79.Index = 4;
            this.menuItem79.Text = "No verticall spacing";
            // 
            // menuItem80
            // 
            this.menuItem80.Index = 3;
            this.menuItem80.Text = "Make vertically equal";
            // 
            // menuItem81
            // 
            this.menuItem81.Index = -1;
            this.menuItem81.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem82,
            this.menuItem83,
            this.menuItem84,
            this.menuItem80,
            this.menuItem79});
            this.menuItem81.Text = "Spacing";
            // 
            // menuItem82
            // 
            this.menuItem82.Index = 0;
            this.menuItem82.Text = "Make horizonatally equal";
            // 
            // menuItem83
            // 
            this.menuItem83.Index = 1;
            this.menuItem83.Text = "No horizontal spacing";
            // 
            // menuItem84
            // 
            this.menuItem84.Index = 2;
            this.menuItem84.Text = "-";
            // 
            // menuItem85
            // 
            this.menuItem85.Index = 9;
            this.menuItem85.Text = "Larger image thumbnails";
            // 
            // menuItem86
            // 
            this.menuItem86.Index = 8;
            this.menuItem86.Text = "-";
            // 
            // menuItem87
            // 
            this.menuItem87.Index = 7;
            this.menuItem87.Text = "Rotate image left";
            // 
            // menuItem88
            // 
            this.menuItem88.Index = 0;
            this.menuItem88.Shortcut = System.Windows.Forms.Shortcut.AltF9;
            this.menuItem88.Text = "System configuration";
            // 
            // menuItem89
            // 
            this.menuItem89.Index = -1;
            this.menuItem89.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem88,
            this.menuItem90,
            this.menuItem91,
            this.menuItem92,
            this.menuItem93,
            this.menuItem94});
            this.menuItem89.Text = "Configuration";
            // 
            // menuItem90
            // 
            this.menuItem90.Index = 1;
            this.menuItem90.Text = "Save as sample album";
            // 
            // menuItem91
            // 
            this.menuItem91.Index = 2;
            this.menuItem91.Text = "Manually update changes...";
            // 
            // menuItem92
            // 
            this.menuItem92.Index = 3;
            this.menuItem92.Text = "Check for latest updates...";
            // 
            // menuItem93
            // 
            this.menuItem93.Index = 4;
            this.menuItem93.Text = "-";
            // 
            // menuItem94
            // 
            this.menuItem94.Index = 5;
            this.menuItem94.Text = "Options...";
            // 
            // menuItem95
            // 
            this.menuItem95.Index = 10;
            this.menuItem95.Text = "Smaller image thumbnails";
            // 
            // menuItem96
            // 
            this.menuItem96.Index = 6;
            this.menuItem96.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.menuItem96.Text = "Rotate image right";
            // 
            // menuItem97
            // 
            this.menuItem97.Index = 2;
            this.menuItem97.Text = "Add";
            // 
            // menuItem98
            // 
            this.menuItem98.Index = 1;
            this.menuItem98.Text = "-";
            // 
            // menuItem99
            // 
            this.menuItem99.Index = 0;
            this.menuItem99.Shortcut = System.Windows.Forms.Shortcut.ShiftIns;
            this.menuItem99.Text = "Add image place holder to page";
            // 
            // menuItem100
            // 
            this.menuItem100.Index = 5;
            this.menuItem100.Text = "-";
            // 
            // menuItem101
            // 
            this.menuItem101.Index = 4;
            this.menuItem101.Text = "Remove all images";
            // 
            // menuItem102
            // 
            this.menuItem102.Index = 3;
            this.menuItem102.Text = "Remove selected images";
            // 
            // menuItem103
            // 
            this.menuItem103.Index = 1;
            this.menuItem103.Text = "Show jobs list";
            // 
            // menuItem104
            // 
            this.menuItem104.Index = 0;
            this.menuItem104.Text = "Print album";
            // 
            // menuItem105
            // 
            this.menuItem105.Index = -1;
            this.menuItem105.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem104,
            this.menuItem103});
            this.menuItem105.Text = "Print";
            // 
            // menuItem106
            // 
            this.menuItem106.Index = 1;
            this.menuItem106.Text = "About";
            // 
            // menuItem107
            // 
            this.menuItem107.Index = 0;
            this.menuItem107.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.menuItem107.Text = "Show help";
            // 
            // menuItem108
            // 
            this.menuItem108.Index = -1;
            this.menuItem108.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem107,
            this.menuItem106});
            this.menuItem108.Text = "Help";
            // 
            // menuItem109
            // 
            this.menuItem109.Index = 1;
            this.menuItem109.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftR;
            this.menuItem109.ShowShortcut = false;
            this.menuItem109.Text = "Order another copy";
            // 
            // menuItem110
            // 
            this.menuItem110.Index = 0;
            this.menuItem110.Text = "Order album";
            // 
            // menuItem111
            // 
            this.menuItem111.Index = -1;
            this.menuItem111.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem110,
            this.menuItem109});
            this.menuItem111.Text = "Order";
            // 
            // menuItem112
            // 
            this.menuItem112.Index = -1;
            this.menuItem112.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem113,
            this.menuItem114,
            this.menuItem115,
            this.menuItem116,
            this.menuItem117,
            this.menuItem118,
            this.menuItem119,
            this.menuItem120,
            this.menuItem121,
            this.menuItem122,
            this.menuItem123,
            this.menuItem124,
            this.menuItem125,
            this.menuItem126,
            this.menuItem127,
            this.menuItem128});
            this.menuItem112.Text = "Pages";
            // 
            // menuItem113
            // 
            this.menuItem113.Index = 0;
            this.menuItem113.Text = "Set selected layout for this page";
            // 
            // menuItem114
            // 
            this.menuItem114.Index = 1;
            this.menuItem114.Text = "-";
            // 
            // menuItem115
            // 
            this.menuItem115.Index = 2;
            this.menuItem115.Text = "Display cover";
            // 
            // menuItem116
            // 
            this.menuItem116.Index = 3;
            this.menuItem116.Text = "Display first page";
            // 
            // menuItem117
            // 
            this.menuItem117.Index = 4;
            this.menuItem117.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
            this.menuItem117.Text = "Display prev page";
            // 
            // menuItem118
            // 
            this.menuItem118.Index = 5;
            this.menuItem118.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.menuItem118.Text = "Display next page";
            // 
            // menuItem119
            // 
            this.menuItem119.Index = 6;
            this.menuItem119.Text = "Display Last page";
            // 
            // menuItem120
            // 
            this.menuItem120.Index = 7;
            this.menuItem120.Text = "-";
            // 
            // menuItem121
            // 
            this.menuItem121.Index = 8;
            this.menuItem121.Shortcut = System.Windows.Forms.Shortcut.CtrlJ;
            this.menuItem121.Text = "Add page";
            // 
            // menuItem122
            // 
            this.menuItem122.Index = 9;
            this.menuItem122.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftJ;
            this.menuItem122.Text = "Duplicate page";
            // 
            // menuItem123
            // 
            this.menuItem123.Index = 10;
            this.menuItem123.Text = "Remove page";
            // 
            // menuItem124
            // 
            this.menuItem124.Index = 11;
            this.menuItem124.Text = "-";
            // 
            // menuItem125
            // 
            this.menuItem125.Index = 12;
            this.menuItem125.Text = "Move page forward";
            // 
            // menuItem126
            // 
            this.menuItem126.Index = 13;
            this.menuItem126.Text = "Move page backwards";
            // 
            // menuItem127
            // 
            this.menuItem127.Index = 14;
            this.menuItem127.Text = "-";
            // 
            // menuItem128
            // 
            this.menuItem128.Index = 15;
            this.menuItem128.Shortcut = System.Windows.Forms.Shortcut.F10;
            this.menuItem128.Text = "Grid";
            // 
            // menuItem129
            // 
            this.menuItem129.Index = -1;
            this.menuItem129.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem99,
            this.menuItem98,
            this.menuItem97,
            this.menuItem102,
            this.menuItem101,
            this.menuItem100,
            this.menuItem96,
            this.menuItem87,
            this.menuItem86,
            this.menuItem85,
            this.menuItem95});
            this.menuItem129.Text = "Images";
            // 
            // menuItem130
            // 
            this.menuItem130.Index = -1;
            this.menuItem130.Text = "Set as page background";
            // 
            // menuItem131
            // 
            this.menuItem131.Index = -1;
            this.menuItem131.Text = "-";
            // 
            // menuItem132
            // 
            this.menuItem132.Index = -1;
            this.menuItem132.Text = "-";
            // 
            // menuItem133
            // 
            this.menuItem133.Index = -1;
            this.menuItem133.Text = "-";
            // 
            // menuItem134
            // 
            this.menuItem134.Index = -1;
            this.menuItem134.Text = "-";
            // 
            // menuItem135
            // 
            this.menuItem135.Index = -1;
            this.menuItem135.Text = "-";
            // 
            // menuItem136
            // 
            this.menuItem136.Index = -1;
            this.menuItem136.Text = "-";
            // 
            // menuItem137
            // 
            this.menuItem137.Index = -1;
            this.menuItem137.Text = "-";
            // 
            // menuItem138
            // 
            this.menuItem138.Index = -1;
            this.menuItem138.Text = "-";
            // 
            // menuItem139
            // 
            this.menuItem139.Index = -1;
            this.menuItem139.Text = "-";
            // 
            // menuItem140
            // 
            this.menuItem140.Index = -1;
            this.menuItem140.Text = "-";
            // 
            // menuItem141
            // 
            this.menuItem141.Index = -1;
            this.menuItem141.Text = "-";
            // 
            // menuItem142
            // 
            this.menuItem142.Index = -1;
            this.menuItem142.Text = "-";
            // 
            // menuItem143
            // 
            this.menuItem143.Index = -1;
            this.menuItem143.Text = "-";
            // 
            // menuItem144
            // 
            this.menuItem144.Index = -1;
            this.menuItem144.Text = "-";
            // 
            // menuItem145
            // 
            this.menuItem145.Index = -1;
            this.menuItem145.Text = "-";
            // 
            // menuItem146
            // 
            this.menuItem146.Index = -1;
            this.menuItem146.Text = "-";
            // 
            // menuItem147
            // 
            this.menuItem147.Index = -1;
            this.menuItem147.Text = "-";
            // 
            // menuItem148
            // 
            this.menuItem148.Index = -1;
            this.menuItem148.Text = "-";
            // 
            // menuItem149
            // 
            this.menuItem149.Index = -1;
            this.menuItem149.Text = "-";
            // 
            // menuItem150
            // 
            this.menuItem150.Index = -1;
            this.menuItem150.Text = "-";
            // 
            // menuItem151
            // 
            this.menuItem151.Index = -1;
            this.menuItem151.Text = "-";
            // 
            // menuItem152
            // 
            this.menuItem152.Index = -1;
            this.menuItem152.Text = "-";
            // 
            // menuItem153
            // 
            this.menuItem153.Index = -1;
            this.menuItem153.Text = "-";
            // 
            // menuItem154
            // 
            this.menuItem154.Index = -1;
            this.menuItem154.Text = "-";
            // 
            // menuItem155
            // 
            this.menuItem155.Index = -1;
            this.menuItem155.Text = "-";
            // 
            // menuItem156
            // 
            this.menuItem156.Index = -1;
            this.menuItem156.Text = "-";
            // 
            // menuItem157
            // 
            this.menuItem157.Index = -1;
            this.menuItem157.Text = "-";
            // 
            // menuItem158
            // 
            this.menuItem158.Index = -1;
            this.menuItem158.Text = "-";
            // 
            // menuItem159
            // 
            this.menuItem159.Index = -1;
            this.menuItem159.Text = "-";
            // 
            // menuItem160
            // 
            this.menuItem160.Index = -1;
            this.menuItem160.Text = "-";
            // 
            // menuItem161
            // 
            this.menuItem161.Index = -1;
            this.menuItem161.Text = "-";
            // 
            // menuItem162
            // 
            this.menuItem162.Index = -1;
            this.menuItem162.Text = "-";
            // 
            // menuItem163
            // 
            this.menuItem163.Index = -1;
            this.menuItem163.Text = "-";
            // 
            // menuItem164
            // 
            this.menuItem164.Index = -1;
            this.menuItem164.Text = "-";
            // 
            // menuItem165
            // 
            this.menuItem165.Index = -1;
            this.menuItem165.Text = "-";
            // 
            // menuItem166
            // 
            this.menuItem166.Index = -1;
            this.menuItem166.Text = "-";
            // 
            // menuItem167
            // 
            this.menuItem167.Index = -1;
            this.menuItem167.Text = "-";
            // 
            // menuItem168
            // 
            this.menuItem168.Index = -1;
            this.menuItem168.Text = "-";
            // 
            // menuItem169
            // 
            this.menuItem169.Index = -1;
            this.menuItem169.Text = "-";
            // 
            // menuItem170
            // 
            this.menuItem170.Index = -1;
            this.menuItem170.Text = "-";
            // 
            // menuItem171
            // 
            this.menuItem171.Index = -1;
            this.menuItem171.Text = "-";
            // 
            // menuItem172
            // 
            this.menuItem172.Index = -1;
            this.menuItem172.Text = "-";
            // 
            // menuItem173
            // 
            this.menuItem173.Index = -1;
            this.menuItem173.Text = "-";
            // 
            // menuItem174
            // 
            this.menuItem174.Index = -1;
            this.menuItem174.Text = "-";
            // 
            // menuItem175
            // 
            this.menuItem175.Index = -1;
            this.menuItem175.Text = "-";
            // 
            // menuItem176
            // 
            this.menuItem176.Index = -1;
            this.menuItem176.Text = "-";
            // 
            // menuItem177
            // 
            this.menuItem177.Index = -1;
            this.menuItem177.Text = "-";
            // 
            // menuItem178
            // 
            this.menuItem178.Index = -1;
            this.menuItem178.Text = "-";
            // 
            // menuItem179
            // 
            this.menuItem179.Index = -1;
            this.menuItem179.Text = "-";
            // 
            // menuItem180
            // 
            this.menuItem180.Index = -1;
            this.menuItem180.Text = "-";
            // 
            // menuItem181
            // 
            this.menuItem181.Index = -1;
            this.menuItem181.Text = "-";
            // 
            // menuItem182
            // 
            this.menuItem182.Index = -1;
            this.menuItem182.Text = "-";
            // 
            // menuItem183
            // 
            this.menuItem183.Index = -1;
            this.menuItem183.Text = "-";
            // 
            // menuItem184
            // 
            this.menuItem184.Index = -1;
            this.menuItem184.Text = "-";
            // 
            // menuItem185
            // 
            this.menuItem185.Index = -1;
            this.menuItem185.Text = "-";
            // 
            // menuItem186
            // 
            this.menuItem186.Index = -1;
            this.menuItem186.Text = "-";
            // 
            // menuItem187
            // 
            this.menuItem187.Index = -1;
            this.menuItem187.Text = "-";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFile,
            this.miEdit,
            this.miView,
            this.miFormat,
            this.miDesign,
            this.miPages,
            this.miImages,
            this.miConfiguration,
            this.miOrder,
            this.miPrint,
            this.miHelp});
            // 
            // miFile
            // 
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFileNew,
            this.miFileOpen,
            this.miFileDelete,
            this.miFileLoad,
            this.miFileClose,
            this.menuItem1,
            this.miFileSave,
            this.miFileSaveAs,
            this.miFileRefreshTSSample,
            this.menuItemSep4,
            this.miFileExit});
            this.miFile.Text = "File";
            this.miFile.Popup += new System.EventHandler(this.miFile_Popup);
            // 
            // miFileNew
            // 
            this.miFileNew.Index = 0;
            this.miFileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.miFileNew.Text = "New Album";
            this.miFileNew.Click += new System.EventHandler(this.miFileNew_Click);
            // 
            // miFileOpen
            // 
            this.miFileOpen.Index = 1;
            this.miFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.miFileOpen.Text = "Open Album";
            this.miFileOpen.Click += new System.EventHandler(this.miFileOpen_Click);
            // 
            // miFileDelete
            // 
            this.miFileDelete.Index = 2;
            this.miFileDelete.Text = "Delete Album";
            this.miFileDelete.Click += new System.EventHandler(this.miFileOpen_Click);
            // 
            // miFileLoad
            // 
            this.miFileLoad.Index = 3;
            this.miFileLoad.Text = "Load Album";
            this.miFileLoad.Click += new System.EventHandler(this.miFileLoad_Click);
            // 
            // miFileClose
            // 
            this.miFileClose.Index = 4;
            this.miFileClose.Shortcut = System.Windows.Forms.Shortcut.CtrlF4;
            this.miFileClose.Text = "Close";
            this.miFileClose.Click += new System.EventHandler(this.miFileClose_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.Text = "-";
            // 
            // miFileSave
            // 
            this.miFileSave.Index = 6;
            this.miFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.miFileSave.Text = "Save";
            this.miFileSave.Click += new System.EventHandler(this.miFileSave_Click);
            // 
            // miFileSaveAs
            // 
            this.miFileSaveAs.Index = 7;
            this.miFileSaveAs.Text = "Create another copy...";
            this.miFileSaveAs.Click += new System.EventHandler(this.miFileSaveAs_Click);
            // 
            // miFileRefreshTSSample
            // 
            this.miFileRefreshTSSample.Index = 8;
            this.miFileRefreshTSSample.Text = "Refresh template set samples";
            this.miFileRefreshTSSample.Click += new System.EventHandler(this.miFileRefreshTSSample_Click);
            // 
            // menuItemSep4
            // 
            this.menuItemSep4.Index = 9;
            this.menuItemSep4.Text = "-";
            // 
            // miFileExit
            // 
            this.miFileExit.Index = 10;
            this.miFileExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.miFileExit.Text = "Exit";
            this.miFileExit.Click += new System.EventHandler(this.miFileExit_Click);
            // 
            // miEdit
            // 
            this.miEdit.Index = 1;
            this.miEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miEditUndo,
            this.miEditRedo,
            this.menuItem24,
            this.miEditCopy,
            this.miEditPaste,
            this.miEditClearSelected,
            this.miEditDelete,
            this.menuItem10,
            this.miEditCopyBG,
            this.miEditPasteBG,
            this.menuItem7,
            this.miEditPasteSpecial,
            this.miEditPasteSpecialAll,
            this.menuItem13,
            this.miEditSelAll});
            this.miEdit.Text = "Edit";
            this.miEdit.Popup += new System.EventHandler(this.menuEdit_Popup);
            // 
            // miEditUndo
            // 
            this.miEditUndo.Index = 0;
            this.miEditUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            this.miEditUndo.Text = "Undo";
            this.miEditUndo.Click += new System.EventHandler(this.miEditUndo_Click);
            // 
            // miEditRedo
            // 
            this.miEditRedo.Index = 1;
            this.miEditRedo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
            this.miEditRedo.Text = "Redo";
            this.miEditRedo.Click += new System.EventHandler(this.miEditRedo_Click);
            // 
            // menuItem24
            // 
            this.menuItem24.Index = 2;
            this.menuItem24.Text = "-";
            // 
            // miEditCopy
            // 
            this.miEditCopy.Index = 3;
            this.miEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.miEditCopy.Text = "Copy";
            this.miEditCopy.Click += new System.EventHandler(this.miEditCopy_Click);
            // 
            // miEditPaste
            // 
            this.miEditPaste.Index = 4;
            this.miEditPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.miEditPaste.Text = "Paste";
            this.miEditPaste.Click += new System.EventHandler(this.miEditPaste_Click);
            // 
            // miEditClearSelected
            // 
            this.miEditClearSelected.Index = 5;
            this.miEditClearSelected.Text = "Clear selected";
            this.miEditClearSelected.Visible = false;
            this.miEditClearSelected.Click += new System.EventHandler(this.miEditClearSelected_Click);
            // 
            // miEditDelete
            // 
            this.miEditDelete.Index = 6;
            this.miEditDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.miEditDelete.Text = "Delete";
            this.miEditDelete.Click += new System.EventHandler(this.miEditDelete_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 7;
            this.menuItem10.Text = "-";
            // 
            // miEditCopyBG
            // 
            this.miEditCopyBG.Index = 8;
            this.miEditCopyBG.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.miEditCopyBG.Text = "Copy background";
            this.miEditCopyBG.Click += new System.EventHandler(this.miEditCopyBG_Click);
            // 
            // miEditPasteBG
            // 
            this.miEditPasteBG.Index = 9;
            this.miEditPasteBG.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftD;
            this.miEditPasteBG.Text = "Paste background";
            this.miEditPasteBG.Click += new System.EventHandler(this.miEditPasteBG_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 10;
            this.menuItem7.Text = "-";
            // 
            // miEditPasteSpecial
            // 
            this.miEditPasteSpecial.Index = 11;
            this.miEditPasteSpecial.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miEditPasteSpecialDesign,
            this.miEditPasteSpecialFrame,
            this.miEditPasteSpecialMask,
            this.miEditPasteSpecialEffect,
            this.miEditPasteSpecialOpacity});
            this.miEditPasteSpecial.Text = "Paste special";
            // 
            // miEditPasteSpecialDesign
            // 
            this.miEditPasteSpecialDesign.Index = 0;
            this.miEditPasteSpecialDesign.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftV;
            this.miEditPasteSpecialDesign.Text = "Design";
            this.miEditPasteSpecialDesign.Click += new System.EventHandler(this.miEditPasteDesign_Click);
            // 
            // miEditPasteSpecialFrame
            // 
            this.miEditPasteSpecialFrame.Index = 1;
            this.miEditPasteSpecialFrame.Text = "Frame";
            this.miEditPasteSpecialFrame.Click += new System.EventHandler(this.miEditPasteFrame_Click);
            // 
            // miEditPasteSpecialMask
            // 
            this.miEditPasteSpecialMask.Index = 2;
            this.miEditPasteSpecialMask.Text = "Mask";
            this.miEditPasteSpecialMask.Click += new System.EventHandler(this.miEditPasteMask_Click);
            // 
            // miEditPasteSpecialEffect
            // 
            this.miEditPasteSpecialEffect.Index = 3;
            this.miEditPasteSpecialEffect.Text = "Effect";
            this.miEditPasteSpecialEffect.Click += new System.EventHandler(this.miEditPasteEffect_Click);
            // 
            // miEditPasteSpecialOpacity
            // 
            this.miEditPasteSpecialOpacity.Index = 4;
            this.miEditPasteSpecialOpacity.Text = "Opacity";
            this.miEditPasteSpecialOpacity.Click += new System.EventHandler(this.miEditPasteOpacity_Click);
            // 
            // miEditPasteSpecialAll
            // 
            this.miEditPasteSpecialAll.Index = 12;
            this.miEditPasteSpecialAll.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miEditPasteSpecialAllDesign,
            this.miEditPasteSpecialAllFrame,
            this.miEditPasteSpecialAllMask,
            this.miEditPasteSpecialAllEffect,
            this.miEditPasteSpecialAllOpacity,
            this.miEditPasteSpecialAllBackground});
            this.miEditPasteSpecialAll.Text = "Paste special on all pages";
            // 
            // miEditPasteSpecialAllDesign
            // 
            this.miEditPasteSpecialAllDesign.Index = 0;
            this.miEditPasteSpecialAllDesign.Shortcut = System.Windows.Forms.Shortcut.None;
            this.miEditPasteSpecialAllDesign.Text = "Design";
            this.miEditPasteSpecialAllDesign.Click += new System.EventHandler(this.miEditPasteSpecialAllDesign_Click);
            // 
            // miEditPasteSpecialAllFrame
            // 
            this.miEditPasteSpecialAllFrame.Index = 1;
            this.miEditPasteSpecialAllFrame.Text = "Frame";
            this.miEditPasteSpecialAllFrame.Click += new System.EventHandler(this.miEditPasteSpecialAllFrame_Click);
            // 
            // miEditPasteSpecialAllMask
            // 
            this.miEditPasteSpecialAllMask.Index = 2;
            this.miEditPasteSpecialAllMask.Text = "Mask";
            this.miEditPasteSpecialAllMask.Click += new System.EventHandler(this.miEditPasteSpecialAllMask_Click);
            // 
            // miEditPasteSpecialAllEffect
            // 
            this.miEditPasteSpecialAllEffect.Index = 3;
            this.miEditPasteSpecialAllEffect.Text = "Effect";
            this.miEditPasteSpecialAllEffect.Click += new System.EventHandler(this.miEditPasteSpecialAllEffect_Click);
            // 
            // miEditPasteSpecialAllOpacity
            // 
            this.miEditPasteSpecialAllOpacity.Index = 4;
            this.miEditPasteSpecialAllOpacity.Text = "Opacity";
            this.miEditPasteSpecialAllOpacity.Click += new System.EventHandler(this.miEditPasteSpecialAllOpacity_Click);
            // 
            // miEditPasteSpecialAllBackground
            // 
            this.miEditPasteSpecialAllBackground.Index = 5;
            this.miEditPasteSpecialAllBackground.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
            this.miEditPasteSpecialAllBackground.Text = "Background";
            this.miEditPasteSpecialAllBackground.Click += new System.EventHandler(this.miEditPasteSpecialAllBackground_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 13;
            this.menuItem13.Text = "-";
            // 
            // miEditSelAll
            // 
            this.miEditSelAll.Index = 14;
            this.miEditSelAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.miEditSelAll.Text = "Select all";
            this.miEditSelAll.Click += new System.EventHandler(this.miEditSelAll_Click);
            // 
            // miView
            // 
            this.miView.Index = 2;
            this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miViewHtmlPreview,
            this.miViewReport,
            this.miViewCustomerReport,
            this.miCreateFlashPreview,
            this.menuItem9,
            this.miViewTemplates,
            this.miViewCliparts,
            this.miViewFrames,
            this.miViewMasks,
            this.miViewEffects,
            this.miViewBG,
            this.menuItem193,
            this.miZoom,
            this.menuItem16,
            this.miViewLanguage,
            this.miViewSkin});
            this.miView.Text = "View";
            this.miView.Popup += new System.EventHandler(this.miView_Popup);
            // 
            // miViewHtmlPreview
            // 
            this.miViewHtmlPreview.Index = 0;
            this.miViewHtmlPreview.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.miViewHtmlPreview.Text = "Show album preview";
            this.miViewHtmlPreview.Click += new System.EventHandler(this.miViewHtmlPreview_Click);
            // 
            // miViewReport
            // 
            this.miViewReport.Index = 1;
            this.miViewReport.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftI;
            this.miViewReport.Text = "Show report";
            this.miViewReport.Click += new System.EventHandler(this.miViewReport_Click);
            // 
            // miViewCustomerReport
            // 
            this.miViewCustomerReport.Index = 2;
            this.miViewCustomerReport.Text = "Show customer order detalis";
            this.miViewCustomerReport.Click += new System.EventHandler(this.miViewCustomerReport_Click);
            // 
            // miCreateFlashPreview
            // 
            this.miCreateFlashPreview.Index = 3;
            this.miCreateFlashPreview.Text = "Create flash preveiw";
            this.miCreateFlashPreview.Click += new System.EventHandler(this.miCreateFlashPreview_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 4;
            this.menuItem9.Text = "-";
            // 
            // miViewTemplates
            // 
            this.miViewTemplates.Index = 5;
            this.miViewTemplates.Text = "Layouts";
            this.miViewTemplates.Click += new System.EventHandler(this.miViewTemplates_Click);
            // 
            // miViewCliparts
            // 
            this.miViewCliparts.Index = 6;
            this.miViewCliparts.Text = "Cliparts";
            this.miViewCliparts.Click += new System.EventHandler(this.miViewCliparts_Click);
            // 
            // miViewFrames
            // 
            this.miViewFrames.Index = 7;
            this.miViewFrames.Text = "Frames";
            this.miViewFrames.Click += new System.EventHandler(this.miViewFrames_Click);
            // 
            // miViewMasks
            // 
            this.miViewMasks.Index = 8;
            this.miViewMasks.Text = "Masks";
            this.miViewMasks.Click += new System.EventHandler(this.miViewMasks_Click);
            // 
            // miViewEffects
            // 
            this.miViewEffects.Index = 9;
            this.miViewEffects.Text = "Effects";
            this.miViewEffects.Click += new System.EventHandler(this.miViewEffects_Click);
            // 
            // miViewBG
            // 
            this.miViewBG.Index = 10;
            this.miViewBG.Text = "Backgrounds";
            this.miViewBG.Click += new System.EventHandler(this.miViewBG_Click);
            // 
            // menuItem193
            // 
            this.menuItem193.Index = 11;
            this.menuItem193.Text = "-";
            // 
            // miZoom
            // 
            this.miZoom.Index = 12;
            this.miZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miZoomCurrent,
            this.menuItem194,
            this.miZoomWholePage,
            this.menuItem192,
            this.miZoom150,
            this.miZoom125,
            this.miZoom100,
            this.miZoom80,
            this.miZoom60,
            this.menuItem195,
            this.miZoomIn,
            this.miZoomOut,
            this.menuItem190,
            this.miZoomCustom});
            this.miZoom.Text = "Zoom";
            this.miZoom.Popup += new System.EventHandler(this.miZoom_Popup);
            // 
            // miZoomCurrent
            // 
            this.miZoomCurrent.Enabled = false;
            this.miZoomCurrent.Index = 0;
            this.miZoomCurrent.Text = "Current";
            // 
            // menuItem194
            // 
            this.menuItem194.Index = 1;
            this.menuItem194.Text = "-";
            // 
            // miZoomWholePage
            // 
            this.miZoomWholePage.Index = 2;
            this.miZoomWholePage.Tag = "-1";
            this.miZoomWholePage.Text = "Page size";
            this.miZoomWholePage.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // menuItem192
            // 
            this.menuItem192.Index = 3;
            this.menuItem192.Text = "-";
            this.menuItem192.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // miZoom150
            // 
            this.miZoom150.Index = 4;
            this.miZoom150.Tag = "150";
            this.miZoom150.Text = "150%";
            this.miZoom150.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // miZoom125
            // 
            this.miZoom125.Index = 5;
            this.miZoom125.Tag = "125";
            this.miZoom125.Text = "125%";
            this.miZoom125.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // miZoom100
            // 
            this.miZoom100.Index = 6;
            this.miZoom100.Tag = "100";
            this.miZoom100.Text = "100% (Print size)";
            this.miZoom100.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // miZoom80
            // 
            this.miZoom80.Index = 7;
            this.miZoom80.Tag = "80";
            this.miZoom80.Text = "80%";
            this.miZoom80.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // miZoom60
            // 
            this.miZoom60.Index = 8;
            this.miZoom60.Tag = "60";
            this.miZoom60.Text = "60%";
            this.miZoom60.Click += new System.EventHandler(this.miZoomItem_Click);
            // 
            // menuItem195
            // 
            this.menuItem195.Index = 9;
            this.menuItem195.Text = "-";
            // 
            // miZoomIn
            // 
            this.miZoomIn.Index = 10;
            this.miZoomIn.Text = "Zoom in";
            this.miZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // miZoomOut
            // 
            this.miZoomOut.Index = 11;
            this.miZoomOut.Text = "Zoom out";
            this.miZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // menuItem190
            // 
            this.menuItem190.Index = 12;
            this.menuItem190.Text = "-";
            // 
            // miZoomCustom
            // 
            this.miZoomCustom.Index = 13;
            this.miZoomCustom.Text = "Custom...";
            this.miZoomCustom.Click += new System.EventHandler(this.miZoomCustom_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 13;
            this.menuItem16.Text = "-";
            // 
            // miViewLanguage
            // 
            this.miViewLanguage.Index = 14;
            this.miViewLanguage.Text = "Language";
            // 
            // miViewSkin
            // 
            this.miViewSkin.Index = 15;
            this.miViewSkin.Text = "Skin";
            // 
            // miFormat
            // 
            this.miFormat.Index = 3;
            this.miFormat.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatImageSize,
            this.miFormatAlign,
            this.miFormatSameSize,
            this.miFormatCenter,
            this.miFormatSpacing,
            this.miFormatOrder,
            this.miFormatRotate,
            this.miFormatFlip});
            this.miFormat.Text = "Format";
            this.miFormat.Popup += new System.EventHandler(this.miFormat_Popup);
            // 
            // miFormatImageSize
            // 
            this.miFormatImageSize.Index = 0;
            this.miFormatImageSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatImageSizeOrig,
            this.miFormatImageSizeCrop,
            this.miFormatImageSizeFill,
            this.miFormatImageSizeFit,
            this.miFormatImageSizeSetAsBG});
            this.miFormatImageSize.Text = "Image size";
            // 
            // miFormatImageSizeOrig
            // 
            this.miFormatImageSizeOrig.Index = 0;
            this.miFormatImageSizeOrig.Shortcut = System.Windows.Forms.Shortcut.CtrlK;
            this.miFormatImageSizeOrig.Text = "Original image";
            this.miFormatImageSizeOrig.Click += new System.EventHandler(this.miFormatImageSizeOrig_Click);
            // 
            // miFormatImageSizeCrop
            // 
            this.miFormatImageSizeCrop.Index = 1;
            this.miFormatImageSizeCrop.Text = "Crop image";
            this.miFormatImageSizeCrop.Click += new System.EventHandler(this.miFormatImageSizeCrop_Click);
            // 
            // miFormatImageSizeFill
            // 
            this.miFormatImageSizeFill.Index = 2;
            this.miFormatImageSizeFill.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
            this.miFormatImageSizeFill.Text = "Show full image in frame";
            this.miFormatImageSizeFill.Click += new System.EventHandler(this.miFormatImageSizeFill_Click);
            // 
            // miFormatImageSizeFit
            // 
            this.miFormatImageSizeFit.Index = 3;
            this.miFormatImageSizeFit.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftT;
            this.miFormatImageSizeFit.Text = "Crop image to frame";
            this.miFormatImageSizeFit.Click += new System.EventHandler(this.miFormatImageSizeFit_Click);
            // 
            // miFormatImageSizeSetAsBG
            // 
            this.miFormatImageSizeSetAsBG.Index = 4;
            this.miFormatImageSizeSetAsBG.Text = "Set as page background";
            this.miFormatImageSizeSetAsBG.Click += new System.EventHandler(this.miFormatImageSizeSetAsBG_Click);
            // 
            // miFormatAlign
            // 
            this.miFormatAlign.Index = 1;
            this.miFormatAlign.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatAlignLeft,
            this.miFormatAlignCenter,
            this.miFormatAlignRight,
            this.menuItem32,
            this.miFormatAlignTop,
            this.miFormatAlignMiddle,
            this.miFormatAlignBottom});
            this.miFormatAlign.Text = "Align";
            // 
            // miFormatAlignLeft
            // 
            this.miFormatAlignLeft.Index = 0;
            this.miFormatAlignLeft.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.miFormatAlignLeft.Text = "Lefts";
            this.miFormatAlignLeft.Click += new System.EventHandler(this.miFormatAlignLeft_Click);
            // 
            // miFormatAlignCenter
            // 
            this.miFormatAlignCenter.Index = 1;
            this.miFormatAlignCenter.Text = "Centers";
            this.miFormatAlignCenter.Click += new System.EventHandler(this.miFormatAlignCenter_Click);
            // 
            // miFormatAlignRight
            // 
            this.miFormatAlignRight.Index = 2;
            this.miFormatAlignRight.Text = "Rights";
            this.miFormatAlignRight.Click += new System.EventHandler(this.miFormatAlignRight_Click);
            // 
            // menuItem32
            // 
            this.menuItem32.Index = 3;
            this.menuItem32.Text = "-";
            // 
            // miFormatAlignTop
            // 
            this.miFormatAlignTop.Index = 4;
            this.miFormatAlignTop.Text = "Tops";
            this.miFormatAlignTop.Click += new System.EventHandler(this.miFormatAlignTop_Click);
            // 
            // miFormatAlignMiddle
            // 
            this.miFormatAlignMiddle.Index = 5;
            this.miFormatAlignMiddle.Text = "Middles";
            this.miFormatAlignMiddle.Click += new System.EventHandler(this.miFormatAlignMiddle_Click);
            // 
            // miFormatAlignBottom
            // 
            this.miFormatAlignBottom.Index = 6;
            this.miFormatAlignBottom.Text = "Bottoms";
            this.miFormatAlignBottom.Click += new System.EventHandler(this.miFormatAlignBottom_Click);
            // 
            // miFormatSameSize
            // 
            this.miFormatSameSize.Index = 2;
            this.miFormatSameSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatSameSizeW,
            this.miFormatSameSizeH,
            this.miFormatSameSizeB});
            this.miFormatSameSize.Text = "Make same size";
            // 
            // miFormatSameSizeW
            // 
            this.miFormatSameSizeW.Index = 0;
            this.miFormatSameSizeW.Text = "Width";
            this.miFormatSameSizeW.Click += new System.EventHandler(this.miFormatSameSizeW_Click);
            // 
            // miFormatSameSizeH
            // 
            this.miFormatSameSizeH.Index = 1;
            this.miFormatSameSizeH.Text = "Height";
            this.miFormatSameSizeH.Click += new System.EventHandler(this.miFormatSameSizeH_Click);
            // 
            // miFormatSameSizeB
            // 
            this.miFormatSameSizeB.Index = 2;
            this.miFormatSameSizeB.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftL;
            this.miFormatSameSizeB.Text = "Both";
            this.miFormatSameSizeB.Click += new System.EventHandler(this.miFormatSameSizeBoth_Click);
            // 
            // miFormatCenter
            // 
            this.miFormatCenter.Index = 3;
            this.miFormatCenter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatCenterH,
            this.miFormatCenterV,
            this.miFormatCenterHDoublePage});
            this.miFormatCenter.Text = "Center in page";
            this.miFormatCenter.Click += new System.EventHandler(this.miFormatCenterInPageH_Click);
            // 
            // miFormatCenterH
            // 
            this.miFormatCenterH.Index = 0;
            this.miFormatCenterH.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
            this.miFormatCenterH.Text = "Horizontally";
            this.miFormatCenterH.Click += new System.EventHandler(this.miFormatCenterInPageH_Click);
            // 
            // miFormatCenterV
            // 
            this.miFormatCenterV.Index = 1;
            this.miFormatCenterV.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftH;
            this.miFormatCenterV.Text = "Vertically";
            this.miFormatCenterV.Click += new System.EventHandler(this.miFormatCenterInPageV_Click);
            // 
            // miFormatCenterHDoublePage
            // 
            this.miFormatCenterHDoublePage.Index = 2;
            this.miFormatCenterHDoublePage.Text = "Horizontally in double page";
            this.miFormatCenterHDoublePage.Click += new System.EventHandler(this.miFormatCenterInDoublePageH_Click);
            // 
            // miFormatSpacing
            // 
            this.miFormatSpacing.Index = 4;
            this.miFormatSpacing.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatSpacingHEqual,
            this.miFormatSpacingRemoveH,
            this.menuItem14,
            this.miFormatSpacingVEqual,
            this.miFormatSpacingRemoveV});
            this.miFormatSpacing.Text = "Spacing";
            // 
            // miFormatSpacingHEqual
            // 
            this.miFormatSpacingHEqual.Index = 0;
            this.miFormatSpacingHEqual.Text = "Make horizonatally equal";
            this.miFormatSpacingHEqual.Click += new System.EventHandler(this.miFormatSpacingHEqual_Click);
            // 
            // miFormatSpacingRemoveH
            // 
            this.miFormatSpacingRemoveH.Index = 1;
            this.miFormatSpacingRemoveH.Text = "No horizontal spacing";
            this.miFormatSpacingRemoveH.Click += new System.EventHandler(this.miFormatSpacingRemoveH_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 2;
            this.menuItem14.Text = "-";
            // 
            // miFormatSpacingVEqual
            // 
            this.miFormatSpacingVEqual.Index = 3;
            this.miFormatSpacingVEqual.Text = "Make vertically equal";
            this.miFormatSpacingVEqual.Click += new System.EventHandler(this.miFormatSpacingVEqual_Click);
            // 
            // miFormatSpacingRemoveV
            // 
            this.miFormatSpacingRemoveV.Index = 4;
            this.miFormatSpacingRemoveV.Text = "No verticall spacing";
            this.miFormatSpacingRemoveV.Click += new System.EventHandler(this.miFormatSpacingRemoveV_Click);
            // 
            // miFormatOrder
            // 
            this.miFormatOrder.Index = 5;
            this.miFormatOrder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatOrderToFront,
            this.miFormatOrderToBack,
            this.menuItem15,
            this.miFormatOrderForward,
            this.miFormatOrderBack});
            this.miFormatOrder.Text = "Order";
            // 
            // miFormatOrderToFront
            // 
            this.miFormatOrderToFront.Index = 0;
            this.miFormatOrderToFront.Text = "Bring to front";
            this.miFormatOrderToFront.Click += new System.EventHandler(this.miFormatOrderToFront_Click);
            // 
            // miFormatOrderToBack
            // 
            this.miFormatOrderToBack.Index = 1;
            this.miFormatOrderToBack.Text = "Send to back";
            this.miFormatOrderToBack.Click += new System.EventHandler(this.miFormatOrderToBack_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 2;
            this.menuItem15.Text = "-";
            // 
            // miFormatOrderForward
            // 
            this.miFormatOrderForward.Index = 3;
            this.miFormatOrderForward.Text = "Bring forward";
            this.miFormatOrderForward.Click += new System.EventHandler(this.miFormatOrderForward_Click);
            // 
            // miFormatOrderBack
            // 
            this.miFormatOrderBack.Index = 4;
            this.miFormatOrderBack.Text = "Send backwards";
            this.miFormatOrderBack.Click += new System.EventHandler(this.miFormatOrderBack_Click);
            // 
            // miFormatRotate
            // 
            this.miFormatRotate.Index = 6;
            this.miFormatRotate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatRotateRight,
            this.miFormatRotateLeft,
            this.menuItem29,
            this.miFormatRotateRightSmall,
            this.miFormatRotateLeftSmall});
            this.miFormatRotate.Text = "Rotate";
            // 
            // miFormatRotateRight
            // 
            this.miFormatRotateRight.Index = 0;
            this.miFormatRotateRight.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.miFormatRotateRight.Text = "Right";
            this.miFormatRotateRight.Click += new System.EventHandler(this.miFormatRotateRight_Click);
            // 
            // miFormatRotateLeft
            // 
            this.miFormatRotateLeft.Index = 1;
            this.miFormatRotateLeft.Text = "Left";
            this.miFormatRotateLeft.Click += new System.EventHandler(this.miFormatRotateLeft_Click);
            // 
            // menuItem29
            // 
            this.menuItem29.Index = 2;
            this.menuItem29.Text = "-";
            // 
            // miFormatRotateRightSmall
            // 
            this.miFormatRotateRightSmall.Index = 3;
            this.miFormatRotateRightSmall.Text = "a  bit to the right";
            this.miFormatRotateRightSmall.Click += new System.EventHandler(this.miFormatRotateRightSmall_Click);
            // 
            // miFormatRotateLeftSmall
            // 
            this.miFormatRotateLeftSmall.Index = 4;
            this.miFormatRotateLeftSmall.Text = "a bit to the left";
            this.miFormatRotateLeftSmall.Click += new System.EventHandler(this.miFormatRotateLeftSmall_Click);
            // 
            // miFormatFlip
            // 
            this.miFormatFlip.Index = 7;
            this.miFormatFlip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFormatFlipHorisontal,
            this.miFormatFlipVertical});
            this.miFormatFlip.Text = "Flip";
            // 
            // miFormatFlipHorisontal
            // 
            this.miFormatFlipHorisontal.Index = 0;
            this.miFormatFlipHorisontal.Text = "Horizontally";
            this.miFormatFlipHorisontal.Click += new System.EventHandler(this.miFormatFlipHorizontal_Click);
            // 
            // miFormatFlipVertical
            // 
            this.miFormatFlipVertical.Index = 1;
            this.miFormatFlipVertical.Text = "Vertically";
            this.miFormatFlipVertical.Click += new System.EventHandler(this.miFormatFlipVertical_Click);
            // 
            // miDesign
            // 
            this.miDesign.Index = 4;
            this.miDesign.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignFrames,
            this.miDesignMasks,
            this.miDesignEffects,
            this.miDesignBG,
            this.miDesignText,
            this.miDesignClipArt,
            this.menuItem2,
            this.miDesignAdvanced});
            this.miDesign.Text = "Design";
            this.miDesign.Popup += new System.EventHandler(this.menuDesign_Popup);
            // 
            // miDesignFrames
            // 
            this.miDesignFrames.Index = 0;
            this.miDesignFrames.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignFramesSet,
            this.miDesignFramesRemove});
            this.miDesignFrames.Text = "Frames";
            // 
            // miDesignFramesSet
            // 
            this.miDesignFramesSet.Index = 0;
            this.miDesignFramesSet.Text = "Apply last frame";
            this.miDesignFramesSet.Click += new System.EventHandler(this.miDesignFramesSet_Click);
            // 
            // miDesignFramesRemove
            // 
            this.miDesignFramesRemove.Index = 1;
            this.miDesignFramesRemove.Text = "Remove frame";
            this.miDesignFramesRemove.Click += new System.EventHandler(this.miDesignFramesRemove_Click);
            // 
            // miDesignMasks
            // 
            this.miDesignMasks.Index = 1;
            this.miDesignMasks.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignMasksSet,
            this.miDesignMasksRemove});
            this.miDesignMasks.Text = "Masks";
            // 
            // miDesignMasksSet
            // 
            this.miDesignMasksSet.Index = 0;
            this.miDesignMasksSet.Text = "Apply last mask";
            this.miDesignMasksSet.Click += new System.EventHandler(this.miDesignMasksSet_Click);
            // 
            // miDesignMasksRemove
            // 
            this.miDesignMasksRemove.Index = 1;
            this.miDesignMasksRemove.Text = "Remove mask";
            this.miDesignMasksRemove.Click += new System.EventHandler(this.miDesignMasksRemove_Click);
            // 
            // miDesignEffects
            // 
            this.miDesignEffects.Index = 2;
            this.miDesignEffects.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignEffectsSet,
            this.miDesignEffectsRemove,
            this.miDesignEffectsSetOpacity,
            this.miDesignEffectsRemoveOpacity});
            this.miDesignEffects.Text = "Effects";
            // 
            // miDesignEffectsSet
            // 
            this.miDesignEffectsSet.Index = 0;
            this.miDesignEffectsSet.Text = "Apply last effect";
            this.miDesignEffectsSet.Click += new System.EventHandler(this.miDesignEffectsSet_Click);
            // 
            // miDesignEffectsRemove
            // 
            this.miDesignEffectsRemove.Index = 1;
            this.miDesignEffectsRemove.Text = "Remove effect";
            this.miDesignEffectsRemove.Click += new System.EventHandler(this.miDesignEffectsRemove_Click);
            // 
            // miDesignEffectsSetOpacity
            // 
            this.miDesignEffectsSetOpacity.Index = 2;
            this.miDesignEffectsSetOpacity.Text = "Set opacity...";
            this.miDesignEffectsSetOpacity.Click += new System.EventHandler(this.miDesignEffectsSetOpacity_Click);
            // 
            // miDesignEffectsRemoveOpacity
            // 
            this.miDesignEffectsRemoveOpacity.Index = 3;
            this.miDesignEffectsRemoveOpacity.Text = "Reset opacity";
            this.miDesignEffectsRemoveOpacity.Click += new System.EventHandler(this.miDesignEffectsRemoveOpacity_Click);
            // 
            // miDesignBG
            // 
            this.miDesignBG.Index = 3;
            this.miDesignBG.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignBGSetColor,
            this.miDesignBGSetOpacity,
            this.miDesignBGReset});
            this.miDesignBG.Text = "Backgrounds";
            // 
            // miDesignBGSetColor
            // 
            this.miDesignBGSetColor.Index = 0;
            this.miDesignBGSetColor.Text = "Set color";
            this.miDesignBGSetColor.Click += new System.EventHandler(this.miDesignBGSetColor_Click);
            // 
            // miDesignBGSetOpacity
            // 
            this.miDesignBGSetOpacity.Index = 1;
            this.miDesignBGSetOpacity.Text = "Set opacity";
            this.miDesignBGSetOpacity.Click += new System.EventHandler(this.miDesignBGSetOpacity_Click);
            // 
            // miDesignBGReset
            // 
            this.miDesignBGReset.Index = 2;
            this.miDesignBGReset.Text = "Clear";
            this.miDesignBGReset.Click += new System.EventHandler(this.miDesignBGReset_Click);
            // 
            // miDesignText
            // 
            this.miDesignText.Index = 4;
            this.miDesignText.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignTextAdd,
            this.miDesignTextSetOptions});
            this.miDesignText.Text = "Texts";
            // 
            // miDesignTextAdd
            // 
            this.miDesignTextAdd.Index = 0;
            this.miDesignTextAdd.Text = "Add text";
            this.miDesignTextAdd.Click += new System.EventHandler(this.miDesignTextAdd_Click);
            // 
            // miDesignTextSetOptions
            // 
            this.miDesignTextSetOptions.Index = 1;
            this.miDesignTextSetOptions.Text = "Set text desing";
            this.miDesignTextSetOptions.Click += new System.EventHandler(this.miDesignTextSetOptions_Click);
            // 
            // miDesignClipArt
            // 
            this.miDesignClipArt.Index = 5;
            this.miDesignClipArt.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miDesignAddClipArt});
            this.miDesignClipArt.Text = "Clip arts";
            // 
            // miDesignAddClipArt
            // 
            this.miDesignAddClipArt.Index = 0;
            this.miDesignAddClipArt.Text = "Add clip art from file";
            this.miDesignAddClipArt.Click += new System.EventHandler(this.miDesignAddClipArt_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.Text = "-";
            // 
            // miDesignAdvanced
            // 
            this.miDesignAdvanced.Index = 7;
            this.miDesignAdvanced.Text = "Advanced...";
            this.miDesignAdvanced.Click += new System.EventHandler(this.miDesignAdvanced_Click);
            // 
            // miPages
            // 
            this.miPages.Index = 5;
            this.miPages.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPagesSetLayout,
            this.menuItem4,
            this.miPagesDispCover,
            this.miPagesFirst,
            this.miPagesPrev,
            this.miPagesNext,
            this.miPagesLast,
            this.menuItem20,
            this.miPagesAdd,
            this.miPagesDuplicate,
            this.miPagesRemove,
            this.menuItem6,
            this.miPagesMoveForward,
            this.miPageBackwards});
            this.miPages.Text = "Pages";
            this.miPages.Popup += new System.EventHandler(this.miPages_Popup);
            // 
            // miPagesSetLayout
            // 
            this.miPagesSetLayout.Index = 0;
            this.miPagesSetLayout.Text = "Set selected layout for this page";
            this.miPagesSetLayout.Click += new System.EventHandler(this.miPagesSetLayout_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // miPagesDispCover
            // 
            this.miPagesDispCover.Index = 2;
            this.miPagesDispCover.Text = "Display cover";
            this.miPagesDispCover.Click += new System.EventHandler(this.miPagesDispCover_Click);
            // 
            // miPagesFirst
            // 
            this.miPagesFirst.Index = 3;
            this.miPagesFirst.Text = "Display first page";
            this.miPagesFirst.Click += new System.EventHandler(this.miPagesFirst_Click);
            // 
            // miPagesPrev
            // 
            this.miPagesPrev.Index = 4;
            this.miPagesPrev.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
            this.miPagesPrev.Text = "Display previous page";
            this.miPagesPrev.Click += new System.EventHandler(this.miPagesPrev_Click);
            // 
            // miPagesNext
            // 
            this.miPagesNext.Index = 5;
            this.miPagesNext.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.miPagesNext.Text = "Display next page";
            this.miPagesNext.Click += new System.EventHandler(this.miPagesNext_Click);
            // 
            // miPagesLast
            // 
            this.miPagesLast.Index = 6;
            this.miPagesLast.Text = "Display Last page";
            this.miPagesLast.Click += new System.EventHandler(this.miPagesLast_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 7;
            this.menuItem20.Text = "-";
            // 
            // miPagesAdd
            // 
            this.miPagesAdd.Index = 8;
            this.miPagesAdd.Shortcut = System.Windows.Forms.Shortcut.CtrlJ;
            this.miPagesAdd.Text = "Add page";
            this.miPagesAdd.Click += new System.EventHandler(this.miPagesAdd_Click);
            // 
            // miPagesDuplicate
            // 
            this.miPagesDuplicate.Index = 9;
            this.miPagesDuplicate.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftJ;
            this.miPagesDuplicate.Text = "Duplicate page";
            this.miPagesDuplicate.Click += new System.EventHandler(this.miPagesDuplicate_Click);
            // 
            // miPagesRemove
            // 
            this.miPagesRemove.Index = 10;
            this.miPagesRemove.Text = "Delete page";
            this.miPagesRemove.Click += new System.EventHandler(this.miPagesRemove_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 11;
            this.menuItem6.Text = "-";
            // 
            // miPagesMoveForward
            // 
            this.miPagesMoveForward.Index = 12;
            this.miPagesMoveForward.Text = "Move page right";
            this.miPagesMoveForward.Click += new System.EventHandler(this.miPagesMoveForward_Click);
            // 
            // miPageBackwards
            // 
            this.miPageBackwards.Index = 13;
            this.miPageBackwards.Text = "Move page left";
            this.miPageBackwards.Click += new System.EventHandler(this.miPageBackwards_Click);
            // 
            // miImages
            // 
            this.miImages.Index = 6;
            this.miImages.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miImageAddPlaceHolder,
            this.menuItem5,
            this.miImagesAlbumImagesAdd,
            this.miImagesAlbumImagesRemoveSelected,
            this.miImagesAlbumImagesRemoveAll,
            this.menuItem8,
            this.miFixRedEye,
            this.menuItem3,
            this.miColorCorrection,
            this.menuItem11,
            this.miImagesRotateRight,
            this.miImagesRotateLeft});
            this.miImages.Text = "Images";
            this.miImages.Popup += new System.EventHandler(this.miImages_Popup);
            // 
            // miImageAddPlaceHolder
            // 
            this.miImageAddPlaceHolder.Index = 0;
            this.miImageAddPlaceHolder.Shortcut = System.Windows.Forms.Shortcut.ShiftIns;
            this.miImageAddPlaceHolder.Text = "Add image place holder to page";
            this.miImageAddPlaceHolder.Click += new System.EventHandler(this.miImageAddPlaceHolder_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // miImagesAlbumImagesAdd
            // 
            this.miImagesAlbumImagesAdd.Index = 2;
            this.miImagesAlbumImagesAdd.Text = "Add";
            this.miImagesAlbumImagesAdd.Click += new System.EventHandler(this.miImagesAlbumImagesAdd_Click);
            // 
            // miImagesAlbumImagesRemoveSelected
            // 
            this.miImagesAlbumImagesRemoveSelected.Index = 3;
            this.miImagesAlbumImagesRemoveSelected.Text = "Remove selected images";
            this.miImagesAlbumImagesRemoveSelected.Click += new System.EventHandler(this.miImagesAlbumImagesRemoveSelected_Click);
            // 
            // miImagesAlbumImagesRemoveAll
            // 
            this.miImagesAlbumImagesRemoveAll.Index = 4;
            this.miImagesAlbumImagesRemoveAll.Text = "Remove all images";
            this.miImagesAlbumImagesRemoveAll.Click += new System.EventHandler(this.miImagesAlbumImagesRemoveAll_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 5;
            this.menuItem8.Text = "-";
            // 
            // miFixRedEye
            // 
            this.miFixRedEye.Index = 6;
            this.miFixRedEye.Text = "Fix Red Eye";
            this.miFixRedEye.Click += new System.EventHandler(this.miFixRedEye_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 7;
            this.menuItem3.Text = "-";
            // 
            // miColorCorrection
            // 
            this.miColorCorrection.Index = 8;
            this.miColorCorrection.Text = "Color correction";
            this.miColorCorrection.Click += new System.EventHandler(this.miColorCorrection_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 9;
            this.menuItem11.Text = "-";
            // 
            // miImagesRotateRight
            // 
            this.miImagesRotateRight.Index = 10;
            this.miImagesRotateRight.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.miImagesRotateRight.Text = "Rotate right";
            this.miImagesRotateRight.Click += new System.EventHandler(this.miImagesRotateRight_Click);
            // 
            // miImagesRotateLeft
            // 
            this.miImagesRotateLeft.Index = 11;
            this.miImagesRotateLeft.Text = "Rotate left";
            this.miImagesRotateLeft.Click += new System.EventHandler(this.miImagesRotateLeft_Click);
            // 
            // miConfiguration
            // 
            this.miConfiguration.Index = 7;
            this.miConfiguration.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miConfigSystemConfig,
            this.miConfigLabProperties,
            this.miConfigLabConfiguration,
            this.menuItem196,
            this.miConfigShipment,
            this.miConfigPrices,
            this.menuItem201,
            this.miConfigCustomerVersionsMenagment,
            this.menuItem200,
            this.miConfigAffiliateMenagment,
            this.menuItem189,
            this.miConfigSampleAlbum,
            this.miConfigManuallyUpdate,
            this.miConfigCheckUpdates,
            this.miSep,
            this.miDisplayCreateExplanationScreen,
            this.miDisplayOrderExplanationScreen});
            this.miConfiguration.Text = "Configuration";
            this.miConfiguration.Popup += new System.EventHandler(this.miConfiguration_Popup);
            // 
            // miConfigSystemConfig
            // 
            this.miConfigSystemConfig.Index = 0;
            this.miConfigSystemConfig.Shortcut = System.Windows.Forms.Shortcut.AltF9;
            this.miConfigSystemConfig.Text = "System configuration";
            this.miConfigSystemConfig.Click += new System.EventHandler(this.miConfigSystemConfig_Click);
            // 
            // miConfigLabProperties
            // 
            this.miConfigLabProperties.Index = 1;
            this.miConfigLabProperties.Text = "Lab properties";
            this.miConfigLabProperties.Click += new System.EventHandler(this.miConfigLabProperties_Click);
            // 
            // miConfigLabConfiguration
            // 
            this.miConfigLabConfiguration.Index = 2;
            this.miConfigLabConfiguration.Text = "Lab configuration";
            this.miConfigLabConfiguration.Click += new System.EventHandler(this.miLabConfiguration_Click);
            // 
            // menuItem196
            // 
            this.menuItem196.Index = 3;
            this.menuItem196.Text = "-";
            // 
            // miConfigShipment
            // 
            this.miConfigShipment.Index = 4;
            this.miConfigShipment.Text = "Shipment methods...";
            this.miConfigShipment.Click += new System.EventHandler(this.miConfigShipment_Click);
            // 
            // miConfigPrices
            // 
            this.miConfigPrices.Index = 5;
            this.miConfigPrices.Text = "Prices...";
            this.miConfigPrices.Click += new System.EventHandler(this.miConfigPrices_Click);
            // 
            // menuItem201
            // 
            this.menuItem201.Index = 6;
            this.menuItem201.Text = "-";
            // 
            // miConfigCustomerVersionsMenagment
            // 
            this.miConfigCustomerVersionsMenagment.Index = 7;
            this.miConfigCustomerVersionsMenagment.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miConfigSkins,
            this.menuItem191,
            this.miConfigConfigs,
            this.menuItem199,
            this.miConfigCustomerVersions});
            this.miConfigCustomerVersionsMenagment.Text = "Customer versions";
            // 
            // miConfigSkins
            // 
            this.miConfigSkins.Index = 0;
            this.miConfigSkins.Text = "Versions Skins";
            // 
            // menuItem191
            // 
            this.menuItem191.Index = 1;
            this.menuItem191.Text = "-";
            // 
            // miConfigConfigs
            // 
            this.miConfigConfigs.Index = 2;
            this.miConfigConfigs.Text = "Versions Configurations";
            // 
            // menuItem199
            // 
            this.menuItem199.Index = 3;
            this.menuItem199.Text = "-";
            // 
            // miConfigCustomerVersions
            // 
            this.miConfigCustomerVersions.Index = 4;
            this.miConfigCustomerVersions.Text = " Versions";
            // 
            // menuItem200
            // 
            this.menuItem200.Index = 8;
            this.menuItem200.Text = "-";
            // 
            // miConfigAffiliateMenagment
            // 
            this.miConfigAffiliateMenagment.Index = 9;
            this.miConfigAffiliateMenagment.Text = "Affiliate management... ";
            this.miConfigAffiliateMenagment.Click += new System.EventHandler(this.miConfigCustomers_Click);
            // 
            // menuItem189
            // 
            this.menuItem189.Index = 10;
            this.menuItem189.Text = "-";
            // 
            // miConfigSampleAlbum
            // 
            this.miConfigSampleAlbum.Index = 11;
            this.miConfigSampleAlbum.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miSampleAlbumSave,
            this.menuItem12,
            this.miSampleLockAlbum,
            this.menuItem188,
            this.miSampleLockPages});
            this.miConfigSampleAlbum.Text = "Sample album";
            this.miConfigSampleAlbum.Popup += new System.EventHandler(this.miConfigSampleAlbum_Popup);
            // 
            // miSampleAlbumSave
            // 
            this.miSampleAlbumSave.Index = 0;
            this.miSampleAlbumSave.Text = "Save as sample album";
            this.miSampleAlbumSave.Click += new System.EventHandler(this.miConfigSampleAlbum_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 1;
            this.menuItem12.Text = "-";
            // 
            // miSampleLockAlbum
            // 
            this.miSampleLockAlbum.Index = 2;
            this.miSampleLockAlbum.Text = "Lock page movement";
            this.miSampleLockAlbum.Click += new System.EventHandler(this.miSampleLockAlbum_Click);
            // 
            // menuItem188
            // 
            this.menuItem188.Index = 3;
            this.menuItem188.Text = "-";
            // 
            // miSampleLockPages
            // 
            this.miSampleLockPages.Index = 4;
            this.miSampleLockPages.Text = "Lock album pages ...";
            this.miSampleLockPages.Click += new System.EventHandler(this.miSampleLockPages_Click);
            // 
            // miConfigManuallyUpdate
            // 
            this.miConfigManuallyUpdate.Index = 12;
            this.miConfigManuallyUpdate.Text = "Manually update changes...";
            this.miConfigManuallyUpdate.Click += new System.EventHandler(this.miConfigManuallyUpdate_Click);
            // 
            // miConfigCheckUpdates
            // 
            this.miConfigCheckUpdates.Index = 13;
            this.miConfigCheckUpdates.Text = "Check for latest updates...";
            this.miConfigCheckUpdates.Click += new System.EventHandler(this.miConfigCheckUpdates_Click);
            // 
            // miSep
            // 
            this.miSep.Index = 14;
            this.miSep.Text = "-";
            // 
            // miDisplayCreateExplanationScreen
            // 
            this.miDisplayCreateExplanationScreen.Index = 15;
            this.miDisplayCreateExplanationScreen.Text = "Display create album explanation screen";
            this.miDisplayCreateExplanationScreen.Click += new System.EventHandler(this.miDisplayCreateExplanationScreen_Click);
            // 
            // miDisplayOrderExplanationScreen
            // 
            this.miDisplayOrderExplanationScreen.Index = 16;
            this.miDisplayOrderExplanationScreen.Text = "Display order album explanaition screen";
            this.miDisplayOrderExplanationScreen.Click += new System.EventHandler(this.miDisplayOrderExplanationScreen_Click);
            // 
            // miOrder
            // 
            this.miOrder.Index = 8;
            this.miOrder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOrderOrderAlbum,
            this.miOrderAnotherCopy,
            this.miStartFTPUploader,
            this.miBackupOrder,
            this.miRestoreOrder});
            this.miOrder.Text = "Order";
            // 
            // miOrderOrderAlbum
            // 
            this.miOrderOrderAlbum.Index = 0;
            this.miOrderOrderAlbum.Text = "Order album";
            this.miOrderOrderAlbum.Click += new System.EventHandler(this.miOrderOrderAlbum_Click);
            // 
            // miOrderAnotherCopy
            // 
            this.miOrderAnotherCopy.Index = 1;
            this.miOrderAnotherCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftR;
            this.miOrderAnotherCopy.ShowShortcut = false;
            this.miOrderAnotherCopy.Text = "Order another copy";
            this.miOrderAnotherCopy.Click += new System.EventHandler(this.miOrderAnotherCopy_Click);
            // 
            // miStartFTPUploader
            // 
            this.miStartFTPUploader.Index = 2;
            this.miStartFTPUploader.Text = "Start FTP Uploader";
            this.miStartFTPUploader.Click += new System.EventHandler(this.miStartFTPUploader_Click);
            // 
            // miBackupOrder
            // 
            this.miBackupOrder.Index = 3;
            this.miBackupOrder.Text = "Backup Order";
            this.miBackupOrder.Click += new System.EventHandler(this.miBackupOrder_Click);
            // 
            // miRestoreOrder
            // 
            this.miRestoreOrder.Index = 4;
            this.miRestoreOrder.Text = "Restore Order";
            this.miRestoreOrder.Click += new System.EventHandler(this.miRestoreOrder_Click);
            // 
            // miPrint
            // 
            this.miPrint.Index = 9;
            this.miPrint.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPrintAlbum,
            this.miPrintShowJobsList});
            this.miPrint.Text = "Print";
            // 
            // miPrintAlbum
            // 
            this.miPrintAlbum.Index = 0;
            this.miPrintAlbum.Text = "Print album";
            this.miPrintAlbum.Click += new System.EventHandler(this.miPrintAlbum_Click);
            // 
            // miPrintShowJobsList
            // 
            this.miPrintShowJobsList.Index = 1;
            this.miPrintShowJobsList.Text = "Show jobs list";
            this.miPrintShowJobsList.Click += new System.EventHandler(this.miPrintShowJobsList_Click);
            // 
            // miHelp
            // 
            this.miHelp.Index = 10;
            this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miHelpShowHelp,
            this.miHelpAbout});
            this.miHelp.Text = "Help";
            this.miHelp.Popup += new System.EventHandler(this.miHelp_Popup);
            // 
            // miHelpShowHelp
            // 
            this.miHelpShowHelp.Index = 0;
            this.miHelpShowHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.miHelpShowHelp.Text = "Show help";
            this.miHelpShowHelp.Click += new System.EventHandler(this.miHelpShowHelp_Click);
            // 
            // miHelpAbout
            // 
            this.miHelpAbout.Index = 1;
            this.miHelpAbout.Text = "About";
            this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
            // 
            // menuItem198
            // 
            this.menuItem198.Index = -1;
            this.menuItem198.Text = "Lab properties";
            // 
            // miLabProperties
            // 
            this.miLabProperties.Index = -1;
            this.miLabProperties.Text = "Lab properties";
            // 
            // miLabConfiguration
            // 
            this.miLabConfiguration.Index = -1;
            this.miLabConfiguration.Text = "Lab configuration";
            this.miLabConfiguration.Click += new System.EventHandler(this.miLabConfiguration_Click);
            // 
            // multipleBanner
            // 
            this.multipleBanner.BackColor = System.Drawing.Color.DodgerBlue;
            this.multipleBanner.Location = new System.Drawing.Point(745, 0);
            this.multipleBanner.Margin = new System.Windows.Forms.Padding(4);
            this.multipleBanner.Name = "multipleBanner";
            this.multipleBanner.Size = new System.Drawing.Size(280, 65);
            this.multipleBanner.TabIndex = 142;
            // 
            // pnlMainToolbar
            // 
            this.pnlMainToolbar.Controls.Add(this.bntConfig);
            this.pnlMainToolbar.Controls.Add(this.lblConfig);
            this.pnlMainToolbar.Controls.Add(this.lblLoad);
            this.pnlMainToolbar.Controls.Add(this.btnLoad);
            this.pnlMainToolbar.Controls.Add(this.btnPrice);
            this.pnlMainToolbar.Controls.Add(this.lblHelp);
            this.pnlMainToolbar.Controls.Add(this.lblSite);
            this.pnlMainToolbar.Controls.Add(this.lblPrice);
            this.pnlMainToolbar.Controls.Add(this.lblOrder);
            this.pnlMainToolbar.Controls.Add(this.lblOpen);
            this.pnlMainToolbar.Controls.Add(this.lblNew);
            this.pnlMainToolbar.Controls.Add(this.btnHelp);
            this.pnlMainToolbar.Controls.Add(this.btnSite);
            this.pnlMainToolbar.Controls.Add(this.btnOrder);
            this.pnlMainToolbar.Controls.Add(this.btnOpen);
            this.pnlMainToolbar.Controls.Add(this.btnNew);
            this.pnlMainToolbar.Location = new System.Drawing.Point(0, 0);
            this.pnlMainToolbar.Name = "pnlMainToolbar";
            this.pnlMainToolbar.Size = new System.Drawing.Size(551, 65);
            this.pnlMainToolbar.TabIndex = 0;
            // 
            // bntConfig
            // 
            this.bntConfig.BackColor = System.Drawing.Color.Transparent;
            this.bntConfig.ColorActive = System.Drawing.SystemColors.WindowText;
            this.bntConfig.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.bntConfig.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.bntConfig.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.bntConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bntConfig.Location = new System.Drawing.Point(290, 7);
            this.bntConfig.Name = "bntConfig";
            this.bntConfig.Size = new System.Drawing.Size(36, 30);
            this.bntConfig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.bntConfig.TabIndex = 22;
            this.bntConfig.TabStop = false;
            this.bntConfig.Text = "";
            this.bntConfig.Click += new System.EventHandler(this.bntConfig_Click);
            // 
            // lblConfig
            // 
            this.lblConfig.BackColor = System.Drawing.Color.Transparent;
            this.lblConfig.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblConfig.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblConfig.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblConfig.Location = new System.Drawing.Point(275, 40);
            this.lblConfig.Margin = new System.Windows.Forms.Padding(4);
            this.lblConfig.Name = "lblConfig";
            this.lblConfig.Size = new System.Drawing.Size(67, 18);
            this.lblConfig.TabIndex = 21;
            this.lblConfig.TabStop = false;
            this.lblConfig.Text = "Config";
            this.lblConfig.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLoad
            // 
            this.lblLoad.BackColor = System.Drawing.Color.Transparent;
            this.lblLoad.ColorInactive = System.Drawing.Color.White;
            this.lblLoad.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblLoad.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblLoad.Location = new System.Drawing.Point(141, 40);
            this.lblLoad.Margin = new System.Windows.Forms.Padding(4);
            this.lblLoad.Name = "lblLoad";
            this.lblLoad.Size = new System.Drawing.Size(67, 18);
            this.lblLoad.TabIndex = 20;
            this.lblLoad.TabStop = false;
            this.lblLoad.Text = "Load";
            this.lblLoad.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.Color.Transparent;
            this.btnLoad.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnLoad.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnLoad.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnLoad.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnLoad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLoad.Location = new System.Drawing.Point(156, 7);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(36, 30);
            this.btnLoad.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnLoad.TabIndex = 19;
            this.btnLoad.TabStop = false;
            this.btnLoad.Text = "";
            this.btnLoad.Click += new System.EventHandler(this.bntLoad_Click);
            // 
            // btnPrice
            // 
            this.btnPrice.BackColor = System.Drawing.Color.Transparent;
            this.btnPrice.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPrice.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPrice.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPrice.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPrice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrice.Location = new System.Drawing.Point(357, 7);
            this.btnPrice.Name = "btnPrice";
            this.btnPrice.Size = new System.Drawing.Size(36, 30);
            this.btnPrice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnPrice.TabIndex = 18;
            this.btnPrice.TabStop = false;
            this.btnPrice.Text = "";
            this.btnPrice.Click += new System.EventHandler(this.btnPrice_Click);
            // 
            // lblHelp
            // 
            this.lblHelp.BackColor = System.Drawing.Color.Transparent;
            this.lblHelp.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblHelp.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblHelp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblHelp.Location = new System.Drawing.Point(476, 40);
            this.lblHelp.Margin = new System.Windows.Forms.Padding(4);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(67, 18);
            this.lblHelp.TabIndex = 17;
            this.lblHelp.TabStop = false;
            this.lblHelp.Text = "Help";
            this.lblHelp.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSite
            // 
            this.lblSite.BackColor = System.Drawing.Color.Transparent;
            this.lblSite.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblSite.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblSite.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSite.Location = new System.Drawing.Point(409, 40);
            this.lblSite.Margin = new System.Windows.Forms.Padding(4);
            this.lblSite.Name = "lblSite";
            this.lblSite.Size = new System.Drawing.Size(67, 18);
            this.lblSite.TabIndex = 16;
            this.lblSite.TabStop = false;
            this.lblSite.Text = "Site";
            this.lblSite.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPrice
            // 
            this.lblPrice.BackColor = System.Drawing.Color.Transparent;
            this.lblPrice.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblPrice.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblPrice.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblPrice.Location = new System.Drawing.Point(342, 40);
            this.lblPrice.Margin = new System.Windows.Forms.Padding(4);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(67, 18);
            this.lblPrice.TabIndex = 15;
            this.lblPrice.TabStop = false;
            this.lblPrice.Text = "Prices";
            this.lblPrice.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblOrder
            // 
            this.lblOrder.BackColor = System.Drawing.Color.Transparent;
            this.lblOrder.ColorInactive = System.Drawing.Color.White;
            this.lblOrder.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblOrder.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblOrder.Location = new System.Drawing.Point(208, 40);
            this.lblOrder.Margin = new System.Windows.Forms.Padding(4);
            this.lblOrder.Name = "lblOrder";
            this.lblOrder.Size = new System.Drawing.Size(67, 18);
            this.lblOrder.TabIndex = 14;
            this.lblOrder.TabStop = false;
            this.lblOrder.Text = "Order";
            this.lblOrder.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblOpen
            // 
            this.lblOpen.BackColor = System.Drawing.Color.Transparent;
            this.lblOpen.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblOpen.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblOpen.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblOpen.Location = new System.Drawing.Point(74, 40);
            this.lblOpen.Margin = new System.Windows.Forms.Padding(4);
            this.lblOpen.Name = "lblOpen";
            this.lblOpen.Size = new System.Drawing.Size(67, 18);
            this.lblOpen.TabIndex = 13;
            this.lblOpen.TabStop = false;
            this.lblOpen.Text = "Open";
            this.lblOpen.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNew
            // 
            this.lblNew.BackColor = System.Drawing.Color.Transparent;
            this.lblNew.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblNew.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblNew.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblNew.Location = new System.Drawing.Point(7, 40);
            this.lblNew.Margin = new System.Windows.Forms.Padding(4);
            this.lblNew.Name = "lblNew";
            this.lblNew.Size = new System.Drawing.Size(67, 18);
            this.lblNew.TabIndex = 12;
            this.lblNew.TabStop = false;
            this.lblNew.Text = "New";
            this.lblNew.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnHelp.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnHelp.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnHelp.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHelp.Location = new System.Drawing.Point(491, 7);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(36, 30);
            this.btnHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnHelp.TabIndex = 5;
            this.btnHelp.TabStop = false;
            this.btnHelp.Text = "";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnSite
            // 
            this.btnSite.BackColor = System.Drawing.Color.Transparent;
            this.btnSite.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnSite.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnSite.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnSite.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnSite.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSite.Location = new System.Drawing.Point(424, 7);
            this.btnSite.Name = "btnSite";
            this.btnSite.Size = new System.Drawing.Size(36, 30);
            this.btnSite.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnSite.TabIndex = 4;
            this.btnSite.TabStop = false;
            this.btnSite.Text = "";
            this.btnSite.Click += new System.EventHandler(this.btnSite_Click);
            // 
            // btnOrder
            // 
            this.btnOrder.BackColor = System.Drawing.Color.Transparent;
            this.btnOrder.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnOrder.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnOrder.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnOrder.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnOrder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOrder.Location = new System.Drawing.Point(223, 7);
            this.btnOrder.Name = "btnOrder";
            this.btnOrder.Size = new System.Drawing.Size(36, 30);
            this.btnOrder.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnOrder.TabIndex = 2;
            this.btnOrder.TabStop = false;
            this.btnOrder.Text = "";
            this.btnOrder.Click += new System.EventHandler(this.btnOrder_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.BackColor = System.Drawing.Color.Transparent;
            this.btnOpen.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnOpen.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnOpen.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnOpen.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnOpen.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpen.Location = new System.Drawing.Point(89, 7);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(36, 30);
            this.btnOpen.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnOpen.TabIndex = 1;
            this.btnOpen.TabStop = false;
            this.btnOpen.Text = "";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnNew
            // 
            this.btnNew.BackColor = System.Drawing.Color.Transparent;
            this.btnNew.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnNew.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnNew.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnNew.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnNew.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNew.Location = new System.Drawing.Point(22, 7);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(36, 30);
            this.btnNew.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnNew.TabIndex = 0;
            this.btnNew.TabStop = false;
            this.btnNew.Text = "";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlBottom);
            this.pnlMain.Controls.Add(this.pnlRight);
            this.pnlMain.Controls.Add(this.pnlCenter);
            this.pnlMain.Controls.Add(this.pnlLeft);
            this.pnlMain.Location = new System.Drawing.Point(0, 65);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlMain.Size = new System.Drawing.Size(1025, 515);
            this.pnlMain.TabIndex = 141;
            this.pnlMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlMain_Paint);
            this.pnlMain.Resize += new System.EventHandler(this.pnlMain_Resize);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBottom.Controls.Add(this.listViewAlbumPages);
            this.pnlBottom.Location = new System.Drawing.Point(2, 415);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(1020, 96);
            this.pnlBottom.TabIndex = 3;
            this.pnlBottom.SizeChanged += new System.EventHandler(this.pnlBottom_SizeChanged);
            // 
            // pnlRight
            // 
            this.pnlRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRight.Controls.Add(this.pnlImageCtrls);
            this.pnlRight.Location = new System.Drawing.Point(859, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(163, 406);
            this.pnlRight.TabIndex = 2;
            this.pnlRight.SizeChanged += new System.EventHandler(this.pnlRight_SizeChanged);
            // 
            // pnlImageCtrls
            // 
            this.pnlImageCtrls.Controls.Add(this.pnlImgButtons);
            this.pnlImageCtrls.Controls.Add(this.listViewImages);
            this.pnlImageCtrls.Location = new System.Drawing.Point(7, 7);
            this.pnlImageCtrls.Name = "pnlImageCtrls";
            this.pnlImageCtrls.Size = new System.Drawing.Size(169, 394);
            this.pnlImageCtrls.TabIndex = 20;
            this.pnlImageCtrls.SizeChanged += new System.EventHandler(this.pnlImageCtrls_SizeChanged);
            // 
            // pnlImgButtons
            // 
            this.pnlImgButtons.Controls.Add(this.btnImgRedEye);
            this.pnlImgButtons.Controls.Add(this.btnImgAdd);
            this.pnlImgButtons.Controls.Add(this.btnImgRRight);
            this.pnlImgButtons.Controls.Add(this.btnImgRemove);
            this.pnlImgButtons.Controls.Add(this.btnImgRLeft);
            this.pnlImgButtons.Location = new System.Drawing.Point(7, 3);
            this.pnlImgButtons.Name = "pnlImgButtons";
            this.pnlImgButtons.Size = new System.Drawing.Size(136, 30);
            this.pnlImgButtons.TabIndex = 24;
            // 
            // btnImgRedEye
            // 
            this.btnImgRedEye.BackColor = System.Drawing.Color.Transparent;
            this.btnImgRedEye.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgRedEye.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgRedEye.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgRedEye.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgRedEye.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgRedEye.Location = new System.Drawing.Point(112, 4);
            this.btnImgRedEye.Name = "btnImgRedEye";
            this.btnImgRedEye.Size = new System.Drawing.Size(22, 22);
            this.btnImgRedEye.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnImgRedEye.TabIndex = 23;
            this.btnImgRedEye.TabStop = false;
            this.btnImgRedEye.Text = "";
            this.btnImgRedEye.Click += new System.EventHandler(this.btnImgRedEye_Click);
            // 
            // btnImgAdd
            // 
            this.btnImgAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnImgAdd.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgAdd.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgAdd.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgAdd.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgAdd.Location = new System.Drawing.Point(1, 4);
            this.btnImgAdd.Name = "btnImgAdd";
            this.btnImgAdd.Size = new System.Drawing.Size(22, 22);
            this.btnImgAdd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnImgAdd.TabIndex = 18;
            this.btnImgAdd.TabStop = false;
            this.btnImgAdd.Text = "";
            this.btnImgAdd.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImgAdd.Click += new System.EventHandler(this.btnAddImages_Click);
            // 
            // btnImgRRight
            // 
            this.btnImgRRight.BackColor = System.Drawing.Color.Transparent;
            this.btnImgRRight.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgRRight.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgRRight.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgRRight.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgRRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgRRight.Location = new System.Drawing.Point(83, 4);
            this.btnImgRRight.Name = "btnImgRRight";
            this.btnImgRRight.Size = new System.Drawing.Size(22, 22);
            this.btnImgRRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnImgRRight.TabIndex = 21;
            this.btnImgRRight.TabStop = false;
            this.btnImgRRight.Text = "";
            this.btnImgRRight.Click += new System.EventHandler(this.btnImgRRight_Click);
            // 
            // btnImgRemove
            // 
            this.btnImgRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnImgRemove.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgRemove.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgRemove.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgRemove.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgRemove.Location = new System.Drawing.Point(27, 4);
            this.btnImgRemove.Name = "btnImgRemove";
            this.btnImgRemove.Size = new System.Drawing.Size(22, 22);
            this.btnImgRemove.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnImgRemove.TabIndex = 17;
            this.btnImgRemove.TabStop = false;
            this.btnImgRemove.Text = "";
            this.btnImgRemove.Click += new System.EventHandler(this.btnRemoveImages_Click);
            // 
            // btnImgRLeft
            // 
            this.btnImgRLeft.BackColor = System.Drawing.Color.Transparent;
            this.btnImgRLeft.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgRLeft.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgRLeft.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgRLeft.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgRLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgRLeft.Location = new System.Drawing.Point(56, 4);
            this.btnImgRLeft.Name = "btnImgRLeft";
            this.btnImgRLeft.Size = new System.Drawing.Size(22, 22);
            this.btnImgRLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.btnImgRLeft.TabIndex = 22;
            this.btnImgRLeft.TabStop = false;
            this.btnImgRLeft.Text = "";
            this.btnImgRLeft.Click += new System.EventHandler(this.btnImgRLeft_Click);
            // 
            // pnlCenter
            // 
            this.pnlCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCenter.Controls.Add(this.pnlAlbumToolbar);
            this.pnlCenter.Controls.Add(this.panelDisplayedImage);
            this.pnlCenter.Location = new System.Drawing.Point(179, 3);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(674, 406);
            this.pnlCenter.TabIndex = 1;
            this.pnlCenter.LocationChanged += new System.EventHandler(this.pnlCenter_LocationChanged);
            this.pnlCenter.SizeChanged += new System.EventHandler(this.pnlCenter_SizeChanged);
            // 
            // pnlAlbumToolbar
            // 
            this.pnlAlbumToolbar.AutoScroll = true;
            this.pnlAlbumToolbar.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlAlbumToolbar.Controls.Add(this.pnlEditCtrls);
            this.pnlAlbumToolbar.Controls.Add(this.pnlPageCtrls);
            this.pnlAlbumToolbar.Location = new System.Drawing.Point(3, 361);
            this.pnlAlbumToolbar.Name = "pnlAlbumToolbar";
            this.pnlAlbumToolbar.Size = new System.Drawing.Size(666, 40);
            this.pnlAlbumToolbar.TabIndex = 0;
            this.pnlAlbumToolbar.SizeChanged += new System.EventHandler(this.pnlAlbumToolbar_SizeChanged);
            // 
            // pnlEditCtrls
            // 
            this.pnlEditCtrls.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlEditCtrls.AutoScroll = true;
            this.pnlEditCtrls.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlEditCtrls.Controls.Add(this.btnUndo);
            this.pnlEditCtrls.Controls.Add(this.btnRedo);
            this.pnlEditCtrls.Controls.Add(this.btnAdvanced);
            this.pnlEditCtrls.Controls.Add(this.btnZoomOut);
            this.pnlEditCtrls.Controls.Add(this.btnZoomIn);
            this.pnlEditCtrls.Controls.Add(this.btnPageAdd);
            this.pnlEditCtrls.Controls.Add(this.btnPageRemove);
            this.pnlEditCtrls.Controls.Add(this.btnElemRightRotate);
            this.pnlEditCtrls.Controls.Add(this.btnAddTextElement);
            this.pnlEditCtrls.Controls.Add(this.btnImgFit);
            this.pnlEditCtrls.Controls.Add(this.btnPageDup);
            this.pnlEditCtrls.Controls.Add(this.btnImgFill);
            this.pnlEditCtrls.Controls.Add(this.btnPageForward);
            this.pnlEditCtrls.Controls.Add(this.btnElemLeftRotate);
            this.pnlEditCtrls.Controls.Add(this.btnPageBackward);
            this.pnlEditCtrls.Location = new System.Drawing.Point(301, 8);
            this.pnlEditCtrls.Name = "pnlEditCtrls";
            this.pnlEditCtrls.Size = new System.Drawing.Size(428, 30);
            this.pnlEditCtrls.TabIndex = 0;
            // 
            // btnUndo
            // 
            this.btnUndo.BackColor = System.Drawing.Color.Transparent;
            this.btnUndo.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnUndo.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnUndo.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnUndo.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnUndo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUndo.Location = new System.Drawing.Point(7, 4);
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.Size = new System.Drawing.Size(22, 22);
            this.btnUndo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnUndo.TabIndex = 28;
            this.btnUndo.TabStop = false;
            this.btnUndo.Text = "";
            this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
            // 
            // btnRedo
            // 
            this.btnRedo.BackColor = System.Drawing.Color.Transparent;
            this.btnRedo.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnRedo.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnRedo.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnRedo.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnRedo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRedo.Location = new System.Drawing.Point(33, 4);
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.Size = new System.Drawing.Size(22, 22);
            this.btnRedo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnRedo.TabIndex = 29;
            this.btnRedo.TabStop = false;
            this.btnRedo.Text = "";
            this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvanced.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnAdvanced.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnAdvanced.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnAdvanced.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnAdvanced.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAdvanced.Location = new System.Drawing.Point(61, 4);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(22, 22);
            this.btnAdvanced.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnAdvanced.TabIndex = 27;
            this.btnAdvanced.TabStop = false;
            this.btnAdvanced.Text = "";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.btnZoomOut.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnZoomOut.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnZoomOut.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnZoomOut.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnZoomOut.Location = new System.Drawing.Point(256, 4);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(22, 22);
            this.btnZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnZoomOut.TabIndex = 26;
            this.btnZoomOut.TabStop = false;
            this.btnZoomOut.Text = "";
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnZoomIn.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnZoomIn.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnZoomIn.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnZoomIn.Location = new System.Drawing.Point(230, 4);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(22, 22);
            this.btnZoomIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnZoomIn.TabIndex = 25;
            this.btnZoomIn.TabStop = false;
            this.btnZoomIn.Text = "";
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnPageAdd
            // 
            this.btnPageAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnPageAdd.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPageAdd.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPageAdd.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPageAdd.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPageAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPageAdd.Location = new System.Drawing.Point(91, 4);
            this.btnPageAdd.Name = "btnPageAdd";
            this.btnPageAdd.Size = new System.Drawing.Size(22, 22);
            this.btnPageAdd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPageAdd.TabIndex = 5;
            this.btnPageAdd.TabStop = false;
            this.btnPageAdd.Text = "";
            this.btnPageAdd.Click += new System.EventHandler(this.btnAddPage_Click);
            // 
            // btnPageRemove
            // 
            this.btnPageRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnPageRemove.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPageRemove.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPageRemove.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPageRemove.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPageRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPageRemove.Location = new System.Drawing.Point(117, 4);
            this.btnPageRemove.Name = "btnPageRemove";
            this.btnPageRemove.Size = new System.Drawing.Size(22, 22);
            this.btnPageRemove.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPageRemove.TabIndex = 4;
            this.btnPageRemove.TabStop = false;
            this.btnPageRemove.Text = "";
            this.btnPageRemove.Click += new System.EventHandler(this.btnRemovePage_Click);
            // 
            // btnElemRightRotate
            // 
            this.btnElemRightRotate.BackColor = System.Drawing.Color.Transparent;
            this.btnElemRightRotate.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnElemRightRotate.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnElemRightRotate.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnElemRightRotate.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnElemRightRotate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnElemRightRotate.Location = new System.Drawing.Point(368, 4);
            this.btnElemRightRotate.Name = "btnElemRightRotate";
            this.btnElemRightRotate.Size = new System.Drawing.Size(22, 22);
            this.btnElemRightRotate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnElemRightRotate.TabIndex = 12;
            this.btnElemRightRotate.TabStop = false;
            this.btnElemRightRotate.Text = "";
            this.btnElemRightRotate.Click += new System.EventHandler(this.btnElemRightRotate_Click);
            // 
            // btnAddTextElement
            // 
            this.btnAddTextElement.BackColor = System.Drawing.Color.Transparent;
            this.btnAddTextElement.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnAddTextElement.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnAddTextElement.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnAddTextElement.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnAddTextElement.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddTextElement.Location = new System.Drawing.Point(398, 4);
            this.btnAddTextElement.Name = "btnAddTextElement";
            this.btnAddTextElement.Size = new System.Drawing.Size(22, 22);
            this.btnAddTextElement.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnAddTextElement.TabIndex = 22;
            this.btnAddTextElement.TabStop = false;
            this.btnAddTextElement.Text = "";
            this.btnAddTextElement.Click += new System.EventHandler(this.btnAddTextElement_Click);
            // 
            // btnImgFit
            // 
            this.btnImgFit.BackColor = System.Drawing.Color.Transparent;
            this.btnImgFit.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgFit.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgFit.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgFit.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgFit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgFit.Location = new System.Drawing.Point(286, 4);
            this.btnImgFit.Name = "btnImgFit";
            this.btnImgFit.Size = new System.Drawing.Size(22, 22);
            this.btnImgFit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnImgFit.TabIndex = 9;
            this.btnImgFit.TabStop = false;
            this.btnImgFit.Text = "";
            this.btnImgFit.Click += new System.EventHandler(this.btnImgFit_Click);
            // 
            // btnPageDup
            // 
            this.btnPageDup.BackColor = System.Drawing.Color.Transparent;
            this.btnPageDup.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPageDup.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPageDup.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPageDup.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPageDup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPageDup.Location = new System.Drawing.Point(143, 4);
            this.btnPageDup.Name = "btnPageDup";
            this.btnPageDup.Size = new System.Drawing.Size(22, 22);
            this.btnPageDup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPageDup.TabIndex = 6;
            this.btnPageDup.TabStop = false;
            this.btnPageDup.Text = "";
            this.btnPageDup.Click += new System.EventHandler(this.btnPageDup_Click);
            // 
            // btnImgFill
            // 
            this.btnImgFill.BackColor = System.Drawing.Color.Transparent;
            this.btnImgFill.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnImgFill.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnImgFill.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnImgFill.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnImgFill.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImgFill.Location = new System.Drawing.Point(312, 4);
            this.btnImgFill.Name = "btnImgFill";
            this.btnImgFill.Size = new System.Drawing.Size(22, 22);
            this.btnImgFill.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnImgFill.TabIndex = 10;
            this.btnImgFill.TabStop = false;
            this.btnImgFill.Text = "";
            this.btnImgFill.Click += new System.EventHandler(this.btnImgFill_Click);
            // 
            // btnPageForward
            // 
            this.btnPageForward.BackColor = System.Drawing.Color.Transparent;
            this.btnPageForward.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPageForward.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPageForward.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPageForward.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPageForward.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPageForward.Location = new System.Drawing.Point(200, 4);
            this.btnPageForward.Name = "btnPageForward";
            this.btnPageForward.Size = new System.Drawing.Size(22, 22);
            this.btnPageForward.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPageForward.TabIndex = 8;
            this.btnPageForward.TabStop = false;
            this.btnPageForward.Text = "";
            this.btnPageForward.Click += new System.EventHandler(this.btnPageForward_Click);
            // 
            // btnElemLeftRotate
            // 
            this.btnElemLeftRotate.BackColor = System.Drawing.Color.Transparent;
            this.btnElemLeftRotate.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnElemLeftRotate.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnElemLeftRotate.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnElemLeftRotate.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnElemLeftRotate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnElemLeftRotate.Location = new System.Drawing.Point(342, 4);
            this.btnElemLeftRotate.Name = "btnElemLeftRotate";
            this.btnElemLeftRotate.Size = new System.Drawing.Size(22, 22);
            this.btnElemLeftRotate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnElemLeftRotate.TabIndex = 11;
            this.btnElemLeftRotate.TabStop = false;
            this.btnElemLeftRotate.Text = "";
            this.btnElemLeftRotate.Click += new System.EventHandler(this.btnElemLeftRotate_Click);
            // 
            // btnPageBackward
            // 
            this.btnPageBackward.BackColor = System.Drawing.Color.Transparent;
            this.btnPageBackward.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnPageBackward.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPageBackward.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnPageBackward.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnPageBackward.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPageBackward.Location = new System.Drawing.Point(174, 4);
            this.btnPageBackward.Name = "btnPageBackward";
            this.btnPageBackward.Size = new System.Drawing.Size(22, 22);
            this.btnPageBackward.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPageBackward.TabIndex = 7;
            this.btnPageBackward.TabStop = false;
            this.btnPageBackward.Text = "";
            this.btnPageBackward.Click += new System.EventHandler(this.btnPageBackward_Click);
            // 
            // pnlPageCtrls
            // 
            this.pnlPageCtrls.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlPageCtrls.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlPageCtrls.Controls.Add(this.btnGoToLast);
            this.pnlPageCtrls.Controls.Add(this.btnGoToFirst);
            this.pnlPageCtrls.Controls.Add(this.btnGoToPrev);
            this.pnlPageCtrls.Controls.Add(this.btnGoToNext);
            this.pnlPageCtrls.Controls.Add(this.lblPages);
            this.pnlPageCtrls.Location = new System.Drawing.Point(3, 4);
            this.pnlPageCtrls.Name = "pnlPageCtrls";
            this.pnlPageCtrls.Size = new System.Drawing.Size(259, 36);
            this.pnlPageCtrls.TabIndex = 48;
            this.pnlPageCtrls.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPageCtrls_Paint);
            // 
            // btnGoToLast
            // 
            this.btnGoToLast.BackColor = System.Drawing.Color.Transparent;
            this.btnGoToLast.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnGoToLast.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnGoToLast.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnGoToLast.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnGoToLast.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGoToLast.Location = new System.Drawing.Point(94, 4);
            this.btnGoToLast.Name = "btnGoToLast";
            this.btnGoToLast.Size = new System.Drawing.Size(28, 28);
            this.btnGoToLast.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGoToLast.TabIndex = 3;
            this.btnGoToLast.TabStop = false;
            this.btnGoToLast.Text = "";
            this.btnGoToLast.Click += new System.EventHandler(this.btnLast_Click);
            // 
            // btnGoToFirst
            // 
            this.btnGoToFirst.BackColor = System.Drawing.Color.Transparent;
            this.btnGoToFirst.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnGoToFirst.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnGoToFirst.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnGoToFirst.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnGoToFirst.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGoToFirst.Location = new System.Drawing.Point(4, 4);
            this.btnGoToFirst.Name = "btnGoToFirst";
            this.btnGoToFirst.Size = new System.Drawing.Size(28, 28);
            this.btnGoToFirst.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGoToFirst.TabIndex = 0;
            this.btnGoToFirst.TabStop = false;
            this.btnGoToFirst.Text = "";
            this.btnGoToFirst.Click += new System.EventHandler(this.btnFirst_Click);
            // 
            // btnGoToPrev
            // 
            this.btnGoToPrev.BackColor = System.Drawing.Color.Transparent;
            this.btnGoToPrev.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnGoToPrev.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnGoToPrev.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnGoToPrev.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnGoToPrev.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGoToPrev.Location = new System.Drawing.Point(34, 4);
            this.btnGoToPrev.Name = "btnGoToPrev";
            this.btnGoToPrev.Size = new System.Drawing.Size(28, 28);
            this.btnGoToPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGoToPrev.TabIndex = 1;
            this.btnGoToPrev.TabStop = false;
            this.btnGoToPrev.Text = "";
            this.btnGoToPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnGoToNext
            // 
            this.btnGoToNext.BackColor = System.Drawing.Color.Transparent;
            this.btnGoToNext.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnGoToNext.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnGoToNext.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnGoToNext.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnGoToNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGoToNext.Location = new System.Drawing.Point(64, 4);
            this.btnGoToNext.Name = "btnGoToNext";
            this.btnGoToNext.Size = new System.Drawing.Size(28, 28);
            this.btnGoToNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGoToNext.TabIndex = 2;
            this.btnGoToNext.TabStop = false;
            this.btnGoToNext.Text = "";
            this.btnGoToNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // lblPages
            // 
            this.lblPages.BackColor = System.Drawing.Color.Transparent;
            this.lblPages.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblPages.ColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblPages.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblPages.Location = new System.Drawing.Point(127, 4);
            this.lblPages.Margin = new System.Windows.Forms.Padding(4);
            this.lblPages.Name = "lblPages";
            this.lblPages.Size = new System.Drawing.Size(129, 28);
            this.lblPages.TabIndex = 15;
            this.lblPages.TabStop = false;
            this.lblPages.Text = "";
            this.lblPages.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelDisplayedImage
            // 
            this.panelDisplayedImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDisplayedImage.BackColor = System.Drawing.Color.White;
            this.panelDisplayedImage.Controls.Add(this.picDisplayedPage1);
            this.panelDisplayedImage.Location = new System.Drawing.Point(9, 7);
            this.panelDisplayedImage.Name = "panelDisplayedImage";
            this.panelDisplayedImage.Size = new System.Drawing.Size(672, 348);
            this.panelDisplayedImage.TabIndex = 47;
            this.panelDisplayedImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.panelDisplayedImage.SizeChanged += new System.EventHandler(this.panelDisplayedImage_SizeChanged);
            this.panelDisplayedImage.MouseEnter += new System.EventHandler(this.picDisplayedPage_MouseEnter);
            // 
            // picDisplayedPage1
            // 
            this.picDisplayedPage1.BackColor = System.Drawing.Color.White;
            this.picDisplayedPage1.Location = new System.Drawing.Point(52, 17);
            this.picDisplayedPage1.Name = "picDisplayedPage1";
            this.picDisplayedPage1.Size = new System.Drawing.Size(505, 263);
            this.picDisplayedPage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picDisplayedPage1.TabIndex = 0;
            this.picDisplayedPage1.TabStop = false;
            this.picDisplayedPage1.Visible = false;
            this.picDisplayedPage1.DoubleClick += new System.EventHandler(this.picDisplayedPage_DoubleClick);
            this.picDisplayedPage1.MouseLeave += new System.EventHandler(this.picDisplayedPage1_MouseLeave);
            this.picDisplayedPage1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picDisplayedPage_MouseMove);
            this.picDisplayedPage1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picDisplayedPage_MouseDown);
            this.picDisplayedPage1.Paint += new System.Windows.Forms.PaintEventHandler(this.picDisplayedPage_Paint);
            this.picDisplayedPage1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.my_MouseUp);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.Controls.Add(this.toolboxSimpleCtrl1);
            this.pnlLeft.Location = new System.Drawing.Point(5, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(163, 413);
            this.pnlLeft.TabIndex = 0;
            this.pnlLeft.SizeChanged += new System.EventHandler(this.pnlLeft_SizeChanged);
            // 
            // toolboxSimpleCtrl1
            // 
            this.toolboxSimpleCtrl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(236)))));
            this.toolboxSimpleCtrl1.ColorActive = System.Drawing.Color.White;
            this.toolboxSimpleCtrl1.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.toolboxSimpleCtrl1.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.toolboxSimpleCtrl1.ColorPushed = System.Drawing.Color.WhiteSmoke;
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxPageLayouts);
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxCliparts);
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxFrames);
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxMasks);
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxEffects);
            this.toolboxSimpleCtrl1.Controls.Add(this.toolboxBackgrounds);
            this.toolboxSimpleCtrl1.Location = new System.Drawing.Point(3, 2);
            this.toolboxSimpleCtrl1.Name = "toolboxSimpleCtrl1";
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxPageLayouts);
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxCliparts);
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxFrames);
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxMasks);
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxEffects);
            this.toolboxSimpleCtrl1.Panels.Add(this.toolboxBackgrounds);
            this.toolboxSimpleCtrl1.Size = new System.Drawing.Size(155, 406);
            this.toolboxSimpleCtrl1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.toolboxSimpleCtrl1.TabIndex = 142;
            this.toolboxSimpleCtrl1.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
            // 
            // toolboxPageLayouts
            // 
            this.toolboxPageLayouts.Controls.Add(this.panel1);
            this.toolboxPageLayouts.Controls.Add(this.cmbPicNumber);
            this.toolboxPageLayouts.Controls.Add(this.lstViewExternalCovers);
            this.toolboxPageLayouts.Controls.Add(this.listViewTemplates);
            this.toolboxPageLayouts.Controls.Add(this.pnlRadioButtons);
            this.toolboxPageLayouts.Location = new System.Drawing.Point(0, 144);
            this.toolboxPageLayouts.Name = "toolboxPageLayouts";
            this.toolboxPageLayouts.Size = new System.Drawing.Size(155, 262);
            this.toolboxPageLayouts.TabIndex = 0;
            this.toolboxPageLayouts.Text = "Page/Cover layout";
            this.toolboxPageLayouts.SizeChanged += new System.EventHandler(this.toolboxPageLayouts_SizeChanged);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(3, 68);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 4;
            // 
            // cmbPicNumber
            // 
            this.cmbPicNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbPicNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPicNumber.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbPicNumber.Location = new System.Drawing.Point(-4, 238);
            this.cmbPicNumber.Name = "cmbPicNumber";
            this.cmbPicNumber.Size = new System.Drawing.Size(159, 24);
            this.cmbPicNumber.TabIndex = 1;
            this.cmbPicNumber.SelectedIndexChanged += new System.EventHandler(this.comboNumPics_SelectedIndexChanged);
            this.cmbPicNumber.DropDown += new System.EventHandler(this.comboBox_DropDown);
            // 
            // pnlRadioButtons
            // 
            this.pnlRadioButtons.AutoSize = true;
            this.pnlRadioButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRadioButtons.Controls.Add(this.radExternalCovers);
            this.pnlRadioButtons.Controls.Add(this.radEditableCovers);
            this.pnlRadioButtons.Location = new System.Drawing.Point(3, 3);
            this.pnlRadioButtons.Name = "pnlRadioButtons";
            this.pnlRadioButtons.Size = new System.Drawing.Size(121, 46);
            this.pnlRadioButtons.TabIndex = 2;
            // 
            // radExternalCovers
            // 
            this.radExternalCovers.AutoSize = true;
            this.radExternalCovers.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.radExternalCovers.Location = new System.Drawing.Point(4, 24);
            this.radExternalCovers.Name = "radExternalCovers";
            this.radExternalCovers.Size = new System.Drawing.Size(114, 19);
            this.radExternalCovers.TabIndex = 1;
            this.radExternalCovers.Text = "External covers";
            this.radExternalCovers.CheckedChanged += new System.EventHandler(this.radCovers_CheckedChanged);
            // 
            // radEditableCovers
            // 
            this.radEditableCovers.AutoSize = true;
            this.radEditableCovers.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.radEditableCovers.Location = new System.Drawing.Point(4, 0);
            this.radEditableCovers.Name = "radEditableCovers";
            this.radEditableCovers.Size = new System.Drawing.Size(112, 19);
            this.radEditableCovers.TabIndex = 0;
            this.radEditableCovers.Text = "Editable covers";
            this.radEditableCovers.CheckedChanged += new System.EventHandler(this.radCovers_CheckedChanged);
            // 
            // toolboxCliparts
            // 
            this.toolboxCliparts.Controls.Add(this.cmbClipartTheme);
            this.toolboxCliparts.Controls.Add(this.listViewClipart);
            this.toolboxCliparts.Location = new System.Drawing.Point(0, 144);
            this.toolboxCliparts.Name = "toolboxCliparts";
            this.toolboxCliparts.Size = new System.Drawing.Size(155, 262);
            this.toolboxCliparts.TabIndex = 2;
            this.toolboxCliparts.Text = "Cliparts";
            this.toolboxCliparts.SizeChanged += new System.EventHandler(this.toolboxCliparts_SizeChanged);
            // 
            // cmbClipartTheme
            // 
            this.cmbClipartTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbClipartTheme.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbClipartTheme.FormattingEnabled = true;
            this.cmbClipartTheme.Location = new System.Drawing.Point(71, 7);
            this.cmbClipartTheme.Name = "cmbClipartTheme";
            this.cmbClipartTheme.Size = new System.Drawing.Size(159, 24);
            this.cmbClipartTheme.TabIndex = 19;
            this.cmbClipartTheme.DropDown += new System.EventHandler(this.comboBox_DropDown);
            // 
            // toolboxFrames
            // 
            this.toolboxFrames.Controls.Add(this.listViewFrames);
            this.toolboxFrames.Location = new System.Drawing.Point(0, 144);
            this.toolboxFrames.Name = "toolboxFrames";
            this.toolboxFrames.Size = new System.Drawing.Size(155, 262);
            this.toolboxFrames.TabIndex = 4;
            this.toolboxFrames.Text = "Frames";
            this.toolboxFrames.SizeChanged += new System.EventHandler(this.toolboxFrames_SizeChanged);
            // 
            // toolboxMasks
            // 
            this.toolboxMasks.Controls.Add(this.listViewMasks);
            this.toolboxMasks.Location = new System.Drawing.Point(0, 144);
            this.toolboxMasks.Name = "toolboxMasks";
            this.toolboxMasks.Size = new System.Drawing.Size(155, 262);
            this.toolboxMasks.TabIndex = 6;
            this.toolboxMasks.Text = "Masks";
            this.toolboxMasks.SizeChanged += new System.EventHandler(this.toolboxMasks_SizeChanged);
            // 
            // toolboxEffects
            // 
            this.toolboxEffects.Controls.Add(this.cmbEffects);
            this.toolboxEffects.Controls.Add(this.listViewEffects);
            this.toolboxEffects.Location = new System.Drawing.Point(0, 144);
            this.toolboxEffects.Name = "toolboxEffects";
            this.toolboxEffects.Size = new System.Drawing.Size(155, 262);
            this.toolboxEffects.TabIndex = 8;
            this.toolboxEffects.Text = "Effects";
            this.toolboxEffects.SizeChanged += new System.EventHandler(this.toolboxEffects_SizeChanged);
            // 
            // cmbEffects
            // 
            this.cmbEffects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEffects.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbEffects.FormattingEnabled = true;
            this.cmbEffects.Location = new System.Drawing.Point(13, 3);
            this.cmbEffects.Name = "cmbEffects";
            this.cmbEffects.Size = new System.Drawing.Size(121, 23);
            this.cmbEffects.TabIndex = 3;
            this.cmbEffects.DropDown += new System.EventHandler(this.comboBox_DropDown);
            // 
            // toolboxBackgrounds
            // 
            this.toolboxBackgrounds.Controls.Add(this.cmbBackgrounds);
            this.toolboxBackgrounds.Controls.Add(this.listViewBG);
            this.toolboxBackgrounds.Location = new System.Drawing.Point(0, 144);
            this.toolboxBackgrounds.Name = "toolboxBackgrounds";
            this.toolboxBackgrounds.Size = new System.Drawing.Size(155, 262);
            this.toolboxBackgrounds.TabIndex = 10;
            this.toolboxBackgrounds.Text = "Backgrounds";
            this.toolboxBackgrounds.SizeChanged += new System.EventHandler(this.toolboxBackgrounds_SizeChanged);
            // 
            // cmbBackgrounds
            // 
            this.cmbBackgrounds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBackgrounds.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbBackgrounds.FormattingEnabled = true;
            this.cmbBackgrounds.Location = new System.Drawing.Point(58, 9);
            this.cmbBackgrounds.Name = "cmbBackgrounds";
            this.cmbBackgrounds.Size = new System.Drawing.Size(159, 24);
            this.cmbBackgrounds.TabIndex = 17;
            this.cmbBackgrounds.DropDown += new System.EventHandler(this.comboBox_DropDown);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(1026, 547);
            this.Controls.Add(this.multipleBanner);
            this.Controls.Add(this.pnlMainToolbar);
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Maker Pro";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.pnlMainToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bntConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNew)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlImageCtrls.ResumeLayout(false);
            this.pnlImgButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRedEye)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgRLeft)).EndInit();
            this.pnlCenter.ResumeLayout(false);
            this.pnlAlbumToolbar.ResumeLayout(false);
            this.pnlEditCtrls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnUndo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRedo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAdvanced)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnElemRightRotate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddTextElement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgFit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageDup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImgFill)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageForward)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnElemLeftRotate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPageBackward)).EndInit();
            this.pnlPageCtrls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToLast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToFirst)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnGoToNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPages)).EndInit();
            this.panelDisplayedImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picDisplayedPage1)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.toolboxSimpleCtrl1.ResumeLayout(false);
            this.toolboxPageLayouts.ResumeLayout(false);
            this.toolboxPageLayouts.PerformLayout();
            this.pnlRadioButtons.ResumeLayout(false);
            this.pnlRadioButtons.PerformLayout();
            this.toolboxCliparts.ResumeLayout(false);
            this.toolboxFrames.ResumeLayout(false);
            this.toolboxMasks.ResumeLayout(false);
            this.toolboxEffects.ResumeLayout(false);
            this.toolboxBackgrounds.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion InitializeComponent
	}

	#endregion Class MainForm


	#region Class HelperFuntions
	
	/// <summary>
	/// Helper Functions all as public, static methods.
	/// </summary>
	public class HelperFunctions
	{		
		#region Public Methods

		/// <summary>
		/// This function analizes a line of text read from a file as user confiuguration.
		/// It will look formething like:
		/// itemsAspectRatio = 1.5
		/// Returns the string formed by the value part, the part after the =-sign.
		/// </summary>
		public static string GetValue(string keyValueString)
		{
			// Only the first '=' splits the line, so any later '=' stays in the value. For
			// example, "a=b=c" yields "b=c".
			int index = keyValueString.IndexOf("=");
			// A line without '=' returns an empty string. Callers therefore get the same result
			// for a missing separator as for an empty value. A null argument throws before this
			// point.
			if(index == -1)
				return "";

			// Moves past the '='. If '=' is the last character, index now equals the length, and
			// Substring returns an empty string instead of throwing.
			index += 1;
			// For "itemsAspectRatio = 1.5", the '=' is at 17, so the substring starts at 18 and is
			// " 1.5". The key part is thrown away.
			string valueString = keyValueString.Substring(index);

			// Only spaces and tabs are trimmed, so a trailing carriage return or newline stays
			// part of the value. " 1.5" becomes "1.5".
			valueString = valueString.TrimStart(new char[]{' ', '\t'}); // remove whitespace from start;
			valueString = valueString.TrimEnd(new char[]{' ', '\t'});  // remove whitespace from end.

			return valueString;
		}


		#endregion Public Methods

	}
	
	#endregion Class HelperFuntions

}
