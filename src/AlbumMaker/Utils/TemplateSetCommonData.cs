/*
 * Holds template-set state: a right-to-left flag, page data, template set files and the template
 * set file. Files starts as an empty list, while PagesData and FileTemplateSet start null.
 */
using System.Collections;
using TelbeLia.Files;

namespace AlbumMaker.Utils
{
    public class TemplateSetCommonData
    {

        public bool RightToLeft
        {
            get { return m_rightToLeft; }
            set { m_rightToLeft = value; }
        }

        public ArrayList PagesData
        {
            get { return m_tsPagesData; }
            set { m_tsPagesData = value; }
        }

        public ArrayList Files
        {
            get { return m_templateSetFiles; }
            set { m_templateSetFiles = value; }
        }

        public FileTemplateSet FileTemplateSet
        {
            get { return m_fileTemplateSet; }
            set { m_fileTemplateSet = value; }
        }

        // all TemplateSetFiles
        public ArrayList m_templateSetFiles = new ArrayList();

        // Tempate set file
        public FileTemplateSet m_fileTemplateSet = null;

        // files that contain pages data of album
        protected ArrayList m_tsPagesData = null;
        /// <summary>
        /// Left-to-right until a caller sets it.
        /// </summary>
        protected bool m_rightToLeft = false;
    }
}
