/*
 * Lists item ordering directions: none, top-down or left-right.
 */
namespace TelbeLia.Objects
{
    public enum OrderingTypes
    {
        None = 0,
        TopDown = 1,
        LeftRight = 2
    }
}
