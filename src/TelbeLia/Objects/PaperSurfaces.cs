/*
 * Lists paper surfaces: none, matt, semi-matt or glossy.
 */
namespace TelbeLia.Objects
{
    public enum PaperSurfaces
    {
        None = 0,
        Matt = 1,
        SemiMatt = 2,
        Glossy = 3
    }
}
