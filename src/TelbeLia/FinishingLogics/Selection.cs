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
    /// How the methods of a finishing are chosen at order time: one of them, or any of them.
    /// </summary>
    public enum Selection
    {
        Single,
        Multiple
    }
}
