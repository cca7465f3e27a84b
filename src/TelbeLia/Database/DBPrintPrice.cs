/*
 * Keeps the print_price table readable and writable through the inherited connection, with one row
 * per output set holding an ordering and a price. Reads come back as PrintPriceData objects added
 * to a list the caller supplies. They are sorted either by print_price ordering or by the joined
 * output_set ordering. Reordering and syncing never update rows in place: they delete every row
 * through RemovePrintPrices and insert the list again through NewPrintPrice, numbering ordering
 * from 1 by list position. SyncWithOutputsets first makes the list match the current output sets
 * before that rewrite.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
	/// <summary>
	/// Database table object for the print prices of the output sets.
	/// </summary>
	public class DBPrintPrice : DBTable
	{
		/// <summary>
		/// Create a DBPrintPrice Object driven by an OdbcConnection Object. 
		/// </summary>
		/// <param name="MyConnection"></param>
		public DBPrintPrice(OdbcConnection MyConnection) : base(MyConnection)
		{
		}
		public void ReadPrintPricesByOutputsetOrdering(ArrayList list)
		{
			// The join drops prices whose output set no longer exists. Its ordering column is
			// output_set.ordering, so the Ordering read into each object is the output set's
			// position, not the print_price one.
			OdbcCommand cmd = new OdbcCommand(SELELEC_PRICE_CMD, m_connection);
			OdbcDataReader reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					Objects.PrintPriceData data = new Objects.PrintPriceData();
					ReadPrintPriceData(reader, data);
					list.Add(data);
				}
			}
			finally
			{
				// Closed in finally so the reader is released even when reading a row throws.
				reader.Close();
			} 
		}
		public void ReadPrintPrices(ArrayList list)
		{
			string cmdtext = String.Format("select * from print_price order by ordering");
			OdbcCommand cmd = new OdbcCommand(cmdtext, m_connection);
			OdbcDataReader reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					Objects.PrintPriceData data = new Objects.PrintPriceData();
					ReadPrintPriceData(reader, data);
					list.Add(data);
				}
			}
			finally
			{
				reader.Close();
			} 
		}
		/// <summary>
		/// Rows are keyed by ordering, so this must match the ordering last read or written. It
		/// returns true whenever the command runs, including when no row has that ordering, and
		/// false only when it throws.
		/// </summary>
		public bool UpdatePrice(long ordering, double price)
		{
			string cmdtext = String.Format("update print_price set price = {0} where ordering = {1}", CultureSupport.FromDouble(price), ordering);
			OdbcCommand cmd = new OdbcCommand(cmdtext, m_connection);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return false;
			}
			return true;
		}
		public void UpdateOrdering(ArrayList list)
		{
			// Every row is deleted before the reinsert, so the list must hold all prices to keep.
			// Each object's Ordering is overwritten with its position, so a three-item list
			// becomes 1, 2, 3.
			RemovePrintPrices();
			for (int i = 0; i < list.Count; i++)
			{
				Objects.PrintPriceData ppd = (Objects.PrintPriceData)(list[i]);
				ppd.Ordering = i + 1;
				if (!NewPrintPrice(ppd))
					throw new InvalidOperationException("Inserting a print price failed.");
			}
		}
		public void SyncWithOutputsets()
		{
			DBOutputSet dbos = new DBOutputSet(m_connection);
			ArrayList outputSets = new ArrayList();
			dbos.ReadOutputSets(outputSets);
			
			ArrayList printPrices = new ArrayList();
			ArrayList keeperPrices = new ArrayList();
			ReadPrintPrices(printPrices);
			// Prices whose output set is gone are dropped, and the survivors keep their
			// print_price order.
			for (int i = 0; i < printPrices.Count; i++)
			{
				bool bFound = false;
				Objects.PrintPriceData ppdata = (Objects.PrintPriceData)(printPrices[i]);
				for (int j = 0; j < outputSets.Count; j++)
				{
					Objects.OutputSetData osdata = (Objects.OutputSetData)(outputSets[j]);
					if (ppdata.OutputsetId == osdata.ID)
					{
						bFound = true;
						break;
					}
				}
				if (bFound)
					keeperPrices.Add(ppdata);
			}
			// Output sets without a price get a fresh PrintPriceData carrying only the output set
			// id, appended after the kept rows. Example: prices ordered for output sets 5, 9, 3
			// and output sets 3, 5, 7. The first loop keeps 5 and 3, this loop adds 7, and the
			// rewrite stores 5, 3, 7 as orderings 1, 2, 3.
			for (int i = 0; i < outputSets.Count; i++)
			{
				bool bFound = false;
				Objects.OutputSetData osdata = (Objects.OutputSetData)(outputSets[i]);
				for (int j = 0; j < printPrices.Count; j++)
				{
					Objects.PrintPriceData ppdata = (Objects.PrintPriceData)(printPrices[j]);
					if (ppdata.OutputsetId == osdata.ID)
					{
						bFound = true;
						break;
					}
				}
				if (!bFound)
				{
					Objects.PrintPriceData newdata = new Objects.PrintPriceData();
					newdata.OutputsetId = osdata.ID;
					keeperPrices.Add(newdata);
				}
			}
			//now get ride of any duplicates
			for (int i = keeperPrices.Count - 1; i >= 0; i--)
			{
				// Walking backwards and comparing only with earlier entries keeps the first row
				// for each output set id. Removing index i never shifts the entries not yet
				// checked.
				Objects.PrintPriceData checkdata = (Objects.PrintPriceData)(keeperPrices[i]);
				for (int j = 0; j < i; j++)
				{
					Objects.PrintPriceData otherData = (Objects.PrintPriceData)(keeperPrices[j]);
					if (otherData.OutputsetId == checkdata.OutputsetId)
					{
						keeperPrices.RemoveAt(i);
						break;
					}
				}
			}
			// Same delete-and-reinsert as UpdateOrdering, giving the kept rows consecutive
			// orderings from 1.
			RemovePrintPrices();
			for (int i = 0; i < keeperPrices.Count; i++)
			{
				Objects.PrintPriceData ppd = (Objects.PrintPriceData)(keeperPrices[i]);
				ppd.Ordering = i + 1;
				if (!NewPrintPrice(ppd))
					throw new InvalidOperationException("Inserting a print price failed.");
			}
		}
		protected bool NewPrintPrice(Objects.PrintPriceData printPrice)
		{
			// Counts as success only when exactly one row is reported. Exceptions are written to
			// the console and returned as false.
			string cmdtext = String.Format ("insert into print_price " +
				"(output_set_id, ordering, price) " +
				"values ({0}, {1}, {2})", 
				printPrice.OutputsetId,
				printPrice.Ordering,
				CultureSupport.FromDouble(printPrice.Price)
				);

			System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand(cmdtext, m_connection);
			try
			{
				int rows = cmd.ExecuteNonQuery();
				if (rows == 1)
				{
					return true;
				}
				else
					return false;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return false;
			}
		}
		protected void ReadPrintPriceData(OdbcDataReader reader, Objects.PrintPriceData printPrice)
		{
			// Columns are looked up by name, so any query feeding this must return Ordering,
			// Output_Set_Id and Price. Price is read as a decimal and converted to double.
			printPrice.Ordering = reader.GetInt32((int)(reader.GetOrdinal("Ordering")));
			printPrice.OutputsetId = reader.GetInt32((int)(reader.GetOrdinal("Output_Set_Id")));
			printPrice.Price = (double)(reader.GetDecimal((int)(reader.GetOrdinal("Price"))));
		}
		protected void RemovePrintPrices()
		{
			string cmdtext = String.Format("delete from print_price");
			System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand(cmdtext, m_connection);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				throw;
			}
		}
		private static string SELELEC_PRICE_CMD =
			"select output_set.ordering, print_price.output_set_id, print_price.price from print_price join output_set on print_price.output_set_id=output_set.output_set_id order by output_set.ordering";
	}
}
