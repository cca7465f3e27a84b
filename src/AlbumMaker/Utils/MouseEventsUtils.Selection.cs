/*
 * Manages the selection of template elements on the displayed album page, dispatches double-clicks
 * to the matching editor, keeps control cursors in step with the current drag, and hit-tests the
 * page background when an image is dropped onto it. The state it shares is m_selectedElements,
 * m_firstSelectedElement, m_dragType, m_controlMode and the page data in m_commonData.
 * FindClickedElements and SelectAllElements build the selection, and the Is*Selected queries read
 * it back. DragToBG asks GetMultipleBgItemTypeByMousePosition which background part is under the
 * mouse, and that method uses the 8-pixel border-band helpers. MouseInEditablePicboxBorders
 * repeats the same border tests and can also draw a labelled marker for feedback.
 */
using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using System.IO;
using TelbeLia.Utilities;
using TelbeLia.Files;
using AlbumMaker.Dialogs;
using System.Collections.Generic;
using TelbeLia;

namespace AlbumMaker.Utils
{
	public partial class MouseEventsUtils
	{
		/// <summary>
		/// Selects or deselects every element of the first displayed page template that is not
		/// read-only. The Selected flag is set only on picture elements, but when selecting, every
		/// non-read-only element is added to m_selectedElements. The first one added becomes
		/// m_firstSelectedElement if none was set yet.
		/// </summary>
		public void SelectAllElements(bool select)
		{
			// Selection only applies in album view; in any other display type the call does
			// nothing, not even a repaint.
			if(m_commonData.DisplayType != DisplayTypes.Album) return;

			// A Page1 of -1 means no page is shown, and an empty page list has no template to
			// walk.
			if(m_commonData.Page1 == -1 || m_commonData.PagesData.Count == 0) return ;

			TemplateFileSingle template =  m_commonData.PageTemplate1;

			if(template != null)
			{
				for(int j=0; j < template.Elements.Count; j++)
				{
					TmplFileElement element = (TmplFileElement)template.Elements[j];
					if(element.EditType == EditTypes.ReadOnly)
						continue;
					if(element.Type == TmplFileElement.ElTypes.Pic)
						element.Selected = select;
					// Contains keeps the list free of duplicates when select-all runs while some
					// elements are already selected.
					if(select)
					{
						if(!m_selectedElements.Contains(element))
							m_selectedElements.Add(element);
						if( m_firstSelectedElement == null)
							m_firstSelectedElement = element;
					}
				}
			}
			// Deselection is finished by ClearSelected after the loop, so it also covers elements
			// that are not pictures.
			if(!select)
			{
				ClearSelected();
			}

			m_commonData.MainForm.picDisplayedPage1.Invalidate();
			// The repaint is requested before the mode is switched, and the mode ends as Select
			// whether selecting or deselecting.
			m_controlMode = ControlMode.Select;
		}

		/// <summary>
		/// Reports whether the current drag should be handled as a drag from a list view. When
		/// m_dragFromLV is set, only the five list-sourced drag types count; when it is not set,
		/// only AddElement counts.
		/// </summary>
		public bool IsDraggingFromListView()
		{
			if(m_dragFromLV)
			{
				return  m_dragType == DragType.ImageList ||
						m_dragType == DragType.Template ||
						m_dragType == DragType.Frames ||
						m_dragType == DragType.Effects ||
						m_dragType == DragType.Masks;
			}
			else
				return m_dragType == DragType.AddElement;
		}

