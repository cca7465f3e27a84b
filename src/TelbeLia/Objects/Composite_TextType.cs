/*
 * Lists whether composite text uses one line or two.
 */
namespace TelbeLia.Objects
{
    public enum Composite_TextType
    {
        OneLineText = 0,
        TwoLineText = 1,
    }
}
