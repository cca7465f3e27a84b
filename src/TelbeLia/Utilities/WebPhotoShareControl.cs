/*
 * Drives the PhotoShare import. PrepareForPhotoShare reads connection settings once from
 * PhotoShareConfig.ini. PhotoShareLogin then logs in through the shared UserSDK and builds a
 * TreeNode tree of folders; each node's tag carries the folder and its images, and every listed
 * image is registered by id in m_ImagesList. For the visible login type, SetLoginResponce must run
 * first with the callback URI, so that m_HasPerformedLogin and the validity flag are already set.
 * AddWebPhotoShareImageToAlbum links a local source path to a registered image for
 * GetPhotoShareDataBySourcePath, DownloadResponce saves an image URI to a file, and Logout clears
 * the session, the tree and both image maps.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;

using TelbeLia;
using TelbeLia.Files;
using TelbeLia.Objects;

using System.Windows.Forms;

using PhotoShareSDK;
using CrossPlatform;
using ObdeVan;

using System.Net;
using System.IO;
using System.Drawing;
using System.Web;
#endregion

namespace TelbeLia.Utilities
{
    public class WebPhotoShareControl
    {
        #region Inner Class

        /// <summary>
        /// Payload stored in each tree node's Tag: the folder and the image list fetched for it,
        /// both null until assigned.
        /// </summary>
        public class WebPhotoShareData
        {
            public PhotoShare_Folder_V2 Folder
            {
                get { return m_Folder; }
                set { m_Folder = value; }
            }

            public List<PhotoShare_Image_V2> Images
            {
                get { return m_Images; }
                set { m_Images = value; }
            }

            private PhotoShare_Folder_V2 m_Folder = null;
            private List<PhotoShare_Image_V2> m_Images = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the login state, the tree and both image maps, but keeps the configuration read
        /// by PrepareForPhotoShare, so a new login does not reread the ini file.
        /// </summary>
        public void Logout()
        {
            m_FoldersTree = new TreeNode();
            m_HasPerformedLogin = false;
            m_PhotoShareLoginValid = false;
            m_LoginResponce = String.Empty;
            m_Token = String.Empty;

            m_PhotoShareAccountName = String.Empty;
            m_ImagesList.Clear();
            m_AddedImages.Clear();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Recursively adds folder under root only if it holds images or subfolders; an empty
        /// folder gets no node. Images are registered before the recursion, so when an id repeats,
        /// the folder visited first keeps it.
        /// </summary>
        private void AddSharedFiles(TreeNode root, PhotoShareSDK.PhotoShare_Folder_V2 folder)
        {
            // Two UserSDK calls are made for every folder reached while building the tree.
            List<PhotoShareSDK.PhotoShare_Image_V2> images = ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShare_GetFiles(folder.Id);
            List<PhotoShareSDK.PhotoShare_Folder_V2> folders = ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShare_GetFolders(folder.Id);
            if (images.Count > 0 || folders.Count > 0)
            {
                TreeNode folderNode = new TreeNode(folder.Label);
                folderNode.Tag = new WebPhotoShareData();
                ((WebPhotoShareData)folderNode.Tag).Folder = folder;
                ((WebPhotoShareData)folderNode.Tag).Images = images;
                AddImagesToImageList(images);
                root.Nodes.Add(folderNode);
                for (int i = 0; i < folders.Count; i++)
                {
                    AddSharedFiles(folderNode, folders[i]);
                }
            }
        }
        
        #endregion

        #region Crypt & Decrypt
        // THIS SYSTEM IS JUST A LITTLE DIFFERENT THAN THE SYSTAM USED FOR LOGIN WITH THE PROGRAM
        // THE ADDITIONL 5 ARE TO CONFUSE ANY ONE WHO TRIES TO FIGURE OUT THE SYSTEM USED.
        public string SimpleDecrypt( string rawValue ) 
        {
            string returnVal = String.Empty;
            // Splits on '|' and drops empty entries, so the leading '|' written by SimpleEncrypt
            // does not shift positions.
            string [] multiRawValue = rawValue.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
            int tmpVal = -1;
            for( int i=0 ; i<multiRawValue.Length; i++ )
            {
                // A non-numeric token becomes '_' but still uses up its position i, so later
                // characters decode with the right offset.
                if( !int.TryParse(multiRawValue[i], out tmpVal) )
                {
                    returnVal += "_";
                    continue;
                }
                // Reverses SimpleEncrypt by subtracting the position plus 5; for example, "|70|72"
                // gives 70-0-5=65 'A' and 72-1-5=66 'B'.
                returnVal += (char)(tmpVal-i-5);
            }

            return returnVal;
        }

        public string SimpleEncrypt( string key ) 
        {
            string returnVal = String.Empty;
            for( int i=0 ; i<key.Length; i++ )
            {
                // Each character becomes '|' followed by its code plus its index plus 5, so "AB"
                // gives "|70|72" and an empty key gives an empty string.
                returnVal += "|" + (((int)key[i])+i+5);
            }

            return returnVal;
        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Container whose Nodes hold one account root per successful PhotoShareLogin since the
        /// last Logout.
        /// </summary>
        public TreeNode FoldersTree
        {
            get { return m_FoldersTree; }
        }

        public string PhotoShareButton
        {
            get { return m_PhotoShareButton; }
        }

        public string PhotoShareId
        {
            get { return m_PhotoShareId; }
        }

        public string LoginUrl
        {
            get { return m_LoginUrl; }
        }

        public string ServicesUrl
        {
            get { return m_ServicesUrl; }
        }

        /// <summary>
        /// 0 means no interactive login and 1 means a visible login; PrepareForPhotoShare maps any
        /// LOGIN_TYPE text other than "1" to 0.
        /// </summary>
        public int LoginType
        {
            get { return m_LoginType; }
        }

        public int LoginWidth
        {
            get { return m_LoginWidth; }
        }

        public int LoginHeight
        {
            get { return m_LoginHeight; }
        }

        public string LoginUser
        {
            get { return m_LoginUser; }
        }

        /// <summary>
        /// Holds the password after SimpleDecrypt has reversed the value stored in the ini file.
        /// </summary>
        public string LoginPassword
        {
            get { return m_LoginPassword; }
        }

        public bool HasPerformedLogin
        {
            get { return m_HasPerformedLogin; }
        }

        public bool PhotoShareLoginValid
        {
            get { return m_PhotoShareLoginValid; }
        }

        public string LoginResponce
        {
            get { return m_LoginResponce; }
            set { m_LoginResponce = value; }
        }

        /// <summary>
        /// SetLoginResponce stores the token here in URL-encoded form.
        /// </summary>
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; }
        }

        /// <summary>
        /// Every image seen while building the tree, keyed by image id; the first image registered
        /// under an id is kept.
        /// </summary>
        public SortedDictionary<string, PhotoShare_Image_V2> ImagesList
        {
            get { return m_ImagesList; }
        }

        public string PhotoShareAccountName
        {
            get { return m_PhotoShareAccountName; }
            set { m_PhotoShareAccountName = value; }
        }

        /// <summary>
        /// Images placed into the album, keyed by local source path; cleared on each
        /// PrepareForPhotoShare call and on Logout.
        /// </summary>
        public SortedDictionary<string, PhotoShare_Image_V2> AddedImages
        {
            get { return m_AddedImages; }
        }

        #endregion

        #region Private Members

        // Holds the PhotoShare files : Support for Album version 4.1.2
        //
        private TreeNode m_FoldersTree = new TreeNode();
        private string m_PhotoShareButton = String.Empty;
        private string m_PhotoShareId = String.Empty;
        private string m_LoginUrl = String.Empty;
        private string m_ServicesUrl = String.Empty;
        private int m_LoginType = 0;
        private int m_LoginWidth = 0;
        private int m_LoginHeight = 0;
        private string m_LoginUser = String.Empty;
        private string m_LoginPassword = String.Empty;
        /// <summary>
        /// Set on the first PrepareForPhotoShare call, before the file is read, so the
        /// configuration is attempted only once.
        /// </summary>
        private bool m_PhotoShareInit = false;
        /// <summary>
        /// Result of that single attempt, returned by every later PrepareForPhotoShare call.
        /// </summary>
        private bool m_PhotoShareInitValid = false;
        /// <summary>
        /// True once a visible-login callback carried a LoginResult; PhotoShareLogin then skips its
        /// own UserSDK login.
        /// </summary>
        private bool m_HasPerformedLogin = false;
        private bool m_PhotoShareLoginValid = false;
        private string m_LoginResponce = String.Empty;
        private string m_Token = String.Empty;

        private SortedDictionary<string, PhotoShare_Image_V2> m_ImagesList = new SortedDictionary<string, PhotoShare_Image_V2>();
        private string m_PhotoShareAccountName = String.Empty;
        private SortedDictionary<string, PhotoShare_Image_V2> m_AddedImages = new SortedDictionary<string, PhotoShare_Image_V2>();

        #endregion

        #region Public Methods

        public bool PrepareForPhotoShare()
        {
            // Cleared on every call, including later calls that skip the configuration read.
            m_AddedImages.Clear();

            if (!m_PhotoShareInit)
            {
                m_PhotoShareInitValid = false;
                // Set before reading, so a failed read is not retried. For example, a missing
                // LOGIN_WIDTH makes this call return false, and every later call returns the
                // stored false.
                m_PhotoShareInit = true;

                CfgFileParser file = new CfgFileParser();
                try
                {
                    if (!file.OpenFile("PhotoShareConfig.ini", FileMode.Open))
                    {
                        Tracer.SetLastError("Could not open file 'PhotoShareConfig.ini'. File doesn't exist or is opened by another application");
                        return false;
                    }
                    // TryParse writes 0 into the field when parsing fails, before the method
                    // returns false.
                    if (!int.TryParse(file.GetData("", "LOGIN_WIDTH"), out m_LoginWidth))
                    {
                        Tracer.SetLastError("Could not read 'LOGIN_WIDTH' or the paraameter is not a number");
                        return false;
                    }
                    if (!int.TryParse(file.GetData("", "LOGIN_HEIGHT"), out m_LoginHeight))
                    {
                        Tracer.SetLastError("Could not read 'LOGIN_HEIGHT' or the paraameter is not a number");
                        return false;
                    }

                    m_LoginUrl = file.GetData("", "LOGIN_URL");
                    m_ServicesUrl = file.GetData("", "SERVICES_URL");
                    // Only the exact text "1" selects the visible login; any other value gives 0.
                    m_LoginType = (file.GetData("", "LOGIN_TYPE") == "1" ? 1 : 0);
                    m_PhotoShareButton = file.GetData("", "PHOTO_SHARE_BUTTON");
                    m_LoginUser = file.GetData("", "LOGIN_USER");
                    // The ini stores the password in the format SimpleEncrypt produces.
                    m_LoginPassword = SimpleDecrypt(file.GetData("", "LOGIN_PASSWORD"));
                    m_PhotoShareId = file.GetData("", "PHOTO_SHARE_ID");

                    // The URLs are checked only after all keys are read, so a failure here still
                    // leaves the other fields filled.
                    if (String.IsNullOrEmpty(m_LoginUrl))
                    {
                        Tracer.SetLastError("Could not read 'LOGIN_URL' or the paraameter is empty");
                        return false;
                    }
                    if (String.IsNullOrEmpty(m_ServicesUrl))
                    {
                        Tracer.SetLastError("Could not read 'SERVICES_URL' or the paraameter is empty");
                        return false;
                    }
                    // An empty button label falls back to a localized text instead of failing.
                    if (String.IsNullOrEmpty(m_PhotoShareButton))
                        m_PhotoShareButton = ObdeVan.ObdeVan.GetLangText(60083);

                }
                catch (Exception ex)
                {
                    // Any exception, including one from SimpleDecrypt, fails the one-time
                    // preparation for good.
                    Tracer.SetLastError("Error while reading config file:\r\n" + ex.ToString());
                    return false;
                }
                finally
                {
                    // Errors from CloseFile are ignored, so they cannot replace the result or the
                    // exception of the read.
                    try
                    {
                        file.CloseFile();
                    }
                    catch { }
                }

                // Reached only when every check has passed.
                m_PhotoShareInitValid = true;
            }

            return m_PhotoShareInitValid;
        }

        public bool PhotoShareLogin()
        {
            string tempLog = "Running PhotoShareLogin():\r\n";
            // Type 0 needs no credentials: the session is marked valid, and UserSDK is flagged as
            // logged in without calling PhotoShare_Init.
            if (LoginType == 0)// none
            {
                m_PhotoShareLoginValid = true;
                ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShareInit = true;
            }
            else if (LoginType == 1)// visible
            {
                    // If SetLoginResponce has already handled a callback, its validity result is
                    // used. Otherwise UserSDK logs in and can fill m_PhotoShareAccountName through
                    // the ref argument.
                    if (!m_HasPerformedLogin)
                    {
                        m_PhotoShareLoginValid = ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShare_Init(ref m_PhotoShareAccountName);
                    }
            }

            tempLog += "LoginType = " + LoginType + ", LoginValid = " + m_PhotoShareLoginValid + "\r\n";
            if (m_PhotoShareLoginValid)
            {
                // An empty account name is shown as "Root".
                if (String.IsNullOrEmpty(m_PhotoShareAccountName))
                    m_PhotoShareAccountName = "Root";

                // Each successful call appends a new root node; only Logout replaces the tree, so
                // calling twice without it adds two roots.
                TreeNode rootNode = new TreeNode(m_PhotoShareAccountName);
                rootNode.Tag = new WebPhotoShareData();
                // The root has no folder id, so a folder object is built from a dictionary holding
                // only a Label.
                Dictionary<string, object> tmpDic = new Dictionary<string, object>();
                tmpDic.Add("Label", m_PhotoShareAccountName);
                ((WebPhotoShareData)rootNode.Tag).Folder = new PhotoShare_Folder_V2(tmpDic);
                ((WebPhotoShareData)rootNode.Tag).Images = ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShare_GetFiles();
                AddImagesToImageList(((WebPhotoShareData)rootNode.Tag).Images);
                m_FoldersTree.Nodes.Add(rootNode);
                // Top-level folders are added under the root, and each one recurses through
                // AddSharedFiles.
                List<PhotoShareSDK.PhotoShare_Folder_V2> folders = ObdeVan.ObdeVan.Config.CommonData.UserSDK.PhotoShare_GetFolders();
                for (int i = 0; i < folders.Count; i++)
                    AddSharedFiles(rootNode, folders[i]);
            }
            LogWriter.WriteLog("PhotoShare", tempLog);

            return m_PhotoShareLoginValid;
        }

        #endregion

        #region Support Functions

        /// <summary>
        /// Registers images by id and skips a null list; a duplicate id is logged and the first
        /// entry is kept.
        /// </summary>
        private void AddImagesToImageList(List<PhotoShare_Image_V2> images)
        {
            if (images == null)
                return;

            int i = 0;
            while (i < images.Count)
            {
                if (m_ImagesList.ContainsKey(images[i].Id))
                {
                    LogWriter.WriteLog("PhotoShare", "Id '" + images[i].Id + "' of URL '" + images[i].ImageUri + "'\r\nallready exist in '" + m_ImagesList[images[i].Id].ImageUri + "'");
                }
                else
                {
                    m_ImagesList.Add(images[i].Id, images[i]);
                    // An Images folder is created relative to the current directory whenever a new
                    // image is registered.
                    if (!Directory.Exists("Images"))
                        Directory.CreateDirectory("Images");
                }
                i++;
            }
        }

        /// <summary>
        /// Links a local path to an image registered by id. Unknown ids and paths already linked
        /// are logged and ignored, so the first link for a path wins.
        /// </summary>
        public void AddWebPhotoShareImageToAlbum(string id, string sourcePath)
        {
            if (!m_ImagesList.ContainsKey(id))
            {
                LogWriter.WriteLog("PhotoShare", "Id '" + id + "' does not exist in image list. Will not be added to the album");
                return;
            }

            if (m_AddedImages.ContainsKey(sourcePath))
            {
                LogWriter.WriteLog("PhotoShare", "Path '" + sourcePath + "' allready exists in added images.Will not be added to the album");
                return;
            }

            m_AddedImages.Add(sourcePath, m_ImagesList[id]);
        }

        public PhotoShare_Image_V2 GetPhotoShareDataBySourcePath(string sourcePath)
        {
            // Returns null for a path that AddWebPhotoShareImageToAlbum never linked.
            if (!m_AddedImages.ContainsKey(sourcePath))
                return null;

            return m_AddedImages[sourcePath];
        }

        /// <summary>
        /// Fetches imageUri, decodes the body as an image with System.Drawing and saves it to
        /// destinationPath. Returns true only after the save succeeds; failures are logged rather
        /// than thrown.
        /// </summary>
        public bool DownloadResponce(string imageUri, string destinationPath)
        {
            WebResponse webResponce = null;
            Stream strResponse = null;
            Image imageFromWeb = null;
            bool returnResult = false;

            string tempLog = "Saving Url '" + imageUri + "'\r\n To file '" + destinationPath + "'\r\n";
            try
            {
                webResponce = HttpWebRequest.Create(imageUri).GetResponse();
                if (webResponce != null)
                {
                    strResponse = webResponce.GetResponseStream();
                    if (strResponse != null)
                    {
                        // The body must decode as an image; a body that does not decode throws,
                        // and the error is recorded in the log.
                        imageFromWeb = Image.FromStream(strResponse);
                        imageFromWeb.Save(destinationPath);

                        returnResult = true;
                    }
                    else
                    {
                        tempLog += "Cannot read response stream";
                    }
                }
                else
                {
                    tempLog += "Cannot create web responce";
                }
            }
            catch (Exception ex)
            {
                tempLog += "Error:\r\n" + ex.ToString();
            }
            finally
            {
                // Cleanup failures are swallowed so they cannot change the returned result.
                try
                {
                    if (strResponse != null)
                    {
                        strResponse.Close();
                    }
                    if (imageFromWeb != null)
                    {
                        imageFromWeb.Dispose();
                    }
                    if (webResponce != null)
                    {
                        webResponce.Close();
                    }
                }
                catch (Exception ex)
                {
                    String str = ex.Message;
                }
            }

            tempLog += "\r\nResult: " + returnResult.ToString();
            LogWriter.WriteLog("PhotoShare", tempLog);

            return returnResult;
        }

        /// <summary>
        /// checks if login was valid
        /// </summary>
        /// <param name="uri">example: telbeliaCB://login?LoginResult=false&Token=...&...</param>
        public void SetLoginResponce(string uri)
        {
            // Only the part before '?' is logged, which keeps query values such as the token out
            // of the log.
            string logUri = uri;
            int queryIndex = (uri != null) ? uri.IndexOf('?') : -1;
            if (queryIndex >= 0)
                logUri = uri.Substring(0, queryIndex);
            LogWriter.WriteLog("PhotoShare", "Checking Visible login responce with Url:\r\n" + logUri);

                // Both flags are reset first, so a URI with no query or no LoginResult leaves the
                // session not logged in.
                m_HasPerformedLogin = false;
            m_PhotoShareLoginValid = false;
            try
            {
                // A null or malformed uri throws here and is caught below, leaving both flags
                // false.
                Uri url = new Uri(uri);
                if (String.IsNullOrEmpty(url.Query)) return;
    
                System.Collections.Specialized.NameValueCollection mCollection = HttpUtility.ParseQueryString(url.Query, System.Text.Encoding.ASCII);
                String LoginResult = mCollection.Get("LoginResult");
                if( LoginResult == null ) return;

                    // A LoginResult with any value counts as a performed login, so PhotoShareLogin
                    // will not start its own.
                    m_HasPerformedLogin = true;
                // Only the exact string "true" together with a Token makes the login valid. For
                // example, ?LoginResult=true&Token=abc stores abc URL-encoded and sets the flag,
                // while ?LoginResult=false sets only m_HasPerformedLogin.
                if (LoginResult == "true")
                {
                    String Token = mCollection.Get("Token");
                    if (Token != null)
                    {
                        m_Token = HttpUtility.UrlEncode(Token);
                        m_PhotoShareLoginValid = true;
                    }
                }
                // m_Token is not cleared by a failed result, so TokenExist can reflect a token
                // from an earlier call.
                LogWriter.WriteLog("PhotoShare", "Result:" + m_PhotoShareLoginValid + "\r\nTokenExist:" + !String.IsNullOrEmpty(m_Token));
            }
            catch (Exception ex)
            {
                Tracer.SetLastError("Error:\r\n" + ex.ToString());
            }
        }
        #endregion
    }
}
