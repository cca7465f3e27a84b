/*
 * Validates the album-type dialog's input, copies it into m_albumData, and handles the buttons
 * that open sub-dialogs for covers, margins, cut marks, the hot folder and the album picture.
 * CheckData runs the general-tab, print-tab and template-set checks in that order and stops at the
 * first failure. A failed field check usually switches tab, paints the field red and focuses it,
 * sometimes with a message. m_albumData is shared by every method here: the checks,
 * SaveGeneralData and the sub-dialogs all write to it. UpdateCoverSizeDisplay redraws the cover
 * fields from it after it changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using System.Drawing.Printing;
using System.Resources;

using CrossPlatform;
using AlbumMaker.Utils;
using ElmeFen;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace AlbumMaker.Config
{
	public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Returns false on the first cover problem and moves the user to the second tab page.
		/// </summary>
		private bool CheckPrintedCover()
		{
			// Empty text means no cover paper size has been chosen.
			if( printCover.Text == "" )
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10312), ApplicationTexts.Global.Text(2));
				tabControl1.SelectedIndex = 1;
				btnSelectCover.Focus();
				return false;
			}

            // Spiral and dynamic-spine covers also fail when the stored cover paper width or
            // height is still zero.
            if ((spiralCoverYN.Checked || dynamicSpineYN.Checked) && (printCover.Text == "" || m_albumData.PrintData.CoverWidth == 0 || m_albumData.PrintData.CoverHeight == 0))
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10261), ApplicationTexts.Global.Text(2));
				tabControl1.SelectedIndex = 1;
				printCover.Focus();
				return false;
			}

            // For a spiral cover, the printed width plus the left cover margin on both sides must
            // match the paper width within 0.5. For example, 40 + 2 × 1 = 42 passes against 42.4
            // and fails against 42.6. Only the width field turns red; no message is shown.
            // UpdateCoverSizeDisplay applies the same test.
            if (GetSelectedPrintableCover() == EditableCoverTypes.SpiralCover)
            {
                if (Math.Abs(m_albumData.PrintedCoverSizeX + m_albumData.PrintData.CoverLeftMargin * 2 - m_albumData.PrintData.CoverWidth) > 0.5)
                {
                    tabControl1.SelectedIndex = 1;
                    coverSizeWidth.BackColor = Color.Red;
                    coverSizeWidth.Focus();

                    return false;
                }
            }

			return true;
		}

		/// <summary>
		/// Linear scan of m_orders: true as soon as one order's PhysicalAlbumName equals the
		/// current album name by plain string equality, false for an empty list.
		/// </summary>
		private bool AlbumIsUsed()
		{
			for( int i=0; i<m_orders.Count; i++ )
			{
				AlbumOrderData orderdata = (AlbumOrderData)m_orders[i];
				if( orderdata.PhysicalAlbumName == m_albumData.Name )
					return true;
			}
			return false;
		}

		// Check whole input value to make sure it is valid
		private bool CheckData()
		{
			// Each check returns false at its first bad field, so later checks run only when the
			// earlier ones pass.
			if(!CheckGeneralTab()) 
				return false;

	        if (!CheckPrintTab ())
				return false;

            if (!CheckTemplateSet())
                return false;

			return true;
		}

		// check a conctrol content to see if it is a valid control or not
		private bool CheckControl(TextBox control)
		{
			// treat empty string as a 0
			if( control.Text == "" )
				control.Text = "0";

			double value = 0;

			try 
			{
				value = Convert.ToDouble(control.Text);
			}
			catch
			{ 
				control.BackColor = Color.Red;
				control.Focus();
				return false;
			}

			// Negative numbers are rejected; zero is allowed, and so is an empty field, which was
			// rewritten to "0" above.
			if( value < 0 ) 
			{
				control.BackColor = Color.Red;
				control.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Adds an integer test on top of CheckControl: "2.5" passes CheckControl but fails
		/// TryParse here. An empty field becomes "0" and passes.
		/// </summary>
		private bool CheckIntControl(TextBox control)
		{
			if( !CheckControl(control) )
				return false;

			int value;
			if( int.TryParse(control.Text, out value) )
				return true;

			control.BackColor = Color.Red;
			control.Focus();
			return false;
		}

		private bool CheckGeneralTab()
		{
			// set backcolor to normal color at first
			albumNameCtl.BackColor= Color.White;
			// Colors are reset first so a red mark left by an earlier failed attempt disappears
			// once the value is fixed.
			minNumPagesCtl.BackColor= Color.White;
			maxNumPagesCtl.BackColor= Color.White;
			pagesPerSheetCtl.BackColor= Color.White;

			textBox1.BackColor = Color.White;
			textBox2.BackColor = Color.White;

			if( !CheckIntControl(minNumPagesCtl) )
				return false;

		    // Saddle-stitch page counts must be multiples of 4: 12 passes, 10 gives remainder 2
		    // and fails, and 0 passes this test. Convert.ToInt32 is safe here because
		    // CheckIntControl has just accepted the text.
		    if (IsSaddleStitch)
		    {
		        if (Convert.ToInt32(minNumPagesCtl.Text)%4 > 0)
		        {
		            MessageBox.Show(ApplicationTexts.Global.Text(56010), ApplicationTexts.Global.Text(2),
		                MessageBoxButtons.OK, MessageBoxIcon.Hand);

		            minNumPagesCtl.Focus();
		            return false;
		        }
		    }

			if( !CheckIntControl(maxNumPagesCtl) )
				return false;

            if (IsSaddleStitch)
            {
                if (Convert.ToInt32(maxNumPagesCtl.Text)%4 > 0)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56010),
                        ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    maxNumPagesCtl.Focus();
                    return false;
                }
            }

			if( !CheckIntControl(pagesPerSheetCtl) ) 
				return false;

            if (IsSaddleStitch)
            {
                if (Convert.ToInt32(pagesPerSheetCtl.Text)%4 > 0)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56010),
                        ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    pagesPerSheetCtl.Focus();
                    return false;
                }
            }

			// trim the spaces, both leading and trailing
			// Ignore relative spaces
			albumNameCtl.Text = albumNameCtl.Text.Trim();

			if( albumNameCtl.Text == null || albumNameCtl.Text == "")
			{
				tabControl1.SelectedIndex = 0;
				albumNameCtl.BackColor = Color.Red;
				albumNameCtl.Focus();
				return false;
			}

			// Do not allow doubled names
			else if( (m_newAlbum || (!m_newAlbum && m_originalAlbumData.Name != albumNameCtl.Text))
				&&Directory.Exists(m_commonData.ConfigData.AlbumFolder + OsUtils.DirSepStr + albumNameCtl.Text) )
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10248), ApplicationTexts.Global.Text(2));
				tabControl1.SelectedIndex = 0;
				albumNameCtl.BackColor = Color.Red;
				albumNameCtl.Focus();
				return false;
			}

			// name can't have following symbols
			// don't forget \\
			char [] unvalidchars = new char[] {'\\','/', ':', '*',
												  '\"','<','>','|' };

			// IndexOfAny returns -1 when none of the listed characters occurs. A hit marks the
			// field without a message.
			if( albumNameCtl.Text.IndexOfAny(unvalidchars) != -1 )
			{
				tabControl1.SelectedIndex = 0;
				albumNameCtl.BackColor = Color.Red;
				albumNameCtl.Focus();
				return false;
			}


			// These branches raise the minimum page count silently instead of failing. For
			// SinglePage products: one-sided single pages need at least 1, double pages with back
			// at least 2.
			if( SelectedProductType == AlbumProductTypes.SinglePage ) 
			{
                if (singlePageWithoutBack.Checked && Convert.ToInt32(minNumPagesCtl.Text) < 1)
                {
                    minNumPagesCtl.Text = "1";
                }
                else if (doublePageWithBack.Checked && Convert.ToInt32(minNumPagesCtl.Text) < 2)
                {
                    minNumPagesCtl.Text = "2";
                }
			} 
			// This runs for any product type: double pages without back are raised to at least 4,
			// for example "0" becomes "4".
			if( doublePageWithoutBack.Checked && Convert.ToInt32(minNumPagesCtl.Text) < 4 ) 
				minNumPagesCtl.Text = "4";
			else if( doublePageWithBack.Checked && Convert.ToInt32(minNumPagesCtl.Text) < 2 ) 
				minNumPagesCtl.Text = "2";

			// The maximum must be 1 to 1000 and the minimum 1 to the maximum. The minimum is
			// compared after the raise above, so a maximum of 2 with double pages without back
			// fails here (4 > 2).
			if( Convert.ToInt32(maxNumPagesCtl.Text) <=0 || Convert.ToInt32(maxNumPagesCtl.Text) >1000 )
			{
				tabControl1.SelectedIndex = 0;
				maxNumPagesCtl.BackColor = Color.Red;
				maxNumPagesCtl.Focus();
				return false;
			}
			else if( Convert.ToInt32(minNumPagesCtl.Text) <=0 || 
				Convert.ToInt32(minNumPagesCtl.Text) >Convert.ToInt32(maxNumPagesCtl.Text))
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10028), ApplicationTexts.Global.Text(2));
				tabControl1.SelectedIndex = 0;
				minNumPagesCtl.BackColor= Color.Red;
				minNumPagesCtl.Focus();
				return false;
			}

            // SaveGeneralData stores textBox1 as OrderQuantityMin and textBox2 as
            // OrderQuantityIncrement. Both must be positive integers.
            if (!CheckIntControl(textBox1))
                return false;

            if (Convert.ToInt32(textBox1.Text) <= 0)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56011), ApplicationTexts.Global.Text(2));
                tabControl1.SelectedIndex = 0;
                textBox1.BackColor = Color.Red;
                textBox1.Focus();
                return false;
            }

            if (!CheckIntControl(textBox2))
                return false;

            if (Convert.ToInt32(textBox2.Text) <= 0)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56012), ApplicationTexts.Global.Text(2));
                tabControl1.SelectedIndex = 0;
                textBox2.BackColor = Color.Red;
                textBox2.Focus();
                return false;
            }

			// If no binding option is checked, BindingMethod keeps its previous value. A spread
			// option, being assigned last, wins over a single-page one.
			if( singlePageWithoutBack.Checked || singlePageWithBack.Checked )
				m_albumData.BindingMethod = BindingMethodTypes.SinglePage;
			if( doublePageWithoutBack.Checked || doublePageWithBack.Checked )
				m_albumData.BindingMethod = BindingMethodTypes.Spread;


			// Combo index 0 maps to enum value 1. A cast to an enum does not check range, so index
			// -1 (nothing selected) would yield 0.
			AlbumProductTypes selectedProductType = (AlbumProductTypes)(productTypeCtl.SelectedIndex+1);
			m_albumData.AlbumProductType = selectedProductType;
			return true;
		}
		
		/// <summary>
		/// Saving consists only of the general data; cover, margin and print values are written
		/// into m_albumData directly by the sub-dialog handlers.
		/// </summary>
		private void SaveData()
		{
            SaveGeneralData();
        }

		/// <summary>
		/// Convert.ToInt32 on the page and quantity fields throws FormatException unless the text
		/// is a valid integer, as CheckGeneralTab enforces.
		/// </summary>
		private void SaveGeneralData()
		{
			AlbumProductTypes selectedProductType = (AlbumProductTypes)(productTypeCtl.SelectedIndex+1);
			m_albumData.AlbumProductType = selectedProductType;
			m_albumData.Name = albumNameCtl.Text;
			m_albumData.Description = albumDescCtl.Text;
			m_albumData.Category = categoryCtl.Text;
			m_albumData.MinPageCount = Convert.ToInt32(minNumPagesCtl.Text);
			m_albumData.MaxPageCount = Convert.ToInt32(maxNumPagesCtl.Text);
			m_albumData.PrintData.PageNumPerSheet = Convert.ToInt32(pagesPerSheetCtl.Text);
			m_albumData.RightToLeft = rightLeftCtl.Checked;
            // The flag is set or cleared, so other bits in Features are kept.
            if (checkBox1.Checked)
                m_albumData.Features |= AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser;
            else
                m_albumData.Features &= ~AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser;

            m_albumData.PrintData.HotFolder = hotFolderCtl.Text;
            m_albumData.PrintData.HotFolderCover = hotFolderCoverCtl.Text;
            m_albumData.PrintData.HotFolderBackCover = hotFolderbackCoverCtl.Text;
            m_albumData.PrintData.SeparateBackCoverPDF = separateBackCoverPdfCtl.Checked;
            // The separate-cover option is kept only for saddle-stitch albums and forced false
            // otherwise.
            m_albumData.PrintData.SaddleStitchSeparateCover = m_albumData.AlbumProductType ==  AlbumProductTypes.SaddleStitch ? chkSaddleStitchSeparateCover.Checked : false;
            m_albumData.OrderQuantityMin = Convert.ToInt32(textBox1.Text);
            m_albumData.OrderQuantityIncrement = Convert.ToInt32(textBox2.Text);

			if( singlePageWithoutBack.Checked || singlePageWithBack.Checked )
				m_albumData.BindingMethod = BindingMethodTypes.SinglePage;
			if( doublePageWithoutBack.Checked || doublePageWithBack.Checked )
				m_albumData.BindingMethod = BindingMethodTypes.Spread;

			// Each of the four page options fixes EditableInsideCover: true for double pages
			// without back and single pages with back, false for the other two. If none is
			// checked, the old value stays.
			if( singlePageWithoutBack.Checked )
				m_albumData.EditableInsideCover = false;
			if( doublePageWithoutBack.Checked )
				m_albumData.EditableInsideCover = true;
			if( singlePageWithBack.Checked )
				m_albumData.EditableInsideCover = true;
			if( doublePageWithBack.Checked )
				m_albumData.EditableInsideCover = false;

			// For non-saddle-stitch albums the cover type follows the checked option. When several
			// are checked, the last matching branch wins.
			if (m_albumData.AlbumProductType != AlbumProductTypes.SaddleStitch)
			{
				if( NonPrintableCoverYN.Checked )
				{
					m_albumData.EditableCoverType = EditableCoverTypes.NonPrintableCover;
					m_albumData.EditableCover = false;
				}
				if( spiralCoverYN.Checked )
				{
					m_albumData.EditableCoverType = EditableCoverTypes.SpiralCover;
					m_albumData.EditableCover = true;
				}
				if ( dynamicSpineYN.Checked )
				{
					m_albumData.EditableCoverType = EditableCoverTypes.DynamicWrapCover;
					m_albumData.EditableCover = true;
				}
                if (radioButton1.Checked)
                {
                    m_albumData.EditableCoverType = EditableCoverTypes.MultiPartCover;
                    m_albumData.EditableCover = true;
                }

				// Cut-to-half selects CutPDF; anything else falls back to TiledPDF.
				m_albumData.PrintData.PrintMethod = CutToHalfYN.Checked ? PrintMethodTypes.CutPDF : PrintMethodTypes.TiledPDF;
			}
			else
			{
				// A saddle-stitch cover is always editable and is sized from the page: paper size
				// from PageWidth/PageHeight, printed size from the album Width/Height.
				m_albumData.EditableCoverType = EditableCoverTypes.SaddleStitchCover;
				m_albumData.EditableCover = true;
                m_albumData.PrintData.CoverWidth = m_albumData.PrintData.PageWidth;
                m_albumData.PrintData.CoverHeight = m_albumData.PrintData.PageHeight;
			    m_albumData.PrintedCoverSizeX = m_albumData.Width;
			    m_albumData.PrintedCoverSizeY = m_albumData.Height;
			}

            // No selection is treated as empty text. Matching is trimmed and case-insensitive: the
            // localized text 106 stores an empty folder, the solid-color entry stores
            // SOLID_COLOR_STR, and anything else is stored as the folder name.
            string selecteditem = backGroundFolderCtl.SelectedItem != null ? backGroundFolderCtl.SelectedItem.ToString().Trim() : string.Empty;

            if (string.Compare(selecteditem, ApplicationTexts.Global.Text(106).Trim(),
                               true, CultureInfo.InvariantCulture) == 0)
                m_albumData.BackgroundFolder = string.Empty;
            else if (string.Compare(selecteditem, BackgroundUtils.SOLID_COLOR.Trim(),
                               true, CultureInfo.InvariantCulture) == 0)
                m_albumData.BackgroundFolder = BackgroundUtils.SOLID_COLOR_STR;
            else
                m_albumData.BackgroundFolder = selecteditem;
        }

        /// <summary>
        /// Returns null for null data; otherwise a new bitmap of the requested size, which the
        /// caller owns.
        /// </summary>
        private Image GetImage(AlbumCoverData data, Size size)
        {
            Image dstImage = null;
            if (data != null)
            {
                dstImage = new Bitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(dstImage);
                g.Clear(Color.WhiteSmoke);
                string path = string.Empty;
                // An empty file name uses DefaultAlbum.jpg from ResourcesFolder. A relative name
                // is resolved under AlbumFolder/<album name>.
                if (string.IsNullOrEmpty(data.PictureFileName))
                    path = Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg");
                else
                    path = Path.IsPathRooted(data.PictureFileName) ? data.PictureFileName :
                           Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder, m_albumData.Name),
                                        data.PictureFileName);
                // A missing file or any load or draw error leaves the plain WhiteSmoke thumbnail;
                // the exception is caught and not shown.
                if (File.Exists(path))
                {
                    Image img = null;
                    try
                    {
                        img = Image.FromFile(path);

                        int targetWidth = 0;
                        int targetHeight = 0;

                        // Fits the picture inside the box while keeping its aspect ratio, then
                        // centres it. Example: a 400×300 source into 64×32 gives height 48 > 32,
                        // so height becomes 32 and width round(42.67) = 43, drawn at x = (64 − 43)
                        // / 2 = 10, y = 0.
                        double sourarceRatio = ((double)img.Width)/img.Height;

                        targetWidth = dstImage.Width;
                        targetHeight = (int) (targetWidth/sourarceRatio + 0.5);

                        if (targetHeight > dstImage.Height)
                        {
                            targetHeight = dstImage.Height;
                            targetWidth = Math.Min((int) (targetHeight*sourarceRatio + 0.5), dstImage.Width);
                        }
                        g.DrawImage(img, (dstImage.Width - targetWidth)/2, (dstImage.Height - targetHeight)/2, targetWidth, targetHeight);
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                    finally
                    {
                        if (img != null)
                            img.Dispose();
                    }
                }
                g.Dispose();
            }
            return dstImage;
        }

        /// <summary>
        /// The thumbnail is appended first so that Count − 1 is its index. The item's first column
        /// is blank, followed by Material and Color.
        /// </summary>
        private void AddCoverToView(AlbumCoverData data)
        {
            externalCoverList.SmallImageList.Images.Add(GetImage(data,
                                                                 externalCoverList.SmallImageList.ImageSize));
            externalCoverList.Items.Add(
                new ListViewItem(new[] {string.Empty, data.Material, data.Color},
                                 externalCoverList.SmallImageList.Images.Count - 1));
        }

		/// <summary>
		/// The dialog fills newCoverData through the ref argument. On any result other than OK,
		/// nothing is added to the album or the list.
		/// </summary>
		private void btnAddExternalCover_Click(object sender, System.EventArgs e)
		{
	  		AlbumCoverData newCoverData = new AlbumCoverData();
			using (AlbumCoverDlg dlg = new AlbumCoverDlg(ref newCoverData, m_albumData.Name, m_commonData))
			{
				if( dlg.ShowDialog() != DialogResult.OK )
					return;
			}
	
			m_albumData.AlbumCovers.Add(newCoverData);
            AddCoverToView(newCoverData);
        }

        /// <summary>
        /// Rebuilds the list from m_albumData.AlbumCovers, so list rows and cover indexes match.
        /// btnDeleteExternalCover_Click relies on this.
        /// </summary>
        private void loadCoverView()
        {
            externalCoverList.Items.Clear();
            externalCoverImageList.Images.Clear();

            if (m_albumData.AlbumCovers.Count == 0)
                return;

            for (int i = 0; i < m_albumData.AlbumCovers.Count; i++)
                AddCoverToView((AlbumCoverData) m_albumData.AlbumCovers[i]);
        }

		/// <summary>
		/// Margins need a page size first; with PageWidth zero only a message is shown.
		/// </summary>
		private void btnMarginsSettings_Click(object sender, System.EventArgs e)
		{
			if( m_albumData.PrintData.PageWidth == 0 )
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10025), ApplicationTexts.Global.Text(2));
				return;
			}

			
			// Saddle-stitch albums use a zero left margin while the dialog runs. Afterwards the
			// left margin is set equal to the right margin.
			if (SelectedProductType == AlbumProductTypes.SaddleStitch)
			{
				m_albumData.PrintData.LeftMargin = 0;
			}

			MarginsSettingsDlg dlg = new MarginsSettingsDlg(this, m_commonData,
				m_albumData, m_newAlbum, m_albumIsUsed);

			DialogResult dlgResult = dlg.ShowDialog(this);

			// The margins are read back whatever the dialog returned, so any value the dialog left
			// in m_albumData is kept.
			m_rightMargin = m_albumData.PrintData.RightMargin;
			m_topMargin = m_albumData.PrintData.TopMargin;
			m_bottomMargin = m_albumData.PrintData.BottomMargin;

			if (SelectedProductType == AlbumProductTypes.SaddleStitch)
			{
				m_leftMargin = m_albumData.PrintData.LeftMargin = m_albumData.PrintData.RightMargin;
			}
			else
			{
				m_leftMargin = m_albumData.PrintData.LeftMargin;
			}

			previewCtl.Refresh();
			previewLeftCtl.Refresh();
			previewRightCtl.Refresh();
		}

        /// <summary>
        /// Values already in centimetres pass through; otherwise they are converted from inches.
        /// </summary>
        private double CurrentSytemUnitToCm(double value)
        {
            return m_commonData.ConfigData.Unit == UnitTypes.Cm ? value : MeasureUnit.InchToCm(value);
        }

        /// <summary>
        /// Seeds MultiPartCoverDlg from m_albumData and copies the results back only on OK.
        /// int.Parse throws if the page-count fields are not integers.
        /// </summary>
        private void HandleMultiPartCover()
        {
            var dlg = new MultiPartCoverDlg();

            dlg.Metric = m_commonData.ConfigData.Unit == UnitTypes.Cm;
            dlg.Rtl = rightLeftCtl.Checked;

            dlg.AlbumCoverPaperWidth = m_albumData.PrintData.CoverWidth;
            dlg.AlbumCoverPaperHeight = m_albumData.PrintData.CoverHeight;
            dlg.AlbumMinPageNumber = int.Parse(minNumPagesCtl.Text.Trim());
            dlg.AlbumMaxPageNumber = int.Parse(maxNumPagesCtl.Text);
            dlg.CoverPhisicalWidth = m_albumData.CoverMarks.CoverPhisicalWidth;
            dlg.CoverPhisicalHeight = m_albumData.CoverMarks.CoverPhisicalHeight;
            dlg.CoverFoldingWidth = m_albumData.CoverMarks.FoldingSpace;
            dlg.CoverMarginLeft = m_albumData.PrintData.CoverLeftMargin;
            dlg.CoverMarginRight = m_albumData.PrintData.CoverRightMargin;
            dlg.CoverMarginTop = m_albumData.PrintData.CoverTopMargin;
            dlg.CoverMarginBottom = m_albumData.PrintData.CoverBottomMargin;

            // The assignment inside the condition turns on dynamic spine when PageThickness is at
            // least 0.001, so a zero thickness means a fixed spine.
            if (dlg.DynamicSpine = m_albumData.PrintData.PageThickness >= 0.001)
            {
                dlg.DynamicSpinePageThickness = m_albumData.PrintData.PageThickness;
            }
            else
            {
                dlg.DynamicSpinePageThickness = 0;
            }

            dlg.DynamicSpineMinWidth = dlg.SpineWidth = m_albumData.PrintData.MinSplineWidth;
            dlg.CreateAutotextOnSpine = m_albumData.SpineAutoText;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_albumData.CoverMarks.CoverPhisicalWidth = dlg.CoverPhisicalWidth;
                m_albumData.CoverMarks.CoverPhisicalHeight = dlg.CoverPhisicalHeight;
                m_albumData.CoverMarks.FoldingSpace = dlg.CoverFoldingWidth;
                m_albumData.PrintedCoverSizeY = dlg.CoverPhisicalHeight;
                // The printed cover spans two physical covers and two folds, for example 2 × 30 +
                // 2 × 1.5 = 63.
                m_albumData.PrintedCoverSizeX = 2 * dlg.CoverPhisicalWidth + 2 * dlg.CoverFoldingWidth;
                m_albumData.PrintData.CoverLeftMargin = dlg.CoverMarginLeft;
                m_albumData.PrintData.CoverRightMargin = dlg.CoverMarginRight;
                m_albumData.PrintData.CoverTopMargin = dlg.CoverMarginTop;
                m_albumData.PrintData.CoverBottomMargin = dlg.CoverMarginBottom;
                if (dlg.DynamicSpine)
                {
                    m_albumData.PrintData.PageThickness = dlg.DynamicSpinePageThickness;                    
                    m_albumData.PrintData.MinSplineWidth = dlg.DynamicSpineMinWidth;
                }
                else
                {
                    // A fixed spine is stored as thickness 0, with its width kept in
                    // MinSplineWidth.
                    m_albumData.PrintData.PageThickness = 0;
                    m_albumData.PrintData.MinSplineWidth = dlg.SpineWidth;
                }
                m_albumData.SpineAutoText = dlg.CreateAutotextOnSpine;
            }
        }

		/// <summary>
		/// Multi-part covers use their own dialog. Every other type uses the size dialog, followed
		/// by a display refresh unless it is cancelled.
		/// </summary>
		private void coverMarginBtn_Click(object sender, System.EventArgs e)
		{
            if (GetSelectedPrintableCover() == EditableCoverTypes.MultiPartCover)
            {
                HandleMultiPartCover();
            }
            else
            {
                CoverSizeSettingDlg dlg = new CoverSizeSettingDlg(m_commonData, this, m_albumData, m_albumIsUsed);
                if (dlg.ShowDialog(this) == DialogResult.Cancel)
                    return;
                UpdateCoverSizeDisplay();
            }
		}

		private void albumImage_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog(); 
			openFileDialog.RestoreDirectory = true ; 
			openFileDialog.Multiselect = false ;  
			// The filter only limits what is listed; albumImageFileDialog_FileOk also rejects
			// other extensions that are typed in.
			openFileDialog.Filter = "*.jpg;*.jpeg|*.jpg;*.jpeg";
			openFileDialog.FileOk+=new CancelEventHandler(albumImageFileDialog_FileOk);

			if( openFileDialog.ShowDialog() == DialogResult.OK )
			{
				try
				{
					// The picture replaces the preview list. Load errors are shown as a message
					// and the preview data stays as before.
					albumImageCtl.Load(openFileDialog.FileName);
					AddPreviewPictures(openFileDialog.FileName);
				}
				catch( Exception exception )
				{
					CultureSupport.ShowMessageBox(exception.Message, ApplicationTexts.Global.Text(2));
				}
			}
		}

		// Keeps the dialog open on a file that is not a .jpg or .jpeg picture.
		private void albumImageFileDialog_FileOk(object sender, CancelEventArgs e)
		{
			string extension = Path.GetExtension(((OpenFileDialog)sender).FileName);
			// The extension test ignores case, so ".JPG" and ".Jpeg" are accepted.
			if (e.Cancel = (string.Compare(extension, ".jpg", true, CultureInfo.InvariantCulture) != 0 &&
				string.Compare(extension, ".jpeg", true, CultureInfo.InvariantCulture) != 0))
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(TextConstants.InvalidFileExtension),
					ApplicationTexts.Global.Text(TextConstants.ErrorCaption));
			}
		}

        private void AddPreviewPictures(string fileName)
        {
            // Clears first, so the album keeps exactly one preview picture, of the Album type.
            m_albumData.PreviewPictures.Clear();
            var data = new PreviewPictureData();
            data.Type = PreviewPictureData.PreviewPictureType.Album;
            data.PictureFileName = fileName;
            m_albumData.PreviewPictures.Add(data);
        }

		private void btnDeleteExternalCover_Click(object sender, System.EventArgs e)
		{
			if( CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10322), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No )
				return;

			
            // Selected rows are removed from the highest index down, so earlier removals do not
            // shift the ones still pending. For example, with 1 and 3 selected, 3 goes first.
            // Covers and list rows share the same indexes.
            for (int i = externalCoverList.SelectedIndices.Count - 1; i >= 0; i--)
            {
                int index = externalCoverList.SelectedIndices[i];
                m_albumData.AlbumCovers.RemoveAt(index);
                externalCoverList.Items.RemoveAt(index);
            }
		}

		private void btnSelectCover_Click(object sender, System.EventArgs e)
		{
			OutputSetDlg dlg = new OutputSetDlg(m_commonData, m_albumData);

			// The dialog is seeded with the current cover paper size.
			dlg.Outputset.Height = m_albumData.PrintData.CoverHeight;
			dlg.Outputset.Width = m_albumData.PrintData.CoverWidth;

			// cover is on two separate sheet
			if (SelectedProductType == AlbumProductTypes.Book && spiralCoverYN.Checked)
				dlg.Outputset.Width = dlg.Outputset.Width / 2;

			DialogResult result;	

			result = dlg.ShowDialog();

			if( result == DialogResult.Cancel )
				return;

			// Portrait swaps width and height back to the stored landscape order.
			if( dlg.Portrait )
			{
				double swap = dlg.Outputset.Height;
				dlg.Outputset.Height = dlg.Outputset.Width;
				dlg.Outputset.Width = swap;
			}

			// Doubling applies to every spiral cover, restoring the full two-sheet width.
			if (spiralCoverYN.Checked) dlg.Outputset.Width *= 2;

			// When the size is unchanged within 0.01, the printed size is not recomputed.
			if( Math.Abs(dlg.Outputset.Width - m_albumData.PrintData.CoverWidth) < 0.01 
				&& Math.Abs(dlg.Outputset.Height - m_albumData.PrintData.CoverHeight) < 0.01 )
				return;
            m_albumData.PrintData.CoverWidth = dlg.Outputset.Width;
			m_albumData.PrintData.CoverHeight = dlg.Outputset.Height;
			m_albumData.PrintedCoverSizeY = dlg.Outputset.Height;
			// Dynamic wrap subtracts the spine and one left margin; other covers subtract the left
			// margin twice. For example, 42 − 2 × 1 = 40.
			if( GetSelectedPrintableCover() == EditableCoverTypes.DynamicWrapCover )
				m_albumData.PrintedCoverSizeX = dlg.Outputset.Width 
					- m_albumData.PrintData.MinSplineWidth 
					- m_albumData.PrintData.CoverLeftMargin;
            else m_albumData.PrintedCoverSizeX = dlg.Outputset.Width - 2 * m_albumData.PrintData.CoverLeftMargin;

			UpdateCoverSizeDisplay();
		}

        private void UpdateCoverSizeDisplay()
        {
            // The background is reset first, so a red width from an earlier mismatch clears once
            // the sizes agree.
            coverSizeWidth.BackColor = Color.FromKnownColor(KnownColor.Control);
            if (GetSelectedPrintableCover() == EditableCoverTypes.NonPrintableCover)
            {
                printCover.Text = "";
                coverSizeWidth.Text = "";
                coverSizeHeight.Text = "";
            }
            else
            {
                if (GetSelectedPrintableCover() == EditableCoverTypes.SpiralCover)
                {
                    if (Math.Abs(m_albumData.PrintedCoverSizeX + m_albumData.PrintData.CoverLeftMargin*2 - m_albumData.PrintData.CoverWidth) > 0.5)
                    {
                        coverSizeWidth.BackColor = Color.Red;
                    }
                }

                double width = m_albumData.PrintData.CoverWidth;
                double height = m_albumData.PrintData.CoverHeight;
                string unitString = m_commonData.UnitStr;

                // The stored sizes are treated as centimetres: they show unchanged in Cm mode and
                // divided by 2.54 otherwise. Spiral covers show one side first and the full width
                // in brackets. For example, 42×30 cm shows as 8.268X11.811 (16.535X11.811) in
                // inches.
                if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
                {
                    if (spiralCoverYN.Checked)
                    {
                        printCover.Text = (width/2.0).ToString("0.000") + "X" + height.ToString("0.000") + " (" +
                                          width.ToString("0.000") + "X" + height.ToString("0.000") + ") " + unitString;
                        coverSizeWidth.Text = (m_albumData.PrintedCoverSizeX/2.0).ToString("0.000") + " (" +
                                              m_albumData.PrintedCoverSizeX.ToString("0.000") + ") " + unitString;
                    }
                    else
                    {
                        printCover.Text = width.ToString("0.000") + "X" + height.ToString("0.000") + " " + unitString;
                        coverSizeWidth.Text = m_albumData.PrintedCoverSizeX.ToString("0.000");
                    }
                    coverSizeHeight.Text = height.ToString("0.000");
                }
                else
                {
                    if (spiralCoverYN.Checked)
                    {
                        printCover.Text = (width/2.0/2.54).ToString("0.000") + "X" + (height/2.54).ToString("0.000") + " (" +
                                          (width/2.54).ToString("0.000") + "X" + (height/2.54).ToString("0.000") + ") " + unitString;
                        coverSizeWidth.Text = (m_albumData.PrintedCoverSizeX/2.0/2.54).ToString("0.000") + " (" +
                                              (m_albumData.PrintedCoverSizeX/2.54).ToString("0.000") + ") " + unitString;
                    }
                    else
                    {
                        printCover.Text = (width/2.54).ToString("0.000") + "X" + (height/2.54).ToString("0.000") + " " + unitString;
                        coverSizeWidth.Text = (m_albumData.PrintedCoverSizeX/2.54).ToString("0.000");
                    }

                    coverSizeHeight.Text = (height/2.54).ToString("0.000");
                }

                leftCoverPreviewCtl.Refresh();
                rightCoverPreviewCtl.Refresh();
                doubleCoverPreviewCtl.Refresh();
                pictureBox1.Refresh();
            }
        }

		/// <summary>
		/// Only the page hot folder is chosen here; cancelling keeps the old path.
		/// </summary>
		private void btnSelectHotFolder_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog buttonMenuFilesFolder = new FolderBrowserDialog();
			buttonMenuFilesFolder.SelectedPath = hotFolderCtl.Text;
			buttonMenuFilesFolder.Description = ApplicationTexts.Global.Text(13053);

			DialogResult result = buttonMenuFilesFolder.ShowDialog();
			if( result == DialogResult.Cancel )
				return;


			else
				hotFolderCtl.Text = buttonMenuFilesFolder.SelectedPath;
		}

		private void btnCutMarksSettings_Click(object sender, System.EventArgs e)
		{
			// Cut marks need a page size and at least one non-zero page margin; otherwise a
			// message is shown and the dialog does not open.
			if( m_albumData.PrintData.PageWidth == 0 )
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10025), ApplicationTexts.Global.Text(2));
				return;
			}
			if( m_albumData.PrintData.LeftMargin == 0 
				&& m_albumData.PrintData.RightMargin == 0 
				&& m_albumData.PrintData.TopMargin == 0 
				&& m_albumData.PrintData.BottomMargin == 0 )
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10321), ApplicationTexts.Global.Text(2));
				return;
			}

			CrossPositionDlg dlg = new CrossPositionDlg(this, m_commonData, m_albumData);
			DialogResult result = dlg.ShowDialog();
			if( result == DialogResult.Cancel )
			{
				return;
			}
		}
	}
}
