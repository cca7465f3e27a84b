/*
 * Machine data for a Xerox driver with a hot folder. Copy takes DriverType and the hot folder from
 * the source, and CloneConcreteMachine returns a new instance filled through that Copy.
 */
namespace TelbeLia.Objects
{
	public class MachineDataXerox : MachineData
	{
		protected string m_hotFolder;
		
		#region Constructing
		public MachineDataXerox()
		{
			Clean();
		}

		public MachineDataXerox( MachineData source )
		{
			Clean();
			base.Copy( source );
		}

		public MachineDataXerox( MachineDataXerox source )
		{
			Copy( source );
		}

		public void Copy( MachineDataXerox source )
		{
			DriverType = source.DriverType;
			m_hotFolder = source.m_hotFolder;
			base.Copy( source );
		}

		#endregion

		public override void Clean()
		{
			base.Clean();
			m_hotFolder = "";
		}

		#region Properties
		public string HotFolder
		{
			get { return m_hotFolder; }
			set { m_hotFolder = value; }
		}
		#endregion

		#region inherited methods

		public override MachineData CloneConcreteMachine()
		{
			MachineDataXerox toRet = new MachineDataXerox();
			toRet.Copy(this);
			return toRet;
		}
		#endregion
	}
}
