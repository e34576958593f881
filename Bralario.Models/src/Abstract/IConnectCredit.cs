/*
 * Describes a credit on the connected side. It holds a contact, invoice lines and validation
 * errors, and links back to the Synergy invoice it credits.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IConnectCredit<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
            where ConnectContact : IConnectContact<ConnectErrorItem>
            where ConnectInvoiceLine : IConnectInvoiceLine<ConnectLineItem, ConnectErrorItem>
            where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
            where ConnectErrorItem : IConnectValidationError, new()
    {
        /// <summary>
        /// These three settable fields hold the parent invoice's Synergy identifier, date and
        /// number. With them a credit can refer to its invoice without holding the invoice object.
        /// </summary>
        long SynergyParentInvoiceId { get; set; }
        DateTime SynergyParentInvoiceDate { get; set; }
        string SynergyParentInvoiceNumber { get; set; }
        long SynergyInvoiceId { get; set; }
        /// <summary>
        /// InvoiceReference is read-only, and unlike IConnectInvoice this type has no
        /// connected-side identifier member.
        /// </summary>
        string InvoiceReference { get; }
        DateTime InvoiceDate { get; set; }
        ConnectContact Contact { get; set; }
        List<ConnectInvoiceLine> InvoiceLines { get; set; }
    }
}
