/*
 * Describes a payment on the connected side, matched to a Synergy invoice by id and number. It has
 * a total, a transaction date, an invoice payment id, a note and a list of payment lines.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IConnectPayment<ConnectPaymentLine, ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem> 
            where ConnectPaymentLine : IConnectPaymentLine
            where ConnectErrorItem : IConnectValidationError, new()
    {
        /// <summary>
        /// This is a single invoice link. Payment lines can hold further invoice references through
        /// LinkedInvoiceIds.
        /// </summary>
        long SynergyInvoiceId { get; set; }
        string InvoiceNumber { get; set; }
        string PaymentId { get; }
        decimal TotalAmt { get; set; }
        DateTime TxnDate { get; set; }
        long InvoicePaymentId { get; set; }
        string Note { get; set; }
        List<ConnectPaymentLine> LineItems { get; set; }
    }

    /// <summary>
    /// A payment line has a read-only ItemId and a list of linked invoice ids, so one line can
    /// refer to several invoices.
    /// </summary>
    public interface IConnectPaymentLine
    {
        string ItemId { get; }
        List<string> LinkedInvoiceIds { get; set; }
    }
}
