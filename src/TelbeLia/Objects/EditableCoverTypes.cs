/*
 * Lists editable cover kinds, numbered 0 to 4 from non-printable to multi-part.
 */
namespace TelbeLia.Objects
{
    public enum EditableCoverTypes
    {
        NonPrintableCover = 0,
        DynamicWrapCover = 1,
        SpiralCover = 2,
        SaddleStitchCover = 3,
        MultiPartCover = 4,
    }
}
