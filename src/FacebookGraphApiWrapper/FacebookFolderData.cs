/*
 * Defines in-memory models for photo data taken from Facebook responses. FacebookPictureData holds
 * one picture's name, URLs, size and raw JSON. FacebookFolderData holds a folder's metadata, its
 * pictures and its subfolders. Each folder registers itself by id in a static dictionary when
 * constructed, so other code can look folders up later. The two WhereInit flags let callers record
 * that a list has been loaded; nothing here sets or reads them. ValidateObject and its two
 * wrappers test an untyped object for being a folder of a given kind.
 */
using System;
using System.Collections.Generic;
using Facebook;
using System.Drawing;

namespace FacebookGraphApiWrapper
{
    public class FacebookPictureData
    {
        private string m_Name = string.Empty;
        private string m_Url = string.Empty;
        private string m_Thumbnail = string.Empty;
        private Size m_Size = Size.Empty;
        private string m_Id = string.Empty;
        /// <summary>
        /// Raw JSON for the picture, null until a caller assigns it.
        /// </summary>
        private JsonObject m_PictureData = null;

        public string Name { get { return m_Name; } set { m_Name = value; } }

        public string Url
        {
            get
            {
                return m_Url;
            }
            set
            {
                m_Url = value;
            }
        }

        public string Thumbnail
        {
            get
            {
                return m_Thumbnail;
            }
            set
            {
                m_Thumbnail = value;
            }
        }

        public Size Size
        {
            get
            {
                return m_Size;
            }
            set
            {
                m_Size = value;
            }
        }

        /// <summary>
        /// Read-only; fixed by the constructor.
        /// </summary>
        public string Id { get { return m_Id; } }

        public JsonObject PictureData
        {
            get
            {
                return m_PictureData;
            }
            set
            {
                m_PictureData = value;
            }
        }        

        public FacebookPictureData(string id)
        {
            m_Id = id;
        }
    }

    public class FacebookFolderData
    {
        private string m_Name = string.Empty;
        private string m_Id = string.Empty;
        private string m_ThumbnailUrl = string.Empty;
        private List<FacebookPictureData> m_Pictures = new List<FacebookPictureData>();
        private bool m_PicturesWhereInit = false;
        /// <summary>
        /// Starts as an empty ResponceData whose Data is null, so FolderData.ResponceIsValid reads
        /// false until data is assigned.
        /// </summary>
        private ResponceData m_FolderData = new ResponceData();
        private List<FacebookFolderData> m_SubFolders = new List<FacebookFolderData>();
        private bool m_SubfoldersWhereInit = false;
        /// <summary>
        /// Unknown until set, so a new folder fails both IsAlbumFolder and IsUserFolder.
        /// </summary>
        private FacebookFolderType m_FolderType = FacebookFolderType.Unknown;

        public FacebookFolderData(string id)
        {
            m_Id = id;
            // The indexer assignment means a later folder with the same id replaces the earlier
            // one in Folders. Entries are never removed here, so the registry keeps every folder
            // for the life of the process.
            m_Folders[id] = this;
        }

        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Id { get { return m_Id; } }

        public string ThumbnailUrl { get { return m_ThumbnailUrl; } set { m_ThumbnailUrl = value; } }

        public List<FacebookPictureData> Pictures
        {
            get
            {
                return m_Pictures;
            }
            set
            {
                m_Pictures = value;
            }
        }

        public bool PicturesWhereInit
        {
            get
            {
                return m_PicturesWhereInit;
            }
            set
            {
                m_PicturesWhereInit = value;
            }
        }

        public ResponceData FolderData
        {
            get
            {
                return m_FolderData;
            }
            set
            {
                m_FolderData = value;
            }
        }

        public List<FacebookFolderData> SubFolders
        {
            get
            {
                return m_SubFolders;
            }
            set
            {
                m_SubFolders = value;
            }
        }

        public bool SubFoldersWhereInit
        {
            get
            {
                return m_SubfoldersWhereInit;
            }
            set
            {
                m_SubfoldersWhereInit = value;
            }
        }

        public FacebookFolderType FolderType { get { return m_FolderType; } set { m_FolderType = value; } }
        
        /// <summary>
        /// Shared by all instances, sorted by id with the default string comparer, and used without
        /// locking.
        /// </summary>
        private static SortedDictionary<string, FacebookFolderData> m_Folders = new SortedDictionary<string, FacebookFolderData>();
        public static SortedDictionary<string, FacebookFolderData> Folders
        {
            get
            {
                return m_Folders;
            }
        }

        public static bool ValidateObject(object folder, FacebookFolderType desiredType)
        {
            if (folder == null)
                return false;
            if (!(folder is FacebookFolderData))
                return false;
            // Example: a folder whose FolderType is Album, passed with desiredType User, returns
            // false here. Null and non-folder objects return false earlier, before any cast.
            if (!((FacebookFolderData)folder).FolderType.Equals(desiredType))
                return false;
            return true;
        }

        public static bool IsAlbumFolder(object folder)
        {
            return ValidateObject(folder, FacebookFolderType.Album);
        }

        public static bool IsUserFolder(object folder)
        {
            return ValidateObject(folder, FacebookFolderType.User);
        }
    }
}
