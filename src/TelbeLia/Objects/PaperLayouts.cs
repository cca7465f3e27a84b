/*
 * Lists paper orientation: none, portrait or landscape.
 */
namespace TelbeLia.Objects
{
    public enum PaperLayouts
    {
        None = 0,
        Portrait = 1,
        Landscape = 2
    }
}
