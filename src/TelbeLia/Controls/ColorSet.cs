/*
 * Holds a fixed-length palette of colors in which every slot also carries a blank flag, so an
 * unset slot can be told apart from one set to the default color. Every constructor goes through
 * InitArr, which sizes both parallel arrays and fills missing slots as blank. Writes through the
 * indexer clear a slot's blank flag, DeleteColor sets it again, and FindNextBlankItem searches
 * those flags. The static LoadFromFile overloads chain from file name to parser to group data, and
 * SaveToFile writes the same keys back, using an empty value to mark a blank slot.
 */
using System;
using System.Drawing;

namespace TelbeLia.Controls
{
    public class ColorSet
    {
        #region Public Static Properties
        /// <summary>
        /// Color given to blank slots when they are created or deleted. Changing it later does not
        /// alter slots already filled, but out-of-range reads return the current value.
        /// </summary>
        protected static Color m_DefaultColor = Color.Transparent;

        public static Color DefaultColor
        {
            get { return m_DefaultColor; }
            set { m_DefaultColor = value; }
        }

        /// <summary>
        /// Slot count used by the constructors that take no size. ColorSetPanel also reads it for
        /// its own default size.
        /// </summary>
        public static int m_DefaultListSize = 20;

        public static int DefaultListSize
        {
            get { return m_DefaultListSize; }
            set { m_DefaultListSize = value; }
        }
        #endregion Public Static Properties

        #region Access Members
        public int Length
        {
            get 
            {
                if (m_ColorArr == null)
                    return 0;

                return m_ColorArr.Length; 
            }
        }

        /// <summary>
        /// Reads outside 0..Length-1 return DefaultColor instead of throwing, and writes outside
        /// that range are ignored. A blank slot still returns the color stored in it, so callers
        /// use IsBlank to tell blank from set.
        /// </summary>
        public Color this[int index]
        {
            get
            {
                // Sanity Checks
                if (index >= m_ColorArr.Length || index < 0)
                    // since we return a value, we cannot change an empty value to not change empty|blank status
                    return DefaultColor;

                return m_ColorArr[index];
            }
            set
            {
                // Sanity Checks
                if (index >= m_ColorArr.Length || index < 0 )
                    return;

                // Any write, even of DefaultColor, marks the slot as set, so it will be saved and
                // skipped by FindNextBlankItem.
                m_ColorIsBlankArr[index] = false;
                m_ColorArr[index] = value;
            }
        }

        public string Name
        {
            get{ return m_Name; }
            set{ m_Name = value; }
        }
        #endregion // Access Members

        #region Protected Class Members
        protected Color[] m_ColorArr = null;
        protected bool[] m_ColorIsBlankArr = null;
        protected string m_Name = String.Empty;
        #endregion // Protected Class Members

        #region Constructors

        public ColorSet()
        {
            InitArr(DefaultListSize, null, String.Empty);
        }

        public ColorSet(int ColorsListSize)
        {
            InitArr(ColorsListSize, null, String.Empty);
        }

        public ColorSet(Color[] Colors)
        {
            InitArr(DefaultListSize, Colors, String.Empty);
        }

        public ColorSet(int ColorsListSize, Color[] Colors)
        {
            InitArr(ColorsListSize, Colors, String.Empty);
        }

        public ColorSet(string ColorSetName)
        {
            InitArr(DefaultListSize, null, ColorSetName);
        }

        public ColorSet(int ColorsListSize, string ColorSetName)
        {
            InitArr(ColorsListSize, null, ColorSetName);
        }

        public ColorSet(Color[] Colors, string ColorSetName)
        {
            InitArr(DefaultListSize, Colors, ColorSetName);
        }

        public ColorSet(int ColorsListSize, Color[] Colors, string ColorSetName)
        {
            InitArr(ColorsListSize, Colors, ColorSetName);
        }
        #endregion // Constructors

        #region Protected methods
        /// <summary>
        /// Allocates both arrays at the requested size and copies the given colors only as far as
        /// both reach. With a size of 20 and 3 colors, slots 0-2 are set and slots 3-19 are blank
        /// with DefaultColor. Colors beyond the size are dropped, and a null color array is treated
        /// as empty.
        /// </summary>
        private void InitArr(int ColorsListSize, Color[] ColorArr, string ColorSetName)
        {
            if (ColorArr == null)
                ColorArr = new Color[0];

            m_ColorArr = new Color[ColorsListSize];
            m_ColorIsBlankArr = new bool[ColorsListSize];
            for (int i = 0; i < ColorsListSize; ++i )
            {
                if (i >= ColorArr.Length)
                {
                    m_ColorIsBlankArr[i] = true;
                    m_ColorArr[i] = DefaultColor;
                }
                else
                {
                    m_ColorIsBlankArr[i] = false;
                    m_ColorArr[i] = ColorArr[i];
                }
            }

            // An empty name is replaced by the shared default from ColorSetList, so construction
            // never leaves the name empty.
            m_Name = ColorSetName;
            if (m_Name == String.Empty)
                m_Name = ColorSetList.DefaultColorSetName;
        }

        /// <summary>
        /// Indexes outside the array count as blank. ColorSetPanel relies on this when it reports a
        /// cleared selection with index -1.
        /// </summary>
        public bool IsBlank(int index)
        {
            if (index >= m_ColorIsBlankArr.Length || index < 0)
                return true;

            return m_ColorIsBlankArr[index];
        }

