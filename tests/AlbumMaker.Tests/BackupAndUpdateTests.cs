using System;
using System.IO;
using EnterpriseDT.Net.Ftp;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>Job 11: an order's backup archive (.obf, zipped with the lab's name) and the update check.</summary>
    public class BackupAndUpdateTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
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
    }
}
