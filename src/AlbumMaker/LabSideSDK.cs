/*
 * Wraps an optional lab SDK that is loaded at run time from PhotoShareLabSideSDK.dll in the
 * application folder, so the application also runs without it. The constructor looks for exported
 * types whose base class is PhotoShare_LabSide or PhotoShare_LabSide_V2, creates one instance of
 * each type it finds, and stores them in the two fields. The public methods check those fields and
 * forward the call. They pass any exception to Utils.GeneralUtils.OnException instead of throwing,
 * and then return null or an empty list.
 */
using System;
using System.IO;
using System.Web;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using PhotoShareSDK;


namespace AlbumMaker
{
    public class LabSideSDK
    {
        #region Variables

        /// <summary>
        /// Both fields stay null when the DLL is missing, has no matching type, or fails to load,
        /// and every public method treats null as no SDK.
        /// </summary>
        protected PhotoShareSDK.PhotoShare_LabSide m_photoShare = null;
        protected PhotoShareSDK.PhotoShare_LabSide_V2 m_photoShare_V2 = null;

        #endregion

        #region Constructor / Destructor

        public LabSideSDK()
        {
            String sdkFilename = Path.Combine(Application.StartupPath, "PhotoShareLabSideSDK.dll");

            if (File.Exists(sdkFilename))
            {
                try
                {
                    Type photoShareType = null;
                    Type photoShareType_V2 = null;

                    // LoadFile loads from this exact path; a missing dependency or a bad image
                    // throws and is handled in the catch below.
                    Assembly assembly = Assembly.LoadFile(sdkFilename);

                    Type[] allTypes = assembly.GetExportedTypes();
                    for (int i = 0; i < allTypes.Length; ++i)
                    {
                        // Only direct subclasses match, because BaseType is compared for equality,
                        // so a class two levels below PhotoShare_LabSide is not picked. With no
                        // break here, a later match replaces an earlier one.
                        if (allTypes[i].BaseType != null &&
                            allTypes[i].BaseType == typeof(PhotoShareSDK.PhotoShare_LabSide))
                        {
                            photoShareType = allTypes[i];
                        }

                        if (allTypes[i].BaseType != null &&
                            allTypes[i].BaseType == typeof(PhotoShareSDK.PhotoShare_LabSide_V2))
                        {
                            photoShareType_V2 = allTypes[i];
                            // The scan stops early only when a V2 type is found after a V1 type
                            // has already been found; otherwise it runs through every type.
                            if (photoShareType != null) break;
                        }
                    }

                    if (photoShareType_V2 != null)
                    {
                        // CreateInstance needs a public parameterless constructor, and the as-cast
                        // gives null instead of throwing if the object has another type.
                        m_photoShare_V2 = assembly.CreateInstance(photoShareType_V2.FullName) as PhotoShareSDK.PhotoShare_LabSide_V2;
                    }

                    if (photoShareType != null)
                    {
                        m_photoShare = assembly.CreateInstance(photoShareType.FullName) as PhotoShareSDK.PhotoShare_LabSide;
                    }
                }
                catch (Exception exc)
                {
                    Utils.GeneralUtils.OnException(exc);
                    m_photoShare = null;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetches one image through the V1 SDK and converts it with PhotoShare_Image_V2.FromV1;
        /// returns null when no V1 instance was loaded or the call fails.
        /// </summary>
        public PhotoShareSDK.PhotoShare_Image_V2 PhotoShare_GetFile(String fileId)
        {
            PhotoShareSDK.PhotoShare_Image_V2 image = null;

            try
            {
                if (m_photoShare != null)
                {
                    PhotoShareSDK.PhotoShare_Image image_v1 = PhotoShare_GetFile_V1(fileId);

                    image = PhotoShareSDK.PhotoShare_Image_V2.FromV1(image_v1);
                }
                else if (m_photoShare_V2 != null)
                {
                }
            }
            catch (Exception exc)
            {
                Utils.GeneralUtils.OnException(exc);
            }

            return image;
        }

        /// <summary>
        /// Calls the V1 plug-in directly; any exception it throws is reported and the method
        /// returns null.
        /// </summary>
        public PhotoShareSDK.PhotoShare_Image PhotoShare_GetFile_V1(String fileId)
        {
            PhotoShareSDK.PhotoShare_Image image = null;

            if (m_photoShare != null)
            {
                try
                {
                    image = m_photoShare.PhotoShare_GetFile(fileId);
                }
                catch (Exception exc)
                {
                    Utils.GeneralUtils.OnException(exc);
                }
            }
            
            return image;
        }

        /// <summary>
        /// Fetches several images through the V1 path and converts each one. Images whose
        /// conversion returns null are dropped, so the list can be shorter than fileIds. If an
        /// exception occurs, the images already converted stay in the result.
        /// </summary>
        public List<PhotoShareSDK.PhotoShare_Image_V2> PhotoShare_GetFiles(String[] fileIds)
        {
            List<PhotoShareSDK.PhotoShare_Image_V2> result = new List<PhotoShareSDK.PhotoShare_Image_V2>();

            try
            {
                if (m_photoShare != null)
                {
                    List<PhotoShareSDK.PhotoShare_Image> result_v1 = PhotoShare_GetFiles_V1(fileIds);
                    for (int i = 0; i < result_v1.Count; ++i)
                    {
                        PhotoShareSDK.PhotoShare_Image_V2 image = PhotoShareSDK.PhotoShare_Image_V2.FromV1(result_v1[i]);
                        if (image != null)
                        {
                            result.Add(image);
                        }
                    }
                }
                else if (m_photoShare_V2 != null)
                {
                }
            }
            catch (Exception exc)
            {
                Utils.GeneralUtils.OnException(exc);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when the SDK is absent or throws; otherwise returns whatever list
        /// the plug-in gives back.
        /// </summary>
        public List<PhotoShareSDK.PhotoShare_Image> PhotoShare_GetFiles_V1(String[] fileIds)
        {
            List<PhotoShareSDK.PhotoShare_Image> result = new List<PhotoShareSDK.PhotoShare_Image>();

            if (m_photoShare != null)
            {
                try
                {
                    result = m_photoShare.PhotoShare_GetFiles(fileIds);
                }
                catch (Exception exc)
                {
                    Utils.GeneralUtils.OnException(exc);
                }
            }

            return result;
        }

        #endregion
    }
}
