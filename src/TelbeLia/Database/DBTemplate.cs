using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Collections;
using TelbeLia.Objects;
using TelbeLia.Utilities;

#pragma warning disable 168

namespace TelbeLia.Database
{
	/// <summary>
	/// Base class for the access to a template table.
	/// </summary>
	public class DBTemplate : DBTable
	{
		/// <summary>
		/// The name of the table affected by the methods of this class (special_photo, album_css, etc.)
		/// </summary>
		protected string m_tableName;
		/// <summary>
		/// The Template type - package of special photo
		/// </summary>
		protected int m_templateType;
		/// <summary>
		/// The Output type - Album, package of special photo
		/// </summary>
		protected OutputTypes m_outputType;

		/// <summary>
		/// Constructor that sets the database table to be accessed
		/// </summary>
		/// <param name="MyConnection">ODBC connection to be used by the class object</param>
		public DBTemplate(OdbcConnection MyConnection) : base(MyConnection)
		{
		}

		/// <summary>
		/// This method checks if a template exists in the database
		/// </summary>
		/// <param name="id">Id of the template to verify its existance.</param>
		/// <returns>True if the template exists</returns>
		public bool TemplateExists(long id)
		{
			return ObjectExists(m_tableName, "Template_Id", id);
		}

		/// <summary>
		/// This method reads the ID of the template by specifying its name
		/// </summary>
		/// <param name="name">Name of the template whose ID needs to be determined</param>
		/// <returns>ID of the template on success</returns>
		public long ReadTemplateID(string name)
		{
			string sqlString="";
			string q_name=ProtectWordForDB(name);

			//select query
			sqlString=String.Format("select Template_Id from {0} where Name = N'{1}' and Template_Type = {2}", 
				m_tableName, q_name, m_templateType);

			//return id
			return this.ReadSingleValueLong(sqlString);
		}

		/// <summary>
		/// This method reads a name of a template by specifying its type and id
		/// </summary>
		/// <param name="id">Id of the template whose name needs to be determined</param>
		/// <returns>Template's name on success</returns>
		public string ReadTemplateName(long id)
		{
			string sqlString="";

			//select query
			sqlString=String.Format("select Name from {0} where Template_Id = {1} and Template_Type = {2}", 
				m_tableName, id, m_templateType);

			//return id
			return ReadSingleValueStr(sqlString);
		}

		/// <summary>
		/// This method reads an template record from template table
		/// </summary>
		/// <param name="template">Template whose infromation needs to be read from the database</param>
		/// <returns>The method returns "true" on success and "false" otherwise</returns>
		public bool ReadTemplate(TemplateData template)
		{
			long	templateID		= template.ID;
			bool	bTemplate		= false;
			string	sqlString		= "";
			
			sqlString = String.Format("select * from {0} where Template_Id = {1}", 
				m_tableName, templateID);
			OdbcCommand	myCommand = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader myReader  = myCommand.ExecuteReader();
			try
			{
				if (myReader.Read())
				{
					ReadTemplateData(myReader, template);
					bTemplate = true;
				}
			}	
			catch(Exception e)
			{	
				Console.WriteLine(e.Message);
				bTemplate = false;
			}
			finally
			{
				myReader.Close();
			}
			return bTemplate;
		}

