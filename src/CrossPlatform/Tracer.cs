using TelbeLia.Files;

namespace CrossPlatform
{
    public class Tracer
    {
        private static bool m_enableTrace = true;
        private static int m_counter = 0;
        private static int m_LastCode = 0;
        private static string m_LastError = string.Empty;

        public static bool EnableTrace { get { return m_enableTrace; } set { m_enableTrace = value; } }

        public static void Trace(string str)
        {
            if (!m_enableTrace)
                return;

            LogWriter.WriteLog("Debug", str, 1);
        }
        
        public static string GetLastError()
        {
            return m_LastError;
        }

        public static int GetLastCode()
        {
            return m_LastCode;
        }

        public static void SetLastError(string errorMsg)
        {
            SetLastError(errorMsg, 2);
        }

        public static void InsertToLastError(string errorMsg, bool insertToEnd)
        {
            SetLastError(errorMsg + m_LastError, m_LastCode);
        }

        public static void SetLastError(string errorMsg, int errorCode)
        {
            if (string.IsNullOrEmpty(errorMsg))
            {
                m_LastError = string.Empty;
                m_LastCode = 0;
            }
            else
            {
                m_LastError = errorMsg;
                m_LastCode = errorCode;
                SetErrorLog(m_LastError, m_LastCode);
            }
        }

        public static void SetErrorLog(string errorMsg, int errorCode)
        {
            LogWriter.WriteLog("MacOsx_Error", errorMsg + "\r\n" + errorCode.ToString(), 1);
        }
    }
}
