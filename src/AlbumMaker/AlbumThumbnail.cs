/*
 * Builds a stacked, skewed preview of an album from the SampleImage.jpg in each page folder.
 * CreateAlbumThumbnail gets the sample paths from CollectSamples and passes them to
 * CreateThumbnail. CreateThumbnail sizes the canvas from the static defaults and the last sample
 * used. The DrawThumbnail overloads then clear the canvas and paint the samples back to front.
 * CreateImage separately loads one file into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace AlbumMaker {
    public class AlbumThumbnail{
        //  Design time default values
        private static int m_width = 200;
        private static int m_height = 200;
        private static double m_angle = 5;
        private static double m_angleAdd = 5;
        private static int m_count = 4;
        private static Color m_backColor = Color.Transparent;
        private static Pen m_borderPen = new Pen(Color.FromArgb(127, 127, 127, 127), 2);

        /// <summary>
        /// Copies the decoded image into a new Bitmap so the stream can be closed at once. Returns
        /// null if the file is missing or cannot be read; the error only goes to debug output.
        /// </summary>
        public static Bitmap CreateImage(string filePath){
            Bitmap bmp = null;

            if (File.Exists(filePath)){
                FileStream fs = null;
                try{
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    using (Image img = Image.FromStream(fs)) {
                        bmp = new Bitmap(img);
                    }
                }catch (Exception ex){
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }finally{
                    if (fs != null){
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }

            return bmp;
        }

        /// <summary>
        /// Parses the trailing digits. For ".../page12" the loop stops on 'e', the index steps
        /// forward, and "12" gives 12.
        /// </summary>
        private static int GetPageNumber(string folderPath) {

            int iResult = Int32.MinValue;

            int i = folderPath.Length;
            while (char.IsDigit(folderPath[--i])) ;
            iResult = Int32.Parse(folderPath.Substring(++i));

            return iResult;
        }

        public static string[] CollectSamples(string albumFolder) {
            List<string> imageFiles = new List<string>();
            // Sorting by that number puts page10 after page2, which a text sort would not.
            List<string> albumPageFolders = new List<string>( Directory.GetDirectories(albumFolder, "page*").OrderBy((albumPage) => { return GetPageNumber(albumPage); }));

            for (int i=0; i<albumPageFolders.Count; i++) {
                string pageFolder = albumPageFolders[i];
                string sampleImageFile = Path.Combine(pageFolder, "SampleImage.jpg");
                if (File.Exists(sampleImageFile)) {
                    imageFiles.Add(sampleImageFile);
                }
            }

            return imageFiles.ToArray();
        }

        private static void DrawThumbnail(
                                Graphics graphics, string[] files, int count,
                                int width, int height,
                                double angle, double angleAdd,
                                Pen borderPen) {

            // count becomes the index of the last sample drawn. Drawing runs from it down to
            // files[0], so files[0] ends up on top.
            count = Math.Min(files.Length, count) - 1;
            for (int i = count; i >= 0; i--) {
                using (Image image = Image.FromFile(files[i], false)) {
                    GraphicsState states = graphics.Save();
                    // Lower layers lean less: with 4 samples, files[3] is at 5 degrees and
                    // files[0] at 20.
                    double rad = (angle + (count - i) * angleAdd) * Math.PI / 180;
                    Matrix matrix = new Matrix();
                    // Scale is prepended, so x is scaled by cos before y gains tan times it,
                    // giving y + x·sin. The layer narrows, and its right edge drops by width·sin,
                    // the amount CreateThumbnail reserves.
                    matrix.Shear(0, (float)Math.Tan(rad));
                    matrix.Scale((float)Math.Cos(rad), 1);
                    graphics.MultiplyTransform(matrix);
                    matrix.Dispose();
                    graphics.DrawImage(image, 0, 0, width, height);
                    graphics.DrawRectangle(borderPen, 0, 0, width, height);
                    graphics.Restore(states);
                }
            }
        }

        private static Image DrawThumbnail(
                                Image image, string[] files, int count,
                                int width, int height,
                                double angle, double angleAdd,
                                Color backColor, Pen borderPen) {
            using (Graphics graphics = Graphics.FromImage(image)) {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // The transparent default stays transparent only because the canvas is 32-bit
                // ARGB.
                graphics.Clear(backColor);
                DrawThumbnail(graphics, files, count, width, height, angle, angleAdd, borderPen);
            }

            return image;
        }

        private static Image CreateThumbnail(string[] files, int count, int width, int height) {
            if (CrossPlatform.OsUtils.IsMac) return new Bitmap(200, 200);

            Image image = null;
            int bwidth, bheight;
            //  Get size of the bottom image for calculate the size of all.
            int counta = Math.Min(files.Length, count) - 1;
            // No samples, or a count of zero or less, gives null.
            if (counta < 0) return image;
            string file = files[counta];
            using (Image clear = Image.FromFile(file, false)) {
                //  For reducing extra area, calculate the maximum value of thumbnail view.
                double aspect = (double)clear.Width / clear.Height;
                bwidth = width;
                // Fits the sample inside width×height keeping its aspect. 400x300 gives 200x150,
                // while 300x600 would be 200x400, too tall, so it becomes 100x200. Every sample is
                // drawn at this size.
                if ((bheight = (int)(bwidth / aspect + 0.5)) > height) bwidth = (int)((bheight = height) * aspect + 0.5);
                //  Calculate the size of the thumbnail view.
                double radian = (m_angle + counta * m_angleAdd) * Math.PI / 180;
                // The top layer leans most, 20 degrees for 4 samples. 200·sin 20° ≈ 68.4 rounds to
                // 68, so 200x150 gives a 202x220 canvas.
                int exarea = (int)(bwidth * Math.Sin(radian) + 0.5);
                width = bwidth + 2;
                height = bheight + exarea + 2;
            }

            image = new Bitmap(width, height, PixelFormat.Format32bppArgb);

            DrawThumbnail(
                image, files, count, bwidth, bheight,
                m_angle, m_angleAdd, m_backColor, m_borderPen);

            return image;
        }

        private static Image CreateAlbumThumbnail(string albumFolder) {
            Image image = null;

            image = CreateThumbnail(CollectSamples(albumFolder),
                                        m_count, m_width, m_height);
            return image;
        }

        /// <summary>
        /// Both public methods build the same thumbnail from the order item's album folder.
        /// </summary>
        public static Image CreateAlbumThumbnail(OrderItem orderItem) {
            return CreateAlbumThumbnail(orderItem.AlbumFolder);
        }
        public static Image CreateAlbumCoverThumbnail(OrderItem orderItem) {
            return CreateAlbumThumbnail(orderItem.AlbumFolder);
        }
    }
}
