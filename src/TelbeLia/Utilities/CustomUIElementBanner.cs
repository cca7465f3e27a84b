/*
 * Holds a banner's two text settings, a banner address and a link address, and carries them
 * through the base element's load, clone and save paths. GetFromData reads them from the parsed
 * config data, and ElementSaveData writes them back as two keys under the element's Name.
 * CloneElement copies them onto the base clone. No image data is embedded, so GetRawData returns
 * an empty array and LoadRawData does nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CustomUIElementBanner : CustomUIElement
    {
        internal static string STR_BANNER = "banner";
        internal static string STR_BANNER_LINK = "banner_link";

        protected string m_bannerUrl = string.Empty;
        protected string m_bannerLinkUrl = string.Empty;

        public CustomUIElementBanner()
        {

        }

        public string BannerUrl
        {
            get { return m_bannerUrl; }
            set { m_bannerUrl = value; }
        }

        public string BannerLinkUrl
        {
            get { return m_bannerLinkUrl; }
            set { m_bannerLinkUrl = value; }
        }


        protected override bool GetFromData(MultiCfgiListData data)
        {
            if (data == null)
                return false;

            // Exceptions from GetData are swallowed and true is still returned, so if the second
            // read throws, the first value read is kept.
            try
            {
                m_bannerUrl = data.GetData(STR_BANNER);
                m_bannerLinkUrl = data.GetData(STR_BANNER_LINK);
            }
            catch
            {
            }

            return true;
        }

        protected override CustomUIElement CloneElement()
        {
            CustomUIElementBanner clonedData = (CustomUIElementBanner)base.CloneElement();
            if (clonedData == null)
                return null;

            clonedData.m_bannerUrl = m_bannerUrl;
            clonedData.m_bannerLinkUrl = m_bannerLinkUrl;
            return clonedData;
        }

        protected override CfgFileData[] ElementSaveData(bool saveToFile)
        {
            return new CfgFileData[] {
                new CfgFileData(Name, STR_BANNER, m_bannerUrl),
                new CfgFileData(Name, STR_BANNER_LINK, m_bannerLinkUrl)};
        }

        internal override MemoryStream[] GetRawData()
        {
            return new MemoryStream[0];
        }

        internal override void LoadRawData(List<MemoryStream> m_DataList, List<string> m_DataName)
        {
        }
    }
}
