/*
 * Starts the CustomUI editor once no other instance is running and the Hasp licence includes the
 * Customization module. A named system event that exists only while the editor is open marks it as
 * running. CheckIfProgramIsRunning merely tries to open that event, and RunEditor closes it after
 * the editor exits. With no open forms the editor gets its own message loop; otherwise it runs as
 * a modal dialog. The resulting skin name is returned through the out parameter.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using TelbeLia.Utilities;
using TelbeLia.HaspUtil;
using CrossPlatform;

namespace UI_Customisation
{
	public static class UIEditorLoader
	{
        private static string PROGRAM_MUTEX_NAME = "Custom_UI_Configuration_Running";
		private static string m_LastSkinId = string.Empty;
		private static string m_LastMessage = string.Empty;
		public static string LastSkinId { get { return m_LastSkinId; } }
		public static string LastMessage { get { return m_LastMessage; } }

		/// <summary>
		/// Skin switching is allowed in this overload.
		/// </summary>
		public static bool RunEditor(TelbeLia.Utilities.SkinData skin)
		{
			return RunEditor(skin, true);
		}
		public static bool RunEditor(TelbeLia.Utilities.SkinData skin, bool canChangeSkin)
		{
			string lastSkinId = string.Empty;
			return RunEditor(skin, canChangeSkin, out lastSkinId);
		}
		public static bool RunEditor(TelbeLia.Utilities.SkinData skin, bool canChangeSkin, out string lastSkinId)
		{
			lastSkinId = string.Empty;
			// No open forms is taken to mean no UI has started yet. Visual-style settings have to
			// be applied before the first window is created, and any failure doing so is ignored.
			bool standalone = Application.OpenForms.Count == 0;
			if (standalone)
			{
				try
				{
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
				}
				catch(Exception ex)
				{
					string error = ex.Message;
				}
			}
			string msg = string.Empty;
            // Returning here happens before the event is created, so nothing needs releasing.
            if (!CheckIfCanRun(ref msg))
				return false;

			CustomUI editor = new CustomUI();
			editor.CurrentSkin = skin;
			editor.CanSwitchSkins = canChangeSkin;
			// Create a new synchronization event.
			EventWaitHandle myEvent = new EventWaitHandle(true, EventResetMode.ManualReset, PROGRAM_MUTEX_NAME);

			if (standalone)
			{
				Application.Run(editor);
			}
			else
			{
				editor.ShowDialog();
			}
			myEvent.Close();

			// When switching is allowed the user may have picked another skin, so the name comes
			// from the editor rather than from the argument.
			if (canChangeSkin)
			{
				lastSkinId = editor.CurrentSkin.Name;
			}
			else
			{
				lastSkinId = skin.Name;
			}
			m_LastSkinId = lastSkinId;
			editor.Dispose();
			msg = string.Empty;
			return true;
		}

        private static bool CheckIfCanRun(ref string resultMsg)
        {
            if (CheckIfProgramIsRunning())
            {
                CultureSupport.ShowMessageBox("Custom UI Configuration is allready running.", "Custom UI Configuration");
                return false;
            }
            int id = -1;
            InsertHaspDlg dlg = new InsertHaspDlg();
            // Shows the insert-dongle dialog after each failed read and keeps retrying until an ID
            // is found. Any result other than OK gives up.
            while (!Hasp.GetHaspId(ref id))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
            }
            HaspCntl o_hcntl = new HaspCntl();
            if (o_hcntl.Initialize())
            {
                if (o_hcntl.Check())
                {
                    if (!o_hcntl.HasModule(ProgramModule.Customization))
                    {
                        CultureSupport.ShowMessageBox("Your license does not support the requested function.", "Custom UI Configuration");
                        return false;
                    }
                }
                else
                {
                    CultureSupport.ShowMessageBox("Your Hasp is not valid. Check your Hasp expiration date.", "Custom UI Configuration");
                    return false;
                }
            }
            else
            {
                CultureSupport.ShowMessageBox("Your Hasp is not valid.", "Custom UI Configuration");
                return false;
            }
            return true;
        }

        private static bool CheckIfProgramIsRunning()
        {
            EventWaitHandle executablerunning;
            try
            {
                // OpenExisting throws when no event with this name exists, which yields false. The
                // handle is closed at once so the probe does not keep the event alive.
                executablerunning = EventWaitHandle.OpenExisting(PROGRAM_MUTEX_NAME);
                executablerunning.Close();

            }
            catch
            {
                return false;
            }
            return true;
        }

	}
}
