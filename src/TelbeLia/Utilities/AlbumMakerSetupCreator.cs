/*
 * Builds installer packages for the AlbumMaker client and applies them on the client side. The
 * package types are full setups, software updates, content additions and full content updates. The
 * static entry points open the database, read the common config, show a dialog seeded from
 * Settings.ini, then create an instance that loads the version's skin and configuration folders
 * and runs the matching instance builder. Each builder assembles files in a random temp folder,
 * threading a single success flag so that most steps run only while earlier ones succeeded. It
 * then packs the folder into a self-extracting exe or a zip and deletes it. The Apply methods copy
 * an unpacked update into an application folder while keeping per-install settings, user.ini and
 * the newest prices file, and they report errors by message box rather than by throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;


using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Files;
using AlbumMaker;
using TelbeLia.Utilities;
using TelbeLia.Controls;

using CrossPlatform;

namespace TelbeLia.Utilities {

	/// <summary>
	/// Summary description for AlbumMaker.AlbumMakerSetupCreator
	/// </summary>
	public class AlbumMakerSetupCreator {

		#region Updtae files concepts

		// Treat operating system all version are the same: MPR500
		protected const string MPR500ProFolder = "MPR500 Pro 5";
		/// <summary>
		/// Name of a folder constant kept beside MPR500ProFolder; the builders below combine only
		/// MPR500ProFolder into their paths.
		/// </summary>
		protected const string MPR500AlbumsFolder = "MPR500_Albums";

		#region static members

		/// <summary>
		/// Shows the exception's message, source and stack trace in a message box through
		/// CultureSupport. The instance builders call this from their catch blocks and then clear
		/// their own success flag, so a failed step produces one dialog and a false return instead
		/// of a propagated exception.
		/// </summary>
		public static void OnException(System.Exception e)
		{
			CultureSupport.ShowMessageBox("Message:\n" + e.Message + "\n" + "\n" + "Source:\n" + e.Source + "\n" + "\n" + "StackTrace:\n" + e.StackTrace, "Exception");
		}

		/// <summary>
		/// Resolves to a file path under the application startup folder, not a folder. CreateSetup
		/// copies that file into the ThirdParty subfolder only when File.Exists reports it present,
		/// so a missing file silently skips that step.
		/// </summary>
		public static string DotNetFramework2Folder {
			get {
				return Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, m_dotNetFramework2);
			}
		}
		protected const string m_dotNetFramework2 = "dotNetFramework//dotnet2.0.exe";


		#endregion //static members

		/// <summary>
		/// Connection supplied by the static entry points and used by ConfigurationBuilder and
		/// SaveOwners. The instance never opens or closes it; the static callers close it after the
		/// instance work returns.
		/// </summary>
		protected TelbeLia.Database.DBDatabase m_connection = null;

		/// <summary>
		/// Folders names
		/// </summary>
		protected const string EffectsFolder = "Effects";
		protected const string MasksFolder = "Masks";
		protected const string BackgroundsFolder = "Backgrounds";
		protected const string ClipartsFolder = "Cliparts";
		protected const string FramesFolder = "Frames";
		/// <summary>
		/// Used both as a subfolder of the skeleton (source of language folders) and of the output;
		/// ApplySoftwareUpdate also reads localized texts from the application folder's Lang
		/// subfolder.
		/// </summary>
		protected const string LangFolder = "Lang";
		protected const string AlbumsFolder = "Albums";
		protected const string TemplateSetsFolder = "TemplateSets";
		protected const string TempFolder = "Temp";
		protected const string ThirdPartyFolder = "ThirdParty";
		/// <summary>
		/// Folder name constant kept with the other folder names; the ThirdParty copy in
		/// CreateSetup builds its paths from DotNetFramework2Folder and ThirdPartyFolder instead.
		/// </summary>
		protected const string m_dotNetFrameworkFolder = "dotNetFramework";


		#region Lab installations information

		// files to copy from config folder to the destination folder for installation
		protected string[] m_installConfigFiles = new string[] {"AlbumMakerInstall.ini", "BgImage.jpg"};
		/// <summary>
		/// Copied from the configuration folder into the MPR500 Pro 5 data folder; each name is
		/// checked with FileInfo.Exists, so absent files are skipped without failing. Software
		/// updates copy them only when config files are included.
		/// </summary>
		protected string[] m_configFiles = new string[] {"AlbumMaker.ini", "FTPConfig.ini", "UpdateManager.ini", "Settings.ini"};
		// files to copy from AlbumMakerSkeleton to the installation folder for overriding other files
		protected string[] m_albumMakerSkeletonOverFiles = new string[] {"AlbumMaker.ini", 
			                                                                "FTPConfig.ini", 
			                                                                "UpdateManager.ini", 
			                                                                "Settings.ini", 
			                                                                "Fonts.ini", 
			                                                                "LabConfig.ini", 
			                                                                "ShipmentMethodFile.ini", 
			                                                                "user.ini",
																			"Prices.dat",
																			"UIConfig.dat",
																			"App.ico",
																			"AlbumSample.jpg",
																			"CoverPreviewBackLtr.jpg",
																			"CoverPreviewBackRtl.jpg",
																			"DefaultAlbum.jpg",
																			"DefaultColor.jpg",
																			"hugeFile.jpg",
																			"incorrectFormatFile.jpg",
																			"incorrectName.jpg",
																			"macintoshFile.jpg",
																			"NoEffect.JPG",
																			"NoFrame.JPG",
																			"NoMask.JPG",
																			"OpacityEffect.jpg",
																			"RedEyeEffect.jpg",
																			"SplashScreen.*",
																			"WelcomeScreen.*",
																			"price_list_header.jpg",
																			"PriceList.xsl"
		                                                             };
		// files to copy from AlbumMakerSkeleton to the installation folder for overriding other files (setup)
		protected string[] m_setupOverFiles = new string[] {"TALRONORPhotoLib.dll", "UpdateSetup.exe", "Update.exe"};
		// files to copy from AlbumMakerSkeleton to the installation folder for overriding other files (content update)
		protected string[] m_updateContentOverFiles = new string[] {"BgImage.jpg", "Setup.exe", "Update.exe"};
		// files to copy from AlbumMakerSkeleton to the installation folder for overriding other files (software update)
		protected string[] m_softUpdateOverFiles = new string[] {"BgImage.jpg", "Setup.exe", "UpdateSetup.exe"};

		#region section for updates decluded files

		/// <summary>
		/// Matched case-insensitively against the whole file name. ExcludeFileFromList tests this
		/// list first, so these two files are excluded from a software update whatever include
		/// flags the caller passes.
		/// </summary>
		private string[] m_forbidFiels = new string[] {"User.ini", "Prices.dat"};

		/// <summary>
		/// Compared against Path.GetExtension, which includes the leading dot, so entries must keep
		/// the dot to match.
		/// </summary>
		private string[] m_binaryFileExts = new string[] {".exe", ".dll", ".manifest"};

		/// <summary>
		/// Matched by file name, so UIConfig.dat counts as a UI file even though its .dat extension
		/// is in no extension list.
		/// </summary>
		private string[] m_uiFiles = new string[] {"UIConfig.dat"};
		/// <summary>
		/// Extensions that mark a file as UI content when its name is not in m_uiFiles.
		/// </summary>
		private string[] m_uiFileExts = new string[] {".jpg", ".jpeg", ".bmp", ".png", ".ico", ".xsl", ".css"};

		/// <summary>
		/// Extensions that mark a file as configuration; checked last among the categories in
		/// ExcludeFileFromList.
		/// </summary>
		private string[] m_configFileExts = new string[] {".ini"};

		/// <summary>
		/// Linear, case-insensitive invariant-culture search. The assignment inside the condition
		/// keeps the latest comparison result, so the loop exits true on the first match and ends
		/// false when nothing matched or the array is empty. A null item never compares equal, so
		/// it also yields false.
		/// </summary>
		private bool Contains(string[] array, string item)
		{
			bool cont = false;
			for(int i = 0; i < array.Length; i++) {
				if(cont = (string.Compare(array[i], item, true, CultureInfo.InvariantCulture) == 0)) {
					break;
				}
			}
			return cont;
		}
		private bool IsForbidFile(string fileName)
		{
			return Contains(m_forbidFiels, Path.GetFileName(fileName));
		}
		private bool IsBinaryFile(string fileName)
		{
			return Contains(m_binaryFileExts, Path.GetExtension(fileName));
		}
		/// <summary>
		/// Checks the name list first and falls back to the extension list, so a file qualifies
		/// through either; for example App.ico qualifies through .ico and UIConfig.dat through its
		/// name.
		/// </summary>
		private bool IsUiFile(string fileName)
		{
			bool isUi = false;
			if(!(isUi = Contains(m_uiFiles, Path.GetFileName(fileName)))) {
				isUi = Contains(m_uiFileExts, Path.GetExtension(fileName));
			}
			return isUi;
		}
		private bool IsConfigFile(string fileName)
		{
			return Contains(m_configFileExts, Path.GetExtension(fileName));
		}
		/// <summary>
		/// Categories are tested in fixed priority: forbidden, then binary, then UI, then config,
		/// and the first matching category alone decides. Forbidden files are always excluded, each
		/// other category follows its flag, and files in no category are kept. Example: Update.exe
		/// with excludeBinaryFiles false is kept; App.ico with excludeUiFiles true is excluded;
		/// Prices.dat is excluded even though no flag names it.
		/// </summary>
		private bool ExcludeFileFromList(string fileName, bool excludeBinaryFiles, bool excludeUiFiles, bool excludeConfigFiles)
		{
			bool exclude = false;
			if(IsForbidFile(fileName)) {
				exclude = true;
			} else if(IsBinaryFile(fileName)) {
				exclude = excludeBinaryFiles;
			} else if(IsUiFile(fileName)) {
				exclude = excludeUiFiles;
			} else if(IsConfigFile(fileName)) {
				exclude = excludeConfigFiles;
			} else {
				excludeUiFiles = false;
			}
			return exclude;
		}
		/// <summary>
		/// Walks srcMPR500ProFolder and appends the full path of every file that
		/// ExcludeFileFromList rejects to the caller's list, descending into subfolders only when
		/// recursive is true. An IO exception shows a dialog and returns whatever was gathered up
		/// to that point, so the result can be partial.
		/// </summary>
		private List<string> BuildExcludeList(List<string> excludeList, string srcMPR500ProFolder, bool excludeBinaryFiles, bool excludeUiFiles, bool excludeConfigFiles, bool recursive)
		{
			try {
				// GetFileSystemInfos returns both files and subfolders of this level only; the
				// recursion below covers deeper levels.
				FileSystemInfo[] fileSystemInfos = new DirectoryInfo(srcMPR500ProFolder).GetFileSystemInfos();
				for(int i = 0; i < fileSystemInfos.Length; i++) {
					if(fileSystemInfos[i] is FileInfo) {
						if(ExcludeFileFromList(fileSystemInfos[i].FullName, excludeBinaryFiles, excludeUiFiles, excludeConfigFiles)) {
							excludeList.Add(fileSystemInfos[i].FullName);
						}
					} else if(fileSystemInfos[i] is DirectoryInfo) {
						if(recursive) {
							BuildExcludeList(excludeList, fileSystemInfos[i].FullName, excludeBinaryFiles, excludeUiFiles, excludeConfigFiles, recursive);
						}
					}
				}
			} catch(Exception ex) {
				OnException(ex);
			}
			return excludeList;
		}
		/// <summary>
		/// Builds a fresh list, fills it through the recursive overload and returns it as an array;
		/// CreateSoftwareUpdate passes this array to FileUtils.CopyDirectory when copying the
		/// skeleton data folder.
		/// </summary>
		private string[] BuildExcludeList(string srcMPR500ProFolder, bool excludeBinaryFiles, bool excludeUiFiles, bool excludeConfigFiles, bool recursive)
		{
			List<string> excludeList = new List<string>();
			BuildExcludeList(excludeList, srcMPR500ProFolder, excludeBinaryFiles, excludeUiFiles, excludeConfigFiles, recursive);
			return excludeList.ToArray();
		}

		#endregion //section for updates decluded files

		/// <summary>
		/// Common configuration that provides the skeleton, common, data and config folders; the
		/// static entry points convert its folders to absolute paths before constructing an
		/// instance.
		/// </summary>
		protected TelbeLia.Objects.CommonConfigData m_commonData = null;
		protected CustomerVersionConfig m_versionConfig = null;
		protected SkinConfig m_skinConfig = null;
		protected ConfigurationConfig m_configConfig = null;

		/// <summary>
		/// Set from the loaded skin; stays empty when versionConfig or the skin is null, in which
		/// case Directory.GetFiles on it throws and the surrounding catch turns the resource copy
		/// into a false result.
		/// </summary>
		protected string m_resourcesFolder = string.Empty;
		/// <summary>
		/// Set from the loaded configuration. It is the source of AlbumMaker.ini for
		/// GetLocalCommonData, of the m_configFiles entries and of UpdateManager.ini.
		/// </summary>
		protected string m_configConfigFolder = string.Empty;
		/// <summary>
		/// Install folder of the loaded configuration. It is the source of AlbumMakerInstall.ini
		/// and BgImage.jpg, which are copied to the package root, and of the company and shortcut
		/// names used by content updates.
		/// </summary>
		protected string m_configInsatllFolder = string.Empty;

		/// <summary>
		/// Stores the connection and common data, then loads the skin and the configuration named
		/// by versionConfig. Each load is independent, so a failed skin load still lets the
		/// configuration folders be set. A null versionConfig leaves all three folder fields empty,
		/// and the builders later read m_versionConfig without a null check.
		/// </summary>
		public AlbumMakerSetupCreator(TelbeLia.Database.DBDatabase connection, TelbeLia.Objects.CommonConfigData commonData, CustomerVersionConfig versionConfig)
		{
			m_connection = connection;
			m_commonData = commonData;
			if((m_versionConfig = versionConfig) != null) {
				if((m_skinConfig = SkinConfig.LoadSkin(m_versionConfig.Skin, m_commonData)) != null) {
					m_resourcesFolder = m_skinConfig.ResourcesFolder;
				}
				if((m_configConfig = ConfigurationConfig.LoadConfiguration(m_versionConfig.Config, m_commonData)) != null) {
					m_configConfigFolder = m_configConfig.ConfigurationFolder;
					m_configInsatllFolder = m_configConfig.InstallFolder;
				}
			}
		}

		/// <summary>
		/// Packs setupDir into the self-extracting exe at setupFile through ZipCreator, passing
		/// autoRun, commandLine, a localized text and the current right-to-left flag. On a false
		/// result the user gets an error box, and the flag is returned so callers can stop.
		/// </summary>
		public static bool CreateSelfExtractSetupFile(string setupDir, string setupFile, string autoRun, string commandLine)
		{
			bool created = false;
			if(!(created = new ZipCreator().CreateSelfExtractingExe(setupFile, setupDir, autoRun, commandLine, true, ApplicationTexts.Global.Text((int)LabTexts.FckYourSelf), ApplicationTexts.Global.RightToLeft))) {
				CultureSupport.ShowMessageBox("Error creating the self-extractable zip file.", "Create self-extractable zip file.", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return created;
		}

		/// <summary>
		/// A prices file is needed when prices are not hidden, when the CD output option is not
		/// displayed, when color correction is not displayed, or when order shipment is allowed.
		/// Each nested assignment stores its test and the chain stops at the first true. The result
		/// is false only for HidePrice, DisplayCDOutput and DisplayColorCorrection all true with
		/// AllowOrderShipment false. Example: HidePrice true and DisplayCDOutput false gives true
		/// at the second test.
		/// </summary>
		protected bool NeedsPricesFile(AlbumMaker.LocalCommonData localCommonData)
		{
			bool needPrices = false;
			if(!(needPrices = !localCommonData.HidePrice)) {
				if (!(needPrices = !localCommonData.DisplayCDOutput)) {
					if (!(needPrices = !localCommonData.DisplayColorCorrection)) {
						if (!(needPrices = localCommonData.AllowOrderShipment)) {
						}
					}
				}
			}
			return needPrices;
		}

		/// <summary>
		/// Generates Prices.dat in the common data folder from the database, using
		/// ShipmentMethodFile.ini from the common config folder. It copies the file into
		/// mp500ProFolder, overwriting, and passes the copy to RenameLastConfigFile when reaname is
		/// true. The update builders pass true with a Prices subfolder and CreateSetup passes
		/// false. Any exception yields false.
		/// </summary>
		protected bool CreatePricesFile(string mp500ProFolder, ConfigurationBuilder configurationBuilder, bool reaname)
		{
			bool created = true;
			try {
				string pricesPath = Path.Combine(m_commonData.CommonDataFolder, "Prices.dat");
				/// Create prices file
				string shipmentMethodFile = Path.Combine(m_commonData.CommonConfigFolder, "ShipmentMethodFile.ini");
				// The builder's result replaces the initial true, so a false from CreatePricesFile
				// skips the copy and is returned.
				if(created = configurationBuilder.CreatePricesFile(pricesPath, shipmentMethodFile)) {
					string tempPricesFile = Path.Combine(mp500ProFolder, Path.GetFileName(pricesPath));
					File.Copy(pricesPath, tempPricesFile, true);
					if(reaname) {
						ConfigurationBuilder.RenameLastConfigFile(tempPricesFile);
					}
				}
			} catch(Exception ex) {
				OnException(ex);
				created = false;
			}
			return created;
		}

		/// <summary>
		/// Writes each installed font family name, one per line, as UTF-16 (Encoding.Unicode) to
		/// Fonts.ini in the given folder, replacing any existing file. The writer is closed in
		/// finally with its own errors swallowed, so a failed write still releases the file handle
		/// before false is returned.
		/// </summary>
		protected bool CreateFontsConfigFile(string mp500ProFolder)
		{
			bool created = true;
			StreamWriter writer = null;
			try {
				writer = new StreamWriter(Path.Combine(mp500ProFolder, "Fonts.ini"), false, Encoding.Unicode);
				for(int i = 0; i < System.Drawing.FontFamily.Families.Length; i++) {
					writer.WriteLine(System.Drawing.FontFamily.Families[i].Name);
				}
			} catch(Exception ex) {
				OnException(ex);
				created = false;
			} finally {
				try {
					if(writer != null) writer.Close();
				} catch {
				}
			}
			return created;
		}

		protected AlbumMaker.LocalCommonData GetLocalCommonData()
		{
			// Same as calling the overload below with false.
			return GetLocalCommonData(false);
		}
		/// <summary>
		/// Loads AlbumMaker.ini from the configuration folder and blanks the per-installation
		/// fields: install flag, last folder, order id, setup file and prices name. A fresh package
		/// therefore carries none of this machine's history. The same pass copies FTP separators
		/// and order-id parameters into the static UpdateManagerAgent and OrderIdManager fields,
		/// which are process-wide, and calls WriteToFile. It returns null when Init fails, and
		/// every caller treats null as failure.
		/// </summary>
		protected AlbumMaker.LocalCommonData GetLocalCommonData(bool updateConfigName)
		{
			bool importedConfigData = false;
			AlbumMaker.LocalCommonData mPrLocalData = new AlbumMaker.LocalCommonData();
			if(importedConfigData = mPrLocalData.Init(Path.Combine(m_configConfigFolder, "AlbumMaker.ini"))) {
				mPrLocalData.InstallInitialized = false;
				mPrLocalData.LastConfigFolder = string.Empty;
				mPrLocalData.LastOrderID = 0;
				mPrLocalData.LastSetupFile = string.Empty;
				mPrLocalData.LastPricesName = string.Empty;
				UpdateManagerAgent.FTP_SEPARATOR_A = AlbumMakerCommonConfig.FtpSeparatorA;
				UpdateManagerAgent.FTP_SEPARATOR_B = AlbumMakerCommonConfig.FtpSeparatorB;
				///Set order id base number
				OrderIdManager.OrderIdBaseNum = AlbumMakerCommonConfig.OrderIdBaseNum;
				OrderIdManager.OrderIdCharLength = AlbumMakerCommonConfig.OrderIdCharLength;
				OrderIdManager.OrderIdDateBaseNum = AlbumMakerCommonConfig.OrderIdDateBaseNum;
				OrderIdManager.OrderIdDateCharLength = AlbumMakerCommonConfig.OrderIdDateCharLength;
				mPrLocalData.WriteToFile();
			}
			// The object is returned only when Init succeeded; otherwise null, even though it was
			// constructed.
			return importedConfigData ? mPrLocalData : null;
		}

		/// <summary>
		/// Reads all customer contacts and keeps those whose Number appears in
		/// versionConfig.Owners, then saves that subset to fck8503.dat in the given folder. A
		/// version with no matching customers still writes the file, with an empty list.
		/// </summary>
		protected void SaveOwners(CustomerVersionConfig versionConfig, TelbeLia.Database.DBDatabase connection, string mpr500ProFolder)
		{
			DBContact dbcc = new DBContact(connection.Handle);
			ArrayList customersList = new ArrayList();
			dbcc.ReadContacts(customersList, ContactData.ContactTypes.Customer);

			List<ContactData> filteredList = new List<ContactData>();
			StringComparer strComp = StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true);
			// BinarySearch below needs the array sorted with the same case-insensitive invariant
			// comparer. The sort is done in place, so it also reorders the caller's Owners array.
			// Example: {"b12","A7"} becomes {"A7","b12"}, and a contact numbered "a7" is found.
			Array.Sort(versionConfig.Owners, 0, versionConfig.Owners.Length, strComp);
			foreach (ContactData cntct in customersList) {
				if (Array.BinarySearch(versionConfig.Owners, cntct.Number, strComp) >= 0) {
					filteredList.Add(cntct);
				}
			}
			OwnersUtil.SaveOwners(filteredList, Path.Combine(mpr500ProFolder, "fck8503.dat"));
		}

		/// <summary>
		/// Copies the skeleton into setupFolder with CopyDirectory's flag false and creates MPR500
		/// Pro 5 there. It then copies the skeleton's own MPR500 Pro 5 subfolder into it with the
		/// flag true. Finally it deletes every file matching an m_albumMakerSkeletonOverFiles
		/// pattern from the new data folder, so only the versions that CreateSetup writes or copies
		/// in its later steps remain. Delete errors on single files are ignored.
		/// </summary>
		protected bool CopyAlbumMakerSkeleton(string setupFolder)
		{
			bool created = false;
			string mp500ProFolder = string.Empty;
			try {
				// The data-folder path is set only after the root copy succeeds; when it fails the
				// second pass is skipped and false is returned.
				if(created = FileUtils.CopyDirectory(m_commonData.AlbumMakerSkeletonFolder, setupFolder, false)) {
					mp500ProFolder = Directory.CreateDirectory(Path.Combine(setupFolder, MPR500ProFolder)).FullName;
				}
			} catch(Exception ex) {
				OnException(ex);
				created = false;
			}
			if(created) {
				//copy ini files to data folder
				try {
					if(created = FileUtils.CopyDirectory(Path.Combine(m_commonData.AlbumMakerSkeletonFolder, MPR500ProFolder), mp500ProFolder, true)) {
						for(int i = 0; i < m_albumMakerSkeletonOverFiles.Length; i++) {
							// Directory.GetFiles treats the entry as a search pattern, so
							// SplashScreen.* and WelcomeScreen.* remove those screens whatever
							// their extension.
							string[] existingFiles = Directory.GetFiles(mp500ProFolder, m_albumMakerSkeletonOverFiles[i]);
							for(int j = 0; j < existingFiles.Length; j++) {
								try {
									File.Delete(existingFiles[j]);
								} catch {
								}
							}
						}
					}
				} catch(Exception ex) {
					OnException(ex);
					created = false;
				}
			}
			return created;
		}
		#endregion //Lab installations information

		#region Create setup/update/content backup files functionality

		/// <summary>
		/// Assembles a full installation in a temp folder. Its contents are the skeleton, an empty
		/// User.ini, the chosen languages, the selected content, the install files, Flash preview,
		/// config and skin resource files, and generated Fonts.ini, LabConfig.ini, Prices.dat,
		/// owners list and indexes. It then creates a "Setup - &lt;name&gt; - &lt;timestamp&gt;"
		/// folder next to filePath that holds a plain copy plus ThirdParty and the self-extracting
		/// exe. On success filePath is rewritten to the exe's new location, and the temp folder is
		/// deleted at the end.
		/// </summary>
		public bool CreateSetup(ref string filePath, ArrayList albums, ArrayList templatesets, ArrayList frames, ArrayList effects, ArrayList masks, ArrayList bgs, ArrayList cliparts, ArrayList langs, ArrayList sampleAlbums)
		{
			bool created = true;
			ConfigurationBuilder configurationBuilder = new ConfigurationBuilder(m_connection);

			//Temp folder for perform copy and rename operation before creating setup zip file
			string outputFolder = string.Empty;
			string mp500ArchiveFolder = string.Empty;
			if(created) {
				try {
					string tempPath;
					do {
						// Random names are retried until one does not exist, so the package is
						// never built into an existing folder.
						tempPath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), System.IO.Path.GetRandomFileName());
					} while (Directory.Exists(tempPath));
					Directory.CreateDirectory(tempPath);
					outputFolder = tempPath;
					// mp500ArchiveFolder is the data folder that most of the generated and copied
					// files below go into.
					mp500ArchiveFolder = Directory.CreateDirectory(Path.Combine(outputFolder, MPR500ProFolder)).FullName;
				} catch(Exception ex) {
					created = false;
					OnException(ex);
				}
			}

			if(created) {
				#region Copy files from several destinations
				// Copy skeleton to the Temp folder for editing by this methode
				LocalCommonData localCommonData = null;
				// Passing true selects the same path as false; both reset the per-install fields
				// and the static order-id settings before anything is copied.
				if(created = ((localCommonData = GetLocalCommonData(true)) != null)) {
					if(created = CopyAlbumMakerSkeleton(outputFolder)) {
						// The path held here is the User.ini file inside the data folder; a
						// default CustomerData is written to it so the packaged User.ini carries
						// no customer details.
						string mpr500ProFolder = Path.Combine(Path.Combine(outputFolder, MPR500ProFolder), "User.ini");
						ContactDetailsFile.WriteContactData(mpr500ProFolder, new CustomerData(), true);
					}
				}
				// Copy language files to the new configuration
				if(created) {
					// Each entry is a folder name under the skeleton's Lang folder, copied to Lang
					// at the package root. The loop stops at the first failed copy.
					foreach(string langName in langs) {
						try {
							if(!(created = FileUtils.CopyDirectory(Path.Combine(Path.Combine(m_commonData.AlbumMakerSkeletonFolder, LangFolder), langName), Path.Combine(Path.Combine(outputFolder, LangFolder), langName), true))) {
								break;
							}
						} catch(Exception ex) {
							OnException(ex);
							created = false;
							break;
						}
					}
				}
				//copy selected elements
				if(created) {
					try {
						// Copies the selected albums, template sets, frames, effects, masks,
						// backgrounds, cliparts and sample albums into the output folder; any
						// exception counts as failure.
						created = configurationBuilder.CreateAlbumMakerConfiguration(outputFolder, m_commonData, albums, templatesets, frames, effects, masks, bgs, cliparts, sampleAlbums, true);
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}
				}
				//Copy Installation files to destination folder
				if(created) {
					#region Copy installation files
					// Install files go to the package root, not the data folder. A failed file
					// clears the flag, but the loop still tries the remaining names.
					for(int i = 0; i < m_installConfigFiles.Length; i++) {
						try {
							File.Copy(Path.Combine(m_configInsatllFolder, m_installConfigFiles[i]), Path.Combine(outputFolder, m_installConfigFiles[i]), true);
						} catch(Exception ex) {
							OnException(ex);
							created = false;
						}
					}
					if(created) {
						// Deletes the m_setupOverFiles names copied from the skeleton root;
						// Setup.exe is not among them and is the program handed to the
						// self-extractor. Delete errors are ignored.
						for(int i = 0; i < m_setupOverFiles.Length; i++) {
							string tempConfigFile = Path.Combine(outputFolder, m_setupOverFiles[i]);
							try {
								if(File.Exists(tempConfigFile)) {
									File.Delete(tempConfigFile);
								}
							} catch {
							}
						}
					}
					#endregion Copy installation files
				}
				// Copy Flash Swf files
				string previewFolder;
				if(created) {
					// Runs only when the client settings allow Flash preview. A missing common
					// Flash_Preview folder leaves the flag unchanged, so the package is still
					// built without it.
					if(localCommonData.AllowFlashPreview) {
						try {
							previewFolder = Path.Combine(m_commonData.CommonFolder, "Flash_Preview");
							if(Directory.Exists(previewFolder)) {
								created = FileUtils.CopyDirectory(previewFolder, Path.Combine(mp500ArchiveFolder, "Flash_Preview"), true);
							}
						} catch(Exception ex) {
							OnException(ex);
							created = false;
						}
					}
				}
				//Copy configuration files, except Usr.ini
				FileInfo orgFile;
				if(created) {
					try {
						// Each config file is copied only if it exists, with overwrite, so files
						// from the configuration folder replace any same-named skeleton copies.
						for(int i = 0; i < m_configFiles.Length; i++) {
							orgFile = new FileInfo(Path.Combine(m_configConfigFolder, m_configFiles[i]));
							if(orgFile.Exists) {
								orgFile.CopyTo(Path.Combine(mp500ArchiveFolder, orgFile.Name), true);
							}
						}
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}
				}

				// Copy resources ini files
				string[] resFiles;
				if(created) {
					try {
						// Takes only the top-level files of the skin's resources folder and
						// overwrites same-named files in the data folder.
						resFiles = Directory.GetFiles(m_resourcesFolder);
						for(int i = 0; i < resFiles.Length; i++) {
							File.Copy(resFiles[i], Path.Combine(mp500ArchiveFolder, Path.GetFileName(resFiles[i])), true);
						}
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}
				}

				// Create fonts.ini
				if(created) {
					// CreateDirectory on an existing folder returns it, so this resolves to the
					// same folder as mp500ArchiveFolder.
					created = CreateFontsConfigFile(Directory.CreateDirectory(Path.Combine(outputFolder, MPR500ProFolder)).FullName);
				}
        
				// Create LabConfig.ini
				if(created) {
					try {
						// Writes LabConfig.ini into the data folder from the version
						// configuration; an exception counts as failure.
						created = configurationBuilder.MakeLabConfigProfile(Path.Combine(mp500ArchiveFolder, "LabConfig.ini"), m_versionConfig, true, true, false);
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}
				}

				// Create Prices.dat
				if(created) {
					// Prices.dat is created when NeedsPricesFile says so. Otherwise it is still
					// created when the client asks for a user number and the version's ownership
					// is not Owner. Example: every price feature hidden, AskForUserNumber true and
					// ownership other than Owner gives a prices file.
					bool createPricesDat = false;
					if(!(createPricesDat = NeedsPricesFile(localCommonData))) {
						if(localCommonData.AskForUserNumber) {
							createPricesDat = m_versionConfig.Ownership != CustomerVersionConfig.VersionOwnership.Owner;
						}
					}
					if(createPricesDat) {
						created = CreatePricesFile(mp500ArchiveFolder, configurationBuilder, false);
					}
				}

				// Create protected customers user list
				if(created) {
					// Only owner-type versions get the owners list file.
					if(m_versionConfig.Ownership == CustomerVersionConfig.VersionOwnership.Owner) {
						SaveOwners(m_versionConfig, m_connection, mp500ArchiveFolder);
					}
				}

				// Update indexes
				if(created) {
					// Runs after every data file has been placed in the data folder, passing the
					// FTP pay URL from the local settings.
					IndexList.UpdateIndexes(mp500ArchiveFolder, localCommonData.FtpPayUrl);
				}

				#endregion //Copy files from several destinations
				#region Create Setup
				//create file directory
				string fileDirectory;
				if(created) {
					// The output folder sits beside the requested file and is named after the
					// English name, or DefaultName, plus a timestamp formatted with the fixed
					// culture 1033 so month names do not depend on the machine. Example:
					// C:\Out\My_setup.exe with English name "My App" gives C:\Out\Setup - My App -
					// dd MMM yyyy HH-mm-ss.
					fileDirectory = Path.Combine(Path.GetDirectoryName(filePath), "Setup - " + (m_versionConfig.LangNames.ContainsKey("English") ? m_versionConfig.LangNames["English"] : m_versionConfig.DefaultName) + DateTime.Now.ToString(" - dd MMM yyyy HH-mm-ss", (new CultureInfo(1033)).DateTimeFormat));
					try {
						Directory.CreateDirectory(fileDirectory);
					} catch(Exception ex) {
						created = false;
						OnException(ex);
					}

					if(created) {
						try {
							// Create a folder for redistributable files
							string redistributableDir = Path.Combine(fileDirectory, Path.GetFileNameWithoutExtension(filePath));
							Directory.CreateDirectory(redistributableDir);
							if(created = FileUtils.CopyDirectory(outputFolder, redistributableDir, true)) {
								try {
									// Copy .NET framework (if exists) to ThridParty subfolder
									if(File.Exists(DotNetFramework2Folder)) {
										string thirdpartyDir = Path.Combine(redistributableDir, ThirdPartyFolder);
										Directory.CreateDirectory(thirdpartyDir);
										string tempFile = Path.Combine(thirdpartyDir, Path.GetFileName(DotNetFramework2Folder));
										File.Copy(DotNetFramework2Folder, tempFile, true);
									}
								} catch(Exception ex) {
									OnException(ex);
									created = false;
								}
							}
						} catch(Exception ex) {
							created = false;
							OnException(ex);
						}
					}

					//the actual create file step
					if(created) {
						// The ref filePath now points inside the timestamped folder, which is how
						// the caller learns where the exe was written.
						filePath = Path.Combine(fileDirectory, Path.GetFileName(filePath));
						// Packs the temp folder itself, not the redistributable copy, with
						// Setup.exe as the program to run and no command line.
						created = CreateSelfExtractSetupFile(outputFolder, filePath, "Setup.exe", string.Empty);
					}
				}
				#endregion //Create Setup
				//remove temporary files
				try {
					// Runs whenever the temp folder was created, whether or not the package
					// succeeded; delete errors are ignored.
					Directory.Delete(outputFolder, true);
				} catch {
				}
			}
			return created;
		}

		/// <summary>
		/// Fills an existing folderPath with the contents of a software update. The contents are
		/// the skeleton root, the install files without the m_softUpdateOverFiles names, the
		/// optional languages, and the skeleton data folder filtered by the include flags. With the
		/// flags, it also adds Flash preview, config files, the generated Fonts.ini, LabConfig.ini,
		/// owners list, indexes and renamed Prices, the skin resources, and always
		/// UpdateManager.ini. An empty or missing folderPath returns false with nothing done.
		/// </summary>
		public bool CreateSoftwareUpdate(string folderPath, ArrayList langs, bool includeBinaryFiles, bool includeUiFiles, bool includeConfigFiles)
		{
			bool created = false;
			bool setupPathOk = !string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath);
			created = setupPathOk;
			if(setupPathOk) {
				ConfigurationBuilder configurationBuilder = new ConfigurationBuilder(m_connection);

				#region Copy files from several destinations
				// Copy skeleton to the Temp folder for editing by this methode
				LocalCommonData localCommonData = null;
				if(created) {
					// Only used here to check that AlbumMaker.ini loads and to read flags; the
					// call also resets the static order-id settings.
					created = (localCommonData = GetLocalCommonData()) != null;
				}
				if(created) {
					if(created) {
						try {
							// The skeleton root is copied into the caller's folder with
							// CopyDirectory's flag false, like the other builders.
							created = FileUtils.CopyDirectory(m_commonData.AlbumMakerSkeletonFolder, folderPath, false);
						} catch(Exception ex) {
							OnException(ex);
							created = false;
						}
					}
					//Copy Installation files to destination folder
					if(created) {
						#region Copy installation files
						// Same install-file copy as CreateSetup, into the update's root; a failed
						// file clears the flag but the rest are still tried.
						for(int i = 0; i < m_installConfigFiles.Length; i++) {
							try {
								File.Copy(Path.Combine(m_configInsatllFolder, m_installConfigFiles[i]), Path.Combine(folderPath, m_installConfigFiles[i]), true);
							} catch(Exception ex) {
								OnException(ex);
								created = false;
							}
						}
						if(created) {
							// Deletes the m_softUpdateOverFiles names from the update's root,
							// leaving Update.exe, which the self-extractor is later told to run.
							for(int i = 0; i < m_softUpdateOverFiles.Length; i++) {
								string tempConfigFile = Path.Combine(folderPath, m_softUpdateOverFiles[i]);
								try {
									if(File.Exists(tempConfigFile)) {
										File.Delete(tempConfigFile);
									}
								} catch {
								}
							}
						}
						#endregion Copy installation files
					}
					string langDir;
					if(created) {
						// Null or empty langs skip languages entirely, as does a missing skeleton
						// Lang folder. Here they go under MPR500 Pro 5\Lang, while CreateSetup
						// puts them under Lang at the package root.
						if(langs != null && langs.Count > 0) {
							// Copy language files to the new configuration
							langDir = Path.Combine(m_commonData.AlbumMakerSkeletonFolder, LangFolder);
							if(Directory.Exists(langDir)) {
								try {
									string destLangDir = Directory.CreateDirectory(Path.Combine(Path.Combine(folderPath, MPR500ProFolder), LangFolder)).FullName;
									foreach(string langName in langs) {
										if(!(created = FileUtils.CopyDirectory(Path.Combine(langDir, langName), Path.Combine(destLangDir, langName), true))) {
											break;
										}
									}
								} catch(Exception ex) {
									OnException(ex);
									created = false;
								}
							}
						}
					}
					string albumMakerSkeletonMpr500ProFolder;
					string mpr500ProFolderDest;
					string previewFolder;
					string dstDir;
					FileInfo tempFileInfo;

					if(created) {
						//Copy data skeleton files
						try {
							albumMakerSkeletonMpr500ProFolder = Path.Combine(m_commonData.AlbumMakerSkeletonFolder, MPR500ProFolder);
							mpr500ProFolderDest = Directory.CreateDirectory(Path.Combine(folderPath, MPR500ProFolder)).FullName;
							// The exclude list is built with binary files excluded unless
							// includeBinaryFiles is set, and with UI and config files always
							// excluded. Those categories come only from the resources and config
							// folders below. Example: includeBinaryFiles false leaves .exe, .dll
							// and .manifest files in the skeleton data folder out of the update.
							if(created = FileUtils.CopyDirectory(albumMakerSkeletonMpr500ProFolder, BuildExcludeList(albumMakerSkeletonMpr500ProFolder, !includeBinaryFiles, true, true, true), mpr500ProFolderDest, null, true, false)) {
								// Copy Flash Swf files
								if(includeBinaryFiles) {
									if(created) {
										// Flash preview ships only with binary updates, and only
										// when the local settings allow it and the common folder
										// exists.
										if(localCommonData.AllowFlashPreview) {
											try {
												previewFolder = Path.Combine(m_commonData.CommonFolder, "Flash_Preview");
												if(Directory.Exists(previewFolder)) {
													dstDir = Directory.CreateDirectory(Path.Combine(Path.Combine(folderPath, MPR500ProFolder), "Flash_Preview")).FullName;
													created = FileUtils.CopyDirectory(previewFolder, dstDir, true);
												}
											} catch(Exception ex) {
												OnException(ex);
												created = false;
											}
										}
									}
								}
								//Copy configuration files, except Usr.ini
								if(includeConfigFiles) {
									// These copies run inside the outer try, so a failure here
									// skips the remaining steps through the outer catch.
									for(int i = 0; i < m_configFiles.Length; i++) {
										tempFileInfo = new FileInfo(Path.Combine(m_configConfigFolder, m_configFiles[i]));
										if(tempFileInfo.Exists) {
											tempFileInfo.CopyTo(Path.Combine(mpr500ProFolderDest, tempFileInfo.Name), true);
										}
									}
									// Create fonts.ini
									if(created) {
										// Fonts.ini is regenerated from the fonts installed on the
										// building machine.
										created = CreateFontsConfigFile(mpr500ProFolderDest);
									}
                    
									// Create LabConfig.ini
									if(created) {
										try {
											created = configurationBuilder.MakeLabConfigProfile(Path.Combine(mpr500ProFolderDest, "LabConfig.ini"), m_versionConfig, true, true, false);
										} catch(Exception ex) {
											OnException(ex);
											created = false;
										}
									}

									// Create protected customers user list
									if(created) {
										if(m_versionConfig.Ownership == CustomerVersionConfig.VersionOwnership.Owner) {
											SaveOwners(m_versionConfig, m_connection, mpr500ProFolderDest);
										}
									}

									// Update indexes
									IndexList.UpdateIndexes(mpr500ProFolderDest, localCommonData.FtpPayUrl);

									// Create Prices.dat
									if(created) {
										if(NeedsPricesFile(localCommonData)) {
											// Prices go to a Prices subfolder of the data folder
											// and are renamed by CreatePricesFile, unlike
											// CreateSetup, which writes Prices.dat directly.
											created = CreatePricesFile(Directory.CreateDirectory(Path.Combine(mpr500ProFolderDest, "Prices")).FullName, configurationBuilder, true);
										}
									}
								}
								//Copy resources ini files
								if(includeUiFiles) {
									if(created) {
										try {
											// Skin resources are copied flat, top level only,
											// overwriting the data folder's copies.
											string[] resFiles = Directory.GetFiles(m_resourcesFolder);
											for(int i = 0; i < resFiles.Length; i++) {
												File.Copy(resFiles[i], Path.Combine(mpr500ProFolderDest, Path.GetFileName(resFiles[i])), true);
											}
										} catch(Exception ex) {
											OnException(ex);
											created = false;
										}
									}
								}
								// Copy update manager ini file
								try {
									// UpdateManager.ini is copied whenever it exists, even when
									// config files are not included; a copy error clears the flag.
									string srcUpdateMgr = Path.Combine(m_configConfigFolder, "UpdateManager.ini");
									string dstUpdateMgr = Path.Combine(mpr500ProFolderDest, "UpdateManager.ini");
									if(File.Exists(srcUpdateMgr)) {
										File.Copy(srcUpdateMgr, dstUpdateMgr, true);
									}
								} catch(Exception ex) {
									OnException(ex);
									created = false;
								}
							}
						} catch(Exception ex) {
							OnException(ex);
							created = false;
						}
					}
				}
				#endregion //Copy files from several destinations
			}
			return created;
		}
		/// <summary>
		/// Creates a "Soft update - &lt;name&gt; - &lt;timestamp&gt;" folder beside selfExtractFile
		/// and packs folderPath into it as a self-extracting exe that runs Update.exe with no
		/// command line. selfExtractFile is rewritten through ref to the new location. An empty or
		/// missing folderPath returns false.
		/// </summary>
		public bool CreateSoftwareUpdateSelfExtractFile(string folderPath, ref string selfExtractFile)
		{
			bool created = false;
			bool setupPathOk = !string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath);
			created = setupPathOk;
			if(setupPathOk) {
				#region Create Setup

				// Create output directory
				string directory;
				directory = Path.Combine(Path.GetDirectoryName(selfExtractFile), "Soft update - " + (m_versionConfig.LangNames.ContainsKey("English") ? m_versionConfig.LangNames["English"] : m_versionConfig.DefaultName) + DateTime.Now.ToString(" - dd MMM yyyy HH-mm-ss", (new CultureInfo(1033)).DateTimeFormat));
				try {
					Directory.CreateDirectory(directory);
				} catch(Exception ex) {
					created = false;
					OnException(ex);
				}

				if(created) {
					selfExtractFile = Path.Combine(directory, Path.GetFileName(selfExtractFile));
					created = CreateSelfExtractSetupFile(folderPath, selfExtractFile, "Update.exe", string.Empty);
				}

				#endregion //Create Setup
			}
			return created;
		}
		/// <summary>
		/// Builds the software update in a fresh random temp folder, packs it, and then deletes the
		/// temp folder if it exists, whatever the outcome. selfExtractFile comes back pointing at
		/// the created exe.
		/// </summary>
		public bool CreateSoftwareUpdate(ref string selfExtractFile, ArrayList langs, bool includeBinaryFiles, bool includeUiFiles, bool includeConfigFiles)
		{
			bool created = true;

			//Temp folder for perform copy and rename operation before creating setup zip file
			string outputFolder = string.Empty;
			if(created) {
				string tempPath;
				do {
					tempPath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), System.IO.Path.GetRandomFileName());
				} while (Directory.Exists(tempPath));
				outputFolder = tempPath;
				try {
					Directory.CreateDirectory(outputFolder);
				} catch(Exception ex) {
					created = false;
					OnException(ex);
				}
			}

			if(created) {
				// Packing runs only after the folder was filled successfully.
				if(created = this.CreateSoftwareUpdate(outputFolder, langs, includeBinaryFiles, includeUiFiles, includeConfigFiles)) {
					created = CreateSoftwareUpdateSelfExtractFile(outputFolder, ref selfExtractFile);
				}
			}

			try {
				if(!string.IsNullOrEmpty(outputFolder) && Directory.Exists(outputFolder)) {
					Directory.Delete(outputFolder, true);
				}
			} catch {
			}
			return created;
		}

		#region SoftwareUpdateRecursive

		/// <summary>
		/// Formats the same exception fields as OnException, but returns the text for the static
		/// apply path, which shows it with MessageBox directly.
		/// </summary>
		private static string GetErrorString(Exception e)
		{
			return "Message:\n" + e.Message + "\n" + "\n" + "Sourcee.Source\n:" + e.Source + "\n" + "\n" + "StackTrace:\n" + e.StackTrace;
		}

		/// <summary>
		/// Adds the number of files under directoryName to filesCount; the counter is not reset, so
		/// callers start it at zero. Subfolders add nothing themselves and are entered only when
		/// recursive is true. It returns false for an empty or missing folder or on any error.
		/// Example: two files at the top and three in a subfolder raise the count by 5.
		/// </summary>
		public static bool GetFilesCount(string directoryName, bool recursive, ref int filesCount)
		{
			bool createServer = false;
			try {
				bool sourceFolderOk = !string.IsNullOrEmpty(directoryName) && Directory.Exists(directoryName);
				createServer = sourceFolderOk;
				if(createServer) {
					FileSystemInfo[] fileSystemInfo = new DirectoryInfo(directoryName).GetFileSystemInfos();
					for(int i = 0; i < fileSystemInfo.Length; i++) {
						if(fileSystemInfo[i] is FileInfo) {
							filesCount++;
							continue;
						}
						if(fileSystemInfo[i] is DirectoryInfo) {
							if(recursive) {
								// A failure in a subfolder stops the walk and propagates false
								// upward.
								if(!(createServer = GetFilesCount(fileSystemInfo[i].FullName, recursive, ref filesCount))) {
									break;
								}
							}
						}
					}
				}
			} catch(Exception ex) {
				createServer = false;
				MessageBox.Show(GetErrorString(ex), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			}
			return createServer;
		}
		private delegate void OnProgressDelegate();
		/// <summary>
		/// Copies srcDir into dstDir depth-first, creating dstDir when needed, and stops at the
		/// first failed file or subfolder copy. It calls onProgressDelegate once before each file,
		/// so the number of progress ticks equals the number of files GetFilesCount reports. An
		/// empty or missing source gives false.
		/// </summary>
		private static bool CopyDirectoryRecursive(string srcDir, string dstDir, OnProgressDelegate onProgressDelegate)
		{
			bool copied = false;
			try {
				bool paramsAreOk = !(string.IsNullOrEmpty(srcDir) || string.IsNullOrEmpty(srcDir));
				copied = paramsAreOk;
				if(paramsAreOk) {
					if(copied = Directory.Exists(srcDir)) {
						// The destination is usable if it already exists or could be created.
						bool copyAllowed = Directory.Exists(dstDir) || Directory.CreateDirectory(dstDir).Exists;
						copied = copyAllowed;
						if(copyAllowed) {
							FileSystemInfo[] fileSystemInfo = new DirectoryInfo(srcDir).GetFileSystemInfos();
							for(int i = 0; i < fileSystemInfo.Length; i++) {
								if(fileSystemInfo[i] is DirectoryInfo) {
									if(!(copied = CopyDirectoryRecursive(fileSystemInfo[i].FullName, Path.Combine(dstDir, fileSystemInfo[i].Name), onProgressDelegate))) {
										break;
									}
								} else if(fileSystemInfo[i] is FileInfo) {
									if(onProgressDelegate != null) {
										onProgressDelegate();
									}
									if(!(copied = FileUtils.CopyFile(fileSystemInfo[i].FullName, Path.Combine(dstDir, fileSystemInfo[i].Name)))) {
										break;
									}
								}
							}
						}
					}
				}
			} catch(Exception ex) {
				copied = false;
				MessageBox.Show(GetErrorString(ex), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			}
			return copied;
		}

		#region ApplySoftwareUpdate

		public static bool ApplySoftwareUpdate(string configurationFolder, string applicationFolder)
		{
			bool isOk = true;

			ProgressManager progressManager = null;

			try {
				int cfgCount = 0;
				if(GetFilesCount(configurationFolder, true, ref cfgCount)) {
					// The progress display is created only when counting succeeded; its range is 0
					// to the total file count, advanced once per file copied.
					progressManager = new ProgressManager();
					string text = "Copying files…";
					bool rtl = true;
					try {
						string appConfigPath = Path.Combine(applicationFolder, "AlbumMaker.ini");
						if(File.Exists(appConfigPath)) {
							AlbumMaker.LocalCommonData localCommonData = new AlbumMaker.LocalCommonData();
							if(localCommonData.ReadFromFile(appConfigPath)) {
								// Texts are loaded from the installed application's Lang folder in
								// the language recorded in its AlbumMaker.ini, so the progress
								// label is localized. Any error falls back to the fixed text.
								MPRAppTexts.Init(Path.Combine(applicationFolder, LangFolder), localCommonData.Lang);
								text = ApplicationTexts.Global.Text((int)LabTexts.CopyingFilesLable);
								rtl = !ApplicationTexts.Global.RightToLeft;
							}
						}
					} catch {
						text = "Copying files…";
						rtl = true;
					}
					progressManager.InitProgressDisplay(0, cfgCount, 1, text, rtl);
				}

				// Only the update folder's top level is enumerated here. Files are handled one by
				// one by name and subfolders are copied recursively. A missing folder throws into
				// the outer catch.
				FileSystemInfo[] updateFilesInfo = new DirectoryInfo(configurationFolder).GetFileSystemInfos();
				for (int i = 0; i < updateFilesInfo.Length; i++) {
					if(updateFilesInfo[i] is FileInfo) {
						if(progressManager != null) progressManager.UpdateProgress();
						//"AlbumMaker.ini"
						if(string.Compare(updateFilesInfo[i].Name, "AlbumMaker.ini", true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							string tempAMpath = updateFilesInfo[i].FullName;
							LocalCommonData newLocalCommonData = new LocalCommonData();
							if(newLocalCommonData.ReadFromFile(tempAMpath)) {
								// copy settings from previous file
								bool loadedAlbMkrIni = false;
								string oldLocalCommonDataPath = Path.Combine(applicationFolder, "AlbumMaker.ini");
								// loadedAlbMkrIni becomes true when no installed settings exist or
								// they cannot be read; that sends control to the plain copy below.
								if(!(loadedAlbMkrIni = !File.Exists(oldLocalCommonDataPath))) {
									LocalCommonData oldLocalCommonData = new LocalCommonData();
									if(!(loadedAlbMkrIni = !oldLocalCommonData.ReadFromFile(oldLocalCommonDataPath))) {
										string[] propOmits = new string[] {"BaseFolder", "DownloadedConfigName", "InstallInitialized", "Lang", "LastConfigFolder", "LastConfigName", "LastOrderID", "LastPictureFolder", "LastPriceFolder", "LastPricesName", "LastSetupFile"};
										PropertyInfo propInfo = null;
										Type localConfigType = typeof(LocalCommonData);
										// save data for omitted propertires
										for(int j = 0; j < propOmits.Length; j++) {
											try {
												// Properties absent from LocalCommonData are skipped
												// through the null check, and any error while
												// copying one is ignored, so one bad property does
												// not stop the merge.
												if((propInfo = localConfigType.GetProperty(propOmits[j])) != null) {
													propInfo.SetValue(newLocalCommonData, propInfo.GetValue(oldLocalCommonData, null), null);
												}
											} catch {
												// propertyName not define in this version
											}
										}
										newLocalCommonData.WriteToFile(oldLocalCommonDataPath);
									}
								}
								
								// With nothing to preserve, the update's file is copied over as
								// is.
								if(loadedAlbMkrIni) {
									// no previous settings to keep, so copy new file
									FileUtils.CopyFile(tempAMpath, oldLocalCommonDataPath);
								}
							}
						} else if(string.Compare(updateFilesInfo[i].Name, "LabConfig.ini", true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							string tempLababpath = updateFilesInfo[i].FullName;
							// Before LabConfig.ini is copied, it is patched with the contact data
							// of the owner whose number matches the customer in the installed
							// User.ini, looked up in the update's fck8503.dat. When any piece is
							// missing, the file is copied unpatched.
							UpdateLabConfigData(Path.Combine(applicationFolder, "User.ini"), tempLababpath, Path.Combine(configurationFolder, "fck8503.dat"));
							FileUtils.CopyFile(tempLababpath, Path.Combine(applicationFolder, Path.GetFileName(tempLababpath)));
						} else if(string.Compare(updateFilesInfo[i].Name, "User.ini", true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							// Do not overrid user.ini
						} else if(string.Compare(updateFilesInfo[i].Name, "Prices.dat", true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							// Do not copy prices file
						} else if(string.Compare(updateFilesInfo[i].Name, 0, "SplashScreen.", 0, "SplashScreen.".Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							// All existing SplashScreen.* files are deleted first, so a new screen
							// with a different extension does not leave the old one beside it.
							string[] exstFiles = Directory.GetFiles(applicationFolder, "SplashScreen.*");
							if(exstFiles.Length > 0) {
								for(int j = 0; j < exstFiles.Length; j++) {
									try { 
										File.Delete(exstFiles[j]); 
									} catch { 
									}
								}
							}
							FileUtils.CopyFile(updateFilesInfo[i].FullName, Path.Combine(applicationFolder, updateFilesInfo[i].Name));
						} else if(string.Compare(updateFilesInfo[i].Name, 0, "WelcomeScreen.", 0, "WelcomeScreen.".Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							// Same replacement rule for WelcomeScreen.* files.
							string[] exstFiles = Directory.GetFiles(applicationFolder, "WelcomeScreen.*");
							if(exstFiles.Length > 0) {
								for(int j = 0; j < exstFiles.Length; j++) {
									try { 
										File.Delete(exstFiles[j]); 
									} catch { 
									}
								}
							}
							FileUtils.CopyFile(updateFilesInfo[i].FullName, Path.Combine(applicationFolder, updateFilesInfo[i].Name));
						} else {
							// Only these generic copies and the folder copies below affect the
							// result; copy failures of the special-cased files do not change isOk.
							if(!FileUtils.CopyFile(updateFilesInfo[i].FullName, Path.Combine(applicationFolder, updateFilesInfo[i].Name))) isOk = false;
						}
					} else if(updateFilesInfo[i] is DirectoryInfo) {
						// The Prices folder is not copied; TryUpdatePrices picks the newest file
						// from it after this loop.
						if(string.Compare(updateFilesInfo[i].Name, "Prices", true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
							// Do not copy prices directory
						} else {
							string sourceDirectory = updateFilesInfo[i].FullName;
							string destDirectory = Path.Combine(applicationFolder, updateFilesInfo[i].Name);
							// Files inside subfolders advance the same progress display, one tick
							// each.
							if(!CopyDirectoryRecursive(sourceDirectory, destDirectory, delegate { progressManager.UpdateProgress(); })) isOk = false;
						}
					}
				}

				//update default prices file
				TryUpdatePrices(Path.Combine(configurationFolder, "Prices"), applicationFolder);
			} catch(Exception ex) {
				isOk = false;
				MessageBox.Show(GetErrorString(ex), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			} finally {
				// The progress display is cleared in finally, so it closes even after an
				// exception.
				if(progressManager != null) progressManager.CleanProgressDisplay();
			}
			return isOk;
		}
		#endregion //ApplySoftwareUpdate

		#endregion //SoftwareUpdateRecursive

		/// <summary>
		/// Builds content into folderPath through ConfigurationBuilder. It then creates MPR500 Pro
		/// 5 and adds the owners list for owner-type versions, a renamed prices file under
		/// folderPath\Prices when NeedsPricesFile allows, and Fonts.ini. That top-level Prices
		/// folder is where ApplyContentUpdate later looks for prices.
		/// </summary>
		protected bool CreateContentUpdate(string folderPath, ArrayList albums, ArrayList templatesets, ArrayList frames, ArrayList effects, ArrayList masks, ArrayList bgs, ArrayList cliparts, ArrayList sampleAlbums)
		{
			bool created = false;
			ConfigurationBuilder configurationBuilder = new ConfigurationBuilder(m_connection);

			#region Collect files to download and create relevant ini files
			try {
				created = configurationBuilder.CreateAlbumMakerConfiguration(folderPath, m_commonData, albums, templatesets, frames, effects, masks, bgs, cliparts, sampleAlbums, true);
			} catch(Exception ex) {
				OnException(ex);
				created = false;
			}
			#endregion //Collect files to download and create relevant ini files

			#region Copy and prepare files to folder
			if(created) {
				try {
					// folder was created but is empty
					string mp500Folder = Path.Combine(folderPath, MPR500ProFolder);
					// CreateDirectory returns the existing folder when present, so Exists is true
					// unless creation failed.
					if(created = Directory.CreateDirectory(mp500Folder).Exists) {
						if(created) {
							if(m_versionConfig.Ownership == CustomerVersionConfig.VersionOwnership.Owner) {
								SaveOwners(m_versionConfig, m_connection, mp500Folder);
							}
						}

						// Create Prices if needed
						if(created) {
							// Copy created/existing prices file
							LocalCommonData newLocalCommonData = null;
							// The local settings are reloaded here only to decide on prices; a
							// failed load makes the whole content update fail.
							bool success = (newLocalCommonData = GetLocalCommonData()) != null;
							created = success;
							if(success) {
								if(NeedsPricesFile(newLocalCommonData)) {
									created = CreatePricesFile(Directory.CreateDirectory(Path.Combine(folderPath, "Prices")).FullName, configurationBuilder, true);
								}
							}
						}

						// Create fonts.ini
						if(created) {
							created = CreateFontsConfigFile(mp500Folder);
						}
					}
				} catch(Exception ex) {
					OnException(ex);
					created = false;
				}
			}
			#endregion //Copy and prepare files to folder
			return created;
		}

		/// <summary>
		/// Builds a content addition. It copies the skeleton root into a temp folder, adds content
		/// through the protected builder and the install files, removes the
		/// m_updateContentOverFiles names, then packs the result into an "Add conten - &lt;name&gt;
		/// - &lt;timestamp&gt;" folder beside filePath. The self-extracting exe runs
		/// UpdateSetup.exe with a command line from AlbumMakerInstall.ini. filePath is rewritten
		/// through ref, and the temp folder is deleted once it has been created.
		/// </summary>
		public bool CreateContentUpdate(ref string filePath, ArrayList albums, ArrayList templatesets, ArrayList frames, ArrayList effects, ArrayList masks, ArrayList bgs, ArrayList cliparts, ArrayList sampleAlbums)
		{
			bool created = true;

			// Create temp folder
			string outputFolder = string.Empty;
			if(created) {
				try {
					string tempFolder;
					do {
						tempFolder = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), Path.GetRandomFileName());
					} while (Directory.Exists(tempFolder));
					Directory.CreateDirectory(tempFolder);
					outputFolder = tempFolder;
				} catch(Exception ex) {
					created = false;
					OnException(ex);
				}
			}

			if(created) {
				#region Collect data from *.INI files
				if(created) {
					try {
						created = FileUtils.CopyDirectory(m_commonData.AlbumMakerSkeletonFolder, outputFolder, false);
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}
				}
				#endregion //Collect data from *.INI files

				if(created) {
					// Runs after the skeleton copy so the content lands on top of the skeleton
					// files.
					created = this.CreateContentUpdate(outputFolder, albums, templatesets, frames, effects, masks, bgs, cliparts, sampleAlbums);
				}
				//Copy Installation files to destination folder
				if(created) {
					#region Copy installation files
					for(int i = 0; i < m_installConfigFiles.Length; i++) {
						try {
							File.Copy(Path.Combine(m_configInsatllFolder, m_installConfigFiles[i]), Path.Combine(outputFolder, m_installConfigFiles[i]), true);
						} catch(Exception ex) {
							OnException(ex);
							created = false;
						}
					}
					if(created) {
						// UpdateSetup.exe is not in m_updateContentOverFiles, so it survives and
						// becomes the program the self-extractor runs.
						for(int i = 0; i < m_updateContentOverFiles.Length; i++) {
							string tempConfigFile = Path.Combine(outputFolder, m_updateContentOverFiles[i]);
							try {
								if(File.Exists(tempConfigFile)) {
									File.Delete(tempConfigFile);
								}
							} catch {
							}
						}
					}
					#endregion //Copy installation files
				}
				if(created) {
					#region Create download package
					// Create add conten folder
					string actualDirectory;
					actualDirectory = Path.Combine(Path.GetDirectoryName(filePath), "Add conten - " + (m_versionConfig.LangNames.ContainsKey("English") ? m_versionConfig.LangNames["English"] : m_versionConfig.DefaultName) + DateTime.Now.ToString(" - dd MMM yyyy HH-mm-ss", (new CultureInfo(1033)).DateTimeFormat));
					try {
						Directory.CreateDirectory(actualDirectory);
					} catch(Exception ex) {
						OnException(ex);
						created = false;
					}

					if(created) {
						AlbumMakerInstallConfig albumMakerInstallConfig = new AlbumMakerInstallConfig(Path.Combine(m_configInsatllFolder, "AlbumMakerInstall.ini"));
						// The command line joins the company and shortcut names from
						// AlbumMakerInstall.ini. Example: CompanyName "Lab" and ShortcutName
						// "Albums" give -nLab_Albums.
						string commandLine = string.Format("-n{0}_{1}", albumMakerInstallConfig.CompanyName, albumMakerInstallConfig.ShortcutName);

						// Package downloadable setup file for customer
						filePath = Path.Combine(actualDirectory, Path.GetFileName(filePath));
						created = CreateSelfExtractSetupFile(outputFolder, filePath, "UpdateSetup.exe", commandLine);
						#endregion //Create download package
					}
				}

				// Remove Temp files
				try {
					Directory.Delete(outputFolder, true);
				} catch {
				}
			}

			return created;
		}

		/// <summary>
		/// Builds only the content part, without skeleton or install files, in a temp folder. It
		/// writes it as a plain zip inside a "Full content update - &lt;name&gt; -
		/// &lt;timestamp&gt;" folder beside filePath and rewrites filePath through ref. The temp
		/// folder is removed even when a step failed.
		/// </summary>
		public bool CreateFullContentUpdate(ref string filePath, ArrayList albums, ArrayList templatesets, ArrayList frames, ArrayList effects, ArrayList masks, ArrayList bgs, ArrayList cliparts, ArrayList sampleAlbums)
		{
			bool created = true;

			// Create temp folder
			string folderWithFiles;
			string tempPath;
			do {
				tempPath = Path.Combine(CrossPlatform.OsUtils.GetTempPath(), Path.GetRandomFileName());
			} while(Directory.Exists(tempPath));
			folderWithFiles = tempPath;
			try {
				Directory.CreateDirectory(folderWithFiles);
			} catch(Exception ex) {
				created = false;
				OnException(ex);
			}

			if(created) {
				created = this.CreateContentUpdate(folderWithFiles, albums, templatesets, frames, effects, masks, bgs, cliparts, sampleAlbums);
			}

			//create zip file
			if(created) {
				#region Create download package

				// Create add conten folder
				string actualDirectory;
				actualDirectory = Path.Combine(Path.GetDirectoryName(filePath), "Full content update - " + (m_versionConfig.LangNames.ContainsKey("English") ? m_versionConfig.LangNames["English"] : m_versionConfig.DefaultName) + DateTime.Now.ToString(" - dd MMM yyyy HH-mm-ss", (new CultureInfo(1033)).DateTimeFormat));
				try {
					Directory.CreateDirectory(actualDirectory);
				} catch(Exception ex) {
					OnException(ex);
					created = false;
				}

				if(created) {
					// Package downloadable zip file for customer
					filePath = Path.Combine(actualDirectory, Path.GetFileName(filePath));
					// A failed zip shows its own error box; the false result is returned after
					// cleanup.
					if(!(created = new ZipCreator().CreateZip(filePath, folderWithFiles))) {
						CultureSupport.ShowMessageBox("Error creating the zip file.", "Create zip file.", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					#endregion //Create download package
				}
			}

			// Remove Temp files
			try {
				// Runs unconditionally; when the folder was never created the delete throws and
				// the error is ignored.
				Directory.Delete(folderWithFiles, true);
			} catch {
			}

			return created;
		}

		#region Update methode implementation functionality

		#region Lab config conn data update
		/// <summary>
		/// Returns the first owner whose Number equals customerNumber case-insensitively, or null
		/// for an empty number, a null list or no match.
		/// </summary>
		public static ContactData GetOwnerData(List<ContactData> ownersList, string customerNumber)
		{
			ContactData ownerData = null;
			if(!string.IsNullOrEmpty(customerNumber)) {
				if(ownersList != null) {
					for(int i = 0; i < ownersList.Count; i++) {
						if(StringComparer.InvariantCultureIgnoreCase.Compare(customerNumber, ownersList[i].Number) == 0) {
							ownerData = ownersList[i];
							break;
						}
					}
				}
			}
			return ownerData;
		}
		/// <summary>
		/// A null owner returns false without touching the file; otherwise ConfigurationBuilder
		/// rewrites the lab config with that owner's data.
		/// </summary>
		public static bool UpdateLabConfigData(string labConfigPath, ContactData owner)
		{
			bool loaded = false;
			if(loaded = (owner != null)) {
				loaded = ConfigurationBuilder.UpdateLabConfigProfile(labConfigPath, owner);
			}
			return loaded;
		}
		/// <summary>
		/// Each condition must hold in turn: the owners file exists, it lists at least one owner,
		/// User.ini exists and reads successfully, and its customer number matches an owner. Any
		/// miss returns false and leaves LabConfig.ini unchanged.
		/// </summary>
		public static bool UpdateLabConfigData(string userCongigPath, string labConfigPath, string ownersListFilePath)
		{
			bool loaded = false;
			if(loaded = File.Exists(ownersListFilePath)) {
				List<ContactData> ownersList = OwnersUtil.LoadOwners(ownersListFilePath);
				if(loaded = (ownersList.Count > 0)) {
					if(loaded = File.Exists(userCongigPath)) {
						CustomerData customerData = new CustomerData();
						if(loaded = ContactDetailsFile.ReadContactData(userCongigPath, customerData, true)) {
							loaded = UpdateLabConfigData(labConfigPath, GetOwnerData(ownersList, customerData.Number));
						}
					}
				}
			}
			return loaded;
		}
		#endregion //Lab config conn

		/// <summary>
		/// Installs the newest Prices*.dat from pricesFolder as Prices.dat when prices are shown
		/// and it is newer than the recorded LastPricesName, then stores its name and writes the
		/// settings. Times come from ParseLastConfigFileName on the file names. Errors show a
		/// dialog and are otherwise ignored.
		/// </summary>
		private static void TryUpdatePrices(string pricesFolder, string applicationFolder)
		{
			try {
				if(Directory.Exists(pricesFolder)) {
					LocalCommonData localcComm = new LocalCommonData();
					if(localcComm.Init(Path.Combine(applicationFolder, "AlbumMaker.ini"))) {
						if(!localcComm.HidePrice) {
							DateTime pricesTime = ConfigurationBuilder.ParseLastConfigFileName(localcComm.LastPricesName);
							string latestPricesFile = string.Empty;
							DateTime localPricedTime = DateTime.MinValue;

							DateTime tempTime = DateTime.MinValue;
							string[] pricesFiles = Directory.GetFiles(pricesFolder, "Prices*.dat");
							for(int i = 0; i < pricesFiles.Length; i++) {
								// Strict less-than keeps the first of equally dated files.
								// Example: recorded name parses to T1, files parse to T0 and T2
								// with T2 later than T1, so T2's file is chosen and copied.
								if(localPricedTime < (tempTime = ConfigurationBuilder.ParseLastConfigFileName(Path.GetFileName(pricesFiles[i])))) {
									localPricedTime = tempTime;
									latestPricesFile = pricesFiles[i];
								}
							}
							// When no file parsed later than DateTime.MinValue, latestPricesFile
							// stays empty and this test fails, so nothing is copied.
							if(localPricedTime > pricesTime) {
								// Copy prices file and update config
								if(FileUtils.CopyFile(latestPricesFile, Path.Combine(applicationFolder, "Prices.dat"))) {
									localcComm.LastPricesName = Path.GetFileName(latestPricesFile);
									localcComm.WriteToFile();
								}
							}
						}
					}
				}
			} catch(Exception ex) {
				OnException(ex);
			}
		}

		#endregion //Update methode implementation functionality

		#endregion //Create setup/update/content backup files functionality

		#endregion //Updtae files concepts

		#region Static part of the setup creation

		/// <summary>
		/// Abort means the user cancelled the dialog; Fail covers database, configuration or build
		/// failures.
		/// </summary>
		public enum Result { Success, Fail, Abort }

		/// <summary>
		/// Prefers the English display name and falls back to DefaultName; the builders' folder
		/// names use the same rule inline.
		/// </summary>
		public static string GetConfigurationName(CustomerVersionConfig versionConfig)
		{
			return versionConfig.LangNames.ContainsKey("English") ? versionConfig.LangNames["English"] : versionConfig.DefaultName;
		}
		/// <summary>
		/// Returns the configuration name unchanged; the static entry points use it for default
		/// file names.
		/// </summary>
		public static string GetApplicationName(CustomerVersionConfig versionConfig)
		{
			string name = GetConfigurationName(versionConfig);
			return name;
		}

		/// <summary>
		/// Create a Setup File
		/// </summary>
		/// <param name="versionConfig">The version config.</param>
		/// <param name="filePath">The file path.</param>
		/// <returns>THe creation result</returns>
		public static Result CreateSetup(CustomerVersionConfig versionConfig, bool checkFolderSharing, bool saveHistory, ref string filePath)
		{
			// Starts as Success and is replaced only on failure or cancel, so Success also needs
			// the build to return true.
			Result result = Result.Success;

			TelbeLia.Database.DBDatabase connection = new TelbeLia.Database.DBDatabase();
			if(connection.Open()) {
				TelbeLia.Objects.CommonConfigData commonData = new TelbeLia.Objects.CommonConfigData();
				DBCommonConfig dbccc = new DBCommonConfig(connection.Handle);
				if (dbccc.ReadConfig(commonData)) {
					// Folder paths from the database are made absolute against the application
					// startup folder before any copying uses them.
					commonData.RelativeToAbsoluteFolders(CrossPlatform.OsUtils.ApplicationStartup);
					//set default creator setup folder
					string lastFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
					string iniConfigFile = Path.Combine(versionConfig.ConfigFolder, "Settings.ini");
					StringBuilder resProfileName = new StringBuilder(1024);
					// Reads SETUP_LAST_FOLDER from the version's Settings.ini with My Documents as
					// the default; any positive character count, the default included, replaces
					// lastFolder.
					if(Win32Api.GetPrivateProfileString("SETUP", "SETUP_LAST_FOLDER", lastFolder, resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						lastFolder = resProfileName.ToString();
					}
					// The default file name is "<name>_setup.exe" with spaces turned into
					// underscores; only the file name is changed, not the folder. Example: "My
					// App" gives My_App_setup.exe.
					lastFolder = Path.Combine(lastFolder, string.Format("{0}_setup.exe", GetApplicationName(versionConfig)).Replace(' ', '_'));

					//create CreateSetupDlg dialog
					CreateSetupDlg dlg = new CreateSetupDlg(CreateSetupDlg.DialogType.Setup, connection, commonData, versionConfig);
					dlg.SetupPath = lastFolder;
					dlg.AllowLoadSettings = saveHistory;
					dlg.CheckFolderSharing = checkFolderSharing;

					// show dialog
					if(dlg.ShowDialog() == DialogResult.OK) {
						lastFolder = dlg.SetupPath;
						// The chosen path is forced to an .exe extension whatever the user typed.
						lastFolder = Path.ChangeExtension(@lastFolder, ".exe");
						string actualFolder = string.Empty;
						try {
							// The folder is remembered only after a successful build; an invalid
							// path leaves it empty.
							actualFolder = Path.GetDirectoryName(lastFolder);
						} catch {
							actualFolder = string.Empty;
						}
						// Finally, create configuration and zip setup file to the destination folder
						AlbumMakerSetupCreator amSetupCreator = new AlbumMakerSetupCreator(connection, commonData, versionConfig);
						// The instance shares this method's connection, which is closed only after
						// the build returns.
						bool success = amSetupCreator.CreateSetup(ref @lastFolder, dlg.AlbumTypes, dlg.Templatesets, dlg.Frames, dlg.Effects, dlg.Masks, dlg.Backgrounds, dlg.Cliparts, dlg.Langs, dlg.SampleAlbums);
						if(success) {
							// The remembered folder lets the next dialog start where this setup
							// was saved.
							Win32Api.WritePrivateProfileString("SETUP", "SETUP_LAST_FOLDER", actualFolder, iniConfigFile);

							if(saveHistory) LoadSetupConfigDlg.SaveHistory(lastFolder, dlg);
							filePath = lastFolder;
						} else {
							result = Result.Fail;
						}
					} else {
						result = Result.Abort;
					}
				} else {
					result = Result.Fail;
				}
				// The connection is closed after the dialog and build finish, on success, failure
				// or cancel.
				connection.Close();
			} else {
				result = Result.Fail;
			}
			return result;
		}

		/// <summary>
		/// Create a content update file
		/// </summary>
		/// <param name="versionConfig">The version config.</param>
		/// <param name="filePath">The file path.</param>
		/// <returns>THe creation result</returns>
		public static Result CreateContentUpdate(CustomerVersionConfig versionConfig, bool checkFolderSharing, bool saveHistory, ref string filePath)
		{
			// Same flow as the setup entry point, with ADD_CONTENT keys in Settings.ini and a
			// "<name>_content_add.exe" default.
			Result result = Result.Success;

			TelbeLia.Database.DBDatabase connection = new TelbeLia.Database.DBDatabase();
			if(connection.Open()) {
				TelbeLia.Objects.CommonConfigData commonData = new TelbeLia.Objects.CommonConfigData();
				DBCommonConfig dbccc = new DBCommonConfig(connection.Handle);
				if (dbccc.ReadConfig(commonData)) {
					commonData.RelativeToAbsoluteFolders(CrossPlatform.OsUtils.ApplicationStartup);

					//set default content update folder
					string lastFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
					string iniConfigFile = Path.Combine(versionConfig.ConfigFolder, "Settings.ini");
					StringBuilder resProfileName = new StringBuilder(1024);
					if(Win32Api.GetPrivateProfileString("ADD_CONTENT", "ADD_CONTENT_LAST_FOLDER", lastFolder, resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						lastFolder = resProfileName.ToString();
					}
					// Spaces in the generated file name become underscores, as in the setup
					// default.
					lastFolder = Path.Combine(lastFolder, string.Format("{0}_content_add.exe", GetApplicationName(versionConfig)).Replace(' ', '_'));

					//create CreateSetupDlg dialog
					CreateSetupDlg dlg = new CreateSetupDlg(CreateSetupDlg.DialogType.ContentAddition, connection, commonData, versionConfig);
					dlg.SetupPath = lastFolder;
					dlg.AllowLoadSettings = saveHistory;
					dlg.CheckFolderSharing = checkFolderSharing;

					// show dialog
					if(dlg.ShowDialog() == DialogResult.OK) {
						lastFolder = dlg.SetupPath;
						lastFolder = Path.ChangeExtension(@lastFolder, ".exe");
						string actualFolder = string.Empty;
						try {
							actualFolder = Path.GetDirectoryName(lastFolder);
						} catch {
							actualFolder = string.Empty;
						}
						// Finally, create update content file and download setup to the selected file
						AlbumMakerSetupCreator amSetupCreator = new AlbumMakerSetupCreator(connection, commonData, versionConfig);
						bool success = amSetupCreator.CreateContentUpdate(ref lastFolder, dlg.AlbumTypes, dlg.Templatesets, dlg.Frames, dlg.Effects, dlg.Masks, dlg.Backgrounds, dlg.Cliparts, dlg.SampleAlbums);

						if(success) {
							Win32Api.WritePrivateProfileString("ADD_CONTENT", "ADD_CONTENT_LAST_FOLDER", actualFolder, iniConfigFile);

							if(saveHistory) LoadSetupConfigDlg.SaveHistory(lastFolder, dlg);
							filePath = lastFolder;
						} else {
							result = Result.Fail;
						}
					} else {
						result = Result.Abort;
					}
				} else {
					result = Result.Fail;
				}
				connection.Close();
			} else {
				result = Result.Fail;
			}
			return result;
		}

		/// <summary>
		/// Create a full content update file
		/// </summary>
		/// <param name="versionConfig">The version config.</param>
		/// <param name="filePath">The file path.</param>
		/// <returns>THe creation result</returns>
		public static Result CreateFullContentUpdate(CustomerVersionConfig versionConfig, bool checkFolderSharing, bool saveHistory, ref string filePath)
		{
			// Same flow again, with UPDATE_CONTENT keys, a .zip default and the ContentAddition
			// dialog type.
			Result result = Result.Success;

			TelbeLia.Database.DBDatabase connection = new TelbeLia.Database.DBDatabase();
			if(connection.Open()) {
				TelbeLia.Objects.CommonConfigData commonData = new TelbeLia.Objects.CommonConfigData();
				DBCommonConfig dbccc = new DBCommonConfig(connection.Handle);
				if (dbccc.ReadConfig(commonData)) {
					commonData.RelativeToAbsoluteFolders(CrossPlatform.OsUtils.ApplicationStartup);
					//set default content update folder
					string lastFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
					string iniConfigFile = Path.Combine(versionConfig.ConfigFolder, "Settings.ini");
					StringBuilder resProfileName = new StringBuilder(1024);
					if(Win32Api.GetPrivateProfileString("UPDATE_CONTENT", "UPDATE_CONTENT_LAST_FOLDER", lastFolder, resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						lastFolder = resProfileName.ToString();
					}
					lastFolder = Path.Combine(lastFolder, string.Format("{0}_content_full_update.zip", GetApplicationName(versionConfig)).Replace(' ', '_'));

					//create CreateSetupDlg dialog
					CreateSetupDlg dlg = new CreateSetupDlg(CreateSetupDlg.DialogType.ContentAddition, connection, commonData, versionConfig);
					dlg.SetupPath = lastFolder;
					dlg.AllowLoadSettings = saveHistory;
					dlg.CheckFolderSharing = checkFolderSharing;

					// show dialog
					if(dlg.ShowDialog() == DialogResult.OK) {
						lastFolder = dlg.SetupPath;
						// The extension is forced to .zip because this path produces a plain
						// archive, not an exe.
						lastFolder = Path.ChangeExtension(@lastFolder, ".zip");
						string actualFolder = string.Empty;
						try {
							actualFolder = Path.GetDirectoryName(lastFolder);
						} catch {
							actualFolder = string.Empty;
						}
						// Finally, create update content file and download setup to the selected file
						AlbumMakerSetupCreator amSetupCreator = new AlbumMakerSetupCreator(connection, commonData, versionConfig);
						bool success = amSetupCreator.CreateFullContentUpdate(ref lastFolder, dlg.AlbumTypes, dlg.Templatesets, dlg.Frames, dlg.Effects, dlg.Masks, dlg.Backgrounds, dlg.Cliparts, dlg.SampleAlbums);

						if(success) {
							if(saveHistory) LoadSetupConfigDlg.SaveHistory(lastFolder, dlg);
							Win32Api.WritePrivateProfileString("UPDATE_CONTENT", "UPDATE_CONTENT_LAST_FOLDER", actualFolder, iniConfigFile);
							filePath = lastFolder;
						} else {
							result = Result.Fail;
						}
					} else {
						result = Result.Abort;
					}
				} else {
					result = Result.Fail;
				}
				connection.Close();
			} else {
				result = Result.Fail;
			}
			return result;
		}

		#region Apply Update

		/// <summary>
		/// Applymass the content update.
		/// </summary>
		/// <param name="configurationFolder">The configuration folder.</param>
		/// <param name="applicationFolder">The application folder.</param>
		/// <param name="createBakcup">The flag to create backup.</param>
		/// <param name="clearOldContent">if set to <c>true</c> [clear old content].</param>
		/// <returns>The success flag</returns>
		public bool ApplyContentUpdate(string configurationFolder, string applicationFolder, bool createBakcup, bool clearOldContent)
		{
			// Applies an unpacked content update. An optional backup is taken first.
			// ConfigurationBuilder copies the new content, the update's generated files overwrite
			// the application's, and prices are refreshed. If the copy fails and a backup exists,
			// the backup is restored. The backup folder is deleted afterwards. Failure reasons are
			// recorded through Tracer.
			bool sucess = false;
			try {
				bool paramsAreOk = !string.IsNullOrEmpty(configurationFolder) && Directory.Exists(configurationFolder);
				sucess = paramsAreOk;
				if(paramsAreOk) {
					ConfigurationBuilder configurationBuilder = new ConfigurationBuilder();
					// Create backup
					#region Create backup
					string backupConfigurationFolder = string.Empty;
					// Per-install generated files that are saved before the update, copied back
					// from the update after success, or restored from the backup after a failed
					// copy.
					string[] backupConfigData = new string[] {
						"AlbumMaker.ini",
						"Fonts.ini",
						"LabConfig.ini",
						"Prices.dat",
						"Indexes.dat"
					};
					if(createBakcup) {
						if(sucess) {
							try {
								// BackupAlbumMakerConfiguration fills backupConfigurationFolder
								// through ref; the listed files are then saved into its MPR500 Pro
								// 5 subfolder.
								if(sucess = configurationBuilder.BackupAlbumMakerConfiguration(ref backupConfigurationFolder, applicationFolder, m_commonData)) {
									string backup_mpr500Folder = Path.Combine(backupConfigurationFolder, MPR500ProFolder);
									Directory.CreateDirectory(backup_mpr500Folder);
									string fullPath;
									for(int i = 0; i < backupConfigData.Length; i++) {
										if(File.Exists(fullPath = Path.Combine(applicationFolder, backupConfigData[i]))) {
											File.Copy(fullPath, Path.Combine(backup_mpr500Folder, Path.GetFileName(fullPath)), true);
										}
									}
								}
							} catch(Exception ex) {
								OnException(ex);
								sucess = false;
								// clean up
								try { 
									// A partial backup is removed on failure, and the update is
									// not attempted because the flag is now false.
									if(Directory.Exists(backupConfigurationFolder)) Directory.Delete(backupConfigurationFolder, true); 
								} catch { 
								}
							}
						}
					}
					#endregion //Create backup

					if(sucess) {
						// Copy new configuration folder
						try {
							// On success the update's versions of the listed files, taken from its
							// MPR500 Pro 5 folder, overwrite the application's copies.
							if(sucess = configurationBuilder.CopyAlbumMakerConfiguration(configurationFolder, m_commonData, clearOldContent)) {
								string oldConfig_MPR500Folder = Path.Combine(configurationFolder, MPR500ProFolder);
								string fullPath;
								for(int i = 0; i < backupConfigData.Length; i++) {
									// Get relevant file that was previously created
									if(File.Exists(fullPath = Path.Combine(oldConfig_MPR500Folder, backupConfigData[i]))) {
										File.Copy(fullPath, Path.Combine(applicationFolder, Path.GetFileName(fullPath)), true);
									}
								}
								// updae prices
								TryUpdatePrices(Path.Combine(configurationFolder, "Prices"), applicationFolder);
							} else {
								// A message is set only when none was recorded, so a more specific
								// error from ConfigurationBuilder is kept.
								if(string.IsNullOrEmpty(Tracer.GetLastError())) Tracer.SetLastError("Could not perform 'configurationBuilder.CopyAlbumMakerConfiguration(" + configurationFolder + clearOldContent + ")");

								// restore backup
								if(createBakcup) {
									// The content is restored first, then the saved files are
									// copied back into the application folder.
									configurationBuilder.RestoreAlbumMakerConfiguration(backupConfigurationFolder, m_commonData);
									// Get relevant files that was originally installed and copy it back
									string backup_mpr500Folder = Path.Combine(backupConfigurationFolder, MPR500ProFolder);

									string fullPath;
									for(int i = 0; i < backupConfigData.Length; i++) {
										// Get relevant file that was previously created
										if(File.Exists(fullPath = Path.Combine(backup_mpr500Folder, backupConfigData[i]))) {
											File.Copy(fullPath, Path.Combine(applicationFolder, Path.GetFileName(fullPath)));
										}
									}
								}
							}
						} catch(Exception ex) {
							OnException(ex);
							sucess = false;
						} finally {
							// The backup folder is deleted in finally whenever one was requested,
							// whether the update succeeded or not.
							if(createBakcup) {
								// clean up
								try { 
									if(Directory.Exists(backupConfigurationFolder)) Directory.Delete(backupConfigurationFolder, true); 
								} catch { 
								}
							}
						}
					} else {
						if(string.IsNullOrEmpty(Tracer.GetLastError())) Tracer.SetLastError("Could not create backup");
					}
				} else {
					// A missing or empty configuration folder is recorded and false is returned
					// without touching the application.
					Tracer.SetLastError("folder " + configurationFolder + "does not exists");
				}
			} catch(Exception ex) {
				OnException(ex);
				sucess = false;
			}
			return sucess;
		}

		/// <summary>
		/// Applies the content update.
		/// </summary>
		/// <param name="configurationFolder">The configuration folder.</param>
		/// <param name="applicationFolder">The application folder.</param>
		/// <param name="clearOldContent">if set to <c>true</c> [clear old content].</param>
		/// <returns>The success flag.</returns>
		public bool ApplyContentUpdate(string configurationFolder, string applicationFolder, bool clearOldContent)
		{
			// This overload always takes a backup before applying.
			return this.ApplyContentUpdate(configurationFolder, applicationFolder, true, clearOldContent);
		}

		#endregion //Apply Update

		#region Create software update

		/// <summary>
		/// Shows the software update dialog seeded from the SOFTWARE_UPDATE section of
		/// Settings.ini. That section supplies the last folder, the binary, UI, config and language
		/// flags, and a numbered language list. Each unparsable flag falls back to a fixed default
		/// inside its catch. After a successful build, the user's choices are written back so the
		/// next run starts with them.
		/// </summary>
		public static Result CreateSoftwareUpdate(CustomerVersionConfig versionConfig, bool checkFolderSharing, ref string filePath)
		{
			Result result = Result.Success;

			TelbeLia.Database.DBDatabase connection = new TelbeLia.Database.DBDatabase();
			if(connection.Open()) {
				TelbeLia.Objects.CommonConfigData commonData = new TelbeLia.Objects.CommonConfigData();
				DBCommonConfig dbccc = new DBCommonConfig(connection.Handle);
				if (dbccc.ReadConfig(commonData)) {
					commonData.RelativeToAbsoluteFolders(CrossPlatform.OsUtils.ApplicationStartup);
					//read last content directory
					string lastFolder = string.Empty;
					CreateSoftwareUpdateParamsDlg dlg = new CreateSoftwareUpdateParamsDlg(connection, commonData, versionConfig);
					dlg.CheckFolderSharing = checkFolderSharing;
					string iniConfigFile = Path.Combine(versionConfig.ConfigFolder, "Settings.ini");
					StringBuilder resProfileName = new StringBuilder(1024);
					if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LAST_FOLDER", lastFolder, resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						lastFolder = resProfileName.ToString();
					}
					if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_BINARY", true.ToString(), resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						try {
							dlg.IncludeBinaryFiles = Convert.ToBoolean(resProfileName.ToString());
						} catch {
							dlg.IncludeBinaryFiles = true;
						}
					}
					if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_UI", false.ToString(), resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						try {
							dlg.IncludeUiFiles = Convert.ToBoolean(resProfileName.ToString());
						} catch {
							dlg.IncludeUiFiles = false;
						}
					}
					if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_CONFIG", false.ToString(), resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						try {
							dlg.IncludeConfigFiles = Convert.ToBoolean(resProfileName.ToString());
						} catch {
							dlg.IncludeConfigFiles = false;
						}
					}
					if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANGS", false.ToString(), resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
						try {
							dlg.IncludeLangs = Convert.ToBoolean(resProfileName.ToString());
						} catch {
							dlg.IncludeLangs = true;
						}
					}
					if(dlg.IncludeLangs) {
						ArrayList langs = new ArrayList();
						try {
							if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANGS_COUNT", 0.ToString(), resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
								// The count key gives how many SOFTWARE_UPDATE_LANG_n keys to
								// read, starting at 1, and empty entries are skipped. Example: a
								// count of 2 reads LANG_1 and LANG_2. A non-numeric count makes
								// langs null.
								for(int i = 0, cnt = int.Parse(resProfileName.ToString()); i < cnt; i++) {
									if(Win32Api.GetPrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANG_" + (i + 1).ToString(), string.Empty, resProfileName, resProfileName.Capacity, iniConfigFile) > 0) {
										langs.Add(resProfileName.ToString());
									}
								}
							}
						} catch {
							langs = null;
						}
						dlg.Langs = langs;
					}
					// An empty remembered folder leaves Path.Combine returning just the
					// "<name>_soft_update.exe" file name.
					dlg.SetupPath = lastFolder = Path.Combine(lastFolder, string.Format("{0}_soft_update.exe", GetApplicationName(versionConfig)).Replace(' ', '_'));

					// show dialog
					if(dlg.ShowDialog() == DialogResult.OK) {
						lastFolder = dlg.SetupPath;
						lastFolder = Path.ChangeExtension(@lastFolder, ".exe");
						string actualFolder = string.Empty;
						try {
							actualFolder = Path.GetDirectoryName(dlg.SetupPath);
						} catch {
							actualFolder = string.Empty;
						}
						// Finally, create update content file and download setup to the selected file
						AlbumMakerSetupCreator amSetupCreator = new AlbumMakerSetupCreator(connection, commonData, versionConfig);
						// Languages are passed only when the dialog includes them; null makes the
						// builder skip language copying.
						bool success = amSetupCreator.CreateSoftwareUpdate(ref lastFolder, dlg.IncludeLangs ? dlg.Langs : null, dlg.IncludeBinaryFiles, dlg.IncludeUiFiles, dlg.IncludeConfigFiles);
						if(success) {
							Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LAST_FOLDER", actualFolder, iniConfigFile);
							Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_BINARY", dlg.IncludeBinaryFiles.ToString(), iniConfigFile);
							Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_UI", dlg.IncludeUiFiles.ToString(), iniConfigFile);
							Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_CONFIG", dlg.IncludeConfigFiles.ToString(), iniConfigFile);
							Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANGS", dlg.IncludeLangs.ToString(), iniConfigFile);
							// The list is written with the same 1-based numbering that the reading
							// loop above expects.
							if(dlg.IncludeLangs) {
								Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANGS_COUNT", dlg.Langs.Count.ToString(), iniConfigFile);
								for(int i = 0; i < dlg.Langs.Count; i++) {
									Win32Api.WritePrivateProfileString("SOFTWARE_UPDATE", "SOFTWARE_UPDATE_LANG_" + (i + 1).ToString(), dlg.Langs[i].ToString(), iniConfigFile);
								}
							}

							filePath = lastFolder;
						} else {
							result = Result.Fail;
						}
					} else {
						result = Result.Abort;
					}
				} else {
					result = Result.Fail;
				}
				connection.Close();
			} else {
				result = Result.Fail;
			}
			return result;
		}

		#endregion //Create software update

		#endregion //Static part of the setup creation
	}
}
