/*
 * Holds the settings, derived geometry and pre-rendered page bitmaps for an animated album
 * preview, and draws its frames. The caller sets images and ratios, calls ValidateParameters, then
 * calls InitAlbum. InitAlbum computes panel, album, cover, page and holder sizes and positions,
 * builds the flat page list through InitPages and recreates the frame buffers in InitAnimations.
 * FlipPage, SpeedFlipPage, HintFlip and UnHintFlip mostly change target state. The motion happens
 * each time a frame is read through CurrentAnimation or CurrentAnimation_PanelSize, where
 * DrawAnimatedPageBlock advances m_CurrentMoveBy and m_CurrentPageBlock toward those targets.
 * IsRefreshing tells the host to redraw, and ShouldRefresh tells it whether further frames will
 * still change anything.
 */
namespace TelbeLia.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Media;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using TelbeLia.Utilities;

    internal class AlbumSpec
    {
        #region Safeguards

        /// <summary>
        /// A background image makes InitAlbum fit the drawn panel to this image's proportions
        /// inside PanelSize. Setting null also drops the background animation and the fitted frame
        /// buffer, so CurrentAnimation returns null until InitAlbum runs again, and
        /// BuildEmptyBackground then clears with PanelBackColor.
        /// </summary>
        public Bitmap PanelBackgroundImage
        {
            set
            {
                if (value == null)
                {
                    m_PanelBackgroundImage = null;
                    m_CurrentAnimation = null;
                    m_AnimatedBackground = null;
                }
                else
                {
                    m_PanelBackgroundImage = value;
                    m_AnimatedBackground = AnimSpec.Create(m_PanelBackgroundImage, Point.Empty, 100);
                    m_AnimatedBackground.StartAnimation();
                }
            }

            get
            {
                return m_PanelBackgroundImage;
            }
        }
        /// <summary>
        /// Each read redraws the background and album into the fitted-panel buffer, so it also
        /// advances any running flip or hint by one step. It returns null before InitAlbum has
        /// created the buffer and after EndAlbumPreview.
        /// </summary>
        public Bitmap CurrentAnimation
        {
            get
            {
                UpdateCurrentAnimation();
                return m_CurrentAnimation;
            }
        }

        /// <summary>
        /// Draws the next frame into the full-size buffer, offset by PanelInsertionPoint so the
        /// fitted panel lands where InitAlbum placed it. Like CurrentAnimation, every read advances
        /// the flip state.
        /// </summary>
        public Bitmap CurrentAnimation_PanelSize
        {
            get
            {
                if (m_ActualAnimation != null)
                {
                    Graphics g = Graphics.FromImage(m_ActualAnimation);

                    g.TranslateTransform(PanelInsertionPoint.X, PanelInsertionPoint.Y);
                    UpdateCurrentAnimation(g);

                    g.Dispose();
                }

                return m_ActualAnimation;
            }
        }

        /// <summary>
        /// True once InitAnimations has created the full-size buffer, and false again after
        /// EndAlbumPreview.
        /// </summary>
        public bool AnimationIsReady
        {
            get
            {
                return m_ActualAnimation != null;
            }
        }

        public Bitmap PlatformImage
        {
            get
            {
                if (m_PlatformAnimation == null)
                    return null;
                return m_PlatformAnimation.OriginalAnimationImage;
            }
            // A null result from AnimSpec.Create leaves no platform, and BuildEmptyBackground then
            // skips it. Otherwise the animation starts at once with KeepImageProportion off, and
            // each frame gives it m_PlatformSize as its panel size.
            set
            {
                m_PlatformAnimation = AnimSpec.Create(value, Point.Empty, 100);
                if (m_PlatformAnimation != null)
                {
                    m_PlatformAnimation.KeepImageProportion = false;
                    m_PlatformAnimation.StartAnimation();
                }
            }
        }

        public Bitmap VerticalBlankPage { get { return m_VerticalBlankPage; } set { m_VerticalBlankPage = value; } }
        protected Bitmap m_PanelBackgroundImage = null;
        protected Bitmap m_CurrentAnimation = null;
        /// <summary>
        /// Full-size frame buffer returned by CurrentAnimation_PanelSize. m_CurrentAnimation above
        /// holds the frame at the fitted panel size.
        /// </summary>
        protected Bitmap m_ActualAnimation = null;
        protected AnimSpec m_AnimatedBackground = null;
        protected AnimSpec m_PlatformAnimation = null;
        protected Bitmap m_VerticalBlankPage = null;
        protected Bitmap m_ScaledVerticalBlankPage = null;

        /// <summary>
        /// Platform size relative to the panel. InitAlbum fits AlbumSizeRatio with it to get
        /// m_PlatformSize, which is then clamped to at least 1x1, and places it with the album
        /// location ratio.
        /// </summary>
        protected SizeF m_PlatformVsPanelSizeRatio = new SizeF(1.0f, 1.0f);
        protected Size m_PlatformSize = new Size(10, 10);
        protected Point m_PlatformLocation = Point.Empty;

        public SizeF PlatformVsPanelSizeRatio
        {
            get { return m_PlatformVsPanelSizeRatio; }
            set { m_PlatformVsPanelSizeRatio = CalcUtil.ValidateValue(value); }

        }

        /// <summary>
        /// m_PanelSize is the area actually drawn. InitAlbum derives it from m_ActualPanelSize (the
        /// PanelSize property) and, when present, the background image's proportions.
        /// </summary>
        protected Size m_PanelSize = new Size(400, 200);
        protected Size m_ActualPanelSize = new Size(400, 200);
        protected Point m_PanelInsertionPoint = Point.Empty;
        protected Color m_PanelBackColor = Color.Blue;

        /// <summary>
        /// Flat pre-rendered pages. For horizontal albums, index 0 and the last index hold the
        /// right and left cover images, and page block b shows index 2b-1 on the left and 2b on the
        /// right.
        /// </summary>
        protected List<Bitmap> m_AlbumPages = new List<Bitmap>();

        /// <summary>
        /// Ratios handed to the CalcUtil fitting and placement helpers in InitAlbum. InitAlbum also
        /// passes the point (50,50) when placing the fitted panel inside the actual panel.
        /// </summary>
        protected SizeF m_AlbumVsPanelRatio = new SizeF(75, 71);
        protected Point m_AlbumLocationRatio = new Point(50, 50);

        private Point m_AlbumLocation;
        private Point m_AlbumHotSpot;
        private Point m_AlbumHotSpotFactor;
        private Size m_AlbumSize;

        /// <summary>
        /// Overall album aspect ratio. For horizontal albums it spans both facing pages, which is
        /// why CoverSizeRatio halves and doubles its width.
        /// </summary>
        protected Size m_AlbumSizeRatio = new Size(200, 100);

        protected AlbumPreviewAlbumType m_AlbumPreviewType = AlbumPreviewAlbumType.book;

        Allignment m_AlbumAllignment = Allignment.Horizontal;
        Direction m_AlbumDirection = Direction.Left;
        float m_AlbumFrameWidth = 1.0f;
        Color m_AlbumFrameColor = Color.Black;
        Bitmap m_LeftCoverImage = null;
        Bitmap m_RightCoverImage = null;
        Bitmap m_CoverImage = null;
        Bitmap m_CoverBase = null;
        protected float m_CoverBaseWidthRatio = 10;

        PageSpec m_CoverSpec = new PageSpec();
        /// <summary>
        /// m_PagesUsesInternalCover keeps the outer halves of double-page images as cover pages.
        /// m_CreatesOwnCover makes InitPages add blank first and last pages when the input is
        /// single pages.
        /// </summary>
        bool m_PagesUsesInternalCover = true;
        protected bool m_CreatesOwnCover = false;

        protected Size m_PageVsCoverSizeRatio = new Size(98, 100);
        PageSpec m_PageSpec = new PageSpec();

        private bool m_SplitHolder = true;
        Bitmap m_PageHolder = null;
        Bitmap m_ShadowEffect = null;
        /// <summary>
        /// Two placeholder halves, so the vertical fold can draw its shadows even when no
        /// ShadowEffect was assigned. The ShadowEffect setter restores them when given null.
        /// </summary>
        Bitmap[] m_SplittedShadowEffect = new Bitmap[2] { new Bitmap(10, 10), new Bitmap(10, 10) };

        Bitmap m_LeftPageHolder = null;
        Bitmap m_RightPageHolder = null;
        Bitmap m_UpperPageHolder = null;
        Bitmap m_LowerPageHolder = null;
        /// <summary>
        /// Holder tile size and the strip reserved for the holder on each page. InitAlbum
        /// recomputes both from the page size and the width and space ratios.
        /// </summary>
        Size m_PageHolderSize = new Size(10, 10);
        Size m_PageHolderSpace = new Size(0, 0);
        float m_PageHolderWidthRatio = 20.0f;
        float m_PageHolderSpaceRatio = 5.0f;
        bool m_KeepPageHolderSize = false;

        /// <summary>
        /// Set by FlipPage when the target block actually changes, so DrawAnimatedPageBlock plays
        /// the flip sound on the next frame and then clears it.
        /// </summary>
        bool m_NeedsToPlayFlipSound = false;
        SoundPlayer m_PageFlipSimpleSound = null;
        SoundPlayerEx m_PageFlipSound = null;
        SoundPlayerEx m_PageClickSound = null;

        AnimSpecCollections m_PageAnimations = new AnimSpecCollections();
        AnimSpecCollections m_BackgroundAnimations = new AnimSpecCollections();

        Thread m_AnimThread = null;
        int m_AlbumAnimationTimeInterval = DefaultAnimationInterval;

        /// <summary>
        /// Target and displayed page block. -1 means InitAnimations has not placed the album yet.
        /// Frame drawing moves m_CurrentPageBlock one block at a time toward m_DesignatedPageBlock.
        /// </summary>
        int m_DesignatedPageBlock = -1;
        int m_CurrentPageBlock = -1;

        private Direction m_FlipHintDirection = Direction.Left;
        /// <summary>
        /// m_IsFlipHinting holds while a hint is requested. m_WasFlipHinting holds while a released
        /// hint still has its corner lifted. m_FlipHintDesignatedMoveBy is the lift the hint is
        /// easing toward. The size, speed and frame fields give the hint's pixel size, per-frame
        /// step and frame count from InitAlbum.
        /// </summary>
        bool m_WasFlipHinting = false;
        bool m_IsFlipHinting = false;
        int m_FlipHintDesignatedMoveBy = 0;
        int m_FlipHintSize = 0;
        int m_FlipHintSizeRatio = 15;
        int m_FlipHintSpeed = 0;
        int m_FlipHintFrames = 5;

        /// <summary>
        /// m_FlipLimitFactor is 1 when covers are hidden, which keeps flips off the outermost
        /// blocks, and 0 when ShowAlbumCover is set.
        /// </summary>
        int m_NumOfPageBlocks = 0;
        int m_FlipLimitFactor = 1;

        Direction m_CurrentFlipDirection = Direction.Left;
        /// <summary>
        /// Pixels the current page is lifted; 0 means it lies flat. m_PageFlipSpeed is the
        /// per-frame step computed in InitAlbum.
        /// </summary>
        int m_CurrentMoveBy = 0;
        int m_PageFlipSpeed = 10;

        int m_FlipsPerPage = 12;
        int m_AnimationSpeed = 100;

        float m_AlbumAngle = 30;

        /// <summary>
        /// Raised when flip or hint state changes, so the host can request new frames.
        /// </summary>
        public delegate void IsRefreshingEventHandler();
        public event IsRefreshingEventHandler IsRefreshing;

        #endregion

        #region Book Parameters

        public Size PanelSize
        {
            get
            {
                return m_ActualPanelSize;
            }
            set
            {
                // Size.Empty becomes 20x20. The value also goes into the static
                // AnimSpec.PanelSize, shared by every AnimSpec, and InitAlbum later replaces it
                // there with the fitted panel size.
                if (value == Size.Empty)
                    value = new Size(20, 20);

                m_ActualPanelSize = value;
                AnimSpec.PanelSize = value;
            }
        }
        public Point PanelInsertionPoint { get { return m_PanelInsertionPoint; } }
        public Color PanelBackColor
        {
            get
            {
                return m_PanelBackColor;
            }
            set
            {
                m_PanelBackColor = value;
            }
        }

        public SizeF AlbumVsPanelRatio
        {
            get
            {
                return m_AlbumVsPanelRatio;
            }
            set
            {
                m_AlbumVsPanelRatio = CalcUtil.ValidateValue(value);
            }
        }
        public Point AlbumLocationRatio
        {
            get
            {
                return m_AlbumLocationRatio;
            }
            set
            {
                m_AlbumLocationRatio = CalcUtil.ValidateValue(value);
            }
        }
        public Point AlbumLocation { get { return m_AlbumLocation; } }
        /// <summary>
        /// Album position in full-size buffer coordinates, meaning shifted by PanelInsertionPoint.
        /// </summary>
        public Point AlbumActualLocation { get { return Point.Add(m_AlbumLocation, new Size(m_PanelInsertionPoint)); } }
        public Point AlbumHotSpot { get { return m_AlbumHotSpot; } }
        public Point AlbumHotSpotFactor { get { return m_AlbumHotSpotFactor; } }
        public Size AlbumSize { get { return m_AlbumSize; } }

        public Size AlbumSizeRatio
        {
            get
            {
                return m_AlbumSizeRatio;
            }
            set
            {
                m_AlbumSizeRatio = value;
            }
        }

        public AlbumPreviewAlbumType AlbumPreviewType { get { return m_AlbumPreviewType; } set { m_AlbumPreviewType = value; } }
        public Allignment AlbumAllignment { get { return m_AlbumAllignment; } set { m_AlbumAllignment = value; } }
        public Direction AlbumDirection { get { return m_AlbumDirection; } set { m_AlbumDirection = value; } }
        public float AlbumFrameWidth
        {
            get
            {
                return m_AlbumFrameWidth;
            }
            set
            {
                m_AlbumFrameWidth = CalcUtil.ValidateValue(value);
            }
        }
        public Color AlbumFrameColor
        {
            get
            {
                return m_AlbumFrameColor;
            }
            set
            {
                m_AlbumFrameColor = value;
            }
        }
        public Bitmap CoverImage
        {
            get
            {
                return m_CoverImage;
            }
            set
            {
                m_CoverImage = value;
            }
        }

        /// <summary>
        /// For horizontal albums one cover is half the album width. AlbumSizeRatio 200x100 reads
        /// back as 100x100, and setting 100x100 stores 200x100. Setting Size.Empty stores 100x100,
        /// or 200x100 when horizontal.
        /// </summary>
        public Size CoverSizeRatio
        {
            get
            {
                Size ret = m_AlbumSizeRatio;
                

                if (m_AlbumAllignment == Allignment.Horizontal)
                {
                    ret.Width = ret.Width / 2;
                }

                return ret;
            }

            set
            {
                if (value == Size.Empty)
                    value = new Size(100, 100);

                if (m_AlbumAllignment == Allignment.Horizontal)
                {
                    value.Width = value.Width * 2;
                }

                m_AlbumSizeRatio = value;
            }
        }

        /// <summary>
        /// Fits the cover ratio into the panel, halving the panel width for horizontal albums
        /// because two pages share it. It uses the actual panel size, not the background-fitted
        /// one.
        /// </summary>
        public Size MaxPageSize
        {
            get
            {
                Size maxRecommendedSize = this.CoverSizeRatio;

                Size testSize;
                testSize = m_ActualPanelSize;
                if( m_AlbumAllignment == Allignment.Horizontal )
                    testSize = new Size(testSize.Width / 2, testSize.Height);

                maxRecommendedSize = CalcUtil.CalculateFitToScreenSize(maxRecommendedSize, testSize);


                return maxRecommendedSize;
            }
        }


        public Bitmap CoverBaseImage
        {
            set
            {
                m_CoverBase = value;
            }

            get
            {
                return m_CoverBase;
            }
        }
        public float CoverBaseWidthRatio 
        { 
            set
            {
                m_CoverBaseWidthRatio = value;
            }
            
            get
            {
                return m_CoverBaseWidthRatio;
            }
        } 
        public PageSpec CoverSpec { get { return m_CoverSpec; } }
        public bool PagesUsesInternalCover
        {
            set
            {
                m_PagesUsesInternalCover = value;
            }
            get
            {
                return m_PagesUsesInternalCover;
            }
        }

        public bool CreatesOwnCover
        {
            set
            {
                m_CreatesOwnCover = value;
            }
            get
            {
                return m_CreatesOwnCover;
            }
        }




        public Size PageVsCoverSizeRatio
        {
            get
            {
                return m_PageVsCoverSizeRatio;
            }
            set
            {
                m_PageVsCoverSizeRatio = CalcUtil.ValidateValue(value);
            }
        }
        public PageSpec PageSpec { get { return m_PageSpec; } }

        public bool SplitHolder { get { return m_SplitHolder; } set { m_SplitHolder = value; } }
        /// <summary>
        /// Derives the four holder images that DrawPageHolder uses. With SplitHolder, the image's
        /// two halves become the left and right holders, and rotated copies of them become the
        /// upper and lower holders. Otherwise each is a clone of the whole image, rotated for the
        /// right, upper and lower sides. InitAlbum reads the left or upper holder's size, so a
        /// holder must be set before it runs.
        /// </summary>
        public Bitmap PageHolder
        {
            get
            {
                return m_PageHolder;
            }
            set
            {
                m_PageHolder = value;
                if (m_SplitHolder)
                {
                    Bitmap[] images = ImageUtil.SplitImage(value);
                    m_LeftPageHolder = images[0];
                    m_RightPageHolder = images[1];
                    m_UpperPageHolder = ImageUtil.RotateImage(images[0], Direction.Left);
                    m_LowerPageHolder = ImageUtil.RotateImage(images[1], Direction.Left);

                }
                else
                {
                    m_LeftPageHolder = (Bitmap)value.Clone();
                    Bitmap rightPageHolder = ImageUtil.RotateImage((Bitmap)value.Clone(), Direction.Left);
                    rightPageHolder = ImageUtil.RotateImage(rightPageHolder, Direction.Left);
                    m_RightPageHolder = rightPageHolder;
                    m_UpperPageHolder = ImageUtil.RotateImage((Bitmap)value.Clone(), Direction.Left);
                    m_LowerPageHolder = ImageUtil.RotateImage((Bitmap)value.Clone(), Direction.Right);
                }
            }
        }
        /// <summary>
        /// Splits the shadow image into two halves and rotates each. DrawPage uses half 0 above a
        /// fold that reaches the page top, and half 1 along the fold's bottom edge.
        /// </summary>
        public Bitmap ShadowEffect
        {
            get
            {
                return m_ShadowEffect;
            }
            set
            {

                m_ShadowEffect = value;
                if (value == null)
                {
                    m_SplittedShadowEffect = new Bitmap[2] { new Bitmap(10, 10), new Bitmap(10, 10) };
                }
                else
                {
                    m_SplittedShadowEffect = ImageUtil.SplitImage(value);
                    m_SplittedShadowEffect[0] = ImageUtil.RotateImage(m_SplittedShadowEffect[0], Direction.Left);
                    m_SplittedShadowEffect[1] = ImageUtil.RotateImage(m_SplittedShadowEffect[1], Direction.Left);
                }
            }
        }
        public Bitmap LeftPageHolder { get { return m_LeftPageHolder; } }
        public Bitmap RightPageHolder { get { return m_RightPageHolder; } }
        public Bitmap UpperPageHolder { get { return m_UpperPageHolder; } }
        public Bitmap LowerPageHolder { get { return m_LowerPageHolder; } }
        public Size PageHolderSize { get { return m_PageHolderSize; } }
        public Size PageHolderSpace { get { return m_PageHolderSpace; } }
        public float PageHolderWidthRatio
        {
            get
            {
                return m_PageHolderWidthRatio;
            }
            set
            {
                m_PageHolderWidthRatio = CalcUtil.ValidateValue(value);
            }
        }
        public float PageHolderSpaceRatio
        {
            get
            {
                return m_PageHolderSpaceRatio;
            }
            set
            {
                m_PageHolderSpaceRatio = CalcUtil.ValidateValue(value);
            }
        }
        public bool KeepPageHolderSize
        { 
            get
            {
                return m_KeepPageHolderSize;
            }
            set
            {
                m_KeepPageHolderSize = value;
            }
        }
        //Sound Support
        public SoundPlayer PageFlipSimpleSound {
            get
            {
                return m_PageFlipSimpleSound;
            }
            set
            {
                m_PageFlipSimpleSound = SoundUtil.CloneSound(value);
            }
        }

        public SoundPlayerEx PageFlipSound { get { return m_PageFlipSound; } set { m_PageFlipSound = value; } }
        public SoundPlayerEx PageClickSound { get { return m_PageClickSound; } set { m_PageClickSound = value; } }

        public AnimSpecCollections PageAnimations { get { return m_PageAnimations; } }
        public AnimSpecCollections BackgroundAnimations { get { return m_BackgroundAnimations; } }

        static public int DefaultAnimationInterval { get { return 15; } }

        public int AlbumAnimationTimeInterval { get { return m_AlbumAnimationTimeInterval; } set { m_AlbumAnimationTimeInterval = value; } }

        public bool IsFlipHinting { get { return m_IsFlipHinting; } }
        public int FlipHintSizeRatio
        {
            get
            {
                return m_FlipHintSizeRatio;
            }
            set
            {
                m_FlipHintSizeRatio = CalcUtil.ValidateValue(value);
            }
        }
        /// <summary>
        /// Gets and sets the hint frame count. InitAlbum divides the hint size by it to get the
        /// per-frame hint step.
        /// </summary>
        public int FlipHintSpeed { get { return m_FlipHintFrames; } set { m_FlipHintFrames = CalcUtil.ValidateValue(value); } }
        #endregion

        #region Readonly or Hidden

        /// <summary>
        /// A flip is in progress when the shown block differs from the target, or when a page is
        /// still lifted with no hint holding it.
        /// </summary>
        public bool IsFliping
        {
            get
            {
                bool isFliping = !(m_CurrentPageBlock == m_DesignatedPageBlock);
                if (m_CurrentMoveBy != 0)
                    if (!m_IsFlipHinting)
                        isFliping = true;

                return isFliping;
            }
        }

        /// <summary>
        /// True while the lift has not reached the hint target, or while the flip direction still
        /// differs from the hint direction, so more hint frames are needed.
        /// </summary>
        public bool IsFlipHintRefreshing
        {
            get
            {
                bool ret = false;

                ret = !(m_CurrentMoveBy == m_FlipHintDesignatedMoveBy);

                if (!ret)
                    ret = !(m_CurrentFlipDirection == m_FlipHintDirection);

                return ret;
            }
        }

        /// <summary>
        /// Tells the host whether another frame will change anything. UpdateFlipNotify raises
        /// IsRefreshing only when this is true.
        /// </summary>
        public bool ShouldRefresh
        {
            get
            {
                bool ret = IsFlipHintRefreshing;

                if (!ret)
                    ret = IsFliping;


                return ret;
            }
        }

        /// <summary>
        /// Vertical albums reserve no cover block, so their lower limit is 0, while horizontal
        /// albums follow ShowAlbumCover. FlipPage and CanFlipPage still use the raw field for the
        /// upper limit.
        /// </summary>
        private int FlipLimitFactor
        {
            get
            {
                if (this.m_AlbumAllignment == Allignment.Vertical)
                {
                    return 0;
                }
                else
                {
                    return m_FlipLimitFactor;
                }
            }
        }

        /// <summary>
        /// Showing the cover sets the factor to 0, which widens the flip range to include block 0
        /// and the last block.
        /// </summary>
        public bool ShowAlbumCover
        {
            set
            {
                m_FlipLimitFactor = value ? 0 : 1;
            }

            get
            {
                return m_FlipLimitFactor == 0;
            }
        }
        /// <summary>
        /// A zero result is raised to 1, so InitAlbum's division of the page length by FlipsPerPage
        /// cannot divide by zero.
        /// </summary>
        public int FlipsPerPage { get { return m_FlipsPerPage; } set { m_FlipsPerPage = (int)CalcUtil.ValidateValue((float)value, 200f); if (m_FlipsPerPage == 0) m_FlipsPerPage = 1; } }
        /// <summary>
        /// As with FlipsPerPage, a zero result becomes 1.
        /// </summary>
        public int AnimationSpeed { get { return m_AnimationSpeed; } set { m_AnimationSpeed = (int)CalcUtil.ValidateValue((float)value, 2000f);if (m_AnimationSpeed == 0) m_AnimationSpeed = 1; } }

        static public float MaxAlbumAngle { get { return 45; } }
        public float AlbumAngle { get { return m_AlbumAngle; } set { m_AlbumAngle = CalcUtil.ValidateValue(value, AlbumSpec.MaxAlbumAngle); } }
        #endregion

        #region Internal Functions
        internal AlbumSpec()
        {
            m_CoverSpec.DefaultPageColor = Color.Brown;
            m_CoverSpec.IsCoverPage = true;
            m_PageSpec.DefaultPageColor = Color.WhiteSmoke;
            m_PageSpec.IsPage = true;
        }

        ~AlbumSpec()
        {
            EndAlbumPreview();
        }

        /// <summary>
        /// Stops the animation thread if it is still alive, ignoring any exception. It then drops
        /// both frame buffers, so AnimationIsReady reports false and CurrentAnimation returns null
        /// until InitAlbum runs again.
        /// </summary>
        internal void EndAlbumPreview()
        {
            if (m_AnimThread != null)
            {
                if (m_AnimThread.IsAlive)
                {
                    try
                    {
                        m_AnimThread.Abort();
                    }
                    catch (Exception ex)
                    {
                        string s = ex.Message;
                    }
                }
                m_AnimThread = null;
            }

            m_ActualAnimation = null;
            m_CurrentAnimation = null;
        }

        /// <summary>
        /// Fills in the images InitAlbum depends on: a 10x10 holder set through the PageHolder
        /// setter so the four derived holders exist, a 10x10 cover base, and a cover image in the
        /// cover colour at the cover spec's current page size. Call it before InitAlbum; it returns
        /// true in every case.
        /// </summary>
        public bool ValidateParameters()
        {
            if (m_PageHolder == null)
            {
                PageHolder = new Bitmap(10, 10);
                m_PageHolderSpace = new Size(0, 0);
                m_PageHolderSize = new Size(10, 10);
            }

            if (m_CoverBase == null)
            {
                m_CoverBase = new Bitmap(10, 10);
                m_CoverBaseWidthRatio = 10;
            }

            if (m_CoverImage == null)
            {
                m_CoverImage = ImageUtil.CreateColoredImage(this.m_CoverSpec.PageSize, this.m_CoverSpec.DefaultPageColor);
            }

            return true;

        }

        /// <summary>
        /// Computes all geometry from the current settings, then rebuilds the pages and frame
        /// buffers. The order matters because each step reads earlier results: panel, album and
        /// platform, then cover size and hot spot, page size, flip and hint speeds, page and holder
        /// positions.
        /// </summary>
        public void InitAlbum(Bitmap[] Pages, bool UseDoublePages)
        {
            bool isHorizontal = m_AlbumAllignment == Allignment.Horizontal;

            m_CoverSpec.PageAllignment = m_AlbumAllignment;
            m_PageSpec.PageAllignment = m_AlbumAllignment;

            // With a background image, the drawn panel takes the image's proportions inside the
            // actual panel and is placed with (50,50). Without one, it fills the actual panel with
            // no offset.
            if (m_PanelBackgroundImage != null)
            {
                m_PanelSize = CalcUtil.CalculateFitToScreenSizeRatio(m_PanelBackgroundImage.Size, m_ActualPanelSize, 100);
                m_PanelInsertionPoint = CalcUtil.CalculateAbsoluteInsertionPoint(m_PanelSize, m_ActualPanelSize, new Point(50, 50));
            }
            else
            {
                m_PanelSize = m_ActualPanelSize;
                m_PanelInsertionPoint = Point.Empty;
            }
            AnimSpec.PanelSize = m_PanelSize;

            m_AlbumSize = CalcUtil.CalculateFitToScreenSizeRatio(m_AlbumSizeRatio, m_PanelSize, m_AlbumVsPanelRatio);
            m_AlbumLocation = CalcUtil.CalculateAbsoluteInsertionPoint(m_AlbumSize, m_PanelSize, m_AlbumLocationRatio);

            m_PlatformSize = CalcUtil.CalculateFitToScreenSizeRatio(m_AlbumSizeRatio, m_PanelSize, m_PlatformVsPanelSizeRatio);
            if (m_PlatformSize.Width == 0)
                m_PlatformSize.Width = 1;
            if (m_PlatformSize.Height == 0)
                m_PlatformSize.Height = 1;
            m_PlatformLocation = CalcUtil.CalculateAbsoluteInsertionPoint(m_PlatformSize, m_PanelSize, m_AlbumLocationRatio);

            // Horizontal covers are half the album width, and the page thickness goes into the
            // hot-spot factor's Y. A vertical cover fills the album, and the thickness goes into
            // X.
            if (isHorizontal)
            {
                m_CoverSpec.PageSize = new Size(m_AlbumSize.Width / 2, m_AlbumSize.Height);
                m_AlbumHotSpotFactor = new Point(0, m_PageSpec.PageThickness);
            }
            else
            {
                m_CoverSpec.PageSize = new Size(m_AlbumSize.Width, m_AlbumSize.Height);
                m_AlbumHotSpotFactor = new Point(m_PageSpec.PageThickness, 0);
            }

            if (isHorizontal)
            {
                // Doubling the halved width drops any odd pixel. An album width of 301 gives
                // covers 150 wide and an album 300 wide, so the two covers meet exactly at the hot
                // spot.
                m_AlbumSize.Width = m_CoverSpec.PageSize.Width * 2;
            }

            // The hot spot marks the spine. For horizontal albums its X is the album left plus one
            // cover width and its Y the album top, since both heights are equal here. Vertical
            // albums use the album's top-left corner.
            if (isHorizontal)
            {
                m_AlbumHotSpot = new Point(m_AlbumLocation.X + m_CoverSpec.PageSize.Width, m_AlbumLocation.Y + m_AlbumSize.Height - m_CoverSpec.PageSize.Height);
            }
            else
            {
                m_AlbumHotSpot = new Point(m_AlbumLocation.X, m_AlbumLocation.Y);
            }

            m_CoverSpec.LeftPageInsertionPoint = m_AlbumLocation;
            if (isHorizontal)
                m_CoverSpec.RightPageInsertionPoint = m_AlbumHotSpot;
            else
                m_CoverSpec.RightPageInsertionPoint = m_AlbumLocation;

            // Horizontal pages are scaled from the cover by PageVsCoverSizeRatio, so the cover can
            // show around them. Vertical pages keep the cover size.
            if (isHorizontal)
                m_PageSpec.PageSize = CalcUtil.CalculateSizeRatio(m_CoverSpec.PageSize, m_PageVsCoverSizeRatio);
            else
                m_PageSpec.PageSize = m_CoverSpec.PageSize;

            m_FlipHintSize = 0;
            int flipLength = 10;
            if (isHorizontal)
            {
                flipLength = m_PageSpec.PageSize.Width;
            }
            else
            {
                flipLength = m_PageSpec.PageSize.Height;
            }

            if (m_FlipsPerPage == 0)
                m_FlipsPerPage = 1;
            // The per-frame flip step is the page length divided by FlipsPerPage, at least 1. A
            // 147-pixel page with 12 flips moves 12 pixels per frame; a 5-pixel page gives 0,
            // which is raised to 1.
            m_PageFlipSpeed = flipLength / m_FlipsPerPage;
            if (m_PageFlipSpeed == 0)
                m_PageFlipSpeed = 1;

            // The hint size is a percentage of the page length given by FlipHintSizeRatio, with
            // the ratio capped at 5 for vertical albums. A zero ratio leaves the hint size 0, and
            // the hint step below is then not recomputed.
            int hintRatio;
            if (m_FlipHintSizeRatio != 0)
            {
                hintRatio = m_FlipHintSizeRatio;
                if (!isHorizontal)
                    if (hintRatio > 5)
                        hintRatio = 5;
                m_FlipHintSize = (int)CalcUtil.CalculatePercentage(flipLength, hintRatio);
            }

            // The hint step is the hint size divided by the frame count, at least 1. A 22-pixel
            // hint over 5 frames moves 4 pixels per frame.
            if (m_FlipHintSize > 1)
            {
                if (m_FlipHintFrames == 0)
                    m_FlipHintFrames = 1;
                m_FlipHintSpeed = m_FlipHintSize / m_FlipHintFrames;
                if (m_FlipHintSpeed == 0)
                    m_FlipHintSpeed = 1;
            }

            // The cover-minus-page difference is scaled by (50,50) to give the margin that offsets
            // pages inside the cover.
            Size pageMargin = Size.Subtract(m_CoverSpec.PageSize, m_PageSpec.PageSize);
            pageMargin = CalcUtil.CalculateSizeRatio(pageMargin, new Size(50, 50));

            Point leftInsertionPoint = new Point();
            Point rightInsertionPoint = new Point();
            // In horizontal albums the left page ends at the spine and the right page starts
            // there, both moved down by the margin. A vertical album has one insertion point,
            // moved right by the margin.
            if (isHorizontal)
            {
                leftInsertionPoint.X = m_AlbumHotSpot.X - m_PageSpec.PageSize.Width;
                leftInsertionPoint.Y = m_AlbumHotSpot.Y + pageMargin.Height;
                rightInsertionPoint.X = m_AlbumHotSpot.X;
                rightInsertionPoint.Y = leftInsertionPoint.Y;
            }
            else
            {
                leftInsertionPoint.X = m_AlbumHotSpot.X + pageMargin.Width;
                leftInsertionPoint.Y = m_AlbumHotSpot.Y;
                rightInsertionPoint = leftInsertionPoint;
            }
            m_PageSpec.LeftPageInsertionPoint = leftInsertionPoint;
            m_PageSpec.RightPageInsertionPoint = rightInsertionPoint;

            // The holder strip runs along the spine. Its maximum thickness is PageHolderWidthRatio
            // of the page width, or of the height for vertical albums. The space reserved on the
            // page is PageHolderSpaceRatio of that same length.
            Size holderMaxSize = m_PageSpec.PageSize;
            if (isHorizontal)
            {
                m_PageHolderSize = m_LeftPageHolder.Size;
                holderMaxSize.Width = (int)CalcUtil.CalculatePercentage(holderMaxSize.Width, m_PageHolderWidthRatio);
                m_PageHolderSpace.Width = (int)CalcUtil.CalculatePercentage(m_PageSpec.PageSize.Width, m_PageHolderSpaceRatio);
                m_PageHolderSpace.Height = 0;
            }
            else
            {
                m_PageHolderSize = m_UpperPageHolder.Size;
                holderMaxSize.Height = (int)CalcUtil.CalculatePercentage(holderMaxSize.Height, m_PageHolderWidthRatio);
                m_PageHolderSpace.Width = 0;
                m_PageHolderSpace.Height = (int)CalcUtil.CalculatePercentage(m_PageSpec.PageSize.Height, m_PageHolderSpaceRatio);
            }

            // Unless KeepPageHolderSize is set, the holder image is fitted into that maximum. Zero
            // dimensions become 1 because DrawPageHolder divides the strip length by the holder
            // size.
            if (!m_KeepPageHolderSize)
                m_PageHolderSize = CalcUtil.CalculateFitToScreenSize(m_PageHolderSize, holderMaxSize);
            if (m_PageHolderSize.Width == 0)
                m_PageHolderSize.Width = 1;
            if (m_PageHolderSize.Height == 0)
                m_PageHolderSize.Height = 1;

            // Page content is shrunk by the reserved holder space, and PrepareFlatPage scales each
            // image to this size.
            m_PageSpec.ActualPageSize = Size.Subtract(m_PageSpec.PageSize, m_PageHolderSpace);
            m_CoverSpec.ActualPageSize = Size.Subtract(m_CoverSpec.PageSize, m_PageHolderSpace);

            // Holder tiles sit at the spine: at the right edge of a horizontal left page and at X
            // 0 on right pages. For vertical pages the left point computed here is at the bottom,
            // but DrawPageHolder draws vertical holders along the top.
            if (isHorizontal)
            {
                m_PageSpec.LeftHolderInsertionPoint = new Point(m_PageSpec.PageSize.Width - m_PageHolderSize.Width, 0);
                m_CoverSpec.LeftHolderInsertionPoint = new Point(m_CoverSpec.PageSize.Width - m_PageHolderSize.Width, 0);
                m_PageSpec.RightHolderInsertionPoint = new Point(0, 0);
                m_CoverSpec.RightHolderInsertionPoint = new Point(0, 0);
            }
            else
            {
                m_PageSpec.LeftHolderInsertionPoint = new Point(0, m_PageSpec.PageSize.Height - m_PageHolderSize.Height);
                m_CoverSpec.LeftHolderInsertionPoint = new Point(0, m_CoverSpec.PageSize.Height - m_PageHolderSize.Height);
                m_PageSpec.RightHolderInsertionPoint = new Point(0, 0);
                m_CoverSpec.RightHolderInsertionPoint = new Point(0, 0);
            }

            // Passes a copy of the array, so InitPages can insert blank and cover pages without
            // changing the caller's array.
            InitPages(new List<Bitmap>(Pages), UseDoublePages);
            InitAnimations();
        }

        /// <summary>
        /// Rebuilds m_AlbumPages from the source images. It prepares the two cover images, disposes
        /// the old flat pages, pads and orders the list, and turns each page or page half into a
        /// flat page on alternating sides. It then adds the covers for horizontal albums and counts
        /// the page blocks.
        /// </summary>
        private void InitPages(List<Bitmap> Pages, bool UseDoublePages)
        {
            Bitmap[] coverHalves;
            // Double-page input splits the cover image into halves, sized to the cover page and
            // framed using the page thickness. Single-page input uses two clones of the whole
            // cover.
            if (UseDoublePages)
            {
                coverHalves = ImageUtil.SplitImage(m_CoverImage);
                m_LeftCoverImage = new Bitmap(coverHalves[0], m_CoverSpec.PageSize);
                DrawFrame(m_LeftCoverImage, m_CoverSpec.PageThickness);
                m_RightCoverImage = new Bitmap(coverHalves[1], m_CoverSpec.PageSize);
                DrawFrame(m_RightCoverImage, m_CoverSpec.PageThickness);
            }
            else
            {
                m_LeftCoverImage = ImageUtil.CloneBitmap(m_CoverImage);
                m_RightCoverImage = ImageUtil.CloneBitmap(m_CoverImage);
            }

            // Old pages are disposed before rebuilding. For horizontal albums this list also holds
            // the previous cover images.
            foreach (Bitmap oldPage in m_AlbumPages)
            {
                if (oldPage != null)
                    oldPage.Dispose();
            }
            m_AlbumPages.Clear();

            Direction pageDirection = Direction.Left;
            List<Bitmap> pageParts = new List<Bitmap>();
            Bitmap blankPage = ImageUtil.CreateColoredImage(m_CoverSpec.PageSize, m_CoverSpec.DefaultPageColor);

            // Single pages in a horizontal album pair into spreads, so an odd count gets one blank
            // page in the cover colour appended. For example, 3 pages become 4.
            if (!UseDoublePages && Pages.Count > 0 && m_AlbumAllignment != Allignment.Vertical)
            {
                if (!CalcUtil.IsEven(Pages.Count))
                {
                    if (m_AlbumDirection == Direction.Right)
                        Pages.Add(ImageUtil.CloneBitmap(blankPage));
                    else
                        Pages.Insert(Pages.Count, ImageUtil.CloneBitmap(blankPage));
                }
            }

            // With CreatesOwnCover, blank pages in the cover colour are added at both ends to
            // serve as cover pages.
            if (m_CreatesOwnCover & !UseDoublePages)
            {
                Pages.Insert(0, ImageUtil.CloneBitmap(blankPage));
                Pages.Add(ImageUtil.CloneBitmap(blankPage));
            }

            // Right-reading albums are stored reversed, and InitAnimations starts them at the
            // upper block instead of the lower one.
            if (m_AlbumDirection == Direction.Right)
                Pages.Reverse();

            // Each page, or each half of a double-page image, becomes one flat page. pageDirection
            // alternates Left and Right across all parts, which matches GetPageDirection once a
            // cover sits at index 0.
            for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
            {
                pageParts.Clear();
                if (UseDoublePages)
                    pageParts.AddRange(ImageUtil.SplitImage(Pages[pageIndex]));
                else
                    pageParts.Add(Pages[pageIndex]);

                for (int partIndex = 0; partIndex < pageParts.Count; partIndex++)
                {
                    // A part is a cover when it is the first part of the first page or the last
                    // part of the last page. With a single page, only the last part qualifies,
                    // because the last-page test runs first.
                    bool isCover = false;
                    if (pageIndex == Pages.Count - 1)
                    {
                        if (partIndex == pageParts.Count - 1)
                            isCover = true;
                    }
                    else if (pageIndex == 0)
                    {
                        if (partIndex == 0)
                            isCover = true;
                    }

                    // Double pages without internal covers have their cover halves replaced by
                    // blank images in the cover colour. The same replacement fills any null part.
                    if (isCover & UseDoublePages & !PagesUsesInternalCover)
                    {
                        pageParts[partIndex] = null;
                    }

                    if (pageParts[partIndex] == null)
                    {
                        if (!isCover)
                            pageParts[partIndex] = ImageUtil.CreateColoredImage(m_CoverSpec.PageSize, m_CoverSpec.DefaultPageColor);
                        else
                            pageParts[partIndex] = ImageUtil.CreateColoredImage(m_CoverSpec.PageSize, m_CoverSpec.DefaultPageColor);
                    }

                    m_AlbumPages.Add(PrepareFlatPage(pageParts[partIndex], pageDirection, isCover));

                    pageDirection = pageDirection == Direction.Left ? Direction.Right : Direction.Left;
                }
            }

            // Horizontal albums get the right cover image at index 0 and the left one at the end.
            // For example, 4 flat pages give 6 entries and 3 page blocks.
            if (m_AlbumAllignment == Allignment.Horizontal)
            {
                m_AlbumPages.Insert(0, m_RightCoverImage);
                m_AlbumPages.Add(m_LeftCoverImage);
            }

            if (m_AlbumAllignment == Allignment.Horizontal)
                m_NumOfPageBlocks = m_AlbumPages.Count / 2;
            else
                m_NumOfPageBlocks = m_AlbumPages.Count;

            // Vertical albums need a page-sized back image for the fold drawn in DrawPage. That is
            // VerticalBlankPage scaled to the page, or a page-coloured image with a 1-pixel black
            // frame.
            if (m_AlbumAllignment == Allignment.Vertical)
            {
                if (m_VerticalBlankPage != null)
                {
                    m_ScaledVerticalBlankPage = new Bitmap(m_VerticalBlankPage, m_PageSpec.PageSize);
                }
                else
                {
                    m_ScaledVerticalBlankPage = ImageUtil.CreateColoredImage(m_PageSpec.PageSize, m_PageSpec.DefaultPageColor);
                    ImageUtil.DrawFrame(m_ScaledVerticalBlankPage, 1f, Color.Black);
                }
            }
        }

        /// <summary>
        /// Places the album only on the first run, so calling InitAlbum again keeps the current
        /// position. It then cancels any pending flip, starts the background animations and
        /// recreates both frame buffers in the panel colour.
        /// </summary>
        private void InitAnimations()
        {
            // Left-reading horizontal albums and all vertical albums start at the lower limit,
            // while right-reading horizontal albums start at the upper block. With 3 blocks and
            // hidden covers, a left-reading album starts at 1 and a right-reading one at 2.
            if (m_CurrentPageBlock == -1)
            {
                if (m_AlbumAllignment == Allignment.Horizontal)
                {
                    if (m_AlbumDirection == Direction.Left)
                    {
                        m_CurrentPageBlock = FlipLimitFactor;
                    }
                    else
                    {
                        m_CurrentPageBlock = m_NumOfPageBlocks - FlipLimitFactor;
                    }
                }
                else
                {
                    m_CurrentPageBlock = FlipLimitFactor;
                }
            }
            m_DesignatedPageBlock = m_CurrentPageBlock;

            m_BackgroundAnimations.StartAnimations();

            if (m_CurrentAnimation != null)
                m_CurrentAnimation.Dispose();
            m_CurrentAnimation = ImageUtil.CreateColoredImage(m_PanelSize, m_PanelBackColor);

            if (m_ActualAnimation != null)
                m_ActualAnimation.Dispose();
            m_ActualAnimation = ImageUtil.CreateColoredImage(m_ActualPanelSize, m_PanelBackColor);
        }

        private Bitmap PrepareFlatPage(Bitmap page, Direction direction)
        {
            return PrepareFlatPage(page, direction, false);
        }

        /// <summary>
        /// Renders one page onto a bitmap of the spec's page size, filled with its default colour.
        /// The content is scaled to ActualPageSize, then the holder strip is drawn, then the frame.
        /// A null page becomes an empty bitmap of the content size.
        /// </summary>
        private Bitmap PrepareFlatPage(Bitmap page, Direction direction, bool isCover)
        {
            PageSpec pageSpec = m_PageSpec;
            if (isCover)
            {
                pageSpec = m_CoverSpec;
            }

            Bitmap flatPage = ImageUtil.CreateColoredImage(pageSpec.PageSize, pageSpec.DefaultPageColor);

            if (page == null)
            {
                page = new Bitmap(pageSpec.ActualPageSize.Width, pageSpec.ActualPageSize.Height);
            }
            else
                page = new Bitmap(page, pageSpec.ActualPageSize);

            // Horizontal left pages keep their content at the origin, since their holder space is
            // on the right at the spine. Other pages shift the content by the holder space, along
            // X for horizontal right pages and along Y for vertical pages.
            Point insertionPoint = Point.Empty;
            if (direction == Direction.Left & m_AlbumAllignment == Allignment.Horizontal)
            {
                insertionPoint = new Point(0, 0);
            }
            else
            {
                insertionPoint = Point.Add(new Point(0, 0), m_PageHolderSpace);
            }

            ImageUtil.InsertImage(flatPage, page, insertionPoint);

            if (m_PageHolder != null)
            {
                DrawPageHolder(flatPage, pageSpec, direction);
            }

            // The frame is drawn only when the colour is neither empty nor transparent and the
            // width is positive.
            if (m_AlbumFrameColor != Color.Empty)
                if (m_AlbumFrameColor != Color.Transparent)
                    if (m_AlbumFrameWidth > 0)
                        DrawFrame(flatPage);

            return flatPage;
        }

        /// <summary>
        /// Picks the holder image and tiling line for one page. Horizontal pages get a vertical
        /// line from their spine insertion point down to the page bottom. Vertical pages get a line
        /// along the top using the upper holder. The holder is rescaled to m_PageHolderSize first.
        /// </summary>
        private void DrawPageHolder(Bitmap page, PageSpec pageSpec, Direction direction)
        {
            if (m_PageHolder == null)
                return;

            Bitmap holder = null;
            Point startPos = direction == Direction.Left ? pageSpec.LeftHolderInsertionPoint : pageSpec.RightHolderInsertionPoint;
            Point endPos = startPos;

            if (m_AlbumAllignment == Allignment.Horizontal)
            {
                endPos.Y = pageSpec.PageSize.Height;
                holder = direction == Direction.Left ? m_LeftPageHolder : m_RightPageHolder;
            }
            else
            {
                startPos = Point.Empty;
                endPos = Point.Empty;
                endPos.X = pageSpec.PageSize.Width;
                holder = m_UpperPageHolder;
            }

            holder = new Bitmap(holder, m_PageHolderSize);
            DrawPageHolder(page, holder, startPos, endPos);
        }

        private void DrawPageHolder(Bitmap page, Bitmap holder, Point startPos, Point endPos)
        {
            DrawPageHolder(page, holder, m_PageHolderSize, startPos, endPos);
        }

        /// <summary>
        /// Tiles holder along the line from startPos to endPos, counting tiles on the longer span
        /// and adding one so the last tile reaches the end. A 200-pixel vertical span with 10-pixel
        /// tiles draws 21 tiles, at Y 0, 10, and so on up to 200. When the span is shorter than one
        /// tile, a single tile is drawn at startPos.
        /// </summary>
        private void DrawPageHolder(Bitmap page, Bitmap holder, Size holderSize, Point startPos, Point endPos)
        {
            int width = endPos.X - startPos.X;
            int height = endPos.Y - startPos.Y;
            int count = 0;

            // A line running backwards, or one of zero length, draws nothing.
            if (width < 0 || height < 0)
                return;
            if (width == height && width <= 0)
                return;

            if (width > height)
            {
                count = width / holderSize.Width;
            }
            else
            {
                count = height / holderSize.Height;
            }

            int stepX = 0;
            int stepY = 0;
            if (count == 0)
            {
                count = 1;
            }
            else
            {
                stepX = width == 0 ? 0 : holderSize.Width;
                stepY = height == 0 ? 0 : holderSize.Height;
                count++;
            }

            Graphics g = Graphics.FromImage(page);
            for (int index = 0; index < count; index++)
            {
                g.DrawImage(holder, new Point(startPos.X + stepX * index, startPos.Y + stepY * index));
            }
            g.Dispose();
        }

        private void DrawFrame(Bitmap page)
        {
            DrawFrame(page, m_AlbumFrameWidth);
        }

        private void DrawFrame(Bitmap page, float width)
        {
            ImageUtil.DrawFrame(page, width, m_AlbumFrameColor);
        }

        /// <summary>
        /// Raises IsRefreshing only when ShouldRefresh reports that frames are pending.
        /// </summary>
        private void UpdateFlipNotify()
        {
            if (ShouldRefresh)
                RefreshParent();
        }

        private void RefreshParent()
        {
            if (IsRefreshing != null)
                IsRefreshing();
        }

        /// <summary>
        /// Completes a flip at once. It moves the target, snaps the shown block to it with the page
        /// lying flat, plays the flip sound and asks the host to redraw.
        /// </summary>
        public void SpeedFlipPage(Direction direction)
        {
            FlipPage(direction);
            m_CurrentMoveBy = 0;
            m_CurrentPageBlock = m_DesignatedPageBlock;

            if (m_PageFlipSound != null)
                m_PageFlipSound.PlayIndependent();
            else
                SoundUtil.SafePlaySound(m_PageFlipSimpleSound);
            m_NeedsToPlayFlipSound = false;

            RefreshParent();
        }

        /// <summary>
        /// Moves the target block by one. The page motion happens later, as frames are drawn.
        /// </summary>
        public void FlipPage(Direction direction)
        {
            int previousPageBlock = m_DesignatedPageBlock;

            if (direction == Direction.Left)
            {
                m_DesignatedPageBlock--;
            }
            else
            {
                m_DesignatedPageBlock++;
            }

            // The upper bound passed to ValidateValue is the block count minus m_FlipLimitFactor;
            // the lower bound of FlipLimitFactor is enforced on the next line.
            m_DesignatedPageBlock = (int)CalcUtil.ValidateValue((float)m_DesignatedPageBlock, (float)(m_NumOfPageBlocks - m_FlipLimitFactor));
            if (m_DesignatedPageBlock < FlipLimitFactor)
                m_DesignatedPageBlock = FlipLimitFactor;

            if (previousPageBlock != m_DesignatedPageBlock)
                m_NeedsToPlayFlipSound = true;

            UpdateFlipNotify();
        }

        /// <summary>
        /// Requests a lifted-corner preview in one direction. A repeated request while already
        /// hinting in the current flip direction is ignored.
        /// </summary>
        public void HintFlip(Direction flipDirection)
        {
            if (flipDirection == m_CurrentFlipDirection)
                if (m_IsFlipHinting)
                    return;

            m_FlipHintDirection = flipDirection;
            m_IsFlipHinting = true;
            m_WasFlipHinting = false;

            // If a page is lifted the other way, the target lift is 0 so that page lies down
            // first. DrawAnimatedPageBlock then switches direction and sets the target to the full
            // hint size.
            if (m_CurrentFlipDirection != flipDirection)
                m_FlipHintDesignatedMoveBy = 0;
            else
                m_FlipHintDesignatedMoveBy = m_FlipHintSize;

            RefreshParent();
        }

        /// <summary>
        /// Ends a hint. If the corner is still lifted, m_WasFlipHinting keeps the drawing loop
        /// lowering it step by step toward 0.
        /// </summary>
        public void UnHintFlip()
        {
            if (m_IsFlipHinting)
            {
                m_IsFlipHinting = false;
                if (m_CurrentMoveBy != 0)
                    m_WasFlipHinting = true;
                m_FlipHintDesignatedMoveBy = 0;
                m_FlipHintDirection = m_CurrentFlipDirection;
            }

            UpdateFlipNotify();
        }

        public bool CanFlipPage(Point mousePoint)
        {
            Direction direction = Direction.Left;
            return CanFlipPage(mousePoint, ref direction);
        }

        /// <summary>
        /// Hit-tests a point in full-buffer coordinates against the cover areas shifted by
        /// PanelInsertionPoint. Vertical albums share one area, so its top third means Left and the
        /// rest means Right. direction_ref is written only when the flip is allowed.
        /// </summary>
        public bool CanFlipPage(Point mousePoint, ref Direction direction_ref)
        {
            Rectangle leftRect = new Rectangle(m_CoverSpec.LeftPageInsertionPoint, m_CoverSpec.PageSize);
            Rectangle rightRect = new Rectangle(m_CoverSpec.RightPageInsertionPoint, m_CoverSpec.PageSize);

            leftRect.Location = Point.Add(leftRect.Location, new Size(m_PanelInsertionPoint));
            rightRect.Location = Point.Add(rightRect.Location, new Size(m_PanelInsertionPoint));

            if (m_AlbumAllignment == Allignment.Vertical)
            {
                leftRect.Size = new Size(leftRect.Width, leftRect.Height / 3);
            }

            bool isInside = false;
            Direction direction = Direction.Left;
            if (leftRect.Contains(mousePoint))
            {
                isInside = true;
                direction = Direction.Left;
            }
            else if (rightRect.Contains(mousePoint))
            {
                isInside = true;
                direction = Direction.Right;
            }

            if (isInside)
            {
                if (CanFlipPage(direction))
                {
                    direction_ref = direction;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A left flip needs the target above the lower limit; a right flip needs it below the
        /// block count minus m_FlipLimitFactor. With 3 blocks and hidden covers, block 1 can only
        /// flip right and block 2 only left.
        /// </summary>
        public bool CanFlipPage(Direction direction)
        {
            bool canFlip = true;

            if (direction == Direction.Left)
            {
                if (!(m_DesignatedPageBlock > FlipLimitFactor))
                    canFlip = false;
            }
            else
            {
                if (!(m_DesignatedPageBlock < m_NumOfPageBlocks - m_FlipLimitFactor))
                    canFlip = false;
            }

            return canFlip;
        }

        public void ClearAnimations()
        {
            m_BackgroundAnimations.ClearAnimations();
            m_PageAnimations.ClearAnimations();
        }

        private void AnimationThreadFunc()
        {
            while (true)
            {
                Thread.Sleep(m_AlbumAnimationTimeInterval);
            }
        }

        private void UpdateCurrentAnimation()
        {
            if (m_CurrentAnimation == null)
                return;

            Graphics g = Graphics.FromImage(m_CurrentAnimation);
            UpdateCurrentAnimation(g);
            g.Dispose();
        }

        /// <summary>
        /// Draws one frame: the background, platform and background animations first, then the
        /// album. Drawing the album also advances the flip animation.
        /// </summary>
        public void UpdateCurrentAnimation(Graphics g)
        {
            if (g == null)
                return;

            BuildEmptyBackground(g);
            BuildAnimatedAlbum(g);
        }

        private Bitmap GetLeftPage(int pageBlock)
        {
            return GetPageBlockPage(pageBlock, Direction.Left);
        }

        private Bitmap GetRightPage(int pageBlock)
        {
            return GetPageBlockPage(pageBlock, Direction.Right);
        }

        /// <summary>
        /// Returns null for indices outside the page list, such as the left page of block 0.
        /// </summary>
        private Bitmap GetPageBlockPage(int pageBlock, Direction direction)
        {
            if (m_AlbumPages == null)
                return null;

            int pageIndex = GetPageIndex(pageBlock, direction);
            if (pageIndex >= 0 && pageIndex < m_AlbumPages.Count)
                return m_AlbumPages[pageIndex];
            return null;
        }

        private int GetPageIndex(int pageBlock, int pageFactor)
        {
            int pageIndex = pageFactor + pageBlock * 2;
            return pageIndex;
        }

        /// <summary>
        /// Vertical albums use the block as the index. Horizontal block b has its left page at 2b-1
        /// and its right page at 2b, so block 0 has no left page and the last block no right page.
        /// </summary>
        private int GetPageIndex(int pageBlock, Direction direction)
        {
            if (m_AlbumAllignment == Allignment.Vertical)
                return pageBlock;
            if (direction == Direction.Left)
                return GetPageIndex(pageBlock, -1);
            return GetPageIndex(pageBlock, 0);
        }

        /// <summary>
        /// Odd indices are left pages, matching the alternation InitPages sets up with the cover at
        /// index 0.
        /// </summary>
        private Direction GetPageDirection(int pageIndex)
        {
            return CalcUtil.IsEven(pageIndex) ? Direction.Right : Direction.Left;
        }

        /// <summary>
        /// Horizontal albums use the cover spec for the two entries at each end, which are the
        /// cover images and the cover-flagged flat pages. Vertical albums use it only for index 0.
        /// Out-of-range indices give null.
        /// </summary>
        private PageSpec GetPageSpec(int pageIndex)
        {
            if (m_AlbumPages == null)
                return null;
            if (pageIndex < 0 | pageIndex >= m_AlbumPages.Count)
                return null;

            if (pageIndex < 2 | pageIndex >= m_AlbumPages.Count - 2)
            {
                if (m_AlbumAllignment == Allignment.Horizontal)
                    return m_CoverSpec;
                if (pageIndex == 0)
                    return m_CoverSpec;
            }

            return m_PageSpec;
        }

        public void BuildAnimatedAlbum(Bitmap currentAnimation)
        {
            if (currentAnimation == null)
                return;

            Graphics g = Graphics.FromImage(currentAnimation);
            BuildAnimatedAlbum(g);
            g.Dispose();
        }

        /// <summary>
        /// Draws the static stacks beside the moving block. Pages drawn at the same spot hide each
        /// other, so each side draws only the nearest block and the two outermost blocks. The outer
        /// blocks use the cover spec's larger size and position, so they stay visible around the
        /// smaller pages.
        /// </summary>
        public void BuildAnimatedAlbum(Graphics g)
        {
            int pageBlock;
            Bitmap page;
            int pageIndex;

            if (m_AlbumAllignment == Allignment.Horizontal)
            {
                for (pageBlock = 0; pageBlock < m_CurrentPageBlock; pageBlock++)
                {
                    if (pageBlock == m_CurrentPageBlock - 1 || pageBlock == 0 || pageBlock == 1)
                    {
                        page = GetLeftPage(pageBlock);
                        if (page != null)
                        {
                            pageIndex = GetPageIndex(pageBlock, Direction.Left);
                            DrawPage(g, page, pageIndex);
                        }
                    }
                }

                for (pageBlock = m_NumOfPageBlocks; pageBlock > m_CurrentPageBlock; pageBlock--)
                {
                    if (pageBlock == m_CurrentPageBlock + 1 || pageBlock == m_NumOfPageBlocks || pageBlock == m_NumOfPageBlocks - 1)
                    {
                        Bitmap rightPage = GetRightPage(pageBlock);
                        if (rightPage != null)
                        {
                            pageIndex = GetPageIndex(pageBlock, Direction.Right);
                            DrawPage(g, rightPage, pageIndex);
                        }
                    }
                }
            }
            else
            {
                // Vertical albums draw the previous page only while a page is lifted, since a flat
                // page would hide it.
                if (m_CurrentMoveBy != 0)
                {
                    page = GetLeftPage(m_CurrentPageBlock - 1);
                    if (page != null)
                    {
                        pageIndex = GetPageIndex(m_CurrentPageBlock - 1, Direction.Left);
                        DrawPage(g, page, pageIndex);
                    }
                }
            }

            DrawAnimatedPageBlock(g);
        }

        private void DrawAnimatedPageBlock(Bitmap animationImage)
        {
            if (animationImage == null)
                return;

            Graphics g = Graphics.FromImage(animationImage);
            DrawAnimatedPageBlock(g);
            g.Dispose();
        }

        /// <summary>
        /// Draws the current block and advances the animation by one frame. blockDifference is
        /// current minus target. A positive value flips back (Left), a negative one flips forward
        /// (Right), and zero keeps the current flip direction.
        /// </summary>
        private void DrawAnimatedPageBlock(Graphics g)
        {
            if (m_AlbumPages == null)
                return;
            if (m_AlbumAllignment == Allignment.Horizontal && m_AlbumPages.Count < 2)
                return;
            if (m_AlbumAllignment == Allignment.Vertical && m_AlbumPages.Count < 1)
                return;

            // The under pages are what shows in the folded area: the previous block's right page
            // for the left page, and the next block's left page for the right page.
            Bitmap leftPage = GetLeftPage(m_CurrentPageBlock);
            Bitmap leftUnderPage = GetRightPage(m_CurrentPageBlock - 1);
            PageSpec leftPageSpec = GetPageSpec(GetPageIndex(m_CurrentPageBlock, Direction.Left));

            Bitmap rightPage = GetRightPage(m_CurrentPageBlock);
            Bitmap rightUnderPage = GetLeftPage(m_CurrentPageBlock + 1);
            PageSpec rightPageSpec = GetPageSpec(GetPageIndex(m_CurrentPageBlock, Direction.Right));

            PageSpec flipPageSpec = null;

            int blockDifference = m_CurrentPageBlock - m_DesignatedPageBlock;
            Direction flipDirection = blockDifference > 0 ? Direction.Left : Direction.Right;
            if (blockDifference == 0)
                flipDirection = m_CurrentFlipDirection;

            int moveBy;
            // In horizontal albums, the page on the side of the current flip direction is drawn
            // lifted with its under page, and the other lies flat. In vertical albums, a right
            // flip runs the fold in reverse, using page height minus the lift and swapping the
            // page with its under page.
            if (m_AlbumAllignment == Allignment.Horizontal)
            {
                if (m_CurrentFlipDirection == Direction.Left)
                {
                    DrawPage(g, rightPage, rightPageSpec, Direction.Right, m_AlbumAngle);
                    DrawPage(g, leftPage, leftPageSpec, Direction.Left, m_AlbumAngle, m_CurrentMoveBy, leftUnderPage);
                    flipPageSpec = leftPageSpec;
                }
                else
                {
                    DrawPage(g, leftPage, leftPageSpec, Direction.Left, m_AlbumAngle);
                    DrawPage(g, rightPage, rightPageSpec, Direction.Right, m_AlbumAngle, m_CurrentMoveBy, rightUnderPage);
                    flipPageSpec = rightPageSpec;
                }
            }
            else
            {
                moveBy = m_CurrentMoveBy;
                if (m_CurrentMoveBy != 0)
                {
                    if (m_CurrentFlipDirection == Direction.Right)
                    {
                        moveBy = leftPageSpec.PageSize.Height - m_CurrentMoveBy;
                        leftPage = rightUnderPage;
                        leftUnderPage = rightPage;
                    }
                }

                DrawPage(g, leftPage, leftPageSpec, Direction.Left, m_AlbumAngle, moveBy, leftUnderPage);
                flipPageSpec = leftPageSpec;
            }

            if (flipPageSpec == null)
                return;

            // Each frame advances by the flip speed times the number of blocks still to go, so
            // long jumps turn faster. A speed of 12 with 3 blocks pending moves 36 pixels.
            int flipStep = blockDifference * m_PageFlipSpeed;
            int pageLength = m_AlbumAllignment == Allignment.Horizontal ? flipPageSpec.PageSize.Width : flipPageSpec.PageSize.Height;
            if (flipStep < 0)
                flipStep *= -1;

            // The flip sound plays when a flip is pending in the current direction and either the
            // lift is still below the hint size or FlipPage flagged a new target.
            if (blockDifference != 0 & flipDirection == m_CurrentFlipDirection)
            {
                if (m_CurrentMoveBy < m_FlipHintSize || m_NeedsToPlayFlipSound)
                {
                    if (m_PageFlipSound != null)
                        m_PageFlipSound.PlayIndependent();
                    else
                        SoundUtil.SafePlaySound(m_PageFlipSimpleSound);
                    m_NeedsToPlayFlipSound = false;
                }
            }

            // With no block to go but a lifted page, a hint in its own direction lowers the page
            // to the hint size and holds it there; otherwise the page falls back by the flip
            // speed. A pending flip raises the lift in its own direction and lowers it otherwise,
            // so a page lifted the wrong way falls flat first.
            int newMoveBy;
            if (blockDifference == 0 && m_CurrentMoveBy != 0)
            {
                if ((m_WasFlipHinting || m_IsFlipHinting) & m_CurrentFlipDirection == m_FlipHintDirection)
                {
                    if (m_CurrentMoveBy > m_FlipHintSize)
                    {
                        newMoveBy = m_CurrentMoveBy - m_PageFlipSpeed;
                        if (m_FlipHintSize > newMoveBy)
                            newMoveBy = m_FlipHintSize;
                        m_CurrentMoveBy = newMoveBy;
                    }
                }
                else
                {
                    m_CurrentMoveBy -= m_PageFlipSpeed;
                }
            }
            else if (flipDirection == m_CurrentFlipDirection)
                m_CurrentMoveBy += flipStep;
            else
                m_CurrentMoveBy -= flipStep;

            // Reaching the page length completes one flip: the lift resets and the shown block
            // steps one toward the target. Falling to 0 or below resets the lift and adopts the
            // pending flip direction.
            if (!(m_CurrentMoveBy < pageLength))
            {
                m_CurrentMoveBy = 0;
                m_CurrentPageBlock += blockDifference < 0 ? 1 : -1;
            }
            else if (!(m_CurrentMoveBy > 0))
            {
                m_CurrentMoveBy = 0;
                m_CurrentFlipDirection = flipDirection;
            }

            // Hint easing acts only while the lift is within the hint size. It moves toward the
            // hint target by the hint step without overshooting, and clears m_WasFlipHinting once
            // a released hint reaches its target on the way down. At the target with the wrong
            // direction, it switches direction if the page lies flat, or else sets the target to
            // 0.
            if (m_IsFlipHinting | m_WasFlipHinting)
            {
                if (!(m_CurrentMoveBy > m_FlipHintSize))
                {
                    if (m_CurrentMoveBy != m_FlipHintDesignatedMoveBy)
                    {
                        if (m_CurrentMoveBy < m_FlipHintDesignatedMoveBy)
                        {
                            m_CurrentMoveBy += m_FlipHintSpeed;
                            if (m_CurrentMoveBy > m_FlipHintDesignatedMoveBy)
                                m_CurrentMoveBy = m_FlipHintDesignatedMoveBy;
                        }
                        else
                        {
                            m_CurrentMoveBy -= m_FlipHintSpeed;
                            if (m_CurrentMoveBy < m_FlipHintDesignatedMoveBy)
                                m_CurrentMoveBy = m_FlipHintDesignatedMoveBy;

                            if (!IsFlipHinting && m_WasFlipHinting && m_CurrentMoveBy == m_FlipHintDesignatedMoveBy)
                                m_WasFlipHinting = false;
                        }
                    }
                    else
                    {
                        if (m_CurrentFlipDirection != m_FlipHintDirection)
                        {
                            if (m_CurrentMoveBy == 0)
                            {
                                m_CurrentFlipDirection = m_FlipHintDirection;
                                m_FlipHintDesignatedMoveBy = m_FlipHintSize;
                            }
                            else
                            {
                                m_FlipHintDesignatedMoveBy = 0;
                            }
                        }
                    }
                }
            }
        }

        private void DrawPage(Bitmap animationImage, Bitmap page, int pageIndex)
        {
            if (animationImage == null)
                return;

            Graphics g = Graphics.FromImage(animationImage);
            DrawPage(g, page, pageIndex);
            g.Dispose();
        }

        /// <summary>
        /// Draws a page flat at its spec position. The side comes from the index parity, but
        /// vertical albums use the left insertion point in every case.
        /// </summary>
        private void DrawPage(Graphics g, Bitmap page, int pageIndex)
        {
            if (g == null)
                return;

            Direction direction = GetPageDirection(pageIndex);
            PageSpec pageSpec = GetPageSpec(pageIndex);
            if (pageSpec == null)
                return;

            if (m_AlbumAllignment == Allignment.Vertical)
                direction = Direction.Left;

            DrawPage(g, page, pageSpec, direction, m_AlbumAngle);
        }

        private void DrawPage(Bitmap animationImage, Bitmap page, PageSpec pageSpec, Direction direction, float angle)
        {
            if (animationImage == null)
                return;

            Graphics g = Graphics.FromImage(animationImage);
            DrawPage(g, page, pageSpec, direction, angle, 0, null);
            g.Dispose();
        }

        private void DrawPage(Graphics g, Bitmap page, PageSpec pageSpec, Direction direction, float angle)
        {
            DrawPage(g, page, pageSpec, direction, angle, 0, null);
        }

        private void DrawPage(Bitmap animationImage, Bitmap page, PageSpec pageSpec, Direction direction, float angle, int MoveBy, Bitmap underPage)
        {
            if (animationImage == null)
                return;

            Graphics g = Graphics.FromImage(animationImage);
            DrawPage(g, page, pageSpec, direction, angle, MoveBy, underPage);
            g.Dispose();
        }

        /// <summary>
        /// Draws the page flat when MoveBy is 0. Otherwise it draws a folded corner (horizontal) or
        /// a fold rolling from the top (vertical), with underPage showing in the uncovered part.
        /// The caller's transform and clip are restored at the end.
        /// </summary>
        private void DrawPage(Graphics g, Bitmap page, PageSpec pageSpec, Direction direction, float angle, int MoveBy, Bitmap underPage)
        {
            if (page == null)
                return;

            Matrix originalTransform = g.Transform;
            Region originalClip = g.Clip;

            Point insertionPoint = pageSpec.LeftPageInsertionPoint;
            if (direction == Direction.Right)
                insertionPoint = pageSpec.RightPageInsertionPoint;

            if (MoveBy == 0)
            {
                g.DrawImage(page, insertionPoint);
            }
            else if (m_AlbumAllignment == Allignment.Horizontal)
            {
                // Horizontal fold: the corner triangle from GetPageUnderGraphicsPath is cut out of
                // the page. underPage, clipped to the mirrored triangle, is then drawn rotated
                // about the fold point to form the flap. Left pages fold at the bottom-left corner
                // and right pages at the bottom-right.
                double pageAngle = 0;
                double angleSign = -1;

                Point rotationPoint = new Point(pageSpec.LeftPageInsertionPoint.X + MoveBy, pageSpec.LeftPageInsertionPoint.Y + pageSpec.PageSize.Height);
                Point underPageOffset = new Point();
                underPageOffset.X = -(pageSpec.PageSize.Width - MoveBy);
                underPageOffset.Y = -pageSpec.PageSize.Height;

                if (direction == Direction.Right)
                {
                    angleSign = 1;
                    underPageOffset.X = -MoveBy;
                    rotationPoint.X = insertionPoint.X + pageSpec.PageSize.Width - MoveBy;
                }

                Region clip = g.Clip;
                GraphicsPath path = GetPageUnderGraphicsPath(MoveBy, ref pageAngle, pageSpec.PageSize, direction, m_AlbumAllignment);
                // The flap turns by 180 minus twice the fold angle. MoveBy 20 on a 100-wide page
                // gives a 54-degree fold and a 72-degree rotation, negative for left pages.
                double rotation = (180 - 2 * pageAngle) * angleSign;

                PointF[] pagePathPoints = path.PathPoints;
                PointF[] underPathPoints = null;

                // XOR of the page rectangle with the fold triangle leaves the page minus its
                // folded corner.
                Region foldedRegion = new Region(path);
                Region visibleRegion = new Region(new Rectangle(Point.Empty, pageSpec.PageSize));
                visibleRegion.Xor(foldedRegion);

                g.TranslateTransform(insertionPoint.X, insertionPoint.Y);
                g.Clip = visibleRegion;
                g.DrawImageUnscaled(page, Point.Empty);
                g.Clip = clip;
                foldedRegion.Dispose();
                visibleRegion.Dispose();

                if (underPage != null)
                {
                    Direction underDirection = direction == Direction.Left ? Direction.Right : Direction.Left;
                    path.Dispose();
                    path = GetPageUnderGraphicsPath(MoveBy, ref pageAngle, pageSpec.PageSize, underDirection, m_AlbumAllignment);
                    underPathPoints = path.PathPoints;

                    Region underRegion = new Region(path);
                    Bitmap underImage = new Bitmap(pageSpec.PageSize.Width, pageSpec.PageSize.Height);
                    Graphics underGraphics = Graphics.FromImage(underImage);
                    underGraphics.Clip = underRegion;
                    underGraphics.DrawImageUnscaled(underPage, Point.Empty);
                    underGraphics.Dispose();
                    underRegion.Dispose();

                    // The matrix replaces the whole transform, including the translation applied
                    // above, so the panel offset and the rotation point are built into it
                    // directly.
                    Matrix matrix = new Matrix();
                    matrix.Translate(rotationPoint.X + m_PanelInsertionPoint.X, rotationPoint.Y + m_PanelInsertionPoint.Y);
                    matrix.Rotate((float)rotation);
                    g.Transform = matrix;
                    g.DrawImage(underImage, underPageOffset.X, underPageOffset.Y);
                    matrix.Dispose();

                    underImage.Dispose();
                }

                // Draws the crease. Path points that are not page corners are kept, each is pulled
                // 2 pixels toward its mirror point, and a light gray line joins the first two.
                if (pagePathPoints != null & underPathPoints != null)
                {
                    List<Point> edgePoints = new List<Point>();
                    for (int index = 0; index < pagePathPoints.Length; index++)
                    {
                        if (pagePathPoints[index].X != 0 & pagePathPoints[index].X != pageSpec.PageSize.Width | pagePathPoints[index].Y != 0 & pagePathPoints[index].Y != pageSpec.PageSize.Height)
                        {
                            edgePoints.Add(new Point((int)pagePathPoints[index].X, (int)pagePathPoints[index].Y));
                        }
                    }

                    if (edgePoints.Count > 1)
                    {
                        for (int index = 0; index < edgePoints.Count; index++)
                        {
                            int opposite = edgePoints.Count - 1 - index;

                            if (edgePoints[index].Y > edgePoints[opposite].Y)
                                edgePoints[index] = new Point(edgePoints[index].X, edgePoints[index].Y - 2);
                            else
                                edgePoints[index] = new Point(edgePoints[index].X, edgePoints[index].Y + 2);

                            if (edgePoints[index].X > edgePoints[opposite].X)
                                edgePoints[index] = new Point(edgePoints[index].X - 2, edgePoints[index].Y);
                            else
                                edgePoints[index] = new Point(edgePoints[index].X + 2, edgePoints[index].Y);
                        }

                        g.Transform = originalTransform;
                        g.Clip = clip;
                        g.TranslateTransform(insertionPoint.X, insertionPoint.Y);
                        Pen edgePen = new Pen(Color.LightGray);
                        g.DrawLine(edgePen, edgePoints[0], edgePoints[1]);
                        edgePen.Dispose();
                    }
                }

                path.Dispose();
                clip.Dispose();
            }
            else
            {
                // Vertical fold: the page shows below row MoveBy and underPage shows in the strip
                // above it. A short back-of-page strip with shadows is then drawn just above the
                // visible edge.
                Size clipShrink = new Size(0, MoveBy);
                Size underSize = new Size(pageSpec.PageSize.Width, MoveBy);
                Point visibleLocation = new Point(0, MoveBy);
                int shadowOffset = 5;

                Rectangle foldRect = new Rectangle();
                foldRect.Size = Size.Subtract(pageSpec.PageSize, clipShrink);
                foldRect.Location = visibleLocation;
                Rectangle underRect = new Rectangle(Point.Empty, underSize);

                g.TranslateTransform(insertionPoint.X, insertionPoint.Y);
                g.Clip = new Region(foldRect);
                g.DrawImageUnscaled(page, Point.Empty);

                if (underPage != null)
                {
                    g.Clip = new Region(underRect);
                    g.DrawImageUnscaled(underPage, Point.Empty);
                }

                // The fold strip starts above the visible edge with the remaining height plus the
                // shadow offset, then is capped at a tenth of the page height with its bottom kept
                // in place. For a page 200 high at MoveBy 60, the strip sits at Y 45 with height
                // 20 and is drawn 5 pixels higher, from 40 to 60.
                foldRect.Location = new Point(0, foldRect.Y - foldRect.Height);
                foldRect.Size = new Size(foldRect.Width, foldRect.Height + shadowOffset);

                int maxFoldHeight = (int)(page.Height / 10d);
                if (foldRect.Height > maxFoldHeight)
                {
                    int excess = foldRect.Height - maxFoldHeight;
                    foldRect.Size = new Size(foldRect.Width, maxFoldHeight);
                    foldRect.Location = new Point(foldRect.X, foldRect.Y + excess);
                }

                // A strip reaching above -shadowOffset is cut at the top and marked foldPastTop.
                // For a page 200 high at MoveBy 5, Y is -10, so the overflow is 5, the strip moves
                // to -5 and shrinks to 15.
                bool foldPastTop = false;
                int overflow = (foldRect.Y + shadowOffset) * -1;
                if (foldRect.Y < -shadowOffset)
                {
                    foldRect.Location = new Point(0, -shadowOffset);
                    foldRect.Size = new Size(foldRect.Width, foldRect.Height - overflow);
                    if (foldRect.Height < shadowOffset)
                        foldRect.Size = new Size(foldRect.Width, shadowOffset);
                    foldPastTop = true;
                }

                Bitmap foldImage = new Bitmap(page.Size.Width, page.Size.Height);
                Graphics foldGraphics = Graphics.FromImage(foldImage);

                if (!foldPastTop)
                {
                    overflow = 0;
                }

                // Places the scaled blank page inside the fold image. The value starts at MoveBy
                // minus the page height, at most 0, is raised by any overflow, is kept no lower
                // than minus the page height minus the offset plus the strip height, and is then
                // lowered by a third of the strip. Page 200, MoveBy 60, strip 20 gives -140 + 6 =
                // -134.
                int blankTop = -page.Size.Height + MoveBy;
                if (blankTop > 0)
                    blankTop = 0;
                blankTop -= overflow;
                if (blankTop < -page.Size.Height - shadowOffset + foldRect.Height)
                {
                    blankTop = -page.Size.Height - shadowOffset + foldRect.Height;
                }
                blankTop += foldRect.Height / 3;

                foldGraphics.DrawImageUnscaled(m_ScaledVerticalBlankPage, new Point(0, blankTop));
                foldGraphics.Dispose();

                // The top shadow is tiled across the strip's top only when the fold is cut at the
                // page top. The bottom shadow always runs along the strip's bottom and is never
                // taller than the strip.
                if (foldPastTop)
                {
                    Size topShadowSize = CalcUtil.CalculateFitToScreenSizeRatio(m_SplittedShadowEffect[0].Size, page.Size, 3);
                    Bitmap topShadow = new Bitmap(m_SplittedShadowEffect[0], topShadowSize);
                    DrawPageHolder(foldImage, topShadow, topShadowSize, new Point(0, foldRect.Y), new Point(foldRect.Width, foldRect.Y));
                    topShadow.Dispose();
                }

                Size bottomShadowSize = CalcUtil.CalculateFitToScreenSizeRatio(m_SplittedShadowEffect[1].Size, page.Size, 3);
                if (bottomShadowSize.Height > foldRect.Height)
                    bottomShadowSize.Height = foldRect.Height;
                Bitmap bottomShadow = new Bitmap(m_SplittedShadowEffect[1], bottomShadowSize);
                DrawPageHolder(foldImage, bottomShadow, bottomShadowSize, new Point(0, foldRect.Height - bottomShadowSize.Height), new Point(foldRect.Width, foldRect.Height - bottomShadowSize.Height));
                bottomShadow.Dispose();

                // The strip is drawn 5 pixels higher so it overlaps the visible edge. The gray top
                // line is skipped when the strip is cut at the page top.
                g.TranslateTransform(0, -shadowOffset);
                g.Clip = new Region(foldRect);
                g.DrawImageUnscaled(foldImage, foldRect);
                foldImage.Dispose();

                if (!foldPastTop)
                {
                    g.Clip = originalClip;
                    Point lineStart = new Point(foldRect.X + 2, foldRect.Y);
                    Point lineEnd = new Point(foldRect.Width - 2, foldRect.Y);
                    Pen linePen = new Pen(Color.LightGray);
                    g.DrawLine(linePen, lineStart, lineEnd);
                    linePen.Dispose();
                }
            }

            g.Transform = originalTransform;
            g.Clip = originalClip;
        }

        private GraphicsPath GetPageUnderGraphicsPath(int x, ref double angleRef, Size size, Direction direction, Allignment allignment)
        {
            if (allignment == Allignment.Horizontal)
                return GetPageUnderGraphicsPathHorizontal(x, ref angleRef, size, direction);
            return GetPageUnderGraphicsPathVertical(x, ref angleRef, size, direction);
        }

        /// <summary>
        /// Builds the triangle folded off a page's bottom corner for lift x. The fold angle grows
        /// from 45 to 90 degrees as x goes from 0 to the page width, and is returned through
        /// angleRef. The triangle's height is x times tan(angle); once that exceeds the page
        /// height, the shape becomes a quadrilateral reaching the top edge. Left pages measure from
        /// X 0, right pages from the right edge. Width 100 and x 20 give 54 degrees and a height of
        /// about 27.5.
        /// </summary>
        private GraphicsPath GetPageUnderGraphicsPathHorizontal(int x, ref double angleRef, Size size, Direction direction)
        {
            double angleRadians;
            double topWidth;
            double height = 0;
            int offset = 0;
            GraphicsPath path = new GraphicsPath();

            if (direction == Direction.Left)
            {
                offset = size.Width;
            }

            angleRef = 45 + 45d * x / size.Width;
            angleRadians = angleRef * (Math.PI / 180);
            height = x * Math.Tan(angleRadians);

            bool exceedsHeight = false;
            if (height > size.Height)
            {
                exceedsHeight = true;
            }

            // The top width is the page height divided by tan(angle), so the cut meets the top
            // edge that far inward from the bottom cut point.
            if (exceedsHeight)
            {
                path.AddLine(new PointF(Math.Abs(size.Width - x - offset), size.Height), new PointF(size.Width - offset, size.Height));
                path.AddLine(new PointF(size.Width - offset, size.Height), new PointF(size.Width - offset, 0));
                topWidth = size.Height / Math.Tan(angleRadians);
                path.AddLine(new PointF(size.Width - offset, 0), new PointF(Math.Abs(size.Width - (x - (float)topWidth) - offset), 0));
                path.CloseFigure();
            }
            else
            {
                height = x * Math.Tan(angleRadians);
                path.AddLine(new PointF(Math.Abs(size.Width - x - offset), size.Height), new PointF(size.Width - offset, size.Height));
                path.AddLine(new PointF(size.Width - offset, size.Height), new PointF(size.Width - offset, size.Height - (float)height));
                path.CloseFigure();
            }

            return path;
        }

        /// <summary>
        /// Vertical variant: the rectangle from row x down to the page bottom. angleRef is left
        /// unchanged.
        /// </summary>
        private GraphicsPath GetPageUnderGraphicsPathVertical(int x, ref double angleRef, Size size, Direction direction)
        {
            GraphicsPath path = new GraphicsPath();
            Point topLeft = new Point(0, x);
            Point topRight = new Point(size.Width, x);
            Point bottomRight = new Point(size.Width, size.Height);

            path.AddLine(topLeft, topRight);
            path.AddLine(topRight, bottomRight);
            path.AddLine(bottomRight, new Point(0, bottomRight.Y));
            path.CloseFigure();

            return path;
        }

        private void BuildEmptyBackground()
        {
            if (m_CurrentAnimation == null)
                return;

            Graphics g = Graphics.FromImage(m_CurrentAnimation);
            BuildEmptyBackground(g);
            g.Dispose();
        }

        /// <summary>
        /// Paints the frame background. It draws the background animation stretched to the fitted
        /// panel, or the panel colour when there is no background, then the platform at its
        /// location, then each current background animation at its rectangle. Exceptions from the
        /// background and platform animations are caught, so the rest of the frame still draws.
        /// </summary>
        private void BuildEmptyBackground(Graphics g)
        {
            if (m_AnimatedBackground != null)
            {
                try
                {
                    m_AnimatedBackground.CustomPanelSize = m_PanelSize;
                    Bitmap backgroundImage = m_AnimatedBackground.AnimationImage;
                    if (backgroundImage != null)
                        g.DrawImage(backgroundImage, new Rectangle(Point.Empty, m_PanelSize));
                }
                catch (Exception ex)
                {
                    string s = ex.Message;
                }
            }
            else
            {
                g.Clear(m_PanelBackColor);
            }

            if (m_PlatformAnimation != null)
            {
                try
                {
                    m_PlatformAnimation.CustomPanelSize = m_PlatformSize;
                    Bitmap platformImage = m_PlatformAnimation.AnimationImage;
                    if (platformImage != null)
                        g.DrawImage(platformImage, m_PlatformLocation);
                }
                catch (Exception ex)
                {
                    string s = ex.Message;
                }
            }

            if (!m_BackgroundAnimations.IsEmpty)
            {
                AnimSpec[] animations = m_BackgroundAnimations.GetCurrentAnimations();
                for (int index = 0; index < animations.Length; index++)
                {
                    if (animations[index] != null)
                    {
                        Bitmap animationImage = animations[index].AnimationImage;
                        if (animationImage != null)
                            g.DrawImage(animationImage, animations[index].ImageRect.Location);
                    }
                }
            }
        }
        #endregion
    }
}
