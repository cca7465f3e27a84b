/*
 * Delivers by a chosen Shipment, optionally within a ShipmentGroup. It builds AlbumShippedCustomer
 * records that hold the customer data, a copy count and a ShipmentEx snapshot of the method with a
 * computed price. The record attached to each order item has its price set to zero. The record for
 * the basket is priced for the total quantity. IsValid requires a Shipment before these builders
 * run.
 */
using System;
using TelbeLia.Shipment;
using AlbumMaker;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class ShipmentItem : DeliveryItem
    {
        private Shipment m_shipment;
        public Shipment Shipment
        {
            get { return m_shipment; }
            set { m_shipment = value; }
        }

        /// <summary>
        /// Optional; when it is null or a common group, the snapshot's GroupName stays empty.
        /// </summary>
        private ShipmentGroup m_shipmentGroup;
        public ShipmentGroup ShipmentGroup
        {
            get { return m_shipmentGroup; }
            set { m_shipmentGroup = value; }
        }

        public ShipmentItem()
        {
        }

        /// <summary>
        /// Asks the shipment for the price of the quantity, narrowed to ushort, then rounds it to
        /// two decimals, so 12.3456 becomes 12.35. The shipment must not be null, because its
        /// members are read directly. Kind is the text that ShipmentFactory gives for this
        /// shipment.
        /// </summary>
        protected ShipmentEx CreateShipment(Shipment shipment, ShipmentGroup group, uint quantity)
        {
            ShipmentEx shipmentEx = new ShipmentEx();
            float price = shipment.CalculateShipmentPrice((ushort)quantity);
            price = (float)Math.Round(price, 2);

            string stGroup = String.Empty;
            if (group != null)
            {
                if (!ShipmentEngine.IsCommonShipmentGroup(group))
                {
                    stGroup = group.GroupName;
                };
            };

            shipmentEx.Guid = shipment.Guid;
            shipmentEx.GroupName = stGroup;
            shipmentEx.Name = shipment.Name;
            shipmentEx.Description = shipment.Description;
            shipmentEx.Kind = ShipmentFactory.GetItem(shipment).Text;
            shipmentEx.Price = price;
            return shipmentEx;
        }

        protected AlbumShippedCustomer CreateAlbumShippedCustomer(CustomerData customerData, ShipmentGroup group, Shipment shipment, uint quantity)
        {
            AlbumShippedCustomer albumShippedCustomer = new AlbumShippedCustomer();
            albumShippedCustomer.Copy(customerData);
            albumShippedCustomer.Copies = quantity;
            albumShippedCustomer.Shipment = CreateShipment(shipment, group, quantity);
            return albumShippedCustomer;
        }

        /// <summary>
        /// Uses this item's customer data, group and shipment, with a caller-given count for one
        /// order item.
        /// </summary>
        protected AlbumShippedCustomer CreateAlbumShippedCustomer(uint quantity)
        {
            return CreateAlbumShippedCustomer(CustomerData, ShipmentGroup, Shipment, quantity);
        }

        /// <summary>
        /// Same as above, but with the total Quantity of all items.
        /// </summary>
        protected AlbumShippedCustomer CreateAlbumShippedCustomer()
        {
            return CreateAlbumShippedCustomer(CustomerData, ShipmentGroup, Shipment, Quantity);
        }

        /// <summary>
        /// The basket entry carries the priced record for the whole quantity.
        /// </summary>
        protected override DeliveryInfo CreateDeliveryInfo()
        {
            ShipmentInfo deliveryInfo = new ShipmentInfo();

            deliveryInfo.ShippedCustomer = CreateAlbumShippedCustomer();
            return deliveryInfo;
        }

        /// <summary>
        /// Zeroes the price on the record for a single order item; the priced record is the one
        /// that CreateDeliveryInfo builds for the basket. It sets the Shipment flag and always
        /// returns true.
        /// </summary>
        protected override bool Associate(AlbumOrderData albumOrderData, ushort quantity)
        {
            bool rslt = true;

            AlbumShippedCustomer albumShippedCustomer = CreateAlbumShippedCustomer((uint)quantity);
            albumShippedCustomer.Shipment.Price = 0f;
            albumOrderData.Shipment = true;
            albumOrderData.ShippedCustomers.Add(albumShippedCustomer);
            return rslt;
        }

        /// <summary>
        /// Fails only when no Shipment is set, and then stores the message from ApplicationTexts in
        /// LastError for the caller.
        /// </summary>
        public override bool IsValid()
        {
            bool rslt = (Shipment != null);
            if(!rslt)
            {
                m_lastError = ApplicationTexts.Global.Text(63124);
            };
            return rslt;
        }
    }
}
