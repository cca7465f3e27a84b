using System;
using System.Data.Odbc;
using System.Collections;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// Contains all the DB objects regarding Job struct.	
	/// </summary>
	public class DBJob : DBTable
	{
		/// <summary>
		/// The connection goes to the DBTable base, and every command in this class runs on
		/// m_connection.
		/// </summary>
		public DBJob(OdbcConnection MyConnection) : base(MyConnection) {}
        /// <summary>
        /// These values map to the job.old column. ReadOrderJobIDs casts New or Old to short and
        /// appends "old = 0" or "old = 1". Dont_Care (-1) leaves the old filter out.
        /// </summary>
        public enum OldJobTypes
        {
            Dont_Care = -1,
            New = 0,
            Old = 1
        }

        /// <summary>
        /// Calls NewJob(job, false), so an existing matching parent row is reused when one is
        /// found.
        /// </summary>
        public long NewJob(JobData job)
        {
            return this.NewJob(job, false);
        }

        /// <summary>
        /// Resolves the parent, inserts the job row, reads the new id back into job.ID, then adds
        /// an Init job_status row. Returns the new id, or 0 if the insert, the id lookup or the
        /// status insert fails. A failed status insert still returns 0 after the job row has been
        /// written.
        /// </summary>
        public long NewJob(JobData job, bool forceNewParent)
        {
            #region get/create corresponding parent job
            // The parent must be resolved before the insert text is built, because
            // GetInsertValuesStr writes job.ParentId into Parent_Id.
            job.ParentId = GetOrCreateParentJobId(job, forceNewParent);
            #endregion
            long ret = 0;
            string folder = ProtectWordForDB(job.Folder);
            string comment = ProtectWordForDB(job.Comment);

            string cmdText = String.Empty;

            // The column list and the value list come from two separate helpers, so the order of
            // their fields must match position by position.
            cmdText = String.Format("insert into job ({0}) values ({1})",
                   GetInsertFieldsStr(job), GetInsertValuesStr(job));

            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            try
            {
                // The id is looked up only when exactly one row was inserted. ReadLastJobId takes
                // the highest job id with the same order, folder, output set and old=0, which is
                // taken to be the row just written.
                if (cmd.ExecuteNonQuery() == 1)
                {
                    ret = this.ReadLastJobId(job.OrderId, job.OutputSetId, job.Folder);
                    job.ID = ret;
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one thrown by ReadLastJobId's query, is printed and
                // leaves ret at 0, so the caller receives 0.
                Console.WriteLine(exc.ToString());
            }
            // With no id, no status row is written.
            if (ret == 0)
                return 0;
            #region write job's status
            // The status row uses the same job id and starts at Init. ParentJob is left as the
            // object was built, while InternalNewJob sets it to 0 explicitly.
            JobStatusData js = new JobStatusData();
            js.ID = job.ID;
            js.Status = JobStatusTypes.Init;
            js.AddedBy = JobStatusData.AddedByTypes.MPR;
            if (!NewJobStatus(js))
                return 0;
            #endregion

            return ret;
        }
        /// <summary>
        /// Runs the same insert, id lookup and status sequence as NewJob but skips the parent
        /// lookup, so job.ParentId is written exactly as given. GetOrCreateParentJobId uses it for
        /// parent rows, whose ParentId is 0, so creating a parent never searches for a parent of
        /// its own.
        /// </summary>
        protected long InternalNewJob(JobData job)
        {
            long ret = 0;
            string folder = ProtectWordForDB(job.Folder);
            string comment = ProtectWordForDB(job.Comment);

            string cmdText = String.Empty;

            cmdText = String.Format("insert into job ({0}) values ({1})",
            GetInsertFieldsStr(job), GetInsertValuesStr(job));
            
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            try
            {
                if (cmd.ExecuteNonQuery() == 1)
                {
                    ret = this.ReadLastJobId(job.OrderId, job.OutputSetId, job.Folder);
                    job.ID = ret;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            if (ret == 0)
                return 0;
            #region write job's status
            JobStatusData js = new JobStatusData();
            js.ID = job.ID;
            // Status rows for parent jobs get Parent_Job 0.
            js.ParentJob = 0;
            js.Status = JobStatusTypes.Init;
            js.AddedBy = JobStatusData.AddedByTypes.MPR;
            if (!NewJobStatus(js))
                return 0;
            #endregion

            return ret;
        }

        /// <summary>
        /// Reads the source job, copies its fields into a new JobData, and inserts it with NewJob,
        /// which may reuse an existing parent. It then re-creates every Job_File link of the source
        /// with the same copy counts. Returns the new id, or 0 if the read or the insert fails.
        /// NewJobFile results are not checked, so the new id is returned even if a file link fails.
        /// </summary>
        public long DupJob(long jobId)
        {
            #region read
            JobData job = new JobData();
            job.ID = jobId;
            // The unit only affects the output-set display name that ReadJob fills in; Cm is used
            // here.
            if (!ReadJob(job, UnitTypes.Cm))
                return 0;

            JobData newJob = new JobData();
            // newJob takes its field values from job through Copy. NewJob then overwrites ParentId
            // and, on success, ID.
            newJob.Copy(job);
            if (NewJob(newJob) == 0)
                return 0;
            // Files are read from the source job id. This overload sorts them by name.
            ArrayList files = new ArrayList();
            ReadJobFiles(jobId, files);

            #endregion
            #region write
            // Each source link is inserted under newJob.ID with its own Num_Copies.
            for (int i = 0; i < files.Count; i++)
            {
                JobFileData jobFile = (JobFileData)files[i];
                NewJobFile(newJob.ID, jobFile);
            }
            #endregion

            return newJob.ID;
        }

        /// <summary>
        /// Calls UpdateJob(job, false), so an existing matching parent is reused when the grouping
        /// columns change.
        /// </summary>
        public bool UpdateJob(JobData job)
        {
            return UpdateJob(job, false);
        }

        /// <summary>
        /// First re-resolves the parent if the machine, width, paper surface or output set changed.
        /// It then rewrites every column from GetUpdateFieldsStr, including Parent_Id, and resets
        /// Old to 0. Returns true only when exactly one row was updated; exceptions are printed and
        /// give false.
        /// </summary>
        public bool UpdateJob(JobData job, bool forceNewParent)
        {
            // Must run before the command text is built, because it can change job.ParentId, which
            // the set-clause writes. UpdateJobParent always returns true, and its result is not
            // used.
            UpdateJobParent(job, forceNewParent);
            bool bRet = false;
            string folder = ProtectWordForDB(job.Folder);
            string comment = ProtectWordForDB(job.Comment);
            string cmdText = "";

            // Each update sets Old back to 0, so a job marked executed becomes new again.
            cmdText = String.Format("update job set {0} where job_id = {1}", GetUpdateFieldsStr(job), job.ID);

            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
           try
            {
                if (cmd.ExecuteNonQuery() == 1)
                {
                    bRet = true;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Compares the job with its stored row. If any of the four grouping columns differ, it
        /// gets or creates a matching parent and changes job.ParentId in memory only; UpdateJob
        /// writes it to the database afterwards. The old parent is deleted when this job is its
        /// only child. Always returns true.
        /// </summary>
        public bool UpdateJobParent(JobData job, bool forceNewParent)
        {
            // An unsaved job (ID 0) or a job with no output set keeps its current parent.
            if (job.ID == 0)
                return true;
            if(job.OutputSetId == 0)
                return true;
            JobData oldJob = new JobData();
            oldJob.ID = job.ID;
            // oldJob holds the stored grouping columns. The ReadBaseJob result is not checked, so
            // a missing row leaves oldJob with its constructed values for the comparison.
            ReadBaseJob(oldJob);

            // If all four grouping columns are unchanged, the job stays under the same parent.
            if (job.MachineId == oldJob.MachineId && job.MachineWidth == oldJob.MachineWidth && job.PaperSurface == oldJob.PaperSurface && job.OutputSetId == oldJob.OutputSetId)
                return true;
            // The old parent id comes from the passed-in job, not from the stored row, so the
            // caller must have loaded ParentId.
            long oldParent = job.ParentId;
            job.ParentId = GetOrCreateParentJobId(job, forceNewParent);
            // The job's stored Parent_Id still points to the old parent at this moment, so a count
            // of 1 means this job is its only child. For example, parent 40 has only child 41, and
            // 41 moves to a new width whose parent is 55. Then count(40) is 1, and 40 is removed
            // along with its file, status and error rows. Passing 0 stops RemoveJob from
            // recursing.
            if(oldParent > 0 && oldParent != job.ParentId && GetJobChildrenCount(oldParent) == 1)
                RemoveJob(oldParent, 0);

            return true;

        }

        /// <summary>
        /// Inserts one job_status row with Created_Time set to now. The time is formatted
        /// year-month-day hour:minute:second without zero padding, so month 3 and minute 5 are
        /// written as "-3-" and ":5". Returns true only for exactly one inserted row.
        /// </summary>
        public bool NewJobStatus(JobStatusData job)
        {
            bool bRet = false;
            DateTime createdTime = DateTime.Now;
            string createdTimeStr;
            createdTimeStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", 
                createdTime.Year, createdTime.Month, createdTime.Day, 
                                createdTime.Hour, createdTime.Minute, createdTime.Second);
            
            string cmdText = "";
            // Parent_Job is written from job.ParentJob as given, and the creation time is passed
            // as an N'' string literal.
            cmdText = String.Format("insert into job_status (Job_Id, Status, Added_By, Parent_Job, Created_Time) values ({0}, {1}, {2}, {3}, N'{4}')",
                (long)job.ID, (int)job.Status, (int)job.AddedBy, job.ParentJob, createdTimeStr);

            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            try
            {
                if (cmd.ExecuteNonQuery() == 1)
                {
                    bRet = true;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Links each file to the job with the same copy count. It stops at the first failed insert
        /// and returns false; links added before that stay in place. An empty list returns true.
        /// </summary>
        public bool NewJobFiles(long jobId, ArrayList files, int copies)
        {
            for (int i = 0; i < files.Count; i++)
            {
                // Elements must be FileData; any other element type throws InvalidCastException
                // here.
                FileData file = (FileData)files[i];
                JobFileData jf = new JobFileData();
                jf.ID = file.ID;
                jf.Copies = copies;
                if(!NewJobFile(jobId, jf)) 
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one Job_File row. Returns true only if exactly one row was inserted; exceptions are
        /// printed and give false.
        /// </summary>
        public bool NewJobFile(long jobId, JobFileData file)
        {
            string cmdText = String.Format("insert into Job_File (Job_Id, File_Id, Num_Copies) values ({0}, {1}, {2})",
                                           jobId, file.ID, file.Copies);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Changes only Num_Copies of the (job, file) pair. Returns false when no row matches, when
        /// more than one row matches, or when the command throws.
        /// </summary>
        public bool UpdateJobFileCopies(long jobId, JobFileData file)
        {
            string cmdText = String.Format("update Job_File set Num_Copies={0} where Job_Id = {1} and File_Id = {2}",
                                           file.Copies, jobId, file.ID);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        
        
        /// <summary>
        /// Unless forced, searches for a top-level row (parent_id = 0) with the same order and
        /// machine and matching equipment columns. Which columns are matched depends on the
        /// machine's driver type. If no row is found, or the search is forced, it inserts a new
        /// parent copied from job through InternalNewJob and returns newJob.ID, which
        /// InternalNewJob sets only on success.
        /// </summary>
        public long GetOrCreateParentJobId(JobData job, bool forceNewParent)
        {

            if (!forceNewParent)
            {
                // The machine row is read only to get its DriverType. The result of
                // ReadBaseMachine is not checked.
                DBMachine dbm = new DBMachine(m_connection);
                MachineData machine = new MachineData();
                machine.ID = job.MachineId;
                dbm.ReadBaseMachine(machine);
                string equipField = "";
                // There are three cases. A serial-capable driver that supports paper settings also
                // matches width and surface. A serial-capable driver without paper settings
                // matches only order and machine. Any other driver also matches output set, width
                // and surface. For example, under a serial driver without paper settings, every
                // job of an order on that machine shares one parent regardless of width.
                if (MachineDriverData.SupportSerial(machine.DriverType))
                {
                    if (MachineDriverData.SupportPaperSetting(machine.DriverType))
                        equipField = String.Format("and machine_width = N'{0}' and Paper_Surface = {1}", ProtectWordForDB(job.MachineWidth), (int)job.PaperSurface);
                }
                else
                    equipField = String.Format("and output_set_id = {0} and machine_width = N'{1}' and Paper_Surface = {2}", job.OutputSetId, ProtectWordForDB(job.MachineWidth), (int)job.PaperSurface);

                // equipField either starts with "and" or is empty, so it fits between the machine
                // condition and the parent_id condition.
                string strFindQuery = String.Format(
                    "select job_id from job where order_id = {0} and machine_id = {1} {2} and parent_id = 0",
                                            job.OrderId, job.MachineId, equipField);


                // A result of 0 is taken as no match, and the code falls through to creating a
                // parent.
                long jobId = ReadSingleValueLong(strFindQuery);
                if (jobId != 0)
                    return jobId;
            }
            JobData newJob = new JobData();
            newJob.Copy(job);
            // ParentId 0 marks the row as top-level, which the search above matches on. The parent
            // gets an empty folder and 0 copies.
            newJob.ParentId = 0;
            newJob.Folder = "";
            newJob.Copies = 0;
            InternalNewJob(newJob);
            return newJob.ID;
        }

        /// <summary>
        /// Deletes one file link; the outcome of RunCommand is not checked.
        /// </summary>
        public void RemoveJobFile(long jobId, long fileId)
        {
            string cmdText = "";

            cmdText = String.Format("DELETE FROM job_file WHERE job_file.job_id = {0} and job_file.file_id = {1}", jobId, fileId);
            RunCommand(cmdText);
        }

        /// <summary>
        /// Clears job_file, job_status and job_error before the job row, so no dependent row is
        /// left pointing to a deleted job id. If parentId is given and the parent now has no
        /// children, the parent is removed too, with parentId 0. For example, RemoveJob(41, 40),
        /// where 40 had only child 41, deletes 41 and then calls RemoveJob(40, 0).
        /// </summary>
        public void RemoveJob(long jobId, long parentId)
        {
            string cmdText = "";

            cmdText = String.Format("DELETE FROM job_file WHERE job_id = {0}", jobId);
            RunCommand(cmdText);

            cmdText = String.Format("DELETE FROM job_status WHERE job_id = {0}", jobId);
            RunCommand(cmdText);

            cmdText = String.Format("DELETE FROM job_error WHERE job_id = {0}", jobId);
            RunCommand(cmdText);

            cmdText = String.Format("DELETE FROM job WHERE job_id = {0}", jobId);
            RunCommand(cmdText);

            if (parentId != 0 && GetJobChildrenCount(parentId) == 0)
                RemoveJob(parentId, 0);
        }

        /// <summary>
        /// Returns the highest job id with the given order, folder and output set and old=0, or 0
        /// if there is none. The folder goes through ProtectWordForDB, as the insert's does, so the
        /// two compare alike; parent rows match on an empty folder. ExecuteReader is outside the
        /// try, so a query error reaches the caller, which in the insert methods catches it.
        /// </summary>
        public long ReadLastJobId(long orderId, long outputSetId, string folder)
        {
            string foldr = ProtectWordForDB(folder);
            string strQuery =
                String.Format("SELECT Job_Id from job where Order_Id = {0} and Folder = N'{1}' and Output_Set_Id = {2} and old=0 order by Job_Id desc", orderId, foldr, outputSetId);
            
            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            long ret = 0;
            try
            {
				if (myReader.Read())
				{
					// The id is read as a 32-bit integer and widened to long.
					ret = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
				}
            }
            catch
            {}
            myReader.Close();
            return ret;
        }

        /// <summary>
        /// Returns true if any job row of the order has the given output type. Parent rows and old
        /// rows count, because the query has no filter on either.
        /// </summary>
        public bool OrderHasJobType(long orderId, OutputTypes outputType)
        {
            string strQuery =
                String.Format("SELECT Job_Id from job where Order_Id = {0} and Output_Type={1}",
                orderId, (int)outputType);

            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool ret = false;
            try
            {
                if (myReader.Read())
                    ret = true;
            }
            catch
            { }
            myReader.Close();
            return ret;
        }
        /// <summary>
        /// Uses the current time as the executed time.
        /// </summary>
        public bool UpdateJobExecuted(long jobId, bool onlyNew, bool executed)
        {
            return UpdateJobExecuted(jobId, onlyNew, executed, DateTime.Now);
        }

        /// <summary>
        /// Sets the old flag from executed and writes executed_time; DateTime.MinValue writes NULL
        /// instead. With onlyNew, rows that are already old are not touched. For example,
        /// executed=true and onlyNew=true on a row with old=1 matches 0 rows and returns false.
        /// </summary>
        public bool UpdateJobExecuted(long jobId, bool onlyNew, bool executed, DateTime date)
        {
            DateTime sqlDate = date;
            string strDate = String.Format("N'{0}-{1}-{2} {3}:{4}:{5}'", sqlDate.Year, sqlDate.Month, sqlDate.Day,
                                    sqlDate.Hour, sqlDate.Minute, sqlDate.Second);
            // This check comes after the formatting, so MinValue replaces the formatted string
            // with NULL.
            if (sqlDate == DateTime.MinValue)
                    strDate = "NULL";

            string cmdText = "";

            cmdText = String.Format("update job set old = {0}, executed_time = {1} where job_id = {2}", executed ? 1 : 0, strDate, jobId);
            if (onlyNew)
                cmdText = cmdText + " and old = 0";

            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Uses the current time as the ready time.
        /// </summary>
        public bool UpdateJobReady(long jobId, string computerName)
        {
            return UpdateJobReady(jobId, computerName, DateTime.Now);
        }

        /// <summary>
        /// Sets the job's status row to Ready with the ready time and the computer name. Returns
        /// true only when exactly one job_status row matched the job id.
        /// </summary>
        public bool UpdateJobReady(long jobId, string computerName, DateTime date)
        {
            string dateStr;
            dateStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day,
                date.Hour, date.Minute, date.Second);

            string cmdText = String.Format("update job_status set Status = {0}, Ready_time = N'{1}', Computer = N'{2}' where job_id = {3}",
                        (int)JobStatusTypes.Ready, dateStr, ProtectWordForDB(computerName), jobId);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Sets the status row to Running with Started_Time set to now. Returns true only for
        /// exactly one matched row.
        /// </summary>
        public bool UpdateJobRunning(long jobId)
        {
            DateTime date = DateTime.Now;
            string dateStr;
            dateStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day,
                date.Hour, date.Minute, date.Second);
            string cmdText = String.Format("update job_status set Status = {0}, Started_Time = N'{1}' where job_id = {2}",
                        (int)JobStatusTypes.Running, dateStr, jobId);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Sets the status back to Init and clears Ready_time to NULL. Started and finish times are
        /// left as they are.
        /// </summary>
        public bool ResetJobToIniStatus(long jobId)
        {
            DateTime date = DateTime.Now;
            string cmdText = String.Format("update job_status set Status = {0}, Ready_time = {1} where job_id = {2}",
                        (int)JobStatusTypes.Init,"NULL", jobId);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Works in two steps. First the status row becomes Done with Error finish status, start
        /// and finish both set to now, and the error text and stage. Then an error row with an
        /// empty filename is appended to Job_Error. If the first update does not affect exactly one
        /// row, or throws, no error row is added and false is returned. Otherwise the result of the
        /// insert is returned.
        /// </summary>
        public bool UpdateJobError(long jobId, string err, string stage)
        {
            string errTxt = ProtectWordForDB(err);
            string strStage = ProtectWordForDB(stage);
            DateTime date = DateTime.Now;
            string dateStr;
            dateStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day,
                date.Hour, date.Minute, date.Second);
            string cmdText = String.Format("update job_status set Status = {0}, Finish_Status = {1}, Started_Time = N'{2}', Finish_time = N'{3}', Error_Txt=N'{4}', Stage=N'{5}' where job_id = {6}",
                        (int)JobStatusTypes.Done, (int)ErrorSeverities.Error, 
                        dateStr, dateStr, errTxt, strStage, jobId);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
                if (!bRet)
                    return false;
            }
            catch ( Exception exc ) 
            {
                Console.WriteLine(exc.ToString());
                return false;
            }

            //add to job errors
            cmdText = String.Format("insert into Job_Error (Job_Id, Severity, Filename, Error_Txt, Error_Time) values ({0}, {1}, N'{2}',N'{3}',N'{4}')",
                                        jobId, (int)ErrorSeverities.Error, "", errTxt, dateStr);
            // The error row uses the same timestamp string as the status update.
            cmd = new OdbcCommand(cmdText, m_connection);

            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// Sets the status to Cancelled with a finish time and empties Stage and Stage_Detail.
        /// Returns true only for exactly one matched row.
        /// </summary>
        public bool UpdateJobCancelled(long jobId)
        {
            DateTime date = DateTime.Now;
            string dateStr;
            dateStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day,
                date.Hour, date.Minute, date.Second);
            string cmdText = String.Format("update job_status set Status = {0}, Finish_time = N'{1}', Stage='', Stage_Detail='' where job_id = {2}",
                        (int)JobStatusTypes.Cancelled, dateStr, jobId);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Writes only machine id, width and auto-arrange. Unlike UpdateJob it does not re-resolve
        /// the parent, so Parent_Id stays as it was even if the machine changes.
        /// </summary>
        public bool UpdateJobMachine(JobData job)
        {

            string cmdText = String.Format( "update job set machine_id = {0}, machine_width = N'{1}', auto_arrange = {2} where job_id = {3}", 
                                            job.MachineId, ProtectWordForDB(job.MachineWidth), BoolToShort(job.AutoArrange), job.ID);
            OdbcCommand cmd = new OdbcCommand(cmdText, m_connection);
            bool bRet = false;
            try
            {
                bRet = cmd.ExecuteNonQuery() == 1;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Adds the ids of Ready status rows whose Ready_Time is at least minutesSinceReady minutes
        /// in the past. For example, at 10:30 with 15 minutes the cutoff is 10:15, and rows ready
        /// at 10:15 or earlier are added. Ids are added as boxed long. A read error ends the list
        /// at that point, and the method always returns true.
        /// </summary>
        public bool ReadReadyToPrintJobIds(ArrayList jobs, long minutesSinceReady )
        {

            DateTime date = DateTime.Now;
            TimeSpan span = TimeSpan.FromMinutes(minutesSinceReady);
            date = date.Subtract(span);
            string dateStr;
            dateStr = String.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day,
                date.Hour, date.Minute, date.Second);


            string strQuery = String.Format(
                "select job_id from job_status where status={0} and Ready_Time <= N'{1}'", (int)JobStatusTypes.Ready, dateStr );

            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            try
            {
                while (myReader.Read())
                {
                    long job_id = myReader.GetInt32(myReader.GetOrdinal("job_id"));
                    jobs.Add(job_id);
                }
            }
            catch
            { }
            myReader.Close();


            return true;
        }

        /// <summary>
        /// Reads one status row. dynamicOnly selects only the dynamic column list; otherwise the
        /// non-dynamic columns are appended. The same flag goes to ReadJobStatusData, so it only
        /// reads columns that were selected. Returns false if there is no row or a column read
        /// fails.
        /// </summary>
        public bool ReadJobStatus(JobStatusData job, bool dynamicOnly)
        {
            string field1 = GetDynFieldsStr();
            string field2 = GetNonDynFieldsStr();
            string field = field1;
            if(!dynamicOnly)
                field = field + ", " + field2;


            string strQuery = String.Format(
                                            "select {0} from job_status where job_id = {1}", field, job.ID);
            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            bool ret = false;
			if (myReader.Read() && ReadJobStatusData(job, myReader, dynamicOnly))
                ret = true;
            myReader.Close();
            return ret;
        }

        /// <summary>
        /// Lists status rows that are not Done, plus Done rows finished since midnight today. An
        /// empty computerName means all computers. Each row then gets its full job data through
        /// ReadJobsWithStatus.
        /// </summary>
        public void ReadTodayJobsWithStatus(ArrayList jobs, string computerName, UnitTypes unit)
        {
            string dynFieldsStr = "*";

            DateTime date = DateTime.Now;
            string day = String.Format("{0}-{1}-{2} 00:00:00", date.Year, date.Month, date.Day);
            
            string computer = "";
            if(computerName != "")
                computer = String.Format(" and (Computer = N'{0}') ", ProtectWordForDB(computerName));

            // computer starts with " and", so it attaches after the closing parenthesis of the
            // status condition.
            string strFindQuery = String.Format(
                "select {0} from job_status where ((status != {1}) or (status={2} and Finish_Time >= N'{3}')){4} order by job_id", dynFieldsStr, 
                (int)JobStatusTypes.Done, (int)JobStatusTypes.Done, day, computer);

            ReadJobsWithStatus(strFindQuery, jobs, unit);

        }

        /// <summary>
        /// Lists every status row, or only those of one computer. Here the filter is a full where
        /// clause because there is no other condition.
        /// </summary>
        public void ReadAllJobsWithStatus(ArrayList jobs, string computerName, UnitTypes unit)
        {
            string dynFieldsStr = "*";

            string computer = "";
            if (computerName != "")
                computer = String.Format(" where (Computer = N'{0}') ", ProtectWordForDB(computerName));

            string strFindQuery = String.Format(
                "select {0} from job_status {1} order by job_id", dynFieldsStr, computer);

            ReadJobsWithStatus(strFindQuery, jobs, unit);
        }

		/// <summary>
		/// Works in two passes. The first reads every status row into a new JobCompleteData and
		/// closes the reader. The second loads each job by its status id, so only one reader is
		/// open on the connection at a time. The second loop covers the whole list from index 0, so
		/// jobs must be empty or hold only JobCompleteData. Always returns true.
		/// </summary>
		public bool ReadJobsWithStatus(string sqlString, ArrayList jobs, UnitTypes unit)
		{
			OdbcCommand myCommand = new
				OdbcCommand(sqlString, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            JobCompleteData job = new JobCompleteData();
            while ( myReader.Read() )
            {
                // The return value is ignored, so a row whose columns fail to read is still added,
                // partly filled.
                ReadJobStatusData(job.JobStatus, myReader, false);
                jobs.Add(job);
                // A fresh object is created for each row, so list entries do not share data.
                job = new JobCompleteData();
            }
            myReader.Close();

            for (int i = 0; i < jobs.Count; i++)
            {
                job = (JobCompleteData)jobs[i];
                // The job id comes from the status row. A failed ReadJob leaves that entry's Job
                // partly filled.
                job.Job.ID = job.JobStatus.ID;
                ReadJob(job.Job, unit);
			}

            return true;
		}

		/// <summary>
		/// Reads the ids of the order's child jobs, then the full job data. Returns false if the id
		/// read throws or any job read fails; in that case jobs may already hold the jobs read
		/// before the failure.
		/// </summary>
		public bool ReadOrderJobs(
            long orderId,
            ArrayList jobs, 
            UnitTypes unit,
            OldJobTypes old)
		{
			ArrayList ids = new ArrayList();
			if(!ReadOrderJobIDs(orderId, ids, old)) //old = -1 -> jobs or old jobs
				return false;
			if(!ReadJobs(jobs, ids, unit))
                return false;
			return true;
		}

        /// <summary>
        /// Adds every job whose Parent_Id is jobId as base data only, without order number or
        /// display names. Always returns true.
        /// </summary>
        public bool ReadBasicJobChildren(long jobId, ArrayList jobs)
        {
            string strQuery = String.Format(
                "select * from job where Parent_Id = {0}", jobId);
            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                JobData job = new JobData();
                ReadJobData(job, myReader);
                jobs.Add(job);
            }
            myReader.Close();
            return true;
        }

        /// <summary>
        /// Counts the direct children of a job. UpdateJobParent and RemoveJob use it to decide
        /// whether a parent gets deleted.
        /// </summary>
        public long GetJobChildrenCount(long jobId)
        {
            string strQuery = String.Format(
                "select count(*) as child_count from job where Parent_Id = {0}", jobId);

            long count = ReadSingleValueLong(strQuery);
            return count;
        }

		/// <summary>
		/// Each id must be a boxed long, because the (long) unboxing cast throws on a boxed int;
		/// the id readers in this class add long values. Stops at the first failed read, with
		/// earlier jobs already added.
		/// </summary>
		public bool ReadJobs(ArrayList jobs, ArrayList jobIDs, UnitTypes unit)
		{
			for (int i = 0; i < jobIDs.Count; i++)
			{
                JobData job = new JobData();
                job.ID = (long)jobIDs[i];
				if (!this.ReadJob(job, unit))
					return false;
                jobs.Add(job);
			}
            return true;
		}

        /// <summary>
        /// Adds the ids of the order's top-level (parent) jobs. Returns true unless reading throws.
        /// </summary>
        public bool ReadOrderParentJobIDs(long orderId, ArrayList jobIDs)
        {
            string strQuery = String.Format(
                "select Job_Id from job where parent_id = 0 and order_id = {0}",
                orderId);
            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            bool bRet = false;
            try
            {
                while (myReader.Read())
                {
                    long jid = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
                    jobIDs.Add(jid);

                }
                bRet = true;
            }
            catch
            {}
            myReader.Close();
            return bRet;
        }

		/// <summary>
		/// Adds child-job ids only (parent_id &gt; 0), sorted by order and then id. An orderId of 0
		/// or less means all orders. For example, old = New with order 7 gives "... parent_id &gt;
		/// 0  and old = 0 and order_id = 7 order by order_id,Job_Id".
		/// </summary>
		public bool ReadOrderJobIDs(long orderId, ArrayList jobIDs, OldJobTypes old)
		{
			bool bRet = false;
			string strQuery = "select Job_Id from job where parent_id > 0 ";
            string strCond = strQuery;
			if (old != OldJobTypes.Dont_Care)
				strCond = strCond + " and old = " + ((short)old).ToString();
            if (orderId > 0)
                strCond += String.Format(" and order_id = {0}", orderId);

            strCond += " order by order_id,Job_Id";
            OdbcCommand myCommand = new OdbcCommand(strCond, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            long jid;
            try
            {
                while (myReader.Read())
                {
                    jid = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
                    jobIDs.Add(jid);
                }
                bRet = true;
            }
            catch
            {}
            myReader.Close();
            return bRet;
		}

        /// <summary>
        /// Adds the ids of the order's jobs that link to the file, sorted by folder and then job
        /// id.
        /// </summary>
        public bool ReadFileJobIDs(long fileId, long orderId, ArrayList jobIDs)
        {
            bool bRet = false;
            string strCond = String.Format("select job.job_id as jobid from job,job_file where job.job_id = job_file.job_id and job.order_id = {0} and job_file.file_id = {1} order by job.folder,job.job_id", orderId, fileId);
            OdbcCommand myCommand = new OdbcCommand(strCond, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            long jid;
            try
            {
                while (myReader.Read())
                {
                    jid = myReader.GetInt32(myReader.GetOrdinal("jobid"));
                    jobIDs.Add(jid);
                }
                bRet = true;
            }
            catch
            { }
            myReader.Close();
            return bRet;
        }
		
        /// <summary>
        /// Joins customer_order to get Order_Number. After closing the reader it fills the machine,
        /// output-set and template names with separate queries. Returns false if there is no row or
        /// a job column fails to read.
        /// </summary>
        public bool ReadJob(JobData job, UnitTypes unit)
		{
			string strQuery = String.Format(
                "select * from job, customer_order where job.order_id = customer_order.order_id and job_id = {0}", job.ID);

			OdbcCommand myCommand = new
				OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

			if (myReader.Read() &&  ReadJobData(job, myReader)==true)
			{
                job.OrderNumber = myReader.GetString(myReader.GetOrdinal("Order_Number"));
                myReader.Close();
                job.MachineName = ReadMachineName(job.MachineId);
                job.OutputSetName = ReadOutputSetName(job.OutputSetId, unit);
                job.TemplateName = ReadTemplateName(job.TemplateId, job.OutputType);
				return true;
			}
			myReader.Close();
			return false;
		}

        /// <summary>
        /// Reads the job columns only, with no join and no display names. Returns false when the
        /// row is missing or a read throws.
        /// </summary>
        public bool ReadBaseJob(JobData job)
        {
            bool bRet = false;
            string strQuery = String.Format(
                "select * from job where job_id = {0}", job.ID);

            OdbcCommand myCommand = new
                OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            try
            {
                if (myReader.Read() && ReadJobData(job, myReader) == true)
                    bRet = true;
            }
            catch
            {}
            myReader.Close();
            return bRet;
        }

        /// <summary>
        /// Returns UnitTypes.None if the UNIT parameter is missing or cannot be read as an integer.
        /// </summary>
        public UnitTypes ReadUnit()
		{
			string strQuery = String.Format("select Param_Value from Common_Config where Param_Name = 'UNIT'");

			OdbcCommand myCommand = new
				OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();
            UnitTypes unit = UnitTypes.None;
            try
            {
				if (myReader.Read())
				{
					unit = (UnitTypes)myReader.GetInt32(myReader.GetOrdinal("Param_Value"));
				}
            }
            catch
            {}
            myReader.Close();
			return unit;
		}

        /// <summary>
        /// Adds each distinct Computer value; a read error ends the list at that point.
        /// </summary>
        public void ReadJobComputers(ArrayList computers)
        {
            string strQuery = "select distinct Computer from job_status";
            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();
            try
            {
                while (myReader.Read())
                {
                    string comp = myReader.GetString(myReader.GetOrdinal("Computer"));
                    computers.Add(comp);
                }
            }
            catch
            { }
            myReader.Close();
        }

        /// <summary>
        /// Returns 0 if no row can be read.
        /// </summary>
        public long ReadJobFilesCount(long jobId)
		{
			string strQuery = String.Format(
                "SELECT count(*) as count from Job_File where Job_Id = {0}", jobId);
			
			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

            long count = 0;
            try
            {
				if (myReader.Read()) 
				{
					count = myReader.GetInt32(myReader.GetOrdinal("count"));
				}
            }
            catch
            {}
            myReader.Close();
			return count;
		}

        /// <summary>
        /// With no file rows, SUM returns NULL, GetInt32 throws, and the catch leaves the result at
        /// 0.
        /// </summary>
        public long ReadJobTotalCopies(long jobId)
		{
            string strQuery = String.Format(
                "Select sum(Num_Copies) as Total_Copies from job_file where job_id = {0}", jobId);
			
			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

            long count = 0;
            try
            {
				if (myReader.Read()) 
				{
					count = myReader.GetInt32(myReader.GetOrdinal("Total_Copies"));
				}
            }
            catch
            {}
            myReader.Close();
			return count;
		}

        /// <summary>
        /// Sums the per-file copy counts over every child of the parent.
        /// </summary>
        public long ReadParentJobTotalCopies(long jobId)
		{
            string strQuery = String.Format(
                "Select sum(Num_Copies) as Total_Copies from job, job_file where job.job_id = job_file.job_id and job.parent_id = {0}", jobId);

            long count = ReadSingleValueLong(strQuery);
			return count;
		}

        /// <summary>
        /// Sums the children's own Copies column instead of their per-file copy counts.
        /// </summary>
        public long ReadParentJobTotalCopies2(long jobId)
        {
            string strQuery = String.Format(
                "Select sum(Copies) as Total_Copies from job where job.parent_id = {0}", jobId);

            long count = ReadSingleValueLong(strQuery);
            return count;
        }

		/// <summary>
		/// Sorts by file name.
		/// </summary>
		public void ReadJobFiles( long jobId, ArrayList files)
		{
			ReadJobFiles(jobId, files, true);
		}

		/// <summary>
		/// sortByName orders by file name; otherwise the files are ordered by file id. A failed
		/// column read stops adding further files.
		/// </summary>
		public void ReadJobFiles( long jobId, ArrayList files, bool sortByName)
		{
		    string order_by = sortByName ? "name" : "Pic_File.File_Id";
            string strQuery = String.Format(
                "SELECT * from Job_File, Pic_File where Job_File.File_Id = Pic_File.File_Id and Job_Id = {0} order by {1}", jobId, order_by);
           	
			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

			JobFileData jobFile = null;
            try
            {
				while (myReader.Read())
				{
					jobFile = new JobFileData();
					jobFile.ID = myReader.GetInt32(myReader.GetOrdinal("File_Id"));
					jobFile.Name = myReader.GetString(myReader.GetOrdinal("Name"));
                    jobFile.Folder = myReader.GetString(myReader.GetOrdinal("Folder"));
                    jobFile.Comment = myReader.GetString(myReader.GetOrdinal("Comment"));
                    jobFile.CommentApproved = ShortToBool(myReader.GetInt16(myReader.GetOrdinal("Comment_Approved")));
					jobFile.Copies = myReader.GetInt32(myReader.GetOrdinal("Num_Copies"));
					files.Add(jobFile);
				}
            }
            catch
            {
                ;
            }
            myReader.Close();
		}


        /// <summary>
        /// A value of -1 maps to OK; any other value is cast to ErrorSeverities.
        /// </summary>
        public ErrorSeverities ReadJobErrorSeverity(long jobId)
        {
            string strQuery = String.Format(
                "SELECT max(Severity) from Job_Error where Job_Id = {0}", jobId);

            long max = ReadSingleValueLong(strQuery);
            if (max == -1)
                return ErrorSeverities.OK;
            return (ErrorSeverities)max;
        }

        /// <summary>
        /// Errors are listed in ascending severity.
        /// </summary>
        public void ReadJobErrors( long jobId, ArrayList errors)
        {
            string strQuery = String.Format(
                "SELECT * from Job_Error where Job_Id = {0} order by Severity", jobId);

            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            JobErrorData jobError = null;
            try
            {
                while (myReader.Read())
                {
                    jobError = new JobErrorData();
                    jobError.JobID = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
                    jobError.Severity = (ErrorSeverities)myReader.GetInt32(myReader.GetOrdinal("Severity"));
					jobError.ErrorTxt = myReader.GetString(myReader.GetOrdinal("Error_Txt"));
					jobError.Filename = myReader.GetString(myReader.GetOrdinal("Filename"));
					jobError.ErrorTime = myReader.GetDateTime(myReader.GetOrdinal("Error_Time"));
                    errors.Add(jobError);
                }
            }
            catch
            {
                ;
            }
            myReader.Close();
        }


        /// <summary>
        /// Returns 0 when the job has no link to the file.
        /// </summary>
        public int ReadJobFileCopies(long jobId, long fileId)
        {
            string strQuery = String.Format(
                "SELECT * from Job_File where Job_Id = {0} and file_id = {1}", jobId, fileId);

            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            int copies = 0;
            try
            {
                if (myReader.Read())
                {
                    copies = myReader.GetInt32(myReader.GetOrdinal("Num_Copies"));
                }
            }
            catch
            { }
            myReader.Close();
            return copies;
        }

        /// <summary>
        /// Counts this machine's jobs whose status row is Running.
        /// </summary>
        public long ReadNumOfRunningJobs(long machineId)
        {
            string strQuery = String.Format(
                "SELECT count(*) as job_count from job, job_status where job.job_id = job_status.job_Id and job.Machine_Id = {0} and job_status.status = {1}",
                machineId, (int)JobStatusTypes.Running);

            OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
            OdbcDataReader myReader = myCommand.ExecuteReader();

            int count = 0;
            try
            {
                if (myReader.Read())
                {
                    count = myReader.GetInt32(myReader.GetOrdinal("job_count"));
                }
            }
            catch
            { }
            myReader.Close();
            return count;
        }

		/// <summary>
		/// Checks whether any job of the given output type uses the template, through
		/// LinkedToObject.
		/// </summary>
		public bool ReferencedInJob( OutputTypes type, long templateId)
		{
			string strQuery = String.Format(
                "select count(*) from job where output_type = {0} and template_id = {1}",
                                     (int)type, templateId);
			return LinkedToObject(strQuery);
		}

		/// <summary>
		/// Template id 0 returns "" without a query. ContactSheet and Pictures templates are looked
		/// up in index_page, all other output types in special_photo.
		/// </summary>
		protected string ReadTemplateName(long templateId, OutputTypes outputType)
		{
			if (templateId == 0)
				return "";
			string strTable = "special_photo";
			if (outputType == OutputTypes.ContactSheet ||
				outputType == OutputTypes.Pictures)
				strTable = "index_page";
			
			string strQuery = String.Format(
                "select Name from {0} where Template_Id = {1}", strTable, templateId);

			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

            string name = "";
            try
            {
				if (myReader.Read()) 
				{
					name = myReader.GetString(myReader.GetOrdinal("Name"));
				}
			}
            catch
            {}
            myReader.Close();
			return name;
		}

		/// <summary>
		/// Inch reads inch_display; every other unit, including None, reads cm_display.
		/// </summary>
		protected string ReadOutputSetName(long outputSetId, UnitTypes unit)
		{
			string field = "cm_display";
			if (unit == UnitTypes.Inch)
				field = "inch_display";

			string strQuery = String.Format(
                "select {0} from Output_Set where Output_Set_Id = {1}", field, outputSetId);
			
			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

            string name = "";
            try
            {
				if (myReader.Read()) 
				{
					name = myReader.GetString(myReader.GetOrdinal(field));
				}
			}
            catch
            {}
            myReader.Close();
			return name;
		}

		/// <summary>
		/// Returns "" when the machine row is missing.
		/// </summary>
		protected string ReadMachineName(long machineId)
		{
			string strQuery = String.Format(
                "select Name from Machine where Machine_id = {0}", machineId);

			OdbcCommand myCommand = new OdbcCommand(strQuery, m_connection);
			OdbcDataReader myReader = myCommand.ExecuteReader();

            string name = "";
            try
            {
				if (myReader.Read()) 
				{
					name = myReader.GetString(myReader.GetOrdinal("Name"));
				}
			}
            catch
            {}
            myReader.Close();
			return name;
		}


		/// <summary>
		/// Maps one job row onto JobData. Comment and Executed_Time may be NULL, and the field is
		/// then left unchanged. Any other failed read returns false, with the fields before it
		/// already set. Auto_Arrange and Old are true only when the column holds 1.
		/// </summary>
		protected bool ReadJobData(JobData job, OdbcDataReader myReader)
		{
			try
			{
				job.ID = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
				job.ParentId = myReader.GetInt32(myReader.GetOrdinal("Parent_Id"));
				job.OutputSetId = myReader.GetInt32(myReader.GetOrdinal("Output_Set_Id"));
				job.MachineId = myReader.GetInt32(myReader.GetOrdinal("Machine_Id"));
				job.MachineWidth = myReader.GetString(myReader.GetOrdinal("Machine_Width"));
				job.PaperSurface = (PaperSurfaces)myReader.GetInt32(myReader.GetOrdinal("Paper_Surface"));
				job.OutputType = (OutputTypes)myReader.GetInt32(myReader.GetOrdinal("Output_Type"));
				job.TemplateId = myReader.GetInt32(myReader.GetOrdinal("Template_Id"));
				job.Copies = myReader.GetInt32(myReader.GetOrdinal("Copies"));
				job.AutoArrange = (myReader.GetInt32(myReader.GetOrdinal("Auto_Arrange")) == 1);
				job.Folder = myReader.GetString(myReader.GetOrdinal("Folder"));
				int commentOrd = myReader.GetOrdinal("Comment");
				if (!myReader.IsDBNull(commentOrd))
					job.Comment = myReader.GetString(commentOrd);
				job.OrderId = myReader.GetInt32(myReader.GetOrdinal("Order_Id"));
				job.Old = (myReader.GetInt32(myReader.GetOrdinal("Old")) == 1);
				int ord = myReader.GetOrdinal("Executed_Time");
				if (!myReader.IsDBNull(ord))
                    job.ExecutedTime = myReader.GetDateTime(ord);

           	}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Maps one status row onto JobStatusData, following the same pattern as ReadJobData. With
		/// dynamicOnly, only the dynamic columns are read, matching what ReadJobStatus selected.
		/// The nullable time columns are skipped when NULL.
		/// </summary>
		protected bool ReadJobStatusData(JobStatusData job, OdbcDataReader myReader, bool dynamicOnly)
		{
			try
			{
				job.ID = myReader.GetInt32(myReader.GetOrdinal("Job_Id"));
				job.Status = (JobStatusTypes)myReader.GetInt32(myReader.GetOrdinal("Status"));
				job.Stage = myReader.GetString(myReader.GetOrdinal("Stage"));
				job.StageDetail = myReader.GetString(myReader.GetOrdinal("Stage_Detail"));
				job.ErrorTxt = myReader.GetString(myReader.GetOrdinal("Error_Txt"));
                job.Progress = myReader.GetInt32(myReader.GetOrdinal("Progress"));
                job.ProgressMax = myReader.GetInt32(myReader.GetOrdinal("Progress_Max"));
				int ord = myReader.GetOrdinal("Stage_Time");
				if (!myReader.IsDBNull(ord))
                    job.StageTime = myReader.GetDateTime(ord);
                if (!dynamicOnly)
                {
                    job.ErrorSeverity = (ErrorSeverities)myReader.GetInt32(myReader.GetOrdinal("Finish_Status"));
                    job.ParentJob = myReader.GetInt32(myReader.GetOrdinal("Parent_Job"));
                    job.AddedBy = (JobStatusData.AddedByTypes)myReader.GetInt32(myReader.GetOrdinal("Added_By"));
                    job.Computer = myReader.GetString(myReader.GetOrdinal("Computer"));
                    job.ProcessId = myReader.GetInt32(myReader.GetOrdinal("Process_Id"));
                    job.CreatedTime = myReader.GetDateTime(myReader.GetOrdinal("Created_Time"));
                    ord = myReader.GetOrdinal("Started_Time");
                    if (!myReader.IsDBNull(ord))
                        job.StartedTime = myReader.GetDateTime(ord);
                    ord = myReader.GetOrdinal("Ready_Time");
                    if (!myReader.IsDBNull(ord))
                        job.ReadyTime = myReader.GetDateTime(ord);
                    ord = myReader.GetOrdinal("Finish_Time");
                    if (!myReader.IsDBNull(ord))
                        job.FinishTime = myReader.GetDateTime(ord);
                }

            }
            catch
            {
                return false;
            }
            return true;
		}

        /// <summary>
        /// The dynamic column list; together with GetNonDynFieldsStr it forms the full select in
        /// ReadJobStatus.
        /// </summary>
        protected string GetDynFieldsStr()
        {
            string ret = "Job_Id, Status, Stage, Stage_Detail, Error_Txt, Progress, Progress_Max, Stage_Time";
            return ret;
        }
        protected string GetNonDynFieldsStr()
        {
            string ret = "Finish_Status, Parent_Job, Added_By, Computer, Process_Id, Created_Time, Ready_Time, Finish_Time, Started_Time"; 
            return ret;
        }
        /// <summary>
        /// Builds UpdateJob's set-clause. Text values are wrapped as N'' literals after
        /// ProtectWordForDB. Old is always reset to 0, and Parent_Id is taken from job.
        /// </summary>
        protected string GetUpdateFieldsStr(JobData job)
        {
            string folder = ProtectWordForDB(job.Folder);
            string comment = ProtectWordForDB(job.Comment);
            string ret = "";

            ret = String.Format("Output_set_id = {0}, Machine_Id = {1}, Machine_Width=N'{2}', Paper_Surface={3}, Output_Type={4}, Template_Id={5}, Copies={6}, Auto_Arrange={7}, Folder=N'{8}', Order_id={9}, Comment=N'{10}', Old=0, Parent_Id={11}",
                job.OutputSetId, job.MachineId, ProtectWordForDB(job.MachineWidth), (int)job.PaperSurface, (int)job.OutputType, job.TemplateId, job.Copies, BoolToShort(job.AutoArrange), folder, job.OrderId, comment, job.ParentId);

            return ret;
        }

        /// <summary>
        /// Lists 13 columns, whose positions must match the values from GetInsertValuesStr.
        /// </summary>
        protected string GetInsertFieldsStr(JobData job)
        {
            string ret = "";

            ret = String.Format("Output_set_id, Machine_Id, Machine_Width, Paper_Surface, Output_Type, Template_Id, Copies, Auto_Arrange, Folder, Order_id, Comment, Old, Parent_Id");

            return ret;
        }

        /// <summary>
        /// Builds 13 values in the same order as the columns. Old is the literal 0, which lets
        /// ReadLastJobId's old=0 condition find the new row.
        /// </summary>
        protected string GetInsertValuesStr(JobData job)
        {
            string folder = ProtectWordForDB(job.Folder);
            string comment = ProtectWordForDB(job.Comment);
            string ret = "";

            ret = String.Format("{0}, {1}, N'{2}', {3}, {4}, {5}, {6}, {7}, N'{8}', {9}, N'{10}', 0, {11}",
            job.OutputSetId, job.MachineId, ProtectWordForDB(job.MachineWidth), (int)job.PaperSurface, (int)job.OutputType, job.TemplateId, job.Copies, BoolToShort(job.AutoArrange), folder, job.OrderId, comment, job.ParentId);

            return ret;
        }
    }
}
