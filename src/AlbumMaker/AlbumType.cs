/*
 * Scans an album-types folder and, for each subfolder whose album-type file and referenced
 * template set both read successfully, builds an AlbumType holding the parsed data, a key made by
 * the caller and two related folder paths. Subfolders that fail either read are skipped without
 * error, so the result can be an empty array.
 */
namespace AlbumMaker
{
    using TelbeLia.Files;
    using System.Collections.Generic;
    using System.IO;

    public class AlbumType
    {
        private string m_albumTypeFolder = string.Empty;
        private string m_albumTemplateFolder = string.Empty;
        private object m_key;
        private TelbeLia.Files.TemplateFileAlbumType m_templateFileAlbumType;
        private TelbeLia.Files.FileTemplateSet m_fileTemplateSet;

        public AlbumType(object key, TelbeLia.Files.TemplateFileAlbumType templateFileAlbumType, TelbeLia.Files.FileTemplateSet fileTemplateSet, string albumTypeFolder, string albumTemplateFolder)
        {
            this.m_key = key;
            this.m_templateFileAlbumType = templateFileAlbumType;
            this.m_fileTemplateSet = fileTemplateSet;
            this.m_albumTypeFolder = albumTypeFolder;
            this.m_albumTemplateFolder = albumTemplateFolder;
        }

        /// <summary>
        /// Returns the loaded album types in the order Directory.GetDirectories lists the
        /// subfolders; a missing albumTypesFolder surfaces as the exception thrown by that call.
        /// </summary>
        public static AlbumType[] CollectAlbumTypes(string albumTypesFolder, string templateSetsFolder, CreateAlbumTypeKey createAlbumTypeKey)
        {
            List<AlbumType> list = null;
            list = GetAlbumTypes(albumTypesFolder, templateSetsFolder, createAlbumTypeKey);
            return list.ToArray();
        }

        private static List<AlbumType> GetAlbumTypes(string albumTypesFolder, string templateSetsFolder, CreateAlbumTypeKey createAlbumTypeKey)
        {
            List<AlbumType> list = new List<AlbumType>();
            string[] directories = Directory.GetDirectories(albumTypesFolder);
            for (int i = 0; i < directories.Length; i++)
            {
                string path = directories[i];
                string fileName = Path.GetFileName(path);
                // The reader gets the root folder here and the subfolder name in
                // ReadPhysicalAlbum; a fresh reader per subfolder keeps each AlbumType's data
                // separate.
                TemplateFileAlbumType templateFileAlbumType = new TemplateFileAlbumType(albumTypesFolder);
                if (templateFileAlbumType.ReadPhysicalAlbum(fileName))
                {
                    FileTemplateSet fileTemplateSet = new FileTemplateSet();
                    // The template set is located by the name stored in the album-type data, not
                    // by the subfolder name.
                    if (fileTemplateSet.ReadTemplateSet(templateSetsFolder, templateFileAlbumType.AlbumTypeData.TemplateSetName))
                    {
                        // The key is made only after both reads succeed, so the caller can derive
                        // it from the loaded data.
                        object key = createAlbumTypeKey(templateFileAlbumType, fileTemplateSet);
                        string albumTypeFolder = System.IO.Path.Combine(albumTypesFolder, fileName);
                        // Built from the subfolder name under templateSetsFolder, not from
                        // TemplateSetName.
                        string albumTemplateFolder = System.IO.Path.Combine(templateSetsFolder, fileName);
                        AlbumType type = new AlbumType(key, templateFileAlbumType, fileTemplateSet, albumTypeFolder, albumTemplateFolder);
                        list.Add(type);
                    }
                }
            }
            return list;
        }

        public object Key
        {
            get
            {
                return this.m_key;
            }
        }

        public TelbeLia.Files.TemplateFileAlbumType TemplateFileAlbumType
        {
            get
            {
                return this.m_templateFileAlbumType;
            }
        }

        /// <summary>
        /// Returns the template set name from the album-type data, not the subfolder name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_templateFileAlbumType.AlbumTypeData.TemplateSetName;
            }
        }

        public TelbeLia.Files.FileTemplateSet FileTemplateSet
        {
            get
            {
                return this.m_fileTemplateSet;
            }
        }

        public string AlbumTypeFolder
        {
            get
            {
                return this.m_albumTypeFolder;
            }
        }

        public string AlbumTemplateFolder
        {
            get
            {
                return this.m_albumTemplateFolder;
            }
        }

        /// <summary>
        /// Supplied by the caller to make the Key for each album type from its loaded type and
        /// template set.
        /// </summary>
        public delegate object CreateAlbumTypeKey(TemplateFileAlbumType templateFileAlbumType, FileTemplateSet fileTemplateSet);
    }
}
