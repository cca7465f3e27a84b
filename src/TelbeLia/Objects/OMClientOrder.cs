/*
 * Holds the data for a client print order and the default settings for its files, plus the
 * shipping details of an album customer. ClientOrderData wraps one OrderData and a set of default
 * output, paper, copy, trim and frame values. Its nested OrderFolder holds OrderFile entries, and
 * each OrderFile holds OrderItem entries and effect strings; the Copy methods duplicate these
 * level by level. ConvertAutoTrimFormat translates in either direction between a trim kind plus
 * side and the single OrderAutoTrim value. AlbumShippedCustomer adds copies, shipping method,
 * comment and a shipment reference to CustomerData, and maps those fields to and from the
 * OrderRoutineSDK shipment record.
 */
using System;
using System.Collections;
using System.Drawing;
using TelbeLia.Objects;

namespace TelbeLia.Objects
{
  // -----------------------------------------------------------------------------
  // CLASS: ClientOrderData
  // -----------------------------------------------------------------------------
	public class ClientOrderData
	{
    public enum OrderColors { None, Black_And_White, Sepia }
    /// <summary>
    /// Each value other than NONE pairs a trim kind (cut or pad) with a side (left, both or right),
    /// and ConvertAutoTrimFormat depends on that one-to-one pairing.
    /// </summary>
    public enum OrderAutoTrim {NONE, CUT_LEFT_ID, CUT_BOTH_ID, CUT_RIGHT_ID, PAD_LEFT_ID, PAD_BOTH_ID, PAD_RIGHT_ID}
    public enum OrderFlip {None, Vertical, Horizontal};

    //------------------------------------------------
    private OrderData m_orderData = new OrderData();

    public OrderData OrderDataObject
    {
      get { return m_orderData; }
      set { m_orderData = value; }
    }

    /// <summary>
    /// Fills the existing m_orderData rather than replacing it, so references already handed out
    /// through OrderDataObject see the new values. OrderData.Copy decides how deep the copy goes.
    /// </summary>
    public void Copy( OrderData order )
    {
      m_orderData.Copy( order );
    }
		//------------------------------------------------

    //------------------------------------------------
    protected OutputTypes m_defaultOutputType = OutputTypes.Pictures; 
    protected string m_defaultOutputName = ""; 
    protected bool m_defaultOutputIsCustom = false;
    protected PaperSurfaces m_defaultPaper = PaperSurfaces.None;
    protected int m_defaultCopies = 1;
    protected OrderAutoTrim m_defaultAutoTrim = OrderAutoTrim.PAD_BOTH_ID;
    protected string m_defaultFrameName = ""; 
    protected double m_defaultFrameWidth = 0;  
    protected Color m_defaultFrameColor = Color.White;
    protected FrameMethod m_defaultFrameMethod = FrameMethod.Default;
    protected bool m_defaultFrameIsCustom = false;
    protected bool m_opiOrder = false;

    public OutputTypes DefaultOutputType
    {
      get { return m_defaultOutputType; }
      set { m_defaultOutputType = value; }
    }
    public bool DefaultOutputIsCustom
    {
      get { return m_defaultOutputIsCustom; }
      set { m_defaultOutputIsCustom = value; }
    }
    public string DefaultOutputName
    {
      get { return m_defaultOutputName; }
      set { m_defaultOutputName = value; }
    }
    public PaperSurfaces DefaultPaper
    {
      get { return m_defaultPaper; }
      set { m_defaultPaper = value; }
    }
    public int DefaultCopies
    {
      get { return m_defaultCopies; }
      set { m_defaultCopies = value; }
    }
    public OrderAutoTrim DefaultAutoTrim
    {
      get { return m_defaultAutoTrim; }
      set { m_defaultAutoTrim = value; }
    }
    public string DefaultFrameName
    {
      get { return m_defaultFrameName; }
      set { m_defaultFrameName = value; }
    }
    public bool DefaultFrameIsCustom
    {
      get { return m_defaultFrameIsCustom; }
      set { m_defaultFrameIsCustom = value; }
    }
    public double DefaultFrameWidth
    {
      get { return m_defaultFrameWidth; }
      set { m_defaultFrameWidth = value; }
    }
    public Color DefaultFrameColor
    {
      get { return m_defaultFrameColor; }
      set { m_defaultFrameColor = value; }
    }
    public FrameMethod DefaultFrameMethod
    {
      get { return m_defaultFrameMethod; }
      set { m_defaultFrameMethod = value; }
    }
    public bool OpiOrder
    {
      get { return m_opiOrder; }
      set { m_opiOrder = value; }
    }
    //------------------------------------------------
    public class Outputset
    {
      public string m_cmDisplay;//must be tied to an item for record retrieval
      public PaperSurfaces m_paper;

