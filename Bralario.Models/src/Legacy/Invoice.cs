/*
 * Carries one legacy invoice or credit as flat fields: who and where it is billed to, the
 * currency, its dates, the parts of its number, its status, and totals with and without tax. Links
 * to other invoices are plain ids, not navigations.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy invoice or credit (InvoiceType) with its number, dates, status and totals.
    /// </summary>
    public class Invoice : BaseLegacyModel
    {
        public string ABN { get; set; }
        public long ProjectId { get; set; }
        public long ContactId { get; set; }
        public long AttentionId { get; set; }
        public long AddressId { get; set; }
        public bool IsPostal { get; set; }
        public decimal CurrencyRate { get; set; }
        public string CurrencySymbol { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public DateTime? DueDate { get; set; }
        public string Terms { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceType { get; set; }
        /// <summary>
        /// The text InvoiceNumber and the parts Number and Prefix are stored side by side; nothing
        /// here builds one from the others.
        /// </summary>
        public long Number { get; set; }
        /// <summary>
        /// ParentInvoiceId and CreditReversalId are non-nullable, so a missing link reads as 0.
        /// </summary>
        public long ParentInvoiceId { get; set; }
        public long CreditReversalId { get; set; }
        public string Prefix { get; set; }
        public string Status { get; set; }
        public string Text { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public long OfficeId { get; set; }
    }
}
