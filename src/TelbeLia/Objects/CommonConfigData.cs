/*
 * Holds application-wide settings: measurement unit, currency, image adjustment levels, resource
 * folder locations, FTP, mail and output resolution values, plus a small order-line record with
 * copy and compare helpers. Folder settings are usually stored relative with backslashes, as in
 * GetDefCommonConfig, and RelativeToAbsoluteFolders rewrites them in place to absolute paths
 * through ResolvePath, which briefly switches the process current directory to the base folder.
 * The derived folder properties combine CommonFolder or CompositeFolder with fixed subfolder names
 * at read time, so they return absolute paths only after that conversion has run. The plain
 * constructor leaves most folder fields null, while GetDefCommonConfig returns a fully populated
 * instance.
 */
using System;
using System.ComponentModel;
using System.Resources;

using System.IO;

using System.Diagnostics;
using TelbeLia.Utilities;

namespace TelbeLia.Objects
{
    /// <summary>
    /// Plain value record for one order line. Copy and IsEqual walk the same eight fields, so a new
    /// field must be added to the constructor, Copy and IsEqual together, or copies and comparisons
    /// will silently ignore it.
    /// </summary>
    public class SegmentOrderItemData
    {
        #region Constructors
        /// <summary>
        /// Starts with zero copies, empty texts and no paper surface, so a new item has no print
        /// quantity until Copies is set.
        /// </summary>
        public SegmentOrderItemData()
        {
            m_personId = 0;
            m_printType = OutputTypes.Pictures;
            m_isCombo = false;
            m_displayText = "";
            m_specialTypeText = "";
            m_detailsId = 0;
            m_copies = 0;
            m_paperSurface = PaperSurfaces.None;
        }

        /// <summary>
        /// Copy constructor that delegates to Copy, which reads every field of data, so a null
        /// argument throws NullReferenceException.
        /// </summary>
        public SegmentOrderItemData(SegmentOrderItemData data)
        {
            Copy(data);
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Assigns each field from data in turn; the strings are immutable, so sharing their
        /// references leaves the two objects independent afterwards.
        /// </summary>
        public void Copy(SegmentOrderItemData data)
        {
            m_personId = data.m_personId;
            m_printType = data.m_printType;
            m_isCombo = data.m_isCombo;
            m_displayText = data.m_displayText;
            m_specialTypeText = data.m_specialTypeText;
            m_detailsId = data.m_detailsId;
            m_copies = data.m_copies;
            m_paperSurface = data.m_paperSurface;
        }

        /// <summary>
        /// Returns true only when all eight fields match; the string fields are compared by content
        /// with ordinal == semantics. Equals and GetHashCode are not overridden, so collections and
        /// dictionaries still compare these objects by reference.
        /// </summary>
        public bool IsEqual(SegmentOrderItemData data)
        {
            if ((m_personId == data.m_personId) && (m_printType == data.m_printType) &&
                (m_isCombo == data.m_isCombo) && (m_displayText == data.m_displayText) &&
                (m_specialTypeText == data.m_specialTypeText) &&
                (m_detailsId == data.m_detailsId) && (m_copies == data.m_copies) &&
                (m_paperSurface == data.m_paperSurface))
                return true;
            else
                return false;
        }
        #endregion
        #region Protected data items
        /// <summary>
        /// Protected so derived classes can read and set the state directly, bypassing the
        /// properties below.
        /// </summary>
        protected long m_personId;
        protected bool m_isCombo;
        protected OutputTypes m_printType;
        protected string m_displayText;
        protected string m_specialTypeText;
        protected long m_detailsId;
        protected long m_copies;
        protected PaperSurfaces m_paperSurface;
        #endregion
        #region Public accessor and mutator functions (properties) to protected data members
        public long PersonID
        {
            get { return m_personId; }
            set { m_personId = value; }
        }

        public OutputTypes PrintType
        {
            get { return m_printType; }
            set { m_printType = value; }
        }

        public bool IsCombo
        {
            get { return m_isCombo; }
            set { m_isCombo = value; }
        }

        public string DisplayText
        {
            get { return m_displayText; }
            set { m_displayText = value; }
        }

        public string SpecialTypeText
        {
            get { return m_specialTypeText; }
            set { m_specialTypeText = value; }
        }

        public long DetailsId
        {
            get { return m_detailsId; }
            set { m_detailsId = value; }
        }

        public long Copies
        {
            get { return m_copies; }
            set { m_copies = value; }
        }

        public PaperSurfaces PaperSurface
        {
            get { return m_paperSurface; }
            set { m_paperSurface = value; }
        }
        #endregion
    }

