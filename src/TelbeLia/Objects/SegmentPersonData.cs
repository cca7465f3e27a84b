/*
 * Holds one person's record (student, teacher or principal) as scalar fields plus two lists:
 * custom name/value pairs and order items. Clear resets the scalars, Copy makes a deep copy by
 * building a new element for each list entry, and IsEqual compares every field and then both lists
 * element by element in order. The two lists are created by field initializers before any
 * constructor body runs, so every constructor path begins with empty, non-null lists.
 */
using System;
using System.Linq;
using System.Collections;


namespace TelbeLia.Objects
{
    public class SegmentPersonData
    {
        /// <summary>
        /// Values start at 1, so the default value 0 matches no named member; Clear sets Student
        /// explicitly to avoid that state.
        /// </summary>
        public enum PersonTypes { Student=1, Teacher=2, Principal=3 };

        public SegmentPersonData()  {
            Clear();
        }

        /// <summary>
        /// Clear runs first so every other field gets its reset value before the type is
        /// overridden.
        /// </summary>
        public SegmentPersonData( PersonTypes personType) {
            Clear();
            this.m_personType = personType;
        }

       /// <summary>
       /// Only the scalar fields are reset; m_customData and m_orderItems keep their entries.
       /// Strings become empty rather than null, and numeric ids become 0.
       /// </summary>
       public void   Clear() {
            this.m_id               = 0;
            this.m_personType			= PersonTypes.Student;
            this.m_classId           = 0;
            this.m_ordering         = 0;
            this.m_externalId		= "";
            this.m_firstName     	= "";
            this.m_lastName			= "";
            this.m_rolls     	    = "";
            this.m_TCNumbers        = "";
            this.m_frames     	 	= "";
            this.m_filename			= "";
            this.m_fileId            = 0;
            this.m_comment			= "";
        }

        /// <summary>
        /// The field initializers have already made empty lists by this point, and Copy then
        /// replaces them with copies of the source's lists.
        /// </summary>
        public SegmentPersonData( SegmentPersonData data )
        {
            this.Copy(data);
        }

        /// <summary>
        /// Scalars and immutable strings are assigned directly, while both lists are rebuilt with
        /// freshly constructed items, so later edits to this copy's lists do not reach the source.
        /// The argument and both of its lists must be non-null, or the loops throw
        /// NullReferenceException.
        /// </summary>
        public void  Copy( SegmentPersonData data ) {
            this.m_id               = data.m_id;
            this.m_personType       = data.m_personType;
            this.m_classId           = data.m_classId;
            this.m_ordering         = data.m_ordering;
            this.m_externalId		= data.m_externalId;
            this.m_firstName		= data.m_firstName;
            this.m_lastName			= data.m_lastName;
            this.m_rolls			= data.m_rolls;
            this.m_TCNumbers        = data.m_TCNumbers;
            this.m_frames			= data.m_frames;
            this.m_filename         = data.m_filename;
            this.m_fileId            = data.m_fileId;
            this.m_comment			= data.m_comment;

            // The list is replaced rather than cleared, so code still holding the previous list
            // object keeps its old contents.
            this.m_customData = new ParamValuePairList();
            for ( int i = 0; i < data.m_customData.Count; i++ ) {
                ParamValuePair pDataItem = (ParamValuePair)data.m_customData.Item(i);
                ParamValuePair pNewDataItem = new ParamValuePair(pDataItem);
                m_customData.AddItem(pNewDataItem);
            }

            // Copy Order Items
            this.m_orderItems = new ArrayList();
            // Each entry is cast to SegmentOrderItemData, so an entry of any other type throws
            // InvalidCastException.
            for ( int i = 0; i < data.m_orderItems.Count; i++ ) 
            {
                SegmentOrderItemData pDataItem = (SegmentOrderItemData)data.m_orderItems[i];
                SegmentOrderItemData pNewDataItem = new SegmentOrderItemData(pDataItem);
                m_orderItems.Add(pNewDataItem);
            }
        }

