/*
 * Holds one job's ids, printer settings, output type, template, copies and order details. Every
 * string field starts empty rather than null. Copy overwrites each field from another instance.
 * The two display properties read OutputType, TemplateId, TemplateName and, for the second,
 * OutputSetName, and build a label text. Each piece they append starts with a space, so a label
 * that isn't empty always begins with a space.
 */
using System;
using TelbeLia.Utilities;

namespace TelbeLia.Objects
{
    public class JobData
    {
        protected long m_id; //from db
        protected long m_parentId; //parent
        protected long m_outputSetId; //index page
        protected string m_outputSetName; //index page, for sorting those that are gone from db or reading jdf status
        protected long m_machineId;//printer
        protected string m_machineName; //printer
        protected string m_machineWidth; //printer
        protected PaperSurfaces m_paperSurface; //printer
        protected OutputTypes m_outputType;//index page
        protected long m_templateId;
        protected string m_templateName; //template name
        protected long m_copies;//index page
        protected bool m_autoArrange;//printer
        protected string m_folder; //from db, order
        protected long m_orderId; //from db, order
        protected string m_orderNumber; //from db, order
        protected string m_comment; //from db 

        protected bool m_old; //specialjob or joborder
        /// <summary>
        /// The constructor doesn't set this, so it stays at default(DateTime) until it is assigned
        /// or copied.
        /// </summary>
        protected DateTime m_executedTime;

        public JobData()
        {
            m_id = 0;
            m_parentId = 0;
            m_outputSetId = 0; 
            m_outputSetName = "";
            m_machineId=0;
            m_machineName="";
            m_machineWidth="";
            // A new job defaults to matt paper and Pictures output.
            m_paperSurface = PaperSurfaces.Matt;
            m_outputType = OutputTypes.Pictures;
            m_templateId = 0;
            m_templateName = "";
            m_copies = 0;
            m_autoArrange = false;
            m_folder = "";
            m_orderId = 0;
            m_orderNumber = "";
            m_comment = "";
            m_old = false;
        }

        /// <summary>
        /// Takes all nineteen fields from job, ExecutedTime included, by plain assignment. A null
        /// job throws NullReferenceException on the first line.
        /// </summary>
        public void Copy( JobData job)
        {
            m_id = job.m_id;
            m_parentId = job.m_parentId;
            m_outputSetId = job.m_outputSetId;
            m_outputSetName = job.m_outputSetName;
            m_machineId = job.m_machineId;
            m_machineName = job.m_machineName;
            m_machineWidth = job.m_machineWidth;
            m_paperSurface = job.m_paperSurface;
            m_outputType = job.m_outputType;
            m_templateId = job.m_templateId;
            m_templateName = job.m_templateName;
            m_copies = job.m_copies;
            m_autoArrange = job.m_autoArrange;
            m_folder = job.m_folder;
            m_orderId = job.m_orderId;
            m_orderNumber = job.m_orderNumber;
            m_comment = job.m_comment;
            m_old = job.m_old;
            m_executedTime = job.m_executedTime;
        }

        public long ID { get { return m_id; } set { m_id = value; } }
        public long ParentId { get { return m_parentId; } set { m_parentId = value; } }
        public long OutputSetId { get { return m_outputSetId; } set { m_outputSetId = value; } }
        public string OutputSetName { get { return m_outputSetName; } set { m_outputSetName = value; } }
        public long MachineId { get { return m_machineId; } set { m_machineId = value; } }
        public string MachineName { get { return m_machineName; } set { m_machineName = value; } }
        public string MachineWidth { get { return m_machineWidth; } set { m_machineWidth = value; } }
        public PaperSurfaces PaperSurface { get { return m_paperSurface; } set { m_paperSurface = value; } }
        public OutputTypes OutputType { get { return m_outputType; } set { m_outputType = value; } }
        public long TemplateId { get { return m_templateId; } set { m_templateId = value; } }
        public string TemplateName { get { return m_templateName; } set { m_templateName = value; } }
        public long Copies { get { return m_copies; } set { m_copies = value; } }
        public bool AutoArrange { get { return m_autoArrange; } set { m_autoArrange = value; } }
        public string Folder { get { return m_folder; } set { m_folder = value; } }
        public long OrderId { get { return m_orderId; } set { m_orderId = value; } }
        public string OrderNumber { get { return m_orderNumber; } set { m_orderNumber = value; } }
        public string Comment { get { return m_comment; } set { m_comment = value; } }
        public bool Old { get { return m_old; } set { m_old = value; } }
        public DateTime ExecutedTime { get { return m_executedTime; } set { m_executedTime = value; } }

        /// <summary>
        /// Maps only four output types to a word. Pictures gets " Index" only when a template is
        /// set. Any other type, such as School or the album types, adds no word and can only get
        /// the template name. Example: ContactSheet with TemplateId 5 and TemplateName "A" gives "
        /// Contact A". Pictures with TemplateId 0 gives "".
        /// </summary>
        public string OutputTypeDisplay
        {
            get
            {
                string retStr = "";
                if (OutputType == OutputTypes.Pictures)
                {
                    if (TemplateId > 0)
                        retStr += " Index";
                }
                else if (OutputType == OutputTypes.ContactSheet)
                    retStr += " Contact";
                else if (OutputType == OutputTypes.Package)
                    retStr += " Package";
                else if (OutputType == OutputTypes.Special)
                    retStr += " Special";
                // The template name is added for any output type, but only when TemplateId is
                // positive. An id of zero or below skips it.
                if (TemplateId > 0)
                    retStr += " " + TemplateName;
                return retStr;
            }
        }

        /// <summary>
        /// Gives the same kind of label through localized texts from ApplicationTexts.Global, and
        /// covers more types than OutputTypeDisplay. The three album variants share one text, and
        /// the dynamic cover and cover types share another. A type that isn't listed adds nothing.
        /// Example: Special with OutputSetName "S1" and TemplateId 0 gives a space, the Special
        /// text, then " S1".
        /// </summary>
        public string OutputTypeDisplay2
        {
            get
            {
                string retStr = "";
                if (OutputType == OutputTypes.Pictures)
                    retStr += " " + ApplicationTexts.Global.Text(123);
                else if (OutputType == OutputTypes.ContactSheet)
                    retStr += " " + ApplicationTexts.Global.Text(124);
                else if (OutputType == OutputTypes.Package)
                    retStr += " " + ApplicationTexts.Global.Text(120);
                else if (OutputType == OutputTypes.Special)
                    retStr += " " + ApplicationTexts.Global.Text(121);
                else if (OutputType == OutputTypes.School)
                    retStr += " " + ApplicationTexts.Global.Text(128);
                else if (OutputType == OutputTypes.Album ||
                        OutputType == OutputTypes.AlbumNoCover ||
                            OutputType == OutputTypes.AlbumInner)
                    retStr += " " + ApplicationTexts.Global.Text(131);
                else if (OutputType == OutputTypes.AlbumDynamicCover ||
                        OutputType == OutputTypes.AlbumCover)
                    retStr += " " + ApplicationTexts.Global.Text(133);
                else if (OutputType == OutputTypes.AlbumBackcover)
                    retStr += " " + ApplicationTexts.Global.Text(134);
                
                // An empty set name is skipped, so no stray space is added for it.
                if(OutputSetName != "")
                    retStr += " " + OutputSetName;
                if (TemplateId > 0)
                    retStr += " " + TemplateName;
                return retStr;
            }
        }
    }
}
