/*
 * Lists text alignment, numbered 0 to 2: left, center or right.
 */
namespace TelbeLia.Objects
{
    public enum TextAlignTypes
    {
        Left = 0,
        Center = 1,
        Right = 2
    }
}
