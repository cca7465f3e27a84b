// Stand-in for the edtFTPnet FTP client library (namespace EnterpriseDT.Net.Ftp): a file or
// folder of a server's listing.
using System;

namespace EnterpriseDT.Net.Ftp
{
	public class FTPFile
	{
		private string m_name;
		private string m_path;
		private long m_size;
		private bool m_dir;
		private DateTime m_lastModified;

		/// <param name="type">the listing format the entry was read from</param>
		/// <param name="raw">the listing line</param>
		public FTPFile(int type, string raw, string name, long size, bool isDir, ref DateTime lastModified)
		{
			m_name = name ?? string.Empty;
			m_path = m_name;
			m_size = size;
			m_dir = isDir;
			m_lastModified = lastModified;
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>The entry's path as listed: the folder asked for, then the name.</summary>
		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}

		public long Size
		{
			get { return m_size; }
		}

		public bool Dir
		{
			get { return m_dir; }
			set { m_dir = value; }
		}

		public DateTime LastModified
		{
			get { return m_lastModified; }
		}
	}
}
