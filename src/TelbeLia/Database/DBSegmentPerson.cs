#define SCHOOL_OPERATION

using System.Collections;
using System.Data.Odbc;

using TelbeLia.Objects;

namespace TelbeLia.Database
{
    /// <summary>
    /// Summary description for DBSegmentPerson.
    /// </summary>
    public class DBSegmentPerson : DBTable
    {
        public DBSegmentPerson(OdbcConnection MyConnection) : base(MyConnection)
        {
        }

        public long NewPerson(SegmentPersonData data)
        {
            if (data.ExternalID == "" && data.FirstName == "" && data.LastName == "")
                return 0;
            if (data.ClassId == 0)
                return 0;

            string exId = ProtectWordForDB(data.ExternalID);
            string firstName = ProtectWordForDB(data.FirstName);
            string lastName = ProtectWordForDB(data.LastName);
            string roll = ProtectWordForDB(data.Rolls);
            string tcNumbers = ProtectWordForDB(data.TCNumbers);
            string frames = ProtectWordForDB(data.Frames);
            string transmitName = ProtectWordForDB(data.Filename);
            string comment = ProtectWordForDB(data.Comment);

            string sqlStr = "";

            sqlStr = string.Format("insert into Segment_Person (Class_Id, Person_EX_ID, First_Name, Last_Name, Rolls, Frames, Filename, Comment, File_Id, Ordering, person_type, TC_Numbers)");
            sqlStr += string.Format("values ({0}, N'{1}', N'{2}', N'{3}', N'{4}', N'{5}', N'{6}', N'{7}', {8}, {9}, {10}, N'{11}')", data.ClassId, exId, firstName, lastName, roll, frames, transmitName, comment, data.FileId, data.Ordering, (int)data.PersonType, tcNumbers);

            if (RunCommandSingleRow(sqlStr))
            {
                OdbcCommand command = new OdbcCommand(string.Format("select max(Person_Id) from Segment_Person where Class_Id = {0} and Person_EX_ID = ? and First_Name = ? and Last_Name = ?", data.ClassId), m_connection);
                command.Parameters.Add("@exId", OdbcType.NVarChar).Value = data.ExternalID;
                command.Parameters.Add("@firstName", OdbcType.NVarChar).Value = data.FirstName;
                command.Parameters.Add("@lastName", OdbcType.NVarChar).Value = data.LastName;
                data.ID = System.Convert.ToInt64(command.ExecuteScalar());
            }

            if (data.ID > 0)
            {
                DBSegmentPersonParam dbParam = new DBSegmentPersonParam(m_connection);
                dbParam.SaveParam(data);
            }

            return data.ID;
        }

        public bool ReadPerson(SegmentPersonData data)
        {
            string cmd = "";
            cmd = string.Format("select * from Segment_Person where Person_Id = {0}", data.ID);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);
            OdbcDataReader myReader = command.ExecuteReader();

            bool result = false;

            try
            {
                if (myReader.Read())
                {
                    ReadPersonData(myReader, data);
                    result = true;
                }
            }
            finally
            {
                myReader.Close();
            }

            if (result)
            {
                DBSegmentPersonParam dbParam = new DBSegmentPersonParam(m_connection);
                result = dbParam.ReadParam(data);
            }

            return result;
        }

        /// <summary>
        /// Read students
        /// </summary>
        public bool ReadPersons(long classId, ArrayList persons)
        {
            return ReadPersons(classId, persons, SegmentPersonData.PersonTypes.Student);
        }

        public bool ReadPersons(long classId, ArrayList persons, SegmentPersonData.PersonTypes personType)
        {
            string cmd = "";
            cmd = string.Format("select * from Segment_Person where Class_Id = {0} and person_type = {1} order by Last_Name",
                classId, (int)personType);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);
            OdbcDataReader myReader = command.ExecuteReader();

            persons.Clear();
            bool result = false;
            try
            {
                while (myReader.Read())
                {
                    SegmentPersonData data = new SegmentPersonData();
                    ReadPersonData(myReader, data);
                    persons.Add(data);
                }

                result = true;
            }
            finally
            {
                myReader.Close();
            }

