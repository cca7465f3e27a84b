/*
 * Wraps two PhotoShare client objects behind one API, a first-generation client in m_photoShare
 * and a second-generation client in m_photoShare_V2, and exposes login plus folder and image
 * listing. PhotoShare_Init logs in and sets m_photoShare_init, which the V2 listing branches and
 * the V1 folder calls require; without it they return empty lists. The V1 listing methods return
 * first-generation objects, which the V2-returning overloads convert with FromV1, dropping entries
 * that convert to null. The constructor leaves m_photoShare null, so unless that field is assigned
 * later the V2 client serves every call. Exceptions are passed to GeneralUtils.OnException and are
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlbumMaker.Utils;

// These source folder reference was added to prevent EZ builder from compiling them
// [EXTLINK]../ObdeVan/source/PhotoShareSDK/PhotoShareUserSideSDK.cs[/EXTLINK]
// [EXTLINK]../ObdeVan/source/PhotoShareSDK/PhotoShare_UserSide.cs[/EXTLINK]

namespace AlbumMaker
{
    public class UserSideSDK
    {
        #region Public Properties

        /// <summary>
        /// Writable from outside, so a caller can mark the session as logged in without calling
        /// PhotoShare_Init. Once it is true, PhotoShare_Init skips the login and the listing
        /// methods query the client.
        /// </summary>
        public bool PhotoShareInit 
        { 
            get 
            { 
                return m_photoShare_init; 
            } 
            set 
            { 
                m_photoShare_init = value; 
            } 
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Login flag shared by all methods. It stays false until a login succeeds or
        /// PhotoShareInit is set, and it is reset to false when a login throws.
        /// </summary>
        private bool m_photoShare_init = false;
        /// <summary>
        /// First-generation client. When it is non-null, the listing methods use it ahead of the V2
        /// client, while login tries the V2 client first.
        /// </summary>
        protected PhotoShareSDK.PhotoShare_UserSide m_photoShare = null;
        /// <summary>
        /// Second-generation client. Its listing calls return raw dictionaries, which are wrapped
        /// into PhotoShare_Folder_V2 and PhotoShare_Image_V2 objects.
        /// </summary>
        protected PhotoShareSDK.PhotoShare_UserSide_V2 m_photoShare_V2 = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the V2 client is created here, so the V2 branches handle calls unless m_photoShare
        /// is assigned afterwards.
        /// </summary>
        public UserSideSDK()
        {
            m_photoShare = null;
            m_photoShare_V2 = new PhotoShareSDK.PhotoShareUserSideSDK();
        }

        #endregion

        #region PhotoShare Methods

        /// <summary>
        /// Initiate PhotoShare login
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool PhotoShare_Init(ref string userName)
        {
            try
            {
                // Login runs only while the flag is false; a repeated call returns true without
                // touching userName.
                if (!m_photoShare_init)
                {
                    if (m_photoShare_V2 != null)
                    {
                        // userName is passed by ref, so whatever the client writes to it reaches
                        // the caller.
                        m_photoShare_init = m_photoShare_V2.PhotoShare_LogIn(ref userName);
                    }
                    else if (m_photoShare != null)
                    {
                        m_photoShare_init = m_photoShare.PhotoShare_LogIn(ref userName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                AlbumMaker.Utils.GeneralUtils.OnException(ex);
                // A throwing login leaves the session marked not logged in, so the next call tries
                // again.
                m_photoShare_init = false;
            }

            // The flag is true both after a fresh success and when the session was already logged
            // in.
            return m_photoShare_init;
        }

        /// <summary>
        /// Get list of PhotoShare folders
        /// </summary>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Folder_V2> PhotoShare_GetFolders()
        {
            // Starts empty, so paths that produce no data (no client, no login) return an empty
            // list rather than null.
            List<PhotoShareSDK.PhotoShare_Folder_V2> folders_V2 = new List<PhotoShareSDK.PhotoShare_Folder_V2>();

            try
            {
                // V1 is checked before V2 here, the reverse of the order used in PhotoShare_Init.
                if (m_photoShare != null)
                {
                    var folders = PhotoShare_GetFolders_V1();
                    for (int i = 0; i < folders.Count; i++)
                    {
                        // FromV1 converts each first-generation folder; null results are dropped,
                        // so the output can be shorter than the V1 list.
                        PhotoShareSDK.PhotoShare_Folder_V2 folder = PhotoShareSDK.PhotoShare_Folder_V2.FromV1(folders[i]);
                        if (folder != null)
                        {
                            folders_V2.Add(folder);
                        }
                    }
                }
                else if (m_photoShare_V2 != null)
                {
                    // Without a prior login the V2 client is not queried, and the empty list is
                    // returned.
                    if (m_photoShare_init)
                    {
                        var folders = m_photoShare_V2.PhotoShare_GetFolders();
                        // A null from the client is returned as null, unlike the empty list in the
                        // other no-data cases, so callers must handle both.
                        if (folders == null) return null;
                        for (int i = 0; i < folders.Count; i++)
                        {
                            // Each raw dictionary is wrapped as one folder object, with no null
                            // filtering.
                            folders_V2.Add(new PhotoShareSDK.PhotoShare_Folder_V2(folders[i]));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are reported and swallowed; any folders added before the exception are
                // still returned.
                AlbumMaker.Utils.GeneralUtils.OnException(ex);
            }
            return folders_V2;
        }

        /// <summary>
        /// Get list of PhotoShare folders
        /// </summary>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Folder> PhotoShare_GetFolders_V1()
        {
            // Returned unchanged when there is no V1 client, no login, or the call throws.
            List<PhotoShareSDK.PhotoShare_Folder> folders = new List<PhotoShareSDK.PhotoShare_Folder>();
            if (m_photoShare != null)
            {
                if (m_photoShare_init)
                {
                    try
                    {
                        // The client's list replaces the empty one, so a null from the client is
                        // returned as null.
                        folders = m_photoShare.PhotoShare_GetFolders();
                    }
                    catch (System.Exception ex)
                    {
                        AlbumMaker.Utils.GeneralUtils.OnException(ex);
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Get list of PhotoShare folders of root
        /// </summary>
        /// <param name="rootId"></param>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Folder_V2> PhotoShare_GetFolders(string rootId)
        {
            // Same flow as the parameterless overload, limited to children of rootId. V1 results
            // are converted with nulls dropped, V2 dictionaries are wrapped only after login, and
            // a null V2 result is returned as null.
            List<PhotoShareSDK.PhotoShare_Folder_V2> folders_V2 = new List<PhotoShareSDK.PhotoShare_Folder_V2>();

            try
            {
                if (m_photoShare != null)
                {
                    List<PhotoShareSDK.PhotoShare_Folder> folders = PhotoShare_GetFolders_V1(rootId);
                    for (int i = 0; i < folders.Count; i++)
                    {
                        PhotoShareSDK.PhotoShare_Folder_V2 folder = PhotoShareSDK.PhotoShare_Folder_V2.FromV1(folders[i]);
                        if (folder != null)
                        {
                            folders_V2.Add(folder);
                        }
                    }
                }
                else if (m_photoShare_V2 != null)
                {
                    if (m_photoShare_init)
                    {
                        List<Dictionary<string, object>> folders = m_photoShare_V2.PhotoShare_GetFolders(rootId);
                        if (folders == null) return null;
                        for (int i = 0; i < folders.Count; i++)
                        {
                            folders_V2.Add(new PhotoShareSDK.PhotoShare_Folder_V2(folders[i]));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                AlbumMaker.Utils.GeneralUtils.OnException(ex);
            }

            return folders_V2;
        }

        /// <summary>
        /// Get list of PhotoShare folders of root
        /// </summary>
        /// <param name="rootId"></param>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Folder> PhotoShare_GetFolders_V1(string rootId)
        {
            List<PhotoShareSDK.PhotoShare_Folder> folders = new List<PhotoShareSDK.PhotoShare_Folder>();
            if (m_photoShare != null)
            {
                if (m_photoShare_init)
                {
                    try
                    {
                        // Returned directly, so a null from the client reaches the caller; on an
                        // exception, execution falls through to the empty list.
                        return m_photoShare.PhotoShare_GetFolders(rootId);
                    }
                    catch (System.Exception ex)
                    {
                        AlbumMaker.Utils.GeneralUtils.OnException(ex);
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Get list PhotoShare files on user root folder
        /// </summary>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Image_V2> PhotoShare_GetFiles()
        {
            // Lists images at the account root, using the same precedence as the folder methods:
            // V1 first, and the V2 client only after login.
            List<PhotoShareSDK.PhotoShare_Image_V2> images_V2 = new List<PhotoShareSDK.PhotoShare_Image_V2>();

            try
            {
                if (m_photoShare != null)
                {
                    List<PhotoShareSDK.PhotoShare_Image> images = PhotoShare_GetFiles_V1();
                    for (int i = 0; i < images.Count; i++)
                    {
                        PhotoShareSDK.PhotoShare_Image_V2 image_V2 = PhotoShareSDK.PhotoShare_Image_V2.FromV1(images[i]);
                        if (image_V2 != null)
                        {
                            images_V2.Add(image_V2);
                        }
                    }
                }
                else if (m_photoShare_V2 != null)
                {
                    if (m_photoShare_init)
                    {
                        List<Dictionary<string, object>> images = m_photoShare_V2.PhotoShare_GetFiles();
                        // A null from the V2 client is returned as null rather than as an empty
                        // list.
                        if (images == null) return null;
                        for (int i = 0; i < images.Count; i++)
                        {
                            images_V2.Add(new PhotoShareSDK.PhotoShare_Image_V2(images[i]));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                AlbumMaker.Utils.GeneralUtils.OnException(ex);
            }

            return images_V2;
        }

        /// <summary>
        /// Get list PhotoShare files on user root folder
        /// </summary>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Image> PhotoShare_GetFiles_V1()
        {
            // Unlike the V1 folder methods, this makes no login check before calling the client.
            List<PhotoShareSDK.PhotoShare_Image> images = new List<PhotoShareSDK.PhotoShare_Image>();
            if (m_photoShare != null)
            {
                try
                {
                    images = m_photoShare.PhotoShare_GetFiles();
                }
                catch (System.Exception ex)
                {
                    AlbumMaker.Utils.GeneralUtils.OnException(ex);
                }
            }

            return images;
        }

        /// <summary>
        /// Get list PhotoShare files on user child folder
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Image_V2> PhotoShare_GetFiles(string folderId)
        {
            // Lists images inside folderId, with the same branches and null handling as the
            // parameterless overload.
            List<PhotoShareSDK.PhotoShare_Image_V2> images_V2 = new List<PhotoShareSDK.PhotoShare_Image_V2>();

            try
            {
                if (m_photoShare != null)
                {
                    List<PhotoShareSDK.PhotoShare_Image> images = PhotoShare_GetFiles_V1(folderId);
                    for (int i = 0; i < images.Count; i++)
                    {
                        PhotoShareSDK.PhotoShare_Image_V2 image_V2 = PhotoShareSDK.PhotoShare_Image_V2.FromV1(images[i]);
                        if (image_V2 != null)
                        {
                            images_V2.Add(image_V2);
                        }
                    }
                }
                else if (m_photoShare_V2 != null)
                {
                    if (m_photoShare_init)
                    {
                        List<Dictionary<string, object>> images = m_photoShare_V2.PhotoShare_GetFiles(folderId);
                        if (images == null) return null;
                        for (int i = 0; i < images.Count; i++)
                        {
                            images_V2.Add(new PhotoShareSDK.PhotoShare_Image_V2(images[i]));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                AlbumMaker.Utils.GeneralUtils.OnException(ex);
            }

            return images_V2;
        }

        /// <summary>
        /// Get list PhotoShare files on user child folder
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public List<PhotoShareSDK.PhotoShare_Image> PhotoShare_GetFiles_V1(string folderId)
        {
            // Like the parameterless V1 image call, this calls the client without checking
            // m_photoShare_init; on an exception the empty list is returned.
            List<PhotoShareSDK.PhotoShare_Image> images = new List<PhotoShareSDK.PhotoShare_Image>();
            if (m_photoShare != null)
            {
                try
                {
                    images = m_photoShare.PhotoShare_GetFiles(folderId);
                }
                catch (System.Exception ex)
                {
                    AlbumMaker.Utils.GeneralUtils.OnException(ex);
                }
            }

            return images;
        }

        #endregion
    }
}
