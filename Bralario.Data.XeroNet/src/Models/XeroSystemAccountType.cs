/*
 * Thirteen system account types, numbered 0 to 12; explicit values keep each stored integer fixed
 * even if members are reordered.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroSystemAccountType
    {
        Debtors = 0,
        Creditors = 1,
        BankCurrencyGain = 2,
        GST = 3,
        GSTOnImports = 4,
        Historical = 5,
        RealisedCurrencyGain = 6,
        RetainedEarnings = 7,
        Rounding = 8,
        TrackingTransfers = 9,
        UnpaidExpenseClaim = 10,
        UnrealisedCurrencyGain = 11,
        WagePayables = 12
    }
}
