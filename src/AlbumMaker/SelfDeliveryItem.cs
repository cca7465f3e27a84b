/*
 * Delivers to a self-pickup point that is described by one DataRow of a DataTable. The row is
 * turned into a list of column caption and value pairs with a copy count. That list is attached
 * either to each album's order data or to a self-delivery basket entry. Table and Row must both be
 * set first, or no pickup data is produced.
 */
using System.Data;
using TelbeLia.Objects;
using AlbumMaker;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class SelfDeliveryItem : DeliveryItem
    {
        private DataTable m_table;
        public DataTable Table
        {
            get { return m_table; }
            set { m_table = value; }
        }

        private DataRow m_row;
        public DataRow Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        /// <summary>
        /// Returns null unless both Table and Row are set. Each column pairs its caption with the
        /// row's value at the same index as text, so columns "Name" and "City" give two entries.
        /// Copies is set to the given quantity.
        /// </summary>
        private SelfPickupPointData CreateSelfPickupPointData(ushort quantity)
        {
            SelfPickupPointData selfPickupPointData = null;

            DataTable dataTable = Table;
            DataRow selfPickupPoint = Row;
            if (dataTable != null)
            {
                if (selfPickupPoint != null)
                {
                    selfPickupPointData = new SelfPickupPointData();

                    for (int i = 0; i < Table.Columns.Count; i++)
                    {
                        selfPickupPointData.Items.Add(new SelfPickupPointData.SelfPickupPointDataItem(dataTable.Columns[i].Caption, selfPickupPoint[i].ToString()));
                    };
                    selfPickupPointData.Copies = quantity;
                };
            };
            return selfPickupPointData;
        }

        /// <summary>
        /// Fills a new CustomerData through Copy instead of assigning this item's own instance.
        /// Copies is the total Quantity narrowed to ushort. SelfDeliveryData may be null when Table
        /// or Row is missing, yet the entry is still returned and added to the basket.
        /// </summary>
        protected override DeliveryInfo CreateDeliveryInfo()
        {
            SelfDeliveryInfo deliveryInfo = new SelfDeliveryInfo();
            deliveryInfo.CustomerData = new CustomerData();
            deliveryInfo.CustomerData.Copy(CustomerData);
            deliveryInfo.SelfDeliveryData = CreateSelfPickupPointData((ushort)Quantity);
            return deliveryInfo;
        }

        /// <summary>
        /// Marks the order data for pickup even when no pickup data could be built, and always
        /// returns true; the pickup data carries this order item's own count.
        /// </summary>
        protected override bool Associate(AlbumOrderData albumOrderData, ushort quantity)
        {
            bool rslt = true;
            albumOrderData.Pickup = true;

            SelfPickupPointData selfPickupPointData = CreateSelfPickupPointData(quantity);
            if (selfPickupPointData != null)
            {
                albumOrderData.PickupPoints.Add(selfPickupPointData);
            };
            return rslt;
        }
    }
}
