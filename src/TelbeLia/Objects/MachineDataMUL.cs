/*
 * Machine settings for the MUL driver, adding a model type and a hot folder path to the base
 * fields. Its Clean override also sets DriverType to MUL and is already run by the base
 * constructor, so every new instance starts with that driver.
 */
namespace TelbeLia.Objects
{
    public class MachineDataMUL : MachineData
    {
        public enum MachineTypes
        {
            None = 0,

            NDL304 = 304,
            NDL305 = 305
        }
        protected MachineTypes m_machineType;
        protected string m_hotFolder;

        public MachineDataMUL()
        {
            Clean();
        }

        public MachineDataMUL(MachineData source)
        {
            Clean();
            // Copy is chosen by the argument's declared type MachineData, so only base fields are
            // copied; MachineType and HotFolder keep Clean's defaults.
            Copy(source);
        }

        public MachineDataMUL(MachineDataMUL source)
        {
            Copy(source);
        }

        public override void Clean()
        {
            base.Clean();
            m_machineType = MachineTypes.None;
            m_hotFolder = "";
            DriverType = MachineDrivers.MUL;
        }

        public void Copy(MachineDataMUL source)
        {
            // Base fields are copied first, then the MUL fields and the source's DriverType.
            base.Copy(source);
            MachineType = source.MachineType;
            DriverType = source.DriverType;
            HotFolder = source.HotFolder;
        }

        public MachineTypes MachineType
        {
            get { return m_machineType; }
            set { m_machineType = value; }
        }

        public string HotFolder
        {
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }

        override public MachineData CloneConcreteMachine()
        {
            // The copy constructor copies every field; Clone then resets ID and Name.
            return new MachineDataMUL(this);
        }
    }
}
