using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PhotoShareSDK;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>Log in to the PhotoShare service named in PhotoShareConfig.ini and list its folders.</summary>
    public class PhotoShareTests
    {
        private const string Envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" "
            + "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>";

        // A PhotoShare service on this machine: user anna/secret logs in at /Login.asmx and gets token T1,
        // with which /ImagesInfo.asmx lists one folder.
        private static string Answer(string path, string action, string request)
        {
            if (action.Contains("Login"))
            {
                bool known = path == "/Login.asmx" && request.Contains("<userName>anna</userName>") && request.Contains("<password>secret</password>");
                return "<LoginResponse xmlns=\"http://tempuri.org/\"><LoginResult><LoginResult>" + (known ? "true" : "false")
                    + "</LoginResult><Token>T1</Token></LoginResult></LoginResponse>";
            }
            string folder = "<PhotoShareObject><PropertyList><PhotoShareProperty><Name>Id</Name><Value xsi:type=\"xsd:string\">f1</Value></PhotoShareProperty>"
                + "<PhotoShareProperty><Name>Label</Name><Value xsi:type=\"xsd:string\">Holiday</Value></PhotoShareProperty></PropertyList></PhotoShareObject>";
            bool root = path == "/ImagesInfo.asmx" && request.Contains("<token>T1</token>") && action.Contains("GetFolders") && !request.Contains("<folderId>f1");
            return "<GetFoldersByFolderIdResponse xmlns=\"http://tempuri.org/\"><GetFoldersByFolderIdResult><ObjectList>" + (root ? folder : "")
                + "</ObjectList></GetFoldersByFolderIdResult></GetFoldersByFolderIdResponse>";
        }

        private static HttpListener StartService(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext call = listener.GetContext();
                        string request = new StreamReader(call.Request.InputStream).ReadToEnd();
                        byte[] answer = Encoding.UTF8.GetBytes(string.Format(Envelope, Answer(call.Request.Url.AbsolutePath, call.Request.Headers["SOAPAction"] ?? "", request)));
                        call.Response.ContentType = "text/xml; charset=utf-8";
                        call.Response.OutputStream.Write(answer, 0, answer.Length);
                        call.Response.Close();
                    }
                    catch (HttpListenerException) { }
                    catch (System.ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void LogsInWithTheConfiguredAccountAndListsItsFolders()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener service = StartService(port);
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PhotoShareConfig.ini"),
                "LOGIN_WIDTH = 400\nLOGIN_HEIGHT = 300\nLOGIN_TYPE = 1\nPHOTO_SHARE_BUTTON = PhotoShare\n"
                + "LOGIN_URL = http://127.0.0.1:" + port + "/Login.asmx\nSERVICES_URL = http://127.0.0.1:" + port + "/ImagesInfo.asmx\n"
                + "LOGIN_USER = anna\nLOGIN_PASSWORD = " + new WebPhotoShareControl().SimpleEncrypt("secret") + "\n");
            string startFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder); // the program reads the file from its working folder
            try
            {
                Assert.True(ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.PrepareForPhotoShare());
            }
            finally
            {
                Directory.SetCurrentDirectory(startFolder);
            }

            var sdk = new UserSideSDK();
            string account = string.Empty;
            Assert.True(sdk.PhotoShare_Init(ref account));
            PhotoShare_Folder_V2 shared = Assert.Single(sdk.PhotoShare_GetFolders());
            Assert.Equal("Holiday", shared.Label);
            Assert.Empty(sdk.PhotoShare_GetFolders(shared.Id));
            service.Stop();
            Directory.Delete(folder, true);
        }
    }
}
