using System;
using System.Collections;
using System.Collections.Generic;
using CrossPlatform;

using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;
using AlbumMaker.Utils;
using TelbeLia;

using ObdeVan;
using System.IO;
using AlbumMaker;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// This class purpose is to create a new album based on an existing album.
    /// It works in the same manner as the class CreateAlbumControl so that the
    /// user of both classes sees the same controls and works in a similar 
    /// manner, with a similar sequence of events.
    /// </summary>
    public class ReorderAlbumControl
    {
        #region Invariants

        /// <summary>
        /// if set to true, PrepareForReorder() was called
        /// </summary>
        private bool m_isPreparingForReorder = false;

        private string  m_defaultAlbumImagePath = String.Empty;

        List<TemplateFileAlbumType> m_allAlbums = new List<TemplateFileAlbumType>();
        List<TemplateFileAlbumType> m_physAlbums = new List<TemplateFileAlbumType>();
        FileTemplateSet m_fileTemplateSet = null;
        TemplateFileAlbumType m_currentPhysAlbum = null;
        List<CmbAlbumCoversItem> m_CurrentAlbumCovers = new List<CmbAlbumCoversItem>();
        CmbAlbumCoversItem m_currentCover = null;
        AlbumPriceData m_currentAlbumPrice = null;

        string m_SelectedAlbumTypeName = String.Empty;
        string m_albumUserDescription = String.Empty;
        object m_coverData = null;
        string m_previewPictureLoation = String.Empty;

        List<string> m_albumCategories = new List<string>();
        string m_currentCategory = String.Empty;

        string m_AlbumSize = String.Empty;
        string m_AlbumPages = String.Empty;
        string m_BasicPrice = String.Empty;
        string m_AdditionalPrice = String.Empty;
        string m_Description = String.Empty;
        string m_BasicPriceCaption = String.Empty;
        string m_AddPriceCaption = String.Empty;
        string m_AdditionalPricePages = String.Empty;
        string m_BasicPricePages = String.Empty;
        string m_AddPricePage = String.Empty;
        string m_BasicPricePage = String.Empty;

        int m_albumMinPages = 1;
        int m_albumMaxPages = 123;
        int m_albumPagesIncrement = 1;

        List<string> m_sourcePictures = new List<string>();
        List<string> m_destinationPictures = new List<string>();
        List<bool> m_pictureWasCopied = new List<bool>();


        #endregion

        #region Public properties

        /// <summary>
        /// path to a "dummy" image that seams to the clients to be a preview of 
        /// the new album they are creating. Since at this stage, the output image
        /// has not been rendered yet. This images resides in the bridge's website\common
        /// folder
        /// </summary>
        public string DefaultAlbumImagePath
        {
            get { return m_defaultAlbumImagePath; }
        }

        /// <summary>
        /// list of all available album type approved for CreateNewAlbum
        /// </summary>
        public List<TemplateFileAlbumType> AllAlbums
        {
            get { return m_allAlbums; }
        }

        /// <summary>
        /// list of all available album type approved for CreateNewAlbum. 
        /// this list is sorted in respect to a selected category.
        /// </summary>
        public List<TemplateFileAlbumType> PhysAlbums
        {
            get { return m_physAlbums; }
        }

        /// <summary>
        /// the set of template files for the currently selected album type
        /// </summary>
        public FileTemplateSet CurrentFileTemplateSet
        {
            get { return m_fileTemplateSet; }
        }

        /// <summary>
        /// the currently selected album type
        /// </summary>
        public TemplateFileAlbumType CurrentPhysAlbum
        {
            get { return m_currentPhysAlbum; }
        }

        /// <summary>
        /// a list of available covers for the currently selected album type
        /// </summary>
        public List<CmbAlbumCoversItem> CurrentAlbumCovers
        {
            get { return m_CurrentAlbumCovers; }
        }

        /// <summary>
        /// the currently selected cover
        /// </summary>
        public CmbAlbumCoversItem CurrentCover
        {
            get { return m_currentCover; }
        }


        /// <summary>
        /// the album price data at the moment it was requested, and according to the 
        /// selected album type
        /// </summary>
        public AlbumPriceData CurrentAlbumPrice
        {
            get { return m_currentAlbumPrice; }
        }

        /// <summary>
        /// a user description of the album
        /// </summary>
        public string AlbumUserDescription
        {
            get { return m_albumUserDescription; }
            set
            {
                if (value == null) value = String.Empty;
                m_albumUserDescription = value;
            }
        }

        /// <summary>
        /// flag for having album covers or not (some album types do no have a choice of 
        /// covers. 0 cover choices means no selection (useful in silent mode)
        /// </summary>
        public bool HasAlbumCovers
        {
            get { return m_CurrentAlbumCovers.Count > 0; }
        }

        /// <summary>
        /// path for a preview image that represents the selected album type
        /// </summary>
        public string PreviewPictureLocation
        {
            get { return m_previewPictureLoation; }
        }

        /// <summary>
        /// list of category names that represent the albums to be chosen from 
        /// </summary>
        public List<string> AlbumCategories
        {
            get { return m_albumCategories; }
        }

        /// <summary>
        /// name of currently selected category
        /// </summary>
        public string CurrentCategory
        {
            get { return m_currentCategory; }
        }

        /// <summary>
        /// the name of the selected album type
        /// </summary>
        public string SelectedAlbumTypeame
        {
            get { return m_SelectedAlbumTypeName; }
        }

        /// <summary>
        /// a string representing the album size
        /// </summary>
        public string AlbumSize
        {
            get { return m_AlbumSize; }
        }

        /// <summary>
        /// the min pages featured in the album type
        /// </summary>
        public int AlbumMinPages
        {
            get { return m_albumMinPages; }
        }

        /// <summary>
        /// the max pages featured in the album type
        /// </summary>
        public int AlbumMaxPages
        {
            get { return m_albumMaxPages; }
        }

        /// <summary>
        /// minimum number of pages for a paying specified sum
        /// </summary>
        public int AlbumPagesIncrement
        {
            get { return m_albumPagesIncrement; }
        }

        /// <summary>
        /// a string representation of the min-max number of pages
        /// </summary>
        public string AlbumPages
        {
            get { return m_AlbumPages; }
        }

        /// <summary>
        /// a string representation of the basic price with currency appended
        /// </summary>
        public string BasicPrice
        {
            get { return m_BasicPrice; }
        }

        /// <summary>
        /// a string representation of the additional price with currency appended
        /// </summary>
        public string AdditionalPrice
        {
            get { return m_AdditionalPrice; }
        }

        /// <summary>
        /// a string representation of the album type description
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }

        /// <summary>
        /// a string representarion of the text that were determined in logix_deflt
        /// per this client for the basic price
        /// </summary>
        public string BasicPriceCaption
        {
            get { return m_BasicPriceCaption; }
        }

        /// <summary>
        /// a string representarion of the text that were determined in logix_deflt
        /// per this client for the add. pages
        /// </summary>
        public string AddPriceCaption
        {
            get { return m_AddPriceCaption; }
        }

        /// <summary>
        /// a string representarion of the text that were determined in logix_deflt
        /// per this client for the add. price per added pages
        /// </summary>
        public string AdditionalPricesPages
        {
            get { return m_AdditionalPricePages; }
        }

        /// <summary>
        /// a string representation of the number of pages that are included at the 
        /// basic price
        /// </summary>
        public string BasicPricePages
        {
            get { return m_BasicPricePages; }
        }

        /// <summary>
        /// a string representarion of the text that were determined in logix_deflt
        /// per this client for the add. pages
        /// </summary>
        public string AddPricePage
        {
            get { return m_AddPricePage; }
        }
        /// <summary>
        /// a string representarion of the text that were determined in logix_deflt
        /// per this client for the add. pages
        /// </summary>
        public string BasicPricePage
        {
            get { return m_BasicPricePage; }
        }

        /// <summary>
        /// a flag if true, will allow the caller to proceed to the 2nd stage of the control
        /// </summary>
        public bool CanAdvanceToSecondStage
        {
            get
            {
                if (String.IsNullOrEmpty(m_defaultAlbumImagePath))
                {
                    Tracer.SetLastError("PrepareForNewAlbum was not successful", 0);
                    return false;
                }
                if (m_currentPhysAlbum == null)
                {
                    Tracer.SetLastError("No album type was set", 0);
                    return false;
                }
                if (HasAlbumCovers)
                {
                    if (m_currentCover == null)
                    {
                        Tracer.SetLastError("No cover was set", 0);
                        return false;
                    }
                }
                if (String.IsNullOrEmpty(m_albumUserDescription))
                {
                    Tracer.SetLastError("No description name was set for the album", 0);
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// a public method to init the control. Before it is to be called, make sure
        /// that AlbumData is not null.  Then, use the public properties and methods to
        /// establish the user album selection and data.
        /// call FinishCreation when done either with AbortCreation or without.
        /// </summary>
        /// <returns>true on success</returns>
        public bool PrepareForReorder()
        {
            m_isPreparingForReorder = true;

            if (ObdeVan.ObdeVan.Config.AlbumIO == null)
            {
                Tracer.SetLastError("ObdeVan was not fully init");
                return false;
            }
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData == null)
            {
                Tracer.SetLastError("No album is open");
                return false;
            }

            m_defaultAlbumImagePath = Path.Combine(ObdeVan.ObdeVan.Config.CommonData.ResourcesFolder, "DefaultAlbum.jpg");

            // get the list of all available albums and generate approved list
            m_physAlbums.Clear();
            m_allAlbums.Clear();
            string canReorderAlbumReasons = String.Empty;
            string log;
            foreach (TemplateFileAlbumType cpa in ObdeVan.ObdeVan.Config.CommonData.PhysAlbums)
            {
                log = cpa.AlbumTypeData.Name + ", " + cpa.AlbumTypeData.AlbumProductType.ToString() + ":";
                if (GeneralUtils.ValidatePhysicalAlbum(cpa.AlbumTypeData, ObdeVan.ObdeVan.Config.CommonData))
                {
                    log += " validated";
                    if (cpa.AlbumTypeData.AlbumProductType == AlbumProductTypes.VerticalSaddleStitch)
                    {
                        log += " but is Vertical";
                    }
                    else
                    {
                        if (cpa.AlbumTypeData.Name != ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name)
                        {
                            if (!CanReorderAlbum(cpa.AlbumTypeData, ref canReorderAlbumReasons))
                            {
                                // If we can't rearrange the album don't even bother showing it.
                                // This will prevent Spread <-> SinglePage translations from being offered, which will never work.
                                log += " but CanReorderAlbum() returned false: " + canReorderAlbumReasons;
                                LogWriter.WriteLog("Trace", log, 1);
                                continue;
                            }
                        }

                        LogWriter.WriteLog("Trace", log, 1);
                        m_allAlbums.Add(cpa);
                    }
                }
            }

            // generate category names list
            m_albumCategories.Clear();
            m_albumCategories.Add(ApplicationTexts.Global.Text(102)); //All Categories
            for (int index = 0; index < m_allAlbums.Count; index++)
            {
                string category = m_allAlbums[index].AlbumTypeData.Category;
                if (!String.IsNullOrEmpty(category))
                {
                    if (m_albumCategories.IndexOf(category) == -1)
                    {
                        m_albumCategories.Add(category);
                    }
                }
            }

            m_albumUserDescription = "My Family Album";

            SetCategoryByIndex(0);
            m_isPreparingForReorder = false; // for the next calls...
            SetAlbumTypeByIndex(0);

            return true;
        }

        private bool CanReorderAlbum(AlbumTypeData albumTypeData)
        {
            string reason = String.Empty;
            return CanReorderAlbum(albumTypeData, ref reason);
        }

        private bool CanReorderAlbum(AlbumTypeData albumTypeData, ref string reasonMsg)
        {
            reasonMsg = String.Empty;
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData == null)
            {
                reasonMsg = ".AlbumData is NULL";
                return true;
            }
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData == null)
            {
                reasonMsg = ".AlbumTypeData is NULL";
                return true;
            }

            int numMiddle = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.CalcMiddlePagesNumber(ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
            int newMinPageCount = albumTypeData.MinPageCount;
            int newMaxPageCount = albumTypeData.MaxPageCount;
            if (numMiddle > newMaxPageCount)
            {
                reasonMsg = "AlbumData.AlbumOrderData.Pages.Count > albumTypeData.MaxPageCount (" + numMiddle + ", " + newMaxPageCount + ")";
                return false;
            }
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover
                || albumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCoverType != albumTypeData.EditableCoverType)
                {
                    reasonMsg = "AlbumTypeData.EditableCoverType is MultiPartCover while CommonData.AlbumData.AlbumTypeData is NOT";
                    return false;
                }
            }
            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumProductType == albumTypeData.AlbumProductType
                && ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.BindingMethod == albumTypeData.BindingMethod
                && ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCover == albumTypeData.EditableCover
                && ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableInsideCover == albumTypeData.EditableInsideCover
                && ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.RightToLeft == albumTypeData.RightToLeft)
                return true;

            reasonMsg = "general mismatch:\r\n";
            reasonMsg += "AlbumProductType: " + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumProductType + ", " + albumTypeData.AlbumProductType;
            reasonMsg += "BindingMethod: " + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.BindingMethod + ", " + albumTypeData.BindingMethod;
            reasonMsg += "EditableCover: " + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCover + ", " + albumTypeData.EditableCover;
            reasonMsg += "EditableInsideCover: " + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableInsideCover + ", " + albumTypeData.EditableInsideCover;
            reasonMsg += "RightToLeft: " + ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.RightToLeft + ", " + albumTypeData.RightToLeft;

            return false;
        }

        public bool SetCategoryByName(string categoryName)
        {
            if (String.IsNullOrEmpty(categoryName))
            {
                if (m_albumCategories.Count > 0) categoryName = m_albumCategories[0];
            }
            int index = m_albumCategories.IndexOf(categoryName);
            if (index == -1)
            {
                Tracer.SetLastError("SetCategoriesByName: " + categoryName + " not found");
                return false;
            }
            return SetCategoryByIndex(index);
        }

        public bool SetCategoryByIndex(int index)
        {
            if (index < 0 || index >= m_albumCategories.Count)
            {
                Tracer.SetLastError("SetCategoriesByIndex: index " + index.ToString() + " is out of range");
                return false;
            }

            m_currentCategory = m_albumCategories[index];
            bool resetCurrent = true;
            
            // create the sub-list for this category
            m_physAlbums.Clear();
            for (int idx = 0; idx < m_allAlbums.Count; idx++)
            {
                TemplateFileAlbumType cpa = m_allAlbums[idx];
                bool addToList = false;
                if (index == 0 || m_currentCategory == String.Empty)
                {
                    // all categories case
                    addToList = true;
                }
                else
                {
                    if (m_allAlbums[idx].AlbumTypeData.Category == m_currentCategory) addToList = true;
                }
                if (addToList)
                {
                    m_physAlbums.Add(cpa);
                    
                    // if the old cur album is in new category, then do not reset
                    if (cpa == m_currentPhysAlbum) resetCurrent = false;
                }
            }

            if (resetCurrent)
            {
                // the current default choice is not in the particular category selected
                ZeroCurrentAlbum();
                if (PhysAlbums.Count > 0) SetAlbumTypeByIndex(0);
            }

            return true;
        }

        public bool SetAlbumTypeByName(string albumName)
        {
            // reset current data
            ZeroCurrentAlbum();

            // set current album according to name
            int index = -1;
            for (int idx = 0; idx < m_physAlbums.Count; idx++)
            {
                if (m_physAlbums[idx].AlbumTypeData.Name == albumName)
                {
                    index = idx;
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

        public bool SetAlbumTypeByIndexA(int index)
        {
            ZeroCurrentAlbum();

            if (index < 0 || index >= m_physAlbums.Count)
            {
                Tracer.SetLastError("SetAlbumTypeByInt - Index " + index.ToString() + " out of range");
                return false;
            }

            // set current album according to name
            m_currentPhysAlbum = m_physAlbums[index];

            // read template set
            m_fileTemplateSet = new FileTemplateSet();
            if (m_fileTemplateSet.ReadTemplateSet(ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, m_currentPhysAlbum.AlbumTypeData.TemplateSetName) == false)
            {
                Tracer.SetLastError("Could not ReadTemplateSet");
                return false;
            }

            return true;
        }

        public bool SetAlbumTypeByIndex(int index)
        {
            ZeroCurrentAlbum();

            if (index < 0 || index >= m_physAlbums.Count)
            {
                Tracer.SetLastError("SetAlbumTypeByInt - Index " + index.ToString() + " out of range");
                return false;
            }

            // set current album according to name
            m_currentPhysAlbum = m_physAlbums[index];

            // read template set
            m_fileTemplateSet = new FileTemplateSet();
            if (m_fileTemplateSet.ReadTemplateSet(ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, m_currentPhysAlbum.AlbumTypeData.TemplateSetName) == false)
            {
                Tracer.SetLastError("Could not ReadTemplateSet");
                return false;
            }

            // preview picture
            m_previewPictureLoation = m_defaultAlbumImagePath;
            if (m_currentPhysAlbum.AlbumTypeData.PreviewPictures.Count > 0) m_previewPictureLoation = ((PreviewPictureData)m_currentPhysAlbum.AlbumTypeData.PreviewPictures[0]).PictureFullPath;

            BuildAlbumTypePropertiesText();
            BuildAlbumTypeCoversView();
            if (HasAlbumCovers) SelectAlbumCoverByIndex(0);

            // check for a sample picture
            string pathToSample = String.Empty;
            ArrayList foldersLocations = new ArrayList();
            GeneralUtils.FindMatchingTemplates(CurrentFileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, AlbumPageType.Middle, foldersLocations, false);
            for (int idx = 0; idx < foldersLocations.Count; idx++)
            {
                string locPath = (string)foldersLocations[idx];
                if (File.Exists(pathToSample = Path.Combine(locPath, GeneralUtils.SAMPLE_FILE_NAME)) == false)
                {
                    // look for default sample
                    pathToSample = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
                }
                if (File.Exists(pathToSample))
                {
                    try
                    {
                        Dictionary<AlbumPageType, string> templateDictAlbumLocation = null;
                        string templateLocation = NewAlbumDlg.GetTemplateFilePath(locPath);

                        templateDictAlbumLocation = BuildAlbumStructure(m_currentPhysAlbum.AlbumTypeData, m_fileTemplateSet.TemplateSet, locPath);
                    }
                    catch (Exception exp)
                    {
                        string msg = exp.Message;
                        continue;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// resets all the data of the currently selected album type
        /// </summary>
        private void ZeroCurrentAlbum()
        {
            m_AdditionalPrice = String.Empty;
            m_AdditionalPricePages = String.Empty;
            m_AddPriceCaption = String.Empty;
            m_AddPricePage = String.Empty;
            m_AlbumPages = String.Empty;
            m_AlbumSize = String.Empty;
            m_BasicPrice = String.Empty;
            m_BasicPriceCaption = String.Empty;
            m_BasicPricePage = String.Empty;
            m_BasicPricePages = String.Empty;
            m_currentPhysAlbum = null;
            m_Description = String.Empty;
            m_fileTemplateSet = null;
            m_previewPictureLoation = String.Empty;
            m_SelectedAlbumTypeName = String.Empty;
            m_albumMinPages = 1;
            m_albumMaxPages = 123;
            m_CurrentAlbumCovers.Clear();
            m_currentCover = null;
            m_currentAlbumPrice = null;
            m_coverData = null;
        }

        /// <summary>
        /// builds the size, pages, price and description texts of the current album type
        /// </summary>
        private void BuildAlbumTypePropertiesText()
        {
            double width = m_currentPhysAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ? m_currentPhysAlbum.AlbumTypeData.Width / 2d : m_currentPhysAlbum.AlbumTypeData.Width;
            double height = m_currentPhysAlbum.AlbumTypeData.Height;
            if (ObdeVan.ObdeVan.Config.CommonData.ConfigData.Unit == UnitTypes.Inch)
            {
                width /= 2.54;
                height /= 2.54;
            }
            string unitText = ApplicationTexts.Global.Text(ObdeVan.ObdeVan.Config.CommonData.ConfigData.Unit == UnitTypes.Cm ? 80 : 81);
            m_AlbumSize = Math.Round(width, 2) + "x" + Math.Round(height, 2) + " " + unitText;

            // price of the album type for this customer
            AlbumPriceData albumPrice = OrderPriceData.GetAlbumPriceData(ObdeVan.ObdeVan.Config.CommonData.Prices, m_currentPhysAlbum.AlbumTypeData.Name, ObdeVan.ObdeVan.Config.CommonData.CustomerData.Number);
            if (albumPrice == null)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.Prices != null)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices != null)
                    {
                        for (int idx = 0; idx < ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices.Count; idx++)
                        {
                            AlbumPriceData priceData = (AlbumPriceData)ObdeVan.ObdeVan.Config.CommonData.Prices.AlbumPrices[idx];
                            if (priceData.Name == m_currentPhysAlbum.AlbumTypeData.Name)
                            {
                                albumPrice = priceData;
                                break;
                            }
                        }
                    }
                }
            }

            bool showPrice = !ObdeVan.ObdeVan.Config.CommonData.LocalConfig.HidePrice && albumPrice != null;
            m_albumPagesIncrement = 1;
            if (albumPrice != null)
            {
                m_currentAlbumPrice = albumPrice;
                if (albumPrice.AddPageCount > 0) m_albumPagesIncrement = albumPrice.AddPageCount;
            }

            m_AlbumPages = m_currentPhysAlbum.AlbumTypeData.MinPageCount.ToString() + " - " + m_currentPhysAlbum.AlbumTypeData.MaxPageCount.ToString();
            m_albumMinPages = m_currentPhysAlbum.AlbumTypeData.MinPageCount;
            m_albumMaxPages = m_currentPhysAlbum.AlbumTypeData.MaxPageCount;

            if (showPrice)
            {
                m_BasicPrice = ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(albumPrice.BasicPrice) + " " + ApplicationTexts.Global.Text(10532);
                m_AdditionalPrice = ObdeVan.ObdeVan.Config.CommonData.GetPriceWithCurrency(albumPrice.AddPrice);
                if (albumPrice.AddPrice > 0d) m_AdditionalPrice = m_AdditionalPrice + " " + ApplicationTexts.Global.Text(10532);
                string pagesText = ApplicationTexts.Global.Text(419);
                m_BasicPricePages = albumPrice.BasicPageCount.ToString() + " " + pagesText;
                m_AdditionalPricePages = albumPrice.AddPageCount.ToString() + " " + pagesText;
            }

            m_Description = m_currentPhysAlbum.AlbumTypeData.Description.Trim();
        }

        /// <summary>
        /// builds the list of covers available for the current album type
        /// </summary>
        private void BuildAlbumTypeCoversView()
        {
            if (m_currentPhysAlbum.AlbumTypeData.EditableCover)
            {
                ArrayList spreadCovers = new ArrayList();
                if (GeneralUtils.FindMatchingSpreadCovers(m_fileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, spreadCovers, false, m_currentPhysAlbum.AlbumTypeData))
                {
                    if (spreadCovers.Count == 1)
                    {
                        m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName((string)spreadCovers[0]), (string)spreadCovers[0], -1));
                    }
                    else
                    {
                        foreach (object item in spreadCovers)
                        {
                            string coverPath = (string)item;
                            m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName(coverPath), coverPath, m_CurrentAlbumCovers.Count + 1));
                        }
                    }
                }

                ArrayList spiralCovers = new ArrayList();
                if (GeneralUtils.FindMatchingTemplates(m_fileTemplateSet.TemplateSet, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, AlbumPageType.SpiralCover, spiralCovers, false, true))
                {
                    if (spiralCovers.Count == 1)
                    {
                        m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName((string)spiralCovers[0]), (string)spiralCovers[0], -1));
                    }
                    else
                    {
                        foreach (object item in spiralCovers)
                        {
                            string coverPath = (string)item;
                            m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, Path.GetFileName(coverPath), coverPath, m_CurrentAlbumCovers.Count + 1));
                        }
                    }
                }
            }

            foreach (AlbumCoverData coverData in m_currentPhysAlbum.AlbumTypeData.AlbumCovers)
            {
                m_CurrentAlbumCovers.Add(new CmbAlbumCoversItem(m_currentPhysAlbum, ObdeVan.ObdeVan.Config.CommonData, String.Format("{0}: {1}, {2}", ApplicationTexts.Global.Text(530), coverData.Material, coverData.Color), coverData));
            }
        }

        public bool SelectAlbumCoverByIndex(int index)
        {
            if (index < 0 || index >= m_CurrentAlbumCovers.Count)
            {
                Tracer.SetLastError("SelectAlbumCoverByIndex - Index " + index.ToString() + " out of range");
                return false;
            }

            m_currentCover = m_CurrentAlbumCovers[index];
            m_coverData = m_currentCover.CoverData;
            
            return true;
        }

        void AddExistingOrderView(AlbumOrderData albumOrderData)
        {
            // go through all the album templates (sorodny) and see if there is a middle
            bool foundMiddle = false;
            for (int idx = 0; idx < albumOrderData.Pages.Count; idx++)
            {
                if (foundMiddle = (((AlbumOrderData.AlbumPage)albumOrderData.Pages[idx]).PageType == AlbumPageType.Middle))
                {
                    break;
                }
            }

            if (foundMiddle)
            {
                string pathToSample = String.Empty;
                for (int idx = 0; idx < albumOrderData.Pages.Count; idx++)
                {
                    if (File.Exists(pathToSample = GeneralUtils.GetSamplePath(albumOrderData, ObdeVan.ObdeVan.Config.CommonData, idx)))
                    {
                        break;
                    }
                }
                if (!File.Exists(pathToSample))
                {
                    // look for default sample
                    pathToSample = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
                }
                if (File.Exists(pathToSample))
                {
                }
            }
        }

        string GetTemaplatePath(AlbumOrderData albumOrderData, AlbumOrderData.AlbumPage albumPage)
        {
            string retVal = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder;
            retVal = Path.Combine(retVal, albumOrderData.OrderData.Number);
            retVal = Path.Combine(retVal, albumPage.Name);
            retVal = Path.Combine(retVal, albumPage.Name + ".pck");

            return retVal;
        }

        Dictionary<AlbumPageType, string> BuildAlbumStructure(AlbumCommonData albumData, string templateFolder)
        {
            return this.BuildAlbumStructure(albumData.AlbumTypeData, albumData.TemplateSetData, templateFolder);
        }

        /// <summary>
        /// return the structure of an album as a dictionary from each AlbumPageType of the
        /// album to the path of its template file (empty if none was found).
        /// </summary>
        /// <returns>a Dictionary of AlbumPageType and template path</returns>
        Dictionary<AlbumPageType, string> BuildAlbumStructure(AlbumTypeData albumTypeData, TemplateSetData templateSetData, string templateLocation)
        {
            Dictionary<AlbumPageType, string> retVal = new Dictionary<AlbumPageType, string>();

            ArrayList albumPages = GeneralUtils.BuildAlbumStructure(albumTypeData);
            string src;
            for (int index = 0; index < albumPages.Count; index++)
            {
                src = String.Empty;
                if (albumPages[index] is AlbumPageType)
                {
                    switch ((AlbumPageType)albumPages[index])
                    {
                        case AlbumPageType.None:
                            break;
                        case AlbumPageType.SingleFirst:
                        case AlbumPageType.FirstPageBack:
                        case AlbumPageType.LastPageBack:
                        case AlbumPageType.SpreadFirst:
                        case AlbumPageType.SpreadLast:
                            ArrayList foldersLocations = new ArrayList();
                            GeneralUtils.FindMatchingTemplates(templateSetData, ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder, -1, (AlbumPageType)albumPages[index], foldersLocations, true, true);
                            if (foldersLocations.Count > 0)
                            {
                                src = (string)foldersLocations[0];
                            }
                            break;
                        case AlbumPageType.Middle:
                            if (templateLocation != null)
                            {
                                src = templateLocation;
                            }
                            break;
                        case AlbumPageType.SpreadCover:
                        case AlbumPageType.SpiralCover:
                            if (m_coverData is string)
                            {
                                src = (string)m_coverData;
                            }
                            break;
                    }
                }
                retVal.Add((AlbumPageType)albumPages[index], String.IsNullOrEmpty(src) ? String.Empty : Path.Combine(src, Path.ChangeExtension(Path.GetFileName(src), ".pck")));
            }

            return retVal;
        }

        public static ArrayList BuildAlbumStructure(AlbumTypeData physicalAlbum)
        {
            ArrayList theItems = new ArrayList();
            if (physicalAlbum.BindingMethod == BindingMethodTypes.Spread)
            {
                if (physicalAlbum.EditableCover)
                {
                    theItems.Add(AlbumPageType.SpreadCover);
                }
                if (physicalAlbum.EditableInsideCover)
                {
                    theItems.Add(AlbumPageType.SpreadFirst);
                }
                theItems.Add(AlbumPageType.Middle);
                if (physicalAlbum.EditableInsideCover)
                {
                    theItems.Add(AlbumPageType.SpreadLast);
                }
            }
            else if (physicalAlbum.BindingMethod == BindingMethodTypes.SinglePage)
            {
                if (physicalAlbum.EditableCover)
                {
                    theItems.Add(AlbumPageType.SpreadCover);
                }
                if (physicalAlbum.EditableInsideCover)
                {
                    theItems.Add(AlbumPageType.FirstPageBack);
                }
                else
                {
                    if (physicalAlbum.AlbumProductType == AlbumProductTypes.Book)
                    {
                        theItems.Add(AlbumPageType.SingleFirst);
                    }
                }
                theItems.Add(AlbumPageType.Middle);
                if (physicalAlbum.EditableInsideCover)
                {
                    theItems.Add(AlbumPageType.LastPageBack);
                }
            }
            return theItems;
        }

        public List<string> SourcePictures
        {
            get { return m_sourcePictures; }
        }

        public List<string> DestinationPictures
        {
            get { return m_destinationPictures; }
        }

        public List<bool> PictureWasCopied
        {
            get { return m_pictureWasCopied; }
        }


        public void AbortCreation()
        {
            //in case we created the album, delete the files
            if (m_createdAlbum != null)
            {
                try
                {
                    if (Directory.Exists(m_createdAlbum.AlbumOrderData.OrderData.FolderLocation))
                    {
                        Directory.Delete(m_createdAlbum.AlbumOrderData.OrderData.FolderLocation, true);
                    }
                }
                catch (Exception exp)
                {
                    Tracer.SetLastError("FinishCreation: " + exp.ToString(), 0);
                }
            }

            //restore the previous order
            if (lastOrderData != null)
            {
                ObdeVan.ObdeVan.Config.CommonData.AlbumData = lastOrderData;
                lastOrderData = null;
            }

            //restore the file from album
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

        public void FinishCreation()
        {
            // reset data 
            ZeroCurrentAlbum();
            m_createdAlbum = null;
            lastOrderData = null;
            albumData = null;
            orderId = String.Empty;
            m_pictureWasCopied.Clear();
            m_sourcePictures.Clear();
            m_destinationPictures.Clear();
            m_albumCategories.Clear();
            m_albumUserDescription = String.Empty;
            m_allAlbums.Clear();
            m_albumMinPages = 1;
            m_albumMaxPages = 123;
            m_currentAlbumPrice = null;
            m_physAlbums.Clear();
        }

        public AlbumCommonData AlbumData
        {
            get { return albumData; }
        }

        public AlbumCommonData CreatedAlbum
        {
            get { return m_createdAlbum; }
        }

        /// <summary>
        /// a method to create the various structure for core to render the album pages and
        /// set the custom order configuration.
        /// </summary> 
        /// <returns>new Order Number on success, empty string on failure</returns>
        public string ReOrderAlbum()
        {
            try
            {
                ResizeUtils resizeUtils = new ResizeUtils(ObdeVan.ObdeVan.Config.CommonData);

                AlbumOrderData albumOrderData = resizeUtils.DuplicateAlbum(ObdeVan.ObdeVan.Config.CommonData.AlbumData, m_currentPhysAlbum.AlbumTypeData, null);
                if (albumOrderData != null)
                {
                    ObdeVan.ObdeVan.Config.AddAlbumToOrderList(albumOrderData);
                    return albumOrderData.OrderData.Number;
                }
            }
            catch (Exception exp)
            {
                Tracer.SetLastError("ReOrderAlbum: " + exp.ToString());
                return String.Empty;
            }

            return String.Empty;
        }
        string orderId = String.Empty;
        AlbumCommonData albumData = null;
        AlbumCommonData lastOrderData = null;
        AlbumCommonData m_createdAlbum = null;
        ArrayList m_lastFilesFromAlbum = null;

        #endregion
    }
}
