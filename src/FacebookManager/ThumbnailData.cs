/*
 * Every property returns null, an empty string or false, setters discard the value, and OwnerNode
 * has no setter, so it is always null.
 */
using System.Drawing;

namespace FacebookManager
{
    public class ThumbnailData
    {
        public string ThumbnailName
        {
            get { return string.Empty; }
            set { }
        }

        public Bitmap OriginalImage
        {
            get { return null; }
            set { }
        }


        public bool WasThumbnailUpdated
        {
            get { return false; }
            set { }
        }


        public MainListNode OwnerNode
        {
            get { return null; }
        }
    }
}