		/// <summary>
		/// Applies a background crop at the clicked point, but only when the first page template is
		/// writable and the actions manager accepts the page background.
		/// </summary>
		public void HandleCropBGClick(Point mousePoint)
		{
			if(m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write)
			{
				if(m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
				{
					// The one-item array is stored in MainForm.m_bgItems and passed on in the same
					// expression, so the form keeps the same array that SetCropOnBackground
					// received.
					m_commonData.MainForm.m_actionsManager.SetCropOnBackground(m_commonData.MainForm.m_bgItems = new BgFileElement.MultipleBgItem[] {GetBackgroundItem(mousePoint)}, m_commonData.MainForm.CommonData.Page1);
				}
			}
		}

		/// <summary>
		/// Routes a double-click to one editor in a fixed order of priority: RTF text, then plain
		/// text, then image crop, then background crop when nothing is selected. With both a text
		/// and an image selected, only the text editor opens.
		/// </summary>
		public void HandleDoubleClick()
		{
			m_controlMode = ControlMode.Select;

			if(IsRTFTextSelected())
			{
				m_commonData.MainForm.m_editUtil.EditClickedRTFText();
			}
			else if(IsTextSelected())
			{
				m_commonData.MainForm.m_editUtil.EditClickedText();
			}
			else if(IsImageSelected())
			{
				m_commonData.MainForm.m_editUtil.CropClickedImage();
			}
			else if(m_selectedElements.Count == 0) // Crop clicked background
			{
				// Control.MousePosition is in screen coordinates, so it is converted to
				// picture-box client coordinates before the background hit test.
				Point mousePoint = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);

				HandleCropBGClick(mousePoint);
			}
			// Every path, including one where no action fires, ends with the selection cleared and
			// the drag state reset.
			ClearSelected();
			DraggingDone();
		}

