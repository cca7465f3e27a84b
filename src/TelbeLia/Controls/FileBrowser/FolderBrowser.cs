/*
 * A folder tree over the file system, for picking the folder whose pictures or orders are shown
 * beside it. The tree starts at StartUpDirectory; a folder's subfolders are read when it is first
 * expanded. Selecting a folder, by the user or by SelectPath, raises SelectedFolderChanged with
 * the folder's path and item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
    public class FolderBrowser : UserControl
    {
        #region Fields
        private BrowserTreeView m_tree;
        private ShellItem m_root = null;
        private SpecialFolders m_startUpDirectory = SpecialFolders.Desktop;
        private View m_listViewMode = View.Details;
        #endregion

        #region Events
        public event SelectedFolderChangedEventHandler SelectedFolderChanged;
        #endregion

        #region Constructors
        public FolderBrowser()
        {
            m_tree = new BrowserTreeView();
            m_tree.Dock = DockStyle.Fill;
            m_tree.BorderStyle = BorderStyle.None;
            m_tree.HideSelection = false;
            m_tree.BeforeExpand += new TreeViewCancelEventHandler(OnTreeBeforeExpand);
            m_tree.AfterSelect += new TreeViewEventHandler(OnTreeAfterSelect);
            this.Controls.Add(m_tree);

            BuildTree();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The folder the tree starts at; setting it builds the tree again.
        /// </summary>
        [DefaultValue(SpecialFolders.Desktop)]
        public SpecialFolders StartUpDirectory
        {
            get { return m_startUpDirectory; }
            set
            {
                m_startUpDirectory = value;
                BuildTree();
            }
        }

        /// <summary>
        /// The view asked for the files of the selected folder. The browser shows the folder tree
        /// only; the files are listed by the form that holds it.
        /// </summary>
        [DefaultValue(View.Details)]
        public View ListViewMode
        {
            get { return m_listViewMode; }
            set { m_listViewMode = value; }
        }

        /// <summary>
        /// The selected folder, null while none is selected.
        /// </summary>
        [Browsable(false)]
        public ShellItem SelectedItem
        {
            get { return (m_tree.SelectedNode != null) ? m_tree.SelectedNode.Tag as ShellItem : null; }
        }

        [Browsable(false)]
        public TreeNode SelectedNode
        {
            get { return m_tree.SelectedNode; }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                m_tree.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                m_tree.ForeColor = value;
            }
        }
        #endregion

        #region Selecting
        /// <summary>
        /// Selects the folder at path, opening the tree down to it. The folders along the way are
        /// read again, so folders made since they were first shown appear. When the folder is
        /// gone, the nearest folder above it that the tree holds is selected instead. With expand
        /// the selected folder is opened too. Returns whether the folder itself was found.
        /// </summary>
        public bool SelectPath(string path, bool expand)
        {
            if (string.IsNullOrEmpty(path) || m_tree.Nodes.Count == 0)
                return false;

            string target = ShellItem.NormalizePath(path);
            TreeNode node = m_tree.Nodes[0];
            while (!ShellItem.IsSamePath(((ShellItem)node.Tag).Path, target))
            {
                RefreshNode(node);

                // The child holding the target with the longest path leads on: the pictures
                // folder wins over the drive that also holds it.
                TreeNode next = null;
                foreach (TreeNode child in node.Nodes)
                {
                    ShellItem item = child.Tag as ShellItem;
                    if (item != null && item.Holds(target) &&
                        (next == null || item.Path.Length > ((ShellItem)next.Tag).Path.Length))
                        next = child;
                }
                if (next == null)
                    break;
                node.Expand();
                node = next;
            }

            m_tree.SelectedNode = node;
            if (expand)
            {
                RefreshNode(node);
                node.Expand();
            }
            node.EnsureVisible();
            return ShellItem.IsSamePath(((ShellItem)node.Tag).Path, target);
        }
        #endregion

        #region Tree
        private void BuildTree()
        {
            m_tree.BeginUpdate();
            try
            {
                m_tree.Nodes.Clear();
                m_root = ShellItem.CreateRoot(m_startUpDirectory);
                TreeNode rootNode = CreateNode(m_root);
                m_tree.Nodes.Add(rootNode);
                FillNode(rootNode);
                rootNode.Expand();
            }
            finally
            {
                m_tree.EndUpdate();
            }
        }

        private static TreeNode CreateNode(ShellItem item)
        {
            TreeNode node = new TreeNode(item.Text);
            node.Tag = item;
            node.ImageIndex = item.ImageIndex;
            node.SelectedImageIndex = (item.ImageIndex == ShellItem.IMAGE_FOLDER) ? ShellItem.IMAGE_FOLDER_OPEN : item.ImageIndex;
            // A placeholder child gives the node its expand button until the folders are read.
            if (item.HasSubFolders)
                node.Nodes.Add(new TreeNode());
            return node;
        }

        /// <summary>
        /// Puts the item's subfolders under the node the first time it is opened.
        /// </summary>
        private void FillNode(TreeNode node)
        {
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
                node.Nodes.Clear();
            else if (node.Nodes.Count > 0)
                return;

            ShellItem item = (ShellItem)node.Tag;
            foreach (ShellItem child in item.SubFolders)
                node.Nodes.Add(CreateNode(child));
        }

        /// <summary>
        /// Reads the item's subfolders again: nodes of folders that are gone are removed and new
        /// folders get nodes in their sorted places; the other nodes stay as they are.
        /// </summary>
        private void RefreshNode(TreeNode node)
        {
            ShellItem item = (ShellItem)node.Tag;
            item.RefreshSubFolders();
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
            {
                FillNode(node);
                return;
            }

            ShellItemCollection folders = item.SubFolders;
            for (int i = node.Nodes.Count - 1; i >= 0; i--)
                if (!folders.Contains((ShellItem)node.Nodes[i].Tag))
                    node.Nodes.RemoveAt(i);

            for (int i = 0; i < folders.Count; i++)
            {
                bool found = false;
                foreach (TreeNode child in node.Nodes)
                    if (child.Tag.Equals(folders[i]))
                    {
                        found = true;
                        break;
                    }
                if (!found)
                    node.Nodes.Insert(Math.Min(i, node.Nodes.Count), CreateNode(folders[i]));
            }
        }

        private void OnTreeBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Cursor cursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                FillNode(e.Node);
            }
            finally
            {
                this.Cursor = cursor;
            }
        }

        private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            ShellItem item = e.Node.Tag as ShellItem;
            if (item != null && SelectedFolderChanged != null)
                SelectedFolderChanged(this, new SelectedFolderChangedEventArgs(item.Path, item));
        }
        #endregion
    }
}
