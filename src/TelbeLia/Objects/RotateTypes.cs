/*
 * Lists rotations in quarter turns: the value times 90 gives degrees, so R270 is 3.
 */
namespace TelbeLia.Objects
{
    public enum RotateTypes
    {
        NONE = 0,
        R90 = 1,
        R180 = 2,
        R270 = 3
    }
}
