/*
 * A Windows Forms dialog that shows index print or contact sheet folders in a list view and lets
 * the user pick one or more of them. On Load, BuildListView takes IndexPages if the caller set it,
 * or else scans IndexPageFolder. It then drops every entry whose name is in ExcludeList and passes
 * the rest to IndexPageListViewBuilder to fill the list. The entry in IndexPage is preselected. OK
 * or a double-click writes the selection back to IndexPages and IndexPage and closes the dialog
 * with DialogResult.OK, so callers set these properties before showing it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using System.IO;
using static TelbeLia.Utilities.Win32Api;

using TelbeLia.Objects;

namespace TelbeLia.Utilities {
    public class IndexPageDlg : System.Windows.Forms.Form {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.ListView listView;
        public System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemLargeIcon;
        private System.Windows.Forms.MenuItem menuItemDetails;
        private System.Windows.Forms.MenuItem menuItemList;
        private System.Windows.Forms.MenuItem menuItemSmallIcon;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private IndexPageListViewBuilder _builder = null;

        public IndexPageDlg() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ApplicationTexts.Global.SetDialogTexts(this);
            ApplicationTexts.Global.SetMenuTexts(contextMenu, "TelbeLiaShared.IndexPageDlg.contextMenu");
            this.Icon = Shell.ShAppIcon;
            // Field initializers run before this body, so the name list already exists here and
            // the new dialog starts with no exclusions.
            if (_exclude_list_names != null)
                _exclude_list_names.Clear();
            // The builder fills the list view in BuildListView, and AddEmptyItemToListView reads
            // its image sizes.
            _builder = new IndexPageListViewBuilder();
            _builder.ListView = listView;
        }

        /// <summary>
        /// Only the designer controls are created; the localised texts, the shell icon and the list
        /// view builder set up by the parameterless constructor are left out.
        /// </summary>
        public IndexPageDlg(bool forTexts) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IndexPageDlg));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelButton = new System.Windows.Forms.Panel();
            this.panelControl = new System.Windows.Forms.Panel();
            this.listView = new System.Windows.Forms.ListView();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemLargeIcon = new System.Windows.Forms.MenuItem();
            this.menuItemDetails = new System.Windows.Forms.MenuItem();
            this.menuItemList = new System.Windows.Forms.MenuItem();
            this.menuItemSmallIcon = new System.Windows.Forms.MenuItem();
            this.panelMain.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.Location = new System.Drawing.Point(544, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(624, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelButton);
            this.panelMain.Controls.Add(this.panelControl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(712, 510);
            this.panelMain.TabIndex = 75;
            // 
            // panelButton
            // 
            this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.panelButton.BackColor = System.Drawing.SystemColors.Control;
            this.panelButton.Controls.Add(this.btnCancel);
            this.panelButton.Controls.Add(this.btnOK);
            this.panelButton.Location = new System.Drawing.Point(0, 467);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(712, 42);
            this.panelButton.TabIndex = 1;
            this.panelButton.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButton_Paint);
            // 
            // panelControl
            // 
            this.panelControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.panelControl.Controls.Add(this.listView);
            this.panelControl.Location = new System.Drawing.Point(0, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(712, 468);
            this.panelControl.TabIndex = 3;
            // 
            // listView
            // 
            this.listView.Anchor = (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.listView.ContextMenu = this.contextMenu;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(8, 8);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(696, 452);
            this.listView.TabIndex = 75;
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLargeIcon,
            this.menuItemDetails,
            this.menuItemList,
            this.menuItemSmallIcon});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuItemLargeIcon
            // 
            this.menuItemLargeIcon.Index = 0;
            this.menuItemLargeIcon.RadioCheck = true;
            this.menuItemLargeIcon.Text = "Thumbnails";
            this.menuItemLargeIcon.Click += new System.EventHandler(this.menuItemLargeIcon_Click);
            // 
            // menuItemDetails
            // 
            this.menuItemDetails.Index = 1;
            this.menuItemDetails.RadioCheck = true;
            this.menuItemDetails.Text = "Details";
            this.menuItemDetails.Click += new System.EventHandler(this.menuItemDetails_Click);
            // 
            // menuItemList
            // 
            this.menuItemList.Index = 2;
            this.menuItemList.RadioCheck = true;
            this.menuItemList.Text = "List";
            this.menuItemList.Visible = false;
            this.menuItemList.Click += new System.EventHandler(this.menuItemList_Click);
            // 
            // menuItemSmallIcon
            // 
            this.menuItemSmallIcon.Index = 3;
            this.menuItemSmallIcon.RadioCheck = true;
            this.menuItemSmallIcon.Text = "Small icon ";
            this.menuItemSmallIcon.Visible = false;
            this.menuItemSmallIcon.Click += new System.EventHandler(this.menuItemSmallIcon_Click);
            // 
            // IndexPageDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(712, 510);
            this.Controls.Add(this.panelMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(720, 544);
            this.Name = "IndexPageDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select  index print/contact sheet ";
            this.Load += new System.EventHandler(this.IndexPageDlg_Load);
            this.panelMain.ResumeLayout(false);
            this.panelButton.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The setter enumerates the value, so it must not be null. Changing it after Load has no
        /// visible effect until BuildListView runs again.
        /// </summary>
        public ArrayList ExcludeList {
            get {
                return _exclude_list;
            }
            set {
                _exclude_list = value;
                _exclude_list_names.Clear();
                foreach (IndexPageData data in _exclude_list) {
                    _exclude_list_names.Add(data.Name);
                }
                // The names must be sorted with the same comparer that BuildListView passes to
                // BinarySearch, or lookups can miss. For example, "b" and "A" sort to "A", "b"
                // because case is ignored.
                _exclude_list_names.Sort(_comparer);
            }
        }

        /// <summary>
        /// Before Load this holds the candidates, and null means scan the folder. After
        /// BuildListView it holds the filtered entries, and after OK it holds only the selected
        /// ones.
        /// </summary>
        public ArrayList IndexPages {
            get {
                return _include_list;
            }
            set {
                _include_list = value;
            }
        }

        public string IndexPageFolder = string.Empty;

        /// <summary>
        /// Only direct subfolders are checked, and a folder such as "Summer" counts only if it
        /// contains "Summer.cst". A missing folder gives an empty list.
        /// </summary>
        public ArrayList BuildIndexPageList() {
            ArrayList items = new ArrayList();
            if (Directory.Exists(IndexPageFolder)) {
                DirectoryInfo[] subDirs = new DirectoryInfo(this.IndexPageFolder).GetDirectories();
                foreach (DirectoryInfo sdi in subDirs) {
                    string cstFile = Path.Combine(sdi.FullName, sdi.Name + ".cst");
                    if (File.Exists(cstFile) ) {
                        IndexPageData fd = new IndexPageData();
                        fd.Name = sdi.Name;
                        items.Add(fd);
                    }
                }
            }
            return items;
        }

        public void BuildListView() {
            ArrayList items;
            if (_include_list == null) {
                items = this.BuildIndexPageList();
            }
            else {
                items = _include_list;
            }
            // A fresh list receives the survivors, so the list the caller passed in is not altered
            // by the filtering.
            _include_list = new ArrayList();
            foreach (IndexPageData data in items) {
                // A negative BinarySearch result means the name is not excluded. Because the
                // comparison ignores case, excluding "summer" also drops "Summer".
                if (_exclude_list_names.BinarySearch(data.Name, _comparer) < 0) {
                    _include_list.Add(data);
                }
            }
            listView.Items.Clear();
            _builder.IndexPageFolder = IndexPageFolder;
            // When nothing survives, the builder is skipped and the list stays empty apart from an
            // optional empty item.
            if (_include_list.Count > 0) {
                _builder.AddItems(_include_list);
                if (_index_page != null) {
                    foreach (ListViewItem item in listView.Items) {
                        if (item.Tag is IndexPageData) {
                            // The assignment inside the condition selects the item exactly when
                            // its name matches IndexPage, ignoring case, and scrolls the match
                            // into view.
                            if (item.Selected = string.Compare(((IndexPageData)item.Tag).Name, _index_page.Name, true, CultureInfo.InvariantCulture) == 0) {
                                listView.EnsureVisible(item.Index);
                            }
                        }
                        else {
                            item.Selected = false;
                        }
                    }
                }
            }
            // This runs after the real items are added, and the empty item is inserted at index 0,
            // so it always appears first. Its Tag stays null.
            if (_allow_select_empty_item)
                this.AddEmptyItemToListView();
            return;
        }

        /// <summary>
        /// If nothing is selected, the method does nothing and the dialog stays open. Selected
        /// items whose Tag is not IndexPageData, such as the empty item, add nothing to IndexPages.
        /// </summary>
        private void OnOK_Click() {
            if (listView.SelectedItems.Count > 0) {
                _include_list.Clear();
                foreach (ListViewItem item in listView.SelectedItems) {
                    if (item.Tag is IndexPageData)
                        _include_list.Add((IndexPageData)item.Tag);
                }
                // IndexPage becomes the first selected entry. It becomes null when that entry is
                // the empty item, which tells the caller that "no index page" was chosen.
                if (listView.SelectedItems[0].Tag is IndexPageData) {
                    _index_page = (IndexPageData)listView.SelectedItems[0].Tag;
                }
                else {
                    _index_page = null;
                }
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private System.Collections.ArrayList _exclude_list = null;
        private System.Collections.ArrayList _exclude_list_names = new System.Collections.ArrayList();
        private System.Collections.ArrayList _include_list = null;
        /// <summary>
        /// The comparer ignores case, uses the invariant culture, and compares the ToString results
        /// of both objects.
        /// </summary>
        private StringComparer _comparer = new StringComparer();

        private void btnOK_Click(object sender, System.EventArgs e) {
            this.OnOK_Click();
        }
        private bool _allow_select_empty_item = false;
        protected void AddEmptyItemToListView() {
            // The empty item is added only when the sample image file exists. If it is missing,
            // the index stays -1 and no item is inserted.
            int imageIndex = -1;
            if (File.Exists(IImageBuilder.EMPTY_SAMPLE)) {
                imageIndex = listView.LargeImageList.Images.Add(IImageBuilder.BuildImage(IImageBuilder.EMPTY_SAMPLE, _builder.ImageBuilder.LargeImageSize), Color.Transparent);
                // The image is added to both lists so that their indices stay equal, because an
                // item has a single image index that is used in every view.
                listView.SmallImageList.Images.Add(IImageBuilder.BuildImage(IImageBuilder.EMPTY_SAMPLE, _builder.ImageBuilder.SmallImageSize), Color.Transparent);
            }
            if (imageIndex != -1) {
                ListViewItem item = listView.Items.Insert(0, string.Empty, imageIndex);
                // The caption goes into the first subitem, so it appears only in a details column,
                // and the item's own text stays empty.
                item.SubItems.Add(ApplicationTexts.Global.Text(100));
            }
        }

        /// <summary>
        /// Draws a dark line with a light line just below it across the top of the button panel,
        /// forming an etched separator. With a border width of 1, the lines fall at y = 1 and y =
        /// 2.
        /// </summary>
        private void panelButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            System.Drawing.Color ltcornerColor = ControlPaint.Light(System.Drawing.SystemColors.Control);
            System.Drawing.Color rbcornerColor = ControlPaint.DarkDark(System.Drawing.SystemColors.Control);
            int borderWidth = SystemInformation.BorderSize.Width;
            using (Pen rbPen = new Pen(rbcornerColor, borderWidth))
                e.Graphics.DrawLine(rbPen, new Point(0, borderWidth), new Point(panelButton.Width, borderWidth));
            using (Pen ltPen = new Pen(ltcornerColor, borderWidth))
                e.Graphics.DrawLine(ltPen, new Point(0, 2*borderWidth), new Point(panelButton.Width, 2*borderWidth));
        }

        private void IndexPageDlg_Load(object sender, System.EventArgs e) {
            BuildListView();
        }

        /// <summary>
        /// All four checks are cleared before the current view's item is checked, so exactly one
        /// radio mark follows ListView.View. This runs on popup and after every view change.
        /// </summary>
        private void SetRadioCheck() {
            menuItemDetails.Checked = menuItemSmallIcon.Checked = menuItemList.Checked = menuItemLargeIcon.Checked = false;
            switch (listView.View) {
                case View.Details:
                    menuItemDetails.Checked = true;
                    break;
                case View.LargeIcon:
                    menuItemLargeIcon.Checked = true;
                    break;
                case View.List:
                    menuItemList.Checked = true;
                    break;
                case View.SmallIcon:
                    menuItemSmallIcon.Checked = true;
                    break;
            }
        }

        private void contextMenu_Popup(object sender, System.EventArgs e) {
            SetRadioCheck();
        }

        private void menuItemDetails_Click(object sender, System.EventArgs e) {
            listView.View = View.Details;
            SetRadioCheck();
        }

        private void menuItemLargeIcon_Click(object sender, System.EventArgs e) {
            listView.View = View.LargeIcon;
            SetRadioCheck();
        }

        private void menuItemList_Click(object sender, System.EventArgs e) {
            listView.View = View.List;
            SetRadioCheck();
        }

        private void menuItemSmallIcon_Click(object sender, System.EventArgs e) {
            listView.View = View.SmallIcon;
            SetRadioCheck();
        }

        /// <summary>
        /// When this is true, OK can return several entries in IndexPages, while IndexPage still
        /// holds only the first one.
        /// </summary>
        public bool AllowMutliselect {
            get {
                return listView.MultiSelect;
            }
            set {
                listView.MultiSelect = value;
            }
        }

        /// <summary>
        /// Only BuildListView reads this flag, so it must be set before Load to take effect.
        /// </summary>
        public bool AllowSelectEmptyItem {
            get {
                return _allow_select_empty_item;
            }
            set {
                _allow_select_empty_item = value;
            }
        }

        private void listView_DoubleClick(object sender, System.EventArgs e) {
            this.OnOK_Click();
        }

        /// <summary>
        /// On input, this names the entry to preselect, matched by name and ignoring case; after
        /// OK, it holds the first selected entry.
        /// </summary>
        private IndexPageData _index_page = null;
        public IndexPageData IndexPage {
            get {
                return _index_page;
            }
            set {
                _index_page = value;
            }
        }

        /// <summary>
        /// Used both to sort the excluded names and to search them.
        /// </summary>
        private class StringComparer : IComparer {
            public int Compare(object x, object y) {
                return string.Compare(x.ToString(), y.ToString(), true, CultureInfo.InvariantCulture);
            }
        }
    }
}