    /// <summary>
    /// Configuration object whose folder fields start relative and are turned absolute by
    /// RelativeToAbsoluteFolders; several read-only properties derive further paths from
    /// CompositeFolder and CommonFolder.
    /// </summary>
    public class CommonConfigData
    {
        //Common config folder
        public const string COMPOSITE_BASE_FOLDER = "General";
        /// <summary>
        /// Subfolder names joined under m_compositeFolder by CompositeBaseFolder and
        /// CompositeReadyFolder.
        /// </summary>
        public const string COMPOSITE_READY_FOLDER = "Ready";
        public const string COMMON_FOLDER = "Common";
        /// <summary>
        /// The data, config and versions names here and the skins and configs names below are
        /// joined under m_commonFolder by the matching read-only properties.
        /// </summary>
        public const string COMMON_DATA_FOLDER = "CommonData";
        public const string COMMON_CONFIG_FOLDER = "CommonConfig";
        public const string CUSTOMER_VERSIONS_FOLDER = "CustomerVersions";

        /// <summary>
        /// Subfolder created under the machine-wide application data folder by
        /// GLOBAL_COMMON_FOLDER.
        /// </summary>
        public const string GLOBAL_COMMON_CONFIG_BASE_FOLDER = "M-Photo";
        /// <summary>
        /// Every read calls CreateDirectory, which creates any missing levels and does nothing if
        /// the folder already exists. If a step throws, the value assigned so far is returned: an
        /// empty string when the special-folder lookup failed, or the combined path when only the
        /// directory creation failed.
        /// </summary>
        public static string GLOBAL_COMMON_FOLDER
        {
            get
            {
                String folder = String.Empty;
                try
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    folder = Path.Combine(folder, GLOBAL_COMMON_CONFIG_BASE_FOLDER);
                    Directory.CreateDirectory(folder);
                }
                catch (Exception e)
                {
                    string err = e.Message;
                }
                return folder;
            }
        }
        public const string SKINS_FOLDER = "Skins";
        public const string CONFIGS_FOLDER = "Configs";

        /// <summary>
        /// Members carry explicit values 1 and 2, and 0 is not a named member, so the constructor
        /// sets HighRes rather than relying on the field default.
        /// </summary>
        public enum PhotoShopModes { LowRes = 1, HighRes = 2 };
        /// <summary>
        /// Static and not readonly, so an assignment changes it for every instance in the process.
        /// </summary>
        public static string BG_LOWRES_FOLDER = "LowRes";

        #region data members
        private PropertyDescriptorCollection descriptor;

        protected UnitTypes m_unit;
        protected string m_currency;
        protected bool m_supportShipment;

        protected string m_hiresFolderName;
        protected string m_lowresFolderName;
        /// <summary>
        /// Initialized relative, like the folders set in GetDefCommonConfig, and resolved by
        /// RelativeToAbsoluteFolders.
        /// </summary>
        protected string m_resFolder = ".\\Resources";
        protected PhotoShopModes m_photoshopMode;
        protected double m_autoLevelsLow;
        protected double m_autoLevelsHigh;
        protected double m_autoContrastLow;
        protected double m_autoContrastHigh;
        /// <summary>
        /// The two "L" contrast values are not set by the constructor and stay 0.0 unless a caller
        /// or GetDefCommonConfig, which uses 0.5, assigns them.
        /// </summary>
        protected double m_autoContrastLowL;
        protected double m_autoContrastHighL;
        protected bool m_useMonitorICC;
        protected AutoTrimTypes m_autoTrimType;
        /// <summary>
        /// These folder fields are null after the plain constructor; ResolvePath returns null
        /// unchanged, so they stay null through RelativeToAbsoluteFolders.
        /// </summary>
        protected string m_profileFolder;
        protected string m_effectFolder;
        protected string m_iccProfileFolder;
        protected string m_importSegmentFolder;
        protected string m_frameFolder;
        protected string m_tempFolder;
        protected string m_indexPageFolder;
        protected string m_sampleImageFolder;
        protected string m_packageFolder;
        protected string m_specialFolder;
        protected string m_greenScreenFolder;
        protected string m_compositeFolder;
        protected string m_albumFolder;
        protected string m_templateSetFolder;
        protected string m_maskFolder;
        protected string m_backgroundFolder;
        protected string m_clipartFolder;
        /// <summary>
        /// Unlike the folders above, these start as empty strings; ResolvePath also leaves them
        /// empty, so a derived path such as CommonDataFolder then becomes just the bare subfolder
        /// name.
        /// </summary>
        protected string m_albumBaseFolder = string.Empty;

