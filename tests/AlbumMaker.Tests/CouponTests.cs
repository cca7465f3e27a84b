using TelbeLia.OrderingAddedFeatures;
using Xunit;

namespace AlbumMaker.Tests
{
    public class CouponTests
    {
        [Fact]
        public void StairCouponTakesTheHighestStairReached()
        {
            var coupon = new FixedPercentStairCoupon();
            coupon.Stairs.Add(new Stair { Quantity = 2, Discount = 10 });
            coupon.Stairs.Add(new Stair { Quantity = 5, Discount = 20 });

            Assert.Equal(0f, coupon.CalculateOrderDiscount(100f, 1));
            Assert.Equal(10f, coupon.CalculateOrderDiscount(100f, 4));
            Assert.Equal(20f, coupon.CalculateOrderDiscount(100f, 7));
        }
    }
}
