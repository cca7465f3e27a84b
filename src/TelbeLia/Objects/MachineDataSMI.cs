namespace TelbeLia.Objects
{
    // MachineDataSMI Class
    // an SMI printer: a hot folder and the printer's own colour correction
    public class MachineDataSMI : MachineData
    {
        #region variables
        protected string m_hotFolder;
        protected bool m_colorCorrect;
        #endregion

        #region Methods
        public MachineDataSMI()
        {
            Clean();
        }
        public MachineDataSMI(MachineData source)
        {
            Clean();
            //write source to this
            base.Copy(source);
        }
        public MachineDataSMI(MachineDataSMI source)
        {
            Copy(source);
        }
        public void Copy(MachineDataSMI source)
        {
            base.Copy(source);
            m_hotFolder = source.m_hotFolder;
            m_colorCorrect = source.m_colorCorrect;
        }

        public override void Copy(MachineData source)
        {
            if (source is MachineDataSMI)
                Copy(source as MachineDataSMI);
            else
                base.Copy(source);
        }

        public override void Clean()
        {
            base.Clean();
            m_hotFolder = "";
            m_colorCorrect = false;
            this.DriverType = MachineDrivers.SMI;
        }
        public string HotFolder
        {
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }
        public bool ColorCorrect
        {
            get { return m_colorCorrect; }
            set { m_colorCorrect = value; }
        }
        #endregion

        public override MachineData CloneConcreteMachine()
        {
            MachineDataSMI clone = new MachineDataSMI();
            clone.Copy(this);
            return clone;
        }
    }
}
