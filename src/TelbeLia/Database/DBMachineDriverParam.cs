/*
 * Maps every MachineDriverData setting except ID, type and name to one row of
 * Machine_Driver_Param, keyed by the driver ID and a fixed parameter name, with the value held as
 * text. Saving writes each setting in turn through the inherited SaveParam and stops at the first
 * failure. Reading goes through the inherited ReadParams together with the SwitchParamRead
 * override, which converts a stored name and value back into a property. The text format that
 * SaveDriver uses for each setting must match the conversion in SwitchParamRead, because every
 * value makes its round trip as a string. The class is nested and protected, so only
 * DBMachineDriver and classes derived from it can use it.
 */
using System;
using System.Data.Odbc;

using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
	public partial class DBMachineDriver
	{
		// ------------------------------
		// The Param Table stores class properties
		// in a table with more rows and columns.

		protected class DBMachineDriverParam : DBParamTable
		{
			/// <summary>
			/// parameter name constants
			/// </summary>
			protected const string OFORMAT_TYPE				= "OFORMAT_TYPE";
			/// <summary>
			/// Like every constant here, this string is the name stored in the table, so renaming a
			/// constant stops existing rows for that setting from being read back.
			/// </summary>
			protected const string OFORMAT_JPEG_QUALITY		= "OFORMAT_JPEG_QUALITY";

			protected const string OUTPUT_SIZE_LAYOUT		= "OUTPUT_SIZE_LAYOUT";
			protected const string FILENAME_CONFIG			= "FILENAME_CONFIG";

			protected const string OUTPUT_SIZE_AUTO_USM		= "OUTPUT_SIZE_AUTO_USM";
			protected const string OUTPUT_SIZE_RADIUS		= "OUTPUT_SIZE_RADIUS";	
			protected const string OUTPUT_SIZE_AMOUNT		= "OUTPUT_SIZE_AMOUNT";	
			protected const string OUTPUT_SIZE_THRESHOLD	= "OUTPUT_SIZE_THRESHOLD";

			protected const string OUTPUT_SIZE_RES_TYPE		= "OUTPUT_SIZE_RES_TYPE";
			protected const string OUTPUT_SIZE_RES_METHOD	= "OUTPUT_SIZE_RES_METHOD";
			protected const string OUTPUT_SIZE_RES_NUM		= "OUTPUT_SIZE_RES_NUM";
			protected const string OUTPUT_SIZE_RES_UNIT		= "OUTPUT_SIZE_RES_UNIT";

			protected const string OFOLDER_TYPE				= "OFOLDER_TYPE";			
			protected const string OFOLDER_FOLDER_READY		= "OFOLDER_FOLDER_READY";
			protected const string OFOLDER_FOLDER_IN		= "OFOLDER_FOLDER_IN";	
			protected const string OFOLDER_FOLDER_BASE		= "OFOLDER_FOLDER_BASE";	
			protected const string OFOLDER_FOLDER_HILO		= "OFOLDER_FOLDER_HILO";	

			protected const string OC_TYPE 					= "OC_TYPE";
			protected const string OC_MOVE_FOLDER			= "OC_MOVE_FOLDER";
			protected const string REMOVE_TEMP_FOLDER		= "REMOVE_TEMP_FOLDER";

			protected const string BACK_PRINT_1				= "BACK_PRINT_1";
			protected const string BACK_PRINT_2				= "BACK_PRINT_2";
			protected const string DUP_PER_COPIES			= "DUP_PER_COPIES";
			/// <summary>
			/// This constructor accepts the database connection object as a parameter.
			/// </summary>
			/// <param name="MyConnection">Database connection object</param>
			public DBMachineDriverParam(OdbcConnection MyConnection) :
				base(MyConnection)
			{
				// These are set in the constructor so they are in place before any inherited
				// ReadParams or SaveParam call, which receive no table name from this class.
				m_TABLE_NAME	= "Machine_Driver_Param";
				m_ID_COL_NAME	= "Driver_Id";
			}

			/// <summary>
			/// This function reads all the properties that the class does not already have
			/// </summary>
			/// <returns>true on success, fail on error</returns>
			public bool ReadDriver(MachineDriverData driver)
			{
				// The ID is passed separately from the object; the driver must already carry the
				// ID of an existing Machine_Driver row.
				return ReadParams(driver.ID, driver);
			}

			/// <summary>
			/// This function saves all the properties of the class
			/// </summary>
			/// <returns></returns>
			public bool SaveDriver(MachineDriverData driver)
			{
				// Each SaveParam result is checked, and the first failure returns false at once;
				// settings written before it stay saved, so a failed save can leave a driver with
				// a mix of new and old values.
				long id = driver.ID;

				// Enums are stored as their integer value; for example, a FileType of 2 is saved
				// as "2" and read back through Convert.ToInt32 and a cast to the enum.
				if (!SaveParam(id, OFORMAT_TYPE, Convert.ToString((long)driver.FileType))) return false;
				if (!SaveParam(id, OFORMAT_JPEG_QUALITY, Convert.ToString(driver.JpgQuality))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_AUTO_USM, Convert.ToString(driver.AutoUnsharpMask))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_RADIUS, CultureSupport.FromDouble(driver.UnsharpMaskRadius))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_AMOUNT, CultureSupport.FromDouble(driver.UnsharpMaskAmount))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_THRESHOLD, CultureSupport.FromDouble(driver.UnsharpMaskThreshold))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_LAYOUT, Convert.ToString((long)driver.Layout))) return false;

				if (!SaveParam(id, OUTPUT_SIZE_RES_TYPE, Convert.ToString((long)driver.ResType))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_RES_METHOD, Convert.ToString((long)driver.ResMethod))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_RES_NUM, Convert.ToString(driver.Res))) return false;
				if (!SaveParam(id, OUTPUT_SIZE_RES_UNIT, Convert.ToString((long)driver.ResUnit))) return false;

				if (!SaveParam(id, OFOLDER_TYPE, Convert.ToString((long)driver.OutputFolderType))) return false;
				// Folder paths and other strings are saved exactly as given, with no conversion.
				if (!SaveParam(id, OFOLDER_FOLDER_READY, driver.OutputFolderReady)) return false;
				if (!SaveParam(id, OFOLDER_FOLDER_IN, driver.OutputFolderIn)) return false;
				if (!SaveParam(id, OFOLDER_FOLDER_BASE, driver.OutputFolderBase)) return false;
				if (!SaveParam(id, OFOLDER_FOLDER_HILO, driver.OutputFolderHighLow)) return false;

				if (!SaveParam(id, OC_TYPE, Convert.ToString((long)driver.OnCompletion))) return false;
				if (!SaveParam(id, OC_MOVE_FOLDER, driver.OnCompletionMove)) return false;

				if (!SaveParam(id, FILENAME_CONFIG, driver.FilenameConfig)) return false;

				if (!SaveParam(id, REMOVE_TEMP_FOLDER, Convert.ToString(driver.RemoveTempFolder))) return false;

				if (!SaveParam(id, BACK_PRINT_1, driver.BackPrint1)) return false;
				if (!SaveParam(id, BACK_PRINT_2, driver.BackPrint2)) return false;

				// Stored as "1" or "0"; on read only 1 gives true, so any other number in the row
				// reads as false.
				if (!SaveParam(id, DUP_PER_COPIES, driver.DupPerCopies ? "1" : "0")) return false;
				
				
				return true;
			}

			/// <summary>
			/// The base class uses this virtual function to call the derived class
			/// that reads from a row in database to class properties
			/// </summary>
			/// <param name="obj"></param>
			/// <param name="paramName"></param>
			/// <param name="paramValue"></param>
			protected override void SwitchParamRead(object obj, string paramName, string paramValue)
			{
				// The cast throws InvalidCastException if the object is not a MachineDriverData.
				MachineDriverData driver = (MachineDriverData)obj;

				// A name that matches none of the constants falls through every branch and is
				// skipped. A numeric setting whose text is not a valid number makes Convert throw
				// a FormatException, which leaves this method.
				if (paramName.CompareTo(OFORMAT_TYPE) == 0) driver.FileType = (MachineDriverData.OutFileTypes)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OFORMAT_JPEG_QUALITY) == 0) driver.JpgQuality = Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_AUTO_USM) == 0) driver.AutoUnsharpMask = Convert.ToInt16(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_RADIUS) == 0) driver.UnsharpMaskRadius = CultureSupport.ToDouble(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_AMOUNT) == 0) driver.UnsharpMaskAmount = CultureSupport.ToDouble(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_THRESHOLD) == 0) driver.UnsharpMaskThreshold = CultureSupport.ToDouble(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_LAYOUT) == 0) driver.Layout = (PaperLayouts)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_RES_TYPE) == 0) driver.ResType = (ResolutionTypes)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_RES_METHOD) == 0) driver.ResMethod = (ResolutionMethods)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_RES_NUM) == 0) driver.Res = Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OUTPUT_SIZE_RES_UNIT) == 0) driver.ResUnit = (UnitResTypes)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OFOLDER_TYPE) == 0) driver.OutputFolderType = (MachineDriverData.OutputFolderTypes)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OFOLDER_FOLDER_READY) == 0) driver.OutputFolderReady = Convert.ToString(paramValue);
				else if (paramName.CompareTo(OFOLDER_FOLDER_IN) == 0) driver.OutputFolderIn = Convert.ToString(paramValue);
				else if (paramName.CompareTo(OFOLDER_FOLDER_BASE) == 0) driver.OutputFolderBase = Convert.ToString(paramValue);
				else if (paramName.CompareTo(OFOLDER_FOLDER_HILO) == 0) driver.OutputFolderHighLow = Convert.ToString(paramValue);
				else if (paramName.CompareTo(OC_TYPE) == 0) driver.OnCompletion = (MachineDriverData.OnCompletionTypes)Convert.ToInt32(paramValue);
				else if (paramName.CompareTo(OC_MOVE_FOLDER) == 0) driver.OnCompletionMove = Convert.ToString(paramValue);
				else if (paramName.CompareTo(FILENAME_CONFIG) == 0) driver.FilenameConfig = Convert.ToString(paramValue);
				else if (paramName.CompareTo(REMOVE_TEMP_FOLDER) == 0) driver.RemoveTempFolder = Convert.ToInt16(paramValue);
				else if (paramName.CompareTo(BACK_PRINT_1) == 0) driver.BackPrint1 = Convert.ToString(paramValue);
				else if (paramName.CompareTo(BACK_PRINT_2) == 0) driver.BackPrint2 = Convert.ToString(paramValue);
				else if (paramName.CompareTo(DUP_PER_COPIES) == 0) driver.DupPerCopies = Convert.ToInt32(paramValue) == 1 ? true : false;
			}
		}
	}



}
