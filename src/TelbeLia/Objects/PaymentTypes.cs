/*
 * Lists payment channels numbered 0 to 4, where None is 0.
 */
namespace TelbeLia.Objects
{
    public enum PaymentTypes
    {
        None = 0,
        Phone = 1,
        Online = 2,
        Ftp = 3,
        OrderSdk = 4,
        UsedCredit = Online, //paid by credit card on the payment site
        NotPayed = None,
    }
}
