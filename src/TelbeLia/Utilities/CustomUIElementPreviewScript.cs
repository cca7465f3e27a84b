/*
 * Holds the settings of a preview script: a name, an enabled flag, an album location ratio, and
 * two preview elements for the background and the platform, each with a color, an optional image,
 * a type and a size. GetFromData parses these from text keys and keeps the defaults where a value
 * is missing or bad. ElementSaveData writes the same keys back in matching formats. The two
 * element images go to files or embedded streams named after the background and platform keys, and
 * the streams carry images only when the script is enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using CrossPlatform;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CustomUIElementPreviewScript : CustomUIElementImageHolder
    {
        /// <summary>
        /// The type is stored as text through EnumEx, and a value that fails to parse loads as
        /// Color.
        /// </summary>
        public enum PreviewElementType { Image, Color };

        #region Private Members

        //Script Parameters
        protected internal static string STR_SCRIPT_NAME = "script_name";

        protected internal static string STR_ALBUM_LOCATION = "album_location";

        protected internal static string STR_ENABLED = "enabled";

        protected internal static string STR_BACKGROUND = "background";
        protected internal static string STR_PLATFORM = "platform";

        /// <summary>
        /// These suffixes are appended to background or platform, giving keys such as
        /// background_size and platform_color.
        /// </summary>
        protected internal static string STR_ELEMENT_SIZE = "_size";
        protected internal static string STR_ELEMENT_TYPE = "_type";
        protected internal static string STR_ELEMENT_COLOR = "_color";

        /// <summary>
        /// One preview layer. BackgroundType records whether the image or the color applies, and
        /// setting the type leaves both of them unchanged.
        /// </summary>
        public class PreviewElement
        {
            protected Bitmap m_elementImage = null;
            protected Color m_elementColor;
            protected PreviewElementType m_elementType = PreviewElementType.Color;
            protected Size m_elementSize = Size.Empty;

            public PreviewElement(Color color, Size size)
            {
                m_elementColor = color;
                m_elementSize = size;
            }

            public Bitmap BackgroundImage
            {
                get { return GetPublicLBmp(m_elementImage, false); }
                set { m_elementImage = value; }
            }

            public Color BackgroundColor
            {
                get { return m_elementColor; }
                set { m_elementColor = value; }
            }

            public PreviewElementType BackgroundType
            {
                get { return m_elementType; }
                set { m_elementType = value; }
            }

            public Size ElementSize
            {
                get { return m_elementSize; }
                set { m_elementSize = value; }
            }

            public SizeF ElementSizeRatio
            {
                get
                {
                    // The ratio is computed by CalcUtil.CalculateSizeRatioPercentage relative to
                    // DefaultPanelSize on every read.
                    SizeF elementSizeRatio = CalcUtil.CalculateSizeRatioPercentage(m_elementSize, DefaultPanelSize);

                    return elementSizeRatio;
                }
            }

            public PreviewElement Clone()
            {
                // The image is copied through ImageUtil.CloneBitmap, so the clone does not hold
                // this element's bitmap object.
                PreviewElement clonedData = new PreviewElement(m_elementColor, m_elementSize);
                clonedData.m_elementType = m_elementType;
                clonedData.m_elementImage = ImageUtil.CloneBitmap(m_elementImage);
                return clonedData;
            }

        }

        //Script Dependent Parameters
        protected Point m_AlbumLocationRatio = new Point(50, 50);
        protected string m_ScriptName = "Enter script name";
        protected bool m_Enabled = false;
        /// <summary>
        /// These defaults stay when the loaded data has no usable value, except that the platform
        /// size is assigned on each load that reaches it.
        /// </summary>
        protected PreviewElement m_BackgroundElement = new PreviewElement(Color.Black, new Size(1200, 900));
        protected PreviewElement m_PlatformElement = new PreviewElement(Color.White, Size.Empty);

        #endregion

        #region Constructor

        public CustomUIElementPreviewScript()
        {

        } 

        #endregion

        #region Public Properties

        /// <summary>
        /// The reference size for ElementSizeRatio; a new Size is returned on each read.
        /// </summary>
        public static Size DefaultPanelSize
        {
            get { return new Size(1280, 993); }
        }

        public Point AlbumLocationRatio
        {
            get { return m_AlbumLocationRatio; }
            set { m_AlbumLocationRatio = value; }
        }

        public string ScriptName
        {
            get { return m_ScriptName; }
            set { m_ScriptName = value; }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public PreviewElement BackgroundElement
        {
            get { return m_BackgroundElement; }
        }

        public PreviewElement PlatformElement
        {
            get { return m_PlatformElement; }
        }

        #endregion

        #region Serialization/Deserialization

        private string SizeToString(Size value)
        {
            // Writes "width,height", the format SizeFromString reads; the album location passes
            // through here as a Size.
            return value.Width.ToString() + "," + value.Height.ToString();
        }

        /// <summary>
        /// Accepts exactly two comma-separated non-negative integers. "50, 50" gives 50x50 and
        /// true, while "50", "1,2,3" or "-5,3" leave a negative entry in buff and return false with
        /// Size.Empty.
        /// </summary>
        private bool SizeFromString(string value, out Size result)
        {
            result = Size.Empty;
            if (value == string.Empty)
                return false;

            // Both entries start at -1, so text with the wrong token count fails the non-negative
            // check below.
            int[] buff = new int[] { -1, -1 };

            string[] tokens = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 2)
            {
                for (int i = 0; i < 2; i++)
                {
                    OsUtils.TryParse(tokens[i].Trim(), out buff[i]);
                }
            }

            bool canParse = true;
            for (int i = 0; i < 2; i++)
            {
                if (buff[i] < 0)
                    canParse = false;
            }

            if (canParse)
            {
                result = new Size(buff[0], buff[1]);
            }

            return canParse;
        }

        #endregion

        #region Overrides

        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            try
            {
                Size result = Size.Empty;

                bool canParse = false;
                // The location keeps its default of 50,50 unless the stored text parses.
                canParse = SizeFromString(data.GetData(STR_ALBUM_LOCATION), out result);
                if (canParse)
                    m_AlbumLocationRatio = new Point(result);

                string readData = data.GetData(STR_SCRIPT_NAME);
                if (readData != string.Empty)
                    m_ScriptName = readData;

                // The two arrays are paired by index, so background settings go to
                // m_BackgroundElement and platform settings go to m_PlatformElement.
                string[] objName = new string[] { STR_BACKGROUND, STR_PLATFORM };
                PreviewElement[] element = new PreviewElement[] { m_BackgroundElement, m_PlatformElement };
                for (int i = 0; i < objName.Length; i++)
                {
                    canParse = SizeFromString(data.GetData(objName[i] + STR_ELEMENT_SIZE), out result);
                    // A background size that fails to parse, or parses to 0,0, keeps the current
                    // size. The platform size is always assigned, so a missing key sets it to
                    // Size.Empty.
                    if (result != Size.Empty || objName[i] == STR_PLATFORM)
                        element[i].ElementSize = result;

                    Color willParse = Color.Transparent;
                    try
                    {
                        willParse = TemplateFile.GetColorFromStr(data.GetData(objName[i] + STR_ELEMENT_COLOR));
                    }
                    catch
                    {
                        willParse = Color.Transparent;
                    }

                    // Transparent stands for "no usable color", so a failed or transparent value
                    // leaves the current color in place.
                    if (willParse != Color.Transparent)
                        element[i].BackgroundColor = willParse;

                    PreviewElementType previewElement = PreviewElementType.Color;
                    try
                    {
                        previewElement = (PreviewElementType)EnumEx.FromFileString(typeof(PreviewElementType), data.GetData(objName[i] + STR_ELEMENT_TYPE));
                    }
                    catch
                    {
                        previewElement = PreviewElementType.Color;
                    }
                    // The type is always assigned, falling back to Color on any parse failure.
                    element[i].BackgroundType = previewElement;

                    try
                    {
                        // A failed open sets the image to null rather than keeping the old one.
                        element[i].BackgroundImage = ImageUtil.SafeOpenBitmap(FilePath + OsUtils.DirSepStr + GetFileName(objName[i]));
                    }
                    catch (Exception e)
                    {
                        string message = e.Message;
                        element[i].BackgroundImage = null;
                    }

                    // Set from the enabled key on each pass; it is true when the stored text
                    // contains 1, such as the "1" that ElementSaveData writes.
                    m_Enabled = data.GetData(STR_ENABLED).IndexOf("1") != -1;
                }
            }
            catch (Exception e)
            {
                // Any other exception ends loading at that point and keeps the values already set,
                // and the method still returns true.
                string message = e.Message;
            }
            return true;
        }

        protected override CustomUIElement CloneElement()
        {
            CustomUIElementPreviewScript clonedData = (CustomUIElementPreviewScript)base.CloneElement();
            if (clonedData == null)
                return null;

            clonedData.m_ScriptName = m_ScriptName;
            clonedData.m_AlbumLocationRatio = m_AlbumLocationRatio;
            clonedData.m_Enabled = m_Enabled;
            // Each element is copied through PreviewElement.Clone, so the clone shares no element
            // objects with this one.
            clonedData.m_PlatformElement = m_PlatformElement.Clone();
            clonedData.m_BackgroundElement = m_BackgroundElement.Clone();

            return clonedData;
        }

        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            List<CfgFileData> commands = new List<CfgFileData>();
            // Keys are written in the formats GetFromData reads: the enabled flag as 1 or 0, sizes
            // and the location as width,height, the type through EnumEx and the color through
            // TemplateFile.
            commands.Add(new CfgFileData(Name, STR_SCRIPT_NAME, m_ScriptName));
            commands.Add(new CfgFileData(Name, STR_ALBUM_LOCATION, SizeToString(new Size(m_AlbumLocationRatio))));
            commands.Add(new CfgFileData(Name, STR_ENABLED, (m_Enabled == true) ? "1" : "0"));

            PreviewElement[] element = new PreviewElement[] { m_BackgroundElement, m_PlatformElement };
            string[] objName = new string[] { STR_BACKGROUND, STR_PLATFORM };
            for (int i = 0; i < element.Length; i++)
            {
                commands.Add(new CfgFileData(Name, objName[i] + STR_ELEMENT_TYPE, EnumEx.ToFileString(element[i].BackgroundType)));
                commands.Add(new CfgFileData(Name, objName[i] + STR_ELEMENT_SIZE, SizeToString(element[i].ElementSize)));
                commands.Add(new CfgFileData(Name, objName[i] + STR_ELEMENT_COLOR, TemplateFile.GetColorStr(element[i].BackgroundColor)));
            }

            // Image files are written only when saving to file, at FilePath plus DirSepStr plus
            // GetFileName of the element key, the same path GetFromData opens.
            if (saveToFile)
            {
                SaveBitmap(m_BackgroundElement.BackgroundImage, FilePath + OsUtils.DirSepStr + GetFileName(STR_BACKGROUND));
                SaveBitmap(m_PlatformElement.BackgroundImage, FilePath + OsUtils.DirSepStr + GetFileName(STR_PLATFORM));
            }

            return commands.ToArray();
        }

        internal override MemoryStream[] GetRawData()
        {
            MemoryStream[] data = null;
            if (Enabled)
            {
                // Write Image data if it is enabled
                data = new MemoryStream[] {
                        StreamUtil.CreateIndependentStream(m_BackgroundElement.BackgroundImage),
                        StreamUtil.CreateIndependentStream(m_PlatformElement.BackgroundImage)};
            }
            else
            {
                // Write NULL if it is disabled
                // PackEmbededDataArr can deal with NULL MemoryStreams
                data = new MemoryStream[2];
            }

            // Names carry DirSepStr because these keys lack a leading separator; LoadRawData looks
            // up FullPath plus the same name.
            string[] dataName = new string[] { OsUtils.DirSepStr + STR_BACKGROUND, OsUtils.DirSepStr + STR_PLATFORM };
            return PackEmbededDataArr(data, dataName);
        }

        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataName)
        {
            m_BackgroundElement.BackgroundImage = OpenBitmap(m_DataList, m_DataName, FullPath + OsUtils.DirSepStr + STR_BACKGROUND);
            m_PlatformElement.BackgroundImage = OpenBitmap(m_DataList, m_DataName, FullPath + OsUtils.DirSepStr + STR_PLATFORM);
        }

        #endregion
    }
}
