/*
 * Holds simple data shapes. Tester is a string-keyed dictionary that also carries an Id and a
 * second dictionary, while WebObjecInfo and LoginResultC only return fixed literal values from
 * read-only properties.
 */
using System.Collections.Generic;
namespace ObdeVan
{
    class Tester : Dictionary<string, object>
    {
        private string m_Id = string.Empty;
        private Dictionary<string, object> m_InfoList = null;
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        public Dictionary<string, object> InfoList
        {
            get
            {
                // The getter never returns null: a missing or null-assigned list is replaced by a
                // new empty one on the next read.
                if (m_InfoList == null)
                    m_InfoList = new Dictionary<string, object>();
                return m_InfoList;
            }
            set
            { m_InfoList = value; }
        }
    }
    class WebObjecInfo
    {
        public string Description
        {
            get { return "A Wedding image"; }
        }
        public string Copyright
        {
            get { return "Sample Studio Co."; }
        }
        public string Photographer_Name
        {
            get { return "Alex.R"; }
        }
    }
    class LoginResultC
    {
        public string Label
        {
            get { return "Wedding"; }
        }
        public string Id
        {
            get { return "root\\Wedding"; }
        }
        public string Thumbnail
        {
            get { return "http://www.mysite.example/FolderIcon.gif"; }
        }
        public WebObjecInfo InfoList
        {
            // Each read builds a new WebObjecInfo, so two reads never return the same instance.
            get { return new WebObjecInfo(); }
        }
    }
}