      public Outputset()
      {
      }
    }
    //------------------------------------------------
    public class OrderItem
    {
      /// <summary>
      /// A new item is a Pictures output with one copy, Matt paper and no template.
      /// IsFirstItemEmpty treats this state as empty because m_cmDisplay is blank.
      /// </summary>
      public string m_cmDisplay = "";//must be tied to an item for record retrieval
      public long m_outputsetId = 0;
      public OutputTypes m_outputType = OutputTypes.Pictures;
      public bool m_outputIsCustom = false;
      public string m_templateName = ""; 
      public long m_templateId = 0;
      public PaperSurfaces m_paperSurface = PaperSurfaces.Matt;
      public int m_copies = 1;
    /// <summary>
    /// Field-by-field copy. Every field is a value type or an immutable string, so the result
    /// shares nothing mutable with the source.
    /// </summary>
    public void Copy( OrderItem item )
    {
      m_cmDisplay = item.m_cmDisplay;
      m_outputsetId = item.m_outputsetId;
      m_outputType = item.m_outputType;
      m_outputIsCustom = item.m_outputIsCustom;
      m_templateName = item.m_templateName;
      m_templateId = item.m_templateId;
      m_paperSurface = item.m_paperSurface;
      m_copies = item.m_copies;
    }

      public OrderItem()
      {
      }
    }
    //------------------------------------------------
    //------------------------------------------------
    public class OrderFile
    {
      /// <summary>
      /// Per-file settings. The four crop edges are plain doubles with no range enforced here, and
      /// m_crop is stored separately from them.
      /// </summary>
      public long m_id = 0;
      public string m_fileName = "";
      public string m_frame = "";
      public bool m_frameIsCustom = false;
      public double m_frameW = 0; 
      public Color m_frameColor = Color.White;
      public FrameMethod m_frameMethod = Objects.FrameMethod.Default;
      public OrderColors m_color = OrderColors.None;
      public RotateTypes m_rotate = RotateTypes.NONE;    
      public OrderAutoTrim m_autoTrim = OrderAutoTrim.NONE;
      public OrderFlip m_flip = OrderFlip.None;
      public int m_dup = 0; 
      public string m_comment = "";
      public bool m_retouch = false;
      public bool m_crop = false;
      public double m_cropLeft = 0.0;
      public double m_cropRight = 0.0;
      public double m_cropTop = 0.0;
      public double m_cropBottom = 0.0;
      /// <summary>
      /// Entries are untyped. FirstOrderItem, LastOrderItem and Copy cast each one to OrderItem, so
      /// any other object placed here throws InvalidCastException when those members read it.
      /// </summary>
      public ArrayList m_orderItems = new ArrayList();// ArrayList of OrderItem
      /// <summary>
      /// Copy casts each entry to string, so only strings (or null) belong in this list.
      /// </summary>
      protected ArrayList m_effects = new ArrayList(); // ArrayList of string for file Effects

      /// <summary>
      /// Seeds one default OrderItem so a new file has a first item. IsFirstItemEmpty still reports
      /// it as empty until a display value or template is set.
      /// </summary>
      public OrderFile()
      {
        m_orderItems.Add( new OrderItem() );
      }

      /// <summary>
      /// Scalar fields are assigned directly. Both lists are rebuilt as new ArrayLists, and each
      /// OrderItem is cloned through OrderItem.Copy, so editing the copy's items never touches the
      /// source. Effect strings are shared, which is harmless because strings are immutable.
      /// </summary>
      public void Copy( OrderFile file )
      {
        m_id = file.m_id;
        m_fileName = file.m_fileName;
        m_frame = file.m_frame;
        m_frameIsCustom = file.m_frameIsCustom;
        m_frameW = file.m_frameW;
        m_frameColor = file.m_frameColor;
        m_frameMethod = file.m_frameMethod;
        m_color = file.m_color;
        m_rotate = file.m_rotate;
        m_autoTrim = file.m_autoTrim;
        m_flip = file.m_flip;
        m_dup = file.m_dup;
        m_comment = file.m_comment;
        m_retouch = file.m_retouch;
        m_crop = file.m_crop;
        m_cropLeft = file.m_cropLeft;
        m_cropRight = file.m_cropRight;
        m_cropTop = file.m_cropTop;
        m_cropBottom = file.m_cropBottom;
        // Replacing the list drops the default item added by this instance's constructor, so the
        // copy ends with exactly as many items as the source, zero included. An ArrayList obtained
        // earlier through OrderItems still holds the old entries.
        m_orderItems = new ArrayList();
        for( int i=0; i < file.m_orderItems.Count; i++ )
        {
          ClientOrderData.OrderItem item = (ClientOrderData.OrderItem) file.m_orderItems[i];
          ClientOrderData.OrderItem itemCopy = new OrderItem();
          itemCopy.Copy( item );
          m_orderItems.Add( itemCopy );
        }
        m_effects = new ArrayList();
        for( int i=0; i < file.m_effects.Count; i++ )
        {
          string item = (string) file.m_effects[i];
          m_effects.Add( item );
        }
      }
      
