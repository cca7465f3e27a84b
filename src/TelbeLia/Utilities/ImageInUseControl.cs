#region Using directives

using System.Collections;
using System.Collections.Generic;
using TelbeLia.Files;
using TelbeLia.Objects;

using ObdeVan;

#endregion

namespace TelbeLia.Utilities
{
    public class ImageInUseControl 
    {
        #region Public Properties

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <value>The list.</value>
        public SortedList<string, int> ImagesList
        {
            get 
            {
                string tmpString = "Retrieved list of images:\r\n";
                for (int i = 0; i < m_imagesList.Count; i++)
                    tmpString = tmpString + "===================\r\n" + m_imagesList.Values[i] + "\r\n";
                tmpString = tmpString + "===================\r\n>>>> " + m_imagesList.Count + " IAGES <<<<";
                LogWriter.WriteLog("ImageTracer", tmpString);

                return m_imagesList; 
            }
        }

        #endregion

        #region Public Methods

        public void ResetImages()
        {
            LogWriter.WriteLog("ImageTracer", "ResetImages");

            m_imagesList.Clear();
        }

        /// <summary>
        /// This function should be called when an image was added to the album (explicitly)
        /// </summary>
        /// <param name="imageName">the image name to add</param>
        public void ImageAddedToPage(string imageName)
        {
            // See if the image is in the album
            ArrayList images = ObdeVan.ObdeVan.Config.CommonData.Files;
            int imageIndex = -1;
            string listAsString = string.Empty;
            for (int index = 0; index < images.Count; index++)
            {
                if (images[index] != null)
                {
                    AlbumPicFileData albumImage = (AlbumPicFileData)images[index];
                    listAsString = listAsString + "[" + albumImage.Name + "]";

                    if (albumImage.Name == imageName)
                    {
                        imageIndex = index;
                        break;
                    }
                }
            }

            if (imageIndex == -1)
            {
                LogWriter.WriteLog("ImageTracer", "ImageAddedToPage( " + imageName + ")\r\nImage does not exists in Pictures file list\r\n" + listAsString);
                return;
            }

            // Add it to the list or increase its 
            if (m_imagesList.ContainsKey(imageName))
                m_imagesList[imageName] = m_imagesList[imageName] + 1;
            else
                m_imagesList.Add(imageName, 1);

            LogWriter.WriteLog("ImageTracer", "ImageAddedToPage( " + imageName + ")\r\nNow have " + m_imagesList.Count + " images");
        }

        /// <summary>
        /// Removes the image sent by the name from the list
        /// </summary>
        /// <param name="imageName">the name of the image to remove</param>
        public void ImageRemovedFromPage(string imageName)
        {
            string tempLog = "*** But could not find the image in the list, so still have " + m_imagesList.Count + " images";
            if (m_imagesList.ContainsKey(imageName))
            {
                tempLog = "Which was " + m_imagesList[imageName] + " times in the album\r\n";

                m_imagesList[imageName] = m_imagesList[imageName] - 1;

                if (m_imagesList[imageName] <= 0)
                    m_imagesList.Remove(imageName);

                tempLog = tempLog + "Now have " + m_imagesList.Count + " images";
            }

            LogWriter.WriteLog("ImageTracer", "ImageRemovedFromPage( " + imageName + ")\r\n" + tempLog);
        }

        /// <summary>
        /// Sets the image as not being in use
        /// </summary>
        /// <param name="imageName">the name of the image to mark as unused</param>
        public void ImageRemovedFromAlbum(string imageName)
        {
            string tempLog = "*** But could not find the image in the list, so still have " + m_imagesList.Count + " images";
            if (m_imagesList.ContainsKey(imageName))
            {
                m_imagesList.Remove(imageName);
                tempLog = "Now have " + m_imagesList.Count + " images";
            }

            LogWriter.WriteLog("ImageTracer", "ImageRemovedFromAlbum( " + imageName + ")\r\n" + tempLog);
        }

        /// <summary>
        /// Checks if the image is in use or not
        /// </summary>
        /// <param name="imageName">the image name</param>
        /// <returns>true if the file is in use, false otherwise</returns>
        public bool IsImageInUse(string imageName)
        {
            bool tmpReturnVal = m_imagesList.ContainsKey(imageName);

            LogWriter.WriteLog("ImageTracer", "IsImageInUse( " + imageName + ") returned " + tmpReturnVal.ToString());

            return tmpReturnVal;
        }

        /// <summary>
        /// Returns the number of appearences in album (on each page)
        /// </summary>
        /// <param name="imageName">name of the image</param>
        /// <returns>The number of appearences in album</returns>
        public int NumOfAppearencesInAlbum(string imageName)
        {
            int tmpIndex = -1;

            tmpIndex = m_imagesList.IndexOfKey(imageName);

            if (tmpIndex >= 0)
                return m_imagesList.Values[tmpIndex];

            return 0;
        }

        #endregion
        
        #region Private Members

        private SortedList<string, int> m_imagesList = new SortedList<string,int>();

        #endregion
    }
}
