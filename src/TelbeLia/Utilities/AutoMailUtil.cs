using TelbeLia.Objects;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class AutoMailUtil
    {
        public const string CONTENT_LOAD_ALBUM ="Load_Album";
        public const string CONTENT_FINISH_ALBUM = "Ready_for_shipment";

        /// <summary>
        /// Don't allow external ctor!
        /// </summary>
        private AutoMailUtil()
        {
        }

        public static bool CanSendContent(string ContentId)
        {
            return MailContentListUtil.CanSendContent(ContentId);
        }

        public static bool SendLoadAlbumEmailConfirmation(CustomerData EndUserData, CommonConfigData CommonConfig, AlbumOrderData OrderData,
            PhotoLabData photoLabData, PhotoLabData affiliateData, string affiliateGroup)
        {

            return SendAutoEmailConfirmation(CONTENT_LOAD_ALBUM, EndUserData, CommonConfig, OrderData, photoLabData, affiliateData, affiliateGroup);
        }

        public static bool SendAlbumFinishedEmailConfirmation(CustomerData EndUserData, CommonConfigData CommonConfig,
            AlbumOrderData OrderData, PhotoLabData photoLabData, PhotoLabData affiliateData, string affiliateGroup)
        {
            return SendAutoEmailConfirmation(CONTENT_FINISH_ALBUM, EndUserData, CommonConfig, OrderData, photoLabData, affiliateData, affiliateGroup);
        }

        public static bool SendAutoEmailConfirmation(string ContentId, CustomerData EndUserData, CommonConfigData CommonConfig,
            AlbumOrderData OrderData, PhotoLabData photoLabData, PhotoLabData affiliateData, string affiliateGroup)
        {
            string id = "[" + ContentId + "] ID: " + OrderData.OrderData.Number;

            if (!MailContentListUtil.CanSendContent(ContentId))
            {
                LogWriter.WriteLog("Email", id + ": Sending mail for this stage is disabled", 1);
                return false;
            }

            string sEmailTo = EndUserData.Email;

            if (sEmailTo == string.Empty)
            {
                LogWriter.WriteLog("Email", id + ": User's mail is empty", 1);
                return false;
            }

            id = id + ", To: " + sEmailTo + ": ";
            
            MailContentUtil mbu = MailContentUtil.OpenMailContent(ContentId);
            if (mbu == null)
            {
                LogWriter.WriteLog("Email", id + "Could not open contents data for " + ContentId + " : " + MailContentUtil.LastError, 1);
                return false;
            }

            MailUtil mu = new MailUtil();
            mu.From = CommonConfig.MailFromName;
            mu.FromMail = CommonConfig.MailFromEMail;
            mu.ServerAddress = CommonConfig.MailServerAddress;
            mu.ServerPort = CommonConfig.MailServerPort;

            if (mu.ServerPort == -1)
            {
                LogWriter.WriteLog("Email", id + "Error setting server port address. Server's port is " + CommonConfig.MailServerPort.ToString(), 1);
                return false;
            }

            mu.UseAuthentication = CommonConfig.MailUseAuthentication;
            mu.UserName = CommonConfig.MailUserName;
            mu.Password = CommonConfig.MailPassword;
            mu.UseSSLEncryption = CommonConfig.MailUseSSLEncryption;
            mu.UseSecurePassowrd = CommonConfig.MailUseSPA;
            mu.Timeout = CommonConfig.MailTimeout;
            mu.ToEmail = sEmailTo;
            mu.SetContents(mbu);

            DynamicTextSampleBuilder dynamic = new DynamicTextSampleBuilder();
            dynamic.OrderNumber = OrderData.OrderData.Number;
            dynamic.PhotoLab = photoLabData;
            dynamic.AffiliateLab = affiliateData;
            dynamic.CustomerGroupName = affiliateGroup;
            dynamic.Photographer = EndUserData;
            dynamic.AlbumData = OrderData;
            dynamic.Copies = (int)OrderData.OrderData.Copies;
            
            mu.Body = dynamic.BuildTemplate(mu.Body);
            mu.Subject = dynamic.BuildTemplate(mu.Subject);
            string[] sat = mu.Attachments;
            for (int i = 0; i < sat.Length; i++) sat[i] = dynamic.BuildTemplate(sat[i]);
            mu.Attachments = sat;
            
            int retryCount = 3;
            while (!mu.MailSent & retryCount > 0)
            {
                mu.ResetStatus();
                if (!mu.SendMail()) { if (!mu.MailIssued) retryCount = 0; }
                retryCount--;
            }

            if (!mu.MailSent) LogWriter.WriteLog("Email", id + "Failed to send mail : " + mu.LastMessage, 1);
            else LogWriter.WriteLog("Email", id + "Mail sent sucessfuly", 1);

            return mu.MailSent;
        }
    }
}
