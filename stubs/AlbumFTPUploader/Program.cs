// Stand-in for the lab's FTP uploader program AlbumFTPUploader.exe, which the editor starts by name
// from its own folder and hands orders to (FTPUploadOrderUtil.SubmitOrder): an order is a file
// "<order id>.ini" in the input queue folder (FTP_INPUT_PATH of FTPConfig.ini) that holds the
// order's folder. Each one is taken into the process folder (FTP_PROCESS_PATH), the order folder is
// uploaded with the editor's FTPAgent to <WORKINGDIR>/<order id>/ on the server of FTPConfig.ini,
// and the queue file is removed once every file is up; an order that fails stays in the process
// folder and is tried again. One uploader runs at a time; it ends when it has had nothing to do for
// half a minute.
using System;
using System.IO;
using System.Text;
using System.Threading;
using CrossPlatform;
using TelbeLia.Files;
using TelbeLia.Utilities;

namespace AlbumFTPUploader
{
	static class Program
	{
		private const int IdleSeconds = 30;

		[STAThread]
		static int Main()
		{
			string folder = OsUtils.ApplicationStartup;
			GlobalFTPUploaderLocalConfig.FTPConfigFile = Path.Combine(folder, "FTPConfig.ini");
			GlobalFTPUploaderLocalConfig.FTPUploaderLocalConfig config = GlobalFTPUploaderLocalConfig.Config;
			if (!config.ReadLocalConfig() || !config.ValidateConfig())
			{
				LogWriter.WriteLog("Error", "Uploader: " + config.GetLastError(), 1);
				return 1;
			}
			string inputFolder = Path.Combine(folder, config.InputQuePath);
			string processFolder = Path.Combine(folder, config.OrderQuePath);
			Directory.CreateDirectory(inputFolder);
			Directory.CreateDirectory(processFolder);

			using (FileStream lockFile = new FileStream(Path.Combine(processFolder, "AlbumFTPUploader.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				try
				{
					lockFile.Lock(0, 1);
				}
				catch (IOException)
				{
					return 0; // another uploader is at work
				}
				// The editor sets this event when it queues an order (where named events reach across programs).
				using (EventWaitHandle newOrder = new EventWaitHandle(false, EventResetMode.AutoReset, "New_Order_In_Que"))
				{
					DateTime lastWork = DateTime.Now;
					while (DateTime.Now < lastWork.AddSeconds(IdleSeconds))
					{
						foreach (string queued in Directory.GetFiles(inputFolder, "*.ini"))
						{
							try
							{
								File.Move(queued, Path.Combine(processFolder, Path.GetFileName(queued)));
								lastWork = DateTime.Now;
							}
							catch (IOException ex)
							{
								LogWriter.WriteLog("Error", "Uploader: cannot take " + queued + ": " + ex.Message, 1);
							}
						}
						foreach (string order in Directory.GetFiles(processFolder, "*.ini"))
						{
							if (UploadOrder(config.GetFTPSettings(), Path.GetFileNameWithoutExtension(order), File.ReadAllText(order, Encoding.UTF8).Trim()))
							{
								File.Delete(order);
								lastWork = DateTime.Now;
							}
						}
						newOrder.WaitOne(1000);
					}
				}
			}
			return 0;
		}

		/// <summary>Uploads the order folder's files, then its subfolders', under the order id.</summary>
		private static bool UploadOrder(FTPSettings settings, string orderId, string orderFolder)
		{
			if (!Directory.Exists(orderFolder))
			{
				LogWriter.WriteLog("Error", "Uploader: order " + orderId + " has no folder " + orderFolder, 1);
				return true;
			}
			FTPAgent agent = FTPAgent.CreateAlbumMakerFTPAgent(settings);
			agent.AutoCreateDir = true;
			return UploadFolder(agent, orderFolder, orderId);
		}

		private static bool UploadFolder(FTPAgent agent, string localFolder, string destination)
		{
			foreach (string file in Directory.GetFiles(localFolder))
			{
				if (!FTPAgent.TransferFileEx(agent, file, destination, false, false))
				{
					LogWriter.WriteLog("Error", "Uploader: " + file + " not uploaded (" + agent.ErrorType + ")", 1);
					return false;
				}
			}
			foreach (string subFolder in Directory.GetDirectories(localFolder))
			{
				if (!UploadFolder(agent, subFolder, destination + OsUtils.DirSepStr + Path.GetFileName(subFolder)))
					return false;
			}
			return true;
		}
	}
}
