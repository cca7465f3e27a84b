/*
 * Makes sure that a table and one of its columns exist, creating whichever is missing through
 * plain ODBC commands. The first EnsureTable opens its own DBDatabase connection and closes it
 * afterwards. The second EnsureTable works on a caller's open connection and holds the logic: a
 * missing table is created with only the requested column, while an existing table gets the column
 * added and then filled with the default value. The existence checks query the SQL Server catalog
 * views with bound ? parameters, and every helper turns an exception into a false or null result
 * instead of throwing.
 */
using System;

namespace TelbeLia.Database
{
    public class DBUtil
    {
        public static bool EnsureTable(string tableName, string fieldName, string fieldType, string defaultValue)
        {
            DBDatabase db = new DBDatabase();
            if (!db.Open())
                return false;

            // The connection is closed whatever the result, so this overload never leaves a
            // connection open for the caller.
            bool bRet = EnsureTable(db.Handle, tableName, fieldName, fieldType, defaultValue);

            db.Close();

            return bRet;
        }

        public static bool EnsureTable(System.Data.Odbc.OdbcConnection handle, string tableName, string fieldName, string fieldType, string defaultValue)
        {
            if (handle == null)
                return false;

            if (!TableExist(handle, tableName))
            {
                if (!CreateTable(handle, tableName, fieldName, fieldType, defaultValue))
                {
                    return false;
                }

                // A newly created table returns here without the column check, and the default
                // value is not applied to it.
                return true;
            }

            if (!FieldExist(handle, tableName, fieldName))
            {
                if (!CreateField(handle, tableName, fieldName, fieldType, defaultValue))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool TableExist(System.Data.Odbc.OdbcConnection handle, string tableName)
        {
            System.Data.Odbc.OdbcDataReader response = RunQuerry(handle, "SELECT * FROM sys.tables WHERE name = ?", tableName);

            if (response == null)
                return false;

            bool hasRows = response.HasRows;
            response.Close();

            return hasRows;
        }

        private static bool CreateTable(System.Data.Odbc.OdbcConnection handle, string tableName, string fieldName, string fieldType, string defaultValue)
        {
            // Names and type are inserted as raw text; for example, ("Job", "Parent_Id",
            // "INTEGER") gives CREATE TABLE Job (Parent_Id INTEGER).
            string commandStr = string.Format("CREATE TABLE {0} ({1} {2})", tableName, fieldName, fieldType);
            int result = 0;
            if (!RunCommand(handle, commandStr, out result))
                return false;

            return true;
        }

        private static bool CreateField(System.Data.Odbc.OdbcConnection handle, string tableName, string fieldName, string fieldType, string defaultValue)
        {
            string commandStr = "ALTER TABLE " + tableName + " ADD " + fieldName + " " + fieldType;
            int result = 0;
            if (!RunCommand(handle, commandStr, out result))
                return false;

            // If defaultValue is null or empty, no default is applied and the call still reports
            // success, since the column has been added.
            if (!String.IsNullOrEmpty(defaultValue) && !SetDefaultValue(handle, tableName, fieldName, defaultValue))
                return false;

            return true;
        }

        private static bool FieldExist(System.Data.Odbc.OdbcConnection handle, string tableName, string fieldName)
        {
            // object_id turns the table name into the id that Syscolumns rows carry, so the column
            // is matched only within that table.
            System.Data.Odbc.OdbcDataReader response = RunQuerry(handle, "Select 1 From Syscolumns Where name=? and id=object_id(?)", fieldName, tableName);
            bool ret = false;

            if (response != null)
            {
                if (response.HasRows)
                {
                    ret = true;
                }
                response.Dispose();
            }

            return ret;
        }

        private static bool SetDefaultValue(System.Data.Odbc.OdbcConnection handle, string tableName, string fieldName, string defaultValue)
        {
            if (String.IsNullOrEmpty(defaultValue))
                return false;

            // The default is inserted as raw SQL and written to every existing row; for example,
            // "0" gives UPDATE T SET F=0, so a text default must carry its own quotes.
            string commandStr = "UPDATE " + tableName + " SET " + fieldName + "=" + defaultValue;
            int result = 0;
            if (!RunCommand(handle, commandStr, out result))
                return false;

            return true;
        }

        private static System.Data.Odbc.OdbcDataReader RunQuerry(System.Data.Odbc.OdbcConnection handle, string commandStr, params string[] values)
        {
            System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand(commandStr, handle);
            System.Data.Odbc.OdbcDataReader table = null;
            try
            {
                // ODBC binds ? markers by position, so values must come in the order their markers
                // appear in the query; a null value is bound as an empty string.
                foreach (string value in values)
                    cmd.Parameters.AddWithValue("?", value ?? string.Empty);

                table = cmd.ExecuteReader();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;

                // Any failure yields null, which TableExist and FieldExist treat as not found.
                return null;
            }

            return table;
        }

        private static bool RunCommand(System.Data.Odbc.OdbcConnection handle, string commandStr, out int result)
        {
            System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand(commandStr, handle);
            result = 0;
            try
            {
                result = cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // -1 marks a failure in result, but the callers shown check only the returned
                // bool.
                result = -1;
                return false;
            }

            return true;
        }
    }
}
