/*
 * Reads and writes an album type definition kept as a text file of "KEY = value" lines at <base
 * folder>/<name>/<name>.albm, and maintains that album type's list of preview pictures.
 * ReadPhysicalAlbum fills a new AlbumTypeData from the file. It hands each COVER and
 * PREVIEW_PICTURE block to ReadCoverData or ReadPreviewPictureData, which keep reading from the
 * same stream, and it then runs HandleVersion to derive settings for files that have no VERSION
 * line. WritePhysicalAlbum writes the same keys from the current AlbumTypeData: scalar settings
 * first, then the cover, preview picture and finishing method sections. The file methods share
 * m_albumTypeData and report a caught exception by returning false or null and keeping its message
 * in m_lastError. The preview picture helpers rebuild and update AlbumTypeData.PreviewPictures
 * from the loaded covers, so data must be read or assigned before they are used.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using TelbeLia.Utilities;
using TelbeLia.Objects;

using CrossPlatform;

namespace TelbeLia.Files
{
    /// <summary>
    /// Handles a template file.
    /// </summary>
    public class TemplateFileAlbumType
    {
        #region Constants
        /// <summary>
        /// Written as the VERSION value of every file that WritePhysicalAlbum produces. Because
        /// such files carry a non-empty version, HandleVersion leaves their values untouched when
        /// they are read back.
        /// </summary>
        public const string VERSION_5_5_2 = "5.5.2";
        /// <summary>
        /// Composite format giving the same "KEY = value" shape as the concatenated lines
        /// elsewhere; used for the TYPE line of each preview picture block.
        /// </summary>
        protected const string FORMAT = "{0} = {1}";

        /// <summary>
        /// Key names as they appear before the "=" in the .albm file. Reading compares them
        /// case-sensitively, so the spelling and case here must match existing files exactly; a
        /// changed string makes older files lose that setting, since unknown keys are skipped.
        /// </summary>
        protected const string VERSION = "VERSION";
        protected const string NAME = "NAME";
        protected const string DESCRIPTION = "DESCRIPTION";
        protected const string CATEGORY = "CATEGORY";
        protected const string BACKGROUND_FOLDER = "BACKGROUND_FOLDER";
        protected const string RIGHT_TO_LEFT = "RIGHT_TO_LEFT";
        protected const string PAGE_EDIT_HEIGHT = "PAGE_EDIT_HEIGHT";
        protected const string PAGE_EDIT_WIDTH = "PAGE_EDIT_WIDTH";
        protected const string PAGE_PRINT_HEIGHT = "PAGE_PRINT_HEIGHT";
        protected const string PAGE_PRINT_WIDTH = "PAGE_PRINT_WIDTH";
        protected const string COVER_PRINT_HEIGHT = "COVER_PRINT_HEIGHT";
        protected const string COVER_PRINT_WIDTH = "COVER_PRINT_WIDTH";
        protected const string PAGE_NUM_PER_SHEET = "PAGE_NUM_PER_SHEET";
        protected const string MIN_PAGE_COUNT = "MIN_PAGE_COUNT";
        protected const string MAX_PAGE_COUNT = "MAX_PAGE_COUNT";
        protected const string BINDING_METHOD = "BINDING_METHOD";
        protected const string PRINT_METHOD = "PRINT_METHOD";
        protected const string EDITABLE_COVER = "EDITABLE_COVER";
        protected const string EDITABLE_COVER_TYPE = "EDITABLE_COVER_TYPE";
        protected const string PRODUCT_TYPE = "PRODUCT_TYPE";
        protected const string EDITABLE_INSIDE_COVER = "EDITABLE_INSIDE_COVER";
        protected const string PAGE_THICKNESS = "PAGE_THICKNESS";
        protected const string MIN_SPLINE_WIDTH = "MIN_SPLINE_WIDTH";
        protected const string COVER_EDIT_WIDTH = "COVER_EDIT_WIDTH";
        protected const string COVER_EDIT_HEIGHT = "COVER_EDIT_HEIGHT";
        protected const string COVER_THICKNESS = "COVER_THICKNESS";
        protected const string COVER_FOLDING_LEFT = "COVER_FOLDING_LEFT";
        protected const string COVER_FOLDING_RIGHT = "COVER_FOLDING_RIGHT";
        protected const string COVER_FOLDING_TOP = "COVER_FOLDING_TOP";
        protected const string COVER_FOLDING_BOTTOM = "COVER_FOLDING_BOTTOM";
        protected const string INNER_FOLDING_LEFT = "INNER_FOLDING_LEFT";
        protected const string INNER_FOLDING_RIGHT = "INNER_FOLDING_RIGHT";
        protected const string INNER_FOLDING_TOP = "INNER_FOLDING_TOP";
        protected const string INNER_FOLDING_BOTTOM = "INNER_FOLDING_BOTTOM";
        protected const string TEMPLATE_SET_NAME = "TEMPLATE_SET_NAME";
        protected const string BINDING_INSTRUCTION = "BINDING_INSTRUCTION";
        /// <summary>
        /// Written as a section header before the cover blocks. The reader has no branch for it, so
        /// on reading it is skipped like any unknown key.
        /// </summary>
        protected const string COVERS = "COVERS";
        /// <summary>
        /// Opens one cover block: on reading, the lines after it are consumed by ReadCoverData up
        /// to and including its PICTURE_FILE_NAME line.
        /// </summary>
        protected const string COVER = "COVER";
        protected const string PREVIEW_PICTURES = "PREVIEW_PICTURES";
        protected const string PREVIEW_PICTURE = "PREVIEW_PICTURE";
        /// <summary>
        /// Header before the finishing method lines, skipped on reading. Each finishing method is a
        /// single FINISHING_METHOD line whose value is its name, with no block.
        /// </summary>
        protected const string FINISHING_METHODS = "FINISHING_METHODS";
        protected const string FINISHING_METHOD = "FINISHING_METHOD";
        protected const string TOP_MARGIN = "TOP_MARGIN";
        protected const string BOTTOM_MARGIN = "BOTTOM_MARGIN";
        protected const string LEFT_MARGIN = "LEFT_MARGIN";
        protected const string RIGHT_MARGIN = "RIGHT_MARGIN";
        protected const string COVER_LEFT_MARGIN = "COVER_LEFT_MARGIN";
        protected const string COVER_RIGHT_MARGIN = "COVER_RIGHT_MARGIN";
        protected const string COVER_TOP_MARGIN = "COVER_TOP_MARGIN";
        protected const string COVER_BOTTOM_MARGIN = "COVER_BOTTOM_MARGIN";
        protected const string GUTTER_TYPE = "GUTTER_TYPE";
        protected const string HOT_FOLDER = "HOT_FOLDER";
        protected const string HOT_FOLDER_COVER = "HOT_FOLDER_COVER";
        protected const string HOT_FOLDER_BACKCOVER = "HOT_FOLDER_BACKCOVER";
        protected const string SEPARATE_BACKCOVER_PDF = "SEPARATE_BACKCOVER_PDF";
        protected const string SADDLE_STITCH_SEPARATE_COVER = "SADDLE_STITCH_SEPARATE_COVER";
        protected const string MARGIN_PRINT = "MARGIN_PRINT";
        protected const string COVER_MARGIN_PRINT = "COVER_MARGIN_PRINT";
        protected const string ORDER_QUANTITY_MIN = "ORDER_QUANTITY_MIN";
        protected const string ORDER_QUANTITY_INCREMENT = "ORDER_QUANTITY_INCREMENT";
        //Paper customizing variables
        protected const string MATERIAL = "MATERIAL";
        protected const string TEXTURE = "TEXTURE";
        protected const string COLOR = "COLOR";
        /// <summary>
        /// Closes both a cover block and a preview picture block, so it must be the last key
        /// written in each. The top-level loop in ReadPhysicalAlbum never sees it, because the
        /// block readers consume it.
        /// </summary>
        protected const string PICTURE_FILE_NAME = "PICTURE_FILE_NAME";
        /// <summary>
        /// Used only inside preview picture blocks; TYPE holds the PreviewPictureType as an
        /// integer.
        /// </summary>
        protected const string TYPE = "TYPE";
        protected const string ENTITY_NAME = "ENTITY_NAME";
        //CutMarks
        protected const string CUTMARK_SHOW_TOP_LEFT = "CUTMARK_SHOW_TOP_LEFT";
        protected const string CUTMARK_SHOW_TOP_RIGHT = "CUTMARK_SHOW_TOP_RIGHT";
        protected const string CUTMARK_SHOW_BOTTOM_RIGHT = "CUTMARK_SHOW_BOTTOM_RIGHT";
        protected const string CUTMARK_SHOW_BOTTOM_LEFT = "CUTMARK_SHOW_BOTTOM_LEFT";
        protected const string CUTMARK_SIZE_TOP = "CUTMARK_SIZE_TOP";
        protected const string CUTMARK_SIZE_BOTTOM = "CUTMARK_SIZE_BOTTOM";
        protected const string CUTMARK_SIZE_LEFT = "CUTMARK_SIZE_LEFT";
        protected const string CUTMARK_SIZE_RIGHT = "CUTMARK_SIZE_RIGHT";
        protected const string CUTMARK_LOC_TOP = "CUTMARK_LOC_TOP";
        protected const string CUTMARK_LOC_BOTTOM = "CUTMARK_LOC_BOTTOM";
        protected const string CUTMARK_LOC_LEFT = "CUTMARK_LOC_LEFT";
        protected const string CUTMARK_LOC_RIGHT = "CUTMARK_LOC_RIGHT";
        protected const string CUTMARK_FULL_BLEED = "CUTMARK_FULL_BLEED";
        protected const string CUTMARK_FULL_BLEED_SIZE = "CUTMARK_FULL_BLEED_SIZE";
        //SpineMarks
        protected const string SHOW_SPINE_MARKS = "SHOW_SPINE_MARKS";
        protected const string SPINE_MARK_HEIGHT = "SPINE_MARK_HEIGHT";
        //FoldingMarks
        protected const string SHOW_FOLDING_MARKS = "SHOW_FOLDING_MARKS";
        protected const string FOLDING_MARK_HEIGHT = "FOLDING_MARK_HEIGHT";
        protected const string FOLDING_SPACE = "FOLDING_SPACE";
        //CoverMarks
        protected const string SHOW_COVER_MARKS = "SHOW_COVER_MARKS";
        protected const string COVER_MARK_WIDTH = "COVER_MARK_WIDTH";
        protected const string COVER_MARK_HEIGHT = "COVER_MARK_HEIGHT";
        protected const string COVER_MARK_LEFT = "COVER_MARK_LEFT";
        protected const string COVER_MARK_RIGHT = "COVER_MARK_RIGHT";
        protected const string COVER_MARK_TOP = "COVER_MARK_TOP";
        protected const string COVER_MARK_BOTTOM = "COVER_MARK_BOTTOM";
        protected const string COVER_MARK_OFFSET_LEFT = "COVER_MARK_OFFSET_LEFT";
        protected const string COVER_MARK_OFFSET_RIGHT = "COVER_MARK_OFFSET_RIGHT";
        protected const string COVER_MARK_OFFSET_TOP = "COVER_MARK_OFFSET_TOP";
        protected const string COVER_MARK_OFFSET_BOTTOM = "COVER_MARK_OFFSET_BOTTOM";
        protected const string COVER_FULL_BLEED = "COVER_FULL_BLEED";
        protected const string COVER_FULL_BLEED_SIZE = "COVER_FULL_BLEED_SIZE";
        /// <summary>
        /// The key text keeps this spelling because the reader matches it exactly against existing
        /// files.
        /// </summary>
        protected const string COVER_PHISICAL_WIDTH = "COVER_PHISICAL_WIDTH";
        protected const string COVER_PHISICAL_HEIGHT = "COVER_PHISICAL_HEIGHT";
        /// <summary>
        /// Font and color values are turned into text by TemplateFile.GetFontStr and GetColorStr
        /// and parsed back by GetFontFromStr and GetColorFromStr, so each pair must stay in step.
        /// </summary>
        protected const string MARGIN_TEXT_FONT = "MARGIN_TEXT_FONT";
        protected const string MARGIN_FONT_COLOR = "MARGIN_FONT_COLOR";
        protected const string MARGIN_TEXT_ANCHOR = "MARGIN_TEXT_ANCHOR";
        protected const string MARGIN_TEXT_LOC = "MARGIN_TEXT_LOC";
        protected const string MARGIN_TEXT_PRINT_ORDER = "MARGIN_TEXT_PRINT_ORDER";
        protected const string MARGIN_TEXT_PRINT_CUST = "MARGIN_TEXT_PRINT_CUST";
        protected const string MARGIN_TEXT_PRINT_PAGE = "MARGIN_TEXT_PRINT_PAGE";
        protected const string MARGIN_TEXT_PRINT_DATE = "MARGIN_TEXT_PRINT_DATE";
        protected const string MARGIN_TEXT_PRINT_BARCODE = "MARGIN_TEXT_PRINT_BARCODE";
        protected const string MARGIN_TEXT_PRINT_FREE_TEXT = "MARGIN_TEXT_PRINT_FREE_TEXT";
        protected const string MARGIN_TEXT_FREE_TEXT = "MARGIN_TEXT_FREE_TEXT";
        protected const string MARGIN_TEXT_PRINT_COPIES_COUNT = "MARGIN_TEXT_PRINT_COPIES_COUNT";
        protected const string MARGIN_TEXT_PRINT_SPINE_WIDTH = "MARGIN_TEXT_PRINT_SPINE_WIDTH";
        protected const string MARGIN_TEXT_ALIGNMENT = "MARGIN_TEXT_ALIGNMENT";
        protected const string SPINE_AUTO_TEXT = "SPINE_AUTO_TEXT";
        /// <summary>
        /// Stored as the integer value of AlbumTypeData.AlbumTypeFeatures and cast back on reading,
        /// so the enum's numeric values must stay stable for saved files to keep their meaning.
        /// </summary>
        protected const string ALBUM_TYPE_FEATURES = "ALBUM_TYPE_FEATURES";

        #endregion

        #region Properties
        /// <summary>
        ///	Gets/Sets the album type data.
        /// </summary>
        public TelbeLia.Objects.AlbumTypeData AlbumTypeData
        {
            // Replaced by a new object each time ReadPhysicalAlbum starts, so references taken
            // earlier keep pointing at the previous data. A caller can also assign data here
            // before calling WritePhysicalAlbum.
            get
            {
                return m_albumTypeData;
            }
            set
            {
                m_albumTypeData = value;
            }
        }

        /// <summary>
        ///	Gets/Sets Last error description.
        /// </summary>
        public string LastError
        {
            // Holds the message of the most recent exception caught by the read, write or remove
            // methods. It is not cleared on success, so it is meaningful only right after a call
            // has returned false or null.
            get
            {
                return m_lastError;
            }
            set
            {
                m_lastError = value;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Starts empty and is overwritten, not appended to, on each caught exception.
        /// </summary>
        protected string m_lastError = "";	// Last error that occured when executing a command.
        /// <summary>
        /// Root folder under which each album type has its own subfolder named after it; set by the
        /// constructor and used for reading, writing, removal and building preview picture paths.
        /// </summary>
        protected string m_albumBaseFolder = "";
        /// <summary>
        /// Null until ReadPhysicalAlbum runs or the property is set. WritePhysicalAlbum returns
        /// false while it is null, and the preview picture methods dereference it.
        /// </summary>
        protected TelbeLia.Objects.AlbumTypeData m_albumTypeData = null;
        #endregion

        /// <summary>
        ///		Constructor.
        ///	</summary>
        public TemplateFileAlbumType(string albumBasefolder)
        {
            // Only stores the folder; nothing touches the disk until a read, write or remove call.
            m_albumBaseFolder = albumBasefolder;
        }

        /// <summary>
        ///		Reads a physical albumType from the disk.
        ///	</summary>
        ///		<param name="name">name of the album type to read.</param>
        public bool ReadPhysicalAlbum(string name)
        {
            // Reads <base>/<name>/<name>.albm line by line into a new AlbumTypeData. Returns true
            // on success, or false after any exception, such as a missing file, a number that does
            // not parse or a block reader failing. On failure m_albumTypeData still holds the
            // partly filled object created below. The VERSION value is kept in a local and acted
            // on only after the file is closed, through HandleVersion.
            string version = String.Empty;
            string field = String.Empty;	//	Field name
            string value = String.Empty;	//	Field value
            System.IO.StreamReader filecommands = null;

            try
            {
                // The name is used twice, as the folder and as the file name: for base "Albums"
                // and name "A4" the path becomes Albums/A4/A4.albm, with the platform's separator.
                string file = System.IO.Path.Combine(m_albumBaseFolder, name);
                file = System.IO.Path.Combine(file, name) + ".albm";
                // Open the Template file (text file contains commands).
                filecommands = new System.IO.StreamReader(file);

                // Created before parsing so that every branch below writes into it; keys missing
                // from the file keep whatever defaults AlbumTypeData gives them.
                m_albumTypeData = new TelbeLia.Objects.AlbumTypeData();
                // Loop until the end of the file.
                while (true)
                {
                    // ReadLine returns null at end of file, which ends the loop; empty lines only
                    // separate blocks.
                    string line = filecommands.ReadLine();
                    if (line == null) break;
                    if (line == "") continue;//if empty line, skip...

                    //Get the position of the seperator between the field and the value.
                    int nSerperatorLoc = line.IndexOf("=");
                    // Lines without "=" are skipped, so section headers or stray text do not stop
                    // the read.
                    if (nSerperatorLoc == -1) continue;

                    field = line.Substring(0, nSerperatorLoc).Trim();
                    value = line.Substring(nSerperatorLoc + 1, line.Length - nSerperatorLoc - 1).Trim();

                    //Set the necessary property.
                    if (String.Compare(field, VERSION, false) == 0) version = value;
                    else if (String.Compare(field, NAME, false) == 0) m_albumTypeData.Name = value;
                    else if (String.Compare(field, DESCRIPTION, false) == 0)
                    {
                        // Restores the line breaks that WritePhysicalAlbum encoded as the NEW_LINE
                        // token, because a raw line break would split the value across lines.
                        string newVal = value.Replace("NEW_LINE", "\r\n");
                        m_albumTypeData.Description = newVal;
                    }
                    else if (String.Compare(field, CATEGORY, false) == 0) m_albumTypeData.Category = value;
                    else if (String.Compare(field, BACKGROUND_FOLDER, false) == 0) m_albumTypeData.BackgroundFolder = value;
                    else if (String.Compare(field, RIGHT_TO_LEFT, false) == 0) m_albumTypeData.RightToLeft = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, PAGE_EDIT_WIDTH, false) == 0) m_albumTypeData.Width = CultureSupport.ToDouble(value); 
                    else if (String.Compare(field, PAGE_EDIT_HEIGHT, false) == 0) m_albumTypeData.Height = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, PAGE_PRINT_WIDTH, false) == 0) m_albumTypeData.PrintData.PageWidth = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, PAGE_PRINT_HEIGHT, false) == 0) m_albumTypeData.PrintData.PageHeight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_PRINT_WIDTH, false) == 0) m_albumTypeData.PrintData.CoverWidth = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_PRINT_HEIGHT, false) == 0) m_albumTypeData.PrintData.CoverHeight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, PAGE_NUM_PER_SHEET, false) == 0) m_albumTypeData.PrintData.PageNumPerSheet = Convert.ToInt32(value);
                    else if (String.Compare(field, MIN_PAGE_COUNT, false) == 0) m_albumTypeData.MinPageCount = Convert.ToInt32(value);
                    else if (String.Compare(field, MAX_PAGE_COUNT, false) == 0) m_albumTypeData.MaxPageCount = Convert.ToInt32(value);
                    else if (String.Compare(field, ORDER_QUANTITY_MIN, false) == 0) m_albumTypeData.OrderQuantityMin = Convert.ToInt32(value);
                    else if (String.Compare(field, ORDER_QUANTITY_INCREMENT, false) == 0) m_albumTypeData.OrderQuantityIncrement = Convert.ToInt32(value);
                    else if (String.Compare(field, BINDING_METHOD, false) == 0) m_albumTypeData.BindingMethod = (BindingMethodTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, PRINT_METHOD, false) == 0) m_albumTypeData.PrintData.PrintMethod = (PrintMethodTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, EDITABLE_COVER, false) == 0) m_albumTypeData.EditableCover = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, EDITABLE_COVER_TYPE, false) == 0) m_albumTypeData.EditableCoverType = (EditableCoverTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, SPINE_AUTO_TEXT, false) == 0) m_albumTypeData.SpineAutoText = (AlbumTypeData.SpineAutoTextType)Convert.ToInt32(value);
                    else if (String.Compare(field, ALBUM_TYPE_FEATURES, false) == 0) m_albumTypeData.Features = (AlbumTypeData.AlbumTypeFeatures)Convert.ToInt32(value);
                    else if (String.Compare(field, PRODUCT_TYPE, false) == 0) m_albumTypeData.AlbumProductType = (AlbumProductTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, EDITABLE_INSIDE_COVER, false) == 0) m_albumTypeData.EditableInsideCover = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, TEMPLATE_SET_NAME, false) == 0) m_albumTypeData.TemplateSetName = value;
                    else if (String.Compare(field, BINDING_INSTRUCTION, false) == 0) m_albumTypeData.BindingInstruction = value;
                    else if (String.Compare(field, PAGE_THICKNESS, false) == 0) m_albumTypeData.PrintData.PageThickness = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_THICKNESS, false) == 0) m_albumTypeData.PrintData.CoverThickness = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, MIN_SPLINE_WIDTH, false) == 0) m_albumTypeData.PrintData.MinSplineWidth = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_EDIT_WIDTH, false) == 0) m_albumTypeData.PrintedCoverSizeX = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_EDIT_HEIGHT, false) == 0) m_albumTypeData.PrintedCoverSizeY = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_FOLDING_LEFT, false) == 0) m_albumTypeData.CoverFoldingLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_FOLDING_RIGHT, false) == 0) m_albumTypeData.CoverFoldingRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_FOLDING_TOP, false) == 0) m_albumTypeData.CoverFoldingTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_FOLDING_BOTTOM, false) == 0) m_albumTypeData.CoverFoldingBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, INNER_FOLDING_LEFT, false) == 0) m_albumTypeData.InnerFoldingLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, INNER_FOLDING_RIGHT, false) == 0) m_albumTypeData.InnerFoldingRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, INNER_FOLDING_TOP, false) == 0) m_albumTypeData.InnerFoldingTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, INNER_FOLDING_BOTTOM, false) == 0) m_albumTypeData.InnerFoldingBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, TOP_MARGIN, false) == 0) m_albumTypeData.PrintData.TopMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, BOTTOM_MARGIN, false) == 0) m_albumTypeData.PrintData.BottomMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, RIGHT_MARGIN, false) == 0) m_albumTypeData.PrintData.RightMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, LEFT_MARGIN, false) == 0) m_albumTypeData.PrintData.LeftMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_LEFT_MARGIN, false) == 0) m_albumTypeData.PrintData.CoverLeftMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_RIGHT_MARGIN, false) == 0) m_albumTypeData.PrintData.CoverRightMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_TOP_MARGIN, false) == 0) m_albumTypeData.PrintData.CoverTopMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_BOTTOM_MARGIN, false) == 0) m_albumTypeData.PrintData.CoverBottomMargin = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, GUTTER_TYPE, false) == 0) m_albumTypeData.PrintData.GutterType = (GutterTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, HOT_FOLDER, false) == 0) m_albumTypeData.PrintData.HotFolder = value;
                    else if (String.Compare(field, HOT_FOLDER_COVER, false) == 0) m_albumTypeData.PrintData.HotFolderCover = value;
                    else if (String.Compare(field, HOT_FOLDER_BACKCOVER, false) == 0) m_albumTypeData.PrintData.HotFolderBackCover = value;
                    else if (String.Compare(field, SEPARATE_BACKCOVER_PDF, false) == 0) m_albumTypeData.PrintData.SeparateBackCoverPDF = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, SADDLE_STITCH_SEPARATE_COVER, false) == 0) m_albumTypeData.PrintData.SaddleStitchSeparateCover = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_PRINT, false) == 0) m_albumTypeData.PrintData.MarginPrint = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, COVER_MARGIN_PRINT, false) == 0) m_albumTypeData.PrintData.CoverMarginPrint = (Convert.ToInt32(value) == 1) ? true : false;
                    //CutMarks
                    else if (String.Compare(field, CUTMARK_SHOW_TOP_LEFT, false) == 0) m_albumTypeData.CutMarks.ShowTopLeft = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, CUTMARK_SHOW_BOTTOM_LEFT, false) == 0) m_albumTypeData.CutMarks.ShowBottomLeft = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, CUTMARK_SHOW_TOP_RIGHT, false) == 0) m_albumTypeData.CutMarks.ShowTopRight = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, CUTMARK_SHOW_BOTTOM_RIGHT, false) == 0) m_albumTypeData.CutMarks.ShowBottomRight = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, CUTMARK_SIZE_BOTTOM, false) == 0) m_albumTypeData.CutMarks.SizeBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_SIZE_TOP, false) == 0) m_albumTypeData.CutMarks.SizeTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_SIZE_LEFT, false) == 0) m_albumTypeData.CutMarks.SizeLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_SIZE_RIGHT, false) == 0) m_albumTypeData.CutMarks.SizeRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_LOC_TOP, false) == 0) m_albumTypeData.CutMarks.LocTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_LOC_BOTTOM, false) == 0) m_albumTypeData.CutMarks.LocBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_LOC_LEFT, false) == 0) m_albumTypeData.CutMarks.LocLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_LOC_RIGHT, false) == 0) m_albumTypeData.CutMarks.LocRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, CUTMARK_FULL_BLEED, false) == 0) m_albumTypeData.CutMarks.FullBleed = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, CUTMARK_FULL_BLEED_SIZE, false) == 0) m_albumTypeData.CutMarks.FullBleedSize = CultureSupport.ToDouble(value);
                    //Spine Marks
                    else if (String.Compare(field, SHOW_SPINE_MARKS, false) == 0) m_albumTypeData.CoverMarks.ShowSpineMarks = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, SPINE_MARK_HEIGHT, false) == 0) m_albumTypeData.CoverMarks.SpineMarkHeight = CultureSupport.ToDouble(value);
                    //Folding Marks
                    else if (String.Compare(field, SHOW_FOLDING_MARKS, false) == 0) m_albumTypeData.CoverMarks.ShowFoldingMarks = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, FOLDING_MARK_HEIGHT, false) == 0) m_albumTypeData.CoverMarks.FoldingMarkHeight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, FOLDING_SPACE, false) == 0) m_albumTypeData.CoverMarks.FoldingSpace = CultureSupport.ToDouble(value);
                    //Cover Marks
                    else if (String.Compare(field, SHOW_COVER_MARKS, false) == 0) m_albumTypeData.CoverMarks.ShowCoverMarks = (AlbumCoverMarks.CoverMarks)Convert.ToInt32(value);
                    else if (String.Compare(field, COVER_MARK_WIDTH, false) == 0) m_albumTypeData.CoverMarks.CoverMarkWidth = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_HEIGHT, false) == 0) m_albumTypeData.CoverMarks.CoverMarkHeight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_LEFT, false) == 0) m_albumTypeData.CoverMarks.CutMarkSizeLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_RIGHT, false) == 0) m_albumTypeData.CoverMarks.CutMarkSizeRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_TOP, false) == 0) m_albumTypeData.CoverMarks.CutMarkSizeTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_BOTTOM, false) == 0) m_albumTypeData.CoverMarks.CutMarkSizeBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_OFFSET_LEFT, false) == 0) m_albumTypeData.CoverMarks.CutMarkOffsetLeft = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_OFFSET_RIGHT, false) == 0) m_albumTypeData.CoverMarks.CutMarkOffsetRight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_OFFSET_TOP, false) == 0) m_albumTypeData.CoverMarks.CutMarkOffsetTop = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_MARK_OFFSET_BOTTOM, false) == 0) m_albumTypeData.CoverMarks.CutMarkOffsetBottom = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_FULL_BLEED, false) == 0) m_albumTypeData.CoverMarks.FullBleed = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, COVER_FULL_BLEED_SIZE, false) == 0) m_albumTypeData.CoverMarks.FullBleedSize = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_PHISICAL_WIDTH, false) == 0) m_albumTypeData.CoverMarks.CoverPhisicalWidth = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, COVER_PHISICAL_HEIGHT, false) == 0) m_albumTypeData.CoverMarks.CoverPhisicalHeight = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, MARGIN_TEXT_FONT, false) == 0) m_albumTypeData.AlbumMarginText.FontData = TemplateFile.GetFontFromStr(value);
                    else if (String.Compare(field, MARGIN_FONT_COLOR, false) == 0) m_albumTypeData.AlbumMarginText.FontColor = TemplateFile.GetColorFromStr(value);
                    else if (String.Compare(field, MARGIN_TEXT_ANCHOR, false) == 0) m_albumTypeData.AlbumMarginText.LocType = (AnchorTypes)Convert.ToInt32(value);
                    else if (String.Compare(field, MARGIN_TEXT_LOC, false) == 0) m_albumTypeData.AlbumMarginText.Loc = CultureSupport.ToDouble(value);
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_ORDER, false) == 0) m_albumTypeData.AlbumMarginText.PrintOrder = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_CUST, false) == 0) m_albumTypeData.AlbumMarginText.PrintCust = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_PAGE, false) == 0) m_albumTypeData.AlbumMarginText.PrintPage = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_DATE, false) == 0) m_albumTypeData.AlbumMarginText.PrintDate = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_BARCODE, false) == 0) m_albumTypeData.AlbumMarginText.PrintBarcode = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_COPIES_COUNT, false) == 0) m_albumTypeData.AlbumMarginText.PrintCopiesCount = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_SPINE_WIDTH, false) == 0) m_albumTypeData.AlbumMarginText.PrintSpineWidth = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_PRINT_FREE_TEXT, false) == 0) m_albumTypeData.AlbumMarginText.PrintFree = (Convert.ToInt32(value) == 1) ? true : false;
                    else if (String.Compare(field, MARGIN_TEXT_FREE_TEXT, false) == 0) m_albumTypeData.AlbumMarginText.FreeText = value;
                    else if (String.Compare(field, MARGIN_TEXT_ALIGNMENT, false) == 0) m_albumTypeData.AlbumMarginText.AlignType = (TextAlignTypes)Convert.ToInt32(value);
                    //Read covers for the AlbumType
                    else if (String.Compare(field, COVER, false) == 0)
                    {
                        // ReadCoverData continues from the current stream position, so after it
                        // returns this loop resumes after the cover's PICTURE_FILE_NAME line. The
                        // value on the COVER line itself is ignored.
                        AlbumCoverData cData = ReadCoverData(ref filecommands);
                        // A null result means the block reader caught an exception; the stream is
                        // closed here because the early return skips the close below.
                        if (cData != null) m_albumTypeData.AlbumCovers.Add(cData);
                        else { filecommands.Close(); return false; }
                    }
                    else if (String.Compare(field, PREVIEW_PICTURE, false) == 0)
                    {
                        // Same pattern as covers: the block reader consumes lines up to
                        // PICTURE_FILE_NAME. It builds the picture's full path from
                        // AlbumTypeData.Name, so NAME must appear in the file before any
                        // PREVIEW_PICTURE line, which is the order WritePhysicalAlbum uses.
                        PreviewPictureData pData = ReadPreviewPictureData(ref filecommands);
                        if (pData == null) { filecommands.Close(); return false; }
                        m_albumTypeData.PreviewPictures.Add(pData);
                    }
                    else if (String.Compare(field, FINISHING_METHOD, false) == 0)
                    {
                        // Each FINISHING_METHOD line appends a new entry, so repeated lines give
                        // several methods, even with the same name.
                        AlbumFinishingData af = new AlbumFinishingData();
                        af.Name = value;
                        m_albumTypeData.FinishingMethods.Add(af);
                    }
                }

                // Close the files.
                filecommands.Close();
            }
            catch (Exception e)
            {
                // Any exception in the loop, including one from a Convert call, ends the read: the
                // message goes to m_lastError, the reader is closed if it was opened, and
                // HandleVersion is skipped.
                Debug.WriteLine(e.Message);
                m_lastError = e.Message;
                if (filecommands != null)
                    filecommands.Close();
                return false;
            }
            // Runs only after a successful read, once every key including VERSION has been seen,
            // since its derivations depend on values that may appear anywhere in the file.
            HandleVersion(version);
            return true;
        }

        /// <summary>
        /// For files with no VERSION line, derives settings from the values just read; any
        /// non-empty version, including the one WritePhysicalAlbum writes, leaves the data as read.
        /// The steps depend on their order: the product type is chosen from the read print method
        /// and margins, the margins may then be swapped, the margin text is placed from the swapped
        /// margins, and the print method is overwritten last.
        /// </summary>
        protected void HandleVersion(string version)
        {
            //set specific data, according the album version
            if (version == "")
            {
                // The cover and back cover hot folder names are derived from the main hot folder,
                // replacing any values read: a HotFolder of "Out" gives "Out_Cover" and
                // "Out_BackCover".
                m_albumTypeData.PrintData.HotFolderCover = m_albumTypeData.PrintData.HotFolder + "_Cover";
                m_albumTypeData.PrintData.HotFolderBackCover = m_albumTypeData.PrintData.HotFolder + "_BackCover";
                m_albumTypeData.PrintData.SeparateBackCoverPDF = false;
                // The product type is chosen from the binding method, the maximum page count, the
                // inside cover flag, the print method and the margins, overwriting any
                // PRODUCT_TYPE read from the file.
                if (m_albumTypeData.BindingMethod == BindingMethodTypes.Spread)
                {
                    // A spread album without an editable inside cover and with MaxPageCount
                    // exactly 2 is a single page product; any other maximum goes on to the print
                    // method test.
                    if (!m_albumTypeData.EditableInsideCover && m_albumTypeData.MaxPageCount == 2) m_albumTypeData.AlbumProductType = AlbumProductTypes.SinglePage;
                    else
                    {
                        // This reads the print method as it came from the file, before it is
                        // overwritten at the end of this method.
                        if (m_albumTypeData.PrintData.PrintMethod == PrintMethodTypes.CutToMiddle)
                            m_albumTypeData.AlbumProductType = AlbumProductTypes.Book;
                        else
                        {
                            // A spread album not printed CutToMiddle becomes a photo book, and its
                            // inside cover is made non-editable even if the file said otherwise.
                            m_albumTypeData.AlbumProductType = AlbumProductTypes.PhotoBook;
                            m_albumTypeData.EditableInsideCover = false;
                        }
                    }
                }
                else
                {
                    // For other binding methods the single page test uses MaxPageCount exactly 1.
                    if (!m_albumTypeData.EditableInsideCover && m_albumTypeData.MaxPageCount == 1) m_albumTypeData.AlbumProductType = AlbumProductTypes.SinglePage;
                    else
                    {
                        // Any non-zero left or right margin gives a Screws product, and both
                        // margins zero give a Calendar: Left 3 and Right 0 give Screws.
                        if (m_albumTypeData.PrintData.LeftMargin != 0 || m_albumTypeData.PrintData.RightMargin != 0) m_albumTypeData.AlbumProductType = AlbumProductTypes.Screws;
                        else m_albumTypeData.AlbumProductType = AlbumProductTypes.Calendar;

                    }
                }
                // Right-to-left albums other than Book swap their left and right margins, using
                // the local as a temporary. This is done before the margin text step so that the
                // anchor follows the swapped margins.
                if (m_albumTypeData.RightToLeft && m_albumTypeData.AlbumProductType != AlbumProductTypes.Book)
                {
                    double temp = m_albumTypeData.PrintData.LeftMargin;
                    m_albumTypeData.PrintData.LeftMargin = m_albumTypeData.PrintData.RightMargin;
                    m_albumTypeData.PrintData.RightMargin = temp;
                }

                // An editable cover becomes a dynamic wrap cover, and its print height is taken
                // from the cover edit height PrintedCoverSizeY.
                if (m_albumTypeData.EditableCover)
                {
                    m_albumTypeData.EditableCoverType = EditableCoverTypes.DynamicWrapCover;
                    m_albumTypeData.PrintData.CoverHeight = m_albumTypeData.PrintedCoverSizeY;
                }
                if (m_albumTypeData.PrintData.MarginPrint || m_albumTypeData.PrintData.CoverMarginPrint) 
                { 
                    // Margin text goes on the wider side, centred at half that margin's width.
                    // With Left 1 and Right 3 after a swap, 1 > 3 is false, so the anchor is Right
                    // and Loc = max(1, 3) / 2 = 1.5. Equal margins also anchor Right.
                    m_albumTypeData.AlbumMarginText.LocType = (m_albumTypeData.PrintData.LeftMargin > m_albumTypeData.PrintData.RightMargin) ? AnchorTypes.Left : AnchorTypes.Right;
                    m_albumTypeData.AlbumMarginText.Loc = Math.Max(m_albumTypeData.PrintData.LeftMargin, m_albumTypeData.PrintData.RightMargin) / 2;
                    m_albumTypeData.AlbumMarginText.AlignType = TextAlignTypes.Center;
                    m_albumTypeData.AlbumMarginText.PrintOrder = true;
                    m_albumTypeData.AlbumMarginText.PrintPage = true;
                    m_albumTypeData.AlbumMarginText.PrintCust = true;
                    m_albumTypeData.AlbumMarginText.PrintFree = true;
                    m_albumTypeData.AlbumMarginText.PrintDate = true;
                    // A fixed Arial 10 font replaces any font read from the file.
                    m_albumTypeData.AlbumMarginText.FontData = new System.Drawing.Font("Arial", 10);
                    // Page margin printing also sets the cover left margin to 0.5; cover-only
                    // margin printing leaves it as read.
                    if (m_albumTypeData.PrintData.MarginPrint)
                        m_albumTypeData.PrintData.CoverLeftMargin = 0.5;
                }
                // Done last because the product type tests above read the original print method: a
                // Book prints CutToMiddle and every other product AsIs.
                if (m_albumTypeData.AlbumProductType == AlbumProductTypes.Book)
                    m_albumTypeData.PrintData.PrintMethod = PrintMethodTypes.CutToMiddle;
                else
                    m_albumTypeData.PrintData.PrintMethod = PrintMethodTypes.AsIs;
            }
        }

        /// <summary>
        /// Reads one cover block from the shared reader, starting right after the COVER line, and
        /// returns on its PICTURE_FILE_NAME line with the reader positioned after it. The ref
        /// parameter shares the stream position with the caller; the reference itself is not
        /// reassigned here. Keys other than MATERIAL, TEXTURE, COLOR and PICTURE_FILE_NAME are
        /// consumed and ignored, so a top-level key placed inside a block is lost. Null is returned
        /// only when an exception is caught.
        /// </summary>
        protected TelbeLia.Objects.AlbumCoverData ReadCoverData(ref StreamReader file)
        {
            TelbeLia.Objects.AlbumCoverData cData = null;
            try
            {
                // Created before the loop, so reaching end of file still returns an object; the
                // caller treats only null as failure.
                cData = new AlbumCoverData();
                string field = String.Empty;	//	Field name
                string value = String.Empty;	//	Field value

                // Loop until the end of the file.
                while (true)
                {
                    // Same line rules as the top-level reader: null ends the loop, and empty lines
                    // and lines without "=" are skipped.
                    string line = file.ReadLine();
                    if (line == null) break;
                    if (line == "") continue;//if empty line, skip...

                    //Get the position of the seperator between the field and the value.
                    int nSerperatorLoc = line.IndexOf("=");
                    if (nSerperatorLoc == -1) continue;

                    // Split at the first "=" and then trimmed, so "COLOR = Red" gives field
                    // "COLOR" and value "Red".
                    field = line.Substring(0, nSerperatorLoc);
                    value = line.Substring(nSerperatorLoc + 1, line.Length - nSerperatorLoc - 1);
                    value = value.Trim();
                    field = field.Trim();
                    //Set the necessary property.
                    if (String.Compare(field, MATERIAL, false) == 0) cData.Material = value;
                    else if (String.Compare(field, TEXTURE, false) == 0) cData.Texture = value;
                    else if (String.Compare(field, COLOR, false) == 0) cData.Color = value;
                    else if (String.Compare(field, PICTURE_FILE_NAME, false) == 0)
                    {
                        // PICTURE_FILE_NAME ends the block, which is why the writer puts it last;
                        // MATERIAL, TEXTURE and COLOR may come in any order before it.
                        cData.PictureFileName = value;
                        return cData;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                m_lastError = e.Message;
                return null;
            }
            // Reached only at end of file without a PICTURE_FILE_NAME line; the partly filled
            // cover is still returned and added by the caller.
            return cData;
        }

        /// <summary>
        /// Reads one preview picture block from the shared reader, stopping after its
        /// PICTURE_FILE_NAME line, and returns null only when an exception is caught. Besides the
        /// file name, it stores a full path built from the base folder and the album type's Name,
        /// so it depends on NAME having been read earlier in the same file.
        /// </summary>
        protected TelbeLia.Objects.PreviewPictureData ReadPreviewPictureData(ref StreamReader file)
        {
            TelbeLia.Objects.PreviewPictureData previewPictureData = null;

            try
            {
                // As with covers, the object exists before the loop, so end of file without
                // PICTURE_FILE_NAME still returns it, partly filled.
                previewPictureData = new PreviewPictureData();
                string field = String.Empty;	//	Field name
                string value = String.Empty;	//	Field value

                // Loop until the end of the file.
                while (true)
                {
                    string line = file.ReadLine();
                    if (line == null) break;
                    if (line == "") continue;//if empty line, skip...

                    //Get the position of the seperator between the field and the value.
                    int nSerperatorLoc = line.IndexOf("=");
                    if (nSerperatorLoc == -1) continue;

                    field = line.Substring(0, nSerperatorLoc);
                    value = line.Substring(nSerperatorLoc + 1, line.Length - nSerperatorLoc - 1);
                    value = value.Trim();
                    field = field.Trim();
                    
                    // TYPE must be an integer; a non-numeric value throws, which is caught below
                    // and fails the whole read.
                    if (String.Compare(field, TYPE, false) == 0) previewPictureData.Type = (PreviewPictureData.PreviewPictureType)Convert.ToInt32(value);
                    else if (String.Compare(field, ENTITY_NAME, false) == 0) previewPictureData.EntityName = value;
                    else if (String.Compare(field, PICTURE_FILE_NAME, false) == 0)
                    {
                        previewPictureData.PictureFileName = value;
                        // For base "Albums", name "A4" and picture "p.jpg" the full path becomes
                        // Albums/A4/p.jpg. AlbumTypeData here is the property, so this reads
                        // m_albumTypeData; a null Name makes Path.Combine throw, which is caught
                        // below.
                        string base_file_name = System.IO.Path.Combine(m_albumBaseFolder, AlbumTypeData.Name);
                        base_file_name = System.IO.Path.Combine(base_file_name, previewPictureData.PictureFileName);
                        previewPictureData.PictureFullPath = base_file_name;
                        // A break rather than a return, so the normal return below hands back the
                        // completed picture.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                m_lastError = e.Message;
                // The caller treats null as failure and closes the shared reader.
                return null;
            }
            return previewPictureData;
        }

        /// <summary>
        ///		Removes an album type folder from the disk.
        ///	</summary>
        ///		<param name="name">Name of the album type to remove.</param>
        public bool RemovePhysicalAlbum(string name)
        {
            // Builds <base><separator><name> with the platform separator from
            // CrossPlatform.OsUtils, the same folder WritePhysicalAlbum creates.
            string strTemplateName = m_albumBaseFolder + CrossPlatform.OsUtils.DirSepStr + name;

            try
            {
                // A folder that does not exist counts as success, so removing the same album twice
                // returns true both times.
                if (System.IO.Directory.Exists(strTemplateName))
                {
                    // The deletion itself is delegated to FileSupport.DeleteDirectory; this method
                    // only checks that the folder exists and reports errors.
                    FileSupport.DeleteDirectory(strTemplateName, true, true);
                }
            }
            catch (Exception e)
            {
                // Unlike the read and write methods, a failure here is also shown to the user in a
                // message box before it is logged and stored.
                CultureSupport.ShowMessageBox(e.Message);
                Debug.WriteLine(e.Message);
                m_lastError = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        ///		Writes a template to the disk.
        ///	</summary>
        ///		<param name="name">Name of the file to create.</param>
        public bool WritePhysicalAlbum(string name)
        {
            // Nothing to write until data has been read or assigned; this returns false without
            // setting LastError.
            if (m_albumTypeData == null) return false;

            // Same path that ReadPhysicalAlbum opens, <base>/<name>/<name>.albm, so a written
            // album can be read back under the same name.
            string strTemplateDir = m_albumBaseFolder + CrossPlatform.OsUtils.DirSepStr + name;
            string strTemplateName = strTemplateDir + CrossPlatform.OsUtils.DirSepStr + name + ".albm";

            // Create the dir if not exists
            try
            {
                // The folder is created on the first save; a failure here returns before any file
                // is opened.
                if (!Directory.Exists(strTemplateDir))
                {
                    Directory.CreateDirectory(strTemplateDir);
                }
            }
            catch (Exception e) { m_lastError = e.Message; return false; }
            StreamWriter writer = null;
            try
            {
                // Resetting the attributes to Normal clears a read-only flag, which would
                // otherwise make opening the file for writing fail.
                if (System.IO.File.Exists(strTemplateName))
                    System.IO.File.SetAttributes(strTemplateName, FileAttributes.Normal);
                // false overwrites rather than appends, and the text is written as UTF-16 with a
                // byte order mark, which StreamReader detects when the file is read back.
                writer = new StreamWriter(strTemplateName, false, Encoding.Unicode);

                // Always writes the current version, so HandleVersion skips its derivations when
                // this file is read again. NAME follows early because preview picture blocks need
                // it when they are read.
                writer.WriteLine(VERSION + " = " + VERSION_5_5_2);
                writer.WriteLine(NAME + " = " + m_albumTypeData.Name);
                writer.WriteLine(TEMPLATE_SET_NAME + " = " + m_albumTypeData.TemplateSetName);
                // Line breaks in the description become the NEW_LINE token so the value stays on
                // one line; the reader turns them back.
                writer.WriteLine(DESCRIPTION + " = " + m_albumTypeData.Description.Replace("\r\n", "NEW_LINE"));
                writer.WriteLine(CATEGORY + " = " + m_albumTypeData.Category);
                writer.WriteLine(BACKGROUND_FOLDER + " = " + m_albumTypeData.BackgroundFolder);
                // Booleans are written as 1 or 0, matching the reader, which treats only 1 as
                // true.
                writer.WriteLine(RIGHT_TO_LEFT + " = " + ((m_albumTypeData.RightToLeft) ? "1" : "0"));
                writer.WriteLine(BINDING_INSTRUCTION + " = " + m_albumTypeData.BindingInstruction);
                writer.WriteLine(HOT_FOLDER + " = " + m_albumTypeData.PrintData.HotFolder);
                writer.WriteLine(HOT_FOLDER_BACKCOVER + " = " + m_albumTypeData.PrintData.HotFolderBackCover);
                writer.WriteLine(HOT_FOLDER_COVER + " = " + m_albumTypeData.PrintData.HotFolderCover);
                writer.WriteLine(SEPARATE_BACKCOVER_PDF + " = " + ((m_albumTypeData.PrintData.SeparateBackCoverPDF) ? "1" : "0"));
                writer.WriteLine(SADDLE_STITCH_SEPARATE_COVER + " = " + ((m_albumTypeData.PrintData.SaddleStitchSeparateCover) ? "1" : "0"));
                writer.WriteLine(MARGIN_PRINT + " = " + ((m_albumTypeData.PrintData.MarginPrint) ? "1" : "0"));
                writer.WriteLine(COVER_MARGIN_PRINT + " = " + ((m_albumTypeData.PrintData.CoverMarginPrint) ? "1" : "0"));
                writer.WriteLine(PAGE_EDIT_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.Height));
                writer.WriteLine(PAGE_EDIT_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.Width));
                writer.WriteLine(PAGE_PRINT_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.PageHeight));
                writer.WriteLine(PAGE_PRINT_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.PageWidth));
                writer.WriteLine(COVER_EDIT_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintedCoverSizeY));
                writer.WriteLine(COVER_EDIT_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintedCoverSizeX));
                writer.WriteLine(COVER_FOLDING_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverFoldingLeft));
                writer.WriteLine(COVER_FOLDING_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverFoldingRight));
                writer.WriteLine(COVER_FOLDING_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverFoldingTop));
                writer.WriteLine(COVER_FOLDING_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverFoldingBottom));
                writer.WriteLine(INNER_FOLDING_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.InnerFoldingLeft));
                writer.WriteLine(INNER_FOLDING_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.InnerFoldingRight));
                writer.WriteLine(INNER_FOLDING_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.InnerFoldingTop));
                writer.WriteLine(INNER_FOLDING_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.InnerFoldingBottom));
                writer.WriteLine(COVER_PRINT_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverHeight));
                writer.WriteLine(COVER_PRINT_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverWidth));
                writer.WriteLine(PAGE_THICKNESS + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.PageThickness));
                writer.WriteLine(MIN_SPLINE_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.MinSplineWidth));
                // Integers are written with their default string conversion and read back with
                // Convert.ToInt32.
                writer.WriteLine(PAGE_NUM_PER_SHEET + " = " + m_albumTypeData.PrintData.PageNumPerSheet);
                writer.WriteLine(TOP_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.TopMargin));
                writer.WriteLine(BOTTOM_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.BottomMargin));
                writer.WriteLine(RIGHT_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.RightMargin));
                writer.WriteLine(LEFT_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.LeftMargin));
                // Enums are written as their integer value and cast back on reading, so
                // renumbering an enum changes the meaning of saved files.
                writer.WriteLine(GUTTER_TYPE + " = " + ((int)m_albumTypeData.PrintData.GutterType).ToString());
                writer.WriteLine(COVER_LEFT_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverLeftMargin));
                writer.WriteLine(COVER_RIGHT_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverRightMargin));
                writer.WriteLine(COVER_TOP_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverTopMargin));
                writer.WriteLine(COVER_BOTTOM_MARGIN + " = " + CultureSupport.FromDouble(m_albumTypeData.PrintData.CoverBottomMargin));
                writer.WriteLine(BINDING_METHOD + " = " + ((int)m_albumTypeData.BindingMethod).ToString());
                writer.WriteLine(PRINT_METHOD + " = " + ((int)m_albumTypeData.PrintData.PrintMethod).ToString());
                writer.WriteLine(EDITABLE_COVER + " = " + ((m_albumTypeData.EditableCover) ? "1" : "0"));
                writer.WriteLine(EDITABLE_COVER_TYPE + " = " + ((int)m_albumTypeData.EditableCoverType).ToString());
                writer.WriteLine(SPINE_AUTO_TEXT + " = " + ((int)m_albumTypeData.SpineAutoText).ToString());
                writer.WriteLine(ALBUM_TYPE_FEATURES + " = " + ((int)m_albumTypeData.Features).ToString());
                writer.WriteLine(PRODUCT_TYPE + " = " + ((int)m_albumTypeData.AlbumProductType).ToString());
                writer.WriteLine(EDITABLE_INSIDE_COVER + " = " + ((m_albumTypeData.EditableInsideCover) ? "1" : "0"));
                writer.WriteLine(MIN_PAGE_COUNT + " = " + m_albumTypeData.MinPageCount);
                writer.WriteLine(MAX_PAGE_COUNT + " = " + m_albumTypeData.MaxPageCount);
                writer.WriteLine(ORDER_QUANTITY_MIN + " = " + m_albumTypeData.OrderQuantityMin);
                writer.WriteLine(ORDER_QUANTITY_INCREMENT + " = " + m_albumTypeData.OrderQuantityIncrement);
                //CutMarks
                writer.WriteLine(CUTMARK_SHOW_TOP_LEFT + " = " + ((m_albumTypeData.CutMarks.ShowTopLeft) ? "1" : "0"));
                writer.WriteLine(CUTMARK_SHOW_BOTTOM_LEFT + " = " + ((m_albumTypeData.CutMarks.ShowBottomLeft) ? "1" : "0"));
                writer.WriteLine(CUTMARK_SHOW_TOP_RIGHT + " = " + ((m_albumTypeData.CutMarks.ShowTopRight) ? "1" : "0"));
                writer.WriteLine(CUTMARK_SHOW_BOTTOM_RIGHT + " = " + ((m_albumTypeData.CutMarks.ShowBottomRight) ? "1" : "0"));
                writer.WriteLine(CUTMARK_SIZE_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.SizeBottom));
                writer.WriteLine(CUTMARK_SIZE_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.SizeTop));
                writer.WriteLine(CUTMARK_SIZE_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.SizeLeft));
                writer.WriteLine(CUTMARK_SIZE_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.SizeRight));
                writer.WriteLine(CUTMARK_LOC_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.LocTop));
                writer.WriteLine(CUTMARK_LOC_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.LocBottom));
                writer.WriteLine(CUTMARK_LOC_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.LocLeft));
                writer.WriteLine(CUTMARK_LOC_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.LocRight));
                writer.WriteLine(CUTMARK_FULL_BLEED + " = " + ((m_albumTypeData.CutMarks.FullBleed) ? "1" : "0"));
                writer.WriteLine(CUTMARK_FULL_BLEED_SIZE + " = " + CultureSupport.FromDouble(m_albumTypeData.CutMarks.FullBleedSize));
                //Spine Marks
                writer.WriteLine(SHOW_SPINE_MARKS + " = " + ((m_albumTypeData.CoverMarks.ShowSpineMarks) ? "1" : "0"));
                writer.WriteLine(SPINE_MARK_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.SpineMarkHeight));
                //Folding Marks
                writer.WriteLine(SHOW_FOLDING_MARKS + " = " + ((m_albumTypeData.CoverMarks.ShowFoldingMarks) ? "1" : "0"));
                writer.WriteLine(FOLDING_MARK_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.FoldingMarkHeight));
                writer.WriteLine(FOLDING_SPACE + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.FoldingSpace));
                //Cover Marks
                writer.WriteLine(SHOW_COVER_MARKS + " = " + (int)m_albumTypeData.CoverMarks.ShowCoverMarks);
                writer.WriteLine(COVER_MARK_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CoverMarkWidth));
                writer.WriteLine(COVER_MARK_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CoverMarkHeight));
                writer.WriteLine(COVER_MARK_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkSizeLeft));
                writer.WriteLine(COVER_MARK_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkSizeRight));
                writer.WriteLine(COVER_MARK_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkSizeTop));
                writer.WriteLine(COVER_MARK_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkSizeBottom));
                writer.WriteLine(COVER_MARK_OFFSET_LEFT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkOffsetLeft));
                writer.WriteLine(COVER_MARK_OFFSET_RIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkOffsetRight));
                writer.WriteLine(COVER_MARK_OFFSET_TOP + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkOffsetTop));
                writer.WriteLine(COVER_MARK_OFFSET_BOTTOM + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CutMarkOffsetBottom));
                writer.WriteLine(COVER_FULL_BLEED + " = " + ((m_albumTypeData.CoverMarks.FullBleed) ? "1" : "0"));
                writer.WriteLine(COVER_FULL_BLEED_SIZE + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.FullBleedSize));
                writer.WriteLine(COVER_PHISICAL_WIDTH + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CoverPhisicalWidth));
                writer.WriteLine(COVER_PHISICAL_HEIGHT + " = " + CultureSupport.FromDouble(m_albumTypeData.CoverMarks.CoverPhisicalHeight));
                // The text forms of the font and color come from TemplateFile and are parsed back
                // by its matching GetFontFromStr and GetColorFromStr.
                writer.WriteLine(MARGIN_TEXT_FONT + " = " + TemplateFile.GetFontStr(m_albumTypeData.AlbumMarginText.FontData));
                writer.WriteLine(MARGIN_FONT_COLOR + " = " + TemplateFile.GetColorStr(m_albumTypeData.AlbumMarginText.FontColor));
                writer.WriteLine(MARGIN_TEXT_ANCHOR + " = " + ((int)m_albumTypeData.AlbumMarginText.LocType).ToString());
                writer.WriteLine(MARGIN_TEXT_LOC + " = " + CultureSupport.FromDouble(m_albumTypeData.AlbumMarginText.Loc));
                writer.WriteLine(MARGIN_TEXT_PRINT_ORDER + " = " + ((m_albumTypeData.AlbumMarginText.PrintOrder) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_CUST + " = " + ((m_albumTypeData.AlbumMarginText.PrintCust) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_PAGE + " = " + ((m_albumTypeData.AlbumMarginText.PrintPage) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_DATE + " = " + ((m_albumTypeData.AlbumMarginText.PrintDate) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_BARCODE + " = " + ((m_albumTypeData.AlbumMarginText.PrintBarcode) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_COPIES_COUNT + " = " + ((m_albumTypeData.AlbumMarginText.PrintCopiesCount) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_SPINE_WIDTH + " = " + ((m_albumTypeData.AlbumMarginText.PrintSpineWidth) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_PRINT_FREE_TEXT + " = " + ((m_albumTypeData.AlbumMarginText.PrintFree) ? "1" : "0"));
                writer.WriteLine(MARGIN_TEXT_FREE_TEXT + " = " + m_albumTypeData.AlbumMarginText.FreeText);
                writer.WriteLine(MARGIN_TEXT_ALIGNMENT + " = " + ((int)m_albumTypeData.AlbumMarginText.AlignType).ToString());

                //save the covers
                writer.WriteLine(COVERS + " = ");
                // Each cover is written as a COVER line followed by its four keys, with
                // PICTURE_FILE_NAME last because ReadCoverData stops there. The casts expect
                // AlbumCovers to hold only AlbumCoverData objects.
                for (int i = 0; i < m_albumTypeData.AlbumCovers.Count; i++)
                {
                    AlbumCoverData aCoverData = (AlbumCoverData)m_albumTypeData.AlbumCovers[i];
                    // The blank line only separates blocks; every reader skips empty lines.
                    writer.WriteLine("");//new line...
                    writer.WriteLine(COVER + " = ");
                    writer.WriteLine(MATERIAL + " = " + aCoverData.Material);
                    writer.WriteLine(TEXTURE + " = " + aCoverData.Texture);
                    writer.WriteLine(COLOR + " = " + aCoverData.Color);
                    writer.WriteLine(PICTURE_FILE_NAME + " = " + aCoverData.PictureFileName);
                }

                //save the PreviewPictureData
                writer.WriteLine(PREVIEW_PICTURES + " = ");
                // Preview pictures use the same block shape, ending with PICTURE_FILE_NAME so
                // ReadPreviewPictureData stops there. Only the file name is saved, and the full
                // path is rebuilt when the file is read.
                for (int i = 0; i < m_albumTypeData.PreviewPictures.Count; i++)
                {
                    writer.WriteLine("");//new line...
                    PreviewPictureData pData = (PreviewPictureData)m_albumTypeData.PreviewPictures[i];
                    writer.WriteLine(PREVIEW_PICTURE + " = ");
                    // FORMAT gives "TYPE = n", with n the integer of the picture type, which the
                    // reader parses with Convert.ToInt32.
                    writer.WriteLine(String.Format(FORMAT, TYPE, ((int)pData.Type)));
                    writer.WriteLine(ENTITY_NAME + " = " + pData.EntityName);
                    writer.WriteLine(PICTURE_FILE_NAME + " = " + pData.PictureFileName);
                }

                //save the AlbumFinishingData
                writer.WriteLine(FINISHING_METHODS + " = ");
                for (int i = 0; i < m_albumTypeData.FinishingMethods.Count; i++)
                {
                    writer.WriteLine("");//new line...
                    AlbumFinishingData af = m_albumTypeData.FinishingMethods[i];
                    // Finishing methods need no block: one line per method carries its name.
                    writer.WriteLine(FINISHING_METHOD + " = " + af.Name);
                }

                // Closing flushes the buffered text to disk.
                writer.Close();
            }
            catch (Exception e)
            {
                // The writer is closed on failure, and the file then holds only the lines written
                // before the exception.
                m_lastError = e.Message;
                if (writer != null) writer.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a preview picture type to its default picture file name; any type other than the
        /// four listed gets an empty string.
        /// </summary>
        public static string GetDefaultPreviewPicture(PreviewPictureData.PreviewPictureType type)
        {
            if (type == PreviewPictureData.PreviewPictureType.Album) return TemplateFileAlbumType.DEFAULT_ALBUM_PICTURE;
            else if (type == PreviewPictureData.PreviewPictureType.Color) return TemplateFileAlbumType.DEFAULT_COLOR_PICTURE;
            else if (type == PreviewPictureData.PreviewPictureType.Material) return TemplateFileAlbumType.DEFAULT_MATERIAL_PICTURE;
            else if (type == PreviewPictureData.PreviewPictureType.Texture) return TemplateFileAlbumType.DEFAULT_TEXTURE_PICTURE;
            else return "";
        }

        /// <summary>
        /// Default picture file names; within this class only GetDefaultPreviewPicture refers to
        /// them.
        /// </summary>
        public const string DEFAULT_ALBUM_PICTURE = "DefaultAlbum.jpg";
        public const string DEFAULT_MATERIAL_PICTURE = "DefaultMaterial.jpg";
        public const string DEFAULT_COLOR_PICTURE = "DefaultColor.jpg";
        public const string DEFAULT_TEXTURE_PICTURE = "DefaultTexture.jpg";

        /// <summary>
        /// Replaces AlbumTypeData.PreviewPictures with a new list: one Album item followed by one
        /// Material and one Color item for each distinct cover value, each keeping the file name of
        /// a matching existing entry. Entries of other types are not carried into the new list.
        /// </summary>
        public void AutoSetPreviewPictures()
        {
            ArrayList pictures = null;
            // Each GetPreviewPictureItems call reads the current PreviewPictures to copy file
            // names, so all three calls finish before the list is replaced.
            pictures = GetPreviewPictureItems(PreviewPictureData.PreviewPictureType.Album);
            pictures.AddRange(GetPreviewPictureItems(PreviewPictureData.PreviewPictureType.Material));
            pictures.AddRange(GetPreviewPictureItems(PreviewPictureData.PreviewPictureType.Color));
            AlbumTypeData.PreviewPictures = pictures;
        }

        /// <summary>
        /// Builds the list of preview items a type should have without changing the stored data.
        /// Album gives a single item; Color, Material and Texture give one item for each distinct
        /// value of that property across the covers. Each item then takes the PictureFileName of
        /// the first stored entry with the same type and entity name, or keeps an empty name.
        /// </summary>
        public ArrayList GetPreviewPictureItems(PreviewPictureData.PreviewPictureType type)
        {
            ArrayList pictures = new ArrayList();
            if (type == PreviewPictureData.PreviewPictureType.Album)
            {
                PreviewPictureData pData = new PreviewPictureData();
                pData.Type = type;
                // The entity name is a localized text, so a saved Album entry matches only while
                // that text stays the same.
                pData.EntityName = ApplicationTexts.Global.Text(10031);//"Album";
                pData.PictureFileName = "";
                pictures.Add(pData);
            }
            else //Color, Material, Texture
            {
                PreviewPictureData pData;
                // With no covers, the cover-based types yield an empty list.
                for (int i = 0; i < m_albumTypeData.AlbumCovers.Count; i++ )
                {
                    AlbumCoverData aCoverData = (AlbumCoverData)m_albumTypeData.AlbumCovers[i];
                    pData = new PreviewPictureData();
                    pData.Type = type;
                    pData.PictureFileName = "";
                    if (type == PreviewPictureData.PreviewPictureType.Color) pData.EntityName = aCoverData.Color;
                    else if (type == PreviewPictureData.PreviewPictureType.Material) pData.EntityName = aCoverData.Material;
                    else if (type == PreviewPictureData.PreviewPictureType.Texture) pData.EntityName = aCoverData.Texture;
                    // Duplicates are found by ordinal, case-sensitive string equality: covers with
                    // materials "Leather", "Leather" and "Cloth" give two Material items, and
                    // "leather" would give a third.
                    bool found = false;
                    for (int j = 0; j < pictures.Count; j++)
                    {
                        PreviewPictureData tempPD = (PreviewPictureData)pictures[j];
                        if (pData.EntityName == tempPD.EntityName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found) pictures.Add(pData);
                }
            }

            //set existing pictures
            for (int i = 0; i < pictures.Count; i++)
            {
                // Matching needs both type and entity name, so a Color and a Material with the
                // same name keep separate pictures. Only PictureFileName is copied;
                // PictureFullPath is left unset on the new items.
                PreviewPictureData temp1 = (PreviewPictureData)pictures[i];
                for (int j = 0; j < m_albumTypeData.PreviewPictures.Count; j++)
                {
                    PreviewPictureData temp2 = (PreviewPictureData)m_albumTypeData.PreviewPictures[j];
                    if (temp1.Type == temp2.Type && temp1.EntityName == temp2.EntityName)
                    {
                        temp1.PictureFileName = temp2.PictureFileName;
                        break;
                    }
                }
            }
            // The returned items are new objects, so changing them does not affect PreviewPictures
            // until the list is assigned, as AutoSetPreviewPictures does.
            return pictures;
        }

        /// <summary>
        /// Copies the file name of pData onto the first stored preview entry with the same type and
        /// entity name. If none matches, nothing is added and the call has no effect. The stored
        /// entry's PictureFullPath is not updated.
        /// </summary>
        public void SetPreviewPicture(PreviewPictureData pData)
        {
            for (int i = 0; i < m_albumTypeData.PreviewPictures.Count; i++)
            {

                PreviewPictureData temp = (PreviewPictureData)m_albumTypeData.PreviewPictures[i];
                if (pData.Type == temp.Type && pData.EntityName == temp.EntityName)
                {
                    temp.PictureFileName = pData.PictureFileName;
                    break;
                }
            }
        }
    }
}
