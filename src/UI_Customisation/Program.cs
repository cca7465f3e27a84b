using System.Windows.Forms;
using TelbeLia;
using TelbeLia.Forms;
using System.Threading;


namespace UI_Customisation
{
    static class Program
    {
        private static string PROGRAM_MUTEX_NAME = "Custom_UI_Configuration_Running";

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
