/*
 * Lists print methods: AsIs, which is 0, or CutToMiddle, which is 1.
 */
namespace TelbeLia.Objects
{
    public enum PrintMethodTypes
    {
        AsIs = 0,
        CutToMiddle = 1,
        TiledPDF = AsIs,
        CutPDF = CutToMiddle
    }
}
