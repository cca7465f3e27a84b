/*
 * Reads and writes the per-segment lookup lists in Segment_Sub, Segment_Custom_Data and
 * Segment_Other_Type, plus per-photographer combos with their items and à la carte entries, over
 * the ODBC connection held by the DBTable base. Numeric keys and enum values are formatted
 * straight into the SQL text, while a free-text name travels as the single positional ? parameter.
 * Inserts do not return a key: each New method runs its insert and, only when exactly one row was
 * affected, looks the new key up again by the values it just wrote, giving 0 on failure. List
 * readers append to a caller-supplied list, and the Linked methods ask whether order or
 * special-photo rows reference an entry.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Odbc;

namespace TelbeLia.Database {
    /// <summary>
    /// Uses m_connection and the helpers RunCommand, RunCommandSingleRow, ReadSingleValueStr,
    /// ReadSingleValueLong, ReadIdFromName, ObjectExists and LinkedToObject from DBTable; each
    /// method here builds a new command on that shared connection per call.
    /// </summary>
    public class DBSegment : DBTable {
        /// <summary>
        /// constructor of DBSegment
        /// </summary>
        public DBSegment(OdbcConnection MyConnection)
            : base(MyConnection) {
        }

        /// <summary>
        /// Inserts a sub-segment and returns its key, found afterwards by segment and name; for
        /// segmentId 4 the SQL ends in values (4, ?). Returns 0 when the insert did not affect
        /// exactly one row or the lookup fails, and two sub-segments of one segment with the same
        /// name resolve to whichever row the query returns first.
        /// </summary>
        public long NewSubSegment(long segmentId, string name) {
            long id = 0;
            string name1 = ProtectWordForDB(name);
            string sql = string.Format("insert into Segment_Sub (Segment_Id, Name) " +
                "values ({0}, ?)", segmentId);            
            if (RunNameCommandSingleRow(sql, name))
                id = ReadIdByName(string.Format("select Sub_Segment_Id from Segment_Sub where Segment_Id = {0} and Name = ?", segmentId), name);
            return id;
        }

        /// <summary>
        /// Executes a statement whose only parameter is the name and reports true only when exactly
        /// one row was affected, so zero or several rows both count as failure.
        /// </summary>
        private bool RunNameCommandSingleRow(string sql, string name) {
            OdbcCommand command = new OdbcCommand(sql, m_connection);
            // ODBC binds parameters by position, so "Name" is only a label and this value fills
            // the single ? in the SQL; a null name is sent as DBNull so the column receives SQL
            // NULL.
            command.Parameters.Add("Name", OdbcType.NVarChar).Value = (object)name ?? DBNull.Value;
            try {
                return command.ExecuteNonQuery() == 1;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Runs a select whose one ? is the name and converts the first column of the first row to
        /// long. No row makes ExecuteScalar return null, which Convert.ToInt64 turns into 0; a NULL
        /// or non-numeric value throws and is caught, also giving 0, so 0 means "not found".
        /// </summary>
        private long ReadIdByName(string sql, string name) {
            OdbcCommand command = new OdbcCommand(sql, m_connection);
            command.Parameters.Add("Name", OdbcType.NVarChar).Value = (object)name ?? DBNull.Value;
            try {
                return Convert.ToInt64(command.ExecuteScalar());
            } catch {
                return 0;
            }
        }
        /// <summary>
        /// Searches by name alone across all segments, unlike the segment-scoped lookup inside
        /// NewSubSegment.
        /// </summary>
        public long ReadSubSegmentId(string name) {
            return ReadIdFromName("Segment_Sub", "Name", "Sub_Segment_Id", name);
        }
        /// <summary>
        /// Appends one entry per sub-segment of the segment, sorted by name, without clearing the
        /// list first.
        /// </summary>
        public bool ReadSubSegments(long segmentId, NameIDList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Sub where segment_id = {0} order by name", segmentId);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            // The reader is opened outside the try, so a failing query throws to the caller
            // instead of returning false.
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool retValue = true;
            try {
                while (myReader.Read()) {
                    long id = myReader.GetInt32(myReader.GetOrdinal("Sub_Segment_Id"));
                    // A NULL name makes GetString throw; the catch then returns false, and entries
                    // added for earlier rows stay in the list.
                    string name = myReader.GetString(myReader.GetOrdinal("name"));
                    //add a item
                    list.AddItem(id, name);
                }
            } catch {
                retValue = false;
            } finally {
                // Closing in finally releases the reader whether or not a row failed.
                myReader.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Renames by key; true only when exactly one row changed, so an unknown id gives false.
        /// </summary>
        public bool UpdateSubSegment(long id, string name) {
            string sql = string.Format("update Segment_Sub set name = ? where Sub_Segment_Id = {0}", id);
            OdbcCommand myOleCommand = new OdbcCommand(sql, m_connection);
            bool retValue = RunNameCommandSingleRow(sql, name);
            if (!retValue)
                return false;
            return true;
        }

        /// <summary>
        /// Deletes only the sub-segment row; references checked by LinkedSubSegmentToSegmentOrder
        /// and LinkedSubSegmentToSpecial are not looked at here, so callers ask those first if they
        /// need to.
        /// </summary>
        public void RemoveSubSegment(long id) {
            string sql = "";
            sql = string.Format("DELETE FROM Segment_Sub WHERE Sub_Segment_Id = {0}", id);
            RunCommand(sql);
        }

        /// <summary>
        /// Asks the base ObjectExists with table, key column and key.
        /// </summary>
        public bool SubSegmentExists(long id) {
            return ObjectExists("Segment_Sub", "Sub_Segment_Id", id);
        }

        /// <summary>
        /// Stores the category as its int value next to the segment; for segment 5 and Person the
        /// SQL ends in values (5, 3, ?). The key is then read back through ReadCustomDataId, and 0
        /// means the insert or lookup failed.
        /// </summary>
        public long NewCustomData(long segmentId, CustomDataCategory category, string name) {
            long id = 0;
            string sql = string.Format("insert into Segment_Custom_Data (Segment_Id, Category, Name) " +
                "values ({0}, {1}, ?)", segmentId, (int)category);
            if (RunNameCommandSingleRow(sql, name))
                id = ReadCustomDataId(segmentId, category, name);
            return id;         
        }
        /// <summary>
        /// Matches segment, category and name together, so the same name may exist once per
        /// category; Class becomes category=2 in the SQL.
        /// </summary>
        public long ReadCustomDataId(long segmentId, CustomDataCategory category, string name) {
            string sql = string.Format("select data_id from segment_custom_data where  segment_id={0} and category={1} and name=?",
                segmentId, (int)category);
            long id=ReadIdByName(sql, name);            
            return id;
        }
        /// <summary>
        /// Appends the entries of one category, sorted by name, with the same failure rules as
        /// ReadSubSegments.
        /// </summary>
        public bool ReadCustomData(long segmentId, CustomDataCategory category, NameIDList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Custom_Data where segment_id = {0} and Category = {1} order by name",
                segmentId, (int)category);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool retValue = true;
            try {
                while (myReader.Read()) {
                    long id = myReader.GetInt32(myReader.GetOrdinal("Data_Id"));
                    string name = myReader.GetString(myReader.GetOrdinal("name"));
                    //add a item
                    list.AddItem(id, name);
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            return retValue;
        }
        /// <summary>
        /// Changes only the name; segment and category stay as they are.
        /// </summary>
        public bool UpdateCustomData(long id, string name) {
            string sql = string.Format("update Segment_Custom_Data set name = ? where Data_Id = {0}", id);
            OdbcCommand myOleCommand = new OdbcCommand(sql, m_connection);
            bool retValue = RunNameCommandSingleRow(sql, name);
            if (!retValue)
                return false;
            return true;
        }
        /// <summary>
        /// Deletes a single custom entry by its key.
        /// </summary>
        public void RemoveCustomData(long id) {
            string sql = "";
            sql = string.Format("DELETE FROM Segment_Custom_Data WHERE Data_Id = {0}", id);
            RunCommand(sql);
        }
        public bool CustomDataExists(long id) {
            return ObjectExists("segment_custom_data", "data_id", id);
        }

        /// <summary>
        /// Inserts an other-type row and resolves its key by segment and name, returning 0 when
        /// either step fails.
        /// </summary>
        public long NewOtherType(long segmentId, string name) {
            long id = 0;
            string sql = string.Format("insert into Segment_Other_Type (Segment_Id, Name) " +
                "values ({0}, ?)", segmentId);
            if (RunNameCommandSingleRow(sql, name))
                id = ReadOtherTypeId(segmentId, name);
            return id;
        }
        /// <summary>
        /// Unlike ReadIdByName this converts with Convert.ToInt32 before widening, so a key above
        /// int.MaxValue throws an OverflowException that the catch turns into 0; a missing row also
        /// gives 0. The command is built inside the try, so any failure here yields 0.
        /// </summary>
        public long ReadOtherTypeId(long segmentId, string name) {
            string sql = "select other_id from segment_other_type where segment_id={0} and name=?";
            long id = 0;
            try {
                OdbcCommand command = new OdbcCommand(string.Format(sql, segmentId), m_connection);
                command.Parameters.Add("Name", OdbcType.NVarChar).Value = (object)name ?? DBNull.Value;
                id = Convert.ToInt32(command.ExecuteScalar());
            } catch {
                id = 0;
            }
            return id;
        }
        /// <summary>
        /// Returns the empty string when no row matches, the name is NULL or reading fails; only a
        /// failing ExecuteReader, which sits outside the try, reaches the caller.
        /// </summary>
        public string ReadOtherTypeName(long id) {
            string name = "";
            string sql = "";
            sql = string.Format("select Name from Segment_Other_Type where Other_Id = {0}", id);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            try {
                if (myReader.Read()) {
                    name = myReader.GetString(myReader.GetOrdinal("Name"));
                }
            } catch {
            } finally {
                myReader.Close();
            }
            return name;
        }
        /// <summary>
        /// Appends this segment's other types sorted by name; on a bad row returns false with
        /// earlier entries kept.
        /// </summary>
        public bool ReadOtherTypes(long segmentId, NameIDList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Other_Type where segment_id = {0} order by name", segmentId);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool retValue = true;
            try {
                while (myReader.Read()) {
                    long id = myReader.GetInt32(myReader.GetOrdinal("Other_Id"));
                    string name = myReader.GetString(myReader.GetOrdinal("name"));
                    //add a item
                    list.AddItem(id, name);
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Renames by key, true only when exactly one row changed.
        /// </summary>
        public bool UpdateOtherType(long id, string name) {
            string sql = string.Format("update Segment_Other_Type set Name = ? where Other_Id = {0}", id);
            OdbcCommand myOleCommand = new OdbcCommand(sql, m_connection);
            bool retValue = RunNameCommandSingleRow(sql, name);
            if (!retValue)
                return false;
            return true;
        }

        /// <summary>
        /// Deletes one other type by key.
        /// </summary>
        public void RemoveOtherType(long id) {
            string sql = "";
            sql = string.Format("DELETE FROM Segment_Other_Type WHERE Other_Id = {0}", id);
            RunCommand(sql);
        }
        //combos
        public long NewCombo(long segmentId, long photographerId, string name) {
            // A combo belongs to a photographer (Contact_Id) within a segment, and its key is
            // resolved by segment, name and photographer, so equal names under different
            // photographers stay apart; segment 1 and photographer 12 give values (1, 12, ?).
            long id = 0;
            string sql = string.Format("insert into Segment_Combo (Segment_Id, Contact_Id, Name) " +
                "values ({0}, {1}, ?)", segmentId, photographerId);
            if (RunNameCommandSingleRow(sql, name))
                id = ReadComboId(segmentId, name, photographerId);
            return id;
        }
        /// <summary>
        /// Finds one photographer's combo by name; 0 when none matches or the value cannot be
        /// converted.
        /// </summary>
        public long ReadComboId(long segmentId, string name, long photographerId) {
            string sql = string.Format("select combo_id from segment_combo where segment_id={0} and name=? and contact_id={1}",
                segmentId, photographerId);
            long id = ReadIdByName(sql, name);
            return id;
        }
        /// <summary>
        /// Matches the name across every photographer of the segment, so when several share a name
        /// the first row the query returns supplies the key.
        /// </summary>
        public long ReadComboId(long segmentId, string name) {
            string sql = string.Format("select combo_id from segment_combo where segment_id={0} and name=?",
                segmentId);
            long id = ReadIdByName(sql, name);
            return id;
        }
        /// <summary>
        /// Reads the name through the base ReadSingleValueStr.
        /// </summary>
        public string ReadComboName(long id) {
            string sql = string.Format("select Name from Segment_Combo where Combo_Id = {0}", id);
            string name = ReadSingleValueStr(sql);
            return name;
        }
        /// <summary>
        /// Fills data from the row keyed by data.ID, then appends that combo's items to data.Items
        /// without clearing it. The items are read only after this reader is closed, so one reader
        /// is open at a time. The result reflects only the combo row: a missing row leaves data
        /// unchanged and still returns true, and the items' own result is not used.
        /// </summary>
        public bool ReadCombo(Objects.SegmentComboData data) {
            string sql = "";            
            sql = string.Format("select * from Segment_Combo where Combo_Id = {0}", data.ID);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool retValue = true;
            try {
                if (myReader.Read()) {
                    ReadComboData(myReader, data);                    
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            ReadComboItems(data.ID, data.Items);
            return retValue;            
        }
        /// <summary>
        /// Loads one photographer's combos in name order; items are not loaded, only ID and Name.
        /// </summary>
        public bool ReadCombos(long segmentId, long photographerId, System.Collections.ArrayList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Combo where segment_id = {0} and Contact_Id = {1} order by name", segmentId, photographerId);
            return InternalReadCombos(sql, list);
        }
        /// <summary>
        /// Loads every photographer's combos of the segment ordered by Contact_Id, though the
        /// loaded objects do not carry Contact_Id.
        /// </summary>
        public bool ReadAllPhotographersCombos(long segmentId, System.Collections.ArrayList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Combo where segment_id = {0} order by Contact_Id", segmentId);
            return InternalReadCombos(sql, list);
        }
        /// <summary>
        /// Creates a new SegmentComboData per row and appends it; on a bad row returns false
        /// keeping what was already added.
        /// </summary>
        protected bool InternalReadCombos(string sql, System.Collections.ArrayList list) {
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            Objects.SegmentComboData data = null;
            bool retValue = true;
            try {
                while (myReader.Read()) {
                    data = new Objects.SegmentComboData();
                    ReadComboData(myReader, data);
                    list.Add(data);
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }        
            return retValue;
        }
        /// <summary>
        /// Renames by key, true only when exactly one row changed.
        /// </summary>
        public bool UpdateCombo(long id, string name) {
            string sql = string.Format("update Segment_Combo set Name = ? where Combo_Id = {0}", id);
            OdbcCommand myOleCommand = new OdbcCommand(sql, m_connection);
            bool retValue = RunNameCommandSingleRow(sql, name);
            if (!retValue)
                return false;
            return true;
        }
        /// <summary>
        /// Deletes the combo row and then every item with that Combo_Id, as two separate
        /// statements.
        /// </summary>
        public void RemoveCombo(long id) {
            string sql = "";
            sql = string.Format("DELETE FROM Segment_Combo WHERE Combo_Id = {0}", id);
            RunCommand(sql);
            sql = string.Format("DELETE FROM Segment_Combo_Item WHERE Combo_Id = {0}", id);
            RunCommand(sql);
        }
        /// <summary>
        /// Passes the loop counter as segmentId, so only combos of segment ids 0 and 1 are read,
        /// and removes each through RemoveCombo so their items go too.
        /// </summary>
        public void RemovePhotographerCombos(long photographerId) {
            for (int i = 0; i < 2; i++) {
                // A new list on each pass, because ReadCombos appends rather than replaces.
                System.Collections.ArrayList list = new System.Collections.ArrayList();                
                ReadCombos(i, photographerId, list);                
                for (int j = 0; j < list.Count; j++) {
                    Objects.SegmentComboData data = (Objects.SegmentComboData)list[j];
                    RemoveCombo(data.ID);
                }
            }
        }
        /// <summary>
        /// Sets only ID and Name; other fields of data keep their prior values.
        /// </summary>
        protected void ReadComboData(OdbcDataReader reader, Objects.SegmentComboData data) {
            //Segment_Combo fields
            data.ID = reader.GetInt32(reader.GetOrdinal("Combo_Id"));
            data.Name = reader.GetString(reader.GetOrdinal("Name"));
        }
        /// <summary>
        /// Items have no text, so every value is formatted into the SQL; combo 7 with DetailsId 15
        /// and 2 copies puts 7, 15 and 2 in their columns. The key is then found by matching all
        /// five values, so a second item identical to an earlier one in the same combo cannot be
        /// told apart.
        /// </summary>
        public long NewComboItem(long comboId, Objects.SegmentComboItemData data) {
            long id = 0;
            string sql = string.Format("insert into Segment_Combo_Item (Combo_Id, Print_Type, Details, Copies, Paper_Surface) " +
                "values ({0}, {1}, {2}, {3}, {4})", 
                comboId, (int)data.PrintType, data.DetailsId, data.Copies, (int)data.PaperSurface);
            if (RunCommandSingleRow(sql))
                id = ReadComboItemId(comboId, data);
            return id;
        }
        /// <summary>
        /// Starts false and turns true only after all rows are read, so an error part way returns
        /// false with earlier items already appended.
        /// </summary>
        public bool ReadComboItems(long comboId, System.Collections.ArrayList list) {
            string sql = "";            
            sql = string.Format("select * from Segment_Combo_Item where Combo_Id = {0}", comboId);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            Objects.SegmentComboItemData data = null;
            bool retValue = false;
            try {
                while (myReader.Read()) {
                    data = new Objects.SegmentComboItemData();
                    ReadComboItemData(myReader, data);
                    list.Add(data);
                }
                retValue = true;
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            return retValue;            
        }
        /// <summary>
        /// Looks the key up through the base ReadSingleValueLong using the same five values
        /// NewComboItem wrote.
        /// </summary>
        public long ReadComboItemId(long comboId, Objects.SegmentComboItemData data) {
            string sql = string.Format("select Item_Id from Segment_Combo_Item where Combo_Id = {0} and Print_Type = {1}" +
                " and Details = {2} and Copies = {3} and Paper_Surface = {4}",
                comboId, (int)data.PrintType, data.DetailsId, data.Copies, (int)data.PaperSurface);
            long id = ReadSingleValueLong(sql);            
            return id;
        }
        /// <summary>
        /// Rewrites all four values at once, keeping Combo_Id; true only when exactly one row
        /// changed.
        /// </summary>
        public bool UpdateComboItem(long id, Objects.SegmentComboItemData data) {
            string sql = string.Format("update Segment_Combo_Item set Print_Type={0},Details={1}, Copies={2}, Paper_Surface={3} where Item_Id={4}",
                (int)data.PrintType, data.DetailsId, data.Copies, (int)data.PaperSurface, id);
            return RunCommandSingleRow(sql);
        }
        /// <summary>
        /// Deletes one item by key.
        /// </summary>
        public void RemoveComboItem(long id) {
            string sql = string.Format("DELETE FROM Segment_Combo_Item WHERE Item_Id = {0}", id);
            RunCommand(sql);
        }
        /// <summary>
        /// Casting an int to an enum in C# accepts any value, so unknown Print_Type or
        /// Paper_Surface codes load without error.
        /// </summary>
        protected void ReadComboItemData(OdbcDataReader reader, Objects.SegmentComboItemData data) {
            data.ID = reader.GetInt32(reader.GetOrdinal("item_Id"));
            data.PrintType = (Objects.OutputTypes)reader.GetInt32(reader.GetOrdinal("Print_Type"));
            data.DetailsId = reader.GetInt32(reader.GetOrdinal("Details"));
            data.Copies = reader.GetInt32(reader.GetOrdinal("Copies"));
            data.PaperSurface = (Objects.PaperSurfaces)reader.GetInt32(reader.GetOrdinal("Paper_Surface"));
        }
        //alacartes
        public long NewALaCarte(long segmentId, long photographerId, Objects.SegmentAlacarteData data) {
            // Stores name, print type, details and paper surface for one photographer in a
            // segment, then resolves the key by segment, name and photographer; 0 on any failure.
            long id = 0;
            string sql = string.Format("insert into Segment_Alacarte (Segment_Id, Contact_Id, Name, Print_Type, Details, Paper_Surface) "+
                "values ({0}, {1}, ?, {2}, {3}, {4})",
                segmentId, photographerId, (int)data.PrintType, data.DetailsId, (int)data.PaperSurface);
            if (RunNameCommandSingleRow(sql, data.Name))
                id = ReadALaCarteId(segmentId, data.Name, photographerId);
            return id;
        }
        /// <summary>
        /// Same lookup rules as ReadIdByName: 0 when nothing matches.
        /// </summary>
        public long ReadALaCarteId(long segmentId, string name, long photographerId) {
            string sql = string.Format("select Item_Id from Segment_Alacarte where segment_id={0} and name=? and contact_id={1}",
                segmentId, photographerId);
            long id = ReadIdByName(sql, name);
            return id;
        }
        /// <summary>
        /// Reads the stored name through ReadSingleValueStr.
        /// </summary>
        public string ReadALaCarteName(long id) {
            string sql = string.Format("select Name from Segment_Alacarte where Item_Id = {0}", id);
            string name = ReadSingleValueStr(sql);
            return name;
        }
        /// <summary>
        /// Fills data from the row keyed by data.ID; a missing row leaves data unchanged and still
        /// returns true.
        /// </summary>
        public bool ReadALaCarte(Objects.SegmentAlacarteData data) {
            string sql = "";
            sql = string.Format("select * from Segment_Alacarte where Item_Id = {0}", data.ID);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool retValue = true;
            try {
                if (myReader.Read()) {
                    ReadALaCarteData(myReader, data);
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            return retValue;
        }
        /// <summary>
        /// Appends one photographer's à la carte entries in name order; a bad row returns false
        /// with earlier entries kept.
        /// </summary>
        public bool ReadALaCartes(long segmentId, long photographerId, System.Collections.ArrayList list) {
            string sql = "";
            sql = string.Format("select * from Segment_Alacarte where segment_id = {0} and Contact_Id = {1} order by name", segmentId, photographerId);
            OdbcCommand myCommand = new OdbcCommand(sql, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            Objects.SegmentAlacarteData data = null;
            bool retValue = true;
            try {
                while (myReader.Read()) {
                    data = new Objects.SegmentAlacarteData();
                    ReadALaCarteData(myReader, data);
                    list.Add(data);
                }
            } catch {
                retValue = false;
            } finally {
                myReader.Close();
            }
            return retValue;
        }
        /// <summary>
        /// The ? is the first placeholder, so the name binds there while the paper surface is
        /// formatted in; print type and details stay unchanged.
        /// </summary>
        public bool UpdateALaCarte(long id, string name, Objects.PaperSurfaces paper) {
            string sql = string.Format("update Segment_Alacarte set Name = ?, Paper_Surface = {0} where Item_Id = {1}", (int)paper, id);
            OdbcCommand myOleCommand = new OdbcCommand(sql, m_connection);
            bool retValue = RunNameCommandSingleRow(sql, name);
            if (!retValue)
                return false;
            return true;
        }
        /// <summary>
        /// Deletes one à la carte entry by key.
        /// </summary>
        public void RemoveALaCarte(long id) {
            string sql = "";
            sql = string.Format("DELETE FROM Segment_Alacarte WHERE Item_Id = {0}", id);
            RunCommand(sql);
        }
        /// <summary>
        /// As with combos, the loop counter is the segmentId, so only segments 0 and 1 are searched
        /// for this photographer's entries.
        /// </summary>
        public void RemovePhotographerALaCartes(long photographerId) {
            for (int i = 0; i < 2; i++) {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                ReadALaCartes(i, photographerId, list);
                for (int j = 0; j < list.Count; j++) {
                    Objects.SegmentAlacarteData data = (Objects.SegmentAlacarteData)list[j];
                    RemoveALaCarte(data.ID);
                }
            }
        }

        /// <summary>
        /// Overwrites each entry's Name in place from the record that DetailsId points to, chosen
        /// by PrintType. Pictures and Group take the output set's centimetre or inch display text
        /// depending on unit; Special and Package take that record's name; any other type keeps its
        /// stored name.
        /// </summary>
        public bool ReadALaCarteNames(System.Collections.ArrayList items, Objects.UnitTypes unit) {
            //get names for each alacarte item
            for (int i = 0; i < items.Count; i++) {
                Objects.SegmentAlacarteData data = (Objects.SegmentAlacarteData)items[i];
                if (data.PrintType == Objects.OutputTypes.Pictures ||
                    data.PrintType == Objects.OutputTypes.Group) {
                    // A new helper is made per item on the same connection, and the result of the
                    // read is not checked.
                    DBOutputSet dbios = new DBOutputSet(m_connection);
                    Objects.OutputSetData ios = new Objects.OutputSetData();
                    ios.ID = data.DetailsId;
                    dbios.ReadOutputSet(ios);
                    //for the units, need to set the right one for cm/inch
                    data.Name = (unit == Objects.UnitTypes.Cm) ? ios.CmDisplay : ios.InchDisplay;
                } else if (data.PrintType == Objects.OutputTypes.Special) {
                    DBSpecialPhoto dbsph = new DBSpecialPhoto(m_connection);
                    Objects.SpecialPhotoData sph = new Objects.SpecialPhotoData();
                    sph.ID = data.DetailsId;
                    dbsph.ReadSpecialPhoto(sph);
                    data.Name = sph.Name;
                } else if (data.PrintType == Objects.OutputTypes.Package) {
                    DBPackage dbpakg = new DBPackage(m_connection);
                    Objects.PackageData pkg = new Objects.PackageData();
                    pkg.ID = data.DetailsId;
                    dbpakg.ReadPackage(pkg);
                    data.Name = pkg.Name;
                }
            }
            // Reaches true whenever the loop finishes; exceptions from the helper reads propagate.
            return true;
        }
        /// <summary>
        /// Reads all five columns into data; a NULL in any of them throws to the caller's catch.
        /// </summary>
        protected void ReadALaCarteData(OdbcDataReader reader, Objects.SegmentAlacarteData data) {
            data.ID = reader.GetInt32(reader.GetOrdinal("Item_Id"));
            data.PrintType = (Objects.OutputTypes)reader.GetInt32(reader.GetOrdinal("Print_Type"));
            data.DetailsId = reader.GetInt32(reader.GetOrdinal("Details"));
            data.Name = reader.GetString(reader.GetOrdinal("Name"));
            data.PaperSurface = (Objects.PaperSurfaces)reader.GetInt32(reader.GetOrdinal("Paper_Surface"));
        }

        /// <summary>
        /// Counts customer_order rows for the segment and lets the base LinkedToObject decide from
        /// that count.
        /// </summary>
        public bool LinkedToSegmentOrder(long segmentId) {
            string sql = string.Format("select count(*) from customer_order where segment_id = {0}", segmentId);
            return LinkedToObject(sql);
        }
        /// <summary>
        /// Counts segment_order rows using this segment and sub-segment pair.
        /// </summary>
        public bool LinkedSubSegmentToSegmentOrder(long segmentId, long subSegmentId) {
            string sql = string.Format("select count(*) from segment_order where segment_id = {0} and Sub_Segment_id = {1}", segmentId, subSegmentId);
            return LinkedToObject(sql);
        }
        /// <summary>
        /// Counts special_photo rows using this segment and sub-segment pair.
        /// </summary>
        public bool LinkedSubSegmentToSpecial(long segmentId, long subSegmentId) {
            string sql = string.Format("select count(*) from special_photo where segment_id = {0} and Sub_Segment_id = {1}", segmentId, subSegmentId);
            return LinkedToObject(sql);
        }
        /// <summary>
        /// Delegates to DBSegmentOrder with false as first argument and OutputTypes.Other.
        /// </summary>
        public bool LinkedOtherToSegmentOrder(long id) {
            DBSegmentOrder seg = new DBSegmentOrder(m_connection);
            return seg.ReferencedInSegmentOrder(false, Objects.OutputTypes.Other, id);
        }

        /// <summary>
        /// Differs from LinkedOtherToSegmentOrder only by passing true as the first argument; both
        /// pass OutputTypes.Other.
        /// </summary>
        public bool LinkedComboToSegmentOrder(long id) {
            DBSegmentOrder seg = new DBSegmentOrder(m_connection);
            return seg.ReferencedInSegmentOrder(true, Objects.OutputTypes.Other, id);
        }



        /// <summary>
        /// Stored as its int value in the Category column; no member has the value 0.
        /// </summary>
        public enum CustomDataCategory:int {
            General = 1,
            Class = 2,
            Person = 3
        }
    }
}
