/*
 * Lists how names on a composite are sorted: by first name or by last name.
 */
namespace TelbeLia.Objects
{
    public enum Composite_SortOrder
    {
        SortByFirstName = 0,
        SortByLastName = 1
    }
}
