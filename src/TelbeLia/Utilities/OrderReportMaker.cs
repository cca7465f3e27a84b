/*
 * Builds a printable HTML order report for a photo order and writes it to the given file, with a
 * GIF barcode of the order number saved next to it. CreateReport opens one writer and passes it
 * through a fixed sequence of Write methods, so the order of those calls is the order of sections
 * in the page. The barcode image comes from the native Barcode wrapper, whose handle is created,
 * rendered into a metafile, scaled into a bitmap and freed. The closing quantities table groups
 * every order item by output type, size or template name, and paper, then prices each group
 * through PricesFile. The _smallSize flag, set per CreateReport call, switches every font size to
 * a smaller set for screen viewing.
 */
using System;
using TelbeLia.Objects;
using TelbeLia.Files;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using TelbeLia.Controls;

namespace TelbeLia.Utilities
{
	public class OrderReportMaker
	{
		/// <summary>
		/// One row of the quantities summary: a distinct combination of output type, display name
		/// and paper, with the number of copies summed over all matching order items and the unit
		/// price found for the first of them.
		/// </summary>
		private class Quantities
		{
			private OutputTypes m_outputType;
			private string		m_name;
			private PaperSurfaces m_paper;
			private int		  m_pictures;
			private double		  m_price;
			public Quantities()
			{
				m_name = "";
				m_pictures = 0;
				m_price = 0.0;
			}
			public OutputTypes OutputType
			{
				set{m_outputType = value;}
				get{return m_outputType;}
			}
			public string Name
			{
				set{m_name = value;}
				get{return m_name;}
			}
			public PaperSurfaces Paper
			{
				set{m_paper = value;}
				get{return m_paper;}
			}
			public int Pictures
			{
				set{m_pictures = value;}
				get{return m_pictures;}
			}
			public double Price
			{
				set{m_price = value;}
				get{return m_price;}
			}								
		}

		#region Members
		
		//print barcode defines and variables
		public static short BarcodeNarrowWidth = 10;	//width in one tenth mills
		/// <summary>
		/// These barcode settings are static, so a change affects every barcode created afterwards
		/// by any instance, including direct callers of CreateBarCodeHandle.
		/// </summary>
		public static float BarcodeRatio = 3;			//wide bar:narow bar ratio
		public static Barcode.ENUMBARSYMBOL		BarcodeSymbol		= Barcode.ENUMBARSYMBOL.BAR128;		//barcode symbol type BAR128, BAR39, BAR93, BARI25, BARCODABAR, EAN8, EAN13, POSTNET, FIM, AUPCE0, UPCE0, UPCA, RMDNS, MSI, PLESSEY, CODE11, AUPCE2, SUPPLEMENTAL, UPCSHIP
		public static Barcode.ENUM128STARTTYPE 	Barcode128StartType = Barcode.ENUM128STARTTYPE.CODE128STARTA;	//start type for bar128
		public static short 					BarcodeHeight		= 600;		//px, bars height, in one barcodeMill
		public static Barcode.ENUMBARBORDERSTYLE BarcodeBorder		= Barcode.ENUMBARBORDERSTYLE.SSOLIDLINES;	//style of the border
		/// <summary>
		/// List of OutputSetData; it is read only when DisplayUnit is Inch, to translate cm size
		/// labels into inch labels, so it must be set before reporting in inch mode.
		/// </summary>
		protected ArrayList m_outputsets = null;
		/// <summary>
		/// Decides whether picture sizes in the quantities table are shown by their cm label as
		/// stored or by the matching inch label from OutputSets.
		/// </summary>
		protected UnitTypes m_displayUnit = UnitTypes.Cm;
		/// <summary>
		/// Set at the start of each CreateReport call; every Write method reads it to choose the
		/// smaller of its two font sizes.
		/// </summary>
		private bool _smallSize = false;

		#endregion Members
		
		#region Properties
		public ArrayList OutputSets
		{
			set{m_outputsets=value;}
			get{return m_outputsets;}
		}
		public UnitTypes DisplayUnit
		{
			set{m_displayUnit=value;}
			get{return m_displayUnit;}
		}
		#endregion Properties		

		#region Constructors
		public OrderReportMaker()
		{}
		#endregion Constructors

        #region Public Methods

