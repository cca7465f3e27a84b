/*
 * Lists job states numbered 0 to 5, from None and Init through Finished or Cancelled.
 */
namespace TelbeLia.Objects
{
    public enum JobStatusTypes
    {
        None = 0,
        Init = 1,
        Ready = 2,
        Running = 3,
        Finished = 4,
        Cancelled = 5,
        Done = Finished
    }
}
