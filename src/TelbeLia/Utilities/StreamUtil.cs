/*
 * Builds MemoryStreams that hold their own copy of bytes taken from files, bitmaps, strings, byte
 * arrays or other streams, and writes, joins and slices such streams. Most paths pass through two
 * helpers. GetStreamBuffer reads a byte range of a stream into a new array and moves that stream's
 * Position. CreateIndependentStream(byte[], int, int) writes bytes into a fresh stream rewound to
 * 0. The file and bitmap paths report failure as null or false.
 */
using System;
using System.IO;
using System.Web;
using System.Media;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace TelbeLia.Utilities
{
    public class StreamUtil
    {
        /// <summary>
        /// Loads the whole file into memory; a missing or unreadable file gives null.
        /// </summary>
        public static MemoryStream ReadFromFile(string FileName)
        {
            FileSupport.ResolveWorkingDir();
            if (!File.Exists(FileName))
                return null;

            MemoryStream result = null;
            try
            {
                byte[] data = File.ReadAllBytes(FileName);
                result = new MemoryStream(data);
            }
            catch (Exception e)
            {
                string strE = e.Message;
                return null;
            }

            return result;
        }

        public static MemoryStream CreateIndependentStream(SoundPlayer sound)
        {
            return null;
        }

        /// <summary>
        /// Always encodes as PNG, whatever the bitmap's own format, and rewinds so the caller reads
        /// from the start.
        /// </summary>
        public static MemoryStream CreateIndependentStream(Bitmap image)
        {
            if (image == null)
                return null;

            MemoryStream result = new MemoryStream();
            try
            {
                image.Save(result, ImageFormat.Png);
                result.Position = 0;
            }
            catch (Exception e)
            {
                string strE = e.Message;
                return null;
            }
            return result;
        }

        /// <summary>
        /// Each char is cast to byte, keeping only its low 8 bits: 'A' becomes 65, and characters
        /// above U+00FF lose their high byte.
        /// </summary>
        public static MemoryStream CreateIndependentStream(string str)
        {
            if (str == null)
                return null;

            char[] charArr = str.ToCharArray();
            byte[] byteArr = new byte[charArr.Length];
            for (int i = 0; i < charArr.Length; i++)
            {
                byteArr[i] = (byte)charArr[i];
            }
            return CreateIndependentStream(byteArr);
        }
        public static MemoryStream CreateIndependentStream(byte[] buffer)
        {
            if (buffer == null)
                return null;
            return CreateIndependentStream(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// MemoryStream.Write throws if StartPos and Count do not fit in buffer; nothing here
        /// clamps them.
        /// </summary>
        public static MemoryStream CreateIndependentStream(byte[] buffer, int StartPos, int Count)
        {
            if (buffer == null)
                return null;
            MemoryStream result = new MemoryStream();
            result.Write(buffer, StartPos, Count);
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Copies the whole source regardless of its Position and returns the copy at Position 0.
        /// The source's Position ends after its last byte.
        /// </summary>
        public static MemoryStream CreateIndependentStream(MemoryStream stream)
        {
            if (stream == null)
                return null;

            byte[] bufferArr = GetStreamBuffer(stream);
            MemoryStream result = null;
            if (bufferArr.Length == 0)
                result = new MemoryStream();
            else
                result = new MemoryStream(bufferArr);

            return result;
        }

        /// <summary>
        /// Creates the target folder when it is missing, then writes the whole stream to FileName,
        /// replacing any existing file. Any failure returns false, including a null FileName, which
        /// passes the first check but fails at the write.
        /// </summary>
        public static bool SaveStream(MemoryStream stream, string FileName)
        {
            if (stream == null || FileName == string.Empty)
                return false;

            try
            {
                FileSupport.ResolveWorkingDir();
                string folderName = Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(folderName) && !Directory.Exists(folderName))
                {
                    DirectoryInfo info = Directory.CreateDirectory(folderName);
                    if (info == null)
                        return false;
                    if (info.Exists == false)
                        return false;
                }
            }
            catch (Exception e)
            {
                string eStr = e.Message;
                return false;
            }

            try
            {
                if(stream != null)
                {
                    stream.Position = 0;
                    File.WriteAllBytes(FileName, GetStreamBuffer(stream));
                }
            }
            catch (Exception e)
            {
                string eStr = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Concatenates the full contents of both streams, either of which may be null, into a new
        /// stream at Position 0. Null is returned when both are null or empty. Example: 3 bytes
        /// plus 5 bytes gives an 8-byte stream.
        /// </summary>
        public static MemoryStream CombineStreams(MemoryStream streamStart, MemoryStream streamEnd)
        {
            byte[] bytesStart = GetStreamBuffer(streamStart);
            byte[] bytesEnd = GetStreamBuffer(streamEnd);

            int totalLenght = 0;
            if (bytesStart != null)
                totalLenght += bytesStart.Length;
            if (bytesEnd != null)
                totalLenght += bytesEnd.Length;

            if (totalLenght == 0)
                return null;

            byte[] arrBytes = new byte[totalLenght];
            int startPos = 0;
            if (bytesStart != null)
            {
                Array.Copy(bytesStart, arrBytes, bytesStart.Length);
                startPos = bytesStart.Length;
            }
            if (bytesEnd != null)
            {
                Array.Copy(bytesEnd, 0, arrBytes, startPos, bytesEnd.Length);
            }

            return CreateIndependentStream(arrBytes);
        }

        /// <summary>
        /// Takes the first length bytes.
        /// </summary>
        public static MemoryStream GetSubStream(MemoryStream stream, int length)
        {
            return GetSubStream(stream, 0, length);
        }

        /// <summary>
        /// EndPos is exclusive, so (stream, 2, 6) copies bytes 2 to 5. A negative or oversized
        /// EndPos means the end of the stream, and a StartPos at or past EndPos gives an empty
        /// stream.
        /// </summary>
        public static MemoryStream GetSubStream(MemoryStream stream, long StartPos, long EndPos)
        {
            byte[] bytesStart = GetStreamBuffer(stream, StartPos, EndPos);
            return CreateIndependentStream(bytesStart);
        }

        public static byte[] GetStreamBuffer(System.IO.Stream stream)
        {
            if (stream == null)
                return null;
            return GetStreamBuffer(stream, 0, stream.Length);
        }

        /// <summary>
        /// The stream must support seeking, because Length and Position are used. One Read call
        /// starts at StartPos, and afterwards the stream's Position sits past the bytes read.
        /// </summary>
        public static byte[] GetStreamBuffer(System.IO.Stream stream, long StartPos, long EndPos)
        {
            if (stream == null)
                return null;
            if (EndPos < 0 | EndPos > stream.Length)
                EndPos = stream.Length;
            if (StartPos >= EndPos)
                return new byte[0];

            byte[] bufferBytes = new byte[EndPos - StartPos];
            stream.Position = StartPos;
            stream.Read(bufferBytes, 0, (int)EndPos - (int)StartPos);

            return bufferBytes;
        }

    }
}
