/*
 * Lists vertical placements for an album number. Values start at 1, so the default 0 matches no
 * member.
 */
namespace TelbeLia.Objects
{
    public enum AlbumNumberLocY
    {
        Top = 1,
        Bottom = 2,
    }
}
