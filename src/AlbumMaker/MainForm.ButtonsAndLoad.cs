/*
 * Implements the main window's handlers for page navigation, adding and removing pages and images,
 * rotating and cropping, advanced editing, opacity dialogs, splitter dragging, and startup. Most
 * handlers first branch on m_commonData.DisplayType, because album pages and template-set pages
 * are stored and redisplayed in different ways. The index of the displayed page lives in
 * m_commonData.Page1. Selection changes in listViewAlbumPages update Page1 first and then redraw.
 * OnLoad validates resource folders and ends the process if one fails. OnShown then runs the
 * welcome dialog and dispatches to the File menu handler the user picked.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;

using CrossPlatform;
using TelbeLia;
using TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using System.Web;
using System.Collections.Generic;
using AlbumMaker.Controls;
using AlbumMaker.Utils;

namespace AlbumMaker
{
	public partial class MainForm : Form
	{
		private void btnRemovePage_Click(object sender, System.EventArgs e)
		{
			// With no page selected there is nothing to delete, so neither mode shows its
			// confirmation.
			if (listViewAlbumPages.SelectedItems.Count <= 0)
				return;
			if (m_commonData.DisplayType == DisplayTypes.Album)
			{	
				// A locked album refuses page deletion silently, before any prompt is shown.
				if (m_commonData.AlbumOrderData.LockAlbumPages)
					return;
				string textDeleteSingleAlbumPage = ApplicationTexts.Global.Text(10181);
				if (CultureSupport.ShowMessageBox(textDeleteSingleAlbumPage,
					ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// Repainting before switching to the wait cursor clears the area the message
					// box covered before the slow deletion starts.
					Refresh();
					Cursor = Cursors.WaitCursor;
					DeleteAlbumPages(listViewAlbumPages.SelectedItems);
					// After deletion the page at Page1 is redrawn and the page labels are
					// renumbered. The image list is repainted so per-image usage reflects the
					// removed pages.
					DisplayPage(m_commonData.Page1);
					UpdateAlbumPagesListViewLabels();
					listViewImages.Refresh();
					Cursor = Cursors.Default;
				}			
			}
			else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				string text = ApplicationTexts.Global.Text(10181);
				if (CultureSupport.ShowMessageBox(text, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					Refresh();
					Cursor = Cursors.WaitCursor;
					// The selection is copied into a plain list so that the template-set deletion
					// and the list-view removals below work from a fixed snapshot, even while the
					// list view itself changes.
					ArrayList sel = new ArrayList();
					for (int i = 0; i < listViewAlbumPages.SelectedItems.Count; i++)
						sel.Add(listViewAlbumPages.SelectedItems[i]);
					m_albumIo.DeleteTemplateSetPages(sel);
					for (int i = sel.Count - 1; i >= 0; i--)			// Delete in reverse order!
					{
						// Each selected item is a page index. When the snapshot is in ascending
						// order, removing from the end means no pending index is shifted by an
						// earlier removal.
						int pageIndex = (int) sel[i];
						RemoveListViewPage(pageIndex);
					}
					DisplayTemplateSet();
					UpdateTemplateSetPagesListViewLabels();
					Cursor = Cursors.Default;					
				}			
			}
		}

		private void btnEditPage_Click(object sender, System.EventArgs e)
		{
			// Editing needs at least one page. Album mode has no simple edit, so only template-set
			// pages reach the editor.
			if (listViewAlbumPages.Count <= 0)
				return;
			if (m_commonData.DisplayType == DisplayTypes.Album)
				return;
			if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				// The displayed page is saved before the editor opens so the editor works on its
				// current state. A false return from the editor skips the redraw.
				SaveTemplateSetPage(m_commonData.Page1);
				if (!AdvancedEditUtils.EditTemplateSetPage(this, m_commonData, m_commonData.Page1))
					return;
			}
			UpdateDisplayedSample();
			listViewImages.Refresh();
		}

		private bool IsPageButtonsReversed()
		{
			// Returns true exactly when the album's reading direction and the interface's
			// direction differ. For example, a right-to-left album in a left-to-right interface
			// gives true, so Next moves up the list instead of down.
			if (!m_commonData.IsAlbumRightToLeft() && !ApplicationTexts.Global.RightToLeft)
				return false;
			else if (m_commonData.IsAlbumRightToLeft() && ApplicationTexts.Global.RightToLeft)
				return false;
			return true;
		}

		private void btnPrev_Click(object sender, System.EventArgs e)
		{
			// Element selection is cleared before every navigation so that no selection carries
			// over to the newly displayed page.
			m_mouseUtils.ClearSelected();
			if (!IsPageButtonsReversed())
				listViewAlbumPages.GoUp();
			else
				listViewAlbumPages.GoDown();
		}


		private void btnNext_Click(object sender, System.EventArgs e)
		{
			m_mouseUtils.ClearSelected();
			if (!IsPageButtonsReversed())
				listViewAlbumPages.GoDown();
			else
				listViewAlbumPages.GoUp();
		}

		
		private void btnFirst_Click(object sender, System.EventArgs e)
		{
			m_mouseUtils.ClearSelected();
			if (!IsPageButtonsReversed())
				listViewAlbumPages.GoFirst();
			else
				listViewAlbumPages.GoLast();
		}


		private void btnLast_Click(object sender, System.EventArgs e)
		{
			m_mouseUtils.ClearSelected();
			if (!IsPageButtonsReversed())
				listViewAlbumPages.GoLast();
			else
				listViewAlbumPages.GoFirst();
		}

		private void btnPageForward_Click(object sender, System.EventArgs e)
		{
			// Page-moving buttons use the same direction swap as navigation, so "forward" always
			// follows the visual layout.
			if (!IsPageButtonsReversed())
				MoveForward();
			else
				MoveBackwards();
		}

		private void btnPageBackward_Click(object sender, System.EventArgs e)
		{
			if (!IsPageButtonsReversed())
				MoveBackwards();
			else
				MoveForward();
		}

		private void btnAddImages_Click(object sender, System.EventArgs e)
		{
			// The wait cursor covers the slow dialog construction and folder listing. The Shown
			// handler below turns it off once the dialog is visible.
			Application.UseWaitCursor = true;
			SelectPicturesDlg selPicDlg = new SelectPicturesDlg(m_commonData);
			// The pictures already copied into this order's album folder are passed on as existing
			// files.
			selPicDlg.ExistingFiles = Directory.GetFiles(FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number));
			selPicDlg.Shown += delegate
			                   	{
			                   		Application.UseWaitCursor = false;
			                   	};
			if (selPicDlg.ShowDialog() == DialogResult.OK)
			{
				Refresh();
				Cursor = Cursors.WaitCursor;
				List<PictureFileData> albumFiles = selPicDlg.AlbumFiles;
				// New files are sorted by adjusted file name using the culture-sensitive
				// string.CompareTo, so they enter the album in name order.
				albumFiles.Sort(delegate(PictureFileData a, PictureFileData b)
				                	{
				                		return (a.AdjustedFileName.CompareTo(b.AdjustedFileName));
				                	});
				if (m_albumIo.AddPictureFilesToAlbum(albumFiles, m_commonData.AlbumData))
				{
					// The index passed is the last newly added image. For example, 10 images
					// already listed plus 3 added gives 10 + 3 - 1 = 12, the zero-based index of
					// the final new entry.
					DisplayImagesListView(listViewImages.Count + selPicDlg.AlbumFiles.Count - 1, false);
				}
				Cursor = Cursors.Default;
			}
			selPicDlg.Dispose();
			
		}

		private void btnRemoveImages_Click(object sender, System.EventArgs e)
		{
			if (listViewImages.SelectedItems.Count <= 0)
				return;
			// Removal is saved at once, and the list view is repainted to show the updated images.
			RemoveImages(listViewImages.SelectedItems);
			SaveAlbum(false, true);
			listViewImages.Refresh();
		}
 
		private int ImageAppearances(string fileName)
		{
			// Returns the usage count of the first file whose name matches exactly, using
			// case-sensitive string equality. An unknown name returns 0.
			for (int i = 0; i < m_commonData.Files.Count; i++)
			{
				AlbumPicFileData picFileData = (AlbumPicFileData)m_commonData.Files[i];
				if (picFileData.Name == fileName)
					return picFileData.Used.Count;
			}
			return 0;
		}


		private bool SelectionImageAppearMoreThenOnce()
		{
			// Only picture elements among the clicked elements are checked. Stops at the first
			// picture whose file is used in more than one place.
			for (int i = 0; i < ClickedElements.Count; i++)
			{
				TmplFileElement element = (TmplFileElement)ClickedElements[i];
				if (element.Type == TmplFileElement.ElTypes.Pic)
				{
					PicInstance pic = (PicInstance)element;
					if (ImageAppearances(pic.FileName) > 1)
						return true;
				}
			}
			return false;
		}


		private void Rotate(bool rotateRight)
		{
			// When a selected image's file is used elsewhere, the user must confirm. Answering No
			// aborts before any change.
			if (m_editUtil.SelectedHasImage())
			{
				if (SelectionImageAppearMoreThenOnce())
				{
					string message = ApplicationTexts.Global.Text(10294);
					if (CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
					{
						return;
					}
				}
			}
			if (!CheckElementSelection())				// Rotate
				return;
			Refresh();
			Cursor = Cursors.WaitCursor;
			// A left rotation is passed as 270 degrees, that is, three quarter turns in the same
			// direction as a right turn of 90.
			ActionsManager.RotateSelected(m_mouseUtils.m_selectedElements, rotateRight ? 90 : 270);
			Cursor = Cursors.Default;
		}

		public void btnRotate_Click(object sender, System.EventArgs e)
		{
			// Only the Rotate Right menu item rotates right. Any other sender, including a toolbar
			// button, rotates left.
			Rotate(sender == miFormatRotateRight);
		}

		public void btnDeleteOpacity_Click(object server, ClickEventArgs e)
		{
			// Delete the opacity blender settings  for the displayed page
			TemplateFileSingle template = m_commonData.PageTemplate1;
			// The arguments are ignored, so callers may pass null. Only elements marked Selected
			// on the displayed page's template are reset, to a white back color and full opacity
			// of 100.
			for (int i = 0; i < template.Elements.Count; ++i)
			{
				TmplFileElement element = (TmplFileElement)template.Elements[i];
				if (!element.Selected)
					continue;
				element.BackColor = Color.White;
				element.Opacity = 100;
			}
			UpdateDisplayedSample();	// Refresh screen
		}

		private void btnCrop_Click(object sender, System.EventArgs e)
		{
			// Crop and cancel-crop do nothing unless an image is selected.
			if (!IsImageSelected())
				return;
			m_editUtil.CropClickedImage();
		}

		private void btnCancelCrop_Click(object sender, System.EventArgs e)
		{
			if (!IsImageSelected())
				return;
			m_editUtil.CancelImageCrop();
		}

		public void ShowBackgroundOpacityDialog(bool showErrorMessage)
		{
			bool hasTemplate = false;
			if (m_bgItems != null)
			{
				// The assignment inside the condition records whether a template was found, and
				// the loop stops at the first background item that has one.
				for (int i = 0; i < m_bgItems.Length; ++i)
				{
					if (hasTemplate = (m_bgItems[i].Template != null))
					{
						break;		// found a template for this template index
					}
				}
			}
			if (hasTemplate)
			{
				ShowBGOpacityDialog(m_bgItems, false);		// Run dialog
			}
			else
			{
				// With m_bgItems null or no item holding a template, the dialog is not shown. The
				// error appears only when the caller asks for it.
				if (showErrorMessage)
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10206), ApplicationTexts.Global.Text(2));
				}
			}
		}

		private void EditDisplayedAlbumPageInAdvancedMode()
		{
			if (m_commonData.PageData1.TemplateFileSingle != null)
			{
				TelbeLia.Objects.AlbumOrderData.AlbumPage page = (TelbeLia.Objects.AlbumOrderData.AlbumPage)m_commonData.AlbumData.AlbumOrderData.Pages[m_commonData.Page1];
				// A spiral or spread cover that already has both a cover color and a cover
				// material set is left alone. Advanced editing returns without doing anything.
				if (page.PageType == AlbumPageType.SpiralCover|| page.PageType == AlbumPageType.SpreadCover)
				{
					if (!string.IsNullOrEmpty(m_commonData.AlbumData.AlbumOrderData.CoverColor) && !string.IsNullOrEmpty(m_commonData.AlbumData.AlbumOrderData.CoverMaterial))
					{
						return;
					}
				}
				
				PaintEventHandler pageEvent = null;
				// The paint handler chosen here draws spread lines sized to the displayed
				// template. Covers and inner pages use different spread-line drawing, and both add
				// the margin paths for the current page type and index.
				if (GeneralUtils.IsAlbumCover(((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[m_commonData.Page1]).PageType))
					pageEvent = delegate(object sender, PaintEventArgs e)
					            	{
					            		m_commonData.PaintUtils.DrawAlbumCoverSpredLines(e.Graphics, m_commonData.AlbumData.AlbumTypeData, m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, (Control) sender);
					            		m_commonData.PaintUtils.DrawMarginPaths(e.Graphics, m_commonData.AlbumData.AlbumTypeData, GeneralUtils.GetAlbumPageType(m_commonData), GeneralUtils.GetAlbumPageIndex(m_commonData), (Control) sender);
					            	};
				else
					pageEvent = delegate(object sender, PaintEventArgs e)
					            	{
					            		m_commonData.PaintUtils.DrawAlbumPageSpredLines(e.Graphics, m_commonData.AlbumData.AlbumTypeData, m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, (Control) sender);
					            		m_commonData.PaintUtils.DrawMarginPaths(e.Graphics, m_commonData.AlbumData.AlbumTypeData, GeneralUtils.GetAlbumPageType(m_commonData), GeneralUtils.GetAlbumPageIndex(m_commonData), (Control) sender);
					            	};

				string pckPath = GeneralUtils.GetPckPath(m_commonData, m_commonData.Page1);
				string samplePath = GeneralUtils.GetSamplePath(m_commonData, m_commonData.Page1);
				string albumThumbsFolder = FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number);
				bool isSpread = m_commonData.AlbumData.TemplateSetData.BindingMethod == BindingMethodTypes.Spread;
				AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData, m_commonData.Page1);

				// Undo history is cleared before the template is written to the pck file, since
				// the page is about to be reloaded from that file.
				m_commonData.PageData1.ClearUndo();

				m_commonData.PageData1.TemplateFileSingle.SaveTemplate(pckPath, m_commonData.ConfigData.ClipartFolder);
				// Note - no need to check the return value.	

				TemplateFileSingle template1 = new TemplateFileSingle();
				// Two independent copies are read back from the same pck file. CompareTo decides
				// whether the page must be replaced.
				template1.ReadTemplate(pckPath);

				TemplateFileSingle template2 = new TemplateFileSingle();
				template2.ReadTemplate(pckPath);

				if (!template1.CompareTo(template2))
				{
					// The second copy becomes the page's template. Selection is cleared because
					// the old element objects no longer belong to the page, and each new element
					// is rechecked for print warnings.
					m_commonData.PageData1.TemplateFileSingle = template2;
					m_mouseUtils.ClearSelected();
					foreach (TmplFileElement te in m_commonData.PageData1.TemplateFileSingle.Elements)
					{
						m_commonData.PaintUtils.CheckIfShouldWarnForPrint(m_commonData.PageData1.TemplateFileSingle, m_commonData, te);
					}
					UpdateDisplayedSample();
					// Image usage is reconciled by comparing the first copy with the newly
					// installed template, and the image list is then repainted.
					CompareAndUpdateImageAppearance(template1, m_commonData.PageData1.TemplateFileSingle);
					listViewImages.Refresh();
				}
				return;
			}
		}
				
		private void btnEditAdvance_Click(object s, System.EventArgs eA)
		{
			// Album pages go through the save-and-reload path above. Template-set pages are
			// redrawn only when the editor returns true.
			if (listViewAlbumPages.Count <= 0)
				return;
			if (m_commonData.DisplayType == DisplayTypes.Album)
			{
				EditDisplayedAlbumPageInAdvancedMode();
			}
			else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				if (AdvancedEditUtils.EditTemplateSetPage(this, m_commonData, m_commonData.Page1))
				{
					UpdateDisplayedSample();
				}
			}
		}

		private void comboNumPics_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_toolBoxUtil.ChangePictureNumber();
		}



		private void btnRemoveElemOpacity_Click(object sender, System.EventArgs e)
		{
			btnDeleteOpacity_Click(null, null);
		}
		
		private void btnAddElement_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_mouseUtils.AddTextMouseDown();
		}

		private void listViewAlbumPages_SelChanged(object server, SelChangedEventArgs e)
		{
			if (listViewAlbumPages.SelectedItems.Count <= 0)
				return;
			// The first selected item is used as the page index, so Page1 follows the list
			// selection before anything is drawn. In album mode all elements are deselected first.
			m_commonData.Page1 = (int) listViewAlbumPages.SelectedItems[0];
			if (m_commonData.DisplayType == DisplayTypes.Album)
			{
				m_mouseUtils.SelectAllElements(false);
				DisplayPage(m_commonData.Page1);
			}
			else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				DisplayTemplateSetPage();
			}
		}

		private void OnPreviewCtrlSizeChanged()
		{
			// A minimized window is skipped, so layout is not recalculated for it. A negative
			// Page1 means no album page is shown and nothing is redrawn.
			if (this.WindowState == FormWindowState.Minimized)
			{
				return;
			}
			InitGUIResolution();
			if (m_commonData.DisplayType == DisplayTypes.Album)
			{
				if (m_commonData.Page1 >= 0)
				{
					DisplayPage(m_commonData.Page1);
				}
			}
			else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				DisplayTemplateSetPage();
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			// All startup work is skipped in the designer, where data and resource folders are not
			// available.
			if (!DesignMode)
			{
				try
				{
					// Texts are loaded first so that every failure message below can use them. An
					// exception here is reported but does not stop startup.
					SetApplicationTexts();
				}
				catch (Exception excep)
				{
					string msg = excep.Message;
					GeneralUtils.OnException(excep);
				}
				
				// A failed Init is fatal: the user is told, the form closes, and the process
				// exits.
				if (!this.Init())
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10136), ApplicationTexts.Global.Text(2));
					Close();
					Environment.Exit(0);
					return;
				}
				
				// The banner is aligned with the toolbar's top at the right edge of the client
				// area.
				multipleBanner.Location = new Point(ClientRectangle.Width - multipleBanner.Width, pnlMainToolbar.Top);
				multipleBanner.ShowBanners();

				string missingFile = string.Empty;
				// The high-resolution background folder is checked against the low-resolution
				// folder name. Only when validation succeeds are low-resolution backgrounds
				// created.
				if (GeneralUtils.ValidateFolderFiles(m_commonData.BackgroundHiresFolder, CommonConfigData.BG_LOWRES_FOLDER,
					ref missingFile))
				{
					m_commonData.CreateLowResBackgrounds(false);
				}
				else
				{
					// On failure the message shows three texts and the missing file, which
					// ValidateFolderFiles returns through the ref argument. Explorer opens on the
					// folder, and the process exits.
					string caption = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n", ApplicationTexts.Global.Text(53501), ApplicationTexts.Global.Text(53502), ApplicationTexts.Global.Text(53503), missingFile);
					MessageBox.Show(caption, Path.GetFileName(OsUtils.ApplicationStartup), MessageBoxButtons.OK
						, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
					TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", m_commonData.BackgroundHiresFolder, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
					GeneralUtils.ShowTxtMessage(caption);
					Environment.Exit(0);
					return;
				} 

				// The clipart folder gets the same check, message, Explorer window and exit as the
				// background folder, but the form is also closed first.
				if (!GeneralUtils.ValidateFolderFiles(m_commonData.ConfigData.ClipartFolder, ref missingFile))
				{
					string caption = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n", ApplicationTexts.Global.Text(53501), ApplicationTexts.Global.Text(53502), ApplicationTexts.Global.Text(53503), missingFile);
					MessageBox.Show(caption, Path.GetFileName(OsUtils.ApplicationStartup), MessageBoxButtons.OK
						, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
					TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero,"open","explorer.exe",m_commonData.ConfigData.ClipartFolder,null,TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
					GeneralUtils.ShowTxtMessage(caption);
					Close();
					Environment.Exit(0);
					return;
				}

				// Initiate the tools forms
				if (!m_toolBoxUtil.InitTools())
				{
					// A tool initialization failure is reported but not fatal, and startup
					// continues.
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13033) + "6", ApplicationTexts.Global.Text(2));
				}

				// The Design Background menu's items are kept as a clone, and the visible menu is
				// emptied.
				m_miDesignBackground = miDesignBG.CloneMenu();			
				miDesignBG.MenuItems.Clear();									
	
				AlbumToolbarCalculateLayout();
			}
			base.OnLoad(e);
		}


		private void m_spliterBottom_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Passing a null rectangle to ClipCursor frees the mouse from the limit set on
			// MouseDown.
			Win32Api.ClipCursor(IntPtr.Zero);	
		}


		private void m_spliterBottom_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!m_hidePnlBottom)
			{
				// While dragging, the cursor is held to the lower third of pnlMain, short of the
				// bottom by m_minHeight. For example, a height of 600 and m_minHeight of 50 limit
				// y to 400 through 550 in panel coordinates. A hidden bottom panel gets no limit.
				Rectangle rectScreen = pnlMain.RectangleToScreen(new Rectangle(
					0, 
					2 * pnlMain.ClientRectangle.Height / 3, 
					pnlMain.ClientRectangle.Width, 
					pnlMain.ClientRectangle.Height / 3 - m_minHeight)); 
				Win32Api.RECT rectLimit = new Win32Api.RECT();
				rectLimit.left = rectScreen.Left;
				rectLimit.top = rectScreen.Top;
				rectLimit.right = rectScreen.Right;
				rectLimit.bottom = rectScreen.Bottom;
				Win32Api.ClipCursor(ref rectLimit);
			}
		}

		private void m_spliterRight_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Win32Api.ClipCursor(IntPtr.Zero);	
		}

		private void m_spliterRight_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!m_hidePnlRight)
			{
				// The cursor is held to the right third of pnlMain, short of the right edge by
				// m_minWidth. For a width of 900 and m_minWidth of 60, x runs from 600 to 840.
				Rectangle rectScreen = pnlMain.RectangleToScreen(new Rectangle(
					2 * pnlMain.ClientRectangle.Width / 3, 
					0, 
					pnlMain.ClientRectangle.Width / 3 - m_minWidth, 
					pnlMain.ClientRectangle.Height)); 
				Win32Api.RECT rectLimit = new Win32Api.RECT();
				rectLimit.left = rectScreen.Left;
				rectLimit.top = rectScreen.Top;
				rectLimit.right = rectScreen.Right;
				rectLimit.bottom = rectScreen.Bottom;
				Win32Api.ClipCursor(ref rectLimit);
			}
		}

		private void m_spliterLeft_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Win32Api.ClipCursor(IntPtr.Zero);	
		}

		private void m_spliterLeft_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!m_hidePnlLeft)
			{
				// The cursor is held to the left third of pnlMain, starting at m_minWidth. For a
				// width of 900 and m_minWidth of 60, x runs from 60 to 300.
				Rectangle rectScreen = pnlMain.RectangleToScreen(new Rectangle(
					m_minWidth, 
					0, 
					pnlMain.ClientRectangle.Width / 3 - m_minWidth, 
					pnlMain.ClientRectangle.Height)); 
				Win32Api.RECT rectLimit = new Win32Api.RECT();
				rectLimit.left = rectScreen.Left;
				rectLimit.top = rectScreen.Top;
				rectLimit.right = rectScreen.Right;
				rectLimit.bottom = rectScreen.Bottom;
				Win32Api.ClipCursor(ref rectLimit);
			}
		}
		#region Private Methods

		protected override void OnShown(System.EventArgs e)
		{
			// show the welcome screen dialog
			WelcomeScreenDlg welcome = new WelcomeScreenDlg(m_commonData.IsLabUser, this);
			// The dialog gets the demo and welcome links from the local configuration and is
			// centered on the screen, not on this form.
			welcome.ShowInTaskbar = false;
			welcome.StartPosition = FormStartPosition.CenterScreen;

			welcome.DemoURL = m_commonData.LocalConfig.DemoURL;
			welcome.WelcomeURL = m_commonData.LocalConfig.WelcomeURL;
	
			Bitmap bg = null;
			// The first WelcomeScreen file in the resources folder that loads as an image is used.
			// Files that throw while loading are skipped.
			string[] files = Directory.GetFiles(m_commonData.ResourcesFolder, "WelcomeScreen.*");
			for (int iFile = 0; iFile < files.Length; ++iFile)
			{
				try
				{
					bg = AlbumOrderLoader.LoadImage(files[iFile]);
				}
				catch
				{
					bg = null;
				}
				if (bg != null)
				{
					break;
				}
			}

			// A 32-bit ARGB canvas the size of the dialog's client area is built. A loaded image
			// is stretched over a fully transparent clear. Without one, the canvas is filled with
			// the dialog's back color at full alpha.
			welcome.BackgroundImage = new Bitmap(welcome.ClientSize.Width, welcome.ClientSize.Height, PixelFormat.Format32bppArgb);
			Graphics gg = Graphics.FromImage(welcome.BackgroundImage);
			if (bg != null)
			{
				gg.Clear(Color.FromArgb(0, 255, 255, 255));
				gg.DrawImage(bg, new Rectangle(0, 0, welcome.BackgroundImage.Width, welcome.BackgroundImage.Height), 0, 0, bg.Width, bg.Height, GraphicsUnit.Pixel);
			}
			else
			{
				gg.Clear(Color.FromArgb(255, welcome.BackColor));
			}
			gg.Dispose();
			// The dialog is wrapped in an alpha-blended form built from that canvas, and the
			// wrapper is what is shown modally.
			Form destF = AlphaBlendCtrl.GetAlhpaBlendForm(welcome, (Bitmap) welcome.BackgroundImage, 100);

			// Double-clicking the main form opens the welcome link in the shell. Lab users always
			// get an empty link, so nothing opens for them.
			this.DoubleClick += delegate
			                    	{
			                    		string url = string.Empty;
			                    		if (m_commonData.IsLabUser)
			                    			url = string.Empty;
			                    		else
			                    			url = m_commonData.LocalConfig.WelcomeURL;
			                    		if (!string.IsNullOrEmpty(url))
			                    			TelbeLia.Utilities.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", url, null, null, TelbeLia.Utilities.Win32Api.Shell.SW_SHOWNORMAL);
			                    	};

			// The toolbar is disabled while the modal welcome form runs. base.OnShown runs first
			// so Shown subscribers fire before this call blocks.
			this.pnlMainToolbar.Enabled = false;
			base.OnShown(e);
			destF.ShowDialog();
			this.pnlMainToolbar.Enabled = true;
			Refresh();
			// analyze the result
			switch (welcome.Result)
			{
				// The welcome result starts a new album, opens one, or loads one through the File
				// menu handlers. Close does nothing, and Exit ends the application. Splitters are
				// set up in every case except Exit.
				case WelcomeScreenDlg.WelcomScreenDialogResult.New :
					miFileNew_Click(null, null);
					break;
				case WelcomeScreenDlg.WelcomScreenDialogResult.Open :
					miFileOpen_Click(null, null);
					break;
				case WelcomeScreenDlg.WelcomScreenDialogResult.Load :
					miFileLoad_Click(null, null);
					break;
				case WelcomeScreenDlg.WelcomScreenDialogResult.Close :
					break;
				case WelcomeScreenDlg.WelcomScreenDialogResult.Exit :
					Application.Exit();
					break;
			}
			SetSpliters();
		}
		#endregion Private Methods

		#region Event Handlers (for picture box)

		private void picDisplayedPage_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click edits a template-set page, or passes to the mouse utilities in album
			// mode.
			if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				btnEditPage_Click(null, null);
			}
			else if (m_commonData.DisplayType == DisplayTypes.Album)
			{
				m_mouseUtils.HandleDoubleClick();
			}
		}

		private void picDisplayedPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			m_mouseUtils.OnPaint(e);
		}


		private void listViewImages_MouseLeave(object sender, System.EventArgs e)
		{
			m_mouseUtils.OnLVImagesMouseLeave();
		}

		private void picDisplayedPage_MouseLeave(object sender, System.EventArgs e)
		{
			// The cursor is reset when the mouse leaves the page, and the control cursors are then
			// refreshed.
			Cursor = Cursors.Default;
			m_mouseUtils.UpdateControlCursors();
		}
		#endregion Event Handlers (for picture box)

		#region Event Handlers - Modeless Opacity Dialog

		private void opaqueDlgClose(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled so the dialog is only hidden and can be shown again. Both flags
			// and m_bgItems are reset whichever dialog closed, and focus returns to the main
			// window, enabled again (Mono leaves it disabled when a modal dialog ends by hiding).
			if (m_showOpaqueElemDlg)
				m_opaqueElementDlg.Hide();
			else if (m_showOpaqueBGDlg)
				m_opaqueBGDlg.Hide();
			m_showOpaqueElemDlg = false;
			m_showOpaqueBGDlg = false;
			m_bgItems = null;
			e.Cancel = true;
			Enabled = true;
			Activate();
		}

		private void opaqueDlgOpacityChanged(int opacity, Color back_color)
		{
			// Changes that arrive while the dialog is not marked open are ignored.
			if (!m_opaqueDialogOpen)
				return;

			bool bSomethingChanged = false;

			if (m_bgOpacity)
			{
				for (int i = 0; i < m_bgItems.Length; ++i)
				{
					if (m_bgItems[i].Template != null)
					{
						// Only background items that have a template and differ in opacity or back
						// color are updated. The sample is redrawn only when at least one item
						// changed, so repeated identical values cause no repaint.
						if ((m_bgItems[i].Template.Opacity != opacity) ||
							(m_bgItems[i].BackColor != back_color))
						{
							m_bgItems[i].Template.Opacity = opacity;
							m_bgItems[i].BackColor = back_color;

							bSomethingChanged = true;
						}
					}
				}
			}
			else
			{
				// Element opacity is handed to the actions manager, which applies the opacity and
				// back color to the elements.
				m_actionsManager.ChangeOpacity(opacity, back_color, false);
			}
			if (bSomethingChanged)
			{
				UpdateDisplayedSample();						// Refresh screen
			}
		}
		#endregion
	}
}
