using System;
using System.Collections.Generic;
using TelbeLia.Utilities;
using System.Windows.Forms;

using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using TelbeLia.Objects;
using System.ComponentModel;
using System.Threading;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class MailUtil
    {
        #region public properties

        public string LastMessage
        {
            get
            {
                if (m_LastMessage == string.Empty)
                {
                    if (!CanSendMail)
                    {
                        if (RequiredItemsForMailSend != null)
                        {
                            string s2 = "The folowing items are missing:\n";

                            foreach (string s1 in RequiredItemsForMailSend)
                            {
                                s2 += s1 + "\n";
                            }
                            return s2;
                        }
                    }
                }
                return m_LastMessage;
            }

        }

        public string[] RequiredItemsForMailSend
        {
            get
            {
                UpdateMailIntegrity();
                return m_RequiredItems;
            }
        }

        public event SendCompletedEventHandler SendCompleted;

        #endregion

        #region members

        private SmtpClient m_Sender = null;
        private MailMessage m_Message = null;

        private EventWaitHandle m_MailWaitHndl = new EventWaitHandle(true, EventResetMode.ManualReset);

        private string m_LastMessage = string.Empty;
        private string[] m_RequiredItems = null;

        private bool m_mailSent = false;
        private bool m_mailIssued = false;

        private bool m_UseAuthentication = false;
        private string m_UserName = string.Empty;
        private string m_Password = string.Empty;
        private bool m_UseSSL = false;
        private bool m_UseSPA = false;

        private string m_ServerAddress = string.Empty;
        private int m_ServerPort = 25;

        private string m_From = string.Empty;
        private string m_FromMail = string.Empty;
        private string m_ToEmail = string.Empty;

        private string m_Body = string.Empty;
        private HorizontalAlignment m_BodyAllignment = HorizontalAlignment.Right;
        private MailBodyType m_BodyType = MailBodyType.Text;

        private string m_Subject = string.Empty;
        private List<string> m_Attachments = new List<string>();

        private byte m_Timeout = 10;
        #endregion

        #region public

        public bool CanSendMail
        {
            get
            {
                return UpdateMailIntegrity();
            }
        }

        public bool MailSent
        {
            get
            {
                return (m_mailSent && m_mailIssued);
            }
        }

        public bool MailIssued
        {
            get
            {
                return m_mailIssued;
            }
        }
        
        public bool SendingMail
        {
            get
            {
                return (m_Sender != null);
            }
        }

        public bool UseAuthentication
        {
            get
            {
                return m_UseAuthentication;
            }
            set
            {
                m_UseAuthentication = value;
            }
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        public bool UseSSLEncryption
        {
            get
            {
                return m_UseSSL;
            }
            set
            {
                m_UseSSL = value;
            }
        }

        public bool UseSecurePassowrd
        {
            get
            {
                return m_UseSPA;
            }
            set
            {
                m_UseSPA = value;
            }
        }

        public string ServerAddress
        {
            get
            {
                return m_ServerAddress;
            }
            set
            {
                if (value == null) value = string.Empty;
                m_ServerAddress = value;
            }
        }

        public int ServerPort
        {
            get
            {
                return m_ServerPort;
            }
            set
            {
                if (value < 1 || value > ServerPortMaxValue) return;
                m_ServerPort = value;
            }
        }

        public string ServerPortString
        {
            get
            {
                return m_ServerPort.ToString();
            }
            set
            {
                int tmp = -1;
                if (!CrossPlatform.OsUtils.TryParse(value, out tmp)) return;
                ServerPort = tmp;
            }
        }

        public static int ServerPortMaxValue
        {
            get
            {
                return 65535;
            }
        }

        public string From
        {
            get
            {
                return m_From;
            }
            set
            {
                m_From = value;
            }
        }

        public string FromMail
        {
            get
            {
                return m_FromMail;
            }
            set
            {
                m_FromMail = value;
            }
        }

        public string ToEmail
        {
            get
            {
                return m_ToEmail;
            }
            set
            {
                m_ToEmail = value;
            }
        }

        public string Body
        {
            get
            {
                return m_Body;
            }
            set
            {
                m_Body = value;
            }
        }

        public HorizontalAlignment BodyAllignment
        {
            get
            {
                return m_BodyAllignment;
            }
            set
            {
                m_BodyAllignment = value;
            }
        }

        public MailBodyType BodyType
        {
            get
            {
                return m_BodyType;
            }
            set
            {
                m_BodyType = value;
            }
        }

        public string Subject
        {
            get
            {
                return m_Subject;
            }
            set
            {
                m_Subject = value;
            }
        }

        public string[] Attachments
        {
            get
            {
                return m_Attachments.ToArray();
            }
            set
            {
                if (value == null) value = new string[] { };
                m_Attachments = new List<string>(value);
            }
        }

        public int Timeout
        {
            get
            {
                return m_Timeout;
            }
            set
            {
                if (value > 255) value = 255;
                else if (value < 1) value = 1;

                m_Timeout = (byte)value;
            }
        }

        public bool SetContents(MailContentUtil contentData)
        {
            if (contentData == null) return false;
            Body = contentData.Body;
            Subject = contentData.Subject;
            Attachments = contentData.AttachMents;
            m_BodyType = contentData.BodyType;
            m_BodyAllignment = contentData.BodyAlignment;
            return true;
        }

        public bool SendMailAsync()
        {
            if (!PrepareMailSend())
            {
                CleanMailSend();
                return false;
            }

            object o = m_Message;
            
            try
            {
                m_mailIssued = true;
                m_Sender.SendAsync(m_Message, o);
                return true;
            }
            catch (Exception ex)
            {
                string s1 = ex.Message;
                if (ex.InnerException != null) { if (ex.InnerException.Message != null) s1 = s1 + ", " + ex.InnerException.Message; }
                
                m_LastMessage = "Error : " + s1;
                m_mailIssued = false;
                CleanMailSend();
                return false;
            }
        }

        public void SendMailAsyncCahcel()
        {
            CleanMailSend();
        }

        public bool SendMail()
        {
            if (!PrepareMailSend())
            {
                CleanMailSend();
                return false;
            }

            AsyncCompletedEventArgs e = null;

            object o = m_Message;
            string s;
            try
            {
                m_mailIssued = true;
                m_Sender.Send(m_Message);
            }
            catch (Exception ex)
            {
                if (ex.GetType() != typeof(SmtpException))
                {
                    s = ex.Message; 
                    if (ex.InnerException != null) { if (ex.InnerException.Message != null) s = s + ", " + ex.InnerException.Message; }
                    m_LastMessage = "Error : " + s;
                    m_mailIssued = false;
                    CleanMailSend();
                    return false;
                }

                e = new AsyncCompletedEventArgs(ex, false, o);
            }

            bool retVal = (e == null ? true : false);
            
            if (e == null) e = new AsyncCompletedEventArgs(null, false, o);

            OnMailSendCompleted(m_Sender, e);

            return retVal;
        }

        public void ResetStatus()
        {
            CleanMailSend();
            m_mailIssued = false;
            m_mailSent = false;
            m_LastMessage = string.Empty;
        }
        #endregion

        #region private

        private bool UpdateMailIntegrity()
        {
            List<string> result = new List<string>();

            if (m_ServerAddress == string.Empty) result.Add("SMTP server address");
            
            if (m_UseAuthentication)
            {
                if (m_UserName == string.Empty) result.Add("User name");
                if (m_Password == string.Empty) result.Add("Password");
            }
            
            if (m_From == string.Empty) result.Add("From");
            if (m_FromMail == string.Empty) result.Add("From email");
            if (m_ToEmail == string.Empty) result.Add("To email");
            
            if (m_Body == string.Empty) result.Add("Mail Contents");
            if (m_Subject == string.Empty) result.Add("Mail Subject");

            if (result.Count != 0)
            {
                m_RequiredItems = result.ToArray();
                return false;
            }

            m_RequiredItems = null;
            return true;
        }

        private bool PrepareMailSend()
        {
            m_mailIssued = false;
            m_mailSent = false;
            m_MailWaitHndl.Reset();

            if (!CanSendMail) return false;

            MailMessage msg = BuildMessage();
            if (msg == null) return false;

            SmtpClient client = BuildSender();
            if (client == null) return false;

            client.SendCompleted += new SendCompletedEventHandler(OnMailSendCompleted);

            m_Sender = client;
            m_Message = msg;

            return true;
        }

        private MailMessage BuildMessage()
        {
            MailMessage msg = new MailMessage();
            Exception ex;
            try
            {
                msg.From = new MailAddress(m_FromMail, m_From);
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'From Email Address' : " + ex.Message;
                return null;
            }

            try
            {
                msg.To.Add(m_ToEmail);
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'To Email Address' : " + ex.Message;
                return null;
            }

            try
            {
                msg.Subject = m_Subject;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'Subject' : " + ex.Message;
                return null;
            }

            try
            {
                PrepareBody(msg);
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'Mail body' : " + ex.Message;
                return null;
            }

            try
            {
                msg.Priority = MailPriority.Normal;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'general email setting' : " + ex.Message;
                return null;
            }

            foreach (string s in m_Attachments)
            {
                try
                {
                    Attachment attachment = new Attachment(s);
                    msg.Attachments.Add(attachment);
                }
                catch (Exception ex1)
                {
                    ex = ex1;
                    LogWriter.WriteLog("Email", "Error loading attachment for " + m_ToEmail + " : " + ex.Message, 1);
                }
            }

            return msg;
        }

        private void PrepareBody(MailMessage message)
        {
            string s = m_Body;
            bool isHtml = false;

            if (BodyType == MailBodyType.TextHtml)
            {
                isHtml = true;
            }
            else if (BodyType == MailBodyType.Html)
            {
                isHtml = true;
                s = HtmlConvertUtil.TextToHtml(s, BodyAllignment);
            }

            message.Body = s;
            message.IsBodyHtml = isHtml;
        }

        private SmtpClient BuildSender()
        {
            SmtpClient client = new SmtpClient();
            Exception ex;

            try
            {
                client.Host = m_ServerAddress;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'Server address' : " + ex.Message;
                return null;
            }

            try
            {
                client.Port = m_ServerPort;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'Server port' : " + ex.Message;
                return null;
            }

            try
            {
                client.EnableSsl = m_UseSSL;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'SSL Settings' : " + ex.Message;
                return null;
            }

            if (m_UseAuthentication)
            {
                try
                {
                    NetworkCredential NetworkCred = new NetworkCredential(m_UserName, m_Password);
                    client.Credentials = NetworkCred;
                }
                catch (Exception ex1)
                {
                    ex = ex1;
                    m_LastMessage = "Error in 'Authentication' : " + ex.Message;
                    return null;
                }
            }

            try
            {
                client.Timeout = (int)m_Timeout * 1000;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                m_LastMessage = "Error in 'Mail timeout' : " + ex.Message;
                return null;
            }

            return client;
        }

        private void CleanMailSend()
        {
            if (m_Sender != null)
            {
                try
                {
                    m_Sender.SendAsyncCancel();
                }
                catch
                {
                }
                m_Sender = null;
            }

            if (m_Message != null)
                m_Message = null;

            m_MailWaitHndl.Set();
        }

        private void SendMailThreadFunc()
        {
            SendMailAsync();
        }

        private void OnMailSendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            MailMessage email = (MailMessage)e.UserState;
            m_mailSent = false;
            string targets = email.To.ToString();
            string result = string.Empty;

            if (e.Cancelled)
            {
                result = "Send canceled";
            }
            else if (e.Error != null)
            {
                if (e.Error.InnerException != null) result = "(" + e.Error.GetType().ToString() + ") " + e.Error.InnerException.Message;
                else result = e.Error.Message;
            }
            else
            {
                result = "Message Sent";
                m_mailSent = true;
            }
            
            m_LastMessage = string.Format("[{0}] {1}", targets, result);

            CleanMailSend();

            if (SendCompleted != null) SendCompleted(sender, e);
        }
        #endregion
    }
}
