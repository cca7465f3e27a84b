using System;
using System.Data.Odbc;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using TelbeLia.Objects;

#pragma warning disable 168

namespace TelbeLia.Database
{
	/// <summary>
	/// The class <code>DBTable</code> provides the parent class of most of the database classes. The DBTable class
	/// represents the base class for accessing a specific database table. It defines common database access methods
	/// as well as protected members for managing a connection to the database. Its subclasses are supposed
	/// to provide higher level database access methods that work with a specific RenroTia database table.
	/// </summary>
	public class DBTable
	{
		/// <summary>
		/// An open <code>OdbcConnection</code>.
		/// </summary>
		protected 	OdbcConnection 	m_connection;

		/// <summary>
		/// General constructor. 
		/// </summary>
		/// <param name="con">An open <code>OdbcConnection</code>.</param>
		public DBTable(OdbcConnection con)
		{
			m_connection=con;
		}

		/// <summary>
		/// Clear all of the search symbols from the string to guaranty safe transfer between Viritual and main databases.
		/// </summary>
		/// <param name="path">String with not yet protected search words.</param>
		/// <returns>String with all of the search characters protected.</returns>
		protected string ProtectWordForDB(string path)
		{
			//handle null pathes
			if(path==null)
				return String.Empty;

			string protect=String.Empty;

			//loop all the characters in a name
			for(int i=0; i<path.Length; i++)
			{
				//search for special characters that must be protected
				if(DBDatabase.MY_SQL_DRIVER)
				{
					if(path[i]=='\\' || path[i]=='\'' || path[i]=='\n' || path[i]=='\r')
					{
						protect+='\\';
						protect+=path[i].ToString();
					}
					else if(path[i]==(char)0)
                        protect+="\\0";
					else
						protect+=path[i].ToString();
				}
				else
				{
					if(path[i]=='\'')
					{
						protect+='\'';
						protect+=path[i].ToString();
					}
					else
						protect+=path[i].ToString();
				}
			}

			return protect;
		}

		/// <summary>
		/// Safely applies the specified method. The method must return the Boolean value.
		/// This method waits for up to 5 * 100 milliseconds and should be used in most cases when applying
		/// Boolean methods. This method also assumes that False value means failure, and silently retries the operation
		/// until timed out.
		/// </summary>
		/// <param name="type">Type of the delegate: <code>Delegate(OdbcConnection, bool)</code>.</param>
		/// <param name="methodName">Name of the method to use, must be protected.</param>
		/// <returns>Coerced value of the Boolean type. Throws <code>NullReferenceException</code> if execution fails.</returns>
		/// <param name="args">List of the input arguments to be passed to the specified insert/update method.</param>
		protected bool SafeInvokeBoolCommand(Type type, string methodName, params object [] args)
		{
			//When result is false, retry
			return SafeInvokeBoolCommand(type, methodName, args, true);
		}

		/// <summary>
		/// Safely applies the specified method. The method must return the Boolean value.
		/// This method waits for up to 5 * 100 milliseconds and should be used in most cases when applying
		/// Boolean methods.
		/// </summary>
		/// <param name="type">Type of the delegate: <code>Delegate(OdbcConnection, bool)</code>.</param>
		/// <param name="methodName">Name of the method to use, must be protected.</param>
		/// <param name="args">List of the input arguments to be passed to the specified insert/update method.</param>
		/// <param name="checkBoolValue">Allow to check Boolean result if there is no exception.</param>
		/// <returns>Coerced value of the Boolean type. Throws <code>NullReferenceException</code> if execution fails.</returns>
		protected bool SafeInvokeBoolCommand(Type type, string methodName, object [] args, bool checkBoolValue)
		{
			object result = SafeInvokeCommand(type, methodName, args, true, checkBoolValue);
			if(result == null) return false;
			return(bool)result;
		}

		/// <summary>
		/// Safely applies the specified method. The method must return the long value.
		/// This method waits for up to 5 * 100 milliseconds and should be used in most cases when applying
		/// long methods.
		/// </summary>
		/// <param name="type">Type of the delegate: <code>Delegate(OdbcConnection, [object])</code>.</param>
		/// <param name="methodName">Name of the method to use, must be protected.</param>
		/// <param name="args">List of the input arguments to be passed to the specified method.</param>
		/// <remarks>Coerced value of the 'long' type. Throws <code>NullReferenceException</code> if execution fails. Do not use
		/// the single long parameter to this method if you want to use the single long parameter in the method itself as input.</remarks>
		protected long SafeInvokeLongCommand(Type type, string methodName, params object [] args)
		{
			object result = SafeInvokeCommand(type, methodName, args);
			if(result == null) return Int64.MinValue;
			return(long)result;
		}

