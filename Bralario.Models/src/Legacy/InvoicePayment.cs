/*
 * Carries one payment row as plain properties, without logic.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A payment received against a legacy invoice.
    /// </summary>
    public class InvoicePayment : BaseLegacyModel
    {
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Both invoice number and id are kept; nothing here checks they match.
        /// </summary>
        public long InvoiceId { get; set; }
        public string PayBy { get; set; }
        public decimal AmountIncTax { get; set; }
        public string Note { get; set; }
        public DateTime? Date { get; set; }
    }
}
