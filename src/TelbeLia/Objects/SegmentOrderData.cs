using System;
using System.Collections;

namespace TelbeLia.Objects
{
    public class SegmentOrderData
    {
        #region Constants, Statics
        public const int MAX_PRINCIPALS_COUNT = 5;
        public const string STAFF_FOLDER_NAME = "Staff";
        #endregion

        #region Members
        protected Int64 m_id;
        protected string m_generalName;
        protected Int64 m_segmentType;
        protected Int64 m_subSegment;
        protected Int64 m_classCompositeId;
        protected Int64 m_schoolCompositeId;
        protected string m_schoolCompositeName;
        protected DateTime m_photoDate = new DateTime();
        protected OrderData m_orderData = new OrderData();
        protected System.Collections.ArrayList m_classes = new System.Collections.ArrayList();
        protected System.Collections.ArrayList m_principals = new System.Collections.ArrayList();
        public ParamValuePairList m_customData = new ParamValuePairList();
        #endregion

        #region Operations
        public SegmentOrderData()
        {
            m_id = 0;
            m_generalName = "";
            m_segmentType = 0;
            m_subSegment = 0;
            m_classCompositeId = 0;
            m_schoolCompositeId = 0;
            m_schoolCompositeName = "";
            m_principals = new ArrayList();
            for (int i = 0; i < SegmentOrderData.MAX_PRINCIPALS_COUNT; i++)
                m_principals.Add(new SegmentPersonData(SegmentPersonData.PersonTypes.Principal));
        }

        public SegmentOrderData(SegmentOrderData data)
        {
            Copy(data);
        }

        public void Copy(SegmentOrderData data)
        {
            m_id = data.m_id;
            m_generalName = data.m_generalName;
            m_segmentType = data.m_segmentType;
            m_subSegment = data.m_subSegment;
            m_classCompositeId = data.m_classCompositeId;
            m_schoolCompositeId = data.m_schoolCompositeId;
            m_schoolCompositeName = data.m_schoolCompositeName;
            m_photoDate = new DateTime();
            m_photoDate = data.m_photoDate;
            m_orderData = new OrderData();
            m_orderData.Copy(data.m_orderData);

            m_classes = new ArrayList();
            for (int i = 0; i < data.Classes.Count; i++)
            {
                SegmentClassData cdName = (SegmentClassData)(data.Classes[i]);
                SegmentClassData addName = new SegmentClassData(cdName);
                m_classes.Add(addName);
            }

            m_principals = new ArrayList();
            for (int i = 0; i < data.Principals.Count; i++)
            {
                SegmentPersonData cdName = (SegmentPersonData)(data.Principals[i]);
                SegmentPersonData addName = new SegmentPersonData(cdName);
                m_principals.Add(addName);
            }

            m_customData = new ParamValuePairList();
            for (int i = 0; i < data.m_customData.Count; i++)
                m_customData.AddItem(data.m_customData.Item(i).Name, data.m_customData.Item(i).Value);
        }

        public bool IsEqual(SegmentOrderData data)
        {
            if (m_id != data.m_id ||
                    m_generalName != data.m_generalName ||
                    m_segmentType != data.m_segmentType ||
                    m_subSegment != data.m_subSegment ||
                    m_classCompositeId != data.m_classCompositeId ||
                    m_schoolCompositeId != data.m_schoolCompositeId ||
                    m_schoolCompositeName != data.m_schoolCompositeName ||
                    m_photoDate != data.m_photoDate)
                return false;
            if (!m_orderData.IsEqual(data.m_orderData))
                return false;

            if (m_classes.Count != data.m_classes.Count)
                return false;
            if (m_principals.Count != data.m_principals.Count)
                return false;
            if (m_customData.Count != data.m_customData.Count)
                return false;

            for (int i = 0; i < data.Classes.Count; i++)
            {
                SegmentClassData thisName = (SegmentClassData)(Classes[i]);
                SegmentClassData newName = (SegmentClassData)(data.Classes[i]);
                if (!thisName.IsEqual(newName))
                    return false;
            }

            for (int i = 0; i < data.Principals.Count; i++)
            {
                SegmentPersonData thisName = (SegmentPersonData)(Principals[i]);
                SegmentPersonData newName = (SegmentPersonData)(data.Principals[i]);
                if (!thisName.IsEqual(newName))
                    return false;
            }

            for (int i = 0; i < data.m_customData.Count; i++)
            {
                if (m_customData.Item(i).Name != data.m_customData.Item(i).Name ||
                    m_customData.Item(i).Value != data.m_customData.Item(i).Value)
                    return false;
            }

            return true;
        }
        #endregion

        #region Properties
        public Int64 ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public string GeneralName
        {
            get { return m_generalName; }
            set { m_generalName = value; }
        }
        public Int64 SegmentType
        {
            get { return m_segmentType; }
            set { m_segmentType = value; }
        }
        public Int64 SubSegment
        {
            get { return m_subSegment; }
            set { m_subSegment = value; }
        }
        public Int64 ClassCompositeId
        {
            get { return m_classCompositeId; }
            set { m_classCompositeId = value; }
        }
        public Int64 SchoolCompositeId
        {
            get { return m_schoolCompositeId; }
            set { m_schoolCompositeId = value; }
        }
        public string SchoolCompositeName
        {
            get { return m_schoolCompositeName; }
            set { m_schoolCompositeName = value; }
        }
        public DateTime PhotoDate
        {
            get { return m_photoDate; }
            set { m_photoDate = value; }
        }
        public OrderData OrderDataObject
        {
            get { return m_orderData; }
            set { m_orderData = value; }
        }
        public ArrayList Classes
        {
            get { return m_classes; }
            set { m_classes = value; }
        }
        public ArrayList Principals
        {
            get { return m_principals; }
            set { m_principals = value; }
        }
        public ParamValuePairList CustomData
        {
            get { return m_customData; }
            set { m_customData = value; }
        }

