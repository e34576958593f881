using System;

namespace Bralario.Models
{
    /// <summary>
    /// One result per rate variation, sent back to the UI.
    /// </summary>
    public class InvoiceTransactionCalculation
    {
        // Type for transmitting back to the UI
        public long RateVariationId { get; set; }
        public decimal Units { get; set; }
        public decimal Total { get; set; }
    }
}
