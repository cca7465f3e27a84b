/*
 * Manages the Album_Cover_Type lookup table over the ODBC connection inherited from DBTable: it
 * inserts, looks up, lists, renames and deletes cover types. Cover types are keyed by
 * Cover_Type_Id, but the insert path recovers the new id by reading the row back by Name. Several
 * methods print exceptions to the console and return 0, an empty string or false instead of
 * throwing. ReadCoverTypeName and ReadCoverTypes let ExecuteReader errors escape, but close any
 * reader they opened.
 */
using System;
using System.Data;
using System.Data.Odbc;
using TelbeLia.Database;

namespace TelbeLia.Database
{
    public class DBAlbum : DBTable
    {
        public DBAlbum(OdbcConnection MyConnection) : base(MyConnection)
        {
        }


        /// <summary>
        /// Returns the new id, or 0 when the insert fails or throws, or when the id cannot be read
        /// back. If several rows share the name, the id read back is whichever row the query
        /// returns first.
        /// </summary>
        public Int64 NewCoverType(string name)
        {
            Int64 retVal = 0;

            string cmdStr = "";

            cmdStr = "insert into Album_Cover_Type (Name) values (?)";

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Name", name);

            bool inserted = false;
            try
            {
                // Exactly one affected row counts as success; any other count skips the id lookup.
                inserted = (myCommand.ExecuteNonQuery() == 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            if (inserted)
                retVal = ReadCoverTypeID(name);

            if (retVal == 0)
                return 0;

            return retVal;
        }


        /// <summary>
        /// ExecuteScalar yields the first column of the first row, so a missing name or a NULL id
        /// both give 0, the same value callers treat as failure.
        /// </summary>
        public Int64 ReadCoverTypeID(string name)
        {
            string cmdStr = "select Cover_Type_Id from Album_Cover_Type where Name = ?";

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Name", name);

            Int64 retVal = 0;
            try
            {
                object value = myCommand.ExecuteScalar();
                if (value != null && value != DBNull.Value)
                    retVal = Convert.ToInt64(value);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return retVal;
        }

        public string ReadCoverTypeName(Int64 id)
        {
            string retVal = "";

            string cmdStr = "";

            cmdStr = "select Name from Album_Cover_Type where Cover_Type_Id = " + id + "";
            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            try
            {
                // A missing id leaves the result as the empty string.
                if (myReader.Read())
                {
                    retVal = myReader.GetString( myReader.GetOrdinal("Name") );
                }
            }
            finally
            {
                myReader.Close();
            }
            return retVal;
        }

        public void ReadCoverTypes(NameIDList list)
        {
            string cmdStr = "select * from Album_Cover_Type order by name";

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            try
            {
                // Rows are appended to the caller's list in name order; the list is not cleared
                // first.
                while (myReader.Read())
                {
                    Int32 id = myReader.GetInt32( myReader.GetOrdinal("Cover_Type_Id") );
                    string name = myReader.GetString( myReader.GetOrdinal("Name") );
                    
                    list.AddItem(id, name);
                }
            }
            finally
            {
                myReader.Close();
            }
        }

        public bool UpdateCoverType(Int64 id, string name)
        {
            string cmdStr = "";

            cmdStr = "update Album_Cover_Type set Name = ? where Cover_Type_Id = " + id;

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Name", name);

            bool retVal = false;
            try
            {
                // An id that matches no row returns false, as does any database error.
                retVal = (myCommand.ExecuteNonQuery() == 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return retVal;
        }

        public void RemoveCoverType(Int64 id)
        {
            string cmdStr = "";

            cmdStr = "DELETE FROM Album_Cover_Type where Cover_Type_Id = " + id;
            RunCommand(cmdStr);
        }
    }
}
