/*
 * Three tracking category statuses, numbered explicitly from zero upward.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroTrackingCategoryStatus
    {
        Active = 0,
        Archived = 1,
        Deleted = 2
    }
}
