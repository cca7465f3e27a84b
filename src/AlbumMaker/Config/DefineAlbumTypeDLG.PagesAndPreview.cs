/*
 * Builds the page template files for an album type and keeps the dialog's page and cover previews
 * in step with the user's settings. CreatePck picks a layout for each page type, fills it with
 * picture slots through FitPicturesToPage, and copies a non-printable-area image for the first and
 * last spread pages. It then records the page's landscape and portrait counts through
 * CountPictureOrientation and saves the .pck file. Other methods save the album type, create
 * output sets for page and cover sizes that don't exist yet, and store margin, text and cut-mark
 * values in fields. Each update ends with Refresh calls, so the paint handlers redraw the previews
 * from those fields through PaintPreview.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using System.IO;



using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Files;

using CrossPlatform;

namespace AlbumMaker.Config
{
	public partial class DefineAlbumTypeDLG : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only the first page-type branch that matches adds elements. A SpreadCover page gets
		/// elements only under SinglePage or Spread binding, and both of those branches add the
		/// same text and picture. A page that matches no branch is saved with just its white
		/// background.
		/// </summary>
		void CreatePck(TelbeLia.Objects.TemplateSetData.Page page, String pageFolder)
		{
            TemplateFileSingle pckFile = new TemplateFileSingle();
            PageSide side = PageSide.fullPage;
            
            pckFile.SizeX = page.SizeX;
            pckFile.SizeY = page.SizeY;
            pckFile.TemplateType = TelbeLia.Objects.TemplateSingleTypes.AlbumPage;

            pckFile.BgElement.Type = BgFileElement.BgType.Color;
            pckFile.BgElement.BgColor = Color.White;

            if (page.PageType == TelbeLia.Objects.AlbumPageType.SpreadCover && m_albumData.BindingMethod == TelbeLia.Objects.BindingMethodTypes.SinglePage)
            {
                TxtInstance txt = new TxtInstance();
                // The text box spans 5/8 to 7/8 of the width, so it is centred at 3/4, the same
                // centre as the picture below. With SizeX 40 the text runs from 25 to 35.
                txt.LeftReal = pckFile.SizeX / 8.0 * 5.0;
                txt.TopReal = DefineAlbumTypeDLG.DefaultTextTop;
                txt.WidthReal = pckFile.SizeX / 4.0;
                txt.HeightReal = DefineAlbumTypeDLG.DefaultTextHeight;
                txt.RightToLeft = false;
                txt.Alignment = TelbeLia.Objects.TextAlignTypes.Center;
                txt.Order = 0;
                txt.Text = ApplicationTexts.Global.Text(963);
                txt.Font = new Font("Arial", 16, FontStyle.Bold);
                pckFile.Elements.Add(txt);

                PicInstance pic = new PicInstance();
                // The picture is a quarter of the page in each direction, centred horizontally at
                // 3/4 of the width and centred vertically. With SizeX 40 it is 10 wide and its
                // left edge is 30 - 5 = 25.
                pic.WidthReal = pckFile.SizeX / 4;
                pic.HeightReal = pckFile.SizeY / 4;
                pic.LeftReal = pckFile.SizeX * 3 / 4 - pic.WidthReal / 2;
                pic.TopReal = (pckFile.SizeY - pic.HeightReal) / 2;
                pic.Rotate = 0;
                pic.Order = 1;
                pckFile.Elements.Add(pic);
            }

            else if (page.PageType == TelbeLia.Objects.AlbumPageType.LastPageBack)
            {
                TxtInstance txt = new TxtInstance();
                // The back-page text covers the middle half of the width, and its top sits 4 units
                // above the bottom edge.
                txt.LeftReal = pckFile.SizeX / 4;
                txt.TopReal = pckFile.SizeY - 4;
                txt.WidthReal = pckFile.SizeX / 2;
                txt.HeightReal = DefineAlbumTypeDLG.DefaultTextHeight;
                txt.RightToLeft = false;
                txt.Alignment = TelbeLia.Objects.TextAlignTypes.Center;
                txt.Order = 0;
                txt.Text = ApplicationTexts.Global.Text(963);
                txt.Font = new Font("Arial", 14f, FontStyle.Bold);
                pckFile.Elements.Add(txt);

            }
            else if (page.PageType == TelbeLia.Objects.AlbumPageType.Middle && (singlePageWithBack.Checked || singlePageWithoutBack.Checked))
            {
                // On single-page layouts a middle page gets one grid of picture slots across its
                // whole width.
                side = PageSide.fullPage;
                FitPicturesToPage(side, pckFile);
            }
            else if (page.PageType == TelbeLia.Objects.AlbumPageType.Middle && (doublePageWithBack.Checked || doublePageWithoutBack.Checked))
            {
                // The right half is filled before the left, so right-side slots take the lower
                // Order values, because FitPicturesToPage numbers each slot by the current element
                // count.
                side = PageSide.RightSide;
                FitPicturesToPage(side, pckFile);

                side = PageSide.LeftSide;
                FitPicturesToPage(side, pckFile);
            }
            else if (page.PageType == TelbeLia.Objects.AlbumPageType.SpreadCover && m_albumData.BindingMethod == TelbeLia.Objects.BindingMethodTypes.Spread)
            {
                TxtInstance txt = new TxtInstance();
                txt.LeftReal = pckFile.SizeX / 8.0 * 5.0;
                txt.TopReal = DefineAlbumTypeDLG.DefaultTextTop;
                txt.WidthReal = pckFile.SizeX / 4.0;
                txt.HeightReal = DefineAlbumTypeDLG.DefaultTextHeight;
                txt.RightToLeft = false;
                txt.Alignment = TelbeLia.Objects.TextAlignTypes.Center;
                txt.Order = 0;
                txt.Text = ApplicationTexts.Global.Text(963);
                txt.Font = new Font("Arial", 16, FontStyle.Bold);
                pckFile.Elements.Add(txt);

                PicInstance pic = new PicInstance();
                pic.WidthReal = pckFile.SizeX / 4;
                pic.HeightReal = pckFile.SizeY / 4;
                pic.LeftReal = pckFile.SizeX * 3 / 4 - pic.WidthReal / 2;
                pic.TopReal = (pckFile.SizeY - pic.HeightReal) / 2;
                pic.Rotate = 0;
                pic.Order = 1;
                pckFile.Elements.Add(pic);
            }

            else if (page.PageType == TelbeLia.Objects.AlbumPageType.SpreadFirst)
            {
                BmpInstance bmp = new BmpInstance();
                // The non-printable image covers the right half when rightLeftCtl is checked and
                // the left half otherwise. The picture slots added below fill the opposite half.
                bmp.LeftReal = (rightLeftCtl.Checked? (pckFile.SizeX / 2):0);
                bmp.TopReal = 0;
                bmp.WidthReal = pckFile.SizeX / 2;
                bmp.HeightReal = pckFile.SizeY;
                bmp.Order = 0;
                bmp.EditType = EditTypes.ReadOnly;
                bmp.Path = pageFolder + OsUtils.DirSepStr + "NonPrintableArea.jpg";
                pckFile.Elements.Add(bmp);
                // The bmp Path points into pageFolder, so the image must be copied there to exist
                // beside the saved template.
                CopyNonPrintBmp(pageFolder);

                if (rightLeftCtl.Checked)
                    side = PageSide.LeftSide;
                else
                    side = PageSide.RightSide;

                FitPicturesToPage(side, pckFile);
            }
            else if (page.PageType == TelbeLia.Objects.AlbumPageType.SpreadLast)
            {
                BmpInstance bmp = new BmpInstance();
                // SpreadLast mirrors SpreadFirst: here the non-printable half is on the left when
                // rightLeftCtl is checked.
                bmp.LeftReal = (rightLeftCtl.Checked ? 0 : (pckFile.SizeX / 2));
                bmp.TopReal = 0;
                bmp.WidthReal = pckFile.SizeX / 2;
                bmp.HeightReal = pckFile.SizeY;
                bmp.Order = 0;
                bmp.EditType = EditTypes.ReadOnly;
                bmp.Path = pageFolder + OsUtils.DirSepStr + "NonPrintableArea.jpg";
                pckFile.Elements.Add(bmp);
                CopyNonPrintBmp(pageFolder);

                if (rightLeftCtl.Checked)
                    side = PageSide.RightSide;
                else
                    side = PageSide.LeftSide;

                FitPicturesToPage(side, pckFile);
            }
            
            // Orientation is counted only after every element is placed, so the page counts
            // include all slots added by FitPicturesToPage.
            CountPictureOrientation(pckFile, page);

            // The template is named after the page, so two pages with the same Name in one folder
            // would write the same file.
            String pckPath = pageFolder + OsUtils.DirSepStr + page.Name + ".pck";

            // Write the template file
            pckFile.SaveTemplate(pckPath, m_commonData.ConfigData.ClipartFolder);
		}

        /// <summary>
        /// Lays a grid of equal picture slots on the full page or on one half of it, centred in the
        /// available area. It appends the slots to the template's Elements.
        /// </summary>
        void FitPicturesToPage(PageSide side, TemplateFileSingle templateFileSingle)
        {
            // A left or right side gets half the template width; the height is always the full
            // page height.
            double availWidth = (side == PageSide.fullPage ? templateFileSingle.SizeX : (templateFileSingle.SizeX / 2));
            double availHeight = templateFileSingle.SizeY;

            // calc general layout:
            double margin = Math.Round(Math.Min(1.0, 0.1 * Math.Min(availWidth, availHeight)), 4);
            // horizPix is rounded to the nearest integer by adding 0.5 before truncating. If it
            // comes out 0, the inner loop below adds no slots.
            int horizPix = (int)((availHeight - 2 * margin) / DefineAlbumTypeDLG.DefaultMiddleWidth + 0.5);
            double spacing = Math.Round(Math.Min(0.5, margin/2.0), 4);
            double width = Math.Round((availWidth - 2 * margin - (horizPix - 1) * spacing) / horizPix, 4);
            // Slot height keeps the DefaultMiddleHeight to DefaultMiddleWidth ratio applied to the
            // computed width, but never exceeds the height inside the margins.
            double height = Math.Round(Math.Min(width * (DefineAlbumTypeDLG.DefaultMiddleHeight / DefineAlbumTypeDLG.DefaultMiddleWidth), availHeight - 2 * margin), 4);
            int vertPix = (int)((availWidth - 2 * margin + spacing) / (height + spacing) + 0.5);

            // calc starting right side location:
            double x = Math.Round((availWidth - width * horizPix - spacing * (horizPix - 1)) / 2.0, 4) + (side == PageSide.RightSide ? Math.Round(templateFileSingle.SizeX / 2.0, 4) : 0.0); // for split spine
            // y centres the grid vertically. It goes negative when vertPix rows plus their spacing
            // are taller than the available height.
            double y = Math.Round((availHeight - height * vertPix - spacing * (vertPix - 1)) / 2.0, 4);

            for (int v = 0; v < vertPix; v++)
            {
                for (int h = 0; h < horizPix; h++)
                {
                    PicInstance pic = new PicInstance();
                    // Elements.Count grows with each Add, so every slot added here gets a
                    // different Order from the elements already present.
                    pic.Order = templateFileSingle.Elements.Count;  // must be unique
                    pic.WidthReal = width;
                    pic.HeightReal = height;
                    pic.LeftReal = Math.Round(x + (width + spacing) * h, 4);
                    pic.TopReal = Math.Round(y + (height + spacing) * v, 4);
                    templateFileSingle.Elements.Add(pic);                    
                }
            }
        }

		/// <summary>
		/// Writes a 300 x 200 light gray 24-bit bitmap to path. The Graphics is disposed before
		/// Save so the Clear is finished first.
		/// </summary>
		void CreateEmptyBmp(string path)
		{
			Bitmap theBitmap = new Bitmap ( 300, 200, System.Drawing.Imaging.PixelFormat.Format24bppRgb ) ;
			Graphics g = Graphics.FromImage ( theBitmap ) ;
			g.Clear ( Color.LightGray ) ;
			g.Dispose () ;
			theBitmap.Save ( path );
			theBitmap.Dispose ();
		}

		/// <summary>
		/// The argument is a folder; the image is written inside it under the fixed name that
		/// CreatePck uses in the bmp Path.
		/// </summary>
		void CopyNonPrintBmp(string pckPath)
		{
            string pathNPA = Path.Combine(OsUtils.ApplicationStartup, "NonPrintableArea.jpg");
            string destNPA = Path.Combine(pckPath, "NonPrintableArea.jpg");
            // The image from the application startup folder overwrites any existing copy. Errors
            // are swallowed so template creation goes on without it.
            try
            {
				if (File.Exists(pathNPA))
					File.Copy(pathNPA, destNPA, true);
            } catch {}
			try
			{
				// If no image reached the destination, whether because the source was missing or
				// the copy failed, a gray placeholder is written instead so the path still
				// resolves.
				if (!File.Exists(destNPA))
					CreateEmptyBmp(destNPA);
			} catch {}

		}

		/// <summary>
		/// Only elements whose Type is Pic are counted. A slot whose width equals its height counts
		/// as portrait, because only width greater than height counts as landscape.
		/// </summary>
		void CountPictureOrientation(TemplateFileSingle pckFile, TelbeLia.Objects.TemplateSetData.Page page)
		{
			int landscapeCount = 0;
			int portraitCount = 0;

			for (int i = 0; i < pckFile.Elements.Count; i++)
			{
				TmplFileElement e = (TmplFileElement)pckFile.Elements[i];
				if (e.Type != TmplFileElement.ElTypes.Pic)
					continue;
                else if (e.WidthReal > e.HeightReal)
					landscapeCount++;
                else 
					portraitCount++;
			}

			page.LandscapeCount = landscapeCount;
			page.PortraitCount = portraitCount;
		}
        
		bool SaveAlbm()
		{
			// The album folder is given with a trailing directory separator, and the dialog's
			// current m_albumData is attached as the data to write.
			TelbeLia.Files.TemplateFileAlbumType temp = new TelbeLia.Files.TemplateFileAlbumType (m_commonData.ConfigData.AlbumFolder+System.IO.Path.DirectorySeparatorChar ){AlbumTypeData = m_albumData};

			// On a write failure the user is shown an error message and the caller gets false.
			if (!temp.WritePhysicalAlbum (albumNameCtl.Text))
			{
                System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(943), ApplicationTexts.Global.Text(2));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Two-page layouts (double book or saddle stitch) register an output set for half the
		/// printed page width. Covers are registered only when EditableCover is set, using the full
		/// cover width for DynamicWrapCover and half of it otherwise.
		/// </summary>
		void AddMissingOutputsets()
		{
			// main pages:
			if (IsDoubleBook || IsSaddleStitch)  // two pages per spread
				CheckAndAddOutputset (m_albumData.PrintData.PageHeight, m_albumData.PrintData.PageWidth/2, m_albumData.Name);
			else  // one page per spread
                CheckAndAddOutputset (m_albumData.PrintData.PageHeight, m_albumData.PrintData.PageWidth, m_albumData.Name);
			
			// cover:
			if (m_albumData.EditableCover)
			{
                if (m_albumData.EditableCoverType == TelbeLia.Objects.EditableCoverTypes.DynamicWrapCover)
                    CheckAndAddOutputset(m_albumData.PrintData.CoverHeight, m_albumData.PrintData.CoverWidth, m_albumData.Name + "_Cover");
                else
                    CheckAndAddOutputset(m_albumData.PrintData.CoverHeight, m_albumData.PrintData.CoverWidth/2, m_albumData.Name + "_Cover");					
			}
		}

        /// <summary>
        /// Nothing is written when ReadOutputSet finds an existing match for the two sides.
        /// Otherwise a new set is created both in the database and in m_commonData.OutputSets.
        /// </summary>
        void CheckAndAddOutputset(double side1, double side2, String name)
        {
            TelbeLia.Database.DBOutputSet dbOutputSet = new TelbeLia.Database.DBOutputSet(m_commonData.DataBase.Handle);
			TelbeLia.Objects.OutputSetData ods = new TelbeLia.Objects.OutputSetData();
            if (!dbOutputSet.ReadOutputSet(side1, side2, .5, ods))
            {
                // Width takes the longer side and Height the shorter, so the sides can be passed
                // in either order.
                ods.Width = Math.Max(side1, side2);
				ods.Height = Math.Min(side1, side2);
				ods.CmDisplay = name + "_Auto";
				ods.InchDisplay = name + "_Auto";
				// Using the current set count as Ordering places the new set after the existing
				// ones.
				ods.Ordering = dbOutputSet.ReadOutputSetCount();
				int dispDup = 1;
				// Names are tried as name_Auto, then name_Auto_1, name_Auto_2 and so on, until
				// ReadOutputSetID returns 0 for the centimetre name. The inch name always follows
				// the same suffix.
				while(dbOutputSet.ReadOutputSetID(ods.CmDisplay) != 0)
				{
					// ensure unique display names
					ods.CmDisplay = name + "_Auto_" + dispDup.ToString();
					ods.InchDisplay = name + "_Auto_" + dispDup.ToString();
					dispDup++;
				}
				dbOutputSet.NewOutputSet(ods);
                m_commonData.OutputSets.Add(ods);
            }
        }

		private void CoverType_CheckedChanged(object sender, System.EventArgs e)
		{
			// Switching radio buttons raises this event for both the button turned off and the
			// button turned on. Returning for the unchecked one makes the update run once.
			RadioButton rb = (RadioButton)sender;
			if(rb.Checked == false)
				return;
			EnableDisableCoverData();
			UpdateCoverSizeDisplay();
		}

		/// <summary>
		/// Resets every stored cover dimension, margin, fold and spine value to zero, clears the
		/// size fields, and repaints the three cover previews so none shows stale sizes.
		/// </summary>
		private void CoverTypeSizeChanged()
		{
			m_albumData.PrintedCoverSizeX = 0;
			m_albumData.PrintedCoverSizeY = 0;
			m_albumData.PrintData.CoverWidth = 0;
			m_albumData.PrintData.CoverHeight = 0;
			m_albumData.PrintData.CoverLeftMargin = 0;
			m_albumData.PrintData.CoverMarginPrint = false;
			m_albumData.PrintData.MinSplineWidth = 0;
			m_albumData.PrintData.PageThickness = 0;
			m_albumData.CoverFoldingBottom = 0;
            m_albumData.CoverFoldingTop = 0;
            m_albumData.CoverFoldingLeft = 0;
            m_albumData.CoverFoldingRight = 0;
            
            printCover.Text = 0.000.ToString("0.000");
			coverSizeWidth.Text = 0.000.ToString("0.000");
            coverSizeHeight.Text = 0.000.ToString("0.000");
			
			doubleCoverPreviewCtl.Refresh();
			rightCoverPreviewCtl.Refresh();
			leftCoverPreviewCtl.Refresh();

		}

		private void EnableDisableCoverData()
		{
			// A non-printable cover disables the cover selection and margin buttons. Cover
			// selection is also disabled when m_albumIsUsed is set.
			btnSelectCover.Enabled = !NonPrintableCoverYN.Checked && !m_albumIsUsed ;
			coverMarginBtn.Enabled = !NonPrintableCoverYN.Checked;
			coverMarginTextBtn.Enabled = !NonPrintableCoverYN.Checked;
			coverSafeAreaBtn.Enabled = !NonPrintableCoverYN.Checked;

			if(NonPrintableCoverYN.Checked)
			{
				printCover.Text = "";
				coverSizeHeight.Text = 0.000.ToString("0.000");
				coverSizeWidth.Text = 0.000.ToString("0.000");
			}

            dynamicSpinePic.Visible = !NonPrintableCoverYN.Checked;

			// The cut-to-half option follows the spiral cover choice. The split left and right
			// cover previews show only for spiral covers, and the double cover preview only with a
			// dynamic spine.
			coverCutToHalfCtl.Checked = spiralCoverYN.Checked;

            doubleCoverPreviewCtl.Visible = dynamicSpineYN.Checked;
			leftCoverPreviewCtl.Visible = spiralCoverYN.Checked;
			rightCoverPreviewCtl.Visible = spiralCoverYN.Checked;
            pictureBox1.Visible = radioButton1.Checked;
            UpdateCoverImage();
		}

		#region Events handlers

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void OnlyProportionalTemplatesYN_CheckedChanged(object sender, System.EventArgs e)
		{
			FillTemplateBox();
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Back and Next move one tab at a time, so the wizard pages follow the tab order.
			tabControl1.SelectedIndex--;
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			tabControl1.SelectedIndex++;
		}
        #endregion Events handlers

		/// <summary>
		/// Computes the usable page size inside the margins, in centimetres. With PageWidth 40 and
		/// left and right margins of 1, a double book gives 40/2 - 2 = 18, saddle stitch gives (40
		/// - 2)/2 = 19, and a single page gives 38.
		/// </summary>
		public void UpdateMargins(double left, double right, double top, double bottom)
		{
			double width=0, height=0;
			if(this.IsDoubleBook)
			{
				width = m_albumData.PrintData.PageWidth/2 - (left + right);
			}
            else if (this.IsSaddleStitch)
            {
                width = (m_albumData.PrintData.PageWidth - (left + right)) / 2;
            }
            else
			{
				width = m_albumData.PrintData.PageWidth - left - right;
			}
			height = m_albumData.PrintData.PageHeight - top - bottom;

			// Negative sizes show a message and return before the margin fields are stored, so the
			// previews keep their previous margins.
			if(width <0 || height <0)
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10314), ApplicationTexts.Global.Text(2));
			}
			else
			{
				String unitStr = m_commonData.UnitStr;
				if(m_commonData.ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm)
				{
					editPageSizeW.Text = width.ToString("0.000");
					editPageSizeH.Text = height.ToString("0.000");

					if(this.IsDoubleBook)
					{
						// For a double book the full spread width minus both pages' margins is
						// appended in brackets. With the values above that is 40 - 4 = 36.
						width = m_albumData.PrintData.PageWidth - (left + right)*2;
						editPageSizeW.Text = editPageSizeW.Text + " (" + width.ToString("0.000") + ")";
					}
				}
				else
				{
					// Inch display divides the stored centimetre values by 2.54.
					editPageSizeW.Text = (width/2.54).ToString("0.000");
					editPageSizeH.Text = (height/2.54).ToString("0.000");

					if(this.IsDoubleBook)
					{
						width = m_albumData.PrintData.PageWidth - (left + right)*2;
						editPageSizeW.Text = editPageSizeW.Text + " (" + (width/2.54).ToString("0.000") + ")";
					}
				}
                
				// These fields are set only after the size check passes; the Refresh calls below
				// make the previews repaint with them.
				m_leftMargin = left;
				m_rightMargin = right;
				m_topMargin = top;
				m_bottomMargin = bottom;

				this.previewCtl.Refresh();
                this.previewLeftCtl.Refresh();
                this.previewRightCtl.Refresh();
            }
		}

		private void previewCtl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            // Saddle stitch always paints the combined preview. Otherwise it is skipped for spread
            // binding when CutToHalfYN is checked.
            if (this.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
            { }
            else
            {
                if (m_albumData.BindingMethod == TelbeLia.Objects.BindingMethodTypes.Spread && CutToHalfYN.Checked == true)  
                    return;
            }
			int w = previewCtl.Width;
			int h = previewCtl.Height;

			double widths = m_albumData.PrintData.PageWidth;
			double heights = m_albumData.PrintData.PageHeight;

			PaintPreview(w,h,widths, heights, e, false);
		}

		public void UpdateText(String text, double loc, TelbeLia.Objects.TextAlignTypes alignType, TelbeLia.Objects.AnchorTypes anchorType, Font font, bool marginPrint)
		{		
			m_textOutput = text;
            m_font = font;
			// Text and font are shared by page and cover previews. In cover mode only the cover
			// margin-print flag changes, and the location, alignment and anchor for pages stay as
			// they were.
			if(this.m_coverMode)
			{
				m_coverMarginPrint = marginPrint;
			}
			else	
			{
				m_marginPrint = marginPrint;
				this.m_locType = anchorType;
				this.m_alignType = alignType;
				this.m_loc = loc;
			}
			
			// All six previews are refreshed, because the text can appear in both page and cover
			// previews.
			previewCtl.Refresh();
            previewLeftCtl.Refresh();
            previewRightCtl.Refresh();
            leftCoverPreviewCtl.Refresh();
            rightCoverPreviewCtl.Refresh();
            doubleCoverPreviewCtl.Refresh();
        }

        /// <summary>
        /// Only stores the cut-mark and full-bleed values for the page previews to draw. Just the
        /// three page previews are refreshed; the cover previews are not.
        /// </summary>
        public void UpdateCutMarks(bool fullBleed, double fullBleedSize, bool showTopLeft, bool showTopRight, bool showBottomLeft, bool showBottomRight, double leftDim, double rightDim, double topDim, double bottomDim, double leftPos, double rightPos, double topPos, double bottomPos)
        {
            m_fullBleed = fullBleed;
            m_showTopLeft = showTopLeft;
            m_showTopRight = showTopRight;
            m_showBottomLeft = showBottomLeft;
            m_showBottomRight = showBottomRight;

            m_leftDim = leftDim;
            m_rightDim = rightDim;
            m_topDim = topDim;
            m_bottomDim = bottomDim;

            m_leftPos = leftPos;
            m_rightPos = rightPos;
            m_topPos = topPos;
            m_bottomPos = bottomPos;

            m_fullBleedSize = fullBleedSize;

            previewCtl.Refresh();
            previewLeftCtl.Refresh();
            previewRightCtl.Refresh();
        }

		private void editType_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rb = (RadioButton)sender;
			// Like the cover handler, only the newly checked button goes on to CheckSingleDouble.
			if(rb.Checked == false)
				return;

            CheckSingleDouble();
		}

		private void btnSelectHotFolderCover_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			// Browsing starts at the folder currently typed, and a cancelled dialog leaves the
			// text unchanged.
			dlg.SelectedPath = hotFolderCoverCtl.Text;
            dlg.Description = ApplicationTexts.Global.Text(13054);
            DialogResult res = dlg.ShowDialog();

			if(res ==DialogResult.Cancel)
				return;

			hotFolderCoverCtl.Text = dlg.SelectedPath;
		}

		private void btnSelectHotFolderBackCover_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			// Same flow as the cover hot folder, applied to the back cover field.
			dlg.SelectedPath = hotFolderbackCoverCtl.Text;
            dlg.Description = ApplicationTexts.Global.Text(13055);
			DialogResult res = dlg.ShowDialog();

			if(res ==DialogResult.Cancel)
				return;

			hotFolderbackCoverCtl.Text = dlg.SelectedPath;
		}

        private void previewLeftCtl_Paint(object sender, PaintEventArgs e)
        {
            // The left preview paints only for Book and SaddleStitch products. A double book draws
            // half the printed page width, since each preview shows one page.
            if (this.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.Book || this.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
            {
                if (this.IsDoubleBook)
                    PaintPreview(previewLeftCtl.Width, previewLeftCtl.Height, m_albumData.PrintData.PageWidth / 2.0, m_albumData.PrintData.PageHeight, e, false);
                else
                    PaintPreview(previewLeftCtl.Width, previewLeftCtl.Height, m_albumData.PrintData.PageWidth, m_albumData.PrintData.PageHeight, e, false);
            }
        }

        private void previewRightCtl_Paint(object sender, PaintEventArgs e)
        {
            if (this.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.Book || this.SelectedProductType == TelbeLia.Objects.AlbumProductTypes.SaddleStitch)
            {
                // Same sizing as the left preview; the final true argument tells PaintPreview this
                // is the right-hand page.
                if (this.IsDoubleBook)
                    PaintPreview(previewRightCtl.Width, previewRightCtl.Height, m_albumData.PrintData.PageWidth / 2.0, m_albumData.PrintData.PageHeight, e, true);
                else
                    PaintPreview(previewRightCtl.Width, previewRightCtl.Height, m_albumData.PrintData.PageWidth, m_albumData.PrintData.PageHeight, e, true);
            }
        }
	}
}
