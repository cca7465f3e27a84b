/*
 * Acts as the facade a host UI calls to drive the album editor. It sets up shared configuration,
 * keeps the list of saved orders, opens and closes one album at a time, and carries out page,
 * template, image, pricing and update actions on that album. Init must succeed first, because it
 * creates the CommonData and the AlbumMakerIO that nearly every other method dereferences;
 * OpenAlbum then fills CommonData.AlbumData and AlbumOrderData, and CheckAlbum guards most actions
 * by testing those. Many methods reach shared state through ObdeVan.ObdeVan.Config rather than
 * through this instance, so they act on whatever instance that static holds. Page edits go through
 * AlbumMakerIO and XCode page memory, followed by AdjustSpineText to rebuild a dynamic cover and
 * SaveAlbum to reprice and persist; several flows keep state in fields between calls, such as
 * add-page (prepare, select, add) and add-images (step 1, step 2).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Data.Common;
using TelbeLia.Files;
using TelbeLia.Controls;
using System.Windows.Forms;
using System.Drawing;
using AlbumMaker;
using AlbumMaker.Utils;
using System.Collections;
using TelbeLia.Objects;
using System.Drawing.Imaging;
using CrossPlatform;
using ObdeVan;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Holds little album data of its own beyond the flow fields below: the open album lives in the
    /// CommonData made by Init, and the controls and template collections created here are handed
    /// out through read-only properties, so the UI and shared code work on the same instances for
    /// the life of this object.
    /// </summary>
    public class AlbumMakerCfg
    {
        /// <summary>
        /// PCK path that AddAlbumPage inserts as a new middle page. InternalPrepareForAddPage
        /// clears it, DoAddPage fills it from the chosen add-page template, and a duplicate request
        /// overwrites it with the current page's PCK.
        /// </summary>
        private string m_templatePck;
        private int m_picsPerPage;
        /// <summary>
        /// When true, AddAlbumPage asks AddMiddlePage to keep the template's own background.
        /// InternalPrepareForAddPage sets it only when the order has no background image and a
        /// transparent background colour; duplicating a page always sets it.
        /// </summary>
        private bool m_useTmplBg;        
        private AddContentControl m_addContentCtrl = new AddContentControl();        
       
        /// <summary>
        /// Null until Init succeeds; CheckAlbum reports that case, but methods that skip CheckAlbum
        /// dereference it directly.
        /// </summary>
        private AlbumMaker.Utils.CommonData m_commonData = null;
        /// <summary>
        /// Created as the last step of a successful Init, after configuration and language texts
        /// are read, so page, order and save operations need Init to have returned true.
        /// </summary>
        private AlbumMaker.AlbumMakerIO m_albumIo = null;
        private FacebookGraphApiWrapper.FacebookPictureManager m_FacebookManager = new FacebookGraphApiWrapper.FacebookPictureManager();
        private List<TelbeLia.Objects.AlbumOrderData> m_AlbumOrders = new List<TelbeLia.Objects.AlbumOrderData>();
        private NewAlbumControl m_NewAlbumCtrl = new NewAlbumControl();
        private ReorderAlbumControl m_ReorderAlbumCtrl = new ReorderAlbumControl();
        private OrderAlbumControl m_OrderAlbumCtrl = new OrderAlbumControl();
        private ShoppingBasketControl m_ShoppingBasketCtrl = new ShoppingBasketControl();
        private WebPhotoShareControl m_WebPhotoShareCtrl = new WebPhotoShareControl();
        private BackupAndRestore m_BackupRestore = new BackupAndRestore();        
        private ImageInUseControl m_ImageInUseCtrl = new ImageInUseControl();
        /// <summary>
        /// Source file paths chosen for import; ClickedAddImages_Step1 reads it and
        /// ClickedImportImages clears it once the batch has been handed to AlbumMakerIO.
        /// </summary>
        private List<string> m_imagesToAdd = new List<string>();
        /// <summary>
        /// This list and the destination, copied-flag and step-1 lists are filled together in
        /// ClickedAddImages_Step1, so one index names one image in all four; step 1 clears all four
        /// before it starts.
        /// </summary>
        private List<string> m_imagesToAdd_SourceImages = new List<string>();
        private List<string> m_ImagesToAdd_DestinationImages = new List<string>();
        /// <summary>
        /// Per-image flag read by ClickedImportImages; only entries marked true are passed on, and
        /// step 1 marks every entry true.
        /// </summary>
        private List<bool> m_ImagesToAdd_ImageWasCopied = new List<bool>();
        /// <summary>
        /// Indexes into CommonData.Files; NeedsToAskUserForDeleteImages and ClickedRemoveImage skip
        /// any index outside 0 to Files.Count - 1 instead of failing.
        /// </summary>
        private List<int> m_ImagesToRemove = new List<int>();
        /// <summary>
        /// Filled by ClickedRemoveImage with two entries per valid image, the low-resolution path
        /// first and the high-resolution path second, so its count is twice the number of images
        /// removed.
        /// </summary>
        private List<string> m_ImagesToRemoveLocation = new List<string>();
        private List<PictureFileData> m_ImagesToAdd_Step1List = new List<PictureFileData>();
        /// <summary>
        /// Widths of the multi-part cover background strips as fractions of the cover width, from
        /// left to right; empty until SetMultiPartLayout computes them for an open album.
        /// </summary>
        private double[] m_MultiPartLayoutList = new double[0];
        /// <summary>
        /// Decimal separator, thousands separator and group size used by ToPrice, which reads them
        /// through ObdeVan.ObdeVan.Config rather than from this instance directly.
        /// </summary>
        private char m_decimalSep = '.';
        private char m_thousandsSep = ',';
        private int m_thousandCount = 3;
        /// <summary>
        /// Caches for CreateExplanationFile and OrderExplanationFile: null means the lookup has not
        /// run yet, and any string, even an empty one, means it has.
        /// </summary>
        private string m_CreateExplantaionFile = null;
        private string m_OrderExplanationFile = null;
        /// <summary>
        /// Spine heading text, font and colour that SetMultiPartLayout passes to
        /// MakeDynamicAlbumCover; AdjustSpineText passes only the colour, with empty text and a
        /// null font.
        /// </summary>
        private string strHeadingText = string.Empty;
        private Font fontHeading = null;
        private Color colorHeadingText = Color.Empty;

        /// <summary>
        /// Builds the three template collections: add-page (middle pages), whole-album (page type
        /// None) and cover (spread covers). Each receives this instance so it can reach the album
        /// state, and OpenAlbum and ClickedSaveAsTemplate refresh all three.
        /// </summary>
        public AlbumMakerCfg()
        {
            m_addPageTemplates = new TemplateCollection(this, AlbumPageType.Middle);
            m_albumTemplates = new TemplateCollection(this, AlbumPageType.None);
            m_albumCoverTemplates = new TemplateCollection(this, AlbumPageType.SpreadCover);
        }

        public AddContentControl AddContentCtrl
        {
            get { return m_addContentCtrl; }
        }        

        /// <summary>
        /// Init makes it; the album editor hands its own in, so the shared code that reaches it
        /// through ObdeVan.Config sees the editor's album.
        /// </summary>
        public AlbumMaker.Utils.CommonData CommonData
        {
            get { return m_commonData; }
            set { m_commonData = value; }
        }

        /// <summary>
        /// Returns a new 50-byte array holding the values 0 through 49 in order; each call
        /// allocates a fresh array.
        /// </summary>
        public byte[] GetSomeBytes()
        {
            byte[] res = new byte[50];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = (byte) i;
            }

            return res;
        }

        public AlbumMaker.AlbumMakerIO AlbumIO
        {
            get { return m_albumIo; }
        }

        public FacebookGraphApiWrapper.FacebookPictureManager FacebookManager
        {
            get { return m_FacebookManager; }
        }

        /// <summary>
        /// Returns the live list, not a copy. RefreshAlbumOrderList clears and refills it,
        /// AddAlbumToOrderList appends to it, DeleteAlbum removes from it, and GetAlbumData
        /// searches it by order number.
        /// </summary>
        public List<TelbeLia.Objects.AlbumOrderData> AlbumOrdersList
        {
            get { return m_AlbumOrders; }
        }

        public NewAlbumControl NewAlbumCtrl
        {
            get { return m_NewAlbumCtrl; }
        }

        public ReorderAlbumControl ReorderAlbumCtrl
        {
            get { return m_ReorderAlbumCtrl; }
        }

        public OrderAlbumControl OrderAlbumCtrl
        {
            get { return m_OrderAlbumCtrl; }
        }

        public ShoppingBasketControl ShoppingBasketCtrl
        {
            get { return m_ShoppingBasketCtrl; }
        }

        public WebPhotoShareControl WebPhotoShareCtrl
        {
            get { return m_WebPhotoShareCtrl; }
        }

        public BackupAndRestore BackupRestore
        {
            get { return m_BackupRestore; }
        }

        public ImageInUseControl ImageInUseCtrl
        {
            get { return m_ImageInUseCtrl; }
        }

        public List<string> ImagesToAdd
        {
            get { return m_imagesToAdd; }
        }

        public List<string> ImagesToAdd_SourceImages
        {
            get { return m_imagesToAdd_SourceImages; }
        }

        public List<string> ImagesToAdd_DestinationImages
        {
            get { return m_ImagesToAdd_DestinationImages; }
        }

        public List<bool> ImagesToAdd_ImageWasCopied
        {
            get { return m_ImagesToAdd_ImageWasCopied; }
        }

        public List<int> ImagesToRemove
        {
            get { return m_ImagesToRemove; }
        }

        public List<string> ImagesToRemoveLocation
        {
            get { return m_ImagesToRemoveLocation; }
        }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes the layout this object
        /// holds.
        /// </summary>
        public double[] MultiPartLayout
        {
            get { return m_MultiPartLayoutList; }
        }

        /// <summary>
        /// Splits the spread cover into background strips for the given layout code. It first
        /// rebuilds the current page template's dynamic cover from the album type's print data and
        /// page count. It then expresses the folding margin and the physical cover width as
        /// fractions of that template's width, gives the spine whatever remains, and stores the
        /// strips in m_MultiPartLayoutList, tracing inputs and result.
        /// </summary>
        public void SetMultiPartLayout(int layout)
        {
            // Cleared first so that, with no album open, MultiPartLayout reports an empty array
            // rather than the previous album's layout.
            m_MultiPartLayoutList = new double[0];

            if (m_commonData.AlbumData == null)
                return;

            // The cover is rebuilt before it is measured, so PageTemplate1.SizeX below is the
            // width after the spine has been sized for the current page count and the page and
            // cover thickness.
            m_commonData.PageTemplate1.MakeDynamicAlbumCover(m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX,
                m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY,
                m_commonData.PagesData.Count,
                m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness,
                m_commonData.AlbumData.AlbumTypeData.PrintData.CoverThickness,
                m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth,
                        m_commonData.AlbumData.AlbumTypeData.SpineAutoText != AlbumTypeData.SpineAutoTextType.None,
                        strHeadingText,
                        fontHeading,
                        colorHeadingText,
                        m_commonData.AlbumData.AlbumTypeData.DynamicSpineRotate,
                        m_commonData.AlbumData.AlbumTypeData.CoverFoldingTop,
                        m_commonData.AlbumData.AlbumTypeData.CoverFoldingBottom);

            string layoutTrace = "SetMultipartLayout(" + layout + "):\r\nPageX: " +
                 m_commonData.PageTemplate1.SizeX +
                 "\r\nFoldingSpace: " + m_commonData.AlbumData.AlbumTypeData.CoverMarks.FoldingSpace +
                 "\r\nCoverPhisicalWidth: " + m_commonData.AlbumData.AlbumTypeData.CoverMarks.CoverPhisicalWidth;

            // Maps the caller's integer to a MultiPratBgLayout value; the branches below handle
            // Whole, CoverSpineCover, FoldingCoverFolding and FoldingCoverSpineCoverFolding.
            MultiPratBgLayout BgLayout = EnumEx.IntToEnum<MultiPratBgLayout>(layout);

            double[] layoutList = null;
            // Both margins are divided by the cover width and rounded to four places. Example: a
            // width of 1000, a folding space of 20 and a cover width of 300 give 0.02 and 0.3.
            double foldingSpace = Math.Round( m_commonData.AlbumData.AlbumTypeData.CoverMarks.FoldingSpace / m_commonData.PageTemplate1.SizeX, 4);
            double coverPhysWidth = Math.Round(m_commonData.AlbumData.AlbumTypeData.CoverMarks.CoverPhisicalWidth / m_commonData.PageTemplate1.SizeX, 4);
            // The spine takes what the two folding margins and the two covers leave; with the
            // numbers above, 1 - 0.04 - 0.6 = 0.36.
            double spineWidth = Math.Round(1.0 - 2.0 * foldingSpace - 2.0 * coverPhysWidth, 4);

            if (BgLayout == MultiPratBgLayout.Whole)
            {
                // One strip spanning the full width.
                layoutList = new double[] { 1.0 };
            }
            else if(BgLayout == MultiPratBgLayout.CoverSpineCover)
            {
                // Each cover strip absorbs its own folding margin; the example values give 0.32,
                // 0.36 and 0.32, which sum to 1.
                layoutList = new double[] {
                    foldingSpace + coverPhysWidth,
                    spineWidth,
                    foldingSpace + coverPhysWidth }; 
            }
            else if (BgLayout == MultiPratBgLayout.FoldingCoverFolding)
            {
                // The middle strip joins both covers and the spine; the example values give 0.02,
                // 0.96 and 0.02.
                layoutList = new double[] {
                    foldingSpace, 
                    spineWidth + ( 2.0 * coverPhysWidth),
                    foldingSpace }; 
            }
            else if(BgLayout == MultiPratBgLayout.FoldingCoverSpineCoverFolding)
            {
                // Five strips with every part separate; the example values give 0.02, 0.3, 0.36,
                // 0.3 and 0.02.
                layoutList = new double[] {
                    foldingSpace, 
                    coverPhysWidth,
                    spineWidth,
                    coverPhysWidth, 
                    foldingSpace }; 
            }


            m_MultiPartLayoutList = layoutList;

            // The strip count and each fraction are appended to the trace text, which is then
            // written out in a single call.
            layoutTrace += "\r\nLayoutList size: " + m_MultiPartLayoutList.Length;
            for (int i = 0; i < m_MultiPartLayoutList.Length; i++)
            {
                layoutTrace += "\r\n[" + i + "]: " + m_MultiPartLayoutList[i];
            }
            Tracer.Trace(layoutTrace);
        }

        public char DecimalSep
        {
            get { return m_decimalSep; }
            set { m_decimalSep = value; }
        }

        /// <summary>
        /// String form of DecimalSep; the getter always returns a one-character string.
        /// </summary>
        public string DecimalSepStr
        {
            get { return string.Empty + DecimalSep; }
            set
            {
                // A null or empty value stores the NUL character. Only the first character of a
                // longer value is kept, so ",." stores a comma.
                if (string.IsNullOrEmpty(value))
                    value = string.Empty + '\0';
                DecimalSep = value[0];
            }
        }

        public char ThousandsSep
        {
            get { return m_thousandsSep; }
            set { m_thousandsSep = value; }
        }

        /// <summary>
        /// Follows the same rules as DecimalSepStr; storing NUL here makes ToPrice skip thousands
        /// grouping entirely.
        /// </summary>
        public string ThousandsSepStr
        {
            get { return string.Empty + ThousandsSep; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    value = string.Empty + '\0';
                ThousandsSep = value[0];
            }
        }

        /// <summary>
        /// Number of digits per group when ToPrice inserts thousands separators; 3 gives 1,234,567.
        /// </summary>
        public int ThousandCount
        {
            get { return m_thousandCount; }
            set { m_thousandCount = value; }
        }

        /// <summary>
        /// Looks the order up in AlbumOrdersList, then has AlbumMakerIO write the new description
        /// through the shared CommonData. Returns false when the order is unknown, when the update
        /// throws, or when the tracer holds any last error afterwards, because success is judged
        /// only by that error text being empty.
        /// </summary>
        public bool RenameAlbum(string orderNumber, string description)
        {
            try
            {
                AlbumOrderData orderData = GetAlbumData(orderNumber);

                if (orderData == null)
                    return false;

                AlbumMaker.AlbumMakerIO.UpdateAlbumDescription(ObdeVan.ObdeVan.Config.CommonData, orderData, description);                

                return Tracer.GetLastError() == string.Empty;
            }
            catch (Exception e)
            {
                // The full exception text is kept as the last error for the caller to read.
                Tracer.SetLastError("RenameAlbum: " + e.ToString());
                return false;
            }
        }


        /// <summary>
        /// Fills the given list with one TemplateDataInfo for each page of the open album's
        /// template set that has at least one picture element, giving its local files folder,
        /// picture count and page type. The list is cleared only after the album and null checks
        /// pass, so a failed check leaves its old contents.
        /// </summary>
        public void ReadTemplateData(List<TemplateDataInfo> templateDataList)
        {
            if (!CheckAlbum(@"ReadTemplateData"))
                return;

            if (templateDataList == null)
                return;

            templateDataList.Clear();

            // Pages come from the template set of the open album, not from the album's own pages.
            TemplateSetData data = ObdeVan.ObdeVan.Config.CommonData.AlbumData.TemplateSetData;

            // A scratch order and album data exist only so each template page can be wrapped as an
            // AlbumPage and its file locations read; the order's number is the template set name,
            // and the order is flagged as having a template folder.
            AlbumOrderData order = new AlbumOrderData();
            AlbumTypeData albumTypeData = new AlbumTypeData();

            AlbumCommonData albumCommonData = new AlbumCommonData();
            albumCommonData.AlbumOrderData = order;
            albumCommonData.AlbumTypeData = albumTypeData;

            order.OrderData.HasTemplateFolder = true;
            order.OrderData.Number = data.Name;

            for (int i = 0; i < data.Pages.Count; i++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page)data.Pages[i];

                AlbumOrderData.AlbumPage albumPage = new AlbumOrderData.AlbumPage(albumCommonData);
                albumPage.Name = page.Name;

                TelbeLia.Files.TemplateFileSingle templateFileSingle = new TelbeLia.Files.TemplateFileSingle();
                int nPics = -1;
                // First asks XCode to count picture elements straight from the PCK path with no
                // page memory loaded; a negative result means the path alone was not enough.
                nPics = ObdeVan.XCode.GetNumOfPictureElementsEx(IntPtr.Zero, albumPage.PckFileLocation);

                if (nPics < 0)
                {
                    // no generic XCode PCK. try to parse using the templateFileSingle
                    if (templateFileSingle.ReadPage(albumPage.PckFileLocation))
                    {
                        // Retries with the page loaded into memory by TemplateFileSingle.
                        nPics = ObdeVan.XCode.GetNumOfPictureElementsEx(templateFileSingle.GL_PageMem, albumPage.PckFileLocation);                        
                    }
                }

                // Pages with zero picture elements, or whose count stayed negative, are left out
                // of the list.
                if (nPics > 0)
                {
                    TemplateDataInfo tmplDataInfo = new TemplateDataInfo( albumPage.LocalFilesLocation, nPics, page.PageType);
                    templateDataList.Add(tmplDataInfo);
                }

                // Releases the page loaded by ReadPage on every pass, whether or not the page was
                // added.
                templateFileSingle.Clean();
            }
        }


        /// <summary>
        /// Asks the local configuration on every call and returns an empty string when it reports
        /// no file; OrderExplanationFile does the same lookup but caches the result.
        /// </summary>
        public string GetOrderExplanationScreen()
        {
            string fileName = string.Empty;
            if (!CommonData.LocalConfig.GetOrderExplanationFileName(ref fileName))
                return string.Empty;

            return fileName;
        }

        public string GetCreateExplanationScreen()
        {
            string fileName = string.Empty;
            if (!CommonData.LocalConfig.GetCreateExplanationFileName(ref fileName))
                return string.Empty;

            return fileName;
        }

        /// <summary>
        /// Rebuilds the image-in-use control from scratch. The control is reset, then every
        /// non-empty picture name found in each loaded page is reported, trimmed, once per
        /// occurrence. With no album open the control stays empty, and pages without a
        /// TemplateFileSingle or without page memory contribute nothing.
        /// </summary>
        public void RefreshImageInUseList()
        {
            // Goes through ObdeVan.ObdeVan.Config, so it updates the control held by that
            // instance.
            ObdeVan.ObdeVan.Config.ImageInUseCtrl.ResetImages();

            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData != null)
            {
                for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.PagesData.Count; i++)
                {
                    AlbumMaker.Utils.PageData pageData = (AlbumMaker.Utils.PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[i];

                    if (pageData.TemplateFileSingle != null && pageData.TemplateFileSingle.GL_PageMem != IntPtr.Zero)
                    {
                        List<string> imageNames = XCode.GetAllPicturesNamesInPage(pageData.TemplateFileSingle.GL_PageMem);

                        if (imageNames != null)
                        {
                            for (int j = 0; j < imageNames.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(imageNames[j]))
                                {
                                    // A picture placed on two pages, or twice on one page, is
                                    // reported twice.
                                    ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImageAddedToPage(imageNames[j].Trim());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches AlbumOrdersList in order for the first entry whose number equals orderNumber
        /// exactly, skipping entries with no OrderData. Returns null and sets the last error when
        /// the number is null or empty, when nothing matches, or when the search throws.
        /// </summary>
        public AlbumOrderData GetAlbumData(string orderNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(orderNumber))
                {
                    Tracer.SetLastError(@"orderNumber is empty'");
                    return null;
                }

                AlbumOrderData album = null;                

                for (int i = 0; i < AlbumOrdersList.Count; i++)
                {
                    if (AlbumOrdersList[i].OrderData != null)
                    {
                        if (AlbumOrdersList[i].OrderData.Number == orderNumber)
                        {
                            album = AlbumOrdersList[i];
                            break;
                        }
                    }
                }

                if (album == null)
                {
                    Tracer.SetLastError("Cannot find order " + orderNumber);
                    return null;
                }

                return album;
            }
            catch (Exception e)
            {
                Tracer.SetLastError("GetAlbumData: " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Opens one saved order as the current album. It closes the previous album, reads the
        /// order's pages and its template set, validates the result and settles the customer
        /// number. It then sets page display names, points XCode at the pictures folder, selects
        /// the first page and refreshes the template and image-in-use lists. Any failure returns
        /// false with a localized message in the tracer's last error.
        /// </summary>
        public bool OpenAlbum(string orderNumber)
        {
            try
            {
                // The previous album's pages are released before the lookup, so even a request for
                // an unknown order leaves no album open.
                CloseAlbum();

                AlbumOrderData album = GetAlbumData(orderNumber);

                if (album == null)
                    return false;

                // A fresh AlbumCommonData is given to AlbumMakerIO below, so reading pages fills
                // this object rather than one left over from another album.
                m_commonData.AlbumData = new AlbumCommonData();
                m_commonData.AlbumOrderData = album;

                string lastError = string.Empty;

                m_albumIo.AlbumData = m_commonData.AlbumData;

                // A new Form, never shown, is created only to satisfy ReadOrderPages' parameter.
                Form mainImageForm = new Form();

                if (!m_albumIo.ReadOrderPages(true, mainImageForm, true))
                {
                    // Each failure path clears AlbumOrderData and AlbumData so that CheckAlbum
                    // reports no open album. When the IO layer left error text, it is placed above
                    // the localized message with a blank line between.
                    m_commonData.AlbumOrderData = null;
                    m_commonData.AlbumData = null;

                    lastError = m_albumIo.LastError;

                    if (!string.IsNullOrEmpty(lastError)) lastError += "\n\n";

                    lastError += ApplicationTexts.Global.Text(10002);

                    Tracer.SetLastError(lastError);
                    return false;
                }

                if (!m_albumIo.ReadAlbumTemplateSet())
                {
                    // The template set name is read before AlbumData is cleared, because the
                    // message below needs it.
                    string templateSetName = m_commonData.AlbumData.AlbumTypeData.TemplateSetName;

                    m_commonData.AlbumOrderData = null;
                    m_commonData.AlbumData = null;

                    lastError = m_albumIo.LastError;

                    if (!string.IsNullOrEmpty(lastError)) lastError += "\n\n";

                    lastError += ApplicationTexts.Global.Text(10162) + ": " + templateSetName;

                    Tracer.SetLastError(lastError);
                    return false;
                }                

                // Validate album data                
                if (!GeneralUtils.ValidateAlbum(m_commonData, ref lastError))
                {
                    // Validation failures clear the album the same way; ValidateAlbum may already
                    // have put its own reason into lastError.
                    m_commonData.AlbumOrderData = null;
                    m_commonData.AlbumData = null;

                    if (!string.IsNullOrEmpty(lastError))
                        lastError += "\n\n";

                    lastError += ApplicationTexts.Global.Text(10219);

                    Tracer.SetLastError(lastError);
                    return false;
                }

                m_commonData.FileTemplateSet = null;

                // A regular user's own customer number is stamped on the order. A lab user instead
                // takes the number from a User.ini file in the order's folder under BaseFolder;
                // when that file is absent or unreadable, both the order's number and the current
                // customer's number become empty.
                if (!m_commonData.IsLabUser)
                {
                    m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number;
                }
                else
                {
                    // check if the album has local contact data
                    string contactFileName = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + "User.ini";
                    if (File.Exists(contactFileName) && ContactDetailsFile.ReadContactData(contactFileName, (ContactData)m_commonData.CustomerData, true))
                    {
                        m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number;
                    }
                    else
                    {
                        m_commonData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.CustomerData.Number = string.Empty;
                    }
                }

                if (m_commonData.PagesData != null)
                {
                    // Each page gets a display name from GeneralUtils; the page data list and the
                    // order's page list are indexed together, so they must have the same length.
                    for (int i = 0; i < m_commonData.PagesData.Count; i++)
                    {
                        string albumPageName = GeneralUtils.GetAlbumPageName(m_commonData, i);
                        ((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[i]).DisplayName = albumPageName;
                    }
                }

                // XCode is pointed at the order's pictures folder only after the pages and the
                // template set have been read.
                XCode.LoadAlbum(m_commonData.AlbumOrderData.OrderData.PicturesLocation);

                try
                {
                    // Selecting page 0 runs in its own try block; an exception from that setter is
                    // swallowed and the open still succeeds.
                    ObdeVan.ObdeVan.Config.CommonData.Page1 = 0;
                }
                catch (Exception eIgnore)
                {
                    string sIgnore = eIgnore.Message;
                }

                // The three template lists depend on the album type just opened, so they are
                // refreshed here and not earlier.
                AddPageTemplate.RefreshTemplateList();
                AlbumTemplates.RefreshTemplateList();
                AlbumCoverTemplates.RefreshTemplateList();

                // Runs last, once page memory is loaded, because it reads the picture names from
                // each page.
                ObdeVan.ObdeVan.Config.RefreshImageInUseList();
            }
            catch (Exception e)
            {
                // Any exception in the steps above returns false; whatever was already set on
                // CommonData before the exception stays as it was.
                Tracer.SetLastError("Open Album: " + e.ToString(), 1);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Releases the current album. It closes the album's pages, forces a garbage collection and
        /// logs the managed memory still in use, resets the image-in-use control and clears
        /// AlbumData. Exceptions are caught and recorded together with the stage reached, so the
        /// method never throws.
        /// </summary>
        public void CloseAlbum()
        {
            // Stage marker included in the error text so a failure can be located. It jumps to 10
            // when pages are closed and to 20 when the image control is reset, and increments
            // between steps. Example: a throw inside ResetImages reports step 20, and a throw
            // after it reports 21 or later.
            int stage = 0;
            try
            {
                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData != null)
                {
                    stage = 10;
                    ObdeVan.ObdeVan.Config.CommonData.AlbumData.ClosePages();
                }

                stage++;

                long memorySize = -1;

                stage++;

                // Collects before calling GC.GetTotalMemory so the logged figure reflects only
                // memory still referenced after the pages were closed.
                GC.Collect();
                memorySize = GC.GetTotalMemory(false);

                stage++;

                if (ObdeVan.ObdeVan.Config.ImageInUseCtrl != null)
                {
                    stage = 20;

                    ObdeVan.ObdeVan.Config.ImageInUseCtrl.ResetImages();

                    stage++;
                }
                else
                {
                    // A null control is recorded as an error, but the rest of the close still
                    // runs.
                    Tracer.SetLastError("CloseAlbum: ImageInUseCtrl is NULL", 0);
                }

                LogWriter.WriteLog(@"ElmeFen", "CloseAlbum: after GC, memory is " + memorySize + " bytes", 1);

                stage++;

                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData != null)
                {
                    // Only AlbumData is cleared here; AlbumOrderData is left for OpenAlbum to
                    // replace.
                    ObdeVan.ObdeVan.Config.CommonData.AlbumData = null;
                }

                stage++;
            }
            catch (Exception e)
            {
                Tracer.SetLastError("CloseAlbum (step " + stage.ToString() + "): " + e.ToString(), 0);
            }
        }


        /// <summary>
        /// Makes the page at index the current page. An album must be open, but the page-selection
        /// check is skipped because the current selection is the thing being replaced. An index
        /// outside 0 to PagesData.Count - 1 fails with a traced error.
        /// </summary>
        public bool ClickedSelectPage(int index)
        {
            if (!CheckAlbum(@"SelectPage", false))
                return false;

            if (index < 0 || index >= m_commonData.PagesData.Count)
            {
                Tracer.SetLastError(string.Concat("SelectPage: Index ", index, " is out of range"));
                return false;
            }

            m_commonData.Page1 = index;

            return true;
        }

        /// <summary>
        /// The report is built by GeneralUtils from this instance's CommonData; no album check is
        /// made first.
        /// </summary>
        public string ClickedShowReport()
        {
            return GeneralUtils.CreateReport(m_commonData);
        }

        /// <summary>
        /// Returns true when the album's reading direction differs from the interface's, for
        /// example a right-to-left album shown in a left-to-right interface. Matching directions,
        /// or a failed album check, give false.
        /// </summary>
        public bool IsPageButtonsReversed()
        {
            if (!CheckAlbum(@"IsPageButtonReversed", false))
                return false;

            if (m_commonData.IsAlbumRightToLeft() == false && ApplicationTexts.Global.RightToLeft == false)
                return false;

            if (m_commonData.IsAlbumRightToLeft() == true && ApplicationTexts.Global.RightToLeft == true)
                return false;
            return true;
        }

        /// <summary>
        /// Moves the current page one place forward in the album by swapping it with its neighbour,
        /// rather than only changing the view. When the page buttons are reversed, the swap goes
        /// the other way so the button keeps its on-screen direction.
        /// </summary>
        public void ClickedPageForward()
        {
            if (!CheckAlbum(@"ClickedPageForward"))
                return;

            if (!IsPageButtonsReversed())
                MoveForward();
            else
                MoveBackwards();
        }

        /// <summary>
        /// Mirror of ClickedPageForward with the two directions exchanged.
        /// </summary>
        public void ClickedPageBackward()
        {
            if (!CheckAlbum(@"ClickedPageBackward"))
                return;

            if (!IsPageButtonsReversed())
                MoveBackwards();
            else
                MoveForward();
        }

        /// <summary>
        /// Runs the full check, including the page selection.
        /// </summary>
        private bool CheckAlbum(string checkingMethod)
        {
            return CheckAlbum(checkingMethod, true);
        }

        /// <summary>
        /// Tests the preconditions in order and stops at the first one that fails: Init has run, an
        /// album is open, language texts are loaded, and, when checkPage is true, Page1 is within
        /// the page range. The failure text is prefixed with checkingMethod when one is given and
        /// stored as the tracer's last error before false is returned.
        /// </summary>
        private bool CheckAlbum(string checkingMethod, bool checkPage)
        {
            string error = string.Empty;

            if (m_commonData == null)
            {
                error = @"Init was not run or was unsuccessful";
            }
            else if (m_commonData.AlbumOrderData == null)
            {
                error = @"No album is opened";
            }
            else if (ApplicationTexts.Global == null)
            {
                error = @"Error reading languages";
            }
            else if (checkPage && (m_commonData.Page1 < 0 || m_commonData.Page1 > m_commonData.PagesData.Count))
            {
                error = @"no album page is selected";
            }

            if (!string.IsNullOrEmpty(error))
            {
                if (!string.IsNullOrEmpty(checkingMethod))
                {
                    error = checkingMethod + ": " + error;
                }

                Tracer.SetLastError(error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the material, colour and texture of the external cover at index into the open
        /// order. Fails with a traced error when no album is open, when the album type has no cover
        /// list or an empty one, or when index falls outside that list.
        /// </summary>
        public bool ClickedSelectExternalCover(int index)
        {
            if (CommonData.AlbumData == null)
            {
                Tracer.SetLastError(@"ClickedSelectExternalCover: no album is open");
                return false;
            }

            if (CommonData.AlbumData.AlbumTypeData.AlbumCovers == null)
            {
                Tracer.SetLastError(@"ClickedSelectExternalCover: Album " + CommonData.AlbumData.AlbumTypeData.Name + " does not contain any external covers");
                return false;
            }

            if (CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count == 0)
            {
                Tracer.SetLastError(@"ClickedSelectExternalCover: Album " + CommonData.AlbumData.AlbumTypeData.Name + " does not contain any external covers");
                return false;
            }

            if (index < 0 || index >= CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count)
            {
                Tracer.SetLastError(@"ClickedSelectExternalCover: index " + index + " is out of range of " + CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count);
                return false;
            }

            AlbumCoverData albumCoverData = (AlbumCoverData)CommonData.AlbumData.AlbumTypeData.AlbumCovers[index];

            CommonData.AlbumData.AlbumOrderData.CoverMaterial = albumCoverData.Material;
            CommonData.AlbumData.AlbumOrderData.CoverColor = albumCoverData.Color;
            CommonData.AlbumData.AlbumOrderData.CoverTexture = albumCoverData.Texture;

            return true;
        }

        /// <summary>
        /// Empties the three cover fields that ClickedSelectExternalCover sets; an album must be
        /// open.
        /// </summary>
        public void ClearExternalCover()
        {
            CommonData.AlbumData.AlbumOrderData.CoverMaterial = string.Empty;
            CommonData.AlbumData.AlbumOrderData.CoverColor = string.Empty;
            CommonData.AlbumData.AlbumOrderData.CoverTexture = string.Empty;
        }

        /// <summary>
        /// True only when an album is open and its type lists at least one external cover; a null
        /// at any level gives false rather than an exception.
        /// </summary>
        public bool HasExternalCoverMenu
        {
            get
            {
                bool res = false;

                if (CommonData.AlbumData != null)
                {
                    if (CommonData.AlbumData.AlbumTypeData != null)
                    {
                        if (CommonData.AlbumData.AlbumTypeData.AlbumCovers != null)
                        {
                            if (CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count > 0)
                            {
                                res = true;
                            }
                        }
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// True when the open album has pages loaded, its cover type is a dynamic wrap or
        /// multi-part cover, and either the page thickness or the minimum spine width is above
        /// 0.001. AdjustSpineText tests the same condition before rebuilding the cover.
        /// </summary>
        public bool NeedsToDrawDynamicSpine()
        {
            if (ObdeVan.ObdeVan.Config.CommonData.PagesData != null)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.PagesData.Count > 0)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.AlbumData != null)
                    {
                        if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages != null)
                        {
                            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages.Count > 0)
                            {
                                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData != null)
                                {
                                    // The null checks above read through ObdeVan.ObdeVan.Config,
                                    // while the tests from here on read this instance's
                                    // m_commonData, so both must refer to the same CommonData.
                                    if (m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover ||
                                        m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover )
                                    {
                                        // Values at or below 0.001 count as zero, so an album type
                                        // with neither a page thickness nor a minimum spine width
                                        // never gets a dynamic spine.
                                        if (m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness > 0.001 ||
                                            m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth > 0.001)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the album's dynamic cover so the spine matches the current page count. Under
        /// the same conditions as NeedsToDrawDynamicSpine, it finds the first page of type
        /// SpreadCover, calls MakeDynamicAlbumCover on its template with the printed cover size and
        /// the current page count, and marks the template as changed. Page add, delete and template
        /// changes call it afterwards.
        /// </summary>
        public void AdjustSpineText()
        {
            if (ObdeVan.ObdeVan.Config.CommonData.PagesData != null)
            {
                if (ObdeVan.ObdeVan.Config.CommonData.PagesData.Count > 0)
                {
                    if (ObdeVan.ObdeVan.Config.CommonData.AlbumData != null)
                    {
                        if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages != null)
                        {
                            if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages.Count > 0)
                            {
                                if (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData != null)
                                {
                                    if (m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover ||
                                        m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
                                    {
                                        if (m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness > 0.001 ||
                                            m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth > 0.001)
                                        {
                                            // Searches for the first spread cover page; when there
                                            // is none, nothing is rebuilt.
                                            int coverPageIndex = -1;
                                            for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages.Count; i++)
                                            {
                                                AlbumOrderData.AlbumPage pg = (AlbumOrderData.AlbumPage)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages[i];
                                                if (pg.PageType == AlbumPageType.SpreadCover)
                                                {
                                                    coverPageIndex = i;
                                                    break;
                                                }
                                            }

                                            if (coverPageIndex > -1)
                                            {
                                                AlbumMaker.Utils.PageData pageData = (AlbumMaker.Utils.PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[coverPageIndex];
                                                if (pageData.TemplateFileSingle != null)
                                                {
                                                    double pageX = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX;
                                                    double pageY = m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY;

                                                    // Unlike SetMultiPartLayout, passes empty heading
                                                    // text and a null font, keeping only the heading
                                                    // colour.
                                                    pageData.TemplateFileSingle.MakeDynamicAlbumCover(pageX,
                                                        pageY,
                                                        m_commonData.PagesData.Count,
                                                        m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness,
                                                        m_commonData.AlbumData.AlbumTypeData.PrintData.CoverThickness,
                                                        m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth,
                                                        m_commonData.AlbumData.AlbumTypeData.SpineAutoText != AlbumTypeData.SpineAutoTextType.None,
                                                        string.Empty,
                                                        null,
                                                        colorHeadingText,
                                                        m_commonData.AlbumData.AlbumTypeData.DynamicSpineRotate,
                                                        m_commonData.AlbumData.AlbumTypeData.CoverFoldingTop,
                                                        m_commonData.AlbumData.AlbumTypeData.CoverFoldingBottom);

                                                    pageData.TemplateFileSingle.GL_HasChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a flash preview of the open album in destDir, in a folder named Flash_Preview_
        /// followed by the order number, and returns the path of the preview HTML file. On failure
        /// it returns an empty string, with the reason in the tracer's last error. Source files are
        /// taken from the order's folder under AlbumBaseFolder.
        /// </summary>
        public string ClickedShowFlashPreview(string destDir)
        {
            string previewHtmlFile = string.Empty;
            string error = string.Empty;
            string sourceDir = Path.Combine(CommonData.ConfigData.AlbumBaseFolder, CommonData.AlbumOrderData.OrderData.Number);
            string finishedDestDir = Path.Combine(destDir, "Flash_Preview_" + CommonData.AlbumOrderData.OrderData.Number);

            try
            {
                // Any earlier preview for the same order is deleted first so old files do not mix
                // with new ones; if the delete throws, the method stops with a localized message
                // naming the folder.
                if (Directory.Exists(finishedDestDir))
                {
                    Directory.Delete(finishedDestDir, true);
                }
            }
            catch (Exception)
            {
                string sError = ObdeVan.ObdeVan.GetLangText(50005);
                string sAt = ObdeVan.ObdeVan.GetLangText(10186);
                string sFinishedErrorMsg = sError + " '" + finishedDestDir + "' " + sAt;
                Tracer.SetLastError(sFinishedErrorMsg);
                Tracer.Trace("bad exit 1 ( " + sFinishedErrorMsg + " ______________");
                return string.Empty;
            }

            // On failure, previewHtmlFile is forced back to empty whatever the preview routine
            // left in it, and a fixed message is used when the routine gave no error text.
            if (!AlbumFlashPreview.RunAlbumFlashPreview(sourceDir, finishedDestDir, ref previewHtmlFile, ref error))
            {
                Tracer.Trace("bad exit 2 ( " + error + " ______________");
                previewHtmlFile = string.Empty;
                Tracer.SetLastError(string.IsNullOrEmpty(error) ? @"fail to create album flash preview" : error);
            }

            return previewHtmlFile;
        }

        /// <summary>
        /// Path of the help page in the current language folder. Windows always gets
        /// AlbumMakerHelp.htm. Other systems get AlbumMakerHelpForMac.htm when that file exists,
        /// and the default otherwise, including when the existence check throws.
        /// </summary>
        public string HelpFile
        {
            get
            {
                string htmFileName = Path.Combine(Path.Combine(CommonData.ConfigData.LangFolder, CommonData.ConfigData.Lang), "AlbumMakerHelp.htm");            // default
                if (OsUtils.IsWin)
                    return htmFileName;

                bool hasHtm = false;
                string macHtmFileName = Path.Combine(Path.Combine(CommonData.ConfigData.LangFolder, CommonData.ConfigData.Lang), "AlbumMakerHelpForMac.htm");
                try
                {
                    hasHtm = File.Exists(macHtmFileName);
                }
                catch (Exception eIgnore)
                {
                    string sIgnore = eIgnore.Message;
                }

                if( hasHtm )
                    return macHtmFileName;              // mac

                return htmFileName;                     // default
            }
        }

        /// <summary>
        /// The lookup runs once. The field is set to empty before the lookup, so a lookup that
        /// finds nothing caches the empty string and is not retried for the life of this object.
        /// </summary>
        public string CreateExplanationFile
        {
            get
            {
                if (m_CreateExplantaionFile == null)
                {
                    m_CreateExplantaionFile = string.Empty;
                    CommonData.LocalConfig.GetCreateExplanationFileName(ref m_CreateExplantaionFile);
                }
                return m_CreateExplantaionFile; 
            }
        }

        /// <summary>
        /// Uses the same one-time caching as CreateExplanationFile, for the order explanation file.
        /// </summary>
        public string OrderExplanationFile
        {
            get 
            {
                if (m_OrderExplanationFile == null)
                {
                    m_OrderExplanationFile = string.Empty;
                    CommonData.LocalConfig.GetOrderExplanationFileName(ref m_OrderExplanationFile);
                }
                return m_OrderExplanationFile; 
            }
        }

        /// <summary>
        /// The three URL properties read the local configuration through ObdeVan.ObdeVan.Config on
        /// every call; nothing is cached here.
        /// </summary>
        public string PricesURL
        {
            get
            {
                return ObdeVan.ObdeVan.Config.CommonData.LocalConfig.PricesURL;                
            }
        }


        public string ContentURL
        {
            get 
            {
                return ObdeVan.ObdeVan.Config.CommonData.LocalConfig.ContentURL;
            }
        }


        public string ShipmentPricesURL
        {
            get 
            {
                return ObdeVan.ObdeVan.Config.CommonData.LocalConfig.ShipmentPricesURL;
            }
        }

        /// <summary>
        /// Swaps the current page with the one before it; on the first page there is nothing to
        /// swap, and it returns silently.
        /// </summary>
        private void MoveBackwards()
        {
            int from = m_commonData.Page1;
            int to = m_commonData.Page1 - 1;

            if (to < 0)
                return;

            MovePage(from, to);
        }

        /// <summary>
        /// Swaps the current page with the one after it; on the last page it returns silently.
        /// </summary>
        private void MoveForward()
        {
            int from = m_commonData.Page1;
            int to = m_commonData.Page1 + 1;

            if (to >= m_commonData.PagesData.Count)
                return;

            MovePage(from, to);
        }

        /// <summary>
        /// Swaps the pages at first and second through AlbumMakerIO and reloads both. Pages of
        /// different types are refused with a localized message. The page size is read from one of
        /// the two templates before the swap; each page's PCK is then read again from its new
        /// position, the page at second is selected, and the saved size is written back onto both
        /// templates.
        /// </summary>
        private void MovePage(int first, int second)
        {
            AlbumPageType firstType = GeneralUtils.GetAlbumPageType(m_commonData, first);
            AlbumPageType secondType = GeneralUtils.GetAlbumPageType(m_commonData, second);

            if (firstType != secondType)
            {
                Tracer.SetLastError(ApplicationTexts.Global.Text(10153));
                return;
            }

            // A value of -1 marks that no size was captured, in which case the restore at the end
            // is skipped.
            double pageX = -1.0;
            double pageY = -1.0;

            try
            {
                // Takes the size from the first page's template, or from the second page's when
                // the first has none.
                TemplateFileSingle tmpl = ((PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[first]).TemplateFileSingle;

                if (tmpl == null)
                    tmpl = ((PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[second]).TemplateFileSingle;

                if (tmpl != null)
                {
                    pageX = tmpl.SizeX;
                    pageY = tmpl.SizeY;
                }
            }
            catch (Exception e)
            {
                Tracer.SetLastError("MovePage(" + first + "," + second + ") [on size export]: " + e.ToString());
                return;
            }

            // When the swap fails, AlbumMakerIO is left to report it; nothing is reloaded or
            // selected.
            if (m_albumIo.SwitchAlbumPages(first, second) == false)
            {
                return;
            }

            try
            {
                // After the swap, the page data at each index must reflect the files now at that
                // position, so each template reads its PCK again. A failed read raises an
                // exception that is traced as a restore error.
                string templatePagePath = ((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[first]).PckFileLocation;
                if (!((PageData)m_commonData.PagesData[first]).TemplateFileSingle.ReadPage(templatePagePath))
                    throw new Exception("MPGL Error on " + templatePagePath);

                templatePagePath = ((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[second]).PckFileLocation;
                if (!((PageData)m_commonData.PagesData[second]).TemplateFileSingle.ReadPage(templatePagePath))
                    throw new Exception("MPGL Error on " + templatePagePath);
            }
            catch (Exception e)
            {
                Tracer.SetLastError("SwitchPages- on restore: " + e.ToString());
                return;
            }

            // Selects the destination so the page the user moved remains the current page.
            // Example: moving page 3 forward swaps 3 and 4 and selects 4.
            ClickedSelectPage(second);

            // Both templates end with the size captured before the swap, whatever the reloaded
            // PCKs carry.
            if (pageX != -1.0 && pageY != -1.0)
            {
                try
                {
                    TemplateFileSingle tmpl = ((PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[first]).TemplateFileSingle;

                    if (tmpl != null)
                    {
                        tmpl.SizeX = pageX;
                        tmpl.SizeY = pageY;
                    }

                    tmpl = ((PageData)ObdeVan.ObdeVan.Config.CommonData.PagesData[second]).TemplateFileSingle;

                    if (tmpl != null)
                    {
                        tmpl.SizeX = pageX;
                        tmpl.SizeY = pageY;
                    }
                }
                catch (Exception e)
                {
                    Tracer.SetLastError("MovePage(" + first + "," + second + ") [on size import]: " + e.ToString());
                    return;
                }
            }
        }

        protected void SwitchImageUsage(int origPage, int newPage)
        {
            SetAlbumPagesImageUsage(origPage);
            SetAlbumPagesImageUsage(newPage);
        }

        public void SetAlbumPagesImageUsage(int pageIndex)
        {
        }


        #region RunTimeOptions

        /// <summary>
        /// Public access to the same flag that AddAlbumPage uses to keep the template background.
        /// </summary>
        public bool UseTmplateBg
        {
            get { return m_useTmplBg; }
            set { m_useTmplBg = value; }
        }

        #endregion

        /// <summary>
        /// Shared checks before adding or duplicating a page. The current page must be a Middle or
        /// SingleFirst page, and the number of middle pages must still be below the album type's
        /// maximum; either failure shows a localized message box and returns false. On success it
        /// resets the pending template, picture count and background flag.
        /// </summary>
        private bool InternalPrepareForAddPage()
        {
            if (m_commonData.AlbumOrderData == null)
                return false;

            AlbumPageType pageType = GeneralUtils.GetAlbumPageType(m_commonData);
            if (pageType != AlbumPageType.Middle && pageType != AlbumPageType.SingleFirst)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13061), ApplicationTexts.Global.Text(2));
                return false;
            }

            int middlePagesNumber = GeneralUtils.AlbumMiddlePagesNumber(m_commonData);
            // Example: with a maximum of 40 and 40 middle pages already present, the add is
            // refused; the message is built with both the minimum and the maximum values.
            if (middlePagesNumber >= m_commonData.AlbumData.AlbumTypeData.MaxPageCount)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10157) + " " + m_commonData.AlbumData.AlbumTypeData.MinPageCount + " " + ApplicationTexts.Global.Text(10158) + " " + m_commonData.AlbumData.AlbumTypeData.MaxPageCount + " " + ApplicationTexts.Global.Text(10159), ApplicationTexts.Global.Text(2));
                return false;
            }

            m_templatePck = string.Empty;
            m_picsPerPage = -1;
            m_useTmplBg = false;

            // The template's background is kept only when the order sets no background image and
            // its colour is transparent, so a background the user chose is not overridden.
            if (m_commonData.AlbumData.AlbumOrderData.BGImage == string.Empty &&
                m_commonData.AlbumData.AlbumOrderData.BGColor == Color.Transparent)
            {
                m_useTmplBg = true;
            }

            return true;
        }

        /// <summary>
        /// Inserts a new middle page next to the current page using m_templatePck, selects it,
        /// rebuilds a dynamic spine for the new page count, and saves the album without pages or
        /// samples. With duplicate set, the current page's own PCK is used and its background kept.
        /// Shows a message box and returns false when no PCK is known or AlbumMakerIO cannot add
        /// the page.
        /// </summary>
        protected bool AddAlbumPage(bool duplicate)
        {
            if (duplicate)
            {
                m_templatePck = GeneralUtils.GetPckPath(m_commonData.AlbumData, m_commonData, m_commonData.Page1);
                m_useTmplBg = true;
            }

            if (m_templatePck == string.Empty)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10035), ApplicationTexts.Global.Text(2));
                return false;
            }

            int first = m_commonData.Page1;
            int pictureIndex = 0;
            int newIndex = -1;

            // AddMiddlePage reports the new page's position through newIndex.
            if (m_albumIo.AddMiddlePage(m_templatePck, null, 0, first, m_useTmplBg, ref newIndex, ref pictureIndex, true) == false)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10035), ApplicationTexts.Global.Text(2));
                return false;
            }

            // The new page becomes current; ClickedDuplicatePage relies on this to reach the copy
            // through PageData1.
            m_commonData.Page1 = newIndex;

            // The spine is rebuilt before saving so the saved cover reflects the added page.
            AdjustSpineText();
            SaveAlbum(false, false);

            return true;
        }


        #region AddPageTemplate

        private TemplateCollection m_addPageTemplates;

        public TemplateCollection AddPageTemplate
        {
            get
            {
                return m_addPageTemplates;
            }
        }

        #endregion

        #region AlbumTemplates

        private TemplateCollection m_albumTemplates;

        public TemplateCollection AlbumTemplates
        {
            get
            {
                return m_albumTemplates;
            }
        }

        #endregion

        #region AlbumCoverTemplates

        private TemplateCollection m_albumCoverTemplates;

        public TemplateCollection AlbumCoverTemplates
        {
            get
            {
                return m_albumCoverTemplates;
            }
        }

        #endregion

        /// <summary>
        /// Applies the template page whose PCK is pagePck to the current page. Every file in the
        /// PCK's folder except PCK files and SampleImage.jpg is copied over the page's local files,
        /// replacing existing ones. The page's elements are then replaced by those of the PCK found
        /// there, and the template is saved. Returns false, with the exception text as the last
        /// error, on any failure.
        /// </summary>
        public bool ClickedSetTemplate(string pagePck)
        {
            if (!CheckAlbum(@"ClickedSetTemplate"))
                return false;

            int indexOfSelected = m_commonData.Page1;
            // Taken from the current page before the copy; the same template is updated and saved
            // below.
            TemplateFileSingle pageTemplate = m_commonData.PageTemplate(indexOfSelected);

            try
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[m_commonData.Page1];

                string path = page.PckFileLocation;
                string fileName = Path.GetFileName(path);
                string filesPath = page.LocalFilesLocation;
                string folderName = Path.GetDirectoryName(pagePck);
                string pckFile = string.Empty;

                TemplateFileSingle templateFileSingle = new TemplateFileSingle();


                // The whole template folder is scanned, so when it holds more than one PCK, the
                // last one listed is the one applied.
                string[] files = Directory.GetFiles(folderName);

                for (int i = 0; i < files.Length; i++)
                {
                    string sourceFilename = Path.GetFileName(files[i]);
                    bool isPck = Path.GetExtension(sourceFilename).ToUpper() == ".PCK";

                    string destFilename = string.Empty;
                    if (isPck)
                    {
                        pckFile = files[i];
                    }
                    else
                    {
                        // The template's preview image is not copied into the page folder; the
                        // name comparison ignores case.
                        if (sourceFilename.ToUpper() == "SAMPLEIMAGE.JPG")
                            continue;

                        destFilename = Path.Combine(filesPath, sourceFilename);

                        try
                        {
                            // Copy errors for these non-PCK files are swallowed, so a file that
                            // cannot be overwritten keeps its old copy.
                            File.Copy(files[i], destFilename, true);
                        }
                        catch (Exception)
                        {
                            if (isPck)
                                throw new Exception("Could not copy template file");
                        }
                    }
                }

                // Copies the template's elements into the page already held in memory instead of
                // replacing the page's PCK file.
                if (!XCode.CopyTemplate(pageTemplate.GL_PageMem, pckFile))
                    throw new Exception("Could not copy elements in MPGL");

                // for an external cover album, clear the customer-set cover colour, material and texture
                if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
                {
                    m_commonData.AlbumData.AlbumOrderData.CoverColor = string.Empty;
                    m_commonData.AlbumData.AlbumOrderData.CoverMaterial = string.Empty;
                    m_commonData.AlbumData.AlbumOrderData.CoverTexture = string.Empty;
                }

                                
                // Only a spread cover change affects the spine, so the dynamic cover is rebuilt
                // only in that case.
                if (page.PageType == AlbumPageType.SpreadCover)
                    AdjustSpineText();

                pageTemplate.SaveTemplate();
            }
            catch (Exception eIgnore)
            {
                Tracer.SetLastError("ClickedSetTemplate: " + eIgnore.ToString());
                return false;
            }

            return true;
        }

                
        #region AddPageDlgControl

        /// <summary>
        /// First step of adding a page. After the album check, it does nothing outside the album
        /// display or when the order's pages are locked. Otherwise it runs the shared add checks,
        /// refreshes the add-page template list and clears any earlier template choice.
        /// ClickedAddPageSelectTemplate and DoAddPage must follow, in that order.
        /// </summary>
        public void PrepareForAddPage()
        {
            if (!CheckAlbum(@"PrepareForAddPage"))
                return;

            if (m_commonData.DisplayType == DisplayTypes.None)
                return;

            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (m_commonData.AlbumOrderData.LockAlbumPages)
                    return;

                if (!InternalPrepareForAddPage())
                    return;

                AddPageTemplate.RefreshTemplateList();

                m_TemplateCurrentSelected = -1;
                // Clears the background flag that InternalPrepareForAddPage may have just set, so
                // DoAddPage adds its page with the flag false.
                m_useTmplBg = false;
            }
        }

        /// <summary>
        /// Last step of adding a page. It needs a template chosen since PrepareForAddPage, looks up
        /// that template's PCK in the add-page collection, and adds a page from it next to the
        /// current page.
        /// </summary>
        public void DoAddPage()
        {
            if (!CheckAlbum(@"DoAddPage"))
                return;

            if (m_TemplateCurrentSelected == -1)
            {
                Tracer.SetLastError(@"No template was selected for add page");
                return;
            }

            m_templatePck = AddPageTemplate.GetTemplatePck(m_TemplateCurrentSelected);
            

            AddAlbumPage(false);
        }

        /// <summary>
        /// Index into AddPageTemplate chosen by the user; -1 means no choice, and PrepareForAddPage
        /// resets it to that.
        /// </summary>
        int m_TemplateCurrentSelected = -1;

        /// <summary>
        /// Stores the user's template choice. The index must fall within the add-page list's image
        /// locations; otherwise the earlier choice is left unchanged and an error is traced.
        /// </summary>
        public void ClickedAddPageSelectTemplate( int index )
        {
            if( !CheckAlbum( @"ClickedAddPageSelectTemplate" ) )
                return;

            if (index < 0 || index >= AddPageTemplate.TemplatesImageLocations.Count)
            {
                Tracer.SetLastError(@"ClickedAddPageSelectTemplate: Index " + index + " was out of range");
                return;
            }

            m_TemplateCurrentSelected = index;
        }

        #endregion


        #region DuplicatePageControl

        /// <summary>
        /// Duplicates the current page in the album display unless pages are locked. All pages are
        /// first saved with sample images. AddAlbumPage then adds and selects the copy, and each
        /// picture name on the new page is reported to the image-in-use control, because the copy
        /// places the same images again.
        /// </summary>
        public void ClickedDuplicatePage()
        {
            if (!CheckAlbum(@"ClickedDuplicatePage"))
                return;

            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (m_commonData.AlbumOrderData.LockAlbumPages)
                {
                    return;
                }

                if (!InternalPrepareForAddPage())
                    return;

                SaveAlbum(true, true);

                AddAlbumPage(true);

                // PageData1 now refers to the copy, because AddAlbumPage selected the new page.
                if (m_commonData.PageData1 != null)
                {
                    if (m_commonData.PageData1.TemplateFileSingle != null)
                    {
                        List<string> imageNames = XCode.GetAllPicturesNamesInPage(m_commonData.PageData1.TemplateFileSingle.GL_PageMem);
                        for (int i = 0; i < imageNames.Count; i++)
                        {
                            ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImageAddedToPage(imageNames[i]);
                        }
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Renders the page at pageIndex from its template and its PCK path.
        /// </summary>
        private Image CreateAlbumPage(int pageIndex)
        {
            return CreateAlbumPage(m_commonData.PageTemplate(pageIndex),
                GeneralUtils.GetPckPath(m_commonData, pageIndex));
        }

        // builds the page image
        private Image CreateAlbumPage(TemplateFileSingle templateFileSingle, string templatePath)
        {
            Image pageImage = null;

            // Returns null unless a template is given, the PCK file exists and TemplateMakerUtils
            // succeeds; on success, the image built into sampleData is returned.
            if (templateFileSingle != null)
            {
                if (File.Exists(templatePath))
                {
                    SampleImageData sampleData = new SampleImageData();
                    sampleData.m_commonData = m_commonData.ConfigData;
                    sampleData.m_pck = templatePath;
                    sampleData.m_tmpl = templateFileSingle;
                    // Thumbnail redirection is requested only in the album display.
                    sampleData.m_redirectThumbs = (m_commonData.DisplayType == DisplayTypes.Album);
                    sampleData.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
                    // A fixed fallback order number is used when no order is open.
                    sampleData.m_orderNumber = m_commonData.AlbumOrderData != null ? m_commonData.AlbumOrderData.OrderData.Number : "10023";

                    // The album type is attached unless the template file is named covers.
                    if (m_commonData.AlbumData != null && Path.GetFileNameWithoutExtension(templatePath) != "covers")
                        sampleData.m_albumType = m_commonData.AlbumData.AlbumTypeData;

                    sampleData.m_dataBase = (m_commonData.DataBase != null) ? m_commonData.DataBase.Handle : null;
                    // The image is bounded by the display's maximum width and height.
                    sampleData.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);

                    if (TemplateMakerUtils.CreateAlbumPage(sampleData))
                    {
                        pageImage = sampleData.m_image;
                    }
                }
            }

            return pageImage;
        }

        /// <summary>
        /// Saves without forcing sample image creation.
        /// </summary>
        protected bool SaveAlbum(bool savePages, bool createSamples)
        {
            return SaveAlbum(savePages, createSamples, false);
        }

        /// <summary>
        /// Saves the open album through AlbumMakerIO. An unpaid order is repriced first, unless
        /// prices are hidden, using the current number of album images. With savePages, the undo
        /// history of every page is cleared and the pages are written; with createSamples as well,
        /// sample images are regenerated, with force passed through. A localized message box
        /// appears only when the result is false.
        /// </summary>
        protected bool SaveAlbum(bool savePages, bool createSamples, bool force)
        {
            string error = string.Empty;
            bool res = false;

            // only re-calculate price if album was not paid
            if( !m_commonData.LocalConfig.HidePrice )
            {
                // Paid orders keep their price; only an order still marked NotPayed is
                // recalculated, and its new total is copied into the order data.
                if (m_commonData.AlbumOrderData.WasPaid == PaymentStatusTypes.NotPayed)
                {
                    m_commonData.AlbumOrderData.PriceData = OrderPriceData.CalculatePrice(m_commonData.LocalConfig,
                        m_commonData.AlbumOrderData,
                        m_commonData.AlbumOrderData.ShippedCustomers,
                        GeneralUtils.GetAlbumImages(m_commonData).Count,
                        m_commonData.AlbumData.AlbumTypeData,
                        m_commonData.Prices, null, (List<TelbeLia.FinishingLogics.Finishing>)null);

                    // Update total cost field
                    m_commonData.AlbumOrderData.OrderData.TotalPrice = m_commonData.AlbumOrderData.PriceData.TotalPrice;
                }
            }

            // clear undo history
            if (savePages )
            {
                // Undo history is cleared before the pages are written.
                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    ((PageData)m_commonData.PagesData[i]).ClearUndo();
                }
            }


            // A failed IO save selects one localized error text, and a failed sample creation
            // selects another.
            if( ( res = m_albumIo.SaveAlbum(savePages) ) == true)
            {
                if (savePages && createSamples)
                {
                    // Sample images are attempted only after a successful save, and their failure
                    // makes the whole call return false.
                    if ( false == ( res = m_albumIo.CreateAlbumSampleImages(null, force, 10279 ) ))
                    {
                        error = ApplicationTexts.Global.Text(10155);
                    }
                }
            }
            else
            {
                error = ApplicationTexts.Global.Text(10036);
            }

            // The message box appears only on failure and only when an error text was chosen.
            if (!res)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    CultureSupport.ShowMessageBox(error, ApplicationTexts.Global.Text(2));
                }
            }

            return res;
        }


        #region RemovePageDlgControl

        /// <summary>
        /// Returns the localized confirmation question for removing a page, or an empty string when
        /// the album check fails.
        /// </summary>
        public string GetMessageForRemovePage()
        {
            if (!CheckAlbum(@"GetMessageForRemovePage"))
                return string.Empty;

            // Create the question message
            return ApplicationTexts.Global.Text(10181);
        }

        /// <summary>
        /// Removes the current page in the album display unless pages are locked. Each picture on
        /// it is first reported as removed to the image-in-use control; DeleteAlbumPages then
        /// handles the list, which here holds only the current index.
        /// </summary>
        public void ClickedRemovePage()
        {
            if (!CheckAlbum(@"RemovePage"))
                return;

            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (m_commonData.AlbumOrderData.LockAlbumPages)
                    return;

                ArrayList selectedPages = new ArrayList();
                selectedPages.Add(m_commonData.Page1);

                for (int i = 0; i < selectedPages.Count; i++)
                {
                    PageData pageData = (PageData)m_commonData.PagesData[(int)selectedPages[i]];
                    if (pageData.TemplateFileSingle != null)
                    {
                        List<string> imageNames = XCode.GetAllPicturesNamesInPage(pageData.TemplateFileSingle.GL_PageMem);
                        for (int j = 0; j < imageNames.Count; j++)
                        {
                            ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImageRemovedFromPage(imageNames[j]);
                        }
                    }
                }

                DeleteAlbumPages(selectedPages);
            }
        }

        /// <summary>
        /// Deletes the listed pages, which must be middle pages. It refuses when the album has only
        /// a single middle page. Each pass may stop the whole run at the album type's minimum,
        /// skips non-middle pages with a message, deletes the page folder, shifts later middle page
        /// folders down, and removes the page from both lists before AlbumIO updates its data.
        /// </summary>
        protected void DeleteAlbumPages(ArrayList selectedPages)
        {
            if (m_commonData.AlbumOrderData == null)
                return;

            if (GeneralUtils.IsThereASingleMiddlePageInAlbum(m_commonData))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10296), ApplicationTexts.Global.Text(2));
                return;
            }

            ProgressManager pm = new ProgressManager();

            pm.InitProgressDisplay(0, selectedPages.Count, 1, ApplicationTexts.Global.Text(10308), !ApplicationTexts.Global.RightToLeft);

            // Works from the last listed index to the first, so removing one page does not shift
            // indexes still to be processed. Example: deleting 3 and 5 removes 5 first, so index 3
            // still names the same page.
            for (int i = selectedPages.Count - 1; i >= 0; i--)
            {
                pm.UpdateProgress();

                int middlePagesNumber = GeneralUtils.AlbumMiddlePagesNumber(m_commonData);
                // The minimum is checked before each removal; reaching it shows the allowed range,
                // saves what was done so far and returns.
                if( middlePagesNumber <= m_commonData.AlbumData.AlbumTypeData.MinPageCount )
                {
                    pm.CleanProgressDisplay();
                    CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text(10157) + " " + m_commonData.AlbumData.AlbumTypeData.MinPageCount + " " + ApplicationTexts.Global.Text(10158) + " " + m_commonData.AlbumData.AlbumTypeData.MaxPageCount + " " + ApplicationTexts.Global.Text(10159) , ApplicationTexts.Global.Text(2) );

                    SaveAlbum(false, false);
                    return;
                }

                int selectedIndex = (int)selectedPages[i];

                if (GeneralUtils.GetAlbumPageType(m_commonData, selectedIndex) != AlbumPageType.Middle)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10154), ApplicationTexts.Global.Text(2));
                    continue;
                }

                // A folder that cannot be deleted is reported, but the page is still removed from
                // the lists.
                if (m_albumIo.DeletePageFolder(selectedIndex) == false)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10265), ApplicationTexts.Global.Text(2));
                }

                // Computed after the folder delete, so the shift below covers every later middle
                // page up to the last one.
                int lastRelevantMiddlePage = GeneralUtils.FindAlbumLastMiddlePage(m_commonData);

                // rename all pages' folders to shift order
                string albumDir = GeneralUtils.PageFolderName(AlbumPageType.Middle);

                try
                {
                    PageData pageData = (PageData)m_commonData.PagesData[(int)selectedPages[i]];
                    if (pageData.TemplateFileSingle != null)
                    {
                        // Releases the page memory; errors here are ignored so the removal
                        // continues.
                        pageData.TemplateFileSingle.Clean();
                    }
                }
                catch (Exception eIgnore)
                {
                    string sIgnore = eIgnore.Message;
                }

                // Moves each later middle page folder with an offset of -1, lowest first. Example:
                // removing page 4 when the last middle page is 7 moves 5, then 6, then 7.
                for( int j = selectedIndex + 1; j <= lastRelevantMiddlePage; j++ )
                {
                    GeneralUtils.MoveAlbumPageFolder(j, -1, albumDir, m_commonData);
                }

                // The same index is removed from the order's page list and from the page data
                // list, keeping the two lists the same length.
                m_commonData.AlbumOrderData.Pages.RemoveAt((int)selectedPages[i]);
                m_commonData.PagesData.RemoveAt((int)selectedPages[i]);

                AlbumIO.AfterAddUpdatePagesData(selectedIndex);
            }

            pm.CleanProgressDisplay();
            
            // After all deletions, the spine is rebuilt once for the new page count and the album
            // is saved without pages or samples.
            AdjustSpineText();

            SaveAlbum(false, false);
        }

        #endregion

        /// <summary>
        /// Turns the current page into a new template page of the album type. It copies the page's
        /// files into a new folder under the album type's template folder, then loads the copied
        /// PCK, clears its pictures, saves it and writes SampleImage.jpg. If any of that fails, the
        /// new folder is deleted. Otherwise a page entry is added to the album type's .albmc file
        /// and the template lists are refreshed.
        /// </summary>
        public bool ClickedSaveAsTemplate()
        {
            string logSignature = "SaveAsTemplateTrace";
            LogWriter.WriteLog(logSignature, "****** Begin ClickedSaveAsTemplate(" + CommonData.Page1 + ") ******\r\n==============================================", 1);

            CommonData comData = ObdeVan.ObdeVan.Config.CommonData;

            bool ok = false;
            LogWriter.WriteLog(logSignature, "Selected page is " + comData.Page1, 1);

            try
            {
                // Page1 must index an existing page; an exception during this check, such as one
                // caused by no open album, is logged and treated as a failure.
                if (comData.AlbumData.PagesData.Count <= comData.Page1 || comData.Page1 < 0)
                {
                    // unexpected
                }
                else
                {
                    ok = true;
                }
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("Error", "When verifying album or page:\r\n" + e.ToString(), 1);
                LogWriter.WriteLog(logSignature, "When verifying album or page:\r\n" + e.ToString(), 1);
            }

            if (!ok)
            {
                Tracer.SetLastError("Internal logics error: No page is selected or album is not open", 2);
                LogWriter.WriteLog(logSignature, "Internal logics error: No page is selected or album is not open", 1);
                return false;
            }

            AlbumOrderData.AlbumPage selectedPage = (AlbumOrderData.AlbumPage)comData.AlbumData.AlbumOrderData.Pages[comData.Page1];

            PageData pageData = comData.PageData1;
            // A page without template data, such as a hard cover, cannot become a template.
            if (pageData.TemplateFileSingle == null)
            {
                Tracer.SetLastError("Page data for page " + comData.Page1 + " is NULL. It's either a non existent or a hard cover");
                LogWriter.WriteLog(logSignature, "Page data for page " + comData.Page1 + " is NULL. It's either a non existent or a hard cover", 1);
                return false;
            }

            // copy folder 
            string orderNumber = comData.AlbumData.AlbumOrderData.OrderData.Number;
            LogWriter.WriteLog(logSignature, "Album number is " + comData.AlbumData.AlbumOrderData.OrderData.Number, 1);

            string albumTypeFolderLocation = Path.Combine(comData.ConfigData.TemplateSetFolder, comData.AlbumData.AlbumTypeData.Name);
            LogWriter.WriteLog(logSignature, "Album Type folder is " + albumTypeFolderLocation, 1);

            string prevPageName = selectedPage.Name;

            // The template type is the part of the page name before the first underscore; a name
            // with no underscore is used whole.
            string pageType = prevPageName.Split('_')[0];
            LogWriter.WriteLog(logSignature, "Creating a template of type '" + pageType + "'. Starting check for existing pages", 1);

            // Existing template folders whose names start with that prefix are counted to choose
            // the next number.
            string[] pathsOfMatchingPages = Directory.GetDirectories(albumTypeFolderLocation, pageType + "*.*", SearchOption.TopDirectoryOnly);
            LogWriter.WriteLog(logSignature, "Found " + pathsOfMatchingPages.Length + " pages of the same type", 1);

            string templatePageName = string.Empty;
            string templatePagePath = string.Empty;
            int numCounter = 0;
            do
            {
                // Tries prefix_(count + 1) and then higher numbers until no folder of that name
                // exists. Example: page X_2 with four matching folders tries X_5, then X_6 if X_5
                // exists.
                templatePageName = pageType + "_" + (pathsOfMatchingPages.Length + 1 + numCounter);
                templatePagePath = Path.Combine(albumTypeFolderLocation, templatePageName);
                numCounter++;
            } while (Directory.Exists(templatePagePath)); // protect against already ecsisting folder

            LogWriter.WriteLog(logSignature, "Will write new template to path '" + templatePagePath + "'", 1);

            // now get all the files within the album folder and its sub folders sub folders
            string[] fileLocations = Directory.GetFiles(selectedPage.LocalFilesLocation, "*.*", SearchOption.AllDirectories);

            LogWriter.WriteLog(logSignature, "Needs to copy " + fileLocations.Length + " files to new template", 1);

            string pckFileNameInTemplatePage = string.Empty;

            for (int i = 0; i < fileLocations.Length; i++)
            {
                string currentFile = fileLocations[i];

                // The path is made relative to the page folder by removing that folder's path and
                // trimming separators.
                string relativePath = currentFile.Replace(selectedPage.LocalFilesLocation, string.Empty).Trim(OsUtils.DirSepChr);
                // Every occurrence of the page name in the relative path is replaced by the new
                // template name, so renamed subfolders and files follow the template's naming.
                if (relativePath.Contains(selectedPage.Name)) // typical album page structure is different from template page structure
                    relativePath = relativePath.Replace(selectedPage.Name, templatePageName);

                string templateNewPath = Path.Combine(templatePagePath, relativePath);

                // The copied file whose path contains .pck becomes the template's PCK; when there
                // are several, the last one copied wins.
                if (relativePath.ToLower().Contains(".pck"))
                    pckFileNameInTemplatePage = templateNewPath;

                string templateNewPathOfDir = Path.GetDirectoryName(templateNewPath);

                LogWriter.WriteLog(logSignature, "(" + i + ")Copying: " + currentFile + "\r\nTo: " + templateNewPath, 1);

                // A directory creation or copy failure marks the run as failed and stops copying;
                // the partial folder is removed further down.
                if (Directory.Exists(templateNewPath) == false)
                {
                    try
                    {
                        Directory.CreateDirectory(templateNewPathOfDir);
                    }
                    catch (Exception e)
                    {
                        Tracer.SetLastError("Could not create directory '" + templateNewPathOfDir + "'\r\n" + e.ToString());
                        LogWriter.WriteLog(logSignature, "Could not create directory '" + templateNewPathOfDir + "'\r\n" + e.ToString(), 1);
                        ok = false;
                        break;
                    }

                    try
                    {
                        File.Copy(currentFile, templateNewPath);
                    }
                    catch (Exception e)
                    {
                        Tracer.SetLastError("Could not copy '" + currentFile + "' to '" + templateNewPath + "'\r\n" + e.ToString());
                        LogWriter.WriteLog(logSignature, "Could not copy '" + currentFile + "' to '" + templateNewPath + "'\r\n" + e.ToString(), 1);
                        ok = false;
                        break;
                    }
                }
            }

            LogWriter.WriteLog(logSignature, "So far, ok is " + ok, 1);

            // A page folder that contains no PCK cannot be turned into a template.
            if (string.IsNullOrEmpty(pckFileNameInTemplatePage))
            {
                Tracer.SetLastError("Could not file PCK data file in folder " + selectedPage.LocalFilesLocation);
                LogWriter.WriteLog(logSignature, "Could not file PCK data file in folder " + selectedPage.LocalFilesLocation, 1);
                ok = false;
            }


            // now that files were copied, load the template binary data file and clear the pictures of the page
            if (ok)
            {
                // Loads the copied PCK, not the page's own, so clearing pictures does not touch
                // the album.
                IntPtr ptr = XCode.LoadPage(pckFileNameInTemplatePage);
                LogWriter.WriteLog(logSignature, "Loaded page for new template (" + templatePagePath + "). New pointer is " + ptr, 1);

                if (ptr == IntPtr.Zero)
                {
                    Tracer.SetLastError("Could not open PCK '" + selectedPage.LocalFilesLocation + "' after copy");
                    LogWriter.WriteLog(logSignature, "Could not open PCK '" + selectedPage.LocalFilesLocation + "' after copy", 1);
                    ok = false;
                }

                if (ok)
                {
                    try
                    {
                        LogWriter.WriteLog(logSignature, "Running ClearPicturesInPage for new template", 1);
                        // The template keeps the page layout but none of the user's pictures.
                        XCode.ClearPicturesInPage(ptr);

                        LogWriter.WriteLog(logSignature, "Saving pointer " + ptr + " to PCK " + templatePagePath, 1);
                        if( !XCode.SavePage(ptr, pckFileNameInTemplatePage))
                        {
                            Tracer.SetLastError("Could not save new template PCK (" + pckFileNameInTemplatePage + ")");
                            ok = false;
                        }

                        string sampleImage = Path.Combine(templatePagePath, "SampleImage.jpg");

                        LogWriter.WriteLog(logSignature, "Running CreateSampleImage for image " + sampleImage, 1);
                        // SampleImage.jpg is the preview file that ClickedSetTemplate skips when
                        // applying a template.
                        XCode.CreateSampleImage(ptr, sampleImage);

                        LogWriter.WriteLog(logSignature, "Closing page pointer " + ptr, 1);
                        XCode.ClosePage(ptr);
                    }
                    catch (Exception e)
                    {
                        Tracer.SetLastError("Error processing target PCK:\r\n" + e.ToString());
                        LogWriter.WriteLog(logSignature, "Error processing target PCK:\r\n" + e.ToString(), 1);
                    }
                }
            }

            LogWriter.WriteLog(logSignature, "So far, ok is " + ok, 1);
            // On failure, the new template folder is deleted so no half-made template is left to
            // be counted or listed; errors during the deletion are only logged.
            if (!ok)
            {
                try
                {
                    LogWriter.WriteLog(logSignature, "Cleaning page after error: templatePagePath is " + templatePagePath, 1);
                    if (!string.IsNullOrEmpty(templatePagePath))
                    {
                        LogWriter.WriteLog(logSignature, "Cleaning page after error: Removing path " + templatePagePath, 1);
                        Directory.Delete(templatePagePath, true);
                    }
                }
                catch (Exception e)
                {
                    LogWriter.WriteLog(logSignature, "Cleaning page after error: Error:\r\n" + e.ToString(), 1);
                }
            }


            // adding line to albm file
            LogWriter.WriteLog(logSignature, "Starting to write to albm file", 1);
            if (ok)
            {
                try
                {
                    // The .albmc file sits in the album type's folder and is named after the album
                    // type; it is read and written as UTF-16.
                    string fileName = comData.ConfigData.TemplateSetFolder;
                    fileName = Path.Combine(fileName, comData.AlbumData.AlbumTypeData.Name);
                    fileName = Path.Combine(fileName, comData.AlbumData.AlbumTypeData.Name + ".albmc");

                    LogWriter.WriteLog(logSignature, "albmc path is " + fileName, 1);

                    string fileText = File.ReadAllText(fileName, Encoding.Unicode);

                    LogWriter.WriteLog(logSignature, "albmc file is " + fileText.Length + " characters", 1);

                    // Splitting on PAGE_LIST_END and appending the new block to the first piece
                    // places the block just before the first PAGE_LIST_END marker; rejoining puts
                    // the markers back between the pieces unchanged.
                    List<string> newAlbmCSplittedList = new List<string>(fileText.Split(new string[] {"PAGE_LIST_END"}, StringSplitOptions.None));
                    LogWriter.WriteLog(logSignature, "newAlbmCSplittedList is " + newAlbmCSplittedList.Count + " lengh", 1);

                    // Each entry is a block from PAGE_START to PAGE_END made of NAME = value
                    // lines.
                    string newTemplateText = "PAGE_START";
                    const string rowFormat = "{0} = {1}";
                    newTemplateText += "\r\n" +  String.Format(rowFormat, "PAGE_NAME", templatePageName);
                    newTemplateText += "\r\n" +  String.Format(rowFormat, "PAGE_TYPE", (int)selectedPage.PageType);
                    // The portrait count is the number of picture elements on the source page in
                    // memory; the landscape count and both sizes are written as 0.
                    newTemplateText += "\r\n" + String.Format(rowFormat, "PORTRAIT_COUNT", XCode.GetNumOfPictureElements(pageData.TemplateFileSingle.GL_PageMem));
                    newTemplateText += "\r\n" + String.Format(rowFormat, "LANDSCAPE_COUNT", 0);
                    newTemplateText += "\r\n" + String.Format(rowFormat, "SIZE_X", 0);
                    newTemplateText += "\r\n" + String.Format(rowFormat, "SIZE_Y", 0);
                    newTemplateText += "\r\nPAGE_END\r\n";

                    LogWriter.WriteLog(logSignature, "New album string to add:\r\n" + newTemplateText, 1);

                    newAlbmCSplittedList[0] += newTemplateText;

                    fileText = string.Empty;

                    // Example: the text A PAGE_LIST_END B splits into A and B, and after the
                    // append the result is A, the new block, PAGE_LIST_END, then B.
                    for (int i = 0; i < newAlbmCSplittedList.Count; i++)
                    {
                        if (i > 0)
                            fileText += "PAGE_LIST_END";

                        fileText += newAlbmCSplittedList[i];
                    }

                    LogWriter.WriteLog(logSignature, "Writing all text for new albm file at " + fileName, 1);
                    File.WriteAllText(fileName, fileText, Encoding.Unicode);
                }
                catch (Exception e)
                {
                    Tracer.SetLastError("Error writing data to albmc file:\r\n" + e.ToString());
                    ok = false;
                }
            }

            LogWriter.WriteLog(logSignature, "Updating all templates(in modules " + AlbumIO.ToString() + ", " + AddPageTemplate.ToString() + ", " + AlbumTemplates.ToString() + ", " + AlbumCoverTemplates.ToString(), 1);
            // The new template becomes visible once the template set is re-read and all three
            // lists are refreshed; errors here are logged and do not change the result.
            if (ok)
            {
                try
                {
                    LogWriter.WriteLog(logSignature, "AlbumIO.ReadAlbumTemplateSet();", 1);
                    AlbumIO.ReadAlbumTemplateSet();
                    LogWriter.WriteLog(logSignature, "AddPageTemplate.RefreshTemplateList();", 1);
                    AddPageTemplate.RefreshTemplateList();
                    LogWriter.WriteLog(logSignature, "AlbumTemplates.RefreshTemplateList();", 1);
                    AlbumTemplates.RefreshTemplateList();
                    LogWriter.WriteLog(logSignature, "AlbumCoverTemplates.RefreshTemplateList();", 1);
                    AlbumCoverTemplates.RefreshTemplateList();
                    LogWriter.WriteLog(logSignature, "Finished updating templates", 1);
                }
                catch (Exception e)
                {
                    LogWriter.WriteLog(logSignature, "(Ignored)Error in update templates:\r\n" + e.ToString(), 1);
                }
            }

            LogWriter.WriteLog(logSignature, "**********  ok is " + ok + ". Finished method", 1);
            return ok;
        }

        /// <summary>
        /// Delegates the price update to AlbumMakerUpdateManager and returns its result.
        /// </summary>
        private bool UpdatePrices(bool showMessage)
        {
            return AlbumMakerUpdateManager.CheckAndUpdateLatestPrices();
        }

        /// <summary>
        /// Checks for newer content for the downloaded configuration. When showMessage is set and a
        /// message comes back, the message is shown with title text 7 if the content allows
        /// continuing and text 2 otherwise. Returns whether the program can continue.
        /// </summary>
        private bool CheckIfUpdateContent(bool showMessage)
        {
            string showMe = string.Empty;
            string message = string.Empty;

            bool canContinue = AlbumMakerUpdateManager.CheckAndUpdateLatestContent(ObdeVan.ObdeVan.Config.CommonData.ConfigData,
              ObdeVan.ObdeVan.Config.CommonData.LocalConfig.DownloadedConfigName, ref message, ref showMe);

            if (showMessage)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    CultureSupport.ShowMessageBox(message, ApplicationTexts.Global.Text(canContinue ? 7 : 2));
                }
            }

            return canContinue;
        }

        public bool UpdateSoftware()
        {
            return AlbumMakerUpdateManager.UpdateSoftware();
        }

        /// <summary>
        /// Fails with a traced error when the file does not exist; otherwise hands the file to the
        /// update manager and returns true.
        /// </summary>
        public bool SetFullContentFile(string contentFile)
        {
            if (!File.Exists(contentFile))
            {
                Tracer.SetLastError("SetFullContentFile: file " + contentFile + " doesn't exists");
                return false;
            }

            AlbumMakerUpdateManager.SetFullContent(contentFile);

            return true;
        }

        /// <summary>
        /// The two download steps and the confirm step are thin wrappers around
        /// AlbumMakerUpdateManager.
        /// </summary>
        public bool DownloadAndUpdateContentStep1()
        {
            return AlbumMakerUpdateManager.DownloadAndUpdateContentStep1();
        }

        public bool DownloadAndUpdateContentStep2()
        {
            return AlbumMakerUpdateManager.DownloadAndUpdateContentStep2();
        }

        public bool UpdateContentAfterConfirm()
        {
            return AlbumMakerUpdateManager.UpdateContentAfterConfirm();
        }

        /// <summary>
        /// Runs update checks in priority order and stops at the first one that reports an update:
        /// software version, then content, then prices. updateType sets where to start: below 1
        /// runs all three, 1 starts at content, 2 checks prices only, and 3 or more checks nothing.
        /// Content and prices are checked only when the manager allows checking. Returns whether an
        /// update occurred.
        /// </summary>
        public bool TryToUpdate(int updateType)
        {
            bool updateOccured = false;

            if (updateType < 1)
            {
                if (AlbumMakerUpdateManager.CheckAndUpdateLatestVersion())
                {
                    updateOccured = true;
                }
                else
                {
                    // When the version check reports no update and there is no internet
                    // connection, a non-empty update message from the manager still counts as an
                    // update.
                    if (!AlbumMakerUpdateManager.ConnectedToInternet)
                    {
                        updateOccured = !string.IsNullOrEmpty(AlbumMakerUpdateManager.UpdateMessage);
                    }
                }
            }

            if (AlbumMakerUpdateManager.CanCheckForUpdates)
            {
                if (!updateOccured)
                {
                    if (updateType < 2)
                    {
                        if (CheckIfUpdateContent(false))
                        {
                            updateOccured = true;
                        }
                    }
                }

                if (!updateOccured)
                {
                    if (updateType < 3)
                    {
                        if (UpdatePrices(false))
                        {
                            updateOccured = true;
                        }
                    }
                }
            }

            // When the manager's update type is -1, its last update check and the tracer's last
            // error are both cleared before returning.
            if (AlbumMakerUpdateManager.UpdateType == -1)
            {
                AlbumMakerUpdateManager.ClearLastUpdateCheck();
                Tracer.SetLastError(string.Empty);
            }

            return updateOccured;
        }

        /// <summary>
        /// Appends without checking for a duplicate order number; GetAlbumData would then find the
        /// earlier entry first.
        /// </summary>
        public void AddAlbumToOrderList(AlbumOrderData order)
        {
            m_AlbumOrders.Add(order);
        }

        /// <summary>
        /// Returns false both when the order is not in the list and when it is listed but has not
        /// been sent or paid.
        /// </summary>
        public bool AlbumOrdersList_AlreadySendOrPayed(string orderId)
        {
            int index = -1;
            for (int i = 0; i < AlbumOrdersList.Count; i++)
            {
                if( AlbumOrdersList[i].OrderData.Number == orderId )
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
                return false;

            return AlbumOrdersList[index].AlreadySendOrPayed;
        }

        /// <summary>
        /// Rebuilds AlbumOrdersList from disk through AlbumMakerIO, skipping null entries. The list
        /// is cleared before reading, so after a failure it stays empty, and false is returned with
        /// the reason traced.
        /// </summary>
        public bool RefreshAlbumOrderList()
        {
            m_AlbumOrders.Clear();
            
            ArrayList ordersList = new ArrayList();
            
            try
            {
                if (!m_albumIo.ReadOrdersFromDisk(ordersList, false, true, true, true))
                {
                    Tracer.SetLastError("Error in 'ReadOrdersFromDisk'");
                    return false;
                }

                for (int i = 0; i < ordersList.Count; i++)
                {
                    if (ordersList[i] != null)
                        m_AlbumOrders.Add((AlbumOrderData)ordersList[i]);
                }

                return true;
            }
            catch (Exception e)
            {
                Tracer.SetLastError(e.ToString(), 1);
                return false;
            }
        }

        /// <summary>
        /// Prepares the program for use and must succeed before any album call. It sets the
        /// startup, current and bundle directories and the machine MAC id, builds and initializes
        /// CommonData, reads the physical album types, loads the language texts and creates
        /// AlbumMakerIO. resultMsg accumulates a progress summary and, on failure, what failed;
        /// false is returned at the first failure.
        /// </summary>
        public bool Init( string path, string bundlePath, string macAddress, ref string resultMsg)
        {
            CrossPlatform.Tracer.EnableTrace = true;
            resultMsg = "No Result!";

            OsUtils.ApplicationStartup = path;

            OsUtils.CurrentDirectory = path;

            OsUtils.BundleDirectory = bundlePath;

            HardwareInf.MacId = macAddress;

            // A new CommonData replaces any earlier one, so calling Init again discards the shared
            // state of an open album.
            m_commonData = new CommonData();
            if (!m_commonData.InitializeCommonCofig(false))
            {
                resultMsg = "Error initilizing Common Data" + Tracer.GetLastError();
                return false;
            }

            resultMsg = "Sucessfully read configurations: " + CommonData.Prices.AlbumPrices.Count +
               " albums, photolab " + CommonData.PhotoLab.Company + ", language " + CommonData.Lang;

            // The physical album list is emptied before it is read again.
            m_commonData.PhysAlbums.Clear();

            AlbumTypeUtils albumTypeUtils = new AlbumTypeUtils(m_commonData);
            if (false == albumTypeUtils.ReadPhysicalAlbumsData())
            {
                resultMsg += "*** error reading physical albums (AlbumTypeUtils.ReadPhysicalAlbumsData() ***";
                return false;
            }

            resultMsg += " *** " + m_commonData.PhysAlbums.Count.ToString() + " Album types";

            string success = string.Empty;

            // Language texts are loaded from the configured language folder, and text 7 is then
            // fetched as a probe; an empty result means loading failed.
            MPRAppTexts.Init(CommonData.ConfigData.LangFolder, CommonData.Lang);

            if (ApplicationTexts.Global != null)
                success = ApplicationTexts.Global.Text(7);

            if (success == string.Empty)
            {
                resultMsg += " *** Error initilizing language" + Tracer.GetLastError();
                return false;
            }

            resultMsg += " *** Successfully init language (Success = " + success + " )";

            // Created last, so after a first Init that fails, m_albumIo is still null.
            m_albumIo = new AlbumMakerIO(m_commonData);
            resultMsg += @" *** init AlbumMaker IO";

            resultMsg += "\n[Path: " + OsUtils.ApplicationStartup + "][Bundle Path: " + OsUtils.BundleDirectory + "][NET_MAC: " + macAddress + "]";
            resultMsg += "\n[Version: " + OsUtils.AssemblyVersionString;

            return true;
        }


        /// <summary>
        /// Reads FTP settings from an ini file and returns them through resultMsg as Success!
        /// followed by host, user name, password, connection mode and work folder, each followed by
        /// a comma. Throws when the file cannot be opened, leaving resultMsg as General Error.
        /// </summary>
        public void GetFtpSettings(string iniFile, ref string resultMsg)
        {
            resultMsg = "General Error";

            FTPSettings ftpSettings = new FTPSettings();

            CfgFileParser parser = new CfgFileParser();
            if(!parser.OpenFile(iniFile, FileMode.Open))
                throw new Exception("Error reading file " + iniFile + " (am in directory" + OsUtils.CurrentDirectory + ")");

            ftpSettings.GetFromFile(parser, true);
            parser.CloseFile();

            resultMsg = "Success!";
            resultMsg += ftpSettings.FTPHost + ",";
            resultMsg += ftpSettings.FTPUserName + ",";
            resultMsg += ftpSettings.FTPPassword + ",";
            resultMsg += ftpSettings.FTPConnectionModeStr + ",";
            resultMsg += ftpSettings.FTPWorkDir + ",";
        }

        /// <summary>
        /// Returns the album's folder under the local BaseFolder, named by its order number, or an
        /// empty string when albumData is null or has no order number.
        /// </summary>
        public string GetAlbumPath(AlbumMaker.Utils.AlbumCommonData albumData)
        {
            if (albumData == null)
                return string.Empty;

            if (string.IsNullOrEmpty(albumData.AlbumOrderData.OrderData.Number))
                return string.Empty;

            return Path.Combine(CommonData.LocalConfig.BaseFolder, albumData.AlbumOrderData.OrderData.Number);
        }

        /// <summary>
        /// Removes pageIndex from the Used collection of the first file whose Name matches exactly,
        /// calling Remove times times; a blank name does nothing.
        /// </summary>
        private void RemoveImageUsage(string imageFileName, int times, int pageIndex)
        {
            if (imageFileName == "")
                return;

            for (int i = 0; i < m_commonData.Files.Count; i++)
            {
                AlbumPicFileData tempImageData = (AlbumPicFileData)m_commonData.Files[i];
                if (tempImageData.Name == imageFileName)
                {
                    for (int j = 0; j < times; j++)
                        tempImageData.Used.Remove(pageIndex);

                    break;
                }
            }
        }

        /// <summary>
        /// First step of adding images. For every path in ImagesToAdd, it chooses a target name in
        /// the order's pictures folder and records the source, destination and a copied flag in the
        /// parallel lists. Existing album file names are registered first so new names can avoid
        /// them. Nothing is copied or added here; ClickedAddImages_Step2 does that.
        /// </summary>
        public void ClickedAddImages_Step1()
        {
            if (m_imagesToAdd.Count == 0)
            {
                CrossPlatform.Tracer.SetLastError(@"Add Images (Step1): no files selected");
                return;
            }

            m_imagesToAdd_SourceImages.Clear();
            m_ImagesToAdd_DestinationImages.Clear();
            m_ImagesToAdd_ImageWasCopied.Clear();
            m_ImagesToAdd_Step1List.Clear();

            FileNameCollisionResolver fileNameCollisionResolver = new FileNameCollisionResolver();
            string destDir = m_commonData.AlbumData.AlbumOrderData.OrderData.PicturesLocation;

            // register all existing names
            for (int f = 0; f < m_commonData.Files.Count; f++)
            {
                string imageName = ((AlbumPicFileData)m_commonData.Files[f]).Name;

                // Every existing name is registered with the resolver before any new image is
                // named.
                fileNameCollisionResolver.CalculateFileName(imageName);
            }

            for (int i = 0; i < ImagesToAdd.Count; i++)
            {
                string srcFilePath = ImagesToAdd[i];
                string srcFileName = Path.GetFileName(srcFilePath);

                // Every target name is the source name with a .jpg extension; the plain file name
                // from the line above is replaced.
                srcFileName = Path.GetFileNameWithoutExtension(srcFilePath) + ".jpg";      // save always as .JPG

                // The name the resolver returns is the one used for both the record and the
                // destination path.
                srcFileName = fileNameCollisionResolver.CalculateFileName(srcFileName);

                string dstFilePath = Path.Combine(destDir, srcFileName);

                PictureFileData pictureFileData = new PictureFileData();
                pictureFileData.AdjustedFileName = srcFileName;
                pictureFileData.Path = srcFilePath;

                m_ImagesToAdd_Step1List.Add(pictureFileData);

                m_imagesToAdd_SourceImages.Add(srcFilePath);
                m_ImagesToAdd_DestinationImages.Add(dstFilePath);

                // Every image starts marked as copied; ClickedImportImages passes on only entries
                // still marked true.
                m_ImagesToAdd_ImageWasCopied.Add(true);                
            }
        }

        /// <summary>
        /// Second step of adding images, identical to ClickedImportImages.
        /// </summary>
        public void ClickedAddImages_Step2()
        {
            ClickedImportImages();
        }

        /// <summary>
        /// Hands the step-1 records whose copied flag is true to AlbumMakerIO in one batch, logs
        /// each source path with its adjusted name, and clears ImagesToAdd. Fails with a traced
        /// error when ImagesToAdd is empty, so it must run after step 1 and before that list is
        /// cleared.
        /// </summary>
        public void ClickedImportImages()
        {
            if (ImagesToAdd.Count == 0)
            {
                CrossPlatform.Tracer.SetLastError("ClickedImportImages: No images exists in ImagesToAdd");
                return;
            }

            List<PictureFileData> listToAddToAlbum = new List<PictureFileData>();

            string strLog = "ClickedImportImages(): Added the following images:\r\n";

            for (int i = 0; i < m_ImagesToAdd_Step1List.Count; i++)
            {
                // The flag list is indexed by the step-1 list's index; step 1 fills both together,
                // so they have the same length.
                if (m_ImagesToAdd_ImageWasCopied[i] == true)
                {
                    PictureFileData item = m_ImagesToAdd_Step1List[i];
                    listToAddToAlbum.Add(item);

                    int lastIndex = listToAddToAlbum.Count - 1;
                    strLog += listToAddToAlbum[lastIndex].Path + " (" + listToAddToAlbum[lastIndex].AdjustedFileName + ")\r\n";
                }
            }
            LogWriter.WriteLog("ImageTracer", strLog, 1);

            m_albumIo.AddPictureFilesToAlbum(listToAddToAlbum, m_commonData.AlbumData);

            ImagesToAdd.Clear();
        }


        /// <summary>
        /// Returns true as soon as any selected image, chosen by a valid index into
        /// CommonData.Files, is found as the file name of an element on any loaded page; the name
        /// must match exactly.
        /// </summary>
        public bool NeedsToAskUserForDeleteImages()
        {
            for( int j = 0; j < ImagesToRemove.Count; j++ )
            {
                if (ImagesToRemove[j] < 0 || ImagesToRemove[j] >= m_commonData.Files.Count)
                    continue;

                AlbumPicFileData albumPicFile = (AlbumPicFileData)m_commonData.Files[ImagesToRemove[j]];

                for (int k = 0; k < m_commonData.AlbumData.PagesData.Count; k++)
                {
                    TemplateFileSingle tempFileSingle = ((PageData)m_commonData.AlbumData.PagesData[k]).TemplateFileSingle;

                    if (tempFileSingle != null)
                    {
                        // All elements are scanned, not only picture elements, and pages without
                        // template data are skipped.
                        int tempInt = XCode.GetNumOfElements(tempFileSingle.GL_PageMem);

                        for (int v = 0; v < tempInt; v++)
                        {
                            XCode.XCodeElementInfo infoSingle = XCode.GetElementInfo(tempFileSingle.GL_PageMem, v);

                            if (infoSingle != null)
                            {
                                if (string.IsNullOrEmpty(infoSingle.FileName) == false)
                                {
                                    if (infoSingle.FileName == albumPicFile.Name)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the images selected in ImagesToRemove. For each valid index, it records the
        /// low-resolution path for removal and both the low- and high-resolution paths in
        /// ImagesToRemoveLocation, then removes the collected images from the album together.
        /// </summary>
        public void ClickedRemoveImage()
        {
            List<string> imagesToRemove = new List<string>();

            m_ImagesToRemoveLocation.Clear();

            for (int i = 0; i < ImagesToRemove.Count; i++)
            {
                if (ImagesToRemove[i] < 0 || ImagesToRemove[i] >= m_commonData.Files.Count)
                    continue;

                string lowResFile = ((AlbumPicFileData)m_commonData.Files[ImagesToRemove[i]]).LowResFileLocation;
                string highResFile = ((AlbumPicFileData)m_commonData.Files[ImagesToRemove[i]]).HighResFileLocation;

                imagesToRemove.Add(lowResFile);
                m_ImagesToRemoveLocation.Add(lowResFile);
                m_ImagesToRemoveLocation.Add(highResFile);
            }

            RemoveImagesFromAlbum(imagesToRemove);
        }
        
        private void RemoveImages(ArrayList imagesToRemove)
        {
            bool wasCoverRemoved = false;
        }

        // removes a photo from the album and updates the pages accordingly
        private void RemoveImageFromAlbum(string image, ArrayList pageIndexes)
        {
            // For a non-empty path, AlbumActionsManager removes the image from the pages and adds
            // the affected page indexes to pageIndexes. The image-in-use control is then told, and
            // the first entry of CommonData.Files with the same file name, ignoring case, is
            // removed.
            if (!string.IsNullOrEmpty(image))
            {
                AlbumActionsManager albumActionsManager = new AlbumActionsManager(m_commonData);
                albumActionsManager.RemoveImageFromAlbum(image, pageIndexes);

                ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImageRemovedFromAlbum(image);

                // remove from file data array
                int fileIndex = -1;
                // Only the file name part is compared with Files, so the caller's full path does
                // not have to match a stored path.
                image = Path.GetFileName(image);

                // The loop only finds the index and then breaks; the removal happens afterwards,
                // so the collection is not changed while it is being enumerated.
                foreach (AlbumPicFileData fileData in m_commonData.Files)
                {
                    if (string.Compare(image, fileData.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        fileIndex = m_commonData.Files.IndexOf(fileData);
                        break;
                    }
                }

                if (fileIndex >= 0 && fileIndex < m_commonData.Files.Count)
                {
                    m_commonData.Files.RemoveAt(fileIndex);
                }
            }
        }

        /// <summary>
        /// Removes each image in turn with one shared pageIndexes list collecting the pages
        /// touched, then sorts those indexes and steps a progress display over them.
        /// </summary>
        private void RemoveImagesFromAlbum(List<string> images)
        {
            ArrayList pageIndexes = new ArrayList();

            for (int i = 0; i < images.Count; i++)
                RemoveImageFromAlbum(images[i], pageIndexes);

            if (pageIndexes.Count > 0)
            {
                pageIndexes.Sort();

                ProgressManager pgm = new ProgressManager();

                for (int i = 0; i < pageIndexes.Count; i++)
                {
                    pgm.UpdateProgress();

                    TemplateFileSingle template = m_commonData.PageTemplate((int)pageIndexes[i]);
                }

                pgm.CleanProgressDisplay();
            }
        }


        /// <summary>
        /// Copies the open album to a new order with a fresh id and the same description, then
        /// reloads the order list from disk. Returns the new id, or an empty string when no album
        /// is open or the copy fails.
        /// </summary>
        public string DuplicateCurrentAlbum()
        {
            if (CommonData.AlbumData == null)
            {
                Tracer.Trace("No album is opened for duplicate");
                return string.Empty;
            }

            string newOrderId = OrderIdManager.GenerateUniqeOrderNumber();

            if (false == AlbumIO.DuplicateCurrentAlbum(
                    newOrderId,
                    CommonData.AlbumOrderData.OrderData.Description))
            {
                return string.Empty;
            }

            // The list is reloaded from disk so the new order appears in AlbumOrdersList.
            RefreshAlbumOrderList();

            return newOrderId;
        }

        /// <summary>
        /// Deletes an order that is in AlbumOrdersList. AlbumIO removes it from disk first, and
        /// only when that succeeds is it taken out of the list, so a failure leaves the list
        /// unchanged.
        /// </summary>
        public bool DeleteAlbum(string order)
        {
            int index = -1;

            for (int i = 0; i < m_AlbumOrders.Count; i++)
            {
                if (order == m_AlbumOrders[i].OrderData.Number)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                Tracer.SetLastError(@"DeleteAlbum: Album '" + order + "' does not exist in list");
                return false;    
            }

            if (false == AlbumIO.RemoveOrder(order))
            {
                Tracer.SetLastError(@"DeleteAlbum: Album '" + order + "' - problem in running AlbumIO.RemoveOrder");
                return false;
            } 

            m_AlbumOrders.RemoveAt(index);

            return true;            
        }

        /// <summary>
        /// Reads a property of a custom UI element from the runtime environment.
        /// </summary>
        public string GetUICfgValue(string elementName, string property)
        {
            return AlbumMakerRuntimeEnvironment.GetCustomUIElementProperty(elementName, property);
        }
        
        /// <summary>
        /// Returns how many more middle pages can be added without raising the price, based on the
        /// price entry for the album's physical type and customer. Below the basic count, the
        /// result is the shortfall; above it, the pages left to fill the current block of
        /// AddPageCount. Exactly at the basic count, on a block boundary, or with AddPageCount not
        /// positive, the result is -1; without a price entry it is 0.
        /// </summary>
        public int GetFreeRemainingPricedPages()
        {
            Tracer.Trace("Price pages: ");
            int free = 0;
            AlbumPriceData pricesData = null;

            if ((pricesData = OrderPriceData.GetAlbumPriceData(CommonData.Prices,
                    CommonData.AlbumOrderData.PhysicalAlbumName,
                    CommonData.CustomerData.Number)) != null)
            {
                Tracer.Trace("Price pages: GetAlbumPriceData");

                int middlePagesNumber = AlbumOrderData.CalcMiddlePagesNumber(CommonData.AlbumOrderData, CommonData.AlbumData.AlbumTypeData);
                Tracer.Trace("Price pages: middlePagesNumber: " + middlePagesNumber);

                int addFreePages = -1;

                Tracer.Trace("Price pages: middlePagesNumber: " + middlePagesNumber + ", BasicPageCount : " + pricesData.BasicPageCount);
                // Example: a basic count of 20 with 16 middle pages gives 4.
                if (middlePagesNumber < pricesData.BasicPageCount)
                {
                    addFreePages = pricesData.BasicPageCount - middlePagesNumber;
                    Tracer.Trace("Price pages: addFreePages : " + addFreePages);
                }
                else if (middlePagesNumber > pricesData.BasicPageCount)
                {

                    Tracer.Trace("Price pages: albumPriceData.AddPageCount : " + pricesData.AddPageCount);
                    if (pricesData.AddPageCount > 0)
                    {
                        int remainder = 0;

                        // Example: a basic count of 20, blocks of 4 and 22 pages give (22 - 20) %
                        // 4 = 2, so 4 - 2 = 2 free pages; 24 pages give a remainder of 0, and the
                        // result stays -1.
                        if ((remainder = (middlePagesNumber - pricesData.BasicPageCount) % pricesData.AddPageCount) != 0)
                            addFreePages = pricesData.AddPageCount - remainder;

                        Tracer.Trace("Price pages: remainder : " + remainder);
                    }
                }

                free = addFreePages;
            }

            return free;
        }

        /// <summary>
        /// Appends empty pages by duplicating the last middle page that has template data and
        /// clearing every element from each copy. Returns lastPageIndex + 1, the position the loop
        /// treats as the copy, or -1 when pages is not positive or no such middle page exists. That
        /// position is selected at the end.
        /// </summary>
        protected int AddEmptyPagesToEnd(int pages)
        {
            if (pages <= 0)
                return -1;

            int lastPageIndex = -1;
            
            bool foundLastPageAtLastPlace = true;

            // find the last MIDDLE page (ending of portraits and begining of double page)            
            Tracer.Trace("AddEmptyPagesToEnd: searching last page");
            // Walks from the end, ignoring pages with no template data; the first loaded page that
            // is a Middle page is the one to copy. Passing any loaded non-middle page on the way
            // clears foundLastPageAtLastPlace.
            for (int i = (m_commonData.AlbumOrderData.Pages.Count - 1); i >= 0; i--)
            {
                if( ( (PageData)CommonData.AlbumData.PagesData[i] ).TemplateFileSingle == null )
                {
                    continue;
                }

                Tracer.Trace( "AddEmptyPagesToEnd: found index " + i + "to be " + ((AlbumOrderData.AlbumPage)CommonData.AlbumOrderData.Pages[i]).PageType);
                if (((AlbumOrderData.AlbumPage)CommonData.AlbumOrderData.Pages[i]).PageType == AlbumPageType.Middle)
                {
                    Tracer.Trace("AddEmptyPagesToEnd: found index " + i + "to be a middle page");
                    PageData pageData = (PageData)CommonData.AlbumData.PagesData[i];
                    if (pageData.TemplateFileSingle != null)
                    {
                        lastPageIndex = i;
                        break;
                    }
                }

                foundLastPageAtLastPlace = false;
            }
           
            Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex: " + lastPageIndex + " ( out of " + CommonData.AlbumData.PagesData.Count.ToString() + ")");

            if (lastPageIndex == -1)
            {
                Tracer.SetLastError("Could not find a page of type AlbumPageType.Middle");
                return -1;
            }

            Tracer.Trace("AddEmptyPagesToEnd: foundLastPageAtLastPlace is " + foundLastPageAtLastPlace);
            // When that middle page is the very last page and the page before it is also a middle
            // page, the earlier one is used instead. Example: in seven pages, if index 6 is last
            // and a middle page and index 5 is a middle page too, index 5 is copied.
            if (foundLastPageAtLastPlace)
            {
                // The last page is the last in the list but the second last is a middle. Then take this as last
                      
                // Check if this is the last page in the list
                if (lastPageIndex == (CommonData.AlbumData.PagesData.Count -1))
                {
                    Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex is last page");

                    // Go back again and if the second last in the list is also middle choose it as page to work with
                    if (lastPageIndex > 1)
                    {
                        Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex > 1");
                        if (((AlbumOrderData.AlbumPage)CommonData.AlbumOrderData.Pages[lastPageIndex - 1]).PageType == AlbumPageType.Middle)
                        {
                            Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex - 1 is Middle page");
                            lastPageIndex--;
                        }
                    }

                }
            }

            Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex: " + lastPageIndex);

            // Each pass reselects the same page so AddAlbumPage duplicates it again, then selects
            // lastPageIndex + 1, which the code treats as the new copy, and clears its elements.
            for (int newPage = 0; newPage < pages; newPage++)
            {
                ClickedSelectPage(lastPageIndex);
                Tracer.Trace("AddEmptyPagesToEnd: lastPageIndex: " + lastPageIndex);

                AddAlbumPage(true);     // automatically selects new page                                
                ClickedSelectPage(lastPageIndex + 1);    // the duplicate page

                if (((PageData)m_commonData.AlbumData.PagesData[lastPageIndex + 1]).TemplateFileSingle != null)
                {
                    XCode.ClearElements(((PageData)m_commonData.AlbumData.PagesData[lastPageIndex + 1]).TemplateFileSingle.GL_PageMem);
                }
            }

            ClickedSelectPage(lastPageIndex + 1);

            return (lastPageIndex + 1);
        }

        /// <summary>
        /// Results of the last PerformPreOrderLogics run: how many page elements it added and the
        /// index AddEmptyPagesToEnd returned, or 0 and -1 when nothing was added.
        /// </summary>
        private int m_numberOfBuiltPagesInPreOrder = 0;
        private int m_builtPagesFirstIndexInPreOrder = -1; 

        public int NumberOfBuiltPagesInPreOrder
        {
            get { return m_numberOfBuiltPagesInPreOrder; }
            set { m_numberOfBuiltPagesInPreOrder = value; }
        }

        public int BuiltPagesFirstIndexInPreOrder
        {
            get { return m_builtPagesFirstIndexInPreOrder; }
            set { m_builtPagesFirstIndexInPreOrder = value; }
        }

        /// <summary>
        /// Returns the number of middle pages the album must have before ordering. The current
        /// count is clamped to the album type's minimum and maximum, then rounded up to a whole
        /// multiple of PageNumPerSheet, but not past the largest multiple that fits the maximum.
        /// Example: a minimum of 10, a maximum of 50, 4 per sheet and 13 pages give 13, remainder
        /// 1, so 4 * min(4, 12) = 16.
        /// </summary>
        public int GetRequiredMiddlePagesAmount()
        {
            // Get required page amount according to album type
            int middlePagesNumber = AlbumOrderData.CalcMiddlePagesNumber(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData);
            Tracer.Trace("PerformPreOrderLogics: **GetRequiredMiddlePagesAmount** - middlePagesNumber: " + middlePagesNumber);

            // Calculate required page amount according to min and max
            int requiredAmount = Math.Min(m_commonData.AlbumData.AlbumTypeData.MaxPageCount, Math.Max(m_commonData.AlbumData.AlbumTypeData.MinPageCount, middlePagesNumber));
            Tracer.Trace("PerformPreOrderLogics: **GetRequiredMiddlePagesAmount** - requiredAmoun: " + requiredAmount);

            Tracer.Trace("PerformPreOrderLogics: **GetRequiredMiddlePagesAmount** - PageNumPerSheet: " + m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet);
            int remainer = 0;
            // Only the remainder is used here.
            Math.DivRem(requiredAmount, m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet, out remainer);
            Tracer.Trace("PerformPreOrderLogics: **GetRequiredMiddlePagesAmount** - remainder: " + remainer);

            if (remainer != 0)
            {
                requiredAmount = m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet * Math.Min((requiredAmount / m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet) + 1, (m_commonData.AlbumData.AlbumTypeData.MaxPageCount / m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet));
                Tracer.Trace("PerformPreOrderLogics: **GetRequiredMiddlePagesAmount** - requiredAmoun: " + requiredAmount);
            }

            return requiredAmount;
        }

        // Return 1 if OK, 2 if OK But Pages Were Added, 0 if Error
        public int PerformPreOrderLogics()
        {
            // Cleared on each run so values from an earlier check are not read after this one.
            BuiltPagesFirstIndexInPreOrder = -1;
            NumberOfBuiltPagesInPreOrder = 0;

            // Saddle stitch albums follow their own sheet rules; every other type goes through
            // CheckPageMiddlePageNumber.
            if (m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch || 
                m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.VerticalSaddleStitch)
            {
                return CheckMiddlePageNumberForSaddleStitchAlbum();
            }        

            return CheckPageMiddlePageNumber();
        }


        /// <summary>
        /// Checks a saddle stitch album's middle page count against sheet rules. Pages per sheet
        /// are raised to a multiple of 4 and, unless exactly 4, to a multiple of 8; the minimum is
        /// rounded up and the maximum down to that step. Too few pages, or a count off the step,
        /// asks to add pages and adds them on Yes; too many shows how many to remove. Returns 2
        /// when pages were added, 0 when the count is wrong and left as is, and 1 when it is fine.
        /// </summary>
        protected int CheckMiddlePageNumberForSaddleStitchAlbum()
        {
            if (m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch ||
               m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.VerticalSaddleStitch)
            {
                int firstMiddleIndex = 0;
                for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; ++i)
                {
                    if (((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[i]).PageType == AlbumPageType.Middle)
                    {
                        firstMiddleIndex = i;
                    }
                }

                // middlePagesNumber does not include the cover sheport for saddle stitch
                int middlePagesNumber = AlbumOrderData.CalcMiddlePagesNumber(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData);

                // Requirement 1 - get the allowed pages number according to type (including the max = floor)
                int pageNumPerSheet = m_commonData.AlbumData.AlbumTypeData.PrintData.PageNumPerSheet;

                // page sheet must not be odd on one paper side number for saddle stitch product
                if (pageNumPerSheet % 4 != 0)
                {
                    // Example: 6 per sheet becomes 8.
                    pageNumPerSheet = ((pageNumPerSheet / 4) + 1) * 4;
                }

                if(pageNumPerSheet != 4)
                {
                    // A step of 12 holds 3 groups of 4, an odd number, so it becomes 16; 8 and 16
                    // already hold an even number of groups and stay as they are.
                    if ((pageNumPerSheet / 4) % 2 != 0)
                    {
                        pageNumPerSheet = (((pageNumPerSheet / 4) / 2) + 1) * 2 * 4;
                    }
                }

                // Example with a step of 8: a minimum of 10 becomes 16, and a maximum of 50
                // becomes 48.
                int minPages = m_commonData.AlbumData.AlbumTypeData.MinPageCount;
                if (minPages % pageNumPerSheet != 0)
                {
                    minPages = (minPages / pageNumPerSheet + 1) * pageNumPerSheet;
                }

                int maxPages = m_commonData.AlbumData.AlbumTypeData.MaxPageCount;
                if (maxPages % pageNumPerSheet != 0)
                {
                    maxPages = (maxPages / pageNumPerSheet) * pageNumPerSheet;
                }

                // The prompt is formatted with the number of pages short and the target total; a
                // No answer, or a failed add, returns 0.
                if (middlePagesNumber < minPages)
                {
                    int freePages = (minPages - middlePagesNumber);
                    if (XCode.ShowXMessageBox(ApplicationTexts.Global.Text(10), string.Format(ApplicationTexts.Global.Text(55026), freePages, minPages), 1) == DialogResult.Yes)
                    {
                        int newPage = 0;
                        int newElementsAdded = freePages;
                        // With spread binding, half as many elements are added, at least one.
                        // Example: 6 pages short adds 3 elements.
                        if (CommonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                            newElementsAdded = Math.Max(1, newElementsAdded / 2);

                        BuiltPagesFirstIndexInPreOrder = newPage = AddEmptyPagesToEnd(newElementsAdded);
                        if (newPage != -1)
                        {
                            NumberOfBuiltPagesInPreOrder = newElementsAdded;
                            return 2; // OK But Pages Were Added;
                        }
                    }

                    return 0;
                }
                else if (middlePagesNumber > maxPages)
                {
                    // With too many pages, the user is told how many to remove, and nothing is
                    // changed.
                    int removedPages = (middlePagesNumber - maxPages);
                    XCode.ShowXMessageBox(ApplicationTexts.Global.Text(13), string.Format(ApplicationTexts.Global.Text(55025), removedPages), 0);
                    return 0;
                }
                // For some reason the min and max are ok we need now to see that we can order the pages in this pages number
                else if (middlePagesNumber % pageNumPerSheet != 0)
                {
                    // When the count is in range but not a whole number of steps, the next
                    // multiple is proposed if it does not exceed the maximum. Example: 20 pages
                    // with a step of 8 propose 24, adding 4 pages.
                    int amount = ((middlePagesNumber / pageNumPerSheet + 1) * pageNumPerSheet);
                    if (amount <= maxPages)
                    {
                        int freePages = amount - middlePagesNumber;
                        if (XCode.ShowXMessageBox(ApplicationTexts.Global.Text(10), string.Format(ApplicationTexts.Global.Text(55026), freePages, amount), 1) == DialogResult.Yes)
                        {
                            int newPage = 0;
                            int newElementsAdded = freePages;
                            if (CommonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                                newElementsAdded = Math.Max(1, newElementsAdded / 2);

                            BuiltPagesFirstIndexInPreOrder = newPage = AddEmptyPagesToEnd(newElementsAdded);
                            if (newPage != -1)
                            {
                                NumberOfBuiltPagesInPreOrder = newElementsAdded;
                                return 2; // OK But Pages Were Added;
                            }
                        }
                    }
                    else
                    {
                        int removedPages = middlePagesNumber - ((middlePagesNumber / pageNumPerSheet) * pageNumPerSheet);
                        XCode.ShowXMessageBox(ApplicationTexts.Global.Text(13), string.Format(ApplicationTexts.Global.Text(55025), removedPages), 0);
                        return 0;
                    }

                    return 0;
                } 
            }
            return 1; // No message + for other album types
        }

        /// <summary>
        /// Checks a non-saddle-stitch album against GetRequiredMiddlePagesAmount. Too many pages
        /// shows the surplus and returns 0. Too few asks to add the difference, returning 2 after a
        /// successful add and 0 otherwise. An exact match returns 1.
        /// </summary>
        protected int CheckPageMiddlePageNumber()
        {
            bool middlePageNumberOk = false;
            int middlePagesNumber = AlbumOrderData.CalcMiddlePagesNumber(m_commonData.AlbumOrderData, m_commonData.AlbumData.AlbumTypeData);

            int requiredAmount = GetRequiredMiddlePagesAmount();

            // Requirement 2 - check there is no mismatch (Amount of added elements is not following the page number per sheet requirement)
            if (!(middlePageNumberOk = (requiredAmount == middlePagesNumber)))
            {
                if (requiredAmount < middlePagesNumber)
                {
                    XCode.ShowXMessageBox(ApplicationTexts.Global.Text(13), string.Format(ApplicationTexts.Global.Text(55025), middlePagesNumber - requiredAmount), 0);
                    return 0;
                }

                if (requiredAmount > middlePagesNumber)
                {
                    if (XCode.ShowXMessageBox(ApplicationTexts.Global.Text(10), string.Format(ApplicationTexts.Global.Text(55026), (requiredAmount - middlePagesNumber), requiredAmount), 1) == DialogResult.Yes)
                    {
                        int firstMiddleIndex = 0;
                        for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; ++i)
                        {
                            if (((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[i]).PageType == AlbumPageType.Middle)
                            {
                                firstMiddleIndex = i;
                            }
                        }

                        // Spread binding halves the number of elements added, at least one.
                        // Example: 3 pages short adds 1 element.
                        int newElementsAdded = requiredAmount - middlePagesNumber;
                        if (m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
                            newElementsAdded = Math.Max(1, newElementsAdded / 2);

                        // AddEmptyPagesToEnd's result is stored as the first built page index; a
                        // value of -1 means nothing was added, and the method then returns 0.
                        BuiltPagesFirstIndexInPreOrder = firstMiddleIndex = AddEmptyPagesToEnd(newElementsAdded);
                        if (firstMiddleIndex != -1)
                        {
                            NumberOfBuiltPagesInPreOrder = newElementsAdded;
                            return 2;
                        }
                    }

                    return 0; // Setting up for saving and OK pressed again
                }
            }

            return 1;
        }


        /// <summary>
        /// Formats a price in the configured currency.
        /// </summary>
        public string ToPrice(double value)
        {
            return ToPrice(value, ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency);
        }

        /// <summary>
        /// Formats value as the currency prefix, then the whole part grouped by ThousandsSep every
        /// ThousandCount digits from the right, then DecimalSep and exactly two decimals. Example:
        /// 1234.567 with a comma, a period and groups of 3 gives the currency followed by 1,234.57.
        /// </summary>
        public string ToPrice(double value, string currency)
        {
            string res = string.Empty;

            // Rounds to cents first, with halves going to the even cent.
            value = Math.Round(value, 2, MidpointRounding.ToEven);
            // Rounding to a whole number and stepping back by one when that rounded up yields the
            // whole part rounded down: 1234.57 rounds to 1235, which is above the value, so 1234
            // is kept.
            double remainedValue = Math.Round(value, 0, MidpointRounding.ToEven);

            if (remainedValue > value)
                remainedValue--;

            string remainedValueStr = remainedValue.ToString();

            // A NUL thousands separator turns grouping off, and the digits are used unchanged.
            if (ObdeVan.ObdeVan.Config.ThousandsSep != (char)0)
            {
                // put the thousands sep
                int count = ObdeVan.ObdeVan.Config.ThousandCount;
                int divider;

                // The first separator goes after the leading partial group: 4 digits in groups of
                // 3 leave a remainder of 1, so the separator follows the first digit, while a
                // remainder of 0 means the first group is full.
                Math.DivRem(remainedValueStr.Length, count, out divider);
                if (divider == 0)
                    divider = count;

                // Each time the position reaches the next boundary, a separator is added and the
                // boundary moves on by count: 1234567 gives 1,234,567.
                for (int i = 0; i < remainedValueStr.Length; i++)
                {
                    if (i == divider)
                    {
                        res += string.Empty + ObdeVan.ObdeVan.Config.ThousandsSep;
                        divider += count;
                    }
                    
                    res += string.Empty + remainedValueStr[i];
                }
            }
            else
            {
                res = remainedValueStr;
            }

            // The fraction left after removing the whole part is rounded to cents again to drop
            // floating-point error; for example, 0.5699999 becomes 0.57.
            double modulator = value - remainedValue;

            modulator = Math.Round(modulator, 2, MidpointRounding.ToEven);

            // Converted to a whole number of cents and padded to two digits, so 0.05 prints as 05.
            string modulatorStr = ((int)Math.Round(modulator * 100)).ToString().PadLeft(2, '0');

            res = res + ObdeVan.ObdeVan.Config.DecimalSep + modulatorStr;

            // The currency text is placed in front with no space.
            res = currency + res;

            return res;
        }

    }
}
