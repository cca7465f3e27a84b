/*
 * Copies single files and whole directory trees on disk, reporting any exception in a message box
 * and returning false instead of throwing. The public directory copy can count the source files
 * first, build a ProgressManager when there is more than one, and then hand it to the private
 * recursive copy, which ticks it once per file and copies each file through CopyFile.
 * CopyFileIfNeeds skips the copy when IsSameFile finds that an existing destination has the same
 * name, length and bytes. Exclude lists hold full paths, matched without regard to case.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using TelbeLia.Controls;
using static TelbeLia.Utilities.ApplicationTexts;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Holds only static helpers; nothing here uses instance state.
    /// </summary>
    public class FileUtils
    {
        public FileUtils()
        {
        }

        /// <summary>
        /// The copy methods' catch blocks call this, so a failure is reported to the user here and
        /// reaches the caller only as a false return.
        /// </summary>
        public static void OnException(Exception e)
        {
            MessageBox.Show("Message:\n" + e.Message + "\n\nSource:\n" + e.Source + "\n\nStackTrace:\n" + e.StackTrace,
                "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// Returns true when the copy was made or was not needed, and false for an empty or missing
        /// source, an empty destination name, or any exception.
        /// </summary>
        public static bool CopyFileIfNeeds(string sourceFileName, string destFileName)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(sourceFileName))
            {
                if (File.Exists(sourceFileName))
                {
                    if (!String.IsNullOrEmpty(destFileName))
                    {
                        try
                        {
                            bool converted = false;
                            if (File.Exists(destFileName))
                            {
                                // An identical existing file is left alone, so converted stays
                                // false and the method still returns true.
                                if (!IsSameFile(new FileInfo(sourceFileName), new FileInfo(destFileName)))
                                {
                                    // SetAttributes replaces all flags, so this clears a read-only
                                    // flag that would otherwise block the overwriting copy.
                                    File.SetAttributes(destFileName, FileAttributes.Archive);
                                    converted = true;
                                }
                            }
                            else
                                converted = true;
                            if (converted)
                            {
                                File.Copy(sourceFileName, destFileName, true);
                                // Leaves the destination with only the Archive attribute.
                                File.SetAttributes(destFileName, FileAttributes.Archive);
                            }
                            result = true;
                        }
                        catch (Exception e)
                        {
                            OnException(e);
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same checks as CopyFileIfNeeds, but always overwrites without comparing contents.
        /// </summary>
        public static bool CopyFile(string sourceFileName, string destFileName)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(sourceFileName))
            {
                if (File.Exists(sourceFileName))
                {
                    if (!String.IsNullOrEmpty(destFileName))
                    {
                        try
                        {
                            if (File.Exists(destFileName))
                                File.SetAttributes(destFileName, FileAttributes.Archive);
                            File.Copy(sourceFileName, destFileName, true);
                            File.SetAttributes(destFileName, FileAttributes.Archive);
                            result = true;
                        }
                        catch (Exception e)
                        {
                            OnException(e);
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

		/// <summary>
		/// Linear scan with an invariant-culture, case-insensitive compare, so "C:\A.TXT" matches
		/// "c:\a.txt"; callers check the array for null before calling.
		/// </summary>
		private static bool Contains(String[] array, string item)
            {
                bool result = false;
                for (int i = 0; i < array.Length; i++)
                {
                    if (result = (String.Compare(array[i], item, true, CultureInfo.InvariantCulture)) == 0)
                        break;
                }
                return result;
            }

            /// <summary>
            /// Worker for the public overloads; result is false when the source is empty or missing
            /// or the destination name is empty, and otherwise starts true, so an empty source
            /// directory yields true and an empty destination directory.
            /// </summary>
            private static bool CopyDirectory(string sourceDirectoryName, string[] sourceExcludeList, string destDirectoryName, string[] destExcludeList, bool recursive, ProgressManager progressManager)
            {
                bool result = false;
                if (result = (!String.IsNullOrEmpty(sourceDirectoryName))
                    && (Directory.Exists(sourceDirectoryName)))
                {
                    if (result = (!String.IsNullOrEmpty(destDirectoryName)))
                    {
                        try
                        {
                            if (!Directory.Exists(destDirectoryName))
                                Directory.CreateDirectory(destDirectoryName);
                            // Files and subdirectories come back in one array and are told apart
                            // by type below.
                            FileSystemInfo[] fileInfos = new DirectoryInfo(sourceDirectoryName).GetFileSystemInfos();
                            for (int i = 0; i < fileInfos.Length; i++)
                            {
                                if (fileInfos[i] is FileInfo)
                                {
                                    // The tick comes before the exclusion test, so excluded files
                                    // still advance progress, matching GetFilesCount, which counts
                                    // every file.
                                    if (progressManager != null)
                                        progressManager.UpdateProgress();
                                    if ((sourceExcludeList == null) || (!Contains(sourceExcludeList, fileInfos[i].FullName)))
                                    {
                                        string destFileName = Path.Combine(destDirectoryName, fileInfos[i].Name);
                                        // The destination list is matched against the combined
                                        // target path, not the source path.
                                        if ((destExcludeList == null) || (!Contains(destExcludeList, destFileName)))
                                            if (!(result = CopyFile(fileInfos[i].FullName, destFileName)))
                                                break;
                                    }
                                }
                                else
                                    if ((fileInfos[i] is DirectoryInfo) && recursive)
                                    {
                                        // Subdirectories get the same exclude lists and progress
                                        // manager; the first failing file or subtree stops the
                                        // whole walk with false.
                                        if (!(result = CopyDirectory(fileInfos[i].FullName, sourceExcludeList, Path.Combine(destDirectoryName, fileInfos[i].Name), destExcludeList, recursive, progressManager)))
                                            break;
                                    }
                            }
                        }
                        catch (Exception e)
                        {
                            OnException(e);
                            result = false;
                        }
                    }
                }
                return result;
            }

        /// <summary>
        /// Adds to the caller's filesCount rather than resetting it; with 2 files at the top and 3
        /// in a subdirectory, a start of 0 ends at 5 when recursive and 2 when not.
        /// </summary>
        public static bool GetFilesCount(string directoryName, bool recursive, ref int filesCount)
        {
            bool result = false;
            if (result = (!String.IsNullOrEmpty(directoryName)) && (Directory.Exists(directoryName)))
            {
                FileSystemInfo[] fileInfos = new DirectoryInfo(directoryName).GetFileSystemInfos();
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    if (fileInfos[i] is FileInfo)
                    {
                        filesCount += 1;
                    }
                    else
                        if ((fileInfos[i] is DirectoryInfo) && recursive)
                            if (!(result = GetFilesCount(fileInfos[i].FullName, recursive, ref filesCount)))
                                break;
                }
            }
            return result;
        }

        /// <summary>
        /// Progress display is optional; with showProgress false, or if counting fails, the copy
        /// runs with a null manager.
        /// </summary>
        public static bool CopyDirectory(string sourceDirectoryName, string[] sourceExcludeList, string destDirectoryName, string[] destExcludeList, bool recursive, bool showProgress)
        {
            bool result = false;
            ProgressManager progressManager = null;
            if (showProgress)
            {
                int filesCount = 0;
                if (GetFilesCount(sourceDirectoryName, recursive, ref filesCount))
                {
                    // A single file, or none, gets no progress display.
                    if (filesCount > 1)
                    {
						string progressCaption = String.Empty;
                        bool rightToLeftProgress = true;
                        // If the text lookup throws, a fixed caption and direction are used so the
                        // copy still proceeds.
                        try
                        {
							progressCaption = ApplicationTexts.Global.Text(10131);
							rightToLeftProgress = !ApplicationTexts.Global.RightToLeft;
                        }
                        catch
                        {
							progressCaption = "Copying files…";
							rightToLeftProgress = true;
                        }
                        progressManager = new ProgressManager();
                        progressManager.InitProgressDisplay(1, filesCount, 1, progressCaption, rightToLeftProgress);
                    }
                }
            }
        	// The copy runs whether or not a manager was built; the private overload accepts null.
        	result = CopyDirectory(sourceDirectoryName, sourceExcludeList, destDirectoryName, destExcludeList, recursive,
                progressManager);
            // Cleanup happens only when a display was created, and the copy result is returned
            // unchanged.
            if (progressManager != null)
                progressManager.CleanProgressDisplay();
            return result;
        }

        public static bool CopyDirectory(string sourceDirectoryName, string destDirectoryName, bool recursive, bool showProgress)
        {
            return CopyDirectory(sourceDirectoryName, null, destDirectoryName, null, recursive, showProgress);
        }

        public static bool CopyDirectory(string sourceDirectoryName, string destDirectoryName, bool recursive)
        {
            return CopyDirectory(sourceDirectoryName, destDirectoryName, recursive, false);
        }

        /// <summary>
        /// Defaults to a recursive copy without progress or exclusions.
        /// </summary>
        public static bool CopyDirectory(string sourceDirectoryName, string destDirectoryName)
        {
            return CopyDirectory(sourceDirectoryName, destDirectoryName, true, false);
        }

		/// <summary>
		/// Compares only the file names, not the folders, then the lengths, then every byte; for
		/// a.txt holding "abc" and A.TXT holding "abd" the names match, the lengths are both 3, and
		/// the loop returns false at the third byte.
		/// </summary>
		private static bool IsSameFile(FileInfo fileInfoA, FileInfo fileInfoB)
		{
			bool result = false;
			if (result = string.Compare(fileInfoA.Name, fileInfoB.Name, true, CultureInfo.InvariantCulture) == 0)
				if (result = (fileInfoA.Length == fileInfoB.Length))
				{
					FileStream fileStreamA = null;
					FileStream fileStreamB = null;
					try
					{
						fileStreamA = fileInfoA.OpenRead();
						fileStreamB = fileInfoB.OpenRead();
						if (result = (fileInfoA.Length == fileInfoB.Length))
						{
							// Reads one byte at a time from each stream, stopping at the first
							// mismatch.
							for (int i = 0; i < fileStreamA.Length; i++)
								if (!(result = fileStreamA.ReadByte() == fileStreamB.ReadByte()))
									break;
						}
					}
					finally
					{
						// Streams are closed even when opening the second file or reading throws;
						// the exception itself still reaches CopyFileIfNeeds.
						if (fileStreamA != null)
							fileStreamA.Close();
						if (fileStreamB != null)
							fileStreamB.Close();
					}
				}
			return result;
		}


    }

}
