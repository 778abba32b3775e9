/*
 * None is nine, not zero, so a default PaymentMethod matches no member.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum PaymentMethod
    {
        CreditCard = 1,
        BankAccount = 2,
        None = 9
    }
}
