using System;
using System.Collections.Generic;
using System.IO;
using TelbeLia.Files;
using CrossPlatform;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// base class for all UI elements we use in our project
    /// </summary>
    public abstract class CustomUIElement
    {
        /// <summary>
        /// Base class for CustomUIElements that save their information to file(one of the predefined types) 
        /// </summary>
        public CustomUIElement() 
        {
        }
        /// <summary>
        /// Deconstructor!!
        /// </summary>
        ~CustomUIElement() { }

        /// <summary>
        /// enum type of the elements we use, based on the custom ui file parameters
        /// </summary>
        public enum CustomUIElementType
        { 
            Button,
            Color,
            Picture,
            Label,
            PreviewSettings,
            PreviewScript,
            Banner,
            MultiBanner,
            Font,
            Unknown,
        };
        /// <summary>
        /// this function returns a deep copy of this instance!
        /// </summary>
        /// <returns></returns>
        public CustomUIElement Clone()
        {
            return CloneElement();
        }
        /// <summary>
        /// copies the common parameters of the ui element
        /// </summary>
        /// <param name="element"></param>
        public virtual void CopyBaseValuesTo(CustomUIElement element)
        {
            element.m_name = m_name;
            element.m_BasePath = m_BasePath;
            element.m_text = m_text;
        }
        /// <summary>
        /// factory function to create a CustomUIElement from data stream
        /// </summary>
        /// <param name="data">MultiCfgData instance pointing to the key and value pairs that will define this object</param>
        /// <returns></returns>
        public static CustomUIElement CreateFromData(MultiCfgiListData data)
        {
            if (data == null)
                return null;

            // first check to make sure that this element has a 'group name'
            // meaning all of it's parameters are grouped correctly
            if (data.GroupName == string.Empty)
                return null;

            //@Hack: Fix Working directory whenever needed
            FileSupport.ResolveWorkingDir();

            // next we need to get the type of this element, then have the type do it's own thing
            CustomUIElement element = CreateFromType(data.GetData(STR_TYPE));
            if (element == null)
                return null;
            // then general items
            element.m_name = data.GroupName;
            element.m_text = data.GetData(STR_NAME);
            element.m_BasePath = data.ParentGroups;
            element.m_BasePath = element.m_BasePath.Replace(MultiCfgiListData.GroupSeparatorStr, OsUtils.DirSepStr);

            if (element.Name == string.Empty)
                return null;

            if (element != null)
                if (element.GetFromData(data) == false)
                    return null;

            return element;
        }
        /// <summary>
        /// returns the data format for this element
        /// </summary>
        /// <returns></returns>
        public CfgFileData[] SaveData()
        {
            return SaveData(true);
        }
        /// <summary>
        /// save information for this element to file
        /// </summary>
        /// <returns></returns>
        public CfgFileData[] SaveData(bool saveToFiles)
        {
            List<CfgFileData> data = new List<CfgFileData>();

            // all of it's base elements are the same
            string typestr = TypeString();
            if (typestr == string.Empty)
                return null;

            // first the name of this element
            data.Add(new CfgFileData(Name, STR_NAME, Text));
            // then it's type
            data.Add(new CfgFileData(Name, STR_TYPE, typestr));
            // then we deffer to types to save any specific data they need to
            data.AddRange(ElementSaveData(saveToFiles));
            return data.ToArray();
        }
        /// <summary>
        /// this funtion returns a string representation of this elements type
        /// </summary>
        /// <returns></returns>
        public string TypeString()
        {
            Type derivedType = this.GetType();
            Type savedType = typeof(CustomUIElement);
            return derivedType.FullName.Replace(savedType.FullName, string.Empty);
        }
        /// <summary>
        /// returns type information for custom ui elements of type 'type'
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static CustomUIElement CreateFromType(Type type)
        {
            if (type == null)
                return null;
            if (type.BaseType == null)
                return null;

            // first make sure type belongs to Custom UI Elements
            Type baseType = type;
            for (; (baseType.BaseType != typeof(object)) && (baseType.BaseType != null); baseType = baseType.BaseType)
            { }
            if (baseType != typeof(CustomUIElement))
                return null;

            CustomUIElement returnElement = null;
            // this should only be used internally now
            try
            {
                returnElement = (CustomUIElement)type.GetConstructor(new Type[] { }).Invoke(new object[] { });
                returnElement.SetType();
            }
            catch (Exception e)
            {
                string a1 = e.Message;
            }

            return returnElement;
        }
        /// <summary>
        /// returns type information for custom ui element of type 'TypeName'
        /// </summary>
        /// <param name="TypeName"></param>
        /// <returns></returns>
        public static CustomUIElement CreateFromType(string TypeName)
        {
            Type type = null;
            Type basetype = typeof(CustomUIElement);
            type = Type.GetType(basetype.FullName + TypeName, false);
            return CreateFromType(type);
        }
        /// <summary>
        /// sets the element type based on the class name
        /// </summary>
        protected void SetType()
        {
            string typestr = TypeString();
            if (typestr != string.Empty)
            {
                try
                {
                    m_Type = (CustomUIElementType)Enum.Parse(typeof(CustomUIElementType), typestr);
                }
                catch
                { }
            }
        }
        /// <summary>
        /// implement to return the value we got from the data stream
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected abstract bool GetFromData(MultiCfgiListData data);
        /// <summary>
        /// returns important saveable data! like image and sound files, we should save these down
        /// to file if 'saveToFile' is true, namely because this function will be called twice, during pack
        /// and during save, if during pack we already saved such data, there can be a conflict, as the saved
        /// data is not loaded, but only queried
        /// </summary>
        /// <returns></returns>
        internal abstract MemoryStream[] GetRawData();
        /// <summary>
        /// returns type specific data to save
        /// </summary>
        /// <returns></returns>
        protected abstract CfgFileData[] ElementSaveData(bool saveToFile);
        /// <summary>
        /// this function loads 'rawdata' into the relevant elemnt
        /// </summary>
        /// <param name="m_DataList"></param>
        /// <param name="m_DataNameList"></param>
        internal abstract void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataNameList);
        /// <summary>
        /// implement to create a true deep copy of this element
        /// </summary>
        /// <returns></returns>
        protected virtual CustomUIElement CloneElement()
        {
            CustomUIElement element = CreateFromType(this.GetType());
            if (element == null)
                return null;
            CopyBaseValuesTo(element);
            return element;
        }

        protected internal static string STR_NAME = "name";
        protected internal static string STR_TYPE = "type";
        /// <summary>
        /// this function packs in image data within a memory stream it returns, starting with the 
        /// name of the identifier, and then the data, all the ids are expressed in
        /// 512 bytes, make sure datanames length is not longer thann 512
        /// and then padds the rest of the stream with 0's so there will be no
        /// ambiguties
        /// ** this function associates the Name part of data with the full path to use for identification
        ///    since names can be the same
        /// ** 'dataname' must be a singel filename without any directory information or *NIX style directory
        ///    hints like: '\' and '/' in it!
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataName"></param>
        /// <returns></returns>
        protected MemoryStream PackEmbededData(MemoryStream data, string dataName)
        {
            if (dataName == null || data == null)
                return null;
            if (dataName.Length > 512)
                return null;

            MemoryStream stream = StreamUtil.CreateIndependentStream(dataName);
            if (dataName.Length < 512)
                stream = StreamUtil.CombineStreams(stream, StreamUtil.CreateIndependentStream(new byte[512 - dataName.Length]));
            stream = StreamUtil.CombineStreams(stream, data);
            return stream;
        }
        /// <summary>
        /// this function will pack an array of memory streams to their names, the two arrays must be of the same length!
        /// </summary>
        /// <param name="data"></param>
        /// <param name="datanames"></param>
        /// <returns></returns>
        protected MemoryStream[] PackEmbededDataArr(MemoryStream[] data, string[] datanames)
        {
            if (data == null & datanames == null)
                return new MemoryStream[0];

            List<MemoryStream> stream = new List<MemoryStream>();
            for (int i = 0; i < data.Length; i++)
            {
                if (i < datanames.Length)
                {
                    if (data[i] != null)
                    {
                        MemoryStream toadd = PackEmbededData(data[i], FullPath.Replace(OsUtils.DirSepStr, "\\") + datanames[i]);
                        stream.Add(toadd);
                    }
                }
            }
            return stream.ToArray();
        }

        protected static bool m_UseDefaultImageOnFail = false;
        public static bool UseDefaultImageOnFail
        {
            get
            { return m_UseDefaultImageOnFail; }
            set
            { m_UseDefaultImageOnFail = value; }
        }
        protected static Bitmap m_DefaultSmallBitmap = null;
        /// <summary>
        /// this function returns the default small bitmap if there was a problem loading or saving the small bitmap within our custom ui element
        /// </summary>
        public static Bitmap DefaultSmallBitmap
        {
            get 
            {
                if(m_DefaultSmallBitmap == null)
                    return ImageUtil.GetEmptyBitmap();
                else return ImageUtil.CloneBitmap(m_DefaultSmallBitmap);
            }
            set { m_DefaultSmallBitmap = value; }
        }
        /// <summary>
        /// sets the def small bitmap by path
        /// </summary>
        public static string DefaultSmallBitmapPath
        {
            set { m_DefaultSmallBitmap = ImageUtil.SafeOpenBitmap(value); }
        }
        
        protected static Bitmap m_DefaultLargeBitmap = null;
        /// <summary>
        /// this function will return the default large bitmap, stored within this instance,
        /// this function will never return null!
        /// ** it will return an instance of an empty bitmap if the user did not specify defaults
        /// </summary>
        public static Bitmap DefaultLargeBitmap
        {
            get
            {
                if(m_DefaultLargeBitmap == null)
                    return ImageUtil.GetEmptyBitmap();
                else
                    return ImageUtil.CloneBitmap(m_DefaultLargeBitmap);
            }
            set { m_DefaultLargeBitmap = value; }
        }
        /// <summary>
        /// sets the default large bitmap by path
        /// </summary>
        public static string DefaultLargeBitmapPath
        {
            set { m_DefaultLargeBitmap = ImageUtil.SafeOpenBitmap(value); }
        }

        protected string m_name = string.Empty;
        protected CustomUIElementType m_Type = CustomUIElementType.Unknown;
        protected string m_BasePath = string.Empty;
        protected string m_text = string.Empty;
        protected static string m_MainWorkDir = string.Empty;
        /// <summary>
        /// this function sets the default working directory in any situation where absolute paths are required
        /// </summary>
        public static string MainWorkDir
        {
            get { return m_MainWorkDir; }
            set { m_MainWorkDir = value; }
        }
        /// <summary>
        /// this function returns the working directory plus the file path (None - TRAILING APPEND)
        /// ** DONT USE FilePath function if this is what you need!!
        /// ** this one will return ./FullPath instead of CurrentDir + .FullPath
        /// </summary>
        public string FilePath
        {
            get
            {
                string wrkdir = MainWorkDir;
                if (wrkdir == string.Empty)
                    return FullPath;

                if (FullPath != string.Empty)
                    wrkdir += OsUtils.DirSepStr + FullPath;

                return wrkdir;
            }
        }
        /// <summary>
        /// returns [none] BasePath and name together, to be used to access element file!
        /// </summary>
        public string FullPath
        {
            get 
            {
                string path = BasePath;
                if (path == string.Empty)
                    return Name;

                if(Name != string.Empty)
                    path += OsUtils.DirSepStr + Name;

                return path;
            }
        }
        /// <summary>
        /// returns a split of 'FullPath' file directories
        /// </summary>
        public string[] FullPathArr
        {
            get { return FullPath.Split(new string[] { OsUtils.DirSepStr }, StringSplitOptions.RemoveEmptyEntries); }
        }
        /// <summary>
        /// name of the its instance
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// readonly access to the element type
        /// </summary>
        public CustomUIElementType ElementType
        {
            get { return m_Type; }
        }
        /// <summary>
        /// the virtual path to this element, basically the 'group' this element beongs to in the custom ui
        /// * notice here that base path is the base path pointer in the custom ui file, but it needs some resolving before using it!
        /// </summary>
        public string BasePath
        {
            get { return m_BasePath; }
            set { m_BasePath = value; }
        }
        /// <summary>
        /// returns the 'BasePath' splitted by '\' characters returning type is string[]
        /// </summary>
        public string[] BasePathArr
        {
            get { return m_BasePath.Split(new string[] { OsUtils.DirSepStr }, StringSplitOptions.RemoveEmptyEntries); }
        }
        /// <summary>
        /// text associated with this element
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// returns the memory stream associated with 'imagetoload'
        /// </summary>
        /// <param name="ImageToLoad"></param>
        /// <returns></returns>
        protected internal static MemoryStream OpenRawData(List<MemoryStream> DataList, List<string> ImageNameList, string ImageToLoad)
        {
            if (DataList == null && ImageNameList == null)
                return null;

            // first we find the index of this file
            int i = ImageNameList.IndexOf(ImageToLoad);
            if (i < 0 || i >= DataList.Count)
                return null;

            return DataList[i];
        }
        /// <summary>
        /// opens the bitmap associated with 'imagetoload'
        /// and will return it
        /// </summary>
        /// <param name="ImageToLoad"></param>
        /// <returns></returns>
        protected internal static System.Drawing.Bitmap OpenBitmap(List<MemoryStream> DataList, List<string> ImageNameList, string ImageToLoad)
        {
            // names are stored with '\' separators, so we need to do a '/' to '\' conversion ourselfs
            if (OsUtils.DirSepStr != "\\")
                ImageToLoad = ImageToLoad.Replace(OsUtils.DirSepStr, "\\");

            MemoryStream stream = OpenRawData(DataList, ImageNameList, ImageToLoad);
            if (stream == null)
                return null;

            Bitmap retBitmap = null;

            try
            {
                retBitmap = (Bitmap)Image.FromStream(stream);
            }
            catch (Exception e)
            {
                string a1 = e.Message;
                return null;
            }

            return retBitmap;
        }
        /// <summary>
        /// returns a bitmap, according to how 'UseDefaultImageOnFail' is set
        /// </summary>
        /// <param name="pic"></param>
        /// <returns></returns>
        protected static Bitmap GetPublicSBmp(Bitmap pic)
        {
            return GetPublicSBmp(pic, m_UseDefaultImageOnFail);
        }
        /// <summary>
        /// returns a small thumbnail bitmap image, if pic is null, and UseDefaultImageOnFail is true
        /// this function will also return the defaultsmallBitmap stored by this instance
        /// </summary>
        /// <param name="pic"></param>
        /// <param name="UseDefaultImageOnFail"></param>
        /// <returns></returns>
        protected static Bitmap GetPublicSBmp(Bitmap pic, bool UseDefaultImageOnFail)
        {
            if (pic == null)
            {
                if (UseDefaultImageOnFail)
                    return DefaultSmallBitmap;
                
                return null;
            }

            return ImageUtil.CloneBitmap(pic);
        }
        /// <summary>
        /// returns a large bitmap image, if pic is null, according to 'UseDefaultImageOnFail'
        /// this function will also return the defalutLargeImage stored by this instance if needed
        /// </summary>
        /// <param name="pic"></param>
        /// <returns></returns>
        protected static Bitmap GetPublicLBmp(Bitmap pic)
        {
            return GetPublicLBmp(pic, m_UseDefaultImageOnFail);
        }
        /// <summary>
        /// returns a large bitmap image, if pic is null, and UseDefaultImageOnFail is true
        /// this function will also return the defalutLargeImage stored by this instance
        /// </summary>
        /// <param name="pic"></param>
        /// <param name="UseDefaultImageOnFail"></param>
        /// <returns></returns>
        protected static Bitmap GetPublicLBmp(Bitmap pic, bool UseDefaultImageOnFail)
        {
            if (pic == null)
            {
                if (UseDefaultImageOnFail)
                    return DefaultLargeBitmap;

                return null;
            }

            return ImageUtil.CloneBitmap(pic);
        }
        /// <summary>
        /// this shortcut function saves a bitmap to file
        /// </summary>
        /// <param name="img">to save</param>
        /// <param name="fileName">to save to</param>
        protected static void SaveBitmap(System.Drawing.Bitmap img, string fileName)
        {
            if (img == null)
            {
                try
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                catch (Exception e)
                {
                    string a1 = e.Message;
                }
                return;
            }

            ImageUtil.SaveBitmap(img, fileName);
        }
    }
    /// <summary>
    /// a custum ui element that represents an image, that can be saved and loaded
    /// </summary>
    public abstract class CustomUIElementImageHolder : CustomUIElement
    {
        /// <summary>
        /// an enum of all the supported image formats we support
        /// </summary>
        public enum ElementImageFormat
        {
            Png,
            Jpg,
            Bmp,
            Gif,
            All // for deserialization
        };
        /// <summary>
        /// static class to return a file extension based on the 'color.png' type style
        /// </summary>
        /// <param name="ElementFormat"></param>
        /// <returns></returns>
        public static string GetImageFileExt(ElementImageFormat ElementFormat)
        {
            string extension = ElementFormat.ToString().ToUpper();
            if (ElementFormat == ElementImageFormat.All)
                extension = ElementImageFormat.Png.ToString().ToUpper();
            return extension;
        }
        /// <summary>
        /// return an imageFormat enum based on a string representation
        /// </summary>
        /// <param name="ImageFormatStr"></param>
        /// <returns></returns>
        public static ElementImageFormat GetElementImageFormat(string ImageFormatStr)
        {
            ElementImageFormat returnFormat = ElementImageFormat.Png;

            try
            {
                returnFormat = (ElementImageFormat)Enum.Parse(typeof(ElementImageFormat), ImageFormatStr);
            }
            catch (Exception e)
            {
                string a1 = e.Message;
            }

            return returnFormat;
        }
        /// <summary>
        /// return a string representaion from an ImageFormat enum
        /// </summary>
        /// <param name="ElementFormat"></param>
        /// <returns></returns>
        public static string GetElementImageFormatStr(ElementImageFormat ElementFormat)
        {
            string formatStr = ElementFormat.ToString();
            return formatStr;
        }

        public static System.Drawing.Imaging.ImageFormat GetImageFormat(ElementImageFormat ElementFormat)
        {
            System.Drawing.Imaging.ImageFormat returnFormat = null;

            if (ElementFormat == ElementImageFormat.Bmp)
                returnFormat = System.Drawing.Imaging.ImageFormat.Bmp;
            else if (ElementFormat == ElementImageFormat.Png)
                returnFormat = System.Drawing.Imaging.ImageFormat.Png;
            else if (ElementFormat == ElementImageFormat.Jpg)
                returnFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
            else if (ElementFormat == ElementImageFormat.Gif)
                returnFormat = System.Drawing.Imaging.ImageFormat.Gif;
            
            return returnFormat;
        }

        protected internal static string STR_WIDTH = "width";
        protected internal static string STR_HEIGHT = "height";
        protected internal static string STR_SIZEMODE = "sizemode";
        protected internal static string STR_FORMAT = "format";

        protected ElementImageFormat m_ImageFormat = ElementImageFormat.Png;
        protected int m_width;
        protected int m_height;

        protected CustomUIElementImageHolder()
        {
        }
        /// <summary>
        /// the width for the picture represented by this element
        /// </summary>
        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        /// <summary>
        /// the height for the picture represented by this element
        /// </summary>
        public int Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        /// <summary>
        /// gets the format this image is saved in type ElementImageFormats
        /// will allways be png(or all if this is a snapshot style picture, basic for internal use only)
        /// </summary>
        public ElementImageFormat ElementFormat
        {
            get { return m_ImageFormat; }
            set { m_ImageFormat = value; }
        }

        /// <summary>
        /// return file name with extension
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public string GetFileName(string Name)
        {
            string fileName = Name + "." + GetImageFileExt(m_ImageFormat);
            return fileName;
        }
        protected override bool  GetFromData(MultiCfgiListData data)
        {
            try
            {
                m_height = int.Parse(data.GetData(STR_HEIGHT));
                m_width = int.Parse(data.GetData(STR_WIDTH));
                m_ImageFormat = GetElementImageFormat( data.GetData(STR_FORMAT));
            }
            catch (Exception e)
            {
                // failed, we will show the default
                string a1 = e.Message;
                return false;
            }

            return true;
        }
        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            List<CfgFileData> data = new List<CfgFileData>();
            data.Add(new CfgFileData(Name, STR_WIDTH, m_width.ToString()));
            data.Add(new CfgFileData(Name, STR_HEIGHT, m_height.ToString()));
            data.Add(new CfgFileData(Name, STR_FORMAT, GetElementImageFormatStr(m_ImageFormat)));

            return data.ToArray();
        }
        protected override CustomUIElement CloneElement()
        {
            CustomUIElementImageHolder element = (CustomUIElementImageHolder)base.CloneElement();
            if (element == null)
                return null;

            element.m_width = m_width;
            element.m_height = m_height;
            element.m_ImageFormat = m_ImageFormat;

            return element;
        }
        public override void CopyBaseValuesTo(CustomUIElement element)
        {
            base.CopyBaseValuesTo(element);
            ((CustomUIElementImageHolder)element).m_height = m_height;
            ((CustomUIElementImageHolder)element).m_width = m_width;
            ((CustomUIElementImageHolder)element).m_ImageFormat = m_ImageFormat;
        }
    }
    /// <summary>
    /// a custom ui elements that is representing a color elements, a gdi+ color
    /// </summary>
    public class CustomUIElementColor : CustomUIElement
    {
        private const string STR_COLOR = "color";

        protected Color m_color;
        public CustomUIElementColor()
        { }
        /// <summary>
        /// gets the color it is representing
        /// </summary>
        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }
        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;
            try
            {
                m_color = TemplateFile.GetColorFromStr( data.GetData(STR_COLOR));
            }
            catch 
            {
                m_color = Color.LightBlue;
            }
           
            return true;
        }
        protected override CustomUIElement CloneElement()
        {
            CustomUIElementColor element = (CustomUIElementColor)base.CloneElement();
            if (element == null)
                return null;
            element.m_color = m_color;

            return element;
        }
        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            return new CfgFileData[] { new CfgFileData(Name, STR_COLOR, TemplateFile.GetColorStr(m_color)) };
        }
        internal override MemoryStream[] GetRawData()
        {
            return new MemoryStream[0];
        }
        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataName)
        { }
    }
    /// <summary>
    /// a custon ui element representing a font, it can load and save fonts from gdi+ to and from memory
    /// </summary>
    public class CustomUIElementFont : CustomUIElement
    {
        private const string STR_FONT = "font";

        public CustomUIElementFont()
        { }
        /// <summary>
        /// returns default system font
        /// </summary>
        public static System.Drawing.Font DefaultFont
        {
            get { return System.Drawing.SystemFonts.DefaultFont; }
        }

        private FontEx m_Font = FontEx.CreateFont(DefaultFont );
        /// <summary>
        /// returns or sets a clone of the font to or fron this element
        /// </summary>
        public Font SelectedFont
        {
            get
            {
                if(m_Font == null)
                    return null;
                return m_Font.Font;
            }
            set
            { 
                if (value == null)
                    m_Font = null;
                else
                    m_Font = FontEx.CreateFont(value.FontFamily, value.Size, value.Style);
            }
        }
        /// <summary>
        /// gets the extended font associated with this element.
        /// this is necessary since GFI+ does not implement an extended font, and we need more complicated colors for it!
        /// </summary>
        public FontEx ExtendedFont
        {
            get { return m_Font; }
        }
        protected override bool  GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            try
            {
                string fontStr = data.GetData(STR_FONT);
                if (fontStr != string.Empty)
                    SelectedFont = TemplateFile.GetFontFromStr(fontStr);
            }
            catch 
            {
                SelectedFont = DefaultFont;
            }
            // string too long, or string representation not found
            // use default font settings

            return true;
        }
        protected override CustomUIElement CloneElement()
        {
            CustomUIElementFont element = (CustomUIElementFont)base.CloneElement();
            if (element == null)
                return null;
            if(m_Font != null)
                element.m_Font = FontEx.CreateFont(m_Font.Font);

            return element;
        }
        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            if (m_Font != null)
                return new CfgFileData[] { new CfgFileData(Name, STR_FONT, TemplateFile.GetFontStr(m_Font.Font)) };

            return new CfgFileData[] { }; // nothing to save
        }
        internal override MemoryStream[] GetRawData()
        {
            return new MemoryStream[0];
        }
        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataName)
        { }
    }
    /// <summary>
    /// this class represents the preview settings for murals tool, the point behind this custom ui element
    /// is to control how our book will preview in the realtime background
    /// </summary>
    public class CustomUIElementPreviewSettings : CustomUIElementImageHolder
    {
        protected internal static string STR_SHADOW = "\\shadow_effect";
        protected internal static string STR_BOOK = "\\book_holder";
        protected internal static string STR_CALENDAR = "\\calendar_holder";
        protected internal static string STR_VERTICAL = "\\vertical_page";
        protected internal static string STR_FLIPS_PER_PAGE = "page_flips";
        protected internal static string STR_DEFAULT_SCRIPT = "default_script";
        protected internal string STR_FLIP_SOUND_FILE = "\\FlipSound.wav";

        protected Bitmap m_shadowEffect;
        protected Bitmap m_bookHolder;
        protected Bitmap m_calendarHolder;
        protected Bitmap m_verticalPage;
        protected int m_FlipsPerPage = 6;
        protected int m_DefaultScript = 0;
        /// <summary>
        /// stores the sounds we use when the pages turn
        /// </summary>
        private MemoryStream m_FlipSound = null;
        public CustomUIElementPreviewSettings()
        {
        }
        /// <summary>
        /// gets or sets the number of flips per page
        /// </summary>
        public int FlipsPerPage
        {
            get { return m_FlipsPerPage; }
            set { m_FlipsPerPage = value; }
        }
        /// <summary>
        /// gets or sets the the default darkroom script number
        /// </summary>
        public int DefaultScript
        {
            get { return m_DefaultScript; }
            set { m_DefaultScript = value; }
        }
        /// <summary>
        /// gets or sets the page turn sound effect stream
        /// </summary>
        public MemoryStream FlipSound
        {
            get { return m_FlipSound; }
            set { m_FlipSound = value; }
        }
        /// <summary>
        /// converts this memory stream to a soundplayer ready to play sound of the
        /// page flip effect
        /// </summary>
        public System.Media.SoundPlayer FlipSoundPlayer
        {
            get { return SoundUtil.CreateSoundPlayer(m_FlipSound); }
        }
        /// <summary>
        /// the effect laid on top of each sapce in the book (and border)
        /// </summary>
        public Bitmap ShadowEffect
        {
            get { return GetPublicSBmp(m_shadowEffect); }
            set { m_shadowEffect = value; }
        }
        /// <summary>
        /// the static background image of the hard cover image, and page seperators
        /// </summary>
        public Bitmap BookHolder
        {
            get { return GetPublicSBmp(m_bookHolder); }
            set { m_bookHolder = value; }
        }
        /// <summary>
        /// static calendar holder, also the page image layout for the calendar preview
        /// </summary>
        public Bitmap CalendarHolder
        {
            get { return GetPublicSBmp(m_calendarHolder); }
            set { m_calendarHolder = value; }
        }
        /// <summary>
        /// background bitamp for the vertical page preview
        /// </summary>
        public Bitmap VerticalPage
        {
            get { return GetPublicSBmp(m_verticalPage); }
            set { m_verticalPage = value; }
        }
        /// <summary>
        /// sets the flip sound specified in 'filename' in this object as a wav file
        /// </summary>
        /// <param name="FileName"></param>
        public void LoadSoundFile(string FileName)
        {
            if (!File.Exists(FileName))
                return;

            FlipSound = StreamUtil.ReadFromFile(FileName);
        }
        protected override bool  GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            // this item in particullar may fail!
            try
            {   
                m_FlipsPerPage = int.Parse(data.GetData(STR_FLIPS_PER_PAGE));
            }
            catch
            {
                m_FlipsPerPage = 6;
            }

            try
            {
                m_DefaultScript = int.Parse(data.GetData(STR_DEFAULT_SCRIPT));
            }
            catch
            {
                m_DefaultScript = 0;
            }

            // load the flip sound
            m_FlipSound = StreamUtil.ReadFromFile(FilePath + STR_FLIP_SOUND_FILE);

            // load in all the parameters off file also
            try
            {
                m_shadowEffect = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_SHADOW));
            }
            catch (Exception e)
            {
                string a1 = e.Message;
            }
            try
            {
                m_bookHolder = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_BOOK));
            }
            catch (Exception e)
            {
                string aa = e.Message;
            }
            try
            {
                m_calendarHolder = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_CALENDAR));
            }
            catch (Exception e)
            {
                string aa = e.Message;
            }
            try
            {
                m_verticalPage = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_VERTICAL));
            }
            catch (Exception e)
            {
                string aa = e.Message;
            }

            return true;
        }
        protected override CustomUIElement CloneElement()
        {
            CustomUIElementPreviewSettings element = (CustomUIElementPreviewSettings)base.CloneElement();
            if (element == null)
                return null;

            element.m_FlipsPerPage = m_FlipsPerPage;
            element.m_DefaultScript = m_DefaultScript;
            element.m_FlipSound = StreamUtil.CreateIndependentStream(m_FlipSound);
            element.m_shadowEffect = ImageUtil.CloneBitmap(m_shadowEffect);
            element.m_bookHolder = ImageUtil.CloneBitmap(m_bookHolder);
            element.m_calendarHolder = ImageUtil.CloneBitmap(m_calendarHolder);
            element.m_verticalPage = ImageUtil.CloneBitmap(m_verticalPage);

            return element;
        }
        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        { 
            // save the image's down
            string soundFile = FilePath + STR_FLIP_SOUND_FILE;
            if(saveToFile)
            {
                if (m_FlipSound == null)
                {
                    if (File.Exists(soundFile))
                    {
                        try
                        {
                            File.Delete(soundFile);
                        }
                        catch (Exception e)
                        {
                            string a1 = e.Message;
                        }
                    }
                }
                else
                    StreamUtil.SaveStream(m_FlipSound, soundFile);

                SaveBitmap(m_shadowEffect, FilePath + GetFileName(STR_SHADOW));
                SaveBitmap(m_bookHolder, FilePath + GetFileName(STR_BOOK));
                SaveBitmap(m_calendarHolder, FilePath + GetFileName(STR_CALENDAR));
                SaveBitmap(m_verticalPage, FilePath + GetFileName(STR_VERTICAL));
            }
            // saving the main information
            return new CfgFileData[]
                   {
                      new CfgFileData(Name, STR_FLIPS_PER_PAGE, m_FlipsPerPage.ToString()),
                      new CfgFileData(Name, STR_DEFAULT_SCRIPT, m_DefaultScript.ToString())
                    };
        }
        internal override MemoryStream[] GetRawData()
        {
            MemoryStream[] retList = new MemoryStream[] { StreamUtil.CreateIndependentStream(m_FlipSound),
                StreamUtil.CreateIndependentStream(m_shadowEffect), StreamUtil.CreateIndependentStream(m_bookHolder),
                StreamUtil.CreateIndependentStream(m_calendarHolder), StreamUtil.CreateIndependentStream(m_verticalPage) };

            string[] strRetList = new string[] { STR_FLIP_SOUND_FILE, STR_SHADOW, STR_BOOK, STR_CALENDAR, STR_VERTICAL };

            return PackEmbededDataArr(retList, strRetList);
        }
        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataName)
        {
            MemoryStream soundStream = OpenRawData(m_DataList, m_DataName, FullPath + STR_FLIP_SOUND_FILE);
            m_FlipSound = soundStream;

            m_shadowEffect = OpenBitmap(m_DataList, m_DataName, FullPath + STR_SHADOW);
            m_bookHolder = OpenBitmap(m_DataList, m_DataName, FullPath + STR_BOOK);
            m_calendarHolder = OpenBitmap(m_DataList, m_DataName, FullPath + STR_CALENDAR);
            m_verticalPage = OpenBitmap(m_DataList, m_DataName, FullPath + STR_VERTICAL);
        }
    }

    /// <summary>
    /// a custom ui element representing a picture
    /// </summary>
    public class CustomUIElementPicture : CustomUIElementImageHolder
    {
        protected string STR_PICTURE = "\\picture";
        protected Bitmap m_picture;

        public CustomUIElementPicture()
        {
        }
        /// <summary>
        /// deconstructor
        /// </summary>
        ~CustomUIElementPicture()
        {
            m_picture = ImageUtil.CloseBitmap(m_picture);
        }
        /// <summary>
        /// set or get a deep copy of the picture assiciated with it
        /// </summary>
        public Bitmap Picture
        {
            get { return GetPublicLBmp(m_picture); }
            set { m_picture = ImageUtil.CloneBitmap(value); }
        }

        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;
            // we need width and height parameter!!
            if (base.GetFromData(data) == false)
                return false;

            try
            {
                // load in picture from file also
                m_picture = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_PICTURE));
            }
            catch
            {
                return false;
            }

            return true;
        }
        protected override CustomUIElement CloneElement()
        {
            CustomUIElementPicture element = (CustomUIElementPicture)base.CloneElement();
            if (element == null)
                return null;

            element.m_picture = ImageUtil.CloneBitmap(m_picture);
            return element;
        }
        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            CfgFileData[] stdData = base.ElementSaveData(saveToFile);
            if(saveToFile)
                SaveBitmap(m_picture, FilePath + GetFileName(STR_PICTURE));

            return stdData;
        }
        internal override MemoryStream[] GetRawData()
        {
            MemoryStream[] retList = new MemoryStream[] { StreamUtil.CreateIndependentStream(m_picture) };
            string[] strRetList = new string[] { STR_PICTURE };

            return PackEmbededDataArr(retList, strRetList);
        }
        internal override void LoadRawData(List<MemoryStream> m_ImageList, List<string> m_ImageNameList)
        {
            m_picture = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_PICTURE);
        }
    }
}
