namespace TelbeLia.Objects
{
    /// <summary>
    /// An ICC colour profile of the lab database (table ICC_Profile), without its content.
    /// </summary>
    public class ICCProfileData
    {
        protected long m_id;
        protected string m_name;

        public ICCProfileData()
        {
            m_id = 0;
            m_name = "";
        }

        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }
}
