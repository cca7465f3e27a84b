/*
 * Defines the single-or-multiple selection mode for the finishing logic namespace.
 */
using System;
using System.Windows.Forms;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Shipment;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using TelbeLia.Coupons;

namespace TelbeLia.FinishingLogics
{
    /// <summary>
    /// The Selection enum in OrderingAddedFeatures has the same members but is a distinct type, so
    /// values must be cast between the two, not assigned.
    /// </summary>
    public enum Selection
    {
        Single,
        Multiple
    }
}
