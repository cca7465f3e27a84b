using System;
using System.IO;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// The default checksum of the program: CRC-32 (polynomial 0x04C11DB7, reflected, initial value
	/// and final xor 0xFFFFFFFF) of a file or of bytes. The string form is the decimal value.
	/// </summary>
	public class CRCTool
	{
		private const uint POLYNOMIAL = 0xEDB88320; // 0x04C11DB7 reflected
		private static readonly uint[] s_table = BuildTable();

		private static uint[] BuildTable()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint crc = i;
				for (int bit = 0; bit < 8; bit++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ POLYNOMIAL : crc >> 1;
				table[i] = crc;
			}
			return table;
		}

		private static uint Update(uint crc, byte[] bytes, int count)
		{
			for (int i = 0; i < count; i++)
				crc = s_table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		/// <summary>
		/// CRC of bytes.
		/// </summary>
		public static ulong GetDefaultCRC(byte[] bytes)
		{
			if (bytes == null)
				bytes = new byte[0];
			return Update(0xFFFFFFFF, bytes, bytes.Length) ^ 0xFFFFFFFF;
		}

		/// <summary>
		/// CRC of the contents of a file (throws when the file can't be read).
		/// </summary>
		public static ulong GetDefaultCRC(string fileName)
		{
			uint crc = 0xFFFFFFFF;
			byte[] buffer = new byte[64 * 1024];
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					crc = Update(crc, buffer, read);
			}
			return crc ^ 0xFFFFFFFF;
		}

		/// <summary>
		/// CRC of the contents of a file, as its decimal string.
		/// </summary>
		public static string GetDefaultCRCStr(string fileName)
		{
			return GetDefaultCRC(fileName).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
