/*
 * Declares the handler raised when a shipment is chosen; it passes the shipment's group and the
 * shipment itself.
 */
using TelbeLia.Objects;
using TelbeLia.Coupons;

namespace TelbeLia.Shipment
{
	public delegate void ShipmentSelectedDelegate(object sender, ShipmentGroup group, Shipment shipment);
}
