/*
 * Machine settings for the MLC driver, with no fields beyond the base class. Its Copy overload and
 * CloneConcreteMachine let Clone produce an MLC object.
 */
namespace TelbeLia.Objects
{
    public class MachineDataMLC : MachineData
    {
        public MachineDataMLC()
        {
            Clean();
        }

        public MachineDataMLC(MachineData source)
        {
            // With no Clean override, Clean sets DriverType to None; Copy then takes the source's
            // value.
            Clean();
            Copy(source);
        }

        public MachineDataMLC(MachineDataMLC source)
        {
            Copy(source);
        }

        public void Copy(MachineDataMLC source)
        {
            DriverType = source.DriverType;
            base.Copy(source);
        }

        public override MachineData CloneConcreteMachine()
        {
            MachineDataMLC clonedMachine = new MachineDataMLC();
            clonedMachine.Copy(this);
            return clonedMachine;
        }
    }
}
