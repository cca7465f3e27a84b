using System.Collections.Specialized;
using System.IO;
using System.Text;
using TelbeLia.Files;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>The settings files the start and the order read: Win32Api's INI profile calls and the cfg parsers.</summary>
    public class IniFileTests
    {
        [Fact]
        public void ShipmentMethodsWrittenToTheIniReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.Empty(ShipmentMethodFile.ReadShipmentMethods(path));

            Assert.True(ShipmentMethodFile.SaveShipmentMethods(path, new StringCollection { "Post", "", "Courier" }));
            StringCollection methods = ShipmentMethodFile.ReadShipmentMethods(path);
            File.Delete(path);

            Assert.Equal(new[] { "Post", "", "Courier" }, new[] { methods[0], methods[1], methods[2] });
        }

        [Fact]
        public void ProfileCallsKeepSectionsAndFallBackToTheDefault()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var value = new StringBuilder(1024);

            Assert.Equal(4, Win32Api.GetPrivateProfileString("ORDERS", "LAST_ORDERS_FOLDER", "desk  ", value, value.Capacity, path));
            Assert.Equal("desk", value.ToString());
            Assert.Equal(1, Win32Api.WritePrivateProfileString("ORDERS", "LAST_ORDERS_FOLDER", "/a", path));
            Win32Api.WritePrivateProfileString("DISPLAY", "EXPLANATION_SCREEN_CREATE", "0", path);
            Win32Api.WritePrivateProfileString("ORDERS", "LAST_PICTURES", "/p", path);
            Win32Api.WritePrivateProfileString("orders", "last_orders_folder", "/b", path);

            Win32Api.GetPrivateProfileString("ORDERS", "LAST_ORDERS_FOLDER", "desk", value, value.Capacity, path);
            Assert.Equal("/b", value.ToString());
            Win32Api.GetPrivateProfileString("DISPLAY", "LAST_PICTURES", "none", value, value.Capacity, path);
            Assert.Equal("none", value.ToString());
            Assert.Equal(0, Win32Api.GetPrivateProfileInt("DISPLAY", "EXPLANATION_SCREEN_CREATE", 1, path));
            Assert.Equal(1, Win32Api.GetPrivateProfileInt("DISPLAY", "EXPLANATION_SCREEN_ORDER", 1, path));
            File.Delete(path);
        }

        [Fact]
        public void CfgFileKeepsItsGroupsAndQuotedValuesThroughASave()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var writer = new CfgFileParser();
            Assert.True(writer.OpenFile(path, FileMode.OpenOrCreate));
            writer.SetData("", "LANG", "english");
            writer.SetData("GENERAL_SETTINGS", "LANG", "french");
            writer.SetData("GENERAL_SETTINGS", "TITLE", " Lab ");
            writer.SetData("", "BASE_FOLDER", "/orders");
            writer.CloseFile();

            var reader = new CfgFileParser();
            Assert.True(reader.OpenFile(path, FileMode.Open));
            Assert.Equal("english", reader.GetData("", "LANG"));
            Assert.Equal("/orders", reader.GetData("", "BASE_FOLDER"));
            Assert.Equal("french", reader.GetData("GENERAL_SETTINGS", "LANG"));
            Assert.Equal(" Lab ", reader.GetData("GENERAL_SETTINGS", "TITLE"));
            Assert.Equal(string.Empty, reader.GetData("GENERAL_SETTINGS", "MISSING"));
            reader.CloseFile();
            File.Delete(path);
        }

        [Fact]
        public void CfgFileKeyAfterAGroupsEndIsOutsideTheGroup()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(path, "[COMMON]\r\nA = 1\r\n[END_COMMON]\r\nB = 2\r\n");
            var reader = new CfgFileParser();
            Assert.True(reader.OpenFile(path, FileMode.Open));
            Assert.Equal("1", reader.GetData("COMMON", "A"));
            Assert.Equal("2", reader.GetData("", "B"));
            reader.CloseFile();
            File.Delete(path);
        }

        [Fact]
        public void LocalSettingsKeepContinueOnPaymentFailureThroughASave()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(new LocalCommonData { ContinueOnPaymentFailure = true }.WriteToFile(path));
            LocalCommonData saved = new LocalCommonData();
            Assert.True(saved.ReadFromFile(path));
            File.Delete(path);
            Assert.True(saved.ContinueOnPaymentFailure);
        }

        [Fact]
        public void MultiListFileKeepsNestedGroups()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var writer = new MultiListCfgFileParser();
            writer.Data.SetData("USED_PRICING_FORMAT", "2");
            writer.Data.SetData("COMMON", "MAIN_LAB_NAME", "Lab");
            writer.Data.SetData("COMMON===>FTP", "HOST", "127.0.0.1");
            writer.Data.SetData("COMMON", "CURRENCY", " EUR");
            Assert.True(writer.SaveTo(path));

            var reader = new MultiListCfgFileParser { AutoSave = false };
            Assert.True(reader.OpenFile(path, FileMode.Open));
            File.Delete(path);
            Assert.Equal("2", reader.Data.GetData("USED_PRICING_FORMAT"));
            Assert.Equal("Lab", reader.Data.GetData("COMMON", "MAIN_LAB_NAME"));
            Assert.Equal(" EUR", reader.Data.GetData("COMMON", "CURRENCY"));
            Assert.Equal("127.0.0.1", reader.Data.GetData("COMMON===>FTP", "HOST"));
            Assert.Equal(string.Empty, reader.Data.GetData("FTP", "HOST"));
        }
    }
}
