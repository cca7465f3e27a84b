/*
 * Adds, removes, duplicates and pastes elements on the page template in
 * m_commonData.PageTemplate1, driven by the page editor. Each add or paste turns a pixel position
 * on picDisplayedPage1 into real page units through AlbumIO, and turns sizes back into pixels,
 * using a cover flag taken from the page type. The new element gets an Order equal to the current
 * element count and is appended. BringToFrontReadonlyElemets is called next, and the selection is
 * then replaced by the new element. The methods share the selection fields and the m_controlMode
 * and m_dragType state, which they reset to Select and None. Removal closes the gaps in Order and
 * lowers image usage counts, and pasting a picture raises them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime;

using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;


namespace AlbumMaker.Utils
{
	#region MouseEventsUtils class

	public partial class MouseEventsUtils
	{
		#region Data members

		/// <summary>
		/// Nine values: None plus the eight corners and edges, listed clockwise from the top-left
		/// corner.
		/// </summary>
		protected enum ResizeHandle
		{
			None,
			TopLeft,
			Top,
			TopRight,
			Right,
			BottomRight,
			Bottom,
			BottomLeft,
			Left
		};

		public enum ControlMode
		{
			Select,
			Move,
			Resize,
			Add
		}

        /// <summary>
        /// Template = 3 skips the value 2, so Frames through Clipart take the values 4 to 11; any
        /// code that stores or compares these as numbers depends on that gap.
        /// </summary>
        public enum DragType
        {
            None,
            ImageList,
            Template = 3,
            Frames,
            Effects,
            Masks,
            BG,
            AddElement,
            PicBox,
            ExternalCover,
            Clipart
        };

		// text drawing cursor related data
		private static Font m_textCursorfont = new Font( "Arial", 10, FontStyle.Bold );
		private static Color m_textCursorForeColor = Color.FromArgb( 67, 67, 67 );
		/// <summary>
		/// Alpha 200 makes this white background partly transparent; the other two colours are
		/// opaque.
		/// </summary>
		private static Color m_textCursorBGColor = Color.FromArgb( 200, 255, 255, 255 ); 
		private static Color m_textCursorBorderColor = Color.FromArgb( 125, 179, 204 );

		// image box drawing cursor related data
        private static Brush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent10, Color.DimGray, Color.WhiteSmoke);
        /// <summary>
        /// The 16-pixel pen paints with the hatched brush above, so the border is a sparse dim-gray
        /// pattern on white smoke, not a solid line.
        /// </summary>
        private static Pen m_picboxBorderPen = new Pen(brush, 16);

		/// <summary>
		/// Alpha 127 gives a half-transparent gray fill.
		/// </summary>
		private static Brush m_fillBrush = new SolidBrush( Color.FromArgb( 127, 127, 127, 127 ) );
		private static Pen m_pen = new Pen( Color.FromArgb( 255, 43, 126, 148 ), 2 );
		/// <summary>
		/// Static initializers run in text order, so m_pen must stay declared above this line;
		/// otherwise m_pen.Color would be read from a null field when the type is initialized.
		/// </summary>
		private static Brush m_textBrush = new SolidBrush( m_pen.Color );
		private static Brush m_textBackBrush = new SolidBrush( Color.FromArgb( 200, 255, 255, 255 ) );
		private static Font m_font = new Font( "Arial", 20, FontStyle.Bold );

		#endregion


		#region public methods

        /// <summary>
        /// Shows the rich-text dialog and previews the new element live on the page. The element
        /// joins the template at the first preview and is kept only if the dialog returns OK with
        /// non-empty text.
        /// </summary>
        public void AddTextElementEx(bool onMousePoint)
        {
            // Drops any pending drag or add mode so the click that opened the dialog does not also
            // start an image addition.
            m_controlMode = ControlMode.Select;
            m_dragType = DragType.None;

            m_controlMode = ControlMode.Select;
            SetCustorForAll(Cursors.Default);

            AlbumPageType thisPageType = GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData,
                                                                       m_commonData.Page1);
            TemplateFileSingle tmpl = m_commonData.PageTemplate1;
            // The cover flag changes how AlbumIO maps between pixels and real units, so every
            // conversion below passes it.
            bool cover = GeneralUtils.IsAlbumCover(thisPageType);

            RTFTextInstance element = new RTFTextInstance();

            int left = 0;
            int top = 0;
            if (onMousePoint)
            {
                Point p = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
                left = p.X;
                top = p.Y;
            }
            else
            {
                // Default placement when not at the mouse: left of centre by an eighth of the
                // width, for example 800 / 2 - 800 / 8 = 300, and vertically centred.
                left = m_commonData.MainForm.picDisplayedPage1.Width/2 - m_commonData.MainForm.picDisplayedPage1.Width/8;
                top = m_commonData.MainForm.picDisplayedPage1.Height/2;
            }

            element.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(left, tmpl.SizeX, cover);
            element.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(top, tmpl.SizeY, cover);

            // The pixel position is recomputed from the real one, so Left and Top match exactly
            // what the stored real position maps back to.
            element.Left = m_commonData.MainForm.AlbumIO.ToPixelW(element.LeftReal, tmpl.SizeX, cover);
            element.Top = m_commonData.MainForm.AlbumIO.ToPixelH(element.TopReal, tmpl.SizeY, cover);
            TextFormatDlgEx textDlgEx = TextFormatDlgEx.CreateDialog(); 
            textDlgEx.Database = m_commonData.DataBase;
            textDlgEx.ShowDynamicText = m_commonData.IsLabUser;
            textDlgEx.IsAlbumEnvOnly = true;
            textDlgEx.SegmentName = String.Empty;

            textDlgEx.SetText("", new Font("Arial", 12.0f), Color.Black, Color.Empty, HorizontalAlignment.Center);

            // Each preview sizes the element from the dialog's text area, converting screen pixels
            // to centimetres. Height gets 20 percent extra, so 2.0 cm of text becomes 2.4. The
            // first preview inserts the element so it shows on the page. The handler is kept in
            // m_eventHandler so the finally block can detach it.
            textDlgEx.Preview += m_eventHandler = delegate(Object sender, EventArgs e)
                {
                    SizeF textSize = ScreenPixelToCm(textDlgEx.TextAreaPixelSize);
                    element.WidthReal = textSize.Width;
                    element.Width = m_commonData.MainForm.AlbumIO.ToPixelW(element.WidthReal, 
                                    tmpl.SizeX, cover);
                    element.HeightReal = 1.2 * textSize.Height;
                    element.Height = m_commonData.MainForm.AlbumIO.ToPixelH(element.HeightReal, 
                                    tmpl.SizeY, cover);
                    element.Text = textDlgEx.RTFTextBlock_CPP;
                    element.AutoFont = textDlgEx.AutoFontSize;
                    element.Selected = false;
                    if (tmpl.Elements.IndexOf(element) < 0)
                    {
                        element.Order = tmpl.Elements.Count;
                        tmpl.Elements.Add(element);

                        GeneralUtils.BringToFrontReadonlyElemets(tmpl);
                    }
                    m_commonData.MainForm.UpdateDisplayedSample();
                };

            bool ok = false;
            try 
            {
                // ok ends false on cancel or on empty text, and that value drives the cleanup
                // after the try block.
                if (ok = textDlgEx.ShowDialog() == DialogResult.OK)
                {
                    if (ok = textDlgEx.TextBlock != String.Empty)
                    {
                        // The OK result repeats the preview sizing, because no preview may have
                        // fired or the text may have changed since.
                        element.Text = textDlgEx.RTFTextBlock_CPP;

                        element.AutoFont = textDlgEx.AutoFontSize;
                        element.Selected = true;
                        SizeF textSize = ScreenPixelToCm( textDlgEx.TextAreaPixelSize );
                        element.WidthReal = textSize.Width;
                        element.Width = m_commonData.MainForm.AlbumIO.ToPixelW(element.WidthReal, 
                            tmpl.SizeX, cover);

                        element.HeightReal = 1.2 * textSize.Height;
                        element.Height = m_commonData.MainForm.AlbumIO.ToPixelH(element.HeightReal, 
                            tmpl.SizeY, cover);

                        // Records undo state before the element is committed to the page.
                        m_commonData.PageData1.AddUndo();

                        // Needed when no preview has run; otherwise the handler has already added
                        // the element.
                        if (tmpl.Elements.IndexOf(element) < 0)
                        {
                            element.Order = tmpl.Elements.Count;
                            tmpl.Elements.Add(element);

                            GeneralUtils.BringToFrontReadonlyElemets(tmpl);
                        }

                        ClearSelected();
                        m_selectedElements.Add(element);
                        m_firstSelectedElement = element;

                        m_commonData.MainForm.UpdateDisplayedSample();
                    }
                }                
            }
            catch(Exception ex)
            {
                // Exceptions go to GeneralUtils.OnException instead of propagating, and ok keeps
                // whatever value it had reached.
                GeneralUtils.OnException(ex);
            }
            finally
            {
                // clear subscribers of a multicast delegate TextFormatDlgEx.Preview
                textDlgEx.Preview -= m_eventHandler;
            }

            // On cancel or empty text, an element inserted by a preview is taken out again and the
            // selection is cleared; if none was inserted, only the form is repainted.
            if (!ok)
            {
                if (tmpl.Elements.IndexOf(element) >= 0)
                {
                    tmpl.Elements.Remove(element);
                    ClearSelected();
                    m_commonData.MainForm.UpdateDisplayedSample();
                }
                else
                {
                    m_commonData.MainForm.Refresh();
                }
            }
        }


		/// <summary>
		/// Adds a plain text element through AddTextDialog. The element is sized and placed before
		/// the dialog opens, and joins the template only when the dialog returns OK.
		/// </summary>
		public void AddTextElement( bool onMousePoint)
		{
			// create dialog
			AddTextDialog dlg = new AddTextDialog( m_commonData.DataBase, false, false, false, "" );
			dlg.EnableBarcode = false;
			dlg.Fonts = m_commonData.Fonts;
			dlg.AllowEmptyText = true;

			TxtInstance element = new TxtInstance();

			AlbumPageType thisPageType = GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1);
			TemplateFileSingle tmpl = m_commonData.PageTemplate1;
			bool cover = GeneralUtils.IsAlbumCover( thisPageType );

			// The cast applies to SizeX before the division, so the division is integer: a SizeX
			// of 30 gives a width of 7, not 7.5.
			element.WidthReal = (int) tmpl.SizeX / 4;
			element.HeightReal = (int) tmpl.SizeY / 10;

			element.AutoFontSize = false;
			element.Font = new Font( "Arial", 12.0f );

			element.Width = m_commonData.MainForm.AlbumIO.ToPixelW( element.WidthReal, 
				tmpl.SizeX, cover );
			element.Height = m_commonData.MainForm.AlbumIO.ToPixelH( element.HeightReal, 
				tmpl.SizeY, cover );

			// Same default placement as in AddTextElementEx; the mouse point overrides it when
			// requested.
			int left = m_commonData.MainForm.picDisplayedPage1.Width/2 - m_commonData.MainForm.picDisplayedPage1.Width/8;
			int top = m_commonData.MainForm.picDisplayedPage1.Height/2;
			if( onMousePoint )
			{
				Point p = m_commonData.MainForm.picDisplayedPage1.PointToClient( Control.MousePosition );
				left = p.X;
				top = p.Y;
			}
			element.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW( left, tmpl.SizeX, cover );
			element.TopReal = m_commonData.MainForm.AlbumIO.ToRealH( top, tmpl.SizeY, cover );

			element.Left = m_commonData.MainForm.AlbumIO.ToPixelW( element.LeftReal, tmpl.SizeX, cover );
			element.Top = m_commonData.MainForm.AlbumIO.ToPixelH( element.TopReal, tmpl.SizeY, cover );

			// reset images drag type so that image addition won happen
			m_controlMode = ControlMode.Select;
			m_commonData.MainForm.UpdateDisplayedSample();

			// reset additional editing type
			m_dragType = DragType.None;
			m_controlMode = ControlMode.Select;
			UpdateControlCursors();

			// set text element
			dlg.m_textEl = element;

			// show dlg
			DialogResult dlgResult = dlg.ShowDialog();
			// The dialog edits the element object it was handed, so disposing the dialog before
			// checking the result does not lose the edits.
			dlg.Dispose();
			// A cancelled dialog leaves the template untouched.
			if (dlgResult != DialogResult.OK)
				return;

			// An Order equal to the count puts the element last, before read-only elements are
			// moved above it.
			element.Order = tmpl.Elements.Count;
			tmpl.Elements.Add(element);

			// since we wanted to set first the order properly and only then bring it to front
			// we need to take care of user defined element also

			GeneralUtils.BringToFrontReadonlyElemets( tmpl );

			element.Selected = true;
			ClearSelected();
			m_selectedElements.Add(element);
			m_firstSelectedElement = element;

			element.Selected = true;	// the element could be a child of another

            m_commonData.MainForm.UpdateDisplayedSample();
		}


		/// <summary>
		/// Deletes the selected elements after confirmation, then closes the gaps in Order. It
		/// returns without changes if nothing is selected, if the page template is not writable, or
		/// if the user answers No.
		/// </summary>
		public void RemoveSelectedElements()
		{
			if (m_selectedElements.Count == 0)
				return;

			if (m_commonData.MainForm.CommonData.PageTemplate1.EditType != EditTypes.Write)
				return;

			string msgText = ApplicationTexts.Global.Text(10290);
			if (CultureSupport.ShowMessageBox(msgText, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
			{
				return;
			}

			// One undo snapshot covers the whole batch of deletions.
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle tmpl = m_commonData.PageTemplate1;

            bool nonDeletedWarning = false;
            // Only elements whose EditType is Write or None are deleted; the others are skipped
            // and reported once after the loop.
            for (int i = 0; i < m_selectedElements.Count; i++)
			{
                TmplFileElement element = (TmplFileElement)m_selectedElements[i];

                //only permited to delete the following types
                //also we don't delete if element.EditType isn't the following
                if (!(element.EditType == EditTypes.Write ||
                    element.EditType == EditTypes.None))
                {
                    nonDeletedWarning = true;
                    continue;
                }                

                tmpl.Elements.Remove(element);

                // The remaining orders are shifted down to keep the sequence without gaps:
                // removing order 1 from 0,1,2,3 turns 2 into 1 and 3 into 2.
                foreach (TmplFileElement e in tmpl.Elements)
                {
                    if (e.Order > element.Order)
                    {
                        e.Order--;
                    }
                }

                // A deleted picture lowers its image's usage count by one for this page.
                if (element.Type == TmplFileElement.ElTypes.Pic)
                {
                    PicInstance p = (PicInstance)element;
                    m_commonData.MainForm.RemoveImageUsage(p.FileName, 1, m_commonData.Page1);
                }
            }
            
			ClearSelected();
            if(nonDeletedWarning)
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10303), ApplicationTexts.Global.Text(13));

            m_commonData.MainForm.UpdateDisplayedSample();
            m_commonData.MainForm.Invalidate();
		}

		/// <summary>
		/// Clones only picture, text, stamp, bitmap and rich-text elements; any other type returns
		/// null, which PasteElement treats as nothing to paste.
		/// </summary>
		public TmplFileElement DuplicateElement( TmplFileElement origElem )
		{
			TmplFileElement newElem = null;

			if (origElem.Type == TmplFileElement.ElTypes.Pic || origElem.Type == TmplFileElement.ElTypes.Txt  
                || origElem.Type == TmplFileElement.ElTypes.Stamp || origElem.Type == TmplFileElement.ElTypes.Bmp
                || origElem.Type == TmplFileElement.ElTypes.RTFItem)
			{
				newElem = origElem.Clone();
			}

			return newElem;
		}

		/// <summary>
		/// Pastes a copy of origElem with its top-left corner at the pixel point (left, top) on the
		/// displayed page. It keeps the original's size in real units and converts it to pixels for
		/// the current template. It returns null, with the template unchanged, when the type cannot
		/// be duplicated or a bitmap's image cannot be found or restored.
		/// </summary>
		public TmplFileElement PasteElement( TmplFileElement origElem, int left, int top )
		{
			TemplateFileSingle tmpl = m_commonData.PageTemplate1;
			string pageFolder = GeneralUtils.GetPageFolder( m_commonData, m_commonData.Page1 );

			TmplFileElement pasted = null;

			if ((pasted = DuplicateElement(origElem)) != null)
			{
				// change coordinates
				AlbumPageType thisPageType = GeneralUtils.GetAlbumPageType(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData,
					m_commonData.Page1);
				bool cover = GeneralUtils.IsAlbumCover( thisPageType );

				pasted.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW( left, tmpl.SizeX, cover );
				pasted.TopReal = m_commonData.MainForm.AlbumIO.ToRealH( top, tmpl.SizeY, cover );

				// Unlike the add methods, the pixel position is the given point itself, not a
				// value converted back from real units.
				pasted.Left = left;
				pasted.Top = top;

				int selectedimage = m_commonData.MainForm.listViewImages.GetSelectedItemIndex();

				double aspectratio = 2.0;
				if( selectedimage >= 0 )
				{
					AlbumPicFileData apfd = (AlbumPicFileData) m_commonData.Files[ selectedimage ];
					aspectratio = (double) apfd.RealWidth / (double) apfd.RealHeight;
				}

				pasted.WidthReal = origElem.WidthReal;
				pasted.HeightReal = origElem.HeightReal;

				pasted.Width = m_commonData.MainForm.AlbumIO.ToPixelW( pasted.WidthReal, 
					tmpl.SizeX, cover );
				pasted.Height = m_commonData.MainForm.AlbumIO.ToPixelH( pasted.HeightReal, 
					tmpl.SizeY, cover );

				// The copy is always made writable, so RemoveSelectedElements can later delete it.
				pasted.EditType = EditTypes.Write;

				// reset images drag type so that image addition won happen
				m_controlMode = ControlMode.Select;

				// A bitmap or stamp needs its image on disk. The code tries clipart known to the
				// toolbox first, then a file in the page folder, then bytes saved by the copy
				// action under the element's original path.
				if( pasted is BmpInstance || pasted is StampInstance )
				{
					// look for the image file in clipart folder first
                    string path = (pasted as BmpInstance).Path;
                    // An empty image path cancels the paste.
                    if (path == string.Empty)
                        return null;

                    if (!m_commonData.MainForm.m_toolBoxUtil.ContainsClipart(path))
                    {
                        path = Path.Combine( pageFolder, path );
                        if (!File.Exists(path))
                        {
                            // copyToClipboard action might have saved the image, if so use it
                            bool imageExists = false;
                            if (imageExists = m_copiedElementsData.ContainsKey((pasted as BmpInstance).Path))
                            {
                                // Only byte-array entries count as saved images; a failed write
                                // also cancels the paste.
                                if (imageExists = m_copiedElementsData[(pasted as BmpInstance).Path] is byte[])
                                {
                                    try
                                    {
                                        File.WriteAllBytes(path, m_copiedElementsData[(pasted as BmpInstance).Path] as byte[]);
                                    }
                                    catch
                                    {
                                        imageExists = false;
                                    }
                                }
                            }

                            if (!imageExists)
                            {
                                return null;
                            }
                        }
                    }
				}
				else if( pasted is PicInstance )
				{
					PicInstance p = pasted as PicInstance;
					// A pasted picture raises its image usage count by one, matching the decrease
					// in RemoveSelectedElements.
					m_commonData.MainForm.AddImageUsage(p.FileName, 1, m_commonData.Page1);
				}

				// The print-quality check runs on the pasted element before it joins the template.
				m_commonData.PaintUtils.CheckIfShouldWarnForPrint( tmpl, m_commonData, pasted );

				// The copy is appended last, and read-only elements are then moved back in front
				// of it.
				pasted.Order = tmpl.Elements.Count;
				tmpl.Elements.Add(pasted);

				GeneralUtils.BringToFrontReadonlyElemets( tmpl );

				m_dragType = DragType.None;
				m_controlMode = ControlMode.Select;

				// The selection is replaced so that only the pasted element is selected.
				ClearSelected();
				m_selectedElements.Add( pasted );
				m_firstSelectedElement = pasted;
				
				pasted.Selected = true;	

				m_commonData.MainForm.UpdateDisplayedSample();
                UpdateControlCursors();
            }

			return pasted;
		}

		#endregion
	}

	#endregion
}
