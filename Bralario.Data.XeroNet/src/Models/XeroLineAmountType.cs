/*
 * Three line amount modes, numbered explicitly from zero upward.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroLineAmountType
    {
        Exclusive = 0,
        Inclusive = 1,
        NoTax = 2
    }
}
