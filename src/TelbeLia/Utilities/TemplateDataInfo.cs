#region Using directives

using System;

using TelbeLia.Objects;
using CrossPlatform;

#endregion

namespace TelbeLia.Utilities
{
    /// <summary>
    /// This class holds all the data of a template
    /// that is needed by the outside 
    /// </summary>
    public class TemplateDataInfo
    {
        #region Private Members

        // The name of the panorama
        private string m_templatePck = string.Empty;

        /// <summary>
        /// The number of options for images to occur on the 
        /// template.
        /// </summary>
        private int m_numberOfPictures = 0;

        /// <summary>
        /// What kind of template is this - Pano / Collage / Single
        /// This is relevant if we want to change the freeze attribute of
        /// an embeded movie
        /// </summary>
        private AlbumPageType m_pageType = AlbumPageType.None;
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the template pck
        /// </summary>
        public string TemplatePck
        {
            get { return m_templatePck; }
        }

        /// <summary>
        /// Gets the nmber of cells allowed on the collage
        /// </summary>
        /// <value>The number of cells.</value>
        public int NumberOfPictures
        {
            get { return m_numberOfPictures; }
        }

        /// <summary>
        /// What kind of template is this?
        /// </summary>
        public AlbumPageType PageType
        {
            get { return this.m_pageType; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateDataInfo"/> class.
        /// </summary>
        /// <param name="templatePck">The template pck.</param>
        public TemplateDataInfo(string templatePck, int numOfPictures, AlbumPageType pageType)
        {
            m_templatePck = templatePck;
            m_numberOfPictures = numOfPictures;
            this.m_pageType = pageType;
        }
        #endregion
    }
}
