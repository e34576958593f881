/*
 * Explicit values fix the stored integer for each contact status.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroContactStatus
    {
        Active = 0,
        Archived = 1
    }
}
