/*
 * Lists image correction steps with fixed IDs 0 to 19, where EMPTY is 0. Because the IDs are
 * explicit, stored values keep their meaning only while existing numbers stay unchanged and new
 * steps take new numbers.
 */
namespace TelbeLia.Objects
{
    public enum FileCorrectTypes
    {
        EMPTY = 0,
        CURVE_ID = 1,
        BWCURVES_ID = 2,
        HSL_ID = 3,
        UNSHARP_ID = 4,
        REPLACECOLOR_ID = 5,
        PRESET_ID = 6,
        COLORBALANCE_ID = 7,
        TRIM_ID = 8,
        FLIP_ID = 9,
        ROTATE_ID = 10,
        AUTOCONTRAST_ID = 11,
        AUTOLEVELS_ID = 12,
        AUTOTRIM_ID = 13,
        FRAME_ID = 14,
        MANUAL_CROP_ID = 15,
        NO_FRAME_ID = 16,
        P_AUTOTRIM_ID = 17,
        LEVELS_ID = 18,
        GREEN_SCREEN_ID = 19
    }
}
