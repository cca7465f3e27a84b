/*
 * The program's licence dongle. A Hasp opens a session with the attached key through the Aladdin
 * HASP device API and reads the licence record kept in the key's read/write memory: program
 * version, executions left, the installation, control, end and last-execution dates, and the
 * add-on module options. Every read and check fails when no key is attached, so the program then
 * runs in customer mode.
 *
 * Licence record (read/write memory, little endian):
 *   offset  0, 1 byte   program version (ProgramVersion value)
 *   offset  1, 2 bytes  executions left, 0xFFFF for unlimited
 *   offset  3, 4 bytes  installation date  \
 *   offset  7, 4 bytes  control date        | days since 1 January 2000;
 *   offset 11, 4 bytes  end date            | the end date is 0xFFFFFFFF when time is unlimited
 *   offset 15, 4 bytes  last execution date/
 *   offset 19, 64 bytes options, ASCII, zero padded
 * Options are entries separated by ';', each a ProgramModule name, optionally followed by
 * '=' and the number of customers the module allows, for example "Customization;AlbumMakerModule=20".
 */
using System;
using System.Text;
using HaspApi = Aladdin.HASP;

namespace TelbeLia.HaspUtil
{
    public class Hasp
    {
        #region Constants
        /// <summary>
        /// Number of OrderMaker customers a Full version allows when its options name no count.
        /// </summary>
        public const int OrderMakerDefCustomers = 10;

        /// <summary>
        /// The vendor code that identifies this program's keys is not part of the sources.
        /// </summary>
        private const string VENDOR_CODE = "";

        private const int REC_VERSION = 0;
        private const int REC_EXECUTIONS = 1;
        private const int REC_INSTALL_DATE = 3;
        private const int REC_CONTROL_DATE = 7;
        private const int REC_END_DATE = 11;
        private const int REC_LAST_DATE = 15;
        private const int REC_OPTIONS = 19;
        private const int OPTIONS_LENGTH = 64;
        private const int RECORD_LENGTH = REC_OPTIONS + OPTIONS_LENGTH;

        private const ushort UNLIMITED_EXECUTIONS = 0xFFFF;
        private const uint UNLIMITED_DATE = 0xFFFFFFFF;
        private static readonly DateTime BASE_DATE = new DateTime(2000, 1, 1);
        #endregion

        #region Members
        private HaspApi.Hasp m_session = null;
        private byte[] m_record = null;
        #endregion

        #region Constructors
        public Hasp()
        {
        }
        #endregion

        #region Key
        /// <summary>
        /// Reads the id of the attached key. False when no key answers.
        /// </summary>
        public static bool GetHaspId(ref int id)
        {
            HaspApi.Hasp session = new HaspApi.Hasp(HaspApi.HaspFeature.Default);
            if (session.Login(VENDOR_CODE) != HaspApi.HaspStatus.StatusOk)
                return false;

            try
            {
                string info = string.Empty;
                if (session.GetSessionInfo(HaspApi.Hasp.KeyInfo, ref info) != HaspApi.HaspStatus.StatusOk)
                    return false;

                // The key description carries the id as an attribute: id="123456".
                int start = info.IndexOf("id=\"", StringComparison.OrdinalIgnoreCase);
                if (start < 0)
                    return false;
                start += 4;
                int end = info.IndexOf('"', start);
                int value;
                if (end < 0 || !int.TryParse(info.Substring(start, end - start), out value))
                    return false;

                id = value;
                return true;
            }
            finally
            {
                session.Logout();
            }
        }

        /// <summary>
        /// Opens a session with the attached key and reads its licence record.
        /// </summary>
        public bool Initialize()
        {
            m_record = null;
            if (m_session != null)
                m_session.Logout();

            m_session = new HaspApi.Hasp(HaspApi.HaspFeature.Default);
            if (m_session.Login(VENDOR_CODE) != HaspApi.HaspStatus.StatusOk)
            {
                m_session = null;
                return false;
            }

            byte[] record = new byte[RECORD_LENGTH];
            if (m_session.GetFile(HaspApi.HaspFileId.ReadWrite).Read(record, 0, record.Length) != HaspApi.HaspStatus.StatusOk)
            {
                m_session.Logout();
                m_session = null;
                return false;
            }

            m_record = record;
            return true;
        }

