/*
 * Explicit values fix the stored integer for each payment status.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroPaymentStatus
    {
        Authorised = 0,
        Deleted = 1
    }
}
