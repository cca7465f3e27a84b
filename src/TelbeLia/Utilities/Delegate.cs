/*
 * Declares shared delegate signatures for template changes, transfer completion, progress
 * cancellation, and resizing an image file into a Bitmap.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Drawing;

namespace TelbeLia.Utilities
{
	public delegate void TemplateChangedDelegate(object sender, EventArgs e);

    public delegate Bitmap DelegateGetResizedImageFromFile(string imagePath, int width, int height);

    /// <summary>
    /// The upload and download handlers share one signature, so a single method can serve both
    /// events.
    /// </summary>
    public delegate void UploadCompleteEventHandler(object server, TransferCompleteEventArgs e);
    public delegate void DownloadCompleteEventHandler(object server, TransferCompleteEventArgs e);
    public delegate void ProgressBarCancelEventHandler(object server, EventArgs e);

    /// <summary>
    /// The arguments of the upload and download complete events.
    /// </summary>
    public class TransferCompleteEventArgs : EventArgs
    {
    }
}