        // Converts a Color value to an RGB DWORD compatible with the Win32 API.
        //
        private static uint Color2RGB(Color color)
        {
            // Packs the channels as 0x00BBGGRR, red in the low byte. Example: R=1, G=2, B=3 gives
            // 1 | 2<<8 | 3<<16 = 0x030201 = 197121; White gives 0x00FFFFFF and Black gives 0.
            return ((uint)(((byte)(color.R) | 
                ((ushort)((byte)(color.G)) << 8)) | 
                (((uint)(byte)color.B) << 16)));
        }

        // Created for GetThumbnailImage method.
        private static bool ThumbnailCallback()
        {
            // Passed as the abort delegate that GetThumbnailImage requires; returning false never
            // asks for the scaling to stop.
            return false;
        }

        // Encodes plain text for output into the HTML report.
        private static string HtmlText(string text)
        {
            // All text taken from order or contact data goes through this before it reaches the
            // HTML, so characters such as < and & appear as text rather than markup.
            return System.Net.WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// Text from ApplicationTexts and enum names are written as they are, without encoding;
        /// only order and contact values pass through HtmlText.
        /// </summary>
        public void CreateReport( string fileName, ClientOrderData orderData, ArrayList orderFolders,
								  ContactData photoLab, ContactData company, ContactData customer, 
								  PricesFile prices, bool showPrices, string currency, bool screenSize )
		{
			// Must be set before any Write call, since all of them read the flag while formatting.
			_smallSize = screenSize;
			// Overwrites any existing file (append is false) and writes UTF-16 text.
			StreamWriter writer = new StreamWriter(fileName, false, System.Text.Encoding.Unicode );
			// The call order below is the section order of the page: header, barcode, date, title,
			// contact table, instructions, per-folder file tables, quantities summary, closing
			// tags.
			try
			{
				WriteHTMLHeader( fileName, writer );
				// Also writes a .gif file beside the report; a failure there is swallowed inside
				// WriteBarcode and the report continues without the image.
				WriteBarcode( orderData.OrderDataObject, fileName, writer );
				WriteDate( DateTime.Now, writer );
				WriteHeader( orderData.OrderDataObject.Number, writer );
				WriteHeaderTable( photoLab, company, customer, writer );
				WriteSpecialInstructions( orderData.OrderDataObject, prices, currency, writer );
				WriteFileDataTables( orderFolders, writer );
				WriteQuantitiesTable( orderFolders, prices, company, showPrices, currency, writer );
				WriteHTMLEnd(writer);
			}
			finally
			{
				// Runs even when a section throws, so the file is closed but may hold only part of
				// the HTML.
				writer.Close();
			}
		}

		#endregion Public Methods

		#region Private Methods
		/// <summary>
		/// Fills a BARCODEINFO from the static settings above and asks the native library to build
		/// the barcode; the caller treats IntPtr.Zero as failure and must release a non-zero handle
		/// with DeleteBarCodeHandle.
		/// </summary>
		public static IntPtr CreateBarCodeHandle( string text ) 
		{
			IntPtr h_barcode = IntPtr.Zero; 
            Barcode.BARCODEINFO barcodeInfo = new Barcode.BARCODEINFO();
			//pre-define all the barcdoe properties that we want our barcode to have

			barcodeInfo.szMessage = text;  
			barcodeInfo.shNarrowWidth = OrderReportMaker.BarcodeNarrowWidth; 
			barcodeInfo.fRatio = OrderReportMaker.BarcodeRatio;  
			barcodeInfo.iOrient = Barcode.ENUMBARORIENTATION.DEGREE0; 
            barcodeInfo.clrBackground = OrderReportMaker.Color2RGB( Color.White ); 
            barcodeInfo.clrBar = OrderReportMaker.Color2RGB( Color.Black ); 
			barcodeInfo.iSymbol = OrderReportMaker.BarcodeSymbol;
			barcodeInfo.i128StartType = OrderReportMaker.Barcode128StartType; 
			barcodeInfo.shHeight = OrderReportMaker.BarcodeHeight; 
			barcodeInfo.pTopFontDesc = IntPtr.Zero; 
			barcodeInfo.pBottomFontDesc = IntPtr.Zero; 
			barcodeInfo.pMessageFontDesc = IntPtr.Zero; 
			barcodeInfo.iBorderStyle = OrderReportMaker.BarcodeBorder; 
			// The font description pointers are left as IntPtr.Zero, so no font data is passed
			// with the request.
			return Barcode.CreateBarCode(ref barcodeInfo); //create the barcode
		}

		private void DeleteBarCodeHandle( IntPtr h_barcode )
		{
			Barcode.DeleteBarCodeHandle( h_barcode ); 
		}
		/// <summary>
		/// Returns null when no barcode handle could be created, and WriteBarcode then skips the
		/// image entirely.
		/// </summary>
		private Image CreateOrderBarcodeImage( OrderData orderData )
		{
			Image BarcodeImage = null;
			IntPtr h_barcode = IntPtr.Zero;

			// The metafile is built from the barcode's metafile handle with a default placeable
			// header, then scaled to twice its width at the same height: a 150 x 60 metafile
			// becomes a 300 x 60 image.
			if( ( h_barcode = CreateBarCodeHandle(orderData.Number) ) != IntPtr.Zero ) 		
			{
				//draw the barcode in the memory and load to a metafile
				Metafile metafile = new Metafile(
					Barcode.GetBarCodeMetaHandle(
					h_barcode, //barcode handle
					IntPtr.Zero //DDBitmap handle, optional
					), 
					new WmfPlaceableFileHeader() 
					); 	
				//get picturebox's screen picture containing the barcode
				BarcodeImage = metafile.GetThumbnailImage(metafile.Width*2,metafile.Height,new Image.GetThumbnailImageAbort( ThumbnailCallback ),IntPtr.Zero);
				// The thumbnail is a separate image, so the metafile and the native handle can
				// both be released here while the returned image stays usable; the caller owns and
				// disposes it.
				metafile.Dispose(); //dispose the metafile
				DeleteBarCodeHandle( h_barcode ); //fress the memory
			}
			// Holds either the scaled barcode or null.
			return BarcodeImage;
		}

		/// <summary>
		/// The GIF is named after the report: for a report at dir/order.htm it is saved as
		/// dir/order.gif, and the IMG tag uses only the file name, so the page finds the image only
		/// while both files stay in the same directory.
		/// </summary>
		private void WriteBarcode(OrderData orderData, string fileName, StreamWriter writer)
		{
			// Any exception in creating, saving or writing the image is caught with nothing done,
			// so the report is written without a barcode section instead of failing.
			try
			{
				Image buff = null;
				if( ( buff = CreateOrderBarcodeImage(orderData) ) != null )
				{
					string path = System.IO.Path.GetDirectoryName(fileName)
						+ CrossPlatform.OsUtils.DirSepStr
						+ System.IO.Path.GetFileNameWithoutExtension(fileName)+".gif";

					buff.Save( path, ImageFormat.Gif );
					
					writer.WriteLine("");
					writer.WriteLine("<H2 ALIGN=left>");
					writer.Write("<IMG ");
					writer.Write("SRC = \""+System.IO.Path.GetFileName(path)+"\" ");
					writer.Write("HEIGHT = "+buff.Height.ToString()+" ");
					writer.Write("WIDTH = "+buff.Width.ToString()+" ");
					writer.Write(">");
					writer.WriteLine("</H2>");
					writer.WriteLine("");

					buff.Dispose();
				}
			}
			catch
			{}
		}

		private void WriteHTMLHeader( string title, StreamWriter writer )
		{
			writer.WriteLine("<HTML>");												//header start
			writer.WriteLine("<HEAD>");
			// The title is the full report file name passed in by CreateReport, encoded.
			writer.WriteLine("<TITLE> " + HtmlText(title) + " </TITLE>");						//title
			writer.WriteLine("</HEAD>");											//header end 
			writer.WriteLine("<BODY>");												//body start
		}
		private void WriteHTMLEnd( StreamWriter writer )
		{
			writer.WriteLine("</BODY>");											//body end
			writer.WriteLine("</HTML>");											//document end
		}

		private void WriteDate( DateTime date, StreamWriter writer )
		{
			writer.WriteLine("<H2 ALIGN=right>");
													
			// Font sizes come in pairs chosen by _smallSize: body text here is 2 when small and 3
			// otherwise.
			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ));
			
