/*
 * Supporting types for a shell file browser: a tree view that finds nodes by their ShellItem tags,
 * comparers that sort tree nodes and list items by ShellItem, and a combo box entry. Tree and list
 * sorting share one rule: tagged entries come after untagged ones, and two tagged entries are
 * compared by ShellItem.CompareTo.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
	#region BrowserTreeView
	internal class BrowserTreeView : TreeView
	{
		private BrowserTreeSorter sorter;

		public BrowserTreeView() : base()
		{
			// The image list is attached through ShellImageList once the native handle exists.
			this.HandleCreated += new EventHandler(BrowserTreeView_HandleCreated);
			sorter = new BrowserTreeSorter();
		}
		
		private void BrowserTreeView_HandleCreated(object sender, EventArgs e)
		{
			ShellImageList.SetSmallImageList(this);
		}
		
		public bool GetTreeNode(ShellItem shellItem, out TreeNode treeNode)
		{
			//build parent path
			ArrayList path = new ArrayList();
			// Example: item C under B under root A collects C, B, A, which is reversed to A, B, C.
			// Nodes[0] is taken to be A, and only B and then C are searched among the child nodes,
			// matched by Tag.Equals. False comes back when any level is not among the loaded child
			// nodes.
			while (shellItem.ParentItem != null)
			{
				path.Add(shellItem);
				shellItem = shellItem.ParentItem;
			}
			path.Add(shellItem);
			
			//walk down path from root to find node
			path.Reverse();
			treeNode = this.Nodes[0];
			for (int i = 1; i < path.Count; i++)
			{
				bool found = false;
				foreach (TreeNode node in treeNode.Nodes)
					if (node.Tag != null && node.Tag.Equals(path[i]))
					{
						treeNode = node;
						found = true;
						break;
					}
					
				if (!found)
				{
					treeNode = null;
					return false;
				}
			}
			return true;
		}
		
		public bool IsParentNode(TreeNode parent, TreeNode child)
		{
			// Checks every ancestor, not only the direct parent. A node is never reported as its
			// own parent.
			for (TreeNode node = child; node.Parent != null; node = node.Parent)
				if (node.Parent.Equals(parent))
					return true;
			return false;
		}
		
		public bool IsParentNode(TreeNode parent, TreeNode child, out TreeNode[] path)
		{
			ArrayList list = new ArrayList();
			// Example: child C under X under parent P collects C and X, adds P, and reverses to P,
			// X, C.
			for (TreeNode node = child; node.Parent != null; node = node.Parent)
			{	
				list.Add(node);
				if (node.Parent.Equals(parent))
				{
					list.Add(parent);
					list.Reverse();
					path = (TreeNode[])list.ToArray(typeof(TreeNode));
					return true;
				}
			}
			path = null;
			return false;
		}
		
		public void SetSorting(bool sorting)
		{
			// Sorting uses the single shared BrowserTreeSorter.
			if (sorting)
				this.TreeViewNodeSorter = this.sorter;
			else
				this.TreeViewNodeSorter = null;
		}
	}
	internal class BrowserTreeSorter : IComparer
	{
		public int Compare(object x, object y) 
		{
			TreeNode node1 = x as TreeNode;
			TreeNode node2 = y as TreeNode;

			if (node1.Tag != null && node2.Tag != null) 
				return ((ShellItem)node1.Tag).CompareTo(node2.Tag);
			else if (node1.Tag != null)
				return 1;
			else if (node2.Tag != null) 
				return -1;
			return 0;
		}
	}
	#endregion
	#region BrowserListView
	internal class BrowserListSorter : IComparer
	{
		public int Compare(object x, object y) 
		{
			ListViewItem item1 = x as ListViewItem;
			ListViewItem item2 = y as ListViewItem;

			if (item1.Tag != null && item2.Tag != null) 
				return ((ShellItem)item1.Tag).CompareTo(item2.Tag);
			else if (item1.Tag != null)
				return 1;
			else if (item2.Tag != null) 
				return -1;
			return 0;
		}
	}
	#endregion
	#region BrowserComboBox
	internal class BrowserComboItem
	{
		private ShellItem shellItem;
		private int indent;
		private Icon image;

		public BrowserComboItem(ShellItem shellItem, int indent)
		{
			this.shellItem = shellItem;
			this.indent = indent;
			// The icon is fetched once here, from the item's image index.
			this.image = ShellImageList.GetIcon(shellItem.ImageIndex, true);
		}
		
		public ShellItem ShellItem
		{
			get { return this.shellItem; }
		}

		public int Indent
		{
			get { return this.indent; }
		}

		public Icon Image
		{
			get { return this.image; }
		}
		
		public string Text
		{
			get { return this.ShellItem.Text; }
		}
		
		public override string ToString()
		{
			// ToString returns the full path, while Text gives the item's display text.
			return this.ShellItem.Path;
		}
	}
	#endregion
}
