using System.IO;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>The payment file encrypted before the upload and decrypted when the answer comes back.</summary>
    public class PaymentFileEncryptionTests
    {
        [Fact]
        public void EncryptedPaymentFileDecryptsToTheSameBytes()
        {
            var sdk = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
            string plain = Path.GetTempFileName(), encrypted = plain + "X", decrypted = plain + "Y";
            File.WriteAllText(plain, "ORDER_NUMBER = 1001\r\nTOTAL_PRICE = 114.33\r\n" + new string('#', 5000), System.Text.Encoding.UTF8);

            Assert.True(sdk.EncryptFile(plain, encrypted));
            Assert.True(sdk.DecryptFileRequired(encrypted));
            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
            Assert.True(sdk.DecryptFile(encrypted, decrypted));
            Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(decrypted));
            File.Delete(plain);
            File.Delete(encrypted);
            File.Delete(decrypted);
        }

        [Fact]
        public void APlainFileIsNotTakenForADecryptedOne()
        {
            var sdk = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
            string plain = Path.GetTempFileName(), output = plain + "Y";
            File.WriteAllText(plain, "abc");

            Assert.False(sdk.DecryptFile(plain, output));
            File.Delete(plain);
            File.Delete(output);
        }

        [Fact]
        public void APictureIsNotTakenForAnEncryptedFile()
        {
            var sdk = new EncryptingDecryptingSDK.EncryptingDecryptingSDK();
            string picture = Path.GetTempFileName();
            using (var bitmap = new System.Drawing.Bitmap(8, 8))
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Jpeg);

            Assert.False(sdk.DecryptFileRequired(picture));
            File.Delete(picture);
        }
    }
}
