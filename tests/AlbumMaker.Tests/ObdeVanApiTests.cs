using System;
using System.Collections.Generic;
using System.IO;
using Api = ObdeVan.ElmeFen;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>The API a front end drives by method-name strings (ElmeFen).</summary>
    public class ObdeVanApiTests
    {
        private static string Run(string method, object[] parameters, out int code, out string message)
        {
            string result = null;
            message = null;
            code = -1;
            Api.RunStringMethod(method, parameters, ref result, ref message, ref code);
            return result;
        }

        [Fact]
        public void FrontEndReachesStaticsAndRegisteredObjectsByName()
        {
            int code;
            string message;
            // the flag as the last update check left it (an editor started in a test before may have found no server)
            Assert.Equal(TelbeLia.Utilities.AlbumMakerUpdateManager.CanCheckForUpdates.ToString(), Run("TelbeLia.Utilities.AlbumMakerUpdateManager|CanCheckForUpdates", null, out code, out message));
            Assert.Equal(0, code);
            Assert.Equal("2401151230", Run("TelbeLia.Utilities.UpdateManagerAgent:FromVersionDate", new object[] { new DateTime(2024, 1, 15, 12, 30, 0) }, out code, out message));

            Api.CreateClass("share", "TelbeLia.Utilities.WebPhotoShareControl", null, ref message, ref code);
            Assert.Equal(0, code);
            string hidden = Run("(share):SimpleEncrypt", new object[] { "pw" }, out code, out message);
            Assert.Equal("pw", Run("(share):SimpleDecrypt", new object[] { hidden }, out code, out message));
        }

        /// <summary>The API on its own copy of the shipped data, started as a front end starts it.</summary>
        private static string InitDataOnACopy()
        {
            string to = AlbumEditorTests.CopyOfShippedData();
            int code;
            string message;
            Run("ObdeVan.ObdeVan:InitData", new object[] { to, to, "" }, out code, out message);
            Assert.True(code == 0, message);
            return to;
        }

        /// <summary>InitData works in the data folder it is given: the tests go back beside themselves.</summary>
        private static void Remove(string data)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.Delete(data, true);
        }

        [Fact]
        public void AChosenLanguageIsFoundAgainAtTheNextStart()
        {
            string data = InitDataOnACopy();
            int code;
            string message;
            Assert.Equal("True", Run("ObdeVan.ObdeVan:SetLanguage", new object[] { "English" }, out code, out message));
            Run("ObdeVan.ObdeVan:InitData", new object[] { data, data, "" }, out code, out message);
            Assert.Equal(0, code);
            Assert.Equal("English", ObdeVan.ObdeVan.Config.CommonData.Lang); // as the folder Lang/English has it
            Remove(data);
        }

        [Fact]
        public void CancellingANewAlbumKeepsTheOpenAlbumsPictures()
        {
            string data = InitDataOnACopy();
            int code;
            string message;
            // an album open with its pictures, then the new-album steps cancelled before the first
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:RefreshAlbumOrderList", null, out code, out message));
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:OpenAlbum", new object[] { "754BW4UU" }, out code, out message));
            int pictures = ObdeVan.ObdeVan.Config.CommonData.Files.Count;
            Api.CreateClass("newAlbum", "TelbeLia.Utilities.NewAlbumControl", null, ref message, ref code);
            Assert.Equal(0, code);
            Run("(newAlbum):AbortCreation", null, out code, out message);
            Assert.True(code == 0, message);
            Assert.NotEqual(0, pictures);
            Assert.Equal(pictures, ObdeVan.ObdeVan.Config.CommonData.Files.Count);
            Remove(data);
        }

        [Fact]
        public void ChoosingTheAlbumTypeAgainKeepsTheSortType()
        {
            string data = InitDataOnACopy();
            TelbeLia.Utilities.NewAlbumControl newAlbum = new TelbeLia.Utilities.NewAlbumControl();
            Assert.True(newAlbum.PrepareForNewAlbum());
            // no sample albums: the user's own albums of the type are listed; the third one picked
            Assert.Equal(TelbeLia.Utilities.NewAlbumControl.SortPicturesType.UserAlbum, newAlbum.CurrentSortType);
            Assert.True(newAlbum.SetSortSelectedIndex(2));
            Assert.True(newAlbum.SetAlbumTypeByName("Classic"));
            Assert.Equal(TelbeLia.Utilities.NewAlbumControl.SortPicturesType.UserAlbum, newAlbum.CurrentSortType);
            Remove(data);
        }

        [Fact]
        public void OrderingInfoListsTheFinishingMethods()
        {
            string data;
            TelbeLia.Utilities.OrderAlbumControl ordering = Ordering(to => { }, out data);
            // the page's request, as the page's script makes it
            var info = new TelbeLia.Utilities.JavaScript.DataObjects.JSOrderingInfo();
            typeof(TelbeLia.Utilities.OrderAlbumControl).GetMethod("JS_GetOrderingInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(ordering, new object[] { info });
            Assert.NotEmpty(info.Finishing_List);
            Assert.Equal((List<string>)ordering.UIProperties["3_FinishingStrList"], info.Finishing_List);
            Remove(data);
        }

        [Fact]
        public void RenamingAnAlbumReportsSuccess()
        {
            string data = InitDataOnACopy();
            int code;
            string message;
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:RefreshAlbumOrderList", null, out code, out message));
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:RenameAlbum", new object[] { "754BW4UU", "Trip" }, out code, out message));
            Assert.True(ObdeVan.ObdeVan.Config.RefreshAlbumOrderList());
            Assert.Equal("Trip", ObdeVan.ObdeVan.Config.GetAlbumData("754BW4UU").OrderData.Description);
            Remove(data);
        }

        [Theory]
        [InlineData("", 3)]                                                   // no name
        [InlineData("No.Such.Api:Run", 3)]                                    // unknown class
        [InlineData("(nobody):Run", 3)]                                       // no object registered under the name
        [InlineData("ObdeVan.ObdeVan:NoSuchMethod", 3)]                       // unknown method
        [InlineData("ObdeVan.ObdeVan|MainMultiBanner|Name", 4)]               // a property on the path is null
        [InlineData("TelbeLia.Utilities.UpdateManagerAgent:FromVersionDate", 2)] // the call itself fails (no argument)
        public void FailedCallsTellTheFrontEndWhy(string method, int expectedCode)
        {
            int code;
            string message;
            Assert.Equal(string.Empty, Run(method, new object[0], out code, out message));
            Assert.Equal(expectedCode, code);
            Assert.False(string.IsNullOrEmpty(message));
        }

        [Fact]
        public void SavingAPageAsATemplateWithNoAlbumOpenFails()
        {
            string data = InitDataOnACopy();
            Assert.False(ObdeVan.ObdeVan.Config.ClickedSaveAsTemplate());
            Remove(data);
        }

        [Fact]
        public void ACopiedPageElementStaysOnItsPage()
        {
            IntPtr page = ObdeVan.XCode.LoadPage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TemplateSets", "Classic", "TwoPictures", "TwoPictures.pck"));
            TelbeLia.Files.TmplFileElement element = new TelbeLia.Files.TmplFileElement(ObdeVan.XCode.GetElementInfo(page, 0));
            Assert.Equal(page, element.Clone().BaseElement.ParentPage);
            ObdeVan.XCode.ClosePage(page);
        }

        /// <summary>The album opened and its ordering prepared, once change has set up the copy of the data.</summary>
        private static TelbeLia.Utilities.OrderAlbumControl Ordering(Action<string> change, out string data)
        {
            data = InitDataOnACopy();
            int code;
            string message;
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:RefreshAlbumOrderList", null, out code, out message));
            Assert.Equal("True", Run("ObdeVan.ObdeVan|Config:OpenAlbum", new object[] { "754BW4UU" }, out code, out message));
            change(data);
            TelbeLia.Utilities.OrderAlbumControl ordering = ObdeVan.ObdeVan.Config.OrderAlbumCtrl;
            Assert.True(ordering.PrepareForOrdering(), CrossPlatform.Tracer.GetLastError());
            return ordering;
        }

        /// <summary>The page's settings, read and sent back as the page's script does, after edit has changed them.</summary>
        private static void PageSetsTheSettings(TelbeLia.Utilities.OrderAlbumControl ordering, Action<TelbeLia.Utilities.JavaScript.DataObjects.JSOrderingSettings> edit)
        {
            var settings = new TelbeLia.Utilities.JavaScript.DataObjects.JSOrderingSettings();
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            typeof(TelbeLia.Utilities.OrderAlbumControl).GetMethod("JS_GetOrderingSettings", flags).Invoke(ordering, new object[] { settings });
            edit(settings);
            typeof(TelbeLia.Utilities.OrderAlbumControl).GetMethod("JS_SetOrderingSettings", flags).Invoke(ordering, new object[] { settings });
        }

        /// <summary>Shipment allowed, with the shipments of Prices.dat only.</summary>
        private static void ShipmentsOfPricesOnly(string to)
        {
            File.Delete(Path.Combine(to, "sdata.dat"));
            ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderShipment = true;
        }

        [Fact]
        public void ShipmentsTheSettingsBringAreKeptWithoutShipmentGroups()
        {
            string data;
            TelbeLia.Utilities.OrderAlbumControl ordering = Ordering(ShipmentsOfPricesOnly, out data);
            Assert.True(ordering.InitNewShipment(), CrossPlatform.Tracer.GetLastError());
            PageSetsTheSettings(ordering, settings => Assert.Single(settings.ShipmentsList));
            Assert.Equal(1, ordering.ShipmentCount);
            Remove(data);
        }

        [Fact]
        public void ThePickupPointChosenInTheSecondTableIsOrdered()
        {
            string data;
            TelbeLia.Utilities.OrderAlbumControl ordering = Ordering(to =>
            {
                // the lab's pickup points in two tables
                var points = new System.Data.DataSet();
                points.ReadXml(Path.Combine(to, "PickupPoints.dat"));
                System.Data.DataTable shops = points.Tables[0].Clone();
                shops.TableName = "Shops";
                shops.Rows.Add("South shop", "4 South Rd", "Town", "555-0103", "9-17");
                points.Tables.Add(shops);
                points.WriteXml(Path.Combine(to, "PickupPoints.dat"), System.Data.XmlWriteMode.WriteSchema);
                ObdeVan.ObdeVan.Config.CommonData.LocalConfig.AllowOrderSelfPickupPoints = true;
            }, out data);
            PageSetsTheSettings(ordering, settings =>
            {
                settings.SelectedShipment = false;
                settings.SelectedPickupPointTableIndex = 1;
                settings.SelectedPickupPointIndex = 0;
            });
            ordering.Refresh();
            Assert.Equal("South shop", ordering.AlbumOrder.PickupPoints[0].Items[0].Value);
            Remove(data);
        }

        [Fact]
        public void OrderingIsPreparedWhenThePricesAreNotLoaded()
        {
            string data;
            Ordering(to =>
            {
                ShipmentsOfPricesOnly(to);
                ObdeVan.ObdeVan.Config.CommonData.Prices = null;   // not loaded
            }, out data);
            Assert.NotNull(ObdeVan.ObdeVan.Config.CommonData.Prices);   // empty prices in their place
            Remove(data);
        }

        [Fact]
        public void OrderingPreparedAgainShipsByTheUpdatedPrices()
        {
            string data;
            TelbeLia.Utilities.OrderAlbumControl ordering = Ordering(ShipmentsOfPricesOnly, out data);
            // the lab's price update, then the ordering again
            Assert.True(ObdeVan.ObdeVan.Config.CommonData.ReadPrices());
            ((TelbeLia.Objects.ShipmentPriceData)ObdeVan.ObdeVan.Config.CommonData.Prices.ShipmentPrices[0]).Price = 9.5;
            Assert.True(ordering.PrepareForOrdering(), CrossPlatform.Tracer.GetLastError());
            Assert.True(ordering.InitNewShipment(), CrossPlatform.Tracer.GetLastError());
            Assert.Equal(9.5, ordering.CurrentShipmentData.Price);
            Remove(data);
        }
    }
}
