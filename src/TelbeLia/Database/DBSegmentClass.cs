/*
 * Stores and loads segment classes as rows of Segment_Class, keyed by Class_Id and grouped by
 * Order_Id, by building SQL text and running it on the ODBC connection held by the base table.
 * Each class also owns a name/value list in Segment_Class_Param, handled by the nested param
 * helper. Every create, read and update of a class row is followed by the matching parameter call
 * for the same class id, so data.ID must be set before that call. NewClass gets the new id by
 * reading the row back by order and name. RemoveClass also deletes the class's persons, its group
 * file record and a composite folder on disk.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Collections;

using TelbeLia.Objects;
using CrossPlatform;

namespace TelbeLia.Database
{
	// A dynamic class containing segments such as:
	//		Teacher on standing, Teacher sitting		(the class name = "Teachers")
	// These segments are printed in one group of n cells (in a matrix).
	// The opi has all the image of every segment in a consequtive subfolder.
	public class DBSegmentClass : DBTable
	{
		/// <summary>
		/// The base keeps the connection as m_connection, and every helper table created below is
		/// built on that same connection.
		/// </summary>
		public DBSegmentClass(OdbcConnection MyConnection) : base(MyConnection)
		{
		}
		// =====================================================================
		public long NewClass(SegmentClassData data)
		{
			string			command;
			long			ret = 0;
			// Each text field goes through ProtectWordForDB before it is placed inside an N'...'
			// Unicode literal. The numeric ids are formatted into the command as they are.
			string			className = ProtectWordForDB(data.Name);
			string			rolls = ProtectWordForDB(data.Rolls);
			string			tcNumbers = ProtectWordForDB(data.TCNumbers);
			string			subFolder = ProtectWordForDB(data.SubFolder);
			string			comment = ProtectWordForDB(data.Comment);
			string			groupRolls = ProtectWordForDB(data.GroupRolls);
			string			groupFrames = ProtectWordForDB(data.GroupFrames);
			string			groupFilename = ProtectWordForDB(data.GroupFilename);
			string			compositeName = ProtectWordForDB(data.CompositeName);

			command = "";
			// Class_Id is left out of the column list, so the database assigns it; that is why the
			// id has to be read back after the insert.
			command = String.Format("insert into Segment_Class (" +
				"Class_Name, Order_Id, Rolls, TC_Numbers, Sub_Folder, Comment, Group_Rolls, " +
				"Group_Frames, Group_Filename, Group_File_Id, Composite_Name)");
			command += String.Format("values (N'{0}', {1}, N'{2}', N'{3}', N'{4}', N'{5}', N'{6}', " +
				" N'{7}', N'{8}', {9}, N'{10}')",
				className, data.OrderId, rolls, tcNumbers, subFolder, comment, groupRolls, 
				groupFrames, groupFilename, data.GroupFileId, compositeName);
			// The id is looked up again by order id and the raw name, because ReadClassId applies
			// ProtectWordForDB itself. If the insert fails, ret stays 0 and no parameters are
			// written.
			if(RunCommandSingleRow(command))
				ret = ReadClassId(data.OrderId, data.Name);
			if(ret > 0)
			{
				// ID must be set before SaveParam, because the parameter rows are keyed on
				// data.ID.
				data.ID = ret;	// save the class id into the object data
				DBSegmentClassParam param = new DBSegmentClassParam(m_connection);
				param.SaveParam(data);
			}
			return ret;
		}
		// -----------------------------------------
		public bool ReadClass(SegmentClassData data)
		{
			string			command;
			bool			ret = false;

			// The caller must fill data.ID first; every other field, and CustomData, is
			// overwritten from the database.
			command = String.Format("select * from Segment_Class where Class_Id = {0}", data.ID);

			OdbcCommand oc = new OdbcCommand(command, m_connection);
			OdbcDataReader reader = oc.ExecuteReader();
			try
			{
				if(reader.Read())
				{
					ReadClassData(reader, data);
					ret = true;
				}
            }
			finally
			{
				reader.Close(); // always called
			}
			if(ret)
			{
				// When the row exists, the result comes from the parameter read. A false here can
				// therefore still leave the class fields filled.
				DBSegmentClassParam param = new DBSegmentClassParam(m_connection);
				ret = param.ReadParam(data);
			}
			return ret;
		}
		// -----------------------------------------
		public bool ReadClasses(long orderId, ArrayList classes)
		{
			string			command;
			bool			ret = false;
			SegmentClassData classData;

			// Rows come back sorted by Class_Name. The list is cleared before reading, so after a
			// failure it may hold the classes read before the error.
			command = String.Format("select * from Segment_Class where Order_Id = {0} order by Class_Name", orderId);

			OdbcCommand oc = new OdbcCommand(command, m_connection);
			OdbcDataReader reader = oc.ExecuteReader();
			classes.Clear();
			try
			{
				while(reader.Read())
				{
					classData = new SegmentClassData();
					ReadClassData(reader, classData);
					classes.Add(classData);
				}
				ret = true;
            }
			catch(Exception exception)
			{
				Console.Write(exception.Message);
				ret = false;
			}
			finally
			{
				reader.Close(); // always called
			}
			if(ret)
			{
				DBSegmentClassParam param = new DBSegmentClassParam(m_connection);

				// Parameters are loaded only when every row was read. Their results are ignored,
				// so the return value reflects the class rows alone.
				for(int index = 0; index < classes.Count; index ++)
				{
					classData = (SegmentClassData) classes[index];
					param.ReadParam(classData);
				}
			}
			return ret;
		}
		// -----------------------------------------
		public long ReadClassId(long orderId, string className)
		{
			long			ret = 0;
			string			command;
			string			localClassName;

			localClassName = ProtectWordForDB(className);
			command = String.Format("select Class_Id from Segment_Class where Class_Name = N'{0}' and Order_Id = {1}", 
				localClassName, orderId);

			OdbcCommand oc = new OdbcCommand(command, m_connection);
			OdbcDataReader reader = oc.ExecuteReader();
			try
			{
				if(reader.Read())
				{
					// Returns 0 when no row matches. NewClass treats only values above 0 as a
					// valid id.
					ret = reader.GetInt32(reader.GetOrdinal("Class_Id"));
				}
            }
			finally
			{
				reader.Close(); // always called
			}
			return ret;
		}
		// -----------------------------------------
		public long ReadClassIdFromFolder(string folder)
		{
			// Finds the class whose Sub_Folder equals the given folder, using the generic
			// id-by-name lookup of the base table.
			return ReadIdFromName("Segment_Class", "Sub_Folder", "Class_Id", folder);
		}
		// -----------------------------------------
		public bool UpdateClass(SegmentClassData data)
		{
			string			className = ProtectWordForDB(data.Name);
			string			rolls = ProtectWordForDB(data.Rolls);
			string			tcNumbers = ProtectWordForDB(data.TCNumbers);
			string			subFolder = ProtectWordForDB(data.SubFolder);
			string			comment = ProtectWordForDB(data.Comment);
			string			groupRolls = ProtectWordForDB(data.GroupRolls);
			string			groupFrames = ProtectWordForDB(data.GroupFrames);
			string			groupFilename = ProtectWordForDB(data.GroupFilename);
			string			compositeName = ProtectWordForDB(data.CompositeName);

			string			command = "";

			// Order_Id and Class_Id are not changed here, so the class stays in its order and the
			// WHERE clause targets the row by data.ID.
			command = String.Format("update Segment_Class set Class_Name = N'{0}', Rolls = N'{1}', " +
				"TC_Numbers = N'{2}', Sub_Folder = N'{3}', Comment = N'{4}', Group_Rolls = N'{5}', " +
				"Group_Frames = N'{6}', Group_Filename = N'{7}', Group_File_Id={8}, Composite_Name=N'{9}' where Class_Id = {10}", 
				className, rolls,	tcNumbers, subFolder, comment, groupRolls,
				groupFrames, groupFilename, data.GroupFileId, compositeName, data.ID);

			// Parameters are saved only when the row update succeeded. The method returns true
			// only when both steps succeed.
			bool ret = RunCommandSingleRow(command);
			if(ret)
			{
				DBSegmentClassParam param = new DBSegmentClassParam(m_connection);
				ret = param.SaveParam(data);
			}
			if(!ret)
				return false;
			return true;
		}
		// -----------------------------------------
		// Remove segment persons and params
		public void RemoveClass(SegmentClassData data, string compositeBaseFolder)
		{
			long classId = data.ID;
			string			command = "";

			// The class row and its parameter rows are deleted before the persons are read. Person
			// rows are fetched by classId, so they can still be found.
			command = String.Format("DELETE FROM Segment_Class WHERE Class_Id = {0}", classId);
			RunCommand(command);

			command = String.Format("DELETE FROM Segment_Class_Param WHERE Class_Id = {0}", classId);
			RunCommand(command);

			ArrayList persons = new ArrayList();
			DBSegmentPerson sp = new DBSegmentPerson(m_connection);
			// First pass: persons read with the default overload are removed one by one through
			// RemovePerson.
			sp.ReadPersons(classId, persons);
			for(int index = 0; index < persons.Count; index ++)
			{
				SegmentPersonData spd = (SegmentPersonData) persons[index];
				sp.RemovePerson(spd.ID);
			}

			// Remove the group file
			if(data.GroupFileId != 0)
			{
				DBFile fl = new DBFile(m_connection);
				fl.RemoveFile(data.GroupFileId);
			}

			// Remove the teacher persons of the class
			persons = new ArrayList();
			// Second pass: persons filtered to the Teacher type are read and removed the same way.
			sp.ReadPersons(classId, persons, SegmentPersonData.PersonTypes.Teacher);
			for(int index = 0; index < persons.Count; index ++)
			{
				SegmentPersonData spd = (SegmentPersonData) persons[index];
				sp.RemovePerson(spd.ID);
			}
			// The teacher may be printed avatar to avatar (not all in one fixed section size) 
			// an entire folder is removed.
			if(data.CompositeName != "")
			{
				try
				{
					// The folder is the composite base folder plus CompositeName, joined with the
					// platform separator. It is deleted recursively, and any error, such as a
					// missing folder, is swallowed so removal still completes.
					string folder = compositeBaseFolder + OsUtils.DirSepStr + data.CompositeName;
					System.IO.Directory.Delete(folder, true);
				}
				catch
				{
				}
			}
		}
		// ==========================================================================================
		protected void ReadClassData(OdbcDataReader reader, SegmentClassData data)
		{
			// Columns are read by name, so their order in the table does not matter. GetString and
			// GetInt32 throw on a NULL value, so every read column must hold a value.
			data.ID = reader.GetInt32(reader.GetOrdinal("Class_Id"));
			data.Name = reader.GetString(reader.GetOrdinal("Class_Name"));
			data.OrderId = reader.GetInt32(reader.GetOrdinal("Order_Id"));
			data.Rolls = reader.GetString(reader.GetOrdinal("Rolls"));
			data.TCNumbers = reader.GetString(reader.GetOrdinal("TC_Numbers"));
			data.SubFolder = reader.GetString(reader.GetOrdinal("Sub_Folder"));
			data.Comment = reader.GetString(reader.GetOrdinal("Comment"));
			data.GroupRolls = reader.GetString(reader.GetOrdinal("Group_Rolls"));
			data.GroupFrames = reader.GetString(reader.GetOrdinal("Group_Frames"));
			data.GroupFilename = reader.GetString(reader.GetOrdinal("Group_Filename"));
			data.GroupFileId = reader.GetInt32(reader.GetOrdinal("Group_File_Id"));
			data.CompositeName = reader.GetString(reader.GetOrdinal("Composite_Name"));
		}
		// ==========================================================================================
		// class to manage table: Segment_Class_Param 
		// A list of values with value name and a value
		protected class  DBSegmentClassParam : DBParamTable
		{
			public DBSegmentClassParam(OdbcConnection MyConnection) : base(MyConnection)
			{
				// The table and key column names are set in the constructor, before any read or
				// save can use them.
				m_TABLE_NAME = "Segment_Class_Param";
				m_ID_COL_NAME = "Class_Id";
			}
			// Parameters functions
			// read the parameter list of the class.
			public bool ReadParam(SegmentClassData data)
			{
				// The class's name/value pairs are held in data.CustomData and keyed by data.ID.
				return ReadParamList(data.ID, data.CustomData);
			}
			// save parameter list.
			// return true if ok, false if failed.
			public bool SaveParam(SegmentClassData data)
			{
				return SaveParamList(data.ID, data.CustomData);
			}
		}	// class
	}
}
