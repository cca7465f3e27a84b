/*
 * Stores and loads output machine drivers across two tables. Each driver has one row in
 * Machine_Driver holding its ID, type and name, and every other setting is kept as name/value rows
 * in Machine_Driver_Param through the nested DBMachineDriverParam. Creating a driver inserts the
 * main row, looks its new ID up by name, then calls UpdateDriver, which rewrites the name and
 * saves all parameter rows, so a driver is complete only after both steps succeed. The read
 * methods fill MachineDriverData objects through ReadDriverData and, where they load full drivers,
 * ask the parameter table for the remaining settings.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.Odbc;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// Database class that stores properties for the class MachineDriver
	/// </summary>
	public partial class DBMachineDriver : DBTable
	{
		/// <summary>
		/// This constructor accepts the database connection object as a parameter.
		/// </summary>
		/// <param name="MyConnection">Database connection object</param>
		public DBMachineDriver(OdbcConnection MyConnection) :
			base(MyConnection)
		{
		}

		/// <summary>
		/// This function saves a new driver in the database
		/// </summary>
		/// <param name="driver">Driver object information</param>
		/// <returns>returns the driverID of the new driver, returns 0 on error</returns>
		public long NewDriver(MachineDriverData driver) 
		{
			long	driverID = 0;

			string driverName = ProtectWordForDB(driver.Name);

			string strCommand = "";
			strCommand = string.Format("insert into Machine_Driver" +
									" (Driver_Type, Name)" +
									" values ({0}, N'{1}')",
									(long)driver.Type,
									driverName);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			try
			{
				// The insert must report exactly one affected row; otherwise driverID stays 0 and
				// the method returns 0 without touching the parameter table.
				if (MyCommand.ExecuteNonQuery() == 1)
				{
					// The new ID is found by searching for the name, so this relies on the name
					// picking out a single row; with duplicate names ReadDriverId returns
					// whichever matching row the database delivers first.
					driverID = ReadDriverId(driver.Name);
				}
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return 0;
			}
			if (driverID == 0)
				return 0;

			// The ID must be on the object before UpdateDriver, because both the update statement
			// and the parameter rows are keyed by it.
			driver.ID = driverID;

			// If saving the parameters fails, the caller gets 0 even though the Machine_Driver row
			// has already been inserted.
			bool result = UpdateDriver(driver);
			if (!result)
				return 0;

			return driverID;
		}

		/// <summary>
		/// This function places the requested driver data in the driver 
		/// object which is passed as a parameter
		/// </summary>
		/// <param name="driver">reference to driver object</param>
		/// <returns>returns true on success, false on error</returns>
		public bool ReadDriver(MachineDriverData driver) 
		{
			string strCommand = "";
			strCommand = string.Format("select * from Machine_Driver" +
				" where Driver_Id = {0}", driver.ID);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();

			bool result = false;
			try
			{
				if (MyReader.Read()==true)
				{
					ReadDriverData(MyReader, driver);
					result = true;
				}
			}
			finally
			{
				// Always call Close when done reading.
				MyReader.Close();
			}

			if (result)
			{
				DBMachineDriverParam param = new DBMachineDriverParam(m_connection);
				// The final result is the parameter read's result, so a driver whose main row
				// exists can still report false.
				result = param.ReadDriver(driver);
			}

			return result;
		}

		/// <summary>
		/// This function returns a list of drivers of the requested type
		/// </summary>
		/// <param name="drivers">list of drivers</param>
		/// <param name="type">driver type that we would like to list</param>
		/// <returns>true on success</returns>
		public bool GetDriverList(ArrayList drivers, MachineDrivers type)
		{
			string strCommand = "";
			strCommand = string.Format("select * from Machine_Driver" +
				" where Driver_Type = {0}", (int)type);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();

			// The list is cleared first, so on return it holds only drivers of this type, and only
			// their ID, type and name; parameters are not read here.
			drivers.Clear();
			try
			{
				while (MyReader.Read() == true)
				{
					MachineDriverData driver = new MachineDriverData();
					ReadDriverData(MyReader, driver);
					drivers.Add(driver);
				}

			}
			finally
			{
				// Always call Close when done reading.
				MyReader.Close();
			}

			// Database errors are not caught here and reach the caller as exceptions, so false
			// means only that no driver of this type was found.
			return (drivers.Count != 0);
		}

		/// <summary>
		/// this function searches the database for a driver with the driver name 
		/// as defined and returns its driver id
		/// </summary>
		/// <param name="driverName">driver name to search the database</param>
		/// <returns></returns>
		public long ReadDriverId(string driverName)
		{
			long driverID = 0;

			string name = ProtectWordForDB(driverName);

			string strCommand = "";
			strCommand = string.Format("select Driver_Id from Machine_Driver" +
				" where Name = N'{0}'", name);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();
		
			try
			{
				if (MyReader.Read() == true)
				{
					// Only the first matching row is read; 0 means no driver has this name.
					driverID = MyReader.GetInt32(MyReader.GetOrdinal("Driver_Id"));
				}
			}
			finally
			{
				// Always call Close when done reading.
				MyReader.Close();
			}
			return driverID;
		}

		///
		/// <summary>Returns the driver list from database, ordered by name.</summary>
		///  
		/// <param name="list">driver list</param>
		/// <returns>true on success</returns>
		public bool ReadDrivers(ArrayList list)
		{
			string strCommand = "";
			strCommand = string.Format("select * from Machine_Driver Order by name");

			OdbcCommand cmd = new OdbcCommand(strCommand, m_connection);
			OdbcDataReader reader = cmd.ExecuteReader();

			// Unlike GetDriverList, the list is appended to without clearing, and result becomes
			// true even when the table is empty.
			bool result = false;
			MachineDriverData driver;
			try
			{
				while (reader.Read() == true)
				{
					driver = new MachineDriverData();
					ReadDriverData(reader, driver);
					list.Add(driver);
				}

				result = true;
			}
			finally
			{
				// Always call Close when done reading.
				reader.Close();
			}

			// Parameters are read only after the reader is closed, in a second pass over the whole
			// list, including any entries it held before the call; each ReadDriver result is
			// ignored.
			if (result)
			{
				DBMachineDriverParam dbDriverParam = new DBMachineDriverParam(m_connection);
				for (int i = 0; i < list.Count; i++)
				{
					driver = (MachineDriverData)list[i];
					dbDriverParam.ReadDriver(driver);

				}
			}
			return result;

		}

		/// <summary>
		/// Updates driver information in database based on the class object information.
		/// </summary>
		/// <param name="driver">driver that has new values for its properties</param>
		/// <returns>true on success</returns>
		public bool UpdateDriver(MachineDriverData driver) 
		{
			string driverName = ProtectWordForDB(driver.Name);

			string strCommand = "";
			strCommand = string.Format("update Machine_Driver set" + 
										" Name = N'{0}'" +
										" where Driver_Id = {1}",
										driverName,
										driver.ID);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			bool result = false;
			try
			{
				// Exactly one row must change; an unknown ID updates 0 rows, so result stays false
				// and the parameters are not saved.
				result = (MyCommand.ExecuteNonQuery() == 1);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			if (result)
			{
				DBMachineDriverParam param = new DBMachineDriverParam(m_connection);
				// The parameter save decides the final result, and it stops at the first parameter
				// that fails to save.
				result = param.SaveDriver(driver);
			}

			if (!result)
				return false;

			return true;
		}

		///
		///<summary>This method removes the driver and its parameters from database depending on the driverID</summary>
		///
		public bool RemoveDriver(long driverID)
		{
			string strCommand = "";
			strCommand = string.Format("DELETE FROM Machine_Driver WHERE Driver_ID = {0}",driverID);

			OdbcCommand MyCommand = new OdbcCommand(strCommand, m_connection);
			try
			{
				// The affected row count is not checked, so deleting an ID that does not exist
				// still counts as success.
				MyCommand.ExecuteNonQuery();
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}

			// The same command object is reused with new text; parameter rows are deleted only
			// after the main row delete has succeeded, so a failure here leaves parameter rows
			// with no driver row.
			strCommand = string.Format("DELETE FROM Machine_Driver_Param WHERE Driver_ID = {0}", driverID);
			MyCommand.CommandText = strCommand;
			try
			{
				MyCommand.ExecuteNonQuery();
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// This function returns true if the driver is linked to a machine
		/// </summary>
		/// <param name="driverId">driver id</param>
		/// <returns>true if the driver is linked to a machine</returns>
		public bool LinkedToMachine(long driverId)
		{
			string strCommand = string.Format("select count(*) from machine where driver_id = {0}", driverId);
			return LinkedToObject(strCommand);
		}

		/// <summary>
		/// This function gets the DataReader object as a parameter 
		/// and from it populates the driver object 
		/// </summary>
		/// <param name="reader">sql server opened reader object</param>
		/// <param name="driver">driver which information we will read to</param>
		protected void ReadDriverData(OdbcDataReader reader, MachineDriverData driver)
		{
			// Columns are looked up by name, so every query feeding this method must return
			// Driver_Id, Driver_Type and Name; the ID is read as a 32-bit integer.
			driver.ID 	= reader.GetInt32(reader.GetOrdinal("Driver_Id"));
			// The stored integer is cast to MachineDrivers without a range check, so any number in
			// Driver_Type becomes a value of that enum type.
			driver.Type = (MachineDrivers)reader.GetInt32(reader.GetOrdinal("Driver_Type"));
			// GetString throws on a NULL Name, so the column must always hold a value.
			driver.Name	= reader.GetString(reader.GetOrdinal("Name"));
		}
	}
}
