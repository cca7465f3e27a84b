/*
 * Appends timestamped entries to per-type text files under a Logs directory, with one open writer
 * per log type. Parallel static lists hold, at the same index for each type, its writer, current
 * file name, byte size, last message and repeat count. The public WriteLog overloads lead into one
 * method that, under a global lock, stamps the shared Date field and then either writes a framed
 * entry with a caller chain or collapses an identical repeat into a counter line. Every write
 * first goes through CreateFileName, which opens a new file when a type is first used or passes
 * about 2 MB, pruning old files beforehand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace TelbeLia.Files
{
    public class LogWriter
    {

        /// <summary>
        /// Slot i of this list and of the five lists below all describe the same log type;
        /// CreateFileName adds or resets them together, so they stay the same length.
        /// </summary>
        static private List<System.IO.StreamWriter> FileList = new List<System.IO.StreamWriter>();
        static private List<string> FileNameList = new List<string>();
        static private List<string> LogTypeList = new List<string>();
        static List<long> FileSize = new List<long>();
        static private List<string> LastMessages = new List<string>();
        static private List<int> LastMessagesRepeated = new List<int>();
        /// <summary>
        /// Taken by WriteLog around all of its work, so the shared lists and the Date field are
        /// changed by one thread at a time.
        /// </summary>
        static private object locker = new object();
        /// <summary>
        /// Finds the writer by exact file name and gives null for a name not in the list, including
        /// the empty string CreateFileName returns when opening fails.
        /// </summary>
        static private System.IO.StreamWriter GetFileStream(string FileName)
        {
            int index = FileNameList.IndexOf(FileName);
            if (index == -1) return null;
            return FileList[index];
        }

        /// <summary>
        /// Rewritten with the current time at the start of each WriteLog call, and read afterwards
        /// by the new file name and the repeat header.
        /// </summary>
        static private string Date = "HH:MM:SS:LLL";

        /// <summary>
        /// Returns the file name in use for the type, first opening a new file when the type has no
        /// slot yet or its recorded size passes the limit; returns an empty string if opening
        /// fails. A type that is not rotated keeps its current name even after the day changes,
        /// since the name built here is only used when a new file is opened.
        /// </summary>
        static private string CreateFileName(string LogType)
        {
            try
            {
                // A failure here is ignored; a missing directory then makes opening the file fail,
                // which returns an empty string.
                System.IO.Directory.CreateDirectory("Logs");
            }
            catch (Exception e)
            {
                string ErrorMsg = e.Message;
            }

            string FileName = LogType + "Log";
            // ToShortDateString follows the current culture; slashes become dashes so the date can
            // appear in a file name.
            FileName += "_" + DateTime.Today.ToShortDateString();
            FileName = FileName.Replace("/", "-");
            int index = LogTypeList.IndexOf(LogType);
            bool NewFile = false;

            if (index != -1)
            {
                // 1024 * 1000 * 2 = 2,048,000 bytes; the size is refreshed after each write, so
                // the first write after the file passes this limit opens a new one.
                if (FileSize[index] > (1024 * 1000 * 2))
                {
                    NewFile = true;
                }
            }
            else
            {
                NewFile = true;
            }

            if (NewFile == true)
            {

                // Pruning runs before the new file exists, so up to 30 older files stay beside it.
                CheckOldFilesToClean(LogType);

                // Example: a Date of 09:05:07:042 adds -09-05-07-042 once colons become dashes,
                // then .txt.
                FileName += "-" + Date;
                FileName = FileName.Replace(':', '-');
                FileName += ".txt";
                if (index != -1)
                {
                    // The old writer is locked during the swap; afterwards its slot restarts at
                    // size 0 with no last message and no repeat count.
                    lock (FileList[index])
                    {
                        try
                        {
                            FileList[index].Close();

                            FileList[index] = OpenLogWriter(FileName);

                            FileList[index].NewLine = "\r\n";
                        }
                        catch (Exception E) { string Err = E.Message; return string.Empty; }
                    }

                    FileNameList[index] = FileName;
                    FileSize[index] = 0;

                    LastMessages[index] = string.Empty;

                    LogTypeList[index] = LogType;

                    LastMessagesRepeated[index] = 0;
                }
                else
                {
                    try
                    {
                        lock (FileList)
                        {
                            FileList.Add(OpenLogWriter(FileName));

                            FileList[FileList.Count - 1].NewLine = "\r\n";
                        }
                    }
                    catch (Exception E) { string Err = E.Message; return string.Empty; }

                    FileNameList.Add(FileName);
                    FileSize.Add(0);

                    LastMessages.Add(string.Empty);

                    LogTypeList.Add(LogType);

                    LastMessagesRepeated.Add(0);
                    // Points index at the slots just added, so the name returned below is the new
                    // file's.
                    index = FileNameList.Count - 1;
                }
            }

            FileName = FileNameList[index];
            return FileName;
        }

        /// <summary>
        /// Opened for reading as well as writing so WriteRepeatMessage can read back the end of the
        /// file, while other processes may only read it. Seeking to the end makes a reopened file
        /// of the same name grow rather than be overwritten.
        /// </summary>
        private static System.IO.StreamWriter OpenLogWriter(string FileName)
        {
            System.IO.FileStream LogStream = new System.IO.FileStream("Logs" + CrossPlatform.OsUtils.DirSepStr + FileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
            LogStream.Seek(0, System.IO.SeekOrigin.End);
            return new System.IO.StreamWriter(LogStream, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Keeps at most 30 files matching the type followed by *.txt, deleting the oldest by last
        /// write time; for example 34 matches lose the 4 oldest. The pattern also matches types
        /// whose names start with this one. Every failure, including a single delete, is ignored.
        /// </summary>
        private static void CheckOldFilesToClean(string LogType)
        {
            try
            {
                List<string> Files = new List<string>(System.IO.Directory.GetFiles("Logs", LogType + "*.txt"));
                if (Files.Count < 30) return;

                Files.Sort((a, b) => System.IO.File.GetLastWriteTime(a).CompareTo(System.IO.File.GetLastWriteTime(b)));

                for (int i = 0; i < Files.Count - 30; i++)
                {
                    try
                    {
                        System.IO.File.Delete(Files[i]);
                    }
                    catch (Exception e) { string ErrorMsg = e.Message; }
                }
            }
            catch (Exception E) { string ErrorMsg = E.Message; }

        }

        /// <summary>
        /// True only when the type already has a slot and its last written message equals Log
        /// exactly, by ordinal string comparison.
        /// </summary>
        private static bool CheckIfMessageRepeats(string LogType, string Log)
        {
            bool Result = false;
            int index = LogTypeList.IndexOf(LogType);
            if (index != -1)
                if (LastMessages[index] == Log)
                    Result = true;

            return Result;
        }

        /// <summary>
        /// Resolves, and maybe rotates, the type's file, then writes and flushes under that
        /// writer's own lock. Flushing before reading BaseStream.Length makes the stored size
        /// include this write, which the next rotation check relies on.
        /// </summary>
        private static bool WriteData(string LogType, string Data)
        {
            string FileName = CreateFileName(LogType);
            System.IO.StreamWriter File = GetFileStream(FileName);

            int index = LogTypeList.IndexOf(LogType);
            if (File == null) return false;

            bool Result = false;

            lock (File)
            {
                try
                {
                    File.Write(Data);
                    File.Flush();

                    if (index != -1) FileSize[index] = File.BaseStream.Length;
                    Result = true;
                }
                catch (Exception e)
                {
                    string ErrorMsg = e.Message;
                    Result = false;
                }
            }
            return Result;
        }

        /// <summary>
        /// Writes or updates a line such as &gt;&gt;&gt;&gt;&gt; 09:05:07:042 Message Repeats 00002
        /// Times &lt;&lt;&lt;&lt;&lt; after the last full entry; WriteLog raises the stored count
        /// only when this returns true.
        /// </summary>
        private static bool WriteRepeatMessage(string LogType)
        {
            string FileName = CreateFileName(LogType);
            System.IO.StreamWriter File = GetFileStream(FileName);
            if (File == null) return false;

            bool Result = false;

            int index = LogTypeList.IndexOf(LogType);
            if (index == -1) return false;

            string HeaderInfo = ">>>>> " + "DD:DD:DD:DDD Message Repeats XXXXX Times" + " <<<<<\r\n";
            // The shown count is the stored count plus one, padded to five digits: the first
            // repeat, with 0 stored, shows 00001, the next 00002.
            string RepetitionCount = (LastMessagesRepeated[index] + 1).ToString(); RepetitionCount = RepetitionCount.PadLeft(5, '0');
            HeaderInfo = HeaderInfo.Replace("XXXXX", RepetitionCount);

            HeaderInfo = HeaderInfo.Replace("DD:DD:DD:DDD", Date);
            
            char Readat;
            lock (File)
            {
                try
                {
                    // If the stream cannot be read, for example after it was closed, nothing is
                    // written and the result stays false.
                    if (File.BaseStream.CanRead)
                    {
                        // From the second repeat on, a header already ends the file: the position
                        // steps back over its length plus 15 bytes, scans forward to the next
                        // carriage return and skips its line feed, so the new header, as long as
                        // the old one while Date keeps 12 characters and the count fits five
                        // digits, is written over it in place.
                        if (LastMessagesRepeated[index] > 0)
                        {
                            //The "+15" is the char count for the number of the repetition for the last message.
                            File.BaseStream.Position = File.BaseStream.Length - HeaderInfo.Length - 15;
                            Readat = ' ';
                            do
                            {
                                Readat = (char)File.BaseStream.ReadByte();
                            }
                            while ((Readat != '\r') && File.BaseStream.Position < File.BaseStream.Length);

                            //For the "\n" char left after the "\r":
                            if (File.BaseStream.Position < File.BaseStream.Length) File.BaseStream.Position = File.BaseStream.Position + 1;
                        }

                        File.Write(HeaderInfo);

                        if (index != -1) FileSize[index] = File.BaseStream.Length;

                        File.Flush();

                        Result = true;
                    }
                }
                catch (Exception e)
                {
                    string ErrorMsg = e.Message;
                    Result = false;
                }
            }
            return Result;
        }


        /// <summary>
        /// WriteLog drops any message whose level is above this and returns false; with 1,
        /// ErrorLevel.WARNING (2) is dropped.
        /// </summary>
        public static int DefaultDebugLevel = 1;
        /// <summary>
        /// Highest frame index listed in the caller chain; frames from this index down to 1 are
        /// included when the stack is deep enough.
        /// </summary>
        public static int StackFrameCount = 12;

        private LogWriter() {}

        /// <summary>
        /// Named debug levels of WriteLog; the errors are written at level 1.
        /// </summary>
        public enum ErrorLevel
        {
            WARNING = 2
        }

        public static bool WriteLog(string LogType, string Log, ErrorLevel Level)
        {
            return WriteLog(LogType, Log, (int)Level);
        }

        /// <summary>
        /// Writes at level 1, the level of errors, which the default debug level always writes.
        /// </summary>
        public static bool WriteLog(string LogType, string Log)
        {
            return WriteLog(LogType, Log, 1);
        }

        public static bool WriteLog(string LogType, string Log, int DebugLevel)
        {
            if (DebugLevel > DefaultDebugLevel) return false;

            lock (locker)
            {
                DateTime Now = DateTime.Now;
                // Zero padding keeps Date at 12 characters, e.g. 9 h 5 min 7 s 42 ms gives
                // 09:05:07:042; the value stays fixed for this call's file name and header.
                Date = Now.Hour.ToString().PadLeft(2, '0');
                Date += ":" + Now.Minute.ToString().PadLeft(2, '0');
                Date += ":" + Now.Second.ToString().PadLeft(2, '0');
                Date += ":" + Now.Millisecond.ToString().PadLeft(3, '0');

                int index = LogTypeList.IndexOf(LogType);
                bool Result = false;

                if (index != -1)
                {
                    // An identical repeat skips the stack trace and the framed entry; only the
                    // counter line is written or updated.
                    if (CheckIfMessageRepeats(LogType, Log))
                    {
                        Result = WriteRepeatMessage(LogType);

                        if (Result) LastMessagesRepeated[index]++;

                        return Result;
                    }
                }


                // Passing true asks for file and line data, used for the (Ln n) suffix; without
                // symbol data the line number reads 0.
                StackTrace Stack = new StackTrace(true);
                StackFrame[] Frames = Stack.GetFrames();

                string Caller;
                //The "StackFrameCount" value is to change according to Levels of methods you wish to put into the log:
                int i = StackFrameCount;
                Caller = string.Empty;
                // Goes from the outermost listed frame down to frame 1; frame 0 is this method and
                // is left out. Example: with 4 frames only 3, 2 and 1 exist, giving
                // A.Run()=>B.Step()=>C.Call() (Ln 42), where frame 1 is the direct caller, or the
                // two-argument overload when that one was used.
                while (i > 0)
                {
                    if (Frames.Length > i)
                    {
                        Caller += Frames[i].GetMethod().DeclaringType.Name + ".";
                        Caller += Frames[i].GetMethod().Name + "()";

                        if (i != 1)
                            Caller += "=>";
                        else
                            Caller += " (Ln " + Frames[i].GetFileLineNumber().ToString() + ")";
                    }
                    i--;
                }
                
                //Prepare the Message:
                string Line = string.Empty.PadLeft(100, '=');

                //DebugLevel Number Added Here
                string LogInfo = "\r\n[" + DebugLevel.ToString() + "]>>>>>".PadRight(10);

                LogInfo += Date;
                // The S number is the full stack depth padded to three digits, e.g. (S007).
                LogInfo += " At (S" + Frames.Length.ToString().PadLeft(3, '0') + ") " + Caller;
                // Padding to 100 characters lines up the closing marker after short caller chains;
                // longer chains are not cut.
                LogInfo = LogInfo.PadRight(100);
                LogInfo += " <<<<<  :\r\n";

                LogInfo += Log;
                LogInfo += "\r\n";

                Result = WriteData(LogType, Line + LogInfo);

                if (Result)
                {
                    // Looked up again because a type's first write only gets its slot inside
                    // CreateFileName.
                    index = LogTypeList.IndexOf(LogType);
                    if (index != -1)
                    {
                        // Storing the text and zeroing the count makes the next identical call
                        // take the repeat path.
                        LastMessages[index] = Log;
                        LastMessagesRepeated[index] = 0;
                    }
                }

                return Result;
            }
        }

    }
}
