using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace TelbeLia.Utilities
{
    public class TemplateCollection
    {
        public List<string> TemplatesFilterList
        {
            get
            {
                return m_TemplatesFilterList;
            }
        }

        public List<string> TemplatesImageLocations
        {
            get
            {
                return m_TemplatesImageLocations;
            }
        }

        List<string> m_TemplatesFilterList = new List<string>();
        List<List<string>> m_Templates = new List<List<string>>();
        List<int> m_TemplatesNumOfPages = new List<int>();
        List<string> m_TemplatesCurrentList = new List<string>();
        List<string> m_TemplatesImageLocations = new List<string>();
        TelbeLia.Objects.AlbumPageType m_pageType = TelbeLia.Objects.AlbumPageType.Middle;
        AlbumMakerCfg m_parent;

        public TemplateCollection(AlbumMakerCfg parent)
        {
            m_parent = parent;
        }

        public TemplateCollection(AlbumMakerCfg parent, TelbeLia.Objects.AlbumPageType pageType)
        {
            m_parent = parent;
            m_pageType = pageType;
        }

        public void RefreshTemplateList()
        {
            m_TemplatesFilterList.Clear();
            m_TemplatesImageLocations.Clear();
            m_Templates.Clear();
            m_TemplatesNumOfPages.Clear();
            m_TemplatesCurrentList.Clear();
            m_TemplatesFilterList.Add(ApplicationTexts.Global.Text(12000));
            m_Templates.Add(new List<string>());
            m_TemplatesNumOfPages.Add(0);
            //Get the Data of all the templates
            List<TemplateDataInfo> templateData = new List<TemplateDataInfo>();
            ObdeVan.ObdeVan.Config.ReadTemplateData(templateData);
            TelbeLia.Objects.AlbumPageType pageType = TelbeLia.Objects.AlbumPageType.Middle;
            TelbeLia.Objects.AlbumOrderData.AlbumPage page;
            if (m_pageType == TelbeLia.Objects.AlbumPageType.Middle)
            {
            }
            else if (m_pageType == TelbeLia.Objects.AlbumPageType.None)
            {
                //In case that the page adding process was from the Cover menu and the page type is None
                //we pass on the page number and add the relevant cover type templates to the template pages list
                page = (TelbeLia.Objects.AlbumOrderData.AlbumPage)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages[ObdeVan.ObdeVan.Config.CommonData.Page1];
                pageType = page.PageType;
            }
            else
            {
                //In case that the page adding process was from the Cover menu and the page type is cover
                //we check what is the current cover type and add the relevant templates accordingly to the template pages list
                for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages.Count; i++)
                {
                    page = (TelbeLia.Objects.AlbumOrderData.AlbumPage)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumOrderData.Pages[i];
                    if (page.PageType == TelbeLia.Objects.AlbumPageType.SpiralCover
                        || page.PageType == TelbeLia.Objects.AlbumPageType.SpreadCover)
                    {
                        pageType = page.PageType;
                        break;
                    }
                }
            }
            for (int i = 0; i < 100; i++)
            {
                ArrayList currList = new ArrayList();
                AlbumMaker.Utils.GeneralUtils.FindMatchingTemplates(i, currList, templateData, false, pageType);
                if (currList.Count == 0)
                {
                    continue;
                }
                //Adding a new template filter to the templates filter list 
                //and adding a list of templates that this filter contains to the templates list
                m_TemplatesFilterList.Add(ApplicationTexts.Global.Text(12001) + " " + i.ToString() + " " + ApplicationTexts.Global.Text(12002));
                m_Templates.Add(new List<string>());
                for (int j = 0; j < currList.Count; j++)
                {
                    m_Templates[m_Templates.Count - 1].Add((string)currList[j]);
                }
                // Add all templates to the all templates list
                m_Templates[0].AddRange(m_Templates[m_Templates.Count - 1]);
                m_TemplatesNumOfPages.Add(i);
                SelectTemplateFilter(0);
            }
        }

        public void SelectTemplateFilter(int index)
        {
            if (index < 0 || index >= m_Templates.Count)
            {
                CrossPlatform.Tracer.SetLastError("ClickedAddPageSelectFilter: index " + index.ToString() + " is out of range");
                return;
            }
            m_TemplatesImageLocations.Clear();
            m_TemplatesCurrentList.Clear();
            for (int i = 0; i < m_Templates[index].Count; i++)
            {
                m_TemplatesCurrentList.Add(m_Templates[index][i]);
                m_TemplatesImageLocations.Add(System.IO.Path.Combine(m_Templates[index][i], "SampleImage.jpg"));
            }
        }

        public void SelectTemplateFilterByPageNum(int pageNum)
        {
            if (m_TemplatesNumOfPages.Count == 0)
            {
                CrossPlatform.Tracer.SetLastError("SelectTemplateFilterByPageNum: 'RefreshTemplateList' was not run");
                return;
            }
            //The reason that we begin the loop the value of  1 is that 0 is the place of all templates
            int resIndex = -1;
            for (int i = 1; i < m_TemplatesNumOfPages.Count; i++)
            {
                if (m_TemplatesNumOfPages[i] > pageNum)
                {
                    resIndex = i - 1;
                    break;
                }
                if (m_TemplatesNumOfPages[i] == pageNum)
                {
                    resIndex = i;
                    break;
                }
            }
            if (resIndex != -1)
            {
                SelectTemplateFilter(resIndex);
            }
            else
            {
                // there is not match, get the max
                SelectTemplateFilter(m_TemplatesNumOfPages.Count - 1);
            }
        }

        public string GetTemplatePck(int index)
        {
            if (index < 0 || index >= m_TemplatesCurrentList.Count)
            {
                CrossPlatform.Tracer.SetLastError("ClickedAddPageSelectTemplate: Index " + index.ToString() + " was out of range");
                return string.Empty;
            }
            string templatePath = m_TemplatesCurrentList[index];
            string templatePck = Path.GetFileNameWithoutExtension(templatePath) + ".pck";
            string fullPath = Path.Combine(templatePath, templatePck);
            return fullPath;
        }
    }
}
