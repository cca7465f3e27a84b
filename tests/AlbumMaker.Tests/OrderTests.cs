using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AlbumMaker;
using AlbumMaker.Utils;
using TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.OrderingAddedFeatures;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>
    /// Jobs 9 to 11 on a copy of the shipped data: the album report, the order of an album into
    /// its basket folder and zip, the configuration replaced from a zip; then faults mended on
    /// their way (the basket wizard's first panel).
    /// </summary>
    public class OrderTests
    {
        private const string AlbumNumber = "60V0AT7V"; // the album shipped with the data

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        private static CommonData s_apiCommonData;
        private static string s_workingDir;

        /// <summary>Starts on a copy of the data beside the tests, as the editor starts on the data beside it.</summary>
        private static CommonData Start(out string folder)
        {
            s_apiCommonData = ObdeVan.ObdeVan.Config.CommonData;
            // The shipped data beside the tests (only its own files: runs leave other folders there).
            string from = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            folder = Path.Combine(Path.GetTempPath(), "order-" + Path.GetRandomFileName());
            foreach (string name in new[] { "Albums", "Backgrounds", "Cliparts", "Effects", "Frames", "Lang", "Masks", "MyAlbums", "Skins", "TemplateSets" })
                CopyFolder(Path.Combine(from, name), Path.Combine(folder, name));
            foreach (string file in Directory.GetFiles(from))
                if (!file.EndsWith(".dll") && !file.EndsWith(".exe") && !file.EndsWith(".pdb") && !file.EndsWith(".json") && !file.EndsWith(".config"))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            CrossPlatform.OsUtils.ApplicationStartup = folder;
            // the editor runs in its folder: the settings' relative folders (.\SubmittedOrders) are there
            s_workingDir = Environment.CurrentDirectory;
            FileSupport.ResolveWorkingDir();
            CommonData cd = new CommonData();
            Assert.True(cd.InitializeCommonCofig(false));
            MPRAppTexts.Init(cd.ConfigData.LangFolder, cd.Lang);
            ObdeVan.ObdeVan.Config.CommonData = cd;
            Assert.True(new AlbumTypeUtils(cd).ReadPhysicalAlbumsData());
            return cd;
        }

        private static void End(string folder, string startup)
        {
            CrossPlatform.OsUtils.ApplicationStartup = startup;
            Environment.CurrentDirectory = s_workingDir;
            ObdeVan.ObdeVan.Config.CommonData = s_apiCommonData;
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private static AlbumTypeData AlbumType(CommonData cd, AlbumOrderData order)
        {
            foreach (TemplateFileAlbumType type in cd.PhysAlbums)
                if (type.AlbumTypeData.Name == order.PhysicalAlbumName)
                    return type.AlbumTypeData;
            return null;
        }

        [Fact]
        public void AlbumReportShowsTheAlbumAndItsPrice()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            try
            {
                FileAlbumOrder order = new FileAlbumOrder();
                Assert.True(order.ReadAlbumOrder(cd.LocalConfig.BaseFolder, AlbumNumber, cd.ConfigData.AlbumFolder));

                // View > Show report: the report is written into the album's folder.
                ReportWriter rw = new ReportWriter();
                rw.ResourcesFolder = cd.ResourcesFolder;
                rw.Currency = cd.ConfigData.Currency;
                rw.PriceFile = cd.Prices;
                rw.CustomerData = cd.CustomerData;
                rw.PhotoLabData = cd.PhotoLab;
                rw.AlbumOrderData = order.AlbumOrder;
                rw.AlbumTypeData = AlbumType(cd, order.AlbumOrder);
                rw.AlbumOrdersBaseFolder = cd.LocalConfig.BaseFolder;
                rw.AlbumTypesBaseFolder = cd.ConfigData.AlbumFolder;
                rw.DisplayPrices = true;
                Assert.True(rw.CreatReport(), rw.LastError);

                Assert.Equal(Path.Combine(cd.LocalConfig.BaseFolder, AlbumNumber, ReportWriter.AlbumReportFileNameString), rw.AlbumReportPath);
                string html = File.ReadAllText(rw.AlbumReportPath);
                Assert.Contains("Driver album", html);
                Assert.Contains(cd.PhotoLab.Company, html);
                Assert.Contains("$29.90", html);
            }
            finally
            {
                End(folder, startup);
            }
        }

        [Fact]
        public void OrderWithACouponAndAShipmentFillsTheBasketFolderWithTheAlbumsZip()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            try
            {
                // The customer's details as the customer dialog leaves them.
                AlbumMakerEndCustomerData customer = new AlbumMakerEndCustomerData();
                customer.FirstName = "John";
                customer.LastName = "Doe";
                customer.Email = "john@example.com";
                customer.Street = "Main St";
                customer.City = "Springfield";
                ContactDetailsFile.WriteContactData(Path.Combine(folder, CommonData.USER_INI_FILE_NAME), customer, true);
                ShoppingEngine.Customer = null;
                ShoppingEngine.Shipments = null;
                ShoppingEngine.Coupons = null;

                Assert.True(ShoppingEngine.Initialize(cd));
                Assert.Equal("John", ShoppingEngine.Customer.FirstName);
                // The order dialog hands the folders on to the basket.
                ShoppingBasket.AlbumsFolder = ShoppingEngine.AlbumsFolder;
                ShoppingBasket.BasketsFolder = ShoppingEngine.BasketsFolder;
                ShoppingBasket.ZipPassword = ShoppingEngine.ZipPassword;
                OrderItem item = OrderItem.CollectOrderItems(ShoppingEngine.AlbumsFolder, ShoppingEngine.AlbumTypes,
                    OrderItem.IsMatchToOrder, OrderItem.CreateAlbumTypeKey).First(i => i.AlbumOrderData.OrderData.Number == AlbumNumber);
                item.Quantity = 1;

                Coupon coupon = CouponsEngine.GetCoupon(ShoppingEngine.Coupons, "WELCOME10", false);
                Assert.NotNull(coupon);

                ShipmentItem shipment = new ShipmentItem();
                shipment.ShipmentGroup = ShoppingEngine.Shipments[0];
                shipment.Shipment = shipment.ShipmentGroup.Items[0];
                shipment.CustomerData = customer;
                shipment.Items.Add(item, 1);

                ShoppingBasket basket = ShoppingEngine.CreateShoppingBasket(new[] { item }, new DeliveryItem[] { shipment }, coupon, "WELCOME10",
                    ShoppingEngine.Customer, ShoppingEngine.Supplier, "SBS_TEST", ShoppingEngine.PricesFile, ShoppingEngine.TaxCalculator);
                Assert.NotNull(basket);
                Assert.Equal(26.91f, basket.AlbumsPrice, 2);   // 29.90 less the coupon's 10%
                Assert.Equal(2.99f, basket.Discount, 2);
                Assert.Equal(32.91f, basket.TotalPrice, 2);    // with the shipment's 6.00

                string basketFolder = Path.Combine(ShoppingEngine.BasketsFolder, basket.Id);
                Directory.CreateDirectory(basketFolder);
                Assert.True(basket.FillShoppingBasket(basketFolder));

                Assert.True(File.Exists(Path.Combine(basketFolder, basket.TicketFileName)));
                Assert.True(File.Exists(Path.Combine(basketFolder, ShoppingBasket.ReportFileName)));
                string orderFolder = Path.Combine(basketFolder, AlbumNumber);
                Assert.Equal(20, Directory.GetFiles(Path.Combine(orderFolder, "PreviewPictures")).Length);
                string unpacked = Path.Combine(folder, "unpacked");
                Assert.True(new ZipCreator().UnZip(Path.Combine(orderFolder, "Folders.zip"), unpacked, true));
                Assert.True(File.Exists(Path.Combine(unpacked, AlbumNumber + ".aorder")));
                Assert.True(File.Exists(Path.Combine(unpacked, "page_1", "page_1.pck")));
                Assert.True(File.Exists(Path.Combine(unpacked, ShoppingBasket.ReportFileName)));
            }
            finally
            {
                End(folder, startup);
            }
        }

        [Fact]
        public void ConfigurationReplacedFromAZipIsTheOneInUse()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            try
            {
                // A configuration package: the content folders of the shipped data, one album
                // type renamed.
                string package = Path.Combine(folder, "package");
                foreach (string name in new[] { "Backgrounds", "Cliparts", "Masks", "Effects", "Frames", "Albums", "TemplateSets" })
                    CopyFolder(Path.Combine(folder, name), Path.Combine(package, name));
                Directory.CreateDirectory(Path.Combine(package, "MPR500_Albums"));
                File.WriteAllText(Path.Combine(package, "Backgrounds", "Replaced.txt"), "new content");
                string zip = Path.Combine(folder, "NewConfig.zip");
                Assert.True(new ZipCreator().CreateZip(zip, package));

                // Configuration > Manually update changes
                Assert.True(new ConfigUtils(cd).ReplaceLabConfig(zip));
                Assert.True(File.Exists(Path.Combine(cd.ConfigData.BackgroundFolder, "Replaced.txt")));
                Assert.Equal("NewConfig.zip", cd.LocalConfig.LastConfigName);
            }
            finally
            {
                End(folder, startup);
            }
        }

        [Fact]
        public void WizardShowsItsFirstPanelWithoutLeavingIt()
        {
            using (WizardCtrl wizard = new WizardCtrl())
            {
                wizard.Panels.Add(new WizardCtrlPanel());
                wizard.Panels.Add(new WizardCtrlPanel());
                List<int> left = new List<int>();
                wizard.PanelChanging += (sender, e) => { left.Add(e.CurrentPanelIndex); return true; };
                bool finished = false;
                wizard.Finish += (sender, e) => finished = true;

                wizard.GoTo(0);                     // as on load: the first panel is shown, not left
                Assert.Empty(left);
                wizard.GoToNext();                  // leaving the first panel is checked
                Assert.Equal(new[] { 0 }, left);
                wizard.GoToNext();                  // Next on the last panel checks it and finishes
                Assert.Equal(new[] { 0, 1 }, left);
                Assert.True(finished);
            }
        }
    }
}
