/*
 * Holds album maker settings in static fields with built-in defaults and reads and writes them to
 * a config file. LoadConfig applies the order ID values through the clamping setters, so loaded
 * numbers are forced into range. SaveConfig writes the current fields under the same keys, so a
 * saved file can be read back by LoadConfig.
 */
using System;
using System.IO;
using CrossPlatform;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class AlbumMakerCommonConfig
    {
        public const string DEF_CONFIG_FILE_NAME = "AlbumMakerCommonConfig.ini";

        public const string FTP_SEPARATOR_A = "FTP_SEPARATOR_A";
        public const string FTP_SEPARATOR_B = "FTP_SEPARATOR_B";
        public const string MAX_THUMBNAIL_SIDE = "MAX_THUMBNAIL_SIDE";
        public const string PHOTOSHARE_WORKFLOW = "PHOTOSHARE_WORKFLOW";
        public const string ORDERID_BASE_NUM = "ORDERID_BASE_NUM";
        public const string ORDERID_CHAR_LENGTH = "ORDERID_CHAR_LENGTH";
        public const string ORDERID_DATE_BASE_NUM = "ORDERID_DATE_BASE_NUM";
        public const string ORDERID_DATE_CHAR_LENGTH = "ORDERID_DATE_CHAR_LENGTH";

        private static int m_maxThumbnailSide = 600;
        public static int MaxThumbnailSide
        {
            get { return m_maxThumbnailSide; }
            set { m_maxThumbnailSide = value; }
        }
        private static bool m_photoshareWorkflow = false;
        public static bool PhotoshareWorkflow
        {
            get { return m_photoshareWorkflow; }
            set { m_photoshareWorkflow = value; }
        }

        private static char m_ftpSeparatorA = '_';
        public static char FtpSeparatorA
        {
            get { return m_ftpSeparatorA; }
            set { m_ftpSeparatorA = value; }
        }
        private static char m_ftpSeparatorB = '#';
        public static char FtpSeparatorB
        {
            get { return m_ftpSeparatorB; }
            set { m_ftpSeparatorB = value; }
        }
        /// <summary>
        /// Clamped to 10 through 34 by the setter. For example, 40 is stored as 34 and 5 is stored
        /// as 10.
        /// </summary>
        private static int m_orderIdBaseNum = 34;
        public static int OrderIdBaseNum
        {
            get { return m_orderIdBaseNum; }
            set
            {
                m_orderIdBaseNum = value;
                if (m_orderIdBaseNum < 10)
                    m_orderIdBaseNum = 10;
                if (m_orderIdBaseNum > 34)
                    m_orderIdBaseNum = 34;
            }
        }
        /// <summary>
        /// Values below 5 are raised to 5. There is no upper limit.
        /// </summary>
        private static int m_orderIdCharLength = 5;
        public static int OrderIdCharLength
        {
            get { return m_orderIdCharLength; }
            set
            {
                m_orderIdCharLength = value;
                if (m_orderIdCharLength < 5)
                    m_orderIdCharLength = 5;
            }
        }
        /// <summary>
        /// Clamped to 10 through 34 by the setter, the same as OrderIdBaseNum.
        /// </summary>
        private static int m_orderIdDateBaseNum = 34;
        public static int OrderIdDateBaseNum
        {
            get { return m_orderIdDateBaseNum; }
            set
            {
                m_orderIdDateBaseNum = value;
                if (m_orderIdDateBaseNum < 10)
                    m_orderIdDateBaseNum = 10;
                if (m_orderIdDateBaseNum > 34)
                    m_orderIdDateBaseNum = 34;
            }
        }
        /// <summary>
        /// Values below 3 are raised to 3. There is no upper limit.
        /// </summary>
        private static int m_orderIdDateCharLength = 3;
        public static int OrderIdDateCharLength
        {
            get { return m_orderIdDateCharLength; }
            set
            {
                m_orderIdDateCharLength = value;
                if (m_orderIdDateCharLength < 3)
                    m_orderIdDateCharLength = 3;
            }
        }

        /// <summary>
        /// OpenOrCreate creates the file if it is missing. Returns false only when the file cannot
        /// be opened.
        /// </summary>
        public static bool SaveConfig(string configFile)
        {
            CfgFileParser parser = new CfgFileParser();
            if (!parser.OpenFile(configFile, FileMode.OpenOrCreate))
                return false;

            // Each separator is written as a one-character string.
            parser.SetData("", FTP_SEPARATOR_A, String.Empty + FtpSeparatorA);
            parser.SetData("", FTP_SEPARATOR_B, String.Empty + FtpSeparatorB);
            parser.SetData("", MAX_THUMBNAIL_SIDE, MaxThumbnailSide.ToString());
            parser.SetData("", PHOTOSHARE_WORKFLOW, PhotoshareWorkflow ? "1" : "0");
            parser.SetData("", ORDERID_BASE_NUM, m_orderIdBaseNum.ToString());
            parser.SetData("", ORDERID_CHAR_LENGTH, m_orderIdCharLength.ToString());
            parser.SetData("", ORDERID_DATE_BASE_NUM, m_orderIdDateBaseNum.ToString());
            parser.SetData("", ORDERID_DATE_CHAR_LENGTH, m_orderIdDateCharLength.ToString());

            parser.CloseFile();
            return true;
        }
        /// <summary>
        /// Returns false without changing any setting when the file cannot be opened. The file is
        /// closed before the values are applied.
        /// </summary>
        public static bool LoadConfig(string configFile)
        {
            CfgFileParser parser = new CfgFileParser();
            if (!parser.OpenFile(configFile, FileMode.Open))
                return false;

            string tmpStr1 = parser.GetData("", FTP_SEPARATOR_A);
            string tmpStr2 = parser.GetData("", FTP_SEPARATOR_B);
            string sideBuf = parser.GetData("", MAX_THUMBNAIL_SIDE);
            string pwBuf = parser.GetData("", PHOTOSHARE_WORKFLOW);
            string bnBuf = parser.GetData("", ORDERID_BASE_NUM);
            string llBuf = parser.GetData("", ORDERID_CHAR_LENGTH);
            string dateBnBuf = parser.GetData("", ORDERID_DATE_BASE_NUM);
            string dateLlBuf = parser.GetData("", ORDERID_DATE_CHAR_LENGTH);

            parser.CloseFile();

            int side;
            // A value that fails to parse leaves the current setting unchanged. The thumbnail side
            // is not range-checked.
            if (OsUtils.TryParse(sideBuf, out side))
                m_maxThumbnailSide = side;
            // Both separators change together and only when both keys have text. Only the first
            // character of each is used.
            if (!String.IsNullOrEmpty(tmpStr1) && !String.IsNullOrEmpty(tmpStr2))
            {
                m_ftpSeparatorA = tmpStr1[0];
                m_ftpSeparatorB = tmpStr2[0];
            }
            // Any value other than "1", including a missing key, turns the workflow off.
            m_photoshareWorkflow = (pwBuf == "1") ? true : false;
            int parsed = 0;
            // Goes through the property setters, so the clamps apply: an ORDERID_CHAR_LENGTH of 2
            // is stored as 5.
            if (OsUtils.TryParse(bnBuf, out parsed))
                OrderIdBaseNum = parsed;
            if (OsUtils.TryParse(llBuf, out parsed))
                OrderIdCharLength = parsed;
            if (OsUtils.TryParse(dateBnBuf, out parsed))
                OrderIdDateBaseNum = parsed;
            if (OsUtils.TryParse(dateLlBuf, out parsed))
                OrderIdDateCharLength = parsed;

            return true;
        }
    }
}
