/*
 * Stores name/value parameters for an owning record as rows of (owner id, Param_Name,
 * Param_Value). A derived class supplies the table and id column names through m_TABLE_NAME and
 * m_ID_COL_NAME before any query runs. Reads hand rows either to a ParamValuePairList or to the
 * overridable SwitchParamRead. Saving a whole list first deletes database names missing from the
 * list, then saves each entry; each single save reads the parameter first, so a missing row is
 * inserted before it is updated. Most reads and single-value updates retry up to five times, 100
 * ms apart.
 */
using System;
using System.Text;
using System.Threading;
using System.Data.Odbc;

using TelbeLia;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	public class DBParamTable : DBTable
	{
		/// <summary>
		/// Left empty here. Every query interpolates these names, so a derived constructor must set
		/// both.
		/// </summary>
		protected string m_TABLE_NAME = "";
		protected string m_ID_COL_NAME = "";

		public DBParamTable( OdbcConnection con )
			: base( con )
		{

		}

		protected bool NewParam( long id, string paramName, string paramValue )
		{
			// Refers to InternalNewParam by its name as a string through SafeInvokeBoolCommand, so
			// the two names must stay in step.
			return SafeInvokeBoolCommand( typeof( Bool_L_S_S ), "InternalNewParam", id, paramName, paramValue );
		}

		private bool InternalNewParam( long id, string paramName, string paramValue )
		{
			// The name and the value both pass through ProtectWordForDB before being placed inside
			// the N'' literals. Returns false only when the insert throws.
			string paramValueProcedeed = ProtectWordForDB( paramValue );

			string xCmnd = "";
			xCmnd = String.Format( "insert into {0} ({1}, Param_Name, Param_Value) values ({2}, N'{3}', N'{4}')",
				m_TABLE_NAME, m_ID_COL_NAME, id, ProtectWordForDB( paramName ), paramValueProcedeed );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( xCmnd, m_connection );
			try
			{
				myCommand.ExecuteNonQuery();
			}
			catch( System.Exception e )
			{
				System.Console.WriteLine( e.ToString() );
				return false;
			}

			return true;
		}

		/// <summary>
		/// On success paramValue holds the stored value. If the row is missing, the value passed in
		/// is inserted as the default and the result of that insert is returned, so a read can
		/// leave a new row behind.
		/// </summary>
		protected bool ReadParam( long id, string paramName, ref string paramValue )
		{
			string xCmnd = "";
			xCmnd = String.Format( "SELECT Param_Value from {0} where {1} = {2} and Param_Name = N'{3}'",
				m_TABLE_NAME, m_ID_COL_NAME, id, ProtectWordForDB( paramName ) );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( xCmnd, m_connection );
			System.Data.Odbc.OdbcDataReader myReader = null;

			// Retry if there has been a connection problem and the connection has been restored.
			for( int maxRetries = 0; maxRetries < 5; ++maxRetries )
			{
				// Up to five attempts, 100 ms apart. If every attempt throws, myReader stays null
				// and the method returns false without inserting anything.
				try
				{
					myReader = myCommand.ExecuteReader();
				}
				catch( Exception )
				{
					System.Threading.Thread.Sleep( 100 );
					continue;
				}

				break;
			}

			if( myReader == null )
				return false;

			bool dataRead = false;
			try
			{
				if( myReader.Read() )
				{
					paramValue = myReader.GetString( 0 );
					dataRead = true;
				}
			}
			finally
			{
				myReader.Close();
			}

			// If there is no data, insert default parameter
			if( !dataRead )
				return NewParam( id, paramName, paramValue );

			return dataRead;
		}

		protected bool SaveParam( long id, string paramName, string paramValue )
		{
			string tmpStr = "";
			// Makes sure the row exists: for a missing parameter, ReadParam inserts it with an
			// empty value, which the update below then overwrites.
			if( !ReadParam( id, paramName, ref tmpStr ) )
				return false;

			string paramValueProcedeed = ProtectWordForDB( paramValue );

			string comm = "";

			comm = String.Format( "update {0} set Param_value = N'{1}' where {2} = {3} and Param_Name = N'{4}'",
				m_TABLE_NAME, paramValueProcedeed, m_ID_COL_NAME, id, ProtectWordForDB( paramName ) );

			System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );

			// Retry if there has been a connection problem and the connection has been restored.
			bool ok = false;
			for( int maxRetries = 0; maxRetries < 5; ++maxRetries )
			{
				try
				{
					// ok is set only after a successful run, so false means all five attempts
					// threw. An update that matches no rows still counts as success.
					cmd.ExecuteNonQuery();
					ok = true;
				}
				catch( Exception ex )
				{
					System.Console.WriteLine( ex.ToString() );
					System.Threading.Thread.Sleep( 100 );
					continue;
				}

				break;
			}

			return ok;
		}

		protected void DeleteParamList( long id )
		{
			string comm = "";

			comm = String.Format( "delete from {0} where {1} = {2}",
				m_TABLE_NAME, m_ID_COL_NAME, id );

			RunCommand( comm );
		}

		/// <summary>
		/// Passes each stored pair to SwitchParamRead, in no requested order. Returns true only
		/// when every row was read; an exception partway through leaves the earlier pairs already
		/// applied and returns false.
		/// </summary>
		protected bool ReadParams( long id, object obj )
		{
			string comm = "";

			comm = String.Format( "SELECT Param_Name, Param_Value from {0} where {1} = {2}",
				m_TABLE_NAME, m_ID_COL_NAME, id );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			System.Data.Odbc.OdbcDataReader myReader = null;

			// Retry if there has been a connection problem and the connection has been restored.
			for( int maxRetries = 0; maxRetries < 5; ++maxRetries )
			{
				try
				{
					myReader = myCommand.ExecuteReader();
				}
				catch( Exception )
				{
					System.Threading.Thread.Sleep( 100 );
					continue;
				}

				break;
			}

			bool dataRead = false;
			string paramValue = "";
			string paramName = "";
			if( myReader == null )
				return false;

			try
			{
				while( myReader.Read() )
				{
					paramName = myReader.GetString( myReader.GetOrdinal( "Param_Name" ) );
					paramValue = myReader.GetString( myReader.GetOrdinal( "Param_Value" ) );

					SwitchParamRead( obj, paramName, paramValue );
				}

				dataRead = true;
			}
			catch( Exception e )
            {
				System.Console.WriteLine( e.Message );
				dataRead = false;
			}
			finally
			{
				myReader.Close();
			}

			return dataRead;
		}

		protected virtual void SwitchParamRead( object obj, string paramName, string paramValue )
		{
			// to be overriden
		}

		protected bool ReadParamList( long id, ParamValuePairList list )
		{
			string comm = "";

			// Sorted by Param_Name. The list is cleared only once a reader has been obtained, so a
			// failed query leaves the caller's list untouched.
			comm = String.Format( "SELECT Param_Name, Param_Value from {0} where {1} = {2} order by Param_Name",
				m_TABLE_NAME, m_ID_COL_NAME, id );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			System.Data.Odbc.OdbcDataReader myReader = null;

			// Retry if there has been a connection problem and the connection has been restored.
			for( int maxRetries = 0; maxRetries < 5; ++maxRetries )
			{
				try
				{
					myReader = myCommand.ExecuteReader();
				}
				catch( Exception )
				{
					System.Threading.Thread.Sleep( 100 );
					continue;
				}

				break;
			}

			bool dataRead = false;
			string paramValue = "";
			string paramName = "";
			if( myReader == null )
				return false;

			try
			{
				list.Clear();

				while( myReader.Read() )
				{
					paramName = myReader.GetString( myReader.GetOrdinal( "Param_Name" ) );
					paramValue = myReader.GetString( myReader.GetOrdinal( "Param_Value" ) );

					list.AddItem( paramName, paramValue );
				}

				dataRead = true;
			}
			catch( Exception e )
			{
				System.Console.WriteLine( e.Message );
				dataRead = false;
			}
			finally
			{
				myReader.Close();
			}

			return dataRead;
		}

		protected bool SaveParamList( long id, ParamValuePairList list )
		{
			// Stale names are removed first, then each entry goes through SaveParam. Stops at the
			// first failure, so entries before it are saved and those after it are left unchanged.
			DeleteParamList( id, list );

			for( int iii = 0; iii < list.Count; iii++ )
			{
				if( !SaveParam( id, list.Item( iii ).Name, list.Item( iii ).Value ) )
					return false;
			}

			return true;
		}

		/// <summary>
		/// Deletes only the rows whose names do not appear in list, matching names exactly.
		/// Example: the database holds A, B and C and the list holds B and D; the command becomes
		/// delete ... where id = n and ((Param_Name = N'A') or (Param_Name = N'C')).
		/// </summary>
		protected void DeleteParamList( long id, ParamValuePairList list )
		{
			string cmndParams = "";

			ParamValuePairList dbList = new ParamValuePairList();
			ReadParamList( id, dbList );

			for( int iii = 0; iii < dbList.Count; iii++ )
			{
				bool found = false;
				for( int jjj = 0; jjj < list.Count; jjj++ )
				{
					if( dbList.Item( iii ).Name == list.Item( jjj ).Name )
					{
						found = true;
						break;
					}
				}

				if( !found )
				{
					if( cmndParams != "" )
						cmndParams += " or ";

					cmndParams += String.Format( "(Param_Name = N'{0}')",
						ProtectWordForDB( dbList.Item( iii ).Name ) );
				}
			}

			if( cmndParams != "" )
			{
				// Clean previous settings
				cmndParams = "(" + cmndParams + ")";

				string comm = "";

				// The outer parentheses keep the OR list bound to the id condition. Without them,
				// "id = n and A or C" would also delete rows named C under every other id.
				comm = String.Format( "delete from {0} where {1} = {2} and {3}",
					m_TABLE_NAME, m_ID_COL_NAME, id, cmndParams );

				RunCommand( comm );
			}
		}
	}
}
