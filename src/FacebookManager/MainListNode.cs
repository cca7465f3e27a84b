/*
 * A node of the Facebook folder tree (the user, friends, albums) with its parent, children and
 * thumbnails.
 */
namespace FacebookManager
{
    public class MainListNode
    {
        private ThumbnailData[] m_Thumbnails = new ThumbnailData[0];
        private MainListNode m_Parent = null;
        private string m_DisplayName = string.Empty;
        private MainListNode[] m_ChildNodes = new MainListNode[0];
        private bool m_WasSubNodesRefferenceDataLoaded = false;
        private object m_ThumbnailsRefference = null;

        public ThumbnailData[] Thumbnails
        {
            get { return m_Thumbnails; }
            set { m_Thumbnails = value; }
        }

        public MainListNode Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public MainListNode[] ChildNodes
        {
            get { return m_ChildNodes; }
            set { m_ChildNodes = value; }
        }

        public bool WasSubNodesRefferenceDataLoaded
        {
            get { return m_WasSubNodesRefferenceDataLoaded; }
            set { m_WasSubNodesRefferenceDataLoaded = value; }
        }

        /// <summary>
        /// The folder data the thumbnails were read from; null until the picture list is read.
        /// </summary>
        public object ThumbnailsRefference
        {
            get { return m_ThumbnailsRefference; }
            set { m_ThumbnailsRefference = value; }
        }
    }
}
