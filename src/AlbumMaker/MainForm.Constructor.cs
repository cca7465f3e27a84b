/*
 * Builds the main designer window. The constructor looks up theme images and colours by key from
 * AlbumMakerRuntimeEnvironment and applies them to the toolbars, toolbox, page and picture lists
 * and banner, and removes toolbar buttons that the current user or configuration does not offer.
 * It then creates three splitters and sizes the panels to fill the screen's working area. A colour
 * equal to Color.Empty means the key is not themed, so the control keeps its designer value.
 * RemoveToolbarControl slides later siblings left to close the gap a removed button leaves, and
 * FlipButtons mirrors navigation images for right-to-left text. The tooltip methods run separately
 * and read ApplicationTexts.Global without a null check, so it must be set before they run.
 */
#pragma warning disable 0028
#define SDE

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using AlbumMaker.Utils;

using TelbeLia;
using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using Path = System.IO.Path;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Image = System.Drawing.Image;
using CrossPlatform;
using AlbumMaker.Dialogs;

using BarcodeLib;


namespace AlbumMaker
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region MainScreen members

		/// <summary>
		/// Sets a property by name on a control and on every descendant, so one theme colour
		/// reaches nested buttons and labels without knowing their types. Controls that lack the
		/// property are skipped, and any exception from the setter is swallowed, so a control that
		/// rejects the value keeps its old one.
		/// </summary>
		private void SetPropertyRecursive(Control control, string propertyName, object value)
		{
			// Children are handled before the control itself; the result is the same either way
			// because each control is set on its own.
			foreach (Control childControl in control.Controls)
			{
				SetPropertyRecursive(childControl, propertyName, value);
			}

			PropertyInfo pi;
			try
			{
				pi = null;
				// Reflection lookup on the runtime type, so the property only has to exist on the
				// concrete class (for example ColorNormal on the image buttons) and not on
				// Control.
				pi = control.GetType().GetProperty(propertyName);
				if (pi != null)
				{
					pi.SetValue(control, value, null);
				}
			}
			catch { }
		}

		/// <summary>
		/// Removes a control from its parent and shifts every sibling at or to the right of it left
		/// by the gap, so the toolbar stays packed. The control must have a parent, because Parent
		/// is dereferenced before the removal. When resizeParenet is true the parent also shrinks
		/// by the same amount.
		/// </summary>
		private void RemoveToolbarControl(Control control, bool resizeParenet)
		{
			List<Control> controlsAfter = new List<Control>();
			foreach (Control c in control.Parent.Controls)
			{
				// A sibling with the same Left counts as following the control. If one sits at the
				// same Left, the delta becomes zero and nothing moves until that second control is
				// removed. This is why the constructor removes a button with false and then its
				// label with true.
				if (!ReferenceEquals(c, control) && control.Left <= c.Left)
				{
					controlsAfter.Add(c);
				}
			}

			int deltaWidth = 0;
			if (controlsAfter.Count > 0)
			{
				// Sort by Left so the nearest following sibling sets the gap. Example: control at
				// 100, siblings at 220 and 160; sorted to 160, 220; delta 60; they move to 100 and
				// 160, and the parent shrinks by 60 if asked.
				controlsAfter.Sort(delegate(Control a, Control b) { return a.Left.CompareTo(b.Left); });
				deltaWidth = controlsAfter[0].Left - control.Left;
			}
			else
			{
				// no more controls after, go margin to margin
				deltaWidth = control.Width;
			}

			// Layout is suspended so the shifts and resize apply as one change.
			// ResumeLayout(false) then skips an immediate layout pass before the control is
			// removed.
			control.Parent.SuspendLayout();
			for (int i = 0; i < controlsAfter.Count; i++) controlsAfter[i].Left -= deltaWidth;
			if (resizeParenet) control.Parent.Width -= deltaWidth;
			control.Parent.ResumeLayout(false);
            control.Parent.Controls.Remove(control);
        }

		/// <summary>
		/// Mirrors all four state images of each button horizontally. RotateFlip changes the Image
		/// objects in place, so calling this twice on the same buttons restores the original
		/// images.
		/// </summary>
		private void FlipButtons(params ImagePushButtonCtrl[] buttons)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].ImageNormal != null) buttons[i].ImageNormal.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
				if (buttons[i].ImageActive != null) buttons[i].ImageActive.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
				if (buttons[i].ImageInactive != null) buttons[i].ImageInactive.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
				if (buttons[i].ImagePushed != null) buttons[i].ImagePushed.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
			}
		}

		/// <summary>
		/// Splitters created in the constructor and placed next to the left, right and bottom
		/// panels; their mouse, double-click and Split events are wired to handlers in the form.
		/// </summary>
		private SpliterCtrl m_spliterLeft = null;
		private SpliterCtrl m_spliterRight = null;
		private SpliterCtrl m_spliterBottom = null;
		/// <summary>
		/// Vertical splitter image loaded from the embedded resource; the horizontal one is a
		/// 90-degree rotated copy. Both stay null if the resource is missing or fails to load.
		/// </summary>
		private Bitmap m_verticalSpliterImage = null;
		private Bitmap m_horizontalSpliterImage = null;
        private Bitmap _externalConverPreview = null;

		/// <summary>
		/// Lower bound for side-panel width. The constructor replaces it with the image-button
		/// panel width plus a margin of xPixelSpace on each side, for example 82 + 2 * 4 = 90.
		/// </summary>
		private int m_minWidth = 90;
		private int m_minHeight = 90;

		/// <summary>
		/// Hide flags for the three resizable panels, all reset to false in the constructor so
		/// every panel starts visible.
		/// </summary>
		private bool m_hidePnlLeft = false;
		private bool m_hidePnlRight = false;
		private bool m_hidePnlBottom = false;

        /// <summary>
        /// Settings file path, resolved next to the application's startup folder.
        /// </summary>
        private String m_profile = Path.Combine(OsUtils.ApplicationStartup, "Settings.ini");
		
		public MenuItem m_miDesignBackground = null;

        public MainToolBoxUtils m_toolBoxUtil = null;
		public EditToolsUtil m_editUtil = null;
		public MouseEventsUtils m_mouseUtils = null;

        /// <summary>
        /// Replaced by the instance passed to the constructor; this default exists only until that
        /// assignment runs.
        /// </summary>
        protected CommonData m_commonData = new CommonData();	
		
		public AlbumMakerIO m_albumIo = null;
		
		protected OpenFileDialog m_loadBrowseDialog = new OpenFileDialog();
		
		public Color m_shadowColorFrom = Color.FromArgb(170, 170, 170);
		public Color m_shadowColorTo = Color.FromArgb(145, 145, 145);

		/// <summary>
		/// Shadow drawing parameters: a gradient between two greys (170 to 145 per channel), a
		/// falloff exponent and a width in pixels.
		/// </summary>
		public float m_shadowExponentLevel = .35f;
		public int m_shadowWidth = 5;

		public AlbumActionsManager m_actionsManager = null;

		// list of images to be added to book. This list is here because page numbers different
		// from selected page must be supporetd.
		protected NameValueCollection m_pagesImages = new NameValueCollection();
	
		#endregion

		#region Update screen members

		protected OpaqueModlessDlg m_opaqueElementDlg = null;
		protected OpaqueModlessDlg m_opaqueBGDlg = null;
		
		/// <summary>
		/// Flags for the two opacity dialogs above; m_bgOpacity below selects whether the
		/// background or the element opacity is edited.
		/// </summary>
		protected bool m_showOpaqueElemDlg = false;
		protected bool m_showOpaqueBGDlg = false;
		protected bool m_applyOpacityOnAll = false;
		protected bool m_opaqueDialogOpen = false;
		
		// Multiple background items (multiple images, solid colors)
		public TelbeLia.Files.BgFileElement.MultipleBgItem[] m_bgItems = null;
		/// <summary>
		/// Layout used for multiple background items; starts as Center.
		/// </summary>
		public TelbeLia.Files.BgFileElement.MultipleBgLayout m_bgLayout = TelbeLia.Files.BgFileElement.MultipleBgLayout.Center;
		
		// signal the background opacity is to be edited, not the element opacity
		protected bool m_bgOpacity = false;
		
		// used when updating pages
		protected int m_lastDynamicCoverPagesNumber = -1;

		#endregion
		
		#region View screen members
		public bool m_viewGrid = false;
		private Image m_aboutImage = null;

		#endregion

		#region Affiliate screen members

		private AffiliateManagementDlg m_affiliateManagementDlg = null;

		#endregion

		/// <summary>
		/// Size of pnlEditCtrls as laid out by the designer, recorded before the album toolbar is
		/// resized around it.
		/// </summary>
		private Size m_pnlEditCtrlsDesignSize = Size.Empty;
		private int m_decimals = 4;

		private String _coverColor = String.Empty;

		private String _coverMaterial = String.Empty;

		/// <summary>
		/// Pixel margins; xPixelSpace is added on both sides of the image-button panel width to
		/// give m_minWidth.
		/// </summary>
		private int xPixelSpace = 4;
		private int yPixelSpace = 4;

		ArrayList m_waitList = new ArrayList();

		private int m_zoomStep = 15;
		#region CTRs

		/// <summary>
		/// Order matters: InitializeComponent must run first because every later step themes or
		/// moves controls it creates. Theming comes next, then splitter creation and sizing inside
		/// a suspended layout, and pnlMain is sized last, once layout has resumed.
		/// </summary>
		public MainForm(CommonData commonData)
		{
			#region Init main screen

			InitializeComponent();

			// The side panels are later set to this width, so they open just wide enough for the
			// picture buttons plus margins.
			m_minWidth = this.pnlImgButtons.Width + (2 * xPixelSpace);
			
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnNew, "MainScreen.GeneralButtons.New");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnOpen, "MainScreen.GeneralButtons.Open");

            // Lab users get Load, Print and Config. Everyone else gets Order, and the Load and
            // Config buttons and labels are removed from the toolbar. The commonData parameter is
            // read here directly because the field is not assigned until after theming.
            if (commonData.IsLabUser)
            {
                AlbumMakerRuntimeEnvironment.SetButtonImages(btnLoad, "MainScreen.GeneralButtons.Load");
                AlbumMakerRuntimeEnvironment.SetButtonImages(btnOrder, "MainScreen.GeneralButtons.Print");
                this.lblOrder.Text = "Print";
                AlbumMakerRuntimeEnvironment.SetButtonImages(bntConfig, "MainScreen.GeneralButtons.Config");
            }
            else
            {
                AlbumMakerRuntimeEnvironment.SetButtonImages(btnOrder, "MainScreen.GeneralButtons.Order");
                this.lblOrder.Text = "Order";
                // Each pair is removed button first without resizing, then label with resizing, so
                // the toolbar shrinks only once per pair.
                this.RemoveToolbarControl(btnLoad, false);
                this.RemoveToolbarControl(lblLoad, true);
                this.RemoveToolbarControl(bntConfig, false);
                this.RemoveToolbarControl(lblConfig, true);
            }
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnPrice, "MainScreen.GeneralButtons.Price");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnSite, "MainScreen.GeneralButtons.Site");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnHelp, "MainScreen.GeneralButtons.Help");

			Color clr = Color.Empty;
			// Each GetElementColor result is compared with Color.Empty; only themed keys override
			// the designer colours. lblPages is set separately alongside the recursive call.
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.GeneralButtons.TextColor")) != Color.Empty)
			{
				SetPropertyRecursive(pnlMainToolbar, "ColorNormal", clr);
				lblPages.ColorNormal = clr;
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.GeneralButtons.DisabledTextColor")) != Color.Empty)
			{
				SetPropertyRecursive(pnlMainToolbar, "ColorInactive", clr);
				lblPages.ColorInactive = clr;
			}
			if ((clr = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.GeneralButtons.BgColor")) != Color.Empty)
			{
				// The themed background colour goes to both the form and the banner so the banner
				// blends into the window.
				this.BackColor = multipleBanner.BackColor = clr;
			}

			CustomUIElementMultiBanner.BannerData[] bannersData = null;
			// check if we have multiple banners
			if ((bannersData = AlbumMakerRuntimeEnvironment.GetElementMultiBanner("MainScreen.Promotion.MultiBanner")) != null)
			{
				// init the banners collection
				for (int i = 0; i < bannersData.Length; i++)
				{
					multipleBanner.AddBanner(bannersData[i].BannerLinkUrl, bannersData[i].BannerUrl, bannersData[i].BannerDuration, bannersData[i].BannerPicture);
				}
			}
			else
			{
				// backwards compatibility
				String bannerNavigateUrl = String.Empty;
				String bannerSourceUrl = String.Empty;

				Image localBanner = null;
                // The single-banner fallback needs both the banner entry and a local image; if
                // either is missing no banner is added. The fixed duration passed is 20.
                if (AlbumMakerRuntimeEnvironment.GetElementBanner("MainScreen.Promotion.Banner", ref bannerNavigateUrl, ref bannerSourceUrl) &&
                    (localBanner = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.Promotion.LocalBanner")) != null)
				{
					multipleBanner.AddBanner(bannerNavigateUrl, bannerSourceUrl, 20, localBanner);

				}
			}

			CustomUIElement element = null;
			// Only a CustomUIElementButton can supply toolbox images; each of the four state
			// pictures is applied only when present, so partial themes keep the rest.
			if ((element = AlbumMakerRuntimeEnvironment.GetCustomUIElement("MainScreen.ToolboxButtons.ToolButton")) != null)
			{
				if (element is CustomUIElementButton)
				{
					CustomUIElementButton buttonElement = (CustomUIElementButton)element;
					if (buttonElement.NormalPic != null)
					{
						toolboxSimpleCtrl1.ImageNormal = buttonElement.NormalPic;
					}
					if (buttonElement.HiglightPic != null)
					{
						toolboxSimpleCtrl1.ImageActive = buttonElement.HiglightPic;
					}
					if (buttonElement.DisabledPic != null)
					{
						toolboxSimpleCtrl1.ImageInactive = buttonElement.DisabledPic;
					}
					if (buttonElement.DownPic != null)
					{
						toolboxSimpleCtrl1.ImagePushed = buttonElement.DownPic;
					}
				}
			}

			// Toolbox text colours per state, again applied only when themed.
			Color color = Color.Empty;
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.ToolboxButtons.TextColor")) != Color.Empty)
			{
				toolboxSimpleCtrl1.ColorNormal = color;
			}
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.ToolboxButtons.HighlightColor")) != Color.Empty)
			{
				toolboxSimpleCtrl1.ColorActive = color;
			}
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.ToolboxButtons.DisabledColor")) != Color.Empty)
			{
				toolboxSimpleCtrl1.ColorInactive = color;
			}
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.ToolboxButtons.SelectedColor")) != Color.Empty)
			{
				toolboxSimpleCtrl1.ColorPushed = color;
			}

			// Toolbox theme values are read once and reused below; any that equal Color.Empty
			// leave the matching control unchanged.
			Image bgImage;
			bgImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.Toolbox.Background");
			Color controlsBgColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.BgColor");
			Color controlsBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.BorderColor");
			Color controlsSelectColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.SelectedColor");
			Color controlsTextColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.LabelColor");
			Color controlsTextSelectedColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.LabelSelectedColor");
			Color controlsSelBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.SelectedBorderColor");
			Color controlsComboboxForeColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.ComboTextColor");
			Color controlsComboboxBackColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.Toolbox.ComboBgColor");

			if (controlsBgColor != Color.Empty)
			{
				toolboxSimpleCtrl1.BackColor = controlsBgColor;
			}

            // Walks only the direct children of the toolbox and then the direct children of each
            // ToolboxPanel. Combo boxes get text and background colours, and TelbeLiaListView
            // controls get the list colours. Other controls, and anything nested deeper, are left
            // as they are.
            foreach (Control control in toolboxSimpleCtrl1.Controls)
            {
                if (control is ToolboxPanel)
                {
                    ToolboxPanel panel = control as ToolboxPanel;
                    if (controlsBgColor != Color.Empty)
                    {
                        panel.BackColor = controlsBgColor;
                    }

                    foreach (Control ctrl in panel.Controls)
                    {
                        if (ctrl is System.Windows.Forms.ComboBox)
                        {
                            System.Windows.Forms.ComboBox cb = ctrl as System.Windows.Forms.ComboBox;

                            if (controlsComboboxForeColor != Color.Empty)
                            {
                                cb.ForeColor = controlsComboboxForeColor;
                            }

                            if (controlsComboboxBackColor != Color.Empty)
                            {
                                cb.BackColor = controlsComboboxBackColor;
                            }
                        }
                        else if (ctrl is TelbeLiaListView)
                        {
                            TelbeLiaListView lv = ctrl as TelbeLiaListView;
                            if (controlsBgColor != Color.Empty)
                            {
                                lv.BackColor = controlsBgColor;
                            }

                            if (controlsBorderColor != Color.Empty)
                            {
                                lv.FrameColor = controlsBorderColor;
                            }

                            if (controlsSelectColor != Color.Empty)
                            {
                                lv.SelBgColor = controlsSelectColor;
                            }

                            if (controlsTextColor != Color.Empty)
                            {
                                lv.TextColor = controlsTextColor;
                            }

                            if (controlsTextSelectedColor != Color.Empty)
                            {
                                lv.SelectedTextColor = controlsTextSelectedColor;
                            }

                            if (controlsSelBorderColor != Color.Empty)
                            {
                                lv.SelColor = controlsSelBorderColor;
                            }
                        }
                    }
                }
            }

			// Page navigation, page editing, zoom, undo and redo buttons take their images from
			// the AlbumButtons keys.
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnGoToFirst, "MainScreen.AlbumButtons.FirstPage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnGoToPrev, "MainScreen.AlbumButtons.PrevPage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnGoToNext, "MainScreen.AlbumButtons.NextPage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnGoToLast, "MainScreen.AlbumButtons.LastPage");
			
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPageAdd, "MainScreen.AlbumButtons.AddPage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPageRemove, "MainScreen.AlbumButtons.RemovePage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPageDup, "MainScreen.AlbumButtons.DupPage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPageBackward, "MainScreen.AlbumButtons.MovePageBack");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnPageForward, "MainScreen.AlbumButtons.MovePageForward");
			
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnZoomOut, "MainScreen.AlbumButtons.ZoomOut");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnZoomIn, "MainScreen.AlbumButtons.ZoomIn");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnUndo, "MainScreen.AlbumButtons.Undo");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnRedo, "MainScreen.AlbumButtons.Redo");
			
			// The Advanced button is kept for lab users or when advanced mode is enabled locally;
			// otherwise it is removed and the toolbar shrinks.
			if (commonData.IsLabUser || commonData.LocalConfig.EnableAdvancedMode)
			    AlbumMakerRuntimeEnvironment.SetButtonImages(btnAdvanced, "MainScreen.AlbumButtons.Advanced");
			else
				RemoveToolbarControl(btnAdvanced, true);

			AlbumMakerRuntimeEnvironment.SetButtonImages(btnImgFit, "MainScreen.AlbumButtons.FitImage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnImgFill, "MainScreen.AlbumButtons.FillImage");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnElemLeftRotate, "MainScreen.AlbumButtons.RotateLeft");
			AlbumMakerRuntimeEnvironment.SetButtonImages(btnElemRightRotate, "MainScreen.AlbumButtons.RotateRight");

			AlbumMakerRuntimeEnvironment.SetButtonImages(btnAddTextElement, "MainScreen.AlbumButtons.AddText");

			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.AlbumButtons.TextColor")) != Color.Empty)
			{
				SetPropertyRecursive(pnlAlbumToolbar, "ColorNormal", color);
			}

			// Unlike the other theme colours, this one is assigned without comparing with
			// Color.Empty, to the toolbar and each of its direct children.
			Color bgAlbumToolbarColor;
			bgAlbumToolbarColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.AlbumButtons.BgColor");
			this.pnlAlbumToolbar.BackColor = bgAlbumToolbarColor;
			foreach (Control c in pnlAlbumToolbar.Controls) { c.BackColor = bgAlbumToolbarColor; }

			m_pnlEditCtrlsDesignSize = pnlEditCtrls.Size;
			// Album toolbar height is the edit-controls height plus one horizontal scrollbar
			// height, leaving room for a scrollbar under the edit controls.
			pnlAlbumToolbar.Size = new Size(pnlAlbumToolbar.Width, pnlEditCtrls.Height + SystemInformation.HorizontalScrollBarHeight);
			// Mirroring happens only at runtime and only when a global text set exists and is
			// right-to-left. Only the directional navigation and page-move buttons are flipped.
			if (!this.DesignMode)
			{
				if (ApplicationTexts.Global != null && ApplicationTexts.Global.RightToLeft)
				{
					FlipButtons(btnGoToFirst, btnGoToPrev, btnGoToNext, btnGoToLast, btnPageBackward, btnPageForward);
				}
			}

			Image listBoxImage;
			// The page-list keys reuse the toolbox colour variables. Each colour is applied to
			// listViewAlbumPages only when themed.
			listBoxImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.PagesList.Background");
			controlsBgColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.BgColor");
			controlsBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.BorderColor");
			controlsSelectColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.SelectedColor");
			controlsTextColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.LabelColor");
			controlsTextSelectedColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.LabelSelectedColor");
			controlsSelBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PagesList.SelectedBorderColor");
			if (controlsBgColor != Color.Empty)
			{
				this.listViewAlbumPages.BackColor = controlsBgColor;
			}

			if (controlsBorderColor != Color.Empty)
			{
				this.listViewAlbumPages.FrameColor = controlsBorderColor;
			}

			if (controlsSelectColor != Color.Empty)
			{
				this.listViewAlbumPages.SelBgColor = controlsSelectColor;
			}

			if (controlsTextColor != Color.Empty)
			{
				this.listViewAlbumPages.TextColor = controlsTextColor;
			}

			if (controlsTextSelectedColor != Color.Empty)
			{
				this.listViewAlbumPages.SelectedTextColor = controlsTextSelectedColor;
			}

			if (controlsSelBorderColor != Color.Empty)
			{
				this.listViewAlbumPages.SelColor = controlsSelBorderColor;
			}

			AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnImgAdd, "MainScreen.PicturesList.PictureAdd");
			AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnImgRemove, "MainScreen.PicturesList.PictureRemove");
			AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnImgRLeft, "MainScreen.PicturesList.PictureRotateLeft");
			AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnImgRRight, "MainScreen.PicturesList.PictureRotateRight");
			AlbumMakerRuntimeEnvironment.SetButtonImages(this.btnImgRedEye, "MainScreen.PicturesList.PictureRedEye");

			// Picture-list theme: a background image, when present, is stretched over
			// pnlImageCtrls, and the themed background colour goes to both the panel and the list.
			listBoxImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.PicturesList.Background");
			controlsBgColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.BgColor");
			controlsBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.BorderColor");
			controlsSelectColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.SelectedColor");
			controlsTextColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.LabelColor");
			controlsTextSelectedColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.LabelSelectedColor");
			controlsSelBorderColor = AlbumMakerRuntimeEnvironment.GetElementColor("MainScreen.PicturesList.SelectedBorderColor");
			if (listBoxImage != null)
			{
				this.pnlImageCtrls.BackgroundImage = listBoxImage;
				this.pnlImageCtrls.BackgroundImageLayout = ImageLayout.Stretch;
			}

			if (controlsBgColor != Color.Empty)
			{
				this.pnlImageCtrls.BackColor = this.listViewImages.BackColor = controlsBgColor;
			}

			if (controlsBorderColor != Color.Empty)
			{
				this.listViewImages.FrameColor = controlsBorderColor;
			}

			if (controlsSelectColor != Color.Empty)
			{
				this.listViewImages.SelBgColor = controlsSelectColor;
			}

			if (controlsTextColor != Color.Empty)
			{
				this.listViewImages.TextColor = controlsTextColor;
			}

			if (controlsTextSelectedColor != Color.Empty)
			{
				this.listViewImages.SelectedTextColor = controlsTextSelectedColor;
			}

			if (controlsSelBorderColor != Color.Empty)
			{
				this.listViewImages.SelColor = controlsSelBorderColor;
			}

			// Stays null when the theme has no about image.
			this.m_aboutImage = AlbumMakerRuntimeEnvironment.GetElementImage("MainScreen.AboutImage");

			#endregion
			
			// From here on m_commonData holds the caller's instance instead of the default created
			// by the field initializer.
			this.m_commonData = commonData;

			// Layout is suspended while splitters are added and panel sizes are set, so the form
			// lays out once at ResumeLayout.
			this.SuspendLayout();
			
			this.m_spliterLeft = new SpliterCtrl(SpliterCtrl.SplitetrType.VSplit);
			this.m_spliterRight = new SpliterCtrl(SpliterCtrl.SplitetrType.VSplit);
			this.m_spliterBottom = new SpliterCtrl(SpliterCtrl.SplitetrType.HSplit);
			this.Controls.AddRange(new Control[] { m_spliterLeft, m_spliterRight, m_spliterBottom});

			try
			{
				// try to load spliter imahe
				using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("AlbumMaker.Resources.spliter.png"))
				{
				if (stream != null)
				{
					using (Image tempImage = Bitmap.FromStream(stream))
					{
						this.m_verticalSpliterImage = new Bitmap(tempImage);
					}
					this.m_horizontalSpliterImage = new Bitmap(this.m_verticalSpliterImage);
					this.m_horizontalSpliterImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    stream.Dispose();
                }
				}
			}
			catch 
			{ 
				// Any failure while loading leaves both images null rather than half set.
				this.m_verticalSpliterImage = null;
				this.m_horizontalSpliterImage = null;
			}
			
			// Each splitter gets the same four handlers, so dragging, releasing, double-clicking
			// and the Split event all reach the form.
			this.m_spliterLeft.MouseDown += new MouseEventHandler(m_spliterLeft_MouseDown);
			this.m_spliterLeft.MouseUp += new MouseEventHandler(m_spliterLeft_MouseUp);
			this.m_spliterLeft.DoubleClick += new EventHandler(m_spliterLeft_DoubleClick);
			this.m_spliterLeft.Split += new SpliterCtrl.SplitEventHandler(m_spliterLeft_SplitEvent);
			
			this.m_spliterRight.MouseDown += new MouseEventHandler(m_spliterRight_MouseDown);
			this.m_spliterRight.MouseUp += new MouseEventHandler(m_spliterRight_MouseUp);
			this.m_spliterRight.DoubleClick += new EventHandler(m_spliterRight_DoubleClick);
			this.m_spliterRight.Split += new SpliterCtrl.SplitEventHandler(m_spliterRight_SplitEvent);
			
			this.m_spliterBottom.MouseDown += new MouseEventHandler(m_spliterBottom_MouseDown);
			this.m_spliterBottom.MouseUp += new MouseEventHandler(m_spliterBottom_MouseUp);
			this.m_spliterBottom.DoubleClick += new EventHandler(m_spliterBottom_DoubleClick);
			this.m_spliterBottom.Split += new SpliterCtrl.SplitEventHandler(m_spliterBottom_SplitEvent);
			
			// Splitters are added after the designer controls; bringing them to the front keeps
			// them above the panels they separate.
			this.m_spliterLeft.BringToFront();
			this.m_spliterRight.BringToFront();
			this.m_spliterBottom.BringToFront();
			this.StartPosition = FormStartPosition.CenterScreen;
            // Minimum, maximum and current size are all pinned to the primary screen's working
            // area, so the window fills it and cannot be resized.
            MinimumSize = MaximumSize = Size = Screen.PrimaryScreen.WorkingArea.Size;
			
			this.m_hidePnlLeft = false;
			this.m_hidePnlRight = false;
			this.m_hidePnlBottom = false;
			
			// Both side panels open at the minimum width computed earlier; the bottom panel opens
			// 120 pixels tall.
			this.pnlLeft.Width = this.m_minWidth;
			this.pnlRight.Width = this.m_minWidth;
			this.pnlBottom.Height = 120;
			
			this.pnlMainToolbar.Location = new Point(0, 0);
			// The main panel starts directly under the main toolbar.
			this.pnlMain.Location = new Point(0, this.pnlMainToolbar.Bottom);
			this.ResumeLayout(true);
			// Sized after ResumeLayout so ClientRectangle reflects the final form size. Height is
			// client height minus one menu-bar button height minus the toolbar bottom, for example
			// 1000 - 20 - 80 = 900.
			this.pnlMain.Size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height - SystemInformation.MenuBarButtonSize.Height - this.pnlMainToolbar.Bottom);
		}
        #endregion
	
		/// <summary>
		/// Assigns the tooltips of the directional navigation buttons. When flipFlop is true each
		/// pair (first and last, previous and next, forward and backward) swaps its text IDs. This
		/// keeps the tooltip text in step with the images that FlipButtons mirrors for
		/// right-to-left text.
		/// </summary>
		public void InitRightToLeftTooltips(bool flipFlop)
		{
			if (flipFlop)
			{
				this.toolTip.SetToolTip(btnGoToFirst, ApplicationTexts.Global.Text(10425));
				this.toolTip.SetToolTip(btnGoToLast, ApplicationTexts.Global.Text(10422));
				this.toolTip.SetToolTip(btnGoToPrev, ApplicationTexts.Global.Text(10424));
				this.toolTip.SetToolTip(btnGoToNext, ApplicationTexts.Global.Text(10423));

				this.toolTip.SetToolTip(btnPageForward, ApplicationTexts.Global.Text(10407));
				this.toolTip.SetToolTip(btnPageBackward, ApplicationTexts.Global.Text(10406));
			}
			else
			{
				this.toolTip.SetToolTip(btnGoToFirst, ApplicationTexts.Global.Text(10422));
				this.toolTip.SetToolTip(btnGoToLast, ApplicationTexts.Global.Text(10425));
				this.toolTip.SetToolTip(btnGoToPrev, ApplicationTexts.Global.Text(10423));
				this.toolTip.SetToolTip(btnGoToNext, ApplicationTexts.Global.Text(10424));

				this.toolTip.SetToolTip(btnPageForward, ApplicationTexts.Global.Text(10406));
				this.toolTip.SetToolTip(btnPageBackward, ApplicationTexts.Global.Text(10407));
			}
		}

		/// <summary>
		/// Assigns localized tooltips to the page, zoom, fit and fill, rotate, text, advanced, undo
		/// and redo buttons and to the picture-list buttons. The text IDs are fixed here and
		/// resolved through ApplicationTexts.Global. Tooltips for the directional navigation
		/// buttons are set by InitRightToLeftTooltips instead.
		/// </summary>
		public void InitTooltips()
		{
			this.toolTip.SetToolTip(this.btnPageAdd, ApplicationTexts.Global.Text(10420));
			this.toolTip.SetToolTip(this.btnPageRemove, ApplicationTexts.Global.Text(10421));
			this.toolTip.SetToolTip(this.btnPageDup, ApplicationTexts.Global.Text(10419));
			
			this.toolTip.SetToolTip(this.btnZoomIn, ApplicationTexts.Global.Text(10402));
			this.toolTip.SetToolTip(this.btnZoomOut, ApplicationTexts.Global.Text(10403));
			
			this.toolTip.SetToolTip(this.btnImgFit, ApplicationTexts.Global.Text(10427));
			this.toolTip.SetToolTip(this.btnImgFill, ApplicationTexts.Global.Text(10426));
			
			this.toolTip.SetToolTip(this.btnElemLeftRotate, ApplicationTexts.Global.Text(10400));
			this.toolTip.SetToolTip(this.btnElemRightRotate, ApplicationTexts.Global.Text(10401));

			this.toolTip.SetToolTip(this.btnAddTextElement, ApplicationTexts.Global.Text(10428));
			// This tooltip is assigned whether or not btnAdvanced was removed from the toolbar in
			// the constructor.
			this.toolTip.SetToolTip(this.btnAdvanced, ApplicationTexts.Global.Text(10430));

            this.toolTip.SetToolTip(this.btnUndo, ApplicationTexts.Global.Text(53018));
            this.toolTip.SetToolTip(this.btnRedo, ApplicationTexts.Global.Text(53019));

			// Picture-list buttons; RRight and RLeft are given their own text IDs, separate from
			// the element rotate buttons.
			this.toolTip.SetToolTip(this.btnImgAdd, ApplicationTexts.Global.Text(20519));
			this.toolTip.SetToolTip(this.btnImgRemove, ApplicationTexts.Global.Text(20520));
			this.toolTip.SetToolTip(this.btnImgRRight, ApplicationTexts.Global.Text(10620));
			this.toolTip.SetToolTip(this.btnImgRLeft, ApplicationTexts.Global.Text(10621));
			this.toolTip.SetToolTip(this.btnImgRedEye, ApplicationTexts.Global.Text(53001));
		}
    }
}
