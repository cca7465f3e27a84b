/*
 * Holds settings for the XNSM driver: the base MachineData fields plus a hot folder path. Clean
 * resets both parts, and the Copy overloads and CloneConcreteMachine duplicate them.
 */
namespace TelbeLia.Objects
{
    // MachineDataXNSM Class
    //
    public class MachineDataXNSM : MachineData
    {
        #region variables
        protected string m_hotFolder;
        #endregion

        #region Methods
        public MachineDataXNSM()
        {
            Clean();
        }
        public MachineDataXNSM(MachineData source)
        {
            Clean();
            //write source to this
            base.Copy(source);
        }
        /// <summary>
        /// Clean is skipped because Copy sets every XNSM field from source.
        /// </summary>
        public MachineDataXNSM(MachineDataXNSM source)
        {
            Copy(source);
        }
        /// <summary>
        /// DriverType and the hot folder are set before base.Copy runs on the same source.
        /// </summary>
        public void Copy(MachineDataXNSM source)
        {
            DriverType = source.DriverType;
            m_hotFolder = source.m_hotFolder;
            base.Copy(source);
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
        #endregion

        public override MachineData CloneConcreteMachine()
        {
            MachineDataXNSM clone = new MachineDataXNSM();
            clone.Copy(this);
            return clone;
        }
    }
}
