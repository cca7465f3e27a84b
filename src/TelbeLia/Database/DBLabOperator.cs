/*
 * Reads and writes Lab_Operator rows over the inherited ODBC connection. Each row is mapped into
 * LabOperatorData through ReadOperatorData. SQL is built with string.Format, and text values go
 * through ProtectWordForDB and are wrapped as N'' literals. Most public methods catch exceptions,
 * write them to the console, and report failure as false instead of throwing.
 */
using System;
using System.Collections;
using System.Data.Odbc;

using TelbeLia.Objects;

namespace TelbeLia.Database
{
    /// <summary>
    /// Summary description for DBLabOperator.
    /// </summary>
    public class DBLabOperator : DBTable
    {
        public DBLabOperator(OdbcConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Appends rows in descending Login_Name order to the caller's list. After each Add a new
        /// LabOperatorData is created for the next row. On an error it returns false, and any rows
        /// already added stay in the list.
        /// </summary>
        public bool ReadOperators(ArrayList operators)
        {
            try
            {
                string cmd = string.Format("select * from Lab_Operator order by Login_Name desc");
                OdbcCommand command = new OdbcCommand(cmd, m_connection);
                OdbcDataReader myReader = command.ExecuteReader();
                LabOperatorData operatorData = new LabOperatorData();
                while (ReadOperatorData(operatorData, myReader))
                {
                    operators.Add(operatorData);
                    operatorData = new LabOperatorData();
                }
                myReader.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses operatorData.ID as the key and fills that same object. Returns false when no row
        /// matches or when reading fails.
        /// </summary>
        public bool ReadOperator(LabOperatorData operatorData)
        {
            try
            {
                string cmd = string.Format("select * from Lab_Operator where Operator_Id = {0}", operatorData.ID);
                OdbcCommand command = new OdbcCommand(cmd, m_connection);
                OdbcDataReader myReader = command.ExecuteReader();
                if (!ReadOperatorData(operatorData, myReader))
                {
                    myReader.Close();
                    return false;
                }
                myReader.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when at least one row matches both the login name and the password as stored; the
        /// database does the comparison. Any error yields false.
        /// </summary>
        public bool CheckOperatorPwd(string loginName, string password)
        {
            bool ret = false;
            try
            {
                string cmd = string.Format("select * from Lab_Operator where Login_Name = N'{0}' and Password = N'{1}'", ProtectWordForDB(loginName), ProtectWordForDB(password));
                OdbcCommand command = new OdbcCommand(cmd, m_connection);
                OdbcDataReader myReader = command.ExecuteReader();

                ret = myReader.Read();
                myReader.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Looks up Operator_Id by Login_Name through the inherited ReadIdFromName helper.
        /// </summary>
        public long ReadOperatorID(string loginName)
        {
            return ReadIdFromName("Lab_Operator", "Login_Name", "Operator_Id", loginName);
        }

        /// <summary>
        /// Only when exactly one row was inserted is the new ID read back by login name. Success
        /// requires that ID to be nonzero, so an insert whose row cannot be found again still
        /// returns false.
        /// </summary>
        public bool NewOperator(LabOperatorData operatorData)
        {
            bool ret = false;
            string cmd = string.Format("insert into Lab_Operator (Display_Name, Login_Name, Password, Permission_Type) values (N'{0}', N'{1}', N'{2}', {3})", ProtectWordForDB(operatorData.DisplayName), ProtectWordForDB(operatorData.LoginName), ProtectWordForDB(operatorData.Password), (int)operatorData.Permission);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);

            try
            {
                if (command.ExecuteNonQuery() == 1)
                {
                    operatorData.ID = ReadOperatorID(operatorData.LoginName);
                    ret = (operatorData.ID != 0);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// True only when exactly one row with this Operator_Id changed. An unknown or zero ID
        /// affects no rows and gives false.
        /// </summary>
        public bool UpdateOperator(LabOperatorData operatorData)
        {
            bool ret = false;
            string cmd = string.Format("update Lab_Operator set Display_Name=N'{0}', Login_Name=N'{1}', Password=N'{2}', Permission_Type={3} where Operator_Id={4}", ProtectWordForDB(operatorData.DisplayName), ProtectWordForDB(operatorData.LoginName), ProtectWordForDB(operatorData.Password), (int)operatorData.Permission, operatorData.ID);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);

            try
            {
                if (command.ExecuteNonQuery() == 1)
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Returns nothing; whether the delete succeeded is left to RunCommand.
        /// </summary>
        public void RemoveOperator(long operatorId)
        {
            string cmd ="DELETE FROM Lab_Operator WHERE Operator_Id = {0} ";
            cmd = string.Format(cmd, operatorId);
            RunCommand(cmd);
        }

        /// <summary>
        /// Advances the reader by one row and copies its columns into operatorData. It returns
        /// false when no rows remain, which is why callers loop on it. A missing column or a null
        /// in a string column is logged and rethrown, so the caller's catch decides the outcome.
        /// </summary>
        protected bool ReadOperatorData(LabOperatorData operatorData, OdbcDataReader myReader)
        {
            try
            {
                if (myReader.Read())
                {
                    operatorData.ID = myReader.GetInt32(myReader.GetOrdinal("Operator_Id"));
                    operatorData.DisplayName = myReader.GetString(myReader.GetOrdinal("Display_Name"));
                    operatorData.LoginName = myReader.GetString(myReader.GetOrdinal("Login_Name"));
                    operatorData.Password = myReader.GetString(myReader.GetOrdinal("Password"));
                    // The stored integer is cast straight to the enum, so a value with no named
                    // member is kept as-is.
                    operatorData.Permission = (LabOperatorData.PermissionTypes)myReader.GetInt32(myReader.GetOrdinal("Permission_Type"));
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }

            return true;
        }
  
    }
}
