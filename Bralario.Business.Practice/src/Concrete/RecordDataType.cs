namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Kinds of record that a sync with an accounting package marks as skipped or synchronised
    /// (ConnectSkippedRecord.RecordDataType, ConnectSynchronisedRecord.RecordDataType). Skips of
    /// Synergy records hold the Synergy id, skips of imported payments hold the package's id.
    /// </summary>
    public static class RecordDataType
    {
        public const int Invoice = 1;
        public const int CreditNote = 2;
        public const int Payment = 3;
        public const int ImportPayment = 4;
        public const int Bill = 5;
        public const int Expense = 6;
        public const int BillPayment = 7;

        /// <summary>
        /// A Synergy invoice payment sent to the package.
        /// </summary>
        public const int InvoicePayment = Payment;

        /// <summary>
        /// Contact-export filters: staff are exported for their expenses, suppliers for their
        /// bills, so their skips are those of the expense and the bill.
        /// </summary>
        public const int Staff = Expense;
        public const int Supplier = Bill;
    }
}
