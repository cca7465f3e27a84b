/*
 * Lists resampling methods numbered 1 to 4, so 0 matches none of them.
 */
namespace TelbeLia.Objects
{
    public enum ResolutionMethods
    {
        BiLinear = 1,
        BiCubic = 2,
        Gaussian = 3,
        BSpline = 4
    }
}
