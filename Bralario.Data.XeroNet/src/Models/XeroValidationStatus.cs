/*
 * Three validation levels, numbered explicitly from zero upward.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroValidationStatus
    {
        Ok = 0,
        Warning = 1,
        Error = 2
    }
}
