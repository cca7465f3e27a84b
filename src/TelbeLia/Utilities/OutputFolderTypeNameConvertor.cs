/*
 * Maps each of seven MachineDriverData.OutputFolderTypes values to display text from
 * ApplicationTexts entries 250 to 256 and parses such text back. The members UnderBasePerOrderID
 * and UnderBasePerCustomerID pair with the properties UnderBasePerOrder and UnderBasePerCustomer.
 * The two directions fall back differently: an unlisted enum value displays as entry 101, which
 * Parse does not list, while any unmatched string parses to Ready.
 */
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class OutputFolderTypeNameConvertor
	{
		public static string Ready
		{
			get
			{
				return ApplicationTexts.Global.Text(250);
			}
		}
		public static string In
		{
			get
			{
				return ApplicationTexts.Global.Text(251);
			}
		}
		public static string UnderBase
		{
			get
			{
				return ApplicationTexts.Global.Text(252);
			}
		}
		public static string Remain
		{
			get
			{
				return ApplicationTexts.Global.Text(253);
			}
		}
		public static string HighLow
		{
			get
			{
				return ApplicationTexts.Global.Text(254);
			}
		}
		public static string UnderBasePerOrder
		{
			get
			{
				return ApplicationTexts.Global.Text(255);
			}
		}
		public static string UnderBasePerCustomer
		{
			get
			{
				return ApplicationTexts.Global.Text(256);
			}
		}

		/// <summary>
		/// Each case pairs one member with one property, so a new member needs both a case here and
		/// a branch in Parse.
		/// </summary>
		public static string ToString(MachineDriverData.OutputFolderTypes type)
		{
			switch (type)
			{
				case MachineDriverData.OutputFolderTypes.Ready:
					return Ready;
				case MachineDriverData.OutputFolderTypes.In:
					return In;
				case MachineDriverData.OutputFolderTypes.UnderBase:
					return UnderBase;
				case MachineDriverData.OutputFolderTypes.Remain:
					return Remain;
				case MachineDriverData.OutputFolderTypes.HighLow:
					return HighLow;
				case MachineDriverData.OutputFolderTypes.UnderBasePerOrderID:
					return UnderBasePerOrder;
				case MachineDriverData.OutputFolderTypes.UnderBasePerCustomerID:
					return UnderBasePerCustomer;
				default:
					return ApplicationTexts.Global.Text(101);
			}
		}
		/// <summary>
		/// Branches are checked in order with exact equality. If two entries held the same text,
		/// the earlier member would win.
		/// </summary>
		public static MachineDriverData.OutputFolderTypes Parse(string type)
		{
			if (type == Ready)
				return MachineDriverData.OutputFolderTypes.Ready;
			else if (type == In)
				return MachineDriverData.OutputFolderTypes.In;
			else if (type == UnderBase)
				return MachineDriverData.OutputFolderTypes.UnderBase;
			else if (type == Remain)
				return MachineDriverData.OutputFolderTypes.Remain;
			else if (type == HighLow)
				return MachineDriverData.OutputFolderTypes.HighLow;
			else if (type == UnderBasePerOrder)
				return MachineDriverData.OutputFolderTypes.UnderBasePerOrderID;
			else if (type == UnderBasePerCustomer)
				return MachineDriverData.OutputFolderTypes.UnderBasePerCustomerID;
			else
				return MachineDriverData.OutputFolderTypes.Ready;
		}
	}
}
