/*
 * Carries the help text of the context menu item the mouse pointer is over.
 */
using System;

namespace TelbeLia.Controls.FileBrowser
{
    public class ContextMenuMouseHoverEventArgs : EventArgs
    {
        private string contextMenuItemInfo;

        public ContextMenuMouseHoverEventArgs(string contextMenuItemInfo)
        {
            this.contextMenuItemInfo = contextMenuItemInfo;
        }

        public string ContextMenuItemInfo
        {
            get { return contextMenuItemInfo; }
        }
    }
}
