/*
 * Declares the kinds of shell item change and the internal handler signature used to report them
 * to listeners.
 */
namespace TelbeLia.Controls.FileBrowser
{
    internal enum ShellItemUpdateType
    {
        Created,
        IconChange,
        Updated,
        Renamed,
        Deleted,
        MediaChange
    }
    internal delegate void ShellItemUpdateEventHandler(object sender, ShellItemUpdateEventArgs e);
}
