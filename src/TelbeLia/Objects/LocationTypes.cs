/*
 * Lists placement anchors, numbered 0 to 3: free, top-left, middle or bottom-right.
 */
namespace TelbeLia.Objects
{
    public enum LocationTypes
    {
        Free = 0,
        TopLeft = 1,
        Middle = 2,
        BottomRight = 3,
    }
}
