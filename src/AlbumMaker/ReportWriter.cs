/*
 * Renders one album order as a printable HTML page on disk. A caller first fills the public
 * properties (order, album type, photo lab, customer, price file, folders, currency, an optional
 * ODBC connection and the display flags) and then calls CreatReport. Its overloads narrow from a
 * default path, to an explicit file path, to an open StreamWriter. The writer overload emits the
 * sections in a fixed order: head and styles, lab header, title, a JPEG barcode saved beside the
 * report, order details, album details, an optional price table, and a grid of page thumbnails
 * followed by a print button. Failures are caught, kept in LastError and reported as false; the
 * order data and photo lab data are read without null checks, so both must be set beforehand.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using System.Data.Odbc;

using TelbeLia.Objects;
using TelbeLia.Database;
using TelbeLia.Utilities;
using TelbeLia.Files;

using OrderRoutineSDK;


namespace AlbumMaker
{
    public class ReportWriter
    {
        /// <summary>
        /// Order inputs supplied through the matching properties. m_albumOrderData is dereferenced
        /// by nearly every section writer. m_customerData may stay null, which drops the customer
        /// rows and the per-page price rows.
        /// </summary>
        protected AlbumMakerEndCustomerData m_customerData = null;
        protected PhotoLabData m_photoLabData = null;
        protected AlbumOrderData m_albumOrderData = null;
        /// <summary>
        /// Used for the middle page count, the price-file lookup by Name and the folder of external
        /// cover pictures, so it must be set before those sections run.
        /// </summary>
        protected AlbumTypeData m_albumTypeData = null;
        /// <summary>
        /// The orders folder combined with the order number is the report folder used by the
        /// parameterless CreatReport. The types folder combined with the album type name locates
        /// cover pictures in GetSamplePath.
        /// </summary>
        protected string m_albumOrdersBaseFolder = string.Empty;
        protected string m_albumTypesBaseFolder = string.Empty;
        /// <summary>
        /// A non-null connection switches the report to the lab view: WriteLabPrice replaces the
        /// customer price breakdown, and the customer's company and group names are read from the
        /// database.
        /// </summary>
        protected OdbcConnection m_connection = null;

        /// <summary>
        /// No public property exposes this flag, so with the default true every report tries to
        /// write a barcode.
        /// </summary>
        protected bool m_addBarCode = true;

        /// <summary>
        /// The price flag gates the whole price table and also the price text inside shipment and
        /// finishing lines. The other flags each gate their own rows, and m_displayCustomer gates
        /// the customer block in the order table.
        /// </summary>
        protected bool m_displayPrices = true;
        protected bool m_displayTaxes = false;
        protected bool m_displayShipmentPrice = false;
        protected bool m_displayFinishing = false;
        protected bool m_displayColorCorrection = false;
        protected bool m_displayCustomer = true;

        protected PricesFile m_priceFile = null;
        /// <summary>
        /// Starts as the bare file name. The parameterless CreatReport replaces it with the full
        /// report path, and WriteBarcode takes the barcode's folder from this field.
        /// </summary>
        protected string m_albumReportFileName = AlbumReportFileNameString;
        protected string m_albumReportPath = AlbumReportFileNameString;
        /// <summary>
        /// Passed to every CultureSupport.GetPriceWithCurrency call, so all amounts in one report
        /// share a currency.
        /// </summary>
        protected string m_currency;
        /// <summary>
        /// Folder that holds DefaultAlbum.jpg, the fallback picture used by GetSamplePath.
        /// </summary>
        protected string m_resourcesFolder = string.Empty;
        /// <summary>
        /// Holds the exception message from the last failed CreatReport. A later successful run
        /// does not clear it.
        /// </summary>
        protected string m_lastError;

        public PricesFile PriceFile
        {
            get { return m_priceFile; }
            set { m_priceFile = value; }
        }

        public AlbumMakerEndCustomerData CustomerData
        {
            get { return m_customerData; }
            set { m_customerData = value; }
        }
        public PhotoLabData PhotoLabData
        {
            get { return m_photoLabData; }
            set { m_photoLabData = value; }
        }
        public AlbumOrderData AlbumOrderData
        {
            get { return m_albumOrderData; }
            set { m_albumOrderData = value; }
        }
        public AlbumTypeData AlbumTypeData
        {
            get { return m_albumTypeData; }
            set { m_albumTypeData = value; }
        }
        public string AlbumOrdersBaseFolder
        {
            get { return m_albumOrdersBaseFolder; }
            set { m_albumOrdersBaseFolder = value; }
        }
        public string AlbumTypesBaseFolder
        {
            get { return m_albumTypesBaseFolder; }
            set { m_albumTypesBaseFolder = value; }
        }
        public OdbcConnection Connection
        {
            get { return m_connection; }
            set { m_connection = value; }
        }
        public bool DisplayPrices
        {
            get { return m_displayPrices; }
            set { m_displayPrices = value; }
        }
        public bool DisplayShipmentPrice
        {
            get { return m_displayShipmentPrice; }
            set { m_displayShipmentPrice = value; }
        }
        public bool DisplayTaxes
        {
            get { return m_displayTaxes; }
            set { m_displayTaxes = value; }
        }
        public bool DisplayFinishing
        {
            get { return m_displayFinishing; }
            set { m_displayFinishing = value; }
        }
        public bool DisplayColorCorrection
        {
            get { return m_displayColorCorrection; }
            set { m_displayColorCorrection = value; }
        }
        public bool DisplayCustomer
        {
            get { return m_displayCustomer; }
            set { m_displayCustomer = value; }
        }
        /// <summary>
        /// Setting this before the parameterless CreatReport chooses the file name placed in the
        /// order folder. After that call the getter returns the full path.
        /// </summary>
        public string AbumReportFileName
        {
            get { return m_albumReportFileName; }
            set { m_albumReportFileName = value; }
        }
        /// <summary>
        /// Reads m_albumReportFileName, so it returns the same value as AbumReportFileName.
        /// </summary>
        public string AlbumReportPath
        {
            get { return m_albumReportFileName; }
        }
        public string Currency
        {
            get { return m_currency; }
            set { m_currency = value; }
        }
        public string ResourcesFolder
        {
            get { return m_resourcesFolder; }
            set { m_resourcesFolder = value; }
        }
        public string LastError
        {
            get { return m_lastError; }
        }

        /// <summary>
        /// Abort callback that GetThumbnailImage requires. Returning false means thumbnail creation
        /// is never cancelled.
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }


        /// <summary>
        /// Direction and alignment attributes written on section divs and tables. They are fixed
        /// once in the constructor.
        /// </summary>
        string m_dir = string.Empty;
        string m_align = string.Empty;
        /// <summary>
        /// Table row with an orange bold label and a right-aligned orange value, used to highlight
        /// discount and paid-amount rows. Unlike AddTableLine, it puts no &amp;nbsp in empty cells.
        /// </summary>
        private string format = "<tr><td width=250px><FONT face=Arial size=3 color=#ffa500><strong>{0}</strong></FONT></td><td ALIGN =RIGHT><FONT face=Arial size=3 color=#ffa500>{1}</FONT></td></tr>";
        /// <summary>
        /// RightToLeft is read once here for the div and table attributes. WriteHeadAndStyles reads
        /// it again for the CSS direction, so a later change affects only the stylesheet.
        /// </summary>
        public ReportWriter()
        {
            if (ApplicationTexts.Global.RightToLeft)
            {
                m_dir = "rtl";
                m_align = "right";
            }
            else
            {
                m_dir = "ltr";
                m_align = "left";
            }
        }

        /// <summary>
        /// Builds "street number, city, state zip" and HTML-encodes it. For example, Street "Main",
        /// StreetNumber "5", City "Springfield", empty State and ZipCode "12345" gives "Main 5,
        /// Springfield, 12345". A null contact gives an empty string.
        /// </summary>
        private string GetAddressString(ContactData contactData)
        {
            string addressStr = string.Empty;
            if (contactData != null)
            {
                if (!string.IsNullOrEmpty(contactData.Street))
                {
                    addressStr = (contactData.Street + " " + contactData.StreetNumber).Trim();
                }
                if (!string.IsNullOrEmpty(contactData.City))
                {
                    if (!string.IsNullOrEmpty(addressStr)) addressStr += ", ";
                    addressStr += contactData.City.Trim();
                    // State and zip are appended only inside the city branch, so an address with
                    // no city drops them.
                    if (!string.IsNullOrEmpty(contactData.State) || !string.IsNullOrEmpty(contactData.ZipCode))
                    {
                        if (!string.IsNullOrEmpty(addressStr)) addressStr += ", ";
                        addressStr += (contactData.State + " " + contactData.ZipCode).Trim();
                    }
                }
            }
            // The result is already encoded, so callers pass it straight to AddTableLine or append
            // it to markup.
            return WebUtility.HtmlEncode(addressStr);
        }

        /// <summary>
        /// Default report file name, used to initialize both name fields.
        /// </summary>
        public static string AlbumReportFileNameString { get { return "AlbumReport.html"; } }



        /// <summary>
        /// Builds the path from the orders folder, the order number and the file name, e.g.
        /// "C:\Orders" and "1234" give "C:\Orders\1234\AlbumReport.html". The assignment stores
        /// that path back so WriteBarcode places the barcode in the same folder. The folder must
        /// already exist, or opening the writer fails and false is returned.
        /// </summary>
        public bool CreatReport()
        {
            return CreatReport(m_albumReportFileName = Path.Combine(Path.Combine(m_albumOrdersBaseFolder, m_albumOrderData.OrderData.Number), m_albumReportFileName));
        }
        /// <summary>
        /// Opens the file for overwrite (append false) with UTF-16 encoding. An open failure is
        /// turned into false with the message in LastError. WriteBarcode takes its folder from
        /// m_albumReportFileName, not from this argument.
        /// </summary>
        public bool CreatReport(string albumReportFileName)
        {
            bool ret = true;
            StreamWriter streamWriter = null;
            try
            {
                ret = CreatReport(streamWriter = new StreamWriter(albumReportFileName, false, Encoding.Unicode));
            }
            catch (System.Exception exception)
            {
                m_lastError = exception.Message;
                ret = false;
            }
            finally
            {
                // The writer overload has already closed the stream. Closing a closed StreamWriter
                // again has no further effect.
                if (streamWriter != null) streamWriter.Close();
            }
            return ret;
        }

        /// <summary>
        /// Takes ownership of the writer and closes it in finally even on success, so the caller
        /// cannot append after this returns. Any exception from a section stops the output at that
        /// point and returns false.
        /// </summary>
        public bool CreatReport(StreamWriter streamWriter)
        {
            bool ret = true;
            try
            {
                streamWriter.WriteLine("<html><body>");
                WriteHeadAndStyles(streamWriter);
                WritePhotoLabInfo(streamWriter);
                WriteTitle(streamWriter);
                // The barcode has its own try block, so a failure in native barcode creation or in
                // saving the JPEG only drops the image and the rest of the report is still
                // written. That error is discarded and LastError stays unchanged.
                try
                {  
                    if (m_addBarCode) WriteBarcode(streamWriter);
                }
                catch (Exception ex)
                {
                    string msg = ex.ToString();

                }
                // Each section is preceded by a div carrying the text direction and alignment and
                // by a full-width rule.
                streamWriter.WriteLine(string.Format("<div align=\"{0}\" dir=\"{1}\">", m_align, m_dir));
                streamWriter.WriteLine("<HR WIDHT=\"100%\">");
                WriteOrderDetalis(streamWriter);
                streamWriter.WriteLine(string.Format("<div align=\"{0}\" dir=\"{1}\">", m_align, m_dir));
                streamWriter.WriteLine("<HR WIDHT=\"100%\">");
                WriteAlbumDetails(streamWriter);
                if (m_displayPrices)
                {
                    streamWriter.WriteLine(string.Format("<div align=\"{0}\" dir=\"{1}\">", m_align, m_dir));
                    streamWriter.WriteLine("<HR WIDHT=\"100%\">");
                    // The connection chooses the view: without one, the customer breakdown from
                    // PriceData is written; with one, the shorter lab table is written.
                    if (m_connection == null) WriteCustomerPrice(streamWriter);
                    else WriteLabPrice(streamWriter);
                }
                streamWriter.WriteLine(string.Format("<div align=\"{0}\" dir=\"{1}\">", m_align, m_dir));
                streamWriter.WriteLine("<HR WIDHT=\"100%\">");
                // Page thumbnails, four per row.
                Preview(streamWriter, 4);
                streamWriter.WriteLine("<HR WIDHT=\"100%\">");
                // The button calls OnPrint, which WriteHeadAndStyles defines in the head.
                streamWriter.WriteLine("<p><input id=\"print_button\" type=\"button\" width=\"30%\"  align=\"center\" value=\"" + ApplicationTexts.Global.Text(10632) + "\" onclick=\"return OnPrint()\" /></p>");
                streamWriter.WriteLine("</body></html>");
            }
            catch (System.Exception exception)
            {
                m_lastError = exception.Message;
                ret = false;
            }
            finally
            {
                if (streamWriter != null) streamWriter.Close();
            }
            return ret;
        }

        // write html header
        private void WriteHeadAndStyles(StreamWriter streamWriter)
        {
            // Writes the head: the OnPrint script, the print-button width, the page title and the
            // style classes that later tables and captions reference by name.
            streamWriter.WriteLine("<head>");
            streamWriter.WriteLine("<script language=\"javascript\" type=\"text/javascript\">");
            streamWriter.WriteLine("function OnPrint() {window.print()}");
            streamWriter.WriteLine("</script>");
            streamWriter.WriteLine("<style type=\"text/css\">");
            streamWriter.WriteLine("#print_button{width:10%;}");
            streamWriter.WriteLine("</style>");
            streamWriter.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\" />");
            streamWriter.WriteLine("<title>");
            streamWriter.WriteLine(ApplicationTexts.Global.Text(10500));
            streamWriter.WriteLine("</title>");
            streamWriter.WriteLine("<style type=\"text/css\">");
            streamWriter.WriteLine(".body {");
            // write rtl or ltr specific
            if (ApplicationTexts.Global.RightToLeft)
                streamWriter.WriteLine("direction:rtl;");
            else
                streamWriter.WriteLine("direction:ltr;");
            streamWriter.WriteLine("}");
            // styles
            streamWriter.WriteLine(".style1 {");
            // style1 is the class of every table caption, and style4 is the class of the detail,
            // price and preview tables.
            streamWriter.WriteLine("font-family: \"Arial\", Times, serif;");
            streamWriter.WriteLine("color: #ffa500;");
            streamWriter.WriteLine("font-weight: bold;");
            streamWriter.WriteLine("font-size: 16px;");
            streamWriter.WriteLine("}");
            streamWriter.WriteLine(".style2 {");
            streamWriter.WriteLine("font-family: \"Arial\"");
            streamWriter.WriteLine("font-size: 24px;");
            streamWriter.WriteLine("font-weight: bold;");
            streamWriter.WriteLine("}");
            streamWriter.WriteLine(".style3 {");
            streamWriter.WriteLine("font-family: \"Arial\"");
            streamWriter.WriteLine("font-weight: bold;");
            streamWriter.WriteLine("}");
            streamWriter.WriteLine(".style4 {");
            streamWriter.WriteLine("font-family: \"Arial\"");
            streamWriter.WriteLine("color: #424242;");
            streamWriter.WriteLine("font-size: 14px;");
            streamWriter.WriteLine("border:1px;");
            streamWriter.WriteLine("}");
            streamWriter.WriteLine(".Border_style {");
            streamWriter.WriteLine("border-top-style: inset;");
            streamWriter.WriteLine("border-right-style: inset;");
            streamWriter.WriteLine("border-bottom-style: inset;");
            streamWriter.WriteLine("border-left-style: inset;");
            streamWriter.WriteLine("}");
            streamWriter.WriteLine("</style>");
            streamWriter.WriteLine("</head>");
        }

        /// <summary>
        /// Writes up to three centered lines: company, address and contact. Each line is skipped
        /// when it is empty. m_photoLabData must be non-null because it is read without a check.
        /// </summary>
        private void WritePhotoLabInfo(StreamWriter streamWriter)
        {
            if (!string.IsNullOrEmpty(m_photoLabData.Company))
                streamWriter.WriteLine(string.Format("<DIV align=center><FONT face=Arial size=5 color=#ffa500><STRONG>{0}</STRONG></FONT></DIV>", WebUtility.HtmlEncode(m_photoLabData.Company)));

            // GetAddressString already encodes, so the address is inserted without further
            // encoding.
            string photoLabAddress = GetAddressString(m_photoLabData);
            if (!string.IsNullOrEmpty(photoLabAddress))
                streamWriter.WriteLine(string.Format("<DIV align=center><FONT face=Arial size=3><STRONG>{0}</STRONG></FONT></DIV>", photoLabAddress));

            string contactInfo = string.Empty;
            if (!string.IsNullOrEmpty(m_photoLabData.Phone))
            {
                // Phone and email are joined with ", " only when both exist. An email alone
                // therefore has no leading separator.
                contactInfo = string.Format("{0} : {1}", ApplicationTexts.Global.Text(382), WebUtility.HtmlEncode(m_photoLabData.Phone)).Trim();
            }
            if (!string.IsNullOrEmpty(m_photoLabData.Email))
            {
                if (!string.IsNullOrEmpty(contactInfo)) contactInfo += ", ";
                contactInfo += (string.Format("{0} : {1}", ApplicationTexts.Global.Text(385), WebUtility.HtmlEncode(m_photoLabData.Email))).Trim();
            }
            if (!string.IsNullOrEmpty(contactInfo))
                streamWriter.WriteLine(string.Format("<DIV align=center><FONT face=Arial size=3><STRONG>{0}</STRONG></FONT></DIV>", contactInfo));
        }

        private void WriteTitle(StreamWriter streamWriter)
        {
            // Today's date in the current culture's long date format. It is always right-aligned,
            // whatever the text direction.
            streamWriter.WriteLine(string.Format("<DIV align=right><FONT face=Arial size=2><STRONG>{0}</STRONG></FONT></DIV>", DateTime.Today.ToString("D")));
            string titleStr = string.Empty;
            if (!string.IsNullOrEmpty(titleStr = ApplicationTexts.Global.Text(10500)))
            {
                streamWriter.WriteLine(string.Format("<DIV align=center><FONT face=Arial size=4 color=#ffa500><STRONG>{0}</STRONG></FONT></DIV>", titleStr));
            }
            // Order-number line: an application text prefix followed by the encoded order number.
            // Texts from ApplicationTexts are inserted unencoded throughout.
            if (!string.IsNullOrEmpty(titleStr = ApplicationTexts.Global.Text(10506) + WebUtility.HtmlEncode(m_albumOrderData.OrderData.Number)))
            {
                streamWriter.WriteLine(string.Format("<p><DIV align=center><FONT face=Arial size=3><STRONG>{0}</STRONG></FONT></DIV></p>", titleStr));
            }
        }

        /// <summary>
        /// Writes a label/value row. The value is inserted raw so callers can embed &lt;br&gt;;
        /// user text must therefore be encoded by the caller. An empty label or value becomes
        /// &amp;nbsp so the bordered cell still renders.
        /// </summary>
        private void AddTableLine(StreamWriter streamWriter, string titleStr, string valueStr)
        {
            streamWriter.WriteLine("<tr>");
            streamWriter.WriteLine(
                string.Format("<td width=250px><strong>{0}</strong></td><td>{1}</td>",
                    string.IsNullOrEmpty(titleStr) ? "&nbsp" : titleStr,
                    string.IsNullOrEmpty(valueStr) ? "&nbsp" : valueStr));
            streamWriter.WriteLine("</tr>");
        }

        /// <summary>
        /// Same row as AddTableLine but with the value right-aligned, used for the money column of
        /// the price tables.
        /// </summary>
        private void AddTableLineRightAligned(StreamWriter streamWriter, string titleStr, string valueStr)
        {
            streamWriter.WriteLine("<tr>");
            streamWriter.WriteLine(
                string.Format("<td width=250px><strong>{0}</strong></td><td ALIGN =RIGHT>{1}</td>",
                    string.IsNullOrEmpty(titleStr) ? "&nbsp" : titleStr,
                    string.IsNullOrEmpty(valueStr) ? "&nbsp" : valueStr));
            streamWriter.WriteLine("</tr>");
        }

        /// <summary>
        /// Asks the order SDK for a native barcode handle for the order number. A zero handle means
        /// no barcode and a null return. Otherwise the handle's metafile is rendered to a bitmap
        /// and both native objects are released.
        /// </summary>
        private Image CreateBarcodeImage()
        {
            Image barcodeImage = null;

            IntPtr bCodeMeta = OrderReportMaker.CreateBarCodeHandle(m_albumOrderData.OrderData.Number);
            if (bCodeMeta != IntPtr.Zero)
            {
                Metafile metaFile = new Metafile(Barcode.GetBarCodeMetaHandle(bCodeMeta, IntPtr.Zero), new WmfPlaceableFileHeader());
                // Stretches to double width at the same height, e.g. a 150x87 metafile becomes a
                // 300x87 image.
                barcodeImage = metaFile.GetThumbnailImage(metaFile.Width * 2, metaFile.Height, new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
                metaFile.Dispose();
                Barcode.DeleteBarCodeHandle(bCodeMeta);
            }
            return barcodeImage;
        }

        /// <summary>
        /// Barcode file name, written into the report folder and referenced by that bare name in
        /// the img tag.
        /// </summary>
        public static string ORDER_ID_BARCODE_FILE = "OrderIdBarcode.jpg";
        private void WriteBarcode(StreamWriter streamWriter)
        {
            // The barcode is saved beside the report file and disposed even if saving throws. A
            // save error propagates to CreatReport's barcode catch, so no img tag is written.
            Image barcodeImage = CreateBarcodeImage();
            string barcodeImageFileName = Path.Combine(Path.GetDirectoryName(m_albumReportFileName), ORDER_ID_BARCODE_FILE);
            bool fileBarcodeExists = false;
            if (barcodeImage != null)
            {
                try
                {
                    barcodeImage.Save(barcodeImageFileName, ImageFormat.Jpeg);
                    fileBarcodeExists = true;
                }
                finally
                {
                    barcodeImage.Dispose();
                }
            }
            else
            {
                // When no new image could be made, a barcode file left in the folder by an earlier
                // run is still referenced.
                if (File.Exists(barcodeImageFileName))
                    fileBarcodeExists = true;
            }
            if (fileBarcodeExists)
            {
                
                // The relative src resolves against the HTML file's own folder. The display size
                // is fixed at 298x87 pixels whatever the saved image size.
                streamWriter.Write(string.Format("<IMG SRC = \"{0}\" WIDTH ={1}px HEIGHT ={2}px >", 
                    ORDER_ID_BARCODE_FILE, 298, 87));

            }

        }

        /// <summary>
        /// Customer view of prices. With PriceData present it writes a full breakdown; without it,
        /// only the discount and the order total. Both branches end with the payment rows.
        /// </summary>
        private void WriteCustomerPrice(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(string.Format("<table width=\"400px\" class=\"style4\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\" dir=\"{0}\" >", m_dir));
            streamWriter.WriteLine("<caption align=\"top\" class=\"style1\">");
            streamWriter.WriteLine(ApplicationTexts.Global.Text(10544));
            streamWriter.WriteLine("</caption>");

            if (m_albumOrderData.PriceData != null)
            {
                // Text 53752 is a format string that receives the middle page count in {0}.
                AddTableLineRightAligned(streamWriter, string.Format(ApplicationTexts.Global.Text(53752), AlbumOrderData.CalcMiddlePagesNumber(m_albumOrderData, m_albumTypeData)), 
                    CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.AlbumBlockPrice, m_currency));
                AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53753), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.CoverPrice, m_currency));
                if (m_displayFinishing)
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(50112), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.FinishingPrice, m_currency));
                if (m_displayColorCorrection)
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10537), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.ColorCorrectionPrice, m_currency));
                AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53754), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.AlbumPrice, m_currency));
                // The CD row appears whenever CDOutput is nonzero.
                if (m_albumOrderData.OrderData.CDOutput != 0)
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53760), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.CdPrice, m_currency));
                if (m_albumOrderData.Coupon != null)
                {
                    // With a coupon, the undiscounted order price comes first, then the discount
                    // in the highlighted format row.
                    AddTableLineRightAligned(streamWriter, string.Format(ApplicationTexts.Global.Text(61624), m_albumOrderData.OrderData.Copies), 
                        CultureSupport.GetPriceWithCurrency(m_albumOrderData.Coupon.OrderPriceWithoutDiscount, m_currency));
                    streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(40014), 
                        CultureSupport.GetPriceWithCurrency(m_albumOrderData.Coupon.OrderDiscount, m_currency)));
                }
				// Order price row, its label formatted with the number of copies.
				AddTableLineRightAligned(streamWriter, string.Format(ApplicationTexts.Global.Text(53761), m_albumOrderData.OrderData.Copies), 
                    CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.OrderPrice, m_currency));		
                if (m_displayTaxes)
                {
                    // A header row with a blank value, then one encoded tax name and amount per
                    // entry in PriceData.Taxes.
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53756), "&nbsp");
                    for (int taxIndex = 0; taxIndex < m_albumOrderData.PriceData.Taxes.Count; taxIndex++)
                        AddTableLineRightAligned(streamWriter, WebUtility.HtmlEncode(m_albumOrderData.PriceData.Taxes[taxIndex].Tax), 
                            CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.Taxes[taxIndex].Price, m_currency));
                }
                if (m_displayShipmentPrice)
                {
                    // Shipment display adds the price including taxes and the shipment cost before
                    // the total.
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53757), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.OrderPriceIncludingTaxes, m_currency));
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53758), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.ShipmentPrice, m_currency));
                }
                AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53759), CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.TotalPrice, m_currency));
            }
            else
            {
                if (m_albumOrderData.Coupon != null)
                {
                    streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(40014), 
                        CultureSupport.GetPriceWithCurrency(m_albumOrderData.Coupon.OrderDiscount, m_currency)));
                }
                // Without PriceData the total comes from OrderData.TotalPrice instead.
                AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53759), CultureSupport.GetPriceWithCurrency(m_albumOrderData.OrderData.TotalPrice, m_currency));
            }
            // Payment rows are written unless the status is NotPayed. Online, Phone and Ftp each
            // add a method row, and Online also adds the confirmation number. Any other payment
            // type adds no method row.
            if (m_albumOrderData.WasPaid != PaymentStatusTypes.NotPayed)
            {
                if (m_albumOrderData.PaymentType == PaymentTypes.Online)
                {
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(10552));
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10553), WebUtility.HtmlEncode(m_albumOrderData.PayConfirmNumber));
                }
                else if (m_albumOrderData.PaymentType == PaymentTypes.Phone)
                {
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(382));
                }
                else if (m_albumOrderData.PaymentType == PaymentTypes.Ftp)
                {
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(391));
                }
                if (m_albumOrderData.PriceData != null)
                {
                    // Amounts at or below 0.001 count as zero, e.g. 0.0004 hides the row.
                    // PriceData.PaidAmount is preferred, and PayedAmmount is used only when it is
                    // not above that threshold.
                    if (m_albumOrderData.PriceData.PaidAmount > 0.001)
                    {
                        if (m_albumOrderData.Coupon != null)
                        {
                            if (m_albumOrderData.Coupon.OrderDiscount > 0.001)
                            {
                                streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(40014), 
                                    CultureSupport.GetPriceWithCurrency(m_albumOrderData.Coupon.OrderDiscount, m_currency)));
                            }
                        }
                        streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(53762), 
                            CultureSupport.GetPriceWithCurrency(m_albumOrderData.PriceData.PaidAmount, m_currency)));
                    }
                    else
                    {
                        if (m_albumOrderData.PayedAmmount > 0.001)
                            {
                                streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(53762), 
                                    CultureSupport.GetPriceWithCurrency(m_albumOrderData.PayedAmmount, m_currency)));
                            }
                    }

                }
                else
                {
                    if (m_albumOrderData.PayedAmmount > 0.001)
                    {
                        streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(53762), 
                            CultureSupport.GetPriceWithCurrency(m_albumOrderData.PayedAmmount, m_currency)));
                    }
                }
                
            }
            streamWriter.WriteLine("</table>");
        }

        /// <summary>
        /// Lab view of prices. The whole table is skipped unless the total or the paid amount
        /// exceeds 0.001, e.g. both 0 write nothing after the section rule. The total row itself
        /// also needs a total above 0.001.
        /// </summary>
        private void WriteLabPrice(StreamWriter streamWriter)
        {
            if (m_albumOrderData.OrderData.TotalPrice > 0.001 || m_albumOrderData.PayedAmmount > 0.001)
            {
                streamWriter.WriteLine(string.Format("<table width=\"400px\" class=\"style4\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\" dir=\"{0}\" >", m_dir));
                streamWriter.WriteLine("<caption align=\"top\" class=\"style1\">");
                streamWriter.WriteLine(ApplicationTexts.Global.Text(10544));
                streamWriter.WriteLine("</caption>");

                if (m_albumOrderData.OrderData.TotalPrice > 0.001)
                    AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(53759), 
                        CultureSupport.GetPriceWithCurrency(m_albumOrderData.OrderData.TotalPrice, m_currency));
                if (m_albumOrderData.WasPaid != PaymentStatusTypes.NotPayed)
                {
                    if (m_albumOrderData.PaymentType == PaymentTypes.Online)
                    {
                        AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(10552));
                        AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10553), WebUtility.HtmlEncode(m_albumOrderData.PayConfirmNumber));
                    }
                    else if (m_albumOrderData.PaymentType == PaymentTypes.Phone)
                    {
                        AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(382));
                    }
                    else if (m_albumOrderData.PaymentType == PaymentTypes.Ftp)
                    {
                        AddTableLineRightAligned(streamWriter, ApplicationTexts.Global.Text(10551), ApplicationTexts.Global.Text(391));
                    }
                    if (m_albumOrderData.PayedAmmount > 0.001)
                        streamWriter.WriteLine(string.Format(format, ApplicationTexts.Global.Text(53762), 
                            CultureSupport.GetPriceWithCurrency(m_albumOrderData.PayedAmmount, m_currency)));
                }
                streamWriter.WriteLine("</table>");
            }
        }

        /// <summary>
        /// Adds customer rows into the open order table: name, optional birth date, number,
        /// database-looked-up company and group, address, phones and email. A null customer adds
        /// nothing.
        /// </summary>
        private void WriteCustomerData(StreamWriter streamWriter)
        {
            if (m_customerData != null)
            {
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(10508), WebUtility.HtmlEncode((m_customerData.Titel + " " + m_customerData.NameDisplay()).Trim()));
                // DateTime.MinValue marks an unset birth date. The "dd MMM yyyy" format uses the
                // current culture's month abbreviations.
                if (m_customerData.BirthDate != DateTime.MinValue)
                {
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(53037), m_customerData.BirthDate.ToString("dd MMM yyyy"));
                }
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(10509), WebUtility.HtmlEncode(m_customerData.Number));
                string customerGroupStr, customerStr;
                // Each lookup uses a new DBContact on the shared connection, keyed by customer
                // number. Empty results add no row.
                if (m_connection != null)
                {
                    customerStr = new DBContact(m_connection).ReadCustomerCompanyName(m_customerData.Number);
                    if (!string.IsNullOrEmpty(customerStr))
                    {
                        AddTableLine(streamWriter, ApplicationTexts.Global.Text(372), WebUtility.HtmlEncode(customerStr));
                    }
                    customerGroupStr = new DBContact(m_connection).ReadCustomerGroupName(m_customerData.Number);
                    if (!string.IsNullOrEmpty(customerGroupStr))
                    {
                        AddTableLine(streamWriter, ApplicationTexts.Global.Text(4555), WebUtility.HtmlEncode(customerGroupStr));
                    }
                }
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(10510), GetAddressString(m_customerData));
                // Phone and cellular are encoded before being joined with <br>, so the tag
                // survives while the numbers are escaped.
                string phoneStr = WebUtility.HtmlEncode(m_customerData.Phone);
                if (!string.IsNullOrEmpty(m_customerData.Cellular))
                {
                    if (!string.IsNullOrEmpty(phoneStr)) phoneStr += "<br>";
                    phoneStr += WebUtility.HtmlEncode(m_customerData.Cellular);
                }
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(10511), phoneStr);
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(385), WebUtility.HtmlEncode(m_customerData.Email));

            }
        }

        /// <summary>
        /// Formats an SDK pickup point as &lt;br&gt;-separated lines. The name always comes first;
        /// phones, fax, email, address and comment follow only when present, and the copy count
        /// comes last.
        /// </summary>
        private string GetOrderSdkPickupPointDetails(OrderRoutine_PickupPointData orderSdkPickupPointData)
        {
            string pickupPointStr = string.Empty;
            pickupPointStr = WebUtility.HtmlEncode(orderSdkPickupPointData.PickupPointName) + "<br>";
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Phone1))
                pickupPointStr += WebUtility.HtmlEncode(orderSdkPickupPointData.Phone1) + "<br>";
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Phone2))
                pickupPointStr += WebUtility.HtmlEncode(orderSdkPickupPointData.Phone2) + "<br>";
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Fax))
                pickupPointStr += (WebUtility.HtmlEncode(orderSdkPickupPointData.Fax) + "(" + ApplicationTexts.Global.Text(384) + ")<br>");
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Email))
                pickupPointStr += WebUtility.HtmlEncode(orderSdkPickupPointData.Email) + "<br>";
            // Same composition as GetAddressString, but Neighborhood takes the place of
            // StreetNumber, and the text is encoded once when appended.
            string addressStr = string.Empty;
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Street))
            {
                addressStr = (orderSdkPickupPointData.Street + " " + orderSdkPickupPointData.Neighborhood).Trim();
            }
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.City))
            {
                if (!string.IsNullOrEmpty(addressStr)) addressStr += ", ";
                addressStr += orderSdkPickupPointData.City.Trim();
                if (!string.IsNullOrEmpty(orderSdkPickupPointData.State) || !string.IsNullOrEmpty(orderSdkPickupPointData.ZipCode))
                {
                    if (!string.IsNullOrEmpty(addressStr)) addressStr += ", ";
                    addressStr += (orderSdkPickupPointData.State + " " + orderSdkPickupPointData.ZipCode).Trim();
                }
            }
            if (!string.IsNullOrEmpty(addressStr)) pickupPointStr += WebUtility.HtmlEncode(addressStr) + "<br>";
            if (!string.IsNullOrEmpty(orderSdkPickupPointData.Comment))
                pickupPointStr += WebUtility.HtmlEncode(orderSdkPickupPointData.Comment) + "<br>";
            // The copy count line has no trailing <br>, so the table cell ends on it.
            pickupPointStr += orderSdkPickupPointData.CopiesCount.ToString() + " " + ApplicationTexts.Global.Text(1502);
            return pickupPointStr;
        }

        /// <summary>
        /// Fallback format: one encoded "name - value" line per item, then the copy count.
        /// </summary>
        private string GetSelfPickupPointDataDetails(SelfPickupPointData pickupPointData)
        {
            string pickupPointStr = string.Empty;
            for (int i = 0; i < pickupPointData.Items.Count; i++)
            {
                pickupPointStr += string.Format("{0} - {1}<br>", WebUtility.HtmlEncode(pickupPointData.Items[i].Name), WebUtility.HtmlEncode(pickupPointData.Items[i].Value));
            }
            pickupPointStr += pickupPointData.Copies.ToString() + " " + ApplicationTexts.Global.Text(1502);
            return pickupPointStr;
        }

        /// <summary>
        /// Prefers the SDK representation when the point converts to one, and otherwise lists the
        /// point's raw items.
        /// </summary>
        private string GetPickupPointsDetails(SelfPickupPointData pickupPointData)
        {
            OrderRoutine_PickupPointData orderSdkPickupPointData = null;
            if ((orderSdkPickupPointData = SelfPickupPointData.CreateOrderRoutine_PickupPointData(pickupPointData)) != null)
            { 
               return GetOrderSdkPickupPointDetails(orderSdkPickupPointData);
            }
            else
            {
                return  GetSelfPickupPointDataDetails(pickupPointData);
            }
        }
        
        /// <summary>
        /// Writes the order table: description, optional customer block, copies, FTP upload yes/no,
        /// one row per shipped customer, and one row per pickup point when pickup is set.
        /// </summary>
        private void WriteOrderDetalis(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(string.Format("<table width=\"600px\" class=\"style4\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\" dir=\"{0}\" >", m_dir));
            streamWriter.WriteLine("<caption align=\"top\" class=\"style1\">");
            streamWriter.WriteLine(ApplicationTexts.Global.Text(10501));
            streamWriter.WriteLine("</caption>");
            AddTableLine(streamWriter, ApplicationTexts.Global.Text(10507), WebUtility.HtmlEncode(m_albumOrderData.OrderData.Description));
            if (m_displayCustomer)
            {
                WriteCustomerData(streamWriter);
            }
            AddTableLine(streamWriter, ApplicationTexts.Global.Text(10539), m_albumOrderData.OrderData.Copies.ToString());

            AddTableLine(streamWriter, ApplicationTexts.Global.Text(55031),
                    ApplicationTexts.Global.Text(m_albumOrderData.UploadToFtp ? 55032 : 55033));
            if (m_albumOrderData.Shipment)
            {
                
                for (int customerIndex = 0; customerIndex < m_albumOrderData.ShippedCustomers.Count; customerIndex++)
                {
                    string shippedCustomerStr = string.Empty;
                    AlbumShippedCustomer shippedCustomer = m_albumOrderData.ShippedCustomers[customerIndex];
                    bool hasShippedCustomerDetails = false;
                    // The assignment records whether the customer has header details: a Shipment
                    // object, or else a non-empty ShipMethod. A customer with neither produces no
                    // row at all.
                    if (hasShippedCustomerDetails = (shippedCustomer.Shipment != null))
                    {
                        if (!string.IsNullOrEmpty(shippedCustomer.Shipment.GroupName))
                        {
                            shippedCustomerStr += WebUtility.HtmlEncode(shippedCustomer.Shipment.GroupName) + "<br>";
                        }
                        shippedCustomerStr += WebUtility.HtmlEncode(shippedCustomer.Shipment.Name) + "<br>";
                        shippedCustomerStr += "(" + WebUtility.HtmlEncode(shippedCustomer.Shipment.Kind) + ")<br>";
                        // The shipment price appears only when both prices and shipment prices are
                        // displayed.
                        if (m_displayPrices)
                        {
                            if (m_displayShipmentPrice)
                            {
                                shippedCustomerStr += string.Format("{0} {1}", 
                                    ApplicationTexts.Global.Text(61625), CultureSupport.GetPriceWithCurrency(shippedCustomer.Shipment.Price, m_currency)) + "<br>";
                            }
                        }
                    }
                    else
                    {
                        if (hasShippedCustomerDetails = !string.IsNullOrEmpty(shippedCustomer.ShipMethod))
                        {
                            shippedCustomerStr = WebUtility.HtmlEncode(shippedCustomer.ShipMethod) + "<br>";
                        }
                    }
                    if (hasShippedCustomerDetails)
                    {
                        // Name, phones, email and address are each appended only when non-empty.
                        // The copy count always closes the cell.
                        if (!string.IsNullOrEmpty((shippedCustomer.FirstName + " " + shippedCustomer.LastName).Trim())) shippedCustomerStr += WebUtility.HtmlEncode((shippedCustomer.FirstName + " " + shippedCustomer.LastName).Trim()) + "<br>";
                        if (!string.IsNullOrEmpty(shippedCustomer.Phone)) shippedCustomerStr += WebUtility.HtmlEncode(shippedCustomer.Phone) + "<br>";
                        if (!string.IsNullOrEmpty(shippedCustomer.Cellular)) shippedCustomerStr += WebUtility.HtmlEncode(shippedCustomer.Cellular) + "<br>";
                        if (!string.IsNullOrEmpty(shippedCustomer.Email)) shippedCustomerStr += WebUtility.HtmlEncode(shippedCustomer.Email) + "<br>";
                        string addressStr = GetAddressString(shippedCustomer);
                        if (!string.IsNullOrEmpty(addressStr)) shippedCustomerStr += addressStr + "<br>";
                        shippedCustomerStr += shippedCustomer.Copies.ToString() + " " + ApplicationTexts.Global.Text(1502);

                        AddTableLine(streamWriter, ApplicationTexts.Global.Text(10546), shippedCustomerStr);
                    }
                }
            }
            if (m_albumOrderData.Pickup)
            {
                // One row per pickup point, each formatted by GetPickupPointsDetails.
                for (int i = 0; i < m_albumOrderData.PickupPoints.Count; i++)
                {
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(10535), GetPickupPointsDetails(m_albumOrderData.PickupPoints[i]));
                }
            }
            streamWriter.WriteLine("</table>");
        }

        /// <summary>
        /// Writes the album table: cover fields, the price-file page rates, finishing, color
        /// correction, page count, CD copies, coupon and comment.
        /// </summary>
        private void  WriteAlbumDetails(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(string.Format("<table width=\"600px\" class=\"style4\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\" dir=\"{0}\" >", m_dir));
            streamWriter.WriteLine("<caption align=\"top\" class=\"style1\">");
            streamWriter.WriteLine(ApplicationTexts.Global.Text(10502));
            streamWriter.WriteLine("</caption>");

            // Cover rows are skipped only when the value equals the empty string.
            if (m_albumOrderData.CoverName != "") AddTableLine(streamWriter, ApplicationTexts.Global.Text(10512), WebUtility.HtmlEncode(m_albumOrderData.CoverName));
            if (m_albumOrderData.CoverMaterial != "") AddTableLine(streamWriter, ApplicationTexts.Global.Text(10513), WebUtility.HtmlEncode(m_albumOrderData.CoverMaterial));
            if (m_albumOrderData.CoverColor != "") AddTableLine(streamWriter, ApplicationTexts.Global.Text(10514), WebUtility.HtmlEncode(m_albumOrderData.CoverColor)); 

            AlbumPriceData albumPriceData = null;

            if (m_customerData != null)
            {
                // Page rates come from the price file by album type name and customer number. They
                // are shown only when a customer is set and the lookup returns data.
                if ((albumPriceData= OrderPriceData.GetAlbumPriceData(m_priceFile, m_albumTypeData.Name, m_customerData.Number)) != null)
                {
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(10444),                       
                        CultureSupport.GetPriceWithCurrency(albumPriceData.BasicPrice, m_currency) + " " + ApplicationTexts.Global.Text(10446) + " " +
                        albumPriceData.BasicPageCount.ToString() + " " + ApplicationTexts.Global.Text(10447));

                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(10445),
                        CultureSupport.GetPriceWithCurrency(albumPriceData.AddPrice, m_currency) + " " + ApplicationTexts.Global.Text(10446) + " " +
                        albumPriceData.AddPageCount.ToString() + " " + ApplicationTexts.Global.Text(10448));
                }
            }
            if (m_displayFinishing)
            {
                // A non-null, non-empty Finishings list is used. Otherwise the single Finishing
                // string fills the row.
                if (m_albumOrderData.Finishings!=null ? m_albumOrderData.Finishings.Count>0 : false)
                {
                    string finishingStr = string.Empty;
                    foreach (TelbeLia.FinishingLogics.FinishingEx finishing in m_albumOrderData.Finishings)
                    {
                        // Finishings without methods contribute nothing to the cell.
                        if (finishing.Methods.Count > 0)
                        {
                            finishingStr += WebUtility.HtmlEncode(finishing.Name) + "<br>";
                            finishingStr += "(" + WebUtility.HtmlEncode(finishing.Kind) + ")<br>";
                            foreach (TelbeLia.FinishingLogics.MethodEx method in finishing.Methods)
                            {
                                finishingStr += "&nbsp";
                                // A method's price is shown only when prices are displayed and the
                                // method is not free of charge.
                                if (m_displayPrices ? !method.FreeOfCharge : false)
                                {
                                    finishingStr += string.Format("{0}, {1} {2}",
                                        WebUtility.HtmlEncode(method.Name), ApplicationTexts.Global.Text(61625), CultureSupport.GetPriceWithCurrency(method.Price, m_currency));
                                }
                                else
                                {
                                    finishingStr += WebUtility.HtmlEncode(method.Name);
                                }
                                finishingStr += "<br>";
                            }
                            finishingStr += "<br>";
                        }
                    }
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(10516), finishingStr);

                }
                else
                {
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(10516), WebUtility.HtmlEncode(m_albumOrderData.Finishing));
                }

            }
            if (m_displayColorCorrection)
            {
                string colorCorrectionStr = string.Empty;
                // Auto and Pro map to their own texts. Any other value leaves the string empty, so
                // the cell shows &nbsp.
                if (m_albumOrderData.OrderData.RequestColorCorrect == ColorCorrectTypes.Auto)
                    colorCorrectionStr = ApplicationTexts.Global.Text(491);
                else if (m_albumOrderData.OrderData.RequestColorCorrect == ColorCorrectTypes.Pro)
                    colorCorrectionStr = ApplicationTexts.Global.Text(492);
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(10537), colorCorrectionStr);
            }


            // Middle page count as computed by AlbumOrderData for this order and album type.
            AddTableLine(streamWriter, ApplicationTexts.Global.Text(10540),
              AlbumOrderData.CalcMiddlePagesNumber(m_albumOrderData, m_albumTypeData).ToString());

            if (m_albumOrderData.OrderData.CDOutput > 0)
                AddTableLine(streamWriter, ApplicationTexts.Global.Text(53760), m_albumOrderData.OrderData.CDOutput + " " + (m_albumOrderData.OrderData.CDOutput > 1 ? ApplicationTexts.Global.Text(1502) : string.Empty)); 

            if (m_albumOrderData.Coupon != null)
            {
                // Code, kind, and name with description are added only when present. The row is
                // written only if at least one of them produced text.
                string couponDetails = string.Empty;
                if (!string.IsNullOrEmpty(m_albumOrderData.Coupon.Code))
                {
                    couponDetails += ApplicationTexts.Global.Text(61627)+":<br>"+WebUtility.HtmlEncode(m_albumOrderData.Coupon.Code)+"<br>";
                }
                if (!string.IsNullOrEmpty( m_albumOrderData.Coupon.Kind)) 
                {
                  couponDetails +=  "(" + WebUtility.HtmlEncode(m_albumOrderData.Coupon.Kind) + ")<br>";
                }
                if (!string.IsNullOrEmpty(m_albumOrderData.Coupon.Name))
                {
                    string couponNameStr = WebUtility.HtmlEncode(m_albumOrderData.Coupon.Name);
                    if (!string.IsNullOrEmpty(m_albumOrderData.Coupon.Description))
                    {
                        couponNameStr += "<br>"+WebUtility.HtmlEncode(m_albumOrderData.Coupon.Description);
                    }
                    couponDetails += "<br>" + ApplicationTexts.Global.Text(61628) + ":<br>" + couponNameStr;
                }
                if (!string.IsNullOrEmpty(couponDetails))
                {
                    AddTableLine(streamWriter, ApplicationTexts.Global.Text(61657), couponDetails);
                }
            }
           
            // The comment row is always written, and shows &nbsp when the comment is empty.
            AddTableLine(streamWriter, ApplicationTexts.Global.Text(10518), WebUtility.HtmlEncode(m_albumOrderData.OrderData.Comment));
            streamWriter.WriteLine("</table>");
        }

        public string GetRelativeSamplePath(int index)
        {
            // Relative path of a page's sample, e.g. a page named "P01" gives
            // ".\P01\SampleImage.jpg" on Windows, resolved against the report's folder.
            return Path.Combine(".", Path.Combine((m_albumOrderData.Pages[index] as AlbumOrderData.AlbumPage).Name, "SampleImage.jpg"));
        }

        /// <summary>
        /// Chooses the thumbnail source for a page. Cover pages use the external cover picture when
        /// cover color and material are both set and cover data is found. All other pages use the
        /// page's relative sample path.
        /// </summary>
        private string GetSamplePath(int index)
        {
            string finalSamplePath = string.Empty;

            // handle cover file path
            bool useCoverFile = false;
            AlbumCoverData albumCoverData = null;
            if (useCoverFile = (!string.IsNullOrEmpty(m_albumOrderData.CoverColor) && !string.IsNullOrEmpty(m_albumOrderData.CoverMaterial)))
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[index];
                // Only SpreadCover and SpiralCover pages can use the cover picture.
                if (useCoverFile = (page.PageType == AlbumPageType.SpreadCover || page.PageType == AlbumPageType.SpiralCover))
                {
                    useCoverFile = ((albumCoverData = AlbumOrderData.GetExternalAlbumCoverData(m_albumOrderData,m_albumTypeData)) != null);
                }
            }
            if (useCoverFile)
            {
                // The comparison ignores case, so "defaultalbum.JPG" also resolves to the
                // resources folder. Any other name is looked up under the album types folder and
                // album type name.
                if (String.Compare(albumCoverData.PictureFileName, "DefaultAlbum.jpg", true, CultureInfo.InvariantCulture) == 0)
                    finalSamplePath = Path.Combine(m_resourcesFolder, "DefaultAlbum.jpg");
                else
                    finalSamplePath =Path.Combine(Path.Combine(m_albumTypesBaseFolder, m_albumTypeData.Name), albumCoverData.PictureFileName);
            }
            else
            {
                if (string.IsNullOrEmpty(finalSamplePath = GetRelativeSamplePath(index))) finalSamplePath = Path.Combine(m_resourcesFolder, "DefaultAlbum.jpg");                
            }

          return finalSamplePath; 

        }


        /// <summary>
        /// Writes a thumbnail table under the page-count caption. Each cell shows a page sample and
        /// the page name, and numPicPerRow cells fill a row.
        /// </summary>
        private void Preview( StreamWriter streamWriter, int numPicPerRow)
        {
            streamWriter.WriteLine("<table class=\"style4\" border=1 align=center");
            streamWriter.Write(" border=\"0\" cellpadding=\"0\" cellspacing=\"0\" dir=" + m_dir + ">");
            streamWriter.WriteLine("<caption ");
            streamWriter.Write("align=\"top\" class=\"style1\">" + ApplicationTexts.Global.Text(10540) + "</caption>");
            for (int i = 0; i < m_albumOrderData.Pages.Count; i++)
            {
                streamWriter.WriteLine("<TR>");
                for (int j = 0; j < numPicPerRow; j++)
                {
                    // The flat page index for row i and column j. For example, with 4 per row, row
                    // 2 column 1 is page 9; the break ends a row once the index passes the last
                    // page.
                    int pageIndex = i * numPicPerRow + j;
                    if (pageIndex >= m_albumOrderData.Pages.Count)
                    {
                        break;
                    }                    
                    // Both the image path and the page name are HTML-encoded before being placed
                    // in the markup.
                    streamWriter.WriteLine("<TD width=150 align=center><IMG src=\"" + WebUtility.HtmlEncode(GetSamplePath(pageIndex)) + "\"");
                    streamWriter.WriteLine("width=120 border=1><br>" + WebUtility.HtmlEncode(AlbumOrderData.GetAlbumPageName(m_albumOrderData, m_albumTypeData, pageIndex)) + "</TD>");
                }
                streamWriter.WriteLine("</TR>");
            }
            streamWriter.WriteLine("</table>");
        }
    }
}
