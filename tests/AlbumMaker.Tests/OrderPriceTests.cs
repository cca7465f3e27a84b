using System.IO;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.OrderingAddedFeatures;
using TelbeLia.Shipment;
using Xunit;

// The code under test keeps its state in statics (engines, tracer, current folder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlbumMaker.Tests
{
    /// <summary>The order's totals from Prices.dat.</summary>
    public class OrderPriceTests
    {
        // Prices.dat as PricesFile writes and reads it: a first group, and a group for customer C-7.
        private static PricesFile WrittenAndReadPrices()
        {
            var prices = new PricesFile();
            var first = new PriceGroup { GroupName = "All" };
            var book = new AlbumPriceData { Name = "Book", BasicPageCount = 10, BasicPrice = 20, AddPageCount = 4, AddPrice = 3 };
            book.Covers.Add(new AlbumCoverPriceData { Material = "Leather", Color = "Black", Price = 5 });
            first.AlbumPrices.Add(book);
            var club = new PriceGroup { GroupName = "Club" };
            club.Customers.Add("C-7");
            club.AlbumPrices.Add(new AlbumPriceData { Name = "Book", BasicPageCount = 10, BasicPrice = 15 });
            prices.Groups.Add(first);
            prices.Groups.Add(club);
            prices.ShipmentPrices.Add(new ShipmentPriceData { Method = "Post", Price = 4 });
            prices.NonPrintablePrices.Add(new NonPrintablePriceData { ItemType = NonPrintablePriceData.NonPrintableTypes.CDOutput, Name = "CD", Price = 2.5 });

            string path = Path.GetTempFileName();
            Assert.True(prices.WritePrices(path));
            var read = new PricesFile();
            Assert.True(read.ReadPrices(path));
            File.Delete(path);
            return read;
        }

        [Fact]
        public void OrderTotalAddsPagesCoverCouponCdTaxAndShipment()
        {
            var order = new AlbumOrderData { PhysicalAlbumName = "book", CoverMaterial = "leather", CoverColor = "black", Shipment = true };
            for (int i = 0; i < 8; i++)
                order.Pages.Add(new AlbumOrderData.AlbumPage(order)); // 8 spreads: 16 middle pages
            order.OrderData.Copies = 3;
            order.OrderData.CDOutput = 1;
            order.ShippedCustomers.Add(new AlbumShippedCustomer { Copies = 3, ShipMethod = "post" });
            var local = new LocalCommonData { DisplayCDOutput = true, CalcutateTaxes = true, AllowOrderShipment = true };
            local.Taxes.Add(new LocalCommonData.Tax { Name = "VAT", Value = 17 });

            OrderPriceData price = OrderPriceData.CalculatePrice(local, order, order.ShippedCustomers, 0, new AlbumTypeData(),
                WrittenAndReadPrices(), new FixedPercentCoupon { PercentDiscount = 10 }, null);

            Assert.Equal(26f, price.AlbumBlockPrice, 2);   // 20 + 6 extra pages in 2 blocks of 4 at 3
            Assert.Equal(5f, price.CoverPrice, 2);
            Assert.Equal(9.3f, price.Discount, 2);         // 10% of 3 x 31
            Assert.Equal(86.2f, price.OrderPrice, 2);      // 83.7 + one CD at 2.5
            Assert.Equal(14.65f, Assert.Single(price.Taxes).Price, 2);
            Assert.Equal(4f, price.ShipmentPrice, 2);
            Assert.Equal(104.85f, price.TotalPrice, 2);
        }

        [Theory]
        [InlineData("c-7", 15.0)]   // the customer's own group
        [InlineData("X-1", 20.0)]   // anyone else: the first group
        public void AlbumPriceComesFromTheCustomersGroup(string customer, double basicPrice)
        {
            var order = new AlbumOrderData { PhysicalAlbumName = "Book" };
            order.OrderData.CustomerNumber = customer;

            Assert.Equal(basicPrice, OrderPriceData.GetAlbumPriceData(WrittenAndReadPrices(), order).BasicPrice);
        }

        [Fact]
        public void ShipmentPriceTakesTheChosenShipmentOrThePricesFileMethod()
        {
            var chosen = new AlbumShippedCustomer { Copies = 1, Shipment = new ShipmentEx { Price = 7.5f } };
            var byMethod = new AlbumShippedCustomer { Copies = 2, ShipMethod = "POST" };
            var noCopies = new AlbumShippedCustomer { Copies = 0, ShipMethod = "Post" };

            float price = OrderPriceData.CalculateShipmentPrice(
                new System.Collections.Generic.List<AlbumShippedCustomer> { chosen, byMethod, noCopies }, WrittenAndReadPrices());

            Assert.Equal(11.5f, price, 2);
        }

        [Theory]
        [InlineData(1.29, "1{0}29")]
        [InlineData(2.996, "3{0}00")]
        public void APriceIsShownToTheNearestCent(double value, string shown)
        {
            Assert.Equal("$" + string.Format(shown, ObdeVan.ObdeVan.Config.DecimalSep), ObdeVan.ObdeVan.Config.ToPrice(value, "$"));
        }
    }
}
