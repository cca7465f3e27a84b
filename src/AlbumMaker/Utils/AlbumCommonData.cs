/*
 * Holds per-album state shared by callers: album files, page data, order data, template set, album
 * type and the first middle page index. The album type is found lazily by matching the order's
 * PhysicalAlbumName against the configured physical albums. The cover name and picture path lists
 * are then built lazily from that type's covers. ClosePages releases the native memory held by
 * each page template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelbeLia.Objects;
using TelbeLia.Files;
using System.Windows.Forms;
using System.Drawing;
using TelbeLia;
using ObdeVan;
using System.IO;
using TelbeLia.Controls;

namespace AlbumMaker.Utils
{
    public class AlbumCommonData
    {
        #region Public properties

        public List<string> ExternalCoversNames
        {
            get
            {
                // Either getter fills both lists through InitCovers; they are built once and not
                // refreshed if AlbumTypeData changes later.
                if (m_ExternalCoverNames == null)
                    InitCovers();
                return m_ExternalCoverNames;
            }
        }

        public List<string> ExternalCoverPaths
        {
            get
            {
                if (m_ExternalCoverPaths == null)
                    InitCovers();
                return m_ExternalCoverPaths;
            }
        }

        private List<string> m_ExternalCoverNames = null;
        private List<string> m_ExternalCoverPaths = null;

        private void InitCovers()
        {
            m_ExternalCoverNames = new List<string>();
            m_ExternalCoverPaths = new List<string>();

            // With no matching album type both lists stay empty; otherwise they stay
            // index-aligned, with one name and one path per cover.
            if (AlbumTypeData.AlbumCovers !=null)
                for (int i = 0 ; i < AlbumTypeData.AlbumCovers.Count ; i++)
                {
                    AlbumCoverData coverdata = (AlbumCoverData)AlbumTypeData.AlbumCovers[i];
                    // The display name joins material and color, so "Leather" and "Black" give
                    // "Leather, Black".
                    m_ExternalCoverNames.Add(coverdata.Material + ", " + coverdata.Color);
                    if (string.IsNullOrEmpty(coverdata.PictureFileName))
                    {
                        // Covers without a picture use DefaultAlbum.jpg, resolved against the
                        // current working directory.
                        m_ExternalCoverPaths.Add(Path.GetFullPath("DefaultAlbum.jpg"));
                    }
                    else
                    {
                        // The path is AlbumFolder, then the album type name from the global
                        // configuration's album data rather than this object's AlbumTypeData, then
                        // the cover's file name.
                        string myexternalcoverpath = ObdeVan.ObdeVan.Config.CommonData.ConfigData.AlbumFolder;
                        myexternalcoverpath = Path.Combine(myexternalcoverpath, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name);
                        myexternalcoverpath = Path.Combine(myexternalcoverpath, coverdata.PictureFileName);

                        m_ExternalCoverPaths.Add(myexternalcoverpath);
                    }
                }

        }
        #endregion

        #region Public methods

        /// <summary>
        /// Asks each page template that holds native page memory to close its page; null entries
        /// and zero pointers are skipped.
        /// </summary>
        public void ClosePages()
        {
            if (PagesData != null)
            {
                for (int i = 0; i < PagesData.Count; i++)
                {
                    PageData pageData = (PageData)PagesData[i];
                    if (pageData != null && pageData.TemplateFileSingle != null)
                    {
                        TemplateFileSingle ts = pageData.TemplateFileSingle;
                        if (ts != null && ts.GL_PageMem != IntPtr.Zero && ts.GL_PageMem != null)
                        {
                            // close the page to free memory
                            bool bOk = ts.ClosePage();
                        }
                    }
                }
            }
        }
        #endregion

        #region Public properties

        public ArrayList PagesData
        {
            get { return m_albumPagesData; }
            set { m_albumPagesData = value; }
        }

        public ArrayList Files
        {
            get { return m_albumFiles; }
            set { m_albumFiles = value; }
        }

        public AlbumOrderData AlbumOrderData
        {
            get { return m_albumOrderData; }
            set { m_albumOrderData = value; }
        }

        public TemplateSetData TemplateSetData
        {
            get { return m_templateSetData; }
            set { m_templateSetData = value; }
        }

        public AlbumTypeData AlbumTypeData
        {
            get
            {
                if (m_AlbumTypeData == null)
                {
                    // m_albumOrderData must be set before the first read. The loop does not stop
                    // at a match, so the last matching entry wins, and a failed lookup leaves null
                    // and repeats on the next read.
                    string albumName = m_albumOrderData.PhysicalAlbumName;
                    for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.PhysAlbums.Count; i++)
                    {
                        TemplateFileAlbumType tftemp = (TemplateFileAlbumType)ObdeVan.ObdeVan.Config.CommonData.PhysAlbums[i];
                        if (albumName == tftemp.AlbumTypeData.Name)
                        {
                            m_AlbumTypeData = tftemp.AlbumTypeData;
                        }
                    }
                }
                return m_AlbumTypeData;
            }
            set { m_AlbumTypeData = value; }
        }

        public int FirstMiddlePage
        {
            get { return m_firstMiddlePage; }
            set { m_firstMiddlePage = value; }
        }

        #endregion

        // all AlbumsFiles
        public ArrayList m_albumFiles = new ArrayList();

        // Albumn order
		public AlbumOrderData m_albumOrderData = null;

		// files that contain pages data of album
		protected ArrayList m_albumPagesData = null;
		 //all temolate files that contain page data of album
		protected ArrayList m_templateSetPagesData = null;

        // template set
        protected TemplateSetData m_templateSetData = null;

        /// <summary>
        /// Starts at -1 until a caller assigns it.
        /// </summary>
        protected int m_firstMiddlePage = -1;

        protected AlbumTypeData m_AlbumTypeData = null;
    }
}
