/*
 * Reads and writes photo file records in the Pic_File table and their correction rows in
 * File_Correct over the inherited ODBC connection. Files are identified by folder plus name:
 * AddOrReadFiles and NewFile both use ReadFileID to obtain the numeric ID, and each correction
 * method keys its rows by that ID, so a FileData needs its ID before its corrections are written.
 * NewFile, NewFileCorrection and the two update methods catch exceptions, print them to the
 * console and return 0 or false. The read methods swallow errors raised while reading rows, but an
 * exception from ExecuteReader itself reaches the caller.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.Odbc;
using System.Data.Common;

using TelbeLia.Objects;


namespace TelbeLia.Database
{
	public class DBFile : DBTable
	{
		public DBFile(OdbcConnection  MyConnection)
			: base (MyConnection)
		{
		
		}

		/// <summary>
		/// Resolves each file's ID, inserting only files not yet stored. If the list holds the same
		/// folder and name twice, the first entry is inserted and the second then finds that row's
		/// ID.
		/// </summary>
		public void AddOrReadFiles(ArrayList files)
		{
			for (int i=0; i<files.Count; i++)
			{
				FileData file = (FileData)files[i];
				long fileId = ReadFileID(file.Folder, file.Name);
				// The ID is 0 when no row matches, so any positive value means the file already
				// exists.
				if (fileId > 0) file.ID = fileId;
				else NewFile(file);
			}
		}

		public long NewFile(FileData file)
		{
            long id = 0;
            string sql = "";
			//Do NOT return ID because sqlServer2000 does not support it (only for SQLServer 2005)
            sql = string.Format("insert into Pic_File (Name, Folder, Comment, Comment_Approved) values (?,?,?,{0})", BoolToShort(file.CommentApproved));
			// ODBC binds "?" placeholders by position, so the AddWithValue calls must keep the
			// Name, Folder, Comment order of the column list; the "@" names are not used for
			// binding.
			OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			MyCommand.Parameters.AddWithValue("@Name", file.Name);
			MyCommand.Parameters.AddWithValue("@Folder", file.Folder);
			MyCommand.Parameters.AddWithValue("@Comment", file.Comment);
			
			try
			{
				// The ID is read back only after exactly one row is inserted. A failed or thrown
				// insert leaves id at 0 and file.ID unchanged.
				if (MyCommand.ExecuteNonQuery() == 1)
				{
					id = ReadFileID(file.Folder, file.Name);
					file.ID = id;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			
			return id;
		}

		public bool NewFileCorrection(long fileId, FileCorrection correct)
		{
			// Type, LabUser and fileId are formatted into the statement text. Only Param is bound
			// as a parameter.
			string sql = string.Format("insert into File_correct (Correct_Type, Correct_Param, Lab_User, File_Id) values ({0}, ?, {1}, {2})", (int)correct.Type, BoolToShort(correct.LabUser), fileId);
			OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			MyCommand.Parameters.AddWithValue("@Correct_Param", correct.Param);
															   
			bool success = false;

			try
			{
				// Returns true only when exactly one row was inserted.
				if (MyCommand.ExecuteNonQuery() == 1)
				{
					success = true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return success;
		}

		/// <summary>
		/// Adiciona as correcoes de Photo.Corrections ao banco de dados para a foto.
		/// Obs.... NAO remove correcoes antigas de Photo.ID no banco de dados.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public bool NewFileCorrections(FileData file)
		{
			// Each correction is inserted in list order. The per-item results are ignored, so the
			// method returns true even if some inserts fail.
			for (int i=0; i<file.Corrections.Count; i++)
			{
				FileCorrection correct = (FileCorrection) file.Corrections[i];
				NewFileCorrection(file.ID, correct);
			}
			return true;
		}

		/// <summary>
		/// Remove a moldura antiga das fotos e adiciona uma nova moldura + borda nas fotos.
		/// </summary>
		/// <param name="files">Lista de fotos que terao a moldura modificada</param>
		/// <param name="frameName">Nome do arquivo da moldura.</param>
		/// <param name="border">quantidade de borda.</param>
		/// <returns></returns>
		public bool AddFrameToFiles(ArrayList files, string frameName, double border)
		{
			// One correction object is shared by every file because NewFileCorrection only reads
			// from it.
			FileCorrection frameCorrect = new FileCorrection();
			frameCorrect.Type = FileCorrectTypes.FRAME_ID;
			// For example, border 2.5 and frame "gold.png" give "2.5 gold.png". The number is
			// formatted with the current culture, so the separator may be a comma instead, giving
			// "2,5 gold.png".
			frameCorrect.Param = string.Format("{0} {1}", border, frameName);
	
			for (int i=0; i<files.Count; i++)
			{
				FileData file = (FileData)files[i];
				// The old frame rows are deleted before the insert, so each file is left with at
				// most the new frame row.
				RemoveFrameCorrection(file.ID);
				NewFileCorrection(file.ID, frameCorrect);
			}
			return true;
		}

		public bool AddFrameToFiles(ArrayList files, string frameParam)
		{
			FileCorrection frameCorrect = new FileCorrection();
			frameCorrect.Type = FileCorrectTypes.FRAME_ID;
			// frameParam is stored as given, already combining the border and frame name.
			frameCorrect.Param = frameParam;
	
			for (int i=0; i<files.Count; i++)
			{
				FileData file = (FileData)files[i];
				RemoveFrameCorrection(file.ID);
				NewFileCorrection(file.ID, frameCorrect);
			}
			return true;
		}

		public bool AddCorrectionToFiles(ArrayList files, FileCorrectTypes correctType, string param, bool removeExisting)
		{
			FileCorrection frameCorrect = new FileCorrection();
			frameCorrect.Type = correctType;
			frameCorrect.Param = param;
	
			for (int i=0; i<files.Count; i++)
			{
				FileData file = (FileData)files[i];
				// When removeExisting is set, every row of this correction type is deleted first.
				// Otherwise the new row is added beside any existing ones.
				if (removeExisting) RemoveCorrection(file.ID, correctType);
				NewFileCorrection(file.ID, frameCorrect);
			}
			return true;
		}
		
        public bool UpdateFileCommentApproved(long fileId)
        {
            string sql = string.Format("update Pic_File set Comment_Approved=1 where File_Id = {0}", fileId);
            OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			
			bool success = false;
			try
			{
                // Success means exactly one row matched the ID.
                success = (MyCommand.ExecuteNonQuery()==1);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
            return success;
        }

        public bool UpdateFileComment(long fileId, string comment)
        {
            // Changing the comment also resets Comment_Approved to 0, so an edited comment needs
            // approval again.
            string sql = string.Format("update Pic_File set Comment = ?, Comment_Approved=0 where File_Id = {0}", fileId);
            OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
            MyCommand.Parameters.AddWithValue("@Comment", comment);
			
			bool success = false;
			try
			{
                success = (MyCommand.ExecuteNonQuery()==1);
			}
			catch (Exception e)
			{
                Console.WriteLine(e.ToString());
			}

            return success;
        }
		public bool ReadFile(FileData file)
		{
			string sql = string.Format("SELECT * from Pic_File where File_Id = {0}", file.ID);

			OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();
			bool success = false;
			try
			{
				// No matching row returns false. If a column read throws, for example GetString on
				// a NULL Comment, the method also returns false, but fields assigned before the
				// failing column keep their new values.
				if (MyReader.Read())
				{
					file.Name = MyReader.GetString(MyReader.GetOrdinal("Name"));
					file.Folder = MyReader.GetString(MyReader.GetOrdinal("Folder"));
					file.Comment = MyReader.GetString(MyReader.GetOrdinal("Comment"));
					file.CommentApproved = ShortToBool(MyReader.GetInt16(MyReader.GetOrdinal("Comment_Approved")));
					success = true;
				}
			}
			catch {}
			MyReader.Close();

			return success;
		}

		public long ReadFileID(string folder, string name)
		{
			string sql = "SELECT File_Id from Pic_File where Name = ? and Folder = ?";

			OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			MyCommand.Parameters.AddWithValue("@Name", name);
			MyCommand.Parameters.AddWithValue("@Folder", folder);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();
			long id = 0;
			try
			{
				if (MyReader.Read())
				{
					// The column is read as a 32-bit integer and widened to long. A read error
					// leaves the ID at 0, the same as no match.
					id = MyReader.GetInt32(MyReader.GetOrdinal("File_Id"));
				}
			}
			catch {}
			MyReader.Close();

			return id;
		}

		public void ReadFileCorrections(FileData file)
		{
			string sql = string.Format("SELECT * from file_correct where File_Id = {0} order by File_Correct_Id", file.ID);

			OdbcCommand MyCommand = new OdbcCommand(sql, m_connection);
			OdbcDataReader MyReader = MyCommand.ExecuteReader();
			try
			{
				// Rows are appended to file.Corrections without clearing it first, so calling this
				// twice duplicates the entries. Rows added before a read error are kept.
				while (MyReader.Read())
				{
					FileCorrection correct = new FileCorrection();
					correct.Type = (FileCorrectTypes)MyReader.GetInt32(MyReader.GetOrdinal("Correct_Type"));
					correct.Param = MyReader.GetString(MyReader.GetOrdinal("Correct_Param"));
					correct.LabUser = MyReader.GetBoolean(MyReader.GetOrdinal("Lab_User"));
					file.Corrections.Add(correct);
				}
			}
			catch {}
			MyReader.Close();
		}

		/// <summary>
		/// Remove a correcao de moldura da foto especificada
		/// </summary>
		/// <param name="fileId"></param>
		public void RemoveFrameCorrection(long fileId)
		{
			RemoveCorrection(fileId, FileCorrectTypes.FRAME_ID);
		}

		/// <summary>
		/// Remove a correcao especifica da foto especificada
		/// </summary>
		/// <param name="fileId"></param>
		/// <param name="type"></param>
		public void RemoveCorrection(long fileId, FileCorrectTypes type)
		{
			string sql = string.Format("DELETE FROM File_Correct WHERE File_ID = {0} and Correct_Type = {1}", fileId, (int)type);
			RunCommand(sql);
		}

		public void RemoveFileCorrections(long fileId, bool onlyLab)
		{
            string sql = "";
            // onlyLab restricts the delete to rows with Lab_User = 1 and keeps all the others.
            if (onlyLab)
                sql = string.Format("DELETE FROM File_Correct WHERE Lab_User = 1 and File_ID = {0}", fileId);
            else
                sql = string.Format("DELETE FROM File_Correct WHERE File_ID = {0}", fileId);
			RunCommand(sql);
		}

		public bool LinkedToOrder(long fileId)
		{
			string sql = string.Format("select count(*) from order_file where file_id = {0}", fileId);
			// Hands the count query over order_file to the inherited LinkedToObject.
			return LinkedToObject(sql);
		}

		public void RemoveFile(long fileId)
		{
			string sql = "";
			// The corrections must be deleted first: this delete joins on Pic_File, so it finds
			// the correction rows only while the file row still exists.
			sql = string.Format("DELETE file_correct FROM Pic_File,file_correct WHERE Pic_File.file_id = file_correct.file_id and Pic_File.file_id = {0}", fileId);
			RunCommand(sql);
			sql = string.Format("DELETE FROM Pic_File WHERE file_id = {0}", fileId);
			RunCommand(sql);
		}

	}
}
