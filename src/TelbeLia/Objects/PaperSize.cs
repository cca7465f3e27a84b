/*
 * Holds one paper size as plain mutable data: a numeric ID, a sort position, a width and a height,
 * and two ready-made display strings, one for centimetres and one for inches going by their names.
 */
namespace TelbeLia.Objects
{
    public class PaperSize
    {
        protected long	m_id;
        protected long	m_ordering;
        protected double m_width;
        protected double m_height;
        /// <summary>
        /// Both display strings are only stored; nothing here builds them from m_width and
        /// m_height, so they can disagree with the numbers.
        /// </summary>
        protected string m_cmDisplay;
        protected string m_inchDisplay;

        /// <summary>
        /// Sets every number to zero and both display strings to empty rather than null, so callers
        /// can read or concatenate them before anything is assigned.
        /// </summary>
        public PaperSize ()
        {
            m_id = 0;
            m_ordering = 0;
            m_width = 0;
            m_height = 0;
            m_cmDisplay = "";
            m_inchDisplay = "";
        }

        public long ID
        {
            get
            {
                return m_id;
            }
            
            set
            {
                m_id = value;
            }
        }

        /// <summary>
        /// Sort key kept apart from ID; nothing here checks either for uniqueness or range.
        /// </summary>
        public long Ordering
        {
            get
            {
                return m_ordering;
            }
            
            set
            {
                m_ordering = value;
            }
        }

        public double Width
        {
            get
            {
                return m_width;
            }
            
            set
            {
                m_width = value;
            }
        }

        public double Height
        {
            get
            {
                return m_height;
            }
            
            set
            {
                m_height = value;
            }
        }

        public string CmDisplay
        {
            get
            {
                return m_cmDisplay;
            }
            
            set
            {
                m_cmDisplay = value;
            }
        }

        public string InchDisplay	
        {
            get
            {
                return m_inchDisplay;
            }
            
            set
            {
                m_inchDisplay = value;
            }
        }
    }
}
