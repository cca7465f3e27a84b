/*
 * Tracks a job's run: its status, error severity, current stage and detail, progress against a
 * maximum, parent job, who added it, which computer and process run it, and five timestamps. The
 * constructor sets the strings to empty and the numbers to zero. It leaves every timestamp at
 * default(DateTime), so code reading a time must treat that value as not yet reached.
 */
using System;

namespace TelbeLia.Objects
{
    public class JobStatusData
    {
        public const string SERVER_COMPUTER_STR = "#SERVER";
        /// <summary>
        /// The members have explicit numbers 0, 1 and 2, which are what a cast to an integer gives.
        /// </summary>
        public enum AddedByTypes { None = 0, MPR = 1, Auto = 2 };

        protected long m_id;
        protected JobStatusTypes m_status;
        protected ErrorSeverities m_errorSeverity;
	    protected string m_stage;
	    protected string m_stageDetail;
	    protected string m_errorTxt;
	    /// <summary>
	    /// Nothing here keeps Progress within 0..ProgressMax. Both start at 0, so code that turns
	    /// them into a ratio has to handle a zero maximum.
	    /// </summary>
	    protected long m_progress;
	    protected long m_progressMax;
	    protected long m_parentJob;
	    protected AddedByTypes m_addedBy;//mpr, auto doing
	    protected string m_computer;
	    protected long m_processId;
	    protected DateTime m_createdTime;
	    protected DateTime m_readyTime;
	    protected DateTime m_startedTime;
	    protected DateTime m_stageTime;
	    protected DateTime m_finishTime;

        public JobStatusData()
        {
            m_id = 0;
            m_status = JobStatusTypes.None;
            m_errorSeverity = ErrorSeverities.None;
            m_stage = "";
            m_stageDetail = "";
            m_errorTxt = "";
            m_progress = 0;
            m_progressMax = 0;
            m_parentJob = 0;
            // A new status says it was added by MPR rather than None.
            m_addedBy = AddedByTypes.MPR;
            m_computer = "";
            m_processId = 0;
        }

        public long ID { get { return m_id; } set { m_id = value; } }
        public JobStatusTypes Status { get { return m_status; } set { m_status = value; } }
        public ErrorSeverities ErrorSeverity{ get { return m_errorSeverity; } set { m_errorSeverity = value; } }
        public string Stage { get { return m_stage; } set { m_stage = value; } }
        public string StageDetail { get { return m_stageDetail; } set { m_stageDetail = value; } }
        public string ErrorTxt { get { return m_errorTxt; } set { m_errorTxt = value; } }
        public long Progress { get { return m_progress; } set { m_progress = value; } }
        public long ProgressMax { get { return m_progressMax; } set { m_progressMax = value; } }
        public long ParentJob { get { return m_parentJob; } set { m_parentJob = value; } }
        public AddedByTypes AddedBy { get { return m_addedBy; } set { m_addedBy = value; } }
        public string Computer { get { return m_computer; } set { m_computer = value; } }
        public long ProcessId { get { return m_processId; } set { m_processId = value; } }
        public DateTime CreatedTime { get { return m_createdTime; } set { m_createdTime = value; } }
        public DateTime ReadyTime { get { return m_readyTime; } set { m_readyTime = value; } }
        public DateTime StartedTime { get { return m_startedTime; } set { m_startedTime = value; } }
        public DateTime StageTime { get { return m_stageTime; } set { m_stageTime = value; } }
        public DateTime FinishTime { get { return m_finishTime; } set { m_finishTime = value; } }
    }
}
