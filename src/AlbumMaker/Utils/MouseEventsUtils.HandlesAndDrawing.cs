using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using MultipleBgItem = TelbeLia.Files.BgFileElement.MultipleBgItem;
using MultipleBgLayout = TelbeLia.Files.BgFileElement.MultipleBgLayout;
using MultipleBgItemType = TelbeLia.Files.BgFileElement.MultipleBgItemType;

namespace AlbumMaker.Utils
{
	public partial class MouseEventsUtils
	{
		#region Selection

		/// <summary>
		/// Deselects every selected element of the page.
		/// </summary>
		public void ClearSelected()
		{
			foreach (TmplFileElement element in m_selectedElements)
			{
				if (element != null)
					element.Selected = false;
			}
			m_selectedElements.Clear();
			m_firstSelectedElement = null;
		}

		/// <summary>
		/// Forgets the selection and everything copied, when the album is closed.
		/// </summary>
		public void ClearAll()
		{
			ClearSelected();
			m_copiedElements.Clear();
			m_copiedElementsData.Clear();
			m_copyPageIndex = -1;
			m_copiedBgItem = null;
			m_copiedBgPageIndex = -1;
			m_controlMode = ControlMode.Select;
		}

		/// <summary>
		/// The element under the point (page picture coordinates): a selected element whose resize
		/// handle is under the point first, else the top most element under it.
		/// </summary>
		protected TmplFileElement FindElementUnderMousePoint(Point point, bool includeReadOnly)
		{
			TemplateFileSingle template = m_commonData.PageTemplate1;
			if (template == null)
				return null;

			foreach (TmplFileElement element in m_selectedElements)
			{
				if (GetResizeHandle(element, point) != ResizeHandle.None)
					return element;
			}

			TmplFileElement found = null;
			foreach (TmplFileElement element in template.Elements)
			{
				if (element == null)
					continue;
				if (!includeReadOnly && element.EditType == EditTypes.ReadOnly)
					continue;
				if (TemplateVisualEditor.ElementUnderPoint(element, point.X, point.Y, 4))
				{
					if (found == null || found.Order < element.Order)
						found = element;
				}
			}
			return found;
		}

		#endregion

		#region Resize handles and cursors

		/// <summary>
		/// Handle centres in the element's own (unrotated) coordinates, indexed m_topLeft .. m_left.
		/// </summary>
		private Point[] GetHandlePoints(int left, int top, int width, int height)
		{
			Point[] points = new Point[8];
			points[m_topLeft] = new Point(left, top);
			points[m_top] = new Point(left + width / 2, top);
			points[m_topRight] = new Point(left + width, top);
			points[m_right] = new Point(left + width, top + height / 2);
			points[m_bottomRight] = new Point(left + width, top + height);
			points[m_bottom] = new Point(left + width / 2, top + height);
			points[m_bottomLeft] = new Point(left, top + height);
			points[m_left] = new Point(left, top + height / 2);
			return points;
		}

		/// <summary>
		/// The resize handle of a selected, resizable element under the point.
		/// </summary>
		protected ResizeHandle GetResizeHandle(TmplFileElement element, Point point)
		{
			if (element == null || !m_selectedElements.Contains(element))
				return ResizeHandle.None;
			if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
				return ResizeHandle.None;

			int x = point.X;
			int y = point.Y;
			TemplateVisualEditor.RelativePointByElement(element, ref x, ref y);

			int half = PaintUtils.m_resizeHandlePixelSize / 2;
			Point[] handles = GetHandlePoints(0, 0, element.Width, element.Height);
			for (int i = 0; i < handles.Length; i++)
			{
				if (Math.Abs(x - handles[i].X) <= half && Math.Abs(y - handles[i].Y) <= half)
					return (ResizeHandle)(i + 1);
			}
			return ResizeHandle.None;
		}

		protected Cursor GetResizeCursor(ResizeHandle resizeHandle)
		{
			switch (resizeHandle)
			{
				case ResizeHandle.TopLeft:
				case ResizeHandle.BottomRight:
					return Cursors.SizeNWSE;
				case ResizeHandle.TopRight:
				case ResizeHandle.BottomLeft:
					return Cursors.SizeNESW;
				case ResizeHandle.Top:
				case ResizeHandle.Bottom:
					return Cursors.SizeNS;
				case ResizeHandle.Left:
				case ResizeHandle.Right:
					return Cursors.SizeWE;
			}
			return Cursors.Default;
		}

		/// <summary>
		/// Cursor while moving: moving the elements off the page removes them (MoveSelected).
		/// </summary>
		protected Cursor GetMoveCursor(Point point)
		{
			if (!m_commonData.MainForm.picDisplayedPage1.ClientRectangle.Contains(point))
				return Cursors.No;
			return Cursors.SizeAll;
		}

