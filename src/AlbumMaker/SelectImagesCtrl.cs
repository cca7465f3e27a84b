/*
 * A Windows Forms user control for choosing an album's pictures. A source pane shows the local
 * folder browser, the PhotoShare web folder tree, or the Facebook download folders, and the radio
 * buttons switch between them. The middle list shows that source's pictures and the right list
 * shows the chosen ones. OnAddPictures and OnRemovePictures move items between the two lists and
 * keep m_selectedPictures (source path to unique album file name) in step, and
 * GetAlbumFilesCollection turns that map into the result. In Facebook mode, manager callbacks on
 * other threads mirror the friend and album tree as folders on disk in m_SortedFacebookItems,
 * under a lock, and marshal status updates back with Invoke. CommonData must be set before the
 * control loads, and HandleCustomization must run exactly once before pictures are listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using TelbeLia.Controls.FileBrowser;
using System.Runtime.InteropServices;
using PhotoShareSDK;
using AlbumMaker.Utils;
using FacebookManager;

namespace AlbumMaker
{
    public partial class SelectImagesCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Win32 extended style that mirrors the window layout right to left; CreateParams adds it
        /// only when the application texts are right-to-left.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x00400000;
        /// <summary>
        /// Win32 extended style that stops the mirrored layout from being inherited by child
        /// windows; it is always added together with WS_EX_LAYOUTRTL.
        /// </summary>
        private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Web folder tree used in PhotoShare mode in place of extTreeCtrl. Each node's Tag holds
        /// the List&lt;PhotoShare_Image_V2&gt; of that folder's images, which OnSharedFolderSelect
        /// and OnRemovePictures read.
        /// </summary>
        private System.Windows.Forms.TreeView trvWebFolders;
        /// <summary>
        /// Folder restored from the profile in OnLoad, replaced whenever a browsed folder shows at
        /// least one picture, and written back in OnHandleDestroyed. An empty value means nothing
        /// is written back.
        /// </summary>
        private string m_lastPicturesFolder = string.Empty;
        private TelbeLia.Controls.ImageRadioButtonCtrl radWeb;
        private TelbeLia.Controls.ImageRadioButtonCtrl radLocal;
        /// <summary>
        /// Key is the full source path (a local file or the temp jpg of a downloaded thumbnail);
        /// value is the adjusted, collision-free file name shown in the album list. Keys use the
        /// default case-sensitive comparer.
        /// </summary>
        private Dictionary<string, string> m_selectedPictures = new Dictionary<string, string>();
        /// <summary>
        /// Maps each invalid file state to the path of its placeholder thumbnail. ProcessFileToShow
        /// shows these in place of bad files, and OnAddPictures refuses any item whose path is one
        /// of them.
        /// </summary>
        private Dictionary<PictureFileData.PictureFileState, string> m_invalidFileThumbnails = new Dictionary<PictureFileData.PictureFileState, string>();
        public TelbeLia.Controls.ImagePushButtonCtrl btnAlbumPicZoomOut;
        public TelbeLia.Controls.ImagePushButtonCtrl btnAlbumPicZoomIn;
        public TelbeLia.Controls.ImagePushButtonCtrl btnZoomOut;
        public TelbeLia.Controls.ImagePushButtonCtrl btnZoomIn;
        private TelbeLia.Controls.ImagePushButtonCtrl bntSelAllAlbumPic;
        private TelbeLia.Controls.ImagePushButtonCtrl bntSelAllPic;
        /// <summary>
        /// Key is the temp jpg path a shared thumbnail was saved to; value is the image's metadata.
        /// GetAlbumFilesCollection copies Id, URIs and size from it, and OnAddPictures names files
        /// from its Label.
        /// </summary>
        private Dictionary<string, PhotoShare_Image_V2> m_sharedImages = new Dictionary<string, PhotoShare_Image_V2>();
        /// <summary>
        /// Bare file names (no folders) of background images found recursively in OnLoad;
        /// GetExistingNames includes them so album file names never collide with them.
        /// </summary>
        private List<string> m_backgounds = new List<string>();
        /// <summary>
        /// Bare file names of clipart images, gathered and used the same way as m_backgounds.
        /// </summary>
        private List<string> m_cliparts = new List<string>();
        /// <summary>
        /// Raised after every add or remove pass so the host can react to the new album picture
        /// count.
        /// </summary>
        public event EventHandler ImagesCountChanged;
        public TelbeLia.Controls.TelbeLiaListView mplvAlbumPictures;
        public TelbeLia.Controls.TelbeLiaListView mplvPictures;
        public TelbeLia.Controls.FileBrowser.FolderBrowser extTreeCtrl;
        private TelbeLia.Controls.ImagePushButtonCtrl btnAddPictures;
        private TelbeLia.Controls.ImagePushButtonCtrl btnRemovePictures;
        /// <summary>
        /// OnLoad and all the PhotoShare and Facebook code dereference this without a null check,
        /// so it must be assigned before the control loads.
        /// </summary>
        public CommonData CommonData
        {
            get
            {
                return m_commonData;
            }
            set
            {
                m_commonData = value;
            }
        }
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label4;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label lblDirInfo;
        public System.Windows.Forms.Label lblSelectInfo;
        /// <summary>
        /// Full paths passed in by the host; only their file names are used, through
        /// m_existingNames.
        /// </summary>
        private string[] m_existingFiles;
        /// <summary>
        /// File names derived from ExistingFiles when it is set; null when ExistingFiles is null.
        /// </summary>
        private List<string> m_existingNames;
        /// <summary>
        /// The setter derives the name list immediately, e.g. {"C:\a\x.jpg", "D:\y.png"} gives
        /// {"x.jpg", "y.png"}. Later changes to the array's elements therefore do not reach the
        /// names until the property is set again.
        /// </summary>
        public string[] ExistingFiles
        {
            get
            {
                return m_existingFiles;
            }
            set
            {
                m_existingFiles = value;
                if (m_existingFiles != null)
                {
                    m_existingNames = new System.Collections.Generic.List<string>();
                    for (int i = 0; i < m_existingFiles.Length; i++)
                    {
                        m_existingNames.Add(System.IO.Path.GetFileName(m_existingFiles[i]));
                    }
                }
                else
                {
                    m_existingNames = null;
                }
            }
        }

        /// <summary>
        /// Becomes true after the first successful login, so PhotoShareLognin builds the web tree
        /// only once.
        /// </summary>
        private bool m_photoShareLogin = false;
        private string m_photoShareAccountName = string.Empty;
        /// <summary>
        /// The picture source currently shown; m_localMode holds the active value and each Set…Mode
        /// method compares against it to do work only on a real change.
        /// </summary>
        protected enum Mode
        {
            Local,
            PhotoShare,
            Facebook
        }
        private Mode m_localMode = Mode.Local;

        private delegate void ProgressUpdater(string status, int progress, bool doWaitProgress);

        [DllImport("shell32.dll")]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, System.Text.StringBuilder path);

        /// <summary>
        /// Returns the live dictionary itself, so any change a caller makes alters the control's
        /// own selection state.
        /// </summary>
        public Dictionary<string, string> SelectedPictures
        {
            get
            {
                return m_selectedPictures;
            }
        }

        /// <summary>
        /// When the application texts are right-to-left, outside the designer, the window is
        /// created mirrored and its children are kept from inheriting the mirroring.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams createParams = base.CreateParams;
                if (!this.DesignMode)
                {
                    if ((TelbeLia.Utilities.ApplicationTexts.Global != null) && TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                    {
                        createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                    }
                }
                return createParams;
            }
        }

        /// <summary>
        /// Shared application data assigned through the CommonData property.
        /// </summary>
        private AlbumMaker.Utils.CommonData m_commonData = null;
        /// <summary>
        /// Progress bar shown under the picture list while Facebook data loads; OnLoad moves it to
        /// the list's bottom edge.
        /// </summary>
        private System.Windows.Forms.ProgressBar m_facebookProgress;
        private System.Windows.Forms.Label m_facebookStatus;
        private TelbeLia.Controls.ImageRadioButtonCtrl radFacebook;

        /// <summary>
        /// Drives the progress display while PhotoShare thumbnails download in
        /// OnSharedFolderSelect.
        /// </summary>
        private TelbeLia.Controls.ProgressManager m_progressManager = new TelbeLia.Controls.ProgressManager();
        /// <summary>
        /// Holds the current and maximum values for m_facebookProgress; UpdateProgress writes them
        /// here first and then copies them to the bar on the UI thread.
        /// </summary>
        private FacebookManager.ProgressManagerData m_FacebookProgressManager = new FacebookManager.ProgressManagerData(); 
        /// <summary>
        /// Status text most recently set for the Facebook label; it is kept here so the marshalled
        /// UpdateProgress can apply it.
        /// </summary>
        private string m_CurrentFacebookStatus = "Waiting for connection...";

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the child controls, sets their designer layout and colours, and wires their
        /// events. Every radio button goes to radCheckedChanged. The button labelled "Unselect All"
        /// goes to bntSelAllAlbumPic_Click, which moves all album pictures back. BeginInit and
        /// EndInit bracket the setup of the image controls, and layout is suspended until all
        /// children are added. OnLoad later repositions the web tree and the Facebook status
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectImagesCtrl));
            trvWebFolders = new System.Windows.Forms.TreeView();
            label4 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            lblDirInfo = new System.Windows.Forms.Label();
            lblSelectInfo = new System.Windows.Forms.Label();
            m_facebookProgress = new System.Windows.Forms.ProgressBar();
            m_facebookStatus = new System.Windows.Forms.Label();
            radFacebook = new TelbeLia.Controls.ImageRadioButtonCtrl();
            btnRemovePictures = new TelbeLia.Controls.ImagePushButtonCtrl();
            bntSelAllAlbumPic = new TelbeLia.Controls.ImagePushButtonCtrl();
            radWeb = new TelbeLia.Controls.ImageRadioButtonCtrl();
            radLocal = new TelbeLia.Controls.ImageRadioButtonCtrl();
            label3 = new System.Windows.Forms.Label();
            btnAlbumPicZoomOut = new TelbeLia.Controls.ImagePushButtonCtrl();
            btnAlbumPicZoomIn = new TelbeLia.Controls.ImagePushButtonCtrl();
            label2 = new System.Windows.Forms.Label();
            btnZoomOut = new TelbeLia.Controls.ImagePushButtonCtrl();
            btnZoomIn = new TelbeLia.Controls.ImagePushButtonCtrl();
            bntSelAllPic = new TelbeLia.Controls.ImagePushButtonCtrl();
            mplvAlbumPictures = new TelbeLia.Controls.TelbeLiaListView();
            mplvPictures = new TelbeLia.Controls.TelbeLiaListView();
            extTreeCtrl = new TelbeLia.Controls.FileBrowser.FolderBrowser();
            btnAddPictures = new TelbeLia.Controls.ImagePushButtonCtrl();
            ((System.ComponentModel.ISupportInitialize)(radFacebook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnRemovePictures)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(bntSelAllAlbumPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(radWeb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(radLocal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnAlbumPicZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnAlbumPicZoomIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnZoomIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(bntSelAllPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnAddPictures)).BeginInit();
            this.SuspendLayout();
            // 
            // trvWebFolders
            // 
            trvWebFolders.HideSelection = false;
            trvWebFolders.Location = new System.Drawing.Point(134, 356);
            trvWebFolders.Name = "trvWebFolders";
            trvWebFolders.Size = new System.Drawing.Size(121, 97);
            trvWebFolders.TabIndex = 56;
            trvWebFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(trvWebFolders_AfterSelect);
            // 
            // label4
            // 
            label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            label4.Location = new System.Drawing.Point(774, 5);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(88, 23);
            label4.TabIndex = 46;
            label4.Text = "Selected";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            label1.Location = new System.Drawing.Point(4, 5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(591, 23);
            label1.TabIndex = 45;
            label1.Text = "Select pictures for the album";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDirInfo
            // 
            lblDirInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lblDirInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblDirInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            lblDirInfo.Location = new System.Drawing.Point(437, 472);
            lblDirInfo.Name = "lblDirInfo";
            lblDirInfo.Size = new System.Drawing.Size(187, 23);
            lblDirInfo.TabIndex = 58;
            lblDirInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblSelectInfo
            // 
            lblSelectInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lblSelectInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSelectInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            lblSelectInfo.Location = new System.Drawing.Point(874, 473);
            lblSelectInfo.Name = "lblSelectInfo";
            lblSelectInfo.Size = new System.Drawing.Size(101, 22);
            lblSelectInfo.TabIndex = 59;
            lblSelectInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_facebookProgress
            // 
            m_facebookProgress.Location = new System.Drawing.Point(500, 375);
            m_facebookProgress.Name = "m_facebookProgress";
            m_facebookProgress.Size = new System.Drawing.Size(239, 17);
            m_facebookProgress.TabIndex = 61;
            // 
            // m_facebookStatus
            // 
            m_facebookStatus.AutoSize = true;
            m_facebookStatus.Location = new System.Drawing.Point(262, 379);
            m_facebookStatus.Name = "m_facebookStatus";
            m_facebookStatus.Size = new System.Drawing.Size(70, 13);
            m_facebookStatus.TabIndex = 62;
            m_facebookStatus.Text = "Connecting...";
            // 
            // radFacebook
            // 
            radFacebook.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            radFacebook.BackColor = System.Drawing.Color.WhiteSmoke;
            radFacebook.Checked = false;
            radFacebook.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            radFacebook.ColorInactive = System.Drawing.Color.Gainsboro;
            radFacebook.ColorNormal = System.Drawing.Color.White;
            radFacebook.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            radFacebook.Cursor = System.Windows.Forms.Cursors.Hand;
            radFacebook.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            radFacebook.Group = true;
            radFacebook.Location = new System.Drawing.Point(201, 473);
            radFacebook.Name = "radFacebook";
            radFacebook.Size = new System.Drawing.Size(95, 22);
            radFacebook.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            radFacebook.TabIndex = 60;
            radFacebook.TabStop = false;
            radFacebook.Text = "Facebook";
            radFacebook.CheckedChanged += new System.EventHandler(this.radCheckedChanged);
            // 
            // btnRemovePictures
            // 
            btnRemovePictures.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btnRemovePictures.BackColor = System.Drawing.Color.Transparent;
            btnRemovePictures.ColorActive = System.Drawing.SystemColors.ControlText;
            btnRemovePictures.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnRemovePictures.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnRemovePictures.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnRemovePictures.Cursor = System.Windows.Forms.Cursors.Hand;
            btnRemovePictures.Location = new System.Drawing.Point(746, 247);
            btnRemovePictures.Name = "btnRemovePictures";
            btnRemovePictures.Size = new System.Drawing.Size(20, 20);
            btnRemovePictures.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnRemovePictures.TabIndex = 57;
            btnRemovePictures.TabStop = false;
            btnRemovePictures.Text = "";
            btnRemovePictures.Click += new System.EventHandler(this.btnRemovePictures_Click);
            // 
            // bntSelAllAlbumPic
            // 
            bntSelAllAlbumPic.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            bntSelAllAlbumPic.BackColor = System.Drawing.Color.WhiteSmoke;
            bntSelAllAlbumPic.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            bntSelAllAlbumPic.ColorInactive = System.Drawing.Color.Gainsboro;
            bntSelAllAlbumPic.ColorNormal = System.Drawing.Color.White;
            bntSelAllAlbumPic.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            bntSelAllAlbumPic.Cursor = System.Windows.Forms.Cursors.Hand;
            bntSelAllAlbumPic.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bntSelAllAlbumPic.Location = new System.Drawing.Point(777, 473);
            bntSelAllAlbumPic.Name = "bntSelAllAlbumPic";
            bntSelAllAlbumPic.Size = new System.Drawing.Size(95, 22);
            bntSelAllAlbumPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            bntSelAllAlbumPic.TabIndex = 44;
            bntSelAllAlbumPic.TabStop = false;
            bntSelAllAlbumPic.Text = "Unselect All";
            bntSelAllAlbumPic.Click += new System.EventHandler(this.bntSelAllAlbumPic_Click);
            // 
            // radWeb
            // 
            radWeb.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            radWeb.BackColor = System.Drawing.Color.WhiteSmoke;
            radWeb.Checked = false;
            radWeb.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            radWeb.ColorInactive = System.Drawing.Color.Gainsboro;
            radWeb.ColorNormal = System.Drawing.Color.White;
            radWeb.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            radWeb.Cursor = System.Windows.Forms.Cursors.Hand;
            radWeb.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            radWeb.Group = true;
            radWeb.Location = new System.Drawing.Point(102, 473);
            radWeb.Name = "radWeb";
            radWeb.Size = new System.Drawing.Size(95, 22);
            radWeb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            radWeb.TabIndex = 55;
            radWeb.TabStop = false;
            radWeb.Text = "Web";
            radWeb.CheckedChanged += new System.EventHandler(this.radCheckedChanged);
            // 
            // radLocal
            // 
            radLocal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            radLocal.BackColor = System.Drawing.Color.WhiteSmoke;
            radLocal.Checked = false;
            radLocal.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            radLocal.ColorInactive = System.Drawing.Color.Gainsboro;
            radLocal.ColorNormal = System.Drawing.Color.White;
            radLocal.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            radLocal.Cursor = System.Windows.Forms.Cursors.Hand;
            radLocal.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            radLocal.Group = true;
            radLocal.Location = new System.Drawing.Point(3, 473);
            radLocal.Name = "radLocal";
            radLocal.Size = new System.Drawing.Size(95, 22);
            radLocal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            radLocal.TabIndex = 54;
            radLocal.TabStop = false;
            radLocal.Text = "Local";
            radLocal.CheckedChanged += new System.EventHandler(this.radCheckedChanged);
            // 
            // label3
            // 
            label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new System.Drawing.Point(862, 6);
            label3.Margin = new System.Windows.Forms.Padding(4);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(61, 22);
            label3.TabIndex = 53;
            label3.Text = "Zoom";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnAlbumPicZoomOut
            // 
            btnAlbumPicZoomOut.BackColor = System.Drawing.Color.Transparent;
            btnAlbumPicZoomOut.ColorActive = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomOut.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnAlbumPicZoomOut.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomOut.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            btnAlbumPicZoomOut.Location = new System.Drawing.Point(952, 6);
            btnAlbumPicZoomOut.Name = "btnAlbumPicZoomOut";
            btnAlbumPicZoomOut.Size = new System.Drawing.Size(22, 22);
            btnAlbumPicZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnAlbumPicZoomOut.TabIndex = 52;
            btnAlbumPicZoomOut.TabStop = false;
            btnAlbumPicZoomOut.Text = "";
            btnAlbumPicZoomOut.Click += new System.EventHandler(this.btnAlbumPicZoomOut_Click);
            // 
            // btnAlbumPicZoomIn
            // 
            btnAlbumPicZoomIn.BackColor = System.Drawing.Color.Transparent;
            btnAlbumPicZoomIn.ColorActive = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomIn.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnAlbumPicZoomIn.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomIn.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnAlbumPicZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
            btnAlbumPicZoomIn.Location = new System.Drawing.Point(927, 6);
            btnAlbumPicZoomIn.Name = "btnAlbumPicZoomIn";
            btnAlbumPicZoomIn.Size = new System.Drawing.Size(22, 22);
            btnAlbumPicZoomIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnAlbumPicZoomIn.TabIndex = 51;
            btnAlbumPicZoomIn.TabStop = false;
            btnAlbumPicZoomIn.Text = "";
            btnAlbumPicZoomIn.Click += new System.EventHandler(this.btnAlbumPicZoomIn_Click);
            // 
            // label2
            // 
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(623, 6);
            label2.Margin = new System.Windows.Forms.Padding(4);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(62, 22);
            label2.TabIndex = 50;
            label2.Text = "Zoom";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnZoomOut
            // 
            btnZoomOut.BackColor = System.Drawing.Color.Transparent;
            btnZoomOut.ColorActive = System.Drawing.SystemColors.ControlText;
            btnZoomOut.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnZoomOut.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnZoomOut.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            btnZoomOut.Location = new System.Drawing.Point(715, 5);
            btnZoomOut.Name = "btnZoomOut";
            btnZoomOut.Size = new System.Drawing.Size(22, 22);
            btnZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnZoomOut.TabIndex = 49;
            btnZoomOut.TabStop = false;
            btnZoomOut.Text = "";
            btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // btnZoomIn
            // 
            btnZoomIn.BackColor = System.Drawing.Color.Transparent;
            btnZoomIn.ColorActive = System.Drawing.SystemColors.ControlText;
            btnZoomIn.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnZoomIn.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnZoomIn.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
            btnZoomIn.Location = new System.Drawing.Point(690, 5);
            btnZoomIn.Name = "btnZoomIn";
            btnZoomIn.Size = new System.Drawing.Size(22, 22);
            btnZoomIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnZoomIn.TabIndex = 48;
            btnZoomIn.TabStop = false;
            btnZoomIn.Text = "";
            btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // bntSelAllPic
            // 
            bntSelAllPic.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            bntSelAllPic.BackColor = System.Drawing.Color.WhiteSmoke;
            bntSelAllPic.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            bntSelAllPic.ColorInactive = System.Drawing.Color.Gainsboro;
            bntSelAllPic.ColorNormal = System.Drawing.Color.White;
            bntSelAllPic.ColorPushed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            bntSelAllPic.Cursor = System.Windows.Forms.Cursors.Hand;
            bntSelAllPic.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bntSelAllPic.Location = new System.Drawing.Point(642, 473);
            bntSelAllPic.Name = "bntSelAllPic";
            bntSelAllPic.Size = new System.Drawing.Size(95, 22);
            bntSelAllPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            bntSelAllPic.TabIndex = 42;
            bntSelAllPic.TabStop = false;
            bntSelAllPic.Text = "Select All";
            bntSelAllPic.Click += new System.EventHandler(this.bntSelAllPic_Click);
            // 
            // mplvAlbumPictures, mplvPictures
            // 
            mplvAlbumPictures.Location = new System.Drawing.Point(774, 31);
            mplvAlbumPictures.Size = new System.Drawing.Size(200, 436);
            mplvAlbumPictures.DoubleClick += new System.EventHandler(this.mplvAlbumPictures_DoubleClick);
            mplvPictures.Location = new System.Drawing.Point(262, 31);
            mplvPictures.Size = new System.Drawing.Size(475, 436);
            mplvPictures.DoubleClick += new System.EventHandler(this.mplvPictures_DoubleClick);
            // 
            // extTreeCtrl
            // 
            extTreeCtrl.AllowDrop = true;
            extTreeCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            extTreeCtrl.BackColor = System.Drawing.Color.WhiteSmoke;
            extTreeCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            extTreeCtrl.Cursor = System.Windows.Forms.Cursors.Default;
            extTreeCtrl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            extTreeCtrl.ListViewMode = View.List;
            extTreeCtrl.Location = new System.Drawing.Point(4, 31);
            extTreeCtrl.Name = "extTreeCtrl";
            extTreeCtrl.Size = new System.Drawing.Size(252, 436);
            extTreeCtrl.StartUpDirectory = TelbeLia.Controls.FileBrowser.SpecialFolders.Desktop;
            extTreeCtrl.TabIndex = 37;
            extTreeCtrl.SelectedFolderChanged += new TelbeLia.Controls.FileBrowser.SelectedFolderChangedEventHandler(this.extTreeCtrl_ExpTreeNodeSelected);
            // 
            // btnAddPictures
            // 
            btnAddPictures.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btnAddPictures.BackColor = System.Drawing.Color.Transparent;
            btnAddPictures.ColorActive = System.Drawing.SystemColors.ControlText;
            btnAddPictures.ColorInactive = System.Drawing.SystemColors.GrayText;
            btnAddPictures.ColorNormal = System.Drawing.SystemColors.ControlText;
            btnAddPictures.ColorPushed = System.Drawing.SystemColors.ControlText;
            btnAddPictures.Cursor = System.Windows.Forms.Cursors.Hand;
            btnAddPictures.Location = new System.Drawing.Point(746, 221);
            btnAddPictures.Name = "btnAddPictures";
            btnAddPictures.Size = new System.Drawing.Size(20, 20);
            btnAddPictures.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            btnAddPictures.TabIndex = 41;
            btnAddPictures.TabStop = false;
            btnAddPictures.Text = "";
            btnAddPictures.Click += new System.EventHandler(this.btnAddPicturs_Click);
            // 
            // SelectImagesCtrl
            // 
            this.Controls.Add(radFacebook);
            this.Controls.Add(lblSelectInfo);
            this.Controls.Add(lblDirInfo);
            this.Controls.Add(btnRemovePictures);
            this.Controls.Add(bntSelAllAlbumPic);
            this.Controls.Add(radWeb);
            this.Controls.Add(radLocal);
            this.Controls.Add(label3);
            this.Controls.Add(btnAlbumPicZoomOut);
            this.Controls.Add(btnAlbumPicZoomIn);
            this.Controls.Add(label2);
            this.Controls.Add(btnZoomOut);
            this.Controls.Add(btnZoomIn);
            this.Controls.Add(bntSelAllPic);
            this.Controls.Add(label4);
            this.Controls.Add(label1);
            this.Controls.Add(mplvAlbumPictures);
            this.Controls.Add(mplvPictures);
            this.Controls.Add(extTreeCtrl);
            this.Controls.Add(btnAddPictures);
            this.Controls.Add(trvWebFolders);
            this.Controls.Add(m_facebookProgress);
            this.Controls.Add(m_facebookStatus);
            this.Name = "SelectImagesCtrl";
            this.Size = new System.Drawing.Size(978, 500);
            ((System.ComponentModel.ISupportInitialize)(radFacebook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnRemovePictures)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(bntSelAllAlbumPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(radWeb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(radLocal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnAlbumPicZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnAlbumPicZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(bntSelAllPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnAddPictures)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the child controls, then right-aligns the two header labels when the application
        /// texts are right-to-left.
        /// </summary>
        public SelectImagesCtrl()
        {
            this.InitializeComponent();

            if (!this.DesignMode)
            {
                if ((TelbeLia.Utilities.ApplicationTexts.Global != null) && TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                {
                    label1.TextAlign = label4.TextAlign = ContentAlignment.MiddleRight;
                }
            }
        }

        /// <summary>
        /// Applies the runtime skin and fills m_invalidFileThumbnails, which ProcessFileToShow and
        /// OnAddPictures rely on. Call it exactly once: the Dictionary.Add calls below throw
        /// ArgumentException on a second call because the keys already exist.
        /// </summary>
        public void HandleCustomization()
        {
            // The two folder trees stay left-to-right even when the control is mirrored.
            trvWebFolders.RightToLeft = RightToLeft.No;
            extTreeCtrl.RightToLeft = RightToLeft.No;

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnZoomOut,
            "Wizards.OtherButtons.ZoomoutButton");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnZoomIn,
                "Wizards.OtherButtons.ZoominButton");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnAlbumPicZoomOut,
            "Wizards.OtherButtons.ZoomoutButton");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnAlbumPicZoomIn,
                "Wizards.OtherButtons.ZoominButton");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnAddPictures,
                "Wizards.OtherButtons.AddPicturesButton");

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnRemovePictures,
                "Wizards.OtherButtons.RemovePicturesButton");

            // if the control is RightToLeft, flip those buttons
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // Mirrors all four state images of the add button horizontally when the control is
                // right-to-left; each image is flipped in place, so repeated calls would flip it
                // back.
                if (btnAddPictures.ImageNormal != null) btnAddPictures.ImageNormal.RotateFlip(RotateFlipType.RotateNoneFlipX);
                if (btnAddPictures.ImageActive != null) btnAddPictures.ImageActive.RotateFlip(RotateFlipType.RotateNoneFlipX);
                if (btnAddPictures.ImagePushed != null) btnAddPictures.ImagePushed.RotateFlip(RotateFlipType.RotateNoneFlipX);
                if (btnAddPictures.ImageInactive != null) btnAddPictures.ImageInactive.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }


            // Color.Empty from GetElementColor means the skin does not define that element, and
            // the designer colour is kept.
            Color color = Color.Empty;

            // The radio buttons are listed with the push buttons, so they share the text-button
            // skin; each colour key is read again for every button.
            ImagePushButtonCtrl[] textButtons = new ImagePushButtonCtrl[] { radLocal, radWeb, radFacebook, bntSelAllPic , bntSelAllAlbumPic};

            for (int i = 0; i < textButtons.Length; i++)
            {
                if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.TextColor")) != Color.Empty)
                    textButtons[i].ColorNormal = color;
                if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.HighlightColor")) != Color.Empty)
                    textButtons[i].ColorActive = color;
                if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.DisabledColor")) != Color.Empty)
                    textButtons[i].ColorInactive = color;
                if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.TextButtons.SelectedColor")) != Color.Empty)
                    textButtons[i].ColorPushed = color;

                AlbumMakerRuntimeEnvironment.SetButtonImages(textButtons[i],
                    "Wizards.TextButtons.TextButton");

            }

            // One skin background colour applies to both folder trees and both picture lists.
            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.BgColor")) != Color.Empty)
            {
                extTreeCtrl.BackColor = trvWebFolders.BackColor = mplvAlbumPictures.BackColor =
                    mplvPictures.BackColor = color;
            }

            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.BorderColor")) != Color.Empty)
            {
                mplvAlbumPictures.FrameColor = mplvPictures.FrameColor = color;
            }

            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.SelectedColor")) != Color.Empty)
            {
                mplvAlbumPictures.SelBgColor = mplvPictures.SelBgColor = color;
            }

            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.LabelColor")) != Color.Empty)
            {
                mplvAlbumPictures.TextColor = mplvPictures.TextColor = color;
            }

            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.LabelSelectedColor")) != Color.Empty)
            {
                mplvAlbumPictures.SelectedTextColor = mplvPictures.SelectedTextColor = color;
            }

            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("Wizards.SelectPicturesList.SelectedBorderColor")) != Color.Empty)
            {
                mplvAlbumPictures.SelColor = mplvPictures.SelColor = color;
            }

            // Placeholder images for the four invalid states that have one; any other invalid
            // state gets no entry, so such files are not listed at all.
            m_invalidFileThumbnails.Add(PictureFileData.PictureFileState.HugeFile, PictureFileData.HugeFileThumbnail);
            m_invalidFileThumbnails.Add(PictureFileData.PictureFileState.MacFile, PictureFileData.MacFileThumbnail);
            m_invalidFileThumbnails.Add(PictureFileData.PictureFileState.IncorrectFile, PictureFileData.IncorrectFileThumbnail);
            m_invalidFileThumbnails.Add(PictureFileData.PictureFileState.IncorrectName, PictureFileData.IncorrectNameThumbnail);

            Bitmap bmp = ImageUtil.SafeOpenBitmap(m_invalidFileThumbnails[PictureFileData.PictureFileState.IncorrectFile]);
        }

        /// <summary>
        /// Disposes the folder browser; mode switches, folder refreshes and Facebook handlers all
        /// use extTreeCtrl, so call this only when the control is being torn down.
        /// </summary>
        public void StopAddImagesMechanism()
        {
            extTreeCtrl.Dispose();
        }
        /// <summary>
        /// Recursively adds the file names (not paths) of picture files under directory to images,
        /// skipping a name already present, so "a.jpg" found in two subfolders is counted once.
        /// Each call has its own try, so an unreadable subfolder is reported through
        /// GeneralUtils.OnException and only that branch stops while its parent continues. A null
        /// or empty directory does nothing.
        /// </summary>
        private void CollectImages(string directory, List<string> images)
        {
            if (!string.IsNullOrEmpty(directory))
            {
                try
                {
                    FileSystemInfo[] fileSystemInfos = new DirectoryInfo(directory).GetFileSystemInfos();
                    for (int i = 0; i < fileSystemInfos.Length; i++)
                    {
                        if (fileSystemInfos[i] is FileInfo)
                        {
                            if (PictureFileData.CheckPictureFileExtention(fileSystemInfos[i].Name))
                            {
                                if (!images.Contains(fileSystemInfos[i].Name))
                                {
                                    images.Add(fileSystemInfos[i].Name);
                                }
                            }
                        }
                        else if (fileSystemInfos[i] is DirectoryInfo)
                        {
                            CollectImages(fileSystemInfos[i].FullName, images);
                        }
                        else
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    GeneralUtils.OnException(ex);
                }
            }
        }

        /// <summary>
        /// In order, this restores the last folder, points PictureFileData at the resources folder,
        /// and collects background and clipart names for collision checks. It then places the
        /// Facebook status controls, sets up the source radios and builds the two list layouts.
        /// Everything except the final label tweak is skipped in the designer.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            {
                // Default used when the profile has no saved folder; if any step below throws, the
                // folder becomes empty instead.
                m_lastPicturesFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                try
                {
                    System.Text.StringBuilder path = new System.Text.StringBuilder(1024);
                    // GetPrivateProfileString returns the number of characters copied, and a
                    // missing key copies the default (My Pictures). A saved folder that no longer
                    // exists falls back to My Pictures and then to the Desktop.
                    if (TelbeLia.Utilities.Win32Api.GetPrivateProfileString("SELECT_PICTURES", "LAST_PICTURES_FOLDER",
                        m_lastPicturesFolder, path, path.Capacity, m_commonData.MainForm.Profile) > 0)
                    {
                        m_lastPicturesFolder = path.ToString();
                        if (!System.IO.Directory.Exists(m_lastPicturesFolder))
                        {
                            m_lastPicturesFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                            if (!System.IO.Directory.Exists(m_lastPicturesFolder))
                            {
                                m_lastPicturesFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                            }
                        }
                    }
                }
                catch
                {
                    m_lastPicturesFolder = string.Empty;
                }

                PictureFileData.ResourcesFolder = m_commonData.ResourcesFolder;

                // Wait cursor covers the recursive background and clipart scans, which can be slow
                // on large folders.
                Application.UseWaitCursor = true;
                this.CollectImages(m_commonData.ConfigData.BackgroundFolder, m_backgounds);
                this.CollectImages(m_commonData.ConfigData.ClipartFolder, m_cliparts);

                // The web tree is shown only in PhotoShare mode; SetPhotoShareMode makes it
                // visible.
                trvWebFolders.Visible = false;

                // Puts the progress bar's bottom edge on the picture list's bottom edge.
                m_facebookProgress.Location = new Point(m_facebookProgress.Location.X, mplvPictures.Bottom - m_facebookProgress.Height);
                // Sets the status label's top to the bar's top minus half the height difference;
                // with the designer sizes 17 and 13 that is (17 - 13) / 2 = 2 px above the bar's
                // top.
                m_facebookStatus.Location = new Point(m_facebookStatus.Location.X, m_facebookProgress.Location.Y - (m_facebookProgress.Height - m_facebookStatus.Height) / 2);

                // PhotoShare and Facebook sources appear only when the local config allows them,
                // and the Local radio appears only when at least one other source does.
                radWeb.Visible = m_commonData.LocalConfig.PhotoshareWorkflow;
                radFacebook.Visible = m_commonData.LocalConfig.AllowFacebook;
                radLocal.Visible = radWeb.Visible || radFacebook.Visible;
                if (radWeb.Visible)
                {
                    radLocal.Checked = true;
                    // The web tree takes exactly the folder browser's area, since only one of them
                    // is visible at a time.
                    trvWebFolders.Location = extTreeCtrl.Location;
                    trvWebFolders.Size = extTreeCtrl.Size;
                }
                if (radFacebook.Visible)
                {
                    radLocal.Checked = true;
                    // When PhotoShare is hidden, the Facebook radio moves into its slot next to
                    // Local.
                    if (!radWeb.Visible)
                    {
                        radFacebook.Location = radWeb.Location;
                    }
                }
                // When only local pictures are possible, all radios are hidden and Local stays
                // unchecked; m_localMode already starts as Local, so no mode switch is needed.
                radLocal.Checked = radLocal.Visible;

                BuildAlbumPicturesView();
                Application.UseWaitCursor = false;
            }
            // The header labels are never mirrored, whatever the control's direction.
            label1.RightToLeft = label4.RightToLeft = RightToLeft.No;
        }

        /// <summary>
        /// Saves the last browsed folder only when it is non-empty and still exists; any failure,
        /// such as an unset m_commonData, is ignored because the control is going away.
        /// </summary>
        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            base.OnHandleDestroyed(e);
            try
            {
                if (!(string.IsNullOrEmpty(m_lastPicturesFolder) || !System.IO.Directory.Exists(m_lastPicturesFolder)))
                {
                    TelbeLia.Utilities.Win32Api.WritePrivateProfileString("SELECT_PICTURES", "LAST_PICTURES_FOLDER",
                        m_lastPicturesFolder, m_commonData.MainForm.Profile);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds one PictureFileData per entry of m_selectedPictures, in the dictionary's
        /// enumeration order rather than the on-screen order of mplvAlbumPictures. Path is the
        /// source path and AdjustedFileName the unique album name. Pictures that came from
        /// PhotoShare are flagged as shared and get their Id, label, URIs and size from
        /// m_sharedImages.
        /// </summary>
        public List<PictureFileData> GetAlbumFilesCollection()
        {
            List<PictureFileData> filesData = new List<PictureFileData>();

            Dictionary<string, string>.Enumerator enumerator = m_selectedPictures.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PictureFileData fileData = new PictureFileData();

                fileData.Path = enumerator.Current.Key;
                fileData.AdjustedFileName = enumerator.Current.Value;
                // The assignment stores whether the path is a shared download and also chooses
                // whether the metadata is copied.
                if (fileData.IsSharedFile = m_sharedImages.ContainsKey(enumerator.Current.Key))
                {
                    fileData.Id = m_sharedImages[enumerator.Current.Key].Id;
                    fileData.Label = m_sharedImages[enumerator.Current.Key].Label;
                    fileData.ImageUri = m_sharedImages[enumerator.Current.Key].ImageUri;
                    fileData.ThumbnailUri = m_sharedImages[enumerator.Current.Key].ThumbnailUri;
                    fileData.ImageWidth = m_sharedImages[enumerator.Current.Key].ImageWidth;
                    fileData.ImageHeight = m_sharedImages[enumerator.Current.Key].ImageHeight;
                }

                filesData.Add(fileData);
            }
            return filesData;
        }

        /// <summary>
        /// Applies one text colour to the header, zoom and count labels; buttons and lists keep
        /// their skin colours.
        /// </summary>
        public void SetForeColor(Color color)
        {
            label1.ForeColor = color;
            label4.ForeColor = color;
            label2.ForeColor = color;
            label3.ForeColor = color;
            lblDirInfo.ForeColor = color;
            lblSelectInfo.ForeColor = color;
        }
        /// <summary>
        /// Zoom ladder for the source list: 4x4, 3x3, 2x2, 1x2, 1x1, where zoomIn steps toward
        /// fewer, larger cells and stops at both ends. For example 3x3 with zoomIn gives 2x2, and
        /// 4x4 without zoomIn stays 4x4. A layout not on the ladder leaves cols and rows as passed
        /// in.
        /// </summary>
        private void GetListViewParams(TelbeLiaListView listView, bool zoomIn, ref int cols, ref int rows)
        {
            if ((listView.Cols == 4) && (listView.Rows == 4))
            {
                if (!zoomIn)
                {
                    cols = 4;
                    rows = 4;
                }
                else
                {
                    cols = 3;
                    rows = 3;
                }
            }
            else if ((listView.Cols == 3) && (listView.Rows == 3))
            {
                if (!zoomIn)
                {
                    cols = 4;
                    rows = 4;
                }
                else
                {
                    cols = 2;
                    rows = 2;
                }
            }
            else if ((listView.Cols == 2) && (listView.Rows == 2))
            {
                if (!zoomIn)
                {
                    cols = 3;
                    rows = 3;
                }
                else
                {
                    cols = 1;
                    rows = 2;
                }
            }
            else if ((listView.Cols == 1) && (listView.Rows == 2))
            {
                if (!zoomIn)
                {
                    cols = 2;
                    rows = 2;
                }
                else
                {
                    cols = 1;
                    rows = 1;
                }
            }
            else if ((listView.Cols == 1) && (listView.Rows == 1))
            {
                if (!zoomIn)
                {
                    cols = 1;
                    rows = 2;
                }
                else
                {
                    cols = 1;
                    rows = 1;
                }
            }
        }
        /// <summary>
        /// Two-step zoom ladder for the album list: 2x5 with zoomIn gives 1x3, 1x3 without it gives
        /// 2x5, and each end stays put. Any other layout leaves cols and rows unchanged.
        /// </summary>
        private void GetAlbumPicturesViewParams(TelbeLiaListView listView, bool zoomIn, ref int cols, ref int rows)
        {
            if ((listView.Cols == 2) && (listView.Rows == 5))
            {
                if (!zoomIn)
                {
                    cols = 2;
                    rows = 5;
                }
                else
                {
                    cols = 1;
                    rows = 3;
                }
            }
            else if ((listView.Cols == 1) && (listView.Rows == 3))
            {
                if (!zoomIn)
                {
                    cols = 2;
                    rows = 5;
                }
                else
                {
                    cols = 1;
                    rows = 3;
                }
            }
        }
        /// <summary>
        /// Sets the starting layouts (2x5 for the album list, 3x3 for the source list) and calls
        /// Init so they take effect. It then selects the remembered folder in the browser; a
        /// failure is reported through GeneralUtils.OnException instead of being thrown.
        /// </summary>
        protected void BuildAlbumPicturesView()
        {
            mplvAlbumPictures.Cols = 2;
            mplvAlbumPictures.Rows = 5;

            mplvPictures.Cols = 3;
            mplvPictures.Rows = 3;

            mplvAlbumPictures.Init();
            mplvPictures.Init();


            try
            {
                extTreeCtrl.SelectPath(m_lastPicturesFolder, true);
            }
            catch (Exception ex)
            {
                var s = ex.Message;
                GeneralUtils.OnException(ex);
            }
        }

        /// <summary>
        /// Collects every name a new album file must not reuse: the adjusted names already chosen,
        /// background and clipart names, and the host's existing names. For example, 2 selected, 1
        /// background, 0 cliparts and a null name list give a 3-element array, with the selected
        /// names at 0 and 1 and the background at 2. It returns null when the total is 0.
        /// </summary>
        private string[] GetExistingNames()
        {
            string[] existingNames = null;

            // The array is sized once from all four counts, and each CopyTo below writes at the
            // running index, so the parts never overlap.
            int notIncludedPictures = m_selectedPictures.Count + m_backgounds.Count + m_cliparts.Count + (m_existingNames != null ? m_existingNames.Count : 0);

            if (notIncludedPictures > 0)
            {
                existingNames = new string[notIncludedPictures];
                int index = 0;
                if (m_selectedPictures.Count > 0)
                {
                    m_selectedPictures.Values.CopyTo(existingNames, index);
                    index += m_selectedPictures.Count;
                }
                if (m_backgounds.Count > 0)
                {

                    m_backgounds.CopyTo(existingNames, index);
                    index += m_backgounds.Count;
                }
                if (m_cliparts.Count > 0)
                {
                    m_cliparts.CopyTo(existingNames, index);
                    index += m_cliparts.Count;
                }

                if (m_existingNames != null)
                {
                    if (m_existingNames.Count > 0)
                    {
                        m_existingNames.CopyTo(existingNames, index);
                    }
                }
            }

            return existingNames;
        }

        /// <summary>
        /// Moves the selected source items to the end of the album list. Placeholder thumbnails and
        /// missing files stay where they are. An item already selected is only removed from the
        /// source list, without a second album entry. The counts are refreshed and
        /// ImagesCountChanged is raised afterwards.
        /// </summary>
        private void OnAddPictures()
        {
            if (mplvPictures.SelectedItems.Count > 0)
            {
                string imagePath = string.Empty;
                string destinationFileName = string.Empty;
                // Every picture is inserted at the same index, the album's count before the loop.
                // With the reverse loop below this keeps source order: for sorted indexes {1,2,4},
                // 4 goes in at N, then 2 at N pushes 4 to N+1, then 1 at N, giving 1,2,4.
                int destinationIndex = mplvAlbumPictures.Count;

                int[] indexes = new int[mplvPictures.SelectedItems.Count];
                mplvPictures.SelectedItems.CopyTo(indexes, 0);
                Array.Sort(indexes);

                // Walking from the highest index down means RemoveImage never shifts an index
                // still waiting to be processed.
                for (int i = indexes.Length - 1; i >= 0; i--)
                {
                    if (!string.IsNullOrEmpty(imagePath = mplvPictures.GetImagePath(indexes[i])))
                    {
                        if (System.IO.File.Exists(imagePath))
                        {
                            if (!m_invalidFileThumbnails.ContainsValue(imagePath))
                            {
                                if (!m_selectedPictures.ContainsKey(imagePath))
                                {
                                    // Shared downloads are named from their label rather than
                                    // their temp path. The name is forced to .jpg, falls back to
                                    // "image.jpg" when empty, and is checked against names rebuilt
                                    // for every picture, so names chosen earlier in this loop
                                    // count as taken.
                                    string tempPathName = m_sharedImages.ContainsKey(imagePath) ? m_sharedImages[imagePath].Label : imagePath;
                                    destinationFileName = PictureFileData.AdjustPictureFileName(System.IO.Path.ChangeExtension(string.IsNullOrEmpty(tempPathName) ? "image.jpg" : tempPathName, ".jpg"), GetExistingNames());
                                    m_selectedPictures.Add(imagePath, destinationFileName);
                                    mplvAlbumPictures.InsertImage(destinationIndex, imagePath, destinationFileName, false);
                                }
                                mplvPictures.RemoveImage(indexes[i]);

                                mplvPictures.Refresh();
                            }
                        }
                    }
                }

                SetDirectoryInfo(mplvPictures.ImageCount, mplvPictures.SelectedItems.Count);
                SetAlbumImagesInfo(mplvAlbumPictures.Count);

                if (ImagesCountChanged != null) ImagesCountChanged.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Moves the selected album pictures back out. Each pass takes the first selected index,
        /// removes its entry from m_selectedPictures and from the list, and re-adds the picture to
        /// the end of the source list only when it belongs to what that list currently shows. The
        /// loop ends only when the album selection is empty, so RemoveImage must drop the removed
        /// index from SelectedItems.
        /// </summary>
        private void OnRemovePictures()
        {
            int index = -1;
            string imagePath = string.Empty;
            while (mplvAlbumPictures.SelectedItems.Count != 0)
            {
                index = (int)mplvAlbumPictures.SelectedItems[0];
                imagePath = mplvAlbumPictures.GetImagePath(index);
                m_selectedPictures.Remove(imagePath);
                mplvAlbumPictures.RemoveImage(index);

                mplvAlbumPictures.Refresh();

                bool bNeedInsert = false;
                // In PhotoShare mode a picture belongs to the current view when the selected web
                // folder's filtered images include one whose FileName (its temp jpg path) matches,
                // ignoring case.
                if (m_localMode == Mode.PhotoShare)
                {
                    if (trvWebFolders.SelectedNode != null)
                    {
                        if (trvWebFolders.SelectedNode.Tag != null)
                        {
                            if (trvWebFolders.SelectedNode.Tag is List<PhotoShareSDK.PhotoShare_Image_V2>)
                            {
                                List<PhotoShareSDK.PhotoShare_Image_V2> photoShareImages = StrainSharedImages(trvWebFolders.SelectedNode.Tag as List<PhotoShareSDK.PhotoShare_Image_V2>);
                                for (int i = 0; i < photoShareImages.Count; i++)
                                {
                                    // The assignment records each comparison, so after the loop
                                    // bNeedInsert is true only if the break was reached.
                                    if (bNeedInsert = (string.Compare(photoShareImages[i].FileName, imagePath, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In Local and Facebook mode a picture belongs to the current view when its
                    // directory equals the browser's selected folder, ignoring case; both are real
                    // folders on disk.
                    if (extTreeCtrl.SelectedItem != null)
                    {
                        if (System.IO.Directory.Exists(extTreeCtrl.SelectedItem.Path))
                        {
                            bNeedInsert = string.Compare(extTreeCtrl.SelectedItem.Path, System.IO.Path.GetDirectoryName(imagePath), true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                        }
                    }
                }
                if (bNeedInsert)
                {
                    mplvPictures.InsertImage(mplvPictures.Count, imagePath, System.IO.Path.GetFileName(imagePath), false);
                    mplvPictures.Refresh();
                }
            }

            SetDirectoryInfo(mplvPictures.ImageCount, mplvPictures.SelectedItems.Count);
            SetAlbumImagesInfo(mplvAlbumPictures.Count);

            if (ImagesCountChanged != null) ImagesCountChanged.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// zoomOut is inverted before the lookup because the helpers take a zoom-in flag; the list
        /// is only rebuilt when the layout actually changes.
        /// </summary>
        private void Zoom(TelbeLiaListView listView, bool zoomOut)
        {
            int cols = 0;
            int rows = 0;
            if (object.ReferenceEquals(listView, mplvPictures)) GetListViewParams(listView, !zoomOut, ref cols, ref rows);
            else GetAlbumPicturesViewParams(listView, !zoomOut, ref cols, ref rows);

            if ((listView.Cols != cols) || (listView.Rows != rows))
            {
                listView.Cols = cols;
                listView.Rows = rows;
                listView.Init();
            }
        }

        /// <summary>
        /// Refills the source list with the picture files directly inside the selected folder
        /// (subfolders are not scanned). The folder is remembered in m_lastPicturesFolder only when
        /// at least one item was shown. Any exception is swallowed and leaves the list partly
        /// filled.
        /// </summary>
        protected void OnExtTreeCtrlExpTreeNodeSelected(ShellItem item)
        {
            mplvPictures.Clear();
            mplvPictures.Refresh();
            SetDirectoryInfo(0, 0);

            try
            {
                if (item != null)
                {
                    string folderpath = item.Path;
                    if (!string.IsNullOrEmpty(folderpath) && System.IO.Directory.Exists(folderpath))
                    {
                        string[] fileNames = null;
                        if ((fileNames = System.IO.Directory.GetFiles(folderpath)).Length > 0)
                        {
                            for (int i = 0; i < fileNames.Length; i++)
                            {
                                ProcessFileToShow(fileNames[i]);
                            }
                            if (mplvPictures.Count > 0)
                            {
                                m_lastPicturesFolder = folderpath;
                            }
                        }
                    }
                }
                SetDirectoryInfo(mplvPictures.ImageCount, mplvPictures.SelectedItems.Count);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Adds one file to the end of the source list. Missing files, files without a picture
        /// extension and files already in the album are skipped. A valid file shows itself. An
        /// invalid one shows its state's placeholder image labelled with the real file name, or
        /// nothing when the state has no placeholder. It is also run on the UI thread for new
        /// Facebook downloads.
        /// </summary>
        private void ProcessFileToShow(string filePath)
        {
            if (!System.IO.File.Exists(filePath)) return;

            if (PictureFileData.CheckPictureFileExtention(filePath))
            {
                if (!m_selectedPictures.ContainsKey(filePath))
                {
                    PictureFileData.PictureFileState state = PictureFileData.PictureFileState.None;
                    if ((state = PictureFileData.CheckPictureFileState(filePath)) == PictureFileData.PictureFileState.ValidFile)
                    {
                        mplvPictures.InsertImage(mplvPictures.Count, filePath, System.IO.Path.GetFileName(filePath), false);
                    }
                    else
                    {
                        if (m_invalidFileThumbnails.ContainsKey(state))
                        {
                            mplvPictures.InsertImage(mplvPictures.Count, m_invalidFileThumbnails[state], System.IO.Path.GetFileName(filePath), false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the count label for zero images; the text is only rewritten for a positive count,
        /// formatted as the number followed by an application text looked up by id.
        /// </summary>
        private void SetDirectoryInfo(int imageCount, int selectedCount)
        {
            if (lblDirInfo.Visible = imageCount > 0)
                lblDirInfo.Text = string.Format("{0} {1}", imageCount, TelbeLia.Utilities.ApplicationTexts.Global.Text(966));
        }
        /// <summary>
        /// Same rule as SetDirectoryInfo, applied to the album list's count label.
        /// </summary>
        private void SetAlbumImagesInfo(int imageCount)
        {
            if (lblSelectInfo.Visible = imageCount > 0)
                lblSelectInfo.Text = string.Format("{0} {1}", imageCount, TelbeLia.Utilities.ApplicationTexts.Global.Text(966));
        }

        /// <summary>
        /// Returns false at the first image whose FileName equals fileName ignoring case, and true
        /// for an empty list.
        /// </summary>
        private bool FileNameIsUnique(List<PhotoShare_Image_V2> images, string fileName)
        {
            bool bIsUnique = true;
            foreach (PhotoShare_Image_V2 image in images)
            {
                if ((bIsUnique = (string.Compare(fileName, image.FileName, true, System.Globalization.CultureInfo.InvariantCulture) != 0)) == false)
                {
                    break;
                }
            }
            return bIsUnique;
        }
        /// <summary>
        /// Returns the usable shared images in their original order. An image missing Id, ImageUri
        /// or ThumbnailUri is dropped. So is an image that matches an already kept one in any of
        /// those three fields, ignoring case: A(Id 1, uri x) followed by B(Id 2, uri x) keeps only
        /// A. A null list gives an empty list.
        /// </summary>
        private List<PhotoShare_Image_V2> StrainSharedImages(List<PhotoShare_Image_V2> images)
        {
            List<PhotoShare_Image_V2> filteredImages = new List<PhotoShareSDK.PhotoShare_Image_V2>();
            if (images != null)
            {
                foreach (PhotoShareSDK.PhotoShare_Image_V2 current in images)
                {
                    if (string.IsNullOrEmpty(current.Id) || string.IsNullOrEmpty(current.ImageUri) || string.IsNullOrEmpty(current.ThumbnailUri))
                    {
                        continue;
                    }
                    bool bIsUnique = true;
                    foreach (PhotoShareSDK.PhotoShare_Image_V2 i in filteredImages)
                    {
                        // The kept image counts as unique only while all three fields differ, so a
                        // single matching field ends the inner loop with bIsUnique false.
                        if ((bIsUnique = ((string.Compare(i.Id, current.Id, true, System.Globalization.CultureInfo.InvariantCulture) != 0) &&
                            (string.Compare(i.ImageUri, current.ImageUri, true, System.Globalization.CultureInfo.InvariantCulture) != 0) &&
                            (string.Compare(i.ThumbnailUri, current.ThumbnailUri, true, System.Globalization.CultureInfo.InvariantCulture) != 0))) == false)
                        {
                            break;
                        }
                    }
                    if (bIsUnique)
                    {
                        filteredImages.Add(current);
                    }
                }
            }
            return filteredImages;
        }
        /// <summary>
        /// Refills the source list from the selected web folder. Images not yet downloaded have
        /// their thumbnails saved as temp jpg files and recorded in m_sharedImages. Images already
        /// in the album are left out. The counts are refreshed whether or not anything was listed.
        /// </summary>
        protected void OnSharedFolderSelect()
        {
            mplvPictures.Clear();
            mplvPictures.Refresh();

            m_progressManager.CleanProgressDisplay();
            if (trvWebFolders.SelectedNode != null)
            {
                if (trvWebFolders.SelectedNode.Tag != null)
                {
                    if (trvWebFolders.SelectedNode.Tag is List<PhotoShareSDK.PhotoShare_Image_V2>)
                    {
                        if ((trvWebFolders.SelectedNode.Tag as List<PhotoShareSDK.PhotoShare_Image_V2>).Count > 0)
                        {
                            List<PhotoShareSDK.PhotoShare_Image_V2> photoShareImages = StrainSharedImages(trvWebFolders.SelectedNode.Tag as List<PhotoShareSDK.PhotoShare_Image_V2>);
                            if (photoShareImages.Count > 0)
                            {
                                Application.UseWaitCursor = true;
                                bool needProgress = false;

                                // This first pass only decides whether any image still needs
                                // downloading, so the progress display appears only when there is
                                // real work.
                                for (int i = 0; i < photoShareImages.Count; i++)
                                {
                                    if (needProgress = ((string.IsNullOrEmpty(photoShareImages[i].FileName)) || (!m_sharedImages.ContainsKey(photoShareImages[i].FileName))))
                                    {
                                        break;
                                    }
                                }
                                if (needProgress)
                                    m_progressManager.InitProgressDisplay(0, photoShareImages.Count, 1, TelbeLia.Utilities.ApplicationTexts.Global.Text(20614), !TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft);
                                for (int i = 0; i < photoShareImages.Count; i++)
                                {
                                    if (needProgress) 
                                        m_progressManager.UpdateProgress();
                                    // The FileName set here stays on the image object held in the
                                    // node's Tag list, because filtering keeps the same
                                    // references. Selecting the folder again therefore finds it in
                                    // m_sharedImages and skips the download.
                                    if ((string.IsNullOrEmpty(photoShareImages[i].FileName)) || (!m_sharedImages.ContainsKey(photoShareImages[i].FileName)))
                                    {
                                        photoShareImages[i].FileName = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".jpg");
                                        if (AlbumOrderLoader.SaveImageAsJpeg(AlbumOrderLoader.DownloadImage(photoShareImages[i].ThumbnailUri), string.Empty, photoShareImages[i].FileName, (int)m_commonData.ConfigData.SentPicJpgCompression))
                                        {
                                            m_sharedImages.Add(photoShareImages[i].FileName, photoShareImages[i]);
                                        }
                                        else
                                        {
                                            // A thumbnail that fails to download or save is not
                                            // recorded or listed; it is tried again on the next
                                            // visit because its FileName is not in m_sharedImages.
                                            continue;
                                        }
                                    }
                                    if (!m_selectedPictures.ContainsKey(photoShareImages[i].FileName))
                                    {
                                        mplvPictures.InsertImage(mplvPictures.Count, photoShareImages[i].FileName, photoShareImages[i].Label, false);
                                    }
                                }

                                if (needProgress) 
                                    m_progressManager.CleanProgressDisplay();
                                Application.UseWaitCursor = false;
                            }
                        }
                    }
                }
            }

            SetDirectoryInfo(mplvPictures.ImageCount, mplvPictures.SelectedItems.Count);
            SetAlbumImagesInfo(mplvAlbumPictures.Count);
        }

        #region events

        private void btnAddPicturs_Click(object sender, EventArgs e)
        {
            this.OnAddPictures();
        }


        /// <summary>
        /// Clears the album list's selection without removing anything.
        /// </summary>
        private void bntRemovePictres_Click(object sender, EventArgs e)
        {
            mplvAlbumPictures.SelectAll(false);
            mplvAlbumPictures.Refresh();
        }

        /// <summary>
        /// The "Select All" button selects every source item and then adds them all to the album in
        /// one pass.
        /// </summary>
        private void bntSelAllPic_Click(object sender, EventArgs e)
        {
            mplvPictures.SelectAll(true);
            mplvPictures.Refresh();

            this.OnAddPictures();
        }

        private void bntUnselAllPic_Click(object sender, EventArgs e)
        {
            mplvPictures.SelectAll(false);
            mplvPictures.Refresh();
        }
        /// <summary>
        /// The button labelled "Unselect All" selects every album picture and then removes them
        /// all, returning each to the source list when it belongs to the current view.
        /// </summary>
        private void bntSelAllAlbumPic_Click(object sender, EventArgs e)
        {
            mplvAlbumPictures.SelectAll(true);
            mplvAlbumPictures.Refresh();

            this.OnRemovePictures();
        }

        private void bntUnselAllAlbumPic_Click(object sender, EventArgs e)
        {
            mplvAlbumPictures.SelectAll(false);
            mplvAlbumPictures.Refresh();
        }

        /// <summary>
        /// Folder changes raised while the control is in the designer are ignored.
        /// </summary>
        private void extTreeCtrl_ExpTreeNodeSelected(object sender, TelbeLia.Controls.FileBrowser.SelectedFolderChangedEventArgs e)
        {
            if (!this.DesignMode)
            {
                this.OnExtTreeCtrlExpTreeNodeSelected(e.Item);
            }
        }

        private void mplvPictures_DoubleClick(object sender, EventArgs e)
        {
            this.OnAddPictures();
        }

        private void mplvAlbumPictures_DoubleClick(object sender, EventArgs e)
        {
            this.OnRemovePictures();
        }

        /// <summary>
        /// Adds a tree node for folder under root, tagged with its image list, and recurses into
        /// its subfolders. A folder with neither images nor subfolders gets no node. A folder whose
        /// only subfolders are empty still gets a node, but with no children.
        /// </summary>
        private void AddSharedFiles(TreeNode root, PhotoShare_Folder_V2 folder)
        {
            List<PhotoShare_Image_V2> images = m_commonData.UserSDK.PhotoShare_GetFiles(folder.Id);
            List<PhotoShare_Folder_V2> folders = m_commonData.UserSDK.PhotoShare_GetFolders(folder.Id);
            if ((images.Count > 0) || (folders.Count > 0))
            {
                TreeNode node = new TreeNode(folder.Label);
                node.Tag = images;
                root.Nodes.Add(node);
                for (int i = 0; i < folders.Count; i++)
                {
                    AddSharedFiles(node, folders[i]);
                }
            }
        }

        /// <summary>
        /// Logs in and builds the web tree only until the first success. Both steps must succeed,
        /// and &amp;&amp; means PhotoShare_Init is not called when preparation fails. A failed
        /// attempt adds no nodes and is retried on the next call. The root node carries the
        /// account's top-level files, and the web tree's nodes are expanded on every call made
        /// while not yet logged in.
        /// </summary>
        private bool PhotoShareLognin()
        {
            if (!m_photoShareLogin)
            {
                if (m_photoShareLogin = ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.PrepareForPhotoShare() && m_commonData.UserSDK.PhotoShare_Init(ref m_photoShareAccountName))
                {
                    TreeNode root = new TreeNode(m_photoShareAccountName);
                    root.Tag = m_commonData.UserSDK.PhotoShare_GetFiles();
                    trvWebFolders.Nodes.Add(root);

                    List<PhotoShareSDK.PhotoShare_Folder_V2> folders = m_commonData.UserSDK.PhotoShare_GetFolders();
                    for (int i = 0; i < folders.Count; i++)
                    {
                        AddSharedFiles(root, folders[i]);
                    }
                }
                trvWebFolders.ExpandAll();

            }
            return m_photoShareLogin;
        }
        /// <summary>
        /// Switches to PhotoShare only if login succeeds. On a real change it swaps the trees,
        /// shrinks back the Facebook status area when leaving Facebook, and refills the list from
        /// the selected web folder. On failure the mode is recorded as Local and false tells
        /// radCheckedChanged to check the Local radio.
        /// </summary>
        private bool SetPhotoShareMode()
        {
            bool bRes = false;
            if (bRes = PhotoShareLognin())
            {
                if (m_localMode != SelectImagesCtrl.Mode.PhotoShare)
                {
                    trvWebFolders.Visible = true;
                    extTreeCtrl.Visible = false;
                    if (m_localMode == Mode.Facebook)
                    {
                        HideFacebookStatus();
                    }
                    m_localMode = SelectImagesCtrl.Mode.PhotoShare;
                    mplvPictures.Clear();
                    mplvPictures.Refresh();
                    OnSharedFolderSelect();
                    trvWebFolders.Focus();
                }
            }
            else
            {
                m_localMode = SelectImagesCtrl.Mode.Local;
            }
            return bRes;
        }


        /// <summary>
        /// Does nothing when already in Local mode; always returns true. Coming back from Facebook
        /// it reselects the local folder remembered when Facebook mode began and restores the
        /// list's full height. It then refills the list from the browser's selected folder.
        /// </summary>
        private bool SetLockalMode()
        {
            #region Local Mode

            if (m_localMode != SelectImagesCtrl.Mode.Local)
            {
                trvWebFolders.Visible = false;
                extTreeCtrl.Visible = true;

                if (m_localMode == Mode.Facebook)
                {
                    if (m_lastLocalDiskSelectedItem != null)
                    {
                        extTreeCtrl.SelectPath(m_lastLocalDiskSelectedItem.Path, true);
                        m_lastLocalDiskSelectedItem = null;
                    }

                    HideFacebookStatus();
                }

                m_localMode = SelectImagesCtrl.Mode.Local;
                OnExtTreeCtrlExpTreeNodeSelected(extTreeCtrl.SelectedItem);

                extTreeCtrl.Focus();
                extTreeCtrl.Select();

                extTreeCtrl.Invalidate();
                extTreeCtrl.Refresh();

                extTreeCtrl.Select();
            }
            return true;
            #endregion
        }

        /// <summary>
        /// Runs for every radio's CheckedChanged, so one click can call it twice (once for the
        /// unchecked radio, once for the checked one). It tests Local, Web and Facebook in that
        /// order, and on a failed switch checks Local, which re-enters this handler and takes the
        /// Local branch.
        /// </summary>
        private void radCheckedChanged(object sender, System.EventArgs e)
        {
            if (radLocal.Checked)
            {
                SetLockalMode();
            }

            else if (radWeb.Checked)
            {
                if (!SetPhotoShareMode())
                {
                    radLocal.Checked = true;
                }
            }
            else if (radFacebook.Checked)
            {
                if (!SetFacebookMode())
                {
                    string txt = TelbeLia.Utilities.ApplicationTexts.Global.Text(56000);
                    // An empty lookup for the failure message falls back to a fixed English text.
                    if (String.IsNullOrEmpty(txt)) txt = "Could not connect to Facebook. User login failure or a network problem occurred.";
                    TelbeLia.Utilities.CultureSupport.ShowMessageBox(txt, TelbeLia.Utilities.ApplicationTexts.Global.Text(2));
                    radLocal.Checked = true;
                }
            }
        }

        /// <summary>
        /// Facebook list manager, created by InitListViewExManager; its events arrive on other
        /// threads.
        /// </summary>
        private ListViewExManager m_Manager = null;
        /// <summary>
        /// Key is the local folder that mirrors a manager node, value is that node, sorted by path.
        /// It is rebuilt in m_Manager_MainListUpdated and read by the status and thumbnail code,
        /// always under a lock on the list itself.
        /// </summary>
        private SortedList<string, MainListNode> m_SortedFacebookItems = new SortedList<string, MainListNode>();
        /// <summary>
        /// Timer that animates the Facebook progress bar while waiting. Being System.Timers, its
        /// Elapsed runs on a thread-pool thread, so updates go through Invoke.
        /// </summary>
        private System.Timers.Timer m_AutoFacebookProgressTimer = null;

        /// <summary>
        /// Reuses a running manager, stops and discards one that is not running, and otherwise
        /// creates a new one. A new one is subscribed to both update events and also attaches
        /// extTreeCtrl_SelectedFolderChanged_FacebookManager to the browser. Errors from
        /// StopManager are swallowed, and the method always returns true.
        /// </summary>
        private bool InitListViewExManager()
        {
            if (m_Manager != null)
            {
                if (m_Manager.IsRunning)
                {
                    return true;
                }
                else
                {
                    try
                    {
                        m_Manager.StopManager();
                    }
                    catch (System.Exception ex)
                    {
                        string s = ex.Message;
                    }
                    m_Manager = null;
                }
            }
            if (m_Manager == null)
            {
                m_Manager = new FacebookManager.ListViewExManager();
                m_Manager.MainListUpdated += m_Manager_MainListUpdated;
                m_Manager.ThumbnailListUpdated += m_Manager_ThumbnailListUpdated;
                extTreeCtrl.SelectedFolderChanged += new TelbeLia.Controls.FileBrowser.SelectedFolderChangedEventHandler(extTreeCtrl_SelectedFolderChanged_FacebookManager);
            }

            return true;
        }

        /// <summary>
        /// Keeps the manager and the radios in step with the browser. When the new path lies under
        /// the download root and the manager runs, the manager is told about the matching node, or
        /// the flag is cleared so the next list update finds the nearest one. Leaving the download
        /// tree while Facebook is checked switches to Local. Entering it while unchecked switches
        /// to Facebook, whose SetFacebookMode moves the selection to the download root.
        /// </summary>
        private void extTreeCtrl_SelectedFolderChanged_FacebookManager(object sender, TelbeLia.Controls.FileBrowser.SelectedFolderChangedEventArgs e)
        {
            bool bSwitchToFacebook = false;

            if (m_facebookRootPath != null)
            {
                // Matches the root path anywhere inside e.Path, not only as a prefix.
                if (e.Path.IndexOf(m_facebookRootPath) != (-1)) // facebook path
                {
                    if (m_Manager.IsRunning)
                    {
                        bSwitchToFacebook = true;
                        int facebookMatch;
                        lock (m_SortedFacebookItems)
                        {
                            facebookMatch = m_SortedFacebookItems.IndexOfKey(e.Path);
                            if (facebookMatch == (-1))
                            {
                                m_WasFacebookInformedOfSelectedNode = false;
                            }
                            else
                            {
                                m_WasFacebookInformedOfSelectedNode = true;
                                m_Manager.SetCurentMainListNode(m_SortedFacebookItems.Values[facebookMatch]);
                            }
                        }
                        UpdateStatusBySelectedPath();
                    }
                }
            }

            if ((!bSwitchToFacebook) && radFacebook.Checked)
            {
                // Remembered so SetLockalMode reselects this folder instead of the one saved when
                // Facebook mode started.
                m_lastLocalDiskSelectedItem = extTreeCtrl.SelectedItem;
                // Each radio is unchecked before the other is checked, so the first change reaches
                // radCheckedChanged with no radio checked and only the second switches mode.
                radFacebook.Checked = false;
                radLocal.Checked = true;
            }
            else if (bSwitchToFacebook && !radFacebook.Checked)
            {
                radLocal.Checked = false;
                radFacebook.Checked = true;
            }
        }

        /// <summary>
        /// Runs on the manager's thread. For each thumbnail it makes the name safe for a file name,
        /// giving "Unknown " plus the index when nothing is left. If "&lt;owner
        /// folder&gt;\&lt;name&gt;.jpg" already exists on disk it loads that file as OriginalImage,
        /// so earlier downloads are reused. The sanitised name is written back onto the thumbnail
        /// object, and the status is refreshed at the end.
        /// </summary>
        private void m_Manager_ThumbnailListUpdated(ThumbnailData[] thumbnails)
        {
            lock (m_SortedFacebookItems)
            {
                for (int i = 0; i < thumbnails.Length; i++)
                {
                    var item = thumbnails[i];
                    item.ThumbnailName = FilterFolderBlockedChars(item.ThumbnailName);
                    if (item.ThumbnailName == string.Empty)
                        item.ThumbnailName = "Unknown " + i.ToString();

                    System.Threading.ParameterizedThreadStart thread = new System.Threading.ParameterizedThreadStart(SelectImagesCtrl_ThumbnailUpdated);

                    int pos = m_SortedFacebookItems.IndexOfValue(item.OwnerNode);
                    if (pos != (-1))
                    {
                        string path = System.IO.Path.Combine(m_SortedFacebookItems.Keys[pos], item.ThumbnailName);
                        path += ".jpg";
                        if (System.IO.File.Exists(path))
                        {
                            Bitmap img = ImageUtil.SafeOpenBitmap(path);
                            if (img != null)
                            {
                                item.OriginalImage = img;
                            }
                        }
                        else
                        { }
                    }
                }
            }

            UpdateStatusBySelectedPath();
        }

        /// <summary>
        /// Takes object so it fits ParameterizedThreadStart and ignores anything that is not a
        /// ThumbnailData. It hands a thumbnail with an image and a known owner folder to
        /// OnFacebookImageAdded, but returns early when its jpg already exists on disk.
        /// </summary>
        private void SelectImagesCtrl_ThumbnailUpdated(object obj)
        {
            if (obj == null) return;
            if (obj is ThumbnailData == false) return;
            ThumbnailData item = (ThumbnailData)obj;
            int pos = m_SortedFacebookItems.IndexOfValue(item.OwnerNode);
            Bitmap img = item.OriginalImage;
            if (img != null)
            {
                if (pos != (-1))
                {
                    string path = System.IO.Path.Combine(m_SortedFacebookItems.Keys[pos], item.ThumbnailName);
                    path += ".jpg";
                    if (System.IO.File.Exists(path))
                        return;
                    OnFacebookImageAdded(img, path);
                    UpdateStatusBySelectedPath();
                }
            }
        }

        /// <summary>
        /// Lists the new file only when its folder is exactly the browser's selected path
        /// (case-sensitive ==). ProcessFileToShow is run through Invoke because the caller is not
        /// on the UI thread, and errors from Invoke are swallowed.
        /// </summary>
        private void OnFacebookImageAdded(Bitmap image, string path)
        {
            System.Threading.ThreadStart t = new System.Threading.ThreadStart(() => ProcessFileToShow(path));
            string dirPath = System.IO.Path.GetDirectoryName(path);
            if (extTreeCtrl.SelectedItem != null)
            {
                if (dirPath == extTreeCtrl.SelectedItem.Path)
                {
                    try
                    {
                        this.Invoke(t);
                    }
                    catch (System.Exception ex)
                    {
                        string s = ex.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every subfolder (recursively) and every file inside path but keeps path itself.
        /// One failed deletion does not stop the rest and makes the result false. Failure to list
        /// path returns false at once.
        /// </summary>
        private bool CleanDirectory(string path)
        {
            bool success = true;
            try
            {
                string[] directories = System.IO.Directory.GetDirectories(path);
                string[] files = System.IO.Directory.GetFiles(path);
                for (int i = 0; i < directories.Length; i++)
                {
                    try
                    {
                        System.IO.Directory.Delete(directories[i], true);
                    }
                    catch (System.Exception ex)
                    {
                        string s = ex.Message;
                        success = false;
                    }
                }
                for (int i = 0; i < files.Length; i++)
                {
                    try
                    {
                        System.IO.File.Delete(files[i]);
                    }
                    catch (System.Exception ex)
                    {
                        string s = ex.Message;
                        success = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string s = ex.Message;
                return false;
            }
            return success;
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when called from the manager's thread. A manager that
        /// has stopped is shut down and the view falls back to Local. Otherwise the path map is
        /// rebuilt from the new tree and, if the manager has not yet been told the selected node,
        /// the nearest node is found and sent. Finally the browser's current path is reselected so
        /// it shows the newly created folders.
        /// </summary>
        private void m_Manager_MainListUpdated(MainListNode node)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new ListViewExManager.NodeUpdateHandler(m_Manager_MainListUpdated), new object[] { node });
                }
                catch (System.Exception ex)
                {
                    string s = ex.Message;
                }
            }
            else
            {
                if (!m_Manager.IsRunning)
                {
                    m_Manager.StopManager();
                    radLocal.Checked = true;
                }
                else
                {
                    if (node == null) return;
                    int position = -1;
                    lock (m_SortedFacebookItems)
                    {
                        // Cleared and rebuilt in one locked block, so readers never see a
                        // half-built map.
                        m_SortedFacebookItems.Clear();
                        InternalUpdatePaths(m_facebookRootPath, node);
                        if (!m_WasFacebookInformedOfSelectedNode)
                        {
                            if (extTreeCtrl.SelectedItem != null)
                            {
                                position = GetNearestManagerNodeIndex(extTreeCtrl.SelectedItem.Path);
                                if (position != (-1))
                                {
                                    MainListNode current = m_SortedFacebookItems.Values[position];
                                    string path = m_SortedFacebookItems.Keys[position];
                                    m_Manager.SetCurentMainListNode(current);
                                    // Only an exact path match counts as informed; a parent match
                                    // is sent but the flag stays false, so the next update tries
                                    // again.
                                    if (path == extTreeCtrl.SelectedItem.Path)
                                        m_WasFacebookInformedOfSelectedNode = true;
                                }
                            }
                        }
                    }
                    extTreeCtrl.SelectPath(extTreeCtrl.SelectedItem.Path, true);
                    UpdateStatusBySelectedPath();
                }
            }
        }
        /// <summary>
        /// Chooses the Facebook status text and progress for the selected folder; it does nothing
        /// when no folder is selected or the folder is outside the download root. In order: empty
        /// map gives connecting with animation, the root gives a prompt to pick a friend, and an
        /// unknown path gives no albums. A node without a grandparent shows album loading or an
        /// album prompt, and any deeper node reports its thumbnails.
        /// </summary>
        private void UpdateStatusBySelectedPath()
        {
            if (extTreeCtrl.SelectedItem == null) return;
            if (m_Manager.IsRunning)
            {
                string path = extTreeCtrl.SelectedItem.Path;
                if (!IsRootParent(path, m_facebookRootPath)) return;

                lock (m_SortedFacebookItems)
                {
                    if (m_SortedFacebookItems.Count == 0)
                    {
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56001,
                            "Connecting to facebook..."), -1, -1, true);
                        return;
                    }
                    if (path == m_facebookRootPath)
                    {
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56002,
                            "Please select a friend"), 0, -1, false);
                        return;
                    }
                    int pos = GetNearestManagerNodeIndex(path);
                    if (pos == (-1))
                    {
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56003,
                            "No Albums found under this name"), 0, -1, false);
                        return;
                    }
                    // isFriend is true only when the node has a grandparent; nodes directly under
                    // the top node take the branch below.
                    var node = m_SortedFacebookItems.Values[pos];
                    bool isFriend = false;
                    if (node.Parent != null) if (node.Parent.Parent != null) isFriend = true;
                    if (!isFriend)
                    {
                        if (node.WasSubNodesRefferenceDataLoaded)
                        {
                            UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56004, "Please select an album"), 0, -1, false);
                            return;
                        }
                        else
                        {
                            UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56005, "Reading friend's albums..."), -1, -1, true);
                            return;
                        }
                    }
                    if (node.ThumbnailsRefference == null)
                    {
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56006, "Retrieving picture list..."), -1, -1, true);
                        return;
                    }

                    // Counts thumbnails already updated; for example 3 of 8 shows the downloading
                    // text with the bar at 3 of 8, and 8 of 8 shows the prompt to select images.
                    var thumbnails = node.Thumbnails;

                    int totalThumbnails = thumbnails.Length;
                    int loadedThumbnails = 0;
                    for (int i = 0; i < thumbnails.Length; i++)
                        if (thumbnails[i].WasThumbnailUpdated) loadedThumbnails++;

                    if (loadedThumbnails == totalThumbnails)
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56007,
                            "Select images to add"), 0, -1, false);
                    else
                        UpdateProgress(TelbeLia.Utilities.ApplicationTexts.Global.Text(56008,
                            "Downloading pictures..."), loadedThumbnails, totalThumbnails, false);
                }
            }
        }

        /// <summary>
        /// Returns the map index of path, or else of its direct parent, or -1; only one level up is
        /// tried. For example "R\Ann\Trip\Day1" missing from the map tries "R\Ann\Trip". Callers
        /// that already hold the lock are safe because C# lock is re-entrant on the same thread.
        /// </summary>
        private int GetNearestManagerNodeIndex(string path)
        {
            int facebookMatch;
            lock (m_SortedFacebookItems)
            {
                facebookMatch = m_SortedFacebookItems.IndexOfKey(path);
                if (facebookMatch == (-1))
                {
                    string locpath = path.TrimEnd(CrossPlatform.OsUtils.DirSepChr);
                    facebookMatch = path.LastIndexOf(CrossPlatform.OsUtils.DirSepChr);
                    if (facebookMatch != (-1))
                    {
                        locpath = locpath.Substring(0, facebookMatch);
                        facebookMatch = m_SortedFacebookItems.IndexOfKey(locpath);
                    }
                }
                return facebookMatch;
            }
        }

        /// <summary>
        /// True when every separator-delimited part of parent equals the same part of child,
        /// compared case-sensitively. "C:\Facebook Downloaded\Ann" is under "C:\Facebook
        /// Downloaded", but "C:\Facebook DownloadedX" is not, because whole parts are compared
        /// rather than characters. A child with fewer parts is never under the parent.
        /// </summary>
        private bool IsRootParent(string child, string parent)
        {
            string[] childParts = child.Split(CrossPlatform.OsUtils.DirSepChr);
            string[] parentParts = parent.Split(CrossPlatform.OsUtils.DirSepChr);
            for (int i = 0; i < parentParts.Length; i++)
            {
                if (i < childParts.Length)
                {
                    if (parentParts[i] == childParts[i])
                        continue;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces every character not allowed in a file or path name, and every '.', with '_',
        /// then trims trailing underscores. For example "Trip: Paris." becomes "Trip_ Paris_" and
        /// then "Trip_ Paris". Because dots are removed, callers can append ".jpg" safely, and a
        /// name made only of such characters becomes empty.
        /// </summary>
        private string FilterFolderBlockedChars(string path)
        {
            // The blocked set is built once and cached; the SortedList serves as a duplicate-free
            // set, since the two system arrays overlap.
            if (m_invalidPathChars == null)
            {
                var tmp = new List<char>(System.IO.Path.GetInvalidFileNameChars());
                tmp.AddRange(System.IO.Path.GetInvalidPathChars());
                tmp.Add('.');
                m_invalidPathChars = new SortedList<char, char>();
                for (int i = 0; i < tmp.Count; i++)
                    if (!m_invalidPathChars.ContainsKey(tmp[i]))
                        m_invalidPathChars.Add(tmp[i], tmp[i]);
            }
            int pos = -1;
            for (int i = 0; i < path.Length; i++)
            {
                pos = m_invalidPathChars.IndexOfKey(path[i]);
                if (pos != (-1))
                    path = path.Replace(m_invalidPathChars.Values[pos], '_');                
            }
            path = path.TrimEnd('_');
            return path;
        }

        /// <summary>
        /// Mirrors currentNode's children as folders under path, recursively, and records each
        /// folder-to-node pair in the map. CreateDirectory does nothing for a folder that already
        /// exists. Two children whose sanitised names are equal share one folder, and the later
        /// child replaces the earlier one's map entry. The root path must exist, because
        /// GetDirectories throws otherwise.
        /// </summary>
        private bool InternalUpdatePaths(string path, MainListNode currentNode)
        {
            List<string> usedNames = new List<string>(System.IO.Directory.GetDirectories(path));
            MainListNode[] nodes = currentNode.ChildNodes;
            int loc = -1;
            for (int i = 0; i < nodes.Length; i++)
            {
                string nodeDisplayName = nodes[i].DisplayName;
                nodeDisplayName = FilterFolderBlockedChars(nodeDisplayName);
                string childPath = System.IO.Path.Combine(path, nodeDisplayName);
                loc = usedNames.IndexOf(childPath);
                if (loc != (-1))
                    usedNames.RemoveAt(loc);
                System.IO.Directory.CreateDirectory(childPath);
                loc = m_SortedFacebookItems.IndexOfKey(childPath);
                if (loc != (-1))
                {
                    m_SortedFacebookItems.RemoveAt(loc);
                }
                m_SortedFacebookItems.Add(childPath, nodes[i]);
                InternalUpdatePaths(childPath, nodes[i]);
            }
            return true;
        }

        /// <summary>
        /// Runs under the map lock. It prepares the manager and the download folder, returning
        /// false if either fails. It remembers the local folder only when coming from Local mode,
        /// then selects the download root with the browser's top node collapsed. It then shows the
        /// status area and the current status, and returns true.
        /// </summary>
        private bool SetFacebookMode()
        {
            lock (m_SortedFacebookItems)
            {
                if (!InitListViewExManager())
                {
                    return false;
                }
                if (!InitFacebookPath())
                {
                    return false;
                }

                trvWebFolders.Visible = false;
                extTreeCtrl.Visible = true;

                if (m_localMode == Mode.Local)
                {
                    m_lastLocalDiskSelectedItem = extTreeCtrl.SelectedItem;
                }
                else
                {
                    m_lastLocalDiskSelectedItem = null;
                }

                m_localMode = Mode.Facebook;
                extTreeCtrl.SelectPath(m_facebookRootPath, true);
                TreeNode current = extTreeCtrl.SelectedNode;
                // Walks up to the browser's top node so collapsing it folds the whole tree; the
                // root path is selected again afterwards so it stays selected and visible after
                // the collapse.
                for (; current.Parent != null; current = current.Parent) ;
                current.Collapse();
                extTreeCtrl.SelectPath(m_facebookRootPath, true);

                ShowFacebookStatus();
                UpdateStatusBySelectedPath();
                extTreeCtrl.Focus();
                extTreeCtrl.Select();

                extTreeCtrl.Invalidate();
                extTreeCtrl.Refresh();

                extTreeCtrl.Select();
                return true;
            }
        }

        /// <summary>
        /// Marshals itself onto the UI thread if needed, then shortens the picture list to leave
        /// room for the status bar and reinitialises it empty. With designer values the height
        /// becomes 4 + 436 - 17 - 10 = 413.
        /// </summary>
        private void ShowFacebookStatus()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new System.Threading.ThreadStart(this.ShowFacebookStatus));
                }
                catch
                { }
            }
            else
            {
                mplvPictures.Height = extTreeCtrl.Location.X + mplvPictures.Height
                    - m_facebookProgress.Height - 10;
                mplvPictures.Clear();
                mplvPictures.Init();
            }
        }

        /// <summary>
        /// Marshals itself onto the UI thread if needed and gives the picture list the folder
        /// browser's height again (436 with designer values).
        /// </summary>
        private void HideFacebookStatus()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new System.Threading.ThreadStart(this.HideFacebookStatus));
                }
                catch
                { }
            }
            else
            {
                mplvPictures.Height = extTreeCtrl.Height;
                mplvPictures.Init();
            }
        }

        /// <summary>
        /// Download root used in Facebook mode; null until InitFacebookPath finds a folder it can
        /// create.
        /// </summary>
        private string m_facebookRootPath = null;
        private const string FACEBOK_ROOT_FOLDER = "Facebook Downloaded";
        /// <summary>
        /// Picks a download root at the system drive's root, such as "C:\" + "Facebook Downloaded"
        /// when the system directory is on C:, creating it if needed. If that cannot be created it
        /// falls back to the same folder name under the temp path. It returns whether a usable
        /// folder was found, and a found folder is reused on later calls.
        /// </summary>
        private bool InitFacebookPath()
        {
            TelbeLia.Utilities.FileSupport.ResolveWorkingDir();

            if (m_facebookRootPath == null)
            {
                m_facebookRootPath = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                m_facebookRootPath = (System.IO.Path.Combine(m_facebookRootPath, FACEBOK_ROOT_FOLDER));
            }
            if (!System.IO.Directory.Exists(m_facebookRootPath))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(m_facebookRootPath);
                }
                catch (System.Exception ex)
                {
                    string s = ex.Message;
                    m_facebookRootPath = null;
                }
            }
            if (m_facebookRootPath == null)
            {
                try
                {
                    m_facebookRootPath = (System.IO.Path.Combine(CrossPlatform.OsUtils.GetTempPath(), FACEBOK_ROOT_FOLDER));
                    if (!System.IO.Directory.Exists(m_facebookRootPath))
                        System.IO.Directory.CreateDirectory(m_facebookRootPath);
                }
                catch (System.Exception ex)
                {
                    string s = ex.Message;
                    m_facebookRootPath = null;
                }
            }
            return m_facebookRootPath != null;
        }

        /// <summary>
        /// Each argument changes state only when set: a null status keeps the text, maxProgress
        /// must be above 0, progress must be 0 or more, and a null doWaitProgress leaves the
        /// animation as it is. The bar is always redrawn at the end.
        /// </summary>
        private void UpdateProgress(string status, int progress, int maxProgress, bool? doWaitProgress)
        {
            if (status != null) m_CurrentFacebookStatus = status;
            if (maxProgress > 0) m_FacebookProgressManager.MaxProgress = maxProgress;
            if (progress >= 0) m_FacebookProgressManager.CurrentProgress = progress;
            if (doWaitProgress != null) UpdateAutoProgress(doWaitProgress.Value);
            UpdateProgress();
        }
        /// <summary>
        /// Starting creates the 100 ms repeating timer on first use. When the bar's maximum is
        /// under 30 it raises it to 50 so the animation has steps. Stopping only halts a running
        /// timer and keeps the bar where it is.
        /// </summary>
        private void UpdateAutoProgress(bool doWaitProgress)
        {
            if (doWaitProgress)
            {
                if (m_AutoFacebookProgressTimer == null)
                {
                    m_AutoFacebookProgressTimer = new System.Timers.Timer();
                    m_AutoFacebookProgressTimer.Interval = 100;
                    m_AutoFacebookProgressTimer.AutoReset = true;
                    m_AutoFacebookProgressTimer.Elapsed += OnAutoProgressUpdateElapsed;
                }
                if (!m_AutoFacebookProgressTimer.Enabled)
                {
                    if(m_facebookProgress.Maximum<30)
                        UpdateProgress(null, -1, 50, null);
                    m_AutoFacebookProgressTimer.Start();
                }
            }
            else
            {
                if (m_AutoFacebookProgressTimer != null)
                    if (m_AutoFacebookProgressTimer.Enabled)
                        m_AutoFacebookProgressTimer.Stop();
            }
        }

        /// <summary>
        /// Advances the bar by one and wraps to 0 when it reaches the maximum; with a maximum of
        /// 50, 49 becomes 50 and 50 becomes 0.
        /// </summary>
        private void OnAutoProgressUpdateElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            int position = m_FacebookProgressManager.CurrentProgress;
            if (position == m_FacebookProgressManager.MaxProgress)
                position = 0;
            else position++;
            UpdateProgress(null, position, -1, null);
        }

        /// <summary>
        /// Copies the stored status, maximum and value to the controls on the UI thread,
        /// re-invoking itself from other threads. Maximum is set before Value because ProgressBar
        /// throws ArgumentOutOfRangeException for a value outside 0..Maximum.
        /// </summary>
        private void UpdateProgress()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new System.Threading.ThreadStart(this.UpdateProgress));
                }
                catch (System.Exception ex)
                {
                    string s = ex.Message;
                }
            }
            else
            {
                m_facebookStatus.Text = m_CurrentFacebookStatus;
                m_facebookProgress.Maximum = m_FacebookProgressManager.MaxProgress;
                m_facebookProgress.Value = m_FacebookProgressManager.CurrentProgress;
            }
        }

        /// <summary>
        /// Removes the selected album pictures, as btnRemovePictures_Click does.
        /// </summary>
        private void imagePushButtonCtrl1_Click(object sender, EventArgs e)
        {
            OnRemovePictures();
        }

        /// <summary>
        /// Passes false for zoomOut, so the source list gets fewer, larger cells; 3x3 becomes 2x2.
        /// </summary>
        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            this.Zoom(mplvPictures, false);
        }

        /// <summary>
        /// Passes true for zoomOut, so the source list gets more, smaller cells; 3x3 becomes 4x4.
        /// </summary>
        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            this.Zoom(mplvPictures, true);
        }

        /// <summary>
        /// Album list zoom in: 2x5 becomes 1x3.
        /// </summary>
        private void btnAlbumPicZoomIn_Click(object sender, EventArgs e)
        {
            this.Zoom(mplvAlbumPictures, false);
        }

        /// <summary>
        /// Album list zoom out: 1x3 becomes 2x5.
        /// </summary>
        private void btnAlbumPicZoomOut_Click(object sender, EventArgs e)
        {
            this.Zoom(mplvAlbumPictures, true);
        }

        /// <summary>
        /// Every new web folder selection reloads the source list from that folder's images.
        /// </summary>
        private void trvWebFolders_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.OnSharedFolderSelect();
        }

        private void btnRemovePictures_Click(object sender, EventArgs e)
        {
            OnRemovePictures();
        }
        /// <summary>
        /// Local folder to reselect when leaving Facebook mode; SetLockalMode clears it after use.
        /// </summary>
        private ShellItem m_lastLocalDiskSelectedItem = null;
        /// <summary>
        /// True once the manager has been told the node that exactly matches the browser's selected
        /// folder; while false, m_Manager_MainListUpdated keeps looking for the nearest node.
        /// </summary>
        private bool m_WasFacebookInformedOfSelectedNode = false;
        /// <summary>
        /// Lazily built set of characters FilterFolderBlockedChars replaces; null until first use.
        /// </summary>
        private SortedList<char, char> m_invalidPathChars = null;

        #endregion

    }
}
