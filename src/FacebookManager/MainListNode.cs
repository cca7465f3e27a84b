/*
 * Has the shape of a node with a parent, children and thumbnails, but every getter returns null,
 * an empty string or false and every setter discards its value.
 */
namespace FacebookManager
{
    public class MainListNode
    {
        /// <summary>
        /// Returns null rather than an empty array, as ChildNodes does, so a caller must check
        /// before looping.
        /// </summary>
        public ThumbnailData[] Thumbnails
        {
            get { return null; }
            set { }
        }

        public MainListNode Parent
        {
            get { return null; }
            set { }
        }

        public string DisplayName
        {
            get { return string.Empty; }
            set { }
        }

        public MainListNode[] ChildNodes
        {
            get { return null; }
            set { }
        }

        public bool WasSubNodesRefferenceDataLoaded
        {
            get { return false; }
            set { }
        }

        public object ThumbnailsRefference
        {
            get { return null; }
            set { }
        }
    }
}
