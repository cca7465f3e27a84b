using System.IO;
using AlbumMaker;
using AlbumMaker.Utils;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutTheDongleTheEditorStartsInCustomerModeOnTheShippedData()
        {
            // The start's dongle check finds no key, so the editor goes on as a customer.
            Assert.False(new TelbeLia.HaspUtil.HaspCntl().Initialize());

            // The editor finds its data beside its executable; here that is beside the tests.
            CrossPlatform.OsUtils.ApplicationStartup = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            CommonData cd = new CommonData();
            Assert.True(cd.InitializeCommonCofig(false));
            Assert.False(cd.IsLabUser);
            MPRAppTexts.Init(cd.ConfigData.LangFolder, cd.Lang);
            using (MainForm mainForm = new MainForm(cd))
            {
                Assert.Same(cd, mainForm.CommonData);
                Assert.True(Directory.Exists(cd.ConfigData.AlbumFolder));
            }
        }
    }
}