        protected string m_commonFolder = string.Empty;
        protected string m_langFolder = string.Empty;

        protected string m_ordersFolder;
        protected long m_defaultMachineID;
        protected string m_monacoPath;
        protected int m_sliderLargeChange;

        protected PaperSurfaces m_defaultPaperSurface;
        protected bool m_separationSheet;

        protected bool m_confirmMachine;

        protected bool m_seqExecPerMachine;
        protected long m_seqExecMaxNum;

        protected ExecOnServerTypes m_execOnServer;

        protected string m_albumMakerSkeletonFolder = string.Empty;
        protected string m_lang;

        //SCR Packager
        protected bool m_scrPackagerExist = false;
        protected string m_scrPackagerFolder = "";
        protected string m_scrPackagerLine1 = "";
        protected string m_scrPackagerLine2 = "";
        protected string m_scrPackagerLine3 = "";
        protected string m_scrPackagerLine4 = "";

        //ftp
        protected string m_ftpAddress = "";
        /// <summary>
        /// FTP defaults: port 21 and passive transfers. The active-mode low and high ports give the
        /// range used when the automatic port choice is turned off.
        /// </summary>
        protected int m_ftpPort = 21;
        protected string m_ftpUser = "";
        protected string m_ftpPwd = "";
        protected bool m_ftpUseRelativePath = false;
        protected string m_ftpConfigDir = "";
        protected string m_ftpOrdersDir = "";
        protected string m_ftpAlbumOrdersDir = "";
        protected string m_ftpPayDir = "";
        protected string m_ftpPayResultDir = "";
        protected bool m_ftpActiveMode = false;
        protected bool m_ftpActiveAutoPort = true;
        protected int m_ftpActiveLowPort = 5000;
        protected int m_ftpActiveHighPort = 6000;

        /// <summary>
        /// Resolution defaults in dots per inch, and a JPEG quality value for pictures that are
        /// sent.
        /// </summary>
        protected long m_lowDPI = 72;
        protected long m_mediumDPI = 150;
        protected long m_sentPicDPI = 300;
        protected long m_sentPicJpgCompression = 95;

        //zip with password
        protected string m_zipPassword = "";

        /// <summary>
        /// The field initializer turns authentication on, but GetDefCommonConfig overrides it to
        /// false.
        /// </summary>
        protected bool m_mailUseAuthentication = true;
        protected string m_mailUserName = string.Empty;
        protected string m_mailPassword = string.Empty;
        protected bool m_mailUseSSL = false;
        protected bool m_mailUseSPA = false;
        protected string m_mailServerAddress = string.Empty;
        protected int m_mailServerPort = 25;
        protected string m_mailFromName = string.Empty;
        protected string m_mailFromEmail = string.Empty;
        /// <summary>
        /// Stored as a byte; the MailTimeout property exposes it as int and clamps assignments to
        /// the byte range.
        /// </summary>
        protected byte m_mailTimeout = 10;

        /// <summary>
        /// Windows shell path helpers imported from shlwapi.dll; they resolve only where that
        /// library exists and are exposed to derived classes as protected static members.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shlwapi.dll")]
        protected static extern bool PathIsNetworkPath(string path);

        [System.Runtime.InteropServices.DllImport("shlwapi.dll")]
        protected static extern bool PathIsUNC(string path);

        [System.Runtime.InteropServices.DllImport("shlwapi.dll")]
        protected static extern bool PathIsRelative(string path);
        #endregion

        #region Constructors
        /// <summary>
        /// Sets only part of the state: folder fields other than the resource folder remain null or
        /// empty, and the field initializers above supply the FTP, DPI and mail values.
        /// GetDefCommonConfig runs this constructor first and then overwrites most fields.
        /// </summary>
        public CommonConfigData()
        {
            m_unit = UnitTypes.Cm;
            m_currency = "$";
            m_supportShipment = false;

            m_hiresFolderName = "hi-res";
            m_lowresFolderName = "low-res";

            m_photoshopMode = PhotoShopModes.HighRes;

            m_autoLevelsLow = 0.5;
            m_autoLevelsHigh = 0.5;
            m_autoContrastLow = 2;
            m_autoContrastHigh = 2;
            m_useMonitorICC = true;

            m_autoTrimType = AutoTrimTypes.Leave;

            m_sliderLargeChange = 5;

            m_defaultPaperSurface = PaperSurfaces.Matt;
            m_separationSheet = false;
            m_confirmMachine = true;

            m_seqExecPerMachine = false;
            m_seqExecMaxNum = 3;

            m_execOnServer = ExecOnServerTypes.ClientAlways;
            m_lang = ApplicationTexts.ENGLISH_STR;
            // Starts as an empty collection; passing null to this constructor yields an empty
            // collection rather than a null field.
            descriptor = new PropertyDescriptorCollection(null);
        }
        #endregion

