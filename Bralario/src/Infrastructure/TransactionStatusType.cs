namespace Bralario.Infrastructure
{
    /// <summary>
    /// Transaction status ids, the same numbers as WellKnownConstants.TransactionStatus: 20 is
    /// work in progress ready to invoice, 55 is locked on a draft invoice line, 60 is invoiced and
    /// 50 is written off.
    /// </summary>
    public enum TransactionStatusType
    {
        Draft = 5,
        Pending = 10,
        Submitted = 10,
        WIP = 20,
        Approved = 20,
        Ready = 20,
        ReadyToInvoice = 20,
        WriteOff = 50,
        Invoiceline = 55,
        LockedOnDraftInvoice = 55,
        Preinvoiced = 58,
        Invoiced = 60
    }
}
