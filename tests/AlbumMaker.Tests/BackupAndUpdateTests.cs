using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlbumMaker.Utils;
using EnterpriseDT.Net.Ftp;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>
    /// An order's backup archive (.obf, zipped with the lab's name), the update check and the
    /// FTP uploader, these two against the lab's FTP server (Debian's pyftpdlib) started for the test.
    /// </summary>
    public class BackupAndUpdateTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The lab's FTP server on a free port and a folder of its own, anonymous with write access.</summary>
        internal sealed class LabFtpServer : IDisposable
        {
            public readonly string Root = NewFolder();
            public readonly int Port;
            private readonly Process m_server;

            public LabFtpServer()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Directory.CreateDirectory(Path.Combine(Root, "Config"));
                Directory.CreateDirectory(Path.Combine(Root, "AlbumOrders"));
                m_server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d " + Root)
                    { UseShellExecute = false, RedirectStandardError = true });
                m_server.ErrorDataReceived += delegate { };
                m_server.BeginErrorReadLine();
                for (int i = 0; i < 50; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
            }

            public void Dispose()
            {
                m_server.Kill();
                m_server.WaitForExit();
                Directory.Delete(Root, true);
            }
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(200);
        }

        [Fact]
        public void OrderBackupRestoresOnlyWithTheLabsPassword()
        {
            string order = NewFolder(), restored = NewFolder();
            string backup = order + ".obf";
            File.WriteAllText(Path.Combine(order, "1001.aorder"), "ORDER");
            Directory.CreateDirectory(Path.Combine(order, "Pages"));
            File.WriteAllText(Path.Combine(order, "Pages", "p1.pck"), "PAGE");
            var zip = new ZipCreator();
            Assert.True(zip.CreateZip(backup, order, "Lab Ltd", false, string.Empty, false));

            bool isProtected = false;
            Assert.True(zip.IsPasswordProtectedZip(backup, ref isProtected));
            Assert.True(isProtected);
            Assert.False(zip.UnZip(backup, null, restored, true, false, string.Empty, false));
            Assert.DoesNotContain(ZipCreator.CRC_ERROR_TEXT, zip.LastError); // the loader then asks for the password
            Assert.True(zip.UnZip(backup, "Lab Ltd", restored, true, false, string.Empty, false));
            Assert.Equal("PAGE", File.ReadAllText(Path.Combine(restored, "Pages", "p1.pck")));
            Assert.Single(Directory.GetFiles(restored, "*.aorder"));
            Directory.Delete(order, true);
            Directory.Delete(restored, true);
            File.Delete(backup);
        }

        [Fact]
        public void CorruptArchiveReportsTheCrcError()
        {
            string folder = NewFolder(), target = NewFolder();
            string archive = folder + ".zip";
            var noise = new byte[256];
            new Random(7).NextBytes(noise);
            File.WriteAllBytes(Path.Combine(folder, "a.bin"), noise);
            var zip = new ZipCreator();
            Assert.True(zip.CreateZip(archive, folder));
            byte[] bytes = File.ReadAllBytes(archive);
            bytes[30 + BitConverter.ToUInt16(bytes, 26) + BitConverter.ToUInt16(bytes, 28) + 9] ^= 0x55; // a byte of the entry's data
            File.WriteAllBytes(archive, bytes);

            Assert.False(zip.UnZip(archive, target, true));
            Assert.Contains(ZipCreator.CRC_ERROR_TEXT, zip.LastError); // the loader stops asking
            Directory.Delete(folder, true);
            Directory.Delete(target, true);
            File.Delete(archive);
        }

        private static FTPFile Listed(string name, long size)
        {
            DateTime modified = DateTime.Now;
            return new FTPFile(0, name, name, size, false, ref modified);
        }

        [Fact]
        public void PriceUpdateIsTheNewestByDateNotByName()
        {
            // names carry DDMMYYhhmmss and the size
            var agent = new UpdateManagerAgent("AlbumSetup");
            agent.FileList = new[]
            {
                Listed("Prices_151223080000_300.dat", 300),
                Listed("Prices_010124090000_200.dat", 200),
                Listed("Prices_020124090000_999.dat", 50),   // size differs from the name: incomplete upload
                Listed("cdata_050124090000_100.dat", 100),
            };
            string message = string.Empty, found = string.Empty;

            Assert.True(agent.CheckContentUpdate(null, "Prices_311223120000_100.dat", false, "Prices", ".dat", false, string.Empty, ref message, ref found));
            Assert.Equal("Prices_010124090000_200.dat", found);
        }

        [Fact]
        public void UpdateCheckDownloadsAndAppliesTheNewestPriceFile()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, workingDir = Environment.CurrentDirectory, folder = NewFolder();
            CommonData apiData = ObdeVan.ObdeVan.Config.CommonData;
            using (LabFtpServer server = new LabFtpServer())
            {
                try
                {
                    // the editor's configuration on a copy of the shipped settings, run in that folder
                    foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                        if (file.EndsWith(".ini") || file.EndsWith(".dat"))
                            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                    CrossPlatform.OsUtils.ApplicationStartup = folder;
                    CommonData cd = new CommonData();
                    Assert.True(cd.InitializeCommonCofig(false));
                    MPRAppTexts.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang"), cd.Lang);
                    cd.ConfigData.FtpPort = server.Port;
                    ObdeVan.ObdeVan.Config.CommonData = cd;

                    // the lab publishes the shipped prices, then newer ones with another shipment price
                    string config = Path.Combine(server.Root, "Config"), newer = Path.Combine(folder, "newer.dat");
                    File.Copy(Path.Combine(folder, "Prices.dat"), Path.Combine(config, "Prices_010124090000_" + new FileInfo(Path.Combine(folder, "Prices.dat")).Length + ".dat"));
                    PricesFile prices = new PricesFile();
                    Assert.True(prices.ReadPrices(Path.Combine(folder, "Prices.dat")));
                    ((ShipmentPriceData)prices.ShipmentPrices[0]).Price = 9.5;
                    Assert.True(prices.WritePrices(newer));
                    string newerName = "Prices_020124090000_" + new FileInfo(newer).Length + ".dat";
                    File.Move(newer, Path.Combine(config, newerName));

                    // as TryToUpdate: the software check first, which lists the server's files for the checks after it
                    Assert.False(AlbumMakerUpdateManager.CheckAndUpdateLatestVersion());
                    Assert.True(AlbumMakerUpdateManager.CheckAndUpdateLatestPrices());
                    Assert.Equal(9.5, cd.Prices.GetShipmentPrice(((ShipmentPriceData)prices.ShipmentPrices[0]).Method));
                    Assert.Equal(newerName, cd.LocalConfig.LastPricesName);
                    Assert.False(File.Exists(Path.Combine(folder, newerName)));   // the download is removed once applied
                }
                finally
                {
                    CrossPlatform.OsUtils.ApplicationStartup = startup;
                    CrossPlatform.OsUtils.CurrentDirectory = workingDir;
                    ObdeVan.ObdeVan.Config.CommonData = apiData;
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void UpdateCheckFindsAndAppliesANewerSoftwareUpdate()
        {
            string startup = CrossPlatform.OsUtils.ApplicationStartup, workingDir = Environment.CurrentDirectory, update = NewFolder();
            CommonData apiData = ObdeVan.ObdeVan.Config.CommonData;
            string data = AlbumEditorTests.CopyOfShippedData();
            using (LabFtpServer server = new LabFtpServer())
            {
                try
                {
                    CommonData cd = AlbumEditorTests.Configuration(data);
                    cd.ConfigData.FtpPort = server.Port;
                    ObdeVan.ObdeVan.Config.CommonData = cd;
                    CrossPlatform.OsUtils.CurrentDirectory = data;   // the shipped UpdateManager.ini: this program's version

                    // the lab's software update of a newer version: its folder as Create software update lays it out,
                    // zipped as it zips it and named by the lab's namer
                    Directory.CreateDirectory(Path.Combine(update, "MPR500 Pro 5"));
                    File.WriteAllText(Path.Combine(update, "MPR500 Pro 5", "fonts.ini"), "Updated");
                    string sfx = update + ".osu";
                    Assert.True(new ZipCreator().CreateSelfExtractingExe(sfx, update, "Update.exe", string.Empty, false, string.Empty, false));
                    string name = AlbumMakerUpdateManager.GetUpdateFormatName(AlbumMakerUpdateManager.STR_UPDATE_ID, sfx, "2612190000", new FileInfo(sfx).Length);
                    File.Move(sfx, Path.Combine(server.Root, "Config", name));

                    Assert.True(AlbumMakerUpdateManager.CheckAndUpdateLatestVersion());
                    Assert.Equal(name, AlbumMakerUpdateManager.UpdateFileName);
                    Assert.True(AlbumMakerUpdateManager.UpdateSoftware());
                    WaitFor(() => ObdeVan.ObdeVan.ThreadProc.CurrentState == ObdeVan.ObdeVan.ThreadProc.Status.FINISHED);
                    Assert.Equal("Updated", File.ReadAllText(Path.Combine(data, "fonts.ini")));
                    Assert.False(AlbumMakerUpdateManager.CheckAndUpdateLatestVersion());   // now this program's version
                }
                finally
                {
                    CrossPlatform.OsUtils.ApplicationStartup = startup;
                    CrossPlatform.OsUtils.CurrentDirectory = workingDir;
                    ObdeVan.ObdeVan.Config.CommonData = apiData;
                    Directory.Delete(data, true);
                    Directory.Delete(update, true);
                }
            }
        }

        [Fact]
        public void OrderHandedToTheUploaderReachesAlbumOrders()
        {
            string folder = NewFolder(), basket = NewFolder();
            using (LabFtpServer server = new LabFtpServer())
            {
                Process uploader = null;
                try
                {
                    // the uploader beside the editor, with the shipped FTPConfig.ini set to the test server's port
                    foreach (string file in new[] { "AlbumMaker.exe", "AlbumFTPUploader.exe", "FTPConfig.ini" })
                        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
                    var config = new GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig(Path.Combine(folder, "FTPConfig.ini"));
                    Assert.True(config.ReadLocalConfig());
                    config.FTPPort = server.Port;
                    Assert.True(config.WriteLocalConfig());
                    string order = Path.Combine(basket, "1001");
                    Directory.CreateDirectory(Path.Combine(order, "PreviewPictures"));
                    File.WriteAllText(Path.Combine(order, "Folders.zip"), "ZIP");
                    File.WriteAllText(Path.Combine(order, "PreviewPictures", "page_1.jpg"), "JPG");

                    // the order's hand-off, as the basket's upload engine makes it; the uploader started by its path
                    string queue = Path.Combine(folder, "FTP_Input");
                    Directory.CreateDirectory(queue);
                    Assert.True(FTPUploadOrderUtil.SubmitOrder("1001", order, queue, Path.Combine(folder, "AlbumFTPUploader.exe"), false));
                    uploader = Process.Start(new ProcessStartInfo("mono", Path.Combine(folder, "AlbumFTPUploader.exe")) { UseShellExecute = false });

                    string uploaded = Path.Combine(server.Root, "AlbumOrders", "1001");
                    WaitFor(() => File.Exists(Path.Combine(uploaded, "PreviewPictures", "page_1.jpg")) && Directory.GetFiles(Path.Combine(folder, "FTP_Process"), "*.ini").Length == 0);
                    Assert.Equal("ZIP", File.ReadAllText(Path.Combine(uploaded, "Folders.zip")));
                    Assert.Equal("JPG", File.ReadAllText(Path.Combine(uploaded, "PreviewPictures", "page_1.jpg")));
                    Assert.Empty(Directory.GetFiles(queue));
                    Assert.Empty(Directory.GetFiles(Path.Combine(folder, "FTP_Process"), "*.ini"));   // done with the order
                }
                finally
                {
                    if (uploader != null)
                    {
                        uploader.Kill();
                        uploader.WaitForExit();
                    }
                    Directory.Delete(folder, true);
                    Directory.Delete(basket, true);
                }
            }
        }

        [Fact]
        public void ACommandRunByNameTakesANullArgument()
        {
            // as FTPAgent runs its FTP commands: by name, the method found by its arguments' types
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            GeneralUtilities.InvokeCommand(names, "Add", new object[] { null });
            Assert.Equal(new string[] { null }, names);
        }
    }
}
