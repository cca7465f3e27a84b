/*
 * Runs the Facebook import for the picture list: signs in on a worker thread; MainListUpdated hands the
 * list the root of the folder tree, or null when the sign-in failed (IsRunning is then false and the list
 * goes back to the local disk); ThumbnailListUpdated hands it the thumbnails read for the node it selected
 * (SetCurentMainListNode). The sign-in is a stand-in that never succeeds (see FacebookPictureManager), so
 * no tree or thumbnails are read in this build. ThumbnailName always returns an empty string, whatever is
 * assigned to it.
 */
using System.Threading;
using FacebookGraphApiWrapper;

namespace FacebookManager
{
    public class ListViewExManager
    {
        private FacebookPictureManager m_PictureManager = new FacebookPictureManager();
        private volatile bool m_IsRunning = true;
        private MainListNode m_CurrentNode = null;

        public event NodeUpdateHandler MainListUpdated;
        public event ThumbnailsUpdateHandler ThumbnailListUpdated;

        public ListViewExManager()
        {
            Thread thread = new Thread(new ThreadStart(Run));
            thread.IsBackground = true;
            thread.Start();
        }

        public bool IsRunning
        {
            get
            {
                return m_IsRunning;
            }
            set
            {
                m_IsRunning = value;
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
        /// The node the list shows; its sub folders and thumbnails are read next.
        /// </summary>
        public void SetCurentMainListNode(MainListNode node)
        {
            m_CurrentNode = node;
        }

        public void StopManager()
        {
            m_IsRunning = false;
        }

        private void Run()
        {
            if (m_PictureManager.Login() != FacebookLoginResult.Success)
            {
                m_IsRunning = false;
                NodeUpdateHandler handler = MainListUpdated;
                if (handler != null)
                    handler(null);
            }
        }

        public delegate void NodeUpdateHandler(MainListNode node);

        public delegate void ThumbnailsUpdateHandler(ThumbnailData[] thumbnails);
    }
}
