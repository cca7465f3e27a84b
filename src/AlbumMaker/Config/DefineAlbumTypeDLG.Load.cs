/*
 * Fills the album-type form from an album record and keeps the preview, page size and margins in
 * step with what the user picks. DefineAlbumTypeDLG_Load fills the combos and then either sets
 * defaults for a new album or calls EditAlbum to copy m_albumData into the controls. It then
 * copies cut marks and margin-text settings into form fields, and margins too for an existing
 * album. The product-type combo and four binding radio buttons feed IsDoubleBook, IsSaddleStitch
 * and GetSelectedBindingMethod, which the display and page-size code read. Sizes are shown as
 * stored when the unit is Cm and divided by 2.54 for any other unit.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using TelbeLia;
using TelbeLia.Objects;
using TelbeLia.Files;
using System.IO;
using TelbeLia.Utilities;
using AlbumMaker.Utils;
using CrossPlatform;

namespace AlbumMaker.Config
{
	public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form
	{

		/// <summary>
		/// Copies every editable value of m_albumData into the controls, then locks structural
		/// choices when m_albumIsUsed is set. It must run after the product-type combo is filled in
		/// DefineAlbumTypeDLG_Load, because it sets productTypeCtl.SelectedIndex.
		/// </summary>
		private void EditAlbum()
		{
			albumNameCtl.Text = m_albumData.Name;
			albumDescCtl.Text = m_albumData.Description;
			categoryCtl.Text = m_albumData.Category;
			minNumPagesCtl.Text = m_albumData.MinPageCount.ToString();
			maxNumPagesCtl.Text = m_albumData.MaxPageCount.ToString();
			pagesPerSheetCtl.Text = m_albumData.PrintData.PageNumPerSheet.ToString();
			rightLeftCtl.Checked = m_albumData.RightToLeft;
			// Features is a bit set; the box is ticked whenever the HideTemplateSetsFormEndUser
			// bit is present, whatever other bits are set.
			this.checkBox1.Checked = 0 != (m_albumData.Features & AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser);
			hotFolderCtl.Text = m_albumData.PrintData.HotFolder;
			hotFolderbackCoverCtl.Text = m_albumData.PrintData.HotFolderBackCover;
			separateBackCoverPdfCtl.Checked = m_albumData.PrintData.SeparateBackCoverPDF;
			hotFolderCoverCtl.Text = m_albumData.PrintData.HotFolderCover;
			chkSaddleStitchSeparateCover.Checked = m_albumData.PrintData.SaddleStitchSeparateCover;
			this.textBox1.Text = this.m_albumData.OrderQuantityMin.ToString();
			this.textBox2.Text = this.m_albumData.OrderQuantityIncrement.ToString();

			string Unit = m_commonData.UnitStr;
			// Only the Cm unit shows stored values unchanged; any other unit divides by 2.54, so
			// 25.4 stored shows as 10.000.
			if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
			{
				coverSizeHeight.Text = m_albumData.PrintedCoverSizeY.ToString("0.000");
				coverSizeWidth.Text = m_albumData.PrintedCoverSizeX.ToString("0.000");
				printCover.Text = m_albumData.PrintData.CoverWidth.ToString("0.000") + "X " + m_albumData.PrintData.CoverHeight.ToString("0.000") + " " + Unit;
				printPageSize.Text = m_albumData.PrintData.PageWidth.ToString("0.000") + " X " + m_albumData.PrintData.PageHeight.ToString("0.000") + " " + Unit;
				editPageSizeW.Text = m_albumData.Width.ToString("0.000");
				// A spread book stores the full two-page width, so the single-page width is shown
				// first with the full size in parentheses: PageWidth 40 and PageHeight 30 give
				// "20.000X30.000  (40.000X30.000) cm".
				if (m_albumData.AlbumProductType == AlbumProductTypes.Book && m_albumData.BindingMethod == BindingMethodTypes.Spread)
				{
					printPageSize.Text = (m_albumData.PrintData.PageWidth/2.0).ToString("0.000") + "X" + m_albumData.PrintData.PageHeight.ToString("0.000") +
						"  (" + m_albumData.PrintData.PageWidth.ToString("0.000") + "X" + m_albumData.PrintData.PageHeight.ToString("0.000") + ") " + Unit;
					editPageSizeW.Text = (m_albumData.Width/2.0).ToString("0.000") + " (" + m_albumData.Width.ToString("0.000") + ")";
				}
				editPageSizeH.Text = m_albumData.Height.ToString("0.000");
			}
			else
			{
				coverSizeHeight.Text = (m_albumData.PrintedCoverSizeY/2.54).ToString("0.000");
				coverSizeWidth.Text = (m_albumData.PrintedCoverSizeX/2.54).ToString("0.000");
				printCover.Text = (m_albumData.PrintData.CoverWidth/2.54).ToString("0.000") + " X " + (m_albumData.PrintData.CoverHeight/2.54).ToString("0.000") + " " + Unit;
				printPageSize.Text = (m_albumData.PrintData.PageWidth/2.54).ToString("0.000") + " X " + (m_albumData.PrintData.PageHeight/2.54).ToString("0.000") + " " + Unit;
				editPageSizeW.Text = (m_albumData.Width/2.54).ToString("0.000");
				if (m_albumData.AlbumProductType == AlbumProductTypes.Book && m_albumData.BindingMethod == BindingMethodTypes.Spread)
				{
					printPageSize.Text = (m_albumData.PrintData.PageWidth/2.54/2.0).ToString("0.000") + "X" + (m_albumData.PrintData.PageHeight/2.54).ToString("0.000") +
						"  (" + (m_albumData.PrintData.PageWidth/2.54).ToString("0.000") + "X" + (m_albumData.PrintData.PageHeight/2.54).ToString("0.000") + ") " + Unit;
					editPageSizeW.Text = (m_albumData.Width/2.54/2.0).ToString("0.000") + " (" + (m_albumData.Width/2.54).ToString("0.000") + ")";
				}
				editPageSizeH.Text = (m_albumData.Height/2.54).ToString("0.000");
			}
			// The combo index is the enum value minus one, the inverse of SelectedProductType.
			productTypeCtl.SelectedIndex = (int)m_albumData.AlbumProductType-1;

			// Binding method and EditableInsideCover pick exactly one of four radio buttons.
			// Spread without an editable inside cover is doublePageWithBack, and spread with one
			// is doublePageWithoutBack. A binding method other than these two leaves the buttons
			// unchanged.
			if (m_albumData.BindingMethod == BindingMethodTypes.Spread)
			{
				if (!m_albumData.EditableInsideCover)
				{
					this.doublePageWithBack.Checked = true;
					this.doublePageWithoutBack.Checked = false;
					this.singlePageWithBack.Checked = false;
					this.singlePageWithoutBack.Checked = false;
				}
				else
				{
					this.doublePageWithBack.Checked = false;
					this.doublePageWithoutBack.Checked = true;
					this.singlePageWithBack.Checked = false;
					this.singlePageWithoutBack.Checked = false;
				}
			}
			// For single-page binding the mapping is the other way round: an editable inside cover
			// selects singlePageWithBack.
			if (m_albumData.BindingMethod == BindingMethodTypes.SinglePage)
			{
				if (m_albumData.EditableInsideCover)
				{
					this.doublePageWithBack.Checked = false;
					this.doublePageWithoutBack.Checked = false;
					this.singlePageWithBack.Checked = true;
					this.singlePageWithoutBack.Checked = false;
				}
				else
				{
					this.doublePageWithBack.Checked = false;
					this.doublePageWithoutBack.Checked = false;
					this.singlePageWithBack.Checked = false;
					this.singlePageWithoutBack.Checked = true;
				}
			}
			// Ticked only when the stored print method is CutToMiddle.
			this.CutToHalfYN.Checked = m_albumData.PrintData.PrintMethod == PrintMethodTypes.CutToMiddle;
			// Each cover checkbox is cleared and then set from EditableCoverType, so at most one
			// ends up ticked here; the MultiPartCover radio button is only ever set, never
			// cleared.
			this.spiralCoverYN.Checked = false;
			if (m_albumData.EditableCoverType == EditableCoverTypes.SpiralCover)
				this.spiralCoverYN.Checked = true;
			this.NonPrintableCoverYN.Checked = false;
			if (m_albumData.EditableCoverType == EditableCoverTypes.NonPrintableCover)
				this.NonPrintableCoverYN.Checked = true;

			this.dynamicSpineYN.Checked = false;
			if (m_albumData.EditableCoverType == EditableCoverTypes.DynamicWrapCover)
				this.dynamicSpineYN.Checked = true;

			if (m_albumData.EditableCoverType == EditableCoverTypes.MultiPartCover)
				this.radioButton1.Checked = true;

			// A record with product type None gets a cover choice from its binding: an editable
			// spread cover becomes a dynamic spine, anything else becomes a spiral cover.
			if (m_albumData.AlbumProductType == AlbumProductTypes.None)
			{
				if (m_albumData.BindingMethod == BindingMethodTypes.Spread && m_albumData.EditableCover)
					dynamicSpineYN.Checked = true;
				else
					spiralCoverYN.Checked = true;
			}
			EnableDisableCoverData();
			// An album already in use cannot change name, cover kind, product type, binding,
			// reading direction or back-cover PDF options, since these alter the structure of
			// existing albums.
			if (m_albumIsUsed)
			{
				albumNameCtl.Enabled = false;
				NonPrintableCoverYN.Enabled = false;
				spiralCoverYN.Enabled = false;
				dynamicSpineYN.Enabled = false;
				btnSelectCover.Enabled = false;
				radioButton1.Enabled = false;
				EnableDisableCoverData();
				productTypeCtl.Enabled = false;
				doublePageWithBack.Enabled = false;
				doublePageWithoutBack.Enabled = false;
				singlePageWithBack.Enabled = false;
				singlePageWithoutBack.Enabled = false;
				btnDeleteExternalCover.Enabled = false;
				rightLeftCtl.Enabled = false;
				separateBackCoverPdfCtl.Enabled = false;
				chkSaddleStitchSeparateCover.Enabled = false;
			}
			loadCoverView();
			string path;
			// The first preview picture is looked up under AlbumFolder/<name shown in
			// albumNameCtl>/; with no previews the bundled default image is used.
			if (m_albumData.PreviewPictures.Count != 0)
				path = m_commonData.ConfigData.AlbumFolder + OsUtils.DirSepStr + albumNameCtl.Text +
					OsUtils.DirSepStr + ((PreviewPictureData)m_albumData.PreviewPictures[0]).PictureFileName;
			else
				path = Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg");
			// A missing file clears the picture box rather than letting Load throw.
			if (File.Exists(path))
				albumImageCtl.Load(path);
			else
				albumImageCtl.Image = null;

			// The fourth tab page is removed whenever an existing album is edited, so the tab
			// count and the last-tab index in tabControl1_SelectedIndexChanged differ from those
			// of a new album.
			this.tabControl1.TabPages.Remove(tabPage4);

			tabControl1.SelectedIndex = 0;
		}

		/// <summary>
		/// Either double-page button means Spread; every other state, including no button checked,
		/// means SinglePage.
		/// </summary>
		public BindingMethodTypes GetSelectedBindingMethod()
		{
			if (this.doublePageWithBack.Checked || this.doublePageWithoutBack.Checked)
				return BindingMethodTypes.Spread;
			else
				return BindingMethodTypes.SinglePage;
		}
		/// <summary>
		/// Reverses the index mapping used in EditAlbum: combo index 0 is enum value 1.
		/// </summary>
		public AlbumProductTypes SelectedProductType
		{
			get
			{
				return (AlbumProductTypes)(productTypeCtl.SelectedIndex+1);
			}
		}

		/// <summary>
		/// Only a Book with doublePageWithoutBack counts, and this drives the halving of page
		/// widths in the size dialog and the display.
		/// </summary>
		public bool IsDoubleBook
		{
			get
			{
				if (SelectedProductType == AlbumProductTypes.Book)
					return this.doublePageWithoutBack.Checked;
				else
					return false;
			}
		}

		public bool IsSaddleStitch
		{
			get
			{
				return SelectedProductType == AlbumProductTypes.SaddleStitch;
			}
		}

		public bool GetRightToLeftAlbum()
		{
			return rightLeftCtl.Checked;
		}

		/// <summary>
		/// Checks the cover boxes in a fixed priority order. When none is checked it falls back to
		/// NonPrintableCover, the same value the first check returns.
		/// </summary>
		public EditableCoverTypes GetSelectedPrintableCover()
		{
			if (NonPrintableCoverYN.Checked)
				return EditableCoverTypes.NonPrintableCover;

			if (spiralCoverYN.Checked)
				return EditableCoverTypes.SpiralCover;

			if (dynamicSpineYN.Checked)
				return EditableCoverTypes.DynamicWrapCover;

			if (radioButton1.Checked)
				return EditableCoverTypes.MultiPartCover;

			return EditableCoverTypes.NonPrintableCover;
		}

		/// <summary>
		/// Get selected product type picture filename for display purposes according to selection
		/// </summary>
		/// <param name="type">product type to select picture</param>
		/// <returns>resource name of the picture, or empty string</returns>
		private string GetProductTypePictureResouceName(AlbumProductTypes type)
		{
			// Each product type supports only certain binding buttons; any combination without a
			// picture leaves fname empty, so no image is shown.
			string fname = string.Empty;
			if (type == AlbumProductTypes.Book)
			{
				if (this.doublePageWithoutBack.Checked)
				{
					fname = "prod_book_double.JPG";
				}
				else if (this.singlePageWithoutBack.Checked)
				{
					fname = "prod_book_single_no_bc.JPG";
				}
				else if (this.singlePageWithBack.Checked)
				{
					fname = "prod_book_single_bc.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			else if (type == AlbumProductTypes.PhotoBook)
			{
				if (this.doublePageWithBack.Checked)
				{
					fname = "prod_photo_book_double.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			else if (type == AlbumProductTypes.Screws)
			{
				if (this.singlePageWithBack.Checked)
				{
					fname = "prod_screws_single_bc.JPG";
				}
				else if (this.singlePageWithoutBack.Checked)
				{
					fname = "prod_screws_single_no_bc.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			else if (type == AlbumProductTypes.Calendar)
			{
				if (this.singlePageWithBack.Checked)
				{
					fname = "prod_calendar_single_bc.JPG";
				}
				else if (this.singlePageWithoutBack.Checked)
				{
					fname = "prod_calendar_single_no_bc.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			else if (type == AlbumProductTypes.SinglePage)
			{
				if (this.singlePageWithoutBack.Checked)
				{
					fname = "prod_single_page.JPG";
				}
				else if (this.doublePageWithBack.Checked)
				{
					fname = "prod_postcard.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			else if (type == AlbumProductTypes.SaddleStitch)
			{
				if (this.doublePageWithBack.Checked)
				{
					fname = "prod_saddle_stitch_double.JPG";
				}
				else if (this.doublePageWithoutBack.Checked)
				{
					fname = "prod_saddle_stitch_double_no_bc.JPG";
				}
				else if (this.singlePageWithBack.Checked)
				{
					fname = "prod_saddle_stitch_single.JPG";
				}
				else if (this.singlePageWithoutBack.Checked)
				{
					fname = "prod_saddle_stitch_single_no_bc.JPG";
				}
				else
				{
					fname = string.Empty;
				}
			}
			// The prefix turns the file name into a manifest resource name embedded in this
			// assembly; an empty name stays empty so callers can skip the lookup.
			return string.IsNullOrEmpty(fname) ? string.Empty : "AlbumMaker.Resources." + fname;
		}

		/// <summary>
		/// Load required product type bitmap acording to product type
		/// </summary>
		/// <param name="type">product type for extraction</param>
		/// <returns>found bitmap or image OR NULL in the case of failure</returns>
		private Bitmap LoadProductTypeResouceImage(AlbumProductTypes type)
		{
			// Returns null for an unmapped selection. GetManifestResourceStream returns null for
			// an unknown name, which makes Image.FromStream throw; the catch turns that into null.
			// The "as Bitmap" cast also gives null for any image that is not a Bitmap.
			Bitmap image = null;
			string res;
			if (!string.IsNullOrEmpty(res = GetProductTypePictureResouceName(type)))
			{
				try
				{
					image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(res)) as Bitmap;
				}
				catch
				{
					image = null;
				}
			}
			return image;
		}

		/// <summary>
		/// Changes Product type picture acording to product type
		/// </summary>
		/// <param name="type">product type for image loading</param>
		private void SetProductTypePicture(AlbumProductTypes type)
		{
			// A null result simply clears the picture box.
			editingModePicture.Image = LoadProductTypeResouceImage(type);
		}

		/// <summary>
		/// Check if single or double page
		/// </summary>
		private void CheckSingleDouble()
		{
			// The cut-in-half box is never user-editable; its tick follows the binding choice
			// below.
			this.CutToHalfYN.Enabled = false;
			AlbumProductTypes type = this.SelectedProductType;

			SetProductTypePicture(type);

			// Books and saddle-stitch items take their cut-in-half state from
			// doublePageWithoutBack, and other products never cut. Only books show the left and
			// right preview pair instead of the single preview.
			if (type == AlbumProductTypes.Book)
			{
				this.CutToHalfYN.Checked = this.doublePageWithoutBack.Checked;
				this.CutToHalfYN.Visible = true;
				this.previewCtl.Visible = false;
				this.previewLeftCtl.Visible = true;
				this.previewRightCtl.Visible = true;

			}
			else if (type == AlbumProductTypes.SaddleStitch)
			{
				this.CutToHalfYN.Checked = this.doublePageWithoutBack.Checked;
				this.CutToHalfYN.Visible = false;
				this.previewCtl.Visible = true;
				this.previewLeftCtl.Visible = false;
				this.previewRightCtl.Visible = false;
			}
			else
			{
				this.CutToHalfYN.Checked = false;
				this.CutToHalfYN.Visible = true;
				this.previewCtl.Visible = true;
				this.previewLeftCtl.Visible = false;
                this.previewRightCtl.Visible = false;
            }

			// The back-cover hot folder and separate back-cover PDF controls are usable only with
			// single pages with a back cover.
			bool hotFoldersEnabled = this.singlePageWithBack.Checked;

			this.hotFolderbackCoverCtl.Enabled = hotFoldersEnabled;
			this.selectHotFolderBackCoverBtn.Enabled = hotFoldersEnabled;
			this.separateBackCoverPdfCtl.Enabled = hotFoldersEnabled;
			this.backCoverHotFolderLabelCtl.Enabled = hotFoldersEnabled;

			// Refreshes the size text because IsDoubleBook and IsSaddleStitch may have changed,
			// which switches between the single and halved-spread formats.
			UpdatePageSizeDisplay(m_albumData.PrintData.PageWidth, m_albumData.PrintData.PageHeight);
			UpdateMargins(m_albumData.PrintData.LeftMargin, m_albumData.PrintData.RightMargin, m_albumData.PrintData.TopMargin, m_albumData.PrintData.BottomMargin);
		}


		/// <summary>
		/// The dialog always works with one page. For double books and saddle stitch the stored
		/// spread width is halved before showing it and doubled after. A stored 40x30 goes in as
		/// 20x30, and a reply of 21x30 is stored as 42x30.
		/// </summary>
		private void btnSelectPagePrintSize_Click(object sender, System.EventArgs e)
		{
			OutputSetDlg dlg = new OutputSetDlg(m_commonData, m_albumData);

			dlg.Outputset.Height = m_albumData.PrintData.PageHeight;
			dlg.Outputset.Width = m_albumData.PrintData.PageWidth;

			if (IsDoubleBook || IsSaddleStitch)
				dlg.Outputset.Width = dlg.Outputset.Width/2.0;

			DialogResult	res = dlg.ShowDialog();

			if (res == DialogResult.Cancel)
				return;

			// The margin, cut-mark, text and safe-area buttons become usable once any page size is
			// confirmed, even if it matches the old one.
			btnMarginsSettings.Enabled = true;
			btnCutMarksSettings.Enabled = true;
			btnTextSettings.Enabled = true;
			innerSafeAreaBtn.Enabled = true;

			// When the dialog reports portrait, its width and height are swapped before use.
			if (dlg.Portrait)
			{
				double	tmp = dlg.Outputset.Height;

				dlg.Outputset.Height = dlg.Outputset.Width;
				dlg.Outputset.Width = tmp;
			}

			if (IsDoubleBook || IsSaddleStitch)
				dlg.Outputset.Width = dlg.Outputset.Width*2.0;

			// Changes under 0.01 in both dimensions are treated as no change and leave margins and
			// album size untouched.
			if (Math.Abs(dlg.Outputset.Width - m_albumData.PrintData.PageWidth) < 0.01 && Math.Abs(dlg.Outputset.Height - m_albumData.PrintData.PageHeight) < 0.01)
				return;

			// An existing album in use may only grow its page; a page smaller than the album's own
			// width or height is refused with a message and nothing is stored.
			if (!m_newAlbum && m_albumIsUsed)	//	control when print size changes
			{
				if (dlg.Outputset.Width < m_albumData.Width || dlg.Outputset.Height < m_albumData.Height)
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10319),
						ApplicationTexts.Global.Text(2));
					return;
				}
			}

			UpdatePageSizeDisplay(dlg.Outputset.Width,dlg.Outputset.Height);
			m_albumData.PrintData.PageWidth  = dlg.Outputset.Width;
			m_albumData.PrintData.PageHeight = dlg.Outputset.Height;

			// A new or unused album takes the page size as its own size, so all margins become
			// zero.
			if (m_newAlbum || !m_albumIsUsed)	// zero the margins
			{
				m_albumData.Height = dlg.Outputset.Height;	// set new album size to end of page
				m_albumData.Width  = dlg.Outputset.Width;	// set new album size to end of page
				m_albumData.PrintData.LeftMargin = 0.0;
				m_albumData.PrintData.RightMargin = 0.0;
				m_albumData.PrintData.TopMargin = 0.0;
				m_albumData.PrintData.BottomMargin = 0.0;
			}
			else	// adjust margins to page size and existing cropping
			{
				// A used album keeps its size, and the extra page area becomes margin. With page
				// width 42 and album width 40, a double book gets left margin 1 and right margin
				// 0. Saddle stitch gets 1 on both sides, and any other product gets left margin 2.
				// The height difference always goes to the top margin.
				if (IsDoubleBook)
				{
					m_albumData.PrintData.LeftMargin = (m_albumData.PrintData.PageWidth-m_albumData.Width)/2.0;
					m_albumData.PrintData.RightMargin = 0.0;
				}
				else if (IsSaddleStitch)
				{
					m_albumData.PrintData.LeftMargin = m_albumData.PrintData.RightMargin = (m_albumData.PrintData.PageWidth - m_albumData.Width) / 2.0;
				}
				else
				{
					m_albumData.PrintData.LeftMargin = m_albumData.PrintData.PageWidth-m_albumData.Width;
					m_albumData.PrintData.RightMargin = 0.0;
				}

				m_albumData.PrintData.TopMargin = m_albumData.PrintData.PageHeight-m_albumData.Height;
				m_albumData.PrintData.BottomMargin = 0.0;
			}
			UpdateMargins(m_albumData.PrintData.LeftMargin, m_albumData.PrintData.RightMargin, m_albumData.PrintData.TopMargin, m_albumData.PrintData.BottomMargin);
		}

		/// <summary>
		/// width is the full stored width; for double books and saddle stitch it is shown halved
		/// first, followed by the full size in parentheses.
		/// </summary>
		private void UpdatePageSizeDisplay(double width, double height)
		{
			string Unit = m_commonData.UnitStr;
			if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
			{
				if (IsDoubleBook || IsSaddleStitch)
				{
					printPageSize.Text = (width/2.0).ToString("0.000") + "X" + height.ToString("0.000") +
						"  (" + width.ToString("0.000") + "X" + height.ToString("0.000") + ") " + Unit;
				}
				else  // regular single page size
				{
					printPageSize.Text = width.ToString("0.000") + "X" + height.ToString("0.000") + " " + Unit;
				}
			}
			else
			{
				if (IsDoubleBook || IsSaddleStitch)
				{
					printPageSize.Text = (width/2.0/2.54).ToString("0.000") + "X" + (height/2.54).ToString("0.000") +
						"  (" + (width/2.54).ToString("0.000") + "X" + (height/2.54).ToString("0.000") + ") " + Unit;
				}
				else  // regular single page size
				{
					printPageSize.Text = (width/2.54).ToString("0.000") + " X " + (height/2.54).ToString("0.000") + " " + Unit;
				}
			}
		}

		/// <summary>
		/// The six combo entries must stay in enum order, because SelectedProductType maps combo
		/// index i to enum value i+1.
		/// </summary>
		private void DefineAlbumTypeDLG_Load(object sender, System.EventArgs e)
		{
			string productWorksOnly = " (" + ApplicationTexts.Global.Text(10909) + ")";
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(520));
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(521) + productWorksOnly);
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(522) + productWorksOnly);
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(523) + productWorksOnly);
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(524));
			productTypeCtl.Items.Add(ApplicationTexts.Global.Text(56009));

			LoadBackgroundCombo();
			LoadCategoriesCombo();

			//	disable back button
			if (m_newAlbum)
			{
				previewCtl.Visible = false;
				previewLeftCtl.Visible = true;
				previewRightCtl.Visible = true;

				btnBack.Enabled = false;

				btnMarginsSettings.Enabled = false;
				btnCutMarksSettings.Enabled = false;
				btnTextSettings.Enabled = false;
				innerSafeAreaBtn.Enabled = false;

				externalCoverList.Enabled = true;

				NonPrintableCoverYN.Checked = true;
				spiralCoverYN.Checked = false;
				dynamicSpineYN.Checked = false;
				coverSizeWidth.Text = "0";
				coverSizeHeight.Text = "0";
				selectTemplateFrom.Enabled = false;
				minNumPagesCtl.Text = "4";

                albumImageCtl.Load(Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg"));

				newTemplateYNCtl.Checked = true;
				createTemplateFromYNCtl.Checked = false;
				selectTemplateFrom.Enabled = false;
				OnlyProportionalTemplatesYN.Enabled = false;
				templateStretchGrp.Enabled = false;
				// Index 0 selects product type value 1.
				productTypeCtl.SelectedIndex = 0;
				UpdateCoverImage();
			}
			// Existing albums are copied into the controls only after both combos are filled, so
			// their stored selections can be found.
			if (!m_newAlbum)
			{
				EditAlbum();
			}

			// Margins are copied only for existing albums; a new album keeps the form's current
			// margin fields.
			if (!m_newAlbum)
			{
				LoadMargins();
			}
			LoadCutMarks();
			LoadText();
		}

		/// <summary>
		/// Copies the stored margins into the form's own fields, separate from the margins set by
		/// btnSelectPagePrintSize_Click.
		/// </summary>
		private void LoadMargins()
		{
			m_leftMargin	= m_albumData.PrintData.LeftMargin;
			m_rightMargin	= m_albumData.PrintData.RightMargin;
			m_topMargin		= m_albumData.PrintData.TopMargin;
			m_bottomMargin	= m_albumData.PrintData.BottomMargin;
		}
		/// <summary>
		/// Copies cut-mark flags, positions, sizes and the full-bleed size into form fields.
		/// </summary>
		private void LoadCutMarks()
		{
			m_fullBleed = m_albumData.CutMarks.FullBleed;
			m_showTopLeft = m_albumData.CutMarks.ShowTopLeft;
			m_showTopRight = m_albumData.CutMarks.ShowTopRight;
			m_showBottomLeft = m_albumData.CutMarks.ShowBottomLeft;
			m_showBottomRight = m_albumData.CutMarks.ShowBottomRight;

			m_leftPos = m_albumData.CutMarks.LocLeft;
			m_rightPos = m_albumData.CutMarks.LocRight;
			m_topPos = m_albumData.CutMarks.LocTop;
			m_bottomPos = m_albumData.CutMarks.LocBottom;
			m_fullBleedSize = m_albumData.CutMarks.FullBleedSize;

			m_leftDim = m_albumData.CutMarks.SizeLeft;
			m_rightDim = m_albumData.CutMarks.SizeRight;
			m_topDim = m_albumData.CutMarks.SizeTop;
			m_bottomDim = m_albumData.CutMarks.SizeBottom;
		}
		/// <summary>
		/// Copies the margin-text settings, and the page and cover margin-print flags, into form
		/// fields.
		/// </summary>
		private void LoadText()
		{
			m_textOutput = m_albumData.AlbumMarginText.TextPreview;
			m_locType = m_albumData.AlbumMarginText.LocType;
			m_loc = m_albumData.AlbumMarginText.Loc;
			m_font = m_albumData.AlbumMarginText.FontData;
			m_printCust = m_albumData.AlbumMarginText.PrintCust;
			m_printFree = m_albumData.AlbumMarginText.PrintFree;
			m_printOrder = m_albumData.AlbumMarginText.PrintOrder;
			m_printDate = m_albumData.AlbumMarginText.PrintDate;
			m_printBarcode = m_albumData.AlbumMarginText.PrintBarcode;
			m_printPage = m_albumData.AlbumMarginText.PrintPage;
			m_freeText = m_albumData.AlbumMarginText.FreeText;
			m_alignType = m_albumData.AlbumMarginText.AlignType;
			m_marginPrint = m_albumData.PrintData.MarginPrint;

			m_coverMarginPrint = m_albumData.PrintData.CoverMarginPrint;

			// An empty stored preview is rebuilt from the selected text items so the field always
			// holds a sample; both fixed false arguments turn off two of the sample parts.
			if (m_textOutput == "")
			{
				m_textOutput = MarginTextDlg.GetSampleTextOutput(m_printOrder,m_printPage,m_printCust,m_printDate,m_printBarcode,false,false,m_printFree,m_freeText);
			}
		}

		/// <summary>
		/// Rebuilds the template combo from the subfolders of the template-set folder, sorted with
		/// the invariant culture so the order does not depend on locale.
		/// </summary>
		private void FillTemplateBox()
		{
			selectTemplateFrom.Items.Clear();
			string templatesDir = m_commonData.ConfigData.TemplateSetFolder;

			string[] template_folders = Directory.GetDirectories(templatesDir,"*");
			Array.Sort (template_folders, new Comparer(System.Globalization.CultureInfo.InvariantCulture));
			for(int folder_index=0;folder_index<template_folders.GetLength(0);++folder_index)
			{
				FileTemplateSet ts = new FileTemplateSet();

				// Folders whose set cannot be read, or whose set has an empty name, are skipped.
				if (!ts.ReadTemplateSet(templatesDir,System.IO.Path.GetFileName(template_folders[folder_index])))
					continue;

				if (ts.TemplateSet.Name == "")
					continue;
				if (OnlyProportionalTemplatesYN.Checked)
				{
					// With the proportional filter on, a set is kept only if its aspect ratio
					// matches the album's within 0.0001: a 20x30 set fits a 40x60 album, since
					// both give 0.6667.
					if (Math.Abs(ts.TemplateSet.SizeX/ts.TemplateSet.SizeY - m_albumData.Width/m_albumData.Height) < 0.0001)
					{
						selectTemplateFrom.Items.Add(ts.TemplateSet.Name);
					}
				}
				else
					selectTemplateFrom.Items.Add(ts.TemplateSet.Name);
			}
			// The first entry is selected automatically; an empty list leaves nothing selected.
			if (selectTemplateFrom.Items.Count > 0)
				selectTemplateFrom.SelectedIndex = 0;
		}

		/// <summary>
		/// Two fixed entries come first, the "none" text and the solid-colour label. After them
		/// come the high-resolution background subfolders, minus the low-resolution folder, which
		/// is matched case-insensitively.
		/// </summary>
		private void LoadBackgroundCombo()
		{
			backGroundFolderCtl.Items.Add(ApplicationTexts.Global.Text(106).Trim());
			backGroundFolderCtl.Items.Add(AlbumMaker.Utils.BackgroundUtils.SOLID_COLOR.Trim());

			string folder_name = string.Empty;
			string[] bg_folders = System.IO.Directory.GetDirectories(m_commonData.BackgroundHiresFolder);
			for(int folder_index=0;folder_index < bg_folders.Length; ++folder_index)
			{
				folder_name = System.IO.Path.GetFileName(bg_folders[folder_index]);

				if (string.Compare(folder_name ,TelbeLia.Objects.CommonConfigData.BG_LOWRES_FOLDER,true,System.Globalization.CultureInfo.InvariantCulture) == 0)
					continue;

				backGroundFolderCtl.Items.Add(folder_name);
			}

			// An empty BackgroundFolder selects the first fixed entry, and the solid-colour string
			// selects the second. Any other value must match a folder name exactly. If nothing
			// matches, a message is shown and no selection is made.
			int index = -1;

			if (string.IsNullOrEmpty(m_albumData.BackgroundFolder))
				index = backGroundFolderCtl.Items.IndexOf(ApplicationTexts.Global.Text(106).Trim());
			else if (string.Compare(m_albumData.BackgroundFolder, AlbumMaker.Utils.BackgroundUtils.SOLID_COLOR_STR,true,System.Globalization.CultureInfo.InvariantCulture) == 0)
				index = backGroundFolderCtl.Items.IndexOf(AlbumMaker.Utils.BackgroundUtils.SOLID_COLOR.Trim());
			else
				index = backGroundFolderCtl.Items.IndexOf(m_albumData.BackgroundFolder);

			if (index != -1)
				backGroundFolderCtl.SelectedIndex = index;
			else
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10310),
					ApplicationTexts.Global.Text(2));
		}

		/// <summary>
		/// Gathers the distinct non-empty categories from all physical album types. FindStringExact
		/// ignores case, so categories that differ only in case are added once.
		/// </summary>
		private void LoadCategoriesCombo()
		{
			for (int i=0;i<m_commonData.PhysAlbums.Count;i++)
			{
				TemplateFileAlbumType alb = ((TemplateFileAlbumType)m_commonData.PhysAlbums[i]);
				AlbumTypeData albType = alb.AlbumTypeData;
				if (albType.Category == "")
					continue;
				if (categoryCtl.FindStringExact(albType.Category) == -1)
					categoryCtl.Items.Add(albType.Category);
			}
		}

		/// <summary>
		/// Only dynamic-spine and spiral covers have a picture; any other cover clears the picture
		/// box.
		/// </summary>
		private void UpdateCoverImage()
		{
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			string	myFile = "";
			if (this.dynamicSpineYN.Checked)
				myFile = "AlbumMaker.Resources.cover.jpg";
			else if (spiralCoverYN.Checked)
				myFile = "AlbumMaker.Resources.cover_spirala.jpg";
			else
			{
				dynamicSpinePic.Image = null;
				return;
			}
			// An unknown resource name gives a null stream, so the Bitmap constructor throws; the
			// empty catch then leaves the previous picture in place.
			System.IO.Stream ios = myAssembly.GetManifestResourceStream(myFile);
			try
			{
				dynamicSpinePic.Image = new Bitmap(ios);
			}
			catch{}
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// && binds tighter than ||, so Next is disabled on tab 2 when editing an existing
			// album, or on the last tab in any case.
			if (tabControl1.SelectedIndex == 2 && !m_newAlbum || tabControl1.SelectedIndex == tabControl1.TabCount-1)
				btnNext.Enabled = false;
			else
				btnNext.Enabled = true;
			if (tabControl1.SelectedIndex == 0)
				btnBack.Enabled = false;
			else
				btnBack.Enabled = true;

			// The template list is rebuilt on every visit to the last tab, so it reflects the
			// current album size and the proportional filter.
			if (tabControl1.SelectedIndex == tabControl1.TabCount-1)
				FillTemplateBox();

		}

		/// <summary>
		/// Returns false and sends the user to the print tab, with the size field highlighted in
		/// red, while the album has zero width or height. The highlight is reset on every call.
		/// </summary>
		private bool CheckPrintTab()
		{
			printPageSize.BackColor = Color.FromKnownColor(KnownColor.Control);

			if (m_albumData.Width == 0 || m_albumData.Height == 0)
			{
				tabControl1.SelectedIndex = 1;
				printPageSize.BackColor = Color.Red;
				printPageSize.Focus();
				return false;
			}
			// A non-printable cover needs no cover check; any other cover type must also pass
			// CheckPrintedCover.
			if (NonPrintableCoverYN.Checked)
				return true;

			if (!CheckPrintedCover())
				return false;
			return true;
		}

	}
}
