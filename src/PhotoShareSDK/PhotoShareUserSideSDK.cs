/*
 * Implements the photo-sharing client contract against the ElmeFen.ImagesInfo web service proxy.
 * LogIn stores the returned token in the shared configuration. The folder and file queries read
 * the service URL and token back from there on each call, so they use whatever token the last
 * LogIn stored. Each service object's properties are flattened into a dictionary, and nested
 * objects become nested dictionaries. Every method catches its own exceptions, writes one
 * "PhotoShare" log entry and returns false or a possibly empty list instead of throwing.
 */
using System;
using System.Collections.Generic;

using ObdeVan;
using TelbeLia.Files;
using ElmeFen.ImagesInfo;

using CrossPlatform;

namespace PhotoShareSDK
{
    /// <summary>
    /// TALRONOR client implementation for PhotoShareSDK V2
    /// </summary>
    public class PhotoShareUserSideSDK : PhotoShare_UserSide_V2
    {
        #region Properties

        /// <summary>
        /// Both values are read from configuration on every access, not cached, so a token stored
        /// by a later login takes effect at once.
        /// </summary>
        private string m_ServicesUrl { get { return ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.ServicesUrl; } }
        private string m_Token { get { return ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.Token; } }
        
        #endregion Properties

        #region Accessing Web Service
        public override bool PhotoShare_LogIn(ref string accountName)
        {
            string log = string.Format("Logging to '{0}' with user '{1}'", ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginUrl, ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginUser);
            bool result = false;

            try
            {
                ElmeFen.ImagesInfo.ImagesInfo webServices = new ElmeFen.ImagesInfo.ImagesInfo();
                ElmeFen.ImagesInfo.RespLoginResult webServiceResult = new ElmeFen.ImagesInfo.RespLoginResult();
                webServices.Url = ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginUrl;
                webServiceResult = webServices.Login(ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginUser, ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginPassword);
                // The token is stored whatever LoginResult says, so a failed login still replaces
                // any earlier token with the one in this response.
                ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.Token = webServiceResult.Token;
                // Only the exact lowercase text "true" counts as success; "True" or an empty value
                // gives false.
                result = (webServiceResult.LoginResult == "true");
                if (result)
                    accountName = ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginUser; // as the contract of PhotoShare_LogIn says
                ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.LoginResponce = webServiceResult.ServerMessage;
                // The log records only whether a token came back, not its value, and the password
                // is never written to it.
                log += "\r\nResult:" + webServiceResult.LoginResult + ", message:" + webServiceResult.ServerMessage + ", HasToken:" + !string.IsNullOrEmpty(webServiceResult.Token);
            }
            catch (Exception ex)
            {
                // On an exception the result stays false and accountName keeps its input value.
                // Configuration changes made before the exception remain.
                log += "\r\nError:\r\n" + ex.ToString();
            }

            LogWriter.WriteLog("PhotoShare", log, 1);
            return result;
        }
        
        public override List<Dictionary<string, object>> PhotoShare_GetFolders()
        {
            // The parameterless form passes an empty id through to the service, and the service
            // decides what that returns.
            return PhotoShare_GetFolders(string.Empty);
        }

