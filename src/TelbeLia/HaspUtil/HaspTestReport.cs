/*
 * Holds the values of one hardware-key test report and writes them to a file or reads them back
 * through BinaryFormatter. GetObjectData stores each field under a fixed alias string, and the
 * private constructor reads the same aliases back. The alias table is therefore the file format,
 * and every alias must match on both sides. Save and Load each open their own FileStream, report
 * success as a bool, and turn only SerializationException into false.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TelbeLia.HaspUtil
{
	/// <summary>
	/// Summary description for HaspReportGenerator.
	/// </summary>
	[Serializable()]
	public class HaspTestReport: ISerializable
	{
		public int HaspNumber
		{
			get { return _hasp_number; }
			set { _hasp_number = value; }
		}
		private int _hasp_number;

		public int HaspId
		{
			get { return _hasp_id; }
			set { _hasp_id = value; }
		}
		private int _hasp_id;

		public int ExecutionNumber
		{
			get { return _execution_number; }
			set { _execution_number = value; }
		}
		private int _execution_number;

		public int WarrantyPeriod
		{
			get { return _warranty_period; }
			set { _warranty_period = value; }
		}
		private int _warranty_period;

		public string Options
		{
			get { return _options; }
			set { _options = value; }
		}
		private string _options = string.Empty;

		/// <summary>
		/// Stored as an int so the stream holds a plain number; the getter casts it back to
		/// ProgramVersion without checking that it is a defined member.
		/// </summary>
		public ProgramVersion Version
		{
			get { return (ProgramVersion)_version; }
			set { _version = (int)value; }
		}
		private int _version;

		public DateTime LastExecutionDate
		{
			get { return _last_execution; }
			set { _last_execution = value; }
		}
		private DateTime _last_execution;

		public DateTime IntallationDate
		{
			get { return _installation; }
			set { _installation = value; }
		}
		private DateTime _installation;

		public DateTime ControlDate
		{
			get { return _control; }
			set { _control = value; }
		}
		private DateTime _control;

		public DateTime EndDate
		{
			get { return _end; }
			set { _end = value; }
		}
		private DateTime _end;

		public DateTime TestDate
		{
			get { return _test_date; }
			set { _test_date = value; }
		}
		private DateTime _test_date;

		#region Aliases
		/// <summary>
		/// Entry names in the SerializationInfo, used instead of field names: renaming a field
		/// leaves the file format unchanged, but changing an alias stops existing files from
		/// supplying that entry.
		/// </summary>
		private static string _hasp_number_alias = "0x1454";
		private static string _hasp_id_alias = "0x1219";
		private static string _execution_number_alias = "0x6570";
		private static string _version_alias = "0x1854";
		private static string _warranty_period_alias = "0x1752";
		private static string _options_alias = "0x9519";
		private static string _last_execution_alias = "0x8651";
		private static string _installation_alias = "0x4091";
		private static string _control_alias = "0x8512";
		private static string _end_alias = "0x9571";
		private static string _test_date_alias = "0x7510";
		#endregion Aliases

		/// <summary>
		/// Restricts deserialization to the report type only
		/// </summary>
		private sealed class ReportBinder : SerializationBinder
		{
			/// <summary>
			/// Matches on the full type name only and ignores assemblyName, so streams carrying the
			/// fixed assembly name set in GetObjectData still bind. Any other type named in the
			/// stream stops deserialization with a SerializationException.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(HaspTestReport).FullName)
					return typeof(HaspTestReport);
				throw new SerializationException("Unexpected type in the report file: " + typeName);
			}
		}

		public HaspTestReport()
		{
		}

		/// <summary>
		/// The constructor matching the Serialization Framework the runtime uses when it requests
		/// the Serializable class to serialize with an incoming stream.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		private HaspTestReport(SerializationInfo info, StreamingContext context)
		{
			// These nine entries are required: if any is missing from the stream, GetInt32 or
			// GetDateTime throws a SerializationException.
			_hasp_number = info.GetInt32(_hasp_number_alias);
			_hasp_id = info.GetInt32(_hasp_id_alias);
			_execution_number = info.GetInt32(_execution_number_alias);
			_version = info.GetInt32(_version_alias);
			_last_execution = info.GetDateTime(_last_execution_alias);
			_installation = info.GetDateTime(_installation_alias);
			_control = info.GetDateTime(_control_alias);
			_end = info.GetDateTime(_end_alias);
			_test_date = info.GetDateTime(_test_date_alias);

			// Warranty period and options are optional: when either entry is absent the read
			// throws, and the field falls back to 1 or an empty string, so streams written without
			// them still load.
			try
			{
				_warranty_period = info.GetInt32(_warranty_period_alias);
			}
			catch
			{
				_warranty_period = 1;
			}

			try
			{
				_options = info.GetString(_options_alias);
			}
			catch
			{
				_options = string.Empty;
			}
		}


		/// <summary>
		/// Required by the ISerializable interface. This finction is called by the
		/// serialization runtime. The info parementer is the serialization store,
		/// which the code needs to populate with the data required to represent the
		/// object. The parameter-less constructor need to be supplied as well.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Writes a fixed assembly name instead of this type's real one; Load still resolves it
			// because ReportBinder ignores the assembly name.
			info.AssemblyName = "HaspReportViewer";
			info.AddValue(_hasp_number_alias, _hasp_number);
			info.AddValue(_hasp_id_alias, _hasp_id);
			info.AddValue(_execution_number_alias, _execution_number);
			info.AddValue(_version_alias, _version);
			info.AddValue(_last_execution_alias, _last_execution);
			info.AddValue(_installation_alias, _installation);
			info.AddValue(_control_alias, _control);
			info.AddValue(_end_alias, _end);
			info.AddValue(_test_date_alias, _test_date);
			info.AddValue(_warranty_period_alias, _warranty_period);
			info.AddValue(_options_alias, _options);
		}

		/// <summary>
		/// Returns false only when serialization raises SerializationException. File errors surface
		/// as exceptions from the FileStream constructor, which is outside the try. Once the stream
		/// is open, it is closed on every path.
		/// </summary>
		public static bool Save(string file_name, HaspTestReport report)
		{
			bool result = true;

			// save the report in the supplied file
			Stream stream = new FileStream(file_name, FileMode.OpenOrCreate);
			BinaryFormatter formatter = new BinaryFormatter();
			try
			{
				formatter.Serialize(stream, report);
			}
			catch (SerializationException e)
			{
				Debug.WriteLine(e.ToString());
				result = false;
			}
			finally
			{
				stream.Close();
			}

			return result;
		}

		/// <summary>
		/// On success, replaces report with a new instance; on a SerializationException, leaves the
		/// caller's instance unchanged and returns false. A missing file throws instead of
		/// returning false, because the stream is opened before the try.
		/// </summary>
		public static bool Load(string file_name, ref HaspTestReport report)
		{
			bool result = true;

			// load the report from the supplied file
			Stream stream = new FileStream(file_name, FileMode.Open);
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new ReportBinder();
			try
			{
				report = (HaspTestReport)formatter.Deserialize(stream);
			}
			catch (SerializationException e)
			{
				Debug.WriteLine(e.ToString());
				result = false;
			}
			finally
			{
				stream.Close();
			}

			return result;
		}
	}
}
