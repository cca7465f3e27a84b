/*
 * Declares the main window of the album designer as a Windows Forms form. It holds fields for
 * every menu item, toolbar button, label, panel, list view, combo box and context menu the window
 * uses, plus a few Win32 message and window-style constants. It also exposes read-only properties,
 * so other classes can reach the form's shared state: the profile, the common data, the current
 * mouse selection, the actions manager and the album I/O object. Most control fields are public,
 * so helper classes holding a MainForm reference can read and change these controls directly.
 * ShowOrderFinished is the one piece of behaviour here: it shows a localized message box.
 */
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;    // for Marshal

using TelbeLia.Files;
using TelbeLia.Controls;
using TelbeLia.Utilities;

using AlbumMaker.Controls;
using AlbumMaker.Utils;

namespace AlbumMaker
{
    /// <summary>
    /// Main form of program
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form
    {

        #region Variables and properties

        /// <summary>
        /// Declared const, so the value 9 is fixed at compile time and copied into every place that
        /// uses it. Changing it means rebuilding this assembly; it is not a runtime setting.
        /// </summary>
        private const int m_splitWidth=9;
        /// <summary>
        /// Win32 message number 15 (0x000F) is WM_PAINT, which Windows sends when a window's client
        /// area must be redrawn. Kept as an int so it can be compared directly with a WinForms
        /// Message.Msg value.
        /// </summary>
        private const int WM_PAINT = 15;
        /// <summary>
        /// Win32 extended window style values written in decimal. 4194304 is 0x00400000
        /// (WS_EX_LAYOUTRTL, mirrored right-to-left layout) and 1048576 is 0x00100000
        /// (WS_EX_NOINHERITLAYOUT, child windows do not inherit that mirroring). They are separate
        /// bits and can be combined with bitwise OR, e.g. 4194304 | 1048576 = 5242880.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 4194304;
        private const int WS_EX_NOINHERITLAYOUT = 1048576;
        
        /// <summary>
        /// Public, so any class holding the form can reach the page display panel and its picture
        /// box without going through MainForm methods. Renaming or retyping either field breaks
        /// those callers at compile time.
        /// </summary>
        public AlbumMaker.Controls.MirroredPanel panelDisplayedImage;
        public System.Windows.Forms.PictureBox picDisplayedPage1;
        /// <summary>
        /// The numbered menu items carry no meaning in their names. Identify one by its Text and by
        /// where it is referenced before changing it. Most of them are public, so removing or
        /// renaming one can break any class that reaches it through the form.
        /// </summary>
        public MenuItem menuItem17;
        public MenuItem menuItem18;
        public MenuItem menuItem19;
        public MenuItem menuItem21;
        public MenuItem menuItem22;
        public MenuItem menuItem23;
        public MenuItem menuItem26;
        public MenuItem menuItem27;
        public MenuItem menuItem28;
        public MenuItem menuItem30;
        public MenuItem menuItem31;
        public MenuItem menuItem33;
        public MenuItem menuItem34;
        public MenuItem menuItem35;
        public MenuItem menuItem36;
        public MenuItem menuItem37;
        public MenuItem menuItem38;
        public MenuItem menuItem39;
        public MenuItem menuItem40;
        public MenuItem menuItem41;
        public MenuItem menuItem42;
        public MenuItem menuItem43;
        public MenuItem menuItem44;
        public System.Windows.Forms.MenuItem menuItem46;
        public System.Windows.Forms.MenuItem menuItem47;
        public System.Windows.Forms.MenuItem menuItem48;
        public System.Windows.Forms.MenuItem menuItem49;
        public System.Windows.Forms.MenuItem menuItem50;
        public System.Windows.Forms.MenuItem menuItem51;
        public System.Windows.Forms.MenuItem menuItem52;
        public System.Windows.Forms.MenuItem menuItem53;
        public System.Windows.Forms.MenuItem menuItem54;
        public System.Windows.Forms.MenuItem menuItem55;
        public System.Windows.Forms.MenuItem menuItem56;
        public System.Windows.Forms.MenuItem menuItem57;
        public System.Windows.Forms.MenuItem menuItem58;
        public System.Windows.Forms.MenuItem menuItem59;
        public System.Windows.Forms.MenuItem menuItem60;
        public System.Windows.Forms.MenuItem menuItem61;
        public System.Windows.Forms.MenuItem menuItem62;
        public System.Windows.Forms.MenuItem menuItem63;
        public System.Windows.Forms.MenuItem menuItem64;
        public System.Windows.Forms.MenuItem menuItem65;
        public System.Windows.Forms.MenuItem menuItem66;
        public System.Windows.Forms.MenuItem menuItem67;
        public System.Windows.Forms.MenuItem menuItem68;
        public System.Windows.Forms.MenuItem menuItem69;
        public System.Windows.Forms.MenuItem menuItem70;
        public System.Windows.Forms.MenuItem menuItem71;
        public System.Windows.Forms.MenuItem menuItem72;
        public System.Windows.Forms.MenuItem menuItem73;
        public System.Windows.Forms.MenuItem menuItem74;
        public System.Windows.Forms.MenuItem menuItem75;
        public System.Windows.Forms.MenuItem menuItem76;
        public System.Windows.Forms.MenuItem menuItem77;
        public System.Windows.Forms.MenuItem menuItem78;
        public System.Windows.Forms.MenuItem menuItem79;
        public System.Windows.Forms.MenuItem menuItem80;
        public System.Windows.Forms.MenuItem menuItem81;
        public System.Windows.Forms.MenuItem menuItem82;
        public System.Windows.Forms.MenuItem menuItem83;
        public System.Windows.Forms.MenuItem menuItem84;
        public System.Windows.Forms.MenuItem menuItem85;
        public System.Windows.Forms.MenuItem menuItem86;
        public System.Windows.Forms.MenuItem menuItem87;
        public System.Windows.Forms.MenuItem menuItem88;
        public System.Windows.Forms.MenuItem menuItem89;
        public System.Windows.Forms.MenuItem menuItem90;
        public System.Windows.Forms.MenuItem menuItem91;
        public System.Windows.Forms.MenuItem menuItem92;
        public System.Windows.Forms.MenuItem menuItem93;
        public System.Windows.Forms.MenuItem menuItem94;
        public System.Windows.Forms.MenuItem menuItem95;
        public System.Windows.Forms.MenuItem menuItem96;
        public System.Windows.Forms.MenuItem menuItem97;
        public System.Windows.Forms.MenuItem menuItem98;
        public System.Windows.Forms.MenuItem menuItem99;
        public System.Windows.Forms.MenuItem menuItem100;
        public System.Windows.Forms.MenuItem menuItem101;
        public System.Windows.Forms.MenuItem menuItem102;
        public System.Windows.Forms.MenuItem menuItem103;
        public System.Windows.Forms.MenuItem menuItem104;
        public System.Windows.Forms.MenuItem menuItem105;
        public System.Windows.Forms.MenuItem menuItem106;
        public System.Windows.Forms.MenuItem menuItem107;
        public System.Windows.Forms.MenuItem menuItem108;
        public System.Windows.Forms.MenuItem menuItem109;
        public System.Windows.Forms.MenuItem menuItem110;
        public System.Windows.Forms.MenuItem menuItem111;
        public System.Windows.Forms.MenuItem menuItem112;
        public System.Windows.Forms.MenuItem menuItem113;
        public System.Windows.Forms.MenuItem menuItem114;
        public System.Windows.Forms.MenuItem menuItem115;
        public System.Windows.Forms.MenuItem menuItem116;
        public System.Windows.Forms.MenuItem menuItem117;
        public System.Windows.Forms.MenuItem menuItem118;
        public System.Windows.Forms.MenuItem menuItem119;
        public System.Windows.Forms.MenuItem menuItem120;
        public System.Windows.Forms.MenuItem menuItem121;
        /// <summary>
        /// menuItem122 is private while its neighbours are public, so only MainForm's own code can
        /// reach it. The same holds for menuItem135, menuItem149 and menuItem170 through
        /// menuItem181 further down.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem122;
        public System.Windows.Forms.MenuItem menuItem123;
        public System.Windows.Forms.MenuItem menuItem124;
        public System.Windows.Forms.MenuItem menuItem125;
        public System.Windows.Forms.MenuItem menuItem126;

        public System.Windows.Forms.MenuItem menuItem127;
        public System.Windows.Forms.MenuItem menuItem128;
        public System.Windows.Forms.MenuItem menuItem129;
        public System.Windows.Forms.MenuItem menuItem130;
        /// <summary>
        /// The five main layout regions are private MirroredPanel instances, so other classes
        /// cannot rearrange the window's regions directly. Among the MirroredPanel fields, only
        /// panelDisplayedImage, pnlAlbumToolbar and pnlRadioButtons are public.
        /// </summary>
        private MirroredPanel pnlBottom;
        private MirroredPanel pnlMain;
        private MirroredPanel pnlRight;
        private MirroredPanel pnlCenter;
        private MirroredPanel pnlLeft;
        public MenuItem menuItem131;
        public MenuItem menuItem132;
        public MenuItem menuItem133;
        public System.Windows.Forms.MenuItem menuItem134;
        private System.Windows.Forms.MenuItem menuItem135;
        public System.Windows.Forms.MenuItem menuItem136;
        public System.Windows.Forms.MenuItem menuItem137;
        public System.Windows.Forms.MenuItem menuItem138;
        public System.Windows.Forms.MenuItem menuItem139;
        public System.Windows.Forms.MenuItem menuItem140;
        public System.Windows.Forms.MenuItem menuItem141;
        public System.Windows.Forms.MenuItem menuItem142;
        public System.Windows.Forms.MenuItem menuItem143;
        public System.Windows.Forms.MenuItem menuItem144;
        public System.Windows.Forms.MenuItem menuItem145;
        public System.Windows.Forms.MenuItem menuItem146;
        public System.Windows.Forms.MenuItem menuItem147;
        public System.Windows.Forms.MenuItem menuItem148;
        private System.Windows.Forms.MenuItem menuItem149;
        public System.Windows.Forms.MenuItem menuItem150;
        public System.Windows.Forms.MenuItem menuItem151;
        public System.Windows.Forms.MenuItem menuItem152;
        public System.Windows.Forms.MenuItem menuItem153;
        public System.Windows.Forms.MenuItem menuItem154;
        public System.Windows.Forms.MenuItem menuItem155;
        public System.Windows.Forms.MenuItem menuItem156;
        public System.Windows.Forms.MenuItem menuItem157;
        public System.Windows.Forms.MenuItem menuItem158;
        public System.Windows.Forms.MenuItem menuItem159;
        public System.Windows.Forms.MenuItem menuItem160;
        public System.Windows.Forms.MenuItem menuItem161;
        public System.Windows.Forms.MenuItem menuItem162;
        public System.Windows.Forms.MenuItem menuItem163;
        public System.Windows.Forms.MenuItem menuItem164;
        public System.Windows.Forms.MenuItem menuItem165;
        public System.Windows.Forms.MenuItem menuItem166;
        public System.Windows.Forms.MenuItem menuItem167;
        public System.Windows.Forms.MenuItem menuItem168;
        public System.Windows.Forms.MenuItem menuItem169;
        private System.Windows.Forms.MenuItem menuItem170;
        private System.Windows.Forms.MenuItem menuItem171;
        private System.Windows.Forms.MenuItem menuItem172;
        private System.Windows.Forms.MenuItem menuItem173;
        private System.Windows.Forms.MenuItem menuItem174;
        private System.Windows.Forms.MenuItem menuItem175;
        private System.Windows.Forms.MenuItem menuItem176;
        private System.Windows.Forms.MenuItem menuItem177;
        private System.Windows.Forms.MenuItem menuItem178;
        private System.Windows.Forms.MenuItem menuItem179;
        private System.Windows.Forms.MenuItem menuItem180;
        private System.Windows.Forms.MenuItem menuItem181;
        /// <summary>
        /// menuItem182 to menuItem187 are public like most numbered items, so outside code may
        /// enable, hide or relabel them.
        /// </summary>
        public MenuItem menuItem182;
        public MenuItem menuItem183;
        public MenuItem menuItem184;
        public MenuItem menuItem185;
        public MenuItem menuItem186;
        public MenuItem menuItem187;
        /// <summary>
        /// Public TelbeLiaListView for the album pages. Callers can change its items directly, so
        /// any count shown elsewhere, such as in lblPages, is only as current as the code that
        /// refreshes it.
        /// </summary>
        public TelbeLia.Controls.TelbeLiaListView listViewAlbumPages;
        /// <summary>
        /// Album toolbar buttons are public ImagePushButtonCtrl fields, so code outside the form
        /// can enable or disable them to match the current selection or page.
        /// </summary>
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgAdd;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgRemove;
        public AlbumMaker.Controls.MirroredPanel pnlAlbumToolbar;
        public TelbeLia.Controls.ImagePushButtonCtrl btnPageForward;
        public TelbeLia.Controls.ImagePushButtonCtrl btnPageBackward;
        /// <summary>
        /// lblPages is private, unlike the page navigation buttons around it, so only MainForm's
        /// own code can change its text.
        /// </summary>
        private TelbeLia.Controls.ImageLabelCtrl lblPages;
        public TelbeLia.Controls.ImagePushButtonCtrl btnElemLeftRotate;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgFill;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgFit;
        public TelbeLia.Controls.ImagePushButtonCtrl btnElemRightRotate;
        public TelbeLia.Controls.ImagePushButtonCtrl btnPageAdd;
        public TelbeLia.Controls.ImagePushButtonCtrl btnPageRemove;
        public TelbeLia.Controls.ImagePushButtonCtrl btnGoToNext;
        public TelbeLia.Controls.ImagePushButtonCtrl btnGoToPrev;
        public TelbeLia.Controls.ImagePushButtonCtrl btnGoToFirst;
        /// <summary>
        /// The main toolbar and its buttons are private. Most buttons have a matching private
        /// ImageLabelCtrl named after it: btnNew with lblNew, btnOpen with lblOpen, btnLoad with
        /// lblLoad, bntConfig with lblConfig, btnHelp with lblHelp, btnSite with lblSite, btnPrice
        /// with lblPrice and btnOrder with lblOrder. Adding a toolbar entry means adding both
        /// fields.
        /// </summary>
        private AlbumMaker.Controls.MirroredPanel pnlMainToolbar;
        private TelbeLia.Controls.ImagePushButtonCtrl btnPrice;
        private TelbeLia.Controls.ImageLabelCtrl lblHelp;
        private TelbeLia.Controls.ImageLabelCtrl lblSite;
        private TelbeLia.Controls.ImageLabelCtrl lblPrice;
        private TelbeLia.Controls.ImageLabelCtrl lblOrder;
        private TelbeLia.Controls.ImageLabelCtrl lblOpen;
        private TelbeLia.Controls.ImageLabelCtrl lblNew;
        private TelbeLia.Controls.ImagePushButtonCtrl btnHelp;
        private TelbeLia.Controls.ImagePushButtonCtrl btnSite;
        private TelbeLia.Controls.ImagePushButtonCtrl btnOpen;
        private TelbeLia.Controls.ImagePushButtonCtrl btnNew;
        /// <summary>
        /// MainMenu is the classic WinForms menu bar type, holding MenuItem objects rather than
        /// ToolStrip items. The mi-prefixed names follow a File, Edit, View, Format, Design, Pages,
        /// Images, Configuration, Order, Print, Help pattern. However, each item's real parent is
        /// whichever MenuItems collection it is added to, not its name.
        /// </summary>
        public MainMenu mainMenu;
        public MenuItem miFile;
        public MenuItem miFileNew;
        public MenuItem miFileOpen;
        public MenuItem miFileDelete;
        /// <summary>
        /// miFileLoad is private while the other File items are public, so outside code cannot
        /// toggle it.
        /// </summary>
        private MenuItem miFileLoad;
        public MenuItem miFileClose;
        public MenuItem menuItem1;
        public MenuItem miFileSave;
        public MenuItem miFileSaveAs;
        public MenuItem miFileRefreshTSSample;
        public MenuItem menuItemSep4;
        public MenuItem miFileExit;
        public MenuItem miEdit;
        public MenuItem miEditUndo;
        public System.Windows.Forms.MenuItem menuItem24;
        public MenuItem miEditCopy;
        public MenuItem miEditPaste;
        public MenuItem miEditClearSelected;
        private System.Windows.Forms.MenuItem menuItem10;
        public MenuItem miEditCopyBG;
        public MenuItem miEditPasteBG;
        public MenuItem menuItem7;
        public MenuItem miEditPasteSpecial;
        public MenuItem miEditPasteSpecialDesign;
        public MenuItem miEditPasteSpecialFrame;
        public MenuItem miEditPasteSpecialMask;
        public MenuItem miEditPasteSpecialEffect;
        public MenuItem miEditPasteSpecialOpacity;
        public MenuItem miEditPasteSpecialAll;
        /// <summary>
        /// The PasteSpecialAll items repeat the single PasteSpecial entries and add
        /// miEditPasteSpecialAllBackground. The single set has no Background entry.
        /// </summary>
        public MenuItem miEditPasteSpecialAllDesign;
        public MenuItem miEditPasteSpecialAllFrame;
        public MenuItem miEditPasteSpecialAllMask;
        public MenuItem miEditPasteSpecialAllEffect;
        public MenuItem miEditPasteSpecialAllOpacity;
        public MenuItem miEditPasteSpecialAllBackground;
        public MenuItem miEditDelete;
        public System.Windows.Forms.MenuItem menuItem13;
        public MenuItem miEditSelAll;
        /// <summary>
        /// The whole View branch, including the toolbox toggles and the language and skin items, is
        /// private. It can only be reached through MainForm's own code.
        /// </summary>
        private MenuItem miView;
        private MenuItem miViewHtmlPreview;
        private MenuItem miViewReport;
        private MenuItem menuItem9;
        private MenuItem miViewTemplates;
        private MenuItem miViewCliparts;
        private MenuItem miViewFrames;
        private MenuItem miViewMasks;
        private MenuItem miViewEffects;
        private MenuItem miViewBG;
        public MenuItem miFormat;
        public MenuItem miFormatImageSize;
        public MenuItem miFormatImageSizeOrig;
        public MenuItem miFormatImageSizeCrop;
        public MenuItem miFormatImageSizeFill;
        public MenuItem miFormatImageSizeFit;
        /// <summary>
        /// miFormatFlipHorisontal is spelled as declared. Any code referring to it must use that
        /// exact spelling.
        /// </summary>
        public MenuItem miFormatFlipHorisontal;
        public MenuItem miFormatImageSizeSetAsBG;
        public MenuItem miFormatAlign;
        public MenuItem miFormatAlignLeft;
        public MenuItem miFormatAlignCenter;
        public MenuItem miFormatAlignRight;
        public System.Windows.Forms.MenuItem menuItem32;
        public MenuItem miFormatAlignTop;
        public MenuItem miFormatAlignMiddle;
        public MenuItem miFormatAlignBottom;
        public MenuItem miFormatSameSize;
        public MenuItem miFormatSameSizeW;
        public MenuItem miFormatSameSizeH;
        public MenuItem miFormatSameSizeB;
        public MenuItem miFormatCenter;
        public MenuItem miFormatCenterH;
        public MenuItem miFormatCenterV;
        public MenuItem miFormatCenterHDoublePage;
        public MenuItem miFormatSpacing;
        public MenuItem miFormatSpacingHEqual;
        public MenuItem miFormatSpacingRemoveH;
        public MenuItem menuItem14;
        public MenuItem miFormatSpacingVEqual;
        public MenuItem miFormatSpacingRemoveV;
        public MenuItem miFormatOrder;
        public MenuItem miFormatOrderToFront;
        public MenuItem miFormatOrderToBack;
        public MenuItem menuItem15;
        public MenuItem miFormatOrderForward;
        public MenuItem miFormatOrderBack;
        public MenuItem miFormatRotate;
        public MenuItem miFormatRotateRight;
        public MenuItem miFormatRotateLeft;
        public System.Windows.Forms.MenuItem menuItem29;
        public MenuItem miFormatRotateRightSmall;
        public MenuItem miFormatRotateLeftSmall;
        public MenuItem miDesign;
        public MenuItem miDesignFrames;
        public MenuItem miDesignFramesSet;
        public MenuItem miDesignFramesRemove;
        public MenuItem miDesignMasks;
        public MenuItem miDesignMasksSet;
        public MenuItem miDesignMasksRemove;
        public MenuItem miDesignEffects;
        public MenuItem miDesignEffectsSet;
        public MenuItem miDesignEffectsRemove;
        public MenuItem miDesignEffectsSetOpacity;
        public MenuItem miDesignEffectsRemoveOpacity;
        public MenuItem miDesignBG;
        public MenuItem miDesignBGSetColor;
        public MenuItem miDesignBGReset;
        public MenuItem miDesignBGSetOpacity;
        public MenuItem miDesignText;
        public MenuItem miDesignTextAdd;
        public MenuItem miDesignTextSetOptions;
        public MenuItem miDesignClipArt;
        public MenuItem miDesignAddClipArt;
        public System.Windows.Forms.MenuItem menuItem2;
        public System.Windows.Forms.MenuItem miDesignAdvanced;
        public MenuItem miPages;
        public MenuItem miPagesSetLayout;
        public MenuItem menuItem4;
        public MenuItem miPagesDispCover;
        public MenuItem miPagesFirst;
        public MenuItem miPagesPrev;
        public MenuItem miPagesNext;
        public MenuItem miPagesLast;
        public MenuItem menuItem20;
        public MenuItem miPagesAdd;
        private MenuItem miPagesDuplicate;
        public MenuItem miPagesRemove;
        public MenuItem menuItem6;
        public MenuItem miPagesMoveForward;
        public MenuItem miPageBackwards;
        public MenuItem miImages;
        public MenuItem miImageAddPlaceHolder;
        public System.Windows.Forms.MenuItem menuItem5;
        public MenuItem miImagesAlbumImagesAdd;
        public MenuItem miImagesAlbumImagesRemoveSelected;
        public MenuItem miImagesAlbumImagesRemoveAll;
        public System.Windows.Forms.MenuItem menuItem8;
        public MenuItem miImagesRotateRight;
        public MenuItem miImagesRotateLeft;
        public MenuItem miConfiguration;
        public MenuItem miConfigSystemConfig;
        public MenuItem miConfigSampleAlbum;
        public MenuItem miConfigManuallyUpdate;
        public MenuItem miConfigCheckUpdates;
        public MenuItem miOrder;
        public MenuItem miOrderOrderAlbum;
        public MenuItem miOrderAnotherCopy;
        public MenuItem miPrint;
        public MenuItem miPrintAlbum;
        public MenuItem miPrintShowJobsList;
        public MenuItem miHelp;
        public MenuItem miHelpShowHelp;
        public MenuItem miHelpAbout;
        /// <summary>
        /// The toolbox host and its six panels are private, but the list views and combo boxes
        /// shown inside them are public. Other classes can therefore fill or read the lists without
        /// reaching the panels.
        /// </summary>
        private TelbeLia.Controls.ToolboxSimpleCtrl toolboxSimpleCtrl1;
        private TelbeLia.Controls.ToolboxPanel toolboxPageLayouts;
        private TelbeLia.Controls.ToolboxPanel toolboxCliparts;
        private TelbeLia.Controls.ToolboxPanel toolboxFrames;
        private TelbeLia.Controls.ToolboxPanel toolboxMasks;
        private TelbeLia.Controls.ToolboxPanel toolboxEffects;
        private TelbeLia.Controls.ToolboxPanel toolboxBackgrounds;
        /// <summary>
        /// Public combo boxes for backgrounds, clipart themes and effects. Outside code can read or
        /// change their selected index, so a handler reacting to a selection change may also run
        /// when another class makes that change.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbBackgrounds;
        public System.Windows.Forms.ComboBox cmbClipartTheme;
        public TelbeLia.Controls.TelbeLiaListView listViewClipart;
        public TelbeLia.Controls.TelbeLiaListView listViewImages;
        private AlbumMaker.Controls.MirroredPanel pnlImageCtrls;
        private TelbeLia.Controls.ImagePushButtonCtrl btnOrder;
        public TelbeLia.Controls.ImagePushButtonCtrl btnGoToLast;
        public TelbeLia.Controls.ImagePushButtonCtrl btnPageDup;
        public TelbeLia.Controls.ImagePushButtonCtrl btnAddTextElement;
        private System.Windows.Forms.MenuItem miConfigLabConfiguration;
        private AlbumMaker.Controls.MirroredPanel pnlPageCtrls;
        private AlbumMaker.Controls.MirroredPanel pnlEditCtrls;
        public System.Windows.Forms.ComboBox cmbEffects;
        /// <summary>
        /// Zoom menu entries are all private. They cover fixed steps of 150, 125, 100, 80 and 60,
        /// plus whole page, current, custom, zoom in and zoom out. The toolbar zoom buttons that
        /// follow are public.
        /// </summary>
        private System.Windows.Forms.MenuItem miZoom;
        private System.Windows.Forms.MenuItem menuItem192;
        private System.Windows.Forms.MenuItem miZoomWholePage;
        private System.Windows.Forms.MenuItem menuItem193;
        private System.Windows.Forms.MenuItem miZoom150;
        private System.Windows.Forms.MenuItem miZoom100;
        private System.Windows.Forms.MenuItem miZoom80;
        public TelbeLia.Controls.ImagePushButtonCtrl btnZoomOut;
        public TelbeLia.Controls.ImagePushButtonCtrl btnZoomIn;
        public MenuItem miFormatFlip;
        public MenuItem miFormatFlipVertical;
        private TelbeLia.Controls.ImageLabelCtrl lblLoad;
        private TelbeLia.Controls.ImagePushButtonCtrl btnLoad;
        /// <summary>
        /// bntConfig is spelled as declared and pairs with lblConfig.
        /// </summary>
        private TelbeLia.Controls.ImagePushButtonCtrl bntConfig;
        private TelbeLia.Controls.ImageLabelCtrl lblConfig;
        private System.Windows.Forms.MenuItem miZoomCurrent;
        private System.Windows.Forms.MenuItem menuItem194;
        private System.Windows.Forms.MenuItem miZoom125;
        private System.Windows.Forms.MenuItem miZoom60;
        private System.Windows.Forms.MenuItem menuItem195;
        private System.Windows.Forms.MenuItem miZoomIn;
        private System.Windows.Forms.MenuItem miZoomOut;
        private System.Windows.Forms.MenuItem menuItem190;
        private System.Windows.Forms.MenuItem miZoomCustom;
        public TelbeLia.Controls.ImagePushButtonCtrl btnAdvanced;
        private System.Windows.Forms.MenuItem miViewCustomerReport;
        public System.Windows.Forms.MenuItem miFixRedEye;
        private System.Windows.Forms.MenuItem menuItem3;
        /// <summary>
        /// A single private MultipleBannerCtrl. Only MainForm's own code can reach it.
        /// </summary>
        private TelbeLia.Controls.MultipleBannerCtrl multipleBanner;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgRedEye;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgRRight;
        public TelbeLia.Controls.ImagePushButtonCtrl btnImgRLeft;
        private AlbumMaker.Controls.MirroredPanel pnlImgButtons;
        public System.Windows.Forms.MenuItem miColorCorrection;
        private System.Windows.Forms.MenuItem menuItem11;
        private MenuItem miSampleAlbumSave;
        private MenuItem menuItem12;
        private MenuItem miSampleLockAlbum;
        private MenuItem menuItem188;
        private MenuItem miSampleLockPages;
        private MenuItem miSep;
        private MenuItem miDisplayCreateExplanationScreen;
        private MenuItem miDisplayOrderExplanationScreen;
        private MenuItem miCreateFlashPreview;
        /// <summary>
        /// Redo appears both as a public menu item and as a public toolbar button next to btnUndo.
        /// Code that enables or disables one of them has to update the other as well, or the two
        /// will disagree.
        /// </summary>
        public MenuItem miEditRedo;
        public ImagePushButtonCtrl btnUndo;
        public ImagePushButtonCtrl btnRedo;
        /// <summary>
        /// One ToolTip component can serve many controls, each given its own text through
        /// SetToolTip. This single private field is enough for every button on the form.
        /// </summary>
        private ToolTip toolTip;
        private MenuItem miViewLanguage;
        private MenuItem miViewSkin;
        private MenuItem menuItem16;
        /// <summary>
        /// miConfigCustomerVersionsMenagment and miConfigAffiliateMenagment are spelled as
        /// declared. Keep that spelling in any references.
        /// </summary>
        private MenuItem miConfigCustomerVersionsMenagment;
        /// <summary>
        /// panel1 is a plain Panel rather than a MirroredPanel, unlike the other container fields
        /// on the form.
        /// </summary>
        private Panel panel1;
        private MenuItem menuItem196;
        private MenuItem miConfigShipment;
        private MenuItem miConfigPrices;
        private MenuItem miConfigConfigs;
        private MenuItem miConfigSkins;
        private MenuItem menuItem201;
        private MenuItem miConfigLabProperties;
        private MenuItem menuItem198;
        private MenuItem miLabProperties;
        private MenuItem miLabConfiguration;
        private MenuItem miConfigCustomerVersions;
        private MenuItem menuItem191;
        private MenuItem menuItem199;
        private MenuItem menuItem200;
        private MenuItem miConfigAffiliateMenagment;
        private MenuItem menuItem189;
        private MenuItem miStartFTPUploader;
        private MenuItem miBackupOrder;
        private MenuItem miRestoreOrder;
        /// <summary>
        /// A WinForms ListView shows ColumnHeader objects only when its View is Details. The four
        /// public headers give listView1 up to four columns of sub-item text per row.
        /// </summary>
        public ListView listView1;
        public ColumnHeader columnHeader1;
        public ColumnHeader columnHeader2;
        public ColumnHeader columnHeader3;
        public ColumnHeader columnHeader4;
        /// <summary>
        /// Plain public Buttons rather than ImagePushButtonCtrl, so they are drawn with the
        /// standard Windows button look instead of the image buttons used elsewhere.
        /// </summary>
        public Button button26;
        public Button button27;
        public Button button28;
        public MenuItem menuItem45;
        /// <summary>
        /// ContextMenu is the classic WinForms pop-up menu type. It appears either through a
        /// control's ContextMenu property or by calling Show with a control and a point. Both menus
        /// are public, so outside code can add items or show them.
        /// </summary>
        public ContextMenu imagesContextMenu;
        public ContextMenu rightClickMenu;
        public TelbeLia.Controls.TelbeLiaListView listViewTemplates;
        /// <summary>
        /// Public combo box exposed alongside the template list view, so other classes can read or
        /// set its selection directly.
        /// </summary>
        public ComboBox cmbPicNumber;
        public TelbeLia.Controls.TelbeLiaListView listViewFrames;
        public TelbeLia.Controls.TelbeLiaListView listViewMasks;
        public TelbeLia.Controls.TelbeLiaListView listViewEffects;
        public TelbeLia.Controls.TelbeLiaListView listViewBG;
        public MenuItem menuItem25;
        /// <summary>
        /// RadioButtons that share a parent container are mutually exclusive: checking
        /// radEditableCovers clears radExternalCovers and the reverse. lstViewExternalCovers is a
        /// separate public list.
        /// </summary>
        public MirroredPanel pnlRadioButtons;
        public RadioButton radEditableCovers;
        public RadioButton radExternalCovers;
        public TelbeLia.Controls.TelbeLiaListView lstViewExternalCovers;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Read-only: the getter returns m_profile and there is no setter, so the value can only
        /// change inside MainForm.
        /// </summary>
        public string Profile
        {
            get { return m_profile; }
        }

        /// <summary>
        /// Both strings are fetched from ApplicationTexts.Global by numeric id at call time, so the
        /// message follows whatever text table is loaded. Changing the wording means editing those
        /// table entries, not this call.
        /// </summary>
        public void ShowOrderFinished()
        {
            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10283), ApplicationTexts.Global.Text(7));
        }
        #endregion


        /// <summary>
        /// The return type is written in full to keep it distinct from the property of the same
        /// name. The getter returns m_commonData as stored.
        /// </summary>
        public AlbumMaker.Utils.CommonData CommonData
        {
            get { return m_commonData; }
        }
        /// <summary>
        /// Reads m_mouseUtils.m_firstSelectedElement on every access instead of caching it. The
        /// result is whatever the mouse handling holds at that moment and can differ between two
        /// calls.
        /// </summary>
        public TmplFileElement ClickedElement
        {
            get { return m_mouseUtils.m_firstSelectedElement; }
        }
        /// <summary>
        /// Returns the selection list held by m_mouseUtils, not a list built here. An ArrayList
        /// holds object references, so callers must cast each entry before using it as an element.
        /// </summary>
        public ArrayList ClickedElements
        {
            get { return m_mouseUtils.m_selectedElements; }
        }
        /// <summary>
        /// Read-only access to m_actionsManager. Other classes can reach the manager through the
        /// form but cannot replace it.
        /// </summary>
        public AlbumMaker.Utils.AlbumActionsManager ActionsManager
        {
            get { return m_actionsManager; }
        }

        /// <summary>
        /// Read-only access to m_albumIo, the AlbumMakerIO instance held by this form. Callers
        /// reach the form's own instance rather than creating their own.
        /// </summary>
        public AlbumMakerIO AlbumIO
        {
            get { return m_albumIo; }
        }
    }
}    
