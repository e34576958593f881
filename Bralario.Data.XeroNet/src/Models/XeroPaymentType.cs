/*
 * Eight payment types that pair payable and receivable variants for plain, credit, prepayment and
 * overpayment, numbered 0 to 7.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroPaymentType
    {
        AccountsPayable = 0,
        AccountsReceivable = 1,
        AccountsPayableCredit = 2,
        AccountsReceivableCredit = 3,
        AccountsReceivablePrepayment = 4,
        AccountsPayablePrepayment = 5,
        AccountsReceivableOverpayment = 6,
        AccountsPayableOverpayment = 7
    }
}
