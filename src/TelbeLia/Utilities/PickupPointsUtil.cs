/*
 * Loads and saves pickup point tables as XML through DataSet, and reads Excel workbooks into a
 * DataSet through OLE DB. The public wrappers catch exceptions, return null or false, and leave
 * the exception text in the shared static LastError. The Inner methods do the work without that
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace TelbeLia.Utilities
{
    public class PickupPointsUtil
    {
        #region LastError

        /// <summary>
        /// Shared by all calls and written only when an exception is caught, so it keeps the latest
        /// failure text even after later successes.
        /// </summary>
        static String m_lastError = String.Empty;

        protected static string MakeLastErrorString(Exception ex)
        {
            return ex.ToString();
        }

        public static String LastError
        {
            get { return m_lastError; }
        }
        #endregion

        /// <summary>
        /// Used for every extension except .xlsx. HDR=YES takes the first row as column names, and
        /// IMEX=1 reads mixed-type columns as text.
        /// </summary>
        static String excelConnectionStringFormat = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=""{0}"";Extended Properties=""Excel 8.0;HDR=YES;IMEX=1""";
		static String excel2007ConnectionStringFormat	= @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=""{0}"";Extended Properties=""Excel 12.0;HDR=YES;IMEX=1""";

        /// <summary>
        /// An empty name or a missing file gives null without setting LastError.
        /// </summary>
        public static DataSet LoadPickupPoints(String fileName)
        {
            DataSet dataSet = null;
            try
            {
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        dataSet = InnerLoadPickupPoints(fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                dataSet = null;
                m_lastError = MakeLastErrorString(ex);
            }
            return dataSet;
        }

        public static bool SavePickupPoints(DataSet dataSet, String fileName)
        {
            bool result = false;
            try
            {
                if (dataSet != null)
                {
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        result = InnerSavePickupPoints(dataSet, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                m_lastError = MakeLastErrorString(ex);
            }
            return result;
        }

        public static DataSet LoadExcel(String fileName)
        {
            DataSet dataSet = null;
            try
            {
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        dataSet = InnerLoadExcel(fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                dataSet = null;
                m_lastError = MakeLastErrorString(ex);
            }
            return dataSet;
        }

        #region Inner
        private static DataSet InnerLoadPickupPoints(String fileName)
        {
            DataSet dataSet = null;

            dataSet = new DataSet();
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so external references in the file are not
            // fetched.
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(fileName, readerSettings))
            {
                // Auto mode picks up the inline schema that InnerSavePickupPoints writes, so
                // column types survive a save and reload.
                dataSet.ReadXml(reader, XmlReadMode.Auto);
            }

            return dataSet;
        }

        public static bool InnerSavePickupPoints(DataSet dataSet, String fileName)
        {
            // A write error surfaces as an exception, so true is returned only after a successful
            // write.
            dataSet.WriteXml(fileName, XmlWriteMode.WriteSchema);

            return true;
        }

        /// <summary>
        /// Every '#' becomes '.' and every '$' is removed, so "Sheet1$" becomes "Sheet1".
        /// </summary>
        private static String NormalizeSheetName(String sheetName)
        {
            String result = sheetName;

            result = result.Replace('#', '.');

            int indOfDollar;
            while ((indOfDollar = result.IndexOf('$')) >= 0)
            {
                result = result.Remove(indOfDollar, 1);
            }

            return result;
        }

        private static DataSet InnerLoadExcel(String fileName)
        {
            DataSet dataSet = new DataSet();

            // The extension test ignores case, so ".XLSX" also selects the ACE string.
            using (OleDbConnection conn = new OleDbConnection(String.Format(String.Compare(Path.GetExtension(fileName), ".xlsx", true, System.Globalization.CultureInfo.InvariantCulture) == 0 ? excel2007ConnectionStringFormat : excelConnectionStringFormat, fileName)))
            {
                conn.Open();

                // Get tables of Excel file
                DataTable sourceDataTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                // A failure on one table shows its exception in a message box, and the loop goes
                // on with the next table.
                foreach (DataRow actTableRow in sourceDataTable.Rows)
                {
                    try
                    {
                        // Create new DataTable in DataSet with name of table in Excel file
                        DataTable loadedDataTable = new DataTable(NormalizeSheetName(actTableRow["TABLE_NAME"] as String));
                        {
                            // Load data of table in Excel file
                            OleDbDataAdapter dataAdapter = new OleDbDataAdapter(String.Format("SELECT * FROM [{0}]", actTableRow["TABLE_NAME"].ToString().Replace("]", "]]")), conn);
                            // Each ']' in the name is doubled to keep the bracketed name valid,
                            // and tables that fill no rows are dropped.
                            int fillRows = dataAdapter.Fill(loadedDataTable);
                            if (fillRows >= 1)
                            {
                                dataSet.Tables.Add(loadedDataTable);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            // A workbook with nothing loaded gives null, the same as a failure seen through
            // LoadExcel.
            if (dataSet.Tables.Count > 0)
            {
                return dataSet;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
