/*
 * Moves one file at a time between the local disk and an FTP server on background threads, and
 * exposes progress, status and the stage of any failure as properties that callers poll.
 * StartTransfering resets the agent's shared state, builds a fresh FTPConnection wired to the
 * event handlers below, and starts MainThread. MainThread optionally computes a CRC, connects,
 * then runs UploadFile or DownloadFile; the first Uploading or Downloading event starts
 * TransferThread, which refreshes Percentage and TimeLeft. Short server commands go through
 * FTPRunCommand, which hands Command and Parameters to FuncThread and waits against a deadline.
 * The static helpers poll an agent, restarting stalled transfers and repeating commands that
 * overrun, using the static DefaultTimeout and DefaultNoConnectionTimeout that
 * CreateAlbumMakerFTPAgent loads from FTPCore.ini.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;
using System.IO;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;


namespace TelbeLia.Utilities
{
    /// <summary>
    /// An agent carries one transfer, CRC check or command at a time. Starting any of them stops or
    /// aborts whatever the agent was already running, and every thread reads and writes the same
    /// plain fields that callers poll.
    /// </summary>
    public class FTPAgent
    {
		#region Constructor , Destructor

		/// <summary>
		/// Only stores the settings; nothing connects until a start or command method runs. Those
		/// methods dereference the settings for host, credentials and work directory, so a null
		/// argument fails at first use.
		/// </summary>
		public FTPAgent(FTPSettings settings)
		{			
			
			m_FTPSettings = settings;			
			
        }
		/// <summary>
		/// Logs the last file or command and calls StopTransfering, which disconnects and aborts
		/// any thread the agent still holds.
		/// </summary>
		~FTPAgent()
		{
            LogWriter.WriteLog("Debug", "FTPAgent with file '" + fileToTransfer + "' or command '" + Command + "' is closing", 4);            
			StopTransfering();
			
        }
		#endregion
		
		#region Enums

		/// <summary>
		/// Members are passed to EnumEx.ToLangString to produce the Status text for each stage of a
		/// run.
		/// </summary>
		public enum LocalLanguage
		{
			ERROR = 50002,

			STATUS_BUILDING_CRC = 50100,
			STATUS_CRC_CHECK = 50101,
			STATUS_CRC_FINISHED = 50102,
			STATUS_CRC_SEND = 50103,
			STATUS_CRC_SEND_ = 50104,
			STATUS_CRC_ERROR_ = 50105,
			STATUS_TIMED_OUT = 50106,
			STATUS_COMPLETED = 50107,
			STATUS_FINISHED = 50108,
			STATUS_UPLOADING = 50109,
			STATUS_DOWNLOADING = 50110,
			STATUS_FINISHING_ORDER = 50111,
			STATUS_FINISHING_ = 50112,
			STATUS_NOT_STARTED = 50113,			
			STATUS_NOT_DISCONNECTED = 50114,
			STATUS_CREATING_DIR = 50115,
			STATUS_CHANGING_DIR = 50116,
			STATUS_SIZE_CHECK = 50117,
			STATUS_CONNECTING = 50118,
			STATUS_CONNECTED = 50119,
			STATUS_CONNECTION_LOST = 50120,
			STATUS_CRC_REMOTE_CLEAR = 50121,
			STATISTICS_AVREGE = 50200,
            STATISTICS_TOOK = 50201,
            STATISTICS_HOUR = 50202,
			STATISTICS_MIN = 50203,
			STATISTICS_SEC = 50204,
		}

		/// <summary>
		/// Records the stage reached by the last operation. UploadFile and DownloadFile step it
		/// from Folder_Error through Transfer_Error to Transfer_Size and set No_Error only after
		/// the size check passes, so an exception leaves the stage where it failed.
		/// TransferFileExSync reads it to decide whether a failed attempt counts as a connection
		/// failure.
		/// </summary>
		public enum TransferErrors
		{
			No_Error = 0,
			No_Connection = 1,
			Folder_Error = 2,
			Transfer_Error = 3,
			Transfer_Size = 4,
			Settings_Error = 5,
        }


		#endregion

		#region Vars
		/// <summary>
		/// Source of host, credentials, port, connection mode, work directory and the timeout
		/// values used throughout.
		/// </summary>
		FTPSettings m_FTPSettings = null;

		/// <summary>
		/// As given to StartTransfering: a local path when uploading, a server path when
		/// downloading; destination holds the other side.
		/// </summary>
		string fileToTransfer = string.Empty;
		string destination = string.Empty;

		/// <summary>
		/// Server directory worked out at each start. For uploads it is PrepareFTPDestinationDir's
		/// "work/dir/sub/" chain that UploadFile walks segment by segment; for downloads it is
		/// PrepareFTPSourceDir's path relative to the work directory, which DownloadFile only puts
		/// in a log message.
		/// </summary>
		string trueTransferDir = string.Empty;

		TransferErrors m_ErrorType = TransferErrors.No_Error;
		public TransferErrors ErrorType
		{
			get { return m_ErrorType; }
		}

		/// <summary>
		/// When false, UploadFile throws at the first server directory it cannot enter instead of
		/// creating it. CreateAlbumMakerFTPAgent sets it false.
		/// </summary>
		bool m_AutoCreateDir = true;
		public bool AutoCreateDir
		{
			get { return m_AutoCreateDir; }
			set { m_AutoCreateDir = value; }
		}

		/// <summary>
		/// CRC state published by CalculateCRC: IsCheckingCRC while hashing, then CRCCheckSum and
		/// IsCRCReady once done. Every start and StopTransfering clear these flags.
		/// </summary>
		bool _isCheckingCRC = false;
		public bool IsCheckingCRC
		{
			get { return _isCheckingCRC; }
		}

		ulong _CRCCheckSum = 0;
		public ulong CRCCheckSum
		{
			get { return _CRCCheckSum; }
		}

		bool _isCRCReady = false;
		public bool IsCRCReady
		{
			get { return _isCRCReady; }
		}

		/// <summary>
		/// Reset on every StartTransfering. TransferFileExSync measures each attempt's
		/// DefaultTimeout from it, and TransferThread passes it to TransferStatistics.TimeLeft.
		/// </summary>
		DateTime _timeTransferStarted = DateTime.Now;
		public DateTime TimeTransferStarted
		{
			get { return _timeTransferStarted; }
		}

		/// <summary>
		/// The caller's index for the item, handed back through ItemIndex; StopTransfering sets it
		/// to -1.
		/// </summary>
		int _itemIndex = -1;
		public int ItemIndex
		{
			get { return _itemIndex; }
		}

		/// <summary>
		/// Read by CalculateCRC through SuposedToCheckCRC; when false no checksum is computed.
		/// </summary>
		bool _needsToCheckCRC = true;
		public bool SuposedToCheckCRC
		{
			get { return _needsToCheckCRC; }

		}

		/// <summary>
		/// Set true by StartTransfering and false by StartCheckingCRC and StopTransfering.
		/// </summary>
		bool _needsToTransfer = true;
		public bool SuposedToTransfer
		{
			get { return _needsToTransfer; }

		}

		/// <summary>
		/// Set by StartTransfering and StartCheckingCRC. Read through IsDownloading by the path
		/// helpers, by CalculateCRC, and by MainThread to choose upload or download.
		/// </summary>
		bool _isDownloading = false;
		public bool IsDownloading
		{
			get { return _isDownloading; }
		}

		

		/// <summary>
		/// Set true only by UploadFile or DownloadFile after the size check. TransferFileExSync
		/// treats a stopped agent with Completed true as success.
		/// </summary>
		bool _completed = false;
		public bool Completed
		{
			get { return _completed; }
		}

		/// <summary>
		/// Set by MainThread for the length of a run and cleared when it ends or fails.
		/// OnFTPConnected also sets it whenever the handler-wired connection opens.
		/// </summary>
		bool _isRunning = false;
		public bool IsRunning
		{
			get { return _isRunning; }
		}

		/// <summary>
		/// Set true only by OnFTPConnected; cleared by FTPDisconnect, StopTransfering and the
		/// lost-connection handlers.
		/// </summary>
		bool _isConnected = false;
		public bool IsConnected
		{
			get { return _isConnected; }
		}

		/// <summary>
		/// Begins as the not-started text and is then overwritten by each stage and event.
		/// StopTransfering leaves the STATUS_NOT_DISCONNECTED text.
		/// </summary>
		string _status = EnumEx.ToLangString(LocalLanguage.STATUS_NOT_STARTED);
		public string Status
		{
			get { return _status; }
		}

		/// <summary>
		/// Refreshed about every 100 ms by TransferThread through RawToPercentageStr; reset to "0
		/// %" at each start.
		/// </summary>
		string _percentage = "0.0 %";
		public string Percentage
		{
			get { return _percentage; }
		}
		
		/// <summary>
		/// Formatted by TransferStatistics.ToTimeLeftStr in TransferThread; cleared at each start.
		/// </summary>
		string _timeLeft = string.Empty;
		public string TimeLeft
		{
			get { return _timeLeft; }
		}

		/// <summary>
		/// Set by UploadFile from the local stream length, or by DownloadFile from the server's
		/// SIZE reply. It stays 0 until one of them measures it, and TransferFileExSync uses 100 as
		/// the progress maximum while it is 0.
		/// </summary>
		long fileSize = 0;
		public ulong FileSize
		{
			get { return (ulong)fileSize; }
		}

		/// <summary>
		/// Updated from the library's BytesTransferred events and reset to 0 at each start.
		/// </summary>
		long bytesCompleted = 0;
		public ulong BytesCompleted
		{
			get { return (ulong)bytesCompleted; }
		}

		/// <summary>
		/// Last path segment of the transferred file. Uploads split it on OsUtils.DirSepChr,
		/// downloads on '/'.
		/// </summary>
		string fileTrueName = string.Empty;
		public string FileName
		{
			get { return fileTrueName; }
		}


		/// <summary>
		/// Uses the setting only when it is above 1; anything else, including 1, yields 15.
		/// </summary>
		public int NotifyTimeout
		{
			get
			{
				if (m_FTPSettings != null)
					if (m_FTPSettings.NotifyInterval > 1)
						return m_FTPSettings.NotifyInterval;

				return 15;
			}
		}
		/// <summary>
		/// Same rule as NotifyTimeout, with 5 as the fallback.
		/// </summary>
		public int Timeout
		{
			get
			{
				if (m_FTPSettings != null)
					if (m_FTPSettings.TransferTimeout > 1)
						return m_FTPSettings.TransferTimeout;

				return 5;
			}
		}
		/// <summary>
		/// Same rule again. CreateAlbumMakerFTPAgent stores 1 in the setting, so for its agents
		/// this returns 5.
		/// </summary>
		public int RestartInterval
		{
			get
			{
				if (m_FTPSettings != null)
					if (m_FTPSettings.RestartInterval > 1)
						return m_FTPSettings.RestartInterval;

				return 5;
			}
		}

		/// <summary>
		/// mainThread runs MainThread or CRCThread. uploadThread runs TransferThread and is created
		/// by the first Uploading or Downloading event while it is null. funcThread runs FuncThread
		/// for FTPRunCommand. StopTransfering aborts and clears all three.
		/// </summary>
		Thread mainThread = null;
		Thread uploadThread = null;
		Thread funcThread = null;

		/// <summary>
		/// Hand-off between FTPRunCommand and FuncThread. The caller writes Command and Parameters
		/// and clears the reply and the flag; the worker writes threadFuncReply and then sets
		/// funcThreadFinished, which the caller polls.
		/// </summary>
		bool funcThreadFinished = false;
		object threadFuncReply = null;

		string Command = string.Empty;
		object[] Parameters = null;

		/// <summary>
		/// Local file held by OpenStream and released by CloseStream; at most one is open per
		/// agent.
		/// </summary>
		FileStream m_TransferStream = null;

		/// <summary>
		/// Replaced by a new instance on every StartTransfering, with the event handlers attached.
		/// FTPConnect creates a plain instance only when none exists, and command methods reuse
		/// whichever instance is current.
		/// </summary>
		FTPConnection ftpConnection = null;

       

		#endregion	

		#region Stastic Methods
		/// <summary>
		/// For 512 of 2048 bytes, RawToPercentage gives 25 and the result is 25 in the local
		/// one-decimal form followed by " %".
		/// </summary>
		public static string RawToPercentageStr(ulong bytesCompleted, ulong fileSize)
		{
			float percentage = RawToPercentage(bytesCompleted, fileSize);
            string percentageStr = RawPercentageToStr(percentage);
            return percentageStr;
        }
		
		public static float RawToPercentage(ulong bytesCompleted, ulong fileSize)
		{
			LogWriter.WriteLog("Debug", "Calculating raw numbers to percentage", 5);

            // The float division does not throw when fileSize is 0: 0 of 0 gives NaN, and any
            // other count gives infinity.
            float percentage = ((float)bytesCompleted / (float)fileSize) * 100;
			return percentage;
        }

		public static string RawPercentageToStr(float percentage)
		{
			// Formats with one decimal through CultureSupport. string.Compare of the first
			// character against the fixed digit string then decides whether a leading "0" is
			// inserted, and " %" is appended last.
			string res = CultureSupport.FromDoubleLocalFormat(percentage, 1);
			
			string firstdigit = res[0].ToString();
			string possibledigit = "0123456C789";
			int isFirstDigit = string.Compare(firstdigit, possibledigit);

			if (isFirstDigit < 1)
                res = res.Insert(0, "0");

			res += " %";
            return res;


        }

		public static float StrToRawPercentage(string percentage)
		{
			// Accepts the text produced above: "45.5 %" trims to "45.5" and parses to 45.5 under
			// the current culture. Unparseable text is logged and yields 0, and results are
			// clamped, so "150 %" gives 100 and "-3 %" gives 0.
			string percentageTrimmed = percentage.Trim(new char[] { ' ', '%' });

			float res = 0;
			if (!float.TryParse(percentageTrimmed, out res))
			{
				LogWriter.WriteLog("Error", "Can't Parse 'rawPercentage'='" + percentage + "'", 1);
				return 0;
			}

			if (res < 0)
				res = 0;
			if (res > 100)
				res = 100;
			return res;
		}		

        #endregion
		
		#region Public Methods

		/// <summary>
		/// Order matters. StopTransfering tears down the previous run, names and server paths are
		/// derived, the progress and CRC fields are reset, and a new FTPConnection gets its
		/// handlers before MainThread starts, because MainThread, UploadFile and DownloadFile use
		/// ftpConnection without creating it.
		/// </summary>
		public void StartTransfering(string FileToTransfer, string Destination, int ItemIndex, bool CheckCRC, bool IsDownloading)
		{			
			StopTransfering();
			
			LogWriter.WriteLog("Debug", "Starting to Transfer", 4);			

			fileToTransfer = FileToTransfer;

			if (!IsDownloading) 
			{
				// Local path: the name is the text after the last OsUtils.DirSepChr, so
				// "dir<sep>a.jpg" gives "a.jpg".
				fileTrueName = FileToTransfer.Split(OsUtils.DirSepChr)[FileToTransfer.Split(OsUtils.DirSepChr).Length - 1];

				_isDownloading = false;
            }
			else
			{	//FTP to Local                 
				// Server path: the name is the text after the last '/', or the whole string when
				// there is none, so "work/sub/a.jpg" gives "a.jpg".
				if (FileToTransfer.IndexOf('/') != -1) 
				{
					fileTrueName = FileToTransfer.Split('/')[FileToTransfer.Split('/').Length - 1];
				}
				else
				{
					fileTrueName = FileToTransfer;
				}

				_isDownloading = true;		
			}

			destination = Destination;
			// The parameter hides the property here. Both hold the same value, because
			// _isDownloading has just been set and the path helpers read it through the property.
			if (!IsDownloading)
            {
				trueTransferDir = PrepareFTPDestinationDir();
			}
			else
			{
				trueTransferDir = PrepareFTPSourceDir();
			}
			FTPDisconnect();

			_itemIndex = ItemIndex;
			_percentage = "0 %";
			_timeLeft = string.Empty;

			bytesCompleted = 0;

			_completed = false;
			_isCheckingCRC = false;
			_needsToTransfer = true;

			_isCRCReady = false;
			_needsToCheckCRC = CheckCRC;
			_CRCCheckSum = 0;

			// Each restart from TransferFileExSync passes through here, so its per-attempt timeout
			// always counts from the latest attempt.
			_timeTransferStarted = DateTime.Now;


			// MainFtp agent constructors:
			m_ErrorType = TransferErrors.No_Error;			
            // Each run gets its own connection, so the handlers below are attached exactly once
            // per instance; StopTransfering has already closed the previous one.
            ftpConnection = new FTPConnection();
			#region Event Listeners
			ftpConnection.Downloading += new FTPFileTransferEventHandler(OnFTPDownloading);
			ftpConnection.Downloaded += new FTPFileTransferEventHandler(OnFTPDownloaded);
			ftpConnection.Uploading += new FTPFileTransferEventHandler(OnFTPUploading);
			ftpConnection.Uploaded += new FTPFileTransferEventHandler(OnFTPUploaded);
			ftpConnection.Connecting += new FTPConnectionEventHandler(OnFTPConnecting);
			ftpConnection.Connected += new FTPConnectionEventHandler(OnFTPConnected);
			ftpConnection.BytesTransferred += new BytesTransferredHandler(OnFTPBytesTransfered);
			ftpConnection.CommandSent += new FTPMessageHandler(OnFtpCommandSent);
			ftpConnection.ReplyReceived += new FTPMessageHandler(OnFtpReplyRecieved);
			#endregion

			// Runs as a background thread, so it does not keep the process alive; callers follow
			// progress through the properties.
			mainThread = new Thread(new ThreadStart(MainThread));
			mainThread.IsBackground = true;
			mainThread.Start();
		}


		/// <summary>
		/// Static, so these values are shared by every agent and by the static helpers.
		/// DefaultTimeout is the per-attempt and stall limit in seconds, DefaultNoConnectionTimeout
		/// the overall limit; CreateAlbumMakerFTPAgent overwrites both.
		/// </summary>
		static int m_DefaultTimeout = 3;
		public static int DefaultTimeout
		{
			get { return m_DefaultTimeout; }
			set { m_DefaultTimeout = value; }
		}
		static int m_DefaultNoConnectionTimeout = 15;
		public static int DefaultNoConnectionTimeout
		{
			get { return m_DefaultNoConnectionTimeout; }
			set { m_DefaultNoConnectionTimeout = value; }
		}

		
		/// <summary>
		/// Per-agent record of the shared DefaultTimeout before IncreaseTimeoutFactor first raised
		/// it, and of the step it adds; -1 means not raised.
		/// </summary>
		int m_originalTimeout = -1;
		int m_increaseFactor = -1;
		/// <summary>
		/// Raises the shared static DefaultTimeout by half its first value, using integer division,
		/// until it reaches three times that value. From 3 the step is 1, giving 4, 5 and so on up
		/// to 9, where 9 / 3 = 3 stops any further growth; from 1 the step is 0 and nothing
		/// changes. Tracing is switched on so the change is recorded.
		/// </summary>
		public void IncreaseTimeoutFactor()
		{
			if (m_originalTimeout == -1)
			{
				m_originalTimeout = m_DefaultTimeout;
				m_increaseFactor = m_DefaultTimeout / 2;
			}
			//the maximum timeout is 3 * originalTime:
			if (m_DefaultTimeout / m_originalTimeout < 3)
			{
				m_DefaultTimeout += m_increaseFactor;
			}
            if (!CrossPlatform.Tracer.EnableTrace)
				CrossPlatform.Tracer.EnableTrace = true;
			CrossPlatform.Tracer.Trace("Increase timeout for " + FileName + " to " + m_DefaultTimeout + ". Original was " + m_originalTimeout);


			
		}
		/// <summary>
		/// Restores DefaultTimeout to the value captured by this agent's first
		/// IncreaseTimeoutFactor call and forgets the step. It does nothing if this agent never
		/// raised the timeout.
		/// </summary>
		public void ResetTimeoutFactor()
		{
			if (m_originalTimeout > 0)
			{
				int previousVal = m_originalTimeout;
				m_DefaultTimeout = m_originalTimeout;
				m_originalTimeout = -1;
				m_increaseFactor = -1;
				if (!CrossPlatform.Tracer.EnableTrace)
					CrossPlatform.Tracer.EnableTrace = true;

                CrossPlatform.Tracer.Trace("Reset timeout for " + FileName + " to " + m_DefaultTimeout + ". Increase factor was " + previousVal);

			}
			

			
		}

		
		/// <summary>
		/// Joins the work directory, split on '/', and the local-style destination, split on
		/// OsUtils.DirSepChr, into one '/'-separated path with no leading slash and one trailing
		/// slash, dropping empty segments. FTPWorkDir "/root/up/" and destination "a&lt;sep&gt;b"
		/// give "root/up/a/b/". StartTransfering calls it only for uploads, the only case in which
		/// the destination is split.
		/// </summary>
		string PrepareFTPDestinationDir()
		{

			string[] ftpDirs = m_FTPSettings.FTPWorkDir.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string[] transferDirs = null;
			if (!IsDownloading)
				transferDirs = destination.Split(new char[] { OsUtils.DirSepChr }, StringSplitOptions.RemoveEmptyEntries);

			int common = ftpDirs.Length + transferDirs.Length;
			string res = string.Empty;
			for (int i = 0; i < common; i++)
			{

				if (i < ftpDirs.Length)
				{
					res += "/" + ftpDirs[i];
				}
				else
				{
					res += "/" + transferDirs[i - ftpDirs.Length];
				}
			}

			return res.Trim(new char[] { '/' }) + "/";
		}

		/// <summary>
		/// Strips the work directory from the server path of the file to download by splitting on
		/// it and keeping the last piece, trimmed of '/'. "/root/up/a/f.txt" with FTPWorkDir
		/// "/root/up" gives "a/f.txt"; a path that does not contain the work directory comes back
		/// whole, trimmed.
		/// </summary>
		string PrepareFTPSourceDir()
		{

			string[] RelativePathToTransfer = fileToTransfer.Split(new string[] { m_FTPSettings.FTPWorkDir }, StringSplitOptions.RemoveEmptyEntries);
			
			string result = RelativePathToTransfer[RelativePathToTransfer.Length - 1].Trim(new char[] { '/' });


			return result;
		}

        /// <summary>
        /// Runs only the CRC stage. It resets state with _needsToTransfer false and
        /// _needsToCheckCRC true, then starts CRCThread, which fills CRCCheckSum and IsCRCReady. No
        /// connection is created and IsRunning is not set, so progress shows only through
        /// IsCheckingCRC and IsCRCReady.
        /// </summary>
        public void StartCheckingCRC(string FileToCheck, int TransferIndex)
		{			
			StopTransfering();			
			LogWriter.WriteLog("Debug", "Starting to CheckCRC on" + FileToCheck, 4);

			fileToTransfer = FileToCheck;
			fileTrueName = FileToCheck.Split(OsUtils.DirSepChr)[FileToCheck.Split(OsUtils.DirSepChr).Length - 1];
			_isDownloading = false;
            destination = string.Empty;

            FTPDisconnect();

			_itemIndex = TransferIndex;
			_percentage = "0 %";
			_timeLeft = string.Empty;

			bytesCompleted = 0;

			_completed = false;
			_needsToTransfer = false;
			_isCheckingCRC = false;

			_isCRCReady = false;
			_needsToCheckCRC = true;
			_CRCCheckSum = 0;
			
			mainThread = new Thread(new ThreadStart(CRCThread));
			mainThread.IsBackground = true;
			mainThread.Start();
		}

		/// <summary>
		/// Builds "&lt;work dir&gt;/&lt;dir&gt;/", for example "data" and "sub" give "data/sub/",
		/// and asks the connection's GetFiles through FTPRunCommand. Because the wait is timeout +
		/// 1 seconds, a command that uses up its whole wait takes longer than timeout, which
		/// SmartRunFTPCommand counts as a timeout and repeats. Returns null on timeout or error.
		/// </summary>
		public string[] Dir(string dir, int timeout)
		{
			string path = m_FTPSettings.FTPWorkDir;
			if (path.Length > 0 && path[path.Length - 1] != '/')
				path += '/';

			path += dir;
			
            if(path.Length > 0 && path[path.Length - 1] != '/')
				path += '/';
			
			object res = FTPRunCommand("GetFiles", new object[] { path }, timeout + 1);

			if (res == null)
				return null;

			string[] files = (string[])res;
			return files;
		}

        /// <summary>
        /// Chooses the listing path by platform: GetFilesInfoMac on a Mac, the library's
        /// GetFileInfos through GetFilesInfoPC elsewhere.
        /// </summary>
        public EnterpriseDT.Net.Ftp.FTPFile[] GetFilesInfo(string dir, int timeout)
        {
            if (OsUtils.IsMac)
                return GetFilesInfoMac(dir, timeout);
            else
                return GetFilesInfoPC(dir, timeout);
        }


        /// <summary>
        /// For some reason, the implementation of GetFileInfos, which uses edtFTPnet, does not 
        /// work on the Mac. The code below uses FTPWebRequest instead, which only gets the names of
        /// the files, and not the size and date mdoifed. The following methos calls edtFTPnet methods ("GetSize")
        /// to retrieve the file size for each file, and puts them in the structure. If you call this method,
        /// the check "if (File.IsDir)" may not be possible, in which case you must call the method "DirEx" and 
        /// manually determine whether the item is a dir or a file (see below). 
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public EnterpriseDT.Net.Ftp.FTPFile[] GetFilesInfoMac(string dir, int timeout)
        {
            System.Uri uri = null;
            string subUriPath = null;
            FtpWebRequest request = null;
            WebResponse response = null;
            Stream stream = null;
            StreamReader streamReader = null;
            List<string> rawFileList = null;
            List<EnterpriseDT.Net.Ftp.FTPFile> result = null;
            

            // step is increased before each stage so the error log shows how far the listing got.
            // m_ErrorType starts at Folder_Error and is moved to the stage in progress, so callers
            // can see where a failure happened.
            int step = 0;
            string errorMessage = "[GetFilesInfoMac] Failed to retrieve file list from '" + m_FTPSettings.FTPHost + "': ";
            string traceMessage = string.Empty;
            bool isError = false;
            m_ErrorType = TransferErrors.Folder_Error;
            try
            {
                step++;
                // The base URI holds only the host; the work directory and dir are added as a
                // relative path below.
                uri = new Uri("ftp://" + m_FTPSettings.FTPHost);
                step++;
                //Handle the subUriPath properly... and avoid double slash "//'

                subUriPath = m_FTPSettings.FTPWorkDir.TrimEnd(new char[] { '/' });
                step++;

                // FTPWorkDir "data/" and dir "sub" give "data/sub"; an empty work directory leaves
                // just dir.
                if (!string.IsNullOrEmpty(subUriPath))
                    subUriPath = subUriPath + "/" + dir;
                else
                    subUriPath = dir;

                step++;

                

                //Add the remote file path here and make sure the slashes are properly handled.
                if (!Uri.TryCreate(uri, subUriPath, out uri))
                {
                    throw new Exception("'Uri.TryCreate' failed for " + uri + ", " + subUriPath + ": ");
                }
                step++;
                request = (FtpWebRequest)FtpWebRequest.Create(uri);
                step++;
                request.Credentials = new NetworkCredential(m_FTPSettings.FTPUserName, m_FTPSettings.FTPPassword);
                request.AuthenticationLevel = AuthenticationLevel.MutualAuthRequired;

                step++;      
                request.EnableSsl = false;
                request.KeepAlive = false;
                request.ReadWriteTimeout = timeout * 1000;
                step++;

                request.Timeout = timeout * 1000;
                step++;

                // NLST returns names only; sizes come from the second, library connection further
                // down.
                request.Method = "NLST";
                try
                {
                    step++;
                    response = request.GetResponse();
                    step++;
                    stream = response.GetResponseStream();
                    step++;
                    if (stream == null)
                        throw new Exception("response stream was null");
                    step++;
                    streamReader = new StreamReader(stream);
                    try
                    {
                        step++;
                        rawFileList = new List<string>();
                        // The sorted dictionary only detects repeats. Reading stops at the first
                        // name seen twice, and rawFileList keeps the server's order.
                        SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
                        while (!streamReader.EndOfStream)
                        {
                            string FileName = streamReader.ReadLine();
                            if (dict.ContainsKey(FileName))
                            {
                                Tracer.Trace("Stream read: **** file " + FileName + " allready in list. aborting");
                                break;
                            }
                            dict.Add(FileName, FileName);
                            Tracer.Trace("Stream read: " + FileName);
                            traceMessage += "\r\nNewFile: " + FileName;
                            // Each line is cut to its last segment after '/' is converted to the
                            // local separator, so Path.GetFileName can split it.
                            FileName = Path.GetFileName(FileName.Replace("/", OsUtils.DirSepStr));
                            traceMessage += " (" + FileName + ")";
                            rawFileList.Add(FileName);
                        }
                        streamReader.Close();
                        step++;
                        result = new List<FTPFile>();
                        // An empty listing skips the second connection and returns an empty array,
                        // with ErrorType left at Folder_Error.
                        if (rawFileList.Count > 0)
                        {
                            try
                            {
                                step++;
                                m_ErrorType = TransferErrors.No_Connection;
                                // FTPConnect also moves the session to the root unless relative
                                // paths are configured, before it changes into the listed
                                // directory.
                                if (!FTPConnect())
                                    throw new Exception("Error connecting to EdtFtpNet: " + m_ErrorType);

                                //set the timeout to large value since the fetching of file size to followed up check ftp file durina survey
                                ftpConnection.Timeout = timeout * 1000;

                                m_ErrorType = TransferErrors.Folder_Error;
                                //Changing the significance of the path now accoriding to the current directory...
                                if (!ftpConnection.ChangeWorkingDirectory(subUriPath))
                                    throw new Exception("EdtFtpNet Error changing directory to " + subUriPath);

                                m_ErrorType = TransferErrors.No_Error;

                                try
                                {
                                    step++;                                    
                                    string errorListGetFilesInfoMac = string.Empty;
                                    step++;
                                    for (int i = 0; i < rawFileList.Count; i++)
                                    {
                                        long FileSize = -1;
                                        try
                                        {
                                            // A size that fails or comes back negative is recorded
                                            // here, logged once after the loop, and the entry is
                                            // treated below as a directory of size 0.
                                            FileSize = ftpConnection.GetSize(Path.GetFileName(rawFileList[i]));
                                            if (FileSize < 0)
                                                throw new Exception("Size is " + FileSize);
                                        }
                                        catch (Exception ex008)
                                        {													
													errorListGetFilesInfoMac += rawFileList[i] + ": " + ex008.Message;
                                        }

                                        DateTime ModifiedTime = DateTime.MinValue;

                                        bool IsDir = false;
                                        if (FileSize < 0)
                                        {
                                            IsDir = true;
                                            FileSize = 0;
                                        }
                                        FTPFile file1 = new FTPFile(1, "", rawFileList[i], FileSize, IsDir, ref ModifiedTime);
                                        // Path is "<subUriPath trimmed of '/'>/<name>", for
                                        // example "data/sub/a.jpg".
                                        file1.Path = subUriPath.Trim(new char[] { '/' }) + "/" + rawFileList[i];
                                        file1.Name = Path.GetFileName(file1.Path.Replace("/", OsUtils.DirSepStr));
                                        // A sizeless entry whose name has an extension is taken as
                                        // a file after all, so "notes.txt" gets Dir false while
                                        // "photos" stays a directory. ModifiedTime stays
                                        // DateTime.MinValue because NLST does not supply it.
                                        if (IsDir)
                                        {
                                            if (Path.GetExtension(file1.Name) != "")
                                                file1.Dir = false;
                                        }
                                        result.Add(file1);

                                    }
                                    step++;
                                    if (errorListGetFilesInfoMac != string.Empty)
                                    {
                                        LogWriter.WriteLog("Error", "GetFilesInfoMac (Size errors): " + errorListGetFilesInfoMac, 1);
                                    }
                                }
                                catch (Exception ex009)
                                {
                                    errorMessage += "Internal error - " + ex009.ToString();
                                    isError = true;
                                }
                                FTPDisconnect();
                            }
                            catch (Exception ex3)
                            {
                                errorMessage += "EdtFtp.Connect error - " + ex3.ToString();
                                FTPDisconnect();
                                isError = true;
                                m_ErrorType = TransferErrors.No_Connection;
                            }
                        }
                    }
                    catch (Exception ex5)
                    {
                        try
                        {
                            streamReader.Close();
                        }
                        catch { }
                        errorMessage += "Internal stream error - " + ex5.ToString();
                        isError = true;
                        m_ErrorType = TransferErrors.Transfer_Error;
                    }
                }
                catch (Exception ex6)
                {
                    errorMessage += "Init for Get files list error - " + ex6.ToString();
                    isError = true;
                    m_ErrorType = TransferErrors.No_Connection;
                }
            }
            catch (Exception ex7)
            {
                errorMessage += "Init parameters error - " + ex7.ToString();
                isError = true;
                m_ErrorType = TransferErrors.Folder_Error;
            }


            // On any failure the message is logged together with every local and step. Each value
            // is rendered in its own try, so one failing ToString does not lose the rest.
            if (isError)
            {
                string pars = string.Empty;
                
                pars += "DefailtTimeout: ";
                try { pars += DefaultTimeout.ToString() + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }
                pars += "DefaultNoConnectionTimeout: ";
                try { pars += DefaultNoConnectionTimeout.ToString() + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "uri: ";
                try { pars += (uri == null ? "NULL" : uri.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "subUriPath: ";
                try { pars += (subUriPath == null ? "NULL" : subUriPath.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "request: ";
                try { pars += (request == null ? "NULL" : request.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "responce: ";
                try { pars += (response == null ? "NULL" : response.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "stream: ";
                try { pars += (stream == null ? "NULL" : stream.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "streamReader: ";
                try { pars += (streamReader == null ? "NULL" : streamReader.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "rawFileList: ";
                try { pars += (rawFileList == null ? "NULL" : rawFileList.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "result: ";
                try { pars += (result == null ? "NULL" : result.ToString()) + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                pars += "step: ";
                try { pars += step.ToString() + "\r\n"; }
                catch (Exception ex) { pars += ex.ToString() + "\r\n"; }

                Tracer.SetErrorLog(errorMessage + "\r\nParameters:\r\n" + pars + "\r\n");
            }

            // result exists once the name list has been read. A failure before that returns null;
            // a later failure returns whatever entries were gathered, which may be an empty array.
            if (result == null)
            {                
                return null;
            }

            // With tracing on, the same values plus one name, size and Dir line per entry are
            // written to the trace.
            if (Tracer.EnableTrace)
            {
                string tracemess = "FileName\tSize\tIsDir\r\n==========================================\r\n";
                
                tracemess += "DefailtTimeout: ";
                try { tracemess += DefaultTimeout.ToString() + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }
                tracemess += "DefaultNoConnectionTimeout: ";
                try { tracemess += DefaultNoConnectionTimeout.ToString() + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "uri: ";
                try { tracemess += (uri == null ? "NULL" : uri.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "subUriPath: ";
                try { tracemess += (subUriPath == null ? "NULL" : subUriPath.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "request: ";
                try { tracemess += (request == null ? "NULL" : request.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "responce: ";
                try { tracemess += (response == null ? "NULL" : response.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "stream: ";
                try { tracemess += (stream == null ? "NULL" : stream.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "streamReader: ";
                try { tracemess += (streamReader == null ? "NULL" : streamReader.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "rawFileList: ";
                try { tracemess += (rawFileList == null ? "NULL" : rawFileList.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "result: ";
                try { tracemess += (result == null ? "NULL" : result.ToString()) + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }

                tracemess += "step: ";
                try { tracemess += step.ToString() + "\r\n"; }
                catch (Exception ex) { tracemess += ex.ToString() + "\r\n"; }
                tracemess += "files: \r\n";
                for (int i = 0; i < result.Count; i++)
                    tracemess += result[i].Name + ", " + result[i].Size + ", " + result[i].Dir + "\r\n";

                Tracer.Trace("GetFilesInfoMac(" + dir + ") :\r\n" + tracemess);
            }
            return result.ToArray();
            


        }


        /// <summary>
        /// FTPWorkDir "/data/" and dir "sub" give "data/sub/". When both are empty the path reduces
        /// to "/" and is sent as an empty string.
        /// </summary>
        public EnterpriseDT.Net.Ftp.FTPFile[] GetFilesInfoPC(string dir, int timeout)
        {
            string path = m_FTPSettings.FTPWorkDir;
			path = path.Trim(new char[] { '/' }) + "/";
			path += dir;
			path = path.Trim(new char[] { '/' }) + "/";

            if (path.Length == 1)
                path = string.Empty;

            // Waits timeout + 1 seconds, as Dir does, so a command that uses up its wait exceeds
            // SmartRunFTPCommand's limit.
            object res = FTPRunCommand("GetFileInfos", new object[] { path }, timeout + 1);

            if (res == null)
            {
                // A missing reply with no recorded error is reported as Folder_Error, so ErrorType
                // does not read as success after a null result.
                if (m_ErrorType == TransferErrors.No_Error)
                    m_ErrorType = TransferErrors.Folder_Error;
                return null;
            }

            if (res.GetType() != typeof(EnterpriseDT.Net.Ftp.FTPFile[]))
                return null;

            EnterpriseDT.Net.Ftp.FTPFile[] files = (EnterpriseDT.Net.Ftp.FTPFile[])res;

            List<EnterpriseDT.Net.Ftp.FTPFile> res2 = new List<EnterpriseDT.Net.Ftp.FTPFile>();
			for (int i = 0; i < files.Length; i++)
			{
				// Entries must be at least two characters long, which also keeps the index
				// text.Length - 2 in range. Paths ending in ".." or "/." are dropped, and anything
				// up to the last backslash is removed, so "x\y\file.txt" becomes "file.txt".
				string text = files[i].Path;
				if (text.Length > 1)
				{
					// Start with Dir-information
					if (text[text.Length - 1] == '.')
					{
						if (text[text.Length - 2] == '.') // .. // top Dir
							continue;
						if (text[text.Length - 2] == '/') // ./ // this Dir
							continue;
					}

					int index = text.LastIndexOf("\\");
					if (index != -1)
					{
						try
						{
							text = text.Substring(index + 1);
						}
						catch (Exception exc)
						{
							string errMes = exc.Message;
							continue;							
						}

						files[i].Path = text;
					}


					res2.Add(files[i]);
				}
			}

			return res2.ToArray();

        }

		
        /// <summary>
        /// Tries the name as a file first and, only if that reports failure, as a directory.
        /// </summary>
        public bool DeleteFile(string FileName, int timeout)
        {
            if (!DeleteFile(FileName, false, timeout))
			{
				return DeleteFile(FileName, true, timeout);
			}
			return true;
        }
		/// <summary>
		/// Turns the command reply into a result. With no reply at all (timeout or error) it
		/// returns IsDir, so a directory delete counts as done and a file delete as failed. A reply
		/// that is not a bool counts as success; otherwise the bool itself is returned.
		/// </summary>
		public bool DeleteFile(string FileName, bool IsDir, int timeout)
		{

			object res = null;
			if (!IsDir)
				res = FTPRunCommand("DeleteFile", new object[] { FileName }, timeout);
			else
				res = FTPRunCommand("DeleteDirectory", new object[] { FileName }, timeout);

			if (res == null)
			{
				return IsDir;
			}
			
			


			if (res.GetType() != typeof(bool))
				return true;

			return (bool)res;
		}

       

		
		/// <summary>
		/// Disconnects, clears every status flag and ItemIndex, waits 100 ms, then aborts and
		/// clears the threads. It runs at the start of every transfer or CRC run and from the
		/// finalizer.
		/// </summary>
		public void StopTransfering()
		{
            LogWriter.WriteLog("Debug", "Stoped upload", 4);
			
			FTPDisconnect();


			_isRunning = false;
			_completed = false;
			_needsToCheckCRC = false;
			_isCheckingCRC = false;
			_isCRCReady = false;
			_isConnected = false;
			_needsToCheckCRC = false;
			_needsToTransfer = false;
			_itemIndex = -1;
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_NOT_DISCONNECTED);
            

			Thread.Sleep(100);

			if (mainThread != null)
			{
				if (mainThread.IsAlive)
					mainThread.Abort();

				mainThread = null;
			}

			if (uploadThread != null)
			{
				if (uploadThread.IsAlive)
					uploadThread.Abort();

				uploadThread = null;
			}

			if (uploadThread != null)
			{
				if (uploadThread.IsAlive)
					uploadThread.Abort();

				uploadThread = null;
			}

			// After FuncThread is aborted, the connection it was using is dropped again, as
			// FTPRunCommand also does.
			if (funcThread != null)
			{
				if (funcThread.IsAlive)
				{
					funcThread.Abort();
					FTPDisconnect();
				}
					
				funcThread = null;
			}
		}
		#endregion
		
		#region Network functions

		/// <summary>
		/// Closes any earlier stream first so only one local file is held. FileMode.Open is used
		/// for uploads and needs an existing file; FileMode.Create is used for downloads and
		/// creates or truncates the file.
		/// </summary>
		void OpenStream(string FileName, FileMode Mode)
		{
			CloseStream();
			
			m_TransferStream = new System.IO.FileStream(FileName, Mode);


		}

		/// <summary>
		/// Errors on close are swallowed, so every cleanup path, including MainThread's exception
		/// handler, ends with the field set to null.
		/// </summary>
		void CloseStream()
		{
			if (m_TransferStream != null)
			{
				try
				{
					m_TransferStream.Close();
				}
				catch (Exception exc)
				{
					string message = exc.Message;
                }
				m_TransferStream = null;
			}
		}

		/// <summary>
		/// Drops any open session, then configures the shared FTPConnection from the settings:
		/// binary mode, a 4096-byte buffer, active mode only when configured (otherwise the library
		/// default stays), the active port range, and streams closed after each transfer. If
		/// Connect throws it logs, sets No_Connection and returns false; otherwise it returns the
		/// connection's IsConnected.
		/// </summary>
		bool FTPConnect()
		{
            LogWriter.WriteLog("Debug", "Connecting to FTP Server", 5);            
			
            FTPDisconnect();


			
			
			//Supports multi connections
			if (ftpConnection == null)
				ftpConnection = new FTPConnection();

            ftpConnection.ServerAddress = m_FTPSettings.FTPHost;
            ftpConnection.UserName = m_FTPSettings.FTPUserName;
            ftpConnection.Password = m_FTPSettings.FTPPassword;
            ftpConnection.ServerPort = m_FTPSettings.FTPPort;



			ftpConnection.CloseStreamsAfterTransfer = true;
			//Active Mode
			if (m_FTPSettings.FTPConnectionMode == FTPSettings.ConnectionMode.Active)
			{
				ftpConnection.ConnectMode = FTPConnectMode.ACTIVE;
			}
			ftpConnection.ActivePortRange.UseOSAssignment = m_FTPSettings.FTPUseOSPorts;
			ftpConnection.ActivePortRange.LowPort = m_FTPSettings.FTPActiveConnectionLowPort;
			ftpConnection.ActivePortRange.HighPort = m_FTPSettings.FTPActiveConnectionHighPort;
			
			ftpConnection.TransferType = FTPTransferType.BINARY;

			ftpConnection.TransferBufferSize = 4096;


			try
			{
				ftpConnection.Connect();
				// In absolute-path mode the session starts from "/", so UploadFile's relative
				// directory walk and DownloadFile's change to the work directory resolve from the
				// root. If "/" is refused, it moves up with ChangeWorkingDirectoryUp until the
				// directory stops changing or an error occurs.
				if (!m_FTPSettings.FTPUseRelativePath)
				{
					try
					{
						ftpConnection.ChangeWorkingDirectory("/");
					}
					catch (Exception exc2)
					{
						LogWriter.WriteLog("Error", "Cannot move to root dir : " + exc2.Message, 1);

						bool changed = true;
						string in_prev_dir = ftpConnection.ServerDirectory;

						while (changed)
						{
							try
							{
								changed = ftpConnection.ChangeWorkingDirectoryUp();

								if (ftpConnection.ServerDirectory == in_prev_dir)
									changed = false;
								else
									in_prev_dir = ftpConnection.ServerDirectory;

							}
							catch (Exception exc)
							{
								string errmes = exc.ToString();
								changed = false;
							}

						}
					}
				}

				
			}
			catch (Exception exc)
			{
				LogWriter.WriteLog("Error", "Failed to connect To Server '" + ftpConnection.ServerAddress + "' : " + exc.ToString(), 1);
				m_ErrorType = TransferErrors.No_Connection;
				return false;
            }

			return ftpConnection.IsConnected;
		}
		
		/// <summary>
		/// Does nothing when there is no connection or it is already closed. Otherwise it cancels
		/// any transfer, ignoring errors, closes with true and clears _isConnected. Failures are
		/// logged, not thrown, because it runs in cleanup and before every connect.
		/// </summary>
		void FTPDisconnect()
		{
            if (ftpConnection == null)
                return;
			//Closes the connection
			try
			{
				if (ftpConnection.IsConnected)
				{
                    LogWriter.WriteLog("Debug", "Disconnecting from FTP Server", 5);                    
					
					try
					{
						ftpConnection.CancelTransfer();
					}
					catch (Exception exc)
					{
						string err = exc.Message;
                    }

					ftpConnection.Close(true);

					_isConnected = false;
				}
			}
			catch (Exception exc)
			{
				LogWriter.WriteLog("Error", "Failed to Disconnect FTP Server : " + exc.ToString(), 1);
			}
		}

		/// <summary>
		/// Expects MainThread to have connected and does nothing otherwise. It walks
		/// trueTransferDir, deletes any old remote copy, uploads under the local file name, then
		/// checks the size. _completed becomes true only when the transfer reply is in the 2xx
		/// class and a 213 SIZE reply equals the local length.
		/// </summary>
		void UploadFile(string fileToUpload, string destination)
		{
            LogWriter.WriteLog("Debug", "Uploading file", 4);
			
			if (ftpConnection != null)
			{
				if (ftpConnection.IsConnected)
				{
					#region Recursive directory Creation
					/*
					 * We Check the directory is on the FTP server
					 * If possible then we set it as the current directory 
					 * Else !  We create the directory and then we go into it
					 */

					
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_CREATING_DIR);
					
					m_ErrorType = TransferErrors.Folder_Error;





					string[] dirs = trueTransferDir.Split('/');
					string tempdir = string.Empty;


					// "root/up/a/b/" splits into root, up, a, b and a trailing empty piece, which
					// is skipped. Each segment is entered relative to the current directory, so
					// the chain lands correctly only when the session starts where FTPConnect left
					// it.
					for (int i = 0; i < dirs.Length; i++)
					{
						if (dirs[i].Length > 0)
						{

							#region Workaround
							tempdir += "/" + dirs[i];
							#endregion

							try
							{
								ftpConnection.ChangeWorkingDirectory(dirs[i]);
							}
							catch (Exception exc)
							{
								string message = exc.Message;
								// With AutoCreateDir off, a directory that cannot be entered ends
								// the upload through MainThread's handler, with ErrorType still
								// Folder_Error. A failed create is only logged, and the next
								// segment is then tried from wherever the session is.
								if (!m_AutoCreateDir)
								{
									throw new Exception("Directory no. " + i + "(" + dirs[i] + ") from " + trueTransferDir + " Cannot be accesed");
								}
								try
								{
									ftpConnection.CreateDirectory(dirs[i]);
									ftpConnection.ChangeWorkingDirectory(dirs[i]);

								}
								catch (Exception exc2)
								{
									LogWriter.WriteLog("Error", "Error Creating directory '" + dirs[i] + "' : " + exc2.ToString(), 1);
								}
							}
						}
					}
					
					#endregion
					

					Thread.Sleep(50);



					
					try
					{
						// Any existing remote copy is removed first; the error raised when there
						// is none is ignored.
						ftpConnection.DeleteFile(destination);
					}
					catch (Exception exc)
					{
						
						string mes = exc.Message;
					}

					m_ErrorType = TransferErrors.Transfer_Error;
					

					//Make sure no re-download details are sent
					try
					{
						ftpConnection.InvokeFTPCommand("REST 0", new string[0]);
					}
					catch (Exception secondExc)
					{
						string dummyvar = secondExc.Message;
					}
					

					
					string fileNameNoPath = Path.GetFileName(fileToUpload);
					OpenStream(fileToUpload, System.IO.FileMode.Open);
					// fileSize comes from the local stream, so the later SIZE reply can be
					// compared with it and TransferThread has a total for its percentages.
					fileSize = m_TransferStream.Length;
					

					ftpConnection.ParentControl = null;
					ftpConnection.UploadStream(m_TransferStream, fileNameNoPath);
					
					CloseStream();

					
					//Check if the file has been transfered ok !
					m_ErrorType = TransferErrors.Transfer_Size;
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_SIZE_CHECK);

					bool success = false;

					if (ftpConnection.IsConnected)
					{
						if (ftpConnection.LastValidReply != null)
						{
							// SIZE is sent only after a 2xx reply to the transfer. Its reply must
							// be 213 with numeric text, and reply text "2048" for a 2048-byte
							// local file marks success.
							if (ftpConnection.LastValidReply.ReplyCode.IndexOf("2") == 0)
							{
								string comand = "SIZE " + fileNameNoPath;
								EnterpriseDT.Net.Ftp.FTPReply reply = ftpConnection.InvokeFTPCommand(comand, null);
								Thread.Sleep(50);
                                if (reply.ReplyCode == "213")
								{
									if (reply.ReplyText != string.Empty)
									{
										string sizeStr = reply.ReplyText;
										long size = 0;
										if (long.TryParse(sizeStr, out size))
										{
											if (fileSize == size)
											{
												success = true;
												m_ErrorType = TransferErrors.No_Error;
											}
											else
												LogWriter.WriteLog("Error", "After Uploading , Size Mismatch for : " + fileNameNoPath + " Size is " + size, 1);
                                        }
										else
											LogWriter.WriteLog("Error", "After Uploading , Recieved invalid size reply for " + fileNameNoPath + " . Size was " + sizeStr, 1);
                                    }
                                    else {
										LogWriter.WriteLog("Error", "After Uploading , Error Getting Size for File " + fileNameNoPath + " . Reply was " + reply.ReplyCode + " " + reply.ReplyText, 1);
                                    }
                                }
                                else {
									LogWriter.WriteLog("Error", "After Uploading , Error Getting Size for File " + fileNameNoPath + " . Reply was " + reply.ReplyCode + " " + reply.ReplyText, 1);

                                }

                            }
							else
							{
								LogWriter.WriteLog("Error", "After Uploading , Recieved invalid transfer reply for file " + fileNameNoPath + " . Reply was " + ftpConnection.LastValidReply.ReplyCode + " " + ftpConnection.LastValidReply.ReplyText, 1);
                            }
						}
						else
							LogWriter.WriteLog("Error", "After Uploading , FtpConnection.LastValidReply == null :" + fileNameNoPath, 1);
					}
					else
						LogWriter.WriteLog("Error", "After Uploading , FtpConnection.IsConnected == false :" + fileNameNoPath, 1);
					


					// If any check failed, the status shows connection lost and ErrorType stays at
					// Transfer_Size.
					if (success)
					{
						_status = EnumEx.ToLangString(LocalLanguage.STATUS_COMPLETED);
						_completed = true;
					}
					else
					{
                        LogWriter.WriteLog("Debug", "File Size Not Matched for file " + fileToTransfer, 4);
                        _completed = false;
						_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTION_LOST);
                    }
				}
			}
		}

		/// <summary>
		/// Expects a connected session. It changes to the work directory, creates the local folder,
		/// removes any old local file, opens the target with FileMode.Create, reads the expected
		/// size with SIZE, downloads into the stream, and after a 226 reply compares the length on
		/// disk with that size.
		/// </summary>
		void DownloadFile(string fileToDownload, string destination)
		{
            LogWriter.WriteLog("Debug", "Downloading file", 4);
			m_ErrorType = TransferErrors.Folder_Error;

			if (ftpConnection != null)
			{
				ftpConnection.ParentControl = null;

				if (ftpConnection.IsConnected)
				{
					#region Recursive directory Creation
					/*
					 * We Check the directory is on the FTP server
					 * If possible then we set it as the current directory 
					 * Else !  We create the directory and then we go into it
					 */

					
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_CHANGING_DIR);

					try
					{
						// fileToDownload is then used relative to the work directory after
						// trimming '/'. A failed change is logged and the download still goes
						// ahead.
						ftpConnection.ChangeWorkingDirectory(m_FTPSettings.FTPWorkDir);
					}
					catch (Exception excr)
					{
						LogWriter.WriteLog("Error", "Error Creating directory '" + trueTransferDir + "' : " + excr.ToString(), 1);
					}

					try
					{
						// The local folder is destination with "<separator><FileName>" removed, so
						// "out<sep>a.jpg" with FileName "a.jpg" gives "out".
						Directory.CreateDirectory(destination.Replace(OsUtils.DirSepStr + FileName, string.Empty));
					}
					catch (Exception exc)
					{
						LogWriter.WriteLog("Error", "Error Creating directory '" + destination + "' : " + exc.ToString(), 1);
					}

					#endregion


					



					

					try
					{


						File.Delete(destination);


				
					}
					catch (Exception exc)
					{
						LogWriter.WriteLog("Error", "Error Deleting File '" + destination + "' : " + exc.ToString(), 1);
					}

					m_ErrorType = TransferErrors.Transfer_Error;
					LogWriter.WriteLog("Debug", "Download started :" + destination, 4);
					// The stream is opened before the SIZE check. If the check throws,
					// MainThread's handler closes the stream, leaving an empty local file.
					OpenStream(destination, FileMode.Create);


					#region Get file size before download

					// The expected size must come from a 213 reply with numeric text, which is
					// parsed into fileSize. Any other reply throws; MainThread logs it and
					// ErrorType stays Transfer_Error.
					ftpConnection.InvokeFTPCommand("SIZE " + fileToDownload.Trim(new char[] { '/' }), null);
					Thread.Sleep(50);

					if (ftpConnection.LastValidReply.ReplyCode == "213")
					{

						if (ftpConnection.LastValidReply.ReplyText != string.Empty)
						{
							string sizeStr = ftpConnection.LastValidReply.ReplyText;

							if (!long.TryParse(sizeStr, out fileSize))							
								throw new Exception("Error Parsing File Size for " + sizeStr + " With file " + fileToDownload);	

						}
						else
							throw new Exception("Error Getting File Size before Download. No Valid reply text recieved for file " + fileToDownload);
					}
					else
						throw new Exception("Error Getting File Size before Download. reply was " + ftpConnection.LastValidReply.ReplyCode + " " + ftpConnection.LastValidReply.ReplyText + " For file " + fileToDownload);
					#endregion

					ftpConnection.DownloadStream(m_TransferStream, fileToDownload.Trim(new char[] { '/' }));
					CloseStream();

					
					//Check if the file has been transfered ok !
					m_ErrorType = TransferErrors.Transfer_Size;
					LogWriter.WriteLog("Debug", "Download finished :" + destination, 4);
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_SIZE_CHECK);

					bool success = false;

					if (ftpConnection.IsConnected)
					{
						if (ftpConnection.LastValidReply != null)
						{
							// 226 is the reply that closes a successful data transfer; only then
							// is the length on disk compared with fileSize.
							if (ftpConnection.LastValidReply.ReplyCode == "226")
							{
								System.IO.FileInfo fileToCheck = new System.IO.FileInfo(destination);
								if (fileToCheck != null)
								{
									if (fileToCheck.Length == fileSize)
									{
										m_ErrorType = TransferErrors.No_Error;
										success = true;
									}
									else
										LogWriter.WriteLog("Error", "After Downloading , Size Mismatch for : " + destination + " Size is " + fileToCheck.Length, 1);
								}
								else
									LogWriter.WriteLog("Error", "After Downloading , Error Getting info on file " + destination, 1);
							}
							else
								LogWriter.WriteLog("Error", "After Downloading , recieved invalid transfer reply : " + ftpConnection.LastValidReply.ReplyCode + " " + ftpConnection.LastValidReply.ReplyText, 1);
						}
						else
							LogWriter.WriteLog("Error", "After Downloading , FtpConnection.LastValidReply == null :" + destination, 1);
					}
					else
						LogWriter.WriteLog("Error", "After Downloading , FtpConnection.IsConnected == false :" + destination, 1);

					if (success)
					{
						_status = EnumEx.ToLangString(LocalLanguage.STATUS_COMPLETED);
						_completed = true;
					}
					else
					{
						_completed = false;
						_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTION_LOST);
					}

				}
				else
					LogWriter.WriteLog("Error", "FtpConnection.IsConnected == false :" + destination, 4);
			}
			else
				LogWriter.WriteLog("Error", "FtpConnection == null :" + destination, 4);
		}

		/// <summary>
		/// Hashes the local file with CRCTool.GetDefaultCRC and publishes the value through
		/// CRCCheckSum and IsCRCReady. It returns true without work when no CRC was asked for or
		/// the agent is downloading, and returns false with the error status if the tool throws.
		/// MainThread ignores the result and transfers anyway.
		/// </summary>
		bool CalculateCRC()
		{
			if (!SuposedToCheckCRC || IsDownloading)
				return true;




			_isCheckingCRC = true;
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_CRC_CHECK);

			ulong crc = 0;

			try
			{
				crc = CRCTool.GetDefaultCRC(fileToTransfer);
            }
			catch (Exception exc)
			{
				LogWriter.WriteLog("Error", "Error Checking CRC for " + fileToTransfer + " : "+ exc.ToString(), 1);


				_isCheckingCRC = false;
				_status = EnumEx.ToLangString(LocalLanguage.ERROR);
				return false;
            }

			_CRCCheckSum = crc;

			_isCRCReady = true;
			_isCheckingCRC = false;
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_CRC_FINISHED);
			return true;
		}

		#endregion


		#region Threads

		/// <summary>
		/// Runs one method of ftpConnection on FuncThread and waits at most timeout seconds,
		/// polling every 50 ms. A worker still alive from an earlier command is aborted first and,
		/// like a worker that overruns, has its connection dropped. With timeout 4 it polls until
		/// about 4 s have passed or funcThreadFinished is set. The result stays null on timeout, on
		/// an exception or when the method returns null.
		/// </summary>
		object FTPRunCommand(string command, object[] parameters, int timeout)
		{
			funcThreadFinished = false;

			Command = command;
			Parameters = parameters;
			threadFuncReply = null;

			if (funcThread != null)
				if (funcThread.IsAlive)
				{
					funcThread.Abort();
					FTPDisconnect();
				}
			funcThread = new Thread(new ThreadStart(FuncThread));
			funcThread.IsBackground = true;

			DateTime timedOutTime = DateTime.Now;
			funcThread.Start();
			while (!funcThreadFinished && timedOutTime.CompareTo(DateTime.Now.Subtract(TimeSpan.FromSeconds(timeout))) == 1)
            {
				Thread.Sleep(50);
            }


			if (funcThread.IsAlive)
			{
				funcThread.Abort();
				FTPDisconnect();
			}

				
			return threadFuncReply;
		}

		/// <summary>
		/// One run, in order: mark running, compute the CRC if asked, connect if needed
		/// (No_Connection is set first so a failed connect leaves that error), upload or download,
		/// then disconnect. Any exception is logged, the local stream closed and IsRunning cleared,
		/// with ErrorType left at the stage reached; TransferFileExSync reads it to decide whether
		/// to retry.
		/// </summary>
		void MainThread()
		{
            LogWriter.WriteLog("Debug", "Starting Main uploading thread for file " + fileTrueName, 4);
			
			m_ErrorType = TransferErrors.No_Error;

			

			_isRunning = true;
			
			bytesCompleted = 0;

			CalculateCRC();
			
			try
			{
                // This is the fresh connection from StartTransfering, so it is normally not yet
                // connected here.
                if (!ftpConnection.IsConnected)
                {
                    m_ErrorType = TransferErrors.No_Connection;
                    if (!FTPConnect())
                    {
                        _isRunning = false;
                        return;
                    }
						
                }
                if (!IsDownloading)
                    UploadFile(fileToTransfer, destination);
                else
                    DownloadFile(fileToTransfer, destination);


				if (ftpConnection.IsConnected)
				{
					FTPDisconnect();
                }
			}
			catch (Exception exc)
			{
				LogWriter.WriteLog("Error", "Failed to connect and upload file '" + fileTrueName + "' : " + exc.ToString(), 1);
				CloseStream();
				_isRunning = false;
				
				
				return;
			}
			
			_isRunning = false;
            LogWriter.WriteLog("Debug", "Stopped Main Transfer thread for file " + fileTrueName, 4);
		}

		/// <summary>
		/// Refreshes Percentage every 100 ms. About once a second it checks IsRunning, returning
		/// when it is false and updating TimeLeft otherwise. It ends only through that check or
		/// through StopTransfering's abort.
		/// </summary>
		void TransferThread()
		{
            LogWriter.WriteLog("Debug", "Starting percentage and time left calculate thread for file " + fileTrueName, 4);

			DateTime lastPercentageCalculation = DateTime.Now;
			TimeSpan lastTimeLeft = TimeSpan.Zero;
			while (true)
			{
				if (lastPercentageCalculation.CompareTo(DateTime.Now.Subtract(TimeSpan.FromSeconds(1))) == -1)
				{
                    if (!IsRunning)
					{
						//Completed
						return;
                    }

					TimeSpan timeLeft = TransferStatistics.TimeLeft(_timeTransferStarted, lastPercentageCalculation, (ulong)bytesCompleted, (ulong)fileSize);

					// The shown estimate changes only when the new one is lower or more than 5 s
					// higher. With 60 s shown, 63 s keeps 60, while 58 s or 70 s replaces it.
					double diff = timeLeft.TotalSeconds - lastTimeLeft.TotalSeconds;

					TimeSpan TimeLeftToUse = lastTimeLeft;
					if ((diff > 5) | (diff < 0))
					{
						TimeLeftToUse = timeLeft;
					}
					lastTimeLeft = TimeLeftToUse;

					lastPercentageCalculation = DateTime.Now;

					_timeLeft = TransferStatistics.ToTimeLeftStr(TimeLeftToUse);
					
					LogWriter.WriteLog("Debug", "Remaining time for " + fileTrueName + " .Time left is " + timeLeft.TotalMinutes + " min", 5);
                }

				_percentage = RawToPercentageStr((ulong)bytesCompleted ,(ulong) fileSize);
				
				Thread.Sleep(100);
			}	
		}

        /// <summary>
        /// Thread body for StartCheckingCRC; it never connects.
        /// </summary>
        void CRCThread()
		{
			CalculateCRC();
			
        }

		/// <summary>
		/// Opens its own session on the shared ftpConnection and retries every 200 ms with no limit
		/// of its own; FTPRunCommand's deadline ends it by abort. The reply is stored before
		/// funcThreadFinished is set, so the waiting caller reads it once it sees the flag. An
		/// exception leaves the reply null.
		/// </summary>
		void FuncThread()
		{
			FTPDisconnect();
			FTPConnect();

			while (!ftpConnection.IsConnected)
			{
				Thread.Sleep(200);
				FTPConnect();
			}

			object res = null;

            try
			{
				res = GeneralUtilities.InvokeCommand(ftpConnection, Command, Parameters);
            }
			catch (Exception exc)
			{
				LogWriter.WriteLog("Error", "Error Invoking ftpConnection.Command(" + Command + ") : " + exc.ToString(), 1);
            }

			threadFuncReply = res;

			funcThreadFinished = true;
        }

		#endregion
		
		#region ftpConnection Events

		/// <summary>
		/// Acts only when the run is not yet complete and the session has dropped: it reports
		/// connection lost and clears the running flags. Completion itself is decided by
		/// DownloadFile's size check.
		/// </summary>
		void OnFTPDownloaded(object sender, FTPFileTransferEventArgs e)
		{
			LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Downloaded Event", 5);
			if (!_completed)
			{
				if (!ftpConnection.IsConnected)
				{
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTION_LOST);
					_completed = false;
					_isRunning = false;
					_isConnected = false;
				}
			}
		}

		/// <summary>
		/// Sets the status and, while uploadThread is null, starts TransferThread, so one progress
		/// thread runs until StopTransfering clears the field.
		/// </summary>
		void OnFTPDownloading(object sender, FTPFileTransferEventArgs e)
		{
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_DOWNLOADING);
			if (uploadThread == null)
			{
				LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Downloading Event", 5);
				uploadThread = new Thread(new ThreadStart(TransferThread));
				uploadThread.IsBackground = true;
				uploadThread.Start();
			}
		}

		/// <summary>
		/// Upload counterpart of OnFTPDownloading, sharing the same uploadThread field.
		/// </summary>
		void OnFTPUploading(object sender, FTPFileTransferEventArgs e)
		{
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_UPLOADING);
			if (uploadThread == null)
			{
				LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Uploading Event", 5);
				uploadThread = new Thread(new ThreadStart(TransferThread));
				uploadThread.IsBackground = true;
				uploadThread.Start();
			}
		}

		/// <summary>
		/// Upload counterpart of OnFTPDownloaded; success is decided by UploadFile's size check.
		/// </summary>
		void OnFTPUploaded(object sender, FTPFileTransferEventArgs e)
		{
			LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Uploaded Event", 5);

			if (!_completed)
			{
				if (!ftpConnection.IsConnected)
				{
					_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTION_LOST);
					_completed = false;
					_isRunning = false;
					_isConnected = false;
				}
				
			}
		}

		void OnFTPConnecting(object sender, FTPConnectionEventArgs e)
		{
			LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Connecting Event", 5);
			
			_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTING);
		}

		/// <summary>
		/// On a connection created by StartTransfering this also fires for sessions opened by
		/// FuncThread or GetFilesInfoMac, so those set IsRunning and IsConnected as well.
		/// </summary>
		void OnFTPConnected(object sender, FTPConnectionEventArgs e)
		{
			LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.Connected Event", 5);
			if (!ftpConnection.IsConnected)
			{
				_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTION_LOST);
				_completed = false;
				_isRunning = false;
				_isConnected = false;
			}
			else
			{
				_isRunning = true;
				_isConnected = true;
				_status = EnumEx.ToLangString(LocalLanguage.STATUS_CONNECTED);
			}
		}

		/// <summary>
		/// Copies the library's running byte count into bytesCompleted, ignoring events that arrive
		/// when the connection is not connected or not transferring.
		/// </summary>
		void OnFTPBytesTransfered(object sender, BytesTransferredEventArgs e)
		{
			LogWriter.WriteLog("Debug", "Recieved a valid ftpConnection.TransferedBytes Event with count " + e.ByteCount, 5);
			if(ftpConnection.IsConnected)
				if (ftpConnection.IsTransferring)
					 bytesCompleted = e.ByteCount;
		}


        void OnFtpReplyRecieved(object sender, FTPMessageEventArgs e)
        {
            LogWriter.WriteLog("FtpDebug", "Recieved : " + e.Message, 1);
        }

        /// <summary>
        /// The password command is masked before it is logged; other commands are logged as sent.
        /// </summary>
        void OnFtpCommandSent(object sender, FTPMessageEventArgs e){
            string message = e.Message;
            if (message != null && message.StartsWith("PASS", StringComparison.OrdinalIgnoreCase))
                message = "PASS ********";
            LogWriter.WriteLog("FtpDebug", "Sent : " + message, 1);
        }

		#endregion


		#region SmartFtpAgentMethods

		/// <summary>
		/// Loads DefaultTimeout and DefaultNoConnectionTimeout from the FTPAgent section of
		/// FTPCore.ini in the application folder and raises them to platform minimums (5 and 15 s,
		/// or 15 and 30 s on a Mac). It copies them into the settings and returns an agent that
		/// will not create server directories. Because it writes the static defaults, it changes
		/// the timeouts for every agent and helper.
		/// </summary>
		public static FTPAgent CreateAlbumMakerFTPAgent(FTPSettings settings)
		{
			int defaultTimeout = 5;
			int defaultNoConnectionTimeout = 15;
			if (OsUtils.IsMac)
			{
				defaultTimeout = 15;
				defaultNoConnectionTimeout = 30;
			}

			string path = Path.Combine(OsUtils.ApplicationStartup, "FTPCore.ini");

			CfgFileParser cfgParser = new CfgFileParser();

			bool Opened = cfgParser.OpenFile(path, FileMode.OpenOrCreate);

			if (Opened)
			{
				string noconnectStr = cfgParser.GetData("FTPAgent", "DefaultNoConnectionTimeout");
				string defTimeoutStr = cfgParser.GetData("FTPAgent", "DefaultTimeout");

				int noconn = -1;
				int deftout = -1;
				// Opened is reused and stays true only if the file opened and both values parsed.
				// If parsing fails, the platform minimums are written back to the file and then
				// used.
				Opened = int.TryParse(noconnectStr, out noconn) && int.TryParse(defTimeoutStr, out deftout);
				if(Opened)
				{
					DefaultNoConnectionTimeout = noconn;
					DefaultTimeout = deftout;

					cfgParser.CloseFile();
				}
				else
				{
					cfgParser.SetData("FTPAgent", "DefaultNoConnectionTimeout", defaultNoConnectionTimeout.ToString());
					cfgParser.SetData("FTPAgent", "DefaultTimeout", defaultTimeout.ToString());
					cfgParser.SaveData();
					cfgParser.CloseFile();
				}
			}
			
			
			
			if (!Opened)
			{
				DefaultTimeout = defaultTimeout;
				DefaultNoConnectionTimeout = defaultNoConnectionTimeout;
			}
			else
			{
				// On a PC, ini values 3 and 40 become DefaultTimeout 5 and
				// DefaultNoConnectionTimeout 40.
				if (DefaultTimeout < defaultTimeout)
					DefaultTimeout = defaultTimeout;

				if (DefaultNoConnectionTimeout < defaultNoConnectionTimeout)
					DefaultNoConnectionTimeout = defaultNoConnectionTimeout;
			}
			


			// The settings take the final values: transfer timeout from DefaultTimeout, notify
			// interval from DefaultNoConnectionTimeout.
			settings.TransferTimeout = DefaultTimeout;


			// NO more restart FTP command on connection error
			settings.RestartInterval = 1;

			// Duration between Reconnect trys
			settings.NotifyInterval = DefaultNoConnectionTimeout;

			
			try
			{
				//new additional check in case of no ini file
				if (!File.Exists(path))
				{

					// Writes the values now in effect, not the raw minimums, into a new file.
					cfgParser = new CfgFileParser();
					Opened = cfgParser.OpenFile(path, FileMode.OpenOrCreate);

					if (Opened)
					{
						cfgParser.ClearData();
						cfgParser.SetData("FTPAgent", "DefaultNoConnectionTimeout", DefaultNoConnectionTimeout.ToString());
						cfgParser.SetData("FTPAgent", "DefaultTimeout", DefaultTimeout.ToString());
						cfgParser.SaveData();
						cfgParser.CloseFile();
					}
					
				}
			}
			catch
			{
				// exception may occur if in use...
			}

			
			FTPAgent ftp = new FTPAgent(settings);
			
			
			ftp.AutoCreateDir = false;
			
			return ftp;
		}


		/// <summary>
		/// Publishes the job in ThreadProc: its name, whether to raise the finished event, the
		/// agent, and the local file path (Destination when downloading, FileToTransfer when
		/// uploading). It marks the job STARTED and runs TransferFileExProc on a background thread.
		/// The return value only reports whether the thread started; the transfer's outcome arrives
		/// later through ThreadProc.SetResult.
		/// </summary>
		public static bool TransferFileExAsync(FTPAgent agent, string FileToTransfer, string Destination, bool ShowProgress, bool isDownloading, bool invokeFinished)
		{
			try
			{
				Thread funcThread = new Thread(new ParameterizedThreadStart(TransferFileExProc));
				CrossPlatform.ObdeVanShared.ThreadProc.Init("TransferFileExProc");
				CrossPlatform.ObdeVanShared.ThreadProc.SendThreadProcFinishedEvent = invokeFinished;
				CrossPlatform.ObdeVanShared.ThreadProc.ExtraParameter1 = agent;

				if (isDownloading)
					CrossPlatform.ObdeVanShared.ThreadProc.ExtraParameter2 = Destination;
				else
					CrossPlatform.ObdeVanShared.ThreadProc.ExtraParameter2 = FileToTransfer;

				CrossPlatform.ObdeVanShared.ThreadProc.CurrentState = (int)CrossPlatform.ObdeVanShared.ThreadProc.Status.STARTED;

				funcThread.IsBackground = true;
				funcThread.Priority = System.Threading.ThreadPriority.Normal;
				// TransferFileExProc unpacks this list by position: agent, source, destination,
				// ShowProgress, isDownloading.
				funcThread.Start(new List<object> { agent, FileToTransfer , Destination , ShowProgress , isDownloading });

				return true;
			}
			catch (Exception exc)
			{
				CrossPlatform.Tracer.SetLastError("TransferFileExAsync: " + exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Marks the job RUNNING, runs the synchronous transfer and reports its result as FINISHED.
		/// </summary>
		public static void TransferFileExProc(object parameters)
		{
			List<object> args = (List<object>)parameters;
			FTPAgent arg_agent = (FTPAgent)args[0];
			string arg_FileToTransfer = (string)args[1];
			string arg_Destination = (string)args[2];
			bool arg_ShowProgress = (bool)args[3];
			bool arg_isDownloading = (bool)args[4];

			CrossPlatform.ObdeVanShared.ThreadProc.CurrentState = (int)CrossPlatform.ObdeVanShared.ThreadProc.Status.RUNNING;
            bool success = TransferFileExSync(arg_agent, arg_FileToTransfer, arg_Destination, arg_ShowProgress, arg_isDownloading);

			CrossPlatform.ObdeVanShared.ThreadProc.SetResult(success,string.Empty, 0, (int)CrossPlatform.ObdeVanShared.ThreadProc.Status.FINISHED);

		}

		/// <summary>
		/// Drives one transfer by polling the agent every 300 ms and restarting it when it fails or
		/// stalls; it returns true only when the agent stops with Completed set. Each attempt gets
		/// DefaultTimeout seconds, counted from TimeTransferStarted, or from the last change in
		/// byte count while it runs. The whole call gives up once DefaultNoConnectionTimeout
		/// seconds have passed since entry and a restart is due. CRC is never requested and
		/// ItemIndex is 0.
		/// </summary>
		public static bool TransferFileExSync(FTPAgent agent, string FileToTransfer, string Destination, bool ShowProgress, bool isDownloading)
		{
			DateTime timeStartedConnecting = DateTime.Now;
			agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);
			bool success = false;

			bool isTimedout = false;
			Controls.ProgressManager pm = null;

			int timesWasntConnected = 0;

			DateTime lastTransferedBytes = DateTime.Now;
			ulong lastTransferedBytesCount = 0;

			while (!success)
			{
				if (!agent.IsRunning)
				{
					if (agent.Completed)
					{
						success = true;
					}
					else
					{
						// A stopped attempt counts as a connection failure when ErrorType is
						// No_Connection, Folder_Error, or Transfer_Error with no bytes moved, and
						// the attempt is older than DefaultTimeout. The restart below resets
						// TimeTransferStarted, so the count grows at most about once per attempt.
						// Any poll that finds the agent running resets the count, and MainThread
						// sets IsRunning before connecting; a fifth count ends the call.
						if((agent.ErrorType == FTPAgent.TransferErrors.No_Connection 
							|| agent.ErrorType == FTPAgent.TransferErrors.Folder_Error 
							|| (agent.ErrorType == FTPAgent.TransferErrors.Transfer_Error && agent.BytesCompleted == 0))
							&& DateTime.Compare(DateTime.Now, agent.TimeTransferStarted.AddSeconds(DefaultTimeout)) > 0)
							timesWasntConnected++;

						#region If Timedout
						if (timesWasntConnected > 4)
						{
							if (ShowProgress)
								if (pm != null)
									pm.CleanProgressDisplay();

							return false;
						}

						// With DefaultTimeout 5 and DefaultNoConnectionTimeout 15, failed attempts
						// restart at about 5 s and 10 s, and the first poll after 15 s returns
						// false with at most three failures counted. This path also sets the
						// ThreadProc result itself.
						if (DateTime.Compare(DateTime.Now, agent.TimeTransferStarted.AddSeconds(DefaultTimeout)) > 0)
						{
							if (DateTime.Compare(DateTime.Now, timeStartedConnecting.AddSeconds(DefaultNoConnectionTimeout)) > 0)
							{
								if (ShowProgress)
									if (pm != null)
										pm.CleanProgressDisplay();

								CrossPlatform.ObdeVanShared.ThreadProc.SetResult(false,string.Empty, 0, (int)CrossPlatform.ObdeVanShared.ThreadProc.Status.FINISHED);
								return false;
							}

							agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);
						}
						#endregion
					}
				}
				else
				{
					// A byte count unchanged for more than DefaultTimeout is treated as a hang,
					// and the transfer is restarted from the beginning. timeStartedConnecting is
					// set only on entry, so a hang found after the whole call has run
					// DefaultNoConnectionTimeout seconds returns false right after that restart.
					timesWasntConnected = 0;

					if (lastTransferedBytesCount == agent.BytesCompleted)
					{

						#region Hanging
						if (DateTime.Compare(DateTime.Now, lastTransferedBytes.AddSeconds(DefaultTimeout)) > 0)
						{
							lastTransferedBytesCount = agent.BytesCompleted;
							lastTransferedBytes = DateTime.Now;

							agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);

							if (DateTime.Compare(DateTime.Now, timeStartedConnecting.AddSeconds(DefaultNoConnectionTimeout)) > 0)
							{
								timeStartedConnecting = DateTime.Now;
								isTimedout = true;

								if (ShowProgress)
									if (pm != null)
										pm.CleanProgressDisplay();
							
								return false;
							}


						}
						#endregion
					}
					else
					{
						// On the first movement the progress display is created with the file size
						// as its maximum (100 while the size is 0). Errors from the display are
						// ignored so they cannot stop the transfer.
						lastTransferedBytesCount = agent.BytesCompleted;
						if (ShowProgress)
						{

							try
							{
								if (pm == null)
								{
									pm = new TelbeLia.Controls.ProgressManager();
									pm.InitProgressDisplay(0, agent.FileSize == 0 ? 100 : (int)agent.FileSize, 1, ApplicationTexts.Global.Text(50081) + "...");
								}

								pm.SetProgress((int)agent.BytesCompleted);
							}
							catch (Exception exc)
							{
								string message = exc.Message;
							}
						}


						lastTransferedBytes = DateTime.Now;

						#region If Was timedout
						if (isTimedout)
						{
							isTimedout = false;
						}
						#endregion
					}
				}
				Thread.Sleep(300);
			}

			if (ShowProgress)
				if (pm != null)
					pm.CleanProgressDisplay();

			return true;
		}

		/// <summary>
		/// Old version that is not quite compatible with external agents
		/// </summary>
		public static bool TransferFileEx(FTPAgent agent, string FileToTransfer, string Destination, bool ShowProgress, bool isDownloading)
		{
			// Same polling and restart rules as TransferFileExSync; the only difference is that
			// its no-connection timeout returns false without setting a ThreadProc result.
			DateTime timeStartedConnecting = DateTime.Now;
			agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);
			bool success = false;

			bool isTimedout = false;
			Controls.ProgressManager pm = null;

			int timesWasntConnected = 0;
			
			DateTime lastTransferedBytes = DateTime.Now;
			ulong lastTransferedBytesCount = 0;

			while (!success)
			{
				if (!agent.IsRunning)
				{
					if (agent.Completed)
					{
						success = true;
					}
					else
					{
						if((agent.ErrorType == FTPAgent.TransferErrors.No_Connection 
							|| agent.ErrorType == FTPAgent.TransferErrors.Folder_Error 
							|| (agent.ErrorType == FTPAgent.TransferErrors.Transfer_Error && agent.BytesCompleted == 0))
							&& DateTime.Compare(DateTime.Now, agent.TimeTransferStarted.AddSeconds(DefaultTimeout)) > 0)
							timesWasntConnected++;

						#region If Timedout
						if (timesWasntConnected > 4)
						{
                            if (ShowProgress)
                                if (pm != null)
                                    pm.CleanProgressDisplay();
							
							return false;
						}

						if (DateTime.Compare(DateTime.Now, agent.TimeTransferStarted.AddSeconds(DefaultTimeout)) > 0)
						{
							if (DateTime.Compare(DateTime.Now, timeStartedConnecting.AddSeconds(DefaultNoConnectionTimeout)) > 0)
							{
								if (ShowProgress)
									if (pm != null)
										pm.CleanProgressDisplay();
								
								return false;
							}

							agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);
						}
						#endregion
					}
				}
				else
				{
					timesWasntConnected = 0;

					if (lastTransferedBytesCount == agent.BytesCompleted)
					{

						#region Hanging
						if (DateTime.Compare(DateTime.Now, lastTransferedBytes.AddSeconds(DefaultTimeout)) > 0)
						{
							lastTransferedBytesCount = agent.BytesCompleted;
							lastTransferedBytes = DateTime.Now;

							agent.StartTransfering(FileToTransfer, Destination, 0, false, isDownloading);

							if (DateTime.Compare(DateTime.Now, timeStartedConnecting.AddSeconds(DefaultNoConnectionTimeout)) > 0)
							{
								timeStartedConnecting = DateTime.Now;
								isTimedout = true;

								if (ShowProgress)
									if (pm != null)
										pm.CleanProgressDisplay();

								return false;
							}


						}
						#endregion
					}
					else
					{
						lastTransferedBytesCount = agent.BytesCompleted;
						if (ShowProgress)
						{

							try
							{
								if (pm == null)
								{
									pm = new TelbeLia.Controls.ProgressManager();
									pm.InitProgressDisplay(0, agent.FileSize == 0 ? 100 : (int)agent.FileSize, 1, ApplicationTexts.Global.Text(50081) + "...");
								}

								pm.SetProgress((int)agent.BytesCompleted);
							}
							catch (Exception exc)
							{
								string message = exc.Message;
							}
						}


                        lastTransferedBytes = DateTime.Now;

                        #region If Was timedout
                        if (isTimedout)
						{
							isTimedout = false;
						}
						#endregion
					}
				}
				Thread.Sleep(300);
			}

			if (ShowProgress)
				if (pm != null)
					pm.CleanProgressDisplay();

			return true;
        }

        /// <summary>
        /// Lists the work directory through DirEx and deletes every name that matches a simple
        /// pattern. A '*' is removed and only means the remaining text need be a prefix rather than
        /// the whole name or extension. "img*.jpg" deletes "img01.jpg" and "img.jpg" but not
        /// "photo.jpg" or "img01.jpeg"; "*.txt" leaves an empty name prefix, so every ".txt" file
        /// matches. Every path returns true, and the result of each delete is not used.
        /// </summary>
        public static bool DeleteMatchingFilesEx(FTPAgent agent, string FilePatern)
        {

			string[] allFiles = DirEx(agent, "");

			if (allFiles == null)
				return true;
			if (allFiles.Length == 0)
				return true;

			string patternFileName = Path.GetFileNameWithoutExtension(FilePatern);
			bool namePatternExists = false;
			if (patternFileName.IndexOf('*') != -1)
			{
				patternFileName = patternFileName.Replace("*", string.Empty);
				namePatternExists = true;
			}

			string patternFileExt = Path.GetExtension(FilePatern);
			bool extPatternExists = false;
            if (patternFileExt.IndexOf('*') != -1)
            {
				extPatternExists = true;
                patternFileExt = patternFileExt.Replace("*", string.Empty);
            }

			for (int i = 0; i < allFiles.Length; i++)
			{
				string currentFileName = Path.GetFileNameWithoutExtension(allFiles[i]);
				string currentExt = Path.GetExtension(allFiles[i]);

				int isMatchName = currentFileName.IndexOf(patternFileName);// wildcards are not accepted...
				int isMatchExt = currentExt.IndexOf(patternFileExt);// wildcards are not accepted...

				if (isMatchName == 0 && isMatchExt == 0) // May start with wildcards, it may match patterns before, but should begin with
				{
					// If '*' was used and match length is smaller then current filename length, it is considered as a match
					// Same as extension
					bool isNameMatch = currentFileName.Length == patternFileName.Length ? true : namePatternExists;
					bool isExtMatch = currentExt.Length == patternFileExt.Length ? true : extPatternExists;

					if (isNameMatch && isExtMatch)
                    {
                        
						bool deleted = DeleteFileEx(agent, allFiles[i], false);
					}
				}
			}

			

			return true;
		}

		/// <summary>
		/// A null entry counts as deleted; otherwise the entry's Path and Dir flag are used.
		/// </summary>
		public static bool DeleteFileEx(FTPAgent agent, FTPFile File)
		{
			if (File == null)
				return true;
			return DeleteFileEx(agent, File.Path, File.Dir);
		}

		/// <summary>
		/// Deletes through SmartRunFTPCommand with arguments shaped for DeleteFile(string, bool,
		/// int): the path, the directory flag and the timeout that SmartRunFTPCommand appends. A
		/// directory is emptied first by listing it with GetFilesInfoEx and deleting each entry
		/// recursively. If the delete reports failure or gets no reply, it is tried once more with
		/// the same arguments.
		/// </summary>
		public static bool DeleteFileEx(FTPAgent agent, string FilePath , bool IsDirectory)
		{
            object _res = null;
			bool success = true;

			
			if (!IsDirectory)
			{
                _res = SmartRunFTPCommand("DeleteFile", agent, new object[] { FilePath, false }, DefaultTimeout, DefaultNoConnectionTimeout);
			}
			else
			{
				//Delete files first!

				_res = GetFilesInfoEx(agent, FilePath);

				if (_res == null)
					success = false;
				else if (_res.GetType() != typeof(FTPFile[]))
					success = false;

				if (success)
				{
					FTPFile[] files = (FTPFile[])_res;

					for (int i = 0; i < files.Length; i++)
					{
						DeleteFileEx(agent, files[i]);	
					}
				}

                _res = SmartRunFTPCommand("DeleteFile", agent, new object[] { FilePath, true }, DefaultTimeout, DefaultNoConnectionTimeout);
			}

			
			if (_res == null)
				success = false;
			else
				// We try to delete both for file and for dir
				success = (bool)_res;
			if (!success)
			{
                _res = SmartRunFTPCommand("DeleteFile", agent, new object[] { FilePath, IsDirectory }, DefaultTimeout, DefaultNoConnectionTimeout);
				
				if (_res == null)
					success = false;
				else
					success = (bool)_res;
            }


			return success;
        }
		
		/// <summary>
		/// Lists names under the work directory through Dir, repeating calls that overrun; returns
		/// null when the reply is missing or is not a string array.
		/// </summary>
		public static string[] DirEx(FTPAgent agent, string Path)
		{
            object _res = SmartRunFTPCommand("Dir", agent, Path, DefaultTimeout, DefaultNoConnectionTimeout);

			if (_res == null)
				return null;
			if (typeof(string[]) != _res.GetType())
				return null;
			return (string[])_res;
		}

		/// <summary>
		/// On a Mac the limits are multiplied by 1.5 and floored at 15 and 30 s, so 5 and 15 become
		/// 15 (from 7) and 30 (from 22).
		/// </summary>
		public static FTPFile[] GetFilesInfoEx(FTPAgent agent, string Path)
		{
			int timeOut = DefaultTimeout;
			int reconnectTimeout = DefaultNoConnectionTimeout;
			if (OsUtils.IsMac)
			{
				timeOut = (int)((double)timeOut * 1.5);
				reconnectTimeout = (int)((double)reconnectTimeout * 1.5);
				if (timeOut < 15)
					timeOut = 15;
				if (reconnectTimeout < 30)
					reconnectTimeout = 30;

                Tracer.Trace("Running method 'GetFilesInfo' with new timeouts: " + timeOut + ", " + reconnectTimeout);
			}

            object _res = SmartRunFTPCommand("GetFilesInfo", agent, Path, timeOut, reconnectTimeout);

			
			if (_res == null)
				return null;

			if (typeof(FTPFile[]) != _res.GetType())
				return null;


			FTPFile[] res = (FTPFile[])_res;

			return res;
		}

		/// <summary>
		/// Wraps a single string argument in the array form.
		/// </summary>
		static object SmartRunFTPCommand(string command, FTPAgent agent, string Parameter, int timeout, int ConnectionLostMessageTimeInterval)
		{
			return SmartRunFTPCommand(command, agent, new object[] { Parameter }, timeout, ConnectionLostMessageTimeInterval);
		}
		/// <summary>
		/// Makes sure the connection isn't lost TRying to run the FTP connection until it succeeds.
		/// If on every try a TimeoutException is thrown, agter 'ConnectionLostMessageTumeInterval' 
		/// amount of seconds , Error will be Logged about connection being lost.
		/// If the connection is passed, the service will only end in its completion! 
		/// This fucntion Acts as a Wrapper for the simple FTP functions
		/// </summary>
		static object SmartRunFTPCommand(string command, FTPAgent agent, object[] Parameters, int timeout, int ConnectionLostMessageTimeInterval)
		{
			DateTime lastTransferTime = DateTime.Now;

			object _res = null;
			bool _reconnected = false;

			// The timeout becomes the last argument, matching the trailing int of Dir,
			// GetFilesInfo and DeleteFile, so the same limit reaches the agent method.
			object[] DetailedParameters = new object[Parameters.Length + 1];
			Parameters.CopyTo(DetailedParameters, 0);
			DetailedParameters[DetailedParameters.Length - 1] = (object)timeout;

			while (!_reconnected)
			{
				DateTime currentDateTime = DateTime.Now;

				try
				{
					_res = GeneralUtilities.InvokeCommand(agent, command, DetailedParameters);
				}
				catch (Exception exc)
				{
					// Not timed out ... an actual exception was thrown
					CrossPlatform.Tracer.SetErrorLog("SmartRunFTPCommand: " + exc.ToString());
				}

				// A call counts as timed out when it took longer than timeout seconds, whatever it
				// returned. It is then repeated, and the error is logged at most once per
				// ConnectionLostMessageTimeInterval. A call that returns sooner ends the loop even
				// with a null result or after an exception, which reaches the caller as null. The
				// loop keeps going for as long as calls keep overrunning.
				if (DateTime.Compare(DateTime.Now, currentDateTime.AddSeconds(timeout)) > 0)
				{
					if (DateTime.Compare(DateTime.Now, lastTransferTime.AddSeconds(ConnectionLostMessageTimeInterval)) > 0)
					{
						LogWriter.WriteLog("Error", "Connection is timed out for too long while trying to perform Dir", 1);
						lastTransferTime = DateTime.Now;
					}
				}
				else
				{
					_reconnected = true;
				}
			}
			return _res;
		}



		#endregion
		

	}
}
