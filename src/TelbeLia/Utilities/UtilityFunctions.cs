/*
 * Turns localized display texts to and from several enum types, and imports an order folder
 * described by an ORDRE.INI file into the database. Each convertor fetches its texts through
 * ApplicationTexts.Global on every property access, maps enum values to them, and parses by exact
 * string comparison with a fixed fallback for unknown input. LoadKISOrder.LoadOrder drives the
 * import: it reads the INI keys into fields and a list of Photo entries, then resolves each
 * photo's image path from its XML file. It then writes the order, its files, borders, auto-trim
 * corrections, a job and the job files through the database classes. Read or lookup failures show
 * a message box and return false.
 */
using System;
using System.Collections;
using System.IO;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Two-way mapping between PaperLayouts and their display texts; unknown values map to None in
    /// both directions.
    /// </summary>
    public class PaperLayoutNameConvertor
    {
        /// <summary>
        /// Each getter looks the text up again on every access, so ToString and Parse use whatever
        /// text the lookup returns at call time.
        /// </summary>
        public static string None { get { return ApplicationTexts.Global.Text(310); } }
        public static string Portrait { get { return ApplicationTexts.Global.Text(311); } }
        public static string Landscape { get { return ApplicationTexts.Global.Text(312); } }

        public static string ToString(TelbeLia.Objects.PaperLayouts layout)
        {
            switch (layout)
            {
                case Objects.PaperLayouts.None: return None;
                case Objects.PaperLayouts.Portrait: return Portrait;
                case Objects.PaperLayouts.Landscape: return Landscape;
                default: return None;
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so only an exact display text round-trips;
        /// anything else, null included, gives None.
        /// </summary>
        public static TelbeLia.Objects.PaperLayouts Parse(string layout)
        {
            if (layout == None) return Objects.PaperLayouts.None;
            else if (layout == Portrait) return Objects.PaperLayouts.Portrait;
            else if (layout == Landscape) return Objects.PaperLayouts.Landscape;
            else return Objects.PaperLayouts.None;
        }
    }

    /// <summary>
    /// Two-way mapping for PaperSurfaces. Unmatched values and unmatched texts both fall back to
    /// Matt, so bad input cannot be told apart from a real Matt.
    /// </summary>
    public class PaperSurfacesNameConvertor
    {
        public static string Matt { get { return ApplicationTexts.Global.Text(260); } }
        public static string SemiMatt { get { return ApplicationTexts.Global.Text(261); } }
        public static string Glossy { get { return ApplicationTexts.Global.Text(262); } }

        public static string ToString(TelbeLia.Objects.PaperSurfaces surface)
        {
            switch (surface)
            {
                case Objects.PaperSurfaces.Matt: return Matt;
                case Objects.PaperSurfaces.SemiMatt: return SemiMatt;
                case Objects.PaperSurfaces.Glossy: return Glossy;
                default: return Matt;
            }
        }

        public static TelbeLia.Objects.PaperSurfaces Parse(string surface)
        {
            if (surface == Matt) return Objects.PaperSurfaces.Matt;
            else if (surface == SemiMatt) return Objects.PaperSurfaces.SemiMatt;
            else if (surface == Glossy) return Objects.PaperSurfaces.Glossy;
            else return Objects.PaperSurfaces.Matt;
        }
    }

    /// <summary>
    /// Maps preview picture types to display texts. The two directions differ on unknown input:
    /// ToString gives an empty string, while Parse of that empty string, or any other unmatched
    /// text, gives Album.
    /// </summary>
    public class AlbumPreviewPicNameConvertor
    {
        public static string Album { get { return ApplicationTexts.Global.Text(10031); } }
        public static string Material { get { return ApplicationTexts.Global.Text(10032); } }
        public static string Texture { get { return ApplicationTexts.Global.Text(10033); } }
        public static string Color { get { return ApplicationTexts.Global.Text(10034); } }
        

        public static string ToString(Objects.PreviewPictureData.PreviewPictureType type)
        {
            switch (type)
            {
                case Objects.PreviewPictureData.PreviewPictureType.Album: return Album;
                case Objects.PreviewPictureData.PreviewPictureType.Material: return Material;
                case Objects.PreviewPictureData.PreviewPictureType.Texture: return Texture;
                case Objects.PreviewPictureData.PreviewPictureType.Color: return Color;
                default: return "";
            }
        }

        public static Objects.PreviewPictureData.PreviewPictureType Parse(string type)
        {
            if (type == Album) return Objects.PreviewPictureData.PreviewPictureType.Album;
            else if (type == Material) return Objects.PreviewPictureData.PreviewPictureType.Material;
            else if (type == Texture) return Objects.PreviewPictureData.PreviewPictureType.Texture;
            else if (type == Color) return Objects.PreviewPictureData.PreviewPictureType.Color;
            else return Objects.PreviewPictureData.PreviewPictureType.Album;
        }
    }

    /// <summary>
    /// AlbumProductTypes mapping. ToString of None or any unlisted value gives an empty string, and
    /// Parse returns None when no text matches.
    /// </summary>
    public class AlbumProductNameConvertor
    {
        public static string Book { get { return ApplicationTexts.Global.Text(520); } }
        public static string PhotoBook { get { return ApplicationTexts.Global.Text(521); } }
        public static string Screws { get { return ApplicationTexts.Global.Text(522); } }
        public static string Calendar { get { return ApplicationTexts.Global.Text(523); } }
        public static string SinglePage { get { return ApplicationTexts.Global.Text(524); } }

        
        public static string ToString(Objects.AlbumProductTypes type)
        {
            switch (type)
            {
                case Objects.AlbumProductTypes.Book: return Book;
                case Objects.AlbumProductTypes.PhotoBook: return PhotoBook;
                case Objects.AlbumProductTypes.Screws: return Screws;
                case Objects.AlbumProductTypes.Calendar: return Calendar;
                case Objects.AlbumProductTypes.SinglePage: return SinglePage;
                default: return "";
            }
        }

        /// <summary>
        /// Texts are tried in declaration order, so if two ids ever resolved to the same text, the
        /// earlier type would win.
        /// </summary>
        public static Objects.AlbumProductTypes Parse(string type)
        {
            if (type == Book) return Objects.AlbumProductTypes.Book;
            else if (type == PhotoBook) return Objects.AlbumProductTypes.PhotoBook;
            else if (type == Screws) return Objects.AlbumProductTypes.Screws;
            else if (type == Calendar) return Objects.AlbumProductTypes.Calendar;
            else if (type == SinglePage) return Objects.AlbumProductTypes.SinglePage;
            else return Objects.AlbumProductTypes.None;
        }
    }

    /// <summary>
    /// EditableCoverTypes mapping. Unknown values give an empty string, but unknown texts parse as
    /// NonPrintableCover.
    /// </summary>
    public class AlbumCoverNameConvertor
    {
        public static string NonPrintableCover { get { return ApplicationTexts.Global.Text(530); } }
        public static string DynamicWrapCover { get { return ApplicationTexts.Global.Text(531); } }
        public static string SpiralCover { get { return ApplicationTexts.Global.Text(532); } }

        public static string ToString(Objects.EditableCoverTypes type)
        {
            switch (type)
            {
                case Objects.EditableCoverTypes.NonPrintableCover: return NonPrintableCover;
                case Objects.EditableCoverTypes.DynamicWrapCover: return DynamicWrapCover;
                case Objects.EditableCoverTypes.SpiralCover: return SpiralCover; 
                default: return "";
            }
        }

        public static Objects.EditableCoverTypes Parse(string type)
        {
            if (type == NonPrintableCover) return Objects.EditableCoverTypes.NonPrintableCover;
            else if (type == DynamicWrapCover) return Objects.EditableCoverTypes.DynamicWrapCover;
            else if (type == SpiralCover) return Objects.EditableCoverTypes.SpiralCover;
            else return Objects.EditableCoverTypes.NonPrintableCover;
        }
    }

    /// <summary>
    /// ErrorSeverities mapping. Unmatched texts parse as OK, so an unrecognised text reads as no
    /// error at all.
    /// </summary>
    public class ErrorSeverityConvertor
    {
        public static string OK { get { return ApplicationTexts.Global.Text(440); } }
        public static string Warning { get { return ApplicationTexts.Global.Text(441); } }
        public static string Error { get { return ApplicationTexts.Global.Text(442); } }
        public static string FatalError { get { return ApplicationTexts.Global.Text(443); } }


        public static string ToString(Objects.ErrorSeverities severity)
        {
            switch (severity)
            {
                case Objects.ErrorSeverities.OK: return OK;
                case Objects.ErrorSeverities.Warning: return Warning;
                case Objects.ErrorSeverities.Error: return Error;
                case Objects.ErrorSeverities.FatalError: return FatalError;
                default: return "";
            }
        }

        public static Objects.ErrorSeverities Parse(string severity)
        {
            if (severity == OK) return Objects.ErrorSeverities.OK;
            else if (severity == Warning) return Objects.ErrorSeverities.Warning;
            else if (severity == Error) return Objects.ErrorSeverities.Error;
            else if (severity == FatalError) return Objects.ErrorSeverities.FatalError;
            else return Objects.ErrorSeverities.OK;
        }

    }

    /// <summary>
    /// OrderStatusTypes mapping over fourteen states. ToString and Parse list the same members in
    /// the same order; unmatched input gives an empty string or None respectively.
    /// </summary>
    public class OrderStatusConvertor
    {
        public static string Init { get { return ApplicationTexts.Global.Text(550); } }
        public static string Submitted { get { return ApplicationTexts.Global.Text(551); } }
        public static string Loaded { get { return ApplicationTexts.Global.Text(552); } }
        public static string Opened { get { return ApplicationTexts.Global.Text(553); } }
        public static string Running { get { return ApplicationTexts.Global.Text(554); } }
        public static string Ready { get { return ApplicationTexts.Global.Text(555); } }
        public static string FinishedProcessing { get { return ApplicationTexts.Global.Text(556); } }
        public static string Printed { get { return ApplicationTexts.Global.Text(557); } }
        public static string Binded { get { return ApplicationTexts.Global.Text(558); } }
        public static string Completed { get { return ApplicationTexts.Global.Text(559); } }
        public static string ReadyForShipment { get { return ApplicationTexts.Global.Text(560); } }
        public static string Shipped { get { return ApplicationTexts.Global.Text(561); } }
        public static string Archived { get { return ApplicationTexts.Global.Text(562); } }
        public static string Error { get { return ApplicationTexts.Global.Text(563); } }

        public static string ToString(Objects.OrderStatusTypes status)
        {
            switch (status)
            {
                case Objects.OrderStatusTypes.Init : return Init;
                case Objects.OrderStatusTypes.Submitted : return Submitted;
                case Objects.OrderStatusTypes.Loaded : return Loaded;
                case Objects.OrderStatusTypes.Opened : return Opened;
                case Objects.OrderStatusTypes.Running : return Running;
                case Objects.OrderStatusTypes.Ready : return Ready;
                case Objects.OrderStatusTypes.ReadyForShipment : return ReadyForShipment;
                case Objects.OrderStatusTypes.FinishedProcessing : return FinishedProcessing;
                case Objects.OrderStatusTypes.Printed : return Printed;
                case Objects.OrderStatusTypes.Binded : return Binded;
                case Objects.OrderStatusTypes.Completed : return Completed;
                case Objects.OrderStatusTypes.Shipped : return Shipped;
                case Objects.OrderStatusTypes.Archived : return Archived;
                case Objects.OrderStatusTypes.Error : return Error;
                default: return "";
            }
        }

        public static Objects.OrderStatusTypes Parse(string status)
        {
            if (status == Init) return Objects.OrderStatusTypes.Init;
            else if (status == Submitted) return Objects.OrderStatusTypes.Submitted;
            else if (status == Loaded) return Objects.OrderStatusTypes.Loaded;
            else if (status == Opened) return Objects.OrderStatusTypes.Opened;
            else if (status == Running) return Objects.OrderStatusTypes.Running;
            else if (status == Ready) return Objects.OrderStatusTypes.Ready;
            else if (status == ReadyForShipment) return Objects.OrderStatusTypes.ReadyForShipment;
            else if (status == FinishedProcessing) return Objects.OrderStatusTypes.FinishedProcessing;
            else if (status == Printed) return Objects.OrderStatusTypes.Printed;
            else if (status == Binded) return Objects.OrderStatusTypes.Binded;
            else if (status == Completed) return Objects.OrderStatusTypes.Completed;
            else if (status == Shipped) return Objects.OrderStatusTypes.Shipped;
            else if (status == Archived) return Objects.OrderStatusTypes.Archived;
            else if (status == Error) return Objects.OrderStatusTypes.Error;
            else return Objects.OrderStatusTypes.None;
        }
    }

    /// <summary>
    /// Loads one order folder whose ORDRE.INI holds paper settings and one NOM entry per photo, and
    /// stores it as an order with one job. The instance keeps the parsed values in fields between
    /// the read steps and LoadOrder.
    /// </summary>
    public class LoadKISOrder
    {
        /// <summary>
        /// Key names are matched after the text before '=' is trimmed and upper-cased, so the
        /// file's keys are case-insensitive.
        /// </summary>
        protected const string FILE_ORDER_NUMBER = "NUMERO";
        protected const string FILE_MACHINE_WIDTH = "LARG_PAPIER";
        protected const string FILE_PAPER_SURFACE = "TYPE_PAPIER";
        protected const string FILE_PAPER_HEIGHT1 = "AVANCE";
        protected const string FILE_PAPER_HEIGHT2 = "AVANCE_PARAM";
        protected const string FILE_PHOTO = "[PHOTO";
        protected const string FILE_XML_FILE_NAME = "NOM";
        protected const string FILE_QUANTITE = "QUANTITE";
        protected const string FILE_BACK_PRINT_1 = "LIGIMP1";
        protected const string FILE_BACK_PRINT_2 = "LIGIMP2";
        protected const string FILE_MB = "MB";
        protected const string FILE_AUTO_TRIM = "CADRAGE";

        /// <summary>
        /// Raw TYPE_PAPIER values. LoadOrder maps 0 to Glossy and 1 to Matt; any other number also
        /// ends up Glossy.
        /// </summary>
        protected const int PAPER_SERFACE_GLOSSY = 0;
        protected const int PAPER_SERFACE_MATT = 1;

        /// <summary>
        /// An AVANCE value equal to this takes the height from AVANCE_PARAM instead of from the
        /// heights table.
        /// </summary>
        protected const int PAPER_HEIGHT_AUTO = 7;

        /// <summary>
        /// One photo entry, built from a NOM line and the MB, QUANTITE, LIGIMP1 and LIGIMP2 lines
        /// that follow it; FileName is filled in later from the photo's XML file.
        /// </summary>
        public class Photo
        {
            private string m_fileName;
            private string m_xmlFileName;
            private int m_copies;
            private string m_backPrint1;
            private string m_backPrint2;
            /// <summary>
            /// Holds the MB value divided by 10, so MB=30 gives 3.0; LoadOrder adds a border frame
            /// only when this is above zero.
            /// </summary>
            private double m_border;

            public Photo()
            {
                m_fileName = "";
                m_xmlFileName = "";
                m_copies = 0;
                m_backPrint1 = "";
                m_backPrint2 = "";
                m_border = 0;
            }

            public string FileName
            {
                get { return m_fileName; }
                set { m_fileName = value; }
            }

            public int Copies
            {
                get { return m_copies; }
                set { m_copies = value; }
            }

            public string BackPrint1
            {
                get { return m_backPrint1; }
                set { m_backPrint1 = value; }
            }

            public string BackPrint2
            {
                get { return m_backPrint2; }
                set { m_backPrint2 = value; }
            }

            public string XMLFileName
            {
                get { return m_xmlFileName; }
                set { m_xmlFileName = value; }
            }

            public double Border
            {
                get { return m_border; }
                set { m_border = value; }
            }
        }


        
            
        private string m_orderNumber = "";
        /// <summary>
        /// Width and height are used to look up the output set. Each stays 0 when its key is absent
        /// or its table index is out of range.
        /// </summary>
        private double m_width = 0;
        private double m_height = 0;
        private int m_paperSurface = PAPER_SERFACE_GLOSSY;
        /// <summary>
        /// Photo entries in file order; index i here matches index i of the file list built in
        /// LoadOrder.
        /// </summary>
        private ArrayList m_photos = null;
        private TelbeLia.Database.DBDatabase m_database = null;
        private string m_folder = "";
        /// <summary>
        /// CADRAGE value, which LoadOrder reads as 0 Cut, 1 Pad and anything else Leave. The
        /// default 0 means a missing key gives Cut.
        /// </summary>
        private int m_autoTrim = 0;

        /// <summary>
        /// The folder and the photo list are set later, by LoadOrder and ReadPhotos.
        /// </summary>
        public LoadKISOrder(TelbeLia.Database.DBDatabase db)
        {
            m_orderNumber = "";
            m_width = 0;
            m_height = 0;
            m_paperSurface = PAPER_SERFACE_GLOSSY;
            m_database = db;
        }

        /// <summary>
        /// ReadPhotos must run first, because ReadFileNames opens the XML names it collects.
        /// </summary>
        private bool ReadDataFromINIFile()
        {
            string fileName = m_folder + "\\ORDRE.INI";
            if (!ReadPhotos(fileName)) return false;
            if (!ReadFileNames()) return false;
            return true;
        }

        private bool ReadPhotos(string fileName)
        {
            Photo photo = null;
            // A fresh list on each call, so a repeated read does not keep photos from an earlier
            // one.
            m_photos = new ArrayList();
            bool autoPaperHeight = false;
            string txt = "";
            string token = "";
            int tmpInt = 0;
            double tmpDouble = 0;
            string line = "";
            int pos = 0;
            try
            {   
            // The using block disposes the reader on every early return from inside the loop.
            using (StreamReader sr = new StreamReader(fileName))
            {
            while ((line = sr.ReadLine()) != null)
            {
                // Only the first '=' splits the line, so a value may itself contain '='. Lines
                // without one clear the token and match no key.
                pos = line.IndexOf("=");
                if (pos != -1)
                {
                    txt = line.Substring(pos + 1);
                    token = line.Substring(0, pos);
                    txt = txt.Trim();
                    token = token.Trim();
                    token = token.ToUpper();
                }
                else
                {
                    txt = "";
                    token = "";
                }


                // Repeated scalar keys overwrite earlier values, whereas each NOM line appends a
                // new photo.
                if (token == FILE_ORDER_NUMBER)
                {
                    m_orderNumber = txt;
                }
                else if (token == FILE_MACHINE_WIDTH)
                {
                    try
                    {
                        tmpInt = Convert.ToInt32(txt);
                        // LARG_PAPIER is an index into the width table; for example, 4 gives 15.2.
                        m_width = ConvertMachineWidth(tmpInt);
                    }
                    catch 
                    { 
                        // Each key's parse failure shows the text with the bad value and returns
                        // false, keeping whatever fields were already read.
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5013) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false; 
                    }
                }
                else if (token == FILE_PAPER_SURFACE)
                {
                    try
                    {
                        tmpInt = Convert.ToInt32(txt);
                        m_paperSurface = tmpInt;
                    }
                    catch 
                    { 
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5014) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false;
                    }
                }
                else if (token == FILE_PAPER_HEIGHT1)
                {
                    try
                    {
                        tmpInt = Convert.ToInt32(txt);
                        // AVANCE=1 gives 15.2 from the heights table; AVANCE=7 only sets the flag,
                        // so a later AVANCE_PARAM supplies the height.
                        if (tmpInt == PAPER_HEIGHT_AUTO) autoPaperHeight = true;
                        else m_height = ConvertPaperHeight(tmpInt);
                    }
                    catch 
                    { 
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5015) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false; 
                    }
                }
                else if (token == FILE_PAPER_HEIGHT2)
                {
                    // AVANCE_PARAM is ignored unless AVANCE=7 appeared earlier in the file. Its
                    // value is divided by 10, so 152 gives 15.2.
                    if (autoPaperHeight)
                    {
                        try
                        {
                            tmpDouble = CultureSupport.ToDouble(txt);
                            m_height = tmpDouble / 10.0;
                        }
                        catch 
                        { 
                            System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5016) + txt,
                                TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                            return false; 
                        }
                    }
                }
                else if (token == FILE_AUTO_TRIM)
                {
                    try
                    {
                        m_autoTrim = Convert.ToInt32(txt);
                    }
                    catch 
                    { 
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5017) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false; 
                    }
                }
                else if (token == FILE_XML_FILE_NAME)
                {
                    // Each NOM starts a new photo, and the photo-level keys below write to the
                    // most recent one, so they must follow a NOM line.
                    photo = new Photo();
                    m_photos.Add(photo);
                    photo.XMLFileName = txt;
                }
                else if (token == FILE_MB)
                {
                    try
                    {
                        tmpDouble = CultureSupport.ToDouble(txt);
                        // MB=30 stores a border of 3.0.
                        photo.Border = tmpDouble / 10.0;
                    }
                    catch { 
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5018) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false;
                    }
                }

                else if (token == FILE_QUANTITE)
                {
                    try
                    {
                        tmpInt = Convert.ToInt32(txt);
                        photo.Copies = tmpInt;
                    }
                    catch 
                    { 
                        System.Windows.Forms.MessageBox.Show(TelbeLia.Utilities.ApplicationTexts.Global.Text(5019) + txt,
                            TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                        return false; 
                    }
                }
                else if (token == FILE_BACK_PRINT_1)
                {
                    photo.BackPrint1 = txt;
                }
                else if (token == FILE_BACK_PRINT_2)
                {
                    photo.BackPrint2 = txt;
                }

            }
            sr.Close();
            }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, ApplicationTexts.Global.Text(2));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Plain index lookup: 0 gives 8.9 and 10 gives 30.5, while out-of-range indexes such as 11
        /// or -1 give 0 instead of throwing.
        /// </summary>
        private double ConvertMachineWidth(Int64 width)
        {
            double[] machineSizes = {8.9, 10.2, 11.4, 12.7, 15.2, 17.8, 20.3, 21.0, 24.0, 25.4, 30.5};
            if (width < 0 || width > machineSizes.Length - 1) return 0;
            return machineSizes[width];
        }

        /// <summary>
        /// Index 7 holds 0 because that index means automatic height and is handled before this
        /// call. Index 9 gives 45.7, and 10 or more gives 0.
        /// </summary>
        private double ConvertPaperHeight(Int64 height)
        {
            double[] heights = { 12.7, 15.2, 17.1, 17.8, 21.0, 24, 30, 0 , 38.1, 45.7 };
            if (height < 0 || height > heights.Length - 1) return 0;
            return heights[height];
        }

        /// <summary>
        /// For each photo, opens its XML file in the order folder and takes the image path from the
        /// first line that starts with "&lt;Img Pathname".
        /// </summary>
        private bool ReadFileNames()
        {
            Photo photo = null;
            string line = "";
            int pos = 0;
            string fileName = "";
            StreamReader sr = null;

            try
            {
                for (int i = 0; i < m_photos.Count; i++)
                {
                    // Closes the previous photo's reader before opening the next, so at most one
                    // XML file is open at a time.
                    if (sr != null) sr.Close();
                    photo = (Photo)m_photos[i];
                    sr = new StreamReader(m_folder + CrossPlatform.OsUtils.DirSepStr + photo.XMLFileName);
                    while (true)
                    {
                       
                        // If a file ends before such a line, ReadLine returns null and Trim
                        // throws, which the catch turns into a message and false.
                        line = sr.ReadLine();
                        line = line.Trim();

                        if (line.StartsWith("<Img Pathname"))
                        {
                            break;
                        }
                    }

                    // Trace for <Img Pathname="a.jpg" W="1">: the line is cut after its first
                    // quote to a.jpg" W="1">, and the text before the next quote, a.jpg, becomes
                    // the file name.
                    pos = line.IndexOf("\"");
                    if (pos == -1) break;
                    fileName = line.Substring(pos + 1);

                    pos = line.IndexOf("\"");
                    if (pos == -1) break;
                    line = line.Substring(pos + 1);

                    pos = line.IndexOf("\"");
                    if (pos == -1) break;
                    fileName = line.Substring(0, pos);


                    photo.FileName = fileName;
                }
                // Closes the last photo's reader after the loop.
                if (sr != null) sr.Close();
                sr = null;
            }
            catch (Exception ex)
            {
                // The catch also closes the reader that was open when the error occurred.
                if (sr != null) sr.Close();
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Main entry point. Reads the folder's files into this instance, then writes the order,
        /// its files, corrections and job; the order is filled in on the passed object.
        /// </summary>
        public bool LoadOrder(string folder, Objects.OrderData order)
        {
            m_folder = folder;
            // Nothing is written to the database when the INI or XML reads fail.
            if (!ReadDataFromINIFile()) return false;

            // Insert header
            Database.DBOrder db = new TelbeLia.Database.DBOrder(m_database.Handle);

            ArrayList files = new ArrayList();
            order.Folder = folder;
            order.Number = m_orderNumber;
            order.CustomerId = 0;
            order.Description = folder;
            order.EndCustomerId = 0;
            order.Segment = 0;
            order.Shipment = false;
            order.SubFolders = false;
            order.CDOutput = 0;
            // A return of 0 from NewOrder counts as failure and stops before any file is stored.
            if (db.NewOrder(order) == 0)
            {
                System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(5020),
                    ApplicationTexts.Global.Text(2));
                return false;
            }
            
            //Insert files
            for (int i = 0; i < m_photos.Count; i++)
            {
                Photo photo = (Photo)m_photos[i];
                Objects.JobFileData file = new Objects.JobFileData();
                file.Name = photo.FileName;
                file.Copies = photo.Copies;
                file.Comment = photo.BackPrint1 + " " + photo.BackPrint2;
                file.Folder = m_folder;
                files.Add(file);
            }
            Database.DBFile dbFile = new Database.DBFile(m_database.Handle);
            // The whole list is handed over before the border and correction steps, which read
            // each entry's ID.
            dbFile.AddOrReadFiles(files);

            //add borders and auto trim
            for (int i = 0; i < m_photos.Count; i++)
            {
                ArrayList selFiles = new ArrayList();
                Photo photo = (Photo)m_photos[i];
                Objects.FileData file = (Objects.FileData)files[i];
                // Each photo gets its own one-item list, so a border width applies only to that
                // file.
                if (photo.Border > 0)
                {
                    selFiles.Add(file);
                    dbFile.AddFrameToFiles(selFiles, Objects.FrameData.BORDER_FRAME_NAME, photo.Border);
                }
                // The CADRAGE value applies to every photo alike; Leave adds no correction.
                Objects.AutoTrimTypes autoTrim = Objects.AutoTrimTypes.Leave;
                if (m_autoTrim == 0) autoTrim = Objects.AutoTrimTypes.Cut;
                else if (m_autoTrim == 1) autoTrim = Objects.AutoTrimTypes.Pad;
                
                if (autoTrim != Objects.AutoTrimTypes.Leave)
                {
                    Objects.FileCorrection fileCorrection = new Objects.FileCorrection();
                    fileCorrection.Type = Objects.FileCorrectTypes.P_AUTOTRIM_ID;
                    // Param is the AutoTrimTypes numeric value, followed by a space and 0.
                    fileCorrection.Param = ((short)(int)autoTrim).ToString() + " " + ((short)0).ToString();
                    dbFile.NewFileCorrection(file.ID, fileCorrection);
                }
            }


            // Links the files to the order once their borders and corrections are stored.
            db.NewOrderFiles(order.ID, files);

            //insert job
            Database.DBJob dbJob = new TelbeLia.Database.DBJob(m_database.Handle);

            Objects.JobData job = new Objects.JobData();
            job.OrderId = order.ID;
            job.Folder = m_folder;
            job.AutoArrange = false;
            job.Comment = "";
            job.Copies = 1;
            job.OutputType = Objects.OutputTypes.Pictures;
            job.TemplateId = 0;
            
            Objects.OutputSetData outSet = new Objects.OutputSetData();
            Database.DBOutputSet dbOutSet = new Database.DBOutputSet(m_database.Handle);
            // Looks the output set up by width, height and a fixed 0.5; an ID of 0 means no set
            // matched.
            dbOutSet.ReadOutputSet(m_width, m_height, 0.5, outSet);
            job.OutputSetId = outSet.ID;
            if (job.OutputSetId == 0)
            {
                // Removes the order created above so a failed import does not leave it behind. The
                // message shows the size, for example 15.2x15.2.
                db.RemoveOrder(order.ID);
                System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(5021) + m_width.ToString() + "x" + m_height.ToString(),
                    ApplicationTexts.Global.Text(2));
                return false;
            }
            job.PaperSurface = Objects.PaperSurfaces.Glossy;
            if (m_paperSurface == PAPER_SERFACE_GLOSSY) job.PaperSurface = Objects.PaperSurfaces.Glossy;
            else if (m_paperSurface == PAPER_SERFACE_MATT) job.PaperSurface = Objects.PaperSurfaces.Matt;
            Database.DBMachine dbMachine = new Database.DBMachine(m_database.Handle);
            // The machine depends on both the output set and the surface, so both must be set
            // before this call.
            job.MachineId = dbMachine.ReadDefaultMachineId(job.OutputSetId, job.PaperSurface);
            job.MachineWidth = CultureSupport.FromDouble(m_width);
            dbJob.NewJob(job);
            // Job files are added after NewJob because each one needs job.ID.
            for (int i = 0; i < files.Count; i++)
            {
                Objects.JobFileData file = (Objects.JobFileData)files[i];
                dbJob.NewJobFile(job.ID, file);
            }
            return true;
        }


    }


}
