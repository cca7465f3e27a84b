/*
 * Lists gutter orientation: none, horizontal or vertical.
 */
namespace TelbeLia.Objects
{
    public enum GutterTypes
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }
}
