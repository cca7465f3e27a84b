// Stands in for the Aladdin HASP device API (the dongle's .NET interface), which cannot be had:
// only the members TelbeLia.HaspUtil.Hasp calls. No key is ever present: Login always answers
// HaspNotFound, and nothing can be read from a key after that.
namespace Aladdin.HASP
{
    /// <summary>
    /// Results of the device calls. Only the two the wrapper tests for are declared.
    /// </summary>
    public enum HaspStatus
    {
        StatusOk = 0,
        HaspNotFound = 7
    }

    /// <summary>
    /// The memory files of a key.
    /// </summary>
    public enum HaspFileId
    {
        ReadWrite
    }

    /// <summary>
    /// The licence feature a session logs in to.
    /// </summary>
    public struct HaspFeature
    {
        private int m_id;

        private HaspFeature(int id)
        {
            m_id = id;
        }

        public static HaspFeature Default
        {
            get { return new HaspFeature(0); }
        }
    }

    /// <summary>
    /// A session with a key. With no key attached, no session is ever opened.
    /// </summary>
    public class Hasp
    {
        /// <summary>
        /// Format for GetSessionInfo that asks for the attached key's description.
        /// </summary>
        public const string KeyInfo = "keyinfo";

        private HaspFeature m_feature;

        public Hasp(HaspFeature feature)
        {
            m_feature = feature;
        }

        /// <summary>
        /// No session is ever open: there is no key to log in to.
        /// </summary>
        public bool IsLoggedIn()
        {
            return false;
        }

        /// <summary>
        /// Looks for a key: none is ever found here.
        /// </summary>
        public HaspStatus Login(string vendorCode)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.StatusOk;
        }

        public HaspStatus GetSessionInfo(string format, ref string info)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile(fileId);
        }
    }

    /// <summary>
    /// A memory file of a key. Reading needs an open session, which never exists here.
    /// </summary>
    public class HaspFile
    {
        private HaspFileId m_fileId;

        internal HaspFile(HaspFileId fileId)
        {
            m_fileId = fileId;
        }

        public HaspStatus Read(byte[] buffer, int offset, int length)
        {
            return HaspStatus.HaspNotFound;
        }
    }
}
