/*
 * Defines the contract a view plugin meets so the browser can label a view button, embed the
 * plugin's control in the view pane and push folder or file selections into it. The host drives
 * the plugin through FolderSelected, FileSelected and Reset; the plugin reacts and exposes
 * ViewControl.
 */
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
    /// <summary>
    /// It also inherits the IBrowserPlugin members, so an implementer must satisfy both contracts.
    /// </summary>
    public interface IViewPlugin : IBrowserPlugin
    {
        /// <summary>
        /// Provides the name to be displayed on the view button
        /// </summary>
        string ViewName { get; }
        /// <summary>
        /// Provides a Control that can be injected into the view pane
        /// </summary>
        System.Windows.Forms.Control ViewControl { get; }
        /// <summary>
        /// Called when selected folder is changed, or requests it's reset
        /// </summary>
        /// <param name="provider">Provides access to folder info</param>
        /// <param name="item">Folder</param>
        void FolderSelected(IDirInfoProvider provider, ShellItem item);
        /// <summary>
        /// Called when selected file is changed, or requests it's reset
        /// </summary>
        /// <param name="provider">Provides access to file info</param>
        /// <param name="item">File</param>
        void FileSelected(IFileInfoProvider provider, ShellItem item);
        /// <summary>
        /// Called when parent is not active, and we want to reset the ViewControl
        /// </summary>
        void Reset();
    }
}
