/*
 * Holds an ordered list of banners, each with an image, a banner address, a link address and a
 * display duration, and carries that list through the base element's load, clone, save and
 * embedded-data paths. Config keys and image names carry a 1-based index, so the first banner uses
 * banner1, banner_link1, duration1 and the file suffix \picture1. AddBanner accepts only entries
 * that have an image, and the Banners property hands out clones of such entries. CloneElement and
 * ElementSaveData both work from Banners. ConvertToMultiBanner builds a one-entry list from a
 * single banner element and a picture element.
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
    public class CustomUIElementMultiBanner : CustomUIElementImageHolder
    {
        internal static string STR_BANNER = "banner";
        internal static string STR_BANNER_LINK = "banner_link";
        internal static string STR_DURATION = "duration";

        /// <summary>
        /// This is the per-banner image suffix, with an index appended, for example \picture3 for
        /// the third banner.
        /// </summary>
        protected string STR_PICTURE = "\\picture";

        /// <summary>
        /// One banner entry. Its setters turn null strings into empty ones and clamp the duration,
        /// and the constructor goes through those setters.
        /// </summary>
        public class BannerData
        {
            public const int MinBannerDuration = 1;     //1 second
            public const int MaxBannerDuration = 3600;  //1 hour

            private Bitmap m_BannerPicture = null;
            private string m_BannerUrl = string.Empty;
            private string m_BannerLinkUrl = string.Empty;
            private int m_BannerDuration = BannerData.MinBannerDuration;

            /// <summary>
            /// An entry counts only when it has a picture; AddBanner, Banners and NumOfValidBanners
            /// all filter on this.
            /// </summary>
            public bool IsValid
            {
                get { return m_BannerPicture != null; }
            }

            public Bitmap BannerPicture
            {
                get { return m_BannerPicture; }
                set { m_BannerPicture = value; }
            }

            public string BannerUrl
            {
                get { return m_BannerUrl; }
                set 
                {
                    if (value == null)
                        value = string.Empty;

                    m_BannerUrl = value; 
                }
            }

            public string BannerLinkUrl
            {
                get { return m_BannerLinkUrl; }
                set 
                {
                    if (value == null)
                        value = string.Empty;

                    m_BannerLinkUrl = value; 
                }
            }

            public int BannerDuration
            {
                get { return m_BannerDuration; }
                set
                {
                    // Clamps the duration to 1..3600, so 0 becomes 1 and 5000 becomes 3600.
                    if (value < MinBannerDuration)
                        value = MinBannerDuration;
                    else if (value > MaxBannerDuration)
                        value = MaxBannerDuration;

                    m_BannerDuration = value; 
                }
            }

            public BannerData() : base() { }

            public BannerData(Bitmap bannerPicture, string bannerUrl, string bannerLinkUrl, int duration)
            {
                BannerPicture = bannerPicture;
                BannerUrl = bannerUrl;
                BannerLinkUrl = bannerLinkUrl;
                BannerDuration = duration;
            }

            public BannerData Clone()
            {
                BannerData cloneData = new BannerData();
                // The clone holds a copy from ImageUtil.CloneBitmap rather than this entry's
                // bitmap object.
                cloneData.BannerPicture = ImageUtil.CloneBitmap(BannerPicture);
                cloneData.BannerUrl = BannerUrl;
                cloneData.BannerLinkUrl = BannerLinkUrl;
                cloneData.BannerDuration = BannerDuration;
                return cloneData;
            }
        }

        protected List<BannerData> m_BannerDataList = new List<BannerData>();

        public CustomUIElementMultiBanner()
        {
        }

        ~CustomUIElementMultiBanner()
        {
            // Closes every entry's picture, as ClearBanners does, because the list holds these
            // bitmaps.
            for (int i = 0; i < m_BannerDataList.Count; i++)
            {
                m_BannerDataList[i].BannerPicture = ImageUtil.CloseBitmap(m_BannerDataList[i].BannerPicture);
            }
        }


        /// <summary>
        /// Returns clones of only the valid entries, in list order, so callers cannot change the
        /// stored entries; an invalid entry in the middle shifts the later ones down by one
        /// position.
        /// </summary>
        public BannerData[] Banners
        {
            get 
            {
                List<BannerData> bannerDataList = new List<BannerData>();
                for (int i = 0; i < m_BannerDataList.Count; i++)
                {
                    if (m_BannerDataList[i].IsValid)
                        bannerDataList.Add(m_BannerDataList[i].Clone());
                }

                return bannerDataList.ToArray();
            }
        }

        public static int MaxNumOfBanners
        {
            // ElementSaveData uses this as the last index of the picture files it deletes.
            get { return 20; }
        }

        public int NumOfValidBanners
        {
            get
            {
                int count = 0;
                for (int i = 0; i < m_BannerDataList.Count; i++)
                {
                    if (m_BannerDataList[i].IsValid)
                        count++;
                }

                return count;
            }
        }

        public int NumOfBanners
        {
            get { return m_BannerDataList.Count; }
        }

        public int TotalDuration
        {
            get
            {
                // Sums the durations of all entries, including those without a picture; durations
                // of 10, 5 and 30 give 45.
                int total = 0;
                for (int i = 0; i < m_BannerDataList.Count; i++)
                {
                    total += m_BannerDataList[i].BannerDuration;
                }
                return total;
            }
        }

        public static CustomUIElementMultiBanner ConvertToMultiBanner(CustomUIElementBanner banner,
                                                                      CustomUIElementPicture picture)                                                                     
        {
            if (banner == null)
                return null;

            // This fallback name is used when the banner has no base path parts; otherwise the
            // last part becomes the name.
            string newName = "MultiBanner";
            if (banner.BasePathArr.Length != 0)
                newName = banner.BasePathArr[banner.BasePathArr.Length - 1];

            return ConvertToMultiBanner(banner, picture, newName);
            
        }

        public static CustomUIElementMultiBanner ConvertToMultiBanner(CustomUIElementBanner banner,
                                                                      CustomUIElementPicture picture,
                                                                      string newName)
        {
            // Both inputs are required here; the shorter overload checks only banner and passes
            // picture on, so a null picture also gives null.
            if (banner == null || picture == null)
                return null;

            CustomUIElementMultiBanner rslt = new CustomUIElementMultiBanner();
            rslt.BasePath = banner.BasePath;
            // The base path comes from the banner, then the picture copies its base values onto
            // the result. Name and Text are set afterwards, so they come from newName and the
            // banner.
            picture.CopyBaseValuesTo(rslt);

            rslt.Name = newName;
            rslt.Text = banner.Text;

            // Adds one banner lasting 10 seconds; if picture.Picture is null, the entry is not
            // valid, AddBanner drops it and the result has no banners.
            rslt.AddBanner(picture.Picture,
                           banner.BannerUrl,
                           banner.BannerLinkUrl,
                           10);

            return rslt;
        }

        public void ClearBanners()
        {
            for (int i = 0; i < m_BannerDataList.Count; i++)
            {
                m_BannerDataList[i].BannerPicture = ImageUtil.CloseBitmap(m_BannerDataList[i].BannerPicture);
            }

            m_BannerDataList.Clear();
        }

        public void AddBanner(Bitmap bannerPicture,
                              string bannerUrl,
                              string bannerLinkUrl,
                              int duration)
        {
            this.AddBanner(new BannerData(bannerPicture,
                                          bannerUrl,
                                          bannerLinkUrl,
                                          duration));
        }

        public void AddBanner(BannerData bannerData)
        {
            if (bannerData == null)
                return;

            // Entries without a picture are dropped without notice, so this path adds only valid
            // banners.
            if (!bannerData.IsValid)
                return;

            m_BannerDataList.Add(bannerData);
        }

        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            if (!base.GetFromData(data))
                return false;

            // Reads banners by index, starting at 1, until the first index whose duration does not
            // parse or whose reads throw. For example, with duration1 and duration2 present and
            // duration3 absent, two banners are read. New entries are appended to the existing
            // list.
            bool readEnded = false;
            int i = 1;
            while (!readEnded)
            {
                try
                {
                    // The picture is opened before the duration check, and the entry is added with
                    // whatever SafeOpenBitmap returned; BannerData then clamps the duration.
                    Bitmap bannerPicture = ImageUtil.SafeOpenBitmap(FilePath + GetFileName(STR_PICTURE + i));

                    int duration = 0;
                    string read = data.GetData(STR_DURATION + i.ToString());
                    if (!OsUtils.TryParse(read, out duration))
                    {
                        readEnded = true;
                        continue;
                    }
                    
                    string bannerUrl = data.GetData(STR_BANNER + i.ToString());
                    string bannerLinkUrl = data.GetData(STR_BANNER_LINK + i.ToString());

                    m_BannerDataList.Add(new BannerData(bannerPicture, bannerUrl, bannerLinkUrl, duration));
                    i++;
                }
                catch
                {
                    readEnded = true;
                }
            }

            // Returns true whenever base loading succeeded, even if no banner was read.
            return true;
        }

        protected override CustomUIElement CloneElement()
        {
            CustomUIElementMultiBanner clonedData = (CustomUIElementMultiBanner)base.CloneElement();
            if (clonedData == null)
                return null;

            // Works from Banners, which already returns clones of valid entries, so the clone
            // receives its own entry objects.
            foreach (BannerData data in this.Banners)
            {
                clonedData.AddBanner(data);
            }

            return clonedData;
        }

        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            List<CfgFileData> commands = new List<CfgFileData>(base.ElementSaveData(saveToFile));

            if (saveToFile)
            {
                // Picture files for indexes 1 through MaxNumOfBanners are deleted first, so files
                // from a longer earlier list do not remain past the new count; a failed delete is
                // ignored.
                FileSupport.ResolveWorkingDir();
                for (int i = 1; i <= MaxNumOfBanners; i++)
                {
                    string fileName = FilePath + GetFileName(STR_PICTURE + i.ToString());
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (Exception e)
                        {
                            string message = e.Message;
                        }
                    }
                }
            }

            // Valid banners are renumbered from 1 in list order; for example, entries [valid,
            // invalid, valid] are saved as indexes 1 and 2, with matching keys and picture files.
            BannerData[] bannerList = Banners;
            for (int i = 0; i < bannerList.Length; i++)
            {
                commands.Add(new CfgFileData(Name, STR_BANNER + (i+1).ToString(), bannerList[i].BannerUrl));
                commands.Add(new CfgFileData(Name, STR_BANNER_LINK + (i + 1).ToString(), bannerList[i].BannerLinkUrl));
                commands.Add(new CfgFileData(Name, STR_DURATION + (i+1).ToString(), bannerList[i].BannerDuration.ToString()));

                if (saveToFile)
                {
                    SaveBitmap(bannerList[i].BannerPicture, FilePath + GetFileName(STR_PICTURE + (i + 1).ToString()));
                }
            }

            return commands.ToArray();
        }

        internal override MemoryStream[] GetRawData()
        {
            List<MemoryStream> data = new List<MemoryStream>();
            List<string> dataName = new List<string>();
            // Names follow list position over all entries, the same numbering LoadRawData uses, so
            // the two methods must stay aligned.
            for (int i = 0; i < m_BannerDataList.Count; i++)
            {
                data.Add(StreamUtil.CreateIndependentStream(m_BannerDataList[i].BannerPicture));
                dataName.Add(STR_PICTURE + (i + 1).ToString());
            }

            return PackEmbededDataArr(data.ToArray(), dataName.ToArray());
        }

        internal override void LoadRawData(List<MemoryStream> m_ImageList, List<string> m_ImageNameList)
        {
            // Assigns pictures only to entries already in the list, looking up a stream for each
            // by its index, starting at 1.
            for (int i = 0; i < m_BannerDataList.Count; i++)
            {
                m_BannerDataList[i].BannerPicture = OpenBitmap(m_ImageList, m_ImageNameList, FullPath + STR_PICTURE + (i + 1).ToString());
            }
        }
    }
}
