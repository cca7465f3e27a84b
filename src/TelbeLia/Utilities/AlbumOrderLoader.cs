/*
 * Loads customer album orders into the lab's base folder and database, and also builds such orders
 * from a local album; an order arrives either as a single zip or as a folder holding Pictures and
 * Folders.zip. Loading goes through UnzipAndLoadAlbum or LoadFtpOrderAlbum, which extract into a
 * random folder under ApplicationData. LoadTempOrder then copies that content into m_baseFolder
 * and restores picture names from SaveNames.txt. LoadAlbum validates the order, renders sample
 * images and writes the order, jobs and files through the shared ODBC connection. It also sets
 * m_orderData, which NewDBOrder, NewJob, ReadJobs, ReadOrderID and CheckFonts all read, so those
 * need LoadAlbum (or the constructor taking order data) to run first. On the building side,
 * CDOrderUtil and FtpOrderUtil copy the album folders, rename pictures to Pic_NNNN with a
 * SaveNames.txt map, and zip the result, optionally with a password.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using TelbeLia;
using TelbeLia.Controls;
using TelbeLia.Objects;
using TelbeLia.Database;
using TelbeLia.Files;
using TelbeLia.HaspUtil;
using TelbeLia.Utilities;
using CrossPlatform;
using ObdeVan;
using TelbeLia.Utilities.JavaScript;
using PhotoShareSDK;
using System.IO.Compression;
using System.Diagnostics;
using System.Data.Odbc;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Reflection;

namespace TelbeLia.Utilities
{
	public partial class AlbumOrderLoader
	{
		/// <summary>
		/// Subfolder holding the full-size pictures. LoadTempOrder, CopyOrderFolders and the CRC
		/// check treat it apart from every other subfolder.
		/// </summary>
		public const string PicturesDir = "Pictures";
		/// <summary>
		/// Subfolder holding one JPEG per album page, named after the page; KeepASideCustomerReport
		/// prefers it as the source of page samples.
		/// </summary>
		public const string PreviewPicturesDir = "PreviewPictures";
		/// <summary>
		/// Appended to the album folder's own name (album "4711" gives "4711_Preview"), and
		/// CopyOrderFolders leaves a subfolder of that name out of orders.
		/// </summary>
		public const string HtmlPreviewDirPostfix = "_Preview";
		/// <summary>
		/// Prefix of the renamed pictures in an order; CreateSavePicturesFolder numbers them from 1
		/// with four digits, as in Pic_0001.jpg.
		/// </summary>
		public const string PicPrefix = "Pic_";
		/// <summary>
		/// Map file inside the order's Pictures folder, written as UTF-16 by
		/// CreateSavePicturesFolder with lines like Pic_0001.jpg = "beach.jpg" and read back by
		/// CopySaveNamePictures to restore the original names.
		/// </summary>
		public const string SaveNames = "SaveNames.txt";

		/// <summary>
		/// Connection handed to every DB* helper created in this class; it is stored as given and
		/// not opened or closed here.
		/// </summary>
		protected OdbcConnection m_dbHandle = null;

		/// <summary>
		/// Set by LoadAlbum from the order file or by the second constructor; stays null otherwise,
		/// and NewDBOrder, NewJob, ReadJobs and ReadOrderID dereference it without a check.
		/// </summary>
		protected AlbumOrderData m_orderData = null;
		public AlbumOrderData AlbumOrderData { get { return m_orderData; } }

		/// <summary>
		/// Replaced by AddOrderEndCustomer with the contents of the order's User.ini; LoadAlbum
		/// sends the confirmation email only when its Email is non-empty.
		/// </summary>
		protected CustomerData m_endCustomer = new CustomerData();
		public CustomerData EndCustomer { get { return m_endCustomer; } }

		/// <summary>
		/// Supplies ZipPassword, the first password DoUnzip tries and, when empty, the trigger for
		/// the lab-name check in LoadAlbum, plus AlbumFolder for reading the order file.
		/// </summary>
		protected CommonConfigData m_commonConfig = null;


		/// <summary>
		/// Root under which each loaded order gets a folder named by its order number; its "Loaded"
		/// subfolder is the default destination offered for moving a loaded zip or order folder.
		/// </summary>
		protected string m_baseFolder = "";
		protected string m_albumsFolder = "";

		/// <summary>
		/// Copied into every AlbumPicFileData.MaxSize in LoadAlbum; the second constructor leaves
		/// it at 600.
		/// </summary>
		protected int m_maxPixSize = 600;
		/// <summary>
		/// Gates most message boxes, progress displays and the password and folder dialogs;
		/// OnException and the email failure in LoadAlbum show boxes regardless.
		/// </summary>
		protected bool m_showUI = true;

		/// <summary>
		/// Overwritten by each failure path and by CheckFonts' font warnings; it is not cleared
		/// when a later call succeeds.
		/// </summary>
		protected string m_lastError = "";
		public string LastError { get { return m_lastError; } }




		/// <summary>
		/// Static, so one loaded SDK instance is shared by every AlbumOrderLoader in the process.
		/// </summary>
		private static PhotoShare_LabSide m_labSideSDK = null;


		/// <summary>
		/// Files that KeepASideCustomerReport copies from the order root into its CustomerReport
		/// folder when present.
		/// </summary>
		string[] m_reportFiles = new string[]{"AlbumReport.html",
												"OrderIdBarcode.jpg"};

		private List<Thread> m_downloadErrorThreadPool = new List<Thread>();

		/// <summary>
		/// Constructor for loading: no order data yet, since LoadAlbum fills m_orderData from the
		/// order file.
		/// </summary>
		public AlbumOrderLoader(OdbcConnection dbHandle, CommonConfigData commonConfig, string baseFolder, 
								string albumsFolder, int maxPixSize, bool showUI)
		{
			m_dbHandle = dbHandle;
			m_baseFolder = baseFolder;
			m_albumsFolder = albumsFolder;
			m_maxPixSize = maxPixSize;
			m_showUI = showUI;

			m_commonConfig = commonConfig;
		}

		/// <summary>
		/// Constructor for working on order data already in memory; m_maxPixSize keeps its default
		/// of 600.
		/// </summary>
		public AlbumOrderLoader(OdbcConnection dbHandle, CommonConfigData commonConfig, AlbumOrderData orderData, string baseFolder, string albumsFolder, bool showUI)
		{
			m_dbHandle = dbHandle;
			m_baseFolder = baseFolder;
			m_orderData = orderData;
			m_albumsFolder = albumsFolder;
			m_showUI = showUI;

			m_commonConfig = commonConfig;
		}

		#region UnzipAndLoadAlbum

		/// <summary>
		/// Shows message, source and stack trace; MessageBoxOptions.ServiceNotification puts the
		/// box on the active desktop even when no form owns it, and it is shown whatever m_showUI
		/// says.
		/// </summary>
		protected static void OnException(Exception e)
		{
			MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" + e.Source + "\n\nStackTrace:\n" + e.StackTrace, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
		}

		/// <summary>
		/// Strips one pair of surrounding double quotes, so "\"my pic.jpg\"" becomes my pic.jpg;
		/// text without both quotes comes back unchanged.
		/// </summary>
		private static string UnquoteSpaces(string text)
		{
			return text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			// Appending a separator to the folder makes C:\Pics2\a.jpg not count as inside
			// C:\Pics; GetFullPath resolves ".." segments before the case-insensitive prefix test,
			// so C:\Pics\..\x.jpg is outside.
			string folderFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Copies pictures from sourceDir to destDir. When SaveNames.txt exists, only the files it
		/// lists are copied, each under its original name; otherwise every visible top-level file
		/// is copied as it is. Returns true once both folders exist, even if nothing was copied,
		/// and copy errors throw to the caller.
		/// </summary>
		public static bool CopySaveNamePictures(string sourceDir, string destDir)
		{
			bool ok = false;
			// The assignment records the folder test in ok, so a missing source yields false and
			// skips everything.
			if (ok = Directory.Exists(sourceDir))
			{
				if (ok = Directory.Exists(destDir) || Directory.CreateDirectory(destDir).Exists)
				{
					string saveNamesFile = Path.Combine(sourceDir, SaveNames);
					if (File.Exists(saveNamesFile))
					{
						StringDictionary saveNames = new StringDictionary();
						// UTF-16 matches the encoding CreateSavePicturesFolder writes the map
						// with.
						StreamReader sr = new StreamReader(new FileStream(saveNamesFile, FileMode.Open, FileAccess.Read), Encoding.Unicode);
						string line = string.Empty;
						while (sr.Peek() != -1)
						{
							if ((line = sr.ReadLine()) != string.Empty)
							{
								// A line such as Pic_0001.jpg = "beach.jpg" splits into two items;
								// a name that itself contains '=' yields three or more and the
								// line is dropped.
								string[] items = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
								if (items.Length == 2)
								{
									// StringDictionary keeps keys in lower case and throws
									// ArgumentException on a repeated key, which leaves this
									// method through the caller's exception handling.
									saveNames.Add(items[0].Trim(), UnquoteSpaces(items[1].Trim()));
								}
							}
						}
						sr.Close();

						string newFileName;
						foreach (DictionaryEntry item in saveNames)
						{
							newFileName = Path.Combine(sourceDir, (string)item.Key);
							string destFileName = Path.Combine(destDir, (string)item.Value);
							// Entries whose source or target resolves outside its folder, such as
							// a value of ..\x.jpg, are skipped rather than copied.
							if (!IsInsideFolder(sourceDir, newFileName) || !IsInsideFolder(destDir, destFileName))
							{
								continue;
							}
							if (File.Exists(newFileName))
							{
								// Overwrites any file of the restored name already in destDir;
								// listed files missing from sourceDir are skipped.
								File.Copy(newFileName, destFileName, true);
							}
						}
					}
					else // Copy as-is
					{
						DirectoryInfo destInfo = new DirectoryInfo(destDir);
						DirectoryInfo sourceInfo = new DirectoryInfo(sourceDir);
						// When source and destination are the same folder, nothing is copied and
						// the method still returns true.
						bool copyInside = string.Compare(destInfo.FullName, sourceInfo.FullName, true, CultureInfo.InvariantCulture) == 0;
						if (!copyInside)
						{
							FileInfo[] files = sourceInfo.GetFiles();
							for (int i = 0; i < files.Length; i++)
							{
								// Hidden, system and temporary files, such as thumbnail caches,
								// are left behind.
								if ((files[i].Attributes & FileAttributes.Hidden) == 0
									&& (files[i].Attributes & FileAttributes.System) == 0
									&& (files[i].Attributes & FileAttributes.Temporary) == 0
									)
								{
									files[i].CopyTo(Path.Combine(destDir, files[i].Name), true);
								}
							}
						}
					}
				}
			}
			return ok;
		}

		/// <summary>
		/// Gathers what the lab shows the customer into orderFolder\CustomerReport: the report
		/// files, then each page's sample as CustomerReport\&lt;page&gt;\SampleImage.jpg. Pages
		/// come from PreviewPictures\&lt;page&gt;.jpg when that folder exists, otherwise from
		/// SampleImage.jpg in each order subfolder. Any exception removes the whole CustomerReport
		/// folder, and nothing is reported.
		/// </summary>
		void KeepASideCustomerReport(string orderFolder)
		{
			if (!String.IsNullOrEmpty(orderFolder) && Directory.Exists(orderFolder))
			{
				string csDir = Path.Combine(orderFolder, "CustomerReport");

				try
				{
					// Created before checking for report files, so an order without them keeps an
					// empty CustomerReport folder.
					Directory.CreateDirectory(csDir);

					bool filesExist = false;
					string file = String.Empty;
					string dir = String.Empty;
					
					for (int i = 0; i < m_reportFiles.Length; i++)
					{
						if (File.Exists(file = Path.Combine(orderFolder, m_reportFiles[i])))
						{
							filesExist = true;
							File.Copy(file, Path.Combine(csDir, Path.GetFileName(file)), true);
						}
					}

					// Page samples are collected only when at least one report file was found.
					if (filesExist)
					{
						if (Directory.Exists(dir = Path.Combine(orderFolder, PreviewPicturesDir)))
						{
							string[] previewPics = Directory.GetFiles(dir, "*.jpg");
							for (int i = 0; i < previewPics.Length; i++)
							{
								if (Directory.CreateDirectory(dir = Path.Combine(csDir, Path.GetFileNameWithoutExtension(previewPics[i]))).Exists)
								{
									// Copies without overwrite; a target that already exists
									// throws, and the catch below then deletes the whole report
									// folder.
									File.Copy(previewPics[i], Path.Combine(dir , "SampleImage.jpg"));                                    
								}
							}
						}
						else
						{
							// Fallback for orders without PreviewPictures: any subfolder with a
							// SampleImage.jpg is treated as a page folder.
							string[] subDirs = Directory.GetDirectories(orderFolder);
							for (int i = 0; i < subDirs.Length; i++)
							{
								string skeFile = Path.Combine(subDirs[i], "SampleImage.jpg");
								if (File.Exists(skeFile))
								{
									string albumPageSubDir = Path.Combine(csDir, Path.GetFileName(subDirs[i]));
									Directory.CreateDirectory(albumPageSubDir);
									File.Copy(skeFile, Path.Combine(albumPageSubDir, Path.GetFileName(skeFile)));
								}
							}
						}
					}
				}
				catch(Exception ex)
				{
					string message = ex.Message;
					try
					{
						Directory.Delete(csDir, true);
					}
					catch
					{}
				}
			}
		}

		/// <summary>
		/// Moves an extracted order from its temp folder into m_baseFolder and loads it. The target
		/// folder takes the temp folder's last segment, which the callers make the order ID.
		/// Top-level files are copied plainly, Pictures goes through CopySaveNamePictures to
		/// restore original names, and other folders are copied whole. Copying stops at the first
		/// failure; on success the customer report is set aside and LoadAlbum runs.
		/// </summary>
		bool LoadTempOrder(string tempOrderFolder)
		{
			bool ok = false;
			// For a temp path ending in ...\abc123.xyz\4711, the output folder is
			// m_baseFolder\4711.
			string outputFolder = Path.Combine(m_baseFolder, Path.GetFileName(tempOrderFolder));
			if (Directory.Exists(outputFolder))
			{
				try
				{
					// A folder left by an earlier attempt is removed first; if deletion fails,
					// copying proceeds over what is left.
					Directory.Delete(outputFolder, true);
				}
				catch
				{}
			}
			
			if (ok = !string.IsNullOrEmpty(tempOrderFolder) && Directory.Exists(tempOrderFolder))
			{				
				if (ok = Directory.CreateDirectory(outputFolder).Exists)
				{
					FileSystemInfo[] fileSystemInfos = new DirectoryInfo(tempOrderFolder).GetFileSystemInfos();
					for (int i = 0; i < fileSystemInfos.Length; i++)
					{
						if (fileSystemInfos[i] is FileInfo)
						{
							if (!(ok = FileUtils.CopyFile(fileSystemInfos[i].FullName, Path.Combine(outputFolder, fileSystemInfos[i].Name))))
							{
								break;
							}
						}
						else if (fileSystemInfos[i] is DirectoryInfo)
						{
							if (string.Compare(fileSystemInfos[i].Name, PicturesDir, true, CultureInfo.InvariantCulture) == 0)
							{
								if (!(ok = CopySaveNamePictures(fileSystemInfos[i].FullName, Path.Combine(outputFolder, fileSystemInfos[i].Name))))
								{
									break;
								}
							}
							else
							{
								if (!(ok = FileUtils.CopyDirectory(fileSystemInfos[i].FullName, Path.Combine(outputFolder, fileSystemInfos[i].Name), true, false)))
								{
									break;
								}
							}						
						}
					}
				}
			}

			if (ok)
			{                              
                KeepASideCustomerReport(outputFolder);
                                
				// The folder name doubles as the order number LoadAlbum looks up in files and
				// database.
				ok = LoadAlbum(Path.GetFileName(outputFolder));
			}

			return ok;
		}



		/// <summary>
		/// Order number is the zip's name without extension, cut at the first
		/// UpdateManagerAgent.FTP_SEPARATOR_B; CDOrderUtil names zips
		/// &lt;album&gt;&lt;separator&gt;&lt;size&gt;.zip, so this recovers &lt;album&gt;. A null
		/// path throws inside the try and yields an empty string.
		/// </summary>
		public string GetOrderNumber(string orderZipPath)
		{
			try
			{
				return Path.GetFileNameWithoutExtension(orderZipPath).Split(new char[] { UpdateManagerAgent.FTP_SEPARATOR_B })[0];
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Loads one order zip end to end. It refuses an order whose ID is already in the database,
		/// extracts into a unique temp folder, loads through LoadTempOrder, and with UI offers to
		/// move the zip into the Loaded folder. The temp folder is removed in every case. Font
		/// warnings after a successful load do not change the result.
		/// </summary>
		public bool UnzipAndLoadAlbum(string orderZipPath)
		{
			bool ok = false;            

			string orderID = string.Empty;
			if (ok = !string.IsNullOrEmpty(orderID = GetOrderNumber(orderZipPath)))
			{
                // ReadOrderID returns a positive ID for a known order, so only zero or less lets
                // loading start.
                if (ok = new DBOrder(m_dbHandle).ReadOrderID(orderID) <= 0)
                {
				    // The random middle segment keeps parallel loads apart; the orderID leaf
				    // matters because LoadTempOrder names the output folder after it.
				    string tempOrderPath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.GetRandomFileName()), orderID);
				    try
				    {
					    if (ok = DoUnzip(orderZipPath, tempOrderPath, m_showUI))
					    {
						    if (ok = LoadTempOrder(tempOrderPath))
						    {
							    if (m_showUI)
							    {
								    DirectoryInfo loadedDir = new DirectoryInfo(Path.Combine(m_baseFolder, "Loaded"));
								    // Skips the move when the zip already sits in the Loaded
								    // folder, comparing full paths case-insensitively.
								    if (String.Compare(loadedDir.FullName, Path.GetDirectoryName(orderZipPath), true, CultureInfo.InvariantCulture) != 0)
								    {
									    string destDir = loadedDir.FullName;
									    // MoveLoadedZip keeps asking until a folder is accepted or
									    // the dialog is cancelled; destDir receives the chosen
									    // folder.
									    MoveLoadedZip(orderZipPath, ref destDir);
								    }
							    }
						    }
						    else
						    {
							    // Extraction succeeded but loading failed; LoadAlbum may already
							    // have put a more specific text into m_lastError, which this
							    // replaces.
							    m_lastError = ApplicationTexts.Global.Text(10214);
							    if (m_showUI)
							    {
								    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
							    }
						    }
					    }
				    }
				    catch (Exception ex)
				    {
					    ok = false;
					    m_lastError = ApplicationTexts.Global.Text(10214) + "\n" + ex.Message;
					    if (m_showUI)
					    {
						    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
					    }
				    }
				    finally
				    {
					    // Runs on success, failure and exception alike, and swallows deletion
					    // errors such as a file still locked.
					    try
					    {
						    if (Directory.Exists(tempOrderPath))
							    Directory.Delete(tempOrderPath, true);
					    }
					    catch
					    {
					    }
				    }
                }
                else
                {
                    // The order already exists in the database, so nothing is extracted.
                    m_lastError = ApplicationTexts.Global.Text(10003) + String.Format("\n( order id - \"{0}\")", orderID); ;
                    if (m_showUI)
                    {
                        MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
                    }
                }
			}
			else
			{
				m_lastError = ApplicationTexts.Global.Text(10214) + String.Format("\n(faild to get order id from \"{0}\")", orderZipPath);
				if (m_showUI)
				{
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
				}
			}
                                    
			// CheckFonts puts the list of missing fonts into m_lastError; it is shown and also
			// written to a temp text file opened for the user, while ok stays true.
			if (ok)
			{
				if (m_showUI)
				{
					if (!CheckFonts())
					{
						MessageBox.Show(m_lastError, "Warning");
                        OpenNotePadFile(m_lastError);
					}
				}
			}

			return ok;
		}

		/// <summary>
		/// Loads an order delivered as a folder holding Pictures and Folders.zip, named by the
		/// order ID. Folders.zip is extracted into a temp folder and the rest of the order folder
		/// is copied beside it, so LoadTempOrder sees the same layout as an extracted zip. A folder
		/// that fails IsFtpOrderFolder returns false without any message or m_lastError.
		/// </summary>
		public bool LoadFtpOrderAlbum(string orderFolder)
		{
			bool ok = true;
			if (ok = FtpOrderUtil.IsFtpOrderFolder(orderFolder))
			{
				string orderID = Path.GetFileName(orderFolder);
                if (ok = new DBOrder(m_dbHandle).ReadOrderID(orderID) <= 0)
                {
				    string tempOrderPath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.GetRandomFileName()), orderID);
				    try
				    {
					    string zippedFoldersPath = Path.Combine(orderFolder, FtpOrderUtil.FoldersFile);
					    if (ok = DoUnzip(zippedFoldersPath, tempOrderPath, m_showUI))
					    {
						    // The copied Pictures folder is the one whose SaveNames.txt
						    // LoadTempOrder uses; the return value of this copy is not checked.
						    FileUtils.CopyDirectory(orderFolder, new string[] { zippedFoldersPath }, tempOrderPath, null, true, false);
						    if (ok = LoadTempOrder(tempOrderPath))
						    {
							    if (m_showUI)
							    {
								    DirectoryInfo loadedDir = new DirectoryInfo(Path.Combine(m_baseFolder, "Loaded"));
								    if (String.Compare(loadedDir.FullName, Path.GetDirectoryName(orderFolder), true, CultureInfo.InvariantCulture) != 0)
								    {
									    string destDir = loadedDir.FullName;
									    // MoveLoadedOrder copies the order's parts into the chosen
									    // folder and deletes the source folder when that
									    // succeeded.
									    MoveLoadedOrder(orderFolder, ref destDir);
								    }
							    }
						    }
						    else
						    {
							    m_lastError = ApplicationTexts.Global.Text(10214);
							    if (m_showUI)
							    {
								    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
							    }
						    }
					    }
				    }
				    catch (Exception ex)
				    {
					    ok = false;
					    m_lastError = ApplicationTexts.Global.Text(10214) + "\n" + ex.Message;
					    if (m_showUI)
					    {
						    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
					    }
				    }
				    finally
				    {
					    try
					    {
						    if (Directory.Exists(tempOrderPath))
							    Directory.Delete(tempOrderPath, true);
					    }
					    catch
					    {
					    }
				    }
                }
                else
                {
                    m_lastError = ApplicationTexts.Global.Text(10003) + String.Format("\n( order id - \"{0}\")", orderID); ;
                    if (m_showUI)
                    {
                        MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
                    }
                }
			}

			if (ok)
			{
				if (m_showUI)
				{
					if (!CheckFonts())
					{
						MessageBox.Show(m_lastError, "Warning");
                        OpenNotePadFile(m_lastError);
					}
				}
			}

			return ok;
		}
		#endregion UnzipAndLoadAlbum

		/// <summary>
		/// Builds a header line followed by one line per corrupted file into corruptedFiles and
		/// optionally shows it. The header falls back to built-in English when
		/// ApplicationTexts.Global is null. An empty collection leaves corruptedFiles untouched.
		/// </summary>
		static void ShowCorruptedFiles(StringCollection corruptedFilesCollection, ref string corruptedFiles, bool showCorruptedFiles)
		{
			if (corruptedFilesCollection.Count > 0)
			{
				string str = "CRC check failed due to errors in the following files";
				if (ApplicationTexts.Global != null)
				{
					str = ApplicationTexts.Global.Text(10324);
				}

				string info = str+"\n";
				int i = 0;
				while (i < corruptedFilesCollection.Count)
					info += corruptedFilesCollection[i++] + "\n";
				corruptedFiles = info;
				
				if (showCorruptedFiles)
					CultureSupport.ShowMessageBox(info);
			}
		}	

		#region Utility

		/// <summary>
		/// Case-insensitive extension test: "a.JPG" and "b.tiff" pass, "c.png" and a name without
		/// extension do not.
		/// </summary>
		public static bool IsImageFile(string file)
		{
			string extension = Path.GetExtension(file);
			if (string.Compare(extension, ".jpg", true, CultureInfo.InvariantCulture) == 0
				|| string.Compare(extension, ".jpeg", true, CultureInfo.InvariantCulture) == 0
				|| string.Compare(extension, ".tif", true, CultureInfo.InvariantCulture) == 0
				|| string.Compare(extension, ".tiff", true, CultureInfo.InvariantCulture) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Renders SampleImage.jpg for every page of m_orderData from its template
		/// &lt;base&gt;\&lt;order&gt;\&lt;page&gt;\&lt;page&gt;.pck, within 1000 by 1000 pixels.
		/// The first rendering failure sets m_lastError and returns false. Other exceptions, such
		/// as a template that cannot be read, return false without touching m_lastError.
		/// </summary>
		public bool CreateSampleImages(string orderNumber)
		{
			ProgressManager po = new ProgressManager();
			if (m_showUI)
				po.InitProgressDisplay(0, m_orderData.Pages.Count, 1, ApplicationTexts.Global.Text(10133), !ApplicationTexts.Global.RightToLeft);

			try
			{
				for (int i = 0; i < m_orderData.Pages.Count; i++)
				{
					AlbumOrderData.AlbumPage aPage = (AlbumOrderData.AlbumPage)m_orderData.Pages[i];

					// For base C:\Lab, order 4711 and page Page_1 this is
					// C:\Lab\4711\Page_1\Page_1.pck.
					string fn = m_baseFolder + CrossPlatform.OsUtils.DirSepStr + orderNumber + CrossPlatform.OsUtils.DirSepStr + aPage.Name + CrossPlatform.OsUtils.DirSepStr + aPage.Name + ".pck";
					TemplateFileSingle tmpl = new TemplateFileSingle();
					tmpl.ReadTemplate(fn);

					SampleImageData sampleImgData = new SampleImageData();
					sampleImgData.m_dataBase = m_dbHandle;
					sampleImgData.m_commonData = m_commonConfig;
					sampleImgData.m_maxImageSize = new Size(1000, 1000);
					sampleImgData.m_baseFolder = m_baseFolder;
					sampleImgData.m_orderNumber = orderNumber;
					sampleImgData.m_pck = fn;
					sampleImgData.m_redirectThumbs = true;
					sampleImgData.m_tmpl = tmpl;
					// The sample lands in the page folder next to the .pck, where
					// KeepASideCustomerReport and the preview copies look for it.
					sampleImgData.m_sampleFileName = m_baseFolder + CrossPlatform.OsUtils.DirSepStr + orderNumber + CrossPlatform.OsUtils.DirSepStr + aPage.Name + "\\SampleImage.jpg";

					try
					{
						TemplateMakerUtils.CreateSampleImageFile(sampleImgData);
					}
					catch (Exception ex)
					{
						m_lastError = ApplicationTexts.Global.Text(10006) + ex.Message;
						if (m_showUI)
						{
							MessageBox.Show(ApplicationTexts.Global.Text(10006) + ex.Message, ApplicationTexts.Global.Text(2));
						}
						// Clears the progress display before returning, since the outer catch is
						// not reached from here.
						if (m_showUI)
							po.CleanProgressDisplay();
						return false;
					}

					if (m_showUI)
						po.UpdateProgress();
				}
			}
			catch
			{
				if (m_showUI)
					po.CleanProgressDisplay();
				return false;
			}
			if (m_showUI)
				po.CleanProgressDisplay();
			return true;
		}
		#endregion Utility

		/// <summary>
		/// Replaces file with the JSON form of sharedImages in UTF-16; failures are shown through
		/// OnException rather than thrown.
		/// </summary>
		public static void WriteSharedImagesProperties(PhotoShare_OrderData sharedImages, string file)
		{
			try
			{
				if (File.Exists(file))
					File.Delete(file);

				string buff = JavaScriptUtility.ConvertToJSON(sharedImages);
				File.WriteAllText(file, buff, Encoding.Unicode);
			}
			catch (Exception ex)
			{
				OnException(ex);
			}
		}

		/// <summary>
		/// Fills sharedImages from the UTF-16 JSON file; a missing file leaves it unchanged, and
		/// parse or read errors go to the log rather than to the caller.
		/// </summary>
		public static void ReadSharedImagesProperties(PhotoShare_OrderData sharedImages, string file)
		{
			LogWriter.WriteLog("PhotoShare", "Reading order file '" + file + "'");
			try
			{
                if (File.Exists(file))
                {
				    string buff = File.ReadAllText(file, Encoding.Unicode);
				    JavaScriptUtility.ConvertFromJSON<PhotoShare_OrderData>(buff, ref sharedImages);
				}
			}
			catch (Exception ex)
			{
				LogWriter.WriteLog("PhotoShare", "Error: " + ex.ToString());
			}
		}

        /// <summary>
        /// Reads SharedImages.txt from the album folder and then deletes it, so the data is
        /// consumed once; returns an empty PhotoShare_OrderData when the file is absent.
        /// </summary>
        PhotoShare_OrderData ReadSharedImagesProperties(string albumFolder)
        {
            PhotoShare_OrderData sharedImages = new PhotoShare_OrderData();
            string file = Path.Combine(albumFolder, "SharedImages.txt");
            if (File.Exists(file))
            {
                ReadSharedImagesProperties(sharedImages, file);
                try { File.Delete(file); } catch { }
            }
            return sharedImages;
        }

		/// <summary>
		/// Linear search of the installed GDI+ encoders by format GUID; SaveAsJpeg passes
		/// ImageFormat.Jpeg.Guid. Returns null when none matches.
		/// </summary>
		static ImageCodecInfo FindEncoder(Guid guid)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < encoders.Length; i++)
			{
				ImageCodecInfo info = encoders[i];
				if (info.FormatID.Equals(guid))
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search by MIME type, compared case-insensitively, so "IMAGE/JPEG" finds the JPEG
		/// encoder.
		/// </summary>
		static ImageCodecInfo FindEncoder(string mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < encoders.Length; i++)
			{
				ImageCodecInfo info = encoders[i];
				if (String.Compare(info.MimeType, mimeType, true, CultureInfo.InvariantCulture) == 0)
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Shows the box on a background thread so the caller, such as DownloadImage, returns at
		/// once; as a background thread it does not keep the process alive.
		/// </summary>
		static void OnExceptionAsinc(string message)
		{
            new Thread(() => MessageBox.Show(message, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Hand)) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Returns a clone of image with its pixel format unchanged; on failure it logs, shows the
		/// exception and returns null.
		/// </summary>
		static Bitmap Create24bppRgbBitmap(Bitmap image, int width, int height)
		{
			Bitmap rgbImage = null;
			try
			{
				rgbImage = (Bitmap)image.Clone();
			}
			catch (Exception ex)
			{
				LogWriter.WriteLog("Aurigma_Error", "On Create24bppRgbBitmap: " + ex.ToString());

				rgbImage = null;
				OnException(ex);
			}

			return rgbImage;
		}

		/// <summary>
		/// Saves a clone of image as JPEG with the default encoder settings and disposes the clone
		/// in every case; exceptions are shown and turn into false.
		/// </summary>
		static bool SaveAs24bppRgbBitmap(Bitmap image, string imagePath)
		{
			bool ok = false;
			Bitmap clone = null;
			try
			{
				if (ok = (clone = Create24bppRgbBitmap(image, image.Width, image.Height)) != null)
				{
					clone.Save(imagePath, ImageFormat.Jpeg);
				}
			}
			catch (Exception ex)
			{
				OnException(ex);
				LogWriter.WriteLog("Aurigma_Error", "At SaveAs24bppRgbBitmap(" + imagePath + "): " + ex.Message);

				ok = false;
			}
			finally
			{
				if (clone != null)
					clone.Dispose();
			}
			return ok;
		}

		/// <summary>
		/// Saves with the JPEG encoder and a single Quality parameter, which GDI+ reads on a 0 to
		/// 100 scale; errors throw to the caller.
		/// </summary>
		static bool SaveAsJpeg(Bitmap image, string sourceImagePath, string destImagePath, int jpegQuality)
		{
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)jpegQuality);
			image.Save(destImagePath, FindEncoder(ImageFormat.Jpeg.Guid), parameters);
			return true;
		}

		/// <summary>
		/// Picks the save path by format. A 24bpp JPEG or in-memory bitmap goes through SaveAsJpeg
		/// with jpegQuality; anything else, such as a 32bpp or indexed image, or an exception on
		/// the first path, goes through SaveAs24bppRgbBitmap at default quality. A null image
		/// returns false.
		/// </summary>
		public static bool SaveImageAsJpeg(Bitmap image, string sourceImagePath, string destImagePath, int jpegQuality)
		{
			bool ok = true;
			if (ok = (image != null))
			{
				if ((image.RawFormat.Equals(ImageFormat.Jpeg) || image.RawFormat.Equals(ImageFormat.MemoryBmp)) && (image.PixelFormat == PixelFormat.Format24bppRgb))
				{
					try
					{
						ok = SaveAsJpeg(image, sourceImagePath, destImagePath, jpegQuality);
					}
					catch (Exception ex)
					{
						string message = ex.Message;

						ok = SaveAs24bppRgbBitmap(image, destImagePath);
					}
				}
				else
				{
					ok = SaveAs24bppRgbBitmap(image, destImagePath);
				}
			}
			return ok;
		}

		#region DownloadImage
		/// <summary>
		/// Fetches imageUri with WebRequest and decodes the whole response. Errors show an
		/// asynchronous message box and give null.
		/// </summary>
		public static Bitmap DownloadImage(string imageUri)
		{
			System.Net.WebResponse response = null;
			Stream stream = null;
			Bitmap image = null;
			try
			{
				if ((response = System.Net.WebRequest.Create(imageUri).GetResponse()) != null)
				{
					if ((stream = response.GetResponseStream()) != null)
					{
						// The memory stream is not disposed because GDI+ needs the source stream
						// for the lifetime of an image created with Image.FromStream.
						MemoryStream imageStream = new MemoryStream();
						stream.CopyTo(imageStream);
						// Rewinds after CopyTo left the position at the end; otherwise decoding
						// would start at the end and fail.
						imageStream.Position = 0;
						// Arguments turn on embedded color management and full validation of the
						// image data; the cast throws for non-bitmap images such as metafiles,
						// which the catch handles.
						image = (Bitmap)Image.FromStream(imageStream, true, true);
					}
				}
			}
			catch (Exception ex)
			{
				// The image is assigned only as the last step of the try, so it is normally still
				// null here.
				if (image != null)
					image.Dispose();
				
				image = null;

				OnExceptionAsinc(string.Format("{0}\r\n{1}", imageUri, ex.Message));
			}
			finally
			{
				if (stream != null)
					stream.Close();
				if (response != null)
					response.Close();
			}
			return image;
		}

		/// <summary>
		/// Loads the SDK assembly from the application's startup folder and creates
		/// PhotoShareSDK.PhotoShareLabSideSDK by name. A missing DLL gives null silently; load
		/// errors are shown and give null; a type not deriving from PhotoShare_LabSide gives null
		/// through the as cast.
		/// </summary>
		private PhotoShare_LabSide LoadLabSideSDK()
		{
			PhotoShare_LabSide labSideSDK = null;
			string sdkPath = Path.Combine(OsUtils.ApplicationStartup, "PhotoShareLabSideSDK.dll");
			if (File.Exists(sdkPath))
			{
				try
				{
					Assembly sdkAssembly = Assembly.LoadFile(sdkPath);
					labSideSDK = sdkAssembly.CreateInstance("PhotoShareSDK.PhotoShareLabSideSDK") as PhotoShare_LabSide;
				}
				catch (Exception ex)
				{
					OnException(ex);
					labSideSDK = null;
				}
			}
			return labSideSDK;
		}

		private void DowloadImageFromWeb(string fileSharingFromString, string fileName)
		{
			if(m_labSideSDK == null)
				m_labSideSDK = LoadLabSideSDK();
		}

		/// <summary>
		/// True only when the HaspCntl initializes and reports the WebPhotoSharing module.
		/// </summary>
		bool ReadWebPhotoSharePermissionFromHasp()
		{
			bool ok = false;
			HaspCntl hasp = new HaspCntl();
			if (ok = hasp.Initialize())
			{
				ok = hasp.HasModule(ProgramModule.WebPhotoSharing);
			}

			return ok;
		}
        /// <summary>
        /// Draws a red five-pixel X corner to corner onto image in place. Graphics.FromImage throws
        /// for indexed pixel formats, and the empty catch then leaves the image unchanged.
        /// </summary>
        public static void CrucifyImage(Image image)
        {
            if (image != null)
            {
                try
                {
                    Graphics graphics = null;
                    if ((graphics = Graphics.FromImage(image)) != null)
                    {
                        Pen pen = new Pen(Color.Red, 5f);
                        graphics.DrawLine(pen, 0, 0, image.Width, image.Height);
                        graphics.DrawLine(pen, image.Width, 0, 0, image.Height);
                        pen.Dispose();
                        graphics.Dispose();
                    }
                }
                catch
                { }
            }
        }

		/// <summary>
		/// Returns null for an empty or missing path; otherwise whatever ImageUtil.SafeOpenBitmap
		/// returns.
		/// </summary>
		public static Bitmap LoadImage(string imagePath)
		{
			Bitmap image = null;
			if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
			{
				image = ImageUtil.SafeOpenBitmap(imagePath);
			}
			return image;
		}
        /// <summary>
        /// Marks the picture file at imagePath with a red X and writes it back over itself.
        /// Failures are logged and shown without rethrowing.
        /// </summary>
        public static void CrucifyImage(string imagePath, int jpegQuality)
        {
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                Bitmap image = null;
                try
                {
                    if ((image = LoadImage(imagePath)) != null)
                    {
                        // Drawing happens on a copy, and the loaded image is disposed before the
                        // save so any hold it has on the file is dropped before it is overwritten.
                        Bitmap clone = new Bitmap(image);
                        image.Dispose();

                        CrucifyImage(clone);

                        SaveImageAsJpeg(clone, imagePath, imagePath, jpegQuality);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteLog("Aurigma_Error", "On Crucify: " + ex);
                    OnException(ex); // this is a non critical exception
                }
            }
        }

		#endregion DownloadImage

		#region Album
		/// <summary>
		/// Validates an extracted order in m_baseFolder\orderNumber and registers it. The checks
		/// are: not already in the database, order file readable, HaspCntl module present for
		/// OrderSdk orders, lab name, customer permission and album structure. It then collects the
		/// picture list, renders samples and creates order, jobs and file rows, deleting the order
		/// row if any of those fail. Finally it emails a confirmation when User.ini gave an
		/// address.
		/// </summary>
		public bool LoadAlbum(string orderNumber)
		{
			ArrayList files = new ArrayList();
			string orderPicturesMainFolder = FileAlbumOrder.GetAlbumPicturesFolder(m_baseFolder, orderNumber);
			string mainPicThumbsFolder = FileAlbumOrder.GetAlbumThumbsFolder(m_baseFolder, orderNumber);

			DBOrder dbOrder = new DBOrder(m_dbHandle);
			// Any positive ID means the order number is already registered, so a second load of
			// the same order stops here.
			long tempOrderID = dbOrder.ReadOrderID(orderNumber);
			if (tempOrderID > 0)
			{
				m_lastError = ApplicationTexts.Global.Text(10003);
				if (m_showUI)
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
				return false;
			}

			FileAlbumOrder albumOrderFile = new FileAlbumOrder();

			// A failed read returns false without setting m_lastError.
			if (!albumOrderFile.ReadAlbumOrder(m_baseFolder, orderNumber, m_commonConfig.AlbumFolder))
			{
				return false;
			}


			if (albumOrderFile.AlbumOrder.PaymentType == PaymentTypes.OrderSdk)
			{
				HaspCntl hasp = new HaspCntl();
				bool ok = false;
				if (ok = hasp.Initialize())
				{
					ok = hasp.HasModule(ProgramModule.OrderSKD);
					// The missing-module text is prepared as soon as HaspCntl initializes; it is
					// shown only when the module check fails.
					m_lastError = ApplicationTexts.Global.Text(939) + ":\n\n" + "\"Order SDK\"";
				}
				else
				{
					m_lastError = ApplicationTexts.Global.Text(901);
				}

				if (!ok)
				{
					if (m_showUI)
						MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
					return false;
				}
			}

			PhotoLabData sitePhotoLab = new PhotoLabData();
			DBContact contactMngr = new DBContact(m_dbHandle);
			contactMngr.ReadPhotoLab(sitePhotoLab);
			// With no zip password configured, a non-sample order must name this site's photo lab
			// (compared case-insensitively); with a password set, the lab check is skipped.
			if (m_commonConfig.ZipPassword == "")
			{
				if (!albumOrderFile.AlbumOrder.SampleAlbum)
				{
					if (string.Compare(albumOrderFile.AlbumOrder.PhotoLabName, sitePhotoLab.Company, true, CultureInfo.InvariantCulture) != 0)
					{
						m_lastError = ApplicationTexts.Global.Text(10280) + " " + ApplicationTexts.Global.Text(10281);
						if (m_showUI)
							MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
						return false;
					}
				}
			}

			// m_orderData is set here, before the permission check, so it stays set even when
			// loading fails further on.
			m_orderData = albumOrderFile.AlbumOrder;

			if (!contactMngr.IsContactPermitted(System.Convert.ToInt32(albumOrderFile.AlbumOrder.OrderData.CustomerId), CustomerPermitType.AlbumMaker))
			{
				m_lastError = ApplicationTexts.Global.Text(10205) + " " + ApplicationTexts.Global.Text(10281);
				if (m_showUI)
					MessageBox.Show(ApplicationTexts.Global.Text(10205), ApplicationTexts.Global.Text(2));
				return false;
			}


			// The structure check and later the email use a fresh copy of the configuration read
			// from the database, not m_commonConfig.
			AlbumStructureUtil albumStructureUtil = new AlbumStructureUtil();

			CommonConfigData commonConfigData = new CommonConfigData();

			DBCommonConfig commonCfg = new DBCommonConfig(m_dbHandle);
			commonCfg.ReadConfig(commonConfigData);


            // Without UI a failed check aborts. With UI, Cancel aborts, No continues with the
            // album as it is, and Yes reruns CheckAlbum with its last argument true and
            // m_commonConfig; if that also fails, the user may still continue or abort.
            if (!albumStructureUtil.CheckAlbum(commonConfigData, orderNumber, m_baseFolder, false))
            {
                m_lastError = ApplicationTexts.Global.Text(13065) + "\r\n" + albumStructureUtil.Error;
                if (m_showUI)
                {   
                    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(13), MessageBoxButtons.OK, MessageBoxIcon.Warning);                    
					OpenNotePadFile(m_lastError);
                    DialogResult drAns = MessageBox.Show(ApplicationTexts.Global.Text(13066), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNoCancel);
                    if (drAns == DialogResult.Cancel)
                    {
                        return false;
                    }
                    else if (drAns == DialogResult.Yes)
                    {
                        if (!albumStructureUtil.CheckAlbum(m_commonConfig, orderNumber, m_baseFolder, true))
                        {
                            if (MessageBox.Show(ApplicationTexts.Global.Text(13067), ApplicationTexts.Global.Text(2), MessageBoxButtons.YesNo) == DialogResult.No)
                                return false;
                        }
                    }
                }
                else
                    return false;
            }

			// The thumbs folder may be missing in a fresh order, and AlbumPicFileData is given its
			// path below.
			if (!Directory.Exists(mainPicThumbsFolder))
				Directory.CreateDirectory(mainPicThumbsFolder);

			// Also set by NewDBOrder; this earlier assignment keeps the folder available to
			// anything reading OrderData before the order row exists.
			m_orderData.OrderData.Folder = orderPicturesMainFolder;

			// Only top-level files count; subfolders of Pictures are ignored.
			string[] pics = Directory.GetFiles(orderPicturesMainFolder);

			ProgressManager po = new ProgressManager();
			if (m_showUI)
				po.InitProgressDisplay(0, pics.Length, 1, ApplicationTexts.Global.Text(10134), !ApplicationTexts.Global.RightToLeft);
			try
			{
				bool psSDK_ok = ReadWebPhotoSharePermissionFromHasp();
				for (int i = 0; i < pics.Length; i++)
				{
					if (m_showUI)
						po.UpdateProgress();

					// Progress has already advanced, so skipped non-image files still count toward
					// the bar.
					if(!IsImageFile(pics[i]))
					{
						continue;
					}

					string original_anonymous_hires_pic = pics[i];
					string original_anonymous_hires_picFileName = Path.Combine(mainPicThumbsFolder, Path.GetFileName(original_anonymous_hires_pic));

					System.Drawing.Bitmap picture_hires = null; 
					try
					{
						// Each picture is opened once to see whether it decodes; open errors are
						// logged under the Aurigma_Error category.
						picture_hires = ImageUtil.SafeOpenBitmap(original_anonymous_hires_pic);
					}
					catch (Exception ex)
					{
						string message = ex.Message;
                        LogWriter.WriteLog("Aurigma_Error", "On Safeopen and InjectBitmapToFile: " + message);
					}

					bool ok = false;
					if (picture_hires != null)
					{
						ok = true;
						try
						{
							picture_hires.Dispose();
						}
						catch (Exception ex)
						{
							string message = ex.Message;
						}
					}
					else
					{
						ok = true;
					}

					if(!ok)
					{
						m_lastError = ApplicationTexts.Global.Text(10006) + "(GetThumbnailImage \"" + original_anonymous_hires_picFileName + "\" (1))";
						if (m_showUI)
						{
							po.CleanProgressDisplay();
							MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
						}
						return false;
					}

					// One record per picture, holding its file name, the thumbs folder and the
					// pictures folder; the list feeds AddDBOrderFiles.
					AlbumPicFileData tApd = new AlbumPicFileData(Path.GetFileName(pics[i]), mainPicThumbsFolder, orderPicturesMainFolder);
						tApd.MaxSize = m_maxPixSize;
						files.Add(tApd);
				}
            }
            catch (Exception ex)
            {
                // Any exception while collecting pictures aborts before anything reaches the
                // database.
                m_lastError = ApplicationTexts.Global.Text(10006) + ex.Message + " (2)";
                if (m_showUI)
                {
                    po.CleanProgressDisplay();
                    MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
                }
                return false;
            }

            if (m_showUI)
                po.CleanProgressDisplay();

            // Creating sample images
            if (!CreateSampleImages(orderNumber))
                return false;

            // Samples were rendered before this point, so a rendering failure leaves no database
            // rows. Order, jobs and files are then created in that order, each step only after the
            // previous one succeeded.
            bool created = false;
            if (created = NewDBOrder())
                if (created = NewJob())
                    created = AddDBOrderFiles(files);

            if (!created)
            {
                // delete the order ... 
                long tmpOrderID = 0;
                // Rolls back by removing the order row found by number; jobs already created by
                // NewJob are not removed here.
                if ((tmpOrderID = dbOrder.ReadOrderID(orderNumber)) > 0)
                    dbOrder.RemoveOrder(tmpOrderID);
                return false;
            }

            try
            {
                // m_endCustomer was filled by AddOrderEndCustomer during NewDBOrder, so an order
                // without User.ini or without an address sends no email.
                if (m_endCustomer.Email != string.Empty)
                {
                    CustomerData customer = new CustomerData();
                    PhotoLabData lab = new PhotoLabData();
                    PhotoLabData photolab = new PhotoLabData();
                    string albumGroupName = string.Empty;

                    int i = 0;

                    bool found = false;

                    // Re-reads the stored end customer up to five times, 20 ms apart, until it has
                    // an email; after about 100 ms without one, no email is sent.
                    for (i = 0; i < 5; i++)
                    {
                        // end customer read
                        customer = contactMngr.ReadDynamicCustomer(m_orderData.OrderData.EndCustomerId);
                        if (!String.IsNullOrEmpty(customer.Email))

                        {
                            found = true;
                            break;
                        }

                        Thread.Sleep(20);
                    }

                    if (found == true)
                    {
                        // lab
                        for (i = 0; i < 3; i++)
                        {
                            // Up to three tries, 20 ms apart, to find the customer record sharing
                            // the end customer's number; its ID is what links the order to a photo
                            // lab contact.
                            photolab.ID = contactMngr.ReadCustomerId(customer.Number);
                            // must be not zero so I have a way to choose an Email destination
                            if (photolab.ID != 0)
                            {
                                found = true;
                                break;
                            }

                            Thread.Sleep(20);
                        }

                        if (photolab.ID != 0)
                        {

                            // Reads all customers up to five times until the list is non-empty,
                            // then copies the contact whose ID matches; the loop stops after the
                            // first non-empty list even without a match.
                            for (i = 0; i < 5; i++)
                            {
                                ArrayList myPhotolabs = new ArrayList();
                                contactMngr.ReadCustomers(myPhotolabs);
                                if (myPhotolabs.Count > 0)
                                {
                                    for (int j = 0; j < myPhotolabs.Count; j++)
                                    {
                                        ContactData cont = (ContactData)myPhotolabs[j];
                                        if (photolab.ID == cont.ID)
                                        {
                                            photolab.Copy(cont);
                                            found = true;
                                            break;
                                        }
                                    }

                                    break;
                                }

                                Thread.Sleep(20);
                            }

                            // The group name is looked up only when a matching contact was copied
                            // in; group reads are retried up to three times without delay.
                            if (photolab.Number != string.Empty)
                            {
                                try
                                {
                                    NameIDList groupData = new NameIDList();

                                    for (i = 0; i < 3; i++)
                                    {
                                        contactMngr.ReadContactGroups(groupData);
                                        if (groupData.Count != 0)
                                        {
                                            break;
                                        }
                                    }

                                    if (groupData.Count != 0)
                                    {
                                        for (i = 0; i < groupData.Count; i++)
                                        {
                                            // Picks the name of the group the contact belongs to;
                                            // without a match albumGroupName stays empty.
                                            if (groupData.ID(i) == photolab.GroupId)
                                            {
                                                albumGroupName = groupData.Name(i);
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string message = ex.Message;
                                }
                            }
                        }

                        lab = sitePhotoLab;

                        // Passes both this site's lab data and the customer's lab contact, which
                        // stays empty when no contact was found.
                        AutoMailUtil.SendLoadAlbumEmailConfirmation(customer, commonConfigData, m_orderData, sitePhotoLab, photolab, albumGroupName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Shown even when m_showUI is false, and the order still counts as loaded.
                MessageBox.Show(ex.ToString(), ApplicationTexts.Global.Text(2));
            }

            return true;
		}

		/// <summary>
		/// Reads the physical album type named in m_orderData from m_albumsFolder. A failed read
		/// returns null, and m_lastError is set only when UI is on.
		/// </summary>
		public AlbumTypeData GetPhysicalAlbumData()
		{
			TemplateFileAlbumType aTypeFile = new TemplateFileAlbumType(m_albumsFolder);
			if (!aTypeFile.ReadPhysicalAlbum(m_orderData.PhysicalAlbumName))
			{
				if (m_showUI)
				{
					m_lastError = ApplicationTexts.Global.Text(10005);
					MessageBox.Show(ApplicationTexts.Global.Text(10005), ApplicationTexts.Global.Text(2));
				}

				return null;
			}

			return aTypeFile.AlbumTypeData;
		}

		/// <summary>
		/// Inserts the order row and the album order row, then the shipped customers. The end
		/// customer is stored first so that EndCustomerId goes into the order row. NewAlbumOrder is
		/// keyed by OrderData.ID, the value after NewOrder ran.
		/// </summary>
		public bool NewDBOrder()
		{
			AlbumTypeData aPhysicalAlbumData = GetPhysicalAlbumData();

			if (aPhysicalAlbumData == null)
				return false;

			DBOrder dbOrder = new DBOrder(m_dbHandle);
			DBAlbumOrder dbALbum = new DBAlbumOrder(m_dbHandle);


			m_orderData.OrderData.OrderType = OrderTypes.Album;
			// Every payment status except NotPayed counts as paid.
			m_orderData.OrderData.Paid = !(m_orderData.WasPaid == PaymentStatusTypes.NotPayed);
			m_orderData.OrderData.Copies = m_orderData.OrderData.Copies;
			m_orderData.OrderData.Folder = FileAlbumOrder.GetAlbumPicturesFolder(m_baseFolder, m_orderData.OrderData.Number);
			m_orderData.OrderData.Status = OrderStatusTypes.Loaded;
			// Page counting depends on the physical album type read above, which is why a missing
			// album type aborts before any insert.
			m_orderData.CalcMiddlePagesNumber(aPhysicalAlbumData);

			AddOrderEndCustomer();

			// NewOrder returning 0 means no order row was created.
			if (dbOrder.NewOrder(m_orderData.OrderData) == 0)
			{
				m_lastError = ApplicationTexts.Global.Text(1094);
				if (m_showUI)
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
				return false;
			}
			else if (!dbALbum.NewAlbumOrder(m_orderData.OrderData.ID, m_orderData))
			{
				m_lastError = "Error inserting the album order";
				if (m_showUI)
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
				return false;
			}

			AddOrderShippedCustomers();

			return true;
		}

		public void AddOrderEndCustomer()
		{
			// Resets the end customer and EndCustomerId to 0, so an order without User.ini is
			// stored with no end customer.
			m_endCustomer = new CustomerData();
			m_endCustomer.Type = ContactData.ContactTypes.Dynamic;


			m_orderData.OrderData.EndCustomerId = 0;
			// User.ini sits in the order folder; on the sending side CopyOrderFolders puts the
			// application's User.ini there.
			string endUserFile = System.IO.Path.Combine(System.IO.Path.Combine(this.m_baseFolder, m_orderData.OrderData.Number), "User.ini");
			if (System.IO.File.Exists(endUserFile))
			{
				if (ContactDetailsFile.ReadContactData(endUserFile, m_endCustomer, true))
				{
					if (!String.IsNullOrEmpty(m_endCustomer.Number))
					{
						// A customer already stored with the same number lends its group to the
						// new dynamic record.
						m_endCustomer.GroupId = new DBContact(m_dbHandle).ReadCustomerGroupId(m_endCustomer.Number);
					}

					if (new DBContact(m_dbHandle).NewDynamicCustomer(m_endCustomer))
					{
						// The ID is taken only after NewDynamicCustomer succeeded; on failure
						// EndCustomerId stays 0.
						m_orderData.OrderData.EndCustomerId = m_endCustomer.ID;
					}
				}
			}
		}

		/// <summary>
		/// When the order has no shipped customers, a copy of the end customer is shipped.
		/// </summary>
		public void AddOrderShippedCustomers()
		{
			// Each shipped customer, including the end-customer copy added below, is stored with
			// the end customer's number and group. The order link is made only for those that
			// NewShippedCustomer stored, and failures are skipped silently.
			DBContact contactMgr = new DBContact(m_dbHandle);
			DBAlbumOrder albumMgr = new DBAlbumOrder(m_dbHandle);

			AlbumShippedCustomer aShippedCustomer;
			if (m_orderData.ShippedCustomers.Count == 0)
			{
				aShippedCustomer = new AlbumShippedCustomer();
				aShippedCustomer.Copy(m_endCustomer);
				// The end-customer copy ships every copy of the order.
				aShippedCustomer.Copies = m_orderData.OrderData.Copies;
				m_orderData.ShippedCustomers.Add(aShippedCustomer);
			}

			// Reads the end customer back from the database by the ID NewDBOrder stored.
			ContactData endUser = new DBContact(m_dbHandle).ReadDynamicCustomer(m_orderData.OrderData.EndCustomerId);

			for (int i = 0; i < m_orderData.ShippedCustomers.Count; i++)
			{
				aShippedCustomer = m_orderData.ShippedCustomers[i];
				aShippedCustomer.Number = endUser.Number;
				aShippedCustomer.GroupId = endUser.GroupId;

				if (!contactMgr.NewShippedCustomer(aShippedCustomer))
				{
					continue;
				}
				albumMgr.NewShippedCustomer(m_orderData.OrderData.ID, aShippedCustomer.ID, aShippedCustomer.Copies, aShippedCustomer.ShipMethod);
			}
		}

		/// <summary>
		/// Looks up the order ID by number, so it needs the order row from NewDBOrder; 0 means not
		/// found and returns false.
		/// </summary>
		public bool NewJob()
		{
			long orderId = ReadOrderID();
			if (orderId == 0)
			{
				if (m_showUI)
				{
					m_lastError = ApplicationTexts.Global.Text(10169);
					MessageBox.Show(ApplicationTexts.Global.Text(10169));
				}
				return false;
			}

			return NewJob(orderId);

		}

		/// <summary>
		/// Registers the pictures as file rows, links them to the order, and then to every job of
		/// the order. Each FileData gets the parent directory of its source record's Folder
		/// together with its name. AddOrReadFiles is handed the same list that NewOrderFiles and
		/// AddDBJobFiles use next.
		/// </summary>
		public bool AddDBOrderFiles(ArrayList files)
		{
			ArrayList tmpFiles = new ArrayList();
			for (int i = 0; i < files.Count; i++)
			{
				FileData tmpFileData = new FileData();
				FileData t = (FileData)files[i];
				tmpFileData.Folder = Path.GetDirectoryName(t.Folder);
				if (tmpFileData.Folder.EndsWith(OsUtils.DirSepStr))
					tmpFileData.Folder.Remove(tmpFileData.Folder.Length - 1, 1);

				tmpFileData.Name = t.Name;
				tmpFiles.Add(tmpFileData);
			}

			DBFile dbFile = new DBFile(m_dbHandle);
			DBOrder dbOrder = new DBOrder(m_dbHandle);
			DBJob dbJob = new DBJob(m_dbHandle);

			dbFile.AddOrReadFiles(tmpFiles);

			long orderID = ReadOrderID();

			dbOrder.NewOrderFiles(orderID, tmpFiles);

			return AddDBJobFiles(tmpFiles);
		}

		/// <summary>
		/// Loads all jobs of the current order in centimeters, whatever their job type, and also
		/// stores the looked-up ID in OrderData.ID; returns null when the order is not in the
		/// database.
		/// </summary>
		public ArrayList ReadJobs()
		{
			long orderID = ReadOrderID();
			if (orderID == 0)
			{
				m_lastError = ApplicationTexts.Global.Text(10169);
				if (m_showUI)
				{
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2));
				}
				return null;
			}
			m_orderData.OrderData.ID = orderID;
			DBJob dbJob = new DBJob(m_dbHandle);
			ArrayList jobs = new ArrayList();

			dbJob.ReadOrderJobs(orderID, jobs, UnitTypes.Cm, DBJob.OldJobTypes.Dont_Care);
			return jobs;
		}

		/// <summary>
		/// Creates up to three print jobs: inner pages always, then a cover and a back cover
		/// depending on the physical album. Each failure removes the jobs created before it. Output
		/// set and machine come from GetOutputsetAndMachineForJob with page sizes taken from the
		/// album's print data.
		/// </summary>
		protected bool NewJob(long orderID)
		{


			DBJob dbJob = new DBJob(m_dbHandle);

			AlbumTypeData aPhysicalAlbumData = GetPhysicalAlbumData();
			if (aPhysicalAlbumData == null)
				return false;


			JobData jobLayersData = null;
			JobData jobCoverData = null;
			JobData jobBackData = null;

			bool hasCover = false;
			if (hasCover = aPhysicalAlbumData.EditableCover)
			{
				// An editable cover gets its own job except on saddle-stitch albums, where
				// SaddleStitchSeparateCover decides.
				if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.SaddleStitch ? aPhysicalAlbumData.PrintData.SaddleStitchSeparateCover : true)
				{
					hasCover = true;
				}
				else
				{
					hasCover = false;
				}
			}

			bool hasBack = false;
			// A back cover job exists only for single-page binding with SeparateBackCoverPDF set.
			if (aPhysicalAlbumData.BindingMethod == BindingMethodTypes.SinglePage)
			{
				if (aPhysicalAlbumData.PrintData.SeparateBackCoverPDF)
				{
					hasBack = true;
				}
			}
			int copiesCover = 0;
			int copiesBack = 0;
			if (hasCover)
			{
				// Cover copies: 2 for spiral covers, 4 for saddle-stitch covers with no editable
				// inside cover, otherwise 1.
				if (aPhysicalAlbumData.EditableCoverType == EditableCoverTypes.SpiralCover)
				{
					copiesCover = 2;
				}
				else if (aPhysicalAlbumData.EditableCoverType == EditableCoverTypes.SaddleStitchCover)
				{
					if (!aPhysicalAlbumData.EditableInsideCover)
					{
						copiesCover = 4;
					}
					else
					{
						copiesCover = 1;
					}
				}
				else
				{
					copiesCover = 1;
				}
			}
			else
			{
				copiesCover = 0;
			}
			if (hasBack)
			{
				copiesBack = 2;
			}



			jobLayersData = new JobData();
			jobLayersData.AutoArrange = false;
			jobLayersData.Comment = String.Empty;
			jobLayersData.ParentId = 0;
			jobLayersData.TemplateId = 0;
			jobLayersData.OrderId = orderID;
			jobLayersData.Folder = m_orderData.OrderData.Folder;
			jobLayersData.OutputType = OutputTypes.AlbumInner;

			// Inner copies count printed sides: spread books and saddle stitch count each page
			// twice. For example, a spread book with 20 pages and a cover that is neither spiral
			// nor saddle stitch gives 40 - 1 = 39.
			if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.Book)
			{
				if (aPhysicalAlbumData.BindingMethod == BindingMethodTypes.Spread)
				{
					jobLayersData.Copies = m_orderData.Pages.Count * 2;
				}
				else
				{
					jobLayersData.Copies = m_orderData.Pages.Count;
				}
			}
			else if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.PhotoBook)
			{
				jobLayersData.Copies = m_orderData.Pages.Count;
			}
			else if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.SaddleStitch)
			{
				jobLayersData.Copies = m_orderData.Pages.Count*2;
			}
			else
			{
				jobLayersData.Copies = m_orderData.Pages.Count;
			}

			// Cover and back copies are taken off the inner count because those sides come from
			// their own jobs. A saddle-stitch album with 10 pages and a separate cover without
			// editable inside gives 20 - 4 = 16.
			if (hasCover)
			{
				jobLayersData.Copies -= copiesCover;
			}

			if (hasBack)
			{
				jobLayersData.Copies -= copiesBack;
			}

			// The job is sized with the page height as width; for spread books the page width is
			// halved, so PageWidth 60 gives 30.
			double pageW = aPhysicalAlbumData.PrintData.PageHeight;
			double pageH = 0;

			if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.Book)
			{
				if (aPhysicalAlbumData.BindingMethod == BindingMethodTypes.Spread)
				{
					pageH = aPhysicalAlbumData.PrintData.PageWidth / 2;
				}
				else
				{
					pageH = aPhysicalAlbumData.PrintData.PageWidth;
				}
			}
			else
			{
				pageH = aPhysicalAlbumData.PrintData.PageWidth;
			}

			if (GetOutputsetAndMachineForJob(jobLayersData, pageH, pageW, aPhysicalAlbumData.Name))
			{
				if (dbJob.NewJob(jobLayersData, true) == 0)
				{
					m_lastError = "Album pages : Failed to create album pages job.";
					if (m_showUI)
					{
						if (m_showUI)
						{
							MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					return false;
				}
			}
			else
			{
				m_lastError = ApplicationTexts.Global.Text(56058);
				if (m_showUI)
				{
					MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}

			if (hasCover)
			{
				// The cover job is created only when the order names neither a cover color nor a
				// material; otherwise copiesCover was still subtracted from the inner job above.
				if (String.IsNullOrEmpty(m_orderData.CoverColor) && String.IsNullOrEmpty(m_orderData.CoverMaterial))
				{
					jobCoverData = new JobData();
					jobCoverData.AutoArrange = false;
					jobCoverData.Comment = String.Empty;
					jobCoverData.ParentId = 0;
					jobCoverData.TemplateId = 0;
					jobCoverData.OrderId = orderID;
					jobCoverData.Folder = m_orderData.OrderData.Folder;
					jobCoverData.OutputType = OutputTypes.AlbumCover;

					jobCoverData.Copies = copiesCover;

					// Cover size mirrors the inner job: height as width, and CoverWidth halved for
					// saddle stitch without editable inside cover and for spiral covers.
					pageW = aPhysicalAlbumData.PrintData.CoverHeight;
					pageH = 0;

					if (aPhysicalAlbumData.AlbumProductType == AlbumProductTypes.SaddleStitch)
					{
						if (!aPhysicalAlbumData.EditableInsideCover)
						{
							pageH = aPhysicalAlbumData.PrintData.CoverWidth / 2;
						}
						else
						{
							pageH = aPhysicalAlbumData.PrintData.CoverWidth;
						}
					}
					else
					{
						if (aPhysicalAlbumData.EditableCoverType == EditableCoverTypes.SpiralCover)
						{
							pageH = aPhysicalAlbumData.PrintData.CoverWidth / 2; // Here it's left and right pages.
						}
						else
						{
							pageH = aPhysicalAlbumData.PrintData.CoverWidth;
						}
					}

					if (GetOutputsetAndMachineForJob(jobCoverData, pageH, pageW, aPhysicalAlbumData.Name + "_Cover"))
					{
						if (dbJob.NewJob(jobCoverData, true) == 0)
						{
							// Removing the inner job keeps the order from keeping a partial job
							// set; the caller then removes the order row.
							dbJob.RemoveJob(jobLayersData.ID, jobLayersData.ParentId);
							m_lastError = "Album cover : Failed to create album cover's job.";
							if (m_showUI)
							{
								if (m_showUI)
								{
									MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
							}
							return false;
						}
					}
					else
					{
						dbJob.RemoveJob(jobLayersData.ID, jobLayersData.ParentId);
						m_lastError = ApplicationTexts.Global.Text(56059);
						if (m_showUI)
						{
							MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						return false;
					}
				}
			}

			if (hasBack)
			{
				jobBackData = new JobData();
				jobBackData.AutoArrange = false;
				jobBackData.Comment = String.Empty;
				jobBackData.ParentId = 0;
				jobBackData.TemplateId = 0;
				jobBackData.OrderId = orderID;
				jobBackData.Folder = m_orderData.OrderData.Folder;
				jobBackData.OutputType = OutputTypes.AlbumBackcover;

				jobBackData.Copies = copiesBack;

				// Back cover sizes are passed as CoverWidth then CoverHeight, halving the height
				// for spiral covers, and the output set name has no _Cover suffix.
				pageW = aPhysicalAlbumData.PrintData.CoverWidth;
				pageH = aPhysicalAlbumData.EditableCoverType == EditableCoverTypes.SpiralCover
					? aPhysicalAlbumData.PrintData.CoverHeight / 2
						: aPhysicalAlbumData.PrintData.CoverHeight;

				if (GetOutputsetAndMachineForJob(jobBackData, pageW, pageH, aPhysicalAlbumData.Name))
				{
					if (dbJob.NewJob(jobBackData, true) == 0)
					{
						// Removes whichever earlier jobs exist; jobCoverData is null when no cover
						// job was created.
						if (jobLayersData != null)
							dbJob.RemoveJob(jobLayersData.ID, jobLayersData.ParentId);
						if (jobCoverData != null)
							dbJob.RemoveJob(jobCoverData.ID, jobCoverData.ParentId);
						m_lastError = "Album Backcover : Failed to create album cover's job.";
						if (m_showUI)
						{
							if (m_showUI)
							{
								MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						return false;
					}
				}
				else
				{
					if (jobLayersData != null)
						dbJob.RemoveJob(jobLayersData.ID, jobLayersData.ParentId);
					if (jobCoverData != null)
						dbJob.RemoveJob(jobCoverData.ID, jobCoverData.ParentId);
					m_lastError = ApplicationTexts.Global.Text(56060);
					if (m_showUI)
					{
						MessageBox.Show(m_lastError, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Links the same file list to every job of the order, with 1 as the third argument, and
		/// stops at the first failure. An order with no jobs returns false because ok starts false.
		/// </summary>
		protected bool AddDBJobFiles(ArrayList tempFiles)
		{
			bool ok = false;

			DBJob dbJob = new DBJob(m_dbHandle);

			ArrayList jobs = ReadJobs();

			foreach (JobData jobData in jobs)
			{
				if (!(ok = dbJob.NewJobFiles(jobData.ID, tempFiles, 1)))
				{
					break;
				}
			}

			return ok;
		}

		/// <summary>
		/// Finds an output set for the paper size, or creates one, then stores its ID, the order's
		/// paper surface, the default machine for that set and surface, and the matching machine
		/// width in job. Returns true in every path shown.
		/// </summary>
		public bool GetOutputsetAndMachineForJob(JobData job, double paperW, double paperH, string name)
		{
			DBOutputSet outputSetMngr = new DBOutputSet(m_dbHandle);
			OutputSetData aOutputSet = new OutputSetData();
			
			// ReadOutputSet is called with 0.5 as its third argument; on a miss a new set is
			// created as below.
			if (!outputSetMngr.ReadOutputSet(paperW, paperH, 0.5, aOutputSet))
			{
				// Create an Outputset.
				aOutputSet.Width = Math.Max(paperW, paperH);
				// A new set stores the larger side as Width and the smaller as Height, so 20 by 30
				// and 30 by 20 give the same set.
				aOutputSet.Height = Math.Min(paperW, paperH);
				aOutputSet.CmDisplay  = name + "_Auto";
				aOutputSet.InchDisplay = name + "_Auto";
				// Ordering equal to the current count places the new set after the existing ones.
				aOutputSet.Ordering = outputSetMngr.ReadOutputSetCount();
				int itry = 1;
				// Picks the first free display name: "Classic_Auto", then "Classic_Auto_1",
				// "Classic_Auto_2" and so on.
				while (outputSetMngr.ReadOutputSetID(aOutputSet.CmDisplay) != 0)
				{
					aOutputSet.CmDisplay = name + "_Auto_" + itry.ToString();
					aOutputSet.InchDisplay = name + "_Auto_" + itry.ToString();
					itry++;
				}
				outputSetMngr.NewOutputSet(aOutputSet);
			}

			// machine and output set
			job.OutputSetId = aOutputSet.ID;
			// Reads job.OutputSetId, the ID in aOutputSet after the lookup or after NewOutputSet.
			DBMachine machine = new DBMachine(m_dbHandle);

			job.PaperSurface = m_orderData.PaperSurface;

			job.MachineId = machine.ReadDefaultMachineId(job.OutputSetId, job.PaperSurface);
            job.MachineWidth = machine.ReadMatchingWidth(job.MachineId, job.OutputSetId);

			return true;
		}

		/// <summary>
		/// Looks up the current order by its number; callers treat 0 as "not in the database".
		/// </summary>
		public long ReadOrderID()
		{
			DBOrder dbOrder = new DBOrder(m_dbHandle);
			long orderID = dbOrder.ReadOrderID(m_orderData.OrderData.Number);
			return orderID;
		}

		#endregion Album

		#region Files Unzip
		/// <summary>
		/// Shows the modal password dialog; password changes only when the user confirms with OK.
		/// </summary>
		protected bool AskForPassword(string zipName, ref string password)
		{
			AskForPasswordDlg passwordDlg = new AskForPasswordDlg();
			bool ok = false;
			if (ok = (passwordDlg.ShowDialog() == DialogResult.OK))
			{
				password = passwordDlg.Password;
			}
			return ok;
		}

		/// <summary>
		/// Extracts orderZipPath into outputFolder, trying the configured ZipPassword first. After
		/// a failure, a CRC mismatch ends with an error, and so does a zip that is not password
		/// protected or whose protection test fails. A protected zip prompts for a password under
		/// UI, repeating until success or cancel; without UI it stops with an error. m_lastError is
		/// set and shown only with UI. Exceptions return false.
		/// </summary>
		public bool DoUnzip(string orderZipPath, string outputFolder, bool showProgress)
		{
			try
			{
				bool success = false;
				string info = string.Empty;


				ZipCreator zC = new ZipCreator();

				bool again = true;
				string pass = m_commonConfig.ZipPassword;

				while (again)
				{
					if (again = !(success = zC.UnZip(orderZipPath, pass, outputFolder, true, showProgress, ApplicationTexts.Global.Text(10237), ApplicationTexts.Global.RightToLeft)))
					{
						info = zC.LastError;
						// The CRC case is recognized by the library's error text; such an archive
						// cannot be fixed by another password, so the loop ends.
						if (again = (zC.LastError.IndexOf("CRC mismatch - Zip file is corrupt") == -1))
						{
							bool isPassProtected = false;
							if (again = zC.IsPasswordProtectedZip(orderZipPath, ref isPassProtected))
							{
								if (m_showUI)
								{
									if (again = isPassProtected)
									{
										// Cancelling the password dialog ends the loop and clears
										// info, so no error box follows.
										if (!(again = AskForPassword(orderZipPath, ref pass)))
										{
											info = string.Empty;
										}
									}
								}
								else
								{
									info = ApplicationTexts.Global.Text(13050) + "\r\n" + zC.LastError;
									break;
								}
							}
						}
						else
						{
							info = ApplicationTexts.Global.Text(13050) + "\r\n" + zC.LastError;
						}
					}
				}

				if (m_showUI)
				{
					if (!success)
					{
						if (info != string.Empty)
						{
							m_lastError = info;
							CultureSupport.ShowMessageBox(info);
						}
					}
				}

				return success;
			}
			catch (Exception ex)
			{
				if (m_showUI)
					MessageBox.Show(ApplicationTexts.Global.Text(13050) + " " + ex.Message);

				return false;
			}
		}
		#endregion Files Unzip

		#region Files Move

		/// <summary>
		/// Moves the loaded zip into a folder the user picks. Cancel leaves the zip where it is; OK
		/// on a folder that cannot be created shows the error and asks again. The move is a copy
		/// followed by a delete, with errors ignored, so a failure can leave the zip in place.
		/// </summary>
		protected void MoveLoadedZip(string orderZipPath, ref string destDir)
		{
			AskForDirDlg askDirDlg = new AskForDirDlg();
			askDirDlg.Directory = destDir;


			bool cancel = true;
			do
			{
				if (cancel = (askDirDlg.ShowDialog() == DialogResult.OK))
				{
					try
					{
						cancel = !Directory.CreateDirectory(askDirDlg.Directory).Exists;
					}
					catch (Exception ex)
					{
						cancel = true;
						if (m_showUI)
						{
							m_lastError = ex.Message;
							CultureSupport.ShowMessageBox(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}

					if (!cancel)
					{
						destDir = askDirDlg.Directory;
						try
						{
							File.Copy(orderZipPath, Path.Combine(destDir, Path.GetFileName(orderZipPath)), true);
							File.Delete(orderZipPath);
						}
						catch
						{
						}
					}
				}
			} while (cancel);
		}

		/// <summary>
		/// Moves a loaded order folder into a folder the user picks, using the same dialog loop as
		/// MoveLoadedZip. Only Pictures and PreviewPictures (visible files), Folders.zip and a
		/// single CRC file are copied. The source folder is deleted only when no exception
		/// occurred.
		/// </summary>
		protected void MoveLoadedOrder(string orderPath, ref string destDir)
		{
			AskForDirDlg askDirDlg = new AskForDirDlg();
			askDirDlg.Directory = destDir;


			bool cancel = true;
			do
			{
				if (cancel = (askDirDlg.ShowDialog() == DialogResult.OK))
				{
					try
					{
						cancel = !Directory.CreateDirectory(askDirDlg.Directory).Exists;
					}
					catch (Exception ex)
					{
						string message = ex.Message;
						cancel = true;
					}


					if (!cancel)
					{
						destDir = askDirDlg.Directory;
						bool success = true;
						try
						{
							// Copy folders in the parent directory.
							DirectoryInfo orderDirInfo = new DirectoryInfo(orderPath);
							// A missing source folder copies nothing, still counts as success, and
							// leads to the source delete being skipped by its own existence check.
							if (orderDirInfo.Exists)
							{
								string destOrderPath = Path.Combine(destDir, Path.GetFileName(orderPath));
								if (Directory.Exists(destOrderPath))
								{
									Directory.CreateDirectory(destOrderPath);
								}

								foreach (string orderSubFolder in FtpOrderUtil.GetFtpOrderSubFolders(orderDirInfo.FullName))
								{
									string subFolderOutput = Path.Combine(destOrderPath, Path.GetFileName(orderSubFolder));
									if (!Directory.Exists(subFolderOutput))
									{
										// CreateDirectory also creates destOrderPath as a parent,
										// so the per-subfolder create is what brings the order
										// folder into being.
										Directory.CreateDirectory(subFolderOutput);
									}
									FileInfo[] fileInfos = new DirectoryInfo(orderSubFolder).GetFiles();
									for (int i = 0; i < fileInfos.Length; i++)
									{
										if ((fileInfos[i].Attributes & FileAttributes.Hidden) == 0
											&& (fileInfos[i].Attributes & FileAttributes.System) == 0
											&& (fileInfos[i].Attributes & FileAttributes.Temporary) == 0
											)
										{
											fileInfos[i].CopyTo(Path.Combine(subFolderOutput, fileInfos[i].Name), true);
										}
									}
								}

								FileInfo foldersFileInfo = new FileInfo(FtpOrderUtil.GetFtpOrderFoldersFile(orderDirInfo.FullName));
								if (foldersFileInfo.Exists)
								{
									// Copies without overwrite, so an order already moved there
									// throws, success becomes false and the source is kept.
									foldersFileInfo.CopyTo(Path.Combine(destOrderPath, foldersFileInfo.Name));
								}

								// CRC file can have different names..
								string crcFile = FtpOrderUtil.GetFtpOrderCRCFile(orderDirInfo.FullName);
								// GetFtpOrderCRCFile returns an empty string unless exactly one
								// CRC_*.txt exists, so with none or several no CRC file is copied.
								FileInfo crcFileInfo = String.IsNullOrEmpty(crcFile) ? null : new FileInfo(crcFile);
								if (crcFileInfo != null && crcFileInfo.Exists)
								{
									crcFileInfo.CopyTo(Path.Combine(destOrderPath, crcFileInfo.Name));
								}

							}

						}
						catch (Exception ex)
						{
							success = false;
							if (m_showUI)
							{
								m_lastError = ApplicationTexts.Global.Text(10006) + ex.Message;
								MessageBox.Show(ApplicationTexts.Global.Text(10006) + ex.Message, ApplicationTexts.Global.Text(2));
							}
							System.Diagnostics.Debug.WriteLine(ex.Message);
						}
						finally
						{
							if (success)
							{
								try
								{
									if (Directory.Exists(orderPath))
										Directory.Delete(orderPath, true);
								}
								catch
								{
								}
							}
						}
					}
				}
			} while (cancel);
		}
		#endregion Files Move

		#region UTILITIES

        /// <summary>
        /// Builds an order as one zip. The album's folders (with sample images) and its renamed
        /// pictures go into a fresh temp folder, along with the payment file when given. The zip is
        /// built in the temp path and moved to ordersLocation as
        /// &lt;album&gt;&lt;separator&gt;&lt;zip size&gt;.zip, replacing any file of that name. The
        /// temp folder is removed in every case; orderPath is set only once the zip exists.
        /// </summary>
        public class CDOrderUtil
        {
            public static bool CreateOrder(string ordersLocation, string albumPath, Dictionary<string, int> abumImages, string paymentFilePath, string zipPassword, ref string orderPath, int imageQuality)
            {
                bool ok = false;
                string tempFolder = string.Empty;
                try
                {
                    if (ok = Directory.Exists(albumPath))
                    {
                        do
                        {
                            // Draws random names until one is free, so a leftover folder is never
                            // reused.
                            tempFolder = Path.Combine(OsUtils.GetTempPath(), Path.GetRandomFileName());
                        }
                        while (Directory.Exists(tempFolder));

                        if (ok = CopyOrderFolders(tempFolder, albumPath, saveSampleImages: true))
                        {
                            if (ok = CreateSavePicturesFolder(tempFolder, albumPath, abumImages, imageQuality))
                            {
                                if (!string.IsNullOrEmpty(paymentFilePath) && File.Exists(paymentFilePath))
                                {
                                    try
                                    { File.Copy(paymentFilePath, Path.Combine(tempFolder, Path.GetFileName(paymentFilePath))); }
                                    catch
                                    { }
                                }

                                // The zip is built outside tempFolder because tempFolder is the
                                // content being zipped.
                                string zipTempFile = Path.Combine(OsUtils.GetTempPath(), Path.GetFileName(albumPath) + ".zip");
                                if (ok = new ZipCreator().CreateZip(zipTempFile, tempFolder, zipPassword, true, ApplicationTexts.Global.Text(10152), ApplicationTexts.Global.RightToLeft))
                                {
                                    FileInfo zipfInfo = new FileInfo(zipTempFile);
                                    if (ok = zipfInfo.Exists)
                                    {
                                        // For album "4711" and a 123456-byte zip the name is 4711,
                                        // the separator, then 123456.zip; GetOrderNumber on the
                                        // lab side cuts at the separator and gets 4711 back.
                                        orderPath = Path.Combine(ordersLocation, Path.GetFileName(albumPath) + UpdateManagerAgent.FTP_SEPARATOR_B + zipfInfo.Length.ToString() + ".zip");
                                        if (File.Exists(orderPath))
                                        {
                                            File.Delete(orderPath);
                                        }
                                        zipfInfo.MoveTo(orderPath);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnException(ex);
                    ok = false;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(tempFolder) && Directory.Exists(tempFolder))
                    {
                        try
                        { Directory.Delete(tempFolder, true); }
                        catch
                        { }
                    }
                }
                return ok;
            }
        }

		/// <summary>
		/// Distinguishes the two order layouts handled here: a single zip and a folder with
		/// Pictures and Folders.zip.
		/// </summary>
		public enum OrderType
		{
			None,
			CDOrderFormat,
			FTPOrderFormat,
		}

		/// <summary>
		/// Layout and helpers for folder orders: Pictures and PreviewPictures subfolders,
		/// Folders.zip with the remaining album content, an optional CRC_&lt;checksum&gt;.txt and,
		/// for automatic workflow, Finished.txt.
		/// </summary>
		public class FtpOrderUtil
		{
			public const string FoldersFile = "Folders.zip";
			public const string FinishedFile = "Finished.txt";
			public const string CRCFilePrefix = "CRC_";
			/// <summary>
			/// Search pattern for the CRC file; the part after CRC_ in its name is the file's own
			/// checksum, which CheckFtpOrderFilesCRC checks first.
			/// </summary>
			public const string CRCFileFormat = "CRC_*.txt";

			/// <summary>
			/// A folder qualifies when it holds a Pictures folder and Folders.zip; null, empty or
			/// unreadable paths give false.
			/// </summary>
			public static bool IsFtpOrderFolder(string folder)
			{
				bool ok = false;
				try
				{
					if (ok = (!String.IsNullOrEmpty(folder) && Directory.Exists(folder)))
					{
						if (ok = Directory.Exists(Path.Combine(folder, PicturesDir)))
						{
							ok = File.Exists(Path.Combine(folder, FoldersFile));
						}
					}
				}
				catch
				{
					ok = false;
				}

				return ok;
			}

			/// <summary>
			/// Adds Finished.txt to the folder-order test; a null folder throws inside the try and
			/// gives false.
			/// </summary>
			public static bool IsAutomaitcWorkflowOrderFolder(string folder)
			{
				bool ok = false;
				try
				{
					if (ok = Directory.Exists(Path.Combine(folder, PicturesDir)))
						if (ok = File.Exists(Path.Combine(folder, FoldersFile)))
							ok = File.Exists(Path.Combine(folder, FinishedFile));
				}
				catch
				{
					ok = false;
				}

				return ok;
			}

			/// <summary>
			/// Returns the full path only when exactly one CRC_*.txt exists; none, several or an
			/// unreadable folder give an empty string.
			/// </summary>
			public static string GetFtpOrderCRCFile(string folder)
			{
				string crcFile = string.Empty;
				try
				{
					FileInfo[] crcFiles = new DirectoryInfo(folder).GetFiles(CRCFileFormat);
					crcFile = crcFiles.Length == 1 ? crcFiles[0].FullName : string.Empty;
				}
				catch
				{
					crcFile = string.Empty;
				}

				return crcFile;
			}

			public static string GetFtpOrderFinishedFile(string folder)
			{
				return Path.Combine(folder, FinishedFile);
			}

			public static string GetFtpOrderFoldersFile(string folder)
			{
				return Path.Combine(folder, FoldersFile);
			}

			/// <summary>
			/// Returns both paths whether or not they exist.
			/// </summary>
			public static string[] GetFtpOrderSubFolders(string folder)
			{
				return new[]
					   {
						   Path.Combine(folder, PicturesDir),
						   Path.Combine(folder, PreviewPicturesDir),
					   };
			}

			/// <summary>
			/// Copies each page's album\&lt;page&gt;\SampleImage.jpg to
			/// PreviewPictures\&lt;page&gt;.jpg, skipping missing or failing copies silently.
			/// Returns true once the album exists and the folder is created.
			/// </summary>
			static bool CreatePreviewPicturesFolder(string orderPath, string albumPath, AlbumOrderData albumOrderData)
			{
				bool ok = true;

				// Try to copy files from the current album location, into the order location .....
				if (ok = Directory.Exists(albumPath))
				{
					string previewPicturesPath = Path.Combine(orderPath, PreviewPicturesDir);
					if (ok = Directory.CreateDirectory(previewPicturesPath).Exists)
					{
						// Progress
						ProgressManager progressManager = new ProgressManager();
						progressManager.InitProgressDisplay(0, albumOrderData.Pages.Count, 1, ApplicationTexts.Global.Text(10131), !ApplicationTexts.Global.RightToLeft);

						string originalFile = string.Empty;
						foreach (AlbumOrderData.AlbumPage pageInfo in albumOrderData.Pages)
						{
							progressManager.UpdateProgress();

							originalFile = Path.Combine(Path.Combine(albumPath, pageInfo.Name), "SampleImage.jpg");
							try
							{
								if (File.Exists(originalFile = Path.Combine(Path.Combine(albumPath, pageInfo.Name), "SampleImage.jpg")))
								{
									// Path.ChangeExtension replaces any dot suffix of the page
									// name, so a page named "Page.1" would become Page.jpg.
									File.Copy(originalFile, Path.ChangeExtension(Path.Combine(previewPicturesPath, pageInfo.Name), ".jpg"), true);
								}
							}
							catch
							{
							}
						}

						progressManager.CleanProgressDisplay();
					}
				}
				return ok;
			}

			/// <summary>
			/// Writes Folders.zip into orderPath with the album's folders (sample images left out)
			/// and the optional payment file, staged in a temp folder removed afterwards.
			/// Exceptions pass to the caller, since only a finally block is here.
			/// </summary>
			static bool CreateFoldersZip(string orderPath, string albumPath, string paymentFilePath, string zipPassword)
			{
				bool ok = true;
				string tempFolder = string.Empty;
				if (ok = Directory.Exists(albumPath))
				{
					try
					{					
						// A random name already in use is deleted rather than replaced by another
						// name.
						tempFolder = Path.Combine(OsUtils.GetTempPath(), Path.GetRandomFileName());
						if (Directory.Exists(tempFolder))
						{
							Directory.Delete(tempFolder, true);
						}

						if (ok = CopyOrderFolders(tempFolder, albumPath, false))
						{
							if (!string.IsNullOrEmpty(paymentFilePath) && File.Exists(paymentFilePath))
							{
								try
								{ File.Copy(paymentFilePath, Path.Combine(tempFolder, Path.GetFileName(paymentFilePath))); }
								catch
								{}
							}

							ok = new ZipCreator().CreateZip(Path.Combine(orderPath, FoldersFile), tempFolder, zipPassword, true, ApplicationTexts.Global.Text(10152), ApplicationTexts.Global.RightToLeft);
						}
					}
					finally
					{
						try
						{
							if (Directory.Exists(tempFolder))
							{
								Directory.Delete(tempFolder, true);
							}
						}
						catch
						{
						}
					}
				}

				return ok;
			}

			/// <summary>
			/// Builds a folder order at ordersLocation\&lt;order number&gt;: preview pictures,
			/// renamed pictures, then Folders.zip, stopping at the first step that fails. An
			/// existing folder of that name is removed first. orderPath is set even when a later
			/// step fails, and a partial folder is left behind.
			/// </summary>
			public static bool CreateOrder(string ordersLocation, string albumPath, AlbumOrderData albumOrderData, Dictionary<string, int> abumImages, string paymentFilePath, string zipPassword, ref string orderPath, int imageQuality)
			{
				bool ok = false;
				try
				{
					orderPath = Path.Combine(ordersLocation, albumOrderData.OrderData.Number);
					if (Directory.Exists(orderPath))
						Directory.Delete(orderPath, true);

					if (ok = CreatePreviewPicturesFolder(orderPath, albumPath, albumOrderData))
						if (ok = CreateSavePicturesFolder(orderPath, albumPath, abumImages, imageQuality))
							ok = CreateFoldersZip(orderPath, albumPath, paymentFilePath, zipPassword);
				}
				catch (Exception ex)
				{
					Debug.WriteLine(ex.Message);
					ok = false;
				}

				return ok;
			}





			/// <summary>
			/// Overload for callers that do not need the text listing the corrupted files.
			/// </summary>
			public static bool CheckFtpOrderFilesCRC(string folder, bool abortOnCheckFail, bool showProgress, bool showCorruptedFiles)
			{
                string temp = "";
                return CheckFtpOrderFilesCRC(folder, abortOnCheckFail, showProgress, ref temp, showCorruptedFiles);
			}

			/// <summary>
			/// Verifies an order folder against its CRC file. The CRC file's own checksum must
			/// match the one in its name; then every CRC_CHECKSUM entry for Folders.zip or for a
			/// file directly in Pictures is recomputed and compared. A folder with no CRC file, or
			/// with several, passes. Result is true only when nothing was collected, and failures
			/// fill corruptedFiles and optionally show it.
			/// </summary>
			public static bool CheckFtpOrderFilesCRC(string folder, bool abortOnCheckFail, bool showProgress, ref string corruptedFiles, bool showCorruptedFiles)
			{
				bool ok = false;
				StringCollection corruptedFilesCollection = new StringCollection();
				string crcFile = GetFtpOrderCRCFile(folder);

				if (File.Exists(crcFile))
				{
					try
					{
						// For CRC_1A2B3C4D.txt the expected checksum of the CRC file itself is
						// 1A2B3C4D.
						string defaultCRC = System.IO.Path.GetFileNameWithoutExtension(crcFile).Remove(0, FtpOrderUtil.CRCFilePrefix.Length);
						ok = String.Compare(CRCTool.GetDefaultCRCStr(crcFile), defaultCRC) == 0;
					}
					catch (Exception ex)
					{
						Debug.WriteLine(ex.Message);
						ok = false;
					}
				}
				else
				{
					// If no file, we consider this OK.
					return true;
				}

				if (ok)
				{
					ProgressManager progressManager = null;
					try
					{
						CfgFileParser cfgFileParser = new CfgFileParser();
						if (ok = cfgFileParser.OpenFile(crcFile, FileMode.Open))
						{
							// Take each line and verify if the file is corrupted...
							List<CfgFileData> crcEntries = cfgFileParser.GetData("CRC_CHECKSUM");
							// A CRC file without CRC_CHECKSUM entries is itself recorded as
							// corrupted.
							if (ok = crcEntries != null)
							{
								if (showProgress)
								{
									progressManager = new ProgressManager();
									progressManager.InitProgressDisplay(0, crcEntries.Count, 1, ApplicationTexts.Global.Text(50101), !ApplicationTexts.Global.RightToLeft);
								}

								string crcFileName = string.Empty;
								for (int i = 0; i < crcEntries.Count; i++)
								{
									if (showProgress)
									{
										progressManager.UpdateProgress();
									}

									// Entry "Pictures\Pic_0001.jpg" is checked because its
									// directory is Pictures; "Page_1\Page_1.pck" is skipped, its
									// file being inside Folders.zip, which has its own entry.
									if ((String.Compare(Path.GetFileName(crcEntries[i].Name), FoldersFile, true, CultureInfo.InvariantCulture) == 0) ||
										(String.Compare(Path.GetDirectoryName(crcEntries[i].Name), PicturesDir, true, CultureInfo.InvariantCulture) == 0))
									{
										crcFileName = Path.Combine(folder, crcEntries[i].Name);
										if (ok = File.Exists(crcFileName))
										{
											ok = string.Compare(CRCTool.GetDefaultCRCStr(crcFileName), crcEntries[i].Data) == 0;
										}

										if (!ok)
										{
											// A missing file and a checksum mismatch are both
											// recorded; with abortOnCheckFail only the first is
											// listed.
											corruptedFilesCollection.Add(crcEntries[i].Name);

											if (abortOnCheckFail)
											{
												break;
											}
										}
									}
								}
							}
							else
							{
								corruptedFilesCollection.Add(crcFile);
							}

							cfgFileParser.CloseFile();
						}
						else
						{
							corruptedFilesCollection.Add(crcFile);
						}
					}
					catch (Exception ex)
					{
						OnException(ex);
						corruptedFilesCollection.Add(crcFile);
					}
					finally
					{
						if (showProgress)
						{
							if (progressManager != null)
								progressManager.CleanProgressDisplay();
						}
					}
				}
				else
				{
					corruptedFilesCollection.Add(crcFile);
				}

				// The final result depends on the collection alone, not on the last per-entry ok.
				if (!(ok = (corruptedFilesCollection.Count == 0)))
				{
					AlbumOrderLoader.ShowCorruptedFiles(corruptedFilesCollection, ref corruptedFiles, showCorruptedFiles);
				}

				return ok;
			}
		}

		/// <summary>
		/// Re-exposes TemplateFile's TEXT_VALUE, EL_TAG_TXT and TEXT_FONT key names so
		/// CheckSinglePageFonts can match template lines against them.
		/// </summary>
		private class TmpTemplateFile : TemplateFile
		{
			public static string text_value
			{
				get { return TEXT_VALUE; }
			}

			public static string el_tag_txt
			{
				get { return EL_TAG_TXT; }
			}

			public static string text_font
			{
				get { return TEXT_FONT; }
			}
		}

		protected delegate void InvokeHandler();
		/// <summary>
		/// Progress callbacks for the folder builders below: OnBegin gets the item count,
		/// OnItemBegin and OnItemEnd the zero-based index. callbackData is null except in
		/// CreateSavePicturesFolder's OnItemBegin, which gets the picture path.
		/// </summary>
		internal delegate void OnBegin(int itemsCount, object callbackData);
		internal delegate void OnItemBegin(int itemIndex, object callbackData);
		internal delegate void OnItemEnd(int itemIndex, object callbackData);
		internal delegate void OnEnd(object callbackData);

		/// <summary>
		/// Callback version of the preview-picture copy: each page's SampleImage.jpg becomes
		/// PreviewPictures\&lt;page&gt;.jpg, missing or failing copies are skipped, and OnItemEnd
		/// fires for every page, failed or not.
		/// </summary>
		internal static bool CreatePreviewPicturesFolder(string orderPath, string albumPath, AlbumOrderData albumOrderData, OnBegin onBegin, OnItemBegin onItemBegin, OnItemEnd onItemEnd, OnEnd onEnd)
		{
			bool ok = true;

			// Try to copy files from the current album location, into the order location .....
			if (ok = Directory.Exists(albumPath))
			{
				string previewPicturesPath = Path.Combine(orderPath, PreviewPicturesDir);
				Directory.CreateDirectory(previewPicturesPath);
				if (ok = Directory.Exists(previewPicturesPath))
				{
					if (onBegin != null)
					{
						onBegin(albumOrderData.Pages.Count, null);
					}
					

					string originalFile = string.Empty;
					string destFile;
					foreach (AlbumOrderData.AlbumPage pageInfo in albumOrderData.Pages)
					{
						if (onItemBegin != null)
						{
							// IndexOf returns the first position of the page, so a page object
							// listed twice reports the same index both times.
							onItemBegin(albumOrderData.Pages.IndexOf(pageInfo), null);
						}

						try
						{
							destFile = Path.ChangeExtension(Path.Combine(previewPicturesPath, pageInfo.Name), ".jpg");
							if (File.Exists(originalFile = Path.Combine(Path.Combine(albumPath, pageInfo.Name), "SampleImage.jpg")))
							{
								File.Copy(originalFile, destFile, true);
							}
						}
						catch
						{
						}
						finally
						{
							if (onItemEnd != null)
							{
								onItemEnd(albumOrderData.Pages.IndexOf(pageInfo), null);	
							}
						}
					}

					if (onEnd!= null)
					{
						onEnd(null);
					}
				}
			}
			return ok;
		}

		/// <summary>
		/// Copies each picture named by an albumImages key from album\Pictures to order\Pictures as
		/// Pic_NNNN, numbered in the dictionary's enumeration order, and writes one SaveNames.txt
		/// line per copy. A missing source or failed copy stops the loop with false, leaving a
		/// partial map; OnEnd still fires. A missing album Pictures folder returns false with no
		/// callbacks.
		/// </summary>
		internal static bool CreateSavePicturesFolder(string orderPath, string albumPath, Dictionary<string, int> albumImages, int quality, OnBegin onBegin, OnItemBegin onItemBegin, OnItemEnd onItemEnd, OnEnd onEnd)
		{
			bool ok = false;
			try
			{
				string albumPicturesPath = Path.Combine(albumPath, PicturesDir);
				if (ok = Directory.Exists(albumPicturesPath))
				{
					string orderPicturesPath = Path.Combine(orderPath, PicturesDir);
					Directory.CreateDirectory(orderPicturesPath);
					if (ok = Directory.Exists(orderPicturesPath))
					{
						string saveNamesFile = Path.Combine(orderPicturesPath, SaveNames);
						// The map is recreated from scratch, so a rerun never keeps names from an
						// earlier build.
						using (FileStream fileStream = new FileStream(saveNamesFile, FileMode.Create, FileAccess.Write))
						{
							using (StreamWriter saveNames = new StreamWriter(fileStream, Encoding.Unicode))
							{
								if (onBegin != null)
								{
									onBegin(albumImages.Count, null);
								}

								int i = 0;
								foreach (KeyValuePair<string, int> pair in albumImages)
								{
									// Only the key's file name is used, so keys may be full paths
									// or bare names; the picture always comes from the album's
									// Pictures folder.
									string picFileName = Path.GetFileName(pair.Key);
									string picFullName = Path.Combine(albumPicturesPath, picFileName);

									if (onItemBegin != null)
									{
										onItemBegin(i, picFullName);
									}

									if (ok = File.Exists(picFullName))
									{
										// For i = 0 and "beach.JPG" this yields Pic_0001.JPG; the
										// original extension is kept and numbers beyond 9999
										// simply grow to five digits.
										string newShortPicName = Path.ChangeExtension(string.Format("{0}{1:0000}", PicPrefix, i + 1), Path.GetExtension(picFileName));
										string newPicFullName = Path.Combine(orderPicturesPath, newShortPicName);

										File.Copy(picFullName, newPicFullName, true);

										if (!(ok = File.Exists(newPicFullName)))
										{
											WriteErrorLog("Unable to copy file \"" + picFullName + "\" to \"" + newPicFullName + "\"");
											break;
										}

										if (ok)
										{
											// Quotes around the original name are stripped again
											// by UnquoteSpaces when the lab restores the name.
											saveNames.WriteLine(string.Format("{0} = \"{1}\"", newShortPicName, picFileName));
										}
									}
									else
									{
										WriteErrorLog("Album picture \"" + picFullName + "\"  not found.");
										break;
									}

									if (onItemEnd != null)
									{
										onItemEnd(i, null);
									}

									i++;
								}

								if (onEnd!= null)
								{
									onEnd(null);
								}
							}
						}
					}
				}
				else
				{
					WriteErrorLog("Album pictures folder\"" + albumPicturesPath + "\"  not found.");
				}
			}
			catch (Exception ex)
			{
				// Calling OnEnd here lets a progress display close even when the loop was cut
				// short by an exception.
				if (onEnd != null)
				{
					onEnd(null);
				}

				WriteErrorLog("Exception : " + ex.ToString());
				ok = false;
			}

			return ok;
		}

		/// <summary>
		/// Wraps the callback version with a ProgressManager: OnBegin opens it with the item count,
		/// OnItemEnd advances it and OnEnd closes it.
		/// </summary>
		internal static bool CreateSavePicturesFolder(string orderPath, string albumPath, Dictionary<string, int> albumImages, int quality)
		{
			ProgressManager progressManager = new ProgressManager();
			return CreateSavePicturesFolder(orderPath, albumPath, albumImages, quality,
											delegate(int itemsCount, object callbackData)
											{
												progressManager.InitProgressDisplay(0, itemsCount, 1, ApplicationTexts.Global.Text(20614), !ApplicationTexts.Global.RightToLeft);
											},
											null,
											delegate(int itemIndex, object callbackData)
											{
												progressManager.UpdateProgress();
											},
											delegate(object callbackData)
											{
												progressManager.CleanProgressDisplay();
											});
		}

        /// <summary>
        /// Adapts a plain list to the dictionary version with value 0 for every picture and quality
        /// 100; a duplicate entry makes Dictionary.Add throw before any copying starts.
        /// </summary>
        internal static bool CreateSavePicturesFolder(string orderPath, string albumPath, List<string> albumImages, 
                                                                        OnBegin onBegin, OnItemBegin onItemBegin, OnItemEnd onItemEnd, OnEnd onEnd)
        {
			Dictionary<string, int> abumImages = new Dictionary<string, int>();
			int orientation = 0;
			foreach(string entry in albumImages)
            {
				abumImages.Add(entry, orientation);
            }
			int imageQuality = 100;

			return CreateSavePicturesFolder(orderPath, albumPath, abumImages, imageQuality, onBegin, onItemBegin, onItemEnd, onEnd);
        }

		/// <summary>
		/// Forwards to CreateFoldersZip with the same arguments.
		/// </summary>
		internal static bool CreateFoldersZip_MacFriendly(string orderPath, string albumPath, string[] files, string zipPassword)
		{
			return CreateFoldersZip(orderPath, albumPath, files, zipPassword);
		} 		

		/// <summary>
		/// Writes orderPath\Folders.zip from a temp copy of the album folders plus the extra files,
		/// using the password overload of XCode.PackZip only when a password is given. The temp
		/// folder is removed whatever happens.
		/// </summary>
		internal static bool CreateFoldersZip(string orderPath, string albumPath, string[] files, string zipPassword)
		{
            bool ok = true;
            string tempFolder = string.Empty;
            try
            {
                if (ok = CopyOrderFilesToTemp(albumPath, files, ref tempFolder))
                {
                    string foldersZipFile = AlbumOrderLoader.FtpOrderUtil.GetFtpOrderFoldersFile(orderPath);
                    if (string.IsNullOrEmpty(zipPassword))
						ok = XCode.PackZip(tempFolder, foldersZipFile);
					else
						ok = XCode.PackZip(tempFolder, foldersZipFile, zipPassword);
                }
            }
            catch (Exception ex)
            {
                AlbumOrderLoader.WriteErrorLog("Exception :" + ex.ToString());
                ok = false;
            }
            finally
            {
                DeleteDirectory(tempFolder);
            }

            return ok;
		}

		/// <summary>
		/// Copies an album into orderPath for shipping: visible top-level files, plus the visible
		/// files one level down in every subfolder except Pictures, PreviewPictures and
		/// &lt;album&gt;_Preview. Deeper subfolders are not copied, and SampleImage.jpg files are
		/// kept only when saveSampleImages is set. Any exception is traced, shown and returns
		/// false.
		/// </summary>
		protected static bool CopyOrderFolders(string orderPath, string albumPath, bool saveSampleImages)
		{
			bool ok = true;

			// Try to copy files from the current album location, into the order location .....
			if (ok = Directory.Exists(albumPath))
			{
				try
				{
					if (ok = (Directory.Exists(orderPath) || Directory.CreateDirectory(orderPath).Exists))
					{
						// For album C:\Albums\4711 the skipped preview folder is 4711_Preview.
						string albumPreviewDir = Path.GetFileName(albumPath) + HtmlPreviewDirPostfix;

						FileSystemInfo[] fileSystemInfos = new DirectoryInfo(albumPath).GetFileSystemInfos();
						for (int i = 0; i < fileSystemInfos.Length; i++)
						{
							if (fileSystemInfos[i].Exists)
							{
								if (fileSystemInfos[i] is FileInfo)
								{
									if ((fileSystemInfos[i].Attributes & FileAttributes.Hidden) == 0
										&& (fileSystemInfos[i].Attributes & FileAttributes.System) == 0
										&& (fileSystemInfos[i].Attributes & FileAttributes.Device) == 0
										)
									{
										File.Copy(fileSystemInfos[i].FullName, Path.Combine(orderPath, fileSystemInfos[i].Name), true);
									}
								}
								else if (fileSystemInfos[i] is DirectoryInfo)
								{
									if (string.Compare(fileSystemInfos[i].Name, PicturesDir, true, CultureInfo.InvariantCulture) != 0
										&& string.Compare(fileSystemInfos[i].Name, PreviewPicturesDir, true, CultureInfo.InvariantCulture) != 0
										&& string.Compare(fileSystemInfos[i].Name, albumPreviewDir, true, CultureInfo.InvariantCulture) != 0
									   )
									{
										string dir = Path.Combine(orderPath, fileSystemInfos[i].Name);
										if (Directory.CreateDirectory(dir).Exists)
										{
											FileInfo[] dirFileInfos = new DirectoryInfo(fileSystemInfos[i].FullName).GetFiles();
											for (int j = 0; j < dirFileInfos.Length; j++)
											{
												if (dirFileInfos[j].Exists)
												{
													if ((dirFileInfos[j].Attributes & FileAttributes.Hidden) == 0
														&& (dirFileInfos[j].Attributes & FileAttributes.System) == 0
														&& (dirFileInfos[j].Attributes & FileAttributes.Device) == 0
														)
													{
														if (!saveSampleImages && String.Compare(dirFileInfos[j].Name, "SampleImage.jpg", true, CultureInfo.InvariantCulture) == 0)
															continue;
														File.Copy(dirFileInfos[j].FullName, Path.Combine(dir, dirFileInfos[j].Name), true);
													}
												}
											}
										}
									}
								}
							}
						}

						// The application's User.ini replaces any copy from the album; the lab
						// later reads it as the order's end customer, and if the application has
						// none the copy throws and the whole copy fails.
						File.Copy(Path.Combine(OsUtils.ApplicationStartup, "User.ini"), Path.Combine(orderPath,"User.ini"), true);
						CreateVersionsFile(orderPath);
					}
				}
				catch (Exception ex)
				{
					CrossPlatform.Tracer.Trace("Copy Order Folders:\r\n" + ex.ToString());
					OnException(ex);
					ok = false;
				}
			}
			return ok;
		}

		protected static void CreateVersionsFile(string orderPath)
		{
		}

		/// <summary>
		/// Copies the album folders without sample images into destFolder, then each extra file
		/// flat into destFolder's root. Null or missing entries and failed extra copies are
		/// skipped; a null files array is allowed.
		/// </summary>
		internal static bool CopyOrderFiles(string albumPath, string[] files, string destFolder)
		{
			bool ok = true;

			// Try to copy files from the current album location, into the order location .....
			if (ok = Directory.Exists(albumPath))
			{
				try
				{
					if(ok = CopyOrderFolders(destFolder, albumPath, false))
					{
						if (files != null)
						{
							for (int i = 0; i < files.Length; i++)
							{
								try
								{
									string filePath = files[i];
									if (!String.IsNullOrEmpty(filePath) && File.Exists(filePath))
									{
										string outputPath = Path.Combine(destFolder, Path.GetFileName(filePath));
										File.Copy(filePath, outputPath, true);
									}
								}
								catch
								{
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					CrossPlatform.Tracer.Trace("When CopyOrderFiles(albumPath,files[],destFolder):\r\n" + ex.ToString());
					WriteErrorLog("Exception :" + ex.ToString());
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Removes path recursively; null, empty or missing paths and deletion errors are ignored.
		/// </summary>
		internal static void DeleteDirectory(string path)
		{
			try
			{
				if (!String.IsNullOrEmpty(path) ? Directory.Exists(path) : false)
				{
					Directory.Delete(path, true);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Creates a fresh random temp folder and copies the order files into it. On failure the
		/// folder is removed and tempFolder is cleared, so the caller's later DeleteDirectory does
		/// nothing.
		/// </summary>
		internal static bool CopyOrderFilesToTemp(string albumPath, string[] files, ref string tempFolder)
		{
			bool ok = true;
			try
			{
				do
				{
					tempFolder = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), Path.GetRandomFileName());
				}
				while(Directory.Exists(tempFolder));
				Directory.CreateDirectory(tempFolder);

				ok = CopyOrderFiles(albumPath, files, tempFolder);
			}
			catch (Exception ex)
			{
				CrossPlatform.Tracer.Trace("Create Order: When copying files to temp folder:\r\n" + ex.ToString());
				WriteErrorLog("Exception :" + ex.ToString());
				ok = false;
			}
			finally
			{
				if (!ok)
				{
					DeleteDirectory(tempFolder);
					tempFolder = string.Empty;
				}
			}
			return ok;
		}

		/// <summary>
		/// All error text from the order-building helpers goes to the AlbumMaker_ErrorLog log.
		/// </summary>
		internal static void WriteErrorLog(string errorMessage)
		{
			LogWriter.WriteLog("AlbumMaker_ErrorLog", errorMessage);
		}

		#endregion UTILITIES

		#region Internal_Methods

		/// <summary>
		/// Checks each page template of the current order for texts whose font is not installed.
		/// Returns true with no order data; otherwise any findings go into m_lastError after a
		/// header line, one line per text.
		/// </summary>
		private bool CheckFonts()
		{
			if (m_orderData == null)
				return true;

			bool fontsOK = true;
			string info = ApplicationTexts.Global.Text(52165);

			string tempFolder = Path.Combine(m_baseFolder, m_orderData.OrderData.Number);

			foreach (TelbeLia.Objects.AlbumOrderData.AlbumPage pageInfo in m_orderData.Pages)
			{
				// For base C:\Lab, order 4711 and page Page_1 the template read is
				// C:\Lab\4711\Page_1\Page_1.PCK.
				string crcFile = Path.Combine(Path.Combine(tempFolder, pageInfo.Name), pageInfo.Name) + ".PCK";
				string errors = CheckSinglePageFonts(crcFile);
				if (errors != string.Empty)
				{
					fontsOK = false;
					info += "\r\n" + errors;
				}
			}
			if (!fontsOK)
			{
				m_lastError = info;
			}

			return fontsOK;
		}

		/// <summary>
		/// Scans one page template line by line as key = value pairs. Each EL_TAG_TXT line starts a
		/// new element and first checks the element collected so far, TEXT_VALUE supplies its text
		/// and TEXT_FONT its font. The last element is checked after the loop. A file that cannot
		/// be opened reports nothing.
		/// </summary>
		private static string CheckSinglePageFonts(string filename)
		{
			StreamReader r = null;
			try
			{
				r = new StreamReader(filename);
			}
			catch (Exception e)
			{
				string message = e.Message;
				return string.Empty;
			}
			if (r == null)
				return string.Empty;

			string upage = Path.GetFileNameWithoutExtension(filename);
			// The page label replaces underscores, so Page_3.PCK is reported as "Page 3".
			upage = upage.Replace('_', ' ');
			string txtInvalid = "";

			string valueTxt = "";
			string idTxt = "";
			string curfont = "";

			while (r.EndOfStream == false)
			{
				string line = r.ReadLine();
				// Limiting the split to two parts keeps any '=' inside the value, such as in a
				// text line.
				string[] splitLine = line.Split(new char[] { '=' }, 2);
				if (splitLine.Length < 2)
					continue;

				splitLine[0] = splitLine[0].Trim();
				splitLine[1] = splitLine[1].Trim();

				if (splitLine[0] == AlbumOrderLoader.TmpTemplateFile.el_tag_txt)
				{
					txtInvalid += CheckIfValidFont(upage, idTxt, valueTxt, curfont);
					curfont = splitLine[1];

					valueTxt = "";
					idTxt = "";
				}
				else if (splitLine[0] == AlbumOrderLoader.TmpTemplateFile.text_value)
				{
					// A value equal to ApplicationTexts text 963 counts as no text, so it is never
					// reported.
					if (splitLine[1] == ApplicationTexts.Global.Text(963))
						valueTxt = "";
					else
						valueTxt = splitLine[1];
				}
				else if (splitLine[0] == AlbumOrderLoader.TmpTemplateFile.text_font)
				{
					string _fontRaw = splitLine[1];
					// Only the part before the first comma is the font name, so a value like
					// "Arial, 12, Bold" gives Arial.
					idTxt = _fontRaw.Split(new char[] { ',' })[0];
					idTxt = idTxt.Trim();
				}
			}
			r.Close();
			txtInvalid = txtInvalid + CheckIfValidFont(upage,
														idTxt,
														valueTxt,
														curfont);

			return txtInvalid;
		}

		/// <summary>
		/// Filled on first use and kept for the life of the process, so fonts installed later are
		/// not seen.
		/// </summary>
		private static System.Collections.Generic.HashSet<string> s_installedFonts = null;

		/// <summary>
		/// An error line for a text element whose font (fontName) is not installed here, or an
		/// empty string when the font is installed or the element has no text.
		/// </summary>
		private static string CheckIfValidFont(string pageName, string fontName, string text, string element)
		{
			// Elements without a font or without text are never reported.
			if (string.IsNullOrEmpty(fontName) || string.IsNullOrEmpty(text))
				return string.Empty;
			if (s_installedFonts == null)
			{
				System.Collections.Generic.HashSet<string> fonts = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
				using (System.Drawing.Text.InstalledFontCollection installed = new System.Drawing.Text.InstalledFontCollection())
				{
					foreach (System.Drawing.FontFamily family in installed.Families)
						fonts.Add(family.Name);
				}
				s_installedFonts = fonts;
			}
			// The set ignores case, so "arial" in a template matches the installed "Arial".
			if (s_installedFonts.Contains(fontName))
				return string.Empty;
			// Produces lines like "Page 3 - Brush Script: Happy birthday" followed by a line
			// break.
			return pageName + " - " + fontName + ": " + text + "\r\n";
		}

		private void OpenNotePadFile(string content)
		{
			string dir = OsUtils.GetTempPath();

			// The temp file name comes from the current time in file-time ticks, which change
			// every 100 ns.
			dir = Path.Combine(dir, System.DateTime.Now.ToFileTime().ToString() + ".txt");

			OpenNotePadFile(dir, content);
		}

		/// <summary>
		/// Writes content to path in UTF-16, replacing any existing file, and opens it in Notepad;
		/// the file stays on disk afterwards.
		/// </summary>
		private void OpenNotePadFile(string path, string content)
		{
			StreamWriter fw = new StreamWriter(path, false, Encoding.Unicode);
			fw.Write(content);
			fw.Close();

			ProcessStartInfo psi = new ProcessStartInfo()
			{
				FileName = "Notepad",
				Arguments = path,
				WindowStyle = ProcessWindowStyle.Normal,
			};
			Process.Start(psi);
		}

		#endregion
	}



}
