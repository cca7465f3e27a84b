/*
 * Lists what a composite covers: a class or a school.
 */
namespace TelbeLia.Objects
{
    public enum Composite_Content
    {
        Class,
        School
    }
}
