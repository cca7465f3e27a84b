/*
 * Modal dialog that lists mask images from a folder, lets the user pick one and can copy new .png
 * masks into that folder. Callers set MasksFolder, Mask and AllowMasksAddition before showing it.
 * OnLoad then loads the texts, prepares the open-file dialog, fills the list through
 * MaskSampleListVeiwBuilder and preselects the current mask. Selection changes keep Mask in step
 * with the list; OK, Enter or a double click closes the dialog with DialogResult.OK only when one
 * item is selected. Sample derives a .jpg path next to the chosen mask, and context-menu items
 * switch the list view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Globalization;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Summary description for SelectMaskDlg.
    /// </summary>
    public class SelectMaskDlg : System.Windows.Forms.Form
    {
        #region Data members

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelButtom;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Panel panelCntl;

        /// <summary>
        /// View-switch menu items; their texts start empty and are filled in OnLoad.
        /// </summary>
        private System.Windows.Forms.MenuItem mnuItmLargeIcon;
        private System.Windows.Forms.MenuItem mnuItmDetails;
        private System.Windows.Forms.MenuItem mnuItmList;
        private System.Windows.Forms.MenuItem mnuItmSmallIcon;
        private System.Windows.Forms.ContextMenu contMnuView;
        /// <summary>
        /// Single-select, sorted list whose selection drives Mask.
        /// </summary>
        private System.Windows.Forms.ListView ltvMasks;
        private System.Windows.Forms.Button btnAddMask;
        /// <summary>
        /// Set up in OnLoad for multi-select of .png files and used only by OnAddMask.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog;

        // utilities
        private MaskSampleListVeiwBuilder _viewBuilder = new MaskSampleListVeiwBuilder();

        // return value
        /// <summary>
        /// Selected mask path
        /// </summary>
        private string _mask = string.Empty;
        /// <summary>
        /// Selected mask path
        /// </summary>
        public string Mask
        {
            get
            {
                return this._mask;
            }
            // Setting this before the dialog loads decides which item BuildMasksListView
            // preselects.
            set
            {
                this._mask = value;
            }
        }

        // working variables
        private string _masksFolder = string.Empty;

        /// <summary>
        /// Gets or sets the masks folder.
        /// </summary>
        /// <value>The masks folder.</value>
        public string MasksFolder
        {
            get
            {
                return this._masksFolder;
            }
            // Must be set before the dialog loads: OnLoad copies it into the open-file dialog's
            // start folder and builds the list from it once.
            set
            {
                this._masksFolder = value;
            }
        }

        /// <summary>
        /// Gets the sample of mask
        /// </summary>
        public string Sample
        {
            // Returns a path only when the folder exists, a mask is set and the .jpg file is on
            // disk; otherwise it returns empty. For example, folder C:\Masks and mask "heart" give
            // C:\Masks\heart.jpg if that file exists.
            get
            {
                string retVal = string.Empty;

                if (Directory.Exists(this._masksFolder))
                {
                    if (this._mask != string.Empty)
                    {
                        retVal = Path.Combine(this._masksFolder, this._mask + ".jpg");
                        if (!File.Exists(retVal))
                            retVal = string.Empty;
                    }
                }

                return retVal;
            }

        }

        private bool m_allowMasksAddition = false;

        /// <summary>
        /// Read only in OnLoad, where it shows or hides the Add button, so changing it after load
        /// has no effect.
        /// </summary>
        public bool AllowMasksAddition
        {
            get
            {
                return m_allowMasksAddition;
            }
            set
            {
                m_allowMasksAddition = value;
            }
        }

        #endregion
        private System.ComponentModel.Container components = null;

        #region Constructors

        public SelectMaskDlg()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Disposes the designer components only on an explicit Dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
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
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelButtom = new System.Windows.Forms.Panel();
            this.btnAddMask = new System.Windows.Forms.Button();
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.panelCntl = new System.Windows.Forms.Panel();
            this.ltvMasks = new System.Windows.Forms.ListView();
            this.contMnuView = new System.Windows.Forms.ContextMenu();
            this.mnuItmLargeIcon = new System.Windows.Forms.MenuItem();
            this.mnuItmDetails = new System.Windows.Forms.MenuItem();
            this.mnuItmList = new System.Windows.Forms.MenuItem();
            this.mnuItmSmallIcon = new System.Windows.Forms.MenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panelMain.SuspendLayout();
            this.panelButtom.SuspendLayout();
            this.panelCntl.SuspendLayout();
            this.SuspendLayout();
            //
            // panelMain
            //
            this.panelMain.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.panelMain.Controls.Add(this.panelButtom);
            this.panelMain.Controls.Add(this.panelCntl);
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(496, 537);
            this.panelMain.TabIndex = 4;
            //
            // panelButtom
            //
            this.panelButtom.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.panelButtom.Controls.Add(this.btnAddMask);
            this.panelButtom.Controls.Add(this.OKBtn);
            this.panelButtom.Controls.Add(this.CancelBtn);
            this.panelButtom.Location = new System.Drawing.Point(0, 494);
            this.panelButtom.Name = "panelButtom";
            this.panelButtom.Size = new System.Drawing.Size(494, 42);
            this.panelButtom.TabIndex = 1;
            this.panelButtom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtom_Paint);
            //
            // btnAddMask
            //
            this.btnAddMask.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnAddMask.Location = new System.Drawing.Point(248, 10);
            this.btnAddMask.Name = "btnAddMask";
            this.btnAddMask.Size = new System.Drawing.Size(75, 23);
            this.btnAddMask.TabIndex = 1;
            this.btnAddMask.Text = "Add";
            this.btnAddMask.Click += new System.EventHandler(this.btnAddMask_Click);
            //
            // OKBtn
            //
            this.OKBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.OKBtn.Location = new System.Drawing.Point(328, 10);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 0;
            this.OKBtn.Text = "OK";
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            //
            // CancelBtn
            //
            this.CancelBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(408, 10);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 0;
            this.CancelBtn.Text = "Cancel";
            //
            // panelCntl
            //
            this.panelCntl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.panelCntl.Controls.Add(this.ltvMasks);
            this.panelCntl.Location = new System.Drawing.Point(0, 0);
            this.panelCntl.Name = "panelCntl";
            this.panelCntl.Size = new System.Drawing.Size(494, 494);
            this.panelCntl.TabIndex = 0;
            //
            // ltvMasks
            //
            this.ltvMasks.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.ltvMasks.ContextMenu = this.contMnuView;
            this.ltvMasks.FullRowSelect = true;
            this.ltvMasks.Location = new System.Drawing.Point(8, 8);
            this.ltvMasks.MultiSelect = false;
            this.ltvMasks.Name = "ltvMasks";
            this.ltvMasks.Size = new System.Drawing.Size(478, 478);
            this.ltvMasks.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.ltvMasks.TabIndex = 0;
            this.ltvMasks.UseCompatibleStateImageBehavior = false;
            this.ltvMasks.DoubleClick += new System.EventHandler(this.ltvMasks_DoubleClick);
            this.ltvMasks.SelectedIndexChanged += new System.EventHandler(this.ltvMasks_SelectedIndexChanged);
            //
            // contMnuView
            //
            this.contMnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                        this.mnuItmLargeIcon,
                        this.mnuItmDetails,
                        this.mnuItmList,
                        this.mnuItmSmallIcon});
            //
            // mnuItmLargeIcon
            //
            this.mnuItmLargeIcon.Index = 0;
            this.mnuItmLargeIcon.Text = "";
            this.mnuItmLargeIcon.Click += new System.EventHandler(this.mnuItmLargeIcon_Click);
            //
            // mnuItmDetails
            //
            this.mnuItmDetails.Index = 1;
            this.mnuItmDetails.Text = "";
            this.mnuItmDetails.Click += new System.EventHandler(this.mnuItmDetails_Click);
            //
            // mnuItmList
            //
            this.mnuItmList.Index = 2;
            this.mnuItmList.Text = "";
            this.mnuItmList.Click += new System.EventHandler(this.mnuItmList_Click);
            //
            // mnuItmSmallIcon
            //
            this.mnuItmSmallIcon.Index = 3;
            this.mnuItmSmallIcon.Text = "";
            this.mnuItmSmallIcon.Click += new System.EventHandler(this.mnuItmSmallIcon_Click);
            //
            // openFileDialog
            //
            this.openFileDialog.RestoreDirectory = true;
            //
            // SelectMaskDlg
            //
            this.AcceptButton = this.OKBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(494, 535);
            this.Controls.Add(this.panelMain);
            this.Name = "SelectMaskDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select mask";
            this.panelMain.ResumeLayout(false);
            this.panelButtom.ResumeLayout(false);
            this.panelCntl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        /// <summary>
        /// Draws an etched separator along the top of the button panel: a dark line at y = w and a
        /// light one at y = 2w, both w thick, where w is the system border width. With w = 1 the
        /// lines fall at y 1 and 2.
        /// </summary>
        private void panelButtom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Color lightColor = ControlPaint.Light(SystemColors.Control);
            System.Drawing.Color darkColor = ControlPaint.DarkDark(SystemColors.Control);
            int w = SystemInformation.BorderSize.Width;

            using (Pen darkPen = new Pen(darkColor, w))
                e.Graphics.DrawLine(darkPen, 0, w, this.panelButtom.Width, w);
            using (Pen lightPen = new Pen(lightColor, w))
                e.Graphics.DrawLine(lightPen, 0, 2 * w, this.panelButtom.Width, 2 * w);
        }


        #region Masks reviewing

        /// <summary>
        /// When the folder does not exist, this does nothing and the list stays as it was.
        /// Otherwise it clears the list and hands it to the builder before adding items. It then
        /// selects and scrolls to the first item whose mask name equals the file-name part of Mask,
        /// ignoring case.
        /// </summary>
        private void BuildMasksListView()
        {
            if (Directory.Exists(this._masksFolder))
            {
                this.ltvMasks.Clear();
                this._viewBuilder.ListView = this.ltvMasks;
                // add masks
                this._viewBuilder.AddItems(MaskSampleListVeiwBuilder.CreateMaskSamplesList(this._masksFolder));
                // select current mask
                if (this._mask != string.Empty)
                {
                    bool masskFound = false;
                    foreach (ListViewItem item in this.ltvMasks.Items)
                    {
                        if (masskFound = (string.Compare(
                            MaskSampleListVeiwBuilder.ExtractMaskName(item),
                            Path.GetFileName(this._mask), true,
                            CultureInfo.InvariantCulture) == 0))
                        {
                            // Selecting here raises SelectedIndexChanged, which rewrites Mask from
                            // the item.
                            this.ltvMasks.Items[item.Index].Selected = true;
                            this.ltvMasks.EnsureVisible(item.Index);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the chosen files into the masks folder with one shell copy, then adds them to the
        /// list. Only .png selections are used, and if none are .png nothing is copied. pFrom is a
        /// null-separated list ending in a double null: picking a.png, b.txt and c.png gives
        /// "a.png\0c.png\0\0" with pTo set to the folder. A single file gives pTo as its full
        /// target path.
        /// </summary>
        private void OnAddMask()
        {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                Win32Api.Shell.SHFILEOPSTRUCT shFileOpStruct;
                shFileOpStruct = new Win32Api.Shell.SHFILEOPSTRUCT();
                shFileOpStruct.hwnd = this.Handle;
                shFileOpStruct.wFunc = (uint)Win32Api.Shell.FileFuncFlags.FO_COPY;
                shFileOpStruct.pFrom = string.Empty;
                shFileOpStruct.pTo = string.Empty;
                // The flag depends on the count of all selected files, .png or not.
                shFileOpStruct.fFlags = (this.openFileDialog.FileNames.Length == 1) ? (ushort)Win32Api.Shell.FILEOP_FLAGS.FOF_MULTIDESTFILES : (ushort)0;
                shFileOpStruct.hNameMappings = (IntPtr)0;
                shFileOpStruct.lpszProgressTitle = string.Empty;

                //building paths strings
                int n = 0;
                for (; n < this.openFileDialog.FileNames.Length; n++)
                {
                    if (string.Compare(Path.GetExtension(this.openFileDialog.FileNames[n]), ".png", true, CultureInfo.InvariantCulture) == 0)
                        shFileOpStruct.pFrom += this.openFileDialog.FileNames[n] + '\0';
                }
                if (shFileOpStruct.pFrom != string.Empty)
                {
                    shFileOpStruct.pFrom += '\0';
                    // building target path
                    if (this.openFileDialog.FileNames.Length == 1)
                        shFileOpStruct.pTo = Path.Combine(this._masksFolder, Path.GetFileName(this.openFileDialog.FileNames[0])) + "\0\0";
                    else
                        shFileOpStruct.pTo = this._masksFolder + "\0\0";

                    // actual copying
                    Win32Api.Shell.SHFileOperation(ref shFileOpStruct);

                    // add masks to list view
                    FileInfo maskFileInfo;
                    // Only files that exist in the masks folder after the copy are collected and
                    // added to the list.
                    ArrayList maskFileInfoList = new ArrayList();

                    n = 0;
                    for (; n < this.openFileDialog.FileNames.Length; n++)
                    {
                        if (string.Compare(Path.GetExtension(this.openFileDialog.FileNames[n]), ".png", true, CultureInfo.InvariantCulture) == 0)
                        {
                            maskFileInfo = new FileInfo(Path.Combine(this._masksFolder, Path.GetFileName(this.openFileDialog.FileNames[n])));
                            if (maskFileInfo.Exists)
                            {
                                maskFileInfoList.Add(maskFileInfo);
                                // to avoid item duplication due to unlikely possibility of copying the same file
                                // we need to look up for this mask and if found remove it first
                                foreach (ListViewItem item in this.ltvMasks.Items)
                                {
                                    // Any existing item with the same name is removed before the
                                    // fresh entry is added, so the list keeps one item per mask
                                    // file.
                                    if (string.Compare(MaskSampleListVeiwBuilder.ExtractMaskName(item), maskFileInfo.Name, true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        this.ltvMasks.Items.Remove(item);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    this._viewBuilder.AddItems(maskFileInfoList);
                }
            }
        }
        #endregion


        /// <summary>
        /// Runs when the form first loads. Texts come from the global text table by id, and the
        /// open-file dialog is set to multi-select .png files starting in the masks folder. The
        /// list is built before SetView, so the builder's item texts are refreshed for the current
        /// view.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // setup menus
            this.mnuItmLargeIcon.Text = ApplicationTexts.Global.Text(4625);
            this.mnuItmDetails.Text = ApplicationTexts.Global.Text(4626);
            this.mnuItmList.Text = ApplicationTexts.Global.Text(4627);
            this.mnuItmSmallIcon.Text = ApplicationTexts.Global.Text(4628);

            this.OKBtn.Text = ApplicationTexts.Global.Text(8);
            this.CancelBtn.Text = ApplicationTexts.Global.Text(5);

            this.btnAddMask.Text = ApplicationTexts.Global.Text(4601);

            // masks add
            // setup open/save dialog
            this.openFileDialog.FileName = string.Empty;
            this.openFileDialog.DefaultExt = ".png";
            this.openFileDialog.InitialDirectory = this._masksFolder;
            this.openFileDialog.Filter = ApplicationTexts.Global.Text(944) + "|*.png";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.Title = ApplicationTexts.Global.Text(945);
            this.openFileDialog.Multiselect = true;

            this.btnAddMask.Visible = this.m_allowMasksAddition;

            // add masks to view
            this.BuildMasksListView();
            // set initial view
            this.SetView(this.ltvMasks.View);
        }

        /// <summary>
        /// MultiSelect is off, so the first selected item is the only one, and clearing the
        /// selection empties Mask. Mask therefore holds the last selection even if the dialog is
        /// then cancelled.
        /// </summary>
        private void ltvMasks_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.ltvMasks.SelectedItems.Count > 0)
            {
                this._mask = MaskSampleListVeiwBuilder.ExtractMaskPath(this.ltvMasks.SelectedItems[0]);
            }
            else
            {
                this._mask = string.Empty;
            }
        }

        private void SetView(System.Windows.Forms.View view)
        {
            // Assigns the new view and switches on it in one step, leaving exactly one menu item
            // checked. The builder's text refresh runs after the view is set on every call,
            // including the initial call from OnLoad.
            switch (this.ltvMasks.View = view)
            {
                case System.Windows.Forms.View.Details:
                    this.mnuItmDetails.Checked = true;
                    this.mnuItmLargeIcon.Checked =
                    this.mnuItmList.Checked =
                    this.mnuItmSmallIcon.Checked = false;
                    break;

                case System.Windows.Forms.View.LargeIcon:
                    this.mnuItmLargeIcon.Checked = true;
                    this.mnuItmDetails.Checked =
                    this.mnuItmList.Checked =
                    this.mnuItmSmallIcon.Checked = false;
                    break;

                case System.Windows.Forms.View.List:
                    this.mnuItmList.Checked = true;
                    this.mnuItmDetails.Checked =
                    this.mnuItmLargeIcon.Checked =
                    this.mnuItmSmallIcon.Checked = false;
                    break;

                case System.Windows.Forms.View.SmallIcon:
                    this.mnuItmSmallIcon.Checked = true;
                    this.mnuItmDetails.Checked =
                    this.mnuItmLargeIcon.Checked =
                    this.mnuItmList.Checked = false;
                    break;
            }
            //update item text
            this._viewBuilder.RefreshListViewItemsText();
        }

        private void mnuItmSmallIcon_Click(object sender, System.EventArgs e)
        {
            this.SetView(View.SmallIcon);
        }

        private void mnuItmLargeIcon_Click(object sender, System.EventArgs e)
        {
            this.SetView(View.LargeIcon);
        }

        private void mnuItmDetails_Click(object sender, System.EventArgs e)
        {
            this.SetView(View.Details);
        }

        private void mnuItmList_Click(object sender, System.EventArgs e)
        {
            this.SetView(View.List);
        }

        /// <summary>
        /// OK is ignored unless exactly one item is selected, and the dialog then stays open. The
        /// OK button has no DialogResult of its own, so Enter (AcceptButton), clicks and double
        /// clicks close the dialog only through here.
        /// </summary>
        private void OnOK()
        {
            if (ltvMasks.SelectedItems.Count == 1)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void OKBtn_Click(object sender, System.EventArgs e)
        {
            this.OnOK();
        }

        private void ltvMasks_DoubleClick(object sender, System.EventArgs e)
        {
            this.OnOK();
        }

        private void btnAddMask_Click(object sender, System.EventArgs e)
        {
            this.OnAddMask();
        }
    }
}
