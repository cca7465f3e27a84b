/*
 * Defines SDK order kinds, single-file or multi-file, and how files arrive: brought in person,
 * which is 0, or uploaded, which is 1.
 */
using System.Web;

namespace OrderRoutineSDK
{
    public enum OrderRoutine_OrderType
    {
        SingleFileOrder,
        MultiFileOrder,
    }

    public enum OrderRoutine_OrderDelivery
    {
        BringByMyself = 0,
        Upload = 1,
    }
}
