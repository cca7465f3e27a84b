/*
 * Lists print warnings: text cut, or medium or low image quality.
 */
namespace TelbeLia.Objects
{
    public enum PrintWarningTypes
    {
        None = 0,
        TextPrintCut = 1,
        ImagePrintMediumQuality = 2,
        ImagePrintLowQuality = 3
    }
}
