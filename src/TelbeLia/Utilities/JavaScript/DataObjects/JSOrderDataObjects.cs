using System;
using System.Collections.Generic;

namespace TelbeLia.Utilities.JavaScript.DataObjects
{
    /// <summary>
    /// The result of applying a coupon code, as handed to the Java Script client.
    /// ResultType is 1 when the coupon is valid and active, 0 otherwise.
    /// </summary>
    public class JsCouponData
    {
        #region Properties

            public String CouponCode { get { return m_CouponCode; } set { m_CouponCode = value; } }
            public String CouponName { get { return m_CouponName; } set { m_CouponName = value; } }
            public String CouponDescription { get { return m_CouponDescription; } set { m_CouponDescription = value; } }
            public Int32 ResultType { get { return m_ResultType; } set { m_ResultType = value; } }

        #endregion

        #region Private Members

            private String m_CouponCode = String.Empty;
            private String m_CouponName = String.Empty;
            private String m_CouponDescription = String.Empty;
            private Int32 m_ResultType = 0;

        #endregion
    }

    /// <summary>
    /// A group of advanced shipment methods; the name is empty for the common group.
    /// </summary>
    public class JSAdvShipmentGroup
    {
        #region Properties

            public String Name { get { return m_Name; } set { m_Name = value; } }
            public List<JSAdvShipmentItem> ItemsList { get { return m_ItemsList; } set { m_ItemsList = value; } }

        #endregion

        #region Private Members

            private String m_Name = String.Empty;
            private List<JSAdvShipmentItem> m_ItemsList = new List<JSAdvShipmentItem>();

        #endregion
    }

    /// <summary>
    /// One advanced shipment method; Id is what the client sends back as JSShipmentData.AdvShipmentMethodId.
    /// </summary>
    public class JSAdvShipmentItem
    {
        #region Properties

            public String Id { get { return m_Id; } set { m_Id = value; } }
            public String Name { get { return m_Name; } set { m_Name = value; } }
            public String Description { get { return m_Description; } set { m_Description = value; } }
            public String PriceDescription { get { return m_PriceDescription; } set { m_PriceDescription = value; } }

        #endregion

        #region Private Members

            private String m_Id = String.Empty;
            private String m_Name = String.Empty;
            private String m_Description = String.Empty;
            private String m_PriceDescription = String.Empty;

        #endregion
    }

    /// <summary>
    /// An advanced finishing with its methods; Type is the finishing's selection kind.
    /// </summary>
    public class JSAdvFinishingGroup
    {
        #region Properties

            public String Id { get { return m_Id; } set { m_Id = value; } }
            public String Name { get { return m_Name; } set { m_Name = value; } }
            public String Description { get { return m_Description; } set { m_Description = value; } }
            public Int32 Type { get { return m_Type; } set { m_Type = value; } }
            public List<JSAdvFinishingItem> ItemsList { get { return m_ItemsList; } set { m_ItemsList = value; } }

        #endregion

        #region Private Members

            private String m_Id = String.Empty;
            private String m_Name = String.Empty;
            private String m_Description = String.Empty;
            private Int32 m_Type = 0;
            private List<JSAdvFinishingItem> m_ItemsList = new List<JSAdvFinishingItem>();

        #endregion
    }

    /// <summary>
    /// One method of an advanced finishing; Id is what the client sends back in JSOrderingSettings.SelectedAdvFinishingList.
    /// </summary>
    public class JSAdvFinishingItem
    {
        #region Properties

            public String Id { get { return m_Id; } set { m_Id = value; } }
            public String Name { get { return m_Name; } set { m_Name = value; } }
            public Int32 Type { get { return m_Type; } set { m_Type = value; } }
            public String Price { get { return m_Price; } set { m_Price = value; } }

        #endregion

        #region Private Members

            private String m_Id = String.Empty;
            private String m_Name = String.Empty;
            private Int32 m_Type = 0;
            private String m_Price = String.Empty;

        #endregion
    }
}