        public override List<Dictionary<string, object>> PhotoShare_GetFolders(string folderId)
        {
            string log = "Retrieving folders (V2) by Id '" + folderId + "'.\r\n";            

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            try
            {
                ElmeFen.ImagesInfo.ImagesInfo webServices = new ElmeFen.ImagesInfo.ImagesInfo();
                ElmeFen.ImagesInfo.PhotoShareObjectList webServiceResult = null;
                webServices.Url = m_ServicesUrl;
                // A null ObjectList yields an empty list. If an exception occurs part-way through
                // the loop, the folders already converted are still returned.
                webServiceResult = webServices.GetFoldersByFolderId(m_Token, folderId);
                if (webServiceResult.ObjectList != null)
                {
                    for (int i = 0; i < webServiceResult.ObjectList.Length; i++)
                    {
                        Dictionary<string, object> folder = ConvertPhotoShareObjectToDictionary(webServiceResult.ObjectList[i]);
                        if (folder != null)
                        {
                            log += "\r\n[" + SafeGetDictionaryValue(folder, "Id") + "] Label: " + SafeGetDictionaryValue(folder, "Label");
                            result.Add(folder);
                        }
                        else
                        {
                            log += "\r\n===============================================\r\n" + "NULL OBJECT!";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log += "\r\nError:\r\n" + ex.ToString();
            }

            LogWriter.WriteLog("PhotoShare", log, 1);
            return result;
        }

        public override List<Dictionary<string, object>> PhotoShare_GetFiles()
        {
            return this.PhotoShare_GetFiles(string.Empty);
        }

        public override List<Dictionary<string, object>> PhotoShare_GetFiles(string folderId)
        {
            string log = "Retrieving images (V2) by Id '" + folderId + "'.\r\n";

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            try
            {
                ElmeFen.ImagesInfo.ImagesInfo webServices = new ElmeFen.ImagesInfo.ImagesInfo();
                ElmeFen.ImagesInfo.PhotoShareObjectList webServiceResult = new ElmeFen.ImagesInfo.PhotoShareObjectList();
                webServices.Url = m_ServicesUrl;
                // The returned dictionaries keep the service's property names. The log reads Id,
                // Label, ImageWidth, ImageHeight, ImageUri and ThumbnailUri from them and prints
                // NULL for any that are absent.
                webServiceResult = webServices.GetImagesByFolderId(m_Token, folderId);
                if (webServiceResult.ObjectList != null)
                {
                    for (int i = 0; i < webServiceResult.ObjectList.Length; i++)
                    {
                        Dictionary<string, object> imageObject = ConvertPhotoShareObjectToDictionary(webServiceResult.ObjectList[i]);
                        if (imageObject != null)
                        {
                            log += "\r\n===============================================\r\n" + 
                                "ID: " + SafeGetDictionaryValue(imageObject, "Id") + "\r\n" + 
                                " Label: " + SafeGetDictionaryValue(imageObject, "Label") + "\r\n" + 
                                " Size: " + SafeGetDictionaryValue(imageObject, "ImageWidth") + "x" + SafeGetDictionaryValue(imageObject, "ImageHeight") + "\r\n" + 
                                " ImageUri: " + SafeGetDictionaryValue(imageObject, "ImageUri") + "\r\n" + 
                                " ThumbnailUri: " + SafeGetDictionaryValue(imageObject, "ThumbnailUri");
                            result.Add(imageObject);
                        }
                        else
                        {
                            log += "\r\n===============================================\r\n" + "NULL OBJECT!";
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                log += "\r\nError:\r\n" + ex.ToString();
            }
            // The log is written even after an exception, so each call leaves one "PhotoShare"
            // entry.
            LogWriter.WriteLog("PhotoShare", log, 1);
            return result;            
        }

        /// <summary>
        /// Example: properties Id=5, Label="A", Id=7 give {Id:5, Label:"A"}, because the first
        /// occurrence of a name wins and later duplicates are dropped. Values that are themselves
        /// PhotoShareObject are converted recursively. A null PropertyList gives an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> ConvertPhotoShareObjectToDictionary(PhotoShareObject source)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (source.PropertyList != null)
            {
                for (int i = 0; i < source.PropertyList.Length; i++)
                {
                    PhotoShareProperty pProperty = source.PropertyList[i];
                    if (!result.ContainsKey(pProperty.Name))
                    {
                        object originalValue = pProperty.Value;
                        if (originalValue is PhotoShareObject)
                        {
                            originalValue = ConvertPhotoShareObjectToDictionary((PhotoShareObject)originalValue);
                        }
                        result.Add(pProperty.Name, originalValue);
                    }
                }
            }
            return result;
        }

        private string SafeGetDictionaryValue(Dictionary<string, object> dictionary, string keyName)
        {
            // Used only for log text, so a missing key or a null value prints as "NULL" instead of
            // throwing.
            if (dictionary.ContainsKey(keyName) && dictionary[keyName] != null)
                return dictionary[keyName].ToString();
            return "NULL";
        }

        #endregion

    }
}
