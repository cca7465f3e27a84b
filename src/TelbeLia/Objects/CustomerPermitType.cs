/*
 * Lists what a customer permit applies to: OrderMaker, which is 0, or AlbumMaker, which is 1.
 */
namespace TelbeLia.Objects
{
    public enum CustomerPermitType
    {
        OrderMaker = 0,
        AlbumMaker = 1
    }
}
