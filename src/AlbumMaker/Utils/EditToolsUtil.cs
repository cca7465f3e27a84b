/*
 * Backs the album editor's editing commands and menus. It pastes design settings from a copied
 * picture or text onto selected elements or onto every page, rotates, flips, crops and clears
 * pictures, and decides which Images, Edit, Design and Format menu items are enabled. Every method
 * reads and writes shared state reached through the CommonData given to the constructor: the main
 * form's clicked elements, the mouse helper's copied and selected elements, and the current page's
 * template. Several mutating methods record an undo on the current page first and refresh the
 * displayed sample afterwards. Right-click menus are cleared and rebuilt on each right click with
 * the same enable checks as the main menus, and the clicked point is kept for handlers that run
 * after the menu closes.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using TelbeLia.Objects;

#endregion

namespace AlbumMaker.Utils
{
	/// <summary>
	/// Holds little state of its own: the shared CommonData, the last right-click point, the active
	/// barcode text dialog and the current preview handler. All other work goes through the main
	/// form reached from CommonData.
	/// </summary>
	public class EditToolsUtil
	{
		/// <summary>
		/// Shared editor state that nearly every method dereferences, so it must be set from
		/// construction onward.
		/// </summary>
		protected CommonData m_commonData = null;
		/// <summary>
		/// Barcode text dialog from the most recent barcode edit; each barcode edit replaces it
		/// with a new one.
		/// </summary>
		protected TelbeLia.Utilities.AddTextDialog m_textDlg = null;
		/// <summary>
		/// Location of the most recent right click on the displayed page. The background crop
		/// handler and the background menu read it after the menu has closed, when the event args
		/// are gone.
		/// </summary>
		private Point m_lastRightClickedPoint = new Point();
		/// <summary>
		/// Preview handler attached to the open text dialog. Storing it lets the same delegate
		/// instance be detached once the dialog closes.
		/// </summary>
		private EventHandler m_eventHandler = null;

		
		/// <summary>
		/// Keeps the given CommonData. Nothing else is set up here.
		/// </summary>
		public EditToolsUtil(CommonData commonData)
		{
			m_commonData = commonData;
		}

		/// <summary>
		/// Hands the copied text's design to the actions manager. Without allPages it does nothing
		/// unless exactly one text is selected, as reported by OneTxtSelected.
		/// </summary>
		public void PasteTextDesign( bool allPages, bool designOnly)
		{
			if ( (!m_commonData.MainForm.m_mouseUtils.OneTxtSelected) && (!allPages) )
			{
				return;
			}

			m_commonData.MainForm.ActionsManager.CopyTextDesign( m_commonData.MainForm.m_mouseUtils.CopiedTxt, allPages, designOnly);
		}

		/// <summary>
		/// True only when the copy buffer holds exactly one element and that element is text. Two
		/// copied texts, or one copied picture, give false.
		/// </summary>
		public bool IsTextCopied()
		{
			if( m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count != 1 )
				return false;
			TmplFileElement element = (TmplFileElement)m_commonData.MainForm.m_mouseUtils.m_copiedElements[0];
			if (element.Type == TmplFileElement.ElTypes.Txt)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Applies the copied picture's frame, effect, opacity, back colour and mask to the
		/// selected pictures on the current page. With allPages set, it applies them to every
		/// picture on every writable page instead. Unless designOnly is set, it also swaps in the
		/// copied file and moves the image usage counts to match.
		/// </summary>
		public void PasteDesign(bool allPages, bool designOnly, MainForm form)
		{
			// Undo is recorded only for single-page pastes; an all-pages paste adds no undo entry.
			if (!allPages)
				m_commonData.PageData1.AddUndo();

			// On a single page with a selection that is not pictures only, this branch pastes text
			// design only, and only if some text is selected.
			if( (m_commonData.MainForm.m_mouseUtils.OnlyImagesSelected == false)  && (!allPages) )
			{// paste text design if one text is selected and no images are selected
				if( m_commonData.MainForm.IsTextSelected() == true)
					m_commonData.MainForm.m_editUtil.PasteTextDesign(allPages, true);
			}
			else
			{//either one image is selected or all pages are to be pasted
				// An all-pages paste takes the text route when the copy buffer is a single text.
				// In every other case it takes the picture route below.
				if (allPages && IsTextCopied())
				{
					m_commonData.MainForm.m_editUtil.PasteTextDesign(allPages, true);
				}
				else
				{
					// With no copied picture the whole picture route is skipped, including the
					// progress display.
					if (m_commonData.MainForm.m_mouseUtils.CopiedPic == null)
						return;

					ProgressManager pm = null;
					// Progress is shown only for all-pages pastes, one step per page. pm stays
					// null otherwise, which is why every use of pm is guarded by allPages.
					if( allPages)
					{
						pm = new ProgressManager();
						pm.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.PagesData.Count, 1, TelbeLia.Utilities.ApplicationTexts.Global.Text(10251), !TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft);
					}

					for( int i = 0; i < m_commonData.PagesData.Count; i++)
					{
						if(allPages)
							pm.UpdateProgress();

						// For a single-page paste the loop still walks every page index but acts
						// only on the current page, Page1.
						if( (allPages == false) && ( i != m_commonData.Page1))
							continue;//not the right page

						TemplateFileSingle tmpl = m_commonData.PageTemplate(i);
						// Pages whose template is not writable are skipped entirely, including
						// their sample refresh.
						if( tmpl.EditType == TelbeLia.Files.EditTypes.Write)//read only albums can not be edited
						{
							for( int j = 0; j < tmpl.Elements.Count; j++)
							{
								if (tmpl.Elements[j] == null)
									continue;

								TmplFileElement element = (TmplFileElement)tmpl.Elements[j];
								// On a single page only selected pictures change. With allPages
								// every picture slot qualifies, whether or not it is selected.
								if( (element.Selected == false) && (allPages == false ))
									continue;//not the right page

								if (element.Type != TmplFileElement.ElTypes.Pic)
									continue;//no picture, no design

								PicInstance pic = (PicInstance)element;
								// Empty placeholders receive no design, even on an all-pages
								// paste.
								if( pic.FileName == "")
									continue;//no picture, no design

								// Usage is removed for the old file and added for the new one on
								// the same page i, so per-page usage counts stay balanced.
								if( designOnly == false)
								{
									form.RemoveImageUsage(pic.FileName, 1, i );
									pic.FileName = m_commonData.MainForm.m_mouseUtils.CopiedPic.FileName;
									form.AddImageUsage(pic.FileName, 1, i );
								}
								// These design fields are applied whether or not designOnly is
								// set; designOnly only decides whether the file swap above
								// happens.
								pic.FrameBorder = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorder;
								pic.FrameBorderAutoTrim = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorderAutoTrim;
								pic.FrameBorderColor = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorderColor;
								pic.FrameMethod = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameMethod;
								pic.FrameName = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameName;
								pic.Effect = m_commonData.MainForm.m_mouseUtils.CopiedPic.Effect;
								pic.Opacity = m_commonData.MainForm.m_mouseUtils.CopiedPic.Opacity;
								pic.BackColor = m_commonData.MainForm.m_mouseUtils.CopiedPic.BackColor;
								pic.Mask = m_commonData.MainForm.m_mouseUtils.CopiedPic.Mask;
							}

							// The current page refreshes the visible sample. Any other page
							// updates its stored sample from the edited template.
							if( i == m_commonData.Page1)
							{
								m_commonData.MainForm.UpdateDisplayedSample();
							}
							else
							{
								m_commonData.MainForm.UpdateSample( i, tmpl);
							}
						}
					}
					if( allPages)
						pm.CleanProgressDisplay();
				}
			}
		}

		/// <summary>
		/// Turns every selected picture on the current page by a quarter turn. A missing clicked
		/// element shows a message box and stops, an unset page (-1) stops silently, and selected
		/// non-picture elements are left as they are.
		/// </summary>
		public void RotatePic( bool rotateRight)
		{
			if (m_commonData.MainForm.ClickedElement == null)
			{
				string str = TelbeLia.Utilities.ApplicationTexts.Global.Text(10143);
				CultureSupport.ShowMessageBox(str, TelbeLia.Utilities.ApplicationTexts.Global.Text(3));
				return;
			}

			if (m_commonData.Page1 == -1)
				return;

			// The current page's template is walked directly; null slots are skipped, and so are
			// unselected elements.
			TemplateFileSingle tmpl = m_commonData.PageTemplate1;
			for( int i = 0; i < tmpl.Elements.Count; i++)
			{
				if (tmpl.Elements[i] == null)
					continue;

				TmplFileElement element = (TmplFileElement)tmpl.Elements[i];
				if (!element.Selected)
					continue;

				if( element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					RotatePic(pic, rotateRight);
				}
			}
			// The sample is refreshed once, after all selected pictures have been rotated.
			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// Keeps at most one Rotate action per picture, placed at the front of the action list and
		/// holding the total angle. Any manual crop action is removed first, so a rotated picture
		/// comes back uncropped.
		/// </summary>
		public void RotatePic( PicInstance pic, bool rotateRight)
		{
			int cropIndex = GetCropActionIndex(pic);
			if( cropIndex > -1)
			{
				pic.Actions.RemoveAt( cropIndex);
			}

			int newRotation = 0;
			int rotation = 0;
			int index = -1;
			// Only the first Rotate action found is read and later replaced; rotation stays 0 when
			// there is none.
			for( int j = 0; j < pic.Actions.Count; j++)
			{
				string action = pic.Actions[j];
				
				if (ImageAction.GetActionType( action) == "Rotate")
				{
					RotateTypes rot = RotateTypes.NONE;
					ImageAction.GetRotateParam( action, ref rot);
					rotation = GeneralUtils.GetRotateNumberFromType(rot);
					index = j;
					break;
				}
			}
			// Turning left is done as three right quarter turns. Example: an existing 270 turned
			// right gives (270 + 90) % 360 = 0; 0 turned left gives (0 + 270) % 360 = 270.
			if( rotateRight)//positive rotation
				newRotation = ( rotation + 90)% 360;
			else
				newRotation = ( rotation + 270)% 360;

			// The old Rotate action is removed before the new one is inserted. A net angle of 0
			// leaves no Rotate action at all.
			if (index > -1)
				pic.Actions.RemoveAt( index);
			if( newRotation != 0)
				pic.Actions.Insert( 0, ImageAction.GetRotateStr( GeneralUtils.GetRotateTypeFromNumber( newRotation)));
		}

		/// <summary>
		/// Sends the copied picture's frame name, border colour and border width to the actions
		/// manager, either for the selection or for all pages. Does nothing when no picture is
		/// copied.
		/// </summary>
		public void PasteFrame(bool allPages)
		{
			if ( m_commonData.MainForm.m_mouseUtils.CopiedPic == null)
				return;

			double frameBorder = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorder;
			AutoTrimTypes frameBorderAutoTrim = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorderAutoTrim;
			Color frameBorderColor = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameBorderColor;
			FrameMethod frameMethod = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameMethod;
			string frameName = m_commonData.MainForm.m_mouseUtils.CopiedPic.FrameName;
			m_commonData.MainForm.ActionsManager.SetFrame( frameName, frameBorderColor, frameBorder, allPages);
		}

		/// <summary>
		/// Same pattern as PasteFrame, applied to the effect name. Does nothing when no picture is
		/// copied.
		/// </summary>
		public void PasteEffect(bool allPages)
		{
			if (m_commonData.MainForm.m_mouseUtils.CopiedPic == null)
				return;

			m_commonData.MainForm.ActionsManager.SetEffect( m_commonData.MainForm.m_mouseUtils.CopiedPic.Effect, allPages);
		}

		/// <summary>
		/// Opacity and back colour are passed together in a single ChangeOpacity call.
		/// </summary>
		public void PasteOpacity( bool allPages)
		{
			if (m_commonData.MainForm.m_mouseUtils.CopiedPic == null)
				return;

			m_commonData.MainForm.ActionsManager.ChangeOpacity( m_commonData.MainForm.m_mouseUtils.CopiedPic.Opacity, m_commonData.MainForm.m_mouseUtils.CopiedPic.BackColor, allPages);
		}

		/// <summary>
		/// Same pattern as PasteFrame, applied to the mask.
		/// </summary>
		public void PasteMask( bool allPages)
		{
			if (m_commonData.MainForm.m_mouseUtils.CopiedPic == null)
				return;

			m_commonData.MainForm.ActionsManager.SetMask( m_commonData.MainForm.m_mouseUtils.CopiedPic.Mask, allPages);
		}

		public void PasteBG()
		{
		}
		
		/// <summary>
		/// Removes one ManualCrop action from each clicked picture that has a file and leaves its
		/// other actions in place. Texts and empty placeholders are skipped, and no undo is
		/// recorded here.
		/// </summary>
		public void CancelImageCrop()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type != TmplFileElement.ElTypes.Pic)
					continue;

				PicInstance pic = (PicInstance)element;
				if (pic.FileName == "")
					continue;

				int cropIndex = -1;
				double left = 0, top = 0, right = 0, bottom = 0;
				// Scanning backwards finds the last crop action. Only that one is removed, so a
				// picture holding two crop actions keeps the earlier one.
				for (int j = pic.Actions.Count - 1; j >= 0; j--)
				{
					string action = pic.Actions[j];
					if (ImageAction.GetActionType( action) == "ManualCrop")
					{
						cropIndex = j;
						ImageAction.GetCropParams( action, ref right, ref left, ref bottom, ref top);
						break;
					}
				}

				if (cropIndex >= 0)
					pic.Actions.RemoveAt( cropIndex);
			}

			m_commonData.MainForm.UpdateDisplayedSample();
		}

		/// <summary>
		/// A picture counts as designed when it has a frame, effect or mask name, or an opacity
		/// below 100. Null counts as not designed.
		/// </summary>
		public bool IsImageDesigned( PicInstance pic)
		{
			if (pic == null)
				return false;

			return ( ((pic.FrameName != "") || (pic.Effect != "")|| (pic.Mask != "")) || (pic.Opacity < 100));
		}

		public bool ImageHasFrame( PicInstance pic)
		{
			if (pic == null)
				return false;

			return (pic.FrameName != "");
		}

		public bool ImageHasMask( PicInstance pic)
		{
			if (pic == null)
				return false;

			return (pic.Mask != "");
		}

		public bool ImageHasEffect( PicInstance pic)
		{
			if (pic == null)
				return false;

			return (pic.Effect != "");
		}

		/// <summary>
		/// An opacity of 100 counts as no opacity change; any lower value counts as one.
		/// </summary>
		public bool ImageHasOpacity( PicInstance pic)
		{
			if (pic == null)
				return false;

			return (pic.Opacity < 100);
		}

		/// <summary>
		/// Same four-part test as IsImageDesigned; SelectedHasDesign uses this one.
		/// </summary>
		public bool ImageHasDesign( PicInstance pic)
		{
			if (pic == null)
				return false;

			return ( ((pic.FrameName != "") || (pic.Effect != "")|| (pic.Mask != "")) || (pic.Opacity < 100));
		}

		/// <summary>
		/// Returns true at the first clicked picture that has a frame. Non-picture elements are
		/// ignored, and an empty selection gives false. The mask, effect and design checks below
		/// follow the same pattern.
		/// </summary>
		public bool SelectedHasFrame()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					if (pic.FrameName != "")
						return true;
				}
			}

			return false;
		}

		public bool SelectedHasMask()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					if (pic.Mask != "")
						return true;
				}
			}

			return false;
		}

		public bool SelectedHasEffect()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					if (pic.Effect != "")
						return true;
				}
			}

			return false;		
		}

		public bool SelectedHasDesign()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					if (ImageHasDesign( pic))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Index of the first ManualCrop action in the picture's action list, or -1 if there is
		/// none. pic is dereferenced, so it must not be null.
		/// </summary>
		public int GetCropActionIndex( PicInstance pic)
		{
			for( int j = 0; j < pic.Actions.Count; j++)
			{
				string action = pic.Actions[j];
				if (ImageAction.GetActionType( action) == "ManualCrop")
					{
						return j;
					}

			}
			return -1;
		}

		/// <summary>
		/// True if any clicked picture has a ManualCrop action, as located by GetCropActionIndex.
		/// </summary>
		public bool SelectedHasCrop()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;

					int cropIndex = GetCropActionIndex(pic);
					if( cropIndex != -1)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike the other selection checks, this one reads Opacity on every clicked element, not
		/// just pictures, so a faded text also counts.
		/// </summary>
		public bool SelectedHasOpacity()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Opacity < 100) 
					return true;
			}

			return false;	
		}

		/// <summary>
		/// The assignment inside the if records whether the current element is a picture with a
		/// file, and the loop stops at the first such element. hasImage therefore ends true only if
		/// one was found; empty placeholders do not count.
		/// </summary>
		public bool SelectedHasImage()
		{
			bool hasImage = false;
			foreach (TmplFileElement element in m_commonData.MainForm.ClickedElements)
			{
				if (hasImage = element is PicInstance ? (element as PicInstance).FileName != string.Empty : false)
				{
					break;
				}
			}
			return hasImage;
		}

		/// <summary>
		/// Each element overwrites allImages, and the loop stops at the first element that is not a
		/// picture with a file. The result is true only when every clicked element passes, and
		/// false when nothing is clicked because the loop never runs.
		/// </summary>
		public bool OnlyImagesSelected()
		{
			bool allImages = false;
			foreach (TmplFileElement element in m_commonData.MainForm.ClickedElements)
			{
				if (!(allImages = element is PicInstance ? (element as PicInstance).FileName != string.Empty : false))
				{
					break;
				}
			}
			return allImages;
		}

		/// <summary>
		/// Uses reflection on each clicked element's runtime type and is true if any of them
		/// exposes a public property with the given name. Example: the Format flip item asks for
		/// "Actions", so it is offered only when some selected element's type has that property.
		/// </summary>
		public bool SelectedHasProperty(string properyName)
		{
			bool hasProperty = false;
			for (int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i++)
			{
				if (hasProperty = m_commonData.MainForm.ClickedElements[i].GetType().GetProperty(properyName) != null)
				{
					break;
				}
			}
			return hasProperty;
		}

		/// <summary>
		/// True when every clicked element is text. An empty selection also gives true.
		/// </summary>
		public bool SelectedIsText()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type != TmplFileElement.ElTypes.Txt) 
					return false;
			}

			return true;
		}

		/// <summary>
		/// ReadOnly and FixedSize both count as locked. The Format checks disable their moving and
		/// sizing items when any selected element is locked.
		/// </summary>
		public bool SelectedHasLocked()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if ((element.EditType == EditTypes.ReadOnly) ||
					(element.EditType == EditTypes.FixedSize))
				{
					return true;
				}
			}

			return false;	
		}

		/// <summary>
		/// First picture in click order, even an empty placeholder, or null if no picture is
		/// clicked.
		/// </summary>
		public PicInstance FirstSelectedImage()
		{
			for( int i = 0; i < m_commonData.MainForm.ClickedElements.Count; i ++)
			{
				TmplFileElement element = (TmplFileElement)m_commonData.MainForm.ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					return (PicInstance)element;
				}
			}

			return null;
		}

		/// <summary>
		/// True for a picture trimmed with Cut or Default. Null gives false.
		/// </summary>
		public bool EnableFit( PicInstance pic)
		{
			if (pic == null)
				return false;

			return ( (pic.Trim == AutoTrimTypes.Cut) || (pic.Trim == AutoTrimTypes.Default) );
		}

		/// <summary>
		/// True only for a picture trimmed with Pad. Null gives false.
		/// </summary>
		public bool EnableFill( PicInstance pic)
		{
			if (pic == null)
				return false;

			return ( pic.Trim == AutoTrimTypes.Pad);
		}

		/// <summary>
		/// True when the picture slot holds a file name. Null and empty placeholders give false.
		/// </summary>
		public bool PicHasImage( PicInstance pic)
		{
			if (pic == null)
				return false;

			return ( pic.FileName != "");
		}

		
		
		//flipping selected elements
		public void FlipSelectedElements(bool horizontalFlip)
		{
			// Undo is recorded whenever a page template exists, even if nothing ends up flipped.
			if (m_commonData.PageTemplate1 != null)
			{
				m_commonData.PageData1.AddUndo();

				bool something_was_flipped = false;
				foreach (TmplFileElement element in m_commonData.PageTemplate1.Elements)
				{
					if (element == null)
						continue;

					if (element.Selected)
					{
						// The actions manager reports whether each element was flipped. The sample
						// is redrawn only if at least one was.
						if (m_commonData.MainForm.m_actionsManager.FlipTemplateElement(element, horizontalFlip))
							something_was_flipped = true;
					}
				}

				if(something_was_flipped)
				{
					m_commonData.MainForm.UpdateDisplayedSample();
				}
			}
		}
		
		/// <summary>
		/// Clears the file from each selected picture on the current page but keeps the
		/// placeholder. Image usage for this page is released, actions are cleared, opacity returns
		/// to 100 and back colour to white. No undo is recorded here.
		/// </summary>
		public void DeletePicture()
		{
			TemplateFileSingle tmpl = m_commonData.PageTemplate1;
			for( int i = 0; i < tmpl.Elements.Count; i++)
			{
				if (tmpl.Elements[i] == null)
					continue;

				TmplFileElement element = (TmplFileElement)tmpl.Elements[i];
				if (!element.Selected)
					continue;

				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					String ElementName = pic.FileName;
					if (ElementName == "")
						continue;

					// The file name is released from usage before FileName is cleared, because
					// RemoveImageUsage takes that name.
					m_commonData.MainForm.RemoveImageUsage(ElementName, 1, m_commonData.Page1 );

					pic.FileName = string.Empty;
					pic.Actions.Clear();
					pic.Opacity = 100;
					pic.BackColor = System.Drawing.Color.White;
				}
			}

			m_commonData.MainForm.UpdateDisplayedSample();
			// Repaints the album image list after the usage changes.
			m_commonData.MainForm.listViewImages.Refresh();
		}

		//displays the right click menu, according to what has been right clicked
		public void DisplayRightClickMenu(MouseEventArgs e)
		{
			// Stored before the menu is built, because InitRightClickMenu and the crop background
			// handler read this point rather than the event args.
			m_lastRightClickedPoint = e.Location;

			m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.MainForm.CommonData.Page1);
			// The background item under the cursor, if any, becomes the only entry in the form's
			// background item list; without one the list is set to null.
			TelbeLia.Files.BgFileElement.MultipleBgItem bgItem = m_commonData.MainForm.m_mouseUtils.GetBackgroundItem(e.Location);
			if (bgItem != null)
				m_commonData.MainForm.m_bgItems = new TelbeLia.Files.BgFileElement.MultipleBgItem[] { bgItem };
			else
				m_commonData.MainForm.m_bgItems = null;

			// An empty selection means the background was clicked and gets the background menu;
			// otherwise the element menu is built.
			if (m_commonData.MainForm.ClickedElements.Count == 0)
				InitRightClickMenu();
			else
				InitElementRightClickMenu();

			m_commonData.MainForm.rightClickMenu.Show( m_commonData.MainForm.picDisplayedPage1, e.Location);
		}

		//displays the main Images menu (the first drop down) , also enables/disables sub menus
		public void DisplayImagesMenu()
		{
			// Each top-level item's Enabled comes from ShouldDisplayImagesMenuItem. Only enabled
			// items have their direct children evaluated, one level deep; a disabled item's
			// children keep their previous state.
			for (int i = 0; i < m_commonData.MainForm.miImages.MenuItems.Count; i++)
			{
				bool should_display = ShouldDisplayImagesMenuItem(m_commonData.MainForm.miImages.MenuItems[i]);
				m_commonData.MainForm.miImages.MenuItems[i].Enabled = should_display;
				if (!should_display)
					continue;

				MenuItem subMenu = m_commonData.MainForm.miImages.MenuItems[i];
				for (int j = 0; j < subMenu.MenuItems.Count; j++ )
				{
					MenuItem item = subMenu.MenuItems[j];
					item.Enabled = ShouldDisplayImagesMenuItem( item);
				}
			}
		}
		
		//displays the main Edit menu (the first drop down) , also enables/disables sub menus
		public void DisplayEditMenu()
		{
			// Same two-level pass as DisplayImagesMenu, using ShouldDisplayEditMenuItem.
			for (int i = 0; i < m_commonData.MainForm.miEdit.MenuItems.Count; i++)
			{
				bool should_display = ShouldDisplayEditMenuItem(m_commonData.MainForm.miEdit.MenuItems[i]);
				m_commonData.MainForm.miEdit.MenuItems[i].Enabled = should_display;
				if (!should_display)
					continue;

				MenuItem subMenu = m_commonData.MainForm.miEdit.MenuItems[i];
				for (int j = 0; j < subMenu.MenuItems.Count; j++ )
				{
					MenuItem item = subMenu.MenuItems[j];
					item.Enabled = ShouldDisplayEditMenuItem( item);
				}
			}
		}

		//displays the main Design menu (the first drop down) , also enables/disables sub menus
		public void DisplayDesignMenu()
		{
			// Same two-level pass as DisplayImagesMenu, using ShouldDisplayDesignMenuItem.
			for (int i = 0; i < m_commonData.MainForm.miDesign.MenuItems.Count; i++)
			{
				bool should_display = ShouldDisplayDesignMenuItem(m_commonData.MainForm.miDesign.MenuItems[i]);
				m_commonData.MainForm.miDesign.MenuItems[i].Enabled = should_display;
				if (!should_display)
					continue;

				MenuItem subMenu = m_commonData.MainForm.miDesign.MenuItems[i];
				for (int j = 0; j < subMenu.MenuItems.Count; j++ )
				{
					MenuItem item = subMenu.MenuItems[j];
					item.Enabled = ShouldDisplayDesignMenuItem( item);
				}
			}
		}

		public void DisplayFormatMenu()
		{
			// Same two-level pass as DisplayImagesMenu, using ShouldDisplayFormatMenuItem.
			for (int i = 0; i < m_commonData.MainForm.miFormat.MenuItems.Count; i++)
			{
				bool should_display = ShouldDisplayFormatMenuItem(m_commonData.MainForm.miFormat.MenuItems[i]);
				m_commonData.MainForm.miFormat.MenuItems[i].Enabled = should_display;
				if (!should_display)
					continue;

				MenuItem subMenu = m_commonData.MainForm.miFormat.MenuItems[i];
				for (int j = 0; j < subMenu.MenuItems.Count; j++ )
				{
					MenuItem item = subMenu.MenuItems[j];
					item.Enabled = ShouldDisplayFormatMenuItem( item);
				}
			}
		}

		//ok, big decision tree, for images menu
		//please note, that the menu items where iterated from their parent before this
		//so the menuitems that were shown were enabled in this estimation
		//otherwise, here only the irrelevant ones would be displayed after the check
		public bool ShouldDisplayImagesMenuItem( MenuItem item)
		{
			// Items are matched by reference, and any item not listed is enabled. Adding a
			// placeholder needs a writable page. Rotate and remove need at least one image
			// selected in the album list, and red-eye and colour correction need exactly one.
			if (item == m_commonData.MainForm.miImageAddPlaceHolder)
			{
				return (m_commonData.PageTemplate1.EditType == EditTypes.Write);
			}
			else if(item == m_commonData.MainForm.miImagesAlbumImagesRemoveSelected)
			{
				return (m_commonData.MainForm.listViewImages.SelectedItems.Count > 0);
			}
			else if( (item == m_commonData.MainForm.miImagesRotateLeft) ||
				(item == m_commonData.MainForm.miImagesRotateRight))
			{
				return (m_commonData.MainForm.listViewImages.SelectedItems.Count > 0);
			}
			else if( (item == m_commonData.MainForm.miFixRedEye) ||
				(item == m_commonData.MainForm.miColorCorrection))
			{
				return (m_commonData.MainForm.listViewImages.SelectedItems.Count == 1);
			}
			else
				return true;
		}

		//please note, that the menu items where iterated from their parent before this
		//so the menuitems that were shown were enabled in this estimation
		//otherwise, here only the irrelevant ones would be displayed after the check
		public bool ShouldDisplayEditMenuItem( MenuItem item)
		{
			bool single = (m_commonData.MainForm.ClickedElements.Count == 1);
			

			// Edit items are matched by case-insensitive text rather than by reference, so an item
			// cloned with CloneMenu still matches its source. The first branch whose text matches
			// decides the result.
			if (string.Compare( item.Text, m_commonData.MainForm.miEditSelAll.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return true;
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditCopyBG.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return true;
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditClearSelected.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return m_commonData.MainForm.IsImageSelected();
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditDelete.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return (m_commonData.MainForm.ClickedElements.Count > 0);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditCopy.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return (m_commonData.MainForm.ClickedElements.Count > 0);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditUndo.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return m_commonData.PageData1.CanUndo();
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditRedo.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return m_commonData.PageData1.CanRedo();
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miEditPaste.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Plain paste needs something in the copy buffer and nothing currently selected.
				return m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count>0 && m_commonData.MainForm.m_mouseUtils.m_selectedElements.Count == 0;
			}
			else if( string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllBackground.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Both background paste items depend only on a copied background item.
				return (m_commonData.MainForm.m_mouseUtils.m_copiedBgItem != null);
			}
			else if( string.Compare( item.Text, m_commonData.MainForm.miEditPasteBG.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return (m_commonData.MainForm.m_mouseUtils.m_copiedBgItem != null);
			}
			else//different from single paste
			{
				// The remaining items are paste-special entries. copiedImage and copiedTxt both
				// look only at the first copied element, so at most one of them is non-null.
				PicInstance copiedImage = null;
				if (m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count > 0)
				{
					TmplFileElement element = (TmplFileElement)m_commonData.MainForm.m_mouseUtils.m_copiedElements[0];
					if (element.Type == TmplFileElement.ElTypes.Pic)
						copiedImage = (PicInstance)m_commonData.MainForm.m_mouseUtils.m_copiedElements[0];
				}

				TxtInstance copiedTxt = null;
				if (m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count > 0)
				{
					TmplFileElement element = (TmplFileElement)m_commonData.MainForm.m_mouseUtils.m_copiedElements[0];
					if (element.Type == TmplFileElement.ElTypes.Txt)
						copiedTxt = (TxtInstance)m_commonData.MainForm.m_mouseUtils.m_copiedElements[0];
				}


				// Pasting design onto a selection needs either a selected image plus a copied
				// picture that carries design, or a selected text plus a copied text.
				bool is_image_selected = (m_commonData.MainForm.m_mouseUtils.IsImageSelected() && (IsImageDesigned(copiedImage)));
				bool is_text_selected = (m_commonData.MainForm.m_mouseUtils.IsTextSelected() && (copiedTxt != null));
				bool is_background_selected = (m_commonData.MainForm.m_mouseUtils.m_copiedBgItem != null);
				bool is_anything_to_copy = (copiedImage != null || copiedTxt != null);
				// Example: three copied pictures set copiedImage but fail this count check, so
				// paste-special-all stays off unless a background item is copied.
				is_anything_to_copy &= (m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count == 1);


				if( string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecial.Text, true, CultureInfo.InvariantCulture) == 0)
				{
					return ((is_image_selected || is_text_selected) && (m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count == 1));
				}
				else if( string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAll.Text, true, CultureInfo.InvariantCulture) == 0)
				{
					return (is_background_selected ? true : is_anything_to_copy);
				}
				else if( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialDesign.Text, true, CultureInfo.InvariantCulture) == 0) ||
							(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllDesign.Text, true, CultureInfo.InvariantCulture) == 0)) 
				{
					// The design items need only a copied picture or text, in any count.
					return ((copiedImage != null) || (copiedTxt != null));
				}
				//all other images dependent
				if (copiedImage == null)
					return false;

				// Each remaining pair of single-page and all-pages items is enabled only when the
				// copied picture has that particular design part. Unknown texts fall through to
				// false.
				if( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialFrame.Text, true, CultureInfo.InvariantCulture) == 0) ||
					(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllFrame.Text, true, CultureInfo.InvariantCulture) == 0) )
				{
					return (copiedImage.FrameName != "");
				}
				else if ( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialMask.Text, true, CultureInfo.InvariantCulture) == 0) ||
						(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllMask.Text, true, CultureInfo.InvariantCulture) == 0) )
				{
					return (copiedImage.Mask != "");
				}
				else if( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialEffect.Text, true, CultureInfo.InvariantCulture) == 0) ||
					(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllEffect.Text, true, CultureInfo.InvariantCulture) == 0) )
				{
					return (copiedImage.Effect != "");
				}
				else if( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialOpacity.Text, true, CultureInfo.InvariantCulture) == 0) ||
					(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
					return (copiedImage.Opacity < 100);
				}
				else
				{
					return false;
				}
			}
		}

		//please note, that the menu items where iterated from their parent before this
		//so the menuitems that were shown were enabled in this estimation
		//otherwise, here only the irrelevant ones would be displayed after the check
		public bool ShouldDisplayDesignMenuItem( MenuItem item)
		{
			// Structural items are matched by reference and the rest by case-insensitive text.
			// Unknown items return false, whereas the Images and Format checks default to true.
			bool single = (m_commonData.MainForm.ClickedElements.Count == 1);

			//the menu, submenus and single menu items that are always shown
			if ( (item == m_commonData.MainForm.miDesign) || 
				(item == m_commonData.MainForm.miDesignFrames) ||
				(item == m_commonData.MainForm.miDesignMasks) ||
				(item == m_commonData.MainForm.miDesignEffects) ||
				(item == m_commonData.MainForm.miDesignText) ||
				(item == m_commonData.MainForm.miDesignBG) ||
				(item == m_commonData.MainForm.miDesignBGReset) ||
				(item == m_commonData.MainForm.miDesignBGSetColor) ||
				(item == m_commonData.MainForm.miDesignTextAdd) ||
				(item == m_commonData.MainForm.miDesignClipArt) ||
				(item == m_commonData.MainForm.miDesignAddClipArt) )
			{
				// Submenu heads and entries that are always available stay enabled, so
				// DisplayDesignMenu goes on to evaluate their children.
				return true;
			}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignFramesRemove.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
			{
				
				// Removing a frame, mask or effect needs some selected picture that already has
				// it. Setting one needs a selected picture with a file and an available choice in
				// the tool box.
				return (SelectedHasFrame());
			}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignFramesSet.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return ((SelectedHasImage()) && (m_commonData.MainForm.m_toolBoxUtil.HasFrame()));
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignMasksRemove.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return (SelectedHasMask());
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignMasksSet.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return ((SelectedHasImage()) && (m_commonData.MainForm.m_toolBoxUtil.HasMask()));
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignEffectsRemove.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return (SelectedHasEffect());
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignEffectsSet.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return ((SelectedHasImage()) && (m_commonData.MainForm.m_toolBoxUtil.HasColorEffect()));
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignEffectsSetOpacity.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				// Setting opacity needs at least one selected element, of any type.
				return (m_commonData.MainForm.ClickedElements.Count > 0);
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignEffectsRemoveOpacity.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
					return SelectedHasOpacity();
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignTextSetOptions.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return (m_commonData.MainForm.IsTextSelected());
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignBGSetOpacity.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
			{
				// Background opacity needs only a current page template.
				return (m_commonData.MainForm.CommonData.PageTemplate1 != null);
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miDesignAdvanced.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
				{
				return true;
				}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
			{
				return ((SelectedHasImage()) && (m_commonData.MainForm.ClickedElements.Count == 1));
			}
			else if( string.Compare( item.Text, m_commonData.MainForm.miColorCorrection.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// The assignment inside the condition stores IsLabUser and falls back to the local
				// config flag only when it is false. Colour correction then also requires exactly
				// one clicked element and a selected picture with a file.
				bool isLabUser = false;
				if ( !( isLabUser = m_commonData.IsLabUser))
				{
					isLabUser = m_commonData.LocalConfig.AllowColorCorrection;
				}

				if ( isLabUser)
					return ((SelectedHasImage()) && (m_commonData.MainForm.ClickedElements.Count == 1));
				else
				{
					return false;
				}
			}
			else
			{
				//do not display unknown menu items
				return false;
			}
		}

		//please note, that the menu items where iterated from their parent before this
		//so the menuitems that were shown were enabled in this estimation
		//otherwise, here only the irrelevant ones would be displayed after the check
		public bool ShouldDisplayFormatMenuItem( MenuItem item)
		{
			// editable is read from the current page template, so PageTemplate1 must be non-null
			// before any Format item is checked.
			bool editable = (m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write);
				
			if (string.Compare( item.Text, m_commonData.MainForm.miFormatImageSize.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Image size needs exactly one clicked element and a selected picture that holds a
				// file.
				return (((SelectedHasImage())) && (m_commonData.MainForm.ClickedElements.Count == 1));
			}
			//miFormatFlip
			else if ( string.Compare( item.Text, m_commonData.MainForm.miFormatFlip.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Flip needs some selected element type with an Actions property, plus either a
				// writable page or a selection made only of pictures with files. So pictures on a
				// read-only page can still be flipped.
				return ((SelectedHasProperty("Actions")) && (editable || OnlyImagesSelected()));
			}
			else if ( string.Compare( item.Text, m_commonData.MainForm.miFormatCenter.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// The moving and sizing items are off when any selected element is locked or the
				// page is not writable. Their minimum counts differ: centre and rotate need one
				// element, spacing and align two, equal spacing three.
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count > 0) ) && editable);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miFormatCenterHDoublePage.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Double-page centring needs spread binding but no selection count.
				return ((!SelectedHasLocked() && (m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread))) && editable;
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miFormatSpacing.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count >= 2) ) && editable);
			}
			else if ( (string.Compare( item.Text, m_commonData.MainForm.miFormatSpacingHEqual.Text, true, CultureInfo.InvariantCulture) == 0) ||
				(string.Compare( item.Text, m_commonData.MainForm.miFormatSpacingVEqual.Text, true, CultureInfo.InvariantCulture) == 0) )
			{
				// Example: with exactly two elements selected the test 2 > 2 fails, so equal
				// spacing needs at least three.
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count > 2) ) && editable);
			}
			else if ( (string.Compare( item.Text, m_commonData.MainForm.miFormatSpacingRemoveH.Text, true, CultureInfo.InvariantCulture) == 0) ||
				(string.Compare( item.Text, m_commonData.MainForm.miFormatSpacingRemoveV.Text, true, CultureInfo.InvariantCulture) == 0) )
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count >= 2) ) && editable);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miFormatOrder.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				// Ordering needs exactly one selected element and at least one other element on
				// the page to order against.
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count == 1) && (m_commonData.PageTemplate1.Elements.Count > 1)) && editable);
			}
			else if( (string.Compare( item.Text, m_commonData.MainForm.miFormatSameSize.Text, true, CultureInfo.InvariantCulture) == 0)||
				(string.Compare( item.Text, m_commonData.MainForm.miEditPasteSpecialAllOpacity.Text, true, CultureInfo.InvariantCulture) == 0))
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count > 1) ) && editable);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miFormatRotate.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count > 0) ) && editable);
			}
			else if (string.Compare( item.Text, m_commonData.MainForm.miFormatAlign.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count >= 2) ) && editable);
			}
			else if( string.Compare( item.Text, m_commonData.MainForm.miFormatImageSizeSetAsBG.Text, true, CultureInfo.InvariantCulture) == 0)
			{
				return ( ( !SelectedHasLocked() && (m_commonData.MainForm.ClickedElements.Count == 1) && SelectedHasImage()) && editable);
			}
			else
				return true;
		}

		/// <summary>
		/// Recursively sets Enabled and Visible on each subitem from ShouldDisplayFormatMenuItem
		/// and descends only into visible ones. Returns true if any direct child is visible, which
		/// the caller uses to decide whether to add the Format menu at all.
		/// </summary>
		private bool EnableDisplayFormatMenuItems( MenuItem item)
		{
			bool visible = false;
			foreach (MenuItem subitem in item.MenuItems)
			{
				subitem.Enabled = ShouldDisplayFormatMenuItem(subitem);
				subitem.Visible =  subitem.Enabled;

				if (subitem.Visible)
				{
					EnableDisplayFormatMenuItems( subitem);
					visible = true;
				}
			}

			return visible;
		}

		#region right click menus

		//initializes the right click menu when user right clicks the empty background
		public void InitRightClickMenu()
		{
			//preinit the element static menu
			m_commonData.MainForm.rightClickMenu.MenuItems.Clear();

			// Uses the stored right-click point, so DisplayRightClickMenu must set it before
			// calling this.
			Point mouseLocation = m_lastRightClickedPoint;
			// Starts as excluded, so the background crop and flip entries are added only when the
			// page has a background that the actions manager can work on.
			bool backgroundExcluded = true;
			if(m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.MainForm.CommonData.Page1))
			{
				// The multi-part layout entry and its separator appear only when the page
				// background checks out and the layout is allowed.
				if (GeneralUtils.AllowMultiPartLayout(m_commonData))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add( ApplicationTexts.Global.Text( 56021), new EventHandler((object sender, EventArgs e )=>
					{
						m_commonData.MainForm.SetMultiPartLayoutOnCurrentAlbumPage(); 
					}
						));

					m_commonData.MainForm.rightClickMenu.MenuItems.Add( "-");
				}
				string error = string.Empty;
				// The background item under the stored point becomes the sole target. Manipulation
				// is allowed only if the actions manager accepts it; the error text it fills is
				// not shown.
				m_commonData.MainForm.m_bgItems = new TelbeLia.Files.BgFileElement.MultipleBgItem[] { m_commonData.MainForm.m_mouseUtils.GetBackgroundItem(mouseLocation) };
				backgroundExcluded = !m_commonData.MainForm.m_actionsManager.GetBackgroundImageToManipulations(m_commonData.MainForm.m_bgItems,m_commonData.MainForm.CommonData.Page1, ref error);
			}

			bool pasteItemAdded = false;
			// Plain paste is added only on writable pages, but paste-special-all below is offered
			// on read-only pages too.
			if( m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write)
			{
				if (ShouldDisplayEditMenuItem(m_commonData.MainForm.miEditPaste))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miEditPaste.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditPaste.PerformClick(); }));
					pasteItemAdded = true;
				}
			}

			if (ShouldDisplayEditMenuItem(m_commonData.MainForm.miEditPasteSpecialAll))
			{
				// A clone is used so that hiding its children leaves the main Edit menu unchanged.
				// ShouldDisplayEditMenuItem still matches the cloned items by their text.
				MenuItem menu = m_commonData.MainForm.miEditPasteSpecialAll.CloneMenu();
				foreach (var _item in menu.MenuItems)
				{
					MenuItem subMenu = (MenuItem)_item;
					subMenu.Enabled = subMenu.Visible = ShouldDisplayEditMenuItem(subMenu);
				}
				menu.Enabled = true;
				m_commonData.MainForm.rightClickMenu.MenuItems.Add(menu);
				pasteItemAdded = true;
			}

			// The separator is added only after at least one paste entry.
			if (pasteItemAdded)
			{
				m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");
			}


			// Copy background is always offered, even on read-only pages.
			m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miEditCopyBG.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditCopyBG.PerformClick(); }));

			//textdesigner:
			if( m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write)//if in read only album, do not allow editing elements
			{
				if( ShouldDisplayEditMenuItem( m_commonData.MainForm.miEditPasteBG))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add( m_commonData.MainForm.miEditPasteBG.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditPasteBG.PerformClick(); }));
				}
				m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");
				m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miDesignTextAdd.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miDesignTextAdd.PerformClick(); }));
				m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");

				// The background design submenu is merged from a clone, so the main menu keeps its
				// own items.
				m_commonData.MainForm.rightClickMenu.MergeMenu( m_commonData.MainForm.m_miDesignBackground.CloneMenu());

				if (!backgroundExcluded)
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");
					// Crop uses a named handler that reads m_lastRightClickedPoint when clicked.
					// The flip lambdas read the form's current background item list at click time.
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miFormatImageSizeCrop.Text, new EventHandler(CtxMenu_CropBackground));
					MenuItem subMenu = null;
					subMenu = m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miFormatFlip.Text);
					subMenu.MenuItems.Add(m_commonData.MainForm.miFormatFlipHorisontal.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.m_actionsManager.SetFlipOnBackground(m_commonData.MainForm.m_bgItems,m_commonData.MainForm.CommonData.Page1,true); }));//true == flip horizontal
					subMenu.MenuItems.Add(m_commonData.MainForm.miFormatFlipVertical.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.m_actionsManager.SetFlipOnBackground(m_commonData.MainForm.m_bgItems,m_commonData.MainForm.CommonData.Page1,false); }));
				}
			}
		}

		public void CtxMenu_CropBackground(object sender, System.EventArgs e)
		{
			m_commonData.MainForm.m_mouseUtils.HandleCropBGClick( m_lastRightClickedPoint);
		}

		//initializes the right click menu when user right clicks an element
		public void InitElementRightClickMenu()
		{
			//preinit the element static menu
			m_commonData.MainForm.rightClickMenu.MenuItems.Clear();

#region selected image name item

			//if user clicks it ... it should scroll to the right image in listviewImages
			string file = string.Empty;
			// A file-name entry is added only when exactly one element is selected and it is a
			// picture with a file. Clicking it selects that image in the album list and scrolls to
			// it.
			if( m_commonData.MainForm.m_mouseUtils.m_selectedElements.Count==1)
			{
				if( m_commonData.MainForm.m_mouseUtils.m_selectedElements[0] is PicInstance)
				{
					if( !string.IsNullOrEmpty( file =( m_commonData.MainForm.m_mouseUtils.m_selectedElements[0] as PicInstance).FileName))
					{
						m_commonData.MainForm.rightClickMenu.MenuItems.Add(file, new EventHandler(
						(object sender, EventArgs e)=>
						{
							if(sender is MenuItem)
							{
								MenuItem item = sender as MenuItem;
								// The file name travels in the menu item's Tag, which is set right
								// after Add returns the new item.
								if( item.Tag!=null && item.Tag is string)
								{
									string _fileName = (string)item.Tag;
									for( int i = 0; i< m_commonData.MainForm.listViewImages.ImageCount; i++)
									{
										// Matching compares only the file-name part of each list
										// path, ignoring case, and every matching image is
										// selected.
										if( string.Compare( _fileName, System.IO.Path.GetFileName( m_commonData.MainForm.listViewImages.GetImagePath( i)), true, CultureInfo.InvariantCulture)==0)
										{ //if the file matches, deselect the other images,then select and scroll to this image
											// Other selected images are deselected first, so the
											// matched image is left selected.
											for( int j = 0; j< m_commonData.MainForm.listViewImages.SelectedItems.Count; j++)
											{
												int select_item = (int)m_commonData.MainForm.listViewImages.SelectedItems[j];
												if( i !=select_item)
												{
													m_commonData.MainForm.listViewImages.SetImageSelected( select_item, false, false);
												}
											}

											m_commonData.MainForm.listViewImages.SetImageSelected( i, true, true);
											m_commonData.MainForm.listViewImages.ScrollItemToView( i);
										}
									}
								}
							}
						}
							)).Tag=file;
						m_commonData.MainForm.rightClickMenu.MenuItems.Add( "-");
					}
				}
			}
#endregion

			// Copy is offered even on read-only pages; every entry in the block below needs a
			// writable page.
			if (ShouldDisplayEditMenuItem(m_commonData.MainForm.miEditCopy))
				m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miEditCopy.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditCopy.PerformClick(); }));

			//textdesigner:
			if( m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write)//if in read only album, do not allow editing elements
			{
				if( ShouldDisplayEditMenuItem( m_commonData.MainForm.miEditPaste))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add( m_commonData.MainForm.miEditPaste.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditPaste.PerformClick(); }));
				}
				if (ShouldDisplayEditMenuItem(m_commonData.MainForm.miEditClearSelected))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miEditClearSelected.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miEditClearSelected.PerformClick(); }));
				}
				if( ShouldDisplayDesignMenuItem( m_commonData.MainForm.miDesignFramesRemove))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miDesignFramesRemove.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miDesignFramesRemove.PerformClick(); }));
				}
				if( ShouldDisplayDesignMenuItem( m_commonData.MainForm.miDesignMasksRemove))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miDesignMasksRemove.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miDesignMasksRemove.PerformClick(); }));
				}
				if( ShouldDisplayDesignMenuItem( m_commonData.MainForm.miDesignEffectsRemove))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miDesignEffectsRemove.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miDesignEffectsRemove.PerformClick(); }));
				}
				if( ShouldDisplayDesignMenuItem( m_commonData.MainForm.miDesignEffectsRemoveOpacity))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miDesignEffectsRemoveOpacity.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.miDesignEffectsRemoveOpacity.PerformClick(); }));
				}

				// The paste-special clone is added only if at least one of its children stays
				// visible, so an empty submenu never appears.
				if( m_commonData.MainForm.m_mouseUtils.m_copiedElements.Count > 0)//multiple menu items -
				{
					bool copiedElementsPaste = false;

					MenuItem menu = m_commonData.MainForm.miEditPasteSpecial.CloneMenu();
					foreach( MenuItem subItem in menu.MenuItems)
					{
						subItem.Enabled = subItem.Visible = ShouldDisplayEditMenuItem(subItem);
						if (subItem.Visible)
						{
							copiedElementsPaste = true;
						}
					}

					if(copiedElementsPaste)
					{
						m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");
						menu.Enabled = true;
						m_commonData.MainForm.rightClickMenu.MenuItems.Add(menu);
					}
				}
			}


			// The Format clone is merged only when some item survives
			// EnableDisplayFormatMenuItems. The special submenu and the red-eye entry depend on
			// that as well.
			if( m_commonData.MainForm.ClickedElements.Count > 0)
			{
				bool isLabUser = false;
				// Red-eye is offered to lab users or, failing that, when the local config allows
				// it.
				if ( !( isLabUser = m_commonData.IsLabUser))
				{
					isLabUser = m_commonData.LocalConfig.AllowRedEyeCorrection;
				}

				MenuItem formatItem =  m_commonData.MainForm.miFormat.CloneMenu();
				if( EnableDisplayFormatMenuItems( formatItem))
				{
					m_commonData.MainForm.rightClickMenu.MenuItems.Add( "-");
					formatItem.Enabled = true;
					m_commonData.MainForm.rightClickMenu.MergeMenu( formatItem);

					if(m_commonData.MainForm.CommonData.PageTemplate1.EditType == EditTypes.Write)
					{
						m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");

						// On writable pages the special submenu always holds an opacity entry.
						// Red-eye joins it only when exactly one picture is selected.
						MenuItem menu = new System.Windows.Forms.MenuItem( EffectUtils.SPECIAL);
						menu.MenuItems.Add(EffectUtils.SPECIAL_OPACITY, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.ShowElementOpacityDialog(); }));
						if( isLabUser)
						{
							if ( m_commonData.MainForm.IsImageSelected() && (m_commonData.MainForm.ClickedElements.Count == 1))//one image selected.
							{
								menu.MenuItems.Add( EffectUtils.SPECIAL_RED_EYE, new EventHandler((object sender, EventArgs e )=>{ m_commonData.MainForm.FixRedEye();}));
							}
						}


						m_commonData.MainForm.rightClickMenu.MenuItems.Add(menu);
					}
					else
					{
						// On read-only pages red-eye is added on its own at top level, under the
						// same single-picture rule.
						if( isLabUser)
						{
							if ( m_commonData.MainForm.IsImageSelected() && (m_commonData.MainForm.ClickedElements.Count == 1))//one image selected.
							{
								m_commonData.MainForm.rightClickMenu.MenuItems.Add("-");
								m_commonData.MainForm.rightClickMenu.MenuItems.Add(EffectUtils.SPECIAL_RED_EYE, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.FixRedEye(); }));
							}
						}
					}
				}
			}
			// Colour correction is checked apart from the blocks above and gets a separator only
			// if other items already precede it.
			if (ShouldDisplayDesignMenuItem(m_commonData.MainForm.miColorCorrection))
			{
				if (m_commonData.MainForm.rightClickMenu.MenuItems.Count > 0)
					m_commonData.MainForm.rightClickMenu.MenuItems.Add( "-");
				m_commonData.MainForm.rightClickMenu.MenuItems.Add(m_commonData.MainForm.miColorCorrection.Text, new EventHandler((object sender, EventArgs e) => { m_commonData.MainForm.CorrectImageColors(); }));
			}
		}

		public void EditClickedRTFText()
		{
			// The cast requires the clicked element to be an RTF text and throws for any other
			// type.
			RTFTextInstance element = (RTFTextInstance)m_commonData.MainForm.ClickedElement;
            RTFTextInstance elementOrig = element.Clone() as RTFTextInstance; //for undo management

			TelbeLia.Utilities.TextFormatDlgEx textDlgEx = TelbeLia.Utilities.TextFormatDlgEx.CreateDialog();

			textDlgEx.Database = m_commonData.DataBase;
			textDlgEx.AutoFontSize = element.AutoFont;

			textDlgEx.RTFTextBlock_CPP = element.Text;
			textDlgEx.ShowDynamicText = m_commonData.IsLabUser;
			textDlgEx.SegmentName = string.Empty;
			textDlgEx.IsAlbumEnvOnly = true;
			// Preview writes the dialog's values straight into the element and clears its preview
			// bitmap, so the sample re-renders live while the dialog is open.
			m_eventHandler =new EventHandler(
				(sender ,e) =>
            {
                element.AutoFont = textDlgEx.AutoFontSize;
                element.Text = textDlgEx.RTFTextBlock_CPP;
                element.PreviweBitmap = null;
                m_commonData.MainForm.UpdateDisplayedSample();
			}
				);
			textDlgEx.Preview += m_eventHandler;

			// Undo is recorded before the dialog opens, so it captures the state from before any
			// preview change.
			m_commonData.PageData1.AddUndo();

			if (textDlgEx.ShowDialog() == DialogResult.OK)
			{
				element.Text = textDlgEx.RTFTextBlock_CPP;
				element.AutoFont = textDlgEx.AutoFontSize;

				m_commonData.MainForm.UpdateDisplayedSample();
			}
			else
			{
				// On cancel, the clone taken before the dialog is copied back only if previews
				// changed the element, which avoids a needless redraw.
				if (! elementOrig.CompareTo(element))
				{
					element.Copy(elementOrig);
					m_commonData.MainForm.UpdateDisplayedSample();
				}
			}
			// The stored handler is detached so the dialog stops writing into the element.
			textDlgEx.Preview -= m_eventHandler;

		}
		/// <summary>
		/// Any alignment other than Left, Center or Right maps to Center.
		/// </summary>
		private HorizontalAlignment ToHorizontalAlignment(TextAlignTypes alignment)
        {
            if (alignment == TextAlignTypes.Left)
                return HorizontalAlignment.Left;
            else if (alignment == TextAlignTypes.Center)
                return HorizontalAlignment.Center;
            else if (alignment == TextAlignTypes.Right)
                return HorizontalAlignment.Right;
            else return HorizontalAlignment.Center;
        }

		/// <summary>
		/// _standart_delim is a real carriage return plus line feed, while _delim is the two
		/// characters backslash and n as they appear in stored text.
		/// </summary>
		string _standart_delim = "\r\n";
		string _delim = "\\n";
		
		/// <summary>
		/// converts arguments from database into Visual representation.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private string ToVisibleText(string source)
		{
			// Example: stored text of A, backslash, n, B comes back as A, a CRLF line break, then
			// B.
			return source.Replace(_delim , _standart_delim);
		}

		public void EditClickedText()
        {
            // Barcode texts keep their element and use the barcode dialog. Other texts are
            // converted into a new RTF text element that replaces the old one while the dialog is
            // open.
            TxtInstance element = (TxtInstance)m_commonData.MainForm.ClickedElement;

            if (element.Barcode)
            {
                // The barcode dialog allows empty text and has barcode editing enabled.
                m_textDlg = new TelbeLia.Utilities.AddTextDialog(m_commonData.DataBase, false, false, false, "");
                m_textDlg.AllowEmptyText = true;
                m_textDlg.Fonts = m_commonData.Fonts;
                m_textDlg.EnableBarcode = true;

                // Undo is recorded before the dialog receives the element, so changes the dialog
                // makes to it can be undone.
                m_commonData.PageData1.AddUndo();

                m_textDlg.m_textEl = element;
                m_commonData.MainForm.picDisplayedPage1.Invalidate();

                // On cancel nothing is restored here and the sample is not refreshed.
                if (m_textDlg.ShowDialog() != DialogResult.OK)
                    return;

                m_commonData.MainForm.UpdateDisplayedSample();
            }
            else
            {
                TemplateFileSingle tmpl = m_commonData.PageTemplate1;

				TelbeLia.Utilities.TextFormatDlgEx textDlgEx = TelbeLia.Utilities.TextFormatDlgEx.CreateDialog();
				textDlgEx.Database = m_commonData.DataBase;
				textDlgEx.ShowDynamicText = m_commonData.IsLabUser;
				textDlgEx.SegmentName = string.Empty;
				textDlgEx.IsAlbumEnvOnly = true;
				textDlgEx.AutoFontSize = element.AutoFontSize;

				// Stored line-break markers are turned into real breaks before the text, font,
				// colours and alignment are loaded into the dialog.
				textDlgEx.SetText(ToVisibleText(element.Text), element.Font, element.ForeColor, element.BackColor, ToHorizontalAlignment(element.Alignment));

				// The RTF copy takes its text from the dialog's converted RTF and its geometry,
				// opacity, rotation, edit type and order from the old element. The old element's
				// font and colours reach it only through that RTF.
				RTFTextInstance rtfTextInst = new RTFTextInstance();
				rtfTextInst.Text = textDlgEx.RTFTextBlock_CPP;
				rtfTextInst.AutoFont = textDlgEx.AutoFontSize;
				rtfTextInst.Left = element.Left;
				rtfTextInst.Top = element.Top;
				rtfTextInst.Width = element.Width;
				rtfTextInst.Height = element.Height;
				rtfTextInst.LeftReal = element.LeftReal;
				rtfTextInst.TopReal = element.TopReal;
				rtfTextInst.WidthReal = element.WidthReal;
				rtfTextInst.HeightReal = element.HeightReal;
				rtfTextInst.Opacity = element.Opacity;
				rtfTextInst.Rotate = element.Rotate;
				rtfTextInst.EditType = element.EditType;
				rtfTextInst.Order = element.Order;

				// Undo is recorded before the swap, so it holds the original plain text element.
				m_commonData.PageData1.AddUndo();

				// The swap happens before the dialog opens so that previews render the RTF
				// element. Add places it at the end of the element list, while Order is copied
				// from the old element.
				tmpl.Elements.Remove(element);
				tmpl.Elements.Add(rtfTextInst);

				bool hasUpdate = false;
				m_eventHandler = new EventHandler(
					(sender, e) =>
					{
						// hasUpdate records that a preview changed the displayed sample, so a
						// cancel knows whether to redraw.
						hasUpdate = true;
						rtfTextInst.AutoFont = textDlgEx.AutoFontSize;
						rtfTextInst.Text = textDlgEx.RTFTextBlock_CPP;
						m_commonData.MainForm.UpdateDisplayedSample();
					}
					);

				textDlgEx.Preview += m_eventHandler;

                if (textDlgEx.ShowDialog() == DialogResult.OK)
                {
					rtfTextInst.AutoFont = textDlgEx.AutoFontSize;
					rtfTextInst.Text = textDlgEx.RTFTextBlock_CPP;

                	m_commonData.MainForm.UpdateDisplayedSample();
                }
                else
                {
                	// On cancel the old element is put back, and the sample is redrawn only if a
                	// preview had changed it.
                	tmpl.Elements.Remove(rtfTextInst);
                	tmpl.Elements.Add(element);
                	if (hasUpdate)
                		m_commonData.MainForm.UpdateDisplayedSample();
                }

				textDlgEx.Preview -= m_eventHandler;
			}
        }

		//HACK - do not subscribe to the loading / caching methods of the mainform - as they leave the image open for usage in the picture (where we don't want a handle to be open)
		private System.Drawing.Image LoadImage(string imagePath)
		{
			// Returns a bitmap copy detached from the file, or null for an empty path, a missing
			// file or any load failure.
			System.Drawing.Image image = null;

			if (!string.IsNullOrEmpty(imagePath))
			{
				if (System.IO.File.Exists(imagePath))
				{
					System.IO.FileStream fs = null;
					try
					{
						// The decoded image is disposed right after being copied into a new
						// Bitmap, so the returned image does not depend on the stream closed
						// below.
						using (Image loaded = Image.FromStream(fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read)))//restrict sharing: no writing allowed
							image = new Bitmap(loaded);
					}
					catch
					{
						image = null;
					}
					finally
					{
						// The stream is closed on success and on failure alike.
						if(fs !=null)
						{
							fs.Close();
							fs.Dispose();
						}
					}
				}
			}
			return image;
		}

		public void CropClickedImage()
		{
			//undefined what to do when multiple elements are selected
			if (m_commonData.MainForm.ClickedElement is PicInstance)
			{
				// Only a clicked picture that holds a file is cropped. The dialog works on the
				// file of that name in the order's album thumbs folder, and a missing file does
				// nothing.
				PicInstance pic = m_commonData.MainForm.ClickedElement as PicInstance;
				if (pic.FileName != string.Empty)
				{	
					String orgname = System.IO.Path.Combine(FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number), pic.FileName);
					
					if (System.IO.File.Exists(orgname))
					{
						double oldright = 0, oldtop = 0, oldleft = 0, oldbottom = 0;
						bool oldhorizontalFlip = false, oldverticalFlip = false;

						// Default trim is handled the same as Cut.
						AutoTrimTypes autoTrim = pic.Trim == AutoTrimTypes.Default ? AutoTrimTypes.Cut : pic.Trim;

						int cropIndex = -1;
						// Every action is scanned. Crop values are kept from the last action that
						// yields them and scaled from percent to fractions; for example, 25
						// becomes 0.25.
						for (int j = 0; j < pic.Actions.Count; j++)
						{
							string action = pic.Actions[j];
							if ( ImageAction.GetCropParams(action, ref oldleft, ref oldtop, ref oldright, ref oldbottom))
							{
								cropIndex = j;
								//convert to percent from 0-100scale to 0-1
								oldright = oldright / 100;
								oldleft = oldleft / 100;
								oldtop = oldtop / 100;
								oldbottom = oldbottom / 100;
							}

							//horizontal and vertical flip
							ImageAction.GetFlipParam( action, ref oldhorizontalFlip, ref oldverticalFlip);
						}

						// A crop found later in the list is moved to the front and rewritten in
						// percent rounded to two places. cropIndex becomes 0, so a later removal
						// targets the moved entry; a crop already at index 0 stays where it is.
						if (cropIndex > 0)
						{//the crop should be the first action
							pic.Actions.RemoveAt(cropIndex);
							pic.Actions.Insert(cropIndex = 0, ImageAction.GetManualCropStr(Math.Round(100 * oldleft, 2), Math.Round(100 * oldtop, 2), Math.Round(100 * oldright, 2), Math.Round(100 * oldbottom, 2)));
						}

						System.Drawing.Image originalImage = LoadImage(orgname);
						// Nothing is changed and no undo is recorded if the file cannot be loaded.
						if (originalImage == null)
							return;

						// For Cut trim, the crop is widened so the visible area matches the
						// placeholder's aspect ratio before the dialog opens. It stays centred
						// because half of the excess is added to each side.
						if (autoTrim == AutoTrimTypes.Cut)
						{
							//calculate "uncropped" values
							int width = (int)(originalImage.Width * (1 - oldright - oldleft));
							int height = (int)(originalImage.Height * (1 - oldtop - oldbottom));

							// Example: a 1000 by 800 image with no crop in a 10 by 5 placeholder
							// gives 0.8 > 0.5. Height becomes 500, diff is 150, and top and bottom
							// each grow by 150/800 = 0.1875.
							if (((double)height / (double)width) > (pic.HeightReal / pic.WidthReal))
							{ //we have higher cut value than the image's proportions
								int newHeight = height;
								height = (int)(width * (pic.HeightReal / pic.WidthReal));
								int diff = (newHeight - height) / 2;

								oldtop = oldtop + (double)diff / (double)originalImage.Height;
								oldbottom = oldbottom + (double)diff / (double)originalImage.Height;
							}
							else
							{ //image is longer than the size proportions
								int newWidth = width;
								// Example: a 1000 by 800 image in a 4 by 5 placeholder gives 0.8 <
								// 1.25. Width becomes (int)(800 / 1.25) = 640, diff is 180, and
								// left and right each grow by 0.18.
								width = (int)(height / (pic.HeightReal / pic.WidthReal));

								int diff = (newWidth - width) / 2;

								oldleft = oldleft + (double)diff / (double)originalImage.Width;
								oldright = oldright + (double)diff / (double)originalImage.Width;
							}
						}


						// The dialog receives the edge fractions as floats, along with the flip
						// state found above.
						ManualCropDlg dlg = new ManualCropDlg(originalImage, (float)oldleft, (float)oldtop, (float)oldright, (float)oldbottom, oldhorizontalFlip, oldverticalFlip);
						dlg.PicturePlaceHolderSize = new System.Drawing.SizeF((float)pic.WidthReal, (float)pic.HeightReal);
						dlg.PictureAutoTrim = autoTrim;
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							// Undo is recorded on OK even when the crop ends up unchanged.
							m_commonData.PageData1.AddUndo();

							// Only a move of more than 0.01, one percent of the image side, on any
							// edge counts as a new crop. Smaller moves are discarded.
							if ((Math.Abs(dlg.CropLeft - oldleft) > 0.01 || Math.Abs(dlg.CropTop - oldtop) > 0.01 ||
								Math.Abs(dlg.CropRight - oldright) > 0.01 || Math.Abs(dlg.CropBottom - oldbottom) > 0.01)
								)
							{

								// The old crop action, now at index 0 if it was moved, is replaced
								// by the new one at the front.
								if (!(cropIndex == -1))
									pic.Actions.RemoveAt(cropIndex);
								pic.Actions.Insert(0, ImageAction.GetManualCropStr(Math.Round((double)(100f * dlg.CropLeft), 2), Math.Round((double)(100f * dlg.CropTop), 2), Math.Round((double)(100f * dlg.CropRight), 2), Math.Round((double)(100f * dlg.CropBottom), 2)));
								
								// Print-quality checking runs against the newly cropped picture on
								// the current page.
								m_commonData.PaintUtils.CheckIfShouldWarnForPrint(m_commonData.PageTemplate1, m_commonData, pic);

								m_commonData.MainForm.UpdateDisplayedSample();
							}
						}
						// The dialog and the loaded bitmap are disposed after both OK and cancel;
						// the early return above happens before either exists.
						dlg.Dispose();
						originalImage.Dispose();
					}
				}
			}
		}
        #endregion
    }
}
