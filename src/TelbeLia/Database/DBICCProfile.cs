/*
 * Reads and writes rows of the ICC_Profile table through the ODBC connection inherited from
 * DBTable (m_connection). Lookups by id, or a full scan ordered by name, fill ICCProfileData
 * objects through the shared ReadProfileData mapper, which copies only the id and name columns. An
 * insert carries no key back, so NewProfileNoContent looks up the row again by name through
 * ReadProfileID. Most failures are caught and written to the console or shown in a message box,
 * then reported as 0, false or -1.
 */
using System;
using System.Collections ;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;

namespace TelbeLia.Database
{
	public class DBICCProfile : DBTable
	{
		protected string _select_count = "select count(*) from ICC_Profile";

		public DBICCProfile( OdbcConnection MyConnection ) : base( MyConnection )
		{
		}

		/// <summary>
		/// Returns the Profile_Id of the first row whose Name equals name, or 0 when none matches.
		/// A null name is sent as DBNull, and "Name = NULL" is never true in SQL, so that case also
		/// returns 0.
		/// </summary>
		public  long ReadProfileID(string name)
		{
			long id = 0;
			string query = "";

			query = "select Profile_Id from ICC_Profile where Name = ?";
			OdbcCommand comm = new OdbcCommand( query, m_connection);
			comm.Parameters.Add( "@Name", OdbcType.NVarChar ).Value = (object)name ?? DBNull.Value;
			// The reader is opened before the try, so an exception from ExecuteReader reaches the
			// caller; once it is open, the finally always closes it.
			OdbcDataReader reader = comm.ExecuteReader();

			try
			{
				if( reader.Read())
				{
					id = reader.GetInt32( reader.GetOrdinal("Profile_Id") );
				}
			}
			finally
			{
				reader.Close();
			}

			return id;
		}

		/// <summary>
		/// Uses profile.ID as the key and fills the same object in place. Returns true only when a
		/// row was found and mapped; a read or mapping error is logged and gives false.
		/// </summary>
		public  bool ReadProfileNoContent( Objects.ICCProfileData profile )
		{
			long id = profile.ID;
			bool ret = false;
			string query = "";

			query = String.Format( "select * from ICC_Profile where Profile_Id = {0}", id );
			OdbcCommand comm = new OdbcCommand( query, m_connection);
			OdbcDataReader reader = comm.ExecuteReader();

			try
			{
				if( reader.Read())
				{
					ReadProfileData( reader, profile );
					ret = true;
				}
			}
			catch ( Exception e1 )
			{
				System.Console.WriteLine( e1.Message );
			}
			finally
			{
				reader.Close();
			}

			return ret;
		}

		/// <summary>
		/// Appends one new ICCProfileData per row, in name order, to the caller's list without
		/// clearing it first. This method has no catch, so errors reach the caller.
		/// </summary>
		public  void ReadProfilesNoContent( ArrayList list )
		{
			string query = "";

			query = String.Format( "select * from ICC_Profile order by name" );
			OdbcCommand comm = new OdbcCommand( query, m_connection);
			OdbcDataReader reader = comm.ExecuteReader();

			try
			{
				while( reader.Read())
				{
					Objects.ICCProfileData profile = new Objects.ICCProfileData( );
					ReadProfileData( reader, profile );
					list.Add( profile );
				}
			}
			finally
			{
				reader.Close();
			}
		}

		/// <summary>
		/// Returns the new row's id, or 0 when the insert affects other than one row or throws.
		/// Because the id is found by name, a name that already exists yields whichever matching
		/// row ReadProfileID reads first.
		/// </summary>
		public long NewProfileNoContent( string name )
		{
			long ret = 0;
			string query = "";

			query = "insert into ICC_Profile (Name) values (?)";
			OdbcCommand comm = new OdbcCommand( query, m_connection );
			comm.Parameters.Add( "@Name", OdbcType.NVarChar ).Value = (object)name ?? DBNull.Value;

			try
			{
				if( 1 == comm.ExecuteNonQuery() )
				{
					ret = ReadProfileID( name );
				}
			}
			catch ( Exception e1 )
			{
				System.Console.WriteLine( e1.ToString() );
			}

			return ret;
		}

		/// <summary>
		/// Returns true only when exactly one row changed, so an unknown profileId gives false.
		/// </summary>
		public bool UpdateProfileName( long profileId, string name )
		{
			string query = "";
			query = String.Format( "update ICC_Profile set Name = ? where Profile_Id = {0}", profileId );
			OdbcCommand comm = new OdbcCommand( query, m_connection );
			comm.Parameters.Add( "@Name", OdbcType.NVarChar ).Value = (object)name ?? DBNull.Value;
			
			bool ret = false;

			try
			{
				ret = 1 == comm.ExecuteNonQuery();
			}
			catch ( Exception e1 )
			{
				System.Console.WriteLine( e1.ToString() );
			}

			return ret;
		}

		/// <summary>
		/// Errors are logged and swallowed; the caller gets no result.
		/// </summary>
		public void RemoveProfile( long profileId )
		{
			string query = "";

			query = String.Format( "DELETE FROM ICC_Profile WHERE Profile_Id = {0}", profileId );
			OdbcCommand comm = new OdbcCommand( query, m_connection );

			try
			{
				comm.ExecuteNonQuery();
			}
			catch ( Exception e1 )
			{
				System.Console.WriteLine( e1.ToString() );
			}
		}

		/// <summary>
		/// The count query is handed to the base LinkedToObject, which turns it into the result.
		/// </summary>
		public bool LinkedToMachine( long profileId )
		{
			string query = string.Format( "select count(*) from machine_icc where icc_id = {0}", profileId );
			return LinkedToObject( query );
		}

		/// <summary>
		/// Expects the reader on a row that has Profile_Id and Name columns; a NULL Name makes
		/// GetString throw.
		/// </summary>
		protected void ReadProfileData( OdbcDataReader reader, Objects.ICCProfileData profile )
		{
			profile.ID = reader.GetInt32( reader.GetOrdinal("Profile_Id") );
			profile.Name = reader.GetString( reader.GetOrdinal("Name") );
		}

		public int GetProfilesCount()
		{
			int count = -1;

			try
			{
                // The cast unboxes the scalar, so it only succeeds when the driver returns an
                // Int32; any other type throws, and the method returns -1 after the message box.
                count = (int)new OdbcCommand(_select_count, m_connection).ExecuteScalar();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return count;
		}
	}
}
