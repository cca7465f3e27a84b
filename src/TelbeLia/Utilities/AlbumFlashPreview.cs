/*
 * Builds a page-flip HTML preview of an album from its sample images and copies it to a
 * destination folder. The four-argument entry point finds the preview template folder and the
 * album-types folder, then calls the six-argument overload. That overload reads the order and
 * album-type config files, loads the cover, first, last and numbered middle samples, splits
 * spreads into single pages and orders them for reading. The List overload resizes every page,
 * writes numbered JPEGs and an XML page list into the template folder, adjusts the run file for
 * right-to-left albums and copies the folder out. Failure is reported by returning false with a
 * message in resultMsg.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Text;

namespace TelbeLia.Utilities
{
    public class AlbumFlashPreview
    {
        /// <summary>
        /// Subfolder of the application startup folder that holds the preview template; the pages
        /// and xml folders under it are rewritten on each run before the whole folder is copied
        /// out.
        /// </summary>
        private const string STR_PREVIEW_FOLDER = "Flash_Preview";
        /// <summary>
        /// Run file that must already exist in the template folder; its path inside the destination
        /// is what the caller gets back in html.
        /// </summary>
        private const string STR_FLASH_RUN_FILE = "Default.html";

        /// <summary>
        /// Private constructor: every member is static.
        /// </summary>
        private AlbumFlashPreview()
        {
        }

        /// <summary>
        /// Joins path, subPath and fileName. A null result from SafeOpenBitmap is treated as the
        /// sample being absent; for example, it ends the middle-page loop.
        /// </summary>
        static private Bitmap OpenBitmap(string path, string subPath, string fileName)
        {
            string tmpPath = System.IO.Path.Combine(path, subPath);
            tmpPath = System.IO.Path.Combine(tmpPath, fileName);
            return ImageUtil.SafeOpenBitmap(tmpPath);
        }

        /// <summary>
        /// Resolves the two folders the six-argument overload needs. The preview template lies
        /// under the application startup folder. The album-types folder comes from the database
        /// config for lab users and from ObdeVan's in-memory config otherwise.
        /// </summary>
        static public bool RunAlbumFlashPreview(string albumFolder, string destinationDir, ref string html, ref string resultMsg)
        {
            string mainFolder = CrossPlatform.OsUtils.ApplicationStartup;
            if (string.IsNullOrEmpty(mainFolder))
            {
                resultMsg = "Cannot read common folder from the database";
                return false;
            }

            mainFolder = System.IO.Path.Combine(mainFolder, STR_PREVIEW_FOLDER);
            TelbeLia.Objects.CommonConfigData confData = null;
            string albumConfigPath = string.Empty;
            CrossPlatform.Tracer.Trace("4______________");

            TelbeLia.Database.DBDatabase db;

            // For lab users a database error is swallowed and leaves the path empty, which falls
            // through to the installation default below instead of failing.
            if (ObdeVan.ObdeVan.Config.CommonData.IsLabUser)
            {
                try
                {
                    db = new TelbeLia.Database.DBDatabase();
                    db = new TelbeLia.Database.DBDatabase();
                    db.Open();
                    CrossPlatform.Tracer.Trace("5______________");

                    confData = new TelbeLia.Objects.CommonConfigData();
                    TelbeLia.Database.DBCommonConfig commonConfig = new TelbeLia.Database.DBCommonConfig(db.Handle);
                    commonConfig.ReadConfig(confData);
                    db.Close();

                    albumConfigPath = confData.AlbumFolder;
                }
                catch (Exception z)
                {
                    string zz = z.Message;
                    albumConfigPath = string.Empty;
                }
            }
            else
            {
                albumConfigPath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.AlbumFolder;
            }

            CrossPlatform.Tracer.Trace("6______________");

            try
            {
                //When no directory is set use only the installation dircetory
                if (string.IsNullOrEmpty(albumConfigPath))
                {
                    // GetCallingAssembly is the assembly whose code called this method, so the
                    // default Albums folder lies beside that caller's file.
                    albumConfigPath = System.Reflection.Assembly.GetCallingAssembly().Location;
                    albumConfigPath = System.IO.Path.GetDirectoryName(albumConfigPath);
                    albumConfigPath = System.IO.Path.Combine(albumConfigPath, "Albums");
                }
            }
            catch (Exception z)
            {
                string zz = z.Message;
                resultMsg = "Cannot retrieve album folder:\n" + z.ToString();
                return false;
            }

            CrossPlatform.Tracer.Trace("7______________");

            // The overload sets its own messages; its result is passed through unchanged.
            bool ret = RunAlbumFlashPreview(albumFolder, mainFolder, albumConfigPath, destinationDir, ref html, ref resultMsg);
            CrossPlatform.Tracer.Trace("X1______________" + ret.ToString());

            return ret;
        }

        /// <summary>
        /// The first *.aorder file in albumFolder gives PHYSICAL_ALBUM_NAME. That names a subfolder
        /// of albumTypesPath whose first *.albm file gives RIGHT_TO_LEFT and PRODUCT_TYPE. Samples
        /// come from the covers, first, last and page_1, page_2, ... subfolders. Only the folder,
        /// the order file, the album type and at least one middle page are required; a missing
        /// cover, first or last sample only changes the layout.
        /// </summary>
        static public bool RunAlbumFlashPreview(string albumFolder, string mainFolder, string albumTypesPath, string destinationDir, ref string html, ref string resultMsg)
        {
            CrossPlatform.Tracer.Trace("1______________");
            if (!System.IO.Directory.Exists(albumFolder))
            {
                resultMsg = albumFolder + ": Directory does not exist";
                CrossPlatform.Tracer.Trace("Error: " + resultMsg);
                return false;
            }

            bool rightToLeft = false;
            bool isMagazine = false;

            CrossPlatform.Tracer.Trace("2______________");

            Bitmap secondCover = null, firstPage = null, lastPage = null, firstExtra = null;
            List<Bitmap> middlePages = new List<Bitmap>();

            secondCover = OpenBitmap(albumFolder, "covers", @"SampleImage.jpg");
            firstPage = OpenBitmap(albumFolder, "first", @"SampleImage.jpg");
            lastPage = OpenBitmap(albumFolder, "last", @"SampleImage.jpg");
            firstExtra = OpenBitmap(albumFolder, "first", @"NonPrintableArea.jpg");
            bool revFirst = false;

            CrossPlatform.Tracer.Trace("3______________");

            string albumTypeStr = string.Empty;
            string[] fileList1 = null;

            CrossPlatform.Tracer.Trace("8______________");
            try
            {
                // Only the first match is read. Directory.GetFiles does not guarantee an order, so
                // which file is first is unspecified when there are several.
                fileList1 = System.IO.Directory.GetFiles(albumFolder, "*.aorder");
                if (fileList1.Length == 0)
                {
                    resultMsg = "could not find order (aorder) data. No such file exists";
                    CrossPlatform.Tracer.Trace("Error: " + resultMsg);
                    return false;
                }

                CrossPlatform.Tracer.Trace("9______________");
                TelbeLia.Files.CfgFileParser file = new TelbeLia.Files.CfgFileParser();
                file.OpenFile(fileList1[0], System.IO.FileMode.Open);
                albumTypeStr = file.GetData("", "PHYSICAL_ALBUM_NAME");
                file.CloseFile();
            }
            catch (Exception e)
            {
                resultMsg = "could not find order (aorder) data. No such file exists";

                CrossPlatform.Tracer.Trace("10______________");

                // fileList1 is still null when GetFiles itself threw, so the generic message is
                // kept; otherwise the parser failed on the file that was found.
                if (fileList1 == null) return false;
                if (fileList1.Length == 0) return false;

                resultMsg = "could not open " + fileList1[0] + " file. File may be corrupt";
                CrossPlatform.Tracer.Trace("Error: " + resultMsg);
                return false;
            }

            CrossPlatform.Tracer.Trace("11______________");

            if (string.IsNullOrEmpty(albumTypeStr))
            {
                resultMsg = "could not read album type from " + fileList1[0];
                CrossPlatform.Tracer.Trace("Error: " + resultMsg);

                return false;
            }
            else
            {
                CrossPlatform.Tracer.Trace("12______________");

                string rtlStr = string.Empty;
                string prodTypeStr = string.Empty;

                // Trailing separators are cut from the base path and spaces from the album name
                // before joining, so a name read as " Classic " still maps to the Classic
                // subfolder.
                string folderPath = System.IO.Path.Combine(albumTypesPath.TrimEnd(CrossPlatform.OsUtils.DirSepChr), albumTypeStr.Trim());

                try
                {
                    fileList1 = System.IO.Directory.GetFiles(folderPath, "*.albm");
                    CrossPlatform.Tracer.Trace("13______________");
                    if (fileList1.Length == 0)
                    {
                        resultMsg = "Could not find albums in folder\n" + albumTypesPath;
                        CrossPlatform.Tracer.Trace("Error: " + resultMsg);
                        return false;
                    }

                    TelbeLia.Files.CfgFileParser file = new TelbeLia.Files.CfgFileParser();
                    file.OpenFile(fileList1[0], System.IO.FileMode.Open);
                    CrossPlatform.Tracer.Trace("14______________");

                    rtlStr = file.GetData("", "RIGHT_TO_LEFT");
                    prodTypeStr = file.GetData("", "PRODUCT_TYPE");
                    file.CloseFile();

                }
                catch (Exception z)
                {
                    resultMsg = "Could not read album data from folder:" + folderPath + z.ToString();
                    return false;
                }

                // Only the exact strings "1" and "4" set these flags; any other or missing value
                // leaves a left-to-right, non-magazine album.
                rightToLeft = (rtlStr == "1") ? true : false;
                isMagazine = (prodTypeStr == "4") ? true : false;

                CrossPlatform.Tracer.Trace("15______________");
            }

            CrossPlatform.Tracer.Trace("16______________");
            int i = 1;
            bool noMore = false;
            // Probes page_1, page_2, ... and stops at the first folder whose sample cannot be
            // opened, so a gap ends the scan: with page_1, page_2 and page_4 present, only two
            // middle pages are loaded.
            while (!noMore)
            {
                Bitmap temp = OpenBitmap(albumFolder, "page_" + i.ToString(), @"SampleImage.jpg");
                if (temp != null)
                    middlePages.Add(temp);
                else
                    noMore = true;

                CrossPlatform.Tracer.Trace("17______________");

                i++;
            }

            // At least one middle page is required, even when first and last samples exist.
            if (middlePages.Count == 0)
            {
                resultMsg = "Could not open album pages.no middle pages exist";
                return false;
            }

            List<Bitmap> albumPages = new List<Bitmap>();
            Bitmap[] retBmpArr = ImageUtil.SplitImage(firstPage);

            CrossPlatform.Tracer.Trace("18______________");

            Bitmap tmpBmp;

            if (firstPage != null)
            {
                retBmpArr = ImageUtil.SplitImage(firstPage);

                // first.pck decides whether the first spread's halves are swapped; the same flag
                // is reused for the last spread.
                revFirst = NeedsToReverseFirst(System.IO.Path.Combine(albumFolder, "first" + CrossPlatform.OsUtils.DirSepStr + "first.pck"));
                if (revFirst)
                {
                    tmpBmp = retBmpArr[0];
                    retBmpArr[0] = retBmpArr[1];
                    retBmpArr[1] = tmpBmp;
                }

                // After any swap, the left half of the first spread becomes a blank page of the
                // same size, so the real first page sits on the right of the opening spread.
                retBmpArr[0] = ImageUtil.CreateColoredImage(retBmpArr[0].Size, Color.WhiteSmoke);

                albumPages.AddRange(retBmpArr);
            }

            CrossPlatform.Tracer.Trace("19______________");

            // Non-magazine samples are spreads split into two pages and swapped for right-to-left
            // albums; magazine samples are added whole, one page each, with no swap.
            for (i = 0; i < middlePages.Count; i++)
            {
                if (!isMagazine)
                {
                    retBmpArr = ImageUtil.SplitImage(middlePages[i]);

                    if (rightToLeft)
                    {
                        tmpBmp = retBmpArr[0];
                        retBmpArr[0] = retBmpArr[1];
                        retBmpArr[1] = tmpBmp;
                    }

                    if (retBmpArr != null)
                        albumPages.AddRange(retBmpArr);
                }
                else
                {
                    albumPages.Add(middlePages[i]);
                }
            }

            CrossPlatform.Tracer.Trace("20______________");

            if (lastPage != null)
            {
                retBmpArr = ImageUtil.SplitImage(lastPage);
                if (revFirst)
                {
                    tmpBmp = retBmpArr[0];
                    retBmpArr[0] = retBmpArr[1];
                    retBmpArr[1] = tmpBmp;
                }


                // The right half of the last spread becomes blank, mirroring the blank left half
                // of the first spread.
                retBmpArr[1] = ImageUtil.CreateColoredImage(retBmpArr[1].Size, Color.WhiteSmoke);

                if (retBmpArr != null)
                    albumPages.AddRange(retBmpArr);
            }

            // Cleared so that, with no cover sample, the null check below switches to placeholder
            // covers.
            retBmpArr = null;
            CrossPlatform.Tracer.Trace("21______________");

            if (secondCover != null)
            {
                string configPath = System.IO.Path.Combine(albumFolder, "covers" + CrossPlatform.OsUtils.DirSepStr + @"covers.pck");
                TelbeLia.Files.TemplateFileSingle tfs = new TelbeLia.Files.TemplateFileSingle();
                double textHeight = 0.0;

                // If the template cannot be read, textHeight stays 0 and the cover halves keep
                // their full size.
                if (tfs.ReadTemplate(configPath))
                {
                    Point tmpPnt = Point.Empty;
                    for (int j = 0; j < tfs.Elements.Count; j++)
                    {
                        if (tfs.Elements[j] is TelbeLia.Files.RTFTextInstance)
                        {
                            TelbeLia.Files.RTFTextInstance r = (TelbeLia.Files.RTFTextInstance)tfs.Elements[j];
                            if (r.TextAlignCenter && r.EditType == TelbeLia.Files.EditTypes.FixedSize)
                            {
                                if (r.WidthReal == tfs.SizeY)
                                {
                                    // Text height as a percentage of its width: WidthReal 300 and
                                    // HeightReal 30 give textHeight 10.
                                    textHeight = 100.0 / r.WidthReal * (double)r.HeightReal;
                                    break; //only one spine is relevant
                                }
                            }
                        }
                    }
                }

                CrossPlatform.Tracer.Trace("22______________");

                // After the swap, index 0, which becomes the first page, is the right half of the
                // cover spread, and index 1, which becomes the last page, is the left half.
                retBmpArr = ImageUtil.SplitImage(secondCover);
                tmpBmp = retBmpArr[0];
                retBmpArr[0] = retBmpArr[1];
                retBmpArr[1] = tmpBmp;

                CrossPlatform.Tracer.Trace("23______________");

                if (textHeight > 0.0)
                {
                    // Each half keeps only the share of the cover outside the text band.
                    // Continuing the example, emptyPercent is (100 - 10) / 2 = 45, and a
                    // 2000-pixel-wide cover gives newW = 900.
                    double emptyPercent = (100.0 - textHeight) / 2.0;
                    int newW = (int)((double)secondCover.Width / 100.0 * emptyPercent);

                    tmpBmp = new Bitmap(newW, retBmpArr[0].Height);
                    tmpBmp.SetResolution(retBmpArr[0].HorizontalResolution, retBmpArr[0].VerticalResolution);
                    // InsertImage is given Point.Empty. Rotating this half before the insert, and
                    // the copy after it, keeps the outer right-hand columns of the right half
                    // instead of its left ones. RotateFlip changes retBmpArr[0] in place.
                    retBmpArr[0].RotateFlip(RotateFlipType.Rotate180FlipNone);
                    ImageUtil.InsertImage(tmpBmp, retBmpArr[0], Point.Empty);
                    tmpBmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    retBmpArr[0] = tmpBmp;

                    tmpBmp = new Bitmap(newW, retBmpArr[0].Height);
                    tmpBmp.SetResolution(retBmpArr[1].HorizontalResolution, retBmpArr[1].VerticalResolution);
                    // The left half is inserted without rotation, which keeps its left, outer
                    // columns.
                    ImageUtil.InsertImage(tmpBmp, retBmpArr[1], Point.Empty);
                    retBmpArr[1] = tmpBmp;
                }

                CrossPlatform.Tracer.Trace("24______________");

                // Cover halves are scaled to the size of albumPages[0] when widths differ; only
                // the width is compared. albumPages[0] is the blank first-page half, or the first
                // middle page when there is no first sample.
                if (retBmpArr[0].Size.Width != albumPages[0].Size.Width)
                {
                    tmpBmp = new Bitmap(retBmpArr[0], albumPages[0].Size);
                    retBmpArr[0] = tmpBmp;
                    tmpBmp = new Bitmap(retBmpArr[1], albumPages[0].Size);
                    retBmpArr[1] = tmpBmp;
                }
            }

            // With no cover sample, two plain pages sized like the first content page stand in for
            // the covers.
            if (retBmpArr == null)
            {
                retBmpArr = new Bitmap[] { 
                                            ImageUtil.CreateColoredImage(albumPages[0].Size, Color.BurlyWood)
                                            , ImageUtil.CreateColoredImage(albumPages[0].Size, Color.BurlyWood)
                };
            }

            CrossPlatform.Tracer.Trace("25______________");

            // Front cover first and back cover last, so the list now reads cover, inner pages,
            // cover.
            albumPages.Insert(0, retBmpArr[0]);
            albumPages.Add(retBmpArr[1]);

            // Right-to-left albums are read back to front. With a real cover, both covers are
            // saved, the list is reversed and the covers are put back at their ends, so only the
            // inner pages change order. The placeholder covers look identical, so a plain reverse
            // suffices.
            if (rightToLeft)
            {
                if (secondCover != null)
                {
                    retBmpArr[0] = albumPages[0];
                    retBmpArr[1] = albumPages[albumPages.Count - 1];

                    albumPages.Reverse();

                    albumPages[0] = retBmpArr[0];
                    albumPages[albumPages.Count - 1] = retBmpArr[1];
                }
                else
                    albumPages.Reverse();
            }

            // resultMsg is only traced here; the boolean alone decides success.
            bool res = RunAlbumFlashPreview(albumPages, mainFolder, destinationDir, ref html, rightToLeft, ref resultMsg);
            CrossPlatform.Tracer.Trace("26______________");
            if (resultMsg != string.Empty)
                CrossPlatform.Tracer.Trace("Result: " + resultMsg);

            if (!res)
                return false;

            return true;
        }

        /// <summary>
        /// Modifies the caller's list: every bitmap is disposed and replaced by a resized copy.
        /// Requires at least two pages and the run file present in mainFolder. On success html is
        /// the run file's path in destinationDir and resultMsg is empty. On any failure resultMsg
        /// holds a message, starting with the no-pages text set on entry.
        /// </summary>
        static public bool RunAlbumFlashPreview(List<Bitmap> pages, string mainFolder, string destinationDir, ref string html, bool rtl, ref string resultMsg)
        {
            CrossPlatform.Tracer.Trace("27______________");
            resultMsg = "Error opening album pages.No pages found in album";
            CrossPlatform.Tracer.Trace("28______________");
            //Basic page size has to be identical to page[1]
            if (pages == null)
            {
                return false;
            }

            CrossPlatform.Tracer.Trace("29______________");
            if (pages.Count < 2)
                return false;

            // With a 600x800 pages[1], every page, covers included, is stretched or shrunk to
            // 600x800.
            int pageW = pages[1].Width;
            int pageH = pages[1].Height;
            CrossPlatform.Tracer.Trace("baseSiz:" + pageW + ", " + pageH + "______________");

            //resize all pages to basic size
            for (int i = 0; i < pages.Count; i++)
            {
                CrossPlatform.Tracer.Trace("pages[" + i + "] size: " + pages[i].Size.Width + ", " + pages[i].Size.Height + "______________");
                CrossPlatform.Tracer.Trace("changing page " + i + " size from " + pages[i].Size.ToString() + " to " + pageW + "," + pageH + "______________");
                // GetThumbnailImage scales to exactly the given width and height, so aspect ratio
                // is not kept.
                Bitmap newPage = (Bitmap)pages[i].GetThumbnailImage(pageW, pageH, null, IntPtr.Zero);
                pages[i].Dispose();
                pages[i] = newPage;
            }

            CrossPlatform.Tracer.Trace("30______________");
            if (pages.Count == 0)
            {
                return false;
            }

            CrossPlatform.Tracer.Trace("31______________");
            FileSupport.ResolveWorkingDir();
            string absBasePath = System.IO.Path.GetFullPath(mainFolder);
            string xmlDirectory = System.IO.Path.Combine(absBasePath, "xml");
            string pagesDirectory = System.IO.Path.Combine(absBasePath, "pages");

            string runFilePath = System.IO.Path.Combine(absBasePath, STR_FLASH_RUN_FILE), confPath;
            string tmp;

            confPath = System.IO.Path.Combine(absBasePath, "Config.php");
            if (!System.IO.File.Exists(runFilePath))
            {
                resultMsg = "Error opening file " + runFilePath;
                return false;
            }

            CrossPlatform.Tracer.Trace("32______________");
            // Old page images are removed before new ones are written. Errors deleting or creating
            // the folder are swallowed here; a missing folder then makes the first Save below
            // throw and return false.
            if (System.IO.Directory.Exists(pagesDirectory))
            {
                try
                {
                    System.IO.Directory.Delete(pagesDirectory, true);
                }
                catch (Exception z)
                {
                    tmp = z.Message;
                }
            }

            try
            {
                System.IO.Directory.CreateDirectory(pagesDirectory);
            }
            catch (Exception z)
            {
                tmp = z.Message;
            }

            CrossPlatform.Tracer.Trace("32______________");
            int saveCount = 0;

            CrossPlatform.Tracer.Trace("33______________");
            //find jpeg codec
            System.Drawing.Imaging.ImageCodecInfo jpegCodec = null;
            // The encoder is looked up by format GUID because Save with encoder parameters needs
            // an ImageCodecInfo rather than an ImageFormat.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

            for (int i = 0; i < codecs.Length; i++)
            {
                if (codecs[i].FormatID == ImageFormat.Jpeg.Guid)
                {
                    jpegCodec = codecs[i];
                    break;
                }
            }

            if (jpegCodec == null)
            {
                resultMsg = "Error retrieving the ImageCodecInfo of 'Jpeg'";
                return false;
            }

            CrossPlatform.Tracer.Trace("34______________");
            //Define the quality to be retaind (100 is best)
            System.Drawing.Imaging.Encoder jpegQualityEncoder = System.Drawing.Imaging.Encoder.Quality;
            ImageCodecInfo jpegCodecInfo = jpegCodec;
            EncoderParameters jpegEncorderParameters = new EncoderParameters(1);
            // Every page is written at quality 98.
            EncoderParameter jpegParameter = new EncoderParameter(jpegQualityEncoder, (long)98);
            jpegEncorderParameters.Param[0] = jpegParameter;

            CrossPlatform.Tracer.Trace("35______________");
            for (int i = 0; i < pages.Count; i++)
            {

                bool locOK = false;
                try
                {
                    // Any exception returns at once, so saveCount equals i here and page i is
                    // written as (i + 1).jpg, numbered from 1.
                    string tst = System.IO.Path.Combine(pagesDirectory, (saveCount + 1).ToString() + ".jpg");
                    if (System.IO.File.Exists(tst))
                        System.IO.File.Delete(tst);

                    Bitmap newBmp = new Bitmap(pages[i]);
                    CrossPlatform.Tracer.Trace("36______________");

                    //.NET has a bug, if we try to save an image created from a stream, throws out of memory exception when make jpeg
                    newBmp.Save(tst, jpegCodecInfo, jpegEncorderParameters);
                    newBmp.Dispose();

                    locOK = true;
                    CrossPlatform.Tracer.Trace("37______________");

                    CrossPlatform.Tracer.Trace("38______________");
                }
                catch (Exception z)
                {
                    resultMsg = "On save flash images: \r\n" + z.ToString();
                    return false;
                }

                CrossPlatform.Tracer.Trace("39______________");
                if (locOK)
                    saveCount++;
            }

            if (saveCount == 0)
            {
                resultMsg = "Error building pages";
                return false;
            }

            CrossPlatform.Tracer.Trace("40______________");
            string content = "<content width=\"" + pages[0].Width.ToString() + "\" height=\"" + pages[0].Height.ToString()
                           + "\" bgcolor=\"cccccc\" loadercolor=\"ffffff\" panelcolor=\"5d5d61\" buttoncolor=\"5d5d61\" textcolor=\"ffffff\">\r\n";

            // Lists pages/1.jpg to pages/N.jpg in save order. The content size comes from pages[0]
            // after resizing, which is the common page size.
            for (int i = 1; i <= saveCount; i++)
                content += "\t<page src=\"pages/" + i.ToString() + ".jpg\"/>\r\n";
            content += "</content>";

            if (!System.IO.Directory.Exists(xmlDirectory))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(xmlDirectory);
                }
                catch (Exception z)
                {
                    tmp = z.Message;
                    resultMsg = "Error creating folder" + xmlDirectory + "\n" + z.Message;
                    return false;
                }
            }

            tmp = string.Empty;
            try
            {
                tmp = System.IO.Path.Combine(xmlDirectory, "Pages.xml");
                System.IO.File.WriteAllText(tmp, content);
            }
            catch (Exception z)
            {
                string zz = z.Message;
                resultMsg = "Error updating file " + tmp;
                return false;
            }

            CrossPlatform.Tracer.Trace("41______________");
            // The run file is adjusted only when Config.php exists beside it. Every
            // MagazineLeftBegin is first turned into Magazine. For right-to-left, every Magazine
            // is then turned into MagazineLeftBegin. So the file ends the same whichever mode the
            // last run left it in. Errors here are ignored.
            if (System.IO.File.Exists(confPath))
            {
                try
                {
                    string rFile = System.IO.File.ReadAllText(runFilePath);
                    string single = "Magazine", tmp2 = "MagazineLeftBegin";
                    rFile = rFile.Replace(tmp2, single);
                    if (rtl) rFile = rFile.Replace(single, tmp2);
                    System.IO.File.WriteAllText(runFilePath, rFile);
                }
                catch (Exception z)
                {
                    tmp = z.Message;
                }
            }

            CrossPlatform.Tracer.Trace("42______________");
            // The whole template folder, with the new pages and xml, is copied; html is set only
            // after this succeeds.
            bool tempRes = FileSupport.CopyDirectory(mainFolder, destinationDir, true);

            if (!tempRes)
            {
                resultMsg = "Error creating file " + destinationDir;
                return false;
            }

            CrossPlatform.Tracer.Trace("43______________");

            CrossPlatform.Tracer.Trace("44______________");
            html = System.IO.Path.Combine(destinationDir, STR_FLASH_RUN_FILE);
            resultMsg = string.Empty;

            return true;
        }

        /// <summary>
        /// Takes the last list entry for right-to-left albums and the first otherwise, which in the
        /// normal layout is the front cover.
        /// </summary>
        static private bool AddThumbnail(List<Bitmap> pages, bool isRTL, string destination, ref string resultMsg)
        {
            if (pages == null)
                return false;

            if (pages.Count == 0)
                return false;

            Bitmap toSave = isRTL ? pages[pages.Count - 1] : pages[0];

            return AddThumbnail(toSave, destination, ref resultMsg);
        }

        /// <summary>
        /// Saves a JPEG beside destination and named after it: out/album.html gives out/album.jpg.
        /// The page is cloned and encoded into memory, and the stream is rewound to position 0
        /// before SaveStream writes it. On success resultMsg is "Success" rather than empty.
        /// </summary>
        static private bool AddThumbnail(Bitmap page, string destination, ref string resultMsg)
        {
            if (page == null)
            {
                resultMsg = "Error opening file in memory";
                return false;
            }

            string dir = System.IO.Path.GetFullPath(destination);
            dir = System.IO.Path.GetDirectoryName(dir);

            string thumbnailTitle = System.IO.Path.GetFileNameWithoutExtension(destination);
            thumbnailTitle += ".jpg";
            string thumbPath = System.IO.Path.Combine(dir, thumbnailTitle);

            try
            {
                using (Bitmap toSave = (Bitmap)page.Clone())
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    toSave.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);

                    stream.Position = 0;
                    if (!StreamUtil.SaveStream(stream, thumbPath))
                    {
                        resultMsg = "Error opening thumnail image";
                        return false;
                    }

                    stream.Close();
                }
            }
            catch (Exception z)
            {
                resultMsg = "Error saving Thumnail file " + thumbPath + "\n" + z.Message;
                return false;
            }

            resultMsg = "Success";
            return true;
        }

        /// <summary>
        /// Reads the .pck file as text lines and finds the first line containing both BG_PATH and
        /// NonPrintableArea.jpg. From there it walks upward looking for PIC_LEFT lines; the first
        /// whose value after '=' parses above zero returns true. A missing file, no matching line
        /// or any exception gives false.
        /// </summary>
        private static bool NeedsToReverseFirst(string pckFile)
        {
            bool ret = false;
            try
            {
                string[] lines = System.IO.File.ReadAllLines(pckFile);
                if (lines != null)
                {
                    int i;
                    int bgPath = -1;
                    string picTag = "BG_PATH", sample = "NonPrintableArea.jpg";
                    for (i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].IndexOf(picTag) != -1)
                        {
                            if (lines[i].IndexOf(sample) != -1)
                            {
                                bgPath = i;
                                break;
                            }
                        }
                    }

                    if (bgPath > -1)
                    {
                        string lrTag = "PIC_LEFT";
                        for (i = bgPath; i >= 0; i--)
                        {
                            if (lines[i].IndexOf(lrTag) != -1)
                            {
                                int tmpIndex = lines[i].IndexOf('=');
                                if (tmpIndex != -1)
                                {
                                    double d = -1;
                                    // TryParse uses the current culture, so the decimal separator
                                    // in the file must match it.
                                    if (double.TryParse(lines[i].Substring(tmpIndex + 1).Trim(), out d))
                                    {
                                        // -0.0 compares equal to 0.0, so this is simply d > 0. For
                                        // example, "PIC_LEFT = 12.5" gives true, while "PIC_LEFT =
                                        // 0" does not and the search goes on upward.
                                        if (d > -0.0)
                                        {
                                            ret = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception z)
            {
                string a = z.Message;
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Scales both halves to 50x50 and counts distinct colours in each, at most 2500. Returns
        /// true only when the first half has strictly more. A null array, fewer than two images or
        /// a null image gives false.
        /// </summary>
        private static bool NeedsToReverseFirst(Bitmap[] imgArr)
        {
            if (imgArr == null)
                return false;

            if (imgArr.Length < 2)
                return false;

            if (imgArr[0] == null || imgArr[1] == null)
                return false;


            int[] colorCount = new int[] { 0, 0 };

            List<Color>[] allColors = new List<Color>[2];

            Bitmap[] scaled = new Bitmap[]
            {
                new Bitmap(imgArr[0], new Size(50,50)),
                new Bitmap(imgArr[1], new Size(50,50))
            };

            for (int j = 0; j < 2; j++)
            {
                allColors[j] = new List<Color>();
                for (int i = 0; i < scaled[j].Width; i++)
                {
                    for (int u = 0; u < scaled[j].Height; u++)
                    {
                        try
                        {
                            Color c = scaled[j].GetPixel(i, u);
                            // The linear IndexOf search makes the count quadratic in the number of
                            // distinct colours, up to 2500 per image.
                            if (allColors[j].IndexOf(c) == -1)
                                allColors[j].Add(c);
                        }
                        catch (Exception z)
                        {
                            string a = z.Message;
                        }
                    }
                }

                colorCount[j] = allColors[j].Count;
            }

            if (colorCount[0] > colorCount[1])
                return true;

            return false;
        }
    }
}
