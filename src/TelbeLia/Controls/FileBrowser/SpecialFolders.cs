/*
 * The special folders a FolderBrowser's tree can start at.
 */
namespace TelbeLia.Controls.FileBrowser
{
    public enum SpecialFolders
    {
        /// <summary>
        /// The desktop, holding the user's documents and pictures, the drives and the desktop's
        /// own folders.
        /// </summary>
        Desktop
    }
}
