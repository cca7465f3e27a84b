/*
 * Lists text positions on an image, numbered 0 to 3: Bottom, OnBottom, Top and OnTop.
 */
namespace TelbeLia.Objects
{
    public enum TextOnImageTypes
    {
        Bottom = 0,
        OnBottom = 1,
        Top = 2,
        OnTop = 3
    }
}