		/// <summary>
		/// Copies the main form's current cursor onto the controls involved in the active drag
		/// type: the source list view, plus the page picture box in most cases. With no recognised
		/// drag, every list view and the page box go back to Cursors.Default.
		/// </summary>
		public void UpdateControlCursors()
		{
			if(m_dragType == DragType.ImageList)
			{
				m_commonData.MainForm.listViewImages.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.panelDisplayedImage.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.Template)
			{
				m_commonData.MainForm.listViewTemplates.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.Frames)
			{
				m_commonData.MainForm.listViewFrames.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.Effects)
			{
				m_commonData.MainForm.listViewEffects.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.Masks)
			{
				m_commonData.MainForm.listViewMasks.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.BG)
			{
				m_commonData.MainForm.listViewBG.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.Clipart)
			{
				m_commonData.MainForm.listViewClipart.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.AddElement)
			{
				m_commonData.MainForm.panelDisplayedImage.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.listViewImages.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.listViewAlbumPages.Cursor = m_commonData.MainForm.Cursor;
			}
			else if(m_dragType == DragType.PicBox)
			{
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else if (m_dragType == DragType.ExternalCover)
			{
				m_commonData.MainForm.listViewTemplates.Cursor = m_commonData.MainForm.Cursor;
				m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
			}
			else
			{
				m_commonData.MainForm.listViewImages.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewTemplates.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewMasks.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewEffects.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewFrames.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewBG.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewAlbumPages.Cursor = Cursors.Default;
				m_commonData.MainForm.listViewClipart.Cursor = Cursors.Default;
				m_commonData.MainForm.picDisplayedPage1.Cursor = Cursors.Default;
				// In the reset branch, the image panel takes the form's cursor rather than
				// Cursors.Default, unlike the other controls.
				m_commonData.MainForm.panelDisplayedImage.Cursor = m_commonData.MainForm.Cursor;
			}
		}

		/// <summary>
		/// Updates the selection from a click given in screen coordinates. Clicks outside the page
		/// picture box's display rectangle are ignored.
		/// </summary>
		private void FindClickedElements(Point screenMousePositon, bool isRightClick)
		{
			if(m_commonData.Page1 < 0) return;

			Point mousePosition = m_commonData.MainForm.picDisplayedPage1.PointToClient(screenMousePositon);

			if(! m_commonData.MainForm.picDisplayedPage1.DisplayRectangle.Contains(mousePosition))
				return;

			// A right-click on an element that is already selected returns at once, so the
			// existing selection (possibly several elements) stays intact for whatever acts on it
			// next.
			if(isRightClick)
			{
				if(m_selectedElements.Count > 0)
				{
					for(int i=0; i < m_selectedElements.Count; i++)
					{
						TmplFileElement el = (TmplFileElement)m_selectedElements[i];
						if(TemplateVisualEditor.ElementUnderPoint(el, mousePosition.X, mousePosition.Y, 4))
						{
							return;
						}
					}
				}
			}
			// The test is equality, so only Ctrl by itself keeps the previous selection.
			// Ctrl+Shift compares unequal and the selection is cleared.
			if(!(Control.ModifierKeys == Keys.Control))
			{
				ClearSelected();
			}

			TemplateFileSingle template =  m_commonData.PageTemplate1;
			if(template == null) 
				return;

			TmplFileElement clickedEl = null;
			// Of all the non-read-only elements under the point, the one with the highest Order
			// wins. Because the comparison is strict, a tie keeps the earlier element in the list.
			// For example, orders 2, 5, 5 pick the first element with order 5.
			for(int j=0; j < template.Elements.Count; j++)
			{
				TmplFileElement el = (TmplFileElement)template.Elements[j];
				if(TemplateVisualEditor.ElementUnderPoint(el, mousePosition.X, mousePosition.Y, 4) && el.EditType != EditTypes.ReadOnly)
				{
					if(clickedEl == null)
					{
						clickedEl = el;
					}
					else
					{
						if(clickedEl.Order < el.Order)
						{
							clickedEl = el;
						}
					}
				}
			}
			if(clickedEl == null) 
				return;

			// A right-click always selects; a left-click toggles. A Ctrl+left-click on a selected
			// element therefore deselects it and removes it from the list.
			clickedEl.Selected = (isRightClick) || (!clickedEl.Selected);
			if(!clickedEl.Selected)		// toggle it select - deselect
			{
				m_selectedElements.Remove(clickedEl);
			}
			else
			{
				if(!m_selectedElements.Contains(clickedEl))
				{
					m_selectedElements.Add(clickedEl);
				}
				if( m_firstSelectedElement == null)
				{
					m_firstSelectedElement = clickedEl;
				}
			}
		}
		
		/// <summary>
		/// Returns the type of the element that started the selection, not of the most recent one;
		/// with no selection it returns None.
		/// </summary>
		private TmplFileElement.ElTypes GetSelectedType()
		{
			if(m_firstSelectedElement == null) return TmplFileElement.ElTypes.None;

			return  m_firstSelectedElement.Type;
		}

		/// <summary>
		/// True only when exactly one element is selected, it is a picture, and its FileName is
		/// non-empty. An empty picture placeholder does not count.
		/// </summary>
		public bool OneImageSelected()
		{
			if(m_selectedElements.Count != 1) return false;

			TmplFileElement element = (TmplFileElement)m_selectedElements[0];
			if(element.Type == TmplFileElement.ElTypes.Pic)
			{
				PicInstance instance = (PicInstance)element;
				if(instance.FileName != "")
					return true;
			}
							
			return false;
		}

		/// <summary>
		/// Returns the FileName of the first picture element in selection order, even when that
		/// name is empty. When no picture is selected, pictureName is left as the caller passed it.
		/// </summary>
		public bool IsImageSelected(ref string pictureName)
		{
			for(int i=0; i < m_selectedElements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement)m_selectedElements[i];
				if(el.Type == TmplFileElement.ElTypes.Pic)
				{
					pictureName = (el as PicInstance).FileName;
					return true;
				}
			}
			return false;
		}

		public bool IsImageSelected()
		{
			string name = string.Empty;
			return IsImageSelected(ref name);
		}

		/// <summary>
		/// True if any selected element is plain text, regardless of what else is selected.
		/// </summary>
		public bool IsTextSelected()
		{
			for(int i=0; i < m_selectedElements.Count;i++)
			{
				TmplFileElement el = (TmplFileElement)m_selectedElements[i];
				if(el.Type == TmplFileElement.ElTypes.Txt)
					return true;
			}

			return false;
		}

