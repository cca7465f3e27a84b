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

        /// <summary>
        /// Error codes given with a message: 0 tells something that is no failure, above 0 the call failed.
        /// MessageSeverities and ExceptionLevel are other names the callers use for the same codes.
        /// </summary>
        public class ErrorSeverity
        {
            public const int Warning = 1;
            public const int Error = 2;
        }

        public class MessageSeverities : ErrorSeverity { }

        public class ExceptionLevel : ErrorSeverity { }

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
            SetLastError(errorMsg, ErrorSeverity.Error);
        }

        public static void InsertToLastError(string errorMsg, bool insertToEnd)
        {
            SetLastError(insertToEnd ? m_LastError + errorMsg : errorMsg + m_LastError, m_LastCode);
        }

        /// <summary>
        /// Sets the last error only when no error is set yet, so the first cause is kept
        /// </summary>
        public static void SetLastErrorIfNoError(string errorMsg)
        {
            if (string.IsNullOrEmpty(m_LastError))
                SetLastError(errorMsg);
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

        public static void SetErrorLog(string errorMsg)
        {
            SetErrorLog(errorMsg, ErrorSeverity.Error);
        }

        public static void SetErrorLog(string errorMsg, int errorCode)
        {
            LogWriter.WriteLog("MacOsx_Error", errorMsg + "\r\n" + errorCode.ToString(), 1);
        }
    }
}
