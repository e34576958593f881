/*
 * Describes an invoice on the connected side. It has a settable Synergy identifier, read-only
 * connected-side identifier and reference, two settable dates, a contact, lines and inherited
 * validation errors.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IConnectInvoice<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
        where ConnectContact : IConnectContact<ConnectErrorItem>
        where ConnectInvoiceLine : IConnectInvoiceLine<ConnectLineItem, ConnectErrorItem>
        where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
        where ConnectErrorItem : IConnectValidationError, new()
    {
        long SynergyInvoiceId { get; set; }
        /// <summary>
        /// Both are read-only, so an implementation has to supply them, for example from the record
        /// it was built from.
        /// </summary>
        string ConnectInvoiceId { get; }
        string InvoiceReference { get; }
        DateTime InvoiceDate { get; set; }
        /// <summary>
        /// Kept separate from InvoiceDate, so the transaction date can differ from the invoice
        /// date.
        /// </summary>
        DateTime TxnDate { get; set; }
        ConnectContact Contact { get; set; }
        List<ConnectInvoiceLine> InvoiceLines { get; set; }
    }
}
