/*
 * Lists how a new order's images are handled: left in their original folder, copied with
 * thumbnails, or copied, resized and given thumbnails.
 */
namespace TelbeLia.Objects
{
    public enum NewOrderImageFolderTypes
    {
        OriginalFolder,
        CopyCreateThumbs,
        CopyResizeCreateThumbs
    }
}
