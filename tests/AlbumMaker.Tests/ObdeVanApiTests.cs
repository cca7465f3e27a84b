using System;
using Api = ObdeVan.ElmeFen;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>Job 14: the API a front end drives by method-name strings (ElmeFen).</summary>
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
            Assert.Equal("True", Run("TelbeLia.Utilities.AlbumMakerUpdateManager|CanCheckForUpdates", null, out code, out message));
            Assert.Equal(0, code);
            Assert.Equal("2401151230", Run("TelbeLia.Utilities.UpdateManagerAgent:FromVersionDate", new object[] { new DateTime(2024, 1, 15, 12, 30, 0) }, out code, out message));

            Api.CreateClass("share", "TelbeLia.Utilities.WebPhotoShareControl", null, ref message, ref code);
            Assert.Equal(0, code);
            string hidden = Run("(share):SimpleEncrypt", new object[] { "pw" }, out code, out message);
            Assert.Equal("pw", Run("(share):SimpleDecrypt", new object[] { hidden }, out code, out message));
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
    }
}
