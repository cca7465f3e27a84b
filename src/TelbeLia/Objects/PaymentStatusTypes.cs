/*
 * Lists payment states numbered 0 to 2: NotPayed, Payed or Completed.
 */
namespace TelbeLia.Objects
{
    public enum PaymentStatusTypes
    {
        NotPayed = 0,
        Payed = 1,
        Completed = 2
    }
}
