/*
 * Owns one ODBC connection to the MPR500_5 data source and exposes it through Handle for the table
 * classes. Open first tries the data source with a user name and password, then tries it without
 * them, and records in the static MY_SQL_DRIVER whether the connected driver is MyODBC; the static
 * ConnectionTimeout applies to every later Open. A version row in the database drives the schema
 * upgrade: MakeVersion5_3 reads it and, if it is 5.0.x below 5.0.3, runs Update_Version5_3. That
 * method adds columns and indexes and writes 5.3.0 only when all of them succeeded. Open must
 * be called before any other member uses the connection.
 */
using System;
using System.Configuration;
using System.Data.Odbc;

using TelbeLia.Utilities;
	

namespace TelbeLia.Database
{
    /// <summary>
    /// Summary description for simple database class.
    /// This class uses the database object to implement the connection to the database.
    /// It also allows for MiniPhoto to query the database or update the database.
    /// </summary>
    public class DBDatabase
    {
        protected OdbcConnection m_connection = null;

        /// <summary>
        /// -1 by default; Open applies the value only when it is above 3, so a value of 2 is
        /// ignored and the driver default stays, while 10 is used.
        /// </summary>
        protected static int m_connectionTimeout = -1;

        public static int ConnectionTimeout
        {
            get { return DBDatabase.m_connectionTimeout; }
            set { DBDatabase.m_connectionTimeout = value; }
        }

        /// <summary>
        /// Static, so the last Open on any instance decides the value that every instance sees.
        /// </summary>
        public static  bool MY_SQL_DRIVER = true;

