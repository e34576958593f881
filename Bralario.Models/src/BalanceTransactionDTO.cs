using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A pre-bill balance still to be drawn down on a stage: the invoice stage that raised it and
    /// what remains.
    /// </summary>
    public class BalanceTransactionDTO
    {
        public decimal BalanceRemaining { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public long? InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public long? InvoiceStageId { get; set; }
        public decimal InvoiceStageNetInvoiceTotalExTax { get; set; }
        public decimal InvoiceStageRevenueTotalExTax { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
    }
}
