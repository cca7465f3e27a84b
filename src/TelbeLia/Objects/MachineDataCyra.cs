/*
 * Machine data for the Cyra driver, adding an enhance flag and a hot folder to MachineData.
 * Copy(MachineData) checks the runtime type, so a Cyra source also brings its own two fields.
 */
using System;

namespace TelbeLia.Objects
{
	public class MachineDataCyra : MachineData
	{
		#region Data members
		protected bool m_enhance = false;
		protected String m_hotFolder = String.Empty;
		#endregion

		#region properties

		public bool Enhance
		{
			get { return m_enhance; }
			set { m_enhance = value; }
		}

		public string HotFolder
		{
			get { return m_hotFolder; }
			set { m_hotFolder = value; }
		}

		#endregion

		#region Constructing
		public override void Clean()
		{
			base.Clean();
			m_enhance = false;
			m_hotFolder = String.Empty;
			this.DriverType = MachineDrivers.Cyra;
		}

		/// <summary>
		/// Default construction
		/// </summary>
		public MachineDataCyra()
		{
		}

		/// <summary>
		///  Construction by copying from a source 
		/// </summary>
		/// <param name="source"></param>
		public MachineDataCyra( MachineData source )
		{
			// Clean is virtual here, so this call resets the Cyra fields and sets DriverType to
			// Cyra before the shared data is copied in.
			Clean();
			base.Copy( source );
		}

		/// <summary>
		///  Construction by copying from a source 
		/// </summary>
		/// <param name="source"></param>
		public MachineDataCyra( MachineDataCyra source )
		{
			Copy( source );
		}

		public void Copy( MachineDataCyra source )
		{
			// Resets the base part before copying it; the two Cyra fields are then overwritten
			// from source.
			base.Clean();
			base.Copy( source );
			m_enhance = source.m_enhance;
			m_hotFolder = source.m_hotFolder;
		}
		#endregion

		#region Virtual methods
		public override void Copy( MachineData source )
		{
			if( source is MachineDataCyra )
				Copy( source as MachineDataCyra );
			else
				base.Copy( source );
		}
		#endregion
	}
}
