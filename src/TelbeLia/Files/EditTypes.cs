/*
 * Lists the editing modes a file can have: none, read-only, writable or fixed size.
 */
namespace TelbeLia.Files
{
    public enum EditTypes
    {
        None,
        ReadOnly,
        Write,
        FixedSize
    }
}
