/*
 * Holds the layout settings for one album page: its kind (cover, cover page or ordinary page),
 * default color, several sizes, direction, alignment, thickness, hardness and the insertion points
 * for the page and its holder on each side. The three Is* flags are views of the single m_PageType
 * value. Setting one of them to true switches the type; setting one to false changes the type only
 * when it currently matches. All other members are plain stored values with defaults and no
 * checking.
 */
using System.Drawing;
using TelbeLia.Utilities;
using System.Runtime;

namespace TelbeLia.Controls
{
    internal class PageSpec
    {
        public enum AlbumPageType
        {
            Cover, CoverPage, Page
        }

        /// <summary>
        /// PageType and all three Is* properties read and write this one field, so exactly one of
        /// IsCover, IsCoverPage and IsPage is true at any time.
        /// </summary>
        protected AlbumPageType m_PageType = AlbumPageType.Page;
        public AlbumPageType PageType
        {
            get { return m_PageType; }
            set { m_PageType = value; }
        }
        public bool IsCover
        {
            get { return m_PageType == AlbumPageType.Cover; }
            set
            {
                // Setting false is ignored unless the page is currently a Cover, which then
                // becomes Page. For example, on a CoverPage, IsCover = false leaves it a
                // CoverPage.
                if (value)
                {
                    m_PageType = AlbumPageType.Cover;
                }
                else
                {
                    if (m_PageType == AlbumPageType.Cover)
                        m_PageType = AlbumPageType.Page;
                }
            }
        }

        public bool IsCoverPage
        {
            get { return m_PageType == AlbumPageType.CoverPage; }
            set
            {
                if (value)
                {
                    m_PageType = AlbumPageType.CoverPage;
                }
                else
                {
                    if (m_PageType == AlbumPageType.CoverPage)
                        m_PageType = AlbumPageType.Page;
                }
            }
        }

        public bool IsPage
        {
            get { return m_PageType == AlbumPageType.Page; }
            set
            {
                // Unlike the other two flags, clearing IsPage on an ordinary page turns it into
                // CoverPage, not Cover; clearing it on a Cover or CoverPage changes nothing.
                if (value)
                {
                    m_PageType = AlbumPageType.Page;
                }
                else
                {
                    if (m_PageType == AlbumPageType.Page)
                        m_PageType = AlbumPageType.CoverPage;
                }
            }
        }

        protected Color m_DefaultPageColor = Color.WhiteSmoke;
        public Color DefaultPageColor
        {
            get { return m_DefaultPageColor; }
            set { m_DefaultPageColor = value; }
        }

        /// <summary>
        /// Stored as given; nothing here keeps it in step with PageSize or ActualPageSize, which
        /// default to 10x10 and are set independently.
        /// </summary>
        protected Size m_PageSizeRatio = new Size(200, 100);
        public Size PageSizeRatio
        {
            get { return m_PageSizeRatio; }
            set { m_PageSizeRatio = value; }
        }

        protected Size m_PageSize = new Size(10, 10);
        public Size PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; }
        }

        protected Size m_ActualPageSize = new Size(10, 10);
        public Size ActualPageSize
        {
            get { return m_ActualPageSize; }
            set { m_ActualPageSize = value; }
        }

        protected Size m_PageHolderSize = new Size(20, 10);
        public Size PageHolderSize
        {
            get { return m_PageHolderSize; }
            set { m_PageHolderSize = value; }
        }

        protected Direction m_PageDirection = Direction.Left;
        public Direction PageDirection
        {
            get { return m_PageDirection; }
            set { m_PageDirection = value; }
        }

        protected Allignment m_PageAllignment = Allignment.Horizontal;
        public Allignment PageAllignment
        {
            get { return m_PageAllignment; }
            set { m_PageAllignment = value; }
        }

        /// <summary>
        /// Thickness and hardness are plain ints with no range enforced here.
        /// </summary>
        protected int m_PageThickness = 1;
        public int PageThickness
        {
			get { return m_PageThickness; }
			set { m_PageThickness = value; }
		}

        protected int m_PageHardness = 1;
        public int PageHardness
        {
			get { return m_PageHardness; }
			set { m_PageHardness = value; }
		}

        /// <summary>
        /// The page insertion points start at the origin and the holder points start at (10, 10);
        /// each of the four is stored independently.
        /// </summary>
        protected Point m_LeftPageInsertionPoint = new Point();
		public Point LeftPageInsertionPoint
        {
			get { return m_LeftPageInsertionPoint; }
			set { m_LeftPageInsertionPoint = value; }
		}

        protected Point m_RightPageInsertionPoint = new Point();
		public Point RightPageInsertionPoint
        {
			get { return m_RightPageInsertionPoint; }
			set { m_RightPageInsertionPoint = value; }
		}

        protected Point m_LeftHolderInsertionPoint = new Point(10, 10);
		public Point LeftHolderInsertionPoint
        {
			get { return m_LeftHolderInsertionPoint; }
			set { m_LeftHolderInsertionPoint = value; }
		}

        protected Point m_RightHolderInsertionPoint = new Point(10, 10);
		public Point RightHolderInsertionPoint
        {
			get { return m_RightHolderInsertionPoint; }
			set { m_RightHolderInsertionPoint = value; }
		}
    }
}
