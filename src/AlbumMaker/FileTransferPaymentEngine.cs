/*
 * Runs a payment by exchanging a text file over FTP and showing a payment page in an embedded
 * browser. PaymentInitialize puts a WebBrowser into the given container. PaymentRequest writes the
 * basket to a temp file named after the order id, uploads it, remembers its path and opens the
 * payment URI. PaymentResponse later downloads a file with the same name over that path, asks
 * PaymentFile whether it shows the basket as paid, and keeps the path for PaymentReport. Each
 * failing step records a message that GetLastError returns.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class FileTransferPaymentEngine : PaymentEngine
    {
        /// <summary>
        /// Bit flags that InternetGetConnectedState can set in its lpdwFlags out parameter.
        /// </summary>
        public const int INTERNET_CONNECTION_MODEM = 0x1;
        public const int INTERNET_CONNECTION_LAN = 0x2;
        public const int INTERNET_CONNECTION_PROXY = 0x4;
        public const int INTERNET_RAS_INSTALLED = 0x10;
        public const int INTERNET_CONNECTION_OFFLINE = 0x20;
        public const int INTERNET_CONNECTION_CONFIGURED = 0x40;

        #region Member Field 

        /// <summary>
        /// FTP settings used to send the order's payment file to the server.
        /// </summary>
        private FTPSettings uploadSettings;
        /// <summary>
        /// FTP settings used to fetch the payment file back once payment is done.
        /// </summary>
        private FTPSettings downdloadSettings;
        private String uri;
        /// <summary>
        /// Stays null until PaymentInitialize runs, and PaymentRequest navigates it on non-Mac
        /// systems, so initialization must come first.
        /// </summary>
        private System.Windows.Forms.WebBrowser m_webBrowser = null;
        /// <summary>
        /// Local temp path of the last uploaded payment file; PaymentResponse downloads over this
        /// same path.
        /// </summary>
        private String m_paymentFilePath = string.Empty;
        private String m_lastError = string.Empty;
        /// <summary>
        /// Path of the downloaded payment file after a successful download, empty after a failed
        /// one; read by InnerPaymentReport.
        /// </summary>
        private String m_report = string.Empty;

        #endregion

        #region Internet Connection

        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa384702(v=vs.85).aspx

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern int InternetAttemptConnect(int dwReserved);
        /*
         This function attempts to establish a dial-up connection to the Internet. (This function requires Microsoft Internet Explorer version 1.0 or later on the user's system.)
        */

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetGetConnectedState(ref int lpdwFlags, int dwReserved);

        #endregion

        #region Property

        public FTPSettings UploadSettings
        {
            get
            {
                return uploadSettings;
            }

            set
            {
                uploadSettings = value;
            }
        }

        public FTPSettings DowndloadSettings
        {
            get
            {
                return downdloadSettings;
            }

            set
            {
                downdloadSettings = value;
            }
        }

        public override string Uri
        {
            get
            {
                return uri;
            }

            set
            {
                uri = value;
            }
        }
        #endregion

        private Boolean UploadFile(FTPSettings uploadSettings, string filePath)
        {
            Boolean result = false;

            FTPAgent ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(uploadSettings);
            // The remote name is left empty and the last flag is false; DownloadFile passes true
            // in that slot.
            result = FTPAgent.TransferFileEx(ftpAgent, filePath, string.Empty, false, false);

            return result;
        }

        private Boolean DownloadFile(FTPSettings downdloadSetting, string filePath)
        {
            Boolean result = false;

            // Only the file name is used remotely, so "C:\Temp\A123.txt" is fetched as "A123.txt"
            // and written back to the full local path.
            string remoteFilePath = System.IO.Path.GetFileName(filePath);

            FTPAgent ftpAgent = FTPAgent.CreateAlbumMakerFTPAgent(downdloadSetting);
            result = FTPAgent.TransferFileEx(ftpAgent, remoteFilePath, filePath, false, true); // Download

            return result;
        }

        #region PaymentEngine

        private PaymentEngine.RequestResult InnerPaymentRequest(ShoppingBasket shoppingBasket)
        {
            String paymentUri = uri;

            String orderId = shoppingBasket.Id;

            // The order id is put into the URI only when the URI carries the order-id format;
            // otherwise it is opened as configured.
            if (OrderIdFormatUtil.HasOrderIdFormat(paymentUri))
            {
                paymentUri = OrderIdFormatUtil.ApplyOrderIdFormat(paymentUri, orderId);
            }

            // Path.ChangeExtension swaps any existing extension: "A123" gives "A123.txt", while
            // "A1.5" gives "A1.txt".
            String orderPaymentFileName = Path.ChangeExtension(orderId, ".txt");

            String orderPaymentFilePath = Path.Combine(Path.GetTempPath(), orderPaymentFileName);

            var paymentFile = new PaymentFile();
            // The upload is not tried unless the file was written.
            if(paymentFile.CreatePaymentFile(orderPaymentFilePath, shoppingBasket))
            {
            }
            else
            {
                m_lastError = "error creating payment file";
                return PaymentEngine.RequestResult.RequestFail;
            }

            if (UploadFile(this.UploadSettings, orderPaymentFilePath))
            {
                m_paymentFilePath = orderPaymentFilePath; //결제 요청을 위해서 ftp에 올린 파일의 경로를 기억함
                
                // Navigation is skipped when CrossPlatform.OsUtils.IsMac is true; the request
                // still reports RequestDone after a successful upload.
                if (!CrossPlatform.OsUtils.IsMac)
                    m_webBrowser.Navigate(new Uri(paymentUri));
                return PaymentEngine.RequestResult.RequestDone;
            }
            else
            {
                m_lastError = "error uploading payment file";
                return PaymentEngine.RequestResult.RequestFail;
            }
        }

        private PaymentEngine.PaymentResult InnerPaymentResponse(ShoppingBasket shoppingBasket)
        {
            // Empty until a PaymentRequest upload succeeds, so PaymentResponse relies on
            // PaymentRequest having run for the same order first.
            string orderPaymentFilePath = m_paymentFilePath;

            if (this.DownloadFile(this.DowndloadSettings, orderPaymentFilePath))
            {
                // Only a successful download sets the report path; the paid check below does not
                // change it.
                m_report = m_paymentFilePath;
            }
            else
            {
                m_report = string.Empty;
                m_lastError = "downloading payment file error ";
                return PaymentEngine.PaymentResult.PaymentFail;
            }

            var paymentFile = new PaymentFile();
            // The downloaded file has replaced the one written at request time, so WasPaid reads
            // the server's copy.
            if (paymentFile.WasPaid(orderPaymentFilePath, shoppingBasket))
            {
                return PaymentEngine.PaymentResult.PaymentDone;
            }
            else
            {
                m_lastError = "order payment error";
                return PaymentEngine.PaymentResult.PaymentFail;
            }
        }

        /// <summary>
        /// Returns null when there is no report path or the file no longer exists; otherwise
        /// returns a one-element array holding that path.
        /// </summary>
        private string[] InnerPaymentReport()
        {
            string[] result = null;
            if (!string.IsNullOrEmpty(m_report))
            {
                if (System.IO.File.Exists(m_report))
                {
                    result = new[] { m_report };
                }
            }

            return result;
        }

        /// <summary>
        /// Clears every existing child of the container and docks a new browser to fill it; layout
        /// is suspended so it is recalculated once. The result is always true.
        /// </summary>
        public override Boolean PaymentInitialize(Control container)
        {
            Boolean result = true;

            container.SuspendLayout();
            container.Controls.Clear();

            var webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;

            m_webBrowser = webBrowser;
            container.Controls.Add(m_webBrowser);
            container.ResumeLayout();

            return result;
        }

        /// <summary>
        /// Returns what InnerPaymentRequest returns, which is RequestDone or RequestFail.
        /// </summary>
        public override PaymentEngine.RequestResult PaymentRequest(ShoppingBasket shoppingBasket)
        {
            PaymentEngine.RequestResult result = PaymentEngine.RequestResult.RequestWait;

            result = this.InnerPaymentRequest(shoppingBasket);

            return result;
        }

        /// <summary>
        /// Returns what InnerPaymentResponse returns, which is PaymentDone or PaymentFail.
        /// </summary>
        public override PaymentEngine.PaymentResult PaymentResponse(ShoppingBasket shoppingBasket)
        {
            PaymentEngine.PaymentResult result = PaymentEngine.PaymentResult.PaymentWait;

            result = this.InnerPaymentResponse(shoppingBasket);

            return result;
        }

        public override string[] PaymentReport()
        {
            string[] result = null;

            result = this.InnerPaymentReport();

            return result;
        }

        /// <summary>
        /// A later success does not clear this, so the message can come from an earlier failed
        /// step.
        /// </summary>
        public override String GetLastError()
        {
            return m_lastError;
        }

        #endregion
    }
}
