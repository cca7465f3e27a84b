/*
 * The small pictures of the folder tree, indexed by ShellItem.ImageIndex: a folder, an open
 * folder (for the selected one), a drive and the desktop. They are drawn once, in 16 and 32 pixel
 * sizes, since there is no system icon list to borrow them from.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
    internal static class ShellImageList
    {
        private static ImageList s_smallImageList = null;
        private static ImageList s_largeImageList = null;

        /// <summary>
        /// Gives the tree the small pictures.
        /// </summary>
        public static void SetSmallImageList(TreeView treeView)
        {
            treeView.ImageList = GetImageList(true);
        }

        /// <summary>
        /// The picture at index as an icon; null when there is no such picture.
        /// </summary>
        public static Icon GetIcon(int index, bool small)
        {
            ImageList list = GetImageList(small);
            if (index < 0 || index >= list.Images.Count)
                return null;
            try
            {
                return Icon.FromHandle(((Bitmap)list.Images[index]).GetHicon());
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static ImageList GetImageList(bool small)
        {
            if (small)
                return s_smallImageList ?? (s_smallImageList = CreateImageList(16));
            return s_largeImageList ?? (s_largeImageList = CreateImageList(32));
        }

        private static ImageList CreateImageList(int size)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            list.Images.Add(DrawFolder(size, false));   // ShellItem.IMAGE_FOLDER
            list.Images.Add(DrawFolder(size, true));    // ShellItem.IMAGE_FOLDER_OPEN
            list.Images.Add(DrawDrive(size));           // ShellItem.IMAGE_DRIVE
            list.Images.Add(DrawDesktop(size));         // ShellItem.IMAGE_DESKTOP
            return list;
        }

        private static Bitmap DrawFolder(int size, bool open)
        {
            Bitmap bitmap = new Bitmap(size, size);
            float u = size / 16f;
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush back = new SolidBrush(Color.FromArgb(230, 180, 60)))
            using (Brush front = new SolidBrush(Color.FromArgb(250, 210, 90)))
            using (Pen edge = new Pen(Color.FromArgb(150, 110, 30)))
            {
                // Tab and back of the folder.
                g.FillRectangle(back, 1 * u, 3 * u, 6 * u, 2 * u);
                g.FillRectangle(back, 1 * u, 4 * u, 14 * u, 10 * u);
                g.DrawRectangle(edge, 1 * u, 4 * u, 14 * u, 10 * u);
                if (open)
                {
                    // The front flap tilts down when the folder is open.
                    PointF[] flap = { new PointF(3 * u, 7 * u), new PointF(15.5f * u, 7 * u), new PointF(13 * u, 14 * u), new PointF(1 * u, 14 * u) };
                    g.FillPolygon(front, flap);
                    g.DrawPolygon(edge, flap);
                }
                else
                {
                    g.FillRectangle(front, 1 * u, 6 * u, 14 * u, 8 * u);
                    g.DrawRectangle(edge, 1 * u, 6 * u, 14 * u, 8 * u);
                }
            }
            return bitmap;
        }

        private static Bitmap DrawDrive(int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            float u = size / 16f;
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush body = new SolidBrush(Color.FromArgb(190, 190, 195)))
            using (Brush light = new SolidBrush(Color.FromArgb(60, 200, 60)))
            using (Pen edge = new Pen(Color.FromArgb(90, 90, 95)))
            {
                g.FillRectangle(body, 1 * u, 5 * u, 14 * u, 7 * u);
                g.DrawRectangle(edge, 1 * u, 5 * u, 14 * u, 7 * u);
                g.FillRectangle(light, 12 * u, 9 * u, 2 * u, 1.5f * u);
            }
            return bitmap;
        }

        private static Bitmap DrawDesktop(int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            float u = size / 16f;
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush screen = new SolidBrush(Color.FromArgb(70, 130, 210)))
            using (Brush stand = new SolidBrush(Color.FromArgb(120, 120, 125)))
            using (Pen edge = new Pen(Color.FromArgb(40, 40, 45)))
            {
                g.FillRectangle(screen, 1 * u, 2 * u, 14 * u, 9 * u);
                g.DrawRectangle(edge, 1 * u, 2 * u, 14 * u, 9 * u);
                g.FillRectangle(stand, 6 * u, 11 * u, 4 * u, 2 * u);
                g.FillRectangle(stand, 4 * u, 13 * u, 8 * u, 1.5f * u);
            }
            return bitmap;
        }
    }
}
