/*
 * Plain data holders for a segment, its print prices, order status log entries, an order, and a
 * machine with a hot folder. Each class keeps protected fields behind get/set properties. Several
 * add Clean to reset defaults, Copy to overwrite every field from another instance, a copy
 * constructor that calls Copy, and IsEqual, which compares field by field and stops at the first
 * difference. SegmentClassData also rebuilds its custom data, persons and teachers as new lists,
 * element by element. OrderData derives disk paths by chaining properties: configured base folder,
 * then order number, then Pictures and LowRes or file names, logging and returning an empty string
 * on failure.
 */
using System;
using System.IO;
using System.Collections;

namespace TelbeLia.Objects
{
	/// <summary>
	/// CSegmentData object holds all needed information about a current segment with ID 
	/// </summary>
	public class SegmentClassData
	{
		/// <summary>
		/// Number of Teacher entries the default constructor preallocates. Copy takes its teacher
		/// count from the source instead, so a copied object can hold any number of teachers.
		/// </summary>
		public const int MAX_TEACHERS_COUNT = 5;
        protected long m_id;
		protected long m_orderId;
		protected string m_name;
		protected string m_rolls;
		protected string m_TCNumbers;
		protected string m_subFolder;
		protected string m_comment;
		protected string m_groupRolls;
		protected string m_groupFrames;
		protected string m_groupFilename;
        protected long m_groupFileId;
		protected string m_compositeName;
		/// <summary>
		/// These three lists are public fields and are also exposed through properties below. The
		/// property setters store the caller's list by reference, while Copy always replaces them
		/// with new lists.
		/// </summary>
		public ParamValuePairList m_customData = new ParamValuePairList();
		public ArrayList m_persons = new ArrayList();
		public ArrayList m_teachers = new ArrayList();

        /// <summary>
        /// Every string starts empty rather than null and every id at zero. m_customData and
        /// m_persons stay empty from their initializers, and m_teachers is rebuilt with
        /// MAX_TEACHERS_COUNT placeholder teachers.
        /// </summary>
        public SegmentClassData()
		{
			m_id = 0;
			m_orderId = 0;
			m_name = "";
			m_rolls = "";
			m_TCNumbers = "";
			m_subFolder = "";
			m_comment = "";
			m_groupRolls = "";
			m_groupFrames = "";
			m_groupFilename = "";
			m_groupFileId = 0;
			m_compositeName = "";
			
			// the list of fixed attributes for groups
			m_teachers = new ArrayList();
            // Each slot gets its own SegmentPersonData instance, so editing one teacher leaves the
            // other four unchanged.
            for (int i = 0; i < MAX_TEACHERS_COUNT; i++)
            {
				SegmentPersonData teacher = new SegmentPersonData(SegmentPersonData.PersonTypes.Teacher);
                m_teachers.Add(teacher);
			}
		}

        /// <summary>
        /// Field initializers run first, then Copy overwrites every field and replaces all three
        /// collections. A null argument throws NullReferenceException inside Copy.
        /// </summary>
        public SegmentClassData(SegmentClassData data)
		{
			this.Copy(data);
		}

        /// <summary>
		/// Copy member variables to another SegmentData
		/// </summary>
		/// <param RefName="data"></param> new data
		/// <returns>nothing</returns>
        public void Copy(SegmentClassData data)
		{
			m_id = data.m_id;
			m_orderId = data.m_orderId;
			m_name = data.m_name;
			m_rolls = data.m_rolls;
			m_TCNumbers = data.m_TCNumbers;
			m_subFolder = data.m_subFolder;
			m_comment = data.m_comment;
			m_groupRolls = data.m_groupRolls;
			m_groupFrames = data.m_groupFrames;
			m_groupFilename = data.m_groupFilename;
			m_groupFileId = data.m_groupFileId;
			m_compositeName = data.m_compositeName;
			
			// A new list is filled through ParamValuePair's copy constructor, so adding or
			// removing pairs on either object leaves the other alone. Pair order is kept, and
			// IsEqual compares pairs by position.
			this.m_customData = new ParamValuePairList();
			for (int i = 0; i < data.m_customData.Count; i++)
			{
				ParamValuePair fromPair = data.m_customData.Item(i);
				ParamValuePair toPair = new ParamValuePair(fromPair);
				this.m_customData.AddItem(toPair);
			}

			// Every element must be a SegmentPersonData, otherwise the cast throws
			// InvalidCastException partway through, with the scalar fields and custom data already
			// copied.
			this.m_persons = new ArrayList();
			for (int i = 0; i < data.m_persons.Count; i++)
			{
				SegmentPersonData fromPerson = (SegmentPersonData)(data.m_persons[i]);
				SegmentPersonData toPerson = new SegmentPersonData(fromPerson);
				this.m_persons.Add(toPerson);
			}
			
			// The teacher count follows the source: a source holding two teachers yields two here,
			// not MAX_TEACHERS_COUNT.
			m_teachers = new ArrayList();
			for (int i = 0; i < data.m_teachers.Count; i++)
			{
				SegmentPersonData fromTeacher = (SegmentPersonData)(data.m_teachers[i]);
				SegmentPersonData toTeacher = new SegmentPersonData(fromTeacher);
				this.m_teachers.Add(toTeacher);
			}
		}

