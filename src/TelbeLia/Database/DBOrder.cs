/*
 * Reads and writes customer orders in customer_order, their file links in order_file, and the
 * related job, lock and contact rows, over the inherited ODBC connection. Every order read goes
 * through ReadOrderData, which advances the reader by one row and copies its columns into an
 * OrderData. List readers call it in a loop; single-order readers call it once. NewOrder inserts a
 * row and then gets its id back by order number. GetNewOrderNumber builds the next number from the
 * table's identity counter, with DBDatabase.MY_SQL_DRIVER choosing MySQL or SQL Server syntax.
 * RemoveOrder deletes dependent rows before the order row and removes a file only when no other
 * order still links to it.
 */
using System;
using System.Windows.Forms;

using System.Collections;
using System.Data.Odbc;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
	/// <summary>
	/// for Customer_Order table
	/// </summary>
	public class DBOrder : DBTable
	{

		public DBOrder(OdbcConnection MyConnection):base (MyConnection)
		{
		}
		
		/// <summary>
		/// Returns every order, newest first (highest Order_Id first).
		/// </summary>
		public bool ReadOrders(ArrayList orders)
		{
			string sqlString = string.Format ("select * from customer_order order by Order_Id desc");
			return ReadOrders (orders, sqlString);
		}

		public bool ReadOrders(ArrayList orders, OrderStatusTypes status)
		{
            string sqlString = string.Format("select * from customer_order where status = {0} order by Order_Id desc", (int)status);
			return ReadOrders (orders, sqlString);
		}

		public long GetNextLoadedOrderID()
		{
			// Only Order_Id is selected, so ReadOrderData sets order.ID from the first row (the
			// highest Loaded id) and then stops at its next column lookup with a caught exception.
			// The id it already set is what this method returns.
			string sqlString = string.Format ("select Order_Id from customer_order where status = {0} order by Order_Id desc", 
				(int)OrderStatusTypes.Loaded);
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();

			OrderData order = new OrderData();
			ReadOrderData (order, myReader);
			myReader.Close();
			return order.ID;
		}

		/// <summary>
		/// Always returns true once the reader opens; exceptions from ExecuteReader propagate to
		/// the caller.
		/// </summary>
		protected bool ReadOrders(ArrayList orders, string sqlString)
		{
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			OrderData order = new OrderData();

			// A new OrderData is allocated after each add because the list keeps references;
			// reusing one object would make every entry the same order. The loop also ends on the
			// first row that fails to map, so such a row silently shortens the list.
			while (ReadOrderData (order, myReader))
			{
				orders.Add (order);
				order = new OrderData();
			}
			myReader.Close();
			return true;
		}

		/// <summary>
		/// Takes order.ID as input and overwrites the other fields of the same object; returns
		/// false when no row matches or mapping fails.
		/// </summary>
		public bool ReadOrder(OrderData order)
		{
			string sqlString = string.Format ("select * from customer_order where Order_Id = {0}", 
				order.ID);  
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();

			if (!ReadOrderData(order, myReader))
			{
				myReader.Close();
				return false;
			}
				
			myReader.Close();
			return true;
		}

		
		/// <summary>
		/// Returns 0 when no row matches or reading fails; if several orders share the number, the
		/// first row the database returns wins.
		/// </summary>
		public long ReadOrderID(string orderNum)
		{
			string orderNum1 = ProtectWordForDB (orderNum);
			string sqlString = string.Format ("select Order_Id from customer_order where order_number = N'{0}'", orderNum1);  
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			long orderID = 0;
			try
			{
				if (myReader.Read())
				{
					orderID = myReader.GetInt32 (myReader.GetOrdinal("Order_Id"));
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				Console.WriteLine(e.Message);
			}
			myReader.Close();

			return orderID;
		}

		public bool NewOrderFiles(long orderId, ArrayList files)
		{
			// Stops at the first failed link and returns false; links inserted before it are kept.
			for (int i=0; i < files.Count; i++)
			{
				FileData file = (FileData)files[i];
				if (!NewOrderFile (orderId, file.ID))
					return false;
			}

			return true;
		}

		//returns true if a row was successfully added 
		public bool NewOrderFile(long orderId, long fileId)
		{
			// Any exception, for example a rejected duplicate link, is written to the console and
			// results in false.
			bool res = false;
			string sqlString = string.Format ("insert into order_file (Order_Id, file_id) values ({0}, {1})", orderId, fileId);
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			try
			{
				if (myC.ExecuteNonQuery () == 1) 
				{
					res = true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
    
			return res;
		}

		public void RemoveOrderFile(long orderId, long fileId)
		{
			string sqlString = "";
			
			sqlString = string.Format ("DELETE Order_File FROM Order_File WHERE Order_Id = {0} and File_Id = {1}", orderId, fileId);
			RunCommand (sqlString);
			// The link is deleted first, so LinkedToOrder no longer counts this order, and the
			// file record is removed only when no other order uses it.
			DBFile dbFile = new DBFile(m_connection);
			if (!dbFile.LinkedToOrder (fileId))
				dbFile.RemoveFile (fileId);
		}

		//returns ID of the last inserted row
		public long NewOrder(OrderData order) 
		{ 
			// The new id is found by Order_Number, so this relies on order numbers being unique.
			// Sub_Folders, Segment_Id, Order_Type and Deleted are written only here, because
			// UpdateOrder does not set them.
			long id = 0;

			string orderNumber = ProtectWordForDB (order.Number);
			string description = ProtectWordForDB (order.Description);
			string comment = ProtectWordForDB (order.Comment);
			string folder = ProtectWordForDB (order.Folder);
			string shipDetail = ProtectWordForDB (order.ShipmentDetail);

			
			string sqlString = String.Format ("insert into customer_order ");

			// Booleans are stored as shorts through BoolToShort. The price goes through
			// CultureSupport.FromDouble instead of the default double formatting, which follows
			// the current culture and could produce text such as 12,5.
			string strValues = String.Format ("(Order_Number, Description, Customer_ID, End_Customer_Id, CD_Output, Shipment, Status, Comment, Color_COrrect, folder, Sub_Folders, Segment_Id, Shipment_Detail, Order_Type, Copies, Paid, Deleted, Total_Price) values (N'{0}', N'{1}', {2}, {3}, {4}, {5}, {6}, N'{7}', {8}, N'{9}', {10}, {11}, N'{12}', {13}, {14}, {15}, {16}, {17})", 
				orderNumber, description, order.CustomerId, order.EndCustomerId, order.CDOutput, BoolToShort(order.Shipment), 
				(int)order.Status, comment, (int) order.RequestColorCorrect, folder, BoolToShort (order.SubFolders), order.Segment, shipDetail,
				(int) order.OrderType, order.Copies, BoolToShort(order.Paid), BoolToShort(order.Deleted), CultureSupport.FromDouble(order.TotalPrice));
			
			sqlString += strValues;
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			try
			{
				if (myC.ExecuteNonQuery () == 1) 
				{
					id = ReadOrderID (order.Number);
					order.ID = id;
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				Console.WriteLine(e.ToString());
			}

			if (id == 0)
				return 0;
			return id;
		}

		//returns true if a row was successfully modified 
		public bool UpdateOrder (OrderData order)
		{
			// Matches on order.ID and returns true only when exactly one row changed.
			// Order_Number, Sub_Folders, Segment_Id, Order_Type and Deleted keep their stored
			// values; Deleted is changed through UpdateOrderDeleted.
			bool res = false;

			string orderNumber = ProtectWordForDB (order.Number);
			string description = ProtectWordForDB (order.Description);
			string comment = ProtectWordForDB (order.Comment);
			string folder = ProtectWordForDB (order.Folder);
			string shipDetail = ProtectWordForDB (order.ShipmentDetail);

			string sqlString = string.Format ("update customer_order set ");
			string strValues = string.Format ("Description = N'{0}', Customer_ID = {1}, End_Customer_Id = {2}, CD_Output={3}, Shipment={4}, Shipment_Detail=N'{5}', Status={6}, comment=N'{7}', color_correct={8}, folder=N'{9}', Copies={10}, Paid={11}, Total_Price={12} where Order_Id = {13}",
				description, order.CustomerId, order.EndCustomerId, order.CDOutput, BoolToShort (order.Shipment), 
				shipDetail, (int)order.Status, comment, (int) order.RequestColorCorrect, folder, order.Copies, BoolToShort(order.Paid),
				CultureSupport.FromDouble(order.TotalPrice), 
				order.ID);

			sqlString += strValues;
			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			try
			{
				if (myC.ExecuteNonQuery () == 1) 
				{
					res = true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
    
			if (!res)
				return false;

			return res;
		}

		public bool UpdateOrderStatus (long orderId, OrderStatusTypes status)
		{
			string sqlString = string.Format ("update customer_order set Status = {0} where Order_Id = {1}", 
				(int) status, orderId);
			return RunCommandSingleRow (sqlString);
		}

		public bool UpdateOrderPaid (long orderId, bool paid)
		{
			string sqlString = string.Format ("update customer_order set Paid = {0} where Order_Id = {1}", 
				BoolToShort(paid), orderId);
			return RunCommandSingleRow (sqlString);
		}

		public bool UpdateOrderDeleted (long orderId, bool deleted)
		{
			string sqlString = string.Format ("update customer_order set Deleted = {0} where Order_Id = {1}", 
				BoolToShort(deleted), orderId);
			return RunCommandSingleRow (sqlString);
		}

		//result ignored when 0
		public long GetLastOrderNumber_MY_SQL()
		{
            // Reads the Auto_increment column from the table status row; any error gives 0, which
            // GetNewOrderNumber treats as no previous order.
            long lastOrderNumber = 0;
            try
            {
                string sqlString = string.Format("show table status like 'customer_order'");
                OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
                OdbcDataReader myReader = myC.ExecuteReader();
                if (myReader.Read())
                {
                    lastOrderNumber = myReader.GetInt32(myReader.GetOrdinal("Auto_increment"));
                }
                myReader.Close();
            }
            catch
            {
                return 0;
            }
            return lastOrderNumber;
		}

		//result ignored when 0
		public long GetLastOrderNumber_SQL_SERVER()
		{
			long lastOrderNumber = 0;
			
			try
			{
				// The count check makes an empty table yield 0, whatever the identity counter
				// holds at that moment.
				bool exists = ((int)(new OdbcCommand("SELECT COUNT(Order_Id) FROM Customer_Order",m_connection)).ExecuteScalar () > 0);
				if (exists)
				{
					// ident_current returns a numeric value that arrives as decimal, so it is
					// unboxed as decimal before it is narrowed to long.
					lastOrderNumber = (long)(decimal)(new OdbcCommand("SELECT ident_current ('Customer_Order')",m_connection)).ExecuteScalar ();
				}
				else
				{
					lastOrderNumber = 0;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				lastOrderNumber = 0;
			}

			return lastOrderNumber;
		}

		public long GetLastOrderNumber(string prefix)
		{
			if (DBDatabase.MY_SQL_DRIVER)
				return GetLastOrderNumber_MY_SQL ();
			else
				return GetLastOrderNumber_SQL_SERVER ();
		}

		public string GetNewOrderNumber() 
		{
			// Example: a counter of 57 becomes 58 and gives "100058"; a counter of 0 or an error
			// gives "10001".
			string prefix = "1000";
			long orderNumber = GetLastOrderNumber (prefix);
			if (orderNumber > 0)
				orderNumber++;
			else
				orderNumber = 1;
						
			string orderNumStr = prefix + orderNumber.ToString();
			return orderNumStr;
		}

		public DateTime ReadLastExecutedTime(long orderId)
		{
			// Holds the newest executed_time among the order's jobs with Old = 1; stays
			// DateTime.MinValue when no such job exists or the query fails.
			DateTime lastExecuteTime = DateTime.MinValue;
			try
			{
				string sqlString = string.Format ("select executed_time from Job where Old = 1 and Order_Id = {0} order by executed_time desc", 
					orderId);
				OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
				OdbcDataReader myReader = myC.ExecuteReader();
				if (myReader.Read()) 
				    lastExecuteTime = myReader.GetDateTime (myReader.GetOrdinal("executed_time"));
			    myReader.Close();
			}
			catch
			{
				return lastExecuteTime;
			}

			return lastExecuteTime;
		}

		public void RemoveOrder (long orderId)
		{
			// These deletes must run before the Customer_Order row is removed: the contact delete
			// joins through that row and the job deletes select by order id.
			RemoveOrderEndCustomer (orderId);
			RemoveOrderJobsAndFiles (orderId);

			string sqlString = "";

			sqlString = string.Format ("DELETE FROM Object_Lock WHERE Object_Type = {0} and Object_Id = {1}", 
				(int) DBObjectLock.ObjectTypes.Order, orderId);
			RunCommand (sqlString);

			sqlString = string.Format ("DELETE FROM Customer_Order WHERE Order_Id = {0}", 
				orderId);
			RunCommand (sqlString);

			DBAlbumOrder dbAO = new DBAlbumOrder (m_connection);
			dbAO.RemoveAlbumOrder (orderId);
		}

		public void RemoveOrderEndCustomer (long orderId)
		{
			string sqlString = "";

			// Deletes only the contact referenced as the end customer; the Customer_ID contact is
			// left in place.
			sqlString = string.Format ("DELETE Contact FROM Customer_Order,Contact WHERE Customer_Order.end_customer_id = Contact.contact_id and Customer_Order.Order_Id = {0}", 
				orderId);
			RunCommand (sqlString);
		}

		public void RemoveOrderJobsAndFiles (long orderId)
		{
			//remove files and check if file is not linked
			//to any other job before removing the file information
			DBFile dbFile = new DBFile (m_connection);
			NameIDList orderFiles = new NameIDList();
			// The file list is read before the links are deleted, because the join would find
			// nothing afterwards.
			ReadOrderFiles (orderId, orderFiles);

			string sqlString = "";

			sqlString = string.Format ("DELETE Order_File FROM Order_File WHERE Order_File.Order_Id = {0}", 
				orderId);
            RunCommand (sqlString);
		
			RemoveOrderJobs (orderId);

			// Each file is checked after this order's links are gone, so it is removed only when
			// another order does not still reference it.
			for (int i=0; i < orderFiles.Count; i++)
			{
				long fileId = orderFiles.ID (i);
				if (!dbFile.LinkedToOrder (fileId))
					dbFile.RemoveFile (fileId);
			}

		}

		public void RemoveOrderJobs (long orderId)
		{
			string sqlString = "";

			// The job_file, job_status and job_error rows are deleted before the job rows, because
			// each of those deletes finds its rows by joining to job on order_id.
			sqlString = string.Format ("DELETE job_file FROM job,job_file WHERE job.job_id = job_file.job_id and job.order_id = {0}", 
				orderId);
			RunCommand (sqlString);

			sqlString = string.Format ("DELETE job_status FROM job,job_status WHERE job.job_id = job_status.job_id and job.order_id = {0}", 
				orderId);
			RunCommand (sqlString);

			sqlString = string.Format ("DELETE job_error FROM job,job_error WHERE job.job_id = job_error.job_id and job.order_id = {0}", 
				orderId);
			RunCommand (sqlString);
			
			sqlString = string.Format ("DELETE job FROM job WHERE job.order_id = {0}", 
				orderId);
			RunCommand (sqlString);
		}

		public bool ReadFileCountPerFolder(long orderId, ArrayList folders, ArrayList fileCounts)
		{
			bool res = false;
			// Fills folders and fileCounts as parallel lists: entry i in each describes the same
			// folder, and each count is added as a boxed long. On a read error the lists may hold
			// partial results and false is returned.
			string sqlString = string.Format ("select folder, count(*) as file_count from order_file,Pic_File where order_file.file_id = Pic_File.file_id and order_id = {0} group by folder", 
				orderId);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			try
			{
				while (myReader.Read())
				{
					string folder = myReader.GetString (myReader.GetOrdinal("folder"));
                    long fileCount = myReader.GetInt32 (myReader.GetOrdinal("file_count"));
					folders.Add (folder);
                    fileCounts.Add (fileCount);
				}
				res = true;
			}
			catch
			{}
			myReader.Close(); 
			
			return res;
		}

		public bool ReadOrderFiles(long orderId, string folder, NameIDList fileNameIds)
		{
			return ReadOrderFiles (orderId, folder, fileNameIds, true);
		}

		public bool ReadOrderFiles(long orderId, string folder, NameIDList fileNameIds, bool sortByName)
		{
			bool res = false;
			string folder1 = ProtectWordForDB (folder);
			// Sorting by name gives alphabetical order; otherwise the rows are ordered by
			// Pic_File.File_Id.
			string colToSort = (sortByName) ? "name" : "Pic_File.File_Id";
			
			string sqlString = string.Format ("SELECT Order_File.File_Id, Pic_File.Name from Order_File, Pic_File where Order_File.File_Id = Pic_File.File_Id and Order_File.Order_Id = {0} and Pic_File.Folder = N'{1}' order by {2}", 
				orderId, folder1, colToSort);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			try
			{
				while (myReader.Read())
				{
					string name = myReader.GetString (myReader.GetOrdinal("Name"));
					long id = myReader.GetInt32 (myReader.GetOrdinal("File_Id"));
					fileNameIds.AddItem (id, name);
				}
				res = true;
			}
			catch
			{}
			myReader.Close(); 
			
			return res;
		}

		public bool ReadOrderFiles(long orderId, NameIDList fileNameIds)
		{
			bool res = false;
			
			string sqlString = string.Format ("SELECT Order_File.File_Id,Pic_File.Name from Order_File, Pic_File where Order_File.File_Id = Pic_File.File_Id and Order_File.Order_Id = {0} order by name", 
				orderId);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			try
			{
				while (myReader.Read())
				{
					string name = myReader.GetString (myReader.GetOrdinal("Name"));
					long id = myReader.GetInt32 (myReader.GetOrdinal("File_Id"));
					fileNameIds.AddItem (id, name);
				}
				res = true;
			}
			catch
			{}
			myReader.Close(); 
			
			return res;
		}

		public bool ReadOrderFolders(long orderId, ArrayList folders)
		{
			bool res = false;
			// Distinct folders come back with no ORDER BY, so their order is whatever the database
			// returns.
			string sqlString = string.Format ("SELECT distinct folder from Pic_File, order_file where Pic_File.file_id = order_file.file_id and order_id = {0}",
				orderId);

			OdbcCommand myC = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = myC.ExecuteReader ();
			try
			{
				while (myReader.Read())
				{
					string path = myReader.GetString (myReader.GetOrdinal("folder"));
					folders.Add (path);
				}
				res = true;
			}
			catch
			{}
			myReader.Close(); 
			
			return res;
		}

		/// <summary>
		/// Each call reads exactly one row. It returns false at the end of the rows or on any
		/// mapping error, such as a missing column, a null read with GetString, or a type mismatch;
		/// fields assigned before the failing column stay overwritten.
		/// </summary>
		protected bool ReadOrderData (OrderData order, OdbcDataReader myReader)
		{
			try
			{
			    if (myReader.Read())
            	{
				    order.ID = myReader.GetInt32(myReader.GetOrdinal("Order_Id"));			
				    order.Number = myReader.GetString(myReader.GetOrdinal("order_number"));
				    order.Folder = myReader.GetString(myReader.GetOrdinal("folder"));
				    order.Segment = myReader.GetInt32(myReader.GetOrdinal("Segment_Id"));
					order.OrderType = (OrderTypes) myReader.GetInt32(myReader.GetOrdinal("Order_Type"));
				    order.Copies = myReader.GetInt32(myReader.GetOrdinal("Copies"));
				    // The flag and status columns are read through GetValue and Convert.ToInt16,
				    // so whichever integer type the driver returns is accepted.
				    order.CDOutput = Convert.ToInt16(myReader.GetValue(myReader.GetOrdinal("CD_output")));
				    order.Shipment = ShortToBool (Convert.ToInt16(myReader.GetValue(myReader.GetOrdinal("shipment"))));
				    order.Status = (OrderStatusTypes) Convert.ToInt16 (myReader.GetValue(myReader.GetOrdinal("status")));
					order.Deleted = ShortToBool (Convert.ToInt16(myReader.GetValue(myReader.GetOrdinal("Deleted"))));
					order.Paid = ShortToBool (Convert.ToInt16(myReader.GetValue(myReader.GetOrdinal("Paid"))));
					order.SubFolders = ShortToBool (Convert.ToInt16(myReader.GetValue(myReader.GetOrdinal("sub_folders"))));
				    order.Description = myReader.GetString(myReader.GetOrdinal("description"));
				    order.CustomerId = myReader.GetInt32(myReader.GetOrdinal("customer_id"));
					order.EndCustomerId = myReader.GetInt32(myReader.GetOrdinal("end_customer_id"));
					order.ShipmentDetail = myReader.GetString(myReader.GetOrdinal("Shipment_Detail"));
					order.RequestColorCorrect = (ColorCorrectTypes) Convert.ToInt16 (myReader.GetValue(myReader.GetOrdinal("Color_Correct")));
				    order.Comment = myReader.GetString(myReader.GetOrdinal("comment"));
				    order.TotalPrice = myReader.GetDouble(myReader.GetOrdinal("total_price"));
				    order.CreatedTime = myReader.GetDateTime(myReader.GetOrdinal("created_time"));
                }
				else
				    return false;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return false;
			}

			return true;

		}

		protected string GetUpdateStr(OrderData order)
		{
			return ""; 
		}
	}
}
