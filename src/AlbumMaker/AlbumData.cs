/*
 * Builds an in-memory index of an album order. For each page it finds the page's template package
 * on disk, reads it, and groups the pictures that template refers to by file name. The AlbumData
 * constructor calls CollectAlbumData, which fills a page dictionary keyed by the order's page
 * objects. For each template that reads successfully, it also calls PictureData.CollectPictures,
 * which appends to one picture dictionary shared by all pages. A single picture name can therefore
 * map to several uses across pages and layers.
 */
using System;
using System.Collections.Generic;

using TelbeLia;
using Files = TelbeLia.Files;
using Objects = TelbeLia.Objects;

namespace AlbumMaker
{
    /// <summary>
    /// Per-page record; Name is always set by CollectAlbumData, while Path and File stay null when
    /// the page's template file is absent or fails to read.
    /// </summary>
    public class AlbumPageData
    {
        private string m_name;
        private string m_path;
        private Files.TemplateFileSingle m_file;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public Files.TemplateFileSingle File
        {
            get { return m_file; }
            set { m_file = value; }
        }
    }

    /// <summary>
    /// One use of a picture by a template; Picture is null for a single-picture background and
    /// holds the element instance for multi-item backgrounds and foreground elements.
    /// </summary>
    public class PictureData
    {
        private PictureAttributes m_attributes;
        private Files.PicInstance m_picture;
        private Files.TemplateFileSingle m_file;
        private Objects.AlbumOrderData.AlbumPage m_page;


        public PictureAttributes Attributes
        {
            get { return m_attributes; }
            set { m_attributes = value; }
        }

        public Files.PicInstance Picture
        {
            get { return m_picture; }
            set { m_picture = value; }
        }

        public Files.TemplateFileSingle File
        {
            get { return m_file; }
            set { m_file = value; }
        }

        public Objects.AlbumOrderData.AlbumPage Page
        {
            get { return m_page; }
            set { m_page = value; }
        }

