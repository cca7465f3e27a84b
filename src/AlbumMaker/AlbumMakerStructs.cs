/*
 * Declares callback types and small enums for the album editor: completion callbacks without
 * arguments, handlers for shipment, order item and self-delivery changes, and the dialog mode,
 * delivery type and picture layer values.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using TelbeLia.Files;

namespace AlbumMaker
{
    public delegate void DelegateDownloadConfigFinished();
    public delegate void DelegateShowOrderFinished();

    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches neither member.
    /// </summary>
    public enum OpenAlbumDlgType
    {
        Open = 1,
        Delete = 2
    }

    /// <summary>
    /// The order item and shipment change handlers take the raising DeliveryItemCtrl as a typed
    /// sender, so no cast is needed.
    /// </summary>
    public delegate void ShipmentChangedEventHandler(DeliveryItemCtrl sender, ShipmentChangedEventArgs e);

    public delegate void ShipmentSelectedHandler(object sender, TelbeLia.Shipment.ShipmentGroup group, TelbeLia.Shipment.Shipment shipment);

    /// <summary>
    /// Returns bool so the raiser can read the handler's answer. With several subscribers, only the
    /// last handler's value comes back.
    /// </summary>
    public delegate bool ShipmentSelectingHandler(object sender, TelbeLia.Shipment.ShipmentGroup group, TelbeLia.Shipment.Shipment shipment);

    public delegate void OrderItemChangingEventHandler(DeliveryItemCtrl sender, OrderItemChangingEventArgs e);

    public delegate void OrderItemChangedEventHandler(DeliveryItemCtrl sender, OrderItemChangedEventArgs e);

    public delegate void OrderItemQuantityChangedEventHandler(DeliveryItemCtrl sender, OrderItemQuantityChangedEventArgs e);

    public delegate void OrderItemAddEventHandler(DeliveryItemCtrl sender, OrderItemAddEventArgs e);

    public delegate void OrderItemRemoveEventHandler(DeliveryItemCtrl sender, OrderItemRemoveEventArgs e);

    public delegate void SelfDeliverySelectedHandler(object sender, System.Data.DataSet dataSet, System.Data.DataTable dataTable, System.Data.DataRow dataRow);

    public delegate bool SelfDeliverySelectingHandler(object sender, System.Data.DataSet dataSet, System.Data.DataTable dataTable, System.Data.DataRow dataRow);

    public enum DeliveryType
    {
        SelfDelivery = 0,
        SendToAddress = 1,
        SendToCustomer = 2
    }

    public enum PictureAttributes
    {
        Foreground = 0,
        /// <summary>
        /// Background is implicitly 1.
        /// </summary>
        Background
    }
}
