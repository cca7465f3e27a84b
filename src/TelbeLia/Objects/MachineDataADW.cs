/*
 * Holds machine settings for the ADW driver: a lab ID and lab type, a database folder, an IP
 * address, a port and a repro flag, on top of the base MachineData fields. Clean sets the defaults
 * and the ADW driver type. The Copy overloads and CloneConcreteMachine duplicate both the base
 * part and these fields. TypeToName and NameToType convert lab types to and from their display
 * strings.
 */
namespace TelbeLia.Objects
{
    // MachineDataADW Class
    //
    public class MachineDataADW : MachineData
    {
        #region enums
        public enum LabTypes
        {
            None = 0,
            DLab3 = 106,
            DLab2 = 107,
            DLab1 = 108
        }
        #endregion
        public const string LABTYPE_DLAB1_STR = "d-Lab.1";
        public const string LABTYPE_DLAB2_STR = "d-Lab.2";
        public const string LABTYPE_DLAB3_STR = "d-Lab.3";

        #region variables
        protected long m_labID;
        protected LabTypes m_labType;
        protected string m_dbFolder;
        protected string m_IP;
        protected long m_port;
        protected bool m_reproMode;
        #endregion

        public MachineDataADW()
        {
            Clean();
        }
        /// <summary>
        /// Only the base fields are copied; the ADW fields keep the defaults Clean set.
        /// </summary>
        public MachineDataADW(MachineData source)
        {
            Clean();
            base.Copy(source);
        }
        /// <summary>
        /// Clean is not called because Copy assigns every ADW field from source.
        /// </summary>
        public MachineDataADW(MachineDataADW source)
        {
            Copy(source);
        }
        public override void Clean()
        {
            base.Clean();
            m_labID = 0;
            m_labType = LabTypes.None;
            m_dbFolder = "";
            m_IP = "127.0.0.1";
            m_port = 0;
            m_reproMode = true;
            DriverType = MachineDrivers.ADW;
        }

        /// <summary>
        /// Copies the base part first, then the ADW fields through their properties, including the
        /// DriverType value from source.
        /// </summary>
        public void Copy(MachineDataADW source)
        {
            base.Copy(source);
            LabID = source.LabID;
            LabType = source.LabType;
            DBFolder = source.DBFolder;
            IP = source.IP;
            Port = source.Port;
            DriverType = source.DriverType;
            ReproMode = source.ReproMode;
        }
        /// <summary>
        /// None and any unlisted value map to "UNKNOWN", which NameToType turns back into None.
        /// </summary>
        public static string TypeToName(LabTypes type)
        {
            switch (type)
            {
                case LabTypes.DLab3: return LABTYPE_DLAB3_STR;
                case LabTypes.DLab2: return LABTYPE_DLAB2_STR;
                case LabTypes.DLab1: return LABTYPE_DLAB1_STR;
                default: return "UNKNOWN";
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive. Any other string gives None.
        /// </summary>
        public static LabTypes NameToType(string name)
        {
            if (name == LABTYPE_DLAB3_STR) return LabTypes.DLab3;
            else if (name == LABTYPE_DLAB2_STR) return LabTypes.DLab2;
            else if (name == LABTYPE_DLAB1_STR) return LabTypes.DLab1;
            else return LabTypes.None;
        }

        public long LabID
        {
            get { return m_labID; }
            set { m_labID = value; }
        }
        public LabTypes LabType
        {
            get { return m_labType; }
            set { m_labType = value; }
        }
        public string DBFolder
        {
            get { return m_dbFolder; }
            set { m_dbFolder = value; }
        }
        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }
        public long Port
        {
            get { return m_port; }
            set { m_port = value; }
        }
        public bool ReproMode
        {
            get { return m_reproMode; }
            set { m_reproMode = value; }
        }
        /// <summary>
        /// The cast sits outside the try, so a source of another type throws InvalidCastException.
        /// A null source fails inside the try and is swallowed, leaving this object unchanged.
        /// </summary>
        public override void Copy(MachineData source)
        {
            MachineDataADW adwSource = (MachineDataADW)source;
            try
            {
                m_labID = adwSource.m_labID;
                m_labType = adwSource.m_labType;
                m_dbFolder = adwSource.m_dbFolder;
                m_IP = adwSource.m_IP;
                m_port = adwSource.m_port;
                m_reproMode = adwSource.m_reproMode;
                base.Copy(source);
            }
            catch { }
        }

        /// <summary>
        /// Copy(this) binds to the MachineDataADW overload because this has that static type.
        /// </summary>
        public override MachineData CloneConcreteMachine()
        {
            MachineDataADW clone = new MachineDataADW();
            clone.Copy(this);
            return clone;
        }
    }
}