		/// <summary>
		/// This method updates an template data in template table
		/// </summary>
		/// <param name="data">TemplateData which info needs to be updated</param>
		/// <returns>True on success</returns>
		public bool UpdateTemplate(TemplateData data)
		{
			string safeName=ProtectWordForDB(data.Name);
			long id=data.ID;
			string sqlString="";

			sqlString = String.Format("update {0} set Template_Type = {1}, Name = N'{2}', Segment_Id = {3}, Sub_Segment_Id = {4}, Special_Type_Id = {5}, Width = {6}, Height = {7}, Base_Template = {8}, Output_Set_Id = {9} where Template_Id = {10}", 
				m_tableName,
				data.TemplateTypeBase,
				safeName,
				data.SegmentID,
				data.SubSegmentID,
				(int)data.SpecialType,
				CultureSupport.FromDouble(data.Width),
				CultureSupport.FromDouble(data.Height),
				data.IsBaseTemplate ? 1:0, 
				data.OutputsetID, 
				id);


			OdbcCommand			myCommand	= new OdbcCommand(sqlString, m_connection);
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
		/// This method creates a new template
		/// NOTE: The object ID is written back to the parameter.
		/// </summary>
		/// <param name="data">Template data that needs to be stored in the table</param>
		/// <returns>The ID of the created object on success and zero otherwise.</returns>
		public long NewTemplate(TemplateData data)
		{
			long	templateID = 0;
			//protect the name for the SQL statement
			string name=ProtectWordForDB(data.Name);
			string sqlString="";
			sqlString = String.Format ("insert into {0} (Template_Type, Name, Width, Height, Segment_Id, Sub_Segment_Id, Special_Type_Id, Base_Template, Output_Set_Id) values ({1}, N'{2}', {3}, {4}, {5}, {6}, {7}, {8}, {9})", 
				m_tableName, 
				data.TemplateTypeBase, 
				name,
				CultureSupport.FromDouble(data.Width),
				CultureSupport.FromDouble(data.Height),
				data.SegmentID,
				data.SubSegmentID,
				data.SpecialType,
				data.IsBaseTemplate ? 1:0,
				data.OutputsetID);
			
			//execute a command
			if(this.RunCommandSingleRow(sqlString))
			{
				//read the assigned ID only if no errors occured
				templateID = ReadTemplateID(data.Name);
			}

			//success or failure
			if(templateID==0)
				return 0;
			data.ID=templateID;
			return templateID;
		}

		/// <summary>
		/// This method updates an template's name
		/// </summary>
		/// <param name="template">Template whose information needs to be updated</param>
		/// <returns>True on success</returns>
		public bool UpdateTemplateName(TemplateData template)
		{
			//protect the name for the SQL statement
			string name=ProtectWordForDB(template.Name);
			long id=template.ID;
			string sqlString="";

			sqlString=string.Format("update {0} set Name = N'{1}' where Template_Id = {2}", 
				m_tableName, name, id);

			OdbcCommand myCommand = new OdbcCommand(sqlString, m_connection);

			bool bResult=false;
			try
			{
				bResult= (myCommand.ExecuteNonQuery() == 1);
			}
			catch(Exception e)
			{	
				Console.WriteLine(e.ToString());
			}

			return bResult;
		}

		/// <summary>
		/// This method deletes an template from the "template" table
		/// </summary>
		/// <param name="templateId">The ID of the template to be deleted</param>
		public void RemoveTemplate(long templateId)
		{
			//setup delete query
			string sqlString=String.Format("DELETE FROM {0} WHERE Template_Id = {1}",
				m_tableName, templateId);

			//command
			RunCommand(sqlString);
		}

		/// <summary>
		/// Reads list of templates
		/// </summary>
		/// <param name="list">the list of TemplateData</param>
		public void ReadTemplates(ArrayList list)
		{
			string sqlString=String.Format("select * from {0} where template_type = {1} order by name",
									m_tableName, m_templateType);

			ReadTemplates(sqlString, list);
		}

		/// <summary>
		/// Overloaded
		/// </summary>
		/// <param name="list">the list of TemplateData</param>
		/// <param name="isBaseTemplate">True if base template</param>
		public void ReadTemplates(ArrayList list, bool isBaseTemplate)
		{
			string sqlString=String.Format("select * from {0} where template_type = {1} and Base_Template = {2} order by name",
				m_tableName, m_templateType, isBaseTemplate?1:0);

			ReadTemplates(sqlString, list);
		}

		/// <summary>
		/// Helper method for reading the templates
		/// </summary>
		/// <param name="sqlString">sql string</param>
		/// <param name="list">the list of TemplateData</param>
		protected void ReadTemplates(string sqlString, ArrayList list)
		{
			//templates
			OdbcCommand		myCommand = new OdbcCommand(sqlString, m_connection);
			OdbcDataReader	myReader  = myCommand.ExecuteReader();
			try
			{
				while(myReader.Read()) 
				{
					TemplateData data = NewItem();
               
					ReadTemplateData(myReader, data);
					list.Add(data);
				}
			}
			finally
			{
				myReader.Close();
			}
		}

		/// <summary>
		/// Reads all the templates of the same segment and the same output set id
		/// </summary>
		/// <param name="list">the list of templates</param>
		/// <param name="segmentID">id of a segments</param>
		/// <param name="outputsetID">id of an output set</param>
		public void ReadTemplates(ArrayList list, long segmentID, long outputsetID)
		{
			string sqlString=String.Format("select * from {0} where segment_id = {1} and template_type = {2} and output_set_id = {3} order by name",
				m_tableName, segmentID, m_templateType, outputsetID);

			ReadTemplates(sqlString, list);
		}

		/// <summary>
		/// Reads all the templates of the same segment within the dimesion range given. Returns only unique records.
		/// </summary>
		/// <param name="side1">first dimesion</param>
		/// <param name="side2">second dimension</param>
		/// <param name="range">Give it +/- this range</param>
		/// <param name="list">list of TemplateDatas</param>
		/// <param name="segmentID">id of the segment</param>
		public void ReadTemplates(double side1, double side2, double range, ArrayList list, long segmentID)
		{
			//modify initial coordinates
			double x1=side1-range;
			double x2=side1+range;
			double y1=side2-range;
			double y2=side2+range;

			//normal mode: dMinHeight = y1, dMaxHeight = y2, dMinWidth = x1, dMaxWidth = x2
			string where=String.Format("height > {0} and height < {1} and width > {2} and width < {3}",
				CultureSupport.FromDouble(y1), CultureSupport.FromDouble(y2),
				CultureSupport.FromDouble(x1), CultureSupport.FromDouble(x2));

			string sql=String.Format("select * from {0} where {1} and segment_id = {2} and template_type = {3} order by name",
				m_tableName, where, segmentID, m_templateType);

			//read all the "normal" frames
			ReadTemplates(sql, list);

			//swapped mode: dMinHeight = x1, dMaxHeight = x2, dMinWidth = y1, dMaxWidth = y2
			where=String.Format("height > {0} and height < {1} and width > {2} and width < {3}",
				CultureSupport.FromDouble(x1), CultureSupport.FromDouble(x2),
				CultureSupport.FromDouble(y1), CultureSupport.FromDouble(y2));

			sql=String.Format("select * from {0} where {1} and segment_id = {2} and template_type = {3} order by name",
				m_tableName, where, segmentID, m_templateType);

			//read the swapped dimensions templates
			ArrayList swapped=new ArrayList();
			this.ReadTemplates(sql, swapped);

			//we need to proccess them to not contain duplicates
			//and get rid of duplicates in list
			for(int i=0; i<swapped.Count; i++)
			{
				//get the template at new postion
				TemplateData swaptemp=(TemplateData)swapped[i];

				//original exists
				bool exists=false;

				//search through the list
				for(int j=0; j<list.Count; j++)
				{
					//see the item in the original list
					TemplateData temp=(TemplateData)list[j];

					//is the id the same?
					if(temp.ID==swaptemp.ID)
					{
						//duplicate found
						exists=true;
						break;
					}
				} // for orignal list

				//duplicate? if not add it
				if(!exists)
					list.Add(swaptemp);

			} // for swapped 
		}

		/// <summary>
		/// This method reads data for the template from reader
		/// </summary>
		/// <param name="reader">Open reader which needs to be read</param>
		/// <param name="data">Template data which needs to be filled with the data</param>
		protected void ReadTemplateData(OdbcDataReader reader, TemplateData data)
		{
			data.ID=reader.GetInt32(reader.GetOrdinal("Template_Id"));
			data.Name=reader.GetString(reader.GetOrdinal("Name"));
			data.TemplateTypeBase=reader.GetInt32(reader.GetOrdinal("Template_Type"));
			data.Height=reader.GetDouble(reader.GetOrdinal("Height"));
			data.Width=reader.GetDouble(reader.GetOrdinal("Width"));
			data.SegmentID=reader.GetInt32(reader.GetOrdinal("Segment_Id"));
			data.SubSegmentID=reader.GetInt32(reader.GetOrdinal("Sub_Segment_Id"));
			data.SpecialType=reader.GetInt32(reader.GetOrdinal("Special_Type_Id"));

			if (1 == reader.GetInt32(reader.GetOrdinal("Base_Template")))
			{
				data.IsBaseTemplate = true;
			}
			else
			{
				data.IsBaseTemplate = false;
			}						

			data.OutputsetID=reader.GetInt32(reader.GetOrdinal("Output_Set_Id"));
		}

		/// <summary>
		/// This method should be implemented in all derived classes. 
		/// </summary>
		/// <returns>Returns an instance of a template</returns>
		protected virtual TemplateData NewItem()
		{
			return new TemplateData();
		}

		/// <summary>
		/// Gets total number of the templates
		/// </summary>
		/// <returns>Returns the total number of the items</returns>
		public int GetCount()
		{
			string sql=string.Format("select count(*) from {0} where template_type = {1}",
										m_tableName, m_templateType);
			return (int)ReadSingleValueLong(sql);
		}

		/// <summary>
		/// Checks if the template the linked to the outputset
		/// </summary>
		/// <param name="templateId">ID of the template</param>
		/// <returns>True just if the template is linked</returns>
		public bool LinkedToOutputset(long templateId)
		{
			DBOutputSet dbOutputset=new DBOutputSet(m_connection);
			return dbOutputset.ReferencedInOutputset(m_outputType, templateId);
		}

		/// <summary>
		/// Checks if the template the linked to the job
		/// </summary>
		/// <param name="templateId">ID of the template</param>
		/// <returns>True just if the template is linked</returns>
		public bool LinkedToJob(long templateId)
		{
			//initialize the object
			DBJob dbJob = new DBJob(m_connection);

			//see if the template is referenced in a job
			return dbJob.ReferencedInJob(m_outputType, templateId);
		}

		/// <summary>
		/// Checks if the template the linked to the segment combination item
		/// </summary>
		/// <param name="templateId">ID of the template</param>
		/// <returns>True just if the template is linked</returns>
		public bool LinkedToSegmentCombo(long templateId)
		{
			//initialize the object
			DBSegmentOrder dbSegmentOrder = new DBSegmentOrder(m_connection);

			//see if the template is referenced in a segment combination item
			return dbSegmentOrder.ReferencedInSegmentComboItem(m_outputType, templateId);
		}	

		/// <summary>
		/// Checks if the template the linked to the segment order
		/// </summary>
		/// <param name="templateId">ID of the template</param>
		/// <returns>True just if the template is linked</returns>
		public bool LinkedToSegmentOrder(long templateId)
		{
			//initialize the object
			DBSegmentOrder dbSegmentOrder = new DBSegmentOrder(m_connection);
			
			//see if the template is referenced in a segment order
			return 
				dbSegmentOrder.ReferencedInSegmentOrder(false, m_outputType, templateId);
		}	
	}
}
