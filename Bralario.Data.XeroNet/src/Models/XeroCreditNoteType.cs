namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// See Invoice Types
    /// </summary>
    public enum XeroCreditNoteType
    {
        /// <summary>
        /// Same values and order as XeroInvoiceType, so the two can be matched by number.
        /// </summary>
        AccountsPayable = 0,
        AccountsReceivable = 1
    }
}
