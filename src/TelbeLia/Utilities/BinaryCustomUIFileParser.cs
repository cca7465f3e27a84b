#if WINDOWS_BUILD
using System;
using System.Collections.Generic;
using System.IO;
using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Handles a list of multi config files independent of a UI editor.
    /// </summary>
    public class BinaryCustomUIFileParser
    {
        #region Public Properties

        private string m_FileName = string.Empty;
        /// <summary> The file name for parsing data. </summary>
        public string FileName { get { return m_FileName; } }

        // The separator used to delimit element path names.
        private static string m_ElementNameSeparator = ".";
        public static string ElementNameSeparator { get { return m_ElementNameSeparator; } }

        #endregion
        #region Prviate members

        private CustomUIElementsData m_Data = null;
        private List<MemoryStream> m_RawDataList = new List<MemoryStream>();
        private List<string> m_RawDataName = new List<string>();

        internal static string StreamSeparator = "BREAK_LINE_CODE_REACHED_MAXIMUM_PARSING_INFORMATION_STRINGS_FROM_CURRENT_LOCATION_POSITIONS";

        #endregion
        #region Operations

        public BinaryCustomUIFileParser() { }

        public bool Save(string BinaryPath, string OutputFileName, CustomUIElementsData Data)
        {
            if (Data == null || BinaryPath == string.Empty)
                return false;

            if (OutputFileName == string.Empty) OutputFileName = BinaryPath;
            if (OutputFileName == null) OutputFileName = BinaryPath;

            this.m_Data = Data;
            this.m_FileName = OutputFileName;

            return Save(BinaryPath);
        }

        public bool Save(string BinaryPath)
        {
            // Init the standard text multi config parser
            MultiListCfgFileParser cfg = new MultiListCfgFileParser();
            StreamWriter sr = null;
            try
            {
                sr = new StreamWriter(File.Open(this.FileName, FileMode.Create));
            }
            catch (System.Exception exp)
            {
                string exc = exp.Message;
                /* Jammer */
                return false;
            }
            if (!cfg.OpenStream((FileStream)sr.BaseStream)) { sr.Close(); return false; }

            cfg.Data = m_Data;
            if (!cfg.SaveData()) { sr.Close(); return false; }
            sr.WriteLine();
            sr.AutoFlush = true;
            sr.Flush();
            sr.NewLine = "\r";
            cfg.CloseFile();
            sr.BaseStream.Position = sr.BaseStream.Length;

            sr = RecursiveWriteToStream(sr, m_Data);
            sr.Close();
            return CryptUtils.EncryptFile(FileName);
        }

        public bool Load(string FileName)
        {
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(FileName);
            }
            catch (System.Exception exp)
            {
                string exc = exp.Message;
                /* Jammer */
                return false;
            }
            byte[] originalBytes = StreamUtil.GetStreamBuffer(fs);
            fs.Close();

            if (originalBytes.Length < 2) return false;

            byte[] decBytes = CryptUtils.DecryptBytes(originalBytes);
            if (decBytes.Length == 0 && originalBytes.Length > 30)
            {
                /* Already normal */
                decBytes = originalBytes;
                CryptUtils.EncryptFile(FileName);
            }
            originalBytes = decBytes;

            int start_point = FindStringSeparator(originalBytes, 0);
            if (start_point == -1) start_point = originalBytes.Length - 1;
            {
                MultiListCfgFileParser parser = new MultiListCfgFileParser();
                parser.OpenStream(StreamUtil.CreateIndependentStream(originalBytes, 0, start_point));
                m_Data = CustomUIElementsData.FromMultiCfgData(parser.Data);
                parser.CloseFile();
            }

            m_RawDataList.Clear();
            m_RawDataName.Clear();
            while (start_point < originalBytes.Length - 1)
            {
                int start = start_point + StreamSeparator.Length + 1;
                int end = FindStringSeparator(originalBytes, start);
                if (end == -1) end = originalBytes.Length - 1;
                else if (end > start) end--;
                int byteCnt = end - start + 1;

                object[] data = RecreateRawData(StreamUtil.CreateIndependentStream(originalBytes, start, byteCnt));
                if (data != null)
                {
                    if (data.Length > 1)
                    {
                        m_RawDataList.Add((MemoryStream)data[0]);
                        m_RawDataName.Add((string)data[1]);
                    }
                }

                start_point = end;
            }

            return true;
        }

        public int FindStringSeparator(byte[] rawArr, int start)
        {
            bool found = false;
            int i = start;
            int j = 0;
            int pos = -1;

            while (!found & i < rawArr.Length)
            {
                if (rawArr[i] == (byte)StreamSeparator[j])
                {
                    if (j == 0)
                    {
                        pos = i;
                        j++;
                    }
                    else
                        if (j == StreamSeparator.Length - 1)
                            found = true;
                        else
                            j++;
                }
                else
                {
                    j = 0;
                    pos = -1;
                    if (rawArr[i] == (byte)StreamSeparator[0])
                    {
                        pos = i;
                        j++;
                    }
                }
                i++;
            }

            return pos;
        }

        public CustomUIElement GetElement(string ElementName)
        {
            return GetElement(ElementName.Split(new string[] { ElementNameSeparator }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        public CustomUIElement GetElement(string[] ElementName)
        {
            if (m_Data == null) return null;

            CustomUIElementsData element_data = m_Data.FindAreaRecursive(ElementName);
            if (element_data == null) return null;
            CustomUIElement element = element_data.Element;
            if (element == null) return null;

            element.LoadRawData(m_RawDataList, m_RawDataName);

            return element;
        }

        public MemoryStream GetRawData(string rawName)
        {
            int i = m_RawDataName.IndexOf(rawName);
            if (i < 0) return null;
            return m_RawDataList[i];
        }

        public void SaveLoadedImages(string directory)
        {
            FileSupport.ResolveWorkingDir();
            for (int i = 0; i < m_RawDataList.Count; i++)
            {
                try
                {
                }
                catch { }
            }
        }

        private object[] RecreateRawData(Stream stream)
        {
            if (stream == null) return null;

            stream.Position = 0;
            byte[] byteArr = StreamUtil.GetStreamBuffer(stream);

            int pos = 0;
            bool found = false;
            while (!found && pos < byteArr.Length)
            {
                if (byteArr[pos] == ']')
                    found = true;
                else
                    pos++;
            }

            if (!found) return null;

            pos += 2;   /* To include \r\n after ] */
            byte[] dataNameByteArr = StreamUtil.GetStreamBuffer(stream, 0, pos);
            byte[] rawByteArr = StreamUtil.GetStreamBuffer(stream, pos, stream.Length);

            string dataName = string.Empty;
            for (int i = 0; i < dataNameByteArr.Length; i++)
                dataName += (char)dataNameByteArr[i];

            dataName = dataName.Trim(new char[] { '[', ']', ' ', '\r', '\n' });

            return new object[] { StreamUtil.CreateIndependentStream(rawByteArr), dataName };
        }

        protected static MemoryStream UnpackEnbededData(MemoryStream data, out string dataName)
        {
            dataName = string.Empty;
            if (data == null) return null;
            if (data.Length <= 513) return null;

            MemoryStream namePart = StreamUtil.GetSubStream(data, 0, 512);
            MemoryStream body = StreamUtil.GetSubStream(data, 512, (int)data.Length);

            byte[] fileNameBytes = StreamUtil.GetStreamBuffer(namePart);
            char[] fileNameChars = new char[fileNameBytes.Length];
            for (int i = 0; i < fileNameBytes.Length; i++) fileNameChars[i] = (char)fileNameBytes[i];
            string fileName = new string(fileNameChars);
            dataName = fileName.Trim('\0');

            return body;
        }

        protected StreamWriter RecursiveWriteToStream(StreamWriter stream, CustomUIElementsData data)
        {
            stream.WriteLine(StreamSeparator);

            // Add Elements
            List<CustomUIElement> list = data.Elements;
            List<MemoryStream> rawList = new List<MemoryStream>();
            foreach (CustomUIElement element in list)
            {
                if (element == null) continue;
                rawList.AddRange(element.GetRawData());
            }
            foreach (MemoryStream stm in rawList)
            {
                string unpackedName = string.Empty;
                MemoryStream newBody = UnpackEnbededData(stm, out unpackedName);
                stream.WriteLine("[" + unpackedName + "]");

                byte[] byteArr = StreamUtil.GetStreamBuffer(newBody);
                stream.BaseStream.Write(byteArr, 0, byteArr.Length);

                stream.WriteLine(BinaryCustomUIFileParser.StreamSeparator);
            }
            // Done adding elements

            /* Recurse for child areas with elements */
            List<CustomUIElementsData> areaList = data.Areas;
            foreach (CustomUIElementsData area in areaList)
            {
                stream = RecursiveWriteToStream(stream, area);
            }

            return stream;
        }

        #endregion
    }

}
#endif
