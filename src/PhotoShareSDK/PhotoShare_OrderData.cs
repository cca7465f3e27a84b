using System;
using System.Collections.Generic;

namespace PhotoShareSDK
{
    public class PhotoShare_OrderData
    {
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

        public PhotoShare_Image_V2  GetImageByImageId(string imageId)
        {
            PhotoShare_Image_V2 retImageDate = null;
            String curIndex;

            Dictionary<string, object>.Enumerator curImageListIndex = ImageDataList.GetEnumerator();

            while (curImageListIndex.MoveNext())
            {
                curIndex = curImageListIndex.Current.Key;

                Dictionary<string, object> curFile;

                if (ImageDataList[curIndex] is Dictionary<string, object>)
                {
                    curFile = (Dictionary<string, object>)ImageDataList[curIndex];

                    if (curFile.ContainsKey("Id"))
                    {

                        if ((string)curFile["Id"] == imageId)
                        {
                            retImageDate = new PhotoShare_Image_V2(curFile);
                            break;
                        }

                    }
                }

            }

            return retImageDate;
        }
      
    }

}
