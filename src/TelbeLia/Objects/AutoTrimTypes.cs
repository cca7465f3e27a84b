/*
 * Lists auto-trim behaviours numbered 0 to 3, with Default set apart at 13.
 */
namespace TelbeLia.Objects
{
    public enum AutoTrimTypes
    {
        Pad = 0,
        Cut = 1,
        Leave = 2,
        Stretch = 3,
        Default = 13
    }
}
