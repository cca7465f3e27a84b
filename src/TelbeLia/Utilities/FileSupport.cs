using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;
using CrossPlatform;
using TelbeLia;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// This class support file operations. It includes recursive file copy, file remove, etc.
	/// </summary>
	public class FileSupport
	{
		protected static string m_lastError;

		/// <summary>
		/// Sorting file information according to the file create date
		/// </summary>
		public class CompareFileByCreateDate: IComparer
		{
			public int Compare(Object x, Object y)
			{
				FileInfo fileInfo1 = (FileInfo)x;
				FileInfo fileInfo2 = (FileInfo)y;
				
				return DateTime.Compare(fileInfo1.CreationTime, fileInfo2.CreationTime);
			}			
		}
		
		/// <summary>
		/// Sorting file information according to the file name
		/// </summary>
		public class CompareFileByName: IComparer
		{
			public int Compare(Object x, Object y)
			{
				FileInfo fileInfo1 = (FileInfo)x;
				FileInfo fileInfo2 = (FileInfo)y;
			
				return String.Compare(fileInfo1.Name, fileInfo2.Name);
			}			
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public FileSupport()
		{			
		}
				
		/// <summary>
		/// Resolve the application working directory, should be called as earlier as possible
		/// </summary>		
		public static void ResolveWorkingDir()
		{
			string currDir = CrossPlatform.OsUtils.ApplicationStartup;

            CrossPlatform.OsUtils.CurrentDirectory = currDir;
		}
		
        /// <summary>
        /// Resolve the application working directory that can be written. This should be called after msi installation.
        /// </summary>		
		public static void ResolveWorkingDirAbsolute()
		{
            string currDir = CrossPlatform.OsUtils.ActualApplicationStartup;

			CrossPlatform.OsUtils.CurrentDirectory = currDir;
		}
		
		/// <summary>
		/// Copy a directory to another firectory (recursive)
		/// </summary>
		/// <param name="from">Full path of the original directory</param>
		/// <param name="to">Full path of copy to directory</param> 
		/// <param name="overwrite">Overwrite while copying (True or False)</param>
		/// <returns>True or False</returns>
		public static bool CopyDirectory(string from, string to, bool overwrite)
		{            
			return CopyDirectory(from, to, overwrite, true, null);
		}
		

		public static bool CopyDirectory(string from, string to, bool overwrite, bool recursive, ProgressDlg dlg)
		{
			string[] files = null;
			string file = string.Empty;

			try
			{
                // copy directory
				if (!Directory.Exists(to)) Directory.CreateDirectory(to);

                // copy files in the directory
				files = Directory.GetFiles(from);
				if (dlg != null) dlg.progressBar.Maximum = files.Length;
				for (int i=0; i<files.Length; i++)
				{
					if (dlg != null) dlg.progressBar.Value = i;
					if ((String.Compare(file=Path.GetFileName(files[i]), "Thumbs.db", true, CultureInfo.InvariantCulture)) != 0)
						File.Copy(files[i], Path.Combine(to, file), overwrite);
				}                

                if (recursive)
                {
                    // copy sub directories in the directory
                    string[] subDirs = Directory.GetDirectories(from);
                    for (int k = 0; k < subDirs.Length; k++)
                    {
                        string toSubDir = Path.Combine(to, Path.GetFileName(subDirs[k]));
                        CopyDirectory(subDirs[k], toSubDir, overwrite, recursive, dlg);
                    }
                }
			}
			catch (Exception e)
			{
				m_lastError = e.Message;
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Copy a directory to another firectory (default no overwrite)
		/// </summary>
		/// <param name="from">Full path of the original directory</param>
		/// <param name="to">Full path of copy to directory</param> 
		/// <returns>True or False</returns>
		public static bool CopyDirectory(string from, string to)
		{
			return CopyDirectory(from, to, false);
		}

		/// <summary>
		/// recusively remove an existing file from a directory
		/// </summary>
		/// <param name="folder"> A folder where file to be removed</param>
		/// <param name="recursive"> A flage indicating either recursively removing or not</param>
		/// <param name="fileName"> An existing file</param>
		/// <returns></returns>
		public static bool RemoveFileFromDirectory(string folder, string fileName, bool recursive) 
		{
			try
			{
				string[] files = Directory.GetFiles(folder); // Remove files
				for (int i=0; i<files.Length; i++) 
				{
                    try
                    {
                        if (String.Compare(fileName, Path.GetFileName(files[i]), true, CultureInfo.InvariantCulture) == 0)
                            File.Delete(files[i]);
                    }
                    catch 
                    {
                    }
				}

                if (recursive)
                {
                    string[] subDirs = Directory.GetDirectories(folder);  // Remove sub-dirs
                    for (int i = 0; i < subDirs.Length; i++)
                    {
                        RemoveFileFromDirectory(subDirs[i], fileName, recursive);
                    }
                }
			}
			catch(Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// recusively remove sub-directory of an existing directory
		/// </summary> 
		public static bool RemoveSubFolderFromDirectory(string folder, string subFolderName) 
		{
			try
			{                                
				string[] subDirs = Directory.GetDirectories(folder);  // Remove sub-dirs
				for (int i=0; i<subDirs.Length; i++) 
				{
					if (String.Compare(Path.GetFileName(subDirs[i]), subFolderName, true, CultureInfo.InvariantCulture) == 0) 
						DeleteDirectory(subDirs[i]);
					else
						RemoveSubFolderFromDirectory(subDirs[i], subFolderName);	
				}
			}
			catch(Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// copy selected subfolders from a remote server
		/// </summary>
		public static bool CopySelectedSubFolders(string baseFrom, string baseTo, ArrayList subFolderNames) 
		{
			if (!Directory.Exists(baseTo)) Directory.CreateDirectory(baseTo);
			for (int i=0; i<subFolderNames.Count; i++) 
			{
				string fromFolder = baseFrom+OsUtils.DirSepStr+(string)subFolderNames[i];
				string toFolder = baseTo+OsUtils.DirSepStr+(string)subFolderNames[i];
				if (!CopyDirectory(fromFolder, toFolder)) return false;
			}
			return true;
		}

		public static bool CopySelectedFolders(string baseTo, ArrayList folderPathNames) 
		{
			if (!Directory.Exists(baseTo)) Directory.CreateDirectory(baseTo);
			for (int i=0; i<folderPathNames.Count; i++) 
			{
				string fromFolder = (string)folderPathNames[i];
				string toFolder = baseTo+OsUtils.DirSepStr+Path.GetFileName((string)folderPathNames[i]);
				if (!CopyDirectory(fromFolder, toFolder)) return false;
			}
			return true;
		}

		public static bool CreateDirectory(string folder, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					Directory.CreateDirectory(folder);
					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}


		public static bool RenameDirectory(string from, string to, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					Directory.Move(from, to);
					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}

		public static bool RenameFile(string from, string to, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					File.Move(from, to);
					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}

		public static bool DeleteFile(string filename, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					if (!File.Exists(filename)) return true;
					if ((File.GetAttributes(filename) & FileAttributes.ReadOnly)==FileAttributes.ReadOnly) File.SetAttributes(filename, FileAttributes.Normal);
					File.Delete(filename);
					
					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}

		public static bool DeleteDirectory(string dirName)
		{            
			return DeleteDirectory(dirName, false);
		}
				
		
		public static bool DeleteDirectory(string dirName, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					if (DeleteDirectoryBasic(dirName, true)==false) return false;
					
					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}

		public static bool SendToRecycleBin(string path, bool showError)
		{
			for (int trial=0; trial<4; trial++)
			{
				try
				{
					if (SendToRecycleBinBasic(path, showError)==false) return false;

					return true;
				}
				catch (Exception ex)
				{
					if (trial==3)
					{						
						if (showError) CultureSupport.ShowMessageBox(ex.Message);
						return false;
					}
					else
					{
						Thread.Sleep(500);
						continue;
					}
					
				}
			}
			return true;
		}

		public static bool DeleteDirectory(string dirName, bool showError, bool sendToRecycleBin)
		{
			if (sendToRecycleBin) return SendToRecycleBin(dirName, showError);
			return DeleteDirectory(dirName, showError);
		}
		
		protected static bool DeleteDirectoryBasic(string dirName, bool throwException)
		{
			try
			{
				// clear read-only attributes of files
				string[] files = Directory.GetFiles(dirName);
				for (int i=0; i<files.Length; i++)
				{
					string filename = files[i];
					if ((File.GetAttributes(filename) & FileAttributes.ReadOnly)==FileAttributes.ReadOnly) File.SetAttributes(filename, FileAttributes.Normal);
				}

				// remove sub-directories
				string[] subdirs = Directory.GetDirectories(dirName);
				for (int i=0; i<subdirs.Length; i++) if (!DeleteDirectoryBasic(subdirs[i], throwException)) return false;

				// remove the directory
				Directory.Delete(dirName, true);
			}
			catch (Exception e)
			{
				if (throwException) throw e;
				m_lastError = e.Message;
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// copy a file to the specified directory
		/// </summary>
		public static bool CopyFile(string fromFilePath, string toFilePath, bool overwrite)
		{
			try
			{
				// remove read-only attribute
				if (File.Exists(toFilePath))
				{
					if ((File.GetAttributes(toFilePath) & FileAttributes.ReadOnly)==FileAttributes.ReadOnly) File.SetAttributes(toFilePath, FileAttributes.Normal);
				}
				
				// copy the file
				File.Copy(fromFilePath, toFilePath, overwrite);

				// remove read-only attribute
				if ((File.GetAttributes(toFilePath) & FileAttributes.ReadOnly)==FileAttributes.ReadOnly) File.SetAttributes(toFilePath, FileAttributes.Normal);

			}
			catch
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Get files under a directory
		/// </summary>
		public static FileInfo[] GetDirectoryFiles(string directoryName)
		{
			return GetDirectoryFiles(directoryName, new CompareFileByCreateDate());
		}
		
		/// <summary>
		/// Get files under the specified directory
		/// </summary>
		public static FileInfo[] GetDirectoryFiles(string directoryName, IComparer comparer)
		{
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(directoryName);
				FileInfo[] files = dirInfo.GetFiles();
				Array.Sort(files, comparer);
				return files;
			}
			catch
			{
				return null;
			}
			
		}

		/// <summary>
		/// Get files under a directory
		/// </summary>
		public static ArrayList GetDirectoryFiles(string directoryName, string pattern, bool recursive)
		{
			string[] files = Directory.GetFiles(directoryName, pattern);
			ArrayList array = new ArrayList();
			GetDirectoryFiles(directoryName, pattern, array);

			if (!recursive) return array;

			// deal with sub-directories
			string[] subDirs = Directory.GetDirectories(directoryName);
			for (int k = 0; k < subDirs.Length; k++)
			{
				array.AddRange(GetDirectoryFiles(subDirs[k], pattern, true));
			}
			
			return array;
		}

		public static void GetDirectoryFiles(string directoryName, string pattern, ArrayList files)
		{
			string[] newFiles = Directory.GetFiles(directoryName, pattern);
			for (int i=0; i<newFiles.Length; i++) files.Add(newFiles[i]);
		}

		/// <summary>
		/// Get error information
		/// </summary>
		public static string LastError
		{
			get { return m_lastError; }
		}
		
		/// <summary>
		/// Parse parameter setting line, format ex) ImageServerAddress=127.0.0.1
		/// </summary>
		public static bool ParseLine(string line, ref string param, ref string val)
		{
			int index = -1;
			index = line.IndexOf("=");
			if (index==-1) 
			{
				param = line;
				return false;
			}
			
			param = line.Substring(0, index).Trim();
			val = line.Substring(index+1).Trim();
			return true;
		}
		
		/// <summary>
		/// Parse parameter setting line, format ex) ImageServerAddress=127.0.0.1
		/// </summary>
		public static bool ReadAndParseLine(StreamReader file, ref string param, ref string val)
		{
			string line = file.ReadLine();
			return ParseLine(line, ref param, ref val);
		}


		/// <summary>
		/// send items to the recycle bin
		/// </summary>
		protected static bool SendToRecycleBinBasic(string path, bool showError)
		{
			Win32Api.Shell.SHFILEOPSTRUCT fileop;
	
			fileop = new Win32Api.Shell.SHFILEOPSTRUCT();
	
			fileop.hwnd = IntPtr.Zero;
			fileop.wFunc = 3u; // delete
			string uncPath = ShareCollection.UncToPathEx(path, true);
			fileop.pFrom = uncPath + "\0\0";
			fileop.pTo = string.Empty;
			fileop.fFlags = 84; // allow undo, no confirmation, silent
			fileop.fAnyOperationsAborted = 0;
			fileop.hNameMappings = IntPtr.Zero;
			fileop.lpszProgressTitle = string.Empty;
		
			if ( Win32Api.Shell.SHFileOperation(ref fileop) != 0 )
			{
				if (showError) MessageBox.Show("Failed to send to the recycle bin" + uncPath);
				Console.WriteLine("Failed to send to the recycle bin: " + uncPath);
				return false;
			}
			return true;
		}

		public static bool SendToRecycleBin(string[] items)
		{
			Win32Api.Shell.SHFILEOPSTRUCT fileop;
	
			fileop = new Win32Api.Shell.SHFILEOPSTRUCT();
	
			fileop.hwnd= IntPtr.Zero;
			fileop.wFunc= 3u; // delete
			fileop.pFrom = string.Empty;
			for (int i=0; i<items.Length; i++) 
			{
				string unc = ShareCollection.UncToPathEx(items[i], true);
				fileop.pFrom += unc+"\0";
			}
			fileop.pFrom += "\0";
			fileop.pTo = string.Empty;
			fileop.fFlags = 84; // allow undo, no confirmation, silent
			fileop.fAnyOperationsAborted = 0;
			fileop.hNameMappings = IntPtr.Zero;
			fileop.lpszProgressTitle = string.Empty;
		
			if ( Win32Api.Shell.SHFileOperation(ref fileop) != 0 )
			{
				Console.WriteLine("Failed to send to the recycle bin: " + fileop.pFrom);
				return false;
			}
			return true;
		}

		/// <summary>
		/// find file under flat layout tree
		/// </summary>
		public static bool FindFileUnderFlatTree(string fileName, string folderName) 
		{
			string file = Path.GetFileName(fileName);
			if (File.Exists(folderName+OsUtils.DirSepStr+file)) return true;
			try 
			{
				string[] folders = Directory.GetDirectories(folderName);
				for (int i=0; i<folders.Length; i++) 
				{
					string full = folders[i]+OsUtils.DirSepStr+file;
					if (File.Exists(full)) return true;
				}
			}
			catch 
			{
				
			}
			return false;


		}
	}
}
