/*
 * Base of the shipment editors (FixedAmountShipmentCtrl, QuantitiesDiscountAmountShipmentCtrl):
 * the wizard and the edit dialog host one of them, hand it the shipment of its kind and ask it
 * to check and write back its own properties. Name, description and products are edited by the
 * dialogs, so the base has none of its own.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelbeLia.Shipment
{
	public class ShipmentCtrl : UserControl
	{
		/// <summary>
		/// True while the forms designer hosts the control: texts and grids are then not built.
		/// </summary>
		public static bool Designtime
		{
			get
			{
				return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
			}
		} // Designtime

		public ShipmentCtrl()
			: base()
		{
		}

		/// <summary>
		/// Writes the values of the control into the shipment.
		/// </summary>
		public virtual void GetShipmentPropertis(Shipment shipment)
		{
		} // GetShipmentPropertis

		/// <summary>
		/// Shows the values of the shipment in the control.
		/// </summary>
		public virtual void SetShipmentPropertis(Shipment shipment)
		{
		} // SetShipmentPropertis

		/// <summary>
		/// Checks the values of the control; on failure errorMessage tells why.
		/// </summary>
		public virtual bool Validate(ref string errorMessage)
		{
			return (true);
		} // Validate
	} // class ShipmentCtrl
} // namespace TelbeLia.Shipment
