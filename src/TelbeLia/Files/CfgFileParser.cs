/*
 * Keeps a flat in-memory list of group/name/value entries read from a text file made of "[Group]"
 * headers, "[END_Group]" closers and "name = value" lines, and writes that list back. OpenFile
 * reads the whole file through LoadFromFile and ParseFromFileFormat. SetData, DeleteData and
 * ClearData edit the list and mark it out of sync, and SaveData or CloseFile then rewrite the
 * whole file through LoadToFile and ParseToFileFormat. Both directions share currentParseGroup:
 * while reading it holds the group of the line being read, and while writing it holds the last
 * header written. isFileUpdated is true while the file matches the list, and isFileLoaded guards
 * most accessors.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TelbeLia.Files
{
	/// <summary>
	/// Parser for cfg files strings as a var = key
	/// MIC version
	/// </summary>
	public class CfgFileParser
	{
        /// <summary>
        /// IsFileUpdated
        /// </summary>
        public bool IsFileUpdated
        {
            // True right after a successful load or save and cleared by edits, so false means the
            // list holds changes that the file does not.
            get { return isFileUpdated; }
        }

        /// <summary>
        /// isLoaded
        /// </summary>
        public bool IsFileLoaded
        {
            // Set only when OpenFile's load succeeds; CloseFile clears it.
            get { return isFileLoaded; }
        }

		private string fileName = String.Empty;
		private FileMode fileMode = FileMode.Open;
		/// <summary>
		/// Entries in file order, or null before a load and after CloseFile. SetData puts a new
		/// name in front of its group's first entry, so a group read from one header block stays
		/// contiguous.
		/// </summary>
		private List<CfgFileData> dataList = null;
		/// <summary>
		/// Group context shared by the read and write passes; each pass resets it before it starts.
		/// </summary>
		private string currentParseGroup = String.Empty;

        private bool isFileUpdated = false;
        private bool isFileLoaded = false;

        /// <summary>
        /// CfgFileParser
        /// </summary>
        public CfgFileParser()
		{
		}
		/// <summary>
		/// @destructor
		/// </summary>
		~CfgFileParser()
		{
            // The finalizer path can still write to disk, because CloseFile saves when a file is
            // loaded and out of sync.
            CloseFile();
		}

        /// <summary>
        /// OpenFile
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="OpenMode"></param>
        /// <returns></returns>
		public bool OpenFile( string FileName, FileMode OpenMode )
		{
            // Closing any previous file first saves its pending edits and clears isFileUpdated, so
            // LoadFromFile below does not take its early return.
            CloseFile();
            LogWriter.WriteLog("Debug", "Openning file " + FileName, 3);
            System.Threading.Thread.Sleep(300);

			fileName = FileName;
			fileMode = OpenMode;

			// On failure the state is reset again and the object stays unloaded; isFileLoaded is
			// still false at this point, so this CloseFile writes nothing.
			if ( !LoadFromFile() )
			{
                CloseFile();
                return false;
			}
            isFileLoaded = true;
			return true;
		}

        /// <summary>
        /// CloseFile
        /// </summary>
		public void CloseFile()
		{
            LogWriter.WriteLog("Debug", "Closing File", 3);
            // Writes only when a loaded file has unsaved edits. The reset below drops the list
            // whether or not that write worked.
            if (isFileLoaded)
                if (!isFileUpdated)
                    LoadToFile();

            fileName = String.Empty;
			fileMode = FileMode.Open;
			dataList = null;
            currentParseGroup = String.Empty;

            isFileUpdated = false;
            isFileLoaded = false;
		}



        /// <summary>
        /// SetData
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
		public bool SetData( CfgFileData Data )
		{
			if (!isFileLoaded)
				return false;

			// groupIdx is the group's first entry and dataIdx the exact group/name match; each is
			// -1 when absent.
			int groupIdx = FindData( Data.Group );
			int dataIdx = FindData( Data.Group, Data.Name );
            bool isDataUpdated = true;

			// An unknown group goes to the end of the list, a new name in a known group goes in
			// front of that group's first entry, and an existing name has its value replaced.
			// Example: with [A.x, B.y], SetData(B, z) inserts at index 1, giving [A.x, B.z, B.y].
			if ( groupIdx == -1 )
			{
				dataList.Insert( dataList.Count,  Data );
			}
			else if ( dataIdx == -1 )
			{
				dataList.Insert( groupIdx, Data );
			}
			else
			{
				// When the value is the same, the list stays in sync with the file and nothing is
				// logged.
				if (dataList[dataIdx].Data != Data.Data)
				{
                    dataList[dataIdx].Data = Data.Data;
				}
				else
				{
                    isDataUpdated = false;
				}
			}

            if (isDataUpdated)
            {
                LogWriter.WriteLog("Debug", "Setting Data to loaded file : " + Data.Group + " , " + Data.Name + " , " + Data.Data, 3);
                // false marks the list as changed, so that SaveData or CloseFile will rewrite the
                // file.
                isFileUpdated = false;
            }

			// Returns true whenever a file is loaded, whether or not anything changed.
			return true;
		}

        /// <summary>
        /// SetData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <param name="VarName"></param>
        /// <param name="VarData"></param>
        /// <returns></returns>
        public bool SetData(string VarGroup, string VarName, string VarData)
		{
			return SetData( new CfgFileData( VarGroup,  VarName, VarData ) );
		}

        /// <summary>
        /// GetData
        /// </summary>
        /// <returns></returns>
		public List<CfgFileData> GetData()
		{
			// Returns a new list holding the same entry references: callers can add or remove
			// items without affecting this parser, but edits to an entry are shared.
			return new List<CfgFileData>( dataList );
		}

        /// <summary>
        /// GetData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <returns></returns>
		public List<CfgFileData> GetData( string VarGroup )
		{
            LogWriter.WriteLog("Debug", "Getting data on " + VarGroup, 3);
			if (!isFileLoaded)
				return null;

			// Scans the whole list for the group. Returns null rather than an empty list when
			// nothing matches or no file is loaded.
			List<CfgFileData> templist = new List<CfgFileData>();
			for ( int i = 0; i < dataList.Count; i++ )
			{
				if ( dataList[i].Group == VarGroup )
					templist.Add( dataList[i] );
			}
			if ( templist.Count == 0 )
				return null;
			return templist;
		}

        /// <summary>
        /// GetData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <param name="VarName"></param>
        /// <returns></returns>
		public string GetData( string VarGroup, string VarName )
		{
            LogWriter.WriteLog("Debug", "Getting Data on " + VarGroup + " , " + VarName, 3);
			if (!isFileLoaded)
				return string.Empty;

			// An unknown name and a stored empty value both come back as string.Empty.
			int dataIdx = FindData( VarGroup, VarName );
			if ( dataIdx == -1 )
				return string.Empty;
			return dataList[dataIdx].Data;
		}

        /// <summary>
        /// ClearData
        /// </summary>
		public void ClearData()
		{
            if (!isFileLoaded)
                return;
            // The file stays loaded but empty, and the next save writes a file with no lines.
            dataList.Clear();
            isFileUpdated = false;
		}

        /// <summary>
        /// DeleteData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <param name="VarName"></param>
        /// <returns></returns>
        public bool DeleteData(string VarGroup, string VarName)
		{
			// Deletion matches on Group and Name only, so the empty value plays no part.
			return DeleteData( new CfgFileData( VarGroup,  VarName, String.Empty ) );
		}

		public bool DeleteData( CfgFileData Data )
		{
			List<CfgFileData> templist = new List<CfgFileData>();
			templist.Add( Data );
			return DeleteData( templist );
		}

        /// <summary>
        /// DeleteData
        /// </summary>
        /// <param name="DataList"></param>
        /// <returns></returns>
		public bool DeleteData( List<CfgFileData> DataList )
		{
			if ( DataList == null )
				return false;

			bool deleted = false;
			// Only the first match is removed for each item, and missing items are skipped. When
			// no file is loaded, FindData returns -1 for every item, nothing changes, and the
			// result is false.
			for ( int i = 0; i < DataList.Count; i++ )
			{
				int dataIdx = FindData( DataList[i].Group, DataList[i].Name );
				if ( dataIdx == -1 )
					continue;
				dataList.RemoveAt( dataIdx );
				deleted = true;
				isFileUpdated = false;
			}
			return deleted;

		}
        /// <summary>
        /// GetGroups
        /// </summary>
        /// <returns></returns>
		public string[] GetGroups()
		{
            LogWriter.WriteLog("Debug", "Getting Groups data", 3);
            if (!isFileLoaded)
                return null;

            // Only adjacent repeats are collapsed: groups in list order [A, A, B, A] give [A, B,
            // A].
            List<string> Groups = new List<string>();
			for ( int i = 0; i < dataList.Count; ++i )
			{
				if ( Groups.Count == 0 )
					Groups.Insert( Groups.Count, dataList[i].Group );
				else if ( Groups[Groups.Count - 1] != dataList[i].Group )
					Groups.Insert( Groups.Count, dataList[i].Group );
			}
			return Groups.ToArray();
		}

        /// <summary>
        /// SaveData
        /// </summary>
        /// <returns></returns>
		public bool SaveData()
		{
            LogWriter.WriteLog("Debug", "Saving data", 3);
			// With no unsaved changes, LoadToFile returns true without touching the file.
			return LoadToFile();
		}
        /// <summary>
        /// FindData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <param name="VarName"></param>
        /// <returns></returns>
		private int FindData( string VarGroup, string VarName )
		{
            // Returns the first matching index. The loaded check keeps it from reading a null
            // list.
            LogWriter.WriteLog("Debug", "Finding data on " + VarGroup + " , " + VarName, 4);
            if (!isFileLoaded)
                return -1;

			for ( int i = 0; i < dataList.Count; ++i )
			{
				if ( dataList[i].Group == VarGroup && dataList[i].Name == VarName )
				{
					return i;
				}
			}
			return -1;
		}
        /// <summary>
        /// FindData
        /// </summary>
        /// <param name="VarGroup"></param>
        /// <returns></returns>
		private int FindData( string VarGroup )
		{
            LogWriter.WriteLog("Debug", "Finding Data on " + VarGroup, 4);
			// This overload has no loaded check, so its callers must ensure a list exists; SetData
			// does this by checking isFileLoaded first.
			for ( int i = 0; i < dataList.Count; ++i )
			{
				string tempVarGroup = dataList[i].Group;
				if ( tempVarGroup == VarGroup )
				{
					return i;
				}
			}
			return -1;
		}

        /// <summary>
        /// LoadFromFile
        /// </summary>
        /// <returns></returns>
		private bool LoadFromFile()
		{
            LogWriter.WriteLog("Debug", "Loading Data from file", 3);
            // Skips reading when the list already matches the file. OpenFile reaches this point
            // only after CloseFile has cleared the flag, so an open always reads.
            if (isFileUpdated)
                return true;

            StreamReader RawFileIn = null;
			currentParseGroup = String.Empty;

            dataList = new List<CfgFileData>();

			try
			{
				// fileMode comes from OpenFile, so a mode such as OpenOrCreate can create a
				// missing file. This StreamReader constructor also follows a byte order mark, so
				// the UTF-16 text written by LoadToFile is read back correctly.
				RawFileIn = new StreamReader( new FileStream( fileName, fileMode ), System.Text.Encoding.UTF8);
			}
			catch (Exception e)
			{
                LogWriter.WriteLog("Error", "Can't open file '" + fileName + "' : " + e.ToString(), 1);
				return false;
			}
			string tempString = RawFileIn.ReadToEnd();
            RawFileIn.Close();

            // Splits on '\n' only; ParseFromFileFormat trims the '\r' left over from CRLF line
            // ends.
            string[] tempParsed = tempString.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for ( int i = 0; i < tempParsed.Length; ++i )
			{
				// Header lines return null and only move currentParseGroup, so each key line takes
				// the group of the last header above it.
				CfgFileData tempData = this.ParseFromFileFormat( tempParsed[i] );
				if ( tempData != null )
					dataList.Add( tempData );
			}
            isFileUpdated = true;
			return true;
		}
        /// <summary>
        /// LoadToFile
        /// </summary>
        /// <returns></returns>
		private bool LoadToFile()
		{
            // Nothing is written when the file already matches the list.
            if (isFileUpdated)
                return true;

            LogWriter.WriteLog("Debug", "Requested to load data to file . File is not updated", 3);
            StreamWriter RawFileOut = null;
			// Reset so that the first entry written emits its own header.
			currentParseGroup = String.Empty;

			try
			{
				// FileMode.Create creates the file or truncates it, and the text is written as
				// UTF-16 with CRLF line ends.
				RawFileOut = new StreamWriter( new FileStream( fileName, FileMode.Create ), System.Text.Encoding.Unicode);
                RawFileOut.NewLine = "\r\n";
			}
			catch (Exception e)
			{
				LogWriter.WriteLog( "Error" , "Can't open file '" + fileName + "' : " + e.ToString(), 1 );
				return false;
			}

			for ( int i = 0; i < dataList.Count; ++i )
			{
				string[] tempParsed = this.ParseToFileFormat( dataList[i] );
				if ( tempParsed != null )
				{
					for ( int j = 0; j < tempParsed.Length; ++j )
					{
						RawFileOut.WriteLine( tempParsed[j] );
					}
				}
			}
			// Closes the last open group, since ParseToFileFormat closes a group only when the
			// next one starts.
			if ( currentParseGroup != String.Empty )
				RawFileOut.WriteLine( "[END_" + currentParseGroup + "]" );
			RawFileOut.Flush();
			RawFileOut.Close();
            isFileUpdated = true;

			return true;
		}
        /// <summary>
        /// ParseToFileFormat
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
		private string[] ParseToFileFormat( CfgFileData Data )
		{
            LogWriter.WriteLog("Debug", "Converting data to file format", 3);
			if ( Data == null )
				return null;

			List<string> ret = new List<string>();
			// A change of group closes the previous group with [END_name] and a blank line, then
			// opens the new one. Example: entries A.x, A.y, B.z give [A], x = .., y = .., [END_A],
			// a blank line, [B], z = .., and LoadToFile adds [END_B].
			if ( Data.Group != currentParseGroup )
			{
				if ( currentParseGroup != String.Empty )
				{
					ret.Add( "[END_" + currentParseGroup + "]" );
					ret.Add( "" );
				}
				ret.Add( "[" + Data.Group + "]" );
				currentParseGroup = Data.Group;
			}
			// An entry with an empty name produces at most a header, never a key line.
			if (Data.Name != String.Empty)
			{
				string tempData = Data.Data;
				// Values that start or end with a space are wrapped in quotes so the reader's
				// trimming keeps them: the value " a" is written as name = " a" with the quotes.
				if ( tempData != string.Empty )
					if ( tempData[0] == ' ' | tempData[tempData.Length - 1] == ' ')
						tempData = '"' + tempData + '"';
				ret.Add( Data.Name + " = " + tempData );
			}
			string[] retStr = new string[ret.Count];
			for ( int i = 0; i < ret.Count; i++ )
			{
				retStr[i] = ret[i];
			}
			return retStr;
		}
        /// <summary>
        /// ParseFromFileFormat
        /// </summary>
        /// <param name="RawString"></param>
        /// <returns></returns>
		private CfgFileData ParseFromFileFormat( string RawString )
		{
            LogWriter.WriteLog("Debug", "Converting data from file format", 3);
            RawString = RawString.Trim(new char[] { ' ', '\n', '\r' });

			// Lines shorter than three characters are dropped: "[]" and "a=" give nothing, while
			// "a=b" is kept.
			if ( RawString.Length < 3 )
				return null;

			int indexOfFirstBracket = RawString.IndexOf( "[" );
			int indexOfLastBracket = RawString.LastIndexOf( "]" );
			int indexOfEquSign = RawString.IndexOf( "=" );

			// A line is a header when it has a '[' before its last ']' and no '=' ahead of that
			// '['. So "[Print]" is a header, but "path = [x]" is a key line because its '=' comes
			// first.
			if ( indexOfFirstBracket != -1 & indexOfFirstBracket < indexOfLastBracket
				& ( indexOfEquSign == -1 | indexOfFirstBracket < indexOfEquSign ) )
			{
				string tempGroup =
					RawString.Substring( indexOfFirstBracket + 1, indexOfLastBracket - indexOfFirstBracket - 1 );
				tempGroup = tempGroup.Trim();
				// [END_X] closes only the group X that is currently open. Any other bracketed text
				// becomes the new current group; for example, "[END_B]" inside group A sets the
				// group to "END_B".
				if ( tempGroup == "END_" + currentParseGroup )
					currentParseGroup = String.Empty;
				else
					currentParseGroup = tempGroup;
			}
			else if (indexOfEquSign != -1)
			{
				CfgFileData Data = new CfgFileData();
				// Key lines that come before any header get the empty group.
				Data.Group = currentParseGroup;
				Data.Name = RawString.Substring( 0, indexOfEquSign ).Trim();
                if (Data.Name.Length > 0)
				if ( Data.Name[0] == '"' & Data.Name[Data.Name.Length - 1] == '"' )
					Data.Name = Data.Name.Substring( 1, Data.Name.Length - 2 );
                // The value is the text after the first '=', trimmed of spaces only, so later '='
                // signs stay in it: "a = b=c" gives "b=c".
                Data.Data =
					RawString.Substring( indexOfEquSign + 1, RawString.Length - indexOfEquSign - 1 ).Trim( new char[] { ' ' } );
                // Quotes are removed from values of two or more characters, which undoes the
                // quoting added by ParseToFileFormat.
                if (Data.Name.Length > 0)
                    if (Data.Data.Length > 1)
				        if ( Data.Data[0] == '"' & Data.Data[Data.Data.Length - 1] == '"' )
                            Data.Data = Data.Data.Substring(1, Data.Data.Length - 2);

				return Data;
			}
			// Header lines, and lines with neither a header nor an '=', return null.
			return null;
		}
	}
}
