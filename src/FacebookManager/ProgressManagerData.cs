/*
 * Holds the bounds and the position of the Facebook progress display.
 */
namespace FacebookManager
{
    public class ProgressManagerData
    {
        private int m_MaxProgress = 0;
        private int m_MinProgress = 0;
        private int m_CurrentProgress = 0;

        public int MaxProgress
        {
            get { return m_MaxProgress; }
            set { m_MaxProgress = value; }
        }

        public int MinProgress
        {
            get { return m_MinProgress; }
            set { m_MinProgress = value; }
        }

        public int CurrentProgress
        {
            get { return m_CurrentProgress; }
            set { m_CurrentProgress = value; }
        }
    }
}
