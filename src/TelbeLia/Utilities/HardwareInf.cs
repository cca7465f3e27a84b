/*
 * Builds order numbers from a per-machine identifier followed by an encoded counter, both kept in
 * OrderId.ini through MultiListCfgFileParser. On first use, OrderIdManager derives the identifier
 * from the MAC value encoded in the configured base, or uses a random value when the MAC is
 * unusable, and seeds the counter from the current UTC file time. GenerateUniqeOrderNumber rereads
 * the file, appends the counter in the date base, increments it and writes it back. If writing
 * fails, it returns a suffix built from the time of year. HardwareInf gathers and caches WMI
 * properties, and each conversion temporarily swaps the shared CalcUtil.BASE_CALC_NUM and then
 * restores it.
 */
using System;
using System.Management;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Static state shared by the whole process. The four settings below fix the digit base and
	/// length of the identifier part and of the counter part.
	/// </summary>
	public static class OrderIdManager
	{
		static public int OrderIdBaseNum
		{
			get
			{
				return m_orderIdBaseNum;
			}

			set
			{
				m_orderIdBaseNum = value;

				// Clamped to 10..34, e.g. 40 becomes 34 and 2 becomes 10.
				if (m_orderIdBaseNum <10)
					m_orderIdBaseNum = 10;

				if (m_orderIdBaseNum > 34)
					m_orderIdBaseNum = 34;
			}
		}

		static public int OrderIdCharLength
		{
			get
			{
				return m_orderIdCharLength;
			}

			set
			{
				m_orderIdCharLength = value;

				// Clamped to 5..10 characters.
				if (m_orderIdCharLength < 5)
					m_orderIdCharLength = 5;

				if (m_orderIdCharLength > 10)
					m_orderIdCharLength = 10;
			}
		}

		static public int OrderIdDateBaseNum
		{
			get
			{
				return m_orderIdDateBaseNum;
			}

			set
			{
				m_orderIdDateBaseNum = value;

				if (m_orderIdDateBaseNum < 10)
					m_orderIdDateBaseNum = 10;

				if (m_orderIdDateBaseNum > 34)
					m_orderIdDateBaseNum = 34;
			}
		}

		static public int OrderIdDateCharLength
		{
			 get
			 {
				return m_orderIdDateCharLength;
			 }
			
			 set
			 {
				m_orderIdDateCharLength = value;

				// Clamped to 3..10 characters.
				if (m_orderIdDateCharLength < 3)
					m_orderIdDateCharLength = 3;

				if (m_orderIdDateCharLength > 10)
					m_orderIdDateCharLength = 10;
			 }
		}

		static private int m_orderIdBaseNum = 34;
		static private int m_orderIdCharLength = 5;

		static private int m_orderIdDateBaseNum = 34;
		static private int m_orderIdDateCharLength = 3;

		static private string m_UniqeHardId = string.Empty;
		static private string m_UniqeOrderCounter = string.Empty;
		static private string m_UniqeHardIdType = "UNKNOWN";

		/// <summary>
		/// The data is kept in two places: STR_FULL_FILENAME under the common folder, and
		/// STR_FILENAME relative to the working directory.
		/// </summary>
		private const string STR_FILENAME = "OrderId.ini";
		private const string STR_UNIQE_ID = "UNIQE_ID";
		private const string STR_UNIQE_ID_TYPE = "UNIQE_ID_TYPE";
		private const string STR_UNIQE_COUNTER = "UNIQE_COUNTER";

		private const string STR_UNIQE_COUNTER_V2 = "UNIQE_COUNTER_V2";

		static private string m_Str_Full_FileName = string.Empty;
		/// <summary>
		/// Combined once and cached; later changes to GLOBAL_COMMON_FOLDER are not picked up.
		/// </summary>
		static private string STR_FULL_FILENAME
		{
			get
			{
				if (m_Str_Full_FileName == string.Empty)
				{
					m_Str_Full_FileName = (TelbeLia.Objects.CommonConfigData.GLOBAL_COMMON_FOLDER);
					m_Str_Full_FileName = System.IO.Path.Combine(m_Str_Full_FileName, STR_FILENAME);
				}

				return m_Str_Full_FileName;
			}
		}

		static public string UniqeHardId
		{
			get
			{
				// Init runs on every read, so the first read loads or creates the identifier.
				Init();
				return m_UniqeHardId;
			}
		}

		static public string UniqeOrderCounter
		{
			get
			{
				Init();
				return m_UniqeOrderCounter;
			}
		}

		static public string UniqeHardIdType
		{
			get
			{
				// Does not call Init; it returns whatever the last read or Init set.
				return m_UniqeHardIdType;
			}
		}

		static private bool WasUniqeOrderManagerInit
		{
			get
			{
				// Counts as initialised only when both the identifier and the counter are
				// non-empty.
				return ((false == string.IsNullOrEmpty(m_UniqeHardId)) && ((false == string.IsNullOrEmpty(m_UniqeOrderCounter))));
			}
		}

		static public void Init()
		{
			// First tries the file, and generates only the pieces still missing, then persists
			// them.
			if (false == WasUniqeOrderManagerInit)
			{
				ReadOrderIdData();

				if (false == WasUniqeOrderManagerInit)
				{
					if (string.IsNullOrEmpty(m_UniqeHardId))
					{
						// The identifier length and base must be copied into HardwareInf before
						// BaseXMacValue or BaseXRandomValue is first computed.
						HardwareInf.BASE_X_SIZE = OrderIdBaseNum;
						HardwareInf.MAX_BASE_X_LENGTH = OrderIdCharLength;

						// The MAC counts as usable when its numeric value is positive and the id
						// is not an all-F broadcast form, written with or without colons in either
						// case.
						if	(
							(HardwareInf.MacValue > 0) &&
							(HardwareInf.MacId != "FF:FF:FF:FF:FF:FF") &&
							(HardwareInf.MacId != "FFFFFFFFFFFF") &&
							(HardwareInf.MacId != "ff:ff:ff:ff:ff:ff") &&
							(HardwareInf.MacId != "ffffffffffff")
							)
						{
							m_UniqeHardId = HardwareInf.BaseXMacValue;
							m_UniqeHardIdType = "NetMac";
						}
						else
						{
							m_UniqeHardId = HardwareInf.BaseXRandomValue;
							m_UniqeHardIdType = "Random";
						}
					}
					
					if (string.IsNullOrEmpty(m_UniqeOrderCounter))
					{
						m_UniqeOrderCounter = CalculateDateCounter().ToString();
					}

					WriteOrderIdData();
				}
			}
		}

		static public string GenerateUniqeOrderNumber()
		{
			// Rereading first means the stored counter, not a cached one, is used. An unparsable
			// counter is reseeded from the clock.
			ReadOrderIdData();
			string Result = UniqeHardId;

			long counter = -1;
			
			if (!long.TryParse(m_UniqeOrderCounter, out counter))
			{
				counter = CalculateDateCounter();
			}

			Result += CalculateCounter(counter);
			// The next counter is stored before the write. If the write fails, an emergency number
			// is returned instead of Result.
			m_UniqeOrderCounter = AdvanceCounter(counter);


			if (false == WriteOrderIdData())
				return GenerateEmergencyUniqeOrderNumber();

			return Result;
		}

		static private string CalculateCounter(long counter)
		{
			// Encodes in the date base and length, then restores the shared base for other
			// callers.
			int oldBaseX = CalcUtil.BASE_CALC_NUM;

			CalcUtil.BASE_CALC_NUM = m_orderIdDateBaseNum;
			string Result = CalcUtil.ConvertToBaseXEx(counter, m_orderIdDateCharLength);
			CalcUtil.BASE_CALC_NUM = oldBaseX;

			return Result;
		}

		static private string AdvanceCounter(long counter)
		{
			// Wraps to 1 at long.MaxValue - 1; otherwise it adds one, e.g. 41 becomes "42".
			if (counter == long.MaxValue - 1)
			{
				counter = 1;
			}
			else
			{
				counter++;
			}

			return counter.ToString();
		}

		static private long CalculateDateCounter()
		{
			DateTime now = DateTime.Now;
			// ToFileTime counts 100-nanosecond intervals since 1601 UTC, so the seed grows with
			// wall-clock time.
			now = now.ToUniversalTime();

			return now.ToFileTime();
		}

		static private void ReadOrderIdData()
		{
			MultiListCfgFileParser tempParser = new MultiListCfgFileParser();
			MultiListCfgFileParser tempParser2 = new MultiListCfgFileParser();
			string strOrderIdBaseNum = string.Empty;
			string strOrderIdCharLength = string.Empty;

			tempParser.AutoSave = false;
			tempParser2.AutoSave = false;

			try
			{
				FileSupport.ResolveWorkingDir();

				// The counter file is tried at the full path, then in the working directory. If
				// neither opens, it returns and leaves every field as it was.
				if (false == tempParser2.OpenFile(STR_FULL_FILENAME, System.IO.FileMode.Open))
					if (false == tempParser2.OpenFile(STR_FILENAME, System.IO.FileMode.Open))
						return;


				// The identifier fields always come from the working-directory file, even when the
				// counter came from the common folder.
				if (false == tempParser.OpenFile(STR_FILENAME, System.IO.FileMode.Open))
				{
					m_UniqeHardId = string.Empty;
				}
				else
				{
					m_UniqeHardId = tempParser.Data.GetData(STR_UNIQE_ID);
					strOrderIdBaseNum = tempParser.Data.GetData("ORDERID_BASE_NUM");
					strOrderIdCharLength = tempParser.Data.GetData("ORDERID_CHAR_LENGTH");
					m_UniqeHardIdType = tempParser.Data.GetData(STR_UNIQE_ID_TYPE);
					tempParser.CloseFile();
				}

				// If the stored base or length differs from the current settings, the identifier
				// is cleared so Init regenerates it in the new format.
				if (OrderIdBaseNum.ToString() != strOrderIdBaseNum || OrderIdCharLength.ToString() != strOrderIdCharLength)
				{
					m_UniqeHardId = string.Empty;
				}

				m_UniqeOrderCounter = tempParser2.Data.GetData(STR_UNIQE_COUNTER_V2);
				tempParser2.CloseFile();
				
				ulong counter = 0;
				// A counter that is not a non-negative integer is cleared, so Init or
				// GenerateUniqeOrderNumber reseeds it.
				if (!ulong.TryParse(m_UniqeOrderCounter, out counter))
				{
					m_UniqeOrderCounter = string.Empty;
				}

				if (string.IsNullOrEmpty(m_UniqeHardIdType)) m_UniqeHardIdType = "UNKNOWN";
			}
			catch (Exception ex)
			{
				string message = ex.Message;
			}
		}

		static private bool WriteOrderIdData()
		{
			MultiListCfgFileParser tempParser = new MultiListCfgFileParser();
			MultiListCfgFileParser tempParser2 = new MultiListCfgFileParser();
			bool newFile = true;

			try
			{
				FileSupport.ResolveWorkingDir();

				tempParser.AutoSave = false;
				tempParser2.AutoSave = false;

				// newFile stays true when the common-folder file opens. Then only the counter goes
				// there, and the identifier fields go to a separate working-directory file.
				if (false == tempParser2.OpenFile(STR_FULL_FILENAME, System.IO.FileMode.OpenOrCreate))
				{
					tempParser2.OpenFile(STR_FILENAME, System.IO.FileMode.OpenOrCreate);
					newFile = false;
				}

				tempParser2.Data.SetData(string.Empty, STR_UNIQE_COUNTER_V2, m_UniqeOrderCounter);

				if (false == newFile)
				{
					// When the common-folder path failed, one working-directory parser takes both
					// the counter and the identifier fields.
					tempParser = tempParser2;
				}
				else
				{
					tempParser2.SaveData();
					tempParser2.CloseFile();
					tempParser.OpenFile(STR_FILENAME, System.IO.FileMode.OpenOrCreate);
				}

				tempParser.Data.SetData(string.Empty, STR_UNIQE_ID, m_UniqeHardId);
				tempParser.Data.SetData(string.Empty, STR_UNIQE_ID_TYPE, m_UniqeHardIdType);
				tempParser.Data.SetData(string.Empty, "ORDERID_BASE_NUM", m_orderIdBaseNum.ToString());
				tempParser.Data.SetData(string.Empty, "ORDERID_CHAR_LENGTH", m_orderIdCharLength.ToString());

				tempParser.SaveData();
				tempParser.CloseFile();

			}
			catch (Exception ex)
			{
				string message = ex.Message;
				// Any exception makes the write report failure, which sends
				// GenerateUniqeOrderNumber to the emergency path.
				return false;
			}

			return true;
		}

		static private string GenerateEmergencyUniqeOrderNumber()
		{
			// Seconds since the start of the year, counted from day 1. For example, day 2 at
			// 01:00:05 gives ((2*24+1)*60+0)*60+5 = 176405. It uses local time, and nothing is
			// persisted.
			ulong temp = 0ul;
			DateTime now = DateTime.Now;

			temp = (ulong)now.DayOfYear;
			temp = temp * 24ul + (ulong)now.Hour;
			temp = temp * 60ul + (ulong)now.Minute;
			temp = temp * 60ul + (ulong)now.Second;

			// Encoded in the current CalcUtil base and left-padded to 5 characters with the
			// character CalcUtil produces for 0.
			string counter = CalcUtil.ConvertToBaseX(temp).PadLeft(5, CalcUtil.ConvertToBaseX(0ul)[0]);
			return (UniqeHardId + counter);
		}
	}

	public static class HardwareInf
	{
		/// <summary>
		/// m_ActualBaseXSize is 0 while not yet computed, and the BASE_X_SIZE setter resets it to
		/// 0.
		/// </summary>
		static private int m_BaseXSize = CalcUtil.BASE_CALC_NUM;
		static private int m_MaxBaseXLength = 5;
		static private ulong m_ActualBaseXSize = 0;

		static public int BASE_X_SIZE
		{
			get
			{
				return m_BaseXSize;
			}
			set
			{
				m_BaseXSize = value;
				m_ActualBaseXSize = 0;
			}
		}

        /// <summary>
        /// how many chars will be in the returned encoded string.
        /// the string is align to right.
        /// if encode bigger than x than x chars will be returned 
        /// else the result will be left pad'ed with zeros
        /// </summary>
		static public int MAX_BASE_X_LENGTH
		{
			get
			{
				return m_MaxBaseXLength;
			}
			set
			{
				m_MaxBaseXLength = value;
			}
		}

		/// <summary>
		/// Largest value that fits OrderIdManager.OrderIdCharLength digits, e.g. base 34 and length
		/// 5 give 34^5 - 1 = 45435423. It is cached until the base changes, so a later length
		/// change does not update it.
		/// </summary>
		static public ulong MAX_ACTUAL_BASE32SIZE
		{
			get
			{
				if (0 == m_ActualBaseXSize)
				{
					int oldBaseX = CalcUtil.BASE_CALC_NUM;
					CalcUtil.BASE_CALC_NUM = m_BaseXSize;

					m_ActualBaseXSize = (ulong)Math.Pow(CalcUtil.BASE_CALC_NUM, (double)(OrderIdManager.OrderIdCharLength))-1;

					CalcUtil.BASE_CALC_NUM = oldBaseX;
				}

				return m_ActualBaseXSize;
			}
		}

		static private string ConvertToActualBaseX(ulong value)
		{
			int oldBaseX = CalcUtil.BASE_CALC_NUM;
			CalcUtil.BASE_CALC_NUM = m_BaseXSize;
			string strValue = CalcUtil.ConvertToBaseX(value);
			CalcUtil.BASE_CALC_NUM = oldBaseX;

			// Pads to MAX_BASE_X_LENGTH with the zero character of the restored base. PadLeft does
			// not shorten longer strings.
			return strValue.PadLeft(MAX_BASE_X_LENGTH, CalcUtil.ConvertToBaseX(0ul)[0]);
		}

		static private string m_BaseXValue = string.Empty;

		static private string GetBaseXValue()
		{
			return ConvertToActualBaseX(Value);
		}

		static public string BaseXValue
		{
			get
			{
				// Computed once from Value and cached.
				if (string.IsNullOrEmpty(m_BaseXValue))
					m_BaseXValue = GetBaseXValue();

				return m_BaseXValue;
			}
		}

		static private string m_BaseXMacValue = string.Empty;

		/// <summary>
		/// Expects the caller to have already set CalcUtil.BASE_CALC_NUM, as BaseXMacValue does.
		/// </summary>
		static private string GetBaseXMacValue()
		{
			long MacVal = MacValue;

			string strValue = CalcUtil.ConvertToBaseXEx(MacVal, MAX_BASE_X_LENGTH);

			return strValue;
		}

		static public string BaseXMacValue
		{
			get
			{
				if (string.IsNullOrEmpty(m_BaseXMacValue))
				{
					int oldBaseX = CalcUtil.BASE_CALC_NUM;
					CalcUtil.BASE_CALC_NUM = BASE_X_SIZE;

					m_BaseXMacValue = GetBaseXMacValue();

					CalcUtil.BASE_CALC_NUM = oldBaseX;
				}

				return m_BaseXMacValue;
			}
		}

		static public string BaseXRandomValue
		{
			get
			{
				// Not cached, so each read can give a different value.
				return ConvertToActualBaseX(RandomValue);
			}
		}

		static private ulong? m_Value = null;
		static private long? m_MacValue = null;

		static private ulong GetValue()
		{
			// Hashes the concatenation of every hardware string and the executable path into one
			// number.
			return PackString(CpuId + BiosId + DiskId + BaseId + VideoId + MacId + ApplicationId);
		}

		/// <summary>
		/// return uniqe ID marking the application is runing on the current hardware
		/// </summary>
		static public ulong Value
		{
			get
			{
				if ((m_Value == null) || (m_Value.HasValue == false))
				{
					m_Value = GetValue();
				}

				return (ulong)m_Value;
			}
		}

		static public string ValueStr
		{
			get
			{
				return Value.ToString();
			}
		}

		static private long GetMacValue()
		{

			// MacId is reversed so that its last hex digit becomes position 0.
			if (string.IsNullOrEmpty(MacId)) return 0;

			string strhex = string.Empty;
			
			for (int i=0; i<MacId.Length; i++)
				strhex = strhex.Insert(0, string.Empty + MacId[i] );

			int position = 0;
			long num = 0;
			string ConstTheLegalCharacters = "0123456789abcdefABCDEF";

			// Non-hex characters such as ':' are skipped without advancing position. Each digit
			// adds digit * 16^position, e.g. "00:1A" accumulates 26.
			for (int i = 0; i < strhex.Length; i++)
			{
				string tempC = (string.Empty) + strhex[i];

				int hexValue = 0;
				if (ConstTheLegalCharacters.IndexOf(tempC) == -1)
				{
					continue;
				}
				
				try
				{
					hexValue = Convert.ToInt16(tempC, 16);
				}
				catch (Exception ex)
				{
					string message = ex.Message;
					continue;
				}

				long tnum = hexValue;

				if ((hexValue > 0) && (position > 0))
				{
					tnum = (long)(Math.Pow(16, position) * hexValue);
				}

				if (tnum < long.MaxValue)
				{
					num += tnum;
				}

				position++;
			}

			// Needs more than six hex digits, so "00:1A" (four digits) returns 0, while a 12-digit
			// MAC returns its 48-bit value.
			if (position > 6)
				return num;

			return 0;
		}

		static public long MacValue
		{
			get
			{
				if ((m_MacValue == null) || (m_MacValue.HasValue == false))
				{
					m_MacValue = GetMacValue();
				}

				return (long)m_MacValue;
			}
		}

		static public ulong RandomValue
		{
			get
			{
				Random rnd = new Random();

				// NextDouble is below 1, so the result falls in 0..MAX_ACTUAL_BASE32SIZE.
				return (ulong)(rnd.NextDouble() * (MAX_ACTUAL_BASE32SIZE + 1));
			}
		}

		static private string m_CpuId = string.Empty;

		static public string CpuId
		{
			get
			{
				if (string.IsNullOrEmpty(m_CpuId))
					m_CpuId = GetCpuId();

				return m_CpuId;
			}
		}

		static private string GetCpuId()
		{
			//Uses first CPU identifier available in order of preference
			string retVal = identifier("Win32_Processor", "UniqueId");
			if (retVal == "") //If no UniqueID, use ProcessorID
			{
				retVal = identifier("Win32_Processor", "ProcessorId");
				if (retVal == "") //If no ProcessorId, use Name
				{
					retVal = identifier("Win32_Processor", "Name");
					if (retVal == "") //If no Name, use Manufacturer
					{
						retVal = identifier("Win32_Processor", "Manufacturer");
					}
					//Add clock speed
					retVal += identifier("Win32_Processor", "MaxClockSpeed");
				}
			}
			return retVal;
		}

		static private string m_BiosId = string.Empty;

		static public string BiosId
		{
			get
			{
				if (string.IsNullOrEmpty(m_BiosId))
					m_BiosId = GetBiosId();

				return m_BiosId;
			}
		}

		//BIOS Identifier

		public static string GetBiosId()
		{
			
			// Concatenates six BIOS properties; each missing one adds an empty string.
			return identifier("Win32_BIOS", "Manufacturer")
			+identifier("Win32_BIOS", "SMBIOSBIOSVersion")
				+identifier("Win32_BIOS", "IdentificationCode")
			+identifier("Win32_BIOS", "SerialNumber")
				+identifier("Win32_BIOS", "ReleaseDate")
			+identifier("Win32_BIOS", "Version");
		}

		static private string m_DiskId = string.Empty;

		static public string DiskId
		{
			get
			{
				if (string.IsNullOrEmpty(m_DiskId))
					m_DiskId = GetDiskId();

				return m_DiskId;
			}
		}

		static private string GetDiskId()
		{
			//Main physical hard drive ID
			return identifier("Win32_DiskDrive", "Model")
			+identifier("Win32_DiskDrive", "Manufacturer")
			+identifier("Win32_DiskDrive", "Signature")
			+identifier("Win32_DiskDrive", "TotalHeads");
		}

		static private string m_BaseId = string.Empty;

		static public string BaseId
		{
			get
			{
				if (string.IsNullOrEmpty(m_BaseId))
					m_BaseId = GetBaseId();

				return m_BaseId;
			}
		}

		static public string GetBaseId()
		{
			//Motherboard ID
			return identifier("Win32_BaseBoard", "Model")
			+identifier("Win32_BaseBoard", "Manufacturer")
			+identifier("Win32_BaseBoard", "Name")
			+identifier("Win32_BaseBoard", "SerialNumber");
		}

		static private string m_VideoId = string.Empty;

		static public string VideoId
		{
			get
			{
				if (string.IsNullOrEmpty(m_VideoId))
					m_VideoId = GetVideoId();

				return m_VideoId;
			}
		}

		static public string GetVideoId()
		{
			return identifier("Win32_VideoController", "DriverVersion")
			+ identifier("Win32_VideoController", "Name");
		}

		static private string m_MacId = string.Empty;

		static public string MacId
		{
			// Does not query WMI. It returns the last assigned value, or string.Empty if nothing
			// was assigned.
			get
			{
				if (string.IsNullOrEmpty(m_MacId))
				{
					m_MacId = string.Empty;
				}

				return m_MacId;
			}

			set
			{
				m_MacId = value;
			}
		}

		static public string GetMacId()
		{
			try
			{
				// Takes the MAC of the first adapter whose IPEnabled reads "True".
				return identifier("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				return string.Empty;
			}
		}

		static private string m_ApplicationId = string.Empty;

		static public string ApplicationId
		{
			get
			{
				if (string.IsNullOrEmpty(m_ApplicationId))
					m_ApplicationId = GetApplicationId();

				return m_ApplicationId;
			}
		}

		static public string GetApplicationId()
		{
			// Because the path is part of Value, moving the executable changes the hash.
			return System.Windows.Forms.Application.ExecutablePath;
		}

		/// <summary>
		/// Rolling hash in which n3 is the previous character and n1 the current one, and n2 =
		/// (n2*(n1+n3)+n1)/n3. For "A": (1*(65+1)+65)/1 = 131. Empty text returns 1. Zeros are
		/// replaced by 1 so the division never uses 0.
		/// </summary>
		static public ulong PackString(string text)
		{
			ulong n1 = 1;
			ulong n2 = 1;
			ulong n3 = 1;

			for (int i = 0; i < text.Length; i++)
			{
				n3 = n1;
				n1 = text[i];
				if (n1 == 0)
					n1 = 1;

				if (n2 == 0)
					n2 = 1;

				n2 *= (n1 + n3);
				n2 += n1;
				n2 /= n3;

				// Repeated subtraction brings n2 down to at most MAX_ACTUAL_BASE32SIZE.
				while (n2 > MAX_ACTUAL_BASE32SIZE)
				{
					n2 -= MAX_ACTUAL_BASE32SIZE;
				}
			}

			return n2;
		}

		//Return a hardware identifier
		static private string identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
		{
			string result = "";

			try
			{
				using (ManagementClass mc = new
					ManagementClass(wmiClass))
				using (ManagementObjectCollection moc = mc.GetInstances())
				foreach (ManagementObject mo in moc)
				using (mo)
				{
					//Only get the first one
					if (mo[wmiMustBeTrue].ToString() == "True")
					{
						if (result == "")
						{
							try
							{
								result = mo[wmiProperty].ToString();
								break;
							}
							catch
							{
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				string message = ex.Message;
				return string.Empty;
			}

			return result;
		}

		static private string identifier(string wmiClass, string wmiProperty)
		{
			string result = "";

			try
			{
				using (ManagementClass mc = new
					ManagementClass(wmiClass))
				using (ManagementObjectCollection moc = mc.GetInstances())
				foreach (ManagementObject mo in moc)
				using (mo)
				{
					//Only get the first one
					if (result == "")
					{
						try
						{
							// Instances whose property is null or throws are skipped; the first
							// non-null value wins.
							if (mo[wmiProperty] != null)
							{
								result = mo[wmiProperty].ToString();
								break;
							}
						}
						catch
						{
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				string message = ex.Message;
				return string.Empty;
			}

			return result;
		}
	}
}
