/*
 * Records one error for the job given by JobID: its severity, message, file name and time. The
 * class has no constructor, so the strings start null and ErrorTime starts at default(DateTime)
 * until they are set.
 */
using System;

namespace TelbeLia.Objects
{
    public class JobErrorData
    {
	    protected long m_jobId;
	    protected ErrorSeverities m_severity;
	    protected string m_errorTxt;
	    protected string m_filename;
	    protected DateTime m_time;

        public long JobID { get { return m_jobId; } set { m_jobId = value; } }
        public ErrorSeverities Severity { get { return m_severity; } set { m_severity = value; } }
        public string ErrorTxt { get { return m_errorTxt; } set { m_errorTxt = value; } }
        public string Filename { get { return m_filename; } set { m_filename = value; } }
        public DateTime ErrorTime { get { return m_time; } set { m_time = value; } }
    }
}
