using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using TelbeLia.Utilities;
using TelbeLia.Shipment;

namespace AlbumMaker
{
    partial class SelectSelfDeliveryFrm : System.Windows.Forms.Form
    {
        #region Member Variables

        private System.ComponentModel.IContainer components = null;

        private HookProc m_mouseHookProcedure;

        private DataSet m_selfDeliveryItems = null;

        private ToolTip m_toolTip = new ToolTip();

        private TabControl m_tabControl = null;
        private List<ListView> m_listViews = new List<ListView>();

        #endregion

        #region Implementation

        #region Constructors and Destructors

        public SelectSelfDeliveryFrm()
        {
            InitializeComponent();
            m_mouseHookProcedure = new HookProc(SelectSelfDeliveryFrm.MouseLLHookProc);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Control responses

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                if (!DesignMode)
                {
                    createParams.ClassStyle |= CS_DROPSHADOW;
                }
                return createParams;
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            foreach (ListView listView in m_listViews)
            {
                listView.RightToLeft = RightToLeft;
            }
            if (m_tabControl != null)
            {
                m_tabControl.RightToLeft = RightToLeft;
            }
        }

        protected override void OnRightToLeftLayoutChanged(EventArgs e)
        {
            base.OnRightToLeftLayoutChanged(e);
            foreach (ListView listView in m_listViews)
            {
                listView.RightToLeftLayout = RightToLeftLayout;
            }
            if (m_tabControl != null)
            {
                m_tabControl.RightToLeftLayout = RightToLeftLayout;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IntPtr.Zero == (IntPtr)m_hHook)
            {
                m_hHook = SetWindowsHookEx(WH_MOUSE_LL, m_mouseHookProcedure, IntPtr.Zero, 0);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (IntPtr.Zero != (IntPtr)m_hHook)
            {
                UnhookWindowsHookEx(m_hHook);
                m_hHook = 0;
            }
            base.OnClosing(e);
        }

        #endregion

        #region Interface

        public event SelfDeliverySelectingHandler SelfDeliverySelecting;

        public event SelfDeliverySelectedHandler SelfDeliverySelected;

        /// <summary>
        /// SelectedRow
        /// 
        /// When a row is selected by the user, this value contains the actual row
        /// </summary>
        private System.Data.DataRow m_selectedRow = null;
        public System.Data.DataRow SelectedRow
        {
            get { return m_selectedRow; }
            set { m_selectedRow = value; }
        }

        private System.Data.DataTable m_selectedTable = null;
        public System.Data.DataTable SelectedTable
        {
            get { return m_selectedTable; }
            set { m_selectedTable = value; }
        }

        public System.Data.DataSet SelfDeliveryItems
        {
            get { return m_selfDeliveryItems; }
            set
            {
                BuildSelfDeliveryItemsView(m_selfDeliveryItems = value);
            }
        }

        public static string GetToolTipText(DataTable dataTable, DataRow dataRow)
        {
            string toolTipText = string.Empty;
            for (int columnIndex = 0; columnIndex < dataTable.Columns.Count; ++columnIndex)
            {
                toolTipText += string.Format("{0} : {1}",
                    dataTable.Columns[columnIndex].Caption,
                    dataRow[columnIndex].ToString()) + Environment.NewLine;
            }
            toolTipText = toolTipText.Trim();
            return toolTipText;
        }

        #endregion

        #region protected

        private ListView BuildListView(ListView listView, DataTable dataTable)
        {
            listView.Columns.Clear();
            listView.Items.Clear();
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.HideSelection = false;
            listView.Sorting = SortOrder.None;

            ColumnHeader displayNameColumn;
            for (int columnIndex = 0; columnIndex < dataTable.Columns.Count; ++columnIndex)
            {
                displayNameColumn = new ColumnHeader();
                displayNameColumn.Text = dataTable.Columns[columnIndex].Caption;
                listView.Columns.Add(displayNameColumn);
            }

            DataRow dataRow;
            ListViewItem listViewItem;
            for (int rowIndex = 0; rowIndex < dataTable.Rows.Count; ++rowIndex)
            {
                dataRow = dataTable.Rows[rowIndex];

                listViewItem = new ListViewItem(dataRow[0].ToString());
                for (int columnIndex = 1; columnIndex < dataTable.Columns.Count; ++columnIndex)
                {
                    listViewItem.SubItems.Add(dataRow[columnIndex].ToString());
                }
                listViewItem.ToolTipText = GetToolTipText(dataTable, dataRow);
                listView.Items.Add(listViewItem);
                listViewItem.Tag = dataRow;
            }

            listView.Tag = dataTable;
            listView.ItemMouseHover +=
                new ListViewItemMouseHoverEventHandler(listView_ItemMouseHover);
            listView.Click += new EventHandler(listView_Click);
            listView.VisibleChanged += new EventHandler(listView_VisibleChanged);

            foreach (ColumnHeader columnHeader in listView.Columns)
            {
                columnHeader.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            return listView;
        }

        private ListView AddListView(DataTable dataTable, System.Collections.IList container)
        {
            ListView listView = BuildListView(new ListView(), dataTable);
            listView.Dock = DockStyle.Fill;
            m_listViews.Add(listView);
            container.Add(listView);
            return listView;
        }

        private void BuildSelfDeliveryItemsView(DataSet selfDeliveryItems)
        {
            Controls.Clear();
            if (m_tabControl != null)
            {
                m_tabControl.Dispose();
            }
            m_tabControl = null;
            foreach (ListView listView in m_listViews)
            {
                listView.Dispose();
            }
            m_listViews.Clear();

            if (selfDeliveryItems != null)
            {
                if (selfDeliveryItems.Tables.Count > 0)
                {
                    if (selfDeliveryItems.Tables.Count == 1)
                    {
                        DataTable dataTable = selfDeliveryItems.Tables[0];
                        AddListView(dataTable, Controls);
                    }
                    else
                    {
                        m_tabControl = new TabControl();
                        foreach (DataTable dataTable in selfDeliveryItems.Tables)
                        {
                            TabPage tabPage = new TabPage();
                            tabPage.Text = dataTable.TableName;
                            AddListView(dataTable, tabPage.Controls);
                            m_tabControl.TabPages.Add(tabPage);
                        }
                        m_tabControl.Dock = DockStyle.Fill;
                        Controls.Add(m_tabControl);
                    }
                }
            }
        }

        private void listView_VisibleChanged(object sender, EventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = sender as ListView;
                if (listView.Visible)
                {
                    if (listView.SelectedItems.Count == 1)
                    {
                        ListViewItem listViewItem = listView.SelectedItems[0];
                        listViewItem.EnsureVisible();
                        listViewItem.Focused = true;
                    }
                }
            }
        }

        private void listView_Click(object sender, EventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = sender as ListView;
                if (listView.Tag != null)
                {
                    if (listView.Tag is DataTable)
                    {
                        DataTable dataTable = listView.Tag as DataTable;
                        if (listView.SelectedItems.Count == 1)
                        {
                            ListViewItem listViewItem = listView.SelectedItems[0];
                            if (listViewItem.Tag != null)
                            {
                                if (listViewItem.Tag is DataRow)
                                {
                                    DataRow dataRow = listViewItem.Tag as DataRow;

                                    if (SelfDeliverySelecting != null)
                                    {
                                        if (!SelfDeliverySelecting(this,
                                            m_selfDeliveryItems, dataTable, dataRow))
                                        {
                                            listView.SelectedItems.Clear();
                                            return;
                                        }
                                    }

                                    SelectedTable = dataTable;
                                    SelectedRow = dataRow;

                                    if (SelfDeliverySelected != null)
                                    {
                                        SelfDeliverySelected(this,
                                            m_selfDeliveryItems, dataTable, dataRow);
                                    }
                                    DialogResult = DialogResult.OK;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void listView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            m_toolTip.RemoveAll();
            if (!string.IsNullOrEmpty(e.Item.ToolTipText))
            {
                m_toolTip.SetToolTip(e.Item.ListView, e.Item.ToolTipText);
            }
        }
        #endregion
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectSelfDeliveryFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(654, 192);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectSelfDeliveryFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SelectShipmentFrm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
