/*
 * Lists the four ICC rendering intents, numbered 0 to 3 in the standard ICC order.
 */
namespace TelbeLia.Objects
{
    public enum ColorIntents
    {
        Perceptual = 0,
        RelativeColorimetric = 1,
        Saturation = 2,
        AbsoluteColorimetric = 3
    }
}
