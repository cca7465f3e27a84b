/*
 * Maps each MachineDriverData.OutFileTypes value to display text from ApplicationTexts entries 210
 * to 213 and parses such text back. An unmatched enum value displays as the Unchanged text, and an
 * unmatched string parses to Unchanged. The round trip therefore holds for the four listed
 * members.
 */
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class OutFileTypeNameConvertor
	{
		public static string Unchanged
		{
			get
			{
				return ApplicationTexts.Global.Text(210);
			}
		}
		public static string AlwaysJPG
		{
			get
			{
				return ApplicationTexts.Global.Text(211);
			}
		}
		public static string AlwaysTIFF
		{
			get
			{
				return ApplicationTexts.Global.Text(212);
			}
		}
		public static string AlwaysBMP
		{
			get
			{
				return ApplicationTexts.Global.Text(213);
			}
		}

		public static string ToString(MachineDriverData.OutFileTypes type)
		{
			switch (type)
			{
				case MachineDriverData.OutFileTypes.Unchanged:
					return Unchanged;
				case MachineDriverData.OutFileTypes.AlwaysJPG:
					return AlwaysJPG;
				case MachineDriverData.OutFileTypes.AlwaysTIFF:
					return AlwaysTIFF;
				case MachineDriverData.OutFileTypes.AlwaysBMP:
					return AlwaysBMP;
				default:
					return Unchanged;
			}
		}
		/// <summary>
		/// Compares with exact string equality against the current texts, so text produced under
		/// another text table parses to Unchanged.
		/// </summary>
		public static MachineDriverData.OutFileTypes Parse(string type)
		{
			if (type == Unchanged)
				return MachineDriverData.OutFileTypes.Unchanged;
			else if (type == AlwaysJPG)
				return MachineDriverData.OutFileTypes.AlwaysJPG;
			else if (type == AlwaysTIFF)
				return MachineDriverData.OutFileTypes.AlwaysTIFF;
			else if (type == AlwaysBMP)
				return MachineDriverData.OutFileTypes.AlwaysBMP;
			else
				return MachineDriverData.OutFileTypes.Unchanged;
		}
	}
}
