/*
 * Explicit values run from 1 to 5, so zero, the default, names no member.
 */
namespace Bralario.Data.QBO.Entities
{
    public enum QboPaymentType
    {
        Cash = 1,
        Check = 2,
        CreditCard = 3,
        Expense = 4,
        Other = 5
    }
}
