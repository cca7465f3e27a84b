/*
 * Lets the user pick an order from a folder tree: choosing a folder fills the list with FTP-format
 * order subfolders and CD-format zip files found in it, and marks each as loaded when the database
 * returns an ID for it. Choosing a single list row records that order's path and type. The OK
 * button is enabled only while that order still exists in its format and has no database ID.
 * Callers read Order and OrderPath after the dialog closes; StartupPath sets where the tree opens
 * and is updated to the folder of the last chosen row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using TelbeLia.Controls.FileBrowser;
using TelbeLia.Database;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;
using static TelbeLia.Utilities.AlbumOrderLoader;
using AlbumMaker.Utils;


namespace AlbumMaker.Dialogs
{
    public class LoadOrderDlg : Form
    {
        /// <summary>
        /// Type of the current choice; None keeps OK disabled, and the other two values decide how
        /// EnableOkButton checks _orderPath.
        /// </summary>
        private AlbumOrderLoader.OrderType _orderType = AlbumOrderLoader.OrderType.None;
        private string _orderPath = string.Empty;
        /// <summary>
        /// Folder whose contents the list shows; BuldOrderView compares against it so it can skip a
        /// rebuild when the new folder has the same parent.
        /// </summary>
        private string _orderRoot = string.Empty;
        private string _startupPath = string.Empty;
        private CommonData _commonData = null;

        /// <summary>
        /// Builds only the controls: texts are not set and _commonData stays null, while the
        /// list-building and OK-check methods read _commonData.DataBase.
        /// </summary>
        public LoadOrderDlg(bool texts)
        {
            InitializeComponent();
        }
        public LoadOrderDlg(CommonData commonData)
        {
            InitializeComponent();

            Global.SetDialogTexts(this);

            _commonData = commonData;
        }
        #region Properties
        public AlbumOrderLoader.OrderType Order
        {
            get { return _orderType; }
        }
        public string OrderPath
        {
            get { return _orderPath; }
        }
        #endregion
        #region Helpers
        [DllImport("shell32.dll")]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);
        private void ClearOrderView()
        {
            ltvOrders.Items.Clear();
        }
        /// <summary>
        /// True when the folder directly holds at least one .zip file; any exception, such as a
        /// missing or unreadable folder, gives false.
        /// </summary>
        private bool IsCdOrderFolder(string folder)
        {
            bool result=false;
            try
            {
                result = (new DirectoryInfo(folder)).GetFiles("*.zip", SearchOption.TopDirectoryOnly).Length>0;
            }
            catch (Exception)
            { result = false; }
            return result;
        }
        /// <summary>
        /// The FTP check runs first, so a folder that passes both checks counts as FTP.
        /// </summary>
        private AlbumOrderLoader.OrderType GetOrderType(string folder)
        {
            AlbumOrderLoader.OrderType result = AlbumOrderLoader.OrderType.None;
            if (FtpOrderUtil.IsFtpOrderFolder(folder))
                result = AlbumOrderLoader.OrderType.FTPOrderFormat;
            else
                if (IsCdOrderFolder(folder))
                    result = AlbumOrderLoader.OrderType.CDOrderFormat;
                else
                    result = AlbumOrderLoader.OrderType.None;
            return result;
        }
        #endregion
        #region StartupPath
        public string StartupPath
        {
            get { return _startupPath; }
            set { _startupPath = value; }
        }
        #endregion
        #region Fill Views
        #region Dir Size
        /// <summary>
        /// Adds the lengths of all files in the tree below dirInfo into size, recursing into
        /// subfolders, and returns the running total; an unreadable subfolder throws to the caller.
        /// </summary>
        private long GetFolderSize(DirectoryInfo dirInfo, ref long size)
        {
            FileSystemInfo[] infos = dirInfo.GetFileSystemInfos();
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i] is FileInfo)
                    size += (infos[i] as FileInfo).Length;
                else
                    if (infos[i] is DirectoryInfo)
                        GetFolderSize(infos[i] as DirectoryInfo, ref size);
            }
            return size;
        }
        private long GetFolderSize(DirectoryInfo dirInfo)
        {
            long size=0L;
            GetFolderSize(dirInfo, ref size);
            return size;
        }
        #endregion
        /// <summary>
        /// One list row per order. The size is bytes divided by 1024 twice and shown in MB with up
        /// to three decimals, so 5,242,880 bytes gives 5; zero or less shows "---". The tag is the
        /// order's FileSystemInfo.
        /// </summary>
        private void AddItem(string orderId, string orderFormat, bool loaded, long orderSize,object tag)
        {
            ListViewItem item = ltvOrders.Items.Add(new ListViewItem
                (
                    new string[] 
		                { 
			                orderId, 
			                orderFormat,
			                loaded?_yes:_no,
                            orderSize>0L?string.Format("{0:### ### ##0.### (MB)}", orderSize / 1024f / 1024f):"---"
		                }
                ));
            item.Tag = tag;
            // Orders already in the database are drawn in grey text.
            item.ForeColor = Color.FromName((loaded?KnownColor.GrayText:KnownColor.WindowText).ToString());
        }
        /// <summary>
        /// One row per immediate subfolder that passes the FTP order check, with an empty format
        /// column; tagging with the DirectoryInfo lets ltvOrders_SelectedIndexChanged tell these
        /// rows from zip rows.
        /// </summary>
        private void BuildFtpOrderView(string folder)
        {
            DBOrder dbOrder = new DBOrder(_commonData.DataBase.Handle);
            DirectoryInfo[] dirs = (new DirectoryInfo(folder)).GetDirectories();
            for (int i = 0; i < dirs.Length; i++)
            {
                if (FtpOrderUtil.IsFtpOrderFolder(dirs[i].FullName))
                {
                    AddItem(dirs[i].Name,
                            string.Empty,
                            dbOrder.ReadOrderID(dirs[i].Name)>0L,
                            GetFolderSize(dirs[i]),
                            dirs[i]);
                }
            }
        }
        /// <summary>
        /// Zip files are listed only when the folder is not itself an FTP order folder.
        /// </summary>
        private void BuildCDOrderView(string folder)
        {
            DBOrder dbOrder = new DBOrder(_commonData.DataBase.Handle);
            if (!FtpOrderUtil.IsFtpOrderFolder(folder))
            {
                FileInfo[] files = (new DirectoryInfo(folder)).GetFiles("*.zip");
                for (int i = 0; i < files.Length; i++)
                {
                    // The order ID is the file name without extension up to the first
                    // FTP_SEPARATOR_B, or the whole name when it holds no separator.
                    string orderId = Path.GetFileNameWithoutExtension(files[i].Name).Split(UpdateManagerAgent.FTP_SEPARATOR_B)[0];
                    AddItem(orderId,
                            _yes,
                            dbOrder.ReadOrderID(orderId) > 0L,
                            files[i].Length,
                            files[i]);
                }
            }
        }
        /// <summary>
        /// Acts only when folder is an FTP order folder: it selects the row whose tag path matches
        /// it, ignoring case, and deselects every other row.
        /// </summary>
        private void SelectOrder(string folder)
        {
            if (FtpOrderUtil.IsFtpOrderFolder(folder))
                foreach (ListViewItem item in ltvOrders.Items)
                {
                    if (item.Tag is FileSystemInfo)
                        item.Selected = string.Compare(folder, (item.Tag as FileSystemInfo).FullName, true, CultureInfo.InvariantCulture) == 0;
                    else
                        item.Selected = false;
                }
        }
        /// <summary>
        /// A folder that is an FTP order becomes the chosen order and its parent becomes the list
        /// root; the list is rebuilt only when that parent differs from _orderRoot. So choosing
        /// C:\Orders\A and then C:\Orders\B keeps the list and only moves the selection. Any other
        /// folder clears the choice, becomes the root itself and is always rebuilt.
        /// </summary>
        private void BuldOrderView(string folder)
        {
            bool updateViewState = false;
            if (GetOrderType(folder) == AlbumOrderLoader.OrderType.FTPOrderFormat)
            {
                _orderType = AlbumOrderLoader.OrderType.FTPOrderFormat;
                _orderPath = folder;
                // The assignment inside the condition records whether the parent changed, which
                // decides the rebuild below.
                if(updateViewState = string.Compare(_orderRoot, Path.GetDirectoryName(folder), true, CultureInfo.InvariantCulture)!=0)
                    _orderRoot = Path.GetDirectoryName(folder);
            }
            else
            {
                updateViewState = true;
                _orderType = AlbumOrderLoader.OrderType.None;
                _orderPath = string.Empty;
                _orderRoot = folder;
            }
            if (updateViewState)
            {
                ClearOrderView();

                // Both builders scan the same root, so FTP subfolders and zip files appear
                // together in one list.
                BuildFtpOrderView(_orderRoot);
                BuildCDOrderView(_orderRoot);
            }
            SelectOrder(_orderPath);
        }
        #endregion
        #region Selection changed
        /// <summary>
        /// An empty or missing path clears the list; any exception is reported and the list
        /// cleared, and the OK state is checked again in every case.
        /// </summary>
        private void extTreeFolders_ExpTreeNodeSelected(object sender, SelectedFolderChangedEventArgs e)
        {
            string folder = string.Empty;
            try
            {
                if (e != null)
                    if (!string.IsNullOrEmpty(e.Path))
                        folder = e.Path;

                if ((!string.IsNullOrEmpty(folder)) && Directory.Exists(folder))
                {
                    BuldOrderView(folder);
                    EnableOkButton();
                }
                else
                    ClearOrderView();
            }
            catch (Exception ex)
            {
                string exMsg=ex.Message;

                GeneralUtils.OnException(ex);
                
                ClearOrderView();
            }
            EnableOkButton();
        }
        #region EnableOkButton
        /// <summary>
        /// OK is allowed only when the chosen order still exists in its format and ReadOrderID
        /// returns zero or less for its ID. The FTP ID is the folder name; the CD ID comes from the
        /// zip name, as in BuildCDOrderView. Returns the final enabled state.
        /// </summary>
        bool EnableOkButton()
        {
            string orderID;
            switch (_orderType)
            {
                case AlbumOrderLoader.OrderType.None:
                    btnOK.Enabled = false;
                    break;
                case AlbumOrderLoader.OrderType.FTPOrderFormat:
                    bool result;
                    // Disabled at once when the path no longer passes the FTP order check; the
                    // database is read only when it passes.
                    btnOK.Enabled = result=FtpOrderUtil.IsFtpOrderFolder(_orderPath);
                    if(result)
                        btnOK.Enabled = (new DBOrder(_commonData.DataBase.Handle)).ReadOrderID(Path.GetFileName(_orderPath)) <= 0L;
                    break;
                case AlbumOrderLoader.OrderType.CDOrderFormat:
                    // The assignment inside the condition disables OK when the file is missing or
                    // lacks a .zip ending, compared without regard to case.
                    if (btnOK.Enabled = File.Exists(_orderPath) && _orderPath.EndsWith(".zip", true, CultureInfo.InvariantCulture))
                    {
                        orderID = Path.GetFileNameWithoutExtension(_orderPath).Split(UpdateManagerAgent.FTP_SEPARATOR_B)[0];
                        btnOK.Enabled = (new DBOrder(_commonData.DataBase.Handle)).ReadOrderID(orderID) <= 0L;
                    }
                    break;
            }
            return btnOK.Enabled;
        }
        #endregion
        /// <summary>
        /// A row counts only when exactly one is selected; none or several leave the type None and
        /// the path empty. The finally block always writes both fields, even after an exception.
        /// </summary>
        private void ltvOrders_SelectedIndexChanged(object sender, EventArgs e)
        {
            string orderPath = string.Empty;
            AlbumOrderLoader.OrderType orderType = AlbumOrderLoader.OrderType.None;
            try
            {
                if (ltvOrders.SelectedItems.Count == 1)
                {
                    if (ltvOrders.SelectedItems[0].Tag is DirectoryInfo)
                    {
                        orderPath = (ltvOrders.SelectedItems[0].Tag as DirectoryInfo).FullName;
                        orderType = AlbumOrderLoader.OrderType.FTPOrderFormat;
                    }
                    else
                        if (ltvOrders.SelectedItems[0].Tag is FileInfo)
                        {
                            orderPath = (ltvOrders.SelectedItems[0].Tag as FileInfo).FullName;
                            orderType = AlbumOrderLoader.OrderType.CDOrderFormat;
                        }
                }
            }
            catch (Exception ex)
            {
                GeneralUtils.OnException(ex);
                orderPath = String.Empty;
                orderType = AlbumOrderLoader.OrderType.None;
            }
            finally
            {
                _orderType = orderType;
                if (!string.IsNullOrEmpty(_orderPath = orderPath))
                    _startupPath = Path.GetDirectoryName(_orderPath);
                EnableOkButton();
            }
        }
        #endregion
        #region Events handlers
        /// <summary>
        /// Opens the tree at StartupPath; errors are reported, not thrown, so the dialog still
        /// shows.
        /// </summary>
        private void LoadOrderDlg_Load(object sender, EventArgs e)
        {
            try
            {
                extTreeFolders.SelectPath(_startupPath, true);
            }
            catch (Exception ex)
            {
                string exMsg=ex.Message;

                GeneralUtils.OnException(ex);
            }
        }
        #region Data members
        /// <summary>
        /// Texts for the Loaded column, set by field initialisers before the constructor body runs.
        /// </summary>
        private string _yes = Global.Text(70);
        private string _no = Global.Text(71);
        #endregion
        #endregion
        #region InitializeComponent
        private Button btnOK;
        private Button btnCancel;
        private SplitContainer splitContainer;
        private TelbeLia.Controls.FileBrowser.FolderBrowser extTreeFolders;
        private ListView ltvOrders;
        private ColumnHeader chOrder;
        private ColumnHeader chFormat;
        private ColumnHeader chLoaded;
        private ColumnHeader chSize;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.extTreeFolders = new TelbeLia.Controls.FileBrowser.FolderBrowser();
            this.ltvOrders = new System.Windows.Forms.ListView();
            this.chOrder = new System.Windows.Forms.ColumnHeader();
            this.chFormat = new System.Windows.Forms.ColumnHeader();
            this.chLoaded = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(644, 428);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(725, 428);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer.Location = new System.Drawing.Point(6, 6);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.extTreeFolders);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.ltvOrders);
            this.splitContainer.Size = new System.Drawing.Size(794, 411);
            this.splitContainer.SplitterDistance = 316;
            this.splitContainer.TabIndex = 2;
            // 
            // extTreeFolders
            // 
            this.extTreeFolders.AllowDrop = true;
            this.extTreeFolders.Cursor = System.Windows.Forms.Cursors.Default;
            this.extTreeFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.extTreeFolders.Location = new System.Drawing.Point(0, 0);
            this.extTreeFolders.Name = "extTreeFolders";
            this.extTreeFolders.Size = new System.Drawing.Size(316, 411);
            this.extTreeFolders.TabIndex = 13;
            this.extTreeFolders.SelectedFolderChanged += new TelbeLia.Controls.FileBrowser.SelectedFolderChangedEventHandler(this.extTreeFolders_ExpTreeNodeSelected);
            // 
            // ltvOrders
            // 
            this.ltvOrders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chOrder,
            this.chFormat,
            this.chLoaded,
            this.chSize});
            this.ltvOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ltvOrders.FullRowSelect = true;
            this.ltvOrders.Location = new System.Drawing.Point(0, 0);
            this.ltvOrders.Name = "ltvOrders";
            this.ltvOrders.Size = new System.Drawing.Size(474, 411);
            this.ltvOrders.TabIndex = 0;
            this.ltvOrders.UseCompatibleStateImageBehavior = false;
            this.ltvOrders.View = System.Windows.Forms.View.Details;
            this.ltvOrders.SelectedIndexChanged += new System.EventHandler(this.ltvOrders_SelectedIndexChanged);
            // 
            // chOrder
            // 
            this.chOrder.Text = "Order";
            this.chOrder.Width = 200;
            // 
            // chFormat
            // 
            this.chFormat.Text = "Zip ";
            // 
            // chLoaded
            // 
            this.chLoaded.Text = "Loaded";
            // 
            // chSize
            // 
            this.chSize.Text = "Size";
            this.chSize.Width = 130;
            // 
            // LoadOrderDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(806, 461);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "LoadOrderDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Load order";
            this.Load += new System.EventHandler(this.LoadOrderDlg_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
	}
}
