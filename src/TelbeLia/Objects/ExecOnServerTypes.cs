/*
 * Lists where execution happens, from ClientAlways at 0 to ExecutionAndServer at 5.
 */
namespace TelbeLia.Objects
{
    public enum ExecOnServerTypes
    {
        ClientAlways = 0,
        ServerAlways = 1,
        Ask = 2,
        AllStations = 3,
        ExecutionOnly = 4,
        ExecutionAndServer = 5
    }
}
