/*
 * Static helpers shared by the album editor's forms. They build the on-disk paths of album orders
 * and template sets, decide each page's type and which layouts it allows, pick matching templates,
 * move and swap page folders, validate albums and folders, and drive order submission and payment.
 * Most methods read the current view from a CommonData object (DisplayType, Page1, AlbumOrderData,
 * AlbumData, FileTemplateSet), so callers must keep those in step with the page being worked on.
 * Folder moves update the in-memory page lists first and then rename folders through FileSupport,
 * using a folder named TMP as swap space. Internet payment runs in two calls: StartInternetPayment
 * uploads the payment file and opens the payment page, and FinishInternetPayment later downloads
 * the result and copies the paid state into the order. Static state includes the colour and
 * material lists, a lazily created colour dialog and a lazily built list of invalid characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Diagnostics;

using TelbeLia;
using TelbeLia.Objects;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using TelbeLia.Utilities;
using TelbeLia.Files;
using TelbeLia.HaspUtil;
using TelbeLia.Database;
using TelbeLia.Controls;

using CrossPlatform;
using ObdeVan;

using Win32Api = TelbeLia.Utilities.Win32Api;
using System.Reflection;
using System.Globalization;

namespace AlbumMaker.Utils
{
    public class GeneralUtils
    {
        private const string EXTERLAL_COVER_PREVIEW_BACK_RTL = "CoverPreviewBackRtl.jpg";
        private const string EXTERLAL_COVER_PREVIEW_BACK_LTR = "CoverPreviewBackLtr.jpg";

        /// <summary>
        /// Pixel size of the blank bitmap that CreateExternalCoverPreview draws on when no
        /// background picture file is found.
        /// </summary>
        private const int EXTERLAL_COVER_PREVIEW_WIDTH = 636;
        private const int EXTERLAL_COVER_PREVIEW_HEIGHT = 353;

        /// <summary>
        /// Box, in pixels, that the cover picture is scaled to fit while keeping its aspect ratio.
        /// RIGHT is the gap from the preview's side edge to the box, and CY is the box's top.
        /// </summary>
        private const int EXTERLAL_COVER_THUMBNAIL_WIDTH = 200;
        private const int EXTERLAL_COVER_THUMBNAIL_HEIGHT = 200;
        private const int EXTERLAL_COVER_THUMBNAIL_RIGHT = 75;
        private const int EXTERLAL_COVER_THUMBNAIL_CY = 100;

        /// <summary>
        /// Anchor of the material, colour and price text block. For right-to-left albums the left
        /// offset is measured from the right edge instead.
        /// </summary>
        private const int EXTERLAL_COVER_TEXT_LEFT = 100;
        private const int EXTERLAL_COVER_TEXT_CY = 150;

        /// <summary>
        /// Anchor of the caption drawn above the text block, mirrored the same way for
        /// right-to-left albums.
        /// </summary>
        private const int EXTERLAL_COVER_CAPTION_LEFT = 150;
        private const int EXTERLAL_COVER_CAPTION_CY = 35;

        /// <summary>
        /// Fallback page shown in the embedded browser while the payment form is open in an
        /// external browser. It is used when the language folder has no AttentionScreen.htm* file.
        /// </summary>
        private const string m_attentionHtmlText = "<html><head><meta http-equiv=\"Content-Language\" content=\"en-us\"><meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1252\">" +
            "<title>Attention Please</title><style type=\"text/css\">" +
            ".style1{font-size: xx-large;color: #333333;font-weight: bold;}" +
            ".style2{color: #333333;font-weight: bold;}" +
            "</style></head><body style=\"background-color: #F0F0F0\"><font face=\"Arial\" size=\"7\">" +
            "<p align=\"center\" class=\"style1\">Attention Please.</p></font><font face=\"Arial\" size=\"6\"><p align=\"center\" class=\"style2\">Right now you are " +
            "in the middle of the payment process workflow.</p><p align=\"center\" class=\"style2\">Please fill in the form in your browser.</p><p align=\"center\" " +
            "class=\"style2\">Once you finished, please close the browser and press the arrow to continue.</p></font></body></html></html>";

        /// <summary>
        /// Shared lists handed out by Colors and Materials. Every caller receives the same
        /// instances, so a change made through one caller is seen by all.
        /// </summary>
        private static StringList m_sColors = new StringList();
        private static StringList m_sMaterials = new StringList();
        /// <summary>
        /// Name of the sample picture kept in each template page folder. GetSamplePath points at
        /// it, and CreatePageFolder leaves it out when copying a template into an album page.
        /// </summary>
        public static string SAMPLE_FILE_NAME = "SampleImage.jpg";
        /// <summary>
        /// Created on first use by SelectColor and then reused, so the dialog keeps its state
        /// between calls.
        /// </summary>
        private static ColorSelectionDlg m_colorSelectionDlg = null;
        /// <summary>
        /// Used both to sort and to binary-search image lists. BinarySearch only gives correct
        /// answers when the list was sorted with this same comparer.
        /// </summary>
        private static CaseInsensitiveComparer _caseInsensitiveComparer =
            new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
        /// <summary>
        /// Folder created at the root of the system drive when the configured submit folder cannot
        /// be used.
        /// </summary>
        private static string SubmittedOrdersFolder = "MPR500_Submitted_Orders";

        public GeneralUtils()
        {
        }

        public static ArrayList Colors()
        {
            return m_sColors;
        }

        public static ArrayList Materials()
        {
            return m_sMaterials;
        }

        /// <summary>
        /// Writes the message as UTF-16 text into a new temporary file and returns that file's
        /// path, or an empty string if the write throws. Path.GetTempFileName creates the file
        /// itself, and the writer is closed in finally whether or not the write succeeded.
        /// </summary>
        public static string CreateTxtMessageTempFile(string message)
        {
            string tempFileName = string.Empty;
            string documentFile = Path.ChangeExtension(tempFileName = Path.GetTempFileName(), ".txt");
            StreamWriter sw = null;
                
            try
            {
                (sw = new StreamWriter(tempFileName, false, Encoding.Unicode)).Write(message);
            }
            catch
            {
                tempFileName = string.Empty;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return tempFileName;
        }

        /// <summary>
        /// Opens the message in Notepad through the shell. Nothing is shown when no file name came
        /// back, and any exception is swallowed, so callers never see a failure.
        /// </summary>
        public static void ShowTxtMessage(string message)
        {
            try
            {
                string fileName = string.Empty;
                string tempFileName = CreateTxtMessageTempFile(message);

                if (!string.IsNullOrEmpty(fileName = tempFileName) && File.Exists(fileName))
                {
                    Win32Api.Shell.ShellExecute(IntPtr.Zero,
                            "open",
                            "notepad.exe",
                            fileName,
                            null,
                            (int)ShowWindowEnum.SW_SHOWNORMAL);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Single-exclusion form of the dictionary overload below.
        /// </summary>
        public static bool ValidateFolderFiles(string ValidatePath, string ExcludePath, out Dictionary<string, string[]> RepeatingFiles)
        {
            return ValidateFolderFiles(ValidatePath, new string[] { ExcludePath }, out RepeatingFiles);
        }
        /// <summary>
        /// This function returns false if there are different with the same name files inside the ValidatePath
        /// </summary>
        /// <param name="ValidatePath"></param>
        /// <param name="RepeatingFiles"></param>
        /// <returns></returns>
        public static bool ValidateFolderFiles(string ValidatePath, string[] ExcludePath, out Dictionary<string, string[]> RepeatingFiles)
        {
            // The out dictionary is created before any check, so callers get an empty dictionary,
            // never null, even for a missing folder.
            RepeatingFiles = new Dictionary<string, string[]>();

            // A folder that does not exist has no duplicates, so it counts as valid.
            if (!Directory.Exists(ValidatePath))
                return true;

            // Groups every file under the folder and its subfolders by lower-cased file name,
            // skipping folders named in ExcludePath. For example, Photo.JPG in the root and
            // photo.jpg in a subfolder both land under the key photo.jpg.
            Dictionary<string, List<string>> Window_Files = ArrangeFiles(ValidatePath, true, ExcludePath);

            foreach (KeyValuePair<string, List<string>> item in Window_Files)
            {
                // if is over 1, meaning... has over 1 file with that name (case insensitive)
                if (item.Value.Count > 1)
                {
                    RepeatingFiles.Add(item.Key, item.Value.ToArray());
                }
            }
            // True only when no name collected two or more paths.
            return RepeatingFiles.Count == 0;
        }

        /// <summary>
        /// Wraps the single exclusion into an array for the string-returning overload.
        /// </summary>
        public static string ValidateFolderFiles(string ValidatePath, string ExcludePath)
        {
            return GeneralUtils.ValidateFolderFiles(ValidatePath, new string[] { ExcludePath });
        }
        /// <summary>
        /// This function returns String.Empty if there are no repeating files, 
        /// or the string containig the repeating files in the form of 
        /// Directory:
        /// [Filename]
        /// [Filename]
        /// </summary>
        /// <param name="ValidatePath"></param>
        /// <param name="ExcludePaths"></param>
        /// <returns></returns>
        public static string ValidateFolderFiles(string ValidatePath, string[] ExcludePaths)
        {
            Dictionary<string, string[]> RepeatingFiles;
            // Reuses the dictionary overload and turns its result into text for display.
            bool bret = ValidateFolderFiles(ValidatePath, ExcludePaths, out RepeatingFiles);

            if (bret)
                return String.Empty;

            string message = string.Empty;
            foreach (KeyValuePair<string, string[]> item in RepeatingFiles)
            {
                // Each group opens with a header line made of a localized text and the lower-cased
                // file name, followed by one full path per line. For example, two copies of one
                // name give a header plus two path lines, each ending in CRLF.
                message += "\r\n[" + ApplicationTexts.Global.Text(4546) + " " + item.Key + "]\r\n";
                for (int i = 0; i < item.Value.Length; i++)
                {
                    message += item.Value[i] + "\r\n";
                }
            }
            return message;
        }
        /// <summary>
        /// This function returns false if there are different with the same name files inside the validatePath
        /// </summary>
        /// <param name="validatePath"></param>
        /// <returns></returns>
        public static bool ValidateFolderFiles(string validatePath, string excludePath, ref string duplicateItems)
        {
            // The assignment inside the call stores the report in duplicateItems before the
            // emptiness test, so the caller always receives the text, which is empty when the
            // folder is valid.
            return String.IsNullOrEmpty(duplicateItems = ValidateFolderFiles(validatePath, excludePath));
        }
        /// <summary>
        /// This function returns false if there are different with the same name files inside the validatePath
        /// </summary>
        /// <param name="validatePath"></param>
        /// <returns></returns>
        public static bool ValidateFolderFiles(string validatePath, ref string duplicateItems)
        {
            // Same check with no excluded folder name.
            return String.IsNullOrEmpty(duplicateItems = ValidateFolderFiles(validatePath, string.Empty));
        }
        /// <summary>
        /// This method Arrange any file organize inside PathToArrange folder and create a dictionary
        /// this dictionary has a key as a string as Filename (lowercase) and a value as a IList(string) of the full path (here inside the values)
        /// there is NO filter here for the files, also it will ad ALL the *.* files!
        /// </summary>
        /// <param name="PathToArrange">Path to the folder that you want to Arrange</param>
        /// <param name="IncludeSubFolders">if to include the subfolder inside that path</param>
        /// <returns>the dictionary of file names (lowercase) and their full paths</returns>
        public static Dictionary<string, List<string>> ArrangeFiles(string PathToArrange, bool IncludeSubFolders)
        {
            // Passes null as the earlier list; the full overload replaces it with an empty
            // dictionary.
            return GeneralUtils.ArrangeFiles(PathToArrange, IncludeSubFolders, string.Empty, (Dictionary<string, List<string>>)null);
        }
        /// <summary>
        /// This method Arrange any file organize inside PathToArrange folder and create a dictionary
        /// this dictionary has a key as a string as Filename (lowercase) and a value as a IList(string) of the full path (here inside the values)
        /// files inside folders named FilterPath are skipped
        /// </summary>
        /// <param name="PathToArrange">Path to the folder that you want to Arrange</param>
        /// <param name="IncludeSubFolders">if to include the subfolder inside that path</param>
        /// <param name="FilterPath">the folder name NOT to arrange</param>
        /// <returns>the dictionary of file names (lowercase) and their full paths</returns>
        public static Dictionary<string, List<string>> ArrangeFiles(string PathToArrange, bool IncludeSubFolders, string FilterPath)
        {
            string[] FilterPathArr = null;

            // A null or empty name becomes an empty filter array, so no folder is skipped.
            if (FilterPath == null || FilterPath == string.Empty)
                FilterPathArr = new string[0];
            else
                FilterPathArr = new string[] { FilterPath };

            return GeneralUtils.ArrangeFiles(PathToArrange, IncludeSubFolders, FilterPathArr);
        }

        public static Dictionary<string, List<string>> ArrangeFiles(string PathToArrange, bool IncludeSubFolders, string[] FilterPathArr)
        {
            return GeneralUtils.ArrangeFiles(PathToArrange, IncludeSubFolders, FilterPathArr, (Dictionary<string, List<string>>)null);
        }

        public static Dictionary<string, List<string>> ArrangeFiles(string PathToArrange, bool IncludeSubFolders, string FilterPath, Dictionary<string, List<string>> OldFileList)
        {
            string[] FilterPathArr = null;

            // Same normalisation of the filter name as the overload above, but this overload keeps
            // the earlier list so it can be merged into the result.
            if (FilterPath == null || FilterPath == string.Empty)
                FilterPathArr = new string[0];
            else
                FilterPathArr = new string[] { FilterPath };

            return GeneralUtils.ArrangeFiles(PathToArrange, IncludeSubFolders, FilterPathArr, OldFileList);
        }

        /// <summary>
        /// Builds the name-to-paths map for PathToArrange and, if asked, all its subfolders. A
        /// folder is skipped when any part of its path below PathToArrange equals a filter name
        /// exactly, with case-sensitive comparison. Paths from OldFileList are added to a name only
        /// when that name is found again now; names no longer present are not carried over. A
        /// missing root gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<string>> ArrangeFiles(string PathToArrange, bool IncludeSubFolders, string[] FilterPathArr, Dictionary<string, List<string>> OldFileList)
        {
            if (OldFileList == null)
                OldFileList = new Dictionary<string, List<string>>();

            Dictionary<string, List<string>> NewFileList = new Dictionary<string, List<string>>();

            if (!Directory.Exists(PathToArrange))
                return NewFileList;

            List<string> Directories = new List<string>(Directory.GetDirectories(PathToArrange, "*.*", IncludeSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
            // The root itself is put first so its own files are read, because GetDirectories only
            // returns folders below it.
            Directories.Insert(0, PathToArrange);
            // Trace for root C:\A with filter classic. The folder C:\A\x\classic\y, with the root
            // text removed, splits into x, classic and y. Since classic matches, every file in
            // that folder is skipped, and so are the files of any folder beneath it.
            for (int k = 0; k < Directories.Count; k++)
            {
                // build the path:
                string pathName = Directories[k];

                // remove the PathToArrange
                pathName = pathName.Replace(PathToArrange, string.Empty);

                // check to see if it include the path that we need to ignore - like "classic"
                string[] pathParts = pathName.Split(new char[] { OsUtils.DirSepChr }, StringSplitOptions.RemoveEmptyEntries);
                bool IsFilterPath = false;

                for (int i = 0; i < pathParts.Length; i++)
                {
                    // break out of the loop
                    if (IsFilterPath)
                        break;

                    // Compares each path part against every filter name; the first hit ends both
                    // loops.
                    for (int j = 0; j < FilterPathArr.Length; j++)
                    {
                        // find the right path that I need to filter:
                        if (pathParts[i] == FilterPathArr[j])
                        {
                            IsFilterPath = true;
                            break;
                        }
                    }
                }

                // if we found the key in the FilterPaths will continue to the next item on loop
                if (IsFilterPath)
                    continue;

                // get the Fileinfo from that directory
                FileInfo[] files = new DirectoryInfo(Directories[k]).GetFiles();

                // Errors on a single file are caught inside the loop, so one unreadable entry does
                // not stop the scan of the rest.
                int fileIndex = 0;
                while (fileIndex < files.Length)
                {
                    try
                    {
                        // lets add it to the NewFileList;
                        if (files[fileIndex].Exists && ((((files[fileIndex].Attributes & FileAttributes.Hidden) == 0) | ((files[fileIndex].Attributes & FileAttributes.System) == 0))))
                        {
                            // get the file name in lower case
                            string onlyFileName = files[fileIndex].Name.ToLower();

                            // lets add the file name lower case as a KEY to our dictionary
                            // and the fullname of the file will be the VALUE
                            if (!NewFileList.ContainsKey(onlyFileName))
                            {
                                // if not, add the new key, and add to the List the first item
                                NewFileList.Add(onlyFileName, new List<string>(new string[] { files[fileIndex].FullName }));
                            }
                            else
                            {
                                // also update the value List ( IList(string) ) to include a new file
                                NewFileList[onlyFileName].Add(files[fileIndex].FullName);
                            }

                            // lets add the not exist items from the OldFileList - to the Dictionary (NewFileList)
                            if (OldFileList.ContainsKey(onlyFileName))
                            {
                                // Merge step: each earlier path for this name that is not already
                                // listed is appended after the paths found now, using exact string
                                // comparison in IndexOf. For example, old [C:\A\p.jpg, C:\B\p.jpg]
                                // merged with new [C:\A\p.jpg] yields [C:\A\p.jpg, C:\B\p.jpg].
                                // The step runs once per matching file, and IndexOf keeps it from
                                // adding duplicates.
                                for (int i = 0; i < OldFileList[onlyFileName].Count; i++)
                                {
                                    if (NewFileList[onlyFileName].IndexOf(OldFileList[onlyFileName][i]) == -1)
                                    {
                                        NewFileList[onlyFileName].Add(OldFileList[onlyFileName][i]);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string s = e.Message;
                    }
                    fileIndex++;
                }
            }

            return NewFileList;
        }
        
        /// <summary>
        /// Returns the text of the first selected item, else of the first item, else an empty
        /// string for an empty list.
        /// </summary>
        public static string GetSelected(ListView lv)
        {
            if (lv.SelectedItems.Count > 0)
                return lv.SelectedItems[0].Text;
            else if (lv.Items.Count == 0)
                return "";
            else
                return lv.Items[0].Text;
        }

        /// <summary>
        /// True for .jpg, .jpeg, .gif, .tif and .tiff, compared case-insensitively. The negated
        /// chain of != tests is true when the extension equals any of the first four, and .tiff is
        /// tested separately. For example, photo.JPEG gives true and photo.png gives false.
        /// </summary>
        public static bool IsImageFile(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            return !
            (
                string.Compare(extension, ".jpg", true, CultureInfo.InvariantCulture) != 0 &&
                string.Compare(extension, ".jpeg", true, CultureInfo.InvariantCulture) != 0 &&
                string.Compare(extension, ".gif", true, CultureInfo.InvariantCulture) != 0 &&
                string.Compare(extension, ".tif", true, CultureInfo.InvariantCulture) != 0
            )
                        ||
                string.Compare(extension, ".tiff", true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Adds to lCount and pCount the landscape and portrait pictures among the picsPerPage
        /// files starting at currIndex, stopping at the end of the list. The counters are not
        /// reset, so callers must zero them first. With currIndex 8, picsPerPage 4 and 10 files,
        /// only indices 8 and 9 are counted. Always returns true.
        /// </summary>
        public static bool CountNextPortraitLandscape(ArrayList files, int currIndex, int picsPerPage, ref int lCount, ref int pCount)
        {
            for (int i = currIndex; i < currIndex + picsPerPage && i < files.Count; i ++)
            {
                AlbumPicFileData afd = (AlbumPicFileData) files[i];
                if (afd.Portrait)
                    pCount ++;
                else
                    lCount ++;
            }
            return true;
        }

        public static bool FindMatchingTemplates(TemplateSetData tsData, string baseTemplatesFolder, int picsPerPage, AlbumPageType pageType,
            ArrayList matchingTemplates, bool firstOnly)
        {
            // Defaults allowZero to true for every page type except Middle. So, with picsPerPage
            // -1, cover and end pages without picture slots still match, while middle pages need
            // at least one slot.
            return FindMatchingTemplates(tsData, baseTemplatesFolder, picsPerPage, pageType, matchingTemplates, firstOnly, pageType != AlbumPageType.Middle);
        }

        /// <summary>
        /// Appends to matchingTemplates the path baseTemplatesFolder/setName/pageName of each
        /// template page that fits; the list is not cleared first. A pageType of None accepts pages
        /// of every type. A picsPerPage of -1 means any count, limited only by allowZero; otherwise
        /// portraits plus landscapes must equal it, so 2 portraits and 1 landscape match
        /// picsPerPage 3.
        /// </summary>
        public static bool FindMatchingTemplates(TemplateSetData tsData, string baseTemplatesFolder, int picsPerPage, AlbumPageType pageType,
            ArrayList matchingTemplates, bool firstOnly, bool allowZero)
        {
            string tmplPath = "";

            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[i];

                if ((pageType != AlbumPageType.None) && (pageType != page.PageType))
                    continue; // consider only templates of the correct type

                bool match = true;
                long nPortraits = page.PortraitCount;
                long nLandscape = page.LandscapeCount;
                // We just count number of pictures
                if (picsPerPage != -1)
                    match = (nPortraits + nLandscape) == picsPerPage;
                else
                {
                    if (allowZero)
                        match = true;
                    else
                        match = (nPortraits + nLandscape) > 0;
                }

                if (match)
                {
                    tmplPath = baseTemplatesFolder + OsUtils.DirSepStr + tsData.Name + OsUtils.DirSepStr + page.Name;
                    matchingTemplates.Add(tmplPath);
                    if (firstOnly)
                        return true;
                }
            }

            // With firstOnly, the result says whether anything matched. Without it, the result is
            // always true and the list itself shows what matched.
            if (firstOnly)
                return false;

            return true;
        }

        public static bool FindMatchingTemplates(int picsPerPage, 
            ArrayList matchingTemplates, List<TemplateDataInfo> templateData, bool firstOnly)
        {
            return FindMatchingTemplates(picsPerPage, matchingTemplates, templateData, firstOnly, AlbumPageType.Middle);
        }

        /// <summary>
        /// Reads the album from the global ObdeVan configuration rather than from a parameter. It
        /// returns false, after logging an error, when that album is missing, has no pages, or the
        /// output list is null.
        /// </summary>
        public static bool FindMatchingTemplates(int picsPerPage,
            ArrayList matchingTemplates, List<TemplateDataInfo> templateData, bool firstOnly, AlbumPageType albumPageType)
        {
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData == null)
            {
                Tracer.SetErrorLog("AlbumOrderData is NULL", 0);
                return false;
            }

            if (matchingTemplates == null)
            {
                Tracer.SetErrorLog("matchingTemplates is NULL", 0);
                return false;
            }

            if (ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Pages.Count == 0)
            {
                Tracer.SetErrorLog("AlbumOrderData.Pages.Count is 0", 0);
                return false;
            }

            // Cleared here, unlike the template-set overloads, which only append.
            matchingTemplates.Clear();

            // Check if page1 was picked
            int page1 = ObdeVan.ObdeVan.Config.CommonData.Page1;
            // A Page1 of -1 means no page is picked. The first album page of albumPageType is used
            // instead, or page 0 when there is none.
            if (page1 == -1)
            {
                // take the first in the album!
                ArrayList albumOrderInfo =  ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Pages;
                for (int i = 0; i < albumOrderInfo.Count; i++)
                {
                    AlbumOrderData.AlbumPage albumPage =  (AlbumOrderData.AlbumPage) albumOrderInfo[i];
                    if (albumPage.PageType == albumPageType)
                    {
                        page1 = i;
                        break;
                    }
                }
                if (page1 == -1)
                {
                    // no page of that type: fall back to the first page
                    page1 = 0;
                }
            }
            
            AlbumOrderData.AlbumPage albumOrderPage =
                (AlbumOrderData.AlbumPage) ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Pages[page1];
            // Templates are matched by the type of the chosen album page, not by albumPageType,
            // which only steers the fallback choice above.
            AlbumPageType currPageType = albumOrderPage.PageType;

            for (int i = 0; i < templateData.Count; i++)
            {
                if (templateData[i].PageType == currPageType)
                {
                    bool match = false;
                    // A picsPerPage of zero or less matches nothing, so the list stays empty while
                    // true is still returned.
                    if (picsPerPage > 0)
                    {
                        if (picsPerPage ==
                            templateData[i].NumberOfPictures)
                            match = true;
                    }
                    
                    if (match)
                    {
                        // Each match contributes its TemplatePck value, not a built path.
                        matchingTemplates.Add(templateData[i].TemplatePck);
                        if (firstOnly)
                            return true; // we're done;
                    }
                }
            }

            // Reaching this point returns true even when nothing matched, including with
            // firstOnly.
            return true;
        }

        /// <summary>
        /// Like FindMatchingTemplates, but only for SpreadCover pages, whose size must also be
        /// within 0.001 of the album type's printed cover size in both dimensions. For example, a
        /// 60.0 by 30.0 page matches a printed cover of 60.0005 by 30.0, while 60.01 does not.
        /// </summary>
        public static bool FindMatchingSpreadCovers(TemplateSetData tsData, string baseTemplatesFolder, int picsPerPage,
           ArrayList matchingTemplates, bool firstOnly, AlbumTypeData albumTypeData)
        {
            string tmplPath = "";

            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[i];

                if (page.PageType != AlbumPageType.SpreadCover)
                    continue;

                bool match = true;
                if (picsPerPage != -1)
                {
                    long nPortraits = page.PortraitCount;
                    long nLandscape = page.LandscapeCount;
                    match = (nPortraits + nLandscape) == picsPerPage;
                }

                if (!match)
                    continue;

                match = false;
                double diffX = Math.Abs(page.SizeX - albumTypeData.PrintedCoverSizeX);
                double diffY = Math.Abs(page.SizeY - albumTypeData.PrintedCoverSizeY);

                match = diffX < 0.001 && diffY < 0.001;

                if (match)
                {
                    tmplPath = baseTemplatesFolder + OsUtils.DirSepStr + tsData.Name + OsUtils.DirSepStr + page.Name;
                    matchingTemplates.Add(tmplPath);
                    if (firstOnly)
                        return true;
                }
            }

            if (firstOnly)
                return false;

            return true;
        }

        /// <summary>
        /// Variant with no page-type filter. With picsPerPage -1 every page matches, including
        /// pages without picture slots.
        /// </summary>
        public static bool FindMatchingTemplates(TemplateSetData tsData, string baseTmplFolder, int picsPerPage,
           ArrayList matchingTemplates, bool firstOnly)
        {
            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[i];
                
                bool match = true;
                if (picsPerPage != -1)
                {
                    long nPortraits = page.PortraitCount;
                    long nLandscape = page.LandscapeCount;
                    
                    match = (nPortraits + nLandscape) == picsPerPage;
                }

                if (match)
                {
                    string tmplPath = baseTmplFolder + OsUtils.DirSepStr + tsData.Name + OsUtils.DirSepStr + page.Name;
                    matchingTemplates.Add(tmplPath);
                    if (firstOnly) return true;
                }
            }

            if (firstOnly)
                return false;

            return true;
        }

        /// <summary>
        /// Adds to the counters rather than setting them. A picture wider than it is tall counts as
        /// landscape; square and taller pictures count as portrait, so 10 by 10 adds to portrait.
        /// </summary>
        public static void CountPortraitLandscape(TemplateFileSingle tmpl, ref long landscape, ref long portrait)
        {
            ArrayList elements = tmpl.Elements;

            for (int i = 0; i < elements.Count; i ++)
            {
                TmplFileElement el = (TmplFileElement) elements[i];
                if (el.Type != TmplFileElement.ElTypes.Pic)
                    continue;

                PicInstance pic = (PicInstance) el;
                if (pic.WidthReal > pic.HeightReal)
                    landscape ++;
                else
                    portrait ++;
            }
        }
    
        /// <summary>
        /// Formats width and height with the given numeric format and a localized unit word. The
        /// values are divided by 2.54 when the unit is inches, so 30 by 20 with format 0.0 gives
        /// 11.8X7.9. A zero or negative side returns an empty string before any conversion.
        /// </summary>
        public static string GetSizeDisplay(double w, double h, string format, CommonData commonData)
        {
            if (h <= 0 || w <= 0)
            {
                return "";
            }

            if (commonData.ConfigData.Unit == UnitTypes.Inch)
            {
                w /= 2.54;
                h /= 2.54;
            }
            string size = w.ToString(format) + "X" + h.ToString(format);
            // Text 80 is appended for centimetres and text 81 for every other unit.
            if (commonData.ConfigData.Unit == UnitTypes.Cm)
                size += " " + ApplicationTexts.Global.Text(80);
            else
                size += " " + ApplicationTexts.Global.Text(81);

            return size;
        }

        /// <summary>
        /// Layout of an album page's package file: orderFolder/pageName/pageName plus
        /// CommonData.PCK_EXT.
        /// </summary>
        private static string GetPagePckPaht(string orderFolder, string pageName)
        {
            string pckFileName = orderFolder + OsUtils.DirSepStr + pageName + OsUtils.DirSepStr + pageName + CommonData.PCK_EXT;

            return pckFileName;
        }

        /// <summary>
        /// Fills pageFolder, pagePck and pageName with a free name for a new page in the order
        /// folder BaseFolder/orderNumber. Middle pages get a numbered name; every other type gets
        /// one fixed name from PageFolderName.
        /// </summary>
        public static bool GetNewAlbumPageName(ref string pageFolder, ref string pagePck, ref string pageName,
                CommonData commonData, string orderNumber, AlbumPageType pageType)
        {
            string orderFolder = commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + orderNumber;

            int pageIndex;
            if (pageType == AlbumPageType.Middle)
            {
                pageIndex = 1;

                // The condition assigns all three ref values and post-increments pageIndex, so the
                // loop body is empty. It tries _1, _2 and so on, stopping at the first number
                // whose folder does not exist; if _1 and _2 exist, the result is _3. Middle pages
                // therefore always succeed.
                while (Directory.Exists(pageFolder = Path.GetDirectoryName(pagePck = GetPagePckPaht(orderFolder, pageName
                        = string.Format("{0}_{1}", PageFolderName(AlbumPageType.Middle), pageIndex ++)))));

                return true;
            }

            // Non-middle types have a single possible folder. The refs are set either way, but
            // false is returned when that folder already exists.
            return !Directory.Exists(pageFolder = Path.GetDirectoryName(pagePck = GetPagePckPaht(orderFolder, pageName
                    = PageFolderName(pageType))));
        }

        /// <summary>
        /// Finds the first free numbered page name in the template-set folder, starting at 1 for
        /// every type, and sets the three ref values. Unlike the album version, it returns nothing;
        /// the loop ends only when a free number is found.
        /// </summary>
        public static void GetNewTemplateSetPageName(ref string pageFolder, ref string pagePck, ref string pageName,
            CommonData commonData, string templateSetName, AlbumPageType pageType)
        {
            int pageIndex = 1;
            string baseFolder = commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + templateSetName;
            string pageFolderName = PageFolderName(pageType);

            pageName = pageFolderName + "_" + pageIndex.ToString();
            pageFolder = Path.Combine(baseFolder, pageName);

            while (Directory.Exists(pageFolder))
            {
                pageIndex ++;
                pageName = pageFolderName + "_" + pageIndex.ToString();
                pageFolder = Path.Combine(baseFolder, pageName);
            }
            // pagePck repeats the page name as folder/name/name plus PCK_EXT, the same layout
            // GetPckPath uses for template sets.
            pagePck = baseFolder + OsUtils.DirSepStr + pageFolderName + "_" + pageIndex.ToString() + OsUtils.DirSepStr +
                pageFolderName + "_" + pageIndex.ToString() + CommonData.PCK_EXT;
        }

        /// <summary>
        /// Exchanges Effect and the Actions entries between two pictures. Each Actions list stays
        /// attached to its picture; only the contents move across. A copy of pic1's entries is
        /// taken so they survive pic1's Clear.
        /// </summary>
        public static void SwapEffectsAndCroping(PicInstance pic1, PicInstance pic2)
        {
            string tmp = pic1.Effect;
            pic1.Effect = pic2.Effect;
            pic2.Effect = tmp;

            ArrayList list = new ArrayList();
            for (int i = 0; i < pic1.Actions.Count; i ++)
            {
                list.Add(pic1.Actions[i]);
            }
            pic1.Actions.Clear();
            for (int i = 0; i < pic2.Actions.Count; i ++)
            {
                pic1.Actions.Add(pic2.Actions[i]);
            }
            pic2.Actions.Clear(); 
            for (int i = 0; i < list.Count; i ++)
            {
                // The cast expects Actions to hold strings, as ClearImageRotationTemplateFile also
                // reads them.
                pic2.Actions.Add((string)list[i]);
            }
        }

        /// <summary>
        /// Path of the sample picture for album page index:
        /// BaseFolder/orderNumber/pageName/SAMPLE_FILE_NAME. An index outside Pages throws from the
        /// ArrayList.
        /// </summary>
        public static string GetSamplePath(AlbumOrderData albumData, CommonData commonData, int index)
        {
            AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) albumData.Pages[index];
            string orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, albumData.OrderData.Number);
            string pageFolder = Path.Combine(orderFolder, page.Name);
            return Path.Combine(pageFolder, SAMPLE_FILE_NAME);
        }
    
        /// <summary>
        /// Package file of album page index, at BaseFolder/orderNumber/pageName/pageName plus
        /// PCK_EXT, the same layout that GetPagePckPaht builds.
        /// </summary>
        public static string GetPckPath(AlbumOrderData albumData, CommonData commonData, int index)
        {
            AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) albumData.Pages[index];
            string orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, albumData.OrderData.Number);
            string pageFolder = Path.Combine(orderFolder, page.Name);
            return Path.Combine(pageFolder, page.Name + CommonData.PCK_EXT);
        }
    
        public static string GetPckPath(AlbumCommonData albumData, CommonData commonData, int index)
        {
            return GetPckPath(albumData.AlbumOrderData, commonData, index);
        }

        /// <summary>
        /// Template-set counterpart: TemplateSetFolder/setName/pageName/pageName plus PCK_EXT.
        /// </summary>
        public static string GetPckPath(TemplateSetData tsData, CommonData commonData, int index)
        {
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            string pageName = page.Name;
            string pageFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, tsData.Name);
            return pageFolder + OsUtils.DirSepStr + pageName + OsUtils.DirSepStr + pageName + CommonData.PCK_EXT;
        }

        public static string GetSamplePath(TemplateSetData tsData, CommonData commonData, int index)
        {
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            string pageName = page.Name;
            string pageFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, tsData.Name);
            return pageFolder + OsUtils.DirSepStr + pageName + OsUtils.DirSepStr + SAMPLE_FILE_NAME;
        }

        /// <summary>
        /// Picks the album or template-set layout from commonData.DisplayType; any other display
        /// type gives an empty string.
        /// </summary>
        public static string GetSamplePath(CommonData commonData, int index)
        {
            string orderFolder, pageFolder;
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page =
                    (AlbumOrderData.AlbumPage)commonData.AlbumOrderData.Pages[index];
                
                orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);
                pageFolder = Path.Combine(orderFolder, page.Name);
                return Path.Combine(pageFolder, SAMPLE_FILE_NAME);
            }
            
            if (commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                TemplateSetData.Page page =
                    (TemplateSetData.Page) commonData.FileTemplateSet.TemplateSet.Pages[index];
                string pageName = page.Name;
                pageFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, commonData.FileTemplateSet.TemplateSet.Name);
                return pageFolder + OsUtils.DirSepStr + pageName + OsUtils.DirSepStr + SAMPLE_FILE_NAME;
            }
            
            return "";
        }
        
        /// <summary>
        /// Same choice as GetSamplePath but driven by the type argument, so a caller can ask for
        /// one layout while another view is shown. Other types give an empty string.
        /// </summary>
        public static string GetPckPath(CommonData commonData, int index, DisplayTypes type)
        {
            string orderFolder, pageFolder;
            if (type == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page =
                    (AlbumOrderData.AlbumPage)commonData.AlbumOrderData.Pages[index];
                orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);
                pageFolder = Path.Combine(orderFolder, page.Name);
                return Path.Combine(pageFolder, page.Name + CommonData.PCK_EXT);
            }

            if (type == DisplayTypes.TemplateSet)
            {
                TemplateSetData.Page page =
                    (TemplateSetData.Page) commonData.FileTemplateSet.TemplateSet.Pages[index];
                string pageName = page.Name;
                pageFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, commonData.FileTemplateSet.TemplateSet.Name);
                return pageFolder + OsUtils.DirSepStr + pageName + OsUtils.DirSepStr + pageName + CommonData.PCK_EXT;
            }
            
            return "";
        }

        public static string GetPckPath(CommonData commonData, int index)
        {
            return GetPckPath(commonData, index, commonData.DisplayType);
        }

        /// <summary>
        /// Maps the rotation enum to degrees; an unknown value gives 0.
        /// </summary>
        public static int GetRotateNumberFromType(RotateTypes type)
        {
            switch (type)
            {
                case RotateTypes.NONE:
                    return 0;
                case RotateTypes.R90:
                    return 90;
                case RotateTypes.R180:
                    return 180;
                case RotateTypes.R270:
                    return 270;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of GetRotateNumberFromType. Only exactly 0, 90, 180 and 270 map, so 45 or -90
        /// give NONE.
        /// </summary>
        public static RotateTypes GetRotateTypeFromNumber(int number)
        {
            if (number == 0)
                return RotateTypes.NONE;
            else if (number == 90)
                return RotateTypes.R90;
            else if (number == 180)
                return RotateTypes.R180;
            else if (number == 270)
                return RotateTypes.R270;

            return RotateTypes.NONE;
        }

        public static bool HasSelectedElements(TemplateFileSingle page)
        {
            for (int i = 0; i < page.Elements.Count; i ++)
            {
                TmplFileElement el = (TmplFileElement) page.Elements[i];
                if (el.Selected)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Folder of album page pageNum, or an empty string when the current view is not an album.
        /// </summary>
        public static string GetAlbumPageFolder(CommonData commonData, int pageNum)
        {
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) commonData.AlbumOrderData.Pages[pageNum];
                string pageFolder = commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + page.Name;
                return pageFolder;
            }

            return "";
        }

        /// <summary>
        /// Builds TemplateSetFolder/setName/pageName, without the package file name.
        /// </summary>
        public static string GetPageFolder(CommonData commonData, TemplateSetData tsData, int index)
        {
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            string pageName = page.Name;
            string pageFolder = commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + tsData.Name + OsUtils.DirSepStr + pageName;
            return pageFolder;
        }

        /// <summary>
        /// Folder of the page at commonData.Page1 for the current view; other display types give an
        /// empty string.
        /// </summary>
        public static string GetCurrentPageFolder(CommonData commonData)
        {
            if (commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                return GetPageFolder(commonData, commonData.FileTemplateSet.TemplateSet, commonData.Page1);
            }
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) commonData.AlbumOrderData.Pages[commonData.Page1];
                string pageFolder = commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + page;
                return pageFolder;
            }
            
            return "";
        }
        
        /// <summary>
        /// Same choice as GetCurrentPageFolder, but for any page index.
        /// </summary>
        public static string GetPageFolder(CommonData commonData, int pageIndex)
        {
            if (commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                TemplateSetData.Page page = (TemplateSetData.Page) commonData.FileTemplateSet.TemplateSet.Pages[pageIndex];
                string pageName = page.Name;
                string pageFolder = commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr +
                    commonData.FileTemplateSet.TemplateSet.Name + OsUtils.DirSepStr + pageName;
                return pageFolder;
            }
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) commonData.AlbumOrderData.Pages[pageIndex];
                string pageFolder = commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr +
                    commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + page.Name;
                return pageFolder;
            }
            
            return "";
        }

        public static string GetPageFolder(CommonData commonData, AlbumOrderData albumOrder, int pageIndex)
        {
            AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)albumOrder.Pages[pageIndex];
            string pageFolder = commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr +
                albumOrder.OrderData.Number + OsUtils.DirSepStr + page;
            return pageFolder;
        }

        /// <summary>
        /// Shows the template picker modally and copies its choice back. The selected file and
        /// picture count are copied, and the tool box is told about templates edited or deleted in
        /// the dialog, whatever the dialog result. useTemplateBG changes only on OK, and the dialog
        /// is disposed on both paths.
        /// </summary>
        public static DialogResult SelectTemplate(CommonData commonData, TemplateSetData tsData, int picsPerPage, AlbumPageType pageType,
            bool allowEdit, bool shouldAskBg, ref bool useTemplateBG, ref string selectedTemplate, ref int selectedPicsPerPage, MainToolBoxUtils toolBoxUtils, TelbeLiaListView listView)
        {
            SelectTemplateDlg templateForm = new SelectTemplateDlg(commonData, tsData, picsPerPage, pageType, 
                allowEdit, shouldAskBg);

            templateForm.UseTemplateBackground = useTemplateBG;
            DialogResult res = templateForm.ShowDialog();

            selectedTemplate = templateForm.SelectedTemplateFile;
            selectedPicsPerPage = templateForm.SelectedPicsPerPage;

            toolBoxUtils.UpdateTemplates(templateForm.UpdatedTemplates, templateForm.DeletedTemplates);

            if (res == DialogResult.OK)
            {
                useTemplateBG = templateForm.UseTemplateBackground;
                templateForm.Dispose();
                return DialogResult.OK;
            }
            else
            {
                templateForm.Dispose();
                return res;
            }
        }

        /// <summary>
        /// For albums the type comes from the album structure at Page1. Otherwise it comes from the
        /// template-set page at Page1, reached through commonData.TemplateSetData rather than
        /// FileTemplateSet.
        /// </summary>
        public static AlbumPageType GetAlbumPageType(CommonData commonData)
        {
            if (commonData.DisplayType == DisplayTypes.Album)
                return GetAlbumPageType(commonData, commonData.Page1);
            else
                return GetTemplateSetPageType(commonData.TemplateSetData.FileTemplateSet.TemplateSet, commonData.Page1);
        }

        /// <summary>
        /// Position of the current album page among non-cover pages, counted from 0. Returns -1
        /// outside the album view or when the current page is a SpreadCover. For example, with a
        /// cover at 0 and Page1 = 3, pages 1 and 2 are counted and the result is 2.
        /// </summary>
        public static int GetAlbumPageIndex(CommonData commonData)
        {
            int index = -1;
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                AlbumPageType type = GetAlbumPageType(commonData, commonData.Page1);
                if (type != AlbumPageType.SpreadCover && type != AlbumPageType.SpreadCover)
                {
                    index = 0;
                    for (int ind = 0; ind < commonData.Page1; ind++)
                    {
                        type = GetAlbumPageType(commonData, ind);
                        if (type != AlbumPageType.SpreadCover && type != AlbumPageType.SpreadCover)
                        {
                            index++;
                        }
                    }
                }
            }
            return index;
        }

        public static bool IsAlbumCover(CommonData commonData, int index)
        {
            return IsAlbumCover(GetAlbumPageType(commonData, index));
        }

        /// <summary>
        /// Only SpreadCover counts as a cover.
        /// </summary>
        public static bool IsAlbumCover(AlbumPageType pageType)
        {
            return pageType == AlbumPageType.SpreadCover;
        }

        /// <summary>
        /// Decides from the page count alone whether the album holds at least one middle page. For
        /// spread binding, each threshold equals the number of non-middle pages GetAlbumPageType
        /// assigns for that flag pair: 0 with neither flag, 1 with the cover, 2 with the inside
        /// covers, 3 with both. So with both editable, 4 pages mean one middle page. Any other
        /// binding gives false.
        /// </summary>
        public static bool IsThereMiddlePageInAlbum(CommonData commonData)
        {
            if (commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
            {
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 0;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 3;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 1;
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 2;
            }
            if (commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
            {
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 0;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 4;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 2;
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count > 2;
            }
            return false;
        }

        /// <summary>
        /// Same table as IsThereMiddlePageInAlbum, but true only for exactly one middle page. For
        /// example, that is 4 pages for a spread album with both covers editable and 5 for a
        /// single-page album with both.
        /// </summary>
        public static bool IsThereASingleMiddlePageInAlbum(CommonData commonData)
        {
            if (commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
            {
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 1;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 4;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 2;
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 3;
            }
            if (commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
            {
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 1;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 5;
                if (commonData.AlbumData.AlbumTypeData.EditableCover &&
                    !commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 3;
                if (!commonData.AlbumData.AlbumTypeData.EditableCover &&
                    commonData.AlbumData.AlbumTypeData.EditableInsideCover)
                    return commonData.AlbumOrderData.Pages.Count == 3;
            }
            return false;
        }

        public static int FindAlbumFirstMiddlePage(CommonData commonData)
        {
            return AlbumTypeData.GetFirstMiddlePage(commonData.AlbumData.AlbumTypeData);
        }

        /// <summary>
        /// Scans from the end for the last Middle page; null entries are skipped and -1 means none.
        /// It reads the PageType stored on each page, not the type GetAlbumPageType derives.
        /// </summary>
        public static int FindAlbumLastMiddlePage(CommonData commonData)
        {
            int index = -1;
            for (int i = commonData.AlbumOrderData.Pages.Count - 1; i >= 0; i--)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)commonData.AlbumOrderData.Pages[i];
                if (page != null)
                {
                    if (page.PageType == AlbumPageType.Middle)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Determines a page type in the album: Middle, SpreadCover, SpreadLast, etc
        /// </summary>
        /// <param name="commonData"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static AlbumPageType GetAlbumPageType(CommonData commonData, int index)
        {
            // Uses AlbumOrderData's own rule, not the GetAlbumPageType(AlbumOrderData,
            // AlbumTypeData, int) overload in this class.
            return AlbumOrderData.GetAlbumPageType(commonData.AlbumOrderData, commonData.AlbumData.AlbumTypeData, index);
        }

        public static AlbumPageType GetTamplatePageType(CommonData commonData, int index)
        {
            return ((TemplateSetData.Page)commonData.FileTemplateSet.TemplateSet.Pages[index]).PageType;
        }

        /// <summary>
        /// Derives a page's type from its position, the binding and the cover flags, without
        /// reading the stored page type. With spread binding, both flags set and 6 pages, the
        /// result is: cover, SpreadFirst, three Middle pages, SpreadLast. With single-page binding,
        /// both flags set and 7 pages, it is: cover, FirstPageBack, three Middle pages, then
        /// LastPageBack at both 5 and 6.
        /// </summary>
        public static AlbumPageType GetAlbumPageType(AlbumOrderData orderData, AlbumTypeData physData, int index)
        {
            int last = orderData.Pages.Count - 1;
            bool coverEditable = physData.EditableCover;
            bool insideCoverEditable = physData.EditableInsideCover;
            BindingMethodTypes binding = physData.BindingMethod;

            // The cover check comes first, so with an editable cover, index 0 is never an inside
            // page.
            if (index == 0 && coverEditable)
                return AlbumPageType.SpreadCover;

            if (binding == BindingMethodTypes.Spread)
            {
                // Without an editable cover the inside cover is at index 0; with one it moves to
                // index 1.
                if (index == 0 && insideCoverEditable)
                {
                    return AlbumPageType.SpreadFirst;
                }
                else if (index == 1)
                {
                    if (coverEditable && insideCoverEditable)
                        return AlbumPageType.SpreadFirst;
                }
                else if (index == last)
                {
                    // The last page is an inside cover whenever inside covers are editable,
                    // whether or not the cover is.
                    if (insideCoverEditable)
                        return AlbumPageType.SpreadLast;
                }
            }
            else if (binding == BindingMethodTypes.SinglePage)
            {
                if (index == 0 && insideCoverEditable)
                {
                    return AlbumPageType.FirstPageBack;
                }
                else if (index == 1)
                {
                    if (coverEditable && insideCoverEditable)
                        return AlbumPageType.FirstPageBack;
                }
                else if (index == last - 1)
                {
                    // With both flags, single-page binding takes two back pages, last - 1 and
                    // last, both LastPageBack. With only the inside cover editable, just the last
                    // page is.
                    if (coverEditable && insideCoverEditable)
                        return AlbumPageType.LastPageBack;
                }
                else if (index == last)
                {
                    if (insideCoverEditable)
                        return AlbumPageType.LastPageBack;
                }
            }

            // Every position not claimed above, and every binding other than these two, is Middle.
            return AlbumPageType.Middle;
        }

        /// <summary>
        /// Lists the page types an album type needs, in album order, with a single Middle entry
        /// standing for all middle pages. Spread binding with both flags gives SpreadCover,
        /// SpreadFirst, Middle, SpreadLast. A single-page Book without an editable inside cover
        /// gets SingleFirst before Middle. ValidatePhysicalAlbum checks each entry against the
        /// template set.
        /// </summary>
        public static ArrayList BuildAlbumStructure(AlbumTypeData physicalAlbum)
        {
            ArrayList list = new ArrayList();

            if (physicalAlbum.BindingMethod == BindingMethodTypes.Spread)
            {
                if (physicalAlbum.EditableCover)
                {
                    list.Add(AlbumPageType.SpreadCover);
                }
                if (physicalAlbum.EditableInsideCover)
                {
                    list.Add(AlbumPageType.SpreadFirst);
                }
                list.Add(AlbumPageType.Middle);
                if (physicalAlbum.EditableInsideCover)
                {
                    list.Add(AlbumPageType.SpreadLast);
                }
            }
            else if (physicalAlbum.BindingMethod == BindingMethodTypes.SinglePage)
            {
                if (physicalAlbum.EditableCover)
                {
                    list.Add(AlbumPageType.SpreadCover);
                }
                if (physicalAlbum.EditableInsideCover)
                {
                    list.Add(AlbumPageType.FirstPageBack);
                }
                else
                {
                    if (physicalAlbum.AlbumProductType == AlbumProductTypes.Book)
                    {
                        list.Add(AlbumPageType.SingleFirst);
                    }
                }
                list.Add(AlbumPageType.Middle);
                if (physicalAlbum.EditableInsideCover)
                {
                    list.Add(AlbumPageType.LastPageBack);
                }
            }
            return list;
        }

        /// <summary>
        /// Index of the last page in the first unbroken run of pageType, or -1 when the type is
        /// absent. For types A, B, B, C and type B, the run ends at 2; a run reaching the end
        /// returns the last index. A later, separate run is not looked at.
        /// </summary>
        public static int FindLastOfType(TemplateSetData tsData, AlbumPageType pageType)
        {
            bool found = false;
            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                AlbumPageType type = GetTemplateSetPageType(tsData, i);
                if (type == pageType)
                {
                    found = true;
                    if (i + 1 == tsData.Pages.Count)
                        return i;
                }
                else
                {
                    if (found)
                        return i - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Index of the first page of the type, or -1.
        /// </summary>
        public static int FindFirstOfType(TemplateSetData tsData, AlbumPageType pageType)
        {
            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                AlbumPageType type = GetTemplateSetPageType(tsData, i);
                if (type == pageType)
                    return i;
            }
            return -1;
        }

        public static int GetTemplatePageIndex(TemplateSetData tsData, string pageName)
        {
            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                TemplateSetData.Page tsPage = (TemplateSetData.Page)tsData.Pages[i];
                // Exact, case-sensitive comparison of page names.
                if (tsPage.Name == pageName)
                    return i;
            }
            return -1;
        }

        public static AlbumPageType GetTemplateSetPageType(TemplateSetData tsData, int index)
        {
            // Out-of-range indices give None instead of throwing, so callers may pass -1 or Count.
            if (index >= tsData.Pages.Count || index < 0)
                return AlbumPageType.None;
            TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[index];
            return page.PageType;
        }

        /// <summary>
        /// Reads the number from a page name of the form &lt;type folder name&gt;_&lt;n&gt;, so the
        /// page named with _3 gives 3. A name that does not reduce to an integer gives -1, because
        /// the conversion exception is swallowed.
        /// </summary>
        public static int GetTemplateSetPageDisplayIndex(int index, TemplateSetData tsData)
        {
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            string typeName = PageFolderName(page.PageType);
            int number = -1;
            string nameOnly = page.Name.Replace(typeName + "_", ""); 
            try
            {
                number = Convert.ToInt32(nameOnly);
            }
            catch
            {
            }

            return number;
        }

        /// <summary>
        /// Renames template-set page index to baseName_(display number + movements), first in
        /// memory, then on disk. On disk the folder is renamed, any package file already carrying
        /// the new name inside it is deleted, and the old package file is renamed to the new name.
        /// For example, baseName B, display number 2 and movements 1 give folder B_3 holding B_3
        /// plus PCK_EXT. page.Name changes before the disk steps, so a failed step leaves the model
        /// already renamed.
        /// </summary>
        public static bool MoveTSPageFolder(int index, int movements, string baseName, TemplateSetData tsData, CommonData commonData)
        {
            int fromIndex = index;
            int newIndex = index + movements;

            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            int displayIndex = GetTemplateSetPageDisplayIndex(index, tsData);
            string oldName = page.Name;
            string newName = baseName + "_" + (displayIndex + movements).ToString();
            page.Name = newName;

            string tsFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, tsData.Name);
            string oldFolder = Path.Combine(tsFolder, oldName);
            string newFolder = Path.Combine(tsFolder, newName);
            // Both package paths point inside the new folder, because they are used only after the
            // folder has been renamed.
            string oldPck = Path.Combine(newFolder, oldName) + CommonData.PCK_EXT;
            string newPck = Path.Combine(newFolder, newName) + CommonData.PCK_EXT;

            if (!FileSupport.RenameDirectory(oldFolder, newFolder, true))
                return false;
            // Deleting first lets the following rename succeed when a file with the target name
            // exists.
            if (!FileSupport.DeleteFile(newPck, true))
                return false;
            if (!FileSupport.RenameFile(oldPck, newPck, true))
                return false;

            return true;
        }

        /// <summary>
        /// Album version of the move. The page object at index is replaced by a new AlbumPage with
        /// the new name and the same PageType. When no folder has the new name, the folder and its
        /// package file are renamed; when one does, the two folders are swapped through TMP.
        /// </summary>
        public static bool MoveAlbumPageFolder(int index, int movements, string baseName, CommonData commonData)
        {            
            int fromIndex = index;
            int newIndex = index + movements;

            int displayIndex = GetAlbumPageDisplayIndex(commonData, index);
            AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage) commonData.AlbumOrderData.Pages[index];
            string newName = baseName + "_" + (displayIndex + movements).ToString();
            AlbumOrderData.AlbumPage newPage = new AlbumOrderData.AlbumPage(commonData.AlbumData);
            newPage.Name = newName;
            newPage.PageType = page.PageType;
            // The model is updated before any disk work and is not restored if a later step fails.
            commonData.AlbumOrderData.Pages[index] = newPage;

            string orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);
            string oldFolder = Path.Combine(orderFolder, page.Name);
            string newFolder = Path.Combine(orderFolder, newPage.Name);
            string tmpFolder = Path.Combine(orderFolder, "TMP");
            string oldPck = Path.Combine(newFolder, page.Name) + CommonData.PCK_EXT;
            string newPck = Path.Combine(newFolder, newPage.Name) + CommonData.PCK_EXT;

            
            try
            {
                if (!Directory.Exists(newFolder))
                {
                    if (!FileSupport.RenameDirectory(oldFolder, newFolder, true))
                        return false;
                    if (!FileSupport.RenameFile(Path.Combine(newFolder, page.Name) + CommonData.PCK_EXT, Path.Combine(
                            newFolder, newName) + CommonData.PCK_EXT, true))
                        return false;
                }
                else
                {
                    // A TMP folder left from an earlier swap is removed so the rename into it can
                    // succeed.
                    if (Directory.Exists(tmpFolder))
                        FileSupport.DeleteDirectory(tmpFolder, true, true);

                    // Swap trace with old folder N1 and new folder N2: N1 becomes TMP, N2 becomes
                    // N1, then TMP becomes N2. Each folder now holds the other's package file, so
                    // the two renames below give each folder a package file matching its own name.
                    if (!FileSupport.RenameDirectory(oldFolder, tmpFolder, true))
                        return false;
                    if (!FileSupport.RenameDirectory(newFolder, oldFolder, true))
                        return false;
                    if (!FileSupport.RenameDirectory(tmpFolder, newFolder, true))
                        return false;

                    if (!FileSupport.RenameFile(Path.Combine(oldFolder, newPage.Name) + CommonData.PCK_EXT, Path.Combine(
                            oldFolder, page.Name) + CommonData.PCK_EXT, true))
                        return false;

                    if (!FileSupport.RenameFile(Path.Combine(newFolder, page.Name) + CommonData.PCK_EXT, Path.Combine(
                            newFolder, newPage.Name) + CommonData.PCK_EXT, true))
                        return false;
                }
            }
            catch (Exception err)
            {
                // Exceptions from the renames are shown to the user and reported as false.
                MessageBox.Show(err.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Renames a template-set page to &lt;type folder name&gt;_dispIndex, moves it within Pages
        /// and renames its folder and package file. The target position comes from the page whose
        /// display number is dispIndex - 1, searched from the first page of the type up to, but not
        /// including, the last one. When no such page is found, the first page of the type is used.
        /// </summary>
        public static bool RenameTSPage(int index, int dispIndex, TemplateSetData tsData, CommonData commonData)
        {
            AlbumPageType type = GetTemplateSetPageType(tsData, index);
            int newDispIndex = dispIndex - 1;
            int newIndex = -1;
            newIndex = FindFirstOfType(tsData, type);

            int lastIndex = FindLastOfType(tsData, type);

            if (newDispIndex > 0)
            {
                for (int i = newIndex; i < lastIndex; i ++)
                {
                    if (GetTemplateSetPageDisplayIndex(i, tsData) == newDispIndex)
                    {
                        newIndex = i;
                        break;
                    }
                }
            }
            
            string typeName = PageFolderName(type);
            
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            string newName = typeName + "_" + dispIndex.ToString();
            string oldName = page.Name;
            string fldName = newName;
            page.Name = newName;

            tsData.Pages.RemoveAt(index);
            tsData.Pages.Insert(newIndex + 1, page);
            
            string tsFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, tsData.Name);
            string oldFolder = Path.Combine(tsFolder, oldName);
            string newFolder = Path.Combine(tsFolder, fldName);
            string oldPck = Path.Combine(newFolder, oldName) + CommonData.PCK_EXT;
            string newPck = Path.Combine(newFolder, fldName) + CommonData.PCK_EXT;
            
            // The package rename uses paths inside the new folder, so it must follow the folder
            // rename.
            if (!FileSupport.RenameDirectory(oldFolder, newFolder, true))
                return false;
            if (!FileSupport.RenameFile(oldPck, newPck, true))
                return false;
            return true;
        }
 
        /// <summary>
        /// Swaps two template-set pages of the same type: their PagesData entries, their names,
        /// their places in Pages and their folders on disk. Pages of different types are refused
        /// with false before anything changes. Names are rebuilt from the display numbers, so page1
        /// takes page2's name and the reverse.
        /// </summary>
        public static bool SwitchTSPagesFolders(int index1, int index2, TemplateSetData tsData, CommonData commonData)
        {
            AlbumPageType type1 = GetTemplateSetPageType(tsData, index1);
            AlbumPageType type2 = GetTemplateSetPageType(tsData, index2);
            if (type1 != type2)
                return false;

            object tmp = commonData.PagesData[index1];
            object tmp2 = commonData.PagesData[index2];
            commonData.PagesData[index1] = tmp2;
            commonData.PagesData[index2] = tmp;

            string typeName = PageFolderName(type1);

            TemplateSetData.Page page1 = (TemplateSetData.Page) tsData.Pages[index1];
            TemplateSetData.Page page2 = (TemplateSetData.Page) tsData.Pages[index2];
            int disp1 = GetTemplateSetPageDisplayIndex(index1, tsData);
            int disp2 = GetTemplateSetPageDisplayIndex(index2, tsData);
            string oldName1 = typeName + "_" + disp1.ToString();
            string oldName2 = typeName + "_" + disp2.ToString();
            page1.Name = oldName2;
            page2.Name = oldName1;
            tsData.Pages[index1] = page2;
            tsData.Pages[index2] = page1;

            string tsFolder = Path.Combine(commonData.ConfigData.TemplateSetFolder, tsData.Name);
            string oldFolder1 = Path.Combine(tsFolder, oldName1);
            string tmpFolder  = Path.Combine(tsFolder, "TMP");
            string oldFolder2 = Path.Combine(tsFolder, oldName2);
            string oldPck1 = Path.Combine(oldFolder1, oldName1) + CommonData.PCK_EXT;
            string newPck1 = Path.Combine(oldFolder1, oldName2) + CommonData.PCK_EXT;
            string oldPck2 = Path.Combine(oldFolder2, oldName2) + CommonData.PCK_EXT;
            string newPck2 = Path.Combine(oldFolder2, oldName1) + CommonData.PCK_EXT;

            // Three-step swap through TMP: folder 1 moves to TMP, folder 2 takes folder 1's name,
            // then TMP takes folder 2's name. Afterwards folder 1 holds the package file named
            // oldName2, which is renamed to oldName1, and likewise in folder 2. A failing step
            // returns false with the earlier steps already done.
            if (!FileSupport.RenameDirectory(oldFolder1, tmpFolder, true))
                return false;
            if (!FileSupport.RenameDirectory(oldFolder2, oldFolder1, true))
                return false;
            if (!FileSupport.RenameDirectory(tmpFolder, oldFolder2, true))
                return false;
            if (!FileSupport.RenameFile(newPck1, oldPck1, true))
                return false;
            if (!FileSupport.RenameFile(newPck2, oldPck2, true))
                return false;

            return true;
        }

        /// <summary>
        /// Album version of the swap. Both pages are saved and released before their folders are
        /// exchanged, then read again from their new places, so the in-memory pages follow their
        /// content. Page names stay with their positions; only the contents and the PagesData
        /// entries move.
        /// </summary>
        public static bool SwitchAlbumPagesFolders(int index1, int index2, CommonData commonData)
        {
            AlbumPageType type1 = GetAlbumPageType(commonData, index1);
            AlbumPageType type2 = GetAlbumPageType(commonData, index2);
            if (type1 != type2)
                return false;

            // PagesData is swapped first; if saving fails below, the two entries are put back.
            object tmp = commonData.PagesData[index1];
            object tmp2 = commonData.PagesData[index2];
            commonData.PagesData[index1] = tmp2;
            commonData.PagesData[index2] = tmp;

            AlbumOrderData.AlbumPage page1 = (AlbumOrderData.AlbumPage)
                    commonData.AlbumOrderData.Pages[index1];
            AlbumOrderData.AlbumPage page2 = (AlbumOrderData.AlbumPage)
                    commonData.AlbumOrderData.Pages[index2];
            int disp1 = GetAlbumPageDisplayIndex(commonData, index1);
            int disp2 = GetAlbumPageDisplayIndex(commonData, index2);

            string orderFolder = Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);
            string oldFolder1 = Path.Combine(orderFolder, page1.Name);
            string tmpFolder  = Path.Combine(orderFolder, "TMP");
            string oldFolder2 = Path.Combine(orderFolder, page2.Name);
            string oldPck1 = Path.Combine(oldFolder1, page1.Name) + CommonData.PCK_EXT;
            string oldPck2 = Path.Combine(oldFolder2, page2.Name) + CommonData.PCK_EXT;
            
            // save both pages before their folders are switched
            try
            {
                PageData p1 = (PageData)tmp;
                PageData p2 = (PageData)tmp2;
                if (p1.TemplateFileSingle != null)
                {
                    string fileName = p1.TemplateFileSingle.GL_PagePath;
                    p1.TemplateFileSingle.SaveTemplate(fileName, string.Empty);
                }
                if (p2.TemplateFileSingle != null)
                {
                    string fileName = p2.TemplateFileSingle.GL_PagePath;
                    p2.TemplateFileSingle.SaveTemplate(fileName, string.Empty);
                    p2.TemplateFileSingle.Clean();
                }
                if (p1.TemplateFileSingle != null)
                    p1.TemplateFileSingle.Clean();
            }
            catch (Exception e)
            {
                // An exception while saving restores the PagesData entries and returns false
                // before any folder has been touched.
                string s = e.Message;
                commonData.PagesData[index1] = tmp;
                commonData.PagesData[index2] = tmp2;
                return false;
            }
            try
            {
                // A TMP folder left from an earlier swap would block the first rename, so it is
                // deleted first.
                if (Directory.Exists(tmpFolder))
                {
                    if (!FileSupport.DeleteDirectory(tmpFolder, true, true))
                        return false;
                }
            }
            catch (Exception ex)
            {
                CultureSupport.ShowMessageBox(
                    "Error in checking folder existence: " + tmpFolder + " : " + ex.Message, 
                    ApplicationTexts.Global.Text(2));
                return false;
            }

            // Trace with pages P1 at index1 and P2 at index2: P1's folder moves to TMP, P2's
            // folder takes P1's name, and TMP takes P2's name. Each folder now holds the other's
            // package file, which is renamed below to match its folder.
            if (!FileSupport.RenameDirectory(oldFolder1, tmpFolder, true))
                return false;
            if (!FileSupport.RenameDirectory(oldFolder2, oldFolder1, true))
                return false;
            if (!FileSupport.RenameDirectory(tmpFolder, oldFolder2, true))
                return false;
            if (!FileSupport.RenameFile(Path.Combine(oldFolder1, page2.Name) + CommonData.PCK_EXT, Path.Combine(
                    oldFolder1, page1.Name) + CommonData.PCK_EXT, true))
                return false;
            if (!FileSupport.RenameFile(Path.Combine(oldFolder2, page1.Name) + CommonData.PCK_EXT, Path.Combine(
                    oldFolder2, page2.Name) + CommonData.PCK_EXT, true))
                return false;

            // the pages, cleaned before the switch, are read again from their new places
            if (((PageData)tmp).TemplateFileSingle != null)
                ((PageData)tmp).TemplateFileSingle.ReadTemplateTextOnly(oldPck2);
            // Each data object reads from the folder its content moved into: tmp, now at index2,
            // reads oldPck2, and tmp2, now at index1, reads oldPck1.
            if (((PageData)tmp2).TemplateFileSingle != null)
                ((PageData)tmp2).TemplateFileSingle.ReadTemplateTextOnly(oldPck1);

            return true;
        }

        /// <summary>
        /// This method check if the path is a UNC path
        /// a path on a disk share is converted to its UNC form
        /// it will return false if it is NOT UNC or is a share that is not a Disk share
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static bool PathToUnc(ref string folder)
        {
            // folder is rewritten only in the disk-share case. A path already in UNC form passes
            // the final check unchanged, and any other path gives false.
            Share share = ShareCollection.PathToShare(folder);
            if (share != null)
            {
                if (share.ShareType != ShareType.Disk)
                {
                    return false;
                }
                folder = ShareCollection.PathToUnc(folder);
            }
            if (folder.Length < 2 || folder.Substring(0,2) != @"\\")
            {
                return false;
            }
            return true;
        }

        public static bool IsPhysicalAlbumUsed(string physicalAlbumName, ArrayList orders)
        {
            for (int i = 0; i < orders.Count; i++)
            {
                AlbumOrderData order = (AlbumOrderData) orders[i];
                // Exact, case-sensitive comparison of the physical album name, checked over every
                // order.
                if (order.PhysicalAlbumName == physicalAlbumName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts stamp and bitmap elements whose Path equals fileName exactly; picture elements
        /// are not counted.
        /// </summary>
        public static int CountImageUsage(TemplateFileSingle tmpl, string fileName)
        {
            int count = 0;
            for (int i = 0; i < tmpl.Elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement) tmpl.Elements[i];
                if (el.Type == TmplFileElement.ElTypes.Stamp)
                {
                    StampInstance stamp = (StampInstance) el;
                    if (stamp.Path == fileName)
                        count ++;
                }
                if (el.Type == TmplFileElement.ElTypes.Bmp)
                {
                    BmpInstance bmp = (BmpInstance) el;
                    if (bmp.Path == fileName)
                        count ++;
                }
            }
            return count;
        }

        /// <summary>
        /// A template set counts as used when any order or any physical album type names it.
        /// </summary>
        public static bool IsTemplateSetUsed(string tsName, ArrayList orders, CommonData commonData)
        {
            for (int i = 0; i < orders.Count; i++)
            {
                AlbumOrderData order = (AlbumOrderData) orders[i];
                if (order.TemplateSetName == tsName)
                {
                    return true;
                }
            }

            for (int i = 0; i < commonData.PhysAlbums.Count; i ++)
            {
                TemplateFileAlbumType phys = (TemplateFileAlbumType) commonData.PhysAlbums[i];
                if (phys.AlbumTypeData.TemplateSetName == tsName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Orders count regardless of album. Only physical album types whose name differs from
        /// physicalAlbumName are counted, so an album type can be checked against its own template
        /// set.
        /// </summary>
        public static bool IsTemplateSetUsedByOtherThan(string tsName, string physicalAlbumName, ArrayList orders, CommonData commonData)
        {
            for (int i = 0; i < orders.Count; i++)
            {
                AlbumOrderData order = (AlbumOrderData) orders[i];
                if (order.TemplateSetName == tsName)
                {
                    return true;
                }
            }

            for (int i = 0; i < commonData.PhysAlbums.Count; i ++)
            {
                TemplateFileAlbumType phys = (TemplateFileAlbumType) commonData.PhysAlbums[i];
                if (phys.AlbumTypeData.TemplateSetName == tsName && phys.AlbumTypeData.Name != physicalAlbumName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps page names to types case-insensitively; page and any unknown name give Middle.
        /// </summary>
        public static AlbumPageType PageNameToPageType(string pageName)
        {
            if (string.Compare(pageName, "page", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.Middle;
            if (string.Compare(pageName, "front_back", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.FirstPageBack;
            if (string.Compare(pageName, "back_back", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.LastPageBack;
            if (string.Compare(pageName, "covers", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.SpreadCover;
            if (string.Compare(pageName, "first", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.SpreadFirst;
            if (string.Compare(pageName, "last", true, CultureInfo.InvariantCulture) == 0)
                return AlbumPageType.SpreadLast;
            return AlbumPageType.Middle;
        }

        public static string PageFolderName(AlbumPageType pageType)
        {
            return AlbumOrderData.PageFolderName(pageType);
        }

        /// <summary>
        /// True when no other page in the set shares the type of page index, as with a set's only
        /// cover page.
        /// </summary>
        public static bool SingleFromType(TemplateSetData tsData, int index)
        {
            TemplateSetData.Page page = (TemplateSetData.Page) tsData.Pages[index];
            AlbumPageType type = page.PageType;
            for (int i = 0; i < tsData.Pages.Count; i ++)
            {
                if (index == i)
                    continue;
                TemplateSetData.Page tmpPage = (TemplateSetData.Page)tsData.Pages[i];
                if (tmpPage.PageType == type)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Counts picture elements over every page of an order by reading each page's package file
        /// into one TemplateFileSingle in turn. Empty picture slots are counted too.
        /// </summary>
        public static int PictureNumber(CommonData commonData, AlbumOrderData order)
        {
            int picture_number = 0;

            TemplateFileSingle templatefile = new TemplateFileSingle();
            for (int i = 0; i < order.Pages.Count; i++)
            {
                string pckPath = GetPckPath(order, commonData, i);
                templatefile.ReadTemplate(pckPath);

                for (int e = 0; e < templatefile.Elements.Count; e++)
                {
                    TmplFileElement el = (TmplFileElement) templatefile.Elements[e];
                    if (el.Type == TmplFileElement.ElTypes.Pic)
                        picture_number ++;
                }                
            }
            return picture_number;
        }

        private static ArrayList GetReadonlyElements( TemplateFileSingle tmpl)
        {
            ArrayList common = new ArrayList();

            foreach (TmplFileElement element in tmpl.Elements)
            {
                if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
                {
                    common.Add(element);
                }
            }
            return common;
        }

        public static void BringToFrontReadonlyElemets(TemplateFileSingle tmpl)
        {
            // Moves the elements whose indices TemplateVisualEditor.GetReadonlyElementIndices
            // returns to the front of the drawing order.
            TemplateVisualEditor.SendToFront(tmpl.Elements, TemplateVisualEditor.GetReadonlyElementIndices(tmpl.Elements));
        }

        public static void SendToBack(TemplateFileSingle tmpl, TmplFileElement element)
        {
            // This and the three z-order helpers after it pass the element's position in
            // tmpl.Elements to TemplateVisualEditor.
            TemplateVisualEditor.SendToBack(tmpl.Elements, new int[] { tmpl.Elements.IndexOf(element) });
        }

        public static void BringToFront(TemplateFileSingle tmpl, TmplFileElement element)
        {
            TemplateVisualEditor.SendToFront(tmpl.Elements, new int[] { tmpl.Elements.IndexOf(element) });
        }

        public static void MoveBackward(TemplateFileSingle tmpl, TmplFileElement element)
        {
            TemplateVisualEditor.MoveBackward(tmpl.Elements, tmpl.Elements.IndexOf(element));
        }

        public static void MoveForward(TemplateFileSingle tmpl, TmplFileElement element)
        {
            TemplateVisualEditor.MoveForward(tmpl.Elements, tmpl.Elements.IndexOf(element));
        }

        /// <summary>
        /// Loads the picture, rotates it by the requested angle rounded to a quarter turn, and
        /// saves it back over the same file as JPEG at jpegQuality. The rotated bitmap is returned,
        /// and the caller must dispose it. With 0 degrees the picture is returned unchanged and not
        /// saved. On any error the exception is shown and null is returned.
        /// </summary>
        public static Image RotatePictureOnDisk90(string pictureFilename, int degrees, int jpegQuality)
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = AlbumOrderLoader.LoadImage(pictureFilename);
                // Rounds to the nearest quarter turn. For 100, 100/90 = 1.11, plus 0.5 is 1.61,
                // truncated to 1, giving 90. For 135, 1.5 + 0.5 = 2, giving 180.
                degrees = (((int)(((degrees % 360) / 90.0) + 0.5)) * 90);
                switch (degrees)
                {
                    case 0:
                        break;
                    case 90:
                        bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        AlbumOrderLoader.SaveImageAsJpeg(bitmap, pictureFilename, pictureFilename, jpegQuality);
                        break;
                    case 180:
                        bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        AlbumOrderLoader.SaveImageAsJpeg(bitmap, pictureFilename, pictureFilename, jpegQuality);
                        break;
                    case 270:
                        bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        AlbumOrderLoader.SaveImageAsJpeg(bitmap, pictureFilename, pictureFilename, jpegQuality);
                        break;
                }
            }
            catch (Exception error)
            {
                OnException(error);
                bitmap = null;
            }

            return bitmap;
        }
        
        /// <summary>
        /// Rotates the full-size picture in the order's pictures folder, then its thumbnail in the
        /// thumbs folder, both named fileName. If the full-size rotation fails, null is returned
        /// and the thumbnail is left alone. The full-size bitmap is disposed, and the thumbnail
        /// bitmap is returned to the caller.
        /// </summary>
        public static Image RotateAlbumImage(string baseFolder, string orderNumber, string fileName, int degrees, int jpegQuality)
        {
            // build the folders path
            string thumbsFolder = FileAlbumOrder.GetAlbumThumbsFolder(baseFolder, orderNumber);
            string picturesFolder = FileAlbumOrder.GetAlbumPicturesFolder(baseFolder, orderNumber);

            // build the full path to the images
            string thumbsFileName = Path.Combine(thumbsFolder, fileName);
            string picturesFileName = Path.Combine(picturesFolder, fileName);

            // rotate and save the pictures            
            Image rotatedBitmap = RotatePictureOnDisk90(picturesFileName, degrees, jpegQuality);
            if (rotatedBitmap == null)
                return null;
            rotatedBitmap.Dispose();
            return RotatePictureOnDisk90(thumbsFileName, degrees, jpegQuality);            
        }

        private static Bitmap RunImageCorrection(Bitmap bitmap, Form form)
        {
            Bitmap result = null;

            try
            {
                if (form != null)
                {
                    Type type = form.GetType();

                    PropertyInfo property = null;

                    if ((property = form.GetType().GetProperty("ProcessedImage")) != null)
                    {
                        property.SetValue(form, bitmap, null);
                        form.TopLevel = true;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            result = (Bitmap)property.GetValue(form, null);
                        }

                        MethodInfo method = null;

                        if ((method = type.GetMethod("Clean")) != null)
                        {
                            method.Invoke(form, null);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                result = null;
                OnException(error);
            }

            return result;
        }

        public static Bitmap RunFixRedEye(Bitmap bitmap)
        {
            return null;
        }

        public static Bitmap RunImageColorCorrection(Bitmap bitmap)
        {
            return null;
        }

        /// <summary>
        /// Opens the file with whatever program the shell associates with it. The result reflects
        /// only that the path was non-empty and existed.
        /// </summary>
        public static bool ShowHtml(string htmlFile)
        {
            bool bret = false;
            if (bret = (!string.IsNullOrEmpty(htmlFile) && File.Exists(htmlFile)))
            {
                Win32Api.Shell.ShellExecuteW(IntPtr.Zero,
                            "open",
                            htmlFile,
                            null,
                            null,
                            (int)ShowWindowEnum.SW_SHOWNORMAL);
            }
            return bret;
        }

        /// <summary>
        /// Fills a ReportWriter from the settings and the given order, runs it, and returns the
        /// path of the written report. When the report fails, LastError is shown and an empty
        /// string is returned. Lab users get the database connection and the end customer read from
        /// the database; other users get the customer stored in commonData.
        /// </summary>
        public static string CreateReport(CommonData commonData, AlbumOrderData albumOrderData)
        {
            ReportWriter rw = new ReportWriter();
            rw.Connection = commonData.IsLabUser ? commonData.DataBase.Handle : null;
            rw.ResourcesFolder = commonData.ResourcesFolder;
            rw.Currency = commonData.ConfigData.Currency;
            rw.PriceFile = commonData.Prices;
            if (commonData.IsLabUser)
                rw.CustomerData = new AlbumMakerEndCustomerData(new DBContact(commonData.DataBase.Handle).ReadDynamicCustomer(commonData.AlbumOrderData.OrderData.EndCustomerId));
            else
                rw.CustomerData = commonData.CustomerData;
            rw.PhotoLabData = commonData.PhotoLab;
            rw.AlbumOrderData = albumOrderData;
            rw.AlbumTypeData = commonData.AlbumData.AlbumTypeData;
            rw.AlbumOrdersBaseFolder = commonData.LocalConfig.BaseFolder;
            rw.AlbumTypesBaseFolder = commonData.ConfigData.AlbumFolder;
            rw.DisplayPrices = !commonData.LocalConfig.HidePrice;
            // The customer is shown to lab users, and to other users unless the SDK workflow is
            // on.
            rw.DisplayCustomer = commonData.IsLabUser || !commonData.LocalConfig.SdkWorkflow;

            rw.DisplayTaxes = commonData.LocalConfig.CalcutateTaxes;
			        // Finishing is shown when the order has finishings, otherwise when the album
			        // type offers any finishing method.
			        if (albumOrderData.Finishings != null ? albumOrderData.Finishings.Count > 0 : false)
            {
                rw.DisplayFinishing = true;
            }
            else
            {
                rw.DisplayFinishing = commonData.AlbumData.AlbumTypeData.FinishingMethods.Count > 0;
            }
            rw.DisplayColorCorrection = commonData.LocalConfig.DisplayColorCorrection;

			// The shipment price is narrowed in three steps: shipment must be allowed, the price
			// must not be hidden, and the order must include shipment.
			rw.DisplayShipmentPrice = commonData.LocalConfig.AllowOrderShipment;
            if (rw.DisplayShipmentPrice)
                rw.DisplayShipmentPrice = !(commonData.LocalConfig.HideShipmentPrice);
			if (rw.DisplayShipmentPrice)
                rw.DisplayShipmentPrice = commonData.AlbumData.AlbumOrderData.Shipment;

            bool bret = false;

            if (!(bret = rw.CreatReport()))
            {
                if (!string.IsNullOrEmpty(rw.LastError))
                    CultureSupport.ShowMessageBox(rw.LastError);
            }

            return bret ? rw.AlbumReportPath : string.Empty;
        }

        public static string CreateReport(CommonData commonData)
        {
            return CreateReport(commonData, commonData.AlbumOrderData);
        }

        /// <summary>
        /// Creates pageFolder and fills it with a copy of every file next to templatePckFile,
        /// overwriting existing files. A file with the package extension is copied to pagePck
        /// instead of its own name, and the sample picture is left out. A missing template package
        /// or a failed copy shows a message and returns false, leaving the files copied so far in
        /// place.
        /// </summary>
        public static bool CreatePageFolder(string templatePckFile, string pagePck, string pageName,
            string pageFolder, AlbumPageType pageType)
        {
            if (!FileSupport.CreateDirectory(pageFolder, true))
                return false;

            if (!File.Exists(templatePckFile))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10005), ApplicationTexts.Global.Text(2));
                return false;
            }

            string dirName = Path.GetDirectoryName(templatePckFile);
            string[] files = Directory.GetFiles(dirName);
            
            for (int i = 0; i < files.Length; i ++)
            {
                string dstFile = Path.Combine(pageFolder, Path.GetFileName(files[i]));

                // the template's pck file is copied as the page's pck file
                if (string.Compare(Path.GetExtension(files[i]), CommonData.PCK_EXT, true, CultureInfo.InvariantCulture) == 0)
                   dstFile = pagePck;

                // the sample picture is not copied to the page folder
                if (string.Compare(Path.GetFileName(files[i]).ToLower(), SAMPLE_FILE_NAME.ToLower(), true, CultureInfo.InvariantCulture) == 0)
                {
                }
                else
                {
                    try
                    {
                        File.Copy(files[i], dstFile, true);
                    }
                    catch (Exception err)
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10006)
                            + err.Message, ApplicationTexts.Global.Text(2));
                        return false;
                    }
                }
            }
            return true;
        }

        public static void ClearImageRotationFromPage(CommonData commonData, string fileName, int page)
        {
            // Clears rotation for fileName on one page, using the template that
            // commonData.PageTemplate returns for it.
            ClearImageRotationTemplateFile(commonData.PageTemplate(page), fileName);
        }

        /// <summary>
        /// Removes every Rotate and ManualCrop action from each picture whose FileName equals
        /// fileName, ignoring case; actions of other types stay. The loop walks backwards so
        /// RemoveAt does not shift entries not yet visited.
        /// </summary>
        public static void ClearImageRotationTemplateFile(TemplateFileSingle templateFileSingle, string fileName)
        {
            foreach (TmplFileElement el in templateFileSingle.Elements)
            {
                // this is a picture:
                if (el as PicInstance != null)
                {
                    // get the picture on the template:
                    PicInstance picInstance = el as PicInstance;

                    // see that the item needs to be counted for rotation:
                    if (!string.IsNullOrEmpty(picInstance.FileName) &&
                        string.Compare(picInstance.FileName, fileName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // remove the picInstance rotation:
                        for (int i = picInstance.Actions.Count - 1; i >= 0; i--)
                        {
                            string action = picInstance.Actions[i];
                            if (ImageAction.GetActionType(action) == "Rotate")
                                picInstance.Actions.RemoveAt(i);

                            // also the manual crop:
                            if (ImageAction.GetActionType(action) == "ManualCrop")
                                picInstance.Actions.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a UTF-16 text file and joins its lines with CRLF, without a trailing line break. A
        /// missing file and a read error both give an empty string, so an empty result does not say
        /// which happened. For example, "a" written by WriteTextToFile reads back as "a".
        /// </summary>
        public static string ReadTextFromFile(string fileName)
        {
            string error = "";
            string text = "";
            try
            {
                if (!File.Exists(fileName))
                {
                    return "";
                }
                StreamReader sr = new StreamReader(fileName, Encoding.Unicode);

                string s;
                while ((s = sr.ReadLine()) != null)
                {
                    if (text != "")
                        text += "\r\n";
                    text += s;
                }
                sr.Close();
            }
            catch (Exception err)
            {
                error = err.Message;
                return "";
            }
            return text;
        }

        /// <summary>
        /// Writes text as UTF-16, replacing any existing file. WriteLine adds a line break at the
        /// end, which ReadTextFromFile drops again. Returns false on any exception.
        /// </summary>
        public static bool WriteTextToFile(string fileName, string text)
        {
            string error = "";
            try
            {
                StreamWriter sw = new StreamWriter(fileName, false, Encoding.Unicode);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception err)
            {
                error = err.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Number part of a page name of the form &lt;type folder name&gt;_&lt;n&gt;. The result is
        /// -1 when the rest is not an integer, as with a name that belongs to another type.
        /// </summary>
        public static int ExtractIndexFromPageName(AlbumPageType pageType, string name)
        {
            string typeName = PageFolderName(pageType);
            string nameOnly = name.Replace(typeName + "_", "");
            try
            {
                return Convert.ToInt32(nameOnly);
            }
            catch
            {
                return -1;
            }
        }

        public static int AlbumMiddlePagesNumber(CommonData commonData)
        {
            return AlbumOrderData.CalcMiddlePagesNumber(commonData.AlbumOrderData, commonData.AlbumData.AlbumTypeData);
        }

        /// <summary>
        /// An album with no pages is valid. Otherwise the only check is that the template set and
        /// the album type use the same binding; a mismatch returns false with a localized message
        /// in errorMsg.
        /// </summary>
        public static bool ValidateAlbum(CommonData commonData, ref string errorMsg)
        {
            errorMsg = string.Empty;

            if (commonData.AlbumData.PagesData.Count == 0)
                return true;

            PageData pageData = commonData.AlbumData.FirstMiddlePage >= 0 ?
                (PageData) commonData.AlbumData.PagesData[commonData.AlbumData.FirstMiddlePage] : null;
            TemplateFileSingle tmpl = pageData != null ? pageData.TemplateFileSingle : null;
            
            if (commonData.AlbumData.TemplateSetData.BindingMethod != commonData.AlbumData.AlbumTypeData.BindingMethod)
            {
                errorMsg = ApplicationTexts.Global.Text(10953);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks that the album type's template set can be read and has at least one page for each
        /// type BuildAlbumStructure lists. Middle pages must hold at least one picture slot, and
        /// SpreadCover pages must match the printed cover size within 0.001 in both dimensions;
        /// other types only need to exist. The first type without such a page gives false.
        /// </summary>
        public static bool ValidatePhysicalAlbum(AlbumTypeData physAlbum, CommonData commonData)
        {
            FileTemplateSet tmplSet = new FileTemplateSet();
            if (!tmplSet.ReadTemplateSet(commonData.ConfigData.TemplateSetFolder, physAlbum.TemplateSetName))
                return false;
            ArrayList albumStructure = BuildAlbumStructure(physAlbum);
            for (int i = 0; i < albumStructure.Count; i ++)
            {
                AlbumPageType type = (AlbumPageType) albumStructure[i];
                int j;
                for (j = 0; j < tmplSet.TemplateSet.Pages.Count; j ++)
                {
                    TemplateSetData.Page page = (TemplateSetData.Page) tmplSet.TemplateSet.Pages[j];
                    if (page.PageType == type)
                    {
                        if (type == AlbumPageType.Middle)
                        {
                            if (page.LandscapeCount + page.PortraitCount > 0)
                                break;
                        }
                        else if (type == AlbumPageType.SpreadCover)
                        {
                            double diffX = Math.Abs(page.SizeX - physAlbum.PrintedCoverSizeX);
                            double diffY = Math.Abs(page.SizeY - physAlbum.PrintedCoverSizeY);

                            if (diffX < 0.001 && diffY < 0.001)
                                break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // The inner loop reaching Count means no page broke out of it, so no page fits
                // this type.
                if (j == tmplSet.TemplateSet.Pages.Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the page at pageIndex holds a picture slot with no file. Out-of-range indices
        /// and pages without a loaded template give false.
        /// </summary>
        public static bool PageHasEmptyPictures(CommonData commonData, int pageIndex)
        {
            bool bret = false;

            if (pageIndex >= 0 && pageIndex < commonData.PagesData.Count)
            {
                if (commonData.PagesData[pageIndex] is PageData)
                {
                    if ((commonData.PagesData[pageIndex] as PageData).TemplateFileSingle != null)
                    {
                        ArrayList list = (commonData.PagesData[pageIndex] as PageData).TemplateFileSingle.Elements;

                        foreach (TmplFileElement item in list)
                        {
                            if (item is PicInstance)
                            {
                                if (string.IsNullOrEmpty((item as PicInstance).FileName))
                                {
                                    bret = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return bret;
        }

        /// <summary>
        /// Adds the bare file names of the page's pictures to pictures, skipping empty slots and
        /// names already present. Contains compares case-sensitively, so photo.jpg and Photo.jpg
        /// are both added.
        /// </summary>
        public static void CollectPictures(CommonData commonData, int pageIndex, List<string> pictures)
        {
            if (pageIndex >= 0 && pageIndex < commonData.PagesData.Count)
            {
                if (commonData.PagesData[pageIndex] is PageData)
                {
                    if ((commonData.PagesData[pageIndex] as PageData).TemplateFileSingle != null)
                    {
                        ArrayList list = (commonData.PagesData[pageIndex] as PageData).TemplateFileSingle.Elements;

                        string fileName;
                        foreach (TmplFileElement item in list)
                        {
                            if (item is PicInstance)
                            {
                                fileName = (item as PicInstance).FileName;
                                if (!string.IsNullOrEmpty(fileName))
                                {
                                    fileName = Path.GetFileName(fileName);
                                    if (!pictures.Contains(fileName))
                                        pictures.Add(fileName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects over all pages, skipping the cover when the album has an external cover. Pages
        /// are walked by PagesData.Count while their types are read from AlbumOrderData.Pages at
        /// the same index, so that list needs at least as many entries.
        /// </summary>
        public static void CollectPictures(CommonData commonData, List<string> pictures)
        {
            for (int i = 0; i < commonData.PagesData.Count; i++)
            {
                if (IsAlbumCover(((AlbumOrderData.AlbumPage)commonData.AlbumOrderData.Pages[i]).PageType) &&
                    IsExternalCoverAlbum(commonData.AlbumData))
                {
                    continue;
                }
                CollectPictures(commonData, i, pictures);    
            }
        }
        
        /// <summary>
        /// Adds, by bare file name and without duplicates, each used picture that is missing from
        /// the order's pictures folder.
        /// </summary>
        public static void CollectMissedPictures(CommonData commonData, List<string> missedPictures)
        {
            string picFolder = FileAlbumOrder.GetAlbumPicturesFolder(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);

            List<string> pictures = new List<string>();
            CollectPictures(commonData, pictures);

            for (int i = 0; i < pictures.Count; i++)
            {
                if (!File.Exists(Path.Combine(picFolder, pictures[i])))
                {
                    if (!missedPictures.Contains(pictures[i]))
                    {
                        missedPictures.Add(pictures[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Index of the first page with an empty picture slot, skipping the cover of an
        /// external-cover album, or -1 when there is none.
        /// </summary>
        public static int GetFirstPageWithEmptyPictures(CommonData commonData)
        {
            for (int i = 0; i < commonData.PagesData.Count; i ++)
            {
                if (IsAlbumCover(((AlbumOrderData.AlbumPage) commonData.AlbumOrderData.Pages[i]).PageType) &&
                    IsExternalCoverAlbum(commonData.AlbumData))
                {
                    continue;
                }
                if (PageHasEmptyPictures(commonData, i))
                {
                    return i;
                }
            }
            return -1;
        }

        public static AlbumCoverData GetExternalAlbumCoverData(AlbumCommonData albumData)
        {
            return AlbumOrderData.GetExternalAlbumCoverData(albumData.AlbumOrderData, albumData.AlbumTypeData);
        }

        public static bool IsExternalCoverAlbum(AlbumCommonData albumData)
        {
            // An album has an external cover when AlbumOrderData returns cover data for it.
            return GetExternalAlbumCoverData(albumData) != null;
        }

        public static string GetTemplateSetTypeDisplayName(CommonData commonData)
        {
            TemplateSetData.Page page =
                (TemplateSetData.Page)commonData.TemplateSetData.FileTemplateSet.TemplateSet.Pages[commonData.Page1];

            return GetTemplateSetTypeDisplayName(page, commonData.Page1);
        }

        /// <summary>
        /// Builds a label from the page type's localized text, looked up at 10610 plus the enum
        /// value, and the number after the last underscore of the page name. A name ending in _4
        /// gives a label ending in 4. A name without an underscore, or whose last part is not
        /// numeric, uses index instead.
        /// </summary>
        public static string GetTemplateSetTypeDisplayName(TemplateSetData.Page p, int index)
        {
            string name = p.Name;

            string typeName = ApplicationTexts.Global.Text(10610 + (int)p.PageType);

            string[] parts = name.Split('_');
            if (parts.Length < 2)
                return typeName + " " + index.ToString();

            int parts_index = parts.Length - 1;
            string nameOnly = parts[parts_index];
            int number = index;
            
            try
            {
                number = Convert.ToInt32(nameOnly);
            }
            catch
            {
                number = index;
            }

            return typeName + " " + number.ToString();
        }

        /// <summary>
        /// Decides whether a page may have more than one background. Covers allow it for
        /// saddle-stitch products and for multi-part covers. Middle, SpreadFirst and SpreadLast
        /// pages allow it only with spread binding, and every other type never does.
        /// </summary>
        public static bool AllowMultipleBackground(AlbumTypeData albumTypeData, AlbumPageType pageType)
        {
            bool bret = false;

            if (pageType == AlbumPageType.SpreadCover)
            {
                // TALRONOR-462 - allow to set background for the first cover pages
                if (albumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch)
                {
                    bret = true;
                }
                else if (albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                {
                    bret = true;
                }
                else
                {
                    bret = false;
                }
            }
            else if (pageType == AlbumPageType.Middle
                    || pageType == AlbumPageType.SpreadFirst
                        || pageType == AlbumPageType.SpreadLast)
            {
                 bret = albumTypeData.BindingMethod == BindingMethodTypes.Spread;
            }
            else
            {
                bret = false;
            }

            return bret;
        }

        public static bool AllowMultipleBackground(CommonData commonData)
        {
            // Only the album view can allow multiple backgrounds; template sets and other views
            // always give false.
            if (commonData.DisplayType == DisplayTypes.Album)
            {
                return AllowMultipleBackground(commonData.AlbumData.AlbumTypeData, GetAlbumPageType(commonData, commonData.Page1));
            }
            else if (commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same table as AllowMultipleBackground, except that a multi-part cover does not allow a
        /// left-right layout; only saddle-stitch covers do.
        /// </summary>
        public static bool AllowLeftRightLayout(AlbumTypeData albumTypeData, AlbumPageType pageType)
        {
            bool bret = false;

            if (pageType == AlbumPageType.SpreadCover)
            {
                if (albumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch)
                {
                    bret = true;
                }
                else if (albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                {
                    bret = false;
                }
                else
                {
                    bret = false;
                }
            }
            else if (pageType == AlbumPageType.Middle
                    || pageType == AlbumPageType.SpreadFirst
                        || pageType == AlbumPageType.SpreadLast)
            {
                bret = albumTypeData.BindingMethod == BindingMethodTypes.Spread;
            }
            else
            {
                bret = false;
            }


            return bret;
        }

        public static bool AllowLeftRightLayout(CommonData commonData)
        {
            // Unlike AllowMultipleBackground(CommonData), this reads the album page type without
            // checking DisplayType.
            return AllowLeftRightLayout(commonData.AlbumData.AlbumTypeData, GetAlbumPageType(commonData, commonData.Page1));
        }
		
		/// <summary>
		/// Only a SpreadCover of a multi-part cover type allows a multi-part layout.
		/// </summary>
		public static bool AllowMultiPartLayout(AlbumTypeData albumTypeData, AlbumPageType pageType)
        {
            bool bret = false;

            if (pageType == AlbumPageType.SpreadCover)
            {
                if (albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                {
                    bret = true;
                }
            }
            return bret;
        }

		public static bool AllowMultiPartLayout(CommonData commonData)
        {
            return AllowMultiPartLayout(commonData.AlbumData.AlbumTypeData, GetAlbumPageType(commonData, commonData.Page1));
        }

        public static string GetAlbumPageName(CommonData commonData, int index)
        {
            return AlbumOrderData.GetAlbumPageName(commonData.AlbumOrderData, commonData.AlbumData.AlbumTypeData, index);
        }

        public static string GetDisplayLabel(CommonData commonData, int index)
        {
            // Picks the album or template-set label from DisplayType; other views give an empty
            // string.
            if (commonData.DisplayType == DisplayTypes.Album)
                return GetAlbumDisplayLabel(commonData, index);

            if (commonData.DisplayType == DisplayTypes.TemplateSet)
                return GetTemplateSetDisplayLabel(commonData, index);

            return "";
        }

        /// <summary>
        /// Middle and inside-cover pages get the page name, a localized joining text and the number
        /// of middle pages; other pages get the name alone.
        /// </summary>
        public static string GetAlbumDisplayLabel(CommonData commonData, int index)
        {
            AlbumPageType type = GetAlbumPageType(commonData, index);
            int tanah = AlbumMiddlePagesNumber(commonData);
            string name = GetAlbumPageName(commonData, index);
            switch (type)
            {
                case AlbumPageType.Middle:
                case AlbumPageType.SpreadFirst:
                case AlbumPageType.SpreadLast:
                    return name + " " + ApplicationTexts.Global.Text(10528) + " " + tanah.ToString();
            }
            return name;
        }

        /// <summary>
        /// Label with a 1-based position and the page count: index 2 in a 5-page set gives the
        /// label text, 3, the joining text and 5.
        /// </summary>
        public static string GetTemplateSetDisplayLabel(CommonData commonData, int index)
        {
            TemplateSetData.Page page =
                    (TemplateSetData.Page)commonData.FileTemplateSet.TemplateSet.Pages[index];
            string label = ApplicationTexts.Global.Text(10611);
            int page_num = index + 1;
            return label + " " + page_num.ToString() + " " + ApplicationTexts.Global.Text(
                    10528) + " " +
                    commonData.FileTemplateSet.TemplateSet.Pages.Count.ToString();
        }

        /// <summary>
        /// Page number counted from the first middle page. With FirstMiddlePage 2, index 4 gives 3
        /// and index 2 gives 1, while pages before it give 0 or less. With no middle page, the
        /// result is index + 1.
        /// </summary>
        public static int GetAlbumPageDisplayIndex(CommonData commonData, int index)
        {
            if (commonData.AlbumData.FirstMiddlePage < 0)            
                return index + 1;
            return index - commonData.AlbumData.FirstMiddlePage + 1;
        }

        /// <summary>
        /// Draws a preview of an external cover: the cover picture from the album type's folder,
        /// scaled into a box, then the material, colour and cover price, then a caption. The
        /// picture goes on the right for left-to-right albums and on the left for right-to-left
        /// ones, with the text mirrored to match. Errors go only to debug output, and the bitmap is
        /// returned as drawn so far, or null if it was never created.
        /// </summary>
        public static Bitmap CreateExternalCoverPreview(CommonData commonData, AlbumCoverData coverData)
        {
            Bitmap bmp = null;
            try
            {
                // Preparing image to generate the preview.
                string bckPicFileName = string.Empty;
                FileStream fs;
                if (File.Exists(bckPicFileName))
                {
                    fs = new FileStream(bckPicFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    bmp = new Bitmap(fs);
                    fs.Close();
                }
                else
                {
                    // When the background file is absent, a blank bitmap of the preview size is
                    // used.
                    bmp = new Bitmap(EXTERLAL_COVER_PREVIEW_WIDTH, EXTERLAL_COVER_PREVIEW_HEIGHT);
                }

                Graphics gr = Graphics.FromImage(bmp);

                // Inserting cover picture in the preview.
                int thumbY = 0;
                int thumbX = 0;

                string picFileName = Path.Combine(Path.Combine(commonData.ConfigData.AlbumFolder,
                    commonData.AlbumData.AlbumTypeData.Name), coverData.PictureFileName);
                if (File.Exists(picFileName))
                {
                    fs = new FileStream(picFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    Bitmap picBmp = new Bitmap(fs);

                    int dx = 0;
                    int dy = 0;

                    // Fits the picture in the 200 by 200 box while keeping its ratio, sizing by
                    // width first and then by height if the result is too tall. A 300 by 200
                    // picture gives 200 by 133. A 200 by 400 picture first gives 200 by 400, then
                    // 100 by 200.
                    double ratio = (double)picBmp.Width / (double)picBmp.Height;

                    dx = EXTERLAL_COVER_THUMBNAIL_WIDTH;
                    dy = (int)(dx/ratio + 0.5);
                    if (dy > EXTERLAL_COVER_THUMBNAIL_HEIGHT)
                    {
                        dy = EXTERLAL_COVER_THUMBNAIL_HEIGHT;
                        dx = (int)(ratio*dy + 0.5);
                    }

                    // Centres the picture horizontally inside the box. For right-to-left albums
                    // the box starts 75 from the left; otherwise it ends 75 from the right. So on
                    // a 636-wide preview, a 100-wide picture sits at 636 - 75 - 200 + 50 = 411.
                    if (commonData.AlbumData.AlbumTypeData.RightToLeft)
                    {
                        thumbX = EXTERLAL_COVER_THUMBNAIL_RIGHT + (EXTERLAL_COVER_THUMBNAIL_WIDTH - dx)/2;
                    }
                    else
                    {
                        thumbX = bmp.Width - EXTERLAL_COVER_THUMBNAIL_RIGHT - EXTERLAL_COVER_THUMBNAIL_WIDTH +
                                (EXTERLAL_COVER_THUMBNAIL_WIDTH - dx)/2;
                    }
                    // Centres the picture vertically in the box, which starts at 100; a 133-high
                    // picture sits at 100 + 33 = 133.
                    thumbY = EXTERLAL_COVER_THUMBNAIL_CY + (EXTERLAL_COVER_THUMBNAIL_HEIGHT - dy)/2;

                    gr.DrawImage(picBmp, thumbX, thumbY, dx, dy);
                    picBmp.Dispose();
                    fs.Close();
                }
                else
                {
                    // Without the cover picture, the whole preview is cleared to light grey over
                    // any background.
                    gr.Clear(Color.LightGray);
                }

                // Draw the material and color sentences on the preview
                string s = ApplicationTexts.Global.Text(10032) + ": " + coverData.Material +
                    "\n\n" + ApplicationTexts.Global.Text(10034) +
                    ": " + coverData.Color;

            // add the price:
            s += "\n\n" + ApplicationTexts.Global.Text(10534) + ": " +
                commonData.GetPriceWithCurrency(
                    OrderPriceData.GetCoverPrice(
                    OrderPriceData.GetAlbumPriceData(commonData.Prices, commonData.AlbumOrderData.PhysicalAlbumName, commonData.CustomerData.Number),
                    coverData.Material, coverData.Color));

                // The text block is measured so its width can align it to the right edge for
                // right-to-left albums.
                Font font = new Font("Arial", 16, FontStyle.Bold);
                Brush blueBrush = Brushes.DarkBlue;
                SizeF size = gr.MeasureString(s, font);
                RectangleF rect = new RectangleF(
                    commonData.AlbumData.AlbumTypeData.RightToLeft ? bmp.Width - 
                    EXTERLAL_COVER_TEXT_LEFT - size.Width : EXTERLAL_COVER_TEXT_LEFT, EXTERLAL_COVER_TEXT_CY, size.Width, size.Height);
                StringFormat strF = new StringFormat(commonData.AlbumData.AlbumTypeData.RightToLeft ?
                    StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoClip : StringFormatFlags.NoClip);

                gr.DrawString(s, font, blueBrush, rect, strF);

                // Draw the title

                s = ApplicationTexts.Global.Text(10555);
                // The text font is released before a larger font is created for the caption.
                font.Dispose();
                font = new Font("Arial", 20, FontStyle.Bold);
                size = gr.MeasureString(s, font);
                rect = new RectangleF(commonData.AlbumData.AlbumTypeData.RightToLeft ? bmp.Width -
                    EXTERLAL_COVER_CAPTION_LEFT -
                    size.Width : EXTERLAL_COVER_CAPTION_LEFT, EXTERLAL_COVER_CAPTION_CY, size.Width, size.Height);
                gr.DrawString(s, font, blueBrush, rect, strF);
                font.Dispose();
                strF.Dispose();
                gr.Dispose();
            }
            catch (Exception excep)
            {
                Debug.WriteLine(excep.Message);
            }
            return bmp;
        }
        
        /// <summary>
        /// False when the file name starts with a dot, such as .jpg, or when the path cannot be
        /// parsed. A name without any dot passes, since IndexOf then gives -1.
        /// </summary>
        public static bool CheckImageFileName(string fileName)
        {
            bool bret = false;
            try
            {
                bret = Path.GetFileName(fileName).IndexOf('.') != 0;
            }
            catch
            {
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Initialises the protection object, reads its option string and checks for the album
        /// module. Each stage runs only when the previous one succeeded, and the result is that of
        /// the last stage run. allowExternalAlbums is set only when the module is found, to true
        /// when its counter is above zero; otherwise it is left unchanged.
        /// </summary>
        public static bool InitHaspData(ref bool allowExternalAlbums)
        {
            bool bret = false;
            Hasp haspProtection = new Hasp();
            if (bret = haspProtection.Initialize())
            {
                string options = string.Empty;
                int counter = 0;
                if (bret = haspProtection.ReadOptions(ref options))
                {
                    if (bret = Hasp.HasAlbumMakerModule(options, ref counter))
                    {
                        allowExternalAlbums = counter > 0;
                    }
                }
            }
            return bret;
        }

        /// <summary>
        /// Shows the shared colour dialog, creating it centred and in simple mode on first use.
        /// color changes only when the user confirms.
        /// </summary>
        public static bool SelectColor(ref Color color)
        {
            bool bret = false;
            if (m_colorSelectionDlg == null)
            {
                m_colorSelectionDlg = new ColorSelectionDlg();
                m_colorSelectionDlg.StartPosition = FormStartPosition.CenterScreen;
                m_colorSelectionDlg.ShowAdvancedMode = false;
            }
            lock (m_colorSelectionDlg)
            {
                if (bret = m_colorSelectionDlg.ShowDialog() == DialogResult.OK)
                {
                    color = m_colorSelectionDlg.SelectedColor;
                }
            }
            return bret;
        }

        /// <summary>
        /// Inserts item into list unless an equal string, ignoring case, is already there; empty
        /// strings are skipped. The list is sorted before the search because BinarySearch needs
        /// sorted input, and sorted again after the append so it stays sorted. For example, adding
        /// Photo.JPG to a list holding photo.jpg changes nothing.
        /// </summary>
        private static void AddUniqItemToSortedList(ArrayList list, string item)
        {
            if (item != string.Empty)
            {
                list.Sort(_caseInsensitiveComparer);
                if (list.BinarySearch(item, _caseInsensitiveComparer) < 0)
                {
                    list.Add(item);
                    list.Sort(_caseInsensitiveComparer);
                }
            }
        }

        /// <summary>
        /// Appends to templateImages every image a page uses: the background picture, the pictures
        /// of a multiple background, and the picture elements. With asUnique each name is inserted
        /// once, ignoring case, and the list ends up sorted; otherwise every name is appended in
        /// page order. The same list is returned, so calls can be repeated over pages into one
        /// list.
        /// </summary>
        public static ArrayList GetTemplateImages(ArrayList templateImages, TemplateFileSingle templateFileSingle, bool asUnique)
        {
            Tracer.Trace("GetTemplateImages: 1");
            if (templateFileSingle != null)
            {
                Tracer.Trace("GetTemplateImages: 2");
                if (templateFileSingle.BgElement != null)
                {
                    Tracer.Trace("GetTemplateImages: 3");
                    if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture)
                    {
                        Tracer.Trace("GetTemplateImages: 4");
                        // In non-unique mode the single background picture is added even when
                        // empty; the unique insert skips empty names.
                        if (asUnique)
                            AddUniqItemToSortedList(templateImages, templateFileSingle.BgElement.BgPicture);
                        else
                            templateImages.Add(templateFileSingle.BgElement.BgPicture);
                        Tracer.Trace("GetTemplateImages: 4.1");
                    }
                    else if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                    {
                        Tracer.Trace("GetTemplateImages: 5 (new)");
                        BgFileElement.MultipleBgItem[] items = templateFileSingle.BgElement.GetBgItems();
                        Tracer.Trace("GetTemplateImages: 5.1");
                        if (items != null)
                        {
                            Tracer.Trace("GetTemplateImages: 6");
                            for (int i = 0; i < items.Length; i++)
                            {
                                Tracer.Trace("GetTemplateImages: 6." + i.ToString());
                                if (items[i].Template != null)
                                {
                                    if (items[i].Template is PicInstance)
                                    {
                                        if (!string.IsNullOrEmpty((items[i].Template as PicInstance).FileName))
                                        {
                                            if (asUnique)
                                                AddUniqItemToSortedList(templateImages, (items[i].Template as PicInstance).FileName);
                                            else
                                                templateImages.Add((items[i].Template as PicInstance).FileName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                Tracer.Trace("GetTemplateImages: 7");
                string fileName;
                foreach (TmplFileElement item in templateFileSingle.Elements)
                {
                    if (item != null)
                    {
                        if (item.BaseElement != null)
                        {
                            // Picture elements are picked by their base element's type. The name
                            // is read from the PicInstance when there is one, otherwise from the
                            // base element. NonPrintableArea.jpg is never counted.
                            if (item.BaseElement.ElementType == TmplFileElement.ElTypes.Pic)
                            {
                                // a page read from its .pck text keeps the name on the picture element
                                fileName = (item is PicInstance) ? (item as PicInstance).FileName : item.BaseElement.FileName;
                                if (!string.IsNullOrEmpty(fileName) &&
                                    string.Compare(fileName, "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) != 0)
                                {
                                    if (asUnique)
                                        AddUniqItemToSortedList(templateImages, fileName);
                                    else
                                        templateImages.Add(fileName);
                                }
                            }
                        }
                    }
                }
            }

            return templateImages;
        }

        /// <summary>
        /// Union of the images of all loaded pages, unique and sorted case-insensitively.
        /// </summary>
        private static ArrayList CreateAlbumImagesList(CommonData commonData)
        {
            ArrayList albumImages = new ArrayList();
            foreach (PageData pageData in commonData.AlbumData.PagesData)
            {
                if (pageData.TemplateFileSingle != null)
                {
                    GeneralUtils.GetTemplateImages(albumImages, pageData.TemplateFileSingle, true);
                }
            }
            return albumImages;
        }

        /// <summary>
        /// Maps to 0 the bare file name of every order picture that the image-in-use control
        /// reports as used; a repeated name is added only once. CreateZippedOrder and
        /// CreateInternetOrder pass this dictionary to the order creators.
        /// </summary>
        public static Dictionary<string, int> GetAlbumImages(CommonData commonData)
        {
            ArrayList albumImages = CreateAlbumImagesList(commonData);
            albumImages.Sort(_caseInsensitiveComparer);

            Dictionary<string, int> papers = new Dictionary<string, int>();
            for (int i = 0; i < commonData.Files.Count; i++)
            {
                AlbumPicFileData afd = (AlbumPicFileData)commonData.Files[i];

                if (afd != null)
                {
                    string fileName = Path.GetFileName(afd.HighResFileLocation);
                    if (ObdeVan.ObdeVan.Config.ImageInUseCtrl.IsImageInUse(fileName))
                    {
                        // collect the images that are used in the album
                        if (!papers.ContainsKey(fileName)) 
                            papers.Add (fileName, 0);
                    }
                }
            }

            return papers;
        }

        /// <summary>
        /// Allows upload only when the upload settings file in the OsUtils.ApplicationStartup
        /// folder can be read and names a host, a user and a password. It must also give a port
        /// above zero for passive mode, or both a low and a high port above zero for the other
        /// mode.
        /// </summary>
        public static bool AllowOrderUpload()
        {
            bool bret = false;
            GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig localConfig =
                new GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig(
                    Path.Combine(OsUtils.ApplicationStartup, "FTPConfig.ini"));
            if (bret = localConfig.ReadLocalConfig())
            {
                bret = localConfig.FTPHostName != string.Empty &&
                     localConfig.FTPUserName != string.Empty &&
                     localConfig.FTPPassword != string.Empty &&
                     (localConfig.FTPConnectMode == FTPSettings.ConnectionMode.Passive
                              ? localConfig.FTPPort > 0
                              : localConfig.FTPLowPort > 0 && localConfig.FTPHighPort > 0);
            }
            return bret;
        }

        /// <summary>
        /// True when directoryName is non-empty and either exists or could be created; any
        /// exception gives false.
        /// </summary>
        private static bool SaveCreateDirectory(string directoryName)
        {
            bool bret = false;
            try
            {
                if (bret = !string.IsNullOrEmpty(directoryName))
                {
                    if (!(bret = Directory.Exists(directoryName)))
                    {
                        bret = Directory.CreateDirectory(directoryName).Exists;
                    }
                }
            }
            catch
            {
                bret = false;
            }
            return bret;    
        }

        /// <summary>
        /// Picks the folder for submitted orders: the configured submit folder, else a folder named
        /// by SubmittedOrdersFolder at the root of the system drive, else one the user chooses.
        /// With the system folder on drive C, the second choice is C:\ plus that name. An empty
        /// string means the user cancelled.
        /// </summary>
        private static string GetSaveSubmitFolder(CommonData commonData)
        {
            string submittedFolder = string.Empty;
            if (!SaveCreateDirectory(submittedFolder = commonData.LocalConfig.BaseSubmitFolder))
            {
                if (!SaveCreateDirectory(submittedFolder = Path.Combine("" + Path.GetPathRoot(Environment.SystemDirectory), SubmittedOrdersFolder)))
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        submittedFolder = fbd.SelectedPath;
                    }
                    else
                    {
                        submittedFolder = string.Empty;
                    }
                }
            }

            return submittedFolder;
        }

        /// <summary>
        /// Builds the order archive in the submit folder from the order folder, the used pictures
        /// and the payment file, with the zip password and JPEG compression from the configuration.
        /// orderPath receives the created order's path from the creator. The result is false when
        /// no folder was chosen or creation failed.
        /// </summary>
        public static bool CreateZippedOrder(CommonData commonData, string paymentFilePath, ref string orderPath)
        {
            bool bret = false;
            string saveFolder = string.Empty;
            if (bret = !string.IsNullOrEmpty(saveFolder = GetSaveSubmitFolder(commonData)))
            {
                bret = AlbumOrderLoader.CDOrderUtil.CreateOrder(saveFolder,
                        Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number),
                        GeneralUtils.GetAlbumImages(commonData),
                        paymentFilePath,
                        commonData.ConfigData.ZipPassword,
                        ref orderPath,
                        (int)(commonData.ConfigData.SentPicJpgCompression));
            }
            return bret;
        }

        /// <summary>
        /// Same flow as CreateZippedOrder, but through the FTP order creator, which also receives
        /// the order data; exceptions are shown and give false.
        /// </summary>
        public static bool CreateInternetOrder(CommonData commonData, string paymentFilePath, ref string orderPath)
        {
            bool bret = true;
            try
            {
                string saveFolder = string.Empty;
                if (bret = !string.IsNullOrEmpty(saveFolder = GetSaveSubmitFolder(commonData)))
                {
                    bret = AlbumOrderLoader.FtpOrderUtil.CreateOrder(saveFolder,
                            Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number),
                            commonData.AlbumOrderData,
                            GeneralUtils.GetAlbumImages(commonData),
                            paymentFilePath,
                            commonData.ConfigData.ZipPassword,
                            ref orderPath,
                            (int)(commonData.ConfigData.SentPicJpgCompression));

                }
            }
            catch (Exception e)
            {
                OnException(e);
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Nothing is charged for phoned payments: the paid amount is set to 0 and the call always
        /// succeeds.
        /// </summary>
        public static bool PerformPhonedPayment(CommonData commonData)
        {
            commonData.AlbumOrderData.PayedAmmount = 0;
            return true;
        }

        /// <summary>
        /// Charges the order total by card, but only when the configured payment supplier equals
        /// the single literal supported here; otherwise it returns false with message untouched. A
        /// communication or configuration error sets message and returns false. Any other answer
        /// sets the paid state, status code and time, and the order number becomes the confirmation
        /// number.
        /// </summary>
        public static bool PerformOnlinePayment(CommonData commonData, string creditCardNumber, DateTime creditCardExpiryDate,
            ref string message)
        {
            bool bret = false;
            if (bret = commonData.LocalConfig.PaymentSupplier == "pelecard")
            {
                // The payment type is set before the charge, so it stays Online even when the
                // charge fails.
                commonData.AlbumOrderData.PaymentType = PaymentTypes.Online;

                PayUtility.OrderData orderData = new PayUtility.OrderData();
                orderData.Amount = commonData.AlbumOrderData.OrderData.TotalPrice;
                orderData.CreditCardNumber = creditCardNumber;
                // The expiry is sent as MMyy: a two-digit month followed by a two-digit year.
                orderData.CreditCardDateMMYY = creditCardExpiryDate.ToString("MMyy");
                orderData.Details = commonData.AlbumOrderData.OrderData.Number;
                orderData.Currency = "1";
                
                PelecardUtility payUtil = new PelecardUtility();
                payUtil.TermNo = commonData.LocalConfig.PaymentSupplierCode;

                PayUtility.AnswerData answerData = new PayUtility.AnswerData();
                PayUtility.ReturnStatus processStatus = payUtil.Pay(orderData, answerData);
                if (processStatus == PayUtility.ReturnStatus.CommucationError)
                {
                    message = ApplicationTexts.Global.Text(10277);
                    bret = false;
                }
                else if (processStatus == PayUtility.ReturnStatus.ConfigurationError)
                {
                    message = ApplicationTexts.Global.Text(10278);
                    bret = false;
                }
                else
                {
                    commonData.AlbumOrderData.WasPaid = (PaymentStatusTypes)(answerData.OrderStatus == PayUtility.AnswerData.PayAnswerTypes.Payed ? 1 : 0);
                    commonData.AlbumOrderData.PaymentStatus = answerData.OrderStatusCode;
                    
                    // Confirm number is equal to the Order number!
                    commonData.AlbumOrderData.PayConfirmNumber = commonData.AlbumOrderData.OrderData.Number;
                    commonData.AlbumOrderData.PaymentTime = answerData.OrderDate;

                    // An unpaid answer fails outright when the order was already paid. For other
                    // refusals the message carries the status code, and ContinueOnPaymentFailure
                    // decides whether the workflow goes on.
                    if (commonData.AlbumOrderData.WasPaid == PaymentStatusTypes.NotPayed)
                    {
                        if (answerData.OrderStatus == PayUtility.AnswerData.PayAnswerTypes.AlreadyPayed)
                        {
                            message = ApplicationTexts.Global.Text(10282);
                            bret = false;
                        }
                        else
                        {
                            message = ApplicationTexts.Global.Text(10272) + " (" + answerData.OrderStatusCode + ")";
                            if (commonData.LocalConfig.ContinueOnPaymentFailure)
                            {
                                message += ApplicationTexts.Global.Text(10273);
                                bret = true;
                            }
                            else
                            {
                                message += ApplicationTexts.Global.Text(10274);
                                bret = false;
                            }
                        }
                    }
                    else
                    {
                        // On success the full order total is recorded as paid.
                        message = ApplicationTexts.Global.Text(10275)
                                              + commonData.AlbumOrderData.PayConfirmNumber;
                        commonData.AlbumOrderData.PayedAmmount = commonData.AlbumOrderData.OrderData.TotalPrice;
                        bret = true;
                    }
                }
            }

            return bret;
        }

        /// <summary>
        /// Uploads the payment file to the pay folder on the configured FTP server. True only when
        /// the path is non-empty, the file exists and the transfer succeeds. On failure, lastError
        /// gets the agent's error name with underscores turned into spaces, unless the error is
        /// No_Error.
        /// </summary>
        public static bool TryToUploadFileOrderPay(CommonData commonData, string paymentFilePath, ref string lastError)
        {
            bool bret = false;
            FTPAgent ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(new FTPSettings()
            {
                FTPHost = commonData.ConfigData.FtpAddress,
                FTPPort = commonData.ConfigData.FtpPort,
                FTPUserName = commonData.ConfigData.FtpUser,
                FTPPassword = commonData.ConfigData.FtpPwd,
                FTPWorkDir = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPayDir,
                FTPUseRelativePath = commonData.ConfigData.FtpUseRelativePath
            });
            if (!string.IsNullOrEmpty(paymentFilePath))
                if (File.Exists(paymentFilePath))
                    if (FTPAgent.TransferFileEx(ftpAgent, paymentFilePath, string.Empty, false, false))
                        bret = true;
            if (!bret)
                if (!(ftpAgent.ErrorType == FTPAgent.TransferErrors.No_Error))
                    lastError = ftpAgent.ErrorType.ToString().Replace("_", " ");    
            
            return bret;
        }

        /// <summary>
        /// Downloads fileName from the pay-result folder on the FTP server into paymentFilePath.
        /// The target's folder must already exist, and lastError is not written here.
        /// </summary>
        public static bool DownloadFileOrderPay(CommonData commonData, string fileName, string paymentFilePath, ref string lastError)
        {
            bool bret = false;
            FTPAgent ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(new FTPSettings()
            {
                FTPHost = commonData.ConfigData.FtpAddress,
                FTPPort = commonData.ConfigData.FtpPort,
                FTPUserName = commonData.ConfigData.FtpUser,
                FTPPassword = commonData.ConfigData.FtpPwd,
                FTPWorkDir = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.FtpPayResultDir,
                FTPUseRelativePath = commonData.ConfigData.FtpUseRelativePath
            });
            if (!string.IsNullOrEmpty(paymentFilePath))
            {
                string dirName = Path.GetDirectoryName(paymentFilePath);
                if (Directory.Exists(dirName))
                    if (FTPAgent.TransferFileEx(ftpAgent, fileName, paymentFilePath, false, true))
                        bret = true;
            }
            return bret;
        }

        public static bool TryToDownloadFileOrderPay(CommonData commonData, string fileName, string paymentFilePath, ref string lastError)
        {
            return DownloadFileOrderPay(commonData, fileName, paymentFilePath, ref lastError);
        }

        /// <summary>
        /// Takes the first file matching AttentionScreen.htm* in the configured language's folder,
        /// so both .htm and .html names match. A missing folder gives false through the catch.
        /// </summary>
        private static bool GetAttentionScreenFileName(CommonData commonData, ref string attentionScreenFileName)
        {
            bool bret = false;
            try
            {
                string[] files = Directory.GetFiles(ApplicationTexts.GetLangFolderPath(commonData.LocalConfig.Lang), "AttentionScreen.htm*");
                if (bret = files.Length > 0)
                {
                    attentionScreenFileName = files[0];
                }
            }
            catch
            {
                bret = false;
            }

            return bret;
        }

        /// <summary>
        /// First half of the internet payment. The payment file must exist and the internet must be
        /// reachable; the file is then optionally encrypted in place, uploaded, and the payment
        /// page opened. The page address is FtpPayUrl with the order number in place of {0}. The
        /// result is false when any stage fails, including when navigation throws.
        /// </summary>
        public static bool StartInternetPayment(string paymentFilePath, AlbumOrderData albumOrderData,
            CommonData commonData, WebBrowser webBrowser)
        {
            bool bret = true;
            string lastError = string.Empty;
            if (bret = (!String.IsNullOrEmpty(paymentFilePath) && File.Exists(paymentFilePath)))
            {
                if (bret = TryToConnectToInternet())
                {
                    // Encryption writes to a side file named paymentFilePath plus X, which is
                    // copied over the original and then deleted, so the local payment file itself
                    // ends up encrypted. If encryption fails, the original is uploaded unchanged.
                    if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK)
                    {
                        EncryptingDecryptingSDK.EncryptingDecryptingSDK IDCrypt = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
                        string tmpValue = paymentFilePath + "X";
                        if (IDCrypt.EncryptFile(paymentFilePath, tmpValue))
                            File.Copy(tmpValue, paymentFilePath, true);

                        if (File.Exists(tmpValue))
                            File.Delete(tmpValue);
                    }
                    if (bret = TryToUploadFileOrderPay(commonData, paymentFilePath, ref lastError))
                    {
                        string paymentURL = string.Format(commonData.LocalConfig.FtpPayUrl,
                            albumOrderData.OrderData.Number);

                        // With the embedded browser, the payment page opens inside the
                        // application. Otherwise the embedded browser shows the attention page
                        // while the shell opens the address minimized.
                        if (!commonData.LocalConfig.ExternalBrowser)
                        {
                            try
                            {
                                webBrowser.Navigate(new Uri(paymentURL));
                            }
                            catch (Exception e)
                            {
                                OnException(e);
                                return false;
                            }
                        }
                        else
                        {
                            string attentionScreenFileName = string.Empty;
                            if (GeneralUtils.GetAttentionScreenFileName(commonData, ref attentionScreenFileName))
                            {
                                webBrowser.Navigate(new Uri(attentionScreenFileName));
                            }
                            else
                            {
                                webBrowser.DocumentText = m_attentionHtmlText;
                            }

                            Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", paymentURL, null, null, (int)Win32Api.Shell.ShowCommands.SW_MINIMIZE);
                        }
                    }
                }
            }
            return bret;
        }

        /// <summary>
        /// Second half of the internet payment. It downloads the result file into a new temporary
        /// file and reads the payment data. When the order is marked paid, it copies the payment
        /// type, paid state, amounts, copies, colour correction and finishing into albumOrderData.
        /// Once connected, the temporary file is deleted in every case, and a false outcome is
        /// replaced by ContinueOnPaymentFailure.
        /// </summary>
        public static bool FinishInternetPayment(string paymentFilePath, AlbumOrderData albumOrderData, CommonData commonData)
        {
            bool bret = true;
            string lastError = string.Empty;
            if (bret = !string.IsNullOrEmpty(paymentFilePath))
            {
                if (bret = TryToConnectToInternet())
                {
                    string tmpPaymentFilePath = Path.GetTempFileName();
                    if (bret = TryToDownloadFileOrderPay(commonData, Path.GetFileName(paymentFilePath), tmpPaymentFilePath, ref lastError))
                    {
                        // Path.GetTempFileName creates an empty file, so a length above zero shows
                        // the download actually wrote data.
                        if (bret = (new FileInfo(tmpPaymentFilePath)).Length > 0)
                        {
                            if (ObdeVan.ObdeVan.Config.CommonData.LocalConfig.EncryptSDK)
                            {
                                EncryptingDecryptingSDK.EncryptingDecryptingSDK IDCrypt = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
                                string tmpValue = paymentFilePath + "X";
                                if (IDCrypt.DecryptFile(paymentFilePath, tmpValue))
                                    File.Copy(tmpValue, paymentFilePath, true);

                                if (File.Exists(tmpValue))
                                    File.Delete(tmpValue);
                            }

                            if (bret)
                            {
                                ContactData contactData = new ContactData();
                                AlbumOrderData albumOrderDataTmp = new AlbumOrderData();
                                albumOrderDataTmp.FileVersion = 552;
                                int pages = 0;
                                int pictures = 0;
                                if (bret = FileOrderPay.ReadFile(paymentFilePath, contactData, albumOrderDataTmp, ref pages, ref pictures))
                                {
                                    if (bret = albumOrderDataTmp.WasPaid != PaymentStatusTypes.NotPayed)
                                    {
                                        albumOrderData.PaymentType = PaymentTypes.Ftp;
                                        albumOrderData.WasPaid = albumOrderDataTmp.WasPaid;
                                        // Price data from the result wins when present; otherwise
                                        // both amounts come from the result's order total.
                                        if ((albumOrderData.PriceData = albumOrderDataTmp.PriceData) != null)
                                        {
                                            albumOrderData.PayedAmmount = albumOrderData.PriceData.PaidAmount;
                                            albumOrderData.OrderData.TotalPrice = albumOrderData.PriceData.TotalPrice;
                                        }
                                        else
                                        {
                                            albumOrderData.PayedAmmount = albumOrderDataTmp.OrderData.TotalPrice;
                                            albumOrderData.OrderData.TotalPrice = albumOrderDataTmp.OrderData.TotalPrice;
                                        }
                                        albumOrderData.OrderData.Copies = albumOrderDataTmp.OrderData.Copies;
							            albumOrderData.OrderData.RequestColorCorrect = albumOrderDataTmp.OrderData.RequestColorCorrect;

                                        albumOrderData.Finishing = albumOrderDataTmp.Finishing;
                                    }
                                }
                            }
                        }
                    }
                    try
                    {
                        File.Delete(tmpPaymentFilePath);
                    }
                    catch
                    {
                    }
                    // The main form's cursor is reset here whatever the outcome.
                    commonData.MainForm.Cursor = Cursors.Default;
                    if (!bret)
                    {
                        bret = commonData.LocalConfig.ContinueOnPaymentFailure;
                    }
                }
            }

            return bret;
        }

        /// <summary>
        /// Shows an exception's message, source and stack trace in one message box.
        /// </summary>
        public static void OnException(Exception e)
        {
            CultureSupport.ShowMessageBox("Message:\n" + e.Message + "\n\n" +
                    "Source:\n" + e.Source + "\n\n" + "StackTrace:\n" + e.StackTrace, 
                    "Exception", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Built on first use by IsInvalidChar and kept for later calls.
        /// </summary>
        private static List<char> m_invalidChars = null;
        /// <summary>
        /// Characters not allowed in names: those invalid in file names, plus the path, directory,
        /// volume and alternative directory separators, the apostrophe, the dot and the equals
        /// sign. Each call builds a fresh list.
        /// </summary>
        public static List<char> BuildInvalidCharsList()
        {
            List<char> invalidChars = new List<char>();
            invalidChars.AddRange(Path.GetInvalidFileNameChars());
            invalidChars.Add(Path.PathSeparator);
            invalidChars.Add(Path.DirectorySeparatorChar);
            invalidChars.Add(Path.VolumeSeparatorChar);
            invalidChars.Add(Path.AltDirectorySeparatorChar);
            invalidChars.Add('\'');
            invalidChars.Add('.');
            invalidChars.Add('=');
            return invalidChars;
        }

        public static bool IsInvalidChar(char c)
        {
            if (m_invalidChars == null)
                m_invalidChars = BuildInvalidCharsList();
            return m_invalidChars.Contains(c);
        }

        /// <summary>
        /// Depth-first search for a file named fileName, ignoring case, in folder and all its
        /// subfolders, in the order the file system lists entries. fullName is set at the first
        /// match. An error anywhere is shown to the user, and the search returns whatever it had
        /// found so far.
        /// </summary>
        public static bool FindFirstFile(string folder, string fileName, ref string fullName)
        {
            bool bret = false;
            try
            {
                FileSystemInfo[] files = (new DirectoryInfo(folder)).GetFileSystemInfos();
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i] is FileInfo)
                    {
                        if (bret = (string.Compare(fileName, files[i].Name, true, CultureInfo.InvariantCulture)
                            == 0))
                        {
                            fullName = files[i].FullName;
                            break;
                        }
                    }
                    else if (files[i] is DirectoryInfo)
                    {
                        if (bret = FindFirstFile(files[i].FullName, fileName, ref fullName))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                OnException(error);
            }
            return bret;
        }

        /// <summary>
        /// Same search, but a top-level subfolder named BG_LOWRES_FOLDER is skipped. Deeper levels
        /// go through FindFirstFile, so a folder with that name further down is still searched.
        /// </summary>
        public static bool FindFirstBackgoundFile(string folder, string fileName, ref string fullName)
        {
            bool bret = false;
            try
            {
                FileSystemInfo[] files = (new DirectoryInfo(folder)).GetFileSystemInfos();
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i] is FileInfo)
                    {
                        if (bret = (string.Compare(fileName, files[i].Name, true, CultureInfo.InvariantCulture)
                            == 0))
                        {
                            fullName = files[i].FullName;
                            break;
                        }
                    }
                    else if (files[i] is DirectoryInfo)
                    {
                        if (string.Compare(files[i].Name, CommonConfigData.BG_LOWRES_FOLDER, true, 
                                CultureInfo.InvariantCulture) != 0 &&
                            (bret = FindFirstFile(files[i].FullName, fileName, ref fullName)))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                OnException(error);
            }
            return bret;
        }

        /// <summary>This method checks the internet connection state
        /// and, if not connected, attempts to connect and checks again.
        /// </summary>
        /// <returns></returns>
        public static bool TryToConnectToInternet()
        {
            // Only the boolean result is used; the connection flags are ignored.
            // InternetAttemptConnect returning 0 means success, and only then is the state checked
            // again.
            bool bret = false;
            int flags = 0;
            if (!(bret = Win32Api.InternetGetConnectedState(ref flags, 0)))
            {
                if (Win32Api.InternetAttemptConnect(0) == 0)
                {
                    bret = Win32Api.InternetGetConnectedState(ref flags, 0);
                }
            }

            return bret;
        }

        /// <summary>
        /// Widens the drop-down list so the longest item fits, adding the width of a vertical
        /// scroll bar. The width is never below the combo box's own width and never runs past the
        /// right edge of the primary screen's working area. For a 120-wide box at x 1800 on a
        /// 1920-wide area with a 267-wide item, min(120, 267) = 120, so the list stays 120 wide.
        /// </summary>
        public static void OnComboBoxDropDown(ComboBox comboBox)
        {
            if (comboBox != null)
            {
                string longest = string.Empty;
                string val = string.Empty;

                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if ((val = comboBox.Items[i].ToString()).Length > longest.Length)
                    {
                        longest = val;
                    }
                }

                if (!String.IsNullOrEmpty(longest))
                {
                    Graphics g = comboBox.CreateGraphics();
                    int width = g.MeasureString(longest, comboBox.Font).ToSize().Width +
                                        SystemInformation.VerticalScrollBarWidth;
                    g.Dispose();
                    comboBox.DropDownWidth = Math.Max(comboBox.Width,
                                Math.Min(Screen.PrimaryScreen.WorkingArea.Width
                                            - comboBox.PointToScreen(new Point(0, 0)).X, width));
                }
            }
        }

        /// <summary>
        /// Sets the direction on the children first, then on the control itself. The change is
        /// applied only when the value differs, so a second call does not mirror positions back.
        /// </summary>
        private static void SetRightToLeft(Control control, RightToLeft rightToLeft)
        {
            foreach (Control c in control.Controls)
            {
                SetRightToLeft(c, rightToLeft);
            }

            try
            {
                if (control.RightToLeft != rightToLeft)
                {
                    control.RightToLeft = rightToLeft;
                    // Controls not placed directly on a form are mirrored inside their parent:
                    // parent width 400, left 10 and width 100 give a new left of 290. Children of
                    // a form are left in place, since the form's RightToLeftLayout mirrors them.
                    if (!(control.Parent is Form))
                    {
                        control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;
                    }
                }
            }
            catch
            {
                // do not throw anything
            }
        }

        private static void SetRightToLeft(Form form, RightToLeft rightToLeft)
        {
            foreach (Control c in form.Controls)
            {
                SetRightToLeft(c, rightToLeft);
            }

            // RightToLeftLayout is on only for Yes, so a form switched back to left-to-right also
            // loses the mirrored layout.
            form.RightToLeftLayout = (form.RightToLeft = rightToLeft) == RightToLeft.Yes;
        }

        public static void SetRightToLeft(Form form)
        {
            // Does nothing until the application texts are loaded.
            if (ApplicationTexts.Global != null)
            {
                SetRightToLeft(form, ApplicationTexts.Global.RightToLeft ? RightToLeft.Yes : RightToLeft.No);
            }
        }

        /// <summary>
        /// The file name of a path, as shown to the user in messages.
        /// </summary>
        public static string GetFileName(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path);
        }

        /// <summary>
        /// Message for a picture refused because it is a CMYK picture: the picture, the reason and
        /// the given text.
        /// </summary>
        public static string GetCMYKMsg(string fileName, string message, bool fullPath)
        {
            // For example, c:\pics\a.jpg with fullPath false gives a.jpg, a line break, (CMYK), a
            // line break, then the message.
            return string.Format("{0}{1}(CMYK){1}{2}", fullPath ? fileName : GetFileName(fileName), Environment.NewLine, message);
        }

        /// <summary>
        /// Message for a picture refused because it uses an indexed colour palette.
        /// </summary>
        public static string GetIndexedPaletteMsg(string fileName, string message)
        {
            // Same layout as GetCMYKMsg, always with the bare file name.
            return string.Format("{0}{1}(indexed palette){1}{2}", GetFileName(fileName), Environment.NewLine, message);
        }
    }
}
