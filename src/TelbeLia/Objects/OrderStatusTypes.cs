/*
 * Lists order states numbered 1 to 13 from Init to Archived, with None at 0 and Error set apart at
 * 14.
 */
namespace TelbeLia.Objects
{
    public enum OrderStatusTypes
    {
        None = 0,
        Init = 1,
        Submitted = 2,
        Loaded = 3,
        Opened = 4,
        Running = 5,
        Ready = 6,
        FinishedProcessing = 7,
        Printed = 8,
        Binded = 9,
        ReadyForShipment = 10,
        Shipped = 11,
        Completed = 12,
        Archived = 13,
        Error = 14,
    }
}
