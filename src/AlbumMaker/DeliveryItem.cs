/*
 * Holds one delivery destination: a map from order items to copy counts plus the customer data for
 * that destination. It pushes this either into each item's album order data or into a shopping
 * basket as one delivery entry. The two virtual hooks, Associate(AlbumOrderData, ushort) and
 * CreateDeliveryInfo, do the kind-specific work. The base versions return false and null, so a
 * plain DeliveryItem fails both public Associate calls.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Objects;
using TelbeLia.Shipment;
using AlbumMaker;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class DeliveryItem
    {
        /// <summary>
        /// The base class never writes this; derived classes set it when a check fails, as
        /// ShipmentItem.IsValid does.
        /// </summary>
        protected string m_lastError = String.Empty;
        public string LastError
        {
            get
            {
                return m_lastError;
            }
        }

        private Dictionary<OrderItem, uint> m_items;
        public Dictionary<OrderItem, uint> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }
        /// <summary>
        /// Sums the copy counts of all items, for example 2 and 3 copies give 5; yields 0 when
        /// Items is null or empty.
        /// </summary>
        public uint Quantity
        {
            get
            {
                uint n = 0;
                if (Items != null)
                {
                    foreach(KeyValuePair<OrderItem, uint> item in Items) {
                        uint x = item.Value;
                        n += x;
                    };
                };
                return n;
            }
        }

        private CustomerData m_customerData;
        public CustomerData CustomerData
        {
            get { return m_customerData; }
            set { m_customerData = value; }
        }

        private object m_tag;
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        /// <summary>
        /// Starts with an empty map and customer record so Quantity and both Associate methods have
        /// something to read; the Items setter can later replace the map, even with null.
        /// </summary>
        public DeliveryItem()
        {
            Items = new Dictionary<OrderItem, uint>();
            CustomerData = new CustomerData();
        }

        /// <summary>
        /// Returns false if the item is not in Items or has a count of zero; otherwise it passes
        /// the count, narrowed to ushort, to the virtual overload. Each assignment inside an if
        /// keeps the result of the check that stopped it.
        /// </summary>
        public bool Associate(OrderItem orderItem)
        {
            AlbumOrderData data = orderItem.AlbumOrderData;
            bool rslt = true;
            if (rslt = Items.ContainsKey(orderItem))
            {
                ushort quantity = (ushort)Items[orderItem];
                if (rslt = quantity > 0)
                {
                    rslt = Associate(data, quantity);
                };
            };

            return rslt;
        }

        /// <summary>
        /// Hook for derived classes; returning false makes every association fail on a plain
        /// DeliveryItem.
        /// </summary>
        protected virtual bool Associate(AlbumOrderData albumOrderData, ushort quantity)
        {
            return false;
        }

        protected virtual DeliveryInfo CreateDeliveryInfo()
        {
            return null;
        }

        /// <summary>
        /// Builds one DeliveryInfo through the hook and copies every item into it, keyed by
        /// ShoppingBasket.CreateKey of its album data. It adds that entry to the basket only when
        /// at least one item was copied, so an empty Items returns false and leaves the basket
        /// unchanged.
        /// </summary>
        public bool Associate(ShoppingBasket shoppingBasket)
        {
            bool rslt = true;

            DeliveryInfo deliveryInfo = CreateDeliveryInfo();
            if(rslt = (deliveryInfo != null))
            {
                foreach (KeyValuePair<OrderItem, uint> item in Items)
                {
                    AlbumOrderData data = item.Key.AlbumOrderData;
                    uint quantity = item.Value;
                    deliveryInfo.Items.Add(ShoppingBasket.CreateKey(data), quantity);
                };
                if (rslt = deliveryInfo.Items.Count > 0)
                {
                    shoppingBasket.DeliveryItems.Add(deliveryInfo);
                };
            };
            return rslt;
        }

        /// <summary>
        /// Always valid here; ShipmentItem overrides this to require a shipment.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }
    }

}
