/*
 * Holds the state of one asynchronous operation. A caller names the operation with Init, a worker
 * stores the outcome with SetResult, and a reader collects it with GetResult, which also copies
 * the stored message and code into Tracer's last error. The state, result and extra-parameter
 * accessors share one private lock. SendThreadProcFinishedEvent and CurrentMethod are read without
 * it. On a Mac, SetResult also fires a notification through ObdeVan.ElmeFen.RunStringMethod so a
 * listener learns the result is ready.
 */
using ObdeVan;

namespace CrossPlatform
{
    /// <summary>
    /// OSX: Used for async operations.
    /// When a result is set, the ThreadProcFinished notification is sent: ObdeVan.XCode:ThreadProcFinished.
    /// </summary>
    public class ThreadProcData
    {
        #region Properties
        /// <summary>
        /// Init sets this back to true, so turning the notification off must happen after Init.
        /// </summary>
        public bool SendThreadProcFinishedEvent { get { return m_sendThreadProcFinishedEvent; } set { m_sendThreadProcFinishedEvent = value; } }
        public string CurrentMethod { get { return m_CurrentMethod; } }

        /// <summary>
        /// The values of CurrentState: started, running, and finished with its result set (10).
        /// </summary>
        public class ThreadStates
        {
            public readonly int STARTED = 1;
            public readonly int RUNNING = 2;
            public readonly int FINISHED = 10;
        }

        /// <summary>
        /// A single static instance shared by all ThreadProcData objects. Its fields are readonly
        /// instance fields, not constants, so callers reach them through Status.
        /// </summary>
        private static readonly ThreadStates m_status = new ThreadStates();
        public ThreadStates Status { get { return m_status; } }

        /// <summary>
        /// Starts at 0, which has no name in ThreadStates, until Init sets STARTED.
        /// </summary>
        public int CurrentState
        {
            get
            {
                lock (m_threadLock)
                {
                    return m_CurrentState;
                }
            }
            set
            {
                lock (m_threadLock)
                {
                    m_CurrentState = value;
                }
            }
        }

        public object ExtraParameter1
        {
            get
            {
                lock (m_threadLock)
                {
                    return m_ExtraParameter1;
                }
            }
            set
            {
                lock (m_threadLock)
                {
                    m_ExtraParameter1 = value;
                }
            }
        }

        public object ExtraParameter2
        {
            get
            {
                lock (m_threadLock)
                {
                    return m_ExtraParameter2;
                }
            }
            set
            {
                lock (m_threadLock)
                {
                    m_ExtraParameter2 = value;
                }
            }
        }
        #endregion Properties

        #region Thread Parameters
        private object m_threadLock = new object();

        private bool m_sendThreadProcFinishedEvent = true;
        private string m_CurrentMethod = string.Empty;
        private int m_CurrentState = 0;        

        private object m_ExtraParameter1 = string.Empty;
        private object m_ExtraParameter2 = string.Empty;        
        
        private string m_ResultMessage = string.Empty;
        private int m_ResultCode = 0;
        /// <summary>
        /// Holds boxed false until SetResult stores something, so GetResult before any result
        /// returns false and clears Tracer's last error.
        /// </summary>
        private object m_Result = false;
        #endregion Thread Parameters

        #region Class Methods
        /// <summary>
        /// Sets the result of a finished method (state 10); without a code the message counts as an error.
        /// </summary>
        public void SetResult(object result, string resultMessage)
        {
            SetResult(result, resultMessage, Tracer.ErrorSeverity.Error);
        }

        public void SetResult(object result, string resultMessage, int resultCode)
        {
            // Passing FINISHED here marks the operation as done for readers polling CurrentState.
            SetResult(result, resultMessage, resultCode, m_status.FINISHED);
        }

        /// <summary>
        /// Usually this method will be called after the methos.
        /// Allow the Talronor to get the results.
        /// </summary>
        public void SetResult(object result, string resultMessage, int resultCode, int currentState)
        {
            lock (m_threadLock)
            {
                m_Result = result;
                m_ResultMessage = resultMessage;
                m_ResultCode = resultCode;
                m_CurrentState = currentState;
            }

            // The notification is sent after the lock is released, so a receiver that reads
            // GetResult or CurrentState from another thread is not blocked by it. The messages and
            // code the call returns are not examined.
            if (OsUtils.IsMac)
            {
                if (m_sendThreadProcFinishedEvent)
                {
                    string okMessage = string.Empty;
                    string errorMessage = string.Empty;
                    int errorCode = 0;
                    ObdeVan.ElmeFen.RunStringMethod("ObdeVan.XCode:ThreadProcFinished", new object[] { }, ref okMessage, ref errorMessage, ref errorCode);
                }
            }
        }

        public object GetResult()
        {
            lock (m_threadLock)
            {
                // An empty stored message resets Tracer's last error and code to empty and 0. A
                // non-empty one sets both and also writes the error log. Callers therefore call
                // GetResult first and then read Tracer.GetLastError for the message.
                Tracer.SetLastError(m_ResultMessage, m_ResultCode);
                return m_Result;
            }
        }

        public void Init(string currentMethod)
        {
            lock (m_threadLock)
            {
                // Every field is reset, so calling Init while an operation is still running
                // discards any result already set.
                m_sendThreadProcFinishedEvent = true;
                m_CurrentMethod = currentMethod;
                m_CurrentState = m_status.STARTED;

                m_ExtraParameter1 = string.Empty;
                m_ExtraParameter2 = string.Empty;

                m_ResultMessage = string.Empty;
                m_ResultCode = 0;
                m_Result = false;
            }
        }
        #endregion Class Methods
    }

    public class ObdeVanShared
    {
        private static ThreadProcData m_threadProc = new ThreadProcData();
        public static ThreadProcData ThreadProc { get { return m_threadProc; } }
    }
}
