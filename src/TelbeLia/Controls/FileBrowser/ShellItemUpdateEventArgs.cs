/*
 * Carries a change to a shell item to its listeners: the kind of change and the item before and
 * after it (one of them is null when the item was created or deleted).
 */
using System;

namespace TelbeLia.Controls.FileBrowser
{
    internal class ShellItemUpdateEventArgs : EventArgs
    {
        private ShellItem oldItem;
        private ShellItem newItem;
        private ShellItemUpdateType type;

        public ShellItemUpdateEventArgs(ShellItem oldItem, ShellItem newItem, ShellItemUpdateType type)
        {
            this.oldItem = oldItem;
            this.newItem = newItem;
            this.type = type;
        }

        public ShellItem OldItem { get { return oldItem; } }
        public ShellItem NewItem { get { return newItem; } }
        public ShellItemUpdateType UpdateType { get { return type; } }
    }
}
