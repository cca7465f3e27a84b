/*
 * Lists color correction levels: none, automatic or pro.
 */
namespace TelbeLia.Objects
{
    public enum ColorCorrectTypes
    {
        None = 0,
        Auto = 1,
        Pro = 2
    }
}
