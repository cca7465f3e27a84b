/*
 * Gives a custom UI element four state images (normal, highlight, down and disabled) and moves
 * them through each storage path the base class drives. GetFromData and ElementSaveData read and
 * write each image as a file named FilePath plus GetFileName of its suffix. GetRawData packs the
 * images as named streams, and LoadRawData finds them again by FullPath plus the same suffix.
 * Setters and CloneElement store copies made by ImageUtil.CloneBitmap, and the finalizer closes
 * all four bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CustomUIElementButton : CustomUIElementImageHolder
    {
        /// <summary>
        /// These suffixes are shared by the file paths and the embedded-stream names, so changing
        /// one stops data saved under the old value from being found.
        /// </summary>
        protected static string STR_NORMAL = "\\normal";
        protected static string STR_HIGHTLIGHT = "\\highlight";
        protected static string STR_DOWN = "\\down";
        protected static string STR_DISABLED = "\\disabled";
        protected Bitmap m_normal;
        protected Bitmap m_highlight;
        protected Bitmap m_down;
        protected Bitmap m_disabled;

        public CustomUIElementButton()
        {

        }

        /// <summary>
        /// Closes each of the four bitmaps and stores whatever CloseBitmap returns back in the
        /// field.
        /// </summary>
        ~CustomUIElementButton()
        {
            m_normal = ImageUtil.CloseBitmap(m_normal);
            m_highlight = ImageUtil.CloseBitmap(m_highlight);
            m_disabled = ImageUtil.CloseBitmap(m_disabled);
            m_down = ImageUtil.CloseBitmap(m_down);
        }

        public Bitmap NormalPic
        {
            get { return GetPublicSBmp(m_normal); }
            set
            {
                // Stores a clone from ImageUtil.CloneBitmap instead of the caller's object, as the
                // other three setters also do.
                m_normal = ImageUtil.CloneBitmap(value);
            }
        }

        public Bitmap HiglightPic
        {
            get { return GetPublicSBmp(m_highlight); }
            set
            {
                m_highlight = ImageUtil.CloneBitmap(value);
            }
        }

        public Bitmap DownPic
        {
            get { return GetPublicSBmp(m_down); }
            set
            {
                m_down = ImageUtil.CloneBitmap(value);
            }
        }

        public Bitmap DisabledPic
        {
            get { return GetPublicSBmp(m_disabled); }
            set
            {
                m_disabled = ImageUtil.CloneBitmap(value);
            }
        }


        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            // Base values are loaded first; if the base load fails, false is returned before any
            // image is opened.
            if (!base.GetFromData(data))
                return false;

            try
            {
                m_normal = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_NORMAL));
                m_highlight = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_HIGHTLIGHT));
                m_disabled = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_DISABLED));
                m_down = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_DOWN));
            }
            catch (Exception e)
            {
                // An exception from any open makes the load return false, but images opened before
                // it stay assigned; for example, if the disabled open throws, normal and highlight
                // are already set.
                string message = e.Message;
                return false;
            }

            return true;
        }

        protected override CustomUIElement CloneElement()
        {
            CustomUIElementButton clonedData = (CustomUIElementButton)base.CloneElement();
            if (clonedData == null)
                return null;

            // Copies are stored rather than shared references, since each element's finalizer
            // closes its own bitmaps.
            clonedData.m_normal = ImageUtil.CloneBitmap(m_normal);
            clonedData.m_disabled = ImageUtil.CloneBitmap(m_disabled);
            clonedData.m_highlight = ImageUtil.CloneBitmap(m_highlight);
            clonedData.m_down = ImageUtil.CloneBitmap(m_down);
            return clonedData;
        }

        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            // Base keys are returned unchanged: this element adds only image files, and writes
            // them only when saveToFile is true.
            CfgFileData[] data = base.ElementSaveData(saveToFile);
            if (saveToFile)
            {
                SaveBitmap(m_normal, FilePath + GetFileName(STR_NORMAL));
                SaveBitmap(m_disabled, FilePath + GetFileName(STR_DISABLED));
                SaveBitmap(m_highlight, FilePath + GetFileName(STR_HIGHTLIGHT));
                SaveBitmap(m_down, FilePath + GetFileName(STR_DOWN));
            }

            return data;
        }

        internal override MemoryStream[] GetRawData()
        {
            // The stream array and the name array are paired by index, so their orders must match;
            // disabled is second in both here.
            MemoryStream[] data = new MemoryStream[] {
                StreamUtil.CreateIndependentStream(m_normal),
                StreamUtil.CreateIndependentStream(m_disabled),
                StreamUtil.CreateIndependentStream(m_highlight),
                StreamUtil.CreateIndependentStream(m_down)};
            string[] dataName = new string[] {
                STR_NORMAL, STR_DISABLED, STR_HIGHTLIGHT, STR_DOWN };
            return PackEmbededDataArr(data, dataName);
        }

        internal override void LoadRawData(List<MemoryStream> m_ImageList, List<string> m_ImageNameList)
        {
            // Each lookup key is FullPath plus the suffix GetRawData passes to PackEmbededDataArr,
            // so both methods must use the same suffix constants.
            m_normal = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_NORMAL);
            m_disabled = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_DISABLED);
            m_down = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_DOWN);
            m_highlight = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_HIGHTLIGHT);
        }
    }
}