        /// <summary>
        /// Scalar fields are checked first, then the three collection counts, then elements at
        /// matching positions. Because counts are checked before the loops, indexing cannot run
        /// past the shorter list. Comparison depends on order, so the same persons listed in a
        /// different order compare unequal.
        /// </summary>
        public bool IsEqual(SegmentClassData data)
		{
            if ( m_id != data.m_id) return false;
            if (m_orderId != data.m_orderId) return false;
			if (m_name != data.m_name) return false;
			if (m_rolls != data.m_rolls) return false;
			if (m_TCNumbers != data.m_TCNumbers) return false;
			if (m_subFolder != data.m_subFolder) return false;
			if (m_comment != data.m_comment) return false;
			if (m_groupRolls != data.m_groupRolls) return false;
			if (m_groupFrames != data.m_groupFrames) return false;
			if (m_groupFilename != data.m_groupFilename) return false;
			if (m_groupFileId != data.m_groupFileId) return false;
			if (m_compositeName != data.m_compositeName) return false;
			if (m_customData.Count != data.m_customData.Count) return false;
			if (m_persons.Count != data.m_persons.Count) return false;
			if (m_teachers.Count != data.m_teachers.Count) return false;
			
			for (int i = 0; i < data.m_customData.Count; i++)
			{
				if (m_customData.Item(i).Name != data.m_customData.Item(i).Name) return false;
				if (m_customData.Item(i).Value != data.m_customData.Item(i).Value) return false;
			}
			
			for (int i = 0; i < data.m_persons.Count; i++)
			{
				SegmentPersonData person1 = (SegmentPersonData)m_persons[i];
				SegmentPersonData person2 = (SegmentPersonData)data.m_persons[i];
				if (!person1.IsEqual(person2)) return false;
			}
			
			for (int i = 0; i < data.m_teachers.Count; i++)
			{
				SegmentPersonData person1 = (SegmentPersonData)m_teachers[i];
				SegmentPersonData person2 = (SegmentPersonData)data.m_teachers[i];
				if (!person1.IsEqual(person2)) return false;
			}

            return true;
		}
	
		public long ID
		{
			get { return m_id; }
			set { m_id = value; }
		}
	
		public long OrderId
		{
			get { return m_orderId; }
			set { m_orderId = value; }
		}
	
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}
	
		public string Rolls
		{
			get { return m_rolls; }
			set { m_rolls = value; }
		}
	
		public string TCNumbers
		{
			get { return m_TCNumbers; }
			set { m_TCNumbers = value; }
		}
	