      public long ID
      {
        get { return m_id; }
        set { m_id = value; }
      }
      public string Filename
      {
        get { return m_fileName; }
        set { m_fileName = value; }
      }
      public string FrameName
      {
        get { return m_frame; }
        set { m_frame = value; }
      }
      public bool FrameIsCustom
      {
        get { return m_frameIsCustom; }
        set { m_frameIsCustom = value; }
      }
      public double FrameW
      {
        get { return m_frameW; }
        set { m_frameW = value; }
      }
      public Color FrameColor
      {
        get { return m_frameColor; }
        set { m_frameColor = value; }
      }
      public FrameMethod FrameMethod
      {
        get { return m_frameMethod; }
        set { m_frameMethod = value; }
      }
      public OrderColors EffectColor
      {
        get { return m_color; }
        set { m_color = value; }
      }
      public RotateTypes Rotate
      {
        get { return m_rotate; }
        set { m_rotate = value; }
      }
      public OrderAutoTrim AutoTrim
      {
        get { return m_autoTrim; }
        set { m_autoTrim = value; }
      }
      public OrderFlip Flip
      {
        get { return m_flip; }
        set { m_flip = value; }
      }
      public int Dup
      {
        get { return m_dup; }
        set { m_dup = value; }
      }
      public string Comment
      {
        get { return m_comment; }
        set { m_comment = value; }
      }
      public bool Retouch
      {
        get { return m_retouch; }
        set { m_retouch = value; }
      }
      public bool Crop
      {
        get { return m_crop; }
        set { m_crop = value; }
      }
      public double CropLeft
      {
        get { return m_cropLeft; }
        set { m_cropLeft = value; }
      }
      public double CropRight
      {
        get { return m_cropRight; }
        set { m_cropRight = value; }
      }
      public double CropTop
      {
        get { return m_cropTop; }
        set { m_cropTop = value; }
      }
      public double CropBottom
      {
        get { return m_cropBottom; }
        set { m_cropBottom = value; }
      }
      /// <summary>
      /// The setter stores the caller's list itself, so later changes to that list show up here.
      /// </summary>
      public ArrayList Effects
      {
        get { return m_effects; }
        set { m_effects = value; }
      }
      public ArrayList OrderItems
      {
        get { return m_orderItems; }
        set { m_orderItems = value; }
      }
      /// <summary>
      /// Returns null only when the list has been emptied or replaced by an empty one, because the
      /// constructor always adds one item.
      /// </summary>
      public ClientOrderData.OrderItem FirstOrderItem
      {
        get 
        {
          if( m_orderItems.Count == 0 ) return null;
          return (ClientOrderData.OrderItem) m_orderItems[0];
        }
      }
      /// <summary>
      /// With a single item, as after construction, this returns the same object as FirstOrderItem.
      /// </summary>
      public ClientOrderData.OrderItem LastOrderItem
      {
        get
        {
          if( m_orderItems.Count == 0 ) return null;
          return (ClientOrderData.OrderItem) m_orderItems[m_orderItems.Count - 1];
        }
      }
      /// <summary>
      /// A first item counts as empty when it is missing, when it is a Pictures item with no
      /// display value, or when it is a Package or Special item with no template name. Any other
      /// output type counts as filled. Example: a fresh OrderFile has a Pictures item with an empty
      /// m_cmDisplay, so this returns true. Setting m_outputType to Package still returns true
      /// until m_templateName is set.
      /// </summary>
      public bool IsFirstItemEmpty()
      {
        ClientOrderData.OrderItem firstItem = FirstOrderItem;
        if( firstItem == null ) return true;
        if( firstItem.m_outputType == OutputTypes.Pictures && firstItem.m_cmDisplay == "" ) return true;
        if( (firstItem.m_outputType == OutputTypes.Package ||
          firstItem.m_outputType == OutputTypes.Special) && firstItem.m_templateName == "" ) return true;
        return false;
      }
    }
    //------------------------------------------------
    public class OrderFolder
    {
      /// <summary>
      /// Has no copy method of its own. To duplicate a folder, copy each OrderFile with
      /// OrderFile.Copy into a new folder.
      /// </summary>
      public string m_folder = "";
      public System.Collections.ArrayList m_orderFiles = new ArrayList();// ArrayList of OrderFile
    };
    //------------------------------------------------
    public static void ConvertAutoTrimFormat( bool toOrderFormat, ref TelbeLia.Objects.AutoTrimTypes trimType, 
      ref TelbeLia.Objects.AutoTrimParam trimParam, ref OrderAutoTrim orderFileAutoTrim )
    {
      // The flag picks which ref arguments are read and which are written. True reads trimType and
      // trimParam and writes orderFileAutoTrim; false does the reverse. Example: Pad with Both
      // gives PAD_BOTH_ID, and PAD_BOTH_ID turns back into Pad with Both. A pair with no match
      // leaves orderFileAutoTrim as the caller passed it, so that incoming value acts as the
      // fallback.
      if( toOrderFormat ) 
      {
        if( trimType == TelbeLia.Objects.AutoTrimTypes.Cut && trimParam == TelbeLia.Objects.AutoTrimParam.Left )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.CUT_LEFT_ID;
        else if( trimType == TelbeLia.Objects.AutoTrimTypes.Cut && trimParam == TelbeLia.Objects.AutoTrimParam.Both )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.CUT_BOTH_ID;
        else if( trimType == TelbeLia.Objects.AutoTrimTypes.Cut && trimParam == TelbeLia.Objects.AutoTrimParam.Right )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.CUT_RIGHT_ID;
        else if( trimType == TelbeLia.Objects.AutoTrimTypes.Pad && trimParam == TelbeLia.Objects.AutoTrimParam.Left )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.PAD_LEFT_ID;
        else if( trimType == TelbeLia.Objects.AutoTrimTypes.Pad && trimParam == TelbeLia.Objects.AutoTrimParam.Both )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.PAD_BOTH_ID;
        else if( trimType == TelbeLia.Objects.AutoTrimTypes.Pad && trimParam == TelbeLia.Objects.AutoTrimParam.Right )
          orderFileAutoTrim = ClientOrderData.OrderAutoTrim.PAD_RIGHT_ID;
      }
      else //to TelbeLia format
      {
        // NONE, or any value outside the six listed, leaves trimType and trimParam unchanged, so
        // their incoming values become the result.
        if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.CUT_LEFT_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Cut;
          trimParam = TelbeLia.Objects.AutoTrimParam.Left;
        }
        else if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.CUT_BOTH_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Cut;
          trimParam = TelbeLia.Objects.AutoTrimParam.Both;
        }
        else if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.CUT_RIGHT_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Cut;
          trimParam = TelbeLia.Objects.AutoTrimParam.Right;
        }
        else if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.PAD_LEFT_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Pad;
          trimParam = TelbeLia.Objects.AutoTrimParam.Left;
        }
        else if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.PAD_BOTH_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Pad;
          trimParam = TelbeLia.Objects.AutoTrimParam.Both;
        }
        else if( orderFileAutoTrim == ClientOrderData.OrderAutoTrim.PAD_RIGHT_ID )
        {
          trimType = TelbeLia.Objects.AutoTrimTypes.Pad;
          trimParam = TelbeLia.Objects.AutoTrimParam.Right;
        }
      }
    }
    //------------------------------------------------
  }
  // -----------------------------------------------------------------------------
  // CLASS: AlbumShippedCustomer
  // -----------------------------------------------------------------------------
	public class AlbumShippedCustomer : CustomerData
	{
    /// <summary>
    /// m_shipment is not copied or compared, and the SDK conversion only ever sets it to null, so
    /// it lives only on the instance it was assigned to.
    /// </summary>
    protected long m_copies = 0;
    protected string m_shipMethod = String.Empty;
    protected string m_comment = String.Empty;
    protected TelbeLia.Shipment.ShipmentEx m_shipment = null;

    // -----------------------
    // Class Methods 
    // -----------------------
    #region Class Methods

    public AlbumShippedCustomer()
    {
    }

    /// <summary>
    /// Builds the new instance through Copy, so Shipment starts as null instead of being taken from
    /// customer.
    /// </summary>
    public AlbumShippedCustomer( AlbumShippedCustomer customer )
    {
      Copy( customer );
    }

    /// <summary>
    /// Copies the count, ship method and comment, then lets CustomerData.Copy handle the inherited
    /// fields. Shipment keeps this instance's current value.
    /// </summary>
    public void Copy( AlbumShippedCustomer customer )
    {
      m_copies = customer.m_copies;
      m_shipMethod = customer.m_shipMethod;
      m_comment = customer.m_comment;
      base.Copy( customer );
    }

    /// <summary>
    /// Checks copies, then ship method, then the CustomerData fields, and returns at the first
    /// difference. Comment and Shipment take no part, so two customers that differ only in comment
    /// count as equal.
    /// </summary>
    public bool IsEqual( AlbumShippedCustomer customer )
    {
      if( m_copies != customer.m_copies ) return false;
      if( m_shipMethod != customer.m_shipMethod ) return false;
      if( !base.IsEqual( customer ) ) return false;
      
      return true;
    }

    #endregion // Class Methods

    #region Properties

    public long Copies
    {
      get { return m_copies; }
      set { m_copies = value; }
    }
    public TelbeLia.Shipment.ShipmentEx Shipment
    {
      get { return m_shipment; }
      set { m_shipment = value; }
    }
    public string ShipMethod
    {
      get { return m_shipMethod; }
      set { m_shipMethod = value; }
    }
    public string Comment
    {
      get { return m_comment; }
      set { m_comment = value; }
    }
    #endregion // Properties

    #region Additional functionality for OrderRoutine project

    /// <summary>
    /// Maps the customer onto a new SDK shipment record field by field. StreetNumber travels in
    /// Neighborhood, Phone in Phone1 and Cellular in Phone2. CreateAlbumShippedCustomer applies the
    /// same pairs in reverse, so these fields survive a round trip. Comment and Shipment are not
    /// carried.
    /// </summary>
    static public OrderRoutineSDK.OrderRoutine_ShipmentData CreateOrderRoutine_ShipmentData(
      AlbumShippedCustomer shippedCustomer)
    {
      OrderRoutineSDK.OrderRoutine_ShipmentData shipmentData = 
        new OrderRoutineSDK.OrderRoutine_ShipmentData();
      shipmentData.FirstName = shippedCustomer.FirstName;
      shipmentData.MiddleName = shippedCustomer.MiddleName;
      shipmentData.LastName = shippedCustomer.LastName;
      shipmentData.Street = shippedCustomer.Street;
      shipmentData.Neighborhood = shippedCustomer.StreetNumber;
      shipmentData.City = shippedCustomer.City;
      shipmentData.State = shippedCustomer.State;
      shipmentData.Country = shippedCustomer.Country;
      shipmentData.ZipCode = shippedCustomer.ZipCode;
      shipmentData.Phone1 = shippedCustomer.Phone;
      shipmentData.Phone2 = shippedCustomer.Cellular;
      shipmentData.Fax = shippedCustomer.Fax;
      shipmentData.Email = shippedCustomer.Email;
      shipmentData.CopiesCount = shippedCustomer.Copies;
      shipmentData.ShipmentMethod = shippedCustomer.ShipMethod;
      return shipmentData;
    }

    /// <summary>
    /// The reverse of CreateOrderRoutine_ShipmentData. The result has the comment a new instance
    /// starts with and a null Shipment, and any inherited field not listed keeps its initial value.
    /// </summary>
    static public AlbumShippedCustomer CreateAlbumShippedCustomer(
      OrderRoutineSDK.OrderRoutine_ShipmentData shipmentData )
    {
      AlbumShippedCustomer shippedCustomer = new AlbumShippedCustomer();
      shippedCustomer.FirstName = shipmentData.FirstName;
      shippedCustomer.MiddleName = shipmentData.MiddleName;
      shippedCustomer.LastName = shipmentData.LastName;
      shippedCustomer.Street = shipmentData.Street;
      shippedCustomer.StreetNumber = shipmentData.Neighborhood; 
      shippedCustomer.City = shipmentData.City;
      shippedCustomer.State = shipmentData.State;
      shippedCustomer.Country = shipmentData.Country;
      shippedCustomer.ZipCode = shipmentData.ZipCode;
      shippedCustomer.Phone = shipmentData.Phone1;
      shippedCustomer.Cellular = shipmentData.Phone2;
      shippedCustomer.Fax = shipmentData.Fax;
      shippedCustomer.Email = shipmentData.Email;
      shippedCustomer.Copies = shipmentData.CopiesCount;
      shippedCustomer.Shipment = null;
      shippedCustomer.ShipMethod = shipmentData.ShipmentMethod;
      return shippedCustomer;
    }

    #endregion // Additional functionality
  }
}
