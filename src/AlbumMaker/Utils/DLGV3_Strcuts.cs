/*
 * Declares the album editor's enums for crop steps, button image states, resize modes, toolbar
 * kinds and display modes.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using TelbeLia.Utilities;
using TelbeLia.Files;

namespace AlbumMaker.Utils
{
    public enum CropType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 is unnamed, and None is 9 rather than the
        /// default.
        /// </summary>
        ZoomIn = 1,
        ZoomOut = 2,
        MoveDown = 3,
        MoveLeft = 4,
        MoveRight = 5,
        MoveUp = 6,
        UndoZoom = 7,
        UndoMove = 8,
        None = 9
    }

    public enum ButtonImageType
    {
        Normal = 0,
        /// <summary>
        /// The later members count up implicitly: Click is 1, Move is 2 and Disabled is 3.
        /// </summary>
        Click,
        Move,
        Disabled,
    }

    public enum TSResizeType
    {
        StretchAll = 0,
        KeepImgProp = 1,
        PlaceInCenter = 2
    }

    public enum ToolbarType
    {
        Left = 0,
        Bottom,
        PagesImages,
        Text,
        Crop,
        NewSend
    }

    public enum DisplayTypes
    {
        None = 0,
        Album = 1,
        TemplateSet = 2
    }
}
