using System;
using System.Text;
using System.IO;

using TelbeLia.Utilities;
using TelbeLia.Objects;
using CrossPlatform;
using AlbumMaker.Utils;

namespace AlbumMaker.Tools
{
    public class HTMLPreviewCreator
    {
        #region protected members

        protected CommonData m_commonData = null;

        protected string m_previewPath = "";
        #endregion

        #region public methods

        public HTMLPreviewCreator(CommonData commonData, string path)
        {
            this.m_commonData = commonData;

            m_previewPath = path + OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + "_Preview";
        }

        public string CreateHTMLPreview()
        {
            if (!CopyHTMLFiles())
                return "";

            if (!CopySampleImages())
                return "";

            return m_previewPath + OsUtils.DirSepStr + "Album.htm";
        }

        #endregion

        #region protected methods

        protected void MakeFileWritable()
        {
            string[] fileNames = Directory.GetFiles(m_previewPath);
            string fileName;

            for (int i = 0; i < fileNames.Length; i++)
            {
                fileName = fileNames[i];
                File.SetAttributes(fileName, FileAttributes.Normal);
            }

            // check if the sub-folder exists
            if (!Directory.Exists(HTMLFilesPath()))
                return;

            fileNames = Directory.GetFiles(HTMLFilesPath());

            for (int i = 0; i < fileNames.Length; i++)
            {
                fileName = fileNames[i];
                File.SetAttributes(fileName, FileAttributes.Normal);
            }
        }

        protected bool CopyFileToHTMLFolder(string fileName)
        {
            try
            {
                File.Copy(OsUtils.ApplicationStartup + OsUtils.DirSepStr + fileName,
                               HTMLFilesPath() + OsUtils.DirSepStr + fileName, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                CultureSupport.ShowMessageBox(ex.Message);
                return false;
            }

            return true;
        }

        protected bool CopyHTMLFiles()
        {
            try
            {
                if (Directory.Exists(m_previewPath))
                {
                    MakeFileWritable();
                    try
                    {
                        if (Directory.Exists(HTMLFilesPath()))
                            FileSupport.DeleteDirectory(HTMLFilesPath(), true);

                        FileSupport.DeleteDirectory(m_previewPath, true);
                    }
                    catch (Exception ee)
                    {
                        CultureSupport.ShowMessageBox(ee.Message);
                    }
                }

                Directory.CreateDirectory(m_previewPath);
                CreateHTMLFile(m_previewPath + OsUtils.DirSepStr + "Album.htm");
                Directory.CreateDirectory(HTMLFilesPath());

                if (!CopyFileToHTMLFolder("Style.css"))
                    return false;

                if (!CopyFileToHTMLFolder("left.gif"))
                    return false;

                if (!CopyFileToHTMLFolder("left_end.gif"))
                    return false;

                if (!CopyFileToHTMLFolder("right.gif"))
                    return false;

                if (!CopyFileToHTMLFolder("right_end.gif"))
                    return false;

                if (!CopyFileToHTMLFolder("script.js"))
                    return false;

                CreateJavaScriptFile();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                CultureSupport.ShowMessageBox(ex.Message);
                return false;
            }

            return true;
        }

        protected void WriteButtonsLine(StreamWriter tw)
        {
            tw.WriteLine("<TR bgColor='White'> <TD align='center'> <table bgColor='White'> <tr><td width=120px>&nbsp;</td>");
            tw.WriteLine("<td><a onclick='First()'><IMG src='Album_files/left_end.gif' border='0'></a></td>");
            tw.WriteLine("<td><a onclick='Back()'><IMG src='Album_files/left.gif' border='0'></a></td>");
            tw.WriteLine("<td><a onclick='Next()'><IMG src='Album_files/right.gif' border='0'></a></td>");
            tw.WriteLine("<td><a onclick='Last()'><IMG src='Album_files/right_end.gif' border='0'></a></td>");

            string name = GeneralUtils.GetAlbumPageName(m_commonData, 0);
            tw.WriteLine("<td width=75>&nbsp;</td><td width=100 al><a id='page_a' class='page_lbl'>" + name + "</a></td>");
            tw.WriteLine("</tr>");
        }

        protected void WriteHeadAndStyles(StreamWriter tw)
        {
            tw.WriteLine("<head>");
            tw.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\" />");
            tw.WriteLine("<title>");
            tw.WriteLine(ApplicationTexts.Global.Text(10500));
            tw.WriteLine("</title>");

            tw.WriteLine("<script type='text/javascript' src='Album_files/script_params.js'></script>");
            tw.WriteLine("<script type='text/javascript' src='Album_files/script.js'>\t</script>");
            tw.WriteLine("<link rel='stylesheet' type='text/css' href='Album_files/Style.css'/>");
            tw.WriteLine("<style type=\"text/css\">");
            tw.WriteLine(".body {");
            if (ApplicationTexts.Global.RightToLeft)
                tw.WriteLine("direction:rtl;");
            else
                tw.WriteLine("direction:ltr;");
            tw.WriteLine("}");
            tw.WriteLine("</style></head>");
        }

