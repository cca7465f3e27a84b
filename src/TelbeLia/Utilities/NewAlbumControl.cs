/*
 * Runs a multi-stage wizard for creating a new album. PrepareForNewAlbum loads the stored orders
 * and physical album types, and SetCategoryBy* filters those types. SetAlbumTypeBy* then selects
 * one type and derives its price texts, covers, sample and user orders and middle-page templates,
 * while SetSortingType and SetSortSelectedIndex pick the starting design. The CanAdvanceTo*
 * properties chain into one another and record the first failing check with Tracer.SetLastError,
 * and RecommendedPages is recomputed whenever the design or the image count changes. Creation runs
 * in two calls: Step 1 registers the order and stages the pictures, and Step 2 builds or
 * duplicates the pages; both work on the shared ObdeVan.ObdeVan.Config state, whose current album
 * and file list are swapped out and later restored. FinishCreation or AbortCreation empties the
 * instance, so PrepareForNewAlbum is needed again before the next album.
 */
namespace TelbeLia.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using AlbumMaker;
    using AlbumMaker.Utils;
    using CrossPlatform;
    using TelbeLia.Files;
    using TelbeLia.Objects;

    /// <summary>
    /// Holds all wizard state for one album being created; FinishCreation returns most fields to
    /// their initial values so the same instance can start over.
    /// </summary>
    public class NewAlbumControl
    {
        #region public properties
        /// <summary>
        /// Copied from the selected album type in SetAlbumTypeByIndex and reset to false by
        /// ZeroCurrentAlbum.
        /// </summary>
        private bool m_HideTemplateSets = false;
        public bool HideTemplateSets { get { return m_HideTemplateSets; } }
        #endregion public properties
        #region define sort type enum
        /// <summary>
        /// Sources for the starting design. The numeric values matter: SetSortingType takes an int,
        /// and SetAlbumTypeByIndex falls back between 0, 1 and 2 by number. The first two values
        /// offer stored orders and the last two offer middle-page templates.
        /// </summary>
        public enum SortPicturesType
        {
            SampleAlbum = 0,
            UserAlbum = 1,
            Template_Adjust = 2,
            Template_Show = 3
        }
        #endregion define sort type enum

        #region private data members

        /// <summary>
        /// Every order read from disk by PrepareForNewAlbum. SetAlbumTypeByIndex splits the orders
        /// of the selected album type into sample and user lists, and GetSampleAlbumsTypes reads
        /// the sample ones; FinishCreation replaces it with a fresh empty list.
        /// </summary>
        System.Collections.ArrayList m_existingOrders = new ArrayList();

        /// <summary>
        /// Set in SetAlbumTypeByIndex from the price data: a zero add-page count becomes 1 and the
        /// basic count is raised to the album type's minimum page count.
        /// </summary>
        int m_addPageCount = 0;
        int m_basicPageCount = 0;

        /// <summary>
        /// True only while PrepareForNewAlbum runs; SetSortSelectedIndex(int) passes it on, so an
        /// empty design list during preparation records no error.
        /// </summary>
        private bool m_isPreparingForNewAlbum = false;
        private string m_defaultAlbumImagePath = string.Empty;
        private List<TemplateFileAlbumType> m_allAlbums = new List<TemplateFileAlbumType>();
        private List<TemplateFileAlbumType> m_physAlbums = new List<TemplateFileAlbumType>();
        private FileTemplateSet m_fileTemplateSet = null;
        private TemplateFileAlbumType m_currentPhysAlbum = null;

        private List<CmbAlbumCoversItem> m_CurrentAlbumCovers = new List<CmbAlbumCoversItem>();
        
        private CmbAlbumCoversItem m_currentCover = null;
        
        private AlbumPriceData m_currentAlbumPrice = null;
        
        private string m_albumUserDescription = string.Empty;
        private object m_coverData = null;
        
        private string m_previewPictureLoation = string.Empty;
        
        private List<string> m_albumCategories = new List<string>();
        private string m_currentCategory = string.Empty;
        
        /// <summary>
        /// Page limits of the selected album type. The initial values are restored by
        /// ZeroCurrentAlbum and FinishCreation, and InitPageCount aligns them to the page
        /// increment.
        /// </summary>
        private int m_albumMinPages = 1;
        private int m_albumMaxPages = 123;
        private int m_albumPagesIncrement = 1;
        
        /// <summary>
        /// Full paths of the user's pictures, each turned into a staged album file by Step 1;
        /// ActualNumOfImages counts this list, while NumOfUserImages may hold a larger expected
        /// count.
        /// </summary>
        private List<string> m_ImagesToAdd = new List<string>();
        private int m_numOfUserImages = 0;
        
        private List<AlbumOrderData> m_sampleAlbums = new List<AlbumOrderData>();
        private List<AlbumOrderData> m_userAlbums = new List<AlbumOrderData>();
        /// <summary>
        /// Four parallel lists built in SetAlbumTypeByIndex, one entry per usable middle template.
        /// The sample image, template folder, picture-element count and page-type-to-template map
        /// of one template share an index, and template-mode tags refer to that index.
        /// </summary>
        private List<string> m_templateImageLocations = new List<string>();
        private List<string> m_templatepathLocations = new List<string>();
        private List<int> m_templateImageCount = new List<int>();
        private List<Dictionary<AlbumPageType, string>> m_templateAlbumStructure = new List<Dictionary<AlbumPageType, string>>();

        /// <summary>
        /// Images currently offered as starting designs. m_currentSortImageTag holds, per image,
        /// either the AlbumOrderData (sample and user modes) or the int index into the template
        /// lists (template modes).
        /// </summary>
        private List<string> m_currentSortImageLocation = new List<string>();
        private List<object> m_currentSortImageTag = new List<object>();
        private SortPicturesType m_currentsortType = SortPicturesType.SampleAlbum;
        /// <summary>
        /// The list that CurrentSortListIndex indexes into; after SetSortingType it is the tag
        /// list, so its count equals the number of offered images.
        /// </summary>
        private IList m_currentSortList = null;
        private int m_currentSortListIndex = 0;

        /// <summary>
        /// Whether page creation passes the album's file list so pages get filled; set per album
        /// type from the NotAutoFill feature flag.
        /// </summary>
        private bool m_automaticFillPages = true;
        /// <summary>
        /// Stays -1 until set; the DesiredPages getter lifts it to AlbumMinPages when read.
        /// </summary>
        private int m_desiredPages = -1;
        private int m_basePages = 24;
        private int m_recommendedPages = -1;

        /// <summary>
        /// Filter choices for template mode. The number list starts with -1 for the unfiltered
        /// entry, followed by the distinct picture counts in ascending order, and the string list
        /// holds the matching labels at the same indexes.
        /// </summary>
        private List<int> m_templateFilterNumList = new List<int>();
        private List<string> m_templateFilterStrList = new List<string>();
        private int m_currentFilterIndex = 0;

        /// <summary>
        /// Background colour components used when BackgroundIsColor is true; the public setters
        /// clamp them to 0..255, and the default is white.
        /// </summary>
        private int m_colorR = 255;
        private int m_colorG = 255;
        private int m_colorB = 255;
        private bool m_backgroundIsColor = true;
        private string m_backgroudFilePath = string.Empty;
        /// <summary>
        /// Parallel lists filled by Step 1, one entry per staged picture: its original path, its
        /// path in the album's pictures folder and a copied flag that Step 1 sets to true for each.
        /// </summary>
        private List<string> m_sourcePictures = new List<string>();
        private List<string> m_destinationPictures = new List<string>();
        private List<bool> m_pictureWasCopied = new List<bool>();
        /// <summary>
        /// Creation progress: 0 when idle, 1 after Step 1's checks pass, 2 when Step 1 completes
        /// and 3 when Step 2 completes; Step 2 refuses to run below 2.
        /// </summary>
        private int m_currentProgress = 0;
        /// <summary>
        /// Starting design captured by Step 1, either an AlbumOrderData for sample and user modes
        /// or a template folder string for template modes; Step 2 branches on its runtime type.
        /// </summary>
        private object m_initialDesignElement = null;
        private string orderId = string.Empty;
        /// <summary>
        /// albumData is the album being built. lastOrderData is the application's album that was
        /// current before Step 1, put back on failure and after completion, and m_createdAlbum
        /// keeps the finished album for AbortCreation and CreatedAlbum.
        /// </summary>
        private AlbumCommonData albumData = null;
        private AlbumCommonData lastOrderData = null;
        private AlbumCommonData m_createdAlbum = null;
        /// <summary>
        /// Snapshot of the global file list taken in Step 1 before the list is replaced by the new
        /// album's pictures; Step 2's end and AbortCreation restore it.
        /// </summary>
        private ArrayList m_lastFilesFromAlbum = null;

        #endregion private data members

        #region public properties
        public string DefaultAlbumImagePath { get { return m_defaultAlbumImagePath; } }
        /// <summary>
        /// Returns the selected album type's background folder, or empty when no album is selected,
        /// it has no type data, the folder is empty, or the folder is the literal "None".
        /// </summary>
        public string DefaultAlbumBackground
        {
            get
            {
                if (CurrentPhysAlbum == null)
                    return string.Empty;

                if (CurrentPhysAlbum.AlbumTypeData == null)
                    return string.Empty;

                if (string.IsNullOrEmpty(CurrentPhysAlbum.AlbumTypeData.BackgroundFolder))
                    return string.Empty;

                if (CurrentPhysAlbum.AlbumTypeData.BackgroundFolder == "None")
                    return string.Empty;

                return CurrentPhysAlbum.AlbumTypeData.BackgroundFolder;
            }
        }
        public List<TemplateFileAlbumType> AllAlbums { get { return m_allAlbums; } }
        public List<TemplateFileAlbumType> PhysAlbums { get { return m_physAlbums; } }
        public FileTemplateSet CurrentFileTemplateSet { get { return m_fileTemplateSet; } }
        public TemplateFileAlbumType CurrentPhysAlbum { get { return m_currentPhysAlbum; } }
        public List<CmbAlbumCoversItem> CurrentAlbumCovers { get {return m_CurrentAlbumCovers;}}

        public CmbAlbumCoversItem CurrentCover { get { return m_currentCover; } }
        public AlbumPriceData CurrentAlbumPrice { get { return m_currentAlbumPrice; } }
        public string AlbumUserDescription
        {
            get { return m_albumUserDescription; }
            set
            {
                // A null assignment is stored as empty, which CanAdvanceToSecondStage then
                // rejects.
                if (value == null)
                    value = string.Empty;
                m_albumUserDescription = value;
            }
        }
        public bool HasAlbumCovers{get {return m_CurrentAlbumCovers.Count > 0;}}

        public string PreviewPictureLocation { get { return m_previewPictureLoation; } }
        public List<string> AlbumCategories { get { return m_albumCategories; } }
        public string CurrentCategory { get { return m_currentCategory; } }

        private string m_SelectedAlbumTypeName = string.Empty;
        public string SelectedAlbumTypeame { get { return this.m_SelectedAlbumTypeName; } }
        private string m_AlbumSize = string.Empty;
        public string AlbumSize { get { return this.m_AlbumSize; } }

        public int AlbumMinPages { get { return m_albumMinPages; } }
        public int AlbumMaxPages { get { return m_albumMaxPages; } }
        /// <summary>
        /// Replaces a zero or negative stored increment, such as the 0 InitPageCount sets when no
        /// album is selected, with 1, so the modulo and division in
        /// UpdateRecommendedAlbumPageNumber get a positive divisor.
        /// </summary>
        public int AlbumPagesIncrement { get { return m_albumPagesIncrement > 0 ? m_albumPagesIncrement : 1; } }

        private string m_AlbumPages = string.Empty;
        public string AlbumPages { get { return this.m_AlbumPages; } }

        private string m_BasicPrice = string.Empty;
        public string BasicPrice { get { return this.m_BasicPrice; } }

        private string m_AdditionalPrice = string.Empty;
        public string AdditionalPrice { get { return this.m_AdditionalPrice; } }

        private string m_Description = string.Empty;
        public string Description { get { return this.m_Description; } }

        private string m_BasicPriceCaption = string.Empty;
        public string BasicPriceCaption { get { return this.m_BasicPriceCaption; } }

        private string m_AddPriceCaption = string.Empty;
        public string AddPriceCaption { get { return this.m_AddPriceCaption; } }

        private string m_AdditionalPricePages = string.Empty;
        public string AdditionalPricesPages { get { return this.m_AdditionalPricePages; } }

        private string m_BasicPricePages = string.Empty;
        public string BasicPricePages { get { return this.m_BasicPricePages; } }

        private string m_AddPricePage = string.Empty;
        public string AddPricePage { get { return this.m_AddPricePage; } }

        private string m_BasicPricePage = string.Empty;
        public string BasicPricePage { get { return this.m_BasicPricePage; } }

        /// <summary>
        /// First gate of the wizard. It needs a successful PrepareForNewAlbum (a non-empty default
        /// image path), a selected album type, a chosen cover whenever the type offers covers, and
        /// a non-empty description. Each failure records its reason with Tracer.SetLastError, and
        /// every later gate repeats these checks first.
        /// </summary>
        public bool CanAdvanceToSecondStage
        {
            get
            {
                if (string.IsNullOrEmpty(m_defaultAlbumImagePath))
                {
                    Tracer.SetLastError("PrepareForNewAlbum was not successful");
                    return false;
                }

                if (m_currentPhysAlbum == null)
                {
                    Tracer.SetLastError("No album type was set");
                    return false;
                }

                if (HasAlbumCovers)
                {
                    if(m_currentCover == null)
                    {
                        Tracer.SetLastError("No cover was set");
                        return false;
                    }                    
                }

                if (string.IsNullOrEmpty(m_albumUserDescription))
                {
                    Tracer.SetLastError("No description name was set for the album");
                    return false;
                }

                return true;
            }
        }

        public List<string> ImagesToAdd { get { return m_ImagesToAdd; } }

        /// <summary>
        /// Setting the expected image count immediately recomputes RecommendedPages. NumOfImages
        /// uses the larger of this and the real count, e.g. 3 added pictures with 40 declared gives
        /// 40.
        /// </summary>
        public int NumOfUserImages { get { return m_numOfUserImages; } set { m_numOfUserImages = value; UpdateRecommendedAlbumPageNumber(); } }

        public int NumOfImages
        {
            get
            {
                int max = Math.Max(this.ActualNumOfImages, m_numOfUserImages);

                return max;
            }
        }

        public int ActualNumOfImages
        {
            get
            {
                return m_ImagesToAdd.Count;
            }
        }

        /// <summary>
        /// Adds to the second-stage checks the need for at least one added or declared image; its
        /// error text comes from the localized text table.
        /// </summary>
        public bool CanAdvanceToThirdStage
        {
            get
            {
                if (!CanAdvanceToSecondStage)
                    return false;

                if (NumOfImages == 0)
                {
                    Tracer.SetLastError(ApplicationTexts.Global.Text(1100));
                    return false;
                }

                return true;
            }
        }

        public List<AlbumOrderData> SampleAlbums { get { return m_sampleAlbums; } }
        public List<AlbumOrderData> UserAlbums { get { return m_userAlbums; } }
        public List<string> TemplateImageLocations { get { return m_templateImageLocations; } }
        public List<string> TemplatePathLocations { get { return m_templatepathLocations; } }
        public List<int> TemplateImageCount { get { return m_templateImageCount; } }
        public List<string> CurrentSortImageLocation { get { return m_currentSortImageLocation; } }
        public SortPicturesType CurrentSortType { get { return m_currentsortType; } }
        public int SortTypeInt { get { return Convert.ToInt32(m_currentsortType); } }
        public int CurrentSortListIndex { get { return m_currentSortListIndex; } }

        public bool AutomaticFillPages { get { return m_automaticFillPages; } set { m_automaticFillPages = value; } }
        /// <summary>
        /// The setter clamps to AlbumMinPages..AlbumMaxPages, e.g. 150 with a maximum of 96 stores
        /// 96. The getter only raises values below the minimum and writes the raised value back, so
        /// the initial -1 reads as AlbumMinPages.
        /// </summary>
        public int DesiredPages { get { if (m_desiredPages < AlbumMinPages) m_desiredPages = AlbumMinPages; return m_desiredPages; } set { if (value < m_albumMinPages) value = m_albumMinPages; if (value > m_albumMaxPages) value = m_albumMaxPages; m_desiredPages = value; } }
        public int BasePages { get { return m_basePages; } }
        public int RecommendedPages { get { return m_recommendedPages; } }
        /// <summary>
        /// Reads the stored desired count directly, so with the initial -1 any recommendation of 0
        /// or more counts as a warning.
        /// </summary>
        public bool ShowWarning { get { return m_recommendedPages > m_desiredPages; } }

        public List<int> TemplateFilterNumList { get { return m_templateFilterNumList; } }
        public List<string> TemplateFilterStrList { get { return m_templateFilterStrList; } }
        public int CurrentFilterIndex { get { return m_currentFilterIndex; } }

        /// <summary>
        /// Also requires the selected design index to lie inside the current design list;
        /// m_currentSortList is read without a null check here, so it relies on SetSortingType
        /// having run.
        /// </summary>
        public bool CanAdvanceToForthStage
        {
            get
            {
                if (!CanAdvanceToThirdStage)
                    return false;

                if (m_currentSortListIndex < 0 || m_currentSortListIndex >= m_currentSortList.Count)
                {
                    Tracer.SetLastError("Template or selected index " + m_currentSortListIndex + " is out of range");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Template modes get the background stage; sample and user modes duplicate an existing
        /// order in Step 2 and apply no background.
        /// </summary>
        public bool NeedsFourthStage
        {
            get
            {
                if (m_currentsortType == NewAlbumControl.SortPicturesType.Template_Adjust ||
                    m_currentsortType == NewAlbumControl.SortPicturesType.Template_Show
                    )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Out-of-range values are clamped rather than rejected, e.g. 300 becomes 255 and -5
        /// becomes 0.
        /// </summary>
        public int ColorR { get { return m_colorR; } set { if (value < 0) value = 0; if (value > 255) value = 255; m_colorR = value; } }
        public int ColorG { get { return m_colorG; } set { if (value < 0) value = 0; if (value > 255) value = 255; m_colorG = value; } }
        public int ColorB { get { return m_colorB; } set { if (value < 0) value = 0; if (value > 255) value = 255; m_colorB = value; } }
        public bool BackgroundIsColor { get { return m_backgroundIsColor; } set { m_backgroundIsColor = value; } }
        public string BackgroundFilePath { get { return m_backgroudFilePath; } set { m_backgroudFilePath = value; } }

        /// <summary>
        /// Final gate before Step 1. Beyond the earlier checks, it needs real pictures in
        /// ImagesToAdd (a declared NumOfUserImages alone is not enough), and in template modes with
        /// an image background it needs a background file path.
        /// </summary>
        public bool CanCreateNewAlbum
        {
            get
            {
                if (!CanAdvanceToForthStage)
                    return false;

                if (ActualNumOfImages == 0)
                {
                    Tracer.SetLastError("No user images added to the album");
                    return false;
                }
                if (NeedsFourthStage)
                {
                    if (!m_backgroundIsColor)
                    {
                        if (string.IsNullOrEmpty(m_backgroudFilePath))
                        {
                            Tracer.SetLastError("No background file was set");
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public List<string> SourcePictures { get { return m_sourcePictures; } }
        public List<string> DestinationPictures { get { return m_destinationPictures; } }
        public List<bool> PictureWasCopied { get { return m_pictureWasCopied; } }
        #endregion public properties

        #region public methods
        #region PrepareForNewAlbum

        /// <summary>
        /// Loads the data the wizard starts from and selects the first category, which in turn
        /// selects the first album type and its default design. It returns false only when the
        /// album IO is missing, with the reason left in Tracer.
        /// </summary>
        public bool PrepareForNewAlbum()
        {
            m_isPreparingForNewAlbum = true;

            if (ObdeVan.ObdeVan.Config.AlbumIO == null)
            {
                Tracer.SetLastError("ObdeVan was not fully init");
                return false;
            }

            //Clear current orders
            m_currentProgress = 0;

            //Init album controls
            ObdeVan.ObdeVan.Config.AlbumIO.ReadOrdersFromDisk(m_existingOrders, true, true, false);
            // CanAdvanceToSecondStage treats an empty value of this path as a sign that
            // preparation did not finish.
            m_defaultAlbumImagePath = Path.Combine(ObdeVan.ObdeVan.Config.CommonData.ResourcesFolder, "DefaultAlbum.jpg");

            //Get the list of album types used by the sample albums, so we won't list unnecessary albums
            string[] SampleAlbumsTypes = null;
            SampleAlbumsTypes = GetSampleAlbumsTypes();
            // Sorted so that the Array.BinarySearch below can look names up; a negative search
            // result means the name is absent.
            Array.Sort(SampleAlbumsTypes, new System.Collections.CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture));

            //Init album collections
            m_physAlbums.Clear();
            m_allAlbums.Clear();
            foreach (TemplateFileAlbumType templateFileAlbumType in ObdeVan.ObdeVan.Config.CommonData.PhysAlbums)
            {
                if (AlbumMaker.Utils.GeneralUtils.ValidatePhysicalAlbum(templateFileAlbumType.AlbumTypeData,ObdeVan.ObdeVan.Config.CommonData))
                {
                    // Album types flagged HideTemplateSetsFormEndUser are listed only when their
                    // template set name appears among the names returned by GetSampleAlbumsTypes.
                    // Every other type that passes validation is kept.
                    if ((templateFileAlbumType.AlbumTypeData.Features & AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser) != 0)
                    {
                        int index = Array.BinarySearch<string>(SampleAlbumsTypes, templateFileAlbumType.AlbumTypeData.TemplateSetName);
                        if (index < 0)
                            continue;
                    }
                    m_allAlbums.Add(templateFileAlbumType);
                }
            }
            m_albumCategories.Clear();
            // Entry 0 is a fixed localized label that SetCategoryByIndex treats as matching every
            // album. The rest are distinct non-empty categories in order of first appearance, e.g.
            // albums in categories A, B, A and none give [label, A, B].
            m_albumCategories.Add(ApplicationTexts.Global.Text(102));
            for (int index = 0; index < m_allAlbums.Count; index++)
            {
                string category = m_allAlbums[index].AlbumTypeData.Category;
                if (!string.IsNullOrEmpty(category))
                {
                    if (m_albumCategories.IndexOf(category) == -1)
                    {
                        m_albumCategories.Add(category);
                    }
                }
            }

            // A default description, so the second-stage check passes unless the user clears it.
            m_albumUserDescription = "My Family Album";

            SetCategoryByIndex(0);//Sorted by All

            m_isPreparingForNewAlbum = false;
            return true;
        }
        #endregion PrepareForNewAlbum

        #region SetCategoryByName, SetCategoryByIndex
        /// <summary>
        /// An empty name falls back to entry 0; names are matched exactly and case-sensitively
        /// through List.IndexOf.
        /// </summary>
        public bool SetCategoryByName(string categoryName)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                if (m_albumCategories.Count > 0)
                    categoryName = m_albumCategories[0];
            }

            int index = m_albumCategories.IndexOf(categoryName);
            if (index == -1)
            {
                Tracer.SetLastError("SetCategoriesByName: " + categoryName + " not found");
                return false;
            }

            return SetCategoryByIndex(index);
        }
        /// <summary>
        /// Rebuilds PhysAlbums for the chosen category. keepCurrentAlbumType starts true and turns
        /// false when the selected album is found in the rebuilt list. If it stays true, the
        /// selection is cleared and the first listed album is selected, so switching to a category
        /// that still contains the current album keeps that album.
        /// </summary>
        public bool SetCategoryByIndex(int index)
        {
            if (index < 0 ||
                index >= m_albumCategories.Count)
            {
                Tracer.SetLastError("SetCategoriesByIndex: index " + index + " is out of range");
                return false;
            }

            m_currentCategory = m_albumCategories[index];

            bool keepCurrentAlbumType = true;

            m_physAlbums.Clear();
            for (int index2 = 0; index2 < m_allAlbums.Count; index2++)
            {
                TemplateFileAlbumType t = m_allAlbums[index2];
                bool inCategory = false;

                // Index 0 or an empty category name lists every album.
                if (index == 0 || m_currentCategory == string.Empty)
                {
                    inCategory = true;
                }
                else
                {
                    if (m_allAlbums[index2].AlbumTypeData.Category == m_currentCategory)
                        inCategory = true;
                }

                if (inCategory)
                {
                    m_physAlbums.Add(t);
                    if (t == m_currentPhysAlbum)
                        keepCurrentAlbumType = false;
                }
            }

            if (keepCurrentAlbumType)
            {
                ZeroCurrentAlbum();
                if (this.PhysAlbums.Count > 0)
                    this.SetAlbumTypeByIndex(0);
            }

            return true;
        }
        #endregion SetCategoryByName, SetCategoryByIndex

        #region SetAlbumTypeByName, SetAlbumTypeByIndex
        /// <summary>
        /// Clears the current selection before searching, so a name that is not found leaves no
        /// album selected; the first album whose type name matches exactly is chosen.
        /// </summary>
        public bool SetAlbumTypeByName(string albumName)
        {
            ZeroCurrentAlbum();

            int index = -1;
            for (int index2 = 0; index2 < m_physAlbums.Count; index2++)
            {
                if (m_physAlbums[index2].AlbumTypeData.Name == albumName)
                {
                    index = index2;
                    break;
                }
            }

            if (index > -1)
            {
                return SetAlbumTypeByIndex(index);
            }
            else
            {
                Tracer.SetLastError("SetAlbumTypeByName - " + albumName + " not found");
                return false;
            }
        }
        /// <summary>
        /// Selects the album type and loads its template set only; unlike SetAlbumTypeByIndex, it
        /// derives no prices, covers, design lists or page limits.
        /// </summary>
        public bool SetAlbumTypeByIndexA(int index)
        {
            ZeroCurrentAlbum();
            if (index < 0 ||
                index >= m_physAlbums.Count)
            {
                Tracer.SetLastError("SetAlbumTypeByInt - Index " + index + " out of range");
                return false;
            }

            m_currentPhysAlbum = m_physAlbums[index];
            m_fileTemplateSet = new FileTemplateSet();
            if (!m_fileTemplateSet.ReadTemplateSet(ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, m_currentPhysAlbum.AlbumTypeData.TemplateSetName))
            {
                Tracer.SetLastError("Could not ReadTemplateSet");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Full album selection pipeline, whose order matters. The template set must load before
        /// covers and middle templates are searched, and BuildAlbumTypePropertiesText sets the
        /// price record that InitPageCount reads later. The sample and user lists must be filled
        /// before the sort type is chosen.
        /// </summary>
        public bool SetAlbumTypeByIndex(int index)
        {
            ZeroCurrentAlbum();
            if (index < 0 ||
                index >= m_physAlbums.Count)
            {
                Tracer.SetLastError("SetAlbumTypeByInt - Index " + index + " out of range");
                return false;
            }

            m_currentPhysAlbum = m_physAlbums[index];
            m_fileTemplateSet = new FileTemplateSet();
            if (!m_fileTemplateSet.ReadTemplateSet(ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, m_currentPhysAlbum.AlbumTypeData.TemplateSetName))
            {
                Tracer.SetLastError("Could not ReadTemplateSet");
                return false;
            }

            TelbeLia.Objects.AlbumPriceData data = OrderPriceData.GetAlbumPriceData(
                    ObdeVan.ObdeVan.Config.CommonData.Prices,
                    m_currentPhysAlbum.AlbumTypeData.Name,
                    ObdeVan.ObdeVan.Config.CommonData.CustomerData.Number);

            // Without customer price data the add count is 1 and the basic count is the type's
            // minimum. With it, a zero add count becomes 1 and a basic count below the minimum is
            // raised, e.g. BasicPageCount 20 with MinPageCount 24 gives 24.
            if (data == null)
            {
                m_addPageCount = 1;
                m_basicPageCount = m_currentPhysAlbum.AlbumTypeData.MinPageCount;
            }
            else
            {
                m_addPageCount = data.AddPageCount == 0 ? 1 : data.AddPageCount;
                if (data.BasicPageCount >= m_currentPhysAlbum.AlbumTypeData.MinPageCount)
                {
                    m_basicPageCount = data.BasicPageCount;
                }
                else if (data.BasicPageCount < m_currentPhysAlbum.AlbumTypeData.MinPageCount)
                {
                    m_basicPageCount = m_currentPhysAlbum.AlbumTypeData.MinPageCount;
                }

            }

            m_HideTemplateSets = m_currentPhysAlbum.AlbumTypeData.HideTemplateSets;
            m_previewPictureLoation = m_defaultAlbumImagePath;
            // Uses the first configured preview picture, falling back to the default album image.
            if (m_currentPhysAlbum.AlbumTypeData.PreviewPictures.Count > 0)
                m_previewPictureLoation = ((PreviewPictureData)m_currentPhysAlbum.AlbumTypeData.PreviewPictures[0]).PictureFullPath;

            BuildAlbumTypePropertiesText();

            BuildAlbumTypeCoversView();
            // Preselects the first cover so the second-stage cover check can pass without user
            // action.
            if (HasAlbumCovers)
                SelectAlbumCoverByIndex(0);

            m_sampleAlbums.Clear();
            m_userAlbums.Clear();
            // Splits the stored orders of this physical album by their SampleAlbum flag; orders of
            // other album types are ignored.
            for (int index2 = 0; index2 < m_existingOrders.Count; index2++)
            {
                AlbumOrderData albumOrderData = (AlbumOrderData)m_existingOrders[index2];
                if (albumOrderData.PhysicalAlbumName == m_currentPhysAlbum.AlbumTypeData.Name)
                {
                    if (albumOrderData.SampleAlbum)
                        m_sampleAlbums.Add(albumOrderData);
                    else
                        m_userAlbums.Add(albumOrderData);
                }
            }

            m_templateImageLocations.Clear();
            m_templatepathLocations.Clear();
            m_templateImageCount.Clear();
            m_templateAlbumStructure.Clear();
            m_templateFilterNumList.Clear();
            m_templateFilterStrList.Clear();

#region init default middle
            string sampleFileName = string.Empty;
            ArrayList defaultMiddleDirs = new ArrayList();
            // Each matching middle template folder becomes one design entry. The folder's own
            // sample image is preferred, the application's default sample image is used otherwise,
            // and the folder is skipped if neither file exists.
            if (AlbumMaker.Utils.GeneralUtils.FindMatchingTemplates(m_fileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, AlbumPageType.Middle, defaultMiddleDirs, false))
            {
                for (int index2 = 0; index2 < defaultMiddleDirs.Count; index2++)
                {
                    string stripDirLocation = (string)defaultMiddleDirs[index2];
                    if (!File.Exists(sampleFileName = Path.Combine(stripDirLocation, AlbumMaker.Utils.GeneralUtils.SAMPLE_FILE_NAME)))
                    {
                        sampleFileName = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
                    }

                    if (File.Exists(sampleFileName))
                    {
                        try
                        {
                            Dictionary<AlbumPageType, string> templateList = null;
                            string templateFile = AlbumMaker.NewAlbumDlg.GetTemplateFilePath(stripDirLocation);
                            templateList = this.BuildAlbumStructure(m_currentPhysAlbum.AlbumTypeData, m_fileTemplateSet.TemplateSet, stripDirLocation);
                            int PicturesCount = GetTemplatePicturesCount(templateFile);
                            // Templates whose picture count is zero or negative are left out, so
                            // the four template lists hold only usable templates at matching
                            // indexes.
                            if (PicturesCount > 0)
                            {
                                if (m_templateFilterNumList.IndexOf(PicturesCount) == -1)
                                {
                                    m_templateFilterNumList.Add(PicturesCount);
                                }

                                m_templateAlbumStructure.Add(templateList);
                                m_templateImageCount.Add(PicturesCount);
                                m_templateImageLocations.Add(sampleFileName);
                                m_templatepathLocations.Add(stripDirLocation);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading one template skips just that template; the
                            // exception text is not traced.
                            string message = ex.Message;
                        }

                    }
                }
            }
#endregion init default middle
            // Sorting first and then inserting -1 keeps the unfiltered entry at index 0, e.g.
            // counts found as 4, 2, 6 give [-1, 2, 4, 6]; labels are then built for the indexes
            // from 1 on.
            m_templateFilterNumList.Sort();
            m_templateFilterNumList.Insert(0, -1);

            m_templateFilterStrList.Add(ApplicationTexts.Global.Text(12000));
            for (int index2 = 1; index2 < m_templateFilterNumList.Count; index2++)
            {
                m_templateFilterStrList.Add(ApplicationTexts.Global.Text(12001) + " " + m_templateFilterNumList[index2] + " " + ApplicationTexts.Global.Text(12002));
            }

            // Bitmask check: automatic filling is on unless the NotAutoFill feature bit is set.
            if ((m_currentPhysAlbum.AlbumTypeData.Features & TelbeLia.Objects.AlbumTypeData.AlbumTypeFeatures.NotAutoFill) == 0)
            {
                m_automaticFillPages = true;
            }
            else
            {
                m_automaticFillPages = false;
            }

            // Keeps the previously chosen sort mode across album switches, then applies fallbacks.
            // Hidden template sets force sample mode, no sample orders move sample mode to user
            // mode, and no user orders move user mode to template adjust. E.g. a previous mode of
            // 0 with no samples and no user orders ends at 2.
            int SortTypeListIndex = (int)m_currentsortType;
            if (SortTypeListIndex > 3)
                SortTypeListIndex = 0;

            if (m_currentPhysAlbum.AlbumTypeData.HideTemplateSets)
            {
                SortTypeListIndex = 0;
            }

            if (m_sampleAlbums.Count == 0 && SortTypeListIndex == 0)
            {
                SortTypeListIndex = 1;
            }
            if (m_userAlbums.Count == 0 && SortTypeListIndex == 1)
            {
                SortTypeListIndex = 2;
            }
            // If the chosen mode is rejected, modes 0 and 1 retry with 2 and modes 2 and 3 retry
            // with 0; a second rejection fails the whole selection.
            if (!SetSortingType(SortTypeListIndex))
            {
                if (SortTypeListIndex < 2)
                {
                    SortTypeListIndex = 2;
                }
                else
                {
                    SortTypeListIndex = 0;
                }
                if (!SetSortingType(SortTypeListIndex))
                    return false;
            }

            // Runs last, after BuildAlbumTypePropertiesText has set the price record and the page
            // limits that this recomputes.
            this.InitPageCount();
            return true;
        }

        /// <summary>
        /// Derives the page increment and the base, minimum and maximum page counts of the selected
        /// album, then aligns them to the binding. With no album all four become 0, which the
        /// AlbumPagesIncrement getter turns into 1.
        /// </summary>
        private void InitPageCount()
        {
            if (this.CurrentPhysAlbum != null)
            {
                if (CurrentAlbumPrice == null)
                {
                    m_albumPagesIncrement = this.CurrentPhysAlbum.AlbumTypeData.PrintData.PageNumPerSheet;
                    m_basePages = this.CurrentPhysAlbum.AlbumTypeData.MinPageCount;
                    m_albumMinPages = this.CurrentPhysAlbum.AlbumTypeData.MinPageCount;
                    m_albumMaxPages = this.CurrentPhysAlbum.AlbumTypeData.MaxPageCount;
                }
                else
                {
                    // With a price record, the add-page count sets the step; for saddle-stitched
                    // products, a step that is not a multiple of 4 is replaced by the sheet's page
                    // count before the rounding below.
                    m_albumPagesIncrement = Math.Max(this.CurrentAlbumPrice.AddPageCount, 1);
                    if (CurrentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch ||
                        this.CurrentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.VerticalSaddleStitch)
                    {
                        if (m_albumPagesIncrement % 4 != 0)
                        {
                            m_albumPagesIncrement = this.CurrentPhysAlbum.AlbumTypeData.PrintData.PageNumPerSheet;
                        }
                    }

                    m_basePages = Math.Max(this.CurrentAlbumPrice.BasicPageCount, this.CurrentPhysAlbum.AlbumTypeData.MinPageCount);
                    m_albumMinPages = this.CurrentPhysAlbum.AlbumTypeData.MinPageCount;
                    m_albumMaxPages = this.CurrentPhysAlbum.AlbumTypeData.MaxPageCount;
                }
                // Saddle stitch rounds the step up to a multiple of 4 and, unless it is exactly 4,
                // to a multiple of 8, e.g. 6 becomes 8 and 12 becomes 16. Base and minimum pages
                // are then rounded up to the step and the maximum down, e.g. step 8 turns base 20
                // into 24 and maximum 100 into 96.
                if (CurrentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch ||
                    CurrentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.VerticalSaddleStitch)
                {
                    if (m_albumPagesIncrement % 4 != 0)
                    {
                        m_albumPagesIncrement = ((m_albumPagesIncrement / 4) + 1) * 4;
                    }
                    if (m_albumPagesIncrement != 4)
                    {
                        if ((m_albumPagesIncrement / 4) % 2 != 0)
                        {
                            m_albumPagesIncrement = ((m_albumPagesIncrement / 4) / 2 + 1) * 2 * 4;
                        }
                    }

                    if ((m_basePages % m_albumPagesIncrement) != 0)
                    {
                        m_basePages = ((m_basePages / m_albumPagesIncrement) + 1) * m_albumPagesIncrement;
                    }

                    if ((m_albumMinPages % m_albumPagesIncrement) != 0)
                    {
                        m_albumMinPages = ((m_albumMinPages / m_albumPagesIncrement) + 1) * m_albumPagesIncrement;
                    }

                    if ((m_albumMaxPages % m_albumPagesIncrement) != 0)
                    {
                        m_albumMaxPages = (m_albumMaxPages / m_albumPagesIncrement) * m_albumPagesIncrement;
                    }
                }
                else
                {
                    // Spread binding keeps counts even: step and base are rounded up (3 to 4, 25
                    // to 26), while minimum and maximum are rounded down (25 to 24). Other
                    // bindings keep their values.
                    if (this.CurrentPhysAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                    {
                        m_albumPagesIncrement = m_albumPagesIncrement % 2 != 0 ? (m_albumPagesIncrement / 2 + 1) * 2 : m_albumPagesIncrement;
                        m_basePages = m_basePages % 2 != 0 ? (m_basePages / 2 + 1) * 2 : m_basePages;
                        m_albumMinPages = m_albumMinPages % 2 != 0 ? (m_albumMinPages / 2) * 2 : m_albumMinPages;
                        m_albumMaxPages = m_albumMaxPages % 2 != 0 ? (m_albumMaxPages / 2) * 2 : m_albumMaxPages;
                    }
                    else
                    {
                    }
                }
            }
            else
            {
                m_albumPagesIncrement = 0;
                m_basePages = 0;
                m_albumMinPages = 0;
                m_albumMaxPages = 0;
            }

        }
        /// <summary>
        /// Returns the distinct physical album names of stored sample orders, reading the orders
        /// from disk first if the list is null.
        /// </summary>
        private string[] GetSampleAlbumsTypes()
        {
            //Init list
            List<string> list = new List<string>();

            if (m_existingOrders == null)
            {
                new AlbumMaker.AlbumMakerIO(ObdeVan.ObdeVan.Config.CommonData).ReadOrdersFromDisk(m_existingOrders = new ArrayList(), true, true, false);
            }

            foreach (AlbumOrderData data in this.m_existingOrders)
            {
                if (data.SampleAlbum)
                {
                    if (!list.Contains(data.PhysicalAlbumName))
                    {
                        list.Add(data.PhysicalAlbumName);
                    }
                }
            }

            return list.ToArray();
        }
        /// <summary>
        /// Resets everything derived from the selected album type: display texts, selection,
        /// template set, covers, price record and cover data, with the page limits back to their
        /// initial values. Design lists, page increment and base pages are left as they are.
        /// </summary>
        private void ZeroCurrentAlbum()
        {
            m_AdditionalPrice = string.Empty;
            m_AdditionalPricePages = string.Empty;
            m_AddPriceCaption = string.Empty;
            m_AddPricePage = string.Empty;
            m_AlbumPages = string.Empty;
            m_AlbumSize = string.Empty;
            m_BasicPrice = string.Empty;
            m_BasicPriceCaption = string.Empty;
            m_BasicPricePage = string.Empty;
            m_BasicPricePages = string.Empty;
            m_currentPhysAlbum = null;
            m_Description = string.Empty;
            m_fileTemplateSet = null;
            m_previewPictureLoation = string.Empty;
            m_SelectedAlbumTypeName = string.Empty;
            m_albumMinPages = 1;
            m_albumMaxPages = 123;
            m_HideTemplateSets = false;

            m_CurrentAlbumCovers.Clear();
            m_currentCover = null;
            m_currentAlbumPrice = null;
            m_coverData = null;
        }
        /// <summary>
        /// Fills the display texts of the selected album: size, page range, prices and description.
        /// It also stores the price record and a first page increment that InitPageCount refines.
        /// </summary>
        private void BuildAlbumTypePropertiesText()
        {
            // When the binding method's numeric value is 0, the shown width is half the stored
            // Width.
            double albumWidth = (int)this.m_currentPhysAlbum.AlbumTypeData.BindingMethod == 0 ? (double)this.m_currentPhysAlbum.AlbumTypeData.Width / 2d : (double)this.m_currentPhysAlbum.AlbumTypeData.Width;
            double albumHeight = (double)this.m_currentPhysAlbum.AlbumTypeData.Height;
            // For inch display the stored sizes are divided by 2.54, e.g. 30 by 20 becomes
            // 11.81x7.87 after rounding to two decimals.
            if (ObdeVan.ObdeVan.Config.CommonData.ConfigData.Unit == UnitTypes.Inch)
            {
                albumWidth /= 2.54;
                albumHeight /= 2.54;
            }
            string unitName = ApplicationTexts.Global.Text(ObdeVan.ObdeVan.Config.CommonData.ConfigData.Unit == UnitTypes.Cm ? 80 : 81);
            this.m_AlbumSize = Math.Round(albumWidth, 2) + "x" + Math.Round(albumHeight, 2) + " " + unitName;
            TelbeLia.Objects.AlbumPriceData priceData = OrderPriceData.GetAlbumPriceData(ObdeVan.ObdeVan.Config.CommonData.Prices, m_currentPhysAlbum.AlbumTypeData.Name, ObdeVan.ObdeVan.Config.CommonData.CustomerData.Number);
            // If no customer-specific price is found, the first general album price with the same
            // album type name is used.
            if (priceData == null)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.Prices != null)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices != null)
                    {
                        for (int index = 0; index < ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices.Count; index++)
                        {
                            TelbeLia.Objects.AlbumPriceData data = (TelbeLia.Objects.AlbumPriceData)ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices[index];
                            if (data.Name == this.m_currentPhysAlbum.AlbumTypeData.Name)
                            {
                                priceData = data;
                                break;
                            }
                        }
                    }
                }
            }

            // Prices are shown only when a price record exists and the local configuration does
            // not hide prices; the record itself is stored even when prices are hidden.
            bool isShowPrice = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.HidePrice ? false : priceData != null;
            this.m_albumPagesIncrement = 1;
            if (priceData != null)
            {
                this.m_currentAlbumPrice = priceData;
                if(priceData.AddPageCount>0)
                    this.m_albumPagesIncrement = priceData.AddPageCount;
            }
            
            // Page range text such as "24 - 100", taken from the album type rather than the price
            // record.
            this.m_AlbumPages = m_currentPhysAlbum.AlbumTypeData.MinPageCount + " - " + m_currentPhysAlbum.AlbumTypeData.MaxPageCount;
            this.m_albumMinPages = m_currentPhysAlbum.AlbumTypeData.MinPageCount;
            this.m_albumMaxPages = m_currentPhysAlbum.AlbumTypeData.MaxPageCount;
            
            if (isShowPrice)
            {
                this.m_BasicPrice = ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(priceData.BasicPrice) + " " + ApplicationTexts.Global.Text(10532);
                this.m_AdditionalPrice = ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(priceData.AddPrice);
                // The suffix always appended to the basic price is added to the additional price
                // only when that price is above zero.
                if (priceData.AddPrice > 0.0)
                    this.m_AdditionalPrice = this.m_AdditionalPrice + " " + ApplicationTexts.Global.Text(10532);

                string additionalPricesPages = ApplicationTexts.Global.Text(419);/*Pages*/
                this.m_BasicPricePages = string.Concat(new object[] { priceData.BasicPageCount, " ", additionalPricesPages });
                this.m_AdditionalPricePages = string.Concat(new object[] { priceData.AddPageCount, " ", additionalPricesPages });
            }
            m_Description = m_currentPhysAlbum.AlbumTypeData.Description.Trim();
        }
        /// <summary>
        /// Builds the selectable covers in a fixed order. Spread-cover template folders come first,
        /// then spiral-cover template folders (both only for album types with an editable cover),
        /// then the type's physical covers labelled with material and colour.
        /// </summary>
        private void BuildAlbumTypeCoversView()
        {
            if (this.m_currentPhysAlbum.AlbumTypeData.EditableCover)
            {
                ArrayList selectedDirs = new ArrayList();
                if (GeneralUtils.FindMatchingSpreadCovers(this.m_fileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, selectedDirs, false, this.m_currentPhysAlbum.AlbumTypeData))
                {
                    // A single match is passed -1 as its number. Several matches are numbered by
                    // their 1-based position in the whole cover list, so spiral covers continue
                    // after spread ones, e.g. two spread and two spiral folders get 1, 2, 3, 4.
                    if (selectedDirs.Count == 1)
                    {
                        this.m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(this.m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName((string)selectedDirs[0]), (string)selectedDirs[0], -1));
                    }
                    else
                    {
                        foreach (string dir in selectedDirs)
                        {
                            this.m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(this.m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName(dir), dir, this.m_CurrentAlbumCovers.Count + 1));
                        }
                    }
                }

                ArrayList spiralCoversDir = new ArrayList();
                if(GeneralUtils.FindMatchingTemplates(this.m_fileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, AlbumPageType.SpiralCover, spiralCoversDir, false, true))
                {
                    if (spiralCoversDir.Count == 1)
                    {
                        this.m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(this.m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName((string)spiralCoversDir[0]), (string)spiralCoversDir[0], -1));
                    }
                    else
                    {
                        foreach (string dir in spiralCoversDir)
                        {
                            this.m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(this.m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName(dir), dir, this.m_CurrentAlbumCovers.Count + 1));
                        }
                    }
                }
            }

            foreach (AlbumCoverData albumCoverData in this.m_currentPhysAlbum.AlbumTypeData.AlbumCovers)
            {
                this.m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(this.m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, string.Format("{0}: {1}, {2}", ApplicationTexts.Global.Text(530), albumCoverData.Material, albumCoverData.Color), albumCoverData));
            }
        }

        #endregion SetAlbumTypeByName, SetAlbumTypeByIndex

        #region SelectAlbumCoverByIndex
        /// <summary>
        /// Stores the cover and copies its CoverData into m_coverData. BuildAlbumStructure uses
        /// that data as the cover template folder when it is a string, and Step 2 treats an
        /// AlbumCoverData as a physical cover.
        /// </summary>
        public bool SelectAlbumCoverByIndex(int index)
        {
            if (index < 0 ||
                index >= this.m_CurrentAlbumCovers.Count)
            {
                Tracer.SetLastError("SelectAlbumCoverByIndex - Index " + index + " out of range");
                return false;
            }

            m_currentCover = m_CurrentAlbumCovers[index];
            m_coverData = m_currentCover.CoverData;
            return true;
        }
        #endregion SelectAlbumCoverByIndex

        #region AddExistingOrderView
        /// <summary>
        /// Checks whether the order has a middle page and, if so, resolves a sample image path the
        /// way SetSortingType does: the first page whose sample file exists, or else the
        /// application's default sample image.
        /// </summary>
        private void AddExistingOrderView(AlbumOrderData albumOrderData)
        {
            bool isMiddlePressent = false;
            for (int index = 0; index < albumOrderData.Pages.Count; index++)
            {
                if (isMiddlePressent = (((AlbumOrderData.AlbumPage)albumOrderData.Pages[index]).PageType == AlbumPageType.Middle))
                {
                    break;
                }
            }
            if (isMiddlePressent)
            {
                string samplePath = string.Empty;
                for (int index = 0; index < albumOrderData.Pages.Count; index++)
                {
                    if (File.Exists(samplePath = GeneralUtils.GetSamplePath(albumOrderData, ObdeVan.ObdeVan.Config.CommonData, index)))
                    {
                        break;
                    }
                }
                if (!File.Exists(samplePath))
                {
                    samplePath = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
                }

                if (File.Exists(samplePath))
                {
                }
            }
        }
        #endregion AddExistingOrderView

        #region SetSortingType, SetSortSelectedIndex
        /// <summary>
        /// Switches the source of starting designs, rebuilds the offered images and tags, then
        /// selects the first one. It returns false when the value has no enum member; an empty
        /// design list still returns true, and SetSortSelectedIndex reports the failed index-0
        /// selection.
        /// </summary>
        public bool SetSortingType(int sortType)
        {
            // Rejects ints with no enum member, e.g. 4, before the cast.
            if (!Enum.IsDefined(typeof(SortPicturesType), sortType))
            {
                Tracer.SetLastError("SetSortType: " + sortType + " is not defined");
                return false;
            }

            SortPicturesType currentType = SortPicturesType.SampleAlbum;
            try
            {
                currentType = (SortPicturesType)sortType;
            }
            catch (Exception ex)
            {
                Tracer.SetLastError("SetSortType (on convert) " + ex.ToString());
                return false;
            }

            m_currentsortType = currentType;

            // Both offered lists are cleared first so that images of the previous mode never stay
            // mixed in.
            m_currentSortImageLocation.Clear();
            m_currentSortImageTag.Clear();
            if (m_currentsortType == SortPicturesType.SampleAlbum || m_currentsortType == SortPicturesType.UserAlbum)
            {
                if (m_currentsortType == SortPicturesType.SampleAlbum)
                    m_currentSortList = m_sampleAlbums;
                else
                    m_currentSortList = m_userAlbums;

                // Only orders with at least one middle page and an available sample image are
                // offered, so the offered list can be shorter than m_sampleAlbums or m_userAlbums.
                for (int index = 0; index < m_currentSortList.Count; index++)
                {
                    AlbumOrderData albumOrderData = (AlbumOrderData)m_currentSortList[index];
                    bool isMiddlePressent = false;
                    for (int index2 = 0; index2 < albumOrderData.Pages.Count; index2++)
                    {
                        if (isMiddlePressent = (((AlbumOrderData.AlbumPage)albumOrderData.Pages[index2]).PageType == AlbumPageType.Middle))
                        {
                            break;
                        }
                    }
                    if (isMiddlePressent)
                    {
                        string samplePath = string.Empty;
                        for (int index2 = 0; index2 < albumOrderData.Pages.Count; index2++)
                        {
                            if (File.Exists(samplePath = GeneralUtils.GetSamplePath(albumOrderData, ObdeVan.ObdeVan.Config.CommonData, index2)))
                            {
                                break;
                            }
                        }
                        if (!File.Exists(samplePath))
                        {
                            samplePath = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
                        }

                        if (File.Exists(samplePath))
                        {
                            m_currentSortImageLocation.Add(samplePath);
                            m_currentSortImageTag.Add(albumOrderData);
                        }
                    }
                }
                // From here on, indexes refer to the offered images, not to the order lists.
                m_currentSortList = m_currentSortImageTag;
            }
            else
            {
                // Template modes rebuild from the template lists with the current filter index.
                UpdateImagesFromTemplateList();
            }
            // Selecting index 0 triggers the page recommendation; with no offered designs the
            // selection fails and the previous index stays.
            SetSortSelectedIndex(0);

            return true;
        }
        /// <summary>
        /// Reports an out-of-range index only outside PrepareForNewAlbum.
        /// </summary>
        public bool SetSortSelectedIndex(int index)
        {
            return SetSortSelectedIndex(index, m_isPreparingForNewAlbum);
        }
        /// <summary>
        /// Validates the index against the current design list, stores it and recomputes
        /// RecommendedPages; an out-of-range index returns false and leaves the stored index
        /// unchanged.
        /// </summary>
        public bool SetSortSelectedIndex(int index, bool ignoreIndexError)
        {
            if (index < 0 ||
                index >= m_currentSortList.Count)
            {
                if (!ignoreIndexError)
                {
                    Tracer.SetLastError("SetSortSelectedIndex: index " + index + " is out of range");
                }
                return false;
            }

            m_currentSortListIndex = index;
            UpdateRecommendedAlbumPageNumber();

            return true;


        }
        #endregion SetSortingType, SetSortSelectedIndex

        #region UpdateRecomendedPageNumber
        /// <summary>
        /// Asks the native code for the number of picture elements, first by path alone. A negative
        /// answer triggers loading the template text into page memory, asking again with that
        /// memory and closing the page; a negative result means the count could not be read.
        /// </summary>
        private int GetTemplatePicturesCount(string temaplatePath)
        {
            int result = ObdeVan.XCode.GetNumOfPictureElementsEx(System.IntPtr.Zero, temaplatePath);
            if (result > -1)
                return result;

            if (File.Exists(temaplatePath))
            {
                TemplateFileSingle templateFileSingle = new TemplateFileSingle();
                if (templateFileSingle.ReadTemplateTextOnly(temaplatePath))
                {
                    result = ObdeVan.XCode.GetNumOfPictureElementsEx(templateFileSingle.GL_PageMem, temaplatePath);
                    templateFileSingle.ClosePage();
                }
            }
            return result;

        }

        /// <summary>
        /// Estimates how many pages the current image count needs with the selected design, rounds
        /// the estimate up to the page increment and clamps it between BasePages and AlbumMaxPages.
        /// Any exception, such as indexing an empty design list, sets the recommendation to
        /// AlbumMinPages.
        /// </summary>
        public void UpdateRecommendedAlbumPageNumber()
        {
            int recomendedPageNumber = 0;
            Tracer.Trace("UpdateRecommendedAlbumPageNumber: starting");
            try
            {
                if (m_currentsortType == SortPicturesType.SampleAlbum || m_currentsortType == SortPicturesType.UserAlbum)
                {
                    Tracer.Trace("UpdateRecommendedAlbumPageNumber: by sample album");
                    AlbumOrderData albumOrderData = (AlbumOrderData)m_currentSortList[m_currentSortListIndex];
                    recomendedPageNumber = GetRecomendedAlbumPageNumber(albumOrderData, NumOfImages);
                }
                else
                {
                    int tag = 0;
                    Tracer.Trace("UpdateRecommendedAlbumPageNumber: by template index " + tag);
                    // In template modes the tag is the index into the full template lists, not the
                    // position in the filtered list.
                    tag = (int)m_currentSortImageTag[m_currentSortListIndex];
                    Dictionary<AlbumPageType, string> templateFile = m_templateAlbumStructure[tag];
                    recomendedPageNumber = GetRecomendedAlbumPageNumber(templateFile, NumOfImages);
                }

                Tracer.Trace("UpdateRecommendedAlbumPageNumber: Result of recommended number is: " + recomendedPageNumber + ", AlbumPagesIncrement is " + AlbumPagesIncrement);
                // Rounds up to a whole increment, e.g. 13 with increment 4 becomes 16;
                // non-positive estimates skip the rounding and are lifted by the clamp below.
                if (recomendedPageNumber > 0)
                {
                    int divRes = recomendedPageNumber % (AlbumPagesIncrement);
                    Tracer.Trace("UpdateRecommendedAlbumPageNumber: divRes is " + divRes);
                    if (divRes != 0)
                    {
                        recomendedPageNumber = ((recomendedPageNumber / AlbumPagesIncrement) + 1) * AlbumPagesIncrement;
                    }
                }
                Tracer.Trace("UpdateRecommendedAlbumPageNumber: after divRes, recomendedPageNumber is " + recomendedPageNumber);

                // E.g. 16 with BasePages 24 and AlbumMaxPages 96 gives 24, and 120 would give 96.
                recomendedPageNumber = Math.Min(Math.Max(this.BasePages, recomendedPageNumber), this.AlbumMaxPages);

                Tracer.Trace("UpdateRecommendedAlbumPageNumber: final result: " + recomendedPageNumber + " (BasePages: " + this.BasePages + ", AlbumMaxPages: " + this.AlbumMaxPages + ")");
                this.m_recommendedPages = recomendedPageNumber;
            }
            catch (Exception ex2)
            {
                Tracer.Trace("UpdateRecommendedAlbumPageNumber: ERROR: " + ex2.ToString() + "\r\nSetting Recommended to minimum album pages (" + AlbumMinPages + ")");
                this.m_recommendedPages = AlbumMinPages;
            }
        }

        /// <summary>
        /// Template-based estimate: subtracts the pictures of every non-middle page template from
        /// the image count, divides the remainder by the middle template's pictures rounding half
        /// up, and doubles for spreads. E.g. 50 images with cover and first page taking 2 and 1 and
        /// a middle of 4 gives 47/4 = 11.75, plus 0.5 truncates to 12, and 24 for spreads. If
        /// everything fits outside the middle, the result is AlbumMinPages.
        /// </summary>
        private int GetRecomendedAlbumPageNumber(Dictionary<AlbumPageType, string> albumStructure, int picturesCount)
        {
            int midPageImageNum = -1;
            Dictionary<AlbumPageType, string>.Enumerator enumerator = albumStructure.GetEnumerator();
            Tracer.Trace("starting recommended pages (By structure). current album images: " + picturesCount);
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key != AlbumPageType.Middle)
                {
                    if (!string.IsNullOrEmpty(enumerator.Current.Value))
                    {
                        int templatePictures = GetTemplatePicturesCount(enumerator.Current.Value);
                        Tracer.Trace("recommended pages: page " + picturesCount + " - found " + templatePictures + " images");
                        picturesCount -= templatePictures;
                        Tracer.Trace("recommended pages: total pages - " + picturesCount);
                    }
                }
            }
            Tracer.Trace("after non middle, remained " + picturesCount);

            int result = -1;
            if (picturesCount <= 0)
            {
                result = AlbumMinPages;
            }
            else
            {
                //Calucalte average image per page
                midPageImageNum = GetTemplatePicturesCount(albumStructure[AlbumPageType.Middle]);
                Tracer.Trace("GetTemplatePicturesCount returned " + midPageImageNum);
                // If the middle template's count is unreadable, the result stays -1 (or -2 for
                // spreads), which the caller lifts to BasePages.
                if (midPageImageNum > 0)
                {
                    result = (int)(((double)picturesCount / (double)midPageImageNum) + 0.5);
                }
                if (m_currentPhysAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                {
                    Tracer.Trace("album is Spread");
                    result *= 2;
                }
            }
            Tracer.Trace("result is " + result);
            return result;

        }

        /// <summary>
        /// Order-based estimate: subtracts the pictures of the order's non-middle pages, then
        /// divides the rest by the average pictures per middle page, with both divisions rounded
        /// up. E.g. 50 images, 5 outside the middle and middle pages holding 4, 4 and 5: the
        /// average 13/3 rounds up to 5, 45/5 gives 9, doubled to 18 for spreads.
        /// </summary>
        private int GetRecomendedAlbumPageNumber(AlbumOrderData albumOrderData, int picturesCount)
        {
            int midPageImageNum = -1;
            int midPageCount = 0;

            Tracer.Trace("picture count: starting Recommended count, with a total of " + picturesCount + " pages");
            for (int index = 0; index < albumOrderData.Pages.Count; index++)
            {
                if (((AlbumOrderData.AlbumPage)albumOrderData.Pages[index]).PageType != AlbumPageType.Middle)
                {
                    int pagePictures = GetTemplatePicturesCount(GetTemaplatePath(albumOrderData, (AlbumOrderData.AlbumPage)albumOrderData.Pages[index]));
                    Tracer.Trace("picture count: page " + index + " - " + pagePictures + " images");
                    picturesCount -= pagePictures;
                    Tracer.Trace("picture count: total of " + picturesCount + " pages");
                }
            }
            Tracer.Trace("picture count: total of " + picturesCount + " pictures after non middle pages");

            int result = -1;
            if (picturesCount <= 0)
            {
                result = AlbumMinPages;
            }
            else
            {
                int middlePictures = 0;
                int numOfPages = albumOrderData.Pages.Count;
                Tracer.Trace("picture count: starting picturesCount");

                for (int index = 0; index < albumOrderData.Pages.Count; index++)
                {
                    if (((AlbumOrderData.AlbumPage)albumOrderData.Pages[index]).PageType == AlbumPageType.Middle)
                    {
                        midPageCount++;
                        int pagePictures = GetTemplatePicturesCount(GetTemaplatePath(albumOrderData, (AlbumOrderData.AlbumPage)albumOrderData.Pages[index]));
                        Tracer.Trace("picture count: page " + index + " - " + pagePictures + " images");
                        middlePictures += pagePictures;
                        Tracer.Trace("picture count: total of " + middlePictures + " pages");
                    }
                }
                Tracer.Trace("picture count: after count, total of " + middlePictures + " pages");

                // With no readable middle pictures the result stays -1, and only the spread
                // doubling applies to it.
                if (middlePictures > 0)
                {
                    int remain = 0;
                    int avrageImagePerMidPage = System.Math.DivRem(middlePictures, midPageCount, out remain);
                    Tracer.Trace("Avrage image per page: " + avrageImagePerMidPage + " (by " + midPageCount + " current middle pages)");
                    if (remain > 0)
                        avrageImagePerMidPage++;
                    result = System.Math.DivRem(picturesCount, avrageImagePerMidPage, out remain);
                    if (remain > 0)
                        result++;
                }
                if (CurrentPhysAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                {
                    Tracer.Trace("picture count: Binding method is Spread");
                    result *= 2;
                }

                Tracer.Trace("picture count: recommendedPages: " + result + ", mid page count: " + midPageCount);
                Tracer.Trace("picture count: result is " + result);
            }
            return result;
        }
        #endregion UpdateRecomendedPageNumber

        #region Create album (step 1)
        /// <summary>
        /// Page templates of stored orders live at &lt;base folder&gt;/&lt;order
        /// number&gt;/&lt;page name&gt;/&lt;page name&gt;.pck, e.g. order 1001 with page p3 gives
        /// &lt;base&gt;/1001/p3/p3.pck.
        /// </summary>
        private string GetTemaplatePath(AlbumOrderData albumOrderData, AlbumOrderData.AlbumPage albumPage)
        {
            string baseOrderFolder = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder;

            baseOrderFolder = Path.Combine(baseOrderFolder, albumOrderData.OrderData.Number);
            baseOrderFolder = Path.Combine(baseOrderFolder, albumPage.Name);
            string pckPath = Path.Combine(baseOrderFolder, albumPage.Name + ".pck");
            return pckPath;
        }
        /// <summary>
        /// True when any middle page of the order has a template with at least one picture element;
        /// the scan stops at the first such page.
        /// </summary>
        private bool CheckSampleAlbum(AlbumOrderData albumOrderData)
        {
            int templatePicturesCount = 0;
            for (int index = 0; index < albumOrderData.Pages.Count; index++)
            {
                if (((AlbumOrderData.AlbumPage)albumOrderData.Pages[index]).PageType == AlbumPageType.Middle)
                {
                    if ((templatePicturesCount = GetTemplatePicturesCount(GetTemaplatePath(albumOrderData, (AlbumOrderData.AlbumPage)albumOrderData.Pages[index]))) > 0)
                    {
                        break;
                    }
                }
            }

            return templatePicturesCount > 0;
        }
        #endregion Create album (step 1)

        #region SetTemplateFilter
        /// <summary>
        /// Index 0 shows every template, and other indexes show only templates with that picture
        /// count. The offered images are refreshed here only in template modes; otherwise the
        /// stored index applies when a template mode is chosen later.
        /// </summary>
        public bool SetTemplateFilter(int index)
        {
            if (index < 0 ||
                index >= m_templateFilterNumList.Count)
            {
                Tracer.SetLastError("SetTemplateFilter: index " + index + " out of range");
                return false;
            }

            m_currentFilterIndex = index;
            if (m_currentsortType == NewAlbumControl.SortPicturesType.Template_Adjust ||
                m_currentsortType == NewAlbumControl.SortPicturesType.Template_Show)
                UpdateImagesFromTemplateList();

            return true;
        }

        /// <summary>
        /// Rebuilds the offered images and their int tags from the template lists, e.g. with filter
        /// list [-1, 2, 4, 6] and index 2 only templates with exactly 4 pictures are offered, each
        /// tagged with its index in the full lists.
        /// </summary>
        private void UpdateImagesFromTemplateList()
        {
            m_currentSortImageLocation.Clear();
            m_currentSortImageTag.Clear();
            if (m_currentFilterIndex == 0)
            {
                m_currentSortImageLocation.AddRange(m_templateImageLocations);
                for (int index = 0; index < m_currentSortImageLocation.Count; index++) m_currentSortImageTag.Add(index);
            }
            else
            {
                int pageCount = m_templateFilterNumList[m_currentFilterIndex];
                for (int index = 0; index < m_templateImageCount.Count; index++)
                {
                    if (m_templateImageCount[index] == pageCount)
                    {
                        m_currentSortImageLocation.Add(m_templateImageLocations[index]);
                        m_currentSortImageTag.Add(index);
                    }
                }
            }

            m_currentSortList = m_currentSortImageTag;
        }

        #region BuildAlbumStructure
        private Dictionary<AlbumPageType, string> BuildAlbumStructure(AlbumCommonData albumData, string templateFolder)
        {
            return BuildAlbumStructure(albumData.AlbumTypeData, albumData.TemplateSetData, templateFolder);
        }
        /// <summary>
        /// Maps each page type of the album layout to the .pck file of its template. Fixed pages
        /// use the first matching template folder in the set, Middle uses the given folder, and
        /// covers use m_coverData when it is a folder string; page types without a folder map to an
        /// empty string.
        /// </summary>
        private Dictionary<AlbumPageType, string> BuildAlbumStructure(AlbumTypeData albumTypeData, TemplateSetData templateSetData, string templateLocation)
        {
            Dictionary<AlbumPageType, string> result = new Dictionary<AlbumPageType, string>();

            ArrayList albumStructure = GeneralUtils.BuildAlbumStructure(albumTypeData);

            string dirRes = string.Empty;
            for (int index = 0; index < albumStructure.Count; index++)
            {
                dirRes = string.Empty;
                if (albumStructure[index] is AlbumPageType)
                {
                    switch ((AlbumPageType)albumStructure[index])
                    {

                        case AlbumPageType.None: break;
                        case AlbumPageType.SingleFirst:
                        case AlbumPageType.FirstPageBack:
                        case AlbumPageType.LastPageBack:
                        case AlbumPageType.SpreadFirst:
                        case AlbumPageType.SpreadLast:
                            {
                                ArrayList dirs = new ArrayList();
                                GeneralUtils.FindMatchingTemplates(templateSetData, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, (AlbumPageType)albumStructure[index], dirs, true, true);
                                if (dirs.Count > 0)
                                {
                                    dirRes = (string)dirs[0];
                                }
                                break;
                            }
                        case AlbumPageType.Middle:
                            {
                                if (templateLocation != null)
                                {
                                    dirRes = templateLocation;
                                }
                                break;
                            }
                        case AlbumPageType.SpreadCover:
                        case AlbumPageType.SpiralCover:
                            {
                                if (m_coverData is string)
                                {
                                    dirRes = (string)m_coverData;
                                }
                                break;
                            }
                    }
                }
                // The file is named after its folder, e.g. a folder named Flowers yields
                // Flowers/Flowers.pck; Dictionary.Add throws if the layout lists a page type
                // twice.
                result.Add((AlbumPageType)albumStructure[index], string.IsNullOrEmpty(dirRes) ? string.Empty : Path.Combine(dirRes, Path.ChangeExtension(Path.GetFileName(dirRes), ".pck")));
            }

            return result;
        }
        /// <summary>
        /// Page-type sequence for an album type. Spread gives an optional SpreadCover, optional
        /// SpreadFirst, Middle and optional SpreadLast. Single page gives an optional SpreadCover,
        /// then FirstPageBack when the inside cover is editable or SingleFirst for books, then
        /// Middle and an optional LastPageBack; other binding methods give an empty list.
        /// </summary>
        public static ArrayList BuildAlbumStructure(AlbumTypeData physicalAlbum)
        {
            ArrayList result = new ArrayList();

            if (physicalAlbum.BindingMethod == BindingMethodTypes.Spread)
            {
                if (physicalAlbum.EditableCover)
                {
                    result.Add(AlbumPageType.SpreadCover);
                }

                if (physicalAlbum.EditableInsideCover)
                {
                    result.Add(AlbumPageType.SpreadFirst);
                }

                result.Add(AlbumPageType.Middle);

                if (physicalAlbum.EditableInsideCover)
                {
                    result.Add(AlbumPageType.SpreadLast);
                }
            }
            else
                if (physicalAlbum.BindingMethod == BindingMethodTypes.SinglePage)
                {
                    if (physicalAlbum.EditableCover)
                    {
                        result.Add(AlbumPageType.SpreadCover);
                    }

                    if (physicalAlbum.EditableInsideCover)
                    {
                        result.Add(AlbumPageType.FirstPageBack);
                    }
                    else
                    {
                        if (physicalAlbum.AlbumProductType == AlbumProductTypes.Book)
                        {
                            result.Add(AlbumPageType.SingleFirst);
                        }
                    }

                    result.Add(AlbumPageType.Middle);

                    if (physicalAlbum.EditableInsideCover)
                    {
                        result.Add(AlbumPageType.LastPageBack);
                    }
                }

            return result;
        }
        #endregion BuildAlbumStructure

        #endregion SetTemplateFilter

        #region AbortCreation, FinishCreation
        /// <summary>
        /// Rolls back a created album: deletes its folder (errors are only traced), puts back the
        /// previously current album and the saved file list, then resets through FinishCreation.
        /// </summary>
        public void AbortCreation()
        {
            if (m_createdAlbum != null)
            {
                try
                {
                    if (Directory.Exists(m_createdAlbum.AlbumOrderData.OrderData.FolderLocation))
                    {
                        Directory.Delete(m_createdAlbum.AlbumOrderData.OrderData.FolderLocation, true);
                    }
                }
                catch (Exception ex)
                {
                    Tracer.SetLastError("FinishCreation: " + ex.ToString());
                }
            }
            if (lastOrderData != null)
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumData = lastOrderData;
                lastOrderData = null;
            }
            if (m_lastFilesFromAlbum != null)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.Files != null)
                {
                    ObdeVan.ObdeVan.Config.CommonData.Files.Clear();
                    ObdeVan.ObdeVan.Config.CommonData.Files.AddRange(m_lastFilesFromAlbum);
                }
            }

            FinishCreation();
        }

        /// <summary>
        /// Returns the instance to its initial state once creation ends. The category and album
        /// lists are emptied and m_existingOrders is replaced, so PrepareForNewAlbum is needed
        /// before another album.
        /// </summary>
        public void FinishCreation()
        {
            this.ZeroCurrentAlbum();

            m_currentProgress = 0;
            m_numOfUserImages = 0;

            m_createdAlbum = null;
            lastOrderData = null;
            albumData = null;
            orderId = string.Empty;

            m_pictureWasCopied.Clear();
            m_sourcePictures.Clear();
            m_destinationPictures.Clear();

            m_ImagesToAdd.Clear();

            m_albumCategories.Clear();

            m_albumUserDescription = string.Empty;
            m_allAlbums.Clear();

            m_userAlbums.Clear();
            m_sampleAlbums.Clear();

            m_albumMinPages = 1;
            m_albumMaxPages = 123;

            // Goes through the clamping setters, restoring a white background colour.
            ColorR = ColorG = ColorB = 255;

            m_currentAlbumPrice = null;
            m_currentSortImageLocation.Clear();
            m_desiredPages = -1;

            m_existingOrders = new ArrayList();

            m_templateAlbumStructure.Clear();
            m_templateFilterNumList.Clear();
            m_templateImageCount.Clear();
            m_templateImageLocations.Clear();
            m_templatepathLocations.Clear();

            m_physAlbums.Clear();
        }
        #endregion AbortCreation, FinishCreation
        #region CreateNewAlbum()
        /// <summary>
        /// Runs one creation step and normalizes failure. Index 0 runs Step 1 and returns the order
        /// number or empty, and index 1 runs Step 2 and returns a bool. Any other index leaves the
        /// result as an empty string, which is reported as a failure; failures record the step's
        /// error message through Tracer.
        /// </summary>
        public object CreateNewAlbum(int index)
        {
            string errMessage = string.Empty;
            object result = string.Empty;

            if (index == 0)
            {
                result = TryToFinish_Step1(ref errMessage);
            }

            else if (index == 1)
            {
                result = TryToFinish_Step2(ref errMessage);
            }

            if (result is string)
            {
                if ((string)result == string.Empty)
                {
                    Tracer.SetLastError("CreateNewAlbum: " + errMessage);
                    return string.Empty;
                }
            }
            else if (result is bool)
            {
                if (!(bool)result)
                {
                    Tracer.SetLastError("CreateNewAlbum: " + errMessage);
                    return false;
                }
            }
            else
            {
                if (result == null)
                {
                    Tracer.SetLastError("CreateNewAlbum: " + errMessage);
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Must succeed before CreateNewAlbum_Step2; returns the new order number or an empty
        /// string.
        /// </summary>
        public string CreateNewAlbum_Step1()
        {
            return (string)CreateNewAlbum(0);
        }
        public bool CreateNewAlbum_Step2()
        {
            return (bool)CreateNewAlbum(1);
        }

        public AlbumCommonData AlbumData { get { return albumData; } }
        public AlbumCommonData CreatedAlbum { get { return m_createdAlbum; } }

        #region internal
        /// <summary>
        /// Creates and registers the order and stages the pictures, leaving m_currentProgress at 2
        /// on success. Before registering, the new album becomes the application's current album
        /// and the previous one is kept in lastOrderData; if registration fails, the created folder
        /// is removed.
        /// </summary>
        private string TryToFinish_Step1(ref string errMessage)
        {
            m_initialDesignElement = null;
            orderId = string.Empty;
            albumData = null;
            lastOrderData = null;

            if (!CanCreateNewAlbum)
                return string.Empty;

            m_currentProgress = 1;

            if (m_currentsortType == SortPicturesType.SampleAlbum || m_currentsortType == SortPicturesType.UserAlbum)
            {
                // Sample and user modes start from the chosen order; template modes resolve the
                // int tag to the template folder path.
                m_initialDesignElement = m_currentSortImageTag[m_currentSortListIndex];
            }
            else
            {
                int dataIndex = (int)m_currentSortImageTag[m_currentSortListIndex];
                m_initialDesignElement = m_templatepathLocations[dataIndex];
            }

            // Create a new erdered item
            orderId = ObdeVan.ObdeVan.Config.AlbumIO.GetNewOrderNumber();

            // Save current active album - to be restored on failure
            lastOrderData = ObdeVan.ObdeVan.Config.CommonData.AlbumData;

            // Create a new AlbumData object, that will be used throughout the process
            albumData = new AlbumCommonData();
            albumData.AlbumTypeData = m_currentPhysAlbum.AlbumTypeData;
            albumData.TemplateSetData = m_fileTemplateSet.TemplateSet;

            albumData.AlbumOrderData = new AlbumOrderData();
            albumData.AlbumOrderData.FileVersion = 552;
            albumData.AlbumOrderData.OrderData.Number = orderId;
            albumData.AlbumOrderData.OrderData.CreatedTime = DateTime.Now;
            albumData.AlbumOrderData.OrderData.Description = this.m_albumUserDescription;
            albumData.AlbumOrderData.OrderData.CustomerId = 0;
            // Lab users leave the customer number empty.
            albumData.AlbumOrderData.OrderData.CustomerNumber = ObdeVan.ObdeVan.Config.CommonData.IsLabUser ? string.Empty : ObdeVan.ObdeVan.Config.CommonData.CustomerData.Number;

            albumData.AlbumOrderData.CoverName = albumData.AlbumTypeData.Name;
            albumData.AlbumOrderData.PhysicalAlbumName = albumData.AlbumTypeData.Name;
            albumData.AlbumOrderData.TemplateSetName = m_fileTemplateSet.TemplateSet.Name;
            albumData.AlbumOrderData.PhotoLabName = ObdeVan.ObdeVan.Config.CommonData.PhotoLab.Company;
            albumData.AlbumOrderData.SampleAlbum = false;

            albumData.PagesData = new ArrayList();

            // Set before NewOrder so that the album IO and later calls work on this album.
            ObdeVan.ObdeVan.Config.CommonData.AlbumData = albumData;



            // Save the album info, so subsequent functions will be able to find it
            if (!ObdeVan.ObdeVan.Config.AlbumIO.NewOrder(albumData))
            {
                errMessage = ApplicationTexts.Global.Text(10004);
                string path = null;
                path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                // Errors while deleting are ignored; the registration failure is still reported
                // through errMessage.
                try
                {
                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                        Directory.Delete(path, true);
                }
                catch { }
                albumData = null;
                return string.Empty;
            }

            // Add selected images at the begining of the collection
            List<PictureFileData> pictureSet = new List<PictureFileData>();

            // The global file list is saved and replaced by the new album's pictures; the end of
            // Step 2 and AbortCreation restore the saved copy.
            m_lastFilesFromAlbum = new ArrayList();
            m_lastFilesFromAlbum.AddRange(ObdeVan.ObdeVan.Config.CommonData.Files);
            ObdeVan.ObdeVan.Config.CommonData.Files.Clear();
            FileNameCollisionResolver nameResolver = new FileNameCollisionResolver();

            // Each picture gets a .jpg name, and names longer than 60 characters become
            // mpImage.jpg. The name is then adjusted against all chosen paths and made unique by
            // the collision resolver, so two pictures with the same name end up with different
            // names.
            for (int index = 0; index < m_ImagesToAdd.Count; index++)
            {
                string fullPath = m_ImagesToAdd[index];
                string fileName = fullPath;
                fileName = Path.ChangeExtension(fileName, ".jpg");
                if (Path.GetFileName(fileName).Length > 60)
                {
                    fileName = "mpImage" + Path.GetExtension(fileName);
                }
                fileName = PictureFileData.AdjustPictureFileName(Path.ChangeExtension(string.IsNullOrEmpty(fileName) ? "image.jpg" : fileName, ".jpg"), m_ImagesToAdd.ToArray());
                fileName = nameResolver.CalculateFileName(fileName);

                PictureFileData pictureFileData = new PictureFileData();
                pictureFileData.AdjustedFileName = fileName;
                pictureFileData.Path = fullPath;

                pictureSet.Add(pictureFileData);
            }
            // Pictures are staged in order of their adjusted names, so the album's file order
            // follows names rather than selection order.
            pictureSet.Sort((PictureFileData a, PictureFileData b) => { return a.AdjustedFileName.CompareTo(b.AdjustedFileName); });

            m_sourcePictures.Clear();
            m_destinationPictures.Clear();
            m_pictureWasCopied.Clear();
            string picturesFolder = FileAlbumOrder.GetAlbumPicturesFolder(ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder, orderId);
            string lowResFolder = Path.Combine(picturesFolder, "LowRes");
            // Records the source and destination of each picture, marks it as copied, and adds an
            // album file entry with its low-res and full-size folders and any photo-share data for
            // the source path.
            for (int index = 0; index < pictureSet.Count; index++)
            {
                string sourcePath = pictureSet[index].Path;

                string finalPath = Path.Combine(picturesFolder, pictureSet[index].AdjustedFileName);
                m_sourcePictures.Add(sourcePath);
                m_destinationPictures.Add(finalPath);
                m_pictureWasCopied.Add(true);

                AlbumPicFileData albumPicFileData = new AlbumPicFileData(pictureSet[index].AdjustedFileName, lowResFolder, picturesFolder);
                albumPicFileData.PhotoShareData = ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.GetPhotoShareDataBySourcePath(sourcePath);
                ObdeVan.ObdeVan.Config.CommonData.Files.Add(albumPicFileData);
            }

            // The pictures and low-res folders must exist before anything is written into them; a
            // failure here returns empty with progress left at 1.
            try
            {
                Directory.CreateDirectory(albumData.AlbumOrderData.OrderData.PicturesLocation);
                Directory.CreateDirectory(albumData.AlbumOrderData.OrderData.LowResLocation);
            }
            catch (Exception ex)
            {
                Tracer.SetLastError("When creating directory for album pictures: " + ex.ToString());
                return string.Empty;
            }

            m_currentProgress = 2;

            return orderId;
        }
        /// <summary>
        /// Builds the album pages. The step counter only labels where a failure happened: around 75
        /// for cover switching, 100 for template-based pages, 150 for backgrounds, 200 for
        /// duplicating an order, 400 for writing pages and 2000 for restoring an external cover.
        /// Each page failure deletes the album folder and restores the previous album, and
        /// exceptions are traced with the step reached before returning false.
        /// </summary>
        private bool TryToFinish_Step2(ref string errMessage)
        {
            int step = 0;
            try
            {
                AlbumCoverData selectedExternalCoverData = null;
                if (m_currentProgress < 2)
                {
                    errMessage = "Step 1 was not finished successfuly";
                    return false;
                }
                step++;

                // Template-based design: pages are created from the chosen middle template and the
                // set's other page templates.
                if (m_initialDesignElement is string)
                {
                    #region external cover logics
                    step=75;
                    Tracer.Trace("External cover logics: start");
                    bool existInternal = false;
                    bool existExternal = false;

                    bool currentCoverIsExternal = false;
                    step++;
                    int firstInternalIndex = -1;
                    // External cover handling: when the chosen cover is external and the list also
                    // holds internal covers, the external AlbumCoverData is remembered and the
                    // first internal cover is selected for page creation; it is reapplied after
                    // the pages exist.
                    if (m_currentCover != null)
                    {
                        Tracer.Trace("External cover logics: CurrentCover is not null");
                        currentCoverIsExternal=m_currentCover.IsExternalCover;
                        step++;

                        if (currentCoverIsExternal)
                        {
                            Tracer.Trace("External cover logics: currentCoverIsExternal is true");
                            step++;
                        
                            for (int index = 0; index < m_CurrentAlbumCovers.Count; index++)
                            {
                                if (m_CurrentAlbumCovers[index] != null)
                                {
                                    if (m_CurrentAlbumCovers[index].IsExternalCover)
                                    {
                                        existExternal = true;
                                    }
                                    else
                                    {
                                        existInternal = true;
                                        if (firstInternalIndex == -1)
                                            firstInternalIndex = index;
                                    }
                                }
                            }

                            step++;

                        }
                    }
                    Tracer.Trace("External cover logics: " + currentCoverIsExternal + "," + existInternal + "," + existExternal + "," + firstInternalIndex);

                    if (currentCoverIsExternal && existInternal !=false && existExternal != false && firstInternalIndex !=-1)
                    {
                        step++;
                        if (m_coverData != null)
                        {
                            Tracer.Trace("External cover logics: m_coverData-" + m_coverData.ToString());
                            step++;
                            if (m_coverData is AlbumCoverData)
                            {
                                Tracer.Trace("External cover logics: m_coverData is not null");
                                step++;

                                selectedExternalCoverData = (AlbumCoverData)m_coverData;
                                step++;
                                
                                SelectAlbumCoverByIndex(firstInternalIndex);
                            }
                        }
                    }
                    #endregion external cover logics
                    step = 100;

                    step++;

                    bool showTemplateSample = CurrentSortType == SortPicturesType.Template_Show;

                    step++;

                    object backgroundObj = null;
                    // The background is either a colour built from the RGB values or the chosen
                    // file; the order stores only the file's name, while the pages below get the
                    // full path.
                    if (this.m_backgroundIsColor)
                    {
                        backgroundObj = Color.FromArgb(this.ColorR, this.ColorG, this.ColorB);
                    }
                    else
                    {
                        backgroundObj = this.m_backgroudFilePath;
                    }

                    step++;

                    if (backgroundObj is string)
                    {
                        albumData.AlbumOrderData.BGImage = Path.GetFileName((string)backgroundObj);
                    }
                    else if (backgroundObj is Color)
                    {
                        albumData.AlbumOrderData.BGColor = (Color)backgroundObj;
                    }
                    step++;

                    // Refreshes the cover data from the current cover, which may now be the
                    // internal cover selected above.
                    if (this.m_currentCover != null)
                        this.m_coverData = this.m_currentCover.CoverData;

                    step++;

                    // A physical AlbumCoverData sets colour and material. A template-folder cover
                    // or no cover leaves both empty, which the cover step below reads as needing a
                    // cover page.
                    if (m_coverData != null)
                    {
                        if (m_coverData is AlbumCoverData)
                        {
                            albumData.AlbumOrderData.CoverColor = ((AlbumCoverData)m_coverData).Color;
                            albumData.AlbumOrderData.CoverMaterial = ((AlbumCoverData)m_coverData).Material;
                        }
                        else if (m_coverData is string)
                        {
                            albumData.AlbumOrderData.CoverColor = string.Empty;
                            albumData.AlbumOrderData.CoverMaterial = string.Empty;
                        }
                    }
                    else
                    {
                        albumData.AlbumOrderData.CoverColor = string.Empty;
                        albumData.AlbumOrderData.CoverMaterial = string.Empty;
                    }
                    step++;

                    Dictionary<AlbumPageType, string> albumStructure = this.BuildAlbumStructure(albumData, (string)m_initialDesignElement);

                    int addedPages = 0;
                    step++;

                    // Only Template_Adjust asks AddPage to auto fill. Pictures are passed only
                    // when automatic filling is on, and addedPages accumulates across all calls.
                    bool autoFill = m_currentsortType == SortPicturesType.Template_Adjust;
                    bool addBackCover = false;
                    AlbumPageType prevAdd = AlbumPageType.None;
                
                    // The spiral cover wins over the spread cover when the layout has both.
                    if (albumStructure.ContainsKey(AlbumPageType.SpiralCover))
                        prevAdd = AlbumPageType.SpiralCover;
                    else if (albumStructure.ContainsKey(AlbumPageType.SpreadCover))
                        prevAdd = AlbumPageType.SpreadCover;

                    step++;
                    if (prevAdd != AlbumPageType.None)
                    {
                        // Empty colour and material means a template cover page is added; with a
                        // remembered external cover it is added without pictures and without the
                        // template sample.
                        if (string.IsNullOrEmpty(albumData.AlbumOrderData.CoverColor) &&
                            string.IsNullOrEmpty(albumData.AlbumOrderData.CoverMaterial))
                        {
                            bool rc = false;

                            if (selectedExternalCoverData == null)
                            {
                                rc = ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[prevAdd], albumData.PagesData.Count - 1, autoFill, prevAdd, m_automaticFillPages ? ObdeVan.ObdeVan.Config.CommonData.Files : null, ref addedPages, showTemplateSample);
                            }
                            else
                            {
                                int dummy = 0;
                                rc = ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[prevAdd], albumData.PagesData.Count - 1, autoFill, prevAdd, null, ref dummy, false);
                            }
                            if (!rc)
                            {
                                errMessage = ApplicationTexts.Global.Text(10004) + "(step " + step + ")";
                                string path = null;
                                path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                                try
                                {
                                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                                        Directory.Delete(path, true);
                                }
                                catch { }

                                ObdeVan.ObdeVan.Config.CommonData.AlbumData = this.lastOrderData;
                                albumData = null;
                                return false;
                            }
                        }
                        else
                        {//no cover template, use internal if exist
                            // A physical cover gets no page. A placeholder page and a covers entry
                            // sit at position 0 while the following pages are added, and are
                            // removed again after the last page.
                            addBackCover = true;
                            PageData pd = new PageData(null, null);
                            pd.m_changed = false;
                            pd.m_sampleFileChanged = false;
                            ObdeVan.ObdeVan.Config.CommonData.PagesData.Insert(0, pd);
                            AlbumOrderData.AlbumPage albumPage = new AlbumOrderData.AlbumPage(albumData);
                            albumPage.Name = "covers";
                            albumPage.PageType = prevAdd;
                            ObdeVan.ObdeVan.Config.AlbumIO.AlbumData.AlbumOrderData.Pages.Insert(0, albumPage);
                        }
                    }

                    step++;

                    // First inside page: FirstPageBack is preferred over SpreadFirst.
                    prevAdd = AlbumPageType.None;
                    if (albumStructure.ContainsKey(AlbumPageType.FirstPageBack))
                        prevAdd = AlbumPageType.FirstPageBack;
                    else if (albumStructure.ContainsKey(AlbumPageType.SpreadFirst))
                        prevAdd = AlbumPageType.SpreadFirst;

                    step++;
                    if (prevAdd != AlbumPageType.None)
                    {
                        if (!ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[prevAdd], albumData.PagesData.Count - 1, autoFill, prevAdd, m_automaticFillPages ? ObdeVan.ObdeVan.Config.CommonData.Files : null, ref addedPages, showTemplateSample))
                        {
                            errMessage = ApplicationTexts.Global.Text(10004) + "(step " + step + ")";
                            string path = null;
                            path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                            try
                            {
                                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                                    Directory.Delete(path, true);
                            }
                            catch { }

                            ObdeVan.ObdeVan.Config.CommonData.AlbumData = this.lastOrderData;
                            albumData = null;
                            return false;
                        }
                    }

                    step++;

                    prevAdd = AlbumPageType.None;
                    if (albumStructure.ContainsKey(AlbumPageType.Middle))
                        prevAdd = AlbumPageType.Middle;

                    step++;

                    if (prevAdd != AlbumPageType.None)
                    {
                        // Number of middle pages from DesiredPages. Saddle-stitched albums
                        // subtract 2 when the inside cover is editable and add 2 otherwise, and
                        // spread albums with an editable inside cover subtract 2; e.g. a spread
                        // album with 24 desired pages and an editable inside cover gets 22.
                        int pages = DesiredPages;

                        if (this.m_currentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch)
                        {
                            int PageCount_Adjustment = 0;
                            if (CurrentPhysAlbum.AlbumTypeData.PrintData.SaddleStitchSeparateCover)
                            {
                                if (CurrentPhysAlbum.AlbumTypeData.EditableInsideCover)
                                {
                                    PageCount_Adjustment = -2;
                                }
                                else
                                {
                                    PageCount_Adjustment = 2;
                                }
                            }
                            else
                            {
                                if (CurrentPhysAlbum.AlbumTypeData.EditableInsideCover)
                                {
                                    PageCount_Adjustment = -2;
                                }
                                else
                                {
                                    PageCount_Adjustment = 2;
                                }
                            }
                            pages += PageCount_Adjustment;
                        }
                        else
                        {
                            int PageCount_Adjustment = 0;
                            if (CurrentPhysAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                            {
                                if (CurrentPhysAlbum.AlbumTypeData.EditableInsideCover)
                                {
                                    PageCount_Adjustment = -2;
                                }
                            }

                            pages += PageCount_Adjustment;
                        }
                        step++;
                        bool result = false;

                    
                        // Spread albums add one spread per two pages, e.g. 22 pages give 11 middle
                        // spreads. If the count is zero or less, the loop does not run, result
                        // stays false and the album is rolled back.
                        for (int index = 0; index < (albumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ? pages / 2 : pages); index++)
                        {
                            // A single-page book without an editable inside cover uses its
                            // SingleFirst template for the first middle slot when the layout has
                            // one, and that page counts toward the total.
                            if (index == 0)
                            {
                                if(albumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.Book)
                                {
                                    if (albumData.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
                                    {
                                        if (!albumData.AlbumTypeData.EditableInsideCover)
                                        {
                                            if (albumStructure.ContainsKey(AlbumPageType.SingleFirst))
                                            {
                                                if (result = ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[AlbumPageType.SingleFirst], albumData.PagesData.Count - 1, autoFill, prevAdd, m_automaticFillPages ? ObdeVan.ObdeVan.Config.CommonData.Files : null, ref addedPages, showTemplateSample))
                                                continue;
                                                else
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            // Every other slot uses the middle template, and a failed AddPage
                            // stops adding pages.
                            if (!(result = ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[prevAdd], albumData.PagesData.Count - 1, autoFill, prevAdd, m_automaticFillPages ? ObdeVan.ObdeVan.Config.CommonData.Files : null, ref addedPages, showTemplateSample)))
                                break;
                        }
                        step++;

                        // A failed page stops the build and rolls back: the folder is deleted and
                        // the previous album restored.
                        if (!result)
                        {
                            try
                            {
                                string path = null;
                                path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                                {
                                    Directory.Delete(path, true);
                                }
                            }
                            catch { }

                            ObdeVan.ObdeVan.Config.CommonData.AlbumData = lastOrderData;
                            albumData = null;
                            errMessage = ApplicationTexts.Global.Text(10004) + "(step " + step + ")";
                            return false;
                        }
                    }

                    step++;

                    // Last inside page: LastPageBack is preferred over SpreadLast.
                    prevAdd = AlbumPageType.None;
                    if (albumStructure.ContainsKey(AlbumPageType.LastPageBack))
                        prevAdd = AlbumPageType.LastPageBack;
                    else if (albumStructure.ContainsKey(AlbumPageType.SpreadLast))
                        prevAdd = AlbumPageType.SpreadLast;
                    if (prevAdd != AlbumPageType.None)
                    {
                        if (!ObdeVan.ObdeVan.Config.AlbumIO.AddPage(albumStructure[prevAdd], albumData.PagesData.Count - 1, autoFill, prevAdd, m_automaticFillPages ? ObdeVan.ObdeVan.Config.CommonData.Files : null, ref addedPages, showTemplateSample))
                        {
                            errMessage = ApplicationTexts.Global.Text(10004) + "(step " + step + ")";
                            string path = null;
                            path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                            try
                            {
                                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                                    Directory.Delete(path, true);
                            }
                            catch { }

                            ObdeVan.ObdeVan.Config.CommonData.AlbumData = this.lastOrderData;
                            albumData = null;
                            return false;
                        }
                    }

                    step++;
                    // Removes the placeholder inserted for a physical cover.
                    if (addBackCover)
                    {
                        ObdeVan.ObdeVan.Config.CommonData.PagesData.RemoveAt(0);
                        ObdeVan.ObdeVan.Config.AlbumIO.AlbumData.AlbumOrderData.Pages.RemoveAt(0);
                    }
                    step++;

                    //Set backgrounds
                    step = 150;
                    // Applies the background to every page with loaded page memory; pages without
                    // a template or memory are left unchanged.
                    for (int index = 0; index < AlbumData.PagesData.Count; index++)
                    {
                        TemplateFileSingle tfs = ((PageData)AlbumData.PagesData[index]).TemplateFileSingle;
                        step++;
                        if (tfs != null)
                        {
                            if (tfs.GL_PageMem != System.IntPtr.Zero)
                            {
                                if (backgroundObj is string)
                                    ObdeVan.XCode.SetBackgroundImage(tfs.GL_PageMem, (string)backgroundObj);
                                else if (backgroundObj is Color)
                                {
                                    Color col = (System.Drawing.Color)backgroundObj;
                                    ObdeVan.XCode.SetBackgroundColor(tfs.GL_PageMem, col.R, col.G, col.B);
                                }
                            }
                        }
                    }

                }
                else if (m_initialDesignElement is AlbumOrderData)
                {
                    step = 200;
                    AlbumOrderData existingAlbum = m_initialDesignElement as AlbumOrderData;
                    step++;
                    // Duplicating an order uses its own middle page count when the order locks its
                    // pages, and DesiredPages otherwise; saddle-stitched albums without an
                    // editable inside cover get 2 more pages.
                    int pages = existingAlbum.LockAlbumPages ? existingAlbum.MiddlePageCount : DesiredPages;

                    if (this.m_currentPhysAlbum.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch)
                    {
                        int PageCount_Adjustment = 0;
                        if (CurrentPhysAlbum.AlbumTypeData.PrintData.SaddleStitchSeparateCover)
                        {
                            if (CurrentPhysAlbum.AlbumTypeData.EditableInsideCover)
                            {
                                PageCount_Adjustment = 0;
                            }
                            else
                            {
                                PageCount_Adjustment = 2;
                            }
                        }
                        else
                        {
                            if (CurrentPhysAlbum.AlbumTypeData.EditableInsideCover)
                            {
                                PageCount_Adjustment = 0;
                            }
                            else
                            {
                                PageCount_Adjustment = 2;
                            }
                        }
                        pages += PageCount_Adjustment;
                    }
                    step++;

                    // On failure the new album folder is deleted and the previous album restored.
                    if (!ObdeVan.ObdeVan.Config.AlbumIO.DuplicateAlbum(existingAlbum, m_automaticFillPages, pages))
                    {
                        errMessage = ApplicationTexts.Global.Text(10004) + "(step " + step + ")";
                        string path = null;
                        path = ObdeVan.ObdeVan.Config.GetAlbumPath(albumData);
                        try
                        {
                            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                                Directory.Delete(path, true);
                        }
                        catch { }

                        ObdeVan.ObdeVan.Config.CommonData.AlbumData = this.lastOrderData;
                        albumData = null;
                        return false;
                    }
                    step++;
                    // The copy takes its cover colour and material from the source order.
                    albumData.AlbumOrderData.CoverColor = (m_initialDesignElement as AlbumOrderData).CoverColor;
                    albumData.AlbumOrderData.CoverMaterial = (m_initialDesignElement as AlbumOrderData).CoverMaterial;
                    step++;
                }



                step = 400;
                // For every page of the new album: links it to the album, writes the page's
                // template to the page's .pck location when it was loaded from elsewhere, and
                // clears its croppings. Pages and page data are matched by index.
                for (int index = 0; index < ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Pages.Count; index++)
                {
                    AlbumOrderData.AlbumPage albumPage = (AlbumOrderData.AlbumPage)ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.Pages[index];
                    step++;
                    albumPage.ParentAlbumData = ObdeVan.ObdeVan.Config.CommonData.AlbumData;

                    PageData pagedata = ((PageData)ObdeVan.ObdeVan.Config.CommonData.AlbumData.PagesData[index]);
                    if (pagedata != null)
                    {
                        if (pagedata.TemplateFileSingle != null)
                        {
                            if (pagedata.TemplateFileSingle.GL_PagePath != albumPage.PckFileLocation)
                            {
                                pagedata.TemplateFileSingle.WritePage(albumPage.PckFileLocation);
                            }
                        }
                    }

                    if (index < ObdeVan.ObdeVan.Config.CommonData.PagesData.Count)
                    {
                        PageData pageData = (PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[index];
                        if (pageData != null)
                        {
                            TemplateFileSingle tfs = pageData.TemplateFileSingle;
                            if (tfs != null)
                            {
                                if (tfs.GL_PageMem != System.IntPtr.Zero)
                                {
                                    ObdeVan.XCode.ClearPageCroppings(tfs.GL_PageMem);
                                }
                            }
                        }
                    }
                }

                step++;
                //Adjust spine text
                ObdeVan.ObdeVan.Config.AdjustSpineText();
                step++;

                // Saves the album, then renders its sample images; a rendering failure only shows
                // a message, and creation continues.
                ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(false);

                if (!ObdeVan.ObdeVan.Config.AlbumIO.CreateAlbumSampleImages(new Form(), true, 10133))
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10155), ApplicationTexts.Global.Text(2));
                }


                #region Free memory
                int index2 = 0;
                step++;
                // Closes every open native page that no page of the album still uses. The index
                // advances only past kept pages, so the loop ends only if ClosePage removes the
                // handle from OpenPages.
                while (index2 < ObdeVan.XCode.OpenPages.Count)
                {
                    IntPtr pageMem = ObdeVan.XCode.OpenPages[index2];
                    bool ok = true;
                    for (int index = 0; index < ObdeVan.ObdeVan.Config.CommonData.PagesData.Count; index++)
                    {
                        PageData pageData = (PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[index];
                        if (pageData != null)
                        {
                            if (pageData.TemplateFileSingle != null)
                            {
                                if (pageMem == pageData.TemplateFileSingle.GL_PageMem)
                                {
                                    ok = false;
                                    break;
                                }
                            }
                        }
                    }
                    step++;

                    if (ok)
                    {
                        LogWriter.WriteLog("Memory_Trace", "Create album: Manually cleared page " + pageMem.ToInt32(), 1);
                        ObdeVan.XCode.ClosePage(pageMem);
                    }
                    else
                    {
                        LogWriter.WriteLog("Memory_Trace", "Create album: Page " + pageMem.ToInt32() + " exists in created album", 1);
                        index2++;
                    }
                }
                step++;
                #endregion Free memory
                #region external cover logics
                step=2000;
                Tracer.Trace("External cover logics: change back to external logics");
                // Puts back the remembered external cover: finds the physical cover with the same
                // material and colour, selects it through the configuration and saves again.
                if (selectedExternalCoverData != null)
                {
                    step++;
                    Tracer.Trace("External cover logics: selectedExternalCoverData is not null");
                    if (CurrentPhysAlbum.AlbumTypeData.AlbumCovers.Count>0)
                    {
                        Tracer.Trace("External cover logics: AlbumCovers.Count > 0");
                        int selectedExternalCoverIndex = -1;
                        ArrayList albumCovers = CurrentPhysAlbum.AlbumTypeData.AlbumCovers;
                        for (int index = 0; index < albumCovers.Count; index++)
                        {
                            AlbumCoverData equals = (AlbumCoverData)albumCovers[index];
                            if (equals.Material == selectedExternalCoverData.Material &&
                                equals.Color == selectedExternalCoverData.Color)
                            {
                                selectedExternalCoverIndex = index;
                                break;
                            }
                        }
                        Tracer.Trace("External cover logics: selectedExternalCoverIndex = " + selectedExternalCoverIndex);
                        if (selectedExternalCoverIndex != -1)
                        {
                            Tracer.Trace("External cover logics: change external cover");
                            ObdeVan.ObdeVan.Config.ClickedSelectExternalCover(selectedExternalCoverIndex);
                            ObdeVan.ObdeVan.Config.AlbumIO.SaveAlbum(false);
                        }
                    }
                }
                #endregion external cover logics            
                // The finished album is kept in CreatedAlbum, and the application's current album
                // and file list from before Step 1 are put back.
                m_createdAlbum = ObdeVan.ObdeVan.Config.CommonData.AlbumData;
                ObdeVan.ObdeVan.Config.CommonData.AlbumData = lastOrderData;
                if (ObdeVan.ObdeVan.Config.CommonData.Files != null)
                {
                    ObdeVan.ObdeVan.Config.CommonData.Files.Clear();
                    ObdeVan.ObdeVan.Config.CommonData.Files.AddRange(m_lastFilesFromAlbum);
                }
                m_currentProgress = 3;
                step++;
                return true;
            }
            catch (Exception ex)
            {
                // An exception is traced with the step reached, and the step returns false.
                Tracer.SetLastError("Error creating a new album: (step " + step + ") " + ex.ToString());
                return false;
            }
        }

        #endregion
        #endregion CreateNewAlbum()
        #endregion public methods
    }
}