		public bool IsRTFTextSelected()
		{
			for(int i=0; i < m_selectedElements.Count;i++)
			{
				TmplFileElement el = (TmplFileElement)m_selectedElements[i];
				if(el.Type == TmplFileElement.ElTypes.RTFItem)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Decides whether a drop at the current mouse position may set a background, and sets
		/// layout and itemType to the part it hits. BG drags test whole item areas. Other drags,
		/// such as ImageList and PicBox from DragToBG, only hit within the 8-pixel border bands.
		/// When no branch assigns them, the ref values keep whatever the caller passed in.
		/// </summary>
		public bool GetMultipleBgItemTypeByMousePosition(int pageIndex, DragType dragType, ref BgFileElement.MultipleBgLayout layout, ref BgFileElement.MultipleBgItemType itemType)
		{
			bool ret = true;
			
			TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);

			// Without multiple-background support every drop goes to the centre item with Center
			// layout and succeeds.
			if(AllowMultipleBackground())
			{
				Point mousePoint = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
				if(dragType == DragType.BG)
				{
					if(templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
					{
						if(templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
						{
							// A centre picture template that is read-only or fixed size blocks the
							// drop: ret becomes false and the ref values are left unchanged.
							if(templateFileSingle.BgElement.Center.Template != null && templateFileSingle.BgElement.Center.Template is PicInstance)
							{
								if(templateFileSingle.BgElement.Center.Template.EditType == EditTypes.ReadOnly || templateFileSingle.BgElement.Center.Template.EditType == EditTypes.FixedSize)
								{
									ret = false;
								}
							}
							if(ret)
							{
								// Only BG drags use the left and right item rectangles with the
								// true flag. A point in neither falls back to the centre item.
								if(AllowLeftRightLayout())
								{
									if(GetBgItemRectangleLeft(true).Contains(mousePoint))
									{
										itemType = BgFileElement.MultipleBgItemType.Left;
										layout = BgFileElement.MultipleBgLayout.LeftRight;
									}
									else if(GetBgItemRectangleRight(true).Contains(mousePoint))
									{
										itemType = BgFileElement.MultipleBgItemType.Right;
										layout = BgFileElement.MultipleBgLayout.LeftRight;
									}
									else
									{
										itemType = BgFileElement.MultipleBgItemType.Center;
										layout = BgFileElement.MultipleBgLayout.Center;
									}
								}
								else
								{
									itemType = BgFileElement.MultipleBgItemType.Center;
									layout = BgFileElement.MultipleBgLayout.Center;
								}
							}
						}
						else
						{
							// The page counts as editable only if no item template is read-only or
							// fixed size; a single locked item makes editable false.
							bool editable = true;
							BgFileElement.MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
							for(int i = 0; i < bgItems.Length; i++)
							{
								if(bgItems[i].Template != null)
								{
									if(bgItems[i].Template.EditType == EditTypes.ReadOnly || bgItems[i].Template.EditType == EditTypes.FixedSize)
									{
										editable = false;
										break;
									}
								}
							}
							// On an editable page, a point anywhere in the whole-page rectangle
							// selects Center, so the per-item search is reached only for locked
							// pages or points outside that rectangle.
							if((editable) ? GetBgItemRectangleWholePage().Contains(mousePoint) : false)
							{
								itemType = BgFileElement.MultipleBgItemType.Center;
								layout = BgFileElement.MultipleBgLayout.Center;
								ret = true;
							}
							else
							{
								// If no item rectangle contains the point, ret keeps its initial
								// true and the ref values stay as passed.
								for(int i = 0; i < bgItems.Length; i++)
								{
									if(GetBgItemRectangle(bgItems, i, editable).Contains(mousePoint))
									{
										itemType = bgItems[i].ItemType;
										layout = templateFileSingle.BgElement.Layout;
										ret = true;
										break;
									}
								}
							}
						}
					}
					else
					{
						ret = true;
						itemType = BgFileElement.MultipleBgItemType.Center;
						layout = BgFileElement.MultipleBgLayout.Center;
					}
				}
				else
				{
					// Non-BG drags only register on an 8-pixel band along an edge, so dropping in
					// the interior of the page does not replace the background.
					if(templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
					{
						if(templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
						{
							if(templateFileSingle.BgElement.Center.Template != null && templateFileSingle.BgElement.Center.Template is PicInstance)
							{
								if(templateFileSingle.BgElement.Center.Template.EditType == EditTypes.ReadOnly || templateFileSingle.BgElement.Center.Template.EditType == EditTypes.FixedSize)
								{
									ret = false;
								}
							}
							if(ret)
							{
								if(AllowLeftRightLayout())
								{
									// The top and bottom bands of the whole picture box choose the
									// centre item. These are checked before the left and right
									// item rectangles.
									if( MouseOnTopBorder(m_commonData.MainForm.picDisplayedPage1.ClientRectangle, mousePoint) ||
										MouseOnBottomBorder(m_commonData.MainForm.picDisplayedPage1.ClientRectangle, mousePoint))
									{
										itemType = BgFileElement.MultipleBgItemType.Center;
										layout = BgFileElement.MultipleBgLayout.Center;
										ret = true;
									}
									else
									{
										// Only the left and right edges of each side rectangle are
										// tested here; its top and bottom are covered by the
										// picture-box check above.
										Rectangle rectangle = GetBgItemRectangleLeft(false);
										if( MouseOnLeftBorder(rectangle, mousePoint) ||
											MouseOnRightBorder(rectangle, mousePoint))
										{
											itemType = BgFileElement.MultipleBgItemType.Left;
											layout = BgFileElement.MultipleBgLayout.LeftRight;
											ret = true;
										}
										else
										{
											rectangle = GetBgItemRectangleRight(false);
											if( MouseOnLeftBorder(rectangle, mousePoint) ||
												MouseOnRightBorder(rectangle, mousePoint))
											{
												itemType = BgFileElement.MultipleBgItemType.Right;
												layout = BgFileElement.MultipleBgLayout.LeftRight;
												ret = true;
											}
											else
											{
												ret = false;
											}
										}
									}
								}
								else
								{
									if(MouseOnPicboxBorders(mousePoint, m_commonData.MainForm.picDisplayedPage1.ClientRectangle))
									{
										itemType = BgFileElement.MultipleBgItemType.Center;
										layout = BgFileElement.MultipleBgLayout.Center;
										ret = true;
									}
									else
									{
										ret = false;
									}
								}
							}
						}
						else
						{
							BgFileElement.MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
							bool editable = true;
							for(int i = 0; i < bgItems.Length; i++)
							{
								if(bgItems[i].Template != null)
								{
									if(bgItems[i].Template.EditType == EditTypes.ReadOnly || bgItems[i].Template.EditType == EditTypes.FixedSize)
									{
										editable = false;
										break;
									}
								}
							}
							for(int i = 0; i < bgItems.Length; i++)
							{
								// Locked items are skipped here, so their borders never match.
								if(bgItems[i].Template != null && (bgItems[i].Template.EditType == EditTypes.ReadOnly || bgItems[i].Template.EditType == EditTypes.FixedSize))
									continue;
								Rectangle rectangle = GetBgItemRectangle(bgItems, i, false);
								if(editable)
								{
									// On an editable page, a top or bottom band of any item
									// switches to a single Center background, while a left or
									// right band targets that item in the current layout.
									if( MouseOnTopBorder(rectangle, mousePoint) ||
										MouseOnBottomBorder(rectangle, mousePoint))
									{
										itemType = BgFileElement.MultipleBgItemType.Center;
										layout = BgFileElement.MultipleBgLayout.Center;
										ret = true;
										break;
									}
									else if( MouseOnLeftBorder(rectangle, mousePoint) ||
										MouseOnRightBorder(rectangle, mousePoint))
									{
										itemType = bgItems[i].ItemType;
										layout = templateFileSingle.BgElement.Layout;
										ret = true;
										break;
									}
								}
								else
								{
									// On a locked page, any of the four bands of an unlocked item
									// targets that item and keeps the existing layout.
									if(MouseOnPicboxBorders(mousePoint, rectangle))
									{
										itemType = bgItems[i].ItemType;
										layout = templateFileSingle.BgElement.Layout;
										ret = true;
										break;
									}
								}
							}
						}
					}
					else
					{
						ret = true;
						itemType = BgFileElement.MultipleBgItemType.Center;
						layout = BgFileElement.MultipleBgLayout.Center;
					}
				}
			}
			else
			{
				ret = true;
				itemType = BgFileElement.MultipleBgItemType.Center;
				layout = BgFileElement.MultipleBgLayout.Center;
			}

			// In the multiple-layout branches ret starts true and is only set to false explicitly,
			// so a point that hits nothing there still returns true.
			return ret;
		}

		/// <summary>
		/// Returns the type of the first background item whose rectangle (flag false) contains the
		/// point. A missing template, a non-multiple background or a point that hits nothing all
		/// give Center.
		/// </summary>
		private BgFileElement.MultipleBgItemType GetMultipleBgItemTypeByMousePosition(int pageIndex, Point mousePosition) 
		{		
			BgFileElement.MultipleBgItemType type = BgFileElement.MultipleBgItemType.Center;

			TemplateFileSingle templateFileSingle = m_commonData.PageTemplate(pageIndex);
			if(templateFileSingle != null)
			{
				if(templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
				{
					BgFileElement.MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
					for(int i = 0; i < bgItems.Length; i++)
					{
						if(GetBgItemRectangle(bgItems, i, false).Contains(mousePosition))
						{
							type = bgItems[i].ItemType;
							break;
						}
					}
				}
			}

			return type;
		}

		/// <summary>
		/// Makes the dragged image the page background. For an ImageList drag, the image is the
		/// dragged list file. For a PicBox drag, the single selected picture element is moved off
		/// the page and becomes the background.
		/// </summary>
		public void DragToBG()
		{
			string pictureName = string.Empty;
			BgFileElement.MultipleBgLayout layout;
			BgFileElement.MultipleBgItemType itemType;

			if(m_dragType == DragType.ImageList)
			{
				// Both branches resolve the file inside the album's pictures folder for the
				// current order number and do nothing if the file is not on disk.
				pictureName = Path.Combine(FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), m_draggedImageName); 
				if(File.Exists(pictureName))
				{
					layout = BgFileElement.MultipleBgLayout.Center;
					itemType = BgFileElement.MultipleBgItemType.Center;
					// layout and itemType are preset to Center because the hit test can return
					// true without assigning them.
					if(GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, m_dragType, ref layout, ref itemType))
					{
						((PageData)m_commonData.PagesData[m_commonData.Page1]).AddUndo();
						m_commonData.MainForm.m_actionsManager.SetPageBackgroundImage( pictureName, true, m_commonData.Page1, layout, itemType);
						m_commonData.MainForm.UpdateDisplayedSample();
					}
				}
			}
			else if(m_dragType == DragType.PicBox)
			{
				// A PicBox drag acts only when exactly one element is selected, and that element
				// is a PicInstance.
				if(m_selectedElements.Count == 1)
				{
					if(m_selectedElements[0] != null)
					{
						if(m_selectedElements[0] is PicInstance)
						{
							PicInstance picInstance = m_selectedElements[0] as PicInstance;
							if(picInstance.FileName != string.Empty)
							{
								// A read-only or fixed-size picture cannot be turned into a
								// background; a localized message box is shown instead.
								if(picInstance.EditType != EditTypes.ReadOnly && picInstance.EditType != EditTypes.FixedSize)
								{
									pictureName = Path.Combine(FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), picInstance.FileName); 
									if(File.Exists(pictureName))
									{
										layout = BgFileElement.MultipleBgLayout.Center;
										itemType = BgFileElement.MultipleBgItemType.Center;
										if(GetMultipleBgItemTypeByMousePosition(m_commonData.Page1, m_dragType, ref layout, ref itemType))
										{
											((PageData)m_commonData.MainForm.CommonData.PagesData[m_commonData.Page1]).AddUndo();
											((PageData)m_commonData.PagesData[m_commonData.Page1]).TemplateFileSingle.Elements.Remove(picInstance);
											// Undo is recorded before the element is removed from
											// the page template. Its usage count for this page is
											// then lowered by 1 before the background is set.
											m_commonData.MainForm.RemoveImageUsage(picInstance.FileName, 1, m_commonData.Page1);
											m_commonData.MainForm.m_actionsManager.SetPageBackgroundImage( pictureName, true, m_commonData.Page1, layout, itemType);
											m_commonData.MainForm.UpdateDisplayedSample();
										}
									}
								}
								else
								{
									CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10301), ApplicationTexts.Global.Text(13));
								}
							}
							// The selection is cleared once the selected element is a PicInstance,
							// whether or not anything was changed.
							ClearSelected();
						}
					}
				}
			}
		}

		/// <summary>
		/// Each border helper tests an 8-pixel band inside the rectangle. Rectangle.Contains
		/// includes the left and top edges and excludes the right and bottom. For a rectangle at
		/// (0,0) sized 100×50, the left band covers x 0–7 and the right band covers x 92–99.
		/// </summary>
		public bool MouseOnLeftBorder(Rectangle rectangle, Point mousePosition)
		{
			return new Rectangle(rectangle.Left, rectangle.Top, 8, rectangle.Height).Contains(mousePosition);
		}

		public bool MouseOnRightBorder(Rectangle rectangle, Point mousePosition)
		{
			return new Rectangle(rectangle.Right - 8, rectangle.Top, 8, rectangle.Height).Contains(mousePosition);
		}

		public bool MouseOnTopBorder(Rectangle rectangle, Point mousePosition)
		{
			return new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 8).Contains(mousePosition);
		}