        /// <summary>
        /// Searches circularly from startIndex, checking startIndex itself first and wrapping past
        /// the end. With five slots, only slot 1 blank and a start of 3, it checks 3, 4, 0, 1 and
        /// returns 1. An out-of-range start restarts at 0, and -1 means no slot is blank or the set
        /// is empty.
        /// </summary>
        public int FindNextBlankItem(int startIndex)
        {
            if (m_ColorIsBlankArr.Length == 0)
                return -1;

            if (startIndex < 0 || startIndex >= m_ColorIsBlankArr.Length)
            {
                startIndex = 0;
            }

            bool found = false;
            int index = startIndex;
            do
            {
                if (m_ColorIsBlankArr[index])
                {
                    found = true;
                    break;
                }

                ++index;
                if (index >= m_ColorIsBlankArr.Length)
                    index = 0;
            } while (index != startIndex && !found);

            if (!found)
                return -1;

            return index;
        }

        /// <summary>
        /// Out-of-range indexes are ignored. Otherwise the slot is reset to DefaultColor and marked
        /// blank again.
        /// </summary>
        public void DeleteColor(int index)
        {
            if (index >= m_ColorIsBlankArr.Length || index < 0)
                return;

            m_ColorArr[index] = DefaultColor;
            m_ColorIsBlankArr[index] = true;
        }
        #endregion // Protected Methods
        
        #region Public Methods
        /// <summary>
        /// Builds a set of the same length and name, then copies only the slots that are set. Blank
        /// slots stay blank and take the current DefaultColor rather than the stored one.
        /// </summary>
        public ColorSet Clone()
        {
            ColorSet newColorSet = new ColorSet(m_ColorArr.Length, Name);
            
            for( int i=0; i<newColorSet.Length; ++i )
            {
                if (!IsBlank(i))
                    newColorSet[i] = this[i];
            }

            return newColorSet;
        }
        #endregion // Public Methods

        #region Static Read / Write file
        /// <summary>
        /// Keys for the name and slot count within a group. ColorSetList reuses the size key for
        /// its own groups, and slot entries use their index as key.
        /// </summary>
        static internal string STR_LIST_SIZE = "size";
        static internal string STR_LIST_NAME = "name";

        /// <summary>
        /// Opens an existing file, closes it, and then reads the named group from the parser's
        /// Data. If the file cannot be opened, a default empty set is returned rather than null.
        /// </summary>
        public static ColorSet LoadFromFile(string FileName, string Name)
        {
            Files.MultiListCfgFileParser cfgFileParser = new Files.MultiListCfgFileParser();
            if (!cfgFileParser.OpenFile(FileName, System.IO.FileMode.Open))
                return new ColorSet();

            cfgFileParser.CloseFile();
            return LoadFromFile(cfgFileParser, Name);
        }

        public static ColorSet LoadFromFile(Files.MultiListCfgFileParser MLCfgFileParser, string Name)
        {
            if (MLCfgFileParser == null)
                return new ColorSet();

            Files.MultiCfgiListData groupData = MLCfgFileParser.Data.GetGroup(Name);
            if (groupData == null)
                return new ColorSet();

            return LoadFromFile(groupData);
        }

        /// <summary>
        /// Every failure path, from null data to an unparsable size, returns a default ColorSet
        /// instead of null.
        /// </summary>
        public static ColorSet LoadFromFile(Files.MultiCfgiListData data)
        {
            if (data == null)
                return new ColorSet();

            int listSize = 0;
            if( !CrossPlatform.OsUtils.TryParse( data.GetData( STR_LIST_SIZE ), out listSize ) )
                return new ColorSet();


            string tmpName = data.GetData(STR_LIST_NAME);
            ColorSet ColorSet = new ColorSet(listSize, tmpName);

            Files.CfgFileData[] arrData = data.GetDataArr();
            foreach (Files.CfgFileData item in arrData)
            {
                int index = 0;
                // Entries whose name is not a valid index within the new set's length are skipped.
                if (!CrossPlatform.OsUtils.TryParse(item.Name, out index))
                    continue;

                if (index < 0 || index >= ColorSet.Length)
                    continue;

                if (item.Data == string.Empty)
                    // Is blank
                    continue;

                // A value that GetColorFromStr rejects with an exception leaves the slot blank
                // rather than failing the whole load.
                try
                {
                    Color itemColor = Files.TemplateFile.GetColorFromStr(item.Data);
                    ColorSet[index] = itemColor;
                }
                catch
                {
                }
            }

            return ColorSet;
        }

        /// <summary>
        /// Opens or creates the file, writes this set into the named group and closes the file.
        /// Returns false when the file cannot be opened.
        /// </summary>
        public bool SaveToFile(string FileName, string Name)
        {
            Files.MultiListCfgFileParser cfgFileParser = new Files.MultiListCfgFileParser();
            if (!cfgFileParser.OpenFile(FileName, System.IO.FileMode.OpenOrCreate))
                return false;

            bool success = SaveToFile(cfgFileParser, Name);

            cfgFileParser.CloseFile();

            return success;
        }

        public bool SaveToFile(Files.MultiListCfgFileParser MLCfgFileParser, string Name)
        {
            if (MLCfgFileParser == null)
                return false;

            MLCfgFileParser.Data.SetData(Name, STR_LIST_NAME, m_Name);
            MLCfgFileParser.Data.SetData(Name, STR_LIST_SIZE, m_ColorArr.Length.ToString());

            for (int i = 0; i < m_ColorArr.Length; ++i)
            {
                string colorIStr = String.Empty;
                // Blank slots are written as an empty string, which LoadFromFile reads back as
                // blank, so the blank flags survive a round trip.
                if( !m_ColorIsBlankArr[i] )
                    colorIStr = Files.TemplateFile.GetColorStr(m_ColorArr[i]);

                MLCfgFileParser.Data.SetData(Name, i.ToString(), colorIStr);
            }

            return true;
        }
        #endregion // Static Read / Write file
    }
}
