/*
 * Holds per-order data: an SDK type number, an internal id and a dictionary of image entries, each
 * expected to be a nested dictionary of image fields. GetImageByImageId scans those entries and
 * wraps the first one whose "Id" matches in a PhotoShare_Image_V2.
 */
using System;
using System.Collections.Generic;

namespace PhotoShareSDK
{
    public class PhotoShare_OrderData
    {
        /// <summary>
        /// Defaults to 2 unless a caller sets another value.
        /// </summary>
        private int m_SdkType = 2;

        public  int     SdkType
        {
            get
            {
                return m_SdkType;
            }
            set
            {
              m_SdkType = value;
            }
        }

        private string m_InternalPhotoShareId = string.Empty;

        public  string     InternalPhotoShareId
        {
            get
            {
                return m_InternalPhotoShareId;
            }
            set
            {
                m_InternalPhotoShareId = value;
            }
        }

        private Dictionary<string, object> m_ImageDataList = new Dictionary<string, object>();

        public Dictionary<string, object> ImageDataList
        {
            get
            {
                return m_ImageDataList;
            }
            set
            {
                m_ImageDataList = value;
            }
        }

        /// <summary>
        /// Entry keys are ignored; matching uses only each entry's own "Id" field, with ordinal
        /// string equality. Non-dictionary entries and entries without "Id" are skipped, and a
        /// non-string "Id" throws InvalidCastException. Returns null when nothing matches, and
        /// otherwise wraps the stored dictionary itself, so edits through the result change this
        /// order's data.
        /// </summary>
        public PhotoShare_Image_V2  GetImageByImageId(string imageId)
        {
            PhotoShare_Image_V2 foundImage = null;
            String imageKey;

            Dictionary<string, object>.Enumerator imageEnumerator = ImageDataList.GetEnumerator();

            while (imageEnumerator.MoveNext())
            {
                imageKey = imageEnumerator.Current.Key;

                Dictionary<string, object> imageData;

                if (ImageDataList[imageKey] is Dictionary<string, object>)
                {
                    imageData = (Dictionary<string, object>)ImageDataList[imageKey];

                    if (imageData.ContainsKey("Id"))
                    {

                        if ((string)imageData["Id"] == imageId)
                        {
                            foundImage = new PhotoShare_Image_V2(imageData);
                            break;
                        }

                    }
                }

            }

            return foundImage;
        }
      
    }

}
