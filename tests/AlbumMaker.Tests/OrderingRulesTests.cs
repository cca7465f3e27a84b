using System;
using System.Collections.Generic;
using System.IO;
using TelbeLia.FinishingLogics;
using TelbeLia.Objects;
using TelbeLia.OrderingAddedFeatures;
using TelbeLia.Shipment;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>The coupon, shipment and finishing rules the order uses, and their data files.</summary>
    public class OrderingRulesTests
    {
        private static StairCoupon WithStairs(StairCoupon coupon)
        {
            coupon.Stairs.Add(new Stair { Quantity = 2, Discount = 10 });
            coupon.Stairs.Add(new Stair { Quantity = 5, Discount = 20 });
            return coupon;
        }

        [Fact]
        public void EachCouponKindComputesItsDiscount()
        {
            // 8 albums at 50
            Assert.Equal(5f, new FixedAmountCoupon { Discount = 5 }.CalculateOrderDiscount(400, 8));
            Assert.Equal(10f, new FixedAmountQuantitiesCoupon { Discount = 5, Quantity = 3 }.CalculateOrderDiscount(400, 8));
            Assert.Equal(40f, new FixedPercentCoupon { PercentDiscount = 10 }.CalculateOrderDiscount(400, 8));
            Assert.Equal(50f, new FixedPercentQuantitiesCoupon { PercentDiscount = 50, Quantity = 3 }.CalculateOrderDiscount(400, 8));
            Assert.Equal(20f, WithStairs(new FixedAmountStairCoupon()).CalculateOrderDiscount(400, 8));
            Assert.Equal(30f, WithStairs(new AmountStairCoupon()).CalculateOrderDiscount(400, 8));
            // albums 2-4 get 10%, albums 5-8 get 20%
            Assert.Equal(55f, WithStairs(new PercentStairCoupon()).CalculateOrderDiscount(400, 8));
        }

        [Fact]
        public void DiscountNeverTakesTheOrderBelowZero()
        {
            float price, discount, before;
            new FixedAmountCoupon { Discount = 100 }.CalculateOrderPrice(30, 2, out price, out discount, out before);

            Assert.Equal(0f, price);
            Assert.Equal(60f, before);
        }

        private class CodeCheck : CouponsEngine
        {
            public static Coupon Find(List<Coupon> coupons, string code, List<CouponHistoryItem> history)
            {
                return GetCoupon(coupons, code, history);
            }
        }

        [Fact]
        public void SingleUseCodeIsRefusedOnceInTheHistory()
        {
            var once = new FixedAmountCoupon { Guid = Guid.NewGuid(), SingleUseCode = true };
            once.Codes.AddRange(new[] { "A1", "B2" });
            var coupons = new List<Coupon> { once };
            var history = new List<CouponHistoryItem> { new CouponHistoryItem(once.Guid, "a1", once.FromDate, once.ToDate, "1001", DateTime.Today) };

            Assert.Null(CodeCheck.Find(coupons, "A1", history));
            Assert.Same(once, CodeCheck.Find(coupons, "B2", history));
            Assert.Null(CodeCheck.Find(coupons, "C3", history));
            once.SingleUseCode = false;
            Assert.Same(once, CodeCheck.Find(coupons, "A1", history));
        }

        [Theory]
        [InlineData(2, 10f)]   // the end of the first range
        [InlineData(3, 7f)]    // a middle range
        [InlineData(9, 4f)]    // past the last range
        public void QuantityShipmentTakesThePriceOfItsRange(int quantity, float price)
        {
            var shipment = new QuantitiesDiscountAmountShipment();
            shipment.Prices.Add(new PriceItem { Quantity = 2, Price = 10 });
            shipment.Prices.Add(new PriceItem { Quantity = 5, Price = 7 });
            shipment.Prices.Add(new PriceItem { Quantity = 8, Price = 4 });

            Assert.Equal(price, shipment.CalculateShipmentPrice((ushort)quantity));
        }

        private static FinishingMethod Method(double price, bool selected = true, bool free = false)
        {
            return new FinishingMethod { Price = price, Selected = selected, FreeOfCharge = free };
        }

        [Fact]
        public void FinishingPriceCountsSelectedPaidMethodsWhereTheyApply()
        {
            var type = new AlbumTypeData { EditableCover = true };
            type.AlbumCovers.Add(new AlbumCoverData { Material = "Linen", Color = "Red" });
            var order = new AlbumOrderData();
            for (int i = 0; i < 6; i++)
                order.Pages.Add(new AlbumOrderData.AlbumPage(order)); // 12 pages less the cover: 10
            var pages = new AlbumPageFinising();
            pages.Methods.Add(Method(0.5));
            pages.Methods.Add(Method(100, selected: false));
            pages.Methods.Add(Method(100, free: true));
            var printedCover = new PrintableCoverFinising();
            printedCover.Methods.Add(Method(7));
            var externalCover = new ExternalCoverFinising();
            externalCover.Methods.Add(Method(9));
            var finishings = new List<Finishing> { pages, printedCover, externalCover };

            Assert.Equal(12f, OrderPriceData.CalculateFinishingPrice(finishings, order, type));
            order.CoverMaterial = "Linen";
            order.CoverColor = "Red";
            Assert.Equal(14f, OrderPriceData.CalculateFinishingPrice(finishings, order, type));
        }

        [Fact]
        public void FinishingsSavedForAnAlbumTypeLoadBack()
        {
            var finishing = new AlbumFinising { Guid = Guid.NewGuid(), Name = "Box" };
            finishing.Methods.Add(new FinishingMethod(Guid.NewGuid(), "Wood", false, 12.5, true));
            string path = Path.GetTempFileName();
            FinishingEngine.SetFinishings("book", new List<Finishing> { finishing });
            Assert.True(FinishingEngine.Save(path));
            FinishingEngine.SetFinishings("book", null);

            Assert.True(FinishingEngine.Load(path));
            File.Delete(path);
            Finishing loaded = Assert.Single(FinishingEngine.GetFinishings("book"));
            Assert.IsType<AlbumFinising>(loaded);
            Assert.Equal(12.5, Assert.Single(loaded.Methods).Price);
            Assert.Same(loaded, loaded.Methods[0].Owner);
            Assert.Empty(FinishingEngine.GetFinishings("poster"));
        }

        [Fact]
        public void ShipmentsSavedLoadForTheirProduct()
        {
            var byQuantity = new QuantitiesDiscountAmountShipment { Name = "Courier" };
            byQuantity.Prices.Add(new PriceItem { Quantity = 1, Price = 9 });
            byQuantity.Prices.Add(new PriceItem { Quantity = 99, Price = 6 });
            byQuantity.Products.Add("book");
            var common = ShipmentEngine.CreateCommonShipmentGroup();
            common.Items.Add(byQuantity);
            var posters = ShipmentEngine.CreateRegularShipmentGroup("Posters");
            var tube = new FixedAmountShipment { Price = 3 };
            tube.Products.Add("poster");
            posters.Items.Add(tube);
            string path = Path.GetTempFileName();
            Assert.True(ShipmentEngine.SaveShipments(path, new List<ShipmentGroup> { common, posters }));

            List<ShipmentGroup> loaded = ShipmentEngine.LoadShipments(path, "book");
            File.Delete(path);
            ShipmentGroup group = Assert.Single(loaded);
            ShipmentEx chosen = ShipmentEx.CreateShipment(group, group.Items[0], 4);
            Assert.Equal("Courier", chosen.Name);
            Assert.Equal(string.Empty, chosen.GroupName);
            Assert.Equal(6f, chosen.Price);
        }

        [Fact]
        public void CouponsSavedLoadWhenAvailableForTheProduct()
        {
            var current = WithStairs(new PercentStairCoupon { Name = "Spring", FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(1) });
            current.Products.Add("book");
            var expired = new FixedPercentCoupon { PercentDiscount = 5, FromDate = DateTime.Today.AddDays(-9), ToDate = DateTime.Today.AddDays(-1) };
            expired.Products.Add("book");
            var other = new FixedAmountCoupon { Discount = 3 };
            other.Products.Add("poster");
            string path = Path.GetTempFileName();
            Assert.True(CouponsEngine.SaveCoupons(path, new List<Coupon> { current, expired, other }));

            List<Coupon> loaded = CouponsEngine.LoadCoupons(path, "book");
            File.Delete(path);
            var spring = Assert.IsType<PercentStairCoupon>(Assert.Single(loaded));
            Assert.Equal("Spring", spring.Name);
            Assert.Equal(55f, spring.CalculateOrderDiscount(400, 8));
        }
    }
}
