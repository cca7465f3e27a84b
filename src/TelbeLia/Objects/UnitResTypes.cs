/*
 * Lists resolution units: None, Lpc or Dpi, numbered 0 to 2.
 */
namespace TelbeLia.Objects
{
    public enum UnitResTypes
    {
        None = 0,
        Lpc = 1,
        Dpi = 2
    }
}
