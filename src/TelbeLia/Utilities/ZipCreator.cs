using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Zips a folder (optionally with a password, or as a self-extracting program) and unzips an
	/// archive into a folder, over DotNetZip. A call returns false on failure and leaves the
	/// reason in LastError; a corrupt archive gives a LastError that holds CRC_ERROR_TEXT.
	/// With showProgress, frmZipProgress shows the progress under the given title.
	/// </summary>
	public class ZipCreator
	{
		public const string CRC_ERROR_TEXT = "CRC mismatch - Zip file is corrupt";

		private string m_lastError = string.Empty;
		private frmZipProgress m_progressDlg = null;

		public ZipCreator()
		{
		}

		/// <summary>
		/// The reason the last call failed, or an empty string.
		/// </summary>
		public string LastError
		{
			get { return m_lastError; }
		}

		#region Zip
		/// <summary>
		/// Zips the files and sub-folders of folder into zipFile (replacing it).
		/// </summary>
		public bool CreateZip(string zipFile, string folder)
		{
			return CreateZip(zipFile, folder, null, false, string.Empty, false);
		}

		/// <summary>
		/// Zips the files and sub-folders of folder into zipFile (replacing it), encrypted with
		/// password when one is given.
		/// </summary>
		public bool CreateZip(string zipFile, string folder, string password, bool showProgress, string progressTitle, bool rightToLeft)
		{
			m_lastError = string.Empty;
			try
			{
				if (!Directory.Exists(folder))
				{
					m_lastError = "Folder not found: " + folder;
					return false;
				}
				using (Ionic.Zip.ZipFile zip = NewZipFile(folder, password))
				{
					StartProgress(showProgress, progressTitle, rightToLeft);
					if (File.Exists(zipFile))
						File.Delete(zipFile);
					zip.Save(zipFile);
				}
				return true;
			}
			catch (Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			finally
			{
				EndProgress();
			}
		}

		/// <summary>
		/// Writes the files of folder as a self-extracting program (exeFile) that runs autoRun
		/// (a file of folder) with commandLine once it has extracted them.
		/// </summary>
		public bool CreateSelfExtractingExe(string exeFile, string folder, string autoRun, string commandLine, bool showProgress, string progressTitle, bool rightToLeft)
		{
			m_lastError = string.Empty;
			try
			{
				if (!Directory.Exists(folder))
				{
					m_lastError = "Folder not found: " + folder;
					return false;
				}
				using (Ionic.Zip.ZipFile zip = NewZipFile(folder, null))
				{
					SelfExtractorSaveOptions options = new SelfExtractorSaveOptions();
					options.Flavor = SelfExtractorFlavor.WinFormsApplication;
					options.DefaultExtractDirectory = Path.Combine("%TEMP%", Path.GetFileNameWithoutExtension(exeFile));
					options.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
					if (!string.IsNullOrEmpty(autoRun))
						options.PostExtractCommandLine = string.IsNullOrEmpty(commandLine) ? autoRun : autoRun + " " + commandLine;
					if (!string.IsNullOrEmpty(progressTitle))
						options.SfxExeWindowTitle = progressTitle;
					StartProgress(showProgress, progressTitle, rightToLeft);
					if (File.Exists(exeFile))
						File.Delete(exeFile);
					zip.SaveSelfExtractor(exeFile, options);
				}
				return true;
			}
			catch (Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			finally
			{
				EndProgress();
			}
		}

		private Ionic.Zip.ZipFile NewZipFile(string folder, string password)
		{
			Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();
			zip.AlternateEncoding = Encoding.UTF8;
			zip.AlternateEncodingUsage = ZipOption.AsNecessary;
			zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
			if (!string.IsNullOrEmpty(password))
				zip.Password = password;
			zip.AddDirectory(folder, string.Empty);
			zip.SaveProgress += new EventHandler<SaveProgressEventArgs>(OnSaveProgress);
			return zip;
		}
		#endregion

		#region Unzip
		/// <summary>
		/// Extracts zipFile into folder.
		/// </summary>
		public bool UnZip(string zipFile, string folder, bool overwrite)
		{
			return UnZip(zipFile, null, folder, overwrite, false, string.Empty, false);
		}

		/// <summary>
		/// Extracts zipFile, decrypted with password when one is given, into folder.
		/// </summary>
		public bool UnZip(string zipFile, string password, string folder, bool overwrite, bool showProgress, string progressTitle, bool rightToLeft)
		{
			m_lastError = string.Empty;
			try
			{
				if (!File.Exists(zipFile))
				{
					m_lastError = "File not found: " + zipFile;
					return false;
				}
				ReadOptions readOptions = new ReadOptions();
				readOptions.Encoding = Encoding.UTF8;
				using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFile, readOptions))
				{
					if (!string.IsNullOrEmpty(password))
						zip.Password = password;
					zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(OnExtractProgress);
					StartProgress(showProgress, progressTitle, rightToLeft);
					if (!Directory.Exists(folder))
						Directory.CreateDirectory(folder);
					zip.ExtractAll(folder, overwrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.DoNotOverwrite);
				}
				return true;
			}
			catch (BadCrcException ex)
			{
				m_lastError = CRC_ERROR_TEXT + ": " + ex.Message;
				return false;
			}
			catch (BadReadException ex)
			{
				m_lastError = CRC_ERROR_TEXT + ": " + ex.Message;
				return false;
			}
			catch (Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			finally
			{
				EndProgress();
			}
		}

		/// <summary>
		/// Tells whether an entry of zipFile is encrypted; returns false when the file can't be
		/// read as a zip archive.
		/// </summary>
		public bool IsPasswordProtectedZip(string zipFile, ref bool isPasswordProtected)
		{
			m_lastError = string.Empty;
			isPasswordProtected = false;
			try
			{
				using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFile))
				{
					foreach (ZipEntry entry in zip)
					{
						if (entry.UsesEncryption)
						{
							isPasswordProtected = true;
							break;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
		}
		#endregion

		#region Progress
		private void StartProgress(bool showProgress, string progressTitle, bool rightToLeft)
		{
			if (!showProgress)
				return;
			try
			{
				m_progressDlg = new frmZipProgress();
				m_progressDlg.ProgressTitle = progressTitle ?? string.Empty;
				if (rightToLeft)
				{
					m_progressDlg.RightToLeft = RightToLeft.Yes;
					m_progressDlg.RightToLeftLayout = true;
				}
				m_progressDlg.Show();
				Application.DoEvents();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				m_progressDlg = null;
			}
		}

		private void SetProgress(int done, int total)
		{
			if (m_progressDlg == null || total <= 0)
				return;
			m_progressDlg.SetProgress(Math.Max(0, Math.Min(100, done * 100 / total)));
			Application.DoEvents();
		}

		private void EndProgress()
		{
			if (m_progressDlg != null)
			{
				m_progressDlg.Close();
				m_progressDlg.Dispose();
				m_progressDlg = null;
			}
		}

		private void OnSaveProgress(object sender, SaveProgressEventArgs e)
		{
			if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
				SetProgress(e.EntriesSaved, e.EntriesTotal);
		}

		private void OnExtractProgress(object sender, ExtractProgressEventArgs e)
		{
			if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
				SetProgress(e.EntriesExtracted, e.EntriesTotal);
		}
		#endregion
	}
}
