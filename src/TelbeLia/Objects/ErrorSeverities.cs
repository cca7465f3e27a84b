/*
 * Lists severities in rising order, so comparing the numbers ranks them; None is 0.
 */
namespace TelbeLia.Objects
{
    public enum ErrorSeverities
    {
        None = 0,
        OK = 1,
        Warning = 2,
        Error = 3,
        FatalError = 4
    }
}
