namespace TelbeLia.Objects
{
    /// <summary>
    /// An a-la-carte item a photographer offers in a segment (table Segment_Alacarte): a print
    /// type with the id of its details (output set, special photo or package), its name and
    /// paper surface.
    /// </summary>
    public class SegmentAlacarteData
    {
        protected long m_id;
        protected string m_name;
        protected OutputTypes m_printType;
        protected long m_detailsId;
        protected PaperSurfaces m_paperSurface;

        public SegmentAlacarteData()
        {
            m_id = 0;
            m_name = "";
            m_printType = OutputTypes.Pictures;
            m_detailsId = 0;
            m_paperSurface = PaperSurfaces.None;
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

        public OutputTypes PrintType
        {
            get { return m_printType; }
            set { m_printType = value; }
        }

        public long DetailsId
        {
            get { return m_detailsId; }
            set { m_detailsId = value; }
        }

        public PaperSurfaces PaperSurface
        {
            get { return m_paperSurface; }
            set { m_paperSurface = value; }
        }
    }
}
