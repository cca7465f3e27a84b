/*
 * Lists thumbnail caption modes: none, full or short.
 */
namespace TelbeLia.Objects
{
    public enum ThumbTextTypes
    {
        None = 0,
        Full = 1,
        Short = 2
    }
}
