/*
 * Rotates a set of banners inside a user control, each an image with an optional link and a
 * display time in seconds, and opens the link on double-click. Each MultipleBannerItem downloads
 * its remote image on its own thread and shows its local image until then; if the download
 * finishes while it is the current banner, it redraws. ShowBanners, called after the AddBanner
 * calls, either shows the single banner or starts an endless thread that steps m_currentBanner and
 * sleeps for each banner's duration. ShowBanner swaps in a freshly sized PictureBox, marshalled to
 * the UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.IO;
using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    public class MultipleBannerCtrl : UserControl
    {
        protected class MultipleBannerItem : IDisposable
        {
            #region Constructor

            /// <summary>
            /// The download starts in the constructor; if it finishes before the item is in
            /// m_banners, IndexOf returns -1 and nothing is redrawn.
            /// </summary>
            public MultipleBannerItem(MultipleBannerCtrl multipleBannerCtrl,  string bannerUri, string bannerImageUri, int duration, Image localBannerImage)
            {
                m_multipleBannerCtrl = multipleBannerCtrl;
                m_bannerLinkUri  = bannerUri;
                m_localBannerImage = localBannerImage;
                m_duration = duration;
                if (!string.IsNullOrEmpty(m_bannerImageUri = bannerImageUri))
                    StartAsincDownloadImage(m_bannerImageUri);
            }

            #endregion
            #region Public members

            /// <summary>
            /// Only stops a running download thread and swallows errors from Abort; the images are
            /// not disposed here.
            /// </summary>
            public void Dispose()
            {
                if (m_downloadThread != null)
                {
                    if (m_downloadThread.IsAlive)
                    {
                        try
                        {
                            m_downloadThread.Abort();
                        }
                        catch
                        {
                        }
                    }
                }
            }

            #endregion
            #region Properties

            public int Duration
            {
                get { return m_duration; }
            }

            public object Tag
            {
                get { return m_tag; }
                set { m_tag = value; }
            }

            public string BannerLinkUri
            {
                get { return m_bannerLinkUri; }
            }

            public Image BannerImage
            {
                // Returns the downloaded image once it exists, otherwise the local one; if that is
                // null, ShowBanner draws nothing.
                get { return m_bannerImage == null ? m_localBannerImage : m_bannerImage; }
            }

            #endregion
            #region Private members

            /// <summary>
            /// The response is copied into a MemoryStream that is left open, because
            /// Image.FromStream needs its stream for the image's lifetime. On failure the error is
            /// appended to m_lastError and null is returned.
            /// </summary>
            private Image DownloadImage(string imageUri)
            {
                Image image = null;
                Stream localStream = null;
                try
                {
                    try
                    {
                        if ((localStream = WebRequest.Create(imageUri).GetResponse().GetResponseStream()) != null)
                        {
                            MemoryStream imageStream = new MemoryStream();
                            localStream.CopyTo(imageStream);
                            imageStream.Position = 0;
                            image = Image.FromStream(imageStream, true, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_lastError += string.Format("Image URI: '{0}' ,Message: '{1}'",imageUri, ex.Message);
                    }
                }
                finally
                {
                    if (localStream != null)
                        localStream.Close();
                }
                return image;
            }

            /// <summary>
            /// The thread stores m_bannerImage and redraws only if this item is still the current
            /// banner.
            /// </summary>
            private void StartAsincDownloadImage(string imageUri)
            {
                m_downloadThread = new Thread(() =>
                {
                    if ((m_bannerImage = DownloadImage(imageUri)) != null)
                    {
                        if (m_multipleBannerCtrl.m_banners.IndexOf(this) == m_multipleBannerCtrl.m_currentBanner)
                        {
                            m_multipleBannerCtrl.ShowBanner(this);
                        }
                    }
                });
                m_downloadThread.Start();
            }

            #endregion

            #region Fields

            private string m_bannerImageUri = string.Empty;
            private string m_bannerLinkUri = string.Empty;
            private Image m_localBannerImage = null;
            private Image m_bannerImage = null;
            private int m_duration = 20;
            private object m_tag = null;
            private MultipleBannerCtrl m_multipleBannerCtrl = null;
            private Thread m_downloadThread = null;
            private string m_lastError = string.Empty;

            #endregion
        }
        #region Methods

        private delegate void InvokeHandler();

        #endregion

        #region Contructor

        public MultipleBannerCtrl()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides
        /// <summary>
        /// When the window goes away, each item's download thread is aborted, then the rotation
        /// thread.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            for (int i = 0; i < m_banners.Count; i++)
            {
                m_banners[i].Dispose();
            }
            if (m_workThread != null)
            {
                if (m_workThread.IsAlive)
                {
                    try
                    {
                        m_workThread.Abort();
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        #region Public members

        /// <summary>
        /// Items are only stored here; nothing shows until ShowBanners. The rotation loop reads
        /// Count on each pass, so later additions join the cycle.
        /// </summary>
        public void AddBanner(string bannerUri, string bannerImageUri, int duration, Image localBannerImage)
        {
           m_banners.Add(new MultipleBannerItem(this, bannerUri, bannerImageUri, duration, localBannerImage));
        }

        public void ShowBanners() 
        {
            // No banners shows nothing, one banner is shown once without a thread, and two or more
            // start an endless rotation thread.
            if (m_banners.Count > 0)
            {
                if (m_banners.Count == 1)
                {
                    ShowBanner(m_banners[m_currentBanner = 0]);
                }
                else
                {
                    m_workThread = new Thread(() =>
                        {
                            while (true)
                            {
                                for (int i = 0; i < m_banners.Count; i++)
                                {
                                    m_currentBanner = i;
                                    ShowBanner(m_banners[m_currentBanner]);
                                    // Duration is in seconds, so a duration of 20 sleeps 20000 ms
                                    // before the next banner.
                                    Thread.Sleep(m_banners[m_currentBanner].Duration * 1000);
                                }
                            }
                        });
                    m_workThread.Start();
                }
            }
        }

        #endregion

        #region Private members

        private void ShowBanner(MultipleBannerItem multipleBannerItem)
        {
            // Serializes calls coming from the rotation thread and the download threads.
            lock (m_locker)
            {
                if (multipleBannerItem.BannerImage != null)
                {
                    InvokeHandler staticMessageInvoker = null;

                    PictureBox pictureBox = new PictureBox();

                    pictureBox.Image = multipleBannerItem.BannerImage;

                    // Oversized images are fitted by aspect ratio. In a 335x150 client a 670x200
                    // image (ratio 3.35) becomes 335x100; a 400x400 image first gets 335x335,
                    // which is too tall, so it becomes 150x150.
                    if (pictureBox.Image.Width > this.ClientRectangle.Width || pictureBox.Image.Height > this.ClientRectangle.Height)
                    {
                        double proportion = (double)pictureBox.Image.Width / (double)pictureBox.Image.Height;
                        pictureBox.Width = this.ClientRectangle.Width;
                        pictureBox.Height = (int)((pictureBox.Width / proportion) + 0.5);

                        if (pictureBox.Height > this.ClientRectangle.Height)
                        {
                            // The chained assignment sets Height to the client height, and the
                            // next line recomputes Width from the ratio.
                            pictureBox.Width = (pictureBox.Height = this.ClientRectangle.Height);
                            pictureBox.Width = (int)(pictureBox.Height * proportion);
                        }
                        pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                    }
                    else
                    {
                        // Images that fit are shown at their own size without scaling.
                        pictureBox.Width = pictureBox.Image.Width;
                        pictureBox.Height = pictureBox.Image.Height;
                        pictureBox.SizeMode = PictureBoxSizeMode.Normal;
                    }

                    // Координаты картинки
                    pictureBox.Left = ApplicationTexts.Global.RightToLeft ? 0 : this.ClientRectangle.Width - pictureBox.Width;
                    pictureBox.Top = (this.ClientRectangle.Height - pictureBox.Height) / 2;
                    pictureBox.DoubleClick += new EventHandler(pictureBox_DoubleClick);
                    pictureBox.Cursor = Cursors.Hand;
                    // From a worker thread the swap is queued to the UI thread with BeginInvoke,
                    // and the caller does not wait for it.
                    if (this.InvokeRequired)
                    {
                        if(staticMessageInvoker == null)
                            staticMessageInvoker = () =>
                                {
                                    // Disposing a child removes it from Controls, so this loop
                                    // empties the collection before the new box is added.
                                    while (this.Controls.Count > 0)
                                        this.Controls[0].Dispose();
                                    this.Controls.Add(pictureBox);
                                };
                        this.BeginInvoke(staticMessageInvoker);
                    }
                    else
                    {
                        while (this.Controls.Count > 0)
                            this.Controls[0].Dispose();
                        this.Controls.Add(pictureBox);
                    }
                }
            }
        }

        private void pictureBox_DoubleClick(object sender, EventArgs e)
        {
            lock (m_locker)
            {
                // The range check covers m_currentBanner still being -1 before any banner was
                // shown.
                if (m_currentBanner >= 0 && m_currentBanner < m_banners.Count)
                if (!string.IsNullOrEmpty(m_banners[m_currentBanner].BannerLinkUri))
                {
                    // Passes the banner's link to the shell through ShellExecute.
                    Win32Api.Shell.ShellExecute(IntPtr.Zero, 
                                                string.Empty,
                                                m_banners[m_currentBanner].BannerLinkUri,
                                                string.Empty,
                                                string.Empty, 
                                                Win32Api.Shell.ShowWindowCommands.SW_RESTORE);
                }
            }
        }

        #endregion

        #region Fields

        private object m_locker = new object();
        private Thread m_workThread = null;
        private List<MultipleBannerItem> m_banners = new List<MultipleBannerItem>();
        /// <summary>
        /// Index of the banner on display, or -1 until ShowBanners runs.
        /// </summary>
        private int m_currentBanner = -1;

        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer components; the banner threads are stopped in
            // OnHandleDestroyed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MultipleBannerCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "MultipleBannerCtrl";
            this.Size = new System.Drawing.Size(335, 150);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
