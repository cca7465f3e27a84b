/*
 * Defines two template kind enums, both numbered from 1. Composite is 2 in one and 4 in the other,
 * so never convert between them by number.
 */
namespace TelbeLia.Objects
{
    public enum TemplateManyTypes
    {
        Standard = 1,
        Composite = 2
    }

    public enum TemplateSingleTypes
    {
        Package = 1,
        Special = 2,
        Frame = 3,
        Composite = 4,
        AlbumPage = 5
    }
}
