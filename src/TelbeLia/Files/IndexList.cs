/*
 * Loads and saves a file of 50 true/false flags, each stored as a 20-digit number,
 * Rijndael-encrypted in CFB mode. The key comes from a lab name and the IV is the fixed
 * ReferenceIndex. GenerateIndexList fills every slot with a random number outside GeneralIndex,
 * then puts GeneralIndex values into slots 4, 7 and 12 when the hardware key reports the matching
 * module. PackIndex adds an encoded validation URL header and encrypts. Init reverses these steps
 * on first GetIndex and caches the flags in m_Values. Any failure leaves all 50 flags false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Text;
using CrossPlatform;
using TelbeLia.Objects;
using TelbeLia.HaspUtil;
using TelbeLia.Database;

namespace TelbeLia.Files
{
    public sealed class IndexList
    {
        #region properties
        /// <summary>
        /// Time of the last Iv7Index draw, set when the type is first used; Iv7Index waits until
        /// the clock has moved past it.
        /// </summary>
        private static DateTime m_Iv7RefIndex = DateTime.Now;
        /// <summary>
        /// The list holds 50 slots of 20 characters, so the digit body is 1000 characters.
        /// </summary>
        private static int NumOfIndexes { get { return 50; } }
        private static int IndexSize { get { return 20; } }
        private static string IndexFile { get { return "Indexes.dat"; } }
        /// <summary>
        /// Used as the cipher IV by both PackIndex and UnpackIndex, so the two must keep using the
        /// same bytes.
        /// </summary>
        private static byte[] ReferenceIndex
        {
            get
            {
                return new byte[] { 43, 4, 34, 65, 43, 22, 66, 33, 54, 
                        32, 65, 43, 76, 32, 54, 12 };
            }
        }
        /// <summary>
        /// A slot reads as true only when its number equals one of these entries; each call returns
        /// a new array.
        /// </summary>
        private static long[] GeneralIndex
        {
            get
            {
                return new long[] { 1636262, 77261743, 126279, 778749165, 259254,
                            4321, 12, 78225432, 15960, 158771 };
            }
        }

        /// <summary>
        /// Returns a random non-negative number that is not in GeneralIndex, so the slot it fills
        /// reads as false.
        /// </summary>
        private static long Iv7Index
        {
            get
            {
                long num;
                // Spins until DateTime.Now differs from the previous draw's stamp, so two calls
                // don't build their Random at the same clock moment.
                while (m_Iv7RefIndex == DateTime.Now)
                    Thread.Sleep(1);

                Random rndGen = new Random();
                // bUsed turns false when the draw matches a GeneralIndex entry; the loop then
                // draws again until it gets a non-matching number.
                while (true)
                {
                    num = rndGen.Next(0, 2147483646);
                    bool bUsed = true;
                    for (int jj = 0; jj < GeneralIndex.Length; jj++)
                        if (num == GeneralIndex[jj])
                            bUsed = false;
                    if (bUsed)
                        break;
                }
                m_Iv7RefIndex = DateTime.Now;
                return num;
            }
        }
        /// <summary>
        /// Returns a GeneralIndex entry, which marks a slot as true. Next(Length - 1) yields 0 to
        /// Length - 2, so with 10 entries it picks among the first nine.
        /// </summary>
        private static long Iv2Index
        {
            get
            {
                Random rndGen = new Random();
                return GeneralIndex[rndGen.Next(GeneralIndex.Length - 1)];
            }
        }

        /// <summary>
        /// Cached flags, null until Init runs; after Init it always holds NumOfIndexes entries.
        /// </summary>
        private static List<bool> m_Values = null;
        /// <summary>
        /// Null until Init parses a header or UpdateIndexes assigns it; the "XXXXXX0" header yields
        /// an empty string.
        /// </summary>
        private static string m_ValidationUrl = null;
        #endregion

        #region helper methods
        /// <summary>
        /// Does not call Init, so this returns null if GetIndex has not run yet.
        /// </summary>
        public static string GetValidation()
        {
            return m_ValidationUrl;
        }
        /// <summary>
        /// Loads the flags on first use; an index outside 0 to 49 returns false instead of
        /// throwing.
        /// </summary>
        public static bool GetIndex(int index)
        {
            if (m_Values == null) Init();
            if (index < 0 || index >= m_Values.Count)
                return false;
            return m_Values[index];
        }
        #endregion

        #region private methods
        /// <summary>
        /// Reads the lab name from LabConfig.ini, decrypts Indexes.dat with it, strips the optional
        /// URL header, undoes the interleave and tests each 20-digit slot against GeneralIndex.
        /// </summary>
        private static void Init()
        {
            string path = OsUtils.ApplicationStartup;
            try
            {
                // An empty key skips the file, so every flag becomes false in the fallback below.
                string key = GetIndexKeyOnUser(path);
                if (!String.IsNullOrEmpty(key))
                {
                    //get from file
                    path = System.IO.Path.Combine(path, IndexFile);
                    byte[] buffer = File.ReadAllBytes(path);
                    if (buffer != null)
                    {
                        // The decrypted text is always 2000 characters, the size of UnpackIndex's
                        // buffer. Bytes the read did not fill stay zero characters.
                        string list = UnpackIndex(buffer, key);
                        if (!String.IsNullOrEmpty(list))
                        {
                            // A header is present only when the text starts with 'X'. "XXXXXX0"
                            // means a URL of length zero.
                            if (list[0] == 'X')
                            {
                                if (list.IndexOf("XXXXXX0") == 0)
                                {
                                    list = list.Substring(7);
                                    m_ValidationUrl = String.Empty;
                                }
                                else
                                {
                                    // The 7-character header is the length of the URL's digit
                                    // string, padded left with 'X'. For example, "XXXXXX6" gives
                                    // "6", so the next 6 digits are taken.
                                    string temp = list.Substring(0, 7).Replace("X", String.Empty);
                                    int len = 0;
                                    if (int.TryParse(temp, out len))
                                    {
                                        list = list.Substring(7);
                                        string doneString = list.Substring(0, len);
                                        list = list.Substring(len);
                                        string ret = String.Empty;

                                        int total = 0;
                                        // Each 3-digit group is a character code plus 10. For
                                        // example, "107" gives 97, which is 'a'. A group that
                                        // fails to parse adds nothing.
                                        while (doneString.Length >= 3)
                                        {
                                            string num = doneString.Substring(0, 3);
                                            doneString = doneString.Substring(3);
                                            if (int.TryParse(num, out total))
                                                ret += (char)((byte)(total - 10));
                                        }
                                        m_ValidationUrl = ret;
                                    }
                                }
                            }

                            // Writes characters alternately to the front and back of the result,
                            // reading the input in order. For a string of the same length this
                            // inverts GenerateIndexList: "AEBDC" becomes "ABCDE".
                            char[] charValues = new char[list.Length];
                            int upCounter = 0;
                            int downCounter = list.Length - 1;
                            int keyCounter = 0;
                            bool bUp = false;
                            while (upCounter <= downCounter)
                            {
                                if (bUp)
                                {
                                    charValues[downCounter] = list[keyCounter];
                                    downCounter--;
                                }
                                else
                                {
                                    charValues[upCounter] = list[keyCounter];
                                    upCounter++;
                                }
                                keyCounter++;
                                bUp = !bUp;
                            }

                            list = new string(charValues);

                            // Always adds exactly NumOfIndexes flags. A slot is true only when its
                            // 20 characters parse as a long equal to a GeneralIndex entry.
                            m_Values = new List<bool>();
                            for (int ii = 0; ii < NumOfIndexes; ii++)
                            {
                                bool bIndexFound = false;
                                // The test is strictly greater, so a slot needs more than 20
                                // characters left; otherwise it stays false.
                                if (list.Length > IndexSize)
                                {
                                    string buf = list.Substring(0, IndexSize);
                                    list = list.Substring(IndexSize);
                                    long tempIndex = 0;
                                    if (long.TryParse(buf, out tempIndex))
                                    {
                                        for (int jj = 0; jj < GeneralIndex.Length; jj++)
                                            if (tempIndex == GeneralIndex[jj])
                                                bIndexFound = true;
                                    }
                                }
                                m_Values.Add(bIndexFound);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = e.Message;
            }

            // Reached after an exception or missing data, so GetIndex always has 50 entries to
            // index.
            if (m_Values == null)
            {
                m_Values = new List<bool>();
                for (int ii = 0; ii < NumOfIndexes; ii++)
                {
                    m_Values.Add(false);
                }
            }
        }
        /// <summary>
        /// Reads the company name from the photo lab record in the database. Returns empty if the
        /// database will not open. The path argument is not used.
        /// </summary>
        private static string GetIndexKeyOnLab(string path)
        {
            PhotoLabData labdata = new PhotoLabData();
            DBDatabase db = new DBDatabase();
            if (!db.Open())
                return string.Empty;

            DBContact pcontact = new DBContact(db.Handle);
            pcontact.ReadPhotoLab(labdata);
            db.Close();
            return labdata.Company;
        }
        /// <summary>
        /// Returns MAIN_LAB_NAME from the COMMON section of LabConfig.ini under path, or empty if
        /// the file cannot be opened.
        /// </summary>
        private static string GetIndexKeyOnUser(string path)
        {
            string configPath = System.IO.Path.Combine(path, "LabConfig.ini");
            MultiListCfgFileParser configParser = new MultiListCfgFileParser();
            configParser.AutoSave = false;
            if (!configParser.OpenFile(configPath, FileMode.Open))
                return string.Empty;

            string key = configParser.Data.GetData("COMMON", "MAIN_LAB_NAME");
            configParser.CloseFile();
            return key;
        }
        /// <summary>
        /// Builds a fixed-length key from the text's characters, each cast to a byte. Text longer
        /// than length is cut off. Positions past the text are filled with length minus position:
        /// for "AB" and length 32 the result is 65, 66, 30, 29, and so on down to 1.
        /// </summary>
        private static byte[] GetFormatedKey(string text, int length)
        {
            byte[] temp = new byte[length];
            for (int ii = 0; ii < temp.Length; ii++)
            {
                if (text.Length > ii)
                    temp[ii] = (byte)text[ii];
                else
                    temp[ii] = (byte)(temp.Length - ii);
            }
            return temp;
        }
        /// <summary>
        /// Prepends the URL header to the 1000-character list and encrypts it as ASCII. Any
        /// exception, including one from a null m_ValidationUrl, returns null.
        /// </summary>
        private static byte[] PackIndex(string index, string key)
        {
            byte[] message = null;
            try
            {
                ASCIIEncoding textConverter = new ASCIIEncoding();
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CFB;
                rijndael.Key = GetFormatedKey(key, 32);
                rijndael.IV = ReferenceIndex;

                // Each URL character becomes its code plus 10, written as 3 digits: "a" gives
                // "107", and the header is then "XXXXXX3".
                string urlChars = string.Empty;
                for (int jj = 0; jj < m_ValidationUrl.Length; jj++)
                {
                    urlChars += ((byte)(m_ValidationUrl[jj] + 10)).ToString().PadLeft(3, '0');
                }

                //		XXXXXXL			XXXXXXX
                index = urlChars.Length.ToString().PadLeft(7, 'X') + urlChars + index;

                byte[] plain = new ASCIIEncoding().GetBytes(index);

                ICryptoTransform encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                MemoryStream msEncrypt = new MemoryStream();
                CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

                csEncrypt.Write(plain, 0, plain.Length);
                csEncrypt.FlushFinalBlock();
                message = msEncrypt.ToArray();
                csEncrypt.Close();
            }
            catch (Exception e)
            {
                string message1 = e.Message;
                return null;
            }
            return message;
        }

        private static string UnpackIndex(byte[] index, string key)
        {
            string message = string.Empty;
            try
            {
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CFB;
                rijndael.Key = GetFormatedKey(key, 32);
                rijndael.IV = ReferenceIndex;

                ICryptoTransform decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                MemoryStream msPlain = new MemoryStream(index);
                CryptoStream csPlain = new CryptoStream(msPlain, decryptor, CryptoStreamMode.Read);
                // Sized at twice the 1000-character list so it can also hold the header. Only one
                // Read call is made.
                byte[] decBuffer = new byte[NumOfIndexes * IndexSize * 2];
                csPlain.Read(decBuffer, 0, decBuffer.Length);
                message = new ASCIIEncoding().GetString(decBuffer);
                msPlain.Close();
            }
            catch (Exception e)
            {
                // Any decryption error returns the empty string, which Init treats as no data.
                string message1 = e.Message;
            }
            return message;
        }

        #endregion
        /// <summary>
        /// Builds 50 random slots, marks slots 4, 7 and 12 true when the hardware key is found,
        /// checked and has that module, zero-pads each to 20 digits, then interleaves the result.
        /// </summary>
        private static string GenerateIndexList()
        {
            List<long> indexes = new List<long>();
            string list = string.Empty;
            for (int ii = 0; ii < NumOfIndexes; ii++)
                indexes.Add(Iv7Index);

            // If the hardware key fails to initialize or check, all slots stay false.
            HaspCntl hasp = new HaspCntl();
            if (hasp.Initialize())
            {
                if (hasp.Check())
                {
                    // SKD version
                    if (hasp.HasModule(ProgramModule.OrderSKD))
                        indexes[4] = Iv2Index;

                    // Customization
                    if (hasp.HasModule(ProgramModule.Customization))
                        indexes[7] = Iv2Index;

                    // Facebook
                    if (hasp.HasModule(ProgramModule.Facebook))
                        indexes[12] = Iv2Index;
                }
            }

            // Convert to strings
            for (int ii = 0; ii < indexes.Count; ii++)
                list += indexes[ii].ToString().ToString().PadLeft(IndexSize, '0');

            // Writes the first, last, second, second-to-last character and so on: "ABCDE" becomes
            // "AEBDC", which Init undoes.
            char[] charValues = new char[list.Length];
            int upCounter = 0;
            int downCounter = list.Length - 1;
            int keyCounter = 0;
            bool bUp = false;
            while (upCounter <= downCounter)
            {
                if (bUp)
                {
                    charValues[keyCounter] = list[downCounter];
                    downCounter--;
                }
                if (!bUp)
                {
                    charValues[keyCounter] = list[upCounter];
                    upCounter++;
                }
                keyCounter++;
                bUp = !bUp;
            }

            return new string(charValues);
        }
        /// <summary>
        /// Writes a new Indexes.dat into path. It does not reset m_Values, so flags already loaded
        /// in this process stay as they were.
        /// </summary>
        public static void UpdateIndexes(string path, string ftpPayUrl)
        {
            string key = GetIndexKeyOnLab(path);
            // Stored before the key check, so GetValidation returns this URL even when no file is
            // written.
            m_ValidationUrl = ftpPayUrl;

            if (String.IsNullOrEmpty(key))
                return;

            // Write errors are swallowed, so a caller cannot tell whether the file was saved.
            string indexList = GenerateIndexList();
            byte[] buffer = PackIndex(indexList, key);

            if (buffer == null)
                return;

            try
            {
                File.WriteAllBytes(System.IO.Path.Combine(path, IndexFile), buffer);
            }
            catch (Exception e)
            {
                string message = e.Message;
            }
        }
    }
}
