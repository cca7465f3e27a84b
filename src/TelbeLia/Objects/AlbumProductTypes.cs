/*
 * Lists album product kinds with explicit numbers from 0 to 7, where None is 0.
 */
namespace TelbeLia.Objects
{
    public enum AlbumProductTypes
    {
        None = 0,
        Book = 1,
        PhotoBook = 2,  
        Screws = 3,
        Calendar = 4,
        SinglePage = 5,
        SaddleStitch = 6,
        VerticalSaddleStitch = 7,
    }
}
