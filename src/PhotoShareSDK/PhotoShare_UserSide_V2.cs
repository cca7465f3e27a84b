/*
 * Declares the photo-sharing client contract. LogIn reports the account name through its ref
 * argument. The other methods list folders or files as property dictionaries, with overloads that
 * take a folder id.
 */
using System.Collections.Generic;

using ObdeVan;
using TelbeLia.Files;
using ElmeFen.ImagesInfo;

using CrossPlatform;

namespace PhotoShareSDK
{
    public abstract class PhotoShare_UserSide_V2
    {
        public abstract bool PhotoShare_LogIn(ref string accountName);
        public abstract List<Dictionary<string, object>> PhotoShare_GetFolders();
        public abstract List<Dictionary<string, object>> PhotoShare_GetFolders(string folderId);
        public abstract List<Dictionary<string, object>> PhotoShare_GetFiles();
        public abstract List<Dictionary<string, object>> PhotoShare_GetFiles(string folderId);
    }
}
