/*
 * Holds one segment's id, display name and several lists: sub-segments, custom data (general, per
 * class and per person), other types, combos and à la carte items. The int constructor sets the
 * name from application texts for the two known segment ids. Every list starts empty and is
 * exposed through a get/set property, so callers can fill it in place or swap in another instance.
 */
using System.Collections;
using TelbeLia.Database;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Objects
{
    public class SegmentData
    {
        public const int NO_SEGMENT_ID = 0;
        public const int SCHOOL_SEGMENT_ID = 1;
        public const int SPORTS_SEGMENT_ID = 2;
        /// <summary>
        /// The name is looked up through ApplicationTexts on each read rather than cached here.
        /// </summary>
        public static string SCHOOL_SEGMENT_STR
        {
            get { return ApplicationTexts.Global.Text(430); }
        }
        public static string SPORTS_SEGMENT_STR
        {
            get { return ApplicationTexts.Global.Text(431); }
        }

        protected long m_id;
        protected string m_name;
        /// <summary>
        /// These lists start as empty instances, so the getters return null only if a setter
        /// assigned null.
        /// </summary>
        protected NameIDList m_subSegments = new NameIDList();
        protected NameIDList m_customData = new NameIDList();
        protected NameIDList m_customDataClass = new NameIDList();
        protected NameIDList m_customDataPerson = new NameIDList();
        protected NameIDList m_otherTypes = new NameIDList();
        /// <summary>
        /// ArrayList is untyped, so nothing in this class restricts what combo or à la carte
        /// entries contain.
        /// </summary>
        protected ArrayList m_combos = new ArrayList();
        protected ArrayList m_aLaCarteItems = new ArrayList();

        public SegmentData()
        {
            m_id = 0;
            m_name = "";
        }

        /// <summary>
        /// For any id other than 1 or 2, including NO_SEGMENT_ID, m_name is left null. For example,
        /// new SegmentData(0).Name is null, while new SegmentData().Name is "".
        /// </summary>
        public SegmentData(int id)
        {
            m_id = id;
            if (id == SCHOOL_SEGMENT_ID)
                m_name = SCHOOL_SEGMENT_STR;
            else if (id == SPORTS_SEGMENT_ID)
                m_name = SPORTS_SEGMENT_STR;
        }

        #region Properties

        /// <summary>
        /// ID is a long, while the segment id constants and the constructor argument are int.
        /// </summary>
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

        public NameIDList CustomData
        {
            get { return m_customData; }
            set { m_customData = value; }
        }

        public NameIDList CustomDataClass
        {
            get { return m_customDataClass; }
            set { m_customDataClass = value; }
        }

        public NameIDList CustomDataPerson
        {
            get { return m_customDataPerson; }
            set { m_customDataPerson = value; }
        }

        public NameIDList OtherTypes
        {
            get { return m_otherTypes; }
            set { m_otherTypes = value; }
        }

        public ArrayList Combos
        {
            get { return m_combos; }
            set { m_combos = value; }
        }
        public ArrayList ALaCarteItems
        {
            get { return m_aLaCarteItems; }
            set { m_aLaCarteItems = value; }
        }
        public NameIDList SubSegments
        {
            get { return m_subSegments; }
            set { m_subSegments = value; }
        }

        #endregion
    }
}
