/*
 * Keeps per-object locks as rows of the object_lock table, each row holding the owning computer
 * name, the application type and a lock count for one object type and id. LockObject and
 * ReleaseObject form a counted, re-entrant lock: the same computer and application may take a lock
 * several times, and the row is handed back (Computer blank, App_Type 0) only once the count falls
 * to zero. ReleaseInstanceLocks clears every lock this computer and application hold, whatever the
 * count. OrderFoldersLocked and GetConnectionNum only read, and failures in lock writes are
 * written to the console rather than thrown.
 */
using System;
using System.Collections;

using System.IO;
using System.Data.Odbc;
using TelbeLia;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// Object lock DB handling class
	/// </summary>
	public class DBObjectLock : DBTable
	{
		public enum ObjectTypes
		{
			None = 0,
			Order,
			Machine,
			Outputset,
			Customer,
			Lab,
			Frame,
			GreenScreen,
			ICCProfile,
			IndexPage,
			Package
		};

		public enum AppTypes
		{
			None = 0,
			MPR,
			OrderMakerPro,
			AlbumMaker
		}
		public DBObjectLock( OdbcConnection MyConnection )
			: base( MyConnection )
		{

		}

		/// <summary>
		/// Order locks use ObjectTypes.Order as the object type, so an order id and another kind of
		/// object with the same number never share a row.
		/// </summary>
		public bool LockOrder( long orderId, AppTypes appType )
		{
			return LockObject( ObjectTypes.Order, orderId, appType );
		}

		public void ReleaseOrder( long orderId, AppTypes appType )
		{
			ReleaseObject( ObjectTypes.Order, orderId, appType );
		}

		/// <summary>
		/// Returns true when a row was created, or when the existing row was free or already held
		/// by this computer and application. Returns false when another computer or application
		/// holds it, or when both statements fail.
		/// </summary>
		protected bool LockObject( ObjectTypes objectType, long objectId, AppTypes appType )
		{
			string machineName = System.Environment.MachineName;
			machineName = ProtectWordForDB( machineName );

			// First try: a brand new row with Locks = 1. If the insert throws or does not report
			// exactly one row, the object is taken to have a row already and the update below
			// runs.
			string comm = String.Format( "insert into object_lock (Computer, App_Type, Object_Type, Object_Id, Locks) values (N'{0}',{1},{2},{3}, 1)",
				machineName, ( int )appType, ( int )objectType, objectId );

			OdbcCommand cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			try
			{
				if( cmd.ExecuteNonQuery() == 1 )
					return true;
			}
			catch( Exception ex )
			{
				System.Console.WriteLine( ex.Message );
			}

			// Claims the existing row only if its App_Type is this application or 0 and its
			// Computer is this machine or blank, and bumps Locks. Example: a row held by this
			// machine with Locks = 1 becomes Locks = 2 and true is returned; a row held by another
			// machine matches nothing, so false is returned.
			comm = String.Format( "update object_lock set Computer = N'{0}', Locks = Locks+1, App_Type={1} where Object_Type={2} and Object_Id={3} and (App_Type = {4} or App_Type = 0) and (Computer=N'{5}' or Computer='')",
				machineName, ( int )appType, ( int )objectType, objectId, ( int )appType, machineName );

			cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			bool isOk = false;
			try
			{
				if( cmd.ExecuteNonQuery() == 1 )
					isOk = true;
			}
			catch( Exception e )
			{
				System.Console.WriteLine( e.ToString() );
			}

			return isOk;
		}
		protected void ReleaseObject( ObjectTypes objectType, long objectId, AppTypes appType )
		{
			string machineName = System.Environment.MachineName;
			machineName = ProtectWordForDB( machineName );

			// Two steps: decrement the count on the row this computer and application hold, then
			// clear ownership only if the count has reached 0. Example: after two LockObject calls
			// Locks = 2; one release leaves Locks = 1 and the row still owned; a second release
			// makes Locks = 0 and blanks Computer and App_Type.
			string comm = String.Format( "update object_lock set Locks = Locks - 1 where Object_Type={0} and Object_Id={1} and Computer=N'{2}' and App_Type={3}",
				( int )objectType, objectId, machineName, ( int )appType );
			OdbcCommand cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch( Exception e )
			{
				System.Console.WriteLine( e.ToString() );
			}

			comm = String.Format( "update object_lock set Computer = '', App_Type = 0 where Object_Type={0} and Object_Id={1} and Computer=N'{2}' and App_Type = {3} and Locks = 0",
				( int )objectType, objectId, machineName, ( int )appType );
			cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch( Exception e )
			{
				System.Console.WriteLine( e.ToString() );
			}
		}

		// This method is used at app startup to handle previous execution of thie instance of app
		//  and guarantee it does not use Lock objects that are no longer in use
		public void ReleaseInstanceLocks( AppTypes appType )
		{
			string machineName = System.Environment.MachineName;
			machineName = ProtectWordForDB( machineName );

			// Also resets Locks to 0, so a count left high by an earlier run cannot keep the row
			// owned.
			string comm = String.Format( "update object_lock set Computer = '', Locks = 0, App_Type = 0 where Computer=N'{0}' and App_Type = {1}",
				machineName, ( int )appType );

			OdbcCommand cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch( Exception e )
			{
				System.Console.WriteLine( e.ToString() );
			}
		}

		/// <summary>
		/// Returns true when some other order, locked by a non-blank computer, is registered on
		/// this exact folder or on any ancestor folder whose lock covers sub folders.
		/// </summary>
		public bool OrderFoldersLocked( long orderId, String orderPath )
		{
			ArrayList subOrders = new ArrayList();

			// Build list of all parent sub orders
			String subDir = orderPath;
			// Path.GetDirectoryName returns null past the root, which ends the loop. Example:
			// C:\A\B yields C:\A\B, then C:\A, then C:\.
			while( subDir != null )
			{
				subOrders.Add( subDir );
				subDir = Path.GetDirectoryName( subDir );
			}

			String comm = "select Order_Id from customer_order, object_lock where";

			comm += String.Format( " order_id = object_id" );
			comm += String.Format( " and object_type = {0} and order_id <> {1} and computer <> ''",
				( int )ObjectTypes.Order, orderId );

			// The first path opens a parenthesis with an exact folder match. Each ancestor adds an
			// OR branch that also requires Sub_Folders = 1. The parenthesis is closed after the
			// loop so that the OR branches stay bound to the order conditions.
			for( int i = 0; i < subOrders.Count; i++ )
			{
				String dirName = ( String )subOrders[i];
				String protectedDirName = ProtectWordForDB( dirName );

				// The current folder, we want to handle only locks that are set for the current folder
				if( i == 0 )
					comm += String.Format( " and (folder = N'{0}'", protectedDirName );
				else
					comm += String.Format( " or (folder = N'{0}' and Sub_Folders = 1)", protectedDirName );
			}

			comm += ")";

			OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			// Errors from ExecuteReader reach the caller; only a failing Read is swallowed, and it
			// counts as not locked.
			OdbcDataReader myReader = myCommand.ExecuteReader();

			bool lockedRecord = false;
			try
			{
				if( myReader.Read() )
				{
					lockedRecord = true;
				}
			}
			catch
			{ }
			myReader.Close();

			return lockedRecord;
		}

		public long GetConnectionNum()
		{
			long threadsCounts = 0;

			try
			{
				// MySQL status query. The Value column of threads_connected is read as an integer,
				// and 0 is returned when no row comes back or any step throws.
				string comm = String.Format( "show status like 'threads_connected'" );

				OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
				OdbcDataReader myReader = myCommand.ExecuteReader();

				if( myReader.Read() )
				{
					threadsCounts = myReader.GetInt32( myReader.GetOrdinal( "Value" ) );
				}
				myReader.Close();
			}
			catch
			{
				return 0;
			}

			return threadsCounts;
		}
	}
}
