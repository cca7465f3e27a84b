/*
 * Splits TemplateData into a "many" family and a "single" family. Each family stores its enum kind
 * in the inherited integer m_templateType and exposes it through a typed TemplateType property
 * that casts in both directions. Each concrete subclass fixes its kind in its parameterless
 * constructor. Constructors that take a source TemplateData copy from it and do not set the kind
 * themselves.
 */
namespace TelbeLia.Objects
{
    public class TemplateManyData : TemplateData
    {
        public TemplateManyData()
        {
        }
        public TemplateManyData(TemplateManyTypes type)
        {
            TemplateType = type;
        }
        public TemplateManyData(TemplateData source)
            : base(source)
        {
        }

        public TemplateManyTypes TemplateType
        {
            // The cast does no range check, so a stored integer outside the enum still comes back
            // as that raw value.
            get { return (TemplateManyTypes)m_templateType; }
            set { m_templateType = (int)value; }
        }
    }

    public class IndexPageData : TemplateManyData
    {
        public IndexPageData() : base(TemplateManyTypes.Standard) { }
        public IndexPageData(TemplateData source) : base(source) { }
    }

    public class TemplateSingleData : TemplateData
    {
        public TemplateSingleData()
        {
        }
        public TemplateSingleData(TemplateSingleTypes type)
        {
            TemplateType = type;
        }
        /// <summary>
        /// Unlike TemplateManyData, which chains to base(source), this constructor runs the base
        /// parameterless constructor first and then calls Copy.
        /// </summary>
        public TemplateSingleData(TemplateData source)
        {
            Copy(source);
        }

        /// <summary>
        /// Clean sets the kind to Package after the base cleanup, so cleaning a FrameData,
        /// SpecialPhotoData or CompositeData also turns its kind into Package.
        /// </summary>
        public override void Clean()
        {
            base.Clean();
            TemplateType = TemplateSingleTypes.Package;
        }

        public TemplateSingleTypes TemplateType
        {
            get { return (TemplateSingleTypes)m_templateType; }
            set { m_templateType = (int)value; }
        }
    }

    public class PackageData : TemplateSingleData
    {
        public PackageData() : base(TemplateSingleTypes.Package) { }
        public PackageData(TemplateData source) : base(source) { }
    }

    public class SpecialPhotoData : TemplateSingleData
    {
        public SpecialPhotoData() : base(TemplateSingleTypes.Special) { }
        public SpecialPhotoData(TemplateData source) : base(source) { }
    }

    public class FrameData : TemplateSingleData
    {
        public FrameData() : base(TemplateSingleTypes.Frame) { }
        public FrameData(TemplateData source) : base(source) { }

        // -- Special Frame Names
        public static string EMPTY_FRAME_FILE_NAME = "EmptyThumb.jpg";
        /// <summary>
        /// These names are static fields, not constants or readonly fields, so any code can
        /// reassign them at runtime.
        /// </summary>
        public static string BORDER_FRAME_NAME = "_WHITE_BORDER";
    }

    public class CompositeData : TemplateSingleData
    {
        public CompositeData() : base(TemplateSingleTypes.Composite) { }
        public CompositeData(TemplateData source) : base(source) { }

        // For the special composites inside segments
        public static int SPECIAL_TYPE_CLASS = 1;
        /// <summary>
        /// Like SPECIAL_TYPE_CLASS, this is a mutable static int, not a const.
        /// </summary>
        public static int SPECIAL_TYPE_SCHOOL = 2;
    }
}
