/*
 * Lists album page kinds with fixed values that skip 3 and 5, so stored numbers must map by value,
 * not position.
 */
namespace TelbeLia.Objects
{
    public enum AlbumPageType
    {
        None = 0,

        Middle = 1,
        SingleFirst = 2,
        FirstPageBack = 4,
        LastPageBack = 6,

        SpreadCover = 7,
        SpreadFirst = 8,
        SpreadLast = 9,

        SpiralCover = 10
    }
}
