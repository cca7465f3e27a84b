/*
 * Lists length units: none, centimeters or inches.
 */
namespace TelbeLia.Objects
{
    public enum UnitTypes
    {
        None = 0,
        Cm = 1,
        Inch = 2
    }
}
