/*
 * Defines three printer-machine settings types that extend MachineData. Zeta adds a hot folder,
 * NHF adds hot and response folders, per-surface integer codes and a color-correction flag, and
 * CHR adds no fields. Each type has a cleared constructor, a constructor that takes only the base
 * settings from any MachineData, and a copy constructor. CloneConcreteMachine builds a new
 * instance of the same concrete type and copies into it. Zeta and NHF each have a typed Copy
 * overload, chosen at compile time, beside the virtual override that casts its argument.
 */
namespace TelbeLia.Objects
{
    public class MachineDataZeta : MachineData
    {
        protected string m_hotFolder;

        public MachineDataZeta()
        {
            Clean();
        }

        /// <summary>
        /// Clean runs first so the hot folder is empty, and then only the base settings are copied;
        /// a Zeta source passed in as MachineData still loses its hot folder here.
        /// </summary>
        public MachineDataZeta(MachineData source)
        {
            Clean();
            base.Copy(source);
        }

        public MachineDataZeta(MachineDataZeta source)
        {
            // Overload resolution picks Copy(MachineDataZeta) because the argument's static type
            // matches it exactly.
            Copy(source);
        }

        public void Copy(MachineDataZeta source)
        {
            base.Copy(source);

            m_hotFolder = source.m_hotFolder;
        }

        public override void Clean()
        {
 	        base.Clean();

            m_hotFolder = "";
        }

        public string HotFolder
        {
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }

        public override void Copy(MachineData source)
        {
            // If source is not a MachineDataZeta the cast throws and the exception is passed on;
            // because the field copy and base.Copy both follow the cast, nothing is copied. A null
            // source fails at the field read and likewise leaves this object unchanged.
            MachineDataZeta Source = (MachineDataZeta)source;
            m_hotFolder = Source.m_hotFolder;
            base.Copy(source);
        }

        public override MachineData CloneConcreteMachine()
        {
            MachineDataZeta Source = new MachineDataZeta();
            // Here this has the static type MachineDataZeta, so the typed overload copies both the
            // base fields and the hot folder.
            Source.Copy(this);
            return Source;
        }
    }

    public class MachineDataNHF : MachineData
    {
        protected string m_hotFolder;
        protected string m_responseFolder;
        protected bool m_colorCorrect;

        protected int m_matt;
        protected int m_semiMatt;
        protected int m_glossy;

        public MachineDataNHF()
        {
            Clean();
        }

        public MachineDataNHF(MachineData source)
        {
            Clean();
            base.Copy(source);
        }

        public MachineDataNHF(MachineDataNHF source)
        {
            Copy(source);
        }

        public override void Clean()
        {
            base.Clean();

            m_hotFolder = "";
            m_responseFolder = "";

            m_matt = 0;
            m_semiMatt = 0;
            m_glossy = 0;
            m_colorCorrect = false;

            // Unlike the Zeta Clean, this one also marks the machine as the NHF driver.
            DriverType = MachineDrivers.NHF;
        }

        public void Copy(MachineDataNHF source)
        {
            base.Copy(source);

            HotFolder = source.HotFolder;
            ResponseFolder = source.ResponseFolder;

            MattCode = source.MattCode;
            SemiMattCode = source.SemiMattCode;
            GlossyCode = source.GlossyCode;
            ColorCorrect = source.ColorCorrect;

            // Driver type is assigned after base.Copy, so the source's value is what this object
            // ends with.
            DriverType = source.DriverType;
        }

        public string HotFolder
        {
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }

        public string ResponseFolder
        {
            get { return m_responseFolder; }
            set { m_responseFolder = value; }
        }

        public int MattCode
        {
            get { return m_matt; }
            set { m_matt = value; }
        }

        public int SemiMattCode
        {
            get { return m_semiMatt; }
            set { m_semiMatt = value; }
        }

        public int GlossyCode
        {
            get { return m_glossy; }
            set { m_glossy = value; }
        }

        public bool ColorCorrect
        {
            get { return m_colorCorrect; }
            set { m_colorCorrect = value; }
        }

        public override void Copy(MachineData source)
        {
            // As in the Zeta override, a wrong-type or null source throws to the caller before any
            // field changes; this override does not assign DriverType itself.
            MachineDataNHF Source = (MachineDataNHF)source;
            m_hotFolder = Source.m_hotFolder;
            m_responseFolder = Source.m_responseFolder;
            m_matt = Source.m_matt;
            m_semiMatt = Source.m_semiMatt;
            m_glossy = Source.m_glossy;
            m_colorCorrect = Source.m_colorCorrect;
            base.Copy(source);
        } 

        public override MachineData CloneConcreteMachine()
        {
            MachineDataNHF Source = new MachineDataNHF();
            Source.Copy(this);
            return Source;
        }
    }

    public class MachineDataCHR : MachineData
    {
        /// <summary>
        /// CHR overrides neither Clean nor Copy(MachineData), so calls through a MachineData
        /// reference use the base versions.
        /// </summary>
        public MachineDataCHR()
        {
            Clean();
        }

        public MachineDataCHR(MachineData source)
        {
            Clean();
            base.Copy(source);
        }

        public MachineDataCHR(MachineDataCHR source)
        {
            Copy(source);
        }

        public void Copy(MachineDataCHR source)
        {
            // Driver type is set before base.Copy, so any value base.Copy assigns to it takes
            // precedence.
            DriverType = source.DriverType;

            base.Copy(source);
        }

        public override MachineData CloneConcreteMachine()
        {
            MachineDataCHR Source = new MachineDataCHR();
            Source.Copy(this);
            return Source;
        }
    }
}