        /// <summary>
        /// The MPR500_5 connection string with its credentials, from the editor's AlbumMaker.exe.config,
        /// which lies beside every program that uses this library.
        /// </summary>
        public static string ConnectionStringWithCredentials
        {
            get { return ConfigurationManager.OpenExeConfiguration(typeof(DBDatabase).Assembly.Location).ConnectionStrings.ConnectionStrings["MPR500_5"].ConnectionString; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DBDatabase()
        {
        }
        /// <summary>
        /// This function opens the Open Database Connectivity (ODBC)
        /// Before we try all other SQL databases.
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            bool result = true;
            // try with credentials first
            try
            {
                m_connection = new OdbcConnection(ConnectionStringWithCredentials);  
                if (m_connectionTimeout > 3)
                    m_connection.ConnectionTimeout = m_connectionTimeout;
                m_connection.Open();
                
            }
            catch (System.Exception ex)
            {
                // The first failure is only logged; a new connection object replaces the first one
                // and is tried without credentials.
                Console.WriteLine(ex.ToString());
                // try for MyODBC
                try
                {
                    m_connection = new OdbcConnection("DSN=MPR500_5;");
                    if (m_connectionTimeout > 3)
                        m_connection.ConnectionTimeout = m_connectionTimeout;
                    m_connection.Open();
                }
                catch (System.Exception ex2)
                {
                    Console.WriteLine(ex2.ToString());
                    result = false;
                }
            }
            // check if we are using MyODBC driver
            MY_SQL_DRIVER = (CultureSupport.IndexOf(m_connection.Driver, "myodbc") != -1);

            return result;
        }

        public bool Open(string connectionStr)
        {
            // Unlike Open(), this overload neither applies ConnectionTimeout nor updates
            // MY_SQL_DRIVER.
            m_connection = new OdbcConnection(connectionStr);
            try
            {
                m_connection.Open();           
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            return true;
        }

        public void MakeVersion5_3()
        {
            // After one successful run, Needs_Update_Version5_3 returns false, because the stored
            // 5.3.0 has a middle part of "3" and fails the 5.0 test.
            if (Needs_Update_Version5_3())
            {
                Update_Version5_3();
            }
        }

        public bool Needs_Update_Version5_3()
        {
            bool ret = false;

            try
            {
                // An empty version splits into one element and gives false; a null version makes
                // Split throw, which is caught, and also gives false.
                string ver = GetDataDataBaseVersion();
                string[] verArr = ver.Split(new char[] { '.' });
                if(verArr.GetLength(0) >= 3)
                {
                    // For example, "5.0.2" gives true because 2 < 3, while "5.0.3", "5.1.0" and
                    // the two-part "5.0" give false. A non-numeric third part makes Convert throw,
                    // which is caught and also gives false.
                    if(verArr[0] == "5" && verArr[1] == "0")
                        ret = (Convert.ToInt32(verArr[2]) < 3);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Both commands quote their literals with double quotes and expect a version table with
        /// component and version columns.
        /// </summary>
        protected string _get_version_cmd = "select version from version where component=\"database\"";
        protected string _update_version_cmd_format = "update version set version=\"{0}\" where component=\"database\"";

        public string GetDataDataBaseVersion()
        {
            string ret = string.Empty;

            try
            {
                // If no row matches, ExecuteScalar returns null and null is returned. A DBNull
                // value fails the string cast, and the caught exception leaves the empty string.
                using (OdbcCommand cmd = new OdbcCommand(_get_version_cmd, m_connection))
                    ret = (string)cmd.ExecuteScalar();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            return ret;
        }

        public void SetDataDataBaseVerdion(string version)
        {
            try
            {
                // The version is inserted into the command as raw text. Errors are only written to
                // debug output, so callers cannot tell whether the version changed.
                using (OdbcCommand cmd = new OdbcCommand(string.Format(_update_version_cmd_format, version), m_connection))
                    cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            
        }

        public void Update_Version5_3()
        {
            string commandStr = "";
            bool ok = true;
            // All statements run through a DBTable on this instance's connection, so Open must
            // have succeeded first.
            DBTable table = new DBTable(this.Handle);

            // AFTER is MySQL column-placement syntax. Several later statements place a column
            // after one added just before them, such as School_Composite_Name after
            // Class_Composite_Id, so the order of these statements must be kept.
            commandStr = "ALTER TABLE Segment_Order ADD Class_Composite_Id INTEGER NOT NULL AFTER Photo_Date";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Segment_Order ADD School_Composite_Name VARCHAR(255) NOT NULL AFTER Class_Composite_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Segment_Class ADD Composite_Name VARCHAR(255) NOT NULL AFTER Group_File_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Segment_Person ADD person_type INTEGER NOT NULL AFTER Person_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Segment_Person ADD TC_Numbers VARCHAR(255) NOT NULL AFTER Rolls";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Special_Photo ADD Base_Template INTEGER NOT NULL DEFAULT 1 AFTER Special_Type_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Special_Photo ADD Output_Set_Id INTEGER NOT NULL DEFAULT 0 AFTER Base_Template";
            ok &= table.RunCommand(commandStr);

            // Indexes come after the columns they cover; run earlier, they would name
            // Base_Template and Output_Set_Id before those columns exist.
            commandStr = "CREATE INDEX Special_Photo_Index5 ON Special_Photo (Template_Type, Base_Template)";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Special_Photo_Index6 ON Special_Photo (Template_Type, Output_Set_Id)";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Template_Type INTEGER NOT NULL DEFAULT 1 AFTER Template_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Segment_Id INTEGER NOT NULL AFTER Template_Type";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Sub_Segment_Id INTEGER NOT NULL AFTER Segment_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Special_Type_Id INTEGER NOT NULL AFTER Sub_Segment_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Base_Template INTEGER NOT NULL DEFAULT 1 AFTER Special_Type_Id";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Output_Set_Id INTEGER NOT NULL DEFAULT 0 AFTER Base_Template";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Width DOUBLE NOT NULL AFTER Name";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Index_Page ADD Height DOUBLE NOT NULL AFTER Width";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Index_Page_Index2 ON Index_Page (Template_Type, Width, Height)";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Index_Page_Index3 ON Index_Page (Template_Type, Segment_Id)";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Index_Page_Index4 ON Index_Page (Template_Type, Special_Type_Id)";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Index_Page_Index5 ON Index_Page (Template_Type, Base_Template)";
            ok &= table.RunCommand(commandStr);

            commandStr = "CREATE INDEX Index_Page_Index6 ON Index_Page (Template_Type, Output_Set_Id)";
            ok &= table.RunCommand(commandStr);

            commandStr = "ALTER TABLE Job ADD Parent_Id INTEGER NOT NULL DEFAULT 0 AFTER Job_Id";
            ok &= table.RunCommand(commandStr);

            // Every statement is attempted; the version is written only when all of them
            // succeeded, so an incomplete upgrade is run again.
            if (ok)
                SetDataDataBaseVerdion("5.3.0");
        }

        /// <summary>
        /// This function closes the database connection
        /// </summary>
        public void Close()
        {
            // m_connection is null until an Open call, so Close requires Open first.
            m_connection.Close();
        }
        /// <summary>
        /// This function returns the database handle
        /// </summary>
        /// <returns></returns>
        public OdbcConnection Handle
        {
            get
            {
                // Null before Open. Every caller receives the same connection object, so closing
                // it through Handle also closes it for this instance.
                return m_connection;
            }

        }
    }
}
