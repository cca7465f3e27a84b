using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Media;
using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    /// <summary>
    /// This class generates a control which creates an album, and
    /// enables the user to browse throw its page
    /// </summary>
    public partial class AlbumViewPanel : UserControl
    {
        #region Constructors
        public AlbumViewPanel(CustomUIElement settings, CustomUIElement[] scripts)
        {
            Init();
            LoadCustomUIElements(settings, scripts);
        }

        public AlbumViewPanel(CustomUIElementPreviewSettings settings, CustomUIElementPreviewScript[] scripts)
        {
            Init();
            LoadCustomUIElements(settings, scripts);
        }

        public AlbumViewPanel()
        {
            Init();
            LoadCustomUIElements();
        }

        private void Init()
        {
            m_AlbumSpec = new AlbumSpec();
            InitializeComponent();
            this.DoubleBuffered = true;
            this.MouseMove += new MouseEventHandler(AlbumViewPanel_MouseMove);
            this.MouseClick += new MouseEventHandler(AlbumViewPanel_MouseClick);
            this.MouseDown += new MouseEventHandler(AlbumViewPanel_MouseDown);
            this.MouseUp += new MouseEventHandler(AlbumViewPanel_MouseUp);
            m_AlbumSpec.IsRefreshing += new AlbumSpec.IsRefreshingEventHandler(m_AlbumSpec_IsRefreshing);
            m_MouseClickTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_ClickTimer_Elapsed);
            m_MouseClickTimer.AutoReset = false;
        }
        #endregion

        #region public properties used for initialization

        #region Album Holder Properties

        /// <summary>
        /// Determines the image used for the holders
        /// </summary>
        public Bitmap AlbumLeftPageHolder
        {
            get { return m_AlbumSpec.LeftPageHolder; }
        }

        /// <summary>
        /// Determines the image used for the holders
        /// </summary>
        public Bitmap AlbumRightPageHolder
        {
            get { return m_AlbumSpec.RightPageHolder; }
        }

        /// <summary>
        /// Determines the image used for the holders
        /// </summary>
        public Bitmap AlbumUpperPageHolder
        {
            get { return m_AlbumSpec.UpperPageHolder; }
        }

        /// <summary>
        /// Determines the image used for the holders
        /// </summary>
        public Bitmap AlbumLowerPageHolder
        {
            get { return m_AlbumSpec.LowerPageHolder; }
        }
        

        public Bitmap AlbumPageHolder
        {
            get { return m_AlbumSpec.PageHolder; }
            set { m_AlbumSpec.PageHolder = value; }
        }
        #endregion
        #region Album External Cover Properties

        /// <summary>
        /// Determines the cover drawn on the holder
        /// </summary>
        public Bitmap AlbumCover
        {
            get { return m_AlbumSpec.CoverImage; }
            set { m_AlbumSpec.CoverImage = value; }
        }

        public Bitmap AlbumCoverBase
        {
            get { return m_AlbumSpec.CoverBaseImage; }
            set { m_AlbumSpec.CoverBaseImage = value; }
        }

        #endregion

        #region Album Pages
        public Bitmap AlbumVerticalBlankPage
        {
            get { return m_AlbumSpec.VerticalBlankPage; }
            set { m_AlbumSpec.VerticalBlankPage = value; }
        }

        /// <summary>
        /// determines the pages used for the album
        /// </summary>
        private List<Bitmap> m_UserPageList = new List<Bitmap>();
        public Bitmap[] AlbumPages
        {
            get { return m_UserPageList.ToArray(); }
            set { m_UserPageList = new List<Bitmap>(value); }
        }
        protected bool m_UseDoublePages = false;
        public bool AlbumUsesDoublePages
        {
            get { return m_UseDoublePages; }
            set { m_UseDoublePages = value; }
        }
        AlbumPreviewAlbumType m_AlbumPreviewType = AlbumPreviewAlbumType.book;

        /// <summary>
        /// determines weather the cover is drawn by the album itself
        /// </summary>
        public bool AlbumCreatesOwnCover
        {
            get { return m_AlbumSpec.CreatesOwnCover; }
            set { m_AlbumSpec.CreatesOwnCover = value; }
        }
        #endregion

        #region Album Size and location properties
        
        /// <summary>
        /// determines the size of the control
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
                m_AlbumSpec.PanelSize = value;
                try
                {
                    this.Invalidate();
                }
                catch { }
            }
        }
        /// <summary>
        /// Determines the Ratio between the control size
        /// and the album size
        /// </summary>
        public Size AlbumSizeRatio
        {
            get { return m_AlbumSpec.AlbumSizeRatio; }
            set { m_AlbumSpec.AlbumSizeRatio = value; }
        }

        /// <summary>
        /// Determines the background color of the control
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                m_AlbumSpec.PanelBackColor = value; ;
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Determines the orientations of the album (vertical/horizontal)
        /// </summary>
        public Direction AlbumDirection
        {
            get
            {
                return m_AlbumSpec.AlbumDirection;
            }
            set
            {
                m_AlbumSpec.AlbumDirection = value;
            }
        }

        /// <summary>
        /// Determines the Allignment of the album (single/double)
        /// </summary>
        public Allignment AlbumAllignment
        {
            get
            {
                return m_AlbumSpec.AlbumAllignment;
            }
            set
            {
                m_AlbumSpec.AlbumAllignment = value;
            }
        }

        /// <summary>
        /// Determines the resulted maximal
        /// page size after the generation of an album
        /// </summary>
        public Size AlbumMaxPageSize
        {
            get
            {
                return m_AlbumSpec.MaxPageSize;
            }
        }

        /// <summary>
        /// Detrmines the Ratio between the panel size and the cover-total pages size
        /// </summary>
        public SizeF AlbumVsPanelRatio
        {
            get
            {
                return m_AlbumSpec.AlbumVsPanelRatio;
            }
            set
            {
                m_AlbumSpec.AlbumVsPanelRatio = value;
            }
        }

        /// <summary>
        /// Determines the locations of the holder in the control
        /// </summary>
        public Point AlbumLocationRatio
        {
            get
            {
                return m_AlbumSpec.AlbumLocationRatio;
            }
            set
            {
                m_AlbumSpec.AlbumLocationRatio = value;
            }
        }

       
        /// <summary>
        /// Determines the type of album shown in the preview
        /// </summary>
        public AlbumPreviewAlbumType AlbumPreviewType
        {
            get
            {
                return m_AlbumPreviewType;
            }
            set
            {
                m_AlbumPreviewType = value;
            }
        }
        #endregion

        #region Album Cover Properties
        /// <summary>
        /// Determines the Ratio between the size of the cover
        /// and the (single page)
        /// </summary>
        public Size AlbumCoverSizeRatio
        {
            get { return m_AlbumSpec.CoverSizeRatio; }
            set { m_AlbumSpec.CoverSizeRatio = value; }
        }

        /// <summary>
        /// determines the thickness of the album cover
        /// </summary>
        public int AlbumCoverThickness
        {
            get { return m_AlbumSpec.CoverSpec.PageThickness; }
            set { m_AlbumSpec.CoverSpec.PageThickness = value; }
        }

        /// <summary>
        /// determines the hardness of the album cover
        /// </summary>
        public int AlbumCoverHardness
        {
            get { return m_AlbumSpec.CoverSpec.PageHardness; }
            set { m_AlbumSpec.CoverSpec.PageHardness = value; }
        }

        /// <summary>
        /// Determines the ratio between the width of the cover base
        /// (the cover which doesn't change) 
        /// and the thickness of the cover
        /// </summary>
        public float AlbumCoverBaseWidthRatio
        {
            get { return m_AlbumSpec.CoverBaseWidthRatio; }
            set { m_AlbumSpec.CoverBaseWidthRatio = value; }
        }

        /// <summary>
        /// Determines the color of the cover if no page is supplied
        /// </summary>
        public Color AlbumDefaultCoverColor
        {
            get { return m_AlbumSpec.CoverSpec.DefaultPageColor; }
            set { m_AlbumSpec.CoverSpec.DefaultPageColor = value; }
        }

        /// <summary>
        /// Determines weather the pages use the internal album cover
        /// as their cover
        /// </summary>
       public bool AlbumPagesUsesInternalCover
        {
            get { return m_AlbumSpec.PagesUsesInternalCover; }
            set { m_AlbumSpec.PagesUsesInternalCover = value; }
        }

        /// <summary>
        /// determines the ratio between the pages and the cover
        /// </summary>
        public Size AlbumPageVsCoverSizeRatio
        {
            get { return m_AlbumSpec.PageVsCoverSizeRatio; }
            set { m_AlbumSpec.PageVsCoverSizeRatio = value; }
        }
            #endregion

        #region Album Page Properties
        /// <summary>
        /// determines the page thickness
        /// </summary>
        public int AlbumPageThickness
        {
            get { return m_AlbumSpec.PageSpec.PageThickness;  }
            set { m_AlbumSpec.PageSpec.PageThickness = value; }
        }


        /// <summary>
        /// determines The hardness of the page
        /// </summary>
        public int AlbumPageHardness
        {
            get { return m_AlbumSpec.PageSpec.PageHardness;}
            set { m_AlbumSpec.PageSpec.PageHardness = value; }
        }

        /// <summary>
        /// Determines the color of the inner pages
        /// of the album, if none were supplied
        /// </summary>
        public Color AlbumDefaultPageColor
        {
            get { return m_AlbumSpec.PageSpec.DefaultPageColor; }
            set { m_AlbumSpec.PageSpec.DefaultPageColor = value; }
        }

        #endregion

        #region Panel background


        /// <summary>
        /// Determines the image drawn as the background of the album
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return m_AlbumSpec.PanelBackgroundImage;
            }
            set
            {
                if (value == null)
                {
                    base.BackgroundImage = null;
                    m_AlbumSpec.PanelBackgroundImage = null;
                }
                else
                {
                    base.BackgroundImage = value;
                    m_AlbumSpec.PanelBackgroundImage = (Bitmap)value.Clone();
                }
            }
        }

        /// <summary>
        /// determines the image showed under the pages
        /// </summary>
        public Bitmap AlbumPlatformImage
        {
            get { return m_AlbumSpec.PlatformImage; }
            set { m_AlbumSpec.PlatformImage = value; }
        }

        /// <summary>
        /// Determines the ratio between the size of the platform and the pages
        /// </summary>
        public SizeF AlbumPlatformVsPanelSizeRatio
        {
            get { return m_AlbumSpec.PlatformVsPanelSizeRatio; }
            set { m_AlbumSpec.PlatformVsPanelSizeRatio = value; }
        }

        /// <summary>
        /// determines the shadow drawn by the holders
        /// </summary>
        public Bitmap AlbumShadowEffect
        {
            get { return m_AlbumSpec.ShadowEffect; }
            set { m_AlbumSpec.ShadowEffect = value; }
        }

        /// <summary>
        /// Determines weather to split the holders up and down
        /// </summary>
        public bool AlbumSplitsHolder
        {
            get { return m_AlbumSpec.SplitHolder; }
            set { m_AlbumSpec.SplitHolder = value; }
        }

        /// <summary>
        /// Determines the width of the holder
        /// </summary>
        public float AlbumPageHolderWidthRatio
        {
            get { return m_AlbumSpec.PageHolderWidthRatio; }
            set { m_AlbumSpec.PageHolderWidthRatio = value; }
        }

        /// <summary>
        /// Determines the ratio between the holders (in case there are more than one)
        /// </summary>
        public float AlbumPageHolderSpaceRatio
        {
            get { return m_AlbumSpec.PageHolderSpaceRatio; }
            set { m_AlbumSpec.PageHolderSpaceRatio = value; }
        }
        /// <summary>
        /// Determines weather the size of the holder is constant along the control size change
        /// </summary>
        public bool AlbumKeepPageHolderSize
        {
            get { return m_AlbumSpec.KeepPageHolderSize; }
            set { m_AlbumSpec.KeepPageHolderSize = value; }
        }

        #endregion

        #region Album animation

        /// <summary>
        /// determines the time interval between the animation frames
        /// </summary>
        public int AlbumAnimationTimeInterval
        {
            get { return m_AlbumSpec.AlbumAnimationTimeInterval; }
            set { m_AlbumSpec.AlbumAnimationTimeInterval = value; }
        }

        /// <summary>
        /// determines the number of animation frames per page flip
        /// </summary>
        public int AlbumFlipsPerPage
        {
            get { return m_AlbumSpec.FlipsPerPage; }
            set { m_AlbumSpec.FlipsPerPage = value; }
        }

        /// <summary>
        /// determines the ratio between the animation time and continuous mouse click time
        /// </summary>
        public int AlbumAnimationSpeed
        {
            get { return m_AlbumSpec.AnimationSpeed; }
            set { m_AlbumSpec.AnimationSpeed = value; }
        }
        #endregion
        #endregion public properties


        #region Public properties Defined by the Album Generator Module

        public bool AlbumShowCover
        {
            get { return m_AlbumSpec.ShowAlbumCover; }
            set { m_AlbumSpec.ShowAlbumCover = value; }
        }




        /// <summary>
      /// determines the maximal possible album angle for the current control size
      /// </summary>
      public static float MaxAlbumAngle
      {
          get { return AlbumSpec.MaxAlbumAngle; }
      }

      /// <summary>
      /// determines the angle of viewpoint on the album
      /// </summary>
      public float AlbumAngle
      {
          get { return m_AlbumSpec.AlbumAngle; }
          set { m_AlbumSpec.AlbumAngle = value; }
      }
      
          # region frame hints
      /// <summary>
      /// Determines the width of the frame we want to present on the album page upon Mouse hover
      /// </summary>
      public float AlbumFrameWidth
      {
          get { return m_AlbumSpec.AlbumFrameWidth; }
          set { m_AlbumSpec.AlbumFrameWidth = value; }
      }

      /// <summary>
      /// Determines the color of the frame we want to present on the album page upon Mouse hover
      /// </summary>
      public Color AlbumFrameColor
      {
          get { return m_AlbumSpec.AlbumFrameColor; }
          set { m_AlbumSpec.AlbumFrameColor = value; }
      }

      /// <summary>
      /// Detrmines the ratio by which the page is moved up when we hint for
      /// a page flip upon Mouse hover
      /// </summary>
      public int AlbumFlipHintMoveByRatio
      {
          get { return m_AlbumSpec.FlipHintSizeRatio;}
          set{m_AlbumSpec.FlipHintSizeRatio = value;}
      }
      #endregion

      #region Album sound
      /// <summary>
      /// determines the sound player which handles the page flip sound
      /// </summary>
      public SoundPlayerEx AlbumPageFlipSound
      {
          get { return m_AlbumSpec.PageFlipSound; }
          set { m_AlbumSpec.PageFlipSound = value; }
      }

      /// <summary>
      /// determines the sound player which handles the page flip sound
      /// </summary>
      public System.Media.SoundPlayer AlbumPageFlipSimpleSound
      {
          get { return m_AlbumSpec.PageFlipSimpleSound; }
          set { m_AlbumSpec.PageFlipSimpleSound = value; }
      }

      /// <summary>
      /// determines the sound player which handles the page flip sound
      /// </summary>
      public SoundPlayerEx AlbumPageClickSound
      {
          get { return m_AlbumSpec.PageClickSound; }
          set { m_AlbumSpec.PageClickSound = value; }
      }

      #endregion
      #endregion

        #region Scripting

      private CustomUIElementPreviewSettings m_Settings = null;
      private List<CustomUIElementPreviewScript> m_ScriptList = new List<CustomUIElementPreviewScript>();
      private List<String> m_ScriptNames = new List<string>();


      public String[] Scripts
      {
          get { return m_ScriptNames.ToArray(); }
      }
      public Int32 NumOfScripts
      {
          get { return m_ScriptNames.Count; }
      }
      public Int32 DefaultScript
      {
          get { if (m_Settings != null) return m_Settings.DefaultScript; else return 0; }
      }
      #endregion

    #region private Utilities

      #region private Utilities - general

      #region private Utilities - Animations!!!


      private AlbumSpec m_AlbumSpec = null;

      // The Animation Threat Control
      private System.Threading.Thread m_AnimThread = null;

      int m_currentFlipNum = 0;
      System.Windows.Forms.Timer m_AnimRefreshTimer = null;
      
      
      
      #endregion
      bool m_FirstTimeInit = false;

       #region private Utilities - Init Progress


      private Int32 m_CurrentScipt = -2;

      private ProgressManager m_InitProgress = null;

       void m_AlbumSpec_IsRefreshing()
       {
           m_currentFlipNum = 5;
           UpdateTimer();
       }

       private System.Timers.Timer m_MouseClickTimer = new System.Timers.Timer(100);
      #endregion


       Bitmap m_pictureToPaint = null;
       #region private Utilities - Size Edit




       private Int32 m_NumOfAlbumSamples = 0;
      private Int32 m_NumOfPaintSamples = 0;
      /// <summary>
      /// Get the default number of samples required to create the album
      /// based on the album design
      /// </summary>
      private Int32 DefaultNumOfAlbumSamples
      {
          get{return 0;}
      }

      /// <summary>
      /// Get the default number of samples required to paint the album
      /// based on the album design
      /// </summary>
      private Int32 DefaultNumOfPaintSamples
      {
          get { return 0; }
      }
      #endregion

      #region Main Animation Function

      #region Start and End the album preview
      public void StartAlbumPreview()
      {
          if (!ValidateParameters()) return ;
          Cursor = Cursors.WaitCursor;
          m_pictureToPaint = null;
          Refresh();
          InitAlbum();

          m_pictureToPaint = m_AlbumSpec.CurrentAnimation_PanelSize;
          Refresh();
          Cursor = Cursors.Default;
      }

      /// <summary>
      /// Ends the album preview and invalidates all data
      /// </summary>
      public void EndAlbumPreview()
      {
          m_AlbumSpec.EndAlbumPreview();
          EndAnimationThread();
          SoundPlayerEngine.StopSoundEngine();
      }
      #endregion


      #region InitProgressBar
      /// <summary>
      /// Inits the progress bar if the control has one
      /// </summary>
      private void InitProgressBar()
      {
          if (m_InitProgress == null) return;
          m_NumOfAlbumSamples = DefaultNumOfAlbumSamples;
          if (ParentForm != null)
          {
              ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
              m_InitProgress.InitProgressDisplay(0, 100, 1, ApplicationTexts.Global.Text(410), !ApplicationTexts.Global.RightToLeft);
              ParentForm.Cursor = Cursors.Default;
          }
      }

      private void StartAnimationThread()
      {
      }

      #endregion

      #region Animation Refresh
      private void AlbumViewPanel_Invalidated(object sender, InvalidateEventArgs e)
      {
      }

      private void EndAnimationThread()
      {
          if (m_AnimThread != null)
          {
              try
              {
                  lock (m_AnimThread)
                  {
                      if (m_AnimThread.IsAlive)
                      {
                          m_AnimThread.Abort();
                      }
                  }
              }
              catch (Exception Ex)
              {
                  String msg = Ex.Message;
              }
          }
          m_AnimThread = null;
      }

      private void AnimationThreadFunc()
      {
          Int32 AnimInterval = 100;

          PerformanceCounter cpu = new PerformanceCounter("Processor", "% Processor Time", "_Total");
          float cpuCounter = 0.0f;
          while (true)
          {
              try
              {
                  Invoke((MethodInvoker)Invalidate);
              }
              catch (Exception Ex)
              {
                  String msg = Ex.Message;
              }
              cpuCounter = cpu.NextValue();
              if (cpuCounter > 80)
              {
                  AnimInterval += 10;
                  if (AnimInterval > 1000) AnimInterval = 1000;
              }
              else
              {
                  AnimInterval -= 10;
                  if (AnimInterval < 200) AnimInterval = 200;
              }

              Thread.Sleep(200);
          }
      }

      #endregion
      #region Validate Parameters
      private bool ValidateParameters()
      {
          if (m_UserPageList == null) return false;
          if (m_UserPageList.Count < 1) return false;
          return m_AlbumSpec.ValidateParameters();
      }
      #endregion

      #region Init The Album
      private void FirstTimeInitAlbum()
      {
          if (m_FirstTimeInit) return;
          bool IsBook = AlbumAllignment == Allignment.Single ? true : false;

          // page vs cover
          
          if (IsBook)
          {
              AlbumPageVsCoverSizeRatio = new Size(98, 98);
          }
          else
          {
              AlbumPageVsCoverSizeRatio = new Size(100, 100);
          }
          
          // holders
          try
          {
              Bitmap page = null;
              if (m_Settings != null)
              {
                  if (IsBook)
                  {
                      page = m_Settings.BookHolder;
                      AlbumPageHolderWidthRatio = 5;
                      AlbumPageHolderSpaceRatio = 0;
                  }
                  else
                  {
                      if (m_AlbumPreviewType == AlbumPreviewAlbumType.poster)
                      {
                          AlbumSplitsHolder = false;
                          page = new Bitmap(20, 20);
                          AlbumPageHolderWidthRatio = 0;
                          AlbumPageHolderSpaceRatio = 0;
                      }
                      else if (m_AlbumPreviewType == AlbumPreviewAlbumType.screws)
                      {
                          AlbumSplitsHolder = false;
                          Bitmap bitmap = ImageUtil.CreateColoredImage(new Size(100, 100), Color.DarkGray);
                          ImageUtil.InsertImage(bitmap, ImageUtil.CreateColoredImage(new Size(50, 100), Color.Gray), new Point(50, 0));
                          ImageUtil.InsertImage(bitmap, ImageUtil.CreateColoredImage(new Size(10, 100), Color.Black), new Point(0, 0));
                          page = bitmap;
                          AlbumPageHolderWidthRatio = 3;
                          AlbumPageHolderSpaceRatio = 3;
                      }
                      else
                      {
                          AlbumSplitsHolder = false;
                          page = m_Settings.CalendarHolder;
                          AlbumPageHolderWidthRatio = 5;
                          AlbumPageHolderSpaceRatio = 5;
                      }
                  }
                  AlbumPageFlipSimpleSound = m_Settings.FlipSoundPlayer;
                  AlbumFlipsPerPage = m_Settings.FlipsPerPage;
                  AlbumVerticalBlankPage = m_Settings.VerticalPage;
                  AlbumShadowEffect = m_Settings.ShadowEffect;

              }
              // without preview settings the holder ValidateParameters made stays
              if (page != null)
                  AlbumPageHolder = page;
          }
          catch (Exception Ex)
          {
              String ms = Ex.Message;
          }

          AlbumDefaultCoverColor = Color.White;
          AlbumDefaultPageColor = Color.White;
          AlbumAnimationSpeed = 100;
          AlbumAnimationTimeInterval = 50;
          m_FirstTimeInit = true;
      }

      /// <summary>
      /// Inits the album according to the current parameters
      /// </summary>
      private void InitAlbum()
      {
          FirstTimeInitAlbum();
          m_AlbumSpec.InitAlbum(m_UserPageList.ToArray(), m_UseDoublePages);

      }

      #endregion

      #endregion

      #region Scripting - CustomUIElements
      // this method is being used in case no Custom UI elements are being supplied
      private void LoadCustomUIElements()
      {
          if (m_Settings != null) return;
          BinaryCustomUIFileParser parser = new BinaryCustomUIFileParser();
          if (!parser.Load("UIConfig.dat")) return;
          CustomUIElement settings = parser.GetElement("Album_Preview.General_Settings");
          CustomUIElement script = null;
          List<CustomUIElement> scripts = new List<CustomUIElement>();
          Int32 ii = 1;
          do
          {
              script = parser.GetElement("Album_Preview.Script_" + ii.ToString());
              if (script != null)
              {
                  scripts.Add(script);
              }
              ii++;
          } while (script != null);
          LoadCustomUIElements(settings, scripts.ToArray());
      }
      private void LoadCustomUIElements(CustomUIElement settings, CustomUIElement[] scripts)
      {
          CustomUIElementPreviewSettings previewSettings = null;
          List<CustomUIElementPreviewScript> previewScripts = new List<CustomUIElementPreviewScript>();
          if (settings != null)
          {
              if (settings.GetType() == typeof(CustomUIElementPreviewSettings))
                  previewSettings = (CustomUIElementPreviewSettings)settings;
          }
          if (scripts != null)
          {
              for (Int32 ii = 0; ii < scripts.Length; ii++)
              {
                  if (scripts[ii] != null)
                  {
                      if (scripts[ii].GetType() == typeof(CustomUIElementPreviewScript))
                      {
                          previewScripts.Add((CustomUIElementPreviewScript)scripts[ii]);
                      }
                  }
              }
          }
          LoadCustomUIElements(previewSettings, previewScripts.ToArray());
      }
      private void LoadCustomUIElements(CustomUIElementPreviewSettings settings, CustomUIElementPreviewScript[] scripts)
      {
          if (m_Settings != null) return;
          m_Settings = settings;

          m_ScriptList.Clear();
          m_ScriptNames.Clear();
          for (Int32 ii = 0; ii < scripts.Length; ii++)
          {
              if (scripts[ii] != null)
              {
                  if (scripts[ii].Enabled)
                  {
                      m_ScriptList.Add(scripts[ii]);
                      m_ScriptNames.Add(scripts[ii].ScriptName);
                  }
              }
          }

      }
      #endregion

      #region Process Mouse Actions
      private void ProcessMouseClick(MouseEventArgs e, bool IsDoubleClick)
    {

      if (e.Button != MouseButtons.Left) return;
      Direction FlipDir = Direction.Left;
      bool Response = m_AlbumSpec.CanFlipPage(e.Location, ref FlipDir);

      if (Response)
      {
          if (IsDoubleClick)
          {
              m_AlbumSpec.SpeedFlipPage(FlipDir);
          }
          else
          {
              for (Int32 ii = 0; ii < e.Clicks; ii++)
              {
                  m_AlbumSpec.FlipPage(FlipDir);
              }
          }
      }
    }

      /// <summary>
    /// starts the Refresh Timer
    /// </summary>
    private void UpdateTimer()
    {
        if (m_AnimRefreshTimer != null)
            if (m_AnimRefreshTimer.Enabled)
                return;

        m_AnimRefreshTimer = new System.Windows.Forms.Timer();
        m_AnimRefreshTimer.Interval = 10;
        m_AnimRefreshTimer.Tick += new EventHandler(m_AnimRefreshTimer_Tick);
        m_AnimRefreshTimer.Start();
    }


    private delegate Point PointToClientUpdater(Point p);
    private void InvokeCursorUpdate()
    {
        object temp = null;
        try
        {
            PointToClientUpdater del = new PointToClientUpdater(PointToClient);
            temp = this.Invoke(del, new object[] { Control.MousePosition });
        }
        catch (Exception Ex)
        {
            String msg = Ex.Message;
            return;
        }
        if (temp == null) return;
        if (!(temp is Point)) return;
        Point loc = (Point)temp;
        MouseEventArgs arg = new MouseEventArgs(Control.MouseButtons,0,loc.X,loc.Y, 0);
        try{
            MouseEventHandler Del2 = new MouseEventHandler(UpdateAlbumVsMouseHints);
            this.BeginInvoke(Del2, new object[] { this, arg });
        }
        catch (Exception Ex)
        {
            String msg = Ex.Message;
        }
    }

    private void UpdateAlbumVsMouseHints(object sender, MouseEventArgs e)
    {
        Direction HintFlipDir = Direction.Left;
        bool Response = m_AlbumSpec.CanFlipPage(e.Location, ref HintFlipDir);
        if (e.Button == MouseButtons.Left || m_MouseClickTimer.Enabled)
        {
            if (Response)
            {
                Cursor = Cursors.WaitCursor;
                if(e.Button == MouseButtons.Left)
                    m_MouseClickTimer.Enabled = true;
            }
            else
                Cursor = Cursors.Default;
        }
        else
            if (e.Button == MouseButtons.None)
            {
                if (Response)
                {
                    Cursor = Cursors.Hand;
                    m_AlbumSpec.HintFlip(HintFlipDir);
                }
                else
                {
                    Cursor = Cursors.Default;
                    m_AlbumSpec.UnHintFlip();
                }
            }
    }
    #endregion

    #endregion

      #region public Utilities
      /// <summary>
      /// Sets the binded script
      /// </summary>
      /// <param name="ScriptIndex"></param>
      public void SetScript(Int32 ScriptIndex)
      {
          if (ScriptIndex == m_CurrentScipt) return;
          EndAlbumPreview();
          ClearAnimations();
          BackgroundImage = null;
          AlbumPlatformImage = null;
          AlbumVsPanelRatio = new SizeF(80, 80);
          BackColor = Color.Black;
          CustomUIElementPreviewScript currentScript = null;
          
          if (ScriptIndex >= 0)
          {
              if (ScriptIndex < m_ScriptList.Count)
              {
                  currentScript = m_ScriptList[ScriptIndex];
              }
          }
          if (currentScript == null)
          {
              AlbumLocationRatio = new Point(50, 50);
              AlbumVsPanelRatio = new SizeF(93, 90);
              AlbumPlatformVsPanelSizeRatio = new SizeF(95, 92);
              BackColor = Color.Black;
              Bitmap bmpPlatform = ImageUtil.CreateColoredImage(AlbumSizeRatio, Color.WhiteSmoke);
              AlbumPlatformImage = bmpPlatform;
          }
          else
          {
              AlbumLocationRatio = currentScript.AlbumLocationRatio;
              AlbumVsPanelRatio = currentScript.BackgroundElement.ElementSizeRatio;
              if (currentScript.BackgroundElement.BackgroundType == CustomUIElementPreviewScript.PreviewElementType.Color)
              {
                  BackColor = currentScript.BackgroundElement.BackgroundColor;
              }
              else
              {
                  if (currentScript.BackgroundElement.BackgroundImage == null)
                      BackColor = currentScript.BackgroundElement.BackgroundColor;
                  else
                      BackgroundImage = currentScript.BackgroundElement.BackgroundImage;
              }
              Bitmap bmpPlatform = null;

              if (currentScript.PlatformElement.ElementSizeRatio.Width != 0 &&
                  currentScript.PlatformElement.ElementSizeRatio.Height != 0)
              {
                  if (currentScript.PlatformElement.BackgroundType == CustomUIElementPreviewScript.PreviewElementType.Color)
                  {
                      bmpPlatform = ImageUtil.CreateColoredImage(new Size(800, 800), currentScript.PlatformElement.BackgroundColor);
                  }
                  else
                  {
                      bmpPlatform = currentScript.PlatformElement.BackgroundImage;
                  }
              }

              if (bmpPlatform != null)
              {
                  AlbumPlatformImage = bmpPlatform;
                  AlbumPlatformVsPanelSizeRatio = currentScript.PlatformElement.ElementSizeRatio;
              }
          }
          m_CurrentScipt = ScriptIndex;
          StartAlbumPreview();

      }

      #region PaintBackground Override Methods
      protected override void OnPaint(PaintEventArgs e)
      {
          if (BackgroundImage == null)
              e.Graphics.Clear(BackColor);
          if (m_pictureToPaint != null)
          {
              e.Graphics.DrawImage(m_pictureToPaint, 0, 0);
          }
      }
      protected override void OnPaintBackground(PaintEventArgs e)
      {
          if (m_NumOfPaintSamples > 0)
          {
              base.OnPaintBackground(e);
          }
      }
      #endregion
      #endregion

      #region events

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (m_InitProgress != null)
                {
                    m_InitProgress.CleanProgressDisplay();
                }
            }
            catch { }
        }


        private void AlbumViewPanel_MouseClick(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            ProcessMouseClick(e, false);
            this.m_pictureToPaint = m_AlbumSpec.CurrentAnimation_PanelSize;
            this.Refresh();
            UpdateTimer();
        }

      private void AlbumViewPanel_MouseDoubleClick(object sender, MouseEventArgs e)
      {
          Cursor = Cursors.WaitCursor;
          ProcessMouseClick(e, true);
          this.m_pictureToPaint = m_AlbumSpec.CurrentAnimation_PanelSize;
          this.Refresh();
          Cursor = Cursors.Default;
      }

      private void AlbumViewPanel_MouseUp(object sender, MouseEventArgs e)
      {
          if(!m_MouseClickTimer.Enabled)
              AlbumViewPanel_MouseMove(this, e);
      }

      private void AlbumViewPanel_MouseDown(object sender, MouseEventArgs e)
      {
          UpdateAlbumVsMouseHints(sender,e);
      }

      private void AlbumViewPanel_MouseMove(object sender, MouseEventArgs e)
      {
          UpdateAlbumVsMouseHints(sender, e);
      }

      private void m_AnimRefreshTimer_Tick(object sender, EventArgs e)
      {
          m_AnimRefreshTimer.Stop();
          m_AnimRefreshTimer.Dispose();
          m_AnimRefreshTimer = null;
          this.m_pictureToPaint = m_AlbumSpec.CurrentAnimation_PanelSize;
          if ((m_AlbumSpec.ShouldRefresh ) | m_currentFlipNum > 0)
          {

              if (!m_AlbumSpec.ShouldRefresh)
              {
                  if (m_currentFlipNum > 0)
                      m_currentFlipNum--;
              }
              else
              {
                  m_currentFlipNum = 5;
              }
              UpdateTimer();
          }
          else
              InvokeCursorUpdate();
          this.Refresh();
      }

      private void m_ClickTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
      {
          InvokeCursorUpdate();
      }
      #endregion

      #region Drawing Animations
      /// <summary>
      /// flips a page to the given direction
      /// </summary>
      /// <param name="direction">
      /// the direction toward which the page is going
      /// </param>    
      public void FlipPage(Direction direction)
      {
          m_AlbumSpec.FlipPage(direction);
      }

      /// <summary>
      /// Clears all the animations abvailable
      /// </summary>
      public void ClearAnimations()
      {
          m_AlbumSpec.ClearAnimations();
      }

      /// <summary>
      /// Adds an animation to the current animations
      /// </summary>
      /// <param name="image">the image we want to be presen</param>
      /// <param name="sound">the sound file we want as a background</param>
      /// <param name="sizeRatio">
      /// The size of the animation in radios.
      /// range from 0-100 mean 0% to 100% of the control
      /// </param>
      /// <param name="locationRatio">
      /// The location of the animation on the screen in ratios.
      /// 0-100 mean 0-100% of the control
      /// (0,0) is upper left corner
      /// </param>
      /// <param name="isPageAnimation">
      /// if true we create the animation page dependent
      /// which chages as we navigate through the album
      /// pages
      /// </param>
      public void AddAnimation(Bitmap image, SoundPlayerEx sound, Int32 sizeRatio, Point locationRatio, Boolean isPageAnimation)
      {
          int startDelay = 0; int endDelay = 0; 
          bool AutoReset = true;
          AddAnimation(image, sound, sizeRatio, locationRatio, isPageAnimation,startDelay,endDelay, AutoReset);
      }
      

      public void AddAnimation(Bitmap image,Int32 sizeRatio, Point LocationRatio)
      {

          AnimSpec anim = AnimSpec.Create(image, LocationRatio, sizeRatio);
          anim.CustomPanelSize = Size;
          anim.StartAnimation();
          AnimationPanel animationPanel = new AnimationPanel();
          animationPanel.Bounds = anim.ImageRect;
          animationPanel.BackgroundImage = image;
          Controls.Add(animationPanel);
      }



      /// <summary>
      /// Adds an animation image to the current animations
      /// </summary>
      /// <param name="image">the image we want to be presen</param>
      /// <param name="sound">the sound file we want as a background</param>
      /// <param name="sizeRatio">
      /// The size of the animation in radios.
      /// range from 0-100 mean 0% to 100% of the control
      /// </param>
      /// <param name="locationRatio">
      /// The location of the animation on the screen in ratios.
      /// 0-100 mean 0-100% of the control
      /// (0,0) is upper left corner
      /// </param>
      /// <param name="isPageAnimation">
      /// if true we create the animation page dependent
      /// which chages as we navigate through the album
      /// pages
      /// </param>
      /// <param name="startDelay">
      /// Determines the delay between the state in which the animation is rendered
      /// and the time where the animation actually starts,
      /// If zero,the animation immediately starts
      /// </param>
      /// <param name="endDelay">
      /// Determines the delay between the end of the animation and the
      /// start of another one
      /// </param>
      /// <param name="AutoReset">
      /// determines weather we want the animation to be recursive
      /// </param>
      public void AddAnimation(Bitmap image, SoundPlayerEx sound, Int32 sizeRatio, Point locationRatio, Boolean isPageAnimation,
          Int32 startDelay, Int32 endDelay, Boolean AutoReset)
      {
          AnimSpec anim = AnimSpec.Create(image, sound, locationRatio, sizeRatio, startDelay,endDelay, AutoReset);
          if (anim == null) return;

          // the default is to keep image proportion
          anim.KeepImageProportion = true;
          if (isPageAnimation)
          {
              // for animations which should be a part of the album pages
              // the default is anyway to change to background size
              anim.KeepImageProportion = false; ;
              // we are doing that cause we want these animations to be 
              // part of the album, and thats how the Album controls it
              m_AlbumSpec.PageAnimations.AddAnimation(anim);
          }
          else
          {
              // for animations which are independent of the pages
              // we just add it to the background
              m_AlbumSpec.BackgroundAnimations.AddAnimation(anim);
          }
      }




    #endregion
    #endregion
    }
}
