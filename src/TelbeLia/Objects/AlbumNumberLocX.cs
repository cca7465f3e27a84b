/*
 * Lists horizontal placements for an album number: None, In, Middle or Out.
 */
namespace TelbeLia.Objects
{
    public enum AlbumNumberLocX
    {
        None,
        In,
        Middle,
        Out
    }
}
