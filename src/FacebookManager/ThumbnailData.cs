/*
 * A picture of a Facebook folder (MainListNode): its name, its image once downloaded, and the node it
 * belongs to.
 */
using System.Drawing;

namespace FacebookManager
{
    public class ThumbnailData
    {
        private string m_ThumbnailName = string.Empty;
        private Bitmap m_OriginalImage = null;
        private bool m_WasThumbnailUpdated = false;
        private MainListNode m_OwnerNode = null;

        public ThumbnailData(MainListNode ownerNode)
        {
            m_OwnerNode = ownerNode;
        }

        public string ThumbnailName
        {
            get { return m_ThumbnailName; }
            set { m_ThumbnailName = value; }
        }

        public Bitmap OriginalImage
        {
            get { return m_OriginalImage; }
            set { m_OriginalImage = value; }
        }


        public bool WasThumbnailUpdated
        {
            get { return m_WasThumbnailUpdated; }
            set { m_WasThumbnailUpdated = value; }
        }


        public MainListNode OwnerNode
        {
            get { return m_OwnerNode; }
        }
    }
}
