namespace TelbeLia.Shipment
{
} // namespace TelbeLia.Shipment
