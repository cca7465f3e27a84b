/*
 * Upgrades an album order's page types to a newer file layout. Convert first resets every page to
 * Middle. If an albums folder is known, it then reads the album template named by CoverName and
 * marks the cover and inside-cover pages according to the template's binding method and its
 * editable flags. The order data is changed in place. Its FileVersion is raised to 552 when no
 * folder is given or once the template has been read.
 */
using System;
using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Files;

namespace TelbeLia.Support
{
    public class FileConversionUtils
    {
        protected AlbumOrderData m_albumOrderData = null;
        protected string m_albumsFolder = "";

        public FileConversionUtils(AlbumOrderData orderData, string albumsFolder)
        {
            m_albumOrderData = orderData;
            m_albumsFolder = albumsFolder;
        }

        public bool Convert(int version)
        {
            // Orders already at or above the requested version are left untouched and are reported
            // as converted.
            if (version <= m_albumOrderData.FileVersion) return true;

            //first set all pages to middle
            for (int i = 0; i < m_albumOrderData.Pages.Count; i++)
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[i];
                page.PageType = AlbumPageType.Middle;
            }




            //Do not find template
            if (m_albumsFolder == "")
            {
                m_albumOrderData.FileVersion = 552;
                return true;
            }

            TemplateFileAlbumType template = new TemplateFileAlbumType(m_albumsFolder);
            // On a failed read the method returns false with the pages already reset to Middle and
            // FileVersion unchanged.
            if (!template.ReadPhysicalAlbum(m_albumOrderData.CoverName))
            {
                return false;
            }
            m_albumOrderData.FileVersion = 552;

            if (template.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
            {
                // With neither cover flag set, all pages keep the Middle type assigned above.
                if (!template.AlbumTypeData.EditableInsideCover && !template.AlbumTypeData.EditableCover) return true;
                int ii = 0;
                // Example with 10 pages and both flags set: pages 0 and 9 become SpreadCover, and
                // ii = 1 moves the inside-cover marks to pages 1 and 8. These indexes need a
                // non-empty page list.
                if (template.AlbumTypeData.EditableCover)
                {
                    ii = 1;
                    AlbumOrderData.AlbumPage pageFirst = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[0];
                    AlbumOrderData.AlbumPage pageLast = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[m_albumOrderData.Pages.Count - 1];

                    pageFirst.PageType = AlbumPageType.SpreadCover;
                    pageLast.PageType = AlbumPageType.SpreadCover;
                }
                if (template.AlbumTypeData.EditableInsideCover)
                {
                    AlbumOrderData.AlbumPage pageFirst = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[ii];
                    AlbumOrderData.AlbumPage pageLast = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[m_albumOrderData.Pages.Count - 1 - ii];
                    
                    pageFirst.PageType = AlbumPageType.FirstPageBack;
                    pageLast.PageType = AlbumPageType.LastPageBack;
                }
            }

            // A binding method other than SinglePage or Spread leaves every page Middle.
            if (template.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
            {
                if (!template.AlbumTypeData.EditableInsideCover && !template.AlbumTypeData.EditableCover) return true;
                int ii = 0;
                if (template.AlbumTypeData.EditableCover)
                {
                    ii = 1;
                    AlbumOrderData.AlbumPage pageFirst = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[0];
                    pageFirst.PageType = AlbumPageType.SpreadCover;
                }
                // For spreads only the first page takes the cover mark, and the last index is not
                // shifted by ii. With 10 pages and both flags set, page 0 is SpreadCover, page 1
                // SpreadFirst and page 9 SpreadLast.
                if (template.AlbumTypeData.EditableInsideCover)
                {
                    AlbumOrderData.AlbumPage pageFirst = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[ii];
                    AlbumOrderData.AlbumPage pageLast = (AlbumOrderData.AlbumPage)m_albumOrderData.Pages[m_albumOrderData.Pages.Count - 1];
                    pageFirst.PageType = AlbumPageType.SpreadFirst;
                    pageLast.PageType = AlbumPageType.SpreadLast;
                }
            }

            return true;
        }

    }


}