        protected void CreateHTMLFile(string htmlPath)
        {
            string error = "";

            string strTitle = ApplicationTexts.Global.Text(10506);

            string strNumber = strTitle + " " + m_commonData.AlbumOrderData.OrderData.Number;

            StreamWriter Myfile = null;
            try
            {
                Myfile = new StreamWriter(htmlPath, false,
                System.Text.Encoding.Unicode);

                Myfile.WriteLine("<html>");

                WriteHeadAndStyles(Myfile);

                Myfile.WriteLine("<body>");

                Myfile.WriteLine("<table class=middle_tbl cellSpacing=0 cellPadding=0 width=600 height=491 align=center border=2 bgcolor=white>");

                Myfile.WriteLine("<tr><td class=title>" + strNumber + " <br> <br></td></tr>");
                Myfile.WriteLine("<TR><TD align='center' width=600px bgcolor=White>&nbsp;<img align=middle src='Album_files/1.jpg' name='ImgSample'></TD></TR>");

                WriteButtonsLine(Myfile);

                Myfile.WriteLine("</table>");

                Myfile.WriteLine("</body>");
                Myfile.WriteLine("</html>");


            }
            catch (Exception ex)
            {
                error = ex.Message;
                throw;
            }
            finally
            {
                if (Myfile != null)
                    Myfile.Close();
            }
        }

        protected void CreateJavaScriptFile()
        {
            string indexPath = HTMLFilesPath() + OsUtils.DirSepStr + "script_params.js";

            StreamWriter Myfile = new StreamWriter(indexPath, false,
            System.Text.Encoding.UTF8);

            string strTitle = ApplicationTexts.Global.Text(10506);

            Myfile.WriteLine("var title = '" + strTitle + " " + m_commonData.AlbumOrderData.OrderData.Number + "';");
            Myfile.WriteLine("var numPics  = " +
                             m_commonData.AlbumOrderData.Pages.Count + ";");
            Myfile.WriteLine("var labels = new Array()");

            for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++)
            {
                string name = GeneralUtils.GetAlbumPageName(m_commonData, i);
                Myfile.WriteLine("labels[" + i.ToString() + "] = \"" + name + "\";");
            }

            Myfile.Close();
        }

        /// <summary>
        /// Get the path to the sample
        /// </summary>
        /// <returns></returns>
        private string GetSamplePath(int index)
        {
            string path = string.Empty;
            bool completeSampleFound = false;
            if ((completeSampleFound = m_commonData.AlbumData.AlbumTypeData.EditableCover))
            {
                AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[index];
                if ((completeSampleFound = (page.PageType == AlbumPageType.SpreadCover ||
                                            page.PageType == AlbumPageType.SpiralCover)))
                {
                    completeSampleFound = GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData);
                }
            }

            if (completeSampleFound)
            {
                // find the entry that corresponds to the color and material
                foreach (AlbumCoverData cover in m_commonData.AlbumData.AlbumTypeData.AlbumCovers)
                {
                    // compare the sample with the cover color and material
                    if (string.Compare(m_commonData.AlbumData.AlbumOrderData.CoverColor,
                                        cover.Color, true,
                                        System.Globalization.CultureInfo.InvariantCulture) == 0 &&
                        string.Compare(m_commonData.AlbumData.AlbumOrderData.CoverMaterial,
                                        cover.Material, true,
                                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        path = Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder,
                                                         m_commonData.AlbumData.AlbumTypeData.Name),
                                                cover.PictureFileName);
                        break;
                    }
                }
            }
            else
            {
                path = GeneralUtils.GetSamplePath(m_commonData.AlbumData.AlbumOrderData, m_commonData, index);
            }

            // cannot get a sample -  show a default image
            if (path == string.Empty)
            {
                path = Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg");
            }
            return path;
        }

        protected bool CopySampleImages()
        {
            string path = HTMLFilesPath();
            for (int i = 0; i < m_commonData.AlbumOrderData.Pages.Count; i++)
            {
                try
                {
                    File.Copy(GetSamplePath(i), Path.Combine(path, (i + 1).ToString() + ".jpg"), true);
                }
                catch (Exception ex)
                {
#if DEBUG
                    System.Diagnostics.Debug.WriteLine(ex.Message);
#endif
                    return false;
                }
            }

            return true;
        }

        protected string HTMLFilesPath()
        {
            return m_previewPath + OsUtils.DirSepStr + "Album_files";
        }
        #endregion
    }
}
