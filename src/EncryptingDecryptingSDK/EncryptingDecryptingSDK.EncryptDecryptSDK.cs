/*
 * Abstract contract a plug-in type must directly extend for the AlbumMaker wrapper to find it.
 */
namespace EncryptingDecryptingSDK
{
    public abstract class EncryptDecryptSDK
    {
        public abstract bool DecryptFileRequired(string fileName);
        public abstract bool EncryptFile(string inputFile, string outputFile);
        public abstract bool DecryptFile(string inputFile, string outputFile);
    }
}
