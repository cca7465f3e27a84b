/*
 * Adds a hot folder path to MachineData. Each constructor runs Clean before copying. The
 * MachineData-typed constructor checks the runtime type: a source of this class brings its
 * DriverType and hot folder, while any other source goes through base.Copy and leaves the hot
 * folder empty. CloneConcreteMachine builds a fresh instance and fills it through Copy.
 */
namespace TelbeLia.Objects
{
    public class MachineDataJdfDigitalPrinter : MachineData
    {
        protected string m_hotFolder;

        public MachineDataJdfDigitalPrinter()
        {
            Clean();
        }

        public MachineDataJdfDigitalPrinter(MachineData source)
        {
            Clean();
            if (source is MachineDataJdfDigitalPrinter)
                Copy((MachineDataJdfDigitalPrinter)source);
            else
                base.Copy(source);
        }

        public MachineDataJdfDigitalPrinter(MachineDataXerox source)
        {
            Clean();
            Copy(source);
        }

        public void Copy(MachineDataJdfDigitalPrinter source)
        {
            DriverType = source.DriverType;
            m_hotFolder = source.m_hotFolder;
            base.Copy(source);
        }

        /// <summary>
        /// Resets the base fields first, then the hot folder, so a subclass call clears both
        /// levels.
        /// </summary>
        public override void Clean()
        {
            base.Clean();
            m_hotFolder = "";
        }

        public string HotFolder { get { return m_hotFolder; } set { m_hotFolder = value; } }

        public override MachineData CloneConcreteMachine()
        {
            MachineDataJdfDigitalPrinter newObj = new MachineDataJdfDigitalPrinter();
            newObj.Copy(this);
            return newObj;
        }

    }
}
