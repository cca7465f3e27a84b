/*
 * Keeps a fixed-length array of ColorSet objects and supplies the application-wide default name
 * for color sets. InitArr fills any slot the caller does not supply with a new, blank ColorSet
 * named after the default name and its one-based position. Loading and saving mirror ColorSet: the
 * list's group stores its size and, for each index, the set's name. Each set's colors live in a
 * subgroup named by the list's group, the separator and the index.
 */
using System;
using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    public class ColorSetList
    {
        #region Public Static Properties
        protected static int m_DefaultListSize = 10;

        public static int DefaultListSize
        {
            get { return m_DefaultListSize; }
            set { m_DefaultListSize = value; }
        }

        protected static string m_DefaultColorSetName = string.Empty;

        /// <summary>
        /// Resolved lazily on first read. Two application text ids are tried in turn, exceptions
        /// from either lookup are swallowed, and the literal fallback is used if both come back
        /// empty. The result is cached, and setting the property to an empty string makes the next
        /// read look it up again.
        /// </summary>
        public static string DefaultColorSetName
        {
            get 
            {
                // Lazy gets
                if (m_DefaultColorSetName == string.Empty)
                {
                    string tmpColorSetName = string.Empty;

                    try
                    {
                        tmpColorSetName = ApplicationTexts.Global.Text(52013);
                    }
                    catch(Exception e)
                    {
                        string msg = e.Message;
                    }

                    if( tmpColorSetName == string.Empty )
                    {
                        try
                        {
                            tmpColorSetName = ApplicationTexts.Global.Text(543);
                        }
                        catch(Exception e)
                        {
                            string msg = e.Message;
                        }
                    }

                    if( tmpColorSetName == string.Empty )
                        tmpColorSetName = "Color Set";

                    m_DefaultColorSetName = tmpColorSetName;
                }

                return m_DefaultColorSetName; 
            }
            set { m_DefaultColorSetName = value; }
        }
        #endregion Public Static Properties

        #region Access Members
        public int Length
        {
            get 
            {
                if (m_ColorSetArr == null)
                    return 0;

                return m_ColorSetArr.Length; 
            }
        }

        /// <summary>
        /// Only the upper bound is checked: indexes at or past Length read as null, and writes
        /// there are ignored. A write stores the given reference, which may be null.
        /// </summary>
        public ColorSet this[int index]
        {
            get 
            {
                if (index >= m_ColorSetArr.Length)
                    return null;

                return m_ColorSetArr[index]; 
            }
            set 
            {
                if (index >= m_ColorSetArr.Length)
                    return;

                m_ColorSetArr[index] = value;
            }
        }
        #endregion // Access Members

        #region Protected Class Members
        protected ColorSet[] m_ColorSetArr = null;
        #endregion // Protected Class Members

        #region Constructors

        public ColorSetList()
        {
            InitArr(DefaultListSize, null);
        }

        public ColorSetList(int ColorSetListSize)
        {
            InitArr(ColorSetListSize, null);
        }

        public ColorSetList(ColorSet[] ColorSetList)
        {
            InitArr(DefaultListSize, ColorSetList);
        }

        public ColorSetList(int ColorSetListSize, ColorSet[] ColorSetList)
        {
            InitArr(ColorSetListSize, ColorSetList);
        }
        #endregion // Constructors

        #region Protected methods

        /// <summary>
        /// Slots up to the caller's array length keep the supplied references, not copies. The
        /// remaining slots get new ColorSets of ColorSet.DefaultListSize slots. With the literal
        /// default name and no supplied sets, index 2 gets a set named "Color Set 3".
        /// </summary>
        private void InitArr(int ColorSetListSize, ColorSet[] ColorSetList)
        {
            if (ColorSetList == null)
                ColorSetList = new ColorSet[0];

            m_ColorSetArr = new ColorSet[ColorSetListSize];

            for (int i = 0; i < ColorSetListSize; i++)
            {
                if( i >= ColorSetList.Length )
                    // Get a default color set
                    m_ColorSetArr[i] = new ColorSet(DefaultColorSetName + " " + (i + 1).ToString());
                else
                    // Use a provided color set
                    m_ColorSetArr[i] = ColorSetList[i];
            }
        }

        /// <summary>
        /// Creates a list of the same length, then replaces its default sets one by one with clones
        /// of this list's sets. The copy therefore shares no ColorSet with the original.
        /// </summary>
        public ColorSetList Clone()
        {
            ColorSetList newColorSetList = new ColorSetList(m_ColorSetArr.Length);

            for (int i = 0; i < newColorSetList.Length; i++)
            {
                newColorSetList[i] = this[i].Clone();
            }

            return newColorSetList;
        }
        #endregion // Protected Methods

        #region Static Read / Write file
        /// <summary>
        /// Follows the same chain as ColorSet.LoadFromFile: open the existing file, close it, and
        /// read the named group. It falls back to a default list when the file or group is missing.
        /// </summary>
        public static ColorSetList LoadFromFile(string FileName, string Name)
        {
            Files.MultiListCfgFileParser cfgFileParser = new Files.MultiListCfgFileParser();
            if (!cfgFileParser.OpenFile(FileName, System.IO.FileMode.Open))
                return new ColorSetList();

            cfgFileParser.CloseFile();
            return LoadFromFile(cfgFileParser, Name);
        }

        public static ColorSetList LoadFromFile(Files.MultiListCfgFileParser MLCfgFileParser, string Name)
        {
            if (MLCfgFileParser == null)
                return new ColorSetList();

            Files.MultiCfgiListData groupData = MLCfgFileParser.Data.GetGroup(Name);
            if (groupData == null)
                return new ColorSetList();

            return LoadFromFile(groupData);
        }

        public static ColorSetList LoadFromFile(Files.MultiCfgiListData data)
        {
            if (data == null)
                return new ColorSetList();

            int listSize = 0;
            if (!CrossPlatform.OsUtils.TryParse(data.GetData(ColorSet.STR_LIST_SIZE), out listSize))
                return new ColorSetList();

            // The list starts filled with default sets, so any index without a matching subgroup
            // keeps a blank default set.
            ColorSetList ColorSetList = new ColorSetList(listSize);

            Files.CfgFileData[] arrData = data.GetDataArr();
            foreach (Files.CfgFileData item in arrData)
            {
                int index = 0;
                if( !CrossPlatform.OsUtils.TryParse( item.Name, out index ) )
                    // Not a color
                    continue;

                if (index < 0 || index >= ColorSetList.Length)
                    continue;

                // Try to get a group with the above name
                Files.MultiCfgiListData colorData = data.GetGroup(item.Name);
                if (colorData == null)
                    continue;

                // The index entry's own value is not used here. The set is rebuilt from the
                // subgroup named after the index, including the name stored inside that subgroup.
                ColorSetList[index] = ColorSet.LoadFromFile(colorData);
            }

            return ColorSetList;
        }

        /// <summary>
        /// Fills the parser through the overload below, then saves the parser's data and closes the
        /// file. The result only reflects whether the file opened and the parser was non-null.
        /// </summary>
        public bool SaveToFile(string FileName, string Name)
        {
            Files.MultiListCfgFileParser cfgFileParser = new Files.MultiListCfgFileParser();
            if (!cfgFileParser.OpenFile(FileName, System.IO.FileMode.OpenOrCreate))
                return false;

            bool success = SaveToFile(cfgFileParser, Name);

            cfgFileParser.SaveData();
            cfgFileParser.CloseFile();

            return success;
        }

        public bool SaveToFile(Files.MultiListCfgFileParser MLCfgFileParser, string Name)
        {
            if (MLCfgFileParser == null)
                return false;

            // Reuses ColorSet's size key. Each index key then holds that set's name, and the set's
            // colors go into a subgroup such as Name + separator + "0" for index 0, which
            // LoadFromFile finds again by the index.
            MLCfgFileParser.Data.SetData(Name, ColorSet.STR_LIST_SIZE, Length.ToString());

            for (int i = 0; i < Length; ++i)
            {
                string strI = this[i].Name;
                MLCfgFileParser.Data.SetData(Name, i.ToString(), strI);

                this[i].SaveToFile(MLCfgFileParser, Name + Files.MultiCfgiListData.GroupSeparatorStr + i.ToString() );
            }

            return true;
        }
        #endregion // Static Read / Write file
    }
}
