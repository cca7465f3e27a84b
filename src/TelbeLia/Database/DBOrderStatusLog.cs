/*
 * Reads and writes rows of Order_Status_Log, which records per-order status entries with operator,
 * status text and comment. ReadOrderLog builds the query, and ReadLog steps the reader through
 * ReadStatusData, which fills one OrderStatusLogData per row and returns false at the end or on an
 * error. NewLine inserts one entry, and ClearLog deletes the entries created before a given time.
 */
using System;
using System.Collections;
using System.Data.Odbc;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	public class DBOrderStatusLog : DBTable
	{
		public DBOrderStatusLog(OdbcConnection connection) : base(connection)
		{
		}
		public bool ReadOrderLog(long orderId, ArrayList lines)
		{
			// Entries come back oldest first, by Created_Time.
			string sqlString = string.Format("select * from Order_Status_Log where Order_Id = {0} order by Created_Time", orderId);
			return ReadLog(lines, sqlString);
		}
		protected bool ReadLog(ArrayList lines, string sqlString)
		{
			try
			{
				OdbcCommand odbcCommand = new OdbcCommand(sqlString, m_connection);
				OdbcDataReader myReader = odbcCommand.ExecuteReader();

				// A new object is made after each add because the list holds references; reusing
				// one object would turn every entry into the last row.
				OrderStatusLogData currentData = new OrderStatusLogData();
				// A read error inside ReadStatusData also ends this loop, so ReadLog still returns
				// true with the rows read so far.
				while(ReadStatusData(currentData, myReader))
				{
					lines.Add(currentData);
					currentData = new OrderStatusLogData();
				}
				myReader.Close();
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				return false;
			}
			return true;
		}

		public bool NewLine(OrderStatusLogData data)
		{
			string protectedComment = ProtectWordForDB(data.Comment);
			string protectedStatus = ProtectWordForDB(data.StatusText);
			string protectedOperator = ProtectWordForDB(data.OperatorName);
			string protectedOrderNumber = ProtectWordForDB(data.OrderNumber);
			bool rVal = false;

			// Ids go in unquoted, and text goes through ProtectWordForDB as N'' literals. The
			// result is true only when exactly one row is inserted; exceptions are printed and
			// leave it false.
			string s = string.Format(
				"insert into Order_Status_Log (Order_Id, Order_Number, " +
				"Operator_Id, Operator_Name, Status_Id, Status_Text, Comment) " +
				"values ("+
				"{0}, " +
				"N'{1}', " +
				"{2}, " +
				"N'{3}', " +
                "{4}, " +
                "N'{5}', " +
				"N'{6}'"
				+ ")",
				data.OrderId, 
				protectedOrderNumber,
				data.OperatorId,
				protectedOperator,
				data.StatusId,
				protectedStatus,
				protectedComment);
			OdbcCommand myCommand = new OdbcCommand(s, m_connection);
			try
			{
				if(myCommand.ExecuteNonQuery() == 1)
				{
					rVal = true;
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return rVal;
		}

		public void ClearLog(DateTime fromTime)
		{
			// Month, day and time parts are not zero-padded, so single digits appear as one digit.
			// Rows whose Created_Time is earlier than this text are deleted.
			string str = string.Format("{0}-{1}-{2} {3}:{4}:{5}",
				fromTime.Year, fromTime.Month, fromTime.Day, fromTime.Hour, fromTime.Minute, fromTime.Second);
			string s = string.Format("DELETE FROM Order_Status_Log WHERE Created_Time < N'{0}' ", str);

			RunCommand(s);
		}



		/// <summary>
		/// Returns false both at the end of the rows and on a read error. On an error, data may
		/// already be partly filled.
		/// </summary>
		protected bool ReadStatusData(OrderStatusLogData data, OdbcDataReader myReader)
		{
			try
			{
				if(myReader.Read())
				{
					data.ID = myReader.GetInt32(myReader.GetOrdinal("Line_Id"));
					data.OrderId = myReader.GetInt32(myReader.GetOrdinal("Order_Id"));
					data.OrderNumber = myReader.GetString(myReader.GetOrdinal("Order_Number"));
					data.OperatorId = myReader.GetInt32(myReader.GetOrdinal("Operator_Id"));
					data.OperatorName = myReader.GetString(myReader.GetOrdinal("Operator_Name"));
					data.StatusId = myReader.GetInt32(myReader.GetOrdinal("Status_Id"));
					data.StatusText = myReader.GetString(myReader.GetOrdinal("Status_Text"));
					data.Comment = myReader.GetString(myReader.GetOrdinal("Comment"));
					data.Created = myReader.GetDateTime(myReader.GetOrdinal("Created_Time"));
				}
				else
					return false;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return false;
			}

			return true;
		}
	}
}
