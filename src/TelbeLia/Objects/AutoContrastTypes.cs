/*
 * Lists two auto-contrast variants. Numbering starts at 2, so the default 0 matches neither.
 */
namespace TelbeLia.Objects
{
    public enum AutoContrastTypes
    {
        AutoContrast = 2,
        AutoContrastL = 3
    }
}
