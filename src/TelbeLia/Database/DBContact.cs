/*
 * Stores and reads rows of the contact table over an ODBC connection, along with the
 * Contact_Permit and Contact_Group tables. Public customer and photo-lab methods set a contact
 * type and then call a few shared routines. NewContact inserts a row holding only the number and
 * type, finds the new id by number, and then runs UpdateContact to write every other column. Reads
 * go through ReadBaseContact or ReadBaseContacts, which fill a ContactData from a row via
 * ReadContactData; ReadContacts then copies each result into a CustomerData or PhotoLabData.
 * Several methods reach their private Internal counterparts only by passing a delegate type, the
 * method name as a string and an argument array to SafeInvokeVoidCommand or SafeInvokeBoolCommand.
 * Dynamic and shipped customers keep their real number in PersonID, while a generated unique
 * number occupies Contact_Number.
 */
using System;
using System.Threading;
using System.Collections;
using System.Diagnostics;
using System.Data.Odbc;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	public class DBContact : DBTable
	{

		public DBContact(OdbcConnection MyConnection) : base(MyConnection)
		{
		}
		#region Customer
		public bool CustomerExists(string number)
		{
			// ReadCustomerId returning 0 is treated as "no such contact"; any other id means the
			// number is present.
			return ((ReadCustomerId(number) == 0)? false:true);
		}
		public long ReadCustomerId(string number)
		{
			// No contact type is passed to the lookup, so a row of any type with this number can
			// match.
			return ReadIdFromName("contact", "contact_number", "contact_id", number);;
		}
		public bool NewCustomer(CustomerData customer)
		{
			// The type is forced before the insert, so whatever Type the caller set is
			// overwritten.
			customer.Type = ContactData.ContactTypes.Customer;
			return NewContact(customer);
		}
		/// <summary>
		/// Moves the caller's number into PersonID and replaces Number with a generated one,
		/// retrying until no contact row has it. The caller's object keeps the generated number
		/// and, once NewContact succeeds, the new ID. An error inside IsUniqueNewCustomerNumber is
		/// rethrown out of this method.
		/// </summary>
		private bool NewTemporaryCustomer(CustomerData customer, ContactData.ContactTypes contactTypes)
		{
			customer.Type = contactTypes;
			customer.PersonID = customer.Number;

			string tempCustomerNumber;
			do
			{
				// TickCount counts milliseconds since system start. A value of 123456789 gives the
				// number "123456789", and a repeat within the same tick just loops until the
				// counter moves on. After about 24.9 days of uptime the counter wraps to negative
				// values, so the text can start with a minus sign.
				tempCustomerNumber = string.Format("{0}", Environment.TickCount);
				customer.Number = tempCustomerNumber;
			}
			while(!IsUniqueNewCustomerNumber(tempCustomerNumber));

			return NewContact(customer);
		}
		/// <summary>
		/// Reverses what NewTemporaryCustomer stored: the real number kept in PersonID goes back
		/// into Number, and PersonID is cleared. If PersonID is empty and the contact has a group
		/// above 0, Number is taken from the first Customer-type contact in that group, in
		/// First_Name order. If the read fails, the returned object has only ID set.
		/// </summary>
		private CustomerData ReadTemporaryCustomer(long customerId)
		{
			CustomerData customer = new CustomerData();
			customer.ID = customerId;
			if(ReadCustomer(customer))
			{
				// The assignment copies PersonID into Number before the test, so an empty PersonID
				// also leaves Number empty unless the group search finds one.
				if(string.IsNullOrEmpty(customer.Number = customer.PersonID))
				{
					if(customer.GroupId > 0)
					{
						ArrayList sameGroupCustomers = new ArrayList();
						ReadCustomers(sameGroupCustomers);

						foreach(CustomerData tempCustomer in sameGroupCustomers)
						{
							if(customer.GroupId == tempCustomer.GroupId)
							{
								customer.Number = tempCustomer.Number;
								break;
							}
						}
					}
				}
				// Emptied on every successful read, because its value now sits in Number.
				customer.PersonID = string.Empty;
			}
			return customer;
		}
		public bool NewDynamicCustomer(CustomerData customer)
		{
			return NewTemporaryCustomer(customer, ContactData.ContactTypes.Dynamic);
		}
		public CustomerData ReadDynamicCustomer(long customerId)
		{
			return ReadTemporaryCustomer(customerId);
		}
		public bool NewShippedCustomer(CustomerData customer)
		{
			return NewTemporaryCustomer(customer, ContactData.ContactTypes.Shipped);
		}
		/// <summary>
		/// Neither reader checks Type, so dynamic and shipped ids are read identically, and any
		/// contact id is accepted.
		/// </summary>
		public CustomerData ReadShippedCustomer(long customerId)
		{
			return ReadTemporaryCustomer(customerId);
		}
		public bool UpdateCustomer(CustomerData customer)
		{
			return UpdateContact(customer);
		}
		public void RemoveCustomer(long customerID)
		{
			RemoveContact(customerID);
		}
		public void ReadCustomers(ArrayList list)
		{
			ReadContacts(list, ContactData.ContactTypes.Customer);
		}
		/// <summary>
		/// Succeeds only when exactly one PhotoLab contact exists. Zero or several leave contact
		/// untouched and return false.
		/// </summary>
		public bool ReadPhotoLab(PhotoLabData contact)
		{
			ArrayList textContacts = new ArrayList();
			ReadContacts(textContacts, ContactData.ContactTypes.PhotoLab);

			if(textContacts.Count == 1)
			{
				// The cast holds because ReadContacts builds a PhotoLabData for every
				// PhotoLab-type row.
				contact.Copy((PhotoLabData)textContacts[0]);
				return true;
			}
			else
				return false;
		}
		public bool ReadCustomer(CustomerData customer)
		{
			return ReadBaseContact(customer);
		}
		/// <summary>
		/// Inserts when ReadPhotoLab finds no single photo lab, otherwise updates the row with
		/// photoLab.ID. Unlike NewCustomer, the inserted Type is whatever the caller set.
		/// </summary>
		public bool UpdatePhotoLab(PhotoLabData photoLab)
		{
			PhotoLabData checkData = new PhotoLabData();
			if(ReadPhotoLab(checkData) == false)
				return NewContact(photoLab);
			else
				return UpdateContact(photoLab);
		}
		#endregion

		#region PhotoLab
		public void UpdateContactPermit(long id, CustomerPermitType permission, bool permitted)
		{
			// true adds a permit row and false deletes it. The result of the insert is not passed
			// back.
			if(permitted)
				InsertContactPermit(id, permission);
			else
				RemoveContactPermit(id, permission);
		}
		public bool InsertContactPermit(long id, CustomerPermitType permission)
		{
			// The permission is stored as its integer enum value.
			string sqlCMD = string.Format("insert into Contact_Permit (Contact_Id, Permission_Type) values ({0}, {1})", id, (int)permission);
			if(RunCommandSingleRow(sqlCMD))
				return true;
			return false;
		}

		public void RemoveContactPermit(long id, CustomerPermitType permission)
		{
			string s = "";
			s = string.Format("DELETE FROM Contact_Permit WHERE Contact_Id = {0} and Permission_Type = {1}", id, (int)permission);
				RunCommand(s);
		}

		public bool IsContactPermitted(long id, CustomerPermitType permission)
		{
			string sqlCMD = string.Format("select Contact_Id from Contact_Permit where Contact_Id = {0} and Permission_Type = {1}", id, (int)permission);

			// Returns true only when the value read back equals id itself.
			long readId = ReadSingleValueLong(sqlCMD);
			bool returnVal = (readId == id);

			return returnVal;
		}

		public void ReadPermittedContacts(ArrayList contactIds, CustomerPermitType permission)
		{
			// InternalReadPermittedContacts is reached only through this call by name, so renaming
			// it or changing its parameters must be matched here and in Void_AL_CPT.
			SafeInvokeVoidCommand(
				typeof(Void_AL_CPT), 				// delegate type
				"InternalReadPermittedContacts",	// method
				new object[] { contactIds, permission });
		}
		private void InternalReadPermittedContacts(ArrayList contactIds, CustomerPermitType permission)
		{
			OdbcDataReader myReader = null;
			try
			{
				// The join keeps only permits whose contact has contact_type 1, and results come
				// back in ascending id order.
				string sqlCommand = string.Format("select contact_permit.contact_id from contact_permit inner join contact " +
					"on contact_permit.contact_id=contact.contact_id where contact_permit.permission_type={0} and " +
					"contact.contact_type={1} order by contact_permit.contact_id", (long)permission, 1);
				OdbcCommand myCommand = new OdbcCommand(sqlCommand, m_connection);
				myReader = myCommand.ExecuteReader();

				while(myReader.Read())
				{
					long contactId = myReader.GetInt32(myReader.GetOrdinal("contact_id"));
					// Ids are added as boxed long values, so readers of contactIds must unbox them
					// as long.
					contactIds.Add(contactId);
				}
			}
			catch(Exception e)
			{
				// Errors are only written to debug output, so the list keeps whatever rows were
				// added before the failure.
				Debug.WriteLine(e.Message);
			}
			finally
			{
				if(myReader != null)
					myReader.Close();
			}
		}
		#endregion

		#region contactGroup
		public void ReadContactGroups(NameIDList groups)
		{
			SafeInvokeVoidCommand(
				typeof(Void_NIDL), 		// delegate type
				"InternalReadContactGroups",	// method
				new object[] { groups });
		}
		/// <summary>
		/// Appends every Contact_Group row as an id and name pair. Exceptions are not caught here;
		/// the finally block only closes the reader.
		/// </summary>
		private void InternalReadContactGroups(NameIDList groups)
		{
			string sqlCommand = string.Format("select * from contact_Group");
			OdbcCommand myCommand = new OdbcCommand(sqlCommand, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();
			try
			{
				while(myReader.Read())
				{
					long id = myReader.GetInt32(myReader.GetOrdinal("Group_Id"));
					string fName = myReader.GetString(myReader.GetOrdinal("Name"));
					groups.AddItem(id, fName);
				}
			}
			finally
			{
				myReader.Close();
			}
		}
		/// <summary>
		/// Returns 0 if the insert does not succeed; otherwise it returns the id found by looking
		/// the name up again.
		/// </summary>
		public long InsertContactGroup(string name)
		{
			string sqlCMD = string.Format("insert into Contact_Group (Name) values (N'{0}')", ProtectWordForDB(name));
			if(!RunCommandSingleRow(sqlCMD))
				return 0;

			return ReadContactGroupId(name);
		}
		public bool UpdateContactGroup(long id, string name)
		{
			string sqlCMD = string.Format("update Contact_Group set Name = N'{0}' where Group_Id = {1}",
				ProtectWordForDB(name), id);
			if(!RunCommandSingleRow(sqlCMD))
				return false;

			return true;
		}
		public long ReadContactGroupId(string name)
		{
			return ReadIdFromName("Contact_Group", "Name", "Group_Id", name);
		}

		/// <summary>
		/// Deletes the group, then sets Group_Id to 0 on each contact that used it. This keeps 0
		/// meaning "no group", which ReadTemporaryCustomer relies on with its GroupId &gt; 0 test.
		/// </summary>
		public void RemoveContactGroup(long id)
		{
			string s = "";
			s = string.Format("DELETE FROM Contact_Group WHERE Group_Id = {0}", id);
			RunCommand(s);

			s = string.Format("update Contact set Group_Id = 0 where Group_Id = {0}", id);
			RunCommand(s);
		}
		#endregion

		// base contact
		public bool LinkedToOrder(long contactID)
		{
			// Counts customer_order rows whose customer_id is this contact; LinkedToObject turns
			// that count into the answer.
			string sqlCMD = string.Format("select count(*) from customer_order where customer_id = {0}", contactID);
			return LinkedToObject(sqlCMD);
		}

		// contact
		protected bool ReadContact(ref ContactData contact)
		{
			// Reads into a fresh ContactData, then replaces the caller's reference with a
			// CustomerData or PhotoLabData matching the stored type. For any other type, the
			// caller's own object receives the copy. Returns false, with the reference unchanged,
			// when no row is found.
			ContactData base_contact = new ContactData();
			base_contact.ID = contact.ID;
			if (false == ReadBaseContact(base_contact))
				return false;

			if (base_contact.Type == ContactData.ContactTypes.Customer)
				contact = new CustomerData();
			else if (base_contact.Type == ContactData.ContactTypes.PhotoLab)
				contact = new PhotoLabData();

			contact.Copy(base_contact);
			return true;
		}
	

		// base_contact
		protected bool ReadBaseContact(ContactData contact)
		{
			// expected is false only for ID 0 and goes to SafeInvokeBoolCommand as a fourth
			// argument; UpdateContact and NewContact use the three-argument form.
			bool expected = (contact.ID != 0);
			return SafeInvokeBoolCommand(
				typeof(Bool_CoD), 			// delegate type
				"InternalReadBaseContact", 	// method
				new object[] { contact },
                expected);
		}

		private bool InternalReadBaseContact(ContactData contact)
		{
			string sqlCommand = "";
			sqlCommand = string.Format("select * from contact where contact_id = {0}", Convert.ToString(contact.ID));
			OdbcCommand myCommand = new OdbcCommand(sqlCommand, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();
			try
			{
				// Only the first matching row is used; false is returned when none matches.
				if(myReader.Read())
				{
					ReadContactData(myReader, contact);
					return true;
				}
			}
			finally
			{
				myReader.Close();
			}
			return false;
		}

		/// <summary>
		/// Tries ExecuteReader up to five times, 100 ms apart, so the method either reads the rows
		/// or ends by throwing. Rows come back ordered by First_Name.
		/// </summary>
		protected void ReadBaseContacts(ArrayList list, ContactData.ContactTypes type)
		{
			string sqlCommand = string.Format("select * from contact where contact_type = {0} order by First_Name", (long)type);
			OdbcCommand myCommand = new OdbcCommand(sqlCommand, m_connection);
			OdbcDataReader myReader = null;

			int _iterRead = 0;
			while (_iterRead < 5) // 5 time retry
			{
				try
				{
					myReader = myCommand.ExecuteReader();
				}
				catch (Exception e)
				{
					string exceptionMessage = e.Message;
					myReader = null;
					// On the fifth attempt (_iterRead 4) the exception is rethrown instead of
					// sleeping again.
					if (_iterRead >= 4)
						throw;
				}

				if (myReader != null)
				{
					break;
				}
				Thread.Sleep(100);

				++_iterRead;
			}

			if(myReader == null)
			{
				return;
				
			}
			try
			{
				while(myReader.Read())
				{
					ContactData contact = new ContactData();
					ReadContactData(myReader, contact);
					list.Add(contact);
				}
			}
			finally
			{
				myReader.Close();
			}

		}
		/// <summary>
		/// Each row becomes a PhotoLabData if its type is PhotoLab, otherwise a CustomerData.
		/// Dynamic, Shipped and any other type therefore come back as CustomerData.
		/// </summary>
		public void ReadContacts(ArrayList list, ContactData.ContactTypes type)
		{
			ArrayList baseContacts = new ArrayList();
			ReadBaseContacts(baseContacts, type);
			for(int i = 0; i < baseContacts.Count; i++)
			{
				ContactData baseContact = (ContactData)baseContacts[i];
				ContactData contact = null;
				if(baseContact.Type == ContactData.ContactTypes.PhotoLab)
					contact = new PhotoLabData();
				else
					contact = new CustomerData();
				contact.Copy(baseContact);

				list.Add(contact);
			}
		}
		/// <summary>
		/// Column names must match the contact table. Every column is read with a typed getter, so
		/// a NULL in any of them makes the reader throw. Has_FTP is stored as a short and mapped
		/// through ShortToBool.
		/// </summary>
		protected void ReadContactData(OdbcDataReader reader, ContactData contact)
		{
			contact.ID = reader.GetInt32(reader.GetOrdinal("Contact_Id"));
			contact.Type = (ContactData.ContactTypes)reader.GetInt32(reader.GetOrdinal("Contact_Type"));
			contact.Number = reader.GetString(reader.GetOrdinal("Contact_Number"));
			contact.PersonID = reader.GetString(reader.GetOrdinal("Person_Id"));
			contact.GroupId = reader.GetInt32(reader.GetOrdinal("Group_Id"));
			contact.Description = reader.GetString(reader.GetOrdinal("Description"));

            contact.Company = reader.GetString(reader.GetOrdinal("Company"));
			contact.FirstName = reader.GetString(reader.GetOrdinal("First_Name"));
			contact.MiddleName = reader.GetString(reader.GetOrdinal("Middle_Name"));
			contact.LastName = reader.GetString(reader.GetOrdinal("Last_Name"));
			contact.Country = reader.GetString(reader.GetOrdinal("Country"));
			contact.State = reader.GetString(reader.GetOrdinal("State"));
			contact.City = reader.GetString(reader.GetOrdinal("City"));
			contact.Street = reader.GetString(reader.GetOrdinal("Street"));
			contact.StreetNumber = reader.GetString(reader.GetOrdinal("Street_Number"));
			contact.ZipCode = reader.GetString(reader.GetOrdinal("Zip_Code"));
			contact.Phone = reader.GetString(reader.GetOrdinal("Phone"));
            contact.Fax = reader.GetString(reader.GetOrdinal("Fax"));
			contact.Cellular = reader.GetString(reader.GetOrdinal("Cellular"));
			contact.Email = reader.GetString(reader.GetOrdinal("Email"));

			contact.HasFTP = ShortToBool(reader.GetInt16(reader.GetOrdinal("Has_FTP")));
			contact.FTPServer = reader.GetString(reader.GetOrdinal("FTP_Server"));

            contact.Web = reader.GetString(reader.GetOrdinal("Web"));
		}
		protected bool UpdateContact(ContactData contact)
		{
			return SafeInvokeBoolCommand(
				typeof(Bool_CoD), 			// delegate type
				"InternalUpdateContact", 	// method
				new object[] { contact });
		}

		/// <summary>
		/// Writes every column except contact_id and contact_number, so a changed Number is not
		/// saved by an update. Text goes through ProtectWordForDB into N'' Unicode literals. Errors
		/// are printed and give false. The number of matched rows is not checked, so an ID with no
		/// row still returns true.
		/// </summary>
		private bool InternalUpdateContact(ContactData contact)
		{
			string sqlCommand = "update contact set ";

			sqlCommand += string.Format("person_id = N'{0}', ", ProtectWordForDB(contact.PersonID));
			sqlCommand += string.Format("group_id = {0}, ", contact.GroupId);
			sqlCommand += string.Format("contact_type = {0}, ", (long)contact.Type);
			sqlCommand += string.Format("Description = N'{0}', ", ProtectWordForDB(contact.Description));
			sqlCommand += string.Format("Company = N'{0}', ", ProtectWordForDB(contact.Company));
			sqlCommand += string.Format("First_Name = N'{0}', ", ProtectWordForDB(contact.FirstName));
			sqlCommand += string.Format("Middle_Name = N'{0}', ", ProtectWordForDB(contact.MiddleName));
			sqlCommand += string.Format("Last_Name = N'{0}', ", ProtectWordForDB(contact.LastName));
			sqlCommand += string.Format("Country = N'{0}', ", ProtectWordForDB(contact.Country));
			sqlCommand += string.Format("State = N'{0}', ", ProtectWordForDB(contact.State));
			sqlCommand += string.Format("City = N'{0}', ", ProtectWordForDB(contact.City));
			sqlCommand += string.Format("Street = N'{0}', ", ProtectWordForDB(contact.Street));
			sqlCommand += string.Format("Street_Number = N'{0}', ", ProtectWordForDB(contact.StreetNumber));
			sqlCommand += string.Format("Zip_Code = N'{0}', ", ProtectWordForDB(contact.ZipCode));
			sqlCommand += string.Format("Phone = N'{0}', ", ProtectWordForDB(contact.Phone));
            sqlCommand += string.Format("Fax = N'{0}', ", ProtectWordForDB(contact.Fax));
			sqlCommand += string.Format("Cellular = N'{0}', ", ProtectWordForDB(contact.Cellular));
			sqlCommand += string.Format("Email = N'{0}', ", ProtectWordForDB(contact.Email));

			sqlCommand += string.Format("Has_FTP = N'{0}', ", Convert.ToString(BoolToShort(contact.HasFTP)));
			sqlCommand += string.Format("FTP_Server = N'{0}', ", ProtectWordForDB(contact.FTPServer));

			// This is the only field without a trailing comma, because the where clause follows.
			sqlCommand += string.Format("Web = N'{0}' ", ProtectWordForDB(contact.Web));
			
			sqlCommand += string.Format("where contact_id = {0}", Convert.ToString(contact.ID));
			OdbcCommand myCommand = new OdbcCommand(sqlCommand, m_connection);
			try
			{
				myCommand.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return false;
			}
			return true;
		}

		protected bool NewContact(ContactData contact)
		{
			return SafeInvokeBoolCommand(
				typeof(Bool_CoD), 			// delegate type
				"InternalNewContact", 	// method
				new object[] { contact });
		}
		/// <summary>
		/// Works in two steps. First it inserts Contact_Number and Contact_Type, then it finds the
		/// new ID by number through ReadCustomerId and fills the remaining columns with
		/// UpdateContact. The second step relies on the number identifying the new row, which
		/// NewTemporaryCustomer ensures beforehand with IsUniqueNewCustomerNumber. If the insert
		/// reports anything other than one row, true is returned without ID or other columns being
		/// set.
		/// </summary>
		protected bool InternalNewContact(ContactData contact)
		{
			string sqlCMD = string.Format("insert into Contact (Contact_Number, Contact_Type) values (?, {0})", (long)contact.Type);
			OdbcCommand myCommand = new OdbcCommand(sqlCMD, m_connection);
			// ODBC binds ? placeholders by position, so the "@number" name has no effect.
			myCommand.Parameters.AddWithValue("@number", contact.Number);
			try
			{
				if(myCommand.ExecuteNonQuery() == 1)
				{
					contact.ID = ReadCustomerId(contact.Number);
					if(!UpdateContact(contact))
						return false;
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				return false;
			}
			return true;
		}
		protected void RemoveContact(long contactID)
		{
			string s = "";
			s = string.Format("DELETE FROM contact WHERE contact_id = {0}", contactID);
			OdbcCommand sqlDeleteFormat = new OdbcCommand(s, m_connection);
			for (int _iterRead = 0; _iterRead < 5; ++_iterRead)
			{
				try
				{
					sqlDeleteFormat.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());

					Thread.Sleep(100);
					continue;
				}

				break;
			}
			DBSegment segments = new DBSegment(m_connection);
			segments.RemovePhotographerCombos(contactID);
		}

		private bool CustomerNumberExists(string customerNumber)
		{
			// Any returned row counts as existing, as does a query failure.
			bool exists = false;

			// Search
			try
			{
				OdbcCommand myCommand = new OdbcCommand("select * from contact " +
					"where contact_number = ?", m_connection);
				myCommand.Parameters.AddWithValue("@number", customerNumber);
				exists = (myCommand.ExecuteScalar() != null);
			}
			catch (Exception exception)
			{
				exists = true;
				Debug.WriteLine(exception.Message);
			}

			// Result
			return exists;
		}

		/// <summary>
		/// Takes the Customer contact with the highest Contact_Id, not the highest number, and
		/// returns its Contact_Number plus one; for example, "1057" gives "1058". When there are no
		/// customers, max returns DBNull and the int cast throws. That case, a non-numeric number,
		/// and any other error all return "1001".
		/// </summary>
		public string GetNextCustomerNumber()
		{
			// Get Customer Number
			string number = "1001";

			try
			{
				// Search Last Customer Id
				OdbcCommand findLastContactIdCommand = new OdbcCommand(
					string.Format("select max(Contact_Id) from contact where contact_type = {0}",
					(int)ContactData.ContactTypes.Customer), m_connection);
				int lastCustomerId = (int)findLastContactIdCommand.ExecuteScalar();

				// Read the Number with evrything
				OdbcCommand findCustomerIdCommand = new OdbcCommand(string.Format(
					"select contact_number from contact where contact_id ={0}", lastCustomerId),
					m_connection);
				number = ((string)findCustomerIdCommand.ExecuteScalar());

				// Increment the Number
				number = (Convert.ToInt64(number) + 1).ToString();
			}
			catch (Exception exception)
			{
				Debug.WriteLine(exception.Message);

				// Keep int Mind that the last Customer Number may be changed Manually.
				// In this case we will Start from the Default.
			}

			// Result
			return number;
		}

		/// <summary>
		/// True when no contact of any type has this number. Errors are printed and rethrown to the
		/// caller.
		/// </summary>
		public bool IsUniqueNewCustomerNumber(string number)
		{
			try
			{
				OdbcCommand myCommand = new OdbcCommand("SELECT COUNT(*) FROM Contact " +
					"WHERE (Contact_Number = ?)", m_connection);
				myCommand.Parameters.AddWithValue("@number", number);
				return (((int)myCommand.ExecuteScalar()) == 0);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				throw;
			}
		}

		public int ReadCustomerGroupId(string customerNumber)
		{
			// Only contact_type 1 rows match. An empty number, no match (the null result fails the
			// int cast) or any error all give 0.
			int groupId = 0;
			if(!string.IsNullOrEmpty(customerNumber))
			{
				string sqlCommand = "SELECT Group_Id " +
					"FROM Contact WHERE (Contact_Number = ?) AND (Contact_Type = 1)";
                
				try
				{
					OdbcCommand command = new OdbcCommand(sqlCommand, m_connection);
					command.Parameters.AddWithValue("@number", customerNumber);
					groupId = (int)command.ExecuteScalar();
				}
				catch
				{
					groupId = 0;
				}
			}
			return groupId;
		}
        // Reads the company name stored for the customer
        public string ReadCustomerCompanyName(string customerNumber)
        {
            // An empty input or an error gives an empty string. With no matching row,
            // ExecuteScalar's null passes the string cast, so null is returned.
            string companyName = string.Empty;
            if (!string.IsNullOrEmpty(customerNumber))
            {
                string sqlCommand = "SELECT Company " +
                    "FROM Contact WHERE (Contact_Number = ?) AND (Contact_Type = 1)";
                try
                {
                    OdbcCommand command = new OdbcCommand(sqlCommand, m_connection);
                    command.Parameters.AddWithValue("@number", customerNumber);
                    companyName = (string)command.ExecuteScalar();
                }
                catch
                {
                    companyName = string.Empty;
                }
            }
            return companyName;
        }


		public string ReadCustomerGroupName(string customerNumber)
		{
			// Resolves the group name through a subquery restricted to contact_type 1. No match
			// returns null from the cast, while an empty input or an error returns an empty
			// string.
			string groupName = string.Empty;
			if(!string.IsNullOrEmpty(customerNumber))
			{
				string sqlCommand = "SELECT Name " +
					"FROM Contact_Group WHERE (Group_Id =(SELECT Group_Id FROM Contact " +
					"WHERE (Contact_Number = ?) AND (Contact_Type = 1)))";
				try
				{
					OdbcCommand command = new OdbcCommand(sqlCommand, m_connection);
					command.Parameters.AddWithValue("@number", customerNumber);
					groupName = (string)command.ExecuteScalar();
				}
				catch
				{
					groupName = string.Empty;
				}
			}
			return groupName;
		}
	}
}