        #region Public accessor functions (properties)
        //Config, Common
        public UnitTypes Unit
        {
            get { return m_unit; }
            set
            {
                // A None assignment is ignored, so Unit keeps its previous value; setting None
                // after Inch still reads back Inch.
                if (value != UnitTypes.None)
                {
                    m_unit = value;
                }
            }
        }

        public string Currency
        {
            get { return m_currency; }
            set { m_currency = value; }
        }

        public bool SupportShipment
        {
            get { return m_supportShipment; }
            set { m_supportShipment = value; }
        }

        public string HiresFolderName
        {
            get { return m_hiresFolderName; }
            set { m_hiresFolderName = value; }
        }

        public string LowresFolderName
        {
            get { return m_lowresFolderName; }
            set { m_lowresFolderName = value; }
        }

        public PhotoShopModes PhotoshopMode
        {
            get { return m_photoshopMode; }
            set { m_photoshopMode = value; }
        }

        public double AutoLevelsLow
        {
            get { return m_autoLevelsLow; }
            set { m_autoLevelsLow = value; }
        }

        public double AutoLevelsHigh
        {
            get { return m_autoLevelsHigh; }
            set { m_autoLevelsHigh = value; }
        }

        public double AutoContrastLow
        {
            get { return m_autoContrastLow; }
            set { m_autoContrastLow = value; }
        }

        public double AutoContrastHigh
        {
            get { return m_autoContrastHigh; }
            set { m_autoContrastHigh = value; }
        }

        public double AutoContrastLowL
        {
            get { return m_autoContrastLowL; }
            set { m_autoContrastLowL = value; }
        }

        public double AutoContrastHighL
        {
            get { return m_autoContrastHighL; }
            set { m_autoContrastHighL = value; }
        }

        public bool UseMonitorICC
        {
            get { return m_useMonitorICC; }
            set { m_useMonitorICC = value; }
        }

        public AutoTrimTypes AutoTrimType
        {
            get { return m_autoTrimType; }
            set { m_autoTrimType = value; }
        }

        public string ProfileFolder
        {
            get { return m_profileFolder; }
            set { m_profileFolder = value; }
        }

        public string EffectFolder
        {
            get { return m_effectFolder; }
            set { m_effectFolder = value; }
        }

        public string ICCProfileFolder
        {
            get { return m_iccProfileFolder; }
            set { m_iccProfileFolder = value; }
        }

        public string FrameFolder
        {
            get { return m_frameFolder; }
            set { m_frameFolder = value; }
        }

        public string TempFolder
        {
            get { return m_tempFolder; }
            set { m_tempFolder = value; }
        }

        public string PackageFolder
        {
            get { return m_packageFolder; }
            set { m_packageFolder = value; }
        }

        public string SpecialFolder
        {
            get { return m_specialFolder; }
            set { m_specialFolder = value; }
        }

        public string IndexPageFolder
        {
            get { return m_indexPageFolder; }
            set { m_indexPageFolder = value; }
        }

        public string SampleImageFolder
        {
            get { return m_sampleImageFolder; }
            set { m_sampleImageFolder = value; }
        }

        public string GreenScreenFolder
        {
            get { return m_greenScreenFolder; }
            set { m_greenScreenFolder = value; }
        }

        public string ImportSegmentFolder
        {
            get { return m_importSegmentFolder; }
            set { m_importSegmentFolder = value; }
        }

        public string AlbumFolder
        {
            get { return m_albumFolder; }
            set { m_albumFolder = value; }
        }

        public string MaskFolder
        {
            get { return m_maskFolder; }
            set { m_maskFolder = value; }
        }

        public string BackgroundFolder
        {
            get { return m_backgroundFolder; }
            set { m_backgroundFolder = value; }
        }

        public string ClipartFolder
        {
            get { return m_clipartFolder; }
            set { m_clipartFolder = value; }
        }

        public string TemplateSetFolder
        {
            get { return m_templateSetFolder; }
            set { m_templateSetFolder = value; }
        }

        public string CompositeFolder
        {
            get { return m_compositeFolder; }
            set { m_compositeFolder = value; }
        }

        public string CompositeBaseFolder
        {
            get
            {
                // Joins the composite folder with the fixed subfolder name at every read.
                // Path.Combine throws ArgumentNullException for a null part, which is the state of
                // m_compositeFolder after the plain constructor, so a value must be assigned
                // first.
                return Path.Combine(m_compositeFolder, COMPOSITE_BASE_FOLDER);
            }
        }

