/*
 * Three bank account kinds, numbered explicitly from zero upward.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroBankAccountType
    {
        Bank = 0,
        CreditCard = 1,
        Paypal = 2
    }
}