        /// <summary>
        /// Appends to albumPictures in place and returns that same dictionary. Background names are
        /// cut to their file name and kept only if that file exists under picturesFolder;
        /// foreground names are used as stored and are not checked on disk. Several uses of one
        /// name share a list, e.g. "a.jpg" as background on page 1 and foreground on page 2 gives
        /// one key with two entries.
        /// </summary>
        public static Dictionary<string, List<PictureData>> CollectPictures(
            Dictionary<string, List<PictureData>> albumPictures,
            string picturesFolder,
            Files.TemplateFileSingle file,
            Objects.AlbumOrderData.AlbumPage page)
        {
            string name;
            string path;
            PictureData pd;
            
            // Single-picture background: the picture is known only by the path in BgPicture, so no
            // PicInstance is recorded.
            if (file.BgElement.Type == Files.BgFileElement.BgType.Picture)
            {
                name = System.IO.Path.GetFileName(file.BgElement.BgPicture);
                path = System.IO.Path.Combine(picturesFolder, name);
                if (System.IO.File.Exists(path))
                {
                    pd = new PictureData();
                    pd.Attributes = PictureAttributes.Background;
                    pd.Picture = null;
                    pd.File = file;
                    pd.Page = page;
                    if (!albumPictures.ContainsKey(name))
                        albumPictures.Add(name, new List<PictureData>());
                    albumPictures[name].Add(pd);
                }
            }
            else if (file.BgElement.Type == Files.BgFileElement.BgType.Multiple)
            {
                Files.PicInstance pic;
                // Only items whose Template is a PicInstance with a non-empty file name
                // contribute; other item kinds and null templates are skipped.
                foreach (Files.BgFileElement.MultipleBgItem bgItem in file.BgElement.Items)
                {
                    if (bgItem.Template != null)
                        if (bgItem.Template is Files.PicInstance)
                        {
                            pic = bgItem.Template as Files.PicInstance;
                            if (!String.IsNullOrEmpty(pic.FileName))
                            {
                                name = System.IO.Path.GetFileName(pic.FileName);
                                path = System.IO.Path.Combine(picturesFolder, name);
                                if (System.IO.File.Exists(path))
                                {
                                    pd = new PictureData();
                                    pd.Attributes = PictureAttributes.Background;
                                    pd.Picture = pic;
                                    pd.File = file;
                                    pd.Page = page;
                                    if (!albumPictures.ContainsKey(name))
                                        albumPictures.Add(name, new List<PictureData>());
                                    albumPictures[name].Add(pd);
                                }
                            }
                        }
                }
            }

            Files.PicInstance picture;
            // Foreground pass runs for every template, whatever its background type.
            foreach (Files.TmplFileElement elem in file.Elements)
                if (elem is Files.PicInstance)
                {
                    picture = elem as Files.PicInstance;
                    // Elements named "NonPrintableArea.jpg", compared case-insensitively with the
                    // invariant culture, are left out along with empty names.
                    if (!String.IsNullOrEmpty(picture.FileName) && String.Compare(picture.FileName, "NonPrintableArea.jpg", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    {
                        // Unlike the background branches, the full stored FileName is the key
                        // rather than Path.GetFileName of it, so a name carrying a directory part
                        // yields its own key.
                        name = picture.FileName;
                        pd = new PictureData();
                        pd.Attributes = PictureAttributes.Foreground;
                        pd.Picture = picture;
                        pd.File = file;
                        pd.Page = page;
                        if (!albumPictures.ContainsKey(name))
                            albumPictures.Add(name, new List<PictureData>());
                        albumPictures[name].Add(pd);
                    }
                }
            return albumPictures;
        }
    }

    public class AlbumData
    {
        private Objects.AlbumOrderData m_albumOrderData = null;
        private string m_albumFolder = string.Empty;
        private string m_albumPicturesFolder = string.Empty;
        private Dictionary<Objects.AlbumOrderData.AlbumPage, AlbumPageData> m_albumPages = null;
        public Dictionary<string /* pictureName */, List<PictureData>> m_albumPictures = null;

        public Objects.AlbumOrderData AlbumOrderData
        {
            get { return m_albumOrderData; }
        }

        public string AlbumFolder
        {
            get { return m_albumFolder; }
        }

        public string AlbumPicturesFolder
        {
            get { return m_albumPicturesFolder; }
        }

        public Dictionary<Objects.AlbumOrderData.AlbumPage, AlbumPageData> AlbumPages
        {
            get { return m_albumPages; }
        }

        public Dictionary<string, List<PictureData>> AlbumPictures
        {
            get { return m_albumPictures; }
        }

        public AlbumData(Objects.AlbumOrderData albumOrderData, string albumsFolder)
        {
            // The field assignments inside the argument list run before the call, so the
            // dictionaries filled are the instance's own and the two folder fields are written
            // through the ref parameters.
            CollectAlbumData(m_albumOrderData = albumOrderData, albumsFolder, ref m_albumFolder,
                ref m_albumPicturesFolder, m_albumPages = new Dictionary<Objects.AlbumOrderData.AlbumPage, AlbumPageData>(),
                m_albumPictures = new Dictionary<string, List<PictureData>>());
        }

        /// <summary>
        /// Static so callers can fill their own dictionaries. Layout used: albumsFolder/&lt;order
        /// number&gt;/&lt;page name&gt;/&lt;page name with .pck extension&gt;, with pictures under
        /// albumsFolder/&lt;order number&gt;/Pictures. For albumsFolder "C:\Albums", number "1001"
        /// and page "p1", the template path is "C:\Albums\1001\p1\p1.pck".
        /// </summary>
        public static void CollectAlbumData(Objects.AlbumOrderData albumOrderData, string albumsFolder,
            ref string albumFolder, ref string albumPicturesFolder,
            Dictionary<Objects.AlbumOrderData.AlbumPage, AlbumPageData> albumPages,
            Dictionary<string, List<PictureData>> albumPictures)
        {
            albumFolder = System.IO.Path.Combine(albumsFolder, albumOrderData.OrderData.Number);
            albumPicturesFolder = System.IO.Path.Combine(albumFolder, "Pictures");
            AlbumPageData apd = null;
            string pageName = string.Empty;
            string template = string.Empty;
            string pageFolder = string.Empty;
            string templatePath = string.Empty;
            Files.TemplateFileSingle file = null;
            foreach (Objects.AlbumOrderData.AlbumPage page in albumOrderData.Pages)
            {
                apd = new AlbumPageData();
                pageName = page.Name;
                // ChangeExtension replaces an existing extension, so page "p1.tpl" looks for
                // "p1.pck" inside folder "p1.tpl".
                template = System.IO.Path.ChangeExtension(pageName, ".pck");
                pageFolder = System.IO.Path.Combine(albumFolder, pageName);
                templatePath = System.IO.Path.Combine(pageFolder, template);
                if (System.IO.File.Exists(templatePath))
                {
                    file = new Files.TemplateFileSingle();
                    // Path, File and picture collection happen only after a successful read; a
                    // failed read leaves the page entry with just its Name.
                    if (file.ReadTemplate(templatePath))
                    {
                        apd.Path = templatePath;
                        apd.File = file;
                        PictureData.CollectPictures(albumPictures, albumPicturesFolder, file, page);
                    }
                }
                apd.Name = pageName;
                // Every page gets an entry, even without a template; Dictionary.Add throws if the
                // same page object appears twice in Pages.
                albumPages.Add(page, apd);
            }
        }
    }
}
