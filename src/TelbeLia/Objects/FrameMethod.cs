/*
 * Lists ways to fit an image into a frame area, numbered 0 to 4, with Default as 0; the last names
 * are other names of FitInside and FitOutside.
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
        // Names the editor uses when it derives the method from the auto-trim type
        SplitWithPadding = FitInside, //Pad: the whole image inside the area, the rest padded
        ByMaxOfSides = FitInside, //Pad: the longer side of the image fits the area
        CutCenterRectangle = FitOutside, //Cut: the image covers the area, centred, the rest cut
        FitAndCenter = FitOutside, //Cut: the image covers the area, centred, the rest cut
    }
}
