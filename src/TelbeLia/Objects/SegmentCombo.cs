/*
 * Two mutable data holders: a combination record with an ID, a name, a customer number and an
 * untyped list of items, and the item type that list holds. Each item describes one output by
 * print type, details ID, copy count, paper surface, display text and template name. Each class
 * has a Copy method that overwrites the receiving object's fields from another instance. The
 * combination's Copy builds new item objects, so the two lists can be changed independently
 * afterwards.
 */
namespace TelbeLia.Objects
{
    public class SegmentComboItemData
    {
        protected OutputTypes	m_printType;
        protected string		m_cmDisplay;
        protected string		m_templateName;
        protected long			m_detailsId;
        protected long			m_copies;
        protected long			m_id;
        protected PaperSurfaces	m_paperSurface;

        /// <summary>
        /// Defaults to a contact-sheet output with no surface, zero copies and empty strings; m_id
        /// is not assigned here and so starts at the language default of 0.
        /// </summary>
        public SegmentComboItemData()
        {
            m_printType = OutputTypes.ContactSheet;
            m_detailsId = 0;
            m_copies = 0;
            m_paperSurface = PaperSurfaces.None;
            m_cmDisplay = "";
            m_templateName = "";
        }

        /// <summary>
        /// Overwrites this object field by field from data; m_id is not among the copied fields, so
        /// the target keeps its own ID. A null data throws NullReferenceException.
        /// </summary>
        public void Copy ( SegmentComboItemData data )
        {
            m_printType = data.m_printType;
            m_detailsId = data.m_detailsId;
            m_copies = data.m_copies;
            m_paperSurface = data.m_paperSurface;
            m_cmDisplay = data.m_cmDisplay;
            m_templateName = data.m_templateName;
        }

        public OutputTypes PrintType
        {
            get
            {
                return m_printType;
            }
            
            set
            {
                m_printType = value;
            }
        }

        public long DetailsId
        {
            get
            {
                return m_detailsId;
            }
            
            set
            {
                m_detailsId = value;
            }
        }

        public long Copies
        {
            get
            {
                return m_copies;
            }
            
            set
            {
                m_copies = value;
            }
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

        public PaperSurfaces PaperSurface
        {
            get
            {
                return m_paperSurface;
            }
            
            set
            {
                m_paperSurface = value;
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
        public string TemplateName
        {
            get {
                return m_templateName;
            }
            set {
                m_templateName = value;
            }
        }
    }


    public class SegmentComboData
    {
        protected long				m_id;
        protected string            m_name;
        protected string			m_customerNumber;
        /// <summary>
        /// Untyped list. Copy casts every entry to SegmentComboItemData, so an entry of any other
        /// type makes a later Copy from this object throw InvalidCastException.
        /// </summary>
        protected System.Collections.ArrayList m_items = new System.Collections.ArrayList();

        public SegmentComboData()
        {
            m_id = 0;
            m_name = "";
            m_customerNumber = "";
        }

        /// <summary>
        /// m_items is replaced by a new ArrayList rather than cleared, so a list obtained earlier
        /// from this object's Items keeps its old contents.
        /// </summary>
        public void Copy ( SegmentComboData data )
        {
            m_id = data.m_id;
            m_name = data.m_name;
            m_customerNumber = data.m_customerNumber;
            m_items = new System.Collections.ArrayList();

            for( int i = 0; i < data.m_items.Count; i++ )
            {
                // Each item is copied into a fresh object, so later edits to either combination's
                // items do not show in the other. The items' IDs are not carried over, because the
                // item Copy skips m_id.
                SegmentComboItemData existing = (SegmentComboItemData)data.m_items[i];
                SegmentComboItemData newData = new SegmentComboItemData();
                newData.Copy( existing );
                m_items.Add( newData );
            }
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

        public string Name
        {
            get
            {
                return m_name;
            }
            
            set
            {
                m_name = value;
            }
        }        
        
        public string CustomerNumber
        {
            get
            {
                return m_customerNumber;
            }
            
            set
            {
                m_customerNumber = value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it alter this object
        /// directly. The setter stores the caller's list as is, including null, and a null list
        /// makes Copy from this object throw.
        /// </summary>
        public System.Collections.ArrayList Items
        {
            get
            {
                return m_items;
            }
            
            set
            {
                m_items = value;
            }
        }
    }
}
