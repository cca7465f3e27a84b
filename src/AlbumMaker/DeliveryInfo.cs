/*
 * Describes how an album's prints are delivered. A shared map of picture name to copy count is
 * extended by two variants: shipping to a customer, or pickup at a self-pickup point. Each
 * variant's copy constructor first copies the count map through the base constructor, then
 * duplicates its own data. Clone calls that copy constructor, so callers holding the abstract type
 * get a separate object of the right variant.
 */
using System.Collections.Generic;

using TelbeLia;
using TelbeLia.Objects;

namespace AlbumMaker
{
    public abstract class DeliveryInfo
    {
        /// <summary>
        /// Created per instance, so a copy made through the copy constructor never shares this map
        /// with its source.
        /// </summary>
        private Dictionary<string /* pictureName */, uint /* copiesCount */> m_items =
            new Dictionary<string, uint>();

        public Dictionary<string, uint> Items
        {
            get { return m_items; }
        }

        public DeliveryInfo()
        {
        }

        public DeliveryInfo(DeliveryInfo deliveryInfo)
        {
            // Source keys are unique and the target map starts empty, so Add cannot hit a
            // duplicate key here.
            Dictionary<string, uint>.Enumerator enumer = deliveryInfo.Items.GetEnumerator();
            while (enumer.MoveNext())
            {
                string name = enumer.Current.Key;
                uint copiesCount = enumer.Current.Value;
                Items.Add(name, copiesCount);
            }
        }

        public abstract DeliveryInfo Clone();
    }

    public class ShipmentInfo : DeliveryInfo
    {
        private AlbumShippedCustomer m_shippedCustomer;

        public AlbumShippedCustomer ShippedCustomer
        {
            get { return m_shippedCustomer; }
            set { m_shippedCustomer = value; }
        }

        public ShipmentInfo()
        {
        }

        /// <summary>
        /// A null ShippedCustomer in the source leaves the copy's null. Otherwise a new
        /// AlbumShippedCustomer is built from the source's, then Comment, Copies and ShipMethod are
        /// assigned again. Shipment is replaced with a new ShipmentEx built from the source's
        /// shipment.
        /// </summary>
        public ShipmentInfo(ShipmentInfo shipmentInfo) : base(shipmentInfo)
        {
            if (shipmentInfo.ShippedCustomer == null)
                return;
            ShippedCustomer =
                new AlbumShippedCustomer(shipmentInfo.ShippedCustomer);
            ShippedCustomer.Comment = shipmentInfo.ShippedCustomer.Comment;
            ShippedCustomer.Copies = shipmentInfo.ShippedCustomer.Copies;
            ShippedCustomer.Shipment =
                new TelbeLia.Shipment.ShipmentEx(shipmentInfo.ShippedCustomer.Shipment);
            ShippedCustomer.ShipMethod = shipmentInfo.ShippedCustomer.ShipMethod;

        }

        public override DeliveryInfo Clone()
        {
            return new ShipmentInfo(this);
        }
    }

    public class SelfDeliveryInfo : DeliveryInfo
    {
        private TelbeLia.Objects.CustomerData m_customerData;
        private TelbeLia.Objects.SelfPickupPointData m_selfDeliveryData;

        public TelbeLia.Objects.CustomerData CustomerData
        {
            get { return m_customerData; }
            set { m_customerData = value; }
        }

        public TelbeLia.Objects.SelfPickupPointData SelfDeliveryData
        {
            get { return m_selfDeliveryData; }
            set { m_selfDeliveryData = value; }
        }

        public SelfDeliveryInfo()
        {
        }

        /// <summary>
        /// CustomerData and SelfDeliveryData are each copied only when non-null: customer data into
        /// a fresh object through Copy, pickup data through its own Copy method.
        /// </summary>
        public SelfDeliveryInfo(SelfDeliveryInfo selfDeliveryInfo)
            : base(selfDeliveryInfo)
        {
            if (selfDeliveryInfo.CustomerData != null)
            {
                CustomerData = new TelbeLia.Objects.CustomerData();
                CustomerData.Copy(selfDeliveryInfo.CustomerData);
            }
            else
                CustomerData = null;

            if (selfDeliveryInfo.SelfDeliveryData != null)
            {
                SelfDeliveryData = selfDeliveryInfo.SelfDeliveryData.Copy();
            }
            else
                SelfDeliveryData = null;
        }

        public override DeliveryInfo Clone()
        {
            return new SelfDeliveryInfo(this);
        }
    }
}