		public string SubFolder
		{
			get { return m_subFolder; }
			set { m_subFolder = value; }
		}

		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; }
		}

		public string GroupRolls
		{
			get { return m_groupRolls; }
			set { m_groupRolls = value; }
		}
	
		public string GroupFrames
		{
			get { return m_groupFrames; }
			set { m_groupFrames = value; }
		}
	
		public string GroupFilename
		{
			get { return m_groupFilename; }
			set { m_groupFilename = value; }
		}
	
		public long GroupFileId
		{
			get { return m_groupFileId; }
			set { m_groupFileId = value; }
		}
	
		public string CompositeName
		{
			get { return m_compositeName; }
			set { m_compositeName = value; }
		}
		
		/// <summary>
		/// The setter keeps the given list itself, so later changes made through the caller's
		/// reference show up here. Copy is the path that builds an independent list.
		/// </summary>
		public ParamValuePairList CustomData
		{
			get { return m_customData; }
			set { m_customData = value; }
		}
		
		public ArrayList Persons
		{
			get { return m_persons; }
			set { m_persons = value; }
		}

		public ArrayList Teachers
		{
			get { return m_teachers; }
			set { m_teachers = value; }
		}
	}

	/// <summary>
	/// PrintPriceData object holds all needed information about product prices of a current segment with ID 
	/// </summary>
    public class PrintPriceData
    {
        protected long   m_ordering;        // Product order index
		protected long   m_outputsetId;	    // Which product
		protected double m_price;           // Product price        

        public PrintPriceData()
		{
			m_ordering = 0;
			m_outputsetId = 0;
			m_price = 0.0;
		}
	
		public long Ordering
		{
			get { return m_ordering; }
			set { m_ordering = value; }
		}
	
		public long OutputsetId
		{
			get { return m_outputsetId; }
			set { m_outputsetId = value; }
		}
	
		public double Price
		{
			get { return m_price; }
			set { m_price = value; }
		}
	}	
	
	/// <summary>
	/// OrderStatusLogData used for logging of changes in the related Table OrderStatusLogTable
	/// </summary>
	public class OrderStatusLogData
	{
		protected long m_id = 0;
		protected long m_orderId = 0;
		protected string m_orderNumber = "";
		protected long m_operatorId = 0;
		protected string m_operatorName = "";
		protected long m_statusId = 0;
		protected string m_statusText = "";
		protected string m_comment = "";
		protected DateTime m_created = DateTime.MinValue;
		
		public OrderStatusLogData()
		{
			Clean();
		}

        /// <summary>
        /// Field initializers already hold the Clean defaults, then Copy overwrites all nine
        /// fields. Strings and DateTime are immutable, so plain assignment is enough for an
        /// independent copy.
        /// </summary>
        public OrderStatusLogData(OrderStatusLogData data)
		{
			Copy(data);
		}
	
		public void Clean()
		{
			m_id = 0;
			m_orderId = 0;
			m_orderNumber = "";
			m_operatorId = 0;
			m_operatorName = "";
			m_statusId = 0;
			m_statusText = "";
			m_comment = "";
			m_created = DateTime.MinValue;
		}
	
        public void Copy(OrderStatusLogData data)
		{
			m_id = data.m_id;
			m_orderId = data.m_orderId;
			m_orderNumber = data.m_orderNumber;
			m_operatorId = data.m_operatorId;
			m_operatorName = data.m_operatorName;
			m_statusId = data.m_statusId;
			m_statusText = data.m_statusText;
			m_comment = data.m_comment;
			m_created = data.m_created;
		}

        /// <summary>
        /// Created uses DateTime equality, which compares ticks and ignores Kind. A UTC value and a
        /// local value with the same ticks therefore count as equal.
        /// </summary>
        public bool IsEqual(OrderStatusLogData data)
		{          
            if ( m_id != data.m_id) return false;
			if ( m_orderId != data.m_orderId) return false;
			if ( m_orderNumber != data.m_orderNumber) return false;
			if ( m_operatorId != data.m_operatorId) return false;
			if ( m_operatorName != data.m_operatorName) return false;
			if ( m_statusId != data.m_statusId) return false;
			if ( m_statusText != data.m_statusText) return false;
			if ( m_comment != data.m_comment) return false;
			if ( m_created != data.m_created) return false;
			
			return true;
		}
	
		public long ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public long OrderId
		{
			get { return m_orderId; }
			set { m_orderId = value; }
		}
	
		public string OrderNumber
		{
			get { return m_orderNumber; }
			set { m_orderNumber = value; }
		}
	
		public long OperatorId
		{
			get { return m_operatorId; }
			set { m_operatorId = value; }
		}
	
		public string OperatorName
		{
			get { return m_operatorName; }
			set { m_operatorName = value; }
		}
	
		public long StatusId
		{
			get { return m_statusId; }
			set { m_statusId = value; }
		}
	
		public string StatusText
		{
			get { return m_statusText; }
			set { m_statusText = value; }
		}

		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; }
		}

		public DateTime Created
		{
			get { return m_created; }
			set { m_created = value; }
		}
	}

	/// <summary>
	/// COrderData object holds all needed information about order in the CJobData collection
	/// </summary>
    public class OrderData
    {
        protected long       m_id;                // Unique order ID in the DB
        protected long       m_segment;           // Order segment ID in the DB
        protected string     m_number;            // Also unique order number
        /// <summary>
        /// Only these five fields have initializers. The others get their defaults from Clean,
        /// which the parameterless constructor calls.
        /// </summary>
        protected OrderTypes m_orderType = OrderTypes.Standard;
        protected long       m_copies = 1;
        protected bool       m_paid = false;
        protected double     m_totalPrice = 0.0;
        protected bool       m_deleted = false;
        
        /// <summary>
        /// Stored, copied and compared, but FolderLocation never reads it. That path is built from
        /// configuration and m_number instead.
        /// </summary>
        protected string          m_folder;              // Images Folder path name
        protected bool            m_subFolders;          // Include subfolders if True
        protected string          m_description;         // Description of the order        
        protected long            m_customerId;          // Unique CustomerID in the system
        protected string          m_customerNumber;      // An external client number or encrypted string
        protected long            m_endCustomerId;       // A final client's ID (sometime the same as customerId)
        protected int             m_CDOutput;            // Object corresponds to ProductID in DB
        protected bool            m_shipment;            // True - Shipment True/False
        protected string          m_shipmentDetail;      // Info on shipment if it's true
        protected OrderStatusTypes m_status;             // Order status
        protected string          m_comment;             // Arbitrary comment    
        protected ColorCorrectTypes m_requestColorCorrect;// Color correction request
        protected DateTime        m_createdTime;        // Creation date and time
        protected bool            m_hasTemplateFolder = false;  // the folder is created from a template set directory (there is no aorder and apage files)

        
        public OrderData()
		{
			Clean();
		}

        /// <summary>
        /// Defaults are the Standard order type, one copy, status None, no color correction, empty
        /// strings and zero ids. m_createdTime becomes DateTime.MinValue.
        /// </summary>
        public void Clean()
		{
			m_id = 0;
			m_segment = 0;
			m_number = "";
			m_orderType = OrderTypes.Standard;
			m_copies = 1;
			m_paid = false;
			m_totalPrice = 0.0;
			m_deleted = false;

			m_folder = "";
			m_subFolders = false;
			m_description = "";
			m_customerId = 0;
			m_customerNumber = "";
			m_endCustomerId = 0;
			m_CDOutput = 0;
			m_shipment = false;
			m_requestColorCorrect = ColorCorrectTypes.None;
			m_shipmentDetail = "";
			m_status = OrderStatusTypes.None;
			m_comment = "";
			m_createdTime = DateTime.MinValue;
			m_hasTemplateFolder = false;
		}
	
        /// <summary>
        /// Field initializers run first, then Copy overwrites all 22 fields.
        /// </summary>
        public OrderData(OrderData order)
		{
			this.Copy(order);
		}
	
        public void Copy(OrderData order)
		{			
			m_id = order.m_id;
			m_segment = order.m_segment;
			m_number = order.m_number;
			m_orderType = order.m_orderType;
			m_copies = order.m_copies;
			m_paid = order.m_paid;
			m_totalPrice = order.m_totalPrice;
			m_deleted = order.m_deleted;

			m_folder = order.m_folder;
			m_subFolders = order.m_subFolders;
			m_description = order.m_description;
			m_customerId = order.m_customerId;
			m_customerNumber = order.m_customerNumber;
			m_endCustomerId = order.m_endCustomerId;
			m_CDOutput = order.m_CDOutput;
			m_shipment = order.m_shipment;
			m_requestColorCorrect = order.m_requestColorCorrect;
			m_shipmentDetail = order.m_shipmentDetail;
			m_status = order.m_status;
			m_comment = order.m_comment;
			m_createdTime = order.m_createdTime;
            m_hasTemplateFolder = order.m_hasTemplateFolder;
		}
	
        /// <summary>
        /// All 22 fields are compared. TotalPrice uses exact double equality, so 0.1 + 0.2 and 0.3
        /// count as different prices.
        /// </summary>
        public bool IsEqual(OrderData data)
		{          
            if( m_id != data.m_id) return false;
			if( m_segment != data.m_segment) return false;
			if( m_number != data.m_number) return false;
			if( m_orderType != data.m_orderType) return false;
			if( m_copies != data.m_copies) return false;
			if( m_paid != data.m_paid) return false;
			if( m_totalPrice != data.m_totalPrice) return false;
			if( m_deleted != data.m_deleted) return false;
			if( m_folder != data.m_folder) return false;
			if( m_subFolders != data.m_subFolders) return false;
			if( m_description != data.m_description) return false;
			if( m_customerId != data.m_customerId) return false;
			if( m_customerNumber != data.m_customerNumber) return false;
			if( m_endCustomerId != data.m_endCustomerId) return false;
			if( m_requestColorCorrect != data.m_requestColorCorrect) return false;
			if( m_hasTemplateFolder != data.m_hasTemplateFolder) return false;
			if( m_CDOutput != data.m_CDOutput) return false;
			if( m_shipment != data.m_shipment) return false;
			if( m_shipmentDetail != data.m_shipmentDetail) return false;
			if( m_status != data.m_status) return false;
			if( m_comment != data.m_comment) return false;
			if( m_createdTime != data.m_createdTime) return false;
			
			return true;
		}
	
		public long ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

        public bool HasTemplateFolder
        {
            get { return m_hasTemplateFolder; }
            set { m_hasTemplateFolder = value; }
        }
	
		public long Segment
		{
			get { return m_segment; }
			set { m_segment = value; }
		}

        /// <summary>
        /// Full path to the order low resolution images
        /// </summary>
        public string LowResLocation
        {
            get
            {
                try
                {
                    // Builds on PicturesLocation. With base folder C:\Base and number A100, this
                    // yields C:\Base\A100\Pictures\LowRes. An empty PicturesLocation gives an
                    // empty result rather than a bare LowRes path.
                    string path = PicturesLocation;
                    if (string.IsNullOrEmpty(path))
                        return string.Empty;

                    path = Path.Combine(path, "LowRes");
                    return path;
                }
                catch (Exception ex)
                {
                    // The exception is logged through Tracer.SetLastError and the getter falls
                    // through to an empty string. Callers see a failure only as an empty path.
                    CrossPlatform.Tracer.SetLastError("AlbumOrder.LowResLocation: " + ex.ToString(), 1);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Full path to the order pictures.
        /// Folder and template set are often in the different directories, look at the FolderLocation function
        /// </summary>
        public string PicturesLocation
        {
            get
            {
                try
                {
                    string path = FolderLocation;
                    if (string.IsNullOrEmpty(path))
                        return string.Empty;

                    path = Path.Combine(path, "Pictures");
                    return path;
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetLastError("AlbumOrder.PicturesLocation: " + ex.ToString(), 1);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the full path of the order related folder
        /// </summary>
        public string FolderLocation
        {
            get
            {
                try
                {
                    string baseFolder = ObdeVan.ObdeVan.Config.CommonData.LocalConfig.BaseFolder;
                    
                    // if the folder is created from a template set
                    if (m_hasTemplateFolder)
                    {
                        baseFolder = ObdeVan.ObdeVan.Config.CommonData.ConfigData.TemplateSetFolder;
                    }

                    // With an empty m_number, Path.Combine returns the base folder itself, and a
                    // rooted m_number replaces the base entirely. A null base folder makes
                    // Path.Combine throw; the catch below logs it and returns an empty string.
                    string path = Path.Combine(baseFolder, this.m_number);
                    return path;
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetLastError("AlbumOrder.FolderLocation: " + ex.ToString(), 1);
                }

                return string.Empty;
            }
        }

        public string AORDERLocation
        {
            get
            {
                try
                {
                    string path = FolderLocation;
                    if( string.IsNullOrEmpty(path) )
                        return string.Empty;

                    // The file name is the order number plus .aorder inside the order folder:
                    // C:\Base\A100 gives C:\Base\A100\A100.aorder.
                    path = Path.Combine(path, Number) + ".aorder";
                    return path;
                }
                catch( Exception ex )
                {
                    CrossPlatform.Tracer.SetLastError("AlbumOrder.AORDERLocation: " + ex.ToString(), 1);
                }

                return string.Empty;
            }
        }

        public string AlbumReportLocation
        {
            get
            {
                // Unlike the getters above, there is no empty check or try/catch here. An empty
                // FolderLocation makes Path.Combine return just the report file name.
                return Path.Combine(FolderLocation, AlbumMaker.ReportWriter.AlbumReportFileNameString);
            }
        }

        public string AlbumBarcodeLocation
        {
            get
            {
                return Path.Combine(FolderLocation, AlbumMaker.ReportWriter.ORDER_ID_BARCODE_FILE);
            }
        }
	
		public string Number
		{
			get { return m_number; }
			set { m_number = value; }
		}

		public OrderTypes OrderType
		{
			get {return m_orderType;}
			set {m_orderType = value;}
		}

        public long Copies
		{
			get {return m_copies;}
			set {m_copies = value;}
		}

		public bool Paid
		{
			get {return m_paid;}
			set {m_paid = value;}
		}
	
		public double TotalPrice
		{
			get {return m_totalPrice;}
			set {m_totalPrice = value;}
		}

		public bool Deleted
		{
			get {return m_deleted;}
			set {m_deleted = value;}
		}

		public string Folder
		{
			get { return m_folder; }
			set { m_folder = value; }
		}
	
		public bool SubFolders
		{
			get { return m_subFolders; }
			set { m_subFolders = value; }
		}
	
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

        public long CustomerId
		{
			get { return m_customerId; }
			set { m_customerId = value; }
		}
	
		public string CustomerNumber
		{
			get { return m_customerNumber; }
			set { m_customerNumber = value; }
		}
	
		public long EndCustomerId
		{
			get { return m_endCustomerId; }
			set { m_endCustomerId = value; }
		}

		public ColorCorrectTypes RequestColorCorrect
		{
			get { return m_requestColorCorrect; }
			set { m_requestColorCorrect = value; }
		}
	
		public int CDOutput
		{
			get { return m_CDOutput; }
			set { m_CDOutput = value; }
		}
	
		public bool Shipment
		{
			get { return m_shipment; }
			set { m_shipment = value; }
		}

		public string ShipmentDetail
		{
			get { return m_shipmentDetail; }
			set { m_shipmentDetail = value; }
		}
	
		public OrderStatusTypes Status
		{
			get { return m_status; }
			set { m_status = value; }
		}
	
		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; }
		}
	
		public DateTime CreatedTime
		{
			get { return m_createdTime; }
			set { m_createdTime = value; }
		}
	}

    /// <summary>
	/// MachineDataTheta used only to identify Theta machine. Without it, CMachineData would have been used.
	/// </summary>
    public class MachineDataTheta : MachineData
    {
        protected string m_hotFolder;	
	
		public MachineDataTheta()
		{
			Clean();
		}

        /// <summary>
        /// Clean resets the base fields and sets the hot folder to empty. base.Copy then takes only
        /// the MachineData fields, so m_hotFolder stays empty.
        /// </summary>
        public MachineDataTheta(MachineData source)
		{
			Clean();
			base.Copy(source);
		}

        /// <summary>
        /// Overload resolution picks Copy(MachineDataTheta), which copies both the base fields and
        /// the hot folder.
        /// </summary>
        public MachineDataTheta(MachineDataTheta source)
		{
			Copy(source);
		}
	
        public void Copy(MachineDataTheta source)
		{
			base.Copy(source);
			m_hotFolder = source.m_hotFolder;
		}
	
		public override void Clean()
		{
			base.Clean();
			m_hotFolder = "";
		}
	
		public string HotFolder
		{
			get { return m_hotFolder; }
			set { m_hotFolder = value; }
		}

		/// <summary>
		/// This override runs when the argument's static type is MachineData. Base fields are
		/// copied first. If source is not a MachineDataTheta, the cast throws and the catch
		/// discards the exception, so m_hotFolder keeps its previous value while the base fields
		/// are already overwritten.
		/// </summary>
		public override void Copy(MachineData source)
		{
			try	// just in case. might throw exception if different classes are copied
			{
				base.Copy(source);
                MachineDataTheta thetaSource = (MachineDataTheta)source;
				m_hotFolder = thetaSource.m_hotFolder;
			}
			catch
			{
			}
		}

        /// <summary>
        /// Here this is statically MachineDataTheta, so Copy(MachineDataTheta) runs and the clone
        /// carries the hot folder as well.
        /// </summary>
        public override MachineData CloneConcreteMachine()
        {
            MachineDataTheta clone = new MachineDataTheta();
            clone.Copy(this);
            return clone;
        }
    }
}
