/*
 * Edits the page elements held in m_selectedElements: pixel-offset moves and resizes, alignment
 * and equal sizing against the first selected element, centring on the page or on one half of a
 * spread, spacing out or closing up gaps, and turning one picture into the page background. It
 * also handles image drag hover and builds the image list's context menu. Most editing methods
 * record an undo on PageData1 before they change anything. They write each position in both
 * template ("Real") units and display pixels, converting one into the other through AlbumIO with
 * the template size and a cover flag taken from GeneralUtils. Most of them finish with
 * UpdateDisplayedSample to redraw.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.Objects;
using static TelbeLia.Utilities.ApplicationTexts;
using TelbeLia.Utilities;
using System.Resources;

namespace AlbumMaker.Utils
{
	public partial class MouseEventsUtils
	{
		/// <summary>
		/// Moves the movable selected elements by a pixel offset in two passes, checking bounds in
		/// the first and moving in the second. If any movable element would land wholly outside the
		/// page, the whole selection is removed instead, dragging ends and true is returned without
		/// moving anything. Otherwise the result is true whenever the selection is non-empty, even
		/// if every element was read-only or fixed-size, and false for an empty selection.
		/// </summary>
		protected bool MoveSelected(int incCx, int incCy)
		{
			TmplFileElement tfe;
			EditTypes editType;
			bool isChanged = false;

			// The page type decides whether AlbumIO uses cover or inner-page display sizes for
			// every conversion below.
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);

			// now check if elements will fit after moving
			m_commonData.PageData1.AddUndo();
			// The undo snapshot just above comes before both the removal path and the move path,
			// so either can be undone.
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				tfe = (TmplFileElement)m_selectedElements[i];
				editType = tfe.EditType;
				// Read-only and fixed-size elements are ignored by the bounds check, so they can
				// never trigger the removal.
				if (editType == EditTypes.ReadOnly || editType == EditTypes.FixedSize)
				{
					continue;
				}
				TemplateFileSingle template = m_commonData.PageTemplate1;
				int displayX = m_commonData.MainForm.AlbumIO.AlbumDisplayX(isAlbumCover);
				int displayY = m_commonData.MainForm.AlbumIO.AlbumDisplayY(isAlbumCover);

				// Converts the real position to display pixels, rounding by adding 0.5 before
				// truncating. Example: LeftReal 100, displayX 600, SizeX 1200 gives 50.0 + 0.5,
				// which becomes 50.
				int cx0 = (int)((double)tfe.LeftReal * displayX/ (double)template.SizeX + 0.5);
				int cy0 = (int)((double)tfe.TopReal * displayY / (double)template.SizeY + 0.5);
				int cx1 = cx0 + incCx;
				int cy1 = cy0 + incCy;
				// control area rect
				int leftControl = m_commonData.MainForm.AlbumIO.ToPixelW(template.SizeX, template.SizeX, isAlbumCover);
				// These two values are the pixel extent of the whole template, used as the right
				// and bottom bounds of the check below.
				int topControl = m_commonData.MainForm.AlbumIO.ToPixelH(template.SizeY, template.SizeY, isAlbumCover);
				// element rect
				int widthElement = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.WidthReal, template.SizeX, isAlbumCover);
				// The element size in pixels lets the test below catch elements whose far edge has
				// passed the page's left or top edge.
				int heightElement = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.HeightReal, template.SizeY, isAlbumCover);
				// Only an element that lies entirely off the page is rejected. Example: width 40
				// and cx1 = -41 gives a right edge of -1, so it is removed; cx1 = -40 gives
				// exactly 0, so it stays.
				if (cx1 + widthElement < 0
					|| cx1 > leftControl
					|| cy1 + heightElement < 0
					|| cy1 > topControl)
				{
					// remove selected
					RemoveSelectedElements();
					// refresh screen
					m_commonData.MainForm.picDisplayedPage1.Invalidate();
					DraggingDone();
					m_controlMode = ControlMode.Select;
					return true;
				}
			}

			// Second pass: it is reached only when every movable element passed the bounds check,
			// so all of them move by the same offset.
			bool fixedSizesSelected = false;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				tfe = (TmplFileElement)m_selectedElements[i];
				// This is set before the edit-type test, so a selection of only locked elements
				// still reports a change.
				isChanged = true;
				editType = tfe.EditType;
				if (editType == EditTypes.ReadOnly || editType == EditTypes.FixedSize)
				{
					fixedSizesSelected = true;
					continue;
				}
				TemplateFileSingle template = m_commonData.PageTemplate1;
				int displayX = m_commonData.MainForm.AlbumIO.AlbumDisplayX(isAlbumCover);
				int displayY = m_commonData.MainForm.AlbumIO.AlbumDisplayY(isAlbumCover);

				int cx0 = (int)((double)tfe.LeftReal * (double)displayX / (double)template.SizeX + 0.5);
				int cy0 = (int)((double)tfe.TopReal * (double)displayY / (double)template.SizeY + 0.5);
				int cx1 = cx0 + incCx;
				int cy1 = cy0 + incCy;
				// control area rect
				int leftControl = m_commonData.MainForm.AlbumIO.ToPixelW(template.SizeX, template.SizeX, isAlbumCover);
				int topControl = m_commonData.MainForm.AlbumIO.ToPixelH(template.SizeY, template.SizeY, isAlbumCover);
				// element rect
				int widthElement = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.WidthReal, template.SizeX, isAlbumCover);
				int heightElement = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.HeightReal, template.SizeY, isAlbumCover);
				// The new real position is derived from the moved pixel position, and the pixel
				// fields are then recomputed from that real value so both stay consistent after
				// rounding.
				tfe.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(cx1, template.SizeX, isAlbumCover);
				tfe.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(cy1, template.SizeY, isAlbumCover);
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
				tfe.Top = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.TopReal, template.SizeY, isAlbumCover);
				m_controlMode = ControlMode.Select;
			}

			// A single message is shown after the loop when at least one read-only or fixed-size
			// element was skipped, not one per element.
			if (fixedSizesSelected)
				CultureSupport.ShowMessageBox(
					ApplicationTexts.Global.Text(10301),
					ApplicationTexts.Global.Text(13)
					);
			return isChanged;
		}

		/// <summary>
		/// Resizes each editable selected element through ResizeElement and records undo first,
		/// even for an empty selection. The result is true if any resize reported a change or if a
		/// locked element was met. CheckIfShouldWarnForPrint runs for every editable element,
		/// whether or not its size actually changed.
		/// </summary>
		protected bool ResizeSelected(int incCx, int incCy)
		{
			m_commonData.PageData1.AddUndo();

			TmplFileElement tfe;
			EditTypes editType;
			bool isChanged = false, fixedSizesSelected = false;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				tfe = (TmplFileElement)m_selectedElements[i];
				editType = tfe.EditType;
				// Locked elements count as a change here, so the caller still sees true when only
				// locked elements were selected.
				if (editType == EditTypes.ReadOnly || editType == EditTypes.FixedSize)
				{
					fixedSizesSelected = true;
					isChanged = true;
					continue;
				}
				AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
					m_commonData.AlbumOrderData,
					m_commonData.AlbumData.AlbumTypeData,
					m_commonData.Page1
					);
				bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
				// The return value of ResizeElement alone decides whether this element counts as
				// changed.
				if (ResizeElement(tfe, incCx, incCy))
				{
					TemplateFileSingle template = m_commonData.PageTemplate1;
					isChanged = true;
				}
				// The print warning check runs after the resize so it sees the element's new size.
				m_commonData.PaintUtils.CheckIfShouldWarnForPrint(m_commonData.PageTemplate1, m_commonData, tfe);
				m_controlMode = ControlMode.Select;
			}
			if (fixedSizesSelected)
				CultureSupport.ShowMessageBox(
					ApplicationTexts.Global.Text(10301),
					ApplicationTexts.Global.Text(13)
					);
			return isChanged;
		}

		/// <summary>Handles showing drag image and dragging</summary>
		public void HandleDragging(object sender, MouseEventArgs e)
		{
			// first update cursor
			m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor = Cursors.Default;
			// sets only suitable one
			if (m_dragType == DragType.ImageList)
			{
				// The screen mouse position is converted to picDisplayedPage1 client coordinates
				// before the containment test, so hit-testing happens only while the cursor is
				// over the page display.
				if (m_commonData.MainForm.picDisplayedPage1.DisplayRectangle.Contains(
						m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition)
					)
				)
				{
					// for pictures, select elements under mouse cursor
					if (GetSelectedType() != TmplFileElement.ElTypes.Txt)
					{
						// FindClickedElements receives the raw screen position, not the client
						// point computed above.
						FindClickedElements(Control.MousePosition, false);
						HandleDragImage();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds imagesContextMenu from scratch for the file at m_selectedIndex. It lists one
		/// entry per page where the picture is used, then rotate and red-eye actions, and adds
		/// colour correction only when allowed.
		/// </summary>
		private void DisplayImagesRightClickMenu()
		{
			// Clearing first stops items from earlier openings from piling up.
			m_commonData.MainForm.imagesContextMenu.MenuItems.Clear();
			// add popup menu
			AlbumPicFileData apfd = (AlbumPicFileData)m_commonData.Files[m_selectedIndex];
			// Each page number in Used becomes a menu item named by GetAlbumPageName, and every
			// one of them is routed to onImagesContextClick.
			for (int i = 0; i < apfd.Used.Count; i++)
			{
				int pgNr = (int)apfd.Used[i];
				string pgName = GeneralUtils.GetAlbumPageName(m_commonData, pgNr);
				m_commonData.MainForm.imagesContextMenu.MenuItems.Add(pgName, new EventHandler(m_commonData.MainForm.onImagesContextClick));
			}
			// The separator is added only when there are page entries, so the menu never begins
			// with a separator.
			if (apfd.Used.Count > 0)
				m_commonData.MainForm.imagesContextMenu.MenuItems.Add("-");

			// Rotating by 270 and by 90 gives the two quarter-turn directions through the same
			// RotateSelectedImages90 call.
			m_commonData.MainForm.imagesContextMenu.MenuItems.Add(ApplicationTexts.Global.Text(10621), (sender, e) => { m_commonData.MainForm.RotateSelectedImages90(270); });
			m_commonData.MainForm.imagesContextMenu.MenuItems.Add(ApplicationTexts.Global.Text(10620), (sender, e) => { m_commonData.MainForm.RotateSelectedImages90(90); });
			m_commonData.MainForm.imagesContextMenu.MenuItems.Add("-");
			m_commonData.MainForm.imagesContextMenu.MenuItems.Add(m_commonData.MainForm.miFixRedEye.Text, (sender, e) => { m_commonData.MainForm.FixRedEyeOnAlbumPicture(); });
			bool bDoIt = false;
			// bDoIt takes IsLabUser first; only when that is false does it fall back to the local
			// AllowColorCorrection setting.
			if (!(bDoIt = m_commonData.IsLabUser))
			{
				bDoIt = m_commonData.LocalConfig.AllowColorCorrection;
			}
			if (bDoIt)
			{
				m_commonData.MainForm.imagesContextMenu.MenuItems.Add("-");
				m_commonData.MainForm.imagesContextMenu.MenuItems.Add(m_commonData.MainForm.miColorCorrection.Text, (sender, e) => { m_commonData.MainForm.CorrectImageColorsOnAlbumPicture(); });
			}
			// display it at current mouse position
			Rectangle rect = m_commonData.MainForm.listViewImages.GetItemRect(m_selectedIndex);
			// The menu is anchored at the centre of the selected item's rectangle in list-view
			// client coordinates, not at the mouse. Example: rect (10, 20, 100, 80) gives the
			// point (60, 60).
			Point pt = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			m_commonData.MainForm.imagesContextMenu.Show(m_commonData.MainForm.listViewImages, pt);
		}

		/// <summary>
		/// Moves the editable selected elements by a pixel offset with the same bounds rule as
		/// MoveSelected, but checks and moves each element in a single loop. Elements earlier in
		/// the selection are therefore already moved when a later one triggers removal of the whole
		/// selection. A wait cursor is shown for the duration, and the page is redrawn only when
		/// something moved.
		/// </summary>
		public void MoveSelectedTo(int incCx, int incCy)
		{
			// The original cursor is kept so that both the early return and the normal end can
			// restore it.
			Cursor cursOrg = m_commonData.MainForm.Cursor;
			m_commonData.MainForm.Cursor = Cursors.WaitCursor;
			bool isChanged = false;

			TmplFileElement tfe;
			EditTypes editType;

			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);

			// Undo is recorded only for a non-empty selection.
			if (m_selectedElements.Count > 0)
				m_commonData.PageData1.AddUndo();

			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				tfe = (TmplFileElement)m_selectedElements[i];
				editType = tfe.EditType;
				if (editType == EditTypes.ReadOnly || editType == EditTypes.FixedSize)
				{
					continue;
				}

				TemplateFileSingle template = m_commonData.PageTemplate1;
				int cx0 = (int)((double)tfe.LeftReal * (double)m_commonData.MainForm.AlbumIO.AlbumDisplayX(isAlbumCover) / (double)template.SizeX + 0.5);
				int cy0 = (int)((double)tfe.TopReal * (double)m_commonData.MainForm.AlbumIO.AlbumDisplayY(isAlbumCover) / (double)template.SizeY + 0.5);
				int cx1 = cx0 + incCx;
				int cy1 = cy0 + incCy;
				// control area rect
				int leftControl = m_commonData.MainForm.AlbumIO.ToPixelW(template.SizeX, template.SizeX, isAlbumCover);
				int topControl = m_commonData.MainForm.AlbumIO.ToPixelH(template.SizeY, template.SizeY, isAlbumCover);
				// element rect
				int widthElement = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.WidthReal, template.SizeX, isAlbumCover);
				int heightElement = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.HeightReal, template.SizeY, isAlbumCover);
				// Same wholly-off-page test as in MoveSelected: the element's far edge is below 0,
				// or its near edge is beyond the template's pixel extent.
				if (cx1 + widthElement < 0
					|| cx1 > leftControl
					|| cy1 + heightElement < 0
					|| cy1 > topControl)
				{
					// remove selected
					RemoveSelectedElements();
					// refresh screen
					m_commonData.MainForm.picDisplayedPage1.Invalidate();
					// On this path the display is refreshed with Invalidate, and
					// UpdateDisplayedSample is not called.
					DraggingDone();
					m_controlMode = ControlMode.Select;
					m_commonData.MainForm.Cursor = cursOrg;
					return;
				}

				// The real position comes from the moved pixel position, and the pixel fields are
				// rounded back from it.
				tfe.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(cx1, template.SizeX, isAlbumCover);
				tfe.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(cy1, template.SizeY, isAlbumCover);
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
				tfe.Top = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.TopReal, template.SizeY, isAlbumCover);

                isChanged = true;
                m_controlMode = ControlMode.Select;
            }

			// With no editable element moved, the display sample is left untouched.
			if (isChanged)
			{
				m_commonData.MainForm.UpdateDisplayedSample();
			}
			m_commonData.MainForm.Cursor = cursOrg;
			m_controlMode = ControlMode.Select;
		}

		/// <summary>
		/// Gives every other selected element the left edge of the first selected element. At least
		/// two elements are needed, and both pixel and real fields are copied, so no unit
		/// conversion happens.
		/// </summary>
		public void AlignLefts()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Left = mainTfe.Left;
				tfe.LeftReal = mainTfe.LeftReal;
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Vertical counterpart of AlignLefts, copying the first element's pixel and real top.
		/// </summary>
		public void AlignTops()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Top = mainTfe.Top;
				tfe.TopReal = mainTfe.TopReal;
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Lines up right edges with the first selected element, working in pixels and deriving the
		/// real left from the pixel result. Example: reference Left 100, Width 200 gives a right
		/// edge of 300, so an element of width 50 gets Left 250.
		/// </summary>
		public void AlignRights()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Left = mainTfe.Left + mainTfe.Width - tfe.Width;
				// Because the real value is recomputed from the pixel left, rounding follows the
				// pixel grid rather than the reference's real position.
				tfe.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(tfe.Left, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Centres each element horizontally on the first element's centre, using integer pixel
		/// halves. Example: reference Left 100, Width 201 gives 100 + 100 = 200; an element of
		/// width 51 gets 200 - 25 = 175.
		/// </summary>
		public void AlignCenters()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Left = mainTfe.Left + mainTfe.Width/2 - tfe.Width/2;
				tfe.LeftReal = m_commonData.MainForm.AlbumIO.ToRealW(tfe.Left, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Vertical counterpart of AlignCenters, using integer halves of the pixel heights and
		/// deriving TopReal from the pixel top.
		/// </summary>
		public void AlignMiddles()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Top = mainTfe.Top + mainTfe.Height/2 - tfe.Height/2;
				tfe.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(tfe.Top, template.SizeY, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Lines up bottom edges with the first element, top = reference top + reference height -
		/// own height, in pixels, and converts the result back to real units.
		/// </summary>
		public void AlignBottoms()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Top = mainTfe.Top + mainTfe.Height - tfe.Height;
				tfe.TopReal = m_commonData.MainForm.AlbumIO.ToRealH(tfe.Top, template.SizeY, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Copies the first selected element's pixel and real width onto the others; positions stay
		/// unchanged, so elements grow or shrink from their left edge.
		/// </summary>
		public void SameSizeWidth()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Width = mainTfe.Width;
				tfe.WidthReal = mainTfe.WidthReal;
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Copies the first element's pixel and real height onto the others, leaving top edges
		/// where they are.
		/// </summary>
		public void SameSizeHeight()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Height = mainTfe.Height;
				tfe.HeightReal = mainTfe.HeightReal;
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Copies both width and height, in pixels and real units, from the first selected element.
		/// </summary>
		public void SameSizeBoth()
		{
			if (m_selectedElements.Count <= 1)
				return;
			m_commonData.PageData1.AddUndo();
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			for (int i = 1; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.Height = mainTfe.Height;
				tfe.HeightReal = mainTfe.HeightReal;
				tfe.Width = mainTfe.Width;
				tfe.WidthReal = mainTfe.WidthReal;
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Shifts the whole selection as one block so that its combined horizontal extent is
		/// centred in the template width, which keeps the relative spacing. It works in real units
		/// and recomputes pixel lefts afterwards. One element is enough.
		/// </summary>
		public void CenterInPageH()
		{
			if (m_selectedElements.Count < 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			double minX = mainTfe.LeftReal;
			double maxX = mainTfe.LeftReal + mainTfe.WidthReal;

			// The loop starts at 0, so the first element is tested again, which leaves the seeded
			// extent unchanged.
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				if (minX > tfe.LeftReal)
					minX = tfe.LeftReal;
				if (maxX < tfe.LeftReal + tfe.WidthReal)
					maxX = tfe.LeftReal + tfe.WidthReal;
			}
			// Example: SizeX 1000 with a selection spanning 100 to 300 gives newLeft (1000 - 200)
			// / 2 = 400, so every element shifts right by 300.
			double newLeft = ((double)template.SizeX - (maxX - minX)) / 2.0;
			double incX = newLeft - minX;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.LeftReal += incX;
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Centres the selection block within one half of a two-page spread. The half is chosen by
		/// whether the block's centre lies past the middle of the template width.
		/// </summary>
		public void CenterInPageInSpread()
		{
			if (m_selectedElements.Count < 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			double minX = mainTfe.LeftReal;
			double maxX = mainTfe.LeftReal + mainTfe.WidthReal;

			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				if (minX > tfe.LeftReal)
					minX = tfe.LeftReal;
				if (maxX < tfe.LeftReal + tfe.WidthReal)
					maxX = tfe.LeftReal + tfe.WidthReal;
			}
			double selectionCenterX = (minX + maxX) / 2.0;
			bool isOnRight = false;
            // The absolute value of the centre is compared with half the template width. Example:
            // SizeX 1000 and extent 600–800 give centre 700 > 500, so the right half is used.
            if (Math.Abs(selectionCenterX) > (double)template.SizeX / 2.0)
				isOnRight = true;
			// Left half: the block is centred in [0, SizeX/2]. Example: extent 100–300 gives (500
			// - 200) / 2 = 150, so the shift is 50. Right half: the block is centred on the
			// three-quarter mark; extent 600–800 gives 750 - 100 = 650, again a shift of 50.
			double newLeft = ((double)template.SizeX / 2.0 - (maxX - minX)) / 2.0;
			if (isOnRight)
				newLeft = (double)template.SizeX * 3.0 / 4.0 - (maxX - minX) / 2.0;
			double incX = newLeft - minX;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.LeftReal += incX;
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Vertical counterpart of CenterInPageH: the selection's combined top-to-bottom extent is
		/// centred in the template height as one block.
		/// </summary>
		public void CenterInPageV()
		{
			if (m_selectedElements.Count < 1)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			double minY = mainTfe.TopReal;
			double maxY = mainTfe.TopReal + mainTfe.HeightReal;

			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				if (minY > tfe.TopReal)
					minY = tfe.TopReal;
				if (maxY < tfe.TopReal + tfe.HeightReal)
					maxY = tfe.TopReal + tfe.HeightReal;
			}
			// Example: SizeY 800 with an extent of 100–300 gives newTop 300, so each element moves
			// down by 200.
			double newTop = ((double)template.SizeY - (maxY - minY)) / 2.0;
			double incY = newTop - minY;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				tfe.TopReal += incY;
				tfe.Top = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.TopReal, template.SizeY, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Turns the single selected picture into the page background. This is done only if the
		/// picture file exists in the order's pictures folder and the page's background is of the
		/// Multiple type with a None or LeftRight layout. The layout and item type chosen through
		/// GetMultipleBgItemType must also be confirmed; otherwise nothing changes.
		/// </summary>
		public void SetAsPageBG()
		{	// only one picture must be selected
			// get whole picture path
			if (m_selectedElements.Count == 1)
			{
				if (m_selectedElements[0] is PicInstance)
				{
					PicInstance picElement = m_selectedElements[0] as PicInstance;
					if (!String.IsNullOrEmpty(picElement.FileName))
					{
						// The full path is built from the base folder and the order number,
						// because the element stores only a file name.
						string pathPic = Path.Combine(FileAlbumOrder.GetAlbumPicturesFolder(
							m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number),
							picElement.FileName
							);
						if (File.Exists(pathPic))
						{
							// remove from page and call show!
							// if multiple
							if (m_commonData.PageTemplate1.BgElement.Type == BgFileElement.BgType.Multiple)
							{
								// if left, right only
								if (m_commonData.PageTemplate1.BgElement.Layout == BgFileElement.MultipleBgLayout.None ||
									m_commonData.PageTemplate1.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight)
								{
									BgFileElement.MultipleBgItemType itemType = BgFileElement.MultipleBgItemType.Center;
									BgFileElement.MultipleBgLayout layout = BgFileElement.MultipleBgLayout.Center;
									// layout and itemType start at Center and are passed by ref,
									// so the values used below are whatever GetMultipleBgItemType
									// leaves in them. A false result cancels the whole operation.
									if (m_commonData.MainForm.m_actionsManager.GetMultipleBgItemType(m_commonData.Page1,
										ref layout, ref itemType))
									{
										// add undo
										ClearSelected();
										// The selection is cleared before the element leaves the
										// page. Undo is recorded on PageData1 and on the PagesData
										// entry for Page1, and the picture's usage count for this
										// page drops by one before removal.
										m_commonData.PageData1.AddUndo();
										m_commonData.MainForm.RemoveImageUsage(picElement.FileName, 1, m_commonData.Page1);
										((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
										((PageData)m_commonData.PagesData[m_commonData.Page1]).TemplateFileSingle.Elements.Remove(picElement);
										// make it page bg
										m_commonData.MainForm.m_actionsManager.SetPageBackgroundImage(pathPic, true, m_commonData.Page1, layout, itemType);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Spreads three or more elements so that the horizontal gaps between neighbours are equal,
		/// keeping the leftmost element fixed and the overall span unchanged. Elements are ordered
		/// by pixel left and then placed one after another in real units.
		/// </summary>
		public void MakeSpacingHEqual()
		{
			if (m_selectedElements.Count < 3)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			double minX = mainTfe.LeftReal;
			double maxX = mainTfe.LeftReal + mainTfe.WidthReal;

			// The sum of widths gives the free space inside the extent that is to be shared out
			// among the n - 1 gaps.
			double sumWidth = 0.0;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				if (minX > tfe.LeftReal)
					minX = tfe.LeftReal;
				if (maxX < tfe.LeftReal + tfe.WidthReal)
					maxX = tfe.LeftReal + tfe.WidthReal;
				sumWidth += tfe.WidthReal;
			}
			// Example: lefts 0, 30, 100 with width 20 each give an extent of 0–120 and a width sum
			// of 60, so space = 60 / 2 = 30 and the new lefts are 0, 50, 100.
			double space = (double)(maxX - minX - sumWidth) / (double)(m_selectedElements.Count - 1);
			// A negative gap means the widths exceed the extent, which happens with overlap. The
			// method then returns without moving anything, although the undo has already been
			// recorded.
			if (space < 0.0)
				return;
			// change order in list
			ArrayList newOrder = new ArrayList();
			// Insertion sort by pixel Left into newOrder. Since insertion happens only before a
			// strictly larger Left, elements with equal Left keep their selection order.
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				bool inserted = false;
				for (int j = 0; j < newOrder.Count; j++)
				{
					TmplFileElement tfeReady = (TmplFileElement)newOrder[j];
					if (tfeReady.Left > tfe.Left)
					{
						newOrder.Insert(j, tfe);
						inserted = true;
						break;
					}
				}
				if (!inserted)
					newOrder.Add(tfe);
			}

			// Each element is placed after the real right edge of its already-placed predecessor,
			// so positions build up left to right and the first element never moves.
			for (int i = 1; i < newOrder.Count; i++)
			{
				TmplFileElement tfeReady = (TmplFileElement)newOrder[i - 1];
				double newLeft = tfeReady.LeftReal + tfeReady.WidthReal;
				TmplFileElement tfe = (TmplFileElement)newOrder[i];
				tfe.LeftReal = newLeft + space;
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Vertical counterpart of MakeSpacingHEqual: three or more elements get equal vertical
		/// gaps inside their combined extent, sorted by pixel top, with the topmost element fixed.
		/// </summary>
		public void MakeSpacingVEqual()
		{
			if (m_selectedElements.Count < 3)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			double minY = mainTfe.TopReal;
			double maxY = mainTfe.TopReal + mainTfe.HeightReal;

			double sumHeight = 0.0;
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				if (minY > tfe.TopReal)
					minY = tfe.TopReal;
				if (maxY < tfe.TopReal + tfe.HeightReal)
					maxY = tfe.TopReal + tfe.HeightReal;
				sumHeight += tfe.HeightReal;
			}
			// Example: tops 0, 50, 90 with height 30 each give an extent of 0–120 and a sum of 90,
			// so space = 15 and the new tops are 0, 45, 90.
			double space = (double)(maxY - minY - sumHeight) / (double)(m_selectedElements.Count - 1);
			if (space < 0.0)
				return;
			// change order in list
			ArrayList newOrder = new ArrayList();
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				bool inserted = false;
				for (int j = 0; j < newOrder.Count; j++)
				{
					TmplFileElement tfeReady = (TmplFileElement)newOrder[j];
					if (tfeReady.Top > tfe.Top)
					{
						newOrder.Insert(j, tfe);
						inserted = true;
						break;
					}
				}
				if (!inserted)
					newOrder.Add(tfe);
			}

			for (int i = 1; i < newOrder.Count; i++)
			{
				TmplFileElement tfeReady = (TmplFileElement)newOrder[i - 1];
				double newTop = tfeReady.TopReal + tfeReady.HeightReal;
				TmplFileElement tfe = (TmplFileElement)newOrder[i];
				tfe.TopReal = newTop + space;
				tfe.Top = m_commonData.MainForm.AlbumIO.ToPixelH(tfe.TopReal, template.SizeY, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Packs two or more elements edge to edge horizontally in left-to-right pixel order. The
		/// leftmost stays put and each following element starts at its predecessor's real right
		/// edge. Example: lefts 0 and 50 with width 20 move the second element to 20.
		/// </summary>
		public void MakeRemoveHSpacing()
		{
			if (m_selectedElements.Count < 2)
				return;
			m_commonData.PageData1.AddUndo();
			TemplateFileSingle template = m_commonData.PageTemplate1;
			AlbumPageType albumPageType = GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData,
				m_commonData.AlbumData.AlbumTypeData,
				m_commonData.Page1
				);
			bool isAlbumCover = GeneralUtils.IsAlbumCover(albumPageType);
			TmplFileElement mainTfe = (TmplFileElement)m_selectedElements[0];

			// A gap of zero makes the placement loop below abut the elements directly.
			double space = 0.00;

			// change order in list
			ArrayList newOrder = new ArrayList();
			// Same stable insertion sort by pixel Left as in MakeSpacingHEqual.
			for (int i = 0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
				bool inserted = false;
				for (int j = 0; j < newOrder.Count; j++)
				{
					TmplFileElement tfeReady = (TmplFileElement)newOrder[j];
					if (tfeReady.Left > tfe.Left)
					{
						newOrder.Insert(j, tfe);
						inserted = true;
						break;
					}
				}
				if (!inserted)
					newOrder.Add(tfe);
			}

			// Placement proceeds in sorted order, so each predecessor's right edge is already
			// final when it is used.
			for (int i = 1; i < newOrder.Count; i++)
			{
				TmplFileElement tfeReady = (TmplFileElement)newOrder[i - 1];
				double newLeft = tfeReady.LeftReal + tfeReady.WidthReal;
				TmplFileElement tfe = (TmplFileElement)newOrder[i];
				tfe.LeftReal = newLeft + space;
				tfe.Left = m_commonData.MainForm.AlbumIO.ToPixelW(tfe.LeftReal, template.SizeX, isAlbumCover);
			}
			m_commonData.MainForm.UpdateDisplayedSample();
		}
	}
}
