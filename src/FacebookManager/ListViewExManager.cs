/*
 * IsRunning always returns false and ThumbnailName always returns an empty string, whatever is
 * assigned to them.
 */
namespace FacebookManager
{
    public class ListViewExManager
    {
        public bool IsRunning
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public string ThumbnailName
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Delegate type for callbacks that take one MainListNode; this class declares no event of
        /// this type.
        /// </summary>
        public delegate void NodeUpdateHandler(MainListNode node);
    }
}
