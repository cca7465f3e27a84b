/*
 * Lists album binding methods: Spread, which is 0, or SinglePage, which is 1.
 */
namespace TelbeLia.Objects
{
    public enum BindingMethodTypes
    {
        Spread = 0,
        SinglePage = 1,
        Sewn = Spread //the spread binding is the sewn book
    }
}
