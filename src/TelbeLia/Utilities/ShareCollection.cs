/*
 * The shared folders of this machine, and conversions between a local path and the UNC path of
 * the same place (\\machine\share\rest). The shares are read once from the system's management
 * service (WMI Win32_Share); where it is missing the list is empty and every path stays as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TelbeLia.Utilities
{
	public class Share
	{
		private readonly string m_server;
		private readonly string m_netName;
		private readonly string m_path;
		private readonly ShareType m_shareType;

		public Share(string server, string netName, string path, ShareType shareType)
		{
			m_server = server;
			m_netName = netName;
			m_path = path;
			m_shareType = shareType;
		}

		public string Server
		{
			get { return m_server; }
		}

		public string NetName
		{
			get { return m_netName; }
		}

		/// <summary>The local folder of the share.</summary>
		public string Path
		{
			get { return m_path; }
		}

		public ShareType ShareType
		{
			get { return m_shareType; }
		}

		/// <summary>\\server\netname</summary>
		public string Root
		{
			get { return @"\\" + m_server + @"\" + m_netName; }
		}
	}

	public class ShareCollection
	{
		private static List<Share> s_localShares = null;
		private static readonly object s_locker = new object();

		public static List<Share> LocalShares
		{
			get
			{
				lock (s_locker)
				{
					if (s_localShares == null)
						s_localShares = ReadLocalShares();
					return s_localShares;
				}
			}
		}

		private static List<Share> ReadLocalShares()
		{
			List<Share> shares = new List<Share>();
			try
			{
				using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT Name, Path, Type FROM Win32_Share"))
				{
					foreach (System.Management.ManagementObject share in searcher.Get())
					{
						string name = Convert.ToString(share["Name"]);
						string path = Convert.ToString(share["Path"]);
						uint type = Convert.ToUInt32(share["Type"]);
						if (!string.IsNullOrEmpty(name))
							shares.Add(new Share(Environment.MachineName, name, path, (ShareType)(type & 0xFF)));
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("Shares not read: " + ex.Message);
			}
			return shares;
		}

		private static bool IsUnc(string path)
		{
			return path != null && path.StartsWith(@"\\");
		}

		private static bool IsLocalServer(string server)
		{
			return string.Compare(server, Environment.MachineName, true) == 0 ||
				string.Compare(server, "localhost", true) == 0 || server == "127.0.0.1" || server == ".";
		}

		/// <summary>
		/// The local share that holds path (a local path or a UNC path on this machine), the one
		/// with the longest folder when several do; null when none does.
		/// </summary>
		public static Share PathToShare(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			Share found = null;
			if (IsUnc(path))
			{
				string[] parts = path.Substring(2).Split(new char[] { '\\', '/' }, 3);
				if (parts.Length < 2 || !IsLocalServer(parts[0]))
					return null;
				foreach (Share share in LocalShares)
				{
					if (string.Compare(share.NetName, parts[1], true) == 0)
						return share;
				}
				return null;
			}
			string full = path.TrimEnd('\\', '/');
			foreach (Share share in LocalShares)
			{
				if (string.IsNullOrEmpty(share.Path))
					continue;
				string root = share.Path.TrimEnd('\\', '/');
				if (full.Length >= root.Length && string.Compare(full, 0, root, 0, root.Length, true) == 0 &&
					(full.Length == root.Length || full[root.Length] == '\\' || full[root.Length] == '/') &&
					(found == null || root.Length > found.Path.TrimEnd('\\', '/').Length))
					found = share;
			}
			return found;
		}

		/// <summary>The UNC form of a local path inside a share of this machine; otherwise path.</summary>
		public static string PathToUnc(string path)
		{
			return PathToUncEx(path, false);
		}

		/// <summary>
		/// The UNC form of a local path inside a share of this machine (only a disk share when
		/// diskSharesOnly); otherwise path.
		/// </summary>
		public static string PathToUncEx(string path, bool diskSharesOnly)
		{
			if (string.IsNullOrEmpty(path) || IsUnc(path))
				return path;
			Share share = PathToShare(path);
			if (share == null || (diskSharesOnly && share.ShareType != ShareType.Disk))
				return path;
			string rest = path.TrimEnd('\\', '/').Substring(share.Path.TrimEnd('\\', '/').Length).TrimStart('\\', '/');
			return rest.Length == 0 ? share.Root : share.Root + @"\" + rest;
		}

		/// <summary>
		/// The local path of a UNC path on a share of this machine (only a disk share when
		/// diskSharesOnly); otherwise path.
		/// </summary>
		public static string UncToPathEx(string path, bool diskSharesOnly)
		{
			if (!IsUnc(path))
				return path;
			Share share = PathToShare(path);
			if (share == null || string.IsNullOrEmpty(share.Path) || (diskSharesOnly && share.ShareType != ShareType.Disk))
				return path;
			string[] parts = path.Substring(2).Split(new char[] { '\\', '/' }, 3);
			return parts.Length < 3 || parts[2].Length == 0 ? share.Path : System.IO.Path.Combine(share.Path, parts[2]);
		}
	}
}
