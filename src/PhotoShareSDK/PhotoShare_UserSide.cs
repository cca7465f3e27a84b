using System.Collections.Generic;

namespace PhotoShareSDK
{
    /// <summary>
    /// Defines interface of the photo share component on the user side
    /// </summary>
    public abstract class PhotoShare_UserSide
    {
        /// <summary>
        /// logs user in to the PhotoShare's server
        /// </summary>
        /// <param name="accountName">
        /// if success, equals with name of account to log in ,
        /// if other error then account name return result
        /// </param>
        /// <returns>true if success and event if error, DB file will be correct </returns>
        public abstract bool PhotoShare_LogIn(ref string accountName);
        /// <summary>
        /// Gets a list of folders in the root of the account
        /// </summary>
        /// <returns>The list</returns>
        public abstract List<PhotoShare_Folder> PhotoShare_GetFolders();

        /// <summary>
        /// Gets a list of folders in the particular folder of the account
        /// </summary>
        /// <param name="folderId">Id of folder</param>
        /// <returns>The list</returns>
        public abstract List<PhotoShare_Folder> PhotoShare_GetFolders(string folderId);
        /// <summary>
        /// Gets information about images in the root of the account
        /// </summary>
        public abstract List<PhotoShare_Image> PhotoShare_GetFiles();
        /// <summary>
        /// Gets information about images in the particular folder
        /// </summary>
        /// <param name="folderId">Id of folder</param>
        public abstract List<PhotoShare_Image> PhotoShare_GetFiles(string folderId);
    }

    /// <summary>
    /// Defines interface of the photo share component on the lab side
    /// </summary>
    public abstract class PhotoShare_LabSide
    {
        /// <summary>
        /// Gets details on the file
        /// </summary>
        /// <param name="fileId">Id of the file</param>
        /// <returns>Created object containing details</returns>
        public abstract PhotoShare_Image PhotoShare_GetFile(string fileId);

        /// <summary>
        /// Gets details on the array of files
        /// </summary>
        /// <param name="fileIds">Id of the files</param>
        /// <returns>Created List of objects containing details</returns>
        public abstract List<PhotoShare_Image> PhotoShare_GetFiles(string[] fileIds);
    }


    public abstract class  PhotoShare_LabSide_V2 
    {
        /// <summary>
        /// Gets details on the file
        /// </summary>
        /// <param name="fileId">Id of the file</param>
        /// <returns>Created object containing details</returns>
        public abstract PhotoShare_Image PhotoShare_GetFile(string fileId);

        /// <summary>
        /// Gets details on the array of files
        /// </summary>
        /// <param name="fileIds">Id of the files</param>
        /// <returns>Created List of objects containing details</returns>
        public abstract List<Dictionary<string, object>> PhotoShare_GetFiles(string[] fileIds);
    }

}