		/// <summary>
		/// Safely applies the specified method. The method must return the void value.
		/// This method waits for up to 5 * 100 milliseconds and should be used in most cases when applying
		/// Boolean methods.
		/// </summary>
		/// <param name="type">Type of the delegate: <code>Delegate(OdbcConnection void)</code>.</param>
		/// <param name="methodName">Name of the method to use, must be protected.</param>
		/// <param name="args">List of the input arguments to be passed to the specified method.</param>
		/// <remarks>Method returns void and has the form DeleteObject(long id). No errors are returned. Silent retries are enough to
		/// garantee reasonable success rate.</remarks>
		protected void SafeInvokeVoidCommand(Type type, string methodName, object [] args)
		{
			SafeInvokeCommand(type, methodName, args, false);
		}

		/// <summary>
		/// Invoke specified method for the defined type. Silently retry the method up to 5 times with 
		/// 100 ms (milliseconds) pauses in between.
		/// </summary>
		/// <param name="type">The exact type of the delegate to be used - determines the return type, input params type etc.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="args">Actual input arguments to pass to the method.</param>
		/// <returns>Object member returned by the method.</returns>
		protected object SafeInvokeCommand(Type type, string methodName, object [] args)
		{
			return SafeInvokeCommand(type, methodName, args, true, true);
		}

		/// <summary>
		/// Safely invoke a method using basic Type info.
		/// Silently retry the method up to 5 times with 100 ms (milliseconds) pauses in between.
		/// </summary>
		/// <param name="type">The exact type of the delegate to be used - determines the return type, input params type etc.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="args">Actual input arguments to pass to the method.</param>
		/// <param name="checkNullResult">Should we check for the empty results?</param>
		/// <returns>Object returned by the method.</returns>
		protected object SafeInvokeCommand(Type type, string methodName, object [] args, bool checkNullResult)
		{
			return SafeInvokeCommand(type, methodName, args, checkNullResult, true);
		}

		/// <summary>
		/// Safely invoke a method using basic Type info.
		/// Silently retry the method up to 5 times with 100 ms (milliseconds) pauses in between.
		/// </summary>
		/// <param name="type">The exact type of the delegate to be used - determines the return type, input params type etc.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="args">Actual input arguments to pass to the method.</param>
		/// <param name="checkNullResult">Should we check for the empty results?</param>
		/// <param name="checkBoolValue">Should we retry the method when the Boolean result is false?</param>
		/// <returns>Object returned by the method.</returns>
		protected object SafeInvokeCommand(Type type, string methodName, object [] args, 
			bool checkNullResult, bool checkBoolValue)
		{
			//create method
			//handle for unspecified errors
			Delegate command = null;
			try
			{
				command = Delegate.CreateDelegate(type, this, methodName);
			}
			catch(Exception x)
			{
				string errorMessage = x.Message;
				return null;
			} // try-catch

			//sanity check
			if(command == null) return null;
		
			//perform the actuall call
			return SafeInvokeCommand(command, args, checkNullResult, checkBoolValue);
		}

		/// <summary>
		/// A specific method instance to invoke. Silently retry the method up to 5 times with 100 ms (milliseconds)
		/// pauses in between.
		/// </summary>
		/// <param name="command">The exact method to be executed. May be either member or static methods on any
		/// object or type.</param>
		/// <param name="args">Actual input arguments to pass to the method.</param>
		/// <param name="checkNullResult">Should we check for the empty results?</param>
		/// <param name="checkBoolValue">Should we retry the method when the Boolean result is false?</param>
		/// <returns>Object returned by the method.</returns>
		protected object SafeInvokeCommand(Delegate command, object [] args, 
			bool checkNullResult, bool checkBoolValue)
		{
			return SafeInvokeCommand(command, args, 5, 100, checkNullResult, checkBoolValue);
		}

