/*
 * Stub payment interface: Init, Pay, Confirm and Send each return -1 without doing any work, and
 * Send also sets onlinePay to true.
 */
namespace AlbumMaker
{
    public class SDKWrapper
    {
        public SDKWrapper()
        {
        }

        public int Init()
        {
            return -1;
        }

        public int Pay(string orderNumber, float price)
        {
            return -1;
        }

        public int Confirm(string orderNumber)
        {
            return -1;
        }

        public int Send(string orderNumber, string fileName, out bool onlinePay)
        {
            onlinePay = true;
            return -1;
        }
    }
}
