// Stand-in for the edtFTPnet FTP client library (namespace EnterpriseDT.Net.Ftp): an FTP
// connection with a working folder, over the framework's FtpWebRequest. Each operation is one
// request (it logs in, changes to the folder, runs the command); the connection keeps the server,
// the login, the working folder (as an absolute path) and the last reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace EnterpriseDT.Net.Ftp
{
	public class FTPConnection
	{
		#region Fields
		private string m_serverAddress = string.Empty;
		private int m_serverPort = 21;
		private string m_userName = string.Empty;
		private string m_password = string.Empty;
		private int m_timeout = 120000;
		private int m_transferBufferSize = 4096;
		private bool m_closeStreamsAfterTransfer = true;
		private FTPConnectMode m_connectMode = FTPConnectMode.PASV;
		private FTPTransferType m_transferType = FTPTransferType.BINARY;
		private PortRange m_activePortRange = new PortRange();
		private Control m_parentControl = null;

		private bool m_connected = false;
		private string m_serverDirectory = "/";
		private FTPReply m_lastValidReply = null;
		private long m_restartOffset = 0;
		private volatile bool m_transferring = false;
		private volatile FtpWebRequest m_currentRequest = null;
		private readonly object m_locker = new object();
		#endregion

		#region Events
		public event FTPConnectionEventHandler Connecting;
		public event FTPConnectionEventHandler Connected;
		public event FTPFileTransferEventHandler Uploading;
		public event FTPFileTransferEventHandler Uploaded;
		public event FTPFileTransferEventHandler Downloading;
		public event FTPFileTransferEventHandler Downloaded;
		public event BytesTransferredHandler BytesTransferred;
		public event FTPMessageHandler CommandSent;
		public event FTPMessageHandler ReplyReceived;
		#endregion

		public FTPConnection()
		{
		}

		#region Properties
		public string ServerAddress
		{
			get { return m_serverAddress; }
			set { m_serverAddress = value ?? string.Empty; }
		}

		public int ServerPort
		{
			get { return m_serverPort; }
			set { m_serverPort = value; }
		}

		public string UserName
		{
			get { return m_userName; }
			set { m_userName = value ?? string.Empty; }
		}

		public string Password
		{
			get { return m_password; }
			set { m_password = value ?? string.Empty; }
		}

		/// <summary>Timeout of a command or a transfer, in milliseconds.</summary>
		public int Timeout
		{
			get { return m_timeout; }
			set { m_timeout = value; }
		}

		public int TransferBufferSize
		{
			get { return m_transferBufferSize; }
			set { m_transferBufferSize = value > 0 ? value : 4096; }
		}

		/// <summary>Whether UploadStream and DownloadStream close the stream they are given.</summary>
		public bool CloseStreamsAfterTransfer
		{
			get { return m_closeStreamsAfterTransfer; }
			set { m_closeStreamsAfterTransfer = value; }
		}

		public FTPConnectMode ConnectMode
		{
			get { return m_connectMode; }
			set { m_connectMode = value; }
		}

		public FTPTransferType TransferType
		{
			get { return m_transferType; }
			set { m_transferType = value; }
		}

		public PortRange ActivePortRange
		{
			get { return m_activePortRange; }
		}

		/// <summary>The control on whose thread the events are raised; null raises them on the calling thread.</summary>
		public Control ParentControl
		{
			get { return m_parentControl; }
			set { m_parentControl = value; }
		}

		public bool IsConnected
		{
			get { return m_connected; }
		}

		public bool IsTransferring
		{
			get { return m_transferring; }
		}

		/// <summary>The working folder on the server (absolute path).</summary>
		public string ServerDirectory
		{
			get { return m_serverDirectory; }
		}

		/// <summary>The last reply of the server that was not an error.</summary>
		public FTPReply LastValidReply
		{
			get { return m_lastValidReply; }
		}
		#endregion

		#region Connection
		/// <summary>
		/// Logs in and reads the folder the server starts in (throws FTPException on failure).
		/// </summary>
		public void Connect()
		{
			Raise(Connecting, new FTPConnectionEventArgs(m_serverAddress, false));
			bool succeeded = false;
			try
			{
				m_serverDirectory = "/";
				FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.PrintWorkingDirectory, BuildUri(string.Empty, true, false));
				using (FtpWebResponse response = Execute(request, "PWD"))
				{
					string description = response.StatusDescription ?? string.Empty;
					Match match = Regex.Match(description, "\"((?:[^\"]|\"\")*)\"");
					if (match.Success)
						m_serverDirectory = NormalizePath(match.Groups[1].Value.Replace("\"\"", "\""));
				}
				m_connected = true;
				succeeded = true;
			}
			finally
			{
				Raise(Connected, new FTPConnectionEventArgs(m_serverAddress, succeeded));
			}
		}

		/// <summary>Ends the connection (and the transfer in progress).</summary>
		public void Close(bool abruptly)
		{
			CancelTransfer();
			m_connected = false;
		}

		/// <summary>Aborts the transfer in progress, if any.</summary>
		public void CancelTransfer()
		{
			FtpWebRequest request = m_currentRequest;
			if (request != null && m_transferring)
				request.Abort();
		}
		#endregion

		#region Folders
		/// <summary>
		/// Makes dir (absolute, or relative to the working folder) the working folder; throws
		/// FTPException when the server has no such folder.
		/// </summary>
		public bool ChangeWorkingDirectory(string dir)
		{
			CheckConnected();
			string target = ResolvePath(dir);
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.ListDirectoryDetails, BuildUri(target, true, true));
			using (FtpWebResponse response = Execute(request, "CWD " + dir))
			{
				ReadAll(response);
			}
			m_serverDirectory = target;
			return true;
		}

		/// <summary>Moves to the parent of the working folder; false at the root.</summary>
		public bool ChangeWorkingDirectoryUp()
		{
			if (m_serverDirectory == "/")
				return false;
			return ChangeWorkingDirectory("..");
		}

		public void CreateDirectory(string dir)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.MakeDirectory, BuildUri(ResolvePath(dir), false, true));
			using (Execute(request, "MKD " + dir))
			{
			}
		}

		public void DeleteDirectory(string dir)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.RemoveDirectory, BuildUri(ResolvePath(dir), false, true));
			using (Execute(request, "RMD " + dir))
			{
			}
		}

		/// <summary>
		/// The entries of folder dir ("" for the working folder), each as dir followed by the name,
		/// the way servers list a named folder: the paths can be handed on to DeleteFile.
		/// </summary>
		public string[] GetFiles(string dir)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.ListDirectory, BuildUri(ResolvePath(dir), true, true));
			string prefix = string.IsNullOrEmpty(dir) ? string.Empty : (dir.EndsWith("/") ? dir : dir + "/");
			List<string> names = new List<string>();
			using (FtpWebResponse response = Execute(request, "NLST " + dir))
			{
				foreach (string line in ReadAll(response))
				{
					string name = line.Trim();
					if (name.Length > 0)
						names.Add(prefix + name.Substring(name.LastIndexOf('/') + 1));
				}
			}
			return names.ToArray();
		}

		/// <summary>
		/// The files and folders in folder dir ("" for the working folder), read from the server's
		/// listing (Unix or Windows format); each Path is dir followed by the name.
		/// </summary>
		public FTPFile[] GetFileInfos(string dir)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.ListDirectoryDetails, BuildUri(ResolvePath(dir), true, true));
			string prefix = string.IsNullOrEmpty(dir) ? string.Empty : (dir.EndsWith("/") ? dir : dir + "/");
			List<FTPFile> files = new List<FTPFile>();
			using (FtpWebResponse response = Execute(request, "LIST " + dir))
			{
				foreach (string line in ReadAll(response))
				{
					FTPFile file = ParseListLine(line);
					if (file != null)
					{
						file.Path = prefix + file.Name;
						files.Add(file);
					}
				}
			}
			return files.ToArray();
		}
		#endregion

		#region Files
		/// <summary>Deletes a file; false when the server refuses (no such file).</summary>
		public bool DeleteFile(string remoteFile)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.DeleteFile, BuildUri(ResolvePath(remoteFile), false, true));
			try
			{
				using (Execute(request, "DELE " + remoteFile))
				{
				}
				return true;
			}
			catch (FTPException ex)
			{
				WebException webEx = ex.InnerException as WebException;
				FtpWebResponse response = webEx != null ? webEx.Response as FtpWebResponse : null;
				if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
					return false;
				throw;
			}
		}

		/// <summary>The size of a file in bytes (throws FTPException when there is none).</summary>
		public long GetSize(string remoteFile)
		{
			return long.Parse(InvokeFTPCommand("SIZE " + remoteFile, null).ReplyText, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Runs a single command: SIZE file, and REST offset (which sets where the next transfer
		/// starts). With validCodes, a reply whose code is not among them throws FTPException.
		/// </summary>
		public FTPReply InvokeFTPCommand(string command, string[] validCodes)
		{
			CheckConnected();
			string verb = command.Trim();
			string argument = string.Empty;
			int space = verb.IndexOf(' ');
			if (space > 0)
			{
				argument = verb.Substring(space + 1).Trim();
				verb = verb.Substring(0, space);
			}
			FTPReply reply;
			switch (verb.ToUpperInvariant())
			{
				case "SIZE":
				{
					FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.GetFileSize, BuildUri(ResolvePath(argument), false, true));
					try
					{
						using (FtpWebResponse response = Execute(request, command))
						{
							string text = ReplyTextOf(response.StatusDescription);
							long size;
							if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out size) && response.ContentLength >= 0)
								text = response.ContentLength.ToString(CultureInfo.InvariantCulture);
							reply = new FTPReply(((int)response.StatusCode).ToString(CultureInfo.InvariantCulture), text);
						}
					}
					catch (FTPException)
					{
						// Some servers refuse SIZE outside binary mode, which the framework's client
						// does not set for it: the size then comes from the file's listing entry.
						FTPFile file = ListFile(argument);
						if (file == null || file.Dir)
							throw;
						reply = new FTPReply(((int)FtpStatusCode.FileStatus).ToString(CultureInfo.InvariantCulture), file.Size.ToString(CultureInfo.InvariantCulture));
					}
					break;
				}
				case "REST":
				{
					long offset;
					if (!long.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out offset) || offset < 0)
						throw new FTPException("501 Invalid restart position: " + argument);
					Raise(CommandSent, new FTPMessageEventArgs(command));
					m_restartOffset = offset;
					reply = new FTPReply(((int)FtpStatusCode.FileCommandPending).ToString(CultureInfo.InvariantCulture), "Restarting at " + offset.ToString(CultureInfo.InvariantCulture));
					Raise(ReplyReceived, new FTPMessageEventArgs(reply.ReplyCode + " " + reply.ReplyText));
					break;
				}
				default:
					throw new FTPException("502 Command not implemented: " + verb);
			}
			m_lastValidReply = reply;
			if (validCodes != null && validCodes.Length > 0 && Array.IndexOf(validCodes, reply.ReplyCode) == -1)
				throw new FTPException(reply.ReplyCode + " " + reply.ReplyText);
			return reply;
		}

		/// <summary>Writes the bytes of source to remoteFile (in the working folder).</summary>
		public void UploadStream(Stream source, string remoteFile)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.UploadFile, BuildUri(ResolvePath(remoteFile), false, true));
			long offset = TakeRestartOffset();
			long length = -1;
			try
			{
				if (source.CanSeek)
					length = source.Length;
			}
			catch (NotSupportedException)
			{
			}
			Raise(Uploading, new FTPFileTransferEventArgs(remoteFile, length));
			m_transferring = true;
			try
			{
				if (offset > 0)
				{
					request.Method = WebRequestMethods.Ftp.AppendFile;
					if (source.CanSeek)
						source.Seek(offset, SeekOrigin.Begin);
				}
				Raise(CommandSent, new FTPMessageEventArgs("STOR " + remoteFile));
				m_currentRequest = request;
				using (Stream target = request.GetRequestStream())
				{
					Copy(source, target);
				}
				using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
				{
					SetReply(response, true);
				}
			}
			catch (WebException ex)
			{
				throw ToFTPException(ex);
			}
			finally
			{
				m_transferring = false;
				m_currentRequest = null;
				if (m_closeStreamsAfterTransfer)
					source.Close();
			}
			Raise(Uploaded, new FTPFileTransferEventArgs(remoteFile, length));
		}

		/// <summary>Reads remoteFile (in the working folder) into target.</summary>
		public void DownloadStream(Stream target, string remoteFile)
		{
			CheckConnected();
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.DownloadFile, BuildUri(ResolvePath(remoteFile), false, true));
			request.ContentOffset = TakeRestartOffset();
			Raise(Downloading, new FTPFileTransferEventArgs(remoteFile, -1));
			m_transferring = true;
			try
			{
				Raise(CommandSent, new FTPMessageEventArgs("RETR " + remoteFile));
				m_currentRequest = request;
				FtpWebResponse response = (FtpWebResponse)request.GetResponse();
				try
				{
					using (Stream source = response.GetResponseStream())
					{
						Copy(source, target);
					}
				}
				finally
				{
					response.Close();
				}
				SetReply(response, true);
			}
			catch (WebException ex)
			{
				throw ToFTPException(ex);
			}
			finally
			{
				m_transferring = false;
				m_currentRequest = null;
				if (m_closeStreamsAfterTransfer)
					target.Close();
			}
			Raise(Downloaded, new FTPFileTransferEventArgs(remoteFile, -1));
		}
		#endregion

		#region Helpers
		/// <summary>The listing entry of one file, or null when the server lists none.</summary>
		private FTPFile ListFile(string remoteFile)
		{
			FtpWebRequest request = CreateRequest(WebRequestMethods.Ftp.ListDirectoryDetails, BuildUri(ResolvePath(remoteFile), false, true));
			try
			{
				using (FtpWebResponse response = Execute(request, "LIST " + remoteFile))
				{
					foreach (string line in ReadAll(response))
					{
						FTPFile file = ParseListLine(line);
						if (file != null)
							return file;
					}
				}
			}
			catch (FTPException)
			{
			}
			return null;
		}

		private void CheckConnected()
		{
			if (!m_connected)
				throw new FTPException("The FTP connection is not connected");
		}

		private long TakeRestartOffset()
		{
			long offset = m_restartOffset;
			m_restartOffset = 0;
			return offset;
		}

		/// <summary>The absolute form of path (absolute, or relative to the working folder).</summary>
		private string ResolvePath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return m_serverDirectory;
			path = path.Replace('\\', '/');
			return NormalizePath(path.StartsWith("/") ? path : m_serverDirectory.TrimEnd('/') + "/" + path);
		}

		private static string NormalizePath(string path)
		{
			List<string> parts = new List<string>();
			foreach (string part in path.Replace('\\', '/').Split('/'))
			{
				if (part.Length == 0 || part == ".")
					continue;
				if (part == "..")
				{
					if (parts.Count > 0)
						parts.RemoveAt(parts.Count - 1);
				}
				else
					parts.Add(part);
			}
			return "/" + string.Join("/", parts.ToArray());
		}

		/// <summary>
		/// The request address of an absolute path: "%2F" after the host makes the path absolute
		/// rather than relative to the folder the login starts in.
		/// </summary>
		private Uri BuildUri(string absolutePath, bool isFolder, bool absolute)
		{
			StringBuilder uri = new StringBuilder("ftp://");
			uri.Append(m_serverAddress.Trim().TrimEnd('/'));
			if (m_serverPort > 0 && m_serverPort != 21)
				uri.Append(':').Append(m_serverPort.ToString(CultureInfo.InvariantCulture));
			uri.Append('/');
			if (absolute)
			{
				uri.Append("%2F");
				foreach (string part in absolutePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
					uri.Append('/').Append(Uri.EscapeDataString(part));
				if (isFolder)
					uri.Append('/');
			}
			return new Uri(uri.ToString());
		}

		private FtpWebRequest CreateRequest(string method, Uri uri)
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
			request.Method = method;
			request.Credentials = new NetworkCredential(m_userName, m_password);
			request.UsePassive = m_connectMode == FTPConnectMode.PASV;
			request.UseBinary = m_transferType == FTPTransferType.BINARY;
			request.KeepAlive = false;
			request.Proxy = null;
			if (m_timeout > 0)
			{
				request.Timeout = m_timeout;
				request.ReadWriteTimeout = m_timeout;
			}
			return request;
		}

		private FtpWebResponse Execute(FtpWebRequest request, string command)
		{
			Raise(CommandSent, new FTPMessageEventArgs(command));
			try
			{
				m_currentRequest = request;
				FtpWebResponse response = (FtpWebResponse)request.GetResponse();
				SetReply(response, false);
				return response;
			}
			catch (WebException ex)
			{
				throw ToFTPException(ex);
			}
			finally
			{
				m_currentRequest = null;
			}
		}

		/// <summary>
		/// Keeps the response's reply as the last valid one. After a transfer whose data went
		/// through, a preliminary reply still shown (1xx) stands for the transfer's completion.
		/// </summary>
		private void SetReply(FtpWebResponse response, bool transferDone)
		{
			string code = ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture);
			string text = ReplyTextOf(response.StatusDescription);
			if (transferDone && code.StartsWith("1"))
			{
				code = ((int)FtpStatusCode.ClosingData).ToString(CultureInfo.InvariantCulture);
				text = "Transfer complete";
			}
			m_lastValidReply = new FTPReply(code, text);
			Raise(ReplyReceived, new FTPMessageEventArgs(code + " " + text));
		}

		private FTPException ToFTPException(WebException ex)
		{
			FtpWebResponse response = ex.Response as FtpWebResponse;
			string message = response != null ? response.StatusDescription : ex.Message;
			if (response != null)
				Raise(ReplyReceived, new FTPMessageEventArgs(message));
			if (ex.Status == WebExceptionStatus.ConnectFailure || ex.Status == WebExceptionStatus.NameResolutionFailure ||
				ex.Status == WebExceptionStatus.ConnectionClosed || ex.Status == WebExceptionStatus.Timeout ||
				ex.Status == WebExceptionStatus.ReceiveFailure || ex.Status == WebExceptionStatus.SendFailure)
				m_connected = false;
			return new FTPException((message ?? string.Empty).Trim(), ex);
		}

		/// <summary>The text of a reply, without its code.</summary>
		private static string ReplyTextOf(string description)
		{
			string text = (description ?? string.Empty).Trim();
			Match match = Regex.Match(text, @"^\d{3}[ -]?");
			if (match.Success)
				text = text.Substring(match.Length);
			return text.Trim();
		}

		private static List<string> ReadAll(FtpWebResponse response)
		{
			List<string> lines = new List<string>();
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					lines.Add(line);
			}
			return lines;
		}

		private void Copy(Stream source, Stream target)
		{
			byte[] buffer = new byte[m_transferBufferSize];
			long total = 0;
			int read;
			while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				target.Write(buffer, 0, read);
				total += read;
				Raise(BytesTransferred, new BytesTransferredEventArgs(total));
			}
		}

		private void Raise(Delegate handler, EventArgs e)
		{
			if (handler == null)
				return;
			Control parent = m_parentControl;
			if (parent != null && parent.IsHandleCreated && parent.InvokeRequired)
				parent.Invoke(handler, new object[] { this, e });
			else
				handler.DynamicInvoke(this, e);
		}

		private static readonly Regex s_unixLine = new Regex(
			@"^([\-dlbcps])[\w\-]{9}\S*\s+\d+\s+\S+\s+(?:\S+\s+)?(\d+)\s+(\w{3}\s+\d{1,2}\s+(?:\d{1,2}:\d{2}|\d{4}))\s+(.+)$");
		private static readonly Regex s_dosLine = new Regex(
			@"^(\d{1,2}-\d{1,2}-\d{2,4})\s+(\d{1,2}:\d{2}\s*[AaPp]?[Mm]?)\s+(<DIR>|\d+)\s+(.+)$");

		/// <summary>An entry of a LIST reply (Unix "ls -l" or Windows format), or null.</summary>
		private static FTPFile ParseListLine(string line)
		{
			if (string.IsNullOrEmpty(line))
				return null;
			DateTime modified = DateTime.MinValue;
			Match match = s_unixLine.Match(line);
			if (match.Success)
			{
				string name = match.Groups[4].Value;
				bool isDir = match.Groups[1].Value == "d";
				if (match.Groups[1].Value == "l")
				{
					int arrow = name.IndexOf(" -> ", StringComparison.Ordinal);
					if (arrow > 0)
						name = name.Substring(0, arrow);
				}
				string date = Regex.Replace(match.Groups[3].Value, @"\s+", " ");
				string[] formats = { "MMM d HH:mm", "MMM d H:mm", "MMM d yyyy" };
				if (DateTime.TryParseExact(date, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out modified) && date.IndexOf(':') > 0 && modified > DateTime.Now.AddDays(1))
					modified = modified.AddYears(-1);
				return new FTPFile(0, line, name, long.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture), isDir, ref modified);
			}
			match = s_dosLine.Match(line);
			if (match.Success)
			{
				bool isDir = match.Groups[3].Value == "<DIR>";
				long size = isDir ? 0 : long.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
				string[] formats = { "MM-dd-yy h:mmtt", "MM-dd-yy hh:mmtt", "MM-dd-yyyy h:mmtt", "MM-dd-yyyy hh:mmtt", "MM-dd-yy HH:mm", "MM-dd-yyyy HH:mm" };
				DateTime.TryParseExact(match.Groups[1].Value + " " + match.Groups[2].Value.Replace(" ", string.Empty), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out modified);
				return new FTPFile(1, line, match.Groups[4].Value, size, isDir, ref modified);
			}
			return null;
		}
		#endregion
	}
}
