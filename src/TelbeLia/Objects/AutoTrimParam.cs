/*
 * Lists which sides an automatic trim applies to: both, right or left.
 */
namespace TelbeLia.Objects
{
    public enum AutoTrimParam
    {
        Both = 0,
        Right = 1,
        Left = 2
    }
}
