/*
 * Describes a print template: identity, size in inches, segment and output set links, a colour
 * management display name and a folder. Clean sets the defaults and Copy takes every field from
 * another instance. GreenScreenBgData reuses these fields for a green screen background but copies
 * only its ID and name.
 */
namespace TelbeLia.Objects
{
    public class TemplateData
    {
        public const string SAMPLE_FILE_NAME = "SampleImage.jpg";
        public static string EMPTY_SAMPLE_FILE_NAME = "EmptyThumb.jpg";

        protected long m_id;
        protected string m_name;
        protected int m_templateType;
        protected double m_height;   // height in inch
        protected double m_width;    // width in inch
        protected long m_segmentID;
        protected long m_subSegmentID;
        protected long m_specialType;
        protected bool m_isBaseTemplate;
        protected long m_outputsetID;
        protected bool m_isCustom = false;

        /// <summary>
        /// color management display name eg. PrintAttri.cpDisplayname
        /// </summary>
        protected string m_cmDisplay = "";
        /// <summary>
        /// control folder eg."IDPhoto(um)"
        /// </summary>
        protected string m_folder = "";

        public TemplateData()
        {
            // Clean sets IsBaseTemplate to true; every other field starts at zero or empty.
            Clean();
        }

        public TemplateData(TemplateData source)
        {
            // Copy assigns every field of this class, so the new object matches the source in
            // full.
            Copy(source);
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="source"></param>
        public virtual void Copy(TemplateData source)
        {
            ID = source.ID;
            Name = source.Name;
            Width = source.Width;
            Height = source.Height;
            SegmentID = source.SegmentID;
            SubSegmentID = source.SubSegmentID;
            SpecialType = source.SpecialType;
            m_specialType = source.m_specialType;
            m_templateType = source.m_templateType;
            m_isBaseTemplate = source.m_isBaseTemplate;
            m_outputsetID = source.m_outputsetID;
            m_isCustom = source.m_isCustom;
            m_cmDisplay = source.m_cmDisplay;
            m_folder = source.m_folder;
        }

        public virtual void Clean()
        {
            m_id = 0;
            m_name = "";
            m_segmentID = 0;
            m_subSegmentID = 0;
            m_specialType = 0;
            m_height = 0;
            m_width = 0;
            m_templateType = 0;
            // A new template counts as a base template until told otherwise.
            m_isBaseTemplate = true;
            m_outputsetID = 0;
            m_isCustom = false;
            m_cmDisplay = "";
            m_folder = "";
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

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public long SegmentID
        {
            get { return m_segmentID; }
            set { m_segmentID = value; }
        }

        public long SubSegmentID
        {
            get { return m_subSegmentID; }
            set { m_subSegmentID = value; }
        }

        public long SpecialType
        {
            get { return m_specialType; }
            set { m_specialType = value; }
        }

        public bool IsBaseTemplate
        {
            get { return m_isBaseTemplate; }
            set { m_isBaseTemplate = value; }
        }

        public long OutputsetID
        {
            get { return m_outputsetID; }
            set { m_outputsetID = value; }
        }

        public int TemplateTypeBase
        {
            get { return m_templateType; }
            set { m_templateType = value; }
        }

        public string CmDisplay
        {
            get { return m_cmDisplay; }
            set { m_cmDisplay = value; }
        }

        public bool IsCustom
        {
            get { return m_isCustom; }
            set { m_isCustom = value; }
        }

        public string Folder
        {
            get { return m_folder; }
            set { m_folder = value; }
        }
        
    }


    /// <summary>
    /// Adds no fields; it differs from TemplateData only in how it copies.
    /// </summary>
    public class GreenScreenBgData : TemplateData
    {
        public GreenScreenBgData()
        {
            Clean();
        }

        public GreenScreenBgData(GreenScreenBgData source)
        {
            // The implicit TemplateData() constructor has already run Clean, so every field except
            // ID and Name keeps its default, such as IsBaseTemplate true and a size of 0.
            Copy(source);
        }

        /// <summary>
        /// This is an overload, not an override: a call whose argument is declared as TemplateData
        /// still reaches the base Copy, which copies every field.
        /// </summary>
        public void Copy(GreenScreenBgData source)
        {
            ID = source.ID;
            Name = source.Name;
        }
    }

}
