using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using TelbeLia.Objects;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class MailContentListUtil
    {
        private const string STR_CONTENT = "Content.ini";

        static private bool m_HaveSaved = true;

        static private List<string> m_ContentIdList = null;
        static private List<bool> m_ContentStateList = null;

        public static string[] ContentIdList
        {
            get
            {
                ReadContentFile();
                return m_ContentIdList.ToArray();
            }
        }
        
        public static bool[] ContentStateList
        {
            get
            {
                ReadContentFile();
                return m_ContentStateList.ToArray();
            }
        }

        public static string ContentFile
        {
            get
            {
                return MailContentUtil.DefaultContentPath + CrossPlatform.OsUtils.DirSepStr + STR_CONTENT;
            }
        }

        private MailContentListUtil()
        {
        }

        private static void ReadContentFile()
        {
            if (m_ContentIdList != null) return;

            m_ContentIdList = new List<string>();
            m_ContentStateList = new List<bool>();

            if (!File.Exists(ContentFile)) return;

            string[] items = null;

            try
            {
                items = File.ReadAllLines(ContentFile);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                return;
            }
            if (items == null) return;

            foreach (string s1 in items)
            {
                string[] pair = s1.Split(new char[] { '=' });
                if (pair.Length != 2) continue;

                string contentId = pair[0].Trim();
                string contentState = pair[1].Trim();

                if (contentId == string.Empty || contentState == string.Empty) continue;

                m_ContentIdList.Add(contentId);
                m_ContentStateList.Add(contentState[0] == '1' ? true : false );
            }

            m_HaveSaved = true;
        }
        public static void SaveContents()
        {
            if (m_ContentIdList == null) return;
            if (m_ContentIdList.Count == 0) return;
            if (m_HaveSaved) return;

            List<string> lines = new List<string>();
            for(int i=0; i < m_ContentIdList.Count; i++)
            {
                lines.Add(m_ContentIdList[i] + " = " + (m_ContentStateList[i] ? "1" : "0" ));
            }

            try
            {
                 File.WriteAllLines(ContentFile, lines.ToArray());
                 m_HaveSaved = true;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                MessageBox.Show("Could not write to file " + ContentFile );
            }
        }

        public static void SetContentState(string contentId, bool state)
        {
            ReadContentFile();

            int index = m_ContentIdList.IndexOf(contentId);
            if (index == -1)
            {
                CreateContents(contentId, state);
            }
            else
            {
                SetContentState(index, state);
            }
        }

        public static void SetContentState(int contentIndex, bool state)
        {
            ReadContentFile();
            if (contentIndex < 0 || contentIndex >= m_ContentStateList.Count) return;

            if (m_ContentStateList[contentIndex] != state)
            {
                m_ContentStateList[contentIndex] = state;
                m_HaveSaved = false;
            }
        }

        private static void CreateContents(string contentId, bool state)
        {
            ReadContentFile();
            m_ContentIdList.Add(contentId);
            m_ContentStateList.Add(state);
            m_HaveSaved = false;
        }

        public static bool CanSendContent(string contentId)
        {
            ReadContentFile();
            int index = m_ContentIdList.IndexOf(contentId);
            if (index == -1) return false;
            return m_ContentStateList[index];
        }
    }

    /// <summary>
    /// Path to phot book folder is referencing to default path of the initial build, pay attention and use with caution!
    /// </summary>
    public class MailContentUtil
    {
        #region Members
        private const string STR_ALIGNMENT = "Alignment";
        private const string STR_BODYTYPE = "BodyType";

        private const string STR_SUBJECT = "Subject.txt";
        private const string STR_INI = "settings.ini";
        private const string STR_BODY = "Body.html";
        private const string STR_ATTACHMENTS = "Attachments.ini";

        public const string MailSettingsFolder = "MailSettings";

        private string m_ContentId = string.Empty;

        private bool m_SubjectChanged = false;
        private string m_Subject = string.Empty;

        private bool m_BodyChanged = false;
        private string m_Body = string.Empty;

        private bool m_AttachmentsChanged = false;
        private List<string> m_Attachments = null;

        private bool m_SettingsChanged = false;
        private HorizontalAlignment m_BodyAlignment = HorizontalAlignment.Left;
        private MailBodyType m_BodyType = MailBodyType.Html;

        static public string DefaultContentPath = MailContentUtil.MailSettingsFolder;
        public const string DefaultBuildContentPath = "Default";
        static private string m_LastError = string.Empty;

        #endregion

        #region properties

        public static string LastError
        {
            get { return m_LastError; }
        }

        public string ContentId
        {
            get { return m_ContentId;  }
        }

        public string ContentFolder
        {
            get { return MailContentUtil.DefaultContentPath + CrossPlatform.OsUtils.DirSepStr + m_ContentId; }
        }

        public string DefaultContentFolder
        {
            get { return MailContentUtil.DefaultContentPath + CrossPlatform.OsUtils.DirSepStr + MailContentUtil.DefaultBuildContentPath; }
        }


        public string SubjectFilePath
        {
            get
            {
                return ContentFolder + CrossPlatform.OsUtils.DirSepStr + STR_SUBJECT;
            }
        }

        public string BodyFilePath
        {
            get
            {
                return ContentFolder + CrossPlatform.OsUtils.DirSepStr + STR_BODY;
            }
        }

        public string AttachmentsPath
        {
            get
            {
                return ContentFolder + CrossPlatform.OsUtils.DirSepStr + STR_ATTACHMENTS;
            }
        }

        public string SettingsFilePath
        {
            get
            {
                return ContentFolder + CrossPlatform.OsUtils.DirSepStr + STR_INI;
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
                m_SubjectChanged = true;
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
                m_BodyChanged = true;
            }
        }

        public string[] AttachMents
        {
            get
            {
                return m_Attachments.ToArray();
            }

            set
            {
                if (value == null) value = new string[] {};
                m_Attachments = new List<string>(value);
                m_AttachmentsChanged = true;
            }
        }

        public HorizontalAlignment BodyAlignment
        {
            get
            {
                return m_BodyAlignment;
            }

            set
            {
                m_BodyAlignment = value;
                m_SettingsChanged = true;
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
                m_SettingsChanged = true;
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// Don't allow external ctor!
        /// </summary>
        private MailContentUtil(string ContentId)
        {
            Init(ContentId, false);
        }

        /// <summary>
        /// Don't allow external ctor!
        /// </summary>
        private MailContentUtil(string ContentId, bool CreateContent)
        {
            Init(ContentId, true);
        }

        private void Init(string ContentId, bool CreateContent)
        {
            if (ContentId == string.Empty || ContentId == null) throw new Exception("ContentId cannot be empty or null");
            m_ContentId = ContentId;
            if (CreateContent) BuildContentFolder();

            m_Subject = OpenTextFile(SubjectFilePath);
            m_Subject = m_Subject.Replace("\n", string.Empty).Replace("\r", string.Empty);

            m_Body = OpenTextFile(BodyFilePath);
            m_Attachments = OpenAttachments();

            ReadSettings();
        }

        #endregion

        #region private

        private void BuildContentFolder()
        {
            FileSupport.ResolveWorkingDir();

            if (Directory.Exists(ContentFolder)) return;
            if (!Directory.Exists(DefaultContentFolder))
            {
                string s1 = "Can't find mail settings folders:";
                throw new Exception(s1 + "\n" + ContentFolder + "\n" + DefaultContentFolder);
            }
            try
            {
                string[] files = Directory.GetFiles(DefaultContentFolder);
                
                for (int i = 0; i < files.Length; i++)
                {
                    string s = files[i];
                    s = s.Replace(DefaultContentFolder, string.Empty);
                    s = s.Trim(new char[] { CrossPlatform.OsUtils.DirSepChr });
                    s = Path.Combine(ContentFolder, s);
                    string dirName = Path.GetDirectoryName(s);
                    
                    if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
                    File.Copy(files[i], s, true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Can't copy " + DefaultContentFolder + " to " + ContentFolder + "\n" + ex.Message);
            }
        }

        private void ReadSettings()
        {
            MultiListCfgFileParser parser = new MultiListCfgFileParser();
            parser.OpenFile(SettingsFilePath, FileMode.Open);
            parser.AutoSave = false;

            string s1 = parser.Data.GetData(STR_BODYTYPE);
            if (s1 != string.Empty) m_BodyType = (MailBodyType)Convert.ToInt32(s1);
            
            s1 = parser.Data.GetData(STR_ALIGNMENT);
            if (s1 != string.Empty) m_BodyAlignment = (HorizontalAlignment)Convert.ToInt32(s1);
            
            parser.CloseFile();
        }


        private void SaveSettings()
        {
            MultiListCfgFileParser parser = new MultiListCfgFileParser();
            parser.OpenFile(SettingsFilePath, FileMode.Open);
            parser.AutoSave = true;

            parser.Data.SetData(STR_BODYTYPE, Convert.ToInt32(m_BodyType).ToString());
            parser.Data.SetData(STR_ALIGNMENT, Convert.ToInt32(m_BodyAlignment).ToString());

            parser.CloseFile();
        }

        #endregion

        #region public

        public static MailContentUtil OpenMailContent(string ContentId)
        {
            return OpenMailContent(ContentId, false);
        }

        public static MailContentUtil OpenMailContent(string ContentId, bool BuildContent)
        {
            m_LastError = string.Empty;
            MailContentUtil mcu = null;

            try
            {
                mcu = new MailContentUtil(ContentId, BuildContent);
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("Email", "Cannot open mail contents for '" + ContentId + "' : " + ex.Message, 1);
                m_LastError = ex.Message;
                return null;
            }

            return mcu;

        }

        public bool SaveContent()
        {
            m_LastError = string.Empty;
            try
            {
                if (m_BodyChanged) File.WriteAllText(BodyFilePath, m_Body, Encoding.Unicode);
                if (m_SubjectChanged) File.WriteAllText(SubjectFilePath, m_Subject, Encoding.Unicode);
                if (m_AttachmentsChanged) File.WriteAllLines(AttachmentsPath, m_Attachments.ToArray(), Encoding.Unicode);
                if (m_SettingsChanged) SaveSettings();
                
            }
            catch (Exception ex)
            {
                m_LastError = ex.Message;
                return false;
            }

            m_BodyChanged = false;
            m_SubjectChanged = false;
            m_AttachmentsChanged = false;
            m_SettingsChanged = false;

            return true;
        }
        
        private string OpenTextFile(string FilePath)
        {
            return File.ReadAllText(FilePath, Encoding.Unicode);
        }

        private List<string> OpenAttachments()
        {
            List<string> retVal = null;
            try
            {
                retVal = new List<string>(File.ReadAllLines(AttachmentsPath, Encoding.Unicode));
            }
            catch
            {
                retVal = new List<string>();
            }

            return retVal;
        }
        #endregion

    }
}
