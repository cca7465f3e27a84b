/*
 * Stores and reads green-screen background templates in the Green_Screen table over the inherited
 * ODBC connection, building each SQL statement by string formatting. NewBackground inserts a row
 * by name and then finds its Template_Id by looking that name up again through ReadTemplateID.
 * ReadBackground fills a caller's list in name order, one object per row, through the overridable
 * ReadTemplateData.
 */
using System;
using System.Data.Odbc;
using System.Collections;
using System.Windows.Forms;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
	/// <summary>
	/// for Green_Screen table
	/// </summary>
	public class DBGreenScreenBg: DBTable
	{
		/// <summary>
		/// Set once in the constructor and used by the insert, lookup, delete and list queries;
		/// GetGreenScreensCount and LinkedToFile name their tables directly.
		/// </summary>
		protected string m_tableName;

		public DBGreenScreenBg(OdbcConnection MyConnection)
			:base(MyConnection)
		{
			m_tableName = "Green_Screen";
		}

		//returns ID of the last inserted row
		public long NewBackground (GreenScreenBgData template)
		{ 
			long id = 0; 

			string templateNameProtect = ProtectWordForDB (template.Name);

			string sqlString = ""; 
			
			sqlString = string.Format ("insert into {0} (Name) values (N'{1}')", m_tableName, templateNameProtect);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			try
			{
				// The id is looked up only when exactly one row was inserted; a failed insert, an
				// exception or a lookup result of 0 leaves template.ID unchanged and returns 0.
				if (myC.ExecuteNonQuery () == 1)
				{
					id = ReadTemplateID (template.Name);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			if (id == 0)
				return 0;

			template.ID = id;
			return id;
		}

		public long ReadTemplateID(string name)
		{
			string sqlString = "";
			string nameProtect = ProtectWordForDB (name);

			sqlString = string.Format ("select Template_Id from {0} where Name = N'{1}'", m_tableName, nameProtect);

			return ReadSingleValueLong (sqlString);

		}

		public void RemoveBackground(long templateId)
		{
			string sqlString = "";
			
			sqlString = string.Format ("DELETE FROM {0} WHERE Template_Id = {1}", m_tableName, templateId);
			RunCommand (sqlString);
		}

		public void ReadBackground(ArrayList list)
		{
			string sqlString = "";
			
			sqlString = string.Format ("select * from {0} order by name", m_tableName);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();

			try
			{
				while (myReader.Read())
				{
					GreenScreenBgData template = new GreenScreenBgData();
					ReadTemplateData (myReader, template);
					list.Add (template);

				}
			}
			finally
			{
				myReader.Close();
			}

		}

		public bool LinkedToFile(string bgFilename)
		{
			//Correct_Type = 19 - Greenscreen correction type
			string sqlString = string.Format ("select * from file_correct where correct_type = 19 and correct_param like N'%{0}%'", 
									ProtectWordForDB (bgFilename));
			return LinkedToObject(sqlString);
		}

		protected virtual void ReadTemplateData (OdbcDataReader reader, GreenScreenBgData template)
		{
			template.ID = reader.GetInt32 (reader.GetOrdinal("Template_Id"));					
			template.Name = reader.GetString (reader.GetOrdinal("Name"));
		}


		public int GetGreenScreensCount()
		{
			string sqlString = " select count(*) from green_screen";
			// Stays -1 when the query throws, after the error message box is shown.
			int count = -1;
			try
			{
				OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
				count = (int)myC.ExecuteScalar();
			}
			catch (Exception er)
			{
				MessageBox.Show(er.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return count;
		}
	}
}
