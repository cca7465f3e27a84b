/*
 * Holds the application-wide state of the album editor: configuration, lab and customer data,
 * prices, licence checks, the album or template set currently open, and lazily built helper
 * objects. InitializeCommonCofig has to run first, because it replaces the configuration and
 * photo-lab objects, resolves folders, reads the local ini file and prices, and creates the font
 * manager and paint helper. After that, most properties route through DisplayType, which picks the
 * open album over the open template set, so Files, PagesData and the page helpers all read from
 * whichever one is active. CreateLowResBackgrounds keeps a folder of reduced background images in
 * step with the high-resolution source folder remembered during initialisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TelbeLia.Objects;
using TelbeLia.Database;
using TelbeLia.HaspUtil;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;

namespace AlbumMaker.Utils
{
	/// <summary>
	/// Created once and shared; nearly every member reads the objects that InitializeCommonCofig
	/// sets up, so using them before it returns gives defaults or nulls.
	/// </summary>
	public class CommonData
	{
		
		public CommonData()
		{
		}

		#region Members

		/// <summary>
		/// File names that are combined with the startup or resource folders elsewhere.
		/// </summary>
		public static string DEFAULT_ALBUM_IMAGE_NAME = "DefaultAlbum.jpg";
		public static string DEFAULT_ALBUM_ORDER_SAMPLE_IMAGE = "AlbumOrderSample.jpg";
		public static string DEFAULT_COLOR_IMAGE_NAME = "DefaultColor.jpg";
		public static string USER_INI_FILE_NAME = "User.ini";
		public static string PCK_EXT = ".pck";

		/// <summary>
		/// Help page names, resolved under the language folder by GetHelpFileFullPath.
		/// </summary>
		public static string HELP_FILE_NEW_ALBUM = "new_album_help.htm";
		public static string HELP_FILE_EDIT_ALBUM = "edit_album_help.htm";
		public static string HELP_FILE_FINISH_ALBUM = "finish_album_help.htm";
		public static string HELP_FILE_INITIAL_ALBUM_DESIGN = "album_initial_design_help.htm";
		public static string HELP_FILE_INITIAL = "album_initial_help.htm";
		public static string HELP_FILE_ALBUM_TYPE = "album_type_help.htm";

        protected MainForm m_mainForm = null;
		/// <summary>
		/// Filled outside this class; only exposed through PhysAlbums.
		/// </summary>
		protected ArrayList m_physAlbumList = new ArrayList();
		/// <summary>
		/// Both caches stay null until first read, then are built once and kept; assigning
		/// OutputSets does not reset the papers table.
		/// </summary>
		protected ArrayList m_outputsets = null;
		protected Hashtable m_outputsetPapers = null;
		/// <summary>
		/// Replaced by a new instance during InitializeCommonCofig, so a reference taken earlier
		/// points to the discarded object.
		/// </summary>
		protected PhotoLabData m_photoLab = new PhotoLabData();
        /// <summary>
        /// Set to null for non-lab users at the end of initialisation, so DataBase returns null
        /// from then on.
        /// </summary>
        protected DBDatabase m_dataBase = new DBDatabase();
        protected HaspCntl m_hasp = new HaspCntl();
        protected bool m_labUser = false;
        protected bool m_allowCustomization = false;
        protected bool m_clientServer = false;
        protected LocalCommonData m_localCommonData = new LocalCommonData();
        /// <summary>
        /// Also replaced during initialisation, from the database for lab users or from
        /// LabConfig.ini otherwise.
        /// </summary>
        protected CommonConfigData m_config = new CommonConfigData();
        protected string m_skin = String.Empty;
        protected string m_lang = String.Empty;
        /// <summary>
        /// Only set for lab users; it keeps the original BackgroundFolder before that setting is
        /// redirected to its low-resolution subfolder.
        /// </summary>
        protected string m_bgHiresFolder = "";
                
        /// <summary>
        /// When non-null, this decides that DisplayType is Album, even if a template set is also
        /// loaded.
        /// </summary>
        protected AlbumCommonData m_albumData = null;
		/// <summary>
		/// Minus one marks zoom and display limits as not yet set.
		/// </summary>
		protected int m_zoom = -1;
		protected int m_displayMaxW = -1;
		protected int m_displayMaxH = -1;

        protected TemplateSetCommonData m_templateSetData = null;

        /// <summary>
        /// Public fields that Page1 also wraps; minus one means no page is selected, and indexing
        /// PagesData with it throws.
        /// </summary>
        public int m_page1 = -1;
        public int m_page2 = -1;

        protected AlbumMakerEndCustomerData m_customerData = new AlbumMakerEndCustomerData();
        protected string m_lastImagesPath = "";

        /// <summary>
        /// Order state flags read and written by other code through the properties below; this
        /// class never sets them itself.
        /// </summary>
        protected bool m_orderInProcess=false;
        protected string m_orderInProcessNumber="";
        protected bool m_stopOrderProcess=false;
        protected LabCommunication m_ftpConnection = new LabCommunication();
        protected PricesFile m_prices = null;
        protected SDKWrapper m_sdkWrapper = new SDKWrapper();
        
        //SDK Helper objects.
        protected UserSideSDK m_userSDK = null;
        protected LabSideSDK m_labSDK = null;
        protected OrderSDK m_orderSDK = null;

		protected string m_resourcesFolder = string.Empty;

		protected PaintUtils m_paintUtils = null;

        /// <summary>
        /// Created only at the end of a successful initialisation; until then Fonts throws a
        /// NullReferenceException.
        /// </summary>
        protected IniTools.FontManager m_fontManager = null;

        #endregion Members

        #region Properties

        public string Skin
        {
            get { return m_skin; }
            // Lab users keep the skin in the shared AlbumMakerLocalConfig, loaded before the
            // change and saved right after it.
            set {
                m_skin = value;
                if (m_labUser)
                {
                    TelbeLia.Utilities.AlbumMakerLocalConfig.LoadDefConfig();
                    TelbeLia.Utilities.AlbumMakerLocalConfig.Skin = m_skin;
                    TelbeLia.Utilities.AlbumMakerLocalConfig.SaveDefConfig();
                }
                else
                {
                    MessageBox.Show("To do....");
                }
            }
        }

        public string Lang
        {
            get { return m_lang; }
            // Lab users store the language in AlbumMakerLocalConfig; everyone else writes it
            // straight to the local ini file through m_localCommonData.
            set
            {
                m_lang = value;
                if (m_labUser)
                {
                    TelbeLia.Utilities.AlbumMakerLocalConfig.LoadDefConfig();
                    TelbeLia.Utilities.AlbumMakerLocalConfig.Lang = m_lang;
                    TelbeLia.Utilities.AlbumMakerLocalConfig.SaveDefConfig();
                }
                else
                {
                    m_localCommonData.Lang = m_lang;
                    m_localCommonData.WriteToFile();
                }
            }
        }

        public PaintUtils PaintUtils
        {
            get { return m_paintUtils; }
        }

        public ArrayList Fonts
        {
            get { return m_fontManager.Fonts; }
        }

		public MainForm MainForm
		{
		    get { return m_mainForm; }
		    set { m_mainForm = value; }
		}
        
        public bool OrderInProcess
        {
            get { return m_orderInProcess; }
            set { m_orderInProcess=value; }
        }

        public bool StopOrderProcess
        {
            get { return m_stopOrderProcess; }
            set { m_stopOrderProcess=value; }
        }

        public string OrderInProcessNumber
        {
            get { return m_orderInProcessNumber; }
            set { m_orderInProcessNumber=value; }
        }

        public TelbeLia.Files.PricesFile Prices
        {
            get { return m_prices; }
            set { m_prices=value; }
        }

        public ArrayList OutputSets
        { 
            get
            { 
                // Built on first access; for non-lab users it stays an empty list, because the
                // database is only used when IsLabUser is true.
                if (m_outputsets == null)
                {
					m_outputsets = new ArrayList();
					if (IsLabUser)
					{
						DBOutputSet dbOutputSet = new DBOutputSet(DataBase.Handle);
						dbOutputSet.ReadOutputSets(m_outputsets);
					}
				}
				return m_outputsets; 
			}
            set { m_outputsets=value; } 
        }

		public Hashtable OutputsetPapers
		{
			get 
			{
				if (m_outputsetPapers == null)
				{
					// The table is assigned before it is filled, so if reading stops partway the
					// partial table stays cached.
					m_outputsetPapers = new Hashtable();
					if (IsLabUser)
					{
						DBOutputSet dbOutputSet = new DBOutputSet(DataBase.Handle);
						// One entry per output set, keyed by CmDisplay; Hashtable.Add throws
						// ArgumentException if two output sets share that key.
						for (int i=0; i<OutputSets.Count; i++)
						{
							OutputSetData outputset = (OutputSetData) OutputSets[i];
							ArrayList papers = new ArrayList();
							dbOutputSet.ReadOutputSetPapers(outputset.ID, papers);
							m_outputsetPapers.Add(outputset.CmDisplay, papers);
						}
					}
				}
				return m_outputsetPapers;
			}
		}
		
		public PhotoLabData PhotoLab
		{
		    get { return m_photoLab; }
		}

		public AlbumCommonData AlbumData
		{
			get { return m_albumData; }
			set { m_albumData = value; }
		}

        public LocalCommonData LocalConfig
        {
            get { return m_localCommonData; }
        }

        public DBDatabase DataBase
        {
            get { return m_dataBase; }
        }

        public HaspCntl Hasp
        {
            get { return m_hasp; }
        }

        public bool IsLabUser
        {
            get { return m_labUser; }
            set { m_labUser=value; }
        }

        public bool AllowCustomization
        {
            get { return m_allowCustomization; }
            set { m_allowCustomization=value; }
        }

        public bool ClientServer
        {
            get { return m_clientServer; }
            set { m_clientServer=value; }
        }

        public CommonConfigData ConfigData
        {
            get { return m_config; }
        }

        /// <summary>
        /// holds the path to the resources folder.
        /// </summary>
        public string ResourcesFolder
        {
            get { return m_resourcesFolder; }
        }

        public DisplayTypes DisplayType
        {
            get
            {
                // The album takes precedence; the template set only counts when no album is
                // loaded, and None means neither is open.
                if (m_albumData != null)
                    return DisplayTypes.Album;
                else if (FileTemplateSet != null)
                    return DisplayTypes.TemplateSet;
                else
                    return DisplayTypes.None;
            }
        }

        public ArrayList PhysAlbums
        {
            get { return m_physAlbumList; }
        }

        public int Zoom
        {
            get { return m_zoom; }
            set { m_zoom = value; }
        }

        public int DisplayMaxW
        {
            get { return m_displayMaxW; }
            set { m_displayMaxW = value; }
        }

        public int DisplayMaxH
        {
            get { return m_displayMaxH; }
            set { m_displayMaxH = value; }
        }

		public TemplateSetCommonData TemplateSetData
		{
            get { return m_templateSetData; }
            set { m_templateSetData = value; }
		}

        public FileTemplateSet FileTemplateSet
        {
            get { return (m_templateSetData == null) ? null : m_templateSetData.m_fileTemplateSet; }
            set
            {
                // Setting a file template set creates the holder on demand; assigning a non-null
                // value with no album loaded therefore switches DisplayType to TemplateSet.
                if (m_templateSetData == null)
                    m_templateSetData = new TemplateSetCommonData();
                m_templateSetData.m_fileTemplateSet = value;
            }
        }

		public TemplateSetData.Page TemplateSetPage1
		{
			get 
			{
                // No null checks: this throws if no template set is loaded.
                return (TemplateSetData.Page)FileTemplateSet.TemplateSet.Pages[Page1];
			}
		}


		public TemplateSetData.Page TemplateSetPage(int index)
		{
			return (TemplateSetData.Page)FileTemplateSet.TemplateSet.Pages[index];
		}

        public LabCommunication FtpManager
        {
            get { return m_ftpConnection; }
        }

        public ArrayList Files
        {
            get
            {
                // Returns null when nothing is open, so callers that loop over Files without
                // checking, such as IsFileInPicturesFolder, throw in that state.
                if (DisplayType == DisplayTypes.Album)
                    return m_albumData.m_albumFiles;
                else if (DisplayType == DisplayTypes.TemplateSet)
                    return m_templateSetData.m_templateSetFiles;
                else
                    return null;
            }
            set
            {
                // When DisplayType is None, the value is dropped and nothing is stored.
                if (DisplayType == DisplayTypes.Album)
                    m_albumData.m_albumFiles = value;
                if (DisplayType == DisplayTypes.TemplateSet)
                    m_templateSetData.m_templateSetFiles = value;
            }
        }

		public AlbumOrderData AlbumOrderData
		{
		    get { return (m_albumData == null) ? null : m_albumData.m_albumOrderData; }
		    // Throws a NullReferenceException when no album is loaded, unlike the getter, which
		    // returns null.
		    set { m_albumData.m_albumOrderData=value; }
		}

        public ArrayList PagesData
        {
            get
            {
                if (DisplayType == DisplayTypes.Album)
                    return m_albumData.PagesData;
                else if (DisplayType == DisplayTypes.TemplateSet)
                    return m_templateSetData.PagesData;
                else
                    return null;
            }
            set
            {
                // Like Files, the setter silently ignores the value when neither an album nor a
                // template set is open.
                if (DisplayType == DisplayTypes.Album)
                    m_albumData.PagesData = value;
                if (DisplayType == DisplayTypes.TemplateSet)
                    m_templateSetData.PagesData = value;
            }
        }

		public int Page1
		{
		    get { return m_page1; }
		    set { m_page1=value; }
		}

		public PageData PageData1
		{
		    // With Page1 still at minus one, ArrayList throws ArgumentOutOfRangeException.
		    get { return (PageData) PagesData[m_page1]; }
		}

		public TemplateFileSingle PageTemplate1
		{
			get { return PageTemplate(m_page1); }
		    set {
				// Marks the page as changed so later saving code can tell it was edited.
				PageData pageData = (PageData) PagesData[m_page1];
				pageData.TemplateFileSingle = value;
				pageData.m_changed = true;
			}
		}

		public TemplateFileSingle PageTemplate(int index)
		{
			try 
			{
                // Any failure, such as a bad index or an element that is not PageData, is caught
                // and turned into null, so callers only need a null check.
                return (PagesData != null) ? ((PageData)PagesData[index]).TemplateFileSingle : null;
			} 
			catch 
			{
				return null;
			}
		}

		public AlbumMakerEndCustomerData CustomerData
		{
			get { return m_customerData; }
			set { m_customerData=value; }
		}
		
		public string LastImagesPath
		{
			get { return m_lastImagesPath; }
			set { m_lastImagesPath=value; }
		}

		/// <summary>
		/// Returns the unit string in current language
		/// </summary>
		public string UnitStr
		{
			get 
			{
                // Any unit other than centimetres gets the second text.
                if (ConfigData.Unit == TelbeLia.Objects.UnitTypes.Cm)
					return ApplicationTexts.Global.Text(80);
				else
					return ApplicationTexts.Global.Text(81);
			}
		}

		public SDKWrapper SDKWrapper
		{
            get { return m_sdkWrapper; }
		}

		public UserSideSDK UserSDK
		{
			get 
			{
                // Each SDK helper is created on first access and the same instance is returned
                // afterwards.
                if (m_userSDK == null)
                    m_userSDK = new UserSideSDK();
				return m_userSDK; 
			}
		}

		public LabSideSDK LabSDK
		{
			get 
			{
                if (m_labSDK == null)
                    m_labSDK = new LabSideSDK();
				return m_labSDK; 
			}
		}

        public OrderSDK OrderSDK
        {
            get
            {
                if (m_orderSDK == null)
                    m_orderSDK = new OrderSDK();
                return m_orderSDK;
            }
        }

        #endregion Properties

        protected static bool TryToConnectToInternet()
        {
            bool isConnected = false;
            int flags = 0;
            // If the WinINet state check reports no connection, one connection attempt is made; a
            // return of zero means it succeeded, and the state is checked again. The flags output
            // is not inspected.
            if (!(isConnected = Win32Api.InternetGetConnectedState(ref flags, 0)))
            {
                if (Win32Api.InternetAttemptConnect(0) == 0)
                {
                    isConnected = Win32Api.InternetGetConnectedState(ref flags, 0);
                }
            }
            return isConnected;
        }


		#region Public Methods
        /// <summary>
        /// Runs the start-up sequence in a fixed order, licence, contact data, global config, local
        /// config, derived paths, fonts, folders, prices, and returns false at the first stage that
        /// fails, recording the reason through Tracer or a message box. Later stages depend on the
        /// config objects made in earlier ones.
        /// </summary>
        public bool InitializeCommonCofig(bool isLabUser)
        {
            bool isOk = true;
            m_labUser = isLabUser;
            if (m_labUser)
            {
                // The Hasp check and module check run only when Initialize returns true; if
                // Initialize returns false, isOk stays true and start-up goes on.
                if (m_hasp.Initialize())
                {
                    string message = string.Empty;
                    if ((isOk = m_hasp.Check()))
                    {
                        if (!(isOk = m_hasp.HasModule(ProgramModule.AlbumMakerModule)))
                        {
                            message = "Your Hasp is not valid.\r\nYour license does not support Album Maker.";
                        }
                    }
                    else
                    {
                        message = "Your Hasp is not valid.\r\nCheck your Hasp expiration date.";
                    }
                    if (!isOk)
                    {
                        Tracer.SetLastError(message);
                    }
                }
            }
            if (!isOk)
                return false;
            if (isOk)
            {
                // The return value is not checked, so a missing User.ini does not stop start-up.
                ContactDetailsFile.ReadContactData(Path.Combine(OsUtils.ApplicationStartup, USER_INI_FILE_NAME),
                    (ContactData)m_customerData, true);
            }
            if (isOk)
            {
                if (m_labUser)
                {
                    if ((isOk = m_dataBase.Open()))
                    {
                        TelbeLia.Database.DBCommonConfig dbCommonConfig = new TelbeLia.Database.DBCommonConfig(m_dataBase.Handle);
                        // The fresh object is assigned to m_config before it is filled, so a
                        // failed read leaves m_config partly filled.
                        CommonConfigData commonConfig = m_config = new CommonConfigData();
                        if (!(isOk = dbCommonConfig.ReadConfig(commonConfig)))
                        {
                            MessageBox.Show("\n\nError reading the global configuration.\n\n", Path.GetFileName(Application.ExecutablePath), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        if (isOk)
                        {
                            TelbeLia.Database.DBContact dbContact = new TelbeLia.Database.DBContact(m_dataBase.Handle);
                            // Photo-lab data is read only after the global config was read
                            // successfully.
                            PhotoLabData photoLab = m_photoLab = new PhotoLabData();
                            if (!(isOk = dbContact.ReadPhotoLab(photoLab)))
                            {
                                MessageBox.Show("\n\nError reading the photo lab data.\n\n", Path.GetFileName(Application.ExecutablePath), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                       }
                    }
                    else
                    {
                        MessageBox.Show("\n\nError connecting to the database.\n\n", Path.GetFileName(Application.ExecutablePath), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    string labConfigFilePath = Path.Combine(OsUtils.ApplicationStartup, "LabConfig.ini");
                    PhotoLabData photoLab = m_photoLab = new PhotoLabData();
                    // Non-lab users start from the default config and let LabConfig.ini override
                    // it, together with the photo-lab data.
                    CommonConfigData commonConfig = m_config = CommonConfigData.GetDefCommonConfig();
                    if (!(isOk = ConfigurationBuilder.ReadLabConfigProfile(labConfigFilePath, photoLab, commonConfig, null, null)))
                    {
                        Tracer.SetLastError("Error reading the lab configuration: " + labConfigFilePath);
                    }
                    if (isOk)
                    {
                        // Without a database, the common folder is the application's own startup
                        // folder.
                        m_config.CommonFolder = OsUtils.ApplicationStartup;
                    }
                }
                if (isOk)
                {
                    // Converts the config's relative folder settings to absolute paths under the
                    // startup folder; CreateFolders and the price lookup rely on this happening
                    // first.
                    m_config.RelativeToAbsoluteFolders(OsUtils.ApplicationStartup);
                }
            }
            if (!isOk)
                return false;
            if (isOk)
            {
                string localConfigFilePath = Path.Combine(OsUtils.ApplicationStartup, "AlbumMaker.ini");
                if (!(isOk = m_localCommonData.Init(localConfigFilePath)))
                {
                    Tracer.SetLastError("Error reading the lockal configuration: " + localConfigFilePath);
                }
                if (isOk)
                {
                    // Resources come from the startup folder, and the skin is reset, so the Skin
                    // property only holds a value set after initialisation.
                    m_resourcesFolder = OsUtils.ApplicationStartup;
                    m_lang = m_localCommonData.Lang;
                    m_skin = String.Empty;
                    //Check license.
                    m_localCommonData.AllowFacebook = IndexList.GetIndex(12);
                    if (m_localCommonData.JavaScriptPay)
                    {
                        {
                            m_localCommonData.JavaScriptPay = IndexList.GetIndex(4);
                            if (m_localCommonData.JavaScriptPay)
                            {
                                if (m_localCommonData.FtpPayUrl != IndexList.GetValidation())
                                    m_localCommonData.JavaScriptPay = false;
                            }
                        }

                    }
                }


                if (isOk)
                {
                    // For non-lab users, the resolved local base folder also becomes the album
                    // base folder in the global config; lab users keep the database value.
                    m_localCommonData.BaseFolder = CommonConfigData.RelativeToAbsoluteFolder(m_localCommonData.BaseFolder, OsUtils.ApplicationStartup);
                    if (!m_labUser)
                    {
                        m_config.AlbumBaseFolder = m_localCommonData.BaseFolder;
                    }
                }
            }
            if (!isOk)
                return false;
            if (isOk)
                AlbumMakerRuntimeEnvironment.CustomUIFileName = System.IO.Path.Combine(m_resourcesFolder, "UIConfig.dat");
            if (isOk)
                TelbeLia.Utilities.TemplateMakerUtils.SAMPLE_MAKER_FILE_NAME = System.IO.Path.Combine(m_resourcesFolder, "AlbumSample.jpg");
            // Created even though a failed earlier stage would already have returned; from here on
            // isOk is still true.
            m_paintUtils = new PaintUtils();

            if (isOk)
            {
                m_config.FtpPayDir = m_localCommonData.FtpPayDir;
                m_config.FtpPayResultDir = m_localCommonData.FtpPayResultDir;

                if (m_labUser)
                {
                    // The high-resolution folder is kept here, and BackgroundFolder then points at
                    // its low-resolution subfolder, so any code that reads
                    // ConfigData.BackgroundFolder from now on gets the reduced images.
                    // CreateLowResBackgrounds uses both values.
                    m_bgHiresFolder = m_config.BackgroundFolder;
                    m_config.BackgroundFolder = System.IO.Path.Combine(m_config.BackgroundFolder, CommonConfigData.BG_LOWRES_FOLDER);
                }
                else
                {
                    //When there is no connection to the database,
                    //it would cause exceptions.
                    m_dataBase = null;
                    // The local ini language becomes the config language, which
                    // GetHelpFileFullPath uses.
                    m_config.Lang = m_localCommonData.Lang;
                }

                //Initialize the fonts.
                m_fontManager = new AlbumMaker.IniTools.FontManager(OsUtils.ApplicationStartup);

                if (m_labUser)
                {
                    // Mail templates for lab users live in the common folder.
                    MailContentUtil.DefaultContentPath = Path.Combine(m_config.CommonFolder, "MailSettings");
                }
            }
            if (isOk)
            {
                // Runs after the background redirect, so for lab users the low-resolution folder
                // is the one created.
                CreateFolders();
            }
            if (isOk)
            {
                // The result of reading prices is not checked; initialisation reports success even
                // if Prices.dat is missing.
                ReadPrices();
            }

            return isOk;

        }
        

        /// <summary>
        /// Copies the given data into the shared instance unless it already is that instance, then
        /// writes it to LabConfig.ini in the startup folder, for any kind of user.
        /// </summary>
        public bool SaveLabConfigProfile(PhotoLabData photoLab)
        {
            if (!object.ReferenceEquals(photoLab, m_photoLab))
                m_photoLab.Copy(photoLab);

            string labConfigFilePath = Path.Combine(OsUtils.ApplicationStartup, "LabConfig.ini");
            return ConfigurationBuilder.UpdateLabConfigProfile(labConfigFilePath, m_photoLab);
        }

        public bool SaveLabConfigProfile()
        {
            return SaveLabConfigProfile(m_photoLab);
        }

        #endregion Public Methods

        #region protected methods

        /// <summary>
        /// A single try covers every folder, so the first failure silently skips all the folders
        /// after it.
        /// </summary>
        protected void CreateFolders()
        {
            try
            {
                if (!Directory.Exists(m_config.FrameFolder))
                    Directory.CreateDirectory(m_config.FrameFolder);
                if (!Directory.Exists(m_config.MaskFolder))
                    Directory.CreateDirectory(m_config.MaskFolder);
                if (!Directory.Exists(m_config.EffectFolder))
                    Directory.CreateDirectory(m_config.EffectFolder);
                if (!Directory.Exists(m_config.TemplateSetFolder))
                    Directory.CreateDirectory(m_config.TemplateSetFolder);
                if (!Directory.Exists(m_config.ResourceFolder))
                    Directory.CreateDirectory(m_config.ResourceFolder);
                if (!Directory.Exists(m_config.BackgroundFolder))
                    Directory.CreateDirectory(m_config.BackgroundFolder);
                if (!Directory.Exists(m_config.ClipartFolder))
                    Directory.CreateDirectory(m_config.ClipartFolder);
                if (!Directory.Exists(m_config.TempFolder))
                    Directory.CreateDirectory(m_config.TempFolder);
            }
            catch
            {
            }
        }

        public string BackgroundHiresFolder
        {
            get { return m_bgHiresFolder; }
        }

        /// <summary>
        /// Syncs the reduced backgrounds for lab users. First it removes outdated generated files,
        /// then generated subfolders with no source, then fills the root and each first-level
        /// source subfolder, and finally removes output folders whose source is gone. Any exception
        /// ends the whole pass with a message box.
        /// </summary>
        public void CreateLowResBackgrounds(bool showProgress)
        {
            if (!m_labUser)
            {
                //When the admin is working disteributed mode, there is no connection to the database.
                return;
            }
            try
            {
                // The names are reversed against their content: lowResFolder holds the
                // high-resolution source, and bkFolder holds the low-resolution output that
                // InitializeCommonCofig set up.
                string lowResFolder = m_bgHiresFolder;
                string bkFolder = m_config.BackgroundFolder;
                Dictionary<string, List<string>> dictLowRes = GeneralUtils.ArrangeFiles(lowResFolder, true, "LowRes");
                Dictionary<string, List<string>> dict = GeneralUtils.ArrangeFiles(bkFolder, true, string.Empty);

                //check if existing LowRes images still exist in the Backgrounds folder and
                //delete the LowRes images that were removed from Backgrounds folder.
                foreach (KeyValuePair<string, List<string>> pair in dict)
                {
                    bool deleteExistingLowresFiles = false;
                    // A group of generated files whose key has no match on the source side is
                    // deleted.
                    if (!dictLowRes.ContainsKey(pair.Key))
                        deleteExistingLowresFiles = true;

                    if (!deleteExistingLowresFiles)
                    {
                        //Delete files from the root folder.
                        if (pair.Value.Count > 1)
                            deleteExistingLowresFiles = true;
                        //Delete existing lowres files if bg file count is different the lowres file count.
                        if (pair.Value.Count != dictLowRes[pair.Key].Count)
                            deleteExistingLowresFiles = true;
                        if (!deleteExistingLowresFiles)
                        {
                            //Compare date/time of creation and update of bg files with the appropriate items in dictLowRes.
                            for (int i = 0; i < pair.Value.Count; i++)
                            {
                                try
                                {
                                    DateTime dtUpBg = File.GetLastWriteTime(pair.Value[0]);
                                    DateTime dtCrBg = File.GetCreationTime(pair.Value[0]);
                                    DateTime dtUpRes = File.GetLastWriteTime(dictLowRes[pair.Key][0]);
                                    DateTime dtCrRes = File.GetCreationTime(dictLowRes[pair.Key][0]);
                                    // If the source file was created or written after the
                                    // generated copy, the copy is stale and is deleted; a failure
                                    // reading the timestamps also counts as stale.
                                    if (dtCrRes > dtCrBg)   //Resource was created after the background.
                                        deleteExistingLowresFiles = true;
                                    if (dtUpRes > dtUpBg)   //Resource was updated after the background.
                                        deleteExistingLowresFiles = true;
                                }
                                catch (Exception eex)
                                {
                                    string err = eex.Message;
                                    deleteExistingLowresFiles = true;
                                }
                            }
                        }
                    }
                    if (deleteExistingLowresFiles)
                    {
                        // Only the generated files in this group are deleted;
                        // CreateLowResBackgrounds then rebuilds any files that are missing.
                        for (int i = 0; i < pair.Value.Count; i++)
                        {
                            try
                            {
                                //Delete the old low res file.
                                File.Delete(pair.Value[i]);
                            }
                            catch (Exception eex1)
                            {
                                string err1 = eex1.Message;
                            }
                        }
                    }
                }


                //check lowres folder for invalid items.
                string[] subFoldersLowRes = new string[0];
                try
                {
                    // Every nested output folder is mapped back to the source. For example, output
                    // "D:\Out\Wedding" becomes relative "\Wedding", which is then checked as
                    // "D:\Src\Wedding"; if that is missing, the output folder is deleted.
                    subFoldersLowRes = Directory.GetDirectories(bkFolder, "*.*", System.IO.SearchOption.AllDirectories);
                }
                catch (Exception eex)
                {
                    string err = eex.Message;
                }
                for (int i = 0; i < subFoldersLowRes.Length; i++)
                {
                    string folder = subFoldersLowRes[i].Replace(bkFolder, string.Empty);
                    if (!System.IO.Directory.Exists(lowResFolder.TrimEnd(OsUtils.DirSepChr) + OsUtils.DirSepStr + folder.Trim(OsUtils.DirSepChr)))
                    {
                        try
                        {
                            //Delete this sub folder.
                            Directory.Delete(subFoldersLowRes[i], true);
                        }
                        catch (Exception eex1)
                        {
                            string err1 = eex1.Message;
                        }
                    }
                }
                //creat low resolution backgrounds()
                CreateLowResBackgrounds(lowResFolder, bkFolder, showProgress);

                // Only first-level source subfolders are processed. The one named BG_LOWRES_FOLDER
                // is skipped because the output folder sits inside the source folder, and
                // processing it would treat generated images as source.
                string[] subfolders = Directory.GetDirectories(lowResFolder);
                for(int i=0;i<subfolders.Length;i++)
                {
                    if (string.Compare(Path.GetFileName(subfolders[i]), CommonConfigData.BG_LOWRES_FOLDER, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        continue;
                    CreateLowResBackgrounds(subfolders[i], bkFolder + OsUtils.DirSepStr + Path.GetFileName(subfolders[i]), showProgress);
                }
                //delete unnessecery low resolution folders (folder that don't exist anymore) :
                string[] realsubfolders = Directory.GetDirectories(bkFolder);
                for (int i = 0; i < realsubfolders.Length; i++)
                {
                    string sub = Path.GetFileName(realsubfolders[i]);
                    string resFolder = lowResFolder + OsUtils.DirSepStr + sub;
                    if (!Directory.Exists(resFolder))
                        FileSupport.DeleteDirectory(realsubfolders[i]);
                }
            }
            catch (Exception eex)
            {
                MessageBox.Show(eex.Message);
            }
        }
        /// <summary>
        /// Makes sure the target folder exists, deletes target files that are not images or have no
        /// same-named file in the source folder, and then creates a reduced copy of each source
        /// image that has no target yet. Existing copies are not regenerated here. Failures are
        /// reported through GeneralUtils.OnException.
        /// </summary>
        protected void CreateLowResBackgrounds(string bgFolder, string bgLowresFolder, bool showProgress)
        {
            try
            {
                if(!Directory.Exists(bgLowresFolder))
                    Directory.CreateDirectory(bgLowresFolder);
            }
            catch(Exception xex)
            {
                GeneralUtils.OnException(xex);
                return;
            }
            try
            {
                //Remove files that do not exist in Backgrounds folder any more.
                string[] fileNames = Directory.GetFiles(bgLowresFolder);
                for (int i = 0; i < fileNames.Length; i++)
                {
                    if (!GeneralUtils.IsImageFile(fileNames[i]) || !File.Exists(Path.Combine(bgFolder, Path.GetFileName(fileNames[i]))))
                    {
                        File.Delete(fileNames[i]);
                    }
                }
            }
            catch (Exception xex)
            {
                GeneralUtils.OnException(xex);
                return;
            }
            TelbeLia.Controls.ProgressManager progressManager = null;
            try
            {
                string[] bgFileNames = Directory.GetFiles(bgFolder);
                if (showProgress)
                {
                    progressManager = new TelbeLia.Controls.ProgressManager();
                    // The range is the total file count, so non-image files also move the progress
                    // bar forward by one.
                    progressManager.InitProgressDisplay(m_mainForm, 0, bgFileNames.Length, 1, ApplicationTexts.Global.Text(11073), !ApplicationTexts.Global.RightToLeft);
                }
                for (int i = 0; i < bgFileNames.Length; i++)
                {
                    if (showProgress)
                        progressManager.UpdateProgress();
                    
                    if (GeneralUtils.IsImageFile(bgFileNames[i]))
                    {
                        string imgPath = Path.Combine(bgLowresFolder, Path.GetFileName(bgFileNames[i]));
                        if (!File.Exists(imgPath))
                        {
                            // The size limit comes from the local configuration's MaxImgSize.
                            ImageManipulation.CreateLowResFile(bgFileNames[i], imgPath, m_localCommonData.MaxImgSize, 95);
                        }
                    }
                }
            }
            catch (Exception xex)
            {
                GeneralUtils.OnException(xex);
            }
            finally
            {
                // The progress display is cleaned up even when an exception ends the loop.
                if (showProgress)
                {
                    if (progressManager != null)
                    {
                        progressManager.CleanProgressDisplay();
                    }
                }
            }
        }

        public bool IsFileInPicturesFolder(string imageFileName)
        {
            // Compares names without regard to case, and casts every entry to AlbumPicFileData.
            for (int i = 0; i < Files.Count; i++)
            {
                AlbumPicFileData picFile = (AlbumPicFileData)Files[i];
                if (string.Compare(picFile.Name, imageFileName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return true;
            }
            return false;
        }

        public bool LoadPriceUpdate(string priceFile)
        {
            bool isOk = false;
            // Needs an existing file. If that file already is the target Prices.dat (same full
            // path, ignoring case), nothing is copied or reloaded, yet true is returned.
            if ((isOk = !string.IsNullOrEmpty(priceFile) && File.Exists(priceFile)))
            {
                if (string.Compare(Path.GetFullPath(priceFile), Path.GetFullPath(Path.Combine(m_labUser ? m_config.CommonDataFolder : OsUtils.ApplicationStartup, "Prices.dat")), true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    try
                    {
                        //Copy the file as Prices.dat.
                        string priceFileTo = Path.Combine(m_labUser ? m_config.CommonDataFolder : OsUtils.ApplicationStartup, "Prices.dat");
                        File.Copy(priceFile, priceFileTo, true);
                        // m_prices is replaced before reading, so a failed read leaves a new,
                        // unread PricesFile in place.
                        isOk = (m_prices = new TelbeLia.Files.PricesFile()).ReadPrices(priceFileTo);
                    }
                    catch
                    {
                        isOk = false;
                    }
                }
            }
            return isOk;
        }


        public bool ReadPrices()
        {
            // Always replaces m_prices, even if the read fails, and returns the read result.
            return (m_prices = new TelbeLia.Files.PricesFile()).ReadPrices(Path.Combine(m_labUser ? m_config.CommonDataFolder : OsUtils.ApplicationStartup, "Prices.dat"));
        }

        public string GetPageFolder(int index)
        {
			// possible problem with PackType - Split 
			// (in template set split count == 1, in album  - bigger or equal 2)
            if (DisplayType == DisplayTypes.TemplateSet)
            {
				TemplateSetData.Page page = (TemplateSetData.Page)FileTemplateSet.TemplateSet.Pages[index];
				// For example, TemplateSetFolder "T", set "Classic" and page "P1" give
				// "T\Classic\P1" on Windows; an album instead uses BaseFolder, the order number
				// and the page name.
				return ConfigData.TemplateSetFolder + OsUtils.DirSepStr +
									  FileTemplateSet.TemplateSet.Name + OsUtils.DirSepStr +
									  page.Name;
			}
            else if (DisplayType == DisplayTypes.Album)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)AlbumOrderData.Pages[index];
                return LocalConfig.BaseFolder + OsUtils.DirSepStr +
									  AlbumOrderData.OrderData.Number + OsUtils.DirSepStr +
									  page.Name;
            }
            else
                return "";
		}

		public void SaveLocalConfig()
		{
			m_localCommonData.WriteToFile();
		}

		public void ShowHelp(string helpFileName)
		{
			string fileName = GetHelpFileFullPath(helpFileName);																								
			// The shell opens the page with its default handler; the result of ShellExecute is not
			// checked.
			Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", fileName, 
				null, null, Win32Api.Shell.SW_SHOWNORMAL);
		}

		public string GetHelpFileFullPath(string helpFileName)
		{
			// The help path is LangFolder, then the language code, then the file, for example
			// "Lang\en\new_album_help.htm".
			return  Path.Combine(Path.Combine(m_config.LangFolder, m_config.Lang), helpFileName);
		}

		public string GetPrice(AlbumTypeData physData)
		{
            // The price is looked up by album type name and customer number; no match returns an
            // empty string.
            AlbumPriceData albumPrice = OrderPriceData.GetAlbumPriceData(m_prices, physData.Name, CustomerData.Number);
			if (albumPrice == null)
				return "";
			else
			{
				string basic = "";	
				basic += GetPriceWithCurrency(albumPrice.BasicPrice);
				int basicCount = albumPrice.BasicPageCount;
				int addCount = albumPrice.AddPageCount;
				string add = "";
				add += GetPriceWithCurrency(albumPrice.AddPrice);

				// Joins price, label, count and unit text. With a basic count of 20 and an
				// additional count of 2, the result reads "<basic price> <text 10532> 20 <text
				// 419>, <add price> <text 10533> 2 <text 419>".
				basic = basic + " " + ApplicationTexts.Global.Text(10532) + " " + basicCount + " " + ApplicationTexts.Global.Text(419);
				add = add + " " + ApplicationTexts.Global.Text(10533) + " " + addCount + " " + ApplicationTexts.Global.Text(419);

				return basic + ", " + add;
			}
		}

		public string GetPriceWithCurrency(double price)
		{
			// Formatting follows the currency in the global config.
			return CultureSupport.GetPriceWithCurrency(price, m_config.Currency);
		}

        public bool IsAlbumRightToLeft()
        {
            bool isRtl = false;
            //Parameters may not be set but no exception should be thrown.
            if (DisplayType == DisplayTypes.Album && AlbumData.AlbumTypeData.RightToLeft)
                isRtl = true;
            // The album check and the template set check each apply only when DisplayType matches,
            // so at most one of them can set the result.
            if (DisplayType == DisplayTypes.TemplateSet && TemplateSetData.RightToLeft)
                isRtl = true;
            return isRtl;
        }

		#endregion protected methods
	}
}