        public Int64 TotalPrincipalsCount
        {
            get { return TotalPersonListRealCount(Principals); }
        }

        public Int64 TotalTeacherCount
        {
            get
            {
                Int64 count = 0;
                for (int i = 0; i < Classes.Count; i++)
                {
                    SegmentClassData scd = (SegmentClassData)(Classes[i]);
                    count += TotalPersonListRealCount(scd.Teachers);
                }
                return count;
            }
        }

        public Int64 TotalStudentCount
        {
            get
            {
                Int64 count = 0;
                for (int i = 0; i < Classes.Count; i++)
                {
                    SegmentClassData scd = (SegmentClassData)(Classes[i]);
                    count += scd.Persons.Count;
                }
                return count;
            }
        }

        public static Int64 TotalPersonListRealCount(ArrayList persons)
        {
            Int64 result = 0;
            for (int i = 0; i < persons.Count; i++)
            {
                SegmentPersonData spd = (SegmentPersonData)(persons[i]);
                if (!IsRealPerson(spd)) continue;
                result++;
            }
            return result;
        }

        public static bool IsRealPerson(SegmentPersonData person)
        {
            if (person.FirstName == "" &&
                person.LastName == "" &&
                person.ExternalID == "")
                return false; /* Not a real person */
            return true;
        }

        public static string AllPersonImagesExist(ArrayList persons, string folder, string subFolder)
        {
            for (int i = 0; i < persons.Count; i++)
            {
                SegmentPersonData person = (SegmentPersonData)(persons[i]);
                if (!IsRealPerson(person)) /* Irrelevant */
                    continue;
                string FileName = folder + CrossPlatform.OsUtils.DirSepStr + subFolder + CrossPlatform.OsUtils.DirSepStr + person.Filename;
                if (!System.IO.File.Exists(FileName)) return FileName;
            }

            return string.Empty;
        }

        public string CheckPersonImageValidity(SegmentClassData data)
        {
            string s = string.Empty;
            if (data != null)
            {
                return CheckClassImageValidity(data);
            }
            else /* Complete in segment */
            {
                for (int i = 0; i < Classes.Count; i++)
                {
                    SegmentClassData v_data = (SegmentClassData)(Classes[i]);
                    s = CheckClassImageValidity(v_data);
                    if (s != string.Empty) return s;
                }

                /* Validate principals */
                s = AllPersonImagesExist(Principals, OrderDataObject.Folder, STAFF_FOLDER_NAME);
                if (s != string.Empty) return s;
            }

            return string.Empty;
        }

        private string CheckClassImageValidity(SegmentClassData data)
        {
            if (data == null) return string.Empty;

            string s = AllPersonImagesExist(data.Persons, OrderDataObject.Folder, data.SubFolder);
            if (s != string.Empty) return s;

            s = AllPersonImagesExist(data.Teachers, OrderDataObject.Folder, STAFF_FOLDER_NAME);
            if (s != string.Empty) return s;

            return string.Empty;
        }
        #endregion
    }

    #region Machine Data for other drivers
    public class MachineDataKM : MachineData
    {
        protected string m_hotFolder;
        protected string m_sizesFilePath;
        protected string m_picFolderName;
        protected MachineTypes m_machineType;
        protected bool m_colorCorrect;
        public enum MachineTypes { None, R1, R2, QD21 }

        public MachineDataKM()
        {
            Clean();
        }

        public MachineDataKM(MachineData source)
        {
            Clean();
            base.Copy(source);
        }

        public MachineDataKM(MachineDataKM source)
        {
            Copy(source);
        }

        public void Copy(MachineDataKM source)
        {
            base.Copy(source);
            m_hotFolder = source.m_hotFolder;
            m_sizesFilePath = source.m_sizesFilePath;
            m_picFolderName = source.m_picFolderName;
            m_machineType = source.m_machineType;
            m_colorCorrect = source.m_colorCorrect;
        }

        public override void Clean()
        {
            base.Clean();
            m_hotFolder = "";
            m_sizesFilePath = "";
            m_picFolderName = "";
            m_machineType = MachineTypes.None;
            m_colorCorrect = false;
            this.DriverType = MachineDrivers.KM;
        }

        public string HotFolder
        {
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }
        public string SizesFilePath
        {
            get { return m_sizesFilePath; }
            set { m_sizesFilePath = value; }
        }
        public MachineTypes MachineType
        {
            get { return m_machineType; }
            set { m_machineType = value; }
        }
        public string PicFolderName
        {
            get { return m_picFolderName; }
            set { m_picFolderName = value; }
        }
        public bool ColorCorrect
        {
            get { return m_colorCorrect; }
            set { m_colorCorrect = value; }
        }

        public override void Copy(MachineData source)
        {
            try
            {
                base.Copy(source);
                MachineDataKM src = (MachineDataKM)source;
                m_hotFolder = src.m_hotFolder;
                m_sizesFilePath = src.m_sizesFilePath;
                m_picFolderName = src.m_picFolderName;
                m_machineType = src.m_machineType;
                m_colorCorrect = src.m_colorCorrect;
            }
            catch { }
        }

        public override MachineData CloneConcreteMachine()
        {
            MachineDataKM cpy = new MachineDataKM();
            cpy.Copy(this);
            return cpy;
        }
    }
    #endregion
}
