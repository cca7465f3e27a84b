/*
 * Declares only the handler signature for coupon name changes, which takes a sender and plain
 * EventArgs.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Drawing.Imaging;
using TelbeLia.Shipment;
using TelbeLia.Objects;

namespace TelbeLia.Coupons
{
	public delegate void CouponNameChangedDelegate (object setnder, EventArgs aventArgs);
}