		/// <summary>
		/// Cursor with no button down: a resize cursor over a handle, a hand over an element.
		/// </summary>
		protected Cursor GetCursor(Point point)
		{
			if (m_commonData.PageTemplate1 == null)
				return Cursors.Default;

			foreach (TmplFileElement element in m_selectedElements)
			{
				ResizeHandle handle = GetResizeHandle(element, point);
				if (handle != ResizeHandle.None)
					return GetResizeCursor(handle);
			}
			if (FindElementUnderMousePoint(point, false) != null)
				return Cursors.Hand;
			return Cursors.Default;
		}

		/// <summary>
		/// Resizes the element by the mouse offset along the current resize handle.
		/// </summary>
		protected bool ResizeElement(TmplFileElement element, int incCx, int incCy)
		{
			int left = 0, top = 0, width = 0, height = 0;
			CalculateXYResizeDiff(m_resizeHandle, element, incCx, incCy, ref left, ref top, ref width, ref height);
			if (width < PaintUtils.m_resizeHandlePixelSize || height < PaintUtils.m_resizeHandlePixelSize)
				return false;

			TemplateFileSingle template = m_commonData.PageTemplate1;
			bool isAlbumCover = GeneralUtils.IsAlbumCover(GeneralUtils.GetAlbumPageType(
				m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData, m_commonData.Page1));
			AlbumMakerIO io = m_commonData.MainForm.AlbumIO;

			element.LeftReal = io.ToRealW(left, template.SizeX, isAlbumCover);
			element.TopReal = io.ToRealH(top, template.SizeY, isAlbumCover);
			element.WidthReal = io.ToRealW(width, template.SizeX, isAlbumCover);
			element.HeightReal = io.ToRealH(height, template.SizeY, isAlbumCover);
			element.Left = io.ToPixelW(element.LeftReal, template.SizeX, isAlbumCover);
			element.Top = io.ToPixelH(element.TopReal, template.SizeY, isAlbumCover);
			element.Width = io.ToPixelW(element.WidthReal, template.SizeX, isAlbumCover);
			element.Height = io.ToPixelH(element.HeightReal, template.SizeY, isAlbumCover);
			return true;
		}

		#endregion

		#region Previews

		private void DrawSelectionFrame(Graphics graphics, Rectangle rect, bool firstElement, bool handles)
		{
			graphics.DrawRectangle(firstElement ? PaintUtils.m_sFirstSelectedPen : PaintUtils.m_sSelectedPen, rect);
			if (!handles)
				return;

			Image handleImage = firstElement ? m_firstSelPointImage : m_selPointImage;
			int size = PaintUtils.m_resizeHandlePixelSize;
			foreach (Point p in GetHandlePoints(rect.Left, rect.Top, rect.Width, rect.Height))
			{
				Rectangle handleRect = new Rectangle(p.X - size / 2, p.Y - size / 2, size, size);
				if (handleImage != null)
					graphics.DrawImage(handleImage, handleRect);
				else
				{
					graphics.FillRectangle(Brushes.White, handleRect);
					graphics.DrawRectangle(Pens.Black, handleRect);
				}
			}
		}

		/// <summary>
		/// Frame (and handles) of an element moved by the given offset; the graphics is already
		/// rotated around the element's centre.
		/// </summary>
		private void DrawElementMovePreview(Graphics graphics, TmplFileElement element, int incCx, int incCy, bool firstElement)
		{
			Rectangle rect = new Rectangle(element.Left + incCx, element.Top + incCy, element.Width, element.Height);
			DrawSelectionFrame(graphics, rect, firstElement,
				element.EditType != EditTypes.ReadOnly && element.EditType != EditTypes.FixedSize);
		}

		/// <summary>
		/// Frame of an element resized along the handle by the given offset.
		/// </summary>
		private void DrawElementResizePreview(Graphics graphics, TmplFileElement element, int incCx, int incCy, ResizeHandle resizeHandle, bool firstElement)
		{
			int left = 0, top = 0, width = 0, height = 0;
			CalculateXYResizeDiff(resizeHandle, element, incCx, incCy, ref left, ref top, ref width, ref height);
			DrawSelectionFrame(graphics, new Rectangle(left, top, width, height), firstElement, false);
		}

		/// <summary>
		/// While a picture is dragged over the page: the page border where dropping sets the
		/// background, and the part under the mouse.
		/// </summary>
		private void DrawPicboxBorder(Graphics graphics)
		{
			TemplateFileSingle template = m_commonData.PageTemplate1;
			if (template == null || template.EditType != EditTypes.Write)
				return;

			Rectangle client = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			graphics.DrawRectangle(m_picboxBorderPen, client);
			Point mousePoint = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
			m_mouseInPicboxBorders = MouseInEditablePicboxBorders(mousePoint, template, graphics);
		}

		/// <summary>
		/// While a background is dragged: marks the page part that will take it.
		/// </summary>
		private void DrawBackgroundMarking(Graphics graphics)
		{
			TemplateFileSingle template = m_commonData.PageTemplate1;
			if (template == null || template.EditType != EditTypes.Write)
				return;

			MultipleBgLayout layout = MultipleBgLayout.Center;
			MultipleBgItemType itemType = MultipleBgItemType.Center;
			if (!GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, DragType.BG, ref layout, ref itemType))
				return;

