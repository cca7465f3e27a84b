using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeLia;
using TelbeLia.Utilities;
using System.Threading;
using CrossPlatform;


namespace UI_Customisation
{
    static class Program
    {
        private static string PROGRAM_MUTEX_NAME = "Custom_UI_Configuration_Running";

        /// <summary>
        /// Opens the editor on the first skin under Skins beside the program (the common folder of
        /// an installation), named and placed as SkinConfig lays a skin out; Open Design offers
        /// the others. RunEditor checks the dongle and the single instance.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The editor shows its messages (the quit question among them), as the album editor's Main does.
            CultureSupport.HideMessageBox = false;
            SkinData skin = null;
            List<SkinConfig> skins = SkinConfig.BuildSkinConfigList(OsUtils.ApplicationStartup);
            if (skins != null && skins.Count > 0)
                skin = new SkinData(ConfigUtil.GetLangName(skins[0], "English"), skins[0].DataFolder, skins[0].ResourcesFolder);
            UIEditorLoader.RunEditor(skin);
        }

       /// <summary>
       /// Retorna si el programa (exe) ya se inició.
       /// </summary>
       /// <returns></returns>
        private static bool CheckIfProgramIsRunning()
        {
            try
            {
                // could only open it ... it exists
                EventWaitHandle wh = EventWaitHandle.OpenExisting(PROGRAM_MUTEX_NAME);
                wh.Close();
            }
            catch
            {
                // if it throws an exception then it can't be already open
                return false;
            }
            return true;
        }
    }
}
