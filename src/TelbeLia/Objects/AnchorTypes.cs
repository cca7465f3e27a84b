/*
 * Lists the four edges an element can be anchored to.
 */
namespace TelbeLia.Objects
{
    public enum AnchorTypes
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
