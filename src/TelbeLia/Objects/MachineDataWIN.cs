/*
 * Printer settings for a Windows printer: MachineData plus a printer name, with DriverType set to
 * WIN by Clean. Copy and CloneConcreteMachine carry the printer name along with the base part.
 */

namespace TelbeLia.Objects
{
	public class MachineDataWIN : MachineData
	{
		protected string m_printerName;

		public MachineDataWIN()
		{
			Clean();
		}

		public MachineDataWIN(MachineData source) 
		{
			Clean();
			base.Copy(source);
		}

		public MachineDataWIN(MachineDataWIN source) 
		{
			Copy(source);
		}

		public override void Clean()
		{
			base.Clean();
			m_printerName = ""; 
			DriverType = MachineDrivers.WIN;
		}
		public void Copy(MachineDataWIN source) 
		{
			PrinterName = source.PrinterName;
			DriverType  = source.DriverType;
			base.Copy(source);
		}

		public string PrinterName
		{ 
			get {return m_printerName;}
			set {m_printerName = value;}
		}

		public override void Copy(MachineData source)
		{
			try 
			{
				base.Copy(source);
				// A source of another type makes this cast throw; the base part is copied already.
				MachineDataWIN fdata = (MachineDataWIN)source;
				m_printerName = fdata.m_printerName;
			}
			catch {}
		}

		public override MachineData CloneConcreteMachine()
		{
			MachineDataWIN clone = new MachineDataWIN();
			clone.Copy(this);
			return clone;
		}
	}
}
