/*
 * Lists output products numbered from 1. Value 11 is skipped, so stored numbers must map by value,
 * and 0 matches no member.
 */
namespace TelbeLia.Objects
{
    public enum OutputTypes
    {
        Pictures = 1,
        ContactSheet = 2,
        Package = 3,
        Special = 4,
        Group = 5,
        Other = 6,
        School = 7,
        ClassComposite = 8,
        SchoolComposite = 9,
        Album = 10,
        AlbumNoCover = 12,
        AlbumDynamicCover = 13,
        Combo = 14,
        AlbumInner = 15,
        AlbumCover = 16,
        AlbumBackcover = 17
    }
}