		public bool MouseOnBottomBorder(Rectangle rectangle, Point mousePosition)
		{
			return new Rectangle(rectangle.Left, rectangle.Bottom - 8, rectangle.Width, 8).Contains(mousePosition);
		}

		/// <summary>
		/// True if the point is in any of the four bands; in a corner, two bands overlap.
		/// </summary>
		public bool MouseOnPicboxBorders(Point mousePosition, Rectangle rectangle)
		{
			return (MouseOnLeftBorder(rectangle, mousePosition) || MouseOnRightBorder(rectangle, mousePosition) || MouseOnTopBorder(rectangle, mousePosition) || MouseOnBottomBorder(rectangle, mousePosition));
		}

		/// <summary>
		/// Applies the same border hit test as the non-BG branch of
		/// GetMultipleBgItemTypeByMousePosition and returns whether an editable border is under the
		/// mouse. When graphics is non-null, it also draws a marker with a localized label around
		/// the matched area.
		/// </summary>
		private bool MouseInEditablePicboxBorders(Point mousePosition, TemplateFileSingle templateFileSingle, Graphics graphics)
		{
			// A null graphics object turns the method into a pure hit test, which is how the
			// public overload uses it.
			bool draw = graphics != null;
			if(templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
			{
				Rectangle rectangle;
				if(templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
				{
					if(templateFileSingle.BgElement.Center.Template != null && templateFileSingle.BgElement.Center.Template is PicInstance)
					{
						if(templateFileSingle.BgElement.Center.Template.EditType == EditTypes.ReadOnly || templateFileSingle.BgElement.Center.Template.EditType == EditTypes.FixedSize)
						{
							return false;
						}
					}
					// The top and bottom picture-box bands are checked before the left and right
					// rectangles, so they win at overlapping corners.
					if(AllowLeftRightLayout())
					{
						if( MouseOnTopBorder(m_commonData.MainForm.picDisplayedPage1.ClientRectangle, mousePosition) ||
							MouseOnBottomBorder(m_commonData.MainForm.picDisplayedPage1.ClientRectangle, mousePosition))
						{
							if(draw)
								DrawMarkRectangle(graphics, m_commonData.MainForm.picDisplayedPage1.ClientRectangle, ApplicationTexts.Global.Text(10908));
							return true;
						}
						else
						{
							rectangle = GetBgItemRectangleLeft(false);
							if( MouseOnLeftBorder(rectangle, mousePosition) ||
								MouseOnRightBorder(rectangle, mousePosition))
							{
								if(draw)
									DrawMarkRectangle(graphics, rectangle, ApplicationTexts.Global.Text(10906));
								return true;
							}
							else
							{
								rectangle = GetBgItemRectangleRight(false);
								if( MouseOnLeftBorder(rectangle, mousePosition) ||
									MouseOnRightBorder(rectangle, mousePosition))
								{
									if(draw)
										DrawMarkRectangle(graphics, rectangle, ApplicationTexts.Global.Text(10907));
									return true;
								}
							}
						}
					}
					else
					{
						if(MouseOnPicboxBorders(mousePosition, m_commonData.MainForm.picDisplayedPage1.ClientRectangle))
						{
							if(draw)
								DrawMarkRectangle(graphics, m_commonData.MainForm.picDisplayedPage1.ClientRectangle, ApplicationTexts.Global.Text(10908));
							return true;
						}
					}
				}
				else
				{
					// Unlike the drop test, this branch returns false when no item border matches.
					BgFileElement.MultipleBgItem[] bgItems = templateFileSingle.BgElement.GetBgItems();
					bool editable = true;
					for(int i = 0; i < bgItems.Length; i++)
					{
						if(bgItems[i].Template != null)
						{
							if(bgItems[i].Template.EditType == EditTypes.ReadOnly || bgItems[i].Template.EditType == EditTypes.FixedSize)
							{
								editable = false;
								break;
							}
						}
					}
					for(int i = 0; i < bgItems.Length; i++)
					{
						if(bgItems[i].Template != null && (bgItems[i].Template.EditType == EditTypes.ReadOnly || bgItems[i].Template.EditType == EditTypes.FixedSize))
							continue;
						rectangle = GetBgItemRectangle(bgItems, i, false);
						if(editable)
						{
							// A top or bottom band hit marks the whole picture box, not the item,
							// because it stands for a switch to a single centre background.
							if( MouseOnTopBorder(rectangle, mousePosition) ||
								MouseOnBottomBorder(rectangle, mousePosition))
							{
								if(draw)
									DrawMarkRectangle(graphics, m_commonData.MainForm.picDisplayedPage1.ClientRectangle, ApplicationTexts.Global.Text(10908));
								return true;
							}
							if( MouseOnLeftBorder(rectangle, mousePosition) ||
								MouseOnRightBorder(rectangle, mousePosition))
							{
								if(draw)
									DrawMarkRectangle(graphics, rectangle, GetBgItemText(templateFileSingle, bgItems[i].ItemType, m_commonData.AlbumData.AlbumTypeData));
								return true;
							}
						}
						else
						{
							if(MouseOnPicboxBorders(mousePosition, rectangle))
							{
								if(draw)
									DrawMarkRectangle(graphics, rectangle, GetBgItemText(templateFileSingle, bgItems[i].ItemType, m_commonData.AlbumData.AlbumTypeData));
								return true;
							}
						}
					}
				}
			}
			else
			{
				// Single backgrounds accept any of the four bands of the whole picture box.
				if(MouseOnPicboxBorders(mousePosition, m_commonData.MainForm.picDisplayedPage1.ClientRectangle))
				{
					if(draw)
						DrawMarkRectangle(graphics, m_commonData.MainForm.picDisplayedPage1.ClientRectangle, ApplicationTexts.Global.Text(10908));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hit-test-only overload; it passes null graphics so nothing is drawn.
		/// </summary>
		public bool MouseInEditablePicboxBorders(Point mousePosition, TemplateFileSingle templateFileSingle)
		{
			return MouseInEditablePicboxBorders(mousePosition, templateFileSingle, null);
		}
	}
}
