/*
 * Reads and writes segment orders: one row per order in Segment_Order, plus a name/value list of
 * extra settings in Segment_Order_Param handled by the nested DBSegmentOrderParam. Creating and
 * updating write the main row first and save the parameters only if that succeeds. Reading loads
 * the row and then the parameters, and ReadSegmentOrders can also load each order's standard order
 * data through DBOrder. Removal deletes dependents first: classes, principal persons, the school
 * composite folder on disk, then the order row and its parameters. The two Referenced methods
 * count rows that point at an output details id.
 */
using System;
using System.Text;

using System.Collections;
using System.IO;

using TelbeLia;
using TelbeLia.Objects;
using TelbeLia.Database;

namespace TelbeLia.Database
{
	/// <summary>
	/// Segment order DB handling class
	/// </summary>
	public class DBSegmentOrder : DBTable
	{
		#region Segment orders

		public DBSegmentOrder( System.Data.Odbc.OdbcConnection MyConnection )
			: base( MyConnection )
		{
		}

		public bool NewSegmentOrder( TelbeLia.Objects.SegmentOrderData order )
		{
			string customerName = ProtectWordForDB( order.GeneralName );
			string schoolName = ProtectWordForDB( order.SchoolCompositeName );
			// Date text without zero padding; for example, a time of 9 seconds is written as 9,
			// not 09.
			string dt = String.Format( "{0}-{1}-{2} {3}:{4}:{5}",
				order.PhotoDate.Year,
				order.PhotoDate.Month,
				order.PhotoDate.Day,
				order.PhotoDate.Hour,
				order.PhotoDate.Minute,
				order.PhotoDate.Second );

			string comm = String.Format( "insert into Segment_Order " +
					"(Order_Id, General_Name, Segment_Id, Sub_Segment_Id, " +
						"Photo_Date, Class_Composite_Id, School_Composite_Name) " +
					"values ({0}, N'{1}', {2}, {3}, N'{4}', {5}, N'{6}')", order.ID,
				customerName, ( int )order.SegmentType, order.SubSegment, dt, order.ClassCompositeId, schoolName );

			// CustomData is saved only after the main row has gone in. If that save fails, false
			// is returned but the main row remains in the table.
			if( RunCommandSingleRow( comm ) )
			{
				DBSegmentOrderParam param = new DBSegmentOrderParam( m_connection );
				if( !param.SaveParam( order ) )
					return false;

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Fills order from the row whose Order_Id equals order.ID, then replaces order.CustomData
		/// from the parameter table. Returns false when no row exists or the parameter read fails.
		/// </summary>
		public bool ReadSegmentOrder( TelbeLia.Objects.SegmentOrderData order )
		{
			string comm = "";

			comm = String.Format( "select * from Segment_Order where Order_id = {0}", order.ID );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			System.Data.Odbc.OdbcDataReader myReader = myCommand.ExecuteReader();

			bool dataRead = false;
			try
			{
				if( myReader.Read() )
				{
					ReadSegmentOrderData( myReader, order );

					dataRead = true;
				}
			}
			finally
			{
				myReader.Close();
			}

			if( dataRead )
			{
				DBSegmentOrderParam param = new DBSegmentOrderParam( m_connection );
				dataRead = param.ReadParam( order );
			}

			return dataRead;
		}

		/// <summary>
		/// Appends every segment order, sorted by General_Name, to orders without clearing it.
		/// Reader errors are rethrown after the reader is closed.
		/// </summary>
		public void ReadSegmentOrders( ArrayList orders, bool readStdOrder )
		{
			string comm = "";

			comm = String.Format( "select * from Segment_Order order by General_Name" );

			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			System.Data.Odbc.OdbcDataReader myReader = myCommand.ExecuteReader();

			SegmentOrderData order = null;
			bool ok = true;
			try
			{
				while( myReader.Read() )
				{
					order = new SegmentOrderData();
					ReadSegmentOrderData( myReader, order );
					orders.Add( order );
				}
			}
			catch
			{
				ok = false;
				throw;
			}
			finally
			{
				myReader.Close();
			}

			if( ok )
			{
				// Read segment parameters
				DBSegmentOrderParam dbParam = new DBSegmentOrderParam( m_connection );
				// Walks the whole list, so any items already in it before the call are also cast
				// to SegmentOrderData and have their parameters re-read. The result of each
				// parameter read is ignored.
				for( int i = 0; i < orders.Count; i++ )
				{
					order = ( SegmentOrderData )orders[i];
					dbParam.ReadParam( order );
				}
			}

			// Read standard order data
			if( readStdOrder )
			{
				DBOrder dbSubject = new DBOrder( m_connection );
				for( int i = 0; i < orders.Count; i++ )
				{
					order = ( SegmentOrderData )orders[i];
					// The standard order shares the segment order's id, which is copied in before
					// DBOrder reads it.
					order.OrderDataObject.ID = order.ID;
					dbSubject.ReadOrder( order.OrderDataObject );
				}
			}
		}

		/// <summary>
		/// Rewrites every column except Segment_Id, keyed on order.ID. Parameters are then saved
		/// through SaveParamList, which deletes names no longer in CustomData.
		/// </summary>
		public bool UpdateSegmentOrder( SegmentOrderData order )
		{
			string customerName = ProtectWordForDB( order.GeneralName );
			string dt = String.Format( "{0}-{1}-{2} {3}:{4}:{5}",
				order.PhotoDate.Year,
				order.PhotoDate.Month,
				order.PhotoDate.Day,
				order.PhotoDate.Hour,
				order.PhotoDate.Minute,
				order.PhotoDate.Second );

			string schoolName = ProtectWordForDB( order.SchoolCompositeName );
			string comm = String.Format( "update Segment_Order " +
					"set General_Name = N'{0}', Sub_Segment_Id = {1}, Photo_Date = N'{2}', Class_Composite_Id = {3}, " +
					"School_Composite_Name = N'{4}'" +
					" where Order_Id = {5}",
				customerName, order.SubSegment, dt, order.ClassCompositeId,
				schoolName, order.ID );

			System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand( comm, m_connection );
			bool ok = RunCommandSingleRow( comm );

			if( !ok )
				return false;

			// Save the parameters
			DBSegmentOrderParam param = new DBSegmentOrderParam( m_connection );
			ok = param.SaveParam( order );

			return ok;
		}

		/// <summary>
		/// Removes dependents before the order row: each class through DBSegmentClass.RemoveClass
		/// with the composite base folder, then each person read with the Principal type, then the
		/// school composite folder.
		/// </summary>
		public void RemoveSegmentOrder( SegmentOrderData order, string compositeBaseFolder )
		{
			long ordId = order.ID;

			string comm = "";

			// First get the segment classes
			ArrayList classes = new ArrayList();

			DBSegmentClass dbClass = new DBSegmentClass( m_connection );
			dbClass.ReadClasses( ordId, classes );

			int i = 0;
			SegmentClassData data;

			for( i = 0; i < classes.Count; i++ )
			{
				data = ( SegmentClassData )classes[i];
				dbClass.RemoveClass( data, compositeBaseFolder );
			}

			// Remove all persons
			ArrayList persons = new ArrayList();

			DBSegmentPerson dbPerson = new DBSegmentPerson( m_connection );
			dbPerson.ReadPersons( ordId, persons, SegmentPersonData.PersonTypes.Principal );

			for( i = 0; i < persons.Count; i++ )
			{
				SegmentPersonData person = ( SegmentPersonData )persons[i];
				dbPerson.RemovePerson( person.ID );
			}

			// Remove composite folder (School)
			if( order.SchoolCompositeName != "" )
			{
				try
				{
					String schoolCompositeFolder = compositeBaseFolder + CrossPlatform.OsUtils.DirSepStr
						+ order.SchoolCompositeName;
					// Deleted recursively as compositeBaseFolder plus the separator plus
					// SchoolCompositeName. It is skipped when that name is empty, so the base
					// folder is not targeted through an empty name. Any failure is ignored and
					// removal continues.
					Directory.Delete( schoolCompositeFolder, true );
				}
				catch
				{
					// Disregard failure to remove composite folder
				}
			}

			comm = String.Format( "DELETE FROM Segment_Order WHERE Order_Id = {0}", ordId );

			RunCommand( comm );

			// Parameters are removed by a direct delete on Order_Id, not through
			// DBSegmentOrderParam.
			comm = String.Format( "DELETE FROM Segment_Order_Param WHERE Order_Id = {0}", ordId );

			RunCommand( comm );
		}

		/// <summary>
		/// Counts segment_combo_item rows with this print type and details id, and hands that count
		/// query to LinkedToObject.
		/// </summary>
		public bool ReferencedInSegmentComboItem( OutputTypes type, long detailsId )
		{
			string comm = String.Format( "select count(*) from segment_combo_item where print_type = {0} and details = {1}",
				( int )type, detailsId );

			return LinkedToObject( comm );
		}

		public bool ReferencedInSegmentOrder( bool isCombo, OutputTypes type, long detailsId )
		{
			string comm = "";

			// Three cases. A combo matches only is_combo = 1 rows by details id, whatever the
			// type. Other non-composite types match person orders by print type and details. Class
			// and school composites check whether either composite id column of segment_order
			// equals detailsId, without telling the two kinds apart.
			if( isCombo )
				comm = String.Format( "select count(*) from segment_person_order where is_combo = 1 and details = {0}", detailsId );
			else if( type != OutputTypes.ClassComposite && type != OutputTypes.SchoolComposite )
				comm = String.Format( "select count(*) from segment_person_order where is_combo = 0 and print_type = {0} and details = {1}",
					( int )type, detailsId );
			else if( type == OutputTypes.ClassComposite || type == OutputTypes.SchoolComposite )
				comm = String.Format( "select count(*) from segment_order where Class_Composite_Id = {0} or School_Composite_Id = {1}",
					detailsId, detailsId );

			return LinkedToObject( comm );
		}

		/// <summary>
		/// Copies one reader row into order, looking up each column by name; the id columns are
		/// read as 32-bit integers.
		/// </summary>
		protected void ReadSegmentOrderData( System.Data.Odbc.OdbcDataReader myReader, SegmentOrderData order )
		{
			order.ID = myReader.GetInt32( myReader.GetOrdinal( "Order_Id" ) );
			order.GeneralName = myReader.GetString( myReader.GetOrdinal( "General_name" ) );
			order.SegmentType = myReader.GetInt32( myReader.GetOrdinal( "Segment_Id" ) );
			order.SubSegment = myReader.GetInt32( myReader.GetOrdinal( "Sub_Segment_Id" ) );
			order.ClassCompositeId = myReader.GetInt32( myReader.GetOrdinal( "Class_Composite_Id" ) );
			order.SchoolCompositeName = myReader.GetString( myReader.GetOrdinal( "School_Composite_Name" ) );

			order.PhotoDate = myReader.GetDateTime( myReader.GetOrdinal( "Photo_Date" ) );
		}

		#endregion

		#region Segment order parameters

		/// <summary>
		/// Binds the generic parameter table to Segment_Order_Param keyed by Order_Id. Its
		/// ReadParam and SaveParam work on an order's whole CustomData list.
		/// </summary>
		protected class DBSegmentOrderParam : DBParamTable
		{
			public DBSegmentOrderParam( System.Data.Odbc.OdbcConnection MyConnection )
				: base( MyConnection )
			{
				m_TABLE_NAME = "Segment_Order_Param";
				m_ID_COL_NAME = "Order_Id";
			}

			public bool ReadParam( SegmentOrderData data )
			{
				return ReadParamList( data.ID, data.CustomData );
			}

			public bool SaveParam( SegmentOrderData data )
			{
				return SaveParamList( data.ID, data.CustomData );
			}
		}

		#endregion
	}
}
