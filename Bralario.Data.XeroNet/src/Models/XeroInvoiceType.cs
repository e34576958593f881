namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// See Invoice Types
    /// </summary>
    public enum XeroInvoiceType
    {
        /// <summary>
        /// Payable entries are bills and expenses; receivable entries are sales invoices.
        /// </summary>
        AccountsPayable = 0,
        AccountsReceivable = 1
    }
}
