/*
 * Declares a callback that takes one ContactData and returns nothing.
 */
namespace TelbeLia.Objects
{
    public delegate void UpdateHandler(ContactData contact);
}
