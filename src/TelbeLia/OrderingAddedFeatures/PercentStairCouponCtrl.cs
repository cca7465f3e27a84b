/*
 * Percent stair coupon editor that adds nothing and inherits all behavior from StairCouponCtrl.
 */
using TelbeLia.Utilities;
using System.Windows.Forms;
using TelbeLia.Objects;

namespace TelbeLia.OrderingAddedFeatures
{
    public class PercentStairCouponCtrl : StairCouponCtrl
    {
        public PercentStairCouponCtrl()
        {
        }
    }
}