        public string CompositeReadyFolder
        {
            get
            {
                // Same derivation as CompositeBaseFolder with the ready subfolder; an absolute
                // result needs RelativeToAbsoluteFolders to have run on m_compositeFolder.
                return Path.Combine(m_compositeFolder, COMPOSITE_READY_FOLDER);
            }
        }

        public string ResourceFolder
        {
            // Starts as the relative resources path from the field initializer until
            // RelativeToAbsoluteFolders resolves it.
            get { return m_resFolder; }
            set { m_resFolder = value; }
        }

        public string OrdersFolder
        {
            get { return m_ordersFolder; }
            set { m_ordersFolder = value; }
        }

        public long DefaultMachineID
        {
            get { return m_defaultMachineID; }
            set { m_defaultMachineID = value; }
        }

        public string MonacoPath
        {
            get { return m_monacoPath; }
            set { m_monacoPath = value; }
        }

        public int SliderLargeChange
        {
            get { return m_sliderLargeChange; }
            set { m_sliderLargeChange = value; }
        }

        public PaperSurfaces DefaultPaperSurface
        {
            get { return m_defaultPaperSurface; }
            set { m_defaultPaperSurface = value; }
        }

        public bool CreateSeparationSheet
        {
            get { return m_separationSheet; }
            set { m_separationSheet = value; }
        }

        public bool ConfirmMachine
        {
            get { return m_confirmMachine; }
            set { m_confirmMachine = value; }
        }

        public bool SeqExecPerMachine
        {
            get { return m_seqExecPerMachine; }
            set { m_seqExecPerMachine = value; }
        }

        public long SeqExecMaxNum
        {
            get { return m_seqExecMaxNum; }
            set { m_seqExecMaxNum = value; }
        }

        public ExecOnServerTypes ExecOnServer
        {
            get { return m_execOnServer; }
            set { m_execOnServer = value; }
        }

        public string Lang
        {
            get { return m_lang; }
            set { m_lang = value; }
        }

        //SCR Packager
        public bool ScrPackagerExist { get { return m_scrPackagerExist; } set { m_scrPackagerExist = value; } }
        public string ScrPackagerFolder { get { return m_scrPackagerFolder; } set { m_scrPackagerFolder = value; } }
        public string ScrPackagerLine1 { get { return m_scrPackagerLine1; } set { m_scrPackagerLine1 = value; } }
        public string ScrPackagerLine2 { get { return m_scrPackagerLine2; } set { m_scrPackagerLine2 = value; } }
        public string ScrPackagerLine3 { get { return m_scrPackagerLine3; } set { m_scrPackagerLine3 = value; } }
        public string ScrPackagerLine4 { get { return m_scrPackagerLine4; } set { m_scrPackagerLine4 = value; } }

        //ftp
        public string FtpAddress { get { return m_ftpAddress; } set { m_ftpAddress = value; } }
        public int FtpPort { get { return m_ftpPort; } set { m_ftpPort = value; } }
        public string FtpUser { get { return m_ftpUser; } set { m_ftpUser = value; } }
        public string FtpPwd { get { return m_ftpPwd; } set { m_ftpPwd = value; } }
        public string FtpConfigDir { get { return m_ftpConfigDir; } set { m_ftpConfigDir = value; } }
        public bool FtpUseRelativePath { get { return m_ftpUseRelativePath; } set { m_ftpUseRelativePath = value; } }
        public string FtpOrdersDir { get { return m_ftpOrdersDir; } set { m_ftpOrdersDir = value; } }
        public string FtpPayDir { get { return m_ftpPayDir; } set { m_ftpPayDir = value; } }
        public string FtpPayResultDir { get { return m_ftpPayResultDir; } set { m_ftpPayResultDir = value; } }
        public string FtpAlbumOrdersDir { get { return m_ftpAlbumOrdersDir; } set { m_ftpAlbumOrdersDir = value; } }
        public bool FtpActiveMode { get { return m_ftpActiveMode; } set { m_ftpActiveMode = value; } }
        public bool FtpActiveAutoPort { get { return m_ftpActiveAutoPort; } set { m_ftpActiveAutoPort = value; } }
        public int FtpActiveLowPort { get { return m_ftpActiveLowPort; } set { m_ftpActiveLowPort = value; } }
        public int FtpActiveHighPort { get { return m_ftpActiveHighPort; } set { m_ftpActiveHighPort = value; } }

