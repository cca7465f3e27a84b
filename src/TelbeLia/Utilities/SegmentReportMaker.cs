/*
 * Writes HTML order reports for a segment order. The detailed report lists each person's ordered
 * items class by class, and the summary report totals copies per class and item. Each public
 * Create method opens the target file as UTF-16 and writes a header, a GIF barcode of the order
 * number saved beside the HTML, the date, a title, the order details and a table, then closes the
 * file in a finally block. The id-based overloads first read the order, customer, segment order
 * and classes through m_db. The table builders can also read persons and order items themselves
 * when their readFromDB flag is true. The barcode settings are static and shared by every
 * instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using TelbeLia.Objects;
using TelbeLia.Database;


namespace TelbeLia.Utilities
{
	/// <summary>
    /// Creates and updates a HTML-file that contains information
    /// about an shooting order made in batch-mode. This class is
    /// used also with other related reports, including class indents
    /// general indents and quick indents.
    /// </summary>
    public class SegmentReportMaker
    {
        /// <summary>
        /// These static settings are read by CreateBarCodeHandle on each call, so changing one
        /// affects every later barcode from any instance.
        /// </summary>
        public static short BarcodeNarrowWidth=10;
        public static float BarcodeRatio = 3;
        public static Barcode.ENUMBARSYMBOL BarcodeSymbol = Barcode.ENUMBARSYMBOL.BAR128;
        public static Barcode.ENUM128STARTTYPE Barcode128StartType=Barcode.ENUM128STARTTYPE.CODE128STARTA;
        public static short BarcodeHeight = 600;
        public static Barcode.ENUMBARBORDERSTYLE BarcodeBorder = Barcode.ENUMBARBORDERSTYLE.SSOLIDLINES;



        /// <summary>
        /// temporary class to count quantities of ordered items
        /// </summary>
		private class QuantitiesOrderItem
		{
		    /// <summary>
		    /// Construcor 
		    /// </summary>
		    public QuantitiesOrderItem()
		    {
			    // Each text field starts as "&nbsp" so that an unset field still renders as a
			    // non-breaking space in an HTML cell. BuildSummaryReportArray overwrites all four
			    // text fields.
			    ClassName = "&nbsp";
			    PrintType = "&nbsp";
			    SubType = "&nbsp";
			    Details = "&nbsp";
                Quantities = 0; 
		    }
    		string m_className;
    		string m_printType;
    		string m_subType;
    		string m_details;
    		long m_quantities;
		    /// <summary>
		    /// ClassName
		    /// </summary>
    		public string ClassName
    		{
    			get{return m_className;}
    			set{m_className = value;}
    		}
		    /// <summary>
		    /// PrintType
		    /// </summary>
    		public string PrintType
    		{
    			get{return m_printType;}
    			set{m_printType = value;}
    		}
		    /// <summary>
		    /// SubType
		    /// </summary>
    		public string SubType
    		{
    			get{return m_subType;}
    			set{m_subType = value;}
    		}
		    /// <summary>
		    /// Details
		    /// </summary>
    		public string Details
    		{
    			get{return m_details;}
    			set{m_details = value;}
    		}
		    /// <summary>
		    /// Quantities
		    /// </summary>
    		public long Quantities
    		{
    			get{return m_quantities;}
    			set{m_quantities = value;}
    		}
            /// <summary>
            /// Is Equals with another object, not considering copies
            /// </summary>
            public bool IsEqualNoCopies(QuantitiesOrderItem item)
            {
                // Two items are equal when all four text fields match as strings. Quantities is
                // ignored, so BuildSummaryReportArray can merge items that differ only in their
                // count.
                if (item.ClassName == this.ClassName 
                 && item.PrintType == this.PrintType
                 && item.SubType == this.SubType
                 && item.Details == this.Details)
                    return true;
                return false;
            }
		}

        /// <summary>
        /// Color to RGB color (UINT32) converter
        /// </summary>
		private static UInt32 Color2RGB( System.Drawing.Color color )
		{
			// assuming R, G, B are BYTES, and bR, bG, bB are BYTES
			return (UInt32)( color.R ) +
				( ( (UInt32)( color.G ) ) << 8 ) +
				( ( (UInt32)( color.B ) ) << 16 ); 
		}
		
        /// <summary>
        /// Dummy callback method
        /// </summary>
		private static bool ThumbnailCallback()
		{
		  return false;
		}

		/// <summary>
		/// Every DB reader in this class is built on this database's Handle, so the id-based report
		/// methods and the table builders need it set.
		/// </summary>
		TelbeLia.Database.DBDatabase m_db = null;

        /// <summary>
        /// Construtor of this class
        /// </summary>
        public SegmentReportMaker(TelbeLia.Database.DBDatabase db)
        {
            m_db = db;
        }

		/// <summary>
		/// Create handle of a barcode image that contains 
		/// text as it is
		/// </summary>
    	public static IntPtr CreateBarCodeHandle( string text )
		{
			// Returns the handle from Barcode.CreateBarCode. CreateOrderBarcodeImage treats
			// IntPtr.Zero as no barcode. A caller that gets a nonzero handle must release it with
			// Barcode.DeleteBarCodeHandle.
			IntPtr    h_barcode  = System.IntPtr.Zero;
			Barcode.BARCODEINFO	barcode_info;

			barcode_info = new Barcode.BARCODEINFO();
			barcode_info.szMessage = text; 
			barcode_info.shNarrowWidth = BarcodeNarrowWidth;
			barcode_info.fRatio = BarcodeRatio;
			barcode_info.iOrient = Barcode.ENUMBARORIENTATION.DEGREE0;
			// Color2RGB puts red in the low byte, green in the next and blue above that. White
			// gives 0x00FFFFFF and pure red (255,0,0) gives 0x000000FF.
			barcode_info.clrBackground = Color2RGB( System.Drawing.Color.White );
			barcode_info.clrBar = Color2RGB( System.Drawing.Color.Black );
			barcode_info.iSymbol = BarcodeSymbol;
			barcode_info.i128StartType = Barcode128StartType;
			barcode_info.shHeight = BarcodeHeight;
			barcode_info.pTopFontDesc = System.IntPtr.Zero;
			barcode_info.pBottomFontDesc = System.IntPtr.Zero;
			barcode_info.pMessageFontDesc = System.IntPtr.Zero;
			barcode_info.iBorderStyle = BarcodeBorder;
			h_barcode = Barcode.CreateBarCode( ref barcode_info );
			return h_barcode;
		}
		
        /// <summary>
        /// Release barcode image handle
        /// </summary>
		private void DeleteBarCodeHandle( IntPtr h_barcode )
		{
			Barcode.DeleteBarCodeHandle( h_barcode );
		}

        /// <summary>
        /// Create a barcode image
        /// </summary>
		private Image CreateOrderBarcodeImage(string text)
		{
			// Stays null when no barcode handle could be created, and WriteBarcode then writes
			// nothing.
			Image orderBarcodeImage = null;
			IntPtr handle = System.IntPtr.Zero; 
			if((handle = CreateBarCodeHandle( text) ) != System.IntPtr.Zero)
			{
				// The barcode's metafile handle is wrapped in a Metafile and rendered as a raster
				// thumbnail twice as wide and equally high. For example, a 200x60 metafile gives a
				// 400x60 image.
				Metafile meta = new Metafile(Barcode.GetBarCodeMetaHandle( handle,System.IntPtr.Zero),new WmfPlaceableFileHeader());
				orderBarcodeImage = meta.GetThumbnailImage(meta.Width*2,meta.Height, null, System.IntPtr.Zero);
				// The metafile and the barcode handle are released here, and only the returned
				// Image outlives this call, so the caller must dispose it.
				meta.Dispose();
				DeleteBarCodeHandle(handle);
			}
			return orderBarcodeImage;
		}

        /// <summary>
        /// Write a barcode image, the related gif image is created
        /// </summary>
		private void WriteBarcode(string text, string fileName,StreamWriter writer)
		{
			// Any exception while building, saving or linking the image is caught and ignored, so
			// the report is still written, only without the barcode.
			try
			{
				Image image = null;
				if((image = CreateOrderBarcodeImage(text)) != null)
				{
					// The GIF is named after the report file in the same folder, so
					// "C:\r\order.htm" gives "C:\r" + separator + "order.gif". The GIF is
					// overwritten on each run.
					string gifFileName = Path.GetDirectoryName(fileName)+CrossPlatform.OsUtils.DirSepStr+
						Path.GetFileNameWithoutExtension(fileName)+".gif";
					image.Save(gifFileName,ImageFormat.Gif);

					writer.WriteLine(string.Empty);
					writer.WriteLine("<H2 ALIGN=left>");
					writer.Write("<IMG ");
					// Only the file name goes into SRC, so the page looks for the GIF next to
					// itself. The HTML file and the GIF must stay in the same folder.
					writer.Write("SRC = \"" + Path.GetFileName(gifFileName) + "\" ");
					writer.Write("HEIGHT = " + image.Height.ToString() + " ");
					writer.Write("WIDTH = " + image.Width.ToString() + " ");
					writer.Write(">");
					writer.WriteLine("</H2>");
					writer.WriteLine(string.Empty);
					image.Dispose();
				}
			}
			catch{}
		}

		#region CreateDetailedOrderReport
        /// <summary>
        /// Create a report containing a detailed order versions
        /// of order datas
        /// </summary>
		public void CreateDetailedOrderReport(string fileName,OrderData order,CustomerData customer,SegmentOrderData segment,ArrayList classes, UnitTypes unit)
		{
			// Append is false, so an existing file is overwritten. The finally block closes the
			// writer even when a section writer throws.
			StreamWriter writer = new StreamWriter(fileName,false,System.Text.Encoding.Unicode );
			try
			{
			// The sections go out in this order: header, barcode, date, title, order details, then
			// the table header and its rows.
			WriteHTMLHeader(ApplicationTexts.Global.Text(5123),writer);
			WriteBarcode(order.Number,fileName,writer);
			WriteDate(System.DateTime.Now,writer);
			WriteReportHeader(ApplicationTexts.Global.Text(5124),writer);
			WriteOrderDetailes(order.Number,customer.NameDisplay(),segment.PhotoDate,segment.GeneralName,writer);
			WriteDetailedReportTableHeader(writer);
			// Because readFromDB is false, each class's Persons and each person's OrderItems must
			// already be filled, and the personid of 0 is not used.
			WriteDetailedReportTable(classes, writer,unit,false,0);
			}
			finally
			{
				writer.Close();
			}
		}
		#endregion

        /// <summary>
        /// Create a report containing a detailed order versions
        /// of order datas, one class or person can be selected
        /// from a general order
        /// </summary>
		public void CreateDetailedOrderReport(string fileName,long orderid,long classid,long personid, UnitTypes unit)
		{
			OrderData orderData;
			CustomerData customerData;
			SegmentOrderData segmentData;
            SegmentClassData classData;
			ArrayList classes;

			// The order is read first because the customer lookup needs its CustomerId.
			DBOrder orderReader = new DBOrder(m_db.Handle);
			orderData = new OrderData();
			orderData.ID = orderid;
			orderReader.ReadOrder(orderData);

			DBContact contactReader = new DBContact(m_db.Handle);
			customerData = new CustomerData();
			customerData.ID = orderData.CustomerId;
			contactReader.ReadCustomer(customerData);
			
			DBSegmentOrder segmentOrderReader = new DBSegmentOrder(m_db.Handle);
			segmentData = new SegmentOrderData();
			// The segment order is read with the order's own ID, not a separate key.
			segmentData.ID = orderData.ID;
			segmentOrderReader.ReadSegmentOrder(segmentData);

			DBSegmentClass segmentClassReader = new DBSegmentClass(m_db.Handle);
			classes = new ArrayList();
			// A classid of 0 takes every class of the order. Any other value reads just that
			// class. Its persons are loaded later by WriteDetailedReportTable.
			if(classid == 0)
				segmentClassReader.ReadClasses(orderData.ID,classes);
			else
			{
				classData = new SegmentClassData();
				classData.ID = classid;
				segmentClassReader.ReadClass(classData);
				classes.Add(classData);
			}

			StreamWriter writer = new StreamWriter(fileName,false,System.Text.Encoding.Unicode );
			try
			{
			WriteHTMLHeader(ApplicationTexts.Global.Text(5123),writer);
			WriteBarcode(orderData.Number,fileName,writer);
			WriteDate(System.DateTime.Now,writer);
			WriteReportHeader(ApplicationTexts.Global.Text(5124),writer);
			WriteOrderDetailes(orderData.Number,customerData.NameDisplay(),segmentData.PhotoDate,segmentData.GeneralName,writer);
			WriteDetailedReportTableHeader(writer);
			// readFromDB true makes the table writer load persons and their items with unit. A
			// nonzero personid limits the rows to that one person, and classes that don't contain
			// that person produce no rows.
			WriteDetailedReportTable(classes,writer,unit,true,personid);
			}
			finally
			{
				writer.Close();
			}
		}
		#region CreateSummaryOrderReport
        /// <summary>
        /// Create summary versions of general order
        /// </summary>
		public void CreateSummaryOrderReport(string fileName,OrderData order,CustomerData customer,SegmentOrderData segment,ArrayList classes,UnitTypes unit)
		{
			ArrayList quantities = new ArrayList();
			StreamWriter writer = new StreamWriter(fileName,false,System.Text.Encoding.Unicode );
			try
			{
			WriteHTMLHeader(ApplicationTexts.Global.Text(5123),writer);
			WriteBarcode(order.Number,fileName,writer);
			WriteDate(System.DateTime.Now,writer);
			WriteReportHeader(ApplicationTexts.Global.Text(5125),writer);
			WriteOrderDetailes(order.Number,customer.NameDisplay(),segment.PhotoDate,segment.GeneralName,writer);
			WriteSummaryReportTableHeader(writer);
			for(int i = 0; i < classes.Count; i ++)
			{
				SegmentClassData classData;
				classData = (SegmentClassData)classes[i];
				// Each class is grouped, ordered and written on its own, from the persons and
				// items it already holds.
				BuildSummaryReportArray(classData,unit,false,writer);
			}
			}
			finally
			{
				writer.Close();
			}
		}

        /// <summary>
        /// Create summary versions of general order or it a consolidated
        /// report of given class
        /// </summary>
		public void CreateSummaryOrderReport(string fileName,long orderid,long classid,UnitTypes unit)
		{
			OrderData orderData;
			CustomerData customerData;
			SegmentOrderData segmentData;
			ArrayList classes;

			DBOrder orderReader = new DBOrder(m_db.Handle);
			orderData = new OrderData();
			orderData.ID = orderid;
			orderReader.ReadOrder(orderData);

			DBContact contactReader = new DBContact(m_db.Handle);
			customerData = new CustomerData();
			customerData.ID = orderData.CustomerId;
			contactReader.ReadCustomer(customerData);
			
			DBSegmentOrder segmentOrderReader = new DBSegmentOrder(m_db.Handle);
			segmentData = new SegmentOrderData();
			segmentData.ID = orderData.ID;
			segmentOrderReader.ReadSegmentOrder(segmentData);

			DBSegmentClass segmentClassReader = new DBSegmentClass(m_db.Handle);
			classes = new ArrayList();
			// All classes are read here even when classid picks a single one.
			segmentClassReader.ReadClasses(orderData.ID,classes);
			
			ArrayList quantities = new ArrayList();
			StreamWriter writer = new StreamWriter(fileName,false,System.Text.Encoding.Unicode );
			try
			{
			WriteHTMLHeader(ApplicationTexts.Global.Text(5123),writer);
			WriteBarcode(orderData.Number,fileName,writer);
			WriteDate(System.DateTime.Now,writer);
			WriteReportHeader(ApplicationTexts.Global.Text(5125),writer);
			WriteOrderDetailes(orderData.Number,customerData.NameDisplay(),segmentData.PhotoDate,segmentData.GeneralName,writer);
			WriteSummaryReportTableHeader(writer);
			// A classid of 0 writes every class with readFromDB false, so no persons or items are
			// read for them here. Otherwise the one class is read and its persons and items are
			// loaded from the database.
			if(classid == 0)
			{
			
				for(int i=0;i<classes.Count;i++)
				{
					SegmentClassData classData;
					classData = (SegmentClassData)classes[i];
					BuildSummaryReportArray(classData,unit,false,writer);
				}
			}
			else
			{
				SegmentClassData classData;
				classData = new SegmentClassData();
				classData.ID = classid;
				segmentClassReader.ReadClass(classData);
				BuildSummaryReportArray(classData,unit,true,writer);
			}
			}
			finally
			{
				writer.Close();
			}

		}
		#endregion

		#region HTML Utilities
		/// <summary>
		/// Opens HTML, a HEAD with the title and BODY. The body and html elements are left open for
		/// the sections written after this.
		/// </summary>
		public static void WriteHTMLHeader(string title,StreamWriter writer)
		{
			writer.WriteLine("<HTML>");
			writer.WriteLine("<HEAD>");
			writer.WriteLine("<TITLE> "+ title + " </TITLE>" );
			writer.WriteLine("</HEAD>");
			writer.WriteLine("<BODY>");

		}

		public static void WriteDate(DateTime date,StreamWriter writer)
		{
			writer.WriteLine("<H2 ALIGN=right>");
			writer.WriteLine("<FONT face=Times New Roman,  size=3>");
			// The label comes from ApplicationTexts, and the date is formatted by
			// DateTime.ToString in the current culture.
			writer.WriteLine( ApplicationTexts.Global.Text(5100) + ": " + date.ToString() );
			writer.WriteLine("</FONT>");
	 		writer.WriteLine("</H2>");
		}

		/// <summary>
		/// Writes four bold labeled lines. Shooting_date is turned into text by string
		/// concatenation, so it uses the current culture's format too.
		/// </summary>
		public static void WriteOrderDetailes(string order_number,string Photographer_name,DateTime Shooting_date,string School_name,StreamWriter writer)
		{
			writer.WriteLine("<FONT face=Times New Roman,size=4>");
			writer.WriteLine("<B>"+ApplicationTexts.Global.Text(5101)+":</B> "+ order_number+"<br>");
			writer.WriteLine("<B>"+ApplicationTexts.Global.Text(5126)+":</B> "+ Photographer_name+"<br>");
			writer.WriteLine("<B>"+ApplicationTexts.Global.Text(5127)+": </B>"+ Shooting_date+"<br>");
			writer.WriteLine("<B>"+ApplicationTexts.Global.Text(5128)+": </B>"+ School_name+"<br>");
			writer.WriteLine("</FONT>");
		}
		#endregion

		#region tables
		public static void WriteReportHeader(string header,StreamWriter writer)
		{
			writer.WriteLine("<H1 ALIGN=center>");
			writer.WriteLine("<FONT  face=Times New Roman, size=4><u>");
			writer.WriteLine(header);
			writer.WriteLine("</u></Font>");
			writer.WriteLine("</H1>");
		}
		/// <summary>
		/// Opens a paragraph and a full-width bordered table with six heading cells.
		/// WriteDetailedTableRow writes six cells per row to match. The table element is not closed
		/// here.
		/// </summary>
		public static void WriteDetailedReportTableHeader(StreamWriter writer)
		{
			writer.WriteLine("<P>");
			writer.WriteLine("<TABLE BORDER=1 CELLSPACING=1 CELLPADDING=5 WIDTH=100%>");
			writer.WriteLine("<TR>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5129)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5130)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5131)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5132)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5133)+" </STRONG></FONT></TD>");
            writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5120)+" </STRONG></FONT></TD>");
			writer.WriteLine("</TR>");
		}
		/// <summary>
		/// Writes five heading cells with a blank first heading above the class-name column,
		/// matching the five cells of WriteSummaryTableRow.
		/// </summary>
		public static void WriteSummaryReportTableHeader(StreamWriter writer)
		{
			writer.WriteLine("<P>");
			writer.WriteLine("<TABLE BORDER=1 CELLSPACING=1 CELLPADDING=5 WIDTH=100%>");
			writer.WriteLine("<TR>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> &nbsp</STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5134)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5135)+" </STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5133)+" </STRONG></FONT></TD>");
            writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=4><STRONG> "+ ApplicationTexts.Global.Text(5120)+" </STRONG></FONT></TD>");
			writer.WriteLine("</TR>");
		}
		public static void WriteSummaryTableRow(string className,string printType,string subType,string details,long quantities,StreamWriter writer)
		{
			// Empty strings become "&nbsp" so a bordered cell doesn't collapse. A null isn't
			// replaced and concatenates as empty text.
			if(className =="")
				className = "&nbsp";
       		if(printType =="")
       			printType = "&nbsp";
       		if (subType == "")
       			subType = "&nbsp";
       		if(details == "")
       			details = "&nbsp"; 
			writer.WriteLine("<TR>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3><STRONG>"+ className +"</STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ printType +"</FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ subType +"</FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ details +"</FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ quantities +"</FONT></TD>");
			writer.WriteLine("</TR>");
      
		}

		/// <summary>
		/// Empty fields become "&amp;nbsp", except lastStudentName. It is joined after
		/// firstStudentName with one space, so the name cell is never empty.
		/// </summary>
		public static void WriteDetailedTableRow(string className,string studentId,string firstStudentName,string lastStudentName,bool isCombo,string orderedItem,string size,long quantities,StreamWriter writer)
		{
			if(className =="")
				className = "&nbsp";
			if(firstStudentName == "")
				firstStudentName = "&nbsp";
			if(orderedItem == "")
				orderedItem = "&nbsp";
			if(studentId == "")
				studentId = "&nbsp";
			if(size == "")
				size = "&nbsp";
			writer.WriteLine("<TR>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3><STRONG>"+ className +"</STRONG></FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ studentId +"</FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman, size=3>"+ firstStudentName + " " + lastStudentName +"</FONT></TD>");
			// A combo item shows the literal "Combo" instead of orderedItem in the fourth cell.
			if(isCombo)
				writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman,size=3>Combo</FONT></TD>");
			else
				writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman,size=3>"+ orderedItem +"</FONT></TD>");
			writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman,size=3>"+ size +"</FONT></TD>");
			// A count of -1 marks a row with no item and writes a blank cell. The callers use it
			// for classes without persons and for persons without items.
			if(quantities==-1)
				writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman,size=3>&nbsp</FONT></TD>");
			else
				writer.WriteLine("<TD ALIGN=left><FONT face=Times New Roman,size=3>"+ quantities +"</FONT></TD>");
			writer.WriteLine("</TR>");
		}

		#endregion

		#region WriteSummaryReportTable
		/// <summary>
		/// Totals copies per distinct item across all persons of one class, then writes them
		/// grouped by print type. When readFromDB is true, the persons and their items are loaded
		/// from the database first. Otherwise the data already in classData is used.
		/// </summary>
		private void BuildSummaryReportArray(SegmentClassData classData,UnitTypes unit,bool readFromDB,StreamWriter writer)
		{
			ArrayList quantities = new ArrayList();
			DBSegmentPerson personReader = new DBSegmentPerson(m_db.Handle);
			if(readFromDB)
				personReader.ReadPersons(classData.ID,classData.Persons);
			for ( int j =0; j < classData.Persons.Count; j++)
			{
				SegmentPersonData personData;
				personData = (SegmentPersonData)classData.Persons[j];
				if(readFromDB)
					personReader.ReadPersonOrderItems(personData,unit);
				for(int i=0;i<personData.OrderItems.Count;i++)
				{
					SegmentOrderItemData itemData;
					itemData = (SegmentOrderItemData)personData.OrderItems[i];
					QuantitiesOrderItem quantitiesItem;
					quantitiesItem = new QuantitiesOrderItem();
					// Every item carries the class name, so within one call all summary rows
					// belong to the same class.
					quantitiesItem.ClassName = classData.Name;
					quantitiesItem.Details = itemData.DisplayText;
					quantitiesItem.Quantities = itemData.Copies;
					quantitiesItem.SubType = itemData.SpecialTypeText;
					// Combo items get the literal "Combo" as their print type. The ordering passes
					// below test this exact string and don't Parse it.
					if(itemData.IsCombo)
						quantitiesItem.PrintType = "Combo";
					else
						quantitiesItem.PrintType = OutputTypeNameConvertor.ToString( itemData.PrintType );

					// A linear search merges the item into an existing entry with the same text
					// fields. For example, two persons ordering 2 and 3 copies of the same item
					// give one entry with 5.
					bool is_present = false;
					int index;
					for(index = 0; index < quantities.Count; index ++)
					{
						QuantitiesOrderItem presentItem;
						presentItem = (QuantitiesOrderItem)quantities[index];
						if(presentItem.IsEqualNoCopies(quantitiesItem))
						{
							is_present = true;
							presentItem.Quantities+=quantitiesItem.Quantities;
							break;
						}
					}
					if(!is_present)
						quantities.Add(quantitiesItem);
				}
			}
			// Entries are copied into fquantities in passes: combos first, then Pictures, Package,
			// Special, Group, ClassComposite, SchoolComposite and Other. Within each pass they
			// keep the order they were first seen.
			ArrayList fquantities = new ArrayList();
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(presentItem.PrintType=="Combo")
					fquantities.Add(presentItem);
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					// Parse is applied to the name that OutputTypeNameConvertor.ToString produced.
					// An entry whose parsed type matches none of the seven listed types is never
					// added to fquantities and so is not written.
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.Pictures)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.Package)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.Special)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.Group)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.ClassComposite)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.SchoolComposite)
						fquantities.Add(presentItem);
				}
			}
			for(int i = 0;i<quantities.Count;i++)
			{
				QuantitiesOrderItem presentItem;
				presentItem = (QuantitiesOrderItem)quantities[i];
				if(!(presentItem.PrintType=="Combo"))
				{
					OutputTypes output_type = OutputTypeNameConvertor.Parse(presentItem.PrintType);
					if(output_type==OutputTypes.Other)
						fquantities.Add(presentItem);
				}
			}
			// The grouped list goes to WriteSummaryReportTable, which hides repeated class and
			// type names.
			WriteSummaryReportTable(fquantities,writer);


		}

		/// <summary>
		/// Writes one row per entry and blanks cells that repeat the previous row. An empty list
		/// writes nothing. The single-entry branch writes the same row the loop would.
		/// </summary>
		private void WriteSummaryReportTable(ArrayList items,StreamWriter writer)
		{
			QuantitiesOrderItem item;
			if(items.Count==1)
			{
				item = (QuantitiesOrderItem)items[0];
				WriteSummaryTableRow(item.ClassName,item.PrintType,item.SubType,item.Details,item.Quantities,writer);
			}
			else
			{
				for(int i = 0;i<items.Count;i++)
				{
					item = (QuantitiesOrderItem)items[i];
					if(i==0)
					{
						WriteSummaryTableRow(item.ClassName,item.PrintType,item.SubType,item.Details,item.Quantities,writer);
						
					}
					else
					{
						QuantitiesOrderItem itemPrev = (QuantitiesOrderItem)items[i-1];
						// Given rows (A, Pictures, x), (A, Pictures, y), (A, Package, z), the
						// second row shows neither class nor type, and the third shows only
						// Package.
						if(item.ClassName==itemPrev.ClassName)
						{
							if(item.PrintType==itemPrev.PrintType)
							{
								WriteSummaryTableRow("&nbsp","&nbsp",item.SubType,item.Details,item.Quantities,writer);
							}
							else
							{
								WriteSummaryTableRow("&nbsp",item.PrintType,item.SubType,item.Details,item.Quantities,writer);
							}
						}
						else
						{
							WriteSummaryTableRow(item.ClassName,item.PrintType,item.SubType,item.Details,item.Quantities,writer);

						}
					}
				}
			}
		}
		#endregion
		#region WriteDetailedReportTable
		/// <summary>
		/// Writes the detailed rows class by class. If readFromDB is false, the persons already in
		/// each class are used and personid has no effect.
		/// </summary>
		public void WriteDetailedReportTable(ArrayList classes,StreamWriter writer,UnitTypes unit,bool readFromDB,long personid)
		{
			for ( int j =0; j <classes.Count ; j++)
			{

           		SegmentClassData classData;
           		classData = (SegmentClassData)classes[j];
           			// A new reader is built for each class and passed down, so
           			// WriteStudentDetailes can load each person's items with it.
           			DBSegmentPerson personReader = new DBSegmentPerson(m_db.Handle);
        	       	if(readFromDB)
           			{
           				// A personid of 0 loads every person of the class. Otherwise only that
           				// person is read and added.
           				if(personid == 0)
           					personReader.ReadPersons(classData.ID,classData.Persons);
           				else
           				{
           					SegmentPersonData personData = new SegmentPersonData();
           					personData.ID = personid;
           					personReader.ReadPerson(personData);
           					// If the person belongs to another class, this class is skipped
           					// entirely and writes not even its empty row.
           					if(personData.ClassId != classData.ID)
           						continue;
           					classData.Persons.Add(personData);
           				}
           			}
           		// A class with no persons still gets one row showing its name, with every other
           		// cell blank.
           		if(classData.Persons.Count==0)
           		{
           			WriteDetailedTableRow(classData.Name,"&nbsp","&nbsp","&nbsp",false,"&nbsp","&nbsp",-1,writer); 
           		}
           		else
           			WriteStudentDetailes(classData,classes,personReader,classData.Persons,readFromDB,writer,unit);
			}
		}
		/// <summary>
		/// Writes each person's rows. The class name appears only on the first person's first row,
		/// and a person without items gets one row with the name and blank item cells.
		/// </summary>
		public void WriteStudentDetailes(SegmentClassData classData,ArrayList classes,DBSegmentPerson personReader,ArrayList persons,bool readFromDB,StreamWriter writer,UnitTypes unit)
		{
			for(int i = 0; i < persons.Count;i++)
			{
				SegmentPersonData personData;
				personData = (SegmentPersonData)persons[i];
				if(readFromDB)
					personReader.ReadPersonOrderItems(personData,unit);

				if(personData.OrderItems.Count==0)
				{
					// Only the first person (i is 0) carries the class name. Later persons leave
					// that cell blank.
					if(i>0)
						WriteDetailedTableRow("&nbsp",personData.ExternalID,personData.FirstName,personData.LastName,false,"&nbsp","&nbsp",-1,writer); 
					else
						WriteDetailedTableRow(classData.Name,personData.ExternalID,personData.FirstName,personData.LastName,false,"&nbsp","&nbsp",-1,writer); 
				}
				else

					WriteOrderData(i,personData,classData,classes,personReader,persons,writer,unit);
			}
		}

		/// <summary>
		/// j is the person's index in the class. The class name is shown only when both j and i are
		/// 0, and the id and name only on a person's first item. For example, person 0 with two
		/// items gives a full row, then a row with only item cells. Person 1 then starts with a
		/// blank class cell. The print type name goes in the item column and DisplayText in the
		/// size column.
		/// </summary>
		public void WriteOrderData(int j,SegmentPersonData personData,SegmentClassData classData,ArrayList classes,
			DBSegmentPerson personReader,ArrayList persons,StreamWriter writer,UnitTypes unit)
		{

			for ( int i =0; i < personData.OrderItems.Count; i++)
			{
				SegmentOrderItemData itemData;
               	itemData = (SegmentOrderItemData)personData.OrderItems[i];
				if(j == i && j== 0)//first person and first item
                    WriteDetailedTableRow(classData.Name, personData.ExternalID, personData.FirstName, personData.LastName, itemData.IsCombo, OutputTypeNameConvertor.ToString(itemData.PrintType), itemData.DisplayText, itemData.Copies, writer);
				else
				{
					if(i==0) //first item but not first person
                        WriteDetailedTableRow("&nbsp", personData.ExternalID, personData.FirstName, personData.LastName, itemData.IsCombo, OutputTypeNameConvertor.ToString(itemData.PrintType), itemData.DisplayText, itemData.Copies, writer);
					else // all the other not first items, name of person and classname are empty
						WriteDetailedTableRow("&nbsp", "&nbsp", "&nbsp", "&nbsp", itemData.IsCombo, OutputTypeNameConvertor.ToString(itemData.PrintType), itemData.DisplayText, itemData.Copies, writer);
				}
			}
		}

		#endregion
    }
}
