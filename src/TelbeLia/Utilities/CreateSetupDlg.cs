using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Database;
using TelbeLia.Files;
using System.ComponentModel;

namespace TelbeLia.Utilities
{
    public class CreateSetupDlg : CreateSetupBaseDlg
    {
        protected enum CustomizedFileTypes
        {
            BmpDistributor,
            HtmlAlbumHelp,
            HtmlNewAlbumInitAlbumPage,
            TxtWelcome,
            TxtFinishAlbum,
            JpgWelcome
        }

        public enum DialogType
        {
            Setup,
            ContentFullUpdate,
            ContentAddition
        }

        public const string SetupContentFile = "EndCustomerContent.ini";
        public const string SetupConfigFile  = "SetupConfig.ini";

        public static bool FindFirstFile(string folder, string fileName, ref string fullName)
        {
            bool ret = false;

            try
            {
                FileSystemInfo[] fileSystemInfos = (new DirectoryInfo(folder)).GetFileSystemInfos();
                for (int i=0; i<fileSystemInfos.Length; ++i)
                {
                    if (fileSystemInfos[i] is FileInfo)
                    {
                        if ((ret = (string.Compare(fileName, fileSystemInfos[i].Name, true, CultureInfo.InvariantCulture) == 0)))
                        {
                            fullName = fileSystemInfos[i].FullName;
                            break;
                        }
                    }
                    else if (fileSystemInfos[i] is DirectoryInfo)
                    {
                        if ((ret = FindFirstFile(fileSystemInfos[i].FullName, fileName, ref fullName)))
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
            }

            return ret;
        }
        
        public static bool FindFirstBackgoundFile(string folder, string fileName, ref string fullName)
        {
            bool ret = false;

            try
            {
                FileSystemInfo[] fileSystemInfos = (new DirectoryInfo(folder)).GetFileSystemInfos();
                for (int i=0; i<fileSystemInfos.Length; ++i)
                {
                    if (fileSystemInfos[i] is FileInfo)
                    {
                        if ((ret = (string.Compare(fileName, fileSystemInfos[i].Name, true, CultureInfo.InvariantCulture) == 0)))
                        {
                            fullName = fileSystemInfos[i].FullName;
                            break;
                        }
                    }
                    else if (fileSystemInfos[i] is DirectoryInfo)
                    {
                        if (
                            string.Compare(((DirectoryInfo)fileSystemInfos[i]).Name, CommonConfigData.BG_LOWRES_FOLDER, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                        {
                            if ((ret = FindFirstFile(fileSystemInfos[i].FullName, fileName, ref fullName)))
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
            }

            return ret;
        }

        protected bool m_allowLoadSettings = false;

        protected Dictionary<TemplateSetData.Page, TemplateFileSingle> m_templateSetsPages = new Dictionary<TemplateSetData.Page, TemplateFileSingle>();
        protected Dictionary<AlbumOrderData.AlbumPage, TemplateFileSingle> m_albumsPages = new Dictionary<AlbumOrderData.AlbumPage, TemplateFileSingle>();

        protected Dictionary<string, TemplateFileAlbumType> m_albumTypesList = new Dictionary<string, TemplateFileAlbumType>();
        protected Dictionary<string, FileTemplateSet> m_templateSetsList = new Dictionary<string, FileTemplateSet>();
        protected Dictionary<string, AlbumOrderData> m_sampleAlbumsList = new Dictionary<string, AlbumOrderData>();
        protected List<string> m_effectsList = new List<string>();
        protected List<string> m_framesList = new List<string>();
        protected List<string> m_masksList = new List<string>();
        protected List<string> m_backgoundsList = new List<string>();
        protected List<string> m_clipartsList = new List<string>();
        protected List<string> m_langsList = new List<string>();
        protected List<string> m_selPhisAlbums = new List<string>();
        protected List<string> m_selSampleAlbums = new List<string>();
        protected List<string> m_selEffects = new List<string>();
        protected List<string> m_selFrames = new List<string>();
        protected List<string> m_selMasks = new List<string>();
        protected List<string> m_selBackgrounds = new List<string>();
        protected List<string> m_selCliparts = new List<string>();
        protected List<string> m_selLangs = new List<string>();
        protected List<string> m_selAlbContPhisAlbums = new List<string>();
        protected List<string> m_selAlbContEffects = new List<string>();
        protected List<string> m_selAlbContFrames = new List<string>();
        protected List<string> m_selAlbContMasks = new List<string>();
        protected List<string> m_selAlbContBackgrounds = new List<string>();
        protected List<string> m_selAlbContCliparts = new List<string>();

        private ArrayList m_albumTypes = new ArrayList();
        public ArrayList AlbumTypes
        {
            get{return m_albumTypes;}
        }
        private ArrayList m_sampleAlbums = new ArrayList();
        public ArrayList SampleAlbums
        {
            get{return m_sampleAlbums;}
        }
        private ArrayList m_templatesets = new ArrayList();
        public ArrayList Templatesets
        {
            get{return m_templatesets;}
        }
        private ArrayList m_effects = new ArrayList();
        public ArrayList Effects
        {
            get{return m_effects;}
        }
        private ArrayList m_frames = new ArrayList();
        public ArrayList Frames
        {
            get{return m_frames;}
        }
        private ArrayList m_masks = new ArrayList();
        public ArrayList Masks
        {
            get{return m_masks;}
        }
        private ArrayList m_backgrounds = new ArrayList();
        public ArrayList Backgrounds
        {
            get{return m_backgrounds;}
        }
        private ArrayList m_cliparts = new ArrayList();
        public ArrayList Cliparts
        {
            get{return m_cliparts;}
        }
        private ArrayList m_langs = new ArrayList();
        public ArrayList Langs
        {
            get{return m_langs;}
        }
        protected ArrayList m_orders      = new ArrayList(); 
        protected ArrayList m_fileNames   = new ArrayList(); 
        protected ArrayList m_fileNamesFullApp = new ArrayList(); 

        public string ResourcesFolder
        {
            get{return m_resourcesFolder;}
        }

        public string VersionConfigFolder
        {
            get{return m_versionConfigFolder;}
        }
        
        public string ConfigConfigFolder
        {
            get{return m_configConfigFolder;}
        }
        
        public string ConfigInsatllFolder
        {
            get{return m_configInsatllFolder;}
        }

        protected DialogType m_dialogType = DialogType.Setup;

        protected string InstallDefLang
        {
            get{return m_installDefLang;}
        }

        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.TreeView trvContent;
        private System.Windows.Forms.RadioButton radAlbumTypes;
        private System.Windows.Forms.RadioButton radSampleAlbums;
        private System.Windows.Forms.RadioButton radEffects;
        private System.Windows.Forms.RadioButton radMasks;
        private System.Windows.Forms.RadioButton radBackgrounds;
        private System.Windows.Forms.RadioButton radFrames;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnUnselectAll;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox previewItemCtl;
        private System.Windows.Forms.Button btnClearAll;
        private System.Windows.Forms.RadioButton radCliparts;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radLangs;
        private Button button1;

        private bool m_applayToChild = false;
        private bool m_applayToParent = false;

        public bool AllowLoadSettings
        {
            get{return m_allowLoadSettings;}
            set{m_allowLoadSettings = value;}
        }

        private void SetTexts()
        {
	        grpProgramPath.Text   = ApplicationTexts.Global.Text(60400);//Program Path
	        lblWarning.Text       = ApplicationTexts.Global.Text(60401);//Warning: Do not edit the destination folder. This folder will be erased and re-created during the setup process.
	        lblFileName.Text      = ApplicationTexts.Global.Text(60403);//&Setup File Name:
	        lblFolderPath.Text    = ApplicationTexts.Global.Text(60404);//&Destination Folder:
            groupBox2.Text        = ApplicationTexts.Global.Text(60406);//Program option
            radLangs.Text         = ApplicationTexts.Global.Text(60407);//Languages
            radAlbumTypes.Text    = ApplicationTexts.Global.Text(60408);//Albums
            btnClearAll.Text      = ApplicationTexts.Global.Text(60409);//Clear all
            label1.Text           = ApplicationTexts.Global.Text(60410);//Preview
            btnUnselectAll.Text   = ApplicationTexts.Global.Text(60411);//Unselect all
            radFrames.Text        = ApplicationTexts.Global.Text(60412);//Frames
            btnSelectAll.Text     = ApplicationTexts.Global.Text(60413);//Select all
            radCliparts.Text      = ApplicationTexts.Global.Text(60414);//Cliparts
            radBackgrounds.Text   = ApplicationTexts.Global.Text(60415);//Backgrounds
            radMasks.Text         = ApplicationTexts.Global.Text(60416);//Masks
            radEffects.Text       = ApplicationTexts.Global.Text(60417);//Effects
            radSampleAlbums.Text  = ApplicationTexts.Global.Text(60418);//Sample albums
	        btnCancel.Text        = ApplicationTexts.Global.Text(5);//Cancel
	        button1.Text          = ApplicationTexts.Global.Text(60420);//Load...
	        btnOk.Text            = ApplicationTexts.Global.Text(8);//OK
        }

        public CreateSetupDlg(DialogType dialogType,
                                      DBDatabase connection,
                                      CommonConfigData commonData,
                                      CustomerVersionConfig versionConfig):base(connection, commonData, versionConfig)
        {
            InitializeComponent();
            m_dialogType = dialogType;
            if (!this.DesignMode)
                VersionManagementBaseDlg.SetRightToLeft(this);
            this.txtFileName.RightToLeft = txtFolderPath.RightToLeft = RightToLeft.No;
            SetTexts();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Files and directories

        private void CoollectImagesRec(string directory, List<string> imagesList)
        {
            try
            {
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    FileSystemInfo[] fileSystemInfos = (new DirectoryInfo(directory)).GetFileSystemInfos();
                    foreach (FileSystemInfo fileSystemInfo in fileSystemInfos)
                    {
                        if (fileSystemInfo is FileInfo)
                        {
                            if (IsImageFile(fileSystemInfo.FullName))
                            {
                                imagesList.Add(fileSystemInfo.FullName);
                            }
                        }
                        else if (fileSystemInfo is DirectoryInfo)
                        {
                            CoollectImagesRec(fileSystemInfo.FullName, imagesList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
                this.DialogResult = DialogResult.Abort;
            }
        }
        
        private void CoollectBackgroundsRec(string directory, List<string> imagesList)
        {
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                FileSystemInfo[] fileSystemInfos = (new DirectoryInfo(directory)).GetFileSystemInfos();
                foreach (FileSystemInfo fileSystemInfo in fileSystemInfos)
                {
                    if (fileSystemInfo is FileInfo)
                    {
                        if (IsImageFile(fileSystemInfo.FullName))
                        {
                            imagesList.Add(fileSystemInfo.FullName);
                        }
                    }
                    else if (fileSystemInfo is DirectoryInfo)
                    {
                        if (
                            string.Compare(((DirectoryInfo)fileSystemInfo).Name, CommonConfigData.BG_LOWRES_FOLDER, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                            CoollectImagesRec(fileSystemInfo.FullName, imagesList);
                    }
                }
            }
        }

        #endregion

        #region Initialize Component

        private void InitializeComponent()
        {
            this.radAlbumTypes = new System.Windows.Forms.RadioButton();
            this.radSampleAlbums = new System.Windows.Forms.RadioButton();
            this.radEffects = new System.Windows.Forms.RadioButton();
            this.radMasks = new System.Windows.Forms.RadioButton();
            this.radBackgrounds = new System.Windows.Forms.RadioButton();
            this.radFrames = new System.Windows.Forms.RadioButton();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnUnselectAll = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.previewItemCtl = new System.Windows.Forms.PictureBox();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.radCliparts = new System.Windows.Forms.RadioButton();
            this.trvContent = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radLangs = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.grpProgramPath.SuspendLayout();
            this.pnlCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewItemCtl)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpProgramPath
            // 
            this.grpProgramPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // btnBrowser
            // 
            this.btnBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // pnlCaption
            // 
            this.pnlCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCaption.Dock = System.Windows.Forms.DockStyle.None;
            // 
            // pboxCustomerVerson
            // 
            this.pboxCustomerVerson.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // lblCustomerVerson
            // 
            this.lblCustomerVerson.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // radAlbumTypes
            // 
            this.radAlbumTypes.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radAlbumTypes.Location = new System.Drawing.Point(25, 19);
            this.radAlbumTypes.Name = "radAlbumTypes";
            this.radAlbumTypes.Size = new System.Drawing.Size(172, 24);
            this.radAlbumTypes.TabIndex = 23;
            this.radAlbumTypes.Text = "Albums";
            this.radAlbumTypes.CheckedChanged += new System.EventHandler(this.radAlbumTypes_CheckedChanged);
            // 
            // radSampleAlbums
            // 
            this.radSampleAlbums.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radSampleAlbums.Location = new System.Drawing.Point(25, 51);
            this.radSampleAlbums.Name = "radSampleAlbums";
            this.radSampleAlbums.Size = new System.Drawing.Size(172, 24);
            this.radSampleAlbums.TabIndex = 23;
            this.radSampleAlbums.Text = "Sample albums";
            this.radSampleAlbums.CheckedChanged += new System.EventHandler(this.radSampleAlbums_CheckedChanged);
            // 
            // radEffects
            // 
            this.radEffects.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radEffects.Location = new System.Drawing.Point(25, 83);
            this.radEffects.Name = "radEffects";
            this.radEffects.Size = new System.Drawing.Size(172, 24);
            this.radEffects.TabIndex = 23;
            this.radEffects.Text = "Effects";
            this.radEffects.CheckedChanged += new System.EventHandler(this.radEffects_CheckedChanged);
            // 
            // radMasks
            // 
            this.radMasks.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radMasks.Location = new System.Drawing.Point(25, 115);
            this.radMasks.Name = "radMasks";
            this.radMasks.Size = new System.Drawing.Size(172, 24);
            this.radMasks.TabIndex = 23;
            this.radMasks.Text = "Masks";
            this.radMasks.CheckedChanged += new System.EventHandler(this.radMasks_CheckedChanged);
            // 
            // radBackgrounds
            // 
            this.radBackgrounds.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radBackgrounds.Location = new System.Drawing.Point(25, 147);
            this.radBackgrounds.Name = "radBackgrounds";
            this.radBackgrounds.Size = new System.Drawing.Size(172, 24);
            this.radBackgrounds.TabIndex = 23;
            this.radBackgrounds.Text = "Backgrounds";
            this.radBackgrounds.CheckedChanged += new System.EventHandler(this.radBackgrounds_CheckedChanged);
            // 
            // radFrames
            // 
            this.radFrames.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radFrames.Location = new System.Drawing.Point(25, 179);
            this.radFrames.Name = "radFrames";
            this.radFrames.Size = new System.Drawing.Size(172, 24);
            this.radFrames.TabIndex = 23;
            this.radFrames.Text = "Frames";
            this.radFrames.CheckedChanged += new System.EventHandler(this.radFrames_CheckedChanged);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.Font = new System.Drawing.Font("Arial", 9F);
            this.btnSelectAll.Location = new System.Drawing.Point(472, 417);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(88, 23);
            this.btnSelectAll.TabIndex = 24;
            this.btnSelectAll.Text = "Select all";
            this.btnSelectAll.Click += new System.EventHandler(this.selectAllBtn_Click);
            // 
            // btnUnselectAll
            // 
            this.btnUnselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUnselectAll.Font = new System.Drawing.Font("Arial", 9F);
            this.btnUnselectAll.Location = new System.Drawing.Point(564, 417);
            this.btnUnselectAll.Name = "btnUnselectAll";
            this.btnUnselectAll.Size = new System.Drawing.Size(88, 23);
            this.btnUnselectAll.TabIndex = 24;
            this.btnUnselectAll.Text = "Unselect all";
            this.btnUnselectAll.Click += new System.EventHandler(this.unselectAllBtn_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.label1.Location = new System.Drawing.Point(25, 288);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 24);
            this.label1.TabIndex = 12;
            this.label1.Text = "Preview";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // previewItemCtl
            // 
            this.previewItemCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewItemCtl.Location = new System.Drawing.Point(25, 316);
            this.previewItemCtl.Name = "previewItemCtl";
            this.previewItemCtl.Size = new System.Drawing.Size(168, 124);
            this.previewItemCtl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.previewItemCtl.TabIndex = 25;
            this.previewItemCtl.TabStop = false;
            // 
            // btnClearAll
            // 
            this.btnClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearAll.Font = new System.Drawing.Font("Arial", 9F);
            this.btnClearAll.Location = new System.Drawing.Point(380, 417);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(88, 23);
            this.btnClearAll.TabIndex = 24;
            this.btnClearAll.Text = "Clear all";
            this.btnClearAll.Click += new System.EventHandler(this.clearAllBtn_Click);
            // 
            // radCliparts
            // 
            this.radCliparts.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radCliparts.Location = new System.Drawing.Point(25, 211);
            this.radCliparts.Name = "radCliparts";
            this.radCliparts.Size = new System.Drawing.Size(172, 24);
            this.radCliparts.TabIndex = 23;
            this.radCliparts.Text = "Cliparts";
            this.radCliparts.CheckedChanged += new System.EventHandler(this.radCliparts_CheckedChanged);
            // 
            // trvContent
            // 
            this.trvContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trvContent.CheckBoxes = true;
            this.trvContent.FullRowSelect = true;
            this.trvContent.HideSelection = false;
            this.trvContent.Location = new System.Drawing.Point(203, 19);
            this.trvContent.Name = "trvContent";
            this.trvContent.ShowRootLines = false;
            this.trvContent.Size = new System.Drawing.Size(449, 392);
            this.trvContent.TabIndex = 26;
            this.trvContent.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvContent_AfterCheck);
            this.trvContent.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvContent_AfterSelect);
            this.trvContent.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvContent_BeforeCheck);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.radLangs);
            this.groupBox2.Controls.Add(this.radAlbumTypes);
            this.groupBox2.Controls.Add(this.btnClearAll);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.trvContent);
            this.groupBox2.Controls.Add(this.btnUnselectAll);
            this.groupBox2.Controls.Add(this.previewItemCtl);
            this.groupBox2.Controls.Add(this.radFrames);
            this.groupBox2.Controls.Add(this.btnSelectAll);
            this.groupBox2.Controls.Add(this.radCliparts);
            this.groupBox2.Controls.Add(this.radBackgrounds);
            this.groupBox2.Controls.Add(this.radMasks);
            this.groupBox2.Controls.Add(this.radEffects);
            this.groupBox2.Controls.Add(this.radSampleAlbums);
            this.groupBox2.Location = new System.Drawing.Point(12, 154);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(664, 454);
            this.groupBox2.TabIndex = 29;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Program option";
            // 
            // radLangs
            // 
            this.radLangs.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.radLangs.Location = new System.Drawing.Point(25, 241);
            this.radLangs.Name = "radLangs";
            this.radLangs.Size = new System.Drawing.Size(172, 24);
            this.radLangs.TabIndex = 27;
            this.radLangs.Text = "Languages";
            this.radLangs.CheckedChanged += new System.EventHandler(this.radLangs_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(12, 622);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 31;
            this.button1.Text = "Load...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // CreateSetupDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(685, 657);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size(693, 691);
            this.Name = "CreateSetupDlg";
            this.Text = "Setup configuration";
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.pnlCaption, 0);
            this.Controls.SetChildIndex(this.grpProgramPath, 0);
            this.grpProgramPath.ResumeLayout(false);
            this.grpProgramPath.PerformLayout();
            this.pnlCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewItemCtl)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private methods

        private bool LoadSavedSettings(string fileName)
        {
            ClearAll();

            bool ret = false;
            if ((ret = !string.IsNullOrEmpty(fileName) && File.Exists(fileName)))
            {
                StreamReader streamReader = null;
                try
                {
                    streamReader = new StreamReader(fileName);
                    string name  = string.Empty;
                    string value = string.Empty;
                    while (!streamReader.EndOfStream)
                    {
                        if (ParseLine(streamReader.ReadLine(), ref name, ref value))
                        {
                            if (name == "ALBUM")
                            {
                                if (m_albumTypesList.ContainsKey(value))
                                {
                                    if (!Contains(m_selPhisAlbums, value))
                                    {
                                        m_selPhisAlbums.Add(value);
                                    }
                                }
                            }
                            else if (name == "SAMPLE_ALBUM")
                            {
                                if (m_sampleAlbumsList.ContainsKey(value))
                                {
                                    if (!Contains(m_selSampleAlbums, value))
                                    {
                                        m_selSampleAlbums.Add(value);
                                    }
                                }
                            }
                            else if (name == "EFFECT")
                            {
                                if (Contains(m_effectsList, value))
                                {
                                    if (!Contains(m_selEffects, value))
                                    {
                                        m_selEffects.Add(value);
                                    }
                                }
                            }
                            else if (name == "FRAME")
                            {
                                if (Contains(m_framesList, value))
                                {
                                    if (!Contains(m_selFrames, value))
                                    {
                                        m_selFrames.Add(value);
                                    }
                                }
                            }
                            else if (name == "MASK")
                            {
                                if (Contains(m_masksList, value))
                                {
                                    if (!Contains(m_selMasks, value))
                                    {
                                        m_selMasks.Add(value);
                                    }
                                }
                            }
                            else if (name == "BACKGROUND")
                            {
                                if (Contains(m_backgoundsList, value))
                                {
                                    if (!Contains(m_selBackgrounds, value))
                                    {
                                        m_selBackgrounds.Add(value);
                                    }
                                }
                            }
                            else if (name == "CLIPART")
                            {
                                if (Contains(m_clipartsList, value))
                                {
                                    if (!Contains(m_selCliparts, value))
                                    {
                                        m_selCliparts.Add(value);
                                    }
                                }
                            }
                            else if (name == "LANG")
                            {
                                if (Contains(m_langsList, value))
                                {
                                    if (!Contains(m_selLangs, value))
                                    {
                                        m_selLangs.Add(value);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ConfigUtil.OnException(ex, "Load Settings");
                    this.DialogResult = DialogResult.Abort;
                }
                finally
                {
                    if (streamReader != null)
                    {
                        try{streamReader.Close();}catch{}
                    }
                }

                CollectContent();
            }

            return ret;
        }

        private bool SaveSettings(string fileName)
        {
            bool ret = false;
            if ((ret = !string.IsNullOrEmpty(fileName)))
            {
                StreamWriter streamWriter = null;
                try
                {
                    streamWriter = new StreamWriter(fileName, false, Encoding.Unicode);
                    for (int i=0; i<m_selPhisAlbums.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "ALBUM", m_selPhisAlbums[i]));
                    }
                    for (int i=0; i<m_selSampleAlbums.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "SAMPLE_ALBUM", m_selSampleAlbums[i]));
                    }
                    for (int i=0; i<m_selEffects.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "EFFECT", m_selEffects[i]));
                    }
                    for (int i=0; i<m_selFrames.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "FRAME", m_selFrames[i]));
                    }
                    for (int i=0; i<m_selMasks.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "MASK", m_selMasks[i]));
                    }
                    for (int i=0; i<m_selBackgrounds.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "BACKGROUND", m_selBackgrounds[i]));
                    }
                    for (int i=0; i<m_selCliparts.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "CLIPART", m_selCliparts[i]));
                    }
                    for (int i=0; i<m_selLangs.Count; ++i)
                    {
                        streamWriter.WriteLine(string.Format("{0}={1}", "LANG", m_selLangs[i]));
                    }
                }
                catch (Exception ex)
                {
                    ConfigUtil.OnException(ex, "Save Settings");
                    this.DialogResult = DialogResult.Abort;
                }
                finally
                {
                    if (streamWriter != null)
                    {
                        try{streamWriter.Close();}catch{}
                    }
                }
            }

            return ret;
        }

        #endregion

        #region Protected functions

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            button1.Visible = m_allowLoadSettings;

            if (m_dialogType == DialogType.Setup)
            {
                this.Text = ApplicationTexts.Global.Text(11019);//Create the installation program for end customer
            }
            else if (m_dialogType == DialogType.ContentFullUpdate)
            {
                this.Text = ApplicationTexts.Global.Text(11021);//Create the update program for end customer ( full update )
            }
            else if (m_dialogType == DialogType.ContentAddition)
            {
                this.Text = ApplicationTexts.Global.Text(11023);//Create the update program for end customer ( addition )
            }

            m_sampleAlbumsList.Clear();
            try
            {
                DBAlbumOrder  dbAlbumOrder  = new DBAlbumOrder(m_connection.Handle);
                DBOrder       dbOrder       = new DBOrder(m_connection.Handle);

                string[]           albumtDirs = Directory.GetDirectories(m_commonData.AlbumBaseFolder);
                AlbumOrderData     albumOrderData;
                FileAlbumOrder  fileAlbumOrder;
                for (int i=0; i<albumtDirs.Length; ++i)
                {
                    albumOrderData = new AlbumOrderData();
                    albumOrderData.OrderData.Number = Path.GetFileName(albumtDirs[i]);

                    if ((albumOrderData.OrderData.ID = dbOrder.ReadOrderID(albumOrderData.OrderData.Number)) != 0)
                    {
                        if (dbAlbumOrder.ReadAlbumOrder(albumOrderData.OrderData.ID, albumOrderData))
                        {
                            if (dbOrder.ReadOrder(albumOrderData.OrderData))
                            {
                                if (albumOrderData.SampleAlbum)
                                {
                                    fileAlbumOrder = new FileAlbumOrder();
                                    fileAlbumOrder.ReadAlbumOrder(m_commonData.AlbumBaseFolder, albumOrderData.OrderData.Number, m_commonData.AlbumFolder);
                                    m_sampleAlbumsList.Add(fileAlbumOrder.AlbumOrder.OrderData.Number, fileAlbumOrder.AlbumOrder);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect sample albums");
                this.DialogResult = DialogResult.Abort;
            }

            m_albumTypesList.Clear();
            try
            {
                string[]                albumTypeDirs = Directory.GetDirectories(m_commonData.AlbumFolder);
                TemplateFileAlbumType   albumTypeFile;
                FileTemplateSet      templateSetFile;
                for (int i=0; i<albumTypeDirs.Length; ++i)
                {
                    albumTypeFile = new TemplateFileAlbumType(m_commonData.AlbumFolder);
                    if (albumTypeFile.ReadPhysicalAlbum(Path.GetFileName(albumTypeDirs[i])))
                    {
                        m_albumTypesList.Add(albumTypeFile.AlbumTypeData.Name, albumTypeFile);

                        templateSetFile = new FileTemplateSet();
                        templateSetFile.ReadTemplateSet(m_commonData.TemplateSetFolder, albumTypeFile.AlbumTypeData.TemplateSetName);
                        m_templateSetsList.Add(albumTypeFile.AlbumTypeData.Name, templateSetFile);
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect album types");
                this.DialogResult = DialogResult.Abort;
            }

            m_effectsList.Clear();
            try
            {
                if (!string.IsNullOrEmpty(m_commonData.EffectFolder) && Directory.Exists(m_commonData.EffectFolder))
                {
                    string[] files  = Directory.GetFiles(m_commonData.EffectFolder, "*.prs");
                    for (int i=0; i<files.Length; ++i)
                    {
                        m_effectsList.Add(Path.GetFileNameWithoutExtension(files[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect effects");
                this.DialogResult = DialogResult.Abort;
            }

            m_framesList.Clear();
            m_selAlbContFrames.Clear();
            m_selAlbContFrames.Add(FrameData.BORDER_FRAME_NAME);
            try
            {
                ArrayList framesList = new ArrayList();
                (new DBFrame(m_connection.Handle)).ReadFrames(framesList);
                foreach (TemplateData templateData in framesList) 
                {
                    m_framesList.Add(templateData.Name);
                }
                m_framesList.Sort(delegate(string a, string b) { return a.CompareTo(b); });
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect frames");
                this.DialogResult = DialogResult.Abort;
            }

            m_masksList.Clear();
            try
            {
                if (!string.IsNullOrEmpty(m_commonData.MaskFolder) && Directory.Exists(m_commonData.MaskFolder))
                {
                    string[] files  = Directory.GetFiles(m_commonData.MaskFolder, "*.png");
                    for (int i=0; i<files.Length; ++i)
                    {
                        m_masksList.Add(Path.GetFileName(files[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect masks");
                this.DialogResult = DialogResult.Abort;
            }

            m_backgoundsList.Clear();
            try
            {
                if (!string.IsNullOrEmpty(m_commonData.BackgroundFolder) && Directory.Exists(m_commonData.BackgroundFolder))
                {
                    CoollectBackgroundsRec(m_commonData.BackgroundFolder, m_backgoundsList);
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect backgounds");
                this.DialogResult = DialogResult.Abort;
            }

            m_clipartsList.Clear();
            try
            {
                if (!string.IsNullOrEmpty(m_commonData.ClipartFolder) && Directory.Exists(m_commonData.ClipartFolder))
                {
                    CoollectImagesRec(m_commonData.ClipartFolder, m_clipartsList);
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect cliparts");
                this.DialogResult = DialogResult.Abort;
            }

            m_langsList.Clear();
            try
            {
                if (!string.IsNullOrEmpty(m_commonData.AlbumMakerSkeletonFolder) && Directory.Exists(m_commonData.AlbumMakerSkeletonFolder))
                {
                    string langsDir = Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "Lang");
                    if (Directory.Exists(langsDir))
                    {
                        string[] dirs = Directory.GetDirectories(langsDir);
                        for (int i=0; i<dirs.Length; ++i)
                        {
                            m_langsList.Add(Path.GetFileName(dirs[i]));
                        }
                    }
                }

                if (m_dialogType == DialogType.Setup)
                {
                    radLangs.Visible = true;
                    m_installDefLang = (new AlbumMakerInstallConfig(Path.Combine(m_configInsatllFolder, "AlbumMakerInstall.ini"))).Lang;
                    if (!string.IsNullOrEmpty(m_installDefLang))
                    {
                        string langDir = Path.Combine(Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "Lang"), m_installDefLang);
                        if (Directory.Exists(langDir))
                            m_selLangs.Add(m_installDefLang);
                        else
                            m_installDefLang = string.Empty;
                    }
                }
                else
                {
                    radLangs.Visible = false;
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Collect langs");
                this.DialogResult = DialogResult.Abort;
            }

            try
            {
                LoadSavedSettings(Path.Combine(m_versionConfigFolder, SetupContentFile));
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex, "Load last config settings");
                this.DialogResult = DialogResult.Abort;
            }


            this.radAlbumTypes.Checked = true;
        }

        private bool ParseLine(string line, ref string name, ref string  value)
        {
            bool ret = false;
            if ((ret = !string.IsNullOrEmpty(line)))
            {
                int pos = -1;
                if ((ret = (pos = line.IndexOf("=")) >= 0))
                {
                    name  = line.Substring(0, pos).Trim();
                    value = line.Substring(pos + 1, line.Length - pos - 1).Trim();
                    ret   = (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value));
                }
            }
            return ret;
        }

        private void CollectContent()
        {
            m_selAlbContPhisAlbums.Clear();
            m_selAlbContEffects.Clear();
            m_selAlbContFrames.Clear();
            m_selAlbContFrames.Add(FrameData.BORDER_FRAME_NAME);
            m_selAlbContMasks.Clear();
            m_selAlbContBackgrounds.Clear();
            m_selAlbContCliparts.Clear();

            for (int i=0; i<m_selSampleAlbums.Count; ++i)
            {
                CollectAlbumContent(m_selSampleAlbums[i], 
                                     m_selAlbContPhisAlbums, 
                                     m_selAlbContFrames, 
                                     m_selAlbContEffects,
                                     m_selAlbContMasks,
                                     m_selAlbContBackgrounds,
                                     m_selAlbContCliparts);
            }

            for (int i=0; i<m_selPhisAlbums.Count; ++i)
            {
                CollectPhysicalAlbumContent(m_selPhisAlbums[i],
                                             m_selAlbContFrames, 
                                             m_selAlbContEffects,
                                             m_selAlbContMasks,
                                             m_selAlbContBackgrounds,
                                             m_selAlbContCliparts);
            }

        }

        private void ClearAll()
        {
            m_selPhisAlbums.Clear();
            m_selSampleAlbums.Clear();
            m_selEffects.Clear();
            m_selFrames.Clear();
            m_selMasks.Clear();
            m_selBackgrounds.Clear();
            m_selCliparts.Clear();
            m_selAlbContPhisAlbums.Clear();
            m_selAlbContEffects.Clear();
            m_selAlbContFrames.Clear();
            m_selAlbContFrames.Add(FrameData.BORDER_FRAME_NAME);
            m_selAlbContMasks.Clear();
            m_selAlbContBackgrounds.Clear();
            m_selAlbContCliparts.Clear();
            m_selLangs.Clear();
            if (!string.IsNullOrEmpty(m_installDefLang))
                m_selLangs.Add(m_installDefLang);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                if (this.DialogResult == DialogResult.OK)
                {
                    if (!(e.Cancel = !CollectSetupContent()))
                    {
                        SaveSettings(Path.Combine(m_versionConfigFolder, SetupContentFile));
                    }
                }
            }
        }

        private void GetDirectorySize(ref long size, string path, bool recursive)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    FileSystemInfo[] fileSystemInfos = (new DirectoryInfo(path)).GetFileSystemInfos();
                    for (int i=0; i<fileSystemInfos.Length; ++i)
                    {
                        if (fileSystemInfos[i] is FileInfo)
                        {
                            size += (fileSystemInfos[i] as FileInfo).Length;
                        }
                        else if (fileSystemInfos[i] is DirectoryInfo)
                        {
                            if (recursive)
                            {
                                GetDirectorySize(ref size,  fileSystemInfos[i].FullName, recursive);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
            }
        }

        private long GetSetupContentSize(ArrayList phisAlbums,
                                          ArrayList sampleAlbums,
                                          ArrayList templateset,
                                          ArrayList frames,
                                          ArrayList effects,
                                          ArrayList masks,
                                          ArrayList backgrounds,
                                          ArrayList cliparts,
                                          ArrayList langs)
        {
            long size = 0;

            try
            {
                if (phisAlbums != null)
                {
                    for (int i=0; i<phisAlbums.Count; ++i)
                        GetDirectorySize(ref size, Path.Combine(m_commonData.AlbumFolder, (string)phisAlbums[i]), true);
                }

                if (sampleAlbums != null)
                {
                    for (int i=0; i<sampleAlbums.Count; ++i)
                        GetDirectorySize(ref size, Path.Combine(m_commonData.AlbumBaseFolder, (string)sampleAlbums[i]), true);
                }

                if (templateset != null)
                {
                    for (int i=0; i<templateset.Count; ++i)
                        GetDirectorySize(ref size, Path.Combine(m_commonData.TemplateSetFolder, (string)templateset[i]), true);
                }

                if (frames != null)
                {
                    for (int i=0; i<frames.Count; ++i)
                        GetDirectorySize(ref size, Path.Combine(m_commonData.FrameFolder, (string)frames[i]), true);
                }

                if (effects != null)
                {
                    for (int i=0; i<effects.Count; ++i)
                    {
                        size += (new FileInfo(Path.Combine(m_commonData.EffectFolder, Path.ChangeExtension((string)effects[i], ".jpg")))).Length;
                        size += (new FileInfo(Path.Combine(m_commonData.EffectFolder, Path.ChangeExtension((string)effects[i], ".prs")))).Length;
                    }
                }

                if (masks != null)
                {
                    for (int i=0; i<masks.Count; ++i)
                        size += (new FileInfo(Path.Combine(m_commonData.MaskFolder, (string)masks[i]))).Length;
                }

                if (backgrounds != null)
                {
                    string fullName = string.Empty;
                    for (int i=0; i<backgrounds.Count; ++i)
                    {
                        if (FindFirstBackgoundFile(m_commonData.BackgroundFolder, Path.GetFileName((string)backgrounds[i]), ref fullName))
                        {
                            size += (new FileInfo(fullName)).Length;
                        }
                    }
                }

                if (cliparts != null)
                {
                    string fullName = string.Empty;
                    for (int i=0; i<cliparts.Count; ++i)
                    {
                         if (FindFirstFile(m_commonData.ClipartFolder, Path.GetFileName((string)cliparts[i]), ref fullName))
                         {
                             size += (new FileInfo(fullName)).Length;
                         }
                    }
                }

                if (langs != null)
                {
                    for (int i=0; i<langs.Count; ++i)
                    {
                        GetDirectorySize(
                            ref size, 
                            Path.Combine(Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "Lang"), (string)langs[i]), 
                            true);
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
                this.DialogResult = DialogResult.Abort;
            }

            return size;
        }

        private void CollectAlbumContent(string albumName,
                                            List<string> albums, 
                                            List<string> frames, 
                                            List<string> effects,
                                            List<string> masks,
                                            List<string> backgrounds,
                                            List<string> cliparts)
        {
            if (!string.IsNullOrEmpty(albumName))
            {
                if (m_sampleAlbumsList.ContainsKey(albumName))
                {
                    CollectAlbumContent(m_sampleAlbumsList[albumName], 
                                        albums, 
                                        frames, 
                                        effects,
                                        masks,
                                        backgrounds,
                                        cliparts);
                }
            }
        }

        private void CollectAlbumContent(AlbumOrderData albumOrderData, 
                                            List<string> albums, 
                                            List<string> frames, 
                                            List<string> effects,
                                            List<string> masks,
                                            List<string> backgrounds,
                                            List<string> cliparts)
        {
            if (!Contains(albums, albumOrderData.PhysicalAlbumName))
            {
                albums.Add(albumOrderData.PhysicalAlbumName);
                CollectPhysicalAlbumContent(albumOrderData.PhysicalAlbumName,
                                             frames, 
                                             effects,
                                             masks,
                                             backgrounds,
                                             cliparts);
            }

            string pckFile;
            TemplateFileSingle tmplFileSingle;
            foreach (AlbumOrderData.AlbumPage page in albumOrderData.Pages)
            {
                if (!m_albumsPages.ContainsKey(page))
                {
                    pckFile        = m_commonData.AlbumBaseFolder + Path.DirectorySeparatorChar + albumOrderData.OrderData.Number + Path.DirectorySeparatorChar + page.Name + Path.DirectorySeparatorChar + page.Name + ".pck";
                    tmplFileSingle = new TemplateFileSingle();
                    tmplFileSingle.ReadTemplateTextOnly(pckFile);
                    m_albumsPages.Add(page, tmplFileSingle);
                }
                CollectTemplateContent(m_albumsPages[page], m_commonData, frames, effects, masks, backgrounds, cliparts);
            }
        }

        private void CollectPhysicalAlbumContent(string physicalAlbum,
                                                    List<string> frames, 
                                                    List<string> effects,
                                                    List<string> masks,
                                                    List<string> backgrounds,
                                                    List<string> cliparts)
        {
            if (!string.IsNullOrEmpty(physicalAlbum))
            {
                if (m_albumTypesList.ContainsKey(physicalAlbum))
                {
                    if (!string.IsNullOrEmpty(m_albumTypesList[physicalAlbum].AlbumTypeData.BackgroundFolder))
                    {
                        string backgroundFolder = Path.Combine(m_commonData.BackgroundFolder, m_albumTypesList[physicalAlbum].AlbumTypeData.BackgroundFolder);
                        if (Directory.Exists(backgroundFolder))
                        {
                            string[] files = Directory.GetFiles(backgroundFolder);
                            for (int i=0; i<files.Length; ++i)
                            {
                                if (IsImageFile(files[i]))
                                {
                                    if (!Contains(backgrounds, files[i]))
                                    {
                                        backgrounds.Add(files[i]);
                                    }
                                }
                            }
                        }
                    }
                }

                if (m_templateSetsList.ContainsKey(physicalAlbum))
                {
                    CollectPhysicalAlbumContent(m_templateSetsList[physicalAlbum], frames, effects, masks, backgrounds, cliparts); 
                }
            }
        }

        private void CollectPhysicalAlbumContent(FileTemplateSet fileTemplateSet, 
                                                    List<string> frames, 
                                                    List<string> effects,
                                                    List<string> masks,
                                                    List<string> backgrounds,
                                                    List<string> cliparts)
        {
            string pckFile;
            TemplateFileSingle tmplFileSingle;
            foreach (TemplateSetData.Page page in fileTemplateSet.TemplateSet.Pages)
            {
                if (!m_templateSetsPages.ContainsKey(page))
                {
                    pckFile        = m_commonData.TemplateSetFolder + Path.DirectorySeparatorChar + fileTemplateSet.TemplateSet.Name + Path.DirectorySeparatorChar + page.Name + Path.DirectorySeparatorChar + page.Name + ".pck";
                    tmplFileSingle = new TemplateFileSingle();
                    tmplFileSingle.ReadTemplateTextOnly(pckFile);
                    m_templateSetsPages.Add(page, tmplFileSingle);
                }
                CollectTemplateContent(m_templateSetsPages[page], m_commonData, frames, effects, masks, backgrounds, cliparts);
            }
        }

        private static void CollectTemplateContent(TemplateFileSingle templateFileSingle,
                                                    CommonConfigData commonData,
                                                    List<string> frames, 
                                                    List<string> effects,
                                                    List<string> masks,
                                                    List<string> backgrounds,
                                                    List<string> cliparts)
        {
            if (templateFileSingle != null)
            {
                if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture)
                {
                    if (!string.IsNullOrEmpty(templateFileSingle.BgElement.BgPicture))
                    {
                        string fullName = string.Empty;
                        if (FindFirstBackgoundFile(commonData.BackgroundFolder, templateFileSingle.BgElement.BgPicture, ref fullName))
                        {
                            if (!backgrounds.Contains(fullName))
                            {
                                backgrounds.Add(fullName);
                            }
                        }
                    }
                }
                else if (templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    foreach (BgFileElement.MultipleBgItem item in templateFileSingle.BgElement.GetBgItems())
                    {
                        CollectElementContent(item.Template, commonData, frames, effects, masks, backgrounds, null);
                    }
                }

                foreach (TmplFileElement item in templateFileSingle.Elements)
                {
                    if (item == null)
                        continue;
                    CollectElementContent(item, commonData, frames, effects, masks, null, cliparts);
                }
            }
        }

        private static void CollectElementContent(TmplFileElement element, 
                                                   CommonConfigData commonData,
                                                   List<string> frames, 
                                                   List<string> effects,
                                                   List<string> masks,
                                                   List<string> backgrounds,
                                                   List<string> cliparts)
        {
            if (element != null)
            {
                if (element is PicInstance)
                {
                    PicInstance pic = element as PicInstance;
                    if (frames != null)
                    {
                        if (!string.IsNullOrEmpty(pic.FrameName))
                        {
                            if (!frames.Contains(pic.FrameName))
                            {
                                frames.Add(pic.FrameName);
                            }
                        }
                    }

                    if (effects != null)
                    {
                        if (!string.IsNullOrEmpty(pic.Effect))
                        {
                            if (!effects.Contains(pic.Effect))
                            {
                                effects.Add(pic.Effect);
                            }
                        }
                    }

                    if (masks != null)
                    {
                        if (!string.IsNullOrEmpty(pic.Mask))
                        {
                            string fullName = string.Empty;
                            if (FindFirstFile(commonData.MaskFolder, pic.Mask, ref fullName))
                            {
                                fullName = Path.GetFileName(fullName);
                                if (!masks.Contains(fullName))
                                {
                                    masks.Add(fullName);
                                    }
                                }
                            }
                        }
                    
                    if (backgrounds != null)
                    {
                        if (!string.IsNullOrEmpty(pic.FileName))
                        {
                            string fullName = string.Empty;
                            if (FindFirstBackgoundFile(commonData.BackgroundFolder, pic.FileName, ref fullName))
                            {
                                if (!backgrounds.Contains(fullName))
                                {
                                    backgrounds.Add(fullName);
                                    }
                                }
                            }
                        }
                }
                else if (element is BmpInstance || element is StampInstance)
                {
                    if (cliparts != null)
                    {
                        // Collect Cliparts
                        BmpInstance bmp = element as BmpInstance;
                        if (!string.IsNullOrEmpty(bmp.Path))
                        {
                            string fullName = string.Empty; 
                            if (FindFirstFile(commonData.ClipartFolder, bmp.Path, ref fullName))
                            {
                                if (!cliparts.Contains(fullName))
                                {
                                    cliparts.Add(fullName);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CollectSetupContent(ArrayList phisAlbums,
                                                  ArrayList sampleAlbums,
                                                  ArrayList templateset,
                                                  ArrayList frames,
                                                  ArrayList effects,
                                                  ArrayList masks,
                                                  ArrayList backgrounds,
                                                  ArrayList cliparts,
                                                  ArrayList langs)
        {
            int i;
            if (phisAlbums != null)
            {
                for (i=0; i<m_selAlbContPhisAlbums.Count; ++i)
                {
                    if (!Contains(phisAlbums, m_selAlbContPhisAlbums[i]))
                    {
                        phisAlbums.Add(m_selAlbContPhisAlbums[i]);
                    }
                }

                for (i=0; i<m_selPhisAlbums.Count; ++i)
                {
                    if (!Contains(phisAlbums, m_selPhisAlbums[i]))
                    {
                        phisAlbums.Add(m_selPhisAlbums[i]);
                    }
                }
            }

            if (templateset != null)
            {
                for (i=0; i<m_selAlbContPhisAlbums.Count; ++i)
                {
                    if (m_albumTypesList.ContainsKey(m_selAlbContPhisAlbums[i]) && !Contains(templateset, m_albumTypesList[m_selAlbContPhisAlbums[i]].AlbumTypeData.TemplateSetName))
                    {
                        templateset.Add(m_albumTypesList[m_selAlbContPhisAlbums[i]].AlbumTypeData.TemplateSetName);
                    }
                }

                for (i=0; i<m_selPhisAlbums.Count; ++i)
                {
                    if (!Contains(templateset, m_albumTypesList[m_selPhisAlbums[i]].AlbumTypeData.TemplateSetName))
                    {
                        templateset.Add(m_albumTypesList[m_selPhisAlbums[i]].AlbumTypeData.TemplateSetName);
                    }
                }
            }

            if (sampleAlbums != null)
            {
                for (i=0; i<m_selSampleAlbums.Count; ++i)
                {
                    if (!Contains(sampleAlbums, m_selSampleAlbums[i]))
                    {
                        sampleAlbums.Add(m_selSampleAlbums[i]);
                    }
                }
            }

            if (frames != null)
            {
                for (i=0; i<m_selAlbContFrames.Count; ++i)
                {
                    if (!Contains(frames, m_selAlbContFrames[i]))
                    {
                        frames.Add(m_selAlbContFrames[i]);
                    }
                }

                for (i=0; i<m_selFrames.Count; ++i)
                {
                    if (!Contains(frames, m_selFrames[i]))
                    {
                        frames.Add(m_selFrames[i]);
                    }
                }
            }

            if (effects != null)
            {
                for (i=0; i<m_selAlbContEffects.Count; ++i)
                {
                    if (!Contains(effects, m_selAlbContEffects[i]))
                    {
                        effects.Add(m_selAlbContEffects[i]);
                    }
                }

                for (i=0; i<m_selEffects.Count; ++i)
                {
                    if (!Contains(effects, m_selEffects[i]))
                    {
                        effects.Add(m_selEffects[i]);
                    }
                }
            }

            if (masks != null)
            {
                for (i=0; i<m_selAlbContMasks.Count; ++i)
                {
                    if (!Contains(masks, m_selAlbContMasks[i]))
                    {
                        masks.Add(m_selAlbContMasks[i]);
                    }
                }

                for (i=0; i<m_selMasks.Count; ++i)
                {
                    if (!Contains(masks, m_selMasks[i]))
                    {
                        masks.Add(m_selMasks[i]);
                    }
                }
            }

            if (backgrounds != null)
            {
                for (i=0; i<m_selAlbContBackgrounds.Count; ++i)
                {
                    if (!Contains(backgrounds, m_selAlbContBackgrounds[i]))
                    {
                        backgrounds.Add(m_selAlbContBackgrounds[i]);
                    }
                }

                for (i=0; i<m_selBackgrounds.Count; ++i)
                {
                    if (!Contains(backgrounds, m_selBackgrounds[i]))
                    {
                        backgrounds.Add(m_selBackgrounds[i]);
                    }
                }
            }

            if (cliparts != null)
            {
                for (i=0; i<m_selAlbContCliparts.Count; ++i)
                {
                    if (!Contains(cliparts, m_selAlbContCliparts[i]))
                    {
                        cliparts.Add(m_selAlbContCliparts[i]);
                    }
                }

                for (i=0; i<m_selCliparts.Count; ++i)
                {
                    if (!Contains(cliparts, m_selCliparts[i]))
                    {
                        cliparts.Add(m_selCliparts[i]);
                    }
                }
            }

            if (langs != null)
            {
                for (i=0; i<m_selLangs.Count; ++i)
                {
                    if (!Contains(langs, m_selLangs[i]))
                    {
                        langs.Add(m_selLangs[i]);
                    }
                }
            }
        }

        private bool CollectSetupContent()
        {
            m_albumTypes.Clear();
            m_sampleAlbums.Clear();
            m_templatesets.Clear();
            m_effects.Clear();
            m_frames.Clear();
            m_masks.Clear();
            m_backgrounds.Clear();
            m_cliparts.Clear();
            m_langs.Clear();
            CollectSetupContent(m_albumTypes, 
                                m_sampleAlbums,
                                m_templatesets,
                                m_frames,
                                m_effects,
                                m_masks,
                                m_backgrounds,
                                m_cliparts,
                                m_langs);
            if (m_dialogType == DialogType.Setup || m_dialogType == DialogType.ContentFullUpdate)
            {
                if (m_albumTypes.Count == 0)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13016), ApplicationTexts.Global.Text(2));//Select album(s).
                    return false;
                }
            }
            if (m_dialogType == DialogType.Setup)
            {
                if (m_langs.Count == 0)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(13016), ApplicationTexts.Global.Text(2));
                    return false;
                }
            }

            long size = GetSetupContentSize(m_albumTypes, 
                                            m_sampleAlbums,
                                            m_templatesets,
                                            m_frames,
                                            m_effects,
                                            m_masks,
                                            m_backgrounds,
                                            m_cliparts,
                                            m_langs);

            GetDirectorySize(ref size, m_commonData.AlbumMakerSkeletonFolder, false);
            GetDirectorySize(ref size, Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "MPR500 Pro 5"), true);
            if (m_dialogType == DialogType.Setup)
            {
                try
                {
                    FileInfo fi = null;
                    if ((fi = new FileInfo(AlbumMakerSetupCreator.DotNetFramework2Folder)).Exists)
                    {
                        size += fi.Length;
                    }
                }
                catch
                {
                }
            }

            try
            {
                if (size > (new DriveInfo(Path.GetPathRoot(CrossPlatform.OsUtils.GetTempPath())).AvailableFreeSpace / 2))
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(53602) + "\n" + GeneralUtilities.SizeToSizeStr(size) + " " + ApplicationTexts.Global.Text(53604));
                    return false;
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
                this.DialogResult = DialogResult.Abort;
                return false;
            }

            m_sampleAlbums = GetSampleAlbumsWithFullPath(m_sampleAlbums);

            return true;
        }

        private ArrayList GetSampleAlbumsWithFullPath(ArrayList sampleAlbums)
        {
            ArrayList ret = new ArrayList();
            for (int i=0; i<sampleAlbums.Count; ++i)
            {
                string albumName = (string)sampleAlbums[i];
                albumName = m_commonData.AlbumBaseFolder + CrossPlatform.OsUtils.DirSepStr + albumName; 
                ret.Add(albumName);
            }
            
            return ret;
        }

        private int GetIndex(List<string> stringCollection, string item)
        {
            int ret = -1;

            for (int i=0; i<stringCollection.Count; ++i)
            {
                if (string.Compare(stringCollection[i], item, true, CultureInfo.InvariantCulture) == 0)
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }

        private bool Contains(List<string> stringCollection, string item)
        {
            if (string.IsNullOrEmpty(item) || GetIndex(stringCollection, item) < 0)
                return false;
            return true;
        }

        private bool Contains(ArrayList stringCollection, string item)
        {
            bool ret = false;
            for (int i=0; i<stringCollection.Count; ++i)
            {
                if ((ret = (string.Compare((string)stringCollection[i], item, true, CultureInfo.InvariantCulture) == 0)))
                {
                    break;
                }
            }
            return ret;
        }

        #endregion

        #region Handlers

        private void selectAllBtn_Click(object sender, EventArgs e)
        {
            this.SetCheck(true);
        }

        private void unselectAllBtn_Click(object sender, EventArgs e)
        {
            this.SetCheck(false);
        }

        private void SetCheck(TreeNode treeNode, bool check)
        {
            treeNode.Checked = check;
            foreach (TreeNode childNode in treeNode.Nodes)
            {
                this.SetCheck(childNode, check);
            }
        }

        private void SetCheck(bool check)
        {
            m_applayToChild  = false;
            m_applayToParent = false;
            foreach (TreeNode treeNode in this.trvContent.Nodes)
            {
                SetCheck(treeNode, check);
            }
        }

        private void clearAllBtn_Click(object sender, EventArgs e)
        {
            ClearAll();
            SetCheck(false);
        }

        private bool BeforeSimpleTreeNodeCheck(TreeNode treeNode, List<string> selAlbCont, List<string> selCont)
        {
            bool ret = false;

            if (treeNode.Tag != null)
            {
                if (treeNode.Tag is string)
                {
                    ret = Contains(selAlbCont, (string)treeNode.Tag);
                }
            }

            return ret;
        }

        private void AfterSimpleTreeNodeCheck(TreeNode treeNode, List<string> selAlbCont, List<string> selCont)
        {
            if (treeNode.Tag != null)
            {
                if (treeNode.Tag is string)
                {
                    string fileName = (string)treeNode.Tag;
                    if (Contains(selAlbCont, fileName))
                    {
                        treeNode.ForeColor = SystemColors.GrayText;
                    }
                    else
                    {
                        if (treeNode.Checked) //Add to list
                        {
                            if (GetIndex(selCont, fileName) < 0)
                                selCont.Add(fileName);
                        }
                        else //Remove from list
                        {
                            int pos;
                            if ((pos = GetIndex(selCont, fileName)) >= 0)
                                selCont.RemoveAt(pos);
                        }
                        treeNode.ForeColor = GetIndex(selCont, fileName) < 0 ? SystemColors.WindowText : Color.DarkGreen;
                    }
                }
            }
        }

        private void SetParentTreeNodeStateByChild(TreeNode parentNode, List<string> selAlbCont)
        {
            bool foreignClear = true;
            string fileName;
            TreeNode childNode;
            
            if (selAlbCont != null)
            {
                foreach (TreeNode child in parentNode.Nodes)
                {
                    childNode = child;
                    if (childNode.Tag is string)
                    {
                        fileName = childNode.Tag as string;
                        if (File.Exists(fileName))
                        {
                            if (!(foreignClear = Contains(selAlbCont, fileName)))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (foreignClear)
            {
                parentNode.ForeColor = SystemColors.GrayText;
                if (!parentNode.Checked)
                    parentNode.Checked = true;
            }
            else
            {
                bool clientChecked   = true;
                bool clientUnchecked = true;
                foreach (TreeNode child in parentNode.Nodes)
                {
                    childNode = child;
                    if (childNode.Tag is string)
                    {
                        fileName = childNode.Tag as string;
                        if (File.Exists(fileName))
                        {
                            if (!Contains(selAlbCont, fileName))
                            {
                                if (childNode.Checked)
                                {
                                    if (clientUnchecked)
                                        clientUnchecked = false;
                                }
                                else
                                {
                                    if (clientChecked)
                                        clientChecked = false;
                                }
                            }
                        }
                    }
                }

                parentNode.ForeColor = clientChecked ? Color.DarkGreen : SystemColors.WindowText;
                if (parentNode.Checked != !clientUnchecked)
                    parentNode.Checked = !clientUnchecked;
            }
        }

        private void AfterTreeNodeCheck(TreeNode treeNode, List<string> selAlbCont, List<string> selCont)
        {
            if (treeNode.Tag != null)
            {
                if (treeNode.Tag is string)
                {
                    string fileName = (string)treeNode.Tag;
                    if (Directory.Exists(fileName))
                    {
                        bool foreignClear = true;
                        TreeNode childNode;
                        foreach (TreeNode child in treeNode.Nodes)
                        {
                            childNode = child;
                            if (treeNode.Tag is string)
                            {
                                if (File.Exists(childNode.Tag as string))
                                {
                                    if (!(foreignClear = Contains(selAlbCont, childNode.Tag as string)))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        if (foreignClear)
                        {
                            treeNode.ForeColor = SystemColors.GrayText;
                            if (!treeNode.Checked)
                                treeNode.Checked = true;
                        }
                        else
                        {
                            if (m_applayToChild)
                            {
                                m_applayToParent = false;
                                foreach (TreeNode child in treeNode.Nodes)
                                {
                                    childNode = child;
                                    if (childNode.Tag is string)
                                    {
                                        if (File.Exists(childNode.Tag as string))
                                        {
                                            if (childNode.Checked != treeNode.Checked)
                                            {
                                                childNode.Checked = treeNode.Checked;
                                            }
                                        }
                                    }
                                }
                                SetParentTreeNodeStateByChild(treeNode, selAlbCont);
                            }
                        }
                        m_applayToParent = true;
                    }
                    else if (File.Exists(fileName))
                    {
                        AfterSimpleTreeNodeCheck(treeNode, selAlbCont, selCont);
                        if (m_applayToParent)
                        {
                            if (treeNode.Parent != null)
                            {
                                m_applayToChild = false;
                                SetParentTreeNodeStateByChild(treeNode.Parent, selAlbCont);
                            }
                        }
                        m_applayToChild  = true;
                    }
                }
            }
        }

        #endregion

        #region Handlers

        private void radAlbumTypes_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radAlbumTypes == sender)
            {
                if (this.radAlbumTypes.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    TreeNode treeNode = null;
                    Dictionary<string, TemplateFileAlbumType>.Enumerator enumerator = m_albumTypesList.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        treeNode     = new TreeNode(enumerator.Current.Key);
                        treeNode.Tag = enumerator.Current.Value;
                        if (!(treeNode.Checked = Contains(m_selAlbContPhisAlbums, enumerator.Current.Key)))
                        {
                            treeNode.Checked = Contains(m_selPhisAlbums, enumerator.Current.Key);
                        }

                        if ((((TemplateFileAlbumType)treeNode.Tag).AlbumTypeData.Features & AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser) != 0)
                        {
                            treeNode.ForeColor = SystemColors.GrayText;
                        }
                        else
                        {
                            if (Contains(m_selAlbContPhisAlbums, ((TemplateFileAlbumType)treeNode.Tag).AlbumTypeData.Name))
                            {
                                treeNode.ForeColor = SystemColors.GrayText;
                            }
                            else
                            {
                                treeNode.ForeColor = treeNode.Checked ? Color.DarkGreen : SystemColors.WindowText;
                            }
                        }
                        this.trvContent.Nodes.Add(treeNode);
                    }
                    ShowPreview();
                }
            }
        }

        private void radSampleAlbums_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radSampleAlbums == sender)
            {
                if (this.radSampleAlbums.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    TreeNode treeNode = null;
                    Dictionary<string, AlbumOrderData>.Enumerator enumerator = m_sampleAlbumsList.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        string item = string.Empty;
                        if (string.IsNullOrEmpty(enumerator.Current.Value.OrderData.Description))
                            item = enumerator.Current.Key;
                        else
                            item = string.Format("{0}, {1}", enumerator.Current.Key, enumerator.Current.Value.OrderData.Description);
                        (treeNode = this.trvContent.Nodes.Add(item)).Tag = enumerator.Current.Value;
                        treeNode.Checked = Contains(m_selSampleAlbums, enumerator.Current.Key);
                    }
                    ShowPreview();
                }
            }
        }

        private void radEffects_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radEffects == sender)
            {
                if (this.radEffects.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    TreeNode treeNode = null;
                    for (int i=0; i<m_effectsList.Count; ++i)
                    {
                        treeNode     = new TreeNode(m_effectsList[i]);
                        treeNode.Tag = m_effectsList[i];
                        if (Contains(m_selAlbContEffects, m_effectsList[i]))
                            treeNode.Checked = true;
                        else
                            treeNode.Checked = Contains(m_selEffects, m_effectsList[i]);
                        AfterSimpleTreeNodeCheck(treeNode, m_selAlbContEffects, m_selEffects);
                        this.trvContent.Nodes.Add(treeNode);
                    }
                    ShowPreview();
                }
            }
        }

        private void radMasks_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radMasks == sender)
            {
                if (this.radMasks.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    TreeNode treeNode = null;
                    for (int i=0; i<m_masksList.Count; ++i)
                    {
                        FileInfo fi = new FileInfo(Path.Combine(m_commonData.MaskFolder, m_masksList[i]));
                        treeNode     = new TreeNode(string.Format("{0}  ({1:0.00} K)", fi.Name, fi.Length / 1024.0));
                        treeNode.Tag = m_masksList[i];
                        if (Contains(m_selAlbContMasks, m_masksList[i]))
                            treeNode.Checked = true;
                        else
                            treeNode.Checked = Contains(m_selMasks, m_masksList[i]);
                        AfterSimpleTreeNodeCheck(treeNode, m_selAlbContMasks, m_selMasks);
                        this.trvContent.Nodes.Add(treeNode);
                    }
                    ShowPreview();
                }
            }
        }

        private void radFrames_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radFrames == sender)
            {
                if (this.radFrames.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    TreeNode treeNode = null;
                    for (int i=0; i<m_framesList.Count; ++i)
                    {
                        treeNode     = new TreeNode(m_framesList[i]);
                        treeNode.Tag = m_framesList[i];
                        if (Contains(m_selAlbContFrames, m_framesList[i]))
                            treeNode.Checked = true;
                        else
                            treeNode.Checked = Contains(m_selFrames, m_framesList[i]);
                        AfterSimpleTreeNodeCheck(treeNode, m_selAlbContFrames, m_selFrames);
                        this.trvContent.Nodes.Add(treeNode);
                    }
                    ShowPreview();
                }
            }
        }

        private void radBackgrounds_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radBackgrounds == sender)
            {
                if (this.radBackgrounds.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    m_applayToParent = true;
                    m_applayToChild  = false;
                    try
                    {
                        if (!string.IsNullOrEmpty(m_commonData.BackgroundFolder) && Directory.Exists(m_commonData.BackgroundFolder))
                        {
                            String[] folders = Directory.GetDirectories(m_commonData.BackgroundFolder);

                            TreeNode treeNode = new TreeNode(Path.GetFileName(m_commonData.BackgroundFolder));
                            TreeNode imageNode;

                            for (int i=0; i<folders.Length; ++i)
                            {
                                if (string.Compare(Path.GetFileName(folders[i]), CommonConfigData.BG_LOWRES_FOLDER, true, CultureInfo.InvariantCulture) != 0)
                                {
                                    AddImages((imageNode = treeNode.Nodes.Add(Path.GetFileName(folders[i]))), 
                                                 folders[i], m_selAlbContBackgrounds, m_selBackgrounds);
                                    SetParentTreeNodeStateByChild(imageNode, m_selAlbContBackgrounds);
                                }
                            }

                            AddImages(treeNode, m_commonData.BackgroundFolder, m_selAlbContBackgrounds, m_selBackgrounds);
                            SetParentTreeNodeStateByChild(treeNode, m_selAlbContBackgrounds);
                            treeNode.Expand();
                            this.trvContent.Nodes.Add(treeNode);
                            if (treeNode.Parent != null)
                            {
                                m_applayToChild = false;
                                SetParentTreeNodeStateByChild(treeNode.Parent, null);
                                m_applayToChild = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.trvContent.Nodes.Clear();
                        ConfigUtil.OnException(ex);
                        this.DialogResult = DialogResult.Abort;
                    }

                    m_applayToChild  = true;
                    ShowPreview();
                }
            }
        }

        private void radCliparts_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radCliparts == sender)
            {
                if (this.radCliparts.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    m_applayToParent = false;
                    m_applayToChild  = false;
                    try
                    {
                        if (!string.IsNullOrEmpty(m_commonData.ClipartFolder) && Directory.Exists(m_commonData.ClipartFolder))
                        {
                            String[] folders = Directory.GetDirectories(m_commonData.ClipartFolder);
                            TreeNode treeNode = new TreeNode(Path.GetFileName(m_commonData.ClipartFolder));
                            TreeNode imageNode;

                            for (int i=0; i<folders.Length; ++i)
                            {
                                AddImages((imageNode = treeNode.Nodes.Add(Path.GetFileName(folders[i]))), 
                                                    folders[i],
                                                    m_selAlbContCliparts, 
                                                    m_selCliparts);
                                SetParentTreeNodeStateByChild(imageNode, m_selAlbContCliparts);
                            }
                            AddImages(treeNode, m_commonData.ClipartFolder, m_selAlbContCliparts, m_selCliparts);
                            SetParentTreeNodeStateByChild(treeNode, m_selAlbContCliparts);
                            treeNode.Expand();
                            this.trvContent.Nodes.Add(treeNode);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.trvContent.Nodes.Clear();
                        ConfigUtil.OnException(ex);
                        this.DialogResult = DialogResult.Abort;
                    }

                    m_applayToChild  = true;
                    ShowPreview();
                }
            }
        }

        private void radLangs_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radLangs == sender)
            {
                if (this.radLangs.Checked)
                {
                    this.trvContent.Nodes.Clear();
                    this.m_applayToParent = true;
                    try
                    {
                        TreeNode treeNode = null;
                        for (int i=0; i<m_langsList.Count; ++i)
                        {
                            treeNode      = new TreeNode(m_langsList[i]);
                            treeNode.Checked = Contains(m_selLangs, treeNode.Text);
                            if (!string.IsNullOrEmpty(m_installDefLang) && string.Compare(treeNode.Text, m_installDefLang, true, CultureInfo.InvariantCulture) == 0)
                                treeNode.ForeColor = SystemColors.GrayText;
                            else
                                treeNode.ForeColor = treeNode.Checked ? Color.DarkGreen : SystemColors.WindowText;
                            this.trvContent.Nodes.Add(treeNode);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.trvContent.Nodes.Clear();
                        ConfigUtil.OnException(ex);
                        this.DialogResult = DialogResult.Abort;
                    }
                }
            }
        }

        private bool IsImageFile(string fileName)
        {
            bool ret = false;
            if ((ret = (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))))
            {
                string ext = Path.GetExtension(fileName);
                ret = (string.Compare(ext, ".jpg", true, CultureInfo.InvariantCulture) == 0 ||
                        string.Compare(ext, ".jpeg", true, CultureInfo.InvariantCulture) == 0 ||
                            string.Compare(ext, ".bmp", true, CultureInfo.InvariantCulture) == 0);
            }
            return ret;
        }

        private void AddImages(TreeNode treeNode, string directory, List<string> selAlbCont, List<string> selCont)
        {
            if (treeNode != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                    {
                        treeNode.Name = Path.GetFileName(directory);
                        treeNode.Tag  = directory;
                        TreeNode item = null;
                        string[] files = Directory.GetFiles(directory);
                        for (int i=0; i<files.Length; ++i)
                        {
                            if (IsImageFile(files[i]))
                            {
                                FileInfo fi = new FileInfo(files[i]);
                                (item = treeNode.Nodes.Add(string.Format("{0}  ({1:0.00} K)", fi.Name, fi.Length / 1024.0))).Tag = files[i]; 
                                if (Contains(selAlbCont, files[i]))
                                    item.Checked = true;
                                else
                                    item.Checked = Contains(selCont, files[i]);
                                AfterSimpleTreeNodeCheck(item, selAlbCont, selCont);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.trvContent.Nodes.Clear();
                    ConfigUtil.OnException(ex);
                    this.DialogResult = DialogResult.Abort;
                }
            }
        }

        private void ShowPreview()
        {
            string fileName = string.Empty;
            if (this.trvContent.SelectedNode != null)
            {
                if (this.trvContent.SelectedNode.Tag is TemplateFileAlbumType)
                {
                    TemplateFileAlbumType templateFileAlbumType = this.trvContent.SelectedNode.Tag as TemplateFileAlbumType;
                    if (templateFileAlbumType.AlbumTypeData.PreviewPictures != null)
                    {
                        foreach (PreviewPictureData previewPictureData in templateFileAlbumType.AlbumTypeData.PreviewPictures)
                        {
                            if (File.Exists(fileName = Path.Combine(Path.Combine(m_commonData.AlbumFolder, templateFileAlbumType.AlbumTypeData.Name), previewPictureData.PictureFileName)))
                                break;
                        }
                    }
                }
                else if (this.trvContent.SelectedNode.Tag is AlbumOrderData)
                {
                    AlbumOrderData albumOrderData = this.trvContent.SelectedNode.Tag as AlbumOrderData;
                    for (int i=0; i<albumOrderData.Pages.Count; ++i)
                    {
                        fileName = m_commonData.AlbumBaseFolder + Path.DirectorySeparatorChar +
                                   albumOrderData.OrderData.Number + Path.DirectorySeparatorChar +
                                   ((AlbumOrderData.AlbumPage)albumOrderData.Pages[i]).Name + Path.DirectorySeparatorChar +
                                   "SampleImage.jpg";
                        if (File.Exists(fileName))
                            break;
                    }
                }
                else if (this.trvContent.SelectedNode.Tag is string)
                {
                    if (this.radEffects.Checked)
                    {
                        fileName = Path.ChangeExtension(Path.Combine(m_commonData.EffectFolder, this.trvContent.SelectedNode.Tag as string), ".jpg");
                    }
                    else if (this.radMasks.Checked)
                    {
                        fileName = Path.Combine(m_commonData.MaskFolder, this.trvContent.SelectedNode.Tag as string);
                    }
                    else if (this.radFrames.Checked)
                    {
                        fileName = Path.Combine(Path.Combine(m_commonData.FrameFolder, this.trvContent.SelectedNode.Tag as string), "SampleImage.jpg");
                    }
                    else if (this.radBackgrounds.Checked)
                    {
                        fileName = this.trvContent.SelectedNode.Tag as string;
                    }
                    else if (this.radCliparts.Checked)
                    {
                        fileName = this.trvContent.SelectedNode.Tag as string;
                    } 
                }
            }

            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                this.previewItemCtl.LoadAsync(fileName);
            }
            else
            {
                this.previewItemCtl.Image = null;
            }
        }

        private void trvContent_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if (this.radAlbumTypes.Checked)
            {
                if (e.Node.Tag is TemplateFileAlbumType)
                {
                    TemplateFileAlbumType albumTypeFile = e.Node.Tag as TemplateFileAlbumType;
                    if (!(e.Cancel = ((albumTypeFile.AlbumTypeData.Features & AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser) != 0)))
                    {
                        e.Cancel = Contains(m_selAlbContPhisAlbums, albumTypeFile.AlbumTypeData.Name);
                    }
                }
            }
            else if (this.radSampleAlbums.Checked)
            {
                return;
            }
            else if (this.radEffects.Checked)
            {
                e.Cancel = BeforeSimpleTreeNodeCheck(e.Node, m_selAlbContEffects, m_selEffects);
            }
            else if (this.radMasks.Checked)
            {
                e.Cancel = BeforeSimpleTreeNodeCheck(e.Node, m_selAlbContMasks, m_selMasks);
            }
            else if (this.radBackgrounds.Checked)
            {
                e.Cancel = BeforeSimpleTreeNodeCheck(e.Node, m_selAlbContBackgrounds, m_selBackgrounds);
            }
            else if (this.radCliparts.Checked)
            {
                e.Cancel = BeforeSimpleTreeNodeCheck(e.Node, m_selAlbContCliparts, m_selCliparts);
            }
            else if (this.radFrames.Checked)
            {
                e.Cancel = BeforeSimpleTreeNodeCheck(e.Node, m_selAlbContFrames, m_selFrames);
            }
            else if (this.radLangs.Checked)
            {
                e.Cancel = !string.IsNullOrEmpty(m_installDefLang) && 
                            string.Compare(m_installDefLang, e.Node.Text, true, CultureInfo.InvariantCulture) == 0;
            }
        }

        private void trvContent_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (this.radAlbumTypes.Checked)
            {
                if (e.Node.Tag is TemplateFileAlbumType)
                {
                    TemplateFileAlbumType albumTypeFile = e.Node.Tag as TemplateFileAlbumType;
                    if (e.Node.Checked)
                    {
                        e.Node.ForeColor = Color.DarkGreen;
                        if (!Contains(m_selPhisAlbums, albumTypeFile.AlbumTypeData.Name))
                        {
                            m_selPhisAlbums.Add(albumTypeFile.AlbumTypeData.Name);
                            CollectContent();
                        }
                    }
                    else
                    {
                        e.Node.ForeColor = SystemColors.WindowText;
                        if (Contains(m_selPhisAlbums, albumTypeFile.AlbumTypeData.Name))
                        {
                            m_selPhisAlbums.Remove(albumTypeFile.AlbumTypeData.Name);
                            CollectContent();
                        }
                    }
                }
            }
            else if (this.radSampleAlbums.Checked)
            {
                if (e.Node.Tag is AlbumOrderData)
                {
                    AlbumOrderData albumOrderData = e.Node.Tag as AlbumOrderData;
                    if (e.Node.Checked)
                    {
                        e.Node.ForeColor = Color.DarkGreen;
                        if (!Contains(m_selSampleAlbums, albumOrderData.OrderData.Number))
                        {
                            m_selSampleAlbums.Add(albumOrderData.OrderData.Number);
                            CollectContent();
                        }
                    }
                    else
                    {
                        e.Node.ForeColor = SystemColors.WindowText;
                        if (Contains(m_selSampleAlbums, albumOrderData.OrderData.Number))
                        {
                            m_selSampleAlbums.Remove(albumOrderData.OrderData.Number);
                            CollectContent();
                        }
                    }
                }
            }
            else if (this.radEffects.Checked)
            {
                AfterSimpleTreeNodeCheck(e.Node, m_selAlbContEffects, m_selEffects);
            }
            else if (this.radMasks.Checked)
            {
                AfterSimpleTreeNodeCheck(e.Node, m_selAlbContMasks, m_selMasks);
            }
            else if (this.radBackgrounds.Checked)
            {
                AfterTreeNodeCheck(e.Node, m_selAlbContBackgrounds, m_selBackgrounds);
            }
            else if (this.radCliparts.Checked)
            {
                AfterTreeNodeCheck(e.Node, m_selAlbContCliparts, m_selCliparts);
            }
            else if (this.radFrames.Checked)
            {
                AfterSimpleTreeNodeCheck(e.Node, m_selAlbContFrames, m_selFrames);
            }
            else if (this.radLangs.Checked)
            {
                if (e.Node.Checked)
                {
                    e.Node.ForeColor = Color.DarkGreen;
                    if (!Contains(m_selLangs, e.Node.Text))
                    {
                        m_selLangs.Add(e.Node.Text);
                    }
                }
                else
                {
                    e.Node.ForeColor = SystemColors.WindowText;
                    if (Contains(m_selLangs, e.Node.Text))
                    {
                        m_selLangs.Remove(e.Node.Text);
                    }
                }
            }
        }

        private void trvContent_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowPreview();
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            LoadSetupConfigDlg loadSetupConfigDlg = new LoadSetupConfigDlg();
            loadSetupConfigDlg.Versions    = new List<CustomerVersionConfig>();
            loadSetupConfigDlg.DisplayLang = this.m_displayLang;
            string[] dirs = Directory.GetDirectories(m_commonData.VersionsFolder);
            for (int i=0; i<dirs.Length; ++i)
            {
                string configFileName = Path.Combine(dirs[i], "Config.dat");
                if (File.Exists(configFileName))
                {
                    CustomerVersionConfig versionConfig = new CustomerVersionConfig();
                    if (versionConfig.Load(configFileName))
                    {
                        loadSetupConfigDlg.Versions.Add(versionConfig);
                    }
                }
            }
            if (loadSetupConfigDlg.ShowDialog() == DialogResult.OK)
            {
                LoadSavedSettings(loadSetupConfigDlg.ConfigFile);

                if (this.radAlbumTypes.Checked)
                {
                    this.radAlbumTypes_CheckedChanged(this.radAlbumTypes, null);
                }
                else if (this.radSampleAlbums.Checked)
                {
                    this.radSampleAlbums_CheckedChanged(this.radSampleAlbums, null);
                }
                else if (this.radEffects.Checked)
                {
                    this.radEffects_CheckedChanged(this.radEffects, null);
                }
                else if (this.radMasks.Checked)
                {
                    this.radMasks_CheckedChanged(this.radMasks, null);
                }
                else if (this.radBackgrounds.Checked)
                {
                    this.radBackgrounds_CheckedChanged(this.radBackgrounds, null);
                }
                else if (this.radCliparts.Checked)
                {
                    this.radCliparts_CheckedChanged(this.radCliparts, null);
                }
                else if (this.radFrames.Checked)
                {
                    this.radFrames_CheckedChanged(this.radFrames, null);
                }
                else if (this.radLangs.Checked)
                {
                    this.radLangs_CheckedChanged(this.radLangs, null);
                }
            }
            loadSetupConfigDlg.Dispose();
        }
    }
}
