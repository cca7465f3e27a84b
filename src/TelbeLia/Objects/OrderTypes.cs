/*
 * Lists order kinds, numbered 0 to 3: none, standard, segment or album.
 */
namespace TelbeLia.Objects
{
    public enum OrderTypes
    {
        None = 0,
        Standard = 1,
        Segment = 2,
        Album = 3
    }
}
