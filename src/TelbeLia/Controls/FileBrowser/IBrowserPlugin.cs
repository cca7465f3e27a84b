/*
 * Declares IBrowserPlugin, which exposes a plugin's read-only Name and Info text.
 */
using TelbeLia.Files;
using System.ComponentModel.Design;

namespace TelbeLia.Controls.FileBrowser
{
    public interface IBrowserPlugin
    {
        string Name
        { get;}
        string Info
        { get;}

    }
}
