/*
 * Printer settings for a hot-folder printer: MachineData plus a hot-folder path, with DriverType
 * set to DKS by Clean; the constructor from plain MachineData copies through the base Copy only,
 * leaving the hot folder empty.
 */

namespace TelbeLia.Objects
{
	public class MachineDataDKS : MachineData
	{
		protected string m_hotFolder;

		public MachineDataDKS() 
		{
          Clean(); 
    }
		public MachineDataDKS(MachineData source) 
		{ 
			Clean();
			base.Copy(source);
		}

		public MachineDataDKS(MachineDataDKS source) 
		{ 
			Copy(source);
		}

		public override void Clean()
		{
			m_hotFolder = ""; 
			DriverType = MachineDrivers.DKS;
			base.Clean();
		}
		public void Copy(MachineDataDKS source) 
		{ 
			base.Copy(source);
			HotFolder = source.HotFolder;
			DriverType = source.DriverType;
		}

		public string HotFolder 
		{
			get {return m_hotFolder;}
			set {m_hotFolder = value;}
		}


		public override void Copy(MachineData source)
		{
			try 
			{
				MachineDataDKS fdata = source as MachineDataDKS;
				if (fdata != null)
					m_hotFolder = fdata.m_hotFolder;
				base.Copy(source);
			}
			catch {}
		}

		public override MachineData CloneConcreteMachine()
		{
			MachineDataDKS clone = new MachineDataDKS();
			// Binds to Copy(MachineDataDKS), so the hot folder and driver type are copied with the
			// base part.
			clone.Copy(this);
			return clone;
		}
	}
}
