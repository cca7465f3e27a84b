/*
 * Lists ways to fit an image into a frame area, numbered 0 to 4, with Default as 0.
 */
namespace TelbeLia.Objects
{
    public enum FrameMethod
    {
        Default = 0,
        FitInside = 1, //Fit the image to the area masking part of the area
        FitOutside = 2,
        FitStretch = 3, //Stretch the image over the area
        Fill = 4, //Fill the area with the images according to it's ratio
    }
}
