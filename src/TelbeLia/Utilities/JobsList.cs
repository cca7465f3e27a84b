using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;

using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Perfoms operations on the job list
    /// </summary>
    public class JobsList
    {
        #region McoJobWindow Constants
        public const uint WM_SHOW_WINDOW = 0x0400 + 1;
        public const uint WM_RUN_JOB = 0x0400 + 2;
        public const uint WM_NOTIFY_ME = 0x0400 + 3;

        // Folder to save the messages
        private const string STR_JOB_FOLDER = "JobStatus_Tasks";
        // message file name
        private const string STR_TASK_FILENAME = "Task_{0}.txt";
        #endregion McoJobWindow Constants
        public const string JOB_EXE_NAME = "JobStatusService.exe";
        public static string JOB_WINDOW_TITLE { get { return JOB_EXE_NAME; } }

        public class MessageData
        {
            public uint msg = 0;
            public uint wparam = 0;
            public uint lparam = 0;

            public MessageData()
            {
            }
            public MessageData(uint msg, uint wparam, uint lparam)
            {
                this.msg = msg;
                this.wparam = wparam;
                this.lparam = lparam;
            }
        }

        public JobsList()
        {
        }

        /// <summary>
        /// Puts a message to the cache that asks the job status to show its window
        /// </summary>
        /// <param name="wait"></param>
        public static void ShowJobWindow(bool wait)
        {
            if (wait)
                SendMessage(WM_SHOW_WINDOW, 0, 0);
            else
                PostMessage(WM_SHOW_WINDOW, 0, 0);
        }

		/// <summary>
		/// Puts a message to the cache job status is about to run a job with the specified id
		/// </summary>
		/// <param name="wait"></param>
		public static void RunJob(long jobId, bool wait)
		{
			if (wait)
				SendMessage(WM_RUN_JOB, (uint)jobId, 0);
			else
				PostMessage(WM_RUN_JOB, (uint)jobId, 0);
		}

		/// <summary>
		/// Puts a message to the cache that informs the job status to notify the caller about job execution completion
		/// </summary>
		/// <param name="wait"></param>
		public static void NotifyMe(long windowHandle, uint messageId, bool wait)
		{
			if (wait)
				SendMessage(WM_NOTIFY_ME, (uint)windowHandle, messageId);
			else
				PostMessage(WM_NOTIFY_ME, (uint)windowHandle, messageId);
		}

		/// <summary>
		/// Notifies Job Status window about some job-related activity. 
		/// The result of the method is decided asyncroniously.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="wparam"></param>
		private static void PostMessage(uint msg, uint wparam, 
			uint lparam)
		{
			InternalSendMessage(msg, wparam, lparam, true);
		}

		/// <summary>
		/// Notifies Job Status window about some job-related activity.
		/// The result of the method is decided syncroniously.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="wparam"></param>
		private static void SendMessage(uint msg, uint wparam, 
			uint lparam)
		{
			InternalSendMessage(msg, wparam, lparam, false);
		}

		/// <summary>
		/// Internal. Saves the message data in the temp file
		/// 
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="wparam"></param>
		private static void InternalSendMessage(uint msg, uint wparam, 
			uint lparam, bool async)
		{
			EnsureJobStatusIsRunning();

			try
			{
                FileSupport.ResolveWorkingDir();
                if (!Directory.Exists(STR_JOB_FOLDER))
					Directory.CreateDirectory(STR_JOB_FOLDER);

				string strFile = msg.ToString()+'|'+wparam.ToString()+'|'+lparam.ToString();
				int n = 1;
				string filename = string.Empty;
				do
				{
					filename = string.Format(STR_TASK_FILENAME, n);
					filename = Path.Combine(STR_JOB_FOLDER, filename);
					++n;
				}
				while (File.Exists(filename));

				File.WriteAllText(filename, strFile);

				if (!async)
				{
					n = 0;
					while (File.Exists(filename) && n < 30)
					{
						System.Threading.Thread.Sleep(1000);
						++n;
					}
				}
			}
			catch(Exception ex)
			{
                string e = ex.Message;
				//  lets just ignore it then
			}
		}

		/// <summary>
		/// Return list of posted messages and deletes them from the list
		/// </summary>
		public static List<MessageData> ProcessMessages(bool delete)
		{
			List<MessageData> list = new List<MessageData>();

			try
			{
                FileSupport.ResolveWorkingDir();
                if (!Directory.Exists(STR_JOB_FOLDER))
						return list;

				string[] files = Directory.GetFiles(STR_JOB_FOLDER, 
					string.Format(STR_TASK_FILENAME, "*"), 
					SearchOption.TopDirectoryOnly);
				for (int i=0; i<files.Length; i++)
				{
					try
					{
						string strFile = File.ReadAllText(files[i]);
					
						string[] items = strFile.Split('|');
						if (items.Length != 3)
							continue;

						MessageData data = new MessageData();
						if (!CrossPlatform.OsUtils.TryParse(items[0], out data.msg))
							continue;
						if (!CrossPlatform.OsUtils.TryParse(items[1], out data.wparam))
							continue;
						if (!CrossPlatform.OsUtils.TryParse(items[2], out data.lparam))
							continue;

						if (delete)
							File.Delete(files[i]);

						list.Add(data);
					}
					catch(Exception ex)
					{
                        string e = ex.Message;
						//  lets just ignore it then
					}

				}
			}
			catch(Exception exc)
			{
				string e = exc.Message;
			}
			return list;
		}

        private static Process FindProcess(string processName)
        {
            Process[] processes = null;
            try
            {
                processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName));
            }
            catch (Exception exc)
            {
                string exce = exc.Message;
            }
            if(processes == null)
            return null;
            else 
            if (processes.Length == 0)
                return null;
            else
                return processes[0];
        }

        private static void EnsureJobStatusIsRunning()
        {
            Process process = FindProcess(JOB_WINDOW_TITLE);
            int count = 0;
            if (process == null)
            {
                StartJobService();
                while (process == null && count < 10)
                {
                    System.Threading.Thread.Sleep(500);
                    process = FindProcess(JOB_WINDOW_TITLE);
                    ++count;
                }
            }
        }

        /// <summary>
        /// Starts the job status service
        /// </summary>
        /// <returns>True if the service was started sucessfully; otherwise - false</returns>
        public static bool StartJobService()
        {
            try
            {
                System.Environment.CurrentDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                Process jobStatus = new Process();
                jobStatus.EnableRaisingEvents = false;
                jobStatus.StartInfo.FileName = System.Environment.CurrentDirectory + CrossPlatform.OsUtils.DirSepStr + JOB_EXE_NAME;
                jobStatus.StartInfo.Arguments = "";
                jobStatus.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                jobStatus.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                jobStatus.StartInfo.CreateNoWindow = false;
                jobStatus.StartInfo.UseShellExecute = false;

                jobStatus.Start();

                jobStatus.Close();
            }
            catch (Exception exc)
            {
                System.Console.WriteLine(exc.Message);
                return false;
            }
            return true;
        }

    }
}
