/*
 * Lists image sizing choices: free, maximum or original size.
 */
namespace TelbeLia.Objects
{
    public enum ImageSizeTypes
    {
        Free = 0,
        Max = 1,
        Original = 2
    }
}
