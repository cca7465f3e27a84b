/*
 * Reads and writes a config text whose "[Group]" … "[END_Group]" blocks can nest, and keeps the
 * result in a MultiCfgiListData tree instead of a flat list. Loading passes each line to
 * ParseFromFileFormat, which tracks the open groups on the currentParseGroup stack and stores each
 * key under its full group path. Saving turns the tree back into indented lines with
 * GetRawFileData and writes them to the file, or to a stream the caller supplied. Saved state is
 * split between m_HasSaved here and the data's own m_HasSaved, and CloseFile saves automatically
 * when AutoSave is on and either flag shows unsaved work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TelbeLia.Files
{

    public class MultiListCfgFileParser
    {
        /// <summary>
        /// isLoaded
        /// </summary>
        public bool IsFileLoaded
        {
            get { return isFileLoaded; }
        }

        public bool AutoSave
        {
            get { return m_AutoSave; }
            set { m_AutoSave = value; }
        }

        public bool HasSaved
        {
            // Both this parser's flag and the tree's own flag must be set; assigning Data clears
            // the first.
            get { return m_HasSaved && m_Data.HasSaved; }
        }

        public MultiCfgiListData Data
        {
            get { return m_Data; }
            // Assigning a new tree marks the parser as unsaved.
            set { m_HasSaved = false; m_Data = value; }
        }


        private string fileName = string.Empty;
        private FileMode fileMode = FileMode.Open;
        /// <summary>
        /// Holds the stream of the last file load or save, or the caller's stream from OpenStream.
        /// SaveData uses it only when no file name is set.
        /// </summary>
        private Stream fileStream = null;
        /// <summary>
        /// Stack of the group names open while parsing; its contents form the path passed to
        /// SetData.
        /// </summary>
        private List<string> currentParseGroup = new List<string>();
        
        private bool isFileLoaded = false;
        private bool m_AutoSave = true;
        private bool m_HasSaved = true;

        private MultiCfgiListData m_Data = new MultiCfgiListData();

        /// <summary>
        /// CfgFileParser
        /// </summary>
        public MultiListCfgFileParser()
        {
        }
        /// <summary>
        /// @destructor
        /// </summary>
        ~MultiListCfgFileParser()
        {
            CloseFile();
        }

        /// <summary>
        /// OpenFile
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="OpenMode"></param>
        /// <returns></returns>
        public bool OpenFile(string FileName, FileMode OpenMode)
        {
            // Closing first may autosave the previous file before the name is replaced.
            CloseFile();
            System.Threading.Thread.Sleep(300);

            fileName = FileName;
            fileMode = OpenMode;

            if (!LoadFromFile())
            {
                CloseFile();
                return false;
            }

            // LoadFromStream assigned a new Data, which cleared m_HasSaved. Both flags are set
            // here so that a freshly loaded file does not count as changed.
            m_HasSaved = true;
            m_Data.m_HasSaved = true;
            isFileLoaded = true;
            return true;
        }

        public bool OpenStream(Stream stream)
        {
            if (stream == null)
                return false;

            fileStream = stream;
            if (!fileStream.CanRead)
                return false;
            // Unlike OpenFile, this sets neither isFileLoaded nor the saved flags, so HasSaved
            // stays false after the load and CloseFile does not autosave.
            if (!LoadFromStream())
                return false;
            
            return true;
        }

        /// <summary>
        /// CloseFile
        /// </summary>
        public void CloseFile()
        {
            // Autosave applies only to files opened with OpenFile, since only OpenFile sets
            // isFileLoaded. The Data tree survives the close; only the name, mode and parse stack
            // are reset.
            if (isFileLoaded && m_AutoSave && !HasSaved)
                SaveToFile();

            fileName = string.Empty;
            fileMode = FileMode.Open;
            currentParseGroup.Clear();

            isFileLoaded = false;
        }

        public void ClearData()
        {
            Data = new MultiCfgiListData();
        }

        public bool SaveData()
        {
            // A file name takes precedence over a stream; with neither, nothing is saved.
            if (fileName != string.Empty)
                return SaveToFile();

            else if (fileStream != null)
                return SaveToStream();
            
            else
                return false;
        }

        public bool SaveTo(string FileName)
        {
            // Swaps in the other name for one save, then restores the name and both saved flags,
            // so writing a copy does not change the original's unsaved state.
            string lastName = fileName;
            bool lastSaved = m_HasSaved;
            bool lastDataSaved = m_Data.m_HasSaved;
            fileName = FileName;
            bool saved = SaveData();
            fileName = lastName;
            m_HasSaved = lastSaved;
            m_Data.m_HasSaved = lastDataSaved;

            return saved;
        }
        
        private bool LoadFromFile()
        {
            if (fileName == string.Empty)
                return false;

            try
            {
                // Opens with the mode given to OpenFile; any failure to open returns false without
                // detail.
                fileStream = File.Open(fileName, fileMode);
            }
            catch
            {
                return false;
            }

            // The stream is closed afterwards, but fileStream still refers to it.
            bool returningValue = LoadFromStream();

            try
            {
                fileStream.Close();
            }
            catch {}

            return returningValue;
        }

        private bool LoadFromStream()
        {
            if (fileStream == null)
                return false;

            // Starts from an empty stack and an empty tree; going through the Data setter marks
            // the parser as unsaved.
            currentParseGroup.Clear();
            Data = new MultiCfgiListData();

            // Rewinds so the text is read from its start; setting Position requires a seekable
            // stream.
            fileStream.Position = 0;
            // The reader is never disposed, which leaves the stream open. It detects a byte order
            // mark and otherwise reads UTF-8.
            StreamReader reader = new StreamReader(fileStream);
            while (!reader.EndOfStream)
            {
                // Each line either changes the group stack or stores one key; the return value is
                // ignored.
                ParseFromFileFormat(reader.ReadLine());
            }
            return true;
        }        

        private bool SaveToFile()
        {
            if (fileName == string.Empty)
                return false;

            try
            {
                // FileMode.Create creates the file or truncates the old one.
                fileStream = File.Open(fileName, FileMode.Create);
            }
            catch
            {
                return false;
            }

            bool returningValue = SaveToStream();

            try
            {
                fileStream.Close();
            }
            catch { }

            // m_HasSaved follows this save's result. The data flag can only be set here, never
            // cleared, so a failed save keeps its earlier value. The method returns the combined
            // HasSaved rather than the raw result.
            m_HasSaved = returningValue;
            m_Data.m_HasSaved = returningValue || m_Data.m_HasSaved;

            return HasSaved;
        }

        private bool SaveToStream()
        {
            if (fileStream == null)
                return false;

            if (!fileStream.CanWrite)
                return false;

            // Rewinds and truncates so the new text fully replaces the old content.
            fileStream.Position = 0;
            fileStream.SetLength(0);

            string[] fileArr = GetRawFileData(Data).ToArray();
            // Writes UTF-16 text. AutoFlush pushes each line into the stream without disposing the
            // writer, because disposing it would also close the stream.
            StreamWriter writer = new StreamWriter(fileStream, System.Text.Encoding.Unicode);
            writer.AutoFlush = true;
            foreach (string s in fileArr)
                writer.WriteLine(s);

            return true;
        }

        /**
         * @brief convert to output file format
         **/
        private List<string> GetRawFileData(MultiCfgiListData Data)
        {
            if (Data == null)
                return new List<string>();

            List<string> ret = new List<string>();
            string strOffset = string.Empty;

            // Indent depth is the number of ancestors minus one. The root gets -1, so no tabs, its
            // children also get none, and grandchildren get one tab: in root > A > B, B's lines
            // are indented by one tab.
            int parentLevel = 0;
            MultiCfgiListData tempParentGroup = Data.m_ParentGroup;
            while (tempParentGroup != null)
            {
                parentLevel++;
                tempParentGroup = tempParentGroup.m_ParentGroup;
            }
            parentLevel--;

            for (int i = 0; i < parentLevel; i++)
                strOffset += '\t';

            // A node with an empty group name, such as an unnamed root, writes its keys and
            // children without a header or end tag.
            if (Data.m_GroupName != string.Empty)
                ret.Add(strOffset + '[' + Data.m_GroupName + ']');
            
            CfgFileData[] dataArr = Data.GetDataArr();
            for (int i = 0; i < dataArr.Length; i++)
            {
                // Keys with an empty name are skipped. Values with a leading or trailing space are
                // quoted so the reader's trimming keeps them, and the quoted text is stored back
                // on the array element.
                if (dataArr[i].Name != string.Empty)
                {
                    if (dataArr[i].Data != string.Empty)
                        if (dataArr[i].Data[0] == ' ' | dataArr[i].Data[dataArr[i].Data.Length - 1] == ' ')
                            dataArr[i].Data = '"' + dataArr[i].Data + '"';
                    ret.Add(strOffset + dataArr[i].Name + " = " + dataArr[i].Data);
                }
            }

            // Children follow the node's own keys, with one blank line before the first child and
            // one after each child. Recursion gives each child its own header, deeper indent and
            // end tag.
            LinkedListNode<MultiCfgiListData> CurrNode = Data.m_ChildGroupList.First;
            
            if (CurrNode != null)
                ret.Add(String.Empty);

            while (CurrNode != null)
            {
                ret.AddRange(GetRawFileData(CurrNode.Value));
                ret.Add(String.Empty);
                CurrNode = CurrNode.Next;
            }

            if (Data.m_GroupName != string.Empty)
                ret.Add(strOffset + "[END_" + Data.m_GroupName + ']');

            return ret;
        }

        /**
         * @brief convert from file line to key
         **/
        private CfgFileData ParseFromFileFormat(string RawString)
        {
            // Tabs are trimmed as well, which removes the indentation GetRawFileData writes.
            RawString = RawString.Trim(new char[] { ' ', '\n', '\r', '\t' });

            // Lines shorter than three characters, such as blank lines and "[]", are ignored.
            if (RawString.Length < 3)
                return null;

            int indexOfFirstBracket = RawString.IndexOf("[");
            int indexOfLastBracket = RawString.LastIndexOf("]");
            int indexOfEquSign = RawString.IndexOf("=");

            // A line is a header when it has a '[' before its last ']' and no '=' ahead of that
            // '['.
            if (indexOfFirstBracket != -1 & indexOfFirstBracket < indexOfLastBracket
                & (indexOfEquSign == -1 | indexOfFirstBracket < indexOfEquSign))
            {
                string tempGroup =
                    RawString.Substring(indexOfFirstBracket + 1, indexOfLastBracket - indexOfFirstBracket - 1);
                tempGroup = tempGroup.Trim();

                bool isJustEndTag = false;

                // Only an END_ tag naming the innermost open group pops the stack; anything else
                // is pushed as a new nested group. Example: [A], [B], [END_B], [END_A] opens A,
                // nests B inside it, then closes both; an [END_A] while B is open is pushed as a
                // group named END_A.
                if (currentParseGroup.Count > 0)
                {
                    if ("END_" + currentParseGroup[currentParseGroup.Count - 1] == tempGroup)
                    {
                        currentParseGroup.RemoveAt(currentParseGroup.Count - 1);
                        isJustEndTag = true;
                    }
                }

                if (!isJustEndTag)
                    currentParseGroup.Add(tempGroup);
            }
            else if (indexOfEquSign != -1)
            {
                CfgFileData Data = new CfgFileData();
                // The name is the text before the first '=' with surrounding quotes removed. The
                // value is the text after it, trimmed of all whitespace, with quotes removed when
                // it has at least two characters.
                Data.Name = RawString.Substring(0, indexOfEquSign).Trim();

                if (Data.Name.Length > 0)
                    if (Data.Name[0] == '"' & Data.Name[Data.Name.Length - 1] == '"')
                        Data.Name = Data.Name.Substring(1, Data.Name.Length - 2);

                Data.Data =
                    RawString.Substring(indexOfEquSign + 1, RawString.Length - indexOfEquSign - 1).Trim();

                if (Data.Name.Length > 0)
                    if (Data.Data.Length > 1)
                        if (Data.Data[0] == '"' & Data.Data[Data.Data.Length - 1] == '"')
                            Data.Data = Data.Data.Substring(1, Data.Data.Length - 2);

                // Stores the key under the full path of open groups, outermost first; keys that
                // come before any header get an empty path.
                this.Data.SetData(currentParseGroup.ToArray(), Data.Name, Data.Data);
            }
            // Always returns null, because results go straight into Data.
            return null;
        }

    }

}
