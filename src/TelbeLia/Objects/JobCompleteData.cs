/*
 * Gathers one job's record, its status, its order, its end customer, an index page counter, a
 * color flag and a set of packaging flags into a single mutable holder. The job and status come
 * from the constructor and the order and customer from field initializers, so all four start
 * non-null on a new object. No setter checks its value, so any of them can later be set to null.
 */
namespace TelbeLia.Objects
{
    public class JobCompleteData
    {
        protected JobData m_job = null;
        protected JobStatusData m_jobStatus = null;
        protected OrderData m_order = new OrderData();
        protected CustomerData m_endCustomer = new CustomerData();
        /// <summary>
        /// The index page counter starts at 1, not 0.
        /// </summary>
        protected long m_indexPageCounter = 1;
        protected bool m_autoCorrectColor = false;

        protected bool m_scrPackager = false;
        protected bool m_scrFirstFeeder = false;
        /// <summary>
        /// The second feeder starts at NoFeed, while the other packaging flags start false.
        /// </summary>
        protected ScrPackagerSecondFeederType m_scrSecondFeeder = ScrPackagerSecondFeederType.NoFeed;
        protected bool m_scrForce13Envelope = false;

        public JobCompleteData()
        {
            m_job = new JobData();
            m_jobStatus = new JobStatusData();
        }

        public JobData Job { get { return m_job; } set { m_job = value; } }
        public JobStatusData JobStatus { get { return m_jobStatus; } set { m_jobStatus = value; } }
        public long IndexPageCounter { get { return m_indexPageCounter; } set { m_indexPageCounter = value; } }
        public bool AutoCorrectColor{ get { return m_autoCorrectColor; } set { m_autoCorrectColor = value; } }

        public bool ScrPackager { get { return m_scrPackager; } set { m_scrPackager = value; } }
        public bool ScrFirstFeeder { get { return m_scrFirstFeeder; } set { m_scrFirstFeeder = value; } }
        public ScrPackagerSecondFeederType ScrSecondFeeder { get { return m_scrSecondFeeder; } set { m_scrSecondFeeder = value; } }
        public bool ScrForce13Envelope { get { return m_scrForce13Envelope; } set { m_scrForce13Envelope = value; } }

        public CustomerData EndCustomer { get { return m_endCustomer; } set { m_endCustomer = value; } }
        public OrderData Order { get { return m_order; } set { m_order = value; } }
    }

}