            if (result)
            {
                DBSegmentPersonParam dbParam = new DBSegmentPersonParam(m_connection);
                for (int i = 0; i < persons.Count; i++)
                {
                    SegmentPersonData data = (SegmentPersonData)persons[i];
                    dbParam.ReadParam(data);
                }
            }
            return result;
        }

        public long ReadPersonId(long classId, string exID, string firstName, string lastName)
        {
            string eid = ProtectWordForDB(exID);
            string fn = ProtectWordForDB(firstName);
            string ln = ProtectWordForDB(lastName);

            long personId = 0;

            string cmd = "";
            cmd = string.Format("select Person_Id from Segment_Person where Class_Id = {0} and Person_EX_ID = N'{1}' and First_Name = N'{2}' and Last_Name = N'{3}'",
                classId, eid, fn, ln);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);
            OdbcDataReader myReader = command.ExecuteReader();

            try
            {
                if (myReader.Read())
                {
                    personId = myReader.GetInt32(myReader.GetOrdinal("Person_Id"));
                }
            }
            finally
            {
                myReader.Close();
            }

            return personId;
        }

        public long ReadPersonIdFromFileId(long fileId)
        {
            long personId = 0;

            string cmd = "";
            cmd = string.Format("select Person_Id from Segment_Person where File_Id = {0}", fileId);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);
            OdbcDataReader myReader = command.ExecuteReader();

            try
            {
                if (myReader.Read())
                {
                    personId = myReader.GetInt32(myReader.GetOrdinal("Person_Id"));
                }
            }
            finally
            {
                myReader.Close();
            }

            return personId;
        }

        public bool UpdatePerson(SegmentPersonData data)
        {
            string exId = ProtectWordForDB(data.ExternalID);
            string firstName = ProtectWordForDB(data.FirstName);
            string lastName = ProtectWordForDB(data.LastName);
            string roll = ProtectWordForDB(data.Rolls);
            string tcNumbers = ProtectWordForDB(data.TCNumbers);
            string frames = ProtectWordForDB(data.Frames);
            string transmitName = ProtectWordForDB(data.Filename);
            string comment = ProtectWordForDB(data.Comment);

            string cmd = "";

            cmd = string.Format("update Segment_Person set Person_EX_ID = N'{0}', First_Name = N'{1}', Last_Name = N'{2}', Rolls = N'{3}', Frames = N'{4}', Filename = N'{5}', Comment = N'{6}', File_Id = {7}, Ordering = {8}, TC_Numbers = N'{9}'"
                     + " where Person_Id = {10}",
                exId, firstName, lastName, roll, frames, transmitName, comment, data.FileId, data.Ordering, tcNumbers, data.ID);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);

            bool result = RunCommandSingleRow(cmd);

            if (result)
            {
                DBSegmentPersonParam dbParam = new DBSegmentPersonParam(m_connection);
                result = dbParam.SaveParam(data);
            }
            if (!result)
                return false;

            return true;
        }

        public void RemovePerson(long personID)
        {
            string cmd = "";

            // remove batch files
            cmd = string.Format("DELETE job_file FROM Segment_Person,job_file WHERE Segment_Person.file_id = job_file.file_id and Segment_Person.Person_Id = {0}",
                personID);
            RunCommand(cmd);

            // remove picture file if it isn't linked to an order anymore
            cmd = string.Format("select count(*) from Segment_Person, order_file WHERE Segment_Person.file_id = order_file.file_id and Segment_Person.Person_Id = {0}",
                personID);
            long numRecords = ReadSingleValueLong(cmd);
            if (numRecords == 1)
            {
                cmd = string.Format("DELETE pic_file FROM Segment_Person,pic_file WHERE Segment_Person.file_id = pic_file.file_id and Segment_Person.Person_Id = {0}",
                    personID);
                RunCommand(cmd);
            }

            // remove person from the class
            cmd = string.Format("DELETE FROM Segment_Person WHERE Person_Id = {0}",
                personID);
            RunCommand(cmd);

            // remove the person's param list
            cmd = string.Format("DELETE FROM Segment_Person_Param WHERE Person_Id = {0}",
                personID);
            RunCommand(cmd);

            cmd = string.Format("DELETE FROM Segment_Person_Order WHERE Person_Id = {0}",
                personID);
            RunCommand(cmd);
        }

        public bool ReadPersonOrderItems(SegmentPersonData data, UnitTypes unit)
        {
            string cmd = "";
            cmd = string.Format("select * from Segment_Person_Order where Person_Id = {0} order by Print_type",
                data.ID);
            OdbcCommand command = new OdbcCommand(cmd, m_connection);
            OdbcDataReader myReader = command.ExecuteReader();

            data.OrderItems.Clear();
            bool result = false;
            SegmentOrderItemData orderData;
            try
            {
                while (myReader.Read())
                {
                    orderData = new SegmentOrderItemData();
                    orderData.PersonID = data.ID;
                    orderData.IsCombo = ShortToBool(myReader.GetInt16(myReader.GetOrdinal("Is_Combo")));
                    orderData.PrintType = (OutputTypes)myReader.GetInt32(myReader.GetOrdinal("Print_Type"));
                    orderData.DetailsId = myReader.GetInt32(myReader.GetOrdinal("Details"));
                    orderData.Copies = myReader.GetInt32(myReader.GetOrdinal("Copies"));
                    orderData.PaperSurface = (PaperSurfaces)myReader.GetInt32(myReader.GetOrdinal("Paper_Surface"));

                    data.OrderItems.Add(orderData);
                }

                result = true;
            }
            finally
            {
                myReader.Close();
            }

            for (int i = 0; i < data.OrderItems.Count; i++)
            {
                orderData = (SegmentOrderItemData)data.OrderItems[i];

                if (orderData.IsCombo)
                {
                    DBSegment dbSegment = new DBSegment(m_connection);
                    orderData.DisplayText = dbSegment.ReadComboName(orderData.DetailsId);
                }
                else
                {
                    if (orderData.PrintType == OutputTypes.Pictures ||
                        orderData.PrintType == OutputTypes.Group)
                    {
                        DBOutputSet dbSet = new DBOutputSet(m_connection);
                        OutputSetData setData = new OutputSetData();
                        setData.ID = orderData.DetailsId;
                        dbSet.ReadOutputSet(setData);

                        if (unit == UnitTypes.Cm)
                            orderData.DisplayText = setData.CmDisplay;
                        else
                            orderData.DisplayText = setData.InchDisplay;
                    }
                    else if (orderData.PrintType == OutputTypes.Package)
                    {
                        DBPackage dbPackage = new DBPackage(m_connection);
                        PackageData pkgData = new PackageData();
                        pkgData.ID = orderData.DetailsId;
                        dbPackage.ReadPackage(pkgData);
                        orderData.DisplayText = pkgData.Name;
                    }
                    else if (orderData.PrintType == OutputTypes.Special)
                    {
                        DBSpecialPhoto dbSpec = new DBSpecialPhoto(m_connection);
                        SpecialPhotoData specData = new SpecialPhotoData();
                        specData.ID = orderData.DetailsId;
                        dbSpec.ReadSpecialPhoto(specData);
                        orderData.DisplayText = specData.Name;
                        orderData.SpecialTypeText = dbSpec.ReadSpecialTypeName(specData.SpecialType);
                    }
                    else if (orderData.PrintType == OutputTypes.Other)
                    {
                        DBSegment dbSegment = new DBSegment(m_connection);
                        orderData.DisplayText = dbSegment.ReadOtherTypeName(orderData.DetailsId);
                    }
                }
            }
            return result;
        }

        public bool UpdatePersonOrderItems(SegmentPersonData data)
        {
            string cmd = "";
            cmd = string.Format("delete from segment_person_order where person_Id = {0}",
                data.ID);
            RunCommand(cmd);

            bool result = true;
            for (int i = 0; i < data.OrderItems.Count; i++)
            {
                SegmentOrderItemData orderData = (SegmentOrderItemData)data.OrderItems[i];

                cmd = string.Format("insert into segment_person_order (Person_Id, Is_Combo, Print_Type, Details, Copies, Paper_Surface) values ({0}, {1}, {2}, {3}, {4}, {5})",
                    data.ID, BoolToShort(orderData.IsCombo), (int)orderData.PrintType, orderData.DetailsId, orderData.Copies, (int)orderData.PaperSurface);
                if (!RunCommandSingleRow(cmd))
                    result = false;
            }

            return result;
        }

        protected void ReadPersonData(OdbcDataReader reader, SegmentPersonData data)
        {
            data.ID = reader.GetInt32(reader.GetOrdinal("Person_Id"));
            data.PersonType = (SegmentPersonData.PersonTypes)reader.GetInt32(reader.GetOrdinal("person_type"));
            data.ClassId = reader.GetInt32(reader.GetOrdinal("Class_Id"));
            data.Ordering = reader.GetInt32(reader.GetOrdinal("Ordering"));
            data.ExternalID = reader.GetString(reader.GetOrdinal("Person_EX_ID"));
            data.FirstName = reader.GetString(reader.GetOrdinal("First_Name"));
            data.LastName = reader.GetString(reader.GetOrdinal("Last_Name"));
            data.Rolls = reader.GetString(reader.GetOrdinal("Rolls"));
            data.TCNumbers = reader.GetString(reader.GetOrdinal("TC_Numbers"));
            data.Frames = reader.GetString(reader.GetOrdinal("Frames"));
            data.Filename = reader.GetString(reader.GetOrdinal("Filename"));
            data.FileId = reader.GetInt32(reader.GetOrdinal("File_Id"));
            data.Comment = reader.GetString(reader.GetOrdinal("Comment"));
        }

