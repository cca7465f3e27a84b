using TelbeLia.Database;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// The state of the FTP transfer to or from the lab: whether one is running, whether it is an
	/// upload, and cancelling it.
	/// </summary>
	public class LabCommunication
	{
		private volatile bool m_working = false;
		private volatile bool m_uploading = false;

		/// <summary>
		/// True while a transfer is running.
		/// </summary>
		public bool Working()
		{
			return m_working;
		}

		/// <summary>
		/// True when the running transfer is an upload (false for a download or when idle).
		/// </summary>
		public bool Uploading()
		{
			return m_working && m_uploading;
		}

		/// <summary>
		/// Cancels the running transfer.
		/// </summary>
		public void CancelOperation()
		{
			m_working = false;
			m_uploading = false;
		}
	}
}
