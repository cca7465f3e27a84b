/*
 * Shrinks an album order's picture files so that each is no larger than its page placements need
 * for printing. ShrinkAlbumOrder walks every file in the shared CommonData and asks
 * CheckImageMaxSize for the largest dimension needed. It writes a reduced copy beside the file and
 * keeps that copy only if it is smaller than the order folder's original. CheckImageMaxSize visits
 * each page listed in the file's Used, CheckImageSizeForAlbumPage each picture element naming the
 * file, and CheckImageSizeForPic computes the size at the configured DPI. A zero at any level
 * means keep the full image. Static overloads take CommonData explicitly; the instance wrappers
 * pass m_commonData.
 */
using System;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Controls;
using TelbeLia.Utilities;

using static TelbeLia.Utilities.ApplicationTexts;

using CrossPlatform;

namespace AlbumMaker.Utils
{
	public class OrderManipulation
    {
        /// <summary>
        /// Shared data from the constructor: files, pages, configuration and order data, read by
        /// every method here.
        /// </summary>
        protected CommonData m_commonData = null;

        public OrderManipulation(CommonData commonData)
        {
            m_commonData = commonData;
        }

        public void ShrinkAlbumOrder(string tempFolder, Form form)
        {
            ProgressManager progress = new ProgressManager();
            // Range 0 to Files.Count in steps of 1, matching the single UpdateProgress call per
            // file.
            progress.InitProgressDisplay(form, 0, m_commonData.Files.Count, 1, Global.Text(10306), !Global.RightToLeft);

            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                progress.UpdateProgress();

				// Assumes every entry in Files is an AlbumPicFileData; any other type throws
				// InvalidCastException.
				AlbumPicFileData data = (AlbumPicFileData)m_commonData.Files[i];
                data.CalculateSize();

                // The temp folder copy is both the input and the output of resizing.
                string fileName = tempFolder + OsUtils.DirSepStr + "Pictures" + OsUtils.DirSepStr + data.Name;
                // Same name under BaseFolder/<order number>/Pictures; it is used only for the size
                // comparison and as the fallback copy source.
                string originalFileName = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr +  m_commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + "Pictures" + OsUtils.DirSepStr + data.Name;

                string destFileName = fileName;

                // Must start at 0, because CheckImageMaxSize only raises it through Math.Max.
                int maxSize = 0;

                if (CheckImageMaxSize(data, ref maxSize))
                {
                    // Zero means some placement needs the full image or the file is on no page, so
                    // the file stays untouched.
                    if (maxSize == 0)
                    {
                        System.Console.WriteLine("leaving original size");
                    }
                    else
                    {
                        // For example, photo.jpg becomes phototmp1.jpg in the same folder.
                        string tempFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(destFileName), System.IO.Path.GetFileNameWithoutExtension(destFileName) + "tmp1" + System.IO.Path.GetExtension(destFileName));
                        if (ImageManipulation.CreateLowResFile(fileName, tempFileName, maxSize, 95))
                        {
                            try
                            {
                                // The reduced file is kept only if it is strictly smaller in
                                // bytes; otherwise it is deleted and the temp folder file stays as
                                // it was.
                                if (FileIsSmaller(tempFileName, originalFileName))
                                {
                                    CopyLowResFile(originalFileName, destFileName, tempFileName);
                                }
                                else
                                {
                                    try
                                    {
                                        // A failed delete is ignored and leaves the tmp1 file
                                        // behind.
                                        System.IO.File.Delete(tempFileName);
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            catch(Exception e)
                            {
                                // The error is shown and processing moves on to the next file.
                                MessageBox.Show(e.Message);
                                continue;

                            }
                        }
                        else
                        {
                            System.Console.WriteLine("error creating res file, reconstructing original image");
                        }
                        		
                    }
                }
                else
                {
                    //no need to cancel, coz we calculated by print size, just leave it as is;
                    System.Console.WriteLine("error calculating max dimensions size for image: " + fileName);
                }
            }

            progress.CleanProgressDisplay();
        }

        /// <summary>
        /// Deletes dest and moves the temp file into its place, trying up to four times a second
        /// apart. If every move fails, it copies the order folder original into dest, also up to
        /// four times. That fallback means at most about eight seconds of waiting.
        /// </summary>
        protected bool CopyLowResFile(string originalFileName, string destFileName, string tempFileName)
        {
            try
            {
                System.IO.File.Delete(destFileName);
            }
            catch
            {
                // File.Delete does not throw for a missing file, so this path is taken when dest
                // cannot be removed; temp and dest are then left unchanged.
                return true;
            }

            for(int i = 0; i < 4; i++)
            {
                try
                {
                    System.IO.File.Move(tempFileName, destFileName);
                    return true;
                }
                catch
                {
                }

                //try couple of seconds passing before giving up...
                System.Threading.Thread.Sleep(1000);
            }

            for(int i = 0; i < 4; i++)
            {
                try
                {
                    System.IO.File.Copy(originalFileName, destFileName);
                    return true;
                }
                catch(Exception e)
                {
                    System.Threading.Thread.Sleep(1000);

                    // Only the last copy attempt reports its error.
                    if (i == 3)
                        MessageBox.Show(e.Message);
                }
            }

            // Reached only when every move and every copy failed, so dest may now be missing.
            return false;
        }


        /// <summary>
        /// Compares byte lengths; any error, such as a missing file, yields false, which makes the
        /// caller discard the reduced file.
        /// </summary>
        protected bool FileIsSmaller(string fileName, string originalFileName)
        {
            try
            {
                System.IO.FileInfo newFile = new System.IO.FileInfo(fileName);
                System.IO.FileInfo oldFile = new System.IO.FileInfo(originalFileName);

                return (newFile.Length < oldFile.Length);

            }
            catch
            {
                return false;
            }
        }


        protected bool FileIsSmaller(string fileName, AlbumPicFileData data)
        {
            int p = 3;
            int w = 0;
            int h = 0;
            ImageManipulation.GetImageFileDimensions(fileName, ref p, ref w, ref h);

            // An unreadable size counts as not smaller.
            if (h == 0 || w == 0)
                return false;

            // Compares pixel areas, for example 1000x800 = 800000 against a real 2000x1500 =
            // 3000000 gives true.
            if (w * h < data.RealHeight * data.RealWidth)
                return true;

            return false;
        }




        /// <summary>
        /// the purpose of this function is to check which dimension size
        /// the picture needs for printing the album pages it is used on.
        /// 
        /// if minDimensionSize == 0 then use this image as is...
        /// </summary>
        public static bool CheckImageMaxSize(CommonData commonData, AlbumPicFileData fileData, ref int minDimensionSize)
        {
            // minDimensionSize is not reset here, so callers must pass 0; each Used entry is an
            // index into PagesData.
            for (int i = 0; i < fileData.Used.Count; i++)
            {
                int pageIndex = (int)fileData.Used[i];

                PageData pageData = (PageData)commonData.PagesData[pageIndex];

                int maxSize = 0;

                if (pageData.TemplateFileSingle != null)
                {
                    if (!CheckImageSizeForAlbumPage(commonData, fileData, pageData.TemplateFileSingle, ref maxSize))
                    {
                        return false;
                    }
                }

                // A page with no template, or one needing the full image, ends the search with 0,
                // since one full-size use rules out shrinking.
                if (maxSize == 0)
                {
                    minDimensionSize = 0;
                    return true;
                }


                // The largest need over all pages wins.
                minDimensionSize = Math.Max(minDimensionSize, maxSize);
            }

            // Adds a 10 pixel margin, for example needs of 1200 and 1800 give 1810. An empty Used
            // leaves 0.
            if (minDimensionSize > 0)
                minDimensionSize = minDimensionSize + 10;

            return true;
        }

        protected bool CheckImageMaxSize(AlbumPicFileData fileData, ref int minDimensionSize)
        {
            return CheckImageMaxSize(m_commonData, fileData, ref minDimensionSize);
        }


        public static bool CheckImageSizeForAlbumPage(CommonData commonData, 
            AlbumPicFileData fileData, TemplateFileSingle page, ref int minDimSize)
        {
            // Reset to 0, so a page where the file has no picture element reports 0, which the
            // caller treats as full size.
            minDimSize = 0;

            int tempMinDimSize = 0;

            for (int i = 0; i < page.Elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement)page.Elements[i];

                if (el == null)
                {
                    continue;
                }

                switch (el.Type)
                {
                    case TmplFileElement.ElTypes.Pic:
                        {
                            int w = 0;
                            int h = 0;

                            PicInstance pic = (PicInstance)el;

                            if (pic.FileName != fileData.Name)
                                continue;

                            CheckImageSizeForPic(commonData, page, pic, ref w, ref h, fileData);

                            // A zero side means this placement needs the full image, so the whole
                            // page reports 0 at once.
                            if ((h == 0) || (w == 0))
                            {
                                minDimSize = 0;
                                return true;
                            }

                            // Takes the longer side, for example 900x1400 gives 1400, then the
                            // maximum over all placements of this file on the page.
                            tempMinDimSize = Math.Max(w, h);

                            minDimSize = Math.Max(minDimSize, tempMinDimSize);
                        }
                        break;
                }
            }

            // Every return in this method is true.
            return true;
        }

