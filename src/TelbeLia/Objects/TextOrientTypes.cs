/*
 * Lists text orientations, from Normal at 0 to BackToFront at 3.
 */
namespace TelbeLia.Objects
{
    public enum TextOrientTypes
    {
        Normal = 0,
        TopDown = 1,
        DownTop = 2,
        BackToFront = 3
    }
}
