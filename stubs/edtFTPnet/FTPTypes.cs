// Stand-in for the edtFTPnet FTP client library (namespace EnterpriseDT.Net.Ftp), which is not
// served by a package registry: the types the program calls, with the members it calls.
// FTPConnection does the work over the framework's FtpWebRequest.
using System;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>Data connection mode: the client listens (ACTIVE) or the server does (PASV).</summary>
	public enum FTPConnectMode
	{
		ACTIVE,
		PASV
	}

	/// <summary>Transfer type: text (ASCII) or bytes as they are (BINARY).</summary>
	public enum FTPTransferType
	{
		ASCII,
		BINARY
	}

	/// <summary>A reply of the server: its three-digit code and the text after it.</summary>
	public class FTPReply
	{
		private readonly string m_replyCode;
		private readonly string m_replyText;

		public FTPReply(string replyCode, string replyText)
		{
			m_replyCode = replyCode ?? string.Empty;
			m_replyText = replyText ?? string.Empty;
		}

		public string ReplyCode
		{
			get { return m_replyCode; }
		}

		public string ReplyText
		{
			get { return m_replyText; }
		}
	}

	/// <summary>An FTP command failed, or the server gave an error reply.</summary>
	public class FTPException : Exception
	{
		public FTPException(string message) : base(message)
		{
		}

		public FTPException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// The local ports allowed for active-mode data connections. The framework's FTP client picks
	/// the port itself, so the range is kept but not applied.
	/// </summary>
	public class PortRange
	{
		private bool m_useOSAssignment = true;
		private int m_lowPort = 1024;
		private int m_highPort = 5000;

		public bool UseOSAssignment
		{
			get { return m_useOSAssignment; }
			set { m_useOSAssignment = value; }
		}

		public int LowPort
		{
			get { return m_lowPort; }
			set { m_lowPort = value; }
		}

		public int HighPort
		{
			get { return m_highPort; }
			set { m_highPort = value; }
		}
	}

	public class FTPConnectionEventArgs : EventArgs
	{
		private readonly string m_serverAddress;
		private readonly bool m_succeeded;

		public FTPConnectionEventArgs(string serverAddress, bool succeeded)
		{
			m_serverAddress = serverAddress;
			m_succeeded = succeeded;
		}

		public string ServerAddress
		{
			get { return m_serverAddress; }
		}

		public bool Succeeded
		{
			get { return m_succeeded; }
		}
	}

	public class FTPFileTransferEventArgs : EventArgs
	{
		private readonly string m_remoteFile;
		private readonly long m_fileSize;

		public FTPFileTransferEventArgs(string remoteFile, long fileSize)
		{
			m_remoteFile = remoteFile;
			m_fileSize = fileSize;
		}

		public string RemoteFile
		{
			get { return m_remoteFile; }
		}

		public long FileSize
		{
			get { return m_fileSize; }
		}
	}

	public class BytesTransferredEventArgs : EventArgs
	{
		private readonly long m_byteCount;

		public BytesTransferredEventArgs(long byteCount)
		{
			m_byteCount = byteCount;
		}

		/// <summary>The bytes transferred so far in the current transfer.</summary>
		public long ByteCount
		{
			get { return m_byteCount; }
		}
	}

	public class FTPMessageEventArgs : EventArgs
	{
		private readonly string m_message;

		public FTPMessageEventArgs(string message)
		{
			m_message = message;
		}

		public string Message
		{
			get { return m_message; }
		}
	}

	public delegate void FTPConnectionEventHandler(object sender, FTPConnectionEventArgs e);
	public delegate void FTPFileTransferEventHandler(object sender, FTPFileTransferEventArgs e);
	public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);
	public delegate void FTPMessageHandler(object sender, FTPMessageEventArgs e);
}
