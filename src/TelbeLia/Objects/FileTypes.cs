/*
 * Lists image file formats with fixed, non-sequential codes, so map them by value, not by order.
 */
namespace TelbeLia.Objects
{
    public enum FileTypes
    {
        None = 0,
        Jpg = 3,
        Tif = 6,
        Png = 4,
        Bmp = 1
    }
}