        public long SentPicDPI { get { return m_sentPicDPI; } set { m_sentPicDPI = value; } }
        public long SentPicJpgCompression { get { return m_sentPicJpgCompression; } set { m_sentPicJpgCompression = value; } }
        public long LowDPI { get { return m_lowDPI; } set { m_lowDPI = value; } }
        public long MediumDPI { get { return m_mediumDPI; } set { m_mediumDPI = value; } }

        public bool MailUseAuthentication { get { return m_mailUseAuthentication; } set { m_mailUseAuthentication = value; } }
        public string MailUserName { get { return m_mailUserName; } set { m_mailUserName = value; } }
        public string MailPassword { get { return m_mailPassword; } set { m_mailPassword = value; } }
        public bool MailUseSSLEncryption { get { return m_mailUseSSL; } set { m_mailUseSSL = value; } }
        public bool MailUseSPA { get { return m_mailUseSPA; } set { m_mailUseSPA = value; } }
        /// <summary>
        /// A null assignment is stored as an empty string, so callers can test the address with a
        /// length check.
        /// </summary>
        public string MailServerAddress { get { return m_mailServerAddress; } set { if (value == null) value = string.Empty; m_mailServerAddress = value; } }
        /// <summary>
        /// Clamps to the valid TCP port range 1 to 65535: setting 0 stores 1, setting 70000 stores
        /// 65535, and 587 is kept as is.
        /// </summary>
        public int MailServerPort { get { return m_mailServerPort; } set { if (value < 1) value = 1; if (value > ushort.MaxValue) value = ushort.MaxValue; m_mailServerPort = value; } }
        public string MailFromName { get { return m_mailFromName; } set { m_mailFromName = value; } }
        public string MailFromEMail { get { return m_mailFromEmail; } set { m_mailFromEmail = value; } }
        /// <summary>
        /// Clamps to 1 through 255 before narrowing to byte, so the cast cannot wrap: 300 stores
        /// 255, 0 or a negative stores 1, and 30 is kept.
        /// </summary>
        public int MailTimeout { get { return m_mailTimeout; } set { if (value > byte.MaxValue) value = byte.MaxValue; else if (value < 1) value = 1; m_mailTimeout = (byte)value; } }

        public string ZipPassword { get { return m_zipPassword; } set { m_zipPassword = value; } }

        public string LangFolder
        {
            get { return m_langFolder; }
            set { m_langFolder = value; }
        }
        public string CommonFolder
        {
            get { return m_commonFolder; }
            set { m_commonFolder = value; }
        }
        public string CommonDataFolder
        {
            // Built at read time, so it follows later changes to CommonFolder. With CommonFolder
            // at C:\App\Common on Windows this gives C:\App\Common\CommonData; with the initial
            // empty CommonFolder it gives just CommonData.
            get { return Path.Combine(m_commonFolder, COMMON_DATA_FOLDER); }
        }
        public string CommonConfigFolder
        {
            get
            {
                // Same pattern as CommonDataFolder: m_commonFolder joined with the config
                // subfolder name.
                return Path.Combine(m_commonFolder, COMMON_CONFIG_FOLDER);
            }
        }
        public string SkinsFolder
        {
            get
            {
                // m_commonFolder joined with the skins subfolder name, recomputed on each read.
                return Path.Combine(m_commonFolder, SKINS_FOLDER);
            }
        }

        public string ConfigsFolder
        {
            get
            {
                // m_commonFolder joined with the configs subfolder name, recomputed on each read.
                return Path.Combine(m_commonFolder, CONFIGS_FOLDER);
            }
        }

        public string VersionsFolder
        {
            get
            {
                // m_commonFolder joined with the customer versions subfolder name, recomputed on
                // each read.
                return Path.Combine(m_commonFolder, CUSTOMER_VERSIONS_FOLDER);
            }
        }

