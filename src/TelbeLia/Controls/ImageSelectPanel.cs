/*
 * A PictureBox that lets the user choose a bitmap by file dialog or by dropping a file. The file's
 * extension is checked against a filter, its size is optionally checked against ImageWidth and
 * ImageHeight, and the image is displayed scaled to fit. SelectImage is the shared check-and-load
 * path for both the dialog and drag-drop. A bitmap it returns goes through the Image setter, which
 * keeps the original in m_SelectedImage and shows a scaled copy. OnPaint draws a two-pixel
 * DefaultErrorColor frame while the original breaks the size rule. Click and drag handlers exist
 * only after ImplementImageSelectClick or ImplementImageDrag is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    public partial class ImageSelectPanel : PictureBox
    {

        #region Protected Fields
        /// <summary>
        /// Expected width in pixels. When both this and m_Height are 0, IsPictureSizeValid skips
        /// the size rule, but SelectImage still compares against them.
        /// </summary>
        protected int       m_Width = 0;
        protected int       m_Height = 0;
        /// <summary>
        /// When false, every image counts as valid and no size prompt is shown.
        /// </summary>
        protected bool      m_CheckSize = false;
        protected string    m_ImageSelectFilter = STR_FILTER_ALL;

        /// <summary>
        /// Full-size bitmap last accepted; base.Image holds only a scaled copy of it.
        /// </summary>
        protected Bitmap    m_SelectedImage = null;
        #endregion

        #region Properties
        /// <summary>
        /// Uses the OpenFileDialog filter format of a description, then '|', then
        /// semicolon-separated patterns.
        /// </summary>
        public static string STR_FILTER_ALL
        {
            get
            {
                return "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG";
            }
        }
        public static string STR_FILTER_PNG
        {
            get
            {
                return "PNG(*.PNG)|*.PNG";
            }
        }
        public static string STR_FILTER_JPG
        {
            get
            {
                return "Jpeg(*.JPG)|*.JPG";
            }
        }
        public static string STR_FILTER_BMP
        {
            get
            {
                return "Bmp(*.BMP)|*.BMP";
            }
        }
        public static string STR_FILTER_GIF
        {
            get
            {
                return "Gif(*.GIF)|*.GIF";
            }
        }

        public static string STR_FILE_LANG_STR
        {
            get
            {
                return "File";
            }
        }

        public static Color DefaultErrorColor
        {
            get
            {
                return Color.DarkRed;
            }
        }

        public int ImageWidth
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        public int ImageHeight
        {
            get
            {
                return m_Height;
            }
            set
            {
                m_Height = value;
            }
        }

        public bool CheckImageSize
        {
            get
            {
                return m_CheckSize;
            }
            set
            {
                m_CheckSize = value;
            }
        }

        public string ImageSelectFilter
        {
            get
            {
                return m_ImageSelectFilter;
            }
            set
            {
                m_ImageSelectFilter = value;
            }
        }

        public Bitmap SelectedImage
        {
            get
            {
                return m_SelectedImage;
            }
        }

        /// <summary>
        /// Judges m_SelectedImage, so an empty panel reports valid.
        /// </summary>
        public bool IsImageValid
        {
            get
            {
                return IsPictureSizeValid();
            }
        }

        /// <summary>
        /// Hides PictureBox.Image so every assignment also sets m_SelectedImage and scales the
        /// display. A non-null value is cast to Bitmap, so any other Image type throws
        /// InvalidCastException.
        /// </summary>
        public new Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                if(value == null)
                {
                    m_SelectedImage = null;
                    base.Image = null;
                    // The background is cleared too, so the 1x1 bitmap that SetImage stretched
                    // behind the picture does not remain.
                    base.BackgroundImage = null;
                }
                else
                {
                    m_SelectedImage = (Bitmap)value;
                    SetImage(m_SelectedImage);
                }
            }
        }
        #endregion

        #region Constructors
        public ImageSelectPanel()
        {
            InitializeComponent();

            SizeMode = PictureBoxSizeMode.CenterImage;
        }
        #endregion

        #region Select Image Methods
        /// <summary>
        /// Each call attaches one more pair of handlers. AllowDrop is also set by
        /// InitializeComponent.
        /// </summary>
        public void ImplementImageDrag()
        {
            // set up drag drop
            this.AllowDrop = true;
            this.DragDrop += new DragEventHandler(ImagePanel_DragDrop);
            this.DragEnter += new DragEventHandler(ImagePanel_DragEnter);
        }

        public void ImplementImageSelectClick()
        {
            // set up on click event
            this.Click -= new EventHandler(ImagePanel_Click);
            // Removing before adding leaves exactly one subscription, however often this is
            // called.
            this.Click += new EventHandler(ImagePanel_Click);
        }

        public void RunImageSelect(string FilterString)
        {
            // Uses the filter argument rather than ImageSelectFilter. A cancelled or rejected
            // selection keeps the current image.
            Bitmap image = SelectImageDlg(FilterString, CheckImageSize, ImageWidth, ImageHeight);

            if(image != null)
                Image = image;
        }

        protected Bitmap SelectImageDlg(string SelectFilter, bool CheckSize, int Width, int Height)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;

            dlg.Title = ApplicationTexts.Global.Text(51121);
            dlg.Filter = SelectFilter;

            dlg.ShowDialog();
            string fileName = dlg.FileName;
            dlg.Dispose();
            
            // The dialog result is not read; a cancelled dialog leaves FileName empty, which ends
            // here with null.
            if(fileName == String.Empty)
                return null;

            return SelectImage(fileName, SelectFilter, CheckSize, Width, Height);
        }

        public static Bitmap SelectImage(string FileName, string SelectFilter, bool CheckSize, int Width, int Height)
        {
            Bitmap image = null;

            // check file name
            if(Path.GetFileName(FileName) == String.Empty)
            {
                // Reached for an empty name or one ending in a directory separator, since
                // GetFileName then returns an empty string.
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51111),
                                ApplicationTexts.Global.Text(51001),
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return null;
            }

            // check extension
            if(SelectFilter != String.Empty)
            {
                // The extension includes the leading dot and is empty for a name without one.
                string ext = Path.GetExtension(FileName);
            
                // A substring test on the lowercased filter. For example, ".png" is found in "png
                // files(*.png)|*.png". An empty extension is found at index 0, so it passes and
                // the Bitmap load decides.
                if(SelectFilter.ToLower().IndexOf(ext.ToLower()) == -1)
                {
                    // The first '|' segment is the filter's description, such as "PNG
                    // Files(*.PNG)", which is shown as the allowed type.
                    string filter = SelectFilter.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries)[0];
            
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51112) + 
                                    " " + ext + "\n" +
                                    ApplicationTexts.Global.Text(51113) + 
                                    " " + filter,
                                    ApplicationTexts.Global.Text(51001),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return null;
                }
            }

            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Any load failure is reported with the exception message and leaves image null.
                image = new Bitmap(FileName);
            }
            catch(Exception ex)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51114) + ex.Message,
                                ApplicationTexts.Global.Text(51001),
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            

            if(image == null)
                return null;


            // check size
            bool isValidSize = true;

            if(CheckSize)
            {
                // Example: expected 64x32 and file 64x64 brings up the prompt. Answering Yes still
                // returns the image, which the panel then shows with the error frame.
                if(image.Width != Width || image.Height != Height)
                {
                    string message = ApplicationTexts.Global.Text(51101) + " \n";
                    // The actual size is listed height first, then width.
                    message +=  ApplicationTexts.Global.Text(51102) + " " + image.Height + " , "  + 
                                ApplicationTexts.Global.Text(51103) + image.Width + "\n\n";
                    message += ApplicationTexts.Global.Text(51104) + "\n";
                    message += ApplicationTexts.Global.Text(51102) + Height + " , "  + 
                                ApplicationTexts.Global.Text(51103) + Width + "\n\n";
                    message +=  ApplicationTexts.Global.Text(51105);

                    DialogResult rst = CultureSupport.ShowMessageBox(   message,
                                                        ApplicationTexts.Global.Text(51002),
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    if(rst != DialogResult.Yes)
                        isValidSize = false;
                }
            }

            Cursor.Current = oldCursor;

            if(isValidSize)
                return image;

            image.Dispose();
            return null;
        }


        /// <summary>
        /// Only sets m_ImageSelectFilter, which the click and drop handlers use. Any format other
        /// than the four named keeps the all-images filter.
        /// </summary>
        public void SetFilter(System.Drawing.Imaging.ImageFormat filter)
        {
            string filterString = STR_FILTER_ALL;

            if(filter == System.Drawing.Imaging.ImageFormat.Bmp)
                filterString = STR_FILTER_BMP;
            else if(filter == System.Drawing.Imaging.ImageFormat.Jpeg)
                filterString = STR_FILTER_JPG;
            else if(filter == System.Drawing.Imaging.ImageFormat.Png)
                filterString = STR_FILTER_PNG;
            else if(filter == System.Drawing.Imaging.ImageFormat.Gif)
                filterString = STR_FILTER_GIF;

            m_ImageSelectFilter = filterString;
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Scales to fit inside size while keeping the aspect ratio. Example: a 300x100 image in
        /// 226x138 gives 100/300 &lt; 138/226, so the width becomes 226 and the height 100/300*226
        /// = 75, giving a 226x75 result.
        /// </summary>
        public static Bitmap GetSizedBitmap(Bitmap image, System.Drawing.Size size)
        {
            if(image == null)
                return null;

            // Only an image smaller than the frame in both dimensions is returned unscaled. A
            // 100x150 image in 226x138 still takes the scaling path, because its height is not
            // smaller.
            if(image.Height < size.Height & image.Width < size.Width)
                return (Bitmap)image.Clone();

            double ImHeight = image.Height; 
            double ImWidth = image.Width;
            double resHeight = ImWidth;
            double resWidth = ImHeight;
            Point pos = new Point();

            // Compares height-to-width ratios. A relatively wider image is fitted to the frame
            // width, otherwise to the frame height.
            if((ImHeight / ImWidth) < ((double)size.Height / (double)size.Width))
            {
                resWidth = size.Width;
                resHeight = ImHeight / ImWidth * resWidth;
                pos = new Point(0, (int)(size.Height - resHeight)/2);
            }
            else
            {
                resHeight = size.Height;
                resWidth = ImWidth / ImHeight * resHeight;

                pos = new Point((int)((size.Width - resWidth)/2), 0);
            }

            // Builds a new resampled bitmap; the source image is left as it was.
            Bitmap nework = new Bitmap(image, new Size((int)resWidth, (int)resHeight));

            return nework;
        }
        public static Bitmap GetSizedBitmap(Bitmap image, Control frame)
        {
            return GetSizedBitmap(image, frame.Size);
        }
        #endregion

        #region EventHandlers
        private void ImagePanel_Click(object sender, System.EventArgs e)
        {
            // check whether click was with left-click
            if(e.GetType() != typeof(MouseEventArgs))
                return;

            // A click from the keyboard or from code carries plain EventArgs and was rejected
            // above; only a left mouse click opens the dialog.
            MouseEventArgs info = (MouseEventArgs)e;

            if(info.Button != MouseButtons.Left)
                return;

            Bitmap image = SelectImageDlg(ImageSelectFilter, CheckImageSize, ImageWidth, ImageHeight);

            if(image != null)
                Image = image;
        }

        private void ImagePanel_DragEnter(object sender, DragEventArgs e)
        {
            // Any drag is accepted as a copy; the data is filtered only on drop.
            e.Effect = DragDropEffects.Copy;
        }

        private void ImagePanel_DragDrop(object sender, DragEventArgs e)
        {
            if(e.Data == null) return;

            List<string> allFormats = new List<string>(e.Data.GetFormats());
            string FileDropFormat = DataFormats.FileDrop;
            // Drops that do not include file names, such as text, end here with no change.
            int indx = allFormats.IndexOf(FileDropFormat);

            if(indx == -1)
                return;

            try
            {
                object ob = e.Data.GetData(DataFormats.FileDrop);
                
                string[] files = (string[])ob;

                if(files.Length > 0)
                {
                    // From a multi-file drop, only the first file is tried.
                    string FileName = files[0];

                    Bitmap image = SelectImage(FileName, ImageSelectFilter, CheckImageSize, 
                        ImageWidth, ImageHeight);

                    if(image != null) // select only valid image
                        Image = image;
                }
            }
            catch(Exception ex)
            {
                // Any exception, for instance from the string[] cast, is caught and discarded,
                // leaving the current image unchanged.
                string exMes = ex.Message;
            }
        }


        private void RunImageDrop(object sender, DragEventArgs e)
        {
        }
        #endregion

        #region Checks

        private bool IsPictureSizeValid()
        {
            return IsPictureSizeValid(m_SelectedImage);
        }

        private bool IsPictureSizeValid(Image image)
        {
            bool ok = true;

            try
            {
                // An image is invalid only when checking is on, an image exists, at least one
                // expected dimension is nonzero and either side differs. Example: expected 32x32
                // with a 32x16 image gives false.
                if(m_CheckSize)
                    if(image != null)
                        if(m_Height != 0 || m_Width != 0)
                            if(image.Height != m_Height || image.Width != m_Width)
                                ok = false;
            }
            catch(Exception ex)
            {
                string s = ex.Message; // empty picture box
                return true;
            }

            return ok;
        }
        #endregion


        #region Setters
        private void SetImage(Bitmap image)
        {
            if (image == null)
            {
                if (Image != null) Image = null;
                return;
            }

            Image oldImage = base.Image;
            Image oldBackground = base.BackgroundImage;

            // maybe our picture has colored parts wich are the same as ErrorColor (CLEAR for example)
            // there's no way to view such image without additional decorations (border or something)
            if (IsPictureSizeValid(image))
            {
                // A valid image is fitted 2 pixels smaller, for example 226x138 in a 228x140
                // panel.
                base.Image = GetSizedBitmap((Bitmap) image, new Size(Width - 2, Height - 2));
            }
            else
            {
                // An invalid image is fitted 5 pixels smaller, for example 223x135. Centred, that
                // leaves the outer two pixels on each side for the error frame.
                base.Image = GetSizedBitmap((Bitmap) image, new Size(Width - 5, Height - 5));
            }

            // for all unnecessary corners to be occupied
            base.BackgroundImage = new Bitmap(1, 1);

            if (oldImage != null) oldImage.Dispose();
            if (oldBackground != null) oldBackground.Dispose();
        }
        #endregion

        #region Paint events
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The frame is drawn before base.OnPaint draws the centred image. The extra shrinking
            // in SetImage keeps the image off the frame pixels.
            if(!IsPictureSizeValid())
            {
                // paint error !
                DrawFrame(new Rectangle(new Point(), Size), pe.Graphics, DefaultErrorColor, 2);
            }

            base.OnPaint(pe);
        }

        private void DrawFrame(Rectangle bounds, Graphics graphics, Color color, int pixelSize)
        {
            Pen errorPen = new Pen(color);

            for(int i = 0; i < pixelSize; i++)
            {
                Rectangle errorRect = new Rectangle();

                errorRect.X = bounds.X + i;
                errorRect.Y = bounds.Y + i;
                // Each ring keeps the same size and shifts by i. DrawRectangle covers width+1
                // pixels, so with pixelSize 2 on 228x140 the rectangles (0,0,226,138) and
                // (1,1,226,138) fill exactly the outer two-pixel band.
                errorRect.Width = bounds.Width - pixelSize;
                errorRect.Height = bounds.Height - pixelSize;

                graphics.DrawRectangle(errorPen, errorRect);
            }

            errorPen.Dispose();
        }
        #endregion
    }
}