			Rectangle rect = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			string text = ApplicationTexts.Global.Text(10908);
			if (template.BgElement.Type == BgFileElement.BgType.Multiple && template.BgElement.Layout != MultipleBgLayout.Center)
			{
				if (layout != MultipleBgLayout.Center || itemType != MultipleBgItemType.Center)
				{
					MultipleBgItem[] items = template.BgElement.GetBgItems();
					for (int i = 0; i < items.Length; i++)
					{
						if (items[i].ItemType == itemType)
						{
							rect = GetBgItemRectangle(items, i, false);
							text = GetBgItemText(template, itemType, m_commonData.AlbumData.AlbumTypeData);
							break;
						}
					}
				}
			}
			else if (layout == MultipleBgLayout.LeftRight)
			{
				rect = itemType == MultipleBgItemType.Left ? GetBgItemRectangleLeft(false) : GetBgItemRectangleRight(false);
				text = GetBgItemText(template, itemType, m_commonData.AlbumData.AlbumTypeData);
			}
			DrawMarkRectangle(graphics, rect, text);
		}

		/// <summary>
		/// Shades the rectangle and writes the text in its middle.
		/// </summary>
		private void DrawMarkRectangle(Graphics graphics, Rectangle rect, string text)
		{
			graphics.FillRectangle(m_fillBrush, rect);
			graphics.DrawRectangle(m_pen, rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
			if (string.IsNullOrEmpty(text))
				return;

			SizeF textSize = graphics.MeasureString(text, m_font);
			RectangleF textRect = new RectangleF(
				rect.Left + (rect.Width - textSize.Width) / 2, rect.Top + (rect.Height - textSize.Height) / 2,
				textSize.Width, textSize.Height);
			graphics.FillRectangle(m_textBackBrush, textRect);
			graphics.DrawString(text, m_font, m_textBrush, textRect.Location);
		}

		#endregion

		#region Background parts

		protected bool AllowMultipleBackground()
		{
			return GeneralUtils.AllowMultipleBackground(m_commonData);
		}

		protected bool AllowLeftRightLayout()
		{
			return GeneralUtils.AllowLeftRightLayout(m_commonData);
		}

		/// <summary>
		/// Cuts the band where a drop means the whole page off the top of the rectangle.
		/// </summary>
		private Rectangle ExcludeWholePage(Rectangle rect)
		{
			Rectangle wholePage = GetBgItemRectangleWholePage();
			return new Rectangle(rect.Left, wholePage.Bottom, rect.Width, Math.Max(0, rect.Bottom - wholePage.Bottom));
		}

		/// <summary>
		/// The band along the top of the page where dropping a background sets it on the whole page.
		/// </summary>
		protected Rectangle GetBgItemRectangleWholePage()
		{
			Rectangle client = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			return new Rectangle(client.Left, client.Top, client.Width, (int)(client.Height * m_bgItemWholePageRelativeHeight + 0.5));
		}

		/// <summary>
		/// The part of the page (picture coordinates) that background item index covers: items lie
		/// side by side, each as wide as its relative width (as PaintUtils places them).
		/// </summary>
		public Rectangle GetBgItemRectangle(MultipleBgItem[] bgItems, int index, bool excludeWholePage)
		{
			Rectangle client = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			int left = client.Left;
			for (int i = 0; i < index; i++)
				left += (int)(client.Width * bgItems[i].RelativeWidth + 0.5);
			Rectangle rect = new Rectangle(left, client.Top, (int)(client.Width * bgItems[index].RelativeWidth + 0.5), client.Height);
			return excludeWholePage ? ExcludeWholePage(rect) : rect;
		}

		protected Rectangle GetBgItemRectangleLeft(bool excludeWholePage)
		{
			Rectangle client = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			Rectangle rect = new Rectangle(client.Left, client.Top, client.Width / 2, client.Height);
			return excludeWholePage ? ExcludeWholePage(rect) : rect;
		}

		protected Rectangle GetBgItemRectangleRight(bool excludeWholePage)
		{
			Rectangle client = m_commonData.MainForm.picDisplayedPage1.ClientRectangle;
			Rectangle rect = new Rectangle(client.Left + client.Width / 2, client.Top, client.Width - client.Width / 2, client.Height);
			return excludeWholePage ? ExcludeWholePage(rect) : rect;
		}

		/// <summary>
		/// Name of a background part: left page, right page or whole page.
		/// </summary>
		public static string GetBgItemText(TemplateFileSingle template, MultipleBgItemType itemType, AlbumTypeData albumTypeData)
		{
			switch (itemType)
			{
				case MultipleBgItemType.LeftLeft:
				case MultipleBgItemType.Left:
					return ApplicationTexts.Global.Text(10906);
				case MultipleBgItemType.Right:
				case MultipleBgItemType.RightRight:
					return ApplicationTexts.Global.Text(10907);
			}
			return ApplicationTexts.Global.Text(10908);
		}

		#endregion
	}
}
