/*
 * Encodes byte buffers and files with a reversible per-position byte shift, putting a 10-byte
 * checksum in front when encoding and checking it when decoding. Every public byte, stream and
 * file entry point goes through EncryptDecryptBytes, which calls HandleProtectedPwdEx and turns
 * any exception into null. The stream and file variants read the whole content, transform it, then
 * truncate and rewrite the same stream in place. DecryptFileInternaly leaves the file alone and
 * returns the decoded bytes as a new MemoryStream.
 */
using System;
using System.IO;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CryptUtils
    {
 
        /// <summary>
        /// Length of the checksum header. GetCRC always yields exactly this many bytes, because
        /// UlongToBytes fills exactly CRCSize entries.
        /// </summary>
        private const int CRCSize = 10;
        /// <summary>
        /// Encoding outputs the CRC of the plain input followed by each input byte shifted up.
        /// Decoding takes the first CRCSize bytes as the stored CRC and shifts the rest back. It
        /// then recomputes the CRC over the decoded bytes and returns an empty array if they
        /// differ. A decode input shorter than CRCSize gives a negative array size, which throws;
        /// EncryptDecryptBytes catches that.
        /// </summary>
        private static byte[] HandleProtectedPwdEx(byte [] buffer , bool encrypt)
        {
            byte[] destByte = null;
            byte[] crCbyte = null;
            int dbStratIndex=0;
            int buffStartIndex=0;
            if (encrypt)
            {
                destByte = new byte[buffer.Length + CRCSize];
                crCbyte = GetCRC(buffer);
                dbStratIndex = 0;
                buffStartIndex = CRCSize;
            }
            else
            {
                // Decoded output drops the header, so 25 encoded bytes yield 15 plain bytes.
                destByte = new byte[buffer.Length - CRCSize];
                crCbyte = new byte[CRCSize];
                dbStratIndex = CRCSize;
                buffStartIndex = 0;
            }
            // copy the crc byte into the encrypted
            int ind = 0;
            for (; ind < CRCSize; ind++)
            {
                if (encrypt)
                    destByte[ind] = crCbyte[ind];
                else
                    crCbyte[ind] = buffer[ind];
            }
            // go over the buffer and modify it so it will be encrypted /
            ind = dbStratIndex;
            // Both directions shift a byte by its index in the encoded layout, wrapping modulo
            // 256. Example: plain byte 0x41 at index 0 is stored at index 10 as 0x4B; decoding
            // reads index 10 and subtracts 10, giving 0x41 again.
            for (; ind < buffer.Length; ind++)
            {
                byte b = buffer[ind];
                if (encrypt)
                    b += (byte)(ind + CRCSize);
                else
                    b -= (byte)(ind - dbStratIndex + CRCSize);
                // Maps source index to destination index: encoding writes ind+10, decoding writes
                // ind-10, so the header slot is skipped on one side.
                destByte[ind - dbStratIndex + buffStartIndex] = b;
            }
            if (!encrypt)
            {
                // The CRC is recomputed over the decoded plain bytes, the same data GetCRC saw
                // when encoding, so a changed byte or a wrong shift shows up as a mismatch.
                byte[] calculatedCrc = GetCRC(destByte);
                bool valid = true;
                for (ind = 0; ind < CRCSize; ind++)
                    if (crCbyte[ind] != calculatedCrc[ind])
                        valid = false;
                // A mismatch yields an empty array rather than null, so callers can tell a
                // checksum failure from an exception.
                if (!valid)
                    return new byte[0];
            }
            return destByte;
        }

        /// <summary>
        /// Reduces the buffer to a 64-bit value with CRCTool.GetDefaultCRC, then packs that value
        /// into CRCSize bytes.
        /// </summary>
        private static byte[] GetCRC(byte[] bytes)
        {
            ulong retVal = CRCTool.GetDefaultCRC(bytes);
            return UlongToBytes(retVal);
        }

        /// <summary>
        /// Writes the number in decimal, left-padded to 20 digits, and stores each pair of digits
        /// as one byte, so every byte is 0–99. Example: 1234 becomes "00000000000000001234", giving
        /// eight zero bytes followed by 12 and 34.
        /// </summary>
        private static byte[] UlongToBytes(ulong num)
        {
            // size of ulong is 0 - 18446744073709551615 - Max 20 chars
            string strNum = Convert.ToString(num);
            strNum = strNum.PadLeft(20, '0');
            byte[] retVal = new byte[CRCSize];
            for (int i = 0; i < CRCSize; i++)
            {
                retVal[i] = byte.Parse(strNum.Substring(i * 2, 2));
            }
            return retVal;
        }

        /// <summary>
        /// Null means an exception was thrown, for example a decode input shorter than the header.
        /// An empty array means the checksum did not match.
        /// </summary>
        private static byte [] EncryptDecryptBytes(byte[] input, bool encrypt)
        {
            byte[] retVal = null;
            try
            {
                retVal = HandleProtectedPwdEx(input, encrypt);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return null;
            }
            return retVal;
        }

        public static byte[] EncryptBytes(byte[] original)
        {
            return EncryptDecryptBytes(original, true);
        }

        public static byte[] DecryptBytes(byte[] encrypted)
        {
            return EncryptDecryptBytes(encrypted, false);
        }

        public static bool EncryptFileStream(FileStream original)
        {
            return EncryptDecryptFileStream(original, true);
        }

        public static bool DecryptFileStream(FileStream encrypted)
        {
            return EncryptDecryptFileStream(encrypted, false);
        }

        /// <summary>
        /// The stream must be both readable and writable. The whole content is read from position 0
        /// into memory, transformed, and written back over the original.
        /// </summary>
        private static bool EncryptDecryptFileStream(FileStream input, bool encrypt)
        {
            try
            {
                if (!input.CanRead)
                    return false;
                if (!input.CanWrite)
                    return false;
                byte[] buffer = new byte[input.Length];
                input.Position = 0;
                input.Read(buffer, 0, (int)input.Length);
                buffer = EncryptDecryptBytes(buffer, encrypt);
                // An empty result from an input longer than the header is a checksum failure. An
                // input of exactly CRCSize bytes may legitimately decode to zero bytes, so that
                // case is let through.
                if (buffer == null || (buffer.Length == 0 && input.Length > CRCSize))
                    return false;
                input.Position = 0;
                // Truncating first means a shorter decoded result leaves none of the old encoded
                // bytes at the end of the stream.
                input.SetLength(0);
                input.Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null for a missing or too-short file, or when decoding throws. A checksum
        /// mismatch instead yields a stream over an empty buffer.
        /// </summary>
        public static MemoryStream DecryptFileInternaly(string file)
        {
            MemoryStream data = StreamUtil.ReadFromFile(file);
            if (data == null)
                return null;
            if (data.Length < CRCSize)
                return null;
            byte[] buffer = StreamUtil.GetStreamBuffer(data);
            data = null;
            try
            {
                buffer = EncryptDecryptBytes(buffer, false);
                if (buffer != null)
                    data = StreamUtil.CreateIndependentStream(buffer);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
            return data;
        }

        public static bool EncryptFile(string file)
        {
            return EncryptDecryptFile(file, true);
        }

        public static bool DecryptFile(string file)
        {
            return EncryptDecryptFile(file, false);
        }

        private static bool EncryptDecryptFile(string file, bool encrypt)
        {
            if (!File.Exists(file))
                return false;
            bool retVal = false;
            try
            {
                // FileMode.Open fails on a missing file. The default access is read/write, which
                // EncryptDecryptFileStream requires.
                FileStream fs = new FileStream(file, FileMode.Open);
                retVal = EncryptDecryptFileStream(fs, encrypt);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return false;
            }
            return retVal;
        }
    }
}
