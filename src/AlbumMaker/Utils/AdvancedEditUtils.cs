/*
 * Advanced editing of a template set page: the page's pck file is opened in the template maker
 * that comes with the album editor, and the page is read back when the editor changed it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using CrossPlatform;
using TelbeLia.Files;

namespace AlbumMaker.Utils
{
    public static class AdvancedEditUtils
    {
        public const string TEMPLATE_MAKER_EXE = "TemplateMaker.exe";

        /// <summary>
        /// Edits the page in the template maker and reloads it. Returns true when the page was
        /// changed and reloaded, so the caller redraws it.
        /// </summary>
        public static bool EditTemplateSetPage(Form owner, CommonData commonData, int pageIndex)
        {
            if (commonData.DisplayType != DisplayTypes.TemplateSet || pageIndex < 0 || pageIndex >= commonData.PagesData.Count)
                return false;

            string pckPath = GeneralUtils.GetPckPath(commonData, pageIndex, DisplayTypes.TemplateSet);
            if (!File.Exists(pckPath))
                return false;

            DateTime lastWrite = File.GetLastWriteTime(pckPath);
            Cursor cursor = owner.Cursor;
            owner.Cursor = Cursors.WaitCursor;
            bool edited = new ExtenalComponentUtility(Path.Combine(OsUtils.ApplicationStartup, TEMPLATE_MAKER_EXE)).Start("\"" + pckPath + "\"");
            owner.Cursor = cursor;
            if (!edited || File.GetLastWriteTime(pckPath) == lastWrite)
                return false;

            TemplateFileSingle template = new TemplateFileSingle();
            if (!template.ReadTemplateTextOnly(pckPath))
                return false;
            ((PageData)commonData.PagesData[pageIndex]).TemplateFileSingle = template;
            return true;
        }
    }
}
