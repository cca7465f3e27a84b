/*
 * Stores a self-pickup point as a copy count plus an ordered list of name/value pairs, and
 * converts it to and from an XML string and the OrderRoutineSDK pickup point record. Building from
 * the SDK creates one pair per address field, named after the SDK property. The reverse direction
 * looks each name up and sets the matching SDK property by reflection, stopping at the first one
 * it cannot set. The XML and SDK conversions report failure by returning an empty string or null
 * instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelbeLia.Objects
{
  public class SelfPickupPointData
  {
    // -----------------------
    // Data 
    // -----------------------
    private int m_copies = 0;               // amount of ordered copies
    /// <summary>
    /// Items exposes this list without a setter. Both the object initializer in
    /// CreateAlbumShippedCustomer and XmlSerializer fill it by adding to this existing instance.
    /// </summary>
    private List<SelfPickupPointDataItem> m_items = new List<SelfPickupPointDataItem>();

    // -----------------------
    // Properties 
    // -----------------------
    [XmlElement]
    public int Copies
    {
      get { return m_copies; }
      set { m_copies = value ; }
    }

    [XmlElement]
    public List<SelfPickupPointDataItem> Items
    {
      get { return m_items; }
    }

    // -----------------------
    // Class Methods 
    // -----------------------
    public virtual SelfPickupPointData Copy()
    {
      // Each item is cloned through SelfPickupPointDataItem.Copy, so the result shares no items
      // with the source.
      SelfPickupPointData copiedSelfPickupPointData = new SelfPickupPointData();
      copiedSelfPickupPointData.m_copies = m_copies;
      for (int i = 0; i < m_items.Count; i++)
        copiedSelfPickupPointData.m_items.Add(m_items[i].Copy());
      return copiedSelfPickupPointData;
    }

    /// <summary>
    /// Each comparison result is stored in returnValue inside the if conditions. The method returns
    /// false at the first mismatch in copies, item count or any item, and true otherwise. Items are
    /// compared by position, so the same pairs in another order are unequal.
    /// </summary>
    public virtual bool IsEqual(SelfPickupPointData selfPickupPointData)
    {
      bool returnValue = false;
      if (returnValue = selfPickupPointData.m_copies == m_copies)
      {
        if (returnValue = selfPickupPointData.m_items.Count == m_items.Count)
        {
          for (int i = 0; i < m_items.Count; i++)
          {
            if (!(returnValue = selfPickupPointData.m_items[i].IsEqual(m_items[i])))
              break;
          }
        }
      }
      return returnValue;
    }

    // Saves the instace data into the xml string
    static public string SaveToDataString(SelfPickupPointData selfPickupPointData)
    {
      // Serializes with the runtime type, so a derived instance writes its own members too.
      // Newlines become spaces so the string stays on one line. Any exception, including one from
      // a null argument, yields an empty string.
      string dataString = string.Empty;

      try
      {
        StringWriter stringWriter = new StringWriter();
        XmlSerializer xmlSerializer = new XmlSerializer(selfPickupPointData.GetType());
        xmlSerializer.Serialize(stringWriter, selfPickupPointData);
        dataString = stringWriter.ToString().Replace(Environment.NewLine, " ");
      }
      catch
      {
        dataString = string.Empty;
      }

      return dataString;
    }

    // Loads the instance data from the xml string
    static public SelfPickupPointData LoadFromDataString(string str)
    {
      // Try to load the instance data from the xml string
      SelfPickupPointData selfPickupPointData = null;
      // Always deserializes as SelfPickupPointData. Malformed XML, a wrong root element or a null
      // string all end in the catch and return null.
      try
      {
        XmlSerializer xmlSerializer = 
          new XmlSerializer(typeof(SelfPickupPointData));
        selfPickupPointData = 
          (SelfPickupPointData)xmlSerializer.Deserialize(new StringReader(str));
      }
      catch
      {
        selfPickupPointData = null;
      }

      return selfPickupPointData;
    }

    /// <summary>
    /// Item names match the SDK property names, which is what lets SetProperyValue find those
    /// properties again later. CopiesCount is cast to int.
    /// </summary>
    static public SelfPickupPointData CreateAlbumShippedCustomer(
      OrderRoutineSDK.OrderRoutine_PickupPointData pickupPointData)
    {
      SelfPickupPointData selfPickupPointData = new SelfPickupPointData()
      {
        Items =  
        {
          new SelfPickupPointDataItem("Street", pickupPointData.Street),
          new SelfPickupPointDataItem("Neighborhood", pickupPointData.Neighborhood),
          new SelfPickupPointDataItem("City", pickupPointData.City),
          new SelfPickupPointDataItem("State", pickupPointData.State),
          new SelfPickupPointDataItem("Country", pickupPointData.Country),
          new SelfPickupPointDataItem("ZipCode", pickupPointData.ZipCode),
          new SelfPickupPointDataItem("Phone1", pickupPointData.Phone1),
          new SelfPickupPointDataItem("Phone2", pickupPointData.Phone2),
          new SelfPickupPointDataItem("Fax", pickupPointData.Fax),
          new SelfPickupPointDataItem("Email", pickupPointData.Email),
          new SelfPickupPointDataItem("PickupPointName", pickupPointData.PickupPointName),
          new SelfPickupPointDataItem("Comment", pickupPointData.Comment),
        },
        Copies = (int)pickupPointData.CopiesCount
      };
      
      return selfPickupPointData;
    }
    
    /// <summary>
    /// Finds the first item whose Name equals properyName under the culture-sensitive
    /// String.CompareTo. It then sets the public property of that name on dst to the item's string
    /// value. Returns false when no item matches, dst lacks the property, or SetValue throws, for
    /// example on a type mismatch or a read-only property.
    /// </summary>
    static private Boolean SetProperyValue(
      string properyName, SelfPickupPointData src,
      OrderRoutineSDK.OrderRoutine_PickupPointData dst )
    {
      bool returnValue = false;
      try
      {
        for (int i = 0; i < src.Items.Count; i++)
        {
          if (src.Items[i].Name.CompareTo(properyName) == 0)
          {
            Type dstType = dst.GetType();
            PropertyInfo propertyInfo = null;
            if ( (propertyInfo = dst.GetType().GetProperty(properyName)) != null)
            {
              propertyInfo.SetValue(dst, src.Items[i].Value, null);
              returnValue = true;
              break;
            }
          }
        }
      }
      catch
      {
        returnValue = false;
      }
      return returnValue;
    }

    static public OrderRoutineSDK.OrderRoutine_PickupPointData CreateOrderRoutine_PickupPointData(
      SelfPickupPointData selfPickupPointData)
    {
      // Each step runs only while all earlier steps succeeded. Example: if Items has no City pair,
      // Street and Neighborhood are set, City fails, nothing after it is tried, and null is
      // returned instead of a partly filled record.
      bool returnValue = true;

      OrderRoutineSDK.OrderRoutine_PickupPointData pickupPointData = 
        new OrderRoutineSDK.OrderRoutine_PickupPointData();

      if (returnValue)
        returnValue = SetProperyValue("Street", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Neighborhood", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("City", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("State", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Country", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("ZipCode", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Phone1", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Phone2", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Phone2", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Fax", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Email", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("PickupPointName", selfPickupPointData, pickupPointData);
      if (returnValue)
        returnValue = SetProperyValue("Comment", selfPickupPointData, pickupPointData);
      // CopiesCount is set last, and only after every named field succeeded.
      if (returnValue)
        pickupPointData.CopiesCount = selfPickupPointData.Copies;

      return returnValue ? pickupPointData : null;
    }

    /// <summary>
    /// A single name/value pair, written as XML attributes. XmlSerializer needs the parameterless
    /// constructor below.
    /// </summary>
    public class SelfPickupPointDataItem
    {
      // -----------------------
      // Data 
      // -----------------------
      private string m_name = string.Empty;
      private string m_value = string.Empty;

      // -----------------------
      // Properties 
      // -----------------------
      [XmlAttribute]
      public string Name
      {
        get { return m_name; }
        set { m_name = value; }
      }

      [XmlAttribute]
      public string Value
      {
        get { return m_value; }
        set { m_value = value; }
      }

      // -----------------------
      // Methods 
      // -----------------------
      public SelfPickupPointDataItem()
      {
      }
      public SelfPickupPointDataItem(string name, string value)
      {
        m_name = name;
        m_value = value;
      }

      public virtual SelfPickupPointDataItem Copy()
      {
        return new SelfPickupPointDataItem()
        {
          m_name = m_name,
          m_value = m_value,
        };
      }

      /// <summary>
      /// Both the name and the value must compare equal under the culture-sensitive
      /// String.CompareTo. When the names differ, the value is never compared.
      /// </summary>
      public virtual bool IsEqual(SelfPickupPointDataItem selfPickupPointDataItem)
      {
        bool returnValue = false;
        if (returnValue = (m_name.CompareTo(selfPickupPointDataItem.m_name) == 0))
          if (returnValue = (m_value.CompareTo(selfPickupPointDataItem.m_value) == 0))
          {
          }
        return returnValue;
      }
    } //public class SelfPickupPointDataItem
  } //public class SelfPickupPointData
}