		/// <summary>
		/// A specific method instance to invoke. Configurable with refresh pauses and retry times.
		/// </summary>
		/// <param name="command">The exact method to be executed. May be either member or static methods on any
		/// object or type.</param>
		/// <param name="args">Actual input arguments to pass to the method.</param>
		/// <param name="retries">How many times should we retry the method?</param>
		/// <param name="refreshTime">Wait how much time between retries?</param>
		/// <param name="checkNullResult">Should we check for the empty results?</param>
		/// <param name="checkBoolValue">Should we retry the method when the Boolean result is false?</param>
		/// <returns>Object returned by the method.</returns>
		protected object SafeInvokeCommand(Delegate command, object [] args, 
			int retries, int refreshTime, bool checkNullResult, bool checkBoolValue)
		{
			//create initial value
			object result = true;

			//retry command
			//there is no need to check for errors if checkNullResult is set
			while(retries > 0)
			{
				//check for errors?
				bool successful = false;
				try
				{
					//call the "command" using specified arguments
					result = command.DynamicInvoke(args);

					//do we need to check null result?
					if(result != null)
					{
						//there is null, see if we should check for "false" result of the bool result
						if(result is bool)
						{
							if((bool)result)
								successful = true;
							else if(!checkBoolValue)
								successful = true;
						}
						else
						{
							//non-bool ype, just finalize it
							successful = true;
						}
					}
					else if(!checkNullResult)
					{
						successful = true;
					}
				}
				catch(Exception x)
				{
					string errorMessage = x.Message;
					successful = false;
					result = null;
				} // try-catch

				//exit the loop if successful
				if(successful)
					break;

				//set refresh interval to qurey database with
				Thread.Sleep(refreshTime);

				//decrement watch accumulator
				retries = retries - 1;
			} // while

			return result;
		}

		/// <summary>
		/// Convert a Short (database backed representation) to Boolean representation.
		/// </summary>
		/// <param name="num">A number must be either 0 or not zero</param>
		/// <returns>The corresponding Boolean value True or False.</returns>
		protected bool ShortToBool(short num)
		{
			if(num == 0) return false;
			else return true;
		}

		/// <summary>
		/// Convert Boolean to database backed Short value.
		/// </summary>
		/// <param name="value">Boolean variable to convert to short.</param>
		/// <returns>The number 0 (zero) when 'false' is supplied, or number 1 when 'true' is supplied.</returns>
		protected short BoolToShort(bool value)
		{
			if(!value)return 0;
			else return 1;
		}


		/// <summary>
		/// This method checks if the object is linked to another object
		/// </summary>
		/// <param name="sqlString">Count query that returns the number of links</param>
		/// <returns>True if at least one link exists</returns>
		public bool LinkedToObject(string sqlString)
		{
			return SafeInvokeBoolCommand(typeof(Bool_S), "InternalLinkedToObject", new object [] {sqlString}, false);
		}
		/// <summary>
		/// <code>SafeInvokable</code> version of the <code>LinkedToObject</code> method.
		/// </summary>
		/// <param name="sqlString">Look <code>LinkedToObject</code> for details.</param>
		/// <returns>Look <code>LinkedToObject</code> for details.</returns>
		private bool InternalLinkedToObject(string sqlString)
		{
			OdbcCommand command = new OdbcCommand(sqlString, m_connection);
			command.CommandText = sqlString;
			try
			{
				int match=(int)command.ExecuteScalar();
				return match>0?true:false;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}
			
		}

		/// <summary>
		/// The method executes the CommandText of the OdbcCommand object and returns True on success.
		/// </summary>
		/// <param name="sqlString">SQL command to execute</param>
		/// <returns>True on successful execution.</returns>
		public bool RunCommand(string sqlString)
		{
			return SafeInvokeBoolCommand(typeof(Bool_S), "InternalRunCommand", new object [] {sqlString});
		}
		/// <summary>
		/// <code>SafeInvokable</code> version of the <code>RunCommand</code> method.
		/// </summary>
		/// <param name="sqlString">Look <code>RunCommand</code> for details.</param>
		/// <returns>Look <code>RunCommand</code> for details.</returns>
		private bool InternalRunCommand(string sqlString)
		{
			OdbcCommand command = new OdbcCommand(sqlString, m_connection);
			command.CommandText = sqlString;
			try
			{
				command.ExecuteScalar();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}
			return true;
		}


		/// <summary>
		/// The method executes the CommandText of the OdbcCommand object and returns True on successful execution 
		/// and if just one row has been affected.
		/// </summary>
		/// <param name="sqlString">SQL command to execute</param>
		/// <returns>True if exactly one row has been affected.</returns>
		public bool RunCommandSingleRow(string sqlString)
		{
			return SafeInvokeBoolCommand(typeof(Bool_S), "InternalRunCommandSingleRow", new object [] {sqlString});
		}

		/// <summary>
		/// Specialized version of the <code>RunCommandSingleRow</code> method. See the <code>SafeInvokable</code>
		/// methods for more info.
		/// </summary>
		/// <param name="sqlString">SQL command to execute</param>
		/// <returns>True if exactly one row has been affected.</returns>
		public bool InternalRunCommandSingleRow(string sqlString)
		{
			bool bSuccess=false;
			OdbcCommand command = new OdbcCommand(sqlString, m_connection);
			try
			{
				//ExecuteNonQuery executes a SQL statement against the connection and returns the number of rows affected.
				//This methos should be primarily used with the SQL Insert statement
				bSuccess = (command.ExecuteNonQuery() == 1);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				bSuccess=false;
			}
			return bSuccess;

		}

