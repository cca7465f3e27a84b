/*
 * Base share kinds are 0 to 3, and Special is the int sign bit, OR-ed on top of them.
 */
using System;

namespace TelbeLia.Utilities
{
    [FlagsAttribute()]
    public enum ShareType : int
    {
        Disk = 0,
        Printer = 1,
        Device = 2,
        IPC = 3,
        Special = -2147483648,
    }
}