			// The timestamp uses DateTime.ToString with the current culture, so its format follows
			// the machine running the report.
			writer.WriteLine( ApplicationTexts.Global.Text(5100) + ": " + date.ToString() );
			
			writer.WriteLine("</FONT>");
			writer.WriteLine("</H2>");								
		}

		private void WriteHeader( string orderNumber, StreamWriter writer )
		{
			writer.WriteLine("<H1 ALIGN=center>");
											
			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 5 ));
			
			// The title line is the localized label followed by the encoded order number, in a
			// size 3 or 5 font.
			writer.WriteLine( ApplicationTexts.Global.Text(5101) + " " + HtmlText(orderNumber) );

			writer.WriteLine("</FONT>");
			writer.WriteLine("</H1>");								
		}

		/// <summary>
		/// Writes one header row of three localized labels, then one cell per contact in the same
		/// order: photo lab, company, customer.
		/// </summary>
		private void WriteHeaderTable(ContactData PhotoLab, ContactData Company, ContactData Customer, StreamWriter writer)
		{
			writer.WriteLine("<P>");												//define a paragraph
			writer.WriteLine("<TABLE BORDER=1 CELLSPACING=1 CELLPADDING=5 WIDTH=100%>"); //define a table

			writer.WriteLine("<TR>");													//define header row
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG>" + ApplicationTexts.Global.Text(5102) + "</STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG>" + ApplicationTexts.Global.Text(5103) + "</STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG>" + ApplicationTexts.Global.Text(5104) + "</STRONG></FONT></TD>");
			writer.WriteLine("</TR>");

			// Each call writes a single TD, so the three contact cells follow the header row in
			// the table.
			WriteContactDataCell( PhotoLab, writer );
			WriteContactDataCell( Company, writer );
			WriteContactDataCell( Customer, writer );

			writer.WriteLine("</P>");
			writer.WriteLine("</TABLE>");												//end table
		}

		/// <summary>
		/// Writes the shipment, CD, comment and colour correction lines, each with its price where
		/// one applies, and ends by opening the heading for the per-folder file tables that follow.
		/// </summary>
		private void WriteSpecialInstructions(OrderData orderData, PricesFile prices, string currency, StreamWriter writer)
		{
			writer.WriteLine("<BR>");

			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG>");
			
			writer.WriteLine( ApplicationTexts.Global.Text(5105) + ":" );
			
			writer.WriteLine("</STRONG></FONT>");													//reestablish font
			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ));

			writer.WriteLine("<BR>");
			
			string ship_type = orderData.ShipmentDetail;
			// The shipment price is looked up by the order's shipment text, and that same text is
			// shown beside the formatted price.
			double ship_price = prices.GetShipmentPrice(ship_type);

			writer.WriteLine( ApplicationTexts.Global.Text(5106) + ": <EM> " +
				HtmlText(ship_type) + " (" +
				CultureSupport.GetPriceWithCurrency(ship_price, currency) + ") </EM>" );
			
			writer.WriteLine("<BR>");
			// A CD line shows the CD price only when CDOutput is above zero; at zero or below it
			// shows the other text without a price.
			if( orderData.CDOutput > 0 )
			{
				writer.WriteLine( ApplicationTexts.Global.Text(5107) + ": <EM> " +
					ApplicationTexts.Global.Text(70) + " (" +
					CultureSupport.GetPriceWithCurrency(prices.CDPrice,currency) + ")  </EM>" );
			}
			else
				writer.WriteLine( ApplicationTexts.Global.Text(5107) + ": <EM> " + ApplicationTexts.Global.Text(71) + " </EM>" );

			writer.WriteLine("<BR>");
			writer.WriteLine( ApplicationTexts.Global.Text(5108) + ": <EM>" +	HtmlText(orderData.Comment) +	"</EM>" );

			writer.WriteLine("<BR>");

			double price = 0.0;
			string text = "";
			// None shows no price, Auto and Pro show their own price from the price file. Any
			// other value leaves the text empty and price 0.0, and the second check below then
			// still writes it with a formatted zero price.
			if( orderData.RequestColorCorrect == ColorCorrectTypes.None )
				text =  ApplicationTexts.Global.Text(490);
			else if( orderData.RequestColorCorrect == ColorCorrectTypes.Auto )
			{
				text = ApplicationTexts.Global.Text(491);
				price = prices.AutoColorCorrectPrice;
			}
			else if( orderData.RequestColorCorrect == ColorCorrectTypes.Pro )
			{
				text = ApplicationTexts.Global.Text(492);
				price = prices.ProColorCorrectPrice;
			}
			// Only None is written without a price in parentheses.
			if( orderData.RequestColorCorrect == ColorCorrectTypes.None )
				writer.WriteLine("<EM> " + text + "</EM>" );
			else
				writer.WriteLine("<EM> " + text + " (" +
					CultureSupport.GetPriceWithCurrency(price,currency) + ") </EM>" );  
																												
			writer.WriteLine("<BR>");
			
			writer.WriteLine("</FONT>");
			writer.WriteLine("<BR>");
			writer.WriteLine("<BR>");
			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG>");
			
			writer.WriteLine( ApplicationTexts.Global.Text(5109) );
			
			writer.WriteLine("</STRONG></FONT>");											
		}

		/// <summary>
		/// For each folder writes a heading and opens a table with WriteFileDataTableHeader, adds
		/// one row per order item of each file, then closes that table.
		/// </summary>
		private void WriteFileDataTables(ArrayList orderFolders, StreamWriter writer)
		{
			for( int i = 0; i < orderFolders.Count; i++ )
			{
				ClientOrderData.OrderFolder orderFolder = (ClientOrderData.OrderFolder)orderFolders[i];
				WriteFileDataTableHeader( orderFolder.m_folder, writer );

				for( int j = 0; j < orderFolder.m_orderFiles.Count; j++ )
				{
					ClientOrderData.OrderFile curFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[j];
					WriteFileDataTableRow( curFile, writer );					
				}

				// Closes the table opened by WriteFileDataTableHeader for this folder.
				writer.WriteLine("</TABLE>");										
			}
			writer.WriteLine("</TABLE>");											
		}

		/// <summary>
		/// The cell is left blank when Company, FirstName and LastName are all empty, even if
		/// middle name, address, phone or email are filled in.
		/// </summary>
		private void WriteContactDataCell(ContactData contact, StreamWriter writer)
		{
			writer.WriteLine("<TD ALIGN=left VALIGN=top>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) );//set font for the cell

			// Fields are compared to the empty string, so only a value of exactly "" counts as
			// absent here.
			if( ( contact.Company == "" ) &&
				( contact.FirstName == "" ) &&
				( contact.LastName == "" ) )
					
			{
				writer.WriteLine("&nbsp"); //empty cell

				writer.WriteLine("</FONT></TD>");//reestablish font
			}
			else		//write contact data
			{
				writer.WriteLine("<STRONG>");		

				if( contact.Company != "" )
					writer.WriteLine("<EM>" + HtmlText(contact.Company) + "</EM>" );

				// The break before the name is written only if at least one name part exists, so a
				// company without a person stays on one line.
				if( ( contact.FirstName != "" ) || ( contact.MiddleName != "" ) || ( contact.LastName != "" ) )
					writer.WriteLine("<BR>" );
				
				if( contact.FirstName != "" )
					writer.WriteLine( HtmlText(contact.FirstName) + " ");

				if( contact.MiddleName != "" )
					writer.WriteLine( HtmlText(contact.MiddleName) + " " );
				
				if( contact.LastName != "" )
					writer.WriteLine( HtmlText(contact.LastName) );

				writer.WriteLine("</STRONG>");		

				// The street is followed by a localized text and a comma, with the street number
				// after it only when that number is present.
				if( contact.Street!= "" )
				{
					writer.WriteLine("<BR>" + HtmlText(contact.Street) + " " + 
											ApplicationTexts.Global.Text(5110) + " ," );
					if( contact.StreetNumber != "" )
						writer.WriteLine(  HtmlText(contact.StreetNumber) ); 
				}
				
				if( contact.City != "" )
					writer.WriteLine("<BR>" + HtmlText(contact.City) );

				// Zip, state and country share one line, each part followed by a comma when
				// present, and the line break is written only if at least one is set.
				if( ( contact.ZipCode != "" ) || ( contact.State != "" ) || ( contact.Country != "" ) )
					writer.WriteLine("<BR>");
				
				if( contact.ZipCode != "" )
					writer.WriteLine( HtmlText(contact.ZipCode) + " ,");

				if( contact.State != "" )
					writer.WriteLine( HtmlText(contact.State) + " ,");

				if( contact.Country != "" )
					writer.WriteLine(HtmlText(contact.Country));


				if( contact.Phone != "" )
					writer.WriteLine("<BR> Phone: " + HtmlText(contact.Phone));

				if( contact.Cellular != "" )
					writer.WriteLine("<BR> Cellular: " + HtmlText(contact.Cellular) );


				if( contact.Fax != "" )
					writer.WriteLine("<BR> Fax: " + HtmlText(contact.Fax));

				if( contact.Email != "" )
					writer.WriteLine("<BR> Email: <A href='mailto:" + HtmlText(contact.Email) + "'>" 
						+ HtmlText(contact.Email) + "</A>" );

				writer.WriteLine("</FONT></TD>");
			}
		}
		
		/// <summary>
		/// Writes one table row per order item of the file, with eight cells matching the eight
		/// header columns of WriteFileDataTableHeader.
		/// </summary>
		private void WriteFileDataTableRow( ClientOrderData.OrderFile curFileData, StreamWriter writer )
		{
			// A file with an empty name writes no rows at all, even if it has order items.
			if( curFileData.Filename == "" )
				return;

			for( int it = 0; it < curFileData.OrderItems.Count; it++ )
			{
				ClientOrderData.OrderItem cur = (ClientOrderData.OrderItem)curFileData.OrderItems[it];
				writer.WriteLine("<TR>");								//define table row start 

				// Only the first item row shows the file name; later rows of the same file get a
				// blank cell, so the rows read as one group under that name.
				if( it == 0 )
					writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(curFileData.Filename) + "</FONT></TD>");
				else
					writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3> &nbsp </FONT></TD>");
				writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + cur.m_outputType.ToString() + "</FONT></TD>");
				// Picture outputs show their cm size label here, while other output types show
				// their template name; this cell is not converted to inch labels.
				writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(cur.m_outputType == OutputTypes.Pictures ? cur.m_cmDisplay : cur.m_templateName) + "</FONT></TD>");
				writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + cur.m_paperSurface.ToString() + "</FONT></TD>");
				writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + cur.m_copies.ToString() + "</FONT></TD>");
				if( curFileData.FrameName != "" )
					writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(curFileData.FrameName) + "</FONT></TD>");
				else
					writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3> &nbsp </FONT></TD>");

				// The effects cell starts with the AutoTrim value's text and appends each effect
				// after a comma, for example an AutoTrim text of True with effects Sepia and Blur
				// gives "True, Sepia, Blur".
				string str = curFileData.AutoTrim.ToString();
				for( int i = 0; i < curFileData.Effects.Count; i++ )
				{
					string buff = (string)curFileData.Effects[i];
					str += ", " + buff;
				}

				writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(str) + "</FONT></TD>");
				if( curFileData.Comment != "" )
					writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(curFileData.Comment) + "</FONT></TD>");
				else
					writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3> &nbsp </FONT></TD>");

				writer.WriteLine("</TR>");								//end of the table row
			}
		}

		/// <summary>
		/// Writes the folder heading and opens a table with its eight-column header row; the table
		/// is left open for the rows and closed by WriteFileDataTables.
		/// </summary>
		private void WriteFileDataTableHeader( string folder, StreamWriter writer )
		{
			writer.WriteLine("<BR>");
			writer.WriteLine("<BR>");

			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) );
			writer.WriteLine( ApplicationTexts.Global.Text(5111) + " - " + HtmlText(folder) );
			
			writer.WriteLine("</FONT>");

			// Full-width bordered table matching the one used for the contact header.
			writer.WriteLine("<TABLE BORDER=1 CELLSPACING=1 CELLPADDING=5 WIDTH=100%>");	//define a table

			writer.WriteLine("<TR>");													//define header row
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5112) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5113) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5114) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5115) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5116) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5117) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5118) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5119) + " </STRONG></FONT></TD>");
			writer.WriteLine("</TR>");
		}

		/// <summary>
		/// Collects all order items across every folder and file into Quantities rows and passes
		/// them to WriteQuantitiesTableRows; the company contact is the one whose Number selects
		/// the price group.
		/// </summary>
		private void WriteQuantitiesTable(ArrayList orderFolders, PricesFile prices, ContactData photographer, bool showPrices, string currency, StreamWriter writer)
		{
			ArrayList QuantitiesArray = new ArrayList();

			for( int i = 0; i < orderFolders.Count; i++ )
			{
				ClientOrderData.OrderFolder curFolder = (ClientOrderData.OrderFolder)orderFolders[i] ;
			
				for( int j = 0; j < curFolder.m_orderFiles.Count; j++ )
				{
					ClientOrderData.OrderFile curFile = (ClientOrderData.OrderFile)curFolder.m_orderFiles[j] ;
					
					for( int k = 0; k < curFile.OrderItems.Count; k++ )
					{
						ClientOrderData.OrderItem cur = (ClientOrderData.OrderItem)curFile.OrderItems[k];
						bool new_entry = false;
						// Every existing entry is compared with the item; a match adds the item's
						// copies to that entry. Example: items 10x15 Glossy with 3 copies and
						// 10x15 Glossy with 2 copies end as one row with 5 pictures.
						for( int e = 0; e < QuantitiesArray.Count; e++ )
						{
							Quantities curEntry = (Quantities)QuantitiesArray[e];
							string name2 = "";
							// The comparison name is derived from the entry's output type, not the
							// item's, but the type check below also requires both types to be
							// equal, so a mismatch of types can never count as a match.
							if( curEntry.OutputType == OutputTypes.Pictures )
								name2 = FindPictureDisplayName(cur.m_cmDisplay);
							else
								name2 = cur.m_templateName;

							if( ( curEntry.OutputType == cur.m_outputType ) &&
								( curEntry.Name == name2 ) &&
								( curEntry.Paper == cur.m_paperSurface ) )
							{
								new_entry = true;
								curEntry.Pictures = curEntry.Pictures + cur.m_copies;
							}
						}

						// An unmatched item starts a new row, named the same way as in the
						// comparison so later items with the same size, type and paper fall into
						// it.
						if( new_entry == false )
						{
							Quantities quant = new Quantities();
							quant.OutputType = cur.m_outputType;
							if( quant.OutputType == OutputTypes.Pictures )
								quant.Name = FindPictureDisplayName(cur.m_cmDisplay);
							else
								quant.Name = cur.m_templateName;
							quant.Paper = cur.m_paperSurface;
							quant.Pictures = cur.m_copies;
							// The unit price is found once, for the first item of each group, and
							// reused for all copies later added to it.
							quant.Price = this.FindPicturePrice( prices, photographer, cur );
							QuantitiesArray.Add(quant);
						}
					}
				}
			}
			// Rows are written in the order their groups were first met while walking folders,
			// files and items.
			WriteQuantitiesTableRows( QuantitiesArray, showPrices, currency, writer );
		}

		/// <summary>
		/// Returns cmDisplay unchanged unless the display unit is Inch; in inch mode it returns the
		/// InchDisplay of the first output set whose CmDisplay matches ignoring case, or "" when
		/// none matches.
		/// </summary>
		protected string FindPictureDisplayName(string cmDisplay)
		{
			if( m_displayUnit != UnitTypes.Inch )
				return cmDisplay;
			// OutputSets must have been assigned before this point, since the field starts as
			// null.
			for( int i = 0; i < m_outputsets.Count; i++ )
			{
				OutputSetData set = (OutputSetData)m_outputsets[i];
				if( string.Compare(set.CmDisplay,cmDisplay,true,System.Globalization.CultureInfo.InvariantCulture) == 0 )
					return set.InchDisplay;
			}
			// A size with no matching output set gets an empty name in inch mode.
			return "";
		}

		/// <summary>
		/// Looks up the price group for the photographer's Number and returns the price of the
		/// first price entry that fits the order item, or 0.0 when none does.
		/// </summary>
		protected double FindPicturePrice( PricesFile prices, ContactData photographer, ClientOrderData.OrderItem orderItem )
		{
			PriceGroup group = prices.FindCustomerGroup( photographer.Number );
			for( int i = 0; i < group.PicturePrices.Count; i++ )
			{
				PicturePriceData picPrice = (PicturePriceData)group.PicturePrices[i];
				// Picture prices are matched by the item's cm size label, other output types by
				// template name; in both cases the output type must equal the item's.
				if( ( ( picPrice.OutputType == OutputTypes.Pictures ) &&
					  ( picPrice.OutputType == orderItem.m_outputType ) &&
					  ( picPrice.Name == orderItem.m_cmDisplay )
					) ||
					( ( picPrice.OutputType != OutputTypes.Pictures ) &&
				      ( picPrice.OutputType == orderItem.m_outputType ) &&
					  ( picPrice.Name == orderItem.m_templateName )
					) )
				{
					// A matching Combo price applies to any paper; every other type also needs the
					// same paper surface, otherwise the search goes on to the next entry.
					if( picPrice.OutputType == OutputTypes.Combo )
						return picPrice.Price;
					if( picPrice.PaperSurface == orderItem.m_paperSurface )
						return picPrice.Price;
				}
			}
			// An item with no matching price entry is priced at zero, so it adds nothing to the
			// total.
			return 0.0;
		}

		/// <summary>
		/// Writes the summary table, one row per group and then a totals row; the price columns
		/// appear only when showPrices is true, but both totals are summed either way.
		/// </summary>
		private void WriteQuantitiesTableRows(ArrayList QuantitiesArray, bool showPrices, string currency, StreamWriter writer)
		{
			int CountPictures = 0;
			double CountSum = 0.0;

			writer.WriteLine("<BR>");
			writer.WriteLine("<BR>");

			writer.WriteLine(string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) );
			writer.WriteLine( ApplicationTexts.Global.Text(5120) );

			writer.WriteLine("</FONT>");

			writer.WriteLine("<TABLE BORDER=1 CELLSPACING=1 CELLPADDING=5>");	//define a table
			writer.WriteLine("<TR>");													//define header row
			writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5114) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5115) + " </STRONG></FONT></TD>");
			writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5109) + "  </STRONG></FONT></TD>");
			// The two price headers end in an empty pair of parentheses, written as literal text.
			if( showPrices )
			{
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5121) + " () </STRONG></FONT></TD>");
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 3 : 4 ) + "<STRONG> " + ApplicationTexts.Global.Text(5122) + " () </STRONG></FONT></TD>");
			}
			writer.WriteLine("</TR>");

			for(int i = 0; i < QuantitiesArray.Count; i++ )
			{
				// The new Quantities object is replaced at once by the entry from the list; only
				// the list entry is used.
				Quantities theQuant = new Quantities();
				theQuant = (Quantities)QuantitiesArray[i];
				CountPictures = CountPictures + theQuant.Pictures;
				// The line total is copies times unit price: 5 pictures at 0.5 add 2.5 to the sum.
				CountSum = CountSum + ( theQuant.Pictures * theQuant.Price) ;
				
				writer.WriteLine("<TR>");								//define table row start 
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + HtmlText(theQuant.Name) + "</FONT></TD>");
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + theQuant.Paper + "</FONT></TD>");
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + theQuant.Pictures + "</FONT></TD>");
				if( showPrices )
				{
					writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + CultureSupport.GetPriceWithCurrency(theQuant.Price, currency) + "</FONT></TD>");
					// The second price cell is the line total for the row, computed again the same
					// way as in the running sum.
					writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + CultureSupport.GetPriceWithCurrency(theQuant.Price * theQuant.Pictures, currency) + "</FONT></TD>");
				}
				writer.WriteLine("</TR>");								//end of the table row
			}
			// The totals row leaves name, paper and unit price blank and shows only the total
			// picture count and, with prices shown, the summed amount.
			writer.WriteLine("<TR>");								//define table row start 
			writer.WriteLine("<TD WIDTH=200 ALIGN=left><FONT face=Times New Roman, size=3>&nbsp</FONT></TD>");
			writer.WriteLine("<TD WIDTH=200 ALIGN=left><FONT face=Times New Roman, size=3>&nbsp</FONT></TD>");
			writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + "<STRONG>" + CountPictures + "</STRONG></FONT></TD>");
			if( showPrices )
			{
				writer.WriteLine("<TD WIDTH=200 ALIGN=left><FONT face=Times New Roman, size=3>&nbsp</FONT></TD>");
				writer.WriteLine("<TD WIDTH=200 ALIGN=left>" + string.Format("<FONT face=Times New Roman, size={0}>", _smallSize ? 2 : 3 ) + "<STRONG>" + CultureSupport.GetPriceWithCurrency(CountSum, currency) + "</STRONG></FONT></TD>");
			}
			writer.WriteLine("</TR>");								//end of the table row
		}
		#endregion Private Methods
	}
}
