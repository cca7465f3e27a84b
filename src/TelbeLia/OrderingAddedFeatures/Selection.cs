/*
 * Defines the single-or-multiple selection mode for the ordering features namespace.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Shipment;
using TelbeLia.Coupons;


namespace TelbeLia.OrderingAddedFeatures
{
    /// <summary>
    /// This is a different type from FinishingLogics.Selection despite having the same members.
    /// Where both namespaces are imported, the bare name is ambiguous and must be qualified.
    /// </summary>
    public enum Selection
    {
        Single,
        Multiple
    }
}
