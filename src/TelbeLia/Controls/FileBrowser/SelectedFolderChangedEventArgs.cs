/*
 * Tells SelectedFolderChanged handlers which folder is now selected: its path and its item.
 */
using System;

namespace TelbeLia.Controls.FileBrowser
{
    public class SelectedFolderChangedEventArgs : EventArgs
    {
        private string path;
        private ShellItem item;

        public SelectedFolderChangedEventArgs(string path, ShellItem item)
        {
            this.path = path;
            this.item = item;
        }

        public string Path { get { return path; } }
        public ShellItem Item { get { return item; } }
    }
}
