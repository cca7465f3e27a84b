/*
 * Lists resolution handling modes, from DontCare at 0 to KeepSize at 4.
 */
namespace TelbeLia.Objects
{
    public enum ResolutionTypes
    {
        DontCare = 0,
        ScaleDown = 1,
        Scale = 2,
        ForceTo = 3,
        KeepSize = 4
    }
}