        public string AlbumBaseFolder
        {
            get { return m_albumBaseFolder; }
            set { m_albumBaseFolder = value; }
        }
        public string AlbumMakerSkeletonFolder
        {
            get { return m_albumMakerSkeletonFolder; }
            set { m_albumMakerSkeletonFolder = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Picks the root folder for an output type: contact sheets and pictures share the index
        /// page folder, packages and specials have their own, and every other type gets an empty
        /// string, which Path.Combine treats as no prefix.
        /// </summary>
        public string BaseOutputTypeFolder(OutputTypes type)
        {
            if (type == OutputTypes.ContactSheet || type == OutputTypes.Pictures)
                return IndexPageFolder;
            else
                if (type == OutputTypes.Package)
                    return PackageFolder;
                else
                    if (type == OutputTypes.Special)
                        return SpecialFolder;
                    else
                        return "";
        }

        /// <summary>
        /// Rewrites 22 folder fields in place, each resolved against baseFolder by ResolvePath. The
        /// orders folder, the MonacoPath value and the packager folder are not passed through and
        /// keep whatever form they were given. Paths that are already absolute come back in
        /// normalized form, so a second call with a different base does not move them.
        /// </summary>
        public void RelativeToAbsoluteFolders(string baseFolder)
        {
            m_profileFolder = RelativeToAbsoluteFolder(m_profileFolder, baseFolder);
            m_iccProfileFolder = RelativeToAbsoluteFolder(m_iccProfileFolder, baseFolder);
            m_tempFolder = RelativeToAbsoluteFolder(m_tempFolder, baseFolder);
            m_frameFolder = RelativeToAbsoluteFolder(m_frameFolder, baseFolder);
            m_packageFolder = RelativeToAbsoluteFolder(m_packageFolder, baseFolder);
            m_indexPageFolder = RelativeToAbsoluteFolder(m_indexPageFolder, baseFolder);
            m_sampleImageFolder = RelativeToAbsoluteFolder(m_sampleImageFolder, baseFolder);
            m_greenScreenFolder = RelativeToAbsoluteFolder(m_greenScreenFolder, baseFolder);
            m_importSegmentFolder = RelativeToAbsoluteFolder(m_importSegmentFolder, baseFolder);
            m_resFolder = RelativeToAbsoluteFolder(m_resFolder, baseFolder);
            m_templateSetFolder = RelativeToAbsoluteFolder(m_templateSetFolder, baseFolder);
            m_specialFolder = RelativeToAbsoluteFolder(m_specialFolder, baseFolder);
            m_compositeFolder = RelativeToAbsoluteFolder(m_compositeFolder, baseFolder);
            m_albumFolder = RelativeToAbsoluteFolder(m_albumFolder, baseFolder);
            m_effectFolder = RelativeToAbsoluteFolder(m_effectFolder, baseFolder);
            m_maskFolder = RelativeToAbsoluteFolder(m_maskFolder, baseFolder);
            m_backgroundFolder = RelativeToAbsoluteFolder(m_backgroundFolder, baseFolder);
            m_clipartFolder = RelativeToAbsoluteFolder(m_clipartFolder, baseFolder);
            m_albumBaseFolder = RelativeToAbsoluteFolder(m_albumBaseFolder, baseFolder);
            m_commonFolder = RelativeToAbsoluteFolder(m_commonFolder, baseFolder);
            m_langFolder = RelativeToAbsoluteFolder(m_langFolder, baseFolder);
            m_albumMakerSkeletonFolder = RelativeToAbsoluteFolder(m_albumMakerSkeletonFolder, baseFolder);
        }

        /// <summary>
        /// Resolves folder against base_folder by making base_folder the current directory and
        /// letting GetFullPath expand it. Null or empty input on either side returns folder
        /// unchanged. On Windows, folder .\Profile with base C:\App gives C:\App\Profile, and an
        /// absolute folder keeps its location.
        /// </summary>
        protected static string ResolvePath(string folder, string base_folder)
        {
            string res_folder = folder;
            if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(base_folder))
            {
                // Stays empty if reading the current directory throws, and the finally block then
                // skips restoring it.
                string current_folder = string.Empty;
                try
                {
                    current_folder = CrossPlatform.OsUtils.CurrentDirectory;
                    CrossPlatform.OsUtils.CurrentDirectory = base_folder;
                    // On Mac, backslashes are swapped for the utility's separator and separators
                    // are trimmed from both ends before joining with the base. After the trim even
                    // a path that began with a separator is placed under the base folder.
                    if (CrossPlatform.OsUtils.IsMac)
                    {
                        folder = folder.Replace('\\', CrossPlatform.OsUtils.DirSepChr);
                        folder = folder.Trim(Path.DirectorySeparatorChar);
                        folder = Path.Combine(CrossPlatform.OsUtils.CurrentDirectory, folder);
                    }
                    // Assigned only on success; if any earlier step throws, the original folder
                    // string is returned, not the partly rewritten local copy.
                    res_folder = Path.GetFullPath(folder);
                }
                catch (Exception e)
                {
                    // Errors go only to debug output; the caller receives the unchanged input,
                    // with no error signal.
                    Debug.WriteLine(e);
                }
                finally
                {
                    // Restores the previous current directory whether or not the resolution
                    // succeeded, so later relative path operations in the process are not left
                    // pointing at base_folder; a failure while restoring is ignored.
                    if (!string.IsNullOrEmpty(current_folder))
                    {
                        try
                        {
                            CrossPlatform.OsUtils.CurrentDirectory = current_folder;
                        }
                        catch { }
                    }
                }
            }

            return res_folder;
        }

        /// <summary>
        /// Public entry point with the same result as ResolvePath, used by
        /// RelativeToAbsoluteFolders for each field.
        /// </summary>
        public static string RelativeToAbsoluteFolder(string folder, string base_folder)
        {
            return ResolvePath(folder, base_folder);
        }

        /// <summary>
        /// The constructor runs first and the initializer then overwrites most fields, so where the
        /// two disagree the initializer wins: Unit becomes Inch rather than Cm, monitor ICC becomes
        /// false, the separation sheet becomes true and mail authentication becomes false. Fields
        /// left out of the initializer, such as the FTP relative-path flag and the pay directories,
        /// keep their field initializer values. The folder values are relative with backslashes and
        /// are meant to be passed through RelativeToAbsoluteFolders.
        /// </summary>
        public static CommonConfigData GetDefCommonConfig()
        {
            // The object initializer can assign protected fields directly because this code runs
            // inside the class; no property setter runs, so the Unit and mail clamps do not apply
            // to these values.
            return new CommonConfigData()
            {
                m_unit = UnitTypes.Inch,
                m_currency = "$",
                m_supportShipment = false,

                m_hiresFolderName = "high-res",
                m_lowresFolderName = "low-res",

                m_photoshopMode = PhotoShopModes.HighRes,

                m_autoLevelsLow = 0.5,
                m_autoLevelsHigh = 0.5,
                m_autoContrastLow = 2,
                m_autoContrastHigh = 2,
                m_autoContrastLowL = 0.5,
                m_autoContrastHighL = 0.5,
                m_useMonitorICC = false,

                m_profileFolder = ".\\Profile",
                m_effectFolder = ".\\Effects",
                m_iccProfileFolder = ".\\ICCProfile",
                m_importSegmentFolder = ".\\ImportSegmentConfig",
                m_frameFolder = ".\\Frames",
                m_tempFolder = ".\\Temp",
                m_indexPageFolder = ".\\IndexPages",
                m_sampleImageFolder = ".\\SampleImages",
                m_packageFolder = ".\\Packages",
                m_specialFolder = ".\\Special",
                m_greenScreenFolder = ".\\GreenScreen",
                m_compositeFolder = ".\\Composites",
                m_albumFolder = ".\\Albums",
                m_templateSetFolder = ".\\TemplateSets",
                m_resFolder = ".\\Resources",
                m_maskFolder = ".\\Masks",
                m_backgroundFolder = ".\\Backgrounds",
                m_clipartFolder = ".\\Cliparts",
                m_albumBaseFolder = ".\\MPR500 Albums",
                m_commonFolder = ".\\Common",
                m_langFolder = ".\\Lang",
                m_albumMakerSkeletonFolder = ".\\AlbumMaker_Skeleton",

                m_ordersFolder = ".\\MPR500_Orders",
                m_defaultMachineID = 0,
                m_monacoPath = string.Empty,
                m_sliderLargeChange = 5,

                m_defaultPaperSurface = PaperSurfaces.Matt,
                m_separationSheet = true,

                m_confirmMachine = true,

                m_seqExecPerMachine = false,
                m_seqExecMaxNum = 3,

                m_execOnServer = ExecOnServerTypes.ClientAlways,

                m_lang = "english",

                m_scrPackagerExist = false,
                m_scrPackagerFolder = "",
                m_scrPackagerLine1 = "",
                m_scrPackagerLine2 = "",
                m_scrPackagerLine3 = "",
                m_scrPackagerLine4 = "",

                m_ftpAddress = "",
                m_ftpPort = 21,
                m_ftpUser = "",
                m_ftpPwd = "",
                m_ftpConfigDir = "",
                m_ftpOrdersDir = "",
                m_ftpAlbumOrdersDir = "",
                m_ftpActiveMode = false,
                m_ftpActiveAutoPort = true,
                m_ftpActiveLowPort = 5000,
                m_ftpActiveHighPort = 6000,

                m_sentPicDPI = 300,
                m_sentPicJpgCompression = 95,
                m_lowDPI = 72,
                m_mediumDPI = 150,

                m_zipPassword = "",

                m_mailUseAuthentication = false,
                m_mailUserName = string.Empty,
                m_mailPassword = string.Empty,
                m_mailUseSSL = false,
                m_mailUseSPA = false,
                m_mailServerAddress = string.Empty,
                m_mailServerPort = 25,
                m_mailFromName = string.Empty,
                m_mailFromEmail = string.Empty,
                m_mailTimeout = 10
            };
        }
        #endregion
    }
}
