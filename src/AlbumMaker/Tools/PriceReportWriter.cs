/*
 * Writes the album price list as a small XML file and can then open it with whatever program the
 * shell associates with that file. CreateReport opens one UTF-16 writer and passes it to
 * WriteHeader, WriteContent and WriteFooter in that order, because the header opens the report
 * element and only the footer closes it. Any exception becomes a false result, its message is kept
 * in LastError, and the writer is closed either way.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

using TelbeLia;
using TelbeLia.Files;
using TelbeLia.Utilities;
using AlbumMaker.Utils;

namespace AlbumMaker.Tools
{
    class PriceReportWriter
    {
        #region public properties

        /// <summary>
        /// Message of the exception that ended the last CreateReport call. It is reset to empty at
        /// the start of every call, so it is empty after a success.
        /// </summary>
        public string LastError
        {
            get { return m_lastError; }
        }

        #endregion

        #region protected members

        protected CommonData m_commonData = null;
        protected string m_lastError = "";

        #endregion

        #region ctor

        public PriceReportWriter(CommonData commonData)
        {
            m_commonData = commonData;
        }      

        #endregion

        #region public methods

        /// <summary>
        /// Create price report
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool CreateReport(string filename, bool show)
        {
            bool bRetVal = true;
            m_lastError = "";

            StreamWriter Myfile = null;
            try
            {
                // Overwrites any existing file, since append is false. A path that cannot be
                // opened throws here and is reported like any later write failure.
                Myfile = new StreamWriter(filename, false,
                System.Text.Encoding.Unicode);

                WriteHeader(Myfile);
                WriteContent(Myfile);
                WriteFooter(Myfile);
            }
            catch (Exception ex)
            {
                m_lastError = ex.Message;
                bRetVal = false;
            }
            finally
            {
                if (Myfile != null)
                    Myfile.Close();
            }

            // The file is opened only when it was written completely. The ShellExecute result is
            // not checked, so a failure to open does not change the return value.
            if (bRetVal && show)
                Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", filename, null, null, (int)Win32Api.Shell.ShellShowCmd.SW_SHOWNORMAL);

            return bRetVal;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Write Header
        /// </summary>
        protected void WriteHeader(StreamWriter file)
        {
            // write header
            string configData;
            configData = "<?xml version=\"1.0\" ?>";
            file.WriteLine(configData);
            // The stylesheet name is relative, so a viewer looks for it beside the written file.
            configData = "<?xml-stylesheet type=\"text/xsl\" href=\"PriceList.xsl\"?>";
            file.WriteLine(configData);
            configData = "<report>";
            file.WriteLine(configData);

            // get all text
            configData = "<report_title>" + ApplicationTexts.Global.Text(10538) + "</report_title>";
            file.WriteLine(configData);

            configData = "<albums_title>" + ApplicationTexts.Global.Text(131) + "</albums_title>";
            file.WriteLine(configData);

            configData = "<prices_title>" + ApplicationTexts.Global.Text(10629) + "</prices_title>";
            file.WriteLine(configData);
        }

        /// <summary>
        /// Write Content
        /// </summary>
        protected void WriteContent(StreamWriter file)
        {
            string configData;
            TemplateFileAlbumType physAlbum;
            string price;

            // Each album gives one four-line block in list order. For example, an album named A
            // priced "10" gives <album>, <name>A</name>, <price>10</price>, </album>. An empty
            // list leaves only the titles.
            for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
            {
                // An entry that is not a TemplateFileAlbumType throws here, which makes
                // CreateReport return false with a partly written file.
                physAlbum = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                price = m_commonData.GetPrice(physAlbum.AlbumTypeData);

                configData = "<album>";
                file.WriteLine(configData);
                configData = "<name>" + System.Security.SecurityElement.Escape(physAlbum.AlbumTypeData.Name) + "</name>";
                file.WriteLine(configData);
                configData = "<price>" + price + "</price>";
                file.WriteLine(configData);
                configData = "</album>";
                file.WriteLine(configData);
            }
        }

        /// <summary>
        /// Write footer
        /// </summary>
        protected void WriteFooter(StreamWriter file)
        {
            string configData = "</report>";
            file.WriteLine(configData);
        }

        #endregion
    }
}
