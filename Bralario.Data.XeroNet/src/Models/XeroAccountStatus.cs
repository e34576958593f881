/*
 * Explicit values fix the stored integer for each account status.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroAccountStatus
    {
        Active = 0,
        Archived = 1
    }
}
