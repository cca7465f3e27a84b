/*
 * Declares Result, the answers to a yes/no prompt that can also apply to all remaining items.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TelbeLia.Files;
using TelbeLia;

namespace AlbumMaker.Dialogs 
{
    public enum Result
    {
        Yes = 0,
        YesToAll = 1,
        No = 2,
        NoToAll = 3
    }

}
