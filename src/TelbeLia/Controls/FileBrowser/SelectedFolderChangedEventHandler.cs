/*
 * Declares the handler signature for events raised when the selected folder changes.
 */
namespace TelbeLia.Controls.FileBrowser
{
    public delegate void SelectedFolderChangedEventHandler(object sender, SelectedFolderChangedEventArgs e);
}
