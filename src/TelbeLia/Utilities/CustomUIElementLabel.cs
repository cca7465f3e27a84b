/*
 * Gives a custom UI element a normal and a disabled image and routes them through the base class's
 * load, clone, save and embedded-data paths. Files are named FilePath plus GetFileName of a
 * suffix. Embedded streams are packed under the same suffixes and found again by FullPath plus
 * that suffix. The element keeps its own copies of both bitmaps and closes them in its finalizer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CustomUIElementLabel : CustomUIElementImageHolder
    {
        /// <summary>
        /// These suffixes tie each image's file name and embedded-stream name together; the writers
        /// and the readers both depend on them.
        /// </summary>
        protected static string STR_NORMAL = "\\normal";
        
        protected static string STR_DISABLED = "\\disabled";

        protected Bitmap m_normal;

        protected Bitmap m_disabled;

        public CustomUIElementLabel()
        {
        }

        ~CustomUIElementLabel()
        {
            m_normal = ImageUtil.CloseBitmap(m_normal);
            m_disabled = ImageUtil.CloseBitmap(m_disabled);
        }

        public Bitmap NormalPic
        {
            get { return GetPublicSBmp(m_normal); }
            set
            {
                m_normal = ImageUtil.CloneBitmap(value);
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

            // Base values are loaded first, and if that fails, no image is opened.
            if (!base.GetFromData(data))
                return false;

            try
            {
                m_normal = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_NORMAL));
                m_disabled = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_DISABLED));
            }
            catch (Exception e)
            {
                // Any open that throws makes the load return false; if the disabled open throws,
                // the normal image is already assigned.
                string message = e.Message;
                return false;
            }

            return true;
        }

        protected override CustomUIElement CloneElement()
        {
            CustomUIElementLabel clonedData = (CustomUIElementLabel)base.CloneElement();
            if (clonedData == null)
                return null;

            // Bitmaps are copied, not shared, because each element's finalizer closes its own.
            clonedData.m_normal = ImageUtil.CloneBitmap(m_normal);
            clonedData.m_disabled = ImageUtil.CloneBitmap(m_disabled);
            return clonedData;
        }

        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            CfgFileData[] data = base.ElementSaveData(saveToFile);
            if (saveToFile)
            {
                SaveBitmap(m_normal, FilePath + GetFileName(STR_NORMAL));
                SaveBitmap(m_disabled, FilePath + GetFileName(STR_DISABLED));
            }
            

            return data;
        }

        internal override MemoryStream[] GetRawData()
        {
            // Streams and names are paired by index, normal first and then disabled, matching the
            // lookups in LoadRawData.
            MemoryStream[] data = new MemoryStream[] {
                StreamUtil.CreateIndependentStream(m_normal),
                StreamUtil.CreateIndependentStream(m_disabled) };
            string[] dataName = new string[] { STR_NORMAL, STR_DISABLED };
            return PackEmbededDataArr(data, dataName);
        }

        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataNameList)
        {
            m_normal = OpenBitmap(m_DataList, m_DataNameList, FullPath + STR_NORMAL);
            m_disabled = OpenBitmap(m_DataList, m_DataNameList, FullPath + STR_DISABLED);
        }
    }
}
