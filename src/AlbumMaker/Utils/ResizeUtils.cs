/*
 * Copies, renames, deletes and resizes template sets and album orders on disk, scaling the page
 * template (.pck) files they hold to new dimensions. Template sets live under
 * ConfigData.TemplateSetFolder with one subfolder per page, and album orders live under
 * LocalConfig.BaseFolder with one folder per order number. Resizing runs from the path-based
 * ResizePCK, which loads a TemplateFileSingle, through the in-memory ResizePCK, which works out
 * scale factors and centering offsets, down to ResizeElement for each element; the file is then
 * saved in place. DuplicateAlbum copies the pages it keeps and resizes each one, copies the
 * pictures folder, then calls HandleAlbumCovers and AddAlbumCovers to insert cover pages taken
 * from the target template set before it writes the order. AddSpreadCover and AddTemplateSetPage
 * build a new cover page inside a template set and insert it at the position PageLocation picks.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using CrossPlatform;


using TelbeLia.Utilities;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Controls;
using ObdeVan;

namespace AlbumMaker.Utils
{
	/// <summary>
	/// Folder locations come from the CommonData passed to the constructor, apart from the startup
	/// folder that AddHalfPageBitmap copies its bitmap from.
	/// </summary>
	public class ResizeUtils
	{
		protected CommonData m_commonData = null;
		protected AlbumMakerIO m_albumIO = null;
		/// <summary>
		/// Passed to AddPicInSpreadMiddle when a spread cover is built; when true the default
		/// picture goes on the right half of the spread.
		/// </summary>
		protected bool m_rightToLeft = false;

		public ResizeUtils(CommonData commonData)
		{
			m_commonData = commonData;
			// The AlbumMakerIO is used only by DuplicateAlbum, to get a fresh order number.
			m_albumIO = new AlbumMakerIO(m_commonData);
		}

		/// <summary>
		/// Writes a renamed copy of the set data, then copies the files of each page folder from
		/// the old set folder into a folder of the same page name under the new set. The first
		/// directory or copy failure shows a message and returns null; otherwise the new
		/// FileTemplateSet is returned.
		/// </summary>
		public FileTemplateSet DuplicateTemplateSet(TemplateSetData tsData, string newTSName)
		{
			FileTemplateSet fileTS = new FileTemplateSet();

			// The copy carries the new name, so tsData.Name still gives the source folder used
			// below.
			fileTS.TemplateSet = new TemplateSetData(tsData);
			fileTS.TemplateSet.Name = newTSName;
			fileTS.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, newTSName);

			string oldTSFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, tsData.Name);
			string newTSFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, fileTS.TemplateSet.Name);

			for (int i = 0; i < tsData.Pages.Count; i++)
			{
				TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[i];
				string oldPageFolder = Path.Combine(oldTSFolder, page.Name);
				string newPageFolder = Path.Combine(newTSFolder, page.Name);

				// CreateDirectory does not fail when the folder already exists.
				try { Directory.CreateDirectory(newPageFolder); }
				catch
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10036), //"One of the file operations has failed. The operation will be canceled",
													ApplicationTexts.Global.Text(2) //"Error"
													);
					return null;
				}
				// Only files directly in the page folder are copied; subfolders are not.
				string[] filesInDir = Directory.GetFiles(oldPageFolder);
				for (int j = 0; j < filesInDir.Length; j++)
				{
					string destFileName = Path.Combine(newPageFolder, Path.GetFileName(filesInDir[j])); //dest file
					try
					{
						// File.Copy without the overwrite flag throws when the destination exists,
						// so an existing file counts as a failure.
						File.Copy(filesInDir[j], destFileName);
					}
					catch
					{
						CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10036), //"One of the file operations has failed. The operation will be canceled",
													ApplicationTexts.Global.Text(2) //"Error"
													);
						return null;
					}
				}
			}

			return fileTS;
		}

		/// <summary>
		/// Works like DuplicateTemplateSet, but the new set gets the new size, each copied .pck is
		/// scaled from the source set size to the new size, and the sample image of each page is
		/// rebuilt from that page's main template. Any failure returns null.
		/// </summary>
		public FileTemplateSet DuplicateAndResizeTemplateSet(TemplateSetData tsData, string newTSName,
				double newWidth, double newHeight, TSResizeType resizeType)
		{
			FileTemplateSet fileTS = new FileTemplateSet();

			fileTS.TemplateSet = new TemplateSetData(tsData);
			fileTS.TemplateSet.Name = newTSName;
			fileTS.TemplateSet.SizeX = newWidth;
			fileTS.TemplateSet.SizeY = newHeight;
			fileTS.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, newTSName);

			string oldTSFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, tsData.Name);
			string newTSFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, fileTS.TemplateSet.Name);

			for (int i = 0; i < tsData.Pages.Count; i++)
			{
				TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[i];
				string oldPageFolder = Path.Combine(oldTSFolder, page.Name);
				string newPageFolder = Path.Combine(newTSFolder, page.Name);

				try { Directory.CreateDirectory(newPageFolder); }
				catch
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10036), //"One of the file operations has failed. The operation will be canceled",
													ApplicationTexts.Global.Text(2) //"Error"
													);
					return null;
				}
				string[] filesInDir = Directory.GetFiles(oldPageFolder);
				for (int j = 0; j < filesInDir.Length; j++)
				{
					string destFileName = Path.Combine(newPageFolder, Path.GetFileName(filesInDir[j])); //dest file
					try
					{
						File.Copy(filesInDir[j], destFileName);
					}
					catch (Exception e)
					{
                        Console.WriteLine( e.Message);
						CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10036), //"One of the file operations has failed. The operation will be canceled",
													ApplicationTexts.Global.Text(2) //"Error"
													);
						return null;
					}
					// ToUpper makes the match case-insensitive. Only the copy is rewritten; the
					// source file is left as it was.
					if (Path.GetExtension(destFileName).ToUpper() == ".PCK")
					{
						// The factors come from the set sizes. For example, a 20x30 set resized to
						// 40x30 scales widths by 2 and heights by 1.
						if (!ResizePCK(tsData.SizeX, tsData.SizeY, newWidth, newHeight, destFileName, resizeType))
						{
							CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10036), //"One of the file operations has failed. The operation will be canceled",
														ApplicationTexts.Global.Text(2) //"Error"
														);
							return null;
						}
					}
				}
				// The page's main template is named after the page with PCK_EXT, and its sample
				// sits in the same folder under SAMPLE_FILE_NAME.
				string sampleFileName = newPageFolder + OsUtils.DirSepStr + GeneralUtils.SAMPLE_FILE_NAME;
				string pckFileName = newPageFolder + OsUtils.DirSepStr + page.Name + CommonData.PCK_EXT;

				TemplateFileSingle fileTmpl = new TemplateFileSingle();
				fileTmpl.ReadTemplate(pckFileName);
				TelbeLia.Utilities.SampleImageData data = new TelbeLia.Utilities.SampleImageData();
				data.m_commonData = m_commonData.ConfigData;
				// The sample image is limited to the display's maximum width and height.
				data.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);
				data.m_pck = pckFileName;
				data.m_sampleFileName = sampleFileName;
				data.m_tmpl = fileTmpl;
				data.m_redirectThumbs = false;
				data.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
				data.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
                // The database handle is passed only when a database is open.
                if (m_commonData.DataBase != null)
                    data.m_dataBase = m_commonData.DataBase.Handle;
				// Unlike the copy failures, a failed sample creation returns null without showing
				// a message.
				if (!TemplateMakerUtils.CreateSampleImageFile(data))
				{
					return null;
				}
			}

			return fileTS;
		}

		/// <summary>
		/// Middle pages are kept in every case; any other page type is kept only when the binding
		/// has not changed. typeData is not read.
		/// </summary>
		private bool ShouldCopy(bool bindChanged, AlbumPageType pageType, AlbumTypeData typeData)
		{
			if (pageType == AlbumPageType.Middle) return true;

			//no other page should be copied if binding changed!
			if (bindChanged && pageType != AlbumPageType.Middle) return false;

			return true;
		}

		/// <summary>
		/// Scales a loaded template from origW x origH to newW x newH. With PlaceInCenter or
		/// KeepImgProp, the smaller factor also gives an offset that centers the content along the
		/// other axis. Each element is then passed to ResizeElement and its real geometry pushed
		/// into GL_PageMem. Any exception is recorded with Tracer.SetLastError and gives false.
		/// </summary>
		public bool ResizePCK(double origW, double origH, double newW, double newH,
						TemplateFileSingle templateFileSingle, TSResizeType resizeType)
		{
			bool success = true;

			try
			{
				// These are doubles, so an orig size of zero gives infinite factors instead of an
				// exception.
				double propX = newW / origW;
				double propY = newH / origH;
				double leftOffset = 0;
				double topOffset = 0;

				if ((resizeType == TSResizeType.PlaceInCenter) || (resizeType == TSResizeType.KeepImgProp))
				{
					// Example: template SizeX 20, newW 40, propX 2, propY 1 gives leftOffset |40 -
					// 1*20| / 2 = 10, centering the width-20 content. Equal factors leave both
					// offsets at zero.
					if (propY < propX)
					{
						leftOffset = Math.Abs((newW - propY * templateFileSingle.SizeX) / 2);
					}
					if (propX < propY)
					{
						topOffset = Math.Abs((newH - propX * templateFileSingle.SizeY) / 2);
					}
				}
				// The page itself is always stretched by both factors; only elements take the
				// uniform factor in the centering modes.
				templateFileSingle.SizeX *= propX;
				templateFileSingle.SizeY *= propY;
				XCode.SetPageSize(templateFileSingle.GL_PageMem, templateFileSingle.SizeX, templateFileSingle.SizeY);
				ArrayList arr = templateFileSingle.Elements;

				for (int i = 0; i < arr.Count; i++)
				{
					TmplFileElement el = (TmplFileElement)arr[i];
					// Null entries are skipped but still use up an index, so i stays the element's
					// position in Elements.
					if (el == null) continue;

					// A failed element stops the loop; the error is already logged by
					// ResizeElement.
					if (!ResizeElement(el, propX, propY, resizeType, leftOffset, topOffset))
						return false;

					// The element's position in Elements is used as its index in GL_PageMem, after
					// ResizeElement has updated the real values.
					XCode.ResizeElement(templateFileSingle.GL_PageMem, i, el.LeftReal, el.TopReal, el.WidthReal, el.HeightReal);
				}
			}
			catch (Exception e)
			{
				CrossPlatform.Tracer.SetLastError(e.ToString());
				success = false;
			}
			return success;
		}

		/// <summary>
		/// this function is important if the album is type of spread (for the dynamic spine)
		/// </summary>
		public bool ResizeDynamicCoverPCK(AlbumTypeData srcAlbum, AlbumTypeData dstAlbum, int pagesCount, string path, TSResizeType resizeType)
		{
			// success is set in turn by the file check, the read and the save, and only these
			// decide the return value; the results of ResizePCK and MakeDynamicAlbumCover are not
			// checked. The cover is always stretched with StretchAll to the target printed cover
			// size.
			bool success = false;
			if (success = File.Exists(path))
			{
				TemplateFileSingle templateFileSingle = new TemplateFileSingle();
				if (success = templateFileSingle.ReadTemplate(path))
				{
					// Spine text is removed before the stretch so that it is not scaled along with
					// the rest of the cover.
					XCode.RemoveSpineTextIfExists(templateFileSingle.GL_PageMem);
					ResizePCK(srcAlbum.PrintedCoverSizeX, srcAlbum.PrintedCoverSizeY, 
						dstAlbum.PrintedCoverSizeX, dstAlbum.PrintedCoverSizeY, templateFileSingle, TSResizeType.StretchAll);

					
					// Values below 0.0001 count as zero, so the spine is rebuilt only when the
					// target has a page thickness or a minimum spine width.
					if (dstAlbum.PrintData.PageThickness >= 0.0001 || dstAlbum.PrintData.MinSplineWidth >= 0.0001)
					{						
						string autoSpineText = ApplicationTexts.Global.Text(963);
						Font autoSpineFont = new Font("Arial",25);
						Color autoSpineTextColor = Color.Gray;
						
						// The spine is sized from pagesCount and the target's thickness data. The
						// auto text (text 963 in gray Arial 25) is used only when SpineAutoText is
						// not None, and folding comes from the source album.
						if (templateFileSingle.MakeDynamicAlbumCover(dstAlbum.PrintedCoverSizeX, dstAlbum.PrintedCoverSizeY,	pagesCount,
							dstAlbum.PrintData.PageThickness, dstAlbum.PrintData.CoverThickness, dstAlbum.PrintData.MinSplineWidth,
							dstAlbum.SpineAutoText != AlbumTypeData.SpineAutoTextType.None, autoSpineText, autoSpineFont, autoSpineTextColor,
							dstAlbum.DynamicSpineRotate, srcAlbum.CoverFoldingTop, srcAlbum.CoverFoldingBottom))
						{
						}
					}
					success = templateFileSingle.SaveTemplate(path, m_commonData.ConfigData.ClipartFolder);
				}
				// ClosePage runs whether or not the read succeeded.
				templateFileSingle.ClosePage();
			}
			return success;
		}

		/// <summary>
		/// Loads the .pck at path, scales it and saves it over the same path. It returns false when
		/// the file is missing, the read fails, the resize fails or the save fails; the &amp;&amp;
		/// skips the save after a failed resize.
		/// </summary>
		public bool ResizePCK(double origW, double origH, double newW, double newH, string path, TSResizeType resizeType)
		{
			bool success = false;

			if (success = File.Exists(path))
			{
				TemplateFileSingle templateFileSingle = new TemplateFileSingle();
				if (success = templateFileSingle.ReadTemplate(path))
				{
					success = ResizePCK(origW, origH, newW, newH, templateFileSingle, resizeType);
					success = success && templateFileSingle.SaveTemplate(path, m_commonData.ConfigData.ClipartFolder);
				}
				templateFileSingle.ClosePage();
			}
			return success;
		}

		/// <summary>
		/// Applies the factors to one element. StretchAll uses propX and propY as given;
		/// KeepImgProp uses the smaller factor only for Bmp, Stamp and Pic elements; PlaceInCenter
		/// uses it for all elements. stage records how far the code got, for the error log.
		/// </summary>
		protected bool ResizeElement(TmplFileElement elem, double propX, double propY, TSResizeType resizeType, double leftOffset, double topOffset)
		{
			int stage = 0;
			try
			{
				double realProp = Math.Min(propX, propY);
				stage++;

				if (resizeType == TSResizeType.KeepImgProp)
				{
					//resize images, stamps and pictures using the same factor
					stage = 5;
					if (elem.Type == TmplFileElement.ElTypes.Bmp ||
						elem.Type == TmplFileElement.ElTypes.Stamp ||
						elem.Type == TmplFileElement.ElTypes.Pic)
						propX = propY = realProp;
				}
				else if (resizeType == TSResizeType.PlaceInCenter)
				{
					//place new album in the center of the template
					stage = 20;
					propX = propY = realProp;
				}

				// make xml elements props
				stage++;
				// The integer fields are truncated after scaling. Example: Left 33, propX 1.5 and
				// leftOffset 10 give 59.5, stored as 59.
				elem.Width = (int)(elem.Width * propX);
				elem.Height = (int)(elem.Height * propY);
				elem.Left = (int)(elem.Left * propX + leftOffset);
				elem.Top = (int)(elem.Top * propY + topOffset);

				// make C++ elements props
				elem.WidthReal *= propX;
				elem.HeightReal *= propY;
				elem.TopReal = elem.TopReal * propY + topOffset;
				elem.LeftReal = elem.LeftReal * propX + leftOffset;

				stage++;
				if (elem.Type == TmplFileElement.ElTypes.Txt)
				{
						//copy the font and resize it to have the same behavior as the C++ code:
						stage = 10;
						TxtInstance txtEl = (TxtInstance)elem;
						// Text is scaled by the smaller factor in every mode. Example: propX 2 and
						// propY 1.5 turn a 12 pt font into 18 pt.
						float newFontSize = (txtEl.Font.Size * (float)realProp);

						stage++;
						if (elem.Type == TmplFileElement.ElTypes.Txt)
						{
							stage = 15;
							txtEl = (TxtInstance)elem;
							newFontSize = (txtEl.Font.Size * (float)realProp);
							stage++;
							try
							{
								txtEl.Font = new Font(txtEl.Font.FontFamily, newFontSize, txtEl.Font.Style);
							}
							catch (Exception e)
							{
                                Console.WriteLine(e.Message);
								// If the font cannot be built, the first installed family is used
								// at the new size, and the original style is dropped.
								txtEl.Font = new Font(System.Drawing.FontFamily.Families[0], newFontSize);
							}
							stage++;
						}
				}
			}
			catch (Exception exp)
			{
				// The stage number (1, 5, 20, 10 to 18) shows which step failed.
				Tracer.SetErrorLog("ResizePCK: error (step " + stage + ")\r\n" + exp.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Renames by copying: fails when the target folder exists or the copy fails, renames the
		/// .albmc file inside the copy, stores the new name in the set, and only then deletes the
		/// old folder. Errors while deleting the old folder are ignored, and true is still
		/// returned.
		/// </summary>
		public bool RenameTemplateSet(string oldName, string newName)
		{
			string oldFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, oldName);
			string newFolder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, newName);

			if (Directory.Exists(newFolder))
				return false;

			if (!FileUtils.CopyDirectory(oldFolder, newFolder, true))
			{
				return false;
			}
			try
			{
				// rename the template set file in the new folder
				File.Move(newFolder + OsUtils.DirSepStr + oldName + ".albmc",
							newFolder + OsUtils.DirSepStr + newName + ".albmc");
			}
			catch
			{
				// A failed rename removes the partly made copy, so the old set is left as the only
				// one.
				try { FileSupport.DeleteDirectory(newFolder, false, true); }
				catch { }
				return false;
			}
			// update the name in the renamed folder
			FileTemplateSet fileTSData = new FileTemplateSet();
			// The set is read from the new folder, whose .albmc file now carries the new name.
			fileTSData.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, newName);
			fileTSData.TemplateSet.Name = newName;
			fileTSData.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, newName);
			// delete the old folder
			try
			{
				FileSupport.DeleteDirectory(oldFolder, false, true);
			}
			catch { }
			return true;
		}

		/// <summary>
		/// Returns the result of deleting the set's folder.
		/// </summary>
		public bool DeleteTemplateSet(string name)
		{
			string folder = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, name);
			return FileSupport.DeleteDirectory(folder, false, true);
		}

		/// <summary>
		/// Returns "" for a set with no pages; otherwise returns the sample path of the first page,
		/// index 0, as GeneralUtils resolves it.
		/// </summary>
		public string GetTemplateSetSamplePath(string name)
		{
			string folder = m_commonData.ConfigData.TemplateSetFolder;
			folder = Path.Combine(folder, name);

			FileTemplateSet fileTS = new FileTemplateSet();
			fileTS.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, name);

			if (fileTS.TemplateSet.Pages.Count == 0) return "";

			TemplateSetData.Page firstSheet = (TemplateSetData.Page)fileTS.TemplateSet.Pages[0];
			return GeneralUtils.GetSamplePath(fileTS.TemplateSet, m_commonData, 0);
		}

		/// <summary>
		/// Builds a new order from origAlbum for the album type albumType. It copies shared files
		/// and the pages it keeps, resizes each page to the new type, copies the pictures folder,
		/// adds cover pages and writes the order. Any failure after the order folder is created
		/// deletes that folder where the code does so, and null is returned.
		/// </summary>
		public AlbumOrderData DuplicateAlbum(AlbumCommonData origAlbum,
						AlbumTypeData albumType, Form form)
		{
			AlbumOrderData newData = new AlbumOrderData(origAlbum.AlbumOrderData);
			// The new order gets a fresh number from AlbumMakerIO, and that number names its
			// folder.
			newData.OrderData.Number = m_albumIO.GetNewOrderNumber();
			
			// Lab users keep the original customer; other users take the current customer number
			// with id 0.
			if (m_commonData.IsLabUser)
			{
				newData.OrderData.CustomerNumber = origAlbum.AlbumOrderData.OrderData.CustomerNumber;
				newData.OrderData.CustomerId = origAlbum.AlbumOrderData.OrderData.CustomerId;
			}
			else
			{
				newData.OrderData.CustomerNumber = m_commonData.CustomerData.Number;
				newData.OrderData.CustomerId = 0;
			}

			//get a fileAlbumOrder object to set the path
			FileAlbumOrder fAlbumOrder = new FileAlbumOrder();
			// fAlbumOrder.AlbumOrder is newData itself, so the settings below and the covers added
			// later appear in the returned object.
			fAlbumOrder.AlbumOrder = newData;
			fAlbumOrder.AlbumOrder.PhysicalAlbumName = albumType.Name;
			fAlbumOrder.AlbumOrder.TemplateSetName = albumType.TemplateSetName;
			fAlbumOrder.AlbumOrder.CoverName = albumType.Name;
			fAlbumOrder.AlbumOrder.UploadStatus = UploadStatusTypes.Init;
			fAlbumOrder.AlbumOrder.UploadToFtp = false;
			fAlbumOrder.AlbumOrder.UploadZipLocalFilePath = "";
			fAlbumOrder.AlbumOrder.WasPaid = PaymentStatusTypes.NotPayed;
			fAlbumOrder.AlbumOrder.PaymentType = PaymentTypes.None;
			fAlbumOrder.AlbumOrder.PaymentStatus = "";
			fAlbumOrder.AlbumOrder.OrderData.TotalPrice = 0.0;
			fAlbumOrder.AlbumOrder.PayConfirmNumber = "";


			string baseFolder = m_commonData.LocalConfig.BaseFolder;
			string newOrderFolder = Path.Combine(baseFolder, newData.OrderData.Number);
			string origOrderFolder = Path.Combine(baseFolder, origAlbum.AlbumOrderData.OrderData.Number);

			//create new order folder
			try { Directory.CreateDirectory(newOrderFolder); }
			catch
			{
				Tracer.SetLastError("Cannot create directory " + newOrderFolder);
				return null;
			}
			// SharedImages.txt is optional and copied only if present.
			if (File.Exists(Path.Combine(origOrderFolder, "SharedImages.txt")))
			{
				if (!FileUtils.CopyFile(Path.Combine(origOrderFolder, "SharedImages.txt"),
										Path.Combine(newOrderFolder, "SharedImages.txt")))
				{
					Tracer.SetLastErrorIfNoError("Cannot copy file " + newOrderFolder);
					return null;
				}
			}

			//copy bg image of new order
			if (origAlbum.AlbumOrderData.BGImage != "")
			{
				if (File.Exists(Path.Combine(origOrderFolder, origAlbum.AlbumOrderData.BGImage)))
				{
					if (!FileUtils.CopyFile(Path.Combine(origOrderFolder, origAlbum.AlbumOrderData.BGImage), 
											Path.Combine(newOrderFolder, origAlbum.AlbumOrderData.BGImage)))
					{
						try { Directory.Delete(newOrderFolder, true); }
						catch {}
						return null;
					}
				}
			}

			//duplicate pages that should be copied
			newData.Pages.Clear();
			// The progress range is the original page count, and the bar is advanced once for
			// every page, whether the page is kept or skipped.
			ProgressManager progress = new ProgressManager();
			progress.InitProgressDisplay(form, 
						1, origAlbum.AlbumOrderData.Pages.Count, 1, 
						ApplicationTexts.Global.Text(10309), 
						!ApplicationTexts.Global.RightToLeft); //"Preparing pages for editing...

			bool error = false;
			for (int i = 0; i < origAlbum.AlbumOrderData.Pages.Count; i++)
			{
				progress.UpdateProgress();

				// The page type is worked out from the original album and its original type.
				AlbumPageType pageType = GeneralUtils.GetAlbumPageType(origAlbum.AlbumOrderData, origAlbum.AlbumTypeData, i); 
				if (!ShouldCopyPage(pageType, albumType, origAlbum)) continue;

				AlbumOrderData.AlbumPage origPage = 
						(AlbumOrderData.AlbumPage)origAlbum.AlbumOrderData.Pages[i];
				newData.Pages.Add(origPage);

				string origPageFolder = Path.Combine(origOrderFolder, origPage.Name);
				if (Directory.Exists(origPageFolder))
				{
					string destPageFolder = Path.Combine(newOrderFolder, origPage.Name);

					//copy the folder
					if (error = !FileUtils.CopyDirectory(origPageFolder, destPageFolder, true))
						break;
					//resize to new size
					string destPCK = Path.Combine(destPageFolder, 
										Path.ChangeExtension(origPage.Name, ".pck"));
					// The spread cover scales from the source printed cover size to the target
					// one, using the original page count for the spine; other pages scale from the
					// album Width and Height.
					if (pageType == AlbumPageType.SpreadCover)
					{
						error = !ResizeDynamicCoverPCK(origAlbum.AlbumTypeData, albumType, origAlbum.PagesData.Count,
														destPCK, TSResizeType.StretchAll);
					}
					else
					{
						error = !ResizePCK(origAlbum.AlbumTypeData.Width, origAlbum.AlbumTypeData.Height,
										 albumType.Width, albumType.Height,
									destPCK, TSResizeType.StretchAll);
					}
				}
				else
				{
					//this is OK, because every album will not have all pages,
					//because for example, if the album is a single page, there
					//will not be an inside cover exists.
					if ((pageType == AlbumPageType.SpreadCover) ||
						(pageType == AlbumPageType.SpiralCover))
						error = !GeneralUtils.IsExternalCoverAlbum(origAlbum);
					else
						error = true;
				}
				// error holds the result of this page's copy, resize or missing-folder check, and
				// the first failure ends the loop.
				if (error)
				{
					break;
				}
			}

			// The progress display is closed before the error check so that it also closes on
			// failure.
			progress.CleanProgressDisplay();

			if (error)
			{
				try { Directory.Delete(newOrderFolder, true); }
				catch { }
				return null;
			}

			// copy custom pictures folder
			string origPicsFolder = FileAlbumOrder.GetAlbumPicturesFolder(baseFolder,
													origAlbum.AlbumOrderData.OrderData.Number);
			// Picture folders are located through FileAlbumOrder from each order number.
			string newPicsFolder = FileAlbumOrder.GetAlbumPicturesFolder(baseFolder,
													fAlbumOrder.AlbumOrder.OrderData.Number);

			if (!FileUtils.CopyDirectory(origPicsFolder, newPicsFolder, true, true))
			{
				try { Directory.Delete(newOrderFolder, true); }
				catch { }
				return null;
			}

			// adding covers only after the FileAlbumData has been initialized
			// and the pictures folder has been duplicated
			HandleAlbumCovers(origAlbum, albumType, fAlbumOrder);

			//write the fileAlbumOrder object
			fAlbumOrder.WriteAlbumOrder(m_commonData.LocalConfig.BaseFolder);
			
			return newData;
		}

		/// <summary>
		/// Decides from the page type whether an original page moves to the new album. Any
		/// non-middle page is dropped when the binding method changes; spread and spiral covers are
		/// dropped when the new type's cover is not editable; the four inside-cover types are
		/// dropped when its inside cover is not editable.
		/// </summary>
		private bool ShouldCopyPage(AlbumPageType origPageType, AlbumTypeData newTypeData, AlbumCommonData origAlbum)
		{
			//outside the album
			if (origPageType != AlbumPageType.Middle)
			{
				//when changing the binding method even if the template set is the same, do not
				//copy the cover pages
				if (origAlbum.AlbumTypeData.BindingMethod != newTypeData.BindingMethod)
				{
					return false;
				}
			}

			//spread cover not editable
			if (origPageType == AlbumPageType.SpreadCover)
			{
				if (!(newTypeData.EditableCover))
					return false;
			}

			//spiral cover not editable
			if (origPageType == AlbumPageType.SpiralCover)
			{
				if (!(newTypeData.EditableCover))
					return false;
			}

			//inside cover pages
			if ((origPageType == AlbumPageType.SpreadFirst) ||
				(origPageType == AlbumPageType.SpreadLast) ||
				(origPageType == AlbumPageType.FirstPageBack) ||
				(origPageType == AlbumPageType.LastPageBack))
			{
				if (!(newTypeData.EditableInsideCover))
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Adds the cover pages that the new type makes editable but the original could not have
		/// carried. Example: original cover not editable and target cover editable with the same
		/// binding gives outCover true. When the binding differs, ShouldCopyPage dropped every
		/// cover page, so every cover page the target makes editable is added. Always returns true.
		/// </summary>
		public bool HandleAlbumCovers(AlbumCommonData origAlbum, AlbumTypeData albumType, FileAlbumOrder newFileOrder)
		{
			FileTemplateSet fileTemplateSet = new FileTemplateSet();
			fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, 
												albumType.TemplateSetName);

			// check if cover appearance has changed
			AlbumTypeData origTypeData = origAlbum.AlbumTypeData;

			bool outCover = ((! origTypeData.EditableCover) && albumType.EditableCover);
			bool inCover = ((! origTypeData.EditableInsideCover) && albumType.EditableInsideCover);
			bool sameBindMethod = (origTypeData.BindingMethod == albumType.BindingMethod);
			if (! sameBindMethod)
			{
				outCover = albumType.EditableCover;
				inCover = albumType.EditableInsideCover;
			}
			AddAlbumCovers(newFileOrder, albumType, outCover, inCover, fileTemplateSet.TemplateSet);

			return true;
		}

		/// <summary>
		/// Deletes the page's folder first; if that throws, a message is shown and the page list is
		/// left unchanged.
		/// </summary>
		public bool RemovePage(FileAlbumOrder fileOrder, int index)
		{
			string pageFolder = GeneralUtils.GetPageFolder(m_commonData, fileOrder.AlbumOrder, index);
			try
			{
				FileSupport.DeleteDirectory(pageFolder, true, true);
			}
			catch (Exception ex)
			{
				CultureSupport.ShowMessageBox(ex.Message);
				return false;
			}
			fileOrder.AlbumOrder.Pages.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Creates a new album page of pageType from the first page of that type in the template
		/// set. The page's pck is copied into a new page folder, the order's background image, or
		/// its color when there is no image, is applied, and the page is inserted at pageNum.
		/// Returns false when the set has no such page or a name or folder step fails.
		/// </summary>
		protected bool AddPage(FileAlbumOrder newFileOrder, AlbumPageType pageType, int pageNum,
								TemplateSetData tsData)
		{
			// find a sheet with the correct type
			int i = 0;
			for (; i < tsData.Pages.Count; i++)
			{
				TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[i];
				if (page.PageType == pageType)
				{
					break;
				}
			}
			// The loop ends with i equal to the count only when no page of that type exists.
			if (i == tsData.Pages.Count) return false; // not found

			// copy the pck from the template set
			string origPckPath = GeneralUtils.GetPckPath(tsData, m_commonData, i);
			if (origPckPath == "") return false;

			string newPageFolder = "";
			string newPageName = "";
			string newFullPath = "";
			if (!GeneralUtils.GetNewAlbumPageName(ref newPageFolder, ref newFullPath, ref newPageName, m_commonData,
				newFileOrder.AlbumOrder.OrderData.Number, pageType)) return false;

			if (!GeneralUtils.CreatePageFolder(origPckPath, newFullPath, newPageName, newPageFolder, pageType))
			{
				return false;
			}

			TemplateFileSingle fileTmpl = new TemplateFileSingle();
			fileTmpl.ReadTemplate(newFullPath);
			if (String.IsNullOrEmpty(newFileOrder.AlbumOrder.BGImage))
				AlbumActionsManager.SetBacgroundColor(fileTmpl, newFileOrder.AlbumOrder.BGColor);
			else
				AlbumActionsManager.SetBacgroundImage(fileTmpl, newFileOrder.AlbumOrder.BGImage, 
						newFileOrder.AlbumOrder.BGOpacity, newFileOrder.AlbumOrder.BGOpacityColor, 
						m_commonData);

			AlbumOrderData.AlbumPage newPage = new AlbumOrderData.AlbumPage(m_commonData.AlbumData);
			newPage.Name = newPageName;
			newPage.PageType = pageType;

			newFileOrder.AlbumOrder.Pages.Insert(pageNum, newPage);

			return true;
		}

		/// <summary>
		/// The outside cover goes to index 0. Inside covers depend on binding: for SinglePage,
		/// FirstPageBack goes just after the cover and LastPageBack at the page count, less one
		/// when the cover is editable; for Spread, SpreadFirst goes after the cover and SpreadLast
		/// at the end. Results of AddPage are not checked, so a type missing from the set is
		/// skipped and later indexes use the current count.
		/// </summary>
		public void AddAlbumCovers(FileAlbumOrder albumOrder, AlbumTypeData typeData,
										bool outCover, bool inCover,
										TemplateSetData tsData)
		{
			if (outCover)
			{
				AddPage(albumOrder, AlbumPageType.SpreadCover, 0, tsData);
			}
			if (inCover)
			{
				int count;
				if (typeData.BindingMethod == BindingMethodTypes.SinglePage)
				{
					count = 0;
					if (typeData.EditableCover) count++;
					AddPage(albumOrder, AlbumPageType.FirstPageBack, count, tsData);
					// The count is read after FirstPageBack was inserted, so it includes that
					// page.
					count = albumOrder.AlbumOrder.Pages.Count;
					if (typeData.EditableCover) count--;
					AddPage(albumOrder, AlbumPageType.LastPageBack, count, tsData);
				}
				else //typeData.BindingMethod==BindingMethodTypes.Spread
				{
					count = 0;
					if (typeData.EditableCover) count++;
					AddPage(albumOrder, AlbumPageType.SpreadFirst, count, tsData);
					AddPage(albumOrder, AlbumPageType.SpreadLast,
						albumOrder.AlbumOrder.Pages.Count, tsData);
				}
			}
		}

		/// <summary>
		/// Only SpreadCover takes the cover dimensions in AddTemplateSetPage.
		/// </summary>
		protected bool IsCover(AlbumPageType pageType)
		{
			return (pageType == AlbumPageType.SpreadCover);
		}

		/// <summary>
		/// Adds one page of pageType to the set in memory. It makes the folder and a
		/// white-background template, cover-sized for a spread cover and set-sized otherwise, with
		/// default elements, then saves it, builds and checks its sample image, and inserts the
		/// page at PageLocation. The caller must write the set to keep the page.
		/// </summary>
		protected bool AddTemplateSetPage(FileTemplateSet fileTemplateSet, AlbumPageType pageType,
												double coverW, double coverH)
		{
			TemplateSetData tsData = fileTemplateSet.TemplateSet;
			string fullPageFolder = "";
			string fullPckPath = "";
			string pageName = "";
			GeneralUtils.GetNewTemplateSetPageName(ref fullPageFolder, ref fullPckPath, 
										ref pageName, m_commonData, fileTemplateSet.TemplateSet.Name, 
										pageType);

			// create new template set page
			TemplateSetData.Page newPage = null;
			newPage = new TemplateSetData.Page();
			newPage.Name = pageName;
			newPage.PageType = pageType;

			// create folder
			try { Directory.CreateDirectory(fullPageFolder); }
			catch { return false; }

			// create template file
			TemplateFileSingle pageTmpl = null;
			pageTmpl = new TemplateFileSingle();

			if (IsCover(pageType))
			{
				pageTmpl.SizeX = coverW;
				pageTmpl.SizeY = coverH;
			}
			else
			{
				pageTmpl.SizeX = fileTemplateSet.TemplateSet.SizeX;
				pageTmpl.SizeY = fileTemplateSet.TemplateSet.SizeY;
			}
			pageTmpl.BgElement.BgColor = System.Drawing.Color.FromArgb(255, 255, 255);
			newPage.SizeX = pageTmpl.SizeX;
			newPage.SizeY = pageTmpl.SizeY;

			AddElementsAccordingToType(pageTmpl, newPage, pageType, fullPageFolder);

			if (!pageTmpl.SaveTemplate(fullPckPath, m_commonData.ConfigData.ClipartFolder))
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10164), //"Sample Creation Failed",
												ApplicationTexts.Global.Text(2));  //"Error"
				return false;
			}

			string sampleFileName = fullPageFolder + OsUtils.DirSepStr + GeneralUtils.SAMPLE_FILE_NAME;
			string pckFileName = fullPageFolder + OsUtils.DirSepStr + pageName + CommonData.PCK_EXT;

			TelbeLia.Utilities.SampleImageData data = new TelbeLia.Utilities.SampleImageData();
			data.m_commonData = m_commonData.ConfigData;
			data.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);
			data.m_pck = pckFileName;
			data.m_sampleFileName = sampleFileName;
			data.m_tmpl = pageTmpl;
			data.m_redirectThumbs = false;
            // The database handle is attached only when a database is open; the sample creation on
            // the same line runs in either case.
            if (m_commonData.DataBase != null)
                data.m_dataBase = m_commonData.DataBase.Handle; if (!TemplateMakerUtils.CreateSampleImageFile(data))
			{
				return false;
			}
			// The sample file must exist on disk, not just be reported as created.
			if (! File.Exists(sampleFileName)) return false;

			int index = PageLocation(tsData, pageType);

			fileTemplateSet.TemplateSet.Pages.Insert(index, newPage);

			return true;
		}

		/// <summary>
		/// Puts a new page right after the last page of its type. Without one, a spread cover goes
		/// first, SpreadFirst goes after the last spread cover, LastPageBack goes after the last
		/// middle page when there is one, and anything else goes at the end.
		/// </summary>
		protected int PageLocation(TemplateSetData tsData, AlbumPageType pageType)
		{
			int index = GeneralUtils.FindLastOfType(tsData, pageType);
			if (index >= 0) return (index + 1);

			if (pageType == AlbumPageType.SpreadCover) return 0;
			if (pageType == AlbumPageType.SpreadFirst)
			{
				return GeneralUtils.FindLastOfType(tsData, AlbumPageType.SpreadCover) + 1;
			}
			if (pageType == AlbumPageType.LastPageBack)
			{
				int middlePlace = GeneralUtils.FindLastOfType(tsData, AlbumPageType.Middle);
				if (middlePlace >= 0) return (middlePlace + 1);
			}
			return tsData.Pages.Count;
		}
		
		/// <summary>
		/// Middle pages get a centered picture and spread covers get a picture in one half.
		/// SpreadFirst and SpreadLast get a read-only bitmap over the half given by reading
		/// direction. Other types get no elements.
		/// </summary>
		public void AddElementsAccordingToType(TemplateFileSingle pageTmpl, 
				TemplateSetData.Page newPage, AlbumPageType pageType, string pageFolder)
		{
			double top = 0;
			if (pageType == AlbumPageType.Middle)
			{
				top = AddPicInMiddle(pageTmpl, newPage);
			}
			else if (pageType == AlbumPageType.SpreadFirst)
			{
				AddHalfPageBitmap(pageTmpl, !ApplicationTexts.Global.RightToLeft, pageFolder);
			}
			else if (pageType == AlbumPageType.SpreadLast)
			{
				AddHalfPageBitmap(pageTmpl, ApplicationTexts.Global.RightToLeft, pageFolder);
			}
			else if (pageType == AlbumPageType.SpreadCover)
			{
				top = AddPicInSpreadMiddle(pageTmpl, newPage, m_rightToLeft);
			}
		}

		/// <summary>
		/// Example with a 30x20 page: text height 2 and width 8. Left is (int)(22) / 2 = 11, in
		/// integer division, so an odd width of 31 gives (int)(23) / 2 = 11. Top sits 2.4 above
		/// top.
		/// </summary>
		protected void AddTextInMiddle(TemplateFileSingle pageTmpl,
				TemplateSetData.Page newPage, double top)
		{
			TxtInstance newText = new TxtInstance();
			newText.Text = "Insert Album Name";
			// make front sizeable to fit the box
			newText.Font = new Font("Microsoft Sans Serif", (float)(pageTmpl.SizeY * 0.1));

			// make more reasonable default settings
			newText.HeightReal = pageTmpl.SizeY * 0.1;
			newText.WidthReal = newText.HeightReal * 4;
			newText.LeftReal = (int)(pageTmpl.SizeX - newText.WidthReal) / 2;
			newText.TopReal = top - 1.2 * newText.HeightReal;
			newText.Alignment = TextAlignTypes.Center;
			newText.AutoFontSize = true;
			pageTmpl.Elements.Add(newText);
			GeneralUtils.BringToFrontReadonlyElemets(pageTmpl);
		}

		/// <summary>
		/// Example with a 30x20 page: height 15, width 10, top 2.5, left 10. Height is above width,
		/// so the page counts one portrait slot; the top is returned.
		/// </summary>
		protected double AddPicInMiddle(TemplateFileSingle pageTmpl,
				TemplateSetData.Page newPage)
		{
			PicInstance newPicture = new PicInstance();
			newPicture.HeightReal = pageTmpl.SizeY * 0.75;
			newPicture.WidthReal = newPicture.HeightReal * 2.0 / 3.0;
			newPicture.TopReal = (pageTmpl.SizeY - newPicture.HeightReal) / 2;
			newPicture.LeftReal = (pageTmpl.SizeX - newPicture.WidthReal) / 2;
			pageTmpl.Elements.Add(newPicture);
			GeneralUtils.BringToFrontReadonlyElemets(pageTmpl);

			newPage.LandscapeCount = newPicture.HeightReal < newPicture.WidthReal ? 1 : 0;
			newPage.PortraitCount = newPicture.HeightReal > newPicture.WidthReal ? 1 : 0;
			return newPicture.TopReal;
		}

		/// <summary>
		/// Centered in the left half; example with a 60x20 spread: height 15, width 10, left (30 -
		/// 10) / 2 = 10, or 40 when rightToLeft shifts it to the right half.
		/// </summary>
		protected double AddPicInSpreadMiddle(TemplateFileSingle pageTmpl,
				TemplateSetData.Page newPage, bool rightToLeft)
		{
			PicInstance newPicture = new PicInstance();
			newPicture.HeightReal = pageTmpl.SizeY * 0.75;
			newPicture.WidthReal = newPicture.HeightReal * 2.0 / 3.0;
			newPicture.TopReal = (pageTmpl.SizeY - newPicture.HeightReal) / 2;
			newPicture.LeftReal = (pageTmpl.SizeX / 2 - newPicture.WidthReal) / 2;
			if (rightToLeft)
				newPicture.LeftReal += pageTmpl.SizeX / 2;
			pageTmpl.Elements.Add(newPicture);
			GeneralUtils.BringToFrontReadonlyElemets(pageTmpl);
			newPage.LandscapeCount = newPicture.HeightReal < newPicture.WidthReal ? 1 : 0;
			newPage.PortraitCount = newPicture.HeightReal > newPicture.WidthReal ? 1 : 0;

			return newPicture.TopReal;
		}

		/// <summary>
		/// Copies NonPrintableArea.jpg from the startup folder into the page folder and covers half
		/// the page with it as a read-only bitmap, sized and placed to 4 decimals. The element's
		/// path is relative to the page folder. Any failure, including an existing destination
		/// file, adds nothing and raises no error.
		/// </summary>
		protected void AddHalfPageBitmap(TemplateFileSingle templateFileSingle,
										bool isleft, string pageFolder)
		{
			try
			{
				File.Copy(Path.Combine(OsUtils.ApplicationStartup, "NonPrintableArea.jpg"),
						  Path.Combine(pageFolder, "NonPrintableArea.jpg"));
				BmpInstance bmpInstance = new BmpInstance();
				bmpInstance.Path = "NonPrintableArea.jpg";
				bmpInstance.HeightReal = Math.Round(templateFileSingle.SizeY, 4);
				bmpInstance.WidthReal = Math.Round(templateFileSingle.SizeX / 2, 4);
				bmpInstance.TopReal = 0;
				bmpInstance.LeftReal = (isleft ? 0 :
							Math.Round(templateFileSingle.SizeX - bmpInstance.WidthReal, 4));
				bmpInstance.EditType = EditTypes.ReadOnly;
				templateFileSingle.Elements.Add(bmpInstance);
			}
			catch { }
		}

		/// <summary>
		/// Only Spread binding is handled; a cover sized to the printed cover is added when
		/// FindMatchingSpreadCovers reports no match in the set.
		/// </summary>
		public void AddSpreadCoverIfNeccessary(string templateSetName, AlbumTypeData albumData)
		{
			if (!(albumData.BindingMethod == BindingMethodTypes.Spread)) return;
			double coverW = albumData.PrintedCoverSizeX;
			double coverH = albumData.PrintedCoverSizeY;


			FileTemplateSet fileTS = new FileTemplateSet();
			fileTS.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, templateSetName);

			ArrayList covers = new ArrayList();

			if (!GeneralUtils.FindMatchingSpreadCovers(fileTS.TemplateSet,
							m_commonData.ConfigData.TemplateSetFolder,
							-1, covers, true, albumData))
			{
				AddSpreadCover(templateSetName, coverW, coverH);
			}
		}

		/// <summary>
		/// Reads the set, adds one spread cover page of the given size and writes the set back
		/// under the same name.
		/// </summary>
		public void AddSpreadCover(string templateSetName, double coverW, double coverH)
		{
			FileTemplateSet fileTS = new FileTemplateSet();
			fileTS.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, templateSetName);

			AddTemplateSetPage(fileTS, AlbumPageType.SpreadCover, coverW, coverH);

			fileTS.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, templateSetName);
		}
	}
}
