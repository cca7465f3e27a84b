using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbumMaker;
using AlbumMaker.Dialogs;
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
    /// Tests on a copy of the shipped data: the album report, the order of an album into
    /// its basket folder and zip, the configuration replaced from a zip; then faults mended on
    /// their way (the basket wizard's first panel, the error named for a payment answer that is cut short).
    /// </summary>
    public class OrderTests
    {
        private const string AlbumNumber = "60V0AT7V"; // a console driver's album (src/ObdeVanDriver/MyAlbums), beside the tests

        private static CommonData s_apiCommonData;
        private static string s_workingDir;

        /// <summary>Starts on a copy of the data beside the tests, as the editor starts on the data beside it.</summary>
        private static CommonData Start(out string folder)
        {
            s_apiCommonData = ObdeVan.ObdeVan.Config.CommonData;
            folder = AlbumEditorTests.CopyOfShippedData();
            CrossPlatform.OsUtils.ApplicationStartup = folder;
            // the uploader's settings are read once a program start, from the folder it starts in
            typeof(GlobalFTPUploaderLocalConfig).GetField("m_Config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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
                ReportWriter writer = new ReportWriter();
                writer.ResourcesFolder = cd.ResourcesFolder;
                writer.Currency = cd.ConfigData.Currency;
                writer.PriceFile = cd.Prices;
                writer.CustomerData = cd.CustomerData;
                writer.PhotoLabData = cd.PhotoLab;
                writer.AlbumOrderData = order.AlbumOrder;
                writer.AlbumTypeData = AlbumType(cd, order.AlbumOrder);
                writer.AlbumOrdersBaseFolder = cd.LocalConfig.BaseFolder;
                writer.AlbumTypesBaseFolder = cd.ConfigData.AlbumFolder;
                writer.DisplayPrices = true;
                Assert.True(writer.CreatReport(), writer.LastError);

                Assert.Equal(Path.Combine(cd.LocalConfig.BaseFolder, AlbumNumber, ReportWriter.AlbumReportFileNameString), writer.AlbumReportPath);
                string html = File.ReadAllText(writer.AlbumReportPath);
                Assert.Contains("Driver album", html);
                Assert.Contains(cd.PhotoLab.Company, html);
                Assert.Contains("$29.90", html);
            }
            finally
            {
                End(folder, startup);
            }
        }

        /// <summary>The shipped album order, changed by change, written and read back from its file.</summary>
        private static AlbumOrderData SavedAndReadBack(Action<AlbumOrderData> change)
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            try
            {
                FileAlbumOrder order = new FileAlbumOrder();
                Assert.True(order.ReadAlbumOrder(cd.LocalConfig.BaseFolder, AlbumNumber, cd.ConfigData.AlbumFolder));
                change(order.AlbumOrder);
                Assert.True(order.WriteAlbumOrder(cd.LocalConfig.BaseFolder));

                AlbumOrderData saved = new AlbumOrderData();
                Assert.True(FileAlbumOrder.ReadAlbumOrder(FileAlbumOrder.GetAlbumOrderFilePath(cd.LocalConfig.BaseFolder, AlbumNumber), saved));
                return saved;
            }
            finally
            {
                End(folder, startup);
            }
        }

        [Fact]
        public void SavedAlbumOrderKeepsTheShipmentComment()
        {
            AlbumOrderData saved = SavedAndReadBack(album =>
            {
                album.Shipment = true;
                album.ShippedCustomers.Add(new AlbumShippedCustomer { Copies = 1, Comment = "Leave at the door" });
            });
            Assert.Equal("Leave at the door", saved.ShippedCustomers.Last().Comment);
        }

        [Fact]
        public void SavedAlbumOrderKeepsItsPickupPoints()
        {
            AlbumOrderData saved = SavedAndReadBack(album =>
            {
                album.PickupPoints.Add(new SelfPickupPointData { Copies = 2 });
                album.PickupPoints.Add(new SelfPickupPointData { Copies = 3 });
                album.PickupPoints[0].Items.Add(new SelfPickupPointData.SelfPickupPointDataItem { Name = "City", Value = "Springfield" });
            });
            Assert.Empty(saved.ShippedCustomers);
            Assert.Equal(new[] { 2, 3 }, saved.PickupPoints.Select(p => p.Copies));
            Assert.Equal("Springfield", saved.PickupPoints[0].Items.Single().Value);
        }

        [Fact]
        public void ACopiedAlbumTypeIsEqualToItsSource()
        {
            AlbumTypeData type = new AlbumTypeData { Name = "Classic" };
            Assert.True(new AlbumTypeData(type).IsEqual(type));
            type.CoverMarks.FoldingSpace = 0.5;
            Assert.False(new AlbumTypeData { Name = "Classic" }.IsEqual(type));
        }

        [Fact]
        public void CopiesOfACyraMachineKeepItsSettings()
        {
            MachineDataCyra cyra = new MachineDataCyra { Name = "Cyra 1", Res = 300, HotFolder = "/hot" };
            MachineDataCyra copy = new MachineDataCyra(cyra);
            Assert.Equal(new object[] { "Cyra 1", 300L, "/hot" }, new object[] { copy.Name, copy.Res, copy.HotFolder });
            copy = new MachineDataCyra();
            copy.Copy((MachineData)cyra);
            Assert.Equal("Cyra 1", copy.Name);
        }

        /// <summary>
        /// The shopping engine started as the Order button starts it, for the customer's details as
        /// the customer dialog leaves them.
        /// </summary>
        private static AlbumMakerEndCustomerData StartShopping(CommonData cd, string folder)
        {
            AlbumMakerEndCustomerData customer = new AlbumMakerEndCustomerData { FirstName = "John", LastName = "Doe", Email = "john@example.com", Street = "Main St", City = "Springfield" };
            ContactDetailsFile.WriteContactData(Path.Combine(folder, CommonData.USER_INI_FILE_NAME), customer, true);
            ShoppingEngine.Customer = null;
            ShoppingEngine.Shipments = null;
            ShoppingEngine.Coupons = null;
            Assert.True(ShoppingEngine.Initialize(cd));
            ShoppingBasket.AlbumsFolder = ShoppingEngine.AlbumsFolder;
            ShoppingBasket.BasketsFolder = ShoppingEngine.BasketsFolder;
            ShoppingBasket.ZipPassword = ShoppingEngine.ZipPassword;
            return customer;
        }

        /// <summary>A delivery to the customer by the first shipment method of the shipped data.</summary>
        private static ShipmentItem FirstShipment(AlbumMakerEndCustomerData customer)
        {
            ShipmentItem shipment = new ShipmentItem { CustomerData = customer };
            shipment.ShipmentGroup = ShoppingEngine.Shipments[0];
            shipment.Shipment = shipment.ShipmentGroup.Items[0];
            return shipment;
        }

        private static PictureFileData Picture(string folder, string name, Color color)
        {
            string path = Path.Combine(folder, name);
            using (Bitmap bitmap = new Bitmap(1200, 900))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            return new PictureFileData { Path = path, AdjustedFileName = name };
        }

        [Fact]
        public void NewAlbumWithTwoPicturesIsOrderedIntoTheBasketFolderAndItsZip()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            // The test run uses a shadow copy of the editor; its native stand-ins go beside it.
            string beside = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            foreach (string library in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "lib*.so"))
                if (!File.Exists(Path.Combine(beside, Path.GetFileName(library))))
                    File.Copy(library, Path.Combine(beside, Path.GetFileName(library)));
            try
            {
                using (MainForm mainForm = new MainForm(cd))
                {
                    // File > New album "Classic" (4 pages); two own pictures placed on pages 1 and 2
                    Assert.True(mainForm.Init());
                    NewAlbumDlg dialog = new NewAlbumDlg(cd, mainForm.AlbumIO);
                    Assert.Equal(DialogResult.OK, AlbumEditorTests.Drive(dialog, d =>
                    {
                        d.Controls.Find("txtDescription", true)[0].Text = "Classic";
                        ((Button)d.Controls.Find("btnOK", true)[0]).PerformClick();
                    }));
                    mainForm.OpenAlbum(dialog.AlbumData.AlbumOrderData);
                    string number = cd.AlbumOrderData.OrderData.Number;
                    Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(new List<PictureFileData> { Picture(folder, "beach.jpg", Color.Orange), Picture(folder, "forest.jpg", Color.Green) }));
                    ((PageData)cd.PagesData[0]).TemplateFileSingle.Elements.OfType<PicInstance>().First().FileName = "beach.jpg";
                    ((PageData)cd.PagesData[1]).TemplateFileSingle.Elements.OfType<PicInstance>().First().FileName = "forest.jpg";
                    // the Order button saves the album with its page samples before the basket opens
                    typeof(MainForm).GetMethod("SaveAlbum", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool), typeof(bool) }, null)
                        .Invoke(mainForm, new object[] { true, true });

                    // the basket: the customer's details as the customer dialog leaves them
                    AlbumMakerEndCustomerData customer = StartShopping(cd, folder);
                    Assert.NotNull(ShoppingEngine.UploadEngine); // the shipped FTP settings hand orders to the uploader
                    OrderItem[] items = OrderItem.CollectOrderItems(ShoppingEngine.AlbumsFolder, ShoppingEngine.AlbumTypes, OrderItem.IsMatchToOrder, OrderItem.CreateAlbumTypeKey);
                    OrderItem album = items.Single(i => i.AlbumOrderData.OrderData.Number == number);
                    OrderItem second = items.Single(i => i.AlbumOrderData.OrderData.Number == AlbumNumber);
                    Assert.NotNull(AlbumThumbnail.CreateAlbumThumbnail(album)); // the basket shows the album from its page samples
                    album.Quantity = 2;
                    second.Quantity = 1;

                    Assert.Null(CouponsEngine.GetCoupon(ShoppingEngine.Coupons, "WELCOME11", false));
                    Coupon coupon = CouponsEngine.GetCoupon(ShoppingEngine.Coupons, "WELCOME10", false);
                    ShipmentItem shipment = FirstShipment(customer);
                    shipment.Items.Add(album, 2);
                    shipment.Items.Add(second, 1);
                    ShoppingBasket basket = ShoppingEngine.CreateShoppingBasket(new[] { album, second }, new DeliveryItem[] { shipment }, coupon, "WELCOME10",
                        ShoppingEngine.Customer, ShoppingEngine.Supplier, "SBS_TEST", ShoppingEngine.PricesFile, ShoppingEngine.TaxCalculator);
                    Assert.Equal(80.73f, basket.AlbumsPrice, 2);   // 3 x 29.90 less the coupon's 10%
                    Assert.Equal(86.73f, basket.TotalPrice, 2);    // with the shipment's 6.00

                    // the order folder: the basket's ticket, and each album's folder with its zip
                    string basketFolder = Path.Combine(ShoppingEngine.BasketsFolder, basket.Id);
                    Directory.CreateDirectory(basketFolder);
                    Assert.True(basket.FillShoppingBasket(basketFolder));
                    Assert.True(File.Exists(Path.Combine(basketFolder, basket.TicketFileName)));
                    Assert.Equal(4, Directory.GetFiles(Path.Combine(basketFolder, number, "PreviewPictures")).Length);
                    string unpacked = Path.Combine(folder, "unpacked");
                    Assert.True(new ZipCreator().UnZip(Path.Combine(basketFolder, number, "Folders.zip"), unpacked, true));
                    Assert.Contains("beach.jpg", File.ReadAllText(Path.Combine(unpacked, "page_1", "page_1.pck")));
                    Assert.True(File.Exists(Path.Combine(basketFolder, AlbumNumber, "Folders.zip")));
                }
            }
            finally
            {
                End(folder, startup);
            }
        }

        [Fact]
        public void OnlinePaymentUploadsThePaymentFileAndStaysUnpaidWithoutAnAnswer()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, folder;
            CommonData cd = Start(out folder);
            using (BackupAndUpdateTests.LabFtpServer server = new BackupAndUpdateTests.LabFtpServer())
            {
                try
                {
                    // the lab's settings for online payment through the FTP payment file
                    cd.LocalConfig.AllowCreditCardPayment = true;
                    cd.LocalConfig.FtpPay = true;
                    cd.ConfigData.FtpPort = server.Port;
                    Directory.CreateDirectory(Path.Combine(server.Root, cd.ConfigData.FtpPayDir));
                    Directory.CreateDirectory(Path.Combine(server.Root, cd.ConfigData.FtpPayResultDir));
                    AlbumMakerEndCustomerData customer = StartShopping(cd, folder);
                    OrderItem album = OrderItem.CollectOrderItems(ShoppingEngine.AlbumsFolder, ShoppingEngine.AlbumTypes, OrderItem.IsMatchToOrder, OrderItem.CreateAlbumTypeKey)
                        .Single(i => i.AlbumOrderData.OrderData.Number == AlbumNumber);
                    album.Quantity = 1;
                    ShipmentItem shipment = FirstShipment(customer);
                    shipment.Items.Add(album, 1);
                    ShoppingBasket basket = ShoppingEngine.CreateShoppingBasket(new[] { album }, new DeliveryItem[] { shipment }, null, string.Empty,
                        ShoppingEngine.Customer, ShoppingEngine.Supplier, "SBS_PAYTEST", ShoppingEngine.PricesFile, ShoppingEngine.TaxCalculator);

                    // the wizard's payment panel: the request uploads the payment file; with no
                    // answer in the result folder the order is not paid
                    PaymentEngine payment = ShoppingEngine.PaymentEngine;
                    using (Panel page = new Panel())
                    {
                        Assert.True(payment.PaymentInitialize(page));
                        Assert.Equal(PaymentEngine.RequestResult.RequestDone, payment.PaymentRequest(basket));
                        string uploaded = File.ReadAllText(Path.Combine(server.Root, cd.ConfigData.FtpPayDir, "SBS_PAYTEST.txt"));
                        Assert.Contains("SHOPPING_BASKET_ID = SBS_PAYTEST", uploaded);
                        Assert.Contains("WAS_PAID = 0", uploaded);
                        Assert.Equal(PaymentEngine.PaymentResult.PaymentFail, payment.PaymentResponse(basket));
                    }
                }
                finally
                {
                    End(folder, startup);
                }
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
                    AlbumEditorTests.CopyFolder(Path.Combine(folder, name), Path.Combine(package, name));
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
        public void AnAlbumWithoutPageSamplesHasNoThumbnail()
        {
            string album = Path.Combine(Path.GetTempPath(), "album-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(album, "page_1")); // a page whose sample is not written yet
            try
            {
                Assert.Null(AlbumThumbnail.CreateAlbumThumbnail(new OrderItem { AlbumFolder = album }));
            }
            finally
            {
                Directory.Delete(album, true);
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

        [Fact]
        public void PaymentAnswerThatStopsAfterItsLocalizationNamesTheMissingDate()
        {
            PaymentFile answer = new PaymentFile();
            using (StreamReader reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("[LOCALIZATION]\r\nCURRENTCY_SYMBOL = $\r\n"))))
                Assert.Null(answer.ReadInfo(reader));
            Assert.Contains("date's info", answer.LastError);
        }

        [Fact]
        public void AnIPAddressWithAClearedBoxReadsThatPartAsZero()
        {
            using (IPAddressControl control = new IPAddressControl())
            {
                control.Address = "192.168.1.20";
                control.Controls.Find("textBoxAddr3", true)[0].Text = "";
                Assert.Equal("192.168.0.20", control.Address);
            }
        }

        [Fact]
        public void SavedAlbumOrderKeepsItsFinishings()
        {
            AlbumOrderData saved = SavedAndReadBack(album => album.Finishings = new List<TelbeLia.FinishingLogics.FinishingEx> { new TelbeLia.FinishingLogics.FinishingEx("Lamination", "Cover", "",
                new List<TelbeLia.FinishingLogics.MethodEx> { new TelbeLia.FinishingLogics.MethodEx("Matte", false, 4.5) }) });
            Assert.Equal("Lamination", saved.Finishings.Single().Name);
            Assert.Equal(4.5, saved.Finishings[0].Methods.Single().Price);
        }
    }
}