        /// <summary>
        /// True while the key read by Initialize is still attached.
        /// </summary>
        public bool IsHasp()
        {
            return m_record != null && m_session != null && m_session.IsLoggedIn();
        }
        #endregion

        #region Dates and executions
        /// <summary>
        /// Checks the dates of the licence record against each other and against today: the
        /// installation lies between the control date and both the last execution and the end
        /// date, the last execution lies between the control date and today, and the end date
        /// has not passed.
        /// </summary>
        public bool CheckDate()
        {
            if (m_record == null)
                return false;

            DateTime now = DateTime.Today;
            DateTime install = ReadDate(REC_INSTALL_DATE);
            DateTime control = ReadDate(REC_CONTROL_DATE);
            DateTime last = ReadDate(REC_LAST_DATE);
            bool unlimited = TimeIsUnlimited();
            DateTime end = unlimited ? DateTime.MaxValue : ReadDate(REC_END_DATE);

            if (install < control || install > end || install > last || install > now)
                return false;
            if (last < control || last > end || last > now)
                return false;
            if (now > end)
                return false;

            return true;
        }

        public bool TimeIsUnlimited()
        {
            return m_record != null && BitConverter.ToUInt32(m_record, REC_END_DATE) == UNLIMITED_DATE;
        }

        /// <summary>
        /// Days left until the end date; 0 without a key or once the end date has passed.
        /// </summary>
        public int GetDays()
        {
            if (m_record == null)
                return 0;
            if (TimeIsUnlimited())
                return int.MaxValue;
            return Math.Max(0, (ReadDate(REC_END_DATE) - DateTime.Today).Days);
        }

        public bool ExecutionIsUnlimited()
        {
            return m_record != null && BitConverter.ToUInt16(m_record, REC_EXECUTIONS) == UNLIMITED_EXECUTIONS;
        }

        /// <summary>
        /// Executions left; 0 without a key.
        /// </summary>
        public UInt16 GetExecution()
        {
            return m_record == null ? (UInt16)0 : BitConverter.ToUInt16(m_record, REC_EXECUTIONS);
        }

        private DateTime ReadDate(int offset)
        {
            return BASE_DATE.AddDays(BitConverter.ToUInt32(m_record, offset));
        }
        #endregion

        #region Version and options
        public ProgramVersion ReadVersion()
        {
            if (m_record == null)
                return ProgramVersion.Unknown;

            ProgramVersion version = (ProgramVersion)m_record[REC_VERSION];
            return Enum.IsDefined(typeof(ProgramVersion), version) ? version : ProgramVersion.Unknown;
        }

        public bool ReadOptions(ref string options)
        {
            if (m_record == null)
                return false;

            int length = 0;
            while (length < OPTIONS_LENGTH && m_record[REC_OPTIONS + length] != 0)
                length++;
            options = Encoding.ASCII.GetString(m_record, REC_OPTIONS, length);
            return true;
        }

        public static bool HasModule(string options, ProgramModule module)
        {
            int customers = 0;
            return FindModule(options, module, ref customers);
        }

        /// <summary>
        /// True when the options hold the AlbumMaker module; customers gets its customer count.
        /// </summary>
        public static bool HasAlbumMakerModule(string options, ref int customers)
        {
            return FindModule(options, ProgramModule.AlbumMakerModule, ref customers);
        }

        /// <summary>
        /// True when the options hold the OrderMaker module; customers gets its customer count.
        /// </summary>
        public static bool HasOrderMakerModule(string options, ref int customers)
        {
            return FindModule(options, ProgramModule.OrderMakerModule, ref customers);
        }

        /// <summary>
        /// Looks for the module's entry in the options. customers is set only when the module
        /// is found: to the entry's count, or 0 when it names none.
        /// </summary>
        private static bool FindModule(string options, ProgramModule module, ref int customers)
        {
            if (string.IsNullOrEmpty(options))
                return false;

            foreach (string entry in options.Split(';'))
            {
                string[] parts = entry.Split('=');
                if (string.Compare(parts[0].Trim(), module.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    continue;

                int count = 0;
                if (parts.Length > 1 && !int.TryParse(parts[1].Trim(), out count))
                    count = 0;
                customers = count;
                return true;
            }
            return false;
        }
        #endregion
    }
}
