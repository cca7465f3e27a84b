/*
 * Reads and writes output sets over an ODBC connection held by the base class. Each set is a row
 * in output_set, plus a matching sep_sheet row holding a flag and optional output_set_paper rows
 * listing paper surfaces. Creating or updating a set runs two steps: first the output_set row,
 * then the sep_sheet row, and the second step runs only when the first reports success. A new
 * set's ID is found afterwards by looking it up by its Cm_Display text. Queries are built as SQL
 * text, each result row is mapped into an OutputSetData by ReadOutputSetData, and most write
 * methods print exceptions and return 0 or false instead of throwing.
 */
using System;
using System.Collections;
using System.Data.Odbc;
using System.Diagnostics;

using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
    public class DBOutputSet : DBTable
    {
		#region Initial declarations fields

		/// <summary>
		/// Count query kept as a field for GetOutputsetsCount; ReadOutputSetCount writes the same
		/// text inline.
		/// </summary>
		protected string _select_count = "select count(*) from output_set";//count(*) faster than *

		#endregion


		/// <summary>
		/// Every command in this class runs on the connection passed here, stored by the base class
		/// as m_connection; this class never opens or closes it.
		/// </summary>
		public DBOutputSet(OdbcConnection MyConnection) : base(MyConnection) { }

        public bool OutputsetExists(long id)
        {
            return ObjectExists("output_set", "output_set_id", id);
        }
        
        /// <summary>
        /// Returns the ID of the first row whose Cm_Display equals the given text, or 0 when none
        /// matches. AddNewOutputSet depends on this to learn the ID of a row it just inserted, so
        /// when two sets share the same Cm_Display the ID returned is whichever row the database
        /// yields first.
        /// </summary>
        public long ReadOutputSetID(string cmDisplay)
        {
            long outputSetID = 0; 
            string strSql = "";
            string cmDisplayStringQuery = ProtectWordForDB(cmDisplay);
            
            strSql = String.Format("select Output_Set_Id from output_set where Cm_Display = N'{0}'", cmDisplayStringQuery);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            OdbcDataReader reader = command.ExecuteReader();
            try {
                if (reader.Read()) {
                    outputSetID = reader.GetInt32(reader.GetOrdinal("Output_Set_Id"));
                }
            } finally {
                // Closing in finally releases the reader even when reading the column throws; the
                // exception itself still reaches the caller.
                reader.Close();
            }
            return outputSetID;
        }
 
        /// <summary>
        /// The inner join leaves out sets that have no sep_sheet row; results are appended in
        /// Ordering order and items already in the list are kept.
        /// </summary>
        public void ReadOutputSets(ArrayList list)
        {
            string strSql = String.Format("select * from output_set join sep_sheet on output_set.Output_Set_Id=sep_sheet.Output_Set_Id order by ordering");
            ReadOutputSets(strSql, list);
        }

        /// <summary>
        /// Shared row loop: runs any query, maps each row through ReadOutputSetData into a new
        /// OutputSetData and appends it. The query must return every column ReadOutputSetData
        /// reads, except Sep_Sheet, which may be absent.
        /// </summary>
        protected void ReadOutputSets(string sqlString, ArrayList list)
        {
            OdbcCommand command = new OdbcCommand(sqlString, m_connection);
            OdbcDataReader reader = command.ExecuteReader();
            try {
                while (reader.Read()) {
                    OutputSetData outputSet = new OutputSetData();
                    ReadOutputSetData(reader, outputSet);
                    list.Add(outputSet);
                }
            } finally {
                reader.Close();
            }
        }
 
        /// <summary>
        /// Returns -1 on any error, so a failure can be told apart from an empty table, which gives
        /// 0; Convert.ToInt64 accepts whichever integer type the driver returns for count(*).
        /// </summary>
        public long ReadOutputSetCount()
        {
            long nCount = -1;
            try
            {
                //Create the instance of command
                OdbcCommand dbCMD = new OdbcCommand("select count(*) from output_set", m_connection);
                //Here we are reading the field
                nCount = Convert.ToInt64(dbCMD.ExecuteScalar());
            }
            catch (Exception e)
            {
                // The failure only goes to debug output; the caller sees nothing but -1.
                Debug.WriteLine(e.ToString());
                nCount = -1;
            }
            return nCount;
        }
     
        /// <summary>
        /// Returns the highest Ordering, or 0 on any error. On an empty table max() yields NULL,
        /// which GetInt32 cannot read, so that case also ends in the catch and gives 0.
        /// </summary>
        public long ReadOutputSetMaxOrdering()
        {
            long count =0;
            try
            {
                string strSql =String.Format("select max(Ordering) as max_ordering from output_set");
                OdbcCommand command = new OdbcCommand(strSql, m_connection);
                OdbcDataReader reader = command.ExecuteReader();
                try {
                    if (reader.Read())
                        count = reader.GetInt32(reader.GetOrdinal("max_ordering"));
                } finally {
                    reader.Close();
                }
            }
            catch { return 0; }
            return count;
        }

        /// <summary>
        /// Fills outputSet from the row matching outputSet.ID, using the same join with sep_sheet,
        /// so a set lacking a sep_sheet row reads as not found. Errors while mapping the row are
        /// printed and give false, but an error from ExecuteReader propagates because it runs
        /// before the try.
        /// </summary>
        public bool ReadOutputSet(OutputSetData outputSet)
        {
            bool bResult = false;
            string strSql = String.Format("select * from output_set join sep_sheet on output_set.Output_Set_Id=sep_sheet.Output_Set_Id where output_set.Output_set_id = {0}", outputSet.ID);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            OdbcDataReader reader = command.ExecuteReader();
            try {
                bResult = reader.Read();
                if (bResult) {
                    ReadOutputSetData(reader, outputSet);
                }
            } catch(Exception E) {
                bResult = false;
                Console.WriteLine(E.Message);
            } finally {
                reader.Close();
            }

            return bResult;
        }

        /// <summary>
        /// Picks the set closest in size to side1 by side2, accepting either orientation.
        /// Candidates come from two queries with strict bounds of plus or minus range. Example:
        /// side1=10, side2=15, range=1 asks first for width in (9,11) and height in (14,16), then
        /// for width in (14,16) and height in (9,11). Returns false when neither query finds a
        /// candidate; otherwise copies the best one into outputSet.
        /// </summary>
        public bool ReadOutputSet(double side1, double side2, double range, OutputSetData outputSet)
        {

            double w1 = side1 - range;
            double w2 = side1 + range;
            double hh1 = side2 - range;
            double hh2 = side2 + range;

            //  Select sets which satisfy search condition
            ArrayList setsList = new ArrayList();

            string strCond =
                "height > {0} and height < {1} and width > {2} and width < {3}";
            string strWhere = String.Format(strCond, CultureSupport.FromDouble(hh1), CultureSupport.FromDouble(hh2), CultureSupport.FromDouble(w1), CultureSupport.FromDouble(w2));
            string query = String.Format("select * from output_set where {0}", strWhere);

            ReadOutputSets(query, setsList);

            ArrayList setsWidthXAngle = new ArrayList();

            strCond =
                "height > {0} and height < {1} and width > {2} and width < {3}";
            strWhere = String.Format(strCond, CultureSupport.FromDouble(w1), CultureSupport.FromDouble(w2), CultureSupport.FromDouble(hh1), CultureSupport.FromDouble(hh2));
            query = String.Format("select * from output_set where {0}", strWhere);
            // The swapped query appends to the same setsList, so a set matching both orientations
            // appears twice; both copies score the same, and the strict comparison below keeps the
            // first.
            ReadOutputSets(query, setsList);

            for(int i = 0; i < setsWidthXAngle.Count; i++)
            {
                OutputSetData os = (OutputSetData)setsWidthXAngle[i];

                for(int j = 0; j < setsList.Count; j++)
                {
                    OutputSetData osX = (OutputSetData)setsList[j];
					if (osX.ID == os.ID)
						setsList.Add(os);
                }
            }

            // With no candidates, outputSet is left unchanged.
            if(setsList.Count == 0)
                return false;

            // The distance starts at 2*range. Each candidate had both sides within range in at
            // least one orientation, so its score there is below 2*range, and the first candidate
            // always sets nIndex.
            double d = range * 2.0;
            int nIndex = -1;

            for(int i = 0; i < setsList.Count; i++)
            {
                OutputSetData os = (OutputSetData)setsList[i];
                // tmp scores the set as stored and tmp1 scores it rotated. Example: side1=10,
                // side2=15 and a set 14.5 wide by 10.2 high give tmp=4.5+4.8=9.3 and
                // tmp1=0.5+0.2=0.7.
                double tmp = Math.Abs(os.Width - side1) + Math.Abs(os.Height - side2);


                double tmp1 = Math.Abs(os.Width - side2) + Math.Abs(os.Height - side1);

                // An exact match in either orientation ends the search at once.
                if(tmp == 0 || tmp1 == 0)
                {
                    outputSet.Copy(os);
                    return true;
                }
                // The rotated score is tried only when the unrotated one does not improve on the
                // best; ties keep the earlier set.
                if(tmp < d)
                {
                    d = tmp;
                    nIndex = i;
                }
                else if (tmp1 < d)
                {
                    d = tmp1;
                    nIndex = i;
                }
            }

            OutputSetData nos = (OutputSetData)setsList[nIndex];
            outputSet.Copy(nos);
            return true;
        }

		/// <summary>
		/// Returns a new, possibly empty list of sets of outputType whose width and height each lie
		/// within 0.01 of the given values; sides are not swapped here. Rows come without sep_sheet
		/// columns, so ReadOutputSetData sets CreateSepSheet to false for each.
		/// </summary>
		public ArrayList FindOutputSet (double width, double height, OutputTypes outputType)
		{
            ArrayList setsList = new ArrayList();

            string query = String.Format(
                "select * from output_set where abs(width-{1})<={0} and " +
                "abs(height-{2})<={0} and output_type={3}",
                CultureSupport.FromDouble(0.01),
                CultureSupport.FromDouble(width),
                CultureSupport.FromDouble(height),
                (long)outputType);
			ReadOutputSets(query, setsList);

			return setsList;
		}

        /// <summary>
        /// Reads only the sep_sheet flag into CreateSepSheet. The result says whether a row was
        /// found; an error while reading the column is printed but does not change that result.
        /// </summary>
        private bool ReadSepSheetData(OutputSetData outputSet)
        {
            bool readSucessful = false;
            string strSql = String.Format("select * from sep_sheet where Output_set_id = {0}", outputSet.ID);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            OdbcDataReader reader = command.ExecuteReader();
            try {
                readSucessful = reader.Read();
                if (readSucessful) {
                    outputSet.CreateSepSheet = reader.GetInt32(reader.GetOrdinal("sep_sheet")) > 0;
                }
            } catch(Exception E) {
                Console.WriteLine(E.Message);
            } finally {
                reader.Close();
            }

            return readSucessful;
        }

        /// <summary>
        /// Order matters here: AddNewSepSheet keys its row by the ID that AddNewOutputSet stored on
        /// outputSet. Returns that ID, or 0 if either step fails; a failed second step leaves the
        /// output_set row in place.
        /// </summary>
        public long NewOutputSet(OutputSetData outputSet)
        {
            long nID = 0;

            if((nID = AddNewOutputSet(outputSet)) > 0)
                nID = AddNewSepSheet(outputSet);
            return nID;
        }

        public long AddNewOutputSet(OutputSetData outputSet)
        {
            long nID = 0;

            // The ID is not listed, so the database assigns it.
            string strSql = String.Format("insert into " + "output_set ") + InsertSqlStr(outputSet);

            OdbcCommand command = new OdbcCommand(strSql, m_connection);

            try {
                // Exactly one affected row counts as success; the generated ID is then looked up
                // by Cm_Display and written to outputSet.ID as well as returned, and stays 0 if
                // the lookup finds nothing.
                if(command.ExecuteNonQuery() == 1)
                {
                    nID =outputSet.ID = ReadOutputSetID(outputSet.CmDisplay);
                }
            } catch(Exception E)
            {
                Console.WriteLine(E.ToString());
            }
            return nID;
        }

        /// <summary>
        /// Stores CreateSepSheet as 1 or 0 under outputSet.ID; returns that ID when exactly one row
        /// is inserted, else 0.
        /// </summary>
        public long AddNewSepSheet(OutputSetData outputSet)
        {
            long nID = 0;
            string strSql = String.Format("insert into sep_sheet (Output_Set_Id,Sep_Sheet) values ({0}, {1})",
                outputSet.ID, outputSet.CreateSepSheet ? 1 : 0);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            try {
                if (command.ExecuteNonQuery() == 1)
                    nID = outputSet.ID;
            } catch (Exception E) {
                nID = 0;
                Console.WriteLine(E.ToString());
            }
            return nID;
        }

        /// <summary>
        /// Returns true only if both updates change exactly one row. A set with no sep_sheet row
        /// updates 0 rows in the second step and returns false, after output_set has already been
        /// changed.
        /// </summary>
        public bool UpdateOutputSet(OutputSetData outputSet)
        {
            bool bRes = false;
            if((bRes = UpdateOutputSetData(outputSet)) == true)
                bRes = UpdateSepSheetData(outputSet);

            return bRes;
        }

        private bool UpdateOutputSetData(OutputSetData outputSet)
        {
            long id = outputSet.ID;
            string strSql = "";

            strSql = String.Format("update output_set set ");
            // UpdateSqlStr ends with a space, which lets the WHERE clause be appended directly.
            strSql += UpdateSqlStr(outputSet);

            strSql += String.Format("where Output_set_id = {0}", id);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);

            bool bRes = false;

            try
            {
                bRes = (command.ExecuteNonQuery()== 1);
            }catch(Exception E)
            {
                Console.WriteLine(E.ToString());
            }
            return bRes;
        }

        private bool UpdateSepSheetData(OutputSetData outputSet)
        {
            string strSql = String.Format(@"update sep_sheet set sep_sheet={0} where output_set_id = {1}",
                outputSet.CreateSepSheet ? "1" : "0", outputSet.ID);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            bool bRes = false;

            try {
                bRes = (command.ExecuteNonQuery() == 1);
            } catch (Exception E) {
                Console.WriteLine(E.ToString());
            }
            return bRes;
        }

        /// <summary>
        /// The five deletes run in this order whatever the earlier ones return; their results are
        /// dropped, and each catches and prints its own errors.
        /// </summary>
        public void RemoveOutputSet(long outputSetId)
        {
            DeleteOutputSet(outputSetId);
            DeleteSepSheep(outputSetId);
            DeleteOutputSetPapers(outputSetId);
            DeleteFromMachineWidth(outputSetId);
            DeleteFromDefaultMachine(outputSetId);
        }

        /// <summary>
        /// Any number of deleted rows, including none, is accepted.
        /// </summary>
        public  void DeleteFromMachineWidth(long outputSetId)
        {
            string strSql = String.Format("DELETE FROM Machine_Width WHERE Output_Set_Id = {0}", outputSetId);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            command.CommandText = strSql; 
            try {
                command.ExecuteNonQuery();
            }      
            catch(Exception E)
            {
                Console.WriteLine(E.ToString());
            }
        }

        public  void DeleteFromDefaultMachine(long outputSetId)
        {
            string strSql = String.Format("DELETE FROM Default_Machine WHERE Output_Set_Id = {0}", outputSetId);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            command.CommandText = strSql; 
            try {
                command.ExecuteNonQuery();
            }      
            catch(Exception E)
            {
                Console.WriteLine(E.ToString());
            }
        }

        /// <summary>
        /// True only when exactly one output_set row was deleted.
        /// </summary>
        public  bool DeleteOutputSet(long outputSetId)
        {
            bool bRes = false;
            string strSql = String.Format("DELETE FROM output_set WHERE Output_Set_Id = {0}", outputSetId);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            try {
                bRes = (command.ExecuteNonQuery() == 1);
            }     
            catch(Exception E) {
                bRes = false;
                Console.WriteLine(E.ToString());
            }
            return bRes;
        }

        public bool DeleteSepSheep(long outputSetId)
        {
            bool bRes = false;
            string strSql = String.Format("DELETE FROM sep_sheet WHERE Output_Set_Id = {0}", outputSetId);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            try {
                bRes = (command.ExecuteNonQuery()== 1);
            } catch(Exception E) {
                bRes = false;
                Console.WriteLine(E.ToString());
            }
            return bRes;
        }

        /// <summary>
        /// Fills list with four booleans: index 0 is always false and indexes 1 to 3 mark paper
        /// surfaces. With no rows for the set all three are true; otherwise only the stored
        /// surfaces are. Example: rows with Paper_Surface 1 and 3 give false,true,false,true. A
        /// Paper_Surface above 3 makes the indexer throw, which is printed and returns false.
        /// </summary>
        public bool ReadOutputSetPapers(long outputSetId, ArrayList list)
        {
            bool bRes = false;

            string strSql = "";

			strSql = String.Format("SELECT * from output_set_paper where Output_Set_Id = {0}",outputSetId);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            OdbcDataReader reader = command.ExecuteReader();
            try {
                list.Clear(); // delete all items
                //The first element of the list always equals zero
                list.Add(false);

                for(int i = 1; i <= 3; i++) {
                    // Every surface defaults to selected when the set has no paper rows, and to
                    // unselected otherwise.
                    list.Add(!reader.HasRows);
                }
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int nIndex = reader.GetInt32(reader.GetOrdinal("Paper_Surface"));
                        list[nIndex] = true;
                    }
                }
                bRes = true;
            } catch(Exception E) {
                Console.WriteLine(E.ToString());
            } finally {
                reader.Close();
            }

            return bRes;
        }

        /// <summary>
        /// Replaces the set's paper rows with those marked in list, using ReadOutputSetPapers'
        /// layout. Rows are inserted only when some entry from index 1 on is false, so an all-true
        /// list stores no rows, which reads back as all true. Example: false,true,false,true
        /// inserts surfaces 1 and 3. The first failed insert returns false and keeps the rows
        /// already added.
        /// </summary>
        public bool UpdateOutputSetPapers(long outputSetId, ArrayList list)
        {
            DeleteOutputSetPapers(outputSetId);
            if(list.IndexOf(false, 1) >= 1)
            {
                for(int i = 1; i <= 3; i++)
                {
                    if((bool)list[i] == true)
                    {
                        if(NewOutputSetPaper(outputSetId, i) == false)
                            return false;
                    }
                }
            }
            return true;
        }

		/// <summary>
		/// Any return value other than -1 counts as success, so deleting zero rows succeeds.
		/// </summary>
		private bool DeleteOutputSetPapers(long outputSetId)
		{
			bool bRes;

			string strSql = String.Format("DELETE FROM output_set_paper WHERE Output_Set_Id = {0}", outputSetId);
			OdbcCommand command = new OdbcCommand(strSql, m_connection);
            command.CommandText = strSql; 
            try
            {
				bRes = (command.ExecuteNonQuery()!= -1);
            }catch(Exception E)
            {
                bRes = false;
                Console.WriteLine(E.ToString());
            }
			return bRes;
		}

        /// <summary>
        /// LinkedToObject in the base class judges the count query.
        /// </summary>
        public bool LinkedToJob(long outputsetID)
        {
            string strSql = string.Format("select count(*) from job where output_set_id = {0}", outputsetID);

            return LinkedToObject(strSql);
        }
        /// <summary>
        /// Always checks with OutputTypes.Pictures, whatever the set's own type.
        /// </summary>
        public bool LinkedToSegmentCombo(long outputsetID)
        {
            DBSegmentOrder dbSegment = new DBSegmentOrder(m_connection);

            return dbSegment.ReferencedInSegmentComboItem(OutputTypes.Pictures, outputsetID);
        }
        public bool LinkedToSegmentOrder(long outputsetID)
        {
            DBSegmentOrder dbSegment = new DBSegmentOrder(m_connection);

            return dbSegment.ReferencedInSegmentOrder(false, OutputTypes.Pictures, outputsetID);

        }

        /// <summary>
        /// ContactSheet and Pictures are treated as one group: asking for either counts sets of
        /// both types that use templateId.
        /// </summary>
        public bool ReferencedInOutputset(OutputTypes type, long templateId)
        {
            string strOutputType = "";

            if (type == OutputTypes.ContactSheet || type == OutputTypes.Pictures)
                strOutputType = string.Format("(output_type = {0} or output_type = {1})", (int)OutputTypes.ContactSheet, (int)OutputTypes.Pictures);
            else
               strOutputType = string.Format("output_type = {0}",(int)type);


            string strSql = string.Format("select count(*) from output_set where {0} and template_id = {1}", strOutputType, templateId);

            return LinkedToObject(strSql);
        }

        /// <summary>
        /// Copies the current reader row into outputSet. Sep_Sheet is optional: when the query
        /// lacks it, GetOrdinal throws and the catch sets CreateSepSheet to false, as it also does
        /// for ordinal 0.
        /// </summary>
        protected void ReadOutputSetData(OdbcDataReader reader, OutputSetData outputSet)
        {
            outputSet.ID = reader.GetInt32(reader.GetOrdinal("Output_Set_Id"));
            outputSet.Ordering = reader.GetInt32(reader.GetOrdinal("Ordering"));
            outputSet.Width = reader.GetDouble(reader.GetOrdinal("Width"));
            outputSet.Height = reader.GetDouble(reader.GetOrdinal("Height"));
            outputSet.CmDisplay = reader.GetString(reader.GetOrdinal("Cm_Display"));
            outputSet.InchDisplay = reader.GetString(reader.GetOrdinal("Inch_Display"));
            outputSet.TemplateId = reader.GetInt32(reader.GetOrdinal("Template_Id"));
            outputSet.OutputType = (OutputTypes)reader.GetInt32(reader.GetOrdinal("Output_Type"));
            try
            {
                int ordinal = reader.GetOrdinal("Sep_Sheet");
                if (ordinal > 0)
                    outputSet.CreateSepSheet = reader.GetInt32(ordinal) > 0;
                else
                    outputSet.CreateSepSheet = false;
            } 
            catch (Exception e)
            {
                string msg = e.Message;
                outputSet.CreateSepSheet = false;
            }
		}

        /// <summary>
        /// Builds the SET list: text goes through ProtectWordForDB into N'' literals and doubles
        /// through CultureSupport.FromDouble. The ID is left out, and the trailing space after
        /// Output_Type is needed by the caller's concatenation.
        /// </summary>
        protected string UpdateSqlStr(OutputSetData outputSet)
        {
            string strCmDisplay = ProtectWordForDB(outputSet.CmDisplay);
            string strInchDisplay = ProtectWordForDB(outputSet.InchDisplay);
            string strSql = "";
            strSql += String.Format("Ordering = {0}, ", Convert.ToInt32(outputSet.Ordering));
            strSql += String.Format("Width = {0}, ", CultureSupport.FromDouble(outputSet.Width));
            strSql += String.Format("Height = {0}, ", CultureSupport.FromDouble(outputSet.Height));
            strSql += String.Format("Cm_Display = N'{0}', ", Convert.ToString(strCmDisplay));
            strSql += String.Format("Inch_Display = N'{0}', ", Convert.ToString(strInchDisplay));
            strSql += String.Format("Template_Id = {0}, ", Convert.ToInt32(outputSet.TemplateId));
            strSql += String.Format("Output_Type = {0} ", Convert.ToInt32(outputSet.OutputType));
            return strSql;
        }

        /// <summary>
        /// Column names and values follow the same order; Output_Set_Id is omitted so the database
        /// generates it.
        /// </summary>
        protected string InsertSqlStr(OutputSetData outputSet)
        {
            string strCmDisplay = ProtectWordForDB(outputSet.CmDisplay);
            string strInchDisplay = ProtectWordForDB(outputSet.InchDisplay);
            string strSql = "";
            strSql = "(Ordering, Width, Height, Cm_Display, Inch_Display, Output_Type, Template_Id) ";
            strSql += String.Format("values ({0}, {1}, {2}, N'{3}', N'{4}', {5}, {6})",
                Convert.ToInt32(outputSet.Ordering),
                CultureSupport.FromDouble(outputSet.Width),
                CultureSupport.FromDouble(outputSet.Height),
                Convert.ToString(strCmDisplay),
                Convert.ToString(strInchDisplay),
                Convert.ToInt32(outputSet.OutputType),
                outputSet.TemplateId);
            return strSql;
        }
 
        /// <summary>
        /// Links one surface number to the set; true only when exactly one row is inserted.
        /// </summary>
        protected bool NewOutputSetPaper(long outputSetId, long paperSurface)
        {
            bool bRes = false;
            string strSql = String.Format("insert into output_set_paper (output_set_id, paper_surface) values ({0}, {1})",
                outputSetId, paperSurface);
            OdbcCommand command = new OdbcCommand(strSql, m_connection);
            try {
                bRes = (command.ExecuteNonQuery() == 1);
            } catch(Exception E) {
                Console.WriteLine(E.ToString());
            }
            return bRes;
        }

		/// <summary>
		/// Returns the number of rows in output_set table
		/// </summary>
		/// <returns></returns>
		public int GetOutputsetsCount()
		{
			// Stays -1 when the query fails; the error is shown in a message box rather than
			// printed.
			int totalCount = -1;
			try
			{
				// The scalar is unboxed straight to int, so any other result type for count(*)
				// throws InvalidCastException, which the catch turns into a message box and -1.
				totalCount = (int)new OdbcCommand(_select_count, m_connection).ExecuteScalar();
			}
			catch(Exception e) { System.Windows.Forms.MessageBox.Show(e.Message, "Error", 
								   System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);}
           
			return totalCount;
		}
    }
}
