using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Collections;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// This class contains methods that deal with the
	/// special_photo
	/// special_photo_type
	/// tables. 
	/// </summary>
	public class DBSpecialPhoto : DBTemplateSingle
	{
		/// <summary>
		/// This construtor initializes private members of the class
		/// </summary>
		/// <param name="MyConnection">ODBC connection to be used by the class object</param>
		public DBSpecialPhoto(OdbcConnection MyConnection) : base(MyConnection, TemplateSingleTypes.Special)
		{
		}

		/// <summary>
		/// This method creates a new special photo type.
		/// </summary>
		/// <param name="name">Name of the new type.</param>
		/// <returns>The ID of the newly created object on success and zero otherwise</returns>
		public long NewSpecialPhotoType(string name)
		{
			long id=0;

			//set name
			string safeName=ProtectWordForDB(name);

			//create an insert statement
			string sqlString="";
			sqlString = String.Format("insert into special_photo_type (Name) values (N'{0}')", safeName);
			
			//execute a command
			if(this.RunCommandSingleRow(sqlString))
				id = ReadSpecialTypeID(name);

			//success or failure
			if(id==0)
				return 0;
			return id;
		}

		/// <summary>
		/// This method reads the special photo type ID
		/// </summary>
		/// <param name="name">Name of the special photo type whose ID needs to be returned</param>
		/// <returns>Returns the ID of the special photo type</returns>
		public long ReadSpecialTypeID(string name)
		{
			return ReadIdFromName("special_photo_type", "Name", "Special_Type_Id", name);
		}
		
		/// <summary>
		/// This method reads the name of the special photo type
		/// </summary>
		/// <param name="id">ID of the special photo type whoes name needs to be returned</param>
		/// <returns>Returns the name of the special photo type</returns>
		public string ReadSpecialTypeName(long id)
		{
			string name="";

			string sqlString="";
			sqlString=String.Format("select Name from special_photo_type where Special_Type_Id = {0}", id);
			OdbcCommand myCommand = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader  = myCommand.ExecuteReader();

			try
			{
				if (myReader.Read())
				{
					name=myReader.GetString(myReader.GetOrdinal("Name"));
				}
			}
			finally
			{
				myReader.Close();
			}
			return name;

		}

		/// <summary>
		/// This method reads the types of the special photo from special photo type table
		/// </summary>
		/// <param name="list">List of NameID pairs where the ID reflects the id of a type and a name reflects
		/// name of the special photo type</param>
		public void ReadSpecialPhotosTypes(NameIDList list)
		{
			string sqlString=
				"select * from special_photo_type order by name";

			OdbcCommand myCommand = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader  = myCommand.ExecuteReader();
			
			try
			{
				while(myReader.Read())
				{
					//update the NameIDList object
					int id=myReader.GetInt32(myReader.GetOrdinal("Special_Type_Id"));
					string name = myReader.GetString(myReader.GetOrdinal("Name"));
					list.AddItem(id, name);
				}
			}
			finally
			{
				myReader.Close();
			}
		}
		
		/// <summary>
		/// This method updates the name of the special photo type in special type table
		/// </summary>
		/// <param name="id">ID of the special photo type whoes name needs to be updated</param>
		/// <param name="name">New name</param>
		/// <returns>True on success and false otherwise</returns>
		public bool UpdateSpecialType(long id, string name)
		{
			string safeName=ProtectWordForDB(name);
			string sqlString="";

			sqlString = String.Format("update special_photo_type set Name = N'{0}' where Special_Type_Id = {1}", 
				safeName, id);

			OdbcCommand myCommand = new OdbcCommand(sqlString, m_connection);
			bool	bSuccess = false;
			
			try
			{
				bSuccess = (myCommand.ExecuteNonQuery() == 1);
			}
			catch(Exception e)
			{	
				Console.WriteLine(e.ToString());
			}

			return bSuccess;
		}

		/// <summary>
		/// This method deletes a special photo type from the database special_photo_type table
		/// </summary>
		/// <param name="id">ID of the special photo type to be deleted</param>
		public void RemoveSpecialType(long id)
		{
			string sqlString="";
			sqlString = String.Format("DELETE FROM special_photo_type where Special_Type_Id = {0}", id);

			RunCommand(sqlString);
		}

		/// <summary>
		/// This method checks if a special photo type is linked to a special photo
		/// </summary>
		/// <param name="specialPhotoType">ID of the special photo type</param>
		/// <returns>True if the type is used by a special photo</returns>
		public bool LinkedTypeToSpecialPhoto(long specialPhotoType)
		{
			string sqlString = String.Format("select count(*) from special_photo where special_type_id = {0}", 
				specialPhotoType);

			return LinkedToObject(sqlString);
		}


		/// <summary>
		/// This method creates a new special photo
		/// </summary>
		/// <param name="specialPhoto">Special photo to create</param>
		/// <returns>On success the ID of the newly created special photo, zero otherwise</returns>
		public long NewSpecialPhoto(SpecialPhotoData specialPhoto)
		{
			specialPhoto.TemplateType = TemplateSingleTypes.Special;
			return NewTemplate(specialPhoto);
		}

		/// <summary>
		/// This method updates a special photo in the database
		/// </summary>
		/// <param name="specialPhoto">Special photo data that contains all of the information</param>
		/// <returns>True on success and false otherwise</returns>
		public bool UpdateSpecialPhoto(SpecialPhotoData specialPhoto)
		{
			return UpdateTemplate(specialPhoto);
		}

		/// <summary>
		/// This method removes a special photo from the database completely.
		/// </summary>
		/// <param name="id">ID of the special photo to remove</param>
		public void RemoveSpecialPhoto(long id)
		{
			RemoveTemplate(id);

		}

		/// <summary>
		/// This method reads the special photo whose id is set in the parameter
		/// </summary>
		/// <param name="specialPhoto">Special photo to read from the database</param>
		/// <returns>Returns "true" if the information has to be read, "false" otherwise</returns>
		public bool ReadSpecialPhoto(SpecialPhotoData specialPhoto)
		{
			return this.ReadTemplate(specialPhoto);
		}

		/// <summary>
		/// This method reads the list of special photos from the database
		/// </summary>
		/// <param name="list">List that needs to be filled with the special photo objects</param>
		public void ReadSpecialPhotos(ArrayList list)
		{
			ReadTemplates(list);
		}

		/// <summary>
		/// This method reads all special photos whose width or height are within the range produced by adding and subtracting range parameter
		/// to side1 and side2 parameters
		/// </summary>
		/// <param name="side1">Width or a height value of the special photo.</param>
		/// <param name="side2">Width or a height value of the special photo.</param>
		/// <param name="range">Every special photo whose side falls within the range
		/// constructed from the range parameter will be read by the function.</param>
		/// <param name="list">List that needs to be filled with the special photo objects.</param>
		/// <param name="segmentID">id of the segment</param>
		public void ReadSpecialPhotos(double side1, double side2, double range, ArrayList list, long segmentID)
		{
			ReadTemplates(side1, side2, range, list, segmentID);
		}

		/// <summary>
		/// Returns an instance of the <code>TemplateData</code> table
		/// </summary>
		/// <returns>An instance of the <code>SpecialPhotoData</code> object</returns>
		protected override TemplateData NewItem()
		{
			return new SpecialPhotoData();
		}
	}
}
