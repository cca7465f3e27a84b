/*
 * Lists second feeder modes: NoFeed, Feed or FeedChipBoard.
 */
namespace TelbeLia.Objects
{
    public enum ScrPackagerSecondFeederType
    {
        NoFeed = 0,
        Feed = 1,
        FeedChipBoard = 2
    }
}