        /// <summary>
        /// Lists are compared by position, so the same entries in a different order give false. For
        /// example, custom pairs [a=1, b=2] against [b=2, a=1] fail at index 0 on Name. String
        /// fields are compared by value.
        /// </summary>
        public bool   IsEqual( SegmentPersonData data ) {
            
            if (m_id != data.m_id) return false;
            if (m_personType != data.m_personType) return false;
            if (m_classId != data.m_classId) return false;
            if (m_ordering != data.m_ordering) return false;
            if (m_externalId != data.m_externalId) return false;
            if (m_firstName != data.m_firstName) return false;
            if (m_lastName != data.m_lastName) return false;
            if (m_rolls != data.m_rolls) return false;
            if (m_TCNumbers != data.m_TCNumbers) return false;
            if (m_frames != data.m_frames) return false;
            if (m_filename != data.m_filename) return false;
            if (m_fileId != data.m_fileId) return false;
            if (m_comment != data.m_comment) return false;
            
            // The count check comes first, so indexing this object's list with the other list's
            // indexes stays in range.
            if (m_customData.Count != data.m_customData.Count) return false;
            for (int i = 0; i < data.m_customData.Count; i++) {
                if (m_customData.Item(i).Name != data.m_customData.Item(i).Name) return false;
                if (m_customData.Item(i).Value != data.m_customData.Item(i).Value) return false;
            }

            if (m_orderItems.Count != data.m_orderItems.Count) return false;
            for (int i = 0; i < data.m_orderItems.Count; i++) {
                SegmentOrderItemData pDataItem = (SegmentOrderItemData)m_orderItems[i];
                SegmentOrderItemData pNewDataItem = (SegmentOrderItemData)data.m_orderItems[i];
                // Equality of order items is delegated to their own IsEqual.
                if (!pDataItem.IsEqual(pNewDataItem)) {
                    return false;
                }
            }
            return true;
        }

        public long ID {
            get { return m_id; }
            set { m_id = value; }
        }

        public PersonTypes PersonType {
            get { return m_personType; }
            set { m_personType = value; }
        }

        public long ClassId {
            get { return m_classId; }
            set { m_classId = value; }
        }

        public long Ordering {
            get { return m_ordering; }
            set { m_ordering = value; }
        }

        public string ExternalID {
            get { return m_externalId; }
            set { m_externalId = value; }
        }

        public string FirstName {
            get { return m_firstName; }
            set { m_firstName = value; }
        }

        public string LastName {
            get { return m_lastName; }
            set { m_lastName = value; }
        }

        public string Rolls {
            get { return m_rolls; }
            set { m_rolls = value; }
        }

        public string TCNumbers {
            get { return m_TCNumbers; }
            set { m_TCNumbers = value; }
        }

        public string Frames {
            get { return m_frames; }
            set { m_frames = value; }
        }

        public string Filename {
            get { return m_filename; }
            set { m_filename = value; }
        }

        public long FileId {
            get { return m_fileId; }
            set { m_fileId = value; }
        }

        public string Comment {
            get { return m_comment; }
            set { m_comment = value; }
        }

        /// <summary>
        /// The setter swaps the list reference itself. After a null is assigned, Copy and IsEqual
        /// throw when they read Count.
        /// </summary>
        public ParamValuePairList CustomData {
            get { return m_customData; }
            set { m_customData = value; }
        }

        public ArrayList OrderItems {
            get { return m_orderItems; }
            set { m_orderItems = value; }
        }

        protected long		    m_id;
        protected PersonTypes   m_personType;
        protected long		    m_classId;
        protected long		    m_ordering;
        protected string        m_externalId;
        protected string	    m_firstName;
        protected string        m_lastName;
        protected string        m_rolls;
        protected string        m_TCNumbers;
        protected string        m_frames;
        protected string        m_filename;
        protected long          m_fileId;
        protected string        m_comment;
        
		/// <summary>
		/// These fields are public as well as reachable through CustomData and OrderItems, so code
		/// outside the class can replace either list directly.
		/// </summary>
		public ParamValuePairList m_customData = new ParamValuePairList();
		public ArrayList m_orderItems     = new ArrayList();
    }
}
