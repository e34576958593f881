/*
 * Six invoice statuses, numbered explicitly from zero in declaration order.
 */
namespace Bralario.Data.Xero_Net.Models
{
    //See Invoice Status Codes
    public enum XeroInvoiceStatus
    {
        Draft = 0,
        Submitted = 1,
        Deleted = 2,
        Authorised = 3,
        Paid = 4,
        Voided = 5
    }
}