#if (SCHOOL_OPERATION)
        public bool PersonOrderedSchoolComposite(long personId)
        {
            // check direct orders
            string cmd = string.Format("select count(*) from segment_person_order where is_combo = 0 and person_id = {0} and print_type = {1}", personId, (long)OutputTypes.SchoolComposite);
            long numRecords = ReadSingleValueLong(cmd);
            if (numRecords > 0)
                return true;

            // check combo orders
            cmd = string.Format("select count(*) from segment_person_order, segment_combo_item where segment_person_order.details = segment_combo_item.combo_id and is_combo = 1 and person_id = {0} and segment_combo_item.print_type = {1}", personId, (long)OutputTypes.SchoolComposite);
            numRecords = ReadSingleValueLong(cmd);
            if (numRecords > 0)
                return true;

            return false;
        }
#endif

        protected class DBSegmentPersonParam : DBParamTable
        {
            public DBSegmentPersonParam(OdbcConnection MyConnection) : base(MyConnection)
            {
                m_TABLE_NAME = "Segment_Person_Param";
                m_ID_COL_NAME = "Person_Id";
            }

            public bool ReadParam(SegmentPersonData data)
            {
                return ReadParamList(data.ID, data.CustomData);
            }

            public bool SaveParam(SegmentPersonData data)
            {
                return SaveParamList(data.ID, data.CustomData);
            }
        }
    }
}