        protected bool CheckImageSizeForAlbumPage(AlbumPicFileData fileData, TemplateFileSingle page, ref int minDimSize)
        {
            return CheckImageSizeForAlbumPage(m_commonData, fileData, page, ref minDimSize);
        }

        /// <summary>
        /// this function calculates size from picture insance
        /// touple elements against file and page sizes, and picture sizes...
        /// </summary>
        public static bool CheckImageSizeForPic(CommonData commonData, TemplateFileSingle page, PicInstance pic,
            ref int maxWidth, ref int maxHeight, AlbumPicFileData fileData)
        {
            // Starts from the file's real pixel size; CalculateOptimalSizesForPicInstance replaces
            // w and h with the size this placement needs at SentPicDPI.
            int w = fileData.RealWidth;
            int h = fileData.RealHeight;

            commonData.PaintUtils.CalculateOptimalSizesForPicInstance(page, fileData, pic, commonData.ConfigData.SentPicDPI, ref w, ref h);

            maxWidth = w;
            maxHeight = h;

            // A need within 10 pixels of either real side means no useful shrink, for example real
            // 3000x2000 with need 2995x1500 gives 2995 > 2990, so both outputs become 0.
            if (w > (fileData.RealWidth - 10) || h > (fileData.RealHeight - 10))
            {
                maxWidth = 0;
                maxHeight = 0;
            }

            return true;
        }

        public bool CheckImageSizeForPic(TemplateFileSingle page, PicInstance pic,
            ref int maxWidth, ref int maxHeight, AlbumPicFileData fileData)
        {
            return CheckImageSizeForPic(m_commonData, page, pic, ref maxWidth, ref maxHeight, fileData);
        }


        /// <summary>
        /// this is useful several places in album size checking algorithm
        /// updates out image size by converting possibly floating point numbers
        /// into whole numbers...
        /// </summary>
        protected void UpdateImageOutSize(int imageW, int imageH, int tempOutW, int tempOutH, ref int outW, ref int outH)
        {
            // Each side keeps the larger of its current and candidate values, capped at the image
            // size: for image 2000x1500, out 800x600 and candidate 2500x700, the result is
            // 2000x700.
            outW = tempOutW > outW ? tempOutW : outW;

            if (outW > imageW)
                outW = imageW;

            outH = tempOutH > outH ? tempOutH : outH;

            if (outH > imageH)
                outH = imageH;
        }
    }
}