		/// <summary>
		/// This method reads the ID of the object by specifying its name
		/// </summary>
		/// <param name="nameValue">Name of the object whose ID needs to be determined</param>
		/// <param name="nameColName">Name of the name column</param>
		/// <param name="idColName">Name of the ID column</param>
		/// <param name="tableName">Name of the table</param>
		/// <returns>ID of the object on success</returns>
		public long ReadIdFromName(string tableName, string nameColName, string idColName, string nameValue)
		{
			long id=0;

			//protect the string for search
			string name=ProtectWordForDB(nameValue);
			string sqlString="";
			//build a command
			sqlString=String.Format("select {0} from {1} where {2} = N'{3}'", idColName,
				tableName, nameColName, name);

			//run a reader
			id=ReadSingleValueLong(sqlString);

			return id;
		}

		/// <summary>
		/// Calls a function that has single result and returns it
		/// </summary>
		/// <param name="sql">SqlCommand used to return the value</param>
		/// <returns>The value read, zero on failure</returns>
		public long ReadSingleValueLong(string sql)
		{
			long result=-1;
			bool bRetry=false;
			for(int tries=0; tries<5; tries++)
			{
				try
				{
					OdbcCommand command = new OdbcCommand(sql, m_connection);
					result=Convert.ToInt64(command.ExecuteScalar());
					bRetry=true;
				}
				catch(Exception e)
				{
					Console.WriteLine(e.Message);
					result=0;
					bRetry=false;
				}
				if(bRetry)
				{
					break;
				}
				Thread.Sleep(100);
			}
			return result;
		}
		/// <summary>
		/// Calls a function that has single result and returns it
		/// </summary>
		/// <param name="sql">SqlCommand used to return the value</param>
		/// <returns>The value read, empty string on failure</returns>
		public string ReadSingleValueStr(string sql)
		{
			string result="";
			bool bRetry=false;
			for(int tries=0; tries<5; tries++)
			{
				try
				{
					OdbcCommand command = new OdbcCommand(sql, m_connection);
					result=Convert.ToString(command.ExecuteScalar());
					bRetry=true;
				}
				catch(Exception e)
				{
					Console.WriteLine(e.Message);
					result="";
					bRetry=false;
				}
				if(bRetry)
				{
					break;
				}
				Thread.Sleep(100);
			}
			return result;
		}

		/// <summary>
		/// This method determines if an entry whose ID is specified exists in the table.
		/// </summary>
		/// <param name="tableName">Name of the table in which the object's existence needs to be determined</param>
		/// <param name="idColName">Name of the column where the object's ID is located</param>
		/// <param name="id">ID of the object</param>
		/// <returns>True if the object exists, False otherwise</returns>
		public bool ObjectExists(string tableName, string idColName, long id)
		{
			bool	bTemplate		= false;
			string	sqlString		= "";
			
			sqlString = String.Format("select {0} from {1} where {2} = {3}", 
								idColName,
								tableName,
								idColName,
								id);
			OdbcCommand myCommand = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader = null;

			//try to read several times
			for(int tries=0; tries<5; tries++)
			{
				try
				{
					myReader = myCommand.ExecuteReader();
				}
				catch(Exception ex)
				{
					string error=ex.Message;

					//set refresh interval to qurey database with
					Thread.Sleep(100);

					//try again
					continue;
				}
				
				//success means exit
				break;
			} // for tries

			//no reader could be obtained
			if(myReader == null)
				return false;

			//attempt to read
			try
			{
				if (myReader.Read())
					bTemplate = true;
			}
			finally
			{
				myReader.Close();
			} // try-finally

			return bTemplate;
		}

		//a set of delegates used to reuse the same code
		protected delegate bool Bool_CCD(CommonConfigData ccd);
		protected delegate bool Bool_CoD(ContactData cd);
		protected delegate bool Bool_L_AOD(long l, AlbumOrderData aod);
		protected delegate bool Bool_L_B(long l, bool b);
		protected delegate bool Bool_L_L_L_S(long l, long l2, long l3, string s);
		protected delegate bool Bool_L_S_S(long l, string s, string s2);
		protected delegate bool Bool_S(string s);
		
		protected delegate long Long_();
		
		protected delegate void Void_AL_CPT(ArrayList al, CustomerPermitType cpt);
		protected delegate void Void_L(long l);
		protected delegate void Void_NIDL(NameIDList nidl);
	}
}
